// Stand-in for the maker's framework (bririlin.unity.ui): the drawing context. It keeps the real
// state (colour, origin, clip, matrices, render and flip mode, font) but rasterises nothing; it
// records the strings drawn in a frame at their screen positions.
using System;
using System.Collections.Generic;
using bririlin.unity.graphics;
using bririlin.unity.util;

namespace bririlin.unity.ui
{
	public class Graphics
	{
		public const int HCENTER = 2;
		public const int RIGHT = 4;
		public const int MODE_DEFAULT = 0;
		public const int MODE_FADE = 1;

		// Each entry is "x,y text", x and y on the screen.
		public List<string> DrawnLines = new List<string>();

		private int color_;
		private int originX_, originY_;
		private bool clip_;
		private float clipL_, clipT_, clipR_, clipB_;
		private int mode_, src_ = 255, dst_;
		private int flipMode_;
		private readonly Font font_ = new Font();
		private readonly List<Matrix> matrices_ = new List<Matrix>();
		private readonly MeshManager mesh_ = new MeshManager();

		// A new frame: no strings, default state; the live offscreens are rendered first.
		public void BeginFrame()
		{
			Reset();
			Offscreen.RenderAll();
		}

		internal void Reset()
		{
			DrawnLines.Clear();
			color_ = 0;
			originX_ = originY_ = 0;
			clip_ = false;
			SetRenderMode();
			flipMode_ = 0;
			font_.SetSize(Font.DEFAULT_SIZE);
			matrices_.Clear();
		}

		public static int GetColorOfRGB(int r, int g, int b) { return ((r & 255) << 16) | ((g & 255) << 8) | (b & 255); }
		public static void SetAutoTextLayout(bool autoLayout) { }

		// The top-left corner of a w x h box placed at x, y with the anchor (bits 2, 4, 32, 64).
		public static float[] GetAnchorPositionF(float x, float y, float w, float h, int anchor)
		{
			if ((anchor & 2) != 0) x -= w / 2; else if ((anchor & 4) != 0) x -= w;
			if ((anchor & 32) != 0) y -= h / 2; else if ((anchor & 64) != 0) y -= h;
			return new float[] { x, y };
		}

		public void SetColor(int color) { color_ = color; }
		public void SetColor(int r, int g, int b) { color_ = GetColorOfRGB(r, g, b); }
		public int GetColor() { return color_; }

		public void SetOrigin(int x, int y) { originX_ = x; originY_ = y; }
		public int GetOriginX() { return originX_; }
		public int GetOriginY() { return originY_; }

		public void SetClip(float x, float y, float w, float h)
		{
			float[] a = ToScreen(x, y), b = ToScreen(x + w, y + h);
			clipL_ = a[0]; clipT_ = a[1]; clipR_ = b[0]; clipB_ = b[1];
			clip_ = true;
		}
		public void ClearClip() { clip_ = false; }

		public void SetRenderMode(int mode, int src, int dst) { mode_ = mode; src_ = src; dst_ = dst; }
		public void SetRenderMode(int mode, int alpha) { SetRenderMode(mode, alpha, 255 - alpha); }
		public void SetRenderMode() { SetRenderMode(0, 255, 0); }
		public void SetFlipMode(int mode) { flipMode_ = mode; }

		public Font GetFont(TextFormat lf = null) { return font_; }

		public void PushMatrix(Matrix m) { matrices_.Add(m); }
		public void PopMatrix() { matrices_.RemoveAt(matrices_.Count - 1); }
		// Turns screen coordinates into the space of the pushed matrices.
		public void BeginLocalCoordination(ref int x, ref int y)
		{
			float fx = x, fy = y;
			for (int i = 0; i < matrices_.Count; i++) {
				fx = matrices_[i].InverseX(fx);
				fy = matrices_[i].InverseY(fy);
			}
			x = (int)fx;
			y = (int)fy;
		}
		public void EndLocalCoordination() { }

		public MeshManager GetMeshManager() { return mesh_; }
		public void Dispose(bool all) { DrawnLines.Clear(); }

		// Shapes and images leave no trace: the art is blank.
		public void FillRect(float x, float y, float w, float h) { }
		public void DrawRect(int x, int y, int w, int h) { }
		public void DrawLine(int x1, int y1, int x2, int y2, int width) { }
		public void DrawImage(Image img, float x, float y) { }
		public void DrawImage(Image img, float dx, float dy, int sx, int sy, int w, int h) { }
		public void DrawScaledImage(Image img, int dx, int dy, int dw, int dh, int sx, int sy, int sw, int sh) { }

		public void DrawString(string s, float x, float y) { DrawString(null, s, x, y, 0); }
		public void DrawString(string s, float x, float y, int anchor) { DrawString(null, s, x, y, anchor); }
		public void DrawString(TextFormat lf, string s, float x, float y) { DrawString(lf, s, x, y, 0); }
		public void DrawString(long value, float x, float y, int anchor) { DrawString(null, value.ToString(), x, y, anchor); }
		public void DrawString(string s, int x, int y, TextAlign align) { DrawString(null, s, x, y, align == TextAlign.Right ? 4 : 0); }
		public void DrawStringBold(string s, float x, float y, int outlineColor, int anchor) { DrawString(null, s, x, y, anchor); }

		public void DrawString(TextFormat lf, string s, float x, float y, int anchor)
		{
			int size = font_.GetSize();
			if (Applies(lf)) {
				if (lf.GetFont() != -1) size = lf.GetFont();
				x = lf.GetX(x);
				y = lf.GetY(y);
			}
			float w = Font.Width(s, size);
			float[] p = GetAnchorPositionF(x, y, w, size, anchor);
			float[] a = ToScreen(p[0], p[1]), b = ToScreen(p[0] + w, p[1] + size);
			if (clip_ && (b[0] <= clipL_ || a[0] >= clipR_ || b[1] <= clipT_ || a[1] >= clipB_)) {
				return;
			}
			DrawnLines.Add((int)Math.Floor(a[0]) + "," + (int)Math.Floor(a[1]) + " " + s);
		}

		// A string of several lines ('\n'), the block placed with the anchor.
		public void DrawString2(TextFormat lf, string s, int x, int y) { DrawString2(lf, s, x, y, 0); }
		public void DrawString2(string s, int x, int y, int anchor) { DrawString2(null, s, x, y, anchor); }
		public void DrawString2(TextFormat lf, string s, int x, int y, int anchor)
		{
			string[] lines = s.Split('\n');
			int size = Applies(lf) && lf.GetFont() != -1 ? lf.GetFont() : font_.GetSize();
			float top = GetAnchorPositionF(x, y, 0, lines.Length * (size + 2) - 2, anchor)[1];
			for (int i = 0; i < lines.Length; i++) {
				DrawString(lf, lines[i], x, top + i * (size + 2), anchor & 15);
			}
		}

		// A text format is applied only to text that is not Japanese.
		private static bool Applies(TextFormat lf) { return lf != null && !Language.Japanese(); }

		private float[] ToScreen(float x, float y)
		{
			for (int i = matrices_.Count - 1; i >= 0; i--) {
				x = matrices_[i].TransformX(x);
				y = matrices_[i].TransformY(y);
			}
			return new float[] { x + originX_, y + originY_ };
		}
	}
}
