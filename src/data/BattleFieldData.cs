using bririlin.unity.util;
using java.lang;

namespace data
{
	// btlflds.txt columns: name, tag, breed, flag, enemies (character ids, one Human each)
	public class BattleFieldData : BaseData
	{
		public string name_;
		public string tag_;
		public int breed_;
		public int breedCount_;
		public int[] enemies_;

		public BattleFieldData(int no, string src)
		{
			id_ = no;
			Load(src);
			breedCount_ = 0;
		}

		public void Load(string src)
		{
			// An empty name takes the explore place's name; flag 1 adds the floor number.
			int n = 0;
			string[] dat = StringUtil.Split(src, "\t");
			name_ = dat[n ++];
			tag_ = dat[n ++];
			breed_ = JInteger.ParseInt(dat[n ++]);
			flag_ = JInteger.ParseInt(dat[n ++]);
			enemies_ = main.AppData.GetIntArray(dat[n ++]);
		}
	}
}
