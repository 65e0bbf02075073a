/*
 * Works out how one unit type fares when attacking another: whether it is immune, its chance to
 * hit, whether it reaches a force field, and how much damage each shot does. GetHitPercent and
 * GetForceFieldHitPercent turn two unit centers into a percentage. GetAttackPowerAgainstThis
 * builds on GetAttackPowerAgainstThisInner, which keeps a per-defender cache indexed by attacker
 * type, and then applies modifiers that depend on the individual unit. SetAttackBonus fills the
 * AttackBonuses table that GetAttackBonusAgainstThis reads. Two tooltip strings are built once,
 * when their field holds "N", and then reused.
 */
using System;
using Point = System.Drawing.Point;
namespace AIWar
{
	public partial class ForegroundUnitType
	{
		#region Implementation
		/// <summary>
		/// Static form of the same five shot-versus-immunity pairs that GetHitPercent checks when
		/// IncludeImmunities is set; the two lists have to change together.
		/// </summary>
		public static bool GetIsImmune( ForegroundUnitType AttackingUnitType, ForegroundUnitType DefendingUnitType )
		{
			if( DefendingUnitType.Bulletproof && AttackingUnitType.ShotIsShell ) return true;
			if( DefendingUnitType.IsImmuneToMissiles && AttackingUnitType.ShotIsMissile ) return true;
			if( DefendingUnitType.IsImmuneToSnipers && AttackingUnitType.ShotIsSniperBlockable ) return true;
			if( DefendingUnitType.IsImmuneToBlades && AttackingUnitType.ShotIsBlades ) return true;
			if( DefendingUnitType.ImmuneToElectricShots && AttackingUnitType.ShotIsElectric ) return true;
			return false;
		}
		/// <summary>
		/// Called on the defending type. It returns -1 when the attacker has no attack power or the
		/// defender is immune, and otherwise 0 to 100. Some early returns give 0, but the
		/// shield-based path never returns below 1. Example: ShieldRating 200 with
		/// EffectiveShieldBoost 1 gives 400; at distance 900 and AttackRange 1000 that is
		/// 900+400-1000 = 300 over range, so 100 - 30 = 70; a MinHitPercent of 80 then raises it to
		/// 80.
		/// </summary>
		public int GetHitPercent( ForegroundUnitType AttackingUnitType, Point AttackingCenter, Point DefendingCenter, bool IncludeImmunities,
			int EffectiveShieldBoost, bool IsRadarJammed, bool IsHeldByDefendersTractor, bool TargetIsHeldByTractor )
		{
			if( AttackingUnitType.AttackPower == 0 ) return -1;
			if( IncludeImmunities )
			{
				if( Bulletproof && AttackingUnitType.ShotIsShell ) return -1;
				if( IsImmuneToMissiles && AttackingUnitType.ShotIsMissile ) return -1;
				if( IsImmuneToSnipers && AttackingUnitType.ShotIsSniperBlockable ) return -1;
				if( IsImmuneToBlades && AttackingUnitType.ShotIsBlades ) return -1;
				if( ImmuneToElectricShots && AttackingUnitType.ShotIsElectric ) return -1;
			}
			// Snipers always hit unless radar is jammed, so they skip every range and shield step
			// below.
			if( AttackingUnitType.ShotIsSniper && !IsRadarJammed )
			{
				return 100;
			}
			int DistanceBetween = Mat.VeryBasicWrongRange( AttackingCenter, DefendingCenter );
			// Under jamming, targets beyond 1000 cannot be hit at all, except for the 25 floor
			// when held by the defender's tractor.
			if( IsRadarJammed && DistanceBetween > 1000 ) return IsHeldByDefendersTractor ? 25 : 0;
			// An attack range at or below -1000 ignores normal range. It gives 100 when the two
			// units' lone radii overlap and 50 otherwise.
			if( AttackingUnitType.AttackRange <= -1000 )
			{
				return DistanceBetween > LoneUnitRadius + AttackingUnitType.LoneUnitRadius ? 50 : 100;
			}
			// Inside the minimum range the hit chance drops to 1, or to 50 while held by the
			// defender's tractor.
			if( AttackingUnitType.AttackMinRange > 0 )
			{
				if( DistanceBetween < AttackingUnitType.AttackMinRange )
					return IsHeldByDefendersTractor ? 50 : 1;
			}
			if( DistanceBetween > AttackingUnitType.AttackRange )
				return IsHeldByDefendersTractor ? 25 : 0;	// Out of range, no matter what the shield boost
			// For ranges of 500 or less the cheaper first distance is kept and also feeds the
			// shield calculation below.
			if( AttackingUnitType.AttackRange > 500 )
			{
				// For long ranges a more precise distance check is necessary
				DistanceBetween = Mat.ApproxDistanceBetweenPointsFast( AttackingCenter, DefendingCenter );
				if( DistanceBetween > AttackingUnitType.AttackRange )
					return IsHeldByDefendersTractor ? 25 : 0;
			}
			// If the attacker always hits, skip hit percentage checks
			if( AttackingUnitType.MinHitPercent >= 100 ) return 100;
			// Each point of positive boost adds another full copy of the base shield rating: boost
			// 2 triples it.
			int CurrentShieldRating = ShieldRating;
			if( EffectiveShieldBoost > 0 )
				CurrentShieldRating *= (EffectiveShieldBoost + 1);
			else if( EffectiveShieldBoost < 0 )
				CurrentShieldRating = 0;		// Negative shield boost sets the shield to 0
			// Shields act as extra distance unless the attacker fires through them.
			int DistanceOverMaxRange = DistanceBetween + ( AttackingUnitType.FiresThroughShields ? 0 : CurrentShieldRating ) - AttackingUnitType.AttackRange;
			if( DistanceOverMaxRange <= 0 ) return 100;	// Distance is less than or equal to attack range
			int HitPercentage = 100 - DistanceOverMaxRange / 10;    // -1% to hit per 10 units over max range
			// Fallback once range penalties reach zero. Within 500 of touching radii the chance is
			// 5. Farther out, but within radii plus attack range, it is 5 only for
			// PenetrateHighShields attackers and 0 otherwise. Beyond that it is 1. A force field
			// generator is measured by CounterShooterRadius instead of LoneUnitRadius.
			if( HitPercentage <= 0 )
			{
				int EffectivenessCheckRange = ( CreatesForceField ? CounterShooterRadius : LoneUnitRadius ) + AttackingUnitType.LoneUnitRadius;
				if( DistanceBetween < EffectivenessCheckRange + 500 )
					HitPercentage = 5;
				else if( DistanceBetween < EffectivenessCheckRange + AttackingUnitType.AttackRange )
				{
					HitPercentage = AttackingUnitType.PenetrateHighShields ? 5 : 0;
				}
				else
					HitPercentage = 1;
			}
			// MinHitPercent is only a floor for results of 5 or more, so the 0 and 1 fallback
			// results stay below it.
			if( AttackingUnitType.MinHitPercent > 0 && ( HitPercentage >= 5 ) && ( HitPercentage < AttackingUnitType.MinHitPercent ) )
				HitPercentage = AttackingUnitType.MinHitPercent;
			// The floors are applied in this order: 25 when held by the defender's tractor, 5 when
			// the target is held by a tractor, then 1 overall.
			if( IsHeldByDefendersTractor && HitPercentage < 25 ) HitPercentage = 25;
			if( TargetIsHeldByTractor && HitPercentage < 5 ) HitPercentage = 5;
			if( HitPercentage < 1 ) HitPercentage = 1;
			return HitPercentage;
		}
		/// <summary>
		/// All or nothing, either 0 or 100. A force field generator is reached out to its current
		/// field radius, and any other type out to its lone radius, plus the attacker's radius and
		/// range. The cheap distance screens first, and the approximate distance confirms.
		/// </summary>
		public int GetForceFieldHitPercent( ForegroundUnitType AttackingUnitType, Point AttackingCenter, Point DefendingCenter, int CurrentForceFieldRadius )
		{
			if( AttackingUnitType.AttackPower == 0 ) return 0;
			int DistanceBetween = Mat.VeryBasicWrongRange( AttackingCenter, DefendingCenter );
			if( AttackingUnitType.AttackMinRange > 0 && DistanceBetween < AttackingUnitType.AttackMinRange ) return 0;
			if( CreatesForceField )
			{
				int MaximumPossibleAttackingDistance = CurrentForceFieldRadius + AttackingUnitType.LoneUnitRadius + AttackingUnitType.AttackRange;
				if( DistanceBetween <= MaximumPossibleAttackingDistance )
				{
					DistanceBetween = Mat.ApproxDistanceBetweenPointsFast( AttackingCenter, DefendingCenter );
					if( DistanceBetween <= MaximumPossibleAttackingDistance ) return 100;
				}
			}
			else
			{
				int MaximumPossibleAttackingDistance = LoneUnitRadius + AttackingUnitType.LoneUnitRadius + AttackingUnitType.AttackRange;
				if( DistanceBetween <= MaximumPossibleAttackingDistance )
				{
					DistanceBetween = Mat.ApproxDistanceBetweenPointsFast( AttackingCenter, DefendingCenter );
					if( DistanceBetween <= MaximumPossibleAttackingDistance ) return 100;
				}
			}
			return 0;
		}
		/// <summary>
		/// Any positive global bonus overrides the per-type table. Otherwise the attacker's bonus
		/// for this defender's ShipType is used.
		/// </summary>
		public FInt GetAttackBonusAgainstThis( ForegroundUnitType AttackingUnitType )
		{
			if( GlobalAttackBonusAgainstThis > 0 ) return GlobalAttackBonusAgainstThis;
			return AttackingUnitType.AttackBonuses[ (int)ShipType ];
		}
		/// <summary>
		/// LastAttackModifier is applied after the cached inner value, so it never enters the
		/// cache. A raw value of 0 means no modifier.
		/// </summary>
		public int GetAttackPowerAgainstThis( ForegroundObject AttackingUnit )
		{
			int AttackPower = GetAttackPowerAgainstThisInner( AttackingUnit.UnitData );
			if( AttackingUnit.LastAttackModifier.RawValue != 0 )
				AttackPower = ( AttackPower * AttackingUnit.LastAttackModifier ).IntValue;
			return AttackPower;
		}
		/// <summary>
		/// Applies cluster scaling on top of the cached value, only while the unit is on a planet.
		/// A penalty takes precedence over a bonus when a type has both.
		/// </summary>
		public int GetAttackPowerAgainstThis( AIUnit AttackingUnit )
		{
			int AttackPower = GetAttackPowerAgainstThisInner( AttackingUnit.UnitType );
			if( AttackingUnit.CurrentPlanet != null )
			{
				if( AttackingUnit.UnitType.ClusterAttackPenalty > 0 )
				{
					AIUnitRollup TypedForceFields = AttackingUnit.CurrentPlanet.Units[ AttackingUnit.PlayerNumber ];
					// ClusterCount is the number of other units of the same type that this player
					// has on the planet, since the unit itself is subtracted. It is 0 when the
					// type is absent.
					int ClusterCount = 0;
					if( TypedForceFields.ShipTypeCounts.ContainsKey( AttackingUnit.Type ) )
						ClusterCount = TypedForceFields.ShipTypeCounts[ AttackingUnit.Type ] - 1;
					if( ClusterCount > 0 )
					{
						// Max(ClusterAttackPenalty / cluster, ClusterAttackPenaltyCap)
						FInt Penalty = AttackingUnit.UnitType.ClusterAttackPenalty / ClusterCount;
						if( Penalty < AttackingUnit.UnitType.ClusterAttackPenaltyCap ) Penalty = AttackingUnit.UnitType.ClusterAttackPenaltyCap;
						AttackPower = ( AttackPower * Penalty ).IntValue;
					}
				}
				else if( AttackingUnit.UnitType.ClusterAttackBonus > 0 )
				{
					AIUnitRollup TypedForceFields = AttackingUnit.CurrentPlanet.Units[ AttackingUnit.PlayerNumber ];
					int ClusterCount = 0;
					if( TypedForceFields.ShipTypeCounts.ContainsKey( AttackingUnit.Type ) )
						ClusterCount = TypedForceFields.ShipTypeCounts[ AttackingUnit.Type ] - 1;
					if( ClusterCount > 0 )
					{
						// Min(1 + ClusterAttackBonus*cluster, ClusterAttackBonusCap)
						FInt Bonus = ( 1 + AttackingUnit.UnitType.ClusterAttackBonus * ClusterCount );
						if( Bonus > AttackingUnit.UnitType.ClusterAttackBonusCap ) Bonus = AttackingUnit.UnitType.ClusterAttackBonusCap;
						AttackPower = ( AttackPower * Bonus ).IntValue;
					}
				}
			}
			return AttackPower;
		}
		/// <summary>
		/// Results are cached per attacker type on this defender type. A value of -1 marks an empty
		/// slot. A stored value is returned as is on later calls, so it reflects the bonuses and
		/// flags present at the first call.
		/// </summary>
		public int GetAttackPowerAgainstThisInner( ForegroundUnitType AttackingUnitType )
		{
			if( AttackingUnitType.AttackPower == 0 ) return 0;
			// Unhittable types
			if( AttackingUnitType.UnhittableTypes[(int)Type] ) return 0;
			if( AttackPowers == null )
			{
				AttackPowers = new int[ 618 ];
				for( int i = 0; i < AttackPowers.Length; i++ )
					AttackPowers[ i ] = -1;
			}
			int Result = AttackPowers[ (int)AttackingUnitType.Type ];
			if( Result >= 0 ) return Result;
			Result = 0;
			// Any of the three insta-kill conditions sets a fixed 1000000 and skips the bonus
			// multiplier.
			if( AttackingUnitType.InstaKillsCloakedShips && HasCloaking )
				Result = 1000000;
			if( AttackingUnitType.InstaKillsLowerShips && ShipLevel <= AttackingUnitType.ShipLevel && !ImmuneToBeingInstaKilled )
				Result = 1000000;
			if( AttackingUnitType.InstaKillsWarheads && ShipType == ShipType.Launched_Missile )
				Result = 1000000;
			if( Result == 0 )
			{
				FInt AttackMultiplier = GetAttackBonusAgainstThis( AttackingUnitType );
				Result = ( (FInt)AttackingUnitType.AttackPower * AttackMultiplier ).IntValue;
				// When a fractional multiplier truncates to 0, AlwaysDoesAtLeastOneDamage keeps
				// the result at 1.
				if( Result == 0 && AttackingUnitType.AlwaysDoesAtLeastOneDamage )
					Result = 1;
			}
			// Impulse-reactive shots multiply the result by whole hundreds of the defender's
			// energy use, up to the maximum, and this includes insta-kill values. Example:
			// EnergyUse 450 gives 4. EnergyUse below 100 gives 0 and leaves the result unchanged.
			if( AttackingUnitType.ShotIsImpulseReactive && EnergyUse > 0 )
			{
				int EnergyBoost = ( (FInt)EnergyUse / 100 ).IntValue;
				if( EnergyBoost > ImpulseReactiveShotMaximumMultiplier ) EnergyBoost = ImpulseReactiveShotMaximumMultiplier;
				if( EnergyBoost > 0 ) Result *= EnergyBoost;
			}
			// Negative results are clamped before storing, so every cached value is 0 or more and
			// counts as filled.
			if( Result < 0 ) Result = 0;
			AttackPowers[ (int)AttackingUnitType.Type ] = Result;
			return Result;
		}
		/// <summary>
		/// Returns "" for omitted or unarmed types and a "NotCompiled" text before relative
		/// strengths exist. Otherwise the string is built only when the field holds "N". Afterwards
		/// the field is never "N", so even an empty result is reused.
		/// </summary>
		public string GetAttackStrengthsString( Direct3DRenderer R )
		{
			if( IsOmittedFromAttackStrengthExport || AttackPower == 0 ) return "";
			if( RelativeStrengths == null ) return Language.Current.GetValue( "NotCompiled" );
			if( attackStrengthsString == "N" )
			{
				attackStrengthsString = "";
				int Cutoff = 30;
				int Used = 0;
				int PixelWidthRemaining = 0;
				foreach( RelativeStrength Stat in RelativeStrengths.AgainstTypesList )
				{
					if( DatabaseContent.IsShipTypeDisabled( Stat.DefenderType, false ) ) continue;
					// Lists a defender only if it is not disabled and is either a non-bonus
					// Fighter, Cruiser or Bomber, or a bonus type that is currently unlocked.
					if
					(
						(
							DatabaseContent.BonusShipTypeDictionary.ContainsKey( Stat.DefenderType ) == false
							&&
							(
								Stat.DefenderType == ShipType.Fighter
								|| Stat.DefenderType == ShipType.Cruiser
								|| Stat.DefenderType == ShipType.Bomber
							)
						)
						||
						(
							DatabaseContent.BonusShipTypeDictionary.ContainsKey( Stat.DefenderType )
							&&
							DatabaseContent.CurrentUnlockedBonusShipTypes.ContainsKey( Stat.DefenderType )
						)
					)
					{
						// The first entry is preceded by the "StrongVs" label and later ones by a
						// four-space separator. Only the separator call passes true.
						if( attackStrengthsString != "" )
							Configuration.AddStringIfFits
							(
								R, ref attackStrengthsString, "    ", ref PixelWidthRemaining,
								FontType.MediumTooltip, 660, true
							);
						else
							Configuration.AddStringIfFits
							(
								R, ref attackStrengthsString, Language.Current.GetValue( "StrongVs" ), ref PixelWidthRemaining,
								FontType.MediumTooltip, 660, false
							);
						Configuration.AddStringIfFits
						(
							R, ref attackStrengthsString, ShipTypeData.Dictionary[ Stat.DefenderType ].Name + ": " + Stat.AttackerHealthPercentRemaining + "%..." +
							Stat.AttackerTimeTaken.ToString("#,##0" ) + Language.Seconds, ref PixelWidthRemaining,
							FontType.MediumTooltip, 660, false
						);
						// Only listed entries count toward the 30-entry cutoff.
						++Used;
						if( Used >= Cutoff ) break;
					}
				}
			}
			return attackStrengthsString;
		}

		/// <summary>
		/// Mirror of GetAttackStrengthsString over RelativeWeaknesses. It filters on the attacker
		/// type and prints the percentage with a leading minus.
		/// </summary>
		public string GetAttackWeaknessesString( Direct3DRenderer R )
		{
			if( IsOmittedFromAttackStrengthExport || AttackPower == 0 ) return "";
			if( RelativeWeaknesses == null ) return Language.Current.GetValue( "NotCompiled" );
			if( attackWeaknessesString == "N" )
			{
				attackWeaknessesString = "";
				int Cutoff = 30;
				int Used = 0;
				int PixelWidthRemaining = 0;
				foreach( RelativeWeakness Stat in RelativeWeaknesses.AgainstTypesList )
				{
					if( DatabaseContent.IsShipTypeDisabled( Stat.AttackerType, false ) ) continue;
					if
					(
						(
							DatabaseContent.BonusShipTypeDictionary.ContainsKey( Stat.AttackerType ) == false
							&&
							(
								Stat.AttackerType == ShipType.Fighter
								|| Stat.AttackerType == ShipType.Cruiser
								|| Stat.AttackerType == ShipType.Bomber
							)
						)
						||
						(
							DatabaseContent.BonusShipTypeDictionary.ContainsKey( Stat.AttackerType )
							&&
							DatabaseContent.CurrentUnlockedBonusShipTypes.ContainsKey( Stat.AttackerType )
						)
					)
					{
						if( attackWeaknessesString != "" )
							Configuration.AddStringIfFits
							(
								R, ref attackWeaknessesString, "    ", ref PixelWidthRemaining,
								FontType.MediumTooltip, 660, true
							);
						else
							Configuration.AddStringIfFits
							(
								R, ref attackWeaknessesString, Language.Current.GetValue( "WeakVs" ), ref PixelWidthRemaining,
								FontType.MediumTooltip, 660, false
							);
						Configuration.AddStringIfFits
						(
							R, ref attackWeaknessesString, ShipTypeData.Dictionary[ Stat.AttackerType ].Name + ": -" + Stat.AttackerHealthPercentRemaining + "%..." +
							Stat.AttackerTimeTaken.ToString("#,##0" ) + Language.Seconds, ref PixelWidthRemaining,
							FontType.MediumTooltip, 660, false
						);
						++Used;
						if( Used >= Cutoff ) break;
					}
				}
			}
			return attackWeaknessesString;
		}

		/// <summary>
		/// Both convenience overloads convert to FInt and defer to the FInt overload.
		/// </summary>
		public void SetAttackBonus( ShipType Type, int PreDecimal, int PostDecimal )
		{
			SetAttackBonus( Type, FInt.FromParts( PreDecimal, PostDecimal ) );
		}

		public void SetAttackBonus( ShipType Type, int PreDecimal )
		{
			SetAttackBonus( Type, FInt.Create( PreDecimal ) );
		}

		/// <summary>
		/// Cases that end with break also fall through to the last line, so they set their own slot
		/// as well as the listed ones. Cases that end with return set only their listed slots. Some
		/// slots are shared between cases, so the later call wins.
		/// </summary>
		public void SetAttackBonus( ShipType Type, FInt Value )
		{
			switch( Type )
			{
				case ShipType.Fighter: AttackBonuses[ 38 ] = Value; AttackBonuses[ 45 ] = Value; break;
				case ShipType.Bomber: AttackBonuses[ 89 ] = Value; break;
				case ShipType.Cruiser:
					AttackBonuses[ 90 ] = Value;
					AttackBonuses[ 80 ] = Value;
					AttackBonuses[ 95 ] = Value;
					break;
				case ShipType.Plane: AttackBonuses[ 46 ] = Value; break;
				case ShipType.Parasite: AttackBonuses[ 47 ] = Value; break;
				case ShipType.Infiltrator: AttackBonuses[ 48 ] = Value; break;
				case ShipType.Cutlass: AttackBonuses[ 98 ] = Value; break;
				case ShipType.MLRS: AttackBonuses[ 49 ] = Value; break;
				case ShipType.Command_Station: AttackBonuses[ 91 ] = Value; break;
				case ShipType.Command_Post: AttackBonuses[ 103 ] = Value; break;
				case ShipType.Turret_All: 
					AttackBonuses[ 6 ] = Value;
					AttackBonuses[ 72 ] = Value;
					AttackBonuses[ 73 ] = Value;
					AttackBonuses[ 74 ] = Value;
					AttackBonuses[ 75 ] = Value;
					AttackBonuses[ 76 ] = Value;
					AttackBonuses[ 124 ] = Value;
					AttackBonuses[ 136 ] = Value;
					return;
				case ShipType.Starship_All:
					AttackBonuses[ 10 ] = Value;
					AttackBonuses[ 65 ] = Value;
					AttackBonuses[ 66 ] = Value;
					AttackBonuses[ 67 ] = Value;
					AttackBonuses[ 68 ] = Value;
					AttackBonuses[ 69 ] = Value;
					AttackBonuses[ 106 ] = Value;
					return;
				case ShipType.Class_Swarmer:
					AttackBonuses[ 35 ] = Value;
					AttackBonuses[ 31 ] = Value;
					AttackBonuses[ 13 ] = Value;
					AttackBonuses[ 33 ] = Value;
					AttackBonuses[ 45 ] = Value;
					AttackBonuses[ 27 ] = Value;
					return;
				case ShipType.Class_Melee:
					AttackBonuses[ 100 ] = Value;
					AttackBonuses[ 30 ] = Value;
					AttackBonuses[ 47 ] = Value;
					AttackBonuses[ 81 ] = Value;
					AttackBonuses[ 98 ] = Value;
					return;
				case ShipType.Class_InfiniteEngineMelee:
					AttackBonuses[ 30 ] = Value;
					AttackBonuses[ 47 ] = Value;
					AttackBonuses[ 98 ] = Value;
					return;
				case ShipType.Class_Stealth: AttackBonuses[ 48 ] = Value; AttackBonuses[ 24 ] = Value; return;
				case ShipType.Class_UltraLight: AttackBonuses[ 22 ] = Value; AttackBonuses[ 36 ] = Value; return;
				case ShipType.Class_Light:
					AttackBonuses[ 2 ] = Value;
					AttackBonuses[ 38 ] = Value;
					AttackBonuses[ 21 ] = Value;
					AttackBonuses[ 34 ] = Value;
					return;
				case ShipType.Class_Medium:
					AttackBonuses[ 14 ] = Value;
					AttackBonuses[ 23 ] = Value;
					AttackBonuses[ 37 ] = Value;
					AttackBonuses[ 96 ] = Value;
					AttackBonuses[ 89 ] = Value;
					return;
				case ShipType.Class_Heavy: AttackBonuses[ 20 ] = Value; AttackBonuses[ 8 ] = Value; return;
				case ShipType.Class_Artillery:
					AttackBonuses[ 7 ] = Value;
					AttackBonuses[ 90 ] = Value;
					AttackBonuses[ 95 ] = Value;
					AttackBonuses[ 80 ] = Value;
					return;
				case ShipType.Class_AreaOfEffect: AttackBonuses[ 39 ] = Value; AttackBonuses[ 82 ] = Value; return;
				case ShipType.Class_OtherNonStarshipMilitary:
					AttackBonuses[ 120 ] = Value;
					AttackBonuses[ 121 ] = Value;
					AttackBonuses[ 93 ] = Value;
					AttackBonuses[ 92 ] = Value;
					AttackBonuses[ 97 ] = Value;
					return;
			}
			AttackBonuses[ (int)Type ] = Value;
		}

		/// <summary>
		/// Stores the requested seconds and derives health restored per cycle, with a minimum of 1.
		/// Example: MaxHealth 6000 over 60 seconds at 4 cycles per second gives 25.
		/// </summary>
		public void SetRegenRate( int SecondsToTake )
		{
			InternalRegenSecondsToTake = SecondsToTake;
			RegenRate = ( (FInt)MaxHealth / SecondsToTake / Configuration.CyclesPerSecond ).IntValue;
			if( RegenRate < 1 ) RegenRate = 1;
		}
		#endregion
	}
}
