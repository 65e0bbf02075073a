/*
 * Drives whole games through the real windows and the main loop. It starts lobby games by clicking
 * menu buttons and lets the loop run with WindowsTests.Cycles. It then checks saving and loading,
 * autosave, AI waves and reinforcements, wave alerts, pause and speed, combat style, winning, the
 * journal, the runsim export and a tutorial. All the tests share the one static game window from
 * WindowsTests, and most end with ShutdownGame. The save and export files they write are deleted
 * at the end.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AIWar;
using AIWar.Windows;
using Xunit;

namespace AIWar.Tests
{
	// A game once it runs: save and load, autosave, pause and speed, its end, the tutorials.
	public class GameFlowTests
	{
		/// <summary>
		/// Set anew by the constructor, which xUnit runs before each test.
		/// </summary>
		static GameForm game;

		// The game window of WindowsTests, made before Mono compiles a test method that names a window
		public GameFlowTests()
		{
			game = WindowsTests.Game();
		}

		// By the order the window adds its buttons: their texts are in the language the window was made in
		static void Click(Control Window, int Button)
		{
			// Buttons are counted in order among the MenuButton controls only, so adding or
			// reordering buttons shifts every index used below.
			WindowsTests.ClickButton(Window.Controls.OfType<MenuButton>().ElementAt(Button));
		}

		static void StartLobbyGame()
		{
			game.SetRunStatus(RunStatus.GameStart);
			// A 20-planet galaxy for the lobby game.
			game.GameSettings.LastNumberOfPlanets = 20;
			Click(StartGame.Instance, 0); // Host Game
			Click(Lobby.Instance, 1); // Start
			// Twenty loop cycles let the new game get under way.
			WindowsTests.Cycles(20);
		}

		[Fact]
		public void AGameSavedFromTheInGameMenuIsListedByTheLoadWindowAndLoadsBackAsItWas()
		{
			StartLobbyGame();
			// These values are taken before saving and compared after the load.
			int planets = game.planets.Count, units = game.globalFgObjectsInternal.Count, second = game.GameSecond;
			int nextWave = game.players[Configuration.FIRST_AI_PLAYER_INDEX].NextWaveGameSecond;
			Assert.Equal(JournalEntryType.GAME_INTRODUCTION, game.JournalEntries.Single().Type);
			InGameMenu.Instance.Controls.OfType<TextBox>().Single().Text = "GameFlowTests";
			Click(InGameMenu.Instance, 1); // Save Game
			Click(InGameMenu.Instance, 3); // Quit To Menu
			// Quitting empties the planets, so everything that follows must come from the save.
			Assert.Empty(game.planets);

			Click(StartGame.Instance, 1); // Load Game
			// The save is picked by the name typed before saving.
			LoadGame.Instance.Controls.OfType<ListBox>().Single().SelectedItem = "GameFlowTests";
			Click(LoadGame.Instance, 0); // Load Game
			Assert.Equal(RunStatus.Running, game.RunStatus);
			Assert.Equal(planets, game.planets.Count);
			Assert.Equal(units, game.globalFgObjectsInternal.Count);
			Assert.Equal(second, game.GameSecond);
			Assert.Equal(nextWave, game.players[Configuration.FIRST_AI_PLAYER_INDEX].NextWaveGameSecond);
			Assert.Equal(JournalEntryType.GAME_INTRODUCTION, game.JournalEntries.Single().Type);
			// The loaded game must keep running: after 50 more cycles, its game second has moved
			// on.
			WindowsTests.Cycles(50);
			Assert.True(game.GameSecond > second);
			game.ShutdownGame(false, false);
			// Removes the save under the same name the load window listed.
			File.Delete(LoadGame.GetSaveFileName("GameFlowTests"));
		}

		// A lobby game whose first AI is a raider (which attacks) with a warp gate beside a planet the human has taken: a front line for its waves
		static Player StartGameWithAFrontLine()
		{
			game.SetRunStatus(RunStatus.GameStart);
			Click(StartGame.Instance, 0); // Host Game
			// Replaces the lobby's map before Start.
			Lobby.Instance.GenerateMap(7, 20, MapStyle.Simple, false);
			foreach (Player ai in game.players.Where(p => p.Type == PlayerType.AI))
				ai.AIType = AIType.Vicious_Raider;
			Click(Lobby.Instance, 1); // Start
			WindowsTests.Cycles(20);
			Player first = game.players[Configuration.FIRST_AI_PLAYER_INDEX];
			// The front line is a planet that holds the first AI's warp gate and is linked to a
			// planet that is neither a home nor an obstacle.
			Planet gate = game.planets.First(p => p.FgPlayerUnits.Any(f => f.Type == ForegroundObjectType.WarpGate && f.PlayerNumber == first.Number)
				&& p.LinkedPlanets.Any(l => l.PlayerHomePlanet < 0 && !l.IsObstacle));
			Planet taken = gate.LinkedPlanets.First(l => l.PlayerHomePlanet < 0 && !l.IsObstacle);
			// That neighbour is cleared, left without an owner and given a human command station
			// at (3000, 0). Up to 20000 cycles then run until the human controls it.
			while (taken.FgPlayerUnits.Count > 0)
				game.RemoveFgObject(taken.FgPlayerUnits[0], false);
			taken.SetControllingPlayer(-1);
			game.AddFgObject(game.GetNextFGObjectNumber(), 3000, 0, taken, ForegroundObjectType.OrbitalCommandStation, 0, false, true, false, false, false, true, true, ActionStatus.Normal);
			WindowsTests.Cycles(20000, () => taken.ControllingPlayer == 0);
			return first;
		}

		// The main loop's cycles with its DoEvents, through which the AI thread's calls into the game are answered
		static void CyclesWithAI(Func<bool> Done)
		{
			// Application.DoEvents runs before each check, so the calls the AI thread hands to the
			// window are processed.
			WindowsTests.Cycles(20000, () => { Application.DoEvents(); return Done(); });
		}

		static bool IsWaveToTheHuman(InboundWave Wave)
		{
			// Counts only waves of an AI player that are headed for a planet player 0 controls.
			return Wave.OwnerNumber >= Configuration.FIRST_AI_PLAYER_INDEX && game.planets[Wave.ToPlanetNumber].ControllingPlayer == 0;
		}

		[Fact]
		public void AnAIWaveIsSentWhenItsTimeHasComeAndEmergesAtAPlanetOfTheHuman()
		{
			Player ai = StartGameWithAFrontLine();
			Assert.True(ai.NextWaveGameSecond > game.GameSecond);
			// Makes the wave due now; once it is sent, its time is expected to move ahead.
			ai.NextWaveGameSecond = game.GameSecond;
			InboundWave wave = null;
			CyclesWithAI(() => (wave = game.InboundWaves.FirstOrDefault(IsWaveToTheHuman)) != null);
			Assert.True(ai.NextWaveGameSecond > game.GameSecond);
			// Waits until the wave has left the inbound list, and then expects units of its owner
			// at the target planet.
			CyclesWithAI(() => !game.InboundWaves.Contains(wave));
			Assert.Contains(game.planets[wave.ToPlanetNumber].FgPlayerUnits, f => f.PlayerNumber == wave.OwnerNumber);
			game.ShutdownGame(false, false);
		}

		[Fact]
		public void WithTheAIModNoWavesTheAISendsItsReinforcementsButNoWave()
		{
			Player ai = StartGameWithAFrontLine();
			game.Options.AIMods[AIModifier.NoWaves] = true;
			// Both timers are made due now, with NoWaves switched on after the game has started.
			ai.NextWaveGameSecond = ai.NextReinforcementsGameSecond = game.GameSecond;
			CyclesWithAI(() => AILoop.Instance.players[ai.Number] != null && AILoop.Instance.players[ai.Number].LastNumberOfReinforcements > 0); // queued after the wave would be
			int second = game.GameSecond;
			// Then at least 60 more game seconds pass with no wave to the human and no AI units on
			// the human's planets. The wave timer must still have moved past the second where this
			// wait began.
			CyclesWithAI(() => game.GameSecond > second + 60);
			Assert.DoesNotContain(game.InboundWaves, IsWaveToTheHuman);
			Assert.DoesNotContain(game.planets.Where(p => p.ControllingPlayer == 0).SelectMany(p => p.FgPlayerUnits), f => f.PlayerNumber >= Configuration.FIRST_AI_PLAYER_INDEX);
			Assert.True(ai.NextWaveGameSecond > second);
			game.ShutdownGame(false, false);
		}

		[Fact]
		public void TheAlertsListTheWavesBoundForTheHumansPlanetsUnlessTheAIModNoWaveWarningsIsOn()
		{
			StartLobbyGame();
			Planet home = game.planets.First(p => p.ControllingPlayer == 0), aiPlanet = game.planets.First(p => p.ControllingPlayer == Configuration.FIRST_AI_PLAYER_INDEX);
			// A 5-bomber wave from the AI planet to the human home, 100 seconds out. The second
			// wave goes the other way, toward the AI, and must not produce an alert.
			InboundWave wave = new InboundWave(aiPlanet.PlanetNumber, home.PlanetNumber, game.GameSecond + 100, Configuration.FIRST_AI_PLAYER_INDEX);
			wave.Units[ForegroundObjectType.Bomber] = 5;
			game.InboundWaves.Add(wave);
			game.InboundWaves.Add(new InboundWave(home.PlanetNumber, aiPlanet.PlanetNumber, game.GameSecond + 100, Configuration.FIRST_AI_PLAYER_INDEX));
			// RunNextCycle is private, so it is reached through reflection.
			MethodInfo cycle = typeof(GameForm).GetMethod("RunNextCycle", BindingFlags.NonPublic | BindingFlags.Instance);
			game.LastWaveInfoGameSecond = -1; // a new game second
			cycle.Invoke(game, new object[] { true, false }); // drawn
			IncomingWaveInfo alert = game.incomingWaveInfo.Single();
			Assert.Same(home, alert.Planet);
			// The message begins with the unit count, followed by the localized "to", the planet
			// name and "in".
			Assert.StartsWith("5" + Language.Wave_To + home.Name + Language.Wave_In, alert.Message);
			game.Options.AIMods[AIModifier.NoWaveWarnings] = true;
			game.LastWaveInfoGameSecond = -1;
			cycle.Invoke(game, new object[] { true, false });
			Assert.Empty(game.incomingWaveInfo);
			game.renderer = null;
			game.ShutdownGame(false, false);
		}

		[Fact]
		public void OnceTheAutosaveIntervalHasPassedTheHostSavesWhereTheLoadWindowLooks()
		{
			string file = LoadGame.GetSaveFileName("Autosave");
			File.Delete(file);
			StartLobbyGame();
			// Pushes the last autosave back by the interval in minutes times 60, so the save is
			// due on the next cycles. For example, 5 minutes gives 300 seconds.
			game.LastAutoSaveGameSecond = game.GameSecond - game.GameSettings.AutosaveInterval * 60;
			WindowsTests.Cycles(20);
			game.ShutdownGame(false, false);
			// The load window lists the files on display, and Autosave must be among them.
			LoadGame.Instance.StartDisplay();
			Assert.Contains("Autosave", LoadGame.Instance.Controls.OfType<ListBox>().Single().Items.Cast<string>());
			File.Delete(file);
		}

		[Fact]
		public void PPausesAndResumesAndPlusAsksTheHostForAFasterGame()
		{
			StartLobbyGame();
			// P pauses, and over the next 50 cycles the game second must not move.
			game.ButtonDownFirst(Keys.P);
			WindowsTests.Cycles(20);
			int second = game.GameSecond;
			WindowsTests.Cycles(50);
			Assert.Equal(RunStatus.Paused, game.RunStatus);
			Assert.Equal(second, game.GameSecond);

			game.ButtonDownFirst(Keys.P);
			// P again resumes the game, and the Add key asks for speed 2.
			game.ButtonDown(Keys.Add);
			WindowsTests.Cycles(50);
			Assert.Equal(RunStatus.Running, game.RunStatus);
			Assert.Equal(2, game.GameSpeed);
			Assert.True(game.GameSecond > second);
			game.ShutdownGame(false, false);
		}

		[Fact]
		public void TheHostsCombatStyleButtonAnsweredYesMakesTheGameFastAndDangerous()
		{
			StartLobbyGame();
			// A renderer built with a null argument is enough to make the button.
			game.renderer = new Direct3DRenderer(null);
			new GameSmallButton(0, 0, GameSmallButtonType.CombatStyle, game.renderer, GameSmallButtonSize.Normal).IsClicked(new Point(1, 1), true, true); // as the HUD makes it
			// Y answers yes to what the click asked, which switches the combat style.
			game.ButtonDownFirst(Keys.Y);
			WindowsTests.Cycles(20);
			Assert.Equal(CombatStyle.FastAndDangerous, game.Options.CurrentCombatStyle);
			game.renderer = null;
			game.ShutdownGame(false, false);
		}

		[Fact]
		public void TheGameIsWonOnceTheAIsHomeCommandStationsAreDestroyed()
		{
			StartLobbyGame();
			Assert.False(game.IsGameOver);
			foreach (Player ai in game.players.Where(p => p.Type == PlayerType.AI))
				foreach (ForegroundObject station in ai.CommandShipsHome.ToArray())
					station.Health = 0;
			// Within 20 cycles the loop must see the destroyed stations and end the game as won by
			// player 0.
			WindowsTests.Cycles(20);
			Assert.True(game.IsGameOver);
			Assert.True(game.players[0].HasWon);
			game.ShutdownGame(false, false);
		}

		[Fact]
		public void TheJournalShowsTheIntroductionAtTheStartThenTheFallOfAnAIHomeAndTheEpilogueAtTheEnd()
		{
			StartLobbyGame();
			Assert.Equal(JournalEntryType.GAME_INTRODUCTION, game.JournalEntries.Single().Type);
			Assert.True(JournalDisplay.Instance.IsVisible);
			Assert.Equal(Language.CurrentJournalStrings.GetValue("GAME_INTRODUCTION_Title"), JournalDisplay.Instance.Title);
			// Only the first AI's first home station goes down here. The newest journal entry must
			// then be the fall of an AI home, and the epilogue must come only after every station
			// is gone.
			game.players[Configuration.FIRST_AI_PLAYER_INDEX].CommandShipsHome[0].Health = 0;
			WindowsTests.Cycles(20);
			Assert.Equal(JournalEntryType.AI_HOME_COMMAND_STATION_DESTROYED, game.JournalEntries.Last().Type);
			foreach (Player ai in game.players.Where(p => p.Type == PlayerType.AI))
				foreach (ForegroundObject station in ai.CommandShipsHome.ToArray())
					station.Health = 0;
			WindowsTests.Cycles(20);
			Assert.Equal(JournalEntryType.EPILOGUE, game.JournalEntries.Last().Type);
			Assert.Equal(Language.CurrentJournalStrings.GetValue("EPILOGUE_Title"), JournalDisplay.Instance.Title);
			game.ShutdownGame(false, false);
		}

		[Fact]
		public void RunsimFightsTheExportsMatchesOneAfterAnotherAndWritesTheirRowsAfterTheLast()
		{
			// The export writes to the local application data folder. The old file is deleted so
			// that the wait below sees only a new one.
			string file = Path.Combine(Configuration.GetLocalApplicationDataFolder(), "UnitRelativeStrengths.xml");
			File.Delete(file);
			GameForm.IsUILess = game.IsExportingUnitRelativeChart = true; // as the runsim argument
			try
			{
				game.StartExportUnitRelativeChart(false); // as GameForm_Load
				// UnitTypesToExport is private, and each entry is one match's pair of unit types.
				var matches = (System.Collections.Generic.List<ForegroundUnitType[]>)typeof(GameForm).GetField("UnitTypesToExport", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);
				matches.RemoveRange(2, matches.Count - 2); // Fighter against Fighter, then Raider
				// Waits up to 40000 cycles for the file, which is written only after the last
				// match.
				WindowsTests.Cycles(40000, () => File.Exists(file));
				string text = File.ReadAllText(file);
				// Three rows, one more than the two matches kept.
				Assert.Contains("ss:ExpandedRowCount=\"3\"", text);
				Assert.Contains("<Data ss:Type=\"String\">Raider</Data>", text);
				Assert.True(game.GameSecond < 2 * GameForm.MAX_RELATIVE_TIME); // each match ended once a side was gone
				Assert.StartsWith("2 / ", game.Text); // done / total
			}
			finally
			{
				// The static flags are restored so that later tests run with a window.
				GameForm.IsUILess = game.IsExportingUnitRelativeChart = false;
				game.ShutdownGame(false, false);
				File.Delete(file);
			}
		}

		[Fact]
		public void TheIntermediateTutorialStartsFromTheStartMenuAndEnterMovesToItsNextStep()
		{
			game.SetRunStatus(RunStatus.GameStart);
			// Button indices 3 and 10 and list index 3 pick the Tutorials button, Start Tutorial
			// and the intermediate tutorial, in this window's order.
			Click(StartGame.Instance, 3); // Tutorials
			StartGame.Instance.Controls.OfType<ListBox>().Single().SelectedIndex = 3;
			Click(StartGame.Instance, 10); // Start Tutorial
			Tutorial tutorial = game.CurrentTutorial;
			WindowsTests.Cycles(40);
			Assert.Equal(1, tutorial.Steps[0].InternalStepNumber); // step 0 has set up the galaxy
			Assert.True(tutorial.Steps[0].IsWaitingForEnterKey);
			// Enter moves the waiting step from internal step 1 to step 2 without ending the game.
			game.ButtonDownFirst(Keys.Return);
			Assert.Equal(2, tutorial.Steps[0].InternalStepNumber);
			Assert.False(game.IsGameOver);
			game.ShutdownGame(false, false);
		}

		[Fact]
		public void ANewCommandStationCapturesTheResearchStationThereAndItsBonusShipType()
		{
			StartLobbyGame();
			// An AI-controlled planet that is neither a home nor an obstacle.
			Planet planet = game.planets.First(p => !p.IsObstacle && p.ControllingPlayer >= Configuration.FIRST_AI_PLAYER_INDEX && p.PlayerHomePlanet < 0);
			while (planet.FgPlayerUnits.Count > 0)
				game.RemoveFgObject(planet.FgPlayerUnits[0], false);
			planet.SetControllingPlayer(-1);
			// Adds an advanced research station owned by the first AI, then a human command
			// station at (3000, 0). Once the human controls the planet, the station must belong to
			// player 0 and one bonus ship type must have been added.
			game.AddFgObject(game.GetNextFGObjectNumber(), 0, 0, planet, ForegroundObjectType.AdvancedResearchStation, Configuration.FIRST_AI_PLAYER_INDEX, false, false, false, false, false, true, true, ActionStatus.Normal);
			game.AddFgObject(game.GetNextFGObjectNumber(), 3000, 0, planet, ForegroundObjectType.OrbitalCommandStation, 0, false, true, false, false, false, true, true, ActionStatus.Normal);
			int bonusTypes = game.players[0].UnlockedBonusShipTypes.Count;
			WindowsTests.Cycles(20000, () => planet.ControllingPlayer == 0);
			Assert.Equal(0, planet.FgPlayerUnits.Single(f => f.Type == ForegroundObjectType.AdvancedResearchStation).PlayerNumber);
			Assert.Equal(bonusTypes + 1, game.players[0].UnlockedBonusShipTypes.Count);
			game.ShutdownGame(false, false);
		}

		[Fact]
		public void AMobileBuilderBuildsASpaceDockAndAStarshipConstructorWhereItIs()
		{
			// Needs no running game: it reads the mobile builder's buy categories from the unit
			// tables and expects one of them to list both the space dock and the starship
			// constructor.
			BuyCategory[] categories = game.players[0].UnitTypes[ForegroundObjectType.MobileBuilder].BuyCategories;
			Assert.Contains(categories, c => DatabaseContent.BuyCategories[c].SubTypes.Contains(ForegroundObjectType.SpaceDock) && DatabaseContent.BuyCategories[c].SubTypes.Contains(ForegroundObjectType.StarshipConstructor));
		}
	}
}
