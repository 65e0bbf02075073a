using System;
using System.Windows.Forms;
using System.Drawing;

namespace AIWar.Windows
{
	/// <summary>
	/// Shown over the game window while GameForm_Load prepares the game; the start menu or the licence window hides it.
	/// </summary>
	public class Splash : Form
	{
		public static Splash Instance = new Splash();
		Label lblStatus = new Label();

		public Splash()
		{
			this.FormBorderStyle = FormBorderStyle.None;
			this.StartPosition = FormStartPosition.Manual;
			this.ShowInTaskbar = false;
			this.BackColor = Color.Black;
			this.Size = new Size(512, 288);
			this.Text = Language.Current.GetValue("AIWar");
			if (GameForm.GameLogo != null)
			{
				this.BackgroundImage = GameForm.GameLogo;
				this.BackgroundImageLayout = ImageLayout.Zoom;
			}
			lblStatus.Dock = DockStyle.Bottom;
			lblStatus.Height = 32;
			lblStatus.TextAlign = ContentAlignment.MiddleCenter;
			lblStatus.ForeColor = Color.FromArgb(255, 253, 112);
			lblStatus.BackColor = Color.Black;
			Controls.Add(lblStatus);
		}

		public void SetLabelStatus(string Status)
		{
			lblStatus.Text = Status;
			Refresh();
		}
	}
}
