// Stand-in for the maker's framework (bririlin.unity.ui): a 2D transform, here a scale about a
// centre point.
namespace bririlin.unity.ui
{
	public class Matrix
	{
		private float sx_, sy_, cx_, cy_;

		public static Matrix ScaleTemporary(float sx, float sy, int cx, int cy)
		{
			Matrix m = new Matrix();
			m.sx_ = sx; m.sy_ = sy; m.cx_ = cx; m.cy_ = cy;
			return m;
		}

		internal float TransformX(float x) { return cx_ + (x - cx_) * sx_; }
		internal float TransformY(float y) { return cy_ + (y - cy_) * sy_; }
		internal float InverseX(float x) { return cx_ + (x - cx_) / sx_; }
		internal float InverseY(float y) { return cy_ + (y - cy_) / sy_; }
	}
}
