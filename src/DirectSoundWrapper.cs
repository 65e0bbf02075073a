/*
 * Wraps DirectSound. Initialize creates the device, and CreateSoundBuffersFromOgg decodes an Ogg
 * Vorbis file into PCM and loads it into playable buffers. A failed Initialize sets
 * IsSoundDisabled, after which loading returns null.
 */
using System;
using System.Windows.Forms;
using SlimDX.DirectSound;
using SlimDX.Multimedia;
using System.IO;

namespace AIWar
{
    public sealed class DirectSoundWrapper
    {        
        static DirectSound device = null;
        public static DirectSound Device
        {
            get
            {
                return device;
            }
        }

        public static bool IsSoundDisabled = false;

        /// <summary>
        /// Sets the Priority cooperative level on the parent control's window. Any failure disables
        /// sound instead of throwing.
        /// </summary>
        public static void Initialize(Control Parent)
        {
            try
            {
                device = new DirectSound();
                
                device.SetCooperativeLevel(Parent.Handle, CooperativeLevel.Priority);
                device.IsDefaultPool = false;
            }
            catch
            {
                IsSoundDisabled = true;
            }
        }

        /// <summary>
        /// Decodes the whole file into memory, and each of the NumberOfBuffers buffers gets its own
        /// copy of all the bytes. On any exception the error is appended to SoundLoadExceptions.txt
        /// in the local application data folder and null is returned.
        /// </summary>
        public static SecondarySoundBuffer[] CreateSoundBuffersFromOgg(string Filename, int NumberOfBuffers)
        {
            if (IsSoundDisabled)
                return null;
            
            try
            {
                SecondarySoundBuffer[] buffers = new SecondarySoundBuffer[NumberOfBuffers];

                using (OggVorbisDecoder.OggVorbisFileStream stream = new OggVorbisDecoder.OggVorbisFileStream(Filename))
                {
                    using (MemoryStream fileBytes = new MemoryStream())
                    {
                        byte[] buffer = new byte[512];
                        // Starts nonzero so the loop runs at least once; the loop ends when Read
                        // returns 0.
                        int byteCountThisRun = -1; // assume something, anything, just make sure it starts going
                        while (byteCountThisRun != 0)
                        {
							byteCountThisRun = stream.Read(buffer, 0, buffer.Length);
                            fileBytes.Write(buffer, 0, byteCountThisRun);
                        }

                        WaveFormat format = new WaveFormat();
                        format.FormatTag = SlimDX.WaveFormatTag.Pcm;
                        format.SamplesPerSecond = stream.Info.SamplingRate;
                        format.BitsPerSample = 16; // Assume 16 bits because I don't know how to get this out of the ogg file
                        format.Channels = (short)stream.Info.Channels;
                        // For 16-bit stereo at 44100 Hz, the block is 2 × 2 = 4 bytes and the rate
                        // is 176400 bytes per second.
                        format.BlockAlignment = (short)(format.Channels * (format.BitsPerSample / 8));
                        format.AverageBytesPerSecond = format.SamplesPerSecond * format.BlockAlignment;

                        SoundBufferDescription desc = new SoundBufferDescription();
                        desc.Format = format;
                        desc.SizeInBytes = (int)fileBytes.Length;
                        // GlobalFocus keeps buffers audible when the window loses focus, and
                        // ControlVolume allows volume changes.
                        desc.Flags = BufferFlags.GlobalFocus | BufferFlags.ControlVolume;

                        for (int i = 0; i < buffers.Length; i++)
                        {
                            SecondarySoundBuffer sb = new SecondarySoundBuffer(device, desc);
                            byte[] fileBytesArray = fileBytes.ToArray();
                            sb.Write<byte>(fileBytesArray, 0, LockFlags.None);

                            buffers[i] = sb;
                        }
                    }
                }

                return buffers;
            }
            catch (Exception e)
            {
                System.IO.File.AppendAllText(Configuration.GetLocalApplicationDataFolder() + "SoundLoadExceptions.txt", System.DateTime.Now + Environment.NewLine + "-----------------------------------FileName: " + Filename + "-----------------------------------" + e.ToString() + Environment.NewLine);
                return null;
            }
        }
    }
}
