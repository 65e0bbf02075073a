using System.Drawing;

namespace AIWar
{
	/// <summary>
	/// A marker a player drops on a planet for the team; shown on the minimap until it runs out.
	/// </summary>
	public class Flare
	{
		public const int TURNS_SHOWN = 100;

		public int FromPlayer;
		public int FlareColor;
		public Point LocationCenter;
		public Rectangle MiniMapBounds;
		public int TurnsRemaining;

		public Flare(int FromPlayer, int FlareColor, Point LocationCenter)
		{
			this.FromPlayer = FromPlayer;
			this.FlareColor = FlareColor;
			this.LocationCenter = LocationCenter;
			this.TurnsRemaining = TURNS_SHOWN;
		}
	}
}
