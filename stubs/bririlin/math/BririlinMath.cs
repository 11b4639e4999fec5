// Stand-in for the maker's framework (bririlin.unity.math): rectangle hit tests.
namespace bririlin.unity.math
{
	public static class BririlinMath
	{
		// True when the two rectangles overlap.
		public static bool CheckHitRect(int x1, int y1, int w1, int h1, int x2, int y2, int w2, int h2)
		{
			return x1 < x2 + w2 && x2 < x1 + w1 && y1 < y2 + h2 && y2 < y1 + h1;
		}

		public static bool CheckHitPointRect(int px, int py, int x, int y, int w, int h)
		{
			return px >= x && px < x + w && py >= y && py < y + h;
		}
	}
}
