namespace AIWar
{
	/// <summary>
	/// Caps how much expensive work (target searches, collision checks ...) each player's units may do per turn and
	/// per cycle. The budgets are fixed numbers, so every client of a lock-step game throttles the same way.
	/// </summary>
	public static class PerformanceThrottling
	{
		public static int ApproximateCostOfLastCollisionCheck;
		public static int CurrentFGObjectIndex = -1;
		public static int CurrentPlanetIndex = -1;

		// [player, category]; the last player row is for objects without a player (-1)
		private static int[,] remainingThisTurn = new int[Configuration.MAX_PLAYERS + 1, (int)ActionThrottlingCategory.Length];
		private static int[,] remainingThisCycle = new int[Configuration.MAX_PLAYERS + 1, (int)ActionThrottlingCategory.Length];

		public static void Initialize()
		{
			System.Array.Clear(remainingThisTurn, 0, remainingThisTurn.Length);
			System.Array.Clear(remainingThisCycle, 0, remainingThisCycle.Length);
			ApproximateCostOfLastCollisionCheck = 0;
			CurrentFGObjectIndex = -1;
			CurrentPlanetIndex = -1;
		}

		private static int GetBudgetPerCycle(ActionThrottlingCategory Category)
		{
			switch (Category)
			{
				case ActionThrottlingCategory.UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_NO_TARGET_LIST:
				case ActionThrottlingCategory.UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_NO_IN_RANGE_TARGET_LIST:
				case ActionThrottlingCategory.UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_OLD_TARGET_LIST:
				case ActionThrottlingCategory.UpdateFromAggregate_AGGREGATE_SUBSCRIBER_WITH_CURRENT_TARGET_LIST:
				case ActionThrottlingCategory.UpdateFromAggregate_MINOR_FACTION:
				case ActionThrottlingCategory.CollisionChecks:
					return 200;
				case ActionThrottlingCategory.CheckChaseAndRetreatFromGuardPost:
					return 100;
				case ActionThrottlingCategory.TryFindOther:
				case ActionThrottlingCategory.CollisionChecks_ColdStorage:
					return 50;
				case ActionThrottlingCategory.FireExplosion:
					return 30;
				default:
					return 40;
			}
		}

		private static int GetPlayerIndex(int PlayerNumber)
		{
			return PlayerNumber < 0 || PlayerNumber >= Configuration.MAX_PLAYERS ? Configuration.MAX_PLAYERS : PlayerNumber;
		}

		/// <summary>
		/// Called once at the start of every turn: each player gets the whole turn's budget (four cycles' worth).
		/// </summary>
		public static void InitializeThrottlesForThisTurn()
		{
			for (int p = 0; p <= Configuration.MAX_PLAYERS; p++)
				for (int c = 0; c < (int)ActionThrottlingCategory.Length; c++)
					remainingThisTurn[p, c] = GetBudgetPerCycle((ActionThrottlingCategory)c) * 4;
		}

		/// <summary>
		/// Called every cycle: a cycle may use at most one cycle's share of what is left of the turn's budget.
		/// </summary>
		public static void UpdateThrottlesForNewCycle()
		{
			for (int p = 0; p <= Configuration.MAX_PLAYERS; p++)
				for (int c = 0; c < (int)ActionThrottlingCategory.Length; c++)
				{
					int perCycle = GetBudgetPerCycle((ActionThrottlingCategory)c);
					remainingThisCycle[p, c] = remainingThisTurn[p, c] < perCycle ? remainingThisTurn[p, c] : perCycle;
				}
		}

		public static bool GetThrottlePermits(int PlayerNumber, ActionThrottlingCategory Category)
		{
			return remainingThisCycle[GetPlayerIndex(PlayerNumber), (int)Category] > 0;
		}

		public static void DeductFromThrottle(int PlayerNumber, ActionThrottlingCategory Category, int Amount)
		{
			int p = GetPlayerIndex(PlayerNumber);
			remainingThisCycle[p, (int)Category] -= Amount;
			remainingThisTurn[p, (int)Category] -= Amount;
		}
	}
}
