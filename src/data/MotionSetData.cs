using bririlin.unity.util;
using main;

namespace data
{
	// motionSet.txt columns: motions (seb id per motion number)
	public class MotionSetData : BaseData
	{
		public int[] motions_;

		public MotionSetData(int no, string src)
		{
			id_ = no;
			Load(src);
		}

		public void Load(string src)
		{
			int n = 0;
			string[] dat = StringUtil.Split(src, "\t");
			motions_ = AppData.GetIntArray(dat[n ++]);
		}
	}
}
