/*
 * Exercises Planet, Player and PlanetUnitRollup rules without a window. NewGame builds a GameForm
 * with no constructor run and sets only players, planets and options, and Unit builds ships and
 * their type data the same way with a few fields filled. Tests then call the model's event and
 * state-string methods directly and check the totals, lists and strings that result.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using AIWar;
using Xunit;

namespace AIWar.Tests
{
	public class ModelTests
	{
		// A game with ten players (humans 0-7 on one team, AIs 8-9 on the other) and no window.
		private static GameForm NewGame()
		{
			// No constructor runs, so every other field of the form keeps its default; the code
			// under test can use only what is set here.
			GameForm game = (GameForm)FormatterServices.GetUninitializedObject(typeof(GameForm));
			// Set for code that finds the game through the static Instance.
			GameForm.Instance = game;
			game.players = new Player[10];
			for (int i = 0; i < 10; i++)
				game.players[i] = new Player(i);
			game.planets = new List<Planet>();
			game.Options = new CurrentOptions();
			return game;
		}

		private static ForegroundObject Unit(int PlayerNumber, Planet Planet, Action<ForegroundUnitType> SetData)
		{
			// The type data is also made without a constructor; MaxHealth 100 and ShipLevel 1 are
			// defaults that SetData may change.
			ForegroundUnitType data = (ForegroundUnitType)FormatterServices.GetUninitializedObject(typeof(ForegroundUnitType));
			data.MaxHealth = 100;
			data.ShipLevel = 1;
			SetData(data);
			ForegroundObject unit = (ForegroundObject)FormatterServices.GetUninitializedObject(typeof(ForegroundObject));
			unit.UnitData = data;
			unit.IsPlayerUnit = true;
			unit.PlayerNumber = PlayerNumber;
			unit.CurrentPlanet = Planet;
			unit.Health = 100;
			unit.IsBuyQueueEnabled = true;
			return unit;
		}

		[Fact]
		public void PlanetLinksBothWaysAndControlIsLearnedByTheTeam()
		{
			GameForm game = NewGame();
			Planet home = new Planet(0, 10, 10, PlanetType.Europa, 1, true);
			Planet hole = new Planet(1, 200, 10, PlanetType.BlackHole, 1, true);
			home.AddLinkedPlanet(hole);
			// Linking the same planet twice keeps one link, and each link is stored on both
			// planets.
			home.AddLinkedPlanet(hole);
			Assert.Equal(new[] { hole }, home.LinkedPlanets);
			Assert.Equal(new[] { home }, hole.LinkedPlanets);
			Assert.True(hole.IsObstacle && !home.IsObstacle);
			// Removing from either end removes both directions.
			hole.RemoveLinkedPlanet(home);
			Assert.Empty(home.LinkedPlanets);

			home.SetControllingPlayer(0);
			Assert.Equal(game.players[0].Color, home.ControllingPlayerColor);
			// After player 0 takes the planet, human player 3 records 0 while AI 8 still has -1.
			Assert.Equal(0, home.LastKnownControllingPlayers[3]);
			Assert.Equal(-1, home.LastKnownControllingPlayers[8]);
			home.SetControllingPlayer(8);
			// Control by 8 is recorded by player 3 and by AI 9 alike.
			Assert.Equal(8, home.LastKnownControllingPlayers[3]);
			Assert.Equal(8, home.LastKnownControllingPlayers[9]);
		}

		[Fact]
		public void ResourceEventAddsProductionAndStopsAtThePlanetsKnowledge()
		{
			GameForm game = NewGame();
			game.GameSecond = 1;
			Player player = game.players[0];
			Planet planet = new Planet(0, 10, 10, PlanetType.Europa, 1, true);
			player.AddShip(Unit(0, planet, d => { d.EffectiveMetalProduction = 30; d.EffectiveCrystalProduction = 20; }));
			player.AddShip(Unit(0, planet, d => d.EffectiveKnowledgeProduction = 1500));
			// This ship is still building, so its 1000 metal is not added.
			ForegroundObject building = Unit(0, planet, d => d.EffectiveMetalProduction = 1000);
			building.IsSelfBuilding = true;
			player.AddShip(building);
			FInt metal = player.StoredMetal;

			player.DoResourceEvent();
			player.DoResourceEvent();

			// Two events at 30 metal each: +60.
			Assert.Equal(metal + (FInt)60, player.StoredMetal);
			Assert.Equal(30, player.MetalInPerEvent.IntValue);
			// 1500 knowledge is produced per event, but the last event counted only 500 and the
			// stock ends at the per-planet maximum, recorded for planet 0.
			Assert.Equal(500, player.LastKnowledgePerEvent);
			Assert.Equal(Configuration.MaxKnowledgePerPlanet, player.StoredKnowledge);
			Assert.Equal(Configuration.MaxKnowledgePerPlanet, player.KnowledgeFromPlanets[0]);
			Assert.True(player.HasHadResourceEvent);
		}

		[Fact]
		public void ConstructionIsPaidPerBuildPointAndShortResourcesSlowItDown()
		{
			GameForm game = NewGame();
			Player player = game.players[0];
			Planet planet = new Planet(0, 10, 10, PlanetType.Europa, 1, true);
			// 1000 build points for 500 metal: half a metal per point, built 100 points per cycle.
			ForegroundObject turret = Unit(0, planet, d => { d.MaxHealth = 1000; d.MetalCost = 500; d.CrystalCost = 250; d.SelfBuildRate = (FInt)100; d.BuiltViaDirectPlacement = true; });
			turret.IsSelfBuilding = true;
			turret.Health = 1;
			player.AddShip(turret);
			player.StoredMetal = (FInt)75;
			// Each construction cycle is the Pre, Do, Post calls in this order.
			for (int cycle = 0; cycle < 2; cycle++)
			{
				player.PreCompileConstructionEventData();
				player.DoConstructionEvent();
				player.PostCompileConstructionEventData();
			}
			Assert.Equal(150, turret.Health); // 100 points, then only metal for 50
			Assert.Equal(Mat.Zero, player.StoredMetal);

			player.StoredMetal = (FInt)1000;
			// From 150 to 1000 is 850 points at 100 per cycle, so nine cycles finish it.
			for (int cycle = 0; cycle < 9; cycle++)
			{
				player.PreCompileConstructionEventData();
				player.DoConstructionEvent();
				player.PostCompileConstructionEventData();
			}
			Assert.False(turret.IsSelfBuilding);
			Assert.Equal(1000, turret.Health);
			// The full 500 metal is paid in the end; 75 came from the first stock, so 1000 - 425 =
			// 575 remain.
			Assert.Equal(500, player.Stats.MetalSpent);
			Assert.Equal(575, player.StoredMetal.IntValue);
		}

		[Fact]
		public void PlanetAndPlayerStateStringsRoundTrip()
		{
			GameForm game = NewGame();
			Planet planet = new Planet(3, 120, 80, PlanetType.AsteroidBelt, 4, true);
			game.planets.Add(planet);
			planet.SetRandomName(new MersenneTwister(7));
			Planet other = new Planet(1, 0, 0, PlanetType.Europa, 1, true);
			planet.AddLinkedPlanet(other);
			planet.SetControllingPlayer(2);
			planet.PlanetPriorities[2] = 9;
			planet.Notes = "attack; later";
			planet.BaseGalaxyRotation = FInt.FromParts(1, 250);
			Planet read = new Planet(-1, -1, -1, PlanetType.None, 1, false);
			read.ReadStateString(planet.CreateStateString());
			// Reading restores only the link ids; the planet object is linked again by hand before
			// the strings can match.
			Assert.Equal(new[] { 1 }, read.LinkedPlanetIds);
			read.AddLinkedPlanet(other);
			Assert.Equal(planet.CreateStateString(), read.CreateStateString());
			Assert.True(read.IsObstacle);

			Player player = game.players[4];
			player.Type = PlayerType.Player;
			// The name holds both separators, ; and |.
			player.Name = "Ann; the | Bold";
			player.StoredMetal = FInt.FromParts(1234, 500);
			player.UnlockedBonusShipTypes[ShipType.Raptor] = true;
			player.KnowledgeFromPlanets[3] = 700;
			player.Stats.LogBuiltShip(ForegroundObjectType.Fighter);
			string state = player.CreateStateString();
			// | is kept out of the string, so the name's | comes back as / while ; survives.
			Assert.DoesNotContain("|", state);
			// The number is read from the string alone, before a Player is chosen to fill.
			Assert.Equal(4, Player.PlayerNumberFromStateString(state));
			Player readPlayer = new Player(4);
			readPlayer.ReadStateString(state);
			Assert.Equal(state, readPlayer.CreateStateString());
			Assert.Equal("Ann; the / Bold", readPlayer.Name);
		}

		[Fact]
		public void RollupSortsUnitsIntoOwnAlliedAndEnemyLists()
		{
			GameForm game = NewGame();
			Planet planet = new Planet(0, 10, 10, PlanetType.Europa, 1, true);
			Planet next = new Planet(1, 90, 10, PlanetType.Europa, 1, true);
			ForegroundObject own = Unit(0, planet, d => { d.AttackPower = 10; d.MoveSpeed = 20; });
			ForegroundObject ally = Unit(1, planet, d => { d.AttackPower = 0; d.CreatesForceField = true; });
			ForegroundObject mine = Unit(8, planet, d => { d.AttackPower = 50; d.ShipType = ShipType.Mine; });
			ForegroundObject raider = Unit(8, planet, d => { d.AttackPower = 10; d.MoveSpeed = 30; });
			ForegroundObject jammer = Unit(9, next, d => { d.AttackPower = 0; d.InterferesWithSupply = true; });
			ForegroundObject station = Unit(8, planet, d => { d.PlayerAutoTargetLevel = PlayerAutoTargetLevel.None; });
			// Rollup at index 0, whose lists are sorted relative to player 0.
			PlanetUnitRollup rollup = planet.Units[0];
			foreach (ForegroundObject unit in new[] { own, ally, mine, raider, jammer, station })
				rollup.AddShip(unit);

			// Units holds player 0's own ships; AlliedUnits adds teammate 1, and AlliedMilitary
			// drops that ally, which has no attack power.
			Assert.Equal(new[] { own }, rollup.Units);
			Assert.Equal(new[] { own, ally }, rollup.AlliedUnits);
			Assert.Equal(new[] { own }, rollup.AlliedMilitary);
			Assert.Equal(new[] { ally }, rollup.AlliedForceFields);
			// The jammer, on the other planet, is kept out of the enemy lists but still counts as
			// a supply interferer.
			Assert.Equal(new[] { mine, raider, station }, rollup.EnemyUnits);
			Assert.Equal(new[] { mine, raider }, rollup.EnemyAutoUnits); // the human player's ships leave the station alone unless told
			Assert.Equal(new[] { mine }, rollup.EnemyMines);
			Assert.Equal(new[] { raider }, rollup.EnemyMobile);
			Assert.Equal(new[] { jammer }, rollup.EnemySupplyInterferers);

			// Removal takes the ship out of every list it was in.
			rollup.RemoveShip(raider);
			Assert.Equal(new[] { mine, station }, rollup.EnemyUnits);
			Assert.Empty(rollup.EnemyMobile);

			// Moving player 1 to the AI team and recalculating turns the former ally into an
			// enemy.
			game.players[1].Team = Player.AI_TEAM;
			game.GameSecond = 5;
			rollup.Recalculate();
			Assert.Equal(new[] { own }, rollup.AlliedUnits);
			Assert.Equal(new[] { ally, mine, station }, rollup.EnemyUnits);
		}
	}
}
