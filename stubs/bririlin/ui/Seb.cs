// Stand-in for the maker's framework (bririlin.unity.ui): a sprite-sheet animation: frames of
// sprites with their bounding rectangles {x, y, w, h}. Art is blank, so drawing shows nothing.
using System;

namespace bririlin.unity.ui
{
	public class Seb
	{
		// Sprite rows: [1] image, [2] [3] source x, y, [4] [5] w, h, [6] [7] offset x, y, [8] [9] flips.
		private readonly int[][][] frames_;
		private readonly short[][] rects_;
		private readonly int[] rect_ = new int[4];
		private int frame_;

		// One description line of the pack (see ResourceManager).
		internal Seb(string desc)
		{
			string[] fs = desc.Split('/');
			frames_ = new int[fs.Length][][];
			rects_ = new short[fs.Length][];
			int l = int.MaxValue, t = int.MaxValue, r = int.MinValue, b = int.MinValue;
			for (int i = 0; i < fs.Length; i++) {
				string[] part = fs[i].Split(':');
				int[] v = Ints(part[0], 4);
				rects_[i] = new short[] { (short)v[0], (short)v[1], (short)v[2], (short)v[3] };
				string[] ss = part.Length > 1 && part[1].Trim() != "" ? part[1].Split(';') : new string[0];
				frames_[i] = new int[ss.Length][];
				for (int j = 0; j < ss.Length; j++) {
					int[] s = Ints(ss[j], 9);
					frames_[i][j] = new int[10];
					Array.Copy(s, 0, frames_[i][j], 1, 9);
				}
				if (v[2] > 0 || v[3] > 0) {
					l = Math.Min(l, v[0]); t = Math.Min(t, v[1]);
					r = Math.Max(r, v[0] + v[2]); b = Math.Max(b, v[1] + v[3]);
				}
			}
			if (l != int.MaxValue) {
				rect_[0] = l; rect_[1] = t; rect_[2] = r - l; rect_[3] = b - t;
			}
		}

		private static int[] Ints(string s, int n)
		{
			int[] v = new int[n];
			string[] f = s.Split(',');
			for (int i = 0; i < n && i < f.Length; i++) {
				if (f[i].Trim() != "") v[i] = int.Parse(f[i]);
			}
			return v;
		}

		public static void SetClip(int x, int y, int w, int h) { }
		public static void ClearClip() { }

		public void Frame() { frame_ = (frame_ + 1) % frames_.Length; }
		public int GetMaxFrame() { return frames_.Length; }
		public int[][] GetSprites(int frame) { return frames_[frame]; }
		public int[] GetSprite(int frame, int index) { return frames_[frame][index]; }
		// The rectangle {x, y, w, h} around all frames; one frame's as short[].
		public int[] GetBoundingRect() { return rect_; }
		public short[] GetBoundingRect(int frame) { return rects_[frame]; }

		public void Draw(Graphics g, float x, float y, Image[] imgs, int layer = -1) { DrawFrame(g, x, y, imgs, frame_, layer); }
		public void DrawFrame(Graphics g, float x, float y, Image[] imgs, int frame, int layer = -1) { }
	}
}
