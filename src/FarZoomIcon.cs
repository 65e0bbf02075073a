using System.Collections.Generic;
using System.Drawing;

namespace AIWar
{
    /// <summary>
    /// The far zoom icon of one unit type in one player colour: the icon tinted in the colour, its border tinted by state, the Mark
    /// numeral at the top right and the niche text in the middle. Its layer textures are loaded (compiled) before the frame that first
    /// draws it, and again after DisposeTextures.
    /// </summary>
    public class FarZoomIcon
    {
        public static List<FarZoomIcon> FarZoomIconsNeedingCompile = new List<FarZoomIcon>();

        public int Color;
        public GameImage BorderImage;
        public GameImage Image;
        public GameImage SizeClassImage;
        public string Text;
        public Size TextSize;
        public int HalfIconSize;

        public FarZoomIcon(int Color, GameImage BorderImage, GameImage Image, GameImage SizeClassImage, string Text, Size TextSize)
        {
            this.Color = Color;
            this.BorderImage = BorderImage;
            this.Image = Image;
            this.SizeClassImage = SizeClassImage;
            this.Text = Text;
            this.TextSize = TextSize;
            HalfIconSize = Image == null ? 0 : Image.Width / 2;
            FarZoomIconsNeedingCompile.Add(this);
        }

        public void Compile()
        {
            foreach (GameImage layer in new GameImage[] { Image, BorderImage, SizeClassImage })
            {
                if (layer != null)
                {
                    layer.LoadTexture();
                }
            }
        }

        public void DisposeTextures()
        {
            foreach (GameImage layer in new GameImage[] { Image, BorderImage, SizeClassImage })
            {
                if (layer != null)
                {
                    layer.DisposeTexture();
                }
            }
            FarZoomIconsNeedingCompile.Add(this);
        }

        public void Render(Direct3DRenderer R, int X, int Y, int BorderColor, int FadeInAmount, FInt Rotation)
        {
            Render(R, X, Y, BorderColor, FadeInAmount, Rotation, null);
        }

        /// <summary>
        /// X, Y is the icon's top left on screen; GroupSizeImage marks how many ships an icon group stands for (bottom right).
        /// </summary>
        public void Render(Direct3DRenderer R, int X, int Y, int BorderColor, int FadeInAmount, FInt Rotation, GameImage GroupSizeImage)
        {
            R.DrawImage(Image, X, Y, false, Fade(Color, FadeInAmount), Rotation);
            R.DrawImage(BorderImage, X, Y, false, Fade(BorderColor, FadeInAmount), Rotation);
            int size = HalfIconSize * 2;
            if (SizeClassImage != null)
            {
                R.DrawImage(SizeClassImage, X + size - SizeClassImage.Width, Y, false, Fade(Configuration.ColorWhite, FadeInAmount));
            }
            if (GroupSizeImage != null)
            {
                R.DrawImage(GroupSizeImage, X + size - GroupSizeImage.Width, Y + size - GroupSizeImage.Height, false, Fade(Configuration.ColorWhite, FadeInAmount));
            }
            if (Text != "")
            {
                R.DrawTextBordered(Text, X + HalfIconSize - TextSize.Width / 2, Y + HalfIconSize - TextSize.Height / 2, 10000, 10000,
                    Fade(Configuration.ColorWhite, FadeInAmount), Fade(Configuration.ColorBlack, FadeInAmount), FontType.SemiMiniscule, false);
            }
        }

        private static int Fade(int Color, int FadeInAmount)
        {
            if (FadeInAmount >= 255)
            {
                return Color;
            }
            System.Drawing.Color c = System.Drawing.Color.FromArgb(Color);
            return System.Drawing.Color.FromArgb(c.A * FadeInAmount / 255, c).ToArgb();
        }
    }
}
