using System;
using System.Collections.Generic;

namespace AIWar
{
	/// <summary>
	/// The game's data tables, made once at start and again for every new game (Update), and the pool of
	/// short-lived objects (shots, explosions, resources) that are reused instead of made anew.
	/// </summary>
	public static class DatabaseContent
	{
		public const int SPEED_TABLE_LENGTH = 2000;

		/// <summary>The ships a player buys to fight with: these make a unit type "official mobile military".</summary>
		public static Dictionary<ShipType, bool> MobileMilitaryShipTypes = ToDictionary(new ShipType[] { ShipType.Fighter, ShipType.Bomber, ShipType.Cruiser,
			ShipType.Sniper, ShipType.Tank, ShipType.LazerGatling, ShipType.Armor, ShipType.Raider, ShipType.Plane, ShipType.Infiltrator, ShipType.Parasite,
			ShipType.Cutlass, ShipType.Spider, ShipType.Autocannon, ShipType.TeleportRaider, ShipType.DeflectorDrone, ShipType.Raptor, ShipType.Anti_Armor,
			ShipType.BulletproofFighter, ShipType.MLRS, ShipType.MicroFighter, ShipType.EtherJet, ShipType.VampireClaw, ShipType.EyeBot, ShipType.ShieldBearer,
			ShipType.TeleportBattleStation, ShipType.ElectricShuttle, ShipType.ZenithBombardment, ShipType.ZenithAutoBomb, ShipType.GrenadeLauncher,
			ShipType.ZenithElectricBomber, ShipType.SentinelFrigate, ShipType.ZenithMirror, ShipType.ZenithParalyzer, ShipType.ZenithBeamFrigate,
			ShipType.ZenithChameleon, ShipType.ZenithPolarizer, ShipType.ZenithViralShredder, ShipType.ImpulseReactionEmitter, ShipType.AcidSprayer });
		/// <summary>Mobile military beyond the fighter, bomber and cruiser everyone has: unlocked per player.</summary>
		public static Dictionary<ShipType, bool> BonusShipTypeDictionary;
		public static ShipType[] BonusShipTypes;
		/// <summary>The bonus ship types a game with "simple" ships offers.</summary>
		public static List<ShipType> SimpleShipTypeList = new List<ShipType>(new ShipType[] { ShipType.Sniper, ShipType.Tank, ShipType.LazerGatling,
			ShipType.Armor, ShipType.Raider, ShipType.Plane, ShipType.Spider, ShipType.Autocannon, ShipType.Raptor, ShipType.Anti_Armor,
			ShipType.BulletproofFighter, ShipType.MLRS, ShipType.MicroFighter, ShipType.EyeBot, ShipType.GrenadeLauncher, ShipType.SentinelFrigate });
		/// <summary>The bonus ship types only a game with "complex" ships offers.</summary>
		public static List<ShipType> ComplexShipTypeList = new List<ShipType>(new ShipType[] { ShipType.Infiltrator, ShipType.Parasite, ShipType.Cutlass,
			ShipType.TeleportRaider, ShipType.DeflectorDrone, ShipType.VampireClaw, ShipType.ShieldBearer, ShipType.TeleportBattleStation,
			ShipType.ElectricShuttle, ShipType.EtherJet, ShipType.ZenithMirror, ShipType.ZenithParalyzer, ShipType.ZenithChameleon,
			ShipType.ZenithPolarizer, ShipType.ZenithViralShredder, ShipType.ImpulseReactionEmitter, ShipType.AcidSprayer });
		private static Dictionary<ShipType, bool> StarshipTypes = ToDictionary(new ShipType[] { ShipType.Scout_Starship, ShipType.Raid_Starship,
			ShipType.Fleet_Starship, ShipType.Alien_Starship, ShipType.Dreadnought, ShipType.Bomber_Starship, ShipType.Cloaker_Starship,
			ShipType.Leech_Starship, ShipType.ExperimentalStarship });
		private static Dictionary<ShipType, bool> TurretTypes = ToDictionary(new ShipType[] { ShipType.Sniper_Turret, ShipType.Tractor_Beam,
			ShipType.Basic_Turret, ShipType.MLRS_Turret, ShipType.Missile_Turret, ShipType.Laser_Turret, ShipType.Lightning_Turret,
			ShipType.Counter_Turret, ShipType.Grav_Turret, ShipType.HeavyBeamTurret });

		/// <summary>The AI's optional core ships (Core... mobile military types), unlocked per AI player.</summary>
		public static Dictionary<ForegroundObjectType, bool> CoreBonusTypeDictionary = new Dictionary<ForegroundObjectType, bool>();
		/// <summary>The bonus ship types the local player has unlocked (for the strengths and weaknesses texts).</summary>
		public static Dictionary<ShipType, bool> CurrentUnlockedBonusShipTypes
		{
			get
			{
				return GameForm.Instance.players[GameForm.Instance.LocalPlayerNumber].UnlockedBonusShipTypes;
			}
		}
		/// <summary>Player-less unit types and one player-less object of every type, to read stats from.</summary>
		public static Dictionary<ForegroundObjectType, ForegroundUnitType> UnitTypes = new Dictionary<ForegroundObjectType, ForegroundUnitType>();
		public static Dictionary<ForegroundObjectType, ForegroundObject> FgPrototypes = new Dictionary<ForegroundObjectType, ForegroundObject>();
		/// <summary>The Mark I object of each bonus ship type (the lobby tip of a planet's bonus ship).</summary>
		public static Dictionary<ShipType, ForegroundObject> FgBonusPrototypes = new Dictionary<ShipType, ForegroundObject>();
		public static Dictionary<BuyCategory, Buy> BuyCategories = new Dictionary<BuyCategory, Buy>();

		/// <summary>
		/// DecelerationRangeTableN[speed]: the distance a ship covers while slowing down from speed by N per cycle.
		/// </summary>
		public static int[] DecelerationRangeTable1 = CreateDecelerationRangeTable(1);
		public static int[] DecelerationRangeTable2 = CreateDecelerationRangeTable(2);
		public static int[] DecelerationRangeTable3 = CreateDecelerationRangeTable(3);
		/// <summary>The speed human players' ships really move at: a fifth faster than the AI's.</summary>
		public static int[] MoveSpeedTable = CreateMoveSpeedTable();

		public static List<ForegroundObject> ReusableObjects = new List<ForegroundObject>();
		public static int NewReusableObjects;
		public static int ReusedObjects;

		static DatabaseContent()
		{
			BonusShipTypeDictionary = new Dictionary<ShipType, bool>(MobileMilitaryShipTypes);
			BonusShipTypeDictionary.Remove(ShipType.Fighter);
			BonusShipTypeDictionary.Remove(ShipType.Bomber);
			BonusShipTypeDictionary.Remove(ShipType.Cruiser);
			BonusShipTypes = new ShipType[BonusShipTypeDictionary.Count];
			BonusShipTypeDictionary.Keys.CopyTo(BonusShipTypes, 0);
		}

		private static Dictionary<ShipType, bool> ToDictionary(ShipType[] Types)
		{
			Dictionary<ShipType, bool> dictionary = new Dictionary<ShipType, bool>();
			foreach (ShipType type in Types)
				dictionary[type] = true;
			return dictionary;
		}

		private static int[] CreateDecelerationRangeTable(int Deceleration)
		{
			int[] table = new int[SPEED_TABLE_LENGTH];
			for (int speed = 4; speed < table.Length; speed++)
				table[speed] = speed + (speed - Deceleration > 3 ? table[speed - Deceleration] : 0);
			return table;
		}

		private static int[] CreateMoveSpeedTable()
		{
			int[] table = new int[SPEED_TABLE_LENGTH];
			for (int speed = 0; speed < table.Length; speed++)
				table[speed] = speed + speed / 5;
			return table;
		}

		/// <summary>
		/// Makes the tables that depend on the loaded data and the game's options.
		/// </summary>
		public static void Update()
		{
			UnitTypes.Clear();
			FgPrototypes.Clear();
			FgBonusPrototypes.Clear();
			CoreBonusTypeDictionary.Clear();
			for (ForegroundObjectType type = ForegroundObjectType.None + 1; type < ForegroundObjectType.Length; type++)
			{
				ForegroundUnitType unitType = new ForegroundUnitType(type, -1, false);
				if (unitType.IsInitialized)
					UnitTypes[type] = unitType;
			}
			for (ForegroundObjectType type = ForegroundObjectType.None + 1; type < ForegroundObjectType.Length; type++)
			{
				ForegroundObject prototype = new ForegroundObject(-1, 0, 0, -1, type, ActionStatus.Normal, false);
				FgPrototypes[type] = prototype;
				if (!UnitTypes.ContainsKey(type))
					continue;
				ForegroundUnitType unitType = UnitTypes[type];
				if (BonusShipTypeDictionary.ContainsKey(unitType.ShipType) && unitType.ShipLevel == 1 && !FgBonusPrototypes.ContainsKey(unitType.ShipType))
					FgBonusPrototypes[unitType.ShipType] = prototype;
				if (type.ToString().StartsWith("Core") && unitType.IsUnofficialMobileMilitary)
					CoreBonusTypeDictionary[type] = true;
			}
			BuyCategories.Clear();
			for (BuyCategory category = BuyCategory.None + 1; category < BuyCategory.Length; category++)
				BuyCategories[category] = new Buy(category, false, false, Mat.Zero, AIType.None, null, null);
		}

		/// <summary>
		/// Whether the game's options leave out this ship type (starships, turrets, mines, ... switched off in the lobby);
		/// unless IgnoreDifficulty, also the bonus ship types the chosen ship difficulty leaves out.
		/// </summary>
		public static bool IsShipTypeDisabled(ShipType Type, bool IgnoreDifficulty)
		{
			CurrentOptions options = GameForm.Instance.Options;
			if ((!options.HasStarships && StarshipTypes.ContainsKey(Type)) || (!options.HasTurrets && TurretTypes.ContainsKey(Type)) ||
				(!options.HasAstroTrains && Type == ShipType.Astro_Train) || (!options.HasHeavyDefense && Type == ShipType.Heavy_Defense) ||
				(!options.HasMines && Type == ShipType.Mine) || (!options.HasParasites && Type == ShipType.Parasite) ||
				(!options.HasTractorBeams && Type == ShipType.Tractor_Beam) ||
				(!options.HasCloaking && (Type == ShipType.Infiltrator || Type == ShipType.Cloaker_Starship)) ||
				(!options.HasTeleporting && (Type == ShipType.TeleportRaider || Type == ShipType.TeleportBattleStation)))
				return true;
			if (IgnoreDifficulty)
				return false;
			switch (options.AvailableShips)
			{
				case ShipDifficulty.Simple:
					return BonusShipTypeDictionary.ContainsKey(Type) && !SimpleShipTypeList.Contains(Type);
				case ShipDifficulty.Normal:
					return ComplexShipTypeList.Contains(Type);
				default:
					return false;
			}
		}

		/// <summary>
		/// A shot, explosion, resource ... on a planet: a pooled object of that type if one is free, else a new one.
		/// </summary>
		public static ForegroundObject GetNewReusableObject(int X, int Y, Planet Planet, ForegroundObjectType Type)
		{
			ForegroundObject reused = null;
			for (int i = ReusableObjects.Count - 1; i >= 0; i--)
			{
				if (ReusableObjects[i].Type == Type)
				{
					reused = ReusableObjects[i];
					ReusableObjects.RemoveAt(i);
					break;
				}
			}
			if (reused == null)
			{
				NewReusableObjects++;
				reused = new ForegroundObject(-1, X, Y, -1, Type, ActionStatus.Normal, true);
			}
			else
			{
				ReusedObjects++;
				reused.InitializeType();
				reused.ToBeRemoved = false;
				reused.HasBeenRemoved = false;
				reused.DestinationPoint = System.Drawing.Point.Empty;
				reused.Rotation = Mat.Zero;
				reused.DrawScale = Mat.One;
			}
			reused.SetCurrentPlanet(Planet, true, true);
			reused.LocationCenter = new System.Drawing.Point(X, Y);
			return reused;
		}

		/// <summary>
		/// Takes back a removed object (not a player unit) for reuse; GameForm.RemoveFgObject hands each one over once.
		/// </summary>
		public static void ReplaceReusableObject(ForegroundObject Object)
		{
			if (Object.IsPlayerUnit)
				return;
			Object.SetCurrentPlanet(null, true, true);
			ReusableObjects.Add(Object);
		}
	}
}
