// Stand-in for the maker's framework (bririlin.unity.ui): text placement for a language, parsed
// from "size,dx,dy" (an empty field: keep the size, no shift).
namespace bririlin.unity.ui
{
	public class TextFormat
	{
		private readonly int size_ = -1;
		private readonly int dx_, dy_;

		public TextFormat(string format)
		{
			string[] f = format.Split(',');
			if (f[0].Trim() != "") size_ = int.Parse(f[0]);
			if (f.Length > 1 && f[1].Trim() != "") dx_ = int.Parse(f[1]);
			if (f.Length > 2 && f[2].Trim() != "") dy_ = int.Parse(f[2]);
		}

		// The font size, -1 to keep the current one.
		public int GetFont() { return size_; }
		public float GetX(float x) { return x + dx_; }
		public float GetY(float y) { return y + dy_; }
	}
}
