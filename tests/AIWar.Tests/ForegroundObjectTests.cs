/*
 * Exercises single units on a hand-built two-planet game. It covers the state line round trip,
 * shots and their pending damage, area weapons, force fields, wormhole transit and target
 * comparison. NewGame puts a fresh form into GameForm.Instance each time, so every test starts
 * from its own players, planets and object table. Unit places a unit on a planet and registers it
 * through AddFgObject, and the object it returns is the one used. Player 0 is the human and player
 * 8 the AI throughout, so their units are enemies.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using System.Text;
using AIWar;
using Xunit;

namespace AIWar.Tests
{
	public class ForegroundObjectTests
	{
		// A game with ten players (0 human, 8 AI), two planets and no window.
		private static GameForm NewGame()
		{
			GameForm.IsUILess = true;
			GameForm game = (GameForm)FormatterServices.GetUninitializedObject(typeof(GameForm));
			// No constructor ran on the form, so its finalizer is suppressed.
			GC.SuppressFinalize(game);
			GameForm.Instance = game;
			game.OverallShipCap = 100;
			// The string tables are built directly rather than through Language.Initialize.
			Language.Current = new Language("en", "strings", false);
			Language.CurrentShips = new Language("en", "ships", false);
			game.Options = new CurrentOptions();
			game.GameSettings = new GameSettings();
			game.GameSettings.DisableSound = true;
			game.globalFgObjectsInternal = new Dictionary<int, ForegroundObject>();
			game.players = new Player[10];
			for (int i = 0; i < 10; i++)
				game.players[i] = new Player(i);
			game.players[0].Type = PlayerType.Player;
			game.players[8].Type = PlayerType.AI;
			game.planets = new List<Planet> { new Planet(0, 10, 10, PlanetType.Europa, 1, true), new Planet(1, 90, 10, PlanetType.Europa, 1, true) };
			return game;
		}

		private static ForegroundObject Unit(GameForm Game, int Number, int X, int PlayerNumber, Planet Planet, ForegroundObjectType Type = ForegroundObjectType.Fighter)
		{
			ForegroundObject unit = new ForegroundObject(Number, X, 0, PlayerNumber, Type, ActionStatus.Normal, true);
			unit.SetCurrentPlanet(Planet, true, true);
			return Game.AddFgObject(unit);
		}

		private static UnitCommand Command(UnitCommandType Type, Point Point, params object[] Data)
		{
			UnitCommand command = UnitCommand.Create(Type);
			command.TargetPoint = Point;
			// Without data, the command keeps what Create gave it.
			if (Data.Length > 0)
				command.Fill(Data);
			return command;
		}

		[Fact]
		public void UnitStateLineReadsBackAsWritten()
		{
			GameForm game = NewGame();
			ForegroundObject unit = Unit(game, 7, 1000, 0, game.planets[0]);
			unit.Health = 10;
			unit.EngineDamage = 3;
			unit.SetDestination(new Point(5000, -6000), true, false);
			unit.IsAttackMoving = true;
			unit.AttackMovePoint = new Point(5000, -6000);
			unit.AdjustBuyQueue(ForegroundObjectType.Fighter, 2);
			unit.ControlGroup = new ControlGroupTracker();
			unit.ControlGroup[3] = true;
			// Adds a wormhole command with data 1, 2, -1 and then a move. The assertions below
			// expect the wormhole command to read back pointing at planet 1.
			unit.AddCommand(Command(UnitCommandType.Wormhole, Point.Empty, 1, 2, -1), false, false);
			unit.AddCommand(Command(UnitCommandType.Move, new Point(-300, 400)), false, false);
			StringBuilder written = new StringBuilder();
			unit.CreateStateString(written);

			ForegroundObject read = new ForegroundObject();
			// The writer ends the line with a newline, which is trimmed before reading; the
			// version that was written is the one passed in to read.
			read.ReadStateString(written.ToString().TrimEnd('\n'), ForegroundObject.FgVersionToWrite);

			Assert.Equal(7, read.FGObjectNumber);
			Assert.Same(game.planets[0], read.LoadedPlanet);
			Assert.Equal(new[] { 10, 3 }, new[] { read.Health, read.EngineDamage });
			Assert.Same(game.planets[1], read.LoadedUnitCommands[0].TargetPlanet);
			// The loaded unit is placed and given its loaded commands the way a load would do it,
			// and only then written again. The two lines must match exactly.
			read.SetCurrentPlanet(read.LoadedPlanet, false, true);
			foreach (UnitCommand command in read.LoadedUnitCommands)
				read.AddCommand(command, false, false);
			StringBuilder rewritten = new StringBuilder();
			read.CreateStateString(rewritten);
			Assert.Equal(written.ToString(), rewritten.ToString());
		}

		[Fact]
		public void ShotInFlightCountsUntilItLandsAndKills()
		{
			GameForm game = NewGame();
			Planet planet = game.planets[0];
			ForegroundObject attacker = Unit(game, 1, 0, 0, planet);
			ForegroundObject target = Unit(game, 2, 500, 8, planet);
			ForegroundObject shot = DatabaseContent.GetNewReusableObject(0, 0, planet, ForegroundObjectType.ShotBasic);
			shot.ShotBy = attacker;

			// The shot carries Health + 5 damage. Before it lands, the target's health after
			// pending shots is Health - (Health + 5) = -5.
			shot.SetShotObjectToKill(target, false, target.Health + 5, 0, null);
			Assert.Equal(-5, target.HealthAfterNonSniperShots);
			shot.DoShotHit();

			Assert.True(target.ToBeRemoved && target.Health <= 0);
			// The kill score goes to the attacker's player, 0.
			Assert.Equal(target.UnitData.KillScore, game.players[0].Score);
			game.RemoveFgObject(shot, true);
			// Removing the shot releases its pending damage, so the two health values agree again.
			Assert.Equal(target.Health, target.HealthAfterNonSniperShots);
			game.RemoveFgObject(target, true);
			Assert.DoesNotContain(target, planet.FgPlayerUnits);
			Assert.DoesNotContain(target, game.players[8].AllShips);
			Assert.Equal(0, attacker.TargetedBy); // the target had turned on its attacker
		}

		[Fact]
		public void AnAutobombThatReachesItsTargetGoesOffAndHurtsTheEnemiesInReach()
		{
			GameForm game = NewGame();
			Planet planet = game.planets[0];
			// The bomb belongs to player 0. The target at 100 is near it; the other enemy at 5000
			// is the one expected to stay unhurt.
			ForegroundObject bomb = game.AddFgObject(new ForegroundObject(1, 0, 0, 0, ForegroundObjectType.ZenithAutoBomb, ActionStatus.Normal, true));
			bomb.SetCurrentPlanet(planet, true, true);
			ForegroundObject target = Unit(game, 2, 100, 8, planet), far = Unit(game, 3, 5000, 8, planet);
			// Refreshes player 0's unit entry on the planet now that the units have been added.
			planet.Units[0].Recalculate();
			bomb.SetObjectToKill(target, false, "test", true);

			// One movement step: the test expects the bomb to reach its target, go off and be
			// marked for removal.
			bomb.MovePlayerUnit(false);

			Assert.True(bomb.ToBeRemoved);
			// The target loses exactly the bomb's attack power against it, and the far unit keeps
			// full health.
			Assert.Equal(target.UnitData.MaxHealth - target.GetAttackPowerAgainstThis(bomb), target.Health);
			Assert.Equal(far.UnitData.MaxHealth, far.Health);
		}

		[Fact]
		public void AZenithReserveKilledOnTheHostAsksForItsWorthOfShipsForTheKiller()
		{
			GameForm game = NewGame();
			// Turns on expansion 1 and reloads the data so that the Zenith ship types to buy
			// exist.
			game.Options.EnabledExpansions[1] = true;
			DatabaseContent.Update(); // the Zenith ships to buy
			game.IsGameHost = true;
			// On the host, the kill's purchases are queued as requested commands, which the loop
			// below reads.
			game.ClientRequestedCommands = new List<GameCommand>();
			Planet planet = game.planets[0];
			ForegroundObject attacker = Unit(game, 1, 0, 0, planet);
			ForegroundObject reserve = Unit(game, 2, 500, 8, planet, ForegroundObjectType.ZenithReserveShipsI);
			ForegroundObject shot = DatabaseContent.GetNewReusableObject(0, 0, planet, ForegroundObjectType.ShotBasic);
			shot.ShotBy = attacker;
			shot.SetShotObjectToKill(reserve, false, reserve.Health, 0, null);

			shot.DoShotHit();

			Assert.True(reserve.ToBeRemoved);
			// For example, a ship type with multiplier 2 adds 1/2, so 1200 such ships would make
			// 600; a type that does not use ship cap adds 1 per ship.
			FInt worth = Mat.Zero; // in ship-cap shares, ships whose multiplier is one counting whole
			foreach (GameCommand command in game.ClientRequestedCommands)
			{
				Assert.Equal(GameCommandType.AIBuyShip, command.Type);
				ForegroundUnitType unitType = game.players[0].UnitTypes[(ForegroundObjectType)Convert.ToInt32(command.Data[1])];
				worth += unitType.UsesShipCap ? Mat.One / unitType.ShipCapMultiplier : Mat.One;
			}
			// The total must lie at or above 600 and below 601.
			Assert.True(worth >= 600 && worth < 601, worth.ToString());
		}

		[Fact]
		public void AnEMPMineParalysesTheEnemiesAroundItNotTheShipThatSetItOff()
		{
			GameForm game = NewGame();
			Planet planet = game.planets[0];
			ForegroundObject mine = Unit(game, 1, 0, 8, planet, ForegroundObjectType.EMPMine);
			// The trigger sits on the mine at the origin; the bystander, also player 0's, is 200
			// away.
			ForegroundObject trigger = Unit(game, 2, 0, 0, planet), bystander = Unit(game, 3, 200, 0, planet);
			planet.Units[0].Recalculate();
			planet.Units[8].Recalculate();
			trigger.SetDestination(new Point(1000, 0), true, false);

			// Moving the trigger sets off the enemy mine, which is then expected to be removed.
			// The bystander is expected to be paralysed for the mine's AttackParalysisTime and the
			// trigger not at all.
			trigger.MovePlayerUnit(true);

			Assert.True(mine.ToBeRemoved);
			Assert.Equal(mine.UnitData.AttackParalysisTime, bystander.ParalysisCount);
			Assert.Equal(0, trigger.ParalysisCount);
		}

		[Fact]
		public void AShipMovedIntoAnEnemyForceFieldIsPushedBackOutOnItsOwnSide()
		{
			GameForm game = NewGame();
			Planet planet = game.planets[0];
			ForegroundObject field = Unit(game, 1, 0, 8, planet, ForegroundObjectType.ForceFieldGenerator);
			ForegroundObject fighter = Unit(game, 2, -5000, 0, planet);
			field.IsForceFieldOn = true;
			planet.Units[0].Recalculate();
			// The radius is read after the field is on and player 0's entry on the planet has been
			// refreshed.
			int radius = field.CurrentForceFieldRadius;

			// Setting the location is what pushes the ship. With a radius of 2000, the fighter is
			// put at (-1000, 0) and must end at X -2000 or less, still on the negative side it
			// came from, with Y unchanged.
			fighter.LocationCenter = new Point(-radius / 2, 0);

			Assert.True(fighter.LocationCenter.X <= -radius, fighter.LocationCenter.ToString());
			Assert.Equal(0, fighter.LocationCenter.Y);
		}

		[Fact]
		public void WormholeTransitKeepsOnlyThePathAndArrivalEndsIt()
		{
			GameForm game = NewGame();
			Planet home = game.planets[0], other = game.planets[1];
			ForegroundObject unit = Unit(game, 1, 0, 0, home);
			ForegroundObject wormhole = DatabaseContent.GetNewReusableObject(3000, 0, home, ForegroundObjectType.Wormhole);
			wormhole.WormholeEndpoint = other;
			UnitCommand move = Command(UnitCommandType.Move, new Point(100, 100));
			// The wormhole command comes first and a move follows it; the unit is expected to head
			// for the wormhole at 3000.
			unit.AddCommand(Command(UnitCommandType.Wormhole, Point.Empty, 1, 2, -1), false, false);
			unit.AddCommand(move, false, false);
			Assert.Same(wormhole, unit.ObjectToMoveTowards);

			// Arriving at the other planet leaves only the wormhole command and marks the later
			// move for removal. The next CheckExecCommands then ends the wormhole command too.
			unit.SetCurrentPlanet(other, true, true);
			Assert.Equal(UnitCommandType.Wormhole, Assert.Single(unit.CurrentCommands).Type);
			Assert.True(move.ToBeRemoved);
			unit.CheckExecCommands();
			Assert.Empty(unit.CurrentCommands);
		}

		[Fact]
		public void AFreeRoamingShipTakesTeleportersBeyondReachLastWhicheverWayTheyAreCompared()
		{
			GameForm game = NewGame();
			ForegroundObject fighter = Unit(game, 1, 0, 0, game.planets[0]);
			fighter.IsFreeRoaming = true;
			// Two enemy teleport raiders at 30000 and 45000. They are not registered in the game,
			// and their ranges are set by hand.
			ForegroundObject near = new ForegroundObject(2, 30000, 0, 8, ForegroundObjectType.TeleportRaider, ActionStatus.Normal, true);
			ForegroundObject far = new ForegroundObject(3, 45000, 0, 8, ForegroundObjectType.TeleportRaider, ActionStatus.Normal, true);
			near.WorkingRange = 30000;
			near.WorkingQuadRange = 60000;
			near.TargetedBy = 10; // alone this would put the near one last
			far.WorkingRange = 45000;
			far.WorkingQuadRange = 90000;

			// Swapping the arguments must flip the sign, so the near one ranks first from both
			// sides.
			Assert.Equal(-1, fighter.CompareTargetsForBestToKill(near, far)); // a sort throws under Mono when the two disagree
			Assert.Equal(1, fighter.CompareTargetsForBestToKill(far, near));
		}
	}
}
