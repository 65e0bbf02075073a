/*
 * Defines scripted tutorials, each holding a queue of steps that is consumed from the front.
 * Initialize fills the static Tutorials list, and that list's order decides which tutorial is
 * offered next. Start builds a fresh local two-player game on a fixed map for the tutorial's
 * level, registers the tutorial as the game's current one and rebuilds its steps. Process is then
 * called repeatedly to run the first step and drop it once it is complete, while OnEnterKeyPressed
 * drops a step that is waiting for Enter. When no steps remain, completion is handled once and the
 * player is offered the next tutorial in the list.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using System.Net.Sockets;
using SlimDX;

namespace AIWar
{
    public class Tutorial
    {
        public int InternalTutorialNumber = 0;
        public int MaxStepNumber = 0;
        public bool IsComplete = false;
        public int TutorialLevel = 0;
        public Tutorial NextTutorial = null;
        /// <summary>
        /// The queue of pending steps. Steps[0] is always the active one, and Process and
        /// OnEnterKeyPressed remove steps only from the front.
        /// </summary>
        public List<TutorialStep> Steps = new List<TutorialStep>();
        /// <summary>
        /// The shared registry filled by Initialize. An entry's position decides its successor, so
        /// the order of additions matters.
        /// </summary>
        public static List<Tutorial> Tutorials = new List<Tutorial>();
        private string TutorialName = "";

        public Tutorial(int InternalTutorialNumber, string TutorialName, int TutorialLevel, int MaxStepNumber)
        {
            this.InternalTutorialNumber = InternalTutorialNumber;
            this.TutorialName = TutorialName;
            this.TutorialLevel = TutorialLevel;
            this.MaxStepNumber = MaxStepNumber;
            Reset();
        }
        /// <summary>
        /// Rebuilds the queue with MaxStepNumber + 1 steps, indices 0 to MaxStepNumber inclusive;
        /// with 30, as Initialize uses, that is 31 steps. It also clears IsComplete, so the
        /// completion handling in Process can run again on a replay.
        /// </summary>
        public void Reset()
        {
            IsComplete = false;
            Steps.Clear();
            for (int i = 0; i <= MaxStepNumber; i++)
            {
                Steps.Add(new TutorialStep(InternalTutorialNumber, TutorialLevel, i));
            }
        }
        public override string ToString()
        {
            return TutorialName;
        }
        /// <summary>
        /// Each call appends four tutorials. The first three are level 0 and so share the level 0
        /// map in Start, while the last is level 1. All four get 31 steps.
        /// </summary>
        public static void Initialize()
        {
            Tutorials.Add(new Tutorial(0, Language.Current.GetValue("BasicTutorial1"), 0, 30));
            Tutorials.Add(new Tutorial(1, Language.Current.GetValue("BasicTutorial2"), 0, 30));
            Tutorials.Add(new Tutorial(2, Language.Current.GetValue("BasicTutorial3"), 0, 30));
            Tutorials.Add(new Tutorial(3, Language.Current.GetValue("IntTutorial"), 1, 30));
        }
        /// <summary>
        /// Runs at most one step per call, and the step is removed only once it reports itself
        /// complete.
        /// </summary>
        public bool Process() // Returns true if the tutorial is visually still running, and false otherwise
        {
            if (Steps.Count == 0)
            {
                // IsComplete makes this branch run only once per run. Later calls with an empty
                // queue just return false without offering the next tutorial again.
                if (!IsComplete)
                {
                    IsComplete = true;
                    bool LookingForNextTutorial = false;
                    // Walks the registry and takes the entry right after this one. For the last
                    // entry nothing follows, so NextTutorial keeps its earlier value, which starts
                    // as null, and no prompt is shown.
                    foreach (Tutorial t in Tutorials)
                    {
                        if (LookingForNextTutorial == true)
                        {
                            NextTutorial = t;
                            break;
                        }
                        if (t == this)
                        {
                            LookingForNextTutorial = true;
                        }
                    }
                    if (NextTutorial != null)
                        GameForm.Instance.SetYesNoText(Language.Current.GetValue("TutorialComplete1") + NextTutorial.TutorialName + Language.Current.GetValue("TutorialComplete2"), new EventHandler(GoToNextTutorial), true); 
                }
                return false;
            }
            TutorialStep ts = Steps[0];
            ts.ProcessStep();
            // IsProcessing is set only after ProcessStep returns, so during a step's first
            // ProcessStep call the flag still holds whatever value it had before.
            ts.IsProcessing = true;
            if (ts.IsComplete)
            {
                Steps.RemoveAt(0);
                GameForm.Instance.players[GameForm.Instance.LocalPlayerNumber].Messages.Clear(); // The tutorial can show a different message from the opening one if it goes fast enough, so we clear it out manually here
            }
            return true;
        }
        /// <summary>
        /// Runs when the player accepts the yes/no prompt set up in Process, and starts the
        /// following tutorial from scratch.
        /// </summary>
        void GoToNextTutorial(object sender, EventArgs e)
        {
            if (NextTutorial == null)
                return;
            NextTutorial.Start(); 
        }
        /// <summary>
        /// Enter advances only a step that is waiting for it; any other key press state leaves the
        /// queue untouched, and an empty queue is ignored.
        /// </summary>
        public void OnEnterKeyPressed()
        {
            if (Steps.Count == 0)
                return;
            if (Steps[0].IsWaitingForEnterKey)
            {
                Steps.RemoveAt(0);
                GameForm.Instance.players[GameForm.Instance.LocalPlayerNumber].Messages.Clear(); // The tutorial can show a different message from the opening one if it goes fast enough, so we clear it out manually here
            }
        }

        /// <summary>
        /// Sets up the whole game for this tutorial and must end with the run status set to
        /// Running. The order of calls matters: the game is cleared and the steps rebuilt before
        /// any players, planets or units are set up.
        /// </summary>
        public void Start()
        {
            GameForm.Instance.HideAllWindows();
            // Pending window messages are pumped after the windows are hidden and before the game
            // is cleared.
            Application.DoEvents();
            GameForm.Instance.ClearEntireGame(true, true);
            GameForm.Instance.SetRunStatus(RunStatus.GameStart, false);
            GameForm.Instance.CurrentTutorial = this;
            // Reset is called here so that a tutorial replayed, or reached through the
            // next-tutorial prompt, starts again from step 0 with a full queue.
            GameForm.Instance.CurrentTutorial.Reset();
            // The game runs as a local host, with both the client and the server networking shut
            // down.
            GameForm.Instance.IsGameHost = true;
            NetworkClientWrapper.Instance.ShutDown(false);
            NetworkServerWrapper.Instance.ShutDown(false);
            AILoop.Instance.IsAIRunning = false;
            GameForm.Instance.OverallShipCap = 198; // About 3 pages worth...
            foreach (Player p in GameForm.Instance.players)
            {
                p.ResetUnitTypes();
            }
            GameForm.Instance.Options.FowType = FogOfWarType.Full;
            GameForm.Instance.Options.AvailableShips = ShipDifficulty.Complex;
            GameForm.Instance.LocalPlayerNumber = 0;
            GameForm.Instance.players[0].Type = PlayerType.Player;
            GameForm.Instance.players[0].Team = 2;
            GameForm.Instance.players[0].IsConnected = true;
            GameForm.Instance.players[0].Name = Language.Current.GetValue("TutorialPlayerName");
            GameForm.Instance.players[0].Color = Configuration.ColorYellow;
            GameForm.Instance.players[1].Type = PlayerType.Player;
            GameForm.Instance.players[1].Team = 1;
            GameForm.Instance.players[1].IsConnected = true;
            GameForm.Instance.players[1].Name = Language.Current.GetValue("TutorialEnemyName");
            GameForm.Instance.players[1].Color = Configuration.ColorRed;
            // A fixed seed of 1 makes the game's random sequence the same on every run of the
            // tutorial.
            GameForm.Instance.GameRandom = new MersenneTwister(1);
            // Only levels 0 and 1 build a map; any other level adds no planets here.
            switch (TutorialLevel)
            {
                case 0:
                    GameForm.Instance.MapRandomSeed = 7;
                    GameForm.Instance.AddPlanet(0, 200, 280, PlanetType.TethysRings, 1);
                    GameForm.Instance.AddPlanet(1, 180, 120, PlanetType.Neptune, 1);
                    GameForm.Instance.AddPlanet(2, 50, 70, PlanetType.Europa, 1);
                    GameForm.Instance.AddPlanet(3, 250, 370, PlanetType.GasGiant, 1);
                    GameForm.Instance.AddPlanet(4, 290, 570, PlanetType.Iapetus, 1);
                    GameForm.Instance.AddPlanet(5, 690, 530, PlanetType.Rings, 1);
                    // A second generator with the same seed as MapRandomSeed drives planet names,
                    // colours and both players' starting units, so the layout comes out the same
                    // each time.
                    MersenneTwister RNG7 = new MersenneTwister(7);
                    foreach (Planet p in GameForm.Instance.planets)
                    {
                        p.SetRandomName(RNG7);
                        p.SetRandomColor(RNG7);
                    }
                    GameForm.Instance.SetCurrentPlanet(GameForm.Instance.planets[0], false);
                    GameForm.Instance.planets[0].SetControllingPlayer(0);
                    GameForm.Instance.planets[0].PlayerHomePlanet = 0;
                    GameForm.Instance.planets[0].WasOriginallyHomePlanet = true;
                    GameForm.Instance.planets[1].SetControllingPlayer(1);
                    GameForm.Instance.planets[1].PlayerHomePlanet = 1;
                    GameForm.Instance.planets[1].WasOriginallyHomePlanet = true;
                    List<Planet> DummyList = new List<Planet>();
                    MapGenerator.EnsureAllPlanetsConnectedTo(DummyList, GameForm.Instance.planets[0], MapStyle.Realistic, false, false); // This resets the links so we have to do it before we add any links
                    // These explicit links join the home planet to planets 2, 3 and 5, and the
                    // enemy home (planet 1) links only to planet 5. Planet 5 is therefore the one
                    // shared neighbour between the two homes.
                    GameForm.Instance.planets[0].AddLinkedPlanet(GameForm.Instance.planets[2]);
                    GameForm.Instance.planets[0].AddLinkedPlanet(GameForm.Instance.planets[3]);
                    GameForm.Instance.planets[0].AddLinkedPlanet(GameForm.Instance.planets[5]);
                    GameForm.Instance.planets[1].AddLinkedPlanet(GameForm.Instance.planets[5]);
                    GameForm.Instance.players[1].Type = PlayerType.AI;
                    GameForm.Instance.PopulateJunk(true, 1); // Do it before we create the starting units, because if this resets existing ones we don't want to lose them
                    GameForm.Instance.players[1].Type = PlayerType.Player; // Otherwise the star bases won't be created
                    AIStartup.CreateStartingUnits(0, GameForm.Instance.planets[0], RNG7, true);
                    AIStartup.CreateStartingUnits(1, GameForm.Instance.planets[1], RNG7, true);
                    break;
                case 1:
                    // Planets 0 to 5 form a straight east-west chain at y = 200, with planets 6 to
                    // 10 set below it. The player's home is planet 0 at the west end, and the
                    // enemy's is planet 8, reached through the 3 or 4 → 7 → 8 links.
                    GameForm.Instance.MapRandomSeed = 14;
                    GameForm.Instance.AddPlanet(0, 200, 200, PlanetType.Iapetus, 1);
                    GameForm.Instance.AddPlanet(1, 250, 200, PlanetType.Neptune, 1);
                    GameForm.Instance.AddPlanet(2, 300, 200, PlanetType.TethysRings, 1);
                    GameForm.Instance.AddPlanet(3, 350, 200, PlanetType.GasGiant, 1);
                    GameForm.Instance.AddPlanet(4, 400, 200, PlanetType.Europa, 1);
                    GameForm.Instance.AddPlanet(5, 450, 200, PlanetType.Rings, 1);
                    GameForm.Instance.AddPlanet(6, 275, 250, PlanetType.Pluto, 1);
                    GameForm.Instance.AddPlanet(7, 350, 250, PlanetType.Dione, 1);
                    GameForm.Instance.AddPlanet(8, 425, 250, PlanetType.Europa, 1);
                    GameForm.Instance.AddPlanet(9, 325, 290, PlanetType.Neptune, 1);
                    GameForm.Instance.AddPlanet(10, 160, 290, PlanetType.Neptune, 1);
                    MersenneTwister RNG14 = new MersenneTwister(14);
                    foreach (Planet p in GameForm.Instance.planets)
                    {
                        p.SetRandomName(RNG14);
                        p.SetRandomColor(RNG14);
                    }
                    GameForm.Instance.planets[0].AddLinkedPlanet(GameForm.Instance.planets[1]);
                    GameForm.Instance.planets[1].AddLinkedPlanet(GameForm.Instance.planets[2]);
                    GameForm.Instance.planets[2].AddLinkedPlanet(GameForm.Instance.planets[3]);
                    GameForm.Instance.planets[3].AddLinkedPlanet(GameForm.Instance.planets[4]);
                    GameForm.Instance.planets[4].AddLinkedPlanet(GameForm.Instance.planets[5]);
                    GameForm.Instance.planets[0].AddLinkedPlanet(GameForm.Instance.planets[6]);
                    GameForm.Instance.planets[1].AddLinkedPlanet(GameForm.Instance.planets[6]);
                    GameForm.Instance.planets[2].AddLinkedPlanet(GameForm.Instance.planets[6]);
                    GameForm.Instance.planets[3].AddLinkedPlanet(GameForm.Instance.planets[7]);
                    GameForm.Instance.planets[4].AddLinkedPlanet(GameForm.Instance.planets[7]);
                    GameForm.Instance.planets[7].AddLinkedPlanet(GameForm.Instance.planets[8]);
                    GameForm.Instance.planets[9].AddLinkedPlanet(GameForm.Instance.planets[6]);
                    GameForm.Instance.planets[9].AddLinkedPlanet(GameForm.Instance.planets[3]);
                    GameForm.Instance.planets[10].AddLinkedPlanet(GameForm.Instance.planets[0]);
                    GameForm.Instance.SetCurrentPlanet(GameForm.Instance.planets[0], false);
                    GameForm.Instance.planets[0].SetControllingPlayer(0);
                    GameForm.Instance.planets[0].PlayerHomePlanet = 0;
                    GameForm.Instance.planets[0].WasOriginallyHomePlanet = true;
                    GameForm.Instance.planets[8].SetControllingPlayer(1);
                    GameForm.Instance.planets[8].PlayerHomePlanet = 1;
                    GameForm.Instance.planets[8].WasOriginallyHomePlanet = true;
                    GameForm.Instance.players[1].Type = PlayerType.AI;
                    GameForm.Instance.PopulateJunk(true, 1); // Do it before we create the starting units, because if this resets existing ones we don't want to lose them
                    GameForm.Instance.players[1].Type = PlayerType.Player; // Otherwise the star bases won't be created
                    AIStartup.CreateStartingUnits(0, GameForm.Instance.planets[0], RNG14, true);
                    AIStartup.CreateStartingUnits(1, GameForm.Instance.planets[8], RNG14, true);
                    break;
            }
            // Every optional feature is switched on, whatever the tutorial level.
            GameForm.Instance.Options.AvailableShips = ShipDifficulty.Complex;
            GameForm.Instance.Options.HasAstroTrains = true;
            GameForm.Instance.Options.HasCloaking = true;
            GameForm.Instance.Options.HasHeavyDefense = true;
            GameForm.Instance.Options.HasMines = true;
            GameForm.Instance.Options.HasParasites = true;
            GameForm.Instance.Options.HasStarships = true;
            GameForm.Instance.Options.HasTeleporting = true;
            GameForm.Instance.Options.HasTractorBeams = true;
            GameForm.Instance.Options.HasTurrets = true;
            // The enemy is made AI only after its starting units exist, because it had to be a
            // Player when those units were created.
            GameForm.Instance.players[1].Type = PlayerType.AI;
            GameForm.Instance.SetViewportCenteredOnFriendlyUnits();
            GameForm.Instance.ShowGalaxyView = false;
            Direct3DWrapper.SetZoom(FInt.FromParts(0, 250), true, true, Mat.Zero);
            Direct3DWrapper.SetZoom(Mat.One, false, true, FInt.FromParts(0, 20));
            // The game-over state, turn counter and game clocks are cleared before the status
            // becomes Running, so the first turn is sent from a zeroed state.
            GameForm.Instance.SetIsGameOver(false);
            GameForm.Instance.ShowScore = true;
            GameForm.Instance.ConsecutiveTurnCount = 0;
            GameForm.Instance.GameSecond = 0;
            GameForm.Instance.NextServerGameSecond = 0;
            GameForm.Instance.SetRunStatus(RunStatus.Running, false);
            GameForm.Instance.SendTurnStarting(GameForm.Instance.Turn, true);
            GameForm.Instance.ResetLatency();
        }
    }
}
