/*
 * StartDisplay copies GameForm.Instance.GameSettings into the check boxes and number boxes,
 * clamping each number to its box's range, then shows the window. OK writes every control back
 * into that same settings object and calls SaveToDisk, while Back only closes. Closing shows the
 * start menu again when the run status is still GameStart. The order of VolumeKeys must match both
 * the volumes array in StartDisplay and the indices read in Save.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace AIWar.Windows
{
	/// <summary>
	/// Edits GameForm.GameSettings (sound, music, volumes, autosave, network port, update check) and saves them.
	/// </summary>
	public class Settings : MenuWindow
	{
		/// <summary>
		/// Each key is the language key of a row label and, by its position, names the volume that
		/// row edits; a new entry needs matching lines in StartDisplay and Save.
		/// </summary>
		static readonly string[] VolumeKeys = { "VolumeMusic", "VolumeInterface", "VolumeWeapon", "VolumeExplosion", "VolumeVoice", "VolumeShipSounds", "VolumeAlerts" };
		public static Settings Instance = new Settings();
		CheckBox chkDisableSound, chkDisableMusic, chkKeepAutosaves, chkCheckForUpdates;
		NumericUpDown[] numVolumes = new NumericUpDown[VolumeKeys.Length];
		NumericUpDown numAutosaveInterval, numNetworkPort;

		public Settings()
			: base(400, 440)
		{
			chkDisableSound = AddCheck(Language.Current.GetValue("SettingsDisableSound"), 10, 10, 378);
			chkDisableMusic = AddCheck(Language.Current.GetValue("SettingsDisableMusic"), 10, 38, 378);
			for (int i = 0; i < VolumeKeys.Length; i++)
				numVolumes[i] = AddRow(VolumeKeys[i], 0, 100, 66 + i * 28);
			numAutosaveInterval = AddRow("SettingsAutosaveInterval", 0, 240, 262);
			chkKeepAutosaves = AddCheck(Language.Current.GetValue("SettingsKeepAutosaves"), 10, 290, 378);
			// The box accepts only 1024 to 65535, so a stored port outside that range is clamped
			// when shown and saved clamped.
			numNetworkPort = AddRow("SettingsNetworkPort", 1024, 65535, 318);
			AddTip(numNetworkPort, Tip.SettingsNetworkHelp);
			chkCheckForUpdates = AddCheck(Language.Current.GetValue("SettingsCheckForUpdates"), 10, 346, 378);
			AddButton(Language.Current.GetValue("OK"), 10, 396, 184, delegate { Save(); CloseWindow(); });
			AddButton(Language.Current.GetValue("Back"), 204, 396, 184, delegate { CloseWindow(); });
		}

		NumericUpDown AddRow(string Key, int Min, int Max, int Y)
		{
			AddLabel(Language.Current.GetValue(Key), 10, Y + 2, 250, 22);
			return AddNumber(Min, Max, 270, Y, 118);
		}

		public void StartDisplay()
		{
			GameSettings s = GameForm.Instance.GameSettings;
			chkDisableSound.Checked = s.DisableSound;
			chkDisableMusic.Checked = s.DisableMusic;
			int[] volumes = { s.MusicVolume, s.InterfaceVolume, s.WeaponVolume, s.ExplosionVolume, s.VoiceVolume, s.ShipSoundsVolume, s.AlertsVolume };
			for (int i = 0; i < volumes.Length; i++)
				ShowNumber(numVolumes[i], volumes[i]);
			ShowNumber(numAutosaveInterval, s.AutosaveInterval);
			chkKeepAutosaves.Checked = s.KeepAutosaves;
			ShowNumber(numNetworkPort, s.NetworkPort);
			chkCheckForUpdates.Checked = s.AutomaticallyCheckForUpdates;
			Show();
		}

		static void ShowNumber(NumericUpDown Number, int Value)
		{
			// A stored volume of 150 shows as 100 and a port of 80 shows as 1024, since setting
			// Value outside Minimum and Maximum would throw.
			decimal shown = Math.Max(Number.Minimum, Math.Min(Number.Maximum, Value));
			Number.Text = shown.ToString(); // Value alone would leave a text that was typed but not taken, and take it when read
			Number.Value = shown;
		}

		void Save()
		{
			GameSettings s = GameForm.Instance.GameSettings;
			s.DisableSound = chkDisableSound.Checked;
			s.DisableMusic = chkDisableMusic.Checked;
			s.MusicVolume = (int)numVolumes[0].Value;
			s.InterfaceVolume = (int)numVolumes[1].Value;
			s.WeaponVolume = (int)numVolumes[2].Value;
			s.ExplosionVolume = (int)numVolumes[3].Value;
			s.VoiceVolume = (int)numVolumes[4].Value;
			s.ShipSoundsVolume = (int)numVolumes[5].Value;
			s.AlertsVolume = (int)numVolumes[6].Value;
			s.AutosaveInterval = (int)numAutosaveInterval.Value;
			s.KeepAutosaves = chkKeepAutosaves.Checked;
			s.NetworkPort = (int)numNetworkPort.Value;
			s.AutomaticallyCheckForUpdates = chkCheckForUpdates.Checked;
			s.SaveToDisk();
		}

		void CloseWindow()
		{
			Hide();
			// Starting a game from the start menu hides that menu before Settings opens, so it has
			// to be shown again here; during a game closing only hides.
			if (GameForm.Instance.RunStatus == RunStatus.GameStart)
				StartGame.Instance.Show();
		}
	}
}
