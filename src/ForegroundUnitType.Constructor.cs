/*
 * Builds the stat template for one foreground object type. Field initializers give the defaults,
 * and InitializeType fills in the type-specific values. The constructor then derives flags,
 * ranges, build and repair rates, collision priorities and scores from those values, checks that
 * required values are set, and finishes with InitializeBasicFirePower. The steps depend on their
 * order: IsStarship, IsTurret and IsMajorWeapon are set first and read by most later steps, and
 * some fields are read before later steps overwrite them. The constructor reads shared state from
 * GameForm, Language.CurrentShips and DatabaseContent, and appends mismatch notes to
 * Language.LanguageErrorsFile. It throws an Exception when ShipLevel, ShipType, BuildScore or
 * KillScore is left unset, or when MoveSpeed is too large for the deceleration table.
 */
using System;
using System.Collections.Generic;

namespace AIWar
{
    // ===================================================================
    /// <summary>
    /// A class that serves as a template for the different type of foreground
    /// objects. Every possible stat is defined here for each foreground type,
    /// as opposed to being defined in many different case clauses spread all
    /// around the code.
    /// </summary>


    public partial class ForegroundUnitType
    {
        /// <summary>
        /// Any value above zero counts as armed throughout the constructor. It decides the fivefold
        /// health boost, whether the type can guard, its summary icon, IsDangerousShip and the
        /// extra 3000 of range.
        /// </summary>
        public int AttackPower = 100; // 1 is very weak, 100 is very strong.
        /// <summary>
        /// The constructor overwrites this default with twice the final AttackPower, so an
        /// AttackPower of 100 gives 200.
        /// </summary>
        public int AttackPowerOuter = 100; // double of Attackpower.
        /// <summary>
        /// The constructor may raise this by 3000. It is also compared against 20,000 for
        /// ShotIsVeryLongRange and against 10,000,000 for the sniper flags.
        /// </summary>
        public int AttackRange = 100;
        /// <summary>
        /// Recomputed by the constructor as a quarter of the final AttackRange, truncated.
        /// </summary>
        public int AttackRangeQuarter = 100;
        public int AttackRecharge = 40;
        /// <summary>
        /// A negative value counts as unset: the constructor throws if ShipLevel is still below
        /// zero after InitializeType.
        /// </summary>
        public int ShipLevel = -1;
        public int ShipLevelForShipCapCalculations = -1;
        /// <summary>
        /// A negative value means "derive from ShipLevel". The constructor copies ShipLevel here,
        /// adds one for starships and turrets, and caps the result at 5.
        /// </summary>
        public int RelativeShipLevel = -1;
        /// <summary>
        /// Filled from the "_Abbr" language entry only when LoadNicheText is set and the type's
        /// expansion is available.
        /// </summary>
        public string NicheText = "";
        public string InvisiblePlanetarySummaryGroup = "";
        /// <summary>
        /// Filled from the "_But" language entry only when LoadButtonText is set and the type's
        /// expansion is available.
        /// </summary>
        public string ButtonText = "";
        public bool NicheTextIsUnique = true;
        public FInt AttritionRatePerWormholeHopToPlanetOutOfSupply = Mat.Zero;
        public bool CanScrap = true;
        public bool CanGive = true;
        public bool AIWaitsForOtherShips = true;

        public bool AIUsesGroupMove =
          true; // Whether or not the AI should ever group ungrouped, refusuable ships.
        /// <summary>
        /// The constructor clears this for command stations, resources, heavy defenses, engineers,
        /// launched missiles, force fields and the MobileRepairStation type.
        /// </summary>
        public bool CanBeTractoredByTugs = true;
        public int EnergyUse = 100; // Percentage value.
        /// <summary>
        /// The constructor overwrites this with a tenth of EnergyUse, with a floor of 1 whenever
        /// EnergyUse is at least 1.
        /// </summary>
        public int LowPowerEnergyUse = 100; // Percentage value.

        public FInt RepairMetalCost = FInt.FromParts(0, 70);
        public FInt RepairCrystalCost = FInt.FromParts(0, 70);

        /// <summary>
        /// This must be positive exactly when BuiltViaDirectPlacement is set. Either mismatch is
        /// written to the language error file, and construction carries on.
        /// </summary>
        public int SelfBuildTime = -1; // time in seconds it takes to build itself if it is built directly.
                                       // Only enabled for ships that are built in ways directly affected
                                       // by SystemConstructionRate
        public FInt SelfBuildRate = Mat.Zero; // 1000 * 1000 is default.
        // BuildRate needs to be small enough so that (BuildRate + high health) times 75 is under 2 billion,
        // or ship will never get built.
        // So BuildRate of 5000 times 400,000 is OK since  5000 + 400,000 is still under 2.1 *75.

        public FInt SelfQueueBuildRate = Mat.Zero; // Build time for ships build via a build queue.
        /// <summary>
        /// The constructor always overwrites this: from the build rate, times 12 for repairable
        /// non-golems, raised so a full repair takes at most 180 seconds, or set to zero when
        /// CanBeRepaired is false.
        /// </summary>
        public FInt SelfRepairRate = Mat.Zero; // Less than or equal to BuildRate. Determines how quickly a ship
                                               // repairs itself, if it repairs at all.

        public FInt MunitionsBoostAmount = Mat.Zero;
        /// <summary>
        /// Turrets and starships have this lowered to their own caps. The cap only ever lowers the
        /// value and never raises it.
        /// </summary>
        public FInt MaximumPersonalMunitionsBoost = (FInt)4;
        public int NumberShipsInExport = 10; // Not used at the moment.

        /// <summary>
        /// Replaced with ExplosionLargeGreen for alien starships and for any type whose enum name
        /// contains "Zenith".
        /// </summary>
        public ForegroundObjectType SelfExplosionType = ForegroundObjectType.ExplosionLarge;

        public FInt AssistanceBoostRate = Mat.Zero;

        /// <summary>
        /// Any value above zero turns on DoesTryOtherFind.
        /// </summary>
        public FInt MobileRepairTugBelowPercent = Mat.Zero;

        public bool CanBeIssuedPlayerCommands = true;
        /// <summary>
        /// Cleared for mines and remains, together with setting IsImmuneToForceFields.
        /// </summary>
        public bool CanBeProtected = true;
        public bool ExplosionsEqualsDeathHurtsFriendly = true;

        /// <summary>
        /// Cleared for every starship, and for unarmed types that list no exo shield types.
        /// </summary>
        public bool CanGuard = true;

        public bool CanBeRepaired = true; // False if this type is not repaired via repair stations and repair tugs.

        public bool CanGoThroughWormholes = true;
        public bool MinorFactionCanGoThroughWormholes = true;

        public bool IsHalfHeightFarZoom = true; // There are only two valid types of zoom -- just this, or EVERY_8TH.

        public bool ShipsBreakGuardToFollow = true; // Only applicable if CanGuard is true.

        public bool IsInGeneralShipCount = true;

        public bool CanSetObjectToKill = true;

        public bool ConcentratesSecondaryShots = true;

        public FInt EngineDamagePercentFloor =
          Mat.Zero; // The percentage of damage that must occur to allow the engines to vanish.
        /// <summary>
        /// Stationary types (MoveSpeed of zero) have this raised to 200,000,000.
        /// </summary>
        public int EngineHealth = 100; // Keep at least 1.

        public FInt ReplicationHealthMultiplier = Mat.One; // Only applicable wehn ForegroundObjectType.IsReplicator."

        public FInt ReplicationCostScalingFactor = Mat.Zero; // Only applicable wehn ForegroundObjectType.IsReplicator."

        /// <summary>
        /// Any value above zero makes the constructor compute AIPerPlanetShipCap from it in a
        /// counting loop.
        /// </summary>
        public FInt ClusterAttackPenalty = Mat.Zero; // Only applicable when IsClusterStackable is true."
        public FInt ClusterAttackPenaltyCap = Mat.Zero; // Only applicable when IsClusterStackable is true."
        public FInt ClusterAttackBonus = Mat.Zero; // Only applicable when IsClusterStackable is true."
        public FInt ClusterAttackBonusCap = Mat.Zero; // Only applicable when IsClusterStackable is true."
        public ClusterModifierType ClusterModifierType = ClusterModifierType.ALTERNATE_MULTIPLICATIVE;

        public int BeamWeaponColor1 = Configuration.ColorWhite;
        public int BeamWeaponColor2 = Configuration.ColorWhite;
        public int BeamWeaponWidthInBeams = 1;
        /// <summary>
        /// Cleared for types with ongoing effects, for command stations, command posts, remains and
        /// cores, and for a fixed list of object types.
        /// </summary>
        public bool CanBePutInColdStorage = true;
        /// <summary>
        /// Cleared when the type has any ShipAttachmentPoints.
        /// </summary>
        public bool CanReceiveConstructionAssistanceUnderFire = true;
        /// <summary>
        /// Cleared for unarmed types and for armed mines, astro trains and remains.
        /// </summary>
        public bool IsDangerousShip = true;
        /// <summary>
        /// Overwritten to 1000 for types immune to insta-kill or invincible; otherwise it takes
        /// ShipLevel.
        /// </summary>
        public int InstaKillShipLevel = 10000;

        /// <summary>
        /// Stays -1 unless ClusterAttackPenalty is above zero.
        /// </summary>
        public int AIPerPlanetShipCap = -1;
        public int AbsoluteShipCap = 1500;
        /// <summary>
        /// Any value other than one scales BuildScore and KillScore after the per-type multipliers.
        /// </summary>
        public FInt ShipCapMultiplier = Mat.One;
        public bool UsesShipCap = true;
        /// <summary>
        /// A non-empty dictionary keeps CanGuard on for unarmed types.
        /// </summary>
        public Dictionary<ForegroundObjectType, bool> ExoShieldTypes = new Dictionary<ForegroundObjectType, bool>();

        public FInt GlobalAttackBonusAgainstThis = Mat.Zero; // Default is 0 (no bonus), 1 is 2x (100%).

        public FInt BasicFirePower = (FInt)(-1); // Effective damage of an equivalent BasicShip
        public FInt TripleBasicFirePower = (FInt)(-1); // Effective damage of three equivalent BasicShip

        // Advanced defines.
        public string ShortName = ""; // Used to shorten ship names like
                                      // Useless_Agressive_Obscure_Rednecked_Fooschmit_III* to just _III.

        public string WaveName = "";
        /// <summary>
        /// Left empty, this falls back to the name of the ForegroundObjectType enum value.
        /// </summary>
        public string BuyText = "";

        public FInt RotationSpeed = Mat.Zero; // In degrees/cycle.
        /// <summary>
        /// The constructor sorts this into exactly one shot-category flag, such as missile, lazer
        /// or shell. Shot types outside its list get no category.
        /// </summary>
        public ForegroundObjectType ShotType = ForegroundObjectType.ShotBasic;
        public ForegroundObjectType ShieldType = ForegroundObjectType.Shield;
        public bool HasBuildQueue = true;
        /// <summary>
        /// Cleared for blade and beam-weapon shots.
        /// </summary>
        public bool ShotCanBeCountered = true;
        public int BuyButtonBackgroundColor = -1;

        // Any values set after this point are expected to remain constant once initially set (no non-expandable arrays,
        // planetType-dependent behaviors, etc.)

        public bool AIAutoRebuildModules = true; // An AI Setting

        private string abilities = "N";
        public bool[] UnhittableTypes = new bool[618];
        /// <summary>
        /// If InitializeType sets this to false, the constructor returns right after it, and none
        /// of the derived values below are computed.
        /// </summary>
        public bool IsInitialized = true;
        private string attackStrengthsString = "N";
        public string attackWeaknessesString = "N";

        // ===================================================================
        /// <summary>
        /// Constructor.
        /// </summary>


        public ForegroundUnitType(ForegroundObjectType Type, int PlayerNumber, bool IsForAILoop)
        {
            // These three are stored before InitializeType runs, so it can read them.
            this.Type = Type;
            this.PlayerNumber = PlayerNumber;
            this.IsForAILoop = IsForAILoop;
            // Every attack bonus entry starts at Mat.One. Entries that InitializeType and the
            // later SetAttackBonus calls never touch keep that neutral value.
            AttackBonuses =
              new FInt[138];
            for (int n = 0; n < AttackBonuses.Length; n++)
                AttackBonuses[n] = Mat.One;
            // Fills in the type-specific fields. Everything after this reads what it set.
            InitializeType();
            if (!IsInitialized)
                return;

            // Sorts the ship type into starship, turret or major weapon. These flags are read by
            // most of the steps below, so this switch must stay ahead of them.
            switch (ShipType)
            {
                case ShipType.Scout_Starship:
                case ShipType.Raid_Starship:
                case ShipType.Fleet_Starship:
                case ShipType.Alien_Starship:
                case ShipType.Dreadnought:
                case ShipType.Bomber_Starship:
                case ShipType.Starship_All:
                case ShipType.Cloaker_Starship:
                case ShipType.ExperimentalStarship:
                case ShipType.Leech_Starship:
                    IsStarship = true;
                    break;
                case ShipType.Sniper_Turret:
                case ShipType.Tractor_Beam:
                case ShipType.Turret_All:
                case ShipType.Basic_Turret:
                case ShipType.MLRS_Turret:
                case ShipType.Missile_Turret:
                case ShipType.Laser_Turret:
                case ShipType.Lightning_Turret:
                case ShipType.Counter_Turret:
                case ShipType.Grav_Turret:
                case ShipType.HeavyBeamTurret:
                    IsTurret = true;
                    break;
                case ShipType.Heavy_Defense:
                case ShipType.Golem:
                case ShipType.BrokenGolem:
                    IsMajorWeapon = true;
                    break;
            }

            // && binds tighter than ||. The condition therefore reads as: armed, not one of the
            // listed stationary types and not a force field creator; or a mine, whatever its
            // attack power.
            if (AttackPower > 0 &&
                ShipType != ShipType.Heavy_Defense &&
                ShipType != ShipType.Force_Field &&
                ShipType != ShipType.Golem &&
                ShipType != ShipType.BrokenGolem &&
                ShipType != ShipType.Command_Post &&
                !CreatesForceField ||
                ShipType == ShipType.Mine
            )
            {
                // Health of 1,000,000,000 or more is left as it is. A MaxHealth of 20,000, for
                // example, becomes 100,000.
                if (MaxHealth < 1000000000)
                {
                    MaxHealth *= 5;
                }
            }

            // A negative time is passed to SetRegenRate as positive, and afterwards the sign is
            // restored on both fields. For example, -30 calls SetRegenRate(30), puts back -30 and
            // negates RegenRate.
            if (InternalRegenSecondsToTake != 0)
            {
                int InternalRegenSecondsToTakeSave = InternalRegenSecondsToTake;
                if (InternalRegenSecondsToTakeSave < 0)
                    InternalRegenSecondsToTake = -InternalRegenSecondsToTake;
                SetRegenRate(InternalRegenSecondsToTake);
                if (InternalRegenSecondsToTakeSave < 0)
                {
                    InternalRegenSecondsToTake = InternalRegenSecondsToTakeSave;
                    RegenRate = -RegenRate;
                }
            }

            // Starships never guard, whatever their weapons. Unarmed types guard only if they
            // carry exo shield types.
            if ((AttackPower <= 0 && (ExoShieldTypes == null || ExoShieldTypes.Count == 0)) || IsStarship)
            {
                CanGuard = false;
            }
            // Null arrays are swapped for empty ones, so later code such as the
            // BuyCategories.Length check can read them without null tests.
            if (AvailableTechTypes == null)
                AvailableTechTypes = new TechType[0];

            if (BuyCategories == null)
                BuyCategories = new BuyCategory[0];

            if (ShipLevel < 0)
                throw new Exception("ShipLevel not set for " + Type);

            if (ShipType == ShipType.Unknown)
                throw new Exception("ShipType not set for " + Type);

            // A None value means "use this type itself" for the simulation, description and name
            // lookups below.
            if (SimulationType == ForegroundObjectType.None)
                SimulationType = Type;

            if (LoadedDescriptionType == ForegroundObjectType.None)
                LoadedDescriptionType = Type;

            if (LoadedNameType == ForegroundObjectType.None)
                LoadedNameType = Type;


            // These types count as extended mobile military even if they are missing from the
            // official table, and their names drop the mark numerals.
            switch (ShipType)
            {
                case ShipType.Experimental:
                case ShipType.Marauder:
                case ShipType.ResistanceFighter:
                    IsExtendedMobileMilitary = true;
                    OmitMarkNumerals = true;
                    break;

                case ShipType.Golem:
                    OmitMarkNumerals = true;
                    break;
            }
            // Official mobile military means the ship type is a key in
            // DatabaseContent.MobileMilitaryShipTypes, and being official also implies extended.
            IsOfficialMobileMilitary = DatabaseContent.MobileMilitaryShipTypes.ContainsKey((ShipType)ShipType);

            if (IsOfficialMobileMilitary)
                IsExtendedMobileMilitary = true;

            // && binds tighter than ||, so this is true for extended mobile military, or for any
            // type that is both armed and able to move.
            IsUnofficialMobileMilitary = IsExtendedMobileMilitary || AttackPower > 0 && MoveSpeed > 0;
            if (IsExtendedMobileMilitary)
                CollidesWithDestination = true;

            // A type with no associated expansion counts as available. One whose expansion is
            // absent from GameForm.ExpansionStatuses counts as missing.
            ExpansionsStatus ExpansionStatus = ExpansionsStatus.Available;
            if (AssociatedExpansion != AIWar.Expansion.NOT_SPECIFIED)
            {
                if (GameForm.ExpansionStatuses.ContainsKey(AssociatedExpansion))
                    ExpansionStatus = GameForm.ExpansionStatuses[AssociatedExpansion];
                else
                    ExpansionStatus = ExpansionsStatus.Missing;
            }
            // Only available or trial expansions load localized text. Otherwise the name, short
            // name and description keep whatever InitializeType gave them.
            if (ExpansionStatus == ExpansionsStatus.Available || ExpansionStatus == ExpansionsStatus.TrialOnly)
            {
                // Keys are the enum name plus a suffix: a LoadedNameType of X looks up "X_Full"
                // and "X_Short", and the description uses LoadedDescriptionType plus "_Desc".
                TypeName = Language.CurrentShips.GetValue(LoadedNameType + "_Full");
                ShortName = Language.CurrentShips.GetValue(LoadedNameType + "_Short");
                StoreDescription = Language.CurrentShips.GetValue(LoadedDescriptionType + "_Desc");
                if (IsOfficialMobileMilitary || InstaKillsCloakedShips || InstaKillsLowerShips || ShipType == ShipType.Mine ||
                  InstaKillsWarheads)
                {
                    // Wave names are loaded for official mobile military, mines and the insta-kill
                    // types.
                    WaveName = Language.CurrentShips.GetValue(LoadedDescriptionType + "_Wave");
                }

                if (NameAddendumTextType != ForegroundObjectType.None)
                {
                    // The addendum text is put in front of TypeName but after ShortName.
                    // StoreDescription gets the addendum's "_Full" text, not a "_Desc" text.
                    TypeName = Language.CurrentShips.GetValue(NameAddendumTextType + "_Full") + TypeName;
                    ShortName += Language.CurrentShips.GetValue(NameAddendumTextType + "_Short");
                    StoreDescription += Language.CurrentShips.GetValue(NameAddendumTextType + "_Full");
                }

                if (LoadNicheText)
                    NicheText = Language.CurrentShips.GetValue(LoadedNameType + "_Abbr");

                if (LoadButtonText)
                    ButtonText = Language.CurrentShips.GetValue(LoadedNameType + "_But");
            }
            if (BuyText == "")
                BuyText = Type.ToString();
            // The PlayerNumber >= 0 test short-circuits before GameForm.Instance.players is
            // indexed, so negative player numbers never reach the array.
            if (IsCapturedOnPlanetOwnershipChange && PlayerAutoTargetLevel == PlayerAutoTargetLevel.None && PlayerNumber >= 0 &&
              GameForm.Instance.players[PlayerNumber].Type == PlayerType.AI)
            {
                StoreDescription += Language.CurrentShips.GetValue("CapturableShip");
            }

            // The first matching branch wins. An armed type with MoveSpeed 2, for example, is
            // MobileMilitary. An unarmed stationary turret matches the second branch and becomes
            // FixedMilitary.
            if (AttackPower > 0 && MoveSpeed > 0)
            {
                SummaryIconType = SummaryIconType.MobileMilitary;
            }
            else if ((AttackPower > 0 || ShipType == ShipType.Mine || IsTurret || ShipType == ShipType.Heavy_Defense ||
                ShipType == ShipType.Force_Field) &&
                MoveSpeed <= 0)
            {
                SummaryIconType = SummaryIconType.FixedMilitary;
            }
            else if (AttackPower <= 0 && MoveSpeed > 0)
            {
                SummaryIconType = SummaryIconType.MobileNonMilitary;
            }
            else
            {
                SummaryIconType = SummaryIconType.FixedNonMilitary;
            }
            switch (ShipType)
            {
                case ShipType.Heavy_Defense:
                case ShipType.Mine:
                case ShipType.Doomsday:
                case ShipType.Astro_Train:
                case ShipType.Force_Field:
                    PenetrateHighShields = true;
                    break;
            }
            // Starships get PenetrateHighShields in addition to the ship types listed in the
            // switch above.
            if (IsStarship)
            {
                PenetrateHighShields = true;
            }
            // Level-5 types other than heavy defenses, force fields and starships get an attack
            // bonus of 4 against every starship type.
            if (ShipLevel == 5 &&
                ShipType != ShipType.Heavy_Defense && ShipType != ShipType.Force_Field && !IsStarship)
                SetAttackBonus(ShipType.Starship_All, 4);

            // This test runs after the fivefold boost, so a base MaxHealth of 200,000 becomes
            // 1,000,000 and qualifies.
            if (MaxHealth >= 1000000)
                IsImmuneToBlades = true;

            switch (ShipType)
            {
                case ShipType.Heavy_Defense:
                    ImmuneToMunitionsBoosting = true;
                    ImmuneToShieldBoosting = true;
                    break;
                case ShipType.Launched_Missile:
                    ImmuneToMunitionsBoosting = true;
                    break;
            }
            // Turrets also become immune to shield boosting, electric shots and blades, whatever
            // InitializeType set.
            if (IsTurret)
            {
                if (MaximumPersonalMunitionsBoost > FInt.FromParts(0, 400))
                    MaximumPersonalMunitionsBoost = FInt.FromParts(0, 400);
                ImmuneToShieldBoosting = true;
                ImmuneToElectricShots = true;
                IsImmuneToBlades = true;
            }
            // Starships get their own lower cap on munitions boost and become immune to shield
            // boosting.
            if (IsStarship)
            {
                if (MaximumPersonalMunitionsBoost > FInt.FromParts(0, 200))
                    MaximumPersonalMunitionsBoost = FInt.FromParts(0, 200);
                ImmuneToShieldBoosting = true;
            }
            // To the enemy team, a cloaked type that is not immune to tachyon beams appears as
            // ShipType.Cloaked. To its own team, it appears as its real ship type unless
            // InitializeType chose otherwise.
            if (IntelShipTypeEnemyTeam == ShipType.Unknown)
            {
                if (HasCloaking && !IsImmuneToTachyonBeams)
                    IntelShipTypeEnemyTeam = ShipType.Cloaked;
                else
                    IntelShipTypeEnemyTeam = ShipType;
            }
            if (IntelShipTypeMyTeam == ShipType.Unknown)
                IntelShipTypeMyTeam = ShipType;

            // The outer switch lists the shot types that get a category. ShotIon and
            // ShotMassDriver are not listed, so they get no category flag here.
            switch (ShotType)
            {
                case ForegroundObjectType.ShotBasic:
                case ForegroundObjectType.ShotMissile:
                case ForegroundObjectType.ShotDouble:
                case ForegroundObjectType.ShotTiny:
                case ForegroundObjectType.ShotBasicLazer:
                case ForegroundObjectType.ShotFastLazer:
                case ForegroundObjectType.ShotArmorPiercingMissle:
                case ForegroundObjectType.ShotMLRSMissile:
                case ForegroundObjectType.ShotTinyRapid:
                case ForegroundObjectType.ShotElectric:
                case ForegroundObjectType.ShotBlades:
                case ForegroundObjectType.ShotNegativeEnergy:
                case ForegroundObjectType.ShotDoubleLazer:
                case ForegroundObjectType.ShotStar:
                case ForegroundObjectType.ShotLightning:
                case ForegroundObjectType.ShotArmorPiercingMissleFast:
                case ForegroundObjectType.ExplosionLightningBall:
                case ForegroundObjectType.ShotSniperLazer:
                case ForegroundObjectType.ExplosionGrenade:
                case ForegroundObjectType.ShotBeamWeapon:
                case ForegroundObjectType.ShotImpulseReactive:
                case ForegroundObjectType.ShotShotgun:
                case ForegroundObjectType.ShotTranslocationLightning:
                case ForegroundObjectType.ExplosionTazerLightningBall:


                    // Each listed shot type sets exactly one category flag. Blades and beam
                    // weapons also clear ShotCanBeCountered.
                    switch (ShotType)
                    {
                        case ForegroundObjectType.ShotBlades:
                            ShotIsBlades = true;
                            ShotCanBeCountered = false;
                            break;

                        case ForegroundObjectType.ShotMissile:
                        case ForegroundObjectType.ShotMLRSMissile:
                        case ForegroundObjectType.ShotArmorPiercingMissle:
                        case ForegroundObjectType.ShotArmorPiercingMissleFast:
                            ShotIsMissile = true;
                            break;

                        case ForegroundObjectType.ShotNegativeEnergy:
                            ShotIsDarkMatter = true;
                            break;

                        case ForegroundObjectType.ShotFastLazer:
                        case ForegroundObjectType.ShotBasicLazer:
                        case ForegroundObjectType.ShotDoubleLazer:
                        case ForegroundObjectType.ShotSniperLazer:
                            ShotIsLazer = true;
                            break;

                        case ForegroundObjectType.ShotElectric:
                        case ForegroundObjectType.ShotLightning:
                        case ForegroundObjectType.ShotTranslocationLightning:
                            ShotIsElectric = true;
                            break;

                        case ForegroundObjectType.ShotBasic:
                        case ForegroundObjectType.ShotDouble:
                        case ForegroundObjectType.ShotTiny:
                        case ForegroundObjectType.ShotTinyRapid:
                        case ForegroundObjectType.ShotStar:
                        case ForegroundObjectType.ShotShotgun:
                            ShotIsShell = true;
                            break;

                        case ForegroundObjectType.ExplosionLightningBall:
                        case ForegroundObjectType.ExplosionGrenade:
                        case ForegroundObjectType.ExplosionTazerLightningBall: // .LightningBall is just a balloon anyway.  Never out of range.
                            ShotIsAreaOfEffect = true;
                            break;
                        case ForegroundObjectType.ShotBeamWeapon:
                            ShotIsBeamWeapon = true;
                            ShotCanBeCountered = false;
                            break;
                        case ForegroundObjectType.ShotImpulseReactive:
                            ShotIsImpulseReactive = true;
                            break;
                    }


                    break;
            }

            // Level-5 types and starships become immune to nuclear explosions and absorb EMPs.
            if (ShipLevel == 5 || IsStarship)
            {
                IsImmuneToNuclearExplosions = true;
                AbsorbsEMPs = true;
            }
            if (ShipType == ShipType.Golem)
                ImmuneToEMPs = true;



            // This must come after the level-5 step: a type that is immune to EMPs, such as a
            // golem, never also absorbs them.
            if (ImmuneToEMPs)
            {
                AbsorbsEMPs = false;
            }


            // Ranges above 10,000,000 mark the type as a sniper. Its shots can be blocked unless
            // they are ion or mass driver shots.
            if (AttackRange > 10000000)
            {
                ShotIsSniper = true;
                if (ShotType != ForegroundObjectType.ShotIon && ShotType != ForegroundObjectType.ShotMassDriver)
                    ShotIsSniperBlockable = true;
            }
            // This is tested before the 3000 bonus below. A range of 18,000, for example, ends up
            // as 21,000 but is still not flagged as very long range.
            if (AttackRange >= 20000)
                ShotIsVeryLongRange = true;
            // Armed, non-blade, non-explosive, non-sniper types get 3000 more range. A base range
            // of 1000, for example, becomes 4000.
            if (!ShotIsBlades && AttackPower > 0 && ExplosionRange <= 0 && AttackRange < 10000000)
                AttackRange = AttackRange + 3000;

            // Types that target the closest enemy use TargetSeekRange as their outer range. The
            // others use AttackRange plus 2000. Both are floored at 1500.
            if (AutoTargetsClosest)
                AttackRangeOuter = TargetSeekRange;
            else
                AttackRangeOuter = AttackRange + 2000;
            if (AttackRangeOuter < 1500)
                AttackRangeOuter = 1500;
            // The guard range adds 14,000 to the outer range. With the 4000-range example, the
            // outer range is 6000 and the guard range is 20,000.
            AttackRangeGuardOuter = AttackRangeOuter + 11000 + 3000;
            AttackPowerOuter = AttackPower * 2;
            AttackRangeOuterAndRadius = AttackRangeOuter + LoneUnitRadius;
            // Uses the final AttackRange, so 4000 gives 1000.
            AttackRangeQuarter = (AttackRange / (FInt)4).IntValue;
            // For blade shots, the inclusion radius scales with MoveSpeed and copied lists are
            // used. For other shots, the radius is a quarter of the range via the shift by 2.
            if (ShotIsBlades)
            {
                AggregateTargettingInclusionRadius = 200 * MoveSpeed;
                AggregateTargettingRollsCopiedLists = true;
            }
            else
                AggregateTargettingInclusionRadius = AttackRange >> 2;
            // Uses the same threshold as ShotIsSniper: only sniper ranges aggregate over the whole
            // planet.
            AggregateTargettingIncludesAllOnPlanet = AttackRange > 10000000;
            LoneUnitCircularArea = (LoneUnitRadius * Mat.PI).ToInt();
            LoneUnitRadiusTimes100 = LoneUnitRadius * 100;

            // Only a zero radius is filled in. The first ability that matches, in this order,
            // picks the radius, and starships that match none get 300.
            if (CounterShooterRadius == 0)
            {
                if (FiresCounterMissiles)
                    CounterShooterRadius = 1400;
                else if (FiresCounterDarkMatterFlares)
                    CounterShooterRadius = 1400;
                else if (FiresCounterSniperFlares)
                    CounterShooterRadius = 1400;
                else if (ReducesLazers)
                    CounterShooterRadius = 1000;
                else if (AttractsAllIncomingShots)
                    CounterShooterRadius = 9000;
                else if (TachyonBeamRange > 0)
                    CounterShooterRadius = TachyonBeamRange;
                else if (TractorBeamRange > 0)
                    CounterShooterRadius = TractorBeamRange;
                else if (MaxForceFieldRadius > 0)
                    CounterShooterRadius = MaxForceFieldRadius;
                else if (GravitationalBeamRange > 0)
                    CounterShooterRadius = GravitationalBeamRange;
                else if (CloakingBoostRange > 0)
                    CounterShooterRadius = CloakingBoostRange;
                if (IsStarship && CounterShooterRadius == 0)
                    CounterShooterRadius = 300; // Alien ships, even if not doing anything.
            }
            // Only evaluated while tractoring is still allowed. The switch on ShipType and the
            // switch on Type can each turn it off.
            if (CanBeTractoredByTugs)
            {
                // Planetary defenses.
                switch (ShipType)
                {
                    case ShipType.Command_Station:
                    case ShipType.Resource:
                    case ShipType.Heavy_Defense:
                    case ShipType.Engineer:
                    case ShipType.Launched_Missile:
                    case ShipType.Force_Field:
                        CanBeTractoredByTugs = false;
                        break;
                }
                switch (Type)
                {
                    case ForegroundObjectType.MobileRepairStation:
                        CanBeTractoredByTugs = false; // No, not even when friendly.  Surely not when an enemy MRS.
                        break;
                }
            }
            // Pi times the boost range squared, truncated. A range of 100, for example, gives
            // about 31,415.
            MunitionsBoostCircularArea = ((FInt)MunitionsBoostRange * (FInt)MunitionsBoostRange * Mat.PI).IntValue;
            // Only cloaked types that are neither immune to insta-kill nor invincible can be
            // killed by cloaking insta-kills.
            CanBeCloakingInstaKilled = HasCloaking && !ImmuneToBeingInstaKilled && !IsInvincible;
            InstaKillShipLevel = ImmuneToBeingInstaKilled || IsInvincible ? 1000 : ShipLevel;


            // Starships start at 500. The switch below can still override this, for example 600
            // for cloaker starships, or 10,000 for a stationary starship through the default case.
            if (IsStarship)
                CollisionPriority = 500;

            switch (ShipType)
            {
                case ShipType.Command_Station:
                case ShipType.Command_Station_Core:
                case ShipType.Force_Field:
                    CollisionPriority = 10000;
                    break;
                case ShipType.Heavy_Defense:
                case ShipType.Transport:
                case ShipType.Golem:
                    // Heavy defenses, transports and golems get 10,000 when stationary and 800
                    // when mobile.
                    if (MoveSpeed <= 0)
                        CollisionPriority = 10000;
                    else
                        CollisionPriority = 800;
                    break;
                case ShipType.Munitions:
                    CollisionPriority = 200;
                    break;
                case ShipType.Engineer:
                    CollisionPriority = 100;
                    break;
                case ShipType.Colony_Ship:
                case ShipType.Resource:
                case ShipType.Sensor:
                case ShipType.Advanced_Research:
                case ShipType.Launched_Missile: // We don't want ANYTHING to block missiles.
                    CollisionPriority = 50;
                    break;
                case ShipType.RallyPost:
                    CollisionPriority = 900;
                    break;
                case ShipType.Cloaker_Starship:
                    CollisionPriority = 600;
                    break;
                default:
                    if (MoveSpeed <= 0)
                        CollisionPriority = 10000;
                    break;
            }
            // Runs last, so the MobileRepairStation type always ends at 850, whatever the
            // ship-type switch gave it.
            switch (Type)
            {
                case ForegroundObjectType.MobileRepairStation:
                    CollisionPriority = 850; // Just higher than cloaker starships
                    break;
            }



            ResetInternalValues();

            // Scores start at 13 and 27 per level. Level 3 gives 39 and 81, and as a starship 234
            // and 486.
            if (ShipLevel > 0)
            {
                BuildScore = 13 * ShipLevel;
                KillScore = 27 * ShipLevel;
                if (IsStarship)
                {
                    BuildScore *= 6;
                    KillScore *= 6;
                }
                switch (ShipType)
                {
                    case ShipType.Ion_Cannon:
                        BuildScore *= 6;
                        KillScore *= 6;
                        break;
                    case ShipType.Heavy_Defense:
                    case ShipType.Force_Field:
                        BuildScore *= 3;
                        KillScore *= 3;
                        break;
                    case ShipType.Scout:
                        BuildScore = ((FInt)BuildScore * FInt.FromParts(0, 500)).IntValue;
                        KillScore = ((FInt)KillScore * FInt.FromParts(0, 500)).IntValue;
                        break;
                }
                // Applied after the per-type multipliers. A level-2 starship with a multiplier of
                // 2, for example, ends at 312 build and 648 kill.
                if (ShipCapMultiplier != Mat.One)
                {
                    BuildScore = ((FInt)BuildScore * ShipCapMultiplier).IntValue;
                    KillScore = ((FInt)KillScore * ShipCapMultiplier).IntValue;
                }
            }
            else
            {
                // ShipLevel is exactly zero here, because negative levels already threw, so these
                // types take fixed scores from this table.
                switch (ShipType)
                {
                    case ShipType.Remains:
                        BuildScore = 1;
                        KillScore = 1;
                        break;
                    case ShipType.Constructor:
                    case ShipType.Sensor:
                        BuildScore = 11;
                        KillScore = 33;
                        break;
                    case ShipType.Command_Station:
                    case ShipType.Heavy_Defense:
                    case ShipType.Advanced_Factory:
                    case ShipType.Data_Center:
                    case ShipType.Launched_Missile:
                    case ShipType.Force_Field:
                        BuildScore = 203;
                        KillScore = 701;
                        break;
                    case ShipType.Mine:
                        BuildScore = 4;
                        KillScore = 12;
                        break;
                    case ShipType.Colony_Ship:
                    case ShipType.Resource:
                    case ShipType.Engineer:
                    case ShipType.Command_Post:
                    case ShipType.Transport:
                        BuildScore = 18;
                        KillScore = 73;
                        break;
                    case ShipType.Gate:
                    case ShipType.Advanced_Research:
                        BuildScore = 109;
                        KillScore = 356;
                        break;
                    case ShipType.Doomsday:
                    case ShipType.BrokenGolem:
                        BuildScore = 1201;
                        KillScore = 3414;
                        break;
                    case ShipType.Golem:
                        BuildScore = 8201;
                        KillScore = 16414;
                        break;

                    case ShipType.RallyPost:
                        BuildScore = 1;
                        KillScore = 1;
                        break;
                }
            }

            if (DatabaseContent.MobileMilitaryShipTypes.ContainsKey(ShipType) || IsStarship)
                CanBeTransported = true;

            // A zero score aborts construction. A level-zero type missing from the table above
            // keeps whatever score it already had, and that may be zero.
            if (BuildScore == 0)
                throw new Exception("BuildScore not set for " + Type);
            if (KillScore == 0)
                throw new Exception("KillScore not set for " + Type);
            if (BuiltViaDirectPlacement)
            {
                if (SelfBuildTime <= 0)
                {
                    // The note is only logged and construction continues, so the build rate below
                    // is still computed from the same SelfBuildTime.
                    System.IO.File.AppendAllText(Language.LanguageErrorsFile,
                      System.DateTime.Now + System.Environment.NewLine +
                      "-----------------------------------SelfBuildTime not set for " + Type +
                      ", which IS built via direct placement." + System.Environment.NewLine);
                }
                SelfQueueBuildRate = Mat.Zero;
                // Health per cycle, so building takes SelfBuildTime seconds. For example,
                // MaxHealth 60,000 with SelfBuildTime 20 and 10 cycles per second gives 300 per
                // cycle.
                SelfBuildRate = ((FInt)MaxHealth) / (SelfBuildTime * Configuration.CyclesPerSecond);
                SelfRepairRate = SelfBuildRate;
            }
            else if (IsExtendedMobileMilitary)
            {
                // Extended mobile military builds from a queue at rate 3. Every other queue-built
                // type uses rate 1, and its repair rate starts equal to it.
                SelfQueueBuildRate = (FInt)3;
                SelfRepairRate = SelfQueueBuildRate;
            }
            else if (IsStarship)
            {
                SelfQueueBuildRate = Mat.One;
                SelfRepairRate = SelfQueueBuildRate;
            }
            else if (ShipType == ShipType.Launched_Missile)
            {
                SelfQueueBuildRate = Mat.One;
                SelfRepairRate = SelfQueueBuildRate;
            }
            else
            {
                SelfQueueBuildRate = Mat.One;
                SelfRepairRate = SelfQueueBuildRate;

            }
            // The reverse mismatch: a build time given for a type that is not placed directly is
            // logged, but otherwise ignored.
            if (!BuiltViaDirectPlacement && SelfBuildTime > 0)
            {
                System.IO.File.AppendAllText(Language.LanguageErrorsFile,
                  System.DateTime.Now + System.Environment.NewLine +
                  "-----------------------------------SelfBuildTime set for " + Type +
                  ", which is NOT built via direct placement." + System.Environment.NewLine);
            }
            switch (Type)
            {
                case ForegroundObjectType.MercenaryFighter:
                case ForegroundObjectType.MercenaryBomber:
                case ForegroundObjectType.MercenaryCruiser:
                    // So that a Mercenary unit can be bought and repaired to battle-ready.
                    SelfQueueBuildRate *= 4;
                    SelfRepairRate = SelfQueueBuildRate;
                    break;
            }

            if (CanBeRepaired)
            {
                if (ShipType != ShipType.Golem && ShipType != ShipType.BrokenGolem)
                {
                    // The repair rate is multiplied by 12, then raised if needed so that a full
                    // repair takes at most 180 seconds. Golems keep the unmultiplied rate.
                    SelfRepairRate *= 12;
                    // For example, MaxHealth 1,000,000 at rate 12 with 10 cycles per second takes
                    // about 8,333 seconds. The rate is then raised to about 555 per cycle.
                    FInt SelfRawRepairTimeSeconds = MaxHealth / (SelfRepairRate * Configuration.CyclesPerSecond);
                    int FullRepairSecondsThreshold = SelfRawRepairTimeSeconds.IntValue;
                    if (FullRepairSecondsThreshold > 180)
                        SelfRepairRate = ((FInt)MaxHealth) / ((FInt)180 * Configuration.CyclesPerSecond);
                }
            }
            else
            {
                SelfRepairRate = Mat.Zero;
            }


            // Stationary types get an engine health of 200,000,000.
            if (MoveSpeed == 0)
                EngineHealth = 200000000;

            // Turrets get an attack bonus against launched missiles on top of any bonus set
            // earlier.
            if (IsTurret)
                SetAttackBonus(ShipType.Launched_Missile, FInt.FromParts(0, 200));

            // Turrets and starships are set here. The chain below can still change this, and any
            // BuyCategories clear it again later.
            if (IsTurret || IsStarship)
                CanPauseProduction = true; // For now

            // Heavy defenses, engineers, force fields and golems can pause production, except for
            // the listed object types. Types outside all three branches keep their earlier value,
            // except energy reactors, which are set to true.
            if (ShipType == ShipType.Heavy_Defense || ShipType == ShipType.Engineer || ShipType == ShipType.Force_Field ||
                ShipType == ShipType.Golem ||
                ShipType == ShipType.BrokenGolem)
            {
                switch (Type)
                {
                    case ForegroundObjectType.HarvesterExoShield:
                    case ForegroundObjectType.RadarJammer:
                    case ForegroundObjectType.RadarJammerII:
                    case ForegroundObjectType.PlanetaryShieldBooster:
                    case ForegroundObjectType.PlanetaryShieldInhibitor:
                    case ForegroundObjectType.BlackHoleMachine:
                    case ForegroundObjectType.ControlNodeAllowTeamControlOfShips:
                    case ForegroundObjectType.ControlNodeAutoBuildEngineerI:
                    case ForegroundObjectType.ControlNodeAutoBuildEngineerII:
                    case ForegroundObjectType.ControlNodeAutoBuildEngineerIII:
                    case ForegroundObjectType.ControlNodeAutoFRDMilitary:
                    case ForegroundObjectType.ControlNodeAutoFRDEngineers:
                    case ForegroundObjectType.ControlNodeFRDLimitedTo80000:
                    case ForegroundObjectType.ControlNodeAutoBuildRebuilders:
                    case ForegroundObjectType.ControlNodeEngineersDoNotAutoAssistAllies:
                    case ForegroundObjectType.ControlNodeEngineersDoNotAutoAssistQueues:
                    case ForegroundObjectType.ControlNodeMakeFormationOffsetsSticky:
                    case ForegroundObjectType.ControlNodeNoEvadeBehaviorOnFriendlyPlanets:
                    case ForegroundObjectType.ControlNodeMRSRepairedShipsStayAtMRS:
                    case ForegroundObjectType.ControlNodeEngineersPreferNonMilitary:
                    case ForegroundObjectType.ControlNodeSniperFocusFire:
                    case ForegroundObjectType.ControlNodeNonSniperFocusFire:
                    case ForegroundObjectType.ControlNodeDisableAutoManufactoryManagement:
                    case ForegroundObjectType.ControlNode_SinglePlanet_AutoBuildEngineerI:
                    case ForegroundObjectType.ControlNode_SinglePlanet_AutoBuildEngineerII:
                    case ForegroundObjectType.ControlNode_SinglePlanet_AutoBuildEngineerIII:
                    case ForegroundObjectType.ControlNode_SinglePlanet_AutoBuildRebuilders:
                    case ForegroundObjectType.ControlNodeNoRallyingToAlliedRallyPost:
                    case ForegroundObjectType.ControlNodeReclaimedShipsRallyToRallyPost:
                        CanPauseProduction = false; // Pausing would not work the way these ships work, so don't allow it.
                        break;
                    default:
                        CanPauseProduction = true;
                        break;
                }
            }
            else if (IsExtendedMobileMilitary)
            {
                CanPauseProduction = true;
            }
            else
            {
                switch (Type)
                {
                    case ForegroundObjectType.EnergyReactor:
                    case ForegroundObjectType.EnergyReactorII:
                    case ForegroundObjectType.EnergyReactorIII:
                        CanPauseProduction = true;
                        break;
                }
            }

            // Starships and golems are immune to shot reflection outright. Other types are immune
            // when GetIsImmune says the type is immune to itself.
            if (IsStarship)
                IsImmuneToShotReflection = true;
            else if (ShipType == ShipType.Golem)
                IsImmuneToShotReflection = true;
            else if (GetIsImmune(this, this))
                IsImmuneToShotReflection = true;

            if (IsImmuneToTachyonBeams && HasCloaking)
                IsOmittedFromAttackStrengthExport = true;

            // Huge-health or invincible types are left out of the attack-strength export, as are
            // mines and remains.
            if (MaxHealth >= 200000000 || IsInvincible)
                IsOmittedFromAttackStrengthExport = true;
            else
            if (ShipType == ShipType.Mine || ShipType == ShipType.Remains)
                IsOmittedFromAttackStrengthExport = true;

            // Types that teleport are immune to speed boosting.
            if (UsesTeleportation)
                ImmuneToSpeedBoosting = true;

            // For example, a level-5 turret becomes 6 and is capped to 5, and a level-2 starship
            // becomes 3. Level 0 stays 0.
            if (RelativeShipLevel < 0)
            {
                RelativeShipLevel = ShipLevel;
                if (RelativeShipLevel > 0)
                {
                    if (IsStarship || IsTurret)
                        RelativeShipLevel++;
                    if (RelativeShipLevel > 5)
                        RelativeShipLevel = 5;
                }
            }
            // Runs after every other CanPauseProduction step, so any type with a buy category can
            // never pause production.
            if (BuyCategories.Length > 0)
                CanPauseProduction = false;

            // Truncated tenth of EnergyUse: 100 gives 10, and 5 gives 0, which is then raised to
            // 1. An EnergyUse of 0 stays 0.
            LowPowerEnergyUse = ((FInt)EnergyUse / (FInt)10).IntValue;
            if (LowPowerEnergyUse < 1 && EnergyUse >= 1)
                LowPowerEnergyUse = 1;

            // Uses MaxHealth after the fivefold boost.
            if (StartingHealth <= 0)
                StartingHealth = MaxHealth;


            // set per planet kill cap, based on:
            //  ClusterAttackPenalty
            //  number of ships in the cluster (variable)

            if (ClusterAttackPenalty > 0)
            {
                // The cap starts at 1 and counts upward while x times ClusterAttackPenalty divided
                // by the cap, times the cap plus one, is still at least x.
                AIPerPlanetShipCap = 1;
                FInt x = (FInt)100000;
                FInt oneAboveMIntoClusterAttackPenalty;
                FInt m;
                do
                {
                    m = (FInt)AIPerPlanetShipCap + 1;
                    oneAboveMIntoClusterAttackPenalty = ClusterAttackPenalty / (m - 1);
                    // For example, with a penalty of one half: cap 1 gives 100,000, which is not
                    // below x, so the cap becomes 2. Cap 2 gives 75,000, the loop stops, and the
                    // cap stays at 2.
                    FInt temp = x * oneAboveMIntoClusterAttackPenalty * m; // must be above x

                    // keep on increasing m until the cap expression goes under x
                    if (temp >= x)
                        AIPerPlanetShipCap++;
                    else
                        break;
                } while (true);
            }

            // Command stations, command posts and command station cores are marked as guarded
            // units.
            switch (ShipType)
            {
                case ShipType.Command_Station:
                case ShipType.Command_Post:
                case ShipType.Command_Station_Core:
                    IsGuardedUnit = true;
                    break;

            }
            // The listed infrastructure types and every starship become immune to paralysis
            // attacks.
            switch (ShipType)
            {
                case ShipType.Constructor:
                case ShipType.Command_Station:
                case ShipType.Resource:
                case ShipType.Sensor:
                case ShipType.Heavy_Defense:
                case ShipType.Gate:
                case ShipType.Command_Post:
                case ShipType.Astro_Train:
                case ShipType.Mine:
                case ShipType.Data_Center:
                case ShipType.Doomsday:
                case ShipType.Launched_Missile:
                case ShipType.Force_Field:
                case ShipType.Transport:
                case ShipType.Golem:
                case ShipType.BrokenGolem:
                case ShipType.RallyPost:
                    IsImmuneToParalysisAttacks = true;
                    break;
                default:
                    if (IsStarship)
                        IsImmuneToParalysisAttacks = true;
                    break;
            }

            switch (ShipType)
            {
                case ShipType.Mine:
                case ShipType.Remains:
                    IsImmuneToForceFields = true;
                    CanBeProtected = false;
                    break;
            }
            if (ShipType == ShipType.Astro_Train || ShipType == ShipType.Golem)
                IsImmuneToBlackHoleMachines = true;

            // Matches on the text of the enum name, so any type whose name contains "Zenith" gets
            // the green explosion.
            if (Type.ToString().Contains("Zenith") || ShipType == ShipType.Alien_Starship)
            {
                SelfExplosionType = ForegroundObjectType.ExplosionLargeGreen;
            }

            // This runs before the DropsOnDeath step below. Types that become immune to
            // reclamation only there do not get these bonuses.
            if (IsImmuneToReclamation)
            {
                // Give the indiginous ships a boost.
                if (AttackPower > 0)
                {
                    SetAttackBonus(ShipType.Parasite, FInt.FromParts(0, 200));
                    SetAttackBonus(ShipType.Raid_Starship, FInt.FromParts(0, 200));
                }
            }
            if (DropsOnDeath != ForegroundObjectType.None)
                IsImmuneToReclamation = true;

            // Large types (radius 256 or more) and force fields cannot be translocated.
            if (LoneUnitRadius >= 256 || ShipType == ShipType.Force_Field)
                IsImmuneToTranslocation = true;

            if (NumberTractorBeams > 0)
                DoesTryTractorBeams = true;

            // Rebuilders, remains cleaners, area repairers and engineers have the AI hide them at
            // the nearest command post.
            if (RebuildsShips || CleansUpRemains || RepairsAllNearby || EngineeringRange > 0)
                AIHidesAtNearestCommandPost = true;


            // Any support ability, or being a command station, turns on DoesTryOtherFind.
            if (ShieldBoostRange > 0 || MunitionsBoostRange > 0 || CloakingBoostRange > 0 || TachyonBeamRange > 0 ||
              MobileRepairTugBelowPercent > 0 ||
              RebuildsShips || CleansUpRemains || RepairsAllNearby || EngineeringRange > 0 ||
              ShipType == ShipType.Command_Station)
            {
                DoesTryOtherFind = true;
            }
            if (AttackPower <= 0)
                IsDangerousShip = false;
            else
            {
                switch (ShipType)
                {
                    case ShipType.Mine:
                    case ShipType.Astro_Train:
                    case ShipType.Remains:
                        IsDangerousShip = false;
                        break;
                }
            }
            // The table must hold at least twice MoveSpeed entries. With a table of length 100,
            // for example, a speed of 50 passes and 51 throws.
            if (MoveSpeed + MoveSpeed > DatabaseContent.DecelerationRangeTable1.Length)
                throw new Exception("DecelerationRangeTable too small for ship speed: " + MoveSpeed + "!");

            // Types that must keep acting even when idle are never put in cold storage. The two
            // switches below add fixed ship types and object types to this.
            if (AlwaysGetsProcessed || EngineeringRange > 0 || AIUsesNonCombatTactics || IsRegenerator || HasInterplanetaryEffect ||
              RebuildsShips || RepairsAllNearby || IsWarpGateReinforce || IsWarpGateWave ||
              SpeedBoostCount > 0 || TachyonBeamRange > 0 || InstaKillsCloakedShips)
            {
                CanBePutInColdStorage = false;
            }
            switch (ShipType)
            {
                case ShipType.Command_Station:
                case ShipType.Command_Post:
                case ShipType.Remains:
                case ShipType.Command_Station_Core:
                    CanBePutInColdStorage = false;
                    break;
            }
            switch (Type)
            {
                case ForegroundObjectType.SpecialForcesCommandPost:
                case ForegroundObjectType.AstroTrainStation:
                case ForegroundObjectType.PlanetaryCloaker:
                case ForegroundObjectType.AttritionEmitter:
                case ForegroundObjectType.AITroopAccelerator:
                case ForegroundObjectType.AlarmPost:
                case ForegroundObjectType.AlarmPostSpecialForces:
                case ForegroundObjectType.GravityDrillStation:
                case ForegroundObjectType.AICoProcessor:
                    CanBePutInColdStorage = false;
                    break;
            }
            // Golems and starships patrol at random when they have no targets.
            if (ShipType == ShipType.Golem)
                PatrolsAtRandomWhenNoTargets = true;

            if (IsStarship)
                PatrolsAtRandomWhenNoTargets = true;

            // Extended mobile military that is not a planetary roamer can be put in cold storage
            // only while guarding.
            if (IsExtendedMobileMilitary && !IsPlanetaryRoamer)
                IsColdStorageOnlyWhenGuard = true;

            // For types with health of 1,000,000,000 or more, any auto-target level other than
            // None is lowered to DirectOnly.
            if (MaxHealth >= 1000000000 && PlayerAutoTargetLevel != PlayerAutoTargetLevel.None)
                PlayerAutoTargetLevel = PlayerAutoTargetLevel.DirectOnly;

            // Ship modules get a fixed set of flags here. Steps above, such as the summary icon,
            // collision priority, engine health and repair rate, already used the MoveSpeed and
            // CanBeRepaired values that InitializeType left.
            if (ShipType == ShipType.ShipModule)
            {
                IsOmittedFromAttackStrengthExport = true;
                IsOmittedFromPlanetarySummaryGuide = true;
                IsImmuneToReclamation = true;
                ImmuneToBeingInstaKilled = true;
                IsImmuneToTractorBeams = true;
                IsImmuneToAreaOfEffectDamage = true;
                MoveSpeed = 0;
                UsesShipCap = false;
                CanBeRepaired = true;
            }

            // Types with attachment points cannot receive construction assistance while under
            // fire.
            if (ShipAttachmentPoints != null && ShipAttachmentPoints.Length > 0)
                CanReceiveConstructionAssistanceUnderFire = false;

            if (ShipType == ShipType.Constructor)
                CannotBePlacedInIconGroup = true;

            // Force field creators are immune to tractor beams.
            if (CreatesForceField)
                IsImmuneToTractorBeams = true;
            if (AIHuntsHumanHomeCommandStations)
                AIUniqueBehavior = true;

            // Command stations retry their protections right after losing force field protection.
            if (ShipType == ShipType.Command_Station)
                RetryProtectionsImmediatelyAfterLosingForcefieldProtections = true; // applies to exoshield, planetary field, and command station shield.

            // Runs last, after all ranges, flags and bonuses have been derived.
            InitializeBasicFirePower();
        }

    } // End of ForegroundUnitType class.

} // End of namespace AIWar
