/*
 * Lists AI modifiers; the trailing Length equals the count of members before it.
 */
namespace AIWar
{
    public enum AIModifier
    {
        None,
        Schizophrenic,
        DoubleWaves,
        HalfWaves,
        NuclearCommandStations,
        NoWaves,
        RevealRandomAITypes,
        NoWaveWarnings,
        CrossPlanetWaves,
        Length,
    }
}
