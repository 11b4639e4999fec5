// Stand-in for the maker's framework (bririlin.unity.graphics): the depth at which a context's
// drawing is placed.
namespace bririlin.unity.graphics
{
	public class MeshManager
	{
		public void SetDepth(int depth, bool relative) { }
	}
}
