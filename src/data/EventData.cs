using bririlin.unity.util;
using java.lang;
using main;

namespace data
{
	// events.txt columns: id, execsScript
	public class EventData : BaseData
	{
		public int[][] execsScript_;

		public EventData(string src)
		{
			Load(src);
		}

		public void Load(string src)
		{
			// The line carries its own id, since the loader passes no index.
			int n = 0;
			string[] dat = StringUtil.Split(src, "\t");
			id_ = JInteger.ParseInt(dat[n ++]);
			execsScript_ = ReadScript(dat[n ++]);
		}

		// A script cell is "op,arg,arg;op,arg": commands split by ';', ints by ','. An empty cell
		// gives an empty script, never null, and every call returns a new array because scripts
		// are told apart by reference.
		public static int[][] ReadScript(string src)
		{
			if (src.Length == 0) {
				return new int[0][];
			}
			string[] lines = StringUtil.Split(src, ";");
			int[][] script = new int[lines.Length][];
			for (int i = 0; i < lines.Length; i ++) {
				script[i] = AppData.GetIntArray(lines[i]);
			}
			return script;
		}
	}
}
