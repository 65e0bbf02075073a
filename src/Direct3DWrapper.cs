/*
 * Owns the single Direct3D 9 device and the view state built around it, and Initialize must run
 * before any method that touches the device. Initialize derives scale factors from the window
 * size, builds present parameters and creates the device through a chain of fallbacks. Zoom and
 * viewport state is held in static fields: SetZoom either applies a zoom at once or sets a target
 * that CheckZoom approaches step by step, and each zoom change recomputes the viewport rectangle,
 * which is kept inside the map bounds. The Apply and Remove transform methods and the blend
 * helpers set device state for drawing. Present tracks device loss, and ResetDevice frees
 * device-bound resources before resetting the device.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using SlimDX;
using SlimDX.Direct3D9;

namespace AIWar
{
    public sealed class Direct3DWrapper
    {
        public const int SCREEN_WIDTH = 800;
        public const int SCREEN_HEIGHT = 600;
        /// <summary>
        /// Makes Initialize run only once; it is set before the device is created, so a second call
        /// returns at once even if the first call failed to create a device.
        /// </summary>
        private static bool hasInitialized = false;

        private static Device device;

        public static Device Device
        {
            get
            {
                return device;
            }
        }

        private static AdapterInformation adapterInfo;

        private static Capabilities caps;

        /// <summary>
        /// Shared present parameters. GetPresentParameters builds them once and then only resizes
        /// them, and both reset paths pass them to Device.Reset.
        /// </summary>
        public static PresentParameters pres;

        private static Control renderWindow;

        private static DeviceType deviceType;

        private static SlimDX.Direct3D9.Direct3D d3d;

        /// <summary>
        /// Scales the window size to a 1024x768 reference before creating the device. For a
        /// 1280x1024 window with UseGameScale on, xScale is 0.8, yScale is 0.75 and GameScale is
        /// 0.8. The scaled size is 1024 by about 819, StarfieldGameScale is max(1, 819.2/768),
        /// about 1.067, and the back buffer is created at the scaled size. With UseGameScale off,
        /// GameScale stays 1 and StarfieldGameScale is max(1.25, 1.333), about 1.333.
        /// </summary>
        public static void Initialize(Form RenderWindow)
        {
            if (hasInitialized)
                return;

            hasInitialized = true;
            renderWindow = RenderWindow;

            d3d = new SlimDX.Direct3D9.Direct3D();

            int width = RenderWindow.DisplayRectangle.Width;
            int height = RenderWindow.DisplayRectangle.Height;

            // At exactly 1024x768 only GameScale is assigned, so WidthScale, WidthScaleF,
            // HeightScaleF and StarfieldGameScale keep their initializer value of one.
            if (width != 1024 || height != 768)
            {
                FInt xScale = 1024 / (FInt)width;
                FInt yScale = 768 / (FInt)height;
                if (GameForm.Instance.GameSettings.UseGameScale)
                {
                    GameScale = Mat.Max(xScale, yScale);

                    FInt scaledWidth = width * GameScale;
                    FInt scaledHeight = height * GameScale;

                    StarfieldGameScale = Mat.Max(scaledWidth / 1024, scaledHeight / 768);
                }
                else
                {
                    GameScale = Mat.One;
                    StarfieldGameScale = Mat.Max((FInt)width / 1024, (FInt)height / 768);
                }

                // fix widths for different screen resolutions
                WidthScale = (FInt)1024 / GameScale / (FInt)width;
                // These factors undo the game scale relative to the window. In the 1280x1024
                // example WidthScaleF is 1024 / 0.8 / 1280 = 1 and HeightScaleF is 768 / 0.8 /
                // 1024 = 0.9375.
                WidthScaleF = (FInt)1024 / GameScale / (FInt)width;
                HeightScaleF = (FInt)768 / GameScale / (FInt)height;

                // From here on, width and height are the scaled back buffer size. The galaxy
                // scales below and GetPresentParameters both use this size.
                width = (width * GameScale).IntValue;
                height = (height * GameScale).IntValue;
            }
            else
            {
                GameScale = Mat.One;
            }

            // Galaxy scales use the final size less fixed margins of 20 and 70 pixels. At 1024x768
            // they are 1024/1004 and 768/698.
            WidthScaleFGalaxy = (FInt)1024 / (width - 20);
            HeightScaleFGalaxy = (FInt)768 / (height - 70);

            // The lobby size is fixed, so this block always runs. LobbyScaleZoom is max(1024/588,
            // 768/478), about 1.741, and LobbyScaleZoomInverse is min(588/1024, 478/768), about
            // 0.574.
            int lobbyWidth = 588;
            int lobbyHeight = 478;
            if (lobbyWidth != 1024 || lobbyHeight != 768)
            {
                double xScale = 1024.0 / (double)lobbyWidth;
                double yScale = 768.0 / (double)lobbyHeight;
                LobbyScaleZoom = (float)Math.Max(xScale, yScale);
                xScale = (double)lobbyWidth / 1024.0;
                yScale = (double)lobbyHeight / 768.0;
                LobbyScaleZoomInverse = (float)Math.Min(xScale, yScale);
            }

            // Device creation first tries hardware vertex processing, then mixed, then software
            // vertex processing, then a software device type. Each failure is swallowed and the
            // next form is tried. After the first attempt pres already exists, so later calls to
            // GetPresentParameters only reapply the size. If every attempt fails, a localized
            // message is shown and device stays null.
            try
            {
                deviceType = DeviceType.Hardware;
                GetPresentParameters(width, height);
                device = new Device(d3d, adapterInfo.Adapter, deviceType, RenderWindow.Handle, CreateFlags.HardwareVertexProcessing, pres);
            }
            catch
            {
                try
                {
                    // try mixed vertex processing
                    deviceType = DeviceType.Hardware;
                    GetPresentParameters(width, height);
                    device = new Device(d3d, adapterInfo.Adapter, deviceType, RenderWindow.Handle, CreateFlags.MixedVertexProcessing, pres);
                }
                catch
                {
                    try
                    {
                        // try software vertex processing
                        deviceType = DeviceType.Hardware;
                        GetPresentParameters(width, height);
                        device = new Device(d3d, adapterInfo.Adapter, deviceType, RenderWindow.Handle, CreateFlags.SoftwareVertexProcessing, pres);
                    }
                    catch
                    {
                        try
                        {
                            // try software fallback
                            deviceType = DeviceType.Software;
                            GetPresentParameters(width, height);
                            device = new Device(d3d, adapterInfo.Adapter, deviceType, RenderWindow.Handle, CreateFlags.SoftwareVertexProcessing, pres);
                        }
                        catch
                        {
                            MessageBox.Show(Language.Current.GetValue("CouldNotInitDirectX"));
                        }
                    }
                }
            }

            ResetDeviceState();

            // Result watches set to AlwaysIgnore stop SlimDX from throwing on DeviceLost and
            // WasStillDrawing. This lets Present read DeviceLost from the Result it gets back.
            SlimDX.Configuration.AddResultWatch(ResultCode.DeviceLost, ResultWatchFlags.AlwaysIgnore);
            SlimDX.Configuration.AddResultWatch(ResultCode.WasStillDrawing, ResultWatchFlags.AlwaysIgnore);
        }

        /// <summary>
        /// If parameters already exist and the device is not lost, only the back buffer size and
        /// the viewport base size are updated, and the adapter and format are kept. Otherwise the
        /// adapter is chosen (index 1 when a second game runs on the machine, else 0), its caps are
        /// read for the current deviceType, and new windowed parameters are built. Both paths end
        /// by recomputing MaxVeryFarZoom from the new base size.
        /// </summary>
        private static void GetPresentParameters(int Width, int Height)
        {
            if (pres != null && !IsDeviceLost)
            {
                pres.BackBufferHeight = Height;
                pres.BackBufferWidth = Width;

                viewportBaseHeight = Height;
                viewportBaseWidth = Width;
                SetMaxVeryFarZoom();

                return;
            }

            if (GameForm.IsSecondGameOnMachine)
            {
                adapterInfo = d3d.Adapters[1];
            }
            else
            {
                adapterInfo = d3d.Adapters[0];
            }

            caps = d3d.GetDeviceCaps(adapterInfo.Adapter, deviceType);

            pres = new PresentParameters();
            pres.BackBufferFormat = GetSuitableBackBufferFormat();
            pres.BackBufferCount = 1;
            pres.BackBufferHeight = Height;
            pres.BackBufferWidth = Width;
            pres.DeviceWindowHandle = renderWindow.Handle;
            // Immediate presentation does not wait for the vertical retrace. Discard lets the
            // driver drop back buffer contents after each Present.
            pres.PresentationInterval = PresentInterval.Immediate;
            pres.Windowed = true;
            pres.SwapEffect = SwapEffect.Discard;

            viewportBaseHeight = Height;
            viewportBaseWidth = Width;
            SetMaxVeryFarZoom();
        }

        public static void ResetDeviceState()
        {
        }

        /// <summary>
        /// World-space viewport rectangle. RecalculateViewport is the only writer of X, Y, width
        /// and height, which it derives from the center, the base size and the zoom.
        /// </summary>
        private static int viewportX = 0;
        public static int ViewportX
        {
            get { return viewportX; }
        }

        private static int viewportY = 0;
        public static int ViewportY
        {
            get { return viewportY; }
        }

        private static int viewportWidth = 0;
        public static int ViewportWidth
        {
            get { return viewportWidth; }
        }

        private static int viewportHeight = 0;
        public static int ViewportHeight
        {
            get { return viewportHeight; }
        }

        /// <summary>
        /// Unzoomed view size in back-buffer pixels, set by GetPresentParameters.
        /// </summary>
        private static int viewportBaseWidth = 0;
        public static int ViewportBaseWidth
        {
            get { return viewportBaseWidth; }
        }

        private static int viewportBaseHeight = 0;
        public static int ViewportBaseHeight
        {
            get { return viewportBaseHeight; }
        }

        private static int viewportCenterX = 0;
        public static int ViewportCenterX
        {
            get { return viewportCenterX; }
        }

        private static int viewportCenterY = 0;
        public static int ViewportCenterY
        {
            get { return viewportCenterY; }
        }

        /// <summary>
        /// Picks the zoom at which the shorter side of the view covers 120000 world units. At
        /// 1024x819, min(1024, 819)/120000 is about 0.00683, and the view then spans roughly 150000
        /// by 120000 units.
        /// </summary>
        public static void SetMaxVeryFarZoom()
        {
            FInt widthScale = (FInt)viewportBaseWidth / (FInt)120000;
            FInt heightScale = (FInt)viewportBaseHeight / (FInt)120000;
            MaxVeryFarZoom = Mat.Min(widthScale, heightScale);
        }

        /// <summary>
        /// With very far zoom turned off in the settings, a fixed cap is returned instead of the
        /// value computed from the screen size.
        /// </summary>
        public static FInt MaxZoom
        {
            get
            {
                if (GameForm.Instance.GameSettings.DisableVeryFarZoom)
                {
                    return FInt.FromParts(0, 30);
                }

                return MaxVeryFarZoom;
            }
        }

        /// <summary>
        /// Replaced by SetMaxVeryFarZoom whenever present parameters are built or resized.
        /// </summary>
        public static FInt MaxVeryFarZoom = FInt.FromParts(0, 10);

        private static FInt zoom = Mat.One;
        public static FInt Zoom
        {
            get { return zoom; }
        }

        /// <summary>
        /// Animated zoom state. While isTargetZooming is set, CheckZoom moves zoom toward
        /// targetZoom by targetZoomSpeed on each call. With isCenterZooming off, zooming in keeps
        /// the world point under the cursor fixed.
        /// </summary>
        private static FInt targetZoom = Mat.Zero;
        private static FInt targetZoomSpeed = Mat.Zero;
        private static bool isTargetZooming = false;
        private static bool isCenterZooming = false;

        /// <summary>
        /// Lets a new zoom step build on a pending target. If a target zoom is running in the same
        /// direction as the request, the target is returned; otherwise the current zoom is. Zooming
        /// in means a target above the current zoom and zooming out one below. A larger zoom value
        /// gives a smaller viewport.
        /// </summary>
        public static FInt GetEffectiveAdditiveZoom(bool IsForZoomIn)
        {
            if (isTargetZooming)
            {
                if ((Zoom < targetZoom) == IsForZoomIn)
                {
                    return targetZoom;
                }
                else
                {
                    return zoom;
                }
            }
            else
            {
                return zoom;
            }
        }

        /// <summary>
        /// GoImmediately drops any running animation and applies value at once. Otherwise value
        /// becomes the target that CheckZoom approaches at Speed per call.
        /// </summary>
        public static void SetZoom(FInt value, bool GoImmediately, bool CenterZoom, FInt Speed)
        {
            if (GoImmediately)
            {
                targetZoom = Mat.Zero;
                targetZoomSpeed = Mat.Zero;
                isTargetZooming = false;
                isCenterZooming = true;
                SetZoomInner(value);
            }
            else
            {
                targetZoom = value;
                targetZoomSpeed = Speed;
                isTargetZooming = true;
                isCenterZooming = CenterZoom;
            }
        }

        /// <summary>
        /// zoomPlanet and zoomNebula each equal one minus a fixed multiple of how far zoom is below
        /// one. At zoom one all three values are equal.
        /// </summary>
        private static void SetZoomInner(FInt value)
        {
            zoom = value;

            FInt zoomMult = FInt.FromParts(0, 400);
            zoomPlanet = Mat.One - ((Mat.One - zoom) * zoomMult);

            zoomMult = FInt.FromParts(0, 10);
            zoomNebula = Mat.One - ((Mat.One - zoom) * zoomMult);

            RecalculateViewport();
        }

        /// <summary>
        /// Advances an animated zoom by one step; does nothing when no target is set.
        /// </summary>
        public static void CheckZoom()
        {
            if (!isTargetZooming)
                return;

            FInt zoomSpeed = targetZoomSpeed;

            // handle change in zoom based on existing zoom level
            if (zoomSpeed == GameForm.Instance.GameSettings.BaseZoomSpeed && zoom < FInt.FromParts(0, 500))
            {
                zoomSpeed *= zoom / FInt.FromParts(0, 500);
            }

            // check for shift on target zooms
            if (DirectInputWrapper.KeyDownShift)
            {
                zoomSpeed *= 2;
            }

            // For zoom in, the world point under the cursor is read before and after the step.
            // Unless center zooming is on or Space is held, the center is shifted by their
            // difference so that point stays under the cursor.
            if (Zoom < targetZoom)
            {
                // since we are zooming in, we need to preserve the center of zoom
                System.Drawing.Point ptOldZoom = GameForm.Instance.PointFromCursor(GameForm.Instance.CursorPositionNoScale);

                SetZoomInner(Zoom + zoomSpeed);

                // An overshoot is clamped to the target, and reaching it ends the animation.
                if (Zoom >= targetZoom)
                {
                    SetZoomInner(targetZoom);
                    targetZoom = Mat.Zero;
                    targetZoomSpeed = Mat.Zero;
                    isTargetZooming = false;
                }

                if (!isCenterZooming && !DirectInputWrapper.KeyDownSpace)
                {
                    System.Drawing.Point ptNewZoom = GameForm.Instance.PointFromCursor(GameForm.Instance.CursorPositionNoScale);
                    int newCenterX = ViewportCenterX + (ptOldZoom.X - ptNewZoom.X);
                    int newCenterY = ViewportCenterY + (ptOldZoom.Y - ptNewZoom.Y);
                    SetViewportCenter(newCenterX, newCenterY);
                }
            }
            else
            {
                // This branch also handles zoom equal to the target; the animation then ends on
                // this step.
                SetZoomInner(Zoom - zoomSpeed);

                // since we are zooming out we should NOT preserve center of zoom
                isCenterZooming = true;

                // check for end of zoom
                if (Zoom <= targetZoom)
                {
                    SetZoomInner(targetZoom);
                    targetZoom = Mat.Zero;
                    targetZoomSpeed = Mat.Zero;
                    isTargetZooming = false;
                }
            }
        }

        private static FInt zoomPlanet = Mat.One;
        public static FInt ZoomPlanet
        {
            get { return zoomPlanet; }
        }

        private static FInt zoomNebula = Mat.One;

        /// <summary>
        /// Holding F9 forces the far view and F10 forces it off, with F9 taking precedence.
        /// Otherwise the view is far when zoom is below the ShowIconsAtLevel setting.
        /// </summary>
        public static bool GetIsFarZoom()
        {
            if (DirectInputWrapper.keysDownPrior.ContainsKey(Keys.F9))
                return true;

            if (DirectInputWrapper.keysDownPrior.ContainsKey(Keys.F10))
                return false;

            return Zoom < GameForm.Instance.GameSettings.ShowIconsAtLevel;
        }

        /// <summary>
        /// Tracks whether a zoom transform is on the View matrix. The Apply methods set it;
        /// RemoveZoomTransform and BeginSprite clear it.
        /// </summary>
        public static bool ZoomTransformActive = false;

        public static void SetViewportCenter(int CenterX, int CenterY)
        {
            viewportCenterX = CenterX;
            viewportCenterY = CenterY;

            RecalculateViewport();
        }

        /// <summary>
        /// Viewport size is the base size divided by zoom, so a base width of 1024 at zoom 0.5
        /// gives 2048. The center is then moved to keep the rectangle within ±20,000,000 on each
        /// axis, using r as computed before any change. For example, width 2048 with center X at
        /// -19,999,500 puts the left edge at -20,000,524, so the center moves to -19,998,976.
        /// viewportX and viewportY are derived last from the adjusted center.
        /// </summary>
        public static void RecalculateViewport()
        {
            FInt fWidth = ((FInt)viewportBaseWidth / zoom);
            viewportWidth = fWidth.IntValue;

            FInt fHeight = ((FInt)viewportBaseHeight / zoom);
            viewportHeight = fHeight.IntValue;

            System.Drawing.Rectangle r = new System.Drawing.Rectangle(ViewportCenterX - ViewportWidth / 2, ViewportCenterY - ViewportHeight / 2, ViewportWidth, ViewportHeight);

            int MinNegX = -20000000;

            // check keep on map horizontally
            if (r.Width > -MinNegX * 2)
            {
                // if the map is smaller than screen size, just center it
                viewportCenterX = MinNegX + r.Width / 2;
            }
            else
            {
                // keep off top-left of map
                if (r.Left < MinNegX)
                {
                    viewportCenterX = MinNegX + r.Width / 2;
                }

                // keep off bottom-right of map
                if (r.Right > -MinNegX)
                {
                    viewportCenterX = -MinNegX - r.Width / 2;
                }
            }

            // check keep on map vertically
            if (r.Height > -MinNegX * 2)
            {
                // if the map is smaller than screen size, just center it
                viewportCenterY = MinNegX + r.Height / 2;
            }
            else
            {
                if (r.Top < MinNegX)
                {
                    viewportCenterY = MinNegX + r.Height / 2;
                }
                if (r.Bottom > -MinNegX)
                {
                    viewportCenterY = -MinNegX - r.Height / 2;
                }
            }

            // update final viewport X and Y
            viewportX = ViewportCenterX - (ViewportWidth / 2);
            viewportY = ViewportCenterY - (ViewportHeight / 2);
        }

        /// <summary>
        /// The View transform scales x and y by zoom and z by zero. In galaxy view the transform
        /// and ZoomTransformActive are left unchanged.
        /// </summary>
        public static void ApplyZoomTransform()
        {
            if (GameForm.Instance.ShowGalaxyView)
                return;

            ZoomTransformActive = true;
            device.SetTransform(TransformState.View, Matrix.Scaling(zoom.ToFloat(), zoom.ToFloat(), 0));
        }

        /// <summary>
        /// Both modes add a source term to the destination. Linear dodge computes src × (1 − dst) +
        /// dst; the other mode computes src × srcAlpha + dst.
        /// </summary>
        public static void EnableAdditiveBlending(bool LinearDodge)
        {
            device.SetRenderState(RenderState.BlendOperation, BlendOperation.Add);
            if (LinearDodge)
            {
                device.SetRenderState(RenderState.SourceBlend, Blend.InverseDestinationColor);
                device.SetRenderState(RenderState.DestinationBlend, Blend.One);
            }
            else
            {
                device.SetRenderState(RenderState.SourceBlend, Blend.SourceAlpha);
                device.SetRenderState(RenderState.DestinationBlend, Blend.One);
            }
        }

        /// <summary>
        /// Brightness adds the source color to the destination. Contrast multiplies them, as src ×
        /// dst + 0.
        /// </summary>
        public static void EnableBrightnessContrastBlending(bool IsBrightness)
        {
            if (IsBrightness)
            {
                device.SetRenderState(RenderState.BlendOperation, BlendOperation.Add);
                device.SetRenderState(RenderState.SourceBlend, Blend.One);
                device.SetRenderState(RenderState.DestinationBlend, Blend.One);             
            }
            else
            {
                device.SetRenderState(RenderState.BlendOperation, BlendOperation.Add);
                device.SetRenderState(RenderState.SourceBlend, Blend.DestinationColor);
                device.SetRenderState(RenderState.DestinationBlend, Blend.Zero);
            }
        }

        /// <summary>
        /// Turns on depth testing and writing with a Less comparison. Alpha testing discards pixels
        /// whose alpha is below 55. Blend state is not changed here.
        /// </summary>
        public static void EnableTransparentBlending()
        {
            device.SetRenderState(RenderState.ZEnable, ZBufferType.UseZBuffer);
            device.SetRenderState(RenderState.ZWriteEnable, true);
            device.SetRenderState(RenderState.ZFunc, Compare.Less);
            device.SetRenderState(RenderState.AlphaTestEnable, true);
            device.SetRenderState(RenderState.AlphaFunc, Compare.GreaterEqual);
            device.SetRenderState(RenderState.AlphaRef, 55);
        }

        public static void ApplyZoomPlanetTransform()
        {
            if (GameForm.Instance.ShowGalaxyView)
                return;
            
            ZoomTransformActive = true;
            device.SetTransform(TransformState.View, Matrix.Scaling(zoomPlanet.ToFloat(), zoomPlanet.ToFloat(), 0));
        }

        public static void ApplyZoomNebulaTransform()
        {
            if (GameForm.Instance.ShowGalaxyView)
                return;

            ZoomTransformActive = true;
            device.SetTransform(TransformState.View, Matrix.Scaling(zoomNebula.ToFloat(), zoomNebula.ToFloat(), 0));
        }

        public static void RemoveZoomTransform()
        {
            if (GameForm.Instance.ShowGalaxyView)
                return;

            ZoomTransformActive = false;
            device.SetTransform(TransformState.View, Matrix.Scaling(1, 1, 0));
        }

        /// <summary>
        /// Depth testing is switched off after the sprite begins, and the zoom flag is cleared.
        /// </summary>
        public static void BeginSprite(Sprite S, SpriteFlags SF)
        {
            S.Begin(SF);
            device.SetRenderState(RenderState.ZEnable, ZBufferType.DontUseZBuffer);
            ZoomTransformActive = false;
        }

        /// <summary>
        /// Set by Present when the device reports loss, and cleared at the end of ResetDevice(int,
        /// int).
        /// </summary>
        public static bool IsDeviceLost = false;

        public static float LobbyScaleZoom = 1;
        public static float LobbyScaleZoomInverse = 1;
        public static FInt StarfieldGameScale = Mat.One;
        /// <summary>
        /// Scale factors filled in by Initialize from the window size.
        /// </summary>
        public static FInt GameScale = Mat.One;
        public static FInt WidthScale = Mat.One;
        public static FInt WidthScaleF = Mat.One;
        public static FInt WidthScaleFGalaxy = Mat.One;
        public static FInt HeightScaleF = Mat.One;
        public static FInt HeightScaleFGalaxy = Mat.One;

        /// <summary>
        /// With ApplyScaling, the View matrix shrinks lobby drawing by LobbyScaleZoomInverse, about
        /// 0.574. Otherwise x and y use unit scaling. ZoomTransformActive is not changed.
        /// </summary>
        public static void BeginSpriteLobby(Sprite S, SpriteFlags SF, bool ApplyScaling)
        {
            S.Begin(SF);
            if (ApplyScaling)
            {
                device.SetTransform(TransformState.View, Matrix.Scaling(LobbyScaleZoomInverse, LobbyScaleZoomInverse, 0));
            }
            else
            {
                device.SetTransform(TransformState.View, Matrix.Scaling(1, 1, 0));
            }
        }

        public static void Dispose()
        {            
            device.Dispose();
        }

        /// <summary>
        /// Event handler that resets the device with the render window's current size.
        /// </summary>
        public static void OnResetDevice(object sender, EventArgs e)
        {
            ResetDevice(renderWindow.Width, renderWindow.Height);
        }

        /// <summary>
        /// Resizes the present parameters and resets the device directly. It skips the focus check,
        /// the cooperative-level check and the resource release that ResetDevice(int, int)
        /// performs.
        /// </summary>
        public static void ResetDeviceSize(int Width, int Height)
        {
            GetPresentParameters(Width, Height);
            device.Reset(pres);
        }

        public static void ResetDevice()
        {
            ResetDevice(renderWindow.Width, renderWindow.Height);
        }

        /// <summary>
        /// Returns early while the game window lacks focus or the device still reports DeviceLost,
        /// so Present tries again on later calls. Otherwise device-bound resources are freed, the
        /// device is reset with the current pres, and IsDeviceLost is cleared.
        /// </summary>
        public static void ResetDevice(int Width, int Height)
        {
            if (!GameForm.Instance.ContainsFocus)
                return;

            Result hr = device.TestCooperativeLevel();
            if (hr == ResultCode.DeviceLost)
                return;

            ClearResources();            
            device.Reset(pres);
            ResetDeviceState();
            IsDeviceLost = false;
        }

        public static void ClearDevice(ClearFlags Flags, int Color, int Stencil)
        {
            device.Clear(Flags, Color, 1, Stencil);
        }

        public static void BeginScene()
        {
            device.BeginScene();
        }

        public static void EndScene()
        {
            device.EndScene();
        }

        /// <summary>
        /// While the device is lost, each call tries a reset instead of presenting. Frames are
        /// shown again from the call after a reset succeeds.
        /// </summary>
        public static void Present()
        {
            if (IsDeviceLost)
            {
                ResetDevice();
                return;
            }

            Result r = device.Present();
            if (r == ResultCode.DeviceLost)
                IsDeviceLost = true;

        }

        /// <summary>
        /// Releases everything tied to the device before a reset: game image textures, the shared
        /// sprite, every font and far-zoom icon textures. Pending icon compiles are dropped. The
        /// sprite and fonts are disposed and their fields set to null, and the renderer reference
        /// is also set to null.
        /// </summary>
        public static void ClearResources()
        {
            var values = GameForm.Instance.GetGameImageValues();
            foreach (var GI in values)
            {
                if (GI == null)
                    continue;

                GI.DisposeTexture();
            }

            if (GameForm.Instance.sprite != null)
            {
                GameForm.Instance.sprite.Dispose();
                GameForm.Instance.sprite = null;
            }
            GameForm.Instance.renderer = null;
            if (Direct3DRenderer.fontNormal != null)
            {
                Direct3DRenderer.fontNormal.Dispose();
                Direct3DRenderer.fontNormal = null;
            }
            if (Direct3DRenderer.fontNormalSmaller != null)
            {
                Direct3DRenderer.fontNormalSmaller.Dispose();
                Direct3DRenderer.fontNormalSmaller = null;
            }
            if (Direct3DRenderer.fontSmallInfo != null)
            {
                Direct3DRenderer.fontSmallInfo.Dispose();
                Direct3DRenderer.fontSmallInfo = null;
            }
            if (Direct3DRenderer.fontMediumInfo != null)
            {
                Direct3DRenderer.fontMediumInfo.Dispose();
                Direct3DRenderer.fontMediumInfo = null;
            }
            if (Direct3DRenderer.fontMediumNumbers != null)
            {
                Direct3DRenderer.fontMediumNumbers.Dispose();
                Direct3DRenderer.fontMediumNumbers = null;
            }
            if (Direct3DRenderer.fontMediumBold != null)
            {
                Direct3DRenderer.fontMediumBold.Dispose();
                Direct3DRenderer.fontMediumBold = null;
            }
            if (Direct3DRenderer.fontSmallBold != null)
            {
                Direct3DRenderer.fontSmallBold.Dispose();
                Direct3DRenderer.fontSmallBold = null;
            }
            if (Direct3DRenderer.fontMediumTooltip != null)
            {
                Direct3DRenderer.fontMediumTooltip.Dispose();
                Direct3DRenderer.fontMediumTooltip = null;
            }
            if (Direct3DRenderer.fontTinyBold != null)
            {
                Direct3DRenderer.fontTinyBold.Dispose();
                Direct3DRenderer.fontTinyBold = null;
            }
            if (Direct3DRenderer.fontSemiMiniscule != null)
            {
                Direct3DRenderer.fontSemiMiniscule.Dispose();
                Direct3DRenderer.fontSemiMiniscule = null;
            }
            if (Direct3DRenderer.fontChatText != null)
            {
                Direct3DRenderer.fontChatText.Dispose();
                Direct3DRenderer.fontChatText = null;
            }
            if (Direct3DRenderer.fontNormalLobby != null)
            {
                Direct3DRenderer.fontNormalLobby.Dispose();
                Direct3DRenderer.fontNormalLobby = null;
            }
            if (Direct3DRenderer.fontMediumInfoLobby != null)
            {
                Direct3DRenderer.fontMediumInfoLobby.Dispose();
                Direct3DRenderer.fontMediumInfoLobby = null;
            }

            FarZoomIcon.FarZoomIconsNeedingCompile.Clear();
            foreach (var FarZoomIcon in ForegroundObject.AllFarZoomIcons)
            {
                FarZoomIcon.DisposeTextures();
            }
        }

        /// <summary>
        /// Returns the first format, in this order, for which the adapter lists an 800x600 display
        /// mode. If none matches, it throws with a localized message.
        /// </summary>
        private static Format GetSuitableBackBufferFormat()
        {
            // pick suitable primary surface format using DX9's format management

            // 32 bits per pixel without alpha
            if (DeviceSupportsFormat(Format.X8R8G8B8))
                return Format.X8R8G8B8;

            // 32 bits per pixel without alpha, reversed color order
            if (DeviceSupportsFormat(Format.X8B8G8R8))
                return Format.X8B8G8R8;

            // 16 bits per pixel using 4 bits for RGB
            if (DeviceSupportsFormat(Format.X4R4G4B4))
                return Format.X4R4G4B4;

            // poor 16 bits per pixel
            if (DeviceSupportsFormat(Format.X1R5G5B5))
                return Format.X1R5G5B5;

            // 32 bits per pixel with alpha
            if (DeviceSupportsFormat(Format.A8R8G8B8))
                return Format.A8R8G8B8;

            // 32 bits per pixel with alpha, reversed color order
            if (DeviceSupportsFormat(Format.A8B8G8R8))
                return Format.A8B8G8R8;

            // 16 bits per pixel with alpha but poor alpha and color
            if (DeviceSupportsFormat(Format.A8R3G3B2))
                return Format.A8R3G3B2;

            // we're lost..
            throw new Exception(Language.Current.GetValue("CouldNotInitDisplay"));
        }

        /// <summary>
        /// Looks only at display modes of SCREEN_WIDTH by SCREEN_HEIGHT, not at the window or back
        /// buffer size.
        /// </summary>
        private static bool DeviceSupportsFormat(Format Format)
        {
            foreach (DisplayMode dm in adapterInfo.GetDisplayModes(Format))
            {
                if (dm.Format == Format && dm.Width == SCREEN_WIDTH && dm.Height == SCREEN_HEIGHT)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Copies the front buffer into a system-memory A8R8G8B8 surface sized to the adapter's
        /// current display mode, as GetFrontBufferData requires, and writes it as a PNG. Any
        /// exception from the write is swallowed, so a failed save reports no error.
        /// </summary>
        public static void SaveScreenshot(string path)
        {
            using (Surface surface = Surface.CreateOffscreenPlain(Device, adapterInfo.CurrentDisplayMode.Width, adapterInfo.CurrentDisplayMode.Height, SlimDX.Direct3D9.Format.A8R8G8B8, Pool.SystemMemory))
            {
                Device.GetFrontBufferData(0, surface);

                try
                {
                    SlimDX.Direct3D9.Surface.ToFile(surface, path, ImageFileFormat.Png);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
