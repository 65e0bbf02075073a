using System;
using System.Collections.Generic;

namespace AIWar
{
	/// <summary>
	/// The AI thread's copy of one player: its settings, its own unit types and its units by type.
	/// </summary>
	public class AIPlayer
	{
		public int Number;
		public int PlayerNumber;
		public PlayerType Type;
		public AIType AIType;
		public FInt AIDifficulty;
		public int Handicap;
		public int LastWaveTechLevel;
		public int LastAIProgress;
		public int LastNumberOfReinforcements;
		public Dictionary<BuyCategory, Buy> AIBuyCategoriesBase = new Dictionary<BuyCategory, Buy>();
		public Dictionary<BuyCategory, Buy> AIBuyCategoriesWave = new Dictionary<BuyCategory, Buy>();
		public Dictionary<TechType, bool> UnlockedTechTypes;
		public Dictionary<ShipType, bool> UnlockedBonusShipTypes;
		public Dictionary<ForegroundObjectType, ForegroundUnitType> UnitTypes = new Dictionary<ForegroundObjectType, ForegroundUnitType>();
		public Dictionary<ForegroundObjectType, List<AIUnit>> UnitsByType = new Dictionary<ForegroundObjectType, List<AIUnit>>();

		/// <summary>
		/// Made on the game thread (GameForm.InitAIPlayer) from the game's player.
		/// </summary>
		public AIPlayer(Player Player)
		{
			Number = Player.Number;
			PlayerNumber = Player.Number;
			Type = Player.Type;
			AIType = Player.AIType;
			AIDifficulty = Player.AIDifficulty;
			Handicap = Player.Handicap;
			LastWaveTechLevel = Player.AITechLevel;
			LastAIProgress = Player.AIProgressionLevelEffective;
			UnlockedTechTypes = new Dictionary<TechType, bool>(Player.UnlockedTechTypes);
			UnlockedBonusShipTypes = new Dictionary<ShipType, bool>(Player.UnlockedBonusShipTypes);
			if (Type == PlayerType.Open)
				return;

			// Unit types made for the AI loop read AIType and Handicap from AILoop.players while they are made.
			AILoop.Instance.players[Number] = this;
			for (ForegroundObjectType type = ForegroundObjectType.None + 1; type < ForegroundObjectType.Length; type++)
			{
				ForegroundUnitType unitType = new ForegroundUnitType(type, Number, true);
				if (!unitType.IsInitialized)
					continue;
				UnitTypes[type] = unitType;
				UnitsByType[type] = new List<AIUnit>();
			}
			foreach (ForegroundUnitType unitType in UnitTypes.Values)
				unitType.CalculateUnhittableTypes(UnitTypes);
		}

		public static bool AreSameTeam(int PlayerNumber1, int PlayerNumber2)
		{
			return Player.AreSameTeam(PlayerNumber1, PlayerNumber2);
		}

		public void AddShip(AIUnit Unit)
		{
			List<AIUnit> units;
			if (!UnitsByType.TryGetValue(Unit.Type, out units))
			{
				units = new List<AIUnit>();
				UnitsByType[Unit.Type] = units;
			}
			if (!units.Contains(Unit))
				units.Add(Unit);
		}

		public void RemoveShip(AIUnit Unit)
		{
			List<AIUnit> units;
			if (UnitsByType.TryGetValue(Unit.Type, out units))
				units.Remove(Unit);
		}

		public void OnTech(TechType Tech)
		{
			UnlockedTechTypes[Tech] = true;
		}

		public void OnBonusShipType(ShipType BonusType)
		{
			UnlockedBonusShipTypes[BonusType] = true;
		}

		/// <summary>
		/// The next Mark of a ship: same ShipType, one ShipLevel higher; None if there is none.
		/// </summary>
		public ForegroundObjectType UpgradeType(ForegroundObjectType Type)
		{
			ForegroundUnitType unitType;
			if (!UnitTypes.TryGetValue(Type, out unitType))
				return ForegroundObjectType.None;
			foreach (ForegroundUnitType other in UnitTypes.Values)
			{
				if (other.ShipType == unitType.ShipType && other.ShipLevel == unitType.ShipLevel + 1)
					return other.Type;
			}
			return ForegroundObjectType.None;
		}
	}
}
