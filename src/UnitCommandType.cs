/*
 * Five kinds of unit command, valued zero to four in declared order.
 */
namespace AIWar
{
    public enum UnitCommandType
    {
        Move,
        Attack,
        Assist,
        GetInTransport,
        Wormhole,
    }
}
