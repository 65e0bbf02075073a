/*
 * Integer math on FInt, whose raw values are in 1/4096 units (pi/2 is 6434). CORDIC sine, cosine
 * and point angles work internally in 1/2^24 units and round back. An integer square root feeds
 * Sqrt, the midspeed distance and the segment-circle test. The point helpers build on
 * GetPointOnLine, which scales a delta by a ratio of distances. The circle tests first reject by
 * bounding box, then use squared distances or a cross product.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace AIWar
{
    /// <summary>
    /// Integer-only math for the simulation (angles are radians as FInt); the *Double and DistanceBetweenPoints
    /// helpers are for display only. Sin, Cos and the angle between points use CORDIC on 1/2^24 units.
    /// </summary>
    public static class Mat
    {
        public static readonly FInt Zero = FInt.Create(0, false);
        public static readonly FInt One = FInt.Create(1, true);
        public static readonly FInt HalfPIF = FInt.Create(6434, false); // pi/2 * 4096
        public static readonly FInt PI = FInt.Create(12868, false);
        public static readonly FInt ThreeHalfPIF = FInt.Create(19302, false);
        public static readonly FInt TwoPIF = FInt.Create(25736, false);

        /// <summary>(0,0) is an empty (cleared) point; DefaultNonEmptyPoint stands in for a real location that happens to be there.</summary>
        public static readonly Point DefaultNonEmptyPoint = new Point(1, 1);

        private const long CORDIC_GAIN = 10188014; // product of 1/sqrt(1 + 2^-2i), i = 0..23, in 1/2^24 units
        private const long CORDIC_PI = 52707179; // pi * 2^24
        private static readonly long[] CordicAtan = { 13176795, 7778716, 4110060, 2086331, 1047214, 524117, 262123, 131069 }; // atan(2^-i); from i = 8 on it is 2^(24-i)

        private static long AtanStep(int i)
        {
            return i < CordicAtan.Length ? CordicAtan[i] : 1L << (24 - i);
        }

        /// <summary>
        /// One CORDIC rotation gives both results. x starts at the gain and y at 0, and each step
        /// turns the vector by atan(2^-i) in whichever direction drives z toward 0. This leaves x
        /// near cos and y near sin, times 2^24.
        /// </summary>
        private static void SinCos(FInt Angle, out FInt Sine, out FInt Cosine)
        {
            // Wraps into (-pi, pi]. The % keeps the sign of a negative angle, hence the add.
            long a = Angle.RawValue % TwoPIF.RawValue;
            if (a < 0)
                a += TwoPIF.RawValue;
            if (a > PI.RawValue)
                a -= TwoPIF.RawValue;
            bool negate = false;
            // The rotation only reaches about 99 degrees either way, so angles past pi/2 are moved
            // by pi and both results negated. PI (12868) becomes 0 with negate set, giving cos -1;
            // 3pi/2 (19302) wraps to -6434, giving sin -1.
            if (a > HalfPIF.RawValue)
            {
                a -= PI.RawValue;
                negate = true;
            }
            else if (a < -HalfPIF.RawValue)
            {
                a += PI.RawValue;
                negate = true;
            }
            // The << 12 converts from 1/4096 units to the 1/2^24 units of the gain and the atan
            // table.
            long x = CORDIC_GAIN, y = 0, z = a << 12;
            for (int i = 0; i < 24; i++)
            {
                long oldX = x;
                if (z >= 0)
                {
                    x -= y >> i;
                    y += oldX >> i;
                    z -= AtanStep(i);
                }
                else
                {
                    x += y >> i;
                    y -= oldX >> i;
                    z += AtanStep(i);
                }
            }
            // Adds half a unit (2048) before shifting back to 1/4096, so the result rounds to
            // nearest.
            x = (x + 2048) >> 12;
            y = (y + 2048) >> 12;
            Sine = FInt.Create(negate ? -y : y, false);
            Cosine = FInt.Create(negate ? -x : x, false);
        }

        public static FInt Sin(FInt Angle)
        {
            FInt sine, cosine;
            SinCos(Angle, out sine, out cosine);
            return sine;
        }

        public static FInt Cos(FInt Angle)
        {
            FInt sine, cosine;
            SinCos(Angle, out sine, out cosine);
            return cosine;
        }

        private static long SquareRoot(long Value)
        {
            // Digit-by-digit root, rounded down; bit starts at the largest power of four not above
            // Value. For 10: bit 4 leaves Value 6 and result 4, then bit 1 leaves result 3. Zero
            // or negative input returns 0.
            long result = 0, bit = 1L << 62;
            while (bit > Value)
                bit >>= 2;
            while (bit != 0)
            {
                if (Value >= result + bit)
                {
                    Value -= result + bit;
                    result = (result >> 1) + bit;
                }
                else
                    result >>= 1;
                bit >>= 2;
            }
            return result;
        }

        public static FInt Sqrt(int Value)
        {
            // Shifting by 24 before the root leaves sqrt(Value) * 4096, which is the raw FInt; 2
            // gives 5792, about 1.414.
            return Value <= 0 ? Zero : FInt.Create(SquareRoot((long)Value << 24), false);
        }

        public static FInt DegreesToRadiansF(FInt Degrees)
        {
            // Multiplies before dividing, so 90 degrees becomes 90 * pi / 180, about pi/2, without
            // losing the fraction.
            return Degrees * PI / 180;
        }

        public static FInt DegreesToRadiansF(int Degrees)
        {
            return DegreesToRadiansF((FInt)Degrees);
        }

        public static FInt Max(FInt a, FInt b)
        {
            return a > b ? a : b;
        }

        public static FInt Min(FInt a, FInt b)
        {
            return a < b ? a : b;
        }

        /// <summary>Angle of the direction from Point1 to Point2, in [0, 2pi): 0 along +X, pi/2 along +Y, so Point2 = Point1 + d * (Cos, Sin).</summary>
        public static FInt AngleBetweenPointsRadians(Point Point1, Point Point2)
        {
            // Vectoring CORDIC: the vector is rotated onto +X while z sums the rotations, so z
            // ends as the angle. Coordinates are scaled by 2^24 to match the atan table.
            long x = (long)Point2.X - Point1.X, y = (long)Point2.Y - Point1.Y, z = 0;
            if (x == 0 && y == 0)
                return Zero;
            x <<= 24;
            y <<= 24;
            // A vector in the left half-plane is beyond the rotation's reach. It is turned by pi
            // first (both components negated), and z starts at pi.
            if (x < 0)
            {
                x = -x;
                y = -y;
                z = CORDIC_PI;
            }
            for (int i = 0; i < 24; i++)
            {
                long oldX = x;
                if (y > 0)
                {
                    x += y >> i;
                    y -= oldX >> i;
                    z += AtanStep(i);
                }
                else
                {
                    x -= y >> i;
                    y += oldX >> i;
                    z -= AtanStep(i);
                }
            }
            // Rounds to 1/4096 units and folds into [0, 2pi). A target straight down in -Y ends
            // with z near -6434, which becomes 19302 (3pi/2).
            long raw = ((z + 2048) >> 12) % TwoPIF.RawValue;
            return FInt.Create(raw < 0 ? raw + TwoPIF.RawValue : raw, false);
        }

        public static double AngleBetweenPointsRadiansDouble(Point Point1, Point Point2)
        {
            double angle = Math.Atan2(Point2.Y - Point1.Y, Point2.X - Point1.X);
            return angle < 0 ? angle + Math.PI * 2 : angle;
        }

        public static double DistanceBetweenPoints(Point Point1, Point Point2)
        {
            double x = Point2.X - Point1.X, y = Point2.Y - Point1.Y;
            return Math.Sqrt(x * x + y * y);
        }

        /// <summary>Octagonal estimate of the distance, within 4% (no square root).</summary>
        public static int ApproxDistanceBetweenPointsFast(Point Point1, Point Point2)
        {
            long x = Math.Abs((long)Point2.X - Point1.X), y = Math.Abs((long)Point2.Y - Point1.Y);
            long max = Math.Max(x, y), min = Math.Min(x, y);
            // Weights are over 1024: about 0.98 max + 0.43 min, less 0.04 max when min exceeds a
            // sixteenth of max. For (3,4): 4028 + 1323 - 160 = 5191, and (5191 + 512) >> 10 = 5.
            long approx = max * 1007 + min * 441;
            if (max < (min << 4))
                approx -= max * 40;
            return (int)((approx + 512) >> 10);
        }

        /// <summary>The distance, rounded down.</summary>
        public static int ApproxDistanceBetweenPointsMidspeed(Point Point1, Point Point2)
        {
            long x = (long)Point2.X - Point1.X, y = (long)Point2.Y - Point1.Y;
            // Exact squared distance in long, then the floor root; (0,0) to (3,5) gives 5.
            return (int)SquareRoot(x * x + y * y);
        }

        /// <summary>The larger of the X and Y distances: cheap, never more than the true distance, up to 29% less on diagonals.</summary>
        public static int VeryBasicWrongRange(Point Point1, Point Point2)
        {
            return (int)Math.Max(Math.Abs((long)Point2.X - Point1.X), Math.Abs((long)Point2.Y - Point1.Y));
        }

        public static bool BasicRangeCheck(Point Point1, Point Point2, int Range)
        {
            long x = (long)Point2.X - Point1.X, y = (long)Point2.Y - Point1.Y;
            // Inclusive and compared squared, so no root is taken. For (0,0) to (3,4) with Range
            // 5: 25 <= 25, true.
            return x * x + y * y <= (long)Range * Range;
        }

        public static bool IsPointEmpty(Point P)
        {
            return P.X == 0 && P.Y == 0;
        }

        /// <summary>The point at DistanceWanted from Start along the ray through Toward, which is DistanceBetween from Start.</summary>
        public static Point GetPointOnLine(Point Start, Point Toward, int DistanceBetween, int DistanceWanted)
        {
            // Coincident points give no direction, so Start is returned.
            if (DistanceBetween == 0)
                return Start;
            // Scales the whole delta by DistanceWanted / DistanceBetween in long, truncating
            // toward zero. (0,0) toward (6,8), 10 apart, 5 wanted gives (3,4); a wanted distance
            // beyond DistanceBetween lands past Toward.
            return new Point(Start.X + (int)(((long)Toward.X - Start.X) * DistanceWanted / DistanceBetween),
                Start.Y + (int)(((long)Toward.Y - Start.Y) * DistanceWanted / DistanceBetween));
        }

        public static Point GetPointOnLine(Point Start, Point Toward, int DistanceWanted)
        {
            // The divisor is the rounded-down distance, so the result can land slightly beyond
            // DistanceWanted.
            return GetPointOnLine(Start, Toward, ApproxDistanceBetweenPointsMidspeed(Start, Toward), DistanceWanted);
        }

        /// <summary>Adds Count points on the line through End perpendicular to Start-End, Spacing apart, alternately on either side of End.</summary>
        public static void GetPointsOnPerpendicularLine(Point Start, Point End, int Spacing, int Count, List<Point> Points)
        {
            int length = ApproxDistanceBetweenPointsMidspeed(Start, End);
            if (length == 0)
                return;
            // The Start-End delta turned a quarter turn. It has the same length, so dividing by
            // length turns offset into distance along it.
            long perpendicularX = (long)Start.Y - End.Y, perpendicularY = (long)End.X - Start.X;
            for (int i = 0; i < Count; i++)
            {
                // Offsets run +1, -1, +2, -2, ... times Spacing, so End itself is never added;
                // points are appended without clearing the list. Start (0,0), End (10,0), Spacing
                // 5, Count 3 gives (10,5), (10,-5), (10,10).
                long offset = (i % 2 == 0 ? 1 : -1) * (i / 2 + 1) * (long)Spacing;
                Points.Add(new Point(End.X + (int)(perpendicularX * offset / length), End.Y + (int)(perpendicularY * offset / length)));
            }
        }

        public static Point GetPointFromCircleCenter(Point Center, FInt Radius, FInt Angle)
        {
            return new Point(Center.X + (Radius * Cos(Angle)).IntValue, Center.Y + (Radius * Sin(Angle)).IntValue);
        }

        public static Point GetRandomPointFromCircleCenter(MersenneTwister Rand, Point Center, int MinRadius, int MaxRadius)
        {
            // The angle is drawn before the radius, so swapping these calls changes which random
            // value each gets. Angles are whole degrees.
            FInt angle = DegreesToRadiansF(Rand.Next(0, 360));
            return GetPointFromCircleCenter(Center, Rand.Next(MinRadius, MaxRadius), angle);
        }

        /// <summary>Moves Moving toward Anchor, onto the line between them, MaxDistance - Margin away from Anchor.</summary>
        public static Point BringPointsTogether(Point Moving, Point Anchor, int MaxDistance, int Margin)
        {
            // Measured from Anchor toward Moving, so Moving ends at that distance whether it
            // started nearer or farther. A Margin of at least MaxDistance puts it on Anchor.
            return GetPointOnLine(Anchor, Moving, Math.Max(0, MaxDistance - Margin));
        }

        /// <summary>Whether the segment Start-End passes within Radius of Center; cheap bounding-box rejection first.</summary>
        public static bool LineIntersectsCircle(Point Start, Point End, Point Center, int Radius)
        {
            // The segment's bounding box grown by Radius; a center outside it cannot be within
            // Radius of the segment.
            if (Center.X + Radius < Math.Min(Start.X, End.X) || Center.X - Radius > Math.Max(Start.X, End.X)
                || Center.Y + Radius < Math.Min(Start.Y, End.Y) || Center.Y - Radius > Math.Max(Start.Y, End.Y))
                return false;
            return PotentiallySlowLineIntersectsCircle(Start, End, Center, Radius);
        }

        /// <summary>Whether the segment Start-End passes within Radius of Center (takes a square root).</summary>
        public static bool PotentiallySlowLineIntersectsCircle(Point Start, Point End, Point Center, int Radius)
        {
            long dx = (long)End.X - Start.X, dy = (long)End.Y - Start.Y;
            long fx = (long)Center.X - Start.X, fy = (long)Center.Y - Start.Y;
            // along is the projection of Center onto the segment, times its squared length. At or
            // below 0 the nearest point is Start; at or above lengthSquared it is End. A
            // zero-length segment goes to the Start check.
            long lengthSquared = dx * dx + dy * dy, along = fx * dx + fy * dy;
            if (along <= 0)
                return BasicRangeCheck(Start, Center, Radius);
            if (along >= lengthSquared)
                return BasicRangeCheck(End, Center, Radius);
            // In between, the distance to the line is |cross| / length, tested as |cross| <=
            // Radius * length. The floor root makes the test slightly stricter.
            return Math.Abs(dx * fy - dy * fx) <= Radius * SquareRoot(lengthSquared);
        }

        public static bool RectIntersectsCircle(Rectangle Rect, Point Center, int Radius)
        {
            // Clamps Center into the rectangle to find its nearest point, which is Center itself
            // when inside, giving distance 0. Right and Bottom count as inside.
            Point nearest = new Point(Math.Max(Rect.Left, Math.Min(Center.X, Rect.Right)), Math.Max(Rect.Top, Math.Min(Center.Y, Rect.Bottom)));
            return BasicRangeCheck(nearest, Center, Radius);
        }
    }
}
