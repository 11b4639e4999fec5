// Stand-in for the maker's framework (bririlin.unity.util): a save record of int, long, string
// and byte-array slots (plus the P slots), written as counted lists with StreamUtil.
using System;
using java.io;

namespace bririlin.unity.util
{
	public class Property
	{
		private int[] p_;
		public int[] ints;
		public long[] lngs;
		public string[] strs;
		public byte[][] bins;

		// Copies of the defaults; b gives the starting size of each bins entry.
		public Property(int[] p, int[] i, long[] l, string[] s, int[] b)
		{
			p_ = (int[])p.Clone();
			ints = (int[])i.Clone();
			lngs = (long[])l.Clone();
			strs = (string[])s.Clone();
			bins = new byte[b.Length][];
			for (int k = 0; k < b.Length; k++) {
				bins[k] = new byte[b[k]];
			}
		}

		// Slots missing from the data keep their values, so a zero-filled record loads as the defaults.
		public void Load(byte[] data)
		{
			InputStream s = new InputStream(data);
			p_ = Fill(s, p_, StreamUtil.ReadInt);
			ints = Fill(s, ints, StreamUtil.ReadInt);
			lngs = Fill(s, lngs, StreamUtil.ReadLong);
			strs = Fill(s, strs, StreamUtil.ReadString);
			bins = Fill(s, bins, x => {
				byte[] b = new byte[StreamUtil.ReadInt(x)];
				x.Read(b, 0, b.Length);
				return b;
			});
		}

		public byte[] Save()
		{
			OutputStream os = new OutputStream();
			Put(os, p_, StreamUtil.WriteInt);
			Put(os, ints, StreamUtil.WriteInt);
			Put(os, lngs, StreamUtil.WriteLong);
			Put(os, strs, (o, v) => StreamUtil.WriteString(o, v ?? string.Empty));
			Put(os, bins, (o, v) => {
				StreamUtil.WriteInt(o, v.Length);
				o.Write(v, 0, v.Length);
			});
			return os.ToByteArray();
		}

		private static T[] Fill<T>(InputStream s, T[] a, Func<InputStream, T> read)
		{
			int n = StreamUtil.ReadInt(s);
			if (n > a.Length) {
				Array.Resize(ref a, n);
			}
			for (int i = 0; i < n; i++) {
				a[i] = read(s);
			}
			return a;
		}

		private static void Put<T>(OutputStream os, T[] a, Action<OutputStream, T> write)
		{
			StreamUtil.WriteInt(os, a.Length);
			foreach (T v in a) {
				write(os, v);
			}
		}
	}
}
