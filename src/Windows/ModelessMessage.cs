/*
 * Keeps one shared 500×260 window; StartDisplay fills the caption and text and shows it, and OK
 * only hides it, with nothing reported back.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace AIWar.Windows
{
	/// <summary>
	/// A message that does not block the game loop (GameForm.ShowModelessPopup).
	/// </summary>
	public class ModelessMessage : MenuWindow
	{
		public static ModelessMessage Instance = new ModelessMessage();
		Label lblCaption;
		Label lblText;

		public ModelessMessage()
			: base(500, 260)
		{
			// The width of 478 leaves a 10-pixel margin on the left and 12 on the right of the
			// 500-pixel window.
			lblCaption = AddLabel("", 10, 10, 478, 24);
			lblCaption.Font = new Font(Font, FontStyle.Bold);
			lblText = AddLabel("", 10, 40, 478, 170);
			AddButton(Language.Current.GetValue("OK"), 190, 218, 120, delegate { Hide(); });
		}

		public void StartDisplay(string Text, string Caption)
		{
			lblCaption.Text = Caption;
			lblText.Text = Text;
			Show();
		}
	}
}
