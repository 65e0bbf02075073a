namespace AIWar
{
    public static class TutorialLevel
    {
        /// <summary>
        /// The basic tutorials, which teach the controls against an AI that does not act.
        /// </summary>
        public const int Controls = 0;
    }
}
