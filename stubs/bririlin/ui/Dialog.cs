// Stand-in for the maker's framework (bririlin.unity.ui): a native message box; the text is printed.
using System;

namespace bririlin.unity.ui
{
	public class Dialog
	{
		private string title_, text_;

		public Dialog(int type, string title)
		{
			title_ = title;
		}

		public void SetText(string text)
		{
			text_ = text;
		}

		public void Show()
		{
			Console.WriteLine("[dialog] " + title_ + ": " + text_);
		}
	}
}
