/*
 * Plays one sound file through a small pool of DirectSound channels so the same effect can overlap
 * itself, and drops repeat requests that arrive too soon. The constructor picks the pool size and
 * throttle timings from the file path. Buffers are loaded on the first Play that passes the
 * throttle, and each Play overload uses the first channel that is not playing. CheckLastPlay and
 * SetLastPlay share LastPlay and NumberSinceLastPlay: rejected requests raise the counter, and a
 * successful play stamps the time and lowers the counter.
 */
using System;
using SlimDX.DirectSound;
using SlimDX.Multimedia;

namespace AIWar
{
    /// <summary>
    /// Makes it possible to play sound effects directly without worrying if the same sound is already playing
    /// It basically plays sound on next open channel - which allows same sound multiple times at once up to limit (10 channels for shots and explosions, 3 otherwise).
    /// </summary>
    public class GameSoundGroup : IDisposable
    {
        GameSound[] sounds;
        string FileName;
        System.DateTime LastPlay = System.DateTime.Now;

        /// <summary>
        /// When ExtraPlayCutoff is nonzero, a request must wait NextPlayCutoff plus ExtraPlayCutoff
        /// ms for each rejection still missing before ExtraPlayMaxCount is reached since the last
        /// play.
        /// </summary>
        int ExtraPlayCutoff = 0;
        int ExtraPlayMaxCount = 0;
        int NextPlayCutoff = 100;
        int NumberSinceLastPlay = 0;

        bool hasLoaded = false;

        /// <summary>
        /// Reads the first channel, so it relies on an earlier Play having loaded the buffers.
        /// </summary>
        public WaveFormat Format
        {
            get
            {
                return sounds[0].Format;
            }
        }

        public GameSoundGroup(string FileName)
        {
            // Shot and ship explosion sounds get 10 channels and the extra throttle. With 50, 20
            // and 20, the first repeat must wait about 50 + 20 * 20 = 450 ms, and each rejected
            // request lowers that by 20 ms, down to 50 ms.
            if (FileName.StartsWith("Sounds\\Shot") || FileName.StartsWith("Sounds\\ShipExplode"))
            {
                sounds = new GameSound[10];
                this.NextPlayCutoff = 50;
                this.ExtraPlayCutoff = 20;
                this.ExtraPlayMaxCount = 20;
            }
            else
                sounds = new GameSound[3];
            this.FileName = FileName;
            switch (FileName)
            {
                case "Sounds\\NuclearExplosion3.ogg":
                    NextPlayCutoff = 500;
                    break;
            }
        }


        void LoadIfNotHasLoaded()
        {
            if (this.hasLoaded == true)
                return;
            // The flag is set before loading, so if no buffers come back the channels stay null
            // and every Play finds nothing until Dispose clears the flag.
            this.hasLoaded = true;
            SecondarySoundBuffer[] buffers = DirectSoundWrapper.CreateSoundBuffersFromOgg(this.FileName, sounds.Length);
            if (buffers == null)
                return;
            for (int i = 0; i < sounds.Length; ++i)
                sounds[i] = new GameSound(buffers[i]);
        }

        bool CheckLastPlay()
        {
            int ms = System.Convert.ToInt32((System.DateTime.Now - LastPlay).TotalMilliseconds);
            // Example with the shot settings: after 5 rejections the window is 50 + 15 * 20 = 350
            // ms, plus a jitter from -40 to 39 ms.
            if (this.ExtraPlayCutoff > 0 && ExtraPlayMaxCount > NumberSinceLastPlay &&
                ms < NextPlayCutoff + (ExtraPlayMaxCount - NumberSinceLastPlay) * ExtraPlayCutoff + Configuration.PermanentRandom.Next(-40, 40))
            {
                NumberSinceLastPlay++;
                return false;
            }
            // Once the counter reaches ExtraPlayMaxCount, or without the extra throttle, only the
            // base cutoff and its jitter apply.
            if (ms < NextPlayCutoff + Configuration.PermanentRandom.Next(-40, 40))
            {
                NumberSinceLastPlay++;
                return false;
            }
            return true;
        }

        void SetLastPlay()
        {
            LastPlay = System.DateTime.Now;
            if (this.ExtraPlayMaxCount > 0)
            {
                // Subtracting instead of zeroing keeps rejections beyond the maximum, for example
                // 25 becomes 5, so a long burst keeps part of its shortened wait.
                NumberSinceLastPlay -= this.ExtraPlayMaxCount;
            }
            else
            {
                NumberSinceLastPlay = 0;
            }
            if (NumberSinceLastPlay < 0)
                NumberSinceLastPlay = 0;
        }

        public void Play(bool Loop, SoundType Type)
        {
            if (CheckLastPlay() == false)
                return;
            LoadIfNotHasLoaded();
            // If every channel is playing, the request is silently dropped and LastPlay is not
            // updated.
            foreach (GameSound gs in this.sounds)
            {
                if (gs != null && gs.SoundStatus != BufferStatus.Playing)
                {
                    gs.Play(Loop, Type);
                    SetLastPlay();
                    return;
                }
            }
        }

        public void Play(SoundType Type)
        {
            if (CheckLastPlay() == false)
                return;
            LoadIfNotHasLoaded();
            foreach (GameSound gs in this.sounds)
            {
                if (gs != null && gs.SoundStatus != BufferStatus.Playing)
                {
                    gs.Play(Type);
                    SetLastPlay();
                    return;
                }
            }
        }

        public void Play(bool Loop, int Volume, SoundType Type)
        {
            if (CheckLastPlay() == false)
                return;
            LoadIfNotHasLoaded();
            foreach (GameSound gs in this.sounds)
            {
                if (gs != null && gs.SoundStatus != BufferStatus.Playing)
                {
                    gs.Play(Loop, Volume, Type);
                    SetLastPlay();
                    return;
                }
            }
        }

        public void Stop()
        {
            foreach (GameSound gs in this.sounds)
            {
                if (gs != null)
                    gs.Stop();
            }
        }

        public void ResetToStart()
        {
            foreach (GameSound gs in this.sounds)
            {
                if (gs != null)
                    gs.ResetToStart();
            }
        }

        public void Dispose()
        {
            // Clearing the entries and hasLoaded lets a later Play create fresh buffers.
            for (int i = 0; i < sounds.Length; ++i)
            {
                GameSound gs = sounds[i];
                if (gs != null)
                {
                    gs.Dispose();
                    sounds[i] = null;
                }
            }
            this.hasLoaded = false;
        }
    }
}
