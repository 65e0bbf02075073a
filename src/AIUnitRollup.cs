/*
 * Keeps, for one player on one planet, a running index of that player's units sorted into role
 * lists, plus per-type counts and a summed firepower rating. AddShip and RemoveShip are the only
 * writers here: each handles one unit of this rollup's own player, updates the own lists, then
 * pushes the same unit into the other rollups on the planet. Rival rollups get it in their Enemy*
 * lists, and allied rollups get it in shared support lists. So lists such as CommandStations,
 * MilitaryShips or ForceFields hold allied units as well as own ones, while Units holds only own
 * units. GetShipCap and GetCanReinforce read these lists to limit how many units the player may
 * hold on the planet.
 */
using System;
using System.Collections.Generic;

namespace AIWar
{
	/// <summary>
	/// One instance per player per planet; AddShip expects the other players' instances to be in
	/// Planet.Units.
	/// </summary>
	public class AIUnitRollup : IAIData
	{
		public static bool LOG_AIDEFENSIVE = false;
		/// <summary>
		/// Source of the rollups that become Enemies and Allies, and read for
		/// WasOriginallyHomePlanet in GetShipCap.
		/// </summary>
		public AIPlanet Planet;
		public bool WorkingWasReinforced = false;
		/// <summary>
		/// List of AIUnitRollups indicating all enemies at AIPlanet
		/// </summary>
		public List<AIUnitRollup> Enemies = null;
		/// <summary>
		/// Rollups on the same planet and on this player's team, excluding this one; like Enemies
		/// it stays null until the first accepted AddShip builds it.
		/// </summary>
		public List<AIUnitRollup> Allies = null;
		/// <summary>
		/// Owner of the units this rollup accepts; AddShip and RemoveShip ignore units with any
		/// other player number.
		/// </summary>
		public int PlayerNumber = -1;
		/// <summary>
		/// Gets own, allied and enemy command stations, because AddShip pushes stations into both
		/// allies' and enemies' copies; CommandStations gets only own and allied ones.
		/// </summary>
		public List<AIUnit> AllCommandStations = new List<AIUnit>();
		public List<AIUnit> CommandStations = new List<AIUnit>();
		public List<AIUnit> CommandPostsAll = new List<AIUnit>();
		/// <summary>
		/// Subset of CommandPostsAll without wormhole command posts; together with CommandStations
		/// it sets the base count in GetShipCap.
		/// </summary>
		public List<AIUnit> CommandPostsNonWormhole = new List<AIUnit>();
		public List<AIUnit> AntiStarships = new List<AIUnit>();
		public List<AIUnit> Starships = new List<AIUnit>();
		public List<AIUnit> ColonyShips = new List<AIUnit>();
		public List<AIUnit> WarpGatesWave = new List<AIUnit>();
		public List<AIUnit> WarpGatesReinforce = new List<AIUnit>();
		/// <summary>
		/// Own and allied units with AttackPower above zero that are not scouts.
		/// </summary>
		public List<AIUnit> MilitaryShips = new List<AIUnit>();
		public List<AIUnit> ExtendedMobileMilitary = new List<AIUnit>();
		public List<AIUnit> ForceFields = new List<AIUnit>();
		public List<AIUnit> CounterMissiles = new List<AIUnit>();
		public List<AIUnit> CounterSnipers = new List<AIUnit>();
		public List<AIUnit> CounterNegativeEnergy = new List<AIUnit>();
		public List<AIUnit> LaserReducers = new List<AIUnit>();
		public List<AIUnit> CounterAll = new List<AIUnit>();
		public List<AIUnit> BaseShips = new List<AIUnit>();
		/// <summary>
		/// Own units only; membership here is what AddShip and RemoveShip use to tell whether a
		/// unit is already tracked, and its count is compared with the ship cap.
		/// </summary>
		public List<AIUnit> Units = new List<AIUnit>();
		public List<AIUnit> NonCombatUnits = new List<AIUnit>();
		/// <summary>
		/// Filled only when enemy rollups push their units in; this instance's AddShip never adds
		/// to its own EnemyUnits.
		/// </summary>
		public List<AIUnit> EnemyUnits = new List<AIUnit>();
		public List<AIUnit> EnemyStarships = new List<AIUnit>();
		/// <summary>
		/// Enemy force-field makers, excluding weak force fields; the own ForceFields list keeps
		/// weak ones too.
		/// </summary>
		public List<AIUnit> EnemyForceFields = new List<AIUnit>();
		public List<AIUnit> EnemyIrreplaceables = new List<AIUnit>();
		public List<AIUnit> EnemyWarpJammers = new List<AIUnit>();
		public List<AIUnit> EnemySnipers = new List<AIUnit>();
		public List<AIUnit> EnemyMissileShips = new List<AIUnit>();
		public List<AIUnit> EnemyMajorWeapons = new List<AIUnit>();
		public List<AIUnit> EnemyRadarJammers = new List<AIUnit>();
		public List<AIUnit> Engineers = new List<AIUnit>();
		public List<AIUnit> MyExperimental = new List<AIUnit>();
		/// <summary>
		/// Holds both mine layers and non-cloaked remains rebuilders, own and allied.
		/// </summary>
		public List<AIUnit> RemainsRebuilders = new List<AIUnit>();
		public List<AIUnit> Mines = new List<AIUnit>();
		public List<AIUnit> ReinforceAccelerate = new List<AIUnit>();
		public List<AIUnit> AttacksForceFields = new List<AIUnit>();
		public List<AIUnit> UnitsWithUniqueBehavior = new List<AIUnit>();
		/// <summary>
		/// Own units counted by object type; keys are kept after removal, so a type can remain
		/// listed with a count of 0.
		/// </summary>
		public Dictionary<ForegroundObjectType, int> ShipTypeCounts = new Dictionary<ForegroundObjectType, int>();
		public Dictionary<ShipType, int> ShipShipTypeCounts = new Dictionary<ShipType, int>();
		/// <summary>
		/// Sum of BasicFirePower over own tracked units; AddShip adds each unit's value and
		/// RemoveShip subtracts it.
		/// </summary>
		public FInt BasicFirepowerRating = Mat.Zero;
		public FInt WorkingAlliedFirepower = Mat.Zero;
		public FInt WorkingEnemyFirepower = Mat.Zero;
		public AIUnitRollup(int PlayerNumber, AIPlanet Planet)
		{
			this.PlayerNumber = PlayerNumber;
			this.Planet = Planet;
		}
		/// <summary>
		/// Registers one unit of this player. The duplicate check on Units comes first, so a
		/// repeated call does not double the counts or the firepower rating. The enemy and ally
		/// lists are built before the pushes at the end, which depend on them.
		/// </summary>
		public void AddShip(AIUnit unit)
		{
			// Units of other players are not stored here; their own rollup takes them and pushes
			// them in.
			if (unit == null || unit.PlayerNumber != this.PlayerNumber) { return; }
			if (Units.Contains(unit)) { return; }
			// Enemies and Allies are taken once, from the rollups in Planet.Units when the first
			// unit is accepted; this method never rebuilds them, so a rollup that joins the planet
			// later gets no pushes from this one.
			if (Enemies == null)
			{
				Enemies = new List<AIUnitRollup>();
				foreach (AIUnitRollup unitRollup in Planet.Units)
				{
					if (unitRollup == null || unitRollup == this) { continue; }
					if (AIPlayer.AreSameTeam(this.PlayerNumber, unitRollup.PlayerNumber)) { continue; }
					Enemies.Add(unitRollup);
				}
			}
			if (Allies == null)
			{
				Allies = new List<AIUnitRollup>();
				foreach (AIUnitRollup unitRollup in Planet.Units)
				{
					if (unitRollup == null || unitRollup == this) { continue; }
					if (AIPlayer.AreSameTeam(this.PlayerNumber, unitRollup.PlayerNumber) == false) { continue; }
					Allies.Add(unitRollup);
				}
			}
			if (unit.UnitType.IsStarship) { Starships.Add(unit); }
			if (unit.Type == ForegroundObjectType.AntiStarshipArachnid) { this.AntiStarships.Add(unit); }
			if (unit.UnitType.ShipType == ShipType.Command_Station)
			{
				this.CommandStations.Add(unit);
				this.AllCommandStations.Add(unit);
			}
			if (unit.UnitType.ShipType == ShipType.Command_Post)
			{
				this.CommandPostsAll.Add(unit);
				if (unit.Type != ForegroundObjectType.WormholeCommandPost) { this.CommandPostsNonWormhole.Add(unit); }
			}
			if (unit.UnitType.BuiltViaDirectPlacement) { this.BaseShips.Add(unit); }

			// Transports are listed together with colony ships.
			if (unit.UnitType.ShipType == ShipType.Colony_Ship || unit.UnitType.ShipType == ShipType.Transport) { ColonyShips.Add(unit); }

			if (unit.UnitType.CreatesForceField && !ForceFields.Contains(unit)) { ForceFields.Add(unit); }
			if (unit.UnitType.FiresCounterMissiles && !CounterMissiles.Contains(unit)) { this.CounterMissiles.Add(unit); }
			if (unit.UnitType.FiresCounterSniperFlares && !CounterSnipers.Contains(unit)) { this.CounterSnipers.Add(unit); }
			if (unit.UnitType.FiresCounterDarkMatterFlares && !CounterNegativeEnergy.Contains(unit)) { this.CounterNegativeEnergy.Add(unit); }
			if (unit.UnitType.ReducesLazers && !LaserReducers.Contains(unit)) { this.LaserReducers.Add(unit); }
			if (unit.UnitType.AttractsAllIncomingShots && !CounterAll.Contains(unit)) { this.CounterAll.Add(unit); }
			if (unit.UnitType.IsWarpGateReinforce && !this.WarpGatesReinforce.Contains(unit)) { WarpGatesReinforce.Add(unit); }
			if (unit.UnitType.IsWarpGateWave && !this.WarpGatesWave.Contains(unit)) { this.WarpGatesWave.Add(unit); }
			// Any positive AIReinforceBonus counts; the same unit is also shared with enemies and
			// allies below.
			if (unit.UnitType.AIReinforceBonus > 0 && !ReinforceAccelerate.Contains(unit)) { ReinforceAccelerate.Add(unit); }
			if (unit.UnitType.AIAttacksForceFields && !this.AttacksForceFields.Contains(unit)) { this.AttacksForceFields.Add(unit); }
			if (unit.UnitType.AIUniqueBehavior && !this.UnitsWithUniqueBehavior.Contains(unit)) { this.UnitsWithUniqueBehavior.Add(unit); }
			
			// Sorted by concrete object type; types not listed here join none of these three
			// lists.
			switch (unit.Type)
			{
				case ForegroundObjectType.EngineerDrone:
				case ForegroundObjectType.EngineerDroneII:
				case ForegroundObjectType.EngineerDroneIII:
				case ForegroundObjectType.ExperimentalEngineer:
					if (!Engineers.Contains(unit)) { Engineers.Add(unit); }
					break;
				case ForegroundObjectType.MineLayer:
				case ForegroundObjectType.RemainsRebuilderNonCloaked:
					if (!RemainsRebuilders.Contains(unit)) { RemainsRebuilders.Add(unit); }
					break;
				case ForegroundObjectType.Mine:
				case ForegroundObjectType.MineRemains:
				case ForegroundObjectType.PermaMine:
				case ForegroundObjectType.EMPMine:
				case ForegroundObjectType.EMPMineRemains:
				case ForegroundObjectType.AreaMine:
				case ForegroundObjectType.AreaMineRemains:
					if (!Mines.Contains(unit)) { Mines.Add(unit); }
					break;
			}
			switch (unit.UnitType.ShipType)
			{
				case ShipType.Experimental:
					if (!MyExperimental.Contains(unit)) { MyExperimental.Add(unit); }
					break;
				default:
					break;
			}
            Units.Add(unit);
			// Stationary units are left out even if their type uses non-combat tactics.
			if (unit.UnitType.MoveSpeed > 0 && unit.UnitType.AIUsesNonCombatTactics) { NonCombatUnits.Add(unit); }
            if (unit.UnitType.AttackPower > 0 && unit.UnitType.ShipType != ShipType.Scout && !MilitaryShips.Contains(unit)) { MilitaryShips.Add(unit); }
			if (unit.UnitType.IsExtendedMobileMilitary && !ExtendedMobileMilitary.Contains(unit)) { ExtendedMobileMilitary.Add(unit); }
            // Creates the key at zero the first time a type is seen, then increments it; e.g. a
            // third EngineerDrone takes its entry from 2 to 3.
            if (!ShipTypeCounts.ContainsKey(unit.Type)) { ShipTypeCounts[unit.Type] = 0; }
            ShipTypeCounts[unit.Type] = ShipTypeCounts[unit.Type] + 1;
            if (!ShipShipTypeCounts.ContainsKey(unit.UnitType.ShipType)) { ShipShipTypeCounts[unit.UnitType.ShipType] = 0; }
            ShipShipTypeCounts[unit.UnitType.ShipType] = ShipShipTypeCounts[unit.UnitType.ShipType] + 1;
			BasicFirepowerRating += unit.UnitType.BasicFirePower;
			// Pushes the unit into each rival rollup's threat lists, so a rival sees this player's
			// units without scanning for them. Only command stations and reinforce-bonus units go
			// into lists that the rival also uses for its own units.
			foreach (var otherPlayer in Enemies)
			{
				if (!otherPlayer.EnemyUnits.Contains(unit)) { otherPlayer.EnemyUnits.Add(unit); }
				if (unit.UnitType.IsStarship && !otherPlayer.EnemyStarships.Contains(unit)) { otherPlayer.EnemyStarships.Add(unit); }
				if (unit.UnitType.IsMajorWeapon && !otherPlayer.EnemyMajorWeapons.Contains(unit)) { otherPlayer.EnemyMajorWeapons.Add(unit); }
				if (unit.UnitType.IsWarpJammer && !otherPlayer.EnemyWarpJammers.Contains(unit)) { otherPlayer.EnemyWarpJammers.Add(unit); }
				if (unit.UnitType.ShotIsSniper && !otherPlayer.EnemySnipers.Contains(unit)) { otherPlayer.EnemySnipers.Add(unit); }
				if (unit.UnitType.ShotIsMissile && !otherPlayer.EnemyMissileShips.Contains(unit)) { otherPlayer.EnemyMissileShips.Add(unit); }
				if (unit.UnitType.ShipType == ShipType.Command_Station && !otherPlayer.AllCommandStations.Contains(unit)) { otherPlayer.AllCommandStations.Add(unit); }
				if (unit.UnitType.CreatesForceField && !unit.UnitType.IsWeakForceField && !otherPlayer.EnemyForceFields.Contains(unit)) { otherPlayer.EnemyForceFields.Add(unit); }
				if (unit.UnitType.AIIsIrreplaceable && !otherPlayer.EnemyIrreplaceables.Contains(unit)) { otherPlayer.EnemyIrreplaceables.Add(unit); }
				if (unit.UnitType.AIReinforceBonus > 0 && !otherPlayer.ReinforceAccelerate.Contains(unit)) { otherPlayer.ReinforceAccelerate.Add(unit); }
				switch (unit.Type)
				{
					case ForegroundObjectType.RadarJammer:
					case ForegroundObjectType.RadarJammerII:
						if (!otherPlayer.EnemyRadarJammers.Contains(unit)) { otherPlayer.EnemyRadarJammers.Add(unit); }
						break;
				}
			}
			// Shares support roles with each allied rollup: warp gates, force fields, counter
			// units, command stations and posts, military ships, engineers, rebuilders and mines.
			// Starships, base ships, colony ships and Units are not shared.
			foreach (var otherPlayer in Allies)
			{
				if (unit.UnitType.IsWarpGateReinforce && !otherPlayer.WarpGatesReinforce.Contains(unit)) { otherPlayer.WarpGatesReinforce.Add(unit); }
				if (unit.UnitType.AIReinforceBonus > 0 && !otherPlayer.ReinforceAccelerate.Contains(unit)) { otherPlayer.ReinforceAccelerate.Add(unit); }
				if (unit.UnitType.AIAttacksForceFields && !otherPlayer.AttacksForceFields.Contains(unit)) { otherPlayer.AttacksForceFields.Add(unit); }
				if (unit.UnitType.IsWarpGateWave && !otherPlayer.WarpGatesWave.Contains(unit)) { otherPlayer.WarpGatesWave.Add(unit); }
				if (unit.UnitType.CreatesForceField && !otherPlayer.ForceFields.Contains(unit)) { otherPlayer.ForceFields.Add(unit); }
				if (unit.UnitType.FiresCounterMissiles && !otherPlayer.CounterMissiles.Contains(unit)) { otherPlayer.CounterMissiles.Add(unit); }
				if (unit.UnitType.FiresCounterSniperFlares && !otherPlayer.CounterSnipers.Contains(unit)) { otherPlayer.CounterSnipers.Add(unit); }
				if (unit.UnitType.FiresCounterDarkMatterFlares && !otherPlayer.CounterNegativeEnergy.Contains(unit)) { otherPlayer.CounterNegativeEnergy.Add(unit); }
				if (unit.UnitType.ReducesLazers && !otherPlayer.LaserReducers.Contains(unit)) { otherPlayer.LaserReducers.Add(unit); }
				if (unit.UnitType.AttractsAllIncomingShots && !otherPlayer.CounterAll.Contains(unit)) { otherPlayer.CounterAll.Add(unit); }
				if (unit.UnitType.ShipType == ShipType.Command_Station && !otherPlayer.CommandStations.Contains(unit)) { otherPlayer.CommandStations.Add(unit); }
				if (unit.UnitType.ShipType == ShipType.Command_Station && !otherPlayer.AllCommandStations.Contains(unit)) { otherPlayer.AllCommandStations.Add(unit); }
				// The wormhole check sits inside the command-post branch, so a post already in the
				// ally's CommandPostsAll is not reconsidered for CommandPostsNonWormhole.
				if (unit.UnitType.ShipType == ShipType.Command_Post && !otherPlayer.CommandPostsAll.Contains(unit))
				{
					otherPlayer.CommandPostsAll.Add(unit);
					if (unit.Type != ForegroundObjectType.WormholeCommandPost && !otherPlayer.CommandPostsNonWormhole.Contains(unit))
					{
						otherPlayer.CommandPostsNonWormhole.Add(unit);
					}
				}
				if (unit.UnitType.AttackPower > 0 && unit.UnitType.ShipType != ShipType.Scout && !otherPlayer.MilitaryShips.Contains(unit)) { otherPlayer.MilitaryShips.Add(unit); }
				switch (unit.Type)
				{
					case ForegroundObjectType.EngineerDrone:
					case ForegroundObjectType.EngineerDroneII:
					case ForegroundObjectType.EngineerDroneIII:
					case ForegroundObjectType.ExperimentalEngineer:
						if (!otherPlayer.Engineers.Contains(unit)) { otherPlayer.Engineers.Add(unit); }
						break;
					case ForegroundObjectType.MineLayer:
					case ForegroundObjectType.RemainsRebuilderNonCloaked:
						if (!otherPlayer.RemainsRebuilders.Contains(unit)) { otherPlayer.RemainsRebuilders.Add(unit); }
						break;
					case ForegroundObjectType.Mine:
					case ForegroundObjectType.MineRemains:
					case ForegroundObjectType.PermaMine:
					case ForegroundObjectType.EMPMine:
					case ForegroundObjectType.EMPMineRemains:
					case ForegroundObjectType.AreaMine:
					case ForegroundObjectType.AreaMineRemains:
						if (!otherPlayer.Mines.Contains(unit)) { otherPlayer.Mines.Add(unit); }
						break;
				}
			}
		}
		/// <summary>
		/// Mirror of AddShip: drops the unit from every own list, undoes the counts and firepower,
		/// then withdraws it from the rival and allied rollups it was pushed to. Enemies and Allies
		/// are expected to be built here, since AddShip builds them before it puts a unit in Units.
		/// </summary>
		public void RemoveShip(AIUnit unit)
		{
			if (unit == null || unit.PlayerNumber != PlayerNumber) { return; }
			// Untracked units are ignored, so a second removal of the same unit leaves the counts
			// and firepower unchanged.
			if (!Units.Contains(unit)) { return; }
			// Each list is checked with Contains first, so lists the unit never joined are left as
			// they are.
			if (Starships.Contains(unit)) { this.Starships.Remove(unit); }
			if (AntiStarships.Contains(unit)) { this.AntiStarships.Remove(unit); }
			if (CommandStations.Contains(unit)) { this.CommandStations.Remove(unit); }
			if (AllCommandStations.Contains(unit)) { this.AllCommandStations.Remove(unit); }
			if (CommandPostsAll.Contains(unit)) { this.CommandPostsAll.Remove(unit); }
			if (CommandPostsNonWormhole.Contains(unit)) { this.CommandPostsNonWormhole.Remove(unit); }
			if (BaseShips.Contains(unit)) { this.BaseShips.Remove(unit); }
			if (this.ColonyShips.Contains(unit)) { this.ColonyShips.Remove(unit); }
			if (this.ForceFields.Contains(unit)) { this.ForceFields.Remove(unit); }
			if (this.CounterMissiles.Contains(unit)) { this.CounterMissiles.Remove(unit); }
			if (this.CounterSnipers.Contains(unit)) { this.CounterSnipers.Remove(unit); }
			if (this.CounterNegativeEnergy.Contains(unit)) { this.CounterNegativeEnergy.Remove(unit); }
			if (this.LaserReducers.Contains(unit)) { this.LaserReducers.Remove(unit); }
			if (this.CounterAll.Contains(unit)) { this.CounterAll.Remove(unit); }
			if (MilitaryShips.Contains(unit)) { this.MilitaryShips.Remove(unit); }
			if (ExtendedMobileMilitary.Contains(unit)) { ExtendedMobileMilitary.Remove(unit); }
			if (this.WarpGatesReinforce.Contains(unit)) { this.WarpGatesReinforce.Remove(unit); }
			if (this.WarpGatesWave.Contains(unit)) { WarpGatesWave.Remove(unit); }
			if (this.ReinforceAccelerate.Contains(unit)) { ReinforceAccelerate.Remove(unit); }
			if (this.AttacksForceFields.Contains(unit)) { this.AttacksForceFields.Remove(unit); }
			if (this.UnitsWithUniqueBehavior.Contains(unit)) { this.UnitsWithUniqueBehavior.Remove(unit); }
			switch (unit.Type)
			{
				case ForegroundObjectType.EngineerDrone:
				case ForegroundObjectType.EngineerDroneII:
				case ForegroundObjectType.EngineerDroneIII:
				case ForegroundObjectType.ExperimentalEngineer:
					if (this.Engineers.Contains(unit)) { this.Engineers.Remove(unit); }
					break;
				case ForegroundObjectType.MineLayer:
				case ForegroundObjectType.RemainsRebuilderNonCloaked:
					if (this.RemainsRebuilders.Contains(unit)) { this.RemainsRebuilders.Remove(unit); }
					break;
				case ForegroundObjectType.Mine:
				case ForegroundObjectType.MineRemains:
				case ForegroundObjectType.PermaMine:
				case ForegroundObjectType.EMPMine:
				case ForegroundObjectType.EMPMineRemains:
				case ForegroundObjectType.AreaMine:
				case ForegroundObjectType.AreaMineRemains:
					if (this.Mines.Contains(unit)) { this.Mines.Remove(unit); }
					break;
				case ForegroundObjectType.RadarJammer:
					if (this.EnemyRadarJammers.Contains(unit)) { this.EnemyRadarJammers.Remove(unit); }
					break;
			}
			switch (unit.UnitType.ShipType)
			{
				case ShipType.Experimental:
					if (this.MyExperimental.Contains(unit)) { this.MyExperimental.Remove(unit); }
					break;
				default:
					break;
			}
            Units.Remove(unit);
			if (NonCombatUnits.Contains(unit)) { NonCombatUnits.Remove(unit); }
			// Counts drop by one but keys are never removed; e.g. removing the only Mine leaves
			// its entry at 0.
			if (ShipTypeCounts.ContainsKey(unit.Type)) { ShipTypeCounts[unit.Type] = ShipTypeCounts[unit.Type] - 1; }
			if (ShipShipTypeCounts.ContainsKey(unit.UnitType.ShipType)) { ShipShipTypeCounts[unit.UnitType.ShipType] = ShipShipTypeCounts[unit.UnitType.ShipType] - 1; }
			// Brings the rating back to its earlier value only if the type's BasicFirePower is the
			// same as when the unit was added.
			BasicFirepowerRating -= unit.UnitType.BasicFirePower;

			// Withdraws from the same rollups that AddShip pushed to; because Enemies and Allies
			// are not rebuilt in this class, both methods see the same set.
			foreach (var otherPlayer in Enemies)
			{
				if (otherPlayer.EnemyUnits.Contains(unit)) { otherPlayer.EnemyUnits.Remove(unit); }
				if (otherPlayer.EnemyStarships.Contains(unit)) { otherPlayer.EnemyStarships.Remove(unit); }
				if (otherPlayer.EnemyMajorWeapons.Contains(unit)) { otherPlayer.EnemyMajorWeapons.Remove(unit); }
				if (otherPlayer.EnemyWarpJammers.Contains(unit)) { otherPlayer.EnemyWarpJammers.Remove(unit); }
				if (otherPlayer.EnemySnipers.Contains(unit)) { otherPlayer.EnemySnipers.Remove(unit); }
				if (otherPlayer.EnemyMissileShips.Contains(unit)) { otherPlayer.EnemyMissileShips.Remove(unit); }
				if (otherPlayer.AllCommandStations.Contains(unit)) { otherPlayer.AllCommandStations.Remove(unit); }
				if (otherPlayer.EnemyForceFields.Contains(unit)) { otherPlayer.EnemyForceFields.Remove(unit); }
				if (otherPlayer.EnemyIrreplaceables.Contains(unit)) { otherPlayer.EnemyIrreplaceables.Remove(unit); }
				if (otherPlayer.ReinforceAccelerate.Contains(unit)) { otherPlayer.ReinforceAccelerate.Remove(unit); }
				switch (unit.Type)
				{
					case ForegroundObjectType.RadarJammer:
					case ForegroundObjectType.RadarJammerII:
						if (otherPlayer.EnemyRadarJammers.Contains(unit)) { otherPlayer.EnemyRadarJammers.Remove(unit); }
						break;
				}
			}
			// Removing a shared station or post from an ally's lists also lowers that ally's
			// GetShipCap result.
			foreach (var otherPlayer in Allies)
			{
				if (otherPlayer.WarpGatesReinforce.Contains(unit)) { otherPlayer.WarpGatesReinforce.Remove(unit); }
				if (otherPlayer.WarpGatesWave.Contains(unit)) { otherPlayer.WarpGatesWave.Remove(unit); }
				if (otherPlayer.ReinforceAccelerate.Contains(unit)) { otherPlayer.ReinforceAccelerate.Remove(unit); }
				if (otherPlayer.AttacksForceFields.Contains(unit)) { otherPlayer.AttacksForceFields.Remove(unit); }
				if (otherPlayer.ForceFields.Contains(unit)) { otherPlayer.ForceFields.Remove(unit); }
				if (otherPlayer.CounterMissiles.Contains(unit)) { otherPlayer.CounterMissiles.Remove(unit); }
				if (otherPlayer.CounterSnipers.Contains(unit)) { otherPlayer.CounterSnipers.Remove(unit); }
				if (otherPlayer.CounterNegativeEnergy.Contains(unit)) { otherPlayer.CounterNegativeEnergy.Remove(unit); }
				if (otherPlayer.LaserReducers.Contains(unit)) { otherPlayer.LaserReducers.Remove(unit); }
				if (otherPlayer.CounterAll.Contains(unit)) { otherPlayer.CounterAll.Remove(unit); }
				if (otherPlayer.CommandStations.Contains(unit)) { otherPlayer.CommandStations.Remove(unit); }
				if (otherPlayer.AllCommandStations.Contains(unit)) { otherPlayer.AllCommandStations.Remove(unit); }
				if (otherPlayer.CommandPostsAll.Contains(unit)) { otherPlayer.CommandPostsAll.Remove(unit); }
				if (otherPlayer.CommandPostsNonWormhole.Contains(unit)) { otherPlayer.CommandPostsNonWormhole.Remove(unit); }
				if (otherPlayer.MilitaryShips.Contains(unit)) { otherPlayer.MilitaryShips.Remove(unit); }
				switch (unit.Type)
				{
					case ForegroundObjectType.EngineerDrone:
					case ForegroundObjectType.EngineerDroneII:
					case ForegroundObjectType.EngineerDroneIII:
					case ForegroundObjectType.ExperimentalEngineer:
						if (otherPlayer.Engineers.Contains(unit)) { otherPlayer.Engineers.Remove(unit); }
						break;
					case ForegroundObjectType.MineLayer:
					case ForegroundObjectType.RemainsRebuilderNonCloaked:
						if (otherPlayer.RemainsRebuilders.Contains(unit)) { otherPlayer.RemainsRebuilders.Remove(unit); }
						break;
					case ForegroundObjectType.Mine:
					case ForegroundObjectType.MineRemains:
					case ForegroundObjectType.PermaMine:
					case ForegroundObjectType.EMPMine:
					case ForegroundObjectType.EMPMineRemains:
					case ForegroundObjectType.AreaMine:
					case ForegroundObjectType.AreaMineRemains:
						if (otherPlayer.Mines.Contains(unit)) { otherPlayer.Mines.Remove(unit); }
						break;
					case ForegroundObjectType.RadarJammer:
						if (otherPlayer.EnemyRadarJammers.Contains(unit)) { otherPlayer.EnemyRadarJammers.Remove(unit); }
						break;
				}
			}
		}
		/// <summary>
		/// Returns 0 both for types never seen and for types whose units were all removed.
		/// </summary>
		public int GetNumberShipsOfType(ForegroundObjectType ShipType)
		{
			if (ShipTypeCounts.ContainsKey(ShipType)) { return ShipTypeCounts[ShipType]; }
			return 0;
		}
		/// <summary>
		/// Works out how many own units this player may keep on the planet. Each non-wormhole
		/// command post and each command station, own or allied, adds 250, clamped to 250 through
		/// 2500. On a planet that was originally a home planet, AI difficulty then raises the
		/// floor: at least 9 gives 2500, at least 8 gives 1800, at least 7 gives 1400, at least 6
		/// gives 1000, at least 4 gives 500, and below 4 adds nothing. Example: 3 posts and 1
		/// station give 1000, raised to 1800 on a former home planet at difficulty 8.
		/// </summary>
		public int GetShipCap(AIPlayer Player)
		{
			int baseCount = this.CommandPostsNonWormhole.Count + this.CommandStations.Count;
			int ret = baseCount * 250;
			// With no posts or stations the product is 0, and this floor still allows 250 units.
			if (ret < 250) { ret = 250; }
			// Ten bases give exactly 2500; eleven would give 2750 and are held at the ceiling.
			if (ret > 2500) { ret = 2500; }
			// The home-planet floors can only raise the value, so from difficulty 9 up the cap is
			// always 2500 whatever the base count.
			if (this.Planet.WasOriginallyHomePlanet)
			{
				if (Player.AIDifficulty >= 9)
				{
					if (ret < 2500) { ret = 2500; }
				}
				else if (Player.AIDifficulty >= 8)
				{
					if (ret < 1800) { ret = 1800; }
				}
				else if (Player.AIDifficulty >= 7)
				{
					if (ret < 1400) { ret = 1400; }
				}
				else if (Player.AIDifficulty >= 6)
				{
					if (ret < 1000) { ret = 1000; }
				}
				else if (Player.AIDifficulty >= 4)
				{
					if (ret < 500) { ret = 500; }
				}
			}
			return ret;
		}
		/// <summary>
		/// True while Units.Count is at or under the cap; e.g. with a cap of 250, holding 250 units
		/// still allows reinforcing and 251 stops it. Only own units count against the cap,
		/// although allied bases raise it.
		/// </summary>
		public bool GetCanReinforce(AIPlayer Player)
		{
			if (this.Units.Count > GetShipCap(Player)) { return false; }
			return true;
		}
	}
}
