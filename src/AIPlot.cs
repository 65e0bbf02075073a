/*
 * Lists AI plots; the trailing Length equals the count before it.
 */
namespace AIWar
{
    public enum AIPlot
    {
        Avenger,
        Defender,
        WrathOfNature,
        Length,
    }
}
