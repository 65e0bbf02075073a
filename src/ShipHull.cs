/*
 * An enum of ship hull kinds whose only member is None (0).
 */
namespace AIWar
{
    public enum ShipHull
    {
        None,
    }
}
