namespace AIWar
{
    /// <summary>
    /// The score panel of the HUD; GameForm keeps a slot for it (GameForm.scoreDisplay) that nothing fills yet.
    /// </summary>
    public class ScoreDisplay
    {
    }
}
