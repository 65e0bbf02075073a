namespace AIWar
{
    public enum RunStatus
    {
        /// <summary>
        /// Start menu and lobby.
        /// </summary>
        GameStart,
        Running,
        Paused,
    }
}
