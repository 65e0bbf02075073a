/*
 * Showing this window hides the splash screen. OK checks the trimmed key with the game form and
 * either shows an error or stores and saves the key. Trial mode is then cleared unless an
 * expansion trial is running. A valid key, like the trial button, ends in Continue, which shows
 * the start menu.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace AIWar.Windows
{
	/// <summary>
	/// Asks for a licence key at start when none valid is stored; without one the game goes on in trial mode.
	/// </summary>
	public class LicenseKey : MenuWindow
	{
		public static LicenseKey Instance = new LicenseKey();
		TextBox txtKey;
		Label lblStatus;

		public LicenseKey()
			: base(460, 200)
		{
			AddLabel(Language.Current.GetValue("LicenseKeyEnter"), 10, 10, 438, 44);
			txtKey = Add(new TextBox(), 10, 60, 438, 24);
			lblStatus = AddLabel("", 10, 92, 438, 50);
			AddButton(Language.Current.GetValue("OK"), 10, 152, 200, delegate { CheckKey(); });
			AddButton(Language.Current.GetValue("LicenseKeyTrial"), 248, 152, 200, delegate { Continue(); });
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (Visible)
				Splash.Instance.Hide();
		}

		void CheckKey()
		{
			string key = txtKey.Text.Trim();
			// An invalid key leaves the window open with an error line and changes no settings.
			if (!GameForm.Instance.IsValidLicenseKey(key))
			{
				lblStatus.Text = Language.Current.GetValue("LicenseKeyInvalid");
				return;
			}
			GameForm.Instance.GameSettings.LicenseKey = key;
			GameForm.Instance.GameSettings.SaveToDisk();
			if (!GameForm.IsExpansionTrial)
			{
				GameForm.IsTrialMode = false;
				// Removes every occurrence of "Trial" from the version text, not only a suffix.
				GameForm.Instance.GameVersion = GameForm.Instance.GameVersion.Replace("Trial", "");
			}
			Continue();
		}

		void Continue()
		{
			Hide();
			StartGame.Instance.Show();
		}
	}
}
