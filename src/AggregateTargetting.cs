using System;
using System.Collections.Generic;

namespace AIWar
{
	/// <summary>
	/// Shared target lists: a ship copies the target lists of a nearby ship of its own type and player (its data source)
	/// instead of searching all enemies itself.
	/// </summary>
	public static class AggregateTargetting
	{
		public static bool UseAbsolutelyNoAutoTargetting = false;
		public static int Debug_TotalOfAvgProcessTimes;
		public static int Debug_CountOfAvgProcessTimes;

		/// <summary>
		/// Keeps or (if AllowNewSource) finds the ship's data source and copies its target lists.
		/// Returns false when there is none, and the ship must search for itself.
		/// </summary>
		public static bool SetAggregateTargeting(ForegroundObject Ship, bool AllowNewSource)
		{
			ForegroundObject source = Ship.AggregateTargettingDataSource;
			if (source != null && !IsValidSource(Ship, source))
			{
				--source.AggregateTargettingDataSubscriberCount;
				Ship.AggregateTargettingDataSource = null;
				source = null;
			}
			if (source == null && AllowNewSource && Ship.CurrentRollup != null)
			{
				foreach (ForegroundObject candidate in Ship.CurrentRollup.Units)
				{
					if (IsValidSource(Ship, candidate))
					{
						source = candidate;
						Ship.AggregateTargettingDataSource = source;
						++source.AggregateTargettingDataSubscriberCount;
						break;
					}
				}
			}
			if (source == null)
				return false;

			bool roll = Ship.UnitData.AggregateTargettingRollsCopiedLists;
			Ship.BestObjectsToKillAll = CopyList(source.BestObjectsToKillAll, Ship.BestObjectsToKillAll, roll ? source.AggregateTargettingRollAmount_All++ : 0);
			Ship.BestObjectsToKillInRange = CopyList(source.BestObjectsToKillInRange, Ship.BestObjectsToKillInRange, roll ? source.AggregateTargettingRollAmount_InRange++ : 0);
			Ship.BestObjectsToKillWorking = source.BestObjectsToKillWorking == source.BestObjectsToKillAll ? Ship.BestObjectsToKillAll : Ship.BestObjectsToKillInRange;
			Ship.LastAggregateTargetCopyGameSecond = GameForm.Instance.GameSecond;
			return true;
		}

		private static bool IsValidSource(ForegroundObject Ship, ForegroundObject Source)
		{
			if (Source == Ship || Source.Type != Ship.Type || Source.PlayerNumber != Ship.PlayerNumber || Source.ActionStatus != Ship.ActionStatus)
				return false;
			if (Source.Health <= 0 || Source.ToBeRemoved || Source.CurrentPlanet != Ship.CurrentPlanet || Source.AggregateTargettingDataSource != null)
				return false;
			if (Source.BestObjectsToKillWorking == null || Source.BestObjectsToKillWorking.Count == 0)
				return false;
			return Ship.UnitData.AggregateTargettingIncludesAllOnPlanet ||
				Mat.ApproxDistanceBetweenPointsFast(Source.LocationCenter, Ship.LocationCenter) <= Ship.UnitData.AggregateTargettingInclusionRadius;
		}

		/// <summary>
		/// Copies From into To, starting Roll places in, so that ships sharing a list spread over the targets.
		/// </summary>
		private static List<ForegroundObject> CopyList(List<ForegroundObject> From, List<ForegroundObject> To, int Roll)
		{
			if (To == null)
				To = new List<ForegroundObject>();
			To.Clear();
			if (From == null || From.Count == 0)
				return To;
			int start = Roll % From.Count;
			for (int i = 0; i < From.Count; i++)
				To.Add(From[(start + i) % From.Count]);
			return To;
		}
	}
}
