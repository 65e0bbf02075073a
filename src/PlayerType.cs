/*
 * Lists three player kinds: Open, Player and AI, numbered 0 to 2.
 */
namespace AIWar
{
    public enum PlayerType
    {
        Open,
        Player,
        AI,
    }
}
