/*
 * Holds one unit type's static definition as a large set of public fields covering stats, resource
 * costs, immunities, shot kinds and AI flags, together with helpers that derive values from those
 * fields. GetBuildSecondsDisplayOnly turns a per-cycle build rate into a displayed number of
 * seconds, using GetBuildCost for the total work. ReturnCostsToPlayer credits metal and crystal
 * back to a player. The two ship cap properties read the owning player's live unit count through
 * GameForm.Instance.players[PlayerNumber]. InitializeBasicFirePower and GetAbilitiesString turn
 * the fields into a fire power figure and a cached, localized abilities summary.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AIWar
{
	public partial class ForegroundUnitType
	{
		private const int ImpulseReactiveShotMaximumMultiplier = 2500;

		/// <summary>
		/// Passed to GetUnitTypeCount by both ship cap properties, so the count covers every unit
		/// of this exact type that the owning player has.
		/// </summary>
		public ForegroundObjectType Type;
		/// <summary>
		/// InitializeBasicFirePower halves fire power for Heavy_Defense and sets it to zero for
		/// Mine and Launched_Missile.
		/// </summary>
		public ShipType ShipType;
		public ShipType IntelShipTypeEnemyTeam;
		public ShipType IntelShipTypeMyTeam;
		/// <summary>
		/// Used as an index into GameForm.Instance.players by ShipCapRemaining and ShipCapUsed, so
		/// it must be a valid index when either property is read.
		/// </summary>
		public int PlayerNumber;
		public int MoveSpeed;
		public int AttackRangeOuter;
		public int AttackRangeGuardOuter;
		public int AttackRangeOuterAndRadius;
		public int AggregateTargettingInclusionRadius;
		public bool AggregateTargettingIncludesAllOnPlanet;
		public bool AggregateTargettingRollsCopiedLists;
		public int TargetSeekRange;
		/// <summary>
		/// Listed in the abilities text only when positive, formatted with thousands separators.
		/// </summary>
		public int AttackMinRange;

		public int LoneUnitRadius;
		public int LoneUnitRadiusTimes100;
		public int LoneUnitCircularArea;
		public int ClosesAttackDistanceTo;

		public int ShieldRating;
		/// <summary>
		/// Serves as the build cost for types that are built by direct placement, in place of metal
		/// or crystal.
		/// </summary>
		public int MaxHealth;
		public int MinRegenerationHealth;
		public int StartingHealth;
		public int BuildScore;
		public int KillScore;
		public int KillNegativeAIProgression;
		public int PositiveAIProgressionOnDeath;
		public int PositiveAIProgressionOnDeathAIOnly;
		public int AIWaveBonus;
		public int AIReinforceBonus;
		public int AIReinforcesWhenEntersAIPlanet;
		public int TransportCapacity;
		public int TransportUnloadsPerGameSecond;
		public int EngineeringRange;
		public Size NicheTextSize;
		public int NicheTextHalfWidth;
		public bool CanBeTransported;
		public bool ShowIconOnIntelSummary;
		public bool SkipsDamageSmoke;
		public bool InterferesWithSupply;
		public bool OmitMarkNumerals;
		public bool AIAlwaysChoosesStronglyDefendedTarget;
		public bool AITreatsCommandStationAsHighestPriority;
		public bool AIUniqueBehavior;
		public bool AIDoNotAttackIfItCanHitYou;
		public bool BlocksShipsFromEnteringTransport;
		public int AIStrongestAgainstPriority;
		public int AIProgressPlusOneForRepairAmount;
		public bool RequiresSupply;
		public bool RequiresSupplyToOperate;
		public bool IsUnaffectedByNegativeEnergy;
		public bool CanPauseProduction;
		public bool AIWillAbandonPostToPursue;
		public bool AIIsIrreplaceable;
		public bool AIIsIrreplaceableNonAIPlanetOnly;
		public bool AIAttacksForceFields;
		public bool AIHuntsHumanHomeCommandStations;
		public int AICoordinatorPoints;
		public AICoordinatorType AICoordinatorType;
		public bool RetryProtectionsImmediatelyAfterLosingForcefieldProtections;
		public bool IsStackedOnPriorBuyEntry;
		public bool PrioritizesEngineDamage;
		public bool PrioritizesStructuralDamageOverEngineDamage;
		public bool IsTurret;
		public bool IsStarship;
		public bool IsMajorWeapon;
		public bool IsModuleWorthDestroying;
		public bool PatrolsAtRandomWhenNoTargets;
		public bool AlwaysPrefersStarships;
		public int EnergyProduction;
		public int BaseMetalProduction;
		public int EffectiveMetalProduction;
		/// <summary>
		/// GetBuildCost uses the larger of MetalCost and CrystalCost, and ReturnCostsToPlayer caps
		/// the metal refund at this value.
		/// </summary>
		public int MetalCost;
		public int BaseCrystalProduction;
		public int EffectiveCrystalProduction;
		/// <summary>
		/// Caps the crystal refund in ReturnCostsToPlayer and competes with MetalCost in
		/// GetBuildCost.
		/// </summary>
		public int CrystalCost;
		public int BaseKnowledgeProduction;
		public int EffectiveKnowledgeProduction;
		/// <summary>
		/// Counted per cycle: the abilities text multiplies it by Configuration.CyclesPerSecond to
		/// show a per-second figure, so 3 per cycle at 4 cycles per second is shown as 12.
		/// </summary>
		public int RegenRate;
		public int InternalRegenSecondsToTake;
		public bool RequiresFriendlyPlanetWithSupplyToRegen;
		/// <summary>
		/// Extra shots on top of the main one: fire power is multiplied by one plus this value, and
		/// the abilities text shows the total shot count.
		/// </summary>
		public int NumberSecondaryShots;
		public int NumberTractorBeams;
		public int GravitationalBeamRange;
		public int GravitationalBeamMaxSpeed;
		public int InvisibilityCloakTimer;
		public int TractorBeamRange;
		public int TachyonBeamRange;
		public int MunitionsBoostRange;
		public int MunitionsBoostCircularArea;
		public int SimultaneousMunitionsBoostCap;
		public int ShieldBoostRange;
		public int CloakingBoostRange;
		public bool HasSuperCloakingBooster;
		public bool ReflectsIncomingAttacks;
		public bool ImmuneToSpeedBoosting;
		public bool SpeedSameWithFastAndDangerous;
		public int SpeedBoostCount;
		public int ExplosionRange;
		public int TachyonOnDeath;
		/// <summary>
		/// Counted in cycles; the abilities text divides it by Configuration.CyclesPerSecond and
		/// shows seconds to two decimals.
		/// </summary>
		public int AttackParalysisTime;
		public int AreaOfEffectPlanetChargeTime;
		public ForegroundObjectType SelfAttritionIfNotNearThisType;
		public int SelfAttritionHealthAmount;
		public bool IsSelfAttritionPreventer;
		public int AssociatedExpansion;
		public ForegroundObjectType ExplosionType;
		public ForegroundObjectType SimulationType;
		public ForegroundObjectType LoadedNameType;
		public ForegroundObjectType LoadedDescriptionType;
		public ForegroundObjectType NameAddendumTextType;
		public ForegroundObjectType BuildLimitedToType;
		public MinorFactionStance MinorFactionStance;
		public bool MobileRepairTugStarships;
		public bool MobileRepairTugEngines;
		public bool HasWarpDetection;
		public bool HasAdvancedWarpDetection;
		public bool IsInvincible;
		public bool ShowMinimumHoverInfo;
		/// <summary>
		/// Chooses both the build rate (SelfBuildRate or SelfQueueBuildRate) and the cost basis
		/// (MaxHealth or the larger resource cost).
		/// </summary>
		public bool BuiltViaDirectPlacement;
		public bool CanAutoPlaceAtPlanet;
		public PlayerAutoTargetLevel PlayerAutoTargetLevel;
		public bool ImmuneToMunitionsBoosting;
		public bool ImmuneToShieldBoosting;
		public bool VeryLowPriorityTarget;
		public bool AILowPriorityTarget;
		public bool IsAllProcessingSkipped;
		public bool IsSkippedFromEnemyUnitChecking;
		public bool UsesBasicSavegameFormat;
		public bool IsReclamator;
		public bool IsZombieReclamator;
		public bool IsUnableToHitNonReclaimableShips;
		public bool IsUnableToHitNonMobileMilitary;
		public bool IsUnableToHitCoreShips;
		public bool IsVampire;
		public bool IsRegenerator;
		public bool HasInterplanetaryEffect;
		public bool SkipFarZoomColorization;
		public bool RepairsAllNearby;
		public int SimultaneousRepairCap;
		public bool HasMineAvoidance;
		public bool UsesTeleportation;
		public bool AIAlwaysStrikeStrongestAgainst;
		public bool HasCloaking;
		public int CloakingBoosterCount;
		public bool IsOmittedFromAttackStrengthExport;
		public bool IsOmittedFromPlanetarySummaryGuide;
		public bool IsInvisibleToTechPrototypeSelection;
		public bool IsSkippedInStrongWeakXML;
		public bool IsImmuneToTractorBeams;
		public bool IsImmuneToTachyonBeams;
		public bool IsImmuneToReclamation;
		public bool IsImmuneToParalysisAttacks;
		public bool IsImmuneToForceFields;
		public bool IsImmuneToMissiles;
		public bool IsImmuneToDarkMatter;
		public bool IsImmuneToSnipers;
		public bool IsImmuneToBlades;
		public bool IsImmuneToAreaOfEffectDamage;
		public bool IsImmuneToShotReflection;
		public bool IsImmuneToNuclearExplosions;
		public bool IsImmuneToBlackHoleMachines;
		public bool IsImmuneToTranslocation;
		public bool IsSelfDamaging;
		public bool IsGuardedUnit;
		public bool AbsorbsEMPs;
		public bool ImmuneToEMPs;
		public bool EMPOnDeath;
		public bool SpawnsShipsOnDeath;
		public bool SpawnsResourcesOnDeath;
		public bool SkipsCollisionWithWormholes;
		public bool ExplosionsEqualsDeath;
		public bool IsDestroyedWithCommandStation;
		public bool NuclearExplosionOnDeath;
		public bool IsCapturedOnPlanetOwnershipChange;
		public bool ReplicatesForEachHumanPlayerWhenCaptured;
		public ForegroundObjectType FoldsOutIntoOneOfThesePerExtraPlayerOnceCaptured;
		public bool IsFoldout;
		public bool InstaKillsLowerShips;
		public bool InstaKillsCloakedShips;
		public bool InstaKillsWarheads;
		public bool UnlocksShipTypeOnCapture;
		public bool IsPlanetaryRoamer;
		public bool PenetrateHighShields;
		public bool IsWarpGateWave;
		public bool IsWarpGateReinforce;
		public bool IsWarpJammer;
		public bool IsAtBottom;
		public bool IsOmittedFromControlGroupSelection;
		public bool AIUsesNonCombatTactics;
		public bool AIClosesOnTargets;
		public bool MustBeManuallyTargeted;
		public bool MinorFactionGetsDistractedInFRD;
		public bool AlwaysDoesAtLeastOneDamage;
		public bool IsScout;
		public bool IsScoutForListings;
		public bool EvadeAtWormholeEnds;
		public bool IsBlind;
		public bool IsOfficialMobileMilitary;
		public bool IsExtendedMobileMilitary;
		public bool IsUnofficialMobileMilitary;
		public SummaryIconType SummaryIconType;
		public bool CollidesWithDestination;
		public bool IsCapturableBad;
		public bool IsCapturableGood;
		public bool CreatesEventFlare;
		public bool IsCapturableOnePerPlanet;
		public bool UsesCamouflageWhenNotMoving;
		public bool IsMinorFactionSelectable;
		public bool SkipDetailsExceptOfFirstIconInPlanetarySummary;
		public int EngineDamageStrength;
		public int ReplicatesAtPointCount;
		public int ReplicationHealthPercentMinimum;
		public int MinHitPercent;
		public int CounterShooterRadius;
		public int MaxForceFieldRadius;
		public int CollisionPriority;
		public bool AbsolutelyShouldNotMoveOnLoad;
		public bool RebuildsShips;
		public bool CleansUpRemains;
		public bool BeamWeaponStrengthConsumedByDoingDamage;
		public bool DoesTryTractorBeams;
		public bool DoesTryOtherFind;
		public bool AIHidesAtNearestCommandPost;
		public bool CanBeCloakingInstaKilled;

		/// <summary>
		/// ShipCapRemaining subtracts the player's current count from this value, so the result
		/// goes negative if the count is above it.
		/// </summary>
		public int EffectiveShipCap;
		public int BaseShipCap;
		public static FInt MarkVShipCapMultiplier;
		public static FInt MarkIVShipCapMultiplier;
		public static FInt MarkIIIShipCapMultiplier;
		public static FInt MarkIIShipCapMultiplier;
		public static FInt MarkVShipCapWaveMultiplier;
		public static FInt MarkIVShipCapWaveMultiplier;
		public static FInt MarkIIIShipCapWaveMultiplier;
		public static FInt MarkIIShipCapWaveMultiplier;

		public TechType Prerequisite;
		public TechType[] AvailableTechTypes;
		public BuyCategory[] BuyCategories;
		public FInt[] AttackBonuses;
		public string TypeName;
		public string StoreDescription;
		public bool LoadNicheText;
		public bool LoadButtonText;
		public bool RotatesToTarget;
		public bool NeverRotates;
		public ForegroundObjectType BecomesAtFullHealth;
		public ForegroundObjectType RebuildsInto;
		public ForegroundObjectType DropsOnDeath;
		public ForegroundObjectType AutoCreatesInside;
		public int AutoCreateAtBuildPointCount;
		public bool IsForAILoop;
		public bool IsConsumedAfterBuy;
		public bool CreatesForceField;
		public bool IsShipBasedForceField;
		public bool IsWeakForceField;
		public bool IsVeryStrongForceField;
		public bool FiresCounterMissiles;
		public bool FiresCounterSniperFlares;
		public bool ReducesLazers;
		public bool AttractsAllIncomingShots;
		public bool ImmuneToElectricShots;
		public bool Bulletproof;
		public bool FiresCounterDarkMatterFlares;
		public bool AutoTargetsClosest;
		public bool IncludeSelfInStrongAgainst;
		public bool FiresThroughShields;
		public bool AttackMultipliedByTargetShields;
		public bool ImmuneToBeingInstaKilled;
		public bool ProvidesSelfSupply;
		public bool ImmuneToMassDriver;
		public bool ShowRechargeCountdown;
		public bool RechargeRateIsConstant;
		public bool AlwaysGetsProcessed;
		public bool SkipsMinorFactionFRD;
		public bool IsColdStorageOnlyWhenGuard;
		public AIType PlayerAIType;
		public bool SkipsDeceleration;
		public bool ShotIsBlades;
		public bool ShotIsAreaOfEffect;
		public bool ShotIsMissile;
		public bool ShotIsDarkMatter;
		public bool ShotIsSniper;
		public bool ShotIsVeryLongRange;
		public bool ShotIsSniperBlockable;
		public bool ShotIsLazer;
		public bool ShotIsShell;
		public bool ShotIsElectric;
		public bool ShotIsBeamWeapon;
		public bool ShotIsImpulseReactive;
		public ShipAttachmentPoint[] ShipAttachmentPoints;
		public bool IgnoresAttachmentPointOffset;
		static readonly int LIGHT_HARDPOINT_BUY_COLOR;
		static readonly int ADVANCED_LIGHT_HARDPOINT_BUY_COLOR;
		static readonly int MEDIUM_HARDPOINT_BUY_COLOR;
		static readonly int HEAVY_HARDPOINT_BUY_COLOR;


		public ModularShipTemplate[] ModularShipTemplates;
		public Dictionary<FInt, int[]> DifficultyLevelToDefaultConfigurationListMappings;
		public bool CannotBePlacedInIconGroup = false;

		/// <summary>
		/// Picks the build rate that matches how the type is built, so it agrees with the cost
		/// basis that GetBuildCost picks from the same flag.
		/// </summary>
		public FInt EffectiveBuildRate
		{
			get
			{
				if (BuiltViaDirectPlacement)
					return SelfBuildRate;
				else
					return SelfQueueBuildRate;
			}
		}

		/// <summary>
		/// Calculates how many seconds a unit takes to build depending on a given effective build rate.
		/// </summary>
		public int GetBuildSecondsDisplayOnly(FInt BuildRate, FInt CounterSoFar, FInt OverridingAmount)
		{
			// Both rates arrive per cycle and are multiplied by CyclesPerSecond, so the division
			// below yields seconds. A non-positive override falls back to the plain build rate.
			OverridingAmount *= Configuration.CyclesPerSecond;
			BuildRate *= Configuration.CyclesPerSecond;

			if (OverridingAmount <= 0)
				OverridingAmount = BuildRate;

			// A non-positive rate would leave nothing to divide by, so the method returns
			// 100000000 instead of computing a time.
			if (BuildRate <= 0 || OverridingAmount < 0)
				return 100000000;

			// Remaining work is the full cost minus progress so far, clamped at zero, so a
			// finished or overbuilt unit reports 0 seconds.
			int c = GetBuildCost();
			c -= CounterSoFar.IntValue;
			if (c < 0)
				c = 0;

			// Rounds up so any partial second still counts. Example: cost 500, progress 120, rate
			// 2 per cycle at 4 cycles per second gives 380 / 8 = 47.5, shown as 48.
			return (int)Math.Ceiling(((FInt)c / OverridingAmount).ToDouble());
		}

		/// <summary>
		/// Calculates the build cost for a single unit of this type.
		/// </summary>
		public int GetBuildCost()
		{
			// Directly placed types cost their MaxHealth. Otherwise the cost is the larger
			// resource cost, so metal 300 and crystal 150 gives 300. A type with neither cost
			// returns 100000000, which makes its displayed build time very large.
			if (BuiltViaDirectPlacement)
				return MaxHealth;
			else if (MetalCost > 0 || CrystalCost > 0)
				return MetalCost > CrystalCost ? MetalCost : CrystalCost;
			else
				return 100000000;
		}

		/// <summary>
		/// Returns the spent metal and crystal to the player, each capped at this unit's cost.
		/// </summary>
		/// <param name="P">The player to refund</param>
		/// <param name="BuildPoints">How much of a build unit has been completed</param>
		public void ReturnCostsToPlayer(Player P, int BuildPoints)
		{
			// A missing player or no progress refunds nothing.
			if (P == null || BuildPoints <= 0)
				return;

			// Each resource is refunded separately as the smaller of BuildPoints and that
			// resource's cost. Example: metal 300, crystal 150, BuildPoints 200 returns 200 metal
			// and 150 crystal.
			var rawBreakdown = BuildPoints;
			var combinedBreakdown = BuildPoints;

			if (rawBreakdown > MetalCost)
				rawBreakdown = MetalCost;
			if (combinedBreakdown > CrystalCost)
				combinedBreakdown = CrystalCost;

			// Adds straight onto the player's stored totals; nothing here records the refund, so
			// each call adds again.
			P.StoredMetal += rawBreakdown;
			P.StoredCrystal += combinedBreakdown;
		}

		/// <summary>
		/// Calculates the remaining ship cap for this unit type from the owning player's current unit count.
		/// </summary>
		public int ShipCapRemaining
		{
			get
			{
				// Capped types report EffectiveShipCap minus the units of this type the owner
				// already has, for example 20 - 17 = 3. Uncapped types report a fixed 10000.
				if (UsesShipCap)
					return EffectiveShipCap - GameForm.Instance.players[PlayerNumber].GetUnitTypeCount(Type);
				else // Types without a ship cap just report a big number.
					return 10000;
			}
		}

		/// <summary>
		/// Calculates the used ship cap for this unit type from the owning player's current unit count.
		/// </summary>
		public int ShipCapUsed
		{
			get
			{
				// Reads the live count on each access, whether or not the type uses a ship cap.
				return GameForm.Instance.players[PlayerNumber].GetUnitTypeCount(Type);
			}
		}

		/// <summary>
		/// Fire power is AttackPower × (80 / AttackRecharge) × (1 + NumberSecondaryShots). Example:
		/// power 100, recharge 40 and one secondary shot give 100 × 2 × 2 = 400. A zero power or
		/// recharge gives zero, which also avoids dividing by a zero recharge.
		/// </summary>
		private void InitializeBasicFirePower()
		{
			if (AttackPower == 0 || AttackRecharge == 0)
				BasicFirePower = Mat.Zero;
			else
				BasicFirePower = (FInt)AttackPower * ((FInt)80 / (FInt)AttackRecharge) * (1 + (FInt)NumberSecondaryShots);

			// Applied after the base formula, so a Heavy_Defense with base 400 ends at 200, while
			// mines and launched missiles always end at zero.
			switch (ShipType)
			{
				case ShipType.Heavy_Defense:
					BasicFirePower /= 2;
					break;

				case ShipType.Mine:
				case ShipType.Launched_Missile:
					BasicFirePower = Mat.Zero;
					break;
			}

			// Stacks with the Heavy_Defense halving, so a turret of that ship type keeps a quarter
			// of the base figure.
			if (IsTurret)
				BasicFirePower /= 2;

			// Ten times the basic figure, scaled by ShipCapMultiplier only when it is above 1.
			// Example: 400 becomes 4000, then 8000 with a multiplier of 2.
			TripleBasicFirePower = BasicFirePower * 10;

			if (ShipCapMultiplier > 1)
				TripleBasicFirePower *= ShipCapMultiplier;
		}

		private int abilityCharacterCount;
		private List<TextLine> textLines;
		int[] AttackPowers;
		public RelativeStrengths RelativeStrengths;
		public RelativeWeaknesses RelativeWeaknesses;

		/// <summary>
		/// Builds the text once and caches it: the value "N" means not built yet, and any other
		/// value is returned at once. Later calls therefore return the cached text even if
		/// Language.CurrentShips changes. Entries appear in the order of the checks below.
		/// </summary>
		public string GetAbilitiesString()
		{
			if (abilities != "N")
				return abilities;

			// Cleared before appending so AddAbility starts from nothing rather than from the "N"
			// marker.
			abilities = "";

			// Advanced warp detection replaces the plain entry, so at most one warp detection line
			// appears.
			if (HasAdvancedWarpDetection) AddAbility(Language.CurrentShips.GetValue("Ability_AdvWarp"));
			else if (HasWarpDetection) AddAbility(Language.CurrentShips.GetValue("Ability_Warp"));
			if (HasMineAvoidance) AddAbility(Language.CurrentShips.GetValue("Ability_MineAvoid"));
			if (HasCloaking) AddAbility(Language.CurrentShips.GetValue("Ability_Cloak"));
			// One entry combines the super or normal booster label, the booster count and the
			// boosting range.
			if (CloakingBoosterCount > 0) AddAbility((HasSuperCloakingBooster ? Language.CurrentShips.GetValue("Ability_CloakSuperBoostX") : Language.CurrentShips.GetValue("Ability_CloakBoostX")) + CloakingBoosterCount + " (" + CloakingBoostRange + " " + Language.CurrentShips.GetValue("Ability_CloakBoostRange") + ")");

			if (UsesTeleportation) AddAbility(Language.CurrentShips.GetValue("Ability_Tele"));
			if (AttackMinRange > 0) AddAbility(Language.CurrentShips.GetValue("Ability_MinRange") + " " + AttackMinRange.ToString("#,##0"));
			if (EngineDamageStrength > 0) AddAbility(Language.CurrentShips.GetValue("Ability_EngineDmg") + EngineDamageStrength);
			if (IsConsumedAfterBuy) AddAbility(Language.CurrentShips.GetValue("Ability_ConsumedAfterBuy"));
			if (IsReclamator) AddAbility(Language.CurrentShips.GetValue("Ability_Reclaim"));
			if (IsVampire) AddAbility(Language.CurrentShips.GetValue("Ability_Vamp"));
			if (KillNegativeAIProgression > 0) AddAbility("-" + KillNegativeAIProgression + " " + Language.CurrentShips.GetValue("Ability_AIProgressKillBonus"));
			if (PositiveAIProgressionOnDeath > 0) AddAbility("+" + PositiveAIProgressionOnDeath + " " + Language.CurrentShips.GetValue("Ability_AIProgressKillPenalty"));
			if (PositiveAIProgressionOnDeathAIOnly > 0) AddAbility("+" + PositiveAIProgressionOnDeathAIOnly + " " + Language.CurrentShips.GetValue("Ability_AIProgressKillPenaltyAIOnly"));
			if (AIWaveBonus > 0) AddAbility(AIWaveBonus + Language.CurrentShips.GetValue("Ability_WaveBonus"));
			if (AIReinforceBonus > 0) AddAbility(AIReinforceBonus + Language.CurrentShips.GetValue("Ability_ReinBonus"));
			if (ExplosionRange > 0) AddAbility(Language.CurrentShips.GetValue("Ability_StrikesAll"));
			if (RegenRate > 0) AddAbility(Language.CurrentShips.GetValue("Ability_Regen") + " " + (RegenRate * Configuration.CyclesPerSecond) + Language.PerSecond);

			// Shows the total shot count, so 2 secondary shots appears as 3. A beam wider than one
			// beam reuses the same label with its width.
			if (NumberSecondaryShots > 0) AddAbility((NumberSecondaryShots + 1) + Language.CurrentShips.GetValue("Ability_SecondaryShots"));
			if (BeamWeaponWidthInBeams > 1) AddAbility(BeamWeaponWidthInBeams + Language.CurrentShips.GetValue("Ability_SecondaryShots"));

			if (NumberTractorBeams > 0) AddAbility(NumberTractorBeams + Language.CurrentShips.GetValue("Ability_TractorX") + " (" + TractorBeamRange + " " + Language.CurrentShips.GetValue("Ability_TractorRange") + ")");
			// Listed only when both the maximum speed and the range are positive.
			if (GravitationalBeamMaxSpeed > 0 && GravitationalBeamRange > 0) AddAbility(Language.CurrentShips.GetValue("Ability_Grav1") + " " + GravitationalBeamMaxSpeed + " " + Language.CurrentShips.GetValue("Ability_Grav2") + " " + GravitationalBeamRange.ToString("#,##0") + " " + Language.CurrentShips.GetValue("Ability_Grav3"));
			if (TachyonBeamRange > 0) AddAbility(Language.CurrentShips.GetValue("Ability_Tachy") + " (" + TachyonBeamRange + " " + Language.CurrentShips.GetValue("Ability_TachyRange") + ")");

			if (MunitionsBoostRange > 0) AddAbility(Language.CurrentShips.GetValue("Ability_Munitions") + " (" + MunitionsBoostRange + " " + Language.CurrentShips.GetValue("Ability_MunitionsRange") + ")");
			if (ShieldBoostRange > 0) AddAbility(Language.CurrentShips.GetValue("Ability_ShieldBoost") + " (" + ShieldBoostRange + " " + Language.CurrentShips.GetValue("Ability_ShieldBoostRange") + ")");
			if (ImmuneToMunitionsBoosting) AddAbility(Language.CurrentShips.GetValue("Ability_ImmuneMunitions"));
			if (ImmuneToShieldBoosting) AddAbility(Language.CurrentShips.GetValue("Ability_ImmuneShieldBoost"));

			if (IsImmuneToTractorBeams) AddAbility(Language.CurrentShips.GetValue("Ability_ImmuneTractor"));
			if (IsImmuneToTachyonBeams) AddAbility(Language.CurrentShips.GetValue("Ability_ImmuneTachy"));
			if (IsImmuneToReclamation) AddAbility(Language.CurrentShips.GetValue("Ability_ImmuneReclaim"));
			if (IsImmuneToParalysisAttacks) AddAbility(Language.CurrentShips.GetValue("Ability_ImmuneParalysis"));
			if (IsImmuneToForceFields) AddAbility(Language.CurrentShips.GetValue("Ability_ImmuneFF"));
			if (IsImmuneToNuclearExplosions) AddAbility(Language.CurrentShips.GetValue("Ability_ImmuneNuke"));
			if (ImmuneToBeingInstaKilled) AddAbility(Language.CurrentShips.GetValue("Ability_ImmuneInstaKill"));
			if (AbsorbsEMPs) AddAbility(Language.CurrentShips.GetValue("Ability_AbsorbsEMPs"));
			if (ImmuneToEMPs) AddAbility(Language.CurrentShips.GetValue("Ability_ImmuneToEMPs"));
			if (EMPOnDeath) AddAbility(Language.CurrentShips.GetValue("Ability_EMPOnDeath"));
			if (NuclearExplosionOnDeath) AddAbility(Language.CurrentShips.GetValue("Ability_NukeOnDeath"));
			if (ReducesLazers) AddAbility(Language.CurrentShips.GetValue("Ability_ReducesLazers"));
			if (AttractsAllIncomingShots) AddAbility(Language.CurrentShips.GetValue("Ability_AttractsAllIncomingShots"));
			if (FiresCounterDarkMatterFlares) AddAbility(Language.CurrentShips.GetValue("Ability_CountersNegEnergy"));

			if (Bulletproof) AddAbility(Language.CurrentShips.GetValue("Ability_ImmuneToShellAmmo"));
			if (IsImmuneToMissiles) AddAbility(Language.CurrentShips.GetValue("Ability_ImmuneToMissleAmmo"));
			if (IsImmuneToDarkMatter) AddAbility(Language.CurrentShips.GetValue("Ability_ImmuneToDarkMatter"));
			if (IsImmuneToSnipers) AddAbility(Language.CurrentShips.GetValue("Ability_ImmuneToSniper"));
			if (IsImmuneToBlades) AddAbility(Language.CurrentShips.GetValue("Ability_ImmuneToBlade"));
			if (ImmuneToElectricShots) AddAbility(Language.CurrentShips.GetValue("Ability_ImmuneToMinorElectricAmmo"));
			if (ImmuneToMassDriver) AddAbility(Language.CurrentShips.GetValue("Ability_ImmuneToMassDriver"));
			if (IsImmuneToAreaOfEffectDamage) AddAbility(Language.CurrentShips.GetValue("Ability_ImmuneToAOE"));
			if (IsImmuneToBlackHoleMachines) AddAbility(Language.CurrentShips.GetValue("Ability_ImmuneToBlackHoleMachines"));

			if (InterferesWithSupply) AddAbility(Language.CurrentShips.GetValue("Ability_InterferesWithSupply"));

			if (TransportCapacity > 0) AddAbility(Language.CurrentShips.GetValue("Ability_TransportP1") + " " + TransportCapacity + " " + Language.CurrentShips.GetValue("Ability_TransportP2"));
			if (TargetSeekRange > 0) AddAbility(Language.CurrentShips.GetValue("Ability_TargetSeek") + " " + TargetSeekRange.ToString("#,##0"));

			// Wave and reinforce together produce a single combined entry, and either one alone
			// gets its own label.
			if (IsWarpGateWave && IsWarpGateReinforce)
				AddAbility(Language.CurrentShips.GetValue("Ability_WarpFull"));
			else if (IsWarpGateWave)
				AddAbility(Language.CurrentShips.GetValue("Ability_WarpWave"));
			else if (IsWarpGateReinforce)
				AddAbility(Language.CurrentShips.GetValue("Ability_WarpRein"));

			if (IsWarpJammer) AddAbility(Language.CurrentShips.GetValue("Ability_WarpJam"));

			// Repair costs are per cycle and are shown per second with one decimal. Types that
			// cannot be repaired get a single line saying so instead.
			if (!CanBeRepaired)
				AddAbility(Language.CurrentShips.GetValue("Ability_CantBeRepaired"));
			else
				AddAbility(Language.CurrentShips.GetValue("Ability_RepairCost") + (RepairMetalCost * Configuration.CyclesPerSecond).ToDouble().ToString("#,##0.0") + Language.PerSecond + " " + Language.Metal + " " + (RepairCrystalCost * Configuration.CyclesPerSecond).ToDouble().ToString("#,##0.0") + Language.PerSecond + " " + Language.Crystal);

			if (!CanGoThroughWormholes) AddAbility(Language.CurrentShips.GetValue("Ability_CantUseWormholes"));
			if (FiresThroughShields) AddAbility(Language.CurrentShips.GetValue("Ability_FireThruShield"));
			if (AttackMultipliedByTargetShields) AddAbility(Language.CurrentShips.GetValue("Ability_AttackMultipliedByTargetShields"));
			if (IsCapturedOnPlanetOwnershipChange) AddAbility(Language.CurrentShips.GetValue("Ability_CapturedOnPlanet"));
			if (UnlocksShipTypeOnCapture) AddAbility(Language.CurrentShips.GetValue("Ability_UnlocksShipOnCapture"));
			if (InstaKillsLowerShips) AddAbility(Language.CurrentShips.GetValue("Ability_InstaKillsLower") + " " + ShipLevel);
			if (InstaKillsWarheads) AddAbility(Language.CurrentShips.GetValue("Ability_InstaKillsWarheads"));
			if (InstaKillsCloakedShips) AddAbility(Language.CurrentShips.GetValue("Ability_InstaKillsCloaked"));

			if (IsScout) AddAbility(Language.CurrentShips.GetValue("Ability_Scout"));
			if (IsBlind) AddAbility(Language.CurrentShips.GetValue("Ability_Blind"));
			if (IsUnaffectedByNegativeEnergy) AddAbility(Language.CurrentShips.GetValue("Ability_IsUnaffectedByNegativeEnergy"));

			if (AIWillAbandonPostToPursue) AddAbility(Language.CurrentShips.GetValue("Ability_AIWillAbandonPost"));
			if (AssistanceBoostRate > 0) AddAbility(Language.CurrentShips.GetValue("Ability_AssistanceBoostRate") + " " + Math.Round(AssistanceBoostRate.ToDouble(), 2));
			if (RequiresSupply) AddAbility(Language.CurrentShips.GetValue("Ability_RequiresSupply"));
			if (IsSelfDamaging) AddAbility(Language.CurrentShips.GetValue("Ability_IsSelfDamaging"));
			if (MustBeManuallyTargeted) AddAbility(Language.CurrentShips.GetValue("Ability_MustBeManuallyTargeted"));

			if (AIProgressPlusOneForRepairAmount > 0) AddAbility(Language.CurrentShips.GetValue("Ability_AIProgressPlusOneForRepairAmount1") + " " + AIProgressPlusOneForRepairAmount.ToString("#,##0") + " " + Language.CurrentShips.GetValue("Ability_AIProgressPlusOneForRepairAmount2"));
			if (AIReinforcesWhenEntersAIPlanet > 0) AddAbility(Language.CurrentShips.GetValue("Ability_AIReinforcesWhenEntersAIPlanet") + AIReinforcesWhenEntersAIPlanet);

			// A positive cluster penalty takes precedence, so the bonus is listed only when there
			// is no penalty. Each entry also shows its cap.
			if (ClusterAttackPenalty > 0)
				AddAbility(Language.CurrentShips.GetValue("Ability_ClusterPenalty1") + ClusterAttackPenalty.ToDouble().ToString("0.00") + " (" + ClusterAttackPenaltyCap.ToDouble().ToString("0.00") + Language.CurrentShips.GetValue("Ability_ClusterPenalty2") + ")");
			else if (ClusterAttackBonus > 0)
				AddAbility(Language.CurrentShips.GetValue("Ability_ClusterBonus1") + ClusterAttackBonus.ToDouble().ToString("0.000") + " (" + ClusterAttackBonusCap.ToDouble().ToString("0.00") + Language.CurrentShips.GetValue("Ability_ClusterBonus2") + ")");

			if (ReflectsIncomingAttacks)
				AddAbility(Language.CurrentShips.GetValue("Ability_ReflectsIncomingAttacks"));

			// Converts cycles to seconds with FInt division before formatting to two decimals.
			if (AttackParalysisTime > 0)
				AddAbility(Language.CurrentShips.GetValue("Ability_AttackParalysisTime") + ((FInt)AttackParalysisTime / (FInt)Configuration.CyclesPerSecond).ToDouble().ToString("0.00"));

			if (ReplicatesAtPointCount > 0)
				AddAbility(Language.CurrentShips.GetValue("Ability_ReplicatesAtPointCount1") + ReplicatesAtPointCount.ToString("#,##0") + Language.CurrentShips.GetValue("Ability_ReplicatesAtPointCount2"));

			// Formatted with up to two decimals and no trailing zeros, so 1.50 is shown as 1.5.
			if (GlobalAttackBonusAgainstThis > 0)
				AddAbility(Language.CurrentShips.GetValue("Ability_GlobalAttackBonusAgainstThis") + GlobalAttackBonusAgainstThis.ToDouble().ToString("##0.##"));

			return abilities;
		}
	}
}
