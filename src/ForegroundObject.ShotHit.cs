/*
 * Resolves what happens when a shot object reaches its target. Beam shots sweep damage along one
 * or more lines, grenade shots deal area damage around the impact, and other shots damage one
 * target or the force field protecting it, then apply reclamation, paralysis, reflection and
 * engine damage. DoShotHit runs on the shot itself: ShotBy is the firing unit, ObjectToKill the
 * target, and the shot's Type, ShotDamage and blocking fields choose the path. Health lost to a
 * shot flows into KillTargetFromShotHit, which scores kills, runs DyingActions for spawn, resource
 * and drop effects, and removes dead objects. Recharge timing, cursor hover tests and a render
 * overload follow.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SlimDX;

namespace AIWar
{
    public partial class ForegroundObject
    {
        #region DoShotHit

        /// <summary>
        /// Runs on the shot object at impact. The stages run in a fixed order: retaliation
        /// retargeting first, then the beam branch (which always returns), then the grenade branch
        /// (which returns when its area blast fires), and finally the single-target path. Work the
        /// target must not do after it is gone stays behind the early checks.
        /// </summary>
        public void DoShotHit()
        {
            // The shot has no effect if the target has vanished, is already queued for removal, or
            // has moved to another planet. No damage is dealt and no retaliation is triggered.
            if (ObjectToKill == null || ObjectToKill.ToBeRemoved || ObjectToKill.CurrentPlanet != this.CurrentPlanet)
            {
                return;
            }
            
            // A shot that hits another shot destroys it outright and deals no damage. The
            // intercepted shot's own target is cleared before it is exploded and removed, so it
            // leaves no pending hit behind.
            if (ObjectToKill.IsShot)
            {
                ObjectToKill.ObjectToKill = null;
                ObjectToKill.Explode();
                ObjectToKill.SetToBeRemoved(true, false);
                return;
            }

            // Retaliation: an idle target that can attack may turn on the shooter. This only
            // happens when every listed condition holds. The target must not be an AI unit that
            // always picks the strongest enemy, and must not be carrying out an explicit attack
            // order. It must be attack-moving or AI-owned, able to move, and not blade-armed. It
            // must not be on a player-set destination. The shooter must not be an Astro_Train or a
            // sniper, and the shot must not have been stopped by a force field.
            if (ObjectToKill.ObjectToKill == null && ObjectToKill.UnitData.AttackPower > 0)
            {
                if ((ObjectToKill.Player.Type != PlayerType.AI || !ObjectToKill.UnitData.AIAlwaysStrikeStrongestAgainst)
                    && (ObjectToKill.CurrentCommands == null || ObjectToKill.CurrentCommands.Count == 0 || ObjectToKill.CurrentCommands[0].Type != UnitCommandType.Attack) 
                    && (ObjectToKill.IsAttackMoving || ObjectToKill.Player.Type == PlayerType.AI)
                    && ObjectToKill.EffectiveMoveSpeed > 0  
                    && ShotBy != null 
                    && !ObjectToKill.UnitData.ShotIsBlades
                    && !ObjectToKill.IsDestinationSetByPlayer 
                    && ShotBy.UnitData.ShipType != ShipType.Astro_Train 
                    && !ShotBy.UnitData.ShotIsSniper
                    && ShotBlockedForceField == null
                    && ShotBlockedRadius <= 0)
                {
                    // A human-owned target is retargeted only when it has no destination point.
                    // AI-owned targets are retargeted either way. The arguments are passed as they
                    // stand.
                    if(Mat.IsPointEmpty(ObjectToKill.DestinationPoint) || ObjectToKill.Player.Type == PlayerType.AI)
                    {
                        ObjectToKill.SetObjectToKill(ShotBy, true, "rtbs", true);
                    }
                }
            }
            
            // Beam path. It ends with a return whatever happens inside, so beam hits never reach
            // the blocking, insta-kill, reclamation, paralysis, reflection or engine-damage steps
            // further down.
            if (Type == ForegroundObjectType.ShotBeamWeapon)
            {
                // The beam needs the firer with its data, rollup and player, and a target with
                // data. If any is missing, nothing is damaged, but the method still returns here.
                if (ShotBy != null && ShotBy.UnitData != null && ObjectToKill != null && ObjectToKill.UnitData != null && ShotBy.CurrentRollup != null && ShotBy.Player != null)
                {
                    // Both beam modes draw their victims only from this list: the enemy units that
                    // the firer's player's unit list on this planet reports for the firer.
                    List<ForegroundObject> objectsToConsiderDamaging = CurrentPlanet.Units[ShotBy.PlayerNumber].GetEnemyAutoUnitsForObject(ShotBy, false);

                    // This single value serves as the beam length, as the in-range cutoff for
                    // victims, and as the range handed to the area-damage call.
                    int shotAttackRange = ShotBy.UnitData.AttackRangeOuterAndRadius;
                    // Consuming mode. The beam has a pool of power that each object it damages
                    // uses up, nearest first. Where the pool runs out, the beam is cut short at
                    // the last object hit.
                    if (ShotBy.UnitData.BeamWeaponStrengthConsumedByDoingDamage)
                    {
                        // The main endpoint lies on the line from the firer through the target. It
                        // is placed using the current firer-to-target distance and the full attack
                        // range, so the beam reaches out to maximum range rather than stopping at
                        // the target.
                        ShotBy.BeamWeaponPoint = Mat.GetPointOnLine(ShotBy.LocationCenter, ObjectToKill.LocationCenter, 
                            Mat.ApproxDistanceBetweenPointsFast(ShotBy.LocationCenter, ObjectToKill.LocationCenter), 
                            shotAttackRange);
                        
                        // The list is kept on the firer and reused between hits. Clearing it drops
                        // the extra beam points from the previous hit, so an old wide beam cannot
                        // linger.
                        if (ShotBy.ExtraBeamWeaponPoints == null)
                        {
                            ShotBy.ExtraBeamWeaponPoints = new List<Point>();
                        }
                        else
                        {
                            ShotBy.ExtraBeamWeaponPoints.Clear();
                        }
                        
                        // A beam wider than one line gets width minus one extra lines. For
                        // example, width 3 gives 2 extra points, spaced 40 apart across the main
                        // endpoint. The loop then pushes each extra point out to full attack range
                        // along its own direction from the firer.
                        if (ShotBy.UnitData.BeamWeaponWidthInBeams > 1)
                        { 
                            Mat.GetPointsOnPerpendicularLine(
                                ShotBy.LocationCenter,
                                 ShotBy.BeamWeaponPoint, 40,
                                ShotBy.UnitData.BeamWeaponWidthInBeams - 1, ShotBy.ExtraBeamWeaponPoints);

                            for (int i = 0; i < ShotBy.ExtraBeamWeaponPoints.Count; i++)
                            {
                                ShotBy.ExtraBeamWeaponPoints[i] = Mat.GetPointOnLine(ShotBy.LocationCenter, ShotBy.ExtraBeamWeaponPoints[i], Mat.ApproxDistanceBetweenPointsFast(ShotBy.LocationCenter, ShotBy.ExtraBeamWeaponPoints[i]), shotAttackRange);
                            }
                        }

                        // Index -1 stands for the main beam and 0 upward for the extra beams. Each
                        // beam is resolved on its own, with a fresh power pool and a fresh
                        // force-field list. An object crossed by two beams can therefore be
                        // damaged by both.
                        for (int j = -1; j < ShotBy.ExtraBeamWeaponPoints.Count; j++)
                        {
                            Point beamPoint;
                            if (j == -1)
                            {
                                beamPoint = ShotBy.BeamWeaponPoint;   
                            }
                            else
                            {
                                beamPoint = ShotBy.ExtraBeamWeaponPoints[j];
                            }
                            
                            // This field buffer is reused across hits and grown to twice the
                            // candidate count when too small. Each candidate adds at most one
                            // entry (itself or its protector), so the count of used entries never
                            // exceeds the candidate count.
                            if (objectsInTheLineOfFire == null || objectsInTheLineOfFire.Length < objectsToConsiderDamaging.Count)
                            {
                                objectsInTheLineOfFire = new ForegroundObject[objectsToConsiderDamaging.Count * 2];
                            }

                            // Only the first countObjectsInLine entries are valid. Anything left
                            // over from earlier hits beyond that point is ignored.
                            int countObjectsInLine = 0;

                            // Tracks the force fields already entered for this beam. A single
                            // field covering several units in the line is then charged only once.
                            if (forcefieldsInvolvedInBeam == null)
                            {
                                forcefieldsInvolvedInBeam = new List<ForegroundObject>();
                            }
                            else
                            {
                                forcefieldsInvolvedInBeam.Clear();
                            }

                            // For each live candidate, WorkingRange is stored on the object
                            // itself: the distance from the firer, reduced by the candidate's own
                            // active field radius. This lets a field be struck at its edge. The
                            // stored value later drives both the sort and the shortening of the
                            // beam.
                            foreach (ForegroundObject thisObject in objectsToConsiderDamaging)
                            {
                                if (thisObject.Health > 0 && !thisObject.ToBeRemoved)
                                {
                                    thisObject.WorkingRange = Mat.ApproxDistanceBetweenPointsFast(ShotBy.LocationCenter, thisObject.LocationCenter);
                                    if (thisObject.CurrentForceFieldRadius > 0 && thisObject.IsForceFieldOn)
                                    {
                                        thisObject.WorkingRange -= thisObject.CurrentForceFieldRadius;
                                    }

                                    if (thisObject.WorkingRange <= shotAttackRange)
                                    {
                                        // The beam segment is tested against the unit's radius,
                                        // enlarged by its field radius while that field is on. A
                                        // unit beside the line can therefore still be hit through
                                        // its field.
                                        if (Mat.PotentiallySlowLineIntersectsCircle(ShotBy.LocationCenter, beamPoint, thisObject.LocationCenter, thisObject.UnitData.LoneUnitRadius + (thisObject.IsForceFieldOn ? thisObject.CurrentForceFieldRadius : 0)))
                                        {
                                            // A unit under an active protecting field is not added
                                            // itself; its field takes its place. Any further units
                                            // under the same field are skipped because the field
                                            // is already listed.
                                            if (thisObject.ProtectingForceField != null && thisObject.ProtectingForceField.IsForceFieldOn)
                                            {
                                                if (!forcefieldsInvolvedInBeam.Contains(thisObject.ProtectingForceField))
                                                {
                                                    forcefieldsInvolvedInBeam.Add(thisObject.ProtectingForceField);
                                                    objectsInTheLineOfFire[countObjectsInLine] = thisObject.ProtectingForceField;
                                                    countObjectsInLine++;
                                                }
                                            }
                                            else
                                            {
                                                // A unit projecting its own field, with no protector
                                                // above it, is listed once. The continue covers the
                                                // case where the unit was already entered earlier as
                                                // some other unit's protector, which would otherwise
                                                // list it twice.
                                                if (thisObject.CurrentForceFieldRadius > 0 && thisObject.IsForceFieldOn)
                                                {
                                                    if (!forcefieldsInvolvedInBeam.Contains(thisObject))
                                                    {
                                                        forcefieldsInvolvedInBeam.Add(thisObject);
                                                    }
                                                    else
                                                    {
                                                        continue;  
                                                    }
                                                }

                                                objectsInTheLineOfFire[countObjectsInLine] = thisObject;
                                                countObjectsInLine++;
                                            }
                                        }
                                    }
                                }
                            }

                            // The sorted buffer is grown in the same way. Every used slot is
                            // rewritten below before it is read.
                            if (objectsInTheLineOfFireSortedByRange == null || objectsInTheLineOfFireSortedByRange.Length < countObjectsInLine)
                            {
                                objectsInTheLineOfFireSortedByRange = new ForegroundObject[countObjectsInLine * 2];
                            }

                            // Sort the objects by range.  A bit slowish but necessary.  Would be way to slow if 
                            // iteration through a large number of things though.
                            for (int i = 0; i < countObjectsInLine; i++)
                            {
                                ForegroundObject thisObjectInLine = objectsInTheLineOfFire[i];
                                int thisRange = thisObjectInLine.WorkingRange;
                                
                                // Rank sort: an object's slot equals the number of objects
                                // strictly nearer, plus the equal-range objects that come before
                                // it in the list. Ties therefore keep their list order and each
                                // slot is filled exactly once. Example: ranges [500, 300, 500]
                                // give slots 1, 0 and 2, producing the order 300, then the first
                                // 500, then the second 500.
                                bool firstWithThisRange = false;
                                int singleObjectDisplacement = 0;
                                // The tie flag is set once the scan reaches the object itself.
                                // Equal-range objects seen before that point push it back one
                                // slot, and those after it do not.
                                for (int k = 0; k < countObjectsInLine; k++)
                                {
                                    ForegroundObject objectToCompareAgainst = objectsInTheLineOfFire[k];
                                    if (objectToCompareAgainst.WorkingRange < thisRange)
                                    {
                                        singleObjectDisplacement++;
                                    }
                                    else if (objectToCompareAgainst.WorkingRange == thisRange)
                                    {
                                        if (k == i)
                                        {
                                            firstWithThisRange = true;
                                        }
                                        else if(!firstWithThisRange)
                                        {
                                            singleObjectDisplacement++;
                                        }
                                    }
                                }

                                objectsInTheLineOfFireSortedByRange[singleObjectDisplacement] = thisObjectInLine;
                            }

                            // The power pool starts at the firer's AttackPower, scaled by
                            // LastAttackModifier when that is positive. For example, power 1000
                            // with modifier 1.5 gives a pool of 1500.
                            int attackWithNoRangePowerReductionLeft = ShotBy.UnitData.AttackPower;
                            if (ShotBy.LastAttackModifier > 0)
                            {
                                attackWithNoRangePowerReductionLeft = (ShotBy.UnitData.AttackPower * ShotBy.LastAttackModifier).IntValue;
                            }

                            ForegroundObject lastHit = null;
                            // Walks the sorted victims from nearest to farthest. Each damaged
                            // victim uses up part of the pool, and the walk stops once nothing is
                            // left.
                            for (int i = 0; i < countObjectsInLine; i++)
                            {
                                ForegroundObject thisObjectInLine = objectsInTheLineOfFireSortedByRange[i];

                                if (attackWithNoRangePowerReductionLeft <= 0)
                                {
                                    break; // Should never be negative, but...whatever
                                }
                                else
                                {
                                    int preHealth;
                                    int attackAmount = attackWithNoRangePowerReductionLeft;
                                    FInt rangeMultiplier;
                                    // For a player unit, the damage sent is the remaining pool
                                    // times the unit's attack bonus against the firer.
                                    // rangeMultiplier converts health lost back into pool units:
                                    // pool divided by damage, plus the constant FInt.FromParts(0,
                                    // 10). Example: pool 1000 with bonus 2 sends 2000 damage, and
                                    // the multiplier is 0.5 plus that constant.
                                    if (thisObjectInLine.IsPlayerUnit)
                                    {
                                        FInt damageReductionWithNoRange = thisObjectInLine.UnitData.GetAttackBonusAgainstThis(ShotBy.UnitData) * (FInt)attackAmount;
                                        preHealth = damageReductionWithNoRange.ToInt();
                                        rangeMultiplier = ((FInt)attackWithNoRangePowerReductionLeft / (FInt)preHealth) + FInt.FromParts(0, 10);
                                    }
                                    else
                                    {
                                        // Non-player objects take the pool as damage unchanged and
                                        // use it up one for one.
                                        preHealth = attackAmount;
                                        rangeMultiplier = Mat.One;
                                    }

                                    // The pool is charged only for health actually lost, measured
                                    // as health before the hit minus health after. This is not the
                                    // damage that was sent.
                                    int displayFirstHealth = thisObjectInLine.Health;

                                    TryHitTargetWithAreaDamage(thisObjectInLine, shotAttackRange, true, true, preHealth);
                                    
                                    int displayLastHealth = thisObjectInLine.Health;
                                    int healthDifference = displayFirstHealth - displayLastHealth;

                                    // Overkill is not charged. For example, a victim with 300
                                    // health that takes 1000 damage drops to -700, but only 300 is
                                    // counted against the pool.
                                    if (healthDifference > displayFirstHealth)
                                    {
                                        healthDifference = displayFirstHealth;
                                    }

                                    // Example: 300 health lost with a multiplier of 0.6 uses up
                                    // 180 of the pool.
                                    int reductionToApplyAfterDist = ((FInt)healthDifference * rangeMultiplier).ToInt();

                                    attackWithNoRangePowerReductionLeft -= reductionToApplyAfterDist;
                                    lastHit = thisObjectInLine;
                                }
                            }

                            // When the pool is spent, the beam is cut back to the WorkingRange of
                            // the last victim. The main beam is recomputed along the line to the
                            // target, and each extra beam along its own line. The beam then ends
                            // visually where the damage stopped.
                            if (attackWithNoRangePowerReductionLeft <= 0)
                            {
                                if (j == -1)
                                {
                                    ShotBy.BeamWeaponPoint = Mat.GetPointOnLine(ShotBy.LocationCenter, ObjectToKill.LocationCenter, 
                                        Mat.ApproxDistanceBetweenPointsFast(ShotBy.LocationCenter, ObjectToKill.LocationCenter), 
                                        lastHit.WorkingRange);    
                                }
                                else
                                {
                                    ShotBy.ExtraBeamWeaponPoints[j] = Mat.GetPointOnLine(ShotBy.LocationCenter,
                                        ShotBy.ExtraBeamWeaponPoints[j],
                                        Mat.ApproxDistanceBetweenPointsFast(ShotBy.LocationCenter, ShotBy.ExtraBeamWeaponPoints[j]), 
                                        lastHit.WorkingRange);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Non-consuming mode: every candidate takes the full ShotDamage through
                        // the area-damage call, with the line flag set. The target is left out of
                        // the loop and hit once afterwards, so it is never struck twice. The beam
                        // is drawn to the target's centre.
                        foreach (ForegroundObject thisObject in objectsToConsiderDamaging)
                        {
                            if (thisObject != ObjectToKill) 
                            {
                                TryHitTargetWithAreaDamage(thisObject, shotAttackRange, true, false, ShotDamage);
                            }
                        }

                        TryHitTargetWithAreaDamage(ObjectToKill, shotAttackRange, true, false, ShotDamage);
                        ShotBy.BeamWeaponPoint = ObjectToKill.LocationCenter;
                    }

                    // Starts the firer's beam display counter. The same value is used in both beam
                    // modes.
                    ShotBy.BeamWeaponCount = Configuration.CyclesPerSecondQuarter;
                }

                return;
            }

            int range = 0;
            ForegroundObjectType exposionType = ForegroundObjectType.None;
            switch (Type)
            {
                case ForegroundObjectType.ShotGrenade:
                    range = 200;
                    exposionType = ForegroundObjectType.ExplosionGrenade;
                    break;
                case ForegroundObjectType.ShotGrenadeII:
                    range = 300;
                    exposionType = ForegroundObjectType.ExplosionGrenade;
                    break;
                case ForegroundObjectType.ShotGrenadeIII:
                    range = 400;
                    exposionType = ForegroundObjectType.ExplosionGrenade;
                    break;
                case ForegroundObjectType.ShotGrenadeIV:
                    range = 500;
                    exposionType = ForegroundObjectType.ExplosionGrenade;
                    break;
                case ForegroundObjectType.ShotGrenadeV:
                    range = 600;
                    exposionType = ForegroundObjectType.ExplosionGrenade;
                    break;
            }

            if (range > 0 && ShotBy.Player != null)
            {
                // The area blast fires unless this shot is a player unit with a nonzero planet
                // charge time whose rollup still has delay pending. In that case the shot falls
                // through and resolves as an ordinary single-target hit below.
                if (!IsPlayerUnit || CurrentRollup == null || UnitData.AreaOfEffectPlanetChargeTime == 0 || CurrentRollup.CurrentAreaOfEffectPlanetDelay == 0)
                {
                    if (CurrentPlanet == null)
                    {
                        return;
                    }

                    // Every enemy candidate other than the target is tried against the blast
                    // radius first, and the target last. No object is tried twice.
                    List<ForegroundObject> objectsToConsiderDamaging = CurrentPlanet.Units[ShotBy.PlayerNumber].GetEnemyAutoUnitsForObject(ShotBy, false);

                    bool hitSomething = false;

                    foreach (ForegroundObject thisObject in objectsToConsiderDamaging)
                    {
                        if (thisObject != ObjectToKill)
                        {
                            if (TryHitTargetWithAreaDamage(thisObject, range, false, false, ShotDamage))
                            {
                                hitSomething = true;
                            }
                        }
                    }

                    if (TryHitTargetWithAreaDamage(ObjectToKill, range, false, false, ShotDamage))
                    {
                        hitSomething = true;
                    }

                    // The rollup's planet delay grows by the charge time only when the blast
                    // actually damaged something. This is the delay that the check above uses to
                    // turn the next grenade into a plain hit.
                    if (hitSomething && CurrentRollup != null && IsPlayerUnit)
                    {
                        CurrentRollup.CurrentAreaOfEffectPlanetDelay += UnitData.AreaOfEffectPlanetChargeTime;
                    }

                    // The explosion sound plays only when the viewer is looking at this planet.
                    // The visual explosion below is added either way.
                    if (CurrentPlanet == GameForm.Instance.CurrentPlanet)
                    {
                        GameForm.Instance.PlaySound("ShipExplode", SoundType.Explosion);
                    }

                    // The area branch ends here, so grenades never reach the reflection, paralysis
                    // or health-damage steps.
                    AddSpecialCentralExplosionShot(CurrentPlanet, exposionType, range);

                    return;
                }
            }
            
            // A blocked shot counts as hitting a shield. So does a shot at a fully cloaked target,
            // unless a player-unit firer with InstaKillsCloakedShips hits a player-unit target
            // with CanBeCloakingInstaKilled. Setting hitForceField only skips the health damage at
            // the end; the insta-kill, reclamation, paralysis and reflection steps still run.
            bool hitForceField = false;
            if (IsShotBlocked || (ObjectToKill.CloakingLevel == CloakingLevel.Full 
                && (ShotBy == null 
                    || !ShotBy.IsPlayerUnit 
                    || !ShotBy.UnitData.InstaKillsCloakedShips 
                    || !ObjectToKill.IsPlayerUnit
                    || !ObjectToKill.UnitData.CanBeCloakingInstaKilled)))
            {
                ObjectToKill.ShieldBlock(ShotFrom);
                hitForceField = true;
            }
            
            if (this.Player != null)
            {
                switch (this.Player.Type)
                {
                    case PlayerType.AI:
                        WaitPoint = new Point(0, 0);
                        break;
                }
            }
            
            // Damage goes to the target's protecting force field unless the firer is a player unit
            // immune to force fields. When it does, needMoveToPoint is false, and that flag is
            // passed on as the show-impact argument, so the field takes no impact display.
            ForegroundObject objectDamaged = ObjectToKill;
            ForegroundObject forceFieldInTheWay = ShotBy != null && ShotBy.IsPlayerUnit && ShotBy.UnitData.IsImmuneToForceFields ? null : objectDamaged.ProtectingForceField;
            bool needMoveToPoint = true;
            if (forceFieldInTheWay != null)
            {
                objectDamaged = forceFieldInTheWay;
                needMoveToPoint = false;
            }
            
            // Insta-kill applies only when no force field was substituted. Health is set to zero
            // directly, which means the later kill handling sees a prior health of zero: it grants
            // no score and runs no DyingActions, though it still explodes and removes the object.
            if (IsInstaKilling && ObjectToKill == objectDamaged)
            {
                objectDamaged.IsInstaKilling = true;
                objectDamaged.Health = 0;
                objectDamaged.SetToBeRemoved(true, false);
                // Records when, and by which shooter type, a local player's unit was insta-killed.
                // The record is skipped for minor-faction shots and shots with no shooter.
                if (objectDamaged.PlayerNumber == GameForm.Instance.LocalPlayerNumber 
                    && ShotBy != null
                    && ActionStatus != ActionStatus.MinorFaction)
                {
                    CurrentPlanet.LocalPlayerLastInstaKilled = GameForm.Instance.GameSecond;
                    CurrentPlanet.LocalPlayerLastInstaKilledByType = ShotBy.Type;
                }
            }

            if (ShotBy != null && ShotBy.UnitData != null 
                && objectDamaged != null && objectDamaged.UnitData != null)
            {
                // Reclamation adds up the damage each player has dealt, indexed by player number,
                // in an array of 10 slots. When the unit dies, the killer's total becomes a
                // ReclaimUnits command in KillTargetFromShotHit.
                if (ShotBy.UnitData.IsReclamator && !objectDamaged.UnitData.IsImmuneToReclamation)
                {
                    if (objectDamaged.PlayerReclamationAmounts == null)
                    {
                        objectDamaged.PlayerReclamationAmounts = new int[10];
                    }
                    objectDamaged.PlayerReclamationAmounts[ShotBy.PlayerNumber] += ShotDamage;
                }
                // Paralysis from repeated hits stacks by adding the attack's time, capped at the
                // configured maximum.
                if (ShotBy.UnitData.AttackParalysisTime > 0 && !objectDamaged.UnitData.IsImmuneToParalysisAttacks)
                {
                    objectDamaged.ParalysisCount += ShotBy.UnitData.AttackParalysisTime;
                    if(objectDamaged.ParalysisCount > Configuration.MaxParalysisTime)
                    {
                        // Cap stacked paralysis so things don't get too crazy.
                        objectDamaged.ParalysisCount = Configuration.MaxParalysisTime;
                    }
                }
                // Reflection fires back only at a live firer on the same planet, and only inside
                // the reflector's attack range. Blade, missile and reflection-immune attacks are
                // never reflected.
                if (objectDamaged.UnitData.ReflectsIncomingAttacks 
                    && ShotBy.Health > 0 && !ShotBy.ToBeRemoved 
                    && ShotBy.CurrentPlanet == objectDamaged.CurrentPlanet 
                    && !ShotBy.UnitData.ShotIsBlades
                    && !ShotBy.UnitData.ShotIsMissile
                    && !ShotBy.UnitData.IsImmuneToShotReflection
                    && Mat.ApproxDistanceBetweenPointsFast(ShotBy.LocationCenter, objectDamaged.LocationCenter) < objectDamaged.UnitData.AttackRange)
                {
                    // The reflected amount is the shot's damage. When that is zero or less, the
                    // reflector's own attack power against the firer is used instead.
                    int reflectionDamageAmount = ShotDamage;
                    if(reflectionDamageAmount <= 0)
                    {
                        reflectionDamageAmount = objectDamaged.UnitData.GetAttackPowerAgainstThis(ShotBy);
                    }

                    // A reflector under a strong force field returns a quarter of the amount,
                    // unless that field is a player unit's ship-based field. For example, 200
                    // becomes 50 under integer division.
                    if (reflectionDamageAmount > 0 && objectDamaged.ProtectingStrongForceField != null)
                    {
                        if(!objectDamaged.ProtectingStrongForceField.IsPlayerUnit || !objectDamaged.ProtectingStrongForceField.UnitData.IsShipBasedForceField)
                        {
                            reflectionDamageAmount /= 4;
                        }
                    }

                    // During unit chart export, reflection is applied to the firer's health at
                    // once, with no projectile. Otherwise a new shot of this same type travels
                    // from the reflector back to the firer, with the reflector recorded as its
                    // shooter.
                    if (GameForm.Instance.IsExportingUnitRelativeChart)
                    {
                        ShotBy.Health -= reflectionDamageAmount;
                        if(ShotBy.Health <= 0)
                        {
                            ShotBy.SetToBeRemoved(true, true);    
                        }
                    }
                    else
                    {
                        ForegroundObject newShot = DatabaseContent.GetNewReusableObject(objectDamaged.LocationCenter.X, 
                            objectDamaged.LocationCenter.Y, 
                            objectDamaged.CurrentPlanet, 
                            this.Type);
                        newShot.SetDestination(ShotBy.LocationCenter, false, false);
                        newShot.SetShotObjectToKill(ShotBy, false, reflectionDamageAmount, 0, null);
                        newShot.ShotFrom = newShot.LocationCenter;
                        newShot.ShotBy = objectDamaged;
                        // The reflected shot reaches as far as the reflector's attack range plus
                        // its radius.
                        newShot.ShotAttackRange = objectDamaged.UnitData.AttackRange + objectDamaged.UnitData.LoneUnitRadius;

                        if (objectDamaged.CurrentPlanet == GameForm.Instance.CurrentPlanet)
                        {
                            string soundStr = newShot.GetShotSound();
                            // Reflection fire from a unit not on the local player's team uses the
                            // sound name with the Enemy suffix.
                            if (!Player.AreSameTeam(GameForm.Instance.LocalPlayerNumber, objectDamaged.PlayerNumber))
                            {
                                GameForm.Instance.PlaySound(soundStr + "Enemy", SoundType.Weapon);
                            }
                            else
                            {
                                GameForm.Instance.PlaySound(soundStr, SoundType.Weapon);
                            }
                        }
                    }

                    // Marks the reflector as having just fired, even though the reflected shot
                    // came from incoming fire.
                    objectDamaged.LastShotFiredGameSecond = GameForm.Instance.GameSecond;
                }
            }

            if (!hitForceField)
            {
                // Health before the hit is kept so that KillTargetFromShotHit can tell whether
                // this shot was the one that killed.
                int PriorHealth = objectDamaged.Health;
                objectDamaged.Health -= ShotDamage;

                if (ShotDamage > 0)
                {
                    // Engine damage applies only when the shot dealt positive damage. With no
                    // percent floor, or against a non-player unit, the shot's ShotEngineDamage is
                    // added in full.
                    if (ShotBy.UnitData.EngineDamageStrength > 0)
                    {
                        if(ShotBy.UnitData.EngineDamagePercentFloor == Mat.Zero || !objectDamaged.IsPlayerUnit)
                        {
                            objectDamaged.EngineDamage += ShotEngineDamage;
                        }
                        else
                        {
                            // With a floor, the headroom is the remaining engine health fraction
                            // minus the floor, scaled by EngineHealth. Example: EngineHealth 1000,
                            // 50 percent remaining and a 20 percent floor give a headroom of 300,
                            // so strength 500 adds only 300.
                            FInt damageFloorInverted = objectDamaged.EngineHealthRemaining - ShotBy.UnitData.EngineDamagePercentFloor;
                            FInt postWeaponSustainedHealth = (FInt)objectDamaged.UnitData.EngineHealth * damageFloorInverted;
                            int preDamageSustainedHealth = postWeaponSustainedHealth.ToInt();
                            // A nonzero headroom that rounds down to zero still allows 1 point.
                            // When the headroom is zero or negative, nothing is added.
                            if(preDamageSustainedHealth == 0 && damageFloorInverted != Mat.Zero)
                            {
                                preDamageSustainedHealth = 1;
                            }

                            int damageToApply = ShotBy.UnitData.EngineDamageStrength < preDamageSustainedHealth 
                                ? ShotBy.UnitData.EngineDamageStrength : preDamageSustainedHealth;

                            if(damageFloorInverted > Mat.Zero)
                            {
                                objectDamaged.EngineDamage += damageToApply;
                            }
                        }
                    }

                    // Alerts for hits on the local player's command stations. Both alert kinds
                    // share the same last-sound field.
                    if (objectDamaged.PlayerNumber == GameForm.Instance.LocalPlayerNumber)
                    {
                        if (objectDamaged.CurrentPlanet != null && objectDamaged.UnitData.ShipType == ShipType.Command_Station)
                        {
                            switch (objectDamaged.Type)
                            {
                                case ForegroundObjectType.OrbitalCommandStationHome:
                                case ForegroundObjectType.OrbitalCommandStationHomeCore:
                                case ForegroundObjectType.OrbitalCommandStationHomeCoreII:
                                case ForegroundObjectType.OrbitalCommandStationHomeCoreIII:

                                    // Home stations play HomeHit only when the last alert was more
                                    // than two game seconds ago. For example, an alert at second
                                    // 10 allows the next one at second 13. They also stamp the
                                    // game-wide home-hit time.
                                    if (objectDamaged.LastHomeHitSoundGameSecond < GameForm.Instance.GameSecond - 2)
                                    {
                                        objectDamaged.LastHomeHitSoundGameSecond = GameForm.Instance.GameSecond;
                                        GameForm.Instance.PlaySound("HomeHit", SoundType.Alerts);
                                    }
                                    GameForm.Instance.LastLocalPlayerHomeHit = GameForm.Instance.GameSecond;
                                    objectDamaged.CurrentPlanet.LastLocalPlayerCommandHit = GameForm.Instance.GameSecond;
                                    break;
                                default:
                                    // Other command stations play CommandHit with a one-second
                                    // threshold. An alert at second 10 allows the next one at
                                    // second 12.
                                    if (objectDamaged.LastHomeHitSoundGameSecond < GameForm.Instance.GameSecond - 1)
                                    {
                                        objectDamaged.LastHomeHitSoundGameSecond = GameForm.Instance.GameSecond;
                                        GameForm.Instance.PlaySound("CommandHit", SoundType.Alerts);
                                    }
                                    objectDamaged.CurrentPlanet.LastLocalPlayerCommandHit = GameForm.Instance.GameSecond;
                                    break;
                            }
                        }
                    }
                }

                // Kill handling runs only when the hit was not blocked, so blocked shots never
                // score a kill here.
                KillTargetFromShotHit(ShotBy, PriorHealth, objectDamaged, needMoveToPoint);

                // Translocation Lightning 
                if (this.Type == ForegroundObjectType.ShotTranslocationLightning
                    && ShotDamage > 0 
                    && objectDamaged.Health > 0 
                    && objectDamaged.UnitData.MoveSpeed > 0
                    && objectDamaged.HeldByTractorBeam == null
                    && !objectDamaged.UnitData.IsImmuneToTranslocation)
                {
                    // Translocation moves a surviving, mobile unit that is not held by a tractor
                    // beam and not immune. It picks a random angle and separate random magnitudes
                    // of 1000 to 79999 for X and Y. The resulting vector is assigned as the new
                    // LocationCenter itself.
                    FInt multiplePosition = Mat.DegreesToRadiansF((FInt)GameForm.Instance.GameRandom.Next(0, 360));
                    Point multipleMovement = new Point(0, 0);
                    multipleMovement.Y += (GameForm.Instance.GameRandom.Next(1000, 80000) * Mat.Sin(multiplePosition)).IntValue;
                    multipleMovement.X += (GameForm.Instance.GameRandom.Next(1000, 80000) * Mat.Cos(multiplePosition)).IntValue;
                    objectDamaged.LocationCenter = multipleMovement;
                }
            }
        }

        /// <summary>
        /// Killer is the firer and PriorHealth is the target's health before this hit. Scoring,
        /// DyingActions and reclamation run only when this hit took health from above zero to zero
        /// or below. Removal follows for any object at or below zero health.
        /// </summary>
        private static void KillTargetFromShotHit(ForegroundObject Killer, int PriorHealth, ForegroundObject objectToDamage, bool showShotImpact)
        {
            if (PriorHealth > 0 && objectToDamage.Health <= 0)
            {
                // Minor-faction killers earn no score and log no kill. Likewise, the loss is
                // logged below only for units that are not minor faction.
                if (Killer.ActionStatus != ActionStatus.MinorFaction)
                {
                    Killer.Player.Score += objectToDamage.UnitData.KillScore;
                    Killer.Player.Stats.LogKilledShip(objectToDamage.Type, Killer.Type);
                }

                objectToDamage.DyingActions(Killer.PlayerNumber);

                if (objectToDamage.ActionStatus != ActionStatus.MinorFaction)
                {
                    objectToDamage.Player.Stats.LogLostShip(objectToDamage.Type);
                }

                // Reclamation happens only on the game host, only for a killer with a positive
                // recorded share, and never for self-building or immune units. The request goes
                // out as a ReclaimUnits command so that every client applies it.
                if (objectToDamage.PlayerReclamationAmounts != null && Killer != null && Killer.UnitData != null && objectToDamage.PlayerReclamationAmounts[Killer.PlayerNumber] > 0
                   && !objectToDamage.UnitData.IsImmuneToReclamation && !objectToDamage.IsSelfBuilding && GameForm.Instance.IsGameHost)
                {
                    GameCommand gc = GameCommand.Create(GameCommandType.ReclaimUnits, false);
                    // Zombie reclamators reclaim their full share; others reclaim half, rounded
                    // down. For example, 700 gives 350. The final argument flags the zombie case
                    // as 1.
                    gc.Fill(-1, Killer.PlayerNumber, objectToDamage.CurrentPlanet.PlanetNumber, 
                        Killer.UnitData.IsZombieReclamator 
                            ? objectToDamage.PlayerReclamationAmounts[Killer.PlayerNumber]
                            : ((FInt)objectToDamage.PlayerReclamationAmounts[Killer.PlayerNumber] / (FInt)2).IntValue, 
                        objectToDamage.LocationCenter.X, 
                        objectToDamage.LocationCenter.Y, (int)objectToDamage.Type,
                        (Killer.UnitData.IsZombieReclamator ? 1 : 0));
                    GameForm.Instance.RequestGameCommand(gc);
                }
            }

            // Any object at zero or below is exploded and removed, including one that was already
            // dead before this shot. A survivor shows the impact only when no force field stood in
            // for it.
            if (objectToDamage.Health <= 0)
            {
                objectToDamage.Explode();
                objectToDamage.SetToBeRemoved(true, true);
            }
            else if (showShotImpact)
            {
                objectToDamage.DisplayShotImpact();
            }
        }

        /// <summary>
        /// Death effects run only for player units on a planet, and never during chart export. The
        /// killing player's number is used to index the players array, and any negative value skips
        /// the spawn and resource effects.
        /// </summary>
        private void DyingActions(int KillingPlayer)
        {
            if(!IsPlayerUnit || CurrentPlanet == null || GameForm.Instance.IsExportingUnitRelativeChart)
            {
                return;
            }

            // Zenith reserve ships: on the host, a budget of 600 is spent by repeatedly picking a
            // random subtype from the tier's buy category. Each ship is requested for the killing
            // player at the death location. Other ship-spawning types find no category and spawn
            // nothing.
            if(UnitData.SpawnsShipsOnDeath && KillingPlayer >= 0 && GameForm.Instance.IsGameHost)
            {
                Player player = GameForm.Instance.players[KillingPlayer];
                Buy buyCategory = null;
                FInt unitsToSpawn = (FInt)600;
                switch (Type)
                {
                    case ForegroundObjectType.ZenithReserveShipsI:
                        buyCategory = DatabaseContent.BuyCategories[BuyCategory.ZenithI];
                        break;
                    case ForegroundObjectType.ZenithReserveShipsII:
                        buyCategory = DatabaseContent.BuyCategories[BuyCategory.ZenithII];
                        break;
                    case ForegroundObjectType.ZenithReserveShipsIII:
                        buyCategory = DatabaseContent.BuyCategories[BuyCategory.ZenithIII];
                        break;
                    case ForegroundObjectType.ZenithReserveShipsIV:
                        buyCategory = DatabaseContent.BuyCategories[BuyCategory.ZenithIV];
                        break;
                    case ForegroundObjectType.ZenithReserveShipsV:
                        buyCategory = DatabaseContent.BuyCategories[BuyCategory.ZenithV];
                        break;
                }

                if(buyCategory != null)
                {
                    ForegroundUnitType unitType = null;
                    FInt defaultUnitCost = Mat.One;
                    while (unitsToSpawn > 0)
                    {
                        unitType = player.UnitTypes[buyCategory.SubTypes[Configuration.PermanentRandom.Next(0, buyCategory.SubTypes.Count)]];
                        
                        // A ship that does not use the ship cap costs 1 from the budget; one that
                        // does costs 1 divided by ShipCapMultiplier. For example, a multiplier of
                        // 2 costs 0.5, allowing up to 1200 such ships.
                        if (!unitType.UsesShipCap)
                        {
                            unitsToSpawn -= defaultUnitCost;
                        }
                        else
                        {
                            unitsToSpawn -= (defaultUnitCost / unitType.ShipCapMultiplier);
                        }

                        GameCommand gc = GameCommand.Create(GameCommandType.AIBuyShip, false);
                        gc.Fill(-1, (int)unitType.Type, player.Number, CurrentPlanet.PlanetNumber, LocationCenter.X, LocationCenter.Y, -33);
                        GameForm.Instance.RequestGameCommand(gc);
                    }
                }
            }

            // Only DistributionNode sets amounts, so other resource-spawning types add zero. Metal
            // and crystal are each drawn from 10000 to 99999 and credited to the killing player.
            if (UnitData.SpawnsResourcesOnDeath && KillingPlayer >= 0)
            {
                int amountMetal = 0;
                int amountCrystal = 0;

                switch (Type)
                {
                    case ForegroundObjectType.DistributionNode:
                        amountMetal = GameForm.Instance.GameRandom.Next(10000, 100000);
                        amountCrystal = GameForm.Instance.GameRandom.Next(10000, 100000);

                        // Rolls of 81 to 99 (19 out of 100) turn both amounts negative, so the
                        // killer loses resources and the trojan message is shown. Either message
                        // goes to the local player's list, whoever made the kill.
                        if (GameForm.Instance.GameRandom.Next(0, 100) > 80)
                        {
                            amountMetal = -amountMetal;
                            amountCrystal = -amountCrystal;
                            GameForm.Instance.players[GameForm.Instance.LocalPlayerNumber].Messages.Add(
                                new TextLine("", Language.Current.GetValue("TrojanDistributionFound") + amountMetal.ToString("#,##0") + " " + Language.Metal + 
                                Language.Current.GetValue("DistributionFoundAnd") + amountCrystal.ToString("#,##0") + " " + Language.Crystal,
                                FontType.ChatText, Configuration.ColorGold, Configuration.ColorDarkSlateGray, GameForm.Instance.renderer));
                        }
                        else
                        {
                            GameForm.Instance.players[GameForm.Instance.LocalPlayerNumber].Messages.Add(
                                new TextLine("", Language.Current.GetValue("DistributionFound") + amountMetal.ToString("#,##0") + " " + Language.Metal + 
                                Language.Current.GetValue("DistributionFoundAnd") + amountCrystal.ToString("#,##0") + " " + Language.Crystal,
                                FontType.ChatText, Configuration.ColorGold, Configuration.ColorDarkSlateGray, GameForm.Instance.renderer));
                        }

                        break;
                }

                Player playerKilled = GameForm.Instance.players[KillingPlayer];
                playerKilled.StoredMetal += amountMetal;
                playerKilled.StoredCrystal += amountCrystal;
            }

            // Drops are requested on the host as an AIBuyShip command. The dropped unit belongs to
            // the dying unit's own player, not to the killer.
            if(UnitData.DropsOnDeath != ForegroundObjectType.None && GameForm.Instance.IsGameHost)
            {
                GameCommand gc = GameCommand.Create(GameCommandType.AIBuyShip, false);
                gc.Fill(-1, (int)UnitData.DropsOnDeath, PlayerNumber, CurrentPlanet.PlanetNumber, LocationCenter.X, LocationCenter.Y, -1);
                GameForm.Instance.RequestGameCommand(gc);
            }
        }

        #endregion
        
        #region Recharge

        /// <summary>
        /// A unit may fire only once its recharge counter has run all the way down to zero.
        /// </summary>
        public bool RechargeCheck()
        {
            return RechargeCount == 0;
        }
        
        /// <summary>
        /// Records the firing time and, when no value is set yet, the start of firing at the same
        /// target. The cooldown is reset only when the counter is below AttackRecharge, so a longer
        /// remaining count is never shortened.
        /// </summary>
        public void SetRecharge(bool SetLastShotFired)
        {
            if (SetLastShotFired)
            {
                LastShotFiredGameSecond = GameForm.Instance.GameSecond;
                if (HasBeenFiringAtSameTargetSinceSecond == 0)
                {
                    HasBeenFiringAtSameTargetSinceSecond = GameForm.Instance.GameSecond;
                }
            }

            if (RechargeCount < UnitData.AttackRecharge)
            {
                int cooldown = UnitData.AttackRecharge;
                if(GameForm.Instance.IsExportingUnitRelativeChart)
                {
                    RechargeCount = cooldown;
                }
                else
                {
                    // Outside chart export, the cooldown gets a random extra 0 to 19 cycles;
                    // during export it is exactly AttackRecharge. FullRechargeCount keeps the
                    // starting value.
                    RechargeCount = cooldown + GameForm.Instance.GameRandom.Next(0, 20);
                }
                
                FullRechargeCount = RechargeCount;

                if (UnitData.HasCloaking || CloakingBoostedCount > 0)
                {
                    // Attacking uncloaks for ever longer than it normally takes to cooldown
                    int newCount = FullRechargeCount + 160;
                    // Firing holds cloaking off for the full cooldown plus 160 cycles. A longer
                    // uncloak count already running is kept.
                    if (newCount > CloakingRechargeCount)
                    {
                        CloakingRechargeCount = newCount;
                    }
                }
            }
        }

        #endregion

        #region CursorIsOver

        /// <summary>
        /// Resetting the stored turn lets the next SetCursorIsOver call run straight away instead
        /// of being skipped for the current turn.
        /// </summary>
        public void ClearCursorIsOver()
        {
            CursorIsOver = false;
            this.lastCursorIsOverTurn = 0;
        }

        /// <summary>
        /// While not waiting on the next turn, the test runs at most once per turn when the game is
        /// running, unless OverrideLastTurn is set. Non-player types other than wormholes, energy
        /// capsules and crystal deposits keep their previous CursorIsOver value.
        /// </summary>
        public void SetCursorIsOver(bool IsFarZoom, bool OverrideLastTurn)
        {
            if (!GameForm.Instance.WaitingOnNextTurn)
            {
                if (this.lastCursorIsOverTurn >= GameForm.Instance.Turn 
                    && (GameForm.Instance.RunStatus == RunStatus.Running && GameForm.Instance.RunStatus != RunStatus.Paused)
                    && !OverrideLastTurn)
                {
                    return;
                }
                this.lastCursorIsOverTurn = GameForm.Instance.Turn;
            }

            // Enemy player units count as hovered neither when fully cloaked nor under any
            // non-normal visibility mode.
            if (IsPlayerUnit && !Player.AreSameTeam(PlayerNumber, GameForm.Instance.LocalPlayerNumber)
                && (this.CloakingLevel == CloakingLevel.Full || GameForm.Instance.currentVis != FoWVisibilityType.Normal))
            {
                CursorIsOver = false;
                return;
            }

            if (IsFarZoom)
            {
                // At far zoom, the comparison is made in screen space: the cursor must lie within
                // half the far-zoom image width of the object's on-screen centre.
                Point p = GameForm.Instance.PointToCursor(LocationCenter);

                int range = Mat.ApproxDistanceBetweenPointsFast(GameForm.Instance.CursorPosition, p);
                if (IsPlayerUnit)
                {
                    CursorIsOver = (range <= Animator.FarZoomImage.Width / 2);
                }
                else
                {
                    switch (Type)
                    {
                        case ForegroundObjectType.Wormhole:
                            CursorIsOver = (range <= Animator.FarZoomImage.Width / 2);
                            break;
                        
                        case ForegroundObjectType.EnergyCapsule:
                        case ForegroundObjectType.CrystalDeposit:
                            CursorIsOver = (range <= Animator.FarZoomImage.Width / 2);
                            break;
                    }
                }
            }
            else
            {
                // At close zoom, the world-space cursor is compared with the unit's radius, a
                // fixed 120 for wormholes, and 30 for energy capsules and crystal deposits.
                int range = Mat.ApproxDistanceBetweenPointsFast(GameForm.Instance.AdjustedCursorPosition, LocationCenter);
                
                if (IsPlayerUnit)
                {
                    CursorIsOver = (range <= UnitData.LoneUnitRadius);
                }
                else
                {
                    switch (Type)
                    {
                        case ForegroundObjectType.Wormhole:
                            CursorIsOver = range <= 120;
                            break;
                        
                        case ForegroundObjectType.EnergyCapsule:
                        case ForegroundObjectType.CrystalDeposit:
                            CursorIsOver = (range <= 30);
                            break;
                    }
                }
            }
        }
        #endregion

        #region Render

        /// <summary>
        /// Forwards to the three-argument Render overload with false as its last argument.
        /// </summary>
        public void Render(Direct3DRenderer R, int RenderPhase)
        {
            Render(R, RenderPhase, false);
        }
        #endregion
    }
}
