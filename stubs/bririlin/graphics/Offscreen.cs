// Stand-in for the maker's framework (bririlin.unity.graphics): an image drawn by the game's own
// render method once a frame (RenderAll, from the screen's Graphics.BeginFrame).
using System.Collections.Generic;
using bririlin.unity.ui;

namespace bririlin.unity.graphics
{
	public class Offscreen
	{
		public delegate bool RenderMethod(Graphics g, Offscreen off);
		public delegate void GetLayoutMethod(out int w, out int h, out Image.Format fmt, out Image.Filter filter);

		private static readonly List<Offscreen> live_ = new List<Offscreen>();

		private RenderMethod render_, staticRender_;
		private GetLayoutMethod layout_;
		private Image image_;
		private readonly Graphics g_ = new Graphics();
		private bool empty_ = true;

		public static Offscreen CreateOffscreen(RenderMethod render, RenderMethod staticRender, GetLayoutMethod layout, int depth)
		{
			Offscreen o = new Offscreen();
			o.render_ = render;
			o.staticRender_ = staticRender;
			o.layout_ = layout;
			o.Layout();
			live_.Add(o);
			return o;
		}

		// Runs the render method of every live offscreen; one that returns false keeps its last image.
		public static void RenderAll()
		{
			foreach (Offscreen o in live_.ToArray()) {
				o.Layout();
				o.g_.Reset();
				if (o.render_(o.g_, o)) {
					o.empty_ = false;
				}
			}
		}

		private void Layout()
		{
			int w, h;
			Image.Format fmt;
			Image.Filter filter;
			layout_(out w, out h, out fmt, out filter);
			if (image_ == null || image_.GetWidth() != w || image_.GetHeight() != h) {
				image_ = Image.CreateImage(w, h, fmt, filter);
			}
		}

		public Image Image { get { return image_; } }
		// True until a render has completed.
		public bool IsEmpty { get { return empty_; } }

		public void Clear(int r, int g, int b, int a) { }
		public void SetStaticsTransform(int x, int y, int z, float sx, float sy) { }
		public void RenderStatics() { staticRender_(image_.GetGraphics(), this); }
		public void Dispose() { live_.Remove(this); }
	}
}
