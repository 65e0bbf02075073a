/*
 * Builds a menu window whose buttons ask the game's update controllers whether a newer version
 * exists, either one controller per button or all three at once. Check asks a controller only
 * while its button is enabled, and returns either a localized line naming that button or an empty
 * string. Report puts the joined lines into the status label, or a none-found message when the
 * text is empty. CheckAllUpdates also shows the window when something was found, so it can run
 * while the window is closed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Kjs.AppLife.Update.Controller;

namespace AIWar.Windows
{
	/// <summary>
	/// Asks the three update controllers of GameForm (the game, its beta, the Zenith expansion) for a newer version.
	/// </summary>
	public class Updates : MenuWindow
	{
		public static Updates Instance = new Updates();
		public MenuButton btnAIWar;
		MenuButton btnBeta;
		MenuButton btnZenith;
		Label lblStatus;

		public Updates()
			: base(420, 290)
		{
			AddTip(AddButton(Language.Current.GetValue("TCheckForUpdates"), 10, 10, 398, delegate { CheckAllUpdates(); }), Tip.UpdatesCheckForUpdates);
			btnAIWar = AddButton(Language.Current.GetValue("TUpdatesAIWar"), 10, 50, 398, delegate { Report(Check(btnAIWar, GameForm.Instance.updateControllerAIWar)); });
			btnBeta = AddButton(Language.Current.GetValue("TUpdatesBeta"), 10, 90, 398, delegate { Report(Check(btnBeta, GameForm.Instance.updateControllerBeta)); });
			btnZenith = AddButton(Language.Current.GetValue("TUpdatesZenith"), 10, 130, 398, delegate { Report(Check(btnZenith, GameForm.Instance.updateControllerZenith)); });
			AddTip(btnAIWar, Tip.UpdatesAIWar);
			AddTip(btnBeta, Tip.UpdatesBeta);
			AddTip(btnZenith, Tip.UpdatesZenith);
			btnAIWar.Enabled = !GameForm.IS_STEAM_VERSION; // Steam updates the game itself
			// The Zenith check is enabled only when expansion status key 1 exists and is Available
			// or TrialOnly. ContainsKey runs first, so a missing key leaves the button disabled
			// instead of throwing.
			btnZenith.Enabled = GameForm.ExpansionStatuses.ContainsKey(1) && (GameForm.ExpansionStatuses[1] == ExpansionsStatus.Available || GameForm.ExpansionStatuses[1] == ExpansionsStatus.TrialOnly);
			lblStatus = AddLabel("", 10, 170, 398, 70);
			AddButton(Language.Current.GetValue("Back"), 10, 248, 398, delegate
			{
				Hide();
				if (GameForm.Instance.RunStatus == RunStatus.GameStart)
					StartGame.Instance.Show();
			});
		}

		/// <summary>
		/// Checks every enabled controller; shows the window when one has an update, or when it is already open.
		/// </summary>
		public void CheckAllUpdates()
		{
			string found = Check(btnAIWar, GameForm.Instance.updateControllerAIWar) + Check(btnBeta, GameForm.Instance.updateControllerBeta)
				+ Check(btnZenith, GameForm.Instance.updateControllerZenith);
			Report(found);
			// An empty result only updates the label. Only a found update brings the window up.
			if (found != "")
				Show();
		}

		string Check(MenuButton Button, UpdateController Controller)
		{
			if (Button.Enabled && Controller.CheckForUpdate())
				return Language.Current.GetValue("UpdatesFound") + " " + Button.Text + Environment.NewLine;
			return "";
		}

		void Report(string Found)
		{
			lblStatus.Text = Found == "" ? Language.Current.GetValue("UpdatesNoneFound") : Found;
		}
	}
}
