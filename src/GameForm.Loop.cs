/*
 * Runs the game's main loop and, as a special mode, a headless unit-versus-unit battle export.
 * gameLoop picks one of three paths each pass: in export mode it runs cycles unrendered and closes
 * the form once CheckExportUnitRelative reports the last match done; at speed 1 or when not
 * running it runs one cycle; otherwise it runs a GameSpeed-sized batch and sleeps out the rest of
 * 50 ms. StartExportUnitRelativeChart must run first, building the match list and resetting the
 * shared index, timer and flags. CheckExportUnitRelative then advances one match at a time, and
 * WriteUnitRelativeExport ranks and writes the results after the last match. The remaining members
 * set run status, game-over state, journal entries, object numbers, latency counters and window
 * visibility.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace AIWar
{
    public partial class GameForm : Form
    {
        /// <summary>
        /// Each side of an export match starts this far from the planet's centre on the X axis, so
        /// the attacker spawns at -5000 and the defender at +5000, 10000 apart.
        /// </summary>
        private const int RELATIVE_EXPORT_START_DISTANCE = 5000;
        /// <summary>
        /// GameSecond when the current export match began; unitTypesForExportTimer is measured from
        /// it.
        /// </summary>
        private int unitRelativeExportStartGameSecond;

        public int GameSecondDisplay
        {
            get
            {
                return GameSecond;
            }
        }

        /// <summary>
        /// One pass of the main loop (GameForm_Load). At game speed 1 one cycle, paced by the caller to 50 ms; at higher speeds
        /// GameSpeed cycles per 50 ms, paced here; the runsim export runs cycles unrendered as fast as it can and closes when done.
        /// </summary>
        private void gameLoop()
        {
            try
            {
                if (IsExportingUnitRelativeChart)
                {
                    if (UnitRelativeHasFinished)
                    {
                        SetCurrentPlanet(null, false);
                        IsApplicationExiting = true;
                        Close();
                        return;
                    }
                    RunNextCycle(false, false);
                }
                else if (GameSpeed <= 1 || RunStatus != RunStatus.Running)
                {
                    RunNextCycle(true, true);
                }
                else
                {
                    // Times the whole batch so the pass takes about 50 ms in total regardless of
                    // how many cycles it runs.
                    Stopwatch sw = Stopwatch.StartNew();
                    // Stops partway through the batch if the form was disposed by one of its own
                    // cycles.
                    for (int i = 0; i < GameSpeed && !IsDisposed; i++)
                    {
                        // The first argument is true only on the batch's last cycle and the second
                        // only on its first, so speed 4 passes (false,true), (false,false),
                        // (false,false), (true,false).
                        RunNextCycle(i == GameSpeed - 1, i == 0);
                    }
                    // For example, if 4 cycles take 30 ms the loop sleeps 20 ms; if they take 70
                    // ms the value is negative and no sleep happens, so heavy batches simply run
                    // slow.
                    int waitTime = 50 - (int)sw.ElapsedMilliseconds;
                    if (waitTime > 0)
                    {
                        Thread.Sleep(waitTime);
                    }
                }
            }
            catch (Exception e)
            {
                // The exception does not leave gameLoop: it is shown in DebugText and appended,
                // with the current time and a separator, to GameLoopErrors.txt in the local
                // application data folder.
                DebugText = "ERROR! " + e.ToString();
                File.AppendAllText(Path.Combine(Configuration.GetLocalApplicationDataFolder(), "GameLoopErrors.txt"), DateTime.Now + Environment.NewLine + "-----------------------------------" + e.ToString() + Environment.NewLine);
            }
        }

        public void SetRunStatus(RunStatus NewStatus)
        {
            SetRunStatus(NewStatus, false);
        }

        /// <summary>
        /// GameStart is the title screen and menus (ShowWindows: show the start menu); Running and Paused are in game.
        /// </summary>
        public void SetRunStatus(RunStatus NewStatus, bool ShowWindows)
        {
            // IsPausing is cleared on every status except Paused, so it can stay set only while
            // paused.
            RunStatus = NewStatus;
            if (NewStatus != RunStatus.Paused)
            {
                IsPausing = false;
            }
            // The start menu appears only for GameStart when the caller asks for windows and the
            // form has a UI; every other window is hidden first.
            if (NewStatus == RunStatus.GameStart && ShowWindows && !IsUILess)
            {
                HideAllWindows();
                Windows.StartGame.Instance.Show();
            }
        }

        public void SetIsGameOver(bool GameOver)
        {
            // The previous value is kept so end-game work runs only on a false-to-true change; a
            // second true call does nothing more.
            bool wasGameOver = IsGameOver;
            IsGameOver = GameOver;
            // Reset on every call, whether the game is ending or resuming.
            HasGameOverMusicFinished = false;
            // Tutorials and the runsim export do not award end-game achievements or write an
            // epilogue.
            if (GameOver && !wasGameOver && CurrentTutorial == null && !IsExportingUnitRelativeChart)
            {
                Achievement.CheckAllEndGameCompletion();
                AddJournalEntry(JournalEntryType.EPILOGUE);
            }
        }

        /// <summary>
        /// A page of the journal, made on every machine at the same moment of the game (the simulation is lock-step, and a new game
        /// begins on every machine): kept in JournalEntries, which the saves and syncs carry, and shown in the journal panel.
        /// Its title and text are Type_Title and Type_Text of journal.xml.
        /// </summary>
        public void AddJournalEntry(JournalEntryType Type)
        {
            // Lookup keys join the enum name with a suffix, so JournalEntryType.EPILOGUE reads
            // EPILOGUE_Title and EPILOGUE_Text.
            JournalEntry entry = new JournalEntry(Type, GameSecond, Language.CurrentJournalStrings.GetValue(Type + "_Title"),
                Language.CurrentJournalStrings.GetValue(Type + "_Text"));
            JournalEntries.Add(entry);
            // The panel is cleared before showing so only the new entry is displayed.
            JournalDisplay.Instance.Clear();
            JournalDisplay.Instance.ShowJournal(entry);
        }

        /// <summary>
        /// The next FG object number not in use (1 and up); the host gives these to the commands that create units
        /// (ServerReceivingData), so every machine creates them under the same number.
        /// </summary>
        public int GetNextFGObjectNumber()
        {
            do
            {
                // Wraps to 1 once the counter reaches 2000000000, so the value never overflows
                // int; the loop then skips any number still held in globalFgObjectsInternal.
                GlobalLastFGObjectNumber = GlobalLastFGObjectNumber >= 2000000000 ? 1 : GlobalLastFGObjectNumber + 1;
            }
            while (globalFgObjectsInternal.ContainsKey(GlobalLastFGObjectNumber));
            return GlobalLastFGObjectNumber;
        }

        /// <summary>
        /// Drops the added network cycles and the missing-turn counts, after a resync or at the start of a tutorial.
        /// </summary>
        public void ResetLatency()
        {
            AddedNetworkCycles = 0;
            missingTurnCount = 0;
            maxMissingTurnCount = 0;
        }

        /// <summary>
        /// Connects the client to the host at GameSettings.LastManualServerIP (the reconnect prompt, the join window).
        /// </summary>
        public void TryConnection(object sender, EventArgs e)
        {
            // The host never connects to itself.
            if (IsGameHost)
            {
                return;
            }
            // Clears any pending yes/no prompt and the disconnected flag before starting the
            // client.
            YesNoText = "";
            YesNoCallback = null;
            DisconnectedFromServer = false;
            NetworkClientWrapper.Instance.StartClient(GameSettings.LastManualServerIP);
        }

        public void HideAllWindows()
        {
            // Every top-level menu and modeless window in one list, so adding a window here makes
            // it close with the others.
            UserControl[] windows = new UserControl[] { Windows.StartGame.Instance, Windows.Lobby.Instance, Windows.LoadGame.Instance,
                Windows.FindLANGames.Instance, Windows.InGameMenu.Instance, Windows.Settings.Instance, Windows.LicenseKey.Instance,
                Windows.Updates.Instance, Windows.EditPlanetNotes.Instance, Windows.GameEditPlayers.Instance, Windows.SendInGameMessage.Instance,
                Windows.GameLoading.Instance, Windows.ModelessMessage.Instance, Windows.ModelessConfirm.Instance, Windows.ModelessConfirmLarge.Instance };
            foreach (UserControl window in windows)
            {
                // An entry may be null when its window instance has not been created yet.
                if (window != null)
                {
                    window.Hide();
                }
            }
        }

        #region Unit relative-strength export (runsim)
        /// <summary>
        /// Sets up the runsim export: two players on one planet, and the matches of every attacking unit type against every
        /// other (SameLevelOnly: only types of the same relative level). With a coreN argument this process takes every
        /// Nth match and writes its own file.
        /// </summary>
        public void StartExportUnitRelativeChart(bool SameLevelOnly)
        {
            RelativeStrengthsSameLevel = SameLevelOnly;
            // Starts from an emptied game; the export then uses only the first two players and a
            // single planet.
            ClearEntireGame(false, true);
            IsGameHost = true;
            LocalPlayerNumber = 0;
            relativeExportPlayers = new Player[] { players[0], players[1] };
            for (int i = 0; i < relativeExportPlayers.Length; i++)
            {
                relativeExportPlayers[i].Type = PlayerType.Player;
                // The two players are placed on different teams, one on the human team and one on
                // the AI team.
                relativeExportPlayers[i].Team = i == 0 ? Player.HUMAN_TEAM : Player.AI_TEAM;
                relativeExportPlayers[i].ResetUnitTypes();
            }
            AddPlanet(0, 0, 0, PlanetType.Neptune, 1);
            SetCurrentPlanet(planets[0], false);

            bool isSplit = false;
            // Any command-line argument beginning with "core" switches this process to split mode.
            foreach (string arg in Environment.GetCommandLineArgs())
            {
                if (arg.StartsWith("core"))
                {
                    isSplit = true;
                }
            }
            // Taking the larger of the processor count and UnitTypesCoreIndex + 1 keeps the core
            // index below the core count, so this process always owns some residue of the match
            // numbers.
            UnitTypesNumberOfCores = isSplit ? Math.Max(Environment.ProcessorCount, UnitTypesCoreIndex + 1) : 1;
            // A split run writes UnitRelativeStrengthsCore<index>.xml; an unsplit run writes
            // UnitRelativeStrengths.xml.
            UnitTypesCoreFilename = Path.Combine(Configuration.GetLocalApplicationDataFolder(), "UnitRelativeStrengths" + (isSplit ? "Core" + UnitTypesCoreIndex : "") + ".xml");

            List<ForegroundUnitType> types = new List<ForegroundUnitType>();
            foreach (ForegroundUnitType type in DatabaseContent.UnitTypes.Values)
            {
                // Only types that can attack, have a ship level and are not marked as omitted take
                // part.
                if (!type.IsOmittedFromAttackStrengthExport && type.AttackPower > 0 && type.ShipLevel > 0)
                {
                    types.Add(type);
                }
            }
            // Sorting by Type gives every process the same match order for the same unit types, so
            // the modulo split below hands each match to exactly one core.
            types.Sort(delegate(ForegroundUnitType type1, ForegroundUnitType type2) { return type1.Type.CompareTo(type2.Type); });
            UnitTypesToExport.Clear();
            UnitRelativeStrengthResults.Clear();
            int matchNumber = 0;
            // Every ordered pair is a match, including a type against itself, and A-versus-B is
            // separate from B-versus-A.
            foreach (ForegroundUnitType attacker in types)
            {
                foreach (ForegroundUnitType defender in types)
                {
                    if (RelativeStrengthsSameLevel && attacker.RelativeShipLevel != defender.RelativeShipLevel)
                    {
                        continue;
                    }
                    // With 4 cores and core index 1, this process keeps matches 1, 5, 9 and so on;
                    // matchNumber counts skipped same-level pairs too, so all processes number
                    // matches alike.
                    if (matchNumber % UnitTypesNumberOfCores == UnitTypesCoreIndex % UnitTypesNumberOfCores)
                    {
                        UnitTypesToExport.Add(new ForegroundUnitType[] { attacker, defender });
                    }
                    matchNumber++;
                }
            }
            UnitTypesForExportCount = UnitTypesToExport.Count;
            UnitTypesExportedCount = 0;
            // Starting at -1 lets the first CheckExportUnitRelative call step to match 0 and spawn
            // it.
            unitTypesForExportIndex = -1;
            unitTypesForExportTimer = 0;
            isUnitRelativeExportActive = false;
            UnitRelativeHasFinished = false;
            // A fixed seed makes each export run produce the same random sequence.
            GameRandom = new MersenneTwister(0);
            ProcessingTurn = Turn;
            SetRunStatus(RunStatus.Running, false);
        }

        /// <summary>
        /// Called every cycle while exporting: ends the running match when one side is gone or MAX_RELATIVE_TIME game seconds
        /// have passed (recording how the attacker fared), then starts the next; after the last one writes the file.
        /// </summary>
        public void CheckExportUnitRelative()
        {
            // Guards against re-entry while a check is in progress, and does nothing after the
            // file has been written.
            if (isCheckingUnitRelativeExport || UnitRelativeHasFinished)
            {
                return;
            }
            isCheckingUnitRelativeExport = true;
            try
            {
                if (isUnitRelativeExportActive)
                {
                    // Seconds since this match's ships were added.
                    unitTypesForExportTimer = GameSecond - unitRelativeExportStartGameSecond;
                    long attackerHealth = 0;
                    int defendersLeft = 0;
                    // Only ships with health left and not already marked for removal count, for
                    // both the attacker's total health and the defenders' count.
                    foreach (ForegroundObject fg in relativeExportPlayers[0].AllShips)
                    {
                        if (fg.Health > 0 && !fg.ToBeRemoved)
                        {
                            attackerHealth += fg.Health;
                        }
                    }
                    foreach (ForegroundObject fg in relativeExportPlayers[1].AllShips)
                    {
                        if (fg.Health > 0 && !fg.ToBeRemoved)
                        {
                            defendersLeft++;
                        }
                    }
                    // The match goes on unless the attacker is wiped out, every defender is gone,
                    // or MAX_RELATIVE_TIME is reached.
                    if (attackerHealth > 0 && defendersLeft > 0 && unitTypesForExportTimer < MAX_RELATIVE_TIME)
                    {
                        return;
                    }
                    ForegroundUnitType attacker = UnitTypesToExport[unitTypesForExportIndex][0];
                    ForegroundUnitType defender = UnitTypesToExport[unitTypesForExportIndex][1];
                    UnitRelativeStrengthResult result = new UnitRelativeStrengthResult();
                    result.AttackerType = attacker.Type;
                    result.DefenderType = defender.Type;
                    // The attacker's remaining health as a percent of its full starting health: 3
                    // ships of max 1000 with 1500 left give 1500*100/3000 = 50. The long cast
                    // keeps the product from overflowing, and zero ships added gives 0.
                    result.AttackerHealthPercentRemaining = ShipsAdded1 == 0 ? 0 : (int)(attackerHealth * 100 / ((long)attacker.MaxHealth * ShipsAdded1));
                    result.AttackerTimeTaken = unitTypesForExportTimer;
                    UnitRelativeStrengthResults.Add(result);
                    // Strength and weakness records are created on first use; each match adds to
                    // the attacker's strengths and to the defender's weaknesses.
                    if (attacker.RelativeStrengths == null)
                    {
                        attacker.RelativeStrengths = new RelativeStrengths(attacker.Type);
                    }
                    attacker.RelativeStrengths.AddAgainstType(defender.Type, result.AttackerHealthPercentRemaining, result.AttackerTimeTaken);
                    if (defender.RelativeWeaknesses == null)
                    {
                        defender.RelativeWeaknesses = new RelativeWeaknesses(defender.Type);
                    }
                    defender.RelativeWeaknesses.AddAgainstType(attacker.Type, result.AttackerHealthPercentRemaining, result.AttackerTimeTaken);
                    UnitTypesExportedCount++;

                    // Ships are gathered into a separate list first, so removal does not run while
                    // enumerating the players' own ship lists.
                    UnitRelativeObjectsToRemove.Clear();
                    foreach (Player p in relativeExportPlayers)
                    {
                        UnitRelativeObjectsToRemove.AddRange(p.AllShips);
                    }
                    foreach (ForegroundObject fg in UnitRelativeObjectsToRemove)
                    {
                        RemoveFgObject(fg, false);
                    }
                    UnitRelativeObjectsToRemove.Clear();
                    isUnitRelativeExportActive = false;
                }

                // The window title shows progress, for example "12 / 300".
                Text = UnitTypesExportedCount + " / " + UnitTypesForExportCount;
                unitTypesForExportIndex++;
                // After the last match the ranked results are written and gameLoop closes the form
                // on its next pass; an empty match list reaches this branch on the first call.
                if (unitTypesForExportIndex >= UnitTypesToExport.Count)
                {
                    WriteUnitRelativeExport();
                    UnitRelativeHasFinished = true;
                    return;
                }
                ForegroundUnitType[] match = UnitTypesToExport[unitTypesForExportIndex];
                // The attacker spawns at negative X and the defender at positive X, each heading
                // for the other's start.
                ShipsAdded1 = AddUnitRelativeExportShips(relativeExportPlayers[0], match[0], -RELATIVE_EXPORT_START_DISTANCE);
                ShipsAdded2 = AddUnitRelativeExportShips(relativeExportPlayers[1], match[1], RELATIVE_EXPORT_START_DISTANCE);
                unitRelativeExportStartGameSecond = GameSecond;
                unitTypesForExportTimer = 0;
                isUnitRelativeExportActive = true;
            }
            finally
            {
                isCheckingUnitRelativeExport = false;
            }
        }

        /// <summary>
        /// A full ship cap of the type for the player at X, roaming toward the other side's start.
        /// </summary>
        private int AddUnitRelativeExportShips(Player P, ForegroundUnitType Type, int X)
        {
            // The player's own unit-type entry supplies the cap when present; otherwise the type's
            // base cap is used.
            int count = P.UnitTypes.ContainsKey(Type.Type) ? P.UnitTypes[Type.Type].EffectiveShipCap : Type.EffectiveShipCap;
            int added = 0;
            // At least one ship is attempted even when the cap is 0.
            for (int i = 0; i < Math.Max(count, 1); i++)
            {
                // Numbers come from GetNextFGObjectNumber, so each new ship gets an unused object
                // number.
                ForegroundObject fg = AddFgObject(GetNextFGObjectNumber(), X, 0, planets[0], Type.Type, P.Number, false, false, false, true, false, true, true, ActionStatus.Normal);
                if (fg != null)
                {
                    fg.IsFreeRoaming = true;
                    // The attack-move target mirrors the spawn point, so a ship at -5000 heads for
                    // +5000.
                    fg.AttackMovePoint = new Point(-X, 0);
                    added++;
                }
            }
            // Counts only ships AddFgObject actually created; the caller uses it as the starting
            // ship count for the health percentage.
            return added;
        }

        private void WriteUnitRelativeExport()
        {
            // Ranking happens once for every type, before any rows are written, so each row can
            // read its final Rank.
            foreach (ForegroundUnitType type in DatabaseContent.UnitTypes.Values)
            {
                if (type.RelativeStrengths != null)
                {
                    type.RelativeStrengths.RankAgainstTypes();
                }
                if (type.RelativeWeaknesses != null)
                {
                    type.RelativeWeaknesses.RankAgainstTypes();
                }
            }
            ExcelDataTable table = new ExcelDataTable();
            table.TableName = "UnitRelativeStrengths";
            // The header row uses style "s27" and data rows use "s21"; the data cells below follow
            // the header's column order.
            ExcelDataRow header = table.AddRow();
            foreach (string column in new string[] { "Attacker", "Defender", "AttackerLevel", "DefenderLevel", "AttackerHealthPercentRemaining", "AttackerTimeTaken", "Rank" })
            {
                header.AddCell(column, "s27");
            }
            foreach (UnitRelativeStrengthResult result in UnitRelativeStrengthResults)
            {
                ForegroundUnitType attacker = DatabaseContent.UnitTypes[result.AttackerType];
                ForegroundUnitType defender = DatabaseContent.UnitTypes[result.DefenderType];
                RelativeStrength strength = null;
                if (attacker.RelativeStrengths != null)
                {
                    // The strength is looked up by the defender's ShipType, not its exact unit
                    // type.
                    attacker.RelativeStrengths.AgainstTypes.TryGetValue(defender.ShipType, out strength);
                }
                // Strengths are kept per ShipType (the best of its Marks), so the rank is this row's only if the kept one is this match
                if (strength != null && (attacker.RelativeShipLevel != defender.RelativeShipLevel ||
                    strength.AttackerHealthPercentRemaining != result.AttackerHealthPercentRemaining || strength.AttackerTimeTaken != result.AttackerTimeTaken))
                {
                    // A row that is not the kept match gets an empty Rank cell.
                    strength = null;
                }
                ExcelDataRow row = table.AddRow();
                row.AddCell(result.AttackerType.ToString(), "s21");
                row.AddCell(result.DefenderType.ToString(), "s21");
                row.AddCell(attacker.RelativeShipLevel.ToString(), "s21");
                row.AddCell(defender.RelativeShipLevel.ToString(), "s21");
                row.AddCell(result.AttackerHealthPercentRemaining.ToString(), "s21");
                row.AddCell(result.AttackerTimeTaken.ToString(), "s21");
                row.AddCell(strength == null ? "" : strength.Rank.ToString(), "s21");
            }
            // Written to the per-core or single file chosen in StartExportUnitRelativeChart.
            ExcelExport.ExportExcel(UnitTypesCoreFilename, table);
        }
        #endregion
    }
}
