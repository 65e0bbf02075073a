/*
 * Keeps one shared window that asks a yes/no question. StartDisplay fills the caption and text
 * labels, stores the callback and shows the window. Either button hides it and then passes true
 * (Yes) or false (No) to the stored callback, if there is one.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace AIWar.Windows
{
	/// <summary>
	/// A yes/no question that does not block the game loop (GameForm.ShowConfirmPopup); the answer goes to the callback.
	/// </summary>
	public class ModelessConfirm : MenuWindow
	{
		public static ModelessConfirm Instance = new ModelessConfirm(500, 220);
		Label lblCaption;
		Label lblText;
		ModelessConfirmResult resultEvent;

		protected ModelessConfirm(int Width, int Height)
			: base(Width, Height)
		{
			lblCaption = AddLabel("", 10, 10, Width - 22, 24);
			lblCaption.Font = new Font(Font, FontStyle.Bold);
			lblText = AddLabel("", 10, 40, Width - 22, Height - 90);
			AddButton(Language.Yes, Width / 2 - 130, Height - 42, 120, delegate { Answer(true); });
			AddButton(Language.No, Width / 2 + 10, Height - 42, 120, delegate { Answer(false); });
		}

		public void StartDisplay(string Text, string Caption, ModelessConfirmResult ResultEvent)
		{
			lblCaption.Text = Caption;
			lblText.Text = Text;
			// Only one callback is kept, so a second StartDisplay before an answer replaces the
			// first one's callback.
			resultEvent = ResultEvent;
			Show();
		}

		void Answer(bool Confirmed)
		{
			// Hiding before the callback means a callback that calls StartDisplay again leaves the
			// window shown.
			Hide();
			if (resultEvent != null)
				resultEvent(Confirmed);
		}
	}
}
