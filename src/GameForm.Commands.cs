/*
 * Turns the local player's mouse orders into game commands and places the viewport. Move, attack
 * and wormhole orders each collect the selected units on CurrentPlanet, may compute a shared group
 * speed, read the modifier keys, join unit numbers into a comma-separated list and pass a filled
 * GameCommand to RequestGameCommand. The centre helpers average unit positions and return (0,0)
 * when nothing is found, and the viewport methods test for that with Mat.IsPointEmpty. The path
 * routines fill planet distances through MapGenerator.FindDistancesFromOtherPlanets, walk back
 * from the destination, and the nearest-planet searches compare the lengths of those paths.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

namespace AIWar
{
	public partial class GameForm : Form
	{
		/// <summary>
		/// Sorts the selection into three groups: mobile units, immovable units, and immovable
		/// units with a build queue and buy categories, which can get gather points. A non-null
		/// ClickedAlly turns eligible mobile units into boarders or assistants of that ally instead
		/// of plain movers.
		/// </summary>
		public void SendMoveCommand(Point CommandPoint, ForegroundObject ClickedAlly)
		{
			List<ForegroundObject> fgObjs = CurrentPlanet.FgPlayerUnits;
			List<ForegroundObject> moveUnits = new List<ForegroundObject>();
			List<ForegroundObject> immovableSelectedUnits = new List<ForegroundObject>();
			List<ForegroundObject> gatherUnits = new List<ForegroundObject>();

			foreach (ForegroundObject fg in fgObjs)
			{
				if (!fg.IsSelected || !fg.CanBeSelected) continue;
				if (fg.MoveSpeed == 0)
				{
					// An immovable unit with a build queue goes into both lists, so it can take a
					// gather point and still counts as immovable.
					if (fg.UnitData.HasBuildQueue && fg.UnitData.BuyCategories.Length > 0) gatherUnits.Add(fg);
					immovableSelectedUnits.Add(fg);
				}
				else
				{
					moveUnits.Add(fg);
				}
			}

			// With nothing to move or gather, the buzz plays only when something immovable was
			// selected; an empty selection returns silently.
			if (moveUnits.Count == 0 && gatherUnits.Count == 0) 
			{
				if (immovableSelectedUnits.Count > 0) PlaySoundIfNotPlaying("Buzz", SoundType.Interface);
				return;
			}

			// Any mobile unit in the selection drops all gather points, so a factory selected
			// together with ships sends only the ships.
			if (moveUnits.Count > 0)
			{
				foreach (ForegroundObject immovableFG in immovableSelectedUnits)
				{
					moveUnits.Remove(immovableFG);
				}

				SetSelectedCenter();
				gatherUnits.Clear();
			}

			// Holding G flips the player's grouping setting for this order only.
			bool isGrouped = players[LocalPlayerNumber].IsShipMovementGrouped;
			if (DirectInputWrapper.KeyDownG) isGrouped = !isGrouped; 
			// -1 means no shared speed. The loop keeps the lowest MoveSpeed among non-teleporting
			// units with speed 1 or more, so speeds 8, 5 and 12 give 5. If every unit teleports,
			// the value stays -1.
			int moveSpeedForGroup = -1;

			if (isGrouped)
			{
				foreach (ForegroundObject moveUnit in moveUnits)
				{
					if (moveUnit.UnitData.MoveSpeed >= 1 && moveUnit.UnitData.UsesTeleportation == false)
					{
						if (moveSpeedForGroup <= 0) moveSpeedForGroup = moveUnit.UnitData.MoveSpeed;
						else if(moveUnit.UnitData.MoveSpeed < moveSpeedForGroup) moveSpeedForGroup = moveUnit.UnitData.MoveSpeed;
					}
				}
			}

			// V gives contiguity 2 and Alt gives 1, and V wins when both are held. Arc moving
			// needs Shift, so it also sets noWormhole to 1.
			bool formation = DirectInputWrapper.KeyDownJ;
			bool arcMoving = DirectInputWrapper.KeyDownQ && DirectInputWrapper.KeyDownShift;
			int contiguityNoncontiguity = DirectInputWrapper.KeyDownV ? 2 : (DirectInputWrapper.KeyDownAlt ? 1 : 0);
			int noWormhole = DirectInputWrapper.KeyDownShift ? 1 : 0;

			GameCommand gc;
			bool firstMover = true;

			{
				StringBuilder formationSb = new StringBuilder();
				bool firstTransport = true;
				bool firstAssist = true;
				// Reserves about seven characters per unit for the comma-separated unit numbers.
				StringBuilder toTransportSb = new StringBuilder(moveUnits.Count * 7);
				StringBuilder toAssistSb = new StringBuilder();

				foreach (ForegroundObject fg in moveUnits)
				{
					// A unit boards ClickedAlly if it can be transported and the ally is a
					// different unit with transport capacity that is not self-building and does
					// not block entry. This test runs before the assist test, so a unit that
					// passes both boards.
					if (fg.UnitData.CanBeTransported && ClickedAlly != null && ClickedAlly != fg && ClickedAlly.UnitData.TransportCapacity > 0 && !ClickedAlly.IsSelfBuilding && !ClickedAlly.UnitData.BlocksShipsFromEnteringTransport)
					{
						if (firstTransport) firstTransport = false;
						else formationSb.Append(",");
						formationSb.Append(fg.FGObjectNumber);

						continue;
					}

					// Engineers and repair tugs without RepairsAllNearby assist the clicked unit.
					// The ally's own type is not checked here.
					if ((fg.UnitData.EngineeringRange > 0 || fg.UnitData.MobileRepairTugBelowPercent > 0) &&
						!fg.UnitData.RepairsAllNearby && ClickedAlly != null && ClickedAlly !=fg)
					{
						if (firstAssist) firstAssist = false;
						else toAssistSb.Append(",");

						toAssistSb.Append(fg.FGObjectNumber);
						
						continue;
					}

					// The first-item flag keeps commas only between numbers, giving a list such as
					// "12,40,7".
					if (firstMover) firstMover = false;
					else toTransportSb.Append(",");

					toTransportSb.Append(fg.FGObjectNumber);
				}

				// Boarding, assisting and plain moving are sent as separate commands. Each has its
				// own unit list and the same modifier values.
				if (formationSb.Length > 0 && ClickedAlly != null)
				{
					gc = GameCommand.Create(GameCommandType.SetTransportTarget, false);
					gc.Fill(new object[] { formationSb, ClickedAlly.FGObjectNumber, contiguityNoncontiguity, noWormhole, moveSpeedForGroup });
						RequestGameCommand(gc);
				}

				if (toAssistSb.Length > 0 && ClickedAlly != null)
				{
					gc = GameCommand.Create(GameCommandType.SetAssistTarget, false);
					gc.Fill(new object[] { toAssistSb, ClickedAlly.FGObjectNumber, contiguityNoncontiguity, noWormhole, moveSpeedForGroup });
					RequestGameCommand(gc);
				}

				if (toTransportSb.Length > 0)
				{
					Point dest = CommandPoint;
					int centerDist = 0;
					int arcStart = 0;
					int arcEnd = 0;
					int clockwise = 0;

					// The distance from ArcMoveFirstPoint to the click becomes the arc radius, the
					// first point becomes the centre, and the full 0 to 360 sweep is used. For
					// example, (100,100) to (160,180) gives a radius near 100. The first point is
					// then reset so the next arc starts fresh.
					if (arcMoving)
					{
						centerDist = Mat.ApproxDistanceBetweenPointsFast(ArcMoveFirstPoint, CommandPoint);
						arcStart = 0;
						arcEnd = 360;
						clockwise = 0;
						dest = ArcMoveFirstPoint;
						ArcMoveFirstPoint = new Point(0, 0);
					}
					
					// Formation takes precedence: if J is held as well, the arc values computed
					// above are not sent, though ArcMoveFirstPoint has already been reset.
					if (formation)
					{
						gc = GameCommand.Create(GameCommandType.SetFormation, false);
						gc.Fill(new object[] { toTransportSb, dest.X, dest.Y, contiguityNoncontiguity, noWormhole, moveSpeedForGroup, formation ? 1 : 0 });
					}
					else if (arcMoving)
					{
						gc = GameCommand.Create(GameCommandType.ArcMove, false);
						gc.Fill(new object[] { toTransportSb, dest.X, dest.Y, contiguityNoncontiguity, noWormhole, moveSpeedForGroup, formation ? 1 : 0, centerDist, arcStart, arcEnd, clockwise });
					}
					else
					{
						gc = GameCommand.Create(GameCommandType.SetMoveDestination, false);
						gc.Fill(new object[] { toTransportSb, dest.X, dest.Y, contiguityNoncontiguity, noWormhole, moveSpeedForGroup });
					}

					RequestGameCommand(gc);
				}

				// Only units left after the mobile-unit check reach this loop. A unit clicked on
				// itself sends (0,0), which the inline note marks as clearing its gather point.
				foreach (ForegroundObject fg in gatherUnits)
				{
					gc = GameCommand.Create(GameCommandType.SetGatherPoint, false);
					gc.Fill(new object[] { fg.FGObjectNumber,
						fg == ClickedAlly ? 0 : CommandPoint.X, fg == ClickedAlly ? 0 : CommandPoint.Y, contiguityNoncontiguity //0,0 == clear
				    });
					RequestGameCommand(gc);
				}

				SetSelectedCenter();
			}
		}

		/// <summary>
		/// Averages LocationCenter over every selected, selectable unit on the current planet, or
		/// stores (0,0) when there is none. Sums are kept as long so that large coordinate totals
		/// do not overflow int. The empty catch leaves SelectedCenter unchanged if the conversion
		/// fails.
		/// </summary>
		public void SetSelectedCenter()
		{
			List<ForegroundObject> fgObjs = CurrentPlanet.FgPlayerUnits;
			long xCoordSum = 0;
			long yCoordSum = 0;
			int sumCount = 0;

			foreach (ForegroundObject fg in fgObjs)
			{
				if (!fg.IsSelected || !fg.CanBeSelected) continue;
				xCoordSum += fg.LocationCenter.X;
				yCoordSum += fg.LocationCenter.Y;
				sumCount++;
			}

			try
			{
				if (sumCount > 0)
				{
					SelectedCenter = new Point(
						Convert.ToInt32(xCoordSum / sumCount),
						Convert.ToInt32(yCoordSum / sumCount));
				}
				else
				{
					SelectedCenter = new Point(0, 0);
				}
			}
			catch { }
		}

		/// <summary>
		/// Centres on the local wormhole whose endpoint is the planet just left. If none matches,
		/// it falls back to the friendly-unit centre. A wormhole placed exactly at (0,0) would also
		/// take the fallback, because that point means "not found".
		/// </summary>
		public void SetViewportCenteredOnWormhole(Planet WormholeFrom)
		{
			Point p = new Point(0, 0);
			foreach (ForegroundObject fg in CurrentPlanet.FgWormholes)
			{
				if (fg.WormholeEndpoint == WormholeFrom)
				{
					p = fg.LocationCenter;
					break;
				}
			}

			if (Mat.IsPointEmpty(p))
			{
				p = GetFriendlyUnitCenterAtPlanet(CurrentPlanet, LocalPlayerNumber);
			}

			Direct3DWrapper.SetViewportCenter(p.X, p.Y);
		}

		/// <summary>
		/// Looks for a position in this order: the friendly anchor point, then the orbital command
		/// station if it belongs to the local team, then the origin.
		/// </summary>
		public void SetViewportCenteredOnFriendlyUnits()
		{
			if (CurrentPlanet == null) return;
			Point p = GetFriendlyUnitCenterAtPlanet(CurrentPlanet, LocalPlayerNumber);

			if (Mat.IsPointEmpty(p) && CurrentPlanet.OrbitalCommandStation != null && 
				Player.AreSameTeam(CurrentPlanet.OrbitalCommandStation.PlayerNumber, LocalPlayerNumber))
			{
				p = CurrentPlanet.OrbitalCommandStation.LocationCenter;
			}

			if (Mat.IsPointEmpty(p))
			{
				p = new Point(0, 0);
			}

			Direct3DWrapper.SetViewportCenter(p.X, p.Y);
		}

		/// <summary>
		/// Leaves the viewport where it is when no unit is selected.
		/// </summary>
		public void SetViewportCenteredOnSelectedUnits()
		{
			if (CurrentPlanet == null) return;
			Point p = GetSelectedUnitCenterAtPlanet(CurrentPlanet, LocalPlayerNumber);
			if (Mat.IsPointEmpty(p)) return;
			Direct3DWrapper.SetViewportCenter(p.X, p.Y);
		}

		/// <summary>
		/// Gives one anchor point for PlayerNumber on P. The order is the player's own command
		/// station, own constructor, a teammate's command station, a teammate's constructor, then
		/// the average of own combat units, then of teammates' combat units, then (0,0).
		/// Minor-faction units are ignored. When several constructors or stations exist, the last
		/// one in the list wins.
		/// </summary>
		public Point GetFriendlyUnitCenterAtPlanet(Planet P, int PlayerNumber)
		{
			if (P == null) return new Point(0, 0);
			List<ForegroundObject> fgObjs = P.FgPlayerUnits;
			long xCoordSumF = 0; //all teammate's units
			long yCoordSumF = 0;
			int sumCountF = 0;
			long xCoordSumCombatant = 0; //local land mobile units
			long yCoordSumCombatant = 0;
			int sumCountCombatant = 0;
			Point localCmdStation = new Point(0, 0);
			Point localConstructor = new Point(0, 0);
			Point frCmdStation = new Point(0, 0);
			Point frConstructor = new Point(0, 0);

			foreach (ForegroundObject fg in fgObjs)
			{
				if (fg.ActionStatus == ActionStatus.MinorFaction) continue;
				if (fg.PlayerNumber == PlayerNumber)
				{
					// A combat unit is any non-constructor unit that attacks or moves. For
					// example, a fighter at (100,200) and a turret at (300,400), with no station
					// or constructor, give (200,300).
					if ((fg.UnitData.AttackPower > 0 || fg.UnitData.MoveSpeed > 0) && fg.UnitData.ShipType != ShipType.Constructor)
					{
							xCoordSumCombatant += fg.LocationCenter.X;
							yCoordSumCombatant += fg.LocationCenter.Y;
							sumCountCombatant++;
					}
					if (fg.UnitData.ShipType == ShipType.Constructor) localConstructor = fg.LocationCenter;
					if (fg.UnitData.ShipType == ShipType.Command_Station) localCmdStation = fg.LocationCenter;
				}
				else if (Player.AreSameTeam(fg.PlayerNumber, PlayerNumber))
				{
					if ((fg.UnitData.AttackPower > 0 || fg.UnitData.MoveSpeed > 0) && fg.UnitData.ShipType != ShipType.Constructor)
					{
							xCoordSumF += fg.LocationCenter.X;
							yCoordSumF += fg.LocationCenter.Y;
							sumCountF++;
					}
					if (fg.UnitData.ShipType == ShipType.Constructor) frConstructor = fg.LocationCenter;
					if (fg.UnitData.ShipType == ShipType.Command_Station) frCmdStation = fg.LocationCenter;
				}
			}

			if (!Mat.IsPointEmpty(localCmdStation)) return localCmdStation;
			if (!Mat.IsPointEmpty(localConstructor)) return localConstructor;
			if (!Mat.IsPointEmpty(frCmdStation)) return frCmdStation;
			if (!Mat.IsPointEmpty(frConstructor)) return frConstructor;

			try
			{
				if (sumCountCombatant > 0)
				{
					return new Point(
						Convert.ToInt32(xCoordSumCombatant / sumCountCombatant),
						Convert.ToInt32(yCoordSumCombatant / sumCountCombatant));
				}
				else if (sumCountF > 0)
				{
					return new Point(
						Convert.ToInt32(xCoordSumF / sumCountF),
						Convert.ToInt32(yCoordSumF / sumCountF));
				}
				else return new Point(0, 0);
			}
			catch { }
			return new Point(0, 0);
		}

		/// <summary>
		/// Averages only units that PlayerNumber owns and has selected. Unlike SetSelectedCenter,
		/// it does not check CanBeSelected.
		/// </summary>
		public Point GetSelectedUnitCenterAtPlanet(Planet P, int PlayerNumber)
		{
			if (P == null) return new Point(0, 0);
			List<ForegroundObject> fgObjs = P.FgPlayerUnits;
			long xCoordSumF = 0;
			long yCoordSumF = 0;
			int sumCountF = 0;

			foreach (ForegroundObject fg in fgObjs)
			{
				if (fg.PlayerNumber != PlayerNumber || !fg.IsSelected) continue;
				xCoordSumF += fg.LocationCenter.X;
				yCoordSumF += fg.LocationCenter.Y;
				sumCountF++;
			}

			try
			{
				if (sumCountF > 0)
				{
					return new Point(
						Convert.ToInt32(xCoordSumF / sumCountF),
						Convert.ToInt32(yCoordSumF / sumCountF));
				}
			}
			catch { }
			return new Point(0, 0);
		}

		/// <summary>
		/// A single pass does two jobs. It collects the selected units and their live modules as
		/// attackers, and it calls SetCursorIsOver on every unit to find what lies under the
		/// cursor. When several units are under the cursor, the last one in the list fills each
		/// role.
		/// </summary>
		private void SendAttackCommand(Point CommandPoint)
		{
			List<ForegroundObject> fgObjs = CurrentPlanet.FgPlayerUnits;
			List<ForegroundObject> moveUnits = new List<ForegroundObject>();
			ForegroundObject attackTarget = null;
			bool isFarZoom = Direct3DWrapper.GetIsFarZoom();
			ForegroundObject nonAttackTarget = null;
			foreach (ForegroundObject fg in fgObjs)
			{
				if (fg.IsSelected && fg.CanBeSelected)
				{
					// A player ship module already added through its parent is not added again;
					// the Contains checks here and below prevent duplicates.
					if (!fg.IsPlayerUnit || fg.UnitData.ShipType != ShipType.ShipModule || !moveUnits.Contains(fg))
					{
						moveUnits.Add(fg);
						if (fg.Modules != null)
						{
							foreach (ForegroundObject fgModule in fg.Modules)
							{
								if (fgModule != null && !fgModule.ToBeRemoved && fgModule.Health > 0 && !moveUnits.Contains(fgModule))
								{
									moveUnits.Add(fgModule);
								}
							}
						}
					}
				}
				
				fg.SetCursorIsOver(isFarZoom, true);
				if (!fg.CursorIsOver) continue;

				// Minor factions that ally with the player or with everyone become non-attack
				// targets. AI-allied or hostile-to-all factions become attack targets unless fully
				// cloaked. Any other stance fills neither role.
				if (fg.ActionStatus == ActionStatus.MinorFaction)
				{
					switch (fg.UnitData.MinorFactionStance)
					{
						case MinorFactionStance.PlayerAlly:
						case MinorFactionStance.AllyToAll:
							nonAttackTarget = fg;
							break;
						case MinorFactionStance.AIAlly:
						case MinorFactionStance.EnemyToAll:
							if (fg.CloakingLevel == CloakingLevel.Full) continue;
							attackTarget = fg;
							break;
					}
				}
				else
				{
					if (!Player.AreSameTeam(fg.PlayerNumber, LocalPlayerNumber))
					{
						attackTarget = fg;
					}
					else
					{
						nonAttackTarget = fg;
					}
				}
			}

			// Right-clicking only a friendly unit turns the order into a move with that unit as
			// ClickedAlly, so the selection can board or assist it.
			if (attackTarget == null && nonAttackTarget != null)
			{
				SendMoveCommand(CommandPoint, nonAttackTarget);
				return;
			}

			if (moveUnits.Count == 0 || attackTarget == null) {PlaySoundIfNotPlaying("Buzz", SoundType.Interface); return;}
			bool hasAnyHits = false;
			bool hasAnyAttackPower = false;
			// Stores each attacker's hit percent against the target in WorkingHitPercent. The
			// order is refused only when no attacker has attack power; a zero hit chance does not
			// block it.
			foreach (ForegroundObject fgMover in moveUnits)
			{
				fgMover.WorkingHitPercent = attackTarget.GetHitPercent(fgMover, true);
				if (!hasAnyAttackPower) hasAnyAttackPower = fgMover.UnitData.AttackPower > 0;
				if (!hasAnyHits) hasAnyHits = fgMover.WorkingHitPercent > 0;
			}
			if (!hasAnyAttackPower) { PlaySoundIfNotPlaying("Buzz", SoundType.Interface); return; }
			if (attackTarget == null)
				return;

			// A target with auto-target level None needs X held, unless the planet's controlling
			// player is in 0..7. For example, ControllingPlayer -1 without X gives a buzz. Other
			// non-Normal levels pass this check.
			if (attackTarget.UnitData.PlayerAutoTargetLevel != PlayerAutoTargetLevel.Normal) 
				if (attackTarget.UnitData.PlayerAutoTargetLevel == PlayerAutoTargetLevel.None && !DirectInputWrapper.keysDownPrior.ContainsKey(Keys.X)) 
					if (CurrentPlanet.ControllingPlayer < 0 || CurrentPlanet.ControllingPlayer >= 8) { PlaySound("Buzz", SoundType.Interface); return; }

			bool isGrouped = players[LocalPlayerNumber].IsShipMovementGrouped;
			if (DirectInputWrapper.KeyDownG) isGrouped = !isGrouped; 
			int moveSpeedForGroup = -1;

			if (isGrouped)
			{
				foreach (ForegroundObject moveUnit in moveUnits)
				{
					if (moveUnit.UnitData.MoveSpeed >= 1 && moveUnit.UnitData.UsesTeleportation == false)
					{
						if (moveSpeedForGroup <= 0) moveSpeedForGroup = moveUnit.UnitData.MoveSpeed;
						else if(moveUnit.UnitData.MoveSpeed < moveSpeedForGroup) moveSpeedForGroup = moveUnit.UnitData.MoveSpeed;
					}
				}
			}

			int contiguityNoncontiguity = DirectInputWrapper.KeyDownV ? 2 : (DirectInputWrapper.KeyDownAlt ? 1 : 0);
			int noWormhole = DirectInputWrapper.KeyDownShift ? 1 : 0;

			{
				GameCommand gc;
				bool firstMover = true;
				StringBuilder sb = new StringBuilder(moveUnits.Count * 7);
				foreach (ForegroundObject fg in moveUnits)
				{
					if (firstMover) firstMover = false;
					else sb.Append(",");
					sb.Append(fg.FGObjectNumber);
				}

				if (sb.Length > 0)
				{
					gc = GameCommand.Create(GameCommandType.SetAttackTarget, false);
					gc.Fill(new object[] { sb, attackTarget.FGObjectNumber, contiguityNoncontiguity, noWormhole, moveSpeedForGroup, 0 });
					RequestGameCommand(gc);
				}
			}
		}

		/// <summary>
		/// When the destination is unknown to the local team, only scouts and units without
		/// IsPlayerUnit are sent. The planet is encoded as "A" plus its number, so planet 14
		/// becomes "A14". Group speed is computed in the same loop that collects the units.
		/// </summary>
		private void SendWormholeCommand(Planet DestinationPlanet, bool IsImplicitWormholeChoice)
		{
			List<ForegroundObject> fgObjs = CurrentPlanet.FgPlayerUnits;
			bool noWormhole = DirectInputWrapper.KeyDownShift;
			List<ForegroundObject> moveUnits = new List<ForegroundObject>();
			int moveSpeedForGroup = -1;
			bool isGrouped = players[LocalPlayerNumber].IsShipMovementGrouped;
			if (DirectInputWrapper.KeyDownG) isGrouped = !isGrouped; 

			foreach (ForegroundObject fg in fgObjs)
			{
				if (!fg.IsSelected || !fg.CanBeSelected) continue;
				if (!DestinationPlanet.KnownToLocalTeam() && fg.IsPlayerUnit && !fg.UnitData.IsScout) continue;
				moveUnits.Add(fg);

				if (isGrouped && fg.UnitData.MoveSpeed >= 1 && fg.UnitData.UsesTeleportation == false)
				{
					if (moveSpeedForGroup <= 0) moveSpeedForGroup = fg.UnitData.MoveSpeed;
					else if(fg.UnitData.MoveSpeed < moveSpeedForGroup) moveSpeedForGroup = fg.UnitData.MoveSpeed;
				}
			}

			int contiguityNoncontiguity = DirectInputWrapper.KeyDownV ? 2 : (DirectInputWrapper.KeyDownAlt ? 1 : 0);

			{
				GameCommand gc;
				bool firstMover = true;
				StringBuilder sb = new StringBuilder(moveUnits.Count * 7);
				foreach (ForegroundObject fg in moveUnits)
				{
					if (firstMover) firstMover = false;
					else sb.Append(",");
					sb.Append(fg.FGObjectNumber);
				}

				// If every unit is filtered out, nothing is sent and no buzz plays.
				if (sb.Length > 0)
				{
					gc = GameCommand.Create(GameCommandType.SetWormholePath, false);
					gc.Fill(new object[] { sb, "A" + DestinationPlanet.PlanetNumber, contiguityNoncontiguity, noWormhole ? 1 : 0, moveSpeedForGroup, IsImplicitWormholeChoice ? 1 : 0 });
					RequestGameCommand(gc);
				}
			}
		}

		/// <summary>
		/// Returns the planets to visit after StartPlanet, ending with DestPlanet, or an empty list
		/// when no valid route exists. Direct neighbours return just [DestPlanet]. Otherwise
		/// distances from StartPlanet are filled in and the walk goes backwards from DestPlanet. If
		/// StartPlanet equals DestPlanet and the two are not linked, the result is empty.
		/// </summary>
		public List<Planet> FindShortestPathBetweenPlanets(Planet StartPlanet, Planet DestPlanet, bool AllowLinksNotVisibleToLocalTeam)
		{
			List<Planet> path = new List<Planet>();
			if (DestPlanet.LinkedPlanets.Contains(StartPlanet) && (AllowLinksNotVisibleToLocalTeam || StartPlanet.LocalTeamCanSeeLinkTo(DestPlanet)))
			{
				path.Add(DestPlanet);
				return path;
			}

			MapGenerator.FindDistancesFromOtherPlanets(AllowLinksNotVisibleToLocalTeam, new Planet[] { StartPlanet });
			Planet curP = DestPlanet;
			path.Add(DestPlanet);
			Planet closestP = null;
			while (curP != StartPlanet)
			{
				closestP = null;
				// The first visible neighbour is taken for now. Reaching StartPlanet ends the
				// scan. A neighbour with a friendly path replaces a candidate without one, if it
				// is not already in the path. A neighbour closer than curP replaces the candidate
				// only if that does not give up a friendly path.
				foreach(Planet linkedP in curP.LinkedPlanets)
				{
					if (!AllowLinksNotVisibleToLocalTeam && !curP.LocalTeamCanSeeLinkTo(linkedP)) continue;
					if (closestP == null)
					{
						closestP = linkedP;
						continue;
					}
					else
					{
						if(linkedP == StartPlanet) //immediate destination contact
						{
							closestP = linkedP;
							break;
						}
						if (linkedP.HasFriendlyPathToOtherPlanet && !closestP.HasFriendlyPathToOtherPlanet && !path.Contains(linkedP)) //prefer staying within friendlies
						{
							closestP = linkedP;
							continue;
						}
						if (linkedP.DistanceFromOtherPlanet < curP.DistanceFromOtherPlanet) 
						{
							if (!closestP.HasFriendlyPathToOtherPlanet || linkedP.HasFriendlyPathToOtherPlanet)
								closestP = linkedP;
						}
					}
				}
				// Stops on a dead end or a repeated planet, leaving a partial path.
				if (closestP == null || path.Contains(closestP)) break;
				curP = closestP;
				path.Add(closestP);
			}
			
			// After the reverse, StartPlanet is first and is removed. A walk that did not reach
			// StartPlanet gives an empty list when hidden links are disallowed; otherwise it must
			// pass the link check below.
			path.Reverse();
			if (path.Count > 0)
			{
				if (path[0] == StartPlanet) path.RemoveAt(0);
				else if (!AllowLinksNotVisibleToLocalTeam)
				{
					path.Clear();
					return path;
				}

				if (path.Count > 0)
				{
					// Each step must be a real link; for Start→B→C, B must be linked to Start and
					// C to B, or the whole path is cleared.
					Planet curP2 = StartPlanet;
					foreach (Planet p in path)
					{
						if (!curP2.LinkedPlanets.Contains(p))
						{
							path.Clear();
							return path;
						}
						curP2 = p;
					}
				}
			}

			return path;
		}

		/// <summary>
		/// The last planet of the path is the friendly destination.
		/// </summary>
		public Planet GetNearestFriendlyPlanet(ForegroundObject Ship, bool RandomizeSelectionBetweenEquallyNearPlanets, bool AllowLinksNotVisibleToLocalTeam)
		{
			List<Planet> path = GetPathToNearestFriendlyPlanet(Ship, RandomizeSelectionBetweenEquallyNearPlanets, AllowLinksNotVisibleToLocalTeam);
			if (path.Count == 0) return null;
			return path[path.Count - 1];
		}

		/// <summary>
		/// Returns an empty list when the ship has no planet or already sits on a planet its team
		/// controls. It runs a full path search for each friendly planet and keeps the shortest. On
		/// a tie with randomizing, Next(0,100) &gt; 50 switches on 49 of 100 values.
		/// </summary>
		public List<Planet> GetPathToNearestFriendlyPlanet(ForegroundObject Ship, bool RandomizeSelectionBetweenEquallyNearPlanets, bool AllowLinksNotVisibleToLocalTeam)
		{
			if (Ship.CurrentPlanet == null) return new List<Planet>();
			if (Player.AreSameTeam(Ship.PlayerNumber, Ship.CurrentPlanet.ControllingPlayer)) return new List<Planet>();
			List<Planet> closestPath = null;
			foreach (Planet P in planets)
			{
				if (Player.AreSameTeam(Ship.PlayerNumber, P.ControllingPlayer))
				{
					List<Planet> otherPath = Instance.FindShortestPathBetweenPlanets(Ship.CurrentPlanet, P, AllowLinksNotVisibleToLocalTeam);
					if (otherPath.Count == 0) continue;
					if (closestPath == null)
					{
						closestPath = otherPath;
						continue;
					}
					if (closestPath.Count > otherPath.Count)
					{
						closestPath = otherPath;
						continue;
					}
					if (RandomizeSelectionBetweenEquallyNearPlanets && closestPath.Count == otherPath.Count && Instance.GameRandom.Next(0, 100) > 50)
					{
						closestPath = otherPath;
					}
				}
			}
			if (closestPath == null) return new List<Planet>();
			return closestPath;
		}

		/// <summary>
		/// Same search as the friendly version, but it targets planets unknown to the local team,
		/// always allows hidden links and always randomizes ties.
		/// </summary>
		public List<Planet> GetPathToNearestUnexploredPlanet(ForegroundObject Ship)
		{
			if (Ship.CurrentPlanet == null) return new List<Planet>();
			List<Planet> closestPath = null;
			foreach (Planet P in planets)
			{
				if (!P.KnownToLocalTeam())
				{
					List<Planet> otherPath = Instance.FindShortestPathBetweenPlanets(Ship.CurrentPlanet, P, true);
					if (otherPath.Count == 0) continue;
					if (closestPath == null)
					{
						closestPath = otherPath;
						continue;
					}
					if (closestPath.Count > otherPath.Count)
					{
						closestPath = otherPath;
						continue;
					}
					if (closestPath.Count == otherPath.Count && Instance.GameRandom.Next(0, 100) > 50)
					{
						closestPath = otherPath;
					}
				}
			}
			if (closestPath == null) return new List<Planet>();
			return closestPath;
		}

		/// <summary>
		/// Queues one Wormhole unit command per planet, in path order.
		/// </summary>
		public void SetWormholePathForShip(ForegroundObject Ship, List<Planet> Path)
		{
			foreach (Planet P in Path)
			{
				UnitCommand uc = UnitCommand.Create(UnitCommandType.Wormhole);
				uc.Fill(new object[] { P.PlanetNumber, 2, -1 });
				Ship.AddCommand(uc, false, false);
			}
		}

		/// <summary>
		/// The old planet is kept before switching so that wormhole centering can find the wormhole
		/// leading back to it. SkipNextMouseUp is set only on a real planet change. A non-wormhole
		/// arrival recentres only when the planet has no stored player positions.
		/// </summary>
		private void SetPlanet(Planet NewPlanet, bool IsFromWormhole, bool RestoreOldSettings)
		{
			Planet p = CurrentPlanet;
			if (p != NewPlanet) SkipNextMouseUp = true;
			SetCurrentPlanet(NewPlanet, RestoreOldSettings);
			ShowGalaxyView = false;
			if (IsFromWormhole)
			{
				SetViewportCenteredOnWormhole(p);
			}
			else
			{
				if(!NewPlanet.HasLastLocalPlayerPositions)
					SetViewportCenteredOnFriendlyUnits();
			}
		}

		/// <summary>
		/// Once the form is disposed, (-1,-1) marks the cursor as unavailable.
		/// </summary>
		public void SetCursorPosition()
		{
			try
			{
				CursorPosition = AddPointScale(PointToClient(System.Windows.Forms.Cursor.Position));
			}
			catch (ObjectDisposedException) 
			{
				CursorPosition = new Point(-1, -1);
			}
		}

		public Point CursorPositionNoScale
		{
			get
			{
				try { return PointToClient(System.Windows.Forms.Cursor.Position); }
				catch (ObjectDisposedException) { return new Point(-1, -1); }
			}
		}

		/// <summary>
		/// The OR test passes only when keyData's bits are a subset of Return's 13. So plain
		/// Return, Tab (9), Back (8) and Clear (12) are forwarded to DirectInputWrapper, while any
		/// modifier adds a bit and fails the test. Default processing still runs afterwards.
		/// </summary>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if ((keyData | Keys.Return) == Keys.Return || (keyData | Keys.Return) == Keys.Return)
				DirectInputWrapper.Instance_KeyDown(this, new KeyEventArgs(keyData));
			return base.ProcessCmdKey(ref msg, keyData);
		}
	}
}
