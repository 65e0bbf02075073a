/*
 * Shows one centred status line. SetStatusAndDoEvents brings the window to the front, repaints at
 * once and pumps pending window messages, so the text appears even while the caller keeps the UI
 * thread busy.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace AIWar.Windows
{
	/// <summary>
	/// Progress of loading, saving and syncing a game.
	/// </summary>
	public class GameLoading : MenuWindow
	{
		public static GameLoading Instance = new GameLoading();
		Label lblStatus;

		public GameLoading()
			: base(500, 80)
		{
			lblStatus = AddLabel("", 10, 10, 478, 58);
			lblStatus.TextAlign = ContentAlignment.MiddleCenter;
		}

		public void SetStatusAndDoEvents(string Status)
		{
			lblStatus.Text = Status;
			BringToFront();
			Refresh();
			Application.DoEvents();
		}
	}
}
