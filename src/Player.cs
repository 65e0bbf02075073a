using System;
using System.Collections.Generic;
using System.Text;

namespace AIWar
{
	public class Player
	{
		public const int HUMAN_TEAM = 1;
		public const int AI_TEAM = 2;
		public const int STARTING_RESOURCES = 40000;
		public const int SECONDS_BETWEEN_SNAPSHOTS = 60;

		/// <summary>
		/// The colours offered in the lobby; the two before the last are the AI players' defaults.
		/// </summary>
		public static System.Drawing.Color[] AvailableColors = { System.Drawing.Color.DodgerBlue, System.Drawing.Color.LimeGreen,
			System.Drawing.Color.Gold, System.Drawing.Color.Orange, System.Drawing.Color.MediumPurple, System.Drawing.Color.Cyan,
			System.Drawing.Color.HotPink, System.Drawing.Color.Tan, System.Drawing.Color.Red, System.Drawing.Color.Crimson, System.Drawing.Color.Gray };
		/// <summary>Toggled by the turn loop to make units under construction blink (slowly / fast).</summary>
		public static bool UseAltColorForBuilding;
		public static bool UseAltColorForBuildingFast;

		public int Number;
		public PlayerType Type;
		public int Team;
		public string Name;
		public int Color;
		public AIType AIType;
		public FInt AIDifficulty;
		public int Handicap;
		public bool IsTrialPlayer;
		public Dictionary<int, bool> AvailableExpansions = new Dictionary<int, bool>();

		// connection and turns
		public bool IsConnected;
		public bool IsReadyToStart;
		public bool IsBeingWaitedOn;
		public int LastStartedTurn;
		public bool IsLastStartedTurnSet;
		public string LastScoreString;
		public string LastFullScoreString;
		public bool HasDesync;
		public string LoadStatus;

		// resources
		public FInt StoredMetal;
		public FInt StoredCrystal;
		public int StoredKnowledge;
		public FInt MetalInPerEvent;
		public FInt CrystalInPerEvent;
		public int LastKnowledgePerEvent;
		public Dictionary<int, int> KnowledgeFromPlanets = new Dictionary<int, int>();
		public bool HasHadResourceEvent;
		public int PositiveEnergy;
		public int NegativeEnergy;
		public int NextNegativeEnergy;
		public int NextEnergyCycle;
		public int NetEnergy;
		public bool PauseAllConstructors;

		// progress
		public int Score;
		public bool HasWon;
		public PlayerStats Stats;
		public Dictionary<TechType, bool> UnlockedTechTypes = new Dictionary<TechType, bool>();
		public Dictionary<ShipType, bool> UnlockedBonusShipTypes = new Dictionary<ShipType, bool>();
		public Dictionary<ForegroundObjectType, bool> UnlockedCoreBonusTypes = new Dictionary<ForegroundObjectType, bool>();
		public int AIProgressionLevel;
		private int aiTechLevel;
		public int LastAutoAIProgressIncrementGameSecond;
		public int NextWaveGameSecond;
		public int NextReinforcementsGameSecond;
		public Dictionary<BuyCategory, Buy> AIBuyCategoriesBase;
		public Dictionary<BuyCategory, Buy> AIBuyCategoriesWave;

		// ships
		public List<ForegroundObject> AllShips = new List<ForegroundObject>();
		public List<ForegroundObject> MarkIShips = new List<ForegroundObject>();
		public List<ForegroundObject> MarkIIShips = new List<ForegroundObject>();
		public List<ForegroundObject> MarkIIIShips = new List<ForegroundObject>();
		public List<ForegroundObject> MarkIVShips = new List<ForegroundObject>();
		public List<ForegroundObject> MarkVShips = new List<ForegroundObject>();
		public List<ForegroundObject> CommandShipsHome = new List<ForegroundObject>();
		public List<ForegroundObject> CommandShipsIdle = new List<ForegroundObject>();
		public List<ForegroundObject> DataCenters = new List<ForegroundObject>();
		public Dictionary<ShipType, int> ShipTypeCounts = new Dictionary<ShipType, int>();
		private Dictionary<ForegroundObjectType, int> unitTypeCounts = new Dictionary<ForegroundObjectType, int>();
		private Dictionary<ForegroundObjectType, ForegroundUnitType> unitTypes;

		// interface and per-turn search budgets
		public List<TextLine> Messages = new List<TextLine>();
		public bool IsShipMovementGrouped;
		public int ProtectionsTargetSearchCycle;
		public int ProtectionsCurrentTargetSearchCount;
		public int ProtectionsMaxTargetSearchCount;
		public int OtherTargetSearchCycle;
		public int OtherCurrentTargetSearchCount;
		public int OtherMaxTargetSearchCount;
		public int TractorTargetSearchCycle;
		public int TractorCurrentTargetSearchCount;
		public int TractorMaxTargetSearchCount;

		// the constructors of this cycle and how many build points each would add
		private List<ForegroundObject> constructors = new List<ForegroundObject>();
		private List<ForegroundUnitType> constructorBuildTypes = new List<ForegroundUnitType>();
		private List<FInt> constructorPoints = new List<FInt>();
		private FInt constructionMetalNeeded;
		private FInt constructionCrystalNeeded;
		private FInt constructionMetalSpent = Mat.Zero;
		private FInt constructionCrystalSpent = Mat.Zero;

		public Player(int Number)
		{
			this.Number = Number;
			Reset(true);
		}

		public static bool AreSameTeam(int PlayerNumber1, int PlayerNumber2)
		{
			if (PlayerNumber1 < 0 || PlayerNumber2 < 0)
				return false;
			if (PlayerNumber1 == PlayerNumber2)
				return true;
			Player[] players = GameForm.Instance.players;
			return players[PlayerNumber1].Team == players[PlayerNumber2].Team;
		}

		/// <summary>Sorts the local player first, then his team, then the others.</summary>
		public int OwnershipNumberSort
		{
			get
			{
				int local = GameForm.Instance.LocalPlayerNumber;
				return Number == local ? 0 : (AreSameTeam(Number, local) ? 1 : Configuration.MAX_PLAYERS + 1) + Number;
			}
		}

		public bool HasNewMessage
		{
			get
			{
				foreach (TextLine line in Messages)
					if (line.IsNew)
						return true;
				return false;
			}
		}

		/// <summary>
		/// AI progress is the AI players' number; a human player sees the highest of theirs.
		/// </summary>
		public int AIProgressionLevelEffective
		{
			get
			{
				if (Type == PlayerType.AI)
					return AIProgressionLevel;
				int highest = 0;
				foreach (Player p in GameForm.Instance.players)
					if (p.Type == PlayerType.AI && p.AIProgressionLevel > highest)
						highest = p.AIProgressionLevel;
				return highest;
			}
		}

		/// <summary>
		/// The Mark level of the AI's ships: set by a tutorial, otherwise from the difficulty (1 for 1-3 ... 4 for 10).
		/// </summary>
		public int AITechLevel
		{
			get
			{
				if (aiTechLevel > 0)
					return aiTechLevel;
				int level = (AIDifficulty.IntValue + 2) / 3;
				return level < 1 ? 1 : (level > 4 ? 4 : level);
			}
			set
			{
				aiTechLevel = value;
			}
		}

		/// <summary>
		/// This player's version of every unit type (ship caps, production and handicap depend on the player).
		/// Made on first use, once all players exist.
		/// </summary>
		public Dictionary<ForegroundObjectType, ForegroundUnitType> UnitTypes
		{
			get
			{
				if (unitTypes == null)
				{
					unitTypes = new Dictionary<ForegroundObjectType, ForegroundUnitType>();
					for (ForegroundObjectType type = ForegroundObjectType.None + 1; type < ForegroundObjectType.Length; type++)
					{
						ForegroundUnitType unitType = new ForegroundUnitType(type, Number, false);
						if (unitType.IsInitialized)
							unitTypes[type] = unitType;
					}
				}
				return unitTypes;
			}
		}

		/// <summary>
		/// Recomputes what the unit types take from the player and the game (ship caps, production).
		/// </summary>
		public void ResetUnitTypes()
		{
			foreach (ForegroundUnitType unitType in UnitTypes.Values)
				unitType.ResetInternalValues();
		}

		/// <summary>
		/// Back to the start of a game; ResetEverything also forgets who the player is (lobby settings).
		/// </summary>
		public void Reset(bool ResetEverything)
		{
			if (ResetEverything)
			{
				Type = PlayerType.Open;
				Team = Number < Configuration.FIRST_AI_PLAYER_INDEX ? HUMAN_TEAM : AI_TEAM;
				Name = "";
				Color = AvailableColors[Number < Configuration.FIRST_AI_PLAYER_INDEX ? Number : AvailableColors.Length - 3 + Number - Configuration.FIRST_AI_PLAYER_INDEX].ToArgb();
				AIType = AIType.None;
				AIDifficulty = Mat.Zero;
				Handicap = 0;
				IsTrialPlayer = false;
				IsReadyToStart = false;
				IsConnected = false;
				AvailableExpansions.Clear();
			}
			IsBeingWaitedOn = false;
			LastStartedTurn = 0;
			IsLastStartedTurnSet = false;
			LastScoreString = "";
			LastFullScoreString = "";
			HasDesync = false;
			LoadStatus = "";
			StoredMetal = (FInt)STARTING_RESOURCES;
			StoredCrystal = (FInt)STARTING_RESOURCES;
			StoredKnowledge = 0;
			MetalInPerEvent = Mat.Zero;
			CrystalInPerEvent = Mat.Zero;
			LastKnowledgePerEvent = 0;
			KnowledgeFromPlanets.Clear();
			HasHadResourceEvent = false;
			PositiveEnergy = 0;
			NegativeEnergy = 0;
			NextNegativeEnergy = 0;
			NetEnergy = 0;
			PauseAllConstructors = false;
			Score = 0;
			HasWon = false;
			Stats = new PlayerStats();
			UnlockedTechTypes.Clear();
			UnlockedBonusShipTypes.Clear();
			UnlockedCoreBonusTypes.Clear();
			AIProgressionLevel = 0;
			aiTechLevel = 0;
			LastAutoAIProgressIncrementGameSecond = 0;
			NextWaveGameSecond = 0;
			NextReinforcementsGameSecond = 0;
			AIBuyCategoriesBase = null;
			AIBuyCategoriesWave = null;
			Messages.Clear();
			IsShipMovementGrouped = false;
			ResetShips();
		}

		public void ResetShips()
		{
			AllShips.Clear();
			MarkIShips.Clear();
			MarkIIShips.Clear();
			MarkIIIShips.Clear();
			MarkIVShips.Clear();
			MarkVShips.Clear();
			CommandShipsHome.Clear();
			CommandShipsIdle.Clear();
			DataCenters.Clear();
			ShipTypeCounts.Clear();
			unitTypeCounts.Clear();
			constructors.Clear();
			constructorBuildTypes.Clear();
			constructorPoints.Clear();
		}

		private List<ForegroundObject> GetMarkList(int ShipLevel)
		{
			switch (ShipLevel)
			{
				case 1: return MarkIShips;
				case 2: return MarkIIShips;
				case 3: return MarkIIIShips;
				case 4: return MarkIVShips;
				case 5: return MarkVShips;
				default: return null;
			}
		}

		private static bool IsHomeCommandStation(ForegroundObjectType Type)
		{
			return Type == ForegroundObjectType.OrbitalCommandStationHome || Type == ForegroundObjectType.OrbitalCommandStationHomeCore ||
				Type == ForegroundObjectType.OrbitalCommandStationHomeCoreII || Type == ForegroundObjectType.OrbitalCommandStationHomeCoreIII ||
				Type == ForegroundObjectType.CoreCommandStation;
		}

		public void AddShip(ForegroundObject Ship)
		{
			AllShips.Add(Ship);
			int count;
			unitTypeCounts.TryGetValue(Ship.Type, out count);
			unitTypeCounts[Ship.Type] = count + 1;
			ShipTypeCounts.TryGetValue(Ship.UnitData.ShipType, out count);
			ShipTypeCounts[Ship.UnitData.ShipType] = count + 1;
			List<ForegroundObject> markList = GetMarkList(Ship.UnitData.ShipLevel);
			if (markList != null)
				markList.Add(Ship);
			if (Ship.UnitData.ShipType == ShipType.Command_Station)
				CommandShipsIdle.Add(Ship);
			if (Ship.Type == ForegroundObjectType.DataCenter)
				DataCenters.Add(Ship);
			if (IsHomeCommandStation(Ship.Type))
			{
				CommandShipsHome.Add(Ship);
				ResetUnitTypes(); // ship caps grow with the number of home command stations
			}
		}

		public void RemoveShip(ForegroundObject Ship)
		{
			if (!AllShips.Remove(Ship))
				return;
			unitTypeCounts[Ship.Type]--;
			ShipTypeCounts[Ship.UnitData.ShipType]--;
			List<ForegroundObject> markList = GetMarkList(Ship.UnitData.ShipLevel);
			if (markList != null)
				markList.Remove(Ship);
			CommandShipsIdle.Remove(Ship);
			DataCenters.Remove(Ship);
			if (CommandShipsHome.Remove(Ship))
				ResetUnitTypes();
		}

		public int GetUnitTypeCount(ForegroundObjectType Type)
		{
			int count;
			unitTypeCounts.TryGetValue(Type, out count);
			return count;
		}

		/// <summary>
		/// A planet taken by this player's new command station: the enemy structures that change hands with it become this
		/// player's; an advanced research station also unlocks a bonus ship type the player has not got yet (picked by GameRandom).
		/// </summary>
		private void CaptureOnPlanet(Planet Planet)
		{
			GameForm game = GameForm.Instance;
			foreach (ForegroundObject fg in Planet.FgPlayerUnits.ToArray())
			{
				if (!fg.UnitData.IsCapturedOnPlanetOwnershipChange || AreSameTeam(fg.PlayerNumber, Number))
					continue;
				if (game.AddFgObject(game.GetNextFGObjectNumber(), fg.LocationCenter.X, fg.LocationCenter.Y, Planet, fg.Type, Number,
					false, false, false, false, true, true, true, fg.ActionStatus) != null)
					game.RemoveFgObject(fg, false);
				if (!fg.UnitData.UnlocksShipTypeOnCapture)
					continue;
				List<ShipType> locked = new List<ShipType>();
				foreach (ShipType bonus in DatabaseContent.BonusShipTypes)
					if (!UnlockedBonusShipTypes.ContainsKey(bonus) && !DatabaseContent.IsShipTypeDisabled(bonus, false))
						locked.Add(bonus);
				if (locked.Count > 0)
					UnlockBonusShipType(locked[game.GameRandom.Next(0, locked.Count)]);
			}
		}

		public void UnlockBonusShipType(ShipType Type)
		{
			UnlockedBonusShipTypes[Type] = true;
			if (this.Type == PlayerType.AI)
				AILoop.Instance.QueueAICommand(AICommand.Create("ShipType", ((int)Type).ToString(), Number));
		}

		public void UnlockCoreBonusType(ForegroundObjectType Type)
		{
			UnlockedCoreBonusTypes[Type] = true;
		}

		/// <summary>
		/// Gives the AI thread what this AI player may buy for guard posts (base) and for attack waves.
		/// </summary>
		public void SendBuyTypesToAI()
		{
			if (Type != PlayerType.AI)
				return;
			AIBuyCategoriesBase = new Dictionary<BuyCategory, Buy>();
			AIBuyCategoriesWave = new Dictionary<BuyCategory, Buy>();
			for (BuyCategory category = BuyCategory.None + 1; category < BuyCategory.Length; category++)
			{
				AIBuyCategoriesBase[category] = new Buy(category, true, true, AIDifficulty, AIType, UnlockedBonusShipTypes, UnlockedCoreBonusTypes);
				AIBuyCategoriesWave[category] = new Buy(category, true, false, AIDifficulty, AIType, UnlockedBonusShipTypes, UnlockedCoreBonusTypes);
			}
			AILoop.Instance.QueueAICommand(AICommand.Create("AIBuyBase", Number, AIBuyCategoriesBase));
			AILoop.Instance.QueueAICommand(AICommand.Create("AIBuyWave", Number, AIBuyCategoriesWave));
		}

		/// <summary>
		/// Raises the AI progress of every AI player (whoever caused it) and tells the local player why.
		/// </summary>
		public void IncrementAIProgression(int Amount, string Description)
		{
			GameForm game = GameForm.Instance;
			foreach (Player p in game.players)
			{
				if (p.Type != PlayerType.AI)
					continue;
				p.AIProgressionLevel += Amount;
				if (p.AIProgressionLevel < 0)
					p.AIProgressionLevel = 0;
			}
			if (AIProgressAlertDisplay.Instance != null && game.renderer != null)
				AIProgressAlertDisplay.Instance.AddAlert(Amount, game.GameSecond, Description);
		}

		/// <summary>
		/// The lobby's "AI progress every N minutes" option: one step of it, for all players.
		/// </summary>
		public static void ProcessAutoAIProgressionIncrement(int Amount)
		{
			GameForm game = GameForm.Instance;
			foreach (Player p in game.players)
				p.LastAutoAIProgressIncrementGameSecond = game.GameSecond;
			game.players[game.LocalPlayerNumber].IncrementAIProgression(Amount, Language.Current.GetValue("AIPChangeDescription_Time"));
		}

		/// <summary>
		/// On the host, once a turn: an AI player's wave and reinforcements once their time has come (the AI thread builds them, see
		/// AISerializationData "SendWave" and "SendReinforcements"); tutorials send their own. The rule: a wave every 600 - 40 x difficulty
		/// game seconds, emerging 60 seconds after it is sent, of difficulty x (1 + AI progress / 100) ships, twice that with the AI mod
		/// DoubleWaves, half with HalfWaves, none with NoWaves; every 300 seconds 1 + AI progress / 50 reinforcements, arriving 10
		/// seconds later. The first of each comes one interval into the game.
		/// </summary>
		public void SendDueWaves()
		{
			GameForm game = GameForm.Instance;
			if (Type != PlayerType.AI || game.CurrentTutorial != null)
				return;
			int waveInterval = 600 - 40 * AIDifficulty.IntValue;
			if (NextWaveGameSecond == 0)
				NextWaveGameSecond = game.GameSecond + waveInterval;
			if (NextReinforcementsGameSecond == 0)
				NextReinforcementsGameSecond = game.GameSecond + 300;
			string progressAndTech = "|" + AIProgressionLevelEffective + "|" + AITechLevel + "|";
			if (game.GameSecond >= NextWaveGameSecond)
			{
				NextWaveGameSecond = game.GameSecond + waveInterval;
				Dictionary<AIModifier, bool> mods = game.Options.AIMods;
				FInt size = AIDifficulty * (1 + (FInt)AIProgressionLevelEffective / 100) * (mods.ContainsKey(AIModifier.DoubleWaves) ? 2 : 1) / (mods.ContainsKey(AIModifier.HalfWaves) ? 2 : 1);
				if (!mods.ContainsKey(AIModifier.NoWaves))
					AILoop.Instance.QueueAICommand(AICommand.Create("SendWave", Number + "|" + (game.GameSecond + 60) + progressAndTech +
						CurrentOptions.GetStringFromAIMods(mods) + "|" + size.RawValue));
			}
			if (game.GameSecond >= NextReinforcementsGameSecond)
			{
				NextReinforcementsGameSecond = game.GameSecond + 300;
				AILoop.Instance.QueueAICommand(AICommand.Create("SendReinforcements", Number + "|" + (game.GameSecond + 10) + progressAndTech + (1 + AIProgressionLevelEffective / 50)));
			}
		}

		/// <summary>
		/// Energy produced by the player's finished producers. A second reactor of the same kind on one planet
		/// shares its output with the first (each then shows poor efficiency).
		/// </summary>
		public int CalculateNetEnergy()
		{
			PositiveEnergy = 0;
			foreach (ForegroundObject ship in AllShips)
			{
				int produced = ship.UnitData.EnergyProduction;
				if (produced <= 0 || ship.IsSelfBuilding || ship.CurrentPlanet == null)
					continue;
				List<ForegroundObject> reactors = null;
				switch (ship.Type)
				{
					case ForegroundObjectType.EnergyReactor: reactors = ship.CurrentPlanet.FgEnergyReactorsI; break;
					case ForegroundObjectType.EnergyReactorII: reactors = ship.CurrentPlanet.FgEnergyReactorsII; break;
					case ForegroundObjectType.EnergyReactorIII: reactors = ship.CurrentPlanet.FgEnergyReactorsIII; break;
				}
				if (reactors != null)
				{
					int sameKind = 0;
					foreach (ForegroundObject reactor in reactors)
						if (reactor.PlayerNumber == Number && !reactor.IsSelfBuilding)
							sameKind++;
					if (sameKind > 1)
						produced /= sameKind;
				}
				ship.LastEnergyProduced = produced;
				PositiveEnergy += produced;
			}
			return PositiveEnergy - NegativeEnergy;
		}

		/// <summary>
		/// Once per game second: metal and crystal from harvesters and other producers, knowledge from research
		/// stations (each planet holds Configuration.MaxKnowledgePerPlanet of it), and the statistics of it.
		/// </summary>
		public void DoResourceEvent()
		{
			int metal = 0;
			int crystal = 0;
			int knowledge = 0;
			foreach (ForegroundObject ship in AllShips)
			{
				if (ship.IsSelfBuilding || !ship.IsBuyQueueEnabled || ship.CurrentPlanet == null || ship.Health <= 0)
					continue;
				ForegroundUnitType data = ship.UnitData;
				metal += data.EffectiveMetalProduction;
				crystal += data.EffectiveCrystalProduction;
				if (data.EffectiveKnowledgeProduction > 0)
				{
					int planet = ship.CurrentPlanet.PlanetNumber;
					int gathered;
					KnowledgeFromPlanets.TryGetValue(planet, out gathered);
					int gained = Math.Min(data.EffectiveKnowledgeProduction, Configuration.MaxKnowledgePerPlanet - gathered);
					KnowledgeFromPlanets[planet] = gathered + gained;
					knowledge += gained;
					ship.IsResourceExhausted = gathered + gained >= Configuration.MaxKnowledgePerPlanet;
				}
			}
			MetalInPerEvent = (FInt)metal;
			CrystalInPerEvent = (FInt)crystal;
			LastKnowledgePerEvent = knowledge;
			StoredMetal += MetalInPerEvent;
			StoredCrystal += CrystalInPerEvent;
			StoredKnowledge += knowledge;
			if (StoredMetal < Mat.Zero)
				StoredMetal = Mat.Zero;
			if (StoredCrystal < Mat.Zero)
				StoredCrystal = Mat.Zero;
			HasHadResourceEvent = true;
			Stats.MetalGathered += metal;
			Stats.CrystalGathered += crystal;
			Stats.KnowledgeGathered += knowledge;
			Stats.BestMetalRate = Math.Max(Stats.BestMetalRate, metal);
			Stats.BestCrystalRate = Math.Max(Stats.BestCrystalRate, crystal);
			Stats.BestKnowledgeRate = Math.Max(Stats.BestKnowledgeRate, knowledge);
			if (Type != PlayerType.Open && GameForm.Instance.GameSecond % SECONDS_BETWEEN_SNAPSHOTS == 0)
				Stats.LogPlayerSnapshot(this);
		}

		/// <summary>
		/// What a ship is building right now: itself while it is placed and building, otherwise the first
		/// type of its enabled build queue (unless all constructors are paused or it lacks supply); or null.
		/// </summary>
		private ForegroundUnitType GetTypeUnderConstruction(ForegroundObject Ship)
		{
			if (Ship.IsSelfBuilding)
				return Ship.UnitData;
			if (Ship.BuyQueue == null || Ship.BuyQueue.Count == 0 || !Ship.IsBuyQueueEnabled || PauseAllConstructors || !Ship.HasSupply)
				return null;
			ForegroundObjectType next = Ship.BuyQueue[0].TypeToBuild;
			if (!UnitTypes.ContainsKey(next))
			{
				Ship.BuyQueue.RemoveAt(0);
				return null;
			}
			if (Ship.NextBuildUnitData == null || Ship.NextBuildUnitData.Type != next)
			{
				Ship.NextBuildUnitData = UnitTypes[next];
				Ship.BuildPointsGathered = Mat.Zero;
			}
			if (Ship.NextBuildUnitData.ShipCapRemaining <= 0 && GameForm.Instance.Options.UseShipCap)
				return null;
			return Ship.NextBuildUnitData;
		}

		/// <summary>
		/// Each cycle, first: finds this player's constructors and what their progress this cycle would cost.
		/// Build points are paid in metal and crystal in proportion to the built type's costs; engineers in
		/// range speed a constructor up by their assistance boost.
		/// </summary>
		public void PreCompileConstructionEventData()
		{
			constructors.Clear();
			constructorBuildTypes.Clear();
			constructorPoints.Clear();
			constructionMetalNeeded = Mat.Zero;
			constructionCrystalNeeded = Mat.Zero;
			foreach (ForegroundObject ship in AllShips)
			{
				if (ship.CurrentPlanet == null || ship.ToBeRemoved)
					continue;
				ForegroundUnitType building = GetTypeUnderConstruction(ship);
				ship.HasAssistableBuildQueue = building != null && !ship.IsSelfBuilding;
				if (building == null)
					continue;
				FInt rate = Mat.One;
				if (ship.AssistingObjects != null)
					foreach (ForegroundObject helper in ship.AssistingObjects)
						if (helper.IsInAssistanceRange && !helper.IsSelfBuilding)
							rate += helper.UnitData.AssistanceBoostRate;
				FInt points = (ship.IsSelfBuilding ? building.SelfBuildRate : building.SelfQueueBuildRate) * rate;
				int cost = building.GetBuildCost();
				if (ship.BuildPointsGathered + points > (FInt)cost)
					points = (FInt)cost - ship.BuildPointsGathered;
				if (points <= Mat.Zero)
					continue;
				constructors.Add(ship);
				constructorBuildTypes.Add(building);
				constructorPoints.Add(points);
				constructionMetalNeeded += points * building.MetalCost / cost;
				constructionCrystalNeeded += points * building.CrystalCost / cost;
			}
		}

		/// <summary>
		/// Then: pays for the progress. Short of metal or crystal, every constructor gets the same share of
		/// what there is. AI players build without paying.
		/// </summary>
		public void DoConstructionEvent()
		{
			FInt share = Mat.One;
			if (Type != PlayerType.AI)
			{
				if (constructionMetalNeeded > StoredMetal)
					share = StoredMetal / constructionMetalNeeded;
				if (constructionCrystalNeeded > StoredCrystal && StoredCrystal / constructionCrystalNeeded < share)
					share = StoredCrystal / constructionCrystalNeeded;
			}
			for (int i = 0; i < constructors.Count; i++)
			{
				ForegroundObject ship = constructors[i];
				ForegroundUnitType building = constructorBuildTypes[i];
				FInt points = constructorPoints[i] * share;
				if (Type != PlayerType.AI)
				{
					FInt metal = points * building.MetalCost / building.GetBuildCost();
					FInt crystal = points * building.CrystalCost / building.GetBuildCost();
					StoredMetal -= metal;
					StoredCrystal -= crystal;
					constructionMetalSpent += metal;
					constructionCrystalSpent += crystal;
				}
				ship.BuildPointsGathered += points;
				if (ship.IsSelfBuilding)
					ship.Health = Math.Max(1, Math.Min(ship.BuildPointsGathered.IntValue, building.MaxHealth));
			}
		}

		/// <summary>
		/// Last: finishes what is complete (a placed structure starts working, a queue puts out its ship)
		/// and books the spending.
		/// </summary>
		public void PostCompileConstructionEventData()
		{
			GameForm game = GameForm.Instance;
			for (int i = 0; i < constructors.Count; i++)
			{
				ForegroundObject ship = constructors[i];
				ForegroundUnitType building = constructorBuildTypes[i];
				if (ship.BuildPointsGathered < (FInt)building.GetBuildCost() || ship.ToBeRemoved)
					continue;
				if (ship.IsSelfBuilding)
				{
					ship.IsSelfBuilding = false;
					ship.Health = building.MaxHealth;
					ship.BuildPointsGathered = Mat.Zero;
					ship.IsAIRefreshNeeded = true;
					if (building.ShipType == ShipType.Command_Station)
					{
						ship.CurrentPlanet.SetControllingPlayer(Number);
						CaptureOnPlanet(ship.CurrentPlanet);
					}
					continue;
				}
				ForegroundObject built = game.AddFgObject(game.GetNextFGObjectNumber(), ship.LocationCenter.X, ship.LocationCenter.Y, ship.CurrentPlanet,
					building.Type, Number, false, false, false, true, false, false, false, ActionStatus.Normal);
				if (built == null)
					continue;
				Stats.LogBuiltShip(building.Type);
				if (!Mat.IsPointEmpty(ship.GatherPoint))
					built.SetDestination(ship.GatherPoint, false, false);
				ship.BuildPointsGathered = Mat.Zero;
				ship.NextBuildUnitData = null;
				BuyQueueItem item = ship.BuyQueue[0];
				item.NumberBuilt++;
				if (item.NumberBuilt >= item.NumberScheduled)
				{
					ship.BuyQueue.RemoveAt(0);
					if (ship.IsBuyQueueLooping)
					{
						item.NumberBuilt = 0;
						ship.BuyQueue.Add(item);
					}
				}
			}
			// the statistics count whole units; the fractions carry over to the next cycle
			Stats.MetalSpent += constructionMetalSpent.IntValue;
			Stats.CrystalSpent += constructionCrystalSpent.IntValue;
			constructionMetalSpent -= (FInt)constructionMetalSpent.IntValue;
			constructionCrystalSpent -= (FInt)constructionCrystalSpent.IntValue;
			constructors.Clear();
			constructorBuildTypes.Clear();
			constructorPoints.Clear();
		}

		private static string JoinKeys<T>(IEnumerable<T> Keys)
		{
			StringBuilder sb = new StringBuilder();
			foreach (T key in Keys)
			{
				if (sb.Length > 0)
					sb.Append('~');
				sb.Append(Convert.ToInt32(key));
			}
			return sb.ToString();
		}

		private static List<int> SplitKeys(string Joined)
		{
			List<int> keys = new List<int>();
			foreach (string piece in Joined.Split(new char[] { '~' }, StringSplitOptions.RemoveEmptyEntries))
				keys.Add(Convert.ToInt32(piece));
			return keys;
		}

		/// <summary>
		/// The player for the save file / network sync: ';'-separated fields, lists '~'-separated, the
		/// statistics in their own comma format, the name last.
		/// </summary>
		public string CreateStateString()
		{
			StringBuilder knowledge = new StringBuilder();
			foreach (KeyValuePair<int, int> pair in KnowledgeFromPlanets)
			{
				if (knowledge.Length > 0)
					knowledge.Append('~');
				knowledge.Append(pair.Key + ":" + pair.Value);
			}
			return Number + ";" + (int)Type + ";" + Team + ";" + Color + ";" + (int)AIType + ";" + AIDifficulty.RawValue + ";" + Handicap + ";" +
				IsTrialPlayer + ";" + StoredMetal.RawValue + ";" + StoredCrystal.RawValue + ";" + StoredKnowledge + ";" + AIProgressionLevel + ";" +
				aiTechLevel + ";" + Score + ";" + HasWon + ";" + LastAutoAIProgressIncrementGameSecond + ";" + PauseAllConstructors + ";" +
				IsShipMovementGrouped + ";" + JoinKeys(UnlockedTechTypes.Keys) + ";" + JoinKeys(UnlockedBonusShipTypes.Keys) + ";" +
				JoinKeys(UnlockedCoreBonusTypes.Keys) + ";" + knowledge + ";" + Stats.GetCommaString() + ";" + NextWaveGameSecond + ";" + NextReinforcementsGameSecond + ";" +
				Name.Replace("\n", " ").Replace("|", "/");
		}

		public static int PlayerNumberFromStateString(string StateString)
		{
			int number;
			if (!int.TryParse(StateString.Split(';')[0], out number) || number < 0 || number >= Configuration.MAX_PLAYERS)
				return -1;
			return number;
		}

		public void ReadStateString(string StateString)
		{
			string[] pieces = StateString.Split(';');
			Type = (PlayerType)Convert.ToInt32(pieces[1]);
			Team = Convert.ToInt32(pieces[2]);
			Color = Convert.ToInt32(pieces[3]);
			AIType = (AIType)Convert.ToInt32(pieces[4]);
			AIDifficulty = FInt.Create(Convert.ToInt64(pieces[5]), false);
			Handicap = Convert.ToInt32(pieces[6]);
			IsTrialPlayer = Convert.ToBoolean(pieces[7]);
			StoredMetal = FInt.Create(Convert.ToInt64(pieces[8]), false);
			StoredCrystal = FInt.Create(Convert.ToInt64(pieces[9]), false);
			StoredKnowledge = Convert.ToInt32(pieces[10]);
			AIProgressionLevel = Convert.ToInt32(pieces[11]);
			aiTechLevel = Convert.ToInt32(pieces[12]);
			Score = Convert.ToInt32(pieces[13]);
			HasWon = Convert.ToBoolean(pieces[14]);
			LastAutoAIProgressIncrementGameSecond = Convert.ToInt32(pieces[15]);
			PauseAllConstructors = Convert.ToBoolean(pieces[16]);
			IsShipMovementGrouped = Convert.ToBoolean(pieces[17]);
			UnlockedTechTypes.Clear();
			foreach (int tech in SplitKeys(pieces[18]))
				UnlockedTechTypes[(TechType)tech] = true;
			UnlockedBonusShipTypes.Clear();
			foreach (int shipType in SplitKeys(pieces[19]))
				UnlockedBonusShipTypes[(ShipType)shipType] = true;
			UnlockedCoreBonusTypes.Clear();
			foreach (int coreType in SplitKeys(pieces[20]))
				UnlockedCoreBonusTypes[(ForegroundObjectType)coreType] = true;
			KnowledgeFromPlanets.Clear();
			foreach (string planetKnowledge in pieces[21].Split(new char[] { '~' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] planetAndAmount = planetKnowledge.Split(':');
				KnowledgeFromPlanets[Convert.ToInt32(planetAndAmount[0])] = Convert.ToInt32(planetAndAmount[1]);
			}
			Stats = PlayerStats.ReadCommaString(pieces[22]) ?? new PlayerStats();
			NextWaveGameSecond = Convert.ToInt32(pieces[23]);
			NextReinforcementsGameSecond = Convert.ToInt32(pieces[24]);
			Name = string.Join(";", pieces, 25, pieces.Length - 25);
		}
	}
}
