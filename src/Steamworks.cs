// Stands in for the game's wrapper of the Steamworks API: Steam is not running here, so no overlay, achievements or leaderboards.
namespace AIWar
{
    public static class Steamworks
    {
        public static bool IsOverlayActive = false;
        public static bool IsRunningAchievements = false;

        /// <summary>"" when the game may go on; the Steam edition (the steam argument) needs Steam, which is not running.</summary>
        public static string RunningCheck()
        {
            return GameForm.IS_STEAM_VERSION ? Language.Current.GetValue("SteamNotRunning") : "";
        }

        // Without Steam there is nothing to connect to, poll, report to or close.
        public static void Initialize() { }
        public static void PerCycleCheck() { }
        public static void SetAchievement(string Name) { }
        public static void FinishSetAchievements() { }
        public static void LogScoreToLeaderboard(string Leaderboard, int Score) { }
        public static void Shutdown() { }
    }
}
