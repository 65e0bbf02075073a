/*
 * Cloaking degrees, numbered 0 to 2 from None to Full.
 */
namespace AIWar
{
    public enum CloakingLevel
    {
        None,
        Partial,
        Full,
    }
}
