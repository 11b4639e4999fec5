// Stand-in for the maker's framework (bririlin.unity.ui): a touch effect (nothing is rasterised).
namespace bririlin.unity.ui
{
	public class TouchEffect
	{
		public float vx_;
	}
}
