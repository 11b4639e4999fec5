using bririlin.unity.ui;
using bririlin.unity.util;
using java.lang;
using java.util;
using main;

namespace form
{
	public partial class SubForm : MyFormBase
	{
		/// <summary>
		/// Draws the framed window, centred in the 240x240 layout like AppData.DrawWindow, and
		/// returns its rectangle and that of the inner box (WNDRET_*). The box lies padX inside the
		/// sides, headH below the title bar and footH above the bottom. The arrows register the
		/// page touches (values 16 left, 18 right).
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

		/// <summary>
		/// The rows of list1_ (character ids), SHOW_RESIDENTS_H from scrollValue_, with the column
		/// of this page's kind list2_[page_] (RESIDENTLIST_*) at the right. Marked members
		/// (selectList_) get a dot. A row touch selects the row, a second touch is the select key.
		/// </summary>
		public void DrawResidentList(Graphics g, int[] win)
		{
			int kind = list2_[page_];
			int sx = win[WNDRET_BOX_LEFT] + 10;
			int sy = GetBoxHeaderY(win[WNDRET_BOX_TOP]);
			DrawScroll(g, win, list1_.Length, SHOW_RESIDENTS_H, 0, 131072);
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString("名前", sx + 10, sy);
			string[] heads = { "レベル", "勧誘", "攻撃/防御", "武器", "防具", "探索力", "費用" };
			g.DrawString(heads[kind], win[WNDRET_BOX_RIGHT] - 10, sy, 4);
			sy = win[WNDRET_BOX_TOP] + 7;
			for (int i = scrollValue_; i < scrollValue_ + SHOW_RESIDENTS_H && i < list1_.Length; i++)
			{
				data.Character c = apdat_.characters_[list1_[i]];
				if (select_ == i)
				{
					g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
					g.FillRect(sx - 1, sy - 1, win[WNDRET_BOX_RIGHT] - 10 - sx + 1, 14);
				}
				GameView.AddTouch(g, 11, sx - 1, sy - 1, win[WNDRET_BOX_RIGHT] - 10 - sx + 1, 14, 131072 | i, TouchOption.Create(16));
				if (selectList_ != null && selectList_[i])
				{
					g.SetColor(Graphics.GetColorOfRGB(0, 0, 255));
					g.DrawString("●", sx, sy);
				}
				string v;
				switch (kind)
				{
				case RESIDENTLIST_MAIN: v = "Lv" + c.level_ + (c.state_ == AppData.EXPLORER_STATE.EXPLORING ? LT(" 探索中") : ""); break;
				case RESIDENTLIST_CANVASS: v = c.inviteCulturePoint_ + "P"; break;
				case RESIDENTLIST_FIGHT: v = c.GetOffence() + "/" + c.GetDefense(); break;
				case RESIDENTLIST_WEAPON: v = c.weapon_ == -1 ? LT("なし") : apdat_.itemData_[c.weapon_].name_; break;
				case RESIDENTLIST_ARMOR: v = c.armor_ == -1 ? LT("なし") : apdat_.itemData_[c.armor_].name_; break;
				case RESIDENTLIST_EXPLORE: v = "" + c.GetExplorePower(); break;
				default: v = c.CheckMaxLevel() ? "MAX" : YEN("万", c.GetLevelUpCost()); break;
				}
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(c.name_, sx + 10, sy);
				g.DrawString(v, win[WNDRET_BOX_RIGHT] - 10, sy, 4);
				if (select_ == i)
				{
					apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_R].Draw(g, sx - 10, sy + 6, apdat_.resCom_.img, -1);
				}
				sy += 16;
			}
		}

		/// <summary>
		/// The update code of the list and detail screens (types 20, 21, 25-29, 31-33, 35-38, 44, 45,
		/// 48-50), in the manner of Update. Other types pass through with true.
		/// </summary>
		public bool Update2()
		{
			if (type_ == TYPE_RESIDENTS_LIST || type_ == TYPE_RESIDENTS_LVUP || type_ == TYPE_ALREADY_CANVASS ||
				type_ == TYPE_YET_CANVASS || type_ == TYPE_EXPLORE_MEMBER)//住民の一覧
			{
				if (canvas_.CheckKeyRepeat(65536))
				{
					page_ = (page_ - 1 + list2_.Length) % list2_.Length;
				}
				if (canvas_.CheckKeyRepeat(262144))
				{
					page_ = (page_ + 1) % list2_.Length;
				}
				ScrollControl(list1_.Length, SHOW_RESIDENTS_H);
				if (apdat_.IsPushSoftLabel(AppData.SOFT_SORT))
				{
					// The sort menu sorts list1_ and the marks of this form in place.
					SubForm sort = new SubForm(TYPE_SORT_MENU);
					sort.list1_ = list1_;
					sort.selectList_ = selectList_;
					return Push(sort);
				}
				if (canvas_.CheckKeyPulse(KeyCode.EXEC) && list1_.Length > 0)
				{
					int column = list2_[page_];
					if (type_ == TYPE_EXPLORE_MEMBER)
					{
						// A member is marked or unmarked; no more than the team takes are marked.
						int num = 0;
						for (int i = 0; i < selectList_.Length; i++)
						{
							if (selectList_[i])
							{
								num++;
							}
						}
						if (selectList_[select_] || num < explore_.GetHumanNum())
						{
							selectList_[select_] = !selectList_[select_];
						}
					}
					else if (type_ == TYPE_YET_CANVASS)
					{
						// Not residents yet: nothing to open.
					}
					else if (column == RESIDENTLIST_WEAPON || column == RESIDENTLIST_ARMOR)
					{
						return OpenEquipWindow(column, apdat_.SearchHuman(list1_[select_]));
					}
					else if (column != RESIDENTLIST_CANVASS)
					{
						// The details page through the same list, starting at this row.
						SubForm info = new SubForm(type_ == TYPE_RESIDENTS_LVUP ? TYPE_RESIDENT_LVUP : TYPE_RESIDENT_INFO);
						info.list1_ = list1_;
						info.page_ = select_;
						return Push(info);
					}
				}
				if (type_ == TYPE_EXPLORE_MEMBER && apdat_.IsPushSoftLabel(AppData.SOFT_KETTEI))
				{
					result_ = 0;
					return Pop();
				}
				else if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
				{
					return Pop();
				}
			}
			else if (type_ == TYPE_RESIDENT_INFO || type_ == TYPE_RESIDENT_LVUP || type_ == TYPE_CANVASS_RESIDENT)//住民の情報
			{
				data.Character chara = apdat_.characters_[list1_[page_]];
				if (dialog_ != null)
				{
					if (dialog_.result_ == 0 && type_ == TYPE_RESIDENT_LVUP)
					{
						// The cost is read before the level rises; the training screen shows
						// how much each value rose and whether the skill changed.
						int cost = chara.GetLevelUpCost();
						int[] before = { chara.GetHP(), chara.GetFightingPower(), chara.GetWorkingPower(), chara.GetExplorePower() };
						SubForm training = new SubForm(TYPE_TRAINING);
						training.value1_ = chara.GetSkill();
						apdat_.SubMoney(cost);
						apdat_.AddReport(AppData.REPORTTYPE_OUT, AppData.REPORT_EXPENSES, cost);
						chara.level_++;
						training.value2_ = chara.GetSkill();
						training.trainingUpStatus_ = new int[] { chara.GetHP() - before[0], chara.GetFightingPower() - before[1],
							chara.GetWorkingPower() - before[2], chara.GetExplorePower() - before[3] };
						training.human_ = apdat_.SearchHuman(chara.id_);
						dialog_ = null;
						return Push(training);
					}
					else if (dialog_.result_ == 0 && type_ == TYPE_CANVASS_RESIDENT)
					{
						// The character joins the team of this exploration and goes home with it
						// (result 0).
						apdat_.SubCulture(chara.inviteCulturePoint_);
						apdat_.scriptArgExploreEvent_ = arg1_;
						apdat_.ExecuteScript(new int[][] { new int[] { 15, chara.id_ } }, false, null);
						explore_.executeCount_++;
						team_.AddResultEvent(explore_.id_, 1);
						result_ = 0;
						return Pop();
					}
					dialog_ = null;
				}
				frame_ = (frame_ + 1) % int.MaxValue;
				if (canvas_.CheckKeyRepeat(65536))
				{
					page_ = (page_ - 1 + list1_.Length) % list1_.Length;
				}
				if (canvas_.CheckKeyRepeat(262144))
				{
					page_ = (page_ + 1) % list1_.Length;
				}
				if (canvas_.CheckKeyRepeat(131072))
				{
					select_ = (select_ + 2) % 3;
				}
				if (canvas_.CheckKeyRepeat(524288))
				{
					select_ = (select_ + 1) % 3;
				}
				if (canvas_.CheckKeyPulse(KeyCode.EXEC))
				{
					if (type_ == TYPE_RESIDENT_INFO && select_ == 2)
					{
						SubForm skill = new SubForm(TYPE_SKILL);
						skill.chara_ = chara;
						return Push(skill);
					}
					else if (type_ == TYPE_RESIDENT_INFO)
					{
						// Rows 0 and 1 are the weapon and the armor, item categories 3 and 4.
						return OpenEquipWindow(select_ + 3, apdat_.SearchHuman(chara.id_));
					}
					else if (type_ == TYPE_RESIDENT_LVUP && !chara.CheckMaxLevel())
					{
						if (apdat_.save_.lngs[AppData.SAVEL_MONEY] < chara.GetLevelUpCost())
						{
							return Push(MakeDialog("資金が足りません"));
						}
						string text = MyFormBase.LT("<0>を使い、\n<1>をﾚﾍﾞﾙｱｯﾌﾟします");
						text = StringUtil.Replace(text, "<0>", YEN("万円", chara.GetLevelUpCost()));
						text = StringUtil.Replace(text, "<1>", chara.name_);
						dialog_ = MakeDialog(text, "はい\tいいえ");
						return Push(dialog_);
					}
					else if (type_ == TYPE_CANVASS_RESIDENT)
					{
						if (apdat_.save_.ints[AppData.SAVEI_CULTURE_POINT] < chara.inviteCulturePoint_)
						{
							return Push(MakeDialog("研究ポイントが足りません"));
						}
						string text = MyFormBase.LT("研究ポイントを <0> 使い、\n<1>さんを勧誘します");
						text = StringUtil.Replace(text, "<0>", JString.ValueOf(chara.inviteCulturePoint_));
						text = StringUtil.Replace(text, "<1>", chara.name_);
						dialog_ = MakeDialog(text, "はい\tいいえ");
						return Push(dialog_);
					}
				}
				else if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
				{
					return Pop();
				}
			}
			else if (type_ == TYPE_EQUIP || type_ == TYPE_PLANT_CHANGE || type_ == TYPE_EXPLORE_DESCENT)//装備・生産品・開始地点の選択
			{
				ScrollControl(list1_.Length, type_ == TYPE_EXPLORE_DESCENT ? SHOW_EXPLORE_DESCENT_LIST_H : SHOW_EQUIP_ITEM_H);
				if (canvas_.CheckKeyPulse(KeyCode.EXEC) && list1_.Length > 0)
				{
					int item = list1_[select_];
					if (type_ == TYPE_EQUIP)
					{
						// A worn item goes back to the stock and a newly worn one leaves it, so
						// touching the worn item takes it off.
						data.Character chara = human_.GetCharacter();
						int now = arg1_ == 3 ? chara.weapon_ : chara.armor_;
						if (now != item && apdat_.stock_[item] <= 0)
						{
							return Push(MakeDialog("在庫がありません"));
						}
						if (now != -1)
						{
							apdat_.stock_[now]++;
						}
						if (now == item)
						{
							item = -1;
						}
						else
						{
							apdat_.stock_[item]--;
						}
						if (arg1_ == 3)
						{
							chara.weapon_ = item;
						}
						else
						{
							chara.armor_ = item;
						}
					}
					else if (type_ == TYPE_PLANT_CHANGE)
					{
						mapchip_.SetPlantItem(item);
					}
					// The start point is read by the team form from select_.
					result_ = 0;
					return Pop();
				}
				else if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
				{
					return Pop();
				}
			}
			else if (type_ == TYPE_TRAINING)//ﾚﾍﾞﾙｱｯﾌﾟ
			{
				// Ready for 10 frames, then the values rise one by one (a press shows them at
				// once); "了解" closes it from the fifth frame of the result.
				frame_++;
				if (trainingMode_ == TRAININGMODE_READY && frame_ >= 10 ||
					trainingMode_ == TRAININGMODE_EXEC && (frame_ >= 60 || canvas_.CheckKeyPulse(KeyCode.EXEC)))
				{
					trainingMode_++;
					frame_ = 0;
				}
				else if (trainingMode_ == TRAININGMODE_FINISH && frame_ >= 5 && canvas_.CheckKeyPulse(KeyCode.EXEC))
				{
					return Pop();
				}
			}
			else if (type_ == TYPE_INVENTORY || type_ == TYPE_DEVELOP_LIST)//所持品・開発
			{
				int[] items = (int[])ary1_.ElementAt(page_);
				bool close = apdat_.IsPushSoftLabel(AppData.SOFT_MODORU);
				if (dialog_ != null)
				{
					if (dialog_.result_ == 0)
					{
						data.ItemData item = apdat_.itemData_[items[select_]];
						apdat_.SubMoney(item.GetDevelopCost());
						apdat_.AddReport(AppData.REPORTTYPE_OUT, AppData.REPORT_DEVELOP, item.GetDevelopCost());
						apdat_.save_.ints[AppData.SAVEI_DEVELOP_ITEM] = item.id_;
						apdat_.save_.ints[AppData.SAVEI_DEVELOP_TIME] = 0;
						close = true;
					}
					dialog_ = null;
				}
				int beforePage = page_;
				if (canvas_.CheckKeyRepeat(65536))
				{
					page_ = (page_ - 1 + ary1_.Size()) % ary1_.Size();
				}
				if (canvas_.CheckKeyRepeat(262144))
				{
					page_ = (page_ + 1) % ary1_.Size();
				}
				if (beforePage != page_)
				{
					select_ = 0;
					scrollValue_ = 0;
					return true;
				}
				ScrollControl(items.Length, type_ == TYPE_INVENTORY ? SHOW_INVENT_ITEM_H : SHOW_DEVELOP_ITEM_H);
				if (type_ == TYPE_DEVELOP_LIST && canvas_.CheckKeyPulse(KeyCode.EXEC) && select_ < items.Length)
				{
					data.ItemData item = apdat_.itemData_[items[select_]];
					if (apdat_.save_.lngs[AppData.SAVEL_MONEY] < item.GetDevelopCost())
					{
						return Push(MakeDialog("資金が足りません"));
					}
					dialog_ = MakeDialog(StringUtil.Replace(MyFormBase.LT("<0>の開発を\n開始します"), "<0>", item.GetDevelopName()), "はい\tいいえ");
					return Push(dialog_);
				}
				if (close)
				{
					// The rows shown lose their new marks when the list closes.
					for (int i = 0; type_ == TYPE_DEVELOP_LIST && i < list3_.Length; i++)
					{
						if (list3_[i] == 1)
						{
							apdat_.newDevelops_[i] = false;
						}
					}
					return Pop();
				}
			}
			else if (type_ == TYPE_GET_ITEMS)//戦利品
			{
				// Page 0 is the loot, then one page a recipe (ary2_); a press turns the page and the
				// last one closes.
				frame_++;
				if (canvas_.CheckKeyPulse(KeyCode.EXEC))
				{
					page_++;
					frame_ = 0;
					if (ary2_ == null || page_ > ary2_.Size())
					{
						return Pop();
					}
				}
			}
			else if (type_ == TYPE_EXPLORE_GROUP)//探索隊の編成
			{
				// With a start point to choose (a planet explored before), the commands are start
				// point, members and departure; else members and departure.
				int first = explore_.type_ == data.ExploreData.TYPE_PLANET && explore_.exploreProgress_ > 0 ? 0 : 1;
				if (dialog_ != null)
				{
					if (dialog_.result_ == 0 && dialog_.type_ == TYPE_EXPLORE_DESCENT)
					{
						value1_ = dialog_.select_;
					}
					else if (dialog_.result_ == 0)
					{
						Vector v = new Vector();
						for (int i = 0; i < dialog_.list1_.Length; i++)
						{
							if (dialog_.selectList_[i])
							{
								v.AddElement(new JInteger(dialog_.list1_[i]));
							}
						}
						list2_ = apdat_.IntegerVectorToIntAry(v);
					}
					dialog_ = null;
				}
				if (canvas_.CheckKeyRepeat(131072))
				{
					select_ = (select_ + 2 - first) % (3 - first);
				}
				if (canvas_.CheckKeyRepeat(524288))
				{
					select_ = (select_ + 1) % (3 - first);
				}
				if (apdat_.IsPushSoftLabel(AppData.SOFT_INIT))
				{
					list2_ = new int[0];
				}
				if (canvas_.CheckKeyPulse(KeyCode.EXEC))
				{
					int command = select_ + first;
					if (command == 0)
					{
						dialog_ = new SubForm(TYPE_EXPLORE_DESCENT);
						dialog_.explore_ = explore_;
						dialog_.list1_ = list1_;
						dialog_.select_ = value1_;
						return Push(dialog_);
					}
					else if (command == 1)
					{
						// Residents not out exploring can join; the members chosen so far are
						// marked.
						Vector v = new Vector();
						for (int i = 0; i < apdat_.characters_.Length; i++)
						{
							if (apdat_.characters_[i].CheckResident() && apdat_.characters_[i].state_ != AppData.EXPLORER_STATE.EXPLORING)
							{
								v.AddElement(new JInteger(i));
							}
						}
						dialog_ = new SubForm(TYPE_EXPLORE_MEMBER);
						dialog_.explore_ = explore_;
						dialog_.list1_ = apdat_.IntegerVectorToIntAry(v);
						dialog_.selectList_ = new bool[dialog_.list1_.Length];
						for (int i = 0; i < dialog_.list1_.Length; i++)
						{
							dialog_.selectList_[i] = AppData.SearchInteger(list2_, dialog_.list1_[i]) != -1;
						}
						return Push(dialog_);
					}
					if (list2_.Length == 0)
					{
						return Push(MakeDialog("隊員を選択してください"));
					}
					if (apdat_.dispatchTeam_.Size() > 0)
					{
						return Push(MakeDialog("探索隊は一隊だけ組織出来ます"));
					}
					// From the start (-1), from where it stopped (-2) or from a found place.
					long start = explore_.exploreProgress_;
					if (first == 0 && list1_[value1_] == -1)
					{
						start = 0;
					}
					else if (first == 0 && list1_[value1_] != -2)
					{
						start = explore_.GetExploreProgress(apdat_.exploreData_[list1_[value1_]].research_);
					}
					if (planet_ != null)
					{
						apdat_.StartPlanetExplorer(planet_, list2_, start);
					}
					else if (block_ != null)
					{
						apdat_.StartBlockExplorer(block_[0], block_[1], list2_, start);
					}
					else
					{
						apdat_.StartMapChipExplorer(mapchip_.xi_, mapchip_.yi_, list2_, start);
					}
					result_ = 0;
					return Pop();
				}
				else if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
				{
					return Pop();
				}
			}
			else if (type_ == TYPE_PLANET_INFO || type_ == TYPE_REPORT || type_ == TYPE_UPKEEP)//惑星情報・収支報告・維持費
			{
				if (type_ == TYPE_PLANET_INFO && canvas_.CheckKeyPulse(KeyCode.EXEC))
				{
					// The upkeep row is the one with the cursor.
					return Push(new SubForm(TYPE_UPKEEP));
				}
				if (type_ == TYPE_REPORT && canvas_.CheckKeyRepeat(65536))
				{
					page_ = (page_ + 2) % 3;
				}
				if (type_ == TYPE_REPORT && (canvas_.CheckKeyRepeat(262144) || canvas_.CheckKeyPulse(KeyCode.EXEC)))
				{
					page_ = (page_ + 1) % 3;
				}
				if (type_ == TYPE_UPKEEP && canvas_.CheckKeyRepeat(131072))
				{
					scrollValue_ = AppData.ClampMin(scrollValue_ - 1, 0);
				}
				if (type_ == TYPE_UPKEEP && canvas_.CheckKeyRepeat(524288))
				{
					scrollValue_ = AppData.Clamp(scrollValue_ + 1, 0, AppData.ClampMin(ary1_.Size() - SHOW_UPKEEP_H, 0));
				}
				if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
				{
					return Pop();
				}
			}
			return true;
		}
	}
}
