using System.Collections.Generic;

namespace AIWar
{
	/// <summary>
	/// The on-screen summary of the units on the current planet, counted per group (all, mine, allied, enemy).
	/// </summary>
	public class PlanetarySummary
	{
		/// <summary>
		/// Icon colour of each PlanetarySummaryGroupType; with combined colours, mine and allied share one.
		/// </summary>
		public static int[] GroupTypeIntegers = new int[(int)PlanetarySummaryGroupType.Length];

		public Dictionary<ForegroundObjectType, int>[] TypeCounts = new Dictionary<ForegroundObjectType, int>[(int)PlanetarySummaryGroupType.Length];
		public int LastCalculatedGameSecond = -1;

		static PlanetarySummary()
		{
			SetGroupTypeIntegers(false);
		}

		public PlanetarySummary()
		{
			for (int i = 0; i < TypeCounts.Length; i++)
				TypeCounts[i] = new Dictionary<ForegroundObjectType, int>();
		}

		public static void SetGroupTypeIntegers(bool CombineColors)
		{
			GroupTypeIntegers[(int)PlanetarySummaryGroupType.ALL] = Configuration.ColorWhite;
			GroupTypeIntegers[(int)PlanetarySummaryGroupType.MINE] = Configuration.ColorYouBlue;
			GroupTypeIntegers[(int)PlanetarySummaryGroupType.ALLIED] = CombineColors ? Configuration.ColorYouBlue : Configuration.ColorAlliesYellow;
			GroupTypeIntegers[(int)PlanetarySummaryGroupType.ENEMY] = Configuration.ColorEnemyRed;
		}

		/// <summary>
		/// Marks the summary out of date (the planet changed); ClearCounts also empties what was counted.
		/// </summary>
		public void Reset(bool ClearCounts)
		{
			LastCalculatedGameSecond = -1;
			if (ClearCounts)
			{
				foreach (Dictionary<ForegroundObjectType, int> counts in TypeCounts)
					counts.Clear();
			}
		}
	}
}
