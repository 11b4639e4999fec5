/*
 * Manages the menu popups of SubForm plus several shared widgets: menu rows are appended by
 * AddMenu, drawn by DrawMenu, and stepped once per frame by FrameMenu, which returns the chosen
 * row or pops the form. frame_ is shared state: FrameMenu raises it toward 3, DrawMenu scales the
 * popup by frame_/3 so it grows over three frames, and SetEvent resets it to 0. Drawing code
 * registers touch areas whose value's high 16 bits name a field (131072 select_, 262144
 * scrollValue_, 327680 buildCategory_) and whose low bits carry a row or category index.
 * GetTouchValue and SetTouchValue map those codes back onto the fields. The rest covers numeric
 * input boxes, segmented meters, command buttons, event resource loading, the equip window and
 * build-screen tab switching.
 */
using System;
using java.lang;
using bririlin.unity.ui;
using main;
using cfg;
using bririlin.unity.io;
using java.util;
using UnityEngine;
using game;
using Graphics = bririlin.unity.ui.Graphics;

namespace form
{
	public partial class SubForm : MyFormBase
	{
		/// <summary>
		/// Draws nothing itself: it only registers a 3-pixel-wide touch strip at wnd[5]+2, spanning
		/// wnd[4] to wnd[6] plus expand. Its code 262144 makes touches read and write scrollValue_
		/// through GetTouchValue and SetTouchValue.
		/// </summary>
		private void DrawScroll(Graphics g, int[] wnd, int count, int showMax, int expand, int selectValueType)
		{
			// The scroll touch area carries count, showMax and the value type.
			GameView.AddTouch(g, 12, wnd[5] + 2, wnd[4] + 1, 3, wnd[6] - wnd[4] - 2 + expand, 262144, TouchOption.Create(new int[]
			{
				count,
				showMax,
				selectValueType
			}));
		}

		/// <summary>
		/// Appends a {menuId, state} row by copying into an array one longer, so rows keep
		/// insertion order and that order is the select_ index. A null menus_ is treated as empty,
		/// and duplicate ids are not rejected.
		/// </summary>
		private void AddMenu(int menuId, int state)
		{
			if (this.menus_ == null)
			{
				this.menus_ = new int[0][];
			}
			int[][] grown = new int[this.menus_.Length + 1][];
			if (this.menus_.Length > 0)
			{
				JSystem.Arraycopy(this.menus_, 0, grown, 0, this.menus_.Length);
			}
			grown[grown.Length - 1] = new int[]
			{
				menuId,
				state
			};
			this.menus_ = grown;
		}

		/// <summary>
		/// style indexes both the width table and the sprite frames (style*2 and style*2+1), so it
		/// must be 0 to 2. The box is pulled back inside the game area relative to the graphics
		/// origin; for example, origin x 200, width 83 and game width 240 give destX = 240-83-200 =
		/// -43.
		/// </summary>
		private void DrawMenu(Graphics g, int style)
		{
			int openFrames = 3;
			bool android3 = IApplication.GetProperty("Platform").IndexOf("Android 3") != -1;
			bool side = IApplication.GetCurrentApp().IsSide();
			// On an Android 3 platform that is not in side mode, rows shrink to 80%: rowH =
			// 25*80/100 = 20, so four rows give a menu 83 pixels tall instead of 103.
			int scale = (!android3 || side) ? 100 : 80;
			int rowH = 25 * scale / 100;
			int menuH = rowH * this.menus_.Length + 3;
			int[] widths = new int[]
			{
				83,
				75,
				42
			};
			int menuW = widths[style];
			int destX = 0;
			int destY = 0;
			if (g.GetOriginX() + menuW > view_.GetGameWidth())
			{
				destX = view_.GetGameWidth() - menuW - g.GetOriginX();
			}
			if (g.GetOriginY() + menuH > view_.GetGameHeight())
			{
				destY = view_.GetGameHeight() - menuH - g.GetOriginY();
			}
			g.SetColor(Graphics.GetColorOfRGB(27, 89, 49));
			// Every border size is multiplied by frame_/3, so on frames 1, 2 and 3 the box is one
			// third, two thirds and full size.
			g.DrawRect(destX, destY, menuW * this.frame_ / openFrames, menuH * this.frame_ / openFrames);
			g.SetColor(Graphics.GetColorOfRGB(60, 142, 92));
			g.DrawRect(destX, destY, (menuW - 1) * this.frame_ / openFrames, (menuH - 1) * this.frame_ / openFrames);
			g.SetColor(Graphics.GetColorOfRGB(132, 233, 82));
			g.DrawRect(destX + 1, destY + 1, (menuW - 2) * this.frame_ / openFrames, (menuH - 2) * this.frame_ / openFrames);
			g.SetColor(Graphics.GetColorOfRGB(0, 57, 98));
			g.DrawRect(destX, destY, menuW * this.frame_ / openFrames, menuH * this.frame_ / openFrames);
			g.SetColor(Graphics.GetColorOfRGB(0, 99, 171));
			g.DrawRect(destX, destY, (menuW - 1) * this.frame_ / openFrames, (menuH - 1) * this.frame_ / openFrames);
			g.SetColor(Graphics.GetColorOfRGB(42, 97, 137));
			g.DrawRect(destX + 1, destY + 1, (menuW - 2) * this.frame_ / openFrames, (menuH - 2) * this.frame_ / openFrames);
			for (int i = 0; i < this.menus_.Length; i++)
			{
				int[] menu = this.menus_[i];
				// cutY is a per-mille scale, 333 on frame 1, 666 on frame 2 and 1000 once open.
				// The row's destination size and its sprite source rectangle both shrink by it.
				int cutY = 1000 * this.frame_ / openFrames;
				// Each menu style owns two sprite frames: the even one for normal rows, the next
				// one for the selected row.
				int sebFrame = style * 2;
				if (i == this.select_)
				{
					sebFrame++;
				}
				short[] boundingRect = this.apdat_.resCom_.seb[AppData.RESCOM_SEB_MENU].GetBoundingRect(sebFrame);
				this.apdat_.DrawSebScale(g, destX + 1, destY + 2 + rowH * i, AppData.Clamp(cutY, 0, 1000) * (menuW - 2) / 1000, AppData.Clamp(cutY, 0, 1000) * rowH / 1000, this.apdat_.resCom_.seb[AppData.RESCOM_SEB_MENU], sebFrame, -1, -1, AppData.Clamp(cutY, 0, 1000) * boundingRect[2] / 1000, AppData.Clamp(cutY, 0, 1000) * boundingRect[3] / 1000);
				int rowX = destX + 10;
				if (style == 0)
				{
					rowX += 10;
				}
				int rowY = destY + 5 + rowH * i;
				int labelX = 0;
				int labelY = rowY + 4;
				if (this.type_ == TYPE_MAIN_MENU)
				{
					int icon = 0;
					int menuId = menu[0];
					if (menuId == MENU_BUILD)
					{
						icon = AppData.ICON_BUILD;
					}
					if (menuId == MENU_PLANET)
					{
						icon = AppData.ICON_PLANET;
					}
					if (menuId == MENU_RESIDENT)
					{
						icon = AppData.ICON_RESIDENT;
					}
					if (menuId == MENU_TECHNIQUE)
					{
						icon = AppData.ICON_TECHNIQUE;
					}
					if (menuId == MENU_DEVELOP)
					{
						icon = AppData.ICON_DEVELOP;
					}
					if (menuId == MENU_SYSTEM)
					{
						icon = AppData.ICON_SYSTEM;
					}
					if (menuId == MENU_INFO)
					{
						icon = AppData.ICON_INFO;
					}
					// An id with no matching case keeps icon 0. The selected row's icon is raised
					// by one pixel, matching the label's labelY-- below.
					this.apdat_.DrawSebScale(g, rowX - 16, rowY - ((i != this.select_) ? 0 : 1), this.apdat_.resCom_.seb[AppData.RESCOM_SEB_ICON], icon, 19 * scale / 100, 19 * scale / 100);
					labelX = destX + menuW / 2 + 9;
					// The value 131072|i lets a touch on this row set select_ to i through
					// SetTouchValue. The main menu uses touch id 8 and every other menu type uses
					// 9.
					GameView.AddTouch(g, 8, destX, destY + rowH * i + 3, menuW, rowH, 131072 | i);
				}
				else if (this.type_ == TYPE_SAVE_MENU)
				{
					labelX = rowX - 4;
					GameView.AddTouch(g, 9, destX, destY + rowH * i + 2, menuW, rowH, 131072 | i);
				}
				else if (this.type_ == TYPE_SORT_MENU)
				{
					labelX = rowX - 6;
					GameView.AddTouch(g, 9, destX, destY + rowH * i + 2, menuW, rowH, 131072 | i);
				}
				else
				{
					labelX = rowX;
					GameView.AddTouch(g, 9, destX, destY + rowH * i + 2, menuW, rowH, 131072 | i);
				}
				if (i == this.select_)
				{
					labelY--;
				}
				if (menu[1] == MENUSTATE_DISABLE)
				{
					g.SetColor(Graphics.GetColorOfRGB(104, 120, 131));
				}
				else
				{
					g.SetColor(Graphics.GetColorOfRGB(4, 30, 48));
				}
				if (this.type_ == TYPE_MAIN_MENU)
				{
					// MENU_STR is indexed by menu id, not by row position.
					g.DrawString(SubForm.MENU_STR[menu[0]], labelX, labelY + ((scale == 100) ? 0 : -2), 2);
				}
				else if (this.type_ == TYPE_SORT_MENU)
				{
					g.DrawString(this.LF("10,+4,+1"), SubForm.MENU_STR[menu[0]], labelX, labelY + ((scale == 100) ? 0 : -2));
				}
				else if (this.type_ == TYPE_SAVE_MENU)
				{
					g.DrawString(this.LF(",-2"), SubForm.MENU_STR[menu[0]], labelX, labelY + ((scale == 100) ? 0 : -2));
				}
				else
				{
					g.DrawString(this.LF(",-5"), SubForm.MENU_STR[menu[0]], labelX, labelY + ((scale == 100) ? 0 : -2));
				}
				if (this.type_ == TYPE_MAIN_MENU)
				{
					// Only the build, planet and develop rows get a badge. It appears when any
					// flag in their list is set.
					bool[] newFlags = null;
					int menuId = menu[0];
					if (menuId == MENU_BUILD)
					{
						newFlags = this.apdat_.newChipModels_;
					}
					if (menuId == MENU_PLANET)
					{
						newFlags = this.apdat_.newPlanets_;
					}
					if (menuId == MENU_DEVELOP)
					{
						newFlags = this.apdat_.newDevelops_;
					}
					if (newFlags != null)
					{
						bool hasNew = false;
						for (int j = 0; j < newFlags.Length; j++)
						{
							if (newFlags[j])
							{
								hasNew = true;
								break;
							}
						}
						if (hasNew)
						{
							this.apdat_.resCom_.DrawSeb(g, rowX - 19, rowY + 6, AppData.RESCOM_SEB_NEW);
						}
					}
				}
				if (this.type_ == TYPE_DEVELOP_MENU)
				{
					// A weapon row checks category 3 and an armor row category 4. Any other row
					// keeps -1, which matches new items of category 0 or 2. itemData_ is indexed
					// in parallel with newDevelops_.
					int category = -1;
					int menuId = menu[0];
					if (menuId == MENU_DEV_WEAPON)
					{
						category = 3;
					}
					if (menuId == MENU_DEV_ARMOR)
					{
						category = 4;
					}
					bool hasNew = false;
					for (int k = 0; k < this.apdat_.newDevelops_.Length; k++)
					{
						if (this.apdat_.newDevelops_[k])
						{
							int itemCategory = this.apdat_.itemData_[k].category_;
							if ((category == -1 && (itemCategory == 0 || itemCategory == 2)) || category == itemCategory)
							{
								hasNew = true;
								break;
							}
						}
					}
					if (hasNew)
					{
						this.apdat_.resCom_.DrawSeb(g, labelX + 30 + (MyFormBase.Jp() ? 0 : 9), rowY + 6, AppData.RESCOM_SEB_NEW);
					}
				}
				// The finger cursor shows only while this form is on top. A menu with destX under
				// 120 gets the left-facing finger past its right edge, otherwise it goes before
				// the left edge. loopCounter_/4%2*-2 shifts it 2 pixels every 4 ticks.
				if (i == this.select_ && this.apdat_.IsTopForm(this))
				{
					int cursorDx = 0;
					if (style == 2)
					{
						cursorDx = 3;
					}
					if (destX < 120)
					{
						this.apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Draw(g, destX + 1 + menuW + 1 + cursorDx + this.loopCounter_ / 4 % 2 * -2, destY + 5 + rowH * i + 8, this.apdat_.resCom_.img, -1);
					}
					else
					{
						this.apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_R].Draw(g, destX - 2 + this.loopCounter_ / 4 % 2 * -2, destY + 5 + rowH * i + 8, this.apdat_.resCom_.img, -1);
					}
				}
			}
		}

		private int[] FrameMenu()
		{
			return this.FrameMenu(-1);
		}

		/// <summary>
		/// Runs once per frame and returns the selected {menuId, state} array itself, or null. A
		/// disabled row is still returned, so checking its state is left to the caller. Up and down
		/// keys wrap: with select_ 0 and five rows, (0+5-1)%5 = 4.
		/// </summary>
		private int[] FrameMenu(int backResult)
		{
			int openFrames = 3;
			this.frame_++;
			if (this.frame_ > openFrames)
			{
				this.frame_ = openFrames;
			}
			this.formMan_.DrawAllForms();
			if (this.canvas_.CheckKeyRepeat(131072))
			{
				this.select_ = (this.select_ + this.menus_.Length - 1) % this.menus_.Length;
			}
			if (this.canvas_.CheckKeyRepeat(524288))
			{
				this.select_ = (this.select_ + 1) % this.menus_.Length;
			}
			// Key 1048576 confirms in every menu type. Key 262144 also confirms, but only in the
			// five types listed; save and sort menus are left out. frame_ is forced to fully open.
			if (this.canvas_.CheckKeyPulse(1048576) || ((this.type_ == TYPE_MAIN_MENU || this.type_ == TYPE_SYSTEM_MENU || this.type_ == TYPE_DEVELOP_MENU || this.type_ == TYPE_INFO_MENU || this.type_ == TYPE_RESIDENT_MENU) && this.canvas_.CheckKeyPulse(262144)))
			{
				this.frame_ = openFrames;
				return this.menus_[this.select_];
			}
			// Going back stores backResult (-1 by default) in result_ and pops the form, but this
			// frame still returns null.
			if (this.apdat_.IsPushSoftLabel(AppData.SOFT_MODORU) || ((this.type_ == TYPE_MAIN_MENU || this.type_ == TYPE_SYSTEM_MENU || this.type_ == TYPE_DEVELOP_MENU || this.type_ == TYPE_INFO_MENU || this.type_ == TYPE_RESIDENT_MENU) && this.canvas_.CheckKeyPulse(65536)))
			{
				this.result_ = backResult;
				base.Pop();
			}
			return null;
		}

		/// <summary>
		/// Maps index to an event id through eventIds_ and does nothing if that event's resources
		/// are already loaded. Otherwise it disposes every other event's resources first, so at
		/// most one set is held. It then resets the animation state and sets jingle_ to 5 for event
		/// 1 and 4 for events 0 and 2 to 7; other ids leave jingle_ unchanged.
		/// </summary>
		private void SetEvent(int index)
		{
			int eventId = this.eventIds_[index];
			if (this.resEvents_[eventId] == null)
			{
				for (int i = 0; i < this.resEvents_.Length; i++)
				{
					if (this.resEvents_[i] != null)
					{
						this.resEvents_[i].Dispose();
					}
					this.resEvents_[i] = null;
				}
				this.resEvents_[eventId] = new ResourceManager("img" + eventId + ".inf", "seb" + eventId + ".inf");
				this.resEvents_[eventId].Load(RecordStore.ReadRecord(1, 3), 3);
				this.frame_ = 0;
				if (this.eventAnim_ != null)
				{
					for (int j = 0; j < this.eventAnim_.Length; j++)
					{
						this.eventAnim_[j] = 0;
					}
				}
				if (eventId == 0)
				{
					this.jingle_ = 4;
				}
				if (eventId == 2)
				{
					this.jingle_ = 4;
				}
				if (eventId == 3)
				{
					this.jingle_ = 4;
				}
				if (eventId == 4)
				{
					this.jingle_ = 4;
				}
				if (eventId == 5)
				{
					this.jingle_ = 4;
				}
				if (eventId == 6)
				{
					this.jingle_ = 4;
				}
				if (eventId == 7)
				{
					this.jingle_ = 4;
				}
				if (eventId == 1)
				{
					this.jingle_ = 5;
				}
			}
		}

		/// <summary>
		/// The value is drawn at right, top with anchor 4. boxW allows 6 pixels per digit plus 2,
		/// so fig 3 gives 20. When active and not in input mode, the whole box is highlighted. In
		/// input mode only the digit column inputFig_ is highlighted, counted from the right.
		/// </summary>
		public void DrawInputValue(Graphics g, int right, int top, int value, bool inputMode, bool active, int color, int fig)
		{
			g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
			int boxW = 6 * fig + 2;
			if (active)
			{
				if (!inputMode)
				{
					g.FillRect(right - boxW - 1, top - 1, boxW + 2, 14f);
				}
				else
				{
					g.SetColor(Graphics.GetColorOfRGB(175, 175, 255));
					g.FillRect(right - 6 - this.inputFig_ * 6 - 1, top, 6f, 12f);
					if (this.apdat_.IsTopForm(this))
					{
						// Arrow frames 0 and 1 sit left and right of the box, and frames 2 and 3
						// above and below the edited digit. They are drawn only while this form is
						// on top.
						this.apdat_.resCom_.seb[AppData.RESCOM_SEB_MINI_ARW].DrawFrame(g, right - (boxW + 10) + 5, top + 4 - 1, this.apdat_.resCom_.img, 0, -1);
						this.apdat_.resCom_.seb[AppData.RESCOM_SEB_MINI_ARW].DrawFrame(g, right + 1, top + 4 - 1, this.apdat_.resCom_.img, 1, -1);
						this.apdat_.resCom_.seb[AppData.RESCOM_SEB_MINI_ARW].DrawFrame(g, right - 7 - this.inputFig_ * 6, top - 4 - 1, this.apdat_.resCom_.img, 2, -1);
						this.apdat_.resCom_.seb[AppData.RESCOM_SEB_MINI_ARW].DrawFrame(g, right - 7 - this.inputFig_ * 6, top + 12 + 3 - 1, this.apdat_.resCom_.img, 3, -1);
					}
				}
			}
			g.SetColor(color);
			g.DrawString(JString.ValueOf(value), right, top, 4);
		}

		/// <summary>
		/// Lists seven menu types. FrameMenu's extra confirm and back keys apply only to five of
		/// them.
		/// </summary>
		public bool IsMenu()
		{
			return this.type_ == TYPE_MAIN_MENU || this.type_ == TYPE_SYSTEM_MENU || this.type_ == TYPE_SAVE_MENU || this.type_ == TYPE_RESIDENT_MENU || this.type_ == TYPE_DEVELOP_MENU || this.type_ == TYPE_SORT_MENU || this.type_ == TYPE_INFO_MENU;
		}

		/// <summary>
		/// Header text sits 16 pixels above the box top.
		/// </summary>
		public static int GetBoxHeaderY(int boxTop)
		{
			return boxTop - 16;
		}

		/// <summary>
		/// Footer text sits 4 pixels below the box bottom.
		/// </summary>
		public static int GetBoxFooterY(int boxBottom)
		{
			return boxBottom + 4;
		}

		public int[] DrawCommand(Graphics g, string str, int x, int y, bool active, bool cursor)
		{
			return this.DrawCommand(g, str, x, y, 0, active, 1, cursor);
		}

		public int[] DrawCommand(Graphics g, string str, int x, int y, int anchor, bool active, bool cursor)
		{
			return this.DrawCommand(g, str, x, y, anchor, active, 1, cursor);
		}

		/// <summary>
		/// The shorter overloads default anchor to 0 and margin to 1. All drawing is done by
		/// apdat_, which also receives this form and loopCounter_.
		/// </summary>
		public int[] DrawCommand(Graphics g, string str, int x, int y, int anchor, bool active, int margin, bool cursor)
		{
			return this.apdat_.DrawCommand(g, str, x, y, anchor, active, margin, cursor, this, this.loopCounter_);
		}

		private void DrawMeter(Graphics g, int x, int y, int value, int max)
		{
			this.DrawMeter(g, x, y, value, max, 40, false);
		}

		private void DrawMeter(Graphics g, int x, int y, int value, int max, int scaleNum)
		{
			this.DrawMeter(g, x, y, value, max, scaleNum, false);
		}

		/// <summary>
		/// Draws scaleNum one-pixel columns 2 pixels apart, each worth max/scaleNum. max must be at
		/// least scaleNum so segValue is not zero. For example, max 400, scaleNum 40 and value 25
		/// give segValue 10, so the columns fill 4, 4 and 2 pixels and the rest stay empty. rev
		/// fills from the right.
		/// </summary>
		private void DrawMeter(Graphics g, int x, int y, int value, int max, int scaleNum, bool rev)
		{
			value = AppData.Clamp(value, 0, max);
			x -= 28;
			y -= 2;
			g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
			g.FillRect(x + 28, y + 2, scaleNum * 2 + 3, 8f);
			g.SetColor(Graphics.GetColorOfRGB(64, 64, 64));
			g.FillRect(x + 29, y + 3, scaleNum * 2 + 1, 6f);
			int segValue = max / scaleNum;
			int rest = value;
			int segX = x + 30;
			if (rev)
			{
				segX += (scaleNum - 1) * 2;
			}
			for (int i = 0; i < scaleNum; i++)
			{
				int segH = 4;
				g.SetColor(Graphics.GetColorOfRGB(32, 32, 32));
				g.FillRect(segX, y + 4, 1f, segH);
				int fillH = AppData.ClampMax(rest * segH / segValue, segH);
				if (fillH > 0)
				{
					g.SetColor(Graphics.GetColorOfRGB(64, 255, 128));
					g.FillRect(segX, y + 4 + segH - fillH, 1f, fillH);
				}
				rest -= segValue;
				if (rev)
				{
					segX -= 2;
				}
				else
				{
					segX += 2;
				}
			}
		}

		/// <summary>
		/// Character flag 8 must be set, otherwise a dialog is pushed. Otherwise it collects the
		/// indices of found items in the category. An empty list also pushes a dialog; a non-empty
		/// one opens a TYPE_EQUIP form holding the category, the list and the human. The result is
		/// whatever Push returns.
		/// </summary>
		public bool OpenEquipWindow(int category, Human human)
		{
			if (!human.GetCharacter().Check(8))
			{
				return base.Push(MakeDialog("この住民の装備は\n変更出来ません"));
			}
			Vector vector = new Vector();
			for (int i = 0; i < this.apdat_.itemData_.Length; i++)
			{
				if (this.apdat_.itemData_[i].category_ == category && this.apdat_.findItems_[i])
				{
					vector.AddElement(new JInteger(i));
				}
			}
			if (vector.Size() == 0)
			{
				return base.Push(MakeDialog("装備出来るものはありません"));
			}
			SubForm subForm = new SubForm(TYPE_EQUIP);
			subForm.arg1_ = category;
			subForm.list1_ = this.apdat_.IntegerVectorToIntAry(vector);
			subForm.human_ = human;
			return base.Push(subForm);
		}

		/// <summary>
		/// Masking drops the low 16 bits, so 131072|3 reads select_. The row index does not affect
		/// the result. Unknown codes go to the base class already masked.
		/// </summary>
		public override int GetTouchValue(int type, int index)
		{
			type = (int)(type & 0xFFFF0000L);
			switch (type)
			{
			case 131072:
				return this.select_;
			case 262144:
				return this.scrollValue_;
			case 327680:
				return this.buildCategory_;
			default:
				return base.GetTouchValue(type, index);
			}
		}

		/// <summary>
		/// Code 851968 raises two global flags and, if the orientation is not 0, saves it in
		/// GameDefines.nowScreen before forcing it to 0. Code 917504 starts OnClick on its own
		/// thread and then opens the configured site URL.
		/// </summary>
		public override void SetTouchValue(int type, int value)
		{
			type = (int)(type & 0xFFFF0000L);
			switch (type)
			{
			case 131072:
				this.select_ = value;
				break;
			case 262144:
				this.scrollValue_ = value;
				break;
			case 327680:
				this.buildCategory_ = value;
				break;
			case 851968:
				Main.QRCode = true;
				GameDefines.canclickbutton = true;
				if (app_.GetOrientation() != 0)
				{
					GameDefines.nowScreen = app_.GetOrientation();
					app_.SetOrientation(0);
				}
				break;
			case 917504:
				{
					JThread thread = new JThread(new System.Threading.ThreadStart(this.OnClick));
					thread.Start();
					Application.OpenURL(GameDefines.ButtonsURL_SelfSite);
					break;
				}
			default:
				base.SetTouchValue(type, value);
				break;
			}
		}

		/// <summary>
		/// Reports isclick 0 on the first call, storing the "isclick" preference, and 1 on every
		/// later call. Any exception is logged as a warning and swallowed, because it runs on a
		/// background thread with no caller to catch it.
		/// </summary>
		private void OnClick()
		{
			try
			{
				int clicked = 0;
				if (PlayerPrefs.HasKey("isclick"))
				{
					clicked = 1;
				}
				else
				{
					PlayerPrefs.SetInt("isclick", clicked + 1);
				}
				string channelParam = "&channel=" + ThirdPartyPlatform.ChannelId;
				string pidParam = "&pid=" + GameDefines.GAME_ID;
				string roleParam = "&roleid=" + Singleton<Globals>.Instance.MGameDataManager.MActorData.PlayerID;
				string buttonParam = "&buttonid=" + 0;
				string clickParam = "&isclick=" + clicked;
				Http.Connect(MyConfig.URL_SITECLICK + pidParam + channelParam + roleParam + buttonParam + clickParam, null, false);
			}
			catch (System.Exception e)
			{
				Debug.LogWarning(new object[]
				{
					e
				});
			}
		}

		/// <summary>
		/// Only TYPE_BUILD handles touches here. The return value means "not handled", so every
		/// other type returns true. Touch id 3 with code 327680 is a category tab, and id 18 is an
		/// arrow: value 16 steps left, anything else steps right.
		/// </summary>
		public override bool OnTouchEvent(TouchEvent e)
		{
			TouchComponent component = e.component;
			if (this.type_ == TYPE_BUILD)
			{
				bool unhandled = true;
				int step = 0;
				switch (component.id)
				{
				case 3:
					if ((component.value & 0xFFFF0000L) == 327680L)
					{
						if (e.type == 1 || e.type == 2)
						{
							// The tab's low 16 bits give its category, and step is the offset from
							// the current one.
							step = (int)(component.value & 65535) - this.buildCategory_;
						}
						unhandled = false;
					}
					break;
				case 18:
					if (e.type == 5)
					{
						TouchEffect touchEffect = this.view_.AddEffect(0, component.paintX, component.paintY, (component.value == 16L) ? 2 : 3, component);
						if (component.value == 16L)
						{
							touchEffect.vx_ = -10f;
							step = -1;
						}
						else
						{
							touchEffect.vx_ = 10f;
							step = 1;
						}
						unhandled = false;
					}
					break;
				}
				if (step != 0)
				{
					int oldCategory = this.buildCategory_;
					// Adding 3 keeps the modulo non-negative: category 0 stepping -1 gives
					// (0-1+3)%3 = 2.
					this.buildCategory_ = (this.buildCategory_ + step + 3) % 3;
					// The list shows two entries per row, so 5 entries give (5+1)/2-1 = 2 as the
					// last scroll position.
					this.scrollMaximum_ = (this.buildList_[this.buildCategory_].Length + 1) / 2 - 1;
					this.scrollValue_ = 0;
					this.select_ = 0;
					if (oldCategory != this.buildCategory_)
					{
						// The soft labels are reset only when the category actually changed. If
						// the first entry exists and its chip model has flag 4, the left label is
						// cleared.
						if (this.select_ < this.buildList_[this.buildCategory_].Length && this.buildList_[this.buildCategory_][this.select_][0] != -1 && this.apdat_.chipModels_[this.buildList_[this.buildCategory_][this.select_][1]].Check(4))
						{
							this.SetSoftLabel(AppData.softLabels_[AppData.SOFT_NONE], AppData.softLabels_[SubForm.configData_[this.type_][1]], null, null);
						}
						else
						{
							this.SetSoftLabel(AppData.softLabels_[SubForm.configData_[this.type_][0]], AppData.softLabels_[SubForm.configData_[this.type_][1]], null, null);
						}
					}
					// Plays a highlight effect on the tab of the new category, if that tab is
					// registered.
					TouchComponent tab = this.view_.GetComponent(3, 327680 | this.buildCategory_);
					if (tab != null)
					{
						this.view_.AddEffect(1, tab.paintX, tab.paintY, -1, tab);
					}
				}
				return unhandled;
			}
			return true;
		}

		/// <summary>
		/// Only calls the base implementation.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
