/*
 * Draws and handles a small square interface button whose behaviour depends on a
 * GameSmallButtonType. The constructor sizes its hit rectangle. InitializeType picks the image,
 * label, tooltip text and click sound, and publishes the instance through a static field on
 * GameForm. The shared panel images are loaded once for all buttons. Each frame, Render recomputes
 * IsEnabled, moves the minimap-anchored buttons and draws them. HasMouseOver and IsClicked
 * hit-test against that last position, and DoTypeClicked turns a click into an input mode, zoom,
 * popup list, setting change or command.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using AIWar.Windows;
using System.Windows.Forms;
namespace AIWar
{
    /// <summary>
    /// Each instance keeps the Type given to its constructor. All per-type behaviour lives in
    /// switch statements over it in InitializeType, DoTypeClicked, Render and RenderTypeMouseOver,
    /// so a new type needs a case in each one that applies.
    /// </summary>
    public class GameSmallButton : IGameButton
    {
        /// <summary>
        /// Hit rectangle in screen coordinates. Render moves it every frame for the
        /// minimap-anchored types, so hit tests use the place where the button was last drawn.
        /// </summary>
        private Rectangle bounds;
        /// <summary>
        /// Read-only from outside; only this class moves bounds.
        /// </summary>
        public Rectangle Bounds
        {
            get { return bounds; }
        }
        /// <summary>
        /// A button with no image counts as hidden: it draws nothing, reports no hover and ignores
        /// clicks. A type without a case in InitializeType ends up this way, because Image is reset
        /// to null first.
        /// </summary>
        public bool IsVisible { get { return Image != null; } }
        /// <summary>
        /// Set in the constructor from the size case; Render's moves of bounds do not update it.
        /// </summary>
        public Point BoundsCenter;
        /// <summary>
        /// The image's top-left is drawn this far up and to the left of bounds.Location: 4 px for
        /// Normal, 8 px for Half.
        /// </summary>
        public Point DrawTopOffset;
        /// <summary>
        /// Chooses which strip of the shared panel art is drawn behind the button. InitializeType
        /// resets it to None before the type case chooses.
        /// </summary>
        public ButtonPanel PanelDisplay;
        /// <summary>
        /// ImageAlt is loaded only by the two message types. Render draws it instead of Image while
        /// the button is flashing.
        /// </summary>
        private GameImage Image, ImageAlt;
        private GameSmallButtonType Type;
        private GameSmallButtonSize Size;
        /// <summary>
        /// Interface sound played after a handled click. It stays empty for TotalsGalaxy, whose
        /// click only buzzes.
        /// </summary>
        private string ClickSound = "";
        
        /// <summary>
        /// Written by HasMouseOver and ClearMouseOver. Render draws the tooltip only while it is
        /// set.
        /// </summary>
        public bool hasMouseOver = false;
        /// <summary>
        /// Render recomputes it every frame for most types, so an outside write lasts only until
        /// the next Render. While it is false, DoTypeClicked ignores clicks and Render tints the
        /// image gray.
        /// </summary>
        public bool IsEnabled = true;
		/// <summary>
		/// Refilled on every accepted click with the current planet's selected player units.
		/// </summary>
		private List<ForegroundObject> selectedObjs = new List<ForegroundObject>();
		/// <summary>
		/// Tint applied to the image while the button is disabled; shared by all buttons.
		/// </summary>
		private static int GrayedOutButton = Configuration.Color80Gray;
        /// <summary>
        /// Set by Render from the local player's new-message flag, for the two message types only.
        /// </summary>
        private bool IsFlashing = false;
        #region Panels
        /// <summary>
        /// The panel art is static and loaded lazily by the first button constructed, so every
        /// later button reuses the same images.
        /// </summary>
        private static GameImage panelTop = null;
        private static GameImage panelCenter = null;
        private static GameImage panelBottom = null;
        /// <summary>
        /// Fixed by InitializeType for most types, but rebuilt on each hover for TotalsGalaxy.
        /// PopupTextSize must be remeasured whenever this text changes, because RenderTypeMouseOver
        /// positions the box from it.
        /// </summary>
        public string PopupText;
		public Size PopupTextSize;
		
        #endregion
		
        /// <summary>
        /// Offset of CenterText from the drawn image's top-left, computed in InitializeType.
        /// </summary>
        public Point CenterTextPoint = Point.Empty;
        public string CenterText = "";

        /// <summary>
        /// X and Y are the top-left of the hit rectangle. R is needed by InitializeType to measure
        /// the tooltip. GameForm.Instance must already exist, because both InitializeType and the
        /// panel loading read from it.
        /// </summary>
        public GameSmallButton(int X, int Y, GameSmallButtonType Type, Direct3DRenderer R, GameSmallButtonSize Size)
        {
            this.Size = Size;
            // Normal gives a 23 by 23 area centred at X+12, Y+12. Half gives 14 by 14 centred at
            // X+7, Y+7. A size matched by neither case leaves bounds as an empty rectangle, which
            // Contains never matches.
            switch (this.Size)
            {
                case GameSmallButtonSize.Normal:
                    bounds = new Rectangle(X, Y, 23, 23);
                    BoundsCenter = new Point(X + 12, Y + 12);
                    DrawTopOffset = new Point(4, 4);
                    break;
                case GameSmallButtonSize.Half:
                    bounds = new Rectangle(X, Y, 14, 14);
                    BoundsCenter = new Point(X + 7, Y + 7);
                    DrawTopOffset = new Point(8, 8);
                    break;
            }
            this.Type = Type;
			
            // Type must be assigned before this call, because InitializeType switches on it.
            InitializeType(R);
			
            // Only the first button loads each panel image; the null checks stop later
            // constructors from reloading them.
            if (panelTop == null)
                panelTop = GameForm.Instance.GetGameImage("ButtonSmallPanelTop");
            if (panelCenter == null)
                panelCenter = GameForm.Instance.GetGameImage("ButtonSmallPanelCenter");
            if (panelBottom == null)
                panelBottom = GameForm.Instance.GetGameImage("ButtonSmallPanelBottom");
        }
		
        /// <summary>
        /// Can be called again to refresh state captured only here, such as the combat style image
        /// and the display-mode tooltips. It resets Image, PanelDisplay and CenterText first.
        /// ImageAlt, PopupText and ClickSound keep earlier values unless the matching case
        /// overwrites them.
        /// </summary>
        public void InitializeType(Direct3DRenderer R)
        {
            Image = null;
            PanelDisplay = ButtonPanel.None;
            CenterText = "";
            switch (Type)
            {
                // The four zoom types share one image and have empty tooltip text. Each stores
                // this instance in its own GameForm static field, so building a second button of
                // the same type replaces that reference.
                case GameSmallButtonType.Zoom0:
                    Image = GameForm.Instance.GetGameImage("MapButton");
                    PopupText = "";
                    GameForm.zoom0 = this;
                    ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Zoom1:
                    Image = GameForm.Instance.GetGameImage("MapButton");
                    PopupText = "";
                    GameForm.zoom1 = this;
                    ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Zoom2:
                    Image = GameForm.Instance.GetGameImage("MapButton");
                    PopupText = "";
                    GameForm.zoom2 = this;
                    ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Zoom3:
                    Image = GameForm.Instance.GetGameImage("MapButton");
                    PopupText = "";
                    GameForm.zoom3 = this;
                    ClickSound = "TabChange";
                    break;
                // Priority0 takes the Top panel strip and Priority1 through Priority9 take the
                // Center strip. The blank image carries the CenterText label that Render draws
                // over it.
                case GameSmallButtonType.Priority0:
                    PanelDisplay = ButtonPanel.Top;
                    CenterText = Language.BPriority0;
                    Image = GameForm.Instance.GetGameImage("ButtonGalaxyBlank");
                    PopupText = Language.DPriority0;
                    GameForm.priority0 = this;
                    ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Priority1:
                    PanelDisplay = ButtonPanel.Center;
                    CenterText = Language.BPriority1;
                    Image = GameForm.Instance.GetGameImage("ButtonGalaxyBlank");
                    PopupText = Language.DPriority1;
                    GameForm.priority1 = this;
                    ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Priority2:
                    PanelDisplay = ButtonPanel.Center;
                    CenterText = Language.BPriority2;
                    Image = GameForm.Instance.GetGameImage("ButtonGalaxyBlank");
                    PopupText = Language.DPriority2;
                    GameForm.priority2 = this;
                    ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Priority3:
                    PanelDisplay = ButtonPanel.Center;
                    CenterText = Language.BPriority3;
                    Image = GameForm.Instance.GetGameImage("ButtonGalaxyBlank");
                    PopupText = Language.DPriority3;
                    GameForm.priority3 = this;
                    ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Priority4:
                    PanelDisplay = ButtonPanel.Center;
                    CenterText = Language.BPriority4;
                    Image = GameForm.Instance.GetGameImage("ButtonGalaxyBlank");
                    PopupText = Language.DPriority4;
                    GameForm.priority4 = this;
                    ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Priority5:
                    PanelDisplay = ButtonPanel.Center;
                    CenterText = Language.BPriority5;
                    Image = GameForm.Instance.GetGameImage("ButtonGalaxyBlank");
                    PopupText = Language.DPriority5;
                    GameForm.priority5 = this;
                    ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Priority6:
                    PanelDisplay = ButtonPanel.Center;
                    CenterText = Language.BPriority6;
                    Image = GameForm.Instance.GetGameImage("ButtonGalaxyBlank");
                    PopupText = Language.DPriority6;
                    GameForm.priority6 = this;
                    ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Priority7:
                    PanelDisplay = ButtonPanel.Center;
                    CenterText = Language.BPriority7;
                    Image = GameForm.Instance.GetGameImage("ButtonGalaxyBlank");
                    PopupText = Language.DPriority7;
                    GameForm.priority7 = this;
                    ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Priority8:
                    PanelDisplay = ButtonPanel.Center;
                    CenterText = Language.BPriority8;
                    Image = GameForm.Instance.GetGameImage("ButtonGalaxyBlank");
                    PopupText = Language.DPriority8;
                    GameForm.priority8 = this;
                    ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Priority9:
                    PanelDisplay = ButtonPanel.Center;
                    CenterText = Language.BPriority9;
                    Image = GameForm.Instance.GetGameImage("ButtonGalaxyBlank");
                    PopupText = Language.DPriority9;
                    GameForm.priority9 = this;
                    ClickSound = "TabChange";
                    break;
					
                // FlareGalaxy and Flare both enter flare mode on click; only the galaxy version
                // has a panel strip.
                case GameSmallButtonType.FlareGalaxy:
                    PanelDisplay = ButtonPanel.Center;
                    Image = GameForm.Instance.GetGameImage("ButtonFlareGalaxy");
                    PopupText = Language.DFlareGalMap;
                    GameForm.flareGalaxy = this;
                    ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Flare:
                    Image = GameForm.Instance.GetGameImage("ButtonFlare");
                    PopupText = Language.DFlarePlanet;
                    GameForm.flare = this;
                    ClickSound = "TabChange";
                    break;

                // MessageGalaxy closes a panel column with the Bottom strip. Both message types
                // load a flash image, which Render uses while new messages are waiting.
                case GameSmallButtonType.MessageGalaxy:
                    PanelDisplay = ButtonPanel.Bottom;
                    Image = GameForm.Instance.GetGameImage("ButtonMessageGalaxy");
                    ImageAlt = GameForm.Instance.GetGameImage("ButtonMessageGalaxyFlash");
                    PopupText = Language.DChatMessage;
                    GameForm.messageGalaxy = this;
                    ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.Message:
                    Image = GameForm.Instance.GetGameImage("ButtonMessage");
                    ImageAlt = GameForm.Instance.GetGameImage("ButtonMessageFlash");
                    PopupText = Language.DChatMessage;
                    GameForm.message = this;
                    ClickSound = "TabChange";
                    break;
                // The image and tooltip reflect the combat style at the time of this call. Render
                // does not swap them, so a style change shows only after InitializeType runs
                // again.
                case GameSmallButtonType.CombatStyle:
                    if (GameForm.Instance.Options.CurrentCombatStyle == CombatStyle.FastAndDangerous)
                    {
                        Image = GameForm.Instance.GetGameImage("ButtonCombatDangerous");
                        PopupText = Language.DCombatDangerous;
                    }
                    else {
                        Image = GameForm.Instance.GetGameImage("ButtonCombatNormal");
                        PopupText = Language.DCombatNormal;
                    }
                    GameForm.combat = this;
                    ClickSound = "TabChange";
                    break;
					
                // The tooltip appends the localized name of the current galaxy display mode,
                // looked up by the enum name. It stays fixed until InitializeType runs again.
                case GameSmallButtonType.DisplayGalaxy:
                    PanelDisplay = ButtonPanel.Center;
                    Image = GameForm.Instance.GetGameImage("ButtonDisplayGalaxy");
                    GalaxyDisplayMode gm = GameForm.Instance.GalaxyDisplay;
                    PopupText = Language.DMapModes + Language.CurrentGalaxyDisplay.GetValue(gm.ToString());
                    ClickSound = "TabChange";
                    GameForm.dispGalaxy = this;
                    break;
                // Uses the blank image because Render writes the current filter's label over it
                // each frame.
                case GameSmallButtonType.FilterGalaxy:
                    PanelDisplay = ButtonPanel.Center;
                    Image = GameForm.Instance.GetGameImage("ButtonGalaxyBlank");
                    GalaxyDisplayFilter ft = GameForm.Instance.GalaxyFilter;
                    PopupText = Language.DMapFilters + Language.CurrentGalaxyDisplayFilter.GetValue(ft.ToString());
                    ClickSound = "TabChange";
                    GameForm.filterGalaxy = this;
                    break;
                // This type sets no GameForm static field; neither do FindGalaxy, Map,
                // MinimapPlus, MinimapMinus and TotalsGalaxy.
                case GameSmallButtonType.DisplayMinimap:
                    Image = GameForm.Instance.GetGameImage("ButtonDisplayMinimap");
                    MiniMapDisplayMode mm = GameForm.Instance.MiniMapDisplayEffective;
                    PopupText = Language.DMinimapModes + Language.CurrentMinimapDisplay.GetValue(mm.ToString());
                    ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.FindGalaxy:
                    PanelDisplay = ButtonPanel.Center;
                    Image = GameForm.Instance.GetGameImage("ButtonFindGalaxy");
                    PopupText = Language.DFind;
                    ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.NotesGalaxy:
                    PanelDisplay = ButtonPanel.Center;
                    Image = GameForm.Instance.GetGameImage("ButtonNotesGalaxy");
                    PopupText = Language.DNotes;
                    ClickSound = "TabChange";
                    GameForm.notes = this;
                    break;
					
                case GameSmallButtonType.Map:
                    Image = GameForm.Instance.GetGameImage("MapButton");
                    PopupText = Language.DGalMap;
                    ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.MinimapPlus:
                    Image = GameForm.Instance.GetGameImage("MiniMapPlus");
                    PopupText = Language.DMinimapPlus;
                    ClickSound = "TabChange";
                    break;
                case GameSmallButtonType.MinimapMinus:
                    Image = GameForm.Instance.GetGameImage("MiniMapMinus");
                    PopupText = Language.DMinimapMinus;
                    ClickSound = "TabChange";
                    break;

                // The tooltip starts empty; RenderTypeMouseOver builds the statistics text each
                // time the button is hovered.
                case GameSmallButtonType.TotalsGalaxy:
                    PanelDisplay = ButtonPanel.Center;
                    Image = GameForm.Instance.GetGameImage("ButtonTotalsGalaxy");
                    PopupText = "";
                    break;
            }
            // Centres the label in a 32 by 32 area starting at the image origin. GameForm may have
            // no renderer yet, in which case a 10 by 14 fallback size is used. That fallback gives
            // the point ((32-10)/2, (32-14)/2) = (11, 9).
            if (CenterText != "")
            {
                Size SSize = GameForm.Instance.renderer == null ? new Size(10, 14) : GameForm.Instance.renderer.MeasureText(CenterText, FontType.SmallBold);
                CenterTextPoint = new Point((32 - SSize.Width) / 2, (32 - SSize.Height) / 2);
            }
            // Measured with the renderer passed in, so R must be usable even when
            // GameForm.Instance.renderer is null.
            PopupTextSize = R.MeasureText(PopupText, FontType.MediumInfo);
        }
		
        /// <summary>
        /// Returns true whenever a visible button contains the point, even if DoTypeClicked then
        /// ignores the click. That happens when the button is disabled, when there is no current
        /// planet, or on a right click on a non-message type. The caller still treats the click as
        /// consumed.
        /// </summary>
        public bool IsClicked(Point MousePoint, bool IsLeftClick, bool IsPlayerClick)
        {
            if (!IsVisible) return false;
            if (!Bounds.Contains(MousePoint)) return false;
            DoTypeClicked(IsLeftClick, IsPlayerClick);
            return true;
        }

        public void ClearMouseOver()
        {
            hasMouseOver = false;
        }

        /// <summary>
        /// Clears the flag first, so hover is dropped as soon as the pointer leaves or the button
        /// is hidden.
        /// </summary>
        public bool HasMouseOver(Point MousePoint)
        {
            hasMouseOver = false;
            if (!IsVisible) return false;
            if (!Bounds.Contains(MousePoint)) return false;
            hasMouseOver = true;
            return true;
        }
        
        /// <summary>
        /// Called by IsClicked after the hit test. When called directly it performs the action
        /// without any position check.
        /// </summary>
        public void DoTypeClicked(bool IsLeftClick, bool IsPlayerClick)
        {
            // Needs a visible, enabled button and a current planet; otherwise nothing happens and
            // no sound plays.
            if (!IsVisible || !IsEnabled || GameForm.Instance.CurrentPlanet == null) return;
			// A player click first returns input to Normal mode. The mode-setting cases below then
			// replace whatever mode was active.
			if (IsPlayerClick)
				GameForm.Instance.InputMode = InputMode.Normal;
			
            // Only the message types accept right clicks; for any other type a right click ends
            // here silently.
            switch (Type)
            {
                case GameSmallButtonType.Message:
                case GameSmallButtonType.MessageGalaxy:
                    break;
                default:
                    if (!IsLeftClick) return;
                    break;
        }
			
			// Snapshot of the selected player units on the current planet, rebuilt on each
			// accepted click.
			selectedObjs.Clear();
			List<ForegroundObject> l = GameForm.Instance.CurrentPlanet.FgPlayerUnits;
			for (int i = 0; i < l.Count; ++i)
			if (l[i].IsSelected)
				selectedObjs.Add(l[i]);
			
            switch (Type)
            {
                case GameSmallButtonType.Zoom0:
                    // The third argument is true when the player clicked or when the
                    // ZoomInHotkeysCenterOnCursor setting is off. A non-player call with that
                    // setting on passes false.
                    Direct3DWrapper.SetZoom(Mat.One, false, !GameForm.Instance.GameSettings.ZoomInHotkeysCenterOnCursor || IsPlayerClick, GameForm.Instance.GameSettings.BaseZoomSpeed);
                    break;
                case GameSmallButtonType.Zoom1:
                    Direct3DWrapper.SetZoom(FInt.FromParts(0, 290), false, !GameForm.Instance.GameSettings.ZoomInHotkeysCenterOnCursor || IsPlayerClick, GameForm.Instance.GameSettings.BaseZoomSpeed);
                    break;
                case GameSmallButtonType.Zoom2:
                    // Zoom2 asks for a different level when very far zoom is disabled.
                    if (GameForm.Instance.GameSettings.DisableVeryFarZoom)
                        Direct3DWrapper.SetZoom(FInt.FromParts(0, 100), false, !GameForm.Instance.GameSettings.ZoomInHotkeysCenterOnCursor || IsPlayerClick, GameForm.Instance.GameSettings.BaseZoomSpeed);
                    else
                        Direct3DWrapper.SetZoom(FInt.FromParts(0, 25), false, !GameForm.Instance.GameSettings.ZoomInHotkeysCenterOnCursor || IsPlayerClick, GameForm.Instance.GameSettings.BaseZoomSpeed);
                    break;
                case GameSmallButtonType.Zoom3:
                    Direct3DWrapper.SetZoom(Direct3DWrapper.MaxZoom, false, !GameForm.Instance.GameSettings.ZoomInHotkeysCenterOnCursor || IsPlayerClick, GameForm.Instance.GameSettings.BaseZoomSpeed);
                    break;
					
                // Each priority button enters PlanetPriority mode with its own level, 0 to 9.
                // Render then disables the button whose level is active, so clicking it again is
                // ignored until the mode or level changes.
                case GameSmallButtonType.Priority0:
                    GameForm.Instance.InputMode = InputMode.PlanetPriority;
                    GameForm.Instance.PlanetPriorityLevel = 0;
                    break;
                case GameSmallButtonType.Priority1:
                    GameForm.Instance.InputMode = InputMode.PlanetPriority;
                    GameForm.Instance.PlanetPriorityLevel = 1;
                    break;
                case GameSmallButtonType.Priority2:
                    GameForm.Instance.InputMode = InputMode.PlanetPriority;
                    GameForm.Instance.PlanetPriorityLevel = 2;
                    break;
                case GameSmallButtonType.Priority3:
                    GameForm.Instance.InputMode = InputMode.PlanetPriority;
                    GameForm.Instance.PlanetPriorityLevel = 3;
                    break;
                case GameSmallButtonType.Priority4:
                    GameForm.Instance.InputMode = InputMode.PlanetPriority;
                    GameForm.Instance.PlanetPriorityLevel = 4;
                    break;
                case GameSmallButtonType.Priority5:
                    GameForm.Instance.InputMode = InputMode.PlanetPriority;
                    GameForm.Instance.PlanetPriorityLevel = 5;
                    break;
                case GameSmallButtonType.Priority6:
                    GameForm.Instance.InputMode = InputMode.PlanetPriority;
                    GameForm.Instance.PlanetPriorityLevel = 6;
                    break;
                case GameSmallButtonType.Priority7:
                    GameForm.Instance.InputMode = InputMode.PlanetPriority;
                    GameForm.Instance.PlanetPriorityLevel = 7;
                    break;
                case GameSmallButtonType.Priority8:
                    GameForm.Instance.InputMode = InputMode.PlanetPriority;
                    GameForm.Instance.PlanetPriorityLevel = 8;
                    break;
                case GameSmallButtonType.Priority9:
                    GameForm.Instance.InputMode = InputMode.PlanetPriority;
                    GameForm.Instance.PlanetPriorityLevel = 9;
                    break;
					
                case GameSmallButtonType.Flare:
                case GameSmallButtonType.FlareGalaxy:
                    GameForm.Instance.InputMode = InputMode.Flare;
                    break;
					
                // A left click opens the message entry display. A right click moves every
                // message's DisplayUntil into the past, sets IsDisplayUntilSet and clears IsNew.
                // RenderMessagesMouseOver then will not restart its ten-second timer, and the
                // flashing count drops to zero.
                case GameSmallButtonType.Message:
                case GameSmallButtonType.MessageGalaxy:
                    if (IsLeftClick)
                    {
                        SendInGameMessage.Instance.StartDisplay();
                    }
                    else
                    {
                        Player p = GameForm.Instance.players[GameForm.Instance.LocalPlayerNumber];
                        foreach (TextLine tl in p.Messages)
                        {
                            tl.DisplayUntil = DateTime.Now.AddDays(-100);
                            tl.IsDisplayUntilSet = true;
                            tl.IsNew = false;
                        }
                    }
                    break;

                case GameSmallButtonType.CombatStyle:
                    // Only the host is asked to confirm, and the confirmation calls
                    // CombatStyleCallback. Other players hear a buzz, and the tab-change click
                    // sound below still plays after it.
                    if (GameForm.Instance.IsGameHost)
                        GameForm.Instance.SetYesNoText(Language.ChangeCombatStyle, new EventHandler(CombatStyleCallback), false);
                    else
                        GameForm.Instance.PlaySound("Buzz", SoundType.Interface);
                    break;

                case GameSmallButtonType.DisplayGalaxy:
                    // Each popup list must be built in this order: StartAddingItems, the items,
                    // RecalculateBounds, then EndAddingItems. The position passed to
                    // EndAddingItems reads the list's Bounds, which are current only after
                    // RecalculateBounds.
                    GameForm.Instance.PopupListbox.StartAddingItems(Language.MMapModes, false, this);
                    // Adds one item per display mode, from Normal up to but not including
                    // GalaxyDisplayMode.Length.
                    for (GalaxyDisplayMode gm = GalaxyDisplayMode.Normal; gm < GalaxyDisplayMode.Length; ++gm)
                        GameForm.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ChangeGalaxyDisplay, gm, this, Language.CurrentGalaxyDisplay.GetValue(gm.ToString())));
                    GameForm.Instance.PopupListbox.RecalculateBounds();
                    // Places the list 10 px right of the button. Its Y is the button top plus 20
                    // plus the list height.
                    GameForm.Instance.PopupListbox.EndAddingItems(new Point(Bounds.Right + 10, Bounds.Location.Y + 20 + GameForm.Instance.PopupListbox.Bounds.Height));
                    break;

                case GameSmallButtonType.FilterGalaxy:
                    GameForm.Instance.PopupListbox.StartAddingItems(Language.MMapFilters, false, this);
                    // This loop is inclusive and stops at MobileMilitary, so no filter value
                    // declared after it is offered.
                    for (GalaxyDisplayFilter ft = GalaxyDisplayFilter.All; ft <= GalaxyDisplayFilter.MobileMilitary; ++ft)
                        GameForm.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ChangeGalaxyFilter, ft, this, Language.CurrentGalaxyDisplayFilter.GetValue(ft.ToString())));
                    GameForm.Instance.PopupListbox.RecalculateBounds();
                    GameForm.Instance.PopupListbox.EndAddingItems(new Point(Bounds.Right + 10, Bounds.Location.Y + 20 + GameForm.Instance.PopupListbox.Bounds.Height));
                    break;

                case GameSmallButtonType.DisplayMinimap:
                    GameForm.Instance.PopupListbox.StartAddingItems(Language.MMinimapModes, false, this);
                    for (MiniMapDisplayMode mm = MiniMapDisplayMode.Normal; mm < MiniMapDisplayMode.Length; ++mm)
                        GameForm.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ChangeMinimapDisplay, mm, this, Language.CurrentMinimapDisplay.GetValue(mm.ToString())));
                    GameForm.Instance.PopupListbox.RecalculateBounds();
                    // This list opens to the left instead: its right edge sits 10 px left of the
                    // button.
                    GameForm.Instance.PopupListbox.EndAddingItems(new Point(Bounds.Left - 10 - GameForm.Instance.PopupListbox.Bounds.Width, Bounds.Top + GameForm.Instance.PopupListbox.Bounds.Height));
                    break;

                // Lists only ship types the local player has a positive count of. If there are
                // none, the list still opens, with no items.
                case GameSmallButtonType.FindGalaxy:
                    GameForm.Instance.PopupListbox.StartAddingItems(Language.MFind, false, this);
                    Player player = GameForm.Instance.players[GameForm.Instance.LocalPlayerNumber];
                    List<ShipTypeText> sts = new List<ShipTypeText>();
                    bool military = false;
                    foreach (KeyValuePair<ShipType, int> typeAndCount in player.ShipTypeCounts)
                        if (typeAndCount.Value > 0)
                        {
                            // If any owned type is a mobile military type, a single Find military
                            // entry goes ahead of the sorted ship types.
                            if (!military && DatabaseContent.MobileMilitaryShipTypes.ContainsKey(typeAndCount.Key))
                                military = true;
                            sts.Add(new ShipTypeText(typeAndCount.Key, ShipTypeData.Dictionary[typeAndCount.Key].Name));
                        }
                    // Sorted by display name with string.CompareTo, which follows the current
                    // culture's ordering.
                    sts.Sort(delegate(ShipTypeText s1, ShipTypeText s2) { return s1.Text.CompareTo(s2.Text); });
                    if (military)
                        GameForm.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.GalaxyFindMobileMilitary, null, this, Language.MFindMilitary));
                    foreach (ShipTypeText st in sts)
                        GameForm.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.GalaxyFindShipType, st.Type, this, st.Text));
                    GameForm.Instance.PopupListbox.RecalculateBounds();
                    GameForm.Instance.PopupListbox.EndAddingItems(new Point(Bounds.Right + 10, Bounds.Location.Y + 20 + GameForm.Instance.PopupListbox.Bounds.Height));
                    break;
				
                case GameSmallButtonType.NotesGalaxy:
                    // Only sets the mode; Render disables this button while PlanetNotes mode is
                    // active.
                    GameForm.Instance.InputMode = InputMode.PlanetNotes;
                    break;

                case GameSmallButtonType.Map:
                    if (!IsLeftClick) return;
                    GameForm.Instance.ShowGalaxyView = true;
                    break;
                case GameSmallButtonType.MinimapPlus:
                    if (!IsLeftClick) return;
                    // MinimapSize is kept between 1 and 3. Each change is saved to disk at once,
                    // and a press at the limit buzzes instead.
                    if (GameForm.Instance.GameSettings.MinimapSize < 3)
                    {
                        GameForm.Instance.GameSettings.MinimapSize++;
                        GameForm.Instance.GameSettings.SaveToDisk();
                    }
                    else
                        GameForm.Instance.PlaySound("Buzz", SoundType.Interface);
                    break;
                case GameSmallButtonType.MinimapMinus:
                    if (!IsLeftClick) return;
                    if (GameForm.Instance.GameSettings.MinimapSize > 1)
                    {
                        GameForm.Instance.GameSettings.MinimapSize--;
                        GameForm.Instance.GameSettings.SaveToDisk();
                    }
                    else
                        GameForm.Instance.PlaySound("Buzz", SoundType.Interface);
                    break;

                // Clicking the totals button only buzzes; its information is shown as a tooltip.
                case GameSmallButtonType.TotalsGalaxy:
                    GameForm.Instance.PlaySound("Buzz", SoundType.Interface);
                    break;
            }
            // Plays for every case that reaches this point, including those that already buzzed;
            // cases that return early play nothing.
            if (ClickSound != "")
            {
                GameForm.Instance.PlaySound(ClickSound, SoundType.Interface);
            }
        }

        /// <summary>
        /// Besides drawing, Render updates state: IsEnabled for most types, IsFlashing for the
        /// message types, and bounds for the minimap-anchored buttons. Hit tests and clicks
        /// therefore depend on it having run. With AlsoRenderMouseover false, the caller can draw
        /// tooltips in a later pass through RenderTypeMouseOver.
        /// </summary>
        public void Render(Direct3DRenderer R, bool AlsoRenderMouseover)
        {
            if (!IsVisible) return;
            #region Panel
            // The center strip is drawn 5 px left of the button. Top adds a strip 14 px above it
            // and Bottom adds one starting at the button's bottom edge.
            if (PanelDisplay != ButtonPanel.None)
            {
                R.DrawImage(panelCenter, bounds.X - 5, bounds.Y, false, Configuration.ColorWhite);
                if (PanelDisplay == ButtonPanel.Top)
                    R.DrawImage(panelTop, bounds.X - 5, bounds.Y - 14, false, Configuration.ColorWhite);
                else if (PanelDisplay == ButtonPanel.Bottom)
                    R.DrawImage(panelBottom, bounds.X - 5, bounds.Bottom, false, Configuration.ColorWhite);
            }
            #endregion
            // Each Zoom button is disabled while the current zoom equals, exactly, the value it
            // compares against.
            switch (Type)
            {
                case GameSmallButtonType.Zoom0:
                    IsEnabled = Direct3DWrapper.Zoom != 1;
                    break;
                case GameSmallButtonType.Zoom1:
                    IsEnabled = Direct3DWrapper.Zoom != FInt.FromParts(0, 290);
                    break;
                case GameSmallButtonType.Zoom2:
                    IsEnabled = Direct3DWrapper.Zoom != FInt.FromParts(0, 100);
                    break;
                case GameSmallButtonType.Zoom3:
                    IsEnabled = Direct3DWrapper.Zoom != Direct3DWrapper.MaxZoom;
                    break;
					
                case GameSmallButtonType.Priority0:
                    IsEnabled = GameForm.Instance.InputMode != InputMode.PlanetPriority || GameForm.Instance.PlanetPriorityLevel != 0;
                    break;
                case GameSmallButtonType.Priority1:
                    IsEnabled = GameForm.Instance.InputMode != InputMode.PlanetPriority || GameForm.Instance.PlanetPriorityLevel != 1;
                    break;
                case GameSmallButtonType.Priority2:
                    IsEnabled = GameForm.Instance.InputMode != InputMode.PlanetPriority || GameForm.Instance.PlanetPriorityLevel != 2;
                    break;
                case GameSmallButtonType.Priority3:
                    IsEnabled = GameForm.Instance.InputMode != InputMode.PlanetPriority || GameForm.Instance.PlanetPriorityLevel != 3;
                    break;
                case GameSmallButtonType.Priority4:
                    IsEnabled = GameForm.Instance.InputMode != InputMode.PlanetPriority || GameForm.Instance.PlanetPriorityLevel != 4;
                    break;
                case GameSmallButtonType.Priority5:
                    IsEnabled = GameForm.Instance.InputMode != InputMode.PlanetPriority || GameForm.Instance.PlanetPriorityLevel != 5;
                    break;
                case GameSmallButtonType.Priority6:
                    IsEnabled = GameForm.Instance.InputMode != InputMode.PlanetPriority || GameForm.Instance.PlanetPriorityLevel != 6;
                    break;
                case GameSmallButtonType.Priority7:
                    IsEnabled = GameForm.Instance.InputMode != InputMode.PlanetPriority || GameForm.Instance.PlanetPriorityLevel != 7;
                    break;
                case GameSmallButtonType.Priority8:
                    IsEnabled = GameForm.Instance.InputMode != InputMode.PlanetPriority || GameForm.Instance.PlanetPriorityLevel != 8;
                    break;
                case GameSmallButtonType.Priority9:
                    IsEnabled = GameForm.Instance.InputMode != InputMode.PlanetPriority || GameForm.Instance.PlanetPriorityLevel != 9;
                    break;
				
                // Minimap-anchored buttons take their position from the minimap's bounds and
                // offsets every frame; with no minimap they keep their previous position.
                case GameSmallButtonType.Flare:
                    IsEnabled = GameForm.Instance.InputMode != InputMode.Flare;
                    // Example: a minimap at X 800 with Bottom 700 and OffsetButtonBottom 0 places
                    // Flare at (780, 660).
                    if (GameForm.miniMap != null)
                    {
                        bounds.X = GameForm.miniMap.Bounds.X - 20;
                        bounds.Y = GameForm.miniMap.Bounds.Bottom - 40 + GameForm.miniMap.OffsetButtonBottom;
                    }
                    break;
                case GameSmallButtonType.FlareGalaxy:
                    IsEnabled = GameForm.Instance.InputMode != InputMode.Flare;
                    break;

                case GameSmallButtonType.Message:
                    // Flashing follows the local player's HasNewMessage flag. With the same
                    // minimap as the Flare example, this button sits at (780, 684), 24 px below
                    // Flare.
                    IsFlashing = GameForm.Instance.players[GameForm.Instance.LocalPlayerNumber].HasNewMessage;
                    if (GameForm.miniMap != null)
                    {
                        bounds.X = GameForm.miniMap.Bounds.X - 20;
                        bounds.Y = GameForm.miniMap.Bounds.Bottom - 16 + GameForm.miniMap.OffsetButtonBottom;
                    }
                    break;
                case GameSmallButtonType.MessageGalaxy:
                    IsFlashing = GameForm.Instance.players[GameForm.Instance.LocalPlayerNumber].HasNewMessage;
                    break;

                case GameSmallButtonType.NotesGalaxy:
                    IsEnabled = GameForm.Instance.InputMode != InputMode.PlanetNotes;
                    break;
                case GameSmallButtonType.Map:
                    IsEnabled = true;
                    if (GameForm.miniMap != null)
                    {
                        // Map, MinimapPlus, MinimapMinus and CombatStyle are placed from the
                        // minimap's right edge less OffsetPositionX. The other anchored buttons
                        // are placed from its left edge.
                        bounds.X = GameForm.miniMap.Bounds.Right - 10 - GameForm.miniMap.OffsetPositionX;
                        bounds.Y = GameForm.miniMap.Bounds.Y + 2 + GameForm.miniMap.OffsetButtonTop;
                    }
                    break;
                case GameSmallButtonType.MinimapPlus:
                    // Enabled only while the size can still grow, below 3; MinimapMinus mirrors
                    // this and is enabled above 1.
                    IsEnabled = GameForm.Instance.GameSettings.MinimapSize < 3;
                    if (GameForm.miniMap != null)
                    {
                        bounds.X = GameForm.miniMap.Bounds.Right - 12 - GameForm.miniMap.OffsetPositionX;
                        bounds.Y = GameForm.miniMap.Bounds.Bottom - 42 + GameForm.miniMap.OffsetButtonBottom;
                    }
                    break;
                case GameSmallButtonType.MinimapMinus:
                    IsEnabled = GameForm.Instance.GameSettings.MinimapSize > 1;
                    if (GameForm.miniMap != null)
                    {
                        bounds.X = GameForm.miniMap.Bounds.Right - 36 - GameForm.miniMap.OffsetPositionX;
                        bounds.Y = GameForm.miniMap.Bounds.Bottom - 18 + GameForm.miniMap.OffsetButtonBottom;
                    }
                    break;
                case GameSmallButtonType.FindGalaxy:
                    IsEnabled = GameForm.Instance.InputMode != InputMode.FindShips;
                    break;
                case GameSmallButtonType.DisplayMinimap:
                    IsEnabled = true;
                    if (GameForm.miniMap != null)
                    {
                        bounds.X = GameForm.miniMap.Bounds.X - 20;
                        bounds.Y = GameForm.miniMap.Bounds.Y + 28 + GameForm.miniMap.OffsetButtonTop;
                    }
                    break;
                case GameSmallButtonType.CombatStyle:
                    IsEnabled = true;
                    if (GameForm.miniMap != null)
                    {
                        bounds.X = GameForm.miniMap.Bounds.Right - 8 - GameForm.miniMap.OffsetPositionX;
                        bounds.Y = GameForm.miniMap.Bounds.Bottom - 16 + GameForm.miniMap.OffsetButtonBottom;
                    }
                    break;
                case GameSmallButtonType.DisplayGalaxy:
                case GameSmallButtonType.TotalsGalaxy:
                case GameSmallButtonType.FilterGalaxy:
                    IsEnabled = true;
                    break;
            }
            // ImageAlt is drawn only when IsFlashing and Player.UseAltColorForBuilding are both
            // true. A disabled button is tinted with GrayedOutButton.
            R.DrawImage(IsFlashing && Player.UseAltColorForBuilding ? ImageAlt : Image, bounds.X - DrawTopOffset.X, bounds.Y - DrawTopOffset.Y, false, IsEnabled ? Configuration.ColorWhite : GrayedOutButton);
            // The label's position is the image origin (bounds minus DrawTopOffset) plus
            // CenterTextPoint.
            if (CenterText != "")
                R.DrawTextBordered(CenterText, bounds.X - DrawTopOffset.X + CenterTextPoint.X, bounds.Y - DrawTopOffset.Y + CenterTextPoint.Y, 10000, 10000,
                    Configuration.ColorWhite, Configuration.ColorBlack, FontType.SmallBold, false);

            #region Type-specific rendering
            switch (Type)
            {
                case GameSmallButtonType.Message:
                case GameSmallButtonType.MessageGalaxy:
                    // Counts the messages still marked IsNew and draws that number near the middle
                    // of the button. Hovering the message list clears IsNew, so the count can fall
                    // while the button is shown.
                    if (IsFlashing)
                    {
                        int numNew = 0;
                        List<TextLine> messages = GameForm.Instance.players[GameForm.Instance.LocalPlayerNumber].Messages;
                        foreach (TextLine tl in messages)
                            if (tl.IsNew)
                                numNew++;
                        R.DrawTextBordered(numNew.ToString(), bounds.X + bounds.Width / 2 - 2, bounds.Y + bounds.Height / 2 - 6, 10000, 10000,
                    Configuration.ColorWhite, Configuration.ColorDarkRed, FontType.TinyBold, false);
                    }
                    break;

                case GameSmallButtonType.FilterGalaxy:
                    // Defaults to the All label, which also covers any filter without a case.
                    string filter = Language.BFilterAll;
                    switch (GameForm.Instance.GalaxyFilter)
                    {
                        case GalaxyDisplayFilter.My: filter = Language.BFilterMy; break;
                        case GalaxyDisplayFilter.MyAndAllied: filter = Language.BFilterTeam; break;
                        case GalaxyDisplayFilter.Allied: filter = Language.BFilterAllied; break;
                        case GalaxyDisplayFilter.MobileMilitary: filter = Language.BFilterMilitary; break;
                    }
                    R.DrawTextBordered(filter, bounds.X + 5, bounds.Y + 4, 10000, 10000,
                        Configuration.ColorWhite, Configuration.ColorBlack, FontType.MediumInfo, false);
                    break;

                case GameSmallButtonType.DisplayMinimap:
                    // A minimap mode without a case leaves the text empty, so nothing is drawn.
                    string mmText = "";
                    MiniMapDisplayMode effective = GameForm.Instance.MiniMapDisplayEffective;
                    switch (effective)
                    {
                        case MiniMapDisplayMode.ResourcesAndWormholes: mmText = Language.BMinimapResWorm; break;
                        case MiniMapDisplayMode.MilitaryShips: mmText = Language.BMinimapMilitary; break;
                        case MiniMapDisplayMode.EnemyShips: mmText = Language.BMinimapEnemy; break;
                        case MiniMapDisplayMode.Normal: mmText = Language.BMinimapNormal; break;
                    }
                    if (mmText != "")
                        R.DrawTextBordered(mmText, bounds.X + bounds.Width / 2 - 6, bounds.Y + 10, 10000, 10000,
                            Configuration.ColorWhite, Configuration.ColorDarkSlateGray, FontType.TinyBold, false);
                    break;

                case GameSmallButtonType.Unused1:
                    break;
            }
            #endregion
            // Do mouseover
            if (hasMouseOver)
            {
                // The tooltip is drawn only when HasMouseOver last found the pointer here and the
                // caller asked for it in this pass.
                if (AlsoRenderMouseover)
                    RenderTypeMouseOver(R);
            }
        }

        public void RenderTypeMouseOver(Direct3DRenderer R)
        {
            // Skipped while the popup list is open, so no tooltip is drawn over it.
            if (GameForm.Instance.PopupListbox.IsVisible) return;
            switch (Type)
            {
                case GameSmallButtonType.Message:
                case GameSmallButtonType.MessageGalaxy:
                    // With at least one message, the message list replaces the tooltip; with none,
                    // the ordinary PopupText is drawn.
                    Player p = GameForm.Instance.players[GameForm.Instance.LocalPlayerNumber];
                    if (p.Messages.Count > 0)
                    {
                        RenderMessagesMouseOver(R, p);
                        return;
                    }
                    break;
					
                case GameSmallButtonType.TotalsGalaxy:
                    int myPlanets = 0;
                    int alliedPlanets = 0;
                    int enemyPlanets = 0;
                    int hmyPlanets = 0;
                    int halliedPlanets = 0;
                    int totalUnits = 0;
                    int totalAlliedUnits = 0;
                    int totalEnemyUnits = 0;
                    // Counts come from each planet's rollup for the local player, indexed by the
                    // local player number.
                    int pn = GameForm.Instance.LocalPlayerNumber;
                    foreach (Planet p2 in GameForm.Instance.planets)
                    {
                        PlanetUnitRollup r = p2.Units[pn];
                        totalUnits += r.Units.Count;
                        totalAlliedUnits += r.AlliedUnits.Count;
                        totalEnemyUnits += r.EnemyUnits.Count;
                        // A planet with a negative ControllingPlayer adds to the unit totals but
                        // to no planet count.
                        if (p2.ControllingPlayer >= 0)
                        {
                            if (p2.ControllingPlayer == pn)
                                myPlanets++;
                            if (Player.AreSameTeam(p2.ControllingPlayer, pn))
                            {
                                alliedPlanets++;
                                if (p2.PlayerHomePlanet == p2.ControllingPlayer) halliedPlanets++;
                            }
                            else
                            {
                                enemyPlanets++;
                                if (p2.PlayerHomePlanet == p2.ControllingPlayer) hmyPlanets++;
                            }
                        }
                    }
                    // The allied planet and unit figures shown are the allied totals minus the
                    // player's own totals. Example: an allied count of 8 with 5 own planets shows
                    // 3.
                    totalAlliedUnits -= totalUnits;
                    alliedPlanets -= myPlanets;

                    #region More stats
                    // The ship tree name falls back to ??? for a difficulty without a case.
                    string shipTree = "???";
                    switch (GameForm.Instance.Options.AvailableShips)
                    {
                        case ShipDifficulty.Normal: shipTree = Language.Current.GetValue("TNormalShips"); break;
                        case ShipDifficulty.Simple: shipTree = Language.Current.GetValue("TSimpleShips"); break;
                        case ShipDifficulty.Complex: shipTree = Language.Current.GetValue("TComplexShips"); break;
                    }
                    // AI modifiers and minor factions are joined with commas in dictionary key
                    // order; an empty dictionary gives an empty string.
                    string aiModList = "";
                    foreach (AIModifier am in GameForm.Instance.Options.AIMods.Keys)
                    {
                        if (aiModList != "") aiModList += ", ";
                        aiModList += Language.CurrentAIMods.GetValue(am.ToString());
                    }
                    string minorFactions = "";
                    foreach (AIMinorFaction mf in GameForm.Instance.Options.AIMinorFactions.Keys)
                    {
                        if (minorFactions != "") minorFactions += ", ";
                        minorFactions += Language.CurrentMinorFactions.GetValue(mf.ToString());
                    }
					
                    // The full text is rebuilt and remeasured on every hover render, so the
                    // placement below uses its current size.
                    PopupText = Language.DTotals1 + myPlanets + Language.DTotals2 + alliedPlanets + Language.DTotals3 + enemyPlanets +
                        Language.DTotals4 + totalUnits.ToString("#,##0") + Language.DTotals5 + totalAlliedUnits.ToString("#,##0") + Language.DTotals6 + totalEnemyUnits.ToString("#,##0") + 
						Language.DTotals7 + GameForm.Instance.MapRandomSeed + " / " + Language.CurrentMapStyles.GetValue(GameForm.Instance.Options.MapStyle.ToString())
						+ " / " + shipTree + Language.DTotals8 + GameForm.Instance.Options.EnableCheats +
						Language.DTotals8a + GameForm.Instance.Options.AutoAIProgressAmount + " / " + GameForm.Instance.Options.AutoAIProgressMinutes
						+ Language.DTotals9 + aiModList + Language.DTotalsMF + minorFactions + Language.DTotals10 + 
						GameForm.Instance.Options.GetDisabledShipTypesString() + Language.DTotals11 + GameForm.Instance.Options.GetExpansionsString();
                    PopupTextSize = R.MeasureText(PopupText, FontType.MediumInfo);
                    #endregion
                    break;
            }
            // The box is centred vertically on the button and is not raised above the button's
            // top. It is also kept 80 px clear of the viewport bottom. Example: Y 100, height 23
            // and text height 60 give 100 + (23-60)/2 = 82, raised to 100.
            if (PopupText != "")
            {
                int textY = bounds.Y + (bounds.Height - PopupTextSize.Height) / 2, textX = bounds.X;
                if (textY < bounds.Y)
                    textY = bounds.Y; if (textY + PopupTextSize.Height > Direct3DWrapper.ViewportBaseHeight - 80)
                    textY = Direct3DWrapper.ViewportBaseHeight - 80 - PopupTextSize.Height;
                // The box opens to the right of buttons within 100 px of the left edge, and to the
                // left of all others.
                if (textX < 100)
                    textX = bounds.Right + 10;
                else
                    textX = textX - 10 - PopupTextSize.Width;

                // The background is one horizontal line drawn in the shared translucent gray
                // PopupBGColor. Its thickness is half the text height, and it is drawn at the
                // text's vertical middle.
                float width = (float)PopupTextSize.Height / 2;
                R.DrawLineHorizontal(textX, textX + PopupTextSize.Width, textY + (int)width, width, PopupBGColor, false);
                R.DrawTextBordered(PopupText, textX, textY, 10000, 10000,
                    Configuration.ColorWhite, Configuration.ColorDarkSlateGray, FontType.MediumInfo, false);
            }
        }
        
        /// <summary>
        /// Drawing this list counts as reading it: each message shown loses IsNew, and any message
        /// without a display time gets DisplayUntil ten seconds from now.
        /// </summary>
        private void RenderMessagesMouseOver(Direct3DRenderer R, Player localPlayer)
        {
            // Box size: the width is the widest line plus 20 px, and the height is the sum of the
            // line heights.
            Size size = new Size(0, 0);
            foreach (TextLine tl in localPlayer.Messages)
            {
                if (tl.TextSize.Width > size.Width)
                    size.Width = tl.TextSize.Width;
                size.Height += tl.TextSize.Height;
            }
            size.Width += 20;
            int textY = bounds.Y, textX = bounds.X;
            // The minimap message button always draws its list at Y 44. The galaxy button starts
            // at its own top and is raised to stay 65 px above the viewport bottom. Example:
            // bounds.Y 700 with three 14 px lines (42) in a 768 px viewport gives 742 > 703, so Y
            // becomes 661.
            if (Type == GameSmallButtonType.Message)
                textY = 44;
            else
            {
                int totalHeight = 0;
                foreach (TextLine tl in localPlayer.Messages)
                    totalHeight += tl.TextSize.Height;
                if (textY + totalHeight > Direct3DWrapper.ViewportBaseHeight - 65)
                    textY = Direct3DWrapper.ViewportBaseHeight - 65 - totalHeight;
            }
            // Uses the same side rule as the tooltip: right of buttons near the left edge, left of
            // the others.
            if (textX < 100)
                textX = bounds.Right + 10;
            else
                textX = textX - 10 - size.Width;

            float width = (float)size.Height / 2;
            R.DrawLineHorizontal(textX, textX + size.Width, textY + (int)width, width, Configuration.ColorMessageBG, false);
            foreach (TextLine tl in localPlayer.Messages)
            {
                tl.Render(R, textX, textY);
                textY += tl.TextSize.Height;
                if (tl.IsNew)
                    tl.IsNew = false;
                if (!tl.IsDisplayUntilSet)
                {
                    tl.DisplayUntil = DateTime.Now.AddSeconds(10);
                    tl.IsDisplayUntilSet = true;
                }
            }
        }

        /// <summary>
        /// Sends a ToggleCombatStyle command through RequestGameCommand. Its data is 1 when the
        /// current style is Normal and 0 otherwise, followed by the local player number. The style
        /// itself is not changed here, and the button's image changes only when InitializeType runs
        /// again.
        /// </summary>
        private void CombatStyleCallback(object sender, EventArgs e)
        {
            GameCommand gmd = GameCommand.Create(GameCommandType.ToggleCombatStyle, false);
            gmd.Fill(new object[] { GameForm.Instance.Options.CurrentCombatStyle == CombatStyle.Normal ? 1 : 0,
                GameForm.Instance.LocalPlayerNumber });
            GameForm.Instance.RequestGameCommand(gmd);
        }

		/// <summary>
		/// Packed ARGB value of a gray at alpha 180, shared by every button's tooltip background.
		/// </summary>
		static int PopupBGColor = Color.FromArgb(180, 80, 80, 80).ToArgb();
    }
}
