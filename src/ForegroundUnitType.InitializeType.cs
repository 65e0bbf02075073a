/*
 * Fills a ForegroundUnitType's stats from the ForegroundObjectType value it stands for.
 * InitializeType first sets IsInitialized to false and returns for types that are not units, such
 * as shots, explosions, debris and deposits. For all other types it reads the Mark from the name
 * with MarkOf, then a large switch sets each family's values. SetStats scales health, attack and
 * costs by the Mark, and SetPlaced marks structures that are placed and then build themselves.
 * ShipLevel must be settled before SetStats, which reads it, and any assignment after SetStats
 * overrides what it set. After the switch, name and ShipType rules set the expansion flag, the
 * non-combat AI flag, the remains to drop and the prerequisite tech.
 */
using System;
using System.Collections.Generic;
using F = AIWar.ForegroundObjectType;

namespace AIWar
{
	public partial class ForegroundUnitType
	{
		// Read only by GameForm's comparison delegates; every type keeps None.
		public ShipAbility ShipAbility;
		public ShipAbility ShipAbility2;
		public ShipHull ShipHull;
		public ShipTech ShipTech;

		// The modules a riot control starship's attachment points take (its buy category says which of them it builds).
		private static readonly F[] RiotModules = { F.RiotControlMachineGunI, F.RiotControlMachineGunII, F.RiotControlLaserI,
			F.RiotControlLaserII, F.RiotControlShotgunI, F.RiotControlShotgunII, F.RiotControlTazerI, F.RiotControlTractorI,
			F.RiotControlTractorII, F.RiotShieldI, F.RiotShieldII };

		static ForegroundUnitType()
		{
			// A higher Mark is stronger, so fewer of it: for the players' caps and the size of AI waves alike.
			MarkIIShipCapMultiplier = MarkIIShipCapWaveMultiplier = FInt.FromParts(0, 750);
			// The chained assignment gives both fields of a Mark the same value. The value is
			// smaller for each higher Mark, down to Mark V.
			MarkIIIShipCapMultiplier = MarkIIIShipCapWaveMultiplier = FInt.FromParts(0, 600);
			MarkIVShipCapMultiplier = MarkIVShipCapWaveMultiplier = FInt.FromParts(0, 500);
			MarkVShipCapMultiplier = MarkVShipCapWaveMultiplier = FInt.FromParts(0, 400);
		}

		/// <summary>
		/// The Mark of a type from its name: ...II, ...III, ...IV, ...V; Core... is Mark V; anything else Mark I.
		/// </summary>
		private static int MarkOf(string Name)
		{
			// The Core prefix is tested before any suffix, so it wins. "CoreAIForceField" gives 5,
			// while "OrbitalCommandStationHomeCoreII", which only contains Core, falls through and
			// gives 2.
			if (Name.StartsWith("Core"))
				return 5;
			// "IV" also ends in "V", so it has to be tested before the final "V" test. Otherwise
			// "CruiserIV" would come out as Mark 5.
			if (Name.EndsWith("IV"))
				return 4;
			// "III" also ends in "II", so this test must come before the "II" test. "FighterIII"
			// gives 3, not 2.
			if (Name.EndsWith("III"))
				return 3;
			if (Name.EndsWith("II"))
				return 2;
			// Any name ending in a capital V gets 5, such as "ZenithReserveShipsV". Names ending
			// in "I" alone, such as "RiotControlStarshipI", or in no numeral at all, such as
			// "Fighter" or "SpaceTug33", get 1.
			return Name.EndsWith("V") ? 5 : 1;
		}

		/// <summary>
		/// The stats every unit type has. Health, attack and costs are given for Mark I and multiplied by the Mark (ShipLevel);
		/// the constructor then multiplies the health of armed ships by 5 and adds 3000 to most attack ranges.
		/// </summary>
		private void SetStats(ShipType Ship, int Health, int Attack, int Range, int Recharge, int Speed, int Metal, int Crystal,
			F Shot, int Radius)
		{
			int mark = ShipLevel > 1 ? ShipLevel : 1;
			ShipType = Ship;
			MaxHealth = Health * mark;
			AttackPower = Attack * mark;
			// Range, recharge, speed and radius are not scaled by the Mark. The negative ranges
			// that melee types pass, such as -1000, reach AttackRange unchanged.
			AttackRange = Range;
			AttackRecharge = Recharge;
			MoveSpeed = Speed;
			// For FighterIII (Mark 3) the costs are 350 × 3 = 1050 metal and 150 × 3 = 450
			// crystal.
			MetalCost = Metal * mark;
			CrystalCost = Crystal * mark;
			// Integer division by 5 of the scaled total cost, so any remainder is dropped. For
			// Fighter Mark I, (350 + 150) / 5 = 100, and for FighterII it is 200. Cases that
			// produce energy set EnergyUse back to 0 after this call.
			EnergyUse = (MetalCost + CrystalCost) / 5;
			ShotType = Shot;
			LoneUnitRadius = Radius;
		}

		/// <summary>
		/// A structure placed where it is to stand, which then builds itself in BuildSeconds; a player may have ShipCap of it
		/// (0: any number). Its higher Marks share the buy button of Mark I.
		/// </summary>
		private void SetPlaced(int BuildSeconds, int ShipCap)
		{
			// Only structures that go through here get these flags. Starships and AI force fields
			// set BaseShipCap directly and leave UsesShipCap as it was.
			BuiltViaDirectPlacement = true;
			SelfBuildTime = BuildSeconds;
			BaseShipCap = ShipCap;
			// A cap of 0 turns off ship-cap use, so SetPlaced(60, 0) means no limit.
			UsesShipCap = ShipCap > 0;
			IsStackedOnPriorBuyEntry = ShipLevel > 1;
		}

		/// <summary>
		/// The per-type stats, grouped in families like ForegroundObject.InitializeType; shots, explosions, debris and
		/// resources are no units.
		/// </summary>
		public void InitializeType()
		{
			// The type's enum name drives the Mark, the prefix and suffix tests below, and the
			// related enum names built from it (Remains, Fabricator, Broken, Unlock).
			string name = Type.ToString();
			// Length is included with the real types, and the prefix tests catch every family of
			// shots, explosions, smoke, debris, junk and rocks without listing each one.
			if (Type == F.None || Type == F.Length || Type == F.Shield || Type == F.EnergyCapsule || Type == F.CrystalDeposit ||
				Type == F.Wormhole || Type == F.WormholeActive || Type == F.PlanetCrusher || name.StartsWith("Shot") || name.StartsWith("Explosion") ||
				name.StartsWith("DamageSmoke") || name.StartsWith("Debris") || name.StartsWith("Junk") || name.StartsWith("Rock"))
			{
				// This returns before ShipLevel or any stat is touched, so these types keep their
				// previous values for all fields except IsInitialized.
				IsInitialized = false;
				return;
			}
			// This is the default Mark. Some cases override it before SetStats, either with a
			// fixed level for names without a numeral or with 0 so a structure is not scaled.
			ShipLevel = MarkOf(name);
			// There is no default branch. A unit type not listed here keeps its earlier field
			// values, with only ShipLevel changed, and still goes through the steps after the
			// switch.
			switch (Type)
			{
				#region Fleet ships: Mark I-IV are bought in categories I-IV, Core... (Mark V) are the AI's
				case F.Fighter: case F.FighterII: case F.FighterIII: case F.FighterIV: case F.MercenaryFighter:
					SetStats(ShipType.Fighter, 1600, 320, 1200, 20, 32, 350, 150, F.ShotBasic, 16);
					SetAttackBonus(ShipType.Bomber, 3);
					break;
				case F.Bomber: case F.BomberII: case F.BomberIII: case F.BomberIV: case F.MercenaryBomber: case F.CoreBomber:
					SetStats(ShipType.Bomber, 2400, 900, 400, 40, 24, 450, 250, F.ShotEnergyBomb, 16);
					SetAttackBonus(ShipType.Cruiser, 3);
					SetAttackBonus(ShipType.Command_Station, 3);
					SetAttackBonus(ShipType.Turret_All, 2);
					AITreatsCommandStationAsHighestPriority = true;
					AIAttacksForceFields = true;
					break;
				case F.MissileShip: case F.MissileShipII: case F.Cruiser: case F.CruiserIV: case F.MercenaryCruiser: case F.CoreBattleCruiser:
					// "Cruiser" carries no numeral, so MarkOf gives 1, and this forces it to Mark
					// 3 before SetStats scales. It then gets 3600 health and 1500 attack, while
					// CruiserIV gets 4800 health and CoreBattleCruiser (Mark 5) gets 6000.
					if (Type == F.Cruiser)
						ShipLevel = 3;
					SetStats(ShipType.Cruiser, 1200, 500, 4000, 60, 26, 500, 300, F.ShotMissile, 32);
					SetAttackBonus(ShipType.Fighter, 3);
					break;
				case F.BulletproofFighter: case F.BulletproofFighterII: case F.BulletproofFighterIII: case F.BulletproofFighterIV:
					SetStats(ShipType.BulletproofFighter, 2000, 300, 1200, 20, 30, 400, 200, F.ShotBasic, 16);
					SetAttackBonus(ShipType.Class_Light, 2);
					Bulletproof = true;
					break;
				case F.MicroFighter: case F.MicroFighterII: case F.MicroFighterIII: case F.MicroFighterIV:
					SetStats(ShipType.MicroFighter, 400, 80, 800, 10, 40, 100, 40, F.ShotTiny, 8);
					SetAttackBonus(ShipType.Class_UltraLight, 3);
					ShipCapMultiplier = (FInt)2;
					break;
				case F.Raider: case F.RaiderII: case F.RaiderIII: case F.RaiderIV: case F.CoreRaider:
					SetStats(ShipType.Raider, 1200, 250, 1000, 20, 44, 300, 150, F.ShotDouble, 16);
					SetAttackBonus(ShipType.Class_Artillery, 3);
					break;
				case F.Parasite: case F.ParasiteII: case F.ParasiteIII: case F.ParasiteIV: case F.CoreLeech:
					SetStats(ShipType.Parasite, 1400, 200, 1000, 20, 32, 400, 200, F.ShotStar, 16);
					SetAttackBonus(ShipType.Fighter, 2);
					IsReclamator = true;
					break;
				case F.VampireClaw: case F.VampireClawII: case F.VampireClawIII: case F.VampireClawIV: case F.CoreDemonHand:
					// The negative range passes straight through SetStats. It is paired with
					// AIClosesOnTargets, as for the other blade ships below.
					SetStats(ShipType.VampireClaw, 1600, 400, -1000, 20, 36, 400, 250, F.ShotBlades, 16);
					SetAttackBonus(ShipType.Class_Light, 2);
					IsVampire = true;
					AIClosesOnTargets = true;
					break;
				case F.Raptor: case F.RaptorII: case F.RaptorIII: case F.RaptorIV: case F.CorePredator:
					SetStats(ShipType.Raptor, 1000, 260, 1500, 20, 40, 350, 200, F.ShotFastLazer, 32);
					SetAttackBonus(ShipType.Class_Artillery, 3);
					HasCloaking = true;
					break;
				case F.Sniper: case F.SniperII: case F.SniperIII: case F.SniperIV:
					SetStats(ShipType.Sniper, 800, 300, 12000, 80, 24, 350, 250, F.ShotSniperLazer, 16);
					SetAttackBonus(ShipType.Class_Heavy, 2);
					break;
				case F.SpaceTank: case F.SpaceTankII: case F.SpaceTankIII: case F.SpaceTankIV:
					SetStats(ShipType.Tank, 4000, 500, 1500, 40, 18, 600, 300, F.ShotDouble, 16);
					SetAttackBonus(ShipType.Class_Light, 2);
					ShieldRating = 200;
					break;
				case F.ElectricShuttle: case F.ElectricShuttleII: case F.ElectricShuttleIII: case F.ElectricShuttleIV:
					SetStats(ShipType.ElectricShuttle, 1400, 250, 1500, 30, 30, 400, 300, F.ShotElectric, 16);
					SetAttackBonus(ShipType.Class_Swarmer, 4);
					ImmuneToElectricShots = true;
					break;
				case F.VorticularCutlass: case F.VorticularCutlassII: case F.VorticularCutlassIII: case F.VorticularCutlassIV:
					SetStats(ShipType.Cutlass, 2400, 700, -1000, 30, 34, 500, 300, F.ShotBlades, 16);
					SetAttackBonus(ShipType.Class_Heavy, 3);
					AIClosesOnTargets = true;
					break;
				case F.Infiltrator: case F.InfiltratorII: case F.InfiltratorIII: case F.InfiltratorIV:
					SetStats(ShipType.Infiltrator, 1200, 350, 1500, 30, 32, 450, 300, F.ShotBasicLazer, 16);
					SetAttackBonus(ShipType.Command_Station, 2);
					HasCloaking = true;
					break;
				case F.EyeBot: case F.EyeBotII: case F.EyeBotIII: case F.EyeBotIV:
					SetStats(ShipType.EyeBot, 800, 300, 9000, 60, 28, 350, 300, F.ShotSniperLazer, 16);
					SetAttackBonus(ShipType.Class_Artillery, 2);
					HasCloaking = true;
					break;
				case F.Spider: case F.SpiderII: case F.SpiderIII: case F.SpiderIV:
					SetStats(ShipType.Spider, 1400, 150, 2500, 40, 30, 400, 250, F.ShotElectric, 32);
					SetAttackBonus(ShipType.Starship_All, 2);
					// This uses ShipLevel directly rather than SetStats' clamped Mark. For Spider
					// types ShipLevel is 1 to 4, so SpiderIII gets 1200.
					EngineDamageStrength = 400 * ShipLevel;
					PrioritizesEngineDamage = true;
					break;
				case F.LazerGatling: case F.LazerGatlingII: case F.LazerGatlingIII: case F.LazerGatlingIV: case F.CoreDrone:
					SetStats(ShipType.LazerGatling, 1600, 120, 1500, 8, 30, 450, 250, F.ShotFastLazer, 16);
					SetAttackBonus(ShipType.Class_Swarmer, 2);
					break;
				case F.AutocannonMinipod: case F.AutocannonMinipodII: case F.AutocannonMinipodIII: case F.AutocannonMinipodIV:
					SetStats(ShipType.Autocannon, 800, 100, 1200, 8, 34, 250, 150, F.ShotTinyRapid, 16);
					SetAttackBonus(ShipType.Class_Light, 2);
					HasCloaking = true;
					ShipCapMultiplier = (FInt)2;
					break;
				case F.DeflectorDrone: case F.DeflectorDroneII: case F.DeflectorDroneIII: case F.DeflectorDroneIV:
					SetStats(ShipType.DeflectorDrone, 1600, 200, 1200, 30, 30, 400, 250, F.ShotBasic, 16);
					SetAttackBonus(ShipType.Class_Swarmer, 2);
					ReflectsIncomingAttacks = true;
					break;
				case F.SpacePlane: case F.SpacePlaneII: case F.SpacePlaneIII: case F.SpacePlaneIV: case F.CoreAstroPlane:
					SetStats(ShipType.Plane, 1000, 300, 2000, 30, 40, 350, 200, F.ShotMissile, 16);
					SetAttackBonus(ShipType.Class_Medium, 2);
					HasCloaking = true;
					break;
				case F.EtherJet: case F.EtherJetII: case F.EtherJetIII: case F.EtherJetIV:
					SetStats(ShipType.EtherJet, 1000, 280, 2000, 25, 42, 350, 250, F.ShotFastLazer, 16);
					SetAttackBonus(ShipType.Tractor_Beam, 4);
					SetAttackBonus(ShipType.Grav_Turret, 4);
					IsImmuneToTractorBeams = true;
					break;
				case F.ShieldBearer: case F.ShieldBearerII: case F.ShieldBearerIII: case F.ShieldBearerIV:
					SetStats(ShipType.ShieldBearer, 6000, 60, 1000, 40, 24, 500, 300, F.ShotBasic, 16);
					AttractsAllIncomingShots = true;
					AIAlwaysChoosesStronglyDefendedTarget = true;
					break;
				case F.ArmorShip: case F.ArmorShipII: case F.ArmorShipIII: case F.ArmorShipIV: case F.CoreArmorShip:
					SetStats(ShipType.Armor, 6000, 200, 1000, 40, 20, 550, 250, F.ShotBasic, 16);
					ShieldRating = 400;
					break;
				case F.AntiArmorShip: case F.AntiArmorShipII: case F.AntiArmorShipIII: case F.AntiArmorShipIV:
					SetStats(ShipType.Anti_Armor, 1600, 400, 2500, 40, 26, 450, 300, F.ShotArmorPiercingMissle, 64);
					SetAttackBonus(ShipType.Class_Heavy, 4);
					AIAlwaysStrikeStrongestAgainst = true;
					break;
				case F.MLRS: case F.MLRSII: case F.MLRSIII: case F.MLRSIV:
					SetStats(ShipType.MLRS, 1400, 150, 5000, 60, 24, 450, 350, F.ShotMLRSMissile, 16);
					SetAttackBonus(ShipType.Class_Swarmer, 3);
					NumberSecondaryShots = 4;
					break;
				case F.MunitionsBooster: case F.MunitionsBoosterII: case F.MunitionsBoosterIII: case F.MunitionsBoosterIV:
					SetStats(ShipType.Munitions, 3000, 0, 0, 40, 24, 400, 400, F.ShotBasic, 16);
					MunitionsBoostRange = 3000;
					MunitionsBoostAmount = FInt.FromParts(0, 250) * ShipLevel;
					SimultaneousMunitionsBoostCap = 30;
					break;
				case F.TeleportRaider: case F.TeleportRaiderII: case F.TeleportRaiderIII: case F.TeleportRaiderIV:
					SetStats(ShipType.TeleportRaider, 1200, 300, 1200, 20, 30, 450, 300, F.ShotDouble, 16);
					SetAttackBonus(ShipType.Class_Artillery, 2);
					UsesTeleportation = true;
					break;
				case F.TeleportBattleStation: case F.TeleportBattleStationII: case F.TeleportBattleStationIII: case F.TeleportBattleStationIV:
					SetStats(ShipType.TeleportBattleStation, 6000, 400, 3000, 40, 12, 900, 600, F.ShotMissile, 64);
					SetAttackBonus(ShipType.Command_Post, 3);
					UsesTeleportation = true;
					break;
				case F.ScoutDrone: case F.ArmoredScout: case F.StealthScout: case F.TachyonScout:
					// Scout names carry no numeral, so the level is chosen by type. ArmoredScout
					// becomes Mark 2 with 2000 health, 160 metal, 80 crystal and an EnergyUse of
					// (160 + 80) / 5 = 48.
					ShipLevel = Type == F.ScoutDrone ? 1 : Type == F.ArmoredScout ? 2 : Type == F.StealthScout ? 3 : 4;
					SetStats(ShipType.Scout, 1000, 0, 0, 40, 48, 80, 40, F.ShotBasic, 16);
					// The chained assignment sets all three flags true for every scout type.
					IsScout = IsScoutForListings = HasCloaking = true;
					// Only the stealth scout is immune to tachyon beams, and only the tachyon
					// scout carries a beam, with range 2000.
					IsImmuneToTachyonBeams = Type == F.StealthScout;
					TachyonBeamRange = Type == F.TachyonScout ? 2000 : 0;
					break;
				#endregion

				#region Zenith fleet ships (expansion 1)
				case F.ZenithBombardment: case F.ZenithBombardmentII: case F.ZenithBombardmentIII: case F.ZenithBombardmentIV: case F.CoreZenithBombardment:
					SetStats(ShipType.ZenithBombardment, 1600, 700, 9000, 100, 20, 500, 400, F.ShotArtillery, 64);
					SetAttackBonus(ShipType.Turret_All, 3);
					AttackMinRange = 2000;
					AIAttacksForceFields = true;
					break;
				case F.ZenithAutoBomb: case F.ZenithAutoBombII: case F.ZenithAutoBombIII: case F.ZenithAutoBombIV:
					SetStats(ShipType.ZenithAutoBomb, 600, 3000, 100, 20, 40, 200, 150, F.ShotFlameWave, 16);
					SetAttackBonus(ShipType.Command_Station, 2);
					ExplosionsEqualsDeath = AutoTargetsClosest = true;
					ExplosionRange = 300;
					TargetSeekRange = 5000;
					break;
				case F.GrenadeLauncher: case F.GrenadeLauncherII: case F.GrenadeLauncherIII: case F.GrenadeLauncherIV: case F.CoreGrenadeLauncher:
					// Enum arithmetic: the shot is the value ShipLevel - 1 places after
					// ShotGrenade. GrenadeLauncherIII uses ShotGrenade + 2 and CoreGrenadeLauncher
					// (Mark 5) uses ShotGrenade + 4, so the result depends on the order of
					// ForegroundObjectType's values after ShotGrenade.
					SetStats(ShipType.GrenadeLauncher, 1600, 300, 3000, 60, 26, 450, 300, F.ShotGrenade + (ShipLevel - 1), 16);
					SetAttackBonus(ShipType.Class_Swarmer, 3);
					break;
				case F.ZenithElectricBomber: case F.ZenithElectricBomberII: case F.ZenithElectricBomberIII: case F.ZenithElectricBomberIV:
				case F.CoreZenithElectricBomber:
					SetStats(ShipType.ZenithElectricBomber, 2000, 500, 800, 40, 26, 500, 300, F.ShotElectric, 64);
					SetAttackBonus(ShipType.Class_Medium, 2);
					break;
				case F.SentinelFrigate: case F.SentinelFrigateII: case F.SentinelFrigateIII: case F.SentinelFrigateIV: case F.CoreSentinelFrigate:
					SetStats(ShipType.SentinelFrigate, 3000, 350, 6000, 60, 20, 600, 400, F.ShotBasicLazer, 64);
					SetAttackBonus(ShipType.Class_Light, 2);
					break;
				case F.ZenithMirror: case F.ZenithMirrorII: case F.ZenithMirrorIII: case F.ZenithMirrorIV: case F.CoreZenithMirror:
					SetStats(ShipType.ZenithMirror, 3000, 100, 1500, 40, 24, 500, 400, F.ShotBasic, 16);
					ReflectsIncomingAttacks = true;
					break;
				case F.ZenithParalyzer: case F.ZenithParalyzerII: case F.ZenithParalyzerIII: case F.ZenithParalyzerIV: case F.CoreZenithParalyzer:
					SetStats(ShipType.ZenithParalyzer, 1600, 100, 3000, 60, 26, 500, 400, F.ShotLightning, 16);
					AttackParalysisTime = 80;
					break;
				case F.ShieldBooster: case F.ShieldBoosterII: case F.ShieldBoosterIII: case F.ShieldBoosterIV:
					SetStats(ShipType.ShieldBooster, 3000, 0, 0, 40, 24, 400, 400, F.ShotBasic, 16);
					ShieldBoostRange = 3000;
					break;
				case F.ZenithBeamFrigate: case F.ZenithBeamFrigateII: case F.ZenithBeamFrigateIII: case F.ZenithBeamFrigateIV: case F.CoreZenithBeamFrigate:
					SetStats(ShipType.ZenithBeamFrigate, 2400, 600, 5000, 80, 22, 600, 450, F.ShotBeamWeapon, 32);
					SetAttackBonus(ShipType.Starship_All, 2);
					BeamWeaponWidthInBeams = 2;
					break;
				case F.ZenithChameleon: case F.ZenithChameleonII: case F.ZenithChameleonIII: case F.ZenithChameleonIV: case F.CoreZenithChameleon:
					SetStats(ShipType.ZenithChameleon, 1600, 300, 2000, 40, 30, 450, 350, F.ShotBasicLazer, 16);
					SetAttackBonus(ShipType.Class_Stealth, 3);
					UsesCamouflageWhenNotMoving = true;
					break;
				case F.ZenithPolarizer: case F.ZenithPolarizerII: case F.ZenithPolarizerIII: case F.ZenithPolarizerIV: case F.CoreZenithPolarizer:
					SetStats(ShipType.ZenithPolarizer, 2000, 400, 2500, 50, 26, 500, 400, F.ShotNegativeEnergy, 16);
					SetAttackBonus(ShipType.Class_Heavy, 2);
					break;
				case F.ZenithViralShredder: case F.ZenithViralShredderII: case F.ZenithViralShredderIII: case F.ZenithViralShredderIV:
					SetStats(ShipType.ZenithViralShredder, 600, 150, -1000, 20, 36, 150, 100, F.ShotBlades, 16);
					SetAttackBonus(ShipType.Class_Swarmer, 2);
					// The replication threshold scales with the Mark: ZenithViralShredderII gets
					// 3000 × 2 = 6000.
					ReplicatesAtPointCount = 3000 * ShipLevel;
					ReplicationHealthPercentMinimum = 50;
					ShipCapMultiplier = (FInt)3;
					AIClosesOnTargets = true;
					break;
				case F.ImpulseReactionEmitter: case F.ImpulseReactionEmitterII: case F.ImpulseReactionEmitterIII: case F.ImpulseReactionEmitterIV:
				case F.CoreImpulseReactionEmitter:
					SetStats(ShipType.ImpulseReactionEmitter, 2000, 50, 3000, 60, 24, 500, 400, F.ShotImpulseReactive, 32);
					break;
				case F.AcidSprayer: case F.AcidSprayerII: case F.AcidSprayerIII: case F.AcidSprayerIV: case F.CoreAcidSprayer:
					SetStats(ShipType.AcidSprayer, 2400, 500, 500, 30, 28, 500, 350, F.ShotAcid, 32);
					SetAttackBonus(ShipType.Class_Heavy, 2);
					AIClosesOnTargets = true;
					break;
				#endregion

				#region Experimental ships and minor factions
				case F.AntiStarshipArachnid:
					SetStats(ShipType.Experimental, 3000, 600, 3000, 40, 24, 1200, 800, F.ShotElectric, 32);
					SetAttackBonus(ShipType.Starship_All, 6);
					EngineDamageStrength = 2000;
					break;
				case F.SpeedBooster:
					SetStats(ShipType.Experimental, 3000, 0, 0, 40, 30, 800, 800, F.ShotBasic, 32);
					SpeedBoostCount = 40;
					break;
				case F.DecoyDrone:
					SetStats(ShipType.Experimental, 8000, 0, 0, 40, 24, 800, 600, F.ShotBasic, 64);
					AttractsAllIncomingShots = true;
					break;
				case F.Translocator:
					SetStats(ShipType.Experimental, 2000, 50, 3000, 100, 28, 800, 800, F.ShotTranslocationLightning, 32);
					break;
				case F.MicroParasite:
					SetStats(ShipType.Experimental, 300, 60, 800, 20, 40, 100, 50, F.ShotStar, 16);
					IsReclamator = true;
					ShipCapMultiplier = (FInt)3;
					break;
				case F.Wasp:
					SetStats(ShipType.Experimental, 400, 100, 800, 15, 44, 0, 0, F.ShotTiny, 16);
					IsImmuneToReclamation = true;
					break;
				case F.DysonGatling: case F.DysonGatlingAIAlly: case F.DysonGatlingPlayerAlly:
					SetStats(ShipType.Experimental, 1600, 150, 1500, 8, 30, 0, 0, F.ShotFastLazer, 128);
					// The two ally variants get their named stance. The plain DysonGatling gets
					// EnemyToAll.
					MinorFactionStance = Type == F.DysonGatlingAIAlly ? MinorFactionStance.AIAlly :
						Type == F.DysonGatlingPlayerAlly ? MinorFactionStance.PlayerAlly : MinorFactionStance.EnemyToAll;
					IsImmuneToReclamation = true;
					break;
				case F.MarauderBuzzBomb:
					SetStats(ShipType.Marauder, 800, 2000, 100, 20, 40, 0, 0, F.ShotFlameWave, 16);
					ExplosionsEqualsDeath = AutoTargetsClosest = true;
					ExplosionRange = 300;
					TargetSeekRange = 5000;
					break;
				case F.MarauderDaggerFrigate:
					SetStats(ShipType.Marauder, 3000, 400, 2000, 40, 30, 0, 0, F.ShotDouble, 32);
					break;
				case F.ResistanceFighterBomber:
					SetStats(ShipType.ResistanceFighter, 1600, 600, 500, 40, 28, 0, 0, F.ShotEnergyBomb, 16);
					break;
				case F.ResistanceFrigate:
					SetStats(ShipType.ResistanceFighter, 3000, 300, 3000, 40, 24, 0, 0, F.ShotMissile, 32);
					break;
				#endregion

				#region Starships: at most 3 of a type
				case F.ScoutStarship:
					// "ScoutStarship" has no numeral, so it stays Mark I. Its cap of 3 is set
					// directly rather than through SetPlaced, so UsesShipCap is left as it was.
					SetStats(ShipType.Scout_Starship, 20000, 400, 2000, 20, 30, 2000, 1500, F.ShotDouble, 128);
					SetAttackBonus(ShipType.Scout, 4);
					HasAdvancedWarpDetection = true;
					BaseShipCap = 3;
					break;
				case F.LightStarship: case F.Flagship: case F.ZinthStarship: case F.SpireStarship: case F.CoreStarship:
					// LightStarship keeps MarkOf's 1 and CoreStarship keeps 5. Flagship,
					// ZinthStarship and SpireStarship get 2, 3 and 4, which then scale health and
					// attack; Flagship, for example, gets 80000 health.
					ShipLevel = Type == F.Flagship ? 2 : Type == F.ZinthStarship ? 3 : Type == F.SpireStarship ? 4 : ShipLevel;
					// Levels 3 and 4 (Zinth and Spire) count as alien starships. Light, Flagship
					// and Core count as fleet starships.
					SetStats(ShipLevel == 3 || ShipLevel == 4 ? ShipType.Alien_Starship : ShipType.Fleet_Starship,
						40000, 1200, 2500, 40, 22, 4000, 3000, F.ShotMissile, 128);
					SetAttackBonus(ShipType.Class_Light, 2);
					// This reads the ShipType that SetStats has just set, so it must come after
					// that call. Only the alien starships regenerate internally.
					InternalRegenSecondsToTake = ShipType == ShipType.Alien_Starship ? 300 : 0;
					BaseShipCap = 3;
					break;
				case F.RaidStarship: case F.RaidStarshipII: case F.RaidStarshipIII:
					SetStats(ShipType.Raid_Starship, 30000, 1500, 2000, 40, 30, 4000, 3000, F.ShotDouble, 64);
					SetAttackBonus(ShipType.Command_Station, 2);
					AIHuntsHumanHomeCommandStations = true;
					BaseShipCap = 3;
					break;
				case F.LeechStarship: case F.LeechStarshipII: case F.LeechStarshipIII:
					SetStats(ShipType.Leech_Starship, 40000, 800, 2500, 40, 22, 4500, 3500, F.ShotNegativeEnergy, 64);
					IsReclamator = true;
					BaseShipCap = 3;
					break;
				case F.Dreadnought: case F.DreadnoughtII: case F.DreadnoughtIII:
					SetStats(ShipType.Dreadnought, 120000, 2500, 4000, 60, 14, 10000, 8000, F.ShotArmorPiercingMissle, 128);
					NumberSecondaryShots = 4;
					AIAlwaysChoosesStronglyDefendedTarget = true;
					BaseShipCap = 3;
					break;
				case F.BomberStarship: case F.BomberStarshipII: case F.BomberStarshipIII: case F.BomberStarshipIV:
					SetStats(ShipType.Bomber_Starship, 50000, 3000, 800, 60, 20, 5000, 4000, F.ShotEnergyBomb, 64);
					SetAttackBonus(ShipType.Command_Station, 3);
					SetAttackBonus(ShipType.Turret_All, 3);
					AITreatsCommandStationAsHighestPriority = true;
					AIAttacksForceFields = true;
					BaseShipCap = 3;
					break;
				case F.CloakerStarship: case F.CloakerStarshipII: case F.CloakerStarshipIII:
					SetStats(ShipType.Cloaker_Starship, 30000, 200, 2000, 40, 26, 5000, 4000, F.ShotBasicLazer, 128);
					HasCloaking = true;
					CloakingBoostRange = 3000;
					CloakingBoosterCount = 20 * ShipLevel;
					BaseShipCap = 3;
					break;
				case F.WarbirdStarship: case F.BeamStarship:
					// Both experimental starships are fixed at Mark 3 whatever their names say,
					// giving 180000 health and 4500 attack.
					ShipLevel = 3;
					SetStats(ShipType.ExperimentalStarship, 60000, 1500, 4000, 40, 20, 6000, 5000,
						Type == F.BeamStarship ? F.ShotBeamWeapon : F.ShotFastLazer, Type == F.BeamStarship ? 64 : 128);
					// Widths are 3 beams for BeamStarship and 1 for WarbirdStarship.
					BeamWeaponWidthInBeams = Type == F.BeamStarship ? 3 : 1;
					BaseShipCap = 3;
					break;
				case F.RiotControlStarshipI: case F.RiotControlStarshipII: case F.RiotControlStarshipIII:
					SetStats(ShipType.Fleet_Starship, 40000, 0, 0, 40, 22, 4000, 3000, F.ShotBasic, 128);
					// Two points plus two more per Mark: RiotControlStarshipI has 4, II has 6 and
					// III has 8.
					ShipAttachmentPoints = new ShipAttachmentPoint[2 + 2 * ShipLevel];
					for (int i = 0; i < ShipAttachmentPoints.Length; i++)
						ShipAttachmentPoints[i] = new ShipAttachmentPoint(i % 2 == 0 ? -64 : 64, 40 * (i / 2) - 80, RiotModules);
					BuyCategories = new BuyCategory[] { ShipLevel == 1 ? BuyCategory.RiotControlModulesI : ShipLevel == 2 ?
						BuyCategory.RiotControlModulesII : BuyCategory.RiotControlModulesIII };
					BaseShipCap = 3;
					break;
				case F.RiotControlMachineGunI: case F.RiotControlMachineGunII:
					SetStats(ShipType.ShipModule, 3000, 100, 1500, 8, 0, 300, 200, F.ShotTinyRapid, 16);
					break;
				case F.RiotControlLaserI: case F.RiotControlLaserII:
					SetStats(ShipType.ShipModule, 3000, 400, 3000, 40, 0, 300, 200, F.ShotBasicLazer, 16);
					break;
				case F.RiotControlShotgunI: case F.RiotControlShotgunII:
					SetStats(ShipType.ShipModule, 3000, 200, 1000, 30, 0, 300, 200, F.ShotShotgun, 16);
					NumberSecondaryShots = 4;
					break;
				case F.RiotControlTazerI:
					// The tazer's shot is an explosion type rather than a Shot value.
					SetStats(ShipType.ShipModule, 3000, 100, 1500, 60, 0, 300, 200, F.ExplosionTazerLightningBall, 16);
					AttackParalysisTime = 60;
					break;
				case F.RiotControlTractorI: case F.RiotControlTractorII:
					SetStats(ShipType.ShipModule, 3000, 0, 0, 40, 0, 300, 200, F.ShotBasic, 16);
					// Four beams per Mark: RiotControlTractorI gets 4 and RiotControlTractorII
					// gets 8.
					NumberTractorBeams = 4 * ShipLevel;
					TractorBeamRange = 3000;
					break;
				case F.RiotShieldI: case F.RiotShieldII: case F.AvengerShield:
					SetStats(ShipType.ShipModule, 100000, 0, 0, 40, 0, 500, 500, F.ShotBasic, 16);
					CreatesForceField = IsShipBasedForceField = true;
					// The radius comes from configuration rather than from the Mark.
					MaxForceFieldRadius = Configuration.ShipBasedForcefieldImageRadius;
					break;
				case F.HeavyBeamCannonModuleIII: case F.HeavyBeamCannonModuleIV:
					// The zero costs stay zero at any Mark, while health and attack scale.
					// HeavyBeamCannonModuleIII gets 30000 and 6000, and the IV module gets 40000
					// and 8000.
					SetStats(ShipType.ShipModule, 10000, 2000, 6000, 100, 0, 0, 0, F.ShotBeamWeapon, 32);
					BeamWeaponWidthInBeams = 3;
					break;
				#endregion

				#region Turrets: placed structures, each family capped
				case F.Turret: case F.TurretII: case F.TurretIII: case F.CoreTurret:
					SetStats(ShipType.Basic_Turret, 3000, 300, 3000, 20, 0, 300, 300, F.ShotBasic, 16);
					SetAttackBonus(ShipType.Class_Light, 2);
					// This builds itself in 20 seconds with a cap of 40. TurretII, TurretIII and
					// CoreTurret stack on the Turret buy entry because their ShipLevel is above 1.
					SetPlaced(20, 40);
					break;
				case F.SpiderTurret:
					SetStats(ShipType.Basic_Turret, 3000, 100, 4000, 40, 0, 400, 400, F.ShotElectric, 16);
					EngineDamageStrength = 600;
					PrioritizesEngineDamage = true;
					SetPlaced(20, 20);
					break;
				case F.MLRSTurret: case F.MLRSTurretII: case F.MLRSTurretIII:
					SetStats(ShipType.MLRS_Turret, 2000, 150, 6000, 60, 0, 400, 400, F.ShotMLRSMissile, 16);
					SetAttackBonus(ShipType.Class_Swarmer, 3);
					NumberSecondaryShots = 4;
					SetPlaced(30, 20);
					break;
				case F.MissileTurret: case F.MissileTurretII: case F.MissileTurretIII:
					SetStats(ShipType.Missile_Turret, 2400, 500, 7000, 60, 0, 500, 400, F.ShotMissile, 32);
					SetAttackBonus(ShipType.Class_Medium, 2);
					SetPlaced(30, 20);
					break;
				case F.LazerTurret: case F.LazerTurretII: case F.LazerTurretIII:
					SetStats(ShipType.Laser_Turret, 3000, 600, 4000, 40, 0, 500, 500, F.ShotBasicLazer, 16);
					SetAttackBonus(ShipType.Class_Heavy, 2);
					SetPlaced(30, 20);
					break;
				case F.LightningTurret: case F.LightningTurretII: case F.LightningTurretIII:
					SetStats(ShipType.Lightning_Turret, 3000, 300, 2500, 40, 0, 600, 600, F.ShotLightning, 32);
					SetAttackBonus(ShipType.Class_Swarmer, 4);
					NumberSecondaryShots = 3;
					SetPlaced(40, 10);
					break;
				case F.HeavyBeamTurret: case F.HeavyBeamTurretII: case F.HeavyBeamTurretIII: case F.HeavyBeamTurretIV:
					SetStats(ShipType.HeavyBeamTurret, 12000, 4000, 6000, 100, 0, 2000, 2000, F.ShotBeamWeapon, 32);
					SetAttackBonus(ShipType.Starship_All, 3);
					BeamWeaponWidthInBeams = 3;
					// The heaviest turret has the smallest cap: at most 5, each taking 60 seconds
					// to build itself.
					SetPlaced(60, 5);
					break;
				case F.SniperTurret:
					SetStats(ShipType.Sniper_Turret, 2000, 600, 20000, 100, 0, 500, 500, F.ShotSniperLazer, 16);
					SetAttackBonus(ShipType.Class_Artillery, 2);
					SetPlaced(30, 10);
					break;
				case F.CounterMissileTurret: case F.CounterSniperTurret: case F.CounterNegativeEnergyTurret:
					// Counter turrets share their stats, and only the missile variant gets the
					// larger radius. Exactly one of the three flags below is true, matching the
					// type.
					SetStats(ShipType.Counter_Turret, 3000, 0, 0, 40, 0, 400, 400, F.ShotFlare, Type == F.CounterMissileTurret ? 32 : 16);
					FiresCounterMissiles = Type == F.CounterMissileTurret;
					FiresCounterSniperFlares = Type == F.CounterSniperTurret;
					FiresCounterDarkMatterFlares = Type == F.CounterNegativeEnergyTurret;
					SetPlaced(20, 10);
					break;
				case F.TachyonBeamEmitter: case F.StealthTachyonBeamEmitter:
					SetStats(ShipType.Counter_Turret, 2000, 0, 0, 40, 0, 400, 400, F.ShotBasic, 32);
					TachyonBeamRange = 4000;
					HasCloaking = Type == F.StealthTachyonBeamEmitter;
					SetPlaced(20, 10);
					break;
				case F.TractorBeamTurret: case F.TractorBeamTurretII: case F.TractorBeamTurretIII:
					SetStats(ShipType.Tractor_Beam, 4000, 0, 0, 40, 0, 400, 400, F.ShotBasic, 16);
					NumberTractorBeams = 4 * ShipLevel;
					TractorBeamRange = 3000;
					SetPlaced(30, 20);
					break;
				case F.GravitationalTurret: case F.GravitationalTurretII: case F.GravitationalTurretIII:
					SetStats(ShipType.Grav_Turret, 4000, 0, 0, 40, 0, 600, 600, F.ShotBasic, 32);
					GravitationalBeamRange = 6000;
					// Higher Marks lower the speed limit: level 1 gives 10, level 2 gives 8 and
					// level 3 gives 6.
					GravitationalBeamMaxSpeed = 12 - 2 * ShipLevel;
					SetPlaced(40, 10);
					break;
				#endregion

				#region Remains: what a dead structure leaves, rebuilt into it
				case F.TurretRemains: case F.TurretIIRemains: case F.TurretIIIRemains: case F.CoreTurretRemains: case F.SniperTurretRemains:
				case F.SpiderTurretRemains: case F.MLRSTurretRemains: case F.MLRSTurretIIRemains: case F.MLRSTurretIIIRemains:
				case F.MissileTurretRemains: case F.MissileTurretIIRemains: case F.MissileTurretIIIRemains: case F.LazerTurretRemains:
				case F.LazerTurretIIRemains: case F.LazerTurretIIIRemains: case F.LightningTurretRemains: case F.LightningTurretIIRemains:
				case F.LightningTurretIIIRemains: case F.CounterSniperTurretRemains: case F.CounterNegativeEnergyTurretRemains:
				case F.CounterMissileTurretRemains: case F.TractorBeamTurretRemains: case F.TractorBeamTurretIIRemains:
				case F.TractorBeamTurretIIIRemains: case F.GravitationalTurretRemains: case F.GravitationalTurretIIRemains:
				case F.GravitationalTurretIIIRemains: case F.TachyonBeamEmitterRemains: case F.StealthTachyonBeamEmitterRemains:
				case F.SensorRemains: case F.HeavyBeamTurretRemains: case F.HeavyBeamTurretIIRemains: case F.HeavyBeamTurretIIIRemains:
				case F.HeavyBeamTurretIVRemains: case F.MineRemains: case F.EMPMineRemains: case F.AreaMineRemains:
					// ShipLevel 0 makes SetStats leave values unscaled, so every kind of remains
					// gets 1000 health whatever Mark it came from.
					ShipLevel = 0;
					SetStats(ShipType.Remains, 1000, 0, 0, 40, 0, 0, 0, F.ShotBasic, 32);
					RebuildsInto = (F)Enum.Parse(typeof(F), name.Substring(0, name.Length - "Remains".Length));
					IsAtBottom = ShowMinimumHoverInfo = SkipsDamageSmoke = VeryLowPriorityTarget = IsImmuneToReclamation = true;
					// This does not go through SetPlaced, so the cap flag is cleared here instead.
					CanBeRepaired = UsesShipCap = false;
					PlayerAutoTargetLevel = PlayerAutoTargetLevel.None;
					break;
				#endregion

				#region Economy: energy, harvesters, science, command stations and posts
				case F.EnergyReactor: case F.EnergyReactorII: case F.EnergyReactorIII: case F.ZenithPowerGenerator:
					SetStats(ShipType.Resource, 40000, 0, 0, 40, 0, 2000, 1000, F.ShotBasic, 64);
					// This must follow SetStats, which would otherwise charge a fifth of the
					// scaled cost as energy.
					EnergyUse = 0;
					// Output grows with the Mark: EnergyReactorIII gives 20000 × 3 = 60000.
					// ZenithPowerGenerator has a fixed output and MarkOf gives it 1.
					EnergyProduction = Type == F.ZenithPowerGenerator ? 200000 : 20000 * ShipLevel;
					SetPlaced(60, 0);
					IsCapturedOnPlanetOwnershipChange = Type == F.ZenithPowerGenerator;
					break;
				case F.MetalHarvester: case F.CrystalHarvester: case F.MetalManufactory: case F.CrystalManufactory:
					// Level 0 keeps all four types at the unscaled cost of 800 metal and 400
					// crystal.
					ShipLevel = 0;
					SetStats(ShipType.Resource, 20000, 0, 0, 40, 0, 800, 400, F.ShotBasic, Type == F.CrystalHarvester ? 16 : 32);
					BaseMetalProduction = Type == F.MetalHarvester ? 24 : Type == F.MetalManufactory ? 40 : Type == F.CrystalManufactory ? -60 : 0;
					BaseCrystalProduction = Type == F.CrystalHarvester ? 24 : Type == F.CrystalManufactory ? 40 : Type == F.MetalManufactory ? -60 : 0;
					SetPlaced(30, 0);
					break;
				case F.ScienceLab: case F.ScienceLabII:
					SetStats(ShipType.Resource, 20000, 0, 0, 40, 0, 2000, 2000, F.ShotBasic, Type == F.ScienceLab ? 32 : 64);
					// Knowledge scales with the Mark: ScienceLab gives 6 and ScienceLabII gives
					// 12.
					BaseKnowledgeProduction = 6 * ShipLevel;
					SetPlaced(60, 0);
					break;
				case F.OrbitalCommandStation: case F.OrbitalCommandStationII: case F.OrbitalCommandStationIII: case F.OrbitalCommandStationWarpJammer:
				case F.OrbitalCommandStationHome: case F.OrbitalCommandStationHomeCore: case F.OrbitalCommandStationHomeCoreII:
				case F.OrbitalCommandStationHomeCoreIII:
					// Home stations are recognised by name. The Mark still comes from the name, so
					// OrbitalCommandStationHomeCoreII is Mark 2 with 160000 health, while
					// OrbitalCommandStationHomeCore, ending in "e", is Mark 1.
					bool home = name.Contains("Home");
					// Only home stations whose name contains Core get radius 128; every other
					// station gets 256.
					SetStats(ShipType.Command_Station, home ? 80000 : 40000, 400, 4000, 40, 0, 6000, 6000, F.ShotMissile,
						home && name.Contains("Core") ? 128 : 256);
					// Command stations use no energy, since SetStats' computed use is replaced
					// with 0 here.
					EnergyUse = 0;
					EnergyProduction = home ? 20000 : 5000;
					BaseMetalProduction = BaseCrystalProduction = home ? 40 : 8;
					BaseKnowledgeProduction = home ? 4 : 0;
					HasWarpDetection = true;
					IsWarpJammer = Type == F.OrbitalCommandStationWarpJammer;
					AIIsIrreplaceable = home;
					if (home)
						AvailableTechTypes = new TechType[] { TechType.CategoryIIthruIII, TechType.CategoryStarship, TechType.CategoryTurret,
							TechType.CategoryDefense, TechType.CategoryEconomy };
					PositiveAIProgressionOnDeathAIOnly = home ? 0 : 20;
					// Home stations also sell network-wide control nodes. Other stations offer
					// only the single-planet ones.
					BuyCategories = home ? new BuyCategory[] { BuyCategory.Economy, BuyCategory.Defense, BuyCategory.Turret, BuyCategory.Constructors,
						BuyCategory.ControlNodes, BuyCategory.SinglePlanetControlNodes } : new BuyCategory[] { BuyCategory.Economy,
						BuyCategory.Defense, BuyCategory.Turret, BuyCategory.Constructors, BuyCategory.SinglePlanetControlNodes };
					SetPlaced(120, 0);
					break;
				case F.CoreCommandStation:
					// The Core prefix makes this Mark 5, so it gets 2,000,000 health and 10000
					// attack. Its costs are 0 at any Mark.
					SetStats(ShipType.Command_Station, 400000, 2000, 8000, 40, 0, 0, 0, F.ShotArmorPiercingMissle, 512);
					EnergyUse = 0;
					InternalRegenSecondsToTake = 300;
					UsesShipCap = false;
					break;
				case F.CommandPost: case F.StealthCommandPost: case F.WormholeCommandPost: case F.CoreCommandPost: case F.CoreCommandPostStealth:
				case F.SpecialForcesCommandPost:
					// Only the two Core posts keep Mark 5. Every other post, including
					// SpecialForcesCommandPost, drops to 0 and stays unscaled.
					if (ShipLevel < 5)
						ShipLevel = 0;
					SetStats(ShipType.Command_Post, 60000, 0, 0, 40, 0, 0, 0, F.ShotBasic,
						Type == F.CommandPost || Type == F.StealthCommandPost || Type == F.WormholeCommandPost ? 64 : 128);
					// The first test covers CoreCommandPostStealth, and the second covers
					// StealthCommandPost, whose name does not end in "Stealth".
					HasCloaking = name.EndsWith("Stealth") || Type == F.StealthCommandPost;
					AICoordinatorType = Type == F.WormholeCommandPost ? AICoordinatorType.PreferLongRangeUnits : AICoordinatorType.PreferHeavyAssaultUnits;
					// Points follow ShipLevel: 100 × (0 + 1) = 100 for normal posts and 100 × (5 +
					// 1) = 600 for the Core posts.
					AICoordinatorPoints = 100 * (ShipLevel + 1);
					UsesShipCap = false;
					break;
				case F.RallyPost:
					ShipLevel = 0;
					SetStats(ShipType.RallyPost, 10000, 0, 0, 40, 0, 200, 200, F.ShotBasic, 64);
					AILowPriorityTarget = true;
					SetPlaced(10, 0);
					break;
				case F.Sensor: case F.Decloaker:
					ShipLevel = 0;
					SetStats(ShipType.Sensor, 10000, 0, 0, 40, 0, 500, 500, F.ShotBasic, Type == F.Sensor ? 16 : 32);
					HasAdvancedWarpDetection = Type == F.Sensor;
					TachyonBeamRange = Type == F.Decloaker ? 6000 : 0;
					AILowPriorityTarget = true;
					SetPlaced(10, 0);
					break;
				case F.TachyonDrone:
					ShipLevel = 0;
					SetStats(ShipType.Sensor, 3000, 0, 0, 40, 30, 400, 400, F.ShotBasic, 16);
					TachyonBeamRange = 2000;
					break;
				case F.Mine: case F.EMPMine: case F.AreaMine: case F.PermaMine:
					ShipLevel = 0;
					SetStats(ShipType.Mine, Type == F.PermaMine ? 4000 : 2000, 0, 0, 40, 0, 100, 100, F.ShotBasic, Type == F.PermaMine ? 16 : 32);
					// Only the EMP mine paralyses. Other mines get 0.
					AttackParalysisTime = Type == F.EMPMine ? 100 : 0;
					HasCloaking = true;
					// Cap of 100 with a 5-second self-build. ShipLevel 0 means each mine type
					// keeps its own buy entry.
					SetPlaced(5, 100);
					if (Type == F.EMPMine || Type == F.AreaMine)
						AssociatedExpansion = 1;
					break;
				#endregion

				#region Factories
				case F.SpaceDock: case F.MercenarySpaceDock: case F.StarshipConstructor: case F.MissileSilo:
					ShipLevel = 0;
					SetStats(ShipType.Constructor, 100000, 0, 0, 40, 0, 4000, 2000, F.ShotBasic,
						Type == F.SpaceDock ? 256 : Type == F.StarshipConstructor ? 64 : 128);
					// The nested conditionals end with StarshipConstructor, which sells both
					// starship categories.
					BuyCategories = Type == F.SpaceDock ? new BuyCategory[] { BuyCategory.I, BuyCategory.II, BuyCategory.III, BuyCategory.IV } :
						Type == F.MercenarySpaceDock ? new BuyCategory[] { BuyCategory.Mercenary } :
						Type == F.MissileSilo ? new BuyCategory[] { BuyCategory.Missile } :
						new BuyCategory[] { BuyCategory.Starship, BuyCategory.RiotStarship };
					SetPlaced(60, 0);
					break;
				case F.MobileBuilder:
					ShipLevel = 0;
					SetStats(ShipType.Constructor, 30000, 0, 0, 40, 16, 4000, 4000, F.ShotBasic, 32);
					BuyCategories = new BuyCategory[] { BuyCategory.Economy, BuyCategory.Defense, BuyCategory.Turret, BuyCategory.Constructors };
					UsesShipCap = false;
					break;
				case F.AdvancedFactory: case F.AdvancedFactoryCore:
					ShipLevel = 0;
					SetStats(ShipType.Advanced_Factory, 200000, 0, 0, 40, 0, 0, 0, F.ShotBasic, Type == F.AdvancedFactory ? 256 : 128);
					BuyCategories = Type == F.AdvancedFactory ? new BuyCategory[] { BuyCategory.Experimental, BuyCategory.ExperimentalStarship } :
						new BuyCategory[] { BuyCategory.Core };
					IsCapturedOnPlanetOwnershipChange = true;
					PlayerAutoTargetLevel = PlayerAutoTargetLevel.None;
					UsesShipCap = false;
					break;
				case F.CoreArmorShipFabricator: case F.CoreAstroPlaneFabricator: case F.CoreBattleCruiserFabricator: case F.CoreBomberFabricator:
				case F.CoreDemonHandFabricator: case F.CoreDroneFabricator: case F.CoreLeechFabricator: case F.CorePredatorFabricator:
				case F.CoreRaiderFabricator: case F.CoreZenithBombardmentFabricator: case F.CoreGrenadeLauncherFabricator:
				case F.CoreZenithElectricBomberFabricator: case F.CoreSentinelFrigateFabricator: case F.CoreZenithMirrorFabricator:
				case F.CoreZenithParalyzerFabricator: case F.CoreZenithBeamFrigateFabricator: case F.CoreZenithChameleonFabricator:
				case F.CoreZenithPolarizerFabricator: case F.CoreImpulseReactionEmitterFabricator: case F.CoreAcidSprayerFabricator:
				case F.BeamStarshipFabricator: case F.WarbirdStarshipFabricator: case F.BomberStarshipFabricator: case F.SpeedBoosterFabricator:
				case F.DecoyDroneFabricator: case F.TranslocatorFabricator: case F.MicroParasiteFabricator: case F.AntiStarshipArachnidFabricator:
				case F.ExperimentalEngineerFabricator:
					ShipLevel = 0;
					SetStats(ShipType.Advanced_Factory, 100000, 0, 0, 40, 0, 0, 0, F.ShotBasic, 64);
					// The product is found by stripping "Fabricator": "CoreBomberFabricator"
					// limits building to CoreBomber. Enum.Parse throws if the remaining name is
					// not a value.
					BuildLimitedToType = (F)Enum.Parse(typeof(F), name.Substring(0, name.Length - "Fabricator".Length));
					// The Core prefix is tested first, then Starship.
					// ExperimentalEngineerFabricator, matching neither test, sells from
					// Experimental.
					BuyCategories = new BuyCategory[] { name.StartsWith("Core") ? BuyCategory.Core : name.Contains("Starship") ?
						BuyCategory.ExperimentalStarship : BuyCategory.Experimental };
					IsCapturedOnPlanetOwnershipChange = true;
					PlayerAutoTargetLevel = PlayerAutoTargetLevel.None;
					UsesShipCap = false;
					break;
				#endregion

				#region Engineers, repair and transport
				case F.EngineerDrone: case F.EngineerDroneII: case F.EngineerDroneIII: case F.ExperimentalEngineer:
					SetStats(ShipType.Engineer, 2000, 0, 0, 40, 30, 200, 100, F.ShotBasic, 16);
					EngineeringRange = 2000;
					// ExperimentalEngineer has no numeral (MarkOf gives 1), so it gets a fixed 5.
					// The drones get their Mark, so EngineerDroneIII gets 3.
					AssistanceBoostRate = (FInt)(Type == F.ExperimentalEngineer ? 5 : ShipLevel);
					break;
				case F.MineLayer: case F.RemainsRebuilderNonCloaked: case F.CleanupDrone: case F.CleanupDroneNonCloaked:
					SetStats(ShipType.Engineer, 2000, 0, 0, 40, 30, 300, 300, F.ShotBasic, 16);
					RebuildsShips = Type == F.MineLayer || Type == F.RemainsRebuilderNonCloaked;
					// This reads RebuildsShips, so it must follow the line above. The two cleanup
					// drones clean up remains and the other two rebuild.
					CleansUpRemains = !RebuildsShips;
					// Only the two NonCloaked variants lack cloaking.
					HasCloaking = !name.EndsWith("NonCloaked");
					break;
				case F.MobileRepairStation:
					ShipLevel = 0;
					SetStats(ShipType.Engineer, 20000, 0, 0, 40, 16, 3000, 3000, F.ShotBasic, 64);
					RepairsAllNearby = true;
					SimultaneousRepairCap = 20;
					TargetSeekRange = 8000;
					BuyCategories = new BuyCategory[] { BuyCategory.Repair };
					break;
				case F.SpaceTug33: case F.SpaceTug66: case F.SpaceTug100: case F.SpaceTugStar33: case F.SpaceTugStar66: case F.SpaceTugStar100:
				case F.SpaceTugEngine33: case F.SpaceTugEngine66: case F.SpaceTugEngine100:
					SetStats(ShipType.Engineer, 3000, 0, 0, 40, 30, 300, 300, F.ShotBasic, 32);
					// The number at the end of the name picks the repair threshold: 100 gives
					// Mat.One, and 66 and 33 give FromParts(0, 660) and FromParts(0, 330). These
					// names end in digits, so MarkOf leaves every tug at Mark I.
					MobileRepairTugBelowPercent = name.EndsWith("100") ? Mat.One : FInt.FromParts(0, name.EndsWith("66") ? 660 : 330);
					MobileRepairTugStarships = name.Contains("Star");
					MobileRepairTugEngines = name.Contains("Engine");
					TargetSeekRange = 20000;
					break;
				case F.ColonyShip:
					ShipLevel = 0;
					SetStats(ShipType.Colony_Ship, 10000, 0, 0, 40, 20, 6000, 3000, F.ShotBasic, 128);
					BuyCategories = new BuyCategory[] { BuyCategory.Command };
					IsConsumedAfterBuy = true;
					break;
				case F.TransportShip:
					ShipLevel = 0;
					SetStats(ShipType.Transport, 20000, 0, 0, 40, 24, 2000, 2000, F.ShotBasic, 256);
					TransportCapacity = 50;
					TransportUnloadsPerGameSecond = 10;
					break;
				#endregion

				#region Missiles: they explode on their target
				case F.LightningMissile: case F.ArmoredMissile: case F.NuclearMissile: case F.EMP: case F.TachyonMissile:
					ShipLevel = 0;
					// Missiles are unscaled (level 0). EMP and TachyonMissile deal only 1 damage,
					// since their effect comes from the on-death flags below, and the other three
					// deal 20000.
					SetStats(ShipType.Launched_Missile, Type == F.ArmoredMissile ? 4000 : 1000, Type == F.EMP || Type == F.TachyonMissile ? 1 : 20000,
						100, 40, 40, 3000, 3000, Type == F.LightningMissile ? F.ExplosionLightningBall : F.ShotBasic, 64);
					ExplosionsEqualsDeath = true;
					// Only the nuclear and lightning missiles get a blast radius. The others use
					// 0.
					ExplosionRange = Type == F.NuclearMissile ? 6000 : Type == F.LightningMissile ? 1500 : 0;
					NuclearExplosionOnDeath = Type == F.NuclearMissile;
					EMPOnDeath = Type == F.EMP;
					TachyonOnDeath = Type == F.TachyonMissile ? 6000 : 0;
					UsesShipCap = false;
					break;
				#endregion

				#region Heavy defenses and force fields
				case F.FlyingFortress: case F.IonCannonII: case F.IonCannonIII: case F.OrbitalMassDriver: case F.CoreWarheadInterceptor:
				case F.CounterSpy: case F.SuperFortress: case F.Avenger: case F.PlanetaryCloaker: case F.AttritionEmitter: case F.AITroopAccelerator:
					bool ion = Type == F.IonCannonII || Type == F.IonCannonIII;
					// The ion cannons keep their name's Mark (2 or 3) and CoreWarheadInterceptor
					// keeps 5. All others drop to 0, so an IonCannonIII gets 600000 health and
					// costs of 24000 each.
					if (!ion)
						ShipLevel = Type == F.CoreWarheadInterceptor ? 5 : 0;
					// Attack is passed as 0, so any damage comes from the inner switch, which
					// assigns AttackPower directly and is not scaled by the Mark. Only
					// FlyingFortress moves, at speed 10.
					SetStats(ion ? ShipType.Ion_Cannon : ShipType.Heavy_Defense, 200000, 0, 5000, 100, Type == F.FlyingFortress ? 10 : 0, 8000, 8000,
						F.ShotArmorPiercingMissleFast, 64);
					switch (Type)
					{
						case F.FlyingFortress: case F.SuperFortress: case F.Avenger:
							// SuperFortress gets 4000 attack and 8 secondary shots. FlyingFortress
							// and Avenger get 1500 and 2. The radius is 256 for FlyingFortress and
							// 512 for the other two.
							AttackPower = Type == F.SuperFortress ? 4000 : 1500;
							NumberSecondaryShots = Type == F.SuperFortress ? 8 : 2;
							LoneUnitRadius = Type == F.FlyingFortress ? 256 : 512;
							break;
						case F.IonCannonII: case F.IonCannonIII:
							AttackPower = 1000000;
							// The ion cannon's range and damage both override what SetStats set.
							AttackRange = 100000000;
							ShotType = F.ShotIon;
							InstaKillsLowerShips = true;
							LoneUnitRadius = 128;
							break;
						case F.OrbitalMassDriver:
							AttackPower = 50000;
							AttackRange = 100000000;
							ShotType = F.ShotMassDriver;
							LoneUnitRadius = 128;
							break;
						case F.CoreWarheadInterceptor:
							// The interceptor and CounterSpy deal 1 damage each; their effect is
							// carried by the insta-kill flags.
							AttackPower = 1;
							AttackRange = 20000;
							InstaKillsWarheads = true;
							break;
						case F.CounterSpy:
							AttackPower = 1;
							InstaKillsCloakedShips = true;
							break;
						case F.PlanetaryCloaker:
							CloakingBoostRange = 100000;
							CloakingBoosterCount = 1000;
							HasSuperCloakingBooster = true;
							break;
						case F.AttritionEmitter:
							AlwaysGetsProcessed = true;
							break;
						case F.AITroopAccelerator:
							AIReinforceBonus = 2;
							break;
					}
					if (Type == F.Avenger)
					{
						// Two mounts for heavy beam cannons at x = -200 and x = 200, each taking
						// either Mark, and one shield mount at the centre.
						ShipAttachmentPoints = new ShipAttachmentPoint[] {
							new ShipAttachmentPoint(-200, 0, new F[] { F.HeavyBeamCannonModuleIII, F.HeavyBeamCannonModuleIV }),
							new ShipAttachmentPoint(200, 0, new F[] { F.HeavyBeamCannonModuleIII, F.HeavyBeamCannonModuleIV }),
							new ShipAttachmentPoint(0, 0, new F[] { F.AvengerShield }) };
						// Template 0 fills both cannon mounts with Mark III cannons and template 1
						// with Mark IV, each with the shield.
						ModularShipTemplates = new ModularShipTemplate[] {
							new ModularShipTemplate(Type, 0, new F[] { F.HeavyBeamCannonModuleIII, F.HeavyBeamCannonModuleIII, F.AvengerShield }),
							new ModularShipTemplate(Type, 1, new F[] { F.HeavyBeamCannonModuleIV, F.HeavyBeamCannonModuleIV, F.AvengerShield }) };
						// Maps difficulty keys to lists of numbers matching the templates' second
						// argument: key Mat.Zero maps to {0} and key 7 maps to {1}.
						DifficultyLevelToDefaultConfigurationListMappings = new Dictionary<FInt, int[]>();
						DifficultyLevelToDefaultConfigurationListMappings[Mat.Zero] = new int[] { 0 };
						DifficultyLevelToDefaultConfigurationListMappings[(FInt)7] = new int[] { 1 };
					}
					IsImmuneToReclamation = true;
					UsesShipCap = false;
					break;
				case F.ForceFieldGenerator: case F.LightForceFieldGenerator: case F.MobileForceFieldGenerator: case F.AIForceField:
				case F.AIForceFieldII: case F.AIForceFieldIII: case F.CoreAIForceField:
					// Player force fields drop to level 0. AI fields keep their name's Mark:
					// AIForceField 1, AIForceFieldII 2, AIForceFieldIII 3, and CoreAIForceField 5
					// through the Core prefix.
					if (!name.StartsWith("AI") && ShipLevel < 5)
						ShipLevel = 0;
					SetStats(ShipType.Force_Field, Type == F.LightForceFieldGenerator ? 200000 : 400000, 0, 0, 40,
						Type == F.MobileForceFieldGenerator ? 14 : 0, 4000, 4000, F.ShotBasic,
						Type == F.AIForceFieldII || Type == F.LightForceFieldGenerator ? 16 : 32);
					CreatesForceField = true;
					// Radius for the scaled fields: 2000 plus 500 per Mark above I.
					// AIForceFieldIII gets 3000, CoreAIForceField 4000, and both
					// ForceFieldGenerator (level 0) and AIForceField (level 1) get 2000.
					MaxForceFieldRadius = Type == F.LightForceFieldGenerator ? 1200 : Type == F.MobileForceFieldGenerator ? 1600 :
						2000 + 500 * (ShipLevel > 1 ? ShipLevel - 1 : 0);
					IsWeakForceField = Type == F.LightForceFieldGenerator;
					IsVeryStrongForceField = Type == F.AIForceFieldIII || Type == F.CoreAIForceField;
					// Only the two player-placed generators go through SetPlaced, with caps of 8
					// for light and 4 for normal. The mobile and AI fields get a cap of 4
					// directly, with UsesShipCap left as it was.
					if (Type == F.ForceFieldGenerator || Type == F.LightForceFieldGenerator)
						SetPlaced(120, Type == F.LightForceFieldGenerator ? 8 : 4);
					else
						BaseShipCap = 4;
					break;
				case F.HarvesterExoShield:
					ShipLevel = 0;
					SetStats(ShipType.Force_Field, 100000, 0, 0, 40, 0, 1500, 1500, F.ShotBasic, 16);
					// Marks both harvester types in ExoShieldTypes.
					ExoShieldTypes[F.MetalHarvester] = true;
					ExoShieldTypes[F.CrystalHarvester] = true;
					SetPlaced(60, 0);
					break;
				#endregion

				#region Astro trains and warp gates
				case F.AstroTrainStation:
					SetStats(ShipType.Astro_Train, 200000, 0, 0, 40, 0, 0, 0, F.ShotBasic, 64);
					IsImmuneToReclamation = true;
					break;
				case F.AstroTrain: case F.AstroTrainII: case F.AstroTrainIII: case F.TurretTrain: case F.TurretTrainII: case F.TurretTrainIII:
				case F.BoosterTrain: case F.BoosterTrainII: case F.BoosterTrainIII: case F.RegeneratorTrain: case F.RegeneratorTrainII:
				case F.RegeneratorTrainIII:
					// Trains keep their name's Mark, so AstroTrainIII gets 180000 health. Only
					// turret trains attack, with 500 per Mark.
					SetStats(ShipType.Astro_Train, 60000, name.StartsWith("Turret") ? 500 : 0, 4000, 20, 16, 0, 0, F.ShotTinyRapid, 64);
					NumberSecondaryShots = name.StartsWith("Turret") ? 4 : 0;
					// The chained assignment gives Booster trains 4000 range for both boosts;
					// every other train gets 0.
					ShieldBoostRange = MunitionsBoostRange = name.StartsWith("Booster") ? 4000 : 0;
					// The munitions boost grows with the Mark. Non-booster trains get Mat.Zero.
					MunitionsBoostAmount = name.StartsWith("Booster") ? FInt.FromParts(0, 500) * ShipLevel : Mat.Zero;
					RepairsAllNearby = name.StartsWith("Regenerator");
					// This reads the flag set on the previous line, so only Regenerator trains get
					// a repair cap of 30.
					SimultaneousRepairCap = RepairsAllNearby ? 30 : 0;
					// Turret trains join the expansion here. The other trains get 0, and since
					// neither the Astro_Train ShipType nor their names match the checks after the
					// switch, they keep it.
					AssociatedExpansion = name.StartsWith("Turret") ? 1 : 0;
					IsImmuneToReclamation = true;
					break;
				case F.WarpGate:
					ShipLevel = 0;
					SetStats(ShipType.Gate, 100000, 0, 0, 40, 0, 0, 0, F.ShotBasic, 128);
					IsWarpGateWave = IsWarpGateReinforce = true;
					// Destroying the gate raises AI progress by 5.
					PositiveAIProgressionOnDeath = 5;
					IsImmuneToReclamation = true;
					break;
				#endregion

				#region Planetary structures and missions
				case F.DataCenter:
					ShipLevel = 0;
					SetStats(ShipType.Data_Center, 100000, 0, 0, 40, 0, 0, 0, F.ShotBasic, 256);
					// Destroying this lowers AI progress by 10.
					KillNegativeAIProgression = 10;
					break;
				case F.AdvancedResearchStation:
					ShipLevel = 0;
					SetStats(ShipType.Advanced_Research, 100000, 0, 0, 40, 0, 0, 0, F.ShotBasic, 64);
					UnlocksShipTypeOnCapture = IsCapturedOnPlanetOwnershipChange = true;
					PlayerAutoTargetLevel = PlayerAutoTargetLevel.None;
					break;
				case F.CaptiveHumanSettlement: case F.RebellingHumanColony:
					ShipLevel = 0;
					SetStats(ShipType.Resource, 100000, 0, 0, 40, 0, 0, 0, F.ShotBasic, Type == F.CaptiveHumanSettlement ? 64 : 256);
					IsCapturedOnPlanetOwnershipChange = Type == F.CaptiveHumanSettlement;
					PlayerAutoTargetLevel = Type == F.CaptiveHumanSettlement ? PlayerAutoTargetLevel.None : PlayerAutoTargetLevel.Normal;
					// A captive settlement gets no buy categories at all; only the rebelling
					// colony sells resistance fighters.
					BuyCategories = Type == F.RebellingHumanColony ? new BuyCategory[] { BuyCategory.ResistanceFighters } : null;
					break;
				case F.WormholeAI:
					ShipLevel = 0;
					SetStats(ShipType.Resource, 100000, 0, 0, 40, 0, 0, 0, F.ShotBasic, 128);
					IsInvincible = true;
					break;
				case F.OmegaDrive:
					ShipLevel = 0;
					SetStats(ShipType.Doomsday, 1000000, 0, 0, 40, 0, 0, 0, F.ShotBasic, 64);
					IsImmuneToReclamation = true;
					break;
				case F.ControlNodeAllowTeamControlOfShips: case F.ControlNodeAutoBuildEngineerI: case F.ControlNodeAutoBuildEngineerII:
				case F.ControlNodeAutoBuildEngineerIII: case F.ControlNodeAutoFRDMilitary: case F.ControlNodeAutoFRDEngineers:
				case F.ControlNodeFRDLimitedTo80000: case F.ControlNodeAutoBuildRebuilders: case F.ControlNodeEngineersDoNotAutoAssistAllies:
				case F.ControlNodeEngineersDoNotAutoAssistQueues: case F.ControlNodeMakeFormationOffsetsSticky:
				case F.ControlNodeNoEvadeBehaviorOnFriendlyPlanets: case F.ControlNodeMRSRepairedShipsStayAtMRS:
				case F.ControlNodeEngineersPreferNonMilitary: case F.ControlNodeDisableAutoManufactoryManagement: case F.ControlNodeSniperFocusFire:
				case F.ControlNodeNonSniperFocusFire: case F.ControlNode_SinglePlanet_AutoBuildEngineerI:
				case F.ControlNode_SinglePlanet_AutoBuildEngineerII: case F.ControlNode_SinglePlanet_AutoBuildEngineerIII:
				case F.ControlNode_SinglePlanet_AutoBuildRebuilders: case F.ControlNodeNoRallyingToAlliedRallyPost:
				case F.ControlNodeReclaimedShipsRallyToRallyPost:
					ShipLevel = 0;
					SetStats(ShipType.Engineer, 5000, 0, 0, 40, 0, 100, 100, F.ShotBasic, 32);
					AILowPriorityTarget = true;
					// Network-wide nodes are capped at 1, while SinglePlanet nodes pass 0, which
					// turns cap use off.
					SetPlaced(5, name.Contains("SinglePlanet") ? 0 : 1);
					// Keeps every control node on its own buy entry.
					IsStackedOnPriorBuyEntry = false;
					break;
				#endregion

				#region Golems and the Zenith expansion's planetary structures
				case F.ArmoredGolem: case F.ArtilleryGolem: case F.BlackWidowGolem: case F.RegeneratorGolem: case F.CursedGolem: case F.HiveGolem:
				case F.BotnetGolem: case F.DevourerGolem: case F.MiningGolem: case F.DysonSphereGolem:
					ShipLevel = 0;
					// Golems are unscaled. DevourerGolem gets 10,000,000 health and the others
					// 3,000,000. DysonSphereGolem has speed 0 and radius 512.
					SetStats(ShipType.Golem, Type == F.DevourerGolem ? 10000000 : 3000000, 3000, 5000, 40, Type == F.DysonSphereGolem ? 0 : 8, 0, 0,
						F.ShotArmorPiercingMissleFast, Type == F.DysonSphereGolem ? 512 : 256);
					// Every golem listed above has a case here, which adjusts the shared values
					// that SetStats set.
					switch (Type)
					{
						case F.ArmoredGolem:
							ShieldRating = 1000;
							break;
						case F.ArtilleryGolem:
							AttackRange = 20000;
							AttackPower = 8000;
							ShotType = F.ShotArtillery;
							break;
						case F.BlackWidowGolem:
							NumberTractorBeams = 20;
							TractorBeamRange = 4000;
							break;
						case F.RegeneratorGolem:
							InternalRegenSecondsToTake = 120;
							break;
						case F.CursedGolem:
							IsSelfDamaging = true;
							PositiveAIProgressionOnDeath = 10;
							break;
						case F.HiveGolem: case F.DysonSphereGolem:
							// HiveGolem spawns Wasps and DysonSphereGolem spawns DysonGatlings,
							// both at the same build point count.
							AutoCreatesInside = Type == F.HiveGolem ? F.Wasp : F.DysonGatling;
							AutoCreateAtBuildPointCount = 20000;
							break;
						case F.BotnetGolem:
							IsReclamator = IsZombieReclamator = true;
							break;
						case F.DevourerGolem:
							AttackRange = -1000;
							ShotType = F.ShotBlades;
							break;
						case F.MiningGolem:
							// With attack 0 and speed 8, this golem later meets the test for
							// non-combat AI tactics.
							AttackPower = 0;
							BaseMetalProduction = BaseCrystalProduction = 100;
							break;
					}
					AIReinforcesWhenEntersAIPlanet = 2;
					IsImmuneToReclamation = true;
					UsesShipCap = false;
					break;
				case F.ArmoredGolemBroken: case F.ArtilleryGolemBroken: case F.BlackWidowGolemBroken: case F.RegeneratorGolemBroken:
				case F.CursedGolemBroken: case F.HiveGolemBroken: case F.BotnetGolemBroken:
					ShipLevel = 0;
					SetStats(ShipType.BrokenGolem, 3000000, 0, 0, 40, 0, 0, 0, F.ShotBasic, 256);
					// The repaired form is found by stripping "Broken", so CursedGolemBroken
					// becomes CursedGolem. Enum.Parse throws if no such value exists.
					BecomesAtFullHealth = (F)Enum.Parse(typeof(F), name.Substring(0, name.Length - "Broken".Length));
					// This must follow SetStats: a twentieth of 3,000,000 gives a starting health
					// of 150000.
					StartingHealth = MaxHealth / 20;
					AIProgressPlusOneForRepairAmount = 100000;
					// Exactly one of the two capture flags is true: only the cursed golem is the
					// bad capture.
					IsCapturableGood = Type != F.CursedGolemBroken;
					IsCapturableBad = Type == F.CursedGolemBroken;
					IsCapturedOnPlanetOwnershipChange = true;
					PlayerAutoTargetLevel = PlayerAutoTargetLevel.None;
					UsesShipCap = false;
					break;
				case F.ZenithTradeShip:
					ShipLevel = 0;
					SetStats(ShipType.Transport, 200000, 0, 0, 40, 16, 0, 0, F.ShotBasic, 256);
					MinorFactionStance = MinorFactionStance.AllyToAll;
					BuyCategories = new BuyCategory[] { BuyCategory.Traders };
					IsImmuneToReclamation = true;
					break;
				case F.ZenithSpaceTimeManipulator:
					SetStats(ShipType.ZenithSpaceTime, 40000, 0, 0, 40, 0, 3000, 3000, F.ShotBasic, 128);
					GravitationalBeamRange = 8000;
					GravitationalBeamMaxSpeed = 8;
					// A single manipulator at most, building itself in 60 seconds.
					SetPlaced(60, 1);
					break;
				case F.AlarmPost: case F.AlarmPostSpecialForces: case F.RaidEngine:
					SetStats(Type == F.AlarmPost ? ShipType.AlarmPost : Type == F.RaidEngine ? ShipType.RaidEngine : ShipType.AlarmPostSpecial,
						100000, 0, 0, 40, 0, 0, 0, F.ShotBasic, Type == F.RaidEngine ? 256 : 128);
					CreatesEventFlare = IsImmuneToReclamation = true;
					break;
				case F.RadarJammer: case F.RadarJammerII: case F.PlanetaryShieldBooster: case F.PlanetaryShieldInhibitor: case F.BlackHoleMachine:
					// Also sold by Zenith traders.
					SetStats(Type == F.PlanetaryShieldBooster ? ShipType.PlanetShieldBooster : Type == F.PlanetaryShieldInhibitor ?
						ShipType.PlanetShieldInhibitor : Type == F.BlackHoleMachine ? ShipType.BlackHoleMachine : ShipType.RadarJammer,
						100000, 0, 0, 40, 0, 8000, 8000, F.ShotBasic, name.StartsWith("Radar") ? 64 : 128);
					// Only the planetary shield booster reaches this far. The other four get 0.
					ShieldBoostRange = Type == F.PlanetaryShieldBooster ? 100000 : 0;
					IsCapturedOnPlanetOwnershipChange = IsImmuneToReclamation = true;
					UsesShipCap = false;
					break;
				case F.InterplanetaryMunitionsBooster: case F.GravityDrillStation: case F.AISuperTerminal: case F.AICoProcessor:
					SetStats(Type == F.InterplanetaryMunitionsBooster ? ShipType.InterplanetaryMunitions : Type == F.GravityDrillStation ?
						ShipType.GravityDrill : Type == F.AISuperTerminal ? ShipType.AISuperTerminal : ShipType.AICoProcessor,
						200000, 0, 0, 40, 0, 0, 0, F.ShotBasic, Type == F.InterplanetaryMunitionsBooster ? 128 : 256);
					// Only the interplanetary booster gets this range and a boost of Mat.One; the
					// other three get 0 and Mat.Zero.
					MunitionsBoostRange = Type == F.InterplanetaryMunitionsBooster ? 100000 : 0;
					MunitionsBoostAmount = Type == F.InterplanetaryMunitionsBooster ? Mat.One : Mat.Zero;
					// Every type here except the gravity drill has an interplanetary effect.
					HasInterplanetaryEffect = Type != F.GravityDrillStation;
					IsImmuneToReclamation = true;
					break;
				case F.DistributionNode: case F.ZenithReserveShipsI: case F.ZenithReserveShipsII: case F.ZenithReserveShipsIII:
				case F.ZenithReserveShipsIV: case F.ZenithReserveShipsV:
					SetStats(Type == F.DistributionNode ? ShipType.DistributionNode : ShipType.ZenithReserve, 100000, 0, 0, 40, 0, 0, 0,
						F.ShotBasic, Type == F.DistributionNode ? 32 : 128);
					SpawnsResourcesOnDeath = Type == F.DistributionNode;
					// The distribution node spawns resources on death and the reserve types spawn
					// ships, never both.
					SpawnsShipsOnDeath = !SpawnsResourcesOnDeath;
					IsImmuneToReclamation = true;
					break;
				#endregion
			}

			// This reads the ShipType the switch left. It only ever sets the expansion to 1, so it
			// can override a 0 set inside a case.
			switch (ShipType)
			{
				// The expansion's ship types, as ShipTypeData lists them.
				case ShipType.ZenithBombardment: case ShipType.ZenithAutoBomb: case ShipType.GrenadeLauncher: case ShipType.Golem:
				case ShipType.BrokenGolem: case ShipType.AlarmPost: case ShipType.AlarmPostSpecial: case ShipType.RaidEngine:
				case ShipType.Cloaker_Starship: case ShipType.ZenithElectricBomber: case ShipType.SentinelFrigate: case ShipType.ZenithMirror:
				case ShipType.ZenithParalyzer: case ShipType.ShieldBooster: case ShipType.ZenithBeamFrigate: case ShipType.ZenithChameleon:
				case ShipType.ZenithPolarizer: case ShipType.ZenithViralShredder: case ShipType.ImpulseReactionEmitter: case ShipType.AcidSprayer:
				case ShipType.ZenithSpaceTime: case ShipType.RadarJammer: case ShipType.PlanetShieldBooster: case ShipType.PlanetShieldInhibitor:
				case ShipType.BlackHoleMachine: case ShipType.GravityDrill: case ShipType.InterplanetaryMunitions: case ShipType.ZenithReserve:
				case ShipType.DistributionNode: case ShipType.AISuperTerminal: case ShipType.AICoProcessor: case ShipType.ExperimentalStarship:
					AssociatedExpansion = 1;
					break;
			}
			// Name rules catch types whose ShipType is not in the list above, such as
			// ZenithTradeShip (Transport), the Dyson gatlings (Experimental), SpeedBooster,
			// DecoyDrone and OrbitalMassDriver.
			if (name.Contains("Zenith") || name.StartsWith("Dyson") || Type == F.SpeedBooster || Type == F.DecoyDrone || Type == F.OrbitalMassDriver)
				AssociatedExpansion = 1;
			// Types that move but deal no damage, such as scouts, engineers, MunitionsBooster or
			// MiningGolem (speed 8, attack 0), get non-combat tactics. This only ever sets the
			// flag to true.
			if (MoveSpeed > 0 && AttackPower <= 0)
				AIUsesNonCombatTactics = true;
			F remains;
			// TryParse does not throw. LazerTurretII drops LazerTurretIIRemains, and a type with
			// no such value keeps its earlier DropsOnDeath.
			if (Enum.TryParse(name + "Remains", out remains))
				DropsOnDeath = remains;
			TechType prerequisite;
			// The prerequisite is set only if TechType has a value named Unlock followed by this
			// type's name. Otherwise Prerequisite keeps its earlier value.
			if (Enum.TryParse("Unlock" + name, out prerequisite))
				Prerequisite = prerequisite;
		}
	}
}
