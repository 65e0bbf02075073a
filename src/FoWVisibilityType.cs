/*
 * Fog-of-war visibility modes; Normal is zero, the default value.
 */
namespace AIWar
{
    public enum FoWVisibilityType
    {
        Normal,
        WormholesOnly,
        WormholesAndResources,
    }
}
