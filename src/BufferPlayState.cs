/*
 * Buffer play states, from Idle at zero to Complete at three.
 */
namespace AIWar
{
    public enum BufferPlayState
    {
        Idle,
        Paused,
        Playing,
        Complete,
    }
}
