using System.Drawing;
using System.Windows.Forms;

namespace AIWar
{
    /// <summary>
    /// A list whose items are its child controls (check boxes), one under the other.
    /// </summary>
    public class CheckedListbox : Control
    {
        /// <summary>
        /// The index of the item at a point of the list's client area, or -1.
        /// </summary>
        public int IndexFromPoint(Point P)
        {
            for (int i = 0; i < Controls.Count; i++)
            {
                if (Controls[i].Bounds.Contains(P))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
