/*
 * Turns window mouse events and key presses into selection changes, camera moves, HUD clicks and
 * game commands for the host. A mouse press records which button is held and goes to the floating
 * display, the HUD, the galaxy map or the planet. The matching release then finishes the action: a
 * drag selection, a flare or an order. The press and release share flags and fields, such as
 * IsMouseDownLeftOnEmpty, SkipNextMouseUp, SelectionOrigin, SelectionRectangle and InputMode. Game
 * actions are built by CreateCommand and passed to RequestGameCommand; speed and pause requests go
 * to the server as network messages. Any code that changes IsSelected ends with
 * OnSelectionChanged, which rebuilds selectedObjs and then the HUD button rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using AIWar.Windows;
using Kjs.AppLife.Update.Controller;

namespace AIWar
{
    public partial class GameForm : Form
    {
        /// <summary>The rows above row 0 show research (true) instead of what the selected constructors build.</summary>
        public bool ShowTechButtons;
        /// <summary>
        /// Row 1 shows these research categories in this order while ShowTechButtons is set.
        /// </summary>
        private static readonly TechType[] TechCategories = new TechType[] { TechType.CategoryEconomy, TechType.CategoryDefense, TechType.CategoryTurret,
            TechType.CategoryIIthruIII, TechType.CategoryStarship };

        /// <summary>
        /// KeyPreview lets the form see key events before its child controls do. StartPosition
        /// Manual places the window at its Location property instead of a position chosen by
        /// Windows. The three update controllers are created inside the components container, and
        /// the event handlers below are wired here.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            updateControllerAIWar = new UpdateController(components);
            updateControllerBeta = new UpdateController(components);
            updateControllerZenith = new UpdateController(components);
            SuspendLayout();
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.Black;
            ClientSize = new Size(1024, 768);
            KeyPreview = true;
            Name = "GameForm";
            StartPosition = FormStartPosition.Manual;
            Text = "AI War";
            Load += GameForm_Load;
            Activated += GameForm_Activated;
            FormClosing += GameForm_FormClosing;
            MouseDown += GameForm_MouseDown;
            MouseUp += GameForm_MouseUp;
            MouseMove += GameForm_MouseMove;
            MouseWheel += GameForm_MouseWheel;
            ResumeLayout(false);
        }

        /// <summary>
        /// GameForm_Load runs the game's main loop until the window is closed, so it starts once the window is shown
        /// (otherwise Mono only maps the window after Load returns); then the process ends (under Mono one of the loop's
        /// DoEvents can take the quit message of Application.Exit, which would leave Application.Run waiting).
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            BeginInvoke(new Action(() =>
            {
                // base.OnLoad raises Load, so GameForm_Load and the whole game loop run inside
                // this queued call. The process exits only after that loop returns.
                base.OnLoad(e);
                Environment.Exit(0);
            }));
        }

        /// <summary>
        /// Input that acts on the planet, the HUD or orders is dropped unless this is true. It
        /// needs both a running or paused game and a current planet.
        /// </summary>
        private bool IsInGame
        {
            get
            {
                return (RunStatus == RunStatus.Running || RunStatus == RunStatus.Paused) && CurrentPlanet != null;
            }
        }

        #region Mouse
        /// <summary>
        /// The HUD point (CursorPosition) and the planet point (AdjustedCursorPosition) under a point of the client area.
        /// </summary>
        private void SetMousePoints(Point Client)
        {
            CursorPosition = AddPointScale(Client);
            AdjustedCursorPosition = PointFromCursor(Client);
        }

        public void GameForm_MouseDown(object sender, MouseEventArgs e)
        {
            // Both points are set first, so every branch below reads the position of this press.
            SetMousePoints(e.Location);
            switch (e.Button)
            {
                case MouseButtons.Left:
                    IsMouseDownLeft = true;
                    // A press with Clicks above 1 is the second click of a double click.
                    // SelectUnits reads this flag on the release to select every unit of the
                    // clicked type.
                    HadDoubleClick = e.Clicks > 1;
                    break;
                case MouseButtons.Right:
                    IsMouseDownRight = true;
                    break;
                case MouseButtons.Middle:
                    IsMouseDownMiddle = true;
                    // This is the anchor for middle-button panning. MouseMove moves it to each new
                    // cursor point, so each step pans only by the latest movement.
                    MiddleMouseDownOnPoint = CursorPosition;
                    break;
            }
            // The button flags above are recorded even outside a game, so MouseUp always finds
            // them matching the buttons actually held.
            if (!IsInGame)
            {
                return;
            }
            // The floating display gets the press first, then the HUD if it is enabled. If either
            // one takes the press, SkipNextMouseUp makes the matching release do nothing, so a
            // button click never also selects or orders on the planet underneath.
            if (FloatingInGameDisplay.OnMouseDown(CursorPosition, e.Button) || (IsHUDEnabled && ClickHud(CursorPosition, e.Button)))
            {
                SkipNextMouseUp = true;
                return;
            }
            if (ShowGalaxyView)
            {
                // The galaxy map acts on the press itself. The flag makes MouseUp ignore the
                // release, even if Tab has switched the view in between.
                IsMouseDownGalaxyView = true;
                ClickGalaxyMap(e.Button);
                return;
            }
            if (e.Button == MouseButtons.Left)
            {
                // Without Shift, a left press places one ship and ends the mode. With Shift held,
                // the press falls through and starts a rectangle, but MouseUp then skips selection
                // because the mode is still ShipPlacement.
                if (InputMode == InputMode.ShipPlacement && !DirectInputWrapper.KeyDownShift)
                {
                    PlaceShipAtCursor();
                    SkipNextMouseUp = true;
                    return;
                }
                // A left press on the planet starts a possible drag: a zero-size rectangle at the
                // press point, in planet coordinates. SelectUnits decides on the release whether
                // this was a click or a drag.
                IsMouseDownLeftOnEmpty = true;
                SelectionOrigin = AdjustedCursorPosition;
                SelectionRectangle = new Rectangle(SelectionOrigin, Size.Empty);
            }
        }

        public void GameForm_MouseUp(object sender, MouseEventArgs e)
        {
            SetMousePoints(e.Location);
            // These are read before the switch clears them, so they describe how this press began.
            bool wasOnEmpty = IsMouseDownLeftOnEmpty;
            bool wasGalaxyView = IsMouseDownGalaxyView;
            bool wasDownRight = IsMouseDownRight;
            // The galaxy flag is cleared on the release of any button.
            IsMouseDownGalaxyView = false;
            switch (e.Button)
            {
                case MouseButtons.Left:
                    IsMouseDownLeft = false;
                    IsMouseDownLeftOnEmpty = false;
                    break;
                case MouseButtons.Right:
                    IsMouseDownRight = false;
                    break;
                case MouseButtons.Middle:
                    IsMouseDownMiddle = false;
                    break;
            }
            // The skip flag is read and cleared before the test, so it covers exactly one release
            // even when the method returns early.
            bool skip = SkipNextMouseUp;
            SkipNextMouseUp = false;
            // FloatingInGameDisplay.OnMouseUp is the first operand, so it runs on every release,
            // including skipped ones and ones outside a game.
            if (FloatingInGameDisplay.OnMouseUp(CursorPosition, e.Button) || skip || !IsInGame || ShowGalaxyView || wasGalaxyView)
            {
                return;
            }
            if (e.Button == MouseButtons.Left && wasOnEmpty)
            {
                // The rectangle is finished with the release point before it is used by the flare
                // or by the selection.
                UpdateSelectionRectangle();
                if (InputMode == InputMode.Flare)
                {
                    // The flare goes at the release point in planet coordinates, and the mode ends
                    // after one flare.
                    RequestGameCommand(CreateCommand(GameCommandType.CreateFlare, LocalPlayerNumber, CurrentPlanet.PlanetNumber, AdjustedCursorPosition.X, AdjustedCursorPosition.Y));
                    InputMode = InputMode.Normal;
                }
                else if (InputMode != InputMode.ShipPlacement)
                {
                    SelectUnits();
                }
            }
            else if (e.Button == MouseButtons.Right && wasDownRight)
            {
                // A right click first cancels any special mode, clearing the placement type as
                // well, rather than giving an order.
                if (InputMode != InputMode.Normal)
                {
                    InputMode = InputMode.Normal;
                    ShipPlacementModeType = ForegroundObjectType.None;
                }
                else
                {
                    GiveOrder();
                }
            }
        }

        /// <summary>
        /// Also called every cycle by MouseScroll (with the cursor's screen point), so the cursor is read here rather than from the event:
        /// the dragged selection rectangle, middle-button panning, the planet under the cursor on the galaxy map and the buttons under it.
        /// </summary>
        public void GameForm_MouseMove(object sender, MouseEventArgs e)
        {
            SetCursorPosition();
            AdjustedCursorPosition = PointFromCursor(CursorPositionNoScale);
            if (FloatingInGameDisplay.OnMouseMove(CursorPosition) || !IsInGame)
            {
                return;
            }
            // A selection flagged elsewhere through SelectedChanged is applied here, once per move
            // or cycle, rather than at each change.
            if (SelectedChanged)
            {
                OnSelectionChanged();
            }
            if (IsMouseDownMiddle && miniMap != null)
            {
                // The minimap treats the move from the last anchor to the cursor as a drag, and
                // then the anchor follows the cursor. Each call therefore pans only by the
                // movement since the previous call.
                miniMap.SimulateMinimapClickFromScreenClick(CursorPosition, MiddleMouseDownOnPoint);
                MiddleMouseDownOnPoint = CursorPosition;
            }
            if (ShowGalaxyView)
            {
                // HoverPlanet becomes null when the cursor is over no planet.
                HoverPlanet = GetGalaxyPlanetAt(CursorPosition);
            }
            else if (IsMouseDownLeftOnEmpty)
            {
                UpdateSelectionRectangle();
            }
            // The hover flag is rebuilt from scratch on every call. The |= operator still calls
            // HasMouseOver on every small button instead of stopping at the first hit.
            HadButtonMouseOver = false;
            foreach (GameSmallButton button in ShowGalaxyView ? GalaxySmallButtons : SmallButtons)
            {
                HadButtonMouseOver |= button.HasMouseOver(CursorPosition);
            }
            if (ButtonRows != null)
            {
                foreach (GameButton[] row in ButtonRows)
                {
                    foreach (GameButton button in row)
                    {
                        // Row buttons never hover in the galaxy view, matching ClickHud, which
                        // stops before the rows there.
                        button.HasMouseOver = !ShowGalaxyView && button.IsVisible && button.Bounds.Contains(CursorPosition);
                        HadButtonMouseOver |= button.HasMouseOver;
                    }
                }
            }
        }

        public void GameForm_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta != 0)
            {
                // A negative delta (the wheel turned towards the user) zooms out; a positive one
                // zooms in. Both use the same Amount.
                DoZoom(FInt.FromParts(0, 250), e.Delta < 0);
            }
        }

        /// <summary>
        /// A click on the HUD: the popup list (a click beside it closes it), the small buttons, the minimap, the incoming wave alerts
        /// (to their planet) and the button rows. True when the click was taken.
        /// </summary>
        private bool ClickHud(Point P, MouseButtons Button)
        {
            bool isLeft = Button == MouseButtons.Left;
            // The middle button reaches only the minimap, and never in the galaxy view. No other
            // HUD part reacts to it.
            if (Button == MouseButtons.Middle)
            {
                return !ShowGalaxyView && miniMap != null && miniMap.OnClick(P, false, false, true);
            }
            // The popup list gets the first look. If the click misses it, an open list is cleared,
            // even when a later part of the HUD or the planet takes the click.
            if (PopupListbox.IsClicked(P, isLeft))
            {
                return true;
            }
            if (PopupListbox.IsVisible)
            {
                PopupListbox.ClearItems();
            }
            foreach (GameSmallButton button in ShowGalaxyView ? GalaxySmallButtons : SmallButtons)
            {
                if (button.IsClicked(P, isLeft, true))
                {
                    return true;
                }
            }
            // In the galaxy view only the small buttons belong to the HUD. Any other click goes on
            // to the galaxy map.
            if (ShowGalaxyView)
            {
                return false;
            }
            if (miniMap != null && miniMap.OnClick(P, isLeft, !isLeft, false))
            {
                return true;
            }
            if (AlertBoxBounds.Contains(P))
            {
                // The row under the click picks the alert. For example, with AlertBoxBounds.Y =
                // 200, ALERT_HEIGHT = 20 and a click at Y = 245, (245 - 200) / 20 = 2, which is
                // the third alert.
                int alert = (P.Y - AlertBoxBounds.Y) / ALERT_HEIGHT;
                if (alert < CurrentlyValidAlerts && AlertFocalPoints[alert] != null)
                {
                    SetPlanet(AlertFocalPoints[alert], false, true);
                }
                // A click on an empty or invalid alert row is still taken, so it never reaches the
                // planet beneath.
                return true;
            }
            if (ButtonRows != null)
            {
                foreach (GameButton[] row in ButtonRows)
                {
                    foreach (GameButton button in row)
                    {
                        if (button.IsClicked(P, isLeft))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        private Planet GetGalaxyPlanetAt(Point P)
        {
            // Obstacles are skipped. The distance is approximate, and where circles overlap the
            // planet that comes first in planets wins.
            foreach (Planet planet in planets)
            {
                if (!planet.IsObstacle && Mat.ApproxDistanceBetweenPointsFast(P, planet.GalaxyLocationCenter) <= planet.GalaxyPlacementRadius)
                {
                    return planet;
                }
            }
            return null;
        }

        /// <summary>
        /// On the galaxy map a left click goes to the planet, or sets its priority, flare or notes in those input modes;
        /// a right click sends the selected units there (or ends the input mode).
        /// </summary>
        private void ClickGalaxyMap(MouseButtons Button)
        {
            Planet planet = GetGalaxyPlanetAt(CursorPosition);
            if (Button == MouseButtons.Right)
            {
                // A right click ends any input mode. Otherwise it sends the selection to another
                // planet; a right click on the current planet or on empty space does nothing.
                if (InputMode != InputMode.Normal)
                {
                    InputMode = InputMode.Normal;
                }
                else if (planet != null && planet != CurrentPlanet)
                {
                    SendWormholeCommand(planet, true);
                }
                return;
            }
            if (Button != MouseButtons.Left || planet == null)
            {
                return;
            }
            switch (InputMode)
            {
                // Priority mode stays on, so several planets can be set one after another. The
                // flare and notes modes end after a single use.
                case InputMode.PlanetPriority:
                    RequestGameCommand(CreateCommand(GameCommandType.SetPlanetPriority, planet.PlanetNumber, PlanetPriorityLevel, LocalPlayerNumber));
                    break;
                case InputMode.Flare:
                    // On the galaxy map the flare carries 0, 0 instead of a point on the planet.
                    RequestGameCommand(CreateCommand(GameCommandType.CreateFlare, LocalPlayerNumber, planet.PlanetNumber, 0, 0));
                    InputMode = InputMode.Normal;
                    break;
                case InputMode.PlanetNotes:
                    InputMode = InputMode.Normal;
                    EditPlanetNotes.Instance.StartDisplay(planet);
                    break;
                // Any other mode, ship placement included, is ended, and the view goes to the
                // planet.
                default:
                    InputMode = InputMode.Normal;
                    SetPlanet(planet, false, true);
                    break;
            }
        }

        /// <summary>
        /// The rectangle (planet coordinates) from where the left button went down to the cursor.
        /// </summary>
        private void UpdateSelectionRectangle()
        {
            // Min and max make the rectangle positive whatever the drag direction. For example,
            // origin (500, 300) and cursor (420, 350) give left 420, top 300, right 500, bottom
            // 350, a rectangle 80 by 50.
            SelectionRectangle = Rectangle.FromLTRB(Math.Min(SelectionOrigin.X, AdjustedCursorPosition.X), Math.Min(SelectionOrigin.Y, AdjustedCursorPosition.Y),
                Math.Max(SelectionOrigin.X, AdjustedCursorPosition.X), Math.Max(SelectionOrigin.Y, AdjustedCursorPosition.Y));
        }

        /// <summary>
        /// The end of a left click or drag on the planet: a drag selects the local player's units in the rectangle, a click the unit
        /// under the cursor (a double click all of its type on the screen). Shift adds to the selection (a click toggles the unit).
        /// </summary>
        private void SelectUnits()
        {
            // Shift is read at the moment of release.
            bool add = DirectInputWrapper.KeyDownShift;
            // The larger side of the rectangle is converted to screen pixels by Zoom. At zoom 0.5,
            // a side of 6 gives 3, which counts as a click; a side of 8 gives 4, which counts as a
            // drag.
            bool isDrag = (Direct3DWrapper.Zoom * Math.Max(SelectionRectangle.Width, SelectionRectangle.Height)).IntValue >= 4;
            ForegroundObject clicked = isDrag ? null : GetUnitUnderCursor();
            Rectangle view = new Rectangle(Direct3DWrapper.ViewportX, Direct3DWrapper.ViewportY, Direct3DWrapper.ViewportWidth, Direct3DWrapper.ViewportHeight);
            foreach (ForegroundObject fg in CurrentPlanet.FgPlayerUnits)
            {
                bool hit;
                if (isDrag)
                {
                    // A unit counts as hit if its circle of LoneUnitRadius touches the rectangle,
                    // even when its centre lies outside.
                    hit = fg.CanBeSelected && Mat.RectIntersectsCircle(SelectionRectangle, fg.LocationCenter, fg.UnitData.LoneUnitRadius);
                }
                else if (clicked != null && HadDoubleClick)
                {
                    hit = fg.CanBeSelected && fg.Type == clicked.Type && view.Contains(fg.LocationCenter);
                }
                else
                {
                    hit = fg == clicked;
                    // Shift-clicking toggles the clicked unit and skips the rest of the loop body
                    // for it. Every other unit misses and, with Shift held, keeps its state.
                    if (hit && add)
                    {
                        fg.IsSelected = !fg.IsSelected;
                        continue;
                    }
                }
                // Without Shift every unit that misses is deselected. A plain click on empty space
                // therefore clears the whole selection.
                if (hit)
                {
                    fg.IsSelected = true;
                }
                else if (!add)
                {
                    fg.IsSelected = false;
                }
            }
            OnSelectionChanged();
        }

        /// <summary>
        /// The local player's unit under the cursor that can take orders, or null.
        /// </summary>
        private ForegroundObject GetUnitUnderCursor()
        {
            // Hover is tested in the way that suits the current zoom mode. If units overlap, the
            // first in FgPlayerUnits wins.
            bool isFarZoom = Direct3DWrapper.GetIsFarZoom();
            foreach (ForegroundObject fg in CurrentPlanet.FgPlayerUnits)
            {
                if (fg.CanBeSelected)
                {
                    fg.SetCursorIsOver(isFarZoom, true);
                    if (fg.CursorIsOver)
                    {
                        return fg;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A right click on the planet: through a wormhole under the cursor, at (or to) a unit under it, or a move to the point.
        /// Q+Shift takes two right clicks: the centre of the arc, then its radius (SendMoveCommand).
        /// </summary>
        private void GiveOrder()
        {
            // The first right click with Q+Shift only stores the arc centre. ButtonUp resets that
            // point to (0,0) when Q or Shift is released, so the next Q+Shift right click falls
            // through with the centre already set.
            if (DirectInputWrapper.KeyDownQ && DirectInputWrapper.KeyDownShift && Mat.IsPointEmpty(ArcMoveFirstPoint))
            {
                ArcMoveFirstPoint = AdjustedCursorPosition;
                return;
            }
            bool isFarZoom = Direct3DWrapper.GetIsFarZoom();
            // Wormholes are tested before units, so a wormhole with a unit over it takes the
            // order. A wormhole without an endpoint is passed over.
            foreach (ForegroundObject wormhole in CurrentPlanet.FgWormholes)
            {
                wormhole.SetCursorIsOver(isFarZoom, true);
                if (wormhole.CursorIsOver && wormhole.WormholeEndpoint != null)
                {
                    SendWormholeCommand(wormhole.WormholeEndpoint, false);
                    return;
                }
            }
            foreach (ForegroundObject fg in CurrentPlanet.FgPlayerUnits)
            {
                fg.SetCursorIsOver(isFarZoom, true);
                if (fg.CursorIsOver)
                {
                    // Any unit in FgPlayerUnits under the cursor turns the order into an attack
                    // command at the cursor point; the unit itself is not passed.
                    SendAttackCommand(AdjustedCursorPosition);
                    return;
                }
            }
            SendMoveCommand(AdjustedCursorPosition, null);
        }

        /// <summary>
        /// One ship of the placement type at the cursor, beside the first selected unit (as RunNextCycle does while Shift is held), then
        /// back to the normal input mode.
        /// </summary>
        private void PlaceShipAtCursor()
        {
            // While placement is flagged red, the click only buzzes. The mode stays on so the
            // player can try another point.
            if (LastShipPlacementModeRed)
            {
                PlaySound("Buzz", SoundType.Interface);
                return;
            }
            ForegroundObject baseObject = null;
            foreach (ForegroundObject fg in selectedObjs)
            {
                // The first selected unit that has a player and a Normal ActionStatus becomes the
                // base. If there is none, -1 is sent as its number and the local player owns the
                // ship.
                if (fg.PlayerNumber >= 0 && fg.ActionStatus == ActionStatus.Normal)
                {
                    baseObject = fg;
                    break;
                }
            }
            // Fill takes the values in this order, so the command's field order must match. The
            // trailing zeros fill its remaining fields.
            RequestGameCommand(CreateCommand(GameCommandType.PlaceNewShip, -1, baseObject == null ? -1 : baseObject.FGObjectNumber, (int)ShipPlacementModeType,
                baseObject == null ? LocalPlayerNumber : baseObject.PlayerNumber, CurrentPlanet.PlanetNumber, AdjustedCursorPosition.X, AdjustedCursorPosition.Y, 0, 0));
            LastShipPlacementModeTime = DateTime.Now;
            InputMode = InputMode.Normal;
            ShipPlacementModeType = ForegroundObjectType.None;
        }
        #endregion

        #region Camera
        /// <summary>
        /// Pans the planet view one step in the direction (arrow keys): faster when zoomed out, twice as fast with Shift
        /// (or without it, with ReversePanSpeed).
        /// </summary>
        public void KeyScroll(int X, int Y)
        {
            if (ShowGalaxyView || CurrentPlanet == null)
            {
                return;
            }
            // The step is in planet units. For example, with BasePanSpeed 20 and zoom 0.5 the step
            // is 40, or 80 when doubled, so the screen moves by the same amount at any zoom.
            int jump = (GameSettings.BasePanSpeed / Direct3DWrapper.Zoom).IntValue;
            if (DirectInputWrapper.KeyDownShift != GameSettings.ReversePanSpeed)
            {
                jump *= 2;
            }
            // X and Y multiply the step, so their signs set the direction on each axis.
            Direct3DWrapper.SetViewportCenter(Direct3DWrapper.ViewportCenterX + X * jump, Direct3DWrapper.ViewportCenterY + Y * jump);
        }

        /// <summary>
        /// Zooms out (or in) by Amount of the zoom (0.5: to half, or to double). Presses add up on the zoom still being reached;
        /// a held key (called again within 300 ms) goes on from the zoom shown, so the view stops soon after the key is let go.
        /// </summary>
        public void DoZoom(FInt Amount, bool IsZoomOut)
        {
            if (ShowGalaxyView || CurrentPlanet == null)
            {
                return;
            }
            // A call counts as held only if it goes the same direction as the last one within 300
            // ms.
            bool isHeld = IsZoomOut == lastZoomOut && (DateTime.Now - lastZoomTime).TotalMilliseconds < 300;
            lastZoomOut = IsZoomOut;
            lastZoomTime = DateTime.Now;
            FInt zoom = isHeld ? Direct3DWrapper.Zoom : Direct3DWrapper.GetEffectiveAdditiveZoom(!IsZoomOut);
            // For example, from zoom 0.8 with Amount 0.25, zooming out gives 0.8 × 0.75 = 0.6.
            // Zooming in gives 0.8 / 0.75 ≈ 1.067, which the next line clamps to 1.
            zoom = IsZoomOut ? zoom * (Mat.One - Amount) : zoom / (Mat.One - Amount);
            // The zoom always stays between MaxZoom, the furthest-out zoom, and One.
            zoom = Mat.Max(Direct3DWrapper.MaxZoom, Mat.Min(Mat.One, zoom));
            Direct3DWrapper.SetZoom(zoom, false, IsZoomOut || !GameSettings.ZoomInHotkeysCenterOnCursor, GameSettings.BaseZoomSpeed);
        }
        #endregion

        #region Keyboard
        private bool IsTypingInWindow
        {
            get
            {
                // While one of these windows is visible the keys belong to its text. The game
                // hotkeys below are ignored.
                return SendInGameMessage.Instance.Visible || EditPlanetNotes.Instance.Visible || Settings.Instance.Visible || GameEditPlayers.Instance.Visible;
            }
        }

        /// <summary>
        /// Every key press, repeats included: game speed (+/-; with Ctrl the added network latency), asked of the host.
        /// </summary>
        public void ButtonDown(Keys Key)
        {
            if (IsTypingInWindow || !IsInGame)
            {
                return;
            }
            // The + and - keys on both the main keyboard and the numpad map to +1 and -1. Every
            // other key maps to 0 and sends nothing.
            int change = Key == Keys.Add || Key == Keys.Oemplus ? 1 : Key == Keys.Subtract || Key == Keys.OemMinus ? -1 : 0;
            if (change != 0)
            {
                // The change goes to the server as "1" or "-1"; the host decides whether it
                // applies.
                NetworkClientWrapper.Instance.SendMessageToServer(DirectInputWrapper.KeyDownControl ? NetworkMessageType.S_RequestNetworkChange : NetworkMessageType.S_RequestSpeedChange,
                    change.ToString());
            }
        }

        /// <summary>
        /// The first press of a key (held keys, the camera and the order modifiers are polled elsewhere).
        /// </summary>
        public void ButtonDownFirst(Keys Key)
        {
            if (IsTypingInWindow)
            {
                return;
            }
            // Escape works even outside a game. It closes only the first open item, in this order:
            // the yes/no prompt, the popup, the input mode, then the in-game menu toggle. Each
            // press therefore undoes one level.
            if (Key == Keys.Escape)
            {
                if (YesNoText != "")
                {
                    YesNoText = "";
                    YesNoCallback = null;
                }
                else if (PopupListbox != null && PopupListbox.IsVisible)
                {
                    PopupListbox.ClearItems();
                }
                else if (InputMode != InputMode.Normal)
                {
                    InputMode = InputMode.Normal;
                    ShipPlacementModeType = ForegroundObjectType.None;
                }
                else if (IsInGame)
                {
                    InGameMenu.Instance.Visible = !InGameMenu.Instance.Visible;
                }
                return;
            }
            if (!IsInGame)
            {
                return;
            }
            if (YesNoText != "" && (Key == Keys.Y || Key == Keys.N))
            {
                // The callback and the exit choice are copied and the prompt cleared before
                // acting. A callback that raises a new prompt therefore keeps it.
                EventHandler callback = YesNoCallback;
                bool exitGame = Key == Keys.N && YesNoNOnlyExits;
                YesNoText = "";
                YesNoCallback = null;
                if (exitGame)
                {
                    ShutdownGame(false, true);
                }
                else if (Key == Keys.Y && callback != null)
                {
                    callback(this, EventArgs.Empty);
                }
                return;
            }
            // The digit row and the numpad both give groups 0 to 9, since each range of the Keys
            // enum is consecutive. For example, NumPad7 - NumPad0 = 7.
            int group = Key >= Keys.D0 && Key <= Keys.D9 ? Key - Keys.D0 : Key >= Keys.NumPad0 && Key <= Keys.NumPad9 ? Key - Keys.NumPad0 : -1;
            if (group >= 0)
            {
                ControlGroupKey(Key, group);
                return;
            }
            switch (Key)
            {
                case Keys.Return:
                    // Enter goes to a running tutorial first. Otherwise it presses the message
                    // button of the current view, unless the in-game menu is open.
                    if (CurrentTutorial != null)
                    {
                        CurrentTutorial.OnEnterKeyPressed();
                    }
                    else if (!InGameMenu.Instance.Visible && (ShowGalaxyView ? messageGalaxy : message) != null)
                    {
                        (ShowGalaxyView ? messageGalaxy : message).DoTypeClicked(true, false);
                    }
                    break;
                case Keys.Tab:
                    ShowGalaxyView = !ShowGalaxyView;
                    break;
                case Keys.Pause:
                case Keys.P:
                    // "1" asks to pause a running game and "0" asks to resume. RunStatus changes
                    // only when the host answers.
                    NetworkClientWrapper.Instance.SendMessageToServer(NetworkMessageType.S_ReportPause, RunStatus == RunStatus.Running ? "1" : "0");
                    break;
                case Keys.Delete:
                    if (selectedObjs.Count > 0)
                    {
                        // Scrapping waits for a Y answer to the prompt, which then calls
                        // ScrapCallback.
                        SetYesNoText(Language.Input_ScrapUnits, new EventHandler(ScrapCallback), false);
                    }
                    break;
                case Keys.A:
                    if (DirectInputWrapper.KeyDownControl && !ShowGalaxyView)
                    {
                        foreach (ForegroundObject fg in CurrentPlanet.FgPlayerUnits)
                        {
                            // Ctrl+A selects every selectable unit that can move and deselects the
                            // rest, static structures included.
                            fg.IsSelected = fg.CanBeSelected && fg.UnitData.MoveSpeed > 0;
                        }
                        OnSelectionChanged();
                    }
                    break;
                case Keys.F1:
                case Keys.F2:
                case Keys.F3:
                case Keys.F4:
                    // F1 to F4 press the four zoom buttons as if they had been clicked.
                    GameSmallButton zoomButton = Key == Keys.F1 ? zoom0 : Key == Keys.F2 ? zoom1 : Key == Keys.F3 ? zoom2 : zoom3;
                    if (zoomButton != null && !ShowGalaxyView)
                    {
                        zoomButton.DoTypeClicked(true, false);
                    }
                    break;
            }
        }

        public void ButtonUp(Keys Key)
        {
            if (Key == Keys.Q || Key == Keys.ShiftKey)
            {
                // a half-made arc move is dropped with its keys
                ArcMoveFirstPoint = new Point(0, 0);
            }
        }

        /// <summary>
        /// Ctrl+digit makes the selected units control group N, Alt+digit takes them out of it; the digit selects the group on this
        /// planet (Shift adds to the selection), pressed twice quickly it also centres the view on it, on its planet if none is here.
        /// </summary>
        private void ControlGroupKey(Keys Key, int Group)
        {
            // Only selectable units take part in group commands.
            List<ForegroundObject> own = new List<ForegroundObject>();
            foreach (ForegroundObject fg in selectedObjs)
            {
                if (fg.CanBeSelected)
                {
                    own.Add(fg);
                }
            }
            // Control wins when both Control and Alt are held. Only the set command carries the
            // local player number.
            if (DirectInputWrapper.KeyDownControl || DirectInputWrapper.KeyDownAlt)
            {
                if (own.Count > 0)
                {
                    RequestGameCommand(DirectInputWrapper.KeyDownControl ? CreateCommand(GameCommandType.SetControlGroup, JoinNumbers(own), Group, LocalPlayerNumber)
                        : CreateCommand(GameCommandType.UnsetControlGroup, JoinNumbers(own), Group));
                }
                return;
            }
            DateTime last;
            // A double tap is the same key within 500 ms. The times are kept per Key, so D1 and
            // NumPad1 are timed apart.
            bool isDoubleTap = lastButtonDownFirst.TryGetValue(Key, out last) && (DateTime.Now - last).TotalMilliseconds < 500;
            if (lastButtonDownFirst.ContainsKey(Key))
            {
                nextToLastButtonDownFirst[Key] = lastButtonDownFirst[Key];
            }
            lastButtonDownFirst[Key] = DateTime.Now;
            // A double tap on a group with no members here goes to the planet of its first member
            // among all the local player's ships.
            if (isDoubleTap && !ShowGalaxyView && GetControlGroupUnits(CurrentPlanet.FgPlayerUnits, Group).Count == 0)
            {
                List<ForegroundObject> elsewhere = GetControlGroupUnits(players[LocalPlayerNumber].AllShips, Group);
                if (elsewhere.Count > 0 && elsewhere[0].CurrentPlanet != null)
                {
                    SetPlanet(elsewhere[0].CurrentPlanet, false, true);
                }
            }
            // Units with no ControlGroup array are never members. Without Shift, non-members are
            // deselected.
            foreach (ForegroundObject fg in CurrentPlanet.FgPlayerUnits)
            {
                if (fg.CanBeSelected && fg.ControlGroup != null && fg.ControlGroup[Group])
                {
                    fg.IsSelected = true;
                }
                else if (!DirectInputWrapper.KeyDownShift)
                {
                    fg.IsSelected = false;
                }
            }
            OnSelectionChanged();
            // The second tap also leaves the galaxy view, resets zoom to One if the setting asks,
            // and centres the view on the new selection.
            if (isDoubleTap)
            {
                ShowGalaxyView = false;
                if (GameSettings.RestoreZoomWhenActivatingControlGroup)
                {
                    Direct3DWrapper.SetZoom(Mat.One, true, true, Mat.Zero);
                }
                SetViewportCenteredOnSelectedUnits();
            }
        }

        private static List<ForegroundObject> GetControlGroupUnits(List<ForegroundObject> Units, int Group)
        {
            List<ForegroundObject> members = new List<ForegroundObject>();
            foreach (ForegroundObject fg in Units)
            {
                if (fg.CanBeSelected && fg.ControlGroup != null && fg.ControlGroup[Group])
                {
                    members.Add(fg);
                }
            }
            return members;
        }

        private void ScrapCallback(object sender, EventArgs e)
        {
            // The list is rebuilt from selectedObjs at the moment Y is pressed, not when the
            // prompt opened.
            List<ForegroundObject> own = new List<ForegroundObject>();
            foreach (ForegroundObject fg in selectedObjs)
            {
                if (fg.CanBeSelected)
                {
                    own.Add(fg);
                }
            }
            if (own.Count > 0)
            {
                RequestGameCommand(CreateCommand(GameCommandType.ScrapUnits, JoinNumbers(own)));
            }
        }
        #endregion

        #region Selection and the HUD button rows
        /// <summary>
        /// After the selection changed: selectedObjs (the selected units of the current planet), their centre and the button rows.
        /// </summary>
        public void OnSelectionChanged()
        {
            // Clearing the flag keeps MouseMove from repeating this work. selectedObjs holds only
            // units of the current planet, so units selected elsewhere are left out.
            SelectedChanged = false;
            selectedObjs.Clear();
            if (CurrentPlanet != null)
            {
                foreach (ForegroundObject fg in CurrentPlanet.FgPlayerUnits)
                {
                    if (fg.IsSelected)
                    {
                        selectedObjs.Add(fg);
                    }
                }
                SetSelectedCenter();
            }
            UpdateButtonRows();
        }

        /// <summary>
        /// The selected units of the local player that build from a queue.
        /// </summary>
        public List<ForegroundObject> GetSelectedConstructors()
        {
            List<ForegroundObject> constructors = new List<ForegroundObject>();
            foreach (ForegroundObject fg in selectedObjs)
            {
                // The Length check lets GetBuyGroup and UpdateButtonRows read BuyCategories[0] for
                // these units.
                if (fg.CanBeSelected && fg.UnitData.HasBuildQueue && fg.UnitData.BuyCategories.Length > 0)
                {
                    constructors.Add(fg);
                }
            }
            return constructors;
        }

        /// <summary>
        /// The key LastBuyGroupCategories remembers a constructor's last opened category under.
        /// </summary>
        public static string GetBuyGroup(ForegroundObject Constructor)
        {
            // A null Group becomes "", so every constructor type without a group shares one
            // remembered category.
            return DatabaseContent.BuyCategories[Constructor.UnitData.BuyCategories[0]].Group ?? "";
        }

        /// <summary>
        /// FG object numbers joined by ',' (the "units" of a GameCommand).
        /// </summary>
        public static string JoinNumbers(List<ForegroundObject> Units)
        {
            // Seven characters per unit is only the starting capacity. For example, units 12 and
            // 345 give "12,345".
            StringBuilder sb = new StringBuilder(Units.Count * 7);
            foreach (ForegroundObject fg in Units)
            {
                if (sb.Length > 0)
                {
                    sb.Append(',');
                }
                sb.Append(fg.FGObjectNumber);
            }
            return sb.ToString();
        }

        private static GameCommand CreateCommand(GameCommandType Type, params object[] Data)
        {
            GameCommand gc = GameCommand.Create(Type, false);
            gc.Fill(Data);
            return gc;
        }

        /// <summary>
        /// Row 0 keeps its buttons and shows Unload, Selected, Give and the research/build switch when they apply; the rows above show the
        /// research categories and techs, or the selected constructor's queue controls and categories and what the open category builds.
        /// </summary>
        public void UpdateButtonRows()
        {
            if (ButtonRows == null)
            {
                return;
            }
            Player player = players[LocalPlayerNumber];
            List<ForegroundObject> constructors = GetSelectedConstructors();
            CanBuy = constructors.Count > 0;
            CanUnload = false;
            CanGive = false;
            foreach (ForegroundObject fg in selectedObjs)
            {
                // Unloading needs some selectable selected unit that carries objects. Giving needs
                // a giveable unit and, below, a human teammate other than the local player.
                CanUnload |= fg.CanBeSelected && fg.TransportObjects != null && fg.TransportObjects.Count > 0;
                CanGive |= fg.CanBeSelected && fg.UnitData.CanGive;
            }
            bool hasTeammate = false;
            foreach (Player p in players)
            {
                hasTeammate |= p.Type == PlayerType.Player && p.Number != LocalPlayerNumber && Player.AreSameTeam(p.Number, LocalPlayerNumber);
            }
            CanGive &= hasTeammate;
            // These row 0 slots are set on every call, and None hides a slot. Slot 16 shows Buy
            // while research is shown and Tech otherwise.
            ButtonRow0[13].Type = CanUnload ? GameButtonType.Unload : GameButtonType.None;
            ButtonRow0[ButtonSelectedIndex].Type = selectedObjs.Count > 0 ? GameButtonType.Selected : GameButtonType.None;
            ButtonRow0[ButtonGiveIndex].Type = CanGive ? GameButtonType.Give : GameButtonType.None;
            ButtonRow0[16].Type = ShowTechButtons ? GameButtonType.Buy : GameButtonType.Tech;
            // All rows above row 0 are emptied on every call before they are filled again.
            for (int r = 1; r < ButtonRows.Count; r++)
            {
                foreach (GameButton button in ButtonRows[r])
                {
                    button.Type = GameButtonType.None;
                }
            }
            int row = 1;
            int column = 0;
            // the next free button of the rows, or a spare one once they are full
            GameButton next(GameButtonType Type)
            {
                // The buttons fill row by row, moving to the start of the next row when one is
                // full. Past the last row a throwaway button is returned, so callers can set its
                // fields without checks, and extra items simply stay unseen.
                if (row < ButtonRows.Count && column >= ButtonRows[row].Length)
                {
                    row++;
                    column = 0;
                }
                if (row >= ButtonRows.Count)
                {
                    return new GameButton(0, 0, GameButtonType.None);
                }
                GameButton button = ButtonRows[row][column++];
                button.Type = Type;
                return button;
            }
            if (ShowTechButtons)
            {
                foreach (TechType category in TechCategories)
                {
                    next(GameButtonType.TechTypeCategory).TechType = category;
                }
                // Techs always start at the left of row 2, whatever the number of categories in
                // row 1.
                row = 2;
                column = 0;
                foreach (TechType tech in new Tech(LastTechType).SubTypes)
                {
                    next(GameButtonType.TechType).TechType = tech;
                }
            }
            else if (CanBuy)
            {
                // The first selected constructor decides the categories. The remembered category
                // for its buy group opens if this constructor still has it; otherwise the first
                // category opens.
                BuyCategory[] categories = constructors[0].UnitData.BuyCategories;
                BuyCategory open = categories[0];
                BuyCategory last;
                if (LastBuyGroupCategories.TryGetValue(GetBuyGroup(constructors[0]), out last) && Array.IndexOf(categories, last) >= 0)
                {
                    open = last;
                }
                // Row 1 holds the three queue controls followed by the categories.
                next(GameButtonType.BuyQueuePlayPause);
                next(GameButtonType.BuyQueueType);
                next(GameButtonType.BuyQueueReset);
                foreach (BuyCategory category in categories)
                {
                    next(GameButtonType.BuyTypeCategory).BuyCategory = category;
                }
                row = 2;
                column = 0;
                foreach (ForegroundObjectType type in DatabaseContent.BuyCategories[open].SubTypes)
                {
                    // Types the player lacks, or whose ship type is disabled, get no button.
                    if (player.UnitTypes.ContainsKey(type) && !DatabaseContent.IsShipTypeDisabled(player.UnitTypes[type].ShipType, false))
                    {
                        next(GameButtonType.BuyType).BuyType = type;
                    }
                }
            }
        }
        #endregion
    }
}
