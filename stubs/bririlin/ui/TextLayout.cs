// Stand-in for the maker's framework (bririlin.unity.ui): text wrapped to a width by the font
// metrics, shown page by page with typing; "\n" and <br> break lines, colour tags <co=RRGGBB>..</co>
// are taken out (no pixels are drawn).
using System.Collections.Generic;
using System.Text;
using bririlin.unity.util;

namespace bririlin.unity.ui
{
	public class TextLayout
	{
		private float w_ = -1, h_ = -1;
		// Typing speed in thousandths of a character a frame; 0 shows a page at once.
		private int speed_;
		private int color_;
		private int lineSpace_;
		private int fontSize_ = Font.DEFAULT_SIZE;
		private readonly bool paging_ = true;
		private string text_ = "";
		private readonly List<string> lines_ = new List<string>();
		private int page_;
		private int typed_;

		public TextLayout() { }
		public TextLayout(bool paging, bool scroll) { paging_ = paging; }

		public void SetSize(float w, float h) { w_ = w; h_ = h; Layout(); }
		public void SetSpeed(int speed) { speed_ = speed; }
		public void SetColor(int color) { color_ = color; }
		public void SetLineSpace(int space) { lineSpace_ = space; }
		public void SetFontSize(int size) { fontSize_ = size; Layout(); }
		public void SetText(string text) { text_ = text; page_ = 0; typed_ = 0; Layout(); }
		public string GetText() { return text_; }

		// Height of the whole text in pixels.
		public int GetHeight() { return lines_.Count == 0 ? 0 : lines_.Count * LineHeight() - lineSpace_; }

		public void Frame()
		{
			if (speed_ > 0 && typed_ < PageChars() * 1000) typed_ += speed_;
		}

		// Shows the rest of the page; on a typed page that is not the last, turns to the next one.
		public void Flush()
		{
			if (paging_ && speed_ > 0 && typed_ >= PageChars() * 1000 && (page_ + 1) * PageLines() < lines_.Count) {
				page_++;
				typed_ = 0;
			} else {
				typed_ = PageChars() * 1000;
			}
		}

		public bool IsEnd() { return (page_ + 1) * PageLines() >= lines_.Count && Shown() >= PageChars(); }

		public void Draw(Graphics g, int x, int y) { Draw(g, x, y, 0); }
		public void Draw(Graphics g, int x, int y, int scrollY)
		{
			int shown = Shown();
			int color = g.GetColor();
			g.SetColor(color_);
			for (int i = page_ * PageLines(); i < lines_.Count && shown > 0; i++) {
				int top = (i - page_ * PageLines()) * LineHeight() - scrollY;
				string s = lines_[i].Length > shown ? lines_[i].Substring(0, shown) : lines_[i];
				shown -= lines_[i].Length;
				if (top >= 0 && (h_ < 0 || top + fontSize_ <= h_)) {
					g.DrawString(s, x, y + top);
				}
			}
			g.SetColor(color);
		}

		public static void Draw(Graphics g, string text, int x, int y, int w, int h, int color, int lineSpace, int anchor)
		{
			Draw(null, g, text, x, y, w, h, color, lineSpace, anchor);
		}
		public static void Draw(TextFormat lf, Graphics g, string text, int x, int y, int color, int anchor)
		{
			Draw(lf, g, text, x, y, -1, -1, color, 0, anchor);
		}
		// With a width (height) the anchor places the lines inside the box, without one at x (y).
		public static void Draw(TextFormat lf, Graphics g, string text, int x, int y, int w, int h, int color, int lineSpace, int anchor)
		{
			TextLayout tl = new TextLayout();
			tl.fontSize_ = g.GetFont().GetSize();
			float fx = x, fy = y;
			if (lf != null && !Language.Japanese()) {
				if (lf.GetFont() != -1) tl.fontSize_ = lf.GetFont();
				fx = lf.GetX(x);
				fy = lf.GetY(y);
			}
			tl.lineSpace_ = lineSpace;
			tl.w_ = w;
			tl.h_ = h;
			tl.SetText(text);
			int n = h < 0 ? tl.lines_.Count : System.Math.Min(tl.lines_.Count, tl.PageLines());
			int height = n * tl.LineHeight() - lineSpace;
			if ((anchor & 32) != 0) fy += h < 0 ? -height / 2 : (h - height) / 2;
			else if ((anchor & 64) != 0) fy += h < 0 ? -height : h - height;
			if (w >= 0 && (anchor & 2) != 0) fx += w / 2f;
			else if (w >= 0 && (anchor & 4) != 0) fx += w;
			int c = g.GetColor();
			g.SetColor(color);
			for (int i = 0; i < n; i++) {
				float lw = Font.Width(tl.lines_[i], tl.fontSize_);
				float lx = (anchor & 2) != 0 ? fx - lw / 2 : (anchor & 4) != 0 ? fx - lw : fx;
				g.DrawString(tl.lines_[i], lx, fy + i * tl.LineHeight());
			}
			g.SetColor(c);
		}

		private int LineHeight() { return fontSize_ + lineSpace_; }
		private int PageLines() { return h_ < 0 ? System.Math.Max(1, lines_.Count) : System.Math.Max(1, ((int)h_ + lineSpace_) / LineHeight()); }

		private int PageChars()
		{
			int n = 0;
			for (int i = page_ * PageLines(); i < lines_.Count && i < (page_ + 1) * PageLines(); i++) {
				n += lines_[i].Length;
			}
			return n;
		}

		// Characters shown from the start of the page; without typing, all of them.
		private int Shown() { return speed_ > 0 ? typed_ / 1000 : int.MaxValue; }

		// Splits the text into lines: at breaks, and where the next character would pass the width
		// (after the last space of the line when it has one).
		private void Layout()
		{
			lines_.Clear();
			StringBuilder line = new StringBuilder();
			float width = 0;
			for (int i = 0; i < text_.Length; i++) {
				char c = text_[i];
				if (c == '<') {
					int end = text_.IndexOf('>', i);
					string tag = end < 0 ? "" : text_.Substring(i + 1, end - i - 1);
					if (tag == "br") {
						lines_.Add(line.ToString());
						line.Clear();
						width = 0;
						i = end;
						continue;
					}
					if (tag.StartsWith("co=", System.StringComparison.Ordinal) || tag == "/co") {
						i = end;
						continue;
					}
				}
				if (c == '\r') continue;
				if (c == '\n') {
					lines_.Add(line.ToString());
					line.Clear();
					width = 0;
					continue;
				}
				float cw = Font.Width(c, fontSize_);
				if (w_ >= 0 && line.Length > 0 && width + cw > w_) {
					string s = line.ToString();
					int sp = s.LastIndexOf(' ');
					if (c == ' ') {
						sp = s.Length;
					}
					if (sp <= 0) {
						sp = s.Length;
					}
					lines_.Add(s.Substring(0, sp));
					string rest = s.Substring(sp).TrimStart(' ');
					line.Clear().Append(rest);
					width = Font.Width(rest, fontSize_);
					if (c == ' ') continue;
				}
				line.Append(c);
				width += cw;
			}
			if (line.Length > 0) lines_.Add(line.ToString());
		}
	}
}
