namespace AIWar
{
    /// <summary>
    /// Which non-AI non-neutral faction to expect.
    /// </summary>
    public enum AIMinorFaction
    {
        HumanMarauders,
        HumanResistanceFighters,
        HumanColonyRebellions,
        ZenithTraders,
        ZenithMiners,
        ZenithDysonSphere,
        ZenithDevourer,
        /// <summary>
        /// Length counts the factions and is only correct while it stays last.
        /// </summary>
        Length,
    }
}
