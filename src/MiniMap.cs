/*
 * Draws a circular minimap of the current planet and turns clicks and drags on it into camera
 * moves or move orders. World positions are measured from centerPoint and scaled so that 60000
 * world units span the circle's pixel radius; anything farther away is clamped onto the rim, and
 * OnClick and SimulateMinimapClickFromScreenClick apply the inverse scale. Render sets the
 * size-dependent bounds and radius on every call, so the click and drag helpers use whatever size
 * the last Render chose. Unit blips are cached in three dictionaries keyed by pixel position.
 * Render rebuilds them only when they are empty, and it empties them on a planet, display-mode or
 * size change or after more than Configuration.CyclesPerSecond renders. Resources, wormholes,
 * flares and the viewport box are drawn fresh on every call.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace AIWar
{
    /// <summary>
    /// Minimap displayed on the main rendering of the game. 
    /// </summary>
    public class MiniMap
    {
        /// <summary>
        /// Kept square. Render resizes it for each minimap size, and DrawViewRect tests against it
        /// to choose between drawing the viewport box and drawing an arrow.
        /// </summary>
        private Rectangle bounds; //Bounding rectangle of the minimap inside the viewport

        /// <summary>
        /// Bounding rectangle of the minimap inside the viewport
        /// </summary>
        public Rectangle Bounds
        {
            get { return bounds; }
        }

        /// <summary>
        /// Pixel radius of the drawn circle. radiusF holds the same value as FInt for the
        /// fixed-point arrow math, and Render rewrites both together.
        /// </summary>
        private double radiusD = 62.0; //Radius of the minimap circle
        private FInt radiusF = (FInt)62;

        /// <summary>
        /// Recomputed from bounds in the constructor and on every Render; every blip pixel position
        /// is an offset from this point.
        /// </summary>
        private Point miniMapCenter; //Location of the center of the minimap inside the viewport

        /// <summary>
        /// One background image for each minimap size setting 1, 2 and 3. Render picks one by size
        /// and draws none for any other value.
        /// </summary>
        private GameImage miniMapImage1;  //Minimap circle
        private GameImage miniMapImage2;  //Minimap circle
        private GameImage miniMapImage3;  //Minimap circle

        private GameImage miniMapArrowImage;  //Arrow used to point to location of things outside the miniMap bounds
        private GameImage miniMapBlipImage; //Blip for large color dot
        private GameImage miniMapBlipMetalImage; //Blip for large metal color dot
        private GameImage miniMapBlipCrystalImage; //Blip for large crystal color dot
        private GameImage miniMapFlareImage; //flare blip
        private GameImage miniMapFlareBorderImage; //flare border

        private GameImage miniMapWormholeImage;  //Image of the wormhole blip on the map
        private GameImage miniMapWormholeActiveImage;  //Image of the wormhole blip on the map when it is active in its wormhole creation

        /// <summary>
        /// Cached unit blips in minimap pixels; the value is the owning player number, or -1 for a
        /// minor faction. Because keys are pixels, several units landing on the same pixel make one
        /// blip, and the last unit visited sets its color.
        /// </summary>
        private Dictionary<Point, int> friendlyPoints;
        /// <summary>
        /// Harvester blips of the local team, each holding the metal or crystal image chosen when
        /// the cache was built.
        /// </summary>
        private Dictionary<Point, ResourceData> friendlyResourcePoints;
        /// <summary>
        /// Enemy blips, filled only when enemy units are visible at cache time.
        /// </summary>
        private Dictionary<Point, int> enemyPoints;

        /// <summary>
        /// Per-size adjustments set in Render. OffsetPositionX also shifts bounds.X, while the two
        /// button offsets are not read anywhere in this class.
        /// </summary>
        public int OffsetButtonTop;
        public int OffsetButtonBottom;
        public int OffsetPositionX;

        /// <summary>
        /// Spin angle shared by every wormhole blip; it advances once per Render and wraps to zero
        /// past two pi.
        /// </summary>
        private FInt WormholeRotation = Mat.Zero;

        /// <summary>
        /// Together with NumberCalculationsSkipped, lastMiniMapDisplayMode and LastMinimapSize,
        /// this decides when the blip caches are stale.
        /// </summary>
        private Planet LastRenderedPlanet;
        private int NumberCalculationsSkipped;

        private MiniMapDisplayMode lastMiniMapDisplayMode;
        /// <summary>
        /// World point that maps to the minimap center; it stays at the origin because nothing in
        /// this class reassigns it.
        /// </summary>
        private Point centerPoint = new Point(0, 0);
        private int LastMinimapSize = 1;
        #region Constructors

        /// <summary>
        /// Construct a new MiniMap with the standard settings
        /// </summary>
        public MiniMap()
        {
            // Starts with the size-1 layout. Render overwrites width, height and X on every call,
            // but Y stays 40.
            bounds.Y = 40;
            // Matches the Render formula for size 1: ViewportBaseWidth - 128 - 20 + 0.
            bounds.X = Direct3DWrapper.ViewportBaseWidth - 148;
            bounds.Width = 128;
            bounds.Height = 128;

            miniMapCenter = new Point(bounds.X + (bounds.Width / 2), bounds.Y + (bounds.Height / 2));

            miniMapImage1 = GameForm.Instance.GetGameImage("MiniMap");
            miniMapImage2 = GameForm.Instance.GetGameImage("MiniMapx2");
            miniMapImage3 = GameForm.Instance.GetGameImage("MiniMapx3");

            miniMapBlipImage = GameForm.Instance.GetGameImage("MiniMapBlip");
            miniMapArrowImage = GameForm.Instance.GetGameImage("MiniMapArrow");
            miniMapBlipMetalImage = GameForm.Instance.GetGameImage("MiniMapBlipMetal");
            miniMapBlipCrystalImage = GameForm.Instance.GetGameImage("MiniMapBlipCrystal");
            miniMapFlareImage = GameForm.Instance.GetGameImage("MiniMapFlare");
            miniMapFlareBorderImage = GameForm.Instance.GetGameImage("MiniMapFlareBorder");

            miniMapWormholeImage = GameForm.Instance.GetGameImage("MiniMapWormhole");
            miniMapWormholeActiveImage = GameForm.Instance.GetGameImage("MiniMapWormholeActive");

            friendlyPoints = new Dictionary<Point, int>();
            friendlyResourcePoints = new Dictionary<Point, ResourceData>();
            enemyPoints = new Dictionary<Point, int>();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Returns true if click was on the minimap
        /// </summary>
        public bool OnClick(Point ClickPoint, bool IsLeftClick, bool IsRightClick, bool IsMiddleClick)
        {
            // The hit test uses the circle, not the square bounds, so a click in a corner of
            // bounds returns false.
            double distance = Mat.DistanceBetweenPoints(miniMapCenter, ClickPoint);
            if (distance > radiusD)
            {
                return false;
            }

            // Pixels per world unit: 60000 world units span radiusD pixels.
            double mult = radiusD / 60000d;
            double angle = Mat.AngleBetweenPointsRadiansDouble(miniMapCenter, ClickPoint);

            // Converts the pixel distance back to world units; e.g. a click 31 px from the center
            // at radius 62 gives 31 / (62/60000) = 30000.
            distance = distance / mult;

            // Rebuilds the world point from the angle and the world distance, relative to the
            // world point the minimap is centered on.
            Point newPoint = new Point(centerPoint.X, centerPoint.Y);
            newPoint.Y += (int)Math.Round(distance * Math.Sin(angle));
            newPoint.X += (int)Math.Round(distance * Math.Cos(angle));

            // A left or middle click recenters the camera, and a right click issues a move order
            // to that world point. Any click inside the circle returns true even when no button
            // flag is set.
            if (IsLeftClick || IsMiddleClick)
            {
                Direct3DWrapper.SetViewportCenter(newPoint.X, newPoint.Y);
            }
            else if (IsRightClick)
            {
                GameForm.Instance.SendMoveCommand(newPoint, null);
            }

            return true;
        }

        /// <summary>
        /// Render the minimap and all its blips in the player viewport. Ignore fully cloaked objects controlled by enemy players.
        /// </summary>
        public void Render(Direct3DRenderer R)
        {
            // Nothing is drawn without a planet, and the caches and counters are left untouched.
            if (GameForm.Instance.CurrentPlanet == null)
            {
                return;
            }

            int size = GameForm.Instance.GameSettings.MinimapSize;
            MiniMapDisplayMode miniMapDisplayMode = GameForm.Instance.MiniMapDisplayEffective;
            
            #region Check Enable Recalculate

            // Staleness is checked only when something is cached, because empty caches are
            // refilled further down this same call anyway.
            if (enemyPoints.Count > 0 || friendlyPoints.Count > 0 || friendlyResourcePoints.Count > 0)
            {
                // Counts renders since the last rebuild; the caches are cleared once the count
                // exceeds CyclesPerSecond.
                NumberCalculationsSkipped++;

                if (LastRenderedPlanet != GameForm.Instance.CurrentPlanet || NumberCalculationsSkipped > Configuration.CyclesPerSecond || miniMapDisplayMode != lastMiniMapDisplayMode || LastMinimapSize != size)
                {
                    // Clearing all three dictionaries is what triggers the rebuild further down,
                    // and that rebuild sets LastRenderedPlanet again.
                    LastRenderedPlanet = null;
                    NumberCalculationsSkipped = 0;
                    enemyPoints.Clear();
                    friendlyPoints.Clear();
                    friendlyResourcePoints.Clear();
                }
            }

            #endregion Check Enable Recalculate

            // Stored after the staleness test, so a mode change clears the caches once and not on
            // later renders.
            lastMiniMapDisplayMode = miniMapDisplayMode;

            #region Setup Wormhole rotation
            // Advances once per Render call, so the spin speed follows the frame rate.
            WormholeRotation += FInt.FromParts(0, 30);
            if (WormholeRotation > Mat.TwoPIF)
            {
                WormholeRotation = Mat.Zero;
            }
            #endregion

            #region Setup bounds and drawing helper data
            // Sizes 2 and 3 enlarge the box and the radius; any other value, including 1, gets the
            // 128 px box and the 62 px radius.
            switch (size)
            {
                case 2:
                    bounds.Width = 192;
                    bounds.Height = 192;
                    radiusD = 88.0;
                    radiusF = (FInt)88;
                    OffsetButtonTop = 10;
                    OffsetButtonBottom = -8;
                    OffsetPositionX = 15;
                    break;
                case 3:
                    bounds.Width = 284;
                    bounds.Height = 284;
                    radiusD = 128.0;
                    radiusF = (FInt)128;
                    OffsetButtonTop = 20;
                    OffsetButtonBottom = -20;
                    OffsetPositionX = 32;
                    break;
                default:
                    bounds.Width = 128;
                    bounds.Height = 128;
                    radiusD = 62.0;
                    radiusF = (FInt)62;
                    OffsetButtonTop = 0;
                    OffsetButtonBottom = 0;
                    OffsetPositionX = 0;
                    break;
            }

            // Keeps the right edge 20 px in from the viewport edge, then shifts right by
            // OffsetPositionX; e.g. size 3 gives ViewportBaseWidth - 284 - 20 + 32 =
            // ViewportBaseWidth - 272.
            bounds.X = Direct3DWrapper.ViewportBaseWidth - bounds.Width - 20 + OffsetPositionX;
            miniMapCenter = new Point(bounds.X + (bounds.Width / 2), bounds.Y + (bounds.Height / 2));

            // The background is drawn 16 px left of bounds and is grayed whenever fog visibility
            // is not Normal.
            switch (size)
            {
                case 1:
                    R.DrawImage(miniMapImage1, bounds.X - 16, bounds.Y, false, GameForm.Instance.currentVis != FoWVisibilityType.Normal ? Configuration.ColorGray : Configuration.ColorWhite, Mat.Zero);
                    break;
                case 2:
                    R.DrawImage(miniMapImage2, bounds.X - 16, bounds.Y, false, GameForm.Instance.currentVis != FoWVisibilityType.Normal ? Configuration.ColorGray : Configuration.ColorWhite, Mat.Zero);
                    break;
                case 3:
                    R.DrawImage(miniMapImage3, bounds.X - 16, bounds.Y, false, GameForm.Instance.currentVis != FoWVisibilityType.Normal ? Configuration.ColorGray : Configuration.ColorWhite, Mat.Zero);
                    break;
                default:
                    break;
            }
            #endregion

            List<ForegroundObject>[] UnitLists = GameForm.Instance.CurrentPlanet.AllUnitLists;
            List<Flare> Flares = GameForm.Instance.CurrentPlanet.Flares;

            int localPlayerNumber = GameForm.Instance.LocalPlayerNumber;
            double distance = 0;
            int distanceFromCenter;
            double angle;
            Point drawLoc;
            // The local player's unit summary for this planet; its scout and non-blind lists
            // decide enemy visibility below.
            PlanetUnitRollup prData = GameForm.Instance.CurrentPlanet.Units[localPlayerNumber];

            // Each flare's blip position is computed only once, because a zero-width MiniMapBounds
            // marks a flare not yet placed. Only own-team flares whose X is at most 60000 are
            // placed.
            foreach (Flare f in Flares)
            {
                if (f.MiniMapBounds.Width <= 0 && f.LocationCenter.X <= 60000 && Player.AreSameTeam(f.FromPlayer, localPlayerNumber))
                {
                    #region Calculate blip location
                    distanceFromCenter = Mat.ApproxDistanceBetweenPointsFast(centerPoint, f.LocationCenter);
                    // Scales to a fraction of the 60000-unit map radius, clamped to 1 so distant
                    // objects sit on the rim.
                    distance = distanceFromCenter / 60000d;

                    if (distance > 1)
                    {
                        distance = 1;
                    }

                    // Example: a flare 30000 units away at radius 62 becomes 0.5 * 62 = 31 px from
                    // the minimap center.
                    distanceFromCenter = (int)Math.Round(radiusD * distance);
                    angle = Mat.AngleBetweenPointsRadiansDouble(centerPoint, f.LocationCenter);

                    drawLoc = new Point(miniMapCenter.X, miniMapCenter.Y);
                    drawLoc.Y += (int)Math.Round(distanceFromCenter * Math.Sin(angle));
                    drawLoc.X += (int)Math.Round(distanceFromCenter * Math.Cos(angle));
                    #endregion

                    // An 8x8 box centered on the blip; its top-left corner is reused later when
                    // the flare is drawn.
                    f.MiniMapBounds = new Rectangle(drawLoc.X - 4, drawLoc.Y - 4, 8, 8);
                }
            }

            // Enemy sight is allowed first if the fog type is not Extra, if the local team
            // controls the planet, or if allied human scouts are present.
            bool enemyCanSeeForPlayerNumber = GameForm.Instance.Options.FowType != FogOfWarType.Extra || Player.AreSameTeam(GameForm.Instance.CurrentPlanet.ControllingPlayer, localPlayerNumber) || prData.HumanAlliedScouts.Count > 0;

            // Any fog type other than None also requires a non-blind allied human unit. With None,
            // the first test always passes and this one is skipped, so enemies are always shown.
            if (enemyCanSeeForPlayerNumber && GameForm.Instance.Options.FowType != FogOfWarType.None)
            {
                enemyCanSeeForPlayerNumber = prData.HumanAlliedNonBlind.Count > 0;
            }

            #region Recalculate Blip Points if necessary

            Dictionary<Point, int> points;
            
            // Runs when the caches were just cleared or were left empty, so a planet with nothing
            // to show rebuilds on every render.
            if ((enemyPoints.Count + friendlyPoints.Count + friendlyResourcePoints.Count) == 0)
            {
                // Records the inputs that the next staleness check compares against.
                LastRenderedPlanet = GameForm.Instance.CurrentPlanet;
                LastMinimapSize = size;
                friendlyPoints.Clear();
                friendlyResourcePoints.Clear();
                enemyPoints.Clear();
                bool isResource = false;

                foreach (List<ForegroundObject> list in UnitLists)
                {
                    foreach (ForegroundObject fg in list)
                    {
                        // Unowned, removed or dead objects never get a blip.
                        if (fg.PlayerNumber < 0 || fg.ToBeRemoved || fg.Health <= 0)
                        {
                            continue;
                        }

                        isResource = false;

                        // Own-team units are hidden in EnemyShips mode. Harvesters become resource
                        // blips, and other units are hidden in ResourcesAndWormholes mode.
                        if (Player.AreSameTeam(fg.PlayerNumber, localPlayerNumber))
                        {
                            if (miniMapDisplayMode == MiniMapDisplayMode.EnemyShips)
                            {
                                continue;
                            }

                            // points is still set for harvesters, but isResource sends them to
                            // friendlyResourcePoints instead.
                            if (fg.Type == ForegroundObjectType.MetalHarvester || fg.Type == ForegroundObjectType.CrystalHarvester)
                            {
                                points = friendlyPoints;
                                isResource = true;
                            }
                            else
                            {
                                if (miniMapDisplayMode == MiniMapDisplayMode.ResourcesAndWormholes)
                                {
                                    continue;
                                }

                                points = friendlyPoints;
                            }

                            // MilitaryShips mode keeps only units that have unit data and nonzero
                            // attack power, harvesters included.
                            if (miniMapDisplayMode == MiniMapDisplayMode.MilitaryShips)
                            {
                                if (fg.UnitData == null || fg.UnitData.AttackPower == 0)
                                {
                                    continue;
                                }
                            }
                        }
                        else
                        {
                            // An enemy unit is skipped when fog visibility is not Normal, when it
                            // is fully cloaked, or when the local player cannot see enemies.
                            if (GameForm.Instance.currentVis != FoWVisibilityType.Normal || fg.CloakingLevel == CloakingLevel.Full || !enemyCanSeeForPlayerNumber)
                            {
                                continue;
                            }

                            // Enemy harvesters are kept in ResourcesAndWormholes mode, but they
                            // are stored as ordinary enemy blips, not resource blips.
                            switch (fg.Type)
                            {
                                case ForegroundObjectType.MetalHarvester:
                                case ForegroundObjectType.CrystalHarvester:
                                    break;
                                default:
                                    if (miniMapDisplayMode == MiniMapDisplayMode.ResourcesAndWormholes)
                                    {
                                        continue;
                                    }
                                    break;
                            }

                            if (miniMapDisplayMode == MiniMapDisplayMode.MilitaryShips)
                            {
                                if (fg.UnitData == null || fg.UnitData.AttackPower == 0)
                                {
                                    continue;
                                }
                            }
                            points = enemyPoints;
                        }

                        #region Calculate blip location
                        // The same world-to-pixel mapping as for flares, with clamping to the rim.
                        distanceFromCenter = Mat.ApproxDistanceBetweenPointsFast(centerPoint, fg.LocationCenter);
                        distance = distanceFromCenter / 60000d;

                        if (distance > 1)
                        {
                            distance = 1;
                        }

                        distanceFromCenter = (int)Math.Round(radiusD * distance);
                        angle = Mat.AngleBetweenPointsRadiansDouble(centerPoint, fg.LocationCenter);

                        drawLoc = new Point(miniMapCenter.X, miniMapCenter.Y);
                        drawLoc.Y += (int)Math.Round(distanceFromCenter * Math.Sin(angle));
                        drawLoc.X += (int)Math.Round(distanceFromCenter * Math.Cos(angle));
                        #endregion

                        #region Add to point locations
                        if (isResource)
                        {
                            ResourceData resData = new ResourceData();
                            resData.PlayerNumber = fg.PlayerNumber;
                            if (fg.Type == ForegroundObjectType.CrystalHarvester)
                            {
                                resData.Image = miniMapBlipCrystalImage;
                            }
                            else
                            {
                                resData.Image = miniMapBlipMetalImage;
                            }
                            // Resource blips keep the harvester's player number for tinting and
                            // the image that matches its type.
                            friendlyResourcePoints[drawLoc] = resData;
                        }
                        else
                        {
                            // Minor-faction units are stored as -1 so they draw white instead of
                            // indexing the player list.
                            if (fg.ActionStatus == ActionStatus.MinorFaction)
                            {
                                points[drawLoc] = -1;
                            }
                            else
                            {
                                points[drawLoc] = fg.PlayerNumber;
                            }
                        }
                        #endregion
                    }
                }
            }
            #endregion

            #region Draw Center viewport rectangle
            // The viewport box is recomputed on every call, outside the cache. Its distance is not
            // clamped, so its center can lie beyond the rim.
            Point centerOfViewport = new Point(Direct3DWrapper.ViewportCenterX, Direct3DWrapper.ViewportCenterY);
            
            distanceFromCenter = Mat.ApproxDistanceBetweenPointsFast(centerPoint, centerOfViewport);
            distance = distanceFromCenter / 60000d;

            distanceFromCenter = (int)Math.Round(radiusD * distance);
            angle = Mat.AngleBetweenPointsRadiansDouble(centerPoint, centerOfViewport);

            drawLoc = new Point(miniMapCenter.X, miniMapCenter.Y);
            drawLoc.Y += (int)Math.Round(distanceFromCenter * Math.Sin(angle));
            drawLoc.X += (int)Math.Round(distanceFromCenter * Math.Cos(angle));

            double mult = radiusD / 60000d;

            // Half the viewport size scaled to pixels; e.g. a width of 12000 at radius 62 gives
            // 6000 * 62/60000 = 6.2, rounded to 6, for a box 12 px wide.
            int xDist = (int)Math.Round((Direct3DWrapper.ViewportWidth / 2.0) * mult);
            int yDist = (int)Math.Round((Direct3DWrapper.ViewportHeight / 2.0) * mult);

            Rectangle viewRect = new Rectangle(drawLoc.X - xDist, drawLoc.Y - yDist, xDist * 2, yDist * 2);
            #endregion

            // This setting decides whether the box goes under or over the blips; exactly one of
            // the two DrawViewRect calls runs.
            if (!GameForm.Instance.GameSettings.ShowMinimapBoxOnTopOfShipBlips)
            {
                DrawViewRect(R, viewRect);
            }

            // Map resources are shown only when enemies are visible, the mode is not a ship-only
            // mode, and fog visibility is not WormholesOnly.
            if (enemyCanSeeForPlayerNumber)
            {
                #region Draw resources
                switch (miniMapDisplayMode)
                {
                    case MiniMapDisplayMode.MilitaryShips:
                    case MiniMapDisplayMode.EnemyShips:
                        break;
                    case MiniMapDisplayMode.ResourcesAndWormholes:
                    default:
                        #region Draw Map Resources
                        if (GameForm.Instance.currentVis != FoWVisibilityType.WormholesOnly)
                        {
                            foreach (ForegroundObject fg in GameForm.Instance.CurrentPlanet.FgResources)
                            {
                                // Objects in this list that are not flagged as resources are
                                // skipped.
                                if (!fg.IsResource)
                                {
                                    continue;
                                }

                                distanceFromCenter = Mat.ApproxDistanceBetweenPointsFast(centerPoint, fg.LocationCenter);
                                distance = distanceFromCenter / 60000d;

                                if (distance > 1)
                                {
                                    distance = 1;
                                }

                                distanceFromCenter = (int)Math.Round(radiusD * distance);
                                angle = Mat.AngleBetweenPointsRadiansDouble(centerPoint, fg.LocationCenter);

                                drawLoc = new Point(miniMapCenter.X, miniMapCenter.Y);
                                drawLoc.Y += (int)Math.Round(distanceFromCenter * Math.Sin(angle));
                                drawLoc.X += (int)Math.Round(distanceFromCenter * Math.Cos(angle));
                                // Crystal deposits get the crystal blip and energy capsules the
                                // metal blip; every other resource gets the plain blip, all
                                // untinted.
                                if (fg.Type == ForegroundObjectType.CrystalDeposit)
                                {
                                    R.DrawImage(miniMapBlipCrystalImage, drawLoc.X - 4, drawLoc.Y - 4, false, Configuration.ColorWhite);
                                }
                                else if (fg.Type == ForegroundObjectType.EnergyCapsule)
                                {
                                    R.DrawImage(miniMapBlipMetalImage, drawLoc.X - 4, drawLoc.Y - 4, false, Configuration.ColorWhite);
                                }
                                else
                                {
                                    R.DrawImage(miniMapBlipImage, drawLoc.X - 4, drawLoc.Y - 4, false, Configuration.ColorWhite);
                                }
                            }
                        }
                        #endregion
                        break;
                }
                #endregion
            }

            #region Draw Friendly Blip Locations
            // Cached harvester blips are hidden in the ship-only modes, even when MilitaryShips
            // mode cached armed harvesters.
            switch (miniMapDisplayMode)
            {
                case MiniMapDisplayMode.MilitaryShips:
                case MiniMapDisplayMode.EnemyShips:
                    break;
                case MiniMapDisplayMode.ResourcesAndWormholes:
                default:
                    foreach (KeyValuePair<Point, ResourceData> kvp in friendlyResourcePoints)
                    {
                        // Tinted with the owner's color, or white for a negative player number.
                        R.DrawImage(kvp.Value.Image, kvp.Key.X - 4, kvp.Key.Y - 4, false, kvp.Value.PlayerNumber < 0 ? Configuration.ColorWhite : GameForm.Instance.players[kvp.Value.PlayerNumber].Color);
                    }
                    break;
            }
            // Friendly blips are drawn in every mode, since the display mode already filtered them
            // when the cache was built.
            foreach (KeyValuePair<Point, int> kvp in friendlyPoints)
            {
                R.DrawImage(miniMapBlipImage, kvp.Key.X - 4, kvp.Key.Y - 4, false, kvp.Value < 0 ? Configuration.ColorWhite : GameForm.Instance.players[kvp.Value].Color);
            }

            // Checked again here because the enemy cache can be up to CyclesPerSecond renders old
            // when visibility is lost.
            if (enemyCanSeeForPlayerNumber)
            {
                foreach (KeyValuePair<Point, int> kvp in enemyPoints)
                {
                    R.DrawImage(miniMapBlipImage, kvp.Key.X - 4, kvp.Key.Y - 4, false, kvp.Value < 0 ? Configuration.ColorWhite : GameForm.Instance.players[kvp.Value].Color);
                }
            }

            #endregion

            // Wormholes are drawn only outside the ship-only modes.
            switch (miniMapDisplayMode)
            {
                case MiniMapDisplayMode.MilitaryShips:
                case MiniMapDisplayMode.EnemyShips:
                    break;
                case MiniMapDisplayMode.ResourcesAndWormholes:
                default:
                    #region Draw wormholes

                    foreach (ForegroundObject fg in GameForm.Instance.CurrentPlanet.FgWormholes)
                    {
                        if (!fg.IsWormhole)
                        {
                            continue;
                        }

                        // With reduced fog visibility, wormholes that count as player units are
                        // hidden.
                        if (GameForm.Instance.currentVis != FoWVisibilityType.Normal && fg.IsPlayerUnit)
                        {
                            continue;
                        }

                        distanceFromCenter = Mat.ApproxDistanceBetweenPointsFast(centerPoint, fg.LocationCenter);
                        distance = distanceFromCenter / 60000d;

                        if (distance > 1)
                        {
                            distance = 1;
                        }

                        distanceFromCenter = (int)Math.Round(radiusD * distance);
                        angle = Mat.AngleBetweenPointsRadiansDouble(centerPoint, fg.LocationCenter);


                        drawLoc = new Point(miniMapCenter.X, miniMapCenter.Y);
                        drawLoc.Y += (int)Math.Round(distanceFromCenter * Math.Sin(angle));
                        drawLoc.X += (int)Math.Round(distanceFromCenter * Math.Cos(angle));

                        // If there is no endpoint and enemies are visible, the active image is
                        // drawn in the wormhole's own color. If the wormhole is active and
                        // UseAltColorForBuilding is set, the active image is drawn white.
                        // Otherwise the plain image is drawn when enemies are visible, when there
                        // is no endpoint, or when the endpoint's controller is on the local team;
                        // it is white without an endpoint and uses the controller's color
                        // otherwise.
                        if (fg.WormholeEndpoint == null && enemyCanSeeForPlayerNumber)
                        {
                            R.DrawImage(miniMapWormholeActiveImage, drawLoc.X - 8, drawLoc.Y - 8, false, fg.PlayerColor, WormholeRotation);
                        }
                        else if (fg.IsWormholeActive && Player.UseAltColorForBuilding && enemyCanSeeForPlayerNumber)
                        {
                            R.DrawImage(miniMapWormholeActiveImage, drawLoc.X - 8, drawLoc.Y - 8, false, Configuration.ColorWhite, WormholeRotation);
                        }
                        else if (enemyCanSeeForPlayerNumber || fg.WormholeEndpoint == null || Player.AreSameTeam(fg.WormholeEndpoint.ControllingPlayer, localPlayerNumber))
                        {
                            R.DrawImage(miniMapWormholeImage, drawLoc.X - 8, drawLoc.Y - 8, false, fg.WormholeEndpoint == null ? Configuration.ColorWhite : fg.WormholeEndpoint.ControllingPlayerColor, WormholeRotation);
                        }
                    }
                    #endregion

                    break;

            }

            // Flares are drawn only when UseAltColorForBuilding is set, at the positions cached in
            // MiniMapBounds, with the border placed 4 px out from the flare image.
            if (Player.UseAltColorForBuilding)
            {
                foreach (Flare f in Flares)
                {
                    if (f.LocationCenter.X <= 60000 && Player.AreSameTeam(f.FromPlayer, localPlayerNumber))
                    {
                        R.DrawImage(miniMapFlareBorderImage, f.MiniMapBounds.X - 4, f.MiniMapBounds.Y - 4, false, Configuration.ColorA140White, Circle.Rotation);
                        R.DrawImage(miniMapFlareImage, f.MiniMapBounds.X, f.MiniMapBounds.Y, false, f.FlareColor, Circle.Rotation);
                    }
                }
            }

            if (GameForm.Instance.GameSettings.ShowMinimapBoxOnTopOfShipBlips)
            {
                DrawViewRect(R, viewRect);
            }
        }

        /// <summary>
        /// Draws the viewport box if its center lies inside the square minimap bounds; otherwise
        /// draws an arrow on the circle's rim pointing toward it.
        /// </summary>
        private void DrawViewRect(Direct3DRenderer R, Rectangle viewRect)
        {
            Point CenterPoint = new Point(viewRect.Left + (viewRect.Width / 2), viewRect.Top + (viewRect.Height / 2));
            if (!Bounds.Contains(CenterPoint))
            {
                #region Draw Arrow
                // The fixed-point angle and radiusF keep the arrow position in FInt math; the same
                // angle also rotates the 16 px arrow image.
                FInt angle = Mat.AngleBetweenPointsRadians(miniMapCenter, CenterPoint);

                Point drawPoint = new Point(miniMapCenter.X, miniMapCenter.Y);

                drawPoint.Y += (int)(radiusF * Mat.Sin(angle)).IntValue;
                drawPoint.X += (int)(radiusF * Mat.Cos(angle)).IntValue;

                R.DrawImage(miniMapArrowImage, drawPoint.X - 8, drawPoint.Y - 8, false, Player.UseAltColorForBuilding ? Configuration.ColorGray : Configuration.ColorWhite, angle);
                #endregion
            }
            else
            {
                #region Draw Box
                R.DrawLineHorizontal(viewRect.Left - 1, viewRect.Right, viewRect.Top, 0.5f, Configuration.Color140Gray, false);
                R.DrawLineHorizontal(viewRect.Left - 1, viewRect.Right, viewRect.Bottom, 0.5f, Configuration.Color140Gray, false);

                R.DrawLineVertical(viewRect.Left, viewRect.Top, viewRect.Bottom, 0.5f, Configuration.Color140Gray, false);
                R.DrawLineVertical(viewRect.Right, viewRect.Top, viewRect.Bottom, 0.5f, Configuration.Color140Gray, false);
                #endregion
            }
        }

        /// <summary>
        /// Use the current screen point and the base point (where they mouse down event occurred)
        /// to simulate what would have happened if the MiniMap was clicked at that point.
        /// This creates the appearance of panning without having to perform any complicated
        /// screen to world calculations or unintuitively move the world while the player is trying to
        /// figure out where to move the mouse next.
        /// </summary>
        public void SimulateMinimapClickFromScreenClick(Point CurrentScreenPoint, Point BaseScreenPoint)
        {
            // The screen drag is in minimap pixels and is converted to world units with the
            // current radius; e.g. a 10 px drag at radius 62 moves the camera 10 / (62/60000) ≈
            // 9677 units.
            double xDistGoal = CurrentScreenPoint.X - BaseScreenPoint.X;
            double yDistGoal = CurrentScreenPoint.Y - BaseScreenPoint.Y;

            double oldRadius = this.radiusD;

            double mult2 = oldRadius / 60000d;

            double xDistGoal2 = xDistGoal / mult2;
            double yDistGoal2 = yDistGoal / mult2;

            // The casts truncate toward zero, and the offset is added to the current viewport
            // center, so repeated calls with the same base point keep moving the camera.
            int newXPoint = Direct3DWrapper.ViewportCenterX + (int)xDistGoal2;
            int newYPoint = Direct3DWrapper.ViewportCenterY + (int)yDistGoal2;

            Direct3DWrapper.SetViewportCenter(newXPoint, newYPoint);
        }
        #endregion

        /// <summary>
        /// Cached value for a harvester blip: the owner number for tinting and the metal or crystal
        /// blip image.
        /// </summary>
        private struct ResourceData
        {
            public int PlayerNumber;
            public GameImage Image;
        }
    }
}
