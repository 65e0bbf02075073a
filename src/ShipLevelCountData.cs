/*
 * Starts a count of one for a ship level and picks a localized label for it.
 */
namespace AIWar
{
    public class ShipLevelCountData
    {
        public int ShipLevel;
        public string ShipLevelString;
        public int ShipCount;

        public ShipLevelCountData(int ShipLevel)
        {
            this.ShipLevel = ShipLevel;
            ShipCount = 1;

            // Levels 0 through 5 map to the six label keys. Any other level leaves ShipLevelString
            // null, because the default branch assigns nothing.
            switch (this.ShipLevel)
            {
                default:
                    break;
                case 0:
                    ShipLevelString = Language.Current.GetValue("EnemyOther");
                    break;
                case 1:
                    ShipLevelString = Language.Current.GetValue("EnemyMarkI");
                    break;
                case 2:
                    ShipLevelString = Language.Current.GetValue("EnemyMarkII");
                    break;
                case 3:
                    ShipLevelString = Language.Current.GetValue("EnemyMarkIII");
                    break;
                case 4:
                    ShipLevelString = Language.Current.GetValue("EnemyMarkIV");
                    break;
                case 5:
                    ShipLevelString = Language.Current.GetValue("EnemyMarkV");
                    break;
            }
        }
    }
}
