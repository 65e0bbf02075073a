/*
 * Describes one game action as a type plus string arguments, and carries it between machines and
 * into the game state. Create takes an instance from a shared pool, and Release returns it. Fill
 * sets the arguments, while CreateStateString and CreateFromStateString turn a command into one
 * '|'-separated line and back. IsRedundantCommand lets a newer command stand in for an older one
 * of the same kind. Execute switches on Type and reads Data through GetInt, GetUnit and GetUnits.
 * Orders go through StartOrder and MoveTo, which find mode, queue and group speed at ModeIndex,
 * and new objects take their number from GetNewNumber.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace AIWar
{
    /// <summary>
    /// One order, purchase or game action. Commands travel through the lock-step turn loop and are executed on every
    /// machine at the start of the same turn. Data holds the arguments as strings (layout at the top of each Execute branch);
    /// "units" is a list of FG object numbers joined by ','. Commands are pooled: Create, then Release when done.
    /// </summary>
    public class GameCommand
    {
        /// <summary>The order mode an AI sends when its order must not replace the orders a unit already has.</summary>
        private const int AI_KEEP_ORDERS = -67;
        /// <summary>
        /// Release keeps at most this many spare commands. Past the cap, a released command is
        /// simply not stored.
        /// </summary>
        private const int MAXIMUM_POOL_SIZE = 20000;
        /// <summary>
        /// Shared by every thread that creates or releases commands, so both Create and Release
        /// touch it only under lock(pool).
        /// </summary>
        private static readonly Stack<GameCommand> pool = new Stack<GameCommand>();

        public GameCommandType Type;
        public string[] Data;
        /// <summary>
        /// 0 for a command not made by the AI. AI commands get a number from AILoop's counter, and
        /// Execute keeps the highest number it has seen in GameForm.LastAICommand.
        /// </summary>
        public int AICommand;

        public static GameCommand Create(GameCommandType Type)
        {
            return Create(Type, false);
        }

        public static GameCommand Create(GameCommandType Type, bool IsAICommand)
        {
            GameCommand command = null;
            // Only the pop is locked. When the pool is empty, a fresh command is allocated outside
            // the lock.
            lock (pool)
            {
                if (pool.Count > 0)
                {
                    command = pool.Pop();
                }
            }
            if (command == null)
            {
                command = new GameCommand();
            }
            command.Type = Type;
            // Each field is reset because a pooled instance still holds its previous Type and
            // AICommand.
            command.Data = null;
            // Post-increment: the command gets the counter's current value and the counter moves
            // on, so successive AI commands get n, n+1, n+2.
            command.AICommand = IsAICommand ? AILoop.Instance.NextAICommand++ : 0;
            return command;
        }

        public static void Release(GameCommand Command)
        {
            // Null is ignored. A released command may be handed out again by the next Create, so
            // the caller must not keep using it.
            if (Command == null)
            {
                return;
            }
            Command.Data = null;
            lock (pool)
            {
                if (pool.Count < MAXIMUM_POOL_SIZE)
                {
                    pool.Push(Command);
                }
            }
        }

        /// <summary>
        /// Sets Data from the values; '|' and line breaks are taken out, since they separate commands and their fields.
        /// </summary>
        public void Fill(params object[] Values)
        {
            // Each value becomes one field, in order, and null becomes an empty string. Example:
            // Fill("3,7", null, 5) gives {"3,7", "", "5"}. A value "a|b" is stored as "a/b" so
            // that it cannot split into two fields.
            Data = new string[Values.Length];
            for (int i = 0; i < Values.Length; i++)
            {
                Data[i] = Values[i] == null ? "" : Values[i].ToString().Replace('|', '/').Replace('\n', ' ').Replace("\r", "");
            }
        }

        /// <summary>
        /// "type|AICommand|data0|data1|..."
        /// </summary>
        public string CreateStateString()
        {
            // Example: a player command (AICommand 0) with type value 12 and Data {"3,7", "1"}
            // gives "12|0|3,7|1". Null Data writes only the first two fields.
            StringBuilder sb = new StringBuilder();
            sb.Append((int)Type);
            sb.Append('|');
            sb.Append(AICommand);
            if (Data != null)
            {
                foreach (string value in Data)
                {
                    sb.Append('|');
                    sb.Append(value);
                }
            }
            return sb.ToString();
        }

        public static GameCommand CreateFromStateString(string State)
        {
            // Null or whitespace-only input gives null rather than a command, so callers must
            // check the result.
            if (State == null || State.Trim().Length == 0)
            {
                return null;
            }
            // Trimming before the split drops spaces at the very start and end, so a last field
            // that ends in spaces loses them.
            string[] parts = State.Trim().Split('|');
            GameCommand command = Create((GameCommandType)Convert.ToInt32(parts[0]), false);
            command.AICommand = Convert.ToInt32(parts[1]);
            // Everything after the type and AICommand becomes Data. "12|0" yields an empty array,
            // so a command sent with null Data comes back with zero-length Data instead of null.
            command.Data = new string[parts.Length - 2];
            Array.Copy(parts, 2, command.Data, 0, command.Data.Length);
            return command;
        }

        /// <summary>
        /// True when NewerCommand makes this (older, still unsent) command pointless: the same setting or order for the same
        /// units, planet or player. A queued order (waypoint) adds to the older order instead of replacing it.
        /// </summary>
        public bool IsRedundantCommand(GameCommand NewerCommand)
        {
            // Both commands must have the same type, must both come from the AI or both not, and
            // must each have at least one field, with the same first field (units, player or
            // planet). Only that first field is compared; later arguments may differ, and the
            // newer command's values win.
            if (NewerCommand.Type != Type || (NewerCommand.AICommand > 0) != (AICommand > 0) || Data == null || NewerCommand.Data == null
                || Data.Length == 0 || NewerCommand.Data.Length == 0 || Data[0] != NewerCommand.Data[0])
            {
                return false;
            }
            switch (Type)
            {
                case GameCommandType.SetMoveDestination:
                case GameCommandType.SetAttackTarget:
                case GameCommandType.SetWormholePath:
                case GameCommandType.SetFormation:
                case GameCommandType.ArcMove:
                case GameCommandType.SetAssistTarget:
                case GameCommandType.SetTransportTarget:
                    // A queued order adds a waypoint or an extra target, so the older order still
                    // matters. An unqueued order replaces it.
                    return !NewerCommand.IsQueued;
                case GameCommandType.SetGatherPoint:
                case GameCommandType.SetWaitPoint:
                case GameCommandType.StopUnit:
                case GameCommandType.SetAutoExplore:
                case GameCommandType.SetBuyQueueLooping:
                case GameCommandType.SetBuyQueueEnabled:
                case GameCommandType.PauseAllConstructors:
                case GameCommandType.ToggleMoveStyle:
                case GameCommandType.ToggleCombatStyle:
                case GameCommandType.SetPlanetPriority:
                case GameCommandType.SetPlanetNotes:
                case GameCommandType.SetPlanetName:
                    // For these settings and stops, the newer command sets the final state, so the
                    // older one adds nothing.
                    return true;
            }
            return false;
        }

        public void Execute()
        {
            GameForm game = GameForm.Instance;
            // Keeps the highest AI command number executed so far. Player commands carry 0 and
            // never lower it.
            if (AICommand > game.LastAICommand)
            {
                game.LastAICommand = AICommand;
            }
            // Shared by many cases below, and each case assigns them before use.
            ForegroundObject unit;
            ForegroundObject created;
            Player player;
            switch (Type)
            {
                case GameCommandType.None:
                case GameCommandType.Unused111:
                    break;

                #region Orders
                case GameCommandType.SetMoveDestination:
                    // [units, x, y, mode (0 move, 1 attack-move, 2 free-roam, -67 AI: keep existing orders), queue as waypoint (1/0), group speed (<= 0: own speed)]
                    foreach (ForegroundObject fg in GetUnits(0))
                    {
                        // StartOrder sets mode, queue and speed, and may refuse an AI order for a
                        // unit that is busy.
                        if (StartOrder(fg))
                        {
                            MoveTo(fg, new Point(GetInt(1), GetInt(2)));
                        }
                    }
                    break;

                case GameCommandType.SetFormation:
                    // [units, x, y, mode, queue, group speed, formation (1)]: the units keep their places relative to each other
                    {
                        List<ForegroundObject> units = GetUnits(0);
                        // The center is the average of every listed unit, including any that
                        // StartOrder later refuses. Example: units at (100,100) and (200,100)
                        // center on (150,100); sent to (500,500), they go to (450,500) and
                        // (550,500).
                        Point center = GetCenter(units);
                        foreach (ForegroundObject fg in units)
                        {
                            if (StartOrder(fg))
                            {
                                // The offsets are stored on the unit as well as used for this
                                // move.
                                fg.FormationOffsetX = fg.LocationCenter.X - center.X;
                                fg.FormationOffsetY = fg.LocationCenter.Y - center.Y;
                                MoveTo(fg, new Point(GetInt(1) + fg.FormationOffsetX, GetInt(2) + fg.FormationOffsetY));
                            }
                        }
                    }
                    break;

                case GameCommandType.ArcMove:
                    // [units, x, y, mode, queue, group speed, formation, radius, arc start degrees, arc end degrees, clockwise (1/0)]:
                    // the units spread out evenly on the arc around x, y
                    {
                        List<ForegroundObject> units = GetUnits(0);
                        int radius = GetInt(7);
                        int arcStart = GetInt(8);
                        // steps is the number of gaps between units. A whole circle (a multiple of
                        // 360, including 0) needs as many gaps as units so the last unit does not
                        // sit on the first. An open arc needs one gap fewer so that both ends get
                        // a unit.
                        int arcLength = GetInt(9) - arcStart;
                        int steps = units.Count - (arcLength % 360 == 0 ? 0 : 1);
                        // One unit on an open arc gives 0 steps. Clamping to 1 avoids dividing by
                        // zero and puts that unit at arcStart.
                        if (steps < 1)
                        {
                            steps = 1;
                        }
                        for (int i = 0; i < units.Count; i++)
                        {
                            if (StartOrder(units[i]))
                            {
                                // Integer division spreads the units along the arc. Example: 3
                                // units from 0 to 90 give steps 2 and angles 0, 45, 90; with the
                                // clockwise field set to 1 they get 90, 45, 0. Four units from 0
                                // to 360 give 0, 90, 180, 270.
                                int degrees = GetInt(10) == 1 ? arcStart + arcLength - arcLength * i / steps : arcStart + arcLength * i / steps;
                                FInt angle = Mat.DegreesToRadiansF((FInt)degrees);
                                // Each point lies radius away from x, y along that angle. It is
                                // computed in fixed-point FInt and converted to int with IntValue.
                                MoveTo(units[i], new Point(GetInt(1) + (radius * Mat.Cos(angle)).IntValue, GetInt(2) + (radius * Mat.Sin(angle)).IntValue));
                            }
                        }
                    }
                    break;

                case GameCommandType.SetAttackTarget:
                    // [units, targets (FG numbers joined by ','), mode, queue, group speed, leave guard post (1/0)]:
                    // the first target is attacked now, the others are queued
                    {
                        // Targets are looked up once for all attackers, and GetUnits has already
                        // dropped dead or removed targets.
                        List<ForegroundObject> targets = GetUnits(1);
                        foreach (ForegroundObject fg in GetUnits(0))
                        {
                            // Units with no attack power are skipped before StartOrder runs, so
                            // their current orders are left untouched.
                            if (fg.UnitData.AttackPower <= 0 || !StartOrder(fg))
                            {
                                continue;
                            }
                            // The leave-guard-post field is optional; a missing or empty field
                            // reads as 0.
                            if (GetInt(5, 0) == 1)
                            {
                                fg.SetGuardingObject(null);
                            }
                            // Unqueued, the first target on the unit's own planet becomes its kill
                            // target, and later targets queue behind it. Queued, every target is
                            // appended as an Attack command. Targets on other planets are skipped.
                            bool isFirst = !IsQueued;
                            foreach (ForegroundObject target in targets)
                            {
                                if (target.CurrentPlanet != fg.CurrentPlanet)
                                {
                                    continue;
                                }
                                if (isFirst)
                                {
                                    fg.SetObjectToKill(target, true, "gc", true);
                                    isFirst = false;
                                }
                                else
                                {
                                    UnitCommand attack = UnitCommand.Create(UnitCommandType.Attack);
                                    attack.TargetObject = target;
                                    fg.AddCommand(attack, false, false);
                                }
                            }
                        }
                    }
                    break;

                case GameCommandType.SetWormholePath:
                    // [units, path ("A" + planet: the shortest route there; else planet numbers joined by ':'), mode, queue, group speed, (galaxy-map click 1/0)]
                    foreach (ForegroundObject fg in GetUnits(0))
                    {
                        if (fg.CurrentPlanet == null || !fg.UnitData.CanGoThroughWormholes || !StartOrder(fg))
                        {
                            continue;
                        }
                        List<Planet> path = new List<Planet>();
                        // "A12" asks for the shortest route to planet 12. Otherwise "3:5:9" is the
                        // literal path 3, 5, 9, and empty entries, as in "3::5", are dropped.
                        if (Data[1].StartsWith("A"))
                        {
                            Planet from = fg.CurrentPlanet;
                            // A queued route starts where the unit's last Wormhole command leads,
                            // because the loop keeps the last match. Without such a command, it
                            // starts from the current planet.
                            if (IsQueued && fg.CurrentCommands != null)
                            {
                                foreach (UnitCommand uc in fg.CurrentCommands)
                                {
                                    if (uc.Type == UnitCommandType.Wormhole && uc.TargetPlanet != null)
                                    {
                                        from = uc.TargetPlanet;
                                    }
                                }
                            }
                            path = game.FindShortestPathBetweenPlanets(from, game.planets[Convert.ToInt32(Data[1].Substring(1))], true);
                        }
                        else
                        {
                            foreach (string number in Data[1].Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries))
                            {
                                path.Add(game.planets[Convert.ToInt32(number)]);
                            }
                        }
                        game.SetWormholePathForShip(fg, path);
                    }
                    break;

                case GameCommandType.SetAssistTarget:
                    // [units, unit to assist, mode, queue, group speed]
                    unit = GetUnit(1);
                    // The unit to assist must still exist and be alive, and a unit never assists
                    // itself.
                    if (unit == null)
                    {
                        break;
                    }
                    foreach (ForegroundObject fg in GetUnits(0))
                    {
                        if (fg != unit && StartOrder(fg))
                        {
                            fg.SetObjectToAssist(unit, "gc", AICommand == 0);
                        }
                    }
                    break;

                case GameCommandType.SetTransportTarget:
                    // [units, transport, mode, queue, group speed]: the units go aboard the transport
                    unit = GetUnit(1);
                    // The target must be alive and able to carry units. Only units that can be
                    // transported board, and never the transport itself.
                    if (unit == null || unit.UnitData.TransportCapacity <= 0)
                    {
                        break;
                    }
                    foreach (ForegroundObject fg in GetUnits(0))
                    {
                        if (fg != unit && fg.UnitData.CanBeTransported && StartOrder(fg))
                        {
                            fg.ObjectToTransport = unit;
                        }
                    }
                    break;

                case GameCommandType.UnloadTransport:
                    // [transports]
                    foreach (ForegroundObject fg in GetUnits(0))
                    {
                        // Only transports with something aboard start unloading.
                        if (fg.TransportObjects != null && fg.TransportObjects.Count > 0)
                        {
                            fg.Unloading = true;
                        }
                    }
                    break;

                case GameCommandType.SetGatherPoint:
                    // [constructor, x, y, mode]: where its new units go; 0, 0 clears it
                    foreach (ForegroundObject fg in GetUnits(0))
                    {
                        // Applied as given to every listed constructor. BuyUnits checks the point
                        // with Mat.IsPointEmpty before sending new units there.
                        fg.GatherPoint = new Point(GetInt(1), GetInt(2));
                    }
                    break;

                case GameCommandType.SetWaitPoint:
                    // [unit, before the next wormhole of its path (1/0), x, y]
                    foreach (ForegroundObject fg in GetUnits(0))
                    {
                        Point waitPoint = new Point(GetInt(2), GetInt(3));
                        // With the flag set to 1, x and y are ignored, and the wait point becomes
                        // the center of the wormhole toward the first Wormhole command that leads
                        // off this planet. The search stops at that command even if no such
                        // wormhole is found, which leaves Point.Empty. The result is also
                        // Point.Empty when no command qualifies.
                        if (GetInt(1) == 1)
                        {
                            waitPoint = Point.Empty;
                            if (fg.CurrentCommands != null)
                            {
                                foreach (UnitCommand uc in fg.CurrentCommands)
                                {
                                    if (uc.Type == UnitCommandType.Wormhole && uc.TargetPlanet != null && uc.TargetPlanet != fg.CurrentPlanet)
                                    {
                                        ForegroundObject wormhole = fg.GetWormholeToPlanet(uc.TargetPlanet);
                                        if (wormhole != null)
                                        {
                                            waitPoint = wormhole.LocationCenter;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        fg.WaitPoint = waitPoint;
                    }
                    break;

                case GameCommandType.StopUnit:
                    // [units]
                    foreach (ForegroundObject fg in GetUnits(0))
                    {
                        // Data holds only the units, so index 2 is past its end and GetInt's
                        // defaults give mode 0 and no queue. StartOrder therefore always clears
                        // the unit's commands and its attack-move and free-roam flags here.
                        StartOrder(fg);
                        fg.ClearDestination(true);
                    }
                    break;

                case GameCommandType.SetAutoExplore:
                    // [units, on (1/0)]
                    foreach (ForegroundObject fg in GetUnits(0))
                    {
                        if (GetInt(1) == 1)
                        {
                            // Data here is [units, on], so the mode read at index 2 defaults to 0
                            // and StartOrder clears the unit's commands before exploring.
                            StartOrder(fg);
                            fg.IsAutoExploring = true;
                        }
                        else
                        {
                            // Turning exploring off drops only the Wormhole commands and leaves
                            // other commands in place.
                            fg.IsAutoExploring = false;
                            fg.ClearCommandsOfType(UnitCommandType.Wormhole);
                        }
                    }
                    break;

                case GameCommandType.ToggleMoveStyle:
                    // [player, grouped movement (1/0)]
                    game.players[GetInt(0)].IsShipMovementGrouped = GetInt(1) == 1;
                    break;

                case GameCommandType.SetControlGroup:
                    // [units, group 0-9, player]: the units become the player's whole group
                    foreach (ForegroundObject fg in game.players[GetInt(2)].AllShips)
                    {
                        if (fg.ControlGroup != null)
                        {
                            fg.ControlGroup[GetInt(1)] = false;
                        }
                    }
                    foreach (ForegroundObject fg in GetUnits(0))
                    {
                        if (fg.ControlGroup == null)
                        {
                            // Trackers are created only for units that join a group.
                            fg.ControlGroup = new ControlGroupTracker();
                        }
                        fg.ControlGroup[GetInt(1)] = true;
                    }
                    break;

                case GameCommandType.UnsetControlGroup:
                    // [units, group 0-9]
                    foreach (ForegroundObject fg in GetUnits(0))
                    {
                        if (fg.ControlGroup != null)
                        {
                            fg.ControlGroup[GetInt(1)] = false;
                        }
                    }
                    break;
                #endregion

                #region Building and economy
                case GameCommandType.PlaceNewShip:
                    // [new FG number, selected unit (-1: none), type, player, planet, x, y, automatic (1/0), one of several (1/0), (guards the selected unit 1/0)]
                    created = game.AddFgObject(GetNewNumber(), GetInt(5), GetInt(6), game.planets[GetInt(4)], (ForegroundObjectType)GetInt(2), GetInt(3),
                        false, true, GetInt(7) == 0, GetInt(8) == 1, false, false, false, ActionStatus.Normal);
                    unit = GetUnit(1);
                    // The follow-up runs only when the selected unit is alive and belongs to the
                    // same player as the new object.
                    if (created == null || unit == null || unit.PlayerNumber != created.PlayerNumber)
                    {
                        break;
                    }
                    // The guard field is optional, and a missing field reads 0. Otherwise, a
                    // structure that builds itself gets help from the selected unit if that unit
                    // has an engineering range.
                    if (GetInt(9, 0) == 1)
                    {
                        created.SetGuardingObject(unit);
                    }
                    else if (created.IsSelfBuilding && unit.UnitData.EngineeringRange > 0)
                    {
                        unit.SetObjectToAssist(created, "gc", true);
                    }
                    break;

                case GameCommandType.BuyUnits:
                    // [new FG number, constructor, type]: the unit comes out of the constructor and heads for its gather point
                    unit = GetUnit(1);
                    // A constructor that is gone or not on a planet produces nothing.
                    if (unit == null || unit.CurrentPlanet == null)
                    {
                        break;
                    }
                    // The new unit appears at the constructor's center, on its planet and for its
                    // player.
                    created = game.AddFgObject(GetNewNumber(), unit.LocationCenter.X, unit.LocationCenter.Y, unit.CurrentPlanet, (ForegroundObjectType)GetInt(2), unit.PlayerNumber,
                        false, true, true, true, false, false, false, ActionStatus.Normal);
                    if (created != null && !Mat.IsPointEmpty(unit.GatherPoint))
                    {
                        created.SetDestination(unit.GatherPoint, false, false);
                    }
                    break;

                case GameCommandType.AIBuyShip:
                    // [new FG number, type, player, planet, x, y, unit to guard (-1: none; -33 spawned on death, -34 trader)]
                    created = game.AddFgObject(GetNewNumber(), GetInt(4), GetInt(5), game.planets[GetInt(3)], (ForegroundObjectType)GetInt(1), GetInt(2),
                        false, false, false, true, false, true, true, ActionStatus.Normal);
                    // When field 6 names a living unit, the new ship guards it. Otherwise GetUnit
                    // gives null, and the ship is left as created.
                    unit = GetUnit(6);
                    if (created != null && unit != null)
                    {
                        created.SetGuardingObject(unit);
                    }
                    break;

                case GameCommandType.AdjustBuyQueue:
                    // [constructors, type, amount (negative removes)]
                    foreach (ForegroundObject fg in GetUnits(0))
                    {
                        fg.AdjustBuyQueue((ForegroundObjectType)GetInt(1), GetInt(2));
                    }
                    break;

                case GameCommandType.ClearBuyQueue:
                    // [constructors]
                    foreach (ForegroundObject fg in GetUnits(0))
                    {
                        if (fg.BuyQueue != null)
                        {
                            fg.BuyQueue.Clear();
                        }
                    }
                    break;

                case GameCommandType.SetBuyQueueLooping:
                    // [constructors, looping (1/0)]
                    foreach (ForegroundObject fg in GetUnits(0))
                    {
                        fg.IsBuyQueueLooping = GetInt(1) == 1;
                    }
                    break;

                case GameCommandType.SetBuyQueueEnabled:
                    // [constructors, enabled (1/0)]
                    foreach (ForegroundObject fg in GetUnits(0))
                    {
                        // An absolute value, not a toggle: every listed constructor gets the sent
                        // state.
                        fg.IsBuyQueueEnabled = GetInt(1) == 1;
                    }
                    break;

                case GameCommandType.PauseAllConstructors:
                    // [player, paused (1/0)]
                    game.players[GetInt(0)].PauseAllConstructors = GetInt(1) == 1;
                    break;

                case GameCommandType.AllocateFgObjectNumber:
                    // [new FG number, constructor]: the number its next built unit gets
                    unit = GetUnit(1);
                    if (unit != null)
                    {
                        // The number comes through GetNewNumber, so every machine that ran the
                        // host-numbered command gives the constructor's next unit the same number.
                        unit.NextBuildFGObjectNumber = GetNewNumber();
                    }
                    break;

                case GameCommandType.GiveUnits:
                    // [new FG number, unit, to player]: the unit changes hands to a human teammate
                    unit = GetUnit(1);
                    player = game.players[GetInt(2)];
                    // Rechecked at execution: the receiver must be a human player on the unit's
                    // team, and the unit must be alive and on a planet.
                    if (unit == null || unit.CurrentPlanet == null || player.Type != PlayerType.Player || !Player.AreSameTeam(unit.PlayerNumber, player.Number))
                    {
                        break;
                    }
                    // The unit is rebuilt under the new owner with a new number, and the old
                    // object is removed. Health is copied over afterwards.
                    created = ReplaceUnit(unit, unit.Type, player.Number, GetNewNumber());
                    if (created != null)
                    {
                        created.Health = unit.Health;
                    }
                    break;

                case GameCommandType.MetamorphoseUnit:
                    // [new FG number, unit]: the unit turns into what it becomes at full health
                    unit = GetUnit(1);
                    // Nothing happens unless the unit data names a type to turn into.
                    if (unit != null && unit.CurrentPlanet != null && unit.UnitData.BecomesAtFullHealth != ForegroundObjectType.None)
                    {
                        ReplaceUnit(unit, unit.UnitData.BecomesAtFullHealth, unit.PlayerNumber, GetNewNumber());
                    }
                    break;

                case GameCommandType.RebuildShip:
                    // [new FG number, remains, rebuilding unit]
                    unit = GetUnit(1);
                    if (unit != null && unit.CurrentPlanet != null && unit.UnitData.RebuildsInto != ForegroundObjectType.None)
                    {
                        ReplaceUnit(unit, unit.UnitData.RebuildsInto, unit.PlayerNumber, GetNewNumber());
                    }
                    break;

                case GameCommandType.ReplicateUnit:
                    // [new FG number, unit]
                    unit = GetUnit(1);
                    if (unit != null && unit.CurrentPlanet != null)
                    {
                        // Creates a copy with the same type, owner and ActionStatus at the unit's
                        // center.
                        game.AddFgObject(GetNewNumber(), unit.LocationCenter.X, unit.LocationCenter.Y, unit.CurrentPlanet, unit.Type, unit.PlayerNumber,
                            false, false, false, true, false, true, true, unit.ActionStatus);
                    }
                    break;

                case GameCommandType.AutoCreateUnitInside:
                    // [new FG number, carrier]: a unit of the carrier's AutoCreatesInside type, aboard the carrier
                    unit = GetUnit(1);
                    if (unit == null || unit.CurrentPlanet == null || unit.UnitData.AutoCreatesInside == ForegroundObjectType.None)
                    {
                        break;
                    }
                    created = game.AddFgObject(GetNewNumber(), unit.LocationCenter.X, unit.LocationCenter.Y, unit.CurrentPlanet, unit.UnitData.AutoCreatesInside, unit.PlayerNumber,
                        false, false, false, false, true, true, true, unit.ActionStatus);
                    if (created != null)
                    {
                        // The new unit is marked as carried by the carrier.
                        created.TransportingObject = unit;
                    }
                    break;

                case GameCommandType.ReclaimUnits:
                    // [new FG number, reclaiming player, planet, reclaimed health, x, y, type, zombie (1/0)]
                    created = game.AddFgObject(GetNewNumber(), GetInt(4), GetInt(5), game.planets[GetInt(2)], (ForegroundObjectType)GetInt(6), GetInt(1),
                        false, false, false, true, false, true, true, GetInt(7) == 1 ? ActionStatus.Zombie : ActionStatus.Normal);
                    if (created != null)
                    {
                        // Health is only capped, never raised. Example: a unit created with 1000
                        // and reclaimed with 300 gets 300, while a reclaimed health of 2000 leaves
                        // it at 1000.
                        if (GetInt(3) < created.Health)
                        {
                            created.Health = GetInt(3);
                        }
                        // The reclaiming player's stats count one ship for each unit created.
                        game.players[GetInt(1)].Stats.LogReclaimedShip();
                    }
                    break;

                case GameCommandType.ScrapUnits:
                    // [units]
                    foreach (ForegroundObject fg in GetUnits(0))
                    {
                        // The flag is set first, so it is already true when SetToBeRemoved runs.
                        fg.WasScrapped = true;
                        fg.SetToBeRemoved(true, false);
                    }
                    break;

                case GameCommandType.ResearchTech:
                    // [player, tech]
                    {
                        player = game.players[GetInt(0)];
                        TechType techType = (TechType)GetInt(1);
                        Tech tech = new Tech(techType);
                        // Refuses categories, techs already unlocked, and techs costing more than
                        // the stored knowledge. Also refuses techs whose prerequisite is still
                        // locked (default TechType means there is none) and techs from an
                        // expansion that is off. Example: 500 stored knowledge against a cost of
                        // 2000 leaves the player unchanged.
                        if (tech.IsCategory || player.UnlockedTechTypes.ContainsKey(techType) || player.StoredKnowledge < tech.PurchaseCost
                            || (tech.Prerequisite != default(TechType) && !player.UnlockedTechTypes.ContainsKey(tech.Prerequisite))
                            || (tech.AssociatedExpansion > 0 && !game.Options.EnabledExpansions.ContainsKey(tech.AssociatedExpansion)))
                        {
                            break;
                        }
                        // Knowledge is spent before the unlock. ResetUnitTypes runs after the
                        // unlock so it sees the new tech, and the AI is told last.
                        player.StoredKnowledge -= tech.PurchaseCost;
                        player.UnlockedTechTypes[techType] = true;
                        player.Stats.LogTechTime(techType);
                        player.ResetUnitTypes();
                        AILoop.Instance.QueueAICommand(AIWar.AICommand.Create("Tech", ((int)techType).ToString(), player.Number));
                    }
                    break;
                #endregion

                #region Planets and galaxy
                case GameCommandType.SetPlanetPriority:
                    // [planet, priority 0-9, player]
                    game.planets[GetInt(0)].PlanetPriorities[GetInt(2)] = GetInt(1);
                    break;

                case GameCommandType.SetPlanetNotes:
                    // [planet, notes]
                    game.planets[GetInt(0)].Notes = Data[1];
                    break;

                case GameCommandType.SetPlanetName:
                    // [planet, name]
                    game.planets[GetInt(0)].Name = Data[1];
                    // The name's width is measured only when a renderer exists.
                    if (game.renderer != null)
                    {
                        game.planets[GetInt(0)].NameWidth = game.renderer.MeasureText(Data[1], FontType.MediumInfo).Width;
                    }
                    break;

                case GameCommandType.CreateFlare:
                    // [player, planet, x, y]
                    game.planets[GetInt(1)].Flares.Add(new Flare(GetInt(0), game.players[GetInt(0)].Color, new Point(GetInt(2), GetInt(3))));
                    break;
                #endregion

                #region AI
                case GameCommandType.AddInboundWave:
                    // [InboundWave comma string]
                    game.InboundWaves.Add(InboundWave.ReadCommaString(Data[0]));
                    break;

                case GameCommandType.SetAICapturablePopulation:
                    // [AI player, random seed]
                    AIStartup.CheckCapturablePopulation(game.players[GetInt(0)], new MersenneTwister(GetInt(1)));
                    break;

                case GameCommandType.PlayAIVoiceCommandServer:
                    // [AIVoiceCommand]: the host picks a voice line and sends it to everyone
                    VoiceCommands.ExecuteAIVoiceCommand((AIVoiceCommand)GetInt(0));
                    break;

                case GameCommandType.PlayAIVoiceCommandClient:
                    // [voice file, as in VoiceCommands.AllVoiceCommands]
                    {
                        GameSound sound;
                        // Skipped when there is no UI or the file name is not in AllVoiceCommands.
                        // With sound disabled, the text line still shows.
                        if (GameForm.IsUILess || !VoiceCommands.AllVoiceCommands.TryGetValue(Data[0], out sound))
                        {
                            break;
                        }
                        if (!game.GameSettings.DisableSound)
                        {
                            sound.Play(SoundType.Voice);
                        }
                        if (sound.RelatedText != "" && game.renderer != null)
                        {
                            game.players[game.LocalPlayerNumber].Messages.Add(new TextLine("", sound.RelatedText, FontType.ChatText, Configuration.ColorRed, Configuration.ColorDarkSlateBlue, game.renderer));
                        }
                    }
                    break;
                #endregion

                #region Game
                case GameCommandType.ToggleCombatStyle:
                    // [new style (1 fast and dangerous, 0 normal), player]
                    game.Options.CurrentCombatStyle = (CombatStyle)GetInt(0);
                    game.HasToggledCombatStyle = true;
                    break;

                case GameCommandType.DoAutosave:
                    // [0]: the host saves as "Autosave" in the saved games (each under its own date with KeepAutosaves)
                    if (game.IsGameHost && !game.IsExportingUnitRelativeChart)
                    {
                        // With KeepAutosaves, each name gets a date and time stamp, so older
                        // autosaves stay. Otherwise every autosave uses the same name.
                        game.DoSaveGame(Windows.LoadGame.GetSaveFileName(game.GameSettings.KeepAutosaves
                            ? "Autosave " + Configuration.GetFormattedDateTimeStamp(DateTime.Now) : "Autosave"), false);
                    }
                    break;

                case GameCommandType.ExecuteCheat:
                    // [player, type, planet, x, y]: a free ship, when the game allows cheats
                    if (game.Options.EnableCheats)
                    {
                        // Marked before the ship is made, so the game records cheat use whenever a
                        // cheat runs.
                        game.Options.HasUsedCheats = true;
                        Cheats.BuyShip((ForegroundObjectType)GetInt(1), GetInt(0), GetInt(2), new Point(GetInt(3), GetInt(4)));
                    }
                    break;
                #endregion
            }
        }

        #region Helpers for Execute
        private int GetInt(int Index)
        {
            // The field must exist and hold an integer.
            return Convert.ToInt32(Data[Index]);
        }

        private int GetInt(int Index, int Default)
        {
            // For optional fields, an index past the end of Data or an empty field gives Default.
            // Example: with 5 fields, GetInt(5, 0) is 0.
            return Data.Length > Index && Data[Index] != "" ? Convert.ToInt32(Data[Index]) : Default;
        }

        /// <summary>Data[0] as numbered by the host (GameForm.ServerReceivingData); a command that never went through a host numbers here.</summary>
        private int GetNewNumber()
        {
            int number = GetInt(0);
            // A negative number makes this machine allocate one itself.
            return number >= 0 ? number : GameForm.Instance.GetNextFGObjectNumber();
        }

        private ForegroundObject GetUnit(int Index)
        {
            // A missing field reads as -1. Removed or dead objects count as absent, so every case
            // that uses this sees null for them.
            ForegroundObject fg = GameForm.Instance.TryGetFgObject(GetInt(Index, -1));
            return fg == null || fg.ToBeRemoved || fg.Health <= 0 ? null : fg;
        }

        private List<ForegroundObject> GetUnits(int Index)
        {
            List<ForegroundObject> units = new List<ForegroundObject>();
            // Example: "4,,9" gives objects 4 and 9 when both exist and are alive. Unknown,
            // removed or dead numbers are dropped, so the list may be empty.
            foreach (string number in Data[Index].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                ForegroundObject fg = GameForm.Instance.TryGetFgObject(Convert.ToInt32(number));
                if (fg != null && !fg.ToBeRemoved && fg.Health > 0)
                {
                    units.Add(fg);
                }
            }
            return units;
        }

        private static Point GetCenter(List<ForegroundObject> Units)
        {
            // The sums are long so that many large coordinates can't overflow int. An empty list
            // gives Point.Empty, and the division truncates.
            long x = 0;
            long y = 0;
            foreach (ForegroundObject fg in Units)
            {
                x += fg.LocationCenter.X;
                y += fg.LocationCenter.Y;
            }
            return Units.Count == 0 ? Point.Empty : new Point((int)(x / Units.Count), (int)(y / Units.Count));
        }

        /// <summary>
        /// Where an order's mode sits in Data; queue and group speed follow it. Orders to a point have x, y before it.
        /// </summary>
        private int ModeIndex
        {
            get
            {
                // Orders without a point (attack, wormhole path, assist, transport) keep the mode
                // at 2. So do commands that send no mode, which then read the defaults.
                return Type == GameCommandType.SetMoveDestination || Type == GameCommandType.SetFormation || Type == GameCommandType.ArcMove ? 3 : 2;
            }
        }

        private bool IsQueued
        {
            get
            {
                // A missing or empty queue field means the order is not queued.
                return GetInt(ModeIndex + 1, 0) == 1;
            }
        }

        /// <summary>
        /// Readies a unit for an order (mode, queue, group speed at ModeIndex); a new, unqueued order ends what the unit
        /// was doing. False when an AI order must not replace the orders the unit has.
        /// </summary>
        private bool StartOrder(ForegroundObject Unit)
        {
            int mode = GetInt(ModeIndex, 0);
            // The keep-orders mode refuses only when the unit already has commands; an idle unit
            // takes the AI's order.
            if (mode == AI_KEEP_ORDERS && Unit.CurrentCommands != null && Unit.CurrentCommands.Count > 0)
            {
                return false;
            }
            if (!IsQueued)
            {
                // An unqueued order clears the current commands and stops auto-exploring.
                Unit.ClearCommands(true, true, false);
                Unit.IsAutoExploring = false;
            }
            // Mode 1 is attack-move and mode 2 is free-roam. Any other mode, including -67, clears
            // both flags.
            Unit.IsAttackMoving = mode == 1;
            Unit.IsFreeRoaming = mode == 2;
            // A group speed of 0 or less, or a missing one, sets 0.
            Unit.OverridingSpeed = GetInt(ModeIndex + 2, 0) > 0 ? GetInt(ModeIndex + 2, 0) : 0;
            return true;
        }

        /// <summary>Sends the unit to Destination, or queues it as a waypoint.</summary>
        private void MoveTo(ForegroundObject Unit, Point Destination)
        {
            // The attack-move point is set only for attack-move or free-roam, and cleared
            // otherwise.
            Unit.AttackMovePoint = Unit.IsAttackMoving || Unit.IsFreeRoaming ? Destination : Point.Empty;
            if (IsQueued)
            {
                // When the unit is heading somewhere with no commands queued, its current
                // destination becomes the first waypoint, ahead of the new one. Example: a unit
                // moving to A and then queued to B gets waypoints A, B.
                if ((Unit.CurrentCommands == null || Unit.CurrentCommands.Count == 0) && !Mat.IsPointEmpty(Unit.DestinationPoint))
                {
                    AddWaypoint(Unit, Unit.DestinationPoint);
                }
                AddWaypoint(Unit, Destination);
                return;
            }
            // Player orders (AICommand 0) are flagged as set by the player; AI orders are not.
            Unit.SetDestination(Destination, AICommand == 0, false);
            Unit.IsDestinationSetByPlayer = AICommand == 0;
        }

        private static void AddWaypoint(ForegroundObject Unit, Point Destination)
        {
            UnitCommand move = UnitCommand.Create(UnitCommandType.Move);
            move.TargetPoint = Destination;
            Unit.AddCommand(move, false, false);
        }

        /// <summary>A unit of NewType in place of Unit (same planet and place), which leaves the game.</summary>
        private static ForegroundObject ReplaceUnit(ForegroundObject Unit, ForegroundObjectType NewType, int PlayerNumber, int NewNumber)
        {
            GameForm game = GameForm.Instance;
            // The new object takes the old one's center, planet and ActionStatus.
            ForegroundObject created = game.AddFgObject(NewNumber, Unit.LocationCenter.X, Unit.LocationCenter.Y, Unit.CurrentPlanet, NewType, PlayerNumber,
                false, false, false, false, true, true, true, Unit.ActionStatus);
            // The old unit is removed only when creation succeeded, so a failed creation leaves it
            // in play.
            if (created != null)
            {
                game.RemoveFgObject(Unit, false);
            }
            return created;
        }
        #endregion
    }
}
