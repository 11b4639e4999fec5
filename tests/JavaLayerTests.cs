using System;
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
			Assert.ThrowsAny<ArgumentException>(() => StringEx.SubstringJ("abcd", 2, 5));
			Assert.ThrowsAny<ArgumentException>(() => StringEx.SubstringJ("abcd", 3, 2));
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
	}
}
