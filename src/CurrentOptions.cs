/*
 * Holds the game setup options chosen in the lobby and converts them to one comma-separated state
 * string and back. CreateStateString writes 27 fields in a fixed index order. The sets of AI
 * modifiers, plots, minor factions and expansions are each packed into one field of
 * hyphen-separated integers. ReadStateString reads the same positions, gives defaults to fields a
 * shorter string lacks, and can then push the result into the lobby through UpdateLobbyDisplay.
 * The two display-string methods build localized, comma-separated lists for the player, and
 * SetStartingData counts human players from the running game form.
 */
using System;
using System.Collections.Generic;

namespace AIWar
{
    /// <summary>
    /// A bunch of static options created and changed at initialization time
    /// </summary>
    public class CurrentOptions
    {
        /// <summary>
        /// FowType, UseShipCap and the AutoAIProgress pair sit at the front of the state string, at
        /// indices 3, 0, 1 and 2, so ReadStateString needs them in every string it parses.
        /// </summary>
        public FogOfWarType FowType = FogOfWarType.Full;
        /// <summary>
        /// Serialized last, at index 26; a state string without that field leaves this value as it
        /// was instead of resetting it.
        /// </summary>
        public bool ShowsNonScoutedWormholeLinks = true;

        public bool UseShipCap = true;

        public int AutoAIProgressAmount = 1;
        public int AutoAIProgressMinutes = 30;
        /// <summary>
        /// Starts at 1 here, but the constructor replaces it at once with the counted number of
        /// human players, which can be 0.
        /// </summary>
        public int OriginalStartingHumanPlayers = 1;
        public MapStyle MapStyle = AIWar.MapStyle.Unknown;
        /// <summary>
        /// For AIMods, both plot sets, AIMinorFactions and EnabledExpansions, only the keys are
        /// serialized; the bool values are dropped, and reading back sets every listed key to true.
        /// </summary>
        public Dictionary<AIModifier, bool> AIMods = new Dictionary<AIModifier, bool>();

        public Dictionary<AIPlot, bool> FirstAIPlayerPlots = new Dictionary<AIPlot, bool>();
        public Dictionary<AIPlot, bool> SecondAIPlayerPlots = new Dictionary<AIPlot, bool>();

        public Dictionary<AIMinorFaction, bool> AIMinorFactions = new Dictionary<AIMinorFaction, bool>();
        
        public ShipDifficulty AvailableShips;
        public CombatStyle CurrentCombatStyle;

        public Dictionary<int, bool> EnabledExpansions = new Dictionary<int, bool>();
        
        public bool ParasitesSkipShipCap;

        public bool EnableCheats;
        /// <summary>
        /// Kept apart from EnableCheats; when a state string stops before index 21, ReadStateString
        /// copies EnableCheats into it.
        /// </summary>
        public bool HasUsedCheats;

        /// <summary>
        /// The nine Has flags are serialized at indices 7 through 15 in this declaration order, and
        /// each one set to false adds a name to GetDisabledShipTypesString.
        /// </summary>
        public bool HasAstroTrains = true;
        public bool HasCloaking = true;
        public bool HasTeleporting = true;
        public bool HasHeavyDefense = true;
        public bool HasMines = true;
        public bool HasParasites = true;
        public bool HasStarships = true;
        public bool HasTurrets = true;
        public bool HasTractorBeams = true;

        /// <summary>
        /// -1 is not truly-"game over" yet
        /// </summary>
        public int GameOverSecond = -1;

        /// <summary>
        /// OriginalStartingHumanPlayers is recounted from the live player list at construction, so
        /// the field initializer of 1 does not survive.
        /// </summary>
        public CurrentOptions()
        {
            SetStartingData();
        }

        /// <summary>
        /// Returns a string of disabled ship types, for use in showing the human player
        /// </summary>
        public string GetDisabledShipTypesString()
        {
            // Checks the nine flags in a fixed order and appends the localized name of each
            // disabled one, so with every flag true the result is empty. For example, with only
            // HasMines and HasTurrets false the result is the localized Mines text, a comma and a
            // space, then the localized Turrets text.
            string FullString = "";
            if (!HasAstroTrains)
            {
                AppendShipType(ref FullString, "TAstroTrains");
            }
            if (!HasCloaking)
            {
                AppendShipType(ref FullString, "TCloaking");
            }
            if (!HasTeleporting)
            {
                AppendShipType(ref FullString, "TTeleporting");
            }
            if (!HasHeavyDefense)
            {
                AppendShipType(ref FullString, "THeavyDefense");
            }
            if (!HasMines)
            {
                AppendShipType(ref FullString, "TMines");
            }
            if (!HasParasites)
            {
                AppendShipType(ref FullString, "TParasites");
            }
            if (!HasStarships)
            {
                AppendShipType(ref FullString, "TStarships");
            }
            if (!HasTurrets)
            {
                AppendShipType(ref FullString, "TTurrets");
            }
            if (!HasTractorBeams)
            {
                AppendShipType(ref FullString, "TTractorBeams");
            }
            return FullString;
        }

        /// <summary>
        /// Adds the separator only when the string already holds something, so no separator
        /// precedes the first name; the ref parameter lets each call extend the caller's string.
        /// </summary>
        private void AppendShipType(ref string FullString, string TypeName)
        {
            if (FullString != "")
            {
                FullString += ", ";
            }
            FullString += Language.Current.GetValue(TypeName);
        }

        /// <summary>
        /// Returns a string of enabled expansions, for use in showing the human player
        /// </summary>
        public string GetExpansionsString()
        {
            // Lists every key in EnabledExpansions, whatever its bool value, as a localized name
            // joined by a comma and a space; an empty dictionary gives an empty string.
            string FullString = "";
            foreach (int ex in this.EnabledExpansions.Keys)
            {
                if (FullString != "")
                {
                    FullString += ", ";
                }
                // The lookup key is built from the id, so expansion 2 is looked up as
                // Expansion2NamePart.
                FullString += Language.Current.GetValue("Expansion" + ex + "NamePart");
            }
            return FullString;
        }

        public void SetStartingData()
        {
            // Reset first so that repeated calls recount instead of adding to an earlier total;
            // with no game form or no player list the count stays 0.
            this.OriginalStartingHumanPlayers = 0;
            if (GameForm.Instance != null && GameForm.Instance.players != null)
            {
                foreach (Player Player in GameForm.Instance.players)
                {
                    // Null slots and other player types are skipped; only PlayerType.Player
                    // entries are counted.
                    if (Player != null && Player.Type == PlayerType.Player)
                    {
                        ++this.OriginalStartingHumanPlayers;
                    }
                }
            }
        }

        /// <summary>
        /// Produces the string that ReadStateString parses by position, so a new field must be
        /// appended at the end and read at the same index there. With the default empty sets,
        /// indices 4 and 22 to 25 are empty strings, which shows up as adjacent commas.
        /// </summary>
        public string CreateStateString()
        {
            // The set-valued fields are encoded first, with hyphens between entries, so they add
            // no commas that would shift the positions of later fields.
            string AIMods = GetStringFromAIMods(this.AIMods);
            string WestPlayerPlots = GetStringFromAIPlots(this.FirstAIPlayerPlots);
            string EastPlayerPlots = GetStringFromAIPlots(this.SecondAIPlayerPlots);
            string ExpansionsEnabled = GetStringFromEnabledExpansions(this.EnabledExpansions);
            string MinorFactions = GetStringFromAIMinorFactions(this.AIMinorFactions);

            // Index 21 is written with the bool's own ToString, giving True or False, while the
            // other flags go through Configuration.WriteBool; ReadStateString reads it back with
            // Convert.ToBoolean to match.
            return Configuration.WriteBool(UseShipCap) + "," +
                    AutoAIProgressAmount + "," +
                    AutoAIProgressMinutes + "," +
                    (int)FowType + "," +
                    AIMods + "," +
                    (int)AvailableShips + "," +
                    (int)CurrentCombatStyle + "," +
                    Configuration.WriteBool(HasAstroTrains) + "," +
                    Configuration.WriteBool(HasCloaking) + "," +
                    Configuration.WriteBool(HasTeleporting) + "," +
                    Configuration.WriteBool(HasHeavyDefense) + "," +
                    Configuration.WriteBool(HasMines) + "," +
                    Configuration.WriteBool(HasParasites) + "," +
                    Configuration.WriteBool(HasStarships) + "," +
                    Configuration.WriteBool(HasTurrets) + "," +
                    Configuration.WriteBool(HasTractorBeams) + "," +
                    Configuration.WriteBool(EnableCheats) + "," +
                    Configuration.WriteBool(ParasitesSkipShipCap) + "," +
                    this.OriginalStartingHumanPlayers + "," +
                    (int)this.MapStyle + "," +
                    this.GameOverSecond + "," +
                    this.HasUsedCheats + "," + //index 21
                    ExpansionsEnabled + "," + //index 22
                    MinorFactions + "," + //index 23
                    WestPlayerPlots + "," + //index 24
                    EastPlayerPlots + "," + //index 25
                    Configuration.WriteBool(ShowsNonScoutedWormholeLinks); //index 26
        }

        public void ReadStateString(string StateString,  bool UpdateLobby)
        {
            // An empty string leaves every option untouched and skips the lobby update as well.
            if (StateString == "") return;

            // Split keeps empty entries, so an empty set field still takes its slot and the
            // indices below stay aligned with CreateStateString.
            string[] Parsed = StateString.Split(new char[]{','});
            // Indices 0 to 16 are read without length checks, so a string with fewer than 17
            // fields throws partway through, keeping the fields already assigned; a non-numeric
            // entry makes Convert.ToInt32 throw.
            UseShipCap = Configuration.ReadBool(Parsed[0]);
            this.AutoAIProgressAmount = Convert.ToInt32(Parsed[1]);
            this.AutoAIProgressMinutes = Convert.ToInt32(Parsed[2]);
            FowType = (FogOfWarType)Convert.ToInt32(Parsed[3]);
            // Index 4 holds the AI modifiers and is parsed further down, after AIMods is cleared.
            AvailableShips = (ShipDifficulty)Convert.ToInt32(Parsed[5]);
            CurrentCombatStyle = (CombatStyle)Convert.ToInt32(Parsed[6]);

            HasAstroTrains = Configuration.ReadBool(Parsed[7]);
            HasCloaking = Configuration.ReadBool(Parsed[8]);
            HasTeleporting = Configuration.ReadBool(Parsed[9]);
            HasHeavyDefense = Configuration.ReadBool(Parsed[10]);
            HasMines = Configuration.ReadBool(Parsed[11]);
            HasParasites = Configuration.ReadBool(Parsed[12]);
            HasStarships = Configuration.ReadBool(Parsed[13]);
            HasTurrets = Configuration.ReadBool(Parsed[14]);
            HasTractorBeams = Configuration.ReadBool(Parsed[15]);

            EnableCheats = Configuration.ReadBool(Parsed[16]);
            // Fields from index 17 on are optional so that shorter strings still load; each
            // missing one either keeps its current value or takes the default set in its else
            // branch.
            if (Parsed.Length > 17)
            {
                ParasitesSkipShipCap = Configuration.ReadBool(Parsed[17]);
            }
            if (Parsed.Length > 18)
            {
                this.OriginalStartingHumanPlayers = Convert.ToInt32(Parsed[18]);
            }
            else
            {
                // Without a stored count, the number of human players is recounted from the
                // current game form.
                SetStartingData();
            }
            if (Parsed.Length > 19)
            {
                MapStyle = (MapStyle)Convert.ToInt32(Parsed[19]);
            }
            else
            {
                this.MapStyle = AIWar.MapStyle.Unknown;
            }
            if (Parsed.Length > 20)
            {
                this.GameOverSecond = Convert.ToInt32(Parsed[20]);
            }
            else
            {
                this.GameOverSecond = -1;
            }
            if (Parsed.Length > 21)
            {
                this.HasUsedCheats = Convert.ToBoolean(Parsed[21]);
            }
            else
            {
                // A string without index 21 treats cheats as used exactly when they are enabled.
                this.HasUsedCheats = this.EnableCheats;
            }
            // Each set is cleared even when its field is missing, so a short string leaves it
            // empty instead of holding entries from the previous state.
            this.AIMods.Clear();
            if (Parsed.Length > 4)
            {
                GetAIModsFromString(this.AIMods, Parsed[4]);
            }
            this.EnabledExpansions.Clear();
            if (Parsed.Length > 22)
            {
                GetEnabledExpansionsFromString(this.EnabledExpansions, Parsed[22]);
            }
            this.AIMinorFactions.Clear();
            if (Parsed.Length > 23)
            {
                GetAIMinorFactionsFromString(this.AIMinorFactions, Parsed[23]);
            }
            this.FirstAIPlayerPlots.Clear();
            if (Parsed.Length > 24)
            {
                GetAIPlotsFromString(this.FirstAIPlayerPlots, Parsed[24]);
            }
            this.SecondAIPlayerPlots.Clear();
            if (Parsed.Length > 25)
            {
                GetAIPlotsFromString(this.SecondAIPlayerPlots, Parsed[25]);
            }
            // Unlike the other optional fields there is no else branch, so a missing index 26
            // keeps ShowsNonScoutedWormholeLinks as it was.
            if (Parsed.Length > 26)
            {
                this.ShowsNonScoutedWormholeLinks = Configuration.ReadBool(Parsed[26]);
            }
            // The lobby is refreshed only after every field has been read, so it receives the
            // complete new state.
            if (UpdateLobby)
            {
                UpdateLobbyDisplay();
            }
        }

        public void UpdateLobbyDisplay()
        {
            // Pushes the current options into the lobby singleton, which must exist when this
            // runs; UseShipCap and the Has flags are not passed to any of these calls.
            Windows.Lobby.Instance.SetFowType(FowType);
            Windows.Lobby.Instance.SetAIModifier(AIMods, false);
            // One SetAIPlot method serves both AI players; its second argument is true for the
            // first player's plots and false for the second's.
            Windows.Lobby.Instance.SetAIPlot(FirstAIPlayerPlots, true, false);
            Windows.Lobby.Instance.SetAIPlot(SecondAIPlayerPlots, false, false);
            Windows.Lobby.Instance.SetAIMinorFaction(AIMinorFactions, false);
            Windows.Lobby.Instance.SetEnabledExpansions(EnabledExpansions, false);
            Windows.Lobby.Instance.SetAvailableShips(AvailableShips); //this must come after expansions, so that we know what are new ships, and whether we should disable them
            Windows.Lobby.Instance.SetCombatStyle(CurrentCombatStyle);
            Windows.Lobby.Instance.SetAutoAIProgressAmount(AutoAIProgressAmount);
            Windows.Lobby.Instance.SetAutoAIProgressMinutes(AutoAIProgressMinutes);

            Windows.Lobby.Instance.SetGameOptionCheckboxes(false);
        }

        /// <summary>
        /// Standard logic for converting a set of AIModifier bools to a data string
        /// </summary>
        /// <param name="AIMods"></param>
        public static string GetStringFromAIMods( Dictionary<AIModifier, bool> AIMods )
        {
            // Joins the integer values of the keys with hyphens and skips AIModifier.None, so keys
            // with values 2 and 5 plus None give "2-5"; a null or empty dictionary gives an empty
            // string.
            string Returned = "";
            if (AIMods != null)
            {
                foreach (AIModifier AIMod in AIMods.Keys)
                {
                    if (AIMod == AIModifier.None)
                    {
                        continue;
                    }
                    if (Returned != "")
                    {
                        Returned += "-";
                    }
                    Returned += (int)AIMod;
                }
            }
            return Returned;
        }

        public static void GetAIModsFromString(Dictionary<AIModifier, bool> AIMods, string Data)
        {
            // Clears the target first, then maps each listed modifier to true; None is ignored,
            // and a repeated number just sets the same key again. For example "2-5" yields two
            // keys, each mapped to true.
            AIMods.Clear();
            if (Data == "") return;
            string[] Parsed = Data.Split(new char[] { '-' });
            if (Parsed.Length <= 0) return;

            for (int i = 0; i < Parsed.Length; ++i)
            {
                // A piece that is not an integer makes Convert.ToInt32 throw, leaving the keys
                // added so far; any integer casts to the enum even when no member has that value.
                AIModifier Key = (AIModifier)Convert.ToInt32(Parsed[i]);
                if (Key == AIModifier.None)
                {
                    continue;
                }
                AIMods[Key] = true;
            }
        }

        /// <summary>
        /// Same hyphen encoding as GetStringFromAIMods, but no key value is skipped.
        /// </summary>
        public static string GetStringFromAIPlots(Dictionary<AIPlot, bool> AIPlots)
        {
            string Returned = "";
            if (AIPlots != null)
            {
                foreach (AIPlot AIPlot in AIPlots.Keys)
                {
                    if (Returned != "")
                    {
                        Returned += "-";
                    }
                    Returned += (int)AIPlot;
                }
            }
            return Returned;
        }

        public static void GetAIPlotsFromString(Dictionary<AIPlot, bool> AIPlots, string Data)
        {
            // Mirrors GetAIModsFromString without the None check, so every listed number becomes a
            // key mapped to true, and duplicates collapse into one entry.
            AIPlots.Clear();
            if (Data == "") return;
            string[] Parsed = Data.Split(new char[] { '-' });
            if (Parsed.Length <= 0) return;

            for (int i = 0; i < Parsed.Length; ++i)
            {
                AIPlot Key = (AIPlot)Convert.ToInt32(Parsed[i]);
                AIPlots[Key] = true;
            }
        }

        /// <summary>
        /// Same hyphen encoding as the plot sets, applied to the minor factions.
        /// </summary>
        public static string GetStringFromAIMinorFactions(Dictionary<AIMinorFaction, bool> AIMinorFactions)
        {
            string Returned = "";
            if (AIMinorFactions != null)
            {
                foreach (AIMinorFaction AIMinorFaction in AIMinorFactions.Keys)
                {
                    if (Returned != "")
                    {
                        Returned += "-";
                    }
                    Returned += (int)AIMinorFaction;
                }
            }
            return Returned;
        }

        public static void GetAIMinorFactionsFromString(Dictionary<AIMinorFaction, bool> AIMinorFactions, string Data)
        {
            // Clears and then refills the minor faction set from hyphen-separated integers, each
            // mapped to true.
            AIMinorFactions.Clear();
            if (Data == "") return;
            string[] Parsed = Data.Split(new char[] { '-' });
            if (Parsed.Length <= 0) return;

            for (int i = 0; i < Parsed.Length; ++i)
            {
                AIMinorFaction Key = (AIMinorFaction)Convert.ToInt32(Parsed[i]);
                AIMinorFactions[Key] = true;
            }
        }

        /// <summary>
        /// Writes the expansion ids themselves, so ids 1 and 3 give "1-3".
        /// </summary>
        public static string GetStringFromEnabledExpansions(Dictionary<int, bool> EnabledExpansions)
        {
            string Returned = "";
            if (EnabledExpansions != null)
            {
                foreach (int ExpansionID in EnabledExpansions.Keys)
                {
                    if (Returned != "")
                    {
                        Returned += "-";
                    }
                    Returned += ExpansionID;
                }
            }
            return Returned;
        }

        /// <summary>
        /// Rebuilds the expansion set from hyphen-separated ids; an empty field leaves it empty.
        /// </summary>
        public static void GetEnabledExpansionsFromString(Dictionary<int, bool> EnabledExpansions, string Data)
        {
            EnabledExpansions.Clear();
            if (Data == "") return;
            string[] Parsed = Data.Split(new char[] { '-' });
            if (Parsed.Length <= 0) return;

            for (int i = 0; i < Parsed.Length; ++i)
            {
                int Key = Convert.ToInt32(Parsed[i]);
                EnabledExpansions[Key] = true;
            }
        }
    }
}
