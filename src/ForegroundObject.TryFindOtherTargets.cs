/*
 * Runs one pass of support-unit targeting and returns whether any candidate scan ran. An AI
 * engineer on a planet its team does not control is first routed toward the nearest friendly
 * planet, and the method then returns false. Otherwise one of four role branches picks an assist
 * target: engineer, area repairer, rebuilder or remains remover. Independent passes then handle AI
 * hiding, repair tugs, tachyon beams, cloaking boosts, munitions boosts, shield boosts and
 * command-station auto-production. Candidates come from CurrentRollup lists, and Working* fields
 * on other units are scratch values written and compared within the same scan, so no scan relies
 * on values left by another.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using SlimDX.Direct3D9;
using System.IO;

namespace AIWar { 
	public partial class ForegroundObject
	{
    /// <summary>
    /// Returns true when at least one of the scans below set doInitFirst, and false when none ran
    /// or when the AI engineer was given a retreat path.
    /// </summary>
    public bool TryFindOtherTargets()
    {
        // An AI engineer on a planet that its team does not control retreats before doing anything
        // else. A null CurrentPlanet skips this block.
        if (Player.Type == PlayerType.AI && UnitData.ShipType == ShipType.Engineer && CurrentPlanet != null && !AIWar.Player.AreSameTeam(PlayerNumber, CurrentPlanet.ControllingPlayer))
        {
            // A retreat is only started when the first queued command is not already a wormhole
            // move, so a retreat in progress is not reissued on every pass.
            if (CurrentCommands == null || CurrentCommands.Count == 0 || CurrentCommands[0].Type != UnitCommandType.Wormhole)
            {
                List<Planet> path = GameForm.Instance.GetPathToNearestFriendlyPlanet(this, true, true);
                // An empty path means no friendly planet was found, and the engineer falls through
                // to normal targeting on the hostile planet.
                if (path.Count > 0)
                {
                    GameForm.Instance.SetWormholePathForShip(this, path);
                    // Returning false here skips every later pass for this call, so the retreating
                    // engineer takes no assist, tug or boost work.
                    return false;
                }
            }
        }

        // Free roaming limits the candidate scans below to units within 80000 of this one. It
        // applies only while the player owns the matching control node and this unit's action
        // status is Normal.
        bool freeRoam = IsFreeRoaming && this.ActionStatus == ActionStatus.Normal && Player.GetUnitTypeCount(ForegroundObjectType.ControlNodeFRDLimitedTo80000) > 0;
        // Set true by whichever scan runs and returned at the end.
        bool doInitFirst = false;

        #region Engineer AI
        // Engineer branch: runs only for units with an engineering range, no player destination
        // and no queued commands. Area repairers are excluded here and take the next branch
        // instead.
        if (UnitData.EngineeringRange > 0 && !IsDestinationSetByPlayer // from precheck
            && (CurrentCommands == null || CurrentCommands.Count == 0) // from precheck
            && !UnitData.RepairsAllNearby)
        {
            // we first need to see if our current repair target has finished (repair, rebuild, cleanup) or if there's a more important target we need
            // to switch to

            bool autoQueuesIgnored = Player.GetUnitTypeCount(ForegroundObjectType.ControlNodeEngineersDoNotAutoAssistQueues) > 0;
            // With this node, a player's mobile military candidate is replaced by a player's
            // non-military candidate in the selection below.
            bool doMilitaryFirst = Player.GetUnitTypeCount(ForegroundObjectType.ControlNodeEngineersPreferNonMilitary) > 0;

            // i don't think i have to worry about hasassistablebuildqueue here, because objecttoassist shouldn't get set unless these conditions
            // are true ... i have an assert in the repair code to detect this exact state
            if (ObjectToAssist != null)
            {
                // Drops the current target when it is dead or on another planet. It is also
                // dropped when it is assisting a damaged unit while having no assistable queue of
                // its own, when it is self-building with its buy queue off, or when it is not
                // player-chosen and was damaged too recently. The grace is 6 seconds for non-AI
                // targets and 30 for AI ones. At GameSecond 100, a non-AI target last damaged at
                // 94 is dropped because 94 + 6 >= 100.
                if (ObjectToAssist.Health <= 0 || ObjectToAssist.CurrentPlanet != CurrentPlanet ||
                    (ObjectToAssist.ObjectToAssist != null && ObjectToAssist.ObjectToAssist.Health < ObjectToAssist.ObjectToAssist.UnitData.MaxHealth
                        && !ObjectToAssist.HasAssistableBuildQueue && !ObjectToAssist.IsSelfBuilding)
                    || (ObjectToAssist.IsSelfBuilding && !ObjectToAssist.IsBuyQueueEnabled) || (!ObjectToAssistSetByPlayer
                        && ObjectToAssist.LastDamagedGameSecond + (ObjectToAssist.Player == null || ObjectToAssist.Player.Type != PlayerType.AI ? 6 : 30) >= GameForm.Instance.GameSecond))
                { // the self-rebuilding thing is important for Planetary Defense Advocate, and prevents delayed self-rebuild damage at other places
                    // make that 6 value higher for AI players ... only because priority-switching self-rebuilds and risk of stuckness ...
                    SetObjectToAssist(null, "fsta", false);
                    // AI engineers also forget their destination so they stop heading toward the
                    // abandoned target.
                    if (Player.Type == PlayerType.AI)
                        ClearDestination(true); // safer this way ...
                }
            }

            // Set only when the current target is a fully healed builder whose queue can still be
            // assisted; the search below may still replace it with a damaged unit.
            bool primarilyRepair = false; // a unit that is set to assist does not get retargeted to something else while it is alive
            if (ObjectToAssist != null) // we keep this object to assist if it's not done yet and is still alive
            {
                // Only a fully healed target with no engine damage is reconsidered here. A damaged
                // target is kept for repair.
                if (ObjectToAssist.Health >= ObjectToAssist.UnitData.MaxHealth && ObjectToAssist.EngineDamage <= 0)
                {
                    // Full-health remains that belong to another team are kept as the target.
                    if (ObjectToAssist.UnitData.ShipType == ShipType.Remains && !AIWar.Player.AreSameTeam(ObjectToAssist.PlayerNumber, PlayerNumber))
                    {
                        // ignore this condition because we're rebuilding an AI unit, don't know why it's set that way, but we shouldn't enter this branch
                        // or we'll lose the target we might need
                    }
                    else if (ObjectToAssist.UnitData.BuyCategories.Length > 0 && ObjectToAssist.UnitData.HasBuildQueue)
                    {
                        // A player-chosen builder target is left in place even when its queue
                        // cannot be assisted.
                        if (!ObjectToAssistSetByPlayer)
                        {
                            // switch to assist a unit that can continue building something
                            if (!ObjectToAssist.HasAssistableBuildQueue)
                            {
                                // A builder with nothing assistable is released so the search
                                // below can choose something else.
                                SetObjectToAssist(null, "pus1", false);
                                if (Player.Type == PlayerType.AI)
                                    ClearDestination(true); // safer this way ...
                            }
                            else primarilyRepair = true;// continue cool
                        }
                    }
                    else
                    {
                        // The target is fully repaired and is not a builder, so nothing is left to
                        // do on it.
                        SetObjectToAssist(null, "pus2", false);
                        if (Player.Type == PlayerType.AI)
                            ClearDestination(true); // safer this way ...
                    }
                }
            }

            // Searches only when there is no target or the target is a queue builder. No search
            // runs while another unit is assisting this one.
            if ((ObjectToAssist == null || primarilyRepair) && (AssistingObjects == null || AssistingObjects.Count == 0))
            {
                // Candidates are the allied units gathered in this planet's rollup.
                List<ForegroundObject> units = CurrentRollup.AlliedUnits;
                bool isAI = Player.Type == PlayerType.AI;
                int maxdist = 0;
                // Only non-AI units that are not free roaming and have a seek range get a distance
                // cap; a value of zero means no cap. The cap is also lifted while the unit
                // relative chart is being exported.
                if (!isAI && !IsFreeRoaming && UnitData.TargetSeekRange > 0 && !GameForm.Instance.IsExportingUnitRelativeChart)
                    maxdist = UnitData.TargetSeekRange;

                doInitFirst = true;
                // Under this node, only this player's own units can be candidates.
                bool doNotAutoAssistAllies = Player.GetUnitTypeCount(ForegroundObjectType.ControlNodeEngineersDoNotAutoAssistAllies) > 0;
                // Teleporting engineers ignore moving-state filtering and favour the lowest health
                // fraction. Any gravity drill on the planet turns this off.
                bool allowTeleport = UnitData.UsesTeleportation && GameForm.Instance.Options.HasTeleporting && CurrentPlanet.FgGravityDrills.Count == 0;

                // Best candidate so far. Each unit that passes the filters is compared against it.
                ForegroundObject assistUnit = null;
                // The filter requires a candidate that is alive, not being removed, not this unit
                // and not moving (unless teleporting). It must not be assisting a damaged unit,
                // not be a self-builder with its queue off, and be damaged or have a queue that
                // auto-assist may use. It must also be past the same 6/30 second damage grace, not
                // be remains, be allowed by the allies node and be within the free-roam range.
                foreach (ForegroundObject fgunit in units)
                    if (fgunit.Health > 0 && !fgunit.ToBeRemoved && fgunit != this
                        && !(fgunit.IsMoving && !allowTeleport) && (fgunit.ObjectToAssist == null || fgunit.ObjectToAssist.Health >= fgunit.ObjectToAssist.UnitData.MaxHealth || fgunit.IsSelfBuilding)
                        && (!fgunit.IsSelfBuilding || fgunit.IsBuyQueueEnabled) && fgunit.UnitData.AIProgressPlusOneForRepairAmount <= 0
                        && (fgunit.Health < fgunit.UnitData.MaxHealth || fgunit.EngineDamage != 0 || (fgunit.HasAssistableBuildQueue && !autoQueuesIgnored)) && (fgunit.UnitData.CanBeRepaired || fgunit.IsSelfBuilding || fgunit.HasAssistableBuildQueue)
                        && (fgunit.LastDamagedGameSecond + (fgunit.Player == null || fgunit.Player.Type != PlayerType.AI ? 6 : 30) < GameForm.Instance.GameSecond)
                        && fgunit.UnitData.ShipType != ShipType.Remains && (!doNotAutoAssistAllies || fgunit.PlayerNumber == PlayerNumber) && (!freeRoam || Mat.BasicRangeCheck(LocationCenter, fgunit.LocationCenter, 80000)))
                        if ((assistUnit == null || !assistUnit.IsBuyQueueEnabled || fgunit.IsBuyQueueEnabled)
                            && (assistUnit == null || !doMilitaryFirst || !assistUnit.IsPlayerUnit || assistUnit.UnitData.IsUnofficialMobileMilitary || !fgunit.IsPlayerUnit || !fgunit.UnitData.IsUnofficialMobileMilitary))
                        {
                            // Reaching here also means the candidate would not replace a buy-queue
                            // pick with a non-buy-queue one. Under the preference node, it would
                            // also not replace a non-military pick with mobile military. Its
                            // distance is cached on the candidate for the comparisons below.
                            fgunit.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast(LocationCenter, fgunit.LocationCenter);
                            // A nonzero cap rejects farther units: with a cap of 3000, a unit at
                            // 3500 is skipped.
                            if (maxdist <= 0 || maxdist >= fgunit.WorkingDistance)
                            {
                                // The health fraction is computed, and compared, only for
                                // teleporting engineers.
                                if (allowTeleport)
                                    fgunit.WorkingHealthPercent = (FInt)fgunit.Health / fgunit.UnitData.MaxHealth;

                                // Tie-break rules apply in order, each only if the earlier ones
                                // did not switch. The first candidate is taken; then non-military
                                // beats military under the node; fewer assistants wins (only when
                                // both lists exist); lower health wins when teleporting; shorter
                                // distance wins; and an enabled buy queue wins.
                                if (assistUnit == null)
                                    assistUnit = fgunit;
                                else if (doMilitaryFirst && assistUnit.IsPlayerUnit && assistUnit.UnitData.IsUnofficialMobileMilitary && fgunit.IsPlayerUnit && !fgunit.UnitData.IsUnofficialMobileMilitary)
                                    assistUnit = fgunit; // never miss ...
                                else if (fgunit.AssistingObjects != null && assistUnit.AssistingObjects != null && fgunit.AssistingObjects.Count < assistUnit.AssistingObjects.Count)
                                    assistUnit = fgunit;
                                else if (allowTeleport && fgunit.WorkingHealthPercent < assistUnit.WorkingHealthPercent)
                                    assistUnit = fgunit;
                                else if (fgunit.WorkingDistance < assistUnit.WorkingDistance)
                                    assistUnit = fgunit;
                                else if (!assistUnit.IsBuyQueueEnabled && fgunit.IsBuyQueueEnabled)
                                    assistUnit = fgunit; // always try to help these guys first
                                
                                // do this here so the autoclosestuff still goes through ... could be coded better etc ....
                                if ((!doMilitaryFirst || !assistUnit.IsPlayerUnit && !assistUnit.UnitData.IsUnofficialMobileMilitary) && (assistUnit.AssistingObjects == null || assistUnit.AssistingObjects.Count == 0) && fgunit.WorkingDistance < 4000)
                                    break;
                            }
                        }
                // Assistant lists are created on demand so the count comparison below can read
                // them. The scan above may have stopped early when the current pick had no
                // assistants and the unit just examined was within 4000.
                if (assistUnit != null && assistUnit.AssistingObjects == null)
                    assistUnit.AssistingObjects = new List<ForegroundObject>();
                if (ObjectToAssist != null && ObjectToAssist.AssistingObjects == null)
                    ObjectToAssist.AssistingObjects = new List<ForegroundObject>();

                // Switches target only when not overriding a player choice and the pick differs
                // from the current target. It must also have no current target, or the old target
                // has more than six assistants beyond the pick's count, or the old target is a
                // queue builder and the pick is damaged. Example: old target with 9 assistants and
                // a pick with 2 gives 9 > 2 + 6, so the engineer moves over.
                if (assistUnit != null && (ObjectToAssist == null || !ObjectToAssistSetByPlayer) && assistUnit != ObjectToAssist // and if a unit is a legit target, everyone there should retarget and do it
                        && (ObjectToAssist == null || ObjectToAssist.AssistingObjects.Count > assistUnit.AssistingObjects.Count + 6
                        || primarilyRepair && (assistUnit.Health < assistUnit.UnitData.MaxHealth || assistUnit.EngineDamage > 0)))
                    {
                        SetObjectToAssist(assistUnit, "ft", false);
                    }
            }
        }
        #endregion
        #region Repairers
        else if (UnitData.RepairsAllNearby)
        {
            // this means they can poly-repair things
            // and there's no logic decision for what to repair
            if (PlayerHasNegativeEnergy)
            {
                // With negative energy, the area repairer drops every repair target.
                if (MultiRepairObjects != null)
                    MultiRepairObjects.Clear();
            }
            else
            {
                // The repair list is rebuilt from scratch on each pass below.
                if (MultiRepairObjects == null)
                    MultiRepairObjects = new List<ForegroundObject>();

                List<ForegroundObject> units = CurrentRollup.AlliedUnits;
                // An empty allied list also clears the repair list, through the else branch.
                if (units.Count > 0)
                {
                    MultiRepairObjects.Clear();

                    // Unlike the engineer branch, the seek range always applies here. A zero range
                    // admits only units at distance zero.
                    int maxdist = UnitData.TargetSeekRange; // always limited, changed pre-78060 (i think) because it doesn't always work fully at loss of range
                    doInitFirst = true;
                    // Under this node, only this player's own units are repaired.
                    bool doNotAutoAssistAllies = Player.GetUnitTypeCount(ForegroundObjectType.ControlNodeEngineersDoNotAutoAssistAllies) > 0;
                    foreach (ForegroundObject fgunit in units)
                    {
                        // A nonzero cap stops the scan once that many units are listed; zero means
                        // unlimited. Units are taken in rollup order, not nearest first.
                        if (UnitData.SimultaneousRepairCap != 0 && MultiRepairObjects.Count >= UnitData.SimultaneousRepairCap)
                            break;
                        // Uses the same 6/30 second damage grace as the engineer search.
                        // Self-builders and remains are excluded because this branch only heals.
                        if (fgunit.Health > 0 && !fgunit.ToBeRemoved && fgunit.UnitData.CanBeRepaired && !fgunit.IsSelfBuilding && fgunit.UnitData.AIProgressPlusOneForRepairAmount <= 0
                            && (fgunit.Health < fgunit.UnitData.MaxHealth || fgunit.EngineDamage != 0) && (fgunit.LastDamagedGameSecond + (fgunit.Player == null || fgunit.Player.Type != PlayerType.AI ? 6 : 30) < GameForm.Instance.GameSecond)
                            && fgunit.UnitData.ShipType != ShipType.Remains && (!doNotAutoAssistAllies || fgunit.PlayerNumber == PlayerNumber))
                            if (Mat.ApproxDistanceBetweenPointsFast(LocationCenter, fgunit.LocationCenter) <= maxdist && (!freeRoam || Mat.BasicRangeCheck(LocationCenter, fgunit.LocationCenter, 80000))
                                && (!doNotAutoAssistAllies || fgunit.PlayerNumber == PlayerNumber)) // repeating this'll be safer
                                MultiRepairObjects.Add(fgunit);
                    }
                }
                else
                    MultiRepairObjects.Clear();
            }
        }
        #endregion
        #region Rebuilders
        else if (UnitData.RebuildsShips && !IsDestinationSetByPlayer // from precheck
            && (CurrentCommands == null || CurrentCommands.Count == 0)) // from precheck
        {
            // Negative energy drops the rebuild target.
            if (PlayerHasNegativeEnergy)
                SetObjectToAssist(null, "rbne", false);
            else
            {
                // A target that left the planet or is being removed is released, so a new search
                // runs in the same pass.
                if (ObjectToAssist != null)
                    if (ObjectToAssist.CurrentPlanet != CurrentPlanet || ObjectToAssist.ToBeRemoved)
                        SetObjectToAssist(null, "rbm", false);
                if (ObjectToAssist == null)
                {
                    // Candidates are this player's remains listed in the rollup.
                    List<ForegroundObject> remains = CurrentRollup.MyRemains;
                    bool isAI = Player.Type == PlayerType.AI;
                    int maxdist = 0; // is not going to find the AI's remains unless there are no other engineers
                    if (!isAI && !IsFreeRoaming && UnitData.TargetSeekRange > 0 && !GameForm.Instance.IsExportingUnitRelativeChart)
                        maxdist = UnitData.TargetSeekRange;

                    doInitFirst = true;
                    // Remains must have existed since before minSecond. At GameSecond 500, a
                    // non-AI rebuilder needs remains older than second 497, and an AI one needs
                    // remains older than second 380.
                    int minSecond = GameForm.Instance.GameSecond - 3;
                    if (isAI)
                        minSecond -= 117;

                    ForegroundObject remainsObject = null;
                    // The nearest qualifying remains wins, with distance cached on each candidate
                    // as it is checked.
                    foreach (ForegroundObject dest in remains)
                        if (dest.CurrentPlanet == CurrentPlanet && !dest.ToBeRemoved && dest.ExistedSinceGameSecond < minSecond) // shorter check for ai speed
                            if ((!freeRoam || Mat.BasicRangeCheck(LocationCenter, dest.LocationCenter, 80000)))
                            {
                                dest.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast(LocationCenter, dest.LocationCenter);
                                if (maxdist <= 0 || maxdist >= dest.WorkingDistance)
                                    if (remainsObject == null || dest.WorkingDistance < remainsObject.WorkingDistance)
                                        remainsObject = dest;
                            }
                    // Stores the result, which is null when nothing qualified.
                    objectToAssist = remainsObject;
                }
            }
        }
        #endregion
        #region Removers
        else if (UnitData.CleansUpRemains && !IsDestinationSetByPlayer // from precheck
            && (CurrentCommands == null || CurrentCommands.Count == 0)) // from precheck
        {
            // Negative energy drops the cleanup target.
            if (PlayerHasNegativeEnergy)
                SetObjectToAssist(null, "cune", false);
            else
            {
                // A target that left the planet or is being removed is released, so a new search
                // runs in the same pass.
                if (ObjectToAssist != null)
                    if (ObjectToAssist.CurrentPlanet != CurrentPlanet || ObjectToAssist.ToBeRemoved)
                        SetObjectToAssist(null, "cu1", false);
                if (ObjectToAssist == null)
                {
                    // Candidates are enemy remains and mines listed in the rollup.
                    List<ForegroundObject> remains = CurrentRollup.EnemyRemainsAndMines;
                    bool isAI = Player.Type == PlayerType.AI;
                    int maxdist = 0; // is not going to find the AI's remains unless there are no other engineers
                    if (!isAI && !IsFreeRoaming && UnitData.TargetSeekRange > 0 && !GameForm.Instance.IsExportingUnitRelativeChart)
                        maxdist = UnitData.TargetSeekRange;

                    doInitFirst = true;
                    // Mines are only cleaned up when this player's team owns the planet's orbital
                    // command station.
                    bool isOCSsOwner = CurrentPlanet != null && CurrentPlanet.OrbitalCommandStation != null && AIWar.Player.AreSameTeam(PlayerNumber, CurrentPlanet.OrbitalCommandStation.PlayerNumber);

                    ForegroundObject remainsObject = null;
                    // Fully cloaked objects are skipped. The nearest one within the cap and the
                    // free-roam range is chosen, as for rebuilders.
                    foreach (ForegroundObject dest in remains)
                        if (dest.CurrentPlanet == CurrentPlanet && !dest.ToBeRemoved && dest.CloakingLevel != CloakingLevel.Full && (isOCSsOwner || dest.UnitData.ShipType != ShipType.Mine)
                            && (!freeRoam || Mat.BasicRangeCheck(LocationCenter, dest.LocationCenter, 80000)))
                        {
                            dest.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast(LocationCenter, dest.LocationCenter);
                            if (maxdist <= 0 || maxdist >= dest.WorkingDistance)
                                if (remainsObject == null || dest.WorkingDistance < remainsObject.WorkingDistance)
                                    remainsObject = dest;
                        }

                    // Null when nothing qualified.
                    objectToAssist = remainsObject;
                }
            }
        }
        #endregion
            // AI units flagged to hide head for a same-team force field generator, or for a
            // command post if there is none. This happens only when they have no assist target.
            if (UnitData.AIHidesAtNearestCommandPost && Player.Type == PlayerType.AI && CurrentPlanet != null && ObjectToAssist == null)
            {
                // This block is skipped while the unit holds any area repair targets.
                if (MultiRepairObjects == null || MultiRepairObjects.Count == 0) // if it can repair, don't worry about it
                {
                    // The unit must also have no destination and no attack power to hide.
                    if (Mat.IsPointEmpty(DestinationPoint) && UnitData.AttackPower == 0) // if the hider is attack moving for another reason, don't hide! ... only applies to actual units really
                    {
                        ForegroundObject closestFGO = null;
                        doInitFirst = true;
                        // Each same-team generator's distance is cached in WorkingRange, and the
                        // nearest is kept.
                        foreach (ForegroundObject fgo in CurrentPlanet.ForceFieldGenerators)
                            if (AIWar.Player.AreSameTeam(fgo.PlayerNumber, PlayerNumber))
                            {
                                fgo.WorkingRange = Mat.ApproxDistanceBetweenPointsFast(LocationCenter, fgo.LocationCenter);
                                if (closestFGO == null)
                                    closestFGO = fgo;
                                else if (closestFGO.WorkingRange > fgo.WorkingRange)
                                    closestFGO = fgo;
                            }
                        // Command posts are only a fallback when no same-team generator was found.
                        if (closestFGO == null)
                            foreach (ForegroundObject fgo in CurrentPlanet.CommandPosts)
                                if (AIWar.Player.AreSameTeam(fgo.PlayerNumber, PlayerNumber))
                                {
                                    fgo.WorkingRange = Mat.ApproxDistanceBetweenPointsFast(LocationCenter, fgo.LocationCenter);
                                    if (closestFGO == null)
                                        closestFGO = fgo;
                                    else if (closestFGO.WorkingRange > fgo.WorkingRange)
                                        closestFGO = fgo;
                                }
                        // A unit already within 1000 of its shelter stays put, so it is not
                        // re-sent on every pass.
                        if (closestFGO != null && closestFGO.WorkingRange > 1000)
                        {
                            SetDestination(closestFGO.LocationCenter, false, false);
                            // An existing attack-move point is moved to the shelter as well.
                            if (!Mat.IsPointEmpty(AttackMovePoint))
                                AttackMovePoint = closestFGO.LocationCenter;
                        }
                    }
                }
            }

        // Tug logic runs only for units with a nonzero tug threshold. The threshold is compared
        // against health fractions below.
        if (UnitData.MobileRepairTugBelowPercent > 0)
        {
            // mobile repair station
            if (MobileRepairStation != null)
                if (MobileRepairStation.Health <= 0 || MobileRepairStation.ToBeRemoved || MobileRepairStation.CurrentPlanet != CurrentPlanet)
                    MobileRepairStation = null;
            // The station reference is cleared when the station died, is being removed or is on
            // another planet, and then a new search is made.
            if (MobileRepairStation == null)
                FindMobileRepairStation();

            // The unit cannot act as a tug with negative energy, no station, a player destination
            // or queued commands. In that case it releases every beam and its target.
            if (PlayerHasNegativeEnergy || MobileRepairStation == null || (IsDestinationSetByPlayer && !Mat.IsPointEmpty(DestinationPoint)) || (CurrentCommands != null && CurrentCommands.Count > 0))
            {
                // we can't be a tug
                if (TractorBeamObjects != null)
                    for (int i = 0; i < TractorBeamObjects.Count; i++)
                    {
                        RemoveTractorBeamObject(TractorBeamObjects[i]);
                        i--; // fudge the list for the removal
                    }
                SetObjectToAssist(null, "rt", false);
            }
            else
            {
                // cool, we can be a tug

                // first check if what we have selected got cleared out
                if (ObjectToAssist != null)
                {
                    // The target is released when it is dead, on another planet or can no longer
                    // be tractored.
                    if (ObjectToAssist.Health <= 0 || ObjectToAssist.CurrentPlanet != CurrentPlanet || !ObjectToAssist.UnitData.CanBeTractoredByTugs)
                        SetObjectToAssist(null, "rt1", false);
                }
                // The target is also released once it is fully healed with no engine damage.
                if (ObjectToAssist != null && ObjectToAssist.Health >= ObjectToAssist.UnitData.MaxHealth && ObjectToAssist.EngineDamage <= 0)
                    SetObjectToAssist(null, "rt2", false);

                if (TractorBeamObjects == null)
                    TractorBeamObjects = new List<ForegroundObject>();

                // then clean up the ones that are repaired
                for (int i = 0; i < TractorBeamObjects.Count; i++) // might be able to speed this up
                {
                    ForegroundObject o = TractorBeamObjects[i];
                    // Held units are let go once they are dead, being removed, fully repaired or
                    // on another planet, and this unit is flagged for an AI refresh.
                    if (o.Health <= 0 || o.ToBeRemoved || (o.Health >= o.UnitData.MaxHealth && o.EngineDamage <= 0) || o.CurrentPlanet != CurrentPlanet)
                    {
                        RemoveTractorBeamObject(o);
                        IsAIRefreshNeeded = true;
                        i--; // fudge the list for the removal
                    }
                }

                // now set one of that list as focused ...
                if (ObjectToAssist == null && TractorBeamObjects.Count == 0)
                {

                    // A new victim is sought only when nothing is targeted and nothing is held.
                    List<ForegroundObject> units = CurrentRollup.AlliedUnits;
                    bool findStarships = UnitData.MobileRepairTugStarships;
                    // When findEngines is set, the filter accepts any engine damage and the score
                    // uses engine health. Otherwise a unit must be damaged and its starship flag
                    // must equal findStarships.
                    bool findEngines = UnitData.MobileRepairTugEngines;
                    doInitFirst = true;
                    // Under this node, only this player's own units are candidates.
                    bool doNotAutoAssistAllies = Player.GetUnitTypeCount(ForegroundObjectType.ControlNodeEngineersDoNotAutoAssistAllies) > 0;

                    ForegroundObject bestVictim = null;

                    // Victims must be alive, mobile, repairable, tractorable and not
                    // self-building. They must also have no assistants, not be held by a beam and
                    // not be assisting anything.
                    foreach (ForegroundObject fgunit in units)
                        if (fgunit.Health > 0 && !fgunit.ToBeRemoved && fgunit != this && fgunit.UnitData.MoveSpeed != 0 && fgunit.UnitData.CanBeRepaired && !fgunit.IsSelfBuilding && fgunit.UnitData.CanBeTractoredByTugs
                            && (!findEngines ? ((fgunit.Health < fgunit.UnitData.MaxHealth || fgunit.EngineDamage != 0) && findStarships == fgunit.UnitData.IsStarship) : fgunit.EngineDamage != 0) // doesn't matter in this case, but i might as well keep it Star-focused like the unit repair and rebuild mechanisms
                            && fgunit.UnitData.AIProgressPlusOneForRepairAmount <= 0 && (fgunit.AssistingObjects == null || fgunit.AssistingObjects.Count <= 0) && fgunit.HeldByTractorBeam == null && fgunit.ObjectToAssist == null
                            && (!doNotAutoAssistAllies || fgunit.PlayerNumber == PlayerNumber) && (!freeRoam || Mat.BasicRangeCheck(LocationCenter, fgunit.LocationCenter, 80000)) && (!doNotAutoAssistAllies || fgunit.PlayerNumber == PlayerNumber))
                        {
                            if (findEngines)
                                fgunit.WorkingHealthPercent = fgunit.EngineHealthRemaining;
                            else fgunit.WorkingHealthPercent = (FInt)fgunit.Health / fgunit.UnitData.MaxHealth; // can't just rely on the engine's healthiness, need to consider how badly it's damaged OVERALL, especially with structure thing

                            // Skips units whose working fraction and engine health both exceed the
                            // threshold. With a threshold of 0.5, a unit at 0.6 health and 0.7
                            // engine health is skipped, while one at 0.6 and 0.4 qualifies.
                            if (fgunit.WorkingHealthPercent > UnitData.MobileRepairTugBelowPercent && fgunit.EngineHealthRemaining > UnitData.MobileRepairTugBelowPercent)
                                continue;

                            // The cost sum serves as a tie-break weight.
                            fgunit.WorkingDamage = fgunit.UnitData.MetalCost + fgunit.UnitData.CrystalCost; // heavier = more important and more expensive = more time and cost to repair
                            // Highest ship level wins. At equal level, a higher cost or no
                            // remaining engine health wins, and at equal cost the lower working
                            // fraction wins.
                            if (bestVictim == null)
                                bestVictim = fgunit;
                            else if (fgunit.UnitData.ShipLevel > bestVictim.UnitData.ShipLevel)
                                bestVictim = fgunit;
                            else if (fgunit.UnitData.ShipLevel == bestVictim.UnitData.ShipLevel)
                                if (fgunit.WorkingDamage > bestVictim.WorkingDamage || fgunit.EngineHealthRemaining <= 0)
                                    bestVictim = fgunit;
                                else if (fgunit.WorkingDamage == bestVictim.WorkingDamage && fgunit.WorkingHealthPercent < bestVictim.WorkingHealthPercent)
                                    bestVictim = fgunit;
                        }

                    // Null when nothing qualified, which clears the target.
                    SetObjectToAssist(bestVictim, "tug", false);
                }
            }
        }

        // Tachyon beams mark nearby enemy cloakers, and the list is rebuilt on each pass.
        if (UnitData.TachyonBeamRange > 0)
        {
            if (PlayerHasNegativeEnergy)
            {
                if (TachyonBeamObjects != null)
                    TachyonBeamObjects.Clear();
            }
            else
            {
                if (TachyonBeamObjects == null)
                    TachyonBeamObjects = new List<ForegroundObject>();

                // Candidates come from the rollup's enemy cloaking list.
                List<ForegroundObject> units = CurrentRollup.EnemyCloaking;
                if (units.Count > 0)
                {

                    TachyonBeamObjects.Clear();

                    int maxdist = UnitData.TachyonBeamRange;
                    doInitFirst = true;
                    // Skips cloakers that are dead, being removed, uncloaked, immune,
                    // cloak-boosted or protected by a force field.
                    foreach (ForegroundObject blockerR in units)
                        if (blockerR.Health > 0 && !blockerR.ToBeRemoved && blockerR.CloakingLevel != CloakingLevel.None && !blockerR.UnitData.IsImmuneToTachyonBeams && blockerR.CloakingBoostedCount <= 0 && blockerR.ProtectingForceField == null)
                            if (Mat.ApproxDistanceBetweenPointsFast(LocationCenter, blockerR.LocationCenter) <= maxdist)
                            {
                                TachyonBeamObjects.Add(blockerR);
                                // Each hit cloaker's partial-cloak counter is set to 15 seconds'
                                // worth of cycles, refreshed on every pass while it stays in
                                // range.
                                blockerR.CloakingPartialCount = 15 * Configuration.CyclesPerSecond;

                            }
                }
                else
                    TachyonBeamObjects.Clear();
            }
        }

        // Cloaking boosters attach to nearby allies, up to CloakingBoosterCount. Each target's
        // CloakingBoostedCount tracks how many boosters hold it.
        if (UnitData.CloakingBoostRange > 0)
        {
            if (PlayerHasNegativeEnergy)
            {
                if (CloakingBoostObjects != null)
                {
                    // Counters are decremented before the clear so they stay paired with list
                    // membership.
                    foreach (ForegroundObject fgunit in CloakingBoostObjects)
                        fgunit.CloakingBoostedCount--;
                    CloakingBoostObjects.Clear();
                }
            }
            else
            {
                // Unlike the other boost lists, this one is not cleared on each pass. New targets
                // are only added, then trimmed.
                if (CloakingBoostObjects == null)
                    CloakingBoostObjects = new List<ForegroundObject>();

                List<ForegroundObject> units = CurrentRollup.AlliedCloaking;
                // A super booster scans all allied units instead of only cloaking ones.
                if (UnitData.HasSuperCloakingBooster) // doesn't boost OTHER super cloaking boosters
                    units = CurrentRollup.AlliedUnits;
                // Tops up only while below its count and while not itself boosted.
                if (units.Count > 0 && CloakingBoostObjects.Count < UnitData.CloakingBoosterCount && CloakingBoostedCount <= 0)
                {
                    int maxdist = UnitData.CloakingBoostRange;
                    doInitFirst = true;
                    // Candidates must be mobile, not boosters with targets, not boosted, not super
                    // boosters and not makers of strong force fields.
                    foreach (ForegroundObject fgunit in units)
                        if (fgunit != this && fgunit.Health > 0 && fgunit.UnitData.MoveSpeed > 0 && !fgunit.ToBeRemoved && (fgunit.UnitData.HasCloaking || fgunit.UnitData.MoveSpeed != 0)
                            && (fgunit.CloakingBoostObjects == null || fgunit.CloakingBoostObjects.Count <= 0) && fgunit.CloakingBoostedCount <= 0 // can't be thrashing because cloak boosted means you can't start your cloak ... and you can't be a booster
                            && !fgunit.UnitData.HasSuperCloakingBooster && (!fgunit.UnitData.CreatesForceField || fgunit.UnitData.IsWeakForceField))
                            if (Mat.ApproxDistanceBetweenPointsFast(LocationCenter, fgunit.LocationCenter) <= maxdist && (FGObjectNumber <= fgunit.FGObjectNumber || fgunit.UnitData.CloakingBoosterCount <= 0))
                            {
                                // A candidate that has its own booster count is only taken by a
                                // unit with a lower or equal object number, so two boosters do not
                                // take each other.
                                CloakingBoostObjects.Add(fgunit);
                                // A cloaking target's partial-cloak counter is reset to zero.
                                if (fgunit.UnitData.HasCloaking)
                                    fgunit.CloakingPartialCount = 0;
                                fgunit.CloakingBoostedCount++;
                            }
                    // The sort puts buy-queue units first, then scouts, then higher ship level,
                    // higher cost and higher object number. This is a fixed total order, so the
                    // same set is kept between passes.
                    CloakingBoostObjects.Sort(delegate(ForegroundObject s1, ForegroundObject s2) 
                    { return s1.IsBuyQueueEnabled && !s2.IsBuyQueueEnabled ? -1 : s2.IsBuyQueueEnabled && !s1.IsBuyQueueEnabled ? 1 : s1.UnitData.IsScout && !s2.UnitData.IsScout ? -1 : s2.UnitData.IsScout && !s1.UnitData.IsScout ? 1 : s1.UnitData.ShipLevel > s2.UnitData.ShipLevel 
                        ? -1 : s2.UnitData.ShipLevel > s1.UnitData.ShipLevel ? 1 : s1.UnitData.MetalCost + s1.UnitData.CrystalCost > s2.UnitData.MetalCost + s2.UnitData.CrystalCost
                        ? -1 : s2.UnitData.MetalCost + s2.UnitData.CrystalCost > s1.UnitData.MetalCost + s1.UnitData.CrystalCost ? 1 : s1.FGObjectNumber > s2.FGObjectNumber ? -1 : s2.FGObjectNumber > s1.FGObjectNumber ? 1 : 0; }); // so we don't thrash when a better option suddenly appears
                    // Trims from the end, so the lowest-ranked extras go. With a count of 3 and 5
                    // listed, the last two each lose one boost and are removed.
                    while (CloakingBoostObjects.Count > UnitData.CloakingBoosterCount) // for if we switch a bunch of targets out, just wasteful and causes thrashing ...
                    {
                        CloakingBoostObjects[CloakingBoostObjects.Count - 1].CloakingBoostedCount--;
                        CloakingBoostObjects.RemoveAt(CloakingBoostObjects.Count - 1);
                    }
                }
            }
        }

        // Munitions boosters rebuild their list on each pass, spreading their boost over allied
        // military until a summed area limit is reached.
        if (UnitData.MunitionsBoostRange > 0)
        {
            if (PlayerHasNegativeEnergy)
            {
                if (MunitionsBoostObjects != null)
                {
                    // Boost amounts on held units are reset to zero when energy runs negative.
                    foreach (ForegroundObject fgunit in MunitionsBoostObjects)
                        fgunit.InternalMunitionsBoostedAmount = Mat.Zero;
                    MunitionsBoostObjects.Clear();
                }
            }
            else
            {
                if (MunitionsBoostObjects == null)
                    MunitionsBoostObjects = new List<ForegroundObject>();

                // Candidates are the rollup's allied military.
                List<ForegroundObject> units = CurrentRollup.AlliedMilitary;
                if (units.Count > 1) // cannot boost itself
                {
                    // remove all that we might have
                    foreach (ForegroundObject fgunit in MunitionsBoostObjects)
                        fgunit.InternalMunitionsBoostedAmount = Mat.Zero; // don't use the possible try remove in my region because... it never works because it's designed for iterating on fgoForces
                    MunitionsBoostObjects.Clear();

                    int maxdist = UnitData.MunitionsBoostRange;
                    doInitFirst = true;
                    // Running total of the boosted units' circular areas; once it reaches
                    // MunitionsBoostCircularArea, no more units are taken. With a limit of 100 and
                    // areas of 40, 40 and 40, three units are boosted because 0, 40 and 80 are all
                    // below 100.
                    int sum = 0;
                    foreach (ForegroundObject fgunit in units)
                    {
                        if (sum >= UnitData.MunitionsBoostCircularArea)
                            break;
                        // Skips units that are immune, at their personal cap, fully cloaked, out
                        // of range, or already boosted by at least this booster's amount.
                        if (fgunit != this && fgunit.Health > 0 && !fgunit.ToBeRemoved && !fgunit.UnitData.ImmuneToMunitionsBoosting && !(fgunit.InternalMunitionsBoostedAmount >= fgunit.UnitData.MaximumPersonalMunitionsBoost) && fgunit.CloakingLevel != CloakingLevel.Full
                            && Mat.BasicRangeCheck(LocationCenter, fgunit.LocationCenter, UnitData.MunitionsBoostRange) // if it's heuristic, don't use exact pathing
                            && Mat.ApproxDistanceBetweenPointsFast(LocationCenter, fgunit.LocationCenter) <= maxdist && !(fgunit.InternalMunitionsBoostedAmount >= UnitData.MunitionsBoostAmount))
                        {
                            // A unit still listed by another booster is removed from that
                            // booster's list and reset, so only one booster's amount applies.
                            if (fgunit.LastMunitionsBoostedBy != null && fgunit.LastMunitionsBoostedBy.MunitionsBoostObjects != null && fgunit.LastMunitionsBoostedBy.MunitionsBoostObjects.Contains(fgunit))
                            {
                                fgunit.LastMunitionsBoostedBy.MunitionsBoostObjects.Remove(fgunit); // let the boosters steal each other's boosts!
                                fgunit.InternalMunitionsBoostedAmount = Mat.Zero;
                            }
                            MunitionsBoostObjects.Add(fgunit);
                            fgunit.LastMunitionsBoostedBy = this;
                            // Records this unit as the booster and adds its amount.
                            fgunit.InternalMunitionsBoostedAmount += UnitData.MunitionsBoostAmount;
                            sum += fgunit.UnitData.LoneUnitCircularArea;
                        }
                    }
                }
            }
        }
        // Shield boosters rebuild their list on each pass. InternalShieldBoostedCount on each
        // target counts the boosters holding it, and every change flags an AI refresh.
        if (UnitData.ShieldBoostRange > 0)
        {
            if (PlayerHasNegativeEnergy)
            {
                if (ShieldBoostObjects != null)
                {
                    foreach (ForegroundObject fgunit in ShieldBoostObjects)
                    {
                        fgunit.InternalShieldBoostedCount--; 
                        fgunit.IsAIRefreshNeeded = true;
                    }
                    ShieldBoostObjects.Clear();
                }
            }
            else
            {
                if (ShieldBoostObjects == null)
                    ShieldBoostObjects = new List<ForegroundObject>();

                // Candidates are the rollup's allied shielded units.
                List<ForegroundObject> units = CurrentRollup.AlliedShielded;
                if (units.Count > 1) // cannot boost itself
                {
                    // remove all that we might have
                    foreach (ForegroundObject fgunit in ShieldBoostObjects)
                    {
                        // Releases previous targets first, so the count checks below do not
                        // include this booster's old hold.
                        fgunit.InternalShieldBoostedCount--;
                        fgunit.IsAIRefreshNeeded = true;
                    }
                    ShieldBoostObjects.Clear();

                    int maxdist = UnitData.ShieldBoostRange;
                    doInitFirst = true;
                    // a wasted three is better than modifying the target if i can help it
                    foreach (ForegroundObject fgunit in units)
                        if (fgunit != this && fgunit.Health > 0 && !fgunit.ToBeRemoved && !fgunit.UnitData.ImmuneToShieldBoosting && fgunit.InternalShieldBoostedCount <= 3 && fgunit.CloakingLevel != CloakingLevel.Full && fgunit.ActionStatus != ActionStatus.MinorFaction
                            && Mat.BasicRangeCheck(LocationCenter, fgunit.LocationCenter, UnitData.ShieldBoostRange) // if it's heuristic, don't use exact pathing
                            && Mat.ApproxDistanceBetweenPointsFast(LocationCenter, fgunit.LocationCenter) <= maxdist)
                        {
                            // Only units counted three or fewer times are taken, so a unit at 3
                            // reaches 4 and is then refused by later boosters.
                            ShieldBoostObjects.Add(fgunit);
                            fgunit.InternalShieldBoostedCount++;
                            fgunit.IsAIRefreshNeeded = true;
                        }
                }
            }
        }


        // Command stations of non-AI players run auto-production at most once per game second.
        // This happens only when the station is not self-building and the rollup has supply.
        if (UnitData.ShipType == ShipType.Command_Station && !IsSelfBuilding && CurrentRollup != null && Player != null && Player.Type != PlayerType.AI && CurrentPlanet != null
                && LastCommandStationLogicSecond < GameForm.Instance.GameSecond && CurrentRollup.HasSupply) // kill changes made to the newly bought autoengineer thing, a bit more complex to capture supply-check this time ...
        {
            // The second is recorded before the work, so a later pass in the same second skips
            // this block.
            doInitFirst = true;

            // update LastLogic
            LastCommandStationLogicSecond = GameForm.Instance.GameSecond;

            // Each target count adds the global control node count to the single-planet node count
            // on this planet.
            int droneCon1Count = Player.GetUnitTypeCount(ForegroundObjectType.ControlNodeAutoBuildEngineerI) + CurrentRollup.GetCountForFGTypeForThisPlayer(ForegroundObjectType.ControlNode_SinglePlanet_AutoBuildEngineerI);
            int droneCon2Count = Player.GetUnitTypeCount(ForegroundObjectType.ControlNodeAutoBuildEngineerII) + CurrentRollup.GetCountForFGTypeForThisPlayer(ForegroundObjectType.ControlNode_SinglePlanet_AutoBuildEngineerII);
            int droneCon3Count = Player.GetUnitTypeCount(ForegroundObjectType.ControlNodeAutoBuildEngineerIII) + CurrentRollup.GetCountForFGTypeForThisPlayer(ForegroundObjectType.ControlNode_SinglePlanet_AutoBuildEngineerIII);
            int remainsEmitterConCount = Player.GetUnitTypeCount(ForegroundObjectType.ControlNodeAutoBuildRebuilders) + CurrentRollup.GetCountForFGTypeForThisPlayer(ForegroundObjectType.ControlNode_SinglePlanet_AutoBuildRebuilders);
            bool autoProductionCountEngineers = Player.GetUnitTypeCount(ForegroundObjectType.ControlNodeAutoFRDEngineers) > 0;
            bool autoProductionCountMilitary = Player.GetUnitTypeCount(ForegroundObjectType.ControlNodeAutoFRDMilitary) > 0;

            // Nothing runs unless at least one auto-build or auto-roam node is present.
            if (droneCon1Count > 0 || droneCon2Count > 0 || droneCon3Count > 0 || remainsEmitterConCount > 0 || autoProductionCountEngineers || autoProductionCountMilitary)
            {
                int engDroneCount = 0;
                int engDroneCount2 = 0;
                int engDroneCount3 = 0;
                int minerCount = 0;

                // done once per planet, do a count of how many drones we have
                foreach (ForegroundObject dr in CurrentRollup.Units)
                {
                    // With the engineer node, idle buy-queue engineers switch to free roaming and
                    // stop attack moving. With no attack-move point, they are anchored at their
                    // destination or at their current spot.
                    if (autoProductionCountEngineers && dr.UnitData.ShipType == ShipType.Engineer && dr.IsBuyQueueEnabled)
                    {
                        if (dr.CurrentCommands == null || dr.CurrentCommands.Count == 0)
                        {
                            if (!dr.IsFreeRoaming)
                            {
                                dr.IsFreeRoaming = true;
                                dr.IsAttackMoving = false;
                                if (dr.AttackMovePoint == Point.Empty)
                                    if (dr.DestinationPoint == Point.Empty)
                                        dr.AttackMovePoint = dr.LocationCenter;
                                    else
                                        dr.AttackMovePoint = dr.DestinationPoint;
                            }
                        }
                    }
                    // With the military node, idle, mobile, armed buy-queue units that are not
                    // attack moving get the same treatment, keeping their attack-move flag.
                    if (autoProductionCountMilitary && dr.UnitData.AttackPower > 0 && dr.UnitData.MoveSpeed > 0 && !dr.IsAttackMoving && dr.IsBuyQueueEnabled)
                    {
                        if (dr.CurrentCommands == null || dr.CurrentCommands.Count == 0)
                        {
                            if (!dr.IsFreeRoaming)
                            {
                                dr.IsFreeRoaming = true;
                                if (dr.AttackMovePoint == Point.Empty)
                                    if (dr.DestinationPoint == Point.Empty)
                                        dr.AttackMovePoint = dr.LocationCenter;
                                    else
                                        dr.AttackMovePoint = dr.DestinationPoint;
                            }
                        }
                    }
                    // Counts this planet's drone types so they can be compared with the node
                    // counts.
                    switch (dr.Type)
                    {
                        case ForegroundObjectType.EngineerDrone: engDroneCount++; break;
                        case ForegroundObjectType.EngineerDroneII: engDroneCount2++; break;
                        case ForegroundObjectType.EngineerDroneIII: engDroneCount3++; break;
                        case ForegroundObjectType.MineLayer: minerCount++; break;
                    }
                }

                // Only the host issues build commands, and only while fewer than 100 enemy mobile
                // units are present.
                if (GameForm.Instance.IsGameHost && CurrentRollup.EnemyMobile.Count < 100) // crude & quick - 'don't want to risk it taking too long'
                {
                    // buy up to the limit of engineers
                    if (engDroneCount < droneCon1Count)
                    {
                        // make a new engineer
                        ForegroundUnitType building = Player.UnitTypes[ForegroundObjectType.EngineerDrone];
                        // One unit per type is requested per pass when the count is below the
                        // target. Two missing drones therefore take two passes, at most one per
                        // game second.
                        if (building.ShipCapRemaining > 0 && building.EnergyUse == 0 || building.EnergyUse < Player.NetEnergy)
                        {
                            GameCommand command = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                            command.Fill(-1, FGObjectNumber, 103, PlayerNumber, CurrentPlanet.PlanetNumber, LocationCenter.X, LocationCenter.Y, 1, 0, 1);
                            GameForm.Instance.RequestGameCommand(command);
                        }
                    }
                    // The same top-up applies to the second drone type.
                    if (engDroneCount2 < droneCon2Count)
                    {
                        // make a new engineer
                        ForegroundUnitType building = Player.UnitTypes[ForegroundObjectType.EngineerDroneII];
                        if (building.ShipCapRemaining > 0 && building.EnergyUse == 0 || building.EnergyUse < Player.NetEnergy)
                        {
                            GameCommand command = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                            command.Fill(-1, FGObjectNumber, 292, PlayerNumber, CurrentPlanet.PlanetNumber, LocationCenter.X, LocationCenter.Y, 1, 0, 1);
                            GameForm.Instance.RequestGameCommand(command);
                        }
                    }
                    // The same top-up applies to the third drone type.
                    if (engDroneCount3 < droneCon3Count)
                    {
                        // make a new engineer
                        ForegroundUnitType building = Player.UnitTypes[ForegroundObjectType.EngineerDroneIII];
                        if (building.ShipCapRemaining > 0 && building.EnergyUse == 0 || building.EnergyUse < Player.NetEnergy)
                        {
                            GameCommand command = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                            command.Fill(-1, FGObjectNumber, 298, PlayerNumber, CurrentPlanet.PlanetNumber, LocationCenter.X, LocationCenter.Y, 1, 0, 1);
                            GameForm.Instance.RequestGameCommand(command);
                        }
                    }
                    // Mine layers are compared against the rebuilder node count.
                    if (minerCount < remainsEmitterConCount)
                    {
                        ForegroundUnitType building = Player.UnitTypes[ForegroundObjectType.MineLayer];
                        if (building.ShipCapRemaining > 0 && building.EnergyUse == 0 || building.EnergyUse < Player.NetEnergy)
                        {
                            GameCommand command = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                            command.Fill(-1, FGObjectNumber, 275, PlayerNumber, CurrentPlanet.PlanetNumber, LocationCenter.X, LocationCenter.Y, 1, 0, 1);
                            GameForm.Instance.RequestGameCommand(command);
                        }
                    }
                }
            }
            // only top those off if there are no enemies left
            if (GameForm.Instance.IsGameHost && CurrentRollup.EnemyMilitaryNonMines.Count == 0
                && (GameForm.Instance.CurrentTutorial == null || GameForm.Instance.CurrentTutorial.InternalTutorialNumber > 1))
            {
                // Once no enemy military is present, and outside tutorial numbers 0 and 1, the
                // host requests a harvester when harvesters are fewer than capsules. A placement
                // is requested at every capsule location.
                if (CurrentPlanet.FgMetalHarvesters.Count < CurrentPlanet.FgEnergyCapsules.Count)
                {
                    ForegroundUnitType building = Player.UnitTypes[ForegroundObjectType.MetalHarvester];
                    if (building.ShipCapRemaining > 0 && building.EnergyUse == 0 || building.EnergyUse < Player.NetEnergy)
                    {
                        foreach (ForegroundObject ob in CurrentPlanet.FgEnergyCapsules)
                        {
                            GameCommand command = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                            command.Fill(-1, FGObjectNumber, 81, PlayerNumber, CurrentPlanet.PlanetNumber, ob.LocationCenter.X, ob.LocationCenter.Y, 1, 0);
                            GameForm.Instance.RequestGameCommand(command);
                        }
                    }
                }
                // The same top-up applies to crystal deposits.
                if (CurrentPlanet.FgCrystalHarvesters.Count < CurrentPlanet.FgCrystalDeposits.Count)
                {
                    ForegroundUnitType building = Player.UnitTypes[ForegroundObjectType.MetalHarvester];
                    if (building.ShipCapRemaining > 0 && building.EnergyUse == 0 || building.EnergyUse < Player.NetEnergy)
                    {
                        foreach (ForegroundObject ob in CurrentPlanet.FgCrystalDeposits)
                        {
                            GameCommand command = GameCommand.Create(GameCommandType.PlaceNewShip, false);
                            command.Fill(-1, FGObjectNumber, 113, PlayerNumber, CurrentPlanet.PlanetNumber, ob.LocationCenter.X, ob.LocationCenter.Y, 1, 0);
                            GameForm.Instance.RequestGameCommand(command);
                        }
                    }
                }
            }
        }

        // True when any scan ran during this call.
        return doInitFirst;
    }
	}
}
