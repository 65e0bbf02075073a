/*
 * Three ship difficulty levels: Simple, Normal, Complex, numbered 0 to 2.
 */
namespace AIWar
{
    public enum ShipDifficulty
    {
        Simple,
        Normal,
        Complex,
    }
}
