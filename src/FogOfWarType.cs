namespace AIWar
{
    /// <summary>
    /// None is 0, so an unset fog setting means fog is off. The members are numbered 0 to 3 in
    /// order, so reordering them changes their values.
    /// </summary>
    public enum FogOfWarType
    {
        /// <summary>
        /// Fog of War is always off
        /// </summary>
        None,
        /// <summary>
        /// Ownership of Planets is always visible, everything else is Fogged
        /// </summary>
        PlanetOwnershipAlwaysVisible,
        /// <summary>
        /// Enemy planets after first visit (normal) report scouted information, everything else is Fogged
        /// </summary>
        Full,
        /// <summary>
        /// Ownership of planet is always visible, large and medium planets always show defenses, riots, constructors and wormholes, after scouting, medium planets report resources, scouted information for small planets is as above, everything else is Fogged
        /// </summary>
        Extra
    }
}
