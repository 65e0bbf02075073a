/*
 * AI wave kinds, numbered 0 to 3 from Normal to Stealth.
 */
namespace AIWar
{
    public enum AIWaveType
    {
        Normal,
        Parasite,
        Bomber,
        Stealth
    }
}
