using System;
using bririlin.unity.ui;
using main;

namespace form
{
	public partial class SubForm : MyFormBase
	{
		/// <summary>
		/// Draws the framed window, centred in the 240x240 layout like AppData.DrawWindow, and
		/// returns its rectangle and that of the inner box (WNDRET_*). The box lies padX inside the
		/// sides, headH below the title bar and footH above the bottom. dim is not drawn by the
		/// renderer stand-in. The arrows register the page touches (values 16 left, 18 right).
		/// </summary>
		public int[] DrawWindow(Graphics g, int w, int h, string title, int padX, int headH, int footH, int dim, int flags)
		{
			if (drawWindow_tmp == null)
			{
				drawWindow_tmp = new int[WNDRET_BOX_END];
			}
			int[] r = drawWindow_tmp;
			apdat_.DrawWindow(g, w, h, 0, title);
			int left = (240 - w) / 2;
			int top = (240 - h) / 2;
			r[WNDRET_TOP] = top;
			r[WNDRET_RIGHT] = left + w;
			r[WNDRET_BOTTOM] = top + h;
			r[WNDRET_LEFT] = left;
			// The title bar takes the top 25 pixels, as in the fixed message windows.
			r[WNDRET_BOX_TOP] = top + 25 + headH;
			r[WNDRET_BOX_RIGHT] = left + w - padX;
			r[WNDRET_BOX_BOTTOM] = top + h - footH;
			r[WNDRET_BOX_LEFT] = left + padX;
			if ((flags & WNDFLAG_BOX) != 0)
			{
				apdat_.DrawBox(g, r[WNDRET_BOX_LEFT], r[WNDRET_BOX_TOP], r[WNDRET_BOX_RIGHT], r[WNDRET_BOX_BOTTOM]);
			}
			int a = loopCounter_ % 20 / 5;
			if ((flags & WNDFLAG_LEFT_ARW) != 0)
			{
				GameView.AddTouch(g, 1, left + 14 - a, top + 7, apdat_.resCom_.seb[9], 3, 16);
			}
			if ((flags & WNDFLAG_RIGHT_ARW) != 0)
			{
				GameView.AddTouch(g, 1, left + w - 17 + a, top + 7, apdat_.resCom_.seb[9], 1, 18);
			}
			return r;
		}

		/// <summary>
		/// Row step of the menus, as DrawMenu lays them out: 25, or 20 on Android 3 unless IsSide.
		/// </summary>
		public int GetMenuStepY()
		{
			bool android3 = IApplication.GetProperty("Platform").IndexOf("Android 3") != -1;
			return (!android3 || IApplication.GetCurrentApp().IsSide()) ? 25 : 20;
		}

		/// <summary>
		/// Up and down move select_ through num rows, wrapping; the scroll keeps it among the
		/// showMax rows shown.
		/// </summary>
		public void ScrollControl(int num, int showMax)
		{
			if (num <= 0)
			{
				return;
			}
			if (canvas_.CheckKeyRepeat(131072))
			{
				select_ = (select_ + num - 1) % num;
			}
			if (canvas_.CheckKeyRepeat(524288))
			{
				select_ = (select_ + 1) % num;
			}
			if (select_ >= scrollValue_ + showMax)
			{
				scrollValue_ = select_ - (showMax - 1);
			}
			if (select_ < scrollValue_)
			{
				scrollValue_ = select_;
			}
		}

		// The resident list rows: issue 7.
		public void DrawResidentList(Graphics g, int[] win)
		{
			throw new NotImplementedException();
		}

		// The update code of types 14, 20, 21, 25-29, 31-38, 44, 45, 48-50: issue 9.
		public bool Update2()
		{
			throw new NotImplementedException();
		}
	}
}
