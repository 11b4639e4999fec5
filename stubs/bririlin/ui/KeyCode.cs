// Stand-in for the maker's framework (bririlin.unity.ui): named key bits for the Canvas key checks.
namespace bririlin.unity.ui
{
	public static class KeyCode
	{
		// The select key (bit 20).
		public const int EXEC = 1048576;
		// Keys the device does not have (bits 24 and 25): no key sets them.
		public const int L = 16777216;
		public const int B = 33554432;
	}
}
