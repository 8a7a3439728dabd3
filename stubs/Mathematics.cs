// Stand-in for Unity's Unity.Mathematics package, which no registry serves here.
// Holds only the members that Fennelia.Grid, its example and its tests call.
using System;

namespace Unity.Mathematics
{
    public struct bool2
    {
        public bool x, y;

        public bool2(bool x, bool y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct int2
    {
        public int x, y;

        public static readonly int2 zero = default;

        public int2(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static int2 operator -(int2 a, int2 b) => new int2(a.x - b.x, a.y - b.y);
        public static bool2 operator ==(int2 a, int2 b) => new bool2(a.x == b.x, a.y == b.y);
        public static bool2 operator !=(int2 a, int2 b) => new bool2(a.x != b.x, a.y != b.y);
        public static implicit operator float2(int2 v) => new float2(v.x, v.y);
    }

    public struct float2
    {
        public float x, y;

        public float2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static float2 operator +(float2 a, float2 b) => new float2(a.x + b.x, a.y + b.y);
    }

    public struct float3
    {
        public float x, y, z;

        public static readonly float3 zero = default;

        public float3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static float3 operator +(float3 a, float3 b) => new float3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static class math
    {
        public static int2 int2(int x, int y) => new int2(x, y);
        public static bool all(bool2 v) => v.x && v.y;
        public static float round(float v) => MathF.Round(v);
        public static int clamp(int v, int min, int max) => Math.Max(min, Math.Min(max, v));
        public static float clamp(float v, float min, float max) => Math.Max(min, Math.Min(max, v));
        public static float lerp(float a, float b, float t) => a + (b - a) * t;
        public static float3 lerp(float3 a, float3 b, float t)
            => new float3(lerp(a.x, b.x, t), lerp(a.y, b.y, t), lerp(a.z, b.z, t));
    }

    /// <summary> A small xorshift generator: the same non-zero seed gives the same sequence. </summary>
    public struct Random
    {
        uint state;

        /// <summary>
        /// The seed is stored as given. Unity.Mathematics rejects a zero seed when its checks are
        /// on. Here a zero state stays zero under xorshift, so every NextFloat gives 0 and every
        /// NextBool false.
        /// </summary>
        public Random(uint seed)
        {
            state = seed;
        }

        uint NextState()
        {
            state ^= state << 13;
            state ^= state >> 17;
            state ^= state << 5;
            return state;
        }

        /// <summary> A float in [0, 1), from the top 24 bits. </summary>
        public float NextFloat() => (NextState() >> 8) * (1f / 16777216f);

        public bool NextBool() => (NextState() & 0x80000000u) != 0;
    }
}
