// Stand-in for the maker's framework (bririlin.unity.graph): easing between two values.
using System;

namespace bririlin.unity.graph
{
	public static class Graph
	{
		// Value at frame t (clamped to 0..duration); curve 0 is linear, >0 eases in and <0 eases
		// out, its magnitude in percent mixing the quadratic curve into the linear one.
		public static int Easing(int from, int to, int duration, int t, int curve)
		{
			float r = duration <= 0 ? 1f : Math.Clamp(t, 0, duration) / (float)duration;
			float q = curve > 0 ? r * r : 1f - (1f - r) * (1f - r);
			float p = Math.Abs(curve) / 100f;
			return from + (int)Math.Round((to - from) * (r + (q - r) * p));
		}
	}
}
