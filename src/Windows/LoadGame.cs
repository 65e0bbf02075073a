/*
 * A save-file browser. GetSaveFileName maps a name to a .sav file in a Saves folder under the
 * local application data folder; the in-game save uses it too. StartDisplay lists the files there,
 * newest first by last write time. Loading the selection hides this window and hands the full path
 * to the game form.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

namespace AIWar.Windows
{
	/// <summary>
	/// Lists the saved games (newest first) and loads one through GameForm.DoLoadGame.
	/// </summary>
	public class LoadGame : MenuWindow
	{
		public static LoadGame Instance = new LoadGame();
		public const string SAVE_EXTENSION = ".sav";
		ListBox lstSaves;

		public LoadGame()
			: base(460, 420)
		{
			AddLabel(Language.Current.GetValue("TLoadGame"), 10, 10, 438, 24);
			lstSaves = Add(new ListBox(), 10, 38, 438, 290);
			lstSaves.DoubleClick += delegate { LoadSelected(); };
			AddButton(Language.Current.GetValue("TLoadGame"), 10, 338, 438, delegate { LoadSelected(); });
			AddButton(Language.Current.GetValue("Back"), 10, 378, 438, delegate { Hide(); StartGame.Instance.Show(); });
		}

		/// <summary>
		/// The file a save of this name goes to: the Saves folder in the game's data folder.
		/// </summary>
		public static string GetSaveFileName(string Name)
		{
			return Path.Combine(Path.Combine(Configuration.GetLocalApplicationDataFolder(), "Saves"), Name + SAVE_EXTENSION);
		}

		public void StartDisplay()
		{
			lstSaves.Items.Clear();
			string folder = Path.GetDirectoryName(GetSaveFileName("x"));
			// With no Saves folder yet, the list stays empty.
			if (Directory.Exists(folder))
			{
				string[] files = Directory.GetFiles(folder, "*" + SAVE_EXTENSION);
				// Comparing f2 against f1 reverses the order, so the most recently written file
				// comes first.
				Array.Sort(files, delegate(string f1, string f2) { return File.GetLastWriteTime(f2).CompareTo(File.GetLastWriteTime(f1)); });
				foreach (string file in files)
					lstSaves.Items.Add(Path.GetFileNameWithoutExtension(file));
			}
			Show();
		}

		void LoadSelected()
		{
			// Nothing is selected when the list is empty or untouched, so the button then does
			// nothing.
			if (lstSaves.SelectedItem == null)
				return;
			Hide();
			GameForm.Instance.DoLoadGame(GetSaveFileName((string)lstSaves.SelectedItem));
		}
	}
}
