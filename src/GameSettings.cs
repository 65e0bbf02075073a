/*
 * Holds the game's user preferences and last-used new-game choices as public fields, and saves
 * them to a local settings file or loads them back using .NET binary serialization. The protected
 * serialization constructor rebuilds an instance from named values, reading each group only if the
 * stored SERIALIZATION_VERSION is high enough, while GetObjectData always writes the full current
 * set under the same names. LoadFromDisk tries settings.dat, then settings.bak, and otherwise
 * returns a default instance. SaveToDisk first moves the existing file to the backup name and then
 * writes a new one. The volume setters derive each Effective*Volume field whenever a volume is
 * assigned.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Collections.Generic;

namespace AIWar
{
    /// <summary>
    /// Marked Serializable and implementing ISerializable so the formatter calls GetObjectData on
    /// save and the (SerializationInfo, StreamingContext) constructor on load, instead of copying
    /// fields automatically.
    /// </summary>
    [Serializable]
    public class GameSettings : ISerializable
    {
        private const int DEFAULT_ICON_GROUPING_DISTANCE = 12;
        /// <summary>
        /// Floor of the effective volume scale; the volume setters map a 0–100 slider value
        /// linearly from this value (at 0) up to 0 (at 100).
        /// </summary>
        private const double MIN_VOL = -5000.0;
        public bool DisableSound = false;
        public bool DisableMusic = false;
        public bool SortShipTextures = false;
        public bool ShowScoreByDefault = true;
        public bool AllowEdgePanning = true;
        public bool UseSimpleRenderForFarZoom = false;
        public bool UseGameScale = false;
        public bool DisableVeryFarZoom = false;
        /// <summary>
        /// Only IconGroupingDistance is saved; on load the two thresholds below are derived from it
        /// again as twice the distance and equal to the distance.
        /// </summary>
        public int IconGroupingDistance = DEFAULT_ICON_GROUPING_DISTANCE;
        /// <summary>
        /// With the default distance of 12 this comes to 24.
        /// </summary>
        public int IconGroupingLeaveGroupThreshold = DEFAULT_ICON_GROUPING_DISTANCE * 2;//24
        public int IconGroupingJumpToGroupThreshold = DEFAULT_ICON_GROUPING_DISTANCE;//12
        public bool KeepPlayingMusicWhilePaused = false;
        public bool AutomaticallyCheckForUpdates = true;
        public bool UseTBSFriendlyPause = true;
        public bool RestoreZoomWhenActivatingControlGroup = false;
        public bool ZoomInHotkeysCenterOnCursor = false;
        public int DefaultFrameSkip;

        public bool SizeWindow;
        public bool SnapCursor = true;
        public bool ShowWindowToolbar;
        public int WindowWidth = 1024;
        public int WindowHeight = 768;

        public int ExtraTooltipFontSize;
        public bool ReversePanSpeed;
        public bool ReverseZoomSpeed;
        public bool AlwaysShowPlanetNames;
        public bool AlwaysDisplayWormholeNamesTopmost;
        public bool OmitMarkINumerals;
        public bool ShowIntelSummaryByCursor;
        public bool AlwaysShowSelectedUnitsHover;
        public bool ShowShipBarsInFarZoom;
        public bool HideShipRechargeBars;
        public bool ShowMinimapBoxOnTopOfShipBlips;

        public int NebulaDetail = 100;
        public NebulaType NebulaType = AIWar.NebulaType.Realistic2;
        public StarfieldType StarfieldType = AIWar.StarfieldType.Colored;
        public bool DisableStarfields;
        public bool DisablePlanetDisplay;
        public bool DisableJunkRockDisplay;
        public bool DisableSpecialEffectBlending;
        public bool UseSimpleShotEffects;
        public bool HideShots;
        public bool HideExplosions;
        public bool DisableExplosionDebris;
        public bool DisableDamagedShipSmoke;
        public bool DisableBoostLines;
        public bool DisableForceFieldRotation;
        public bool CombinePlanetarySummaryIconColors;
        public bool HidePlanetarySummaryIconCounts;
        public int MinimapSize = 1;

        public NetworkSyncSize NetworkSyncSize = AIWar.NetworkSyncSize.NOver1200;
        public bool SkipBatchNetworkSending;

        /// <summary>
        /// Default slider values (0–100) used by the field initializers below and by the
        /// parameterless constructor.
        /// </summary>
        public const int MUSIC_DEFAULT = 90, WEAPON_DEFAULT = 70, EXPLOSION_DEFAULT = 80, VOICE_DEFAULT = 98, INTERFACE_DEFAULT = 95, 
            SHIPSOUNDS_DEFAULT = 70, ALERTS_DEFAULT = 80;
        /// <summary>
        /// Backing fields for the volume properties; assign through the properties so the matching
        /// Effective*Volume field is recomputed.
        /// </summary>
        private int weaponVolume = WEAPON_DEFAULT;
        private int explosionVolume = EXPLOSION_DEFAULT;
        private int voiceVolume = VOICE_DEFAULT;
        private int interfaceVolume = INTERFACE_DEFAULT;
        private int shipSoundsVolume = SHIPSOUNDS_DEFAULT;
        private int alertsVolume = ALERTS_DEFAULT;
        private int musicVolume = MUSIC_DEFAULT;
        
        public bool KeepAutosaves = false;

        /// <summary>
        /// On load this is raised to the stored value, never lowered, and files older than version
        /// 49 set it to a fixed value.
        /// </summary>
        public int ShowVersionWarning = 0;

        /// <summary>
        /// The setter stores the slider value, then maps it to an effective level: fraction = 1 -
        /// v/100, effective = round(MIN_VOL * fraction). Example: 70 gives fraction 0.3 and
        /// effective -1500; 100 gives 0; 0 gives -5000. Values are not clamped, so 120 gives
        /// fraction -0.2 and effective +1000. The six properties that follow work the same way.
        /// </summary>
        public int WeaponVolume { get { return weaponVolume; } set { weaponVolume = value; double fraction = 1 - weaponVolume / 100.0; EffectiveWeaponVolume = (int)Math.Round(MIN_VOL * fraction); } }
        public int ExplosionVolume { get { return explosionVolume; } set { explosionVolume = value; double fraction = 1 - explosionVolume / 100.0; EffectiveExplosionVolume = (int)Math.Round(MIN_VOL * fraction); } }
        public int VoiceVolume { get { return voiceVolume; } set { voiceVolume = value; double fraction = 1 - voiceVolume / 100.0; EffectiveVoiceVolume = (int)Math.Round(MIN_VOL * fraction); } }
        public int InterfaceVolume { get { return interfaceVolume; } set { interfaceVolume = value; double fraction = 1 - interfaceVolume / 100.0; EffectiveInterfaceVolume = (int)Math.Round(MIN_VOL * fraction); } }
        public int ShipSoundsVolume { get { return shipSoundsVolume; } set { shipSoundsVolume = value; double fraction = 1 - shipSoundsVolume / 100.0; EffectiveShipSoundsVolume = (int)Math.Round(MIN_VOL * fraction); } }
        public int AlertsVolume { get { return alertsVolume; } set { alertsVolume = value; double fraction = 1 - alertsVolume / 100.0; EffectiveAlertsVolume = (int)Math.Round(MIN_VOL * fraction); } }
        public int MusicVolume { get { return musicVolume; } set { musicVolume = value; double fraction = 1 - musicVolume / 100.0; EffectiveMusicVolume = (int)Math.Round(MIN_VOL * fraction); } }

        /// <summary>
        /// Written only by the volume setters and not serialized; they are rebuilt when the loading
        /// constructor or the parameterless constructor assigns the volume properties.
        /// </summary>
        public int EffectiveWeaponVolume;
        public int EffectiveExplosionVolume;
        public int EffectiveVoiceVolume;
        public int EffectiveInterfaceVolume;
        public int EffectiveShipSoundsVolume;
        public int EffectiveAlertsVolume;
        public int EffectiveMusicVolume;
        /// <summary>
        /// Version written into every save. The loading constructor compares the stored value
        /// against fixed thresholds, so adding a saved field means raising this number and reading
        /// the new key only when loadedSerializationVersion is at least the new value.
        /// </summary>
        private const short SERIALIZATION_VERSION = 64;

        /// <summary>
        /// Default AI colours are the third-to-last and second-to-last entries of
        /// Player.AvailableColors, stored as ARGB ints; this needs that array to hold at least
        /// three colours when a GameSettings is created.
        /// </summary>
        public int LastAI1Color = Player.AvailableColors[Player.AvailableColors.Length - 3].ToArgb();
        public AIType LastAI1Type = AIType.Random_Easier;
        public int LastAI1Difficulty = 6;
        public int LastAI1Handicap;
        public int LastAI2Color = Player.AvailableColors[Player.AvailableColors.Length - 2].ToArgb();
        public AIType LastAI2Type = AIType.Random_Easier;
        public int LastAI2Difficulty = 6;
        public int LastAI2Handicap;
        public int ZoomLevel = 4;
        public int PanLevel = 4;
        public int ShowIconsAt = 21;

        /// <summary>
        /// The fields from here down to LastGalaxyFilter remember choices from the last game setup,
        /// so the setup screens can start from them.
        /// </summary>
        public int LastMapSeed;
        public int LastNumberOfPlanets;
        public ShipDifficulty LastShipDifficulty;
        public CombatStyle LastCombatStyle;
        public MapStyle LastMapStyle;
        public bool LastShowSaveLoadDetails;
        public GalaxyDisplayMode LastGalaxyDisplay;
        public GalaxyDisplayFilter LastGalaxyFilter;

        /// <summary>
        /// Field initializers run before this body, so values set here win:
        /// LastAutoAIProgressMinutes ends at 30 even though its initializer says 5. The loading
        /// constructor does not call this one.
        /// </summary>
        public GameSettings()
        {
            // Random.Next treats the upper bound as exclusive, so the seed falls in 1 through
            // 2,000,000,000.
            LastMapSeed = Configuration.PermanentRandom.Next(1, 2000000001);
            LastNumberOfPlanets = 80;
            LastFowType = FogOfWarType.Full;
            // Starts every remembered modifier, plot and minor-faction selection empty.
            LastAIMods.Clear();
            LastFirstAIPlayerPlots.Clear();
            LastSecondAIPlayerPlots.Clear();
            LastAIMinorFactions.Clear();
            LastShipDifficulty = ShipDifficulty.Simple;
            LastCombatStyle = AIWar.CombatStyle.Normal;
            LastMapStyle = AIWar.MapStyle.Simple;
            LastAutoAIProgressAmount = 1;
            LastAutoAIProgressMinutes = 30;
            // Assigning through the properties rather than the backing fields is what fills the
            // Effective*Volume fields; with these defaults, weapon 70 gives -1500 and music 90
            // gives -500.
            WeaponVolume = WEAPON_DEFAULT;
            ExplosionVolume = EXPLOSION_DEFAULT;
            VoiceVolume = VOICE_DEFAULT;
            InterfaceVolume = INTERFACE_DEFAULT;
            ShipSoundsVolume = WEAPON_DEFAULT;
            AlertsVolume = ALERTS_DEFAULT;
            MusicVolume = MUSIC_DEFAULT;
        }

        /// <summary>
        /// Network defaults; the port and MTU are saved and restored (the MTU under the key "MTU").
        /// </summary>
        public int NetworkPort = 32320;
        public int MaximumTransmissionUnit = 1400;
        public string LastManualServerIP = "";

        public FogOfWarType LastFowType = FogOfWarType.Full;

        /// <summary>
        /// Modifier and plot selections are saved as strings built by CurrentOptions and parsed
        /// back on load, while LastAIMinorFactions is saved as a typed dictionary.
        /// </summary>
        public Dictionary<AIModifier, bool> LastAIMods = new Dictionary<AIModifier, bool>();
        public Dictionary<AIPlot, bool> LastFirstAIPlayerPlots = new Dictionary<AIPlot, bool>();
        public Dictionary<AIPlot, bool> LastSecondAIPlayerPlots = new Dictionary<AIPlot, bool>();
        public Dictionary<AIMinorFaction, bool> LastAIMinorFactions = new Dictionary<AIMinorFaction, bool>();
        /// <summary>
        /// Only the field initializers for these apply when an old file has no stored value,
        /// because the loading constructor does not run the parameterless constructor.
        /// </summary>
        public int LastAutoAIProgressAmount = 1, LastAutoAIProgressMinutes = 5;

        public bool LastHasAstroTrains = true;
        public bool LastHasCloaking = true;
        public bool LastHasTeleporting = true;
        public bool LastHasHeavyDefense = true;
        public bool LastHasMines = true;
        public bool LastHasParasites = true;
        public bool LastHasStarships = true;
        public bool LastHasTurrets = true;
        public bool LastHasTractorBeams = true;
        public bool LastShowsNonScoutedWormholeLinks = true;
        public int AutosaveInterval = 10;

        /// <summary>
        /// All saved profiles; files older than version 17 get a single profile built from their
        /// stored player name and colour.
        /// </summary>
        public List<PlayerProfile> PlayerProfiles = new List<PlayerProfile>();

        /// <summary>
        /// Not restored directly on load; only CurrentProfileIndex is read, and on save the index
        /// written comes from this profile, or -1 when it is null.
        /// </summary>
        public PlayerProfile CurrentProfile;

        /// <summary>
        /// Holds the profile index read from the file; -1 is also what is saved when no profile is
        /// current.
        /// </summary>
        public int CurrentProfileIndex = -1;
        /// <summary>
        /// Returns one more than the largest ProfileIndex in PlayerProfiles, with indices below 0
        /// ignored. An empty list gives 1, and profiles with indices 1 and 3 give 4. It scans the
        /// list on every call, so a newly created profile must be added to PlayerProfiles before
        /// the next call or the same index comes back.
        /// </summary>
        public int GetNextProfileIndex()
        {
            int nextProfile = 0;
            foreach (PlayerProfile p in PlayerProfiles)
            {
                if (p.ProfileIndex > nextProfile)
                {
                    nextProfile = p.ProfileIndex;
                }
            }
            return nextProfile + 1;
        }

        public string LicenseKey = "";

        public string Language = "";

        /// <summary>
        /// Falls back to a fixed placeholder name and Configuration.ColorBlue while no profile is
        /// selected, so callers need no null check.
        /// </summary>
        public string CurrentPlayerName { get { if (CurrentProfile == null) { return "No Name Given!"; } return CurrentProfile.PlayerName; } }
        public int CurrentPreferredColor { get { if (CurrentProfile == null) { return Configuration.ColorBlue; } return CurrentProfile.PreferredColor; } }

        /// <summary>
        /// Keyed by int expansion id; both dictionaries are saved as typed values and replaced with
        /// empty ones when an older file has none.
        /// </summary>
        public Dictionary<int, string> ExpansionLicenseKeys = new Dictionary<int, string>();
        public Dictionary<int, bool> ExpansionsDisabled = new Dictionary<int, bool>();

        /// <summary>
        /// Static and shared by every instance; inserted between the application data folder and
        /// the file name in both settings.dat and settings.bak, so changing it switches which pair
        /// of files is read and written.
        /// </summary>
        public static string FileAddendum = "";

        /// <summary>
        /// Field initializers still run before this body, so any key read only above a version
        /// threshold keeps its initializer default when the file is older. Each Info.Get* call
        /// throws if its key is missing, which is why every key added after the first version sits
        /// behind a version check.
        /// </summary>
        protected GameSettings(SerializationInfo Info, StreamingContext Stream)
        {
            // A file with no version key is treated as version 0, which still reads the sound
            // flags, map seed, planet count, player name and colour, and nothing else that is
            // guarded.
            try { loadedSerializationVersion = Info.GetInt16("SERIALIZATION_VERSION"); } catch { loadedSerializationVersion = 0; }

            DisableSound = Info.GetBoolean("DisableSound");
            DisableMusic = Info.GetBoolean("DisableMusic");
                            
            LastMapSeed = Info.GetInt32("LastMapSeed");
            LastNumberOfPlanets = Info.GetInt32("LastNumberOfPlanets");

            // Each block from here on is read only for files whose stored version is at or above
            // its threshold; the thresholds rise in step with the order in which the keys were
            // added.
            if (loadedSerializationVersion >= 2) { NetworkPort = Info.GetInt32("NetworkPort"); }

            if (loadedSerializationVersion >= 3) { LastFowType = (FogOfWarType)Info.GetInt32("LastFowType"); }

            if (loadedSerializationVersion >= 4)
            {
                LastAI1Color = Info.GetInt32("LastAI1Color");
                LastAI1Type = (AIType)Info.GetInt32("LastAI1Type");
                LastAI1Difficulty = Info.GetInt32("LastAI1Difficulty");
                LastAI1Handicap = Info.GetInt32("LastAI1Handicap");
                LastAI2Color = Info.GetInt32("LastAI2Color");
                LastAI2Type = (AIType)Info.GetInt32("LastAI2Type");
                LastAI2Difficulty = Info.GetInt32("LastAI2Difficulty");
                LastAI2Handicap = Info.GetInt32("LastAI2Handicap");
            }

            // Clears first so the parsed string fully replaces the selections and does not merge
            // with them.
            if (loadedSerializationVersion >= 5) { LastAIMods.Clear(); CurrentOptions.GetAIModsFromString(LastAIMods, Info.GetString("LastAIModifier")); }
            
            
            if (loadedSerializationVersion >= 7)
            {
                LastHasAstroTrains = Info.GetBoolean("LastHasAstroTrains");
                LastHasCloaking = Info.GetBoolean("LastHasCloaking");
                LastHasHeavyDefense = Info.GetBoolean("LastHasHeavyDefense");
                LastHasMines = Info.GetBoolean("LastHasMines");
                LastHasParasites = Info.GetBoolean("LastHasParasites");
                LastHasStarships = Info.GetBoolean("LastHasStarships");
                LastHasTurrets = Info.GetBoolean("LastHasTurrets");
            }

            if (loadedSerializationVersion >= 8) { LastHasTractorBeams = Info.GetBoolean("LastHasTractorBeams"); }

            if (loadedSerializationVersion >= 9) { LastManualServerIP = Info.GetString("LastManualServerIP"); }

            if (loadedSerializationVersion >= 10) { DefaultFrameSkip = Info.GetInt32("DefaultFrameSkip"); }

            // Uses the property, so EffectiveMusicVolume is recomputed from the stored value.
            if (loadedSerializationVersion >= 11) { MusicVolume = Info.GetInt32("MusicVolume"); }

            if (loadedSerializationVersion >= 12) { LastHasTeleporting = Info.GetBoolean("LastHasTeleporting"); }

            if (loadedSerializationVersion >= 14) { LastShipDifficulty = (ShipDifficulty)Info.GetInt32("LastShipDifficulty"); }

            if (loadedSerializationVersion >= 15) { SortShipTextures = Info.GetBoolean("SortShipTextures"); ShowScoreByDefault = Info.GetBoolean("ShowScoreByDefault"); }

            if (loadedSerializationVersion >= 16) { AllowEdgePanning = Info.GetBoolean("AllowEdgePanning"); }

            // From version 17 profiles are stored as a list; older files stored a single name and
            // colour, which are converted into one profile below.
            if (loadedSerializationVersion >= 17)
            {
                CurrentProfileIndex = Info.GetInt32("CurrentProfileIndex");
                PlayerProfiles = (List<PlayerProfile>)Info.GetValue("PlayerProfiles", typeof(List<PlayerProfile>));
                CurrentProfile = null;// Grabbed in front end when CurrentProfileIndex is found.
            }
            else
            {
                // Legacy keys: with PlayerProfiles just reset to empty, GetNextProfileIndex gives
                // 1 for this converted profile.
                string pl = Info.GetString("PlayerName");
                int prefC = Info.GetInt32("PreferredColor");
                PlayerProfiles = new List<PlayerProfile>();
                PlayerProfiles.Add(new PlayerProfile(GetNextProfileIndex(), pl, prefC));
            }

            if (loadedSerializationVersion >= 18) { LastGalaxyDisplay = (GalaxyDisplayMode)Info.GetInt32("LastGalaxyDisplay"); }

            if (loadedSerializationVersion >= 19) { AutosaveInterval = Info.GetInt32("AutosaveInterval"); }

            if (loadedSerializationVersion >= 20) { LastCombatStyle = (CombatStyle)Info.GetInt32("LastCombatStyle"); }

            if (loadedSerializationVersion >= 22) { UseGameScale = Info.GetBoolean("UseGameScale"); }

            if (loadedSerializationVersion >= 24) { KeepPlayingMusicWhilePaused = Info.GetBoolean("KeepPlayingMusicWhilePaused"); }

            //Window settings
            if (loadedSerializationVersion >= 25) 
            { 
                SizeWindow = Info.GetBoolean("SizeWindow"); 
                SnapCursor = Info.GetBoolean("SnapCursor"); 
                ShowWindowToolbar = Info.GetBoolean("ShowWindowToolbar");
                WindowWidth = Info.GetInt32("WindowWidth");
                WindowHeight = Info.GetInt32("WindowHeight");
            }

            if (loadedSerializationVersion >= 26)
            {
                ReversePanSpeed = Info.GetBoolean("ReversePanSpeed");
                ReverseZoomSpeed = Info.GetBoolean("ReverseZoomSpeed");
                AlwaysShowPlanetNames = Info.GetBoolean("AlwaysShowPlanetNames");
                AlwaysDisplayWormholeNamesTopmost = Info.GetBoolean("AlwaysDisplayWormholeNamesTopmost");
            }

            if (loadedSerializationVersion >= 28) { LastGalaxyFilter = (GalaxyDisplayFilter)Info.GetInt32("LastGalaxyFilter"); }

            if (loadedSerializationVersion >= 29) { UseTBSFriendlyPause = Info.GetBoolean("UseTBSFriendlyPause"); }

            if (loadedSerializationVersion >= 31) { LastAutoAIProgressAmount = Info.GetInt32("LastAutoAIProgressAmount"); LastAutoAIProgressMinutes = Info.GetInt32("LastAutoAIProgressMinutes"); }

            if (loadedSerializationVersion >= 32) { LastMapStyle = (MapStyle)Info.GetInt32("LastMapStyle"); }

            if (loadedSerializationVersion >= 33) { ZoomLevel = Info.GetInt32("ZoomLevel"); PanLevel = Info.GetInt32("PanLevel"); }

            if (loadedSerializationVersion >= 34)
            {
                OmitMarkINumerals = Info.GetBoolean("OmitMarkINumerals");
                ShowIntelSummaryByCursor = Info.GetBoolean("ShowIntelSummaryByCursor");
                ExtraTooltipFontSize = Info.GetInt32("ExtraTooltipFontSize");
            }

            if (loadedSerializationVersion >= 35) { LastShowSaveLoadDetails = Info.GetBoolean("LastShowSaveLoadDetails"); }

            if (loadedSerializationVersion >= 36) { AlwaysShowSelectedUnitsHover = Info.GetBoolean("AlwaysShowSelectedUnitsHover"); ShowIconsAt = Info.GetInt32("ShowIconsAt"); }

            if (loadedSerializationVersion >= 37) { LastEnableCheats = Info.GetBoolean("LastEnableCheats"); }

            if (loadedSerializationVersion >= 38) { ShowShipBarsInFarZoom = Info.GetBoolean("ShowShipBarsInFarZoom"); HideShipRechargeBars = Info.GetBoolean("HideShipRechargeBars"); }

            if (loadedSerializationVersion >= 39) { ShowMinimapBoxOnTopOfShipBlips = Info.GetBoolean("ShowMinimapBoxOnTopOfShipBlips"); }

            if (loadedSerializationVersion >= 40) { RestoreZoomWhenActivatingControlGroup = Info.GetBoolean("RestoreZoomWhenActivatingControlGroup"); }

            if (loadedSerializationVersion >= 41) { ZoomInHotkeysCenterOnCursor = Info.GetBoolean("ZoomInHotkeysCenterOnCursor"); }

            if (loadedSerializationVersion >= 42) { Language = Info.GetString("Language"); }

            if (loadedSerializationVersion >= 43)
            {
                NebulaDetail = Info.GetInt32("NebulaDetail");
                DisableStarfields = Info.GetBoolean("DisableStarfields");
                DisablePlanetDisplay = Info.GetBoolean("DisablePlanetDisplay");
                DisableJunkRockDisplay = Info.GetBoolean("DisableJunkRockDisplay");
                DisableSpecialEffectBlending = Info.GetBoolean("DisableSpecialEffectBlending");
                UseSimpleShotEffects = Info.GetBoolean("UseSimpleShotEffects");
                HideShots = Info.GetBoolean("HideShots");
                HideExplosions = Info.GetBoolean("HideExplosions");
            }

            // The loaded colour-combining flag is passed straight to PlanetarySummary, so this
            // static call happens as a side effect of loading a version 44 or later file.
            if (loadedSerializationVersion >= 44) 
            { 
                CombinePlanetarySummaryIconColors = Info.GetBoolean("CombinePlanetarySummaryIconColors");
                PlanetarySummary.SetGroupTypeIntegers(CombinePlanetarySummaryIconColors);
                HidePlanetarySummaryIconCounts = Info.GetBoolean("HidePlanetarySummaryIconCounts");
            }

            if (loadedSerializationVersion >= 45) { NebulaType = (NebulaType)Info.GetInt32("NebulaType"); }

            if (loadedSerializationVersion >= 46) { StarfieldType = (StarfieldType)Info.GetInt32("StarfieldType"); }

            // Assigning through the properties recomputes each effective volume; music was already
            // restored at version 11.
            if (loadedSerializationVersion >= 47) 
            { 
                WeaponVolume = Info.GetInt32("WeaponVolume");
                ExplosionVolume = Info.GetInt32("ExplosionVolume");
                VoiceVolume = Info.GetInt32("VoiceVolume");
                InterfaceVolume = Info.GetInt32("InterfaceVolume");
                ShipSoundsVolume = Info.GetInt32("ShipSoundsVolume");
                AlertsVolume = Info.GetInt32("AlertsVolume");
            }

            if (loadedSerializationVersion >= 48) { DisableVeryFarZoom = Info.GetBoolean("DisableVeryFarZoom"); }

            // The stored value only replaces the current one when it is larger; files older than
            // version 49 get the fixed value here.
            if (loadedSerializationVersion >= 49) { int fromFile = Info.GetInt32("ShowVersionWarning"); if (fromFile > ShowVersionWarning) { ShowVersionWarning = fromFile; } } else { ShowVersionWarning = 1201; } 

            if (loadedSerializationVersion >= 50) { MinimapSize = Info.GetInt32("MinimapSize"); }

            if (loadedSerializationVersion >= 51) 
            {
                DisableExplosionDebris = Info.GetBoolean("DisableExplosionDebris");
                DisableDamagedShipSmoke = Info.GetBoolean("DisableDamagedShipSmoke");                
                DisableForceFieldRotation = Info.GetBoolean("DisableForceFieldRotation");
            }

            if (loadedSerializationVersion >= 52)
            {
                NetworkSyncSize = (NetworkSyncSize)Info.GetInt32("NetworkSyncSize");
                SkipBatchNetworkSending = Info.GetBoolean("SkipBatchNetworkSending");
            }

            // From version 53 the license key is stored GZip-compressed under a different key
            // name; versions 21 to 52 stored it plain with no expansion keys, and files below 21
            // keep the empty initializer.
            if (loadedSerializationVersion >= 53)
            {
                LicenseKey = Compressor.DecompressStringGZip(Info.GetString("LicenseKeyCompressed"));
                ExpansionLicenseKeys = (Dictionary<int, string>)Info.GetValue("ExpansionLicenseKeys", typeof(Dictionary<int, string>));
            }
            else if (loadedSerializationVersion >= 21)
            {
                LicenseKey = Info.GetString("LicenseKey");
                ExpansionLicenseKeys = new Dictionary<int, string>();
            }

            // Files without this key get a fresh empty dictionary, so the field is never left null
            // after loading.
            if (loadedSerializationVersion >= 54)
            {
                ExpansionsDisabled = (Dictionary<int, bool>)Info.GetValue("ExpansionsDisabled", typeof(Dictionary<int, bool>));
            }
            else
            {
                ExpansionsDisabled = new Dictionary<int, bool>();
            }

            if (loadedSerializationVersion >= 55)
            {
                LastAIMinorFactions = (Dictionary<AIMinorFaction, bool>)Info.GetValue("LastAIMinorFactions", typeof(Dictionary<AIMinorFaction, bool>));
            }
            else
            {
                LastAIMinorFactions = new Dictionary<AIMinorFaction, bool>();
            }

            if (loadedSerializationVersion >= 56)
            {
                LastFoundAIWarVersion = Info.GetString("LastFoundAIWarVersion");
                LastFoundBetaVersion = Info.GetString("LastFoundBetaVersion");
                LastFoundZenithVersion = Info.GetString("LastFoundZenithVersion");
            }

            if (loadedSerializationVersion >= 57)
            {
                AutomaticallyCheckForUpdates = Info.GetBoolean("AutomaticallyCheckForUpdates");
            }

            if (loadedSerializationVersion >= 58)
            {
                UseSimpleRenderForFarZoom = Info.GetBoolean("UseSimpleRenderForFarZoom");
            }

            if (loadedSerializationVersion >= 59)
            {
                DisableBoostLines = Info.GetBoolean("DisableBoostLines");
            }

            if (loadedSerializationVersion >= 60)
            {
                // Only the distance is stored; the two thresholds are rebuilt from it, so a
                // distance of 10 gives a leave threshold of 20 and a jump threshold of 10.
                IconGroupingDistance = Info.GetInt32("IconGroupingDistance");
                IconGroupingLeaveGroupThreshold = IconGroupingDistance * 2;
                IconGroupingJumpToGroupThreshold = IconGroupingDistance;
            }

            if (loadedSerializationVersion >= 61)
            {
                KeepAutosaves = Info.GetBoolean("KeepAutosaves");
            }

            if (loadedSerializationVersion >= 62)
            {
                MaximumTransmissionUnit = Info.GetInt32("MTU");
            }

            if (loadedSerializationVersion >= 63)
            {
                // Each plot dictionary is cleared and then filled by parsing its stored string,
                // the same way as the AI modifiers.
                LastFirstAIPlayerPlots.Clear(); CurrentOptions.GetAIPlotsFromString(LastFirstAIPlayerPlots, Info.GetString("LastFirstAIPlayerPlots"));
                LastSecondAIPlayerPlots.Clear(); CurrentOptions.GetAIPlotsFromString(LastSecondAIPlayerPlots, Info.GetString("LastSecondAIPlayerPlots"));
            }

            if (loadedSerializationVersion >= 64)
            {
                LastShowsNonScoutedWormholeLinks = Info.GetBoolean("LastShowsNonScoutedWormholeLinks");
            }
 
        }

        /// <summary>
        /// Update-check results; they keep their empty initializers when loading files older than
        /// version 56.
        /// </summary>
        public string LastFoundAIWarVersion = "", LastFoundBetaVersion = "", LastFoundZenithVersion = "";

        /// <summary>
        /// Writes every saved key at the current version. Order does not matter to the formatter,
        /// but each key name must match the one the loading constructor reads, and enums are
        /// written as ints because the reader casts them back from GetInt32.
        /// </summary>
        public void GetObjectData(SerializationInfo Info, StreamingContext Stream)
        {
            // Always stamps the current version, so the next load takes every guarded branch in
            // the loading constructor.
            Info.AddValue("SERIALIZATION_VERSION", (short)SERIALIZATION_VERSION);
            Info.AddValue("DisableSound", DisableSound);
            Info.AddValue("DisableMusic", DisableMusic);
            Info.AddValue("SortShipTextures", SortShipTextures);
            Info.AddValue("UseSimpleRenderForFarZoom", UseSimpleRenderForFarZoom);
            Info.AddValue("UseGameScale", UseGameScale);
            Info.AddValue("ShowScoreByDefault", ShowScoreByDefault);
            Info.AddValue("AllowEdgePanning", AllowEdgePanning);
            Info.AddValue("DisableVeryFarZoom", DisableVeryFarZoom);
            Info.AddValue("IconGroupingDistance", IconGroupingDistance);
            Info.AddValue("KeepPlayingMusicWhilePaused", KeepPlayingMusicWhilePaused);
            Info.AddValue("AutomaticallyCheckForUpdates", AutomaticallyCheckForUpdates);
            Info.AddValue("UseTBSFriendlyPause", UseTBSFriendlyPause);
            Info.AddValue("DefaultFrameSkip", DefaultFrameSkip);

            // The slider values are saved rather than the effective ones, which are recomputed by
            // the setters on load.
            Info.AddValue("WeaponVolume", WeaponVolume);
            Info.AddValue("ExplosionVolume", ExplosionVolume);
            Info.AddValue("VoiceVolume", VoiceVolume);
            Info.AddValue("InterfaceVolume", InterfaceVolume);
            Info.AddValue("ShipSoundsVolume", ShipSoundsVolume);
            Info.AddValue("AlertsVolume", AlertsVolume);
            Info.AddValue("MusicVolume", MusicVolume);
            Info.AddValue("AutosaveInterval", AutosaveInterval);
            // Compressed with the same Compressor that the version 53 load path uses to decompress
            // it.
            Info.AddValue("LicenseKeyCompressed", Compressor.CompressStringGZip(LicenseKey));
            Info.AddValue("ExpansionLicenseKeys", ExpansionLicenseKeys, typeof(Dictionary<int, string>));
            Info.AddValue("ExpansionsDisabled", ExpansionsDisabled, typeof(Dictionary<int, bool>));
            Info.AddValue("Language", Language);
            Info.AddValue("LastAutoAIProgressAmount", LastAutoAIProgressAmount);
            Info.AddValue("LastAutoAIProgressMinutes", LastAutoAIProgressMinutes);
            Info.AddValue("LastShowSaveLoadDetails", LastShowSaveLoadDetails);
            Info.AddValue("RestoreZoomWhenActivatingControlGroup", RestoreZoomWhenActivatingControlGroup);
            Info.AddValue("ZoomInHotkeysCenterOnCursor", ZoomInHotkeysCenterOnCursor);
            Info.AddValue("ShowVersionWarning", ShowVersionWarning);
            Info.AddValue("SizeWindow", SizeWindow);
            Info.AddValue("SnapCursor", SnapCursor);
            Info.AddValue("ShowWindowToolbar", ShowWindowToolbar);
            Info.AddValue("WindowWidth", WindowWidth);
            Info.AddValue("WindowHeight", WindowHeight);
            Info.AddValue("ZoomLevel", ZoomLevel);
            Info.AddValue("PanLevel", PanLevel);
            Info.AddValue("ShowIconsAt", ShowIconsAt);

            Info.AddValue("ReversePanSpeed", ReversePanSpeed);
            Info.AddValue("ReverseZoomSpeed", ReverseZoomSpeed);
            Info.AddValue("AlwaysShowPlanetNames", AlwaysShowPlanetNames);
            Info.AddValue("AlwaysDisplayWormholeNamesTopmost", AlwaysDisplayWormholeNamesTopmost);

            Info.AddValue("OmitMarkINumerals", OmitMarkINumerals);
            Info.AddValue("ShowIntelSummaryByCursor", ShowIntelSummaryByCursor);
            Info.AddValue("AlwaysShowSelectedUnitsHover", AlwaysShowSelectedUnitsHover);
            Info.AddValue("ShowShipBarsInFarZoom", ShowShipBarsInFarZoom);
            Info.AddValue("HideShipRechargeBars", HideShipRechargeBars);
            Info.AddValue("ExtraTooltipFontSize", ExtraTooltipFontSize);
            Info.AddValue("ShowMinimapBoxOnTopOfShipBlips", ShowMinimapBoxOnTopOfShipBlips);

            Info.AddValue("LastMapSeed", LastMapSeed);
            Info.AddValue("LastNumberOfPlanets", LastNumberOfPlanets);
            Info.AddValue("LastFowType", (int)LastFowType);
            // Converted to a string through CurrentOptions; the reader clears the dictionary and
            // parses it back with GetAIModsFromString.
            Info.AddValue("LastAIModifier", CurrentOptions.GetStringFromAIMods(LastAIMods));
            Info.AddValue("LastAIMinorFactions", LastAIMinorFactions, typeof(Dictionary<AIMinorFaction, bool>));

            Info.AddValue("LastShipDifficulty", (int)LastShipDifficulty);
            Info.AddValue("LastCombatStyle", (int)LastCombatStyle);
            Info.AddValue("LastMapStyle", (int)LastMapStyle);
            Info.AddValue("LastGalaxyDisplay", (int)LastGalaxyDisplay);
            Info.AddValue("LastGalaxyFilter", (int)LastGalaxyFilter);

            Info.AddValue("NetworkPort", NetworkPort);
            Info.AddValue("LastManualServerIP", LastManualServerIP);

            Info.AddValue("LastAI1Color", LastAI1Color);
            Info.AddValue("LastAI1Type", (int)LastAI1Type);
            Info.AddValue("LastAI1Difficulty", LastAI1Difficulty);
            Info.AddValue("LastAI1Handicap", LastAI1Handicap);

            Info.AddValue("LastAI2Color", LastAI2Color);
            Info.AddValue("LastAI2Type", (int)LastAI2Type);
            Info.AddValue("LastAI2Difficulty", LastAI2Difficulty);
            Info.AddValue("LastAI2Handicap", LastAI2Handicap);

            Info.AddValue("LastHasAstroTrains", LastHasAstroTrains);
            Info.AddValue("LastHasCloaking", LastHasCloaking);
            Info.AddValue("LastHasTeleporting", LastHasTeleporting);
            Info.AddValue("LastHasHeavyDefense", LastHasHeavyDefense);
            Info.AddValue("LastHasMines", LastHasMines);
            Info.AddValue("LastHasParasites", LastHasParasites);
            Info.AddValue("LastHasStarships", LastHasStarships);
            Info.AddValue("LastHasTurrets", LastHasTurrets);
            Info.AddValue("LastHasTractorBeams", LastHasTractorBeams);
            Info.AddValue("LastEnableCheats", LastEnableCheats);

            Info.AddValue("PlayerProfiles", PlayerProfiles, typeof(List<PlayerProfile>));
            // Saves the selected profile's own ProfileIndex rather than the CurrentProfileIndex
            // field, and -1 when no profile is selected.
            Info.AddValue("CurrentProfileIndex", CurrentProfile == null ? -1 : CurrentProfile.ProfileIndex);
            
            Info.AddValue("NebulaDetail", NebulaDetail);
            Info.AddValue("DisableStarfields", DisableStarfields);
            Info.AddValue("DisablePlanetDisplay", DisablePlanetDisplay);
            Info.AddValue("DisableJunkRockDisplay", DisableJunkRockDisplay);
            Info.AddValue("DisableSpecialEffectBlending", DisableSpecialEffectBlending);
            Info.AddValue("UseSimpleShotEffects", UseSimpleShotEffects);
            Info.AddValue("HideShots", HideShots);
            Info.AddValue("HideExplosions", HideExplosions);
            Info.AddValue("DisableExplosionDebris", DisableExplosionDebris);
            Info.AddValue("DisableDamagedShipSmoke", DisableDamagedShipSmoke);
            Info.AddValue("DisableBoostLines", DisableBoostLines);
            Info.AddValue("DisableForceFieldRotation", DisableForceFieldRotation);

            Info.AddValue("CombinePlanetarySummaryIconColors", CombinePlanetarySummaryIconColors);
            Info.AddValue("HidePlanetarySummaryIconCounts", HidePlanetarySummaryIconCounts);
            Info.AddValue("NebulaType", (int)NebulaType);
            Info.AddValue("StarfieldType", (int)StarfieldType);

            Info.AddValue("MinimapSize", MinimapSize);

            Info.AddValue("NetworkSyncSize", (int)NetworkSyncSize);
            Info.AddValue("SkipBatchNetworkSending", SkipBatchNetworkSending);

            Info.AddValue("LastFoundAIWarVersion", LastFoundAIWarVersion);
            Info.AddValue("LastFoundBetaVersion", LastFoundBetaVersion);
            Info.AddValue("LastFoundZenithVersion", LastFoundZenithVersion);

            Info.AddValue("KeepAutosaves", KeepAutosaves);

            Info.AddValue("MTU", MaximumTransmissionUnit);

            // Both plot dictionaries are saved as strings, matching the GetAIPlotsFromString calls
            // in the version 63 read.
            Info.AddValue("LastFirstAIPlayerPlots", CurrentOptions.GetStringFromAIPlots(LastFirstAIPlayerPlots));
            Info.AddValue("LastSecondAIPlayerPlots", CurrentOptions.GetStringFromAIPlots(LastSecondAIPlayerPlots));
            Info.AddValue("LastShowsNonScoutedWormholeLinks", LastShowsNonScoutedWormholeLinks);
        }

        /// <summary>
        /// The disabled list is built on first use and cached for the life of this instance, so
        /// later edits to the file are not seen until a new GameSettings is created.
        /// </summary>
        public bool IsAITypeDisabled(AIType aiType)
        {
            if (DisabledAITypes == null) { PrepareDisabledAITypesList(); }
            return DisabledAITypes.Contains(aiType);
        }
        /// <summary>
        /// Reads disabledaitypes.txt from the application's base directory. A line counts only if
        /// it exactly matches an AIType name (case-sensitive, no trimming), and other lines are
        /// ignored. If the file is missing the list stays empty; if reading throws, the exception
        /// is swallowed and the list keeps whatever was added so far.
        /// </summary>
        private void PrepareDisabledAITypesList()
        {
            if (DisabledAITypes == null)
            {
                DisabledAITypes = new List<AIType>();
                string fileName = AppDomain.CurrentDomain.BaseDirectory + "disabledaitypes.txt";
                if (File.Exists(fileName))
                {
                    try
                    {
                        // Each line is compared against every enum value, so a repeated line adds
                        // the same AIType more than once; Contains gives the same answer either
                        // way.
                        foreach (string line in File.ReadAllLines(fileName)) { foreach (AIType listsType in Enum.GetValues(typeof(AIType))) { if (line == listsType.ToString()) { DisabledAITypes.Add(listsType); } } }
                    }
                    catch { }
                }
            }
        }
        /// <summary>
        /// Null means not built yet; it is not serialized, so every loaded instance rebuilds it on
        /// first query.
        /// </summary>
        private List<AIType> DisabledAITypes = null;

        /// <summary>
        /// Scales the saved ZoomLevel by a fixed FInt step, so the default level 4 gives 4 ×
        /// FInt.FromParts(0, 25).
        /// </summary>
        public FInt BaseZoomSpeed { 
            get { return ZoomLevel * (FInt.FromParts(0, 25));
            }
        }
        /// <summary>
        /// PanLevel times 5, so the default level 4 gives a pan speed of 20.
        /// </summary>
        public FInt BasePanSpeed { get { return PanLevel * (FInt)5; 
            } }

        /// <summary>
        /// Set only by the loading constructor; the parameterless constructor leaves it at 0.
        /// </summary>
        private readonly short loadedSerializationVersion;

        public FInt ShowIconsAtLevel // 1 through 21 (well, it can go lower than this)
        {
            get
            {
                // Values above 21 are split: the first 21 steps use one rate and the excess uses a
                // second, smaller step.
                int iconLevel = ShowIconsAt;
                // For ShowIconsAt 25 this gives 4 extra steps and iconLevel clamped to 21, so the
                // result is One - 21 × FromParts(0, 33) - 4 × FromParts(0, 4). At 21 or below the
                // second term is zero.
                int upToIconsAt = (iconLevel > 21 ? iconLevel - 21 : 0);
                if (iconLevel > 21) { iconLevel = 21; }

                return Mat.One - (iconLevel * FInt.FromParts(0, 33)) - upToIconsAt * FInt.FromParts(0, 4);
            }
        }

        public bool LastEnableCheats = false;

        /// <summary>
        /// Returns a usable instance in every case: a deserialized settings.dat if possible,
        /// otherwise a deserialized settings.bak, otherwise new defaults. Read and deserialization
        /// failures are swallowed. When settings.dat does not exist, defaults are returned without
        /// trying the backup.
        /// </summary>
        public static GameSettings LoadFromDisk()
        {
            string gameSettings = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "settings.dat";
            if (!File.Exists(gameSettings)) { return new GameSettings(); }

            byte[] serializedObject;

            try
            {
                // FileShare.ReadWrite lets the file be opened even if another handle has it open
                // for writing.
                using (var fs = new FileStream(gameSettings, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    serializedObject = new byte[fs.Length];
                    fs.Read(serializedObject, 0, serializedObject.Length);
                    fs.Close();
                }
                // The cast assumes the file holds a GameSettings; a different type throws
                // InvalidCastException, which the catch turns into the backup attempt.
                return (GameSettings)Serializer.Deserialize(serializedObject);
            }
            catch { }

            // Reached only when settings.dat exists but could not be read or deserialized.
            gameSettings = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "settings.bak";
            if (!File.Exists(gameSettings)) { return new GameSettings(); }

            try
            {
                using (var fs = new FileStream(gameSettings, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    serializedObject = new byte[fs.Length];
                    fs.Read(serializedObject, 0, serializedObject.Length);
                    fs.Close();
                }
                return (GameSettings)Serializer.Deserialize(serializedObject);
            }
            catch { }
            return new GameSettings();
        }

        /// <summary>
        /// Moves the previous settings.dat to settings.bak and then writes a fresh settings.dat, so
        /// that if the new write fails, LoadFromDisk can still fall back to the last good copy.
        /// Errors during the backup move are swallowed, but serialization and write errors reach
        /// the caller.
        /// </summary>
        public void SaveToDisk()
        {
            string gameSettings = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "settings.dat";

            try
            {
                if (File.Exists(gameSettings))
                {
                    string backupName = Configuration.GetLocalApplicationDataFolder() + FileAddendum + "settings.bak";
                    // File.Move throws when the destination exists, so the old backup is deleted
                    // first.
                    if (File.Exists(backupName)) { File.Delete(backupName); }
                    File.Move(gameSettings, backupName);
                }
            }
            catch { }

            // Serializer drives GetObjectData, so what is written here is exactly the key set
            // listed there.
            byte[] serializedObject = Serializer.Serialize(this);

            // FileMode.Create truncates or creates the file, and FileShare.None keeps other
            // handles out while it is written.
            FileStream fs = new FileStream(gameSettings, FileMode.Create, FileAccess.ReadWrite, FileShare.None);
            fs.Write(serializedObject, 0, serializedObject.Length);
            fs.Close();
        }
    }
}
