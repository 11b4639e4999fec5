using bririlin.unity.util;
using java.lang;

namespace data
{
	// category.txt columns: name, flag
	public class CategoryData : BaseData
	{
		public CategoryData(int no, string src)
		{
			id_ = no;
			Load(src);
		}

		public void Load(string src)
		{
			int n = 0;
			string[] dat = StringUtil.Split(src, "\t");
			n ++; // name, only for the reader of the table
			flag_ = JInteger.ParseInt(dat[n ++]);
		}
	}
}
