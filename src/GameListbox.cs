using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Net.Sockets;
using SlimDX;

namespace AIWar
{
    /// <summary>
    /// Popup list that grows upward: its bottom edge sits at popupPosition.Y and each item takes
    /// ITEM_HEIGHT pixels above it. Fill it with StartAddingItems, then AddItem, then
    /// EndAddingItems.
    /// </summary>
    public class GameListbox
    {
        public const int ITEM_HEIGHT = 16;
        public string Title = "";
        private System.Drawing.Rectangle bounds;
        private System.Drawing.Point popupPosition;
        public bool IsVisible;
        public int TitleWidth;
        public IGameButton ButtonThatSpawnedThisListbox;
        public List<GameListboxItem> Items;

        public GameListbox()
        {
            Items = new List<GameListboxItem>();
        }
        public System.Drawing.Rectangle Bounds
        {
            get
            {
                return bounds;
            }
        }
        public void RecalculateBounds() // Call when your add or remove an item
        {
            int MaxWidth = TitleWidth;
            foreach (GameListboxItem item in Items)
            {
                if (item.TextWidth > MaxWidth)
                    MaxWidth = item.TextWidth;
            }
            // The height is Items.Count * ITEM_HEIGHT and the top sits that far above the popup
            // point. The width is the widest item text or the title. With 3 items popped up at
            // (100, 500), this gives Y 452 and height 48.
            bounds = new System.Drawing.Rectangle(popupPosition.X, popupPosition.Y - (Items.Count) * ITEM_HEIGHT, MaxWidth, (Items.Count) * ITEM_HEIGHT);
        }
        public void StartAddingItems(string Title, IGameButton SpawningButton) // Call this before you add any items. It will clear the listbox.
        {
            StartAddingItems(Title, true, SpawningButton);
        }
        public void StartAddingItems(string Title, bool ClearSelected, IGameButton SpawningButton) // Call this before you add any items. It will clear the listbox.
        {
            // Deselection only touches player units on the current planet, and is skipped when
            // there is no current planet.
            if (ClearSelected)
                if (GameForm.Instance.CurrentPlanet != null)
                    foreach (ForegroundObject u in GameForm.Instance.CurrentPlanet.FgPlayerUnits)
                        u.IsSelected = false;
            ClearItems();
            this.Title = Title;
            TitleWidth = GameForm.Instance.renderer.MeasureText(this.Title, FontType.SmallInfo).Width;
            ButtonThatSpawnedThisListbox = SpawningButton;
        }
        public void ClearItems()
        {
            // Clearing also hides the listbox, so it stays hidden until EndAddingItems.
            IsVisible = false;
            Items.Clear();
        }
        public void AddItem(GameListboxItem Item) // Call this after you call StartAddingItems and before you call EndAddingItems
        {
            // Once there are 36 items, further adds are dropped. Inserting at the front makes the
            // last added item Items[0], the bottom row, so rows read top to bottom in the order
            // they were added.
            if (Items.Count > 35)
                return;
            Items.Insert(0, Item);
        }
        public void EndAddingItems(System.Drawing.Point PopupPosition) // Call this after you're done calling AddItem...
        {
            popupPosition = PopupPosition;
            RecalculateBounds();
            IsVisible = true;
        }
        /// <summary>
        /// Returns true if the listbox was clicked at least partially, even if there was no item right there. If a single item was clicked, then its 
        /// action is done (or a pop-up window is displayed or whatever), then the listbox is cleared
        /// </summary>
        /// <param name="MousePoint">MousePos</param>
        /// <param name="IsLeftClick">True if left, false if right</param>
        /// <returns>True if the listbox was clicked at least partially, even if there was no item right there. If a single item was clicked, then its action is done (or a pop-up window is displayed or whatever), then the listbox is cleared</returns>
        public bool IsClicked(System.Drawing.Point MousePoint, bool IsLeftClick)
        {
            if (!IsVisible)
                return false;
            if (!Bounds.Contains(MousePoint))
                return false;
            // Y counts upward from the bottom edge, as Render draws: 5 px above popupPosition
            // gives Index 0, the bottom row.
            int Y = popupPosition.Y - MousePoint.Y;
            int Index = Y / ITEM_HEIGHT;
            if (Index < 0 || Index >= Items.Count)
                return false;
            // The listbox only closes when the item reports the click as done; either way the
            // click is consumed.
            if (Items[Index].DoTypeClicked(IsLeftClick))
                ClearItems();

            return true;
        }
        public bool HasMouseOver(System.Drawing.Point MousePoint)
        {
            if (!IsVisible)
                return false;
            if (!Bounds.Contains(MousePoint))
                return false;
            return true;
        }
        static int ListboxBackgroundColor = System.Drawing.Color.FromArgb(220, 10, 50, 10).ToArgb();
        
        public void Render(Direct3DRenderer R)
        {
            if (!IsVisible)
                return;
            System.Drawing.Rectangle BoundsCopy = Bounds;
            // This clamp moves popupPosition and bounds themselves, so hit tests after a render
            // use the clamped position. The bottom edge is kept 80 px above the base viewport
            // height.
            if (BoundsCopy.Bottom > Direct3DWrapper.ViewportBaseHeight - 80)
            {
                popupPosition.Y = Direct3DWrapper.ViewportBaseHeight - 80;
                bounds.Y = popupPosition.Y - bounds.Height;
            }
            int DashYAdjustment = (bounds.Height / 2) - 1;
            R.DrawLineHorizontal(Bounds.X - 2, Bounds.Right + 2, Bounds.Y + DashYAdjustment, (Bounds.Height + 4) / 2, ListboxBackgroundColor, false);
            R.DrawTextBordered(Title, bounds.X, bounds.Y - ITEM_HEIGHT, 10000, 10000, Configuration.ColorWhite, Configuration.ColorDarkGreen, FontType.SmallInfo, false);

            System.Drawing.Point RenderPoint = popupPosition;
            bool IsEvenItem = false;
            foreach (GameListboxItem item in Items)
            {
                RenderPoint.Y = RenderPoint.Y - ITEM_HEIGHT;
                item.Render(R, RenderPoint, IsEvenItem, bounds.Width);
                IsEvenItem = !IsEvenItem;
            }
        }
    }
}
