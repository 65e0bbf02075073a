// Stands in for SlimDX.Direct3D9: one adapter with the desktop's display modes and a device that draws nothing; textures take their real size from the image file.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace SlimDX.Direct3D9
{
    public enum Blend { Zero = 1, One = 2, SourceAlpha = 5, InverseSourceAlpha = 6, DestinationColor = 9, InverseDestinationColor = 10 }
    public enum BlendOperation { Add = 1 }
    public enum Compare { Less = 2, GreaterEqual = 7 }
    [Flags] public enum CreateFlags { SoftwareVertexProcessing = 0x20, HardwareVertexProcessing = 0x40, MixedVertexProcessing = 0x80 }
    [Flags] public enum ClearFlags { None = 0, Target = 1, ZBuffer = 2, Stencil = 4 }
    public enum DeclarationMethod { Default = 0 }
    public enum DeclarationType { Float1 = 0, Float2 = 1, Float3 = 2, Float4 = 3, Color = 4 }
    public enum DeclarationUsage { Position = 0, Normal = 3, TextureCoordinate = 5, Color = 10 }
    public enum DeviceType { Hardware = 1, Reference = 2, Software = 3 }
    public enum Format { Unknown = 0, A8R8G8B8 = 21, X8R8G8B8 = 22, X1R5G5B5 = 24, A8R3G3B2 = 29, X4R4G4B4 = 30, A8B8G8R8 = 32, X8B8G8R8 = 33 }
    public enum ImageFileFormat { Bmp = 0, Jpg = 1, Png = 3 }
    public enum Pool { Default = 0, Managed = 1, SystemMemory = 2 }
    public enum PresentInterval { Default = 0, One = 1, Immediate = unchecked((int)0x80000000) }
    public enum RenderState { ZEnable = 7, ZWriteEnable = 14, AlphaTestEnable = 15, SourceBlend = 19, DestinationBlend = 20, ZFunc = 23, AlphaRef = 24, AlphaFunc = 25, AlphaBlendEnable = 27, BlendOperation = 171 }
    [Flags] public enum SpriteFlags { None = 0, AlphaBlend = 16, SortTexture = 32 }
    public enum SwapEffect { Discard = 1, Flip = 2, Copy = 3 }
    public enum TransformState { View = 2, Projection = 3, World = 256 }
    public enum ZBufferType { DontUseZBuffer = 0, UseZBuffer = 1 }
    [Flags] public enum Usage { None = 0, RenderTarget = 1, Dynamic = 0x200 }
    [Flags] public enum Filter { Default = -1, None = 1, Point = 2, Linear = 3 }

    public static class ResultCode
    {
        public static readonly Result Success = new Result(0);
        public static readonly Result WasStillDrawing = new Result(unchecked((int)0x8876021C));
        public static readonly Result DeviceLost = new Result(unchecked((int)0x88760868));
    }

    public static class D3DX
    {
        /// <summary>As a texture size: the image's size rounded up to a power of two; as a level count: the full mipmap chain.</summary>
        public const int Default = -1;
        /// <summary>As a texture size: the image's own size.</summary>
        public const int DefaultNonPowerOf2 = -2;
    }

    public struct DisplayMode
    {
        public int Width, Height, RefreshRate;
        public Format Format;
    }

    public class AdapterInformation
    {
        public int Adapter;
        public DisplayMode CurrentDisplayMode;

        /// <summary>The usual modes up to the desktop's size, and the desktop's; the desktop runs in X8R8G8B8 only.</summary>
        public List<DisplayMode> GetDisplayModes(Format format)
        {
            var modes = new List<DisplayMode>();
            if (format != CurrentDisplayMode.Format)
                return modes;
            // The list is fixed at 60 Hz, where Direct3D gives the modes the display driver
            // reports. With a 1280x1024 desktop it holds 640x480, 800x600, 1024x768 and 1280x720,
            // and then the desktop's own mode.
            foreach (var size in new[] { new Size(640, 480), new Size(800, 600), new Size(1024, 768), new Size(1280, 720), new Size(1280, 1024), new Size(1920, 1080) })
                if (size.Width <= CurrentDisplayMode.Width && size.Height <= CurrentDisplayMode.Height && size != new Size(CurrentDisplayMode.Width, CurrentDisplayMode.Height))
                    modes.Add(new DisplayMode { Width = size.Width, Height = size.Height, RefreshRate = 60, Format = format });
            modes.Add(CurrentDisplayMode);
            return modes;
        }
    }

    public class Capabilities
    {
        public int AdapterOrdinal;
        public DeviceType DeviceType;
    }

    public class Direct3D
    {
        public List<AdapterInformation> Adapters = new List<AdapterInformation>();

        public Direct3D()
        {
            // Only the primary screen becomes an adapter, at a fixed 60 Hz, unlike Direct3D, which
            // lists every adapter with its real current mode.
            Rectangle desktop = Screen.PrimaryScreen.Bounds;
            Adapters.Add(new AdapterInformation { Adapter = 0, CurrentDisplayMode = new DisplayMode { Width = desktop.Width, Height = desktop.Height, RefreshRate = 60, Format = Format.X8R8G8B8 } });
        }

        public Capabilities GetDeviceCaps(int adapter, DeviceType deviceType)
        {
            return new Capabilities { AdapterOrdinal = Adapters[adapter].Adapter, DeviceType = deviceType };
        }
    }

    public class PresentParameters
    {
        public int BackBufferWidth, BackBufferHeight, BackBufferCount;
        public Format BackBufferFormat;
        public IntPtr DeviceWindowHandle;
        public PresentInterval PresentationInterval;
        public SwapEffect SwapEffect;
        public bool Windowed;
    }

    /// <summary>Keeps its render states and transforms; clearing the target fills the window with the colour, nothing else is drawn.</summary>
    public class Device : IDisposable
    {
        public PresentParameters PresentParameters;
        readonly IntPtr window;
        readonly Dictionary<RenderState, int> renderStates = new Dictionary<RenderState, int>();
        readonly Dictionary<TransformState, Matrix> transforms = new Dictionary<TransformState, Matrix>();
        bool inScene;

        public Device(Direct3D direct3D, int adapter, DeviceType deviceType, IntPtr controlHandle, CreateFlags createFlags, PresentParameters presentParameters)
        {
            if (adapter < 0 || adapter >= direct3D.Adapters.Count || controlHandle == IntPtr.Zero)
                throw new ArgumentException("No such adapter or window.");
            PresentParameters = presentParameters;
            window = controlHandle;
        }

        public void Reset(PresentParameters presentParameters)
        {
            // Only the parameters are replaced, so the render states and transforms stored here
            // survive. A Direct3D Reset returns all device state to its defaults.
            PresentParameters = presentParameters;
        }

        public Result TestCooperativeLevel()
        {
            // This returns Success every time, as Present does below, so this device is never
            // lost. Direct3D can report DeviceLost or DeviceNotReset.
            return ResultCode.Success;
        }

        public void BeginScene()
        {
            if (inScene)
                throw new InvalidOperationException("BeginScene inside a scene.");
            inScene = true;
        }

        public void EndScene()
        {
            if (!inScene)
                throw new InvalidOperationException("EndScene outside a scene.");
            inScene = false;
        }

        /// <summary>There is no back buffer: the window itself is cleared, so that what was drawn over it does not stay.</summary>
        public void Clear(ClearFlags flags, int color, float zdepth, int stencil)
        {
            // Only the Target flag has an effect here. Depth and stencil are neither kept nor
            // cleared, and the fill happens at once rather than at Present.
            if ((flags & ClearFlags.Target) != 0)
                using (Graphics g = Graphics.FromHwnd(window))
                    g.Clear(Color.FromArgb(color));
        }

        public Result Present()
        {
            return ResultCode.Success;
        }

        public void SetRenderState(RenderState state, int value)
        {
            renderStates[state] = value;
        }

        public void SetRenderState(RenderState state, bool value)
        {
            renderStates[state] = value ? 1 : 0;
        }

        public void SetRenderState<T>(RenderState state, T value) where T : struct
        {
            renderStates[state] = Convert.ToInt32(value);
        }

        public int GetRenderState(RenderState state)
        {
            int value;
            // A state that was never set reads 0 here. Direct3D starts each state at its own
            // default, such as ZWriteEnable true and SourceBlend One.
            return renderStates.TryGetValue(state, out value) ? value : 0;
        }

        public void SetTransform(TransformState state, Matrix value)
        {
            transforms[state] = value;
        }

        public Matrix GetTransform(TransformState state)
        {
            Matrix value;
            return transforms.TryGetValue(state, out value) ? value : Matrix.Scaling(1, 1, 1);
        }

        /// <summary>Nothing is drawn, so the front buffer is what the surface already holds.</summary>
        public void GetFrontBufferData(int swapChain, Surface destination)
        {
        }

        public void Dispose()
        {
            renderStates.Clear();
            transforms.Clear();
        }
    }

    public class Surface : IDisposable
    {
        public int Width, Height;
        public Format Format;

        public static Surface CreateOffscreenPlain(Device device, int width, int height, Format format, Pool pool)
        {
            return new Surface { Width = width, Height = height, Format = format };
        }

        /// <summary>Saves the surface: black, as nothing is drawn on it.</summary>
        public static void ToFile(Surface surface, string fileName, ImageFileFormat format)
        {
            using (var bitmap = new Bitmap(surface.Width, surface.Height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                    g.Clear(Color.Black);
                bitmap.Save(fileName, format == ImageFileFormat.Png ? ImageFormat.Png : format == ImageFileFormat.Jpg ? ImageFormat.Jpeg : ImageFormat.Bmp);
            }
        }

        /// <summary>The surface holds no pixels, so there is nothing to free.</summary>
        public void Dispose()
        {
        }
    }

    public struct SurfaceDescription
    {
        public int Width, Height;
        public Format Format;
        public Usage Usage;
        public Pool Pool;
    }

    public class Texture : IDisposable
    {
        public int LevelCount;
        readonly SurfaceDescription top;

        Texture(SurfaceDescription top, int levelCount)
        {
            this.top = top;
            LevelCount = levelCount;
        }

        public static Texture FromFile(Device device, string fileName)
        {
            return FromFile(device, fileName, D3DX.Default, D3DX.Default, D3DX.Default, Usage.None, Format.Unknown, Pool.Managed, Filter.Default, Filter.Default, 0);
        }

        /// <summary>Reads the image file (a missing or broken file throws); width/height D3DX.Default or 0 take the image's size
        /// rounded up to a power of two, D3DX.DefaultNonPowerOf2 the image's own size; Format.Unknown takes the image's.</summary>
        public static Texture FromFile(Device device, string fileName, int width, int height, int levelCount, Usage usage, Format format, Pool pool, Filter filter, Filter mipFilter, int colorKey)
        {
            // Only the size and format are kept. No pixels are loaded, and the filters and
            // colorKey are ignored, unlike D3DX, which loads the image and applies them.
            using (Image image = Image.FromFile(fileName.Replace('\\', Path.DirectorySeparatorChar)))
            {
                if (format == Format.Unknown)
                    format = Image.IsAlphaPixelFormat(image.PixelFormat) ? Format.A8R8G8B8 : Format.X8R8G8B8;
                width = width > 0 ? width : width == D3DX.DefaultNonPowerOf2 ? image.Width : PowerOfTwo(image.Width);
                height = height > 0 ? height : height == D3DX.DefaultNonPowerOf2 ? image.Height : PowerOfTwo(image.Height);
            }
            int fullChain = 1;
            while ((Math.Max(width, height) >> fullChain) > 0)
                fullChain++;
            return new Texture(new SurfaceDescription { Width = width, Height = height, Format = format, Usage = usage, Pool = pool }, levelCount > 0 ? Math.Min(levelCount, fullChain) : fullChain);
        }

        static int PowerOfTwo(int size)
        {
            int p = 1;
            while (p < size)
                p <<= 1;
            return p;
        }

        public SurfaceDescription GetLevelDescription(int level)
        {
            if (level < 0 || level >= LevelCount)
                throw new ArgumentOutOfRangeException("level");
            SurfaceDescription description = top;
            description.Width = Math.Max(1, top.Width >> level);
            description.Height = Math.Max(1, top.Height >> level);
            return description;
        }

        public void Dispose()
        {
            LevelCount = 0;
        }
    }

    /// <summary>Draws nothing; checks that drawing happens between Begin and End.</summary>
    public class Sprite : IDisposable
    {
        public Matrix Transform = Matrix.Scaling(1, 1, 1);
        bool begun;

        public Sprite(Device device)
        {
        }

        public void Begin(SpriteFlags flags)
        {
            if (begun)
                throw new InvalidOperationException("Sprite.Begin twice.");
            begun = true;
        }

        public void Draw(Texture texture, Rectangle sourceRectangle, Vector3 center, Vector3 position, Color4 color)
        {
            if (!begun || texture == null)
                throw new InvalidOperationException("Sprite.Draw needs Begin and a texture.");
        }

        public void End()
        {
            if (!begun)
                throw new InvalidOperationException("Sprite.End without Begin.");
            begun = false;
        }

        public void Dispose()
        {
            begun = false;
        }
    }
    public enum DrawTextFormat
    {
        Left = 0
    }

    public class Font : IDisposable
    {
        System.Drawing.Font font;

        public Font(Device device, System.Drawing.Font font)
        {
            this.font = font;
        }

        // Draws nothing, like Sprite.Draw; returns the height of the text as D3DX does.
        public int DrawString(Sprite sprite, string text, Rectangle rect, DrawTextFormat format, Color4 color)
        {
            return System.Windows.Forms.TextRenderer.MeasureText(text ?? "", font).Height;
        }

        public void Dispose()
        {
        }
    }
}
