/*
 * Runs the per-tick physical behaviour of game objects: movement, waypoint following, collision
 * separation, damage scaling and explosion effects. MoveOther advances an object one step toward
 * DestinationPoint, and shots home on ObjectToKill until they expire. CheckWaypoints turns the
 * front Move command into DestinationPoint and is also called by RunCollisionDetection, which lets
 * a travelling unit carry on or else searches for a free spot and moves the unit there.
 * MovePlayerUnitModules places attached modules from the parent's current LocationCenter and
 * Rotation. Effects are taken from DatabaseContent.GetNewReusableObject, and the collision search
 * reuses the scratch lists objectsToRecheck and objectsToMakeMove and per-object Working* fields
 * on every call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace AIWar
{
    public partial class ForegroundObject
    {
        /// <summary>
        /// Makes an AI unit that is in Normal status and has no kill target aim at an enemy black
        /// hole machine in its rollup. This happens only if the unit can damage that machine, is
        /// not immune to black hole machines, and either can move or is already in range.
        /// </summary>
        public void CheckForKillBlackholeMachine()
        {
            if (CurrentRollup != null
                && CurrentRollup.EnemyBlackHoleMachines.Count > 0
                && !UnitData.IsImmuneToBlackHoleMachines
                && this.Player != null
                && this.Player.Type == PlayerType.AI
                && this.ActionStatus == ActionStatus.Normal
                && IsPlayerUnit
                && ObjectToKill == null)
            {
                // Only the first entry of EnemyBlackHoleMachines is considered. Power comes from
                // UnitData's calculation, so this instance's boost multipliers are not part of
                // this test.
                if (CurrentRollup.EnemyBlackHoleMachines[0].UnitData.GetAttackPowerAgainstThis(this) > 0)
                {
                    // A unit whose EffectiveMoveSpeed is 0 cannot close the distance, so it takes
                    // the target only when the machine is already within AttackRange.
                    if (EffectiveMoveSpeed > 0
                        || Mat.VeryBasicWrongRange(LocationCenter, CurrentRollup.EnemyBlackHoleMachines[0].LocationCenter) <= UnitData.AttackRange)
                    {
                        SetObjectToKill(CurrentRollup.EnemyBlackHoleMachines[0], false, "kbh", true);
                    }
                }
            }
        }

        /// <summary>
        /// Modules is indexed in parallel with UnitData.ShipAttachmentPoints, and slot i uses
        /// attachment point i. Each filled slot is synced to the parent's planet and fade level,
        /// then centred on its attachment offset after that offset has been rotated by the parent's
        /// Rotation.
        /// </summary>
        public void MovePlayerUnitModules()
        {
            if (IsPlayerUnit && Modules != null && CurrentPlanet != null)
            {


                for (int i = 0; i < Modules.Length; i++)
                {
                    ForegroundObject theModuleToMove = Modules[i];
                    if (theModuleToMove != null)
                    {
                        ShipAttachmentPoint theCorresponding = UnitData.ShipAttachmentPoints[i];
                        if (this.CurrentPlanet != theModuleToMove.CurrentPlanet)
                            theModuleToMove.SetCurrentPlanet(CurrentPlanet, true, true);

                        if (this.FadeInAmount != theModuleToMove.FadeInAmount)
                            theModuleToMove.FadeInAmount = this.FadeInAmount;

                        int XOffset = 0;
                        int YOffset = 0;

                        // A module that is a player unit with IgnoresAttachmentPointOffset keeps a
                        // zero offset and sits centred on the parent.
                        if (theModuleToMove.IsPlayerUnit == false || theModuleToMove.UnitData.IgnoresAttachmentPointOffset == false)
                        {
                            Point CenterCenter = new Point(0, 0);
                            Point OtherBounds = new Point(theCorresponding.XOffset, theCorresponding.YOffset);
                            // The offset is converted to polar form (length, angle), the parent's
                            // Rotation is added, and it is converted back to x and y. For example,
                            // an offset of (100, 0) with Rotation π/2 becomes about (0, 100),
                            // because cos is about 0 and sin is about 1. The length is only
                            // approximate because ApproxDistanceBetweenPointsFast is used.
                            int positionBetween = Mat.ApproxDistanceBetweenPointsFast(CenterCenter, OtherBounds);
                            FInt angleBetween = Mat.AngleBetweenPointsRadians(CenterCenter, OtherBounds);
                            angleBetween += Rotation;

                            FInt xOff = positionBetween * Mat.Cos(angleBetween);
                            XOffset = xOff.IntValue;
                            YOffset = (positionBetween * Mat.Sin(angleBetween)).IntValue;
                        }

                        // SetPosition takes the top-left corner, so half the module's size (the
                        // shift by one halves it) is subtracted to centre the module on the
                        // rotated point.
                        XOffset -= theModuleToMove.Bounds.Width >> 1;
                        YOffset -= theModuleToMove.Bounds.Height >> 1;

                        theModuleToMove.SetPosition(this.LocationCenter.X + XOffset, this.LocationCenter.Y + YOffset);
                    }
                }
            }
        }

        /// <summary>
        /// Queues one purchase for each empty attachment slot that remembers a previous module
        /// type. This runs when UnitData.AIAutoRebuildModules is set, or when the owner is not AI
        /// and the unit is not a minor faction.
        /// </summary>
        public void CheckForModuleRebuild()
        {
            if (IsPlayerUnit && UnitData.ShipAttachmentPoints != null && UnitData.ShipAttachmentPoints.Length > 0)
            {
                if (UnitData.AIAutoRebuildModules || (Player.Type != PlayerType.AI && ActionStatus != ActionStatus.MinorFaction))
                {
                    for (int i = 0; i < UnitData.ShipAttachmentPoints.Length; i++)
                    {
                        if (Modules[i] == null && LastModuleTypeToAttachmentPointMappings[i] != ForegroundObjectType.None)
                        {
                            // The purchase is queued only while the unit still reports a free
                            // attachment point for that module type; a count of zero adds nothing.
                            if (ShipModuleFunctions.GetNumberOfAttachmentPointsAvailableForModuleType(this, LastModuleTypeToAttachmentPointMappings[i], false) != 0)
                                AdjustBuyQueue(LastModuleTypeToAttachmentPointMappings[i], 1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Releases up to numberOfShipsToUnload carried ships from the front of TransportObjects,
        /// so ships leave in list order. Each ship starts at the transport's centre, is unlinked
        /// from the transport, and is sent to a random point LoneUnitRadius + 20 away.
        /// </summary>
        public void ProgressGradualTransportUnloading(int numberOfShipsToUnload)
        {
            // A transport that is removed, dead, off-planet, empty or has a zero unload rate
            // releases nothing, and the ships stay in TransportObjects.
            if (this.CurrentPlanet != null && !this.ToBeRemoved && this.Health > 0 && IsPlayerUnit && this.UnitData.TransportUnloadsPerGameSecond != 0 && this.TransportObjects != null && this.TransportObjects.Count > 0)
            {
                while (TransportObjects.Count > 0 && numberOfShipsToUnload > 0)
                {
                    numberOfShipsToUnload--;

                    ForegroundObject TransportedObject = TransportObjects[0];
                    TransportObjects.RemoveAt(0);

                    TransportedObject.LocationCenter = this.LocationCenter;
                    // FadeInAmount 0 with IsFadingOut false makes the ship fade in through the
                    // fade logic in MoveOther.
                    TransportedObject.FadeInAmount = 0;
                    TransportedObject.IsFadingOut = false;
                    TransportedObject.ObjectToTransport = null;
                    TransportedObject.TransportingObject = null;
                    TransportedObject.SetCurrentPlanet(this.CurrentPlanet, true, true);
                    // The scatter direction comes from GameRandom, the same source
                    // RunCollisionDetection uses. Visual effects further down use
                    // Configuration.PermanentRandom instead.
                    FInt randomAngle = (FInt)GameForm.Instance.GameRandom.Next(0, 360);
                    randomAngle = Mat.DegreesToRadiansF(randomAngle);
                    int xMove;
                    int yMove;

                    {
                        // Example: with LoneUnitRadius 80, the ship heads 100 units out; at angle
                        // 0 that is (centre.X + 100, centre.Y).
                        FInt xM = (UnitData.LoneUnitRadius + 20) * Mat.Cos(randomAngle);
                        xMove = xM.IntValue;
                        yMove = ((UnitData.LoneUnitRadius + 20) * Mat.Sin(randomAngle)).IntValue;
                    }

                    // The third argument is true only when the transport belongs to an AI player
                    // and is in Normal status.
                    TransportedObject.ClearCommands(true, true, this.Player.Type == PlayerType.AI && this.ActionStatus == ActionStatus.Normal);
                    TransportedObject.SetDestination(new Point(this.LocationCenter.X + xMove, this.LocationCenter.Y + yMove), false, true);
                }
            }
        }

        /// <summary>
        /// Returns true when the unit now has a destination taken from its queued Move commands. It
        /// returns false when there are no commands, the unit is assisting or has a WaitPoint, or
        /// the front command is not Move.
        /// </summary>
        public bool CheckWaypoints()
        {
            if (CurrentCommands == null || CurrentCommands.Count == 0)
                return false;

            if (ObjectToAssist != null || Mat.IsPointEmpty(WaitPoint) == false)
                return false;

            UnitCommand CurrentCommand = CurrentCommands[0];

            if (CurrentCommand.Type != UnitCommandType.Move)
                return false;

            // The waypoint has been reached. It is removed, the destination is cleared to the
            // empty point, and the method recurses for the next command. Each recursion removes
            // one command, so the depth is bounded by the queue length.
            if (CurrentCommand.TargetPoint == LocationCenter)
            {
                RemoveCommand(CurrentCommand);
                SetDestinationInner(new Point(0, 0), false);
                if (CheckWaypoints())
                    return true;
                else
                    return false;
            }
            else
            {
                // While attack-moving, free-roaming or chasing a live kill target, waypoints do
                // not override the pursuit.
                if (ObjectToKill != null && (ShouldChaseObjectToKill || IsAttackMoving || IsFreeRoaming))
                {
                    return false;
                }


                // With no destination yet, the unit starts toward the waypoint. Attack-moving and
                // free-roaming units also record it as AttackMovePoint so they can return to it.
                if (Mat.IsPointEmpty(DestinationPoint))
                {
                    SetDestinationInner(CurrentCommand.TargetPoint, true);

                    if (IsAttackMoving || IsFreeRoaming)
                        AttackMovePoint = DestinationPoint;

                    if (DestinationPoint == LocationCenter) //the waypoint may already be the current location; handle it here or it'd be an infinite loop
                    {
                        RemoveCommand(CurrentCommand);
                        return CheckWaypoints();
                    }
                    else
                        return true;
                }
                else
                {
                    // The unit is already heading somewhere, so its destination is re-aimed at the
                    // front waypoint on every call.
                    SetDestinationInner(CurrentCommand.TargetPoint, true);
                    return true;
                }
            }
        }

        /// <summary>
        /// Advances an object by one tick in a fixed order: shot validity, fade pulse, visibility
        /// delay, lifespan, spin, then a movement step. RecalculateFull forces the direction to be
        /// recomputed; otherwise the cached LastMovedX/LastMovedY step is repeated while the object
        /// is far from its destination.
        /// </summary>
        public void MoveOther(bool RecalculateFull)
        {
            // Shots always recompute their direction so they can follow a moving target.
            if (IsShot)
            {
                RecalculateFull = true;
                if (ObjectToKill == null || ObjectToKill.ToBeRemoved || ObjectToKill.CurrentPlanet != CurrentPlanet)
                {
                    // A shot whose target is gone or on another planet is removed. If the shooter
                    // recharges for longer than one second and this shot's age in cycles is still
                    // below that recharge, the shooter's RechargeCount is lowered to
                    // CyclesPerSecond.
                    if (ShotBy != null && ShotBy.RechargeCount > Configuration.CyclesPerSecond && ShotBy.UnitData.AttackRecharge > Configuration.CyclesPerSecond && ((GameForm.Instance.GameSecond - ExistedSinceGameSecond) * Configuration.CyclesPerSecond) < ShotBy.UnitData.AttackRecharge)
                        ShotBy.RechargeCount = Configuration.CyclesPerSecond;

                    SetShotObjectToKill(null, false, 0, 0, null);
                    SetToBeRemoved(true, false);
                    return;
                }
                else
                {
                    // The range check runs only on every 25th tick, when the counter passes 24.
                    // The shot is dropped once it is farther than ShotAttackRange plus the
                    // target's radius plus 10000.
                    CheckSkipCount++;
                    if (CheckSkipCount > 24)
                    {
                        CheckSkipCount = 0;
                        if (Mat.ApproxDistanceBetweenPointsFast(LocationCenter, ObjectToKill.LocationCenter) > ShotAttackRange + (ObjectToKill.IsPlayerUnit ? ObjectToKill.UnitData.LoneUnitRadius : 0) + 10000)
                        {
                            SetShotObjectToKill(null, false, 0, 0, null);
                            SetToBeRemoved(true, false);
                            return;
                        }
                    }
                }
            }

            // Fading runs only when AmountToFadeOut is positive. The object fades in by
            // AmountToFadeIn up to 255, then flips to fading out down to 0, which makes a single
            // pulse.
            if (AmountToFadeOut > 0)
            {
                if (IsFadingOut)
                {
                    FadeInAmount -= AmountToFadeOut;
                    if (FadeInAmount < 0)
                        FadeInAmount = 0;
                }
                else
                {
                    FadeInAmount += AmountToFadeIn;
                    if (FadeInAmount >= 255)
                    {
                        FadeInAmount = 255;
                        IsFadingOut = true;
                    }
                }
            }

            // While VisibilityDelay is positive, nothing below runs, including lifespan countdown
            // and movement.
            if (VisibilityDelay > 0)
            {
                VisibilityDelay--;
                return;
            }

            // A negative RemainingLifespan means the object never expires. A value of 1 is
            // decremented to 0 and the object is removed on this tick.
            if (RemainingLifespan >= 0)
            {
                RemainingLifespan--;
                if (RemainingLifespan <= 0)
                    SetToBeRemoved(true, false);
            }

            if (ToBeRemoved)
                return;

            // Spinning objects add OtherRotationSpeed each tick. Once Rotation passes 2π it
            // restarts at OtherRotationSpeed.
            if (OtherRotationSpeed > 0)
            {
                {
                    Rotation += OtherRotationSpeed;
                    if (Rotation > Mat.TwoPIF)
                        Rotation = OtherRotationSpeed;
                }
            }

            if (MoveSpeed > 0 && !Mat.IsPointEmpty(DestinationPoint))
            {
                int newXLeft = Bounds.X;
                int newYTop = Bounds.Y;
                var center = LocationCenter;

                int TotalMoveSpeed = MoveSpeed;
                // A shot chasing a faster target takes the target's speed plus 10, and
                // FastAndDangerous then doubles it. For a target owned by a non-AI player that is
                // not a minor faction, the target's speed is first mapped through MoveSpeedTable.
                // Example: shot speed 40, target speed 60 gives 70, or 140 under FastAndDangerous.
                if (IsShot)
                {
                    int otherMoveSpeed = ObjectToKill.EffectiveMoveSpeed;
                    if (ObjectToKill.Player != null && ObjectToKill.Player.Type != PlayerType.AI && ObjectToKill.ActionStatus != ActionStatus.MinorFaction)
                        otherMoveSpeed = DatabaseContent.MoveSpeedTable[otherMoveSpeed];

                    if (otherMoveSpeed > TotalMoveSpeed)
                        TotalMoveSpeed = otherMoveSpeed + 10;
                    if (GameForm.Instance.Options.CurrentCombatStyle == CombatStyle.FastAndDangerous)
                        TotalMoveSpeed += TotalMoveSpeed;
                }

                int basicWrongDistance = Mat.VeryBasicWrongRange(center, DestinationPoint);
                // A full re-aim is done when there is no cached step, when one is forced, or when
                // the object is within one step plus 10 of the destination. Otherwise the last
                // step is reused without trigonometry.
                if (LastMovedX == 0 && LastMovedY == 0 || (RecalculateFull || basicWrongDistance < (TotalMoveSpeed + 10)))
                {
                    // MoveDegradation slows the object only on full re-aim ticks and never takes
                    // MoveSpeed below 0.
                    if (MoveDegradation > 0 && MoveSpeed > 0)
                    {
                        MoveSpeed -= MoveDegradation;
                        if (MoveSpeed < 0)
                            MoveSpeed = 0;
                    }

                    Point location = DestinationPoint;

                    FInt angleBetweenPointsRaw = Mat.AngleBetweenPointsRadians(center, location);

                    // The speed is split into per-axis maximums from the travel angle. The
                    // remaining per-axis distance is then clamped to those maximums, so the last
                    // step lands exactly on the destination. Example: from (0,0) to (30,0) at
                    // speed 50, xMax is 50 and xMove is 30.
                    FInt xMax = TotalMoveSpeed * Mat.Cos(angleBetweenPointsRaw);
                    int xMax2 = System.Math.Abs(xMax.IntValue);
                    int yMax = System.Math.Abs((TotalMoveSpeed * Mat.Sin(angleBetweenPointsRaw)).IntValue);

                    int xMove = System.Math.Abs(center.X - location.X);
                    int yMove = System.Math.Abs(center.Y - location.Y);

                    bool xIsPositive = center.X < location.X;
                    bool yIsPositive = center.Y < location.Y;

                    if (xMove > xMax2)
                        xMove = xMax2;
                    if (yMove > yMax)
                        yMove = yMax;

                    if (OtherRotationSpeed == 0)
                    {
                        // The images are drawn with the top to the right, so that's our base rotation
                        FInt absoluteRotation = angleBetweenPointsRaw;
                        absoluteRotation += Mat.DegreesToRadiansF((FInt)90);

                        Rotation = absoluteRotation;
                    }

                    if (xIsPositive)
                        newXLeft += xMove;
                    else
                        newXLeft -= xMove;

                    if (yIsPositive)
                        newYTop += yMove;
                    else
                        newYTop -= yMove;

                    // Arrival is judged on LocationCenter before this tick's step is applied, so
                    // landing is detected on the following re-aim. A shot with a target counts as
                    // arrived once it is within one step.
                    bool reachedDestination = LocationCenter == DestinationPoint;
                    if (!reachedDestination && IsShot && ObjectToKill != null)
                        reachedDestination = basicWrongDistance <= TotalMoveSpeed;

                    // On arrival the destination is cleared, and objects flagged
                    // RemovedAtDestination are also removed. The step computed above is still
                    // applied below.
                    if (reachedDestination)
                    {
                        if (RemovedAtDestination)
                        {
                            SetToBeRemoved(true, false);
                            ClearDestination(true);
                        }
                        else
                            ClearDestination(true);
                    }
                    else if (IsShot && ObjectToKill != null && ObjectToKill.CurrentPlanet == CurrentPlanet)
                    {
                        // A shot still on its way re-targets the target's current centre, which
                        // makes it home in.
                        SetDestinationInner(ObjectToKill.LocationCenter, true);
                    }

                    // The cached step is what the non-recalculating branch replays on later ticks.
                    IsMoving = newXLeft != Bounds.X || newYTop != Bounds.Y;
                    LastMovedX = newXLeft - Bounds.X;
                    LastMovedY = newYTop - Bounds.Y;
                }
                else
                {
                    newXLeft += LastMovedX;
                    newYTop += LastMovedY;
                }

                if (IsMoving)
                {
                    // A shot whose new centre (top-left plus half its size) falls inside
                    // ShotBlockedRadius of ShotBlockedCenter explodes and is removed instead of
                    // moving.
                    if (IsShot && ShotBlockedRadius > 0 && Mat.ApproxDistanceBetweenPointsFast(new Point(newXLeft + (bounds.Width / 2), newYTop + (bounds.Height / 2)), ShotBlockedCenter) <= ShotBlockedRadius)
                    {
                        Explode();
                        SetToBeRemoved(true, false);
                    }
                    else
                    {
                        SetPositionOther(newXLeft, newYTop);
                    }
                }
            }
            else
                IsMoving = false;
        }

        /// <summary>
        /// Gathers the context on the attacker's side and passes it to UnitData.GetHitPercent. The
        /// attacker counts as jammed when its rollup lists enemy radar jammers. Also passed are
        /// whether the attacker is held by this object's tractor beam and whether this object is
        /// held by one.
        /// </summary>
        public int GetHitPercent(ForegroundObject AttackingUnit, bool IncludeImmunities)
        {
            bool hasRadarJammer = false;
            if (AttackingUnit.CurrentRollup != null)
                hasRadarJammer = AttackingUnit.CurrentRollup.EnemyRadarJammers.Count > 0;

            return UnitData.GetHitPercent(AttackingUnit.UnitData, AttackingUnit.LocationCenter, LocationCenter, IncludeImmunities, EffectiveShieldBoostedCount, hasRadarJammer, AttackingUnit.HeldByTractorBeam == this, HeldByTractorBeam != null);
        }

        /// <summary>
        /// Force-field hit chance depends on the attacker's data and position and on this object's
        /// current force-field radius.
        /// </summary>
        public int GetForceFieldHitPercent(ForegroundObject AttackingUnit)
        {
            return UnitData.GetForceFieldHitPercent(AttackingUnit.UnitData, AttackingUnit.LocationCenter, LocationCenter, CurrentForceFieldRadius);
        }

        /// <summary>
        /// Starts from UnitData's base power, then applies, in order: the shield multiplier, the
        /// munitions boost, FastAndDangerous doubling, and laser quartering. Example: base 10,
        /// ShieldRating 3, boosted count 1 gives 60; a boost of 0.5 gives 90; FastAndDangerous
        /// gives 180; a laser reducer gives 45.
        /// </summary>
        public int GetAttackPowerAgainstThis(ForegroundObject AttackingObject)
        {
            int Result = UnitData.GetAttackPowerAgainstThis(AttackingObject);

            if (AttackingObject.UnitData.AttackMultipliedByTargetShields && UnitData.ShieldRating > 0)
            {
                // Each shield boost adds one more ShieldRating multiple. A negative boosted count
                // leaves the result unscaled.
                if (EffectiveShieldBoostedCount > 0)
                    Result *= UnitData.ShieldRating * (EffectiveShieldBoostedCount + 1);
                else if (EffectiveShieldBoostedCount == 0)
                    Result *= UnitData.ShieldRating;
            }

            if (AttackingObject.EffectiveMunitionsBoostedAmount.RawValue != 0)
                Result = ((FInt)Result * (AttackingObject.EffectiveMunitionsBoostedAmount + Mat.One)).ToInt();

            if (GameForm.Instance.Options.CurrentCombatStyle == CombatStyle.FastAndDangerous)
                Result += Result;

            if (ProtectingLaserReducer != null && AttackingObject.UnitData.ShotIsLazer)
                Result /= 4;

            return Result;
        }

        /// <summary>
        /// Returns false when no separation is needed this call. Returns true when the unit is
        /// still travelling, or after it has been placed or redirected to a clear spot. A clear
        /// spot is found by stepping a candidate centre in one random direction until it overlaps
        /// no eligible object. PerformanceThrottling.ApproximateCostOfLastCollisionCheck
        /// accumulates the work done.
        /// </summary>
        public bool RunCollisionDetection(bool IsForRedirection, bool CollidesWithWormholes, bool UseCollisionPriorities)
        {
            // The cost is reset first so every early return reports only its own work.
            PerformanceThrottling.ApproximateCostOfLastCollisionCheck = 0;
            if (!IsPlayerUnit)
                return false;

            // The empty point means "unset", so the unit is moved to DefaultNonEmptyPoint to give
            // the search a real start.
            if (Mat.IsPointEmpty(LocationCenter))
            {
                LocationCenter = Mat.DefaultNonEmptyPoint;
            }

            if (UnitData.ShipType == ShipType.ShipModule)
                return false;

            // Self-building units skip the early exits below and are always placed directly rather
            // than walked.
            if (IsSelfBuilding)
            {
                IsForRedirection = false;
            }
            else
            {
                if (IsSettledAtLocation)
                    return false;

                // A unit with speed and a destination refreshes its waypoints. If it still has
                // somewhere to go, it returns true without being separated.
                if (EffectiveMoveSpeed > 0 && !Mat.IsPointEmpty(DestinationPoint))
                {
                    PerformanceThrottling.ApproximateCostOfLastCollisionCheck += 10;
                    CheckWaypoints();
                    if (!Mat.IsPointEmpty(DestinationPoint))
                        return true;
                }
                else if (ObjectToKill == null || (!IsAttackMoving && !ShouldChaseObjectToKill && !IsFreeRoaming))
                {
                    // A unit that is not pursuing and has nothing to assist may pick up its next
                    // waypoint instead of being separated.
                    if (ObjectToAssist == null)
                    {
                        PerformanceThrottling.ApproximateCostOfLastCollisionCheck += 10;
                        if (CheckWaypoints())
                            return true;
                    }
                }

                // Carried units, units with no planet, units fading out and units leaving through
                // a wormhole are not separated.
                if (ObjectToTransport != null || (CurrentPlanet == null && ColdStoragePlanet == null))
                    return false;

                if (FadeInAmount < 255 && IsFadingOut)
                    return false;

                if (FadingOutToWormhole != null)
                    return false;
            }

            // Immobile units, other than wormhole command posts, always keep clear of wormholes.
            if (UnitData.MoveSpeed == 0 && UnitData.Type != ForegroundObjectType.WormholeCommandPost)
                CollidesWithWormholes = true;
            // Tractored units, cold-stored units, and fully faded-in units that are immobile or
            // create force fields are moved by direct placement, not by walking.
            if (HeldByTractorBeam != null || ((EffectiveMoveSpeed <= 0 || UnitData.CreatesForceField) && FadeInAmount == 255) || ColdStoragePlanet != null)
                IsForRedirection = false;

            ForegroundObject obj = null;

            Point IdealCenter = LocationCenter;
            int currentRadius = UnitData.LoneUnitRadius;
            int currentRadiusTimes100 = UnitData.LoneUnitRadiusTimes100;

            // ColdStoragePlanet takes priority over CurrentPlanet.
            Planet planetToCheck = ColdStoragePlanet != null ? ColdStoragePlanet : CurrentPlanet;
            List<ForegroundObject>[] allLists = planetToCheck.AllUnitLists;
            List<ForegroundObject> wormholes = planetToCheck.FgWormholes;

            int largestChange = 0;

            int wormholeCheckRadius = 0;
            // Wormholes count as radius 120, so they block anything closer than 120 + own radius.
            if (CollidesWithWormholes)
                wormholeCheckRadius = 120 + UnitData.LoneUnitRadius;

            // One random direction is chosen per call, and each retry pushes IdealCenter further
            // along it.
            FInt randomRotation = (FInt)GameForm.Instance.GameRandom.Next(0, 360);
            randomRotation = Mat.DegreesToRadiansF(randomRotation);

            int workingRange = 0;
            objectsToRecheck.Clear();
            objectsToMakeMove.Clear();
            // When true, only objects on the same team are considered as obstacles.
            bool thisIsHumanAllied = Player != null && Player.Type != PlayerType.AI && CurrentRollup != null && CurrentRollup.HumanAlliedNonBlind.Count == 0;
            bool thisIsAllied = false;
            int distanceCheckCount = 0;
            while (true)
            {
                obj = null;
                // A full scan runs whenever the recheck list is empty. Nearby objects are cached
                // with their collision point and distance in objectsToRecheck, so later passes
                // test only those objects.
                if (objectsToRecheck.Count == 0)
                {

                    foreach (List<ForegroundObject> theList in allLists)
                    {
                        PerformanceThrottling.ApproximateCostOfLastCollisionCheck += theList.Count;
                        foreach (ForegroundObject theObject in theList)
                        {
                            if (theObject != this
                                && (theObject.Health > 0 || theObject.IsSelfBuilding)
                                && !theObject.ToBeRemoved
                                && !(theObject.IsPlayerUnit && theObject.UnitData.ShipType == ShipType.ShipModule))
                            {
                                thisIsAllied = Player.AreSameTeam(PlayerNumber, theObject.PlayerNumber);
                                if (!thisIsHumanAllied || thisIsAllied)
                                {
                                    theObject.WorkingCollisionPoint = theObject.GetCollisionLocationCenter(this);

                                    theObject.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast(theObject.WorkingCollisionPoint, IdealCenter);
                                    ++distanceCheckCount;

                                    if (theObject.WorkingDistance < currentRadiusTimes100)
                                    {
                                        // Overlap means a distance below the sum of both radii;
                                        // radii 30 and 50 overlap under 80.
                                        theObject.WorkingDistanceComparator = theObject.UnitData.LoneUnitRadius + UnitData.LoneUnitRadius;
                                        if (theObject.WorkingDistance < theObject.WorkingDistanceComparator)
                                        {
                                            // With priorities on, an overlapping ally of lower
                                            // CollisionPriority that can move and is not paralysed
                                            // is not treated as a blocker. It is collected to be
                                            // told to move and is not cached for rechecks.
                                            if (UseCollisionPriorities && thisIsAllied && theObject.UnitData.CollisionPriority < UnitData.CollisionPriority && theObject.IsBuyQueueEnabled && !theObject.IsSelfBuilding
                                                && theObject.ParalysisCount <= 0 && theObject.EffectiveMoveSpeed > 0)
                                            {
                                                objectsToMakeMove.Add(theObject);
                                                continue;
                                            }

                                            // The scan continues after a hit, so the last
                                            // overlapping object sets the step size.
                                            obj = theObject;
                                            workingRange = obj.UnitData.LoneUnitRadius;

                                            theObject.WorkingToBeSkipped = false;
                                        }
                                        else
                                            theObject.WorkingToBeSkipped = false;
                                        objectsToRecheck.Add(theObject);
                                    }
                                }
                            }
                        }
                    }

                    // The check count is cumulative across passes, but this widening happens only
                    // after full scans. Beyond 500, 1000 or 2000 checks, currentRadius is doubled,
                    // tripled or quadrupled, so crowded areas are left in fewer steps.
                    if (distanceCheckCount > 2000)
                        currentRadius += currentRadius + currentRadius + currentRadius;
                    else if (distanceCheckCount > 1000)
                        currentRadius += currentRadius + currentRadius;
                    else if (distanceCheckCount > 500)
                        currentRadius += currentRadius;
                }
                else
                {
                    // Recheck pass: the first candidate still overlapping ends the pass. Because
                    // IdealCenter moves along a straight line, a candidate whose distance grew
                    // since the last pass is marked skipped for the rest of the search.
                    int workingDistance = 0;
                    PerformanceThrottling.ApproximateCostOfLastCollisionCheck += objectsToRecheck.Count;
                    foreach (ForegroundObject theObject in objectsToRecheck)
                    {
                        if (!theObject.WorkingToBeSkipped && theObject != this)
                        {
                            workingDistance = Mat.ApproxDistanceBetweenPointsFast(theObject.WorkingCollisionPoint, IdealCenter);
                            ++distanceCheckCount;
                            if (workingDistance < theObject.WorkingDistanceComparator)
                            {
                                theObject.WorkingDistance = workingDistance;
                                obj = theObject;
                                workingRange = obj.UnitData.LoneUnitRadius;
                                break;
                            }
                            else
                            {
                                if (workingDistance > theObject.WorkingDistance)
                                    theObject.WorkingToBeSkipped = true;
                                theObject.WorkingDistance = workingDistance;
                            }
                        }
                    }
                }

                // Wormholes are tested only when no unit blocks, and a wormhole hit steps by 120.
                if (CollidesWithWormholes && obj == null && !UnitData.SkipsCollisionWithWormholes)
                {
                    foreach (ForegroundObject theObject in wormholes)
                    {
                        ++distanceCheckCount;
                        if (Mat.ApproxDistanceBetweenPointsFast(theObject.LocationCenter, IdealCenter) < wormholeCheckRadius)
                        {
                            obj = theObject;
                            workingRange = 120;
                            break;
                        }
                    }
                }

                // No blocker remains, so the collected allies are unsettled so they move aside,
                // and the result is committed.
                if (obj == null)
                {
                    foreach (ForegroundObject fg in objectsToMakeMove)
                    {
                        if (fg != this)
                            fg.IsSettledAtLocation = false;
                    }

                    if (Mat.IsPointEmpty(IdealCenter))
                    {
                        IdealCenter = Mat.DefaultNonEmptyPoint;
                    }
                    if (IdealCenter != LocationCenter)
                    {
                        // Mobile units that allow redirection walk to the clear spot. The others
                        // are placed there at once and marked settled.
                        if (IsForRedirection && UnitData.MoveSpeed > 0)
                        {
                            SetDestination(IdealCenter, false, false);
                            break;
                        }
                        else
                        {
                            LocationCenter = IdealCenter;
                            IsSettledAtLocation = true;
                            break;
                        }
                    }
                    else
                    {
                        IsSettledAtLocation = true;
                        break;
                    }
                }

                // Still blocked: collected allies are dropped. Allies are released only when the
                // same full scan that collected them found no blocker.
                objectsToMakeMove.Clear();

                {
                    int xMove;
                    int yMove;
                    // Step length is the blocker's radius + 20 + currentRadius. Example: blocker
                    // 50 and own radius 30 give 100. Every fourth step adds own radius to
                    // currentRadius (30 becomes 60), so the step becomes 130.
                    FInt gg = (workingRange + 20 + currentRadius) * Mat.Cos(randomRotation);
                    xMove = (gg).IntValue;
                    yMove = ((workingRange + 20 + currentRadius) * Mat.Sin(randomRotation)).IntValue;

                    IdealCenter.X += xMove;
                    IdealCenter.Y += yMove;

                    ++largestChange;
                    if (largestChange > 3)
                    {
                        largestChange = 0;
                        currentRadius += UnitData.LoneUnitRadius;
                    }
                }
            }

            // The loop ends only through a break, after a placement or redirection.
            return true;
        }

        /// <summary>
        /// Spawns visual effects with Configuration.PermanentRandom. Shots get one small explosion
        /// near the centre. Other objects get a scatter of explosions sized by radius, plus debris
        /// and embers for larger radii, and a sound when relevant to the local player.
        /// </summary>
        public void Explode()
        {
            int X = LocationCenter.X;
            int Y = LocationCenter.Y;

            MersenneTwister rand = Configuration.PermanentRandom;

            if (IsShot)
            {
                AddExplosion(X + rand.Next(-4, 4), Y + rand.Next(-4, 4), true);
            }
            else
            {
                // Size classes: radius ≥ 500 gives quantity 150 at scale 2; radius ≥ 60 gives 80
                // at a larger fractional scale; otherwise 20 at scale one. After halving these
                // become 75, 40 or 10 explosions within twice the radius. Example: radius 100
                // gives 40 explosions within 200.
                int radius = IsPlayerUnit ? UnitData.LoneUnitRadius : bounds.Width / 2;
                int quantity = 20;
                FInt size = Mat.One;
                if (radius >= 500)
                {
                    quantity = 150;
                    size = (FInt)2;
                }
                else if (radius >= 60)
                {
                    quantity = 80;
                    size = FInt.FromParts(1, 800);
                }
                else if (radius >= 60)
                {
                    size = FInt.FromParts(1, 500);
                    quantity = 50;
                }

                radius *= 2;
                quantity /= 2;

                int xMove, yMove;
                FInt angle;
                for (int i = 0; i < quantity; ++i)
                {
                    angle = Mat.DegreesToRadiansF((FInt)Configuration.PermanentRandom.Next(0, 360));
                    FInt xM = Configuration.PermanentRandom.Next(0, radius) * Mat.Cos(angle);
                    xMove = xM.IntValue;
                    FInt yM = Configuration.PermanentRandom.Next(0, radius) * Mat.Sin(angle);
                    yMove = yM.IntValue;

                    AddExplosion(X + xMove, Y + yMove, false, size);
                }

                // This test uses the doubled radius, so an original radius of 30 or more
                // qualifies. Player units marked IsExtendedMobileMilitary get no debris or embers.
                if (radius >= 60 && !GameForm.Instance.GameSettings.DisableExplosionDebris)
                {
                    if (!IsPlayerUnit || UnitData.IsExtendedMobileMilitary == false)
                    {
                        for (int i = 0; i < quantity; ++i)
                        {
                            ForegroundObjectType type;
                            // Picks one of three debris types; any value other than 2 or 3 uses
                            // Debris1.
                            switch (Configuration.PermanentRandom.Next(1, 4))
                            {
                                case 2:
                                    {
                                        type = ForegroundObjectType.Debris2;
                                        break;
                                    }
                                case 3:
                                    {
                                        type = ForegroundObjectType.Debris3;
                                        break;
                                    }
                                default:
                                    {
                                        type = ForegroundObjectType.Debris1;
                                        break;
                                    }
                            }
                            var center = LocationCenter;
                            // Each piece spawns within about 50 of the centre and flies toward a
                            // random point up to 1000 away.
                            ForegroundObject newObj = DatabaseContent.GetNewReusableObject(center.X + Configuration.PermanentRandom.Next(-50, 50), LocationCenter.Y + Configuration.PermanentRandom.Next(-50, 50), CurrentPlanet, type);
                            newObj.Rotation = Mat.DegreesToRadiansF((FInt)Configuration.PermanentRandom.Next(0, 360));
                            angle = Mat.DegreesToRadiansF((FInt)Configuration.PermanentRandom.Next(0, 360));
                            {
                                FInt xM = Configuration.PermanentRandom.Next(0, 1000) * Mat.Cos(angle);
                                xMove = xM.IntValue;
                                FInt yM = Configuration.PermanentRandom.Next(0, 1000) * Mat.Sin(angle);
                                yMove = yM.IntValue;

                                newObj.SetDestination(new Point(newObj.LocationCenter.X + xMove, newObj.LocationCenter.Y + yMove), false, false);
                            }
                        }

                        // Adds the same number of fast embers, using the same spread rule as the
                        // debris.
                        for (int i = 0; i < quantity; ++i)
                        {
                            var center = LocationCenter;
                            ForegroundObject newObj = DatabaseContent.GetNewReusableObject(center.X + Configuration.PermanentRandom.Next(-50, 50), LocationCenter.Y + Configuration.PermanentRandom.Next(-50, 50), CurrentPlanet, ForegroundObjectType.ExplosionEmberFast);
                            newObj.Rotation = Mat.DegreesToRadiansF((FInt)Configuration.PermanentRandom.Next(0, 360));
                            angle = Mat.DegreesToRadiansF((FInt)Configuration.PermanentRandom.Next(0, 360));
                            {
                                FInt xM = Configuration.PermanentRandom.Next(0, 1000) * Mat.Cos(angle);
                                xMove = xM.IntValue;
                                int yMove2 = (Configuration.PermanentRandom.Next(0, 1000) * Mat.Sin(angle)).IntValue;

                                newObj.SetDestination(new Point(newObj.LocationCenter.X + xMove, newObj.LocationCenter.Y + yMove2), false, false);
                            }
                        }
                    }
                }


                // The local player's own objects play the plain sound. Enemies of the local player
                // on the viewed planet play the enemy variant, and all others are silent.
                if (this.PlayerNumber == GameForm.Instance.LocalPlayerNumber && this.ActionStatus != ActionStatus.MinorFaction)
                {
                    GameForm.Instance.PlaySound("ShipExplode", SoundType.Explosion);
                }
                else if (this.CurrentPlanet == GameForm.Instance.CurrentPlanet && !Player.AreSameTeam(PlayerNumber, GameForm.Instance.LocalPlayerNumber))
                {
                    GameForm.Instance.PlaySound("ShipExplodeEnemy", SoundType.Explosion);
                }
            }
        }

        /// <summary>
        /// Defaults the draw scale to one.
        /// </summary>
        void AddExplosion(int X, int Y, bool IsHalfSize)
        {
            AddExplosion(X, Y, IsHalfSize, Mat.One);
        }
        void AddExplosion(int X, int Y, bool IsHalfSize, FInt DrawScale)
        {
            // Half-size requests use ExplosionSmall. Otherwise the unit's SelfExplosionType is
            // used, or ExplosionLarge when there is no UnitData.
            ForegroundObject newObj = DatabaseContent.GetNewReusableObject(X, Y, CurrentPlanet, IsHalfSize ? ForegroundObjectType.ExplosionSmall : UnitData != null ? UnitData.SelfExplosionType : ForegroundObjectType.ExplosionLarge);
            newObj.DrawScale = DrawScale;
            newObj.Rotation = Mat.DegreesToRadiansF((FInt)Configuration.PermanentRandom.Next(0, 360));
        }

        /// <summary>
        /// Does nothing without a UI. Otherwise it scales a pooled effect so its radius equals
        /// UnitData.ExplosionRange, centres it on this object, and plays a weapon sound.
        /// </summary>
        public void AddSpecialCentralExplosion(Planet PlanetToAdd, ForegroundObjectType ExplosionType)
        {
            if (GameForm.IsUILess)
                return;

            var bounds = Bounds;
            ForegroundObject newObj = DatabaseContent.GetNewReusableObject(bounds.X, Bounds.X, PlanetToAdd, ExplosionType);
            // Scale is the range divided by half the effect's initial width. Example: width 200
            // with range 300 gives DrawScale 3, a 600-wide image, radius 300, and a top-left at
            // centre minus 300.
            newObj.DrawScale = (FInt)UnitData.ExplosionRange / (FInt)(newObj.bounds.Width / 2);

            int newWidth = (newObj.DrawScale * (FInt)newObj.Animator.Image.Width).IntValue;
            int newRadius = newWidth / 2;
            newObj.bounds.Width = newWidth;
            newObj.bounds.Height = newWidth;

            newObj.SetPosition(LocationCenter.X - newRadius, LocationCenter.Y - newRadius);
            newObj.Rotation = Mat.DegreesToRadiansF((FInt)GameForm.Instance.GameRandom.Next(0, 360));
            // The sound plays only on the viewed planet, with an "Enemy" suffix when this object
            // is not on the local player's team.
            if (PlanetToAdd == GameForm.Instance.CurrentPlanet)
            {
                string fxName = newObj.GetShotSound();
                if (!Player.AreSameTeam(GameForm.Instance.LocalPlayerNumber, PlayerNumber))
                    GameForm.Instance.PlaySound(fxName + "Enemy", SoundType.Weapon);
                else
                    GameForm.Instance.PlaySound(fxName, SoundType.Weapon);
            }
        }

        /// <summary>
        /// Works like AddSpecialCentralExplosion, but the radius comes from the ExplosionRange
        /// argument instead of UnitData.
        /// </summary>
        public void AddSpecialCentralExplosionShot(Planet PlanetToAdd, ForegroundObjectType ExplosionType, int ExplosionRange)
        {
            if (GameForm.IsUILess)
                return;

            var bounds = Bounds;
            ForegroundObject newObj = DatabaseContent.GetNewReusableObject(bounds.X, Bounds.X, PlanetToAdd, ExplosionType);
            newObj.DrawScale = (FInt)ExplosionRange / (FInt)(newObj.bounds.Width / 2);

            int newWidth = (newObj.DrawScale * (FInt)newObj.Animator.Image.Width).IntValue;
            int newRadius = newWidth / 2;
            newObj.bounds.Width = newWidth;
            newObj.bounds.Height = newWidth;

            newObj.SetPosition(LocationCenter.X - newRadius, LocationCenter.Y - newRadius);
            newObj.Rotation = Mat.DegreesToRadiansF((FInt)GameForm.Instance.GameRandom.Next(0, 360));
            if (PlanetToAdd == GameForm.Instance.CurrentPlanet)
            {
                string fxName = newObj.GetShotSound();
                if (!Player.AreSameTeam(GameForm.Instance.LocalPlayerNumber, PlayerNumber))
                    GameForm.Instance.PlaySound(fxName + "Enemy", SoundType.Weapon);
                else
                    GameForm.Instance.PlaySound(fxName, SoundType.Weapon);
            }
        }

        /// <summary>
        /// Player units get a small explosion at a random point within a quarter of their radius;
        /// radius 80 allows up to 20 on each axis. The local player's non-minor objects also stamp
        /// the planet's LocalPlayerLastFiredOn with the current game second.
        /// </summary>
        public void DisplayShotImpact()
        {
            if (IsPlayerUnit)
            {
                int maxRadius = UnitData.LoneUnitRadius / 4;
                FInt angle = Mat.DegreesToRadiansF((FInt)Configuration.PermanentRandom.Next(0, 360));
                int xMove;
                int yMove;
                {
                    FInt xM = Configuration.PermanentRandom.Next(0, maxRadius) * Mat.Cos(angle);
                    xMove = xM.IntValue;
                    yMove = (Configuration.PermanentRandom.Next(0, maxRadius) * Mat.Sin(angle)).IntValue;
                    var center = LocationCenter;
                    ForegroundObject newObj = DatabaseContent.GetNewReusableObject(center.X + xMove, LocationCenter.Y + yMove, CurrentPlanet, ForegroundObjectType.ExplosionSmall);
                    newObj.Rotation = Mat.DegreesToRadiansF((FInt)Configuration.PermanentRandom.Next(0, 360));
                }
            }
            if (CurrentPlanet != null && PlayerNumber == GameForm.Instance.LocalPlayerNumber && ActionStatus != ActionStatus.MinorFaction)
            {
                CurrentPlanet.LocalPlayerLastFiredOn = GameForm.Instance.GameSecond;
            }
        }

        /// <summary>
        /// Creates the shield effect at this object's top-left, shifts it by half the width
        /// difference on both axes, and sends it toward the shot's origin.
        /// </summary>
        public void ShieldBlock(Point BlockingShotFrom)
        {
            var bounds = Bounds;
            ForegroundObject newObj = DatabaseContent.GetNewReusableObject(bounds.X, Bounds.Y, CurrentPlanet, UnitData.ShieldType);
            int halfDiff;
            {
                var bounds2 = Bounds;
                halfDiff = (bounds2.Width - newObj.Bounds.Width) / 2;
            }
            newObj.SetPosition(newObj.Bounds.X + halfDiff, newObj.Bounds.Y + halfDiff);
            newObj.SetDestination(BlockingShotFrom, false, false);


            // Records when the local player was last fired on, in the same way as
            // DisplayShotImpact.
            if (CurrentPlanet != null && PlayerNumber == GameForm.Instance.LocalPlayerNumber && ActionStatus != ActionStatus.MinorFaction)
            {
                CurrentPlanet.LocalPlayerLastFiredOn = GameForm.Instance.GameSecond;
            }
        }
    }
}
