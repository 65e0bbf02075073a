/*
 * Starfield styles; Count has the value 2, the number of members before it.
 */
namespace AIWar
{
    public enum StarfieldType
    {
        GrayPatterns,
        Colored,
        Count,
    }
}
