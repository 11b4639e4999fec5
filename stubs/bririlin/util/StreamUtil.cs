// Stand-in for the maker's framework (bririlin.unity.util): typed reads and writes on the Java
// streams, big-endian like DataOutputStream; a string is a 2-byte byte count and UTF-8.
using System;
using System.IO;
using System.Text;
using java.io;

namespace bririlin.unity.util
{
	public static class StreamUtil
	{
		public static void WriteInt(OutputStream os, int v) { Write(os, v, 4); }
		public static void WriteShort(OutputStream os, short v) { Write(os, v, 2); }
		public static void WriteByte(OutputStream os, sbyte v) { Write(os, v, 1); }
		public static void WriteLong(OutputStream os, long v) { Write(os, v, 8); }
		public static void WriteFloat(OutputStream os, float v) { Write(os, BitConverter.SingleToInt32Bits(v), 4); }

		public static void WriteString(OutputStream os, string v)
		{
			byte[] b = Encoding.UTF8.GetBytes(v);
			Write(os, b.Length, 2);
			os.Write(b, 0, b.Length);
		}

		public static int ReadInt(InputStream s) { return (int)Read(s, 4); }
		public static short ReadShort(InputStream s) { return (short)Read(s, 2); }
		// Signed like Java's readByte (callers keep it in int or short).
		public static sbyte ReadByte(InputStream s) { return (sbyte)Read(s, 1); }
		public static long ReadLong(InputStream s) { return Read(s, 8); }
		public static float ReadFloat(InputStream s) { return BitConverter.Int32BitsToSingle(ReadInt(s)); }

		public static string ReadString(InputStream s)
		{
			byte[] b = new byte[(int)Read(s, 2)];
			for (int i = 0; i < b.Length; i++) {
				b[i] = (byte)Read(s, 1);
			}
			return Encoding.UTF8.GetString(b);
		}

		// The rest of the stream.
		public static byte[] Read(InputStream s)
		{
			MemoryStream m = new MemoryStream();
			byte[] buf = new byte[4096];
			int n;
			while ((n = s.Read(buf, 0, buf.Length)) > 0) {
				m.Write(buf, 0, n);
			}
			return m.ToArray();
		}

		private static void Write(OutputStream os, long v, int bytes)
		{
			for (int i = bytes - 1; i >= 0; i--) {
				os.Write((int)(v >> (i * 8)));
			}
		}

		private static long Read(InputStream s, int bytes)
		{
			long v = 0;
			for (int i = 0; i < bytes; i++) {
				int b = s.Read();
				if (b < 0) {
					throw new EndOfStreamException();
				}
				v = (v << 8) | (uint)b;
			}
			return v;
		}
	}
}
