// Stands in for SlimDX's core (namespace SlimDX): result codes and their watches, the matrix, colour and vector types.
using System.Collections.Generic;

namespace SlimDX
{
    public struct Result
    {
        public int Code;

        public Result(int code)
        {
            Code = code;
        }

        public static bool operator ==(Result a, Result b) { return a.Code == b.Code; }
        public static bool operator !=(Result a, Result b) { return a.Code != b.Code; }
        public override bool Equals(object obj) { return obj is Result && ((Result)obj).Code == Code; }
        public override int GetHashCode() { return Code; }
    }

    public enum ResultWatchFlags { AlwaysIgnore = 1 }

    public static class Configuration
    {
        /// <summary>What a failing call does for each watched result; the stand-in's calls do not fail with these codes.</summary>
        public static readonly Dictionary<Result, ResultWatchFlags> ResultWatches = new Dictionary<Result, ResultWatchFlags>();

        public static void AddResultWatch(Result result, ResultWatchFlags flags)
        {
            ResultWatches[result] = flags;
        }
    }

    public enum WaveFormatTag : short { Pcm = 1 }

    public struct Matrix
    {
        public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

        public static Matrix Scaling(float x, float y, float z)
        {
            return new Matrix { M11 = x, M22 = y, M33 = z, M44 = 1 };
        }
    }

    public struct Vector3
    {
        public float X, Y, Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public struct Color4
    {
        public float Alpha, Red, Green, Blue;

        public Color4(int argb)
        {
            Alpha = ((argb >> 24) & 0xff) / 255f;
            Red = ((argb >> 16) & 0xff) / 255f;
            Green = ((argb >> 8) & 0xff) / 255f;
            Blue = (argb & 0xff) / 255f;
        }
    }
}
