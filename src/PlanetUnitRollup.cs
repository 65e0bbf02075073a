using System.Collections.Generic;

namespace AIWar
{
	/// <summary>
	/// The units on one planet as seen by one player (BasicPlayerNumber): his own, his team's and his enemies',
	/// sorted into the lists that targeting, protection and support code read. Every player unit arriving on the
	/// planet is added to the rollup of every player there (ForegroundObject.SetCurrentPlanet); units with an
	/// interplanetary effect are also added on the linked planets, where only that effect counts.
	/// </summary>
	public class PlanetUnitRollup
	{
		public Planet Planet;
		public int BasicPlayerNumber;
		public bool HasSupply;
		/// <summary>Cycles until area-of-effect weapons of this player may fire again on this planet.</summary>
		public int CurrentAreaOfEffectPlanetDelay;

		// own units
		public List<ForegroundObject> Units = new List<ForegroundObject>();
		public List<ForegroundObject> MobileNonTeleportingUnits = new List<ForegroundObject>();
		public List<ForegroundObject> MyRemains = new List<ForegroundObject>();
		public List<ForegroundObject> MyRallyPosts = new List<ForegroundObject>();
		// own and allied units
		public List<ForegroundObject> AlliedUnits = new List<ForegroundObject>();
		public List<ForegroundObject> AlliedMilitary = new List<ForegroundObject>();
		public List<ForegroundObject> AlliedShielded = new List<ForegroundObject>();
		public List<ForegroundObject> AlliedCloaking = new List<ForegroundObject>();
		public List<ForegroundObject> AlliedForceFields = new List<ForegroundObject>();
		public List<ForegroundObject> AlliedCounterMissiles = new List<ForegroundObject>();
		public List<ForegroundObject> AlliedCounterNegativeEnergy = new List<ForegroundObject>();
		public List<ForegroundObject> AlliedCounterSniper = new List<ForegroundObject>();
		public List<ForegroundObject> AlliedLaserReducers = new List<ForegroundObject>();
		public List<ForegroundObject> AlliedCounterAll = new List<ForegroundObject>();
		public List<ForegroundObject> AlliedPlanetaryCloakers = new List<ForegroundObject>();
		public List<ForegroundObject> AlliedRallyPosts = new List<ForegroundObject>();
		public List<ForegroundObject> HumanAlliedNonBlind = new List<ForegroundObject>();
		public List<ForegroundObject> HumanAlliedScouts = new List<ForegroundObject>();
		// enemy units
		public List<ForegroundObject> EnemyUnits = new List<ForegroundObject>();
		public List<ForegroundObject> EnemyAutoUnits = new List<ForegroundObject>();
		public List<ForegroundObject> EnemyAutoMobile = new List<ForegroundObject>();
		public List<ForegroundObject> EnemyMobile = new List<ForegroundObject>();
		public List<ForegroundObject> EnemyCloaking = new List<ForegroundObject>();
		public List<ForegroundObject> EnemyGuardedUnits = new List<ForegroundObject>();
		public List<ForegroundObject> EnemyMines = new List<ForegroundObject>();
		public List<ForegroundObject> EnemyRemainsAndMines = new List<ForegroundObject>();
		public List<ForegroundObject> EnemyMilitaryNonMines = new List<ForegroundObject>();
		public List<ForegroundObject> EnemyStrongForceFields = new List<ForegroundObject>();
		public List<ForegroundObject> EnemyBlackHoleMachines = new List<ForegroundObject>();
		public List<ForegroundObject> EnemyRadarJammers = new List<ForegroundObject>();
		public List<ForegroundObject> EnemyAttritionEmitters = new List<ForegroundObject>();
		public List<ForegroundObject> EnemySupplyInterferers = new List<ForegroundObject>();
		public List<ForegroundObject> HumanPlayerFollowableShips = new List<ForegroundObject>();
		// what this player's minor-faction units that are hostile to everyone may target: enemies and other allied players
		public List<ForegroundObject> EnemyToAllTargets = new List<ForegroundObject>();

		private List<ForegroundObject> allShips = new List<ForegroundObject>();
		private List<ForegroundObject>[] allLists;
		private int lastSortedGameSecond = -1;

		public PlanetUnitRollup(Planet Planet, int BasicPlayerNumber)
		{
			this.Planet = Planet;
			this.BasicPlayerNumber = BasicPlayerNumber;
			allLists = new List<ForegroundObject>[] { Units, MobileNonTeleportingUnits, MyRemains, MyRallyPosts, AlliedUnits, AlliedMilitary,
				AlliedShielded, AlliedCloaking, AlliedForceFields, AlliedCounterMissiles, AlliedCounterNegativeEnergy, AlliedCounterSniper,
				AlliedLaserReducers, AlliedCounterAll, AlliedPlanetaryCloakers, AlliedRallyPosts, HumanAlliedNonBlind, HumanAlliedScouts,
				EnemyUnits, EnemyAutoUnits, EnemyAutoMobile, EnemyMobile, EnemyCloaking, EnemyGuardedUnits, EnemyMines, EnemyRemainsAndMines,
				EnemyMilitaryNonMines, EnemyStrongForceFields, EnemyBlackHoleMachines, EnemyRadarJammers, EnemyAttritionEmitters,
				EnemySupplyInterferers, HumanPlayerFollowableShips, EnemyToAllTargets };
		}

		public bool IsAIPlayer
		{
			get
			{
				return GameForm.Instance.players[BasicPlayerNumber].Type == PlayerType.AI;
			}
		}

		public void AddShip(ForegroundObject Unit)
		{
			if (allShips.Contains(Unit))
				return;
			allShips.Add(Unit);
			Sort(Unit);
		}

		public void RemoveShip(ForegroundObject Unit)
		{
			if (!allShips.Remove(Unit))
				return;
			foreach (List<ForegroundObject> list in allLists)
				list.Remove(Unit);
		}

		/// <summary>
		/// Called every cycle: counts down the area-of-effect delay, and once per game second sorts all units
		/// again, so that changes of owner, team or player type show in the lists.
		/// </summary>
		public void Recalculate()
		{
			if (CurrentAreaOfEffectPlanetDelay > 0)
				CurrentAreaOfEffectPlanetDelay--;
			if (lastSortedGameSecond == GameForm.Instance.GameSecond)
				return;
			lastSortedGameSecond = GameForm.Instance.GameSecond;
			foreach (List<ForegroundObject> list in allLists)
				list.Clear();
			foreach (ForegroundObject unit in allShips)
				Sort(unit);
		}

		private void Sort(ForegroundObject Unit)
		{
			ForegroundUnitType data = Unit.UnitData;
			bool isHere = Unit.CurrentPlanet == Planet || Unit.ColdStoragePlanet == Planet;
			if (Player.AreSameTeam(BasicPlayerNumber, Unit.PlayerNumber))
			{
				if (!isHere)
					return;
				if (Unit.PlayerNumber == BasicPlayerNumber)
				{
					Units.Add(Unit);
					if (data.MoveSpeed > 0 && !data.UsesTeleportation)
						MobileNonTeleportingUnits.Add(Unit);
					if (data.ShipType == ShipType.Remains)
						MyRemains.Add(Unit);
					if (data.ShipType == ShipType.RallyPost)
						MyRallyPosts.Add(Unit);
				}
				else if (!data.IsSkippedFromEnemyUnitChecking)
					EnemyToAllTargets.Add(Unit);
				AlliedUnits.Add(Unit);
				if (data.AttackPower > 0)
					AlliedMilitary.Add(Unit);
				if (data.ShieldRating > 0)
					AlliedShielded.Add(Unit);
				if (data.HasCloaking)
					AlliedCloaking.Add(Unit);
				if (data.CreatesForceField)
					AlliedForceFields.Add(Unit);
				if (data.FiresCounterMissiles)
					AlliedCounterMissiles.Add(Unit);
				if (data.FiresCounterDarkMatterFlares)
					AlliedCounterNegativeEnergy.Add(Unit);
				if (data.FiresCounterSniperFlares)
					AlliedCounterSniper.Add(Unit);
				if (data.ReducesLazers)
					AlliedLaserReducers.Add(Unit);
				if (data.AttractsAllIncomingShots)
					AlliedCounterAll.Add(Unit);
				if (Unit.Type == ForegroundObjectType.PlanetaryCloaker)
					AlliedPlanetaryCloakers.Add(Unit);
				if (data.ShipType == ShipType.RallyPost)
					AlliedRallyPosts.Add(Unit);
				if (Unit.Player.Type != PlayerType.AI)
				{
					if (!data.IsBlind)
						HumanAlliedNonBlind.Add(Unit);
					if (data.IsScout)
						HumanAlliedScouts.Add(Unit);
				}
				return;
			}
			if (data.InterferesWithSupply)
				EnemySupplyInterferers.Add(Unit);
			if (!isHere)
				return;
			EnemyUnits.Add(Unit);
			// a human player's ships target on their own only the enemies whose PlayerAutoTargetLevel is Normal
			if (!data.IsSkippedFromEnemyUnitChecking && (data.PlayerAutoTargetLevel == PlayerAutoTargetLevel.Normal ||
				GameForm.Instance.players[BasicPlayerNumber].Type == PlayerType.AI))
			{
				EnemyAutoUnits.Add(Unit);
				EnemyToAllTargets.Add(Unit);
				if (data.MoveSpeed > 0)
					EnemyAutoMobile.Add(Unit);
			}
			if (data.MoveSpeed > 0)
				EnemyMobile.Add(Unit);
			else
				EnemyGuardedUnits.Add(Unit);
			if (data.HasCloaking || data.MoveSpeed > 0)
				EnemyCloaking.Add(Unit);
			if (data.ShipType == ShipType.Mine)
				EnemyMines.Add(Unit);
			if (data.ShipType == ShipType.Mine || data.ShipType == ShipType.Remains)
				EnemyRemainsAndMines.Add(Unit);
			if (data.AttackPower > 0 && data.ShipType != ShipType.Mine)
				EnemyMilitaryNonMines.Add(Unit);
			if (data.CreatesForceField && !data.IsWeakForceField)
				EnemyStrongForceFields.Add(Unit);
			if (data.ShipType == ShipType.BlackHoleMachine)
				EnemyBlackHoleMachines.Add(Unit);
			if (data.ShipType == ShipType.RadarJammer)
				EnemyRadarJammers.Add(Unit);
			if (Unit.Type == ForegroundObjectType.AttritionEmitter)
				EnemyAttritionEmitters.Add(Unit);
			if (Unit.Player.Type != PlayerType.AI && data.MoveSpeed > 0 && data.ShipsBreakGuardToFollow)
				HumanPlayerFollowableShips.Add(Unit);
		}

		/// <summary>
		/// The units the given unit's automatic targeting considers: the enemies (all of them with IncludeSkipped),
		/// and for a minor-faction unit hostile to everyone also the other players of its own team.
		/// </summary>
		public List<ForegroundObject> GetEnemyAutoUnitsForObject(ForegroundObject Unit, bool IncludeSkipped)
		{
			if (Unit.ActionStatus == ActionStatus.MinorFaction && Unit.UnitData.MinorFactionStance == MinorFactionStance.EnemyToAll)
				return EnemyToAllTargets;
			return IncludeSkipped ? EnemyUnits : EnemyAutoUnits;
		}

		public int GetCountForFGTypeForThisPlayer(ForegroundObjectType Type)
		{
			int count = 0;
			foreach (ForegroundObject unit in Units)
				if (unit.Type == Type)
					count++;
			return count;
		}

		public int GetNumberOfSelfAttritionPreventersOfType(ForegroundObjectType Type)
		{
			int count = 0;
			foreach (ForegroundObject unit in AlliedUnits)
				if (unit.Type == Type && !unit.IsSelfBuilding && unit.Health > 0)
					count++;
			return count;
		}
	}
}
