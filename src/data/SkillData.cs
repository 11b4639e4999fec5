using bririlin.unity.util;
using java.lang;

namespace data
{
	// skills.txt columns: id, name, type, time, use, explain
	public class SkillData : BaseData
	{
		public string name_;
		public int type_;
		public int time_;
		public int use_;
		public string explain_;

		public SkillData(string src)
		{
			Load(src);
		}

		public void Load(string src)
		{
			// type_ is the icon frame shown in battle, time_ the duration in frames and use_ the
			// uses (0 or less: unlimited).
			int n = 0;
			string[] dat = StringUtil.Split(src, "\t");
			id_ = JInteger.ParseInt(dat[n ++]);
			name_ = dat[n ++];
			type_ = JInteger.ParseInt(dat[n ++]);
			time_ = JInteger.ParseInt(dat[n ++]);
			use_ = JInteger.ParseInt(dat[n ++]);
			explain_ = dat[n ++];
		}
	}
}
