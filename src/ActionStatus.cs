namespace AIWar
{
    /// <summary>
    /// Normal is 0, so an unset action status reads as Normal.
    /// </summary>
    public enum ActionStatus
    {
        /// <summary>
        /// Part of the standard AI.
        /// </summary>
        Normal,
        /// <summary>
        /// Part of the Zombification mod.
        /// </summary>
        Zombie,
        /// <summary>
        /// Part of the Minor Faction mod.
        /// </summary>
        MinorFaction,
    }
}
