using System;
using System.Windows.Forms;
using System.Drawing;

namespace AIWar.Windows
{
	/// <summary>
	/// What the menu windows share: the game's black look and font, MenuButtons, tips,
	/// and a place in the middle of the game window (GameForm.SetControlToCenterOfThis).
	/// </summary>
	public class MenuWindow : System.Windows.Forms.UserControl
	{
		public MenuWindow(int Width, int Height)
		{
			this.Visible = false;
			this.BackColor = Color.Black;
			this.ForeColor = Color.FromArgb(255, 253, 112);
			this.BorderStyle = BorderStyle.FixedSingle;
			if (Direct3DRenderer.fontFamilyMain == null)
				Direct3DRenderer.InitFonts(true);
			this.Font = new Font(Direct3DRenderer.fontFamilyMain, Direct3DRenderer.TipWindowTextSize, GraphicsUnit.Pixel);
			this.Size = new Size(Width, Height);
			GameForm.Instance.SetControlToCenterOfThis(this, true);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (Visible)
			{
				GameForm.Instance.SetControlToCenterOfThis(this, false);
				BringToFront();
			}
		}

		protected T Add<T>(T Control, int X, int Y, int Width, int Height) where T : Control
		{
			Control.SetBounds(X, Y, Width, Height);
			Controls.Add(Control);
			return Control;
		}

		protected Label AddLabel(string Text, int X, int Y, int Width, int Height)
		{
			Label label = Add(new Label(), X, Y, Width, Height);
			label.Text = Text;
			return label;
		}

		protected MenuButton AddButton(string Text, int X, int Y, int Width, EventHandler Click)
		{
			MenuButton button = Add(new MenuButton(), X, Y, Width, 32);
			button.Text = Text;
			button.Click += Click;
			return button;
		}

		protected CheckBox AddCheck(string Text, int X, int Y, int Width)
		{
			CheckBox check = Add(new CheckBox(), X, Y, Width, 22);
			check.Text = Text;
			return check;
		}

		protected NumericUpDown AddNumber(int Min, int Max, int X, int Y, int Width)
		{
			NumericUpDown number = Add(new NumericUpDown(), X, Y, Width, 22);
			number.Minimum = Min;
			number.Maximum = Max;
			return number;
		}

		/// <summary>
		/// Shows the tip of TipWindow while the mouse is over the control (TipWindow's cycle runs in GameForm.RunNextCycle);
		/// over a list, the tip is about the item under the mouse.
		/// </summary>
		protected void AddTip(Control Source, Tip Tip)
		{
			TipData data = new TipData(Tip, Source.Left > Width / 2 ? TipSide.Left : TipSide.Right);
			Source.MouseMove += delegate
			{
				ScheduledTipData tip = new ScheduledTipData(data, false, null, -1, Source);
				ListBox list = Source as ListBox;
				if (list != null)
				{
					int index = list.IndexFromPoint(list.PointToClient(Cursor.Position));
					tip.SourceValue = index >= 0 ? list.Items[index].ToString() : "";
				}
				TipWindow.Instance.SetScheduledDisplay(tip);
			};
			Source.MouseLeave += delegate { TipWindow.Instance.SetScheduledDisplay(new ScheduledTipData(true)); };
		}
	}
}
