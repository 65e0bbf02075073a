namespace AIWar
{
    /// <summary>
    /// The resources panel of the HUD; GameForm keeps a slot for it (GameForm.resourceDisplay) that nothing fills yet.
    /// </summary>
    public class ResourceDisplay
    {
    }
}
