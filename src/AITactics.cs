/*
 * Drives one AI player's ships by walking every planet's per-player unit rollup and turning what
 * it finds into move, attack, wormhole-path and wait-point commands queued through
 * AILoop.Instance.RequestCommand. ShipCombatTactics scores the enemies on each planet, looks for
 * unshielded high-value targets or a force field that can be broken, and either routes idle
 * warships to other planets or ranks local enemies into a short target list for each ship.
 * ShipNonCombatTactics routes astro trains and trade ships, ShipWaiting holds ships at a wait
 * point before a hostile wormhole hop until enough weight has gathered, and CombineShips and
 * CleanupShips merge or scrap surplus units. Every command helper stamps Unit.LastAICommand, and
 * the tactics read that stamp back to skip units already ordered. The static lists and
 * dictionaries are shared scratch space refilled for each planet or ship, so only one of these
 * methods can use them at a time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
namespace AIWar
{
    public class AITactics
    {
        public static bool LOG_ROUTING = false;

        /// <summary>
        /// Candidate enemy targets for the single ship being processed in ShipCombatTactics;
        /// cleared before each ship's scan, filtered, sorted by one of three comparers, and only
        /// its first two entries become that ship's attack list.
        /// </summary>
        public static List<AIUnit> WorkingUnits = new List<AIUnit>();
        /// <summary>
        /// High-value enemies on the current planet: at most one visible non-allied command station
        /// plus, at difficulty 5 and up, the rollup's enemy irreplaceables. Cleared at the top of
        /// every planet iteration; later Contains checks use it so ships already hitting one of
        /// these targets are not redirected.
        /// </summary>
        public static List<AIUnit> IrreplaceableUnits = new List<AIUnit>();
        /// <summary>
        /// Backing store for AIPlanetListToColonDelimitedString, 6 * 200 + 1 = 1201 characters. A
        /// path whose digits and colons add up to more than that writes past the end and throws
        /// IndexOutOfRangeException; because it is static, two concurrent conversions would
        /// overwrite each other.
        /// </summary>
        static private char[] characterBufferForAIThread_AIPlanetListToColonDelimitedString = new char[6 * 200 + 1];
        /// <summary>
        /// Ships in ShipWaiting that are within 3000 units of their wait point on the current
        /// planet; these are the ships released when their point's weight passes the threshold.
        /// </summary>
        public static List<AIUnit> ShipsAlreadyWaitingReady = new List<AIUnit>();
        /// <summary>
        /// Summed waiting weight (1, plus three per ship level for starships) of ready ships, keyed
        /// by wait point; rebuilt for each planet in ShipWaiting.
        /// </summary>
        public static Dictionary<Point, int> ShipsWaitingPointsReady = new Dictionary<Point, int>();
        /// <summary>
        /// Summed waiting weight of ships that are still travelling to a wait point, or that have
        /// just been given one and are keyed by their DestinationPoint; a large value here holds
        /// back release of the matching ready group.
        /// </summary>
        public static Dictionary<Point, int> ShipsWaitingPointsNotReady = new Dictionary<Point, int>();
        /// <summary>
        /// Runs the combat pass for one AI player. A first pass over all planets finds an allied
        /// home whose damaged command station is under attack, heavily contested core planets, and
        /// planets held by other teams. A second pass handles each planet where the player has
        /// units: it scores the enemy presence, picks an unshielded irreplaceable and a force field
        /// to break, sends home-hunting units, decides between the weak (retreat) and strong
        /// (all-in) stances, and then either routes idle ships elsewhere or orders each free ship
        /// onto its top-ranked local targets.
        /// </summary>
        public static void ShipCombatTactics(int PlayerNumber, int AIAttackingThreateningAIUnits, int HumanMilitaryUnits)
        {
            // Only AI-controlled player slots are processed; an empty slot or a non-AI player
            // returns before any state is touched.
            AIPlayer workingPlayer = AILoop.Instance.players[PlayerNumber];
            if (workingPlayer == null || workingPlayer.Type != PlayerType.AI)
                return;

            // Strict comparison: 120 threatening AI units against 80 human military gives true,
            // while 80 against 80 gives false. When true, the weak-stance retreat is suppressed
            // and the all-in attack on an unshielded irreplaceable is allowed even without a
            // strong firepower lead.
            bool preferNonWarzonePlanetsWhenPossible = AIAttackingThreateningAIUnits > HumanMilitaryUnits;
            AIUnitRollup workingUnitRollup;
            // Set by the first pass to an allied home planet whose first command station is below
            // max health with enemies present; it later outranks every other routing target in the
            // no-enemy branch.
            AIPlanet myAIHomeThatNeedsHelp = null;
            List<AIPlanet> myAICorePlanets = new List<AIPlanet>();
            List<AIPlanet> planetsWithSomethingThatIAttack = new List<AIPlanet>();
            List<AIPlanet> allPlanets = new List<AIPlanet>();
            List<AIUnit> pathInWormholeUnits = new List<AIUnit>();
            List<AIPlanet> preferNonREPlanets = new List<AIPlanet>();
            // First pass over all planets, which only classifies them and issues no commands, so
            // the lists it builds are complete before any unit is routed.
            foreach (AIPlanet p in AILoop.Instance.globalPlanetsInternal.Values)
            {
                allPlanets.Add(p);
                workingUnitRollup = p.Units[PlayerNumber];
                if (AIPlayer.AreSameTeam(p.ControllingPlayer, PlayerNumber))
                {
                    if (p.IsHomePlanet)
                    {
                        // A candidate is replaced only while it is null or belongs to a teammate
                        // rather than this player, so the first qualifying home that this player
                        // controls itself sticks, and an ally's home can be displaced by this
                        // player's own.
                        if (workingUnitRollup.EnemyUnits.Count > 0 && workingUnitRollup.CommandStations.Count > 0
                            && workingUnitRollup.CommandStations[0].Health < workingUnitRollup.CommandStations[0].UnitType.MaxHealth
                            && (myAIHomeThatNeedsHelp == null || myAIHomeThatNeedsHelp.ControllingPlayer != workingPlayer.Number))
                            myAIHomeThatNeedsHelp = p;
                    }
                    else if (p.IsCoreAIPlanet && workingUnitRollup.EnemyUnits.Count >= 600)
                        myAICorePlanets.Add(p);
                }
                else if(p.ControllingPlayer >= 0)
                    planetsWithSomethingThatIAttack.Add(p);
            }
            bool enemiesInPlanet, planetIsOurs;
            FInt weakestForceFieldPower, attackPowerAgainstThis;
            AIUnit irreplaceableWithNoForceField, weakestForceField;
            int numRelaxedFirepower;
            int humanUnitThreat;
            string MultiTargetList;
            AIPlayer otherPlayer;
            int processedWormholeShips, halfwayPointPathInWormholeCount;
            AIPlanet planetWithSomethingINeedToAttack = null, planetWithStuffINeed = null, humanPlanetTarget = null, aiPlanetTarget = null;
            List<AIPlanet> pathToTargetPlanetNoPlayer = null;
            List<AIPlanet> pathToTargetHumanPlanet = null, pathToTargetAIPlanet = null;
            string targetPathString = "", targetPathToPlanetWithSomethingINeedToAttack = "",
                    targetPathToHumanPlanet = "", targetPathToAIPlanet = "";

            bool successfulSpecialForcesDestination = false, overridableCommand = false,
                AlsoAttackIrreplaceableStuff, useStrongTargetChoice, useWeakTargetChoice;

            // The integer difficulty gates many behaviours below: 5 and up enables threat scoring,
            // irreplaceable targeting and firepower stances, 6 and up prefers weakly defended
            // targets, 7 and up lets retreating ships strike an unshielded irreplaceable, and
            // below 4 prefers strongly defended ones.
            int AIDifficulty = workingPlayer.AIDifficulty.IntValue;
            // Passed to GetAttackPowerAgainstThis when building each ship's candidate targets, so
            // from difficulty 5 irreplaceable units are included in the attack-power calculation.
            AlsoAttackIrreplaceableStuff = AIDifficulty >= 5;
            // Second pass; the per-planet variables declared above are reused across iterations,
            // which is why several of them are reset explicitly at the start of each branch.
            foreach (AIPlanet p in AILoop.Instance.globalPlanetsInternal.Values)
            {
                workingUnitRollup = p.Units[PlayerNumber];
                planetIsOurs = AIPlayer.AreSameTeam(p.ControllingPlayer, workingPlayer.Number);
                // Reset before the empty-planet check so nothing from the previous planet survives
                // into this one, including the force-field choice used by the targeting branches.
                IrreplaceableUnits.Clear();
                irreplaceableWithNoForceField = null;
                weakestForceField = null;
                weakestForceFieldPower = Mat.Zero;
                // Planets where this player has no units are skipped entirely; no commands can be
                // issued there.
                if (workingUnitRollup.Units.Count == 0)
                    continue;

                // Refreshes each wormhole's cached nearby military power for this player before
                // the planet is processed; null entries in the wormhole array are tolerated.
                foreach (AIPlanet.AIPlanetWormhole owh in p.Wormholes)
                {
                    if (owh != null)
                        owh.RecalculateNearbyMilitaryUnitPower(p, PlayerNumber);
                }

                // Starts from any enemy presence and then narrows it: fully cloaked and dead
                // enemies are ignored, and from difficulty 5 the remaining ones must add up to a
                // threat score before the planet counts as contested.
                enemiesInPlanet = workingUnitRollup.EnemyUnits.Count > 0;
                if (enemiesInPlanet)
                {
                    humanUnitThreat = 0;
                    // Cleared here so only the checks below can set it back to true.
                    enemiesInPlanet = false;
                    foreach (AIUnit workingEnemyUnit in workingUnitRollup.EnemyUnits)
                    {
                        if (workingEnemyUnit.CloakingLevel == CloakingLevel.Full)
                            continue;
                        if (workingEnemyUnit.Health <= 0)
                            continue;
                        // Below difficulty 5 there is no weighting: the first visible living enemy
                        // marks the planet contested and the scan stops.
                        if (AIDifficulty < 5)
                        {
                            enemiesInPlanet = true;
                            break;
                        }
                        // Irreplaceables add 300 each, enough on their own to contest even a
                        // planet this player does not own. Units flagged irreplaceable only off AI
                        // planets count this way only when the planet is not ours.
                        if (workingEnemyUnit.UnitType.AIIsIrreplaceable || (!planetIsOurs && workingEnemyUnit.UnitType.AIIsIrreplaceableNonAIPlanetOnly))
                        {
                            if (workingEnemyUnit.CloakingLevel != CloakingLevel.Full)
                                humanUnitThreat += 300;
                            continue;
                        }
                        // Each continue inside these switches moves to the next enemy unit. Worked
                        // example on a planet we do not own, with fewer than 100 own mobile
                        // military: one transport (100) plus two metal harvesters (100 each)
                        // totals 300 and contests it. With 100 or more own mobile military at
                        // difficulty above 5, harvesters drop to 1 and colony ships to 50, so
                        // economy targets rarely count.
                        switch (workingEnemyUnit.UnitType.ShipType)
                        {
                            case ShipType.Colony_Ship:
                                if (workingUnitRollup.ExtendedMobileMilitary.Count >= 100 && AIDifficulty > 5)
                                    humanUnitThreat += 50;
                                else
                                    humanUnitThreat += 300;
                                continue;
                            case ShipType.Transport:
                                humanUnitThreat += 100;
                                continue;
                            case ShipType.Command_Station:
                                humanUnitThreat += 300;
                                continue;
                            case ShipType.Golem:
                                humanUnitThreat += 1000;
                                continue;
                            // Scouts only add to the score on our own planets; elsewhere they are
                            // ignored.
                            case ShipType.Scout:
                                if (!planetIsOurs)
                                    continue;
                                humanUnitThreat += 300;
                                continue;
                        }
                        // Reached only for units whose ShipType matched none of the cases above,
                        // so ships already scored by type are not scored again by object type.
                        switch (workingEnemyUnit.UnitType.Type)
                        {
                            case ForegroundObjectType.AdvancedFactory:
                            case ForegroundObjectType.CaptiveHumanSettlement:
                                humanUnitThreat += 300;
                                continue;
                            case ForegroundObjectType.EnergyReactorII:
                            case ForegroundObjectType.EnergyReactorIII:
                                if (workingUnitRollup.ExtendedMobileMilitary.Count >= 100 && AIDifficulty > 5)
                                    humanUnitThreat += 100;
                                else
                                    humanUnitThreat += 300;
                                continue;
                            case ForegroundObjectType.EnergyReactor:
                            case ForegroundObjectType.MetalHarvester:
                            case ForegroundObjectType.CrystalHarvester:
                            case ForegroundObjectType.CrystalManufactory:
                            case ForegroundObjectType.MetalManufactory:
                                if (workingUnitRollup.ExtendedMobileMilitary.Count >= 100 && AIDifficulty > 5)
                                    humanUnitThreat += 1;
                                else
                                    humanUnitThreat += 100;
                                continue;
                        }
                        // Ordinary mobile military adds just 1 and only on our planets, which is
                        // still enough there because our threshold below is 1.
                        if (!workingEnemyUnit.UnitType.IsStarship && workingEnemyUnit.UnitType.IsExtendedMobileMilitary)
                        {
                            if (planetIsOurs)
                                humanUnitThreat += 1;
                        }
                    }
                    // Threshold differs by ownership: any score of 1 or more contests our own
                    // planet, while a planet we do not own needs at least 300, for example one
                    // irreplaceable or three standard 100-point targets.
                    if (planetIsOurs)
                    {
                        if (humanUnitThreat >= 1)
                            enemiesInPlanet = true;
                    }
                    else if (humanUnitThreat >= 300)
                        enemiesInPlanet = true;
                }

                // AllCommandStations also lists our own and allied stations, so those are skipped;
                // only the first visible non-allied station is added, giving at most one station
                // per planet.
                foreach (AIUnit workingAIUnit in workingUnitRollup.AllCommandStations)
                {
                    if (Player.AreSameTeam(workingAIUnit.PlayerNumber, PlayerNumber))
                        continue;
                    if (workingAIUnit.CloakingLevel == CloakingLevel.Full)
                        continue;
                    IrreplaceableUnits.Add(workingAIUnit);
                    break;
                }
                // From difficulty 5 the rollup's enemy irreplaceables join the station. On our own
                // planets, units marked irreplaceable only on non-AI planets are left out,
                // matching the scoring rule above.
                if (AIDifficulty >= 5)
                {
                    foreach (AIUnit workingAIUnit in workingUnitRollup.EnemyIrreplaceables)
                    {
                        if (workingAIUnit.CloakingLevel == CloakingLevel.Full)
                            continue;
                        if (planetIsOurs && workingAIUnit.UnitType.AIIsIrreplaceableNonAIPlanetOnly)
                            continue;
                        IrreplaceableUnits.Add(workingAIUnit);
                    }
                }
                // Three passes choose one irreplaceable that has no strong force field over it:
                // first a home orbital command station, then any non-command-station unit, then
                // anything left. RecalculateIsProtectedBy is called before each
                // ProtectedByStrongForceField read so the check uses current data.
                if (IrreplaceableUnits.Count > 0)
                {
                    foreach (AIUnit workingAIUnit in IrreplaceableUnits)
                    {
                        if (workingAIUnit.UnitType.Type == ForegroundObjectType.OrbitalCommandStationHome)
                        {
                            workingAIUnit.RecalculateIsProtectedBy();
                            if (workingAIUnit.ProtectedByStrongForceField == null)
                            {
                                irreplaceableWithNoForceField = workingAIUnit;
                                break;
                            }
                        }
                    }
                    if (irreplaceableWithNoForceField == null)
                        foreach (AIUnit workingAIUnit in IrreplaceableUnits)
                        {
                            if (workingAIUnit.UnitType.ShipType != ShipType.Command_Station)
                            {
                                workingAIUnit.RecalculateIsProtectedBy();
                                if (workingAIUnit.ProtectedByStrongForceField == null)
                                {
                                    irreplaceableWithNoForceField = workingAIUnit;
                                    break;
                                }
                            }
                        }
                    if (irreplaceableWithNoForceField == null)
                        foreach (AIUnit workingAIUnit in IrreplaceableUnits)
                        {
                            workingAIUnit.RecalculateIsProtectedBy();
                            if (workingAIUnit.ProtectedByStrongForceField == null)
                            {
                                irreplaceableWithNoForceField = workingAIUnit;
                                break;
                            }
                        }
                    // The firepower bar for attacking this target: zero for a home orbital command
                    // station, otherwise the nearby military power around the chosen unit. When
                    // nothing unshielded was found the bar is zero as well.
                    if (irreplaceableWithNoForceField != null)
                    {
                        irreplaceableWithNoForceField.RecalculateIsProtectedBy();
                        if (irreplaceableWithNoForceField.Type == ForegroundObjectType.OrbitalCommandStationHome)
                            weakestForceFieldPower = Mat.Zero;
                        else
                            weakestForceFieldPower = irreplaceableWithNoForceField.NearbyMilitaryUnitPower;
                    }
                    else
                        weakestForceFieldPower = Mat.Zero;
                }

                // If the chosen irreplaceable reports a protecting field after the recalculation,
                // that field becomes the one to break, ahead of the weakest-field scan below.
                if (irreplaceableWithNoForceField != null && irreplaceableWithNoForceField.ProtectedByStrongForceField != null)
                {
                    weakestForceField = irreplaceableWithNoForceField.ProtectedByStrongForceField;
                } 
                // Otherwise picks the enemy force field with the least nearby military power; the
                // comparison is strict, so on a tie the first field in the rollup wins.
                if (weakestForceField == null)
                {
                    foreach (AIUnit fieldUnit in workingUnitRollup.EnemyForceFields)
                    {
                        if (weakestForceField == null)
                            weakestForceField = fieldUnit;
                        else if (fieldUnit.NearbyMilitaryUnitPower < weakestForceField.NearbyMilitaryUnitPower)
                            weakestForceField = fieldUnit;
                    }
                }
                // Units with the home-hunting flag and no current command either get marked as
                // busy or are sent after a station. Setting LastAICommand to 1 makes it positive,
                // so later LastAICommand > 0 checks in this pass treat the unit as already
                // ordered.
                foreach (AIUnit workingUnit in workingUnitRollup.UnitsWithUniqueBehavior)
                {
                    if (workingUnit.UnitType.AIHuntsHumanHomeCommandStations && workingUnit.LastAICommand <= 0)
                    {
                        if(workingUnit.NextWormholePathPlanet != null)
                        {
                            workingUnit.LastAICommand = 1;
                            continue;
                        }
                        if(workingUnit.ObjectToKill != null && workingUnit.Type == ForegroundObjectType.OrbitalCommandStationHome)
                        {
                            workingUnit.LastAICommand = 1;
                            continue;
                        }
                        bool hasKnownTarget = false;
                        // Attack is called without override, so once one call has stamped the
                        // unit's LastAICommand with a positive value the remaining calls return
                        // early; in that case only the first living station below player number 8
                        // is targeted.
                        foreach (var cmd in workingUnitRollup.AllCommandStations)
                        {
                            if (cmd.PlayerNumber < 8 && cmd.Health > 0)
                            {
                                hasKnownTarget = true;
                                Attack(workingUnit, cmd.FGObjectNumber.ToString(), -1, false, 1);
                            }
                        }
                        // With no station on this planet the unit is routed toward the nearest
                        // human homeworld; a null or empty path string leaves the unit unordered.
                        if (!hasKnownTarget)
                        {
                            string result = AIRouting.ConvertPathToString(AIRouting.FindShortestPathToHumanHomeworld(workingUnit.CurrentPlanet));
                            if (result != null && result != "")
                                SetWormholePath(workingUnit, result, true);
                        }
                    }
                }
                // The field is attacked only when it matters: either no unshielded irreplaceable
                // exists here, or the chosen one sits under exactly this field.
                if (weakestForceField != null)
                {
                    if ((irreplaceableWithNoForceField == null)
                        || (irreplaceableWithNoForceField.ProtectedByStrongForceField == weakestForceField))
                    {
                        // Converts cycles per second into cycles per minute so each attacker's
                        // shot rate can be derived. Example: at 10 cycles per second, cps is 600;
                        // an attacker with AttackRecharge 30 fires 20 times a minute and with 50
                        // power against the field contributes 1000.
                        FInt cps = (FInt)Configuration.CyclesPerSecond * 60;
                        FInt totalAttackPowerInMinute = Mat.Zero;
                        foreach (AIUnit workingAIUnit in workingUnitRollup.AttacksForceFields)
                        {
                            attackPowerAgainstThis = (FInt)weakestForceField.GetAttackPowerAgainstThis(workingAIUnit, false);
                            totalAttackPowerInMinute += (cps / workingAIUnit.UnitType.AttackRecharge) * attackPowerAgainstThis;
                        }
                        // Commits only when the combined one-minute damage of every force-field
                        // attacker here at least equals the field's current health; otherwise no
                        // unit is ordered and the field is left alone.
                        if (totalAttackPowerInMinute >= weakestForceField.Health)
                        {
                            // When the chosen irreplaceable lies under this field, the attackers
                            // are aimed at the irreplaceable itself rather than at the field.
                            AIUnit theTargetToKill = weakestForceField;
                            if (irreplaceableWithNoForceField != null && irreplaceableWithNoForceField.ProtectedByStrongForceField == weakestForceField)
                                theTargetToKill = irreplaceableWithNoForceField;
                            foreach (AIUnit workingAIUnit in workingUnitRollup.AttacksForceFields)
                            {
                                // Only units with no command and no current kill target are
                                // ordered; the attack is issued with override allowed.
                                if (workingAIUnit.LastAICommand <= 0 && workingAIUnit.ObjectToKill == null && theTargetToKill != null)
                                    Attack(workingAIUnit, theTargetToKill.FGObjectNumber.ToString(), -1, true, 1);
                            }
                        }
                    }
                }


                // Both stances start false for every planet; only the firepower block below can
                // set them.
                useWeakTargetChoice = false;
                useStrongTargetChoice = false;

                // Stances are chosen only at difficulty 5 and up, on contested planets this player
                // does not own.
                if (enemiesInPlanet && AIDifficulty >= 5 && !planetIsOurs)
                {
                    // Recomputes allied and enemy firepower from scratch for player slots 0 to 9,
                    // splitting each slot's BasicFirepowerRating by team; empty slots are skipped.
                    workingUnitRollup.WorkingEnemyFirepower = Mat.Zero;
                    workingUnitRollup.WorkingAlliedFirepower = Mat.Zero;
                    for (int i = 0; i < 10; i++)
                    {
                        otherPlayer = AILoop.Instance.players[i];
                        if (otherPlayer != null)
                        {
                            if (AIPlayer.AreSameTeam(PlayerNumber, i))
                                workingUnitRollup.WorkingAlliedFirepower += p.Units[i].BasicFirepowerRating;
                            else
                                workingUnitRollup.WorkingEnemyFirepower += p.Units[i].BasicFirepowerRating;
                        }
                    }

                    // On enemy home planets both stances compare against the same scaled enemy
                    // value, so at most one can be true and an exact tie leaves both false.
                    if (p.IsHomePlanet && !planetIsOurs)
                    {
                        useWeakTargetChoice = workingUnitRollup.WorkingAlliedFirepower < (workingUnitRollup.WorkingEnemyFirepower * FInt.FromParts(0, 500));
                        useStrongTargetChoice = (workingUnitRollup.WorkingEnemyFirepower * FInt.FromParts(0, 500)) < workingUnitRollup.WorkingAlliedFirepower;
                    }
                    else
                    {
                        // Elsewhere the bar is twice the enemy firepower. Example: enemy 100 gives
                        // a bar of 200; allied 150 selects the weak stance, allied 250 the strong
                        // stance, and exactly 200 selects neither.
                        useWeakTargetChoice = workingUnitRollup.WorkingAlliedFirepower < (workingUnitRollup.WorkingEnemyFirepower * 2);
                        useStrongTargetChoice = (workingUnitRollup.WorkingEnemyFirepower * 2) < workingUnitRollup.WorkingAlliedFirepower;
                    }
                    // An unshielded irreplaceable replaces the strong-stance test with a
                    // comparison against its own power bar. Example: a bar of 400 against allied
                    // firepower of 500 makes the stance strong, which then cancels any weak
                    // stance.
                    if (!planetIsOurs && irreplaceableWithNoForceField != null)
                    {
                        if (irreplaceableWithNoForceField.Type == ForegroundObjectType.OrbitalCommandStationHome)
                            useStrongTargetChoice = (weakestForceFieldPower * FInt.FromParts(0, 300)) < workingUnitRollup.WorkingAlliedFirepower;
                        else
                            useStrongTargetChoice = weakestForceFieldPower < workingUnitRollup.WorkingAlliedFirepower;
                        if (useStrongTargetChoice)
                            useWeakTargetChoice = false;

                    }

                    // The weak stance survives only if more than half of our mobile military have
                    // been on this planet longer than 30 game seconds. Example: 10 ships give a
                    // halfway mark of 5, so a sixth long-stayed ship is needed; with no ships the
                    // loop never runs and the stance stays false.
                    if (useWeakTargetChoice && !preferNonWarzonePlanetsWhenPossible)
                    {
                        useWeakTargetChoice = false;
                        processedWormholeShips = 0;
                        halfwayPointPathInWormholeCount = workingUnitRollup.ExtendedMobileMilitary.Count / 2;
                        foreach (AIUnit workingUnit in workingUnitRollup.ExtendedMobileMilitary)
                        {
                            if (workingUnit.LastCurrentPlanetSetGameSecond + 30 < AILoop.Instance.GameSecond)
                                processedWormholeShips++;
                            if (processedWormholeShips > halfwayPointPathInWormholeCount)
                            {
                                useWeakTargetChoice = true;
                                break;
                            }
                        }
                    }
                }

                // Uncontested planet: idle warships are sent to other planets, but only when at
                // least one planet held by another team exists to aim at.
                if (!enemiesInPlanet)
                {
                    if (planetsWithSomethingThatIAttack.Count > 0)
                    {
                        // Targets and path strings are reset per planet so a path computed for the
                        // previous planet is never reused here.
                        planetWithSomethingINeedToAttack = null;
                        planetWithStuffINeed = null;
                        aiPlanetTarget = null;
                        humanPlanetTarget = null;
                        pathToTargetPlanetNoPlayer = null;
                        pathToTargetAIPlanet = null;
                        pathToTargetHumanPlanet = null;
                        targetPathString = "";
                        targetPathToAIPlanet = "";
                        targetPathToHumanPlanet = "";
                        targetPathToPlanetWithSomethingINeedToAttack = "";

                        // Only ever set to true in this method, so the destination block below is
                        // recomputed for every eligible unit.
                        successfulSpecialForcesDestination = true;
                        // Random gate for sending special forces toward the spread-out command
                        // posts. Next(0, 200) yields 0 to 199, so at difficulty 7 it passes on 7
                        // of the 200 possible rolls.
                        overridableCommand = AILoop.Instance.AIRandom.Next(0, 200) < workingPlayer.AIDifficulty;

                        foreach (AIUnit workingUnit in workingUnitRollup.Units)
                        {
                            // Skips units not in normal action status and units already stamped
                            // with a command from the current AI round.
                            if (workingUnit.ActionStatus != ActionStatus.Normal
                                || workingUnit.LastAICommand >= AILoop.Instance.LastAICommand)
                                continue;
                            // Units coordinated by the object they guard are handed to
                            // CoordinatedShipTactics first; processing continues only when that
                            // call returns true.
                            if (workingUnit.GuardingObjectNumber > 0
                                && workingUnit.BeingCoordinatedByGuardedObject
                                && workingUnit.GuardingObject != null
                                && workingUnit.GuardingObject.UnitType != null
                                && !AIUnitCoordination.CoordinatedShipTactics(workingUnit, workingUnit.GuardingObject.UnitType.AICoordinatorType))
                                continue;
                            // Mobile force field generators are never routed from this branch.
                            if (workingUnit.Type == ForegroundObjectType.MobileForceFieldGenerator)
                                continue;
                            // Guards stay with what they guard and always end with continue. A
                            // coordinated guard on another planet with no path yet is routed there
                            // without override; otherwise it moves to the guarded object's
                            // position.
                            if (workingUnit.GuardingObjectNumber > 0)
                            {
                                if (workingUnit.EffectiveMoveSpeed <= 0 && !workingUnit.UnitType.UsesTeleportation)
                                    continue;
                                if (workingUnit.BeingCoordinatedByGuardedObject && workingUnit.GuardingObject.CurrentPlanet != null
                                     && workingUnit.GuardingObject.CurrentPlanet != workingUnit.CurrentPlanet
                                        && workingUnit.NextWormholePathPlanet == null)
                                    SetWormholePath(workingUnit, AIRouting.ConvertPathToString(AIRouting.FindShortestPathBetweenPlanets(workingUnit.CurrentPlanet, workingUnit.GuardingObject.CurrentPlanet, true)), false);
                                else if ((workingUnit.EffectiveMoveSpeed > 0 || workingUnit.UnitType.UsesTeleportation)
                                    && workingUnit.GuardingObject != null
                                    && workingUnit.GuardingObject != workingUnit)
                                {
                                    Point guardingObjectLocationCenter = workingUnit.GuardingObject.LocationCenter;
                                    int approxDistanceBetweenPoints = Mat.ApproxDistanceBetweenPointsFast(guardingObjectLocationCenter, workingUnit.LocationCenter);
                                    // A coordinated guard more than 2000 units away closes in with
                                    // speed argument 0, then matches the guarded object's
                                    // destination and speed; an uncoordinated guard is only pulled
                                    // back once more than 11000 units away.
                                    if (workingUnit.BeingCoordinatedByGuardedObject)
                                    {
                                        if (approxDistanceBetweenPoints > 2000)
                                            Move(workingUnit, guardingObjectLocationCenter, 0);
                                        else
                                            Move(workingUnit, Mat.IsPointEmpty(workingUnit.GuardingObject.DestinationPoint) ? guardingObjectLocationCenter : workingUnit.GuardingObject.DestinationPoint, workingUnit.GuardingObject.EffectiveMoveSpeed);
                                    }
                                    else
                                    {
                                        if (approxDistanceBetweenPoints > 11000)
                                            Move(workingUnit, guardingObjectLocationCenter, 0);
                                    }
                                }
                                continue;
                            }
                            // Non-combat units, units without attack power and immobile types are
                            // not routed. Planetary roamers that are not special forces stay on
                            // our own planets.
                            if (workingUnit.UnitType.AIUsesNonCombatTactics || workingUnit.UnitType.AttackPower <= 0 || workingUnit.UnitType.MoveSpeed <= 0)
                                continue;
                            if (workingUnit.UnitType.IsPlanetaryRoamer && !workingUnit.IsSpecialForces && planetIsOurs)
                                continue;
                            // Units already on a wormhole path or whose destination is AI-blocking
                            // are left alone so their current order is not replaced.
                            if (workingUnit.NextWormholePathPlanet != null)
                                continue;

                            if (workingUnit.IsDestinationAIBlocking)
                                continue;

                            if (successfulSpecialForcesDestination)
                            {
                                List<AIUnit> sfcps;
                                // FindDistancesFromPlanets overwrites the shared
                                // WorkingDistanceFromTargetPlanet values, so each sort must
                                // directly follow its own distance call; this block, the one below
                                // and the attack-planet scan each recompute them first.
                                if (overridableCommand)
                                {
                                    AIRouting.FindDistancesFromPlanets(true, new AIPlanet[] { p });

                                    // The special-forces post list is shuffled in place before
                                    // sorting, which varies the choice among posts in the same
                                    // distance band.
                                    sfcps = workingPlayer.UnitsByType[ForegroundObjectType.SpecialForcesCommandPost];
                                    Configuration.Randomize(sfcps, AILoop.Instance.AIRandom);
                                    pathInWormholeUnits.Clear();
                                    foreach (AIUnit ai in sfcps)
                                    {
                                        if (ai.CurrentPlanet.WorkingDistanceFromTargetPlanet > 0)
                                            pathInWormholeUnits.Add(ai);
                                    }
                                    // Bucketed order, farthest band first: each step puts the post
                                    // whose distance exceeds 1, 2, 3 and then 8 ahead of one that
                                    // does not. Example: posts at distances 2, 5 and 12 sort as
                                    // 12, then 5, then 2. Posts in the same band keep no fixed
                                    // order.
                                    pathInWormholeUnits.Sort((AIUnit s1, AIUnit s2) =>
                                    {
                                        int dif = (s2.CurrentPlanet.WorkingDistanceFromTargetPlanet > 1).CompareTo(s1.CurrentPlanet.WorkingDistanceFromTargetPlanet > 1);
                                        if (dif == 0) dif = (s2.CurrentPlanet.WorkingDistanceFromTargetPlanet > 2).CompareTo(s1.CurrentPlanet.WorkingDistanceFromTargetPlanet > 2);
                                        if (dif == 0) dif = (s2.CurrentPlanet.WorkingDistanceFromTargetPlanet > 3).CompareTo(s1.CurrentPlanet.WorkingDistanceFromTargetPlanet > 3);
                                        if (dif == 0) dif = (s2.CurrentPlanet.WorkingDistanceFromTargetPlanet > 8).CompareTo(s1.CurrentPlanet.WorkingDistanceFromTargetPlanet > 8);
                                        return dif;
                                    });
                                    foreach (AIUnit ai in pathInWormholeUnits)
                                    {
                                        if (ai.CurrentPlanet != p)
                                        {
                                            planetWithStuffINeed = ai.CurrentPlanet;
                                            break;
                                        }
                                    }
                                }

                                // The same post search with the routing flag false chooses
                                // aiPlanetTarget, which later feeds the string named
                                // targetPathToHumanPlanet.
                                AIRouting.FindDistancesFromPlanets(false, new AIPlanet[] { p });

                                sfcps = workingPlayer.UnitsByType[ForegroundObjectType.SpecialForcesCommandPost];
                                Configuration.Randomize(sfcps, AILoop.Instance.AIRandom);
                                pathInWormholeUnits.Clear();
                                foreach (AIUnit ai in sfcps)
                                {
                                    if (ai.CurrentPlanet.WorkingDistanceFromTargetPlanet > 0)
                                        pathInWormholeUnits.Add(ai);
                                }
                                pathInWormholeUnits.Sort((AIUnit s1, AIUnit s2) =>
                                {
                                    int dif = (s2.CurrentPlanet.WorkingDistanceFromTargetPlanet > 1).CompareTo(s1.CurrentPlanet.WorkingDistanceFromTargetPlanet > 1);
                                    if (dif == 0) dif = (s2.CurrentPlanet.WorkingDistanceFromTargetPlanet > 2).CompareTo(s1.CurrentPlanet.WorkingDistanceFromTargetPlanet > 2);
                                    if (dif == 0) dif = (s2.CurrentPlanet.WorkingDistanceFromTargetPlanet > 3).CompareTo(s1.CurrentPlanet.WorkingDistanceFromTargetPlanet > 3);
                                    if (dif == 0) dif = (s2.CurrentPlanet.WorkingDistanceFromTargetPlanet > 8).CompareTo(s1.CurrentPlanet.WorkingDistanceFromTargetPlanet > 8);
                                    return dif;
                                });
                                foreach (AIUnit ai in pathInWormholeUnits)
                                {
                                    if (ai.CurrentPlanet != p)
                                    {
                                        aiPlanetTarget = ai.CurrentPlanet;
                                        break;
                                    }
                                }

                                AIRouting.FindDistancesFromPlanets(true, new AIPlanet[] { p });

                                // The first attack planet becomes the candidate; a later one
                                // replaces it only if it is strictly closer and a roll of Next(0,
                                // 100) exceeds 50, which is 49 of 100 outcomes. Because && binds
                                // tighter than ||, no roll is drawn while the candidate is null or
                                // the planet is not closer.
                                foreach (AIPlanet pl in planetsWithSomethingThatIAttack)
                                {
                                    if (planetWithSomethingINeedToAttack == null
                                        || planetWithSomethingINeedToAttack.WorkingDistanceFromTargetPlanet > pl.WorkingDistanceFromTargetPlanet
                                            && AILoop.Instance.AIRandom.Next(0, 100) > 50)
                                        planetWithSomethingINeedToAttack = pl;
                                }
                                if (planetWithSomethingINeedToAttack == null)
                                {
                                    planetWithSomethingINeedToAttack = planetsWithSomethingThatIAttack[0];
                                }

                                // Our home planet that needs help outranks everything; otherwise
                                // one contested core planet is chosen at random, and with neither
                                // humanPlanetTarget stays null.
                                if (myAIHomeThatNeedsHelp != null)
                                    humanPlanetTarget = myAIHomeThatNeedsHelp;
                                else if (myAICorePlanets.Count > 0)
                                    humanPlanetTarget = myAICorePlanets[AILoop.Instance.AIRandom.Next(0, myAICorePlanets.Count)];

                                // The path names cross over: targetPathString leads to the planet
                                // to attack, targetPathToHumanPlanet to aiPlanetTarget,
                                // targetPathToAIPlanet to planetWithStuffINeed, and
                                // targetPathToPlanetWithSomethingINeedToAttack to the defence
                                // target.
                                pathToTargetPlanetNoPlayer = AIRouting.FindShortestPathBetweenPlanets(p, planetWithSomethingINeedToAttack, true);
                                targetPathString = AIPlanetListToColonDelimitedString(pathToTargetPlanetNoPlayer);
                                pathToTargetHumanPlanet = AIRouting.FindShortestPathBetweenPlanets(p, aiPlanetTarget, false);
                                targetPathToHumanPlanet = AIPlanetListToColonDelimitedString(pathToTargetHumanPlanet);
                                // The path to planetWithStuffINeed is built only when
                                // overridableCommand is true, which is the only case where the
                                // special-forces branch below can use it.
                                if (overridableCommand)
                                {
                                    pathToTargetAIPlanet = AIRouting.FindShortestPathBetweenPlanets(p, planetWithStuffINeed, true);
                                    targetPathToAIPlanet = AIPlanetListToColonDelimitedString(pathToTargetAIPlanet);
                                }
                                if(humanPlanetTarget != null)
                                { 
                                    pathToTargetPlanetNoPlayer = AIRouting.FindShortestPathBetweenPlanets(p, humanPlanetTarget, true);
                                    targetPathToPlanetWithSomethingINeedToAttack = AIPlanetListToColonDelimitedString(pathToTargetPlanetNoPlayer);
                                }
                            }

                            // Precedence per unit: defending our own planet first, then special
                            // forces routes, then the attack planet. SetWormholePath ignores an
                            // empty string, so a unit without a route stays unordered.
                            if (targetPathToPlanetWithSomethingINeedToAttack != "")
                                SetWormholePath(workingUnit, targetPathToPlanetWithSomethingINeedToAttack, true);
                            else if (workingUnit.IsSpecialForces)
                            {
                                // Special forces whose ship level exceeds the last wave tech level
                                // plus one, or that lost the random gate, go to aiPlanetTarget.
                                // Example: LastWaveTechLevel 2 and ShipLevel 4 gives 4 > 3, so
                                // that route is taken.
                                if(workingUnit.UnitType.ShipLevel > (workingPlayer.LastWaveTechLevel + 1) || !overridableCommand)
                                    SetWormholePath(workingUnit, targetPathToHumanPlanet, true);
                                else
                                    SetWormholePath(workingUnit, targetPathToAIPlanet, true);
                            }
                            else
                                SetWormholePath(workingUnit, targetPathString, true);
                        }
                    }
                }
                else
                {
                    // Weak stance on a contested planet: free warships pull out to another planet,
                    // and the trailing continue skips the strong and targeting branches for this
                    // planet.
                    if (useWeakTargetChoice && !preferNonWarzonePlanetsWhenPossible)
                    {
                        humanPlanetTarget = null;
                        pathToTargetPlanetNoPlayer = null;
                        targetPathString = "";
                        successfulSpecialForcesDestination = true;
                        foreach (AIUnit workingUnit in workingUnitRollup.Units)
                        {
                            if(workingUnit.ActionStatus != ActionStatus.Normal)
                                continue;
                            // This branch skips any unit with a positive LastAICommand, not just
                            // units stamped in the current round.
                            if (workingUnit.LastAICommand > 0)
                                continue;
                            if (workingUnit.GuardingObjectNumber > 0
                                && workingUnit.BeingCoordinatedByGuardedObject
                                && workingUnit.GuardingObject != null
                                && workingUnit.GuardingObject.UnitType != null
                                && !AIUnitCoordination.CoordinatedShipTactics(workingUnit, workingUnit.GuardingObject.UnitType.AICoordinatorType))
                                continue;                                                                       
                            if (workingUnit.UnitType.AIUsesNonCombatTactics 
                                || workingUnit.UnitType.AttackPower <= 0 
                                || workingUnit.UnitType.MoveSpeed <= 0)
                                continue;
                            if (workingUnit.NextWormholePathPlanet != null)
                                continue;
                            if (workingUnit.IsDestinationAIBlocking)
                                continue;

                            // Ships already attacking a strong stationary force field or one of
                            // this planet's irreplaceables keep that target instead of retreating.
                            if (workingUnit.ObjectToKill != null)
                            {
                                if (workingUnit.ObjectToKill.UnitType.CreatesForceField
                                    && !workingUnit.ObjectToKill.UnitType.IsWeakForceField
                                    && !workingUnit.ObjectToKill.UnitType.IsShipBasedForceField)
                                    continue;
                                if (IrreplaceableUnits.Contains(workingUnit.ObjectToKill))
                                    continue;
                            }

                            // At difficulty 7 and up, a retreating ship still strikes an
                            // unshielded irreplaceable if one exists.
                            if (irreplaceableWithNoForceField != null && irreplaceableWithNoForceField.ProtectedByStrongForceField == null && AIDifficulty >= 7)
                            {
                                Attack(workingUnit, irreplaceableWithNoForceField.FGObjectNumber.ToString(), -1, true, 1);
                                continue;
                            }

                            if (successfulSpecialForcesDestination)
                            {
                                // All planets are shuffled and copied, then sorted with the same
                                // farthest-band-first comparer as the post search, so the retreat
                                // goes to the first planet other than this one in that order.
                                AIRouting.FindDistancesFromPlanets(true, new AIPlanet[] { p });

                                Configuration.Randomize(allPlanets, AILoop.Instance.AIRandom);
                                preferNonREPlanets.Clear();
                                foreach (AIPlanet pl in allPlanets)
                                {
                                    preferNonREPlanets.Add(pl);
                                }
                                preferNonREPlanets.Sort((AIPlanet s1, AIPlanet s2) =>
                                {
                                    int dif = (s2.WorkingDistanceFromTargetPlanet > 1).CompareTo(s1.WorkingDistanceFromTargetPlanet > 1);
                                    if (dif == 0) dif = (s2.WorkingDistanceFromTargetPlanet > 2).CompareTo(s1.WorkingDistanceFromTargetPlanet > 2);
                                    if (dif == 0) dif = (s2.WorkingDistanceFromTargetPlanet > 3).CompareTo(s1.WorkingDistanceFromTargetPlanet > 3);
                                    if (dif == 0) dif = (s2.WorkingDistanceFromTargetPlanet > 8).CompareTo(s1.WorkingDistanceFromTargetPlanet > 8);
                                    return dif;
                                });
                                foreach (AIPlanet pl in preferNonREPlanets)
                                {
                                    if (pl != p)
                                    {
                                        humanPlanetTarget = pl;
                                        break;
                                    }
                                }
                                pathToTargetPlanetNoPlayer = AIRouting.FindShortestPathBetweenPlanets(p, humanPlanetTarget, true);
                                targetPathString = AIPlanetListToColonDelimitedString(pathToTargetPlanetNoPlayer);
                            }
                            // Runs for every remaining unit; an empty path string is ignored by
                            // SetWormholePath.
                            SetWormholePath(workingUnit, targetPathString, true);
                        }
                        continue;
                    }

                    // Strong stance, or the side-wide preference, with an unshielded irreplaceable
                    // on a planet we do not own: every free warship is ordered onto it with
                    // override, and continue skips the per-target ranking.
                    if ((useStrongTargetChoice || preferNonWarzonePlanetsWhenPossible) 
                        && irreplaceableWithNoForceField != null && !planetIsOurs)
                    {
                        foreach (AIUnit workingUnit in workingUnitRollup.Units)
                        {
                            if (workingUnit.ActionStatus != ActionStatus.Normal)
                                continue;
                            if (workingUnit.LastAICommand > 0)
                                continue;                                                               
                            if (workingUnit.GuardingObjectNumber > 0
                                && workingUnit.BeingCoordinatedByGuardedObject
                                && workingUnit.GuardingObject != null
                                && workingUnit.GuardingObject.UnitType != null
                                && !AIUnitCoordination.CoordinatedShipTactics(workingUnit, workingUnit.GuardingObject.UnitType.AICoordinatorType))
                                continue;

                            // Units already aimed at this irreplaceable or at another entry of
                            // IrreplaceableUnits are left on their target; Attack itself ignores
                            // units with no attack power.
                            if (workingUnit.UnitType.AIUsesNonCombatTactics
                                || workingUnit.ObjectToKill == irreplaceableWithNoForceField)
                                continue;

                            if (workingUnit.ObjectToKill != null)
                            {
                                if (IrreplaceableUnits.Contains(workingUnit.ObjectToKill))
                                    continue;
                            }

                            if (irreplaceableWithNoForceField != null)
                                Attack(workingUnit, irreplaceableWithNoForceField.FGObjectNumber.ToString(), -1, true, 1);
                        }
                        continue;
                    }

                    // Default branch: each free ship ranks the enemies on this planet and attacks
                    // the top two.
                    AIUnit smallestEnemyPlanetUnitThatIWantToAttack = null;

                    AIRouting.FindDistancesFromPlanets(true, new AIPlanet[] { p });

                    // Here posts are sorted in plain ascending distance, unlike the banded
                    // farthest-first sorts, so the nearest post with positive distance is chosen.
                    // Tractor-beam carriers are sent toward it below.
                    List<AIUnit> othersfcps = workingPlayer.UnitsByType[ForegroundObjectType.SpecialForcesCommandPost];
                    Configuration.Randomize(othersfcps, AILoop.Instance.AIRandom);
                    pathInWormholeUnits.Clear();
                    foreach (AIUnit ai in othersfcps)
                    {
                        if (ai.CurrentPlanet.WorkingDistanceFromTargetPlanet > 0)
                            pathInWormholeUnits.Add(ai);
                    }
                    pathInWormholeUnits.Sort((AIUnit s1, AIUnit s2) =>
                    {
                        return s1.CurrentPlanet.WorkingDistanceFromTargetPlanet.CompareTo(s2.CurrentPlanet.WorkingDistanceFromTargetPlanet);
                    });
                    foreach (AIUnit ai in pathInWormholeUnits)
                    {
                        smallestEnemyPlanetUnitThatIWantToAttack = ai;
                        planetWithSomethingINeedToAttack = ai.CurrentPlanet;
                        break;
                    }
                    // A path is built only when the chosen post is on another planet; a post on
                    // this planet is reached with a plain move instead.
                    if (smallestEnemyPlanetUnitThatIWantToAttack != null
                        && smallestEnemyPlanetUnitThatIWantToAttack.CurrentPlanet != p)
                    {
                        pathToTargetPlanetNoPlayer = AIRouting.FindShortestPathBetweenPlanets(p, planetWithSomethingINeedToAttack, true);
                        targetPathString = AIPlanetListToColonDelimitedString(pathToTargetPlanetNoPlayer);
                    }
                    
                    // Difficulty 6 and up favours weakly defended targets, below 4 strongly
                    // defended ones, and 4 or 5 applies neither preference in the default
                    // comparer.
                    bool chooseWeaklyDefendedTarget = AIDifficulty >= 6;
                    bool chooseStronglyDefendedTarget = AIDifficulty < 4;

                    // Reused with a new meaning: true when one of this planet's command stations
                    // was damaged within the last 30 game seconds. Example: GameSecond 500 and
                    // LastDamagedGameSecond 480 gives 480 > 470, so every candidate target counts
                    // as in range.
                    enemiesInPlanet = false;
                    foreach(AIUnit cs in workingUnitRollup.CommandStations)
                    {
                        if (cs.LastDamagedGameSecond > (AILoop.Instance.GameSecond - 30))
                        {
                            enemiesInPlanet = true;
                            break;
                        }
                    }
                    foreach (AIUnit unit in workingUnitRollup.Units)
                    {
                        if (unit.ActionStatus != ActionStatus.Normal)
                            continue;
                        if (unit.LastAICommand > 0)
                            continue;
                        if (unit.GuardingObjectNumber > 0
                            && unit.BeingCoordinatedByGuardedObject
                            && unit.GuardingObject != null
                            && unit.GuardingObject.UnitType != null
                            && !AIUnitCoordination.CoordinatedShipTactics(unit, unit.GuardingObject.UnitType.AICoordinatorType))
                            continue;

                        if (unit.UnitType.AIUsesNonCombatTactics)
                            continue;
                        // Mobile ships holding units in a tractor beam do not fight; with no
                        // current destination they head for the chosen post, then skip targeting.
                        if (unit.HasUnitsInTractorBeam && unit.EffectiveMoveSpeed > 0)
                        {
                            if (Mat.IsPointEmpty(unit.DestinationPoint) && smallestEnemyPlanetUnitThatIWantToAttack != null)
                            {
                                if (smallestEnemyPlanetUnitThatIWantToAttack.CurrentPlanet == p)
                                {
                                    Move(unit, smallestEnemyPlanetUnitThatIWantToAttack.LocationCenter, 0);
                                }
                                else
                                {
                                    SetWormholePath(unit, targetPathString, true);
                                }
                            }
                            continue;
                        }
                        // Ships sheltered by a strong force field stay inside it unless they
                        // attack with blades; ships that already have a kill target keep it.
                        if (unit.ProtectedByStrongForceField != null && !unit.UnitType.ShotIsBlades)
                            continue;
                        if (irreplaceableWithNoForceField != null && unit.ObjectToKill == irreplaceableWithNoForceField)
                            continue;
                        if (unit.ObjectToKill != null)
                            continue;

                        // Builds this ship's candidate list. Dead, fully cloaked, low-priority and
                        // effectively unkillable (MaxHealth of a billion or more) enemies are
                        // dropped first, then targets whose defences cancel this ship's weapon
                        // type.
                        WorkingUnits.Clear();
                        foreach (AIUnit attack in workingUnitRollup.EnemyUnits)
                        {
                            if (attack.Health <= 0 || attack.CloakingLevel == CloakingLevel.Full)
                                continue; // dead already
                            if (unit.CloakingLevel == CloakingLevel.Full && attack.UnitType.ShipType == ShipType.Scout)
                                continue;
                            if (attack.UnitType.VeryLowPriorityTarget || attack.UnitType.AILowPriorityTarget || attack.UnitType.MaxHealth >= 1000000000)
                                continue;
                            // Enemies under a strong force field are skipped unless this ship
                            // ignores force fields; enemies with any exo-shield types are skipped
                            // outright.
                            if (attack.ProtectedByStrongForceField != null && !unit.UnitType.IsImmuneToForceFields)
                                continue;
                            if (attack.UnitType.ExoShieldTypes.Count > 0)
                                continue;
                            if (unit.CloakingLevel != CloakingLevel.None && attack.UnitType.TachyonBeamRange > 0)
                                continue;
                            if (attack.IsProtectedByCounterMissiles && unit.UnitType.ShotIsMissile)
                                continue;
                            if (attack.IsProtectedByCounterSnipers && unit.UnitType.ShotIsSniperBlockable)
                                continue;
                            if (attack.IsProtectedByCounterDarkMatter && unit.UnitType.ShotIsDarkMatter)
                                continue;
                            // The Working* values are stored on the enemy unit itself and are
                            // overwritten for every attacking ship, so they are valid only during
                            // this ship's filtering and sort; zero power against the target drops
                            // it.
                            attack.WorkingAttackPowerAgainstThis = attack.GetAttackPowerAgainstThis(unit, AlsoAttackIrreplaceableStuff);
                            if (attack.WorkingAttackPowerAgainstThis == 0)
                                continue;
                            if (attack.UnitType.ImmuneToElectricShots && unit.UnitType.ShotIsElectric)
                                continue;

                            if (attack.UnitType.Bulletproof && unit.UnitType.ShotIsShell)
                                continue;

                            if (attack.UnitType.IsImmuneToMissiles && unit.UnitType.ShotIsMissile)
                                continue;

                            if (attack.UnitType.IsImmuneToSnipers && unit.UnitType.ShotIsSniperBlockable)
                                continue;

                            if (attack.UnitType.IsImmuneToBlades && unit.UnitType.ShotIsBlades)
                                continue;

                            // Shields above 100000 filter out the target unless this ship
                            // penetrates high shields or fires sniper shots.
                            if (attack.UnitType.ShieldRating > 100000 && !(unit.UnitType.PenetrateHighShields || unit.UnitType.ShotIsSniper))
                                continue;

                            // Teleporting ships use a fixed distance of 100; others use centre
                            // distance minus both radii. Example: centres 5000 apart with radii
                            // 300 and 200 give 4500.
                            if (unit.UnitType.UsesTeleportation)
                                attack.WorkingDistanceBetweenFull = 100;
                            else
                            {
                                attack.WorkingDistanceBetweenPart = Mat.ApproxDistanceBetweenPointsFast(attack.LocationCenter, unit.LocationCenter);
                                attack.WorkingDistanceBetweenFull = attack.WorkingDistanceBetweenPart - attack.UnitType.LoneUnitRadius - unit.UnitType.LoneUnitRadius;
                            }
                            attack.WorkingHitChance = attack.GetHitPercent(unit);
                            // An immobile ship sees only targets whose centre distance is under
                            // its attack range. A mobile ship sees everything when the target is
                            // attacking a command station or a station was recently damaged;
                            // otherwise a guard that is not a TagTeamer is limited to targets
                            // within 11000 of its guarded object.
                            if (unit.EffectiveMoveSpeed == 0 || unit.UnitType.MoveSpeed == 0)
                                attack.WorkingIsInAttackRange = attack.WorkingDistanceBetweenPart < unit.UnitType.AttackRange;
                            else
                            {
                                attack.WorkingIsInAttackRange = attack.IsAttackingCommandStation ? true : enemiesInPlanet;
                                if (!attack.WorkingIsInAttackRange)
                                {
                                    if (unit.GuardingObject != unit && workingPlayer.AIType != AIType.TagTeamer)
                                        attack.WorkingIsInAttackRange = Mat.ApproxDistanceBetweenPointsFast(unit.GuardingObject.LocationCenter, attack.LocationCenter) < 11000;
                                    else
                                        attack.WorkingIsInAttackRange = true;
                                }
                            }
                            // Immobile, non-teleporting ships also need at least a 50 percent hit
                            // chance.
                            if (unit.EffectiveMoveSpeed == 0 && !unit.UnitType.UsesTeleportation)
                            {
                                if (attack.WorkingHitChance < 50)
                                    continue;
                            }
                            if (!attack.WorkingIsInAttackRange)
                                continue;
                            // Stores both directions of attack power plus a damage fraction for
                            // the sort. Example: 250 power against a 1000 max-health target gives
                            // 0.25.
                            attack.WorkingHasAttackPenaltyAgainstThis = attack.GetHasAttackPenaltyAgainstThis(unit);
                            attack.WorkingAttackPowerAgainstEnemy = unit.GetAttackPowerAgainstThis(attack, false);
                            attack.WorkingDamagePercent = ((double)attack.WorkingAttackPowerAgainstThis) / attack.UnitType.MaxHealth;
                            WorkingUnits.Add(attack);
                        }

                        // Three orderings. In CompareTo for bool, false sorts before true, so
                        // u1.X.CompareTo(u2.X) puts targets without the flag first, while the
                        // reversed u2 form puts flagged targets, such as command stations, first.
                        if (useStrongTargetChoice)
                        {
                            // Strong stance: targets not covered by counter-all defences first,
                            // then command stations, then those without exo-shield protection
                            // unless this ship ignores force fields, then no attack penalty, then
                            // highest AIStrongestAgainstPriority.
                            WorkingUnits.Sort((AIUnit u1, AIUnit u2) =>
                            {
                                int dif = u1.IsProtectedByCounterAll.CompareTo(u2.IsProtectedByCounterAll);
                                if (dif != 0)
                                    return dif;
                                dif = (u2.UnitType.ShipType == ShipType.Command_Station).CompareTo(u1.UnitType.ShipType == ShipType.Command_Station);
                                if (dif != 0)
                                    return dif;
                                if (!unit.UnitType.IsImmuneToForceFields)
                                {
                                    dif = u1.IsProtectedByExoShield.CompareTo(u2.IsProtectedByExoShield);
                                    if (dif != 0)
                                        return dif;
                                }
                                dif = u1.WorkingHasAttackPenaltyAgainstThis.CompareTo(u2.WorkingHasAttackPenaltyAgainstThis);
                                if (dif != 0)
                                    return dif;
                                dif = u2.UnitType.AIStrongestAgainstPriority.CompareTo(u1.UnitType.AIStrongestAgainstPriority);
                                return dif;
                            });
                        }
                        else if (unit.UnitType.AIAlwaysStrikeStrongestAgainst || AILoop.Instance.AIRandom.Next(0, 100) < 30)
                        {
                            WorkingUnits.Sort((AIUnit u1, AIUnit u2) =>
                            {
                                int dif = u1.IsProtectedByCounterAll.CompareTo(u2.IsProtectedByCounterAll);
                                if (dif != 0)
                                    return dif;
                                // Scouts and self-building units sink to the back; teleporting
                                // targets are pushed back too unless this ship also teleports.
                                dif = (u1.UnitType.ShipType == ShipType.Scout || u1.IsSelfBuilding).CompareTo(u2.UnitType.ShipType == ShipType.Scout || u2.IsSelfBuilding);
                                if (dif != 0)
                                    return dif;
                                if (!unit.UnitType.UsesTeleportation)
                                {
                                    dif = u1.UnitType.UsesTeleportation.CompareTo(u2.UnitType.UsesTeleportation);
                                    if (dif != 0)
                                        return dif;
                                }
                                if (!unit.UnitType.IsImmuneToForceFields)
                                {
                                    dif = u1.IsProtectedByExoShield.CompareTo(u2.IsProtectedByExoShield);
                                    if (dif != 0)
                                        return dif;
                                }
                                dif = u1.WorkingHasAttackPenaltyAgainstThis.CompareTo(u2.WorkingHasAttackPenaltyAgainstThis);
                                if (dif != 0)
                                    return dif;
                                dif = u2.UnitType.AIStrongestAgainstPriority.CompareTo(u1.UnitType.AIStrongestAgainstPriority);
                                if (dif != 0)
                                    return dif;
                                // After priority, the least-attacked target wins, then the one
                                // taking the largest share of its max health per hit.
                                dif = u1.AttackedByCount.CompareTo(u2.AttackedByCount);
                                if (dif != 0)
                                    return dif;
                                dif = u2.WorkingDamagePercent.CompareTo(u1.WorkingDamagePercent);
                                if (dif != 0)
                                    return dif;
                                if (unit.UnitType.AITreatsCommandStationAsHighestPriority)
                                    dif = (u2.UnitType.ShipType == ShipType.Command_Station).CompareTo(u1.UnitType.ShipType == ShipType.Command_Station);
                                if (dif != 0)
                                    return dif;
                                dif = (u1.ProtectedByStrongForceField != null).CompareTo(u2.ProtectedByStrongForceField != null);
                                if (dif != 0)
                                    return dif;
                                dif = u1.NearbyMilitaryUnitPower.RawValue.CompareTo(u2.NearbyMilitaryUnitPower.RawValue);
                                if (dif != 0)
                                    return dif;
                                dif = u1.WorkingDistanceBetweenFull.CompareTo(u2.WorkingDistanceBetweenFull);
                                if (dif != 0)
                                    return dif;
                                // Shield order flips with weapon type: high-shield penetrators and
                                // snipers prefer the strongest shields, other ships the weakest.
                                if (unit.UnitType.PenetrateHighShields || unit.UnitType.ShotIsSniper)
                                    dif = u2.UnitType.ShieldRating.CompareTo(u1.UnitType.ShieldRating);
                                else
                                    dif = u1.UnitType.ShieldRating.CompareTo(u2.UnitType.ShieldRating);
                                if (dif != 0)
                                    return dif;
                                dif = u1.UnitType.AttackPower.CompareTo(u2.UnitType.AttackPower);
                                if (dif != 0)
                                    return dif;
                                dif = u1.Health.CompareTo(u2.Health);
                                return dif;
                            });
                        }
                        else
                        {
                            // Default ordering; the step below uses the difficulty flags chosen
                            // above.
                            WorkingUnits.Sort((AIUnit u1, AIUnit u2) =>
                            {
                                int dif = u1.IsProtectedByCounterAll.CompareTo(u2.IsProtectedByCounterAll);
                                if (dif != 0)
                                    return dif;
                                dif = (u1.UnitType.ShipType == ShipType.Scout || u1.IsSelfBuilding).CompareTo(u2.UnitType.ShipType == ShipType.Scout || u2.IsSelfBuilding);
                                if (dif != 0)
                                    return dif;
                                if (!unit.UnitType.UsesTeleportation)
                                {
                                    dif = u1.UnitType.UsesTeleportation.CompareTo(u2.UnitType.UsesTeleportation);
                                }
                                if (dif != 0)
                                    return dif;
                                if (!unit.UnitType.IsImmuneToForceFields)
                                {
                                    dif = u1.IsProtectedByExoShield.CompareTo(u2.IsProtectedByExoShield);
                                    if (dif != 0)
                                        return dif;
                                }
                                if (unit.UnitType.AITreatsCommandStationAsHighestPriority)
                                {
                                    dif = (u2.UnitType.ShipType == ShipType.Command_Station).CompareTo(u1.UnitType.ShipType == ShipType.Command_Station);
                                    if (dif != 0)
                                        return dif;
                                }
                                // Weak preference puts targets whose nearby military power is
                                // below three times this ship's basic firepower first; strong
                                // preference reverses it. With neither flag set, dif keeps the 0
                                // from the step before and this step decides nothing.
                                if (chooseWeaklyDefendedTarget && !unit.UnitType.AIAlwaysChoosesStronglyDefendedTarget)
                                    dif = (u2.NearbyMilitaryUnitPower.RawValue < unit.UnitType.TripleBasicFirePower.RawValue).CompareTo(u1.NearbyMilitaryUnitPower.RawValue < unit.UnitType.TripleBasicFirePower.RawValue);
                                else if (chooseStronglyDefendedTarget || unit.UnitType.AIAlwaysChoosesStronglyDefendedTarget)
                                    dif = (u1.NearbyMilitaryUnitPower.RawValue < unit.UnitType.TripleBasicFirePower.RawValue).CompareTo(u2.NearbyMilitaryUnitPower.RawValue < unit.UnitType.TripleBasicFirePower.RawValue);
                                if (dif != 0)
                                    return dif;
                                dif = u1.AttackedByCount.CompareTo(u2.AttackedByCount);
                                if (dif != 0)
                                    return dif;
                                dif = u2.WorkingDamagePercent.CompareTo(u1.WorkingDamagePercent);
                                if (dif != 0)
                                    return dif;
                                dif = (u1.ProtectedByStrongForceField != null).CompareTo(u2.ProtectedByStrongForceField != null);
                                if (dif != 0)
                                    return dif;
                                dif = u1.NearbyMilitaryUnitPower.RawValue.CompareTo(u2.NearbyMilitaryUnitPower.RawValue);
                                if (dif != 0)
                                    return dif;
                                dif = u2.WorkingHitChance.CompareTo(u1.WorkingHitChance);
                                if (dif != 0)
                                    return dif;
                                dif = u2.WorkingAttackPowerAgainstEnemy.CompareTo(u1.WorkingAttackPowerAgainstEnemy);
                                if (dif != 0)
                                    return dif;
                                dif = u1.Health.CompareTo(u2.Health);
                                return dif;
                            }
                            );
                        }
                        // Takes at most the first two sorted targets as a comma-separated list of
                        // object numbers, for example "1532,877"; numRelaxedFirepower counts down
                        // from 2 and stops the loop.
                        MultiTargetList = "";
                        numRelaxedFirepower = 2;
                        foreach (AIUnit AIU in WorkingUnits)
                        {
                            if (MultiTargetList != "")
                                MultiTargetList += ",";
                            MultiTargetList += AIU.FGObjectNumber;
                            numRelaxedFirepower--;
                            if (numRelaxedFirepower <= 0)
                                break;
                        }

                        // For guards that move as a group, the slowest MoveSpeed of at least 6
                        // among the other grouped ships guarding the same object is passed along.
                        // Example: 12, 8 and 30 give 8; -1 means no such ship was found.
                        if (MultiTargetList != "")
                        {
                            int majorityAllyUnitSpeed = -1;
                            if (unit.GuardingObjectNumber > 0 && unit.UnitType.AIUsesGroupMove && unit.UnitType.MoveSpeed >= 1 && !unit.UnitType.UsesTeleportation)
                            {
                                foreach (AIUnit ms in workingUnitRollup.Units)
                                {
                                    if (ms != unit && ms.UnitType.MoveSpeed != 0
                                        && ms.UnitType.AIUsesGroupMove && ms.UnitType.MoveSpeed >= 6
                                        && ms.GuardingObjectNumber == unit.GuardingObjectNumber)
                                    {
                                        if (majorityAllyUnitSpeed == -1 || majorityAllyUnitSpeed > ms.UnitType.MoveSpeed)
                                            majorityAllyUnitSpeed = ms.UnitType.MoveSpeed;
                                    }
                                }
                            }
                            if (unit != null)
                                Attack(unit, MultiTargetList, majorityAllyUnitSpeed, true, 0);
                        }
                        else if (unit.GuardingObject != null && unit.GuardingObject != unit)
                        {
                            if (unit.BeingCoordinatedByGuardedObject || workingPlayer.AIType != AIType.TagTeamer)
                            {
                                Point guardingObjectLocationCenter = unit.GuardingObject.LocationCenter;
                                int approxDistanceBetweenPoints = Mat.ApproxDistanceBetweenPointsFast(guardingObjectLocationCenter, unit.LocationCenter);
                                if (unit.BeingCoordinatedByGuardedObject)
                                {
                                    if (unit.GuardingObject.CurrentPlanet != null && unit.GuardingObject.CurrentPlanet != unit.CurrentPlanet
                                        && unit.NextWormholePathPlanet == null)
                                        SetWormholePath(unit, AIRouting.ConvertPathToString(AIRouting.FindShortestPathBetweenPlanets(unit.CurrentPlanet, unit.GuardingObject.CurrentPlanet, true)), false);
                                    else if (approxDistanceBetweenPoints > 2000)
                                        Move(unit, guardingObjectLocationCenter, 0);
                                    else
                                        Move(unit, Mat.IsPointEmpty(unit.GuardingObject.DestinationPoint) ? guardingObjectLocationCenter : unit.GuardingObject.DestinationPoint, unit.GuardingObject.EffectiveMoveSpeed);
                                }
                                else
                                {
                                    if (workingPlayer.AIType != AIType.TagTeamer && approxDistanceBetweenPoints > 11000)
                                        Move(unit, guardingObjectLocationCenter, 0);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Joins planet numbers with colons into the shared buffer, for example planets 3, 17 and
        /// 42 give "3:17:42", and an empty list gives an empty string. The result is copied into a
        /// new string, so the buffer can be reused on the next call.
        /// </summary>
        static private string AIPlanetListToColonDelimitedString(List<AIPlanet> pathToTargetPlanetNoPlayer)
        {
            string ao;
            int c = 0;
            bool first = true;

            foreach (AIPlanet p in pathToTargetPlanetNoPlayer)
            {
                if (first)
                    first = false;
                else
                    characterBufferForAIThread_AIPlanetListToColonDelimitedString[c++] = ':';
                ao = p.PlanetNumber.ToString();
                for (int j = 0; j < ao.Length; j++)
                {
                    characterBufferForAIThread_AIPlanetListToColonDelimitedString[c++] = ao[j];
                }
            }
            return new string(characterBufferForAIThread_AIPlanetListToColonDelimitedString, 0, c);
        }
        /// <summary>
        /// Routes this AI player's non-combat units. Astro trains head for an astro train station
        /// in the farthest distance band, and trade ships of one type pick a random destination
        /// based on who controls their current planet; each unit gets at most one wormhole path per
        /// call.
        /// </summary>
        public static void ShipNonCombatTactics(int PlayerNumber)
        {
            AIPlayer workingPlayer = AILoop.Instance.players[PlayerNumber];
            if (workingPlayer == null || workingPlayer.Type != PlayerType.AI)
                return;

            List<AIPlanet> planetsWithSomethingThatIAttack = new List<AIPlanet>();
            foreach (AIPlanet p in AILoop.Instance.globalPlanetsInternal.Values)
            {
                if (p.Units[PlayerNumber].EnemyUnits.Count > 200 || (p.ControllingPlayer >= 0 && !AIPlayer.AreSameTeam(p.ControllingPlayer, PlayerNumber)))
                    planetsWithSomethingThatIAttack.Add(p);
            }
            AIPlanet planetWithSomethingINeedToAttack = null;
            AIUnitRollup workingUnitRollup;
            List<AIPlanet> pathToTargetPlanetNoPlayer;
            bool playerAreSameTeam;
            List<AIUnit> stationsByDistance = new List<AIUnit>();
            string targetPathString = "";
            foreach (AIPlanet p in AILoop.Instance.globalPlanetsInternal.Values)
            {
                workingUnitRollup = p.Units[PlayerNumber];
                // Per-planet state is reset only for planets where this player has non-combat
                // units.
                if (workingUnitRollup.NonCombatUnits.Count > 0)
                {
                    planetWithSomethingINeedToAttack = null;

                    targetPathString = "";

                    foreach (AIUnit workingUnit in workingUnitRollup.NonCombatUnits)
                    {
                        // Skips units stamped in the current AI round; a unit whose LastAICommand
                        // is 0 or less is never skipped here.
                        if (workingUnit.LastAICommand >= AILoop.Instance.LastAICommand
                            && workingUnit.LastAICommand > 0)
                            continue;

                        if (workingUnit.NextWormholePathPlanet != null)
                            continue;
                        if (workingUnit.IsDestinationAIBlocking)
                            continue;
                        if (workingUnit.UnitType.ShipType == ShipType.Astro_Train)
                        {
                            // Despite its name, this flag is the routing mode for
                            // FindDistancesFromPlanets and FindShortestPathBetweenPlanets: true at
                            // difficulty 5 and up or for Train_Master players.
                            playerAreSameTeam = ((workingPlayer.AIDifficulty >= 5) || (workingPlayer.AIType == AIType.Train_Master));
                            AIRouting.FindDistancesFromPlanets(playerAreSameTeam, new AIPlanet[] { p });

                            List<AIUnit> shipsByType = workingPlayer.UnitsByType[ForegroundObjectType.AstroTrainStation];
                            Configuration.Randomize(shipsByType, AILoop.Instance.AIRandom);
                            stationsByDistance.Clear();
                            foreach (AIUnit ship in shipsByType)
                            {
                                if (ship.CurrentPlanet.WorkingDistanceFromTargetPlanet > 0)
                                    stationsByDistance.Add(ship);
                            }
                            // Same farthest-band-first bucketing as the special-forces search,
                            // with the last threshold at 6 instead of 8, so a station more than 6
                            // jumps away is preferred.
                            stationsByDistance.Sort((AIUnit s1, AIUnit s2) =>
                            {
                                int dif = (s2.CurrentPlanet.WorkingDistanceFromTargetPlanet > 1).CompareTo(s1.CurrentPlanet.WorkingDistanceFromTargetPlanet > 1);
                                if (dif == 0) dif = (s2.CurrentPlanet.WorkingDistanceFromTargetPlanet > 2).CompareTo(s1.CurrentPlanet.WorkingDistanceFromTargetPlanet > 2);
                                if (dif == 0) dif = (s2.CurrentPlanet.WorkingDistanceFromTargetPlanet > 3).CompareTo(s1.CurrentPlanet.WorkingDistanceFromTargetPlanet > 3);
                                if (dif == 0) dif = (s2.CurrentPlanet.WorkingDistanceFromTargetPlanet > 6).CompareTo(s1.CurrentPlanet.WorkingDistanceFromTargetPlanet > 6);
                                return dif;
                            });
                            foreach (AIUnit ship in stationsByDistance)
                            {
                                if (ship.CurrentPlanet != p)
                                {
                                    planetWithSomethingINeedToAttack = ship.CurrentPlanet;
                                    break;
                                }
                            }

                            pathToTargetPlanetNoPlayer = AIRouting.FindShortestPathBetweenPlanets(p, planetWithSomethingINeedToAttack, playerAreSameTeam);
                            // If the chosen routing mode finds no path, the search is repeated
                            // with the mode set to true before the path string is built.
                            if (pathToTargetPlanetNoPlayer.Count == 0)
                                pathToTargetPlanetNoPlayer = AIRouting.FindShortestPathBetweenPlanets(p, planetWithSomethingINeedToAttack, true);

                            // Builds the same colon-separated path format as
                            // AIPlanetListToColonDelimitedString by plain concatenation.
                            targetPathString = "";
                            foreach (AIPlanet pl in pathToTargetPlanetNoPlayer)
                            {
                                if (targetPathString != "")
                                    targetPathString += ":";
                                targetPathString += pl.PlanetNumber;
                            }
                            SetWormholePath(workingUnit, targetPathString, true);
                        }
                        if (workingUnit.Type == ForegroundObjectType.ZenithTradeShip)
                        {
                            List<AIPlanet> planetsAvailable = new List<AIPlanet>();
                            // True only when the unit's current planet is controlled and on player
                            // 8's team. Such trade ships look for planets on player 0's team, and
                            // all others look for planets on player 8's team.
                            bool currentPlanetIsZenith = workingUnit.CurrentPlanet != null
                                                         && workingUnit.CurrentPlanet.ControllingPlayer >= 0
                                                         && AIPlayer.AreSameTeam(8, workingUnit.CurrentPlanet.ControllingPlayer);
                            foreach (AIPlanet pl in AILoop.Instance.globalPlanetsInternal.Values)
                            {
                                if (workingUnit.CurrentPlanet != pl && !pl.IsObstacle)
                                {
                                    if (currentPlanetIsZenith)
                                    {
                                        if (AIPlayer.AreSameTeam(0, pl.ControllingPlayer))
                                            planetsAvailable.Add(pl);
                                    }
                                    else
                                    {
                                        if (AIPlayer.AreSameTeam(8, pl.ControllingPlayer))
                                            planetsAvailable.Add(pl);
                                    }
                                }
                            }
                            // When no planet matches, any other non-obstacle planet becomes a
                            // candidate, so a destination exists whenever a second non-obstacle
                            // planet does.
                            if (planetsAvailable.Count == 0)
                            {
                                foreach (AIPlanet pl in AILoop.Instance.globalPlanetsInternal.Values)
                                {
                                    if (workingUnit.CurrentPlanet != pl && !pl.IsObstacle)
                                    {
                                        planetsAvailable.Add(pl);
                                    }
                                }
                            }
                            if (planetsAvailable.Count > 0)
                            {
                                // The list is shuffled three times and its first entry taken as
                                // the destination; the route starts from the rollup's planet p.
                                Configuration.Randomize(planetsAvailable, AILoop.Instance.AIRandom);
                                Configuration.Randomize(planetsAvailable, AILoop.Instance.AIRandom);
                                Configuration.Randomize(planetsAvailable, AILoop.Instance.AIRandom);
                                planetWithSomethingINeedToAttack = planetsAvailable[0];
                                pathToTargetPlanetNoPlayer = AIRouting.FindShortestPathBetweenPlanets(p, planetWithSomethingINeedToAttack, true);
                                targetPathString = "";
                                foreach (AIPlanet pl in pathToTargetPlanetNoPlayer)
                                {
                                    if (targetPathString != "")
                                        targetPathString += ":";
                                    targetPathString += pl.PlanetNumber;
                                }
                                SetWormholePath(workingUnit, targetPathString, true);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gathers ships before they jump into a planet not held by their team. Ships without a
        /// wait point get one and are tallied as not ready; ships within 3000 of theirs are tallied
        /// as ready. Each ready point is released when its weight reaches a random share of the
        /// player's last AI progress, or the current planet is not ours, unless too much weight is
        /// still on the way.
        /// </summary>
        public static void ShipWaiting(int PlayerNumber)
        {
            AIPlayer workingPlayer = AILoop.Instance.players[PlayerNumber];
            if (workingPlayer == null || workingPlayer.Type != PlayerType.AI)
                return;

            bool playerAreSameTeam = false;
            int num = 1;
            AIUnitRollup workingUnitRollup;
            foreach (AIPlanet p in AILoop.Instance.globalPlanetsInternal.Values)
            {
                workingUnitRollup = p.Units[PlayerNumber];
                playerAreSameTeam = AIPlayer.AreSameTeam(p.ControllingPlayer, PlayerNumber);
                if (workingUnitRollup.Units.Count > 0)
                {
                    // The shared tallies are cleared per planet so weights from different planets
                    // never mix.
                    ShipsAlreadyWaitingReady.Clear();
                    ShipsWaitingPointsReady.Clear();
                    ShipsWaitingPointsNotReady.Clear();

                    foreach (AIUnit workingUnit in workingUnitRollup.Units)
                    {
                        if (workingUnit.ActionStatus != ActionStatus.Normal)
                            continue;
                        // Skips units stamped in the current AI round; units with 0 or less are
                        // still processed.
                        if (workingUnit.LastAICommand >= AILoop.Instance.LastAICommand
                            && workingUnit.LastAICommand > 0)
                            continue;
                    

                        if (workingUnit.NextWormholePathPlanet == null)
                            continue;
                        if (workingUnit.IsDestinationAIBlocking)
                            continue;
                        // A unit already released on its current planet does not wait again there.
                        if (workingUnit.DoneWaitingOnPlanetNumber == workingUnit.PlanetNumber)
                            continue;

                        // Ships heading into a planet held by their own team need no wait.
                        if (workingUnit.NextWormholePathPlanet != null)
                        {
                            if (AIPlayer.AreSameTeam(workingUnit.NextWormholePathPlanet.ControllingPlayer, workingUnit.PlayerNumber))
                                continue;
                        }
                        if (workingUnit.UnitType.MoveSpeed == 0 || workingUnit.EffectiveMoveSpeed == 0)
                        {
                            if (!workingUnit.UnitType.UsesTeleportation)
                                continue;
                        }
                        // Units whose type does not wait have any leftover wait point cleared; a
                        // point of (0, 0) means none.
                        if (!workingUnit.UnitType.AIWaitsForOtherShips
                            || workingUnit.ActionStatus != ActionStatus.Normal)
                        {
                            if (!Mat.IsPointEmpty(workingUnit.WaitPoint))
                                SetWaitPoint(workingUnit, new Point(0, 0));
                            continue;
                        }

                        // Waiting weight is 1 per ship, plus three per ship level for starships.
                        // Example: a level-3 starship weighs 10.
                        num = 1;
                        if (workingUnit.UnitType.IsStarship)
                            num += workingUnit.UnitType.ShipLevel * 3;
                        // A ship with no wait point is tallied under its DestinationPoint as not
                        // ready, asked to set a wait point before its next wormhole, and counted
                        // in later passes once that point exists.
                        if (Mat.IsPointEmpty(workingUnit.WaitPoint))
                        {
                            if (ShipsWaitingPointsNotReady.ContainsKey(workingUnit.DestinationPoint))
                                ShipsWaitingPointsNotReady[workingUnit.DestinationPoint] += num;
                            else
                                ShipsWaitingPointsNotReady[workingUnit.DestinationPoint] = num;
                            SetWaitPointBeforeNextWormhole(workingUnit);
                            continue;
                        }

                        // Within 3000 of its wait point a ship counts as ready; farther away its
                        // weight holds back the group at the same point.
                        if (Mat.ApproxDistanceBetweenPointsFast(workingUnit.WaitPoint, workingUnit.LocationCenter) < 3000)
                        {
                            
                            ShipsAlreadyWaitingReady.Add(workingUnit);
                            if (ShipsWaitingPointsReady.ContainsKey(workingUnit.WaitPoint))
                                ShipsWaitingPointsReady[workingUnit.WaitPoint] += num;
                            else
                                ShipsWaitingPointsReady[workingUnit.WaitPoint] = num;
                        }
                        else
                        {                            
                            if (ShipsWaitingPointsNotReady.ContainsKey(workingUnit.WaitPoint))
                                ShipsWaitingPointsNotReady[workingUnit.WaitPoint] += num;
                            else
                                ShipsWaitingPointsNotReady[workingUnit.WaitPoint] = num;
                        }
                    }

                    foreach (KeyValuePair<Point, int> kvp in ShipsWaitingPointsReady)
                    {
                        // Next(7, 10) returns 7, 8 or 9 and is drawn per wait point. Example:
                        // LastAIProgress 180 divided by 9 needs a ready weight of 20. On a planet
                        // not ours the weight test is bypassed.
                        if (kvp.Value >= workingPlayer.LastAIProgress / AILoop.Instance.AIRandom.Next(7, 10)
                            || !playerAreSameTeam)
                        {
                            // Still blocked when three times the not-ready weight exceeds the
                            // ready weight. Example: ready 20 with not ready 7 gives 21 > 20, so
                            // the group keeps waiting.
                            if (ShipsWaitingPointsNotReady.ContainsKey(kvp.Key))
                            {
                                if (ShipsWaitingPointsNotReady[kvp.Key] * 3 > kvp.Value)
                                    continue;
                            }
                            // Releases every ready ship at this point by clearing its wait point
                            // and recording the current planet so it will not wait here again.
                            foreach (AIUnit sh in ShipsAlreadyWaitingReady)
                            {
                                if (sh.WaitPoint == kvp.Key)
                                {
                                    SetWaitPoint(sh, new Point(0, 0));
                                    sh.DoneWaitingOnPlanetNumber = sh.PlanetNumber;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scratch list of starships on one planet for CleanupShips, cleared per planet.
        /// </summary>
        static List<AIUnit> workingCleanup = new List<AIUnit>();
        /// <summary>
        /// Merges two identical low-level ships into one of the upgrade type, only in large games
        /// and only on planets free of enemies with more than 50 mobile military. At most one merge
        /// happens per planet per call.
        /// </summary>
        public static void CombineShips(int PlayerNumber)
        {
            AIPlayer workingPlayer = AILoop.Instance.players[PlayerNumber];
            if (workingPlayer == null || workingPlayer.Type != PlayerType.AI)
                return;

            // Both size gates must pass. Example: with 80 planets the second needs 80 * 1000 -
            // 22000 = 58000 units, so 50000 units stop the method even though they exceed 40000.
            if (AILoop.Instance.globalUnitsInternal.Count < 40000)
                return;
            if (AILoop.Instance.globalUnitsInternal.Count < (AILoop.Instance.globalPlanetsInternal.Count * 1000) - 22000)
                return;
            AIUnitRollup workingUnitRollup;
            bool success = false;
            ForegroundObjectType upgradeType;
            foreach (AIPlanet p in AILoop.Instance.globalPlanetsInternal.Values)
            {
                workingUnitRollup = p.Units[PlayerNumber];
                if (workingUnitRollup.EnemyUnits.Count <= 0 && workingUnitRollup.ExtendedMobileMilitary.Count > 50)
                {
                    foreach (AIUnit workingUnit in workingUnitRollup.ExtendedMobileMilitary)
                    {
                        // Candidates are at full health with ship level 1 to 4, not stamped in the
                        // current round, and share their type with at least one other unit in this
                        // rollup.
                        if (workingUnit.LastAICommand < AILoop.Instance.LastAICommand
                               && workingUnit.UnitType.ShipLevel < 5
                               && workingUnit.UnitType.ShipLevel != 0
                               && workingUnit.Health >= workingUnit.UnitType.MaxHealth
                               && workingUnit.CurrentPlanet != null
                            && workingUnit.LastAICommand < AILoop.Instance.LastAICommand
                            && workingUnitRollup.ShipTypeCounts[workingUnit.Type] >= 2)
                        {
                            // Types whose upgrade type is None are not combined.
                            upgradeType = workingPlayer.UpgradeType(workingUnit.Type);
                            if (upgradeType != ForegroundObjectType.None)
                            {
                                success = false;
                                // The partner must match type, guard number, special-forces status
                                // and planet, be at full health and not be stamped this round.
                                foreach (AIUnit secondUnit in workingUnitRollup.ExtendedMobileMilitary)
                                {
                                    if (secondUnit != workingUnit
                                        && secondUnit.Type == workingUnit.Type
                                        && secondUnit.LastAICommand < AILoop.Instance.LastAICommand
                                        && secondUnit.Health >= secondUnit.UnitType.MaxHealth
                                        && workingUnit.GuardingObjectNumber == secondUnit.GuardingObjectNumber
                                        && workingUnit.IsSpecialForces == secondUnit.IsSpecialForces
                                        && secondUnit.CurrentPlanet != null
                                        && secondUnit.CurrentPlanet == workingUnit.CurrentPlanet)
                                    {
                                        // we can combine!
                                        AIRouting.AIScrapShip(workingUnit);
                                        AIRouting.AIScrapShip(secondUnit);
                                        // The upgrade is bought at the first ship's position, and
                                        // a special-forces pair passes -45 as the guard argument
                                        // instead of the original guard number.
                                        AIRouting.AIBuyShip(upgradeType, workingUnit.PlayerNumber, workingUnit.CurrentPlanet.PlanetNumber, workingUnit.LocationCenter, workingUnit.IsSpecialForces ? -45 : workingUnit.GuardingObjectNumber);
                                        success = true;
                                        break;
                                    }
                                }
                                // After one merge the planet's scan stops, so each planet gets at
                                // most one merge per call.
                                if (success)
                                    break;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Scraps one surplus starship per over-full planet held by this team, then scraps energy
        /// reactors from this player's rollup on every planet.
        /// </summary>
        public static void CleanupShips(int PlayerNumber)
        {
            AIPlayer workingPlayer = AILoop.Instance.players[PlayerNumber];
            if (workingPlayer == null || workingPlayer.Type != PlayerType.AI)
                return;

            AIUnitRollup workingUnitRollup;
            int numBase;
            bool success = false;
            int newGuide = 0;
            foreach (AIPlanet p in AILoop.Instance.globalPlanetsInternal.Values)
            {
                workingUnitRollup = p.Units[PlayerNumber];
                // Starship cap: the higher of the planet's original tech level and the last wave
                // tech level, times three, times ten for StarfleetCommander players. Example:
                // level 3 gives 9, or 90 for StarfleetCommander.
                numBase = p.AIOriginalTechLevel;
                if (workingPlayer.LastWaveTechLevel > numBase)
                    numBase = workingPlayer.LastWaveTechLevel;
                numBase *= 3;
                if (workingPlayer.AIType == AIType.StarfleetCommander)
                    numBase *= 10;
                if (workingUnitRollup.Starships.Count > numBase && AIPlayer.AreSameTeam(p.ControllingPlayer, workingPlayer.Number))
                {
                    success = false;
                    workingCleanup.Clear();
                    foreach (AIUnit su in workingUnitRollup.Starships)
                    {
                        if (su.LastAICommand < AILoop.Instance.LastAICommand)
                            workingCleanup.Add(su);
                    }
                    // Lowest ship level first, then highest health, so the first starship scrapped
                    // is the healthiest of the lowest level.
                    workingCleanup.Sort((AIUnit u1, AIUnit u2) =>
                    {
                        int dif = u1.UnitType.ShipLevel.CompareTo(u2.UnitType.ShipLevel);
                        if (dif == 0)
                            dif = u2.Health.CompareTo(u1.Health);
                        return dif;
                    }
                    );
                    // Only the first sorted starship is scrapped; every other starship on the list
                    // has its LastAICommand set to AIScrapShip's return value.
                    foreach (AIUnit su in workingCleanup)
                    {
                        if (success)
                        {
                            su.LastAICommand = newGuide;
                        }
                        else
                        {
                            success = true;
                            newGuide = AIRouting.AIScrapShip(su);
                        }
                    }
                }
                // Energy reactors of all three tiers are scrapped whether or not the planet is
                // ours, skipping units not in normal status or already stamped this round.
                foreach (AIUnit u in workingUnitRollup.Units)
                {
                    if (u.ActionStatus != ActionStatus.Normal)
                        continue;
                    if (u.LastAICommand >= AILoop.Instance.LastAICommand)
                        continue;

                    switch (u.Type)
                    {
                        case ForegroundObjectType.EnergyReactor: 
                        case ForegroundObjectType.EnergyReactorII:
                        case ForegroundObjectType.EnergyReactorIII:
                            AIRouting.AIScrapShip(u);
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Queues a move to LocationCenter. Callers pass 0 when closing distance and the guarded
        /// object's speed when following it.
        /// </summary>
        public static void Move(AIUnit Unit, Point LocationCenter, int MaxSpeedOrZero)
        {
            // Immobile units are ignored unless they teleport; the same guard appears in the
            // wormhole and wait-point helpers.
            if (Unit.UnitType.MoveSpeed == 0 || Unit.EffectiveMoveSpeed == 0)
            {
                if (!Unit.UnitType.UsesTeleportation)
                    return;
            }            
            var gc = GameCommand.Create(GameCommandType.SetMoveDestination, true); gc.Fill(new object[]{ Unit.FGObjectNumber,
                                                                                                        LocationCenter.X, LocationCenter.Y, 
                                                                                                        0,
                                                                                                        0,
                                                                                                        MaxSpeedOrZero});
            // Every helper stamps the unit with the command's AICommand before queuing it; the
            // tactics methods read this stamp to skip units already ordered.
            Unit.LastAICommand = gc.AICommand;
            AILoop.Instance.RequestCommand(gc);
        }
        /// <summary>
        /// Queues an attack on one or more targets given as comma-separated object numbers.
        /// SlowestSpeed is the group speed or -1 for none; ClearGuard is 1 for focused strikes and
        /// 0 for ranked local targeting.
        /// </summary>
        public static void Attack(AIUnit Unit, string ObjectsToAttack, int SlowestSpeed, bool AllowOverride, int ClearGuard)
        {
            if (Unit.UnitType.AttackPower <= 0)
                return;
            // Without override a unit with a positive LastAICommand keeps its order; the override
            // flag is also sent in the command as 0 or -67.
            if(!AllowOverride && Unit.LastAICommand > 0)
                return;
            var gc = GameCommand.Create(GameCommandType.SetAttackTarget, true); gc.Fill(new object[]{ Unit.FGObjectNumber, ObjectsToAttack, 
                                                                        AllowOverride ? 0 : -67, 0, SlowestSpeed, ClearGuard});
            Unit.LastAICommand = gc.AICommand;
            AILoop.Instance.RequestCommand(gc);
        }
        /// <summary>
        /// Queues a stop for the unit and stamps it like the other helpers.
        /// </summary>
        public static void Stop(AIUnit Unit)
        {
            var gc = GameCommand.Create(GameCommandType.StopUnit, true); gc.Fill(new object[] { Unit.FGObjectNumber });
            Unit.LastAICommand = gc.AICommand;
            AILoop.Instance.RequestCommand(gc);
        }
        /// <summary>
        /// Queues a colon-separated planet path such as "3:17:42". An empty string, a unit that
        /// cannot use wormholes, or an immobile non-teleporting unit produces no command.
        /// </summary>
        public static void SetWormholePath(AIUnit Unit, string PathString, bool AllowOverride)
        {            
            if (PathString == "" || !Unit.UnitType.CanGoThroughWormholes)
                return;

            if (Unit.UnitType.MoveSpeed == 0 || Unit.EffectiveMoveSpeed == 0)
            {
                if (!Unit.UnitType.UsesTeleportation)
                    return;
            }
            // Without override, units with a positive LastAICommand keep their current order.
            if (!AllowOverride && Unit.LastAICommand > 0)
                return;
            var gc = GameCommand.Create(GameCommandType.SetWormholePath, true); gc.Fill(new object[]{ Unit.FGObjectNumber, PathString, AllowOverride ? 0 : -67, 0, -1});
            Unit.LastAICommand = gc.AICommand;
            AILoop.Instance.RequestCommand(gc);
        }
        /// <summary>
        /// Sends mode 0 with explicit coordinates; ShipWaiting passes (0, 0) to clear a wait point.
        /// </summary>
        public static void SetWaitPoint(AIUnit Unit, Point WaitPoint)
        {
            if (Unit.UnitType.MoveSpeed == 0 || Unit.EffectiveMoveSpeed == 0)
            {
                if (!Unit.UnitType.UsesTeleportation)
                    return;
            }
            var gc = GameCommand.Create(GameCommandType.SetWaitPoint, true); gc.Fill(new object[]{ Unit.FGObjectNumber,
                                                                             0,
                                                                             WaitPoint.X, WaitPoint.Y });
            Unit.LastAICommand = gc.AICommand;
            AILoop.Instance.RequestCommand(gc);
        }
        /// <summary>
        /// Sends the wait-point command with mode 1 and zero coordinates instead of an explicit
        /// point; ShipWaiting later reads the resulting WaitPoint to tell whether the ship has
        /// arrived.
        /// </summary>
        public static void SetWaitPointBeforeNextWormhole(AIUnit Unit)
        {
            if (Unit.UnitType.MoveSpeed == 0 || Unit.EffectiveMoveSpeed == 0)
            {
                if (!Unit.UnitType.UsesTeleportation)
                    return;
            }
            var gc = GameCommand.Create(GameCommandType.SetWaitPoint, true); gc.Fill(new object[]{ Unit.FGObjectNumber,
                                                                             1,
                                                                             0,
                                                                             0 });
            Unit.LastAICommand = gc.AICommand;
            AILoop.Instance.RequestCommand(gc);
        }                
    }
}
