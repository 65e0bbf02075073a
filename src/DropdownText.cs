/*
 * Pairs an integer value with a label; ToString returns the label for display.
 */
namespace AIWar
{
    public class DropdownText
    {
        public int Value;
        public string Text;

        public DropdownText(int Value, string Text)
        {
            this.Value = Value;
            this.Text = Text;
        }

        public override string ToString()
        {
            return Text;
        }
    }
}
