using System;
using SlimDX.Direct3D9;

namespace AIWar
{
    /// <summary>
    /// A texture loaded from an image file at SizeWidthHeight x SizeWidthHeight pixels (as the image loader asks for it), and the size
    /// it came out at. A missing or broken file throws: the loader falls back to Images\EmptyPink.png.
    /// </summary>
    public class GameImage
    {
        public string Path;
        public int SizeWidthHeight;
        public int Width;
        public int Height;
        public Texture Texture;
        private Device device;

        public GameImage(string Path, int SizeWidthHeight, Device Device)
        {
            this.Path = Path;
            this.SizeWidthHeight = SizeWidthHeight;
            this.device = Device;
            LoadTexture();
            SurfaceDescription description = Texture.GetLevelDescription(0);
            Width = description.Width;
            Height = description.Height;
        }

        /// <summary>
        /// Loads the texture again after DisposeTexture (the device was reset).
        /// </summary>
        public void LoadTexture()
        {
            if (Texture == null)
            {
                Texture = Texture.FromFile(device, Path, SizeWidthHeight, SizeWidthHeight, 1, Usage.None, Format.A8R8G8B8, Pool.Managed, Filter.Linear, Filter.Linear, 0);
            }
        }

        public void DisposeTexture()
        {
            if (Texture != null)
            {
                Texture.Dispose();
                Texture = null;
            }
        }
    }
}
