/*
 * Starts a count of one for a ship type and takes its display name from ShipTypeData.Dictionary,
 * so ShipTypeData.Initialize must run first.
 */
using System.Collections.Generic;

namespace AIWar
{
    public class ShipCountData
    {
        public ShipType ShipType;
        public string ShipTypeString;
        public int ShipCount;

        public ShipCountData(ShipType ShipType)
        {
            this.ShipType = ShipType;
            ShipTypeString = ShipTypeData.Dictionary[this.ShipType].Name;
            ShipCount = 1;
        }
    }
}
