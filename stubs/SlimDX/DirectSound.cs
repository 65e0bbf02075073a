// Stands in for SlimDX.DirectSound: a sound device that plays nothing; buffers keep their bytes, format and play state (the play cursor runs with the clock).
using System;
using System.Diagnostics;
using SlimDX.Multimedia;

namespace SlimDX.DirectSound
{
    public enum CooperativeLevel { Normal = 1, Priority = 2, Exclusive = 3, WritePrimary = 4 }

    [Flags]
    public enum BufferFlags { None = 0, ControlVolume = 0x80, ControlPositionNotify = 0x100, GlobalFocus = 0x8000 }

    [Flags]
    public enum BufferStatus { None = 0, Playing = 1, BufferLost = 2, Looping = 4 }

    [Flags]
    public enum PlayFlags { None = 0, Looping = 1 }

    [Flags]
    public enum LockFlags { None = 0, FromWriteCursor = 1, EntireBuffer = 2 }

    public class DirectSound
    {
        public bool IsDefaultPool = true;

        public void SetCooperativeLevel(IntPtr windowHandle, CooperativeLevel level)
        {
            if (windowHandle == IntPtr.Zero)
                throw new ArgumentException("A window handle is required.", "windowHandle");
        }
    }

    public class SoundBufferDescription
    {
        public BufferFlags Flags;
        public WaveFormat Format;
        public int SizeInBytes;
    }

    public class BufferCapabilities
    {
        public int BufferSize;
    }

    public class SecondarySoundBuffer : IDisposable
    {
        public WaveFormat Format;
        public BufferCapabilities Capabilities;
        public int Volume;
        readonly byte[] bytes;
        readonly Stopwatch playing = new Stopwatch();
        int startPosition;
        bool looping;

        public SecondarySoundBuffer(DirectSound device, SoundBufferDescription description)
        {
            if (device == null)
                throw new ArgumentNullException("device");
            if (description.SizeInBytes < 4 || description.Format == null)
                throw new ArgumentException("The buffer needs a format and at least 4 bytes.", "description");
            Format = description.Format;
            bytes = new byte[description.SizeInBytes];
            Capabilities = new BufferCapabilities { BufferSize = bytes.Length };
        }

        /// <summary>Copies data into the buffer from bufferOffset on, wrapping round to its start like a DirectSound lock.</summary>
        public void Write<T>(T[] data, int bufferOffset, LockFlags flags) where T : struct
        {
            int count = Buffer.ByteLength(data);
            if (count > bytes.Length || bufferOffset < 0 || bufferOffset >= bytes.Length)
                throw new ArgumentOutOfRangeException("data");
            int first = Math.Min(count, bytes.Length - bufferOffset);
            Buffer.BlockCopy(data, 0, bytes, bufferOffset, first);
            Buffer.BlockCopy(data, first, bytes, 0, count - first);
        }

        public void Read<T>(T[] data, int bufferOffset, LockFlags flags) where T : struct
        {
            int count = Buffer.ByteLength(data);
            if (count > bytes.Length || bufferOffset < 0 || bufferOffset >= bytes.Length)
                throw new ArgumentOutOfRangeException("data");
            int first = Math.Min(count, bytes.Length - bufferOffset);
            Buffer.BlockCopy(bytes, bufferOffset, data, 0, first);
            Buffer.BlockCopy(bytes, 0, data, first, count - first);
        }

        /// <summary>Where playback is, in bytes: it advances at the format's byte rate while playing; a buffer played
        /// without looping stops at its end and goes back to 0.</summary>
        public int CurrentPlayPosition
        {
            get { return UpdatePosition(); }
            set
            {
                startPosition = value;
                if (playing.IsRunning)
                    playing.Restart();
            }
        }

        public BufferStatus Status
        {
            get
            {
                // No buffer is ever reported as BufferLost, which DirectSound can report for a
                // real buffer.
                UpdatePosition();
                if (!playing.IsRunning)
                    return BufferStatus.None;
                return looping ? BufferStatus.Playing | BufferStatus.Looping : BufferStatus.Playing;
            }
        }

        int UpdatePosition()
        {
            if (!playing.IsRunning)
                return startPosition;
            // The cursor comes from elapsed clock time, not from a playing device. For example,
            // with 176400 bytes per second and block alignment 4, half a second from startPosition
            // 0 gives 88200, already a multiple of 4.
            long position = startPosition + (long)(playing.Elapsed.TotalSeconds * Format.AverageBytesPerSecond);
            position -= position % Math.Max(1, (int)Format.BlockAlignment);
            if (looping)
                return (int)(position % bytes.Length);
            if (position < bytes.Length)
                return (int)position;
            playing.Reset();
            startPosition = 0;
            return 0;
        }

        public void Play(int priority, PlayFlags flags)
        {
            startPosition = CurrentPlayPosition;
            looping = (flags & PlayFlags.Looping) != 0;
            playing.Restart();
        }

        public void Stop()
        {
            startPosition = CurrentPlayPosition;
            playing.Reset();
        }

        public void Dispose()
        {
            Stop();
        }
    }
}
