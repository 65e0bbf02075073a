/*
 * Pairs a ship type with a text string; holds data only.
 */
using System;

namespace AIWar
{
    public class ShipTypeText
    {
        public ShipType Type;
        public string Text;

        public ShipTypeText(ShipType Type, string Text)
        {
            this.Type = Type;
            this.Text = Text;
        }
    }
}
