/*
 * Draws every frame of the game window through Direct3D. DrawDirect3D picks the menu nebula, the
 * galaxy map or the planet view from the run status and ShowGalaxyView, then draws the HUD in an
 * alpha-blended sprite batch on top. The sprite, the renderer and the HUD controls are made on the
 * first frame that has a device. The lobby path reuses that renderer, so it draws nothing until
 * such a frame has run. Helpers convert points between client-area, screen and planet coordinates,
 * animations step once per drawn frame, and wave alerts are rebuilt at most once per game second.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SlimDX.Direct3D9;

namespace AIWar
{
    public partial class GameForm : Form
    {
        #region Image sizes (pixels, width and height) the images are loaded at
        public const int SIZE_BULLET = 32;
        public const int SIZE_GALAXY_DOT = 32;
        public const int SIZE_GRID = 64;
        public const int SIZE_BUILDING = 64;
        public const int SIZE_GRID_EDGE_ICON = 128;
        public const int SIZE_DREADNOUGHT = 256;
        public const int SIZE_DREADNOUGHT_BASE = 512;
        /// <summary>
        /// PLANET_MAX_RADIUS is derived from this, so a diameter of 1024 gives a radius of 512.
        /// </summary>
        public const int PLANET_MAX_DIAMETER = 1024;
        public const int PLANET_MAX_RADIUS = PLANET_MAX_DIAMETER / 2;
        #endregion

        /// <summary>
        /// Counts frames that got past the device checks in DrawDirect3D; AdvanceAnimations uses
        /// its remainders to time image steps. It is static, so all forms share one count.
        /// </summary>
        private static int framesDrawn;

        #region Game and screen coordinates
        /// <summary>
        /// A point of the window's client area in the game's back buffer, which is Direct3DWrapper.GameScale times larger.
        /// </summary>
        public Point AddPointScale(Point P)
        {
            // Each coordinate is multiplied by GameScale and turned back into an int through
            // IntValue; with a scale of 2, (100, 50) becomes (200, 100).
            return new Point((P.X * Direct3DWrapper.GameScale).IntValue, (P.Y * Direct3DWrapper.GameScale).IntValue);
        }

        public Point PointToCursor(Point P)
        {
            return PointToCursor(P.X, P.Y);
        }

        /// <summary>
        /// A point of the planet (game coordinates) on the screen.
        /// </summary>
        public Point PointToCursor(int X, int Y)
        {
            // Subtracts the viewport origin, then applies zoom: with viewport (1000, 500) and zoom
            // 0.5, the planet point (1200, 700) lands at (100, 100) on screen.
            return new Point(((X - Direct3DWrapper.ViewportX) * Direct3DWrapper.Zoom).IntValue, ((Y - Direct3DWrapper.ViewportY) * Direct3DWrapper.Zoom).IntValue);
        }

        /// <summary>
        /// The point of the planet under a point of the window's client area.
        /// </summary>
        public Point PointFromCursor(Point CursorNoScale)
        {
            // Runs PointToCursor backwards: the cursor is first scaled into back-buffer pixels,
            // then divided by zoom and offset by the viewport origin.
            Point p = AddPointScale(CursorNoScale);
            // With GameScale 1, viewport (1000, 500) and zoom 0.5, cursor (100, 100) gives planet
            // point (1200, 700).
            return new Point(Direct3DWrapper.ViewportX + (p.X / Direct3DWrapper.Zoom).IntValue, Direct3DWrapper.ViewportY + (p.Y / Direct3DWrapper.Zoom).IntValue);
        }
        #endregion

        /// <summary>
        /// Draws one frame: the current planet (or the galaxy map) with the HUD during a game, the nebula behind the menus otherwise.
        /// </summary>
        public void DrawDirect3D()
        {
            // With no device yet there is nothing to draw into.
            if (Direct3DWrapper.Device == null)
            {
                return;
            }
            // A lost device gets a reset attempt and this frame is skipped; a later call draws
            // once the device is usable again.
            if (Direct3DWrapper.IsDeviceLost)
            {
                Direct3DWrapper.ResetDevice();
                return;
            }
            IsRendering = true;
            Direct3DRenderer.InitFonts(false);
            // On the first frame the sprite is bound to the current device, and any earlier sprite
            // is disposed before it is replaced.
            if (renderer == null)
            {
                if (sprite != null)
                {
                    sprite.Dispose();
                }
                sprite = new Sprite(Direct3DWrapper.Device);
                renderer = new Direct3DRenderer(sprite);
                // miniMap is made first inside CreateHudControls, so this guard keeps the HUD
                // controls from being added twice.
                if (miniMap == null)
                {
                    CreateHudControls(renderer);
                }
            }
            Direct3DRenderer R = renderer;
            // Set before any drawing, because DrawPlanet, RenderObjects and the grouping pass all
            // branch on it.
            R.IsFarZoom = Direct3DWrapper.GetIsFarZoom();
            AdvanceAnimations();
            // Icons queued for compiling are compiled before the scene begins, and the list is
            // then cleared so each request is handled once.
            foreach (FarZoomIcon icon in FarZoomIcon.FarZoomIconsNeedingCompile)
            {
                icon.Compile();
            }
            FarZoomIcon.FarZoomIconsNeedingCompile.Clear();

            Direct3DWrapper.ClearDevice(ClearFlags.Target, Configuration.ColorBlack, 0);
            Direct3DWrapper.BeginScene();
            // The game view needs a running or paused game and a current planet; otherwise the
            // menu nebula is drawn with BaseStarfieldStyle.
            bool isInGame = (RunStatus == RunStatus.Running || RunStatus == RunStatus.Paused) && CurrentPlanet != null;
            if (!isInGame)
            {
                Starfield.RenderNebula(R, BaseStarfieldStyle);
            }
            else if (ShowGalaxyView)
            {
                // The galaxy view, its panel buttons and the HUD text all share one sprite batch.
                Direct3DWrapper.BeginSprite(sprite, SpriteFlags.AlphaBlend);
                Starfield.RenderGalaxyView(R, new Rectangle(0, 0, Direct3DWrapper.ViewportBaseWidth, Direct3DWrapper.ViewportBaseHeight), true);
                DrawGalaxyMap(R, false);
                if (IsHUDEnabled)
                {
                    foreach (GameSmallButton button in GalaxySmallButtons)
                    {
                        button.Render(R, true);
                    }
                    DrawHudText(R);
                }
                sprite.End();
            }
            else
            {
                // DrawPlanet opens and ends its own batches, and may draw icon groups after them,
                // so the HUD gets a fresh batch here and lands on top.
                DrawPlanet(R);
                Direct3DWrapper.BeginSprite(sprite, SpriteFlags.AlphaBlend);
                if (IsHUDEnabled)
                {
                    miniMap.Render(R);
                    foreach (GameButton[] row in ButtonRows)
                    {
                        foreach (GameButton button in row)
                        {
                            // ButtonRows can hold empty slots, which are skipped.
                            if (button != null)
                                button.Render(R);
                        }
                    }
                    foreach (GameSmallButton button in SmallButtons)
                    {
                        button.Render(R, true);
                    }
                    DrawHudText(R);
                }
                sprite.End();
            }
            // The scene is ended and presented before IsRendering is cleared.
            Direct3DWrapper.EndScene();
            Direct3DWrapper.Present();
            IsRendering = false;
        }

        /// <summary>
        /// Draws the galaxy map of the game being set up, scaled into the lobby.
        /// </summary>
        public void DrawDirect3DLobby()
        {
            // The lobby map needs the renderer made by DrawDirect3D, a usable device and at least
            // one planet; otherwise nothing is cleared or presented.
            if (renderer == null || Direct3DWrapper.IsDeviceLost || planets.Count == 0)
            {
                return;
            }
            Direct3DWrapper.ClearDevice(ClearFlags.Target, Configuration.ColorBlack, 0);
            Direct3DWrapper.BeginScene();
            // The game zoom transform is turned off while the lobby sprite draws, and it is
            // removed again after sprite.End.
            Direct3DWrapper.ZoomTransformActive = false;
            Direct3DWrapper.BeginSpriteLobby(sprite, SpriteFlags.AlphaBlend, true);
            // Passing true makes DrawGalaxyMap scale the name widths by LobbyScaleZoom and draw
            // them with the lobby fonts.
            DrawGalaxyMap(renderer, true);
            sprite.End();
            Direct3DWrapper.RemoveZoomTransform();
            Direct3DWrapper.EndScene();
            Direct3DWrapper.Present();
        }

        /// <summary>
        /// The planet view: nebula, the planet itself, its objects by render phase (player units as icon groups in far zoom), bars and labels.
        /// </summary>
        private void DrawPlanet(Direct3DRenderer R)
        {
            // DrawDirect3D calls this only when CurrentPlanet is not null.
            Planet planet = CurrentPlanet;
            Starfield.RenderNebula(R, planet.StarfieldStyle);
            Rectangle view = new Rectangle(Direct3DWrapper.ViewportX, Direct3DWrapper.ViewportY, Direct3DWrapper.ViewportWidth, Direct3DWrapper.ViewportHeight);
            // Hover detection restarts every frame; if several units report the cursor over them,
            // the last one in FgPlayerUnits wins.
            objectWithCursorOver = null;
            foreach (ForegroundObject fg in planet.FgPlayerUnits)
            {
                // DidRender is stored here for every player unit and reused further down to decide
                // whose health bars are drawn.
                fg.DidRender = !fg.ToBeRemoved && fg.Bounds.IntersectsWith(view);
                fg.WorkingScreenCenter = PointToCursor(fg.LocationCenter);
                if (fg.DidRender)
                {
                    fg.SetCursorIsOver(R.IsFarZoom, false);
                    if (fg.CursorIsOver)
                    {
                        objectWithCursorOver = fg;
                    }
                }
            }
            // When this holds, player units are not drawn one by one; they are drawn as combined
            // icon groups after the sprite batch.
            bool groupIcons = R.IsFarZoom && !GameSettings.UseSimpleRenderForFarZoom;

            Direct3DWrapper.BeginSprite(sprite, SpriteFlags.AlphaBlend);
            if (!GameSettings.DisablePlanetDisplay)
            {
                // A destroyed planet uses an exploded image, the IKP one when its type name starts
                // with "IKP_"; a planet that is not destroyed uses the image named after its type.
                GameImage planetImage = GetGameImage("Planets\\" + (planet.IsDestroyed ? (planet.Type.ToString().StartsWith("IKP_") ? "IKP_ExplodedState" : "ExplodedState") : planet.Type.ToString()));
                if (planetImage != null)
                {
                    // The planet sits at game origin (0, 0). Both offsets use the image width, so
                    // a 1024-wide image at ZoomPlanet 0.5 is drawn from the centre minus 256 on
                    // each axis.
                    Point center = PointToCursor(0, 0);
                    int half = (planetImage.Width * Direct3DWrapper.ZoomPlanet).IntValue / 2;
                    R.DrawImageScaled(planetImage, center.X - half, center.Y - half, 0, false, Configuration.ColorWhite, Mat.Zero, Direct3DWrapper.ZoomPlanet);
                }
            }
            // Objects in FgOther can be hidden by a setting, while resources are always drawn.
            if (!GameSettings.DisableJunkRockDisplay)
            {
                RenderObjects(R, planet.FgOther, 1, view);
            }
            RenderObjects(R, planet.FgResources, 1, view);
            if (!groupIcons)
            {
                // far zoom icons are drawn in phase 1 (and again in any later phase), so the colour mask phase 2 is near zoom only
                for (int phase = 0; phase <= (R.IsFarZoom ? 1 : 2); phase++)
                {
                    RenderObjects(R, planet.FgPlayerUnits, phase, view);
                }
            }
            // Other moving objects come after player units, so they appear over them.
            RenderObjects(R, planet.FgOtherMoving, 1, view);
            // The selection box is drawn only while the left button is held and the box has a
            // positive size.
            if (IsMouseDownLeft && SelectionRectangle.Width > 0 && SelectionRectangle.Height > 0)
            {
                Rectangle s = SelectionRectangle;
                // Dividing by zoom keeps the line thickness steady on screen: at zoom 0.25 the
                // half thickness is 2 game units.
                float halfThickness = 0.5f / Direct3DWrapper.Zoom.ToFloat();
                R.DrawLineHorizontal(s.Left, s.Right, s.Top, halfThickness, Configuration.ColorWhite, true);
                R.DrawLineHorizontal(s.Left, s.Right, s.Bottom, halfThickness, Configuration.ColorWhite, true);
                R.DrawLineVertical(s.Left, s.Top, s.Bottom, halfThickness, Configuration.ColorWhite, true);
                R.DrawLineVertical(s.Right, s.Top, s.Bottom, halfThickness, Configuration.ColorWhite, true);
            }
            // Resource health bars are drawn whenever the resource is in view, including in far
            // zoom.
            foreach (ForegroundObject fg in planet.FgResources)
            {
                if (fg.Bounds.IntersectsWith(view))
                {
                    fg.RenderHealth(R, false);
                }
            }
            // Unit bars rely on the DidRender values set at the top and are skipped when icon
            // groups take their place.
            if (!groupIcons)
            {
                foreach (ForegroundObject fg in planet.FgPlayerUnits)
                {
                    if (fg.DidRender)
                    {
                        fg.RenderHealth(R, true);
                        fg.RenderHealth(R, false);
                    }
                }
            }
            sprite.End();

            if (groupIcons)
            {
                // The selection counters are zeroed every frame before the grouping pass runs.
                SelectionRectangleAllMy = SelectionRectangleAllAllied = SelectionRectangleAllEnemy = 0;
                SelectionRectangleMilitaryMy = SelectionRectangleMilitaryAllied = SelectionRectangleMilitaryEnemy = 0;
                // The grouping data is reset for this planet, rebuilt from its player units,
                // counted for the selection box and then drawn as icons and health bars, in that
                // order.
                FarZoomIconCombination.ResetIconGroupDataForNextCycle(planet.PlanetNumber);
                FarZoomIconCombination.UpdateIconGroups(new List<ForegroundObject>[] { planet.FgPlayerUnits });
                FarZoomIconCombination.GetSelectionCountsByAllegiance(IsMouseDownLeft && SelectionRectangle.Width > 0);
                FarZoomIconCombination.RenderIconGroups(R);
                FarZoomIconCombination.RenderIconGroupHealthBars(R);
            }
        }

        private void RenderObjects(Direct3DRenderer R, List<ForegroundObject> Objects, int RenderPhase, Rectangle View)
        {
            // The shot-effect setting is read once per call and passed to every object.
            bool drawSimple = GameSettings.UseSimpleShotEffects;
            for (int i = 0; i < Objects.Count; i++)
            {
                ForegroundObject fg = Objects[i];
                // Objects marked for removal, objects outside the view and, when HideShots is set,
                // shots are skipped.
                if (fg.ToBeRemoved || !fg.Bounds.IntersectsWith(View) || (fg.IsShot && GameSettings.HideShots))
                {
                    continue;
                }
                fg.Render(R, RenderPhase, drawSimple);
            }
        }

        /// <summary>
        /// Planets (tinted, with the colour of the player the local team knows controls them), the wormhole links the local team can see,
        /// the path to the planet under the cursor and the names. In the lobby the names use the lobby fonts.
        /// </summary>
        private void DrawGalaxyMap(Direct3DRenderer R, bool IsLobby)
        {
            foreach (Planet p in planets)
            {
                foreach (Planet link in p.LinkedPlanets)
                {
                    // Each link is drawn once, from the lower-numbered planet, and only when the
                    // local team can see it.
                    if (p.PlanetNumber < link.PlanetNumber && p.LocalTeamCanSeeLinkTo(link))
                    {
                        R.DrawLine(p.GalaxyLocationCenter.X, p.GalaxyLocationCenter.Y, link.GalaxyLocationCenter.X, link.GalaxyLocationCenter.Y, 0.5f, Configuration.Color140Gray, false);
                    }
                }
            }
            // Consecutive planets on the hover path are joined in yellow over the gray links; a
            // path with fewer than two planets draws no line.
            for (int i = 1; i < HoverPlanetPath.Count; i++)
            {
                Point from = HoverPlanetPath[i - 1].GalaxyLocationCenter;
                Point to = HoverPlanetPath[i].GalaxyLocationCenter;
                R.DrawLine(from.X, from.Y, to.X, to.Y, 1f, Configuration.ColorYellow, false);
            }
            // Planet images come after all the lines, so they cover the line ends.
            foreach (Planet p in planets)
            {
                GameImage image, colorMask = null;
                switch (p.Type)
                {
                    // Only ordinary planets get a colour mask; asteroid belts and interstellar gas
                    // pick their image from a type folder plus ImageTypeAddendum.
                    case PlanetType.BlackHole:
                        image = GetGameImage("GalaxyView\\BlackHole");
                        break;
                    case PlanetType.AsteroidBelt:
                    case PlanetType.InterstellarGas:
                        image = GetGameImage("GalaxyView\\" + p.Type + "\\" + p.ImageTypeAddendum);
                        break;
                    default:
                        string name = p.WasOriginallyHomePlanet ? "GalaxyView\\HomePlanet" : "GalaxyView\\Planet";
                        image = GetGameImage(name);
                        colorMask = GetGameImage(name + "ColorMask");
                        break;
                }
                Point c = p.GalaxyLocationCenter;
                if (image != null)
                {
                    // Images are centred on GalaxyLocationCenter; obstacles are tinted white, and
                    // all other planets take their own colour.
                    R.DrawImage(image, c.X - image.Width / 2, c.Y - image.Height / 2, false, p.IsObstacle ? Configuration.ColorWhite : p.Color, p.GalaxyRotation);
                }
                // This is the controller as last known to the local player; a negative value means
                // none is known, and no mask is drawn.
                int controller = p.LastKnownControllingPlayers[LocalPlayerNumber];
                if (colorMask != null && controller >= 0)
                {
                    R.DrawImage(colorMask, c.X - colorMask.Width / 2, c.Y - colorMask.Height / 2, false, players[controller].Color, p.GalaxyRotation);
                }
                if (!p.IsObstacle)
                {
                    // In the lobby the name width is scaled by LobbyScaleZoom so the centring
                    // matches the lobby font; the name sits GalaxyPlacementRadius below the
                    // centre, in yellow for the current planet.
                    int nameWidth = IsLobby ? (int)(p.NameWidth * Direct3DWrapper.LobbyScaleZoom) : p.NameWidth;
                    R.DrawTextBordered(p.Name, c.X - nameWidth / 2, c.Y + p.GalaxyPlacementRadius, 10000, 10000,
                        p == CurrentPlanet ? Configuration.ColorYellow : Configuration.ColorWhite, Configuration.ColorBlack, FontType.MediumInfo, IsLobby);
                }
            }
        }

        /// <summary>
        /// Messages, incoming wave alerts, the yes/no prompt, debug text, the tooltip of the unit under the cursor, floating displays
        /// and the popup listbox.
        /// </summary>
        private void DrawHudText(Direct3DRenderer R)
        {
            // Messages stack downward from y = 10; timed ones vanish once DisplayUntil has passed,
            // and the bottom of the stack is kept in LastMessageYOffset.
            int y = 10;
            foreach (TextLine line in players[LocalPlayerNumber].Messages)
            {
                if (!line.IsDisplayUntilSet || line.DisplayUntil > DateTime.Now)
                {
                    line.Render(R, 10, y);
                    y += line.TextSize.Height;
                }
            }
            LastMessageYOffset = y;

            // The wave list is rebuilt at most once per game second, not every frame.
            if (LastWaveInfoGameSecond != GameSecond)
            {
                UpdateIncomingWaveInfo();
            }
            // The alert box starts 10 pixels below the messages with zero width, grows with each
            // row, and shows no more than MAX_ONSCREEN_ALERTS rows.
            CurrentlyValidAlerts = Math.Min(incomingWaveInfo.Count, MAX_ONSCREEN_ALERTS);
            AlertBoxBounds = new Rectangle(10, y + 10, 0, CurrentlyValidAlerts * ALERT_HEIGHT);
            for (int i = 0; i < CurrentlyValidAlerts; i++)
            {
                IncomingWaveInfo info = incomingWaveInfo[i];
                // Each alert row index is paired with the planet of its wave.
                AlertFocalPoints[i] = info.Planet;
                int alertY = AlertBoxBounds.Y + i * ALERT_HEIGHT;
                int x = AlertBoxBounds.X;
                // Each icon moves the text right by ALERT_HEIGHT + 2, so with two icons the
                // message starts 2 × (ALERT_HEIGHT + 2) past the box edge.
                if (info.Image1 != null)
                {
                    DrawAlertIcon(R, info.Image1, info.Image1Border, info.PlayerColor1, x, alertY);
                    x += ALERT_HEIGHT + 2;
                }
                if (info.Image2 != null)
                {
                    DrawAlertIcon(R, info.Image2, info.Image2Border, info.PlayerColor2, x, alertY);
                    x += ALERT_HEIGHT + 2;
                }
                // A flashing alert is red while the clock's millisecond is above 500 and white
                // otherwise, so it blinks once per second.
                bool flashOff = info.FlashesMessage && DateTime.Now.Millisecond > 500;
                R.DrawTextBordered(info.Message, x, alertY, 10000, 10000, flashOff ? Configuration.ColorRed : Configuration.ColorWhite, Configuration.ColorBlack, FontType.SmallInfo, false);
                // The box width is raised to cover the widest row: its icon offset plus its
                // message width.
                AlertBoxBounds.Width = Math.Max(AlertBoxBounds.Width, x + info.MessageWidth - AlertBoxBounds.X);
            }

            if (YesNoText != "")
            {
                // For 200×20 text the prompt is centred horizontally at y = 150, and the bar
                // behind it runs from x - 10 to x + 210 at y = 160 with half thickness 16,
                // covering y 144 to 176.
                int x = (Direct3DWrapper.ViewportBaseWidth - YesNoTextSize.Width) / 2;
                R.DrawLineHorizontal(x - 10, x + YesNoTextSize.Width + 10, 150 + YesNoTextSize.Height / 2, YesNoTextSize.Height / 2 + 6, Configuration.ColorMessageBG, false);
                R.DrawTextBordered(YesNoText, x, 150, 10000, 10000, Configuration.ColorWhite, Configuration.ColorBlack, FontType.MediumInfo, false);
            }
            if (DebugText != "")
            {
                R.DrawTextBordered(DebugText, 10, Direct3DWrapper.ViewportBaseHeight / 2, 10000, 10000, Configuration.ColorWhite, Configuration.ColorDarkRed, FontType.SmallInfo, false);
            }

            // The tooltip is shown only for a player unit under the cursor in the planet view
            // while the popup listbox is hidden.
            if (objectWithCursorOver != null && objectWithCursorOver.IsPlayerUnit && !ShowGalaxyView && !PopupListbox.IsVisible)
            {
                List<TextLine> lines = objectWithCursorOver.UnitData.GetTextLines(R);
                Size size = new Size(0, 0);
                foreach (TextLine line in lines)
                {
                    size.Width = Math.Max(size.Width, line.TextSize.Width);
                    size.Height += line.TextSize.Height;
                }
                // The tooltip goes 20 pixels right of and below the cursor, clamped 10 pixels from
                // the right edge and 80 from the bottom: at width 1920 with a 300-wide tip and
                // cursor X 1800, x = min(1820, 1610) = 1610.
                int x = Math.Min(CursorPosition.X + 20, Direct3DWrapper.ViewportBaseWidth - size.Width - 10);
                int tipY = Math.Min(CursorPosition.Y + 20, Direct3DWrapper.ViewportBaseHeight - size.Height - 80);
                R.DrawLineHorizontal(x - 4, x + size.Width + 4, tipY + size.Height / 2, size.Height / 2 + 4, Configuration.ColorMessageBG, false);
                foreach (TextLine line in lines)
                {
                    line.Render(R, x, tipY);
                    tipY += line.TextSize.Height;
                }
            }

            // Floating displays and the popup listbox are drawn last, so they cover the rest of
            // the HUD.
            FloatingInGameDisplay.RenderFloatingDisplays(R);
            PopupListbox.Render(R);
        }

        /// <summary>
        /// The alerts, rebuilt once a game second: the AI waves bound for the local team's planets, how many ships and in how many seconds
        /// they emerge (none with the AI mod NoWaveWarnings); one that is about to emerge flashes.
        /// </summary>
        private void UpdateIncomingWaveInfo()
        {
            // The second is stamped first, so with NoWaveWarnings the list stays empty and is not
            // rebuilt again during the same second.
            LastWaveInfoGameSecond = GameSecond;
            incomingWaveInfo.Clear();
            if (Options.AIMods.ContainsKey(AIModifier.NoWaveWarnings))
            {
                return;
            }
            foreach (InboundWave wave in InboundWaves)
            {
                // Waves that have already emerged, waves with a target index outside planets, and
                // waves aimed at planets the local team does not control are skipped.
                if (wave.GameSecondToEmerge < GameSecond || wave.ToPlanetNumber < 0 || wave.ToPlanetNumber >= planets.Count
                    || !Player.AreSameTeam(planets[wave.ToPlanetNumber].ControllingPlayer, LocalPlayerNumber))
                {
                    continue;
                }
                // A cross-planet attack starts from WaveSize, and every count in Units is then
                // added: WaveSize 10 with counts 5 and 3 gives 18, while an ordinary wave with
                // those counts gives 8.
                int ships = wave.IsCrossPlanetAttack ? (int)wave.WaveSize : 0;
                foreach (int count in wave.Units.Values)
                {
                    ships += count;
                }
                // A wave emerging this second shows 0 seconds; below 30 the alert flashes.
                int seconds = wave.GameSecondToEmerge - GameSecond;
                incomingWaveInfo.Add(new IncomingWaveInfo(ships + Language.Wave_To + planets[wave.ToPlanetNumber].Name + Language.Wave_In + seconds + Language.Seconds,
                    seconds < 30, planets[wave.ToPlanetNumber]));
            }
        }

        private static void DrawAlertIcon(Direct3DRenderer R, GameImage Image, GameImage Border, int PlayerColor, int X, int Y)
        {
            // The scale ALERT_HEIGHT / height makes the icon ALERT_HEIGHT tall; a 64-pixel image
            // with ALERT_HEIGHT 32 is drawn at 0.5.
            R.DrawImageScaled(Image, X, Y, 0, false, PlayerColor, Mat.Zero, (FInt)ALERT_HEIGHT / Image.Height);
            if (Border != null)
            {
                // The border is scaled by its own height and tinted with the border colour, not
                // the player colour.
                R.DrawImageScaled(Border, X, Y, 0, false, Configuration.ColorBorder, Mat.Zero, (FInt)ALERT_HEIGHT / Border.Height);
            }
        }

        /// <summary>
        /// Steps the shared animations once a frame: the rotating circles, the energy and gather point images.
        /// </summary>
        private void AdvanceAnimations()
        {
            framesDrawn++;
            // Circle.Rotation wraps by subtracting 2π whenever it passes 2π, so it stays within
            // one turn.
            Circle.Rotation += FInt.FromParts(0, 30);
            if (Circle.Rotation > Mat.TwoPIF)
            {
                Circle.Rotation -= Mat.TwoPIF;
            }
            // Both image arrays are loaded on first use; the energy array alone acts as the guard.
            if (energyImages == null)
            {
                energyImages = new GameImage[] { GetGameImage("Energy1"), GetGameImage("Energy2"), GetGameImage("Energy3") };
                gatherPointImages = new GameImage[5];
                for (int i = 0; i < gatherPointImages.Length; i++)
                {
                    gatherPointImages[i] = GetGameImage("Resources\\GatherPoint\\" + (i + 1));
                }
            }
            if (framesDrawn % energyImageCounter.FramesPerStep == 0)
            {
                // The energy image cycles 0, 1, 2, 0 and advances once every FramesPerStep frames.
                currentEnergyImage = (currentEnergyImage + 1) % energyImages.Length;
            }
            if (framesDrawn % gatherPointCounter.FramesPerStep == 0)
            {
                // The gather point image bounces between 0 and 4: counting up, it reaches 4 and
                // turns down, then turns up again at 0.
                currentGatherPointImage += gatherPointCountingUp ? 1 : -1;
                if (currentGatherPointImage <= 0 || currentGatherPointImage >= gatherPointImages.Length - 1)
                {
                    gatherPointCountingUp = currentGatherPointImage <= 0;
                }
            }
        }

        /// <summary>
        /// The minimap and the small buttons: by the minimap (they place themselves beside it), zoom buttons above it, and the column of
        /// the galaxy map's panel.
        /// </summary>
        private void CreateHudControls(Direct3DRenderer R)
        {
            // miniMap is made first because DrawDirect3D uses it as the sign that these controls
            // exist.
            miniMap = new MiniMap();
            // The four zoom buttons sit in a row at y = 8 from 140 pixels left of the right edge,
            // 26 apart: W-140, W-114, W-88 and W-62.
            int x = Direct3DWrapper.ViewportBaseWidth - 140;
            foreach (GameSmallButtonType type in new GameSmallButtonType[] { GameSmallButtonType.Zoom0, GameSmallButtonType.Zoom1, GameSmallButtonType.Zoom2, GameSmallButtonType.Zoom3 })
            {
                SmallButtons.Add(new GameSmallButton(x, 8, type, R, GameSmallButtonSize.Normal));
                x += 26;
            }
            foreach (GameSmallButtonType type in new GameSmallButtonType[] { GameSmallButtonType.Flare, GameSmallButtonType.Message, GameSmallButtonType.Map,
                GameSmallButtonType.DisplayMinimap, GameSmallButtonType.CombatStyle })
            {
                SmallButtons.Add(new GameSmallButton(0, 0, type, R, GameSmallButtonSize.Normal));
            }
            SmallButtons.Add(new GameSmallButton(0, 0, GameSmallButtonType.MinimapPlus, R, GameSmallButtonSize.Half));
            SmallButtons.Add(new GameSmallButton(0, 0, GameSmallButtonType.MinimapMinus, R, GameSmallButtonSize.Half));
            int y = 84;
            // This loop relies on Priority0 to Priority9 being consecutive enum values; the ten
            // buttons run down x = 20 from y = 84 to 318.
            for (GameSmallButtonType type = GameSmallButtonType.Priority0; type <= GameSmallButtonType.Priority9; type++)
            {
                GalaxySmallButtons.Add(new GameSmallButton(20, y, type, R, GameSmallButtonSize.Normal));
                y += 26;
            }
            foreach (GameSmallButtonType type in new GameSmallButtonType[] { GameSmallButtonType.FlareGalaxy, GameSmallButtonType.NotesGalaxy, GameSmallButtonType.FindGalaxy,
                GameSmallButtonType.DisplayGalaxy, GameSmallButtonType.FilterGalaxy, GameSmallButtonType.TotalsGalaxy, GameSmallButtonType.MessageGalaxy })
            {
                // The seven galaxy tool buttons continue the column from y = 344 to 500.
                GalaxySmallButtons.Add(new GameSmallButton(20, y, type, R, GameSmallButtonSize.Normal));
                y += 26;
            }
        }
    }
}
