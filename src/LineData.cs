/*
 * Pairs two System.Drawing points in a value type, so assignment copies both.
 */
using System.Drawing;

namespace AIWar
{
    public struct LineData
    {
        public Point P1;
        public Point P2;
    }
}
