/*
 * FastDump specialised to ForegroundObject, adding no members of its own.
 */
namespace AIWar
{
    public class FastForegroundObjectDump : FastDump<ForegroundObject>
    {
    }
}
