/*
 * An enum of ship techs whose only member is None (0).
 */
namespace AIWar
{
    public enum ShipTech
    {
        None,
    }
}
