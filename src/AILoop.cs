/*
 * Runs the game's AI on a background thread and passes work between it and the main game form. The
 * main thread queues AI commands, and SendAllQueuedAICommands moves them under a reader-writer
 * lock into a shared list. About five times a second, RunAILoop drains that list into its planet
 * and unit dictionaries, forwards player-requested game commands back through GameForm.Invoke, and
 * steps each AI player through a rotation of ship tactics. EnsureAIRunning starts or stops that
 * thread from the host's game state, and setting IsAIRunning to false aborts it and empties the
 * queues. RelativeStrengths ranks one attacker's best result against each defending ship type,
 * while ShipModuleFunctions counts the free attachment points on ships that can take a given
 * module.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using System.Diagnostics;

namespace AIWar
{
    /// <summary>
    /// Holds the AI-side state for one game, which both the AI thread and the main form thread read
    /// and write.
    /// </summary>
    public sealed class AILoop
    {
        public static AILoop Instance = new AILoop();

        /// <summary>
        /// When true, each parsed AI command is appended as a line of its type, data and integer to
        /// AICommands.txt in the local application data folder.
        /// </summary>
        public static bool LOG_AI_COMMANDS = false;
        /// <summary>
        /// Per-pass cap on player-requested game commands forwarded to the form; with the 200 ms
        /// sleep this allows about 200 × 5 = 1000 commands a second.
        /// </summary>
        public static int MAX_AI_COMMANDS = 200;

        /// <summary>
        /// Background thread running RunAILoop; null before the first start and after IsAIRunning
        /// is set to false.
        /// </summary>
        private Thread aiThread = null;
        private bool isAIRunning = false;
        public int GameSecond = 0;   // Game time in seconds (roughly)
        /// <summary>
        /// Position in the tactics rotation run by RunAILoop; 1 is an idle pass, and any value
        /// above 9 is reset at the next turn pass.
        /// </summary>
        public int AIActionIndex = 0;
        /// <summary>
        /// Reset to 1 and 2 each time RunAILoop starts.
        /// </summary>
        public int LastAICommand = 1, NextAICommand = 2;

        /// <summary>
        /// Filled once, on first start, with one Tech for each TechType value from 0 to 155, keyed
        /// by its Type.
        /// </summary>
        public Dictionary<TechType, Tech> TechPrototypes = new Dictionary<TechType, Tech>();

        // Resources
        public Dictionary<int, AIPlanet> globalPlanetsInternal = new Dictionary<int, AIPlanet>();
        /// <summary>
        /// Keyed by foreground object number; TryGetAIUnit looks units up here, and RunAILoop
        /// clears it on start and walks it for unit counts.
        /// </summary>
        public Dictionary<int, AIUnit> globalUnitsInternal = new Dictionary<int, AIUnit>();
        /// <summary>
        /// Ten player slots, nulled when RunAILoop starts and then filled through InitAIPlayer on
        /// the form thread; a null slot 0 is the signal to initialize.
        /// </summary>
        public AIPlayer[] players = new AIPlayer[10];
        /// <summary>
        /// Must be true, along with known planets and GameSecond above 60, before RunAILoop
        /// forwards requested commands or runs tactics.
        /// </summary>
        public bool CanDoTurnCommands = false;

        /// <summary>
        /// Guards aic; it is replaced by a new instance whenever the AI thread is stopped.
        /// </summary>
        private ReaderWriterLock aicLock = new ReaderWriterLock();
        /// <summary>
        /// Commands waiting for the AI thread; reached only through AcquireAICommands, filled by
        /// SendAllQueuedAICommands and emptied by RunAILoop.
        /// </summary>
        private List<AICommand> aic = new List<AICommand>();

        //INPUT: Used for immediate user input
        public List<GameCommand> RequestedCommands = new List<GameCommand>();

        //OUTPUT: Used for non-immediate input coming out of the AI Thread.
        public List<AICommand> QueuedCommands = new List<AICommand>();
        /// <summary>
        /// Restarted on each SendAllQueuedAICommands call so the transfer loop can stop after about
        /// 5 ms.
        /// </summary>
        private Stopwatch aiCommandSendingTimer = new Stopwatch();  //How long it takes to send commands

        //Win/Loss/Time Record
        public int GameTurn = 0;
        /// <summary>
        /// Counted once, on the first turn pass, from players of type Player, or taken from
        /// GameForm.FalsePlayerCount when that is positive; it stays fixed until RunAILoop
        /// restarts.
        /// </summary>
        public int HumanPlayerCount = 0;
        /// <summary>
        /// Counted once from planets flagged WasOriginallyHomePlanet, minus two; e.g. 6 such
        /// planets give 4.
        /// </summary>
        public int HumanHomePlanetCount = 0;
        public int TotalPlayerScore = 0;
        public int AveragePlayerScore = 0;
        public int PlayerWithMinScore = -1;
        public int PlayerWithMaxScore = 0;
        public int MaxPlayerScore = 0;

        /// <summary>
        /// Returns null for negative numbers or numbers with no entry, so callers need no separate
        /// ContainsKey check.
        /// </summary>
        public AIPlanet TryGetAIPlanet(int PlanetNumber)
        {
            if (PlanetNumber < 0)
            {
                return null;
            }

            AIPlanet aip;
            if (globalPlanetsInternal.TryGetValue(PlanetNumber, out aip))
            {
                return aip;
            }
            return null;
        }

        /// <summary>
        /// Same pattern as TryGetAIPlanet, over the unit dictionary.
        /// </summary>
        public AIUnit TryGetAIUnit(int FgObjectNumber)
        {
            if (FgObjectNumber < 0)
            {
                return null;
            }

            AIUnit aiu;
            if (globalUnitsInternal.TryGetValue(FgObjectNumber, out aiu))
            {
                return aiu;
            }
            return null;
        }

        //Used to keep random numbers in perfect sync with main game
        private MersenneTwister air = null;
        /// <summary>
        /// Created lazily from Configuration.RandomSeedBase, so the sequence starts from that seed
        /// the first time any AI code draws from it.
        /// </summary>
        public MersenneTwister AIRandom
        {
            get
            {
                if (air == null)
                {
                    air = new MersenneTwister(Configuration.RandomSeedBase);
                }
                return air;
            }
        }

        /// <summary>
        /// Works in hundredths: both bounds are scaled by 100 and rounded, one is added to the
        /// upper bound, and the drawn integer is divided by 100. For D1 = 0.5 and D2 = 1.5 the call
        /// is Next(50, 151), and a draw of 73 returns 0.73.
        /// </summary>
        public double GetRandomBetween(double D1, double D2)
        {
            int i1 = (int)Math.Round(D1 * 100);
            int i2 = (int)Math.Round(D2 * 100) + 1;
            double Result = AIRandom.Next(i1, i2);
            return Result / 100.0;
        }

        /// <summary>
        /// Takes the reader or writer lock on aicLock and returns the shared list; each call must
        /// be paired with ReleaseAICommands using the same IsForWrite value. On timeout the
        /// ReaderWriterLock acquire methods throw rather than return, so the caller gets no list.
        /// </summary>
        public List<AICommand> AcquireAICommands(bool IsForWrite, int MillisecondsTimeout)
        {
            if (IsForWrite)
            {
                aicLock.AcquireWriterLock(MillisecondsTimeout);
            }
            else
            {
                aicLock.AcquireReaderLock(MillisecondsTimeout);
            }
            return aic;
        }
        /// <summary>
        /// Releases the lock taken by AcquireAICommands; IsForWrite must match the acquire call.
        /// </summary>
        public void ReleaseAICommands(bool IsForWrite)
        {
            if (IsForWrite)
            {
                aicLock.ReleaseWriterLock();
            }
            else
            {
                aicLock.ReleaseReaderLock();
            }
        }


        #region AI Thread Management

        /// <summary>
        /// The getter only reads the flag. Setting true just records it; setting false while a
        /// thread exists aborts that thread and discards every pending command.
        /// </summary>
        public bool IsAIRunning
        {
            get
            {
                bool temp = isAIRunning;
                return temp;
            }
            set
            {
                isAIRunning = value;
                if (!isAIRunning)
                {
                    if (aiThread != null)
                    {
                        try
                        {
                            aiThread.Abort();
                        }
                        catch { }
                        aiThread = null;
                        aicLock = new ReaderWriterLock(); // Aborting (or waiting too long for) the thread can leave the lock locked, so we need a new one here.
                        // Empties the shared list under the fresh lock so commands meant for the
                        // stopped thread are not replayed by the next one.
                        AcquireAICommands(true, 10000).Clear();
                        ReleaseAICommands(true);
                        // Main-thread commands not yet handed over are dropped as well.
                        QueuedCommands.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Called repeatedly to keep the AI thread in step with game state: it first syncs
        /// IsAIRunning with whether the thread is alive, then stops a running thread or starts a
        /// new one according to the host checks below.
        /// </summary>
        public void EnsureAIRunning()
        {
            if (aiThread != null)
            {
                IsAIRunning = aiThread.IsAlive;
            }
            else
            {
                IsAIRunning = false;
            }

            if (IsAIRunning)
            {
                // Stops the AI when this instance is not the host, when the game is over and the
                // local player has not won, or during the Controls tutorial.
                if (!GameForm.Instance.IsGameHost ||
                    (GameForm.Instance.IsGameOver && !GameForm.Instance.players[GameForm.Instance.LocalPlayerNumber].HasWon) ||
                    (GameForm.Instance.CurrentTutorial != null && GameForm.Instance.CurrentTutorial.TutorialLevel == TutorialLevel.Controls))
                {
                    IsAIRunning = false;
                }


            }
            else
            {
                // Starts the AI only under the reverse of those conditions, and only while
                // FreezeGameLoop is false.
                if (GameForm.Instance.IsGameHost &&
                    (GameForm.Instance.CurrentTutorial == null || GameForm.Instance.CurrentTutorial.TutorialLevel != TutorialLevel.Controls) &&
                    !(GameForm.Instance.IsGameOver && !GameForm.Instance.players[GameForm.Instance.LocalPlayerNumber].HasWon) &&
                    !GameForm.Instance.FreezeGameLoop)
                {
                    // Touching AIRandom creates the generator if needed before the thread starts,
                    // and this draw advances its sequence by one value.
                    AIRandom.Next(0, 1);

                    // Prototypes persist across restarts, so they are built only the first time.
                    if (TechPrototypes.Count == 0)
                    {
                        // Init all tech prototypes
                        for (int i = 0; i < 156; i++)
                        {
                            Tech t = new Tech((TechType)i);
                            TechPrototypes[t.Type] = t;
                        }
                    }

                    // A background thread does not keep the process alive once the form closes.
                    aiThread = new Thread(RunAILoop);
                    aiThread.IsBackground = true;
                    aiThread.Start();
                    // If the thread has already ended, this false assignment also runs the cleanup
                    // in the setter.
                    IsAIRunning = aiThread.IsAlive;
                }

            }
        }

        /// <summary>
        /// Entry point of the AI thread. It resets the per-game state, then loops: initialize
        /// players if slot 0 is empty, drain and apply the shared command list, forward requested
        /// game commands, run one step of the tactics rotation, and sleep 200 ms. It ends only on
        /// ObjectDisposedException or ThreadAbortException; any other exception is logged to
        /// AIErrors.txt and the loop goes on.
        /// </summary>
        private void RunAILoop()
        {
            GameSecond = 0;
            globalPlanetsInternal.Clear();
            globalUnitsInternal.Clear();
            RequestedCommands.Clear();
            CanDoTurnCommands = false;
            LastAICommand = 1;
            NextAICommand = 2;
            HumanPlayerCount = 0;
            HumanHomePlanetCount = 0;
            GameTurn = 0;

            // Uninitialize the players
            for (int i = 0; i < players.Length; i++)
            {
                players[i] = null;
            }

            while (true)
            {
                try
                {
                    // Slot 0 is null only after the reset at the top of this method, so this block
                    // runs once per thread start.
                    if (players[0] == null)
                    {
                        // We are starting a new game, so init stuff
                        for (int i = 0; i < players.Length; i++)
                        {
                            // Each call blocks until the form thread returns the player for that
                            // slot.
                            players[i] = InitAIPlayer(i);
                        }

                        // Clears the shared list and asks the form for a full sync, so the new
                        // dictionaries start from a complete picture.
                        RequestFullAISync();
                    }

                    // Queue command first
                    AICommand[] aics = null;
                    // Takes a snapshot under the writer lock and removes exactly that many entries
                    // from the front, so the form thread can add commands again as soon as the
                    // lock is released.
                    List<AICommand> lic = AcquireAICommands(true, 10000);
                    if (lic != null)
                    {
                        aics = lic.ToArray();
                        for (int i = 0; i < aics.Length; i++)
                        {
                            lic.RemoveAt(0);
                        }
                        ReleaseAICommands(true);
                    }
                    // Set by a "Clear" command; it ends this batch and skips the rest of the pass.
                    bool IgnoreOtherCommands = false;
                    if (aics != null)
                    {
                        foreach (AICommand aic in aics)
                        {
                            // Commands with a null CommandType are skipped.
                            if (aic.CommandType != null)
                            {
                                try
                                {
                                    // Applies the command's data to the AI dictionaries; failures
                                    // other than disposal or abort are logged and the next command
                                    // still runs.
                                    aic.ParseDataIntoAILoop();
                                }
                                catch (Exception e)
                                {
                                    //Ignore this exceptions since they are likely from objects 
                                    // being disposed by a player pressing restart or exit while still processing the AI
                                    if (e is ObjectDisposedException || e is ThreadAbortException)
                                    {
                                        // Exit this AI thread!!!!
                                        return;
                                    }
                                    File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "AIErrors.txt",
                                        DateTime.Now + Environment.NewLine + "-----------------------------------Command Error:   " + e.ToString() + Environment.NewLine);
                                }

                                if (LOG_AI_COMMANDS)
                                {
                                    //Data Synch: AI Commands Logging
                                    File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "AICommands.txt", Environment.NewLine +
                                        DateTime.Now + ":" + aic.CommandType + ": " + aic.CommandData + ":" + aic.CommandInteger);
                                }

                                // After a "Clear" command the rest of this snapshot is dropped,
                                // since it was already taken off the shared list.
                                if (aic.CommandType == "Clear")
                                {
                                    IgnoreOtherCommands = true;
                                }
                                // Each processed command is handed back through AICommand.Release
                                // after it has been logged.
                                AICommand.Release(aic);

                                if (IgnoreOtherCommands)
                                {
                                    break;
                                }
                            }
                        }
                    }

                    if (IgnoreOtherCommands)
                    {
                        // Restarts the loop at once, with neither the 200 ms sleep nor any turn
                        // work.
                        continue;
                    }

                    // Turn work needs known planets, CanDoTurnCommands, and more than 60 game
                    // seconds; otherwise the rotation is held at 1.
                    if (globalPlanetsInternal.Count > 0 && CanDoTurnCommands && GameSecond > 60)
                    {


                        // Zero means not yet counted, so the scan runs on the first turn pass; if
                        // no Player slots exist and no false count is set, it stays zero and is
                        // rescanned each pass.
                        if (HumanPlayerCount == 0)
                        {
                            foreach (AIPlayer p in players)
                            {
                                if (p != null && p.Type == PlayerType.Player)
                                {
                                    HumanPlayerCount++;
                                }
                            }
                            // A positive FalsePlayerCount overrides the counted value.
                            if (GameForm.FalsePlayerCount > 0)
                            {
                                HumanPlayerCount = GameForm.FalsePlayerCount;
                            }
                        }

                        if (HumanHomePlanetCount == 0)
                        {
                            //HACK: this won't change if players are defeated or change their controlling player number different than home planet's
                            foreach (AIPlanet aip in globalPlanetsInternal.Values)
                            {
                                if (aip.WasOriginallyHomePlanet)
                                {
                                    HumanHomePlanetCount++;
                                }
                            }
                            // Remove the 2 home planets that need to get killed to win ALWAYS
                            HumanHomePlanetCount -= 2;
                        }


                        //Handle player interface commands
                        if (RequestedCommands.Count <= MAX_AI_COMMANDS)
                        {
                            // Up to MAX_AI_COMMANDS requests go to the form in one Invoke, which
                            // blocks until RequestAICommands returns.
                            GameCommand[] cg = RequestedCommands.ToArray();
                            RequestedCommands.Clear();
                            GameForm.Instance.Invoke(new AICommandHandler(GameForm.Instance.RequestAICommands), new object[] { cg });
                        }
                        else
                        {
                            //Don't request more than a maximum amount per reset... this got out of hand when trying to send full AI synch every frame
                            GameCommand[] cg = new GameCommand[MAX_AI_COMMANDS];
                            // With more than the cap pending, only the first MAX_AI_COMMANDS are
                            // sent this pass; e.g. 450 pending go out as 200, 200 and 50 over
                            // three passes.
                            for (int i = 0; i < cg.Length; i++)
                            {
                                cg[i] = RequestedCommands[0];
                                RequestedCommands.RemoveAt(0);
                            }
                            GameForm.Instance.Invoke(new AICommandHandler(GameForm.Instance.RequestAICommands), new object[] { cg });
                            Thread.Sleep(200);
                            // Skips the tactics step, so tactics wait until the backlog falls to
                            // the cap.
                            continue;
                        }

                        // Indexed by each player's Number rather than by its slot.
                        bool[] playerIsAI = new bool[players.Length];
                        // Find the players
                        for (int i = 0; i < players.Length; i++)
                        {
                            AIPlayer p = players[i];
                            if (p != null)
                            {
                                playerIsAI[p.Number] = p.Type == PlayerType.AI;
                            }
                        }

                        // Don't process more if there are commands queued to the AI server still
                        if (RequestedCommands.Count == 0)
                        {
                            // Count the AI combat units and the opposing units.  Used by ShipCombatTactics
                            int totalCombatUnits = 0;
                            int totalOpposingUnits = 0;
                            // Unit counts are refreshed only on the combat passes 2, 4, 6 and 8,
                            // the same passes that call ShipCombatTactics; on other passes both
                            // totals stay zero.
                            switch (AIActionIndex)
                            {
                                case 2:
                                case 4:
                                case 6:
                                case 8:
                                    foreach (AIUnit aiu in globalUnitsInternal.Values)
                                    {
                                        // Every unit recalculates its protection before the combat
                                        // step of this pass.
                                        aiu.RecalculateIsProtectedBy();
                                    }

                                    // Count AI Units
                                    foreach (AIUnit aiu in globalUnitsInternal.Values)
                                    {
                                        // Count how many units are trying to attack an enemy object
                                        if (aiu.ObjectToKill != null)
                                        {
                                            // Each unit aiming at a target adds one to that
                                            // target's AttackedByCount.
                                            aiu.ObjectToKill.AttackedByCount++;
                                        }
                                        // Units with an out-of-range player number or no health
                                        // are counted on neither side.
                                        if (aiu.PlayerNumber >= 0 && aiu.PlayerNumber < playerIsAI.Length &&
                                            aiu.Health > 0)
                                        {
                                            if (playerIsAI[aiu.PlayerNumber])
                                            {
                                                // Count the available units to attack
                                                if (aiu.CurrentPlanet != null &&
                                                    aiu.GuardingObjectNumber <= 0 &&
                                                    aiu.UnitType.MoveSpeed > 0 &&
                                                    aiu.UnitType.AttackPower > 0 &&
                                                    // Only count units this unit can attack (use PlanetaryRoamer as detection because that implies that it can't leave the planet and can only attack within range lists for forces and those are chosen correctly already)
                                                    (!aiu.UnitType.IsPlanetaryRoamer ||  // Planetary roamers must be only used on a planet they can defend (this constraint is taken care of elsewhere)
                                                    aiu.IsSpecialForces ||               // Special forces can attack anywhere
                                                    !AIPlayer.AreSameTeam(aiu.CurrentPlanet.ControllingPlayer, aiu.PlayerNumber)))
                                                {
                                                    // An AI unit counts as a combat unit only if it is
                                                    // on a planet, not guarding, able to move and
                                                    // attack, and either not a planetary roamer, special
                                                    // forces, or on a planet held by another team.
                                                    totalCombatUnits++;
                                                }
                                            }
                                            else if (aiu.UnitType.AttackPower > 0)
                                            {
                                                // Any living non-AI unit with attack power counts as
                                                // opposing.
                                                totalOpposingUnits++;
                                            }
                                        }
                                    }
                                    break;
                            }

                            // Issue turn commands to players
                            for (int i = 0; i < players.Length; i++)
                            {
                                AIPlayer p = players[i];
                                if (p != null)
                                {
                                    // Every AI player runs the same step in the same pass, and
                                    // non-AI players are skipped. Steps 2, 4, 6 and 8 are combat
                                    // tactics, 3 non-combat, 5 combining, 7 waiting, 9 cleanup,
                                    // and 1 does nothing.
                                    switch (AIActionIndex)
                                    {
                                        case 1:
                                            break;
                                        case 2:
                                            if (p.Type == PlayerType.AI)
                                            {
                                                AITactics.ShipCombatTactics(i, totalCombatUnits, totalOpposingUnits);
                                            }
                                            break;
                                        case 3:
                                            if (p.Type == PlayerType.AI)
                                            {
                                                AITactics.ShipNonCombatTactics(i);
                                            }
                                            break;
                                        case 4:
                                            if (p.Type == PlayerType.AI)
                                            {
                                                AITactics.ShipCombatTactics(i, totalCombatUnits, totalOpposingUnits);
                                            }
                                            break;
                                        case 5:
                                            if (p.Type == PlayerType.AI)
                                            {
                                                AITactics.CombineShips(i);
                                            }
                                            break;
                                        case 6:
                                            if (p.Type == PlayerType.AI)
                                            {
                                                AITactics.ShipCombatTactics(i, totalCombatUnits, totalOpposingUnits);
                                            }
                                            break;
                                        case 7:
                                            if (p.Type == PlayerType.AI)
                                            {
                                                AITactics.ShipWaiting(i);
                                            }
                                            break;
                                        case 8:
                                            if (p.Type == PlayerType.AI)
                                            {
                                                AITactics.ShipCombatTactics(i, totalCombatUnits, totalOpposingUnits);
                                            }
                                            break;
                                        case 9:
                                            if (p.Type == PlayerType.AI)
                                            {
                                                AITactics.CleanupShips(i);
                                            }
                                            break;
                                        // At 10, or any value outside 1 to 9, the index is set to
                                        // 0 here and the increment below makes it 1, so with no
                                        // backlog a full cycle spans ten passes, about two
                                        // seconds.
                                        default:
                                            AIActionIndex = 0;
                                            break;
                                    }
                                }
                            }
                            // Advances once per turn pass, after all players have run the current
                            // step.
                            AIActionIndex++;
                        }
                    }
                    else
                    {
                        // Reset the AI Action Index when in pregame
                        AIActionIndex = 1;
                    }
                }
                catch (Exception e)
                {
                    //Ignore this exceptions since they are likely from objects 
                    // being disposed by a player pressing restart or exit while still processing the AI
                    if (e is ObjectDisposedException || e is ThreadAbortException)
                    {
                        // Exit this AI thread!!!!
                        break;
                    }
                    File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "AIErrors.txt",
                        DateTime.Now + Environment.NewLine + "-----------------------------------" + e.ToString() + Environment.NewLine);
                }
                // Sleep for about 1 frame
                //Timer interval relates roughly to 5 AILoops per second... AI Command throttling is based on AILoops/Second and MAX_AI_COMMANDS
                Thread.Sleep(200);
            }
        }

        /// <summary>
        /// Adds a game command for the AI thread to forward to the form on a later pass.
        /// </summary>
        public void RequestCommand(GameCommand Command)
        {
            RequestedCommands.Add(Command);
        }

        #endregion

        #region Cross-thread calls to main game thread

        public delegate AIPlayer InitAIPlayerHandler(int PlayerNumber);
        /// <summary>
        /// Each wrapper in this region calls GameForm.Invoke, which runs the form's method on the
        /// form thread and blocks the AI thread until it returns; the result comes back as object
        /// and is cast here.
        /// </summary>
        public AIPlayer InitAIPlayer(int PlayerNumber)
        {
            AIPlayer p = (AIPlayer)GameForm.Instance.Invoke(new InitAIPlayerHandler(GameForm.Instance.InitAIPlayer), new object[] { PlayerNumber });
            return p;
        }

        public delegate void PopupHandler(string Caption, string Message);
        public void ShowModelessPopup(string Caption, string Message)
        {
            GameForm.Instance.Invoke(new PopupHandler(GameForm.Instance.ShowModelessPopup), new object[] { Caption, Message });
        }

        public delegate void DebugTextHandler(string Text);
        /// <summary>
        /// Prefixes the text with the current time and "(AI):" before handing it to the form.
        /// </summary>
        public void SetDebugText(string Text)
        {
            GameForm.Instance.Invoke(new DebugTextHandler(GameForm.Instance.SetDebugText), new object[] { DateTime.Now + " (AI):" + Text });
        }

        public delegate void FullAISyncHandler();
        /// <summary>
        /// Clears pending commands first so stale updates are not applied on top of the full sync
        /// the form is then asked for.
        /// </summary>
        public void RequestFullAISync()
        {
            AcquireAICommands(true, 10000).Clear();
            ReleaseAICommands(true);
            GameForm.Instance.Invoke(new FullAISyncHandler(GameForm.Instance.DoFullAISync), new object[] { });
        }

        public delegate void AICommandHandler(GameCommand[] Commands);

        /// <summary>
        /// Uses the same host, chart-export and tutorial checks as SendAllQueuedAICommands; when
        /// they fail, the command is dropped.
        /// </summary>
        public void QueueAICommand(AICommand Command)
        {
            if (!GameForm.Instance.IsGameHost || GameForm.Instance.IsExportingUnitRelativeChart ||
                (GameForm.Instance.CurrentTutorial != null && GameForm.Instance.CurrentTutorial.TutorialLevel == TutorialLevel.Controls))
            {
                return;
            }
            QueuedCommands.Add(Command);
        }

        //Does not block because the queued commands list does not care if changes are lost between calls.
        //This is called to give any queued commands to the main thread
        public void SendAllQueuedAICommands(bool ForceSendAll)
        {
            // Outside those conditions the queue is cleared so it cannot grow while nothing drains
            // it.
            if (!GameForm.Instance.IsGameHost || GameForm.Instance.IsExportingUnitRelativeChart ||
                (GameForm.Instance.CurrentTutorial != null && GameForm.Instance.CurrentTutorial.TutorialLevel == TutorialLevel.Controls))
            {
                //Prevent queue infinitely growing
                if (QueuedCommands.Count > 0)
                {
                    QueuedCommands.Clear();
                }
                return;
            }

            aiCommandSendingTimer.Reset();
            aiCommandSendingTimer.Start();

            List<AICommand> lic = null;
            try
            {
                // With a 1 ms timeout the acquire throws if the lock is busy; the exception is
                // swallowed, lic stays null, and the queue waits for the next call.
                lic = AcquireAICommands(true, 1);  //Wait a millisecond or less, otherwise assume AI thread is busy
            }
            catch { }
            if (lic != null)
            {
                // Records the shared list's size before this call adds anything.
                AIThreadQueuedCommandCount = lic.Count;
                // Once 30000 or more commands wait for the AI thread, nothing is moved unless
                // ForceSendAll is set.
                if (AIThreadQueuedCommandCount < 30000 || ForceSendAll)
                {
                    int queuedCommandCount = 0;
                    while (QueuedCommands.Count > 0)
                    {
                        lic.Add(QueuedCommands[0]);
                        QueuedCommands.RemoveAt(0);
                        queuedCommandCount++;

                        // Unless forced, after more than 5 ms the loop stops when fewer than 500
                        // remain or more than 2000 have moved this call; e.g. 3000 queued with
                        // 2001 moved after 6 ms stops, leaving 999 for the next call.
                        if (!ForceSendAll &&
                            aiCommandSendingTimer.ElapsedMilliseconds > 5 &&            //Just make sure some there is some progress each loop
                            (QueuedCommands.Count < 500 || queuedCommandCount > 2000))  //Attempt to exit early if sending lots of commands
                        {
                            break;
                        }
                    }
                }
                // Released on both branches, including when the 30000 limit skipped the transfer.
                ReleaseAICommands(true);
                aiCommandSendingTimer.Stop();
            }
        }

        /// <summary>
        /// Size of the shared list as last seen by SendAllQueuedAICommands; unchanged on calls that
        /// could not get the lock.
        /// </summary>
        public int AIThreadQueuedCommandCount = 0;

        #endregion
    }

    /// <summary>
    /// Collects, for one attacker type, the best recorded matchup against each defending ship type,
    /// kept both in a dictionary keyed by ShipType and in a list that RankAgainstTypes orders.
    /// </summary>
    public class RelativeStrengths
    {
        public ForegroundObjectType AttackerType;
        /// <summary>
        /// Unit data of the attacker, looked up once in the constructor and compared with each
        /// defender's relative ship level.
        /// </summary>
        private ForegroundUnitType attackerUnitType;

        /// <summary>
        /// AddAgainstType adds to and removes from this dictionary and the list below together, so
        /// both hold the same entries.
        /// </summary>
        public Dictionary<ShipType, RelativeStrength> AgainstTypes = new Dictionary<ShipType, RelativeStrength>();
        public List<RelativeStrength> AgainstTypesList = new List<RelativeStrength>();

        public RelativeStrengths(ForegroundObjectType AttackerType)
        {
            this.AttackerType = AttackerType;
            this.attackerUnitType = DatabaseContent.FgPrototypes[AttackerType].UnitData;
        }

        /// <summary>
        /// Keeps at most one result per defending ShipType, so several defender object types
        /// sharing a ship type compete for the same slot.
        /// </summary>
        public void AddAgainstType(ForegroundObjectType DefenderType, int AttackerHealthPercentRemaining, int AttackerTimeTaken)
        {
            // Filter out starships and turrets
            ForegroundUnitType defenderUnitType = DatabaseContent.FgPrototypes[DefenderType].UnitData;
            if (defenderUnitType.IsStarship || defenderUnitType.IsTurret)
            {
                return;
            }

            // Only compare ships of the same relative level
            if (attackerUnitType.RelativeShipLevel != defenderUnitType.RelativeShipLevel)
            {
                return;
            }

            // Filter out target kill situations
            if (AttackerHealthPercentRemaining <= 0 || AttackerTimeTaken >= GameForm.MAX_RELATIVE_TIME)
            {
                return;
            }

            // If we already have an entry, then see if this one is better
            if (AgainstTypes.ContainsKey(defenderUnitType.ShipType))
            {
                // An existing entry survives only if it has strictly more health remaining; a tie
                // or lower value is replaced, so the later of two equal results wins. E.g. stored
                // 40 and new 40 replaces, stored 55 and new 40 is ignored.
                if (AgainstTypes[defenderUnitType.ShipType].AttackerHealthPercentRemaining > AttackerHealthPercentRemaining)
                {
                    // The other one is better, so exit here
                    return;
                }
                else
                {
                    // This is better, so remove the old entry
                    RelativeStrength removeRS = AgainstTypes[defenderUnitType.ShipType];
                    // The dictionary key equals defenderUnitType.ShipType here, so both
                    // collections lose the same entry.
                    AgainstTypes.Remove(removeRS.DefenderType);
                    AgainstTypesList.Remove(removeRS);
                }
            }

            // Add the entry!
            RelativeStrength relativeStrength = new RelativeStrength();
            relativeStrength.AttackerType = AttackerType;
            relativeStrength.DefenderType = defenderUnitType.ShipType;
            relativeStrength.AttackerHealthPercentRemaining = AttackerHealthPercentRemaining;
            relativeStrength.AttackerTimeTaken = AttackerTimeTaken;
            AgainstTypes.Add(relativeStrength.DefenderType, relativeStrength);
            AgainstTypesList.Add(relativeStrength);
        }

        #region Combat Strengths

        /// <summary>
        /// Sorts by health remaining, highest first, breaking ties by shorter time, then numbers
        /// the entries from 1. E.g. (80, 30), (80, 20) and (60, 10) rank as 1 for (80, 20), 2 for
        /// (80, 30) and 3 for (60, 10).
        /// </summary>
        public void RankAgainstTypes()
        {
            // Rank the relative strengths against this particular attack type
            AgainstTypesList.Sort(delegate(RelativeStrength rs1, RelativeStrength rs2)
            {
                int D = rs2.AttackerHealthPercentRemaining.CompareTo(rs1.AttackerHealthPercentRemaining);
                if (D == 0)
                {
                    return rs1.AttackerTimeTaken.CompareTo(rs2.AttackerTimeTaken);
                }
                return D;
            });
            int Rank = 1;
            foreach (RelativeStrength rs in AgainstTypesList)
            {
                rs.Rank = Rank;  // 1 = strongest, 2 = next strongest etc.
                Rank++;
            }
        }

        #endregion
    }

    /// <summary>
    /// One matchup result; Rank stays 0 until RankAgainstTypes sets it.
    /// </summary>
    public class RelativeStrength
    {
        public ForegroundObjectType AttackerType;
        public ShipType DefenderType;
        public int AttackerHealthPercentRemaining;
        public int AttackerTimeTaken;
        public int Rank;
    }

    /// <summary>
    /// Counts free attachment points on ships for a module type, optionally leaving out points that
    /// modules in the ship's buy queue will fill.
    /// </summary>
    public static class ShipModuleFunctions
    {
        /// <summary>
        /// Static scratch list of attachment indexes reserved by queued modules, shared by every
        /// call and cleared or refilled at the start of each count.
        /// </summary>
        private static List<int> WorkingReservedAttachmentPointList = new List<int>();
        //Includes everything the that is being built on buy queue
        public static int GetLowestModuleCapAmongShips(List<ForegroundObject> parentShips, ForegroundObjectType moduleType, bool countPointsThatWouldBeUsedByModulesInBuyQueue)
        {
            // Returns the smallest available count over all given ships, using -1 as "no ship seen
            // yet"; an empty list returns 0. E.g. ships with 3, 1 and 2 free points return 1.
            int lowestModuleLimit = -1;
            int availableAttachmentPointCounter;
            foreach (ForegroundObject parentShip in parentShips)
            {
                availableAttachmentPointCounter = GetNumberOfAttachmentPointsAvailableForModuleType(parentShip, moduleType, countPointsThatWouldBeUsedByModulesInBuyQueue);
                if (lowestModuleLimit == -1 || lowestModuleLimit > availableAttachmentPointCounter)
                {
                    lowestModuleLimit = availableAttachmentPointCounter;
                }
            }
            if (lowestModuleLimit != -1)
            {
                return lowestModuleLimit;
            }
            else
            {
                return 0;
            }
        }

        //Includes everything the that is being built on buy queue
        public static int GetNumberOfAttachmentPointsAvailableForModuleType(ForegroundObject parentShip, ForegroundObjectType moduleType, bool countPointsThatWouldBeUsedByModulesInBuyQueue)
        {
            // Non-player units, ships with no attachment points, and ships with no module array
            // report 0.
            if (!parentShip.IsPlayerUnit || parentShip.UnitData.ShipAttachmentPoints == null || parentShip.UnitData.ShipAttachmentPoints.Length == 0 || parentShip.Modules == null)
            {
                return 0;
            }
            int availableAttachmentPointCounter = 0;
            //Do not save or cache this counter because modules can be killed by enemies
            //  and cache values are computed in update threads so if enemy kills a module during cache calculation 
            //  the cache will have a bad value until the next possibility for recalculation
            if (countPointsThatWouldBeUsedByModulesInBuyQueue)
            {
                // With the flag true the reserved list is emptied, so queued modules do not reduce
                // the count; with it false, points claimed by queued modules are excluded.
                WorkingReservedAttachmentPointList.Clear();
            }
            else
            {
                FillWorkingReservedAttachmentPointList(parentShip);
            }
            // A point counts if it is empty, not reserved, and its attachment point accepts the
            // module type.
            for (int iModuleIndex = 0; iModuleIndex < parentShip.Modules.Length; iModuleIndex++)
            {
                if (parentShip.Modules[iModuleIndex] == null &&
                    !WorkingReservedAttachmentPointList.Contains(iModuleIndex) &&
                    parentShip.UnitData.ShipAttachmentPoints[iModuleIndex].CanMountModule(moduleType))
                {
                    availableAttachmentPointCounter++;
                }
            }
            return availableAttachmentPointCounter;
        }

        /// <summary>
        /// Simulates placing each queued, not-yet-built module: each unbuilt unit claims the first
        /// empty, unclaimed point that accepts its type.
        /// </summary>
        private static void FillWorkingReservedAttachmentPointList(ForegroundObject parentShip)
        {
            WorkingReservedAttachmentPointList.Clear();

            if (parentShip.BuyQueue != null)
            {
                foreach (BuyQueueItem bqi in parentShip.BuyQueue)
                {
                    // Only buy-queue entries whose type is a known unit of ship type ShipModule
                    // reserve points.
                    if (DatabaseContent.UnitTypes.ContainsKey(bqi.TypeToBuild) &&
                        DatabaseContent.UnitTypes[bqi.TypeToBuild].ShipType == ShipType.ShipModule)
                    {
                        // Runs once per unbuilt unit; e.g. 3 scheduled and 1 built reserve up to
                        // two points, and a zero or negative difference reserves none.
                        for (int buildAmountIterator = 0; buildAmountIterator < (bqi.NumberScheduled - bqi.NumberBuilt); buildAmountIterator++)
                        {
                            for (int iModuleIndex = 0; iModuleIndex < parentShip.Modules.Length; iModuleIndex++)
                            {
                                if (parentShip.Modules[iModuleIndex] == null &&
                                    !WorkingReservedAttachmentPointList.Contains(iModuleIndex) &&
                                    parentShip.UnitData.ShipAttachmentPoints[iModuleIndex].CanMountModule(bqi.TypeToBuild))
                                {
                                    WorkingReservedAttachmentPointList.Add(iModuleIndex);
                                    // Stops after one claim per unit; when no point fits, that
                                    // unit reserves nothing.
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
