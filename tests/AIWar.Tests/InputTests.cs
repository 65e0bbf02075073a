/*
 * Drives the game's mouse and keyboard handlers directly on a windowless GameForm and checks what
 * they queue in ClientRequestedCommands or change on units. NewGame resets one shared form to a
 * single-planet game with a human player 0, an AI player 8 and hand-built button rows. Unit places
 * ships on that planet, and Drag sends a mouse down then a mouse up, so equal points make a click.
 * Input only queues commands; a test calls Execute itself to see the effect.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AIWar;
using Xunit;

namespace AIWar.Tests
{
    public class InputTests
    {
        /// <summary>
        /// Built once and reused by every test; NewGame replaces the game state on it, so no test
        /// may rely on anything an earlier one left behind.
        /// </summary>
        static GameForm form;

        /// <summary>
        /// The game window as the program makes it (without Direct3D), running a game on one planet, with the HUD GameForm_Load and the first frame make
        /// (button rows, popup list); GameForm_Load itself runs the main loop, so it is not called.
        /// </summary>
        private static GameForm NewGame()
        {
            // Set before construction so it already holds when the form is first made.
            GameForm.IsUILess = true;
            if (form == null)
                form = new GameForm();
            GameForm game = form;
            GameForm.Instance = game;
            game.GameSettings.DisableSound = true;
            game.Options = new CurrentOptions();
            game.ClientRequestedCommands = new List<GameCommand>();
            game.globalFgObjectsInternal = new Dictionary<int, ForegroundObject>();
            game.planets = new List<Planet>();
            game.InboundWaves = new List<InboundWave>();
            // Ten player slots; only 0 and 8 get a type below, and the rest stay as Player(i)
            // makes them.
            game.players = new Player[10];
            for (int i = 0; i < game.players.Length; i++)
                game.players[i] = new Player(i);
            game.players[0].Type = PlayerType.Player;
            game.players[8].Type = PlayerType.AI;
            // Fixed seed so random choices repeat from run to run.
            game.GameRandom = new MersenneTwister(1);
            DatabaseContent.Update();
            game.AddPlanet(0, 0, 0, PlanetType.Neptune, 1);

            Direct3DRenderer.InitFonts(false);
            game.renderer = new Direct3DRenderer(null);
            game.PopupListbox = new GameListbox();
            game.selectedObjs = new List<ForegroundObject>();
            game.ButtonRows = new List<GameButton[]>();
            // One row per length; each button gets its row index (the row count before the row is
            // added) and its column, with no type until OnSelectionChanged fills it.
            foreach (int length in new[] { 17, 15, 20, 20, 20, 20, 20 })
            {
                GameButton[] row = new GameButton[length];
                for (int i = 0; i < length; i++)
                    row[i] = new GameButton(game.ButtonRows.Count, i, GameButtonType.None);
                game.ButtonRows.Add(row);
            }
            game.ButtonRow0 = game.ButtonRows[0];
            // Positions in row 0 (17 slots); the first test checks that slot 14 shows the Selected
            // button.
            game.ButtonSelectedIndex = 14;
            game.ButtonGiveIndex = 15;
            game.RunStatus = RunStatus.Running;
            game.ShowGalaxyView = false;
            game.InputMode = InputMode.Normal;
            game.SetCurrentPlanet(game.planets[0], false);
            // Zoom one and a viewport centred at 0,0 make the screen position of a game point the
            // same in every test.
            Direct3DWrapper.SetZoom(Mat.One, true, true, Mat.Zero);
            Direct3DWrapper.SetViewportCenter(0, 0);
            // Each test starts with no key held, whatever the last one pressed.
            DirectInputWrapper.ClearAllKeys();
            return game;
        }

        /// <summary>
        /// Places a ship with the given number, type, position and owner on the only planet, with
        /// ActionStatus Normal.
        /// </summary>
        private static ForegroundObject Unit(GameForm Game, int Number, ForegroundObjectType Type, int X, int Y, int PlayerNumber)
        {
            return Game.AddFgObject(Number, X, Y, Game.planets[0], Type, PlayerNumber, false, false, false, false, true, true, true, ActionStatus.Normal);
        }

        /// <summary>
        /// Equal From and To make a click; different points make a rectangle from press to release.
        /// </summary>
        private static void Drag(GameForm Game, MouseButtons Button, Point From, Point To)
        {
            Game.GameForm_MouseDown(Game, new MouseEventArgs(Button, 1, From.X, From.Y, 0));
            Game.GameForm_MouseUp(Game, new MouseEventArgs(Button, 1, To.X, To.Y, 0));
        }

        [Fact]
        public void ClickOnABuyButtonQueuesTheShipOnTheSelectedSpaceDock()
        {
            GameForm game = NewGame();
            Unit(game, 7, ForegroundObjectType.SpaceDock, 0, 0, 0).IsSelected = true;
            game.OnSelectionChanged();

            GameButton buy = null;
            // Scans from the last row down to row 2, so the BuyType button kept is the one in the
            // lowest-numbered row that has one at column 0.
            for (int r = game.ButtonRows.Count - 1; r >= 2; r--)
                if (game.ButtonRows[r][0].Type == GameButtonType.BuyType)
                    buy = game.ButtonRows[r][0];
            Assert.NotNull(buy);
            Assert.Equal(GameButtonType.Selected, game.ButtonRow0[game.ButtonSelectedIndex].Type);
            // Ten pixels in from the top-left corner lands inside the button.
            Point center = new Point(buy.Bounds.X + 10, buy.Bounds.Y + 10);
            Drag(game, MouseButtons.Left, center, center);

            GameCommand command = Assert.Single(game.ClientRequestedCommands);
            Assert.Equal(GameCommandType.AdjustBuyQueue, command.Type);
            // The data is the space dock's number 7, the ship type as its int, then "1".
            Assert.Equal(new[] { "7", ((int)buy.BuyType).ToString(), "1" }, command.Data);
        }

        [Fact]
        public void DragSelectsOnlyThePlayersUnitsInTheRectangle()
        {
            GameForm game = NewGame();
            ForegroundObject inside = Unit(game, 7, ForegroundObjectType.Fighter, 300, 300, 0);
            ForegroundObject outside = Unit(game, 8, ForegroundObjectType.Fighter, 9000, 9000, 0);
            ForegroundObject enemy = Unit(game, 9, ForegroundObjectType.Fighter, 400, 400, 8);
            // Preselected but outside the box, so the drag must replace the selection, not add to
            // it.
            outside.IsSelected = true;

            // Corners are given in game coordinates and converted, covering 0..1000 on both axes;
            // the unit at 300,300 and the enemy at 400,400 lie inside.
            Drag(game, MouseButtons.Left, game.PointToCursor(0, 0), game.PointToCursor(1000, 1000));

            Assert.True(inside.IsSelected);
            Assert.False(outside.IsSelected);
            Assert.False(enemy.IsSelected);
            Assert.Equal(new[] { inside }, game.selectedObjs);
        }

        [Fact]
        public void RightClickOnAnEnemyOrdersTheSelectedShipsToAttackIt()
        {
            GameForm game = NewGame();
            ForegroundObject fighter = Unit(game, 7, ForegroundObjectType.Fighter, 300, 300, 0);
            ForegroundObject enemy = Unit(game, 9, ForegroundObjectType.Fighter, 3000, 300, 8);
            fighter.IsSelected = true;
            game.OnSelectionChanged();

            Point at = game.PointToCursor(enemy.LocationCenter);
            Drag(game, MouseButtons.Right, at, at);

            GameCommand command = Assert.Single(game.ClientRequestedCommands);
            Assert.Equal(GameCommandType.SetAttackTarget, command.Type);
            // The command only carries the order; executing it sets the target.
            command.Execute();
            Assert.Same(enemy, fighter.ObjectToKill);
        }

        [Fact]
        public void OnTheGalaxyMapAClickOnAPlanetSetsThePriorityOfThePriorityButton()
        {
            GameForm game = NewGame();
            game.ShowGalaxyView = true;
            game.InputMode = InputMode.PlanetPriority; // as the Priority5 button leaves it
            game.PlanetPriorityLevel = 5;

            // On the galaxy view the planet's galaxy location is used directly as the click point,
            // with no conversion as on the planet view.
            Point at = game.planets[0].GalaxyLocationCenter;
            Drag(game, MouseButtons.Left, at, at);

            Assert.Single(game.ClientRequestedCommands).Execute();
            // Index 0 is player 0's priority, the one the click sets.
            Assert.Equal(5, game.planets[0].PlanetPriorities[0]);
        }

        [Fact]
        public void CtrlDigitMakesAControlGroupAndTheDigitSelectsItAgain()
        {
            GameForm game = NewGame();
            ForegroundObject fighter = Unit(game, 7, ForegroundObjectType.Fighter, 300, 300, 0);
            fighter.IsSelected = true;
            game.OnSelectionChanged();

            // Control is held only for this key, so the plain D3 below selects instead of
            // assigning again.
            DirectInputWrapper.KeyDownControl = true;
            game.ButtonDownFirst(Keys.D3);
            DirectInputWrapper.KeyDownControl = false;
            GameCommand command = Assert.Single(game.ClientRequestedCommands);
            Assert.Equal(GameCommandType.SetControlGroup, command.Type);
            // Unit 7, group 3, then "0".
            Assert.Equal(new[] { "7", "3", "0" }, command.Data);

            // The group exists only once the command runs; after deselecting, a plain 3 selects it
            // again without any command being executed.
            command.Execute();
            fighter.IsSelected = false;
            game.ButtonDownFirst(Keys.D3);
            Assert.True(fighter.IsSelected);
        }
    }
}
