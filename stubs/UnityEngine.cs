// Stand-in for the UnityEngine engine assembly, which no registry serves here.
// Holds only the members that Fennelia.Grid calls.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
    }
}
