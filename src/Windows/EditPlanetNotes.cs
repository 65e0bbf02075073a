using System;
using System.Windows.Forms;
using System.Drawing;

namespace AIWar.Windows
{
	/// <summary>
	/// Edits the notes of a planet (InputMode.PlanetNotes); the change travels as a SetPlanetNotes command.
	/// </summary>
	public class EditPlanetNotes : MenuWindow
	{
		public static EditPlanetNotes Instance = new EditPlanetNotes();
		Label lblPlanet;
		TextBox txtNotes;
		Planet planet;

		public EditPlanetNotes()
			: base(460, 100)
		{
			lblPlanet = AddLabel("", 10, 10, 438, 22);
			txtNotes = Add(new TextBox(), 10, 34, 438, 24);
			AddButton(Language.Current.GetValue("OK"), 10, 64, 214, delegate { Save(); });
			AddButton(Language.Current.GetValue("Back"), 234, 64, 214, delegate { Hide(); });
		}

		public void StartDisplay(Planet Planet)
		{
			planet = Planet;
			lblPlanet.Text = Language.Header_notes + " " + Planet.Name;
			txtNotes.Text = Planet.Notes;
			Show();
			txtNotes.Focus();
		}

		void Save()
		{
			Hide();
			GameCommand command = GameCommand.Create(GameCommandType.SetPlanetNotes, false);
			command.Fill(planet.PlanetNumber, txtNotes.Text.Trim());
			GameForm.Instance.RequestGameCommand(command);
		}
	}
}
