/*
 * The in-game menu's buttons hand off to the game form or the settings window; only saving is
 * handled here. Each time the menu becomes visible, the name box is refilled with a default name
 * and a timestamp. Save strips characters that are invalid in file names and builds the path with
 * LoadGame.GetSaveFileName.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

namespace AIWar.Windows
{
	/// <summary>
	/// The menu during a game: resume, save, settings, quit to the start menu, exit.
	/// </summary>
	public class InGameMenu : MenuWindow
	{
		public static InGameMenu Instance = new InGameMenu();
		TextBox txtSaveName;

		public InGameMenu()
			: base(300, 256)
		{
			AddButton(Language.Current.GetValue("Resume"), 10, 10, 278, delegate { Hide(); });
			txtSaveName = Add(new TextBox(), 10, 56, 278, 24);
			AddButton(Language.Current.GetValue("SaveGame"), 10, 86, 278, delegate { Save(); });
			AddButton(Language.Current.GetValue("TSettings"), 10, 132, 278, delegate { Settings.Instance.StartDisplay(); });
			AddButton(Language.Current.GetValue("QuitToMenu"), 10, 172, 278, delegate { GameForm.Instance.ShutdownGame(false, true); });
			AddButton(Language.Current.GetValue("TQuitGame"), 10, 212, 278, delegate { GameForm.Instance.Close(); });
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (Visible)
				txtSaveName.Text = Language.Current.GetValue("SaveGame") + " " + Configuration.GetFormattedDateTimeStamp(DateTime.Now);
		}

		void Save()
		{
			string name = txtSaveName.Text.Trim();
			foreach (char c in Path.GetInvalidFileNameChars())
				name = name.Replace(c.ToString(), "");
			// A name made only of invalid characters, such as one of slashes, ends up empty, and
			// then nothing is saved.
			if (name != "")
				GameForm.Instance.DoSaveGame(LoadGame.GetSaveFileName(name), true);
		}
	}
}
