/*
 * An enum of ship abilities whose only member is None (0).
 */
namespace AIWar
{
    public enum ShipAbility
    {
        None,
    }
}
