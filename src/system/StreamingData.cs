namespace system.form
{
	/// <summary>
	/// Checks entered names against the banned words.
	/// </summary>
	public class StreamingData
	{
		private static StreamingData instance_;

		// The banned words; none for now.
		private string[] banWords_ = new string[0];

		public static StreamingData GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new StreamingData();
			}
			return instance_;
		}

		public bool CheckIfHaveBanWord(string text)
		{
			foreach (string w in banWords_)
			{
				if (w.Length > 0 && text.Contains(w))
				{
					return true;
				}
			}
			return false;
		}
	}
}
