using System;
using System.Windows.Forms;
using System.Drawing;

namespace AIWar.Windows
{
	/// <summary>
	/// Joins a game: lists the hosts that LAN discovery finds (NetworkClientWrapper), or takes a typed address,
	/// and connects to it (GameForm.TryConnection); the host's answer opens the Lobby.
	/// </summary>
	public class FindLANGames : MenuWindow
	{
		public static FindLANGames Instance = new FindLANGames();
		ListBox lstHosts;
		TextBox txtAddress;
		Label lblStatus;

		public FindLANGames()
			: base(460, 400)
		{
			AddLabel(Language.Current.GetValue("TJoinGame"), 10, 10, 438, 22);
			lstHosts = Add(new ListBox(), 10, 34, 438, 200);
			lstHosts.SelectedIndexChanged += delegate
			{
				if (lstHosts.SelectedItem != null)
					txtAddress.Text = lstHosts.SelectedItem.ToString().Split(' ')[0];
			};
			lstHosts.DoubleClick += delegate { Join(); };
			AddLabel(Language.Current.GetValue("JoinAddress"), 10, 242, 140, 22);
			txtAddress = Add(new TextBox(), 150, 240, 298, 24);
			lblStatus = AddLabel("", 10, 270, 438, 40);
			AddButton(Language.Current.GetValue("TJoinGame"), 10, 316, 214, delegate { Join(); });
			AddButton(Language.Current.GetValue("JoinRefresh"), 234, 316, 214, delegate { StartDiscovery(); });
			AddButton(Language.Current.GetValue("Back"), 10, 356, 438, delegate
			{
				StopDiscovery();
				NetworkClientWrapper.Instance.ShutDown(false);
				Hide();
				StartGame.Instance.Show();
			});
		}

		public void StartDisplay()
		{
			txtAddress.Text = GameForm.Instance.GameSettings.LastManualServerIP;
			lblStatus.Text = "";
			StartDiscovery();
			Show();
		}

		void StartDiscovery()
		{
			lstHosts.Items.Clear();
			NetworkClientWrapper.Instance.IsDiscovering = true;
		}

		public void StopDiscovery()
		{
			NetworkClientWrapper.Instance.IsDiscovering = false;
		}

		/// <summary>
		/// A host answered the discovery: its address and what it is doing (GameForm.GetDiscoveryStatus on the host).
		/// </summary>
		public void AddDiscoveredHost(string Address, string Status)
		{
			string item = Address + "   " + Status;
			if (!lstHosts.Items.Contains(item))
				lstHosts.Items.Add(item);
		}

		void Join()
		{
			string address = txtAddress.Text.Trim();
			if (address == "")
				return;
			GameForm.Instance.GameSettings.LastManualServerIP = address;
			GameForm.Instance.GameSettings.SaveToDisk();
			lblStatus.Text = Language.Current.GetValue("JoinConnecting") + " " + address;
			GameForm.Instance.TryConnection(this, EventArgs.Empty);
		}
	}
}
