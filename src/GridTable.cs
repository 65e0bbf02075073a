using System.Collections.Generic;
using System.Windows.Forms;

namespace AIWar
{
    /// <summary>
    /// A table control: columns of ColumnWidths, Rows of their own heights; the first ColSnap columns and RowSnap rows stay
    /// in place while the rest scroll (Configuration.SizeScrollbarsToGridTable sizes the scrollbars from these).
    /// </summary>
    public class GridTable : Control
    {
        public class Row
        {
            public int RowHeight;
        }

        public int ColSnap;
        public int RowSnap;
        public List<int> ColumnWidths = new List<int>();
        public List<Row> Rows = new List<Row>();
    }
}
