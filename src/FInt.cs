/*
 * Fixed-point arithmetic on a 64-bit count of 1/4096ths, with operators for mixing with ints,
 * conversions to int, float and double, and ordering by the raw value alone. In the mixed FInt and
 * int operators, adding or subtracting scales the int by ONE first, while multiplying or dividing
 * by an int works on the raw value directly.
 */
using System;

namespace AIWar
{
    /// <summary>
    /// Fixed-point number: RawValue counts 1/4096ths. The simulation runs in lock-step on every client,
    /// so all of its arithmetic is integer-only; results truncate toward zero, like integer division.
    /// </summary>
    public struct FInt : IComparable<FInt>
    {
        private const int SHIFT_AMOUNT = 12;
        /// <summary>
        /// 4096, so Create(3) stores RawValue 12288 and Create(3, false) stores 3, a mere 3/4096.
        /// </summary>
        private const long ONE = 1L << SHIFT_AMOUNT;

        public long RawValue;

        public static readonly FInt OneF = Create(1, true);

        /// <summary>UseMultiple: true makes the integer Value, false takes Value as the raw value (as saved from RawValue).</summary>
        public static FInt Create(long Value, bool UseMultiple)
        {
            FInt f;
            f.RawValue = UseMultiple ? Value * ONE : Value;
            return f;
        }

        public static FInt Create(long Value)
        {
            return Create(Value, true);
        }

        /// <summary>FromParts(1, 500) = 1.5; PostDecimal is in thousandths (FromParts(0, 70) = 0.07). The sign of PreDecimal applies to both parts: FromParts(-1, 500) = -1.5.</summary>
        public static FInt FromParts(int PreDecimal, int PostDecimal)
        {
            // Rounds the thousandths to the nearest 1/4096th: FromParts(0, 70) gives
            // (70*4096+500)/1000 = 287 raw, about 0.0701.
            long fraction = ((long)PostDecimal * ONE + 500) / 1000;
            // FromParts(-1, 500): fraction is 2048, so the raw value is -4096 - 2048 = -6144,
            // which is -1.5.
            return Create((long)PreDecimal * ONE + (PreDecimal < 0 ? -fraction : fraction), false);
        }

        public int IntValue
        {
            // Divides rather than shifts, so negative values truncate toward zero: raw -6144
            // (-1.5) gives -1, not -2.
            get { return (int)(RawValue / ONE); }
        }

        public int ToInt()
        {
            return IntValue;
        }

        public float ToFloat()
        {
            return (float)RawValue / ONE;
        }

        public double ToDouble()
        {
            return (double)RawValue / ONE;
        }

        public int CompareTo(FInt Other)
        {
            return RawValue.CompareTo(Other.RawValue);
        }

        public override string ToString()
        {
            return ToDouble().ToString("0.###");
        }

        public static implicit operator FInt(int Value) { return Create(Value, true); }
        /// <summary>
        /// Treats the long as a whole number, so (FInt)5L is 5, not raw 5; Create(Value, false) is
        /// the way to rebuild from a saved RawValue.
        /// </summary>
        public static explicit operator FInt(long Value) { return Create(Value, true); }
        public static explicit operator int(FInt Value) { return Value.IntValue; }

        public static FInt operator -(FInt a) { return Create(-a.RawValue, false); }

        public static FInt operator +(FInt a, FInt b) { return Create(a.RawValue + b.RawValue, false); }
        public static FInt operator -(FInt a, FInt b) { return Create(a.RawValue - b.RawValue, false); }
        /// <summary>
        /// The raw product is in 1/4096² units, so it is divided back by ONE: 1.5 * 2.5 gives
        /// 6144*10240/4096 = 15360 raw, which is 3.75. It overflows once the raw product passes the
        /// long range.
        /// </summary>
        public static FInt operator *(FInt a, FInt b) { return Create(a.RawValue * b.RawValue / ONE, false); }
        /// <summary>
        /// The dividend is scaled up by ONE first, so the quotient keeps its fraction: 3 / 2 gives
        /// 12288*4096/8192 = 6144 raw (1.5). A zero divisor throws DivideByZeroException.
        /// </summary>
        public static FInt operator /(FInt a, FInt b) { return Create(a.RawValue * ONE / b.RawValue, false); }

        public static FInt operator +(FInt a, int b) { return Create(a.RawValue + b * ONE, false); }
        public static FInt operator -(FInt a, int b) { return Create(a.RawValue - b * ONE, false); }
        /// <summary>
        /// The int multiplies the raw value with no rescaling, and the division below divides it
        /// the same way, truncating toward zero.
        /// </summary>
        public static FInt operator *(FInt a, int b) { return Create(a.RawValue * b, false); }
        public static FInt operator /(FInt a, int b) { return Create(a.RawValue / b, false); }

        public static FInt operator +(int a, FInt b) { return b + a; }
        public static FInt operator -(int a, FInt b) { return Create(a * ONE - b.RawValue, false); }
        public static FInt operator *(int a, FInt b) { return b * a; }
        /// <summary>
        /// ONE appears twice, once to make a an FInt and once to keep the quotient's fraction: 3 /
        /// 1.5 gives 3*4096*4096/6144 = 8192 raw, which is 2.
        /// </summary>
        public static FInt operator /(int a, FInt b) { return Create(a * ONE * ONE / b.RawValue, false); }

        public static bool operator ==(FInt a, FInt b) { return a.RawValue == b.RawValue; }
        public static bool operator !=(FInt a, FInt b) { return a.RawValue != b.RawValue; }
        public static bool operator <(FInt a, FInt b) { return a.RawValue < b.RawValue; }
        public static bool operator >(FInt a, FInt b) { return a.RawValue > b.RawValue; }
        public static bool operator <=(FInt a, FInt b) { return a.RawValue <= b.RawValue; }
        public static bool operator >=(FInt a, FInt b) { return a.RawValue >= b.RawValue; }
    }
}
