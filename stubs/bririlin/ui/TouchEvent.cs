// Stand-in for the maker's framework (bririlin.unity.ui): a touch offered to the top form.
namespace bririlin.unity.ui
{
	public class TouchEvent
	{
		// type: 1 down, 2 move, 5 tap (released on the area it went down on).
		public const int DOWN = 1, MOVE = 2, TAP = 5;

		public TouchComponent component;

		public int type;

		public TouchEvent(TouchComponent component, int type)
		{
			this.component = component;
			this.type = type;
		}
	}
}
