/*
 * The single journal window. ShowJournal retitles it with the entry, puts the entry text on top
 * and shows it.
 */
namespace AIWar
{
    public class JournalDisplay: FloatingInGameDisplay
    {
        private JournalDisplay()
            : base(Language.CurrentJournalStrings.GetValue("JournalDisplay"), 100, 100)
        {
        }

        public static JournalDisplay Instance;

        public static void Initialize()
        {
            Instance = new JournalDisplay();
        }

        public void ShowJournal(JournalEntry epilogueEntry)
        {
            Title = epilogueEntry.Title;
            // Inserting at the front shows the newest entry first, while older entries fall past
            // the line limit.
            AddTextLine(epilogueEntry.Text, true);
            ShowDisplay(this);
        }

        public void Clear()
        {
            ClearTextLines();
        }
    }
}
