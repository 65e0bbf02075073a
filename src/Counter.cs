namespace AIWar
{
    /// <summary>Animation-frame counter: how many frames each image is shown.</summary>
    public class Counter
    {
        public int FramesPerStep;

        public Counter(int FramesPerStep)
        {
            this.FramesPerStep = FramesPerStep;
        }
    }
}
