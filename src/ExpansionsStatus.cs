/*
 * Expansion states, from Missing at zero to Available at four.
 */
namespace AIWar
{
    public enum ExpansionsStatus
    {
        Missing,
        TrialOnly,
        DisabledTrial,
        DisabledFull,
        Available,
    }
}
