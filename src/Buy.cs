/*
 * Builds, for one purchase category, the list of unit types that can be bought under it, along
 * with localized button, name and description text and a group tag. The constructor stores the
 * caller's AI settings and unlock sets, then InitializeType picks the unit list for the category.
 * Before choosing, it folds many categories into core ones when the buyer is The_Core AI. Every
 * unit passes through AddSubType, which for AI buyers may drop units under the Zenith Descendant
 * rule or the unlock sets. Game options are read once, at construction, so later option changes
 * leave an existing instance's list as it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using SlimDX;
using SlimDX.Direct3D9;

using Color = System.Drawing.Color;

using Font = System.Drawing.Font;


namespace AIWar
{
    /// <summary>
    /// One instance per category and buyer. The public fields are the result, and they are filled
    /// entirely during construction. Nothing in this class writes to them afterwards.
    /// </summary>
    public class Buy
    {
        /// <summary>
        /// The category the caller asked for. It stays unchanged even when The_Core remapping makes
        /// InitializeType build another category's list. AddSubType's Zenith Descendant rule reads
        /// this field, not the remapped copy.
        /// </summary>
        public BuyCategory Type;
        public string Name;
        public string Description;
        public string ButtonText;
        /// <summary>
        /// A fixed tag string chosen per case and shared across related categories: Economy,
        /// Constructors, Defense, Turret, both control-node cases and Omnipotent all use Command.
        /// It stays null wherever the labels do.
        /// </summary>
        public string Group;
        /// <summary>
        /// Bonus ship types the AI has unlocked, used as a set through ContainsKey only; the bool
        /// values are not read here. When null, or when the buyer is not AI, AddSubType skips this
        /// filter. When non-null but empty, every bonus ship without niche text is rejected.
        /// </summary>
        public Dictionary<ShipType, bool> UnlockedBonusShipTypes;
        /// <summary>
        /// Core bonus unit types the AI has unlocked, also read only through ContainsKey. Unlike
        /// UnlockedBonusShipTypes, an empty dictionary turns this filter off, because AddSubType
        /// also requires Count &gt; 0 before it rejects anything.
        /// </summary>
        public Dictionary<ForegroundObjectType, bool> UnlockedCoreBonusTypes;

        /// <summary>
        /// The resulting purchase list. The field initializer creates it before the constructor
        /// body runs, so AddSubType can append during InitializeType. Duplicates are kept and order
        /// follows the calls: a type passed four times, and not filtered, appears four times.
        /// </summary>
        public List<ForegroundObjectType> SubTypes = new List<ForegroundObjectType>();

        public bool IsForAI;
        public bool IsForAIReinforcements;

        /// <summary>
        /// Starts at Mat.Zero from the initializer, but the constructor always overwrites it with
        /// the caller's value. Only the AstroTrains cases read it, comparing it against 5 and 6.
        /// </summary>
        public FInt AIDifficulty = Mat.Zero;
        public AIType AIType;
        /// <summary>
        /// Per-AI-type data that the constructor looks up in AITypeData.Dictionary. It stays null
        /// if the AIType has no entry, so the StarshipCore case checks for null before reading
        /// IsHarder.
        /// </summary>
        public AITypeData AIData;

        /// <summary>
        /// Categories nested under this one. Only IthruIII fills it, with Mark I, II and III. Every
        /// other case gets an empty array from the fallback at the end of InitializeType, so
        /// readers never see null after construction.
        /// </summary>
        public BuyCategory[] SubCategories;
        public Buy[] SubCategoryBuys;


        /// <summary>
        /// Assigns every field before calling InitializeType, and that order matters. AddSubType
        /// reads IsForAI, AIType and both unlock dictionaries, and some cases read AIDifficulty and
        /// AIData. Building the list earlier would see only default values and skip the AI rules.
        /// </summary>
        public Buy(BuyCategory Type, bool IsForAI, bool IsForAIReinforcements, FInt AIDifficulty, AIType AIType, Dictionary<ShipType, bool> UnlockedBonusShipTypes, Dictionary<ForegroundObjectType, bool> UnlockedCoreBonusTypes)
        {
            this.Type = Type;
            this.IsForAI = IsForAI;
            this.AIDifficulty = AIDifficulty;
            this.AIType = AIType;
            this.IsForAIReinforcements = IsForAIReinforcements;
            this.UnlockedBonusShipTypes = UnlockedBonusShipTypes;
            this.UnlockedCoreBonusTypes = UnlockedCoreBonusTypes;
            // Checked with ContainsKey first, so an AIType without an entry leaves AIData null
            // instead of reaching the indexer.
            if (AITypeData.Dictionary.ContainsKey(AIType))
            {
                AIData = AITypeData.Dictionary[AIType];
            }
            // Must be the last step, because everything it reads has been assigned above.
            InitializeType();
        }

        /// <summary>
        /// Works in two stages. First, a local copy of the category may be replaced by a core
        /// category when the buyer is The_Core. Then one switch on that copy sets the labels and
        /// group and feeds each unit type through AddSubType. A category with no case leaves
        /// SubTypes empty and the labels null. Finally, SubCategories gets an empty array if no
        /// case set it.
        /// </summary>
        private void InitializeType()
        {
            #region Maping behaviours for core

            // A copy, so the remapping below changes only which list is built; the Type field
            // keeps the requested category.
            BuyCategory T = Type;
            // Only The_Core AI buyers are remapped. A player buyer, or any other AI type, builds
            // the list for exactly the requested category.
            if (IsForAI && AIType==AIWar.AIType.The_Core)
            {
                // The listed fleet categories collapse into four targets: Core, StarshipIV,
                // TurretCore and WormholeDefenseCore. For example, BomberII and StealthIV both
                // become Core. Unlisted categories, such as Economy, Command or the Zenith tiers,
                // leave this switch with T unchanged.
                switch (T)
                {
                    // Every Mark tier becomes Core, as do every Explosive, Parasite, Bomber and
                    // Stealth tier below. The Core case sets the Core labels and group, so a
                    // The_Core Buy created for Mark II shows the Core name and lists only core
                    // unit types.
                    case BuyCategory.I:
                        {
                            T = BuyCategory.Core;
                            break;
                        }
                    case BuyCategory.II:
                        T = BuyCategory.Core;
                        break;
                    case BuyCategory.III:
                        T = BuyCategory.Core;
                        break;
                    case BuyCategory.IV:
                        T = BuyCategory.Core;
                        break;

                    case BuyCategory.ExplosiveI:
                        T = BuyCategory.Core;
                        break;
                    case BuyCategory.ExplosiveII:
                        T = BuyCategory.Core;
                        break;
                    case BuyCategory.ExplosiveIII:
                        T = BuyCategory.Core;
                        break;
                    case BuyCategory.ExplosiveIV:
                        T = BuyCategory.Core;
                        break;
                    case BuyCategory.ParasiteI:
                        T = BuyCategory.Core;
                        break;
                    case BuyCategory.ParasiteII:
                        T = BuyCategory.Core;
                        break;
                    case BuyCategory.ParasiteIII:
                        T = BuyCategory.Core;
                        break;
                    case BuyCategory.ParasiteIV:
                        T = BuyCategory.Core;
                        break;
                    case BuyCategory.BomberI:
                        T = BuyCategory.Core;
                        break;
                    case BuyCategory.BomberII:
                        T = BuyCategory.Core;
                        break;
                    case BuyCategory.BomberIII:
                        T = BuyCategory.Core;
                        break;
                    case BuyCategory.BomberIV:
                        T = BuyCategory.Core;
                        break;
                    case BuyCategory.StealthI:
                        T = BuyCategory.Core;
                        break;
                    case BuyCategory.StealthII:
                        T = BuyCategory.Core;
                        break;
                    case BuyCategory.StealthIII:
                        T = BuyCategory.Core;
                        break;
                    case BuyCategory.StealthIV:
                        T = BuyCategory.Core;
                        break;
                    // Starship tiers go to StarshipIV, not StarshipCore. StarshipIV sets no
                    // labels, so a The_Core Buy for any starship tier keeps null labels and lists
                    // raid, leech, Zinth and Spire starships.
                    case BuyCategory.StarshipI:
                        T = BuyCategory.StarshipIV;
                        break;
                    case BuyCategory.StarshipII:
                        T = BuyCategory.StarshipIV;
                        break;
                    case BuyCategory.StarshipIII:
                        T = BuyCategory.StarshipIV;
                        break;
                    case BuyCategory.StarshipIV:
                        T = BuyCategory.StarshipIV;
                        break;
                    // Turret tiers go to TurretCore, whose weighted list gives CoreTurret 60 of up
                    // to 126 entries.
                    case BuyCategory.TurretI:
                        T = BuyCategory.TurretCore;
                        break;
                    case BuyCategory.TurretII:
                        T = BuyCategory.TurretCore;
                        break;
                    case BuyCategory.TurretIII:
                        T = BuyCategory.TurretCore;
                        break;
                    case BuyCategory.TurretIV:
                        T = BuyCategory.TurretCore;
                        break;
                    // Both wormhole defense tiers go to WormholeDefenseCore, which uses the
                    // stealth tachyon emitter and the Mark III tractor beam turret instead.
                    case BuyCategory.WormholeDefenseI:
                        T = BuyCategory.WormholeDefenseCore;
                        break;
                    case BuyCategory.WormholeDefenseII:
                        T = BuyCategory.WormholeDefenseCore;
                        break;
                    
                }
            }
            #endregion Maping behaviours for core
            // Every case reads the shared GameForm.Instance.Options at this moment. Feature flags
            // gate individual AddSubType calls, so a disabled feature leaves those types out
            // without adding any substitute, except where an else branch picks an alternative.
            switch (T)
            {
                #region I Tips & Radar
                case BuyCategory.I:

                    //Normal Fleet Buys:
                    if (!IsForAI)
                    {
                        // Scouts are player-only: AI buyers never get ScoutDrone, and players get
                        // it only with cloaking on. Marks II to IV follow the same pattern with
                        // ArmoredScout, StealthScout and TachyonScout.
                        if (GameForm.Instance.Options.HasCloaking)
                        {
                            AddSubType(ForegroundObjectType.ScoutDrone);
                        }
                    }

                    AddSubType(ForegroundObjectType.Fighter);
                    AddSubType(ForegroundObjectType.Bomber);
                    AddSubType(ForegroundObjectType.MissileShip);
                    AddSubType(ForegroundObjectType.Raider);
                    AddSubType(ForegroundObjectType.LazerGatling);
                    AddSubType(ForegroundObjectType.DeflectorDrone);
                    AddSubType(ForegroundObjectType.SpaceTank);
                    AddSubType(ForegroundObjectType.ArmorShip);
                    AddSubType(ForegroundObjectType.AntiArmorShip);
                    AddSubType(ForegroundObjectType.MLRS);
                    // The teleporting pair shares one gate, so both appear or neither does.
                    if (GameForm.Instance.Options.HasTeleporting)
                    {
                        AddSubType(ForegroundObjectType.TeleportRaider);
                        AddSubType(ForegroundObjectType.TeleportBattleStation);
                    }
                    AddSubType(ForegroundObjectType.BulletproofFighter);
                    AddSubType(ForegroundObjectType.ElectricShuttle);
                    AddSubType(ForegroundObjectType.Sniper);
                    AddSubType(ForegroundObjectType.ShieldBearer);
                    if (GameForm.Instance.Options.HasParasites)
                    {
                        AddSubType(ForegroundObjectType.Parasite);
                    }
                    AddSubType(ForegroundObjectType.VorticularCutlass);
                    AddSubType(ForegroundObjectType.Spider);
                    AddSubType(ForegroundObjectType.Infiltrator);
                    AddSubType(ForegroundObjectType.VampireClaw);
                    AddSubType(ForegroundObjectType.EyeBot);
                    AddSubType(ForegroundObjectType.MunitionsBooster);
                    // A nested gate: EtherJet needs both cloaking and tractor beams, while the
                    // other four cloaked ships need cloaking alone. With cloaking off, the tractor
                    // beam setting makes no difference here.
                    if (GameForm.Instance.Options.HasCloaking)
                    {
                        AddSubType(ForegroundObjectType.Raptor);
                        AddSubType(ForegroundObjectType.AutocannonMinipod);
                        AddSubType(ForegroundObjectType.SpacePlane);
                        if (GameForm.Instance.Options.HasTractorBeams)
                        {
                            AddSubType(ForegroundObjectType.EtherJet);
                        }
                        AddSubType(ForegroundObjectType.MicroFighter);
                    }
                    // The fourteen expansion ships are added only when EnabledExpansions holds key
                    // 1. For a Zenith Descendant AI, this block supplies every entry: only the
                    // nine types here whose names contain Zenith survive the name rule in
                    // AddSubType, and no type outside this block has such a name.
                    if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        AddSubType(ForegroundObjectType.ZenithBombardment);
                        AddSubType(ForegroundObjectType.ZenithAutoBomb);
                        AddSubType(ForegroundObjectType.GrenadeLauncher);
                        AddSubType(ForegroundObjectType.ZenithElectricBomber);
                        AddSubType(ForegroundObjectType.SentinelFrigate);
                        AddSubType(ForegroundObjectType.ZenithMirror);
                        AddSubType(ForegroundObjectType.ZenithParalyzer);
                        AddSubType(ForegroundObjectType.ShieldBooster);
                        AddSubType(ForegroundObjectType.ZenithBeamFrigate);
                        AddSubType(ForegroundObjectType.ZenithChameleon);
                        AddSubType(ForegroundObjectType.ZenithPolarizer);
                        AddSubType(ForegroundObjectType.ZenithViralShredder);
                        AddSubType(ForegroundObjectType.ImpulseReactionEmitter);
                        AddSubType(ForegroundObjectType.AcidSprayer);
                    }
                    break;
                #endregion I Tips & Radar
                #region II Fire & Support
                // The four Mark cases are parallel lists, type for type. A type added to one tier
                // is absent from the others unless added there too; Mark II's player-only scout is
                // ArmoredScout.
                case BuyCategory.II:

                    //Normal Fleet Buys:
                    if (!IsForAI)
                    {
                        if (GameForm.Instance.Options.HasCloaking)
                        {
                            AddSubType(ForegroundObjectType.ArmoredScout);
                        }
                    }
                    AddSubType(ForegroundObjectType.FighterII);
                    AddSubType(ForegroundObjectType.BomberII);
                    AddSubType(ForegroundObjectType.MissileShipII);
                    AddSubType(ForegroundObjectType.RaiderII);
                    AddSubType(ForegroundObjectType.LazerGatlingII);
                    AddSubType(ForegroundObjectType.DeflectorDroneII);
                    AddSubType(ForegroundObjectType.SpaceTankII);
                    AddSubType(ForegroundObjectType.ArmorShipII);
                    AddSubType(ForegroundObjectType.AntiArmorShipII);
                    AddSubType(ForegroundObjectType.MLRSII);
                    if (GameForm.Instance.Options.HasTeleporting)
                    {
                        AddSubType(ForegroundObjectType.TeleportRaiderII);
                        AddSubType(ForegroundObjectType.TeleportBattleStationII);
                    }
                    AddSubType(ForegroundObjectType.BulletproofFighterII);
                    AddSubType(ForegroundObjectType.ElectricShuttleII);
                    AddSubType(ForegroundObjectType.SniperII);
                    AddSubType(ForegroundObjectType.ShieldBearerII);
                    if (GameForm.Instance.Options.HasParasites)
                    {
                        AddSubType(ForegroundObjectType.ParasiteII);
                    }
                    AddSubType(ForegroundObjectType.VorticularCutlassII);
                    AddSubType(ForegroundObjectType.SpiderII);
                    AddSubType(ForegroundObjectType.InfiltratorII);
                    AddSubType(ForegroundObjectType.VampireClawII);
                    AddSubType(ForegroundObjectType.EyeBotII);
                    AddSubType(ForegroundObjectType.MunitionsBoosterII);
                    if (GameForm.Instance.Options.HasCloaking)
                    {
                        AddSubType(ForegroundObjectType.RaptorII);
                        AddSubType(ForegroundObjectType.AutocannonMinipodII);
                        AddSubType(ForegroundObjectType.SpacePlaneII);
                        if (GameForm.Instance.Options.HasTractorBeams)
                        {
                            AddSubType(ForegroundObjectType.EtherJetII);
                        }
                        AddSubType(ForegroundObjectType.MicroFighterII);
                    }
                    if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        AddSubType(ForegroundObjectType.ZenithBombardmentII);
                        AddSubType(ForegroundObjectType.ZenithAutoBombII);
                        AddSubType(ForegroundObjectType.GrenadeLauncherII);
                        AddSubType(ForegroundObjectType.ZenithElectricBomberII);
                        AddSubType(ForegroundObjectType.SentinelFrigateII);
                        AddSubType(ForegroundObjectType.ZenithMirrorII);
                        AddSubType(ForegroundObjectType.ZenithParalyzerII);
                        AddSubType(ForegroundObjectType.ShieldBoosterII);
                        AddSubType(ForegroundObjectType.ZenithBeamFrigateII);
                        AddSubType(ForegroundObjectType.ZenithChameleonII);
                        AddSubType(ForegroundObjectType.ZenithPolarizerII);
                        AddSubType(ForegroundObjectType.ZenithViralShredderII);
                        AddSubType(ForegroundObjectType.ImpulseReactionEmitterII);
                        AddSubType(ForegroundObjectType.AcidSprayerII);
                    }
                    break;
                #endregion II Fire & Support
                #region III Advanced Weaponry
                case BuyCategory.III:

                    //Normal Fleet Buys:
                    if (!IsForAI)
                    {
                        if (GameForm.Instance.Options.HasCloaking)
                        {
                            AddSubType(ForegroundObjectType.StealthScout);
                        }
                    }
                    AddSubType(ForegroundObjectType.FighterIII);
                    AddSubType(ForegroundObjectType.BomberIII);
                    AddSubType(ForegroundObjectType.Cruiser);
                    AddSubType(ForegroundObjectType.RaiderIII);
                    AddSubType(ForegroundObjectType.LazerGatlingIII);
                    AddSubType(ForegroundObjectType.DeflectorDroneIII);
                    AddSubType(ForegroundObjectType.SpaceTankIII);
                    AddSubType(ForegroundObjectType.ArmorShipIII);
                    AddSubType(ForegroundObjectType.AntiArmorShipIII);
                    AddSubType(ForegroundObjectType.MLRSIII);
                    if (GameForm.Instance.Options.HasTeleporting)
                    {
                        AddSubType(ForegroundObjectType.TeleportRaiderIII);
                        AddSubType(ForegroundObjectType.TeleportBattleStationIII);
                    }
                    AddSubType(ForegroundObjectType.BulletproofFighterIII);
                    AddSubType(ForegroundObjectType.ElectricShuttleIII);
                    AddSubType(ForegroundObjectType.SniperIII);
                    AddSubType(ForegroundObjectType.ShieldBearerIII);
                    if (GameForm.Instance.Options.HasParasites)
                    {
                        AddSubType(ForegroundObjectType.ParasiteIII);
                    }
                    AddSubType(ForegroundObjectType.VorticularCutlassIII);
                    AddSubType(ForegroundObjectType.SpiderIII);
                    AddSubType(ForegroundObjectType.InfiltratorIII);
                    AddSubType(ForegroundObjectType.VampireClawIII);
                    AddSubType(ForegroundObjectType.EyeBotIII);
                    AddSubType(ForegroundObjectType.MunitionsBoosterIII);
                    if (GameForm.Instance.Options.HasCloaking)
                    {
                        AddSubType(ForegroundObjectType.RaptorIII);
                        AddSubType(ForegroundObjectType.AutocannonMinipodIII);
                        AddSubType(ForegroundObjectType.SpacePlaneIII);
                        if (GameForm.Instance.Options.HasTractorBeams)
                        {
                            AddSubType(ForegroundObjectType.EtherJetIII);
                        }
                        AddSubType(ForegroundObjectType.MicroFighterIII);
                    }
                    if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        AddSubType(ForegroundObjectType.ZenithBombardmentIII);
                        AddSubType(ForegroundObjectType.ZenithAutoBombIII);
                        AddSubType(ForegroundObjectType.GrenadeLauncherIII);
                        AddSubType(ForegroundObjectType.ZenithElectricBomberIII);
                        AddSubType(ForegroundObjectType.SentinelFrigateIII);
                        AddSubType(ForegroundObjectType.ZenithMirrorIII);
                        AddSubType(ForegroundObjectType.ZenithParalyzerIII);
                        AddSubType(ForegroundObjectType.ShieldBoosterIII);
                        AddSubType(ForegroundObjectType.ZenithBeamFrigateIII);
                        AddSubType(ForegroundObjectType.ZenithChameleonIII);
                        AddSubType(ForegroundObjectType.ZenithPolarizerIII);
                        AddSubType(ForegroundObjectType.ZenithViralShredderIII);
                        AddSubType(ForegroundObjectType.ImpulseReactionEmitterIII);
                        AddSubType(ForegroundObjectType.AcidSprayerIII);
                    }
                    break;
                #endregion III Advanced Weaponry
                #region IV Reapers
                // Mark IV is the only Mark tier that sets labels and a group, using the MarkIV
                // language keys and the AdvancedFactory group. For The_Core this case is never
                // reached, because IV is remapped to Core.
                case BuyCategory.IV:
                    // Keys follow a fixed prefix pattern, B for ButtonText, N for Name and D for
                    // Description, and every localized case below uses the same pattern.
                    ButtonText = Language.Current.GetValue("BMarkIV");
                    Name = Language.Current.GetValue("NMarkIV");
                    Description = Language.Current.GetValue("DMarkIV");
                    Group = "AdvancedFactory";
                    if (!IsForAI)
                    {
                        if (GameForm.Instance.Options.HasCloaking)
                        {
                            AddSubType(ForegroundObjectType.TachyonScout);
                        }
                    }
                    //Normal Fleet Buys:
                    AddSubType(ForegroundObjectType.FighterIV);

                    AddSubType(ForegroundObjectType.BomberIV);
                    // CruiserIV takes the slot that MissileShip holds at Mark I, as Cruiser does
                    // at Mark III.
                    AddSubType(ForegroundObjectType.CruiserIV);

                    AddSubType(ForegroundObjectType.RaiderIV);
                    AddSubType(ForegroundObjectType.LazerGatlingIV);
                    AddSubType(ForegroundObjectType.DeflectorDroneIV);
                    AddSubType(ForegroundObjectType.SpaceTankIV);
                    AddSubType(ForegroundObjectType.ArmorShipIV);
                    AddSubType(ForegroundObjectType.AntiArmorShipIV);
                    AddSubType(ForegroundObjectType.MLRSIV);
                    if (GameForm.Instance.Options.HasTeleporting)
                    {
                        AddSubType(ForegroundObjectType.TeleportRaiderIV);
                        AddSubType(ForegroundObjectType.TeleportBattleStationIV);
                    }
                    AddSubType(ForegroundObjectType.BulletproofFighterIV);
                    AddSubType(ForegroundObjectType.ElectricShuttleIV);
                    AddSubType(ForegroundObjectType.SniperIV);
                    AddSubType(ForegroundObjectType.ShieldBearerIV);
                    if (GameForm.Instance.Options.HasParasites)
                    {
                        AddSubType(ForegroundObjectType.ParasiteIV);
                    }
                    AddSubType(ForegroundObjectType.VorticularCutlassIV);
                    AddSubType(ForegroundObjectType.SpiderIV);
                    AddSubType(ForegroundObjectType.InfiltratorIV);
                    AddSubType(ForegroundObjectType.VampireClawIV);
                    AddSubType(ForegroundObjectType.EyeBotIV);
                    AddSubType(ForegroundObjectType.MunitionsBoosterIV);
                    if (GameForm.Instance.Options.HasCloaking)
                    {
                        AddSubType(ForegroundObjectType.RaptorIV);
                        AddSubType(ForegroundObjectType.AutocannonMinipodIV);
                        AddSubType(ForegroundObjectType.SpacePlaneIV);
                        if (GameForm.Instance.Options.HasTractorBeams)
                        {
                            AddSubType(ForegroundObjectType.EtherJetIV);
                        }
                        AddSubType(ForegroundObjectType.MicroFighterIV);
                    }
                    if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        AddSubType(ForegroundObjectType.ZenithBombardmentIV);
                        AddSubType(ForegroundObjectType.ZenithAutoBombIV);
                        AddSubType(ForegroundObjectType.GrenadeLauncherIV);
                        AddSubType(ForegroundObjectType.ZenithElectricBomberIV);
                        AddSubType(ForegroundObjectType.SentinelFrigateIV);
                        AddSubType(ForegroundObjectType.ZenithMirrorIV);
                        AddSubType(ForegroundObjectType.ZenithParalyzerIV);
                        AddSubType(ForegroundObjectType.ShieldBoosterIV);
                        AddSubType(ForegroundObjectType.ZenithBeamFrigateIV);
                        AddSubType(ForegroundObjectType.ZenithChameleonIV);
                        AddSubType(ForegroundObjectType.ZenithPolarizerIV);
                        AddSubType(ForegroundObjectType.ZenithViralShredderIV);
                        AddSubType(ForegroundObjectType.ImpulseReactionEmitterIV);
                        AddSubType(ForegroundObjectType.AcidSprayerIV);
                    }
                    
                    break;
                #endregion IV Reapers
                #region Economy
                // Economy mixes engineers, harvesters, manufactories, labs and reactors. Only
                // EngineerDroneIII is gated, by cloaking, besides the either-or pair below.
                case BuyCategory.Economy:
                    //Engineer Buys:
                    ButtonText = Language.Current.GetValue("BEconomic");
                    Name = Language.Current.GetValue("NEconomic");
                    Description = Language.Current.GetValue("DEconomic");
                    Group = "Command";

                    AddSubType(ForegroundObjectType.EngineerDrone);
                    AddSubType(ForegroundObjectType.EngineerDroneII);
                    if (GameForm.Instance.Options.HasCloaking)
                    {
                        AddSubType(ForegroundObjectType.EngineerDroneIII);
                    }
                    AddSubType(ForegroundObjectType.MetalHarvester);
                    AddSubType(ForegroundObjectType.MetalManufactory);
                    AddSubType(ForegroundObjectType.CrystalHarvester);
                    AddSubType(ForegroundObjectType.CrystalManufactory);
                    AddSubType(ForegroundObjectType.ScienceLab);
                    AddSubType(ForegroundObjectType.ScienceLabII);
                    AddSubType(ForegroundObjectType.EnergyReactor);
                    AddSubType(ForegroundObjectType.EnergyReactorII);
                    AddSubType(ForegroundObjectType.EnergyReactorIII);
                    // An either-or pair: with cloaking, CleanupDrone and MineLayer; without it,
                    // the NonCloaked cleanup drone and remains rebuilder. Two of the four are
                    // added either way, before AI filtering. RemainsRebuilders below makes the
                    // same split with MineLayer and RemainsRebuilderNonCloaked.
                    if (GameForm.Instance.Options.HasCloaking)
                    {
                        AddSubType(ForegroundObjectType.CleanupDrone);
                        AddSubType(ForegroundObjectType.MineLayer);
                    }
                    else
                    {
                        AddSubType(ForegroundObjectType.CleanupDroneNonCloaked);
                        AddSubType(ForegroundObjectType.RemainsRebuilderNonCloaked);
                    }
                    break;
                #endregion Economy
                #region Constructors
                // Only StarshipConstructor is gated, by the starships option; the other five
                // constructors are always offered.
                case BuyCategory.Constructors:
                    //Constructor Buys:
                    ButtonText = Language.Current.GetValue("BConstructor");
                    Name = Language.Current.GetValue("NConstructor");
                    Description = Language.Current.GetValue("DConstructor");
                    Group = "Command";
                    AddSubType(ForegroundObjectType.ColonyShip);
                    AddSubType(ForegroundObjectType.SpaceDock);
                    AddSubType(ForegroundObjectType.MercenarySpaceDock);
                    if (GameForm.Instance.Options.HasStarships)
                    {
                        AddSubType(ForegroundObjectType.StarshipConstructor);
                    }
                    AddSubType(ForegroundObjectType.MissileSilo);
                    AddSubType(ForegroundObjectType.MobileBuilder);
                    break;
                #endregion Constructors
                #region Defense
                // The expansion check, the cloaking block and the heavy defense block are
                // evaluated separately, so any combination of their types can appear alongside the
                // five ungated ones.
                case BuyCategory.Defense:
                    //Defensive and Other buys:
                    ButtonText = Language.Current.GetValue("BDefense");
                    Name = Language.Current.GetValue("NDefense");
                    Description = Language.Current.GetValue("DDefense");
                    Group = "Command";
                    AddSubType(ForegroundObjectType.Sensor);
                    AddSubType(ForegroundObjectType.RallyPost);
                    AddSubType(ForegroundObjectType.TransportShip);
                    AddSubType(ForegroundObjectType.MobileRepairStation);
                    AddSubType(ForegroundObjectType.HarvesterExoShield);
                    if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        AddSubType(ForegroundObjectType.ZenithSpaceTimeManipulator);
                    }
                    // Three levels of gating: TachyonDrone and Decloaker need cloaking; Mine also
                    // needs HasMines; AreaMine and EMPMine need cloaking, mines and the expansion
                    // together. The standalone Mines category below repeats this nesting exactly.
                    if (GameForm.Instance.Options.HasCloaking)
                    {
                        AddSubType(ForegroundObjectType.TachyonDrone);
                        AddSubType(ForegroundObjectType.Decloaker);
                        if (GameForm.Instance.Options.HasMines)
                        {
                            AddSubType(ForegroundObjectType.Mine);
                            if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                            {
                                AddSubType(ForegroundObjectType.AreaMine);
                                AddSubType(ForegroundObjectType.EMPMine);
                            }
                        }
                    }
                    if (GameForm.Instance.Options.HasHeavyDefense)
                    {
                        AddSubType(ForegroundObjectType.LightForceFieldGenerator);
                        AddSubType(ForegroundObjectType.ForceFieldGenerator);
                        AddSubType(ForegroundObjectType.MobileForceFieldGenerator);
                        AddSubType(ForegroundObjectType.FlyingFortress);
                    }
                    break;
                #endregion Defense
                #region Turrets
                // With turrets off, this case sets labels and group but adds nothing, leaving
                // SubTypes empty. With turrets on, it lists the full ladder of turret types once
                // each, with the tractor beam and tachyon emitter types under their own flags.
                case BuyCategory.Turret:
                    //Turret Buys
                    ButtonText = Language.Current.GetValue("BTurret");
                    Name = Language.Current.GetValue("NTurret");
                    Description = Language.Current.GetValue("DTurret");
                    Group = "Command";
                    if (GameForm.Instance.Options.HasTurrets)
                    {
                        AddSubType(ForegroundObjectType.Turret);
                        AddSubType(ForegroundObjectType.TurretII);
                        AddSubType(ForegroundObjectType.TurretIII);
                        AddSubType(ForegroundObjectType.SniperTurret);
                        AddSubType(ForegroundObjectType.SpiderTurret);
                        AddSubType(ForegroundObjectType.MLRSTurret);
                        AddSubType(ForegroundObjectType.MLRSTurretII);
                        AddSubType(ForegroundObjectType.MLRSTurretIII);
                        AddSubType(ForegroundObjectType.MissileTurret);
                        AddSubType(ForegroundObjectType.MissileTurretII);
                        AddSubType(ForegroundObjectType.MissileTurretIII);
                        AddSubType(ForegroundObjectType.LazerTurret);
                        AddSubType(ForegroundObjectType.LazerTurretII);
                        AddSubType(ForegroundObjectType.LazerTurretIII);
                        AddSubType(ForegroundObjectType.LightningTurret);
                        AddSubType(ForegroundObjectType.LightningTurretII);
                        AddSubType(ForegroundObjectType.LightningTurretIII);
                        AddSubType(ForegroundObjectType.CounterSniperTurret);
                        AddSubType(ForegroundObjectType.CounterNegativeEnergyTurret);
                        AddSubType(ForegroundObjectType.CounterMissileTurret);
                        if (GameForm.Instance.Options.HasTractorBeams)
                        {
                            AddSubType(ForegroundObjectType.TractorBeamTurret);
                            AddSubType(ForegroundObjectType.TractorBeamTurretII);
                            AddSubType(ForegroundObjectType.TractorBeamTurretIII);
                        }
                        AddSubType(ForegroundObjectType.GravitationalTurret);
                        AddSubType(ForegroundObjectType.GravitationalTurretII);
                        AddSubType(ForegroundObjectType.GravitationalTurretIII);
                        if (GameForm.Instance.Options.HasCloaking)
                        {
                            AddSubType(ForegroundObjectType.TachyonBeamEmitter);
                            AddSubType(ForegroundObjectType.StealthTachyonBeamEmitter);
                        }
                        AddSubType(ForegroundObjectType.HeavyBeamTurret);
                        AddSubType(ForegroundObjectType.HeavyBeamTurretII);
                        AddSubType(ForegroundObjectType.HeavyBeamTurretIII);
                        AddSubType(ForegroundObjectType.HeavyBeamTurretIV);
                    }
                    break;
                #endregion Turrets
                #region Control Nodes
                // No option gates here: all nineteen control nodes are added whenever this case
                // runs.
                case BuyCategory.ControlNodes:
                    //Control Node Buys
                    ButtonText = Language.Current.GetValue("BControlNodes");
                    Name = Language.Current.GetValue("NControlNodes");
                    Description = Language.Current.GetValue("DControlNodes");
                    Group = "Command";

                    AddSubType(ForegroundObjectType.ControlNodeAllowTeamControlOfShips);
                    AddSubType(ForegroundObjectType.ControlNodeAutoBuildEngineerI);
                    AddSubType(ForegroundObjectType.ControlNodeAutoBuildEngineerII);
                    AddSubType(ForegroundObjectType.ControlNodeAutoBuildEngineerIII);
                    AddSubType(ForegroundObjectType.ControlNodeAutoBuildRebuilders);
                    AddSubType(ForegroundObjectType.ControlNodeAutoFRDEngineers);
                    AddSubType(ForegroundObjectType.ControlNodeAutoFRDMilitary);
                    AddSubType(ForegroundObjectType.ControlNodeEngineersDoNotAutoAssistQueues);
                    AddSubType(ForegroundObjectType.ControlNodeEngineersDoNotAutoAssistAllies);
                    AddSubType(ForegroundObjectType.ControlNodeEngineersPreferNonMilitary);
                    AddSubType(ForegroundObjectType.ControlNodeFRDLimitedTo80000);
                    AddSubType(ForegroundObjectType.ControlNodeMakeFormationOffsetsSticky);
                    AddSubType(ForegroundObjectType.ControlNodeNoEvadeBehaviorOnFriendlyPlanets);
                    AddSubType(ForegroundObjectType.ControlNodeMRSRepairedShipsStayAtMRS);
                    AddSubType(ForegroundObjectType.ControlNodeDisableAutoManufactoryManagement);
                    AddSubType(ForegroundObjectType.ControlNodeSniperFocusFire);
                    AddSubType(ForegroundObjectType.ControlNodeNonSniperFocusFire);
                    AddSubType(ForegroundObjectType.ControlNodeNoRallyingToAlliedRallyPost);
                    AddSubType(ForegroundObjectType.ControlNodeReclaimedShipsRallyToRallyPost);
                    break;
                #endregion Control Nodes
                #region Single Planet Control Nodes
                // The single-planet variants cover only the engineer and rebuilder auto-build
                // nodes from the list above.
                case BuyCategory.SinglePlanetControlNodes:
                    //Control Node Buys
                    ButtonText = Language.Current.GetValue("BSinglePlanetControlNodes");
                    Name = Language.Current.GetValue("NSinglePlanetControlNodes");
                    Description = Language.Current.GetValue("DSinglePlanetControlNodes");
                    Group = "Command";

                    AddSubType(ForegroundObjectType.ControlNode_SinglePlanet_AutoBuildEngineerI);
                    AddSubType(ForegroundObjectType.ControlNode_SinglePlanet_AutoBuildEngineerII);
                    AddSubType(ForegroundObjectType.ControlNode_SinglePlanet_AutoBuildEngineerIII);
                    AddSubType(ForegroundObjectType.ControlNode_SinglePlanet_AutoBuildRebuilders);
                    break;
                #endregion Single Planet Control Nodes
                #region Command Stations
                // Command stations use the Colony group, not Command.
                case BuyCategory.Command:
                    //Command Station Buys
                    ButtonText = Language.Current.GetValue("BCommand");
                    Name = Language.Current.GetValue("NCommand");
                    Description = Language.Current.GetValue("DCommand");
                    Group = "Colony";
                    AddSubType(ForegroundObjectType.OrbitalCommandStation);
                    AddSubType(ForegroundObjectType.OrbitalCommandStationII);
                    AddSubType(ForegroundObjectType.OrbitalCommandStationIII);
                    AddSubType(ForegroundObjectType.OrbitalCommandStationWarpJammer);
                    break;
                #endregion Command Stations
                #region Omnipotent
                // The debug category uses literal strings instead of language keys and checks no
                // options. Every listed type is added even when the matching feature is off,
                // including starships and core units. AddSubType's unlock filters still apply if
                // the buyer is AI.
                case BuyCategory.Omnipotent:
                    ButtonText = "OMNI";
                    Name = "Omni";
                    Description = "Debugging";
                    Group = "Command";
                    AddSubType(ForegroundObjectType.ScoutStarship);
                    AddSubType(ForegroundObjectType.LightStarship);
                    AddSubType(ForegroundObjectType.Flagship);
                    AddSubType(ForegroundObjectType.ZinthStarship);
                    AddSubType(ForegroundObjectType.SpireStarship);
                    AddSubType(ForegroundObjectType.RaidStarship);
                    AddSubType(ForegroundObjectType.LeechStarship);
                    AddSubType(ForegroundObjectType.LeechStarshipII);
                    AddSubType(ForegroundObjectType.CloakerStarship);
                    AddSubType(ForegroundObjectType.CloakerStarshipII);
                    AddSubType(ForegroundObjectType.CloakerStarshipIII);
                    AddSubType(ForegroundObjectType.Dreadnought);
                    AddSubType(ForegroundObjectType.DreadnoughtII);
                    AddSubType(ForegroundObjectType.DreadnoughtIII);
                    AddSubType(ForegroundObjectType.CoreStarship);
                    AddSubType(ForegroundObjectType.WarbirdStarship);
                    AddSubType(ForegroundObjectType.BeamStarship);
                    // Fighter is passed many times within this case. Because SubTypes keeps
                    // duplicates, Fighter ends up with many entries while the types around it have
                    // one each.
                    AddSubType(ForegroundObjectType.Fighter);
                    AddSubType(ForegroundObjectType.Fighter);
                    AddSubType(ForegroundObjectType.Fighter);
                    AddSubType(ForegroundObjectType.Fighter);
                    AddSubType(ForegroundObjectType.FighterII);
                    AddSubType(ForegroundObjectType.FighterIII);
                    AddSubType(ForegroundObjectType.FighterIV);
                    AddSubType(ForegroundObjectType.Fighter);
                    AddSubType(ForegroundObjectType.Bomber);
                    AddSubType(ForegroundObjectType.BomberII);
                    AddSubType(ForegroundObjectType.BomberIII);
                    AddSubType(ForegroundObjectType.BomberIV);
                    AddSubType(ForegroundObjectType.CoreBomber);
                    AddSubType(ForegroundObjectType.MissileShip);
                    AddSubType(ForegroundObjectType.MissileShipII);
                    AddSubType(ForegroundObjectType.Cruiser);
                    AddSubType(ForegroundObjectType.CruiserIV);
                    AddSubType(ForegroundObjectType.CoreBattleCruiser);
                    AddSubType(ForegroundObjectType.ZenithMirror);
                    AddSubType(ForegroundObjectType.ZenithMirrorII);
                    AddSubType(ForegroundObjectType.ZenithMirrorIII);
                    AddSubType(ForegroundObjectType.ZenithMirrorIV);
                    AddSubType(ForegroundObjectType.CoreZenithMirror);
                    AddSubType(ForegroundObjectType.ZenithElectricBomber);
                    AddSubType(ForegroundObjectType.ZenithElectricBomberII);
                    AddSubType(ForegroundObjectType.ZenithElectricBomberIII);
                    AddSubType(ForegroundObjectType.ZenithElectricBomberIV);
                    AddSubType(ForegroundObjectType.CoreZenithElectricBomber);
                    AddSubType(ForegroundObjectType.SentinelFrigate);
                    AddSubType(ForegroundObjectType.SentinelFrigateII);
                    AddSubType(ForegroundObjectType.SentinelFrigateIII);
                    AddSubType(ForegroundObjectType.SentinelFrigateIV);
                    AddSubType(ForegroundObjectType.CoreSentinelFrigate);
                    AddSubType(ForegroundObjectType.ZenithParalyzer);
                    AddSubType(ForegroundObjectType.ZenithParalyzerII);
                    AddSubType(ForegroundObjectType.ZenithParalyzerIII);
                    AddSubType(ForegroundObjectType.ZenithParalyzerIV);
                    AddSubType(ForegroundObjectType.CoreZenithParalyzer);
                    AddSubType(ForegroundObjectType.ZenithChameleon);
                    AddSubType(ForegroundObjectType.ZenithChameleonII);
                    AddSubType(ForegroundObjectType.ZenithChameleonIII);
                    AddSubType(ForegroundObjectType.ZenithChameleonIV);
                    AddSubType(ForegroundObjectType.CoreZenithChameleon);
                    AddSubType(ForegroundObjectType.ZenithBeamFrigate);
                    AddSubType(ForegroundObjectType.ZenithBeamFrigateII);
                    AddSubType(ForegroundObjectType.ZenithBeamFrigateIII);
                    AddSubType(ForegroundObjectType.ZenithBeamFrigateIV);
                    AddSubType(ForegroundObjectType.CoreZenithBeamFrigate);
                    AddSubType(ForegroundObjectType.ZenithViralShredder);
                    AddSubType(ForegroundObjectType.ZenithViralShredderII);
                    AddSubType(ForegroundObjectType.ZenithViralShredderIII);
                    AddSubType(ForegroundObjectType.ZenithViralShredderIV);
                    AddSubType(ForegroundObjectType.Fighter);
                    AddSubType(ForegroundObjectType.ImpulseReactionEmitter);
                    AddSubType(ForegroundObjectType.ImpulseReactionEmitterII);
                    AddSubType(ForegroundObjectType.ImpulseReactionEmitterIII);
                    AddSubType(ForegroundObjectType.ImpulseReactionEmitterIV);
                    AddSubType(ForegroundObjectType.CoreImpulseReactionEmitter);
                    AddSubType(ForegroundObjectType.AcidSprayer);
                    AddSubType(ForegroundObjectType.AcidSprayerII);
                    AddSubType(ForegroundObjectType.AcidSprayerIII);
                    AddSubType(ForegroundObjectType.AcidSprayerIV);
                    AddSubType(ForegroundObjectType.CoreAcidSprayer);
                    AddSubType(ForegroundObjectType.ShieldBooster);
                    AddSubType(ForegroundObjectType.ShieldBoosterII);
                    AddSubType(ForegroundObjectType.ShieldBoosterIII);
                    AddSubType(ForegroundObjectType.ShieldBoosterIV);
                    AddSubType(ForegroundObjectType.Fighter);
                    AddSubType(ForegroundObjectType.ZenithPolarizer);
                    AddSubType(ForegroundObjectType.ZenithPolarizerII);
                    AddSubType(ForegroundObjectType.ZenithPolarizerIII);
                    AddSubType(ForegroundObjectType.ZenithPolarizerIV);
                    AddSubType(ForegroundObjectType.CoreZenithPolarizer);
                    AddSubType(ForegroundObjectType.ZenithAutoBomb);
                    AddSubType(ForegroundObjectType.ZenithAutoBombII);
                    AddSubType(ForegroundObjectType.ZenithAutoBombIII);
                    AddSubType(ForegroundObjectType.ZenithAutoBombIV);
                    AddSubType(ForegroundObjectType.Fighter);
                    AddSubType(ForegroundObjectType.GrenadeLauncher);
                    AddSubType(ForegroundObjectType.GrenadeLauncherII);
                    AddSubType(ForegroundObjectType.GrenadeLauncherIII);
                    AddSubType(ForegroundObjectType.GrenadeLauncherIV);
                    AddSubType(ForegroundObjectType.CoreGrenadeLauncher);
                    AddSubType(ForegroundObjectType.AntiArmorShip);
                    AddSubType(ForegroundObjectType.AntiArmorShipII);
                    AddSubType(ForegroundObjectType.AntiArmorShipIII);
                    AddSubType(ForegroundObjectType.AntiArmorShipIV);
                    AddSubType(ForegroundObjectType.Fighter);
                    AddSubType(ForegroundObjectType.ArmorShip);
                    AddSubType(ForegroundObjectType.ArmorShipII);
                    AddSubType(ForegroundObjectType.ArmorShipIII);
                    AddSubType(ForegroundObjectType.ArmorShipIV);
                    AddSubType(ForegroundObjectType.CoreArmorShip);
                    AddSubType(ForegroundObjectType.AutocannonMinipod);
                    AddSubType(ForegroundObjectType.AutocannonMinipodII);
                    AddSubType(ForegroundObjectType.AutocannonMinipodIII);
                    AddSubType(ForegroundObjectType.AutocannonMinipodIV);
                    AddSubType(ForegroundObjectType.Fighter);
                    AddSubType(ForegroundObjectType.BulletproofFighter);
                    AddSubType(ForegroundObjectType.BulletproofFighterII);
                    AddSubType(ForegroundObjectType.BulletproofFighterIII);
                    AddSubType(ForegroundObjectType.BulletproofFighterIV);
                    AddSubType(ForegroundObjectType.Fighter);
                    AddSubType(ForegroundObjectType.DeflectorDrone);
                    AddSubType(ForegroundObjectType.DeflectorDroneII);
                    AddSubType(ForegroundObjectType.DeflectorDroneIII);
                    AddSubType(ForegroundObjectType.DeflectorDroneIV);
                    AddSubType(ForegroundObjectType.Fighter);
                    AddSubType(ForegroundObjectType.ElectricShuttle);
                    AddSubType(ForegroundObjectType.ElectricShuttleII);
                    AddSubType(ForegroundObjectType.ElectricShuttleIII);
                    AddSubType(ForegroundObjectType.ElectricShuttleIV);
                    AddSubType(ForegroundObjectType.Fighter);
                    AddSubType(ForegroundObjectType.EtherJet);
                    AddSubType(ForegroundObjectType.EtherJetII);
                    AddSubType(ForegroundObjectType.EtherJetIII);
                    AddSubType(ForegroundObjectType.EtherJetIV);
                    AddSubType(ForegroundObjectType.Fighter);
                    AddSubType(ForegroundObjectType.EyeBot);
                    AddSubType(ForegroundObjectType.EyeBotII);
                    AddSubType(ForegroundObjectType.EyeBotIII);
                    AddSubType(ForegroundObjectType.EyeBotIV);
                    AddSubType(ForegroundObjectType.Fighter);
                    AddSubType(ForegroundObjectType.LazerGatling);
                    AddSubType(ForegroundObjectType.LazerGatlingII);
                    AddSubType(ForegroundObjectType.LazerGatlingIII);
                    AddSubType(ForegroundObjectType.LazerGatlingIV);
                    AddSubType(ForegroundObjectType.CoreDrone);
                    AddSubType(ForegroundObjectType.MicroFighter);
                    AddSubType(ForegroundObjectType.MicroFighterII);
                    AddSubType(ForegroundObjectType.MicroFighterIII);
                    AddSubType(ForegroundObjectType.MicroFighterIV);
                    AddSubType(ForegroundObjectType.Fighter);
                    AddSubType(ForegroundObjectType.MLRS);
                    AddSubType(ForegroundObjectType.MLRSII);
                    AddSubType(ForegroundObjectType.MLRSIII);
                    AddSubType(ForegroundObjectType.MLRSIV);
                    AddSubType(ForegroundObjectType.Fighter);
                    AddSubType(ForegroundObjectType.MunitionsBooster);
                    AddSubType(ForegroundObjectType.MunitionsBoosterII);
                    AddSubType(ForegroundObjectType.MunitionsBoosterIII);
                    AddSubType(ForegroundObjectType.MunitionsBoosterIV);
                    AddSubType(ForegroundObjectType.Fighter);
                    AddSubType(ForegroundObjectType.Parasite);
                    AddSubType(ForegroundObjectType.ParasiteII);
                    AddSubType(ForegroundObjectType.ParasiteIII);
                    AddSubType(ForegroundObjectType.ParasiteIV);
                    AddSubType(ForegroundObjectType.CoreLeech);
                    AddSubType(ForegroundObjectType.Raider);
                    AddSubType(ForegroundObjectType.RaiderII);
                    AddSubType(ForegroundObjectType.RaiderIII);
                    AddSubType(ForegroundObjectType.RaiderIV);
                    AddSubType(ForegroundObjectType.CoreRaider);
                    AddSubType(ForegroundObjectType.Raptor);
                    AddSubType(ForegroundObjectType.RaptorII);
                    AddSubType(ForegroundObjectType.RaptorIII);
                    AddSubType(ForegroundObjectType.RaptorIV);
                    AddSubType(ForegroundObjectType.CorePredator);
                    AddSubType(ForegroundObjectType.ShieldBearer);
                    AddSubType(ForegroundObjectType.ShieldBearerII);
                    AddSubType(ForegroundObjectType.ShieldBearerIII);
                    AddSubType(ForegroundObjectType.ShieldBearerIV);
                    AddSubType(ForegroundObjectType.Fighter);
                    AddSubType(ForegroundObjectType.Sniper);
                    AddSubType(ForegroundObjectType.SniperII);
                    AddSubType(ForegroundObjectType.SniperIII);
                    AddSubType(ForegroundObjectType.SniperIV);
                    AddSubType(ForegroundObjectType.Fighter);
                    AddSubType(ForegroundObjectType.SpacePlane);
                    AddSubType(ForegroundObjectType.SpacePlaneII);
                    AddSubType(ForegroundObjectType.SpacePlaneIII);
                    AddSubType(ForegroundObjectType.SpacePlaneIV);
                    AddSubType(ForegroundObjectType.CoreAstroPlane);
                    AddSubType(ForegroundObjectType.Spider);
                    AddSubType(ForegroundObjectType.SpiderII);
                    AddSubType(ForegroundObjectType.SpiderIII);
                    AddSubType(ForegroundObjectType.SpiderIV);
                    AddSubType(ForegroundObjectType.Fighter);
                    AddSubType(ForegroundObjectType.SpaceTank);
                    AddSubType(ForegroundObjectType.SpaceTankII);
                    AddSubType(ForegroundObjectType.SpaceTankIII);
                    AddSubType(ForegroundObjectType.SpaceTankIV);
                    AddSubType(ForegroundObjectType.Fighter);
                    AddSubType(ForegroundObjectType.TeleportRaider);
                    AddSubType(ForegroundObjectType.TeleportRaiderII);
                    AddSubType(ForegroundObjectType.TeleportRaiderIII);
                    AddSubType(ForegroundObjectType.TeleportRaiderIV);
                    AddSubType(ForegroundObjectType.Fighter);
                    AddSubType(ForegroundObjectType.TeleportBattleStation);
                    AddSubType(ForegroundObjectType.TeleportBattleStationII);
                    AddSubType(ForegroundObjectType.TeleportBattleStationIII);
                    AddSubType(ForegroundObjectType.TeleportBattleStationIV);
                    AddSubType(ForegroundObjectType.Fighter);
                    AddSubType(ForegroundObjectType.VampireClaw);
                    AddSubType(ForegroundObjectType.VampireClawII);
                    AddSubType(ForegroundObjectType.VampireClawIII);
                    AddSubType(ForegroundObjectType.VampireClawIV);
                    AddSubType(ForegroundObjectType.CoreDemonHand);
                    AddSubType(ForegroundObjectType.VorticularCutlass);
                    AddSubType(ForegroundObjectType.VorticularCutlassII);
                    AddSubType(ForegroundObjectType.VorticularCutlassIII);
                    AddSubType(ForegroundObjectType.VorticularCutlassIV);
                    AddSubType(ForegroundObjectType.Fighter);

                    break;
                #endregion Omnipotent
                #region Starship
                // Everything is inside the starships gate, so with starships off this category
                // keeps its labels but has an empty list. Inside it, the leech starships also need
                // parasites.
                case BuyCategory.Starship:
                    //Starship Buys:
                    ButtonText = Language.Current.GetValue("BStarship");
                    Name = Language.Current.GetValue("NStarship");
                    Description = Language.Current.GetValue("DStarship");
                    Group = "Starship";
                    if (GameForm.Instance.Options.HasStarships)
                    {
                        AddSubType(ForegroundObjectType.LightStarship);
                        AddSubType(ForegroundObjectType.Flagship);
                        AddSubType(ForegroundObjectType.ZinthStarship);
                        AddSubType(ForegroundObjectType.SpireStarship);

                        AddSubType(ForegroundObjectType.RaidStarship);
                        AddSubType(ForegroundObjectType.RaidStarshipII);
                        AddSubType(ForegroundObjectType.RaidStarshipIII);

                        if (GameForm.Instance.Options.HasParasites)
                        {
                            AddSubType(ForegroundObjectType.LeechStarship);
                            AddSubType(ForegroundObjectType.LeechStarshipII);
                            AddSubType(ForegroundObjectType.LeechStarshipIII);
                        }
                        AddSubType(ForegroundObjectType.Dreadnought);
                        AddSubType(ForegroundObjectType.DreadnoughtII);
                        AddSubType(ForegroundObjectType.DreadnoughtIII);
                        // Cloaker starships need both the expansion and cloaking; if either is
                        // missing, all three are left out.
                        if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                        {
                            if (GameForm.Instance.Options.HasCloaking)
                            {
                                AddSubType(ForegroundObjectType.CloakerStarship);
                                AddSubType(ForegroundObjectType.CloakerStarshipII);
                                AddSubType(ForegroundObjectType.CloakerStarshipIII);
                            }
                        }
                        AddSubType(ForegroundObjectType.ScoutStarship);
                    }
                    break;
                #endregion Starship
                #region Starship Riot
                // Riot control starships share the Starship group and the starships gate.
                case BuyCategory.RiotStarship:
                    ButtonText = Language.Current.GetValue("BRiotStarship");
                    Name = Language.Current.GetValue("NRiotStarship");
                    Description = Language.Current.GetValue("DRiotStarship");
                    Group = "Starship";
                    if (GameForm.Instance.Options.HasStarships)
                    {
                        AddSubType(ForegroundObjectType.RiotControlStarshipI);
                        AddSubType(ForegroundObjectType.RiotControlStarshipII);
                        AddSubType(ForegroundObjectType.RiotControlStarshipIII);
                    }
                    break;
                #endregion Starship Riot
                #region Missile
                // Only TachyonMissile depends on an option (cloaking). LightningMissile,
                // ArmoredMissile, EMP and NuclearMissile are always added.
                case BuyCategory.Missile:
                    //Missiles Buys:
                    ButtonText = Language.Current.GetValue("BWarhead");
                    Name = Language.Current.GetValue("NWarhead");
                    Description = Language.Current.GetValue("DWarhead");
                    Group = "Warhead";
                        if (GameForm.Instance.Options.HasCloaking)
                        {
                            AddSubType(ForegroundObjectType.TachyonMissile);
                        }
                        AddSubType(ForegroundObjectType.LightningMissile);
                        AddSubType(ForegroundObjectType.ArmoredMissile);
                        AddSubType(ForegroundObjectType.EMP);
                    AddSubType(ForegroundObjectType.NuclearMissile);
                    break;
                #endregion Missile
                #region Repair 
                // Three tug families, each with a 100, 66 and 33 variant, give nine entries, none
                // of them gated.
                case BuyCategory.Repair:
                    //Repair Buys:
                    ButtonText = Language.Current.GetValue("BRepair");
                    Name = Language.Current.GetValue("NRepair");
                    Description = Language.Current.GetValue("DRepair");
                    Group = "Repair";
                    AddSubType(ForegroundObjectType.SpaceTug100);
                    AddSubType(ForegroundObjectType.SpaceTug66);
                    AddSubType(ForegroundObjectType.SpaceTug33);
                    AddSubType(ForegroundObjectType.SpaceTugStar100);
                    AddSubType(ForegroundObjectType.SpaceTugStar66);
                    AddSubType(ForegroundObjectType.SpaceTugStar33);
                    AddSubType(ForegroundObjectType.SpaceTugEngine100);
                    AddSubType(ForegroundObjectType.SpaceTugEngine66);
                    AddSubType(ForegroundObjectType.SpaceTugEngine33);
                    break;
                #endregion Repair
                #region TurretI
                // The turret tiers from here through TurretCore set no labels and are gated as a
                // whole on HasTurrets, so with turrets off each gives an empty list. TurretI adds
                // each type once.
                case BuyCategory.TurretI:
                    if (GameForm.Instance.Options.HasTurrets)
                    {
                        AddSubType(ForegroundObjectType.Turret);
                        AddSubType(ForegroundObjectType.SniperTurret);
                        AddSubType(ForegroundObjectType.MLRSTurret );
                        AddSubType(ForegroundObjectType.MissileTurret);

                        if (GameForm.Instance.Options.HasTractorBeams)
                        {
                            AddSubType(ForegroundObjectType.TractorBeamTurret);
                        }
                    }
                    break;
                #endregion TurretI
                #region TurretII
                // From TurretII upward, the counted overload gives a type that many entries.
                // Before AI filtering, TurretII holds 2 + 4×5 = 22 entries, then 26 with tractor
                // beams, plus one HeavyBeamTurret for 27. Without tractor beams it holds 23.
                case BuyCategory.TurretII:
                    if (GameForm.Instance.Options.HasTurrets)
                    {
                        AddSubType(ForegroundObjectType.LightningTurret, 2);
                        AddSubType(ForegroundObjectType.TurretII, 4);
                        AddSubType(ForegroundObjectType.LazerTurret, 4);
                        AddSubType(ForegroundObjectType.SniperTurret, 4);
                        AddSubType(ForegroundObjectType.MLRSTurret, 4);
                        AddSubType(ForegroundObjectType.MissileTurretII, 4);

                        if (GameForm.Instance.Options.HasTractorBeams)
                        {
                            AddSubType(ForegroundObjectType.TractorBeamTurret, 4);
                        }
                        AddSubType(ForegroundObjectType.HeavyBeamTurret);
                    }
                    break;
                #endregion TurretII
                #region TurretIII
                // TurretIII counts: 3 + 6×4 = 27, plus 6 tractor beam turrets = 33, plus
                // HeavyBeamTurret = 34, or 28 without tractor beams. It drops SniperTurret, which
                // TurretII had.
                case BuyCategory.TurretIII:
                    if (GameForm.Instance.Options.HasTurrets)
                    {
                        AddSubType(ForegroundObjectType.LightningTurretII, 3);
                        AddSubType(ForegroundObjectType.TurretIII, 6);
                        AddSubType(ForegroundObjectType.LazerTurretII, 6);
                        AddSubType(ForegroundObjectType.MLRSTurretII, 6);
                        AddSubType(ForegroundObjectType.MissileTurretIII, 6);

                        if (GameForm.Instance.Options.HasTractorBeams)
                        {
                            AddSubType(ForegroundObjectType.TractorBeamTurretIII, 6);
                        }
                        AddSubType(ForegroundObjectType.HeavyBeamTurret);
                    }
                    break;
                #endregion TurretIII
                #region TurretIV
                // TurretIV counts: LightningTurretIII's 10 plus three types at 20 gives 70,
                // CoreTurret adds 10 for 80, tractor beams add 15 for 95, and the final
                // HeavyBeamTurret makes 96. Without tractor beams the total is 81, so CoreTurret
                // is about one entry in ten.
                case BuyCategory.TurretIV:
                    if (GameForm.Instance.Options.HasTurrets)
                    {
                        AddSubType(ForegroundObjectType.LightningTurretIII, 10);
                        AddSubType(ForegroundObjectType.LazerTurretIII, 20);
                        AddSubType(ForegroundObjectType.MLRSTurretIII, 20);
                        AddSubType(ForegroundObjectType.MissileTurretIII, 20);

                        AddSubType(ForegroundObjectType.CoreTurret, 10);//special

                        if (GameForm.Instance.Options.HasTractorBeams)
                        {
                            AddSubType(ForegroundObjectType.TractorBeamTurretIII, 15);
                        }
                        AddSubType(ForegroundObjectType.HeavyBeamTurret);
                    }
                    break;
                #endregion TurretIV
                #region TurretCore
                // TurretCore is the target of The_Core's turret remapping. It drops the MLRS
                // turret and raises CoreTurret to 60: 10 + 20 + 20 + 60 = 110, plus 15 tractor
                // beam turrets = 125, plus HeavyBeamTurretII = 126. If CoreTurret is a core bonus
                // type the AI has not unlocked, all 60 of its entries are dropped.
                case BuyCategory.TurretCore:
                    if (GameForm.Instance.Options.HasTurrets)
                    {
                        AddSubType(ForegroundObjectType.LightningTurretIII, 10);
                        AddSubType(ForegroundObjectType.LazerTurretIII, 20);
                        AddSubType(ForegroundObjectType.MissileTurretIII, 20);

                        AddSubType(ForegroundObjectType.CoreTurret, 60);//special

                        if (GameForm.Instance.Options.HasTractorBeams)
                        {
                            AddSubType(ForegroundObjectType.TractorBeamTurretIII, 15);
                        }
                        // TurretCore ends with HeavyBeamTurretII, while TurretII to IV end with
                        // HeavyBeamTurret.
                        AddSubType(ForegroundObjectType.HeavyBeamTurretII);
                    }
                    break;
                #endregion TurretCore
                #region Mines
                // Same nesting as the mines inside Defense, but as a separate category without
                // labels: nothing is added unless both cloaking and mines are on.
                case BuyCategory.Mines:
                    //Mine Buys:
                    if (GameForm.Instance.Options.HasCloaking)
                    {
                        if (GameForm.Instance.Options.HasMines)
                        {
                            
                            AddSubType(ForegroundObjectType.Mine);
                            if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                            {
                                AddSubType(ForegroundObjectType.AreaMine);
                                AddSubType(ForegroundObjectType.EMPMine);
                            }
                        }
                    }
                    break;
                #endregion Mines
                #region RemainsRebuilders
                // Always exactly one rebuilder type before AI filtering, chosen by the cloaking
                // flag.
                case BuyCategory.RemainsRebuilders:
                    //Rebuilder Buys
                    if (GameForm.Instance.Options.HasCloaking)
                    {
                        AddSubType(ForegroundObjectType.MineLayer);
                    }
                    else
                    {
                        AddSubType(ForegroundObjectType.RemainsRebuilderNonCloaked);
                    }
                    break;
                #endregion RemainsRebuilders
                #region Counter Snipers
                // SniperTurret and CounterSniperTurret, once each, behind the turret gate.
                case BuyCategory.TurretCounterSniper:
                    if (GameForm.Instance.Options.HasTurrets)
                    {
                        AddSubType(ForegroundObjectType.SniperTurret);
                        AddSubType(ForegroundObjectType.CounterSniperTurret);
                    }
                    break;
                #endregion Counter Snipers
                #region Wormhole Defense I
                // Wormhole defense categories need turrets on, and each of their two types also
                // needs its own flag, cloaking or tractor beams. With turrets on but both flags
                // off, the list is empty.
                case BuyCategory.WormholeDefenseI:
                    if (GameForm.Instance.Options.HasTurrets)
                    {
                        if (GameForm.Instance.Options.HasCloaking)
                        {
                            AddSubType(ForegroundObjectType.TachyonBeamEmitter);
                        }
                        if (GameForm.Instance.Options.HasTractorBeams)
                        {
                            AddSubType(ForegroundObjectType.TractorBeamTurret);
                        }
                    }
                    break;
                #endregion Wormhole Defense I
                #region Wormhole Defense II
                case BuyCategory.WormholeDefenseII:
                    if (GameForm.Instance.Options.HasTurrets)
                    {
                        if (GameForm.Instance.Options.HasCloaking)
                        {
                            AddSubType(ForegroundObjectType.TachyonBeamEmitter);
                        }
                        if (GameForm.Instance.Options.HasTractorBeams)
                        {
                            AddSubType(ForegroundObjectType.TractorBeamTurretII);
                        }
                    }
                    break;
                #endregion Wormhole Defense II
                #region Wormhole Defense Core
                // The_Core reaches this case by remapping from both lower tiers. It uses the
                // stealth tachyon emitter and the Mark III tractor beam turret.
                case BuyCategory.WormholeDefenseCore:
                    if (GameForm.Instance.Options.HasTurrets)
                    {
                        if (GameForm.Instance.Options.HasCloaking)
                        {
                            AddSubType(ForegroundObjectType.StealthTachyonBeamEmitter);
                        }
                        if (GameForm.Instance.Options.HasTractorBeams)
                        {
                            AddSubType(ForegroundObjectType.TractorBeamTurretIII);
                        }
                    }
                    break;
                #endregion Wormhole Defense Core

                #region Explosive
                // Each Explosive tier pairs a missile ship or cruiser with a bomber and adds two
                // Zenith explosive types when the expansion is on. No other option affects these
                // tiers.
                case BuyCategory.ExplosiveI:
                    AddSubType(ForegroundObjectType.MissileShip);
                    AddSubType(ForegroundObjectType.Bomber);
                    if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        AddSubType(ForegroundObjectType.ZenithElectricBomber);
                        AddSubType(ForegroundObjectType.ZenithBombardment);
                    }
                    break;
                case BuyCategory.ExplosiveII:
                    AddSubType(ForegroundObjectType.MissileShipII);
                    AddSubType(ForegroundObjectType.BomberII);
                    if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        AddSubType(ForegroundObjectType.ZenithElectricBomberII);
                        AddSubType(ForegroundObjectType.ZenithBombardmentII);
                    }
                    break;
                case BuyCategory.ExplosiveIII:
                    AddSubType(ForegroundObjectType.Cruiser);
                    AddSubType(ForegroundObjectType.BomberIII);
                    if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        AddSubType(ForegroundObjectType.ZenithElectricBomberIII);
                        AddSubType(ForegroundObjectType.ZenithBombardmentIII);
                    }
                    break;
                // Explosive IV adds CruiserIV and BomberIV twice each plus CoreBomber, 5 entries.
                // With the expansion, it adds the two Zenith IV types twice each plus their two
                // core variants, 11 entries in all. The_Core never reaches it, since the tier is
                // remapped to Core.
                case BuyCategory.ExplosiveIV:
                    AddSubType(ForegroundObjectType.CruiserIV);
                    AddSubType(ForegroundObjectType.CruiserIV);
                    AddSubType(ForegroundObjectType.BomberIV);
                    AddSubType(ForegroundObjectType.BomberIV);
                    AddSubType(ForegroundObjectType.CoreBomber);
                    if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        AddSubType(ForegroundObjectType.ZenithElectricBomberIV);
                        AddSubType(ForegroundObjectType.ZenithElectricBomberIV);
                        AddSubType(ForegroundObjectType.ZenithBombardmentIV);
                        AddSubType(ForegroundObjectType.ZenithBombardmentIV);
                        AddSubType(ForegroundObjectType.CoreZenithElectricBomber);
                        AddSubType(ForegroundObjectType.CoreZenithBombardment);
                    }
                    break;
                    #endregion Explosive
                //Parasite
                #region Parasite
                case BuyCategory.ParasiteI:
                    // Each Parasite tier holds one type behind the parasites option, so with
                    // parasites off the category is empty.
                    if (GameForm.Instance.Options.HasParasites)
                    {
                        AddSubType(ForegroundObjectType.Parasite);
                    }
                    break;
                case BuyCategory.ParasiteII:
                    if (GameForm.Instance.Options.HasParasites)
                    {
                        AddSubType(ForegroundObjectType.ParasiteII);
                    }
                    break;
                case BuyCategory.ParasiteIII:
                    if (GameForm.Instance.Options.HasParasites)
                    {
                        AddSubType(ForegroundObjectType.ParasiteIII);
                    }
                    break;
                // ParasiteIV twice and CoreLeech once, so two of the three entries are ParasiteIV.
                case BuyCategory.ParasiteIV:
                    if (GameForm.Instance.Options.HasParasites)
                    {
                        AddSubType(ForegroundObjectType.ParasiteIV);
                        AddSubType(ForegroundObjectType.ParasiteIV);
                        AddSubType(ForegroundObjectType.CoreLeech);
                    }
                    break;
                #endregion Parasite
                //Bomber
                #region Bomber
                case BuyCategory.BomberI:
                    AddSubType(ForegroundObjectType.Bomber);
                    if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        AddSubType(ForegroundObjectType.ZenithElectricBomber);
                    }
                    break;
                case BuyCategory.BomberII:
                    AddSubType(ForegroundObjectType.BomberII);
                    if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        AddSubType(ForegroundObjectType.ZenithElectricBomberII);
                    }
                    break;
                case BuyCategory.BomberIII:
                    AddSubType(ForegroundObjectType.BomberIII);
                    if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        AddSubType(ForegroundObjectType.ZenithElectricBomberIII);
                    }
                    break;
                // BomberIV weights four to one: four BomberIV and one CoreBomber give 5 entries.
                // With the expansion, the electric bombers add the same 4:1 split, for 10 entries
                // in all.
                case BuyCategory.BomberIV:
                    AddSubType(ForegroundObjectType.BomberIV);
                    AddSubType(ForegroundObjectType.BomberIV);
                    AddSubType(ForegroundObjectType.BomberIV);
                    AddSubType(ForegroundObjectType.BomberIV);
                    AddSubType(ForegroundObjectType.CoreBomber);
                    if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        AddSubType(ForegroundObjectType.ZenithElectricBomberIV);
                        AddSubType(ForegroundObjectType.ZenithElectricBomberIV);
                        AddSubType(ForegroundObjectType.ZenithElectricBomberIV);
                        AddSubType(ForegroundObjectType.ZenithElectricBomberIV);
                        AddSubType(ForegroundObjectType.CoreZenithElectricBomber);
                    }
                    break;
                #endregion Bomber
                //Cloak
                #region Cloak
                case BuyCategory.StealthI:
                    // Stealth tiers hold the cloaked ships from the matching Mark tier's cloaking
                    // block, minus MicroFighter, with the same EtherJet nesting under tractor
                    // beams.
                    if (GameForm.Instance.Options.HasCloaking)
                    {
                        AddSubType(ForegroundObjectType.Raptor);
                        AddSubType(ForegroundObjectType.AutocannonMinipod);
                        AddSubType(ForegroundObjectType.SpacePlane);
                        if (GameForm.Instance.Options.HasTractorBeams)
                        {
                            AddSubType(ForegroundObjectType.EtherJet);
                        }
                    }
                    break;
                case BuyCategory.StealthII:
                    if (GameForm.Instance.Options.HasCloaking)
                    {
                        AddSubType(ForegroundObjectType.RaptorII);
                        AddSubType(ForegroundObjectType.AutocannonMinipodII);
                        AddSubType(ForegroundObjectType.SpacePlaneII);
                        if (GameForm.Instance.Options.HasTractorBeams)
                        {
                            AddSubType(ForegroundObjectType.EtherJetII);
                        }
                    }
                    break;
                case BuyCategory.StealthIII:
                    if (GameForm.Instance.Options.HasCloaking)
                    {
                        AddSubType(ForegroundObjectType.RaptorIII);
                        AddSubType(ForegroundObjectType.AutocannonMinipodIII);
                        AddSubType(ForegroundObjectType.SpacePlaneIII);
                        if (GameForm.Instance.Options.HasTractorBeams)
                        {
                            AddSubType(ForegroundObjectType.EtherJetIII);
                        }
                    }
                    break;
                case BuyCategory.StealthIV:
                    if (GameForm.Instance.Options.HasCloaking)
                    {
                        AddSubType(ForegroundObjectType.RaptorIV);
                        AddSubType(ForegroundObjectType.AutocannonMinipodIV);
                        AddSubType(ForegroundObjectType.SpacePlaneIV);
                        if (GameForm.Instance.Options.HasTractorBeams)
                        {
                            AddSubType(ForegroundObjectType.EtherJetIV);
                        }
                    }
                    break;
                #endregion Cloak
                //Starship
                #region Starship
                case BuyCategory.StarshipI:

                    // The numbered starship tiers are all behind the starships gate; StarshipI
                    // adds LightStarship and Dreadnought.
                    if (GameForm.Instance.Options.HasStarships)
                    {
                        AddSubType(ForegroundObjectType.LightStarship);

                        AddSubType(ForegroundObjectType.Dreadnought);
                    }
                    break;
                case BuyCategory.StarshipII:
                    if (GameForm.Instance.Options.HasStarships)
                    {
                        AddSubType(ForegroundObjectType.Flagship);
                        AddSubType(ForegroundObjectType.RaidStarship);
                        if (GameForm.Instance.Options.HasParasites)
                        {
                            AddSubType(ForegroundObjectType.LeechStarship);
                        }
                        AddSubType(ForegroundObjectType.DreadnoughtII);
                    }
                    break;
                case BuyCategory.StarshipIII:
                    if (GameForm.Instance.Options.HasStarships)
                    {
                        AddSubType(ForegroundObjectType.RaidStarshipII);
                        if (GameForm.Instance.Options.HasParasites)
                        {
                            AddSubType(ForegroundObjectType.LeechStarshipII);
                        }
                        AddSubType(ForegroundObjectType.DreadnoughtIII);
                        // Among the numbered starship tiers, WarbirdStarship and BeamStarship
                        // appear only here and only with the expansion. Unlike in
                        // ExperimentalStarship, Warbird needs no cloaking in this tier.
                        if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                        {
                            //different from IV category:
                            AddSubType(ForegroundObjectType.WarbirdStarship);
                            AddSubType(ForegroundObjectType.BeamStarship);
                        }
                    }
                    break;
                // StarshipIV is also where The_Core's starship remapping lands, whatever starship
                // tier was requested.
                case BuyCategory.StarshipIV:
                    if (GameForm.Instance.Options.HasStarships)
                    {
                        AddSubType(ForegroundObjectType.RaidStarshipIII);
                        if (GameForm.Instance.Options.HasParasites)
                        {
                            AddSubType(ForegroundObjectType.LeechStarshipIII);
                        }
                        AddSubType(ForegroundObjectType.ZinthStarship);
                        AddSubType(ForegroundObjectType.SpireStarship);
                    }
                    break;
                // StarshipCore always adds ZinthStarship and SpireStarship when starships are on.
                // CoreStarship depends on AIData, checked next.
                case BuyCategory.StarshipCore:
                    if (GameForm.Instance.Options.HasStarships)
                    {
                        AddSubType(ForegroundObjectType.ZinthStarship);
                        AddSubType(ForegroundObjectType.SpireStarship);
                        // The null check runs first, so an AIType missing from
                        // AITypeData.Dictionary skips CoreStarship instead of reading IsHarder.
                        if (AIData != null && AIData.IsHarder)
                        {
                            AddSubType(ForegroundObjectType.CoreStarship);
                        }
                    }
                    break;
                #endregion Starship
                //Engineer
                #region Engineer
                case BuyCategory.EngineersI:
                    // Single-type engineer tiers with no gate.
                    AddSubType(ForegroundObjectType.EngineerDrone);
                    break;
                case BuyCategory.EngineersII:
                    AddSubType(ForegroundObjectType.EngineerDroneII);
                    break;
                // Falls back to EngineerDroneII when cloaking is off, so this tier always yields
                // one engineer type before AI filtering.
                case BuyCategory.EngineersIII:
                    if (GameForm.Instance.Options.HasCloaking)
                    {
                        AddSubType(ForegroundObjectType.EngineerDroneIII);
                    }
                    else
                    {
                        AddSubType(ForegroundObjectType.EngineerDroneII);
                    }
                    break;
                #endregion Engineer
                #region AstroTrains
                // Five base trains are always added. The expansion adds five turret trains, and
                // difficulty can then add booster and regenerator trains. Without the expansion,
                // difficulty is ignored and the list has five entries.
                case BuyCategory.AstroTrainsI:
                    AddSubType(ForegroundObjectType.AstroTrain);
                    AddSubType(ForegroundObjectType.AstroTrain);
                    AddSubType(ForegroundObjectType.AstroTrain);
                    AddSubType(ForegroundObjectType.AstroTrain);
                    AddSubType(ForegroundObjectType.AstroTrain);

                    if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        AddSubType(ForegroundObjectType.TurretTrain);
                        AddSubType(ForegroundObjectType.TurretTrain);
                        AddSubType(ForegroundObjectType.TurretTrain);
                        AddSubType(ForegroundObjectType.TurretTrain);
                        AddSubType(ForegroundObjectType.TurretTrain);

                        // The thresholds are inclusive and cumulative. At difficulty 4 the list
                        // has 5 + 5 = 10 entries; at 5 it gains three BoosterTrain for 13; at 6 or
                        // above it gains one RegeneratorTrain more for 14.
                        if (AIDifficulty >= 5)
                        {
                            AddSubType(ForegroundObjectType.BoosterTrain);

                            AddSubType(ForegroundObjectType.BoosterTrain);

                            AddSubType(ForegroundObjectType.BoosterTrain);
                        }

                        if (AIDifficulty >= 6)
                        {
                            AddSubType(ForegroundObjectType.RegeneratorTrain);
                        }
                    }
                    break;
                // Same counts and thresholds as tier I, using the II variants.
                case BuyCategory.AstroTrainsII:
                    AddSubType(ForegroundObjectType.AstroTrainII);
                    AddSubType(ForegroundObjectType.AstroTrainII);
                    AddSubType(ForegroundObjectType.AstroTrainII);
                    AddSubType(ForegroundObjectType.AstroTrainII);
                    AddSubType(ForegroundObjectType.AstroTrainII);

                    if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        AddSubType(ForegroundObjectType.TurretTrainII);
                        AddSubType(ForegroundObjectType.TurretTrainII);
                        AddSubType(ForegroundObjectType.TurretTrainII);
                        AddSubType(ForegroundObjectType.TurretTrainII);
                        AddSubType(ForegroundObjectType.TurretTrainII);

                        if (AIDifficulty >= 5)
                        {
                            AddSubType(ForegroundObjectType.BoosterTrainII);

                            AddSubType(ForegroundObjectType.BoosterTrainII);

                            AddSubType(ForegroundObjectType.BoosterTrainII);
                        }

                        if (AIDifficulty >= 6)
                        {
                            AddSubType(ForegroundObjectType.RegeneratorTrainII);
                        }
                    }
                    break;
                // Same counts and thresholds again, using the III variants.
                case BuyCategory.AstroTrainsIII:
                    AddSubType(ForegroundObjectType.AstroTrainIII);
                    AddSubType(ForegroundObjectType.AstroTrainIII);
                    AddSubType(ForegroundObjectType.AstroTrainIII);
                    AddSubType(ForegroundObjectType.AstroTrainIII);
                    AddSubType(ForegroundObjectType.AstroTrainIII);

                    if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        AddSubType(ForegroundObjectType.TurretTrainIII);
                        AddSubType(ForegroundObjectType.TurretTrainIII);
                        AddSubType(ForegroundObjectType.TurretTrainIII);
                        AddSubType(ForegroundObjectType.TurretTrainIII);
                        AddSubType(ForegroundObjectType.TurretTrainIII);

                        if (AIDifficulty >= 5)
                        {
                            AddSubType(ForegroundObjectType.BoosterTrainIII);

                            AddSubType(ForegroundObjectType.BoosterTrainIII);

                            AddSubType(ForegroundObjectType.BoosterTrainIII);
                        }

                        if (AIDifficulty >= 6)
                        {
                            AddSubType(ForegroundObjectType.RegeneratorTrainIII);
                        }
                    }
                    break;
                #endregion AstroTrains
                #region Zenith
                // Zenith tiers each list nine expansion types and are empty without the expansion.
                // Their categories are not Mark tiers, so the Zenith Descendant name rule does not
                // run for them.
                case BuyCategory.ZenithI:
                    if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        AddSubType(ForegroundObjectType.ZenithBombardment);
                        AddSubType(ForegroundObjectType.ZenithAutoBomb);

                        AddSubType(ForegroundObjectType.ZenithElectricBomber);

                        AddSubType(ForegroundObjectType.ZenithMirror);

                        AddSubType(ForegroundObjectType.ZenithParalyzer);

                        AddSubType(ForegroundObjectType.ZenithBeamFrigate);

                        AddSubType(ForegroundObjectType.ZenithChameleon);

                        AddSubType(ForegroundObjectType.ZenithPolarizer);

                        AddSubType(ForegroundObjectType.ZenithViralShredder);
                    }
                    break;
                case BuyCategory.ZenithII:
                    if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        AddSubType(ForegroundObjectType.ZenithBombardmentII);
                        AddSubType(ForegroundObjectType.ZenithAutoBombII);

                        AddSubType(ForegroundObjectType.ZenithElectricBomberII);

                        AddSubType(ForegroundObjectType.ZenithMirrorII);

                        AddSubType(ForegroundObjectType.ZenithParalyzerII);

                        AddSubType(ForegroundObjectType.ZenithBeamFrigateII);

                        AddSubType(ForegroundObjectType.ZenithChameleonII);

                        AddSubType(ForegroundObjectType.ZenithPolarizerII);

                        AddSubType(ForegroundObjectType.ZenithViralShredderII);
                    }
                    break;
                case BuyCategory.ZenithIII:
                    if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        AddSubType(ForegroundObjectType.ZenithBombardmentIII);
                        AddSubType(ForegroundObjectType.ZenithAutoBombIII);

                        AddSubType(ForegroundObjectType.ZenithElectricBomberIII);

                        AddSubType(ForegroundObjectType.ZenithMirrorIII);

                        AddSubType(ForegroundObjectType.ZenithParalyzerIII);

                        AddSubType(ForegroundObjectType.ZenithBeamFrigateIII);

                        AddSubType(ForegroundObjectType.ZenithChameleonIII);

                        AddSubType(ForegroundObjectType.ZenithPolarizerIII);

                        AddSubType(ForegroundObjectType.ZenithViralShredderIII);
                    }
                    break;
                case BuyCategory.ZenithIV:
                    if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        AddSubType(ForegroundObjectType.ZenithBombardmentIV);
                        AddSubType(ForegroundObjectType.ZenithAutoBombIV);

                        AddSubType(ForegroundObjectType.ZenithElectricBomberIV);

                        AddSubType(ForegroundObjectType.ZenithMirrorIV);

                        AddSubType(ForegroundObjectType.ZenithParalyzerIV);

                        AddSubType(ForegroundObjectType.ZenithBeamFrigateIV);

                        AddSubType(ForegroundObjectType.ZenithChameleonIV);

                        AddSubType(ForegroundObjectType.ZenithPolarizerIV);

                        AddSubType(ForegroundObjectType.ZenithViralShredderIV);
                    }
                    break;
                // ZenithV holds seven core Zenith types, with no AutoBomb or ViralShredder
                // variant.
                case BuyCategory.ZenithV:
                    if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        AddSubType(ForegroundObjectType.CoreZenithBombardment);

                        AddSubType(ForegroundObjectType.CoreZenithElectricBomber);

                        AddSubType(ForegroundObjectType.CoreZenithMirror);

                        AddSubType(ForegroundObjectType.CoreZenithParalyzer);

                        AddSubType(ForegroundObjectType.CoreZenithBeamFrigate);

                        AddSubType(ForegroundObjectType.CoreZenithChameleon);

                        AddSubType(ForegroundObjectType.CoreZenithPolarizer);
                    }
                    break;
                    #endregion Zenith
                #region I through III
                // The only case that fills SubCategories, with Mark I, II and III. Its own
                // SubTypes stays empty, and the nested categories are stored only as enum values,
                // with no Buy objects built for them here.
                case BuyCategory.IthruIII:
                    ButtonText = Language.Current.GetValue("BMarkIToIII");
                    Name = Language.Current.GetValue("NMarkIToIII");
                    Description = Language.Current.GetValue("DMarkIToIII");
                    Group = "SpaceDock";
                    SubCategories = new BuyCategory[]{ BuyCategory.I, BuyCategory.II, BuyCategory.III, };
                    break;
                #endregion I through III
                #region Mercenary
                // A fixed list of three mercenary types with no option checks.
                case BuyCategory.Mercenary:
                    //Mercenary:
                    ButtonText = Language.Current.GetValue("BMercenary");
                    Name = Language.Current.GetValue("NMercenary");
                    Description = Language.Current.GetValue("DMercenary");
                    Group = "Mercenary";
                    AddSubType(ForegroundObjectType.MercenaryFighter);
                    AddSubType(ForegroundObjectType.MercenaryBomber);
                    AddSubType(ForegroundObjectType.MercenaryCruiser);
                    break;
                #endregion Mercenary
                #region Core
                // Reached directly, or through The_Core remapping of every Mark, Explosive,
                // Parasite, Bomber and Stealth tier. Six core ships are always added. CoreLeech
                // needs parasites, the two cloaked core ships need cloaking, and eleven more need
                // the expansion.
                case BuyCategory.Core:
                    ButtonText = Language.Current.GetValue("BCore");
                    Name = Language.Current.GetValue("NCore");
                    Description = Language.Current.GetValue("DCore");
                    Group = "Core";
                    AddSubType(ForegroundObjectType.CoreBattleCruiser);
                    AddSubType(ForegroundObjectType.CoreDrone);
                    AddSubType(ForegroundObjectType.CoreArmorShip);
                    AddSubType(ForegroundObjectType.CoreRaider);
                    AddSubType(ForegroundObjectType.CoreBomber);
                    AddSubType(ForegroundObjectType.CoreDemonHand);
                    if (GameForm.Instance.Options.HasParasites)
                    {
                        AddSubType(ForegroundObjectType.CoreLeech);
                    }
                    if (GameForm.Instance.Options.HasCloaking)
                    {
                        AddSubType(ForegroundObjectType.CoreAstroPlane);
                        AddSubType(ForegroundObjectType.CorePredator);
                    }
                    if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        AddSubType(ForegroundObjectType.CoreZenithBombardment);
                        AddSubType(ForegroundObjectType.CoreGrenadeLauncher);
                        AddSubType(ForegroundObjectType.CoreZenithElectricBomber);
                        AddSubType(ForegroundObjectType.CoreSentinelFrigate);
                        AddSubType(ForegroundObjectType.CoreZenithMirror);
                        AddSubType(ForegroundObjectType.CoreZenithParalyzer);
                        AddSubType(ForegroundObjectType.CoreZenithBeamFrigate);
                        AddSubType(ForegroundObjectType.CoreZenithChameleon);
                        AddSubType(ForegroundObjectType.CoreZenithPolarizer);
                        AddSubType(ForegroundObjectType.CoreImpulseReactionEmitter);
                        AddSubType(ForegroundObjectType.CoreAcidSprayer);
                    }
                    break;
                #endregion Core
                #region Experimental
                // AntiStarshipArachnid needs starships and the rest need the expansion;
                // Translocator also needs teleporting, and MicroParasite also needs parasites.
                case BuyCategory.Experimental:
                    ButtonText = Language.Current.GetValue("BExperimental");
                    Name = Language.Current.GetValue("NExperimental");
                    Description = Language.Current.GetValue("DExperimental");
                    Group = "Experimental";
                    if (GameForm.Instance.Options.HasStarships)
                    {
                        AddSubType(ForegroundObjectType.AntiStarshipArachnid);
                    }
                    if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        AddSubType(ForegroundObjectType.SpeedBooster);
                        AddSubType(ForegroundObjectType.DecoyDrone);

                        if (GameForm.Instance.Options.HasTeleporting)
                        {
                            AddSubType(ForegroundObjectType.Translocator);
                        }
                        if (GameForm.Instance.Options.HasParasites)
                        {
                            AddSubType(ForegroundObjectType.MicroParasite);
                        }
                        AddSubType(ForegroundObjectType.ExperimentalEngineer);
                    }
                    break;
                #endregion Experimental
                #region Experimental Starships
                // Everything here needs starships. BeamStarship also needs the expansion, and
                // WarbirdStarship needs both the expansion and cloaking.
                case BuyCategory.ExperimentalStarship:
                    ButtonText = Language.Current.GetValue("BExperimentalStar");
                    Name = Language.Current.GetValue("NExperimentalStar");
                    Description = Language.Current.GetValue("DExperimentalStar");
                    Group = "ExperimentalStar";
                    if (GameForm.Instance.Options.HasStarships)
                    {
                        AddSubType(ForegroundObjectType.BomberStarship);
                        if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                        {
                            AddSubType(ForegroundObjectType.BeamStarship);
                            if (GameForm.Instance.Options.HasCloaking)
                            {
                                AddSubType(ForegroundObjectType.WarbirdStarship);
                            }
                        }
                    }

                    break;
                #endregion Experimental Starships
                #region Marauder
                // Two fixed types and no labels.
                case BuyCategory.Marauders:
                    AddSubType(ForegroundObjectType.MarauderBuzzBomb);
                    AddSubType(ForegroundObjectType.MarauderDaggerFrigate);

                    break;
                #endregion Marauder
                #region ResistanceFighter
                // Localized under the Rebels keys, with a Rebels group and two fixed types.
                case BuyCategory.ResistanceFighters:
                    ButtonText = Language.Current.GetValue("BRebels");
                    Name = Language.Current.GetValue("NRebels");
                    Description = Language.Current.GetValue("DRebels");
                    Group = "Rebels";
                    AddSubType(ForegroundObjectType.ResistanceFighterBomber);
                    AddSubType(ForegroundObjectType.ResistanceFrigate);

                    break;
                #endregion ResistanceFighter
                #region Trade
                // Heavy defense and the expansion gate separately, and OrbitalMassDriver needs
                // both. With neither option on, the category keeps its labels but lists nothing.
                case BuyCategory.Traders:
                    //Traders:
                    ButtonText = Language.Current.GetValue("BTraders");
                    Name = Language.Current.GetValue("NTraders");
                    Description = Language.Current.GetValue("DTraders");
                    Group = "Traders";
                    if (GameForm.Instance.Options.HasHeavyDefense)
                    {
                        AddSubType(ForegroundObjectType.IonCannonII);
                        AddSubType(ForegroundObjectType.IonCannonIII);

                        AddSubType(ForegroundObjectType.CounterSpy);
                        AddSubType(ForegroundObjectType.SuperFortress);
                    }
                    if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        if (GameForm.Instance.Options.HasHeavyDefense)
                        {
                            AddSubType(ForegroundObjectType.OrbitalMassDriver);
                        }
                        AddSubType(ForegroundObjectType.BlackHoleMachine);
                        AddSubType(ForegroundObjectType.ZenithPowerGenerator);
                        AddSubType(ForegroundObjectType.PlanetaryShieldBooster);
                        AddSubType(ForegroundObjectType.PlanetaryShieldInhibitor);
                        AddSubType(ForegroundObjectType.RadarJammer);
                        AddSubType(ForegroundObjectType.RadarJammerII);
                    }
                    break;
                #endregion Trade
                #region TradeAI
                // The AI trader list sets no labels. WarpGate, SpecialForcesCommandPost and
                // GravitationalTurretIII are always present. The rest depend on heavy defense,
                // astro trains and the expansion; OrbitalMassDriver and CoreWarheadInterceptor
                // need both the expansion and heavy defense.
                case BuyCategory.TradersAI:
                    //Traders:
                    if (GameForm.Instance.Options.HasHeavyDefense)
                    {
                        AddSubType(ForegroundObjectType.IonCannonII);
                        AddSubType(ForegroundObjectType.IonCannonIII);
                    }

                    AddSubType(ForegroundObjectType.WarpGate);

                    AddSubType(ForegroundObjectType.SpecialForcesCommandPost);

                    AddSubType(ForegroundObjectType.GravitationalTurretIII);
                    if (GameForm.Instance.Options.HasHeavyDefense)
                    {
                        AddSubType(ForegroundObjectType.CoreAIForceField);
                    }

                    if (GameForm.Instance.Options.HasAstroTrains)
                    {
                        AddSubType(ForegroundObjectType.AstroTrainStation);
                    }
                    if (GameForm.Instance.Options.EnabledExpansions.ContainsKey(1))
                    {
                        AddSubType(ForegroundObjectType.BlackHoleMachine);
                        if (GameForm.Instance.Options.HasHeavyDefense)
                        {
                            AddSubType(ForegroundObjectType.OrbitalMassDriver);
                            AddSubType(ForegroundObjectType.CoreWarheadInterceptor);
                        }
                    }

                    break;
                #endregion TradeAI
                #region Riot Control Modules I
                // Riot module sets are fixed lists with their own group per tier and no option
                // checks.
                case BuyCategory.RiotControlModulesI:
                    ButtonText = Language.Current.GetValue("BModRiot");
                    Name = Language.Current.GetValue("NModRiot");
                    Description = Language.Current.GetValue("DModRiot");
                    Group = "Riot1";
                    AddSubType(ForegroundObjectType.RiotControlMachineGunI);
                    AddSubType(ForegroundObjectType.RiotControlLaserI);
                    AddSubType(ForegroundObjectType.RiotControlShotgunI);
                    AddSubType(ForegroundObjectType.RiotControlTractorI);
                    AddSubType(ForegroundObjectType.RiotShieldI);
                    break;
                #endregion Riot Control Modules I
                #region Riot Control Modules II
                case BuyCategory.RiotControlModulesII:
                    ButtonText = Language.Current.GetValue("BModRiot2");
                    Name = Language.Current.GetValue("NModRiot2");
                    Description = Language.Current.GetValue("DModRiot2");
                    Group = "Riot2";
                    AddSubType(ForegroundObjectType.RiotControlMachineGunI);
                    AddSubType(ForegroundObjectType.RiotControlLaserI);
                    AddSubType(ForegroundObjectType.RiotControlMachineGunII);
                    AddSubType(ForegroundObjectType.RiotControlLaserII);
                    AddSubType(ForegroundObjectType.RiotControlShotgunI);
                    AddSubType(ForegroundObjectType.RiotShieldI);

                    AddSubType(ForegroundObjectType.RiotControlShotgunII);
                    AddSubType(ForegroundObjectType.RiotControlTazerI);
                    AddSubType(ForegroundObjectType.RiotShieldII);
                    break;
                #endregion Riot Control Modules II
                #region Riot Control Modules III
                case BuyCategory.RiotControlModulesIII:
                    ButtonText = Language.Current.GetValue("BModRiot3");
                    Name = Language.Current.GetValue("NModRiot3");
                    Description = Language.Current.GetValue("DModRiot3");
                    Group = "Riot3";
                    AddSubType(ForegroundObjectType.RiotControlMachineGunII);
                    AddSubType(ForegroundObjectType.RiotControlLaserII);
                    AddSubType(ForegroundObjectType.RiotControlShotgunI);
                    AddSubType(ForegroundObjectType.RiotControlTractorI);
                    AddSubType(ForegroundObjectType.RiotShieldI);

                    AddSubType(ForegroundObjectType.RiotControlShotgunII);
                    AddSubType(ForegroundObjectType.RiotControlTractorII);
                    AddSubType(ForegroundObjectType.RiotShieldII);
                    break;
                #endregion Riot Control Modules III
            }
            // Ensures a non-null array after construction, since only IthruIII assigns one in the
            // switch.
            if (SubCategories == null)
            {
                SubCategories = new BuyCategory[] { };
            }
        }


        /// <summary>
        /// Every unit added to SubTypes passes through here. A player buyer (IsForAI false) goes
        /// straight to the Add. For an AI buyer, three independent checks run in order, and any one
        /// can drop the type with a plain return. The caller gets no signal; the list is just
        /// shorter.
        /// </summary>
        private void AddSubType(ForegroundObjectType Type)
        {
            #region Zenith Descendant
            // Applies only to Zenith Descendant AI buyers, and only for the four Mark categories.
            // It reads this.Type, the requested category, which equals the category being built
            // for this AI type because remapping runs only for The_Core.
            if (IsForAI && this.AIType == AIWar.AIType.ZenithDescendant)
            {
                switch (this.Type)
                {
                    case BuyCategory.I:
                    case BuyCategory.II:
                    case BuyCategory.III:
                    case BuyCategory.IV:
                        // Tests the enum member's name text, case-sensitively. ZenithMirrorII
                        // passes, while FighterII, SentinelFrigateII and ShieldBoosterII are
                        // rejected, even though the last two sit in the expansion block.
                        if (!Type.ToString().Contains("Zenith"))
                        {
                            return;
                        }
                        break;
                }
            }
            #endregion Zenith Descendant

            // The bonus ship filter, skipped when the dictionary is null. Unlike the core filter,
            // an empty dictionary still filters, rejecting every bonus ship type that has no niche
            // text.
            if (UnlockedBonusShipTypes != null && IsForAI)
            {
                // Looks up the type's prototype to get its ship type and niche text. This happens
                // on every AI call with a non-null dictionary, whether or not the type is a bonus
                // ship.
                ForegroundUnitType unitData = DatabaseContent.FgPrototypes[Type].UnitData;
                // Rejects only when all three conditions hold: the unit's NicheText is empty, its
                // ShipType is in the bonus ship dictionary, and the AI has not unlocked that
                // ShipType. A unit with any niche text passes even if its ship type is locked.
                if (unitData.NicheText == "" && DatabaseContent.BonusShipTypeDictionary.ContainsKey(unitData.ShipType) && !UnlockedBonusShipTypes.ContainsKey(unitData.ShipType))
                {
                    return;
                }
            }

            // The core bonus filter, active only for a non-empty unlock set. With a null or empty
            // set, every core bonus type is allowed, the opposite default from the bonus ship
            // filter.
            if (UnlockedCoreBonusTypes != null && IsForAI && UnlockedCoreBonusTypes.Count > 0)
            {
                // Matches by exact unit type, not by ship type. For example, with CoreBomber in
                // the core bonus dictionary and an unlock set holding only CoreLeech, CoreBomber
                // is dropped and CoreLeech is kept.
                if (DatabaseContent.CoreBonusTypeDictionary.ContainsKey(Type) && !UnlockedCoreBonusTypes.ContainsKey(Type))
                {
                    return;
                }
            }

            // Reached only when no filter returned, with no duplicate check.
            SubTypes.Add(Type);
        }

        /// <summary>
        /// The weighted form used by the turret tiers. Each repetition goes through the single-type
        /// filters separately, so a rejected type contributes zero entries, and a count of zero or
        /// less adds nothing.
        /// </summary>
        private void AddSubType(ForegroundObjectType Type, int NumberOfTimesToAdd)
        {
            for (int i = 0; i < NumberOfTimesToAdd; i++)
            {
                AddSubType(Type);
            }
        }
    }
}
