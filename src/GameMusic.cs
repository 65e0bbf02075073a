/*
 * Plays an Ogg Vorbis file by decoding it to 16-bit PCM into a looping DirectSound buffer and
 * keeping that buffer ahead of the play cursor. The constructor fills the whole buffer and starts
 * it. A thread-pool timer then calls Refill every quarter second, and Refill overwrites exactly
 * the stretch the cursor has moved past since lastPosition. Refill, Pause, UnPause and Dispose all
 * lock the instance and coordinate through State. If setup fails, the error is logged and the
 * object ends disposed and Complete.
 */
using System;
using System.Threading;
using SlimDX.DirectSound;
using SlimDX.Multimedia;

namespace AIWar
{
    /// <summary>
    /// Streams one Ogg music file through a looping two-second sound buffer: it starts playing when made, and a timer
    /// refills the part already played with what comes next, until the file has been played through (Complete).
    /// </summary>
    public class GameMusic : IDisposable
    {
        /// <summary>
        /// Keep this well under the buffer's two seconds. If the cursor goes round the whole buffer
        /// between ticks, the modular distance in Refill counts only the remainder.
        /// </summary>
        const int REFILL_INTERVAL_MS = 250;

        public string Filename;
        public BufferPlayState State = BufferPlayState.Idle;

        OggVorbisDecoder.OggVorbisFileStream stream;
        SecondarySoundBuffer buffer;
        Timer timer;
        /// <summary>
        /// Scratch space the size of the buffer, so any Count that Fill asks for fits in one Read.
        /// </summary>
        byte[] chunk;
        int bufferSize;
        /// <summary>
        /// Buffer offset up to which audio has been refilled; the next Refill region starts here.
        /// </summary>
        int lastPosition;
        /// <summary>
        /// Counts only real audio, not the silence padding. Once bytesPlayed reaches it, the last
        /// sample of the file has sounded.
        /// </summary>
        long bytesDecoded;
        long bytesPlayed;
        bool isFileEnded;

        public GameMusic(string Filename)
        {
            this.Filename = Filename;
            try
            {
                stream = new OggVorbisDecoder.OggVorbisFileStream(Filename);

                WaveFormat format = new WaveFormat();
                format.FormatTag = SlimDX.WaveFormatTag.Pcm;
                format.SamplesPerSecond = stream.Info.SamplingRate;
                format.BitsPerSample = 16;
                format.Channels = (short)stream.Info.Channels;
                // Bytes per frame: 2 per channel, so stereo gives 4. At 44100 Hz stereo that is
                // 176400 bytes per second and a 352800-byte buffer.
                format.BlockAlignment = (short)(format.Channels * (format.BitsPerSample / 8));
                format.AverageBytesPerSecond = format.SamplesPerSecond * format.BlockAlignment;

                SoundBufferDescription desc = new SoundBufferDescription();
                desc.Format = format;
                desc.SizeInBytes = format.AverageBytesPerSecond * 2;
                desc.Flags = BufferFlags.GlobalFocus | BufferFlags.ControlVolume;

                bufferSize = desc.SizeInBytes;
                chunk = new byte[bufferSize];
                buffer = new SecondarySoundBuffer(DirectSoundWrapper.Device, desc);
                // Fills the whole buffer before Play, so the first pass is music; lastPosition and
                // the cursor both start at 0.
                Fill(0, bufferSize);
                buffer.Volume = GameForm.Instance.GameSettings.EffectiveMusicVolume;
                buffer.Play(0, PlayFlags.Looping);
                State = BufferPlayState.Playing;
                // Created last, after Play, so the first tick already sees State Playing.
                timer = new Timer(Refill, null, REFILL_INTERVAL_MS, REFILL_INTERVAL_MS);
            }
            catch (Exception e)
            {
                System.IO.File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "SoundLoadExceptions.txt", System.DateTime.Now + Environment.NewLine + "-----------------------------------FileName: " + Filename + "-----------------------------------" + e.ToString() + Environment.NewLine);
                // Releases whatever was already made. The null checks in Dispose cover the parts
                // that were not, and State ends Complete.
                Dispose();
            }
        }

        /// <summary>
        /// Decodes the next Count bytes of music into the buffer at Offset (wrapping round), silence after the file's end.
        /// </summary>
        void Fill(int Offset, int Count)
        {
            // Starts zeroed, so whatever the stream cannot supply after its end is written as
            // silence (zero is silence in 16-bit PCM).
            byte[] data = new byte[Count];
            int filled = 0;
            while (filled < Count && !isFileEnded)
            {
                // Asks only for what is still missing, so the loop never writes past Count.
                int read = stream.Read(chunk, 0, Count - filled);
                isFileEnded = read == 0;
                Buffer.BlockCopy(chunk, 0, data, filled, read);
                filled += read;
            }
            bytesDecoded += filled;
            buffer.Write<byte>(data, Offset, LockFlags.None);
        }

        void Refill(object TimerState)
        {
            // Runs on a timer thread. The lock keeps it from overlapping Pause, UnPause or
            // Dispose, and the State test turns away ticks that arrive while paused or after
            // disposal.
            lock (this)
            {
                if (State != BufferPlayState.Playing)
                {
                    return;
                }
                try
                {
                    int position = buffer.CurrentPlayPosition;
                    // Bytes the cursor moved, taken modulo the buffer. With a 352800-byte buffer,
                    // lastPosition 300000 and position 50000: (50000 - 300000 + 352800) % 352800 =
                    // 102800.
                    int played = (position - lastPosition + bufferSize) % bufferSize;
                    bytesPlayed += played;
                    // Stops only once the file has run dry and every decoded byte has played, so
                    // the end of the music is heard before the stop.
                    if (isFileEnded && bytesPlayed >= bytesDecoded)
                    {
                        buffer.Stop();
                        State = BufferPlayState.Complete;
                        return;
                    }
                    if (played > 0)
                    {
                        // Overwrites just the stretch already played, from lastPosition round to
                        // the cursor, and leaves the audio ahead of the cursor untouched.
                        Fill(lastPosition, played);
                    }
                    lastPosition = position;
                    // Applied on each tick, so a change to the music volume setting takes effect
                    // within a quarter second.
                    buffer.Volume = GameForm.Instance.GameSettings.EffectiveMusicVolume;
                }
                catch (Exception)
                {
                    // A broken file ends its music; this timer thread must not take the game down
                    buffer.Stop();
                    State = BufferPlayState.Complete;
                }
            }
        }

        public void Pause()
        {
            lock (this)
            {
                if (State == BufferPlayState.Playing)
                {
                    // Stop keeps the play position, and Refill skips while Paused, so lastPosition
                    // still matches the cursor on resume.
                    buffer.Stop();
                    State = BufferPlayState.Paused;
                }
            }
        }

        public void UnPause()
        {
            lock (this)
            {
                if (State == BufferPlayState.Paused)
                {
                    // Resumes from where Stop left the cursor; the first argument is a priority,
                    // not a position.
                    buffer.Play(0, PlayFlags.Looping);
                    State = BufferPlayState.Playing;
                }
            }
        }

        public void Dispose()
        {
            lock (this)
            {
                // Set first, so a timer callback that is already queued returns at Refill's State
                // check instead of touching the released buffer.
                State = BufferPlayState.Complete;
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
                if (buffer != null)
                {
                    buffer.Dispose();
                    buffer = null;
                }
                if (stream != null)
                {
                    stream.Dispose();
                    stream = null;
                }
            }
        }
    }
}
