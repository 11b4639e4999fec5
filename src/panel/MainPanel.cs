using System;
using bririlin.unity.ui;

namespace panel
{
	/// <summary>
	/// Text input panel: a title, the initial text and the longest text allowed. Show waits for
	/// the player's text command and answers onDone with the text, or null when cancelled.
	/// </summary>
	public class MainPanel
	{
		private string title_;
		private string text_;
		private int maxLen_;

		public MainPanel() : this(string.Empty, string.Empty)
		{
		}

		public MainPanel(string title, string text) : this(title, text, int.MaxValue)
		{
		}

		public MainPanel(string title, string text, int maxLen)
		{
			title_ = title;
			text_ = text;
			maxLen_ = maxLen;
		}

		public void Show(Canvas canvas, Action<string> onDone)
		{
			// The panel is outside the game screen: its prompt is printed.
			Console.WriteLine("[input] " + title_ + " [" + text_ + "]");
			UnityEngine.Player.PendingText = delegate(string s)
			{
				UnityEngine.Player.PendingText = null;
				if (s != null && s.Length > maxLen_)
				{
					s = s.Substring(0, maxLen_);
				}
				onDone(s);
			};
		}
	}
}
