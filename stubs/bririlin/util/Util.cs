// Stand-in for the maker's framework (bririlin.unity.util): bit flags, the debug log and the
// language in force.
using System;
using bririlin.common.cfg;

namespace bririlin.unity.util
{
	public static class BitUtil
	{
		// True when any of the bits is set.
		public static bool Check(long value, long bits) { return (value & bits) != 0; }
		public static int On(int value, int bits) { return value | bits; }
		public static int Off(int value, int bits) { return value & ~bits; }
	}

	public static class Log
	{
		public static void Info(object o) { if (Config.PRINT) Console.Error.WriteLine(o); }
		public static void Info(string s, Exception e) { if (Config.PRINT) Console.Error.WriteLine(e == null ? s : s + " " + e); }
	}

	public static class Language
	{
		private static bool japanese_ = true;

		public static bool Japanese() { return japanese_; }
		public static void SetJapanese(bool japanese) { japanese_ = japanese; }
	}
}
