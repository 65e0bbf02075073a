using System;
using Microsoft.Win32;

namespace AIWar
{
	/// <summary>
	/// Keeps the game's registry keys (install folder and version) up to date at start-up.
	/// </summary>
	public class RegistryBroker
	{
		public static RegistryBroker Instance = new RegistryBroker();
		private const string KEY_PATH = "Software\\AIWar";

		public void InitializeKeys()
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KEY_PATH))
			{
				key.SetValue("InstallPath", AppDomain.CurrentDomain.BaseDirectory);
				key.SetValue("Version", GameForm.Instance.GameVersion);
			}
		}
	}
}
