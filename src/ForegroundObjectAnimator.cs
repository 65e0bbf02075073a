namespace AIWar
{
    /// <summary>
    /// The images of a ForegroundObject: its animation, its player-colour mask and its far zoom icon (shared by all objects of a type
    /// unless IsTypeBasedAnimator is false).
    /// </summary>
    public class ForegroundObjectAnimator : OtherAnimator
    {
        public ForegroundObjectType Type;
        public string FarZoomImageName = "";
        public bool FarZoomImageRotates;
        public FInt FarZoomImageRotationOffset = Mat.Zero;
        public bool IsTypeBasedAnimator;
        public int SkipIfSmallerThan;
        public GameImage ColorMaskImage;
        public GameImage FarZoomImage;
        public GameImage FarZoomBorderImage;

        public ForegroundObjectAnimator(ForegroundObjectType Type)
        {
            this.Type = Type;
        }

        /// <summary>
        /// Far zoom images are a ship icon (FarZoomImageName\Icon with its \Border, the border only when HasFarZoomIconBorder) or a single image.
        /// </summary>
        public void InitializeImages(bool HasFarZoomIconBorder)
        {
            LoadAnimationImages();
            ColorMaskImage = GameForm.Instance.GetGameImage(BaseImageName + "ColorMask");
            FarZoomImage = GameForm.Instance.GetGameImage(FarZoomImageName + "\\Icon") ?? GameForm.Instance.GetGameImage(FarZoomImageName);
            if (HasFarZoomIconBorder)
            {
                FarZoomBorderImage = GameForm.Instance.GetGameImage(FarZoomImageName + "\\Border");
            }
        }
    }
}
