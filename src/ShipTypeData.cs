/*
 * Builds a lookup from every ship type to a descriptor holding its expansion number and display
 * name. Initialize runs once and fills Dictionary; later lookups, such as the one in
 * ShipCountData, depend on that. Each constructor reads the expansion status at construction time.
 * A ship of an expansion that is missing, or not Available or TrialOnly, gets its enum name with
 * an asterisk instead of a localized name.
 */
using System;
using System.Collections.Generic;

namespace AIWar
{
    public class ShipTypeData
    {
        /// <summary>
        /// Filled only by Initialize; indexing a type that is not present throws
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<ShipType, ShipTypeData> Dictionary = new Dictionary<ShipType, ShipTypeData>();
        /// <summary>
        /// Guards Initialize so that repeat calls do not rebuild the entries.
        /// </summary>
        private static bool HasInitialized = false;

        public ShipType ShipType;
        public int AssociatedExpansion;
        public string Name = "";

        public ShipTypeData(ShipType Type)
        {
            ShipType = Type;

            // The listed ship types belong to expansion 1; every other type keeps 0, meaning no
            // expansion.
            switch (ShipType)
            {
                case ShipType.ZenithBombardment:
                case ShipType.ZenithAutoBomb:
                case ShipType.GrenadeLauncher:
                case ShipType.Golem:
                case ShipType.BrokenGolem:
                case ShipType.AlarmPost:
                case ShipType.AlarmPostSpecial:
                case ShipType.RaidEngine:
                case ShipType.Cloaker_Starship:
                case ShipType.ZenithElectricBomber:
                case ShipType.SentinelFrigate:
                case ShipType.ZenithMirror:
                case ShipType.ZenithParalyzer:
                case ShipType.ShieldBooster:
                case ShipType.ZenithBeamFrigate:
                case ShipType.ZenithChameleon:
                case ShipType.ZenithPolarizer:
                case ShipType.ZenithViralShredder:
                case ShipType.ImpulseReactionEmitter:
                case ShipType.AcidSprayer:
                case ShipType.ZenithSpaceTime:
                case ShipType.RadarJammer:
                case ShipType.PlanetShieldBooster:
                case ShipType.PlanetShieldInhibitor:
                case ShipType.BlackHoleMachine:
                case ShipType.GravityDrill:
                case ShipType.InterplanetaryMunitions:
                case ShipType.ZenithReserve:
                case ShipType.DistributionNode:
                case ShipType.AISuperTerminal:
                case ShipType.AICoProcessor:

                    AssociatedExpansion = 1;
                    break;
            }
            
            // Defaults to Available, so ships with no expansion always get a localized name.
            ExpansionsStatus ThisExpansionStatus = ExpansionsStatus.Available;

            if (AssociatedExpansion > 0)
            {
                if (GameForm.ExpansionStatuses.ContainsKey(AssociatedExpansion))
                {
                    ThisExpansionStatus = GameForm.ExpansionStatuses[AssociatedExpansion];
                }
                else
                {
                    ThisExpansionStatus = ExpansionsStatus.Missing;
                }
            }

            if (ThisExpansionStatus == ExpansionsStatus.Available
                || ThisExpansionStatus == ExpansionsStatus.TrialOnly)
            {
                Name = Language.CurrentShipTypes.GetValue(ShipType.ToString());
            }
            else
            {
                Name = ShipType.ToString() + "*";
            }
        }

        public static void Initialize()
        {
            if (HasInitialized == true)
                return;

            HasInitialized = true;

            ShipTypeData SD;

            // Covers every value from Scout through LengthIncludingExpansion, inclusive. Assigning
            // by key, rather than with Add, would overwrite instead of throwing if an entry
            // already existed.
            for (ShipType ST = ShipType.Scout; ST <= ShipType.LengthIncludingExpansion; ++ST)
            {
                SD = new ShipTypeData(ST);
                Dictionary[ST] = SD;
            }
        }

    }
}
