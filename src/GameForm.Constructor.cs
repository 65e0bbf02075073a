/*
 * Builds the main game window and holds much of its shared state. The constructor reads
 * command-line switches, loads settings and the current profile, checks the license key, sorts
 * each expansion into a status, picks a UI culture from a vendor file, then sets up the window,
 * Direct3D, input, logo and three update controllers. Startup results live in static fields such
 * as trial flags, expansion statuses and versions, vendor code and UI-less mode, which the rest of
 * the partial class reads. Per-game state sits in instance fields, with CurrentPlanet, HoverPlanet
 * and HoverPlanetPath kept in step by SetCurrentPlanet and the HoverPlanet setter. Closing the
 * form or an update request both lead to ShutdownGame, which logs the game result before stopping
 * networking and the AI loop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using AIWar.Windows;
using Kjs.AppLife.Update.Controller;

namespace AIWar
    {
    public partial class GameForm : Form
        {
        #region DEBUG-enabling hardcodes for diagnostics only
        private static int RedundantCommandCount = 0;
        private static int CommandSentCount = 0;
        private static int AICommandSentCount = 0;
        public static int MAX_RELATIVE_TIME = 500;
        /// <summary>
        /// Gates the second-instance check in the constructor: only while this is true does a
        /// second running AIWar process switch to the "second" settings addendum and the second
        /// screen.
        /// </summary>
        public static bool DEBUG_MODE = true;
        public static bool IsSecondGameOnMachine = false;
        public static string StartingDirectory = "";
        public static GameImage knowledgeImageSmall = null;
        public static GameImage metalImageSmall = null;
        public static GameImage aiLevelImageSmall = null;
        public static GameImage crystalImageSmall = null;
        private static GameImage[] energyImages = null;
        public static int currentEnergyImage = 0;
        public static GameImage zenmevelLogo = null;
        public static GameImage vendorLogo = null;
        /// <summary>
        /// Two-entry colour cycle built from the ARGB values of Firebrick and DarkOrange; how it
        /// steps between them is up to ColorCycle.
        /// </summary>
        public static ColorCycle attritionColors = new ColorCycle(new int[] { Color.Firebrick.ToArgb(), Color.DarkOrange.ToArgb() });
        private static Counter energyImageCounter = new Counter(6);
        private static GameImage[] gatherPointImages = null;
        private static int currentGatherPointImage = 0;
        private static bool gatherPointCountingUp = true;
        private static Counter gatherPointCounter = new Counter(4);
        public static MiniMap miniMap = null;
        public static ResourceDisplay resourceDisplay = null;
        public static ScoreDisplay scoreDisplay = null;
        public static PlanetarySummary planetarySummary = null;
        public static MissionSummary missionSummary = null;
        public static bool DESYNC_LOG = false;
        public static bool COMMAND_LOG = false;
        #endregion
        /// <summary>
        /// Assigned as the constructor's first step, so code that runs during construction, such as
        /// the expansion checks that read Instance.GameSettings, already finds this form here.
        /// </summary>
        public static GameForm Instance = null;
        private List<ForegroundObject> oldOnScreenList = new List<ForegroundObject>();
        private List<ForegroundUnitType[]> UnitTypesToExport = new List<ForegroundUnitType[]>();
        private List<UnitRelativeStrengthResult> UnitRelativeStrengthResults = new List<UnitRelativeStrengthResult>();
        private List<ForegroundObject> UnitRelativeObjectsToRemove = new List<ForegroundObject>();
        /// <summary>
        /// Starts at -1, before any unit-type export index has been chosen.
        /// </summary>
        private int unitTypesForExportIndex = -1;
        private string UnitTypesCoreFilename = "";
        public List<GameCommand> ClientRequestedCommands = new List<GameCommand>();

        /// <summary>Mouse cursor position relative to game play area.</summary>
        public Point CursorPosition = new Point(-1, -1);
        private StringBuilder imagesNotFoundList = new StringBuilder();
        public Point LastShipPlacementModePoint = new Point(0, 0);
        public DateTime LastShipPlacementModeTime = DateTime.Now;
        public string LastShipPlacementModeRedReason = "";
        public List<ForegroundObject> selectedObjs = new List<ForegroundObject>();
        /// <summary>
        /// Fixed length of 628 flags, indexes 0 to 627. The field is readonly, so the array itself
        /// can't be swapped out; only its entries change.
        /// </summary>
        public readonly bool[] selectedObjIconsMy = new bool[628];
        public readonly bool[] selectedObjIconsAllies = new bool[628];
        public Dictionary<int, bool> selectedObjControlGroups = new Dictionary<int, bool>();
        public string DebugText = "";
        public string NextDebugText = "";
        public bool IsHUDEnabled = true;
        public int LastLocalPlayerHomeHit = -1;
        public int LastScoreY = 700;
        public List<IncomingWaveInfo> incomingWaveInfo = new List<IncomingWaveInfo>();
        public string YesNoText = "";
        public Size YesNoTextSize = new Size(0, 0);

        private List<TextLine> workingLines = new List<TextLine>();
        private Rectangle AlertBoxBounds = new Rectangle(0, 0, 0, 0);
        /// <summary>
        /// Fixed capacity of 32 planets. An index of 32 or more throws IndexOutOfRangeException
        /// rather than growing the array.
        /// </summary>
        private Planet[] AlertFocalPoints = new Planet[32];
        private DateTime lastZoomTime = DateTime.Now;
        private Dictionary<System.Windows.Forms.Keys, DateTime> lastButtonDownFirst = new Dictionary<System.Windows.Forms.Keys, DateTime>();
        private Dictionary<System.Windows.Forms.Keys, DateTime> nextToLastButtonDownFirst = new Dictionary<System.Windows.Forms.Keys, DateTime>();
        public CurrentOptions Options = new CurrentOptions();
        public List<NextTurnData> NextTurns = new List<NextTurnData>();
        public int Turn = 1;
        public bool DoFullRunOnCurrentTurn = true;
        public int ShowGuideForMark = -1;
        public bool ShowScore = true;
        public int GameSpeed = 1;
        public int CurrentAISyncCycle = 1;
        public int OverallShipCap = 100;
        public DateTime LastTurnEnd = DateTime.Now;
        public DateTime MaxProcessCycleTime = DateTime.Now;
        public DateTime MaxMoveOtherCycleTime = DateTime.Now;
        public DateTime MaxCollisionCycleTime = DateTime.Now;
        public DateTime MaxMusicCycleTime = DateTime.Now;
        public DateTime MaxRenderTime = DateTime.Now;
        public List<GameCommand> ServerCommands = new List<GameCommand>();
        public System.Diagnostics.Stopwatch turnSWFull = new System.Diagnostics.Stopwatch();
        public System.Diagnostics.Stopwatch turnSWPart = new System.Diagnostics.Stopwatch();
        public List<ForegroundObject> removingFG = new List<ForegroundObject>();
        private System.Diagnostics.Stopwatch swProcessing = new System.Diagnostics.Stopwatch();
        private System.Diagnostics.Stopwatch debugTimer = new System.Diagnostics.Stopwatch();
        /// <summary>
        /// Fixed at 500 entries, so any index from 500 upward throws instead of extending the
        /// array.
        /// </summary>
        private long[] lastProcessingTimeByPlanet = new long[500];
        /// <summary>
        /// Music paths are relative and use backslash separators, so they resolve against whatever
        /// base the audio code combines them with.
        /// </summary>
        public string titleMusic = "Music\\TitleTheme.ogg";
        public string victoryMusic = "Music\\Victory.ogg";
        public string defeatMusic = "Music\\Defeat.ogg";
        /// <summary>
        /// -1 until a map seed is set. ShutdownGame puts it back to -1 when it returns to the lobby
        /// rather than exiting.
        /// </summary>
        public int MapRandomSeed = -1;
        public int BaseStarfieldStyle = 1;
        public List<GameSmallButton> SmallButtons = new List<GameSmallButton>();
        #region Small buttons in engine
        public static GameSmallButton zoom0 = null;
        public static GameSmallButton zoom1 = null;
        public static GameSmallButton zoom2 = null;
        public static GameSmallButton zoom3 = null;
        public static GameSmallButton priority0 = null;
        public static GameSmallButton priority1 = null;
        public static GameSmallButton priority2 = null;
        public static GameSmallButton priority3 = null;
        public static GameSmallButton priority4 = null;
        public static GameSmallButton priority5 = null;
        public static GameSmallButton priority6 = null;
        public static GameSmallButton priority7 = null;
        public static GameSmallButton priority8 = null;
        public static GameSmallButton priority9 = null;
        public static GameSmallButton notes = null;
        public static GameSmallButton combat = null;
        public static GameSmallButton flare = null;
        public static GameSmallButton flareGalaxy = null;
        public static GameSmallButton message = null;
        public static GameSmallButton messageGalaxy = null;
        public static GameSmallButton dispGalaxy = null;
        public static GameSmallButton filterGalaxy = null;
        #endregion
        public List<GameSmallButton> GalaxySmallButtons = new List<GameSmallButton>();
        public List<Planet> HoverPlanetPath = new List<Planet>();
        public int LastCurrentPlanetShipTypesGameSecond = -1;
        public int LastPausedPlanetarySummaryUpdateRealMillisecond = -1001;
        public int LastScoreGameSecond = -1;
        public TechType LastTechType = TechType.CategoryIIthruIII;
        public Dictionary<string, BuyCategory> LastBuyGroupCategories = new Dictionary<string, BuyCategory>();

        #region Game versioning
        public int GameVersionInternal = 1;
        /// <summary>
        /// The constructor appends "Trial" to this string in trial mode, and the update controllers
        /// strip that suffix again before parsing it as a Version.
        /// </summary>
        public string GameVersion = "3.1.2.0";
        #endregion

        /// <summary>
        /// Looks up a foreground object by number. Negative numbers return null without touching
        /// the dictionary, and a number that isn't present also returns null, so callers must
        /// handle null rather than catch an exception.
        /// </summary>
        public ForegroundObject TryGetFgObject(int FgObjectNumber)
            {
            if (FgObjectNumber < 0)
                {
                return null;
                }
            ForegroundObject F;
            if (globalFgObjectsInternal.TryGetValue(FgObjectNumber, out F))
                {
                return F;
                }
            return null;
            }

        #region Mouse input
        public int PlanetPriorityLevel = -1;
        private InputMode inputMode = InputMode.Normal;
        /// <summary>
        /// All -1 until a drag selection sets real bounds.
        /// </summary>
        public Rectangle SelectionRectangle = new Rectangle(-1, -1, -1, -1);
        public Point SelectionOrigin = new Point(0, 0);
        public Point SelectedCenter = new Point(0, 0);
        public Point MiddleMouseDownOnPoint = new Point(0, 0);
        public Point ArcMoveFirstPoint = new Point(0, 0);
        #endregion
        #region Rendering state and methods
        /// <summary>
        /// Read-only on purpose: the current planet changes only through SetCurrentPlanet, which
        /// saves and restores the per-planet camera.
        /// </summary>
        public Planet CurrentPlanet
            {
            get
                {
                return currentPlanet;
                }
            }
        /// <summary>
        /// Switches the viewed planet. Before the switch it stores the outgoing planet's viewport
        /// centre and zoom on that planet. If the incoming planet has stored values and
        /// RestoreOldSettings is true, the camera jumps back to them. For example, leaving planet A
        /// at zoom 2, then returning to A with RestoreOldSettings true, brings zoom 2 back.
        /// </summary>
        public void SetCurrentPlanet(Planet P, bool RestoreOldSettings)
            {
            // Set even when P is already current, so a repeat call still marks the selection as
            // changed even though the early return skips everything else.
            SelectedChanged = true;
            if (currentPlanet == P)
                {
                return;
                }
            if (currentPlanet != null)
                {
                // This flag is what lets a later switch back to this planet restore its camera;
                // without it the saved centre and zoom would be ignored.
                currentPlanet.HasLastLocalPlayerPositions = true;
                currentPlanet.LastLocalPlayerViewportCenter = new Point(Direct3DWrapper.ViewportCenterX, Direct3DWrapper.ViewportCenterY);
                currentPlanet.LastLocalPlayerZoom = Direct3DWrapper.Zoom;
                }
            currentPlanet = P;
            // A planet never visited before, or null, keeps the present camera, because only
            // planets with HasLastLocalPlayerPositions set are restored.
            if (currentPlanet != null && currentPlanet.HasLastLocalPlayerPositions)
                {
                if (RestoreOldSettings)
                    {
                        Direct3DWrapper.SetZoom(currentPlanet.LastLocalPlayerZoom, true, false, Mat.Zero);
                        Direct3DWrapper.SetViewportCenter(currentPlanet.LastLocalPlayerViewportCenter.X, currentPlanet.LastLocalPlayerViewportCenter.Y);
                    }
                }
            // The hover path is only cleared here, not rebuilt; it is rebuilt the next time
            // HoverPlanet changes.
            HoverPlanetPath.Clear();
            // Puts the ship-types timestamp back to -1, its starting value, after the planet
            // switch.
            this.LastCurrentPlanetShipTypesGameSecond = -1;
            if (planetarySummary != null)
                {
                planetarySummary.Reset(true);
                }
            // Forces a full garbage collection on every real planet change, which costs a pause
            // each time a different planet is picked.
            GC.Collect();
            }

        public Planet HoverPlanet
            {
            get
                {
                return hoverPlanet;
                }
            // Assigning the same planet again does nothing, so the path is recomputed only when
            // the hovered planet actually changes.
            set
                {
                if (hoverPlanet == value)
                    {
                    return;
                    }
                hoverPlanet = value;
                RecalculateHoverPlanetPath();
                }
            }

        /// <summary>
        /// Rebuilds HoverPlanetPath from the viewed planet to the hovered one. In the lobby
        /// (RunStatus.GameStart) the start is instead the first planet in the planets list
        /// controlled by the local player, which is also stored in currentPlanetLobby. The path
        /// stays empty if either end is null or both are the same planet.
        /// </summary>
        private void RecalculateHoverPlanetPath()
            {
            HoverPlanetPath.Clear();
            Planet current = currentPlanet;
            if (this.RunStatus == AIWar.RunStatus.GameStart)
                {
                currentPlanetLobby = null;
                foreach (Planet P in planets)
                    {
                    if (P.ControllingPlayer == LocalPlayerNumber)
                        {
                        currentPlanetLobby = P;
                        break;
                        }
                    }
                current = currentPlanetLobby;
                }
            if (hoverPlanet == null || current == null || hoverPlanet == current)
                {
                return;
                }
            HoverPlanetPath = FindShortestPathBetweenPlanets(current, hoverPlanet, false);
            // The start planet is put at index 0 after the search, so the list always begins with
            // the planet the path leaves from. For example, from A to hovered C the list starts
            // with A.
            HoverPlanetPath.Insert(0, current);
            }

        /// <summary>
        /// Scans Instance.players once for an AI of type TagTeamer and caches the answer. Later
        /// reads return the cached value and don't notice players added or changed afterwards,
        /// until HasCheckedForTagTeamerAI is cleared.
        /// </summary>
        public bool HasTagTeamerAI
            {
            get
                {
                if (!HasCheckedForTagTeamerAI)
                    {
                    foreach (Player P in Instance.players)
                        {
                        if (P.AIType == AIType.TagTeamer)
                            {
                            RawHasTagTeamerAI = true;
                            break;
                            }
                        }
                    HasCheckedForTagTeamerAI = true;
                    }
                return RawHasTagTeamerAI;
                }
            }

        public static bool TestMode = false;

        public static int FalsePlayerCount = 0;

        /// <summary>
        /// Turned on by the "steam" command-line argument in the constructor.
        /// </summary>
        public static bool IS_STEAM_VERSION = false;

        public static ShipType TestAIType = ShipType.None;

        /// <summary>
        /// Holding F5, F6 or F7 overrides the chosen minimap mode for as long as the key stays
        /// down. The checks run in that order, so with F5 and F7 both held F5 wins and military
        /// ships are shown. With none held, the saved MiniMapDisplay applies.
        /// </summary>
        public MiniMapDisplayMode MiniMapDisplayEffective
            {
            get
                {
                if (DirectInputWrapper.keysDownPrior.ContainsKey(Keys.F5))
                    {
                    return MiniMapDisplayMode.MilitaryShips;
                    }
                else if (DirectInputWrapper.keysDownPrior.ContainsKey(Keys.F6))
                    {
                    return MiniMapDisplayMode.ResourcesAndWormholes;
                    }
                else if (DirectInputWrapper.keysDownPrior.ContainsKey(Keys.F7))
                    {
                    return MiniMapDisplayMode.EnemyShips;
                    }
                else
                    {
                    return this.MiniMapDisplay;
                    }
                }
            }
        #endregion

        #region License mode
        /// <summary>Is version in Trial mode?</summary>
        public static bool IsTrialMode = false;

        /// <summary>If TRUE, then Trial Mode is only on because an installed expansion is not licensed.</summary>
        public static bool IsExpansionTrial = false;

        /// <summary>Is the game in Trial mode, either locally or through any player?</summary>
        public bool IsTrialModeEffective
            {
            // True when this copy runs in trial mode, or when any player in the players list is a
            // trial player. So one trial player puts the whole game in trial mode for everyone.
            get
                {
                if (IsTrialMode)
                    {
                    return true;
                    }
                foreach (Player P in players)
                    {
                    if (P.IsTrialPlayer)
                        {
                        return true;
                        }
                    }
                return false;
                }
            }
        #endregion

        /// <summary>
        /// Set by the "runsim" argument. It skips the cursor, license key check, window styling,
        /// Direct3D, input, logo and title, and it also skips the exit confirmation when closing.
        /// </summary>
        public static bool IsUILess = false;
        #region Expansions
        /// <summary>
        /// Keyed by expansion number from 1 to MaxExpansionNumber. The constructor fills every key
        /// in that range, with Missing when the expansion's Version.txt is absent.
        /// </summary>
        public static Dictionary<int, ExpansionsStatus> ExpansionStatuses = new Dictionary<int, ExpansionsStatus>();
        public static Dictionary<int, string> ExpansionVersions = new Dictionary<int, string>();
        #endregion
        #region Vendors
        /// <summary>
        /// First line of vendor.dat beside the executable. It stays "" when the file is absent,
        /// empty or can't be read.
        /// </summary>
        public static string VendorCode = "";
        #endregion

        public string GameLoadingFromVersion = "";
        public List<string> ServerReceivingDataLog = new List<string>();
        public StringBuilder ClientReceivingDataLog = new StringBuilder();
        public StringBuilder ClientServerReceivingDataLog = new StringBuilder();
        public StringBuilder ClientMessagesSentToServer = new StringBuilder();
        private DateTime LastServerPing = DateTime.Now;
        public static Image GameLogo = null;
        /// <summary>
        /// Filled in the constructor with 1000 distinct generated keys, each three numbers joined
        /// by dashes.
        /// </summary>
        public Dictionary<string, bool> licenseKeys = new Dictionary<string, bool>();

        /// <summary>
        /// Upper bound of the expansion loop in the constructor; with 1, only expansion 1 is
        /// examined.
        /// </summary>
        public int MaxExpansionNumber = 1;

        /// <summary>
        /// Runs all startup work in a fixed order: settings must load before the license and
        /// expansion checks read them, and the UI culture must be set before Language and the form
        /// components initialize. Some steps end construction early: a second instance with only
        /// one screen, or a Direct3D failure, returns before the logo, title and update controllers
        /// are set up.
        /// </summary>
        public GameForm()
            {
            Instance = this;
            // GetCommandLineArgs includes the executable path as its first element, so that entry
            // also passes through the switch but matches no case.
            string[] Args = System.Environment.GetCommandLineArgs();
            if (Args.Length > 0)
                {
                string oneArg;
                foreach (string S2 in Args)
                    {
                    switch (S2)
                        {
                        case "runsim":
                            IsUILess = true;
                            IsExportingUnitRelativeChart = true;
                            break;
                        case "steam":
                            IS_STEAM_VERSION = true;
                            break;
                        default:
                            // Any argument starting with "core" has that text removed and the rest
                            // parsed as an integer, so "core3" sets UnitTypesCoreIndex to 3. A
                            // non-numeric remainder such as "coreX" makes Convert.ToInt32 throw
                            // FormatException and stops construction.
                            if (S2.StartsWith("core"))
                                {
                                oneArg = S2.Replace("core", "");
                                UnitTypesCoreIndex = Convert.ToInt32(oneArg);
                                }
                            break;
                        }   
                    }
                }
            if (IsUILess == false)
                {
                this.Cursor = CreateAnimatedCursor(AppDomain.CurrentDomain.BaseDirectory + "Images\\Cursor\\Normal.ani");
                }
            // Counts running processes named AIWar, which includes this one, so a result above 1
            // means another copy is already running.
            IsSecondGameOnMachine = DEBUG_MODE && System.Diagnostics.Process.GetProcessesByName("AIWar").Length > 1;
            if (IsSecondGameOnMachine)
                {
                // Set before LoadFromDisk so the addendum is already in place when the settings
                // file is read.
                GameSettings.FileAddendum = "second";
                }
            // The loaded settings replace the object whose FileAddendum was just set.
            GameSettings = GameSettings.LoadFromDisk();
            foreach (PlayerProfile pp in this.GameSettings.PlayerProfiles)
                {
                if (pp.ProfileIndex == this.GameSettings.CurrentProfileIndex)
                    {
                    this.GameSettings.CurrentProfile = pp;
                    break;
                    }
                }
            // The index is reset to -1 once the matching profile has been copied into
            // CurrentProfile.
            this.GameSettings.CurrentProfileIndex = -1;
            if (IsUILess == false)
                {
                Configuration.ToggleAccessibilityShortcutKeys(false);
                Steamworks.Initialize();

                // Fill up license keys
                MersenneTwister mt = new MersenneTwister(7);
                // Duplicate keys land on the same dictionary entry, so the loop keeps drawing
                // until 1000 distinct keys exist. The fixed seed of 7 makes the same set come out
                // on every run.
                while (licenseKeys.Count < 1000)
                    {
                    string newKey = "";
                    for (int j = 0; j < 3; j++)
                        {
                        if (j > 0)
                            {
                            newKey += "-";
                            }
                        // Each dash-separated part is the number returned by mt.Next(100, 9999),
                        // appended as decimal text.
                        newKey += mt.Next(100, 9999);
                        }
                    licenseKeys[newKey] = true;
                    }

                // Verify license key
                if (IsValidLicenseKey(GameSettings.LicenseKey) == false)
                    {
                    // An unrecognised key puts the whole game in trial mode and tags the version
                    // string with "Trial".
                    IsTrialMode = true;
                    if (IsTrialMode)
                        {
                        this.GameVersion += "Trial";
                        }
                    }
                }

            #region Initialize expansions
            // A settings file without expansion keys gets an empty dictionary, so the ContainsKey
            // checks below can't fail on null.
            if (Instance.GameSettings.ExpansionLicenseKeys == null)
                {
                Instance.GameSettings.ExpansionLicenseKeys = new Dictionary<int, string>();
                }
            // Each expansion gets exactly one status: Missing without its Version.txt; TrialOnly
            // or DisabledTrial when its stored key is absent or fails IsValidExpansionKey after
            // GZip decompression; Available or DisabledFull when the key passes.
            for (int i = 1; i <= this.MaxExpansionNumber; i++)
                {
                // See if the files exist at all
                if (System.IO.File.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\Expansions\\" + i + "\\Version.txt"))
                    {
                    if (Instance.GameSettings.ExpansionLicenseKeys.ContainsKey(i) == false || (IsValidExpansionKey(Compressor.DecompressStringGZip(Instance.GameSettings.ExpansionLicenseKeys[i]), i) == false))
                        {
                        ExpansionStatuses[i] = ExpansionsStatus.TrialOnly;

                        // Check to see if the expansion has been disabled
                        if (Instance.GameSettings.ExpansionsDisabled.ContainsKey(i) && Instance.GameSettings.ExpansionsDisabled[i])
                            {
                            // A disabled trial expansion doesn't switch on trial mode, so turning
                            // off an unlicensed expansion lets the base game run in full.
                            ExpansionStatuses[i] = ExpansionsStatus.DisabledTrial;
                            }
                        else if (IsTrialMode == false)
                            {
                            // Expansion is trial, but not normal game
                            IsTrialMode = true;
                            // Records that trial mode comes only from the expansion, which the
                            // local license check alone would not have set.
                            IsExpansionTrial = true;
                            }
                        }
                    else
                        {
                        ExpansionStatuses[i] = ExpansionsStatus.Available;

                        // Check to see if the expansion has been disabled
                        if (Instance.GameSettings.ExpansionsDisabled.ContainsKey(i) && Instance.GameSettings.ExpansionsDisabled[i])
                            {
                            ExpansionStatuses[i] = ExpansionsStatus.DisabledFull;
                            }
                        }
                    // Only the first line of Version.txt is kept as the expansion's version; an
                    // empty file leaves the entry for the fallback below.
                    string[] versions = System.IO.File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "\\Expansions\\" + i + "\\Version.txt");
                    if (versions.Length > 0)
                        {
                        ExpansionVersions[i] = versions[0];
                        }
                    }
                else
                    {
                    ExpansionStatuses[i] = ExpansionsStatus.Missing;
                    }
                // Every examined expansion ends with a version entry, "" when none was read, so
                // later lookups by index don't throw.
                if (ExpansionVersions.ContainsKey(i) == false)
                    {
                    ExpansionVersions[i] = "";
                    }
                // Only enabled expansions, trial or full, count as installed. With expansion 1
                // present, no key stored and not disabled, it becomes TrialOnly, trial mode turns
                // on, and MaxInstalledExpansion becomes 1.
                if (ExpansionStatuses[i] == ExpansionsStatus.TrialOnly || ExpansionStatuses[i] == ExpansionsStatus.Available)
                    {
                    this.MaxInstalledExpansion = i;
                    }
                }
            // Clear localization errors from prior run if they exist
            this.ClearErrorFileIfExists("LocalizationMissingErrors.txt");

            #region Vendors
            string vendorFile = AppDomain.CurrentDomain.BaseDirectory + "vendor.dat";
            if (System.IO.File.Exists(vendorFile))
                {
                try
                    {
                    // Any read failure, including an empty file that makes index 0 throw, leaves
                    // VendorCode at "".
                    GameForm.VendorCode = System.IO.File.ReadAllLines(vendorFile)[0];
                    }
                catch
                    {
                    }
                }
            // Two vendor codes switch the UI culture to "de" or "ru". This must come before
            // Language.Initialize and InitializeComponent below, which run on this thread.
            switch (VendorCode)
                {
                case "TGC":
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("de");
                    break;
                case "NOVIY":
                    System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("ru");
                    break;
                }
            #endregion
            #endregion

            Language.Initialize("en");
            FloatingInGameDisplay.Initialize();
            // Designer setup runs after all settings, license and expansion work, so those flags
            // are already final when the controls are created.
            InitializeComponent();
            MaximizeBox = false;
            if (IsUILess == false)
                {
                // Opaque and UserPaint stop Windows Forms from painting the background itself,
                // leaving all drawing to the Direct3D renderer without flicker from an erased
                // background.
                SetStyle(ControlStyles.Opaque, true);
                SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                SetStyle(ControlStyles.UserPaint, true);
                MinimumSize = new Size(1024, 600);
                if (this.GameSettings.ShowWindowToolbar)
                    {
                    this.FormBorderStyle = FormBorderStyle.Fixed3D;
                    }
                else
                    {
                    this.FormBorderStyle = FormBorderStyle.None;
                    }
                // A second instance uses the second monitor; with only one monitor, construction
                // stops here and the window is never sized or given Direct3D.
                Rectangle screenBounds = Screen.PrimaryScreen.Bounds;
                if (IsSecondGameOnMachine)
                    {
                    if (Screen.AllScreens.Length > 1)
                        {
                        screenBounds = Screen.AllScreens[1].Bounds;
                        }
                    else
                        {
                        return;
                        }
                    }
                // The window first covers the whole chosen screen. Saved width and height then
                // override only the size, not the position.
                this.Size = screenBounds.Size;
                this.ShowInTaskbar = true;
                this.Top = screenBounds.Top;
                this.Left = screenBounds.Left;
                if (this.GameSettings.SizeWindow)
                    {
                    this.Width = this.GameSettings.WindowWidth;
                    this.Height = this.GameSettings.WindowHeight;
                    }

                //	//	Show our window right away.
                Application.DoEvents();

                try
                    {
                    // If Direct3D can't start, the error is shown and construction ends, so fonts,
                    // input, logo, title and update controllers are all left unset.
                    Direct3DWrapper.Initialize(this);
                    }
                catch (Exception E)
                    {
                    MessageBox.Show(Language.Current.GetValue("CouldNotInitDirectX") + System.Environment.NewLine + E.ToString());
                    return;
                    }
                Direct3DRenderer.InitFonts(false);
                DirectInputWrapper.Initialize();
                // A font family that is still null after InitFonts is treated as fatal, since text
                // measuring such as SetYesNoText depends on it.
                if (Direct3DRenderer.fontFamilyMain == null)
                    {
                    throw new Exception("Null font!");
                    }
                }
            // Called in UI-less mode too, even though that mode skipped all window setup above.
            Activate();
            if (IsUILess == false)
                {
                #region Game logo
                try
                    {
                    // The logo comes from the highest installed expansion when there is one,
                    // otherwise from the base Images folder. Any load failure is swallowed and
                    // leaves GameLogo null.
                    if (MaxInstalledExpansion > 0)
                        {
                        GameLogo = LoadNonGameImage(AppDomain.CurrentDomain.BaseDirectory + "Expansions\\" + MaxInstalledExpansion + "\\Images\\Logo.png");
                        }
                    else
                        {
                        GameLogo = GameForm.LoadNonGameImage(AppDomain.CurrentDomain.BaseDirectory + "Images\\Logo.png");
                        }
                    }
                catch
                    {
                    }
                try
                    {
                    // A missing or bad icon file keeps the default form icon instead of failing
                    // startup.
                    Icon = new Icon(AppDomain.CurrentDomain.BaseDirectory + "Images\\Game.ico");
                    }
                catch
                    {
                    }
                #endregion

                this.Text = Language.Current.GetValue("AIWar");
                }

            #region AutoUpdate System
            updateControllerAIWar.ApplicationId = new Guid("00000000-0000-0000-0000-000000000001");
            updateControllerAIWar.UpdateLocation = string.Concat(new string[] { "http://game-updates.example/", "updates", "/" });
            updateControllerAIWar.PublicKeyToken = "<RSAKeyValue><Modulus>UPDATE_PUBLIC_KEY_MAIN</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
            updateControllerAIWar.Version = new Version(this.GameVersion.Replace("Trial", ""));
            updateControllerAIWar.AutoDetectProxy = true;
            updateControllerAIWar.ShutdownRequested += new CancelEventHandler(updateController_ShutdownRequested);
            updateControllerAIWar.AutoCopyCommandLine = true;
            updateControllerAIWar.ElevationType = UpdateElevationType.RequireAdminRights;

            updateControllerBeta.ApplicationId = new Guid("00000000-0000-0000-0000-000000000002");
            updateControllerBeta.UpdateLocation = string.Concat(new string[] { "http://game-updates.example/", "updates", "/" }) + "Beta/";
            updateControllerBeta.PublicKeyToken = "<RSAKeyValue><Modulus>UPDATE_PUBLIC_KEY_BETA</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
            updateControllerBeta.Version = new Version(this.GameVersion.Replace("Trial", ""));
            updateControllerBeta.AutoDetectProxy = true;
            updateControllerBeta.ShutdownRequested += new CancelEventHandler(updateController_ShutdownRequested);
            updateControllerBeta.AutoCopyCommandLine = true;
            updateControllerBeta.ElevationType = UpdateElevationType.RequireAdminRights;

            updateControllerZenith.ApplicationId = new Guid("00000000-0000-0000-0000-000000000003");
            updateControllerZenith.UpdateLocation = "http://game-updates.example/updates/Zenith";
            updateControllerZenith.PublicKeyToken = "<RSAKeyValue><Modulus>UPDATE_PUBLIC_KEY_EXPANSION</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
            updateControllerZenith.AutoDetectProxy = true;
            updateControllerZenith.ShutdownRequested += new CancelEventHandler(updateController_ShutdownRequested);
            updateControllerZenith.AutoCopyCommandLine = true;
            updateControllerZenith.ElevationType = UpdateElevationType.RequireAdminRights;
            try
                {
                if (ExpansionVersions.ContainsKey(1))
                    {
                    updateControllerZenith.Version = new Version(ExpansionVersions[1].Replace("Trial", ""));
                    }
                else
                    {
                    updateControllerZenith.Version = new Version(1, 0, 0, 0);
                    }
                }
            catch
                {
                updateControllerZenith.Version = new Version(1, 0, 0, 0);
                }
            #endregion
            }

        /// <summary>
        /// Every update controller routes its shutdown request here, which runs the full
        /// application-exit shutdown, including the Steam shutdown.
        /// </summary>
        void updateController_ShutdownRequested(object sender, CancelEventArgs e)
            {
            ShutdownGame(true, false);
            }

        public void ClearErrorFileIfExists(string ErrorFilename)
            {
            // The filename is appended directly to the folder string, so that string must end with
            // a separator for the file to be found inside the folder.
            string ErrorFile = Configuration.GetLocalApplicationDataFolder() + ErrorFilename;
            if (System.IO.File.Exists(ErrorFile) == true)
                {
                System.IO.File.Delete(ErrorFile);
                }
            }

        /// <summary>
        /// Returns null when images aren't loaded yet, when the key is null or empty, or when the
        /// key is unknown, so callers never get KeyNotFoundException.
        /// </summary>
        public GameImage GetGameImage(string Type)
            {
            if (gameImages == null || Type == "" || Type == null)
                {
                return null;
                }
            if (gameImages.ContainsKey(Type))
                {
                return gameImages[Type];
                }
            return null;
            }

        /// <summary>
        /// Returns the dictionary's live value collection, not a copy, and unlike GetGameImage it
        /// doesn't guard against gameImages being null.
        /// </summary>
        public Dictionary<string, GameImage>.ValueCollection GetGameImageValues()
            {
            return gameImages.Values;
            }

        #region Popup support
        /// <summary>
        /// The only blocking popup here: MessageBox.Show waits until the user closes it. The other
        /// three return at once and report through their singleton windows or the callback.
        /// </summary>
        public void ShowPopup(string Caption, string Text)
            {
            MessageBox.Show(Text, Caption);
            }

        public void ShowModelessPopup(string Caption, string Text)
            {
            ModelessMessage.Instance.StartDisplay(Text, Caption);
            }

        public void ShowConfirmPopup(string Caption, string Text, ModelessConfirmResult ResultEvent)
            {
            ModelessConfirm.Instance.StartDisplay(Text, Caption, ResultEvent);
            }
        public void ShowConfirmPopupLarge(string Caption, string Text, ModelessConfirmResult ResultEvent)
            {
            ModelessConfirmLarge.Instance.StartDisplay(Text, Caption, ResultEvent);
            }
        #endregion

        #region Yes/No operations
        /// <summary>
        /// Sets up the Yes/No prompt that is drawn on screen. The request is silently dropped in
        /// galaxy view, in the lobby, or outside normal input mode, and the callback is then never
        /// stored.
        /// </summary>
        public void SetYesNoText(string Text, EventHandler Callback, bool NOnlyExits)
            {
            if (ShowGalaxyView)
                {
                return;
                }
            if (RunStatus == RunStatus.GameStart || InputMode != InputMode.Normal)
                {
                return;
                }
            YesNoNOnlyExits = NOnlyExits;
            // The second line of the prompt comes from one of two localized strings, chosen by
            // NOnlyExits.
            YesNoText = Text + System.Environment.NewLine + (YesNoNOnlyExits ? Language.Current.GetValue("YesNoA") : Language.Current.GetValue("YesNoB"));
            // Measured once here with the MediumInfo font, so the stored size matches the text at
            // the moment it was set.
            YesNoTextSize = renderer.MeasureText(YesNoText, FontType.MediumInfo);
            YesNoCallback = Callback;
            }
        #endregion

        private void GameForm_Activated(object sender, EventArgs e)
            {
            if (GameSettings != null && GameSettings.SnapCursor)
                {
                // Form bounds are in screen coordinates for a top-level window, which is what
                // Cursor.Clip expects, so the cursor stays confined to the game window after each
                // activation.
                Cursor.Clip = this.Bounds;
                }
            this.BringToFront();
            }

        /// <summary>
        /// Asks for confirmation only when the user closes the window, the application is not
        /// already exiting, and a UI exists. Cancel keeps the game running; otherwise shutdown runs
        /// and the accessibility shortcut keys turned off at startup are turned back on.
        /// </summary>
        private void GameForm_FormClosing(object sender, FormClosingEventArgs e)
            {
            if (e.CloseReason == CloseReason.UserClosing && IsApplicationExiting == false && IsUILess == false)
                {
                if (System.Windows.Forms.MessageBox.Show(Language.Current.GetValue("ToolbarExit1"), Language.Current.GetValue("ToolbarExitT"), MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                    {
                    e.Cancel = true;
                    return;
                    }
                }
            ShutdownGame(true, false);
            if (IsUILess == false)
                {
                Configuration.ToggleAccessibilityShortcutKeys(true);
                }
            // closing for Application.Exit, which goes on by itself (under Mono it has no guard against being called again from here)
            if (e.CloseReason != CloseReason.ApplicationExitCall)
                {
                Application.Exit();
                }
            }

        /// <summary>
        /// Loads the cursor file through LoadCursorFromFile and wraps the native handle. A zero
        /// handle means loading failed and raises an ApplicationException naming the file.
        /// </summary>
        public static Cursor CreateAnimatedCursor(String filename)
            {
            IntPtr cursor = LoadCursorFromFile(filename);
            IntPtr NULL = IntPtr.Zero;
            if (!NULL.Equals(cursor))
                {
                return new Cursor(cursor);
                }
            else
                {
                throw new System.ApplicationException(Language.Current.GetValue("err_Cursor") + filename);
                }
            }

        public void LogGameResult()
            {
            // A result is recorded only once a planet is being viewed, at least one turn has run
            // and a profile is selected, so quitting from the lobby logs nothing.
            if (CurrentPlanet != null && ConsecutiveTurnCount > 0 && this.GameSettings.CurrentProfile != null)
                {
                PlayerGameResult playerGameResult = new PlayerGameResult(this.MapRandomSeed, Options, this.players, this.LocalPlayerNumber, this.GameSecondDisplay, this.IsGameOver);

                // Save result to global scores on Steam
                Steamworks.LogScoreToLeaderboard("AI War Ranked", playerGameResult.AdjustedScore);
                // Both leaderboards are posted before the profile is updated; the profile entry
                // and the settings save follow.
                Steamworks.LogScoreToLeaderboard("AI War Raw Scores", playerGameResult.TotalPlayerScore);

                // Log result to player profile
                this.GameSettings.CurrentProfile.LogGameResult(playerGameResult);
                this.GameSettings.SaveToDisk();
                }
            }

        /// <summary>
        /// Ends the current game. The result is logged first, while the game state still exists.
        /// Leaving for the lobby resets the seed and tutorial, switches to GameStart and clears the
        /// game; exiting shuts Steam down instead. Networking and the AI loop are stopped in both
        /// cases.
        /// </summary>
        public void ShutdownGame(bool IsForApplicationExit, bool ShowWindows)
            {
            // This saves our result for this game
            this.LogGameResult();

            if (IsForApplicationExit == false)
                {
                MapRandomSeed = -1;
                CurrentTutorial = null;
                this.SetRunStatus(RunStatus.GameStart, ShowWindows);
                // Clearing happens after the switch to GameStart, and DoEvents then lets the
                // window process pending messages before the network teardown.
                Instance.ClearEntireGame(true, true);
                Application.DoEvents();
                }
            else
                {
                Steamworks.Shutdown();
                }
            // Host status is dropped and both the server and client wrappers are shut down even if
            // only one was in use.
            Instance.IsGameHost = false;
            NetworkServerWrapper.Instance.ShutDown(true);
            NetworkClientWrapper.Instance.ShutDown(true);
            // Stopping the AI loop and client discovery, followed by a final DoEvents, leaves no
            // background play running whether the game returns to the lobby or exits.
            AILoop.Instance.IsAIRunning = false;
            NetworkClientWrapper.Instance.IsDiscovering = false;
            Application.DoEvents();
            }
        }
    }
