using bririlin.unity.io;
using java.lang;

namespace system.form
{
	/// <summary>
	/// Checks entered names against the banned words of res/banwords.txt (words split by spaces
	/// and line ends).
	/// </summary>
	public class StreamingData
	{
		private static StreamingData instance_;

		private string[] banWords_;

		public static StreamingData GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new StreamingData();
				instance_.banWords_ = JString.New(Storage.Read(3, false, "banwords.txt")).Split(new char[] { ' ', '\t', '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
			}
			return instance_;
		}

		public bool CheckIfHaveBanWord(string text)
		{
			foreach (string w in banWords_)
			{
				if (text.Contains(w))
				{
					return true;
				}
			}
			return false;
		}
	}
}
