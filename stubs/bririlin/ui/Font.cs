// Stand-in for the maker's framework (bririlin.unity.ui): a font of fixed metrics. A character
// is size wide, half that for ASCII and half-width kana; a line is size high.
namespace bririlin.unity.ui
{
	public class Font
	{
		public const int DEFAULT_SIZE = 12;

		private int size_ = DEFAULT_SIZE;

		public int GetSize() { return size_; }
		public void SetSize(int size) { size_ = size; }
		public int GetHeight() { return size_; }
		public float StringWidthF(string s) { return Width(s, size_); }
		public int StringWidth(string s) { return (int)Width(s, size_); }

		public static float Width(string s, int size)
		{
			float w = 0;
			foreach (char c in s) {
				w += Width(c, size);
			}
			return w;
		}

		public static float Width(char c, int size) { return c < 128 || (c >= '\uFF61' && c <= '\uFF9F') ? size / 2f : size; }
	}
}
