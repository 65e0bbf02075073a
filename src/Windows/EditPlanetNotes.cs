/*
 * A dialog for one planet's name and notes. StartDisplay must run first, because Save reads the
 * planet it stores. On OK the dialog hides and asks the game form for a rename only when the
 * trimmed name is new, then for a notes update.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace AIWar.Windows
{
	/// <summary>
	/// Edits the name and the notes of a planet (InputMode.PlanetNotes); the changes travel as SetPlanetName and SetPlanetNotes commands.
	/// </summary>
	public class EditPlanetNotes : MenuWindow
	{
		public static EditPlanetNotes Instance = new EditPlanetNotes();
		Label lblPlanet;
		TextBox txtName;
		TextBox txtNotes;
		Planet planet;

		public EditPlanetNotes()
			: base(460, 130)
		{
			lblPlanet = AddLabel("", 10, 10, 438, 22);
			txtName = Add(new TextBox(), 10, 34, 438, 24);
			txtNotes = Add(new TextBox(), 10, 64, 438, 24);
			AddButton(Language.Current.GetValue("OK"), 10, 94, 214, delegate { Save(); });
			AddButton(Language.Current.GetValue("Back"), 234, 94, 214, delegate { Hide(); });
		}

		public void StartDisplay(Planet Planet)
		{
			planet = Planet;
			lblPlanet.Text = Language.Header_notes + " " + Planet.Name;
			txtName.Text = Planet.Name;
			txtNotes.Text = Planet.Notes;
			Show();
			txtNotes.Focus();
		}

		void Save()
		{
			Hide();
			string name = txtName.Text.Trim();
			if (name != "" && name != planet.Name) // an empty name keeps the old one
			{
				GameCommand rename = GameCommand.Create(GameCommandType.SetPlanetName, false);
				rename.Fill(planet.PlanetNumber, name);
				GameForm.Instance.RequestGameCommand(rename);
			}
			// The notes command is requested on every OK, even when the text is unchanged, and
			// always after any rename.
			GameCommand command = GameCommand.Create(GameCommandType.SetPlanetNotes, false);
			command.Fill(planet.PlanetNumber, txtNotes.Text.Trim());
			GameForm.Instance.RequestGameCommand(command);
		}
	}
}
