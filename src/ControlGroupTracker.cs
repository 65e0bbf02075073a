namespace AIWar
{
	/// <summary>
	/// Which of the ten control groups a unit belongs to.
	/// </summary>
	public class ControlGroupTracker
	{
		private bool[] groups = new bool[10];

		public bool this[int Group]
		{
			get
			{
				return groups[Group];
			}
			set
			{
				groups[Group] = value;
			}
		}
	}
}
