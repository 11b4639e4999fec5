// Stand-in for the maker's framework (bririlin.unity.ui): the 240x240 game area and the touch areas
// the forms register while drawing each frame; a touch reaches the top form.
using System.Collections.Generic;
using bririlin.unity.form;

namespace bririlin.unity.ui
{
	public class GameView
	{
		private static GameView instance_;

		internal List<TouchComponent> components_ = new List<TouchComponent>();

		// The form being drawn (set by the form loop).
		internal FormBase owner_;

		// The area the touch went down on, while it is down.
		private TouchComponent touch_;

		private bool consumed_;

		public int lastTouchX, lastTouchY;

		public static GameView GetInstance()
		{
			if (instance_ == null) instance_ = new GameView();
			return instance_;
		}

		public int GetGameWidth()
		{
			return 240;
		}

		public int GetGameHeight()
		{
			return 240;
		}

		public int GetHeight()
		{
			return 240;
		}

		// percent
		public float GetScaleRatio()
		{
			return 100f;
		}

		public int GetSideSoftWidth()
		{
			return 0;
		}

		public void ClearTouchComponent()
		{
			components_.Clear();
		}

		private static void Add(int id, long value, TouchOption option, bool full, int x, int y, int w, int h)
		{
			GameView v = GetInstance();
			v.components_.Add(new TouchComponent { id = id, value = value, option = option, full = full, paintX = x, paintY = y, w = w, h = h, owner = v.owner_ });
		}

		// Whole screen; no value = SELECT.
		public static void AddTouch(int id)
		{
			Add(id, 0, null, true, 0, 0, 240, 240);
		}

		public static void AddTouch(int id, TouchOption option)
		{
			Add(id, 0, option, true, 0, 0, 240, 240);
		}

		public static void AddTouch(int id, int value, TouchOption option)
		{
			Add(id, value, option, true, 0, 0, 240, 240);
		}

		// Rectangles are relative to the Graphics origin.
		public static void AddTouch(Graphics g, int id, int x, int y, int w, int h)
		{
			AddTouch(g, id, x, y, w, h, 0, null);
		}

		public static void AddTouch(Graphics g, int id, int x, int y, int w, int h, int value)
		{
			AddTouch(g, id, x, y, w, h, value, null);
		}

		public static void AddTouch(Graphics g, int id, int x, int y, int w, int h, int value, TouchOption option)
		{
			Add(id, value, option, false, g.GetOriginX() + x, g.GetOriginY() + y, w, h);
		}

		// The area of the sprite frame drawn at x, y.
		public static void AddTouch(Graphics g, int id, int x, int y, Seb seb, int frame, int value)
		{
			AddTouch(g, id, x, y, seb, frame, value, null);
		}

		public static void AddTouch(Graphics g, int id, int x, int y, Seb seb, int frame, int value, TouchOption option)
		{
			short[] r = seb.GetBoundingRect(frame);
			AddTouch(g, id, x + r[0], y + r[1], r[2], r[3], value, option);
		}

		public TouchComponent GetComponent(int id, int value)
		{
			for (int i = components_.Count - 1; i >= 0; i--)
			{
				TouchComponent c = components_[i];
				if (c.id == id && c.value == value) return c;
			}
			return null;
		}

		public TouchEffect AddEffect(int kind, int x, int y, int arg, TouchComponent c)
		{
			return new TouchEffect();
		}

		// True while the touch that is down went down on area id.
		public bool CheckFirstTouch(int id)
		{
			return touch_ != null && touch_.id == id;
		}

		// Areas of the top form take touches.
		internal bool IsActive(TouchComponent c)
		{
			FormManagerBase fm = FormManagerBase.active_;
			return c.owner == null || fm != null && c.owner == fm.GetTopForm();
		}

		// The last area registered under x, y; areas with flag 2 only when no other takes it.
		private TouchComponent Find(int x, int y)
		{
			TouchComponent back = null;
			for (int i = components_.Count - 1; i >= 0; i--)
			{
				TouchComponent c = components_[i];
				if (!IsActive(c) || !c.Hit(x, y)) continue;
				if (c.option == null || (c.option.flags_ & 2) == 0) return c;
				if (back == null) back = c;
			}
			return back;
		}

		private static FormBase Top()
		{
			return FormManagerBase.active_ == null ? null : FormManagerBase.active_.GetTopForm();
		}

		// The form is offered the event first; false = it handled the touch.
		private void Offer(int type, TouchComponent c)
		{
			FormBase f = Top();
			if (f != null && !f.OnTouchEvent(new TouchEvent(c, type))) consumed_ = true;
		}

		public void TouchDown(int x, int y)
		{
			lastTouchX = x;
			lastTouchY = y;
			consumed_ = false;
			touch_ = Find(x, y);
			if (touch_ == null) return;
			Offer(TouchEvent.DOWN, touch_);
			Slide(x, y);
		}

		public void TouchMove(int x, int y)
		{
			lastTouchX = x;
			lastTouchY = y;
			if (touch_ == null) return;
			// The area under the touch now (a drag across tabs).
			TouchComponent c = Find(x, y);
			Offer(TouchEvent.MOVE, c != null ? c : touch_);
			Slide(x, y);
		}

		public void TouchUp(int x, int y)
		{
			TouchComponent c = touch_;
			if (c == null) return;
			if (c.Hit(x, y))
			{
				Offer(TouchEvent.TAP, c);
				if (!consumed_ && (c.option == null || !c.option.drag_ && c.option.params_ == null)) Tap(c);
			}
			touch_ = null;
		}

		// Scroll bars and sliders follow the touch.
		private void Slide(int x, int y)
		{
			TouchComponent c = touch_;
			FormBase f = Top();
			if (consumed_ || c.option == null || f == null) return;
			TouchOption o = c.option;
			if (o.params_ != null)
			{
				int max = System.Math.Max(o.params_[0] - o.params_[1], 0);
				int pos = c.h >= c.w ? (y - c.paintY) * (max + 1) / System.Math.Max(c.h, 1) : (x - c.paintX) * (max + 1) / System.Math.Max(c.w, 1);
				f.SetTouchValue((int)c.value, System.Math.Clamp(pos, 0, max));
			}
			else if (o.steps_ > 0)
			{
				int len = o.dragW_ != 0 ? o.dragW_ : o.dragH_;
				int d = o.dragW_ != 0 ? x - o.dragX_ : y - o.dragY_;
				f.SetTouchValue((int)c.value, System.Math.Clamp((d * (o.steps_ - 1) + len / 2) / len, 0, o.steps_ - 1));
				if (o.extend_ != 0) f.SetTouchValue(o.extend_ & ~0xFFFF, o.extend_ & 0xFFFF);
			}
		}

		// A tap: the extra value, then the area's value; no value = SELECT.
		private void Tap(TouchComponent c)
		{
			FormBase f = Top();
			if (c.option != null && c.option.extend_ != 0) Value(c.option.extend_, f);
			int v = (int)c.value;
			// Title menu rows (id 0) carry only their index; their group is 0x30000.
			if (c.id == 0 && v < 0x10000) v |= 0x30000;
			if (v == 0) Canvas.GetInstance().Press(Canvas.SELECT);
			else Value(v, f);
		}

		// Key code (or 0x10000 | code): that key for one frame. A value group: the form takes the
		// index; a second tap on the value it already has is SELECT.
		private static void Value(int v, FormBase f)
		{
			int type = v & ~0xFFFF, index = v & 0xFFFF;
			if (type == 0 || type == 0x10000) Canvas.GetInstance().Press(1 << index);
			else if (f.GetTouchValue(type, index) == index) Canvas.GetInstance().Press(Canvas.SELECT);
			else f.SetTouchValue(type, index);
		}
	}
}
