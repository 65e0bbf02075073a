/*
 * Loads and draws the game's background art: the framed galaxy-map backdrop with its scan line,
 * side panel and scattered decorations, and a starfield with nebula clouds generated for each
 * seed. Initialize must run before any render method, because it fills the static image tables
 * that the render methods index into. PopulateGalaxyFlavorImages uses the map seed to place
 * decorations clear of planets and their links, and RenderGalaxyView draws them over the tiled
 * frame. RenderNebula builds a StarfieldData for a seed on first use, caches it in Starfields, and
 * draws its background tiles and then its nebula sprites through parallax windows with additive
 * blending.
 */
using System.Collections.Generic;
using System.Drawing;
using SlimDX;
using SlimDX.Direct3D9;
using Color = System.Drawing.Color;

namespace AIWar
{
    public class Starfield
    {
        public const int MAX_STARFIELD_INDEX = 14000000;
        /// <summary>
        /// Passed as the bounds size for every nebula entry, so culling treats each nebula sprite
        /// as a 512-pixel square plus its margin.
        /// </summary>
        public const int NEBULA_IMAGE_SIZE = 512;

        /// <summary>
        /// Filled by Initialize with one array per StarfieldType; RenderNebula indexes the current
        /// type's array with each background entry's ImgIndex.
        /// </summary>
        static Dictionary<StarfieldType, GameImage[]> Images;
        /// <summary>
        /// One array per NebulaType, indexed by the ImgIndex stored in nebula entries, which ranges
        /// from 0 to MaxNebulaIndex.
        /// </summary>
        static Dictionary<NebulaType, GameImage[]> NebulaImages;

        /// <summary>
        /// Interior tiles of the galaxy frame; each interior cell picks one of these eight at
        /// random.
        /// </summary>
        static GameImage[] GalaxyViewCenters;
        static GameImage GalaxyViewBorderN = null;
        static GameImage GalaxyViewBorderS = null;
        static GameImage GalaxyViewBorderE = null;
        static GameImage GalaxyViewBorderW = null;
        static GameImage GalaxyViewCornerNE = null;
        static GameImage GalaxyViewCornerNW = null;
        static GameImage GalaxyViewCornerSE = null;
        static GameImage GalaxyViewCornerSW = null;

        /// <summary>
        /// Pieces of the galaxy-view panel; Initialize loads them at 64 or 128 pixels, or at the
        /// base part size for the vent strip.
        /// </summary>
        static GameImage PanelBorderN = null;
        static GameImage PanelBorderS = null;
        static GameImage PanelBorderE = null;
        static GameImage PanelBorderW = null;
        static GameImage PanelCornerNE = null;
        static GameImage PanelCornerNW = null;
        static GameImage PanelCornerSE = null;
        static GameImage PanelCornerSW = null;
        static GameImage PanelBorderMetalN = null;
        static GameImage PanelBorderMetalCenter = null;
        static GameImage PanelBorderMetalS = null;
        static GameImage PanelBorderVentN = null;
        static GameImage PanelBorderVentCenter = null;
        static GameImage PanelBorderVentS = null;

        /// <summary>
        /// Pool of decoration images; AddGalaxyFlavorImage adds only loads that returned non-null.
        /// </summary>
        public static List<GameImage> GalaxyFlavorImages = new List<GameImage>();
        /// <summary>
        /// Decorations placed for the current map, rebuilt by PopulateGalaxyFlavorImages and drawn
        /// by RenderGalaxyView.
        /// </summary>
        public static List<GalaxyFlavorImage> CurrentGalaxyFlavorImages = new List<GalaxyFlavorImage>();

        /// <summary>
        /// Highest tile index, inclusive: each starfield type loads images 0 through 11, so 12 per
        /// type.
        /// </summary>
        static int MaxStarIndex = 11;
        /// <summary>
        /// Highest nebula image index, inclusive, so each nebula type has 9 images.
        /// </summary>
        static int MaxNebulaIndex = 8;

        /// <summary>
        /// Vertical position of the scan line, advanced by 16 on each RenderGalaxyView call and
        /// wrapped back to 0.
        /// </summary>
        public static int GalaxyViewLineY = 0;
        /// <summary>
        /// The four line colors share one RGB and drop in alpha from 180 to 80, so the lines
        /// trailing above the lead line are fainter.
        /// </summary>
        public static int GalaxyViewLineColor1 = Color.FromArgb(180, 44, 74, 80).ToArgb();
        public static int GalaxyViewLineColor2 = Color.FromArgb(120, 44, 74, 80).ToArgb();
        public static int GalaxyViewLineColor3 = Color.FromArgb(100, 44, 74, 80).ToArgb();
        public static int GalaxyViewLineColor4 = Color.FromArgb(80, 44, 74, 80).ToArgb();

        static int MinNebulaX = -(Configuration.BaseImagePartSize / 2);
        static int MinNebulaY = -(Configuration.BaseImagePartSize / 2);

        /// <summary>
        /// Generated starfields keyed by seed. RenderNebula clears the whole cache once it holds
        /// more than 40 entries.
        /// </summary>
        public static Dictionary<int, StarfieldData> Starfields = new Dictionary<int, StarfieldData>();
        /// <summary>
        /// Diagnostics written by RenderNebula: the last seed drawn, how many nebula entries passed
        /// culling, and how many the starfield holds.
        /// </summary>
        public static int LastStarfieldIndex = 0;
        public static int LastStarfieldDrawn = 0;
        public static int LastStarfieldTotal = 0;

        /// <summary>
        /// Loads every image the class draws. The render methods read these tables without null
        /// checks, so this must run first.
        /// </summary>
        public static void Initialize()
        {
            Images = new System.Collections.Generic.Dictionary<StarfieldType, GameImage[]>();
            GalaxyViewCenters = new GameImage[8];

            string Folder = "Menu\\GalaxyView\\";
            for (int i = 0; i < GalaxyViewCenters.Length; i++)
            {
                GalaxyViewCenters[i] = GameForm.Instance.LoadImage(Folder + "StarsCenter" + (i + 1), Configuration.BaseImagePartSize);
            }
            GalaxyViewBorderN = GameForm.Instance.LoadImage(Folder + "StarsBorderN", Configuration.BaseImagePartSize);
            GalaxyViewBorderS = GameForm.Instance.LoadImage(Folder + "StarsBorderS", Configuration.BaseImagePartSize);
            GalaxyViewBorderE = GameForm.Instance.LoadImage(Folder + "StarsBorderE", Configuration.BaseImagePartSize);
            GalaxyViewBorderW = GameForm.Instance.LoadImage(Folder + "StarsBorderW", Configuration.BaseImagePartSize);
            GalaxyViewCornerNE = GameForm.Instance.LoadImage(Folder + "StarsCornerNE", Configuration.BaseImagePartSize);
            GalaxyViewCornerNW = GameForm.Instance.LoadImage(Folder + "StarsCornerNW", Configuration.BaseImagePartSize);
            GalaxyViewCornerSE = GameForm.Instance.LoadImage(Folder + "StarsCornerSE", Configuration.BaseImagePartSize);
            GalaxyViewCornerSW = GameForm.Instance.LoadImage(Folder + "StarsCornerSW", Configuration.BaseImagePartSize);

            PanelBorderN = GameForm.Instance.LoadImage(Folder + "TopBorderCenterN", 64);
            PanelBorderS = GameForm.Instance.LoadImage(Folder + "TopBorderCenterS", 128);
            PanelBorderE = GameForm.Instance.LoadImage(Folder + "TopBorderCenterE", 64);
            PanelBorderW = GameForm.Instance.LoadImage(Folder + "TopBorderCenterW", 64);
            PanelCornerNE = GameForm.Instance.LoadImage(Folder + "TopBorderCornerNE", 64);
            PanelCornerNW = GameForm.Instance.LoadImage(Folder + "TopBorderCornerNW", 64);
            PanelCornerSE = GameForm.Instance.LoadImage(Folder + "TopBorderCornerSE", 128);
            PanelCornerSW = GameForm.Instance.LoadImage(Folder + "TopBorderCornerSW", 128);
            PanelBorderMetalN = GameForm.Instance.LoadImage(Folder + "TopBorderMetalN", 64);
            PanelBorderMetalCenter = GameForm.Instance.LoadImage(Folder + "TopBorderMetalCenter", 64);
            PanelBorderMetalS = GameForm.Instance.LoadImage(Folder + "TopBorderMetalS", 64);
            PanelBorderVentN = GameForm.Instance.LoadImage(Folder + "TopBorderVentN", Configuration.BaseImagePartSize);
            PanelBorderVentCenter = GameForm.Instance.LoadImage(Folder + "TopBorderVentCenter", Configuration.BaseImagePartSize);
            PanelBorderVentS = GameForm.Instance.LoadImage(Folder + "TopBorderVentS", Configuration.BaseImagePartSize);

            AddGalaxyFlavorImage("GalaxyView\\Star", 5);
            AddGalaxyFlavorImage("GalaxyView\\AsteroidSmall\\1", 16);
            AddGalaxyFlavorImage("GalaxyView\\AsteroidSmall\\2", 10);
            AddGalaxyFlavorImage("GalaxyView\\AsteroidSmall\\3", 10);
            AddGalaxyFlavorImage("GalaxyView\\AsteroidSmall\\4", 29);
            AddGalaxyFlavorImage("GalaxyView\\AsteroidSmall\\5", 16);
            AddGalaxyFlavorImage("GalaxyView\\AsteroidSmall\\6", 4);
            AddGalaxyFlavorImage("GalaxyView\\AsteroidSmall\\7", 4);
            AddGalaxyFlavorImage("GalaxyView\\AsteroidSmall\\8", 7);

            GameImage[] SpecificImages;
            // Walks every StarfieldType from GrayPatterns up to Count, loading Starfield\<type>\0
            // through Starfield\<type>\11.
            for (StarfieldType E = StarfieldType.GrayPatterns; E < StarfieldType.Count; E++)
            {
                SpecificImages = new GameImage[MaxStarIndex + 1];
                Images[E] = SpecificImages;
                for (int i = 0; i <= MaxStarIndex; i++)
                {
                    SpecificImages[i] = GameForm.Instance.LoadImage("Starfield\\" + E.ToString() + "\\" + i, Configuration.BaseImagePartSize);
                }
            }

            NebulaImages = new Dictionary<NebulaType, GameImage[]>();
            // Loads the same way for every NebulaType from Realistic up to Length, from
            // Starfield\Nebula\<type>\<index>.
            for (NebulaType E = NebulaType.Realistic; E < NebulaType.Length; E++)
            {
                SpecificImages = new GameImage[MaxNebulaIndex + 1];
                NebulaImages[E] = SpecificImages;
                for (int i = 0; i <= MaxNebulaIndex; i++)
                {
                    SpecificImages[i] = GameForm.Instance.LoadImage("Starfield\\Nebula\\" + E.ToString() + "\\" + i, Configuration.BaseImagePartSize);
                }
            }
        }

        /// <summary>
        /// Skips a null load so that every entry in GalaxyFlavorImages can be picked and drawn
        /// without a check.
        /// </summary>
        private static void AddGalaxyFlavorImage(string ImageName, int SizeWidthHeight)
        {
            GameImage Img = GameForm.Instance.LoadImage(ImageName, SizeWidthHeight);
            if (Img != null)
            {
                GalaxyFlavorImages.Add(Img);
            }
        }

        /// <summary>
        /// Seeds the generator with MapRandomSeed, so the same map always gets the same layout. An
        /// empty pool returns before the list is cleared, because there would be nothing to pick.
        /// </summary>
        public static void PopulateGalaxyFlavorImages()
        {
            if (GalaxyFlavorImages.Count < 1)
            {
                return;
            }
            CurrentGalaxyFlavorImages.Clear();
            MersenneTwister Rnd = new MersenneTwister(GameForm.Instance.MapRandomSeed);
            int TryCount = 0;
            GameImage Img = null;
            Point P;
            bool TooClose = false;
            // Target count taken from Rnd.Next(40, 120); the loop may stop short of it.
            int WantedCount = Rnd.Next(40, 120);
            // TryCount grows only on rejection, so placement ends once the target is met or after
            // 40000 rejected candidates.
            while (CurrentGalaxyFlavorImages.Count < WantedCount && TryCount < 40000)
            {
                TooClose = false;
                // Candidate centers stay 64 pixels in from the left and top, 10 from the right and
                // 74 from the bottom of the base viewport.
                P = new Point(Rnd.Next(64, Direct3DWrapper.ViewportBaseWidth - 10), Rnd.Next(64, Direct3DWrapper.ViewportBaseHeight - 74));
                Img = GalaxyFlavorImages[Rnd.Next(0, GalaxyFlavorImages.Count)];
                foreach (GalaxyFlavorImage G in CurrentGalaxyFlavorImages)
                {
                    // Radius equals the placed image's width, so two 16-pixel asteroids need more
                    // than 32 approximate pixels between their centers.
                    if (Mat.ApproxDistanceBetweenPointsMidspeed(G.LocationCenter, P) <= G.Radius + Img.Width)
                    {
                        TryCount++;
                        TooClose = true;
                        break;
                    }
                }
                if (!TooClose)
                {
                    foreach (Planet Pl in GameForm.Instance.planets)
                    {
                        // Keeps decorations clear of planets, using each planet's
                        // GalaxyPlacementRadius plus the new image's width.
                        if (Mat.ApproxDistanceBetweenPointsMidspeed(Pl.GalaxyLocationCenter, P) <= Pl.GalaxyPlacementRadius + Img.Width)
                        {
                            TryCount++;
                            TooClose = true;
                            break;
                        }
                    }
                    if (!TooClose)
                    {
                        // Rejects the candidate if a circle of the image's width around it touches
                        // the line between any planet and a linked planet.
                        foreach (Planet Pl in GameForm.Instance.planets)
                        {
                            foreach (Planet LinkPl in Pl.LinkedPlanets)
                            {
                                if (Mat.LineIntersectsCircle(Pl.GalaxyLocationCenter, LinkPl.GalaxyLocationCenter, P, Img.Width))
                                {
                                    TryCount++;
                                    TooClose = true;
                                    break;
                                }
                            }
                            // Carries the inner break out of the planet loop, so one hit ends the
                            // link check.
                            if (TooClose)
                            {
                                break;
                            }
                        }
                        if (!TooClose)
                        {
                            CurrentGalaxyFlavorImages.Add(new GalaxyFlavorImage(Img, P));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reseeds from MapRandomSeed on every call, so each interior cell picks the same center
        /// tile on every frame as long as the area is unchanged.
        /// </summary>
        public static void RenderGalaxyView(Direct3DRenderer R, Rectangle RenderArea, bool RenderPanel)
        {
            MersenneTwister Rnd = new MersenneTwister(GameForm.Instance.MapRandomSeed);
            int IW = Configuration.BaseImagePartSize;
            bool Top = false, Bottom = false, Right = false, Left = false;
            GameImage Img = null;
            int X, Y;
            for (int Y2 = RenderArea.Y; Y2 < RenderArea.Bottom; Y2 += IW)
            {
                for (int X2 = RenderArea.X; X2 < RenderArea.Right; X2 += IW)
                {
                    // A cell can be both top and bottom when the area is one tile high; the top
                    // pieces win because they are tested first.
                    Top = Y2 == RenderArea.Y;
                    Bottom = Y2 + IW >= RenderArea.Bottom;
                    Right = X2 + IW >= RenderArea.Right;
                    Left = X2 == RenderArea.X;
                    // Chooses the piece by priority: the top row first, then the bottom row, then
                    // the right and left columns; other cells get a random center tile.
                    if (Top)
                    {
                        if (Right)
                        {
                            Img = GalaxyViewCornerNE;
                        }
                        else if (Left)
                        {
                            Img = GalaxyViewCornerNW;
                        }
                        else
                        {
                            Img = GalaxyViewBorderN;
                        }
                    }
                    else if (Bottom)
                    {
                        if (Right)
                        {
                            Img = GalaxyViewCornerSE;
                        }
                        else if (Left)
                        {
                            Img = GalaxyViewCornerSW;
                        }
                        else
                        {
                            Img = GalaxyViewBorderS;
                        }
                    }
                    else if (Right)
                    {
                        Img = GalaxyViewBorderE;
                    }
                    else if (Left)
                    {
                        Img = GalaxyViewBorderW;
                    }
                    else
                    {
                        Img = GalaxyViewCenters[Rnd.Next(0, GalaxyViewCenters.Length)];
                    }
                    X = X2;
                    Y = Y2;
                    // Snaps the last column and row so they end flush with the area. For example,
                    // with IW 256 and an area 1000 wide starting at 0, the column at 768 counts as
                    // Right and is drawn at 744, overlapping its neighbour.
                    if (Right)
                    {
                        X = RenderArea.Right - IW;
                    }
                    if (Bottom)
                    {
                        Y = RenderArea.Bottom - IW;
                    }
                    R.DrawImage(Img, X, Y, false, Configuration.ColorWhite, Mat.Zero);
                }
            }

            // The line moves 16 pixels per call and resets only after passing 1500 below the
            // bottom, which leaves a gap before it sweeps again.
            GalaxyViewLineY += 16;
            if (GalaxyViewLineY > RenderArea.Bottom + 1500)
            {
                GalaxyViewLineY = 0;
            }
            if (GalaxyViewLineY <= RenderArea.Bottom + 8)
            {
                R.DrawLineHorizontal(RenderArea.X, RenderArea.Right, GalaxyViewLineY, 0.5f, GalaxyViewLineColor1, false);
                R.DrawLineHorizontal(RenderArea.X, RenderArea.Right, GalaxyViewLineY - 2, 0.5f, GalaxyViewLineColor2, false);
                R.DrawLineHorizontal(RenderArea.X, RenderArea.Right, GalaxyViewLineY - 4, 0.5f, GalaxyViewLineColor3, false);
                R.DrawLineHorizontal(RenderArea.X, RenderArea.Right, GalaxyViewLineY - 6, 0.5f, GalaxyViewLineColor4, false);
            }

            // Drawn after the frame so decorations appear on top; Location is the top-left corner
            // worked out from the center.
            foreach (GalaxyFlavorImage G in CurrentGalaxyFlavorImages)
            {
                R.DrawImage(G.Image, G.Location.X, G.Location.Y, false, Mat.Zero);
            }

            // The north and south edges run in 64-pixel steps between the corners. The east edge
            // stops 74 pixels above the bottom, where the south corners start.
            if (RenderPanel)
            {
                for (int i = RenderArea.X + 64; i < RenderArea.Right - 64; i += 64)
                {
                    R.DrawImage(PanelBorderN, i, RenderArea.Y, false);
                }
                for (int i = RenderArea.X + 64; i < RenderArea.Right - 64; i += 64)
                {
                    R.DrawImage(PanelBorderS, i, RenderArea.Bottom - 64, false);
                }
                for (int i = RenderArea.Y + 64; i < RenderArea.Bottom - 74; i += 64)
                {
                    R.DrawImage(PanelBorderE, RenderArea.Right - 64, i, false);
                }

                // The left column shows a metal strip behind the small buttons, if there are any,
                // and then a vent strip down to the bottom corners.
                int ButtonsBottom = 0;
                int Y3 = RenderArea.Y + 64;
                if (GameForm.Instance.GalaxySmallButtons.Count > 0)
                {
                    // Ends 25 pixels below the bounds of the last entry in GalaxySmallButtons.
                    ButtonsBottom = GameForm.Instance.GalaxySmallButtons[GameForm.Instance.GalaxySmallButtons.Count - 1].Bounds.Bottom + 25;
                }
                if (ButtonsBottom > 0)
                {
                    R.DrawImage(PanelBorderMetalN, RenderArea.X, Y3, false);
                    Y3 += 64;
                    // Adds center pieces while a whole 64-pixel piece still fits above
                    // ButtonsBottom. The south piece is then placed to end exactly at
                    // ButtonsBottom and may overlap the last center piece.
                    for (; Y3 + 64 < ButtonsBottom; Y3 += 64)
                    {
                        R.DrawImage(PanelBorderMetalCenter, RenderArea.X, Y3, false);
                    }
                    Y3 = ButtonsBottom - 64;
                    R.DrawImage(PanelBorderMetalS, RenderArea.X, Y3, false);
                    Y3 = ButtonsBottom;
                }

                // The vent strip starts where the metal strip ended, or 64 pixels below the top
                // when there are no buttons.
                R.DrawImage(PanelBorderVentN, RenderArea.X, Y3, false);
                Y3 += 64;
                for (; Y3 + 64 < RenderArea.Bottom - 74; Y3 += 64)
                {
                    R.DrawImage(PanelBorderVentCenter, RenderArea.X, Y3, false);
                }
                // Places the vent's south piece so it ends exactly where the bottom corners begin,
                // 74 pixels above the bottom.
                Y3 = RenderArea.Bottom - 74 - 64;
                R.DrawImage(PanelBorderVentS, RenderArea.X, Y3, false);
                // The corners are drawn last so they cover the ends of the edge strips.
                R.DrawImage(PanelCornerNW, RenderArea.X, RenderArea.Y, false);
                R.DrawImage(PanelCornerNE, RenderArea.Right - 64, RenderArea.Y, false);
                R.DrawImage(PanelCornerSW, RenderArea.X, RenderArea.Bottom - 74, false);
                R.DrawImage(PanelCornerSE, RenderArea.Right - 64, RenderArea.Bottom - 74, false);
            }
        }

        /// <summary>
        /// Placement data for one seed: background tiles and nebula sprites in a virtual area three
        /// viewports wide and three high. It is built once and then only read while rendering.
        /// </summary>
        public class StarfieldData
        {
            /// <summary>
            /// Background tile placements, drawn in list order.
            /// </summary>
            public List<StarfieldDataImage> BgImages = new List<StarfieldDataImage>();
            /// <summary>
            /// Nebula placements. RenderNebula assigns each entry to a parallax window by its
            /// position in this list, so the order matters.
            /// </summary>
            public List<StarfieldDataImage> NebulaImages = new List<StarfieldDataImage>();

            public StarfieldData(int Seed)
            {
                //Starfield
                int WantedRightSide = Direct3DWrapper.ViewportBaseWidth * 3;
                // The virtual area spans three base viewports in each direction; RenderNebula
                // centers its windows on it.
                int WantedBottomSide = Direct3DWrapper.ViewportBaseHeight * 3;
                // A margin derived from the tile size through FInt, added on every side of the
                // tile grid.
                int BufferSize = (Configuration.BaseImagePartSize * FInt.FromParts(0, 100)).IntValue;
                int RndAdd = 0;
                MersenneTwister Rnd = new MersenneTwister(Seed);
                // One row per tile height. A single random offset per row shifts the whole row
                // sideways together.
                for (int y = -BufferSize; y <= WantedBottomSide + BufferSize; y += Configuration.BaseImagePartSize)
                {
                    RndAdd = Rnd.Next(-100, 100);
                    for (int x = -BufferSize; x <= WantedRightSide + BufferSize; x += Configuration.BaseImagePartSize)
                    {
                        // Each tile gets a random image index from 0 to MaxStarIndex. Its culling
                        // bounds are a 296-pixel square starting 20 pixels left of and above the
                        // draw point.
                        BgImages.Add(new StarfieldDataImage(x + RndAdd, y, Rnd.Next(0, MaxStarIndex + 1), Configuration.ColorWhite, Mat.Zero, 256, 20));
                    }
                }

                //Nebula
                Rnd = new MersenneTwister(Seed);
                // Reseeding with the same seed makes the nebula colors independent of how many
                // draws the tile grid used.
                Color[] Colors = new Color[2];
                // The base color's channels each start at 60 or more.
                Color C = Color.FromArgb(Rnd.Next(60, 256), Rnd.Next(60, 256), Rnd.Next(60, 256));
                Colors[0] = C;
                // Chooses how the second color is derived. Cases 1 to 3 and the default reorder
                // the channels, cases 4 and 5 shift only the channels below the maximum, and cases
                // 6 and 7 shift all channels.
                int ColorChoice = Rnd.Next(0, 8);
                switch (ColorChoice)
                {
                    case 1:
                        // Swaps red and blue: (200, 100, 50) becomes (50, 100, 200).
                        Colors[1] = Color.FromArgb(C.B, C.G, C.R);
                        break;
                    case 2:
                        Colors[1] = Color.FromArgb(C.B, C.R, C.G);
                        break;
                    case 3:
                        Colors[1] = Color.FromArgb(C.G, C.R, C.B);
                        break;
                    case 4:
                    case 5:
                        int MaxRgb = C.R;
                        if (C.G > MaxRgb)
                        {
                            MaxRgb = C.G;
                        }
                        if (C.B > MaxRgb)
                        {
                            MaxRgb = C.B;
                        }
                        int Difference = Rnd.Next(-80, 80);
                        int ColorR = C.R;
                        // Only channels below the maximum move, and tied maximum channels stay
                        // put. For example, (200, 100, 50) with Difference -30 becomes (200, 70,
                        // 20).
                        if (ColorR < MaxRgb)
                        {
                            ColorR += Difference;
                            if (ColorR < 0)
                            {
                                ColorR = 0;
                            }
                            if (ColorR > 255)
                            {
                                ColorR = 255;
                            }
                        }
                        int ColorG = C.G;
                        if (ColorG < MaxRgb)
                        {
                            ColorG += Difference;
                            if (ColorG < 0)
                            {
                                ColorG = 0;
                            }
                            if (ColorG > 255)
                            {
                                ColorG = 255;
                            }
                        }
                        int ColorB = C.B;
                        if (ColorB < MaxRgb)
                        {
                            ColorB += Difference;
                            if (ColorB < 0)
                            {
                                ColorB = 0;
                            }
                            if (ColorB > 255)
                            {
                                ColorB = 255;
                            }
                        }
                        Colors[1] = Color.FromArgb(ColorR, ColorG, ColorB);
                        break;
                    case 6:
                    case 7:
                        // One shared shift, clamped to the range 0 to 255: (240, 100, 60) with +30
                        // becomes (255, 130, 90).
                        int TotalDifference = Rnd.Next(-80, 80);
                        int ColorR2 = C.R;
                        ColorR2 += TotalDifference;
                        if (ColorR2 < 0)
                        {
                            ColorR2 = 0;
                        }
                        if (ColorR2 > 255)
                        {
                            ColorR2 = 255;
                        }
                        int ColorG2 = C.G;
                        ColorG2 += TotalDifference;
                        if (ColorG2 < 0)
                        {
                            ColorG2 = 0;
                        }
                        if (ColorG2 > 255)
                        {
                            ColorG2 = 255;
                        }
                        int ColorB2 = C.B;
                        ColorB2 += TotalDifference;
                        if (ColorB2 < 0)
                        {
                            ColorB2 = 0;
                        }
                        if (ColorB2 > 255)
                        {
                            ColorB2 = 255;
                        }
                        Colors[1] = Color.FromArgb(ColorR2, ColorG2, ColorB2);
                        break;
                    default:
                        // For choice 0, rotates the channels: (200, 100, 50) becomes (100, 50,
                        // 200).
                        Colors[1] = Color.FromArgb(C.G, C.B, C.R);
                        break;
                }
                Colors[0] = Configuration.ReduceStaturation(Colors[0], 100);
                Colors[1] = Configuration.ReduceStaturation(Colors[1], 100);

                // With nebula detail at 0 or below, the starfield keeps its background tiles but
                // no nebula entries, and RenderNebula then skips its nebula loop.
                if (GameForm.Instance.GameSettings.NebulaDetail <= 0)
                {
                    return;
                }
                // Scales the number of sprites per cell, and is applied only below a detail of
                // 100.
                double Percent = GameForm.Instance.GameSettings.NebulaDetail / 100.0;

                int BufferX = 0;
                int BufferY = 0;
                int WantedRightNeb = WantedRightSide;
                int WantedBottomNeb = WantedBottomSide;
                // Despite its name, this is the side length of each square placement cell and the
                // step between cells.
                int NebulaImgIndex = 800;
                // The cell starts at the negative extent, moves right in 800-pixel steps, and
                // wraps to X 0 one row lower once X reaches the right side. The loop ends at the
                // first cell whose right and bottom edges both reach the wanted sides.
                Rectangle CheckRect = new Rectangle(-WantedRightNeb, -WantedBottomNeb, NebulaImgIndex, NebulaImgIndex);
                FInt Angle = Mat.DegreesToRadiansF(Rnd.Next(0, 360));
                int LastX = 0;
                int LastY = 0;
                Point Loc = new Point(Rnd.Next(0, WantedRightNeb), Rnd.Next(0, WantedBottomNeb));
                // Number of further sprites that continue the current cluster's walk; at 0, the
                // next sprite starts a new cluster.
                int CloseCounter = 0;
                Color C1 = Colors[Rnd.Next(0, Colors.Length)];
                // The list is static and shared by all instances, so it is cleared here so that
                // only this starfield's cluster starts are compared.
                clusterPoints.Clear();
                bool FoundAlready = false;
                int TryCount = 0;
                // Minimum spacing between cluster starts, relaxed on every failed try.
                int SearchDist = 300;
                // Number of steps left before the walk direction is picked again.
                int AngleDegreesChangeStreak = 0;
                int EveryStreakCount = 1;
                while (CheckRect.Right < WantedRightNeb || CheckRect.Bottom < WantedBottomNeb)
                {
                    // BufferX is the number of sprites for this cell. For example, 40 at a detail
                    // of 50 becomes 20.
                    BufferX = Rnd.Next(16, 48);
                    if (GameForm.Instance.GameSettings.NebulaDetail < 100)
                    {
                        BufferX = (int)System.Math.Round(BufferX * Percent);
                    }
                    for (int i = 0; i < BufferX; i++)
                    {
                        // BufferY holds the nebula image index for this sprite.
                        BufferY = Rnd.Next(0, Starfield.MaxNebulaIndex + 1);
                        // The sprite's own rotation, separate from the direction of the walk.
                        FInt NewAngle = Mat.DegreesToRadiansF(Rnd.Next(0, 360));
                        // Continues the cluster: each sprite steps 0 to 29 pixels from the
                        // previous one along Angle. The direction is kept for a streak of 0 to 6
                        // steps and picked again whenever a step leaves the cell.
                        if (CloseCounter > 0)
                        {
                            TryCount = 0;
                            // Up to 11 tries to land inside the cell; if all fail, a random point
                            // in the cell is used instead.
                            do
                            {
                                if (AngleDegreesChangeStreak <= 0)
                                {
                                    Angle = Rnd.Next(0, 360);
                                    AngleDegreesChangeStreak = Rnd.Next(0, 7);
                                }
                                else
                                {
                                    AngleDegreesChangeStreak--;
                                }
                                Loc = new Point(LastX + (Rnd.Next(0, 30) * Mat.Cos(Mat.PI * Angle / 180)).IntValue, LastY + (Rnd.Next(0, 30) * Mat.Sin(Mat.PI * Angle / 180)).IntValue);
                                if (CheckRect.Contains(Loc))
                                {
                                    break;
                                }
                                else
                                {
                                    AngleDegreesChangeStreak = 0;
                                }
                                TryCount++;
                            }
                            while (TryCount <= 10);
                            if (!CheckRect.Contains(Loc))
                            {
                                Loc = new Point(Rnd.Next(CheckRect.X, CheckRect.Right), Rnd.Next(CheckRect.Y, CheckRect.Bottom));
                            }
                            // When this reaches 0, the next sprite in the cell starts a new
                            // cluster.
                            CloseCounter--;
                        }
                        else
                        {
                            // Starts a cluster of 10 to 39 more sprites. The first try requires
                            // 380 pixels from every earlier cluster start and each later try
                            // requires 20 less, so by the twentieth try the limit is 0.
                            CloseCounter = Rnd.Next(10, 40);
                            AngleDegreesChangeStreak = 0;
                            FoundAlready = true;
                            SearchDist = 400;
                            TryCount = 0;
                            while (FoundAlready && TryCount < 80)
                            {
                                Loc = new Point(Rnd.Next(CheckRect.X, CheckRect.Right), Rnd.Next(CheckRect.Y, CheckRect.Bottom));
                                FoundAlready = false;
                                SearchDist -= 20;
                                TryCount++;
                                foreach (Point P in clusterPoints)
                                {
                                    if (Mat.ApproxDistanceBetweenPointsFast(Loc, P) < SearchDist)
                                    {
                                        FoundAlready = true;
                                        break;
                                    }
                                }
                            }
                            EveryStreakCount++;
                            // The start is recorded even if every try found a nearby cluster.
                            clusterPoints.Add(Loc);
                            // Each cluster draws its own color from the two-color palette.
                            C1 = Colors[Rnd.Next(0, Colors.Length)];
                        }
                        // The culling bounds are a 1312-pixel square, made of the 512-pixel size
                        // plus 400 pixels on each side, so large rotated sprites stay drawn near
                        // the window edges.
                        NebulaImages.Add(new StarfieldDataImage(Loc.X, Loc.Y, BufferY, C1.ToArgb(), NewAngle, NEBULA_IMAGE_SIZE, 400));
                        LastX = Loc.X;
                        LastY = Loc.Y;
                    }
                    // Resetting the counter makes each cell begin with a new cluster, so a walk
                    // never carries over into the next cell.
                    CloseCounter = 0;
                    CheckRect.X += NebulaImgIndex;
                    if (CheckRect.X >= WantedRightNeb)
                    {
                        CheckRect.X = 0;
                        CheckRect.Y += NebulaImgIndex;
                    }
                }
            }

            /// <summary>
            /// Shared by every StarfieldData and cleared at the start of nebula generation.
            /// </summary>
            private static List<Point> clusterPoints = new List<Point>();
        }

        /// <summary>
        /// One placed sprite: its draw point, its image index into the type's array, its ARGB tint,
        /// its rotation, and an enlarged rectangle used only for culling.
        /// </summary>
        public class StarfieldDataImage
        {
            public int DrawX = 0;
            public int DrawY = 0;
            public Rectangle Bounds;
            public int ImgIndex = 0;
            public int Color = 0;
            public FInt Rotation = 0;

            public StarfieldDataImage(int X, int Y, int ImgIndex, int Color, FInt Rotation, int BoundsSize, int BoundExtra)
            {
                this.DrawX = X;
                this.DrawY = Y;
                // For example, X 100, BoundsSize 256 and BoundExtra 20 give a rectangle from 80
                // that is 296 wide.
                this.Bounds = new Rectangle(X - BoundExtra, Y - BoundExtra, BoundsSize + (BoundExtra * 2), BoundsSize + (BoundExtra * 2));
                this.ImgIndex = ImgIndex;
                this.Color = Color;
                this.Rotation = Rotation;
            }
        }

        /// <summary>
        /// A placed decoration. Radius is the image width and is used as a spacing distance by
        /// PopulateGalaxyFlavorImages.
        /// </summary>
        public class GalaxyFlavorImage
        {
            public Point Location;
            public Point LocationCenter;
            public GameImage Image;
            public int Radius;

            public GalaxyFlavorImage(GameImage Image, Point LocationCenter)
            {
                this.Image = Image;
                this.Radius = Image.Width;
                this.LocationCenter = LocationCenter;
                // For example, a 16-pixel image centered at (200, 300) is drawn from (192, 292).
                int Half = Image.Width / 2;
                this.Location = new Point(this.LocationCenter.X - Half, this.LocationCenter.Y - Half);
            }
        }

        /// <summary>
        /// Five parallax windows, rewritten on every RenderNebula call.
        /// </summary>
        static Rectangle[] nebulaRects = new Rectangle[5];

        /// <summary>
        /// Draws the seed's starfield: tiles in one alpha-blended sprite batch, then nebula sprites
        /// in a second batch with additive blending.
        /// </summary>
        public static void RenderNebula(Direct3DRenderer R, int Seed)
        {
            if (GameForm.Instance.GameSettings.DisableStarfields)
            {
                return;
            }
            Direct3DWrapper.BeginSprite(GameForm.Instance.sprite, SpriteFlags.AlphaBlend);
            // Clears the whole cache rather than removing single entries; the current seed is then
            // rebuilt right away.
            if (Starfields.Count > 40)
            {
                Starfields.Clear();
            }
            if (!Starfields.ContainsKey(Seed))
            {
                Starfields[Seed] = new StarfieldData(Seed);
            }
            StarfieldData SF = Starfields[Seed];
            LastStarfieldIndex = Seed;
            LastStarfieldTotal = SF.NebulaImages.Count;

            int WantedRightSide = Direct3DWrapper.ViewportBaseWidth * 3;
            int WantedBottomSide = Direct3DWrapper.ViewportBaseHeight * 3;
            // The middle of the virtual area, which is the resting origin of every window.
            int IX = WantedRightSide / 2;
            int IY = WantedBottomSide / 2;
            // The background window moves 1 pixel per 2000 units of viewport movement. For
            // example, a center X of 100000 shifts it 50 pixels.
            int X = IX + (int)System.Math.Round(Direct3DWrapper.ViewportCenterX / 2000.0);
            int Y = IY + (int)System.Math.Round(Direct3DWrapper.ViewportCenterY / 2000.0);
            // During GameStart the background window stays at the middle, ignoring the viewport
            // center.
            if (GameForm.Instance.RunStatus == RunStatus.GameStart)
            {
                X = IX;
                Y = IY;
            }
            Rectangle R1 = new Rectangle(X, Y, Direct3DWrapper.ViewportBaseWidth, Direct3DWrapper.ViewportBaseHeight);
            // The five nebula windows use divisors 180, 220, 260, 300 and 340. For example, a
            // center X of 36000 gives offsets 200, 164, 138, 120 and 106, so nearer layers move
            // more.
            double WStep = 180.0;
            for (int i = 0; i < nebulaRects.Length; i++)
            {
                nebulaRects[i] = new Rectangle(IX + (int)System.Math.Round(Direct3DWrapper.ViewportCenterX / WStep),
                    IY + (int)System.Math.Round(Direct3DWrapper.ViewportCenterY / WStep), Direct3DWrapper.ViewportBaseWidth, Direct3DWrapper.ViewportBaseHeight);
                WStep += 40;
            }

            // The tiles come from the current StarfieldType's array.
            GameImage[] SImgs = Images[GameForm.Instance.GameSettings.StarfieldType];
            foreach (StarfieldDataImage D in SF.BgImages)
            {
                if (R1.IntersectsWith(D.Bounds))
                {
                    // Draw positions are relative to the window origin, which turns virtual
                    // coordinates into screen coordinates.
                    R.DrawImage(SImgs[D.ImgIndex], D.DrawX - R1.X, D.DrawY - R1.Y, false, D.Color, D.Rotation, true);
                }
            }
            // Ends the tile batch and starts a new one with additive blending, so the nebula
            // sprites add light on top of the stars.
            GameForm.Instance.sprite.End();
            Direct3DWrapper.BeginSprite(GameForm.Instance.sprite, SpriteFlags.AlphaBlend);
            Direct3DWrapper.EnableAdditiveBlending(true);
            LastStarfieldDrawn = 0;
            if (SF.NebulaImages.Count > 0)
            {
                int NebulaRectIndex = 0;
                Rectangle Rtemp;
                GameImage[] NImgs = NebulaImages[GameForm.Instance.GameSettings.NebulaType];
                foreach (StarfieldDataImage D in SF.NebulaImages)
                {
                    // Entries go to the five windows in turn by list position, so entry 0 and
                    // entry 5 share a window and each entry keeps its layer on every frame.
                    Rtemp = nebulaRects[NebulaRectIndex];
                    NebulaRectIndex++;
                    if (NebulaRectIndex >= nebulaRects.Length)
                    {
                        NebulaRectIndex = 0;
                    }
                    if (Rtemp.IntersectsWith(D.Bounds))
                    {
                        // Counts only the sprites that passed culling, for LastStarfieldDrawn.
                        LastStarfieldDrawn++;
                        R.DrawImage(NImgs[D.ImgIndex], D.DrawX - Rtemp.X, D.DrawY - Rtemp.Y, false, D.Color, D.Rotation, true);
                    }
                }
            }
            // Closes the nebula batch that was opened after the tile batch.
            GameForm.Instance.sprite.End();
        }
    }
}
