/*
 * Draws and handles one square of the HUD button grid. Bounds turns Row and Column into a screen
 * square. IsClicked hit-tests that square, runs DoTypeClicked and plays the tab sound. Render
 * picks an image, a label and a text color from Type and the current game state. Shared changes
 * such as queue edits, toggles and research go out through GameForm.RequestGameCommand as
 * GameCommands built by the private Create. Selection, popup lists, placement mode and row
 * switching act on GameForm directly. The static techAnimator is made by the first constructor
 * call that finds its first frame, and every button shares it.
 */
using System.Collections.Generic;
using System.Drawing;

namespace AIWar
{
    /// <summary>
    /// One square of the HUD button rows (GameForm.ButtonRows; row 0 is the bottom row, the rows above show what the selected
    /// constructors build or what can be researched). A click asks for the GameCommand its Type stands for.
    /// BuyType, BuyCategory and TechType say what a BuyType, BuyTypeCategory, TechType or TechTypeCategory button is about.
    /// </summary>
    public class GameButton : IGameButton
    {
        /// <summary>
        /// Grid pitch in pixels. Bounds draws each square 2 pixels smaller (38 by 38), which leaves
        /// a 2-pixel gap between neighbouring buttons.
        /// </summary>
        public const int BUTTON_SIZE = 40;
        /// <summary>Animations the buttons share (the tech button's), stepped once a cycle by RunNextCycle.</summary>
        public static List<OtherAnimator> ButtonAnimators = new List<OtherAnimator>();
        /// <summary>
        /// Stays null until a constructor finds the first animation frame, so later constructors
        /// keep checking until then. Render shows its current image on the Tech button instead of a
        /// static image.
        /// </summary>
        private static OtherAnimator techAnimator;

        /// <summary>
        /// Counted from the bottom: Row 0 sits lowest on the screen and higher rows stack upward
        /// (see Bounds).
        /// </summary>
        public int Row;
        public int Column;
        /// <summary>
        /// None marks an empty slot: IsVisible is false, so clicks pass through and nothing is
        /// drawn.
        /// </summary>
        public GameButtonType Type;
        public ForegroundObjectType BuyType;
        public BuyCategory BuyCategory;
        public TechType TechType;
        /// <summary>
        /// Render tints the image yellow while this is true and white otherwise.
        /// </summary>
        public bool HasMouseOver;

        public GameButton(int Row, int Column, GameButtonType Type)
        {
            this.Row = Row;
            this.Column = Column;
            this.Type = Type;
            // The frame lookup runs on each construction until it succeeds. Once the animator
            // exists, the null test skips the lookup.
            if (techAnimator == null && GameForm.Instance.GetGameImage("Tech\\Animation\\1") != null)
            {
                techAnimator = new OtherAnimator("Tech\\Animation\\", 3, 3, false);
                ButtonAnimators.Add(techAnimator);
            }
        }

        public Rectangle Bounds
        {
            get
            {
                // X steps right from an 8-pixel margin, and Y counts up from 8 pixels above the
                // viewport's base height. Example: Row 0, Column 2 gives X = 8 + 80 = 88 and Y =
                // ViewportBaseHeight - 48, so the 38-pixel square ends 10 pixels above the base
                // height.
                return new Rectangle(8 + Column * BUTTON_SIZE, Direct3DWrapper.ViewportBaseHeight - 8 - (Row + 1) * BUTTON_SIZE, BUTTON_SIZE - 2, BUTTON_SIZE - 2);
            }
        }

        public bool IsVisible
        {
            get
            {
                return Type != GameButtonType.None;
            }
        }

        /// <summary>
        /// Returns true when the click landed on a visible button, which then acts and plays the
        /// tab sound. Returns false when the click missed or the slot is empty.
        /// </summary>
        public bool IsClicked(Point MousePoint, bool IsLeftClick)
        {
            if (!IsVisible || !Bounds.Contains(MousePoint))
            {
                return false;
            }
            DoTypeClicked(IsLeftClick, true);
            GameForm.Instance.PlaySound("TabChange", SoundType.Interface);
            return true;
        }

        /// <summary>
        /// The button's job: toggles go to every machine as commands, menus and selection stay local.
        /// Buying: left click queues one more (Shift five, Ctrl ten), right click one less; a structure is placed by hand instead.
        /// </summary>
        public void DoTypeClicked(bool IsLeftClick, bool IsPlayerClick)
        {
            GameForm game = GameForm.Instance;
            Player player = game.players[game.LocalPlayerNumber];
            // Fetched once for every case. The queue buttons act on all of these constructors but
            // read their current state from the first one.
            List<ForegroundObject> constructors = game.GetSelectedConstructors();
            switch (Type)
            {
                case GameButtonType.PauseAll:
                    // The command carries the new value, the opposite of what the local player has
                    // now, rather than a toggle. Executing it anywhere therefore sets the same
                    // state.
                    game.RequestGameCommand(Create(GameCommandType.PauseAllConstructors, player.Number, player.PauseAllConstructors ? 0 : 1));
                    break;
                case GameButtonType.MoveStyle:
                    game.RequestGameCommand(Create(GameCommandType.ToggleMoveStyle, player.Number, player.IsShipMovementGrouped ? 0 : 1));
                    break;
                case GameButtonType.ShipColony:
                case GameButtonType.ShipCommand:
                case GameButtonType.ShipEngineer:
                case GameButtonType.ShipManufactory:
                case GameButtonType.ShipMobileBuilder:
                case GameButtonType.ShipScience:
                case GameButtonType.ShipScouts:
                case GameButtonType.ShipSpaceDock:
                case GameButtonType.Reactors:
                    // Selects every selectable unit of the button's kind on the planet being
                    // viewed. Without Shift, every other unit is deselected, and so is any
                    // matching unit that can't be selected. With Shift those units keep their
                    // selection, so the kind is added to it.
                    foreach (ForegroundObject fg in game.CurrentPlanet.FgPlayerUnits)
                    {
                        if (fg.CanBeSelected && IsOfShipButton(fg))
                        {
                            fg.IsSelected = true;
                        }
                        else if (!DirectInputWrapper.KeyDownShift)
                        {
                            fg.IsSelected = false;
                        }
                    }
                    // Called once, after every flag on the planet has been set.
                    game.OnSelectionChanged();
                    break;
                case GameButtonType.LowPower:
                    {
                        // Starts true and stays true only while every selected object has its buy
                        // queue disabled. In that case the click enables all of them; if any queue
                        // is running, the click disables all. Example: two objects selected, one
                        // running, sends 0 and both stop. With nothing selected, no command is
                        // sent.
                        bool allLowPower = true;
                        foreach (ForegroundObject fg in game.selectedObjs)
                        {
                            allLowPower &= !fg.IsBuyQueueEnabled;
                        }
                        if (game.selectedObjs.Count > 0)
                        {
                            game.RequestGameCommand(Create(GameCommandType.SetBuyQueueEnabled, GameForm.JoinNumbers(game.selectedObjs), allLowPower ? 1 : 0));
                        }
                    }
                    break;
                case GameButtonType.Unload:
                    // An empty selection joins to an empty list, which GameCommand's GetUnits
                    // reads as no units, so the command does nothing.
                    game.RequestGameCommand(Create(GameCommandType.UnloadTransport, GameForm.JoinNumbers(game.selectedObjs)));
                    break;
                case GameButtonType.Selected:
                    game.PopupListbox.StartAddingItems(Language.SelectedShips, false, this);
                    {
                        // Used as a set of types already listed, so three selected ships of one
                        // type give one entry.
                        Dictionary<ForegroundObjectType, bool> listed = new Dictionary<ForegroundObjectType, bool>();
                        foreach (ForegroundObject fg in game.selectedObjs)
                        {
                            if (!listed.ContainsKey(fg.Type))
                            {
                                listed[fg.Type] = true;
                                game.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.SelectShipType, fg.Type, null, fg.UnitData.TypeName));
                            }
                        }
                    }
                    // The popup is anchored at the button's left edge, 4 pixels above its top.
                    game.PopupListbox.EndAddingItems(new Point(Bounds.X, Bounds.Y - 4));
                    break;
                case GameButtonType.Give:
                    game.PopupListbox.StartAddingItems(Language.GiveShipsA, false, this);
                    foreach (Player p in game.players)
                    {
                        // Only other human players on the local player's team are offered.
                        // GiveUnits checks the same team and human-player rules again when it
                        // executes.
                        if (p.Type == PlayerType.Player && p.Number != player.Number && Player.AreSameTeam(p.Number, player.Number))
                        {
                            game.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.GiftShips, p.Number, null, Language.GiveShipsB + p.Name));
                        }
                    }
                    game.PopupListbox.EndAddingItems(new Point(Bounds.X, Bounds.Y - 4));
                    break;
                case GameButtonType.Tech:
                case GameButtonType.Buy:
                    // Tech and Buy switch the upper rows between research and building, and
                    // UpdateButtonRows rebuilds the rows to match.
                    game.ShowTechButtons = Type == GameButtonType.Tech;
                    game.UpdateButtonRows();
                    break;
                case GameButtonType.TechTypeCategory:
                    // Remembers which tech category is open. Render draws the label of this
                    // category in yellow.
                    game.LastTechType = TechType;
                    game.UpdateButtonRows();
                    break;
                case GameButtonType.TechType:
                    // Right clicks on a tech are ignored. Cost, prerequisite and expansion are
                    // checked when ResearchTech executes, not here.
                    if (IsLeftClick)
                    {
                        game.RequestGameCommand(Create(GameCommandType.ResearchTech, player.Number, (int)TechType));
                    }
                    break;
                case GameButtonType.BuyTypeCategory:
                    if (constructors.Count > 0)
                    {
                        // The chosen category is stored per buy group, keyed by the group of the
                        // first selected constructor.
                        game.LastBuyGroupCategories[GameForm.GetBuyGroup(constructors[0])] = BuyCategory;
                        game.UpdateButtonRows();
                    }
                    break;
                case GameButtonType.BuyType:
                    if (constructors.Count == 0)
                    {
                        break;
                    }
                    // A left click on a type that can't move (MoveSpeed 0 or less) enters
                    // placement mode, so the player puts it down by hand. A right click on such a
                    // type still lowers the queue below.
                    if (IsLeftClick && player.UnitTypes[BuyType].MoveSpeed <= 0)
                    {
                        game.ShipPlacementModeType = BuyType;
                        game.InputMode = InputMode.ShipPlacement;
                        break;
                    }
                    // Ctrl wins over Shift. Example: a Ctrl+Shift left click adds 10, and a Shift
                    // right click removes 5.
                    int amount = DirectInputWrapper.KeyDownControl ? 10 : DirectInputWrapper.KeyDownShift ? 5 : 1;
                    game.RequestGameCommand(Create(GameCommandType.AdjustBuyQueue, GameForm.JoinNumbers(constructors), (int)BuyType, IsLeftClick ? amount : -amount));
                    break;
                case GameButtonType.BuyQueuePlayPause:
                case GameButtonType.ProductionPlayPause:
                    if (constructors.Count > 0)
                    {
                        // All selected constructors are set to the opposite of the first one's
                        // state. Example: if the first is paused and the second is running, both
                        // are enabled.
                        game.RequestGameCommand(Create(GameCommandType.SetBuyQueueEnabled, GameForm.JoinNumbers(constructors), constructors[0].IsBuyQueueEnabled ? 0 : 1));
                    }
                    break;
                case GameButtonType.BuyQueueType:
                    if (constructors.Count > 0)
                    {
                        game.RequestGameCommand(Create(GameCommandType.SetBuyQueueLooping, GameForm.JoinNumbers(constructors), constructors[0].IsBuyQueueLooping ? 0 : 1));
                    }
                    break;
                case GameButtonType.BuyQueueReset:
                    if (constructors.Count > 0)
                    {
                        game.RequestGameCommand(Create(GameCommandType.ClearBuyQueue, GameForm.JoinNumbers(constructors)));
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds a non-AI command (AICommand 0) whose Data holds the given values in order, turned
        /// into strings by Fill.
        /// </summary>
        private static GameCommand Create(GameCommandType Type, params object[] Data)
        {
            GameCommand gc = GameCommand.Create(Type, false);
            gc.Fill(Data);
            return gc;
        }

        /// <summary>
        /// Whether the unit is one of those a ship button of row 0 selects.
        /// </summary>
        private bool IsOfShipButton(ForegroundObject fg)
        {
            // Four kinds match by the ShipType in the unit data, and the rest match by exact
            // object types, one to three per button. Any other button type matches nothing.
            switch (Type)
            {
                case GameButtonType.ShipColony:
                    return fg.UnitData.ShipType == ShipType.Colony_Ship;
                case GameButtonType.ShipCommand:
                    return fg.UnitData.ShipType == ShipType.Command_Station;
                case GameButtonType.ShipEngineer:
                    return fg.UnitData.ShipType == ShipType.Engineer;
                case GameButtonType.ShipScouts:
                    return fg.UnitData.ShipType == ShipType.Scout;
                case GameButtonType.ShipManufactory:
                    return fg.Type == ForegroundObjectType.MetalManufactory || fg.Type == ForegroundObjectType.CrystalManufactory;
                case GameButtonType.ShipMobileBuilder:
                    return fg.Type == ForegroundObjectType.MobileBuilder;
                case GameButtonType.ShipScience:
                    return fg.Type == ForegroundObjectType.ScienceLab || fg.Type == ForegroundObjectType.ScienceLabII;
                case GameButtonType.ShipSpaceDock:
                    return fg.Type == ForegroundObjectType.SpaceDock || fg.Type == ForegroundObjectType.MercenarySpaceDock;
                case GameButtonType.Reactors:
                    return fg.Type == ForegroundObjectType.EnergyReactor || fg.Type == ForegroundObjectType.EnergyReactorII || fg.Type == ForegroundObjectType.EnergyReactorIII;
            }
            return false;
        }

        /// <summary>
        /// The button's image and label: counts for the ship buttons, names for what can be bought or researched,
        /// how many are queued on the selected constructors.
        /// </summary>
        public void Render(Direct3DRenderer R)
        {
            if (!IsVisible)
            {
                return;
            }
            GameForm game = GameForm.Instance;
            Player player = game.players[game.LocalPlayerNumber];
            // Defaults for buttons that set none of their own. Tech and Buy both keep this blank
            // image.
            string image = "ButtonBuyBlank";
            string text = "";
            int color = Configuration.ColorWhite;
            switch (Type)
            {
                case GameButtonType.PauseAll:
                    image = "ButtonPauseAll";
                    text = player.PauseAllConstructors ? Language.PauseAllButton2 : Language.PauseAllButton1;
                    break;
                case GameButtonType.MoveStyle:
                    image = player.IsShipMovementGrouped ? "ButtonMoveGroup" : "ButtonMoveLone";
                    text = player.IsShipMovementGrouped ? Language.GroupButton : Language.LoneButton;
                    break;
                case GameButtonType.ShipColony: image = "ButtonColony"; break;
                case GameButtonType.ShipCommand: image = "ButtonCommand"; break;
                case GameButtonType.ShipEngineer: image = "ButtonEngineer"; break;
                case GameButtonType.ShipManufactory: image = "ButtonManufactory"; break;
                case GameButtonType.ShipMobileBuilder: image = "ButtonMobileBuilder"; break;
                case GameButtonType.ShipScience: image = "ButtonScience"; break;
                case GameButtonType.ShipScouts: image = "ButtonScouts"; break;
                case GameButtonType.ShipSpaceDock: image = "ButtonSpaceDock"; break;
                case GameButtonType.Reactors: image = "ButtonReactors"; break;
                case GameButtonType.LowPower: image = "ButtonLowPower"; break;
                case GameButtonType.Unload: image = "ButtonUnload"; text = Language.UnloadButton; break;
                case GameButtonType.Give: image = "GiveButton"; text = Language.GiveButton; break;
                case GameButtonType.Selected: image = "ButtonSelected"; text = game.selectedObjs.Count.ToString(); break;
                case GameButtonType.BuyQueueReset: image = "BuyQueueReset"; text = Language.ResetButton; break;
                case GameButtonType.BuyQueueType:
                case GameButtonType.BuyQueuePlayPause:
                case GameButtonType.ProductionPlayPause:
                    {
                        List<ForegroundObject> constructors = game.GetSelectedConstructors();
                        // The icons reflect the first selected constructor. With none selected,
                        // they show the Once and Pause images.
                        if (Type == GameButtonType.BuyQueueType)
                            image = constructors.Count > 0 && constructors[0].IsBuyQueueLooping ? "BuyQueueRepeat" : "BuyQueueOnce";
                        else
                            image = constructors.Count > 0 && !constructors[0].IsBuyQueueEnabled ? "BuyQueuePlay" : "BuyQueuePause";
                    }
                    break;
                case GameButtonType.Buy:
                    text = Language.DockBuildQ;
                    break;
                case GameButtonType.TechTypeCategory:
                case GameButtonType.TechType:
                    {
                        // A Tech is constructed on each draw to read its label and image name.
                        Tech tech = new Tech(TechType);
                        text = tech.ButtonText;
                        if (Type == GameButtonType.TechType)
                            image = "Tech\\" + tech.ImageName;
                        // A category turns yellow while it is the open one (LastTechType). A
                        // single tech turns yellow once the local player has unlocked it.
                        if (Type == GameButtonType.TechTypeCategory ? game.LastTechType == TechType : player.UnlockedTechTypes.ContainsKey(TechType))
                            color = Configuration.ColorYellow;
                    }
                    break;
                case GameButtonType.BuyTypeCategory:
                    text = DatabaseContent.BuyCategories[BuyCategory].ButtonText;
                    break;
                case GameButtonType.BuyType:
                    {
                        // Counts the units of this type still to build over all selected
                        // constructors, as scheduled minus built for each queue item. Example: one
                        // item of 5 scheduled with 2 built and one of 3 scheduled with 0 built
                        // give 6, so the label is the name followed by 6.
                        int queued = 0;
                        foreach (ForegroundObject fg in game.GetSelectedConstructors())
                            if (fg.BuyQueue != null)
                                foreach (BuyQueueItem item in fg.BuyQueue)
                                    if (item.TypeToBuild == BuyType)
                                        queued += item.NumberScheduled - item.NumberBuilt;
                        ForegroundUnitType unitType = player.UnitTypes[BuyType];
                        // An empty ButtonText falls back to the short name. The count is appended
                        // only when it is above zero.
                        text = (unitType.ButtonText != "" ? unitType.ButtonText : unitType.ShortName) + (queued > 0 ? " " + queued : "");
                    }
                    break;
            }
            Rectangle b = Bounds;
            // The Tech button shows the animator's current frame when the animator exists;
            // otherwise it shows the named image like every other button. A missing image skips
            // the drawing but not the label.
            GameImage gameImage = Type == GameButtonType.Tech && techAnimator != null ? techAnimator.Image : game.GetGameImage(image);
            if (gameImage != null)
            {
                // Scaled by button width over image width, e.g. 38 / 76 = 0.5 for a 76-pixel
                // image, so any image size fills the square.
                R.DrawImageScaled(gameImage, b.X, b.Y, 0, false, HasMouseOver ? Configuration.ColorYellow : Configuration.ColorWhite, Mat.Zero, (FInt)b.Width / gameImage.Width);
            }
            if (text != "")
            {
                // The label sits in a 14-pixel strip at the bottom of the square, inset 2 pixels
                // on each side.
                R.DrawTextBordered(text, b.X + 2, b.Bottom - 14, b.Width - 4, 14, color, Configuration.ColorBlack, FontType.TinyBold, false);
            }
        }
    }
}
