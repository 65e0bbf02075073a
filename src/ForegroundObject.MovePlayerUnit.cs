/*
 * Runs one game tick for a unit that is on a planet, and returns early at several points. Early
 * steps run every tick: damage smoke, the cloak fail counter, paralysis, the self-building check,
 * cooldown timers and regeneration. Paralysis and self-building stop everything after them. When
 * RecalculateFull is set, the method recomputes the speed cap and the steering: waypoints,
 * commands, transport, tractor beams, repair tugs and assistance. A fade-out finishes a wormhole
 * jump and returns before any normal movement. Otherwise the unit takes one movement step and
 * checks mine collisions, then returns. FadeInAmount (0 to 255, changed by 7 per tick) and the
 * cached step LastMovedX/LastMovedY carry over from one tick to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SlimDX;
using SlimDX.Direct3D9;
using Point = System.Drawing.Point;

namespace AIWar
{
	public partial class ForegroundObject
	{
		/// <summary>
		/// RecalculateFull picks between the costly pass and a cheap pass. The costly pass redoes
		/// the speed cap, steering, command completion and a fresh step vector. The cheap pass
		/// mostly reuses the last step.
		/// </summary>
		public void MovePlayerUnit(bool RecalculateFull)
		{
			// Every later step reads data from the planet or its rollup, so a unit with no planet
			// gets no update at all.
			if (CurrentPlanet == null)
			{
				return;
			}

			// Smoke needs all of these: a LoneUnitRadius of at least 60, building finished, not
			// unofficial mobile military, some health lost, and smoke enabled. The planet must be
			// the one on screen, and the unit must be on the local player's team or be uncloaked
			// under normal fog.
			if (UnitData.LoneUnitRadius >= 60 && !IsSelfBuilding)
			{
				if (!UnitData.IsUnofficialMobileMilitary)
				{
					if (Health < UnitData.MaxHealth)
					{
						if (!GameForm.Instance.GameSettings.DisableDamagedShipSmoke)
						{
							if (object.ReferenceEquals(CurrentPlanet, GameForm.Instance.CurrentPlanet))
							{
								if (Player.AreSameTeam(PlayerNumber, GameForm.Instance.LocalPlayerNumber) || (CloakingLevel == CloakingLevel.None && GameForm.Instance.currentVis == FoWVisibilityType.Normal))
								{
									FInt healthPercentage = (FInt)Health / (FInt)UnitData.MaxHealth;
									// Negative health is clamped to zero, so the fraction can
									// never fall below the smoke thresholds in a way that skips
									// them.
									if (healthPercentage < 0)
									{
										healthPercentage = Mat.Zero;
									}
									// Larger and moving ships emit more puffs per tick. With
									// radius 300 a moving ship gets 8 and a still one 6. With
									// radius 110 a moving ship gets 2 and a still one stays at 1.
									// Radius 512 and up always gets 12.
									int smokeCount = 1;
									if (UnitData.LoneUnitRadius >= 512) //UR stuff
									{
										smokeCount = 12;
									}
									else if (UnitData.LoneUnitRadius >= 256) //big
									{
										if (IsMoving)
										{
											smokeCount = 8;
										}
										else
										{
											smokeCount = 6;
										}
									}
									else if (UnitData.LoneUnitRadius >= 120) //medium large
									{
										if (IsMoving)
										{
											smokeCount = 3;
										}
										else
										{
											smokeCount = 2;
										}
									}
									else if (UnitData.LoneUnitRadius >= 100) //medium small
									{
										if (IsMoving)
										{
											smokeCount = 2;
										}
									}

									// Below the lower threshold each puff is emitted with true,
									// and between the two thresholds with false. Above the upper
									// threshold no smoke is emitted, even though the unit is
									// damaged.
									if (healthPercentage <= FInt.FromParts(0, 333))
									{
										for (int i = 0; i < smokeCount; i++)
										{
											EmitDamageSmoke(true);
										}
									}
									else if (healthPercentage <= FInt.FromParts(0, 666))
									{
										for (int i = 0; i < smokeCount; i++)
										{
											EmitDamageSmoke(false);
										}
									}
								}
							}
						}
					}
				}
			}

			// For units with an invisibility cloak timer, the counter is reset to zero on a planet
			// their team controls. On any other planet it grows by one each tick.
			if (UnitData.InvisibilityCloakTimer > 0)
			{
				if (CurrentPlanet != null)
				{
					if (Player.AreSameTeam(CurrentPlanet.ControllingPlayer, PlayerNumber))
					{
						InvisibilityCloakFailCount = 0;
					}
					else
					{
						InvisibilityCloakFailCount++;
					}
				}
			}

			// A paralysed unit counts down one per tick and has its force field switched off. It
			// keeps fading in by 7, capped at 255, and then skips everything else, including
			// timers, regen and movement. A ParalysisCount of 3 blocks three ticks.
			if (ParalysisCount > 0)
			{
				ParalysisCount--;
				IsForceFieldOn = false;

				if (FadeInAmount < 255)
				{
					FadeInAmount += 7;
					if (FadeInAmount > 255)
					{
						FadeInAmount = 255;
					}
				}

				return;
			}

			// A unit still building itself does no steering or movement, and is marked as out of
			// assistance range.
			if (IsSelfBuilding)
			{
				IsInAssistanceRange = false;
				return;
			}


			// Other combat styles count the weapon recharge down by two per tick. The guard for a
			// count of 1 keeps it from reaching -1. For example, 5 goes to 3, then 1, then 0.
			// Normal style and constant-rate units count down by one.
			if (RechargeCount > 0) //attack
			{
				if (GameForm.Instance.Options.CurrentCombatStyle == CombatStyle.Normal || RechargeCount == 1 || UnitData.RechargeRateIsConstant)
				{
					RechargeCount--;
				}
				else
				{
					RechargeCount -= 2;
				}
			}
			if (CloakingRechargeCount > 0) // cloaking
			{
				CloakingRechargeCount--;
			}
			if (CloakingPartialCount > 0) // cloaking
			{
				CloakingPartialCount--;
			}
			if (BeamWeaponCount > 0) // attack (beam)
			{
				BeamWeaponCount--;
			}

			//regen
			if (UnitData.RegenRate != 0)
			{
				// Positive regen can require a friendly, supplied planet. It also waits after the
				// last damage: 6 game seconds for non-AI owners and 30 for AI owners. A human unit
				// damaged at second 100 first regains health at second 107, since 106 < 107.
				if (UnitData.RegenRate > 0)
				{
					if (!UnitData.RequiresFriendlyPlanetWithSupplyToRegen || (CurrentPlanet != null && CurrentRollup != null && Player.AreSameTeam(PlayerNumber, CurrentPlanet.ControllingPlayer) && CurrentRollup.HasSupply))
					{
						if (Health < UnitData.MaxHealth)
						{
                            if (this.Player == null || this.Player.Type != PlayerType.AI)
                            {
							    if (LastDamagedGameSecond + 6 < GameForm.Instance.GameSecond)
                                    Health += UnitData.RegenRate;
                            }
                            else
                            {
                                if (LastDamagedGameSecond + 30 < GameForm.Instance.GameSecond)
                                    Health += UnitData.RegenRate;
                            }
						}
					}
				}
				else
				{
					// Negative regen drains health every tick with no conditions, and marks the
					// unit for removal once health reaches zero.
					Health += UnitData.RegenRate;
					if (Health <= 0)
					{
						SetToBeRemoved(true);
					}
				}
			}
			CheckExecCommands();
			// The speed cap is rebuilt only on full passes, and 0 means uncapped. Any gravity
			// drill on the planet starts the cap at 8. Each finished, enabled gravitator whose
			// CounterShooterRadius reaches this unit then replaces the cap if its beam speed is
			// lower or the cap is still 0. For example, a drill plus an in-range gravitator at 4
			// gives 4, while one at 10 is ignored.
			if (RecalculateFull && CurrentPlanet != null)
			{
				LastSpeedCap = 0;
				if (CurrentPlanet.FgGravityDrills.Count > 0)
				{
					LastSpeedCap = 8;
				}
				foreach (ForegroundObject fg in CurrentPlanet.FgGravitations)
				{
                    if (!fg.IsSelfBuilding && fg.IsBuyQueueEnabled)
					{
						if (fg.UnitData.GravitationalBeamMaxSpeed < LastSpeedCap || LastSpeedCap == 0)
						{
							if (fg.UnitData.CounterShooterRadius >= Mat.ApproxDistanceBetweenPointsFast(LocationCenter, fg.LocationCenter))
							{
								LastSpeedCap = fg.UnitData.GravitationalBeamMaxSpeed;
							}
						}
					}
				}
			}

			// Fading out lowers FadeInAmount by 7 per tick, so from 255 it takes 37 ticks to reach
			// zero. At zero, a pending wormhole jump is carried out. This branch always restores
			// OverridingSpeed and returns, so no normal movement happens on these ticks.
			if (IsFadingOut || FadingOutToWormhole != null)
			{
				int oldOverridingSpeed = OverridingSpeed;
				FadeInAmount -= 7;
				if (FadeInAmount <= 0)
				{
					FadeInAmount = 0;
					IsFadingOut = false;
					IsAIRefreshNeeded = true;
					if (FadingOutToWormhole != null) // at fully faded
					{
						// The wormhole's planet is read before FadingOutToWormhole is cleared. It
						// is used later to compare the old and new planets and to find the
						// wormhole leading back.
						Planet origPlanet = FadingOutToWormhole.CurrentPlanet;

						ClearDestination(true);

						ParalysisCount = 0;

						LastPerPlanetTimerStarted = 0;
						// CurrentPlanet is still the departure planet here, so this sound plays
						// for viewers of the planet being left.
						if (object.ReferenceEquals(CurrentPlanet, GameForm.Instance.CurrentPlanet))
						{
							if (Player.AreSameTeam(GameForm.Instance.LocalPlayerNumber, PlayerNumber))
							{
								GameForm.Instance.PlaySound("WarpIn", SoundType.ShipSounds);
							}
							else
							{
								GameForm.Instance.PlaySound("WarpInEnemy", SoundType.ShipSounds);
							}
						}

						// Both flags are saved before SetCurrentPlanet, and the arrival branches
						// below write them back.
						bool isFreeRoaming = IsFreeRoaming;
						bool isAttackMoving = IsAttackMoving;
						SetCurrentPlanet(FadingOutToWormhole.WormholeEndpoint, true, true);
						FadingOutToWormhole = null;

						// Player units lose MaxHealth × rate each hop that lands in an unsupplied
						// rollup. With 1000 max health and a rate of 0.1, that is 100 health.
						// Reaching zero explodes the unit.
						if (IsPlayerUnit) //Attrition for being away from supply, which normally just lasts for one wormhole hop
						{
							if (UnitData.AttritionRatePerWormholeHopToPlanetOutOfSupply != Mat.Zero)
							{
								if (CurrentRollup != null)
								{
									if (!CurrentRollup.HasSupply)
									{
										int origHealth = Health;
										FInt losslol = (FInt)UnitData.MaxHealth * UnitData.AttritionRatePerWormholeHopToPlanetOutOfSupply;
										Health = origHealth - losslol.ToInt();
										if (Health <= 0)
										{
											Explode();
											SetToBeRemoved(true);
										}
									}
								}
							}
						}
						IsAIRefreshNeeded = true;
						if (!object.ReferenceEquals(origPlanet, CurrentPlanet)) //Moving to a different planet via wormhole
						{
							// A trade ship leaving a planet whose command station belongs to an AI
							// occasionally makes that AI buy a trader. This happens on a Next(0,
							// 1000) roll of at most 10. Only the host sends the AIBuyShip command,
							// so the purchase is issued once.
							if (Type == ForegroundObjectType.ZenithTradeShip && origPlanet.OrbitalCommandStation != null && origPlanet.OrbitalCommandStation.Player != null && origPlanet.OrbitalCommandStation.Player.Type == PlayerType.AI)
							{
								Point pt = origPlanet.OrbitalCommandStation.LocationCenter;
								Buy buy = origPlanet.OrbitalCommandStation.Player.AIBuyCategoriesBase[BuyCategory.TradersAI];
								if (buy.SubTypes.Count > 0 && GameForm.Instance.GameRandom.Next(0, 1000) <= 10)
								{
									ForegroundObjectType fgType = buy.SubTypes[GameForm.Instance.GameRandom.Next(0, buy.SubTypes.Count)];


									if (GameForm.Instance.IsGameHost)
									{
										GameCommand tc = GameCommand.Create(GameCommandType.AIBuyShip, false);
										tc.Fill(-1, (int)fgType, origPlanet.OrbitalCommandStation.Player.Number, origPlanet.PlanetNumber, pt.X, pt.Y, -34);
										GameForm.Instance.RequestGameCommand(tc);
									}
								}
							}
						}

						// CurrentPlanet is now the arrival planet, so this sound plays for viewers
						// of the destination.
						if (object.ReferenceEquals(CurrentPlanet, GameForm.Instance.CurrentPlanet))
						{
							if (Player.AreSameTeam(GameForm.Instance.LocalPlayerNumber, PlayerNumber))
							{
								GameForm.Instance.PlaySound("WarpOut", SoundType.ShipSounds);
							}
							else
							{
								GameForm.Instance.PlaySound("WarpOutEnemy", SoundType.ShipSounds);
							}
						}
						// The unit appears at the new planet's wormhole that leads back to its
						// origin. If there is none, it appears at (0,0).
						ForegroundObject wormholeTo = GetWormholeToPlanet(origPlanet);
						if (wormholeTo != null)
						{
							LocationCenter = wormholeTo.LocationCenter;
						}
						else
						{
							LocationCenter = new Point(0, 0);
						}

						// Objects held in this unit's tractor beam move to the same spot, so they
						// arrive with it.
						if (TractorBeamObjects != null)
						{
							if (TractorBeamObjects.Count > 0)
							{
								foreach (ForegroundObject fg in TractorBeamObjects)
								{
									fg.LocationCenter = LocationCenter;
								}
							}
						}

						// hasCommand is true only when a queued Wormhole command targets another
						// planet, meaning the journey continues and the arrival behaviour below is
						// skipped.
						bool hasCommand = false;
						if (CurrentCommands != null && CurrentCommands.Count > 0)
						{
							foreach (UnitCommand uc in CurrentCommands)
							{
								if (uc.Type == UnitCommandType.Wormhole)
								{
									if (!object.ReferenceEquals(uc.TargetPlanet, CurrentPlanet))
									{
										hasCommand = true;
										break;
									}
								}
							}
						}

						// When the journey ends, or the unit is roaming or attack-moving, it picks
						// one of three actions: evade, go to a rally post, or anchor its
						// attack-move at a safe point.
						if (!hasCommand || isFreeRoaming || isAttackMoving)
						{
							if (UnitData.EvadeAtWormholeEnds && (Player == null || CurrentPlanet == null || !Player.AreSameTeam(PlayerNumber, CurrentPlanet.ControllingPlayer) || Player.GetUnitTypeCount(ForegroundObjectType.ControlNodeNoEvadeBehaviorOnFriendlyPlanets) == 0))
							{

								// Evading sends the unit 80000 units out from (0,0) along the line
								// through its arrival point. For example, arriving at (1000,0)
								// gives an angle of 0 and a destination of (80000,0).
								FInt angle = Mat.AngleBetweenPointsRadians(new Point(0, 0), LocationCenter);
								Point pt = new Point(0, 0);
								pt.Y += (80000 * Mat.Sin(angle)).IntValue;
								pt.X += (80000 * Mat.Cos(angle)).IntValue;
								SetDestination(pt, false, false);
							}
							else if (CurrentRollup != null && Player.GetUnitTypeCount(ForegroundObjectType.ControlNodeNoRallyingToAlliedRallyPost) == 0 && CurrentRollup.AlliedRallyPosts.Count > 0 || Player.GetUnitTypeCount(ForegroundObjectType.ControlNodeNoRallyingToAlliedRallyPost) > 0 && CurrentRollup.MyRallyPosts.Count > 0)
							{
								// Owning the no-allied-rally control node limits the choice to
								// this player's own rally posts. Otherwise a random allied post is
								// picked. The roam flags are written back after SetDestination,
								// and the anchor is set again.
								Point destPoint;
								if (Player.GetUnitTypeCount(ForegroundObjectType.ControlNodeNoRallyingToAlliedRallyPost) > 0)
								{
									destPoint = CurrentRollup.MyRallyPosts[GameForm.Instance.GameRandom.Next(0, CurrentRollup.MyRallyPosts.Count)].LocationCenter;
								}
								else
								{
									destPoint = CurrentRollup.AlliedRallyPosts[GameForm.Instance.GameRandom.Next(0, CurrentRollup.AlliedRallyPosts.Count)].LocationCenter;
								}

								if (isFreeRoaming || isAttackMoving)
								{
									AttackMovePoint = destPoint;
								}

								SetDestination(destPoint, false, false);
								IsFreeRoaming = isFreeRoaming;
								IsAttackMoving = isAttackMoving;
								if (IsFreeRoaming || IsAttackMoving)
								{
									AttackMovePoint = destPoint;
								}
							}
							else if (isFreeRoaming || isAttackMoving)
							{
								// A roaming unit with nowhere to rally anchors on its team's
								// command station, or failing that on its arrival point.
								if (CurrentPlanet != null && CurrentPlanet.OrbitalCommandStation != null && Player.AreSameTeam(CurrentPlanet.OrbitalCommandStation.PlayerNumber, PlayerNumber))
								{
									AttackMovePoint = CurrentPlanet.OrbitalCommandStation.LocationCenter;
								}
								else
								{
									AttackMovePoint = LocationCenter;
								}
								IsFreeRoaming = isFreeRoaming;
								IsAttackMoving = isAttackMoving;
							}
						}

						// On the host, one SendReinforcementsToPlanet command is queued per
						// reinforcement count. Its fields are joined with "|": the AI player, the
						// current second + 10, progression, tech level and planet number.
						if (UnitData.AIReinforcesWhenEntersAIPlanet > 0 && CurrentPlanet != null && CurrentPlanet.OrbitalCommandStation != null && CurrentPlanet.OrbitalCommandStation.Player != null && CurrentPlanet.OrbitalCommandStation.Player.Type == PlayerType.AI)
						{
							if (GameForm.Instance.IsGameHost)
							{
								for (int i = 0; i < UnitData.AIReinforcesWhenEntersAIPlanet; i++)
								{
									AILoop.Instance.QueueAICommand(AICommand.Create("SendReinforcementsToPlanet", CurrentPlanet.OrbitalCommandStation.PlayerNumber + "|" + (GameForm.Instance.GameSecond + 10) + "|" + CurrentPlanet.OrbitalCommandStation.Player.AIProgressionLevelEffective + "|" + CurrentPlanet.OrbitalCommandStation.Player.AITechLevel + "|" + CurrentPlanet.PlanetNumber));
								}
							}
						}

						// With no further wormhole leg, astro trains head to the first
						// AstroTrainStation and trade ships to the command station. Special forces
						// head to the first SpecialForcesCommandPost. The destination is marked as
						// AI-set and AI-blocking.
						if (!hasCommand)
						{
							ForegroundObject fgo = null;
							if (UnitData.ShipType == ShipType.Astro_Train)
							{
								foreach (ForegroundObject fg in CurrentPlanet.FgPlayerUnits)
								{
									if (fg.Type == ForegroundObjectType.AstroTrainStation)
									{
										fgo = fg;
										break;
									}
								}
							}
							else if (UnitData.Type == ForegroundObjectType.ZenithTradeShip)
							{

								fgo = CurrentPlanet.OrbitalCommandStation;
							}
							else if (IsSpecialForces)
							{
								foreach (ForegroundObject fg in CurrentPlanet.FgPlayerUnits)
								{
									if (fg.Type == ForegroundObjectType.SpecialForcesCommandPost)
									{
										fgo = fg;
										break;
									}
								}
							}
							if (fgo != null)
							{
								IsDestinationSetByPlayer = false;
								SetDestination(fgo.LocationCenter, false, false);
								IsDestinationAIBlocking = true;
							}
						}
					}

				}
				OverridingSpeed = oldOverridingSpeed;
				return;
			}

			// Outside a fade-out, units fade in by 7 per tick up to 255.
			if (FadeInAmount < 255)
			{
				FadeInAmount += 7;
				if (FadeInAmount > 255)
				{
					FadeInAmount = 255;
				}
			}

			// Units with a rotation speed spin by it each tick, unless they aim at a target they
			// currently have. They only spin while enabled and not camouflaged. Landing exactly on
			// π, π/2 or 3π/2 adds one more step. Passing 2π restarts at RotationSpeed instead of
			// wrapping the remainder.
			if (UnitData.RotationSpeed.RawValue != 0)
			{
				if (!UnitData.RotatesToTarget || ObjectToKill == null)
				{
                    if (IsBuyQueueEnabled && !IsCamouflaged)
                    {
                        Rotation += UnitData.RotationSpeed;
                        if (Rotation == Mat.PI || Rotation == Mat.HalfPIF || Rotation == Mat.ThreeHalfPIF)
                        {
                            Rotation += UnitData.RotationSpeed;
                        }
                        if (Rotation > Mat.TwoPIF)
                        {
                            Rotation = UnitData.RotationSpeed;
                        }
                    }
				}
			}

			// Each enemy attrition emitter in the rollup removes 1 health per tick, so three
			// emitters cost 3 per tick. Dying here ends the tick.
			if (CurrentRollup.EnemyAttritionEmitters.Count > 0)
			{
				Health -= CurrentRollup.EnemyAttritionEmitters.Count;
				if (Health <= 0)
				{
					Explode();
					SetToBeRemoved(true, true);
					return;
				}
			}

			// Self-attrition applies each tick while the rollup has no preventer of the required
			// type.
			if (UnitData.SelfAttritionIfNotNearThisType != 0)
			{
				if (CurrentRollup.GetNumberOfSelfAttritionPreventersOfType(UnitData.SelfAttritionIfNotNearThisType) == 0)
				{
					Health -= UnitData.SelfAttritionHealthAmount;
					if (Health <= 0)
					{
						Explode();
						SetToBeRemoved(true, true);
						return;
					}
				}
			}

			// Blade shooters that are ready to fire steer straight at their target, unless the
			// player chose the destination.
			if (UnitData.ShotIsBlades && ObjectToKill != null && RechargeCount == 0)
			{
				if (!IsDestinationSetByPlayer)
				{
					DestinationPoint = ObjectToKill.LocationCenter;
				}
			}

			// Trigger range for explode-on-contact units is the target's radius. For targets under
			// 256 it also adds this unit's radius and 100. For example, a target of 80 and a self
			// of 40 give 220. Inside that range the unit zeroes its health and is removed; outside
			// it, it chases.
			if (UnitData.ExplosionsEqualsDeath && ObjectToKill != null)
			{
				int killObjSize = ObjectToKill.UnitData.LoneUnitRadius;
				if (killObjSize < 256)
				{
					killObjSize += UnitData.LoneUnitRadius + 100;
				}
				if (Mat.BasicRangeCheck(LocationCenter, ObjectToKill.LocationCenter, killObjSize))
				{
					Health = 0;
					SetToBeRemoved(true);
				}
				else
				{
					DestinationPoint = ObjectToKill.LocationCenter;
				}
			}

			// Full-pass steering priority: the wait point, then waypoints, then the object to move
			// towards on the same planet, then the attack-move anchor.
			if (RecalculateFull)
			{
				if (!Mat.IsPointEmpty(WaitPoint))
				{
					// The unit is pulled back only once it drifts more than 6000 from its wait
					// point.
					int distance = Mat.ApproxDistanceBetweenPointsFast(LocationCenter, WaitPoint);
					if (distance > 6000)
					{
						SetDestination(WaitPoint, false, false);
					}
				}
				else if (!CheckWaypoints())
				{
					if (ObjectToMoveTowards != null && ObjectToMoveTowards.CurrentPlanet == CurrentPlanet)
					{
						IsDestinationSetByPlayer = false;
						SetDestination(ObjectToMoveTowards.LocationCenter, false, false);
					}
					else if (!Mat.IsPointEmpty(AttackMovePoint))
					{
						// The unit returns to its anchor only when idle. That means it is not
						// chasing, assisting or transporting, has found no target or has no attack
						// power, and is not a tug that is towing. It goes back when its
						// destination, or its position if it has none, is more than 2000 from the
						// anchor. Without attack-move or free-roam, the anchor is cleared.
						if (ObjectToKill == null || !ShouldChaseObjectToKill)
						{
							if (ObjectToAssist == null && ObjectToTransport == null)
							{
								if (FailedToFindAttackTarget || UnitData.AttackPower <= 0)
								{
									if (UnitData.MobileRepairTugBelowPercent <= 0 || ((ObjectToAssist == null) && (TractorBeamObjects == null || TractorBeamObjects.Count == 0)))
									{
										if (IsAttackMoving || IsFreeRoaming)
										{
											int neardist = Mat.ApproxDistanceBetweenPointsFast(Mat.IsPointEmpty(DestinationPoint) ? LocationCenter : DestinationPoint, AttackMovePoint);
											if (neardist > 2000)
											{
												SetDestination(AttackMovePoint, false, false);
											}
										}
										else
										{
											AttackMovePoint = new Point(0, 0);
										}
									}
								}
							}
						}
					}
				}

				if (CurrentCommands != null && CurrentCommands.Count > 0)
				{
					// The index only advances when a command stays, because RemoveCommand shifts
					// later commands down. The first command is flagged to CheckCompletion through
					// i == 0.
					for (int i = 0; i < CurrentCommands.Count;)
					{
						UnitCommand uc = CurrentCommands[i];
						uc.CheckCompletion(this, i == 0);
						if (uc.ToBeRemoved)
						{
							RemoveCommand(uc);
						}
						else
						{
							i++;
						}
					}
				}


				if (ObjectToTransport != null)
				{
					// A transport target is dropped once it is removed, dead or on another planet.
					if (ObjectToTransport.ToBeRemoved || ObjectToTransport.Health <= 0 || !object.ReferenceEquals(ObjectToTransport.CurrentPlanet, CurrentPlanet))
					{
						ObjectToTransport = null;
					}
					else
					{
						// Pickup range is the sum of both radii when both are player units, with a
						// minimum of 100. Teleporting transports multiply it by 10. For example,
						// radii 30 + 40 give 100, and a teleporter gets 1000.
						int wrongRangeNumber = 0;
                        if (IsPlayerUnit && ObjectToTransport.IsPlayerUnit)
                            wrongRangeNumber = UnitData.LoneUnitRadius + ObjectToTransport.UnitData.LoneUnitRadius;
						if (wrongRangeNumber < 100)
						{
							wrongRangeNumber = 100;
						}
						if (IsPlayerUnit && UnitData.UsesTeleportation)
						{
							wrongRangeNumber *= 10;
						}
						if (Mat.ApproxDistanceBetweenPointsFast(LocationCenter, ObjectToTransport.LocationCenter) > wrongRangeNumber)
						{
							SetDestination(ObjectToTransport.LocationCenter, false, true);
						}
						else
						{
							TransportingObject = ObjectToTransport;
							ObjectToTransport = null;
							if (CurrentPlanet == null)
							{
								ClearCommands(true, false, false);
								return;
							}
						}
					}
				}

				if (TractorBeamObjects != null && TractorBeamObjects.Count > 0)
				{
					// A towed object is pulled back whenever it is farther than the beam range
					// plus both radii. For example, range 200, own radius 50 and towed radius 30
					// give a limit of 280.
					int tractorLength = UnitData.TractorBeamRange + UnitData.LoneUnitRadius;
					foreach (ForegroundObject tObject in TractorBeamObjects)
					{
						int recolDist = tractorLength + tObject.UnitData.LoneUnitRadius;
						recolDist -= Mat.ApproxDistanceBetweenPointsFast(tObject.LocationCenter, LocationCenter);
						if (recolDist < 0)
						{
							tObject.LocationCenter = Mat.BringPointsTogether(tObject.LocationCenter, LocationCenter, tractorLength + tObject.UnitData.LoneUnitRadius, tObject.UnitData.LoneUnitRadius);
						}
					}
				}

				#region Mobile Repair Tug behavior
				// Tugs always get a tractor list. While towing, the tug drops its assist target
				// and checks that its repair station is alive and usable, finding a new one if
				// not. It releases objects that are on other planets. If there is no station it
				// releases everything; otherwise it heads for the station and releases the object
				// once it is fully repaired or dead.
				if (UnitData.MobileRepairTugBelowPercent.RawValue != 0)
				{
					if (TractorBeamObjects == null)
					{
						TractorBeamObjects = new List<ForegroundObject>();
					}
					if (ObjectToAssist != null && !object.ReferenceEquals(ObjectToAssist.CurrentPlanet, CurrentPlanet))
					{
						SetObjectToAssist(null, "mrt1");
					}

					if (TractorBeamObjects.Count > 0)
					{
						SetObjectToAssist(null, "mrt2");
						if (MobileRepairStation != null)
						{
							if (MobileRepairStation.Health <= 0 || MobileRepairStation.ToBeRemoved || !object.ReferenceEquals(MobileRepairStation.CurrentPlanet, CurrentPlanet) || MobileRepairStation.IsSelfBuilding || !MobileRepairStation.IsBuyQueueEnabled)
							{
								MobileRepairStation = null;
							}
						}
						if (MobileRepairStation == null)
						{
							FindMobileRepairStation();
						}

						if (TractorBeamObjects.Count > 0)
						{
							// The index only advances when the object stays, because
							// RemoveTractorBeamObject shrinks the list.
							for (int i = 0; TractorBeamObjects.Count > i;)
							{
								if (!object.ReferenceEquals(TractorBeamObjects[i].CurrentPlanet, CurrentPlanet))
								{
									RemoveTractorBeamObject(TractorBeamObjects[i]);
								}
								else
								{
									i++;
								}
							}

							if (MobileRepairStation == null)
							{
								ClearDestination(true);
								while (TractorBeamObjects.Count > 0)
								{
									RemoveTractorBeamObject(TractorBeamObjects[0]);
								}
							}
							else
							{
								if (TractorBeamObjects.Count > 0)
								{
									ForegroundObject fg = TractorBeamObjects[0];
									if (Mat.ApproxDistanceBetweenPointsFast(fg.LocationCenter, MobileRepairStation.LocationCenter) > MobileRepairStation.UnitData.TargetSeekRange)
									{
										ClearCommands(true, false, false);
										SetDestination(MobileRepairStation.LocationCenter, false, false);
									}
									// Full repair means full health and no engine damage. Clearing
									// MobileRepairStation makes the next tick search for a station
									// again.
									if ((fg.Health >= fg.UnitData.MaxHealth && fg.EngineDamage <= 0) || fg.Health <= 0 || fg.ToBeRemoved)
									{
										RemoveTractorBeamObject(fg);
										MobileRepairStation = null;
									}
								}
							}
						}
					}
					else
					{
						// A tug that is not towing grabs its assist target once in range, but only
						// if no other beam holds it.
						if (ObjectToAssist != null && IsInAssistanceRange)
						{
							if (ObjectToAssist.HeldByTractorBeam == null)
							{
								AddTractorBeamObject(ObjectToAssist);
								if (Mat.IsPointEmpty(ObjectToAssist.DestinationPoint))
								{
									ObjectToAssist.SetDestination(ObjectToAssist.LocationCenter, false, false);
								}
							}
						}
					}
				}
				#endregion
				if (ObjectToAssist != null)
				{
					// The gap between the hulls is compared against EngineeringRange, then
					// TractorBeamRange, then 500. For example, with both ranges at 0, a distance
					// of 700 and radii of 50 + 50 give 600, which is more than 500, so the unit
					// approaches.
					if (Mat.ApproxDistanceBetweenPointsFast(LocationCenter, ObjectToAssist.LocationCenter) - (UnitData.LoneUnitRadius + ObjectToAssist.UnitData.LoneUnitRadius) > (UnitData.EngineeringRange <= 0 ? (UnitData.TractorBeamRange <= 0 ? 500 : UnitData.TractorBeamRange) : UnitData.EngineeringRange))
					{
						Point dest = ObjectToAssist.LocationCenter;
						// An empty point is swapped for (1,1), because an empty DestinationPoint
						// counts as having no destination and would stop the movement below.
						if (Mat.IsPointEmpty(dest))
						{
							dest = new Point(1, 1);
						}
						SetDestination(dest, false, false);
						IsInAssistanceRange = false;
					}
					else
					{
						IsInAssistanceRange = true;
						if (DestinationPoint == ObjectToAssist.LocationCenter)
						{
							ClearDestination(true);
						}
						if (UnitData.EngineeringRange > 0)
						{
							// Engineers with cloaking keep CloakingRechargeCount at least
							// AttackRecharge while assisting.
							if (UnitData.HasCloaking || CloakingBoostedCount > 0)
							{
								int numb = UnitData.AttackRecharge;
								if (numb > CloakingRechargeCount)
								{
									CloakingRechargeCount = numb;
								}
							}
						}
						else if (UnitData.RebuildsShips)
						{
							// Rebuilders act at most once per game second, and only when
							// recharged. The host sends RebuildShip with the target's and this
							// unit's object numbers. An invalid target clears the assist.
							if (LastRebuildGameSecond < GameForm.Instance.GameSecond && RechargeCheck())
							{
								if (object.ReferenceEquals(ObjectToAssist.CurrentPlanet, CurrentPlanet) && ObjectToAssist.Health > 0 && !ObjectToAssist.ToBeRemoved)
								{
									LastRebuildGameSecond = GameForm.Instance.GameSecond;
									if (GameForm.Instance.IsGameHost)
									{
										GameCommand sfCommand = GameCommand.Create(GameCommandType.RebuildShip, false);
										sfCommand.Fill(-1, ObjectToAssist.FGObjectNumber, FGObjectNumber);
										GameForm.Instance.RequestGameCommand(sfCommand);
									}
								}
								else
								{
									SetObjectToAssist(null, "rs");
								}
							}
						}
						else if (UnitData.CleansUpRemains)
						{
							if (RechargeCheck())
							{
								// Cleaners remove enemy remains, or enemy mines on a planet whose
								// finished command station is on their team. The assist is cleared
								// after every ready check, whether or not anything was removed.
								if (ObjectToAssist.UnitData.ShipType == ShipType.Remains || (ObjectToAssist.UnitData.ShipType == ShipType.Mine && CurrentPlanet != null && CurrentPlanet.OrbitalCommandStation != null && !CurrentPlanet.OrbitalCommandStation.IsSelfBuilding && Player.AreSameTeam(CurrentPlanet.OrbitalCommandStation.PlayerNumber, PlayerNumber)))
								{
									if (!Player.AreSameTeam(ObjectToAssist.PlayerNumber, PlayerNumber))
									{
										if (object.ReferenceEquals(ObjectToAssist.CurrentPlanet, CurrentPlanet) && ObjectToAssist.Health > 0 && !ObjectToAssist.ToBeRemoved)
										{
											ObjectToAssist.SetToBeRemoved(true);
											ObjectToAssist.Health = 0;
											SetRecharge(false);
										}
									}
								}
								SetObjectToAssist(null, "cur");
							}
						}
					}
				}
			}

			// Movement needs a destination and either speed above 0 or an unfinished fade-in.
			// Units held by a tractor beam skip it. This block always returns.
			if (!Mat.IsPointEmpty(DestinationPoint))
			{
				if (EffectiveMoveSpeed > 0 || FadeInAmount < 255)
				{
					if (HeldByTractorBeam == null)
					{
					#region Movement and Rotation
						int x = Bounds.X, y = Bounds.Y;
						Point location = LocationCenter;
						int range = Mat.VeryBasicWrongRange(location, DestinationPoint);
						int moveSpeed = EffectiveMoveSpeed;
						bool isFAD = GameForm.Instance.Options.CurrentCombatStyle == CombatStyle.FastAndDangerous;
						// Fast-and-dangerous combat doubles the speed, unless the unit is exempt.
						if (isFAD && !UnitData.SpeedSameWithFastAndDangerous)
						{
							moveSpeed += moveSpeed;
						}
						bool teleports = UnitData.UsesTeleportation && CurrentPlanet.FgGravityDrills.Count == 0 && GameForm.Instance.Options.HasTeleporting;
						bool forceRecalc = false;

						// While fading in, the unit moves at a fixed 12 with no teleport, and
						// forces a fresh step each tick.
						if (FadeInAmount < 255)
						{
							teleports = false;
							moveSpeed = 12;
							CurrentAcceleration = 12;
							forceRecalc = true;
						}
						else
						{
							if (!teleports)
							{
								// CurrentAcceleration acts as the current speed. It climbs by
								// EffectiveAcceleration up to moveSpeed. It falls, with a floor of
								// 3, once the range is inside the deceleration table entry for the
								// current speed. For example, with acceleration 2 and top speed
								// 10, a speed of 4 becomes 6 unless the range is within table 2 at
								// index 4.
								if (EffectiveAcceleration > 0)
								{
									bool decelerate = false;
									if (!UnitData.SkipsDeceleration)
									{
										// No slowing down happens while the first queued command
										// is a Move.
										if (CurrentCommands == null || CurrentCommands.Count == 0 || CurrentCommands[0].Type != UnitCommandType.Move)
										{
											switch (EffectiveAcceleration)
											{
												case 1:
													decelerate = range <= DatabaseContent.DecelerationRangeTable1[CurrentAcceleration];
													break;
												case 2:
													decelerate = range <= DatabaseContent.DecelerationRangeTable2[CurrentAcceleration];
													break;
												case 3:
													decelerate = range <= DatabaseContent.DecelerationRangeTable3[CurrentAcceleration];
													break;
											}
										}
									}
									if (decelerate)
									{
										CurrentAcceleration -= EffectiveAcceleration;
										if (CurrentAcceleration < 3)
										{
											CurrentAcceleration = 3;
										}
									}
									else
									{
										CurrentAcceleration += EffectiveAcceleration;
										if (CurrentAcceleration > moveSpeed)
										{
											CurrentAcceleration = moveSpeed;
										}
									}
									if (moveSpeed != CurrentAcceleration)
									{
										forceRecalc = true;
										moveSpeed = CurrentAcceleration;
									}
								}
							}
						}
						// Speeds for non-AI, non-minor-faction units are mapped through
						// MoveSpeedTable, except while the unit chart is being exported.
						if (Player != null && Player.Type != PlayerType.AI && !GameForm.Instance.IsExportingUnitRelativeChart && ActionStatus != ActionStatus.MinorFaction)
						{
							moveSpeed = DatabaseContent.MoveSpeedTable[moveSpeed];
						}

						if (RecalculateFull)
						{
							// With an unchanged destination, the step reuses its cached value for
							// up to 6 full passes in a row, and the next one resets the counter.
							if (FullRecalculateSkipCount < 6 && lastDest == DestinationPoint)
							{
								FullRecalculateSkipCount++;
								RecalculateFull = false;
								lastDest = DestinationPoint;
							}
							else
							{
								FullRecalculateSkipCount = 0;
							}
						}

						// A fresh step is computed when none is cached, on a full pass, within
						// moveSpeed + 50 of the goal, when teleporting, or when forced. Otherwise
						// the cached step is added again.
						if ((LastMovedX == 0 && LastMovedY == 0) || RecalculateFull || range < (moveSpeed + 50) || teleports || forceRecalc)
						{
							Point finalDest = DestinationPoint;
							if (teleports)
							{
								// Teleport speed covers any distance in one step. Unofficial
								// mobile military are paralysed in proportion to the distance
								// jumped.
								moveSpeed = 2000000000;
								if (object.ReferenceEquals(GameForm.Instance.CurrentPlanet, CurrentPlanet))
								{
									if (Player.AreSameTeam(PlayerNumber, GameForm.Instance.LocalPlayerNumber) || CloakingLevel != CloakingLevel.Full)
									{
										if (IsSelected || (bounds.Right >= Direct3DWrapper.ViewportX && bounds.Bottom >= Direct3DWrapper.ViewportY && bounds.Left <= Direct3DWrapper.ViewportX + Direct3DWrapper.ViewportWidth && bounds.Top <= Direct3DWrapper.ViewportY + Direct3DWrapper.ViewportHeight))
										{
											GameForm.Instance.PlaySound("Teleport", SoundType.ShipSounds);
										}
									}
								}
								if (UnitData.IsUnofficialMobileMilitary)
								{
									ParalysisCount += range / (Configuration.CyclesPerSecond * 100);
								}
							}
							FInt angle = Mat.AngleBetweenPointsRadians(location, finalDest);
							// Each axis step is clamped to the remaining distance, so the unit
							// never overshoots. A step that rounds down to 0 while still far
							// becomes 1. For example, speed 10 at angle 0 gives stepX 10 and stepY
							// 0, and a remaining Y of 5 becomes a move of 1.
							int stepX = Math.Abs((moveSpeed * Mat.Cos(angle)).IntValue);
							int stepY = Math.Abs((moveSpeed * Mat.Sin(angle)).IntValue);
							int absX = Math.Abs(location.X - finalDest.X), absY = Math.Abs(location.Y - finalDest.Y);
							bool extraGreaterX = location.X < finalDest.X, extraGreaterY = location.Y < finalDest.Y;

							if (absX > stepX)
							{
								if (stepX == 0 && moveSpeed != 0)
								{
									absX = 1;
								}
								else
								{
									absX = stepX;
								}
							}
							if (absY > stepY)
							{
								if (stepY == 0 && moveSpeed != 0)
								{
									absY = 1;
								}
								else
								{
									absY = stepY;
								}
							}

							// Units that do not spin face their heading plus 90° once they are
							// farther than their radius away. Units that aim at targets keep their
							// aim for 6 seconds after firing.
							if (range > UnitData.LoneUnitRadius && UnitData.RotationSpeed == 0 && !UnitData.NeverRotates)
							{
								if (!UnitData.RotatesToTarget || LastShotFiredGameSecond + 6 < GameForm.Instance.GameSecond)
								{
									FInt psi = angle;
									psi += Mat.DegreesToRadiansF(90);
									Rotation = psi;
								}
							}

							if (extraGreaterX)
							{
								x += absX;
							}
							else
							{
								x -= absX;
							}
							if (extraGreaterY)
							{
								y += absY;
							}
							else
							{
								y -= absY;
							}

							// The object to move towards only counts as a wormhole while it is on
							// this unit's planet.
							ForegroundObject wormhole = ObjectToMoveTowards;
							if (wormhole != null)
							{
								if (!object.ReferenceEquals(wormhole.CurrentPlanet, CurrentPlanet))
								{
									wormhole = null;
								}
							}

							bool wormholewaypoint = wormhole != null && wormhole.WormholeEndpoint != null && Mat.IsPointEmpty(WaitPoint);
							// Arrival means being exactly at the goal, being within one step of
							// it, or having teleported.
							bool movedToDestination = LocationCenter == DestinationPoint || range < moveSpeed || teleports;
							bool isAtWormhole = false;

							if (wormholewaypoint)
							{
								// Enemy black hole machines block wormholes, so wormhole commands
								// are cleared. AI units in normal status with no target then
								// attack the first machine, if they can hurt it and can either
								// move or already reach it.
								if (CurrentRollup != null && CurrentRollup.EnemyBlackHoleMachines.Count > 0 && !UnitData.IsImmuneToBlackHoleMachines)
								{
									ClearCommandsOfType(UnitCommandType.Wormhole);
									wormholewaypoint = false;
									if (Player != null && Player.Type == PlayerType.AI && ActionStatus == ActionStatus.Normal)
									{
										if (IsPlayerUnit)
										{
											if (ObjectToKill == null)
											{
												if (CurrentRollup.EnemyBlackHoleMachines[0].UnitData.GetAttackPowerAgainstThis(this) > 0)
												{
													if (EffectiveMoveSpeed > 0 || Mat.VeryBasicWrongRange(LocationCenter, CurrentRollup.EnemyBlackHoleMachines[0].LocationCenter) <= UnitData.AttackRange)
													{
														SetObjectToKill(CurrentRollup.EnemyBlackHoleMachines[0], false, "kbh", true);
													}
												}
											}
										}
									}
								}
								else
								{
									// The unit is at the wormhole when within its own radius of
									// it, or when it reached a destination set at the wormhole's
									// centre.
									int distanceToWormhole = Mat.VeryBasicWrongRange(LocationCenter, wormhole.LocationCenter);
									if (distanceToWormhole < UnitData.LoneUnitRadius)
									{
										isAtWormhole = true;
									}
									else
									{
										if (DestinationPoint == wormhole.LocationCenter)
										{
											if (movedToDestination)
											{
												isAtWormhole = true;
											}
										}
									}
								}
							}

							if (movedToDestination || isAtWormhole)
							{
								IsDestinationSetByPlayer = false;
								if (isAtWormhole)
								{
									// Entering starts the fade-out and records the wormhole. It
									// also snaps the unit onto the centre; x and y are the bounds'
									// top-left corner, hence the half size.
									IsFadingOut = true;
									if (FadeInAmount > 0)
									{
										FadeInAmount -= 7;
									}
									FadingOutToWormhole = wormhole;

									ClearDestination(true);

									x = wormhole.LocationCenter.X - Bounds.Width / 2;
									y = wormhole.LocationCenter.Y - Bounds.Height / 2;
								}
								else
								{
									// On a normal arrival the next command or waypoint is started.
									// With nothing left, acceleration drops to 1, so the next move
									// starts slowly.
									ClearDestination(false);
									CheckExecCommands();
									CheckWaypoints();
									if (Mat.IsPointEmpty(DestinationPoint))
									{
										CurrentAcceleration = 1;
									}
								}
							}
							else
							{
								// A unit still on its way is steered back to the wormhole's centre
								// when its destination has drifted elsewhere and it is more than
								// 30 away.
								if (range > 30 && wormhole != null && object.ReferenceEquals(ObjectToMoveTowards.CurrentPlanet, CurrentPlanet) && wormhole.LocationCenter != DestinationPoint)
								{
									SetDestination(wormhole.LocationCenter, false, true);
								}
							}
							// IsMoving and the cached step both come from the change in top-left
							// position.
							IsMoving = (x != Bounds.X || y != Bounds.Y);
							LastMovedX = x - Bounds.X;
							LastMovedY = y - Bounds.Y;
						}
						else
						{
							x += LastMovedX;
							y += LastMovedY;
						}
						// The unit is only repositioned when it moves. Mine checks run only on
						// full passes, for units without mine avoidance that are still alive.
						if (IsMoving)
						{
							SetPosition(x, y);
							if (!UnitData.HasMineAvoidance)
							{
								if (RecalculateFull)
								{
									if (!ToBeRemoved)
									{
										if (Health > 0)
										{
											List<ForegroundObject> enemyMines = CurrentRollup.EnemyMines;
											foreach (ForegroundObject enemyMine in enemyMines)
											{
												if (!enemyMine.IsSelfBuilding && !enemyMine.ToBeRemoved && enemyMine.ParalysisCount <= 0)
												{
													if (enemyMine.Health > 0)
													{
													// A collision happens when the distance is below the
													// sum of the radii. The unit then loses health equal
													// to the mine's health.
													int targetObjectsCollide = enemyMine.UnitData.LoneUnitRadius + UnitData.LoneUnitRadius;
													if (Mat.ApproxDistanceBetweenPointsFast(enemyMine.LocationCenter, LocationCenter) < targetObjectsCollide)
													{
														Health -= enemyMine.Health;
														switch (enemyMine.Type)
														{
															case ForegroundObjectType.EMPMine:
															case ForegroundObjectType.AreaMine:
																if (enemyMine.Player != null && enemyMine != null && enemyMine.CurrentPlanet != null)
																{
																	// EMP and area mines also hit enemies of the mine's
																	// owner within 300. EMP adds paralysis up to
																	// MaxParalysisTime, and area mines deal their health
																	// as damage. Mines not owned by the AI skip targets
																	// whose auto-target level is None.
																	bool isAIMine = enemyMine.Player.Type == PlayerType.AI;
																	List<ForegroundObject> targets = enemyMine.CurrentPlanet.Units[enemyMine.PlayerNumber].EnemyUnits;
																	int rangeEMP = 300;
																	foreach (ForegroundObject fgo in targets)
																	{
																		if (fgo.Health > 0 && !fgo.ToBeRemoved)
																		{
																			if (!fgo.UnitData.IsInvincible && !object.ReferenceEquals(fgo, this))
																			{
																				if (isAIMine || fgo.UnitData.PlayerAutoTargetLevel != PlayerAutoTargetLevel.None)
																				{
																					if (Mat.ApproxDistanceBetweenPointsFast(enemyMine.LocationCenter, fgo.LocationCenter) <= rangeEMP)
																					{
																						switch (enemyMine.Type)
																						{
																							case ForegroundObjectType.EMPMine:
																								{
																									if (!fgo.UnitData.IsImmuneToParalysisAttacks)
																									{
																										fgo.ParalysisCount += enemyMine.UnitData.AttackParalysisTime;
																										if (fgo.ParalysisCount > Configuration.MaxParalysisTime)
																										{
																											fgo.ParalysisCount = Configuration.MaxParalysisTime;
																										}
																									}
																								}
																								break;
																							case ForegroundObjectType.AreaMine:
																								{
																									int origHealth = fgo.Health;
																									fgo.Health -= enemyMine.Health;
																									KillTargetFromShotHit(enemyMine, origHealth, fgo, false);
																								}
																								break;
																						}
																					}
																				}
																			}
																		}
																	}
																	if (object.ReferenceEquals(enemyMine.CurrentPlanet, GameForm.Instance.CurrentPlanet))
																	{
																		GameForm.Instance.PlaySound("ShipExplode", SoundType.Explosion);
																	}
																	AddSpecialCentralExplosionShot(CurrentPlanet, ForegroundObjectType.ExplosionGrenade, rangeEMP);
																} break;
														}
														// Every mine type except PermaMine is destroyed on
														// contact. The loop stops after the first such mine,
														// so one step triggers at most one destroyed mine.
														bool destroyMine = !(enemyMine.Type == ForegroundObjectType.PermaMine);
														if (Health <= 0)
														{
															Explode();
															SetToBeRemoved(true, true);
															if (enemyMine.ActionStatus != ActionStatus.MinorFaction)
															{
																enemyMine.Player.Score += UnitData.KillScore;
																enemyMine.Player.Stats.LogKilledShip(Type, enemyMine.Type);
															}
															DyingActions(enemyMine.PlayerNumber);
															if (ActionStatus != ActionStatus.MinorFaction)
															{
																Player.Stats.LogLostShip(Type);
															}
														}
														if (destroyMine)
														{
															if (enemyMine.ActionStatus != ActionStatus.MinorFaction)
															{
																enemyMine.Player.Stats.LogLostShip(enemyMine.Type);
															}
															if (ActionStatus != ActionStatus.MinorFaction)
															{
																Player.Stats.LogKilledShip(enemyMine.Type, Type);
															}
															enemyMine.Explode();
															enemyMine.SetToBeRemoved(true);
															enemyMine.DyingActions(PlayerNumber);
														}
														// Insta-kill time and mine type are recorded on the
														// planet only for the local player's own units.
														if (PlayerNumber == GameForm.Instance.LocalPlayerNumber)
														{
															if (ActionStatus != ActionStatus.MinorFaction)
															{
																CurrentPlanet.LocalPlayerLastInstaKilled = GameForm.Instance.GameSecond;
																CurrentPlanet.LocalPlayerLastInstaKilledByType = enemyMine.Type;
															}
														}
														if (destroyMine)
														{
															break;
														}
													}

													}
												}
											}
										}
									}
								}
							}
						}
						#endregion
						return;
					}
				}
			}

			// This is reached only when no movement ran this tick: no destination, no speed, or
			// held by a beam.
			if (HeldByTractorBeam != null)
			{
				IsMoving = HeldByTractorBeam.IsMoving;
			}
			IsMoving = false;
			IsDestinationAIBlocking = false;
		}
	}
}
