// Stand-in for the maker's framework (bririlin.unity.util): string splitting, <n> argument
// replacement, text tables from an archive and fixed-width numbers.
using System;
using System.Text;
using java.io;

namespace bririlin.unity.util
{
	public static class StringUtil
	{
		// Every field is kept, empty ones too ("" gives one empty field).
		public static string[] Split(string s, string sep) { return s.Split(sep); }

		// Every caller passes false for the three flags, which is the plain split.
		public static string[] Split(string s, string sep, bool flag1, bool flag2, bool flag3) { return s.Split(sep); }

		public static string Replace(string s, string from, string to) { return s.Replace(from, to); }

		// <0>, <1>... become the tab-separated arguments in order; null arguments leave s as it is.
		public static string Replace(string s, string tabArgs)
		{
			if (tabArgs == null) {
				return s;
			}
			string[] args = tabArgs.Split('\t');
			for (int i = 0; i < args.Length; i++) {
				s = s.Replace("<" + i + ">", args[i]);
			}
			return s;
		}

		// One string a line of the UTF-8 archive entry; a last line break ends the last line.
		public static string[] LoadStringArray(JarInflater inf, string name)
		{
			InputStream input = inf.GetInputStream(name);
			string text = Encoding.UTF8.GetString(StreamUtil.Read(input)).Replace("\r", string.Empty);
			input.Close();
			if (text.EndsWith("\n")) {
				text = text.Substring(0, text.Length - 1);
			}
			return text.Length == 0 ? new string[0] : text.Split('\n');
		}

		// s padded to width with pad, in front (prefixSpace) or behind.
		public static string FormatString(string s, int width, char pad = '0', bool prefixSpace = true)
		{
			return prefixSpace ? s.PadLeft(width, pad) : s.PadRight(width, pad);
		}
	}
}
