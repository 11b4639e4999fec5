// Stand-in for the maker's framework (bririlin.unity.ui): one registered touch area.
using bririlin.unity.form;

namespace bririlin.unity.ui
{
	public class TouchComponent
	{
		public int id;

		public long value;

		// Screen position of the area.
		public int paintX, paintY;

		public int w, h;

		// whole screen (no rectangle given)
		public bool full;

		public TouchOption option;

		// The form that drew the area.
		public FormBase owner;

		public bool Hit(int x, int y)
		{
			TouchOption o = option != null ? option : TouchOption.Create();
			return full || x >= paintX - o.left_ && x < paintX + w + o.right_ && y >= paintY - o.top_ && y < paintY + h + o.bottom_;
		}
	}
}
