using System;
using bririlin.unity.ui;
using bririlin.unity.util;

namespace system.form
{
	/// <summary>
	/// The title's language button. DrawButton draws it and registers its touch area; a tap on it
	/// switches between Japanese and the second language (res/lang.txt) and runs the callback given
	/// with the last draw.
	/// </summary>
	public class LanguageForm
	{
		// Touch id and value group of the button, used by no form.
		private const int TOUCH_ID = 29;
		private const int TOUCH_VALUE = 0xF0000;

		private static Action onChanged_;

		// Shows the language a tap switches to.
		public static void DrawButton(Graphics g, Action onChanged, int y)
		{
			onChanged_ = onChanged;
			g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
			g.DrawString(Language.Japanese() ? "English" : "日本語", 232, y, 4);
			GameView.AddTouch(g, TOUCH_ID, 172, y - 4, 64, 20, TOUCH_VALUE);
		}

		// Returns false when the touch was the button's.
		public static bool OnTouchEvent(TouchEvent e)
		{
			if (e.component == null || e.component.id != TOUCH_ID)
			{
				return true;
			}
			if (e.type == TouchEvent.TAP)
			{
				Language.SetJapanese(!Language.Japanese());
				onChanged_();
			}
			return false;
		}
	}
}
