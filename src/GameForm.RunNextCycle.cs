/*
 * Advances the game form by one loop iteration. It first keeps the background music in step with
 * the run state, then handles per-frame input, scrolling and network polling. While a game with
 * planets is running or paused, it takes the next queued turn from NextTurns once ProcessingTurn
 * has caught up with Turn, executes that turn's commands, and then runs one processing cycle over
 * every planet's units, moving objects and resources. Objects found dead or flagged during the
 * cycle are gathered in removingFG and removed only after every planet has been walked. On the
 * host, once every human player has started the current turn and no desync is flagged, the next
 * turn's timer message is broadcast and an AI turn is queued. Rendering comes last, subject to
 * frame skipping, and the turn stopwatches are stopped whenever the loop is caught up, waiting or
 * disconnected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Diagnostics;
using System.Windows.Forms;
using AIWar.Windows;
using Microsoft.Win32;
using SlimDX;
using SlimDX.Direct3D9;
using System.Drawing.Text;
namespace AIWar
{
    public partial class GameForm : Form
    {
        /// <summary>
        /// DoRendering gates the Direct3D drawing and DoScrollingAndInput gates the input,
        /// scrolling, tip-window and network-polling block; the simulation part runs whenever a
        /// game is running or paused, whatever these flags are. Within one call a new turn can be
        /// dequeued and its first cycle processed straight away, because dequeuing raises Turn
        /// above ProcessingTurn.
        /// </summary>
        private void RunNextCycle(bool DoRendering, bool DoScrollingAndInput)
        {
            // Music handling is skipped entirely without a UI, so currentMusic is only created,
            // paused or disposed when a window exists.
            if (!IsUILess)
            {
                // Disabled music, unit-chart export or disabled sound all drop any playing track,
                // so currentMusic stays null until the settings allow music again.
                if (GameSettings.DisableMusic || IsExportingUnitRelativeChart || DirectSoundWrapper.IsSoundDisabled)
                {
                    if (currentMusic != null)
                    {
                        currentMusic.Dispose();
                        currentMusic = null;
                    }
                }
                else if (RunStatus == RunStatus.GameStart)
                {
                    // On the start screen only the title track may play; any other track, or a
                    // finished title track, is disposed so that a fresh title track is created
                    // below, which restarts it after it completes.
                    if (currentMusic != null)
                    {
                        if (currentMusic.Filename != titleMusic || currentMusic.State == BufferPlayState.Complete)
                        {
                            currentMusic.Dispose();
                            currentMusic = null;
                        }
                    }
                    // A minimized window pauses the track rather than disposing it, so restoring
                    // the window resumes from the same position.
                    if (WindowState == FormWindowState.Minimized)
                    {
                        if (currentMusic != null)
                        {
                            currentMusic.Pause();
                        }
                    }
                    else
                    {
                        if (currentMusic == null)
                        {
                            currentMusic = new GameMusic(titleMusic);
                        }
                        if (currentMusic != null)
                        {
                            currentMusic.UnPause();
                        }
                    }
                }
                else if (IsGameOver && !HasGameOverMusicFinished)
                {
                    // Picks victory or defeat music from the local player's HasWon flag; the
                    // defeat track is the default.
                    string wantedMusic = Instance.defeatMusic;
                    if (Instance.players[Instance.LocalPlayerNumber].HasWon)
                    {
                        wantedMusic = Instance.victoryMusic;
                    }
                    // A new track is created only when none exists or the wrong one is loaded, so
                    // switching from in-game music to the game-over track happens on the first
                    // cycle after IsGameOver is set.
                    if (currentMusic == null || currentMusic.Filename != wantedMusic)
                    {
                        if (currentMusic != null)
                        {
                            currentMusic.Dispose();
                            currentMusic = null;
                        }
                        currentMusic = new GameMusic(wantedMusic);
                    }
                    // Once the game-over track completes, HasGameOverMusicFinished makes later
                    // calls fall through to the normal playlist branch instead of replaying it.
                    if (currentMusic != null && currentMusic.State == BufferPlayState.Complete)
                    {
                        HasGameOverMusicFinished = true;
                    }

                    if (WindowState == FormWindowState.Minimized)
                    {
                        if (currentMusic != null)
                        {
                            currentMusic.Pause();
                        }
                    }
                    else
                    {
                        if (currentMusic != null)
                        {
                            currentMusic.UnPause();
                        }
                    }
                }
                else
                {
                    // Playlist branch, used during normal play and after the game-over track has
                    // finished. The title track is dropped here so it never carries over into a
                    // game, and a completed track is dropped so the next entry can start.
                    if (currentMusic != null)
                    {
                        if (currentMusic.Filename == titleMusic || currentMusic.State == BufferPlayState.Complete)
                        {
                            currentMusic.Dispose();
                            currentMusic = null;
                        }
                    }
                    // A new track is only chosen when nothing is loaded, so each playlist entry
                    // plays until completion or until one of the disposal rules above removes it.
                    if (currentMusic == null)
                    {
                        if (musicList.Count > 0)
                        {
                            // musicRemainingList is consumed from its head; when it runs empty it
                            // is refilled from musicList and shuffled again, so every file in
                            // musicList plays once before any repeats.
                            if (musicRemainingList.Count == 0)
                            {
                                foreach (string file in musicList)
                                {
                                    musicRemainingList.Add(file);
                                }

                                // Configuration.Randomize is called several times in a row on the
                                // same list with the shared PermanentRandom generator.
                                Configuration.Randomize(musicRemainingList, Configuration.PermanentRandom);
                                Configuration.Randomize(musicRemainingList, Configuration.PermanentRandom);
                                Configuration.Randomize(musicRemainingList, Configuration.PermanentRandom);
                                Configuration.Randomize(musicRemainingList, Configuration.PermanentRandom);
                                Configuration.Randomize(musicRemainingList, Configuration.PermanentRandom);

                                string avoid = "";
                                if (currentMusic != null)
                                {
                                    avoid = currentMusic.Filename;
                                }
                                // Reshuffles for as long as the head of the list equals avoid.
                                while (musicRemainingList[0] == avoid)
                                {
                                    Configuration.Randomize(musicRemainingList, Configuration.PermanentRandom);
                                }
                            }
                            // The head entry is played and removed, so the next empty slot takes
                            // the following entry.
                            currentMusic = new GameMusic(musicRemainingList[0]);
                            musicRemainingList.RemoveAt(0);
                        }
                        else if (musicRemainingList.Count > 0)
                        {
                            // With musicList empty, any entries still left in musicRemainingList
                            // are drained one per track.
                            currentMusic = new GameMusic(musicRemainingList[0]);
                            musicRemainingList.RemoveAt(0);
                        }
                    }
                    if (WindowState == FormWindowState.Minimized)
                    {
                        if (currentMusic != null)
                        {
                            currentMusic.Pause();
                        }
                    }
                    else
                    {
                        if (currentMusic != null)
                        {
                            // During play the track only advances while the game is running,
                            // unless the KeepPlayingMusicWhilePaused setting keeps it going
                            // through a pause.
                            if (RunStatus == RunStatus.Running || GameSettings.KeepPlayingMusicWhilePaused)
                            {
                                currentMusic.UnPause();
                            }
                            else
                            {
                                currentMusic.Pause();
                            }
                        }
                    }
                }
            }

            //Freeze the game loop if you need to for maps
            if (FreezeGameLoop)
            {
                // In the frozen state only scrolling and drawing happen; no turn data is consumed
                // and no simulation cycle runs.
                if (DoScrollingAndInput)
                {
                    ScrollHandling();
                }
                if (DoRendering)
                {
                    DrawDirect3D();
                    if (Windows.Lobby.Instance != null)
                    {
                        if (Windows.Lobby.Instance.Visible)
                        {
                            DrawDirect3DLobby();
                        }
                    }
                }
                // Returning here also skips the stopwatch handling at the end of the method.
                return;
            }

            GameCommand tempGC;

            bool oddTurn;
            // Input and polling are skipped when the caller asks for no input or when there is no
            // UI.
            if (DoScrollingAndInput && !IsUILess)
            {
                // The tip window is hidden whenever it is up while none of the lobby, start-game,
                // settings or updates windows is visible; otherwise it is given a chance to open
                // on its schedule.
                if (TipWindow.Instance.Visible 
                    && !Windows.Lobby.Instance.Visible && !Windows.StartGame.Instance.Visible
                    && !Windows.Settings.Instance.Visible && !Windows.Updates.Instance.Visible)
                {
                    TipWindow.Instance.StopDisplay();
                }
                else
                {
                    TipWindow.Instance.CheckScheduledDisplay();
                }
                Steamworks.PerCycleCheck();

                // On the start screen the camera drifts by itself: each call moves the viewport
                // centre 280 units along gameStartDirection and bounces off the movement limits by
                // choosing a new direction.
                if (RunStatus == RunStatus.GameStart)
                {
                    int distance = 280;
                    int y, x;

                    x = 0;
                    y = 0;
                    // Diagonals move 280 units on both axes at once, so they travel faster than
                    // the four straight directions.
                    switch (gameStartDirection)
                    {
                        case Direction.Up:
                            y = -distance;
                            x = -x;
                            break;

                        case Direction.Down:
                            y = distance;
                            x = x;
                            break;

                        case Direction.Left:
                            x = -distance;
                            y = -x;
                            break;

                        case Direction.Right:
                            x = distance;
                            y = x;
                            break;

                        case Direction.UpLeft:
                            y = -distance;
                            x = -distance;
                            break;

                        case Direction.UpRight:
                            y = -distance;
                            x = distance;
                            break;

                        case Direction.DownLeft:
                            y = distance;
                            x = -distance;
                            break;

                        case Direction.DownRight:
                            y = distance;
                            x = distance;
                            break;

                        default:
                            // Any value other than the eight directions (for example an unset one)
                            // picks a random direction; x and y stay 0, so the camera does not
                            // move on that call.
                            List<Direction> directions = new List<Direction>();
                            directions.Add(Direction.Up);
                            directions.Add(Direction.Down);
                            directions.Add(Direction.Left);
                            directions.Add(Direction.Right);
                            directions.Add(Direction.UpLeft);
                            directions.Add(Direction.UpRight);
                            directions.Add(Direction.DownLeft);
                            directions.Add(Direction.DownRight);

                            gameStartDirection = directions[Configuration.PermanentRandom.Next(0, directions.Count)];
                            break;
                    }

                    int DIRECT3D_VIEWPORT_X;
                    int DIRECT3D_VIEWPORT_Y;

                    // The new centre is the current one plus the step, e.g. centre (1000, 500)
                    // heading UpRight gives (1280, 220).
                    DIRECT3D_VIEWPORT_X = Direct3DWrapper.ViewportCenterX + x;
                    DIRECT3D_VIEWPORT_Y = Direct3DWrapper.ViewportCenterY + y;

                    bool changedOne = false;

                    // The drift is limited to plus or minus the viewport base size times 240 on
                    // each axis, e.g. a base width of 10 allows X from -2400 to 2400.
                    int maxMovementX = Direct3DWrapper.ViewportBaseWidth * 3 * 80;
                    int maxMovementY = Direct3DWrapper.ViewportBaseHeight * 3 * 80;

                    // Clamping on either axis sets changedOne, which triggers a new direction
                    // choice below.
                    if (DIRECT3D_VIEWPORT_X > maxMovementX)
                    {
                        DIRECT3D_VIEWPORT_X = maxMovementX;
                        changedOne = true;
                    }
                    else if (DIRECT3D_VIEWPORT_X < -maxMovementX)
                    {
                        DIRECT3D_VIEWPORT_X = -maxMovementX;
                        changedOne = true;
                    }
                    if (DIRECT3D_VIEWPORT_Y > maxMovementY)
                    {
                        DIRECT3D_VIEWPORT_Y = maxMovementY;
                        changedOne = true;
                    }
                    else if (DIRECT3D_VIEWPORT_Y < -maxMovementY)
                    {
                        DIRECT3D_VIEWPORT_Y = -maxMovementY;
                        changedOne = true;
                    }

                    //If they did a corner, pick a new direction
                    if (changedOne)
                    {
                        // Example: heading Right with X clamped to the maximum, Left and Right are
                        // excluded because they share the current axis; Up and Down are added if Y
                        // has room; UpLeft and DownLeft are allowed because X can still decrease;
                        // UpRight and DownRight are excluded because X is at its maximum.
                        List<Direction> possibilities = new List<Direction>();
                        // Each pair of opposite directions is skipped when the current direction
                        // belongs to it, so the new direction is never the current one or its
                        // reverse.
                        if (gameStartDirection != Direction.Up && gameStartDirection != Direction.Down)
                        {
                            if (DIRECT3D_VIEWPORT_Y > -maxMovementY)
                            {
                                possibilities.Add(Direction.Up);
                            }
                            if (DIRECT3D_VIEWPORT_Y < maxMovementY)
                            {
                                possibilities.Add(Direction.Down);
                            }
                        }
                        if (gameStartDirection != Direction.Left && gameStartDirection != Direction.Right)
                        {
                            if (DIRECT3D_VIEWPORT_X > -maxMovementX)
                            {
                                possibilities.Add(Direction.Left);
                            }
                            if (DIRECT3D_VIEWPORT_X < maxMovementX)
                            {
                                possibilities.Add(Direction.Right);
                            }
                        }
                        if (gameStartDirection != Direction.UpLeft && gameStartDirection != Direction.DownRight)
                        {
                            if (DIRECT3D_VIEWPORT_X > -maxMovementX && DIRECT3D_VIEWPORT_Y > -maxMovementY)
                            {
                                possibilities.Add(Direction.UpLeft);
                            }
                            if (DIRECT3D_VIEWPORT_X < maxMovementX && DIRECT3D_VIEWPORT_Y < maxMovementY)
                            {
                                possibilities.Add(Direction.DownRight);
                            }
                        }
                        if (gameStartDirection != Direction.UpRight && gameStartDirection != Direction.DownLeft)
                        {
                            if (DIRECT3D_VIEWPORT_X < maxMovementX && DIRECT3D_VIEWPORT_Y > -maxMovementY)
                            {
                                possibilities.Add(Direction.UpRight);
                            }
                            if (DIRECT3D_VIEWPORT_X > -maxMovementX && DIRECT3D_VIEWPORT_Y < maxMovementY)
                            {
                                possibilities.Add(Direction.DownLeft);
                            }
                        }

                        // The pick uses PermanentRandom rather than GameRandom, so the
                        // start-screen drift does not consume values from the turn-seeded
                        // generator.
                        gameStartDirection = possibilities[Configuration.PermanentRandom.Next(0, possibilities.Count)];
                    }

                    // SetViewportCenter is only called when the clamped position actually differs
                    // from the current centre.
                    if (DIRECT3D_VIEWPORT_X != Direct3DWrapper.ViewportCenterX || DIRECT3D_VIEWPORT_Y != Direct3DWrapper.ViewportCenterY)
                    {
                        Direct3DWrapper.SetViewportCenter(DIRECT3D_VIEWPORT_X, DIRECT3D_VIEWPORT_Y);
                    }
                }
                else
                {
                    // The adjusted cursor position is computed before ScrollHandling and again
                    // after it, so the in-game cursor point reflects any scroll applied during
                    // this call.
                    AdjustedCursorPosition = PointFromCursor(Instance.CursorPositionNoScale);
                    SetCursorPosition();
                    ScrollHandling();
                    AdjustedCursorPosition = PointFromCursor(Instance.CursorPositionNoScale);
                    SetCursorPosition();
                }
                if (!this.ContainsFocus)
                {
                    //Clear keys that might be stuck down because we're not focused
                    DirectInputWrapper.ClearAllKeys();
                }

                // InitFonts is called with false on every input cycle.
                Direct3DRenderer.InitFonts(false);

                // Client and server wrappers are polled every cycle that takes input; with
                // DoScrollingAndInput false no network messages are checked by this method.
                NetworkClientWrapper.Instance.CheckClient();
                NetworkServerWrapper.Instance.CheckServer();
                NetworkClientWrapper.Instance.DiscoveryStatusCheck();
            }

            // Simulation only runs while a game is running or paused and planets exist; an empty
            // planet list means no map is loaded and the start-screen branch runs instead.
            if ((RunStatus == RunStatus.Running || RunStatus == RunStatus.Paused) && planets.Count > 0)
            {
                // Only clients watch the connection here; the host never prompts to reconnect or
                // pings.
                if (!Instance.IsGameHost)
                {
                    if (DisconnectedFromServer)
                    {
                        // The reconnect prompt is only raised when no yes/no prompt is showing, so
                        // it is not re-created on every cycle while it is open.
                        if (YesNoText == "")
                        {
                            SetYesNoText(Language.Current.GetValue("Reconnect"), new EventHandler(TryConnection), true);
                        }
                    }
                    else if (WaitingOnNextTurn)
                    {
                        // LastTurnEnd is set when the client starts waiting; after 3 seconds
                        // without the next turn the server is pinged on every following cycle
                        // until turn data arrives.
                        if (DateTime.Now.Subtract(LastTurnEnd).TotalSeconds >= 3)
                        {
                            PingServer();
                        }
                    }
                }
                

                Direct3DWrapper.CheckZoom();
                // The state is checked again because the steps above can change the run status or
                // the planet list within the same call.
                if ((RunStatus == RunStatus.Running || RunStatus == RunStatus.Paused) && planets.Count > 0)
                {
                    if (IsExportingUnitRelativeChart)
                    {
                        CheckExportUnitRelative();
                    }
                    // A new turn is only taken once ProcessingTurn has caught up with Turn, so
                    // every cycle of the previous turn finishes before the next turn's commands
                    // execute.
                    if (ProcessingTurn >= Turn && NextTurns.Count > 0)
                    {
                        NextTurnData nextTurn = NextTurns[0];
                        NextTurns.RemoveAt(0);
                        // GameRandom is reseeded from the seed carried in the turn data, so every
                        // machine that processes the same turns draws the same values from it
                        // during the turn.
                        GameRandom = new MersenneTwister(nextTurn.NextRandom);

                        // Turn and GameSecond come from the turn data rather than local counters;
                        // the host's own clock only feeds NextServerGameSecond into the message
                        // that creates this data.
                        Turn = nextTurn.Turn;
                        GameSecond = nextTurn.GameSecond;

                        // Resetting ProcessCycle to 0 lets the timing block run on the first cycle
                        // and makes the first processed cycle of the turn ProcessCycle 1, where
                        // the once-per-turn work happens.
                        ProcessCycle = 0;
                        CurrentCyclesPerTurn = nextTurn.CyclesPerTurn;
                        DoFullRunOnCurrentTurn = nextTurn.DoFullRun;
                        GameSpeed = nextTurn.GameSpeed;
                        AddedNetworkCycles = nextTurn.AddedNetwork;

                        // Commands run in the order they were received; both log files are
                        // appended before each command executes.
                        foreach (GameCommand com in nextTurn.TurnCommands)
                        {
                            if (DESYNC_LOG)
                            {
                                System.IO.File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + (IsSecondGameOnMachine ? "sec" : "") + "desync.txt", "C:" + com.CreateStateString() + ":" + Turn + ":" + ProcessingTurn + ":" + GameSecond + ":" + ProcessCycle + System.Environment.NewLine);
                            }
                            if (COMMAND_LOG)
                            {
                                System.IO.File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "CommandLog.txt", System.Environment.NewLine + com.CreateStateString() + ":" + Turn + ":" + ProcessingTurn + ":" + GameSecond + ":" + ProcessCycle);
                            }
                            try
                            {
                                com.Execute();
                                // A command that leaves the planet list empty ends the call at
                                // once; the remaining commands are neither executed nor released.
                                if (planets.Count == 0)
                                {
                                    return;
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any exception from a command is rethrown with the command's
                                // state string prepended, which stops the loop for the remaining
                                // commands.
                                throw new Exception("Game Command Text:" + com.CreateStateString() + Environment.NewLine + ex.ToString());
                            }
                            // Each command is handed to GameCommand.Release only after it has
                            // executed without error.
                            GameCommand.Release(com);
                        }
                        if (planets.Count == 0)
                        {
                            return;
                        }

                        SendTurnStarting(Turn, false);

                        // missingTurnCount counts calls that were caught up but had no turn data
                        // queued; its largest streak is kept in maxMissingTurnCount before it is
                        // reset on every turn that arrives.
                        if (missingTurnCount > maxMissingTurnCount)
                        {
                            maxMissingTurnCount = missingTurnCount;
                        }
                        missingTurnCount = 0;

                        // ConsecutiveTurnCount starting at 0 marks the first turn received: the
                        // autosave clock starts from the current GameSecond, the achievements
                        // clock from 0, and the start sound plays once.
                        if (ConsecutiveTurnCount == 0)
                        {
                            LastAutoSaveGameSecond = GameSecond;
                            LastAchievementsGameSecond = 0;
                            PlaySound("StartGame", SoundType.Interface);
                        }
                        ConsecutiveTurnCount++;

                        

                        // Autosaving is host-only and skipped in tutorials and exports.
                        // AutosaveInterval is in minutes: with 5, a save is requested once
                        // GameSecond is at least 300 past the last save.
                        if (GameSettings.AutosaveInterval > 0 && CurrentTutorial == null && !IsExportingUnitRelativeChart && IsGameHost && GameSecond - LastAutoSaveGameSecond >= GameSettings.AutosaveInterval * 60)
                        {
                            LastAutoSaveGameSecond = GameSecond;
                            // The save is requested as a DoAutosave game command instead of saving
                            // directly, so it runs through the normal command queue.
                            GameCommand command = GameCommand.Create(GameCommandType.DoAutosave, false);
                            command.Fill(0);
                            Instance.RequestGameCommand(command);
                            // The chat line embeds the game time as a TimeSpan, e.g. GameSecond
                            // 3725 shows as 01:02:05.
                            SendIngameChat(Instance.LocalPlayerNumber + "|" + Language.Current.GetValue("Autosaving1") + new TimeSpan(0, 0, GameSecond) + Language.Current.GetValue("Autosaving2"), true);
                        }

                        // Achievements are checked at most once per 60 game seconds; because the
                        // first turn sets the baseline to 0, the first check runs once GameSecond
                        // reaches 60.
                        if (GameSecond - LastAchievementsGameSecond >= 60)
                        {
                            LastAchievementsGameSecond = GameSecond;

                            Achievement.CheckAllIngameCompletion();
                        }
                    }
                    else if (ProcessingTurn >= Turn)
                    {
                        // Caught up with no turn data available, so this call only counts the gap.
                        missingTurnCount++;
                    }

                    // The cycle only runs while ProcessingTurn is behind Turn; otherwise the else
                    // branch marks the loop as waiting on the next turn.
                    if (ProcessingTurn < Turn)
                    {
                        if (!IsExportingUnitRelativeChart)
                        {
                            swProcessing.Reset();
                            swProcessing.Start();
                        }
                        // oddTurn is true when Turn is divisible by 2; it is passed to
                        // DoRecalculations and MovePlayerUnit below.
                        oddTurn = Turn % 2 == 0;

                        // Only the host advances the game-second clock. With CyclesPerSecond at 8,
                        // for instance, every eighth full-run cycle sets NextServerGameSecond to
                        // GameSecond + 1, which the host later sends out as the next turn's game
                        // second.
                        if (IsGameHost)
                        {
                            if (DoFullRunOnCurrentTurn)
                            {
                                GameSecondCycleCount++;
                                int twoSecondCycleCount = Configuration.CyclesPerSecond;
                                if (GameSecondCycleCount >= twoSecondCycleCount)
                                {
                                    GameSecondCycleCount -= twoSecondCycleCount;

                                    NextServerGameSecond = GameSecond + 1;
                                }
                                if (CurrentTutorial != null)
                                {
                                    CurrentTutorial.Process();
                                }
                            }
                            
                        }

                        // Cycle counting: with CurrentCyclesPerTurn 4, ProcessCycle goes 0→1, 1→2,
                        // 2→3 through this branch and 3→4 through the else branch, which also ends
                        // the turn, so each turn runs exactly four cycles.
                        if (ProcessCycle < CurrentCyclesPerTurn - 1)
                        {
                            // ProcessCycle 0 only occurs on the cycle right after a new turn was
                            // dequeued, so this block records per-turn timings once per turn.
                            if (ProcessCycle == 0 && !IsExportingUnitRelativeChart)
                            {
                                turnSWPart.Stop();
                                turnSWFull.Stop();
                                LastTurnPartMS = (int)turnSWPart.ElapsedMilliseconds;
                                LastTurnFullMS = (int)turnSWFull.ElapsedMilliseconds;
                                if (LastTurnPartMS > MaxTurnPartMS)
                                {
                                    MaxTurnPartMS = LastTurnPartMS;
                                }
                                if (LastTurnFullMS > MaxTurnFullMS)
                                {
                                    MaxTurnFullMS = LastTurnFullMS;
                                }

                                turnSWPart.Reset();
                                turnSWFull.Reset();

                                // Totals gathered over the previous turn are turned into per-cycle
                                // averages, e.g. 80 ms of processing over 4 cycles gives 20;
                                // integer division drops the remainder.
                                AvgTurnProcessCycleMS = TotalTurnProcessCycleMS / CurrentCyclesPerTurn;
                                AggregateTargetting.Debug_TotalOfAvgProcessTimes += AvgTurnProcessCycleMS;
                                AggregateTargetting.Debug_CountOfAvgProcessTimes += 1;
                                TotalTurnProcessCycleMS = 0;

                                AvgTurnRenderMS = TotalTurnRenderMS / CurrentCyclesPerTurn;
                                TotalTurnRenderMS = 0;

                                turnSWPart.Start();
                                turnSWFull.Start();
                            }
                            ProcessCycle++;
                        }
                        else
                        {
                            // Last cycle of the turn: ProcessingTurn moves up by one and is capped
                            // at Turn, so it never runs ahead of the turn data received.
                            ProcessCycle++;

                            ProcessingTurn++;
                            if (ProcessingTurn > Turn)
                            {
                                ProcessingTurn = Turn;
                            }
                        }

                        // ProcessCycle 1 is the first cycle of each turn and carries all
                        // once-per-turn work: colour toggles, supply, resources, target-search
                        // caps, energy and the victory check.
                        if (ProcessCycle == 1)
                        {
                            // The fast flag flips every turn and the slow flag only on even
                            // ProcessingTurn values, so the slow building border colour changes at
                            // half the rate.
                            if (ProcessingTurn % 2 == 0)
                            {
                                Player.UseAltColorForBuilding = !Player.UseAltColorForBuilding;
                            }
                            Player.UseAltColorForBuildingFast = !Player.UseAltColorForBuildingFast;
                            Configuration.ColorBorderBuilding = Player.UseAltColorForBuilding
                                                                    ? Configuration.ColorBorderBuildingInner
                                                                    : Configuration.ColorBorder;
                            HasJustLoaded = false;

                            if (DESYNC_LOG)
                            {
                                foreach (Player p in players)
                                {
                                    System.IO.File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + (IsSecondGameOnMachine ? "sec" : "") + "desync.txt", "Player:" + p.CreateStateString() + System.Environment.NewLine);
                                }
                            }

                            // The index only advances when CheckWave returns false; when it
                            // returns true the entry at cur is examined again, so a true result
                            // has to leave InboundWaves shorter for the loop to move on.
                            int cur = 0;
                            while (cur < InboundWaves.Count)
                            {
                                if (!InboundWaves[cur].CheckWave())
                                {
                                    cur++;
                                }
                            }

                            foreach (Planet p in planets)
                            {
                                // Without fog of war every planet counts as scouted at the current
                                // second.
                                if (Options.FowType == FogOfWarType.None)
                                {
                                    p.LastScoutedGameSecond = Instance.GameSecond;
                                }
                                foreach (PlanetUnitRollup roll in p.Units)
                                {
                                    if (roll != null)
                                    {
                                        // During chart export every rollup is supplied. Otherwise
                                        // supply is lost on a destroyed planet or with any enemy
                                        // supply interferer present; if neither applies, it comes
                                        // from a teammate controlling this planet or any
                                        // non-destroyed linked planet.
                                        if (IsExportingUnitRelativeChart)
                                        {
                                            roll.HasSupply = true;
                                        }
                                        else
                                        {
                                            if (p.IsDestroyed || roll.EnemySupplyInterferers.Count > 0)
                                            {
                                                roll.HasSupply = false;
                                            }
                                            else
                                            {
                                                roll.HasSupply = Player.AreSameTeam(roll.BasicPlayerNumber, p.ControllingPlayer);
                                                if (!roll.HasSupply)
                                                {
                                                    foreach (Planet link in p.LinkedPlanets)
                                                    {
                                                        if (!link.IsDestroyed && Player.AreSameTeam(roll.BasicPlayerNumber, link.ControllingPlayer))
                                                        {
                                                            roll.HasSupply = true;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Resource events run at most once per game second because
                            // LastResourceGameSecond is set to GameSecond right after.
                            if (LastResourceGameSecond < GameSecond && !IsExportingUnitRelativeChart)
                            {
                                // The recalculation uses players[0] as the marker for whether any
                                // resource event has happened yet.
                                if (!players[0].HasHadResourceEvent)
                                {
                                    //If positive energy is messed up, start over at 0
                                    foreach (Player p in players)
                                    {
                                        p.NextNegativeEnergy = 0;
                                        p.NextEnergyCycle++;
                                    }
                                    // Every player unit recomputes its energy use with
                                    // DoRecalculations(true); the per-player NextEnergyCycle
                                    // increments before and after bracket this pass.
                                    foreach (Planet p in planets)
                                    {
                                        foreach (ForegroundObject fg in p.FgPlayerUnits)
                                        {
                                            fg.DoRecalculations(true);
                                        }
                                    }
                                    // The freshly accumulated negative energy becomes current at
                                    // once instead of waiting for the next turn's swap near the
                                    // end of the cycle.
                                    foreach (Player p in players)
                                    {
                                        p.NegativeEnergy = p.NextNegativeEnergy;
                                        p.NextNegativeEnergy = 0;
                                        p.NextEnergyCycle++;
                                    }
                                }

                                LastResourceGameSecond = GameSecond;
                                foreach (Player p in players)
                                {
                                    p.DoResourceEvent();
                                }
                                LastShipPlacementModePoint = new Point(-1, -1);

                                // Automatic AI progression is only considered on whole game
                                // minutes, with both options positive.
                                if (Options.AutoAIProgressAmount > 0 && Options.AutoAIProgressMinutes > 0 && Instance.GameSecond %60 == 0)
                                {
                                    // A last-increment second later than the current GameSecond is
                                    // pulled back to now, so the interval check below starts
                                    // counting from this point.
                                    if (Instance.players[Instance.LocalPlayerNumber].LastAutoAIProgressIncrementGameSecond > Instance.GameSecond)
                                    {
                                        Instance.players[Instance.LocalPlayerNumber].LastAutoAIProgressIncrementGameSecond = Instance.GameSecond;
                                    }
                                    // AutoAIProgressMinutes is in minutes: with 10, an increment
                                    // runs once 600 game seconds have passed since the last one.
                                    if (Instance.GameSecond - Instance.players[Instance.LocalPlayerNumber].LastAutoAIProgressIncrementGameSecond >= 60 * Options.AutoAIProgressMinutes)
                                    {
                                        Player.ProcessAutoAIProgressionIncrement(Options.AutoAIProgressAmount);
                                    }
                                }
                            }

                            // Per-turn target-search caps: each player allows 25 protection, 15
                            // other-target and 5 tractor searches per cycle; the counters are
                            // reset every cycle further down.
                            foreach (Player p in Instance.players)
                            {
                                p.ProtectionsMaxTargetSearchCount = 25;
                                p.OtherMaxTargetSearchCount = 15;
                                p.TractorMaxTargetSearchCount = 5;

                                p.NetEnergy = p.CalculateNetEnergy();

                                p.LoadStatus = "";
                            }
                            // Throttles are initialized once per turn here and updated every cycle
                            // by UpdateThrottlesForNewCycle below.
                            PerformanceThrottling.InitializeThrottlesForThisTurn();

                            if (!IsGameOver)
                            {
                                // Index 0 counts AI players and index 1 all other types, but only
                                // players that still have a home command ship.
                                int[] playerTypeCounts = new int[2];
                                foreach (Player p in Instance.players)
                                {
                                    if (p.CommandShipsHome.Count > 0)
                                    {
                                        if (p.Type == PlayerType.AI)
                                        {
                                            playerTypeCounts[0]++;
                                        }
                                        else
                                        {
                                            playerTypeCounts[1]++;
                                        }
                                    }
                                }
                                int totalTypeCounts = 0;
                                for (int i = 0; i < playerTypeCounts.Length; i++)
                                {
                                    if (playerTypeCounts[i] > 0)
                                    {
                                        totalTypeCounts++;
                                    }
                                }
                                // The game ends when at most one side still has home command
                                // ships. Example: the last human home command ship is gone, so
                                // only the AI count is non-zero, totalTypeCounts is 1, AI players
                                // get HasWon and humans lose. With no survivors on either side,
                                // every eligible player is marked as lost.
                                if (totalTypeCounts <= 1)
                                {
                                    foreach (Player p in Instance.players)
                                    {
                                        // Only human and AI players, or any player with a positive
                                        // score, get HasWon set; others keep their current value.
                                        if (p.Type == PlayerType.Player || p.Type == PlayerType.AI || p.Score > 0)
                                        {
                                            if (playerTypeCounts[p.Type == PlayerType.AI ? 0 : 1] > 0)
                                            {
                                                p.HasWon = true;
                                            }
                                            else
                                            {
                                                p.HasWon = false;
                                            }
                                        }
                                    }
                                    Instance.SetIsGameOver(true);
                                }
                            }

                        }
                        // Runs on every cycle, not only the first of a turn.
                        PerformanceThrottling.UpdateThrottlesForNewCycle();

                        if (Instance.InputMode == InputMode.ShipPlacement)
                        {
                            // Ship placement fires while the left mouse is held on empty space
                            // with Shift down and LastShipPlacementModeRed false, and at most once
                            // every 300 ms of real time.
                            if (IsMouseDownLeftOnEmpty && DirectInputWrapper.KeyDownShift && !LastShipPlacementModeRed)
                            {
                                if ((DateTime.Now - LastShipPlacementModeTime).TotalMilliseconds > 300)
                                {
                                    // The base object is the first selected object with a
                                    // non-negative player number and Normal action status; if none
                                    // qualifies, -1 is sent and the local player number is used.
                                    ForegroundObject baseObject = null;
                                    int baseObjectPlayerNumber = Instance.LocalPlayerNumber;

                                    foreach (ForegroundObject fg in selectedObjs)
                                    {
                                        if (fg.PlayerNumber >= 0)
                                        {
                                            if (fg.ActionStatus == ActionStatus.Normal)
                                            {
                                                baseObject = fg;
                                                baseObjectPlayerNumber = fg.PlayerNumber;
                                                break;
                                            }
                                        }
                                    }
                                    int amount;
                                    // Alt places 10 ships per click, Control 5, otherwise 1; Alt
                                    // wins when both are held.
                                    amount = DirectInputWrapper.KeyDownAlt ? 10 : DirectInputWrapper.KeyDownControl ? 5 : 1;
                                    for (int i = 0; i < amount; i++)
                                    {
                                        tempGC = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                                        // One PlaceNewShip command is requested per ship, placed
                                        // at the adjusted cursor on the current planet; the last
                                        // value is 1 only when more than one ship is placed in the
                                        // batch.
                                        tempGC.Fill(
                                            -1, //PlacementIndex
                                            baseObject == null ? -1 : baseObject.FGObjectNumber,
                                            (int)ShipPlacementModeType,
                                            baseObjectPlayerNumber, //BaseObjectPlayerNumber
                                            CurrentPlanet.PlanetNumber,
                                            AdjustedCursorPosition.X,
                                            AdjustedCursorPosition.Y,
                                            0,
                                            amount > 1 ? 1 : 0
                                            );
                                        Instance.RequestGameCommand(tempGC);
                                    }

                                    LastShipPlacementModeTime = DateTime.Now;

                                    if (!DirectInputWrapper.KeyDownShift)
                                    {
                                        Instance.InputMode = InputMode.Normal;
                                        ShipPlacementModeType = ForegroundObjectType.None;
                                    }
                                }
                            }
                        }

                        // Construction runs in three passes, each finishing for every player
                        // before the next starts, so every player's pre-compile step is done
                        // before any construction event runs.
                        if (DoFullRunOnCurrentTurn)
                        {
                            foreach (Player p in players)
                            {
                                p.PreCompileConstructionEventData();
                            }
                            foreach (Player p in players)
                            {
                                p.DoConstructionEvent();
                            }
                            foreach (Player p in players)
                            {
                                p.PostCompileConstructionEventData();
                            }
                        }

                        // The AI sync budget is one per 300 ships with a floor of 50: 30000 ships
                        // allow 100 syncs this cycle, 6000 ships still allow 50.
                        int permittedSyncs = GlobalShipCount / 300;
                        if (permittedSyncs < 50)
                        {
                            permittedSyncs = 50;
                        }
                        if (AILoop.Instance.QueuedCommands.Count > 15000)
                        {
                            //disable ship feedback for now
                            permittedSyncs = 0;
                        }

                        // Search counters restart every cycle while the caps above are only reset
                        // once per turn.
                        foreach (Player p in players)
                        {
                            p.ProtectionsCurrentTargetSearchCount = 0;
                            p.OtherCurrentTargetSearchCount = 0;
                            p.TractorCurrentTargetSearchCount = 0;
                        }

                        if (!IsUILess)
                        {
                            foreach (ForegroundObjectAnimator animator in ForegroundObject.TypeAnimators.Values)
                            {
                                animator.SetAnimation();
                            }
                            foreach (OtherAnimator animator in GameButton.ButtonAnimators)
                            {
                                animator.SetAnimation();
                            }

                        }

                        // Clearing removingFG here keeps entries from an aborted earlier pass from
                        // being removed twice.
                        removingFG.Clear();

                        // Display and debug counters are rebuilt from scratch on every cycle.
                        NumberOtherMovingObjects = 0;
                        NumberAIGuardingShips = 0;
                        NumberAISpecialForcesShips = 0;
                        NumberAIColdStorageShips = 0;
                        NumberOutstandingCollisions = 0;
                        NumberAIFreeShips = 0;
                        NumberAIAstroTrains = 0;
                        NumberAIAstroTrainsMoving = 0;
                        PlayerTotalPlanetCountDisplay = 0;
                        EnemyAttackingPlanetCountDisplay = 0;
                        EnemyAttackingCountDisplay = 0;
                        EnemyThreateningCountDisplay = 0;
                        EnemyWaveCountDisplay = 0;
                        // AI units whose ExistedSinceGameSecond is earlier than 30 game seconds
                        // ago can be moved into cold storage.
                        int coldStorageLimit = GameSecond - 30;

                        // Cross-planet waves add their WaveSize; other waves add the number of
                        // unit types they bring.
                        foreach (InboundWave wave in InboundWaves)
                        {
                            if (wave.IsCrossPlanetAttack)
                            {
                                EnemyWaveCountDisplay += (int)wave.WaveSize;
                            }
                            else
                            {
                                EnemyWaveCountDisplay += wave.TypesToAdd.Count;
                            }
                        }
                        // aiNumber is the Number of the first AI player in the list, or 8 when
                        // there is none; it picks which rollup on each planet decides whether the
                        // planet is quiet.
                        int aiNumber = 8;
                        foreach (Player p in players)
                        {
                            if (p.Type == PlayerType.AI)
                            {
                                aiNumber = p.Number;
                                break;
                            }
                        }
                        bool isMyPlanet = false;
                        bool isEnemyPlanet = false;
                        bool isAlreadyInAttackState = false;
                        bool isPlanetQuiet = false;
                        int coldStorageReductionCount = 0;
                        // Despite the names, totalAIDifficulty and totalAIPower end up holding the
                        // largest difficulty and largest effective progression level among all
                        // players; difficulty never drops below 1.
                        FInt totalAIDifficulty;
                        totalAIDifficulty = FInt.OneF;
                        int totalAIPower = 0;
                        foreach (Player p in players)
                        {
                            if (p.AIDifficulty > totalAIDifficulty)
                            {
                                totalAIDifficulty = p.AIDifficulty;
                            }
                            if (p.AIProgressionLevelEffective > totalAIPower)
                            {
                                totalAIPower = p.AIProgressionLevelEffective;
                            }
                        }
                        int halfAIPower = totalAIPower / 2;
                        // Threshold above which a quiet planet releases one combat unit from cold
                        // storage per cycle. Below difficulty 5 it is 5500 minus half the AI
                        // power; at 5 to 7 the base shrinks and half the power is subtracted; at 8
                        // and above the full power is subtracted. Example: difficulty 9 with power
                        // 200 gives 3600 - 200 = 3400.
                        int coldStorageReductionAmount = 5500 - halfAIPower;
                        if (totalAIDifficulty >= 10)
                        {
                            coldStorageReductionAmount = 3300 - totalAIPower;
                        }
                        else if (totalAIDifficulty >= 9)
                        {
                            coldStorageReductionAmount = 3600 - totalAIPower;
                        }
                        else if (totalAIDifficulty >= 8)
                        {
                            coldStorageReductionAmount = 3900 - totalAIPower;
                        }
                        else if (totalAIDifficulty >= 7)
                        {
                            coldStorageReductionAmount = 4100 - halfAIPower;
                        }
                        else if (totalAIDifficulty >= 6)
                        {
                            coldStorageReductionAmount = 4400 - halfAIPower;
                        }
                        else if (totalAIDifficulty >= 5)
                        {
                            coldStorageReductionAmount = 4600 - halfAIPower;
                        }

                        for (int i = 0; i < planets.Count; i++)
                        {
                            Planet p = planets[i];
                            // The planet and unit indexes are published so PerformanceThrottling
                            // knows the position in the walk; both are reset to -1 after their
                            // loops.
                            PerformanceThrottling.CurrentPlanetIndex = i;
                            // A planet without an orbital command station has no controller.
                            if (p.OrbitalCommandStation == null)
                            {
                                p.SetControllingPlayer(-1);
                            }

                            // isMyPlanet uses team membership, so an ally's planet counts as the
                            // local player's; isEnemyPlanet is any other planet with a controller.
                            isMyPlanet = Player.AreSameTeam(p.ControllingPlayer, LocalPlayerNumber);
                            isEnemyPlanet = !isMyPlanet && p.ControllingPlayer >= 0;
                            isAlreadyInAttackState = false;
                            if (isMyPlanet)
                            {
                                PlayerTotalPlanetCountDisplay++;
                            }

                            foreach (PlanetUnitRollup roll in p.Units)
                            {
                                roll.Recalculate();
                            }

                            List<ForegroundObject> planetFGs = p.FgPlayerUnits;

                            // While WhiteoutAmount is positive it drops by one per cycle, and the
                            // explosion sound is requested on each of those cycles.
                            if (p.WhiteoutAmount > 0)
                            {
                                p.WhiteoutAmount--;
                                PlaySound("NuclearExplosion3", SoundType.Explosion);
                            }

                            p.FindCount = 0;
                            p.TransportFindCount = 0;

                            // The quiet test reads the AI player's rollup, so a planet is quiet
                            // when the AI sees no enemies there.
                            PlanetUnitRollup rollup = p.Units[aiNumber];
                            // During export no planet is quiet, so cold storage is never entered.
                            if (IsExportingUnitRelativeChart)
                            {
                                isPlanetQuiet = false;
                            }
                            else
                            {
                                isPlanetQuiet = rollup.EnemyUnits.Count == 0;
                                // Fewer than 30 enemies that are all fully cloaked still count as
                                // quiet; 30 or more enemies never do, however they are cloaked.
                                if (!isPlanetQuiet && rollup.EnemyUnits.Count < 30)
                                {
                                    isPlanetQuiet = true;
                                    foreach (ForegroundObject other in rollup.EnemyUnits)
                                    {
                                        if (other.CloakingLevel != CloakingLevel.Full)
                                        {
                                            isPlanetQuiet = false;
                                            break;
                                        }
                                    }
                                }
                            }

                            // On a quiet planet stored units keep settling under throttled
                            // collision checks; when the planet is not quiet every stored unit is
                            // released.
                            if (p.FgColdStorageUnits.Count > 0)
                            {
                                if (isPlanetQuiet)
                                {
                                    for (int f = 0; f < p.FgColdStorageUnits.Count; f++)
                                    {
                                        ForegroundObject fg = p.FgColdStorageUnits[f];
                                        PerformanceThrottling.CurrentFGObjectIndex = f;
                                        // Collision checks use the per-player cold-storage
                                        // throttle and deduct one permit for each check that
                                        // returns true.
                                        if (PerformanceThrottling.GetThrottlePermits(fg.PlayerNumber,
                                                                                     ActionThrottlingCategory.
                                                                                         CollisionChecks_ColdStorage))
                                        {
                                            if (!fg.IsSettledAtLocation)
                                            {
                                                if (fg.RunCollisionDetection(false, false, true))
                                                {
                                                    fg.IsAIRefreshNeeded = true;
                                                    PerformanceThrottling.DeductFromThrottle(fg.PlayerNumber,
                                                                                             ActionThrottlingCategory.
                                                                                                 CollisionChecks_ColdStorage,
                                                                                             1);
                                                    // CollisionsSoFar wraps back to 0 above two billion,
                                                    // so it stays within int range.
                                                    CollisionsSoFar++;
                                                    if (CollisionsSoFar > 2000000000)
                                                    {
                                                        CollisionsSoFar = 0;
                                                    }
                                                }
                                            }
                                        }
                                        // Unsettled stored units count as outstanding collisions
                                        // whether or not they were checked this cycle.
                                        if (!fg.IsSettledAtLocation)
                                        {
                                            NumberOutstandingCollisions++;
                                        }
                                    }
                                    PerformanceThrottling.CurrentFGObjectIndex = -1;
                                    // At most one combat unit leaves cold storage per planet per
                                    // cycle because of the break, so a large surplus drains
                                    // gradually over many cycles.
                                    if (p.FgColdStorageUnits.Count > coldStorageReductionAmount)
                                    {
                                        for (int f = 0; f < p.FgColdStorageUnits.Count; f++)
                                        {
                                            ForegroundObject fg = p.FgColdStorageUnits[f];
                                            if (fg.UnitData != null)
                                            {
                                                if (fg.UnitData.MoveSpeed > 0 && fg.UnitData.AttackPower > 0)
                                                {
                                                    //Only release combat units
                                                    fg.RemoveFromColdStorage();
                                                    fg.IsSpecialForces = false;
                                                    fg.SetGuardingObject(null);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    for (int f = 0; f < p.FgColdStorageUnits.Count; f++)
                                    {
                                        ForegroundObject fg = p.FgColdStorageUnits[f];
                                        fg.RemoveFromColdStorage();
                                    }
                                }
                            }
                            // Counted after any release, so the total reflects units still stored.
                            NumberAIColdStorageShips += p.FgColdStorageUnits.Count;

                            for (int j = 0; j < planetFGs.Count; j++)
                            {
                                ForegroundObject fg = planetFGs[j];
                                PerformanceThrottling.CurrentFGObjectIndex = j;
                                // Flagged objects go straight to the removal list; a player unit
                                // at zero health is flagged first. A non-player object at zero
                                // health that is not flagged is neither processed nor queued here.
                                if (fg.ToBeRemoved || fg.Health <= 0 || fg.ToBeRegeneratedOnAnotherPlanet)
                                {
                                    if (fg.ToBeRemoved || fg.ToBeRegeneratedOnAnotherPlanet)
                                    {
                                        //If we get removed somewhere else in the processing loop, we still want to get removed so add a protection here
                                        removingFG.Add(fg);
                                    }
                                    else if (fg.IsPlayerUnit)
                                    {
                                        fg.SetToBeRemoved(true, true);
                                        removingFG.Add(fg);
                                    }
                                }
                                else
                                {
                                    if (!IsExportingUnitRelativeChart)
                                    {
                                        // Cold storage entry only happens on the first cycle of a
                                        // turn, on a quiet planet, for AI player units older than
                                        // 30 game seconds. coldStorageReductionCount is shared
                                        // across all planets, so no more than 2000 units enter
                                        // storage per cycle.
                                        if (isPlanetQuiet && ProcessCycle == 1)
                                        {
                                            if (fg.Player.Type == PlayerType.AI && fg.ExistedSinceGameSecond < coldStorageLimit
                                                && fg.IsPlayerUnit && coldStorageReductionCount < 2000)
                                            {
                                                if (fg.PutInColdStorage())
                                                {
                                                    //We removed ourselves from this list
                                                    j--;
                                                    coldStorageReductionCount++;
                                                    continue;
                                                }
                                            }
                                        }

                                        // Units that skip all processing are passed over while
                                        // they are not paralysed, their rollup has no enemies, and
                                        // they either cannot cloak or are fully cloaked; skipped
                                        // units also miss removal checks and AI sync this cycle.
                                        if (fg.UnitData != null && fg.UnitData.IsAllProcessingSkipped)
                                        {
                                            if (fg.ParalysisCount <= 0 &&
                                                (fg.CurrentRollup == null || fg.CurrentRollup.EnemyUnits.Count == 0) &&
                                                (!fg.UnitData.HasCloaking || fg.CloakingLevel == CloakingLevel.Full))
                                            {
                                                continue;
                                            }
                                        }

                                        // Threat counters cover AI-owned units and minor-faction
                                        // units whose stance is AIAlly.
                                        if (fg.Player.Type == PlayerType.AI ||
                                            (fg.ActionStatus == ActionStatus.MinorFaction &&
                                             (fg.UnitData.MinorFactionStance == MinorFactionStance.AIAlly ||
                                              fg.UnitData.MinorFactionStance == MinorFactionStance.AIAlly)))
                                        {
                                            // Dangerous units on the local team's planets count as
                                            // attackers, and the first one found marks the planet
                                            // as under attack; elsewhere, mobile units with no
                                            // guard target that are not special forces count as
                                            // threatening, unless they are planetary roamers on an
                                            // enemy planet.
                                            if (fg.IsPlayerUnit && fg.UnitData.IsDangerousShip)
                                            {
                                                if (isMyPlanet)
                                                {
                                                    EnemyAttackingCountDisplay++;
                                                    if (!isAlreadyInAttackState)
                                                    {
                                                        isAlreadyInAttackState = true;
                                                        EnemyAttackingPlanetCountDisplay++;
                                                    }
                                                }
                                                else if (fg.MoveSpeed > 0)
                                                {
                                                    if (fg.GuardingObject == null && !fg.IsSpecialForces)
                                                    {
                                                        if (!isEnemyPlanet || !fg.UnitData.IsPlanetaryRoamer)
                                                        {
                                                            EnemyThreateningCountDisplay++;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // These AI breakdown counters are only filled while debug
                                        // output is on and stay 0 otherwise.
                                        if (DebugOutputOn)
                                        {
                                            if (fg.Player.Type == PlayerType.AI)
                                            {
                                                if (fg.IsSpecialForces)
                                                {
                                                    NumberAISpecialForcesShips++;
                                                }
                                                else
                                                {
                                                    if (fg.GuardingObject != null)
                                                    {
                                                        NumberAIGuardingShips++;
                                                    }
                                                    else
                                                    {
                                                        NumberAIFreeShips++;
                                                    }
                                                }
                                                if (fg.UnitData.ShipType == ShipType.Astro_Train)
                                                {
                                                    NumberAIAstroTrains++;
                                                    if (!Mat.IsPointEmpty(fg.DestinationPoint))
                                                    {
                                                        NumberAIAstroTrainsMoving++;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // A unit whose CurrentPlanet differs from the planet list that
                                    // holds it adds a note to DebugText.
                                    if (fg.CurrentPlanet != p && fg.CurrentPlanet != null)
                                    {
                                        DebugText += fg.UnitData.ShortName + " on " + fg.CurrentPlanet.Name + " and " + p.Name +
                                                     " at the same time! ";
                                    }
                                    if (fg.LastAISyncCycle < CurrentAISyncCycle - 100)
                                    {
                                        //If they haven't even been loaded into memory in 10 seconds, they should refresh
                                        fg.IsAIRefreshNeeded = true;
                                    }
                                    // Quiet planets draw on the cold-storage collision throttle
                                    // and busy ones on the normal one; in both cases only
                                    // unsettled units with no destination point are checked.
                                    if (isPlanetQuiet)
                                    {
                                        if (PerformanceThrottling.GetThrottlePermits(fg.PlayerNumber,
                                                                                     ActionThrottlingCategory.
                                                                                         CollisionChecks_ColdStorage))
                                        {
                                            if (!fg.IsSettledAtLocation)
                                            {
                                                if (Mat.IsPointEmpty(fg.DestinationPoint) &&
                                                    fg.RunCollisionDetection(true, false, true))
                                                {
                                                    fg.IsAIRefreshNeeded = true;
                                                    PerformanceThrottling.DeductFromThrottle(fg.PlayerNumber,
                                                                                             ActionThrottlingCategory.
                                                                                                 CollisionChecks_ColdStorage,
                                                                                             1);
                                                    CollisionsSoFar++;
                                                    if (CollisionsSoFar > 2000000000)
                                                    {
                                                        CollisionsSoFar = 0;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (PerformanceThrottling.GetThrottlePermits(fg.PlayerNumber,
                                                                                     ActionThrottlingCategory.
                                                                                         CollisionChecks))
                                        {
                                            if (!fg.IsSettledAtLocation)
                                            {
                                                if (Mat.IsPointEmpty(fg.DestinationPoint) &&
                                                    fg.RunCollisionDetection(true, false, true))
                                                {
                                                    fg.IsAIRefreshNeeded = true;
                                                    PerformanceThrottling.DeductFromThrottle(fg.PlayerNumber,
                                                                                             ActionThrottlingCategory.
                                                                                                 CollisionChecks, 1);

                                                    CollisionsSoFar++;
                                                    if (CollisionsSoFar > 2000000000)
                                                    {
                                                        CollisionsSoFar = 0;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // Every live unit that has not settled counts as an
                                    // outstanding collision, even when its check was throttled.
                                    if (!fg.IsSettledAtLocation)
                                    {
                                        NumberOutstandingCollisions++;
                                    }

                                    // Per-unit recalculation happens once per turn, on the first
                                    // cycle.
                                    if (ProcessCycle == 1)
                                    {
                                        fg.DoRecalculations(oddTurn);
                                    }

                                    // Movement, targeting and combat only run on full-run turns;
                                    // otherwise units are still counted, collision-checked and
                                    // synced but do not act.
                                    if (DoFullRunOnCurrentTurn)
                                    {
                                        if (fg.IsBuyQueueEnabled && fg.HasSupply && !fg.IsSelfBuilding
                                            && fg.ParalysisCount <= 0
                                            && fg.FadeInAmount >= 255 && fg.UnitData.AttackPower > 0)
                                        {
                                            fg.CheckIfIShouldStopChasing();
                                        }

                                        fg.CheckForKillBlackholeMachine();

                                        // MovePlayerUnit gets true only on the first cycle of a
                                        // turn when oddTurn is set.
                                        fg.MovePlayerUnit(ProcessCycle == 1 && oddTurn);

                                        // The rest of the per-unit work needs a player unit with a
                                        // planet, an owner and a rollup.
                                        if (fg.IsPlayerUnit && fg.CurrentPlanet != null && fg.Player != null &&
                                            fg.CurrentRollup != null)
                                        {
                                            if (AIUnitCoordination.UseAIUnitCoordination)
                                            {
                                                // Coordinated AI groups are re-analysed at most once
                                                // every 10 game seconds per unit.
                                                if (fg.UnitData.AICoordinatorPoints > 0 && fg.Player.Type == PlayerType.AI
                                                    && fg.ActionStatus == ActionStatus.Normal &&
                                                    fg.LastGameSecondCoordinationGroupReanalyzed + 10 < Instance.GameSecond)
                                                {
                                                    AIUnitCoordination.ReanalyzeCoordinatedGroup(fg);
                                                }
                                            }
                                            if (fg.IsAutoExploring)
                                            {
                                                AutoExploration.CheckForNewAutoExplorationCommands(fg);
                                            }

                                            if (fg.UnitData.ShipAttachmentPoints != null)
                                            {
                                                fg.MovePlayerUnitModules();
                                                fg.CheckForModuleRebuild();
                                            }
                                            // Transport unloading runs at most once per game
                                            // second per unit. With supply the whole cargo unloads
                                            // at once; without supply only
                                            // TransportUnloadsPerGameSecond units do, and
                                            // Unloading clears once the transport is empty.
                                            if (fg.Unloading && fg.LastTransportUnloadGameSecond < Instance.GameSecond &&
                                                fg.IsPlayerUnit && fg.UnitData.TransportUnloadsPerGameSecond != 0)
                                            {
                                                if (fg.CurrentRollup == null || fg.CurrentRollup.HasSupply)
                                                {
                                                    fg.ProgressGradualTransportUnloading(fg.TransportObjects.Count);
                                                }
                                                else
                                                {
                                                    fg.ProgressGradualTransportUnloading(fg.UnitData.TransportUnloadsPerGameSecond);
                                                }
                                                fg.LastTransportUnloadGameSecond = Instance.GameSecond;
                                                if (fg.TransportObjects.Count == 0)
                                                {
                                                    fg.Unloading = false;
                                                }
                                            }

                                            // Protection searches use per-player rounds. Each unit
                                            // searches once per round value and the player allows
                                            // up to 25 per cycle. Example: 30 units need a search,
                                            // 25 run and reach the cap so the round does not
                                            // advance; next cycle the 5 still behind run and,
                                            // being under the cap, the round advances. The retry
                                            // flag bypasses both checks.
                                            if (fg.LastProtectionsTargetSearchCycle < fg.Player.ProtectionsTargetSearchCycle
                                                || fg.NeedsToRetryProtectionsRegardlessOfPerformanceImpact)
                                            {
                                                if (fg.Player.ProtectionsCurrentTargetSearchCount <
                                                    fg.Player.ProtectionsMaxTargetSearchCount
                                                    || fg.NeedsToRetryProtectionsRegardlessOfPerformanceImpact)
                                                {
                                                    fg.TryProtections();

                                                    fg.Player.ProtectionsCurrentTargetSearchCount++;
                                                    fg.LastProtectionsTargetSearchCycle =
                                                        fg.Player.ProtectionsTargetSearchCycle;
                                                    fg.NeedsToRetryProtectionsRegardlessOfPerformanceImpact = false;
                                                }
                                            }

                                            if (fg.IsBuyQueueEnabled && fg.HasSupply && !fg.IsSelfBuilding
                                                && fg.ParalysisCount <= 0 && fg.FadeInAmount >= 255)
                                            {
                                                if (fg.UnitData.DoesTryOtherFind)
                                                {
                                                    if (fg.LastOtherTargetSearchCycle < fg.Player.OtherTargetSearchCycle)
                                                    {
                                                        if (fg.Player.OtherCurrentTargetSearchCount <
                                                            fg.Player.OtherMaxTargetSearchCount)
                                                        {
                                                            // The other-target counter only counts searches that
                                                            // return true, but the unit's round is marked either
                                                            // way, so a failed search does not repeat until the
                                                            // next round.
                                                            if (fg.TryFindOtherTargets())
                                                            {
                                                                fg.Player.OtherCurrentTargetSearchCount++;
                                                            }
                                                            fg.LastOtherTargetSearchCycle = fg.Player.OtherTargetSearchCycle;
                                                        }
                                                    }
                                                }
                                                if (fg.UnitData.DoesTryTractorBeams)
                                                {
                                                    // Tractor searches only run when the rollup has
                                                    // enemy mobile units.
                                                    if (fg.CurrentRollup.EnemyMobile.Count > 0)
                                                    {
                                                        if (fg.LastTractorTargetSearchCycle <
                                                            fg.Player.TractorTargetSearchCycle)
                                                        {
                                                            if (fg.Player.TractorCurrentTargetSearchCount <
                                                                fg.Player.TractorMaxTargetSearchCount)
                                                            {
                                                                fg.TryTractorBeams();
                                                                fg.Player.TractorCurrentTargetSearchCount++;
                                                                fg.LastTractorTargetSearchCycle =
                                                                    fg.Player.TractorTargetSearchCycle;
                                                            }
                                                        }
                                                    }
                                                }

                                                // Only units with attack power refresh targets,
                                                // attack and chase.
                                                if (fg.UnitData.AttackPower > 0)
                                                {
                                                    fg.CheckForTargetListUpdate();
                                                    fg.TryAttack();
                                                    fg.ChaseObjectToKill(-1);
                                                }
                                            }
                                        }
                                    }

                                    // Units flagged during this cycle's processing join the
                                    // removal list straight away.
                                    if (fg.ToBeRemoved || fg.ToBeRegeneratedOnAnotherPlanet)
                                    {
                                        removingFG.Add(fg);
                                    }

                                    // In FindShips mode each planet counts matching local units,
                                    // by ship type or by object type depending on
                                    // IsFindByShipShipType; units carried in transports go into
                                    // TransportFindCount.
                                    if (inputMode == InputMode.FindShips)
                                    {
                                        if (IsFindByShipShipType)
                                        {
                                            if (FindShipShipType != ShipType.None)
                                            {
                                                if (fg.PlayerNumber == LocalPlayerNumber)
                                                {
                                                    if (fg.UnitData.ShipType == FindShipShipType)
                                                    {
                                                        p.FindCount++;
                                                    }
                                                }
                                            }
                                        }
                                        else if (FindShipType != null)
                                        {
                                            if (fg.PlayerNumber == LocalPlayerNumber)
                                            {
                                                if (fg.Type == FindShipType.Type)
                                                {
                                                    p.FindCount++;
                                                }
                                            }
                                        }
                                        if (fg.TransportObjects != null && fg.TransportObjects.Count > 0)
                                        {
                                            foreach (ForegroundObject tunit in fg.TransportObjects)
                                            {
                                                if (IsFindByShipShipType)
                                                {
                                                    if (FindShipShipType != ShipType.None)
                                                    {
                                                        if (tunit.PlayerNumber == LocalPlayerNumber)
                                                        {
                                                            if (tunit.UnitData.ShipType == FindShipShipType)
                                                            {
                                                                p.TransportFindCount++;
                                                            }
                                                        }
                                                    }
                                                }
                                                else if (FindShipType != null)
                                                {
                                                    if (tunit.PlayerNumber == LocalPlayerNumber)
                                                    {
                                                        if (tunit.Type == FindShipType.Type)
                                                        {
                                                            p.TransportFindCount++;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    // AI sync is host-only, spends one unit of the cycle's budget
                                    // per sync, and skips units already sent during the current
                                    // sync cycle.
                                    if (fg.IsAIRefreshNeeded && IsGameHost && permittedSyncs > 0 && fg.LastAISyncCycle < CurrentAISyncCycle)
                                    {
                                        AIUnit.SendStateToAI(fg);
                                        permittedSyncs--;
                                        fg.LastAISyncCycle = CurrentAISyncCycle;
                                    }
                                    
                                }
                            }
                            PerformanceThrottling.CurrentFGObjectIndex = -1;
                            // Stored units share the remaining budget; the loop stops as soon as
                            // it reaches zero.
                            if (p.FgColdStorageUnits.Count > 0 && IsGameHost && permittedSyncs > 0)
                            {
                                foreach (ForegroundObject fg in p.FgColdStorageUnits)
                                {
                                    if (fg.IsAIRefreshNeeded)
                                    {
                                        AIUnit.SendStateToAI(fg);
                                        permittedSyncs--;
                                        fg.LastAISyncCycle = CurrentAISyncCycle;
                                    }
                                    if (permittedSyncs <= 0)
                                    {
                                        break;
                                    }
                                }
                            }

                            // Flares lose one turn on each turn's first cycle and are removed once
                            // below zero, e.g. a flare with 0 turns left goes to -1 and is
                            // dropped; j-- keeps the next flare from being skipped.
                            if (ProcessCycle == 1)
                            {
                                for (int j = 0; j < p.Flares.Count; j++)
                                {
                                    Flare f = p.Flares[j];
                                    f.TurnsRemaining--;
                                    if (f.TurnsRemaining < 0)
                                    {
                                        p.Flares.RemoveAt(j);
                                        j--;
                                    }
                                }
                            }
                            // Other moving objects and resources are moved only on full-run turns,
                            // and any flagged for removal join the removal list.
                            List<ForegroundObject> otherMoving = p.FgOtherMoving;
                            NumberOtherMovingObjects += otherMoving.Count;

                            if (DoFullRunOnCurrentTurn)
                            {
                                for (int j = 0; j < otherMoving.Count; j++)
                                {
                                    ForegroundObject fg = otherMoving[j];
                                    fg.MoveOther(false);

                                    if (fg.Animator != null && !fg.Animator.IsTypeBasedAnimator && !IsUILess)
                                    {
                                        fg.Animator.SetAnimation();
                                    }

                                    if (fg.ToBeRemoved)
                                    {
                                        removingFG.Add(fg);
                                    }
                                }
                            }

                            List<ForegroundObject> resources = p.FgResources;

                            if (DoFullRunOnCurrentTurn)
                            {
                                for (int j = 0; j < resources.Count; j++)
                                {
                                    ForegroundObject fg = resources[j];
                                    fg.MoveOther(false);

                                    if (fg.ToBeRemoved)
                                    {
                                        removingFG.Add(fg);
                                    }
                                }
                            }
                        }
                        PerformanceThrottling.CurrentPlanetIndex = -1;

                        // Players with no ships keep their search rounds and energy unchanged.
                        foreach (Player p in players)
                        {
                            if (p.AllShips.Count > 0)
                            {
                                // A round advances only when the player stayed under its cap this
                                // cycle, meaning every waiting unit had its chance; otherwise the
                                // round stays put so the remaining units search next cycle.
                                if (p.ProtectionsCurrentTargetSearchCount < p.ProtectionsMaxTargetSearchCount)
                                {
                                    p.ProtectionsTargetSearchCycle++;
                                }
                                if (p.OtherCurrentTargetSearchCount < p.OtherMaxTargetSearchCount)
                                {
                                    p.OtherTargetSearchCycle++;
                                }
                                if (p.TractorCurrentTargetSearchCount < p.TractorMaxTargetSearchCount)
                                {
                                    p.TractorTargetSearchCycle++;
                                }
                                // On the first cycle of a turn the negative energy gathered during
                                // the previous turn becomes current and net energy is recomputed
                                // from it.
                                if (ProcessCycle == 1)
                                {
                                    p.NegativeEnergy = p.NextNegativeEnergy;
                                    p.NextNegativeEnergy = 0;
                                    p.NextEnergyCycle++;

                                    // TestMode sets a fixed net energy instead of the computed
                                    // value.
                                    if (TestMode)
                                    {
                                        p.NetEnergy = 33287;
                                    }
                                    else
                                    {
                                        p.NetEnergy = p.PositiveEnergy - p.NegativeEnergy;
                                    }
                                }

                            }

                        }
                        // The sync cycle only advances while budget is left; when the budget ran
                        // out, units not yet sent keep LastAISyncCycle below the current value and
                        // are sent on later cycles.
                        if (permittedSyncs > 0 && IsGameHost)
                        {
                            CurrentAISyncCycle++;
                        }

                        foreach (ForegroundObject fg in removingFG)
                        {
                            // Units marked for regeneration move to the planet of a randomly
                            // chosen idle command ship of their owner, placed at that planet's
                            // command station when it has one; the pick uses GameRandom, so
                            // machines with the same turn data choose the same ship.
                            if (fg.ToBeRegeneratedOnAnotherPlanet && fg.Player != null &&
                                fg.Player.CommandShipsIdle.Count > 0)
                            {
                                fg.ToBeRegeneratedOnAnotherPlanet = false;
                                Planet choose =
                                    fg.Player.CommandShipsIdle[Instance.GameRandom.Next(0, fg.Player.CommandShipsIdle.Count)]
                                        .CurrentPlanet;
                                if (choose != null)
                                {
                                    fg.SetCurrentPlanet(choose, true, true);
                                    if (choose.OrbitalCommandStation != null)
                                    {
                                        fg.LocationCenter = choose.OrbitalCommandStation.LocationCenter;
                                    }
                                }
                                else
                                {
                                    // With no planet to move to, the unit is flagged for removal
                                    // instead; later cycles' scans will queue it for removal.
                                    fg.ToBeRemoved = true;
                                }
                            }
                            else
                            {
                                // Shots apply their hit before they are removed.
                                if (fg.IsShot)
                                {
                                    fg.DoShotHit();
                                }
                                RemoveFgObject(fg, true);
                            }
                        }

                        removingFG.Clear();

                        // Cycle timing is skipped during export. A new maximum is kept with its
                        // cycle and time; if no new maximum occurs for 10 seconds, the maxima
                        // reset to 0.
                        if (!IsExportingUnitRelativeChart)
                        {
                            swProcessing.Stop();
                            LastProcessCycleMS = (int)swProcessing.ElapsedMilliseconds;
                            TotalTurnProcessCycleMS += LastProcessCycleMS;
                            if (LastProcessCycleMS > MaxProcessCycleMS)
                            {
                                MaxProcessCycleMS = LastProcessCycleMS;
                                MaxProcessCycleCycle = ProcessCycle;
                                MaxProcessCycleTime = DateTime.Now;
                            }
                            else if ((DateTime.Now - MaxProcessCycleTime).TotalSeconds > 10)
                            {
                                MaxProcessCycleMS = 0;
                                MaxCommandMS = 0;
                            }

                            // A completed cycle means the client is not waiting on turn data.
                            WaitingOnNextTurn = false;
                        }
                    }
                    else
                    {
                        // LastTurnEnd is only set on the first waiting call, so it marks when
                        // waiting began, which the 3-second ping check uses.
                        if (!WaitingOnNextTurn)
                        {
                            WaitingOnNextTurn = true;
                            LastTurnEnd = DateTime.Now;
                        }
                    }

                    // During export no server exists, so the next turn is generated locally
                    // whenever the queue is empty.
                    if (IsExportingUnitRelativeChart)
                    {
                        if (NextTurns.Count == 0)
                        {
                            int gameSpeed = this.unitTypesForExportTimer;
                            int turn = Turn + 1;
                            if (NextServerGameSecond < GameSecond)
                            {
                                NextServerGameSecond = GameSecond;
                            }
                            // Pipe-separated turn data: next turn number, game second, the export
                            // timer value, an empty command field, whether the game is running or
                            // TBS-friendly pause is off, cycles per turn (4 plus added network
                            // cycles), game speed and added network cycles.
                            NextTurns.Add(new NextTurnData(turn + "|" + NextServerGameSecond + "|" + gameSpeed + "||" + (this.RunStatus == RunStatus.Running || !this.GameSettings.UseTBSFriendlyPause) + "|" + (4 + AddedNetworkCycles) + "|" + GameSpeed + "|" + AddedNetworkCycles));
                            WaitingOnNextTurn = false;
                        }
                    }
                    else
                    {
                        Player p = players[LocalPlayerNumber];
                        // The host offers the next turn only after it has started the current one
                        // itself, nothing is queued and no pause is pending.
                        if (IsGameHost && p.LastStartedTurn == ProcessingTurn && NextTurns.Count == 0 && !IsPausing)
                        {
                            if (GameSettings.UseTBSFriendlyPause || RunStatus == RunStatus.Running)
                            {
                                // With trial mode in effect, turns stop after three hours of game
                                // time (10800 game seconds) unless a tutorial is running.
                                if (!IsTrialModeEffective || GameSecond < 3 * 60 * 60 || CurrentTutorial != null)
                                {
                                    bool allReceivedCycle = true;
                                    p.IsConnected = true;
                                    if (IsExportingUnitRelativeChart)
                                    {
                                        if (p.LastStartedTurn != ProcessingTurn || !p.IsLastStartedTurnSet)
                                        {
                                            allReceivedCycle = false;
                                        }
                                    }
                                    else
                                    {
                                        // Every human player must have started the same turn as
                                        // the host, have that value set, and match Turn; anyone
                                        // behind is flagged as being waited on. Non-human players
                                        // are never waited on.
                                        foreach (Player pd in players)
                                        {
                                            if ((pd.LastStartedTurn != p.LastStartedTurn || !pd.IsLastStartedTurnSet || pd.LastStartedTurn != Turn)
                                                && pd.Type == PlayerType.Player)
                                            {
                                                allReceivedCycle = false;
                                                pd.IsBeingWaitedOn = true;
                                            }
                                            else
                                            {
                                                pd.IsBeingWaitedOn = false;
                                            }
                                        }
                                    }

                                    if (allReceivedCycle)
                                    {
                                        if (!IsExportingUnitRelativeChart)
                                        {
                                            // Score strings are frozen for all players before
                                            // comparing. A human whose string differs from the
                                            // local one on the same started turn is marked
                                            // desynced, and the flag is only ever set here, never
                                            // cleared.
                                            foreach (Player pd in players)
                                            {
                                                pd.LastFullScoreString = pd.LastScoreString;
                                            }
                                            string localScoreString = players[LocalPlayerNumber].LastFullScoreString;

                                            foreach (Player pd in players)
                                            {
                                                if (pd.Type != PlayerType.Player)
                                                {
                                                    pd.IsConnected = true;
                                                }
                                                else
                                                {
                                                    if (!pd.HasDesync)
                                                    {
                                                        pd.HasDesync = pd.LastFullScoreString != localScoreString
                                                                       && pd.LastStartedTurn ==
                                                                          p.LastStartedTurn;
                                                    }
                                                }
                                            }
                                        }

                                        // originalTurn carries Configuration.RandomSeedBase, which
                                        // is sent as the third field of the turn timer.
                                        int originalTurn = Configuration.RandomSeedBase;
                                        int turn = Turn + 1;
                                        bool desync = false;
                                        // A single desynced player stops the host from issuing any
                                        // further turns.
                                        foreach (Player pd in players)
                                        {
                                            if (pd.HasDesync)
                                            {
                                                desync = true;
                                            }
                                        }

                                        // The AI loop is only made sure to be running when the
                                        // game clock is about to advance.
                                        if (NextServerGameSecond > GameSecond && !desync)
                                        {
                                            if (IsExportingUnitRelativeChart)
                                            {
                                                if (AILoop.Instance.IsAIRunning)
                                                {
                                                    AILoop.Instance.IsAIRunning = false;
                                                }
                                            }
                                            else
                                            {
                                                AILoop.Instance.EnsureAIRunning();
                                            }
                                        }

                                        if (!desync)
                                        {
                                            string serverCommandsString = "";
                                            // Pending server commands are serialized one per line,
                                            // released, and sent as one GZip-compressed string;
                                            // with none pending the field is empty.
                                            if (ServerCommands.Count > 0)
                                            {
                                                StringBuilder sb2 = new StringBuilder();
                                                while (ServerCommands.Count > 0)
                                                {
                                                    GameCommand com = ServerCommands[0];
                                                    sb2.Append(com.CreateStateString() + "\n");
                                                    ServerCommands.RemoveAt(0);
                                                    GameCommand.Release(com);
                                                }
                                                serverCommandsString = Compressor.CompressStringGZip(sb2.ToString());
                                            }

                                            // The game second sent out never goes backwards.
                                            if (NextServerGameSecond < GameSecond)
                                            {
                                                NextServerGameSecond = GameSecond;
                                            }
                                            // A speed offset applies to this turn only and is
                                            // clamped to 1..11, e.g. speed 10 with offset +3 sends
                                            // 11; the offset is then cleared.
                                            int effectiveGameSpeed = GameSpeed;
                                            if (ServerNextGameSpeedOffset != 0)
                                            {
                                                effectiveGameSpeed += ServerNextGameSpeedOffset;
                                                if (effectiveGameSpeed < 1)
                                                {
                                                    effectiveGameSpeed = 1;
                                                }
                                                if (effectiveGameSpeed > 11)
                                                {
                                                    effectiveGameSpeed = 11;
                                                }
                                                ServerNextGameSpeedOffset = 0;
                                            }
                                            // The turn timer sent to every player has eight
                                            // pipe-separated fields: next turn, game second, seed
                                            // base, compressed commands, run flag, cycles per
                                            // turn, speed and added network cycles.
                                            NetworkServerWrapper.Instance.SendGlobalMessage(true, NetworkMessageType.C_TurnTimer, (turn) + "|" + (NextServerGameSecond) + "|" + (originalTurn) + "|" + serverCommandsString + "|" + (this.RunStatus == RunStatus.Running || !this.GameSettings.UseTBSFriendlyPause) + "|" + (4 + AddedNetworkCycles) + "|" + (effectiveGameSpeed) + "|" + (AddedNetworkCycles));

                                            // Score statistics cover only human players. The max
                                            // search starts at 0, so player 0 stays the maximum
                                            // holder when every score is 0; the min search starts
                                            // at a billion.
                                            int totalScore = 0;
                                            int playerCount = 0;
                                            int maxScore = 0;
                                            int maxScorePlayerNumber = 0;
                                            int minScore = 1000000000;
                                            int minScorePlayerNumber = 0;
                                            foreach (Player pd in players)
                                            {
                                                if (pd.Type == PlayerType.Player)
                                                {
                                                    totalScore += pd.Score;
                                                    playerCount++;

                                                    if (pd.Score > maxScore)
                                                    {
                                                        maxScore = pd.Score;
                                                        maxScorePlayerNumber = pd.Number;
                                                    }
                                                    if (pd.Score < minScore)
                                                    {
                                                        minScore = pd.Score;
                                                        minScorePlayerNumber = pd.Number;
                                                    }
                                                }
                                            }
                                            // FalsePlayerCount, when positive, replaces the real
                                            // count of human players reported to the AI.
                                            if (FalsePlayerCount > 0)
                                            {
                                                playerCount = FalsePlayerCount;
                                            }
                                            // While paused no AI turn is queued and no due waves
                                            // are sent, though the turn timer still goes out.
                                            if (Instance.RunStatus != RunStatus.Paused)
                                            {
                                                AILoop.Instance.QueueAICommand(
                                                    AICommand.Create(
                                                        "AITurn",
                                                        GameSecond + "|" + LastAICommand + "|" + totalScore + "|" + playerCount + "|" +
                                                        minScorePlayerNumber + "|" + maxScorePlayerNumber + "|" + maxScore,
                                                        turn));
                                                foreach (Player pd in players)
                                                {
                                                    pd.SendDueWaves();
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // Queued AI commands are flushed on every in-game call, even when no cycle ran.
                AILoop.Instance.SendAllQueuedAICommands(false);
            }
            else
            {
                // Outside a running game the start screen scrolls and the click-planets label
                // switches between yellow and white every half second of the wall clock.
                if (Windows.StartGame.Instance.Visible)
                {
                    Windows.StartGame.Instance.DoScroll();
                }
                if (DateTime.Now.Millisecond > 500)
                {
                    Windows.Lobby.Instance.lblClickPlanets.ForeColor = Color.Yellow;
                }
                else
                {
                    Windows.Lobby.Instance.lblClickPlanets.ForeColor = Color.White;
                }
            }
            #region Render scene
            if (DoRendering && !IsUILess)
            {
                // Frame skipping: with FrameSkip 2, two calls are skipped and the third draws, so
                // one call in three renders.
                if (CurrentFramesSkipped < FrameSkip)
                {
                    CurrentFramesSkipped++;
                }
                else
                {
                    CurrentFramesSkipped = 0;
                    Stopwatch sw = new Stopwatch();
                    sw.Start();
                    DrawDirect3D();
                    sw.Stop();
                    sw.Stop();
                    LastRenderMS = (int)sw.ElapsedMilliseconds;
                    TotalTurnRenderMS += LastRenderMS;
                    // A new render maximum is kept with its time; if none occurs for 10 seconds,
                    // the render and turn maxima reset to 0.
                    if (LastRenderMS > MaxRenderMS)
                    {
                        MaxRenderMS = LastRenderMS;
                        MaxRenderTime = DateTime.Now;
                    }
                    else if ((DateTime.Now - MaxRenderTime).TotalSeconds > 10)
                    {
                        MaxRenderMS = 0;
                        MaxTurnFullMS = 0;
                        MaxTurnPartMS = 0;
                    }
                }
                // The lobby is drawn on top of the scene whenever it is visible, even on skipped
                // frames.
                if (Windows.Lobby.Instance != null)
                {
                    if (Windows.Lobby.Instance.Visible)
                    {
                        DrawDirect3DLobby();
                    }
                }
            }
            #endregion
            // Once caught up with the turn data, the partial turn stopwatch stops, and a pending
            // pause takes effect when no turns are queued or the current turn is not a full run.
            if (ProcessingTurn >= Turn)
            {
                if (turnSWPart.IsRunning)
                {
                    turnSWPart.Stop();
                }
                if (IsPausing)
                {
                    if (NextTurns.Count == 0 || !DoFullRunOnCurrentTurn)
                    {
                        IsPausing = false;
                        SetRunStatus(RunStatus.Paused, false);
                    }
                }
            }
            // Both turn stopwatches stop when the game is neither running nor paused with a
            // full-run turn, when waiting on the next turn, or when disconnected; export leaves
            // them untouched.
            if ((RunStatus != RunStatus.Running && (RunStatus != RunStatus.Paused
                || !DoFullRunOnCurrentTurn)) || WaitingOnNextTurn || DisconnectedFromServer)
            {
                if (!IsExportingUnitRelativeChart)
                {
                    turnSWPart.Stop();
                    turnSWFull.Stop();
                }
            }
        }
    }
}
