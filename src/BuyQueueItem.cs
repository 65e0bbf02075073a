using System;

namespace AIWar
{
	/// <summary>
	/// One line of a constructor's build queue: what to build, how many, and how many are done.
	/// </summary>
	public class BuyQueueItem
	{
		public ForegroundObjectType TypeToBuild;
		public int NumberScheduled;
		public int NumberBuilt;

		public BuyQueueItem(ForegroundObjectType TypeToBuild, int NumberScheduled)
		{
			this.TypeToBuild = TypeToBuild;
			this.NumberScheduled = NumberScheduled;
		}

		public string GetCommaString()
		{
			return (int)TypeToBuild + "," + NumberScheduled + "," + NumberBuilt;
		}

		public static BuyQueueItem ReadCommaString(string CommaString)
		{
			string[] pieces = CommaString.Split(',');
			BuyQueueItem item = new BuyQueueItem((ForegroundObjectType)Convert.ToInt32(pieces[0]), Convert.ToInt32(pieces[1]));
			item.NumberBuilt = Convert.ToInt32(pieces[2]);
			return item;
		}
	}
}
