using System;
using System.Text;

namespace AIWar
{
	/// <summary>
	/// A page of the in-game journal (introduction, suggested missions, epilogue ...).
	/// </summary>
	public class JournalEntry
	{
		public JournalEntryType Type;
		public int GameSecond;
		public string Title;
		public string Text;

		public JournalEntry(JournalEntryType Type, int GameSecond, string Title, string Text)
		{
			this.Type = Type;
			this.GameSecond = GameSecond;
			this.Title = Title;
			this.Text = Text;
		}

		/// <summary>
		/// Title and text are free text (several lines), so they travel base64-encoded.
		/// </summary>
		public string CreateStateString()
		{
			return (int)Type + "," + GameSecond + "," + Convert.ToBase64String(Encoding.UTF8.GetBytes(Title)) + "," +
				Convert.ToBase64String(Encoding.UTF8.GetBytes(Text));
		}

		public static JournalEntry ReadFromStateString(string StateString)
		{
			string[] pieces = StateString.Split(',');
			if (pieces.Length < 4)
				return null;
			return new JournalEntry((JournalEntryType)Convert.ToInt32(pieces[0]), Convert.ToInt32(pieces[1]),
				Encoding.UTF8.GetString(Convert.FromBase64String(pieces[2])), Encoding.UTF8.GetString(Convert.FromBase64String(pieces[3])));
		}
	}
}
