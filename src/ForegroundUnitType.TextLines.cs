/*
 * Builds the hover tooltip text for a unit type and works out which target types its shots cannot
 * hit. GetTextLines assembles a cached list of labeled TextLine entries for the name, weapon and
 * health stats, strengths, weaknesses, abilities, resource output and description, and reuses that
 * list until ResetTextLines clears it. AddAbility appends to the shared abilities string and keeps
 * a running character count that it uses to insert manual line breaks. CalculateUnhittableTypes
 * fills UnhittableTypes by target type, weighing each target's immunities against this type's shot
 * flags.
 */
using System;
using System.Collections.Generic;

namespace AIWar
{
	public partial class ForegroundUnitType
	{
		private void AddAbility(string AbilityString)
		{

			// Wraps once the current line would pass 110 characters. For example, a count of 100
			// plus a 15-character ability gives 115, so a newline is added, the count restarts at
			// 0, and the ability opens the new line without the four-space prefix.
			if (abilityCharacterCount + AbilityString.Length > 110)
			{
				abilities += Environment.NewLine;
				abilityCharacterCount = 0;
			}
			else if (abilities != "")
				AbilityString = "    " + AbilityString;	//fake tabs, so we can use visual tooltip sections and yet still use autowrap + tabs in ability mouse hover
			abilities += AbilityString;
			// The count includes any four-space prefix that was added.
			abilityCharacterCount += AbilityString.Length;
		}

		public string GetResourceGenerationString()
		{
			// Returns an empty string when nothing is produced, and GetTextLines then leaves out
			// the "Rs" line. Energy is checked through the raw EnergyProduction, while the other
			// three use the Effective values.
			if (EnergyProduction == 0 && EffectiveMetalProduction == 0 && EffectiveKnowledgeProduction == 0 && EffectiveCrystalProduction == 0)
				return "";
			string ResourceString = Language.Current.GetValue("Produces");
			// Amounts are appended in the order metal, crystal, energy, knowledge, each after four
			// spaces. A zero amount is skipped, but a negative one is shown.
			if (EffectiveMetalProduction != 0)
			{
				ResourceString += "    " + EffectiveMetalProduction.ToString("#,##0") + Language.Current.GetValue("PMetal");
			}
			if (EffectiveCrystalProduction != 0)
			{
				ResourceString += "    " + EffectiveCrystalProduction.ToString("#,##0") + Language.Current.GetValue("PCrystal");
			}
			if (this.EnergyProduction != 0)
			{
				ResourceString += "    " + EnergyProduction.ToString("#,##0") + Language.Current.GetValue("PEnergy");
			}
			if (this.EffectiveKnowledgeProduction != 0)
			{
				ResourceString += "    " + EffectiveKnowledgeProduction.ToString("#,##0") + Language.Current.GetValue("PKnowledge");
			}
			return ResourceString;
		}

		public List<TextLine> GetTextLines(Direct3DRenderer R)
		{
			// The list is built on the first call only. Later calls return the same list until
			// ResetTextLines sets it back to null.
			if (textLines == null)
			{
				textLines = new List<TextLine>();

				// A negative player number takes fixed white-on-slate-gray colors. Otherwise the
				// owner's color is brightened by 130 for the text and darkened by 150 for the
				// background.
				if (PlayerNumber < 0)
					textLines.Add(new TextLine("Nm", TypeName, FontType.MediumTooltip, Configuration.ColorWhite, Configuration.ColorSlateGray, R));
				else
				{
					int BaseColor = GameForm.Instance.players[PlayerNumber].Color;
					textLines.Add(new TextLine("Nm", TypeName, FontType.MediumTooltip,
						Configuration.ConditionallyAdjustBrightness(BaseColor, 130),
						Configuration.ConditionallyAdjustBrightness(BaseColor, -150), R));
				}
				// When set, the tooltip holds only the name and description lines.
				if (!ShowMinimumHoverInfo)
				{
					if (AttackPower > 0)	//read: this is a ship with weapons
					{
						// A negative range is shown with 1000 added, so -200 displays as 800.
						// Recharge is stored in cycles and is divided by CyclesPerSecond to show
						// seconds with one decimal place.
						textLines.Add(new TextLine("At", Language.Current.GetValue("UnitStatsM1") + DatabaseContent.FgPrototypes[ShotType].ShotType
							+ Language.Current.GetValue("UnitStatsM2") + AttackPower.ToString("#,##0") + Language.Current.GetValue("UnitStatsM3")
							+ (AttackRange >= 0 ? AttackRange : AttackRange + 1000).ToString("#,##0") + Language.Current.GetValue("UnitStatsM4")
							+ ((double)AttackRecharge / (double)Configuration.CyclesPerSecond).ToString("#,##0.0") + Language.Current.GetValue("UnitStatsM5"),
							FontType.MediumTooltip, Configuration.ColorWhite, Configuration.ColorBlack, R));
					}
					// An engine health of 20,000,000 or more shows the infinity label, and so does
					// the ship cap when UsesShipCap is false.
					textLines.Add(new TextLine("Hl", Language.Current.GetValue("UnitStatsA1") + MoveSpeed + Language.Current.GetValue("UnitStatsA2") + MaxHealth.ToString("#,##0") +
						Language.Current.GetValue("UnitStatsA3") + ShieldRating.ToString("#,##0") + Language.Current.GetValue("UnitStatsA4") +
						(EngineHealth >= 20000000 ? Language.Current.GetValue("UnitStatsAInf") : EngineHealth.ToString("#,##0")) + Language.Current.GetValue("UnitStatsA5") +
						(UsesShipCap ? EffectiveShipCap.ToString("#,##0") : Language.Current.GetValue("UnitStatsAInf")) + Language.Current.GetValue("UnitStatsA6")
						+ this.EnergyUse.ToString("#,##0"), FontType.MediumTooltip, Configuration.ColorWhite, Configuration.ColorBlack, R));
					// Strengths and weaknesses come from the prototype registered for Type, not
					// from this instance's own data.
					string strengths = DatabaseContent.FgPrototypes[Type].UnitData.GetAttackStrengthsString(R);
					if (strengths != "")
						textLines.Add(new TextLine("St", strengths,
							FontType.MediumTooltip, Configuration.ColorStrengthsF, Configuration.ColorStrengthsB, R));
					string weaknesses = DatabaseContent.FgPrototypes[Type].UnitData.GetAttackWeaknessesString(R);
					if (weaknesses != "")
						textLines.Add(new TextLine("Wr", weaknesses,
							FontType.MediumTooltip, Configuration.ColorWeaknessesF, Configuration.ColorWeaknessesB, R));
					string abilities = GetAbilitiesString();
					if (abilities != "")
						textLines.Add(new TextLine("Ab", abilities,
							FontType.MediumTooltip, Configuration.ColorAbilitiesF, Configuration.ColorAbilitiesB, R));
					string resources = GetResourceGenerationString();
					if (resources != "")
						textLines.Add(new TextLine("Rs", resources,
							FontType.MediumTooltip, Configuration.ColorResourcesF, Configuration.ColorResourcesB, R));
				}
				textLines.Add(new TextLine("Dsc", StoreDescription,
					FontType.MediumTooltip, Configuration.ColorDescriptionF, Configuration.ColorDescriptionB, R));
			}
			return textLines;
		}
		/// <summary>
		/// Must be called after stats change so that the next GetTextLines rebuilds the text. The
		/// strengths and weaknesses strings are set back to "N" at the same time.
		/// </summary>
		public void ResetTextLines()
		{
			textLines = null;
			attackStrengthsString = "N";
			attackWeaknessesString = "N";
		}

		public void CalculateUnhittableTypes(Dictionary<ForegroundObjectType, ForegroundUnitType> UnitTypes)
		{
			//this renders a unit unable to move into tiles with a given unit (i.e. "I cannot target that; so won't go into its tile")
			int z = 0;
			// Each target entry is cleared to hittable first, and any rule below can mark it
			// unhittable. No later rule sets it back to false, so the rules combine as a logical
			// OR.
			foreach (ForegroundUnitType fgtTarget in UnitTypes.Values)
			{	//special checks
				z = (int)fgtTarget.Type;
				UnhittableTypes[z] = false;
				if (fgtTarget.IsInvincible)
					UnhittableTypes[z] = true;
				if (fgtTarget.ImmuneToElectricShots && ShotIsElectric)
					UnhittableTypes[z] = true;
				if (fgtTarget.Bulletproof && ShotIsShell)
					UnhittableTypes[z] = true;
				if (fgtTarget.IsImmuneToMissiles && ShotIsMissile)
					UnhittableTypes[z] = true;
				if (fgtTarget.IsImmuneToDarkMatter && ShotIsDarkMatter)
					UnhittableTypes[z] = true;
				if (fgtTarget.IsImmuneToSnipers && ShotIsSniperBlockable)
					UnhittableTypes[z] = true;
				if (fgtTarget.IsImmuneToBlades && ShotIsBlades)
					UnhittableTypes[z] = true;
				if (fgtTarget.IsImmuneToAreaOfEffectDamage && ShotIsAreaOfEffect)
					UnhittableTypes[z] = true;
				// Shields above 100,000 block the shot unless this type penetrates high shields or
				// fires sniper shots.
				if (fgtTarget.ShieldRating > 100000 && !PenetrateHighShields && !ShotIsSniper)
					UnhittableTypes[z] = true;
				if (InstaKillsLowerShips && fgtTarget.ImmuneToBeingInstaKilled)
					UnhittableTypes[z] = true;
				if (InstaKillsCloakedShips)
				{
					// A cloak-killer can hit only cloaked targets that are not immune to
					// insta-kill.
					if (!fgtTarget.HasCloaking || fgtTarget.ImmuneToBeingInstaKilled)
						UnhittableTypes[z] = true;
				}
				// A warhead-killer can hit launched missiles only.
				if (InstaKillsWarheads && fgtTarget.ShipType != ShipType.Launched_Missile)
					UnhittableTypes[z] = true;
				if (IsUnableToHitNonReclaimableShips && fgtTarget.IsImmuneToReclamation)
					UnhittableTypes[z] = true;
				if (IsZombieReclamator)
				{
					// Zombie reclamators ignore any target that is immobile or unarmed.
					if (fgtTarget.MoveSpeed <= 0 || fgtTarget.AttackPower <= 0)
						UnhittableTypes[z] = true;
				}
				if (IsUnableToHitNonMobileMilitary && !fgtTarget.IsUnofficialMobileMilitary)
					UnhittableTypes[z] = true;
				if (IsUnableToHitCoreShips && fgtTarget.ShipLevel >= 5)
					UnhittableTypes[z] = true;
				// The orbital mass driver can hit only starships and golems that are not immune to
				// it.
				if (Type == ForegroundObjectType.OrbitalMassDriver)
				{
					if (fgtTarget.ImmuneToMassDriver)
						UnhittableTypes[z] = true;
					else if (!fgtTarget.IsStarship && fgtTarget.ShipType != ShipType.Golem)
						UnhittableTypes[z] = true;
				}
				//actual checks
				if (fgtTarget.GetAttackPowerAgainstThisInner(this) <= 0)
					UnhittableTypes[z] = true;
			}
		}


	}
}
