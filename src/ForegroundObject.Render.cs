/*
 * Draws one game object for one render phase: phase 0 draws selection, stealth and build-progress
 * overlays, phase 1 draws the main sprite, and phase 2 draws the player-color mask. At far zoom,
 * player units draw a shared icon instead of their sprite. Non-player objects draw a plain
 * far-zoom image if they have one, otherwise they fall through to normal drawing.
 * CalculateBorderColor gives that icon's border tint from unit state. SetFarZoomIcon fills
 * CurrentFarZoomIcon from static caches keyed by color and then by type, so objects with the same
 * color and type share one icon instance.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AIWar
{
    public partial class ForegroundObject
    {
        /// <summary>
        /// Each phase returns early when it has nothing to draw, so callers can invoke it for every
        /// phase in turn; a positive VisibilityDelay hides the object in all phases.
        /// </summary>
        public void Render(Direct3DRenderer R, int RenderPhase, bool DrawSimple) {
            if(VisibilityDelay > 0) {
                return;
            }
            // Non-player objects are never treated as cloaked, so every cloak test below passes
            // for them.
            CloakingLevel cloakingLevel = IsPlayerUnit ? CloakingLevel : CloakingLevel.None;
            bool localPlayerIsSameTeam = Player.AreSameTeam(PlayerNumber, GameForm.Instance.LocalPlayerNumber);
            // In test mode, holding Control reveals enemy cloaked units by treating them as same
            // team for the visibility checks only.
            if (GameForm.TestMode && DirectInputWrapper.KeyDownControl) {
                localPlayerIsSameTeam = true;
            }
            if (cloakingLevel == CloakingLevel.Full && !localPlayerIsSameTeam) {
                return;
            }
            // This check uses the real team test, not the Control override, so a partially cloaked
            // enemy seen through test mode still gets its stealth circle in phase 0.
            if (cloakingLevel == CloakingLevel.Partial && Player.AreSameTeam(PlayerNumber, GameForm.Instance.LocalPlayerNumber)) {
                cloakingLevel = CloakingLevel.None;
            }

            if (!IsPlayerUnit) {
                // The cursor-over state of non-player objects is cleared on every render rather
                // than tracked.
                SetCursorIsOver(R.IsFarZoom, false);
            }

            if (R.IsFarZoom) {
                if (IsPlayerUnit) {
                    // Dead units, or units waiting to be removed, draw nothing at far zoom, not
                    // even their selection circle.
                    if(Health <= 0 || ToBeRemoved) {
                        return;
                    }
                    // The point returned for LocationCenter is the center for all far-zoom circles
                    // and icons.
                    Point pls = GameForm.Instance.PointToCursor(LocationCenter);
                    if (RenderPhase == 0) {
                        // A force-field-protected unit gets a green stealth circle, which takes
                        // precedence over the white circle for cloaked units.
                        if (ProtectingForceField != null) {
                            FarZoomCircle.RenderStealth(R, pls, Configuration.ColorGreen, false);
                        } else if (cloakingLevel != CloakingLevel.None) {
                            FarZoomCircle.RenderStealth(R, pls, Configuration.ColorWhite, false);
                        }
                        if (isSelected && GameForm.Instance.IsHUDEnabled) {
                            FarZoomCircle.Render(R, pls, Configuration.ColorWhite, true, false);
                        }
                    } else if (RenderPhase >= 1) {
                        if (cloakingLevel == CloakingLevel.None || localPlayerIsSameTeam) {
                            // The icon is built lazily, and only in phase 1, so a later phase
                            // draws nothing until phase 1 has run once for this object.
                            if (RenderPhase == 1 && CurrentFarZoomIcon == null) {
                                SetFarZoomIcon();
                            }
                            if (CurrentFarZoomIcon != null) {
                                // Subtracting HalfIconSize on both axes turns the center point
                                // into the top-left corner the icon draws from.
                                Point spl = new Point(pls.X - CurrentFarZoomIcon.HalfIconSize, pls.Y - CurrentFarZoomIcon.HalfIconSize);
                                // When the far-zoom image rotates, the unit rotation is reduced by
                                // the animator's offset; otherwise the icon is drawn unrotated.
                                CurrentFarZoomIcon.Render(R, spl.X, spl.Y, CalculateBorderColor(), FadeInAmount, Animator.FarZoomImageRotates ? Rotation - Animator.FarZoomImageRotationOffset : Mat.Zero);
                            }
                        }
                    }
                    return;
                } else {
                    // Non-player objects without a far-zoom image skip this block and are drawn
                    // with their normal sprite below, even at far zoom.
                    if (Animator.FarZoomImage != null) {
                        Point pls = GameForm.Instance.PointToCursor(LocationCenter);
                        Point spl = new Point(pls.X - Animator.FarZoomImage.Width / 2, pls.Y - Animator.FarZoomImage.Height / 2);
                        R.DrawImage(Animator.FarZoomImage, spl.X, spl.Y, false, Configuration.ColorWhite, Animator.FarZoomImageRotates ? Rotation - Animator.FarZoomImageRotationOffset : Mat.Zero);
                        return;
                    }
                }
            }

            if (IsPlayerUnit) {
                if (RenderPhase == 0) {
                    if (IsSelected || DirectInputWrapper.KeyDownA) {
                        if (GameForm.Instance.IsHUDEnabled) {
                            // Holding A together with a selection uses the full player color;
                            // either one alone uses the partly transparent version.
                            LoneUnitRadiusCircle.Render(R, this.LocationCenter, (IsSelected && DirectInputWrapper.KeyDownA) ? playerColor : playerColorPartTrans, true, true);
                        }
                    }
                    if (ProtectingForceField != null) {
                        LoneUnitRadiusCircle.RenderStealth(R, this.LocationCenter, Configuration.ColorGreen, true);
                    } else if (cloakingLevel != CloakingLevel.None) {
                        LoneUnitRadiusCircle.RenderStealth(R, this.LocationCenter, Configuration.ColorWhite, true);
                    }
                    if (cloakingLevel == CloakingLevel.None || localPlayerIsSameTeam) {
                        if (IsPlayerUnit && UnitData.HasBuildQueue && BuildImage != null && BuildPointsGathered > 0 && NextBuildUnitData != null) {
                            Point blp = new Point(LocationCenter.X - BuildImage.Width / 2, LocationCenter.Y - BuildImage.Height / 2);
                            // The overlay alpha scales with build progress: for example, 50
                            // gathered points toward a cost of 200 gives 255 * 0.25, which is
                            // roughly 63.
                            int buildwaiting = ((FInt)255 * (this.BuildPointsGathered / (FInt)this.NextBuildUnitData.GetBuildCost())).IntValue;
                            // The value is clamped to 0..255 because gathered points can exceed
                            // the cost or be negative, and Color.FromArgb rejects alpha values
                            // outside that range.
                            if (buildwaiting > 255) {
                                buildwaiting = 255;
                            } else if (buildwaiting < 0) {
                                buildwaiting = 0;
                            }
                            R.DrawImage(BuildImage, blp.X, blp.Y, true, Color.FromArgb(buildwaiting, Color.FromArgb(Configuration.ColorWhite)).ToArgb(), Rotation);
                        }
                    }
                }
            }
            if (RenderPhase >= 1) {
                if (cloakingLevel == CloakingLevel.None || localPlayerIsSameTeam) {
                    // The red tint applies when the unit is paralysed, can move but has zero
                    // effective speed, is building or producing but failing to assist, or lacks
                    // supply, and only if the player has the alternate-color option on.
                    bool useAltColorForBuilding = (ParalysisCount > 0 || ((EffectiveMoveSpeed == 0 && MoveSpeed > 0) || ((IsSelfBuilding || NextBuildUnitData != null) && IsFailingToAssist) || !HasSupply)) && Player.UseAltColorForBuilding;
                    bool drawWaitMask = !IsBuyQueueEnabled;
                    // && binds tighter than ||, so a zombie always qualifies, while an object in
                    // cold storage qualifies only with debug output on.
                    bool drawZombie = this.ActionStatus == ActionStatus.Zombie || ColdStoragePlanet != null && GameForm.Instance.DebugOutputOn;
                    bool drawInternalMunitionsGold = this.InternalMunitionsBoostedAmount > Mat.Zero;
                    // Non-player objects keep the zombie and munitions tints but never get the red
                    // or gray state tints.
                    if (!IsPlayerUnit) {
                        useAltColorForBuilding = false;
                        drawWaitMask = false;
                    }
                    if (RenderPhase == 1) {
                        if (Animator.Image != null) {
                            // The sprite width times the zoom is compared with the threshold, and
                            // the whole phase-1 drawing is skipped when the sprite would be too
                            // small on screen.
                            if (Animator.SkipIfSmallerThan > 0) {
                                int w = (Animator.Image.Width * Direct3DWrapper.Zoom).IntValue;
                                if (w < Animator.SkipIfSmallerThan) {
                                    return;
                                }
                            }
                            if (IsShot && ShotSmokeTrail) {
                                // A shot that did not move last tick has no direction to trail
                                // along, so no smoke is drawn.
                                if (LastMovedX != 0 || LastMovedY != 0) {
                                    if (!DrawSimple) {
                                        if (SmokeTrailImage == null) {
                                            SmokeTrailImage = GameForm.Instance.GetGameImage(@"Shots\SmokeTrail");
                                        }
                                        // The angle points from the previous position to the
                                        // current one, so subtracting its cosine and sine steps
                                        // backwards along the flight path.
                                        FInt angle = Mat.AngleBetweenPointsRadians(new Point(LocationCenter.X - LastMovedX, LocationCenter.Y - LastMovedY), LocationCenter);
                                        int x = LocationCenter.X;
                                        int y = LocationCenter.Y;
                                        int color = 255;
                                        // Eight random puff rotations are picked once per object
                                        // and reused, so the trail does not flicker from frame to
                                        // frame.
                                        if (SmokeTrailRotations == null) {
                                            SmokeTrailRotations = new FInt[8];
                                            for (int i = 0; i < 8; i++) {
                                                SmokeTrailRotations[i] = Mat.DegreesToRadiansF((FInt)Configuration.PermanentRandom.Next(0,360));
                                            }
                                        }
                                        // The position steps back 16 pixels on each of 9
                                        // iterations, and the first step is skipped, giving 8
                                        // puffs from 32 to 144 pixels behind with alpha 255, 225,
                                        // 195 and so on down to 45.
                                        for (int count = 0; count < 9; count++) {
                                            x -= (16 * Mat.Cos(angle)).IntValue;
                                            y -= (16 * Mat.Sin(angle)).IntValue;
                                            if (count >= 1) {
                                                // The image is shifted 32 pixels up and left of the
                                                // trail point, and the puff at step count uses
                                                // rotation index count - 1, which is 0 to 7.
                                                R.DrawImage(SmokeTrailImage, x - 32, y - 32, true, Color.FromArgb(color, 255, 255, 255).ToArgb(), this.SmokeTrailRotations[count - 1]);
                                                color -= 30;
                                            }
                                        }
                                    }
                                }
                            }
                            if (IsShot && ShotDrawOffset > 0 && !DrawSimple) {
                                int xadj = 0;
                                int yadj = 0;
                                // Two faint copies at alpha 60 are drawn, one shifted left and one
                                // shifted right by ShotDrawOffset, under the main shot image.
                                for (int count = 0; count < 2; count++) {
                                    xadj = 0;
                                    yadj = 0;
                                    switch (count) {
                                        case 0:
                                            xadj = -ShotDrawOffset;
                                            break;
                                        case 1:
                                            xadj = ShotDrawOffset;
                                            break;
                                        case 2:
                                            yadj = -ShotDrawOffset;
                                            break;
                                        case 3:
                                            yadj = ShotDrawOffset;
                                            break;
                                    }
                                    if (DrawScale != 1) {
                                         R.DrawImageScaled(Animator.Image, Bounds.X + xadj, Bounds.Y + yadj, 0, true, Color.FromArgb(60, 255, 255, 255).ToArgb(), this.Rotation, this.DrawScale);
                                    } else {
                                        R.DrawImage(Animator.Image, Bounds.X + xadj, Bounds.Y + yadj, true, Color.FromArgb(60, 255, 255, 255).ToArgb(), this.Rotation);
                                    }
                                }
                            }
                            // Tint precedence is red for stalled units, then black for zombies,
                            // then gray for a disabled buy queue, then hot pink for boosted
                            // munitions, and otherwise white.
                            int drawColor = useAltColorForBuilding ? Configuration.ColorRed : (drawZombie ? Configuration.ColorBlack : (drawWaitMask ? Configuration.Color100Gray : (drawInternalMunitionsGold ? Configuration.ColorHotPink : (drawInternalMunitionsGold ? Configuration.ColorLightGreen : Configuration.ColorWhite))));
                            // FadeInAmount replaces the alpha of the chosen tint while keeping its
                            // RGB, so objects that are still fading in are drawn partly
                            // transparent.
                            if (FadeInAmount < 255) {
                                drawColor = Color.FromArgb(FadeInAmount, Color.FromArgb(drawColor)).ToArgb();
                            }
                            // DrawImageScaled is used only when a non-unit scale is set.
                            if (DrawScale != 1){
                                R.DrawImageScaled(Animator.Image, Bounds.X, Bounds.Y, 0, true, drawColor, this.Rotation, this.DrawScale);
                            } else {
                                R.DrawImage(Animator.Image, Bounds.X, Bounds.Y, true, drawColor, this.Rotation);
                            }
                        }
                    } else if (RenderPhase == 2) {
                        if (Animator.ColorMaskImage != null) {
                            // The color mask is tinted with the owner's color and faded the same
                            // way as the main sprite, so team colors overlay the phase-1 image.
                            R.DrawImage(Animator.ColorMaskImage, Bounds.X, Bounds.Y, true, FadeInAmount < 255 ? Color.FromArgb(FadeInAmount, Color.FromArgb(this.PlayerColor)).ToArgb() : this.PlayerColor, this.Rotation);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Later assignments override earlier ones, so the building, paused and stalled colors
        /// replace the movement-mode colors, and the recently-damaged check overrides everything
        /// else.
        /// </summary>
        public int CalculateBorderColor() {
            int borderCol = Configuration.ColorBorder;
            if (IsPlayerUnit) {
                if (ActionStatus == ActionStatus.Zombie || ColdStoragePlanet != null && GameForm.Instance.DebugOutputOn) {
                    borderCol = Configuration.ColorBlack;
                } else {
                    if (ActionStatus == ActionStatus.MinorFaction) {
                        switch (UnitData.MinorFactionStance) {
                            case MinorFactionStance.PlayerAlly: borderCol = Configuration.ColorYellowGreen; break;
                            case MinorFactionStance.AllyToAll: borderCol = Configuration.ColorPowderBlue; break;
                            case MinorFactionStance.EnemyToAll: borderCol = Configuration.ColorDarkViolet; break;
                            case MinorFactionStance.AIAlly: borderCol = Configuration.ColorDarkRed; break;
                        }
                    } else if (Player.AreSameTeam(PlayerNumber, GameForm.Instance.LocalPlayerNumber) && ActionStatus == ActionStatus.Normal) {
                        // The movement-mode colors are shown only for units on the local player's
                        // team that are in normal action status, in the priority order of these
                        // branches.
                        if (!IsSettledAtLocation && GameForm.Instance.DebugOutputOn) {
                            borderCol = Configuration.ColorRed;
                        } else if (IsFreeRoaming) {
                            borderCol = Configuration.ColorHotPink;
                        } else if (IsAttackMoving) {
                            borderCol = Configuration.ColorYellow;
                        } else if (OverridingSpeed > 0) {
                            borderCol = Configuration.ColorTurquoise;
                        } else if (FormationOffsetX != 0 || FormationOffsetY != 0) {
                            borderCol = Configuration.ColorLightBlue;
                        }
                    }
                    if (IsSelfBuilding) {
                        borderCol = Configuration.ColorBorderBuilding;
                    } else if ((UnitData.CanPauseProduction || UnitData.BuyCategories.Length > 0) && !IsBuyQueueEnabled) {
                        borderCol = Configuration.ColorDarkGrayCustom;
                    } else if ((ParalysisCount > 0 || ((EffectiveMoveSpeed == 0 && MoveSpeed > 0) || ((IsSelfBuilding || NextBuildUnitData != null) && IsFailingToAssist) || !HasSupply))) {
                        // Stalled units turn red only when the alternate-color option is on;
                        // otherwise they keep the border chosen so far.
                        borderCol = Player.UseAltColorForBuilding ? Configuration.ColorRed : borderCol;
                    }
                    // With the fast option on, the border is transparent for up to 2 game seconds
                    // after damage; for example, damage at second 100 hides it through second 102.
                    if (Player.UseAltColorForBuildingFast && GameForm.Instance.GameSecond - LastDamagedGameSecond <= 2) { //If recently damaged...
                        borderCol = Configuration.ColorTransparent;
                    }
                }
            }
            return borderCol;
        }

        public void SetFarZoomIcon() {
            // Index 0 is null so ShipLevel can index the array directly; a ShipLevel above 5 would
            // throw.
            if (ShipLevelImages == null) {
                ShipLevelImages = new GameImage[6] {
                    null,
                    GameForm.Instance.GetGameImage("MarkI"),
                    GameForm.Instance.GetGameImage("MarkII"),
                    GameForm.Instance.GetGameImage("MarkIII"),
                    GameForm.Instance.GetGameImage("MarkIV"),
                    GameForm.Instance.GetGameImage("MarkV")
                };
            }
            int circleColor = UnitData.SkipFarZoomColorization ? Configuration.ColorWhite : this.PlayerColor;
            // The outer dictionary is keyed by the resolved circle color, so all units that skip
            // colorization share the white entry.
            if (!ColorTypeFarZoomIcons.ContainsKey(circleColor)) {
                ColorTypeFarZoomIcons[circleColor] = new Dictionary<ForegroundObjectType, FarZoomIcon>();
            }
            Dictionary<ForegroundObjectType, FarZoomIcon> t = ColorTypeFarZoomIcons[circleColor];
            if (!t.ContainsKey(Type)) {
                GameImage nic = null;
                if (UnitData.ShipLevel > 0 && !UnitData.OmitMarkNumerals) {
                    if (UnitData.ShipLevel > 1 || !GameForm.Instance.GameSettings.OmitMarkINumerals) {
                        nic = ShipLevelImages[UnitData.ShipLevel];
                    }
                }
                string nit = "";
                Size nis = new Size();
                if (UnitData.NicheText != "") {
                    if (UnitData.NicheText != "I" || !GameForm.Instance.GameSettings.OmitMarkINumerals) {
                        nit = UnitData.NicheText;
                        nis = UnitData.NicheTextSize;
                    }
                }
                FarZoomIcon nfzi = new FarZoomIcon(circleColor, Animator.FarZoomBorderImage, Animator.FarZoomImage, nic, nit, nis);
                // Each new icon is cached for later objects of this color and type, and is also
                // recorded in AllFarZoomIcons.
                t[Type] = nfzi;
                AllFarZoomIcons.Add(nfzi);
            }
            CurrentFarZoomIcon = t[Type];
        }
    }
}
