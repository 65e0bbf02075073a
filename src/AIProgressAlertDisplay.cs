/*
 * The single floating display for AI progress alerts. AddAlert writes each alert into the local
 * player's message list, not into this window's own text lines.
 */
namespace AIWar
{
    public class AIProgressAlertDisplay : FloatingInGameDisplay
    {
        private AIProgressAlertDisplay()
            : base(Language.Current.GetValue("AIProgressDisplayHeader"), 200, 200)
        {
        }

        public static AIProgressAlertDisplay Instance;

        public static void Initialize()
        {
            Instance = new AIProgressAlertDisplay();
        }

        public void AddAlert(int AIProgressChange, int GameSecondOfIncrease, string Description)
        {
            // For example, a change of 5 gives "<time>: +5 <AI progress> <Description>". A
            // negative change keeps its own minus sign, and zero gets a plus.
            string Message = "" + Configuration.ToTimespanString(GameSecondOfIncrease) + ": "
                + (AIProgressChange >= 0 ? "+" : "") + AIProgressChange + " "
                + Language.AIProgress + " " + Description;
            Player p = GameForm.Instance.players[GameForm.Instance.LocalPlayerNumber];
            // Drops the oldest messages until at most 40 remain, so after the append the list
            // holds at most 41.
            while (p.Messages.Count > 40)
                p.Messages.RemoveAt(0);
            TextLine Alert = new TextLine("", Message, FontType.ChatText,
                Configuration.ColorWhite, Configuration.ColorDarkSlateBlue, GameForm.Instance.renderer);
            Alert.IsNew = true;
            p.Messages.Add(Alert);
        }

        public void ClearAlerts()
        {
            ClearTextLines();
        }
    }
}
