namespace AIWar
{
    /// <summary>
    /// Normal is 0, so an unset combat style fires once per second.
    /// </summary>
    public enum CombatStyle
    {
        /// <summary>
        /// Weapons cool down to shoot once per second.
        /// </summary>
        Normal,
        /// <summary>
        /// Weapons cool down in only one tenth of a second and deal one-tenth damage, giving more of a laser effect.
        /// </summary>
        FastAndDangerous
    }
}
