// Stand-in for the Java layer (java.lang): String's static helpers and the string methods
// the port calls as StringEx.X(s, ...), with Java's semantics.
using System.Text;

namespace java.lang
{
	public static class JString
	{
		public static string ValueOf(int v) { return v.ToString(); }
		public static string ValueOf(long v) { return v.ToString(); }

		// new String(bytes): the text tables are UTF-8.
		public static string New(byte[] bytes) { return Encoding.UTF8.GetString(bytes); }
	}

	public static class StringEx
	{
		public static int Length(string s) { return s.Length; }
		public static char CharAt(string s, int index) { return s[index]; }

		// substring(begin, end): end is exclusive; begin < 0, end > length or begin > end throw.
		public static string SubstringJ(string s, int begin, int end) { return s.Substring(begin, end - begin); }
	}

	public static class JCharacter
	{
		public static bool IsDigit(char c) { return char.IsDigit(c); }
	}
}
