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
				byte[] data = Storage.Read(3, false, "banwords.txt");
				instance_.banWords_ = data == null ? new string[0] : JString.New(data).Split(new char[] { ' ', '\t', '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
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
