/*
 * Eight directions plus None, which is zero and the default.
 */
namespace AIWar
{
    public enum Direction
    {
        None,
        Up,
        Down,
        Left,
        Right,
        UpLeft,
        UpRight,
        DownLeft,
        DownRight
    }
}
