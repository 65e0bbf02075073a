/*
 * Draws the on-screen overlays for one foreground object and writes its state as one line of text.
 * RenderHealth splits on IsPlayerUnit: units get debug and hover text, health and recharge bars,
 * control-group icons and status labels, while other objects get hover and name labels. The
 * IsForHealthBarsOnly flag picks between the bar pass and the text and icon pass.
 * CreateStateString builds a newline-terminated record of two-character keyed fields through the
 * two AddStateString helpers, which insert the '|' separators and ':'-joined values. Control-group
 * images are cached on first use, and ShipLevelImagesToDraw is reused as a scratch list on each
 * call.
 */
using System;
using System.Linq;
using System.Text;
using System.Drawing;

namespace AIWar
{
	public partial class ForegroundObject
	{
		#region Methods
        /// <summary>
        /// Draws overlays for this object through R. With IsForHealthBarsOnly true, a player unit
        /// gets only its health and recharge bars. With it false, it gets the text, icons and
        /// gather flag. Cloaked units are drawn only for the local player's team, and non-units
        /// always take the label branch.
        /// </summary>
        public void RenderHealth(Direct3DRenderer R, bool IsForHealthBarsOnly)
		{
			if (IsPlayerUnit)
			{
				#region Render IFF data
				if (!IsForHealthBarsOnly)
				{
					#region Display additional data if in debug mode
					if (DirectInputWrapper.KeyDownI)
					{
						if (GameForm.Instance.DebugOutputOn)
						{
							// In debug mode, cloaked units still show their counters when the game
							// is in test mode.
							if ((CloakingLevel == CloakingLevel.None) || GameForm.TestMode)
							{
								var upperMiddle = GameForm.Instance.PointToCursor(LocationCenter.X, bounds.Y);
								upperMiddle.X += 10;
								R.DrawTextBordered("S:" + -1 + "/" + FailedToFindAttackTarget + Environment.NewLine + "AI:" + LastAISyncCycle, upperMiddle.X,
									upperMiddle.Y, 10000, 10000,
									Configuration.ColorWhite, Configuration.ColorDarkGreen, FontType.MediumInfo,
									false);
							}
						}
						else if (IsSelected || CursorIsOver)
						{
							// Shows how this unit would fare against its current target, and only
							// for the local player's team.
							if ((ObjectToKill != null) && Player.AreSameTeam(PlayerNumber, GameForm.Instance.LocalPlayerNumber))
							{
								var hitPct = ObjectToKill.GetHitPercent(this, true);
								var attPowerAgainst = ObjectToKill.GetAttackPowerAgainstThis(this);
								var upperMiddle = GameForm.Instance.PointToCursor(LocationCenter.X, bounds.Y);
								// The text color follows hit chance: below 30 uses the low color,
								// above 70 the high color, and 30 to 70 inclusive uses orange red.
								R.DrawTextBordered(
									Language.HoverHit + hitPct + "%" + Environment.NewLine + Language.HoverDamage +
									attPowerAgainst.ToString("#,##0"), upperMiddle.X, upperMiddle.Y, 10000, 10000, hitPct < 30 ? Configuration.ColorHitChanceLT30 : hitPct > 70 ? Configuration.ColorHitChanceGT70 : Configuration.ColorOrangeRed,
									Configuration.ColorBlack, FontType.TinyBold,
									false);
							}
						}
					}
					#endregion

					#region Show custom debug text if any
					if (DebugText.Length > 0)
					{
						var upperLeft = GameForm.Instance.PointToCursor(bounds.X, bounds.Y);
						R.DrawTextBordered(DebugText, upperLeft.X, upperLeft.Y, 10000, 10000,
							Configuration.ColorWhite, Configuration.ColorDarkRed, FontType.TinyBold,
							false);
					}
					#endregion
				}
				#endregion

				#region Render health bar and regeneration
				if ((CloakingLevel == CloakingLevel.None) || Player.AreSameTeam(PlayerNumber, GameForm.Instance.LocalPlayerNumber))
				{
					if (IsForHealthBarsOnly)
					{
						// Outside far zoom the bars always draw; in far zoom they draw only when
						// the game setting allows them.
						var showBarInFarZoom = (R.IsFarZoom == false) || GameForm.Instance.GameSettings.ShowShipBarsInFarZoom;
						#region Draw health bar if damaged
						// A full-health unit gets no bar; the bar appears only once Health differs
						// from MaxHealth.
						if (showBarInFarZoom && (Health != UnitData.MaxHealth))
						{
							// In far zoom the position and width come from screen space and the
							// far-zoom image; otherwise they come from world space and the unit's
							// radius.
							var xyCenter = R.IsFarZoom
								? GameForm.Instance.PointToCursor(LocationCenter)
								: LocationCenter;
							var mainMaxWidth = R.IsFarZoom ? Animator.FarZoomImage.Width : UnitData.LoneUnitRadius * 2;
							// Negative health is clamped to an empty bar so the inner line's width
							// is never negative.
							FInt healthPercentage = (FInt)Health / (FInt)UnitData.MaxHealth;
							if (healthPercentage < 0) healthPercentage = Mat.Zero;
							// Display red or green bar depending on level of health
							var y = xyCenter.Y - (mainMaxWidth * FInt.FromParts(0, 400)).IntValue;
							// 4/10ths above ship, i.e. 
							var maxWidth = (mainMaxWidth * FInt.FromParts(0, 700)).IntValue;
							// Width example: LoneUnitRadius 40 gives mainMaxWidth 80, the bar sits
							// 32 above center and spans 56, with the inner fill up to 54; at 50%
							// health the fill is 27. The cap holds large units to 60.
							if (maxWidth > 60) maxWidth = 60;
							var width = ((FInt)(maxWidth - 2) * healthPercentage).IntValue;
							var left = new Point(xyCenter.X - (maxWidth / 2), y);
							var right = new Point(xyCenter.X + (maxWidth / 2), y);
							var c = Configuration.ColorHealthGreenOuter;
							var inner = Configuration.ColorHealthGreenInner;
							// Thresholds split the bar into thirds: at or below 0.333 it is red,
							// at or below 0.666 yellow, and above that it stays green.
							if (healthPercentage <= FInt.FromParts(0, 333))
							{
								c = Configuration.ColorHealthRedOuter;
								inner = Configuration.ColorHealthRedInner;
							}
							else if (healthPercentage <= FInt.FromParts(0, 666))
							{
								c = Configuration.ColorHealthYellowOuter;
								inner = Configuration.ColorHealthYellowInner;
							}
							// The outer 2-pixel line is the frame. The inner 1-pixel line starts
							// one pixel in, so the fill sits inside the frame's left edge.
							R.DrawLineHorizontal(left.X, right.X, left.Y, 2f, c, !R.IsFarZoom);
							left.X += 1;
							right.X = left.X + width;
							R.DrawLineHorizontal(left.X, right.X, left.Y, 1f, inner, !R.IsFarZoom);
						}
						#endregion

						#region Draw recharge bar if ship is recharging
						// The recharge bar uses the same geometry as the health bar but shows
						// RechargeCount as a fraction of FullRechargeCount. A player setting can
						// hide it.
						if (showBarInFarZoom && (RechargeCount > 0) && (GameForm.Instance.GameSettings.HideShipRechargeBars == false))
						{
							var xyCenter = R.IsFarZoom
								? GameForm.Instance.PointToCursor(LocationCenter)
								: LocationCenter;
							var mainMaxWidth = R.IsFarZoom ? Animator.FarZoomImage.Width : UnitData.LoneUnitRadius * 2;
							var timeLeftPct = (FInt)RechargeCount / (FInt)FullRechargeCount;
							if (timeLeftPct < 0) timeLeftPct = Mat.Zero; // just make it empty
							var y = xyCenter.Y - (mainMaxWidth * FInt.FromParts(0, 400)).IntValue;
							// 4/10ths above ship, i.e. 
							var maxWidth = (mainMaxWidth * FInt.FromParts(0, 700)).IntValue;
							if (maxWidth > 60) maxWidth = 60;
							var width = ((FInt)(maxWidth - 2) * timeLeftPct).IntValue;
							// The recharge bar is pushed below the health bar: 4 pixels in far
							// zoom, otherwise 7 scaled by (2 - Zoom). For example, Zoom 1 gives 7
							// and Zoom 0.5 gives 10.5 before IntValue.
							if (R.IsFarZoom)
							{
								y += 4;
							}
							else
							{
								y += (7 * (1 + (1 - Direct3DWrapper.Zoom))).IntValue;
							}
							var left = new Point(xyCenter.X - (maxWidth / 2), y);
							var right = new Point(xyCenter.X + (maxWidth / 2), y);
							R.DrawLineHorizontal(left.X, right.X, left.Y, 1.5f, Configuration.ColorRechargeOuter, !R.IsFarZoom);
							left.X += 1;
							right.X = left.X + width;
							R.DrawLineHorizontal(left.X, right.X, left.Y, 0.5f, Configuration.ColorRechargeInner, !R.IsFarZoom);
						}
						#endregion
					}
					else
					{
						#region Draw control group differentiators
						// Control-group badges show only on the local player's own units while
						// Control is held.
						if ((PlayerNumber == GameForm.Instance.LocalPlayerNumber) &&
							DirectInputWrapper.KeyDownControl)
						{
							// The ten badge images are loaded once and cached, so later frames
							// reuse ControlGroupImages.
							if (ControlGroupImages == null)
							{
								ControlGroupImages = new GameImage[10];
								for (var ctrlGroup = 0; ctrlGroup < 10; ctrlGroup++)
								{
									ControlGroupImages[ctrlGroup] = GameForm.Instance.GetGameImage("ControlGroup" + ctrlGroup);
								}
							}

							// ShipLevelImagesToDraw is a shared scratch list. It is cleared first
							// so badges from a previous object or frame are not redrawn.
							ShipLevelImagesToDraw.Clear();
							if (ControlGroup != null)
							{
								for (var ctrlGroup = 0; ctrlGroup < 10; ctrlGroup++)
								{
									if (ControlGroup[ctrlGroup] &&
										(PlayerNumber == GameForm.Instance.LocalPlayerNumber))
									{
										ShipLevelImagesToDraw.Add(ControlGroupImages[ctrlGroup]);
									}
								}
							}

							if (ShipLevelImagesToDraw.Count > 0)
							{
								// Badges start one radius left of center, 7 pixels above bounds,
								// and step 16 pixels right for each group the unit belongs to.
								var x = -UnitData.LoneUnitRadius;
								foreach (var ctrlImage in ShipLevelImagesToDraw)
								{
									var ctrlLoc = GameForm.Instance.PointToCursor(LocationCenter.X + x, bounds.Y - 7);
									R.DrawImage(ctrlImage, ctrlLoc.X, ctrlLoc.Y, false);
									x += 16;
								}
							}
						}
						#endregion

						#region Draw debug data: Ship action or ship info
						if (Player.AreSameTeam(PlayerNumber, GameForm.Instance.LocalPlayerNumber) &&
							(ActionStatus == ActionStatus.Normal))
						{
							// degraded is a running vertical offset. The energy line adds 16 so
							// the status label below it does not overlap.
							var degraded = 0;
							// This is an exclusive-or. Energy use shows when net energy is under
							// 2000, or when Alt+A is held while energy is fine. Holding Alt+A
							// while energy is low hides it.
							if (playerNumber == GameForm.Instance.LocalPlayerNumber && 
								((Player.NetEnergy < 2000) != (DirectInputWrapper.KeyDownA && DirectInputWrapper.KeyDownAlt)))
							{
								var eu = IsBuyQueueEnabled ? UnitData.EnergyUse : UnitData.LowPowerEnergyUse;
								// Only heavy consumers, 500 or more, are labeled, and only after
								// the player has had a resource event. Low-power mode swaps in the
								// lower figure.
								if ((eu >= 500) && Player.HasHadResourceEvent)
								{
									var xy = GameForm.Instance.PointToCursor(LocationCenter.X, bounds.Y);
									xy.X -= 28;
									xy.Y += degraded;
									degraded += 16;
									R.DrawTextBordered(
												(IsBuyQueueEnabled ? UnitData.EnergyUse : UnitData.LowPowerEnergyUse).ToString("#,##0"),
													xy.X, xy.Y, 10000, 10000,
													Configuration.EnergyColorInner, Configuration.EnergyColorOuter, FontType.MediumInfo,
													false);
								}
                            }

							// Only one of the following status labels is drawn, in priority order:
							// poor efficiency, exhausted, paused constructor, knowledge output,
							// then attack modifier.
							if ((LastEnergyProduced > 0) && (UnitData.EnergyProduction > LastEnergyProduced))
							{
								var xy = GameForm.Instance.PointToCursor(LocationCenter.X, bounds.Y);
								xy.X -= 28;
								xy.Y += degraded;
								R.DrawTextBordered(Language.PoorEfficiency, xy.X, xy.Y, 10000, 10000,
													Configuration.ColorWhite, Configuration.ColorDarkRed, FontType.MediumInfo,
													false);
							}
							else if (IsResourceExhausted && (IsSelfBuilding == false))
							{
								var xy = GameForm.Instance.PointToCursor(LocationCenter.X, bounds.Y);
								xy.X -= 28;
								xy.Y += degraded;
								R.DrawTextBordered(Language.Exhausted, xy.X, xy.Y, 10000, 10000,
													Configuration.ColorWhite, Configuration.ColorDarkRed, FontType.MediumInfo,
													false);
							}
							else if ((IsSelfBuilding == false) && (BuyQueue != null) && (BuyQueue.Count > 0) &&
												Player.PauseAllConstructors)
							{
								var xy = GameForm.Instance.PointToCursor(LocationCenter.X, bounds.Y);
								xy.X -= 28;
								xy.Y += degraded;
								R.DrawTextBordered(Language.HoverPauseAll, xy.X, xy.Y, 10000, 10000,
													Configuration.ColorWhite, Configuration.ColorDarkRed, FontType.MediumInfo,
													false);
							}
							else if ((UnitData.EffectiveKnowledgeProduction > 0) && (CurrentPlanet != null) && (Player != null) && (IsSelfBuilding == false))
							{
								var txt = "0";
								// A planet with no entry in KnowledgeFromPlanets shows "0" rather
								// than failing the lookup.
								if (Player.KnowledgeFromPlanets.ContainsKey(CurrentPlanet.PlanetNumber))
								{
									txt = Player.KnowledgeFromPlanets[CurrentPlanet.PlanetNumber].ToString("#,##0");
								}
								var xy = GameForm.Instance.PointToCursor(LocationCenter.X, bounds.Y);
								// The text is shifted left 5 pixels per character, roughly
								// centering it; "1,250" moves 25 pixels.
								xy.X -= txt.Length * 5;
								xy.Y += degraded;
								R.DrawTextBordered(txt, xy.X, xy.Y, 10000, 10000,
													Configuration.KnowledgeColorInner, Configuration.KnowledgeColorOuter, FontType.MediumInfo,
													false);
							}
							else if (LastAttackModifier > 0)
							{
								// A modifier below 1 always shows. A modifier of 1 or more shows
								// only while Control is held. For example, 0.75 renders "75%" on
								// dark red; only values above 1 get dark green.
								if (DirectInputWrapper.KeyDownControl || (LastAttackModifier < 1))
								{
									var txt = (LastAttackModifier.ToDouble() * 100.0).ToString("0") + "%";
									var xy = GameForm.Instance.PointToCursor(LocationCenter.X, bounds.Y);
									xy.X -= txt.Length * 5;
									xy.Y += degraded;
									R.DrawTextBordered(txt, xy.X, xy.Y, 10000, 10000,
														Configuration.ColorWhite, LastAttackModifier > 1 ? Configuration.ColorDarkGreen : Configuration.ColorDarkRed, FontType.MediumInfo,
														false);
								}
							}
						}
						#endregion

						#region Draw recharge countdown clock
						// RechargeCount is in cycles, so dividing by CyclesPerSecond gives seconds
						// for the minutes string. It draws 18 pixels lower, the same spot as the
						// transport line.
						if (IsPlayerUnit && UnitData.ShowRechargeCountdown)
						{
							var xy = GameForm.Instance.PointToCursor(LocationCenter.X, bounds.Y);
							xy.X -= 28;
							R.DrawTextBordered(Configuration.ToMinutesString(RechargeCount/Configuration.CyclesPerSecond), xy.X, xy.Y + 18, 10000, 10000,
													Configuration.ColorWhite, Configuration.ColorDarkGray, FontType.MediumInfo,
													false);
						}
						#endregion

						#region Draw transport capacity
						if (IsPlayerUnit && (UnitData.TransportCapacity > 0) &&
							Player.AreSameTeam(PlayerNumber, GameForm.Instance.LocalPlayerNumber))
						{
							var xy = GameForm.Instance.PointToCursor(LocationCenter.X, bounds.Y);
							xy.X -= 28;
							// A null TransportObjects list is shown as 0 carried.
							R.DrawTextBordered("(" + (TransportObjects == null ? 0 : TransportObjects.Count) + " / " + UnitData.TransportCapacity + ")", xy.X, xy.Y + 18,
												10000, 10000,
													Configuration.ColorWhite, Configuration.ColorDeepSkyBlue, FontType.MediumInfo,
													false);
						}
						#endregion

						#region Draw gather point if any
						if (IsSelected && !Mat.IsPointEmpty(GatherPoint))
						{
							var img = GameForm.gatherPointImage;
							if (img != null)
							{
								// take center of gather point and subtract half w/h so that its placed upper-left margin at the center (flag basically))
								var adjXY = GameForm.Instance.PointToCursor(GatherPoint.X, GatherPoint.Y);
								// The gather-point image is centered on the point by subtracting
								// half its width and height.
								adjXY.X -= img.Width / 2;
								adjXY.Y -= img.Height / 2;
								R.DrawImage(img, adjXY.X, adjXY.Y, false, Configuration.ColorWhite);
							}
						}
						#endregion

					}
				}
				#endregion
			}
			else
			{
				#region Draw text below Wormholes and Energy Capsules, Crystal Deporists, etc.
				var xy = Point.Empty;
				// Non-unit objects only draw labels. Wormholes always show the destination name
				// when the link is visible; capsules and deposits show hover text only.
				switch (Type)
				{
					case ForegroundObjectType.Wormhole:
						if ((WormholeEndpoint == null) || (CurrentPlanet == null)) break;
						if (CurrentPlanet.LocalTeamCanSeeLinkTo(WormholeEndpoint))
						{
							var textColor = Configuration.ColorDarkSlateGray;
							// The label color reflects the destination as the local player last
							// saw it. A negative entry keeps the neutral slate gray.
							if (WormholeEndpoint.LastKnownControllingPlayers[GameForm.Instance.LocalPlayerNumber] >= 0)
							{
								if (Player.AreSameTeam(WormholeEndpoint.ControllingPlayer, GameForm.Instance.LocalPlayerNumber))
								{
									textColor = Configuration.ColorDarkGreen;
								}
								else
								{
									bool show = false;
									// Red warns of enemy warp gates at the destination, but only
									// when this planet has no warp jammers. Otherwise an
									// enemy-held destination is light salmon.
									if (CurrentPlanet.FgWarpJammers.Count == 0)
									{
										foreach (var wp in WormholeEndpoint.FgWarpGatesWave)
										{
											if (
												Player.AreSameTeam(wp.PlayerNumber,
												                   GameForm.Instance.LocalPlayerNumber) == false)
											{
												show = true;
												break;
											}
										}
									}
									if (show)
									{
										textColor = Configuration.ColorRed;
									}
									else if (WormholeEndpoint.ControllingPlayer >= 0)
									{
										textColor = Configuration.ColorLightSalmon;
									}
								}
							}

							// A negative priority for the local player omits the priority suffix.
							var prio = WormholeEndpoint.PlanetPriorities[GameForm.Instance.LocalPlayerNumber];
							xy = GameForm.Instance.PointToCursor(LocationCenter.X, bounds.Y);
							xy.X -= WormholeEndpoint.NameWidth/2;
							R.DrawTextBordered(WormholeEndpoint.Name + ((prio >= 0) ? Language.HoverPlanetPriority1 + prio + Language.HoverPlanetPriority2 : ""), xy.X,
												xy.Y,
												10000, 10000,
												Configuration.ColorWhite, textColor, FontType.MediumInfo, false);
						}
						if (CursorIsOver)
						{
							xy = GameForm.Instance.PointToCursor(LocationCenter.X, bounds.Y);
							xy.Y += 16;
							xy.X -= 130;
							R.DrawTextBordered(Language.HoverWormhole, xy.X,
							                   xy.Y,
							                   10000, 10000,
							                   Configuration.ColorA120White, Configuration.ColorA120DarkSlateGray,
							                   FontType.MediumInfo, false);
						}
						break;
					case ForegroundObjectType.EnergyCapsule:
						if (CursorIsOver == false) break;

						// The metal hint is skipped when a metal harvester already sits at exactly
						// this center, so it shows only on unclaimed capsules.
						var found = false;
						foreach (var h in CurrentPlanet.FgMetalHarvesters)
						{
							if (h.LocationCenter == LocationCenter)
							{
								found = true;
								break;
							}
						}
						if (found) break;

						xy = GameForm.Instance.PointToCursor(LocationCenter.X, bounds.Y);
						xy.X -= 70;
						R.DrawTextBordered(Language.HoverMetal, xy.X,
													xy.Y,
													10000, 10000,
													Configuration.ColorA120White, Configuration.ColorA120DarkSlateGray,
												FontType.MediumInfo, false);
						break;
					case ForegroundObjectType.CrystalDeposit:
						if (CursorIsOver == false) break;
						
						// found is reused from the capsule case; the crystal check applies the
						// same exact-center test against crystal harvesters.
						found = false;
						foreach (var h in CurrentPlanet.FgCrystalHarvesters)
						{
							if (h.LocationCenter == LocationCenter)
							{
								found = true;
								break;
							}
						}
						if (found == false)
						{
							xy = GameForm.Instance.PointToCursor(LocationCenter.X, bounds.Y);
							xy.X -= 70;
							R.DrawTextBordered(Language.HoverCrystal, xy.X,
													xy.Y,
													10000, 10000,
													Configuration.ColorA120White, Configuration.ColorA120DarkSlateGray,
												FontType.MediumInfo, false);
						}
						break;
				}
				#endregion
			}
		}
        /// <summary>
        /// Appends this object's state as one line. Each field is a two-digit key followed by its
        /// value or ':'-separated values, and fields are joined by '|'. Objects that are neither
        /// player units nor persisted, or that have a negative number, append nothing, not even the
        /// newline.
        /// </summary>
        public void CreateStateString(System.Text.StringBuilder Builder)
        {
			if ((IsPlayerUnit == false) && (IsPersisted == false)) return;
			if (FGObjectNumber < 0) return;

			// The starting length is passed to every helper so the first field of this line gets
			// no leading '|', even when Builder already holds earlier lines.
			int startingBuilderLength = Builder.Length;
			var first = true;

			// Field 00 is always written first. The planet is the cold-storage planet if set, else
			// the current planet, else -1. For example, it might read "0012:100:200:3:5:1:40".
			AddStateStringValues(Builder, startingBuilderLength, "00", FGObjectNumber, bounds.X, bounds.Y, ColdStoragePlanet != null ? ColdStoragePlanet.PlanetNumber : (CurrentPlanet == null ? -1 : CurrentPlanet.PlanetNumber),
								(int)Type, PlayerNumber,
								ExistedSinceGameSecond);
			if (GuardingObject != null) AddStateStringValue(Builder, startingBuilderLength, "01", GuardingObject.FGObjectNumber);
			if ((CloakingPartialCount > 0) || (CloakingRechargeCount > 0)) AddStateStringValues(Builder, startingBuilderLength, "02", CloakingPartialCount, CloakingRechargeCount);
			// Rotation is stored only for movers that neither rotate to target nor have a rotation
			// speed. It is written as the raw fixed-point value.
			if (IsPlayerUnit && (UnitData.MoveSpeed > 0) && (UnitData.RotatesToTarget == false) && (UnitData.RotationSpeed == Mat.Zero))
				AddStateStringValue(Builder, startingBuilderLength, "03", Rotation.RawValue);
			if (IsPlayerUnit && (Health < UnitData.MaxHealth))
				AddStateStringValue(Builder, startingBuilderLength, "04", Health);
			if (RechargeCount > 0)
				AddStateStringValue(Builder, startingBuilderLength, "05", RechargeCount);
			// An empty value writes the bare key, such as "|06", as a presence flag.
			if (IsSelfBuilding)
				AddStateStringValue(Builder, startingBuilderLength, "06", "");
			if (BuildPointsGathered > Mat.Zero)
				AddStateStringValue(Builder, startingBuilderLength, "07", BuildPointsGathered.RawValue);
			if (nextBuildType != ForegroundObjectType.None)
				AddStateStringValue(Builder, startingBuilderLength, "08", (int)nextBuildType);
			if (isBuyQueueEnabled == false)
				AddStateStringValue(Builder, startingBuilderLength, "09", "");
			// List fields write the key with the first element, then append further elements with
			// ':'. Each buy-queue entry supplies its own comma string, so entries read like
			// "10a,b:c,d".
			if ((BuyQueue != null) && (BuyQueue.Count > 0))
			{
				first = true;
				foreach (var bq in BuyQueue)
				{
					if (first)
					{
						first = false;
						AddStateStringValue(Builder, startingBuilderLength, "10", bq.GetCommaString());
					}
					else
					{
						Builder.Append(":");
						Builder.Append(bq.GetCommaString());
					}
				}
			}
			if (ControlGroup != null)
			{
				first = true;
				for (var p = 0; p < 10; p++)
				{
					if (ControlGroup[p])
					{
						if (first)
						{
							first = false;
							AddStateStringValues(Builder, startingBuilderLength, "11", p);
						}
						else
						{
							Builder.Append(":");
							Builder.Append(p);
						}
					}
				}
			}
			if (IsBuyQueueLooping)
				AddStateStringValue(Builder, startingBuilderLength, "12", "");
			if (!Mat.IsPointEmpty(GatherPoint))
				AddStateStringValues(Builder, startingBuilderLength, "13", GatherPoint.X,
									GatherPoint.Y);
			if ((ObjectToKill != null) && ObjectToKillSetByPlayer)
				AddStateStringValue(Builder, startingBuilderLength, "14", ObjectToKill.FGObjectNumber);
			if ((ObjectToAssist != null) && ObjectToAssistSetByPlayer)
				AddStateStringValue(Builder, startingBuilderLength, "15", ObjectToAssist.FGObjectNumber);
			if (TractorBeamObjects != null)
			{
				first = true;
				foreach (var t in TractorBeamObjects)
				{
					if (first)
					{
						first = false;
						AddStateStringValue(Builder, startingBuilderLength, "16", t.FGObjectNumber);
					}
					else
					{
						Builder.Append(":");
						Builder.Append(t.FGObjectNumber);
					}
				}
			}
			// The last-shot time is kept only if it is within 6 game seconds of now.
			if ((LastShotFiredGameSecond > 0) && (LastShotFiredGameSecond >= (GameForm.Instance.GameSecond - 6)))
				AddStateStringValue(Builder, startingBuilderLength, "17", LastShotFiredGameSecond);
			if (LastDamagedGameSecond > 0)
			{
				// The last-damaged window is 6 seconds for human or no-owner objects and 30 for AI
				// players.
				if (LastDamagedGameSecond >=
					(GameForm.Instance.GameSecond - ((Player == null) || (Player.Type != PlayerType.AI) ? 6 : 30)))
				{
					AddStateStringValue(Builder, startingBuilderLength, "18", LastDamagedGameSecond);
				}
			}
			if (!Mat.IsPointEmpty(DestinationPoint))
				AddStateStringValues(Builder, startingBuilderLength, "19", DestinationPoint.X,
									DestinationPoint.Y);
			if (IsSpecialForces)
				AddStateStringValue(Builder, startingBuilderLength, "20", "");
			if (IsDestinationAIBlocking)
				AddStateStringValue(Builder, startingBuilderLength, "21", "");
			if (EngineDamage > 0)
				AddStateStringValue(Builder, startingBuilderLength, "22", EngineDamage);
			if (IsSettledAtLocation && IsPlayerUnit && (UnitData.MoveSpeed > 0))
				AddStateStringValue(Builder, startingBuilderLength, "23", "");
			if (IsAttackMoving)
				AddStateStringValue(Builder, startingBuilderLength, "24", "");
			if (IsDestinationSetByPlayer)
				AddStateStringValue(Builder, startingBuilderLength, "25", "");
			if (!Mat.IsPointEmpty(AttackMovePoint))
				AddStateStringValues(Builder, startingBuilderLength, "26", AttackMovePoint.X,
									AttackMovePoint.Y);
			if (CurrentCommands != null)
			{
				if ((Player == null) || (Player.Type != PlayerType.AI)) //AI plans its own commands
				{
					first = true;
					foreach (var c in CurrentCommands)
					{
						// Each command writes its own separator. first flips only once a command
						// actually appends text, so a command that writes nothing does not consume
						// the "|27" header.
						var before = Builder.Length;
						c.CreateStateString(Builder, first ? "|27" : ":");
						if (before != Builder.Length)
						{
							if (first)
								first = false;
						}
					}
				}
			}
			if (ParalysisCount > 0)
				AddStateStringValue(Builder, startingBuilderLength, "28", ParalysisCount);
			if (OverridingSpeed > 0)
				AddStateStringValue(Builder, startingBuilderLength, "29", OverridingSpeed);
			if (IsFreeRoaming)
				AddStateStringValue(Builder, startingBuilderLength, "30", "");
			if (TransportObjects != null)
			{
				first = true;
				foreach (var t in TransportObjects)
				{
					if (first)
					{
						first = false;
						AddStateStringValue(Builder, startingBuilderLength, "31", t.FGObjectNumber);
					}
					else
					{
						Builder.Append(":");
						Builder.Append(t.FGObjectNumber);
					}
				}
			}
			if (ObjectToTransport != null)
				AddStateStringValue(Builder, startingBuilderLength, "32", ObjectToTransport.FGObjectNumber);
			if (!Mat.IsPointEmpty(WaitPoint))
				AddStateStringValues(Builder, startingBuilderLength, "33", WaitPoint.X, WaitPoint.Y);
			if (NextBuildFGObjectNumber > 0)
				AddStateStringValue(Builder, startingBuilderLength, "34", NextBuildFGObjectNumber);
			if (PreferredTargetType != ForegroundObjectType.None)
				AddStateStringValue(Builder, startingBuilderLength, "35", (int)PreferredTargetType);
			if (ActionStatus != ActionStatus.Normal)
				AddStateStringValue(Builder, startingBuilderLength, "36", (int)ActionStatus);
			if (ToBeRegeneratedOnAnotherPlanet)
				AddStateStringValue(Builder, startingBuilderLength, "37", "");
			if (LastPerPlanetTimerStarted > 0)
				AddStateStringValue(Builder, startingBuilderLength, "38", LastPerPlanetTimerStarted);
			if (InvisibilityCloakFailCount > 0)
				AddStateStringValue(Builder, startingBuilderLength, "39", InvisibilityCloakFailCount);
			if ((FormationOffsetX != 0) || (FormationOffsetY != 0))
				AddStateStringValues(Builder, startingBuilderLength, "40", FormationOffsetX, FormationOffsetY);
			if (BuildIncrementsSkippedSinceLastBuildIncrement > 0)
				AddStateStringValue(Builder, startingBuilderLength, "41", BuildIncrementsSkippedSinceLastBuildIncrement);
			// Module slots are written only for units with attachment points. Empty slots use
			// SERIALIZED_NULL so positions stay aligned with the 43 mapping list that follows.
			if (IsPlayerUnit && (UnitData.ShipAttachmentPoints != null) && (UnitData.ShipAttachmentPoints.Length > 0))
			{
				first = true;
				foreach (var unit in Modules)
				{
					if (first)
					{
						first = false;
						AddStateStringValue(Builder, startingBuilderLength, "42", unit == null ? SERIALIZED_NULL : unit.FGObjectNumber.ToString());
					}
					else
					{
						Builder.Append(":");
						Builder.Append(unit == null ? SERIALIZED_NULL : unit.FGObjectNumber.ToString());
					}
				}
				first = true;
				foreach (var t in LastModuleTypeToAttachmentPointMappings)
				{
					if (first)
					{
						first = false;
						AddStateStringValue(Builder, startingBuilderLength, "43", (int)t);
					}
					else
					{
						Builder.Append(":");
						Builder.Append((int)t);
					}
				}
			}
			if (Unloading)
				AddStateStringValue(Builder, startingBuilderLength, "44", "");
			if (LastTransportUnloadGameSecond > 0)
				AddStateStringValue(Builder, startingBuilderLength, "45", LastTransportUnloadGameSecond);
			// The newline ends this object's record so the next object starts a fresh line.
			Builder.Append("\n");
        }
	    /// <summary>
	    /// Writes one keyed field. A '|' is added only if this object's line already has content.
	    /// The key must be exactly two characters, otherwise an exception is thrown.
	    /// </summary>
	    private void AddStateStringValue(StringBuilder Builder, int StartingBuilderLength, string Prefix, object Value)
        {
            if (StartingBuilderLength != Builder.Length)
            {
                Builder.Append("|");
            }
            if (Prefix.Length != 2)
            {
                throw new Exception("Invalid prefix '" + Prefix + "'!");
            }
            Builder.Append(Prefix);
            Builder.Append(Value.ToString());
        }
        /// <summary>
        /// Same as AddStateStringValue but joins several values with ':'. For example, key "13"
        /// with 50 and 80 appends "1350:80".
        /// </summary>
        private void AddStateStringValues(StringBuilder Builder, int StartingBuilderLength, string Prefix, params object[] Values)
        {
            if (StartingBuilderLength != Builder.Length)
            {
                Builder.Append("|");
            }
            if (Prefix.Length != 2)
            {
                throw new Exception("Invalid prefix '" + Prefix + "'!");
            }
            Builder.Append(Prefix);
            var first = true;
            foreach (var Value in Values)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
					Builder.Append(":");
                }
                Builder.Append(Value.ToString());
            }
        }
		#endregion
	}
}
