// Stand-in for the Java layer (java.lang): the boxing classes Integer and Long (equal by value,
// so Vector.IndexOf and RemoveElement find them) and Math.
using System;
using System.Globalization;

namespace java.lang
{
	public class JInteger
	{
		private readonly int value_;

		public JInteger(int value) { value_ = value; }
		public int IntValue() { return value_; }
		public override bool Equals(object o) { return o is JInteger i && i.value_ == value_; }
		public override int GetHashCode() { return value_; }

		public static int ParseInt(string s) { return int.Parse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture); }
	}

	public class JLong
	{
		private readonly long value_;

		public JLong(long value) { value_ = value; }
		public long LongValue() { return value_; }
		public override bool Equals(object o) { return o is JLong l && l.value_ == value_; }
		public override int GetHashCode() { return value_.GetHashCode(); }

		public static long ParseLong(string s) { return long.Parse(s, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture); }
	}

	public static class JMath
	{
		// As Java: abs(int.MinValue) stays int.MinValue instead of throwing.
		public static int Abs(int v) { return v < 0 ? unchecked(-v) : v; }
		public static float Abs(float v) { return Math.Abs(v); }
	}
}
