// Stand-in for the maker's framework (bririlin.unity.ui): horizontal text alignment.
namespace bririlin.unity.ui
{
	public enum TextAlign
	{
		Right
	}
}
