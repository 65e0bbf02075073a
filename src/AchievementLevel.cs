/*
 * Achievement tiers, numbered 0 to 2 from Bronze to Gold.
 */
namespace AIWar
{
    public enum AchievementLevel
    {
        Bronze,
        Silver,
        Gold,
    }
}
