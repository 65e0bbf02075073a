namespace AIWar
{
    /// <summary>
    /// Cluster modifiers can apply additive, multiplicative ("fair"), or alternate multiplicative ("extreme") templated bonuses, which are named with *2 / *4 or /2 / /4
    /// </summary>
    public enum ClusterModifierType
    {
        /// <summary>
        /// ADDITIVE is 0, so an unset modifier type reads as additive.
        /// </summary>
        ADDITIVE,
        MULTIPLICATIVE,
        ALTERNATE_MULTIPLICATIVE
    }
}
