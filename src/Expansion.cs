/*
 * Declares one integer constant, NOT_SPECIFIED, whose value is zero.
 */
namespace AIWar
{
    public static class Expansion
    {
        public const int NOT_SPECIFIED = 0;
    }
}
