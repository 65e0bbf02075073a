/*
 * Lists the human players of the running game as Player objects, and lets the host disconnect one
 * through the game form. The Format handler renders each player as its name, plus a marker when
 * not connected. The kick button is enabled only on the host, and its handler skips the local
 * player.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace AIWar.Windows
{
	/// <summary>
	/// The human players of the running game; the host can disconnect a human player (GameForm.KickPlayer).
	/// </summary>
	public class GameEditPlayers : MenuWindow
	{
		public static GameEditPlayers Instance = new GameEditPlayers();
		ListBox lstPlayers;
		MenuButton btnKick;

		public GameEditPlayers()
			: base(400, 330)
		{
			lstPlayers = Add(new ListBox(), 10, 10, 378, 230);
			btnKick = AddButton(Language.Current.GetValue("KickPlayer"), 10, 248, 378, delegate
			{
				Player p = lstPlayers.SelectedItem as Player;
				if (p != null && p.Number != GameForm.Instance.LocalPlayerNumber)
					GameForm.Instance.KickPlayer(p.Number);
			});
			AddButton(Language.Current.GetValue("Back"), 10, 288, 378, delegate { Hide(); });
			lstPlayers.FormattingEnabled = true;
			lstPlayers.Format += delegate(object sender, ListControlConvertEventArgs e)
			{
				Player p = (Player)e.ListItem;
				e.Value = p.Name + (p.IsConnected ? "" : "   " + Language.Score_NotConn);
			};
		}

		public void StartDisplay()
		{
			// The list is rebuilt on each display, so it follows joins and disconnects since the
			// last one.
			lstPlayers.Items.Clear();
			foreach (Player p in GameForm.Instance.players)
				if (p.Type == PlayerType.Player)
					lstPlayers.Items.Add(p);
			btnKick.Enabled = GameForm.Instance.IsGameHost;
			Show();
		}
	}
}
