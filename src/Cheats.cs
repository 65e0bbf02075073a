using System.Drawing;

namespace AIWar
{
	public static class Cheats
	{
		/// <summary>
		/// Puts a ship of the given type for a player at a location on a planet, free and without caps,
		/// the way the game places its own units.
		/// </summary>
		public static void BuyShip(ForegroundObjectType Type, int PlayerNumber, int PlanetNumber, Point Location)
		{
			GameForm game = GameForm.Instance;
			game.AddFgObject(game.GetNextFGObjectNumber(), Location.X, Location.Y, game.planets[PlanetNumber], Type, PlayerNumber,
				false, false, false, true, false, true, true, ActionStatus.Normal);
		}
	}
}
