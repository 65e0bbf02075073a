/*
 * Handles one unit's combat movement and firing. It decides whether a guard that has strayed
 * returns to its post, whether a human unit's chase has ended, and how a unit moves relative to
 * ObjectToKill. It also fires a shot by choosing between a counter unit, a force field or a direct
 * hit roll. The chase methods run at most once per game second, using per-unit second stamps. They
 * share ObjectToKill, DestinationPoint, IWasChasingSomethingLastTimeIChecked and
 * LastChaseObjectToKillHitPercent, which ChaseObjectToKill writes before it reads it. FireAtObject
 * takes a reusable shot object from DatabaseContent, sets its target, damage and start point,
 * plays the sound when the planet is on screen, and starts the shooter's recharge.
 */
using System;
using System.Drawing;

namespace AIWar
{
    public partial class ForegroundObject
    {
        /// <summary>
        /// A guarding unit acts only when it has a guard target, a current planet, and a rollup
        /// that lists at least one enemy. If its center is farther from the guarded object than
        /// Configuration.GUARD_RETREAT_RADIUS, it is either released from guard duty to keep
        /// fighting or sent back to the guarded object.
        /// </summary>
        private void CheckRetreatToGuardPost()
        {
            if (this.GuardingObject == null) { return; }
            if (this.CurrentRollup == null || this.CurrentRollup.EnemyUnits.Count == 0) { return; }
            if (this.CurrentPlanet == null) { return; }

            if(this.CurrentPlanet.OrbitalCommandStation != null)
            {
                // A recently hit command station holds guards in place. At GameSecond 100, any
                // damage stamped at second 70 or later makes the method return without retreating.
                if (this.CurrentPlanet.OrbitalCommandStation.LastDamagedGameSecond >= GameForm.Instance.GameSecond - 30) { return; }
            }
            
            // The distance is measured center to center with the fast approximate helper, not edge
            // to edge.
            int DistFromRollupToBeHome = Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, this.GuardingObject.LocationCenter);
            if(DistFromRollupToBeHome > Configuration.GUARD_RETREAT_RADIUS) 
            {
                // Guard is broken when the target is a non-minor-faction player unit whose data
                // sets ShipsBreakGuardToFollow, or when the rollup has any human-followable ships.
                if((this.ObjectToKill != null && this.ObjectToKill.ActionStatus != ActionStatus.MinorFaction && this.ObjectToKill.IsPlayerUnit && this.ObjectToKill.UnitData.ShipsBreakGuardToFollow)
                    || (this.CurrentRollup != null && this.CurrentRollup.HumanPlayerFollowableShips.Count > 0)) // stay and attack
                {
                    // Once GuardingObject is null, later calls return at the first check, so this
                    // unit never retreats again until a guard object is set.
                    this.SetGuardingObject(null); // give it freedom
                }
                else
                {
                    // The retreat drops existing commands and heads for the guarded object's
                    // center. The guard assignment is kept, so the check repeats on later calls.
                    this.ClearCommands(true, false, false);
                    this.SetDestination(this.GuardingObject.LocationCenter, false, false);
                }
            }
        }

        /// <summary>
        /// Applies only to non-AI units in Normal status. A destination is cleared only when the
        /// previous check saw a valid chase and the target is now gone, dead, removed or
        /// overkilled. A destination the player set some other way is left alone.
        /// </summary>
        public void CheckIfIShouldStopChasing()
        {
            // Throttle: the game second is stamped first, so a second call in the same game second
            // returns at once.
            if (this.GameSecondOfLast_CheckIfIShouldStopChasing >= GameForm.Instance.GameSecond) { return; }
            this.GameSecondOfLast_CheckIfIShouldStopChasing = GameForm.Instance.GameSecond;
            #region Checks
            if ((this.Player.Type == PlayerType.AI) || (this.ActionStatus != ActionStatus.Normal)) { return; }

            // The checks are chained so the first match wins. The result equals an OR of all of
            // them: no destination, an attack-move or gather point, a target wormhole, a transport
            // job, or a first queued command that is not Attack.
            bool IsDefinitelyIgnoreable = false;
            if (!IsDefinitelyIgnoreable && Mat.IsPointEmpty(this.DestinationPoint)) { IsDefinitelyIgnoreable = true; }
            if (!IsDefinitelyIgnoreable && (!Mat.IsPointEmpty(this.AttackMovePoint) || !Mat.IsPointEmpty(this.GatherPoint))) { IsDefinitelyIgnoreable = true; }
            if (!IsDefinitelyIgnoreable && this.targetWormhole != null) { IsDefinitelyIgnoreable = true; }
            if (!IsDefinitelyIgnoreable && this.ObjectToTransport != null) { IsDefinitelyIgnoreable = true; }
            if ((!IsDefinitelyIgnoreable) && this.CurrentCommands != null && this.CurrentCommands.Count > 0)
            {
                // Only the head of the command queue is inspected; later entries do not matter
                // here.
                if (this.CurrentCommands[0].Type != UnitCommandType.Attack) { IsDefinitelyIgnoreable = true;}
            }

            // The flag is reset on these paths. A later loss of target then cannot clear a
            // destination that came from a non-chase order.
            if (IsDefinitelyIgnoreable) { this.IWasChasingSomethingLastTimeIChecked = false; return; }
            #endregion

            // The target is still worth chasing when its projected health after pending shots
            // exceeds minus this unit's outer attack power. The sniper or non-sniper tally is used
            // to match this unit's shot kind. With AttackPowerOuter 50, a projected -30 still
            // counts and -60 does not.
            if ((this.ObjectToKill != null) && this.ShouldChaseObjectToKill 
                && (this.ObjectToKill.Health > 0) && !this.ObjectToKill.ToBeRemoved
                && (
                    (this.UnitData.ShotIsSniper ? this.ObjectToKill.HealthAfterSniperShots : this.ObjectToKill.HealthAfterNonSniperShots)
                        > -this.UnitData.AttackPowerOuter)
                    ) 
            { 
                this.IWasChasingSomethingLastTimeIChecked = true; return; 
            }
            
            // A destination is cleared only once, on the first check after a chase ends, because
            // the flag is reset right after.
            if (this.IWasChasingSomethingLastTimeIChecked)
            {
                this.ClearDestination(true);
                this.IWasChasingSomethingLastTimeIChecked = false;
            }
        }

        /// <summary>
        /// Throttled to once per game second. Units with a minimum attack range first back away to
        /// clear it, and snipers outside it stop. All other units then compute a hit percent and
        /// close in by the first rule that applies: the AI close-in rule, ClosesAttackDistanceTo,
        /// explosion range, or the hit-percent and tractor-beam test.
        /// </summary>
        public void ChaseObjectToKill(int HitPercentToUse)  // -1 for normal, 0-100 for predicted
        {
            if (this.LastChaseObjectToKillGameSecond >= GameForm.Instance.GameSecond) { return; }
            this.LastChaseObjectToKillGameSecond = GameForm.Instance.GameSecond;

            // These are the same target-validity rules as CheckIfIShouldStopChasing, written as
            // the bail-out case.
            if ((this.ObjectToKill == null) || !this.ShouldChaseObjectToKill
                || (this.ObjectToKill.Health <= 0) || this.ObjectToKill.ToBeRemoved
                || ((this.UnitData.ShotIsSniper ? this.ObjectToKill.HealthAfterSniperShots : this.ObjectToKill.HealthAfterNonSniperShots)
                        < -this.UnitData.AttackPowerOuter)
                    ) { return; }

            // Any nonempty WaitPoint is reset to (0,0) before the movement decisions below.
            if (!Mat.IsPointEmpty(this.WaitPoint)) { this.WaitPoint = new Point(0, 0); }
            
            // The value is the minimum attack range, not the reach. A positive value means targets
            // closer than this cannot be hit.
            int AttackRangeForHandling = this.UnitData.AttackMinRange;
            if (AttackRangeForHandling > 0)
            {
                #region Clearing a space - various things give some min attack range
                // Chase if necessary
                int Dist;
                Dist = Mat.VeryBasicWrongRange(this.LocationCenter, this.ObjectToKill.LocationCenter);
                // The wanted center-to-center gap is the minimum range plus both radii. For
                // example, a min range of 200 with radii 30 and 20 gives 250.
                int MinRangeDesired = this.UnitData.AttackMinRange + this.UnitData.LoneUnitRadius + this.ObjectToKill.UnitData.LoneUnitRadius;
                if (Dist < MinRangeDesired) // We're too close
                {
                    Point ClearancePoint;
                    // When the centers are under 10 apart, the point is built from the angle
                    // between target and self. It lies MinRangeDesired away from this unit's own
                    // center along that angle.
                    if (Dist < 10)
                    {
                        #region We're too close, pick an outward direction to go
                        FInt ClearanceAngleRadians = Mat.AngleBetweenPointsRadians(this.ObjectToKill.LocationCenter, this.LocationCenter);
                        ClearancePoint = LocationCenter;
                        // For example, with MinRangeDesired 250 and an angle of 0 radians, Y gains
                        // 0 and X gains 250.
                        ClearancePoint.Y += (MinRangeDesired * Mat.Sin(ClearanceAngleRadians)).IntValue;
                        ClearancePoint.X += (MinRangeDesired * Mat.Cos(ClearanceAngleRadians)).IntValue;
                        #endregion
                    }
                    else
                    {
                        #region We're too close to something, go on the line between us and it
                        // At 10 or more apart, Mat.GetPointOnLine picks the point on the
                        // target-to-self line, with MinRangeDesired as its distance argument.
                        ClearancePoint = Mat.GetPointOnLine(this.ObjectToKill.LocationCenter, this.LocationCenter, MinRangeDesired);
                        #endregion
                    }
                    this.SetDestination(ClearancePoint, false, false);
                }
                else if (this.UnitData.ShotIsSniper)
                {
                    this.ClearDestination(true); // Stop chasing it since we don't want to get closer
                }
                #endregion
            }

            // Snipers with a minimum range are fully handled above. Every other unit runs the
            // chase logic below, so a clearance destination set above can be replaced here.
            if ((AttackRangeForHandling <= 0) || !this.UnitData.ShotIsSniper)
            {
                // Units with an explosion range skip the hit-percent step. The stored
                // LastChaseObjectToKillHitPercent is read only on a path those units never reach.
                if (this.UnitData.ExplosionRange <= 0) 
                { 
                    // Chase target
                    if (HitPercentToUse < 0)
                    {
                        // Units immune to force fields ignore a protecting field and use the
                        // target's own hit percent.
                        ForegroundObject PossibleFF = this.UnitData.IsImmuneToForceFields ? null : this.ObjectToKill.ProtectingForceField;

                        if (PossibleFF != null) { this.LastChaseObjectToKillHitPercent = PossibleFF.GetForceFieldHitPercent(this); }
                        else { this.LastChaseObjectToKillHitPercent = this.ObjectToKill.GetHitPercent(this, true); }
                    }
                    else { this.LastChaseObjectToKillHitPercent = HitPercentToUse; }

                    if (this.LastChaseObjectToKillHitPercent < 0) { return; } // some passive/support units we don't trigger
                }

                // Follow it
                if (this.UnitData.AIClosesOnTargets && this.Player.Type == PlayerType.AI
                    && Mat.VeryBasicWrongRange(this.LocationCenter, this.ObjectToKill.LocationCenter) - (this.UnitData.LoneUnitRadius + this.ObjectToKill.UnitData.LoneUnitRadius) > this.UnitData.AttackRangeQuarter)
                {
                    // This applies to AI units with AIClosesOnTargets when the edge-to-edge gap
                    // exceeds AttackRangeQuarter. For example, a distance of 400 with radii 30+20
                    // gives a gap of 350, which moves the unit if AttackRangeQuarter is 100.
                    this.SetDestination(this.ObjectToKill.LocationCenter, false, false);
                }
                else
                {
                    // When ClosesAttackDistanceTo is set, the unit chases only while its center
                    // distance exceeds that value. Inside it, the current destination is left
                    // untouched, not cleared.
                    if (this.UnitData.ClosesAttackDistanceTo > 0)
                    {
                        if (Mat.VeryBasicWrongRange(this.LocationCenter, this.ObjectToKill.LocationCenter)
                            > this.UnitData.ClosesAttackDistanceTo)
                        {
                            // Chase to get closer
                            this.SetDestination(this.ObjectToKill.LocationCenter, false, false);
                        }
                    }
                    else
                    {
                        // This return skips the hit-percent and tractor-beam logic below.
                        if (this.UnitData.ExplosionRange > 0)
                        {
                            // When in explosion range, we always follow to get closer
                            this.SetDestination(this.ObjectToKill.LocationCenter, false, false);
                            return;
                        }
                        
                        // A chase is considered when the hit chance is under 90, or when this unit
                        // has a free tractor beam for a target that is neither immune nor already
                        // held. For example, 2 beams with 1 held object leaves a free slot.
                        if((this.LastChaseObjectToKillHitPercent < 90) 
                            || (this.TractorBeamObjects != null
                                && !this.ObjectToKill.UnitData.IsImmuneToTractorBeams
                                && this.ObjectToKill.HeldByTractorBeam == null
                                && this.UnitData.NumberTractorBeams > this.TractorBeamObjects.Count))
                        {
                            // An AttackRange of -1000 or lower is a flag to close in regardless of
                            // distance. FireAtObject uses the same threshold to zero any hit
                            // percent below 100.
                            bool SeekWithoutRegardToShootDistance 
                                = (this.UnitData.AttackRange <= -1000);

                            int Distance = Mat.ApproxDistanceBetweenPointsFast(this.LocationCenter, this.ObjectToKill.LocationCenter);
                            if (this.ObjectToKill.IsPlayerUnit && this.ObjectToKill.UnitData.UsesTeleportation && Distance > this.UnitData.AttackRange)
                            {
                                // The chase continues without this check only for free-roaming
                                // units whose Player is null, or human with Normal status. Any
                                // other unit drops a teleporting player target that is out of
                                // range, but only if some candidate in BestObjectsToKillWorking
                                // does not teleport.
                                if (!this.IsFreeRoaming || (this.Player != null && (this.Player.Type == PlayerType.AI || this.ActionStatus != ActionStatus.Normal)))
                                {
                                    #region Don't teleport
                                    bool GroupNonTeleporter = false;
                                    if (this.BestObjectsToKillWorking != null)
                                    {
                                        for (int k = 0; k < this.BestObjectsToKillWorking.Count; k++)
                                        {
                                            if (!this.BestObjectsToKillWorking[k].UnitData.UsesTeleportation)
                                            {
                                                GroupNonTeleporter = true;
                                                break;
                                            }
                                        }
                                    }
                                    // Dropping the target leaves ObjectToKill null, which the null
                                    // check in the next condition guards against.
                                    if (GroupNonTeleporter) { this.SetObjectToKill(null, false, "tpt", true); }
                                    #endregion
                                }
                            }

                            // The unit chases when the seek flag is set or the edge-to-edge gap
                            // exceeds 400. For example, a distance of 500 with radii 30+20 gives a
                            // gap of 450 and a chase; a distance of 420 gives 370 and no move.
                            if (this.ObjectToKill != null && (SeekWithoutRegardToShootDistance
                                || (Distance
                                    - (this.UnitData.LoneUnitRadius + this.ObjectToKill.UnitData.LoneUnitRadius)) > 400))
                            {
                                // Chase it
                                this.SetDestination(this.ObjectToKill.LocationCenter, false, false);
                            }
                        }
                        else
                        {
                            // A hit chance of 90 or more with no free tractor beam means the unit
                            // stops where it is. It also flags an AI refresh, but only when it
                            // actually had a destination.
                            if (!Mat.IsPointEmpty(this.DestinationPoint))
                            {
                                this.ClearDestination(true);
                                this.IsAIRefreshNeeded = true;
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns a hit percent. It is -1 when no shot is possible: null target, full cloak that
        /// cannot be insta-killed, different planet, a self-damaging unit whose shot would exceed
        /// its own health, or any countered shot. It is 100, without firing, when the target is
        /// already dead or overkilled. Otherwise it is the field's or target's hit percent, and a
        /// zero or negative value means no shot was fired.
        /// </summary>
        private int FireAtObject(ForegroundObject ObjectToFireAt, int OffsetAmount, FInt OffsetAngle)
        {
            int HitPercentToReturn;
            if (ObjectToFireAt == null) { return -1; }

            // These double-checks are to (hopefully) prevent synchronization issues. Also used in EndAnimation
            if (ObjectToFireAt.CloakingLevel == CloakingLevel.Full)
            {
                // A fully cloaked target is fired at only when this unit insta-kills cloaked ships
                // and the target can be cloaking insta-killed.
                if (!this.UnitData.InstaKillsCloakedShips || !ObjectToFireAt.UnitData.CanBeCloakingInstaKilled) { return -1; }
            }
            
            // IntentionallyOverkilling skips only the projected-overkill test. A target that is
            // dead or marked for removal still returns 100 with no shot.
            if ((ObjectToFireAt.Health <= 0) || ObjectToFireAt.ToBeRemoved || (!this.IntentionallyOverkilling && (this.UnitData.ShotIsSniper ? ObjectToFireAt.HealthAfterSniperShots : ObjectToFireAt.HealthAfterNonSniperShots) < -this.UnitData.AttackPowerOuter)) { return 100; }

            if (this.UnitData.IsSelfDamaging)
            {
                // Restricted self-damaging units refuse a shot that could kill themselves. With
                // AttackPower 300 and Health 200, the unit drops its target and returns -1.
                if (this.UnitData.MustBeManuallyTargeted || this.UnitData.PositiveAIProgressionOnDeath > 0)
                {
                    if (this.UnitData.AttackPower > this.Health)
                    {
                        this.SetObjectToKill(null, false, "sd", false);
                        return -1;
                    }
                }
            }

            // Check if it's protected by a force field
            bool HitsOrNot;
            if (ObjectToFireAt.CurrentPlanet != this.CurrentPlanet) { return -1; }
            
            ForegroundObject PossibleForceField = null;
            ForegroundObject PossibleCounter = null;
            ForegroundObject ActualGetsHit = null;

            // Blocker priority: first a counter matched to the shot kind (missile, then dark
            // matter, then sniper-blockable), then the protecting force field unless this unit is
            // immune, then the catch-all counter.
            if (this.UnitData.ShotCanBeCountered)
            {
                if(this.UnitData.ShotIsMissile)
                {
                    PossibleCounter = ObjectToFireAt.ProtectingCounterMissile;
                }
                else if(this.UnitData.ShotIsDarkMatter)
                {
                    PossibleCounter = ObjectToFireAt.ProtectingCounterDarkMatter;
                }
                else if(this.UnitData.ShotIsSniperBlockable)
                {
                    PossibleCounter = ObjectToFireAt.ProtectingCounterSniper;
                }
            }
            if (PossibleCounter == null && !this.UnitData.IsImmuneToForceFields)
            {
                PossibleForceField = ObjectToFireAt.ProtectingForceField;
            }
            if (PossibleCounter == null && PossibleForceField == null && this.UnitData.ShotCanBeCountered)
            {
                PossibleCounter = ObjectToFireAt.ProtectingCounterAll;
            }

            // A counter that attracts all shots is not treated as a counter. For non-immune
            // shooters it becomes ActualGetsHit, and since no counter or field is left, the direct
            // branch redirects a successful hit to it. Immune shooters just fire at the target.
            if (PossibleCounter != null && PossibleCounter.UnitData.AttractsAllIncomingShots)
            {
                if (!this.UnitData.IsImmuneToForceFields) { ActualGetsHit = PossibleCounter; PossibleCounter = null; }
                else { PossibleCounter = null; }
            }
            
            if (PossibleCounter != null)
            {
                #region Counter stuff
                // Chart export returns before any shot objects are spawned.
                if (GameForm.Instance.IsExportingUnitRelativeChart) { return -1; }
                // The target's hit percent serves only as a gate here. It is then overwritten with
                // -1, so this branch always returns -1 even though shots are fired.
                HitPercentToReturn = ObjectToFireAt.GetHitPercent(this, true);
                if (HitPercentToReturn < 0) { return -1; }
                
                HitPercentToReturn = -1;
                HitsOrNot = false;

                #region Missile
                // Fire from the missile to the target
                ForegroundObject ActualShot = DatabaseContent.GetNewReusableObject(this.LocationCenter.X, this.LocationCenter.Y, this.CurrentPlanet, this.UnitData.ShotType);//missile
                // The attacking shot flies at the target but carries the counter's position and
                // CounterShooterRadius as its blocked circle. It passes true where the direct
                // branch passes !HitsOrNot, the same value as a miss, and zero damage.
                ActualShot.SetDestination(ObjectToFireAt.LocationCenter, false, false);
                ActualShot.SetShotObjectToKill(ObjectToFireAt, true, 0, 0, null);
                ActualShot.ShotFrom = ActualShot.LocationCenter;
                ActualShot.ShotBy = this;
                ActualShot.ShotAttackRange = this.UnitData.AttackRange + this.UnitData.LoneUnitRadius;
                ActualShot.ShotBlockedCenter = PossibleCounter.LocationCenter;
                ActualShot.ShotBlockedRadius = PossibleCounter.UnitData.CounterShooterRadius;
                #endregion

                #region Counter - Blocker
                // Fire from the counter to the missile
                ForegroundObject CounterToFire = DatabaseContent.GetNewReusableObject(PossibleCounter.LocationCenter.X, PossibleCounter.LocationCenter.Y, PossibleCounter.CurrentPlanet, PossibleCounter.UnitData.ShotType);// counter
                // The counter's shot is aimed at the attacking shot itself. Its ShotBy is the
                // protected target, and its range comes from that target's data.
                CounterToFire.SetDestination(ActualShot.LocationCenter, false, false);
                CounterToFire.SetShotObjectToKill(ActualShot, false, 0, 0, null);
                CounterToFire.ShotFrom = PossibleCounter.LocationCenter;
                CounterToFire.ShotBy = ObjectToFireAt;
                CounterToFire.ShotAttackRange = ObjectToFireAt.UnitData.AttackRange + ObjectToFireAt.UnitData.LoneUnitRadius;
                #endregion
                
                if (PossibleCounter.UnitData.RotatesToTarget)
                {
                    PossibleCounter.Rotation = Mat.AngleBetweenPointsRadians(PossibleCounter.LocationCenter, ActualShot.LocationCenter);
                }
                
                #region Shot Offsets
                // Add the starting x, y as the offset for the shot
                if (OffsetAmount > 0)
                {
                    // The offset is applied after the counter shot was aimed, so the counter aims
                    // at the unshifted start. OffsetAngle is in degrees: 20 at 90 degrees gives
                    // cos 0 and sin 1, so the shot starts at (0, +20) from center.
                    Point NewCenter = ActualShot.LocationCenter;
                    int OffsetX = (OffsetAmount * Mat.Cos(Mat.PI * OffsetAngle / 180)).IntValue;
                    int OffsetY = (OffsetAmount * Mat.Sin(Mat.PI * OffsetAngle / 180)).IntValue;
                    NewCenter.X += OffsetX;
                    NewCenter.Y += OffsetY;
                    ActualShot.LocationCenter = NewCenter;
                }
                #endregion

                // Play sound if the planet is visible
                if (this.CurrentPlanet == GameForm.Instance.CurrentPlanet)
                {
                    // Each shot's sound uses the "Enemy" variant unless its own owner is on the
                    // local player's team. The counter's sound is judged by PossibleCounter's
                    // player.
                    string ShotSound = ActualShot.GetShotSound();
                    if (AIWar.Player.AreSameTeam(GameForm.Instance.LocalPlayerNumber, this.PlayerNumber))
                    {
                        GameForm.Instance.PlaySound(ShotSound, SoundType.Weapon);
                    }
                    else
                    {
                        GameForm.Instance.PlaySound(ShotSound + "Enemy", SoundType.Weapon);
                    }

                    ShotSound = CounterToFire.GetShotSound();
                    if (Player.AreSameTeam(GameForm.Instance.LocalPlayerNumber, PossibleCounter.PlayerNumber))
                    {
                        GameForm.Instance.PlaySound(ShotSound, SoundType.Weapon);
                    }
                    else
                    {
                        GameForm.Instance.PlaySound(ShotSound + "Enemy", SoundType.Weapon);
                    }
                }

                #region Stop targeting the countered object
                // A countered shot drops the target only if it was this unit's ObjectToKill; a
                // target passed in by other means is kept.
                if (this.ObjectToKill == ObjectToFireAt)
                {
                    this.SetObjectToKill(null, false, "canh", true);
                }
                #endregion

                // Recharge starts even though the shot was blocked.
                this.SetRecharge(true);
                #endregion
            }
            else if (PossibleForceField != null)
            {
                #region Force field stuff

                // Only a positive field hit percent fires. At zero or below, no shot is made and
                // no recharge starts, and that percent is returned.
                HitPercentToReturn = PossibleForceField.GetForceFieldHitPercent(this);

                HitsOrNot = HitPercentToReturn > 0;
                if (HitsOrNot)
                {
                    // Damage is computed against the field and capped at the field's MaxHealth.
                    int attackPower = PossibleForceField.GetAttackPowerAgainstThis(this);
                    if (attackPower > PossibleForceField.UnitData.MaxHealth) { attackPower = PossibleForceField.UnitData.MaxHealth; }

                    // A shooter under a strong force field deals a quarter of the damage unless
                    // that field is a player's ship-based field. For example, 400 becomes 100.
                    if (this.ProtectingStrongForceField != null && (!this.ProtectingStrongForceField.IsPlayerUnit || !this.ProtectingStrongForceField.UnitData.IsShipBasedForceField)) { attackPower /= 4; }

                    ForegroundObject ActualShot = DatabaseContent.GetNewReusableObject(this.LocationCenter.X, this.LocationCenter.Y, this.CurrentPlanet, this.UnitData.ShotType);
                    ActualShot.SetDestination(PossibleForceField.LocationCenter, false, false);
                    // The shot still names ObjectToFireAt as its target, with the field passed
                    // last and the field-based damage.
                    ActualShot.SetShotObjectToKill(ObjectToFireAt, false, attackPower, 0, PossibleForceField);
                    ActualShot.ShotFrom = ActualShot.LocationCenter;
                    ActualShot.ShotBy = this; // So armor shows rear damage
                    ActualShot.ShotAttackRange = this.UnitData.AttackRange + this.UnitData.LoneUnitRadius;

                    // Shots are stopped at the field's current radius for field generators,
                    // otherwise at the target's own radius.
                    if (PossibleForceField.UnitData.CreatesForceField)
                    {
                        ActualShot.ShotBlockedRadius = PossibleForceField.CurrentForceFieldRadius;
                        ActualShot.ShotBlockedCenter = PossibleForceField.LocationCenter;
                    }
                    else
                    {
                        ActualShot.ShotBlockedRadius = ObjectToFireAt.UnitData.LoneUnitRadius;
                        ActualShot.ShotBlockedCenter = ObjectToFireAt.LocationCenter;
                    }

                    // Add the starting x, y as the offset for the shot
                    if (OffsetAmount > 0)
                    {
                        Point NewCenter = ActualShot.LocationCenter;
                        int OffsetX = (OffsetAmount * Mat.Cos(Mat.PI * OffsetAngle / 180)).IntValue;
                        int OffsetY = (OffsetAmount * Mat.Sin(Mat.PI * OffsetAngle / 180)).IntValue;
                        NewCenter.X += OffsetX;
                        NewCenter.Y += OffsetY;
                        ActualShot.LocationCenter = NewCenter;
                    }
                    // Vampire healing equals the damage dealt. The AI-progression counter drops by
                    // the measured health change; for example, a counter of 500 and a gain of 200
                    // leave 300. At zero or below, progression rises by 1 and the counter resets
                    // to AIProgressPlusOneForRepairAmount.
                    if (this.UnitData.IsVampire && attackPower > 0)
                    {
                        int HealthBeforeFFHit = this.Health;
                        this.Health += attackPower;
                        if (this.UnitData.AIProgressPlusOneForRepairAmount > 0 && HealthBeforeFFHit < this.Health)
                        {
                            this.HealthRemainingBeforeAIProgressIncrease -= (this.Health - HealthBeforeFFHit);
                            if (this.HealthRemainingBeforeAIProgressIncrease <= 0)
                            {
                                Player.IncrementAIProgression(1, Language.Current.GetValue("AIPChangeDescription_Repairing") + " " + this.UnitData.ShortName);
                                this.HealthRemainingBeforeAIProgressIncrease = this.UnitData.AIProgressPlusOneForRepairAmount;
                            }
                        }
                    }
                    // Self-damage is the shot's damage capped at the target's current health, not
                    // the field's. For example, damage 300 against a target with 120 health costs
                    // the shooter 120.
                    if (this.UnitData.IsSelfDamaging && this.Health > 0 && attackPower > 0)
                    {
                        int damage = attackPower;
                        if (damage > ObjectToFireAt.Health) { damage = ObjectToFireAt.Health; }
                        this.Health -= damage;
                        // On self-destruction, score and kill stats go to the target's player
                        // unless it is a minor faction. DyingActions receives the target's player
                        // number.
                        if (this.Health <= 0)
                        {
                            this.Explode();
                            this.SetToBeRemoved(true, true);
                            if (ObjectToFireAt.ActionStatus != ActionStatus.MinorFaction)
                            {
                                ObjectToFireAt.Player.Score += this.UnitData.KillScore;
                                ObjectToFireAt.Player.Stats.LogKilledShip(this.Type, ObjectToFireAt.Type);
                            }
                            if (this.ActionStatus != ActionStatus.MinorFaction) { this.Player.Stats.LogLostShip(this.Type); }
                            this.DyingActions(ObjectToFireAt.PlayerNumber);
                        }
                    }
                    // Blades, beam weapons and chart export resolve the hit at once and remove the
                    // shot object instead of letting it travel.
                    if (this.UnitData.ShotIsBlades || this.UnitData.ShotIsBeamWeapon || GameForm.Instance.IsExportingUnitRelativeChart)
                    {
                        ActualShot.DoShotHit();
                        GameForm.Instance.RemoveFgObject(ActualShot, true);
                    }

                    if (this.CurrentPlanet == GameForm.Instance.CurrentPlanet)
                    {
                        string ShotSound = ActualShot.GetShotSound();
                        if (AIWar.Player.AreSameTeam(GameForm.Instance.LocalPlayerNumber, this.PlayerNumber))
                        {
                            GameForm.Instance.PlaySound(ShotSound, SoundType.Weapon);
                        }
                        else
                        {
                            GameForm.Instance.PlaySound(ShotSound + "Enemy", SoundType.Weapon);
                        }
                    }

                    // Recharge starts only when a shot was fired through the field.
                    this.SetRecharge(true);
                }
                #endregion
            }
            else
            {
                #region Non Force Field / Shield / Counter stuff
                HitPercentToReturn = ObjectToFireAt.GetHitPercent(this, true);

                // The roll is uniform from 1 to 100 inclusive; Next's upper bound is exclusive.
                int ChanceToHitRandomNumber = GameForm.Instance.GameRandom.Next(1, 101);

                // Seek-anywhere units either hit for certain or never hit.
                if (this.UnitData.AttackRange <= -1000 && HitPercentToReturn < 100) { HitPercentToReturn = 0; }

                // A hit happens when the percent is 100 or the roll is at most the percent. At 70,
                // a roll of 70 hits and 71 misses; at 0, every roll misses.
                HitsOrNot = (HitPercentToReturn == 100 || !(ChanceToHitRandomNumber > HitPercentToReturn));
                int attackPower = 0;
                int EngineDamage = 0;
                bool IsInstaKilling = false;
                if (HitsOrNot)
                {
                    attackPower = ObjectToFireAt.GetAttackPowerAgainstThis(this);
                    // Damage is capped at the target's MaxHealth. Blades ignore the quarter-damage
                    // penalty from the shooter's own strong force field.
                    if (attackPower > ObjectToFireAt.UnitData.MaxHealth) { attackPower = ObjectToFireAt.UnitData.MaxHealth; }
                    if (attackPower > 0 && this.ProtectingStrongForceField != null)
                    {
                        if (!this.UnitData.ShotIsBlades)
                        {
                            if (!this.ProtectingStrongForceField.IsPlayerUnit || !this.ProtectingStrongForceField.UnitData.IsShipBasedForceField) { attackPower /= 4; }
                        }
                    }

                    // Damage was computed against the original target. From here on, an alive
                    // attracting counter takes the shot, and it is used for engine damage,
                    // insta-kill and self-damage.
                    if (ActualGetsHit != null)
                    {
                        if (ActualGetsHit.Health > 0 && !ActualGetsHit.ToBeRemoved)
                        {
                            ObjectToFireAt = ActualGetsHit; // Absorbed/protected me
                        }
                    }

                    // Determine engine damage separately
                    EngineDamage = this.UnitData.EngineDamageStrength;
                    // Engine damage is capped so the target's projected engine health percent
                    // stays at or above the floor. With EngineHealth 1000, a projected 0.5 and a
                    // floor of 0.3, the cap is 200, so a strength of 350 becomes 200. A negative
                    // margin gives 0, and a nonzero margin that rounds to 0 gives 1.
                    if (EngineDamage > 0 && this.UnitData.EngineDamagePercentFloor != Mat.Zero && ObjectToFireAt.IsPlayerUnit)
                    {
                        FInt EngineHealthPercentageAfterShotsApplied = ObjectToFireAt.EngineHealthPercentageAfterShots - this.UnitData.EngineDamagePercentFloor;
                        if (EngineHealthPercentageAfterShotsApplied < 0)
                        {
                            EngineDamage = 0;
                        }
                        else
                        {
                            int DamageCapTo = (ObjectToFireAt.UnitData.EngineHealth * EngineHealthPercentageAfterShotsApplied).ToInt();
                            if (DamageCapTo == 0 && EngineHealthPercentageAfterShotsApplied != Mat.Zero) { DamageCapTo = 1; }
                            if (EngineDamage > DamageCapTo) { EngineDamage = DamageCapTo; }
                        }
                    }

                    // If this unit instakills, check for compatibility and change the attack power
                    if (attackPower > 0)
                    {
                        // These are the insta-kill cases: a target ship level at or below this
                        // unit's, a cloak-killable target, or a launched missile for warhead
                        // killers.
                        if ((this.UnitData.InstaKillsLowerShips && ObjectToFireAt.UnitData.InstaKillShipLevel <= this.UnitData.ShipLevel)
                            || (this.UnitData.InstaKillsCloakedShips && ObjectToFireAt.UnitData.CanBeCloakingInstaKilled)
                            || (this.UnitData.InstaKillsWarheads && ObjectToFireAt.UnitData.ShipType == ShipType.Launched_Missile))
                        {
                            // Twice the current health guarantees the hit is lethal. For example,
                            // health 150 becomes 300 damage.
                            attackPower = (ObjectToFireAt.Health + ObjectToFireAt.Health);
                            IsInstaKilling = true;
                            this.SetObjectToKill(null, false, "ghp", true); // No more hunting it
                        }
                    }

                    // Same vampire healing and AI-progression counting as in the force-field
                    // branch.
                    if (this.UnitData.IsVampire && attackPower > 0)
                    {
                        int HealthBeforeHit = this.Health;
                        this.Health += attackPower;
                        if (this.UnitData.AIProgressPlusOneForRepairAmount > 0 && HealthBeforeHit < this.Health)
                        {
                            this.HealthRemainingBeforeAIProgressIncrease -= (this.Health - HealthBeforeHit);
                            if (this.HealthRemainingBeforeAIProgressIncrease <= 0)
                            {
                                Player.IncrementAIProgression(1, Language.Current.GetValue("AIPChangeDescription_Repairing") + " " + this.UnitData.ShortName);
                                this.HealthRemainingBeforeAIProgressIncrease = this.UnitData.AIProgressPlusOneForRepairAmount;
                            }
                        }
                    }
                    // Self-damage is capped at the current target's health, which may be the
                    // absorbing counter.
                    if (this.UnitData.IsSelfDamaging && this.Health > 0 && attackPower > 0)
                    {
                        int damage = attackPower;
                        if (damage > ObjectToFireAt.Health) { damage = ObjectToFireAt.Health; }
                        this.Health -= damage;
                        if (this.Health <= 0)
                        {
                            this.Explode();
                            this.SetToBeRemoved(true, true);
                            if (ObjectToFireAt.ActionStatus != ActionStatus.MinorFaction)
                            {
                                ObjectToFireAt.Player.Score += this.UnitData.KillScore;
                                ObjectToFireAt.Player.Stats.LogKilledShip(this.Type, ObjectToFireAt.Type);
                            }
                            this.DyingActions(ObjectToFireAt.PlayerNumber);
                            if (this.ActionStatus != ActionStatus.MinorFaction) { this.Player.Stats.LogLostShip(this.Type); }
                        }
                    }
                    // Replicators bank damage dealt as build points. Once they have enough points
                    // and health, the cost is deducted even if no command is sent. Only the host
                    // sends the replicate command, and AI players send it on 90 of 100 rolls.
                    if (this.UnitData.ReplicatesAtPointCount > 0)
                    {
                        this.BuildPointsGathered += attackPower;
                        if (this.HasEnoughBuildPointsToReplicate() && this.HasEnoughHealthToReplicate())
                        {
                            this.BuildPointsGathered -= this.GetEffectiveBuildPointsToReplicate();
                            if (GameForm.Instance.IsGameHost && this.Player != null)
                            {
                                if ((this.Player.Type != PlayerType.AI || Configuration.PermanentRandom.Next(0, 100) >= 10))
                                {
                                    GameCommand NewCommand = GameCommand.Create(GameCommandType.ReplicateUnit, false);
                                    NewCommand.Fill(-1, this.FGObjectNumber);
                                    GameForm.Instance.RequestGameCommand(NewCommand);
                                }
                            }
                        }
                    }
                }

                // A miss with a positive hit chance still spawns a shot, flagged as a miss with
                // zero damage. A zero or negative chance that misses spawns nothing and skips
                // recharge.
                if (HitPercentToReturn > 0 || HitsOrNot)
                {
                    ForegroundObject ActualShot = DatabaseContent.GetNewReusableObject(this.LocationCenter.X, this.LocationCenter.Y, this.CurrentPlanet, this.UnitData.ShotType);
                    ActualShot.SetDestination(ObjectToFireAt.LocationCenter, false, false);
                    ActualShot.ShotBy = this; // So armor shows rear damage
                    // The second argument is the miss flag. Engine damage travels with the shot,
                    // computed only on a hit and otherwise 0.
                    ActualShot.SetShotObjectToKill(ObjectToFireAt, !HitsOrNot, attackPower, EngineDamage, null);
                    ActualShot.ShotFrom = ActualShot.LocationCenter;
                    ActualShot.ShotAttackRange = this.UnitData.AttackRange + this.UnitData.LoneUnitRadius;
                    // The insta-kill flag is copied so the shot object knows its damage is lethal
                    // by design.
                    ActualShot.IsInstaKilling = IsInstaKilling;

                    // Add the starting x, y as the offset for the shot
                    if (OffsetAmount > 0)
                    {
                        Point NewCenter = ActualShot.LocationCenter;
                        int OffsetX = (OffsetAmount * Mat.Cos(Mat.PI * OffsetAngle / 180)).IntValue;
                        int OffsetY = (OffsetAmount * Mat.Sin(Mat.PI * OffsetAngle / 180)).IntValue;
                        NewCenter.X += OffsetX;
                        NewCenter.Y += OffsetY;
                        ActualShot.LocationCenter = NewCenter;
                    }

                    if (this.UnitData.ShotIsBlades || this.UnitData.ShotIsBeamWeapon || GameForm.Instance.IsExportingUnitRelativeChart)
                    {
                        ActualShot.DoShotHit();
                        GameForm.Instance.RemoveFgObject(ActualShot, true);
                    }

                    if (this.CurrentPlanet == GameForm.Instance.CurrentPlanet)
                    {
                        string ShotSound = ActualShot.GetShotSound();
                        if (AIWar.Player.AreSameTeam(GameForm.Instance.LocalPlayerNumber, this.PlayerNumber))
                        {
                            GameForm.Instance.PlaySound(ShotSound, SoundType.Weapon);
                        }
                        else
                        {
                            GameForm.Instance.PlaySound(ShotSound + "Enemy", SoundType.Weapon);
                        }
                    }

                    this.SetRecharge(true);
                }
                #endregion
            }

            // On the force-field and direct paths this is the hit chance; the counter path
            // returned -1 earlier in its branch.
            return HitPercentToReturn;
        }
    }
}
