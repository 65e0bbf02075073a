/*
 * Keeps one line of bordered text together with its font, colours and display state, and draws it
 * at a given position through the renderer.
 */
using System;
using System.Drawing;

namespace AIWar
{
    /// <summary>
    /// A line of bordered text (chat, messages, unit tooltips) that knows its drawn size.
    /// </summary>
    public class TextLine
    {
        public string Descriptor;
        public string DrawnText;
        public FontType FontType;
        public int InnerColor;
        public int BorderColor;
        public Size TextSize;
        public bool IsNew;
        public DateTime DisplayUntil;
        public bool IsDisplayUntilSet;

        public TextLine(string Descriptor, string Text, FontType FontType, int InnerColor, int BorderColor, Direct3DRenderer R)
        {
            this.Descriptor = Descriptor;
            this.DrawnText = Text;
            this.FontType = FontType;
            this.InnerColor = InnerColor;
            this.BorderColor = BorderColor;
            // The size is measured only here, so TextSize stays 0 by 0 when no renderer is given,
            // and it does not follow later changes to DrawnText.
            if (R != null)
            {
                TextSize = R.MeasureText(Text, FontType);
            }
        }

        public void Render(Direct3DRenderer R, int X, int Y)
        {
            // DrawnText is what gets drawn; Descriptor is never drawn.
            R.DrawTextBordered(DrawnText, X, Y, 10000, 10000, InnerColor, BorderColor, FontType, false);
        }
    }
}
