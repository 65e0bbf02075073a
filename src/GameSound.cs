/*
 * Wraps one DirectSound secondary buffer as a game sound that can be played once or looped at a
 * volume chosen by sound category. The buffer is kept only when sound is enabled, and every member
 * checks for a null buffer, so a disabled or disposed sound quietly does nothing. Each Play
 * overload stops a buffer that is playing, looping or lost, applies the category volume from the
 * game settings, and then starts playback. Dispose releases the buffer and clears it, ending all
 * later effects.
 */
using System;
using SlimDX.DirectSound;
using SlimDX.Multimedia;

namespace AIWar
{
    public class GameSound : IDisposable
    {
        /// <summary>
        /// A missing buffer is reported as BufferLost rather than throwing.
        /// </summary>
        public BufferStatus SoundStatus => (buffer == null) ? BufferStatus.BufferLost : buffer.Status;
        public WaveFormat Format => (buffer == null) ? null : buffer.Format;
        public string RelatedText = "";
        public string PartialFilename = "";
        SecondarySoundBuffer buffer;

        public GameSound(SecondarySoundBuffer Buffer)
        {
            // With sound disabled the buffer stays null, making every other member a no-op.
            if (DirectSoundWrapper.IsSoundDisabled) return;
            buffer = Buffer;
        }

        public void Play(bool Loop, SoundType Type)
        {
            if (buffer != null)
            {
                // A buffer that is already playing, looping or reported lost is stopped before the
                // volume is set and playback starts again.
                if (SoundStatus == BufferStatus.Playing || SoundStatus == BufferStatus.Looping || SoundStatus == BufferStatus.BufferLost) buffer.Stop();
                SetVolume(Type);
                if (Loop) buffer.Play(0, PlayFlags.Looping);
                else buffer.Play(0, PlayFlags.None);
            }
        }
        public void Play(SoundType Type)
        {
            if (buffer != null)
            {
                if (SoundStatus == BufferStatus.Playing || SoundStatus == BufferStatus.Looping || SoundStatus == BufferStatus.BufferLost) buffer.Stop();
                SetVolume(Type);
                buffer.Play(0, PlayFlags.None);
            }
        }
        public void Play(bool Loop, int Volume, SoundType Type)
        {
            if (buffer != null)
            {
                if (SoundStatus == BufferStatus.Playing || SoundStatus == BufferStatus.Looping || SoundStatus == BufferStatus.BufferLost) buffer.Stop();
                SetVolume(Type);
                // The explicit Volume overwrites the category volume SetVolume just applied, so
                // Type has no lasting effect in this overload.
                buffer.Volume = Volume;
                if (Loop) buffer.Play(0, PlayFlags.Looping);
                else buffer.Play(0, PlayFlags.None);
            }
        }
        /// <summary>
        /// Copies the effective volume for the category from the global game settings; a type
        /// missing from the switch leaves the buffer volume unchanged.
        /// </summary>
        void SetVolume(SoundType Type)
        {
            if (buffer != null)
            {
                switch (Type)
                {
                    case SoundType.Explosion: buffer.Volume = GameForm.Instance.GameSettings.EffectiveExplosionVolume; break;
                    case SoundType.Interface: buffer.Volume = GameForm.Instance.GameSettings.EffectiveInterfaceVolume; break;
                    case SoundType.Voice: buffer.Volume = GameForm.Instance.GameSettings.EffectiveVoiceVolume; break;
                    case SoundType.Weapon: buffer.Volume = GameForm.Instance.GameSettings.EffectiveWeaponVolume; break;
                    case SoundType.ShipSounds: buffer.Volume = GameForm.Instance.GameSettings.EffectiveShipSoundsVolume; break;
                    case SoundType.Alerts: buffer.Volume = GameForm.Instance.GameSettings.EffectiveAlertsVolume; break;
                }
            }
        }
        public void Stop()
        {
            if (buffer != null) buffer.Stop();
        }
        public void ResetToStart()
        {
            // Moves the play cursor back to zero without stopping playback.
            if(buffer != null) buffer.CurrentPlayPosition = 0;
        }
        #region IDisposable Members
        public void Dispose()
        {
            if (buffer != null)
            {
                buffer.Dispose();
                // Clearing the field makes repeated Dispose calls and any later Play or Stop
                // harmless.
                buffer = null;
            }
        }
        #endregion
    }
}
