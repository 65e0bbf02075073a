// Stands in for the OggVorbisDecoder library: decodes an Ogg Vorbis file to 16-bit PCM through NVorbis.
using System;
using System.IO;
using NVorbis;

namespace OggVorbisDecoder
{
    public class VorbisInfo
    {
        public int SamplingRate;
        public int Channels;
    }

    public class OggVorbisFileStream : IDisposable
    {
        public VorbisInfo Info;
        readonly VorbisReader reader;
        float[] samples = new float[0];

        public OggVorbisFileStream(string path)
        {
            reader = new VorbisReader(path.Replace('\\', Path.DirectorySeparatorChar));
            Info = new VorbisInfo { SamplingRate = reader.SampleRate, Channels = reader.Channels };
        }

        /// <summary>Fills buffer with interleaved 16-bit little-endian samples; returns the bytes written, 0 at the end.</summary>
        public int Read(byte[] buffer, int offset, int count)
        {
            int wanted = count / 2 / Info.Channels * Info.Channels;
            if (samples.Length < wanted)
                samples = new float[wanted];
            int read = reader.ReadSamples(samples, 0, wanted);
            for (int i = 0; i < read; i++)
            {
                short s = (short)Math.Round(Math.Max(-1f, Math.Min(1f, samples[i])) * short.MaxValue);
                buffer[offset + 2 * i] = (byte)s;
                buffer[offset + 2 * i + 1] = (byte)(s >> 8);
            }
            return read * 2;
        }

        public void Dispose()
        {
            reader.Dispose();
        }
    }
}
