/*
 * Animates a color that drifts through a list of ARGB integers: each Update call moves the current
 * color's red, green and blue channels up to 2 steps toward the target entry, and once all three
 * match, it aims at the next entry, wrapping back to the first.
 */
using System;
using System.Drawing;

namespace AIWar
{
    public class ColorCycle
    {
        public int[] ColorList;
        public int CurrentColorIndex;
        public int CurrentColor;

        public ColorCycle(params int[] ColorList)
        {
            this.ColorList = ColorList;
            // Starts on the first entry, so an empty list throws here; because CurrentColorIndex
            // starts at 0, the first Update finds a match and aims at entry 1.
            this.CurrentColor = ColorList[0];
        }

        public void Update()
        {
            Color target = Color.FromArgb(ColorList[CurrentColorIndex]);
            Color current = Color.FromArgb(CurrentColor);
            // Alpha is left out of this match, so a target with any alpha is still reached.
            if (current.R == target.R && current.G == target.G && current.B == target.B)
            {
                CurrentColorIndex++;
                if (CurrentColorIndex >= ColorList.Length)
                    CurrentColorIndex = 0;
                target = Color.FromArgb(ColorList[CurrentColorIndex]);
            }
            
            int r = current.R;
            int g = current.G;
            int b = current.B;
            int delta = 0;

            if (r != target.R)
            {
                // Steps by 2 unless only 1 away, so a channel never overshoots: red 10 toward 13
                // goes to 12, then 13.
                delta = Math.Abs(r - target.R) >= 2 ? 2 : 1;
                if (r > target.R)
                    r -= delta;
                else
                    r += delta;
            }            
            if (g != target.G)
            {
                delta = Math.Abs(g - target.G) >= 2 ? 2 : 1;
                if (g > target.G)
                    g -= delta;
                else
                    g += delta;
            }
            if (b != target.B)
            {
                delta = Math.Abs(b - target.B) >= 2 ? 2 : 1;
                if (b > target.B)
                    b -= delta;
                else
                    b += delta;
            }

            // The three-argument FromArgb sets alpha to 255, so the stored color is always opaque.
            this.CurrentColor = Color.FromArgb(r, g, b).ToArgb();
        }
    }
}
