/*
 * Checks GameCommand in three ways: its text form, the turn message that carries a batch of
 * commands, and what executing some command types does to a hand-built game. The text tests need
 * no game. The others use NewGame, which stores a new form in GameForm.Instance and reloads
 * DatabaseContent, so each of them builds its own state before executing. Command makes a command
 * of one type and fills its data in the order given; the command type fixes what each position
 * means.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using AIWar;
using Xunit;

namespace AIWar.Tests
{
    public class CommandTests
    {
        /// <summary>
        /// The game state as GameForm_Load and a new game set it up (players, unit tables, one planet), without the window.
        /// </summary>
        private static GameForm NewGame()
        {
            GameForm.IsUILess = true;
            GameForm game = (GameForm)FormatterServices.GetUninitializedObject(typeof(GameForm));
            // No constructor ever ran on this object, so the Form finalizer is kept from running
            // on it.
            GC.SuppressFinalize(game);
            GameForm.Instance = game;
            Language.Initialize("en");
            game.Options = new CurrentOptions();
            game.GameSettings = new GameSettings();
            game.ClientRequestedCommands = new List<GameCommand>();
            game.globalFgObjectsInternal = new Dictionary<int, ForegroundObject>();
            game.planets = new List<Planet>();
            game.InboundWaves = new List<InboundWave>();
            game.players = new Player[10];
            for (int i = 0; i < game.players.Length; i++)
                game.players[i] = new Player(i);
            game.GameRandom = new MersenneTwister(1);
            // Fills the unit tables from the data once Options and the players exist.
            DatabaseContent.Update();
            // One planet, number 0, for the units added below.
            game.AddPlanet(0, 0, 0, PlanetType.Neptune, 1);
            return game;
        }

        private static GameCommand Command(GameCommandType Type, params object[] Data)
        {
            GameCommand command = GameCommand.Create(Type, false);
            command.Fill(Data);
            return command;
        }

        [Fact]
        public void StateStringRoundTripsWithoutTheSeparators()
        {
            // The note holds both a pipe and a newline. The round trip is expected to turn them
            // into '/' and a space, and the number 3 into the string "3".
            GameCommand command = Command(GameCommandType.SetPlanetNotes, 3, "attack|here\nsoon");
            command.AICommand = 12;

            GameCommand copy = GameCommand.CreateFromStateString(command.CreateStateString());

            Assert.Equal(GameCommandType.SetPlanetNotes, copy.Type);
            Assert.Equal(12, copy.AICommand);
            Assert.Equal(new[] { "3", "attack/here soon" }, copy.Data);
            // Empty text gives no command at all rather than an empty one.
            Assert.Null(GameCommand.CreateFromStateString(""));
        }

        [Fact]
        public void TurnMessageCarriesItsCommandsAndTheSameSeedEverywhere()
        {
            // Two commands, one per line, with each line ending in a newline; they are then
            // compressed with GZip into the fourth '|' field of the turn message.
            string commands = Command(GameCommandType.StopUnit, "7").CreateStateString() + "\n" + Command(GameCommandType.StopUnit, "8").CreateStateString() + "\n";

            // The test expects turn 5 from the first field, the two commands from the fourth field
            // and 6 cycles per turn.
            NextTurnData turn = new NextTurnData("5|30|100|" + Compressor.CompressStringGZip(commands) + "|True|6|2|2");

            Assert.Equal(5, turn.Turn);
            // 105 is the turn 5 plus the 100 of the third field.
            Assert.Equal(105, turn.NextRandom);
            Assert.Equal(2, turn.TurnCommands.Count);
            // Order is kept: the second parsed command is the one for unit 8.
            Assert.Equal(new[] { "8" }, turn.TurnCommands[1].Data);
            Assert.Equal(6, turn.CyclesPerTurn);
        }

        [Fact]
        public void MoveSendsTheUnitThereAndAQueuedMoveBecomesAWaypoint()
        {
            GameForm game = NewGame();
            ForegroundObject fighter = game.AddFgObject(7, 0, 0, game.planets[0], ForegroundObjectType.Fighter, 0, false, false, false, false, true, true, true, ActionStatus.Normal);

            // Here the fifth data value is 0, and the unit is sent straight to (5000, -3000) as a
            // destination the player set.
            Command(GameCommandType.SetMoveDestination, "7", 5000, -3000, 0, 0, -1).Execute();
            Assert.Equal(new Point(5000, -3000), fighter.DestinationPoint);
            Assert.True(fighter.IsDestinationSetByPlayer);

            // With 1 in the fifth place, the move is appended instead. The fighter then holds two
            // commands, and the second one aims at (100, 100).
            Command(GameCommandType.SetMoveDestination, "7", 100, 100, 0, 1, -1).Execute();
            Assert.Equal(2, fighter.CurrentCommands.Count);
            Assert.Equal(new Point(100, 100), fighter.CurrentCommands[1].TargetPoint);
        }

        [Fact]
        public void PurchaseAddsTheShipUnderTheNumberTheHostGaveIt()
        {
            GameForm game = NewGame();

            // 21 is the object number the ship is looked up by, Fighter is its type, and 8 is the
            // player whose AllShips must hold it.
            Command(GameCommandType.AIBuyShip, 21, (int)ForegroundObjectType.Fighter, 8, 0, 1000, 1000, -1).Execute();

            ForegroundObject ship = game.TryGetFgObject(21);
            Assert.Equal(ForegroundObjectType.Fighter, ship.Type);
            Assert.Contains(ship, game.players[8].AllShips);
        }

        [Fact]
        public void ResearchSpendsKnowledgeOnlyOnceThePrerequisiteIsKnown()
        {
            GameForm game = NewGame();
            Player player = game.players[0];
            player.StoredKnowledge = 5000;

            // While the prerequisite is unknown, the stealth scout stays locked.
            Command(GameCommandType.ResearchTech, 0, (int)TechType.UnlockStealthScout).Execute();
            Assert.False(player.UnlockedTechTypes.ContainsKey(TechType.UnlockStealthScout));

            Command(GameCommandType.ResearchTech, 0, (int)TechType.UnlockArmoredScout).Execute();
            Assert.True(player.UnlockedTechTypes.ContainsKey(TechType.UnlockArmoredScout));
            // 4000 of the 5000 remain, so the two calls together spent 1000.
            Assert.Equal(4000, player.StoredKnowledge);
        }

        [Fact]
        public void ANewOrderForTheSameUnitsReplacesTheUnsentOneButAWaypointIsAdded()
        {
            // Only ClientRequestedCommands is set on this uninitialized form, so these calls use
            // no other field of it.
            GameForm game = (GameForm)FormatterServices.GetUninitializedObject(typeof(GameForm));
            GC.SuppressFinalize(game);
            game.ClientRequestedCommands = new List<GameCommand>();
            game.RequestGameCommand(Command(GameCommandType.SetMoveDestination, "7", 100, 100, 0, 0, -1));
            GameCommand newer = Command(GameCommandType.SetMoveDestination, "7", 200, 200, 0, 0, -1);

            // Same type, same unit and queue flag 0: the earlier unsent move is dropped and only
            // the newer one stays.
            game.RequestGameCommand(newer);
            Assert.Equal(new[] { newer }, game.ClientRequestedCommands);

            // Queue flag 1 makes this move a waypoint, which is added next to the pending move,
            // giving two.
            game.RequestGameCommand(Command(GameCommandType.SetMoveDestination, "7", 300, 300, 0, 1, -1));
            Assert.Equal(2, game.ClientRequestedCommands.Count);
        }
    }
}
