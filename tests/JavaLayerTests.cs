using System;
using java.io;
using java.lang;
using java.util;
using Xunit;

namespace Game.Tests
{
	public class JavaLayerTests
	{
		[Fact]
		public void SubstringJ_UsesJavaEndIndex()
		{
			Assert.Equal("bc", StringEx.SubstringJ("abcd", 1, 3));
			Assert.Equal("", StringEx.SubstringJ("abcd", 4, 4));
			Assert.Equal("abc", StringEx.SubstringJ("abcd", 0, StringEx.Length("abcd") - 1));
			Assert.ThrowsAny<ArgumentException>(() => StringEx.SubstringJ("abcd", 2, 5));
			Assert.ThrowsAny<ArgumentException>(() => StringEx.SubstringJ("abcd", 3, 2));
			Assert.ThrowsAny<ArgumentException>(() => StringEx.SubstringJ("abcd", -1, 2));
		}

		[Fact]
		public void Vector_KeepsOrderAndFindsByEquality()
		{
			Vector v = new Vector();
			v.AddElement(new JInteger(1));
			v.AddElement(new JInteger(2));
			v.InsertElementAt(new JInteger(0), 0);
			v.AddElement(new JInteger(2));
			Assert.Equal(2, v.IndexOf(new JInteger(2)));
			Assert.Equal(-1, v.IndexOf(new JLong(2)));
			Assert.True(v.RemoveElement(new JInteger(2)));
			Assert.False(v.RemoveElement(new JInteger(7)));
			v.RemoveElementAt(0);
			v.SetElementAt(new JInteger(5), 0);
			Assert.Equal(2, v.Size());
			Assert.Equal(5, ((JInteger)v.FirstElement()).IntValue());
			Assert.Equal(2, ((JInteger)v.LastElement()).IntValue());
		}

		[Fact]
		public void MakeArray_GivesJaggedArraysOfEachSize()
		{
			int[][][] a = JTool.MakeArray<int[][][]>(new int[] { 2, 3, 4 });
			Assert.Equal(2, a.Length);
			Assert.Equal(3, a[1].Length);
			Assert.Equal(4, a[1][2].Length);
			string[][] b = JTool.MakeArray<string[][]>(new int[] { 2 });
			Assert.Equal(2, b.Length);
			Assert.Null(b[0]);
		}

		[Fact]
		public void Streams_RoundTripBytes()
		{
			OutputStream os = new OutputStream();
			os.Write(0x1FF);
			os.Write(new byte[] { 9, 1, 2, 3 }, 1, 3);
			byte[] bytes = os.ToByteArray();
			Assert.Equal(new byte[] { 0xFF, 1, 2, 3 }, bytes);
			InputStream input = new InputStream(bytes);
			Assert.Equal(255, input.Read());
			byte[] buf = new byte[5];
			Assert.Equal(3, input.Read(buf, 1, 4));
			Assert.Equal(new byte[] { 0, 1, 2, 3, 0 }, buf);
			Assert.Equal(-1, input.Read());
			Assert.Equal(-1, input.Read(buf, 0, 1));
		}
	}
}
