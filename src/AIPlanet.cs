using System;
using System.Collections.Generic;
using System.Drawing;

namespace AIWar
{
	/// <summary>
	/// The AI thread's copy of one planet, filled from the AIPlanetData the game sends (SendStateToAI).
	/// </summary>
	public class AIPlanet
	{
		public int PlanetNumber;
		public string Name = "";
		public int ControllingPlayer = -1;
		public bool IsHomePlanet;
		public bool WasOriginallyHomePlanet;
		public bool IsObstacle;
		public bool IsCoreAIPlanet;
		public bool IsLikelyToReinforce;
		public int AIOriginalTechLevel;
		public int AIUpgradeTechLevelAmount;
		public AIUnitRollup[] Units;
		public List<AIPlanet> LinkedPlanets = new List<AIPlanet>();
		public List<int> WorkingLinkedPlanetIds = new List<int>();
		public List<AIPlanetWormhole> Wormholes = new List<AIPlanetWormhole>();
		public List<InboundWave> InboundWaves = new List<InboundWave>();
		public int WorkingDistanceFromTargetPlanet;
		public int WorkingReinforcePriority;

		public AIPlanet(int PlanetNumber)
		{
			this.PlanetNumber = PlanetNumber;
			Units = new AIUnitRollup[AILoop.Instance.players.Length];
			for (int i = 0; i < Units.Length; i++)
				Units[i] = new AIUnitRollup(i, this);
		}

		/// <summary>
		/// Links are two-way; "PlanetSyncComplete" adds each pair once.
		/// </summary>
		public void AddLinkedPlanet(AIPlanet Other)
		{
			if (Other == this || LinkedPlanets.Contains(Other))
				return;
			LinkedPlanets.Add(Other);
			Other.LinkedPlanets.Add(this);
		}

		public void ReadStateAtAI(AIPlanetData PlanetData)
		{
			if (PlanetData == null)
				return;
			Name = PlanetData.Name;
			ControllingPlayer = PlanetData.ControllingPlayer;
			IsHomePlanet = PlanetData.IsHomePlanet;
			WasOriginallyHomePlanet = PlanetData.WasOriginallyHomePlanet;
			IsObstacle = PlanetData.IsObstacle;
			IsCoreAIPlanet = PlanetData.IsCoreAIPlanet;
			IsLikelyToReinforce = PlanetData.IsLikelyToReinforce;
			AIOriginalTechLevel = PlanetData.AIOriginalTechLevel;
			AIUpgradeTechLevelAmount = PlanetData.AIUpgradeTechLevelAmount;
			WorkingLinkedPlanetIds = PlanetData.LinkedPlanetIds;
			Wormholes = PlanetData.Wormholes;
			foreach (AIPlanetWormhole wormhole in Wormholes)
				wormhole.LinkedPlanet = AILoop.Instance.TryGetAIPlanet(wormhole.LinkedPlanetID);
		}

		/// <summary>
		/// Sends the planet to the AI thread as a "Planet" command (game thread, host only).
		/// </summary>
		public static void SendStateToAI(Planet Planet)
		{
			if (Planet == null || !GameForm.Instance.IsGameHost)
				return;
			AIPlanetData planetData = new AIPlanetData();
			planetData.Name = Planet.Name;
			planetData.ControllingPlayer = Planet.ControllingPlayer;
			planetData.WasOriginallyHomePlanet = Planet.WasOriginallyHomePlanet;
			planetData.IsObstacle = Planet.IsObstacle;
			planetData.AIOriginalTechLevel = Planet.AIOriginalTechLevel;

			// A home planet is one whose command station is its owner's home command station.
			ForegroundObject station = Planet.OrbitalCommandStation;
			planetData.IsHomePlanet = station != null && station.Player != null && station.Player.CommandShipsHome.Contains(station);
			if (station != null && station.Player != null && station.Player.Type == PlayerType.AI)
			{
				// Core planets hold a core (Mark V) command station or post; the station's Mark above the planet's tech level is its upgrade.
				planetData.IsCoreAIPlanet = station.UnitData.ShipLevel >= 5;
				foreach (ForegroundObject post in Planet.CommandPosts)
					if (post.PlayerNumber == station.PlayerNumber && post.UnitData.ShipLevel >= 5)
						planetData.IsCoreAIPlanet = true;
				planetData.AIUpgradeTechLevelAmount = Math.Max(0, station.UnitData.ShipLevel - Planet.AIOriginalTechLevel);
				// The AI is likely to reinforce where it borders an enemy planet.
				foreach (Planet linked in Planet.LinkedPlanets)
					if (linked.ControllingPlayer >= 0 && !Player.AreSameTeam(linked.ControllingPlayer, station.PlayerNumber))
						planetData.IsLikelyToReinforce = true;
			}

			foreach (Planet linked in Planet.LinkedPlanets)
				planetData.LinkedPlanetIds.Add(linked.PlanetNumber);
			foreach (ForegroundObject wormhole in Planet.FgWormholes)
			{
				if (wormhole.WormholeEndpoint == null)
					continue;
				AIPlanetWormhole aiWormhole = new AIPlanetWormhole();
				aiWormhole.LinkedPlanetID = wormhole.WormholeEndpoint.PlanetNumber;
				aiWormhole.LocationCenter = wormhole.LocationCenter;
				planetData.Wormholes.Add(aiWormhole);
			}

			AILoop.Instance.QueueAICommand(AICommand.Create("Planet", Planet.PlanetNumber, planetData));
		}

		public class AIPlanetData
		{
			public string Name;
			public int ControllingPlayer;
			public bool IsHomePlanet;
			public bool WasOriginallyHomePlanet;
			public bool IsObstacle;
			public bool IsCoreAIPlanet;
			public bool IsLikelyToReinforce;
			public int AIOriginalTechLevel;
			public int AIUpgradeTechLevelAmount;
			public List<int> LinkedPlanetIds = new List<int>();
			public List<AIPlanetWormhole> Wormholes = new List<AIPlanetWormhole>();
		}

		public class AIPlanetWormhole
		{
			public int LinkedPlanetID;
			public AIPlanet LinkedPlanet;
			public Point LocationCenter;
			public FInt NearbyMilitaryUnitPower = Mat.Zero;

			/// <summary>
			/// Firepower of the player's (and allies') visible military within reach of the wormhole, as AIUnit.RecalculateIsProtectedBy counts it.
			/// </summary>
			public void RecalculateNearbyMilitaryUnitPower(AIPlanet Planet, int PlayerNumber)
			{
				NearbyMilitaryUnitPower = Mat.Zero;
				foreach (AIUnit unit in Planet.Units[PlayerNumber].MilitaryShips)
					if (unit.CloakingLevel != CloakingLevel.Full && !unit.IsSelfBuilding)
						if (Mat.VeryBasicWrongRange(unit.LocationCenter, LocationCenter) <= 20000)
							NearbyMilitaryUnitPower += unit.UnitType.BasicFirePower;
			}
		}
	}
}
