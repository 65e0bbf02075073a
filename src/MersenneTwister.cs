namespace AIWar
{
    /// <summary>
    /// MT19937 (Matsumoto and Nishimura), seeded as init_genrand does: the same sequence on every machine,
    /// which the lock-step simulation needs.
    /// </summary>
    public class MersenneTwister
    {
        private const int N = 624;
        private const int M = 397;
        private readonly uint[] state = new uint[N];
        private int index;

        public MersenneTwister(int Seed)
        {
            state[0] = (uint)Seed;
            for (index = 1; index < N; index++)
                state[index] = 1812433253u * (state[index - 1] ^ (state[index - 1] >> 30)) + (uint)index;
        }

        private uint NextUInt()
        {
            if (index >= N)
            {
                for (int k = 0; k < N; k++)
                {
                    uint bits = (state[k] & 0x80000000u) | (state[(k + 1) % N] & 0x7fffffffu);
                    state[k] = state[(k + M) % N] ^ (bits >> 1) ^ ((bits & 1u) * 0x9908b0dfu);
                }
                index = 0;
            }
            uint y = state[index++];
            y ^= y >> 11;
            y ^= (y << 7) & 0x9d2c5680u;
            y ^= (y << 15) & 0xefc60000u;
            y ^= y >> 18;
            return y;
        }

        /// <summary>A non-negative int: the generator's 32 bits without the lowest.</summary>
        public int Next()
        {
            return (int)(NextUInt() >> 1);
        }

        public int Next(int MaxValue)
        {
            return Next(0, MaxValue);
        }

        /// <summary>MinValue inclusive, MaxValue exclusive, like System.Random; MinValue when the range is empty.</summary>
        public int Next(int MinValue, int MaxValue)
        {
            if (MaxValue <= MinValue)
                return MinValue;
            return MinValue + (int)(((ulong)NextUInt() * (ulong)((long)MaxValue - MinValue)) >> 32);
        }
    }
}
