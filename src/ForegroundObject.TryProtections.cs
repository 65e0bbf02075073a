/*
 * Works out, once per call, which allied units shelter this unit and which enemies it should aim
 * at. TryProtections drops the support links this unit gives out when it is disabled or has no
 * supply. When enough allies share its move destination, it spreads them apart. It then picks the
 * force field, counter-missile, dark matter, sniper, laser and shot-attracting protectors from the
 * current rollup's allied lists. CheckForTargetListUpdate uses performance throttle permits to
 * decide whether the unit joins aggregate targeting or rebuilds its own list. UpdateTargetList
 * does that rebuild by filtering the rollup's enemies, storing per-target working values on each
 * enemy, and sorting the chosen list.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using Color = System.Drawing.Color;

namespace AIWar
{
    public partial class ForegroundObject
    {
        /// <summary>
        /// Rebuilds every Protecting* reference from the unit's own abilities and the current
        /// rollup, so other code reads fresh values after each call.
        /// </summary>
        public void TryProtections()
        {
            if (!UnitData.CanBeProtected)
                return;

            //Lose whatever protection we had
            if ((!IsBuyQueueEnabled || !HasSupply))
            {
                if (ObjectToAssist != null)
                    SetObjectToAssist(null, "ns", false);
                if (MultiRepairObjects != null && MultiRepairObjects.Count > 0)
                    MultiRepairObjects.Clear();
                if (TractorBeamObjects != null)
                {
                    for (int I = 0; I < TractorBeamObjects.Count; ++I)
                    {
                        RemoveTractorBeamObject(TractorBeamObjects[I]);
                        --I;
                    }
                }
                if (TachyonBeamObjects != null)
                    TachyonBeamObjects.Clear();
                if (CloakingBoostObjects != null)
                {
                    foreach (ForegroundObject FO in CloakingBoostObjects)
                        --FO.CloakingBoostedCount;
                    CloakingBoostObjects.Clear();
                }
                if (MunitionsBoostObjects != null)
                {
                    foreach (ForegroundObject FO in MunitionsBoostObjects)
                        FO.InternalMunitionsBoostedAmount = Mat.Zero;
                    MunitionsBoostObjects.Clear();
                }
                if (ShieldBoostObjects != null)
                {
                    foreach (ForegroundObject FO in ShieldBoostObjects)
                    {
                        --FO.InternalShieldBoostedCount;
                        // Losing a shield boost changes the target's defences, so its AI is
                        // flagged to re-evaluate.
                        FO.IsAIRefreshNeeded = true;
                    }
                    ShieldBoostObjects.Clear();
                }
            }

            // Destination spreading runs once per destination, only for a unit in a rollup with a
            // non-empty destination that is neither chasing a kill target nor moving toward an
            // object.
            if (!HasCheckedDestination)
            if (!Mat.IsPointEmpty(DestinationPoint))
            if (CurrentRollup != null)
            if (!ShouldChaseObjectToKill || ObjectToKill == null)
            if (ObjectToMoveTowards == null)
            {
                HasCheckedDestination = true;
                bool ok = true;
                if (this.CurrentCommands != null && this.CurrentCommands.Count > 0)
                {
                    // Assist, transport boarding and wormhole orders need the exact destination
                    // point, so units following them are left unspread.
                    switch (this.CurrentCommands[0].Type)
                    {
                        case UnitCommandType.Assist:
                        case UnitCommandType.GetInTransport:
                        case UnitCommandType.Wormhole:
                            ok = false;
                            break;
                    }
                }
                if (ok)
                {
                    SameDestinationObjects.Clear();
                    SameDestinationSet.Clear();
                    SameDestinationLastPoints.Clear();
                    Point P = DestinationPoint;
                    // Gathers other mobile non-teleporting units in the rollup that head for
                    // exactly the same point; marking them checked stops each of them repeating
                    // this work on its own turn.
                    foreach (ForegroundObject FO in CurrentRollup.MobileNonTeleportingUnits)
                    if (FO != this)
                    if (!FO.ShouldChaseObjectToKill || FO.ObjectToKill == null)
                    if (ObjectToMoveTowards == null)
                    if (FO.DestinationPoint == P)
                    {
                        FO.HasCheckedDestination = true;
                        SameDestinationObjects.Add(FO);
                        FO.WorkingToBeSkipped = false;
                    }

                    // Spreading only starts when more than ten other units share the point;
                    // smaller groups keep the shared destination.
                    if (SameDestinationObjects.Count > 10)
                    {
                    SameDestinationObjects.Add(this);
                    // Every unit in the rollup with any destination becomes an obstacle, so a
                    // spread point also avoids other groups' destinations.
                    foreach (ForegroundObject FO in CurrentRollup.MobileNonTeleportingUnits)
                        if (!Mat.IsPointEmpty(FO.DestinationPoint))
                        SameDestinationSet.Add(FO);
                    FInt Angle = (FInt)GameForm.Instance.GameRandom.Next(0, 360);

                    Angle = Mat.DegreesToRadiansF(Angle);
                    ForegroundObject ConflictingObject = null;
                    
                    foreach (ForegroundObject FO in SameDestinationObjects)
                    {
                        // Each unit draws its own random direction from 0 to 359 degrees; units
                        // that draw the same angle continue from the last point stored for that
                        // angle instead of restarting at the shared point.
                        Angle = (FInt)GameForm.Instance.GameRandom.Next(0, 360);
                        Angle = Mat.DegreesToRadiansF(Angle);
                        if (SameDestinationLastPoints.ContainsKey(Angle.RawValue))
                            FO.WorkingDestination = SameDestinationLastPoints[Angle.RawValue];
                        else
                            FO.WorkingDestination = P;
                        int OtherRadius = FO.UnitData.LoneUnitRadius;
                        OtherRadius += OtherRadius; //Double it and we never even have to use abs()

                        int LoopCount = 0;
                        foreach (ForegroundObject FO2 in SameDestinationSet)
                        {
                            // Per-unit reset of the skip flags and remembered distances used by
                            // the conflict search below.
                            FO2.WorkingToBeSkipped = false;
                            FO2.WorkingDistance = -1;
                        }

                        // Repeatedly pushes the candidate point outward along the chosen angle
                        // until no obstacle overlaps it.
                        while (true)
                        {
                            int WorkingDist = 0;
                            ConflictingObject = null;
                            foreach (ForegroundObject FO2 in SameDestinationSet)
                            if (FO2 != FO)
                            {
                                // A point identical to an obstacle's destination is always a
                                // conflict.
                                if (FO2.DestinationPoint == FO.WorkingDestination)
                                {
                                    ConflictingObject = FO2;
                                    break;
                                }
                            else if (!FO2.WorkingToBeSkipped)
                            {
                                WorkingDist = Mat.ApproxDistanceBetweenPointsFast(FO2.DestinationPoint, FO.WorkingDestination);
                                // Two destinations overlap when their distance is below the sum of
                                // both units' lone radii.
                                if (WorkingDist < FO2.UnitData.LoneUnitRadius + UnitData.LoneUnitRadius)
                                {
                                    FO2.WorkingDistance = WorkingDist;
                                    ConflictingObject = FO2;
                                    break;
                                }
                                else
                                {
                                    // If an obstacle got farther away since the last pass, later
                                    // pushes along the same ray will not bring it back into range,
                                    // so it is skipped for the rest of this unit's search.
                                    if (WorkingDist > FO2.WorkingDistance && FO2.WorkingDistance >= 0)
                                        FO2.WorkingToBeSkipped = true;
                                    FO2.WorkingDistance = WorkingDist;
                                }
                            }
                            }
                            if (ConflictingObject == null)
                                break;
                            else
                            {
                                // Each push is the obstacle's radius plus 20 plus OtherRadius
                                // along the angle; for example obstacle radius 100 and own radius
                                // 50 (OtherRadius 100) at angle 0 move the point 220 along X and 0
                                // along Y.
                                FInt XX = (ConflictingObject.UnitData.LoneUnitRadius + 20 + OtherRadius) * Mat.Cos(Angle);
                                int X = XX.IntValue;
                                int Y = ((ConflictingObject.UnitData.LoneUnitRadius + 20 + OtherRadius) * Mat.Sin(Angle)).IntValue; //Just give it space to approach however it likes
                                FO.WorkingDestination.X += X;
                                FO.WorkingDestination.Y += Y;
                                ++LoopCount;
                                // After three pushes OtherRadius grows by one more lone radius, so
                                // stubborn clusters are escaped with ever longer steps.
                                if (LoopCount > 2)
                                {
                                    LoopCount = 0;
                                    OtherRadius += FO.UnitData.LoneUnitRadius;
                                }
                            }
                        }
                        // Remembers the resolved point for this angle so the next unit drawing it
                        // starts beyond it.
                        SameDestinationLastPoints[Angle.RawValue]= FO.WorkingDestination;
                        //Fix move command while we're at it
                        if (FO.CurrentCommands != null && FO.CurrentCommands.Count > 0)
                        {
                            // A move order still aimed at the old shared destination is redirected
                            // to the spread point, keeping the command queue consistent with the
                            // new destination.
                            UnitCommand UC = FO.CurrentCommands[0];
                            if (UC.Type == UnitCommandType.Move)
                            if (UC.TargetPoint == FO.DestinationPoint)
                                UC.TargetPoint = FO.WorkingDestination;
                        }

                        FO.SetDestinationInner(FO.WorkingDestination, false);
                        FO.IsAIRefreshNeeded = true;
                    }
                    }
                }
            }

            // A unit with an active strong force field counts as its own strong protector until an
            // allied field below replaces it.
            ProtectingStrongForceField = null;
            if (UnitData.CreatesForceField)
            if (IsForceFieldOn)
            if (!UnitData.IsWeakForceField)
                ProtectingStrongForceField = this; //Yes, you can help yourself

            List<ForegroundObject> AlliedForceFields = CurrentRollup.AlliedForceFields;
            {
                ForegroundObject BestProtectingStrongForceField = null;
                // Picks the best strong, switched-on allied force field whose radius covers this
                // unit's center.
                foreach (ForegroundObject FO in AlliedForceFields)
                {
                    if (FO.UnitData.IsWeakForceField)
                        continue;
                    if (!FO.IsForceFieldOn)
                        continue;
                    if (Mat.ApproxDistanceBetweenPointsFast(FO.LocationCenter, LocationCenter) <= FO.CurrentForceFieldRadius)
                    {
                        // Non-ship-based fields beat ship-based ones; if the current best is
                        // non-ship-based and the candidate is ship-based, the candidate is
                        // ignored.
                        if (BestProtectingStrongForceField == null)
                            BestProtectingStrongForceField = FO;
                        else if (BestProtectingStrongForceField.UnitData.IsShipBasedForceField && !FO.UnitData.IsShipBasedForceField)
                            BestProtectingStrongForceField = FO;
                        else if (BestProtectingStrongForceField.UnitData.IsShipBasedForceField || !FO.UnitData.IsShipBasedForceField)
                        {
                            // Otherwise a candidate wins only if the current best's circle lies
                            // entirely within it: for example best radius 500 centered 100 away
                            // from a candidate of radius 700 gives 100 + 500 = 600 < 700, so the
                            // candidate wins.
                            if (Mat.ApproxDistanceBetweenPointsFast(FO.LocationCenter, BestProtectingStrongForceField.LocationCenter) + BestProtectingStrongForceField.CurrentForceFieldRadius < FO.CurrentForceFieldRadius) //Stronger force field overrides uncentered one
                                BestProtectingStrongForceField = FO;
                        }
                    }
                }
                // Any covering allied strong field replaces the self-protection set above.
                if (BestProtectingStrongForceField != null)
                    ProtectingStrongForceField = BestProtectingStrongForceField;
            }

            // Fallback order for the general protector is the strong field, then a switched-on exo
            // shield, then the unit's own field if it has one.
            ProtectingForceField = null;
            if (ProtectingStrongForceField != null)
                ProtectingForceField = ProtectingStrongForceField;
            else
            {
                if (ProtectingExoShield != null && ProtectingExoShield.IsForceFieldOn)
                    ProtectingForceField = ProtectingExoShield;
                else
                {
                    if (UnitData.CreatesForceField)
                    if (IsForceFieldOn)
                        ProtectingForceField = this; //Yes, you can help yourself
                }
            }

            {
                ForegroundObject BestProtectingForceField = null;
                // Same coverage and containment test as above, but only for weak fields; a
                // covering weak field then overrides the strong one chosen above.
                foreach (ForegroundObject FO in AlliedForceFields)
                {
                    if (!FO.UnitData.IsWeakForceField)
                        continue;
                    if (!FO.IsForceFieldOn)
                        continue;
                    if (Mat.ApproxDistanceBetweenPointsFast(FO.LocationCenter, LocationCenter) <= FO.CurrentForceFieldRadius)
                    {
                        if (BestProtectingForceField == null)
                            BestProtectingForceField = FO;
                        else if (Mat.ApproxDistanceBetweenPointsFast(FO.LocationCenter, BestProtectingForceField.LocationCenter) + BestProtectingForceField.CurrentForceFieldRadius < FO.CurrentForceFieldRadius) //Stronger force field overrides uncentered one
                            BestProtectingForceField = FO;
                    }
                }
                if (BestProtectingForceField != null)
                    ProtectingForceField = BestProtectingForceField;
            }

            // A working counter-missile unit protects itself; otherwise the first active,
            // supplied, living, finished ally in the rollup's list whose counter radius reaches
            // this unit is used, so the result depends on list order.
            if (UnitData.FiresCounterMissiles && !IsSelfBuilding && IsBuyQueueEnabled && HasSupply)
                ProtectingCounterMissile = this;
            else
            {
                ProtectingCounterMissile = null;
                List<ForegroundObject> List = CurrentRollup.AlliedCounterMissiles;
                foreach (ForegroundObject FO in List)
                if (!FO.IsSelfBuilding)
                if (FO.Health > 0 && !FO.ToBeRemoved)
                if (FO.IsBuyQueueEnabled && FO.HasSupply)
                if (Mat.ApproxDistanceBetweenPointsFast(FO.LocationCenter, LocationCenter) <= FO.UnitData.CounterShooterRadius)
                {
                    ProtectingCounterMissile = FO;
                    break;
                }
            }

            // Same rule as counter-missiles, using the rollup's counter-negative-energy list.
            if (UnitData.FiresCounterDarkMatterFlares && !IsSelfBuilding && IsBuyQueueEnabled && HasSupply)
                ProtectingCounterDarkMatter = this;
            else
            {
                ProtectingCounterDarkMatter = null;
                List<ForegroundObject> List = CurrentRollup.AlliedCounterNegativeEnergy;
                foreach (ForegroundObject FO in List)
                if (!FO.IsSelfBuilding)
                if (FO.Health > 0 && !FO.ToBeRemoved)
                if (FO.IsBuyQueueEnabled && FO.HasSupply)
                if (Mat.ApproxDistanceBetweenPointsFast(FO.LocationCenter, LocationCenter) <= FO.UnitData.CounterShooterRadius)
                {
                    ProtectingCounterDarkMatter = FO;
                    break;
                }
            }

            // Counter-sniper protection has no self case and always comes from an ally in range.
            ProtectingCounterSniper = null;
            {
                List<ForegroundObject> List = CurrentRollup.AlliedCounterSniper;
                foreach (ForegroundObject FO in List)
                if (!FO.IsSelfBuilding)
                if (FO.Health > 0 && !FO.ToBeRemoved)
                if (FO.IsBuyQueueEnabled && FO.HasSupply)
                if (Mat.ApproxDistanceBetweenPointsFast(FO.LocationCenter, LocationCenter) <= FO.UnitData.CounterShooterRadius)
                {
                    ProtectingCounterSniper = FO;
                    break;
                }
            }

            // Same self-or-first-ally-in-range rule for laser reduction.
            if (UnitData.ReducesLazers && !IsSelfBuilding && IsBuyQueueEnabled && HasSupply)
                ProtectingLaserReducer = this;
            else
            {
                ProtectingLaserReducer = null;
                List<ForegroundObject> List = CurrentRollup.AlliedLaserReducers;
                foreach (ForegroundObject FO in List)
                if (!FO.IsSelfBuilding)
                if (FO.Health > 0 && !FO.ToBeRemoved)
                if (FO.IsBuyQueueEnabled && FO.HasSupply)
                if (Mat.ApproxDistanceBetweenPointsFast(FO.LocationCenter, LocationCenter) <= FO.UnitData.CounterShooterRadius)
                {
                    ProtectingLaserReducer = FO;
                    break;
                }
            }

            // Last check, so returning here or inside the loop only ends the method early and
            // skips nothing.
            if (UnitData.AttractsAllIncomingShots && !IsSelfBuilding && IsBuyQueueEnabled && HasSupply)
            {
                ProtectingCounterAll = this;
                return;
            }
            else
            {
                ProtectingCounterAll = null;
                List<ForegroundObject> List = CurrentRollup.AlliedCounterAll;
                foreach (ForegroundObject FO in List)
                if (!FO.IsSelfBuilding)
                if (FO.Health > 0 && !FO.ToBeRemoved)
                if (FO.IsBuyQueueEnabled && FO.HasSupply)
                if (Mat.ApproxDistanceBetweenPointsFast(FO.LocationCenter, LocationCenter) <= FO.UnitData.CounterShooterRadius)
                {
                    ProtectingCounterAll = FO;
                    return;
                }
            }
        }

        /// <summary>
        /// Refreshes this unit's target list at most once per throttle permit, either by joining or
        /// leading aggregate targeting or by building a list on its own.
        /// </summary>
        public void CheckForTargetListUpdate()
        {
            // Measured in whole game seconds, so a list received this second or the previous one
            // is left alone.
            int SecondsSinceTargetListRecieved = GameForm.Instance.GameSecond - GameSecondWhenTargetListWasReceived;
            if (AggregateTargetting.UseAbsolutelyNoAutoTargetting)
                return;
            if (SecondsSinceTargetListRecieved <= 1)
                return;
            // Units that fire only on manual orders, explode on contact, fully cloaked AI units,
            // blade units on a player-set move or wormhole order, and rollups with no enemies keep
            // their current list.
            if (CurrentRollup.EnemyUnits.Count == 0 || (UnitData.ExplosionRange != 0 && !IsAttackMoving && !IsFreeRoaming && !UnitData.AutoTargetsClosest)
                || (UnitData.ExplosionsEqualsDeath && !UnitData.AutoTargetsClosest)
                || (UnitData.HasCloaking && CloakingLevel == CloakingLevel.Full && Player.Type == PlayerType.AI)
                || (UnitData.ShotIsBlades && !IsAttackMoving && !IsFreeRoaming && IsDestinationSetByPlayer && !Mat.IsPointEmpty(DestinationPoint))
                || (UnitData.ShotIsBlades && CurrentCommands != null && CurrentCommands.Count > 0 && CurrentCommands[0].Type == UnitCommandType.Wormhole)
                || UnitData.MustBeManuallyTargeted)
                return;

            // A unit that has subscribers of its own gives up its own subscription, lowering the
            // source's subscriber count, so it does not both lead and follow.
            if (AggregateTargettingDataSubscriberCount > 0)
            {
                if (AggregateTargettingDataSource != null)
                {
                    --AggregateTargettingDataSource.AggregateTargettingDataSubscriberCount;
                    AggregateTargettingDataSource = null;
                }
            }

            bool HasTargets = ((BestObjectsToKillAll != null && BestObjectsToKillAll.Count > 0) || (BestObjectsToKillInRange != null && BestObjectsToKillInRange.Count > 0));
            bool HasTargetsInRange = BestObjectsToKillInRange != null && BestObjectsToKillInRange.Count > 0;

            // A list younger than 10 seconds counts as new and gets the lowest-priority throttle
            // category.
            bool IsPerfectlyNew = SecondsSinceTargetListRecieved < 10;

            ActionThrottlingCategory ThrottlingCategory;
            ActionThrottlingCategory AggregateFindCategory = ActionThrottlingCategory.FindAggregateDataSource;
            // The throttle category depends on the unit's role (has subscribers, subscribes to a
            // source, or independent) and on how empty or old its lists are; units with no targets
            // get the most urgent categories.
            if (ActionStatus == ActionStatus.Normal)
            {
                if (AggregateTargettingDataSubscriberCount > 0)
                {
                    if (!HasTargets) ThrottlingCategory = ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_NO_TARGET_LIST;
                    else if (!HasTargetsInRange) ThrottlingCategory = ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_NO_IN_RANGE_TARGET_LIST;
                    else if (!IsPerfectlyNew) ThrottlingCategory = ActionThrottlingCategory.GetTargets_AGGREGATE_LEADER_WITH_OLD_TARGET_LIST;
                    else ThrottlingCategory = ActionThrottlingCategory.GetTargets_EVERYONE_ELSE;
                }
                else
                {
                    if (AggregateTargettingDataSource != null)
                    {
                        if (!HasTargets) ThrottlingCategory = ActionThrottlingCategory.UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_NO_TARGET_LIST;
                        else if (!HasTargetsInRange) ThrottlingCategory = ActionThrottlingCategory.UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_NO_IN_RANGE_TARGET_LIST;
                        else if (!IsPerfectlyNew) ThrottlingCategory = ActionThrottlingCategory.UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_OLD_TARGET_LIST;
                        else ThrottlingCategory = ActionThrottlingCategory.UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_CURRENT_TARGET_LIST;
                    }
                    else
                    {
                        if (!HasTargets) ThrottlingCategory = ActionThrottlingCategory.GetTargets_NON_AGGREGATED_WITH_NO_TARGET_LIST;
                        else if (!IsPerfectlyNew) ThrottlingCategory = ActionThrottlingCategory.GetTargets_NON_AGGREGATED_WITH_OLD_TARGET_LIST;
                        else ThrottlingCategory = ActionThrottlingCategory.GetTargets_EVERYONE_ELSE;
                    }
                }
            }
            else
            {
                // Non-normal action statuses use the minor-faction categories, both for target
                // lookups and for finding an aggregate source.
                AggregateFindCategory = ActionThrottlingCategory.FindAggregateDataSource_MINOR_FACTION;
                if (ActionStatus == ActionStatus.Zombie)
                    ThrottlingCategory = ActionThrottlingCategory.GetTargets_MINOR_FACTION;
                else if (AggregateTargettingDataSubscriberCount > 0)
                    ThrottlingCategory = ActionThrottlingCategory.GetTargets_MINOR_FACTION;
                else
                {
                    if (AggregateTargettingDataSource != null)
                        ThrottlingCategory = ActionThrottlingCategory.UpdateFromAggregate_MINOR_FACTION;
                    else
                        ThrottlingCategory = ActionThrottlingCategory.GetTargets_MINOR_FACTION;
                }
            }

            bool ThisIsAggregateLeader = AggregateTargettingDataSubscriberCount <= 0;
            bool ThisIsAggregateSubscriber = AggregateTargettingDataSource != null;

            // Checked before any deduction below, so it reflects the permits available at this
            // point; units subscribed to a source never build their own list.
            bool DoUpdateTargetList = !ThisIsAggregateSubscriber && PerformanceThrottling.GetThrottlePermits(playerNumber, ThrottlingCategory);

            // Non-normal units also run their zombie or minor-faction list update whenever permits
            // allow.
            if (ActionStatus != ActionStatus.Normal)
            if (PerformanceThrottling.GetThrottlePermits(playerNumber, ThrottlingCategory))
            {
                UpdateZombieOrMinorFactionTargetList();
            }

            // A unit without subscribers first spends one permit trying to take part in aggregate
            // targeting; if that succeeds, the time is recorded and no own list is built.
            if (ThisIsAggregateLeader && PerformanceThrottling.GetThrottlePermits(playerNumber, ThrottlingCategory))
            {
                PerformanceThrottling.DeductFromThrottle(playerNumber, ThrottlingCategory, 1);
                if (AggregateTargetting.SetAggregateTargeting(this, true)) //Yep, OK, we are the new leader. Use up some perms
                {
                    GameSecondWhenTargetListWasReceived = GameForm.Instance.GameSecond;
                    return;
                }
            }
            else if (ThisIsAggregateLeader && PerformanceThrottling.GetThrottlePermits(playerNumber, AggregateFindCategory))
            {
                PerformanceThrottling.DeductFromThrottle(playerNumber, AggregateFindCategory, 1);
                if (AggregateTargetting.SetAggregateTargeting(this, true))
                {
                    GameSecondWhenTargetListWasReceived = GameForm.Instance.GameSecond;
                    return;
                }
            }

            if (DoUpdateTargetList)
            {
                GameSecondWhenTargetListWasReceived = GameForm.Instance.GameSecond;
                // The permit charge equals the cost returned by UpdateTargetList, which grows with
                // the number of enemies checked.
                PerformanceThrottling.DeductFromThrottle(playerNumber, ThrottlingCategory, UpdateTargetList());
            }
        }

        /// <summary>
        /// Returns cost
        /// </summary>
        /// <returns></returns>
        private int UpdateTargetList()
        {
            // Builds BestObjectsToKillAll and BestObjectsToKillInRange from the rollup's
            // auto-target enemies, storing per-enemy working values on each enemy object, and
            // returns a cost between 1 and 50.
            int Cost = 1;
            if (BestObjectsToKillAll == null)
                BestObjectsToKillAll = new List<ForegroundObject>();
            if (BestObjectsToKillInRange == null)
                BestObjectsToKillInRange = new List<ForegroundObject>();

            // Focus-fire is on for normal units whose player owns a non-sniper focus-fire control
            // node, or a sniper focus-fire node when this unit is a sniper.
            useAggressiveFocusFiringAlgorithm = (ActionStatus == ActionStatus.Normal && this.Player != null && (this.Player.GetUnitTypeCount(ForegroundObjectType.ControlNodeNonSniperFocusFire) > 0 || (UnitData.ShotIsSniper && this.Player.GetUnitTypeCount(ForegroundObjectType.ControlNodeSniperFocusFire) > 0)));

            List<ForegroundObject> AllEnemyUnits = CurrentRollup.GetEnemyAutoUnitsForObject(this, false);
            // Cost is one per 50 enemies, clamped to 1..50: 120 enemies give 2, 30 give 1, 3000
            // give 50.
            Cost = AllEnemyUnits.Count / 50;
            if (Cost < 1)
                Cost = 1;
            if (Cost > 50)
                Cost = 50;

            // The lists are cleared and refilled in place, and the working list is chosen only
            // after filtering.
            BestObjectsToKillWorking = null; //We'll set these at the end
            BestObjectsToKillInRange.Clear();
            BestObjectsToKillAll.Clear();

            int AttackRangeOuter = UnitData.AttackRange;
            Point LocationCenter = this.LocationCenter;

            bool IsExportingUnitCharts = GameForm.Instance.IsExportingUnitRelativeChart;
            bool AttackRangeGuardOuter = false;

            bool ExportingCharts = GameForm.Instance.IsExportingUnitRelativeChart;
            // For AI units, or while exporting charts, free roaming is turned off for immobile
            // units or types that skip it, and turned on for mobile ones outside tutorial 2.
            if (IsFreeRoaming)
            {
                if (ExportingCharts || Player.Type == PlayerType.AI)
                {
                    if (EffectiveMoveSpeed <= 0 || UnitData.SkipsMinorFactionFRD)
                        IsFreeRoaming = false;
                }
            }
            else
            {
                if (ExportingCharts || Player.Type == PlayerType.AI)
                {
                    if (EffectiveMoveSpeed > 0 && !UnitData.SkipsMinorFactionFRD)
                    {
                        if (GameForm.Instance.CurrentTutorial == null || GameForm.Instance.CurrentTutorial.InternalTutorialNumber != 2)
                        {
                        IsFreeRoaming = true;
                        AttackMovePoint = LocationCenter; //All their relative positions will be shifted in the other check loop
                        }
                    }
                }
            }
            
            // An AI unit with queued commands never free roams.
            if (IsFreeRoaming)
            if (Player.Type == PlayerType.AI)
            if (CurrentCommands != null)
            if (CurrentCommands.Count > 0)
                IsFreeRoaming = false;

            // Snipers get an outer range of 0; nothing in this method then treats them as out of
            // range.
            AttackRangeOuter = UnitData.AttackRangeOuterAndRadius;
            if (UnitData.ShotIsSniper)
                AttackRangeOuter = 0;

            // The station counts as recently hit if it took damage within the last 30 game
            // seconds.
            bool isArtyUnit = false;
            if (CurrentPlanet != null)
            if (CurrentPlanet.OrbitalCommandStation != null)
            if (CurrentPlanet.OrbitalCommandStation.Player != null)
            if (CurrentPlanet.OrbitalCommandStation.Player.Type == PlayerType.AI)
                isArtyUnit = CurrentPlanet.OrbitalCommandStation.LastDamagedGameSecond >= GameForm.Instance.GameSecond - 30;
            // Non-AI, non-sniper, non-minor-faction units on a planet with a command station, when
            // the station is not recently hit and no TagTeamer AI is in the game, limit guarded
            // enemies by their guard's distance.
            if (!UnitData.ShotIsSniper)
            if (Player.Type != PlayerType.AI)
            if (CurrentPlanet.OrbitalCommandStation != null) //Is Guarded
            if (ActionStatus != ActionStatus.MinorFaction)
            if (!isArtyUnit)
            if (!GameForm.Instance.HasTagTeamerAI)
            {
                AttackRangeGuardOuter = true;
            }
            List<ForegroundObject> ObjectsToCheckDistance;
            if (AttackRangeGuardOuter)
            {
                ObjectsToCheckDistance = CurrentRollup.EnemyGuardedUnits;
                int AttackRangeGuardOuterSquared = UnitData.AttackRangeGuardOuter;
                // Distance to each guarded enemy is stored on it, or -1 when beyond
                // UnitData.AttackRangeGuardOuter, for reuse by the units it guards below.
                foreach (ForegroundObject FO in ObjectsToCheckDistance)
                {
                    FO.WorkingRange = Mat.ApproxDistanceBetweenPointsFast(FO.LocationCenter, LocationCenter);
                    if (FO.WorkingRange > AttackRangeGuardOuterSquared)
                        FO.WorkingRange = -1;
                }
            }
            
            // A unit that is not chasing drops a target it has kept firing at for more than 15
            // game seconds.
            if (!ShouldChaseObjectToKill && ObjectToKill != null)
                if (HasBeenFiringAtSameTargetSinceSecond > 0 && HasBeenFiringAtSameTargetSinceSecond < GameForm.Instance.GameSecond - 15)
                    SetObjectToKill(null, false, "tol", true);

            // Targets the unit did not pick itself are dropped when engine damage is pointless
            // (immobile target or engine already at its floor) or when the target is heavily
            // paralyzed.
            if (!ObjectToKillSetByPlayer && ObjectToKill != null)
                if (!UnitData.PrioritizesStructuralDamageOverEngineDamage && UnitData.EngineDamageStrength > 0 && ObjectToKill.EffectiveMoveSpeed == 0) //Donation is unneeded... just shunt it to structural targeting.
                    SetObjectToKill(null, false, "eds", true);
                else if (UnitData.PrioritizesEngineDamage && ObjectToKill.EngineHealthPercentageAfterShots <= UnitData.EngineDamagePercentFloor) //Donation is unneeded... just shunt it to structural targeting.
                    SetObjectToKill(null, false, "eds", true);
                else if (ObjectToKill.ParalysisCount > 200)
                    SetObjectToKill(null, false, "par", true);

            bool IsFocusFiring = useAggressiveFocusFiringAlgorithm;

            bool TestItemsInFRDRange80000 = IsFreeRoaming && ActionStatus == ActionStatus.Normal && this.Player.GetUnitTypeCount(ForegroundObjectType.ControlNodeFRDLimitedTo80000) > 0 && !UnitData.ShotIsSniper;
            
            // Free-roaming units only test every enemy when they are AI units guarding something.
            bool TestAllEnemies = !IsFreeRoaming || (this.Player.Type == PlayerType.AI && GuardingObject != null);
            bool ForceTestAllTargets = TestAllEnemies;
            if (UnitData.ShotIsSniper)
                ForceTestAllTargets = false;
            else
            {
                // Idle AI units of TagTeamer type or near a recently hit station, and snipers,
                // skip the range prefilter, while immobile units always use it.
                if (this.Player.Type == PlayerType.AI)
                if (CurrentCommands == null || CurrentCommands.Count <= 0)
                if (this.Player.AIType == AIType.TagTeamer || isArtyUnit)
                    ForceTestAllTargets = false;

                if (EffectiveMoveSpeed == 0)
                    ForceTestAllTargets = true;
            }
            int RelevantAttackRangeOuter = AttackRangeOuter;
            // Mobile AI guards with a range of 11000 or less prefilter at 11000 instead; for
            // example a range of 5000 becomes 11000.
            if (AttackRangeOuter > 11000 || this.Player.Type != PlayerType.AI || GuardingObject == null || EffectiveMoveSpeed == 0)
                RelevantAttackRangeOuter = AttackRangeOuter;
            else
                RelevantAttackRangeOuter = 11000;

            bool ConsiderEnemyMovementSpeed = this.Player.Type == PlayerType.AI || IsAttackMoving || IsFreeRoaming;

            bool RelevantTargetsInAttackRangeOnly = !ForceTestAllTargets && IsFreeRoaming;
            foreach (ForegroundObject FO2 in AllEnemyUnits)
            {
                // The cheap range check runs only when every enemy is tested, to keep that wider
                // scan affordable.
                if (ForceTestAllTargets)
                if (!Mat.BasicRangeCheck(LocationCenter, FO2.LocationCenter, RelevantAttackRangeOuter))
                    continue;

                if (FO2.Health <= 0 || FO2.ToBeRemoved || FO2.FadeInAmount < 255)
                    continue;
                if (UnitData.UnhittableTypes[(int)FO2.Type])
                    continue;
                if (FO2.UnitData.ExoShieldTypes.Count > 0)
                    continue;
                if (UnitData.ShotIsSniper && FO2.ProtectingCounterSniper != null)
                    continue;
                if (UnitData.ShotIsMissile && FO2.ProtectingCounterMissile != null)
                    continue;
                if (UnitData.ShotIsDarkMatter && FO2.ProtectingCounterDarkMatter != null)
                    continue;
                // Fully cloaked enemies are skipped unless this unit insta-kills cloaked ships,
                // and even then player units immune to insta-kills are skipped.
                if (FO2.CloakingLevel == CloakingLevel.Full)
                    if (!UnitData.InstaKillsCloakedShips || FO2.IsPlayerUnit && FO2.UnitData.ImmuneToBeingInstaKilled)
                        continue;
                // For player units only: very low priority or invincible types are skipped, and
                // shields above 100000 are skipped unless this unit penetrates them or is a
                // sniper.
                if (FO2.IsPlayerUnit)
                if (FO2.UnitData.VeryLowPriorityTarget || FO2.UnitData.IsInvincible)
                    continue;
                else if (FO2.UnitData.ShieldRating > 100000)
                    if (!UnitData.PenetrateHighShields && !UnitData.ShotIsSniper)
                        continue;

                // Snipers ignore distance, so every target gets the same nominal range of 100.
                if (UnitData.ShotIsSniper)
                    FO2.WorkingRange = 100;
                else
                {
                    if (TestItemsInFRDRange80000)
                        if (!Mat.BasicRangeCheck(LocationCenter, FO2.LocationCenter, 80000))
                            continue;

                    // A guarded enemy takes its guard's precomputed distance and is skipped when
                    // the guard was out of range (-1).
                    if (AttackRangeGuardOuter && !IsFreeRoaming && FO2.GuardingObject != null && !IsExportingUnitCharts)
                    {
                        FO2.WorkingRange = FO2.GuardingObject.WorkingRange;
                        if (FO2.WorkingRange < 0)
                            continue;
                    }
                    else
                        FO2.WorkingRange = Mat.ApproxDistanceBetweenPointsFast(FO2.LocationCenter, LocationCenter);
                }
                //Now it has enough range

                if (IsFreeRoaming)
                {
                    // Free-roaming units rank by four times the distance; for example 300 gives a
                    // quad range of 1200.
                    FO2.WorkingQuadRange = FO2.WorkingRange + FO2.WorkingRange;
                    FO2.WorkingQuadRange += FO2.WorkingQuadRange;
                }
                else
                if (IsAttackMoving && AttackRangeOuter > 0)
                {
                    // Attack-moving units only accept enemies within their outer range.
                    if (FO2.WorkingRange > AttackRangeOuter)
                        continue;
                }

                if (UnitData.AutoTargetsClosest)
                {
                    FO2.WorkingHitPercent = -FO2.WorkingRange; //We want to subtract the distance, so we're gonna make this negative, and thus face implicitly negative values up top

                    // Human units outside free roam skip enemies beyond their target seek range.
                    if (!IsExportingUnitCharts && !(this.Player.Type == PlayerType.AI) && !IsFreeRoaming)
                    if (UnitData.TargetSeekRange > 0 && UnitData.TargetSeekRange < -FO2.WorkingHitPercent)
                        continue;
                }
                else
                {
                    // When enemy movement is considered, hit chance is treated as 100 for every
                    // target; otherwise enemies this unit cannot hit are skipped.
                    if (ConsiderEnemyMovementSpeed)
                        FO2.WorkingHitPercent = 100;
                    else
                    {
                        FO2.WorkingHitPercent = FO2.GetHitPercent(this, true);
                        if (FO2.WorkingHitPercent <= 0)
                            continue;
                    }
                }
                FO2.WorkingDamage = FO2.GetAttackPowerAgainstThis(this);
                if (FO2.WorkingDamage == 0)
                    continue; //Nothing to offer

                FO2.WorkingDamage10X = FO2.WorkingDamage * 10;
                //Now it has enough to offer

                //Go do the focus firing work
                if (IsFocusFiring)
                {
                    // Shots to kill is health times 100 over damage times hit percent; for example
                    // health 1000, damage 50, hit 100 gives 100000 / 5000 = 20.
                    if (FO2.WorkingDamage == 0 || FO2.WorkingHitPercent == 0) //Whatever, this is a goner
                        FO2.WorkingShotsToKill = (FInt)(FO2.HealthAfterSniperShots * 100);
                    else
                        FO2.WorkingShotsToKill = (FInt)(FO2.HealthAfterSniperShots * 100) / (FInt)(FO2.WorkingDamage * FO2.WorkingHitPercent);
                }

                BestObjectsToKillAll.Add(FO2);
                // When only in-range targets count, enemies beyond the outer range go only into
                // the full list; otherwise every accepted enemy goes into both.
                if (!RelevantTargetsInAttackRangeOnly || Mat.BasicRangeCheck(FO2.LocationCenter, LocationCenter, AttackRangeOuter))
                    BestObjectsToKillInRange.Add(FO2);
            }

            // The full list is used only when fewer than 50 targets are in range and some are out
            // of range; otherwise the in-range list is used and the full list is emptied.
            if (BestObjectsToKillInRange.Count < 50 && BestObjectsToKillAll.Count > BestObjectsToKillInRange.Count) //If there are lots of in-range objects, then we're already in the fight, so why change? Also avoid confusion w/ spam (top 50)
                BestObjectsToKillWorking = BestObjectsToKillAll;
            else
            {
                BestObjectsToKillWorking = BestObjectsToKillInRange;
                BestObjectsToKillAll.Clear();
            }
            if (BestObjectsToKillWorking != null)
            if (BestObjectsToKillWorking.Count > 1)
                BestObjectsToKillWorking.Sort(CompareTargetsForBestToKill);

            return Cost;
        }
    }
}
