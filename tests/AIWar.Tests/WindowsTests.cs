using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AIWar;
using AIWar.Windows;
using Xunit;

// GameForm.Instance and the windows are one per process: tests that use them must not run at the same time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AIWar.Tests
{
	public class WindowsTests
	{
		/// <summary>
		/// One game is shared by every test and made only on the first call.
		/// </summary>
		static GameForm game;

		// Mono runs the windows' static initializers when it compiles a test method, so the game is made before that.
		public WindowsTests()
		{
			Game();
		}

		// The game window as the program makes it (no licence key stored: trial mode), with what GameForm_Load
		// prepares before the start menu; GameForm_Load itself runs the main loop, so it is not called.
		internal static GameForm Game()
		{
			GameForm.IsUILess = false;
			if (game == null)
			{
				// Mono's test domain has no separator at the end of its base directory; the game's paths expect one.
				AppDomainSetup setup = (AppDomainSetup)typeof(AppDomain).GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppDomain.CurrentDomain);
				if (!setup.ApplicationBase.EndsWith("/"))
					setup.ApplicationBase += "/";
				game = new GameForm();
				game.players = new Player[Configuration.MAX_PLAYERS];
				for (int i = 0; i < game.players.Length; i++)
					game.players[i] = new Player(i);
				game.planets = new List<Planet>();
				game.JournalEntries = new List<JournalEntry>();
				game.InboundWaves = new List<InboundWave>();
				game.globalFgObjectsInternal = new Dictionary<int, ForegroundObject>();
				game.PopupListbox = new GameListbox();
				game.ButtonRows = new List<GameButton[]>();
				// Seven rows of 17, 15 and five of 20 buttons. Count is read before each Add, so
				// the rows get indexes 0 to 6.
				foreach (int length in new int[] { 17, 15, 20, 20, 20, 20, 20 })
				{
					GameButton[] row = new GameButton[length];
					for (int i = 0; i < length; i++)
						row[i] = new GameButton(game.ButtonRows.Count, i, GameButtonType.None);
					game.ButtonRows.Add(row);
				}
				game.ButtonRow0 = game.ButtonRows[0];
				// LoadImages fills this dictionary, so it must exist first.
				typeof(GameForm).GetField("gameImages", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(game, new Dictionary<string, GameImage>());
				typeof(GameForm).GetMethod("LoadImages", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game, null);
				Starfield.Initialize();
				game.GameSettings.DisableMusic = true;
				game.GameSettings.DisableSound = true;
				ShipTypeData.Initialize();
				AITypeData.Initialize();
				AIMinorFactionData.Initialize();
				Tutorial.Initialize();
				VoiceCommands.Intialize();
				DatabaseContent.Update();
			}
			GameForm.Instance = game;
			// Click finds buttons by their text in the current language, so another test's
			// language would make First throw.
			Language.Initialize("en"); // other tests change the languages
			return game;
		}

		static void Click(Control Window, string Key)
		{
			ClickButton(Window.Controls.Cast<Control>().First(c => c.Text == Language.Current.GetValue(Key)));
		}

		internal static void ClickButton(Control Button)
		{
			// Raises Click directly, so the window need not be shown.
			typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Button, new object[] { EventArgs.Empty });
		}

		// The main loop's cycles (RunNextCycle), unrendered: Count of them, or fewer once Done
		internal static void Cycles(int Count, Func<bool> Done = null)
		{
			MethodInfo cycle = typeof(GameForm).GetMethod("RunNextCycle", BindingFlags.NonPublic | BindingFlags.Instance);
			// Done is checked before each cycle. A condition already true runs no cycle, and Count
			// caps the run when it never becomes true.
			for (int i = 0; i < Count && (Done == null || !Done()); i++)
				cycle.Invoke(game, new object[] { false, false });
		}

		static int PlanetCount()
		{
			// Obstacles are not among the planets a map is asked for.
			return game.planets.Count(p => !p.IsObstacle);
		}

		[Fact]
		public void HostingFromTheStartMenuOpensALobbyWhoseMapsHaveThePlanetsAsked()
		{
			Game().GameSettings.LastNumberOfPlanets = 40;
			game.GameSettings.LastMapStyle = MapStyle.Simple;
			Click(StartGame.Instance, "THostGame");
			Assert.True(game.IsGameHost);
			Assert.Equal(PlayerType.Player, game.players[0].Type);
			Assert.Equal(PlayerType.AI, game.players[Configuration.FIRST_AI_PLAYER_INDEX].Type);
			Assert.Equal(40, PlanetCount());
			Assert.Contains(game.planets, p => p.IsValidStartingPosition);

			// Seed 7 with 60 planets replaces the 40-planet map made by hosting.
			Lobby.Instance.GenerateMap(7, 60, MapStyle.Realistic_Hubs, false); // as a client told by the host
			Assert.Equal(60, PlanetCount());
			Assert.Equal(7, game.MapRandomSeed);

			Click(Lobby.Instance, "Back");
			// Back clears the map and leaves host mode.
			Assert.Empty(game.planets);
			Assert.False(game.IsGameHost);
		}

		[Fact]
		public void StartingTheLobbysGamePlaysIt()
		{
			Click(StartGame.Instance, "THostGame");
			Click(Lobby.Instance, "LobbyStart");
			Assert.Equal(RunStatus.Running, game.RunStatus);
			Assert.Contains(game.players[0].AllShips, s => s.Type == ForegroundObjectType.OrbitalCommandStationHome);
			Cycles(200, () => game.GameSecond >= 5);
			Assert.True(game.GameSecond >= 5);
			// The shared game is shut down so the next test starts from the start menu.
			game.ShutdownGame(false, false);
		}

		[Fact]
		public void TheSecondAIsHomeIsPlacedFarFromTheFirstsSoBothAIsHoldPlanets()
		{
			Click(StartGame.Instance, "THostGame");
			Lobby.Instance.GenerateMap(1212415900, 40, MapStyle.Simple, false); // the farthest planet from the human is a dead end
			Click(Lobby.Instance, "LobbyStart");
			foreach (Player ai in game.players.Where(p => p.Type == PlayerType.AI))
				Assert.True(game.planets.Count(p => p.ControllingPlayer == ai.Number) > 5);
			game.ShutdownGame(false, false);
		}

		[Fact]
		public void ALineTypedInTheLobbyChatComesBackFromTheServerIntoTheChatBelowTheWelcome()
		{
			Click(StartGame.Instance, "THostGame");
			game.Controls.Remove(Lobby.Instance); // the game window is never shown here; alone, the lobby counts as shown
			Lobby.Instance.txtChatEntry.Text = "hello";
			typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Lobby.Instance.txtChatEntry, new object[] { new KeyEventArgs(Keys.Enter) });
			// Put back so later tests find the lobby inside the game window.
			game.Controls.Add(Lobby.Instance);
			Assert.Equal(Language.Current.GetValue("WelcomeLobby") + Environment.NewLine + game.players[0].Name + ": hello", Lobby.Instance.txtChat.Text);
			Click(Lobby.Instance, "Back");
		}

		[Fact]
		public void DestroyingAWarpGateRaisesTheAIProgressAndTellsThePlayer()
		{
			Click(StartGame.Instance, "THostGame");
			Click(Lobby.Instance, "LobbyStart");
			game.renderer = new Direct3DRenderer(null);
			Player ai = game.players[Configuration.FIRST_AI_PLAYER_INDEX];
			int progress = ai.AIProgressionLevel;
			// Zero health only marks the gate. The cycles that follow destroy it and raise the
			// progress.
			game.globalFgObjectsInternal.Values.First(f => f.Type == ForegroundObjectType.WarpGate).Health = 0;
			Cycles(20);
			// Exactly 5 per gate. A second gate destroyed in those cycles would fail this.
			Assert.Equal(progress + 5, ai.AIProgressionLevel);
			Assert.Contains(game.players[0].Messages, m => m.DrawnText.Contains("+5 " + Language.AIProgress));
			game.renderer = null;
			game.ShutdownGame(false, false);
		}

		[Fact]
		public void TheMouseOverAStartMenuButtonShowsItsTipBesideIt()
		{
			Control button = StartGame.Instance.Controls.Cast<Control>().First(c => c.Text == Language.Current.GetValue("THostGame"));
			Control focus = new Control(); // the game window is never shown here: a control of its own holds the focus the game window has
			focus.CreateControl();
			focus.Focus();
			game.Controls.Add(focus);
			typeof(Control).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, new object[] { new MouseEventArgs(MouseButtons.None, 0, 5, 5, 0) });
			System.Threading.Thread.Sleep(150); // a tip waits 100 ms for the mouse to stay
			typeof(GameForm).GetMethod("RunNextCycle", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(game, new object[] { false, true });
			focus.Dispose();
			game.Controls.Remove(TipWindow.Instance); // alone, the tip counts as shown
			Assert.True(TipWindow.Instance.Visible);
			game.Controls.Add(TipWindow.Instance);
			// The tip's corner is 5 px right of the button's top-right corner. A 100 px button
			// puts it at (105, 0) in button coordinates.
			Assert.Equal(button.PointToScreen(new Point(button.Width + 5, 0)), TipWindow.Instance.PointToScreen(Point.Empty));
			List<TipWindow.TipLine> lines = (List<TipWindow.TipLine>)typeof(TipWindow).GetField("lines", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(TipWindow.Instance);
			Assert.Equal(new[] { Language.Current.GetValue("THostGame"), Language.Current.GetValue("DHostGame") }, lines.Select(l => l.Data));
			TipWindow.Instance.StopDisplay();
		}

		[Fact]
		public void AVolumeChangedInTheSettingsWindowIsInSettingsDatWhenItIsReadAgain()
		{
			Click(StartGame.Instance, "TSettings");
			Settings.Instance.Controls.OfType<NumericUpDown>().First().Value = 42; // the music volume
			// The first MenuButton is OK and the second is Back, so these checks rely on the order
			// of the controls.
			ClickButton(Settings.Instance.Controls.OfType<MenuButton>().First()); // OK (its text depends on the language it was made in)
			Assert.Equal(42, GameSettings.LoadFromDisk().MusicVolume);
		}

		[Fact]
		public void TheSettingsWindowReopenedAfterBackShowsTheStoredNumbersNotTheOnesTypedBefore()
		{
			Click(StartGame.Instance, "TSettings");
			NumericUpDown volume = Settings.Instance.Controls.OfType<NumericUpDown>().First(); // the music volume
			// Setting the inner box's text does not change Value, so Back has nothing committed to
			// discard.
			volume.Controls.OfType<TextBox>().Single().Text = "10"; // typed into its box, not taken
			ClickButton(Settings.Instance.Controls.OfType<MenuButton>().ElementAt(1)); // Back
			Click(StartGame.Instance, "TSettings");
			Assert.Equal(game.GameSettings.MusicVolume.ToString(), volume.Text);
			ClickButton(Settings.Instance.Controls.OfType<MenuButton>().First()); // OK
			// Meaningful only while the stored volume is not already 10.
			Assert.NotEqual(10, GameSettings.LoadFromDisk().MusicVolume);
		}

		[Fact]
		public void ALineSentFromTheChatWindowIsAddedToThePlayersMessages()
		{
			Game().IsGameHost = true; // playing alone: the host's own messages come back to it
			game.renderer = new Direct3DRenderer(null);
			SendChatLine("hello");
			Assert.EndsWith(": hello", game.players[game.LocalPlayerNumber].Messages.Last().DrawnText);
			game.renderer = null;
			game.IsGameHost = false;
		}

		static void SendChatLine(string Line)
		{
			SendInGameMessage.Instance.StartDisplay();
			SendInGameMessage.Instance.Controls.OfType<TextBox>().Single().Text = Line;
			ClickButton(SendInGameMessage.Instance.Controls.OfType<MenuButton>().First()); // Send
			// The line has to travel through the host and back, so cycles run before the messages
			// are read.
			Cycles(40);
		}

		[Fact]
		public void TheChatLineYouSuckBringsBackAnAITauntButNotAgainWithinAMinute()
		{
			Click(StartGame.Instance, "THostGame");
			Click(Lobby.Instance, "LobbyStart");
			game.renderer = new Direct3DRenderer(null);
			Cycles(200, () => game.GameSecond > 0); // the AI says nothing in the second it last spoke, 0 at first
			List<string> taunts = VoiceCommands.AICommandListsFull[AIVoiceCommand.Insult].Select(s => s.RelatedText).ToList();
			Func<int> tauntCount = () => game.players[game.LocalPlayerNumber].Messages.Count(m => taunts.Contains(m.DrawnText));
			SendChatLine("You Suck");
			Assert.Equal(1, tauntCount());
			// Sent within the same game minute, so the count stays at 1.
			SendChatLine("you suck");
			Assert.Equal(1, tauntCount());
			game.renderer = null;
			game.ShutdownGame(false, false);
		}

		[Fact]
		public void ThePlanetNotesWindowRenamesThePlanetButAnEmptyNameKeepsTheOldOne()
		{
			Click(StartGame.Instance, "THostGame");
			Click(Lobby.Instance, "LobbyStart");
			Planet home = game.planets.First(p => p.ControllingPlayer == game.LocalPlayerNumber);
			foreach (string name in new[] { "New Home", "" })
			{
				EditPlanetNotes.Instance.StartDisplay(home);
				EditPlanetNotes.Instance.Controls.OfType<TextBox>().First().Text = name;
				ClickButton(EditPlanetNotes.Instance.Controls.OfType<MenuButton>().First()); // OK
				Cycles(40);
				// The second pass, with an empty name, must leave the first name in place.
				Assert.Equal("New Home", home.Name);
			}
			game.ShutdownGame(false, false);
		}

		// A key pressed as Mono delivers it: to the control that holds the focus, or the game window
		static void PressKey(Keys Key)
		{
			// The target is looked up again for the key-up because the key-down can move the
			// focus. Enter opens the chat window, whose box then takes the focus.
			foreach (int message in new[] { 0x100, 0x101 }) // WM_KEYDOWN, WM_KEYUP
			{
				Control target = FocusedIn(game) ?? game;
				// Reading Handle creates the target's handle if it has none.
				typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, new object[] { Message.Create(target.Handle, message, (IntPtr)Key, IntPtr.Zero) });
			}
		}

		static Control FocusedIn(Control Parent)
		{
			foreach (Control c in Parent.Controls)
			{
				// Depth first: the first focused control in Controls order wins.
				Control focused = c.Focused ? c : FocusedIn(c);
				if (focused != null)
					return focused;
			}
			return null;
		}

		[Fact]
		public void EnterOpensTheChatWindowAgainAfterALineWasSentFromIt()
		{
			Click(StartGame.Instance, "THostGame");
			Click(Lobby.Instance, "LobbyStart");
			Cycles(20);
			game.renderer = new Direct3DRenderer(null);
			new GameSmallButton(0, 0, GameSmallButtonType.Message, game.renderer, GameSmallButtonSize.Normal); // as the HUD makes it
			FieldInfo visible = typeof(Control).GetField("is_visible", BindingFlags.NonPublic | BindingFlags.Instance);
			visible.SetValue(game, true); // counts as shown (Show would run Load, the main loop), so the focus moves as in the game
			game.Controls.Add(SendInGameMessage.Instance); // the program's one game window (another test's window may have made it)
			try
			{
				for (int i = 0; i < 2; i++)
				{
					PressKey(Keys.Enter);
					Assert.True(SendInGameMessage.Instance.Visible);
					SendInGameMessage.Instance.Controls.OfType<TextBox>().Single().Text = "line " + i;
					PressKey(Keys.Enter);
					Assert.False(SendInGameMessage.Instance.Visible);
					Assert.EndsWith(": line " + i, game.players[game.LocalPlayerNumber].Messages.Last().DrawnText);
				}
			}
			finally
			{
				// Restored even on failure so later tests see the window as not shown.
				visible.SetValue(game, false);
				game.renderer = null;
				game.ShutdownGame(false, false);
			}
		}

		[Fact]
		public void AProfileMadeInTheStartMenuGetsTheAchievementsAndTheResultOfItsGame()
		{
			Click(StartGame.Instance, "TProfiles");
			StartGame.Instance.Controls.OfType<TextBox>().Single().Text = "Pilot";
			Click(StartGame.Instance, "NewProfile");
			PlayerProfile profile = game.GameSettings.CurrentProfile;
			Assert.Equal("Pilot", profile.PlayerName);
			Achievement.Initialize();

			Click(StartGame.Instance, "THostGame");
			Click(Lobby.Instance, "LobbyStart");
			Cycles(100, () => game.GameSecond >= 2);
			// Enough stored knowledge for the gold award asserted below.
			game.players[game.LocalPlayerNumber].StoredKnowledge = 50000;
			Achievement.CheckAllIngameCompletion(); // as RunNextCycle does every 60 game seconds
			// Read before the shutdown, which records the map result under this seed.
			int seed = game.MapRandomSeed;
			game.ShutdownGame(false, false);

			Assert.True(profile.CompletedAchievements.ContainsKey(AchievementType.ExtremeKSaver_Ingame_Gold));
			Assert.True(profile.BestMapResults.ContainsKey(seed));
		}

		[Fact]
		public void TheLicenceWindowRefusesAMadeUpKeyAndTheGameStaysInTrialMode()
		{
			Game();
			Assert.True(GameForm.IsTrialMode);
			LicenseKey.Instance.Controls.OfType<TextBox>().Single().Text = "1-2-3-4";
			Click(LicenseKey.Instance, "OK");
			Assert.True(GameForm.IsTrialMode);
			// The refused key is never stored.
			Assert.Equal("", game.GameSettings.LicenseKey);
			Assert.Contains(LicenseKey.Instance.Controls.OfType<Label>(), l => l.Text == Language.Current.GetValue("LicenseKeyInvalid"));
		}
	}
}
