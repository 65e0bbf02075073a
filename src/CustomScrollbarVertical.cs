using System;
using System.Windows.Forms;

namespace AIWar
{
    /// <summary>
    /// A vertical scrollbar over the rows of a GridTable: Value runs from Minimum to Maximum, LargeChange is what one view shows.
    /// </summary>
    public class CustomScrollbarVertical : Control
    {
        public int Minimum;
        public int Maximum = 1;
        public int LargeChange = 1;
        public int Value;
        /// <summary>Length of the thumb in pixels, from the share of the range one view shows.</summary>
        public int ThumbSize;

        /// <summary>
        /// Fits the thumb to the range after Minimum, Maximum or LargeChange changed, and keeps Value inside the range.
        /// </summary>
        public void SetSizeInternal()
        {
            ThumbSize = Math.Max(8, Height * LargeChange / Math.Max(1, Maximum - Minimum + LargeChange));
            Value = Math.Max(Minimum, Math.Min(Value, Maximum));
            Invalidate();
        }
    }
}
