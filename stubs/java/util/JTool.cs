// Stand-in for the Java layer (java.util): the allocator of Java's `new T[a][b]...` as jagged
// arrays, and java.util.Random as the game's random source.
using System;

namespace java.util
{
	public static class JTool
	{
		// MakeArray<int[][][]>(new int[]{a, b, c}) gives a int[a][b][c]; fewer sizes than the rank
		// leave the inner arrays null, as in Java.
		public static T MakeArray<T>(params int[] dims) { return (T)(object)Make(typeof(T), dims, 0); }

		private static Array Make(Type type, int[] dims, int level)
		{
			Type element = type.GetElementType();
			Array a = Array.CreateInstance(element, dims[level]);
			if (level + 1 < dims.Length) {
				for (int i = 0; i < dims[level]; i++) {
					a.SetValue(Make(element, dims, level + 1), i);
				}
			}
			return a;
		}
	}

	public class JRandom
	{
		private readonly System.Random random_ = new System.Random();

		// Any int, negative ones included, like nextInt().
		public int NextInt() { return (int)random_.NextInt64(int.MinValue, (long)int.MaxValue + 1); }
	}
}
