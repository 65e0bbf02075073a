using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SlimDX;
using SlimDX.Direct3D9;
using Font = System.Drawing.Font;

namespace AIWar
{
    /// <summary>
    /// One frame's drawing through the game's Sprite. Positions are screen pixels, or game coordinates when IsGameCoordinates is
    /// set (drawn relative to the viewport, under the zoom transform of Direct3DWrapper). Colours are ARGB ints, rotations radians.
    /// </summary>
    public class Direct3DRenderer
    {
        public static FontFamily fontFamilyMain;
        public static Font fontNormal;
        public static Font fontNormalSmaller;
        public static Font fontSmallInfo;
        public static Font fontMediumInfo;
        public static Font fontMediumNumbers;
        public static Font fontMediumBold;
        public static Font fontSmallBold;
        public static Font fontMediumTooltip;
        public static Font fontTinyBold;
        public static Font fontSemiMiniscule;
        public static Font fontChatText;
        public static Font fontNormalLobby;
        public static Font fontMediumInfoLobby;
        public static float MenuButtonDefaultSize = 16f;
        public static float TipWindowTextSize = 12f;

        // The device fonts drawing the GDI fonts above (SlimDX.Direct3D9.Font), made on first use.
        private static Dictionary<Font, IDisposable> deviceFonts = new Dictionary<Font, IDisposable>();
        private static GameImage lineImage;

        public Sprite Sprite;
        public bool IsFarZoom;

        public Direct3DRenderer(Sprite Sprite)
        {
            this.Sprite = Sprite;
        }

        /// <summary>
        /// Sets the main font family, and unless FamilyOnly makes the fonts that are missing (at start and after a device reset).
        /// Sizes are pixels; the lobby fonts are larger by the lobby map's scale, as that map is drawn scaled down.
        /// </summary>
        public static void InitFonts(bool FamilyOnly)
        {
            if (fontFamilyMain == null)
            {
                fontFamilyMain = FontFamily.GenericSansSerif;
            }
            if (FamilyOnly || fontNormal != null)
            {
                return;
            }
            int extraTooltipSize = GameForm.Instance != null && GameForm.Instance.GameSettings != null ? GameForm.Instance.GameSettings.ExtraTooltipFontSize : 0;
            fontNormal = NewFont(14, FontStyle.Regular);
            fontNormalSmaller = NewFont(12, FontStyle.Regular);
            fontSmallInfo = NewFont(11, FontStyle.Regular);
            fontMediumInfo = NewFont(12, FontStyle.Regular);
            fontMediumNumbers = NewFont(13, FontStyle.Bold);
            fontMediumBold = NewFont(12, FontStyle.Bold);
            fontSmallBold = NewFont(11, FontStyle.Bold);
            fontMediumTooltip = NewFont(12 + extraTooltipSize, FontStyle.Regular);
            fontTinyBold = NewFont(9, FontStyle.Bold);
            fontSemiMiniscule = NewFont(8, FontStyle.Regular);
            fontChatText = NewFont(12, FontStyle.Regular);
            fontNormalLobby = NewFont(14 * Direct3DWrapper.LobbyScaleZoom, FontStyle.Regular);
            fontMediumInfoLobby = NewFont(12 * Direct3DWrapper.LobbyScaleZoom, FontStyle.Regular);
            foreach (IDisposable deviceFont in deviceFonts.Values)
            {
                deviceFont.Dispose();
            }
            deviceFonts.Clear();
        }

        private static Font NewFont(float Size, FontStyle Style)
        {
            return new Font(fontFamilyMain, Size, Style, GraphicsUnit.Pixel);
        }

        private static Font GetFont(FontType Type, bool IsLobby)
        {
            switch (Type)
            {
                case FontType.Normal: return IsLobby ? fontNormalLobby : fontNormal;
                case FontType.MediumInfo: return IsLobby ? fontMediumInfoLobby : fontMediumInfo;
                case FontType.SmallInfo: return fontSmallInfo;
                case FontType.TinyBold: return fontTinyBold;
                case FontType.SemiMiniscule: return fontSemiMiniscule;
                case FontType.MediumTooltip: return fontMediumTooltip;
                case FontType.MediumBold: return fontMediumBold;
                case FontType.SmallBold: return fontSmallBold;
                case FontType.MediumNumbers: return fontMediumNumbers;
                case FontType.NormalSmaller: return fontNormalSmaller;
                default: return fontChatText;
            }
        }

        public Size MeasureText(string Text, FontType Type)
        {
            return TextRenderer.MeasureText(Text, GetFont(Type, false));
        }

        public void DrawImage(GameImage Img, int X, int Y, bool IsGameCoordinates)
        {
            Draw(Img, X, Y, 1, 1, 0, Configuration.ColorWhite, IsGameCoordinates, 0);
        }

        public void DrawImage(GameImage Img, int X, int Y, bool IsGameCoordinates, FInt Rotation)
        {
            Draw(Img, X, Y, 1, 1, Rotation.ToFloat(), Configuration.ColorWhite, IsGameCoordinates, 0);
        }

        public void DrawImage(GameImage Img, int X, int Y, bool IsGameCoordinates, int Color)
        {
            Draw(Img, X, Y, 1, 1, 0, Color, IsGameCoordinates, 0);
        }

        public void DrawImage(GameImage Img, int X, int Y, bool IsGameCoordinates, int Color, FInt Rotation)
        {
            Draw(Img, X, Y, 1, 1, Rotation.ToFloat(), Color, IsGameCoordinates, 0);
        }

        /// <summary>
        /// IsStarfield: the starfield layer, scaled as a whole by Direct3DWrapper.StarfieldGameScale.
        /// </summary>
        public void DrawImage(GameImage Img, int X, int Y, bool IsGameCoordinates, int Color, FInt Rotation, bool IsStarfield)
        {
            float scale = IsStarfield ? Direct3DWrapper.StarfieldGameScale.ToFloat() : 1;
            Draw(Img, X * scale, Y * scale, scale, scale, Rotation.ToFloat(), Color, IsGameCoordinates, 0);
        }

        /// <summary>
        /// X, Y is the top left of the scaled image; Z its sprite depth.
        /// </summary>
        public void DrawImageScaled(GameImage Img, int X, int Y, int Z, bool IsGameCoordinates, int Color, FInt Rotation, FInt Scale)
        {
            Draw(Img, X, Y, Scale.ToFloat(), Scale.ToFloat(), Rotation.ToFloat(), Color, IsGameCoordinates, Z);
        }

        /// <summary>
        /// A bar from X1 to X2 reaching HalfThickness above and below Y (the "Line" image stretched).
        /// </summary>
        public void DrawLineHorizontal(int X1, int X2, int Y, float HalfThickness, int Color, bool IsGameCoordinates)
        {
            DrawLine(Math.Min(X1, X2), Y, Math.Max(X1, X2), Y, HalfThickness, Color, IsGameCoordinates);
        }

        public void DrawLineVertical(int X, int Y1, int Y2, float HalfThickness, int Color, bool IsGameCoordinates)
        {
            DrawLine(X, Math.Min(Y1, Y2), X, Math.Max(Y1, Y2), HalfThickness, Color, IsGameCoordinates);
        }

        public void DrawLine(float X1, float Y1, float X2, float Y2, float HalfThickness, int Color, bool IsGameCoordinates)
        {
            if (lineImage == null)
            {
                lineImage = GameForm.Instance.GetGameImage("Line");
                if (lineImage == null)
                {
                    return;
                }
            }
            float length = (float)Math.Sqrt((X2 - X1) * (X2 - X1) + (Y2 - Y1) * (Y2 - Y1));
            float scaleX = length / lineImage.Width;
            float scaleY = HalfThickness * 2 / lineImage.Height;
            Draw(lineImage, (X1 + X2 - length) / 2, (Y1 + Y2) / 2 - HalfThickness, scaleX, scaleY, (float)Math.Atan2(Y2 - Y1, X2 - X1), Color, IsGameCoordinates, 0);
        }

        /// <summary>
        /// Text with a one-pixel border, inside the rectangle X, Y, Width, Height. IsLobby: the lobby's larger fonts.
        /// </summary>
        public void DrawTextBordered(string Text, int X, int Y, int Width, int Height, int InnerColor, int BorderColor, FontType Type, bool IsLobby)
        {
            if (string.IsNullOrEmpty(Text))
            {
                return;
            }
            Font font = GetFont(Type, IsLobby);
            IDisposable deviceFont;
            if (!deviceFonts.TryGetValue(font, out deviceFont))
            {
                deviceFont = new SlimDX.Direct3D9.Font(Direct3DWrapper.Device, font);
                deviceFonts[font] = deviceFont;
            }
            SetTransform(false, 1, 1, 0, 0, 0);
            // the border: the text moved a pixel left, right, up and down; then the text itself
            int[] offsets = { -1, 0, 1, 0, 0, -1, 0, 1, 0, 0 };
            for (int i = 0; i < offsets.Length; i += 2)
            {
                ((SlimDX.Direct3D9.Font)deviceFont).DrawString(Sprite, Text, new Rectangle(X + offsets[i], Y + offsets[i + 1], Width, Height), DrawTextFormat.Left,
                    new Color4(i < 8 ? BorderColor : InnerColor));
            }
        }

        /// <summary>
        /// Draws Img scaled and rotated about its centre, its unrotated top left at X, Y.
        /// </summary>
        private void Draw(GameImage Img, float X, float Y, float ScaleX, float ScaleY, float Rotation, int Color, bool IsGameCoordinates, int Z)
        {
            if (Img == null)
            {
                return;
            }
            Img.LoadTexture();
            float halfWidth = Img.Width * ScaleX / 2;
            float halfHeight = Img.Height * ScaleY / 2;
            SetTransform(IsGameCoordinates, ScaleX, ScaleY, Rotation, X + halfWidth, Y + halfHeight);
            Sprite.Draw(Img.Texture, new Rectangle(0, 0, Img.Width, Img.Height), new Vector3(Img.Width / 2f, Img.Height / 2f, 0), new Vector3(0, 0, Z), new Color4(Color));
        }

        /// <summary>
        /// Scale, then rotation, then moving to CenterX, CenterY (game coordinates: relative to the viewport, zoomed by the view transform).
        /// </summary>
        private void SetTransform(bool IsGameCoordinates, float ScaleX, float ScaleY, float Rotation, float CenterX, float CenterY)
        {
            if (IsGameCoordinates != Direct3DWrapper.ZoomTransformActive)
            {
                if (IsGameCoordinates)
                {
                    Direct3DWrapper.ApplyZoomTransform();
                }
                else
                {
                    Direct3DWrapper.RemoveZoomTransform();
                }
            }
            if (IsGameCoordinates)
            {
                CenterX -= Direct3DWrapper.ViewportX;
                CenterY -= Direct3DWrapper.ViewportY;
            }
            float cos = (float)Math.Cos(Rotation);
            float sin = (float)Math.Sin(Rotation);
            Sprite.Transform = new Matrix
            {
                M11 = ScaleX * cos, M12 = ScaleX * sin,
                M21 = -ScaleY * sin, M22 = ScaleY * cos,
                M33 = 1,
                M41 = CenterX, M42 = CenterY, M44 = 1
            };
        }
    }
}
