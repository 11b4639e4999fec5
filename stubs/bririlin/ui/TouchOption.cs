// Stand-in for the maker's framework (bririlin.unity.ui): options of a touch area (chainable).
namespace bririlin.unity.ui
{
	public class TouchOption
	{
		// Flag 2: the area lies behind the others (it takes a touch no other area takes).
		public int flags_;

		// Scroll bar: {count, visible, value group}.
		public int[] params_;

		public int left_, right_, top_, bottom_;

		public int extend_;

		public bool drag_;

		// Slider: screen rectangle and number of steps.
		public int dragX_, dragY_, dragW_, dragH_, steps_;

		public static TouchOption Create()
		{
			return new TouchOption();
		}

		public static TouchOption Create(int flags)
		{
			return new TouchOption { flags_ = flags };
		}

		public static TouchOption Create(int[] p)
		{
			return new TouchOption { params_ = p };
		}

		public static TouchOption Drag(int dx, int dy)
		{
			return new TouchOption { drag_ = true };
		}

		public static TouchOption Drag(int x, int y, int w, int h, int steps, int start)
		{
			return new TouchOption { drag_ = true, dragX_ = x, dragY_ = y, dragW_ = w, dragH_ = h, steps_ = steps };
		}

		public TouchOption Flag(int flags)
		{
			flags_ |= flags;
			return this;
		}

		public TouchOption Margin(int left, int right, int top, int bottom)
		{
			left_ = left;
			right_ = right;
			top_ = top;
			bottom_ = bottom;
			return this;
		}

		// A second value the tap also gives (a value group, or 0x10000 | key code).
		public TouchOption ExtendValues(int value)
		{
			extend_ = value;
			return this;
		}
	}
}
