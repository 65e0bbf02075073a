/*
 * Draws a menu button from three images loaded once into static fields: a left cap, a right cap
 * and a centre strip tiled between them. The text is centred and uses a font built from the
 * renderer's main font family. The public Font setter ignores its value, so SetFontSize is the
 * only way to change the font after construction.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;

namespace AIWar
{
    public class MenuButton : Label
    {
        static Image ImageLeft;
        static Image ImageCenter;
        static Image ImageRight;
        public MenuButton()
        {
            this.TextAlign = ContentAlignment.MiddleCenter; // So it always goes in the center regardless of font size
            // With UserPaint and AllPaintingInWmPaint the control paints its own background in the
            // paint pass, and double buffering keeps the image-based background from flickering.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // The font family may not be loaded yet when the first button is created, so fonts are
            // initialised on demand before they are used.
            if (Direct3DRenderer.fontFamilyMain == null)
                Direct3DRenderer.InitFonts(true);
            base.Font = new System.Drawing.Font(Direct3DRenderer.fontFamilyMain, Direct3DRenderer.MenuButtonDefaultSize, GraphicsUnit.Pixel);
        }

        public override System.Drawing.Font Font
        {
            get
            {
                return base.Font;
            }
            set // These shouldn't be used
            {
            }
        }
        public void SetFontSize(float Size)
        {
            base.Font = new System.Drawing.Font(Direct3DRenderer.fontFamilyMain, Size, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// The images are loaded on the first paint and then shared by every button through the
        /// static fields.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            if (ImageLeft == null)
            {
                // Only the relative part of the path has its backslashes swapped for the platform
                // separator; the base directory is used as it is.
                string ProgramDir = AppDomain.CurrentDomain.BaseDirectory + @"Images\Menu\".Replace('\\', Path.DirectorySeparatorChar);
                // If the left image is not found beside the executable, all three images are
                // loaded from a fixed absolute folder instead.
                if (!File.Exists(ProgramDir + @"ButtonLeft.png"))
                    ProgramDir = @"C:\vcprojs\AIWar\bin\Debug\Images\Menu\";

                ImageLeft = GameForm.LoadNonGameImage(ProgramDir + @"ButtonLeft.png");
                ImageCenter = GameForm.LoadNonGameImage(ProgramDir + @"ButtonCenter.png");
                ImageRight = GameForm.LoadNonGameImage(ProgramDir + @"ButtonRight.png");
            }

            if (ImageLeft != null)
            {
                e.Graphics.DrawImage(ImageLeft, new Rectangle(new Point(0, 0), ImageLeft.Size));
            }
            if (ImageRight != null)
            {
                e.Graphics.DrawImage(ImageRight, new Rectangle(new Point(Width - ImageRight.Width, 0), ImageRight.Size));
            }
            if (ImageCenter != null)
            {
                // A TextureBrush tiles from the graphics origin, so moving the origin to the right
                // edge of the left cap lines the first tile up with the cap. The fill width is
                // what is left after both caps; a 200 px button with 10 px caps gets 180 px of
                // strip.
                e.Graphics.TranslateTransform(ImageLeft.Width, 0);
                using (TextureBrush br = new TextureBrush(ImageCenter))
                {
                    e.Graphics.FillRectangle(br, 0, 0, Width - ImageLeft.Width - ImageRight.Width, ImageCenter.Height);
                }
                // The transform is reset so drawing done later with this Graphics is not shifted.
                e.Graphics.ResetTransform();
            }
        }
    }
}
