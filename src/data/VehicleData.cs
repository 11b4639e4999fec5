using bririlin.unity.util;
using main;

namespace data
{
	// vehicles.txt columns: animMove (seb per direction 0-3, then 4 landed or -1)
	public class VehicleData : BaseData
	{
		public int[] animMove_;

		public VehicleData(int no, string src)
		{
			id_ = no;
			Load(src);
		}

		public void Load(string src)
		{
			int n = 0;
			string[] dat = StringUtil.Split(src, "\t");
			animMove_ = AppData.GetIntArray(dat[n ++]);
		}
	}
}
