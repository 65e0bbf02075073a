/*
 * Button panel positions; None is zero, which is the default value.
 */
namespace AIWar
{
    public enum ButtonPanel
    {
        None,
        Left,
        Right,
        Center,
        Top,
        Bottom,
        LeftConnector
    }
}
