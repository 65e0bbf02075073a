/*
 * Builds the catalogue entry for one purchasable technology, or for a category that groups such
 * entries. The constructor stores the type and then calls InitializeType, whose switch sets the
 * cost, the prerequisite, the stacking flag and the expansion key. For category types, the switch
 * also builds the SubTypes list from the current GameForm.Instance.Options. Back in the
 * constructor, the expansion status is looked up in GameForm.ExpansionStatuses, and display text
 * is read from the language tables only when that expansion is available. Options, expansion
 * statuses and language tables must therefore be ready before any Tech is constructed, because all
 * of them are read during construction.
 */
using System;
using System.Collections.Generic;

namespace AIWar
{
	/// <summary>
	/// Holds one entry's fixed data, all set in the constructor; nothing in the class recomputes it
	/// later.
	/// </summary>
	public class Tech
	{
		/// <summary>
		/// Must be assigned before InitializeType runs, because the switch and every language key
		/// are derived from it.
		/// </summary>
		public TechType Type;
		/// <summary>
		/// Stays empty when the expansion is unavailable, and also for non-category types whose
		/// enum name does not start with "Unlock".
		/// </summary>
		public string NameFull = "";
		/// <summary>
		/// For unlock entries this is the ship name alone; for categories it is a copy of NameFull.
		/// </summary>
		public string NamePart = "";
		/// <summary>
		/// Only categories fill this; unlock entries always keep the empty string.
		/// </summary>
		public string CategoryDescription = "";
		/// <summary>
		/// "Blank" is a sentinel the constructor tests for; non-category entries replace it with
		/// their enum name, while categories keep it.
		/// </summary>
		public string ImageName = "Blank";
		/// <summary>
		/// For unlock entries this stays empty unless the ships table has a matching "_But" key.
		/// </summary>
		public string ButtonText = "";
		/// <summary>
		/// Only entries that belong to a chain set this; all other entries keep the default
		/// TechType value.
		/// </summary>
		public TechType Prerequisite;
		/// <summary>
		/// Left at 0 for categories and for any type the switch does not list.
		/// </summary>
		public int PurchaseCost;
		/// <summary>
		/// Filled only by category cases; the order of the Add calls becomes the list order.
		/// </summary>
		public List<TechType> SubTypes = new List<TechType>();
		public bool IsCategory;
		/// <summary>
		/// Every case that sets Prerequisite also sets this flag. UnlockCounterMissileTurret and
		/// UnlockEMPMine set it without a prerequisite. In the category lists, each flagged entry
		/// is added directly after the entry it follows.
		/// </summary>
		public bool IsStackedOnPriorBuyEntry;
		/// <summary>
		/// 0 means no expansion check; any other value is used as a key into
		/// GameForm.ExpansionStatuses.
		/// </summary>
		public int AssociatedExpansion = 0;

		/// <summary>
		/// Second and third tier prices for the fighter, bomber and missile ship lines.
		/// </summary>
		public static int BASIC_TECH_II = 3000;
		public static int BASIC_TECH_III = 4000;
		/// <summary>
		/// Second and third tier prices for every other II/III ship line. They hold the same 3000
		/// and 4000 as the basic pair, so the two groups cost the same unless one pair is changed.
		/// These fields are static but not readonly, and they are read when InitializeType runs, so
		/// a change only affects Tech objects built afterwards.
		/// </summary>
		public static int BONUS_TECH_II = 3000;
		public static int BONUS_TECH_III = 4000;

		/// <summary>
		/// Construction order matters: the switch first sets IsCategory and AssociatedExpansion,
		/// and only then does the availability check that gates the language lookups read them.
		/// </summary>
		public Tech( TechType Type )
		{
			this.Type = Type;
			// Must come before the expansion check, since AssociatedExpansion and IsCategory are
			// still at their defaults until this call.
			InitializeType();
			// Entries with no associated expansion skip the lookup and count as available.
			ExpansionsStatus es = ExpansionsStatus.Available;
			if( AssociatedExpansion != 0 )
			{
				// A key absent from the dictionary counts as Missing, so a Zenith entry gets no
				// text when the status table was never filled.
				if( GameForm.ExpansionStatuses.ContainsKey( AssociatedExpansion ) )
					es = (ExpansionsStatus)GameForm.ExpansionStatuses[AssociatedExpansion];
				else
					es = ExpansionsStatus.Missing;
			}
			// Only Available and TrialOnly pass. For example, a Zenith entry whose status is
			// Missing keeps its cost and image but ends up with empty name and button text.
			bool Available = ( ( es == ExpansionsStatus.Available ) || ( es == ExpansionsStatus.TrialOnly ) );
			// Unlock entries take their names from the ships table, while categories use
			// "_Button", "_Name" and "_Description" keys in the techs table.
			if( !IsCategory )
			{
				// InitializeType never assigns ImageName, so this test is always true here and the
				// image name becomes the enum name, for example "UnlockFighterII".
				if( (string)ImageName == "Blank" )
					ImageName = Type.ToString();
				// ImageName is set before this check, so even unavailable entries get an image
				// name.
				if( Available )
				{
					string FullString = Type.ToString();
					// IndexOf returning 0 means the name starts with "Unlock"; any other
					// non-category type, if one exists, gets no names at all.
					if( FullString.IndexOf( "Unlock" ) == 0 )
					{
						// "Unlock" is six characters long, so this keeps the rest of the name:
						// "UnlockFighterII" gives "FighterII", which is then looked up as
						// "FighterII_Full".
						string NameKey = FullString.Substring( 6 );
						NamePart = Language.CurrentShips.GetValue( NameKey + "_Full" );
						// The localized word for "Unlock", a space and the ship name.
						NameFull = Language.CurrentTechs.GetValue( "Unlock" ) + " " + NamePart;
						// The button key is optional, so Contains is checked before GetValue and
						// the button text is otherwise left empty.
						if( Language.CurrentShips.Contains( NameKey + "_But" ) )
							ButtonText = Language.CurrentShips.GetValue( NameKey + "_But" );
					}
				}
			}
			else if( Available )
			{
				// Concatenating the enum with a string uses its name, so CategoryTurret reads
				// "CategoryTurret_Button".
				ButtonText = Language.CurrentTechs.GetValue(Type + "_Button");
				NameFull = Language.CurrentTechs.GetValue(Type + "_Name");
				// Categories have no separate ship name, so both name fields hold the same text.
				NamePart = NameFull;
				CategoryDescription = Language.CurrentTechs.GetValue(Type + "_Description");
			}
		}

		/// <summary>
		/// Sets only the fields that differ from their defaults. Each case sets the cost and, where
		/// the entry belongs to a chain, also the stacking flag and the prerequisite. Category
		/// cases instead set IsCategory and append to SubTypes.
		/// </summary>
		void InitializeType()
		{
			switch( Type )
			{
				// Types not listed keep cost 0, no prerequisite, and are not categories.
				default:
					break;
				// The scout pair is the only II/III-style pair with literal prices, 1000 and 2000,
				// instead of the tier constants.
				case TechType.UnlockArmoredScout:
					PurchaseCost = 1000;
					break;
				case TechType.UnlockStealthScout:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = 2000;
					Prerequisite = TechType.UnlockArmoredScout;
					break;
				// Basic lines use BASIC_TECH_II for the first step and BASIC_TECH_III for the step
				// that requires it.
				case TechType.UnlockFighterII:
					PurchaseCost = BASIC_TECH_II;
					break;
				case TechType.UnlockFighterIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BASIC_TECH_III;
					Prerequisite = TechType.UnlockFighterII;
					break;
				case TechType.UnlockBomberII:
					PurchaseCost = BASIC_TECH_II;
					break;
				case TechType.UnlockBomberIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BASIC_TECH_III;
					Prerequisite = TechType.UnlockBomberII;
					break;
				case TechType.UnlockMissileShipII:
					PurchaseCost = BASIC_TECH_II;
					break;
				// Cruiser completes the missile ship chain: it requires UnlockMissileShipII and is
				// priced at the third tier.
				case TechType.UnlockCruiser:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BASIC_TECH_III;
					Prerequisite = TechType.UnlockMissileShipII;
					break;
				// From here through the acid sprayer, each line uses the bonus pair: the II entry
				// costs BONUS_TECH_II and the III entry requires II and costs BONUS_TECH_III.
				case TechType.UnlockBulletproofFighterII:
					PurchaseCost = BONUS_TECH_II;
					break;
				case TechType.UnlockBulletproofFighterIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockBulletproofFighterII;
					break;
				case TechType.UnlockArmorShipII:
					PurchaseCost = BONUS_TECH_II;
					break;
				case TechType.UnlockArmorShipIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockArmorShipII;
					break;
				case TechType.UnlockAntiArmorShipII:
					PurchaseCost = BONUS_TECH_II;
					break;
				case TechType.UnlockAntiArmorShipIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockAntiArmorShipII;
					break;
				case TechType.UnlockMLRSII:
					PurchaseCost = BONUS_TECH_II;
					break;
				case TechType.UnlockMLRSIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockMLRSII;
					break;
				case TechType.UnlockRaiderII:
					PurchaseCost = BONUS_TECH_II;
					break;
				case TechType.UnlockRaiderIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockRaiderII;
					break;
				case TechType.UnlockParasiteII:
					PurchaseCost = BONUS_TECH_II;
					break;
				case TechType.UnlockParasiteIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockParasiteII;
					break;
				case TechType.UnlockRaptorII:
					PurchaseCost = BONUS_TECH_II;
					break;
				case TechType.UnlockRaptorIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockRaptorII;
					break;
				case TechType.UnlockSniperII:
					PurchaseCost = BONUS_TECH_II;
					break;
				case TechType.UnlockSniperIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockSniperII;
					break;
				case TechType.UnlockSpaceTankII:
					PurchaseCost = BONUS_TECH_II;
					break;
				case TechType.UnlockSpaceTankIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockSpaceTankII;
					break;
				case TechType.UnlockElectricShuttleII:
					PurchaseCost = BONUS_TECH_II;
					break;
				case TechType.UnlockElectricShuttleIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockElectricShuttleII;
					break;
				case TechType.UnlockVorticularCutlassII:
					PurchaseCost = BONUS_TECH_II;
					break;
				case TechType.UnlockVorticularCutlassIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockVorticularCutlassII;
					break;
				case TechType.UnlockInfiltratorII:
					PurchaseCost = BONUS_TECH_II;
					break;
				case TechType.UnlockInfiltratorIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockInfiltratorII;
					break;
				case TechType.UnlockSpiderII:
					PurchaseCost = BONUS_TECH_II;
					break;
				case TechType.UnlockSpiderIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockSpiderII;
					break;
				case TechType.UnlockLazerGatlingII:
					PurchaseCost = BONUS_TECH_II;
					break;
				case TechType.UnlockLazerGatlingIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockLazerGatlingII;
					break;
				case TechType.UnlockAutocannonMinipodII:
					PurchaseCost = BONUS_TECH_II;
					break;
				case TechType.UnlockAutocannonMinipodIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockAutocannonMinipodII;
					break;
				case TechType.UnlockDeflectorDroneII:
					PurchaseCost = BONUS_TECH_II;
					break;
				case TechType.UnlockDeflectorDroneIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockDeflectorDroneII;
					break;
				case TechType.UnlockSpacePlaneII:
					PurchaseCost = BONUS_TECH_II;
					break;
				case TechType.UnlockSpacePlaneIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockSpacePlaneII;
					break;
				case TechType.UnlockShieldBearerII:
					PurchaseCost = BONUS_TECH_II;
					break;
				case TechType.UnlockShieldBearerIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockShieldBearerII;
					break;
				case TechType.UnlockTeleportRaiderII:
					PurchaseCost = BONUS_TECH_II;
					break;
				case TechType.UnlockTeleportRaiderIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockTeleportRaiderII;
					break;
				case TechType.UnlockTeleportBattleStationII:
					PurchaseCost = BONUS_TECH_II;
					break;
				case TechType.UnlockTeleportBattleStationIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockTeleportBattleStationII;
					break;
				case TechType.UnlockMicroFighterII:
					PurchaseCost = BONUS_TECH_II;
					break;
				case TechType.UnlockMicroFighterIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockMicroFighterII;
					break;
				case TechType.UnlockEtherJetII:
					PurchaseCost = BONUS_TECH_II;
					break;
				case TechType.UnlockEtherJetIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockEtherJetII;
					break;
				case TechType.UnlockVampireClawII:
					PurchaseCost = BONUS_TECH_II;
					break;
				case TechType.UnlockVampireClawIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockVampireClawII;
					break;
				case TechType.UnlockEyeBotII:
					PurchaseCost = BONUS_TECH_II;
					break;
				case TechType.UnlockEyeBotIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockEyeBotII;
					break;
				case TechType.UnlockMunitionsBoosterII:
					PurchaseCost = BONUS_TECH_II;
					break;
				case TechType.UnlockMunitionsBoosterIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockMunitionsBoosterII;
					break;
				// Both tiers of each Zenith line set AssociatedExpansion, because the constructor
				// checks each entry separately; a tier without it would get its text even when the
				// expansion is missing.
				case TechType.UnlockZenithBombardmentII:
					PurchaseCost = BONUS_TECH_II;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockZenithBombardmentIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockZenithBombardmentII;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockZenithAutoBombII:
					PurchaseCost = BONUS_TECH_II;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockZenithAutoBombIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockZenithAutoBombII;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockGrenadeLauncherII:
					PurchaseCost = BONUS_TECH_II;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockGrenadeLauncherIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockGrenadeLauncherII;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockZenithElectricBomberII:
					PurchaseCost = BONUS_TECH_II;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockZenithElectricBomberIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockZenithElectricBomberII;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockSentinelFrigateII:
					PurchaseCost = BONUS_TECH_II;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockSentinelFrigateIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockSentinelFrigateII;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockZenithMirrorII:
					PurchaseCost = BONUS_TECH_II;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockZenithMirrorIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockZenithMirrorII;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockZenithParalyzerII:
					PurchaseCost = BONUS_TECH_II;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockZenithParalyzerIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockZenithParalyzerII;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockShieldBoosterII:
					PurchaseCost = BONUS_TECH_II;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockShieldBoosterIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockShieldBoosterII;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockZenithBeamFrigateII:
					PurchaseCost = BONUS_TECH_II;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockZenithBeamFrigateIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockZenithBeamFrigateII;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockZenithChameleonII:
					PurchaseCost = BONUS_TECH_II;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockZenithChameleonIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockZenithChameleonII;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockZenithPolarizerII:
					PurchaseCost = BONUS_TECH_II;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockZenithPolarizerIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockZenithPolarizerII;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockZenithViralShredderII:
					PurchaseCost = BONUS_TECH_II;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockZenithViralShredderIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockZenithViralShredderII;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockImpulseReactionEmitterII:
					PurchaseCost = BONUS_TECH_II;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockImpulseReactionEmitterIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockImpulseReactionEmitterII;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockAcidSprayerII:
					PurchaseCost = BONUS_TECH_II;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockAcidSprayerIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = BONUS_TECH_III;
					Prerequisite = TechType.UnlockAcidSprayerII;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				// Turrets and the entries below use literal prices rather than the tier constants.
				case TechType.UnlockTurretII:
					PurchaseCost = 750;
					break;
				case TechType.UnlockTurretIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = 1500;
					Prerequisite = TechType.UnlockTurretII;
					break;
				// A three-step chain: the base turret costs 1000, II requires it and costs 2000,
				// and III requires II and costs 3000.
				case TechType.UnlockMissileTurret:
					PurchaseCost = 1000;
					break;
				case TechType.UnlockMissileTurretII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = 2000;
					Prerequisite = TechType.UnlockMissileTurret;
					break;
				case TechType.UnlockMissileTurretIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = 3000;
					Prerequisite = TechType.UnlockMissileTurretII;
					break;
				case TechType.UnlockCounterNegativeEnergyTurret:
					PurchaseCost = 1000;
					break;
				// Flagged as stacked but has no prerequisite; in the turret list it is added right
				// after the counter negative energy turret.
				case TechType.UnlockCounterMissileTurret:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = 2250;
					break;
				case TechType.UnlockTractorBeamTurretII:
					PurchaseCost = 1000;
					break;
				case TechType.UnlockTractorBeamTurretIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = 2000;
					Prerequisite = TechType.UnlockTractorBeamTurretII;
					break;
				// Gravitational turret prices climb by 2000 per step: 2000, 4000, 6000.
				case TechType.UnlockGravitationalTurret:
					PurchaseCost = 2000;
					break;
				case TechType.UnlockGravitationalTurretII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = 4000;
					Prerequisite = TechType.UnlockGravitationalTurret;
					break;
				case TechType.UnlockGravitationalTurretIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = 6000;
					Prerequisite = TechType.UnlockGravitationalTurretII;
					break;
				case TechType.UnlockMLRSTurretII:
					PurchaseCost = 2500;
					break;
				case TechType.UnlockMLRSTurretIII:
					IsStackedOnPriorBuyEntry = true;
					Prerequisite = TechType.UnlockMLRSTurretII;
					PurchaseCost = 3500;
					break;
				case TechType.UnlockLazerTurret:
					PurchaseCost = 500;
					break;
				case TechType.UnlockLazerTurretII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = 2000;
					Prerequisite = TechType.UnlockLazerTurret;
					break;
				case TechType.UnlockLazerTurretIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = 3000;
					Prerequisite = TechType.UnlockLazerTurretII;
					break;
				case TechType.UnlockHeavyBeamTurret:
					PurchaseCost = 2000;
					break;
				case TechType.UnlockHeavyBeamTurretII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = 3000;
					Prerequisite = TechType.UnlockHeavyBeamTurret;
					break;
				case TechType.UnlockHeavyBeamTurretIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = 3500;
					Prerequisite = TechType.UnlockHeavyBeamTurretII;
					break;
				// The heavy beam chain has four steps: IV requires III, III requires II, and II
				// requires the base entry.
				case TechType.UnlockHeavyBeamTurretIV:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = 3000;
					Prerequisite = TechType.UnlockHeavyBeamTurretIII;
					break;
				case TechType.UnlockLightningTurret:
					PurchaseCost = 500;
					break;
				case TechType.UnlockLightningTurretII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = 1500;
					Prerequisite = TechType.UnlockLightningTurret;
					break;
				case TechType.UnlockLightningTurretIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = 2000;
					Prerequisite = TechType.UnlockLightningTurretII;
					break;
				case TechType.UnlockSpiderTurret:
					PurchaseCost = 3000;
					break;
				case TechType.UnlockRaidStarship:
					PurchaseCost = 3000;
					break;
				case TechType.UnlockRaidStarshipII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = 4000;
					Prerequisite = TechType.UnlockRaidStarship;
					break;
				case TechType.UnlockRaidStarshipIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = 4000;
					Prerequisite = TechType.UnlockRaidStarshipII;
					break;
				case TechType.UnlockLeechStarship:
					PurchaseCost = 4000;
					break;
				case TechType.UnlockLeechStarshipII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = 5000;
					Prerequisite = TechType.UnlockLeechStarship;
					break;
				case TechType.UnlockLeechStarshipIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = 6000;
					Prerequisite = TechType.UnlockLeechStarshipII;
					break;
				// This chain crosses differently named ships: Zinth requires Flagship and Spire
				// requires Zinth, each at 4000.
				case TechType.UnlockFlagship:
					PurchaseCost = 2000;
					break;
				case TechType.UnlockZinthStarship:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = 4000;
					Prerequisite = TechType.UnlockFlagship;
					break;
				case TechType.UnlockSpireStarship:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = 4000;
					Prerequisite = TechType.UnlockZinthStarship;
					break;
				case TechType.UnlockDreadnought:
					PurchaseCost = 1000;
					break;
				case TechType.UnlockDreadnoughtII:
					IsStackedOnPriorBuyEntry = true;
					Prerequisite = TechType.UnlockDreadnought;
					PurchaseCost = 3000;
					break;
				case TechType.UnlockDreadnoughtIII:
					IsStackedOnPriorBuyEntry = true;
					Prerequisite = TechType.UnlockDreadnoughtII;
					PurchaseCost = 5000;
					break;
				// All three cloaker steps are Zenith entries, so each carries the expansion key.
				case TechType.UnlockCloakerStarship:
					PurchaseCost = 1000;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockCloakerStarshipII:
					IsStackedOnPriorBuyEntry = true;
					Prerequisite = TechType.UnlockCloakerStarship;
					PurchaseCost = 3000;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockCloakerStarshipIII:
					IsStackedOnPriorBuyEntry = true;
					Prerequisite = TechType.UnlockCloakerStarshipII;
					PurchaseCost = 5000;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				// Riot control steps cost 1500, 2250 and 3250.
				case TechType.UnlockRiotControlStarshipI:
					PurchaseCost = 1500;
					break;
				case TechType.UnlockRiotControlStarshipII:
					IsStackedOnPriorBuyEntry = true;
					Prerequisite = TechType.UnlockRiotControlStarshipI;
					PurchaseCost = 2250;
					break;
				case TechType.UnlockRiotControlStarshipIII:
					IsStackedOnPriorBuyEntry = true;
					Prerequisite = TechType.UnlockRiotControlStarshipII;
					PurchaseCost = 3250;
					break;
				case TechType.UnlockSensor:
					PurchaseCost = 250;
					break;
				case TechType.UnlockTransportShip:
					PurchaseCost = 1000;
					break;
				case TechType.UnlockMobileRepairStation:
					PurchaseCost = 2000;
					break;
				case TechType.UnlockHarvesterExoShield:
					PurchaseCost = 500;
					break;
				// A single Zenith entry with no chain.
				case TechType.UnlockZenithSpaceTimeManipulator:
					PurchaseCost = 1000;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				case TechType.UnlockDecloaker:
					PurchaseCost = 1000;
					break;
				case TechType.UnlockTachyonBeamEmitter:
					PurchaseCost = 500;
					break;
				case TechType.UnlockStealthTachyonBeamEmitter:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = 1000;
					Prerequisite = TechType.UnlockTachyonBeamEmitter;
					break;
				// Zenith entry; the category below only adds it when cloaking, mines and Zenith
				// are all enabled.
				case TechType.UnlockAreaMine:
					PurchaseCost = 4000;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					break;
				// Stacked without a prerequisite; it is added directly after UnlockAreaMine.
				case TechType.UnlockEMPMine:
					PurchaseCost = 1500;
					AssociatedExpansion = (int)ExpansionStatusTypes.Zenith;
					IsStackedOnPriorBuyEntry = true;
					break;
				case TechType.UnlockFlyingFortress:
					PurchaseCost = 4000;
					break;
				case TechType.UnlockForceFieldGenerator:
					PurchaseCost = 2000;
					break;
				case TechType.UnlockMobileForceFieldGenerator:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = 4000;
					Prerequisite = TechType.UnlockForceFieldGenerator;
					break;
				case TechType.UnlockEngineerDroneII:
					PurchaseCost = 2000;
					break;
				case TechType.UnlockEngineerDroneIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = 4000;
					Prerequisite = TechType.UnlockEngineerDroneII;
					break;
				case TechType.UnlockOrbitalCommandStationII:
					PurchaseCost = 4000;
					break;
				case TechType.UnlockOrbitalCommandStationIII:
					IsStackedOnPriorBuyEntry = true;
					PurchaseCost = 5000;
					Prerequisite = TechType.UnlockOrbitalCommandStationII;
					break;
				// A standalone entry with no prerequisite, even though it sits next to the command
				// station chain.
				case TechType.UnlockOrbitalCommandStationWarpJammer:
					PurchaseCost = 5000;
					break;
				// Category lists are built from GameForm.Instance.Options when the object is
				// constructed, so a later option change does not affect an existing category. The
				// Zenith tests in these cases use Options.EnabledExpansions, while the
				// constructor's text check uses GameForm.ExpansionStatuses.
				case TechType.CategoryEconomy:
					IsCategory = true;
					SubTypes.Add(TechType.UnlockEngineerDroneII);
					// Without cloaking, only the first engineer drone step is listed; its third
					// step is left out.
					if (GameForm.Instance.Options.HasCloaking == true)
						SubTypes.Add(TechType.UnlockEngineerDroneIII);
					SubTypes.Add(TechType.UnlockOrbitalCommandStationII);
					SubTypes.Add(TechType.UnlockOrbitalCommandStationIII);
					SubTypes.Add(TechType.UnlockOrbitalCommandStationWarpJammer);
					break;
				// The first four entries are always listed; the rest depend on options.
				case TechType.CategoryDefense:
					IsCategory = true;
					SubTypes.Add(TechType.UnlockSensor);
					SubTypes.Add(TechType.UnlockTransportShip);
					SubTypes.Add(TechType.UnlockMobileRepairStation);
					SubTypes.Add(TechType.UnlockHarvesterExoShield);
					// Adds the space-time manipulator only when Zenith is enabled in the options.
					if( GameForm.Instance.Options.EnabledExpansions.ContainsKey( (int)ExpansionStatusTypes.Zenith ) == true )
						SubTypes.Add( TechType.UnlockZenithSpaceTimeManipulator );
					if( GameForm.Instance.Options.HasCloaking == true )
					{
						SubTypes.Add( TechType.UnlockDecloaker );
						// Both mines are nested under the cloaking test, so cloaking, mines and
						// Zenith must all be enabled.
						if( ( GameForm.Instance.Options.HasMines == true ) &&
							( GameForm.Instance.Options.EnabledExpansions.ContainsKey( (int)ExpansionStatusTypes.Zenith ) == true ) )
						{
							SubTypes.Add( TechType.UnlockAreaMine );
							SubTypes.Add( TechType.UnlockEMPMine );
						}
					}
					// The force field pair and the flying fortress all depend on the single heavy
					// defense option.
					if( GameForm.Instance.Options.HasHeavyDefense == true )
					{
						SubTypes.Add( TechType.UnlockForceFieldGenerator );
						SubTypes.Add( TechType.UnlockMobileForceFieldGenerator );
						SubTypes.Add( TechType.UnlockFlyingFortress );
					}
					break;
				case TechType.CategoryTurret:
					IsCategory = true;
					// Everything in this category depends on turrets being enabled; with turrets
					// off, the category keeps an empty SubTypes list.
					if( GameForm.Instance.Options.HasTurrets == true )
					{
						SubTypes.Add( TechType.UnlockTurretII );
						SubTypes.Add( TechType.UnlockTurretIII );
						SubTypes.Add( TechType.UnlockSpiderTurret );
						SubTypes.Add( TechType.UnlockMissileTurret );
						SubTypes.Add( TechType.UnlockMissileTurretII );
						SubTypes.Add( TechType.UnlockMissileTurretIII );
						SubTypes.Add( TechType.UnlockMLRSTurretII );
						SubTypes.Add( TechType.UnlockMLRSTurretIII );
						SubTypes.Add( TechType.UnlockLazerTurret );
						SubTypes.Add( TechType.UnlockLazerTurretII );
						SubTypes.Add( TechType.UnlockLazerTurretIII );
						SubTypes.Add( TechType.UnlockLightningTurret );
						SubTypes.Add( TechType.UnlockLightningTurretII );
						SubTypes.Add( TechType.UnlockLightningTurretIII );
						SubTypes.Add( TechType.UnlockCounterNegativeEnergyTurret );
						SubTypes.Add( TechType.UnlockCounterMissileTurret );
						// Both tractor beam turret steps need the tractor beam option.
						if( GameForm.Instance.Options.HasTractorBeams == true )
						{
							SubTypes.Add( TechType.UnlockTractorBeamTurretII );
							SubTypes.Add( TechType.UnlockTractorBeamTurretIII );
						}
						SubTypes.Add( TechType.UnlockGravitationalTurret );
						SubTypes.Add( TechType.UnlockGravitationalTurretII );
						SubTypes.Add( TechType.UnlockGravitationalTurretIII );
						// Tachyon emitters are added only when cloaking is on, with the stealth
						// emitter directly after the entry it requires.
						if( GameForm.Instance.Options.HasCloaking == true )
						{
							SubTypes.Add( TechType.UnlockTachyonBeamEmitter );
							SubTypes.Add( TechType.UnlockStealthTachyonBeamEmitter );
						}
						SubTypes.Add( TechType.UnlockHeavyBeamTurret );
						SubTypes.Add( TechType.UnlockHeavyBeamTurretII );
						SubTypes.Add( TechType.UnlockHeavyBeamTurretIII );
						SubTypes.Add( TechType.UnlockHeavyBeamTurretIV );
					}
					break;
				// Holds the II/III ship lines. The basic and always-on bonus lines are added
				// unconditionally, and the other groups depend on options.
				case TechType.CategoryIIthruIII:
					IsCategory = true;
					// The scout pair is listed first, and only when cloaking is on.
					if( GameForm.Instance.Options.HasCloaking == true )
					{
						SubTypes.Add( TechType.UnlockArmoredScout );
						SubTypes.Add( TechType.UnlockStealthScout );
					}
					SubTypes.Add( TechType.UnlockFighterII );
					SubTypes.Add( TechType.UnlockFighterIII );
					SubTypes.Add( TechType.UnlockBomberII );
					SubTypes.Add( TechType.UnlockBomberIII );
					SubTypes.Add( TechType.UnlockMissileShipII );
					SubTypes.Add( TechType.UnlockCruiser );
					SubTypes.Add( TechType.UnlockRaiderII );
					SubTypes.Add( TechType.UnlockRaiderIII );
					SubTypes.Add( TechType.UnlockLazerGatlingII );
					SubTypes.Add( TechType.UnlockLazerGatlingIII );
					SubTypes.Add( TechType.UnlockDeflectorDroneII );
					SubTypes.Add( TechType.UnlockDeflectorDroneIII );
					SubTypes.Add( TechType.UnlockSpaceTankII );
					SubTypes.Add( TechType.UnlockSpaceTankIII );
					SubTypes.Add( TechType.UnlockArmorShipII );
					SubTypes.Add( TechType.UnlockArmorShipIII );
					SubTypes.Add( TechType.UnlockAntiArmorShipII );
					SubTypes.Add( TechType.UnlockAntiArmorShipIII );
					SubTypes.Add( TechType.UnlockMLRSII );
					SubTypes.Add( TechType.UnlockMLRSIII );
					// Teleport lines need the teleporting option.
					if( GameForm.Instance.Options.HasTeleporting == true )
					{
						SubTypes.Add( TechType.UnlockTeleportRaiderII );
						SubTypes.Add( TechType.UnlockTeleportRaiderIII );
						SubTypes.Add( TechType.UnlockTeleportBattleStationII );
						SubTypes.Add( TechType.UnlockTeleportBattleStationIII );
					}
					SubTypes.Add( TechType.UnlockBulletproofFighterII );
					SubTypes.Add( TechType.UnlockBulletproofFighterIII );
					SubTypes.Add( TechType.UnlockElectricShuttleII );
					SubTypes.Add( TechType.UnlockElectricShuttleIII );
					SubTypes.Add( TechType.UnlockSniperII );
					SubTypes.Add( TechType.UnlockSniperIII );
					SubTypes.Add( TechType.UnlockShieldBearerII );
					SubTypes.Add( TechType.UnlockShieldBearerIII );
					// Parasite lines need the parasite option.
					if( GameForm.Instance.Options.HasParasites == true )
					{
						SubTypes.Add( TechType.UnlockParasiteII );
						SubTypes.Add( TechType.UnlockParasiteIII );
					}
					SubTypes.Add( TechType.UnlockVorticularCutlassII );
					SubTypes.Add( TechType.UnlockVorticularCutlassIII );
					SubTypes.Add( TechType.UnlockSpiderII );
					SubTypes.Add( TechType.UnlockSpiderIII );
					SubTypes.Add( TechType.UnlockInfiltratorII );
					SubTypes.Add( TechType.UnlockInfiltratorIII );
					SubTypes.Add( TechType.UnlockVampireClawII );
					SubTypes.Add( TechType.UnlockVampireClawIII );
					SubTypes.Add( TechType.UnlockEyeBotII );
					SubTypes.Add( TechType.UnlockEyeBotIII );
					SubTypes.Add( TechType.UnlockMunitionsBoosterII );
					SubTypes.Add( TechType.UnlockMunitionsBoosterIII );
					// These lines need cloaking, and the ether jet additionally needs tractor
					// beams.
					if( GameForm.Instance.Options.HasCloaking == true )
					{
						SubTypes.Add( TechType.UnlockRaptorII );
						SubTypes.Add( TechType.UnlockRaptorIII );
						SubTypes.Add( TechType.UnlockAutocannonMinipodII );
						SubTypes.Add( TechType.UnlockAutocannonMinipodIII );
						SubTypes.Add( TechType.UnlockSpacePlaneII );
						SubTypes.Add( TechType.UnlockSpacePlaneIII );
						if( GameForm.Instance.Options.HasTractorBeams == true )
						{
							SubTypes.Add( TechType.UnlockEtherJetII );
							SubTypes.Add( TechType.UnlockEtherJetIII );
						}
						SubTypes.Add( TechType.UnlockMicroFighterII );
						SubTypes.Add( TechType.UnlockMicroFighterIII );
					}
					// With Zenith enabled, all fourteen Zenith line pairs are appended at the end,
					// each II step before its III step.
					if( GameForm.Instance.Options.EnabledExpansions.ContainsKey( (int)ExpansionStatusTypes.Zenith ) == true )
					{
						SubTypes.Add( TechType.UnlockZenithBombardmentII );
						SubTypes.Add( TechType.UnlockZenithBombardmentIII );
						SubTypes.Add( TechType.UnlockZenithAutoBombII );
						SubTypes.Add( TechType.UnlockZenithAutoBombIII );
						SubTypes.Add( TechType.UnlockGrenadeLauncherII );
						SubTypes.Add( TechType.UnlockGrenadeLauncherIII );
						SubTypes.Add( TechType.UnlockZenithElectricBomberII );
						SubTypes.Add( TechType.UnlockZenithElectricBomberIII );
						SubTypes.Add( TechType.UnlockSentinelFrigateII );
						SubTypes.Add( TechType.UnlockSentinelFrigateIII );
						SubTypes.Add( TechType.UnlockZenithMirrorII );
						SubTypes.Add( TechType.UnlockZenithMirrorIII );
						SubTypes.Add( TechType.UnlockZenithParalyzerII );
						SubTypes.Add( TechType.UnlockZenithParalyzerIII );
						SubTypes.Add( TechType.UnlockShieldBoosterII );
						SubTypes.Add( TechType.UnlockShieldBoosterIII );
						SubTypes.Add( TechType.UnlockZenithBeamFrigateII );
						SubTypes.Add( TechType.UnlockZenithBeamFrigateIII );
						SubTypes.Add( TechType.UnlockZenithChameleonII );
						SubTypes.Add( TechType.UnlockZenithChameleonIII );
						SubTypes.Add( TechType.UnlockZenithPolarizerII );
						SubTypes.Add( TechType.UnlockZenithPolarizerIII );
						SubTypes.Add( TechType.UnlockZenithViralShredderII );
						SubTypes.Add( TechType.UnlockZenithViralShredderIII );
						SubTypes.Add( TechType.UnlockImpulseReactionEmitterII );
						SubTypes.Add( TechType.UnlockImpulseReactionEmitterIII );
						SubTypes.Add( TechType.UnlockAcidSprayerII );
						SubTypes.Add( TechType.UnlockAcidSprayerIII );
					}
					break;
				case TechType.CategoryStarship:
					IsCategory = true;
					// With starships off, this category ends up with an empty list.
					if( GameForm.Instance.Options.HasStarships == true )
					{
						SubTypes.Add( TechType.UnlockFlagship );
						SubTypes.Add( TechType.UnlockZinthStarship );
						SubTypes.Add( TechType.UnlockSpireStarship );
						SubTypes.Add( TechType.UnlockRaidStarship );
						SubTypes.Add( TechType.UnlockRaidStarshipII );
						SubTypes.Add( TechType.UnlockRaidStarshipIII );
						// The leech chain also needs parasites.
						if( GameForm.Instance.Options.HasParasites == true )
						{
							SubTypes.Add( TechType.UnlockLeechStarship );
							SubTypes.Add( TechType.UnlockLeechStarshipII );
							SubTypes.Add( TechType.UnlockLeechStarshipIII );
						}
						SubTypes.Add( TechType.UnlockDreadnought );
						SubTypes.Add( TechType.UnlockDreadnoughtII );
						SubTypes.Add( TechType.UnlockDreadnoughtIII );
						// The cloaker chain needs both Zenith and cloaking.
						if( ( GameForm.Instance.Options.EnabledExpansions.ContainsKey( (int)ExpansionStatusTypes.Zenith ) == true ) &&
							( GameForm.Instance.Options.HasCloaking == true ) )
						{
							SubTypes.Add( TechType.UnlockCloakerStarship );
							SubTypes.Add( TechType.UnlockCloakerStarshipII );
							SubTypes.Add( TechType.UnlockCloakerStarshipIII );
						}
						// Riot control steps are always listed whenever starships are on.
						SubTypes.Add( TechType.UnlockRiotControlStarshipI );
						SubTypes.Add( TechType.UnlockRiotControlStarshipII );
						SubTypes.Add( TechType.UnlockRiotControlStarshipIII );
					}
					break;
				}
			}
		}
	}
