/*
 * Builds every foreground unit type from the enum, without a window, players or language files,
 * and checks their data. One test checks which types exist and a few fixed links between them. The
 * other checks that each mark II type beats its base type. Building the types needs global state,
 * which AllUnitTypes swaps in and restores in a finally block, so a failed construction does not
 * leak into other tests.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using AIWar;
using Xunit;

namespace AIWar.Tests
{
	public class UnitTypeTests
	{
		// The unit type of every ForegroundObjectType, made as DatabaseContent.Update makes them, with no player, window or
		// language files; the globals this needs are put back afterwards.
		private static Dictionary<ForegroundObjectType, ForegroundUnitType> AllUnitTypes()
		{
			// The UI flag, the form instance and both languages are saved here so that the finally
			// block can put them back.
			bool uiLess = GameForm.IsUILess;
			GameForm instance = GameForm.Instance;
			Language current = Language.Current, ships = Language.CurrentShips;
			GameForm.IsUILess = true;
			GameForm.Instance = (GameForm)FormatterServices.GetUninitializedObject(typeof(GameForm));
			GameForm.Instance.OverallShipCap = 100;
			Language.Current = new Language("en", "strings", false);
			Language.CurrentShips = new Language("en", "ships", false);
			try
			{
				Dictionary<ForegroundObjectType, ForegroundUnitType> types = new Dictionary<ForegroundObjectType, ForegroundUnitType>();
				// Walks every enum value strictly between the None and Length sentinels.
				for (ForegroundObjectType type = ForegroundObjectType.None + 1; type < ForegroundObjectType.Length; type++)
				{
					ForegroundUnitType unitType = new ForegroundUnitType(type, -1, false);
					// Types that are not units come out uninitialized and are left out of the
					// dictionary, so a lookup of such a type throws KeyNotFoundException.
					if (unitType.IsInitialized)
						types[type] = unitType;
				}
				return types;
			}
			finally
			{
				GameForm.IsUILess = uiLess;
				GameForm.Instance = instance;
				Language.Current = current;
				Language.CurrentShips = ships;
			}
		}

		[Fact]
		public void EveryUnitTypeConstructsAndOnlyShotsEffectsAndResourcesAreNoUnits()
		{
			Dictionary<ForegroundObjectType, ForegroundUnitType> types = AllUnitTypes();

			Assert.True(types[ForegroundObjectType.Fighter].IsOfficialMobileMilitary);
			Assert.Equal(ShipType.Command_Station, types[ForegroundObjectType.OrbitalCommandStationHome].ShipType);
			Assert.Equal(ForegroundObjectType.TurretRemains, types[ForegroundObjectType.Turret].DropsOnDeath);
			Assert.Equal(ForegroundObjectType.Turret, types[ForegroundObjectType.TurretRemains].RebuildsInto);
			Assert.False(types.ContainsKey(ForegroundObjectType.ShotBasic) || types.ContainsKey(ForegroundObjectType.Wormhole));
			// 617 enum values between the sentinels, less 105 non-units, leaves 512 unit types.
			Assert.Equal(617 - 105, types.Count); // all but the shots, explosions, smoke, debris, junk, rocks, resources, wormholes and the planet crusher
		}

		[Fact]
		public void AHigherMarkIsStrongerAndDearer()
		{
			Dictionary<ForegroundObjectType, ForegroundUnitType> types = AllUnitTypes();
			int families = 0;
			foreach (ForegroundUnitType low in types.Values)
			{
				ForegroundObjectType next;
				// Only base-to-mark-II pairs are compared. For example, Fighter finds FighterII,
				// but FighterII looks up "FighterIIII", which fails to parse and is skipped.
				if (low.ShipLevel == 0 || !Enum.TryParse(low.Type + "II", out next))
					continue;
				// The indexer throws if a parsed mark II type is not a unit type, which fails the
				// test.
				ForegroundUnitType high = types[next];
				Assert.True(high.ShipLevel > low.ShipLevel && high.MaxHealth > low.MaxHealth && high.AttackPower >= low.AttackPower, next.ToString());
				// A free base type may have a mark II at any cost.
				Assert.True(high.MetalCost > low.MetalCost || low.MetalCost == 0, next.ToString());
				families++;
			}
			// Guards against the name pattern silently matching almost nothing.
			Assert.True(families > 50);
			Assert.True(types[ForegroundObjectType.FighterIV].EffectiveShipCap < types[ForegroundObjectType.Fighter].EffectiveShipCap);
		}
	}
}
