namespace AIWar
{
    /// <summary>
    /// These are a set of single-phrase voice insults you can throw, which the computer counters with a computerized version of the phrase.
    /// </summary>
    public enum AIVoiceCommand
    {
        /// <summary>
        /// AI says "You Suck".
        /// </summary>
        Insult,
        /// <summary>
        /// AI says "Human Failure"
        /// </summary>
        HumanFailure,
        /// <summary>
        /// AI says "Avenger"
        /// </summary>
        Avenger,
        /// <summary>
        /// Length counts the voice commands and is only correct while it stays last.
        /// </summary>
        Length,
    }
}
