/*
 * Loads localized interface text from XML files into per-category lookup tables and exposes it
 * through static instances and static string fields. Initialize builds one Language per category
 * file, such as main, ships or techs. Each constructor merges ln elements, keyed by their id
 * attribute, from a shared translation file and a language-specific file, first from the base
 * install and then from each expansion whose status is TrialOnly or Available.
 * InitializeFromCurrent must run after Current exists, because it moves many entries out of
 * Current into the static fields. A lookup that finds nothing returns an empty string in UI-less
 * mode, and otherwise returns a marker string and logs the id once.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

namespace AIWar
{
	/// <summary>
	/// Each instance owns one category's id-to-text map. The static fields hold the active instance
	/// for each category, so calling Initialize again replaces every category instance with one
	/// built for the new language set.
	/// </summary>
	public class Language
	{
		/// <summary>
		/// Instance for the main file. InitializeFromCurrent reads and removes the ids it copies,
		/// so those strings are reached through the static fields below and no longer through this
		/// instance.
		/// </summary>
		public static Language Current = null;
		/// <summary>
		/// Each of these holds the instance for the category file named in Initialize. All stay
		/// null until Initialize runs, so calling GetValue on one before then throws
		/// NullReferenceException.
		/// </summary>
		public static Language CurrentShips = null;
		public static Language CurrentShipTypes = null;
		public static Language CurrentAITypes = null;
		public static Language CurrentMapStyles = null;
		public static Language CurrentGalaxyDisplay = null;
		public static Language CurrentTutorialSteps = null;
		public static Language CurrentTechs = null;
		public static Language CurrentAIMods = null;
		public static Language CurrentAIPlots = null;
		public static Language CurrentMinorFactions = null;
		public static Language CurrentMinimapDisplay = null;
		public static Language CurrentGalaxyDisplayFilter = null;
		public static Language CurrentAchievements = null;
		public static Language CurrentActionStatus = null;
		public static Language CurrentJournalStrings = null;

		/// <summary>
		/// Log path shared by all instances. OpenLanguageFile and lookups that miss append to it.
		/// Initialize fills it only while it is still empty, so a path set before Initialize is
		/// kept.
		/// </summary>
		public static string LanguageErrorsFile = "";
		/// <summary>
		/// Running total of words read across all instances, counted only when GameForm.TestMode is
		/// on. Nothing in this class resets it, so a second Initialize adds to the earlier total.
		/// </summary>
		public static int WordsLoaded = 0;

		/// <summary>
		/// Folder name under Language that holds the language-specific files. Translation files
		/// ignore it.
		/// </summary>
		public string LanguageName = "";
		/// <summary>
		/// Base file name without extension. Expansion files put the expansion number in front of
		/// it, so "main" for expansion 1 is read from 1main.xml.
		/// </summary>
		public string LanguageFile = "";
		/// <summary>
		/// Set as soon as any language-specific file loads as XML, even if it has no root element.
		/// It stays false when every such file is missing or fails to parse.
		/// </summary>
		public bool WasFileOpened = false;
		/// <summary>
		/// Once set, later language-specific files only fill ids not already present, so
		/// translation text wins over them. It stays true for the rest of the constructor,
		/// including the expansion files.
		/// </summary>
		public bool HasLoadedTrans = false;

		/// <summary>
		/// Merged id-to-text map for this category. OpenLanguageFile fills it and GetValueOnce
		/// shrinks it. Keys use the default ordinal, case-sensitive string comparison.
		/// </summary>
		Dictionary<string, string> valuesDictionary = new Dictionary<string, string>();
		/// <summary>
		/// Ids already reported as missing, so each one is logged at most once per instance. Only
		/// the keys matter; the bool value is always true.
		/// </summary>
		Dictionary<string, bool> missingValues = new Dictionary<string, bool>();

		/// <summary>
		/// Loads the base files first, then each usable expansion's files. An id that is already
		/// present is either skipped or rejected as a duplicate, so whichever file adds an id first
		/// keeps its text, and the base files win over expansions.
		/// </summary>
		public Language(string LanguageName, string LanguageFile, bool IncludeInUILess)
		{
			this.LanguageName = LanguageName;
			this.LanguageFile = LanguageFile;
			// In UI-less mode only categories built with IncludeInUILess true load anything. The
			// rest keep an empty map, and their lookups return an empty string because GetValue
			// checks IsUILess before logging.
			if (GameForm.IsUILess && !IncludeInUILess)
				return;
			// Only the presence of this marker file matters, not its contents. When it exists, the
			// base language-specific file is never opened and only translation text is used.
			bool OnlyTrans = File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"\Language\trans\transonly.txt");
            // The translation file is read first, so HasLoadedTrans is already set when the
            // language-specific file is merged, and the translation keeps precedence over it.
            OpenLanguageFile(0, true);
			if (!OnlyTrans)
				OpenLanguageFile(0, false);
			// The enumeration order of ExpansionStatuses decides the order expansions are merged,
			// and so which expansion keeps an id that several of them define.
			foreach (KeyValuePair<int, ExpansionsStatus> pair in GameForm.ExpansionStatuses)
			{
				ExpansionsStatus status = pair.Value;
				// An expansion with any other status has none of its files read.
				if (status == ExpansionsStatus.TrialOnly || status == ExpansionsStatus.Available)
				{
					// Each expansion has its own marker file, checked independently of the base
					// marker. The OnlyTrans result for the base install is overwritten here.
					OnlyTrans = File.Exists(AppDomain.CurrentDomain.BaseDirectory + @"\Expansions\" + pair.Key + @"\Language\trans\transonly.txt");
					OpenLanguageFile(pair.Key, true);
					if (!OnlyTrans)
						OpenLanguageFile(pair.Key, false);
				}
			}
		}
		/// <summary>
		/// Reads one XML file into valuesDictionary. When Trans is true the file comes from the
		/// shared trans folder; otherwise it comes from the folder named by LanguageName. An
		/// ExpansionNumber of 0 or less means the base install, and a positive number reads from
		/// Expansions\N with N in front of the file name. A file that cannot be found or parsed
		/// adds nothing and throws nothing.
		/// </summary>
		void OpenLanguageFile(int ExpansionNumber, bool Trans)
		{
			string filename;
			if (Trans)
			{
				// For LanguageFile "techs" and expansion 2, this gives BaseDirectory +
				// \Expansions\2\Language\trans\2techs.xml.
				if (ExpansionNumber <= 0)
					filename = AppDomain.CurrentDomain.BaseDirectory + @"\Language\trans\" + LanguageFile + ".xml";
				else
					filename = AppDomain.CurrentDomain.BaseDirectory + @"\Expansions\" + ExpansionNumber + @"\Language\trans\" + ExpansionNumber + LanguageFile + ".xml";
			}
			else
			{
				// For LanguageName "English" and LanguageFile "main" in the base install, this
				// gives BaseDirectory + \Language\English\main.xml.
				if (ExpansionNumber <= 0)
					filename = AppDomain.CurrentDomain.BaseDirectory + @"\Language\" + LanguageName + @"\" + LanguageFile + ".xml";
				else
					filename = AppDomain.CurrentDomain.BaseDirectory + @"\Expansions\" + ExpansionNumber + @"\Language\" + LanguageName + @"\" + ExpansionNumber + LanguageFile + ".xml";
			}
			// Paths are written with backslashes and converted here, so on a system whose
			// separator is '/', every backslash in the path becomes '/'.
			filename = filename.Replace('\\', Path.DirectorySeparatorChar);
			// Only a missing base language-specific file is logged. A missing translation file or
			// expansion file returns silently.
			if (!File.Exists(filename))
			{
				if (ExpansionNumber <= 0 && !Trans)
					File.AppendAllText(LanguageErrorsFile, System.DateTime.Now + Environment.NewLine + "-----------------------------------" + "Missing file: " + filename + Environment.NewLine);
				return;
			}

			XmlDocument doc = null;
			XmlElement root = null;

			// Any exception from Load, such as malformed XML, is caught here. Only failures of
			// language-specific files are logged.
			try
			{
				doc = new XmlDocument();
				doc.Load(filename);
				root = doc.DocumentElement;
			}
			catch
			{
				if (!Trans)
					File.AppendAllText(LanguageErrorsFile, System.DateTime.Now + Environment.NewLine + "-----------------------------------" + "Error Opening file: " + filename + Environment.NewLine);
				return;
			}
			// The flag is set as soon as Load succeeds, before the root check below. A file that
			// loads but has no root element still counts as opened.
			if (Trans)
				HasLoadedTrans = true;
			else
                WasFileOpened = true;
			// Unlike the two earlier failures, this one is logged for translation files as well.
			if (root == null)
			{
				File.AppendAllText(LanguageErrorsFile, System.DateTime.Now + Environment.NewLine + "-----------------------------------" + "Missing root xml element in file: " + filename + Environment.NewLine);
				return;
			}

			// Word counting splits on these characters and drops empty pieces. For example, "Build
			// a ship-yard." gives Build, a, ship and yard, so 4 words.
			char[] SplitChars = new char[] { ' ', '.', ',', '-' };
			// GetElementsByTagName matches ln elements at any depth below the root, not only
			// direct children. Each match is expected to carry an id attribute.
			foreach (XmlNode childNode in root.GetElementsByTagName("ln"))
			{
				// The try covers one element at a time, so a bad or duplicate entry is logged and
				// the rest of the file still loads.
				try
				{
					// Translation entries go through Add, and so do language-specific entries when
					// no translation has loaded. Add throws on an id that is already present; the
					// catch below logs it and the first value stays.
					if (Trans || !HasLoadedTrans)
					{
						// The stored text is normalized by FormatInnerText, but words are counted
						// from the raw InnerText.
						valuesDictionary.Add(childNode.Attributes["id"].Value, FormatInnerText(childNode.InnerText));
						if (GameForm.TestMode)
							WordsLoaded += childNode.InnerText.Split(SplitChars, StringSplitOptions.RemoveEmptyEntries).Length;
					}
					else if (!valuesDictionary.ContainsKey(childNode.Attributes["id"].Value))
					{
						// After a translation file has loaded, language-specific entries only fill
						// ids it did not define. An id that is already present is skipped here
						// without any log entry.
						valuesDictionary.Add(childNode.Attributes["id"].Value, FormatInnerText(childNode.InnerText));
						if (GameForm.TestMode)
							WordsLoaded += childNode.InnerText.Split(SplitChars, StringSplitOptions.RemoveEmptyEntries).Length;
					}
				}
				catch (Exception EEE)
				{
					// The log entry names the id and the source file and includes the full
					// exception text.
					File.AppendAllText(LanguageErrorsFile, System.DateTime.Now + Environment.NewLine + "-----------------------------------" + "Error adding " + childNode.Attributes["id"].Value + "(" + filename + "): " + EEE + Environment.NewLine);
				}
			}
		}
		/// <summary>
		/// Turns every line break into a lone \n and every tab into five spaces, but only when the
		/// text contains \r or \n. Single-line text comes back unchanged, tabs included. For
		/// example, "A\r\n\tB" becomes "A\n     B", while "A\tB" stays as it is.
		/// </summary>
		public string FormatInnerText(string InnerText)
		{
			// Replacing "\r\n" before a lone "\r" keeps a Windows line break as one \n instead of
			// two. "\n\r" is folded the same way, so "A\n\rB" becomes "A\nB".
			if (InnerText.IndexOf('\r') >= 0 || InnerText.IndexOf('\n') >= 0)
				return InnerText.Replace("\r\n", "\n").Replace("\n\r", "\n").Replace("\r", "\n").Replace("\t", "     ");
			return InnerText;
		}

		/// <summary>
		/// Reports whether the id is present, without logging. An id already taken by GetValueOnce
		/// reports false.
		/// </summary>
		public bool Contains(string ID)
		{
			return valuesDictionary.ContainsKey(ID);
		}
		/// <summary>
		/// Returns the stored text and leaves it in place, so repeated calls give the same value.
		/// On a miss it returns an empty string in UI-less mode, and otherwise "MISSING
		/// LOCALIZATION:" followed by the id, so absent text shows up visibly on screen.
		/// </summary>
		public string GetValue(string ID)
		{
            if (valuesDictionary.ContainsKey(ID))
                return valuesDictionary[ID];
            if (GameForm.IsUILess)
                return "";
			// Each id is logged at most once per instance. Later misses for the same id return the
			// marker without writing to the log.
			if (!missingValues.ContainsKey(ID))
			{
				missingValues[ID] = true;
				// Each entry is the current time, a newline, a dashed rule and the message.
				// File.AppendAllText creates the log file if it does not exist yet.
				File.AppendAllText(LanguageErrorsFile, System.DateTime.Now + Environment.NewLine + "-----------------------------------" + "MISSING LOCALIZATION:" + ID + Environment.NewLine);
			}
			return "MISSING LOCALIZATION:" + ID;
		}
		/// <summary>
		/// Gives the same result as GetValue, but removes a found entry. A second call for the same
		/// id therefore misses, returns the marker and logs once. InitializeFromCurrent uses this
		/// for every id it copies into a static field, so those ids are gone from Current
		/// afterwards.
		/// </summary>
		public string GetValueOnce(string ID)
		{
            if (valuesDictionary.ContainsKey(ID))
            {
                string s = valuesDictionary[ID];
				valuesDictionary.Remove(ID);
                return s;
            }
            if (GameForm.IsUILess)
                return "";
            if (!missingValues.ContainsKey(ID))
			{
				missingValues[ID] = true;
				File.AppendAllText(LanguageErrorsFile, System.DateTime.Now + Environment.NewLine + "-----------------------------------" + "MISSING LOCALIZATION:" + ID + Environment.NewLine);
			}
            return "MISSING LOCALIZATION:" + ID;
		}




		//--------------------------These should be the only interfacing with this class-----------------

		public static void Initialize(string LanguageSet)
		{
			// The path is computed only while the field is empty. On later calls the existing path
			// is kept.
			if (LanguageErrorsFile == "")
				LanguageErrorsFile = Configuration.GetLocalApplicationDataFolder() + "LocalizationMissingErrors.txt";

			// Only ships and journal pass true for IncludeInUILess. In UI-less mode every other
			// category, main included, ends up with an empty map.
			Current = new Language(LanguageSet, "main", false);
			CurrentShips = new Language(LanguageSet, "ships", true);
			CurrentShipTypes = new Language(LanguageSet, "shiptypes", false);
			CurrentAITypes = new Language(LanguageSet, "aitypes", false);
			CurrentMapStyles = new Language(LanguageSet, "mapstyle", false);
			CurrentGalaxyDisplay = new Language(LanguageSet, "galaxydisplay", false);
			CurrentTutorialSteps = new Language(LanguageSet, "tutorialsteps", false);
			CurrentTechs = new Language(LanguageSet, "techs", false);
			CurrentAIMods = new Language(LanguageSet, "aimods", false);
			CurrentAIPlots = new Language(LanguageSet, "aiplots", false);
			CurrentMinorFactions = new Language(LanguageSet, "minorfactions", false);
			CurrentMinimapDisplay = new Language(LanguageSet, "minimapdisplay", false);
			CurrentGalaxyDisplayFilter = new Language(LanguageSet, "galaxydisplayfilter", false);
			CurrentAchievements = new Language(LanguageSet, "achievements", false);
			CurrentActionStatus = new Language(LanguageSet, "actionstatus", false);
			// CurrentShips is built a second time here, and this second instance is the one left
			// in the field.
			CurrentShips = new Language(LanguageSet, "ships", true);
			CurrentJournalStrings = new Language(LanguageSet, "journal", true);
            // This call must come after Current is constructed, since it reads from Current.
            InitializeFromCurrent();
		}
		/// <summary>
		/// Copies each id from Current into the static field of the same name using GetValueOnce,
		/// then looks up each galaxy display mode name. It throws if Initialize has not run,
		/// because Current is null. A second call on the same Current yields marker strings,
		/// because the first pass removed the entries. In UI-less mode every field becomes an empty
		/// string, since Current has no entries.
		/// </summary>
		public static void InitializeFromCurrent()
		{
			// Expansion 1 counts only when its status is TrialOnly or Available, the same test the
			// constructor uses when loading expansion files.
			bool HasAvailableTrialExpansion = false;
			if (GameForm.ExpansionStatuses.ContainsKey(1))
			{
				ExpansionsStatus status = GameForm.ExpansionStatuses[1];
				if (status == ExpansionsStatus.TrialOnly || status == ExpansionsStatus.Available)
					HasAvailableTrialExpansion = true;
			}

			// Each id is read once and removed from Current. An id absent from every loaded file
			// leaves the marker text in its field and adds one log line.
			Trial = Current.GetValueOnce("Trial");
			PerSecond = Current.GetValueOnce("PerSecond");
			Seconds = Current.GetValueOnce("Seconds");
			NA = Current.GetValueOnce("NA");
			Yes = Current.GetValueOnce("Yes");
			No = Current.GetValueOnce("No");
			Abbrev_metal = Current.GetValueOnce("Abbrev_metal");
			Abbrev_crystal = Current.GetValueOnce("Abbrev_crystal");
			Unused = Current.GetValueOnce("Unused");
			Metal = Current.GetValueOnce("Metal");
			Crystal = Current.GetValueOnce("Crystal");
			Knowledge = Current.GetValueOnce("Knowledge");
			Energy = Current.GetValueOnce("Energy");
			LowPowerEnergy = Current.GetValueOnce("LowPowerEnergy");
			NeededEnergyReenable = Current.GetValueOnce("NeededEnergyReenable");
			NoSupply = Current.GetValueOnce("NoSupply");
			AIProgress = Current.GetValueOnce("AIProgress");
			Exhausted = Current.GetValueOnce("Exhausted");
			PoorEfficiency = Current.GetValueOnce("PoorEfficiency");
			BP = Current.GetValueOnce("BP");
			InsufficientHealthToReplicate = Current.GetValueOnce("InsufficientHealthToReplicate");
			BuildTimeRemain = Current.GetValueOnce("BuildTimeRemain");
			AttackBoosted = Current.GetValueOnce("AttackBoosted");
			ShieldBoosted = Current.GetValueOnce("ShieldBoosted");
			ShieldInhibited = Current.GetValueOnce("ShieldInhibited");
			CloakingBoosted = Current.GetValueOnce("CloakingBoosted");
			Start_version = Current.GetValueOnce("Start_version");
			Start_server = Current.GetValueOnce("Start_server");
			Start_client = Current.GetValueOnce("Start_client");
			Start_host = Current.GetValueOnce("Start_host");
			Start_trial = Current.GetValueOnce("Start_trial");
			Start_trial_expansion = Current.GetValueOnce("Start_trial_expansion");
			Start_Steam = Current.GetValueOnce("Start_Steam");
			AI1 = Current.GetValueOnce("AI1");
			AI2 = Current.GetValueOnce("AI2");
			Enemy = Current.GetValueOnce("Enemy");
			CloakedShips = Current.GetValueOnce("CloakedShips");
			EnemyShips = Current.GetValueOnce("EnemyShips");
			Header_galaxy = Current.GetValueOnce("Header_galaxy");
			Header_findType = Current.GetValueOnce("Header_findType");
			Header_find = Current.GetValueOnce("Header_find");
			Header_threat = Current.GetValueOnce("Header_threat");
			Header_attack = Current.GetValueOnce("Header_attack");
			Header_wave = Current.GetValueOnce("Header_wave");
			Header_notes = Current.GetValueOnce("Header_notes");
			NegativeEnergy = Current.GetValueOnce("NegativeEnergy");
			LowEnergy = Current.GetValueOnce("LowEnergy");
			InsufEnergy = Current.GetValueOnce("InsufEnergy");
			Game_speed = Current.GetValueOnce("Game_speed");
			Game_frameSk = Current.GetValueOnce("Game_frameSk");
			Score_NotConn = Current.GetValueOnce("Score_NotConn");
			Score_Wait = Current.GetValueOnce("Score_Wait");
			Score_LastTurn = Current.GetValueOnce("Score_LastTurn");
			Score_Desync = Current.GetValueOnce("Score_Desync");
			Score_Dead = Current.GetValueOnce("Score_Dead");
			Score_Trial = Current.GetValueOnce("Score_Trial");
			Score_Disabled = Current.GetValueOnce("Score_Disabled");
			Score_List = Current.GetValueOnce("Score_List");
			FindInstructions = Current.GetValueOnce("FindInstructions");
			Header_MetalExp = Current.GetValueOnce("Header_MetalExp");
			Header_CrystalExp = Current.GetValueOnce("Header_CrystalExp");
			Header_KnowledgeExp = Current.GetValueOnce("Header_KnowledgeExp");
			Header_EnergyExp = Current.GetValueOnce("Header_EnergyExp");
			Header_AIProgressExp = Current.GetValueOnce("Header_AIProgressExp");
			Header_AttackedPlanetsExp = Current.GetValueOnce("Header_AttackedPlanetsExp");
			Header_EnemyAttackingExp = Current.GetValueOnce("Header_EnemyAttackingExp");
			Header_EnemyThreateningExp = Current.GetValueOnce("Header_EnemyThreateningExp");
			Header_EnemyWavesExp = Current.GetValueOnce("Header_EnemyWavesExp");
			Selection_My = Current.GetValueOnce("Selection_My");
			Selection_Allied = Current.GetValueOnce("Selection_Allied");
			Selection_Enemy = Current.GetValueOnce("Selection_Enemy");
			Fow_None = Current.GetValueOnce("Fow_None");
			Fow_Full = Current.GetValueOnce("Fow_Full");
			Fow_PO = Current.GetValueOnce("Fow_PO");
			Fow_Extra = Current.GetValueOnce("Fow_Extra");
			NoFocus = Current.GetValueOnce("NoFocus");
			TrialExpired = Current.GetValueOnce("TrialExpired");
			Win = Current.GetValueOnce("Win");
			Lost = Current.GetValueOnce("Lost");
			ConnectionLost = Current.GetValueOnce("ConnectionLost");
			Paused = Current.GetValueOnce("Paused");
			Pausing = Current.GetValueOnce("Pausing");
			Waiting = Current.GetValueOnce("Waiting");
			TutorialEnd = Current.GetValueOnce("TutorialEnd");
			Warn_Home = Current.GetValueOnce("Warn_Home");
			Warn_CmdLost = Current.GetValueOnce("Warn_CmdLost");
			Warn_CmdAttack = Current.GetValueOnce("Warn_CmdAttack");
			Warn_Marauders = Current.GetValueOnce("Warn_Marauders");
			Warn_RebelColony1 = Current.GetValueOnce("Warn_RebelColony1");
			Warn_RebelColony2 = Current.GetValueOnce("Warn_RebelColony2");
			Warn_Traders = Current.GetValueOnce("Warn_Traders");
			Warn_RebelColonyHealth2 = Current.GetValueOnce("Warn_RebelColonyHealth2");
			Warn_Mines = Current.GetValueOnce("Warn_Mines");
			Warn_Insta = Current.GetValueOnce("Warn_Insta");
			Warn_Attack = Current.GetValueOnce("Warn_Attack");
			Wave_To = Current.GetValueOnce("Wave_To");
			Wave_In = Current.GetValueOnce("Wave_In");
			ShipPlacement = Current.GetValueOnce("ShipPlacement");
			// Without a usable expansion 1, these three ids are never read. Their fields keep
			// their current values, empty by default, and nothing is logged for them.
			if (HasAvailableTrialExpansion)
			{
				Warn_MiningGolem1 = Current.GetValueOnce("Warn_MiningGolem1");
				Warn_MiningGolem2 = Current.GetValueOnce("Warn_MiningGolem2");
				Warn_Devourer = Current.GetValueOnce("Warn_Devourer");
			}
			Place_Harvester = Current.GetValueOnce("Place_Harvester");
			Place_Resources = Current.GetValueOnce("Place_Resources");
			Place_Supply = Current.GetValueOnce("Place_Supply");
			Place_Center = Current.GetValueOnce("Place_Center");
			Place_HarvesterMany = Current.GetValueOnce("Place_HarvesterMany");
			Place_HarvesterOther = Current.GetValueOnce("Place_HarvesterOther");
			Place_Coll = Current.GetValueOnce("Place_Coll");
			Place_ExoNoColl = Current.GetValueOnce("Place_ExoNoColl");
			Place_Worm = Current.GetValueOnce("Place_Worm");
			Place_ResourceClose = Current.GetValueOnce("Place_ResourceClose");
			Ship_ResEffDown = Current.GetValueOnce("Ship_ResEffDown");
			Ship_EnerEffDown = Current.GetValueOnce("Ship_EnerEffDown");
			Health = Current.GetValueOnce("Health");
			Engine = Current.GetValueOnce("Engine");
			Paralysis = Current.GetValueOnce("Paralysis");
			GroupSpeed = Current.GetValueOnce("GroupSpeed");
			SpeedDown = Current.GetValueOnce("SpeedDown");
			SpeedUp = Current.GetValueOnce("SpeedUp");
			FreeRoaming = Current.GetValueOnce("FreeRoaming");
			AttackMove = Current.GetValueOnce("AttackMove");
			Transporting = Current.GetValueOnce("Transporting");
			HitChance = Current.GetValueOnce("HitChance");
			sfor = Current.GetValueOnce("sfor");
			son = Current.GetValueOnce("son");
			Damage = Current.GetValueOnce("Damage");
			Hops = Current.GetValueOnce("Hops");
			PreferredTarget = Current.GetValueOnce("PreferredTarget");
			CloakedEnemyShip = Current.GetValueOnce("CloakedEnemyShip");
			Input_ScrapUnits = Current.GetValueOnce("Input_ScrapUnits");
			GiveShipsA = Current.GetValueOnce("GiveShipsA");
			GiveShipsB = Current.GetValueOnce("GiveShipsB");
			ShipColony = Current.GetValueOnce("ShipColony");
			ShipCommand = Current.GetValueOnce("ShipCommand");
			ShipEngineer = Current.GetValueOnce("ShipEngineer");
			ShipMobileBuilder = Current.GetValueOnce("ShipMobileBuilder");
			ShipScience = Current.GetValueOnce("ShipScience");
			ShipSpaceDock = Current.GetValueOnce("ShipSpaceDock");
			Reactors = Current.GetValueOnce("Reactors");
			LowPower = Current.GetValueOnce("LowPower");
			ShipManufactory = Current.GetValueOnce("ShipManufactory");
			ShipScouts = Current.GetValueOnce("ShipScouts");
			AttackedCommandStation1 = Current.GetValueOnce("AttackedCommandStation1");
			AttackedCommandStation2 = Current.GetValueOnce("AttackedCommandStation2");
			Command_Station = Current.GetValueOnce("Command_Station");
			SelectedShips = Current.GetValueOnce("SelectedShips");
			IsSelfBuilding = Current.GetValueOnce("IsSelfBuilding");
			TransportUnload1 = Current.GetValueOnce("TransportUnload1");
			TransportUnload2 = Current.GetValueOnce("TransportUnload2");
			LabExhausted = Current.GetValueOnce("LabExhausted");
			EngRepairing = Current.GetValueOnce("EngRepairing");
			EngAccelingQ = Current.GetValueOnce("EngAccelingQ");
			EngMoving = Current.GetValueOnce("EngMoving");
			EngIdle = Current.GetValueOnce("EngIdle");
			ShipTransported = Current.GetValueOnce("ShipTransported");
			EngFRD = Current.GetValueOnce("EngFRD");
			EngAMove = Current.GetValueOnce("EngAMove");
			ScoutDest = Current.GetValueOnce("ScoutDest");
			BuildQEmpty = Current.GetValueOnce("BuildQEmpty");
			BuildQLoop = Current.GetValueOnce("BuildQLoop");
			BuildQBuild = Current.GetValueOnce("BuildQBuild");
			PausedShips = Current.GetValueOnce("PausedShips");
			ButtonCountsZero = Current.GetValueOnce("ButtonCountsZero");
			GroupButton = Current.GetValueOnce("GroupButton");
			LoneButton = Current.GetValueOnce("LoneButton");
			GiveButton = Current.GetValueOnce("GiveButton");
			UnloadButton = Current.GetValueOnce("UnloadButton");
			ResetButton = Current.GetValueOnce("ResetButton");
			NotEnoughEnergyButtons = Current.GetValueOnce("NotEnoughEnergyButtons");
			NotEnoughKnowledgeButtons = Current.GetValueOnce("NotEnoughKnowledgeButtons");
			PauseAllButton1 = Current.GetValueOnce("PauseAllButton1");
			PauseAllButton2 = Current.GetValueOnce("PauseAllButton2");
			IsLooping = Current.GetValueOnce("IsLooping");
			IsNotLooping = Current.GetValueOnce("IsNotLooping");
			DockIsNotPaused = Current.GetValueOnce("DockIsNotPaused");
			DockIsPaused = Current.GetValueOnce("DockIsPaused");
			IsNotLowPower = Current.GetValueOnce("IsNotLowPower");
			IsLowPower = Current.GetValueOnce("IsLowPower");
			DockClear = Current.GetValueOnce("DockClear");
			QIncDec = Current.GetValueOnce("QIncDec");
			QFrontBack = Current.GetValueOnce("QFrontBack");
			AlreadyUnlocked = Current.GetValueOnce("AlreadyUnlocked");
			Prereq = Current.GetValueOnce("Prereq");
			Unlimited = Current.GetValueOnce("Unlimited");
			AvailPostLock = Current.GetValueOnce("AvailPostLock");
			AvailPreLock = Current.GetValueOnce("AvailPreLock");
			ShipDetails = Current.GetValueOnce("ShipDetails");
			ReqKnowledge = Current.GetValueOnce("ReqKnowledge");
			BuildTime = Current.GetValueOnce("BuildTime");
			NoSelectedShips = Current.GetValueOnce("NoSelectedShips");
			EmptyQ = Current.GetValueOnce("EmptyQ");
			DockBuildQ = Current.GetValueOnce("DockBuildQ");
			IsPauseAll = Current.GetValueOnce("IsPauseAll");
			IsNotPauseAll = Current.GetValueOnce("IsNotPauseAll");
			GroupMoveStyle = Current.GetValueOnce("GroupMoveStyle");
			LoneMoveStyle = Current.GetValueOnce("LoneMoveStyle");
			NoneYet = Current.GetValueOnce("NoneYet");
			CtrlClickBuild1 = Current.GetValueOnce("CtrlClickBuild1");
			CtrlClickBuild2 = Current.GetValueOnce("CtrlClickBuild2");
			CannotPlace = Current.GetValueOnce("CannotPlace");
			LowEfficiencyA1 = Current.GetValueOnce("LowEfficiencyA1");
			LowEfficiencyA2 = Current.GetValueOnce("LowEfficiencyA2");
			ShipsInService1 = Current.GetValueOnce("ShipsInService1");
			ShipsInService2 = Current.GetValueOnce("ShipsInService2");
			Locked = Current.GetValueOnce("Locked");
			ModularShipTemplate = Current.GetValueOnce("ModularShipTemplate");
			DMapModes = Current.GetValueOnce("DMapModes");
			BPriority0 = Current.GetValueOnce("BPriority0");
			BPriority1 = Current.GetValueOnce("BPriority1");
			BPriority2 = Current.GetValueOnce("BPriority2");
			BPriority3 = Current.GetValueOnce("BPriority3");
			BPriority4 = Current.GetValueOnce("BPriority4");
			BPriority5 = Current.GetValueOnce("BPriority5");
			BPriority6 = Current.GetValueOnce("BPriority6");
			BPriority7 = Current.GetValueOnce("BPriority7");
			BPriority8 = Current.GetValueOnce("BPriority8");
			BPriority9 = Current.GetValueOnce("BPriority9");
			DPriority0 = Current.GetValueOnce("DPriority0");
			DPriority1 = Current.GetValueOnce("DPriority1");
			DPriority2 = Current.GetValueOnce("DPriority2");
			DPriority3 = Current.GetValueOnce("DPriority3");
			DPriority4 = Current.GetValueOnce("DPriority4");
			DPriority5 = Current.GetValueOnce("DPriority5");
			DPriority6 = Current.GetValueOnce("DPriority6");
			DPriority7 = Current.GetValueOnce("DPriority7");
			DPriority8 = Current.GetValueOnce("DPriority8");
			DPriority9 = Current.GetValueOnce("DPriority9");
			DFlareGalMap = Current.GetValueOnce("DFlareGalMap");
			DFlarePlanet = Current.GetValueOnce("DFlarePlanet");
			DChatMessage = Current.GetValueOnce("DChatMessage");
			DCombatDangerous = Current.GetValueOnce("DCombatDangerous");
			DCombatNormal = Current.GetValueOnce("DCombatNormal");
			DMapFilters = Current.GetValueOnce("DMapFilters");
			DMinimapModes = Current.GetValueOnce("DMinimapModes");
			DFind = Current.GetValueOnce("DFind");
			DNotes = Current.GetValueOnce("DNotes");
			DGalMap = Current.GetValueOnce("DGalMap");
			DMinimapPlus = Current.GetValueOnce("DMinimapPlus");
			DMinimapMinus = Current.GetValueOnce("DMinimapMinus");
			ChangeCombatStyle = Current.GetValueOnce("ChangeCombatStyle");
			MMapModes = Current.GetValueOnce("MMapModes");
			MMapFilters = Current.GetValueOnce("MMapFilters");
			MMinimapModes = Current.GetValueOnce("MMinimapModes");
			MFind = Current.GetValueOnce("MFind");
			MFindMilitary = Current.GetValueOnce("MFindMilitary");
			BFilterAll = Current.GetValueOnce("BFilterAll");
			BFilterMy = Current.GetValueOnce("BFilterMy");
			BFilterAllied = Current.GetValueOnce("BFilterAllied");
			BFilterTeam = Current.GetValueOnce("BFilterTeam");
			BFilterMilitary = Current.GetValueOnce("BFilterMilitary");
			BMinimapNormal = Current.GetValueOnce("BMinimapNormal");
			BMinimapMilitary = Current.GetValueOnce("BMinimapMilitary");
			BMinimapResWorm = Current.GetValueOnce("BMinimapResWorm");
			BMinimapEnemy = Current.GetValueOnce("BMinimapEnemy");
			MSelected = Current.GetValueOnce("MSelected");
			DTotals1 = Current.GetValueOnce("DTotals1");
			DTotals2 = Current.GetValueOnce("DTotals2");
			DTotals3 = Current.GetValueOnce("DTotals3");
			DTotals4 = Current.GetValueOnce("DTotals4");
			DTotals5 = Current.GetValueOnce("DTotals5");
			DTotals6 = Current.GetValueOnce("DTotals6");
			DTotals7 = Current.GetValueOnce("DTotals7");
			DTotals8 = Current.GetValueOnce("DTotals8");
			DTotals8a = Current.GetValueOnce("DTotals8a");
			DTotals9 = Current.GetValueOnce("DTotals9");
			DTotalsMF = Current.GetValueOnce("DTotalsMF");
			DTotals10 = Current.GetValueOnce("DTotals10");
			DTotals11 = Current.GetValueOnce("DTotals11");
			ControlGroup = Current.GetValueOnce("ControlGroup");
			CloakedEnemyShips = Current.GetValueOnce("CloakedEnemyShips");
			GroupLocation1 = Current.GetValueOnce("GroupLocation1");
			GroupLocation2 = Current.GetValueOnce("GroupLocation2");
			GroupLocation3 = Current.GetValueOnce("GroupLocation3");
			ShipTotals1 = Current.GetValueOnce("ShipTotals1");
			ShipTotals2 = Current.GetValueOnce("ShipTotals2");
			ShipTotals3 = Current.GetValueOnce("ShipTotals3");
			ShipTotals4 = Current.GetValueOnce("ShipTotals4");
			ShipTotals5 = Current.GetValueOnce("ShipTotals5");
			ShipTotals6 = Current.GetValueOnce("ShipTotals6");
			ShotShell = Current.GetValueOnce("ShotShell");
			ShotIonBeam = Current.GetValueOnce("ShotIonBeam");
			ShotMassDriver = Current.GetValueOnce("ShotMassDriver");
			ShotEnergyWave = Current.GetValueOnce("ShotEnergyWave");
			ShotFlameWave = Current.GetValueOnce("ShotFlameWave");
			ShotArtillery = Current.GetValueOnce("ShotArtillery");
			ShotAcid = Current.GetValueOnce("ShotAcid");
			ShotImpulseReactive = Current.GetValueOnce("ShotImpulseReactive");
			ShotMissile = Current.GetValueOnce("ShotMissile");
			ShotLaser = Current.GetValueOnce("ShotLaser");
			ShotMinElec = Current.GetValueOnce("ShotMinElec");
			ShotEnergyBurst = Current.GetValueOnce("ShotEnergyBurst");
			ShotDarkMatter = Current.GetValueOnce("ShotDarkMatter");
			ShotFlare = Current.GetValueOnce("ShotFlare");
			ShotEnergyBomb = Current.GetValueOnce("ShotEnergyBomb");
			ShotBlades = Current.GetValueOnce("ShotBlades");
			ShotBeamWeapon = Current.GetValueOnce("ShotBeamWeapon");
			ShotMajElec = Current.GetValueOnce("ShotMajElec");
            HoverHit = Current.GetValueOnce("HoverHit");
            HoverDamage = Current.GetValueOnce("HoverDamage");
			HoverPauseAll = Current.GetValueOnce("HoverPauseAll");
			HoverPlanetPriority1 = Current.GetValueOnce("HoverPlanetPriority1");
			HoverPlanetPriority2 = Current.GetValueOnce("HoverPlanetPriority2");
            HoverWormhole = Current.GetValueOnce("HoverWormhole");
            HoverMetal = Current.GetValueOnce("HoverMetal");
            HoverCrystal = Current.GetValueOnce("HoverCrystal");

			//Need to preload names
			for (GalaxyDisplayMode g = GalaxyDisplayMode.Normal; g < GalaxyDisplayMode.Length; g++)
				CurrentGalaxyDisplay.GetValue(g.ToString());
		}

		//------------------------------------Values pulled in InitializeFromCurrent
		public static string Trial = "";
		/// <summary>
		/// Each field holds the text for the main-file id spelled like the field name, as copied by
		/// InitializeFromCurrent. Until that call, every field is an empty string.
		/// </summary>
		public static string PerSecond = "";
		public static string Seconds = "";
		public static string NA = "";
		public static string Yes = "";
		public static string No = "";
		public static string Abbrev_metal = "";
		public static string Abbrev_crystal = "";
		public static string Unused = "";

		/// <summary>
		/// Resource names, read unconditionally. If an id is absent, the field holds "MISSING
		/// LOCALIZATION:" followed by the id, such as "MISSING LOCALIZATION:Metal".
		/// </summary>
		public static string Metal = "";
		public static string Crystal = "";
		public static string Knowledge = "";
		public static string Energy = "";

		public static string LowPowerEnergy = "";
		public static string NeededEnergyReenable = "";
		public static string NoSupply = "";
		public static string AIProgress = "";
		public static string Exhausted = "";
		public static string PoorEfficiency = "";
		public static string BP = "";
		public static string InsufficientHealthToReplicate = "";
		public static string BuildTimeRemain = "";

		public static string AttackBoosted = "";
		public static string ShieldBoosted = "";
		public static string ShieldInhibited = "";
		public static string CloakingBoosted = "";

		/// <summary>
		/// Start_trial_expansion is read whatever the expansion status is, unlike the golem and
		/// devourer warnings further down.
		/// </summary>
		public static string Start_version = "";
		public static string Start_server = "";
		public static string Start_client = "";
		public static string Start_host = "";
		public static string Start_trial = "";
		public static string Start_trial_expansion = "";
		public static string Start_Steam = "";
		public static string AI1 = "";
		public static string AI2 = "";
		public static string Enemy = "";

		public static string CloakedShips = "";
		public static string EnemyShips = "";

		public static string Header_galaxy = "";
		public static string Header_findType = "";
		public static string Header_threat = "";
		public static string Header_attack = "";
		public static string Header_wave = "";
		public static string Header_find = "";
		public static string Header_notes = "";

		public static string NegativeEnergy = "";
		public static string LowEnergy = "";
		public static string InsufEnergy = "";


		public static string Game_speed = "";
		public static string Game_frameSk = "";

		/// <summary>
		/// These are read unconditionally. In UI-less mode they are empty strings, because the main
		/// file is not loaded there.
		/// </summary>
		public static string Score_NotConn = "";
		public static string Score_Wait = "";
		public static string Score_LastTurn = "";
		public static string Score_Desync = "";
		public static string Score_Dead = "";
		public static string Score_Trial = "";
		public static string Score_Disabled = "";

		public static string Score_List = "";

		public static string FindInstructions = "";
		public static string Header_MetalExp = "";
		public static string Header_CrystalExp = "";
		public static string Header_KnowledgeExp = "";
		public static string Header_EnergyExp = "";
		public static string Header_AIProgressExp = "";
		public static string Header_AttackedPlanetsExp = "";
		public static string Header_EnemyAttackingExp = "";
		public static string Header_EnemyThreateningExp = "";
		public static string Header_EnemyWavesExp = "";


		public static string Selection_My = "";
		public static string Selection_Allied = "";
		public static string Selection_Enemy = "";

		public static string Fow_None = "";
		public static string Fow_Full = "";
		public static string Fow_PO = "";
		public static string Fow_Extra = "";


		public static string NoFocus = "";
		public static string TrialExpired = "";
		public static string Win = "";
		public static string Lost = "";
		public static string ConnectionLost = "";
		public static string Paused = "";
		public static string Pausing = "";
		public static string Waiting = "";
		public static string TutorialEnd = "";

		public static string Warn_Home = "";
		public static string Warn_CmdLost = "";
		public static string Warn_CmdAttack = "";
		public static string Warn_Marauders = "";
		/// <summary>
		/// Warn_MiningGolem1 and Warn_MiningGolem2 are filled only when expansion 1 is TrialOnly or
		/// Available at the time InitializeFromCurrent runs.
		/// </summary>
		public static string Warn_MiningGolem1 = "";
		public static string Warn_MiningGolem2 = "";
		public static string Warn_RebelColony1 = "";
		public static string Warn_RebelColony2 = "";
		public static string Warn_Traders = "";
		/// <summary>
		/// Like the golem warnings, this is filled only when expansion 1 is usable; otherwise it
		/// keeps its current value.
		/// </summary>
		public static string Warn_Devourer = "";
		public static string Warn_RebelColonyHealth2 = "";
		public static string Warn_Mines = "";
		public static string Warn_Insta = "";
		public static string Warn_Attack = "";
		public static string Wave_To = "";
		public static string Wave_In = "";

		public static string ShipPlacement = "";
		public static string Place_Harvester = "";
		public static string Place_Resources = "";
		public static string Place_Supply = "";
		public static string Place_Center = "";
		public static string Place_HarvesterMany = "";
		public static string Place_HarvesterOther = "";
		public static string Place_Coll = "";
		public static string Place_ExoNoColl = "";
		public static string Place_Worm = "";
		public static string Place_ResourceClose = "";


		public static string Ship_ResEffDown = "";
		public static string Ship_EnerEffDown = "";
		public static string Health = "";
		public static string Engine = "";
		public static string Paralysis = "";
		public static string GroupSpeed = "";
		public static string SpeedDown = "";
		public static string SpeedUp = "";
		public static string FreeRoaming = "";
		public static string AttackMove = "";
		public static string Transporting = "";
		public static string HitChance = "";
		/// <summary>
		/// Read from main-file ids spelled exactly like these lowercase names. The id match is
		/// case-sensitive, so "Sfor" in a file would not fill this field.
		/// </summary>
		public static string sfor = "";
		public static string son = "";
		public static string Damage = "";
		public static string Hops = "";
		public static string PreferredTarget = "";
		public static string CloakedEnemyShip = "";
		public static string Input_ScrapUnits = "";
		public static string GiveShipsA = "";
		public static string GiveShipsB = "";



		public static string ShipColony = "";
		public static string ShipCommand = "";
		public static string ShipEngineer = "";
		public static string ShipMobileBuilder = "";
		public static string ShipScience = "";
		public static string ShipSpaceDock = "";
		public static string Reactors = "";
		public static string LowPower = "";
		public static string ShipManufactory = "";
		public static string ShipScouts = "";

		public static string AttackedCommandStation1 = "";
		public static string AttackedCommandStation2 = "";
		public static string Command_Station = "";
		public static string SelectedShips = "";
		public static string IsSelfBuilding = "";
		public static string TransportUnload1 = "";
		public static string TransportUnload2 = "";
		public static string LabExhausted = "";
		public static string EngRepairing = "";
		public static string EngAccelingQ = "";
		public static string EngMoving = "";
		public static string EngIdle = "";
		public static string ShipTransported = "";
		public static string EngFRD = "";
		public static string EngAMove = "";
		public static string ScoutDest = "";


		public static string GroupButton = "";
		public static string LoneButton = "";
		public static string GiveButton = "";
		public static string UnloadButton = "";
		public static string ResetButton = "";
		public static string NotEnoughEnergyButtons = "";
		public static string NotEnoughKnowledgeButtons = "";
		public static string PauseAllButton1 = "";
		public static string PauseAllButton2 = "";
		public static string IsLooping = "";
		public static string IsNotLooping = "";
		public static string DockIsNotPaused = "";
		public static string DockIsPaused = "";
		public static string IsNotLowPower = "";
		public static string IsLowPower = "";
		public static string DockClear = "";
		public static string QIncDec = "";
		public static string QFrontBack = "";
		public static string AlreadyUnlocked = "";
		public static string Prereq = "";
		public static string Unlimited = "";
		public static string AvailPostLock = "";
		public static string AvailPreLock = "";
		public static string ShipDetails = "";
		public static string ReqKnowledge = "";
		public static string BuildTime = "";
		public static string PausedShips = "";
		public static string ButtonCountsZero = "";
		public static string NoSelectedShips = "";
		public static string EmptyQ = "";
		public static string BuildQEmpty = "";
		public static string BuildQLoop = "";
		public static string BuildQBuild = "";
		public static string DockBuildQ = "";
		public static string IsPauseAll = "";
		public static string IsNotPauseAll = "";
		public static string GroupMoveStyle = "";
		public static string LoneMoveStyle = "";
		public static string NoneYet = "";
		public static string CtrlClickBuild1 = "";
		public static string CtrlClickBuild2 = "";
		public static string CannotPlace = "";
		public static string LowEfficiencyA1 = "";
		public static string LowEfficiencyA2 = "";
		public static string ShipsInService1 = "";
		public static string ShipsInService2 = "";
		public static string Locked = "";
		public static string ModularShipTemplate = "";


		public static string DMapModes = "";
		/// <summary>
		/// There are exactly ten BPriority fields and ten DPriority fields, for digits 0 through 9.
		/// Each is read from the id of the same name.
		/// </summary>
		public static string BPriority0 = "";
		public static string BPriority1 = "";
		public static string BPriority2 = "";
		public static string BPriority3 = "";
		public static string BPriority4 = "";
		public static string BPriority5 = "";
		public static string BPriority6 = "";
		public static string BPriority7 = "";
		public static string BPriority8 = "";
		public static string BPriority9 = "";
		public static string DPriority0 = "";
		public static string DPriority1 = "";
		public static string DPriority2 = "";
		public static string DPriority3 = "";
		public static string DPriority4 = "";
		public static string DPriority5 = "";
		public static string DPriority6 = "";
		public static string DPriority7 = "";
		public static string DPriority8 = "";
		public static string DPriority9 = "";
		public static string DFlareGalMap = "";
		public static string DFlarePlanet = "";
		public static string DChatMessage = "";
		public static string DCombatDangerous = "";
		public static string DCombatNormal = "";
		public static string DMapFilters = "";
		public static string DMinimapModes = "";
		public static string DFind = "";
		public static string DNotes = "";
		public static string DGalMap = "";
		public static string DMinimapPlus = "";
		public static string DMinimapMinus = "";
		public static string ChangeCombatStyle = "";
		public static string MMapModes = "";
		public static string MMapFilters = "";
		public static string MMinimapModes = "";
		public static string MFind = "";
		public static string MFindMilitary = "";
		public static string BFilterAll = "";
		public static string BFilterMy = "";
		public static string BFilterAllied = "";
		public static string BFilterTeam = "";
		public static string BFilterMilitary = "";
		public static string BMinimapNormal = "";
		public static string BMinimapMilitary = "";
		public static string BMinimapResWorm = "";
		public static string BMinimapEnemy = "";
		public static string MSelected = "";
		/// <summary>
		/// The DTotals group includes DTotals8a and DTotalsMF alongside the numbered ones. Each
		/// field is read from the id of the same name.
		/// </summary>
		public static string DTotals1 = "";
		public static string DTotals2 = "";
		public static string DTotals3 = "";
		public static string DTotals4 = "";
		public static string DTotals5 = "";
		public static string DTotals6 = "";
		public static string DTotals7 = "";
		public static string DTotals8 = "";
		public static string DTotals8a = "";
		public static string DTotals9 = "";
		public static string DTotalsMF = "";
		public static string DTotals10 = "";
		public static string DTotals11 = "";
		public static string ControlGroup = "";
		public static string CloakedEnemyShips = "";
		public static string GroupLocation1 = "";
		public static string GroupLocation2 = "";
		public static string GroupLocation3 = "";
		public static string ShipTotals1 = "";
		public static string ShipTotals2 = "";
		public static string ShipTotals3 = "";
		public static string ShipTotals4 = "";
		public static string ShipTotals5 = "";
		public static string ShipTotals6 = "";
		public static string ShotShell = "";
		public static string ShotIonBeam = "";
		public static string ShotMassDriver = "";
		public static string ShotEnergyWave = "";
		public static string ShotFlameWave = "";
		public static string ShotArtillery = "";
		public static string ShotAcid = "";
		public static string ShotImpulseReactive = "";
		public static string ShotMissile = "";
		public static string ShotLaser = "";
		public static string ShotMinElec = "";
		public static string ShotEnergyBurst = "";
		public static string ShotDarkMatter = "";
		public static string ShotFlare = "";
		public static string ShotEnergyBomb = "";
		public static string ShotBlades = "";
		public static string ShotBeamWeapon = "";
		public static string ShotMajElec = "";
		/// <summary>
		/// The Hover strings are the last ids InitializeFromCurrent copies before it looks up the
		/// galaxy display names.
		/// </summary>
		public static string HoverHit = "";
		public static string HoverDamage = "";
        public static string HoverPauseAll = "";
        public static string HoverPlanetPriority1 = "";
        public static string HoverPlanetPriority2 = "";
        public static string HoverWormhole = "";
        public static string HoverMetal = "";
        /// <summary>
        /// Like every field here, a later Initialize call overwrites this with the new language
        /// set's text.
        /// </summary>
        public static string HoverCrystal = "";
    }
}
