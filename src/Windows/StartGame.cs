/*
 * Builds ten tipped buttons stacked on the left and a list panel on the right, which ShowList
 * fills with tutorials, profiles, high scores or achievements. Most buttons hide the menu and open
 * another window, while the list buttons only refill the panel. Each time the menu shows, it hides
 * the splash, switches to profiles when none is chosen, and moves below the game window so that
 * DoScroll slides it up 40 pixels per call. A double click or the list button runs UseListItem,
 * which starts a tutorial or creates or selects a profile.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace AIWar.Windows
{
	/// <summary>
	/// The start menu: one button per job the StartGame tips name; tutorials, profiles, high scores and achievements are listed on the right.
	/// </summary>
	public class StartGame : MenuWindow
	{
		public static StartGame Instance = new StartGame();
		Label lblList;
		ListBox lstList;
		TextBox txtName;
		MenuButton btnList;
		Tip listShown;
		/// <summary>
		/// Top where the centred window belongs; DoScroll stops there.
		/// </summary>
		int targetTop;

		public StartGame()
			: base(620, 450)
		{
			AddMenuButton("THostGame", Tip.StartGameHostNewGame, delegate { Hide(); Lobby.Instance.StartDisplay(true); });
			AddMenuButton("TLoadGame", Tip.StartGameLoadSaved, delegate { Hide(); LoadGame.Instance.StartDisplay(); });
			AddMenuButton("TJoinGame", Tip.StartGameJoinMultiplayer, delegate { Hide(); FindLANGames.Instance.StartDisplay(); });
			AddMenuButton("TTutorials", Tip.StartGameTutorials, delegate { ShowList(Tip.StartGameTutorials); });
			AddMenuButton("TSettings", Tip.StartGameSettings, delegate { Hide(); Settings.Instance.StartDisplay(); });
			AddMenuButton("TProfiles", Tip.StartGameProfiles, delegate { ShowList(Tip.StartGameProfiles); });
			AddMenuButton("THighScores", Tip.StartGameHighScores, delegate { ShowList(Tip.StartGameHighScores); });
			AddMenuButton("TAchievements", Tip.StartGameAchievements, delegate { ShowList(Tip.StartGameAchievements); });
			AddMenuButton("TUpdates", Tip.StartGameCheckForUpdates, delegate { Hide(); Updates.Instance.Show(); Updates.Instance.CheckAllUpdates(); });
			AddMenuButton("TQuitGame", Tip.StartGameQuit, delegate { GameForm.Instance.Close(); });

			lblList = AddLabel("", 245, 10, 362, 24);
			lstList = Add(new ListBox(), 245, 38, 362, 300);
			lstList.DoubleClick += delegate { UseListItem(); };
			txtName = Add(new TextBox(), 245, 364, 362, 24);
			btnList = AddButton("", 245, 404, 362, delegate { UseListItem(); });
			// The tutorials list is what first shows unless no profile is chosen.
			ShowList(Tip.StartGameTutorials);
		}

		void AddMenuButton(string Key, Tip Tip, EventHandler Click)
		{
			// Y depends on how many controls exist, so these buttons must be added before any
			// other: the first gets 10, the second 53, the tenth 397.
			AddTip(AddButton(Language.Current.GetValue(Key), 10, 10 + Controls.Count * 43, 220, Click), Tip);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (!Visible)
				return;
			Splash.Instance.Hide();
			if (GameForm.Instance.GameSettings.CurrentProfile == null)
				ShowList(Tip.StartGameProfiles); // Multiplayer needs a player name
			targetTop = Top;
			// The base call has already centred the window, so targetTop is the centred position
			// and the menu now starts just below the client area.
			Top = GameForm.Instance.ClientSize.Height; // DoScroll brings the menu up from below
		}

		/// <summary>
		/// Called each cycle while the start menu shows: moves it up into place.
		/// </summary>
		public void DoScroll()
		{
			if (Top > targetTop)
				Top = Math.Max(targetTop, Top - 40);
		}

		void ShowList(Tip Shown)
		{
			GameSettings settings = GameForm.Instance.GameSettings;
			listShown = Shown;
			lstList.Items.Clear();
			txtName.Visible = Shown == Tip.StartGameProfiles;
			// The button is shown only for the two lists UseListItem acts on.
			btnList.Visible = Shown == Tip.StartGameProfiles || Shown == Tip.StartGameTutorials;
			switch (Shown)
			{
				case Tip.StartGameTutorials:
					lblList.Text = Language.Current.GetValue("TTutorials");
					btnList.Text = Language.Current.GetValue("StartTutorial");
					foreach (Tutorial t in Tutorial.Tutorials)
						lstList.Items.Add(t);
					break;
				case Tip.StartGameProfiles:
					lblList.Text = Language.Current.GetValue("TProfiles");
					btnList.Text = Language.Current.GetValue("NewProfile");
					foreach (PlayerProfile p in settings.PlayerProfiles)
						lstList.Items.Add(p);
					break;
				case Tip.StartGameHighScores:
					lblList.Text = Language.Current.GetValue("THighScores");
					// Without a current profile the list stays empty under its heading.
					if (settings.CurrentProfile == null)
						break;
					List<PlayerGameResult> results = new List<PlayerGameResult>(settings.CurrentProfile.BestMapResults.Values);
					// Comparing r2 to r1 sorts the highest AdjustedScore first; TotalGameTime is
					// taken as seconds, so 3725 shows as 01:02:05.
					results.Sort(delegate(PlayerGameResult r1, PlayerGameResult r2) { return r2.AdjustedScore.CompareTo(r1.AdjustedScore); });
					foreach (PlayerGameResult r in results)
						lstList.Items.Add(r.AdjustedScore.ToString("#,##0") + "   " + Language.Current.GetValue("TMapSeed") + " " + r.MapSeed
							+ "   " + new TimeSpan(0, 0, r.TotalGameTime) + (r.IsGameOver && r.IsVictory ? "   " + Language.Win : ""));
					break;
				case Tip.StartGameAchievements:
					lblList.Text = Language.Current.GetValue("TAchievements");
					List<Achievement> achievements = new List<Achievement>(Achievement.Achievements.Values);
					achievements.Sort(delegate(Achievement a1, Achievement a2) { return a1.OrderName.CompareTo(a2.OrderName); });
					foreach (Achievement a in achievements)
					{
						if (!a.IsToBeDisplayed)
							continue;
						DateTime done;
						// Only whether the type is present counts; the stored date is not used,
						// and with no profile every entry shows unticked.
						bool isDone = settings.CurrentProfile != null && settings.CurrentProfile.CompletedAchievements.TryGetValue(a.Type, out done);
						lstList.Items.Add((isDone ? "[X] " : "[  ] ") + a.Name + ": " + a.Description);
					}
					break;
			}
		}

		void UseListItem()
		{
			GameSettings settings = GameForm.Instance.GameSettings;
			// With no tutorial selected, nothing happens.
			if (listShown == Tip.StartGameTutorials && lstList.SelectedItem is Tutorial)
			{
				Hide();
				((Tutorial)lstList.SelectedItem).Start();
			}
			else if (listShown == Tip.StartGameProfiles)
			{
				// A typed name wins over a selection: it creates a new profile and makes it
				// current even when a list item is selected.
				string name = txtName.Text.Replace("|", "").Replace(",", "").Trim();
				if (name != "")
				{
					settings.CurrentProfile = new PlayerProfile(settings.GetNextProfileIndex(), name, Configuration.ColorBlue);
					settings.PlayerProfiles.Add(settings.CurrentProfile);
					txtName.Text = "";
				}
				else if (lstList.SelectedItem is PlayerProfile)
					settings.CurrentProfile = (PlayerProfile)lstList.SelectedItem;
				else
					return;
				// Reached only after the current profile changed; the list is rebuilt so a new
				// profile appears.
				settings.SaveToDisk();
				ShowList(Tip.StartGameProfiles);
			}
		}
	}
}
