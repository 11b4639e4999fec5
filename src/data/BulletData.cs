/*
 * Holds one row of the bullet table: the constructor stores the row index as the id, and Load
 * parses the tab-separated columns in order.
 */
using bririlin.unity.util;
using java.lang;

namespace data
{
	// bullets.txt columns: type, animation, resource, shadow (0/1)
	public class BulletData : BaseData
	{
		public int type_;
		public int animation_;
		public int resource_;
		public bool shadow_;

		public BulletData(int no, string src)
		{
			id_ = no;
			Load(src);
		}

		public void Load(string src)
		{
			int n = 0;
			string[] dat = StringUtil.Split(src, "\t");
			type_ = JInteger.ParseInt(dat[n ++]);
			animation_ = JInteger.ParseInt(dat[n ++]);
			resource_ = JInteger.ParseInt(dat[n ++]);
			// Any nonzero cell counts as having a shadow.
			shadow_ = JInteger.ParseInt(dat[n ++]) != 0;
		}
	}
}
