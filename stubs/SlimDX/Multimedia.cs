// Stands in for SlimDX.Multimedia: the wave format of a sound buffer.
namespace SlimDX.Multimedia
{
    public class WaveFormat
    {
        public WaveFormatTag FormatTag;
        public short Channels;
        public int SamplesPerSecond;
        public int AverageBytesPerSecond;
        public short BlockAlignment;
        public short BitsPerSample;
    }
}
