/*
 * Keeps this unit's tractor-beam hold current each tick. Negative energy empties the beam list,
 * and a fully cloaked unit leaves it unchanged. Otherwise held objects that died, cloaked,
 * stopped, are fading in or gained force-field cover are released, while the rest are moved to
 * this unit's planet. Free beams then take enemy mobile units within range in rollup list order.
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
        public void TryTractorBeams()
        {
            if (PlayerHasNegativeEnergy)
            {
                if (TractorBeamObjects != null)
                {
                    for (int I = 0; I < TractorBeamObjects.Count; ++I)
                    {
                        RemoveTractorBeamObject(TractorBeamObjects[I]);
                        --I;
                    }
                }
                return;
            }

            //All else
            else if (CloakingLevel != CloakingLevel.Full)
            {
                if (TractorBeamObjects == null)
                    TractorBeamObjects = new List<ForegroundObject>();

                //Clear old and dead objects
                ForegroundObject TestObject;
                for (int I = 0; I < TractorBeamObjects.Count; ++I)
                {
                    TestObject = TractorBeamObjects[I];
                    if (TestObject.Health <= 0 || TestObject.CloakingLevel == CloakingLevel.Full || TestObject.ToBeRemoved || TestObject.FadeInAmount < 255 || TestObject.EffectiveMoveSpeed <= 0 || TestObject.ProtectingForceField != null)
                    {
                        RemoveTractorBeamObject(TestObject);
                        IsAIRefreshNeeded = true;
                        --I;
                    }
                    else if (TestObject.CurrentPlanet != CurrentPlanet)
                        TestObject.SetCurrentPlanet(CurrentPlanet, true, true);
                }

                //Find new objects
                List<ForegroundObject> AutoTractorTargets = CurrentRollup.EnemyMobile;
                if (TractorBeamObjects.Count < UnitData.NumberTractorBeams)
                {
                    if (AutoTractorTargets.Count > 0)
                    {
                        // Any enemy within range qualifies, not only the nearest, so earlier
                        // entries in the rollup list win until every beam is used.
                        int NearestDistanceSquared = UnitData.TractorBeamRange;
                        foreach (ForegroundObject FO in AutoTractorTargets)
                        {
                            if (FO.Health <= 0 || FO.ToBeRemoved || FO.CloakingLevel == CloakingLevel.Full || FO.HeldByTractorBeam != null || FO.UnitData.IsImmuneToTractorBeams || FO.EffectiveMoveSpeed <= 0 || FO.FadeInAmount < 255 || FO.ProtectingForceField != null)
                                continue;
                            if (NearestDistanceSquared < Mat.ApproxDistanceBetweenPointsFast(LocationCenter, FO.LocationCenter))
                                continue;
                            AddTractorBeamObject(FO);

                            if (TractorBeamObjects.Count >= UnitData.NumberTractorBeams)
                                break;
                        }
                    }
                }
            }
        }
    }
}
