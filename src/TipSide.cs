/*
 * Four tip sides: Top, Bottom, Left, Right, numbered 0 to 3.
 */
namespace AIWar
{
    public enum TipSide
    {
        Top,
        Bottom,
        Left,
        Right,
    }
}
