namespace AIWar
{
    /// <summary>
    /// The mission summary panel; GameForm keeps a slot for it (GameForm.missionSummary) that nothing fills yet.
    /// </summary>
    public class MissionSummary
    {
    }
}
