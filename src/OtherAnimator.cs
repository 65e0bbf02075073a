/*
 * The constructor loads every frame once through GameForm.GetGameImage, and each later
 * SetAnimation call first counts skipped calls, then moves the frame index and puts that frame in
 * Image; a subclass using the protected constructor must set the fields and call
 * LoadAnimationImages itself.
 */
namespace AIWar
{
    /// <summary>
    /// Steps through the images BaseImageName + 1 .. MaxAnimationIndex (or the one image BaseImageName when MaxAnimationIndex is 0),
    /// showing each for MaxAnimationSkipCount + 1 calls of SetAnimation; looping restarts at the first image, otherwise it runs back and forth.
    /// </summary>
    public class OtherAnimator
    {
        public string BaseImageName = "";
        public int MaxAnimationIndex;
        public int MaxAnimationSkipCount;
        public bool IsAnimationLooping;
        public GameImage Image;
        private GameImage[] images;
        private int animationIndex;
        private int skipCount;
        private bool isCountingDown;

        /// <summary>
        /// Leaves images null, so SetAnimation returns at once until LoadAnimationImages is called.
        /// </summary>
        protected OtherAnimator()
        {
        }

        public OtherAnimator(string BaseImageName, int MaxAnimationIndex, int MaxAnimationSkipCount, bool IsAnimationLooping)
        {
            this.BaseImageName = BaseImageName;
            this.MaxAnimationIndex = MaxAnimationIndex;
            this.MaxAnimationSkipCount = MaxAnimationSkipCount;
            this.IsAnimationLooping = IsAnimationLooping;
            LoadAnimationImages();
        }

        protected void LoadAnimationImages()
        {
            if (MaxAnimationIndex <= 0)
            {
                images = new GameImage[] { GameForm.Instance.GetGameImage(BaseImageName) };
            }
            else
            {
                // Frame names count from 1: base "x" with MaxAnimationIndex 3 loads x1, x2, x3
                // into slots 0 to 2.
                images = new GameImage[MaxAnimationIndex];
                for (int i = 0; i < MaxAnimationIndex; i++)
                {
                    images[i] = GameForm.Instance.GetGameImage(BaseImageName + (i + 1));
                }
            }
            // Only the frame is reset here; skipCount and isCountingDown keep their values.
            animationIndex = 0;
            Image = images[0];
        }

        public void SetAnimation()
        {
            // One frame has nothing to step through.
            if (images == null || images.Length < 2)
            {
                return;
            }
            if (skipCount < MaxAnimationSkipCount)
            {
                skipCount++;
                return;
            }
            skipCount = 0;
            if (IsAnimationLooping)
            {
                animationIndex = (animationIndex + 1) % images.Length;
            }
            else
            {
                // With three frames the index goes 0, 1, 2, then turns because 2 is the last slot,
                // so 1, 0, then turns again, so 1.
                animationIndex += isCountingDown ? -1 : 1;
                if (animationIndex <= 0 || animationIndex >= images.Length - 1)
                {
                    isCountingDown = animationIndex > 0;
                }
            }
            Image = images[animationIndex];
        }
    }
}
