/*
 * Moves a foreground object from one planet to another and keeps each planet's categorized object
 * lists and per-player unit rollups in step with where the object lives. SetCurrentPlanet takes
 * the object out of every list on the old planet, optionally resets its movement and orders, drops
 * its boost links, then adds it to the matching lists on the new planet. PutInColdStorage parks an
 * eligible AI unit by detaching it from its planet and listing it in that planet's
 * FgColdStorageUnits, and RemoveFromColdStorage reverses this. Both cold-storage calls pass false
 * for both flags and restore IsAIRefreshNeeded afterwards, because SetCurrentPlanet always sets
 * it.
 */
using System;
using System.Collections.Generic;
using System.CodeDom;
using System.Linq;
using System.Xml.Serialization;
using System.Drawing;
using System.Windows.Forms;
namespace AIWar
{
	public partial class ForegroundObject
	{
		/// <summary>
		/// The removal half and the add half test the same UnitData flags and Type cases, so a
		/// change to any category test must be made in both halves, or a planet list keeps entries
		/// for objects that have left. A null value detaches the object without adding it anywhere.
		/// </summary>
		public void SetCurrentPlanet(Planet value, bool DoAllResets, bool IsAnotherOtherThanColdStorageChange)
		{
			// Returns before any reset when the planet is unchanged, including null to null, so
			// DoAllResets has no effect in that case.
			if (CurrentPlanet == value) { return; }
			// Cached values and target lists are cleared because they were built from the old
			// planet's objects.
			this.PlayerReclamationAmounts = null;
			this.WorkingIconGroup = null;
			if (BestObjectsToKillAll != null && BestObjectsToKillAll.Count != 0) { BestObjectsToKillAll.Clear(); }
			if (BestObjectsToKillInRange != null && BestObjectsToKillInRange.Count != 0) { BestObjectsToKillInRange.Clear(); }
			if (BestObjectsToKillWorking != null && BestObjectsToKillWorking.Count != 0) { BestObjectsToKillWorking.Clear(); }
			// remove from existing planetRollup (only matters for player units)
			if (this.CurrentPlanet != null)
			{
				// Player units are filed by UnitData flags and ShipType; everything else goes
				// through the Type switch in the else branch.
				if (this.IsPlayerUnit)
				{
					this.CurrentPlanet.FgPlayerUnits.Remove(this);
					PlanetUnitRollup localPlanetUnitRollup = null;
					// With IsAnotherOtherThanColdStorageChange true, every rollup on the planet
					// drops this ship; with false, only rollups whose IsAIPlayer is set do. For
					// example, on a planet with four rollups of which one is AI, a cold-storage
					// move touches only that one rollup.
					for (int j1 = 0; j1 < this.CurrentPlanet.Units.Length; j1++)
					{
						localPlanetUnitRollup = this.CurrentPlanet.Units[j1];
						if (IsAnotherOtherThanColdStorageChange || localPlanetUnitRollup.IsAIPlayer)
						{
							localPlanetUnitRollup.RemoveShip(this);
						}
					}
					// Units with an interplanetary effect were also added to the rollups of each
					// linked planet, so removal walks the same links under the same IsAIPlayer
					// rule.
					if (this.UnitData.HasInterplanetaryEffect)
					{
						foreach (Planet linkedPlanet in this.CurrentPlanet.LinkedPlanets)
						{
							for (int unitIndex = 0; unitIndex < linkedPlanet.Units.Length; unitIndex++)
							{
								localPlanetUnitRollup = linkedPlanet.Units[unitIndex];
								if (IsAnotherOtherThanColdStorageChange || localPlanetUnitRollup.IsAIPlayer)
								{
									localPlanetUnitRollup.RemoveShip(this);
								}
							}
						}
					}
					if (this.UnitData.CreatesForceField)
					{
						this.CurrentPlanet.ForceFieldGenerators.Remove(this);
					}
					if (this.UnitData.FiresCounterMissiles)
					{
						this.CurrentPlanet.CounterMissiles.Remove(this);
					}
					if (this.UnitData.FiresCounterDarkMatterFlares)
					{
						this.CurrentPlanet.CounterNegativeEnergy.Remove(this);
					}
					if (this.UnitData.FiresCounterSniperFlares)
					{
						this.CurrentPlanet.CounterSniper.Remove(this);
					}
					if (this.UnitData.IsWarpGateWave || this.UnitData.IsWarpGateReinforce)
					{
						this.CurrentPlanet.FgWarpGates.Remove(this);
					}
					if (this.UnitData.IsWarpGateWave)
					{
						this.CurrentPlanet.FgWarpGatesWave.Remove(this);
					}
					if (this.UnitData.IsWarpGateReinforce)
					{
						this.CurrentPlanet.FgWarpGatesReinforce.Remove(this);
					}
					if (this.UnitData.IsWarpJammer)
					{
						this.CurrentPlanet.FgWarpJammers.Remove(this);
					}
					if (this.UnitData.GravitationalBeamRange > 0)
					{
						this.CurrentPlanet.FgGravitations.Remove(this);
					}
					if (this.UnitData.IsCapturableBad)
					{
						this.CurrentPlanet.FgCapturablesBad.Remove(this);
					}
					if (this.UnitData.IsCapturableGood)
					{
						this.CurrentPlanet.FgCapturablesGood.Remove(this);
					}
					if (this.UnitData.IsFoldout)
					{
						this.CurrentPlanet.FgFoldouts.Remove(this);
					}
					if (this.UnitData.CreatesEventFlare)
					{
						this.CurrentPlanet.FgEventFlareCreators.Remove(this);
					}
					switch (this.UnitData.ShipType)
					{
						// Losing the command station leaves the planet with no station and no
						// controlling player (-1), and the owner's unit types are reset.
						case ShipType.Command_Station:
							this.CurrentPlanet.OrbitalCommandStation = null;
							this.CurrentPlanet.SetControllingPlayer(-1);
							if (this.Player != null) { this.Player.ResetUnitTypes(); }
							break;
						case ShipType.Command_Post:
							this.CurrentPlanet.CommandPosts.Remove(this);
							break;
					}
					// Type decides a second set of lists; the harvester cases remove from both the
					// specific list and the shared FgHarvesters list.
					switch (this.Type)
					{
						case ForegroundObjectType.MetalHarvester:
							this.CurrentPlanet.FgMetalHarvesters.Remove(this);
							this.CurrentPlanet.FgHarvesters.Remove(this);
							break;
						case ForegroundObjectType.CrystalHarvester:
							this.CurrentPlanet.FgCrystalHarvesters.Remove(this);
							this.CurrentPlanet.FgHarvesters.Remove(this);
							break;
						case ForegroundObjectType.WormholeAI:
							this.CurrentPlanet.FgWormholes.Remove(this);
							this.CurrentPlanet.FgResources.Remove(this);
							break;
						case ForegroundObjectType.EnergyReactor:
							this.CurrentPlanet.FgEnergyReactorsI.Remove(this);
							break;
						case ForegroundObjectType.EnergyReactorII:
							this.CurrentPlanet.FgEnergyReactorsII.Remove(this);
							break;
						case ForegroundObjectType.EnergyReactorIII:
							this.CurrentPlanet.FgEnergyReactorsIII.Remove(this);
							break;
						case ForegroundObjectType.PlanetaryCloaker:
							this.CurrentPlanet.FgPlanetaryCloakers.Remove(this);
							break;
						case ForegroundObjectType.AlarmPost:
						case ForegroundObjectType.AlarmPostSpecialForces:
							this.CurrentPlanet.FgAlarms.Remove(this);
							break;
						case ForegroundObjectType.MiningGolem:
							this.CurrentPlanet.FgMiningGolems.Remove(this);
							break;
						case ForegroundObjectType.RebellingHumanColony:
							this.CurrentPlanet.FgRebellingColonies.Remove(this);
							break;
						case ForegroundObjectType.ZenithTradeShip:
							this.CurrentPlanet.FgTraders.Remove(this);
							break;
						case ForegroundObjectType.DevourerGolem:
							this.CurrentPlanet.FgDevourers.Remove(this);
							break;
						case ForegroundObjectType.GravityDrillStation:
							this.CurrentPlanet.FgGravityDrills.Remove(this);
							break;
					}
					if (this.UnitData.EffectiveMetalProduction != 0)
					{
						this.CurrentPlanet.FgMetalProducers.Remove(this);
					}
					if (this.UnitData.EffectiveCrystalProduction != 0)
					{
						this.CurrentPlanet.FgCrystalProducers.Remove(this);
					}
					if (this.UnitData.EnergyProduction != 0)
					{
						this.CurrentPlanet.FgEnergyProducers.Remove(this);
					}
					// Selection is kept when DoAllResets is false.
					if (this.IsSelected && this.CurrentPlanet != value)
					{
						if (DoAllResets)
						{
							this.IsSelected = false;
						}
					}
				}
				else
				{
					switch (this.Type)
					{
						case ForegroundObjectType.EnergyCapsule:
							this.CurrentPlanet.FgEnergyCapsules.Remove(this);
							this.CurrentPlanet.FgResources.Remove(this);
							break;
						case ForegroundObjectType.CrystalDeposit:
							this.CurrentPlanet.FgCrystalDeposits.Remove(this);
							this.CurrentPlanet.FgResources.Remove(this);
							break;
						case ForegroundObjectType.Wormhole:
							this.CurrentPlanet.FgWormholes.Remove(this);
							this.CurrentPlanet.FgResources.Remove(this);
							break;
						default:
							// The moving/static split uses current values, so it must give the
							// same answer as when the object was added, or the Remove misses the
							// list that holds it.
							if (this.MoveSpeed > 0 || this.IsShot || this.IsExplosion)
							{
								this.CurrentPlanet.FgOtherMoving.Remove(this);
							}
							else
							{
								this.CurrentPlanet.FgOther.Remove(this);
							}
							break;
					}
				}
			}
			// now actually switch planets
			this.CurrentRollup = null;
			this.CurrentPlanet = value;
			if (DoAllResets)
			{
				this.IsSettledAtLocation = false;
			}
			// Set on every real planet change; the cold-storage methods put back the earlier value
			// afterwards.
			this.IsAIRefreshNeeded = true;
			// resets
			if (DoAllResets)
			{
				// These resets clear attack-move, roaming, assist, transport, destination and
				// command state so the unit starts fresh on the new planet; cold-storage calls
				// skip them by passing DoAllResets false.
				this.IsAttackMoving = false;
				this.AttackMovePoint = new System.Drawing.Point(0,0);
				this.WaitPoint = new System.Drawing.Point(0,0);
				this.IsFreeRoaming = false;
				this.targetWormhole = null;
				this.lastObjectToMoveTowards = null;
				this.SetObjectToAssist(null, "plc", false);
				this.ObjectToTransport = null;
				this.FadingOutToWormhole = null;
				this.ClearDestination(false);
				this.ClearCommands(false, false, false);
				this.ClearCommandsExceptType(UnitCommandType.Wormhole);
			}
			// we have to remove the munitions boost from the old objects
			if (this.MunitionsBoostObjects != null)
			{
				foreach (ForegroundObject munitionsTarget in this.MunitionsBoostObjects)
				{
					// The target's munitions boost is set back to zero instead of being reduced by
					// this object's share.
					munitionsTarget.InternalMunitionsBoostedAmount = Mat.Zero;
				}
				this.MunitionsBoostObjects.Clear();
			}
			if (this.ShieldBoostObjects != null)
			{
				foreach (ForegroundObject shieldTarget in this.ShieldBoostObjects)
				{
					// Each shield-boost link counted one on the target, so one is taken off per
					// entry, and the target is flagged for an AI refresh.
					shieldTarget.InternalShieldBoostedCount -= 1;
					shieldTarget.IsAIRefreshNeeded = true;
				}
				this.ShieldBoostObjects.Clear();
			}
			if (this.TachyonBeamObjects != null)
			{
				this.TachyonBeamObjects.Clear();
			}
			if (this.CloakingBoostObjects != null)
			{
				foreach (ForegroundObject cloakingCloak in this.CloakingBoostObjects)
				{
					// As with shields, each cloaking link counted one on the target.
					cloakingCloak.CloakingBoostedCount -= 1;
				}
				this.CloakingBoostObjects.Clear();
			}
			// A holder that cannot move and is now on another planet lets go of this object.
			if (this.HeldByTractorBeam != null && this.HeldByTractorBeam.CurrentPlanet != value && this.HeldByTractorBeam.UnitData.MoveSpeed == 0)
			{
				this.HeldByTractorBeam.RemoveTractorBeamObject(this);
			}
			// connect to new planet if there is one
			if (this.CurrentPlanet != null)
			{
				if (this.IsPlayerUnit)
				{
					// Units is indexed by PlayerNumber, so PlayerNumber must be within that
					// array's length.
					this.CurrentRollup = value.Units[this.PlayerNumber];
					PlanetUnitRollup localPlanetUnitRollup = null;
					for (int j2 = 0; j2 < this.CurrentPlanet.Units.Length; j2++)
					{
						localPlanetUnitRollup = this.CurrentPlanet.Units[j2];
						if (IsAnotherOtherThanColdStorageChange || localPlanetUnitRollup.IsAIPlayer)
						{
							localPlanetUnitRollup.AddShip(this);
						}
					}
					if (this.UnitData.HasInterplanetaryEffect)
					{
						foreach (Planet linkedPlanet in this.CurrentPlanet.LinkedPlanets)
						{
							// check for units here
							for (int unitIndex = 0; unitIndex < linkedPlanet.Units.Length; unitIndex++)
							{
								localPlanetUnitRollup = linkedPlanet.Units[unitIndex];
								if (IsAnotherOtherThanColdStorageChange || localPlanetUnitRollup.IsAIPlayer)
								{
									localPlanetUnitRollup.AddShip(this);
								}
							}
						}
					}
					// Units marked IsAtBottom go to the front of FgPlayerUnits; all others are
					// appended.
					if (this.UnitData.IsAtBottom)
					{
						this.CurrentPlanet.FgPlayerUnits.Insert(0, this);
					}
					else
					{
						this.CurrentPlanet.FgPlayerUnits.Add(this);
					}
					// connect the tractor beamers
					if (this.TractorBeamObjects != null && this.TractorBeamObjects.Count > 0)
					{
						foreach (ForegroundObject localTractorBeamObject in this.TractorBeamObjects)
						{
							// Objects held in this unit's tractor beam follow it with full resets;
							// the recursive call returns at once for any already on the new
							// planet.
							localTractorBeamObject.SetCurrentPlanet(value, true, true);
						}
					}
					if (this.UnitData.IsWarpGateWave || this.UnitData.IsWarpGateReinforce)
					{
						this.CurrentPlanet.FgWarpGates.Add(this);
					}
					if (this.UnitData.IsWarpGateWave)
					{
						this.CurrentPlanet.FgWarpGatesWave.Add(this);
					}
					if (this.UnitData.IsWarpGateReinforce)
					{
						this.CurrentPlanet.FgWarpGatesReinforce.Add(this);
					}
					if (this.UnitData.IsWarpJammer)
					{
						this.CurrentPlanet.FgWarpJammers.Add(this);
					}
					if (this.UnitData.GravitationalBeamRange > 0)
					{
						this.CurrentPlanet.FgGravitations.Add(this);
					}
					if (this.UnitData.IsCapturableBad)
					{
						this.CurrentPlanet.FgCapturablesBad.Add(this);
					}
					if (this.UnitData.IsCapturableGood)
					{
						this.CurrentPlanet.FgCapturablesGood.Add(this);
					}
					if (this.UnitData.IsFoldout)
					{
						this.CurrentPlanet.FgFoldouts.Add(this);
					}
					if (this.UnitData.CreatesEventFlare)
					{
						this.CurrentPlanet.FgEventFlareCreators.Add(this);
					}
					// Update the last known controlling player when our force has moved to a planet they do not control,
					// even if no battle took place.
					if (this.CurrentPlanet.LastKnownControllingPlayers[this.PlayerNumber] != this.CurrentPlanet.ControllingPlayer && this.ActionStatus != ActionStatus.MinorFaction)
					{
						for (int j3 = 0; j3 < this.CurrentPlanet.LastKnownControllingPlayers.Length; j3++)
						{
							if (Player.AreSameTeam(this.PlayerNumber, j3))
							{
								this.CurrentPlanet.LastKnownControllingPlayers[j3] = this.CurrentPlanet.ControllingPlayer;
							}
						}
					}
					if (this.UnitData.CreatesForceField)
					{
						this.CurrentPlanet.ForceFieldGenerators.Add(this);
					}
					if (this.UnitData.FiresCounterMissiles)
					{
						this.CurrentPlanet.CounterMissiles.Add(this);
					}
					if (this.UnitData.FiresCounterDarkMatterFlares)
					{
						this.CurrentPlanet.CounterNegativeEnergy.Add(this);
					}
					if (this.UnitData.FiresCounterSniperFlares)
					{
						this.CurrentPlanet.CounterSniper.Add(this);
					}
					// A non-AI scout whose planet has a negative LastScoutedGameSecond plays the
					// new-intel sound before the time is recorded, so the sound plays only once
					// per planet.
					if (this.UnitData.IsScout && this.Player.Type != PlayerType.AI)
					{
						if (this.CurrentPlanet.LastScoutedGameSecond < 0)
						{
							GameForm.Instance.PlaySound("NewPlanetIntel", SoundType.Interface);
						}
						this.CurrentPlanet.LastScoutedGameSecond = GameForm.Instance.GameSecond;
					}
					switch (this.UnitData.ShipType)
					{
						case ShipType.Command_Station:
							// A command station that is still building itself registers as the
							// planet's station but does not yet take control.
							if (this.IsSelfBuilding == false)
							{
								this.CurrentPlanet.SetControllingPlayer(this.PlayerNumber);
							}
							this.CurrentPlanet.OrbitalCommandStation = this;
							break;
						case ShipType.Command_Post:
							this.CurrentPlanet.CommandPosts.Add(this);
							break;
					}
					switch (this.Type)
					{
						// resource harvester
						case ForegroundObjectType.MetalHarvester:
							this.CurrentPlanet.FgMetalHarvesters.Add(this);
							this.CurrentPlanet.FgHarvesters.Add(this);
							break;
						case ForegroundObjectType.CrystalHarvester:
							this.CurrentPlanet.FgCrystalHarvesters.Add(this);
							this.CurrentPlanet.FgHarvesters.Add(this);
							break;
						case ForegroundObjectType.WormholeAI:
							this.CurrentPlanet.FgWormholes.Add(this);
							this.CurrentPlanet.FgResources.Add(this);
							break;
						case ForegroundObjectType.EnergyReactor:
							this.CurrentPlanet.FgEnergyReactorsI.Add(this);
							break;
						case ForegroundObjectType.EnergyReactorII:
							this.CurrentPlanet.FgEnergyReactorsII.Add(this);
							break;
						case ForegroundObjectType.EnergyReactorIII:
							this.CurrentPlanet.FgEnergyReactorsIII.Add(this);
							break;
						case ForegroundObjectType.PlanetaryCloaker:
							this.CurrentPlanet.FgPlanetaryCloakers.Add(this);
							break;
						case ForegroundObjectType.AlarmPost:
						case ForegroundObjectType.AlarmPostSpecialForces:
							this.CurrentPlanet.FgAlarms.Add(this);
							break;
						case ForegroundObjectType.MiningGolem:
							this.CurrentPlanet.FgMiningGolems.Add(this);
							break;
						case ForegroundObjectType.RebellingHumanColony:
							this.CurrentPlanet.FgRebellingColonies.Add(this);
							break;
						case ForegroundObjectType.ZenithTradeShip:
							this.CurrentPlanet.FgTraders.Add(this);
							break;
						case ForegroundObjectType.DevourerGolem:
							this.CurrentPlanet.FgDevourers.Add(this);
							break;
						case ForegroundObjectType.GravityDrillStation:
							this.CurrentPlanet.FgGravityDrills.Add(this);
							break;
					}
					if (this.UnitData.EffectiveMetalProduction != 0)
					{
						this.CurrentPlanet.FgMetalProducers.Add(this);
					}
					if (this.UnitData.EffectiveCrystalProduction != 0)
					{
						this.CurrentPlanet.FgCrystalProducers.Add(this);
					}
					if (this.UnitData.EnergyProduction != 0)
					{
						this.CurrentPlanet.FgEnergyProducers.Add(this);
					}
					// This second scout update writes the time only once GameSecond is above zero.
					if (this.UnitData.IsScout && this.Player != null && this.Player.Type != PlayerType.AI && GameForm.Instance.GameSecond > 0)
					{
						this.CurrentPlanet.LastScoutedGameSecond = GameForm.Instance.GameSecond;
					}
				}
				else
				{
					// Non-player objects are filed by Type, and resource types also join the
					// shared FgResources list.
					switch (this.Type)
					{
						case ForegroundObjectType.EnergyCapsule:
							this.CurrentPlanet.FgEnergyCapsules.Add(this);
							this.CurrentPlanet.FgResources.Add(this);
							break;
						case ForegroundObjectType.CrystalDeposit:
							this.CurrentPlanet.FgCrystalDeposits.Add(this);
							this.CurrentPlanet.FgResources.Add(this);
							break;
						case ForegroundObjectType.Wormhole:
							this.CurrentPlanet.FgWormholes.Add(this);
							this.CurrentPlanet.FgResources.Add(this);
							break;
						default:
							// Same moving/static split as the removal half, which looks up the
							// list by these same values.
							if (this.MoveSpeed > 0 || this.IsShot || this.IsExplosion)
							{
								this.CurrentPlanet.FgOtherMoving.Add(this);
							}
							else
							{
								this.CurrentPlanet.FgOther.Add(this);
							}
							break;
					}
				}
			}
		}
		/// <summary>
		/// Returns false and changes nothing when the object has no planet, is already in cold
		/// storage, or is not eligible.
		/// </summary>
		public bool PutInColdStorage()
		{
			// don't to it unless you are sure CurrentPlanet != null and ColdStoragePlanet == null
			if (this.CurrentPlanet == null || this.ColdStoragePlanet != null) { return false; }
			// check to see if it's valid
			bool valid = this.IsForColdStorage;
			if (valid == false) { return false; }
			bool oldRefreshNeeded = this.IsAIRefreshNeeded;
			// ColdStoragePlanet is set before detaching because the next call clears
			// CurrentPlanet, which would otherwise be lost.
			this.ColdStoragePlanet = this.CurrentPlanet;
			// Passing false for both flags keeps movement and orders, and removes the ship only
			// from AI-player rollups.
			this.SetCurrentPlanet(null, false , false);
			this.ColdStoragePlanet.FgColdStorageUnits.Add(this);
			// Restored so parking the unit does not by itself trigger an AI refresh.
			this.IsAIRefreshNeeded = oldRefreshNeeded;
			return true;
		}
		/// <summary>
		/// A unit qualifies only when it is at full health with no engine damage, owned by an AI
		/// player, in Normal status, not recharging, with no destination and no commands, not
		/// special forces, not being removed, not self-building and not coordinated. Units marked
		/// cold-storage-only-when-guard need a GuardingObject.
		/// </summary>
		private bool IsForColdStorage
		{
			get
			{
				if (this.UnitData.IsColdStorageOnlyWhenGuard && this.GuardingObject == null) { return false; }
				if (this.UnitData.CanBePutInColdStorage == false || this.IsSpecialForces == true || this.Health < this.UnitData.MaxHealth || this.EngineDamage > 0 || this.Player == null || this.Player.Type != PlayerType.AI || this.ToBeRemoved == true || this.IsSelfBuilding == true || this.ActionStatus != ActionStatus.Normal || this.RechargeCount > 0 || Mat.IsPointEmpty(this.DestinationPoint) == false || ( this.CurrentCommands != null && this.CurrentCommands.Count > 0 ) ) { return false; }
				// For example, a unit with AttackPower and MoveSpeed above zero and no
				// GuardingObject is refused unless it is a planetary roamer.
				if (this.UnitData.AttackPower > 0 && this.UnitData.MoveSpeed > 0 && this.GuardingObject == null && !this.UnitData.IsPlanetaryRoamer) { return false; }
				if (this.CoordinatingShip != null) { return false; }
				return true;
			}
		}
		/// <summary>
		/// Returns without change unless the object is detached and has a stored planet.
		/// </summary>
		public void RemoveFromColdStorage()
		{
			// don't to it unless you are sure CurrentPlanet == null and ColdStoragePlanet != null
			if (this.CurrentPlanet != null || this.ColdStoragePlanet == null ) { return; }
			bool oldRefreshNeeded = this.IsAIRefreshNeeded;
			// Reattaches while ColdStoragePlanet is still set, since it is cleared only after the
			// unit has been removed from that planet's cold-storage list.
			this.SetCurrentPlanet(this.ColdStoragePlanet, false, false);
			this.ColdStoragePlanet.FgColdStorageUnits.Remove(this);
			this.ColdStoragePlanet = null;
			this.IsAIRefreshNeeded = oldRefreshNeeded;
		}
	}
}
