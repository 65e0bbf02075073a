/*
 * Holds the game's shared tuning constants and packed ARGB colors, plus static helpers that other
 * code calls directly: color arithmetic, list shuffling, collision lookup for placing objects,
 * WinForms control hit-testing, dropdown and scrollbar setup, text and time formatting, and
 * locating a writable data folder. Several members keep process-wide state that is created on
 * first use and then reused: the shared random generator, a general-purpose Graphics over a 1x1
 * bitmap, the data folder path, and a snapshot of the Windows accessibility-key settings. That
 * snapshot is taken on the first call to ToggleAccessibilityShortcutKeys, and every later call,
 * including the one that restores it, works from it.
 */
namespace AIWar {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// Every member is static or const, so instances carry no state and all callers share the same
    /// lazily built objects.
    /// </summary>
    public class Configuration {
        public const int MaxControlGroups = 10;
        public const int BaseCyclesPerTurn = 4;
        public const int CycleTime = 50;
        public const int PlayerNegativeEnergyThreshold = -30000;
        public const int MaxDistanceFromPlanetCenter = 60000;
        public const int MaxShipDistanceFromPlanetCenter = 59000;
        public const int MinWormholePlacement = 15000;
        public const int MaxWormholePlacement = 35000;
        public const int MinCrystalPlacement = 25000;
        public const int MaxCrystalPlacement = 50000;
        public const int MinJunkPlacement = 6000;
        public const int MaxJunkPlacement = 45000;
        public const int MinCommandStart = 600;
        public const int MaxCommandStart = 51100;
        public const int MinSpecialCommandStart = 45600;
        public const int MaxSpecialCommandStart = 55100;
        /// <summary>
        /// These are static fields, not const, so they can be reassigned at run time and every use
        /// reads the current value; the const values above are compiled into the code that
        /// references them, so changing one needs that code rebuilt.
        /// </summary>
        public static int StarfieldAnimationCount = 1;
        public static int StarfieldImageSize = 256;
        public static int StarfieldRandomGridSize = 100;
        public const int VERYCLOSE_RADIUS = 4000;
        public static FInt ResourceCap = (FInt)600000;
        /// <summary>
        /// RadarJammedRange is 1000 and CycleTime is 50, so the FInt division gives 20. A const can
        /// be read during static initialization no matter where it is declared.
        /// </summary>
        public static int CyclesPerSecond = ((RadarJammedRange) / ((FInt)CycleTime)).IntValue;
        /// <summary>
        /// Static field initializers run in textual order, so CyclesPerSecond is already set here;
        /// 20 / 4 gives 5 by integer division.
        /// </summary>
        public static int CyclesPerSecondQuarter = CyclesPerSecond / 4;
        public static int BaseImagePartSize = 0x100;
        public const int ForcefieldImageRadius = 0x200;
        public const int ShipBasedForcefieldImageRadius = 0x100;
        /// <summary>
        /// Colors are kept as packed 32-bit ints from Color.ToArgb, with alpha in the top byte;
        /// Color.FromArgb(int) unpacks them, as the helpers below do. Three-argument FromArgb calls
        /// give fully opaque colors.
        /// </summary>
        public static int MetalColorInner = Color.FromArgb(0xff, 0xba, 0x81).ToArgb();
        public static int MetalColorOuter = Color.FromArgb(0xc0, 0x57, 0x00).ToArgb();
        public static int CrystalColorInner = Color.FromArgb(0x59, 0xff, 15).ToArgb();
        public static int CrystalColorOuter = Color.FromArgb(0x2a, 0x87, 0).ToArgb();
        public static int KnowledgeColorInner = Color.FromArgb(0, 0xee, 0xff).ToArgb();
        public static int KnowledgeColorOuter = Color.FromArgb(0, 0, 0xff).ToArgb();
        public static int EnergyColorInner = Color.FromArgb(0xff, 0xeb, 0xad).ToArgb();
        public static int EnergyColorOuter = Color.FromArgb(0xc7, 0x9f, 0).ToArgb();
        /// <summary>
        /// Four-argument FromArgb and FromArgb(alpha, Color) take alpha first, so this one is white
        /// at alpha 120 of 255.
        /// </summary>
        public static int ColorBorder = Color.FromArgb(120, 0xff, 0xff, 0xff).ToArgb();
        public static int ColorBorderBuildingInner = Color.FromArgb(190, 0, 0xff, 0).ToArgb();
        public static int ColorBorderBuilding = Color.FromArgb(190, 0, 0xff, 0).ToArgb();
        public const int ATTACK_MOVE_RADIUS = 0x7d0;
        public static int ColorWhite = Color.White.ToArgb();
        public static int ColorA120White = Color.FromArgb(120, Color.White).ToArgb();
        public static int ColorBlack = Color.Black.ToArgb();
        public static int ColorYellowGreen = Color.YellowGreen.ToArgb();
        public static int ColorPowderBlue = Color.PowderBlue.ToArgb();
        public static int ColorDarkViolet = Color.DarkViolet.ToArgb();
        public static int ColorDarkRed = Color.DarkRed.ToArgb();
        public static int ColorRed = Color.Red.ToArgb();
        public static int ColorHotPink = Color.HotPink.ToArgb();
        public static int ColorYellow = Color.Yellow.ToArgb();
        public static int ColorTurquoise = Color.Turquoise.ToArgb();
        public static int ColorLightBlue = Color.LightBlue.ToArgb();
        public static int ColorDarkGrayCustom = Color.FromArgb(10, 10, 10).ToArgb();
        public static int ColorTransparent = Color.Transparent.ToArgb();
        public static int ColorGray = Color.Gray.ToArgb();
        public static int ColorLightGray = Color.LightGray.ToArgb();
        public static int ColorDarkMagenta = Color.DarkMagenta.ToArgb();
        public static int ColorDarkGreen = Color.DarkGreen.ToArgb();
        public static int ColorLightGreen = Color.LightGreen.ToArgb();
        public static int ColorMaroon = Color.Maroon.ToArgb();
        public static int ColorCrimson = Color.Crimson.ToArgb();
        public static int ColorA120Crimson = Color.FromArgb(120, Color.Crimson).ToArgb();
        public static int ColorSlateGray = Color.SlateGray.ToArgb();
        public static int ColorDarkSlateGray = Color.DarkSlateGray.ToArgb();
        public static int ColorA120DarkSlateGray = Color.FromArgb(120, Color.DarkSlateGray).ToArgb();
        public static int ColorDarkSlateBlue = Color.DarkSlateBlue.ToArgb();
        public static int ColorBlue = Color.Blue.ToArgb();
        public static int ColorDarkBlue = Color.DarkBlue.ToArgb();
        public static int ColorRoyalBlue = Color.RoyalBlue.ToArgb();
        public static int ColorGreen = Color.Green.ToArgb();
        public static int ColorLime = Color.Lime.ToArgb();
        public static int ColorOrange = Color.Orange.ToArgb();
        public static int ColorOrangeRed = Color.OrangeRed.ToArgb();
        public static int ColorPlum = Color.Plum.ToArgb();
        public static int ColorPink = Color.Pink.ToArgb();
        public static int ColorCyan = Color.Cyan.ToArgb();
        public static int ColorDarkGray = Color.DarkGray.ToArgb();
        public static int ColorDeepSkyBlue = Color.DeepSkyBlue.ToArgb();
        public static int Color140Gray = Color.FromArgb(140, 140, 140).ToArgb();
        public static int Color150Gray = Color.FromArgb(150, 150, 150).ToArgb();
        public static int Color160Gray = Color.FromArgb(160, 160, 160).ToArgb();
        public static int Color100Gray = Color.FromArgb(100, 100, 100).ToArgb();
        public static int Color80Gray = Color.FromArgb(80, 80, 80).ToArgb();
        public static int Color40Gray = Color.FromArgb(40, 40, 40).ToArgb();
        public static int ColorA180Gray160 = Color.FromArgb(180, 160, 160, 160).ToArgb();
        public static int ColorA230Gray30 = Color.FromArgb(230, 30, 30, 30).ToArgb();
        public static int ColorA160White = Color.FromArgb(160, 0xff, 0xff, 0xff).ToArgb();
        public static int ColorA140White = Color.FromArgb(140, 0xff, 0xff, 0xff).ToArgb();
        public static int ColorA60Plum = Color.FromArgb(60, Color.Plum).ToArgb();
        public static int ColorBrown = Color.Brown.ToArgb();
        public static int ColorBeige = Color.Beige.ToArgb();
        public static int ColorSalmon = Color.Salmon.ToArgb();
        public static int ColorLightSalmon = Color.LightSalmon.ToArgb();
        public static int ColorLightYellow = Color.LightYellow.ToArgb();
        public static int ColorGold = Color.Gold.ToArgb();
        public static int ColorYouBlue = Color.FromArgb(20, 90, 0xa2).ToArgb();
        public static int ColorAlliesYellow = Color.FromArgb(0xa6, 0x79, 0).ToArgb();
        public static int ColorEnemyRed = Color.FromArgb(0x92, 0x17, 0).ToArgb();
        public static int ColorZoomIndicator = Color.FromArgb(190, 0, 0, 0).ToArgb();
        public static int ColorA180Gray40 = Color.FromArgb(180, 40, 40, 40).ToArgb();
        public static int ColorFogOfWar = Color.FromArgb(140, 10, 10, 10).ToArgb();
        public static int ColorHoverBackground = Color.FromArgb(230, 20, 20, 20).ToArgb();
        public static int ColorGalaxyLine = Color.FromArgb(60, 160, 200, 160).ToArgb();
        public const int MinGalaxyX = 40;
        public const int MinGalaxyY = 40;
        public static int ColorHitChanceLT30 = Color.FromArgb(0xf2, 0, 0).ToArgb();
        public static int ColorHitChanceGT70 = Color.FromArgb(0, 210, 0).ToArgb();
        public static int ColorHoverPlanetPath = Color.FromArgb(90, 160, 200, 160).ToArgb();
        public static int ColorHoverPlanetSelectedPath = Color.FromArgb(180, 0xff, 0, 0).ToArgb();
        public static int ColorHoverPlanetAdjacent = Color.FromArgb(160, 240, 240, 160).ToArgb();
        public static int ColorYesNoBG = Color.FromArgb(180, 60, 9, 15).ToArgb();
        public static int ColorUnitCountOuter = Color.FromArgb(0x43, 0x6a, 0x65).ToArgb();
        public static int ColorIncomingBG = Color.FromArgb(160, 30, 30, 0x1e).ToArgb();
        public static int ColorIncomingBorder = Color.FromArgb(0x31, 0x4f, 0x4f).ToArgb();
        public static int ColorMessageBG = Color.FromArgb(180, 9, 15, 80).ToArgb();
        public static int ColorSelectedBG = Color.FromArgb(180, 20, 20, 60).ToArgb();
        public static int ColorSelectionBox = Color.FromArgb(220, 2, 0x5d, 0).ToArgb();
        public static int ColorShipPlacementBG = Color.FromArgb(180, 10, 70, 10).ToArgb();
        public static int ColorShipHighlightBG = Color.FromArgb(180, 70, 10, 10).ToArgb();
        public static int ColorTractor = Color.FromArgb(200, 80, 80, 190).ToArgb();
        public static int ColorTachyon = Color.FromArgb(200, 0xff, 0xf8, 0x3f).ToArgb();
        public static int ColorCloakingBoost = Color.FromArgb(0xbf, 130, 0xfd).ToArgb();
        public static int ColorMunitionsBoost = Color.FromArgb(40, 0xfd, 0xff, 0xbf).ToArgb();
        public static int ColorShieldBoost = Color.FromArgb(40, 0xff, 0xf3, 0x33).ToArgb();
        public static int ColorExoShield = Color.FromArgb(80, 0xbf, 0xbf, 0xbf).ToArgb();
        public static int ColorStrengthsF = Color.FromArgb(0xa8, 170, 240).ToArgb();
        public static int ColorStrengthsB = Color.DarkSlateBlue.ToArgb();
        public static int ColorWeaknessesF = Color.FromArgb(0xee, 0x5e, 0x5e).ToArgb();
        public static int ColorWeaknessesB = Color.FromArgb(100, 0, 0).ToArgb();
        public static int ColorAbilitiesF = Color.FromArgb(0x9c, 0x86, 0x9b).ToArgb();
        public static int ColorAbilitiesB = Color.FromArgb(0x42, 60, 0x4a).ToArgb();
        public static int ColorResourcesF = Color.FromArgb(0xff, 0xff, 0).ToArgb();
        public static int ColorResourcesB = Color.FromArgb(0x2f, 0x51, 0).ToArgb();
        public static int ColorDescriptionF = Color.FromArgb(0x88, 0xb9, 0xec).ToArgb();
        public static int ColorDescriptionB = Color.FromArgb(8, 0x6b, 0x6b).ToArgb();
        public static int ColorExtraTextF = Color.FromArgb(0xff, 0xff, 0).ToArgb();
        public static int ColorExtraTextB = Color.FromArgb(0x2f, 0x51, 0).ToArgb();
        public static int ColorPlacementBorderRed = Color.FromArgb(0xff, 0xff, 60, 60).ToArgb();
        public static int ColorPlacementBorderGreen = Color.FromArgb(0xff, 60, 0xff, 60).ToArgb();
        public static int ColorPlacementIconRed = Color.FromArgb(220, 0xff, 60, 60).ToArgb();
        public static int ColorPlacementIconGreen = Color.FromArgb(220, 60, 0xff, 60).ToArgb();
        public static int ColorHealthGreenOuter = Color.FromArgb(200, 0, 0x4d, 0).ToArgb();
        public static int ColorHealthGreenInner = Color.FromArgb(200, 0, 0xb3, 0).ToArgb();
        public static int ColorHealthYellowOuter = Color.FromArgb(200, 0x4d, 0x4d, 0).ToArgb();
        public static int ColorHealthYellowInner = Color.FromArgb(200, 0xb3, 0xb3, 0).ToArgb();
        public static int ColorHealthRedOuter = Color.FromArgb(200, 0x4d, 0, 0).ToArgb();
        public static int ColorHealthRedInner = Color.FromArgb(200, 0xb3, 0, 0).ToArgb();
        public static int ColorRechargeOuter = Color.FromArgb(200, 0x4d, 0x4d, 0x4d).ToArgb();
        public static int ColorRechargeInner = Color.FromArgb(200, 0xb3, 0xb3, 0xb3).ToArgb();
        public const int AttackParalysisTimeThreshhold = 200;
        public const int MaxParalysisTime = 0xe10;
        public const int MinChaseRange = 400;
        public const int FivePercentRange = 500;
        public const int WORMHOLE_RADIUS = 120;
        public const int RESOURCE_RADIUS = 30;
        public const int GUARD_RADIUS = 0x2af8;
        public const int GUARD_RETREAT_RADIUS = 0x32c8;
        public const int COORDINATED_SLOW_TO_GROUP_MOVE_RADIUS = 0x7d0;
        public const int COORDINATED_IDLE_RADIUS = 500;
        /// <summary>
        /// Also feeds CyclesPerSecond above, so changing it changes that derived rate too.
        /// </summary>
        public const int RadarJammedRange = 0x3e8;
        /// <summary>
        /// ObjectCollidesWithList uses this as a coarse cutoff. Objects farther away than this, by
        /// the fast distance estimate, are never tested against their radii, so a combined radius
        /// larger than this can never register there.
        /// </summary>
        public const int NEARBY_RADIUS = 0x4e20;
        public const int FRD_80000_RANGE = 80000;
        public const int DeepSpaceRadius = 0x27100;
        public const int ScoutRetreatRadius = 80000;
        public const int PlanetAreaSize = 60000;
        public const int PlanetAreaCenter = 0;
        public const int AllowedDistanceFromCommandPost = 4000;
        public const int MaxAsteroidBelt = 8;
        public const int MaxInterstellarGas = 1;
        public const int MaxJunk = 0x26;
        public const int MaxRock = 12;
        public const int ResourcePlacementRadius = 600;
        public const int ResourceAvoidRadius = 60;
        public const int MaxKnowledgePerPlanet = 2000;
        public const int DamageAssistThreshold = 6;
        public const int AIDamageAssistThreshold = 30;
        public const int ShotFiredThreshold = 6;
        public const int TooltipTextWidth = 740;
        public const int TELEPORT_FAR_RADIUS = 40000;
        public const int MaxAIPlanetStrengthLevel = 800;
        public const int MAX_PLAYERS = 10;
        public const int FIRST_AI_PLAYER_INDEX = 8;
        /// <summary>
        /// Stays null until PermanentRandom is first read.
        /// </summary>
        private static MersenneTwister permanentRandom = null;
        /// <summary>
        /// Exists only to give GetGeneralGraphics a drawing surface; it is created during static
        /// initialization.
        /// </summary>
        private static Bitmap bitmap = new Bitmap(1, 1);
        /// <summary>
        /// Created on first read and then handed to every caller, so all draws share one sequence.
        /// Its seed comes from the clock, so the sequence differs between runs.
        /// </summary>
        public static MersenneTwister PermanentRandom {
            get {
                if (permanentRandom == null) {
                    permanentRandom = new MersenneTwister(Configuration.RandomSeedBase);
                }
                return permanentRandom;
            }
        }
        /// <summary>
        /// Read fresh from the local clock on each access, so two reads usually give different
        /// seeds. Tick counts are far above the subtracted constant, so the subtraction always
        /// runs. The cast to int keeps only the low 32 bits, so the seed can be negative.
        /// </summary>
        public static int RandomSeedBase {
            get {
                long ticks = DateTime.Now.Ticks;
                if (ticks > 0x77359400L) {
                    ticks -= 0x77359400L;
                }
                return (int)ticks;
            }
        }
        private static Graphics graphics = null;
        /// <summary>
        /// Wraps the shared 1x1 bitmap in one Graphics on the first call and returns that same
        /// object every time. A caller that disposes it would leave the cached reference unusable
        /// for all later callers.
        /// </summary>
        public static Graphics GetGeneralGraphics() {
            if (graphics == null)
                graphics = Graphics.FromImage(bitmap);
            return graphics;
        }
        /// <summary>
        /// Becomes true once the startup key settings have been read, so the snapshot below is
        /// taken only by the first ToggleAccessibilityShortcutKeys call.
        /// </summary>
        private static bool StartupAccessibilitySet = false;
        private static SKEY StartupStickyKeys;
        private static SKEY StartupToggleKeys;
        private static FILTERKEY StartupFilterKeys;
        /// <summary>
        /// Action codes for the Win32 SystemParametersInfo call. Each GET code has a matching SET
        /// code one above it.
        /// </summary>
        private const uint SPI_GETFILTERKEYS = 50;
        private const uint SPI_SETFILTERKEYS = 0x33;
        private const uint SPI_GETTOGGLEKEYS = 0x34;
        private const uint SPI_SETTOGGLEKEYS = 0x35;
        private const uint SPI_GETSTICKYKEYS = 0x3a;
        private const uint SPI_SETSTICKYKEYS = 0x3b;
        /// <summary>
        /// Bit masks for the dwFlags field of the structs below.
        /// </summary>
        private const uint SKF_STICKYKEYSON = 1;
        private const uint TKF_TOGGLEKEYSON = 1;
        private const uint SKF_CONFIRMHOTKEY = 8;
        private const uint SKF_HOTKEYACTIVE = 4;
        private const uint TKF_CONFIRMHOTKEY = 8;
        private const uint TKF_HOTKEYACTIVE = 4;
        private const uint FKF_CONFIRMHOTKEY = 8;
        private const uint FKF_HOTKEYACTIVE = 4;
        /// <summary>
        /// Byte sizes of SKEY (two 32-bit fields, 8) and FILTERKEY (six 32-bit fields, 24). They
        /// are passed both as cbSize and as the param argument, so they must change whenever those
        /// structs change.
        /// </summary>
        private static uint SKEYSize = 8;
        private static uint FKEYSize = 0x18;
        /// <summary>
        /// There are two overloads of the same user32 entry point, one per struct type. Each passes
        /// its struct by reference, so the OS can fill it on a GET or read it on a SET.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool SystemParametersInfo(uint action, uint param, ref SKEY vparam, uint init);
        [DllImport("user32.dll")]
        private static extern bool SystemParametersInfo(uint action, uint param, ref FILTERKEY vparam, uint init);

        /// <summary>
        /// Adds the same signed amount to R, G and B and clamps each to 0..255, keeping alpha. For
        /// example, (200,100,50) with +80 gives (255,180,130), and with -80 gives (120,20,0).
        /// </summary>
        public static int AdjustBrightness(int ColorARGB, int AdjustmentAmount) {
            Color c = Color.FromArgb(ColorARGB);
            int r = c.R + AdjustmentAmount;
            int g = c.G + AdjustmentAmount;
            int b = c.B + AdjustmentAmount;
            if (r < 0)
                r = 0;
            if (g < 0)
                g = 0;
            if (b < 0)
                b = 0;
            if (r > 0xff)
                r = 0xff;
            if (g > 0xff)
                g = 0xff;
            if (b > 0xff)
                b = 0xff;
            return Color.FromArgb((int)c.A, r, g, b).ToArgb();
        }

        /// <summary>
        /// A positive OptimalLevel shifts all channels so the lowest one lands on it: (40,100,200)
        /// with 120 shifts by +80 to (120,180,255), the last channel clamped from 280. Zero or a
        /// negative level shifts so the highest channel lands on its magnitude: (40,100,200) with
        /// -100 shifts by -100 to (0,0,100). A level of exactly 0 takes the second branch and turns
        /// the color black.
        /// </summary>
        public static int ConditionallyAdjustBrightness(int ColorARGB, int OptimalLevel) {
            Color color = Color.FromArgb(ColorARGB);
            int adjustAmount = OptimalLevel;
            if (OptimalLevel > 0) {
                int lowestVal = Math.Min(color.R, color.G);
                lowestVal = Math.Min(lowestVal, (int)color.B);
                adjustAmount = OptimalLevel - lowestVal;
            }
            else {
                adjustAmount = -1 * OptimalLevel;
                //We add because we are trying to reduce to a value smaller than the highest other value, hence
                //the subtracted adjust value has to be even smaller.
                int highestVal = Math.Max(color.R, color.G);
                highestVal = Math.Max(highestVal, (int)color.B);
                adjustAmount = adjustAmount - highestVal;
            }
            return AdjustBrightness(ColorARGB, adjustAmount);
        }

        /// <summary>
        /// Shuffles in place in two passes. The first is a Fisher-Yates pass from the end, using
        /// Rand.Next(index + 1). The second swaps each position with one drawn over the whole list.
        /// Both passes consume numbers from Rand, so the same seed and list length give the same
        /// order. An empty list is left untouched.
        /// </summary>
        public static void Randomize(System.Collections.IList list, MersenneTwister Rand) {
            int k;
            for (int index = list.Count - 1; index > 0; --index) {
                k = Rand.Next(index + 1);
                if (k != index) {
                    object t = list[k];
                    list[k] = list[index];
                    list[index] = t;
                }
            }
            for (int index = 0; index < list.Count; ++index) {
                k = Rand.Next(0, list.Count);
                if (k != index) {
                    object t = list[k];
                    list[k] = list[index];
                    list[index] = t;
                }
            }
        }

        /// <summary>
        /// Builds the string one space at a time; zero or a negative count returns an empty string.
        /// </summary>
        public static string AddSpaces(int SpacesToAdd) {
            string s = "";
            for (int i = 0; i < SpacesToAdd; ++i)
                s += " ";
            return s;
        }

        /// <summary>
        /// Returns the first object in List that collides with a circle at CenterPoint of
        /// ObjectRadius, or null when none does, so the list order decides which object is
        /// reported. OverridingType is the same for every element, so one call always takes the
        /// same branch of the switch below.
        /// </summary>
        public static ForegroundObject ObjectCollidesWithList(Point CenterPoint, int ObjectRadius, List<ForegroundObject> List,
              bool ListMustBeImmobile, ForegroundObjectType OverridingType, int OverridingRadius, int ForPlayer,
              ForegroundObjectType CollidingType, int CollisionPriority, bool UseApproxRange = false) {
            bool allied = false;
            int fastApproxRange = 0;
            int CombinedRadii = 0;
            foreach (ForegroundObject fgo in List) {
                // For these three types only distance counts: team, cloaking, mobility and
                // priority are ignored, and OverridingRadius stands in for the listed object's own
                // radius. UseApproxRange picks which Mat distance estimate is compared, and the
                // comparison is strict.
                switch (OverridingType) {
                    case ForegroundObjectType.EnergyCapsule:
                    case ForegroundObjectType.Wormhole:
                    case ForegroundObjectType.CrystalDeposit:
                        //These have overriding radii. The big radius of the placing object glides over the small radius of
                        //the colliding object and still counts as a collision, no matter which is given first.
                        if (UseApproxRange) {
                            if (Mat.ApproxDistanceBetweenPointsMidspeed(fgo.LocationCenter, CenterPoint) < (OverridingRadius + ObjectRadius))
                                return fgo;
                        }
                        else {
                            if (Mat.VeryBasicWrongRange(fgo.LocationCenter, CenterPoint) < (OverridingRadius + ObjectRadius))
                                return fgo;
                        }
                        break;
                    default:
                        // When ListMustBeImmobile is set, only objects whose DestinationPoint
                        // passes Mat.IsPointEmpty are considered.
                        if (!ListMustBeImmobile || Mat.IsPointEmpty(fgo.DestinationPoint)) {
                            allied = Player.AreSameTeam(ForPlayer, fgo.PlayerNumber);
                            // A fully cloaked object is skipped unless it is on ForPlayer's team.
                            if (fgo.CloakingLevel != CloakingLevel.Full || allied) {
                                // Enemy objects always go on to the distance test. An allied
                                // object is skipped only when all of these hold: it is a player
                                // unit, its CollisionPriority is below the given one, its buy
                                // queue is enabled, it is not self-building, it is not paralysed,
                                // and its effective move speed is positive.
                                if (!allied
                                    || !fgo.IsPlayerUnit
                                    || fgo.UnitData.CollisionPriority >= CollisionPriority
                                    || !fgo.IsBuyQueueEnabled
                                    || fgo.IsSelfBuilding
                                    || fgo.ParalysisCount > 0
                                    || fgo.EffectiveMoveSpeed <= 0) {
                                    // When placing a harvester, only command stations, command
                                    // posts and other harvesters count. Break leaves this switch
                                    // and goes on to the distance test, while continue moves the
                                    // foreach on to the next object.
                                    switch (CollidingType) {
                                        case ForegroundObjectType.MetalHarvester:
                                        case ForegroundObjectType.CrystalHarvester:
                                            //These have zero placement radius, because if they had one you'd never be able to buy them within 80 (POST/STATION+
                                            //the number you're trying to place). However they DO have a collision radius, which is only important if they
                                            //actually are positioned on the coordinates to place over (which you can only do with fog of war) which over there
                                            //they STILL take up normal space as a POST/STATION, meaning you cannot stack them.
                                            //If only POST/STATIONS collide, you MUST allow the clickdrag no matter what
                                            if (fgo.UnitData.ShipType == ShipType.Command_Station || fgo.UnitData.ShipType == ShipType.Command_Post
                                                || fgo.Type == ForegroundObjectType.MetalHarvester || fgo.Type == ForegroundObjectType.CrystalHarvester)
                                                break;
                                            else
                                                continue;
                                    }
                                    // One fast distance estimate serves both the coarse cutoff and
                                    // the radius test.
                                    fastApproxRange = Mat.ApproxDistanceBetweenPointsFast(fgo.LocationCenter, CenterPoint);
                                    if (fastApproxRange <= NEARBY_RADIUS) {
                                        // Every object that reaches this line has fgo.UnitData
                                        // read for its radius. Worked case: an estimate of 150,
                                        // LoneUnitRadius 100 and ObjectRadius 80 give 150 < 180,
                                        // so that object is returned.
                                        CombinedRadii = fgo.UnitData.LoneUnitRadius + ObjectRadius;
                                        if (fastApproxRange < CombinedRadii)
                                            return fgo;
                                    }
                                }
                            }
                        }
                        break;
                }
            }
            return null;
        }

        /// <summary>
        /// Linear scan for an exact Point match; an empty list returns false.
        /// </summary>
        public static bool ObjectInListHasCenterAtLocation(Point LocationCenter, List<ForegroundObject> Objects) {
            foreach (ForegroundObject fgo in Objects)
                if (fgo.LocationCenter == LocationCenter)
                    return true;
            return false;
        }

        /// <summary>Only works properly if all the values are valid to subtract their respective value from!</summary>
        public static int SubtractColors(int Main, Color DiffuseOffsets) {
            // Zero offsets return Main unchanged. Otherwise each channel is reduced and floored at
            // 0, alpha comes from Main, and DiffuseOffsets' own alpha is ignored. For example,
            // (100,50,20) minus (30,60,10) gives (70,0,10).
            if (DiffuseOffsets.R == 0 && DiffuseOffsets.G == 0 && DiffuseOffsets.B == 0)
                return Main;
            Color c = Color.FromArgb(Main);
            int a = c.A;
            int r = c.R - DiffuseOffsets.R;
            int g = c.G - DiffuseOffsets.G;
            int b = c.B - DiffuseOffsets.B;
            if (r < 0) r = 0;
            if (g < 0) g = 0;
            if (b < 0) b = 0;
            return Color.FromArgb(a, r, g, b).ToArgb();
        }
        /// <summary>
        /// The counterpart of SubtractColors, working on Color values: channels are added and
        /// capped at 255, Main's alpha is kept, and zero offsets return Main as is. (200,100,50)
        /// plus (100,20,0) gives (255,120,50).
        /// </summary>
        public static Color AddColors(Color Main, Color DiffuseOffsets) {
            if (DiffuseOffsets.R == 0 && DiffuseOffsets.G == 0 && DiffuseOffsets.B == 0)
                return Main;
            int a = Main.A;
            int r = Main.R + DiffuseOffsets.R;
            int g = Main.G + DiffuseOffsets.G;
            int b = Main.B + DiffuseOffsets.B;
            if (r > 255) r = 255;
            if (g > 255) g = 255;
            if (b > 255) b = 255;
            return Color.FromArgb(a, r, g, b);
        }

        /// <summary>
        /// Raises any channel below highestVal - MaxDifference up to that floor, so no channel ends
        /// more than MaxDifference below the brightest. (200,50,100) with 80 gives a floor of 120
        /// and (200,120,120); when MaxDifference is at least the highest channel, the floor is 0
        /// and nothing changes.
        /// </summary>
        public static Color ReduceStaturation(Color Main, int MaxDifference) {
            int a = Main.A;
            int r = Main.R;
            int g = Main.G;
            int b = Main.B;
            int highestVal = Math.Max(r, Math.Max(g, b));
            int cap = highestVal - MaxDifference;
            if (cap < 0)
                cap = 0;
            if (r < cap)
                r = cap;
            if (g < cap)
                g = cap;
            if (b < cap)
                b = cap;
            return Color.FromArgb(a, r, g, b);
        }
        /// <summary>
        /// The mirror of ReduceStaturation: it lowers any channel above lowestVal + MaxDifference
        /// to that ceiling, capped at 255. (200,50,100) with 80 gives a ceiling of 130 and
        /// (130,50,100).
        /// </summary>
        public static Color ReduceStaturation2(Color Main, int MaxDifference) {
            int a = Main.A;
            int r = Main.R;
            int g = Main.G;
            int b = Main.B;
            int lowestVal = Math.Min(r, Math.Min(g, b));
            int cap = lowestVal + MaxDifference;
            if (cap > 255)
                cap = 255;
            if (r > cap)
                r = cap;
            if (g > cap)
                g = cap;
            if (b > cap)
                b = cap;
            return Color.FromArgb(a, r, g, b);
        }

        /// <summary>
        /// CursorPosition is in screen coordinates and is converted into each level's client space.
        /// The method walks down through nested children under the point and returns the deepest
        /// one found. It returns null only when Parent itself has no child there; it never returns
        /// Parent.
        /// </summary>
        public static Control GetChildControlAtPoint(Control Parent, Point CursorPosition) {
            Point positionToMatch = Parent.PointToClient(CursorPosition);
            Control currentControl = Parent.GetChildAtPoint(positionToMatch);
            if (currentControl == null)
                return null;
            while (currentControl.Controls.Count > 0) {
                positionToMatch = currentControl.PointToClient(CursorPosition);
                Control newControl = currentControl.GetChildAtPoint(positionToMatch);
                if (newControl != null)
                    currentControl = newControl;
                else
                    return currentControl;
            }
            return currentControl;
        }
        /// <summary>
        /// Walks down like GetChildControlAtPoint, but stops at the first control on the path whose
        /// Tag is a TipData. If none has one, it returns the deepest control, just as the other
        /// method would.
        /// </summary>
        public static Control GetChildControlAtPointWithTipData(Control Parent, Point CursorPosition) {
            Point positionToMatch = Parent.PointToClient(CursorPosition);
            Control currentControl = Parent.GetChildAtPoint(positionToMatch);
            if (currentControl == null)
                return null;
            else if (currentControl.Tag is TipData)
                return currentControl;
            while (currentControl.Controls.Count > 0) {
                positionToMatch = currentControl.PointToClient(CursorPosition);
                Control newControl = currentControl.GetChildAtPoint(positionToMatch);
                if (newControl != null)
                    currentControl = newControl;
                else
                    return currentControl;
                if (currentControl.Tag is TipData)
                    return currentControl;
            }
            return currentControl;
        }

        /// <summary>Because the keyboard shortcuts for Sticky, Toggle, and Accessibility Modifier Keys are too useful for those who don't need
        /// them, but detrimental to gameplay, here's a function to disable whatever key shortcuts are active for the sake of this game.</summary>
        public static void ToggleAccessibilityShortcutKeys(bool ReturnToStarting) {
            // Local copies receive the startup structs by value, so clearing bits on them leaves
            // the snapshot intact for a later restore.
            SKEY ccStickyKeys;
            SKEY ccToggleKeys;
            FILTERKEY ccFilterKeys;
            // cbSize must be set before each GET call. The snapshot is taken only once, so it
            // shows the settings from before this method first changed anything.
            if (!StartupAccessibilitySet) {
                StartupStickyKeys.cbSize = SKEYSize;
                StartupToggleKeys.cbSize = SKEYSize;
                StartupFilterKeys.cbSize = FKEYSize;
                SystemParametersInfo(SPI_GETSTICKYKEYS, SKEYSize, ref StartupStickyKeys, 0);
                SystemParametersInfo(SPI_GETTOGGLEKEYS, SKEYSize, ref StartupToggleKeys, 0);
                SystemParametersInfo(SPI_GETFILTERKEYS, FKEYSize, ref StartupFilterKeys, 0);
                StartupAccessibilitySet = true;
            }
            // Restoring writes the snapshot back as is. A first call that restores still takes the
            // snapshot first and then writes back the same values.
            if (ReturnToStarting) {
                SystemParametersInfo(SPI_SETSTICKYKEYS, SKEYSize, ref StartupStickyKeys, 0);
                SystemParametersInfo(SPI_SETTOGGLEKEYS, SKEYSize, ref StartupToggleKeys, 0);
                SystemParametersInfo(SPI_SETFILTERKEYS, FKEYSize, ref StartupFilterKeys, 0);
            }
            else {
                ccStickyKeys = StartupStickyKeys;
                ccToggleKeys = StartupToggleKeys;
                ccFilterKeys = StartupFilterKeys;
                // Only the hotkey-active and confirm-hotkey bits are cleared; every other flag,
                // including whether each feature is on, keeps its startup value. The final 0
                // argument applies the change without saving it to the user profile, and the
                // return values are not checked.
                ccStickyKeys.dwFlags &= ~SKF_HOTKEYACTIVE;
                ccStickyKeys.dwFlags &= ~SKF_CONFIRMHOTKEY;
                ccToggleKeys.dwFlags &= ~TKF_HOTKEYACTIVE;
                ccToggleKeys.dwFlags &= ~TKF_CONFIRMHOTKEY;
                ccFilterKeys.dwFlags &= ~FKF_HOTKEYACTIVE;
                ccFilterKeys.dwFlags &= ~FKF_CONFIRMHOTKEY;
                SystemParametersInfo(SPI_SETSTICKYKEYS, SKEYSize, ref ccStickyKeys, 0);
                SystemParametersInfo(SPI_SETTOGGLEKEYS, SKEYSize, ref ccToggleKeys, 0);
                SystemParametersInfo(SPI_SETFILTERKEYS, FKEYSize, ref ccFilterKeys, 0);
            }
        }

        /// <summary>
        /// Pairs with ReadBool: true is written as "1" and false as "0".
        /// </summary>
        public static string WriteBool(bool Value) {
            if (Value)
                return "1";
            else
                return "0";
        }
        /// <summary>
        /// Strings of one character or less are read in the compact form: only "1" is true, and
        /// "0", any other single character or an empty string give false. Longer strings go through
        /// Convert.ToBoolean, which accepts "True" or "False" in any case and throws on anything
        /// else.
        /// </summary>
        public static bool ReadBool(string Value) {
            if (Value.Length > 1)
                return Convert.ToBoolean(Value);
            else {
                if (Value == "1")
                    return true;
                else
                    return false;
            }
        }

        public static string ToTimespanString(int Seconds) {
            return ToTimespanString(TimeSpan.FromSeconds(Seconds));
        }
        /// <summary>
        /// TotalHours is above zero for any positive span, so the hour field appears even under an
        /// hour: 90 seconds gives "0:01:30", 3725 seconds gives "1:02:05", and zero gives "00:00".
        /// </summary>
        public static string ToTimespanString(TimeSpan T) {
            string returnString = "";
            if (T.TotalHours > 0.0)
                returnString += (int)Math.Floor(T.TotalHours) + ":";
            returnString += T.Minutes.ToString("00") + ":" + T.Seconds.ToString("00");
            return returnString;
        }

        public static string ToMinutesString(int Seconds) {
            return ToMinutesString(TimeSpan.FromSeconds(Seconds));
        }
        /// <summary>
        /// Minutes are not wrapped at 60 and have at least two digits: 3725 seconds gives
        /// TotalMinutes 62.08, floored to "62:05".
        /// </summary>
        public static string ToMinutesString(TimeSpan T) {
            return ((int)Math.Floor(T.TotalMinutes)).ToString("00") + ":" + T.Seconds.ToString("00");
        }

        /// <summary>
        /// Every item is cast to DropdownText by the foreach, so an item of another type throws.
        /// The index of the first item whose Value matches is selected.
        /// </summary>
        public static void SetDropdownTextValue(int Value, System.Windows.Forms.ComboBox Dropdown) {
            int selectedIndex = 0;
            foreach (DropdownText item in Dropdown.Items) {
                if (item.Value == Value)
                    break;
                selectedIndex++;
            }
            // No match leaves the index equal to Count, and -1 then clears the selection.
            if (selectedIndex >= Dropdown.Items.Count)
                selectedIndex = -1;
            Dropdown.SelectedIndex = selectedIndex;
        }
        /// <summary>
        /// Returns -1 when nothing valid is selected, so an item whose own Value is -1 cannot be
        /// told apart from no selection.
        /// </summary>
        public static int GetDropdownTextValue(System.Windows.Forms.ComboBox Dropdown) {
            if (Dropdown.SelectedIndex < 0 || Dropdown.SelectedIndex >= Dropdown.Items.Count)
                return -1;
            else
                return ((DropdownText)Dropdown.Items[Dropdown.SelectedIndex]).Value;
        }

        /// <summary>
        /// Appends StringToAdd to the line being built and tracks its pixel width in
        /// LineTotalSoFar, both passed by ref so successive calls continue the same line.
        /// </summary>
        public static void AddStringIfFits(Direct3DRenderer R, ref string BaseString, string StringToAdd, ref int LineTotalSoFar, FontType FType,
                                           int MaxWidth, bool OmitIfDropsToNextLine) {
            int width = R.MeasureText(StringToAdd, FType).Width;
            // Reaching MaxWidth exactly already wraps. For example, 600 so far plus 150 against
            // 740 wraps, and the counter restarts at 150. With OmitIfDropsToNextLine set, the
            // newline is still appended but the string is dropped and the counter stays at 0.
            if ((LineTotalSoFar + width) >= MaxWidth) {
                LineTotalSoFar = 0;
                BaseString += Environment.NewLine;
                if (!OmitIfDropsToNextLine) {
                    BaseString += StringToAdd;
                    LineTotalSoFar += width;
                }
            }
            else {
                BaseString += StringToAdd;
                LineTotalSoFar += width;
            }
        }

        /// <summary>
        /// Sets both scrollbars' ranges from the sizes of the grid's rows and columns and resets
        /// them to the start. The first ColSnap columns and RowSnap rows are taken off the
        /// available space and left out of the scrolling count.
        /// </summary>
        public static void SizeScrollbarsToGridTable(GridTable DataGrid, CustomScrollbarHorizontal ScrollH, CustomScrollbarVertical ScrollV) {
            int maxRows = 0;
            int maxColumns = 0;
            int availableWidth = DataGrid.Width;
            int availableHeight = DataGrid.Height;
            for (int i = 0; i < DataGrid.ColSnap; i++)
                availableWidth -= DataGrid.ColumnWidths[i];
            for (int i = 0; i < DataGrid.RowSnap; i++)
                availableHeight -= DataGrid.Rows[i].RowHeight;
            int totalWidth = 0;
            for (int i = DataGrid.ColSnap; i < DataGrid.ColumnWidths.Count; i++)
                totalWidth += DataGrid.ColumnWidths[i];
            // Counts the scrollable columns until the width not yet passed fits. Trace: 300
            // available and four columns of 100 give a total of 400. The loop counts 1 (400 left),
            // 2 (300 left, not below 300) and 3 (200 left), then breaks, and the increment after
            // it makes 4. When everything fits, the count stays 0.
            if (totalWidth > availableWidth) {
                int countedWidth = 0;
                for (int i = DataGrid.ColSnap; i < DataGrid.ColumnWidths.Count; i++) {
                    maxColumns++;
                    if (totalWidth - countedWidth < availableWidth)
                        break;
                    countedWidth += DataGrid.ColumnWidths[i];
                }
                maxColumns++;
            }
            int totalHeight = 0;
            for (int i = DataGrid.RowSnap; i < DataGrid.Rows.Count; i++)
                totalHeight += DataGrid.Rows[i].RowHeight;
            // Same counting as for columns, applied to row heights.
            if (totalHeight > availableHeight) {
                int countedHeight = 0;
                for (int i = DataGrid.RowSnap; i < DataGrid.Rows.Count; i++) {
                    maxRows++;
                    if (totalHeight - countedHeight < availableHeight)
                        break;
                    countedHeight += DataGrid.Rows[i].RowHeight;
                }
                maxRows++;
            }

            // Value is reset to 0 on every call, so resizing scrolls the grid back to its
            // top-left. SetSizeInternal runs only after both bars have their final range.
            ScrollV.Minimum = 0;
            ScrollV.Maximum = maxRows;
            ScrollV.LargeChange = 1; // Actually represents how many revealed rows there'll be, as the maximum here is set equal to (maxRows - numbershowing)
            ScrollV.Value = 0;
            if (ScrollV.Maximum < 1)
                ScrollV.Maximum = 1; //This stops it from crashing

            ScrollH.Minimum = 0;
            ScrollH.Maximum = maxColumns;
            ScrollH.LargeChange = 1; // Actually represents how many revealed columns there'll be, as the maximum here is set equal to (maxColumns - numbershowing)
            ScrollH.Value = 0;
            if (ScrollH.Maximum < 1)
                ScrollH.Maximum = 1; //This stops it from crashing

            ScrollV.SetSizeInternal();
            ScrollH.SetSizeInternal();
        }

        /// <summary>
        /// An empty string means no folder has been found yet, so each call retries until one
        /// succeeds.
        /// </summary>
        private static string localAppDataFolder = "";
        public static string GetLocalApplicationDataFolder() {
            if (localAppDataFolder == "") {
                // Writing and then deleting a probe file proves the program's own directory is
                // writable; any exception moves on to the per-user fallback.
                try {
                    File.AppendAllText(AppDomain.CurrentDomain.BaseDirectory + "test.txt", "test");
                    File.Delete(AppDomain.CurrentDomain.BaseDirectory + "test.txt");
                    localAppDataFolder = AppDomain.CurrentDomain.BaseDirectory;
                }
                catch {
                    try {
                        string winFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                        // The fallback path ends with a separator, so callers can append a file
                        // name directly; the folder is created if it is missing.
                        winFolder += @"\AIWar\";
                        if (!Directory.Exists(winFolder))
                            Directory.CreateDirectory(winFolder);
                        File.AppendAllText(winFolder + "test.txt", "test");
                        File.Delete(winFolder + "test.txt");
                        localAppDataFolder = winFolder;
                    }
                    catch {
                        // When neither location is writable, the user is shown both paths and the
                        // main form is closed. This call then returns the empty string.
                        GameForm.Instance.ShowPopup(Language.Current.GetValue("Config_UserDataFail1"),
                                                    Language.Current.GetValue("Config_UserDataFail2") + Environment.NewLine + AppDomain.CurrentDomain.BaseDirectory
                                                    + Environment.NewLine + Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)
                                                    + Language.Current.GetValue("Config_UserDataFail3"));
                        GameForm.Instance.IsApplicationExiting = true;
                        GameForm.Instance.Close();
                    }
                }
            }
            return localAppDataFolder;
        }

        /// <summary>
        /// Produces year_month_day_hour_minute_second with zero padding and a 24-hour hour. For
        /// four-digit years, sorting the stamps as text gives chronological order.
        /// </summary>
        public static string GetFormattedDateTimeStamp(DateTime dateTime) {
            return dateTime.Year.ToString("0000") + "_" + dateTime.Month.ToString("00") + "_" + dateTime.Day.ToString("00")
                + "_" + dateTime.Hour.ToString("00") + "_" + dateTime.Minute.ToString("00") + "_" + dateTime.Second.ToString("00");
        }

        public static int ColorHeavyBeamCannonPart1 = Color.FromArgb(160, 208, 160).ToArgb();
        public static int ColorHeavyBeamCannonPart2 = Color.FromArgb(96, 160, 96).ToArgb();

        public static int ColorFloatingDisplayBox = Color.FromArgb(80, Color.Gray).ToArgb();
        public static int ColorFloatingDisplayHeaderDivider = Color.FromArgb(80, Color.White).ToArgb();

        /// <summary>
        /// Sequential layout makes the fields marshal in declaration order, matching the two-field
        /// Win32 layout shared by the sticky-keys and toggle-keys settings.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct SKEY {
            public UInt32 cbSize;
            public UInt32 dwFlags;
        }

        /// <summary>
        /// Same idea for the Win32 filter-keys settings: six 32-bit fields in declaration order, 24
        /// bytes in all, which is the value of FKEYSize.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct FILTERKEY {
            public UInt32 cbSize;
            public UInt32 dwFlags;
            public UInt32 iWaitMSec;
            public UInt32 iDelayMSec;
            public UInt32 iRepeatMSec;
            public UInt32 iBounceMSec;
        }
    }
}
