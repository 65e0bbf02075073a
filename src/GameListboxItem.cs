using System.Collections.Generic;
using System.Drawing;

namespace AIWar
{
    /// <summary>
    /// One line of the popup listbox (GameForm.PopupListbox): its text, and what choosing it does with its Value
    /// (a GalaxyDisplayMode, GalaxyDisplayFilter, MiniMapDisplayMode, ShipType, ForegroundObjectType or player number, by Type).
    /// </summary>
    public class GameListboxItem
    {
        private static int EvenItemColor = Color.FromArgb(60, 40, 90, 40).ToArgb();

        public ListboxItemType Type;
        public object Value;
        /// <summary>The small button that opened the list (null for the HUD buttons); it is told when the mode it shows changed.</summary>
        public GameSmallButton Owner;
        public string Text;
        public int TextWidth;

        public GameListboxItem(ListboxItemType Type, object Value, GameSmallButton Owner, string Text)
        {
            this.Type = Type;
            this.Value = Value;
            this.Owner = Owner;
            this.Text = Text;
            TextWidth = GameForm.Instance.renderer.MeasureText(Text, FontType.SmallInfo).Width;
        }

        /// <summary>
        /// Does what choosing the item means (a right click only closes the list). Returns true when the list should close.
        /// </summary>
        public bool DoTypeClicked(bool IsLeftClick)
        {
            GameForm game = GameForm.Instance;
            if (!IsLeftClick)
            {
                return true;
            }
            switch (Type)
            {
                case ListboxItemType.ChangeGalaxyDisplay:
                    game.GalaxyDisplay = (GalaxyDisplayMode)Value;
                    game.GameSettings.LastGalaxyDisplay = game.GalaxyDisplay;
                    game.GameSettings.SaveToDisk();
                    break;
                case ListboxItemType.ChangeGalaxyFilter:
                    game.GalaxyFilter = (GalaxyDisplayFilter)Value;
                    game.GameSettings.LastGalaxyFilter = game.GalaxyFilter;
                    game.GameSettings.SaveToDisk();
                    break;
                case ListboxItemType.GalaxyFindMobileMilitary:
                    game.GalaxyFilter = GalaxyDisplayFilter.MobileMilitary;
                    break;
                case ListboxItemType.ChangeMinimapDisplay:
                    game.MiniMapDisplay = (MiniMapDisplayMode)Value;
                    break;
                case ListboxItemType.GalaxyFindShipType:
                    game.IsFindByShipShipType = true;
                    game.FindShipShipType = (ShipType)Value;
                    game.InputMode = InputMode.FindShips;
                    break;
                case ListboxItemType.SelectShipType:
                    foreach (ForegroundObject fg in game.CurrentPlanet.FgPlayerUnits)
                    {
                        if (fg.IsSelected && fg.Type != (ForegroundObjectType)Value)
                        {
                            fg.IsSelected = false;
                        }
                    }
                    game.OnSelectionChanged();
                    break;
                case ListboxItemType.GiftShips:
                    foreach (ForegroundObject fg in new List<ForegroundObject>(game.selectedObjs))
                    {
                        if (fg.CanBeSelected && fg.UnitData.CanGive)
                        {
                            GameCommand gc = GameCommand.Create(GameCommandType.GiveUnits, false);
                            gc.Fill(0, fg.FGObjectNumber, (int)Value);
                            game.RequestGameCommand(gc);
                        }
                    }
                    break;
            }
            if (Owner != null && game.renderer != null)
            {
                Owner.InitializeType(game.renderer);
            }
            return true;
        }

        /// <summary>
        /// Draws the line at Point (its top left), Width wide: every other line on a lighter band, the line under the cursor in yellow.
        /// </summary>
        public void Render(Direct3DRenderer R, Point Point, bool IsEvenItem, int Width)
        {
            if (IsEvenItem)
            {
                R.DrawLineHorizontal(Point.X - 2, Point.X + Width + 2, Point.Y + GameListbox.ITEM_HEIGHT / 2, GameListbox.ITEM_HEIGHT / 2, EvenItemColor, false);
            }
            bool isUnderCursor = new Rectangle(Point.X, Point.Y, Width, GameListbox.ITEM_HEIGHT).Contains(GameForm.Instance.CursorPosition);
            R.DrawTextBordered(Text, Point.X, Point.Y, 10000, 10000, isUnderCursor ? Configuration.ColorYellow : Configuration.ColorWhite,
                Configuration.ColorDarkGreen, FontType.SmallInfo, false);
        }
    }
}
