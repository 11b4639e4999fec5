using bririlin.unity.util;
using java.lang;
using main;

namespace data
{
	// chips.txt columns: name, category, sort, seb, frame, depth, centerOffsetX, centerOffsetY,
	// price, upkeep, removal, buildTime, capacity, sightseeing, destructAfter, jointMapChip,
	// parentMapChip, data, mining, findScript, removalTermScript, explain, flag
	public class ChipModel : BaseData
	{
		public string name_;
		public int category_;
		public int sort_;
		public int seb_;
		public int frame_;
		public int depth_;
		public int centerOffsetX_;
		public int centerOffsetY_;
		public int price_;
		public int upkeep_;
		public int removal_;
		public int buildTime_;
		public int capacity_;
		public int sightseeing_;
		public int destructAfter_;
		public int jointMapChip_;
		public int parentMapChip_;
		public int[] data_;
		public int[] mining_;
		public int[][] findScript_;
		public int[][] removalTermScript_;
		public string explain_;

		public ChipModel(int no, string src)
		{
			id_ = no;
			Load(src);
		}

		public void Load(string src)
		{
			// seb_ 100 and up picks the seasonal sheet; frame_ -1 picks a random frame;
			// destructAfter_ and parentMapChip_ are -1 for none.
			int n = 0;
			string[] dat = StringUtil.Split(src, "\t");
			name_ = dat[n ++];
			category_ = JInteger.ParseInt(dat[n ++]);
			sort_ = JInteger.ParseInt(dat[n ++]);
			seb_ = JInteger.ParseInt(dat[n ++]);
			frame_ = JInteger.ParseInt(dat[n ++]);
			depth_ = JInteger.ParseInt(dat[n ++]);
			centerOffsetX_ = JInteger.ParseInt(dat[n ++]);
			centerOffsetY_ = JInteger.ParseInt(dat[n ++]);
			price_ = JInteger.ParseInt(dat[n ++]);
			upkeep_ = JInteger.ParseInt(dat[n ++]);
			removal_ = JInteger.ParseInt(dat[n ++]);
			buildTime_ = JInteger.ParseInt(dat[n ++]);
			capacity_ = JInteger.ParseInt(dat[n ++]);
			sightseeing_ = JInteger.ParseInt(dat[n ++]);
			destructAfter_ = JInteger.ParseInt(dat[n ++]);
			jointMapChip_ = JInteger.ParseInt(dat[n ++]);
			parentMapChip_ = JInteger.ParseInt(dat[n ++]);
			data_ = AppData.GetIntArray(dat[n ++]);
			mining_ = AppData.GetIntArray(dat[n ++]);
			findScript_ = EventData.ReadScript(dat[n ++]);
			removalTermScript_ = EventData.ReadScript(dat[n ++]);
			explain_ = dat[n ++];

			flag_ = JInteger.ParseInt(dat[n ++]);
		}
	}
}
