/*
 * These tests build a bare hosted game with NewGame and then check three things: the starting
 * units placed on home planets, the AI-side copy of planets after a sync, and which ship subtypes
 * a core-starship purchase offers for each AI type. NewGame sets static state such as
 * GameForm.Instance, IsUILess and Language, and AILoop.Instance is static too. So every test calls
 * NewGame first, and state can carry over between tests unless it is reset.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using AIWar;
using Xunit;

namespace AIWar.Tests
{
	public class AITests
	{
		// A hosted game with ten players (humans 0-7, AIs 8-9) and no window.
		private static GameForm NewGame()
		{
			GameForm.IsUILess = true;
			// Language is static, so it is only initialized the first time a test runs.
			if (Language.Current == null)
				Language.Initialize("en");
			// The constructor is skipped, so any field not assigned below stays null or default. A
			// test that reaches other GameForm fields must set them here.
			GameForm game = (GameForm)FormatterServices.GetUninitializedObject(typeof(GameForm));
			// This is set before any other call, so code that reads GameForm.Instance sees this
			// game.
			GameForm.Instance = game;
			game.IsGameHost = true;
			// The fixed seed makes game-side randomness the same on every run.
			game.GameRandom = new MersenneTwister(1);
			game.players = new Player[10];
			for (int i = 0; i < 10; i++)
				game.players[i] = new Player(i);
			game.planets = new List<Planet>();
			game.globalFgObjectsInternal = new Dictionary<int, ForegroundObject>();
			game.Options = new CurrentOptions();
			return game;
		}

		[Fact]
		public void NewGalaxysHomePlanetsGetTheirStartingUnits()
		{
			GameForm game = NewGame();
			game.players[0].Type = PlayerType.Player;
			game.players[8].Type = PlayerType.AI;
			game.players[8].AIDifficulty = 7;
			Planet home = new Planet(0, 10, 10, PlanetType.Europa, 1, true);
			Planet aiHome = new Planet(1, 90, 10, PlanetType.Europa, 1, true);
			game.planets.AddRange(new[] { home, aiHome });
			// The bonus type is set before CreateStartingUnits so the later check on
			// UnlockedBonusShipTypes can see it.
			home.StartingBonusShipType = ShipType.Raptor;
			// Both CreateStartingUnits calls draw from this one generator in turn, so swapping
			// their order changes what each call draws.
			MersenneTwister random = new MersenneTwister(5);

			AIStartup.CreateStartingUnits(0, home, random, true);
			AIStartup.CreateStartingUnits(8, aiHome, random, true);

			Assert.Equal(ForegroundObjectType.OrbitalCommandStationHome, home.OrbitalCommandStation.Type);
			Assert.Equal(0, home.ControllingPlayer);
			Assert.Contains(home.FgPlayerUnits, unit => unit.Type == ForegroundObjectType.SpaceDock);
			Assert.Equal(new[] { home.OrbitalCommandStation }, game.players[0].CommandShipsHome);
			Assert.True(game.players[0].UnlockedBonusShipTypes.ContainsKey(ShipType.Raptor));
			// At difficulty 7 the AI home is expected to get a different station type from the
			// human home.
			Assert.Equal(ForegroundObjectType.OrbitalCommandStationHomeCoreII, aiHome.OrbitalCommandStation.Type);
			Assert.Equal(8, aiHome.ControllingPlayer);
			Assert.Contains(aiHome.FgPlayerUnits, unit => unit.Type == ForegroundObjectType.WarpGate);
		}

		[Fact]
		public void AIMirrorReadsThePlanetsTheGameSends()
		{
			GameForm game = NewGame();
			game.players[0].Type = PlayerType.Player;
			game.players[8].Type = PlayerType.AI;
			Planet aiHome = new Planet(0, 10, 10, PlanetType.Europa, 1, true);
			Planet human = new Planet(1, 90, 10, PlanetType.Europa, 1, true);
			aiHome.Name = "Core";
			aiHome.AddLinkedPlanet(human);
			aiHome.AIOriginalTechLevel = 2;
			human.SetControllingPlayer(0);
			aiHome.SetControllingPlayer(8);
			// The station is created without a constructor, and only UnitData, ShipLevel and the
			// player fields are filled in.
			ForegroundObject station = (ForegroundObject)FormatterServices.GetUninitializedObject(typeof(ForegroundObject));
			station.UnitData = (ForegroundUnitType)FormatterServices.GetUninitializedObject(typeof(ForegroundUnitType));
			station.UnitData.ShipLevel = 5;
			station.Player = game.players[8];
			station.PlayerNumber = 8;
			game.players[8].CommandShipsHome.Add(station);
			aiHome.OrbitalCommandStation = station;
			ForegroundObject wormhole = (ForegroundObject)FormatterServices.GetUninitializedObject(typeof(ForegroundObject));
			wormhole.WormholeEndpoint = human;
			wormhole.LocationCenter = new Point(100, 200);
			aiHome.FgWormholes.Add(wormhole);

			AICommand.Create("Clear").ParseDataIntoAILoop();
			AILoop.Instance.QueuedCommands.Clear();
			AIPlanet.SendStateToAI(aiHome);
			AIPlanet.SendStateToAI(human);
			// The completion command is queued after both planets so that it is parsed last, after
			// all planet state.
			AILoop.Instance.QueueAICommand(AICommand.Create("PlanetSyncComplete"));
			foreach (AICommand command in AILoop.Instance.QueuedCommands)
				command.ParseDataIntoAILoop();

			AIPlanet aiPlanet = AILoop.Instance.TryGetAIPlanet(0);
			AIPlanet humanPlanet = AILoop.Instance.TryGetAIPlanet(1);
			Assert.Equal("Core", aiPlanet.Name);
			Assert.Equal(8, aiPlanet.ControllingPlayer);
			Assert.True(aiPlanet.IsHomePlanet && aiPlanet.IsCoreAIPlanet && aiPlanet.IsLikelyToReinforce);
			Assert.Equal(3, aiPlanet.AIUpgradeTechLevelAmount);
			Assert.False(humanPlanet.IsHomePlanet || humanPlanet.IsCoreAIPlanet);
			Assert.Equal(new[] { humanPlanet }, aiPlanet.LinkedPlanets);
			// The link is expected in both directions, even though AddLinkedPlanet was called only
			// on aiHome.
			Assert.Equal(new[] { aiPlanet }, humanPlanet.LinkedPlanets);
			// The wormhole's endpoint must resolve to the same mirror object that TryGetAIPlanet
			// returns, not to a copy.
			Assert.Same(humanPlanet, aiPlanet.Wormholes[0].LinkedPlanet);
			Assert.Equal(new Point(100, 200), aiPlanet.Wormholes[0].LocationCenter);
			Assert.Equal(10, aiPlanet.Units.Length);
		}

		[Fact]
		public void AHarderAIReinforcesItsCoreWorldsWithTheCoreStarshipAndAnEasierOneDoesNot()
		{
			// NewGame is called only for its static setup, and its return value is unused.
			NewGame();
			AITypeData.Initialize();
			// Both purchases share the category, flags and difficulty 7, so any difference in
			// SubTypes comes from the AI type alone.
			Buy harder = new Buy(BuyCategory.StarshipCore, true, true, 7, AIType.Raid_Engine, null, null);
			Buy easier = new Buy(BuyCategory.StarshipCore, true, true, 7, AIType.Entrenched_Homeworlder, null, null);
			Assert.Contains(ForegroundObjectType.CoreStarship, harder.SubTypes);
			Assert.DoesNotContain(ForegroundObjectType.CoreStarship, easier.SubTypes);
		}
	}
}
