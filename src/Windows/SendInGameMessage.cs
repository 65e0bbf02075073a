using System;
using System.Windows.Forms;
using System.Drawing;

namespace AIWar.Windows
{
	/// <summary>
	/// Types a chat line to the player's team during a game (GameForm.SendIngameChat).
	/// </summary>
	public class SendInGameMessage : MenuWindow
	{
		public static SendInGameMessage Instance = new SendInGameMessage();
		TextBox txtMessage;
		static readonly string[] VoicePhrases = { "you suck", "human failure", "avenger" }; // the insults of AIVoiceCommand, in its order

		public SendInGameMessage()
			: base(460, 100)
		{
			AddLabel(Language.DChatMessage, 10, 10, 438, 22);
			txtMessage = Add(new TextBox(), 10, 34, 438, 24);
			txtMessage.KeyDown += delegate(object sender, KeyEventArgs e)
			{
				if (e.KeyCode == Keys.Enter)
					Send();
				else if (e.KeyCode == Keys.Escape)
					Hide();
				else
					return;
				e.SuppressKeyPress = true;
			};
			AddButton(Language.Current.GetValue("Send"), 10, 64, 214, delegate { Send(); });
			AddButton(Language.Current.GetValue("Back"), 234, 64, 214, delegate { Hide(); });
		}

		public void StartDisplay()
		{
			txtMessage.Text = "";
			Show();
			txtMessage.Focus();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (!Visible && txtMessage != null && txtMessage.Focused)
				GameForm.Instance.Focus(); // Mono leaves the focus in the hidden text box, which would take the next Enter that opens the window
		}

		void Send()
		{
			string message = txtMessage.Text.Replace("|", "").Trim();
			Hide();
			if (message == "")
				return;
			GameForm form = GameForm.Instance;
			form.SendIngameChat(form.LocalPlayerNumber + "|" + form.players[form.LocalPlayerNumber].Name + ": " + message, true);
			int voiceCommand = Array.IndexOf(VoicePhrases, message.ToLowerInvariant());
			if (voiceCommand >= 0)
				form.SendAIVoiceCommand((AIVoiceCommand)voiceCommand); // the AI answers
		}
	}
}
