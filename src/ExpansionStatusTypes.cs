/*
 * Enumeration with one named member, Zenith, explicitly numbered one.
 */
namespace AIWar
{
    public enum ExpansionStatusTypes
    {
        Zenith = 1,
    }
}
