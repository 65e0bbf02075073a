namespace AIWar
{
    /// <summary>
    /// High-level types of AI coordinator's that can receive structure information from a squad leader
    /// </summary>
    public enum AICoordinatorType
    {
        None,
        PreferLongRangeUnits,
        PreferHeavyAssaultUnits,
        /// <summary>
        /// Length is a count of the real types, not a type itself, and stays last.
        /// </summary>
        Length
    }
}
