using System;
using System.Collections.Generic;

namespace AIWar
{
	/// <summary>
	/// AI squads: a ship with AICoordinatorPoints leads up to that many of the ships guarding it (game thread),
	/// and the AI thread gives the led ships orders by the leader's AICoordinatorType.
	/// </summary>
	public static class AIUnitCoordination
	{
		public static bool UseAIUnitCoordination = true;

		private static List<ForegroundObject> candidates = new List<ForegroundObject>();

		/// <summary>
		/// Picks the coordinator's group again from the ships guarding it, the ones its AICoordinatorType prefers first.
		/// </summary>
		public static void ReanalyzeCoordinatedGroup(ForegroundObject Coordinator)
		{
			Coordinator.LastGameSecondCoordinationGroupReanalyzed = GameForm.Instance.GameSecond;
			if (Coordinator.CoordinatedShips == null)
				Coordinator.CoordinatedShips = new FastForegroundObjectDump();
			for (int i = 0; i < Coordinator.CoordinatedShips.Count; i++)
			{
				ForegroundObject member = Coordinator.CoordinatedShips[i];
				if (member.CoordinatingShip == Coordinator)
				{
					member.CoordinatingShip = null;
					member.IsAIRefreshNeeded = true;
				}
			}
			Coordinator.CoordinatedShips.Clear();
			if (Coordinator.GuardingObjects == null)
				return;

			candidates.Clear();
			foreach (ForegroundObject ship in Coordinator.GuardingObjects)
			{
				if (ship.Health > 0 && !ship.ToBeRemoved && ship.CurrentPlanet == Coordinator.CurrentPlanet && ship.CoordinatingShip == null
					&& ship.UnitData.AttackPower > 0 && ship.UnitData.MoveSpeed > 0)
					candidates.Add(ship);
			}
			AICoordinatorType preference = Coordinator.UnitData.AICoordinatorType;
			candidates.Sort(delegate(ForegroundObject s1, ForegroundObject s2)
			{
				int dif = 0;
				if (preference == AICoordinatorType.PreferLongRangeUnits)
					dif = s2.UnitData.AttackRange.CompareTo(s1.UnitData.AttackRange);
				else if (preference == AICoordinatorType.PreferHeavyAssaultUnits)
					dif = s2.UnitData.MaxHealth.CompareTo(s1.UnitData.MaxHealth);
				if (dif == 0)
					dif = s1.FGObjectNumber.CompareTo(s2.FGObjectNumber);
				return dif;
			});
			for (int i = 0; i < candidates.Count && i < Coordinator.UnitData.AICoordinatorPoints; i++)
			{
				candidates[i].CoordinatingShip = Coordinator;
				candidates[i].IsAIRefreshNeeded = true;
				Coordinator.CoordinatedShips.Add(candidates[i]);
			}
			candidates.Clear();
		}

		/// <summary>
		/// Orders for a ship led by the ship it guards. Returns false when it got its orders here (or should hold),
		/// true when it should just follow its coordinator as the usual tactics do.
		/// </summary>
		public static bool CoordinatedShipTactics(AIUnit Unit, AICoordinatorType CoordinatorType)
		{
			AIUnit coordinator = Unit.GuardingObject;
			AIUnit target = coordinator.ObjectToKill;
			if (target == null || target.Health <= 0 || target.CurrentPlanet != Unit.CurrentPlanet)
				return true;
			switch (CoordinatorType)
			{
				case AICoordinatorType.PreferLongRangeUnits:
					// long-range ships stay back where they already reach the leader's target
					return Mat.ApproxDistanceBetweenPointsFast(Unit.LocationCenter, target.LocationCenter) > Unit.UnitType.AttackRange;
				case AICoordinatorType.PreferHeavyAssaultUnits:
					// heavy ships go in first, at the leader's target
					if (Unit.ObjectToKill != target)
						AITactics.Attack(Unit, target.FGObjectNumber.ToString(), -1, false, 0);
					return false;
				default:
					return true;
			}
		}
	}
}
