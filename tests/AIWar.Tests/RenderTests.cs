/*
 * Checks three rendering pieces separately. Game images are scaled to the size the caller asks
 * for, and a missing file throws. The world-to-screen point conversion round-trips at a set zoom.
 * Text measurement grows with length, line count and font. The zoom is static state shared with
 * other tests, so that test restores it in a finally block.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.Serialization;
using AIWar;
using Xunit;

namespace AIWar.Tests
{
	public class RenderTests
	{
		[Fact]
		public void GameImageIsLoadedAtTheRequestedSizeAndAMissingFileThrows()
		{
			// the image loader falls back to Images\EmptyPink.png at the size it asked for, so a placeholder fills its place
			string path = Path.Combine(Path.GetTempPath(), "aiwar-render-test.png");
			// A 3×2 PNG, deliberately unlike the grid size, so that the size assertions below can
			// only pass if the loader rescales it.
			using (Bitmap bitmap = new Bitmap(3, 2))
				bitmap.Save(path, ImageFormat.Png);
			GameImage image = new GameImage(path, GameForm.SIZE_GRID, null);
			Assert.Equal(GameForm.SIZE_GRID, image.Width);
			Assert.Equal(GameForm.SIZE_GRID, image.Height);
			Assert.ThrowsAny<Exception>(() => new GameImage(path + ".missing.png", GameForm.SIZE_GRID, null));
		}

		[Fact]
		public void PointToCursorAndPointFromCursorAreInverseAtAZoom()
		{
			// The form is created without running its constructor, so the conversions depend only
			// on the static zoom and viewport centre set just below.
			GameForm game = (GameForm)FormatterServices.GetUninitializedObject(typeof(GameForm));
			Direct3DWrapper.SetZoom(FInt.FromParts(0, 500), true, true, Mat.Zero);
			Direct3DWrapper.SetViewportCenter(5000, -3000);
			try
			{
				// World offset (400, 400) from the centre becomes screen offset (200, 200): the
				// half zoom halves distances, and screen Y is not flipped relative to world Y.
				Point screen = game.PointToCursor(5400, -2600);
				Point center = game.PointToCursor(5000, -3000);
				Assert.Equal(new Point(200, 200), new Point(screen.X - center.X, screen.Y - center.Y));
				Assert.Equal(new Point(5400, -2600), game.PointFromCursor(screen));
			}
			finally
			{
				// Zoom is process-wide, so it goes back to one even when an assertion fails;
				// otherwise later tests would render at half size.
				Direct3DWrapper.SetZoom(Mat.One, true, true, Mat.Zero);
			}
		}

		[Fact]
		public void MeasureTextGrowsWithTheText()
		{
			// The fonts are static and are loaded before the renderer is built and asked to
			// measure anything.
			Direct3DRenderer.InitFonts(false);
			Direct3DRenderer R = new Direct3DRenderer(null);
			Size word = R.MeasureText("Fighter", FontType.MediumInfo);
			Assert.True(word.Width > 0 && word.Height > 0);
			Assert.True(R.MeasureText("Fighter Fighter", FontType.MediumInfo).Width > word.Width);
			Assert.True(R.MeasureText("Fighter" + Environment.NewLine + "Fighter", FontType.MediumInfo).Height > word.Height);
			Assert.True(R.MeasureText("Fighter", FontType.Normal).Width > R.MeasureText("Fighter", FontType.SemiMiniscule).Width);
		}
	}
}
