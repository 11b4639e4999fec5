using bririlin.unity.util;
using main;

namespace data
{
	// technique.txt columns: name, levelup (culture cost of each next level), explain
	public class TechniqueData : BaseData
	{
		public string name_;
		public int[] levelup_;
		public string explain_;

		public TechniqueData(int no, string src)
		{
			id_ = no;
			Load(src);
		}

		public void Load(string src)
		{
			// The highest level is levelup_.Length.
			int n = 0;
			string[] dat = StringUtil.Split(src, "\t");
			name_ = dat[n ++];
			levelup_ = AppData.GetIntArray(dat[n ++]);
			explain_ = dat[n ++];
		}
	}
}
