/*
 * Plays one short OGG file twice, first through a sound group as an effect and then as streamed
 * music. The music part follows its states: playing, paused, playing again, and finally complete
 * on its own. The sound code reads the music volume through GameForm.Instance, so the test
 * installs a bare form there and puts the old one back at the end.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using AIWar;
using Xunit;

namespace AIWar.Tests
{
	public class SoundTests
	{
		[Fact]
		public void AnOggPlaysAsASoundEffectAndAsMusicThatRunsThroughOnItsOwnAndThenIsComplete()
		{
			GameForm previous = GameForm.Instance;
			// The form is created without its constructor, and its finalizer is suppressed so it
			// never runs on fields a constructor would have set.
			GameForm game = (GameForm)FormatterServices.GetUninitializedObject(typeof(GameForm));
			GC.SuppressFinalize(game);
			game.GameSettings = new GameSettings(); // the music volume
			GameForm.Instance = game;
			DirectSoundWrapper.Initialize(new Control());

			// Data/Short.ogg: half a second of silence, 8000 samples a second
			string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "Short.ogg");
			GameSoundGroup effect = new GameSoundGroup(file);
			Thread.Sleep(200); // a group plays a sound at most every 100 ms or so
			effect.Play(SoundType.Interface);
			Assert.Equal(8000, effect.Format.SamplesPerSecond);

			GameMusic music = new GameMusic(file);
			Assert.Equal(BufferPlayState.Playing, music.State);
			music.Pause();
			// The pause lasts twice the clip's length, so the assertion also shows that paused
			// music does not run through to Complete.
			Thread.Sleep(1000);
			Assert.Equal(BufferPlayState.Paused, music.State);
			music.UnPause();
			Assert.Equal(BufferPlayState.Playing, music.State);
			// Waits up to 100 × 50 ms = 5 s for the half-second clip to finish playing, and stops
			// polling as soon as it is Complete.
			for (int i = 0; i < 100 && music.State != BufferPlayState.Complete; i++)
				Thread.Sleep(50);
			Assert.Equal(BufferPlayState.Complete, music.State);
			music.Dispose();
			GameForm.Instance = previous;
		}
	}
}
