using System;
using System.Collections.Generic;
using System.Drawing;

namespace AIWar
{
	/// <summary>
	/// The units a game starts with, and the checks a loaded game gets before it goes on.
	/// </summary>
	public static class AIStartup
	{
		/// <summary>
		/// Gives the player a command station on the planet: on a home planet a human's home station with a space dock
		/// (and the planet's starting bonus ship type), an AI's home core station by its tech level; AI planets also get a warp gate.
		/// </summary>
		public static void CreateStartingUnits(int PlayerNumber, Planet Planet, MersenneTwister Random, bool IsHomePlanet)
		{
			Player player = GameForm.Instance.players[PlayerNumber];
			bool isAI = player.Type == PlayerType.AI;
			ForegroundObjectType stationType = ForegroundObjectType.OrbitalCommandStation;
			if (IsHomePlanet && !isAI)
				stationType = ForegroundObjectType.OrbitalCommandStationHome;
			else if (IsHomePlanet)
				stationType = player.AITechLevel >= 4 ? ForegroundObjectType.OrbitalCommandStationHomeCoreIII :
					(player.AITechLevel == 3 ? ForegroundObjectType.OrbitalCommandStationHomeCoreII : ForegroundObjectType.OrbitalCommandStationHomeCore);

			ForegroundObject station = AddUnit(new Point(Random.Next(-10000, 10000), Random.Next(-10000, 10000)), Planet, stationType, PlayerNumber);
			Point center = station != null ? station.LocationCenter : new Point(0, 0);
			if (isAI)
				AddUnit(Mat.GetRandomPointFromCircleCenter(Random, center, 2000, 4000), Planet, ForegroundObjectType.WarpGate, PlayerNumber);
			else if (IsHomePlanet)
			{
				AddUnit(Mat.GetRandomPointFromCircleCenter(Random, center, 2000, 4000), Planet, ForegroundObjectType.SpaceDock, PlayerNumber);
				if (Planet.StartingBonusShipType != ShipType.None)
					player.UnlockBonusShipType(Planet.StartingBonusShipType);
			}
		}

		private static ForegroundObject AddUnit(Point At, Planet Planet, ForegroundObjectType Type, int PlayerNumber)
		{
			return GameForm.Instance.AddFgObject(GameForm.Instance.GetNextFGObjectNumber(), At.X, At.Y, Planet, Type, PlayerNumber,
				false, false, false, false, false, true, true, ActionStatus.Normal);
		}

		/// <summary>
		/// Removes what older versions let exist: a second command station on a planet, a second capturable of a kind
		/// that comes one per planet. Returns whether anything was removed.
		/// </summary>
		public static bool CleanupErroneousShipPopulationsFromPreviousVersions()
		{
			bool removedAny = false;
			List<ForegroundObjectType> onePerPlanetTypes = new List<ForegroundObjectType>();
			foreach (Planet planet in GameForm.Instance.planets)
			{
				onePerPlanetTypes.Clear();
				foreach (ForegroundObject ship in planet.FgPlayerUnits.ToArray())
				{
					bool isErroneous = false;
					if (ship.UnitData.ShipType == ShipType.Command_Station)
						isErroneous = planet.OrbitalCommandStation != null && ship != planet.OrbitalCommandStation;
					else if (ship.UnitData.IsCapturableOnePerPlanet)
					{
						isErroneous = onePerPlanetTypes.Contains(ship.Type);
						onePerPlanetTypes.Add(ship.Type);
					}
					if (isErroneous)
					{
						GameForm.Instance.RemoveFgObject(ship, false);
						removedAny = true;
					}
				}
			}
			return removedAny;
		}

		/// <summary>
		/// A game saved by an older version may hold more ships of a type than the ship cap allows now: the newest go.
		/// </summary>
		public static void CheckPlayerPopulation(Player Player, int SavedGameVersion)
		{
			if (SavedGameVersion >= GameForm.Instance.GameVersionInternal || !GameForm.Instance.Options.UseShipCap)
				return;
			for (int i = Player.AllShips.Count - 1; i >= 0; i--)
			{
				if (i >= Player.AllShips.Count)
					continue;
				ForegroundObject ship = Player.AllShips[i];
				if (ship.UnitData.ShipCapRemaining < 0)
					GameForm.Instance.RemoveFgObject(ship, false);
			}
		}

		/// <summary>
		/// A galaxy with no capturables of this AI nor of a human (e.g. saved before they existed) gets them: by the map's
		/// random, one of the AI's planets in four (not a home) holds one capturable of its kinds, next to its command station.
		/// </summary>
		public static void CheckCapturablePopulation(Player AIPlayer, MersenneTwister Random)
		{
			foreach (Planet planet in GameForm.Instance.planets)
				foreach (ForegroundObject capturable in planet.FgCapturablesGood)
					if (capturable.PlayerNumber == AIPlayer.Number || capturable.Player == null || capturable.Player.Type != PlayerType.AI)
						return;
			List<ForegroundObjectType> kinds = new List<ForegroundObjectType>();
			foreach (ForegroundUnitType unitType in AIPlayer.UnitTypes.Values)
				if (unitType.IsCapturableGood)
					kinds.Add(unitType.Type);
			if (kinds.Count == 0)
				return;
			foreach (Planet planet in GameForm.Instance.planets)
			{
				if (planet.IsObstacle)
					continue;
				bool holdsOne = Random.Next(0, 4) == 0;
				ForegroundObjectType kind = kinds[Random.Next(0, kinds.Count)];
				ForegroundObject station = planet.OrbitalCommandStation;
				if (holdsOne && station != null && station.PlayerNumber == AIPlayer.Number && !planet.WasOriginallyHomePlanet)
					AddUnit(Mat.GetRandomPointFromCircleCenter(Random, station.LocationCenter, 2000, 4000), planet, kind, AIPlayer.Number);
			}
		}
	}
}
