/*
 * Base for small draggable text windows drawn over the game. A static registry, filled by
 * Initialize with the alert and journal displays, receives render and mouse calls and forwards
 * them to the windows. Each window caches its measured sizes behind NeedsSizeRecalc, and Render
 * recomputes them lazily, so any change to the title, the lines or the minimized state must set
 * that flag. Mouse routing walks the registry backwards and stops at the first visible window that
 * contains the point, or that is being dragged during up and move events. Initialize must run
 * first, or the registry stays empty.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AIWar
{
    public abstract class FloatingInGameDisplay
    {
        /// <summary>
        /// Holds the displays in draw order; input checks them in reverse, so a later-added display
        /// is drawn on top and takes clicks first.
        /// </summary>
        private static readonly List<FloatingInGameDisplay> AllDisplays = new List<FloatingInGameDisplay>();

        public string Title
        {
            set
            {
                // Only a real change forces remeasurement on the next Render.
                if (title != value)
                {
                    NeedsSizeRecalc = true;
                    title = value;
                }
            }
            get
            {
                return title;
            }
        }
        private string title;
        private Size TitleSize;
        /// <summary>
        /// Only the first MaximumLinesToDisplay entries are measured and drawn; any further lines
        /// stay stored but unseen.
        /// </summary>
        private readonly List<string> TextLines = new List<string>();
        /// <summary>
        /// Parallel to TextLines up to the display limit; rebuilt only when NeedsSizeRecalc is set.
        /// </summary>
        private readonly List<Size> TextLineSizes = new List<Size>();
        private bool NeedsSizeRecalc;
        /// <summary>
        /// Protected, so a subclass can raise or lower the six-line cap.
        /// </summary>
        protected int MaximumLinesToDisplay = 6;
        private const int LINE_SPACING = 4;
        private const int DIVIDER_BAR_HEIGHT = 2;
        private const int WINDOW_PADDING = 4;
        protected bool ClearOnCtrlAltRightClick = true;
        protected bool ShowIfNoContents;
        /// <summary>
        /// Top-left corner of the window in game-window coordinates; mouse points are made relative
        /// to it.
        /// </summary>
        private int X, Y;
        private int WindowWidth, WindowHeight;
        public bool IsVisible
        {
            get
            {
                // An empty window counts as hidden unless ShowIfNoContents is set, whatever the
                // stored flag says.
                return this.isVisible && (ShowIfNoContents || TextLines.Count > 0);
            }
            set
            {
                this.isVisible = value;
            }
        }
        private bool isVisible;
        private bool Dragging;
        private Point DragStartPoint = new Point();
        private bool IsMinimized;

        protected FloatingInGameDisplay(string Title, int InitialX, int InitialY)
        {
            this.Title = Title;
            TitleSize = new Size();
            X = InitialX;
            Y = InitialY;
            NeedsSizeRecalc = true;
            // Starts hidden; ShowDisplay must be called before the window is drawn or takes input.
            IsVisible = false;
        }

        protected void AddTextLine(string NewTextLine, bool AddToFront)
        {
            if (AddToFront)
                TextLines.Insert(0, NewTextLine);
            else
                TextLines.Add(NewTextLine);
            NeedsSizeRecalc = true;
        }

        protected void ClearTextLines()
        {
            TextLines.Clear();
            NeedsSizeRecalc = true;
        }

        private bool WindowContainsPoint(Point Point)
        {
            // Edges count as inside. The test uses the size from the last Render, so before the
            // first Render the size is zero and only the exact corner hits.
            if (Point.X < X || Point.Y < Y)
                return false;
            if (Point.X > X + WindowWidth || Point.Y > Y + WindowHeight)
                return false;
            return true;
        }

        private Point OverallGameWindowPointToDisplayPoint(Point Point)
        {

            return new Point(Point.X - X, Point.Y - Y);
        }

        private bool TitleBarContainsPoint(Point Point)
        {
            // The point is display-relative and the caller has already found it inside the window,
            // so only Y is tested; the title bar covers the title height plus the top padding.
            if (Point.Y < TitleSize.Height + WINDOW_PADDING)
                return true;
            return false;
        }

        private void OnMouseDown_Instance(Point PointInDisplay, MouseButtons Buttons)
        {
            if (TitleBarContainsPoint(PointInDisplay))
            {
                if (Buttons == MouseButtons.Left)
                {
                    DragStartPoint = PointInDisplay;
                    Dragging = true;
                    return;
                }
                else if (Buttons == MouseButtons.Right)
                {
                    // Ctrl+Alt+right-click clears the lines when the subclass allows it; any other
                    // right-click on the title toggles minimized.
                    if (ClearOnCtrlAltRightClick && DirectInputWrapper.KeyDownAlt && DirectInputWrapper.KeyDownControl)
                        ClearTextLines();
                    else
                        IsMinimized = !IsMinimized;
                    // Both branches change the window height, so the sizes must be remeasured.
                    NeedsSizeRecalc = true;
                }
            }
        }

        private void OnMouseUp_Instance(Point PointInDisplay, MouseButtons Buttons)
        {
            // Only a left release ends a drag; other buttons leave it running.
            if (Buttons == MouseButtons.Left)
                Dragging = false;
        }

        private void OnMouseMove_Instance(Point PointInDisplay)
        {
            if (Dragging)
            {
                // DragStartPoint is display-relative and the window moves by the same offset, so
                // the grab point stays under the cursor without updating DragStartPoint. For
                // example, grab at (10,5) and move to (13,5): DeltaX is -3 and X grows by 3.
                int DeltaX = DragStartPoint.X - PointInDisplay.X;
                int DeltaY = DragStartPoint.Y - PointInDisplay.Y;
                X -= DeltaX;
                Y -= DeltaY;
            }
        }

        private void Render(Direct3DRenderer Renderer)
        {
            int i, j;
            if (NeedsSizeRecalc)
            {
                TitleSize = Renderer.MeasureText(Title, FontType.SmallInfo);
                TextLineSizes.Clear();
                // Measures up to the line cap even while minimized; only the height sum below
                // skips the lines.
                for (i = 0; i < TextLines.Count && i < MaximumLinesToDisplay; i++)
                    TextLineSizes.Add(Renderer.MeasureText(TextLines[i], FontType.SmallInfo));
                // Height is the title plus padding above and below, then each shown line's height
                // plus spacing. For example, a 12-high title with two 10-high lines gives
                // 12+8+14+14 = 48.
                WindowHeight = TitleSize.Height + WINDOW_PADDING * 2;
                WindowWidth = TitleSize.Width;
                if (!IsMinimized)
                {
                    for (i = 0; i < TextLineSizes.Count && i < MaximumLinesToDisplay; i++)
                    {
                        WindowHeight += TextLineSizes[i].Height + LINE_SPACING;
                        if (WindowWidth < TextLineSizes[i].Width)
                            WindowWidth = TextLineSizes[i].Width;
                    }
                }
                // Width is the widest of the title and the shown lines, plus padding on both
                // sides.
                WindowWidth += WINDOW_PADDING*2;
                NeedsSizeRecalc = false;
            }
            // Repeats the content test in IsVisible, so an empty window draws nothing even if
            // Render is reached.
            if (TextLines.Count > 0 || ShowIfNoContents)
            {
                int HalfWindowWidth = WindowWidth / 2;
                int CenterX = X + HalfWindowWidth;
                // Fills the box background with one vertical line centered horizontally, sized
                // from half the window width.
                Renderer.DrawLineVertical(CenterX, Y, Y + WindowHeight, HalfWindowWidth, Configuration.ColorFloatingDisplayBox, false);
                // The divider sits at the bottom edge of the title bar, the same boundary
                // TitleBarContainsPoint uses.
                Renderer.DrawLineHorizontal(X, X + WindowWidth, Y + TitleSize.Height + WINDOW_PADDING, 1f, Configuration.ColorFloatingDisplayHeaderDivider, false);
                int CurrentY = Y + WINDOW_PADDING;
                Renderer.DrawTextBordered(Title, X + WINDOW_PADDING, CurrentY, 10000, 10000,
                    Configuration.ColorWhite, Configuration.ColorGreen, FontType.SmallInfo, false);
                CurrentY += TitleSize.Height + WINDOW_PADDING;
                if (!IsMinimized)
                {
                    for (j = 0; j < TextLines.Count && j < MaximumLinesToDisplay; j++)
                    {
                        Renderer.DrawTextBordered(TextLines[j], X + WINDOW_PADDING, CurrentY, 10000, 10000,
                            Configuration.ColorWhite, Configuration.ColorGreen, FontType.SmallInfo, false);
                        // Relies on TextLineSizes having an entry for each drawn line. This holds
                        // because every text change sets NeedsSizeRecalc and the remeasure above
                        // runs before drawing.
                        CurrentY += TextLineSizes[j].Height + LINE_SPACING;
                    }
                }
            }
        }

        public static void RenderFloatingDisplays(Direct3DRenderer Renderer)
        {
            foreach (FloatingInGameDisplay d in AllDisplays)
            {
                if (d.IsVisible)
                    d.Render(Renderer);
            }
        }

        public static void ShowDisplay(FloatingInGameDisplay Display)
        {
            // Has a visible effect only if the display has lines or ShowIfNoContents is set.
            Display.IsVisible = true;
        }

        public static void HideDisplay(FloatingInGameDisplay Display)
        {
            Display.IsVisible = false;
        }

        public static bool OnMouseDown(Point MouseScreenPoint, MouseButtons ButtonsDown)
        {
            // Returning true tells the caller the click landed on a display; false lets the game
            // handle it.
            for (int i = AllDisplays.Count - 1; i >= 0; i--)
            {
                FloatingInGameDisplay Display = AllDisplays[i];
                if (Display.IsVisible && Display.WindowContainsPoint(MouseScreenPoint))
                {
                    Point PointInDisplay = Display.OverallGameWindowPointToDisplayPoint(MouseScreenPoint);
                    Display.OnMouseDown_Instance(PointInDisplay, ButtonsDown);
                    return true;
                }
            }
            return false;
        }

        public static bool OnMouseUp(Point MouseScreenPoint, MouseButtons ButtonsDown)
        {
            for (int i = AllDisplays.Count - 1; i >= 0; i--)
            {
                FloatingInGameDisplay Display = AllDisplays[i];
                // A dragging window takes up and move events even after the cursor leaves it, so a
                // fast drag or a release outside still reaches it.
                if (Display.IsVisible && (Display.WindowContainsPoint(MouseScreenPoint) || Display.Dragging))
                {
                    Point PointInDisplay = Display.OverallGameWindowPointToDisplayPoint(MouseScreenPoint);
                    Display.OnMouseUp_Instance(PointInDisplay, ButtonsDown);
                    return true;
                }
            }
            return false;
        }

        public static bool OnMouseMove(Point MouseScreenPoint)
        {
            for (int i = AllDisplays.Count - 1; i >= 0; i--)
            {
                FloatingInGameDisplay Display = AllDisplays[i];
                if (Display.IsVisible && (Display.WindowContainsPoint(MouseScreenPoint) || Display.Dragging))
                {
                    Point PointInDisplay = Display.OverallGameWindowPointToDisplayPoint(MouseScreenPoint);
                    Display.OnMouseMove_Instance(PointInDisplay);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Registration order sets stacking: the journal is drawn after the alerts, so it appears
        /// on top and takes input first where they overlap.
        /// </summary>
        public static void Initialize()
        {
            AIProgressAlertDisplay.Initialize();
            JournalDisplay.Initialize();
            AllDisplays.Add(AIProgressAlertDisplay.Instance);
            AllDisplays.Add(JournalDisplay.Instance);
        }
    }
}
