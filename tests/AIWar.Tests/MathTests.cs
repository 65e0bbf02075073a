/*
 * Checks the fixed-point FInt type, the Mat helpers built on it, the seeded MersenneTwister and
 * the Compressor string codecs against hand-worked values. FInt keeps values in 4096ths, so where
 * a result is not exactly representable the asserts compare raw values with a tolerance of a step
 * or so.
 */
using System.Collections.Generic;
using System.Drawing;
using AIWar;
using Xunit;

namespace AIWar.Tests
{
    public class MathTests
    {
        [Fact]
        public void FixedPointIsExactInThousandthsAndTruncatesTowardZero()
        {
            // 1.5 × 1.5 = 2.25, exact in thousandths.
            Assert.Equal(FInt.FromParts(2, 250), FInt.FromParts(1, 500) * FInt.FromParts(1, 500));
            Assert.Equal(287, FInt.FromParts(0, 70).RawValue); // 0.07 * 4096, rounded
            // The sign of the whole part applies to the fraction too: FromParts(-1, 500) is -1.5.
            Assert.Equal(-FInt.FromParts(1, 500), FInt.FromParts(-1, 500));
            Assert.Equal(FInt.FromParts(3, 500), (FInt)7 / 2);
            // 4096 / 3 = 1365.33, truncated to 1365.
            Assert.Equal(1365, (1 / (FInt)3).RawValue);
            // 2.999 casts to 2: the int cast truncates instead of rounding.
            Assert.Equal(2, (int)FInt.FromParts(2, 999));
            // -3.5 gives -3, toward zero, not -4.
            Assert.Equal(-3, (-(FInt)7 / 2).IntValue);
            Assert.True(FInt.FromParts(0, 500) * 4 > 1 && 3 - FInt.OneF == 2);
            FInt saved = FInt.FromParts(12, 345);
            // Rebuilding from RawValue with false gives back the same value, so a stored raw
            // number round-trips.
            Assert.Equal(saved, FInt.Create(saved.RawValue, false));
        }

        [Fact]
        public void TrigIsExactAtRightAnglesAndMatchesPointAngles()
        {
            Assert.Equal(Mat.Zero, Mat.Sin(Mat.Zero));
            Assert.Equal(Mat.One, Mat.Cos(Mat.Zero));
            Assert.Equal(Mat.One, Mat.Sin(Mat.HalfPIF));
            Assert.Equal(Mat.Zero, Mat.Cos(Mat.HalfPIF));
            Assert.Equal(Mat.Zero, Mat.Sin(Mat.PI));
            Assert.Equal(-Mat.One, Mat.Cos(Mat.PI));
            // -π/2 plus three full turns comes back to the same angle, sine -1.
            Assert.Equal(-Mat.One, Mat.Sin(-Mat.HalfPIF + Mat.TwoPIF * 3));
            // sin 30° = 0.5, which is 2048 raw; one raw step either way is allowed.
            Assert.InRange(Mat.Sin(Mat.DegreesToRadiansF(30)).RawValue, 2047, 2049);
            Assert.Equal(Mat.HalfPIF, Mat.DegreesToRadiansF(90));

            Point origin = new Point(100, 100);
            // Angles start along +x and grow toward +y: +y is π/2, -x is π, -y is 3π/2.
            Assert.Equal(Mat.Zero, Mat.AngleBetweenPointsRadians(origin, new Point(110, 100)));
            Assert.Equal(Mat.HalfPIF, Mat.AngleBetweenPointsRadians(origin, new Point(100, 110)));
            Assert.Equal(Mat.PI, Mat.AngleBetweenPointsRadians(origin, new Point(90, 100)));
            Assert.Equal(Mat.ThreeHalfPIF, Mat.AngleBetweenPointsRadians(origin, new Point(100, 90)));
            FInt angle = Mat.DegreesToRadiansF(200);
            // A large radius keeps integer rounding of the point small, so the angle read back is
            // within one raw step of 200°.
            Point onCircle = Mat.GetPointFromCircleCenter(origin, 100000, angle);
            Assert.InRange(Mat.AngleBetweenPointsRadians(origin, onCircle).RawValue, angle.RawValue - 1, angle.RawValue + 1);
        }

        [Fact]
        public void DistanceAndRangeFunctions()
        {
            Point a = new Point(0, 0), b = new Point(300, 400);
            // 3-4-5 triangle, so the exact distance is 500.
            Assert.Equal(500, Mat.ApproxDistanceBetweenPointsMidspeed(a, b));
            // The fast form may be off by 12 at 500 and by 25 at 1000.
            Assert.InRange(Mat.ApproxDistanceBetweenPointsFast(a, b), 488, 512);
            Assert.InRange(Mat.ApproxDistanceBetweenPointsFast(a, new Point(0, -1000)), 975, 1025);
            // Gives 400 here, the larger of |dx| = 300 and |dy| = 400, not the true 500.
            Assert.Equal(400, Mat.VeryBasicWrongRange(a, b));
            // The limit is inclusive: 500 passes, 499 fails.
            Assert.True(Mat.BasicRangeCheck(a, b, 500));
            Assert.False(Mat.BasicRangeCheck(a, b, 499));
            // 10 along the direction to (30,40), whose length is 50: 10/50 of (30,40).
            Assert.Equal(new Point(6, 8), Mat.GetPointOnLine(a, new Point(30, 40), 10));
            // (60,80) lies 100 from a, on the line from a to b.
            Assert.Equal(new Point(60, 80), Mat.BringPointsTogether(b, a, 110, 10));

            Point end = new Point(100, 0);
            // The circle at (50,10) with radius 10 just touches the segment along y = 0, which
            // counts; radius 9 misses.
            Assert.True(Mat.LineIntersectsCircle(a, end, new Point(50, 10), 10));
            Assert.False(Mat.LineIntersectsCircle(a, end, new Point(50, 10), 9));
            // The circle lies on the line's extension but 20 past the segment's end, so it does
            // not count.
            Assert.False(Mat.PotentiallySlowLineIntersectsCircle(a, end, new Point(120, 0), 10));
            // A circle at (15,5) with radius 5 touches the right edge x = 10; at (15,15) the
            // nearest corner (10,10) is about 7.07 away.
            Assert.True(Mat.RectIntersectsCircle(new Rectangle(0, 0, 10, 10), new Point(15, 5), 5));
            Assert.False(Mat.RectIntersectsCircle(new Rectangle(0, 0, 10, 10), new Point(15, 15), 5));

            List<Point> beams = new List<Point>();
            // Points are set out across the line at its end, 40 apart on alternate sides: +40,
            // -40, then +80, and appended to the list given.
            Mat.GetPointsOnPerpendicularLine(a, end, 40, 3, beams);
            Assert.Equal(new[] { new Point(100, 40), new Point(100, -40), new Point(100, 80) }, beams);
        }

        [Fact]
        public void MersenneTwisterGivesTheReferenceSequenceWithinBounds()
        {
            // Next returns each 32-bit output shifted right by one, so the expected values are the
            // 32-bit sequence for seed 5489, halved.
            MersenneTwister mt = new MersenneTwister(5489);
            foreach (uint reference in new uint[] { 3499211612, 581869302, 3890346734, 3586334585, 545404204 })
                Assert.Equal((int)(reference >> 1), mt.Next());
            // Five outputs are already taken; this loop takes outputs 6 to 9999.
            for (int i = 6; i < 10000; i++)
                mt.Next();
            Assert.Equal((int)(4123659995u >> 1), mt.Next()); // the 10000th output

            MersenneTwister rnd = new MersenneTwister(42);
            bool sawMin = false, sawLast = false;
            for (int i = 0; i < 2000; i++)
            {
                // The upper bound is exclusive, giving -3..3, and both ends must turn up in 2000
                // draws.
                int n = rnd.Next(-3, 4);
                Assert.InRange(n, -3, 3);
                sawMin |= n == -3;
                sawLast |= n == 3;
                Assert.InRange(rnd.Next(10), 0, 9);
            }
            Assert.True(sawMin && sawLast);
            // Equal bounds return that bound.
            Assert.Equal(5, rnd.Next(5, 5));
            Assert.Equal(new MersenneTwister(42).Next(0, 1000000), new MersenneTwister(42).Next(0, 1000000));
        }

        [Fact]
        public void CompressionRoundTripsToSingleLineTextWithoutSeparators()
        {
            // The input holds the | and newline separators plus a 5000-character run, so every
            // codec must shrink it below a quarter.
            string text = "1|2|Fighter|\n" + new string('x', 5000) + "|\r\nend";
            foreach (string compressed in new[] { Compressor.CompressStringGZip(text), Compressor.CompressStringBig(text, 3), Compressor.CompressStringBig(text, 9) })
            {
                // Output must carry neither | nor a newline, so it can sit inside a |-separated
                // line.
                Assert.DoesNotContain("|", compressed);
                Assert.DoesNotContain("\n", compressed);
                Assert.True(compressed.Length < text.Length / 4);
                // Either decompressor reads all three outputs.
                Assert.Equal(text, Compressor.DecompressStringBig(compressed));
                Assert.Equal(text, Compressor.DecompressStringGZip(compressed));
            }
        }
    }
}
