/*
 * Starts the languages the way a windowed start would. It then checks that every Language file was
 * found and that the keys asked for at start, and some unit names, resolve. IsUILess is a static
 * that other tests set, so it is switched off only here and restored in the finally block.
 */
using System.Linq;
using System.Reflection;
using AIWar;
using Xunit;

namespace AIWar.Tests
{
	public class DataTests
	{
		[Fact]
		public void LanguageFilesBesideTheExeHoldTheKeysTheStartAsksFor()
		{
			bool uiLess = GameForm.IsUILess;
			GameForm.IsUILess = false;
			try
			{
				Language.Initialize("en");
				// Every public static field of type Language is checked, and the field's name
				// serves as the failure message.
				foreach (FieldInfo file in typeof(Language).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(Language)))
					Assert.True(((Language)file.GetValue(null)).WasFileOpened, file.Name);
				Assert.Equal("Trial", Language.Trial); // pulled once by InitializeFromCurrent
				foreach (string key in new[] { "AIWar", "Start_Sounds", "Start_Music", "Start_Images", "errImageLoadT", "SteamNotRunning", "TQuitGame" })
					Assert.DoesNotContain("MISSING LOCALIZATION:", Language.Current.GetValue(key));
				Assert.Equal("Fighter Mark II", Language.CurrentShips.GetValue("FighterII_Full"));
				Assert.Equal("Fighter", Language.CurrentShipTypes.GetValue(ShipType.Fighter.ToString()));
			}
			finally
			{
				GameForm.IsUILess = uiLess;
			}
		}
	}
}
