using System;
using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;
using System.Drawing;

using System.Windows.Forms;

namespace AIWar
{
    public partial class ForegroundObject
    {
        /// <summary>
        /// Runs each call only for units whose ActionStatus is Zombie or MinorFaction, and only
        /// when SkipsMinorFactionFRD is false; every other status falls to the default case and
        /// does nothing. While enemies this unit can engage remain on the planet, it roams freely.
        /// Once none remain, or its per-planet timer runs out, an idle unit either leaves by
        /// queuing wormhole jumps toward a random hostile planet or, for a zombie that cannot use
        /// wormholes, destroys itself.
        /// </summary>
        private void UpdateZombieOrMinorFactionTargetList()
        {
            switch (ActionStatus)
            {
                default:
                    break;
                case ActionStatus.Zombie:
                case ActionStatus.MinorFaction:
                    if (!UnitData.SkipsMinorFactionFRD)
                    {
                        // The roaming setup runs when the unit is allowed to be distracted, or
                        // when it has nothing queued (null or empty command list).
                        if (UnitData.MinorFactionGetsDistractedInFRD || CurrentCommands == null || CurrentCommands.Count == 0)
                        {
                            // AttackMovePoint is forced to (1,1) only while the last target search
                            // did not fail. The comparison skips the write when the point already
                            // holds that value.
                            if (!FailedToFindAttackTarget)
                            {
                                if (AttackMovePoint.X != 1 || AttackMovePoint.Y != 1)
                                    AttackMovePoint = new Point(1, 1);
                            }
                            IsFreeRoaming = true;
                            // A distractable unit that sees enemy auto-mobile units here drops its
                            // queued commands, so it stays and fights instead of carrying on with
                            // older orders.
                            if (CurrentRollup.EnemyAutoMobile.Count > 0 && UnitData.MinorFactionGetsDistractedInFRD)
                            {
                                if (CurrentCommands != null && CurrentCommands.Count > 0)
                                {
                                    ClearCommands(true, false, false);
                                }
                            }
                        }
                        IsBuyQueueEnabled = true;
                        // The timer is stamped only once, while it still reads 0, and only if both
                        // wormhole flags allow travel. Later calls count down from that stamp
                        // rather than restarting it.
                        if (UnitData.CanGoThroughWormholes && LastPerPlanetTimerStarted == 0 && UnitData.MinorFactionCanGoThroughWormholes)
                            LastPerPlanetTimerStarted = GameForm.Instance.GameSecond;
                        // The timer is 600 game seconds from the stamp. Example: stamped at 1000,
                        // at second 1450 timeLeft is 150; at second 1600 it is 0, which counts as
                        // expired.
                        int timeLeft = ((LastPerPlanetTimerStarted + 600) - GameForm.Instance.GameSecond);
                        // A stamp of zero or less means the timer never started, so the large
                        // value keeps it from ever reading as expired.
                        if (LastPerPlanetTimerStarted <= 0)
                            timeLeft = 10000;
                        // An expired timer or any queued command ends free roaming and
                        // attack-moving, so the queued commands drive the unit's movement.
                        if (timeLeft <= 0 || (CurrentCommands != null && CurrentCommands.Count > 0))
                        {
                            IsFreeRoaming = false;
                            IsAttackMoving = false;
                        }

                        // Counts the enemies this particular unit can engage, as opposed to the
                        // planet-wide EnemyAutoMobile list checked below.
                        int count = CurrentRollup.GetEnemyAutoUnitsForObject(this, false).Count;

                        // Departure is considered when the planet has no enemy auto-mobile units,
                        // when none of them apply to this unit, or when the per-planet timer has
                        // expired.
                        if (CurrentRollup.EnemyAutoMobile.Count <= 0 || count == 0 || timeLeft <= 0)
                        {
                            // Planning happens only while the unit is idle. Once wormhole commands
                            // are queued, later calls skip this block until the unit has worked
                            // through them.
                            if (CurrentCommands == null || CurrentCommands.Count == 0)
                            {
                                // Without both wormhole flags the unit cannot leave. Only zombies
                                // are destroyed here; a minor-faction unit simply stays where it
                                // is.
                                if (!(UnitData.CanGoThroughWormholes && UnitData.MinorFactionCanGoThroughWormholes))
                                {
                                    // cannot jumpgate. So, mark it for deletion.
                                    if (ActionStatus == ActionStatus.Zombie)
                                    {
                                        // The unit is flagged for removal before Explode, and the
                                        // return skips the rest of the method.
                                        ToBeRemoved = true;
                                        Explode();
                                        return;
                                    }
                                }
                                else
                                {
                                    // The search starts at a random planet index. targpx2
                                    // remembers that start so the scan can detect a full lap.
                                    int targpx = GameForm.Instance.GameRandom.Next(0, GameForm.Instance.planets.Count);
                                    int targpx2 = targpx;

                                    Planet p = GameForm.Instance.planets[targpx];

                                    // Walks forward with wraparound, skipping obstacles, planets
                                    // with a negative ControllingPlayer, planets on this unit's
                                    // team, and the current planet. Example with 5 planets
                                    // starting at 3: it probes 4, 0, 1 and 2; returning to 3 means
                                    // no planet qualified, and the unit explodes.
                                    while (p.IsObstacle || p.ControllingPlayer < 0 || Player.AreSameTeam(p.ControllingPlayer, this.PlayerNumber) || p == CurrentPlanet)
                                    {
                                        targpx++;

                                        if (targpx >= GameForm.Instance.planets.Count)
                                            targpx = 0;

                                        // MAYDAY!
                                        if (targpx2 == targpx)
                                        {
                                            ToBeRemoved = true;
                                            Explode();
                                            return;
                                        }

                                        p = GameForm.Instance.planets[targpx];
                                    }

                                    List<Planet> findPath;
                                    // The unit also explodes if no route to the chosen planet
                                    // comes back.
                                    findPath = GameForm.Instance.FindShortestPathBetweenPlanets(CurrentPlanet, p, true);

                                    if (findPath.Count <= 0)
                                    {
                                        // MAYDAY!
                                        ToBeRemoved = true;
                                        Explode();
                                        return;
                                    }

                                    // Queues one Wormhole command for each planet on the path, in
                                    // path order. Each command is appended after any commands
                                    // already in the list.
                                    foreach (Planet p2 in findPath)
                                    {
                                        UnitCommand cmd;
                                        cmd = UnitCommand.Create(UnitCommandType.Wormhole);
                                        cmd.Fill(new object[] { p2.PlanetNumber, 2, -1 });
                                        AddCommand(cmd, false, false);
                                    }
                                }
                            }
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Runs the unit's attack cycle for one call. It first validates the guarded object and the
        /// current target, then takes a target from leading Attack commands or from the best-target
        /// pick, and fires the primary shot. Remaining secondary shots go first to the current
        /// target, then across BestObjectsToKillInRange, then back over the targets already hit
        /// this call. Area-of-effect damage follows, and the cycle ends with
        /// CheckRetreatToGuardPost, except when the planet has no enemies and the method returns
        /// early.
        /// </summary>
        public void TryAttack()
        {
            // Guard duty is released when the guarded object is dead, marked for removal, or on
            // another planet.
            if (GuardingObject != null)
            {
                // Guarding
                if (GuardingObject.Health <= 0 || GuardingObject.ToBeRemoved
                    || GuardingObject.CurrentPlanet != CurrentPlanet)
                {
                    SetGuardingObject(null);
                }
            }
            // A snapshot of the target before validation. It is compared near the end to decide
            // whether the AI needs a refresh.
            ForegroundObject objectPreValidity = ObjectToKill;

            if (ObjectToKill != null)
            {
                // The target is dropped when it is dead, removed, or off-planet. It is also
                // dropped when it is fully cloaked, unless this unit insta-kills cloaked ships and
                // the target is not an immune player unit. Finally it is dropped when predicted
                // shots already overkill it. Example: AttackPowerOuter 500 and predicted health
                // -600 gives -600 < -500, so it is dropped; at -400 it is kept.
                if (ObjectToKill.Health <= 0 || ObjectToKill.ToBeRemoved
                    || ObjectToKill.CurrentPlanet != CurrentPlanet
                    || (ObjectToKill.CloakingLevel == CloakingLevel.Full &&
                        // ignore cloaking if it is this unit's direct target
                        (!UnitData.InstaKillsCloakedShips || (ObjectToKill.IsPlayerUnit && ObjectToKill.UnitData.ImmuneToBeingInstaKilled)))
                        || ((UnitData.ShotIsSniper ? ObjectToKill.HealthAfterSniperShots : ObjectToKill.HealthAfterNonSniperShots)
                            < -UnitData.AttackPowerOuter ||
                            (UnitData.PrioritizesEngineDamage &&
                            ObjectToKill.EngineHealthPercentageAfterShots.RawValue <= UnitData.EngineDamagePercentFloor.RawValue)))
                {
                    SetObjectToKill(null, false, "cinv", true);
                }
            }

            // *********************************************************************************
            // NO object to kill: Maybe use Command List instead
            // *********************************************************************************
            if (ObjectToKill == null && CurrentCommands != null
                && CurrentCommands.Count > 0)
            {
                UnitCommand commandObj = null;

                // Leading Attack commands are consumed in order. Invalid ones are removed until
                // one is valid, and that one becomes the target. The first non-Attack command
                // stops the loop and stays in the list.
                while (CurrentCommands.Count > 0)
                {
                    commandObj = (UnitCommand)CurrentCommands[0];

                    // It is an attack command
                    if (commandObj.Type == UnitCommandType.Attack)
                    {
                        // if safe, begin it
                        if (commandObj.TargetObject == null || commandObj.TargetObject.ToBeRemoved || commandObj.TargetObject.Health <= 0
                            || commandObj.TargetObject.CurrentPlanet != CurrentPlanet || (UnitData.ShotIsSniper ? commandObj.TargetObject.HealthAfterSniperShots : commandObj.TargetObject.HealthAfterNonSniperShots) < -UnitData.AttackPowerOuter)
                        {
                            RemoveCommand(commandObj);
                        }
                        else
                        {
                            SetObjectToKill(commandObj.TargetObject, true, "gtn", true);
                            break;
                        }
                    }
                    else
                        break;
                }
            }

            // *********************************************************************************
            // Not engaging and using blades? 
            // *********************************************************************************
            if (ObjectToKill != null && UnitData.ShotIsBlades && CurrentCommands != null 
                && CurrentCommands.Count > 0 && CurrentCommands[0].Type == UnitCommandType.Wormhole)
            {
                // It's a sign that we are romping through the level. It makes no sense to stay around.
                SetObjectToKill(null, false, "bldw", true);
            }

            // *********************************************************************************
            // NO object to kill: Use Best Objects For Kill Algorithm Instead
            // *********************************************************************************

            if (BestObjectsToKillAll == null)
                BestObjectsToKillAll = new List<ForegroundObject>();

            if (BestObjectsToKillInRange == null)
                BestObjectsToKillInRange = new List<ForegroundObject>();

            // ObjectsShotSoFarInCycle is emptied on every call, so it only ever holds targets hit
            // during this call. The other two lists are created lazily and keep their contents.
            if (ObjectsShotSoFarInCycle == null)
                ObjectsShotSoFarInCycle = new List<ForegroundObject>();
            else
                ObjectsShotSoFarInCycle.Clear();


            ForegroundObject planetGuardPost;


            // Random patrol happens only after the previous call failed to find a target. It
            // applies only to AI players or to units whose status is not Normal, and only when no
            // destination is set. With more than one command post, a random post is chosen.
            // Otherwise a random point is picked in the square from -60000 to 59999, since the
            // upper bound of Next is exclusive.
            if (FailedToFindAttackTarget && UnitData.PatrolsAtRandomWhenNoTargets && Player != null)
            {
                // Hang out in the area while bored
                if (Player.Type == PlayerType.AI || ActionStatus != ActionStatus.Normal)
                {
                    if (Mat.IsPointEmpty(DestinationPoint))
                    {
                        if (CurrentPlanet.CommandPosts.Count > 1)
                        {
                            planetGuardPost = CurrentPlanet.CommandPosts[GameForm.Instance.GameRandom.Next(0, CurrentPlanet.CommandPosts.Count)];
                            SetDestination(planetGuardPost.LocationCenter, false, false);
                        }
                        else
                            SetDestination(new Point(GameForm.Instance.GameRandom.Next(-60000, 60000), GameForm.Instance.GameRandom.Next(-60000, 60000)), false, false);
                        // The attack-move point mirrors the new patrol destination.
                        AttackMovePoint = DestinationPoint;
                    }
                }
            }

            // With no enemies on the planet the method returns here. No firing, area damage or
            // retreat check happens on this call.
            if (CurrentRollup.EnemyUnits.Count == 0)
            {
                FailedToFindAttackTarget = true;
                return;
            }

            // The best-target pick is used only when no target survived validation and the command
            // queue supplied none. The export flag marks the pick as player-set, which later lets
            // the secondary shots concentrate on it.
            if (ObjectToKill == null && BestObjectsToKillWorking != null && BestObjectsToKillWorking.Count != 0)
            {
                SetBestObjectToKill();
                if (GameForm.Instance.IsExportingUnitRelativeChart)
                    ObjectToKillSetByPlayer = true;
            }

            // This flag drives the bored-patrol branch on the next call and the AttackMovePoint
            // reset in UpdateZombieOrMinorFactionTargetList.
            FailedToFindAttackTarget = ObjectToKill == null;

            // Any change, including clearing the target, requests an AI refresh.
            if (ObjectToKill != objectPreValidity)
                IsAIRefreshNeeded = true;

            // If the object to kill is on a different planet, clear it!

            if (ObjectToKill != null && ObjectToKill.CurrentPlanet != CurrentPlanet)
                SetObjectToKill(null, false, "np", true);

            // rotationMargin and the inner margins further down are passed to FireAtObject on
            // every later shot. The outer margin grows by 30 after a direct-fire primary shot.
            int rotationMargin = 0;
            // The shooting blocks below run only when RechargeCheck returns true. tryMultishot
            // starts with the same value and grants one extra secondary shot, unless the primary
            // shot hits while RechargeCount is above zero.
            bool preventShooting = RechargeCheck(), tryMultishot = preventShooting;

            if (ObjectToKill != null)
            {
                if (preventShooting)
                {
                    // The unit turns to face the target only when it is more than 100 units away,
                    // by the approximate distance. A 90-degree offset is added to the computed
                    // angle.
                    if (UnitData.RotatesToTarget && Mat.ApproxDistanceBetweenPointsFast(LocationCenter, ObjectToKill.LocationCenter) > 100)
                    {
                        FInt FrontRotation = Mat.AngleBetweenPointsRadians(LocationCenter, ObjectToKill.LocationCenter);
                        FrontRotation += Mat.DegreesToRadiansF((FInt)90);
                        Rotation = FrontRotation;
                    }

                    // Fire primary shot
                    int PercentHit = 0;
                    // Only direct-fire units actually fire here. For explosion-based units the hit
                    // percent is computed without firing, so the release checks below still have a
                    // value to use.
                    if (UnitData.ExplosionRange == 0 && !UnitData.ExplosionsEqualsDeath)
                    {
                        PercentHit = FireAtObject(ObjectToKill, 0, Mat.Zero);
                        // adjust rotation if needed.
                        rotationMargin += 30;
                    }
                    else
                        PercentHit = ObjectToKill.GetHitPercent(this, true);

                    if (ObjectToKill != null)
                    {
                        // Insta-kill weapons, and any negative hit percent, release the target
                        // after each primary shot.
                        if (UnitData.InstaKillsLowerShips || UnitData.InstaKillsCloakedShips || UnitData.InstaKillsWarheads || PercentHit < 0)
                            SetObjectToKill(null, false, "ic", true);
                    }

                    // skip the other guys when this guy has a hit.
                    if (PercentHit >= 1 && RechargeCount > 0)
                        tryMultishot = false;

                    if (ObjectToKill != null)
                    {
                        // safeRange is the overkill limit. For player targets it moves up to
                        // -MaxHealth when that is higher. Example: AttackPowerOuter 300 and
                        // MaxHealth 200 give -200 > -300, so safeRange becomes -200; with
                        // MaxHealth 1000 it stays -300.
                        int safeRange = -UnitData.AttackPowerOuter;

                        if (ObjectToKill.IsPlayerUnit && -ObjectToKill.UnitData.MaxHealth > safeRange)
                            safeRange = -ObjectToKill.UnitData.MaxHealth;

                        // Not moving and didn't hit, abort attack
                        if (PercentHit <= 0 && (EffectiveMoveSpeed == 0 || (!IsAttackMoving && !IsFreeRoaming
                            && !ShouldChaseObjectToKill
                            && Player != null && Player.Type != PlayerType.AI)))
                        {
                            // A miss releases the target when the unit cannot move. It also
                            // releases it when a non-AI unit is not attack-moving, not roaming and
                            // not set to chase.
                            SetObjectToKill(null, false, "as", true);
                        }
                        else
                        {
                            // The target is also released when a miss comes without chase or
                            // auto-targeting, when the hit percent is negative, when the target is
                            // dead, or when it is predicted to be overkilled. A hit that triggers
                            // none of these adds the target to the list for this call.
                            if ((PercentHit == 0 && !ShouldChaseObjectToKill && !UnitData.AutoTargetsClosest) || PercentHit < 0 || ObjectToKill.Health <= 0)
                            {
                                SetObjectToKill(null, false, "as2", true);
                            }
                            else if ((UnitData.ShotIsSniper ? ObjectToKill.HealthAfterSniperShots : ObjectToKill.HealthAfterNonSniperShots)
                                < safeRange || (UnitData.PrioritizesEngineDamage && ObjectToKill.EngineHealthPercentageAfterShots.RawValue <= UnitData.EngineDamagePercentFloor.RawValue))
                            {
                                SetObjectToKill(null, false, "as2", true);
                            }
                            else if (PercentHit > 0)
                                ObjectsShotSoFarInCycle.Add(ObjectToKill);
                        }

                        // The chase logic runs with the primary hit percent even when the checks
                        // above have just cleared the target.
                        ChaseObjectToKill(PercentHit);
                    }
                }
            }

            // Fire secondary shots (on object to kill) to boost special weapons
            int leftoverSecondaryShots = UnitData.NumberSecondaryShots;

            // The extra shot comes from tryMultishot, which is still true only when the primary
            // shot did not hit with a recharge count.
            if (tryMultishot)
                leftoverSecondaryShots++;

            // Any cloaked unit should not multi-hit
            if (CloakingLevel == CloakingLevel.Full && Player.Type == PlayerType.AI)
                leftoverSecondaryShots = 0;

            // Blades and explosion-based weapons get no secondary shots. Explosion damage is
            // handled in its own block further down.
            if (UnitData.ShotIsBlades || UnitData.ExplosionsEqualsDeath || UnitData.ExplosionRange > 0)
                leftoverSecondaryShots = 0;

            // Concentrated fire on one target happens only without the multishot bonus, and only
            // for a player-set target or a unit that concentrates its secondary shots.
            if (ObjectToKill != null && !tryMultishot && leftoverSecondaryShots > 0)
            {
                if (ObjectToKillSetByPlayer || UnitData.ConcentratesSecondaryShots)
                {
                    // can't do any of this if it is paralyzed or discharged!
                    if (preventShooting)
                    {
                        // The inner margin steps 30, 60 and so on up to 360. At 390 it wraps back
                        // to 30 and the outer margin grows by 30, so each outer step covers 12
                        // shots.
                        int rotationMarginII = 30;

                        while (ObjectToKill != null && leftoverSecondaryShots > 0)
                        {
                            int PercentHit = FireAtObject(ObjectToKill, rotationMargin, (FInt)rotationMarginII);
                            leftoverSecondaryShots--;

                            if (ObjectToKill != null)
                            {
                                int safeRange = -UnitData.AttackPowerOuter;

                                if (ObjectToKill.IsPlayerUnit && -ObjectToKill.UnitData.MaxHealth > safeRange)
                                    safeRange = -ObjectToKill.UnitData.MaxHealth;

                                // Predicted health is recomputed so the overkill test sees the
                                // shot just fired.
                                ObjectToKill.RecalculateHealthAfter();
                                // Any release condition ends the concentrated loop. Shots left
                                // over carry into the spread phase below.
                                if (UnitData.InstaKillsLowerShips || UnitData.InstaKillsCloakedShips || UnitData.InstaKillsWarheads
                                    || PercentHit < 0 || ObjectToKill.Health <= 0 || ObjectToKill.ToBeRemoved ||
                                    ((UnitData.ShotIsSniper ? ObjectToKill.HealthAfterSniperShots : ObjectToKill.HealthAfterNonSniperShots)
                                        < safeRange || (ObjectToKill.CloakingLevel == CloakingLevel.Full
                                    // ignore cloaking if it is this unit's direct target
                                        && (!UnitData.InstaKillsCloakedShips || !ObjectToKill.UnitData.CanBeCloakingInstaKilled)) ||
                                        (UnitData.PrioritizesEngineDamage &&
                                    ObjectToKill.EngineHealthPercentageAfterShots.RawValue <= UnitData.EngineDamagePercentFloor.RawValue)))
                                    SetObjectToKill(null, false, "ss", true);
                            }

                            rotationMarginII += 30;
                            if (rotationMarginII > 360)
                            {
                                rotationMarginII = 30;
                                rotationMargin += 30;
                            }
                        }
                    }
                }
            }

            // The remaining shots are spread over the in-range best targets. shotCounter counts
            // hits only, so misses do not use up the shot budget.
            if (leftoverSecondaryShots > 0 && BestObjectsToKillInRange.Count > 0)
            {
                // can't do any of this if it is paralyzed or discharged!

                if (preventShooting) 
                {
                    // Must rotate at least 30 degrees around to find the first open shot
                    if (rotationMargin == 0)
                        rotationMargin = 30;

                    int shotCounter = 0;
                    int bestObjectCounter = 0;
                    ForegroundObject currentBestTarget = null;
                    int PercentHit;
                    int rotationMarginII = 30;
                    // A second pass over a list is allowed only if a pass had a hit while
                    // RechargeCount was above zero. The flag is cleared at each wrap, so each
                    // extra pass must earn its own hit.
                    bool IHaveARechargeCount = false;

                    while (shotCounter < leftoverSecondaryShots && BestObjectsToKillInRange.Count > 0)
                    {
                        if (bestObjectCounter >= BestObjectsToKillInRange.Count)
                        {
                            // if we have multi-shot, we can loop around maybe
                            if (!IHaveARechargeCount)
                                break;
                            else
                            {
                                IHaveARechargeCount = false;
                                bestObjectCounter = 0;
                            }
                        }

                        currentBestTarget = BestObjectsToKillInRange[bestObjectCounter];
                        // fire at it
                        PercentHit = FireAtObject(currentBestTarget, rotationMargin, (FInt)rotationMarginII);

                        // Hits are recorded for the final phase, which can fire at the same object
                        // again. An object can appear in that list more than once.
                        if (PercentHit > 0)
                        {
                            ObjectsShotSoFarInCycle.Add(currentBestTarget);
                            shotCounter++;
                        }

                        // firing may have emptied the list
                        if (BestObjectsToKillInRange.Count <= 0)
                            break;

                        // The things below test to see if we should pluck the best one out and move it to end of list.
                        int safeRange = -UnitData.AttackPowerOuter;

                        if (currentBestTarget.IsPlayerUnit && -currentBestTarget.UnitData.MaxHealth > safeRange)
                            safeRange = -currentBestTarget.UnitData.MaxHealth;

                        // Predicted health is refreshed before the removal tests so they reflect
                        // this shot.
                        currentBestTarget.RecalculateHealthAfter();

                        // first...if it died, remove it.
                        if (PercentHit <= 0 || currentBestTarget.Health <= 0 || currentBestTarget.ToBeRemoved ||
                            (currentBestTarget.CloakingLevel == CloakingLevel.Full &&
                                // ignore cloaking if it is this unit's direct target
                                (!UnitData.InstaKillsCloakedShips || !currentBestTarget.UnitData.CanBeCloakingInstaKilled)))
                            BestObjectsToKillInRange.RemoveAt(bestObjectCounter);
                        // if it is past the best range for fatal shot, move it to the bottom of the stack.
                        else if ((UnitData.ShotIsSniper ? currentBestTarget.HealthAfterSniperShots : currentBestTarget.HealthAfterNonSniperShots) < safeRange
                            || (UnitData.PrioritizesEngineDamage && currentBestTarget.EngineHealthPercentageAfterShots.RawValue <= UnitData.EngineDamagePercentFloor.RawValue))
                        {
                            // Moving an overkilled target to the end leaves bestObjectCounter
                            // unchanged, so the next element slides into place. Example: [A,B,C]
                            // with A overkilled becomes [B,C,A], and B is fired at next.
                            BestObjectsToKillInRange.RemoveAt(bestObjectCounter);
                            BestObjectsToKillInRange.Add(currentBestTarget);
                        }
                        else
                            bestObjectCounter++;

                        // Aiming margins advance, and a second pass is unlocked, only for hits
                        // while RechargeCount is above zero.
                        if (PercentHit > 0 && RechargeCount > 0)
                        {
                            IHaveARechargeCount = true;

                            rotationMarginII += 30; // change of rotation angle.
                            if (rotationMarginII > 360)
                            {
                                rotationMarginII = 30;
                                rotationMargin += 30; // change of rotation angle.
                            }
                        }

                    }

                    // The final phase cycles over targets already hit this call, including the
                    // primary target. Unlike the previous phase, any hit sets the pass flag
                    // whatever RechargeCount is.
                    bestObjectCounter = 0;
                    while (shotCounter < leftoverSecondaryShots && ObjectsShotSoFarInCycle.Count > 0)
                    {
                        // if we have multi-shot, we can loop around maybe
                        if (bestObjectCounter >= ObjectsShotSoFarInCycle.Count)
                        {
                            if (!IHaveARechargeCount)
                                break;
                            else
                            {
                                IHaveARechargeCount = false;
                                bestObjectCounter = 0;
                            }
                        }

                        currentBestTarget = (ForegroundObject)ObjectsShotSoFarInCycle[bestObjectCounter];
                        // fire at it
                        PercentHit = FireAtObject(currentBestTarget, rotationMargin, (FInt)rotationMarginII);

                        // The count check protects RemoveAt if firing emptied the list.
                        if (ObjectsShotSoFarInCycle.Count > 0)
                        {
                            int safeRange = -UnitData.AttackPowerOuter;

                            if (currentBestTarget.IsPlayerUnit && -currentBestTarget.UnitData.MaxHealth > safeRange)
                                safeRange = -currentBestTarget.UnitData.MaxHealth;

                            // first...if it died, remove it.
                            if (PercentHit <= 0 || currentBestTarget.Health <= 0 || currentBestTarget.ToBeRemoved ||
                                (currentBestTarget.CloakingLevel == CloakingLevel.Full &&
                                    // ignore cloaking if it is this unit's direct target
                                    (!UnitData.InstaKillsCloakedShips || !currentBestTarget.UnitData.CanBeCloakingInstaKilled)))
                                ObjectsShotSoFarInCycle.RemoveAt(bestObjectCounter);
                            // if it is past the best range for fatal shot, move it to the bottom of the stack.
                            else if ((UnitData.ShotIsSniper ? currentBestTarget.HealthAfterSniperShots : currentBestTarget.HealthAfterNonSniperShots) < safeRange
                                || (UnitData.PrioritizesEngineDamage && currentBestTarget.EngineHealthPercentageAfterShots.RawValue <= UnitData.EngineDamagePercentFloor.RawValue))
                            {
                                ObjectsShotSoFarInCycle.RemoveAt(bestObjectCounter);
                                ObjectsShotSoFarInCycle.Add(currentBestTarget);
                            }
                            // or...shoot the others in rotation with what's left.
                            else
                                bestObjectCounter++;
                        }

                        if (PercentHit > 0)
                        {
                            IHaveARechargeCount = true;
                            shotCounter++;

                            rotationMarginII += 30; // change of rotation angle.
                            if (rotationMarginII > 360)
                            {
                                rotationMarginII = 30;
                                rotationMargin += 30; // change of rotation angle.
                            }
                        }
                    } // end while
                
                } // end if not paralyzed
            }


			// Area-of-effect firing is for units with a positive explosion range whose explosion
			// does not equal their own death.
			if (!UnitData.ExplosionsEqualsDeath && UnitData.ExplosionRange > 0)
            {
                // can't do any of this if it is paralyzed or discharged!
                if (preventShooting)
                {
                    // validate time in the area of effect
                    if (UnitData.AreaOfEffectPlanetChargeTime == 0 || CurrentRollup.CurrentAreaOfEffectPlanetDelay == 0)
                    {
                        // Area fire needs a throttle permit for this player. One unit is deducted
                        // only when something was actually hit.
                        if (PerformanceThrottling.GetThrottlePermits(playerNumber, ActionThrottlingCategory.FireExplosion))
                        {
                            // Nearby candidates are skipped when they are fully cloaked or fail
                            // the basic range check. The current target is left out of the loop
                            // and tried separately below, where a null target just returns false.
                            List<ForegroundObject> s = CurrentRollup.GetEnemyAutoUnitsForObject(this, false);

                            if (s.Count > 0)
                            {
                                bool not_empty = false;

                                int x = UnitData.ExplosionRange;
                                foreach (ForegroundObject fo in s)
                                {
                                    if (fo != this.ObjectToKill && fo.CloakingLevel != CloakingLevel.Full && Mat.BasicRangeCheck(fo.LocationCenter, LocationCenter, x))
                                    {
                                        if (TryHitTargetWithAreaDamage(fo, x, false, false, -1))
                                            not_empty = true;
                                    }
                                }

                                if (TryHitTargetWithAreaDamage(ObjectToKill, x, false, false, -1))
                                        not_empty = true;

                                if (not_empty)
                                {
                                    // Each successful explosion costs one throttle unit. For
                                    // player units it also adds the charge time to the planet's
                                    // area-effect delay, which blocks further area fire on the
                                    // planet while that delay is nonzero. The unit then starts
                                    // recharging and shows a central explosion.
                                    PerformanceThrottling.DeductFromThrottle(playerNumber, ActionThrottlingCategory.FireExplosion, 1);

                                    if (CurrentRollup != null && IsPlayerUnit)
                                        CurrentRollup.CurrentAreaOfEffectPlanetDelay += UnitData.AreaOfEffectPlanetChargeTime;

                                    SetRecharge(true);
                                    AddSpecialCentralExplosion(CurrentPlanet, UnitData.ExplosionType);
                                }
                            }
                        }
                    }
                }
            }

            // The retreat check runs on every path except the early return for an empty enemy
            // list.
            CheckRetreatToGuardPost();
        }
        /// <summary>
        /// Compares two candidate targets for this unit's preference. A negative result means s1 is
        /// preferred and a positive result means s2 is preferred. Rules are checked in a fixed
        /// order and the first one that separates the two decides; 0 means no rule did. Several
        /// rules require a margin (500 range, 10 engine health, 50 hit percent, 5 attackers), so
        /// close values fall through to the next rule.
        /// </summary>
        public int CompareTargetsForBestToKill(ForegroundObject s1, ForegroundObject s2)
        {
            if (s1 == s2)
                return 0;

            // Targets still predicted alive after pending shots beat those predicted dead.
            // Example: s1 at 100 and s2 at -20 returns -1.
            if ((UnitData.ShotIsSniper ? s2.HealthAfterSniperShots : s2.HealthAfterNonSniperShots) <= 0)
            {
                if ((UnitData.ShotIsSniper ? s1.HealthAfterSniperShots : s1.HealthAfterNonSniperShots) > 0)
                    return -1;
            }
            if ((UnitData.ShotIsSniper ? s1.HealthAfterSniperShots : s1.HealthAfterNonSniperShots) <= 0)
            {
                if ((UnitData.ShotIsSniper ? s2.HealthAfterSniperShots : s2.HealthAfterNonSniperShots) > 0)
                    return 1;
            }

            // Modules not worth destroying lose to any non-module.
            if (s2.UnitData.ShipType == ShipType.ShipModule && !s2.UnitData.IsModuleWorthDestroying
                && s1.UnitData.ShipType != ShipType.ShipModule)
                return -1;
            if (s1.UnitData.ShipType == ShipType.ShipModule && !s1.UnitData.IsModuleWorthDestroying
                && s2.UnitData.ShipType != ShipType.ShipModule)
                return 1;

            // Blade units prefer the target already attacked by more units. This is the reverse of
            // the TargetedBy rules further down.
            if (UnitData.ShotIsBlades)
            {
                if (s1.TargetedBy > s2.TargetedBy)
                    return -1;
                if (s2.TargetedBy > s1.TargetedBy)
                    return 1;
            }

            // A target without a ProtectingCounterAll comes before one that has it.
            if (s1.ProtectingCounterAll == null && s2.ProtectingCounterAll != null)
                return -1;
            if (s2.ProtectingCounterAll == null && s1.ProtectingCounterAll != null)
                return 1;

            if (UnitData.InstaKillsCloakedShips)
            {
                if (s1.UnitData.CanBeCloakingInstaKilled && !s2.UnitData.CanBeCloakingInstaKilled)
                    return -1;

                if (s2.UnitData.CanBeCloakingInstaKilled && !s1.UnitData.CanBeCloakingInstaKilled)
                    return 1;
            }

            // All units that can be instakilled by you come first
            if (UnitData.InstaKillsLowerShips)
            {
                // Targets this unit can insta-kill, meaning InstaKillShipLevel at or below this
                // unit's ShipLevel, come first. Between two such targets the higher level wins,
                // then the higher combined metal plus crystal cost.
                if (s1.UnitData.InstaKillShipLevel <= UnitData.ShipLevel && s2.UnitData.InstaKillShipLevel > UnitData.ShipLevel)
                    return -1;

                if (s2.UnitData.InstaKillShipLevel <= UnitData.ShipLevel && s1.UnitData.InstaKillShipLevel > UnitData.ShipLevel)
                    return 1;

                // If they can both be instakilled, focus fire on the one with the higher level
                if (s1.UnitData.InstaKillShipLevel <= UnitData.ShipLevel && s2.UnitData.InstaKillShipLevel <= UnitData.ShipLevel)
                {
                    if (s1.UnitData.InstaKillShipLevel > s2.UnitData.InstaKillShipLevel)
                        return -1;

                    if (s2.UnitData.InstaKillShipLevel > s1.UnitData.InstaKillShipLevel)
                        return 1;

                    // same level: focus fire on the one with the highest cost.
                    if (s1.UnitData.MetalCost + s1.UnitData.CrystalCost > s2.UnitData.MetalCost + s2.UnitData.CrystalCost)
                        return -1;

                    if (s2.UnitData.MetalCost + s2.UnitData.CrystalCost > s1.UnitData.MetalCost + s1.UnitData.CrystalCost)
                        return 1;
                }
            }

            // Incapacitate first
            if (UnitData.AttackParalysisTime > 0)
            {
                // Paralysis attackers prefer targets with supply, not immune, and with
                // ParalysisCount under 200.
                if (s1.HasSupply && !s1.UnitData.IsImmuneToParalysisAttacks && s1.ParalysisCount < 200)
                {
                    if (!s2.HasSupply || s2.UnitData.IsImmuneToParalysisAttacks || s2.ParalysisCount >= 200)
                        return -1;
                }

                if (s2.HasSupply && !s2.UnitData.IsImmuneToParalysisAttacks && s2.ParalysisCount < 200)
                {
                    if (!s1.HasSupply || s1.UnitData.IsImmuneToParalysisAttacks || s1.ParalysisCount >= 200)
                        return 1;
                }
            }

            // Unprotected
            if (!UnitData.IsImmuneToForceFields)
            {
                // Force fields matter only when this unit is not immune to them. The target
                // without a strong force field wins.
                if (s1.ProtectingStrongForceField == null && s2.ProtectingStrongForceField != null)
                    return -1;
                if (s2.ProtectingStrongForceField == null && s1.ProtectingStrongForceField != null)
                    return 1;
            }

            // Preferred Target Type
            if (PreferredTargetType != ForegroundObjectType.None)
            {
                if (s1.Type == PreferredTargetType && s2.Type != PreferredTargetType)
                    return -1;
                if (s2.Type == PreferredTargetType && s1.Type != PreferredTargetType)
                    return 1;
            }

            // Preferred Unit Type
            if (PreferredTargetUnitType != null)
            {
                if (s1.UnitData.ShipType == PreferredTargetUnitType.ShipType && s2.UnitData.ShipType != PreferredTargetUnitType.ShipType)
                    return -1;
                if (s2.UnitData.ShipType == PreferredTargetUnitType.ShipType && s1.UnitData.ShipType != PreferredTargetUnitType.ShipType)
                    return 1;
            }

            // Kill a Starship first anyway
            if (UnitData.AlwaysPrefersStarships)
            {
                // With AlwaysPrefersStarships set, a starship beats a non-starship.
                if (s1.UnitData.IsStarship && !s2.UnitData.IsStarship)
                    return -1;
                if (s2.UnitData.IsStarship && !s1.UnitData.IsStarship)
                    return 1;
            }

            // Personal Mirror
            if (s1.UnitData.ReflectsIncomingAttacks || s2.UnitData.ReflectsIncomingAttacks)
            {
                // When this unit is not immune to reflection, the target that reflects attacks is
                // ranked first.
                if (!UnitData.IsImmuneToShotReflection)
                {
                    if (s1.UnitData.ReflectsIncomingAttacks && !s2.UnitData.ReflectsIncomingAttacks)
                        return -1;

                    if (s2.UnitData.ReflectsIncomingAttacks && !s1.UnitData.ReflectsIncomingAttacks)
                        return 1;
                }
            }

            // ---- Engine first ------------
            if (UnitData.PrioritizesEngineDamage)
            {
                // Universal engine: Last choice
                if (s1.UnitData.EngineHealth < INFINITE_ENGINE_HEALTH && s2.UnitData.EngineHealth >= INFINITE_ENGINE_HEALTH)
                    return -1;
                // In engine-priority mode, targets with finite engine health come before infinite
                // ones. Next come targets whose predicted engine percentage is still above the
                // floor, then the lower percentage. Last, the larger WorkingRange wins if it is
                // ahead by more than 500.
                if (s2.UnitData.EngineHealth < INFINITE_ENGINE_HEALTH && s1.UnitData.EngineHealth >= INFINITE_ENGINE_HEALTH)
                    return 1;

                // Engine threshold: First choice
                if (s1.EngineHealthPercentageAfterShots.RawValue > UnitData.EngineDamagePercentFloor.RawValue 
                    && s2.EngineHealthPercentageAfterShots.RawValue <= UnitData.EngineDamagePercentFloor.RawValue)
                    return -1;
                if (s2.EngineHealthPercentageAfterShots.RawValue > UnitData.EngineDamagePercentFloor.RawValue
                    && s1.EngineHealthPercentageAfterShots.RawValue <= UnitData.EngineDamagePercentFloor.RawValue)
                    return 1;

                // Lower Engine First
                if (s1.EngineHealthPercentageAfterShots.RawValue < s2.EngineHealthPercentageAfterShots.RawValue)
                    return -1;
                if (s2.EngineHealthPercentageAfterShots.RawValue < s1.EngineHealthPercentageAfterShots.RawValue)
                    return 1;

                if (s1.WorkingRange - 500 > s2.WorkingRange)
                    return -1;
                if (s2.WorkingRange - 500 > s1.WorkingRange)
                    return 1;
            }

            // ------------ Shooting to finish a nearly dead target  ------------
            if (useAggressiveFocusFiringAlgorithm)
            {
                // Shots-to-kill are compared as raw fixed-point values, and the smaller wins only
                // if it is positive and ahead by more than one full shot. Example: 1.5 against 3
                // gives 1.5 + 1 < 3, so s1 wins; 1.5 against 2.4 falls through.
                if (s1.WorkingShotsToKill.RawValue > 0 && s1.WorkingShotsToKill.RawValue + Mat.One.RawValue < s2.WorkingShotsToKill.RawValue)
                    return -1;
                if (s2.WorkingShotsToKill.RawValue > 0 && s2.WorkingShotsToKill.RawValue + Mat.One.RawValue < s1.WorkingShotsToKill.RawValue)
                    return 1;
            }

            // ------------ Engine Damage ----------------
            if (!UnitData.PrioritizesStructuralDamageOverEngineDamage && UnitData.EngineDamageStrength > 0)
            {
                // Before structural damage is considered, the lower predicted engine health wins
                // by a margin of more than 10.
                if (s1.EngineHealthAfterShots + 10 < s2.EngineHealthAfterShots)
                    return -1;
                if (s2.EngineHealthAfterShots + 10 < s1.EngineHealthAfterShots)
                    return 1;
            }

            // ------------ Weapons Range ------------
            if (IsFreeRoaming && !UnitData.UsesTeleportation)
            {
                // The nested ifs push far-ranging teleporters (WorkingRange above 40000) behind
                // other targets, but only while free roaming for a non-teleporting unit.
                if (!s1.UnitData.UsesTeleportation || s1.WorkingRange <= 40000)
                if (s2.UnitData.UsesTeleportation && s2.WorkingRange > 40000)
                    return -1;
                if (!s2.UnitData.UsesTeleportation || s2.WorkingRange <= 40000)
                if (s1.UnitData.UsesTeleportation && s1.WorkingRange > 40000)
                    return 1;
            }
            if (IsFreeRoaming)
            {
                // Compares each target's WorkingQuadRange against the other's WorkingRange; the
                // first that is smaller wins.
                if (s1.WorkingQuadRange < s2.WorkingRange)
                    return -1;
                if (s2.WorkingQuadRange < s1.WorkingRange)
                    return 1;

                // s1's WorkingDamage is compared against s2's WorkingDamage10X, and the reverse,
                // so a target wins only when its value is greater than the other target's scaled
                // value.
                if (s1.WorkingDamage > s2.WorkingDamage10X)
                    return -1;
                if (s2.WorkingDamage > s1.WorkingDamage10X)
                    return 1;

                // Without aggressive focus fire, the less-targeted object wins if the gap is more
                // than 5.
                if (!useAggressiveFocusFiringAlgorithm)
                {
                    // threshold +5
                    if (s1.TargetedBy + 5 < s2.TargetedBy)
                        return -1;
                    if (s2.TargetedBy + 5 < s1.TargetedBy)
                        return 1;
                }

                // prefer movers
                if (s1.MoveSpeed > 0 && s2.MoveSpeed <= 0)
                    return -1;
                if (s2.MoveSpeed > 0 && s1.MoveSpeed <= 0)
                    return 1;

                // Then a target with more than 500 less WorkingRange wins.
                if (s1.WorkingRange + 500 < s2.WorkingRange)
                    return -1;
                if (s2.WorkingRange + 500 < s1.WorkingRange)
                    return 1;
            }
            else
            {
                // When not roaming, the same damage test comes first. Beam weapons then prefer the
                // larger WorkingRange by more than 500, and all units then prefer the higher hit
                // percent by more than 50.
                if (s1.WorkingDamage > s2.WorkingDamage10X)
                    return -1;
                if (s2.WorkingDamage > s1.WorkingDamage10X)
                    return 1;

                if (UnitData.ShotIsBeamWeapon)
                {
                    if (s1.WorkingRange > s2.WorkingRange + 500)
                        return -1;
                    if (s2.WorkingRange > s1.WorkingRange + 500)
                        return 1;
                }

                // Prefer the most easily hit target.
                if (s1.WorkingHitPercent > s2.WorkingHitPercent + 50)
                    return -1;
                if (s2.WorkingHitPercent > s1.WorkingHitPercent + 50)
                    return 1;
            }

            // Structural-first units still use engine health as a late tie-breaker.
            if (UnitData.PrioritizesStructuralDamageOverEngineDamage && UnitData.EngineDamageStrength > 0)
            {
                if (s1.EngineHealthAfterShots + 10 < s2.EngineHealthAfterShots)
                    return -1;
                if (s2.EngineHealthAfterShots + 10 < s1.EngineHealthAfterShots)
                    return 1;
            }

            if (!useAggressiveFocusFiringAlgorithm)
            {
                if (s1.TargetedBy + 5 < s2.TargetedBy)
                    return -1;
                if (s2.TargetedBy + 5 < s1.TargetedBy)
                    return 1;
            }

            return 0;
        }
        /// <summary>
        /// Applies one dose of area damage to obj and returns true only when damage was dealt.
        /// Damage is credited to the firing unit; for a shot, that is the unit that fired it. A
        /// null obj or a non-player source returns false. A DamageToDo of -1 asks the target to
        /// compute the damage.
        /// </summary>
        private bool TryHitTargetWithAreaDamage(ForegroundObject obj, int maxRange, bool UseBeam, bool BeamStrengthAblatesWithDamage, int DamageToDo)
        {
            if (obj == null)
                return false;

            ForegroundObject baseThing = this;
            if (IsShot)
                baseThing = ShotBy;

            if (!baseThing.IsPlayerUnit)
                return false;

            ForegroundObject target = null;
            // The object that triggered the area damage is consumed once: the field is cleared,
            // and the force-field and range tests are skipped for it.
            if (ObjectThatTriggeredAreaDamage != null && obj == ObjectThatTriggeredAreaDamage)
            {
                target = ObjectThatTriggeredAreaDamage;
                ObjectThatTriggeredAreaDamage = null;

                // Force fields redirect damage to the field object itself unless the source is
                // immune. The validity checks still look at obj, not at the redirected target.
                if (target.Health <= 0 || target.ToBeRemoved || target.UnitData.IsInvincible || target.FadeInAmount < 255 || target.UnitData.IsImmuneToAreaOfEffectDamage)
                    return false;
            }
            else
            {
                // --------------------------------------------------------------------------
                // 1 ---- If the target has a force field, test against the force field
                // -----------------------------------
                if (obj.ProtectingForceField != null && (baseThing == null || !baseThing.UnitData.IsImmuneToForceFields))
                    target = obj.ProtectingForceField;
                else
                    target = obj;

                // --------------------------------------------------------------------------
                // 2 ---- If still not valid, abort
                // -----------------------------------
                if (obj.Health <= 0 || obj.ToBeRemoved || obj.UnitData.IsInvincible || obj.FadeInAmount < 255 || obj.UnitData.IsImmuneToAreaOfEffectDamage)
                    return false;

                // Objects of the Remains ship type never take area damage.
                if (obj.UnitData.ShipType == ShipType.Remains)
                    return false;
                
                // --------------------------------------------------------------------------
                // 3 - test the range and abort if invalid
                // --------------------------------------------------------------------------
                if (UseBeam)
                {
                    // Beams that ablate with damage skip range tests here. Other beams need obj
                    // within range of the source and within its LoneUnitRadius of the line from
                    // the source to this unit's ObjectToKill.
                    if (!BeamStrengthAblatesWithDamage)
                    {
                        if (Mat.ApproxDistanceBetweenPointsFast(baseThing.LocationCenter, obj.LocationCenter) > maxRange)
                            return false;

                        if (!Mat.LineIntersectsCircle(baseThing.LocationCenter, ObjectToKill.LocationCenter, obj.LocationCenter, obj.UnitData.LoneUnitRadius))
                            return false;
                    }
                }
                else
                {
                    // Non-beam area damage measures range from this object's own center, not from
                    // the source unit.
                    if (Mat.ApproxDistanceBetweenPointsFast(LocationCenter, obj.LocationCenter) > maxRange)
                        return false;
                }
            }

            // --------------------------------------------------------------------------
            // 4 - If needed, determine what the Damage should be
            // --------------------------------------------------------------------------
            if (DamageToDo == -1)
                DamageToDo = target.GetAttackPowerAgainstThis(baseThing);

            // --------------------------------------------------------------------------
            // 5 - Do Paralysis and engine damage, if part of the attacker's methodology
            // --------------------------------------------------------------------------
            if (target.IsPlayerUnit && baseThing.UnitData.AttackParalysisTime > 0 && !target.UnitData.IsImmuneToParalysisAttacks)
            {
                // Paralysis accumulates with each hit and is capped at
                // Configuration.MaxParalysisTime.
                target.ParalysisCount += baseThing.UnitData.AttackParalysisTime;
                if (target.ParalysisCount > Configuration.MaxParalysisTime)
                    target.ParalysisCount = Configuration.MaxParalysisTime;
            }

            // Engine damage applies only to player units whose engine health is below the infinite
            // value.
            if (target.IsPlayerUnit && baseThing.UnitData.EngineDamageStrength > 0 && target.UnitData.EngineHealth < INFINITE_ENGINE_HEALTH)
            {
                target.EngineDamage += baseThing.UnitData.EngineDamageStrength;
            }

            // --------------------------------------------------------------------------
            // 6 - Kill the target, and update the read-outs.
            // --------------------------------------------------------------------------
            int LastHealth = target.Health;
            // Previous health is passed along so KillTargetFromShotHit can account for the change
            // caused by this hit.
            target.Health -= DamageToDo;
            KillTargetFromShotHit(baseThing, LastHealth, target, false);
            return true;
        }
    }
}
