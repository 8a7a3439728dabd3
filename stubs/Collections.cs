// Stand-in for Unity's Unity.Collections package, which no registry serves here.
// A managed array takes the place of native memory; copies of the struct share it, as in Unity.
namespace Unity.Collections
{
    public enum Allocator
    {
        Temp
    }

    public struct NativeArray<T> where T : struct
    {
        readonly T[] items;

        public NativeArray(int length, Allocator allocator)
        {
            items = new T[length];
        }

        public int Length => items.Length;

        public T this[int index]
        {
            get => items[index];
            set => items[index] = value;
        }
    }
}
