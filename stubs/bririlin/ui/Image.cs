// Stand-in for the maker's framework (bririlin.unity.ui): an image. Art is blank, so an image is
// only its size.
namespace bririlin.unity.ui
{
	public class Image
	{
		public enum Format { RGB24, ARGB32 }
		public enum Filter { Default, Point }

		private readonly int w_, h_;

		public Image(int w, int h) { w_ = w; h_ = h; }

		public static Image CreateImage(int w, int h, Format fmt) { return new Image(w, h); }
		public static Image CreateImage(int w, int h, Format fmt, Filter filter) { return new Image(w, h); }

		// A context drawing into this image (which keeps no pixels).
		public Graphics GetGraphics() { return new Graphics(); }
		public int GetWidth() { return w_; }
		public int GetHeight() { return h_; }
		public void Dispose() { }
		public void SetTransparentColor(int color) { }
		public void SetTransparentEnabled(bool enabled) { }
	}
}
