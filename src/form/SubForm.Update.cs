/*
 * Runs one frame of a SubForm and picks its input handling by type_: menus, yes/no dialogs, talk
 * and event pages, configuration, saving, the ending score tally, and the build, technique, planet
 * and skill screens. Every frame first counts down wait_, discards key input when several of four
 * keys are held at once, advances loopCounter_ and plays any queued jingle. Child forms are opened
 * with Push and often kept in dialog_. On a later frame the parent reads dialog_.result_ and acts
 * on it, so a child must set result_ before it pops. Branches that do not return early fall
 * through to Update2, whose value becomes the frame's result.
 */
using System;
using bririlin.unity.ui;
using bririlin.unity.util;
using java.lang;
using java.util;
using bririlin.common.cfg;
using bririlin.common;

namespace form
{
	public partial class SubForm:MyFormBase
	{
		/// <summary>
		/// フレーム
		/// </summary>
		public override bool Update()
		{
			// base.Update runs first, and its return value is discarded.
			base.Update();
			
			errFunc_ = 2;
			
			// Pop in the dialog and main-menu branches goes through this FormManager instance,
			// while the other branches call formMan_ or this form's own Push and Pop.
			FormManager formMan = FormManager.GetInstance();
			
			// Reset to false on every frame, before any branch runs.
			untilActiveHide_ = false;
			
			// While wait_ is positive, every form is redrawn and the frame ends early with true.
			// Input is read only on the frame where wait_ reaches 0. With wait_ = 2, the first
			// frame draws and returns true with wait_ = 1. The second frame draws, sets wait_ to 0
			// and continues.
			if (wait_ > 0)
			{
				//実際に表示している所を見せるために1フレーム待ちをいれた
				formMan_.DrawAllForms();
				wait_--;
				if (wait_ > 0)
				{
					return true;
				}
			}

			// Counts how many of the four key codes are held this frame. If two or more are held,
			// the key buffer is cleared before any branch reads input. For example, 65536 and
			// 262144 held together give a sum of 2.
			int keyActionSum = 0;
			if (canvas_.CheckKeyState(131072)) keyActionSum++;
			if (canvas_.CheckKeyState(524288)) keyActionSum++;
			if (canvas_.CheckKeyState(65536)) keyActionSum++;
			if (canvas_.CheckKeyState(262144)) keyActionSum++; 
			if (keyActionSum > 1)
			{
				canvas_.ClearKeyBuffer();
			}
			
			// The modulo wraps the counter back to 0 instead of letting it overflow: int.MaxValue
			// - 1 + 1 gives int.MaxValue, and int.MaxValue % int.MaxValue is 0.
			loopCounter_ = (loopCounter_ + 1) % int.MaxValue;
			
			//ジングルチェック
			if (jingle_ != -1)
			{
				apdat_.PlayJingle(jingle_);
			}
			// jingle_ is reset even when it was already -1, so a queued jingle plays on one frame
			// only.
			jingle_ = -1;
			
			// select_ wraps around selectButtons_. With 2 buttons, select_ 1 plus one gives 0, and
			// select_ 0 minus one gives (-1 + 2) % 2 = 1. Adding the length before the modulo
			// keeps the result non-negative.
			if (type_ == TYPE_DIALOG || type_ == TYPE_NO_MYMENU) //メニュー
			{
				if (canvas_.CheckKeyRepeat(262144))
				{
					select_ = (select_ + 1) % selectButtons_.Length;
				}
				else if (canvas_.CheckKeyRepeat(65536))
				{
					select_ = (select_ - 1 + selectButtons_.Length) % selectButtons_.Length;
				}
				else if (canvas_.CheckKeyPulse(1048576) || 
					(Config.DEBUG_CMD && canvas_.CheckKeyState(64)))
				{
					//はじめは少し抑制する
					if (loopCounter_ > 10)
					{
						// Presses are ignored until loopCounter_ passes 10. result_ is written
						// before Pop, so a parent that holds this form in dialog_ can read the
						// choice on its next frame.
						result_ = select_;
						formMan.Pop();
						// 終了選択時はサイトにアクセス
						if (type_ == TYPE_NO_MYMENU && result_ == 0)
						{
							// Only TYPE_NO_MYMENU with choice 0 opens the site, and it does so
							// after the form has been popped.
							Canvas.OpenBrowser(main.AppData.SITE_URL);
						}
					}
				}
				else if (apdat_.IsPushSoftLabel(3))
				{
					// Soft label 3 pops without writing result_.
					formMan.Pop();
				}
			}
			else if (type_ == TYPE_MAIN_MENU)//開発・戦力強化
			{
				// In this branch, dialog_ is set only for the develop menu. A result of -1 from
				// that menu removes all menu forms. Any other result only clears dialog_, and the
				// menu then continues this frame.
				if (dialog_ != null)
				{
					int result = dialog_.result_;
					dialog_ = null;
					if (result == -1)//すべて消す
					{
						return apdat_.RemoveAllMenuForms();
					}
				}
				
				// Submenus open 83 pixels to the right. Their y is y_ + GetMenuStepY() * select_ +
				// 1, so they line up with the selected row. For example, a step of 20 with select_
				// 2 gives y_ + 41. The field select_ is used here, not the local select.
				int ofsX = 83;
				
				// FrameMenu returns null when nothing was chosen this frame. Otherwise it returns
				// the button id at [0] and the chosen index at [1].
				int[] res = FrameMenu();
				if (res != null)
				{
					int button = res[0];
					int select = res[1];
					if (button == MENU_BUILD)
					{
						Push(new SubForm(TYPE_BUILD, 0, 0));
					}
					else if (button == MENU_PLANET)
					{
						Push(new SubForm(TYPE_PLANET, 0, 0));
					}
					else if (button == MENU_RESIDENT)
					{
						int oy = GetMenuStepY();
						// Returning the Push result skips RemoveAllMenuForms, so this menu stays
						// beneath the submenu.
						return Push(new SubForm(TYPE_RESIDENT_MENU, x_ + ofsX, y_ + oy * select_ + 1));
					}
					else if (button == MENU_DEVELOP)
					{
						// While save_.ints[SAVEI_DEVELOP_ITEM] holds an item index rather than -1, an event is
						// shown instead of the menu, and false is returned.
						if (apdat_.save_.ints[main.AppData.SAVEI_DEVELOP_ITEM] != -1)
						{
							//開発中
							data.ItemData item = apdat_.itemData_[apdat_.save_.ints[main.AppData.SAVEI_DEVELOP_ITEM]];
							// The <0> and <1> placeholders become the item name and
							// GetResearchRatio(), and the text is passed to event 115.
							string text = MyFormBase.LT("<0>\t開発\t<1>"); 
							text = StringUtil.Replace(text, "<0>", item.name_);
							text = StringUtil.Replace(text, "<1>", "" + apdat_.GetResearchRatio());
							
							apdat_.ExecEvent(115, text);
							return false;
						}
					
						int oy = GetMenuStepY();
						// The develop submenu is kept in dialog_ so that the check at the top of
						// this branch can read its result later.
						dialog_ = new SubForm(TYPE_DEVELOP_MENU, x_ + ofsX, y_ + oy * select_ + 1);
						return Push(dialog_);
					}
					else if (button == MENU_TECHNIQUE)
					{
						Push(new SubForm(TYPE_TECHNIQUE));
					}
					else if (button == MENU_INFO)
					{
						int oy = GetMenuStepY();
						return Push(new SubForm(TYPE_INFO_MENU, x_ + ofsX, y_ + oy * select_ + 1));
					}
					else if (button == MENU_SYSTEM)
					{
						//戦力強化完了
						int oy = GetMenuStepY();
						return Push(new SubForm(TYPE_SYSTEM_MENU, x_ + ofsX, y_ + oy * select_ + 1));
					}
					// MENU_BUILD, MENU_PLANET and MENU_TECHNIQUE push their form and still reach this call, as does any
					// unlisted button.
					return apdat_.RemoveAllMenuForms();
				}
				else if (apdat_.IsPushSoftLabel(7))
				{
					// Soft labels 7 and 19 work only when FrameMenu returned null, and neither one
					// removes the menu forms.
					return Push(new SubForm(TYPE_SAVE));
				}
				else if (apdat_.IsPushSoftLabel(19))
				{
					Canvas.OpenBrowser(GameDefines.URL_SITE);
					return true;
				}
				
			}
			else if (type_ == TYPE_RESIDENT_MENU)//キャラ情報
			{
				// A child in dialog_ that reports 0 pops this menu as well. In every case dialog_
				// is cleared and the frame returns false.
				if (dialog_ != null)
				{
					//キャラ変更
					if (dialog_.result_ == 0)
					{
						Pop();
					}
					dialog_ = null;
					return false;
				}
				
				int[] res = FrameMenu();
				if (res != null)
				{
					int button = res[0];
					int select = res[1];
					
					if (button == MENU_STATUS)//部隊
					{
						Push(new SubForm(TYPE_RESIDENTS_LIST));
					}
					else if (button == MENU_LEVELUP)//各レベル
					{
						Push(new SubForm(TYPE_RESIDENTS_LVUP));
					}
					else if (button == MENU_SKILL)//スキル
					{
						Push(new SubForm(TYPE_SKILL));
					}
			
					// RemoveAllMenuForms is called for every button, after any push, and its
					// result is returned.
					return apdat_.RemoveAllMenuForms();
				}
			}
			else if (type_ == TYPE_DEVELOP_MENU) //開発メニュー
			{
				// Once a develop list is stored in dialog_, the next frame this form runs copies
				// the list's result_ and pops. The result then reaches the main menu's dialog_
				// check.
				if (dialog_ != null)
				{
					result_ = dialog_.result_;
					return Pop();
				}
				else
				{
					int[] res = FrameMenu(0);
					if (res != null)
					{
						int button = res[0];
						int select = res[1];
						
						// A chosen index of 0 shows the "nothing to develop" dialog instead of a
						// list.
						if (select == 0)
						{
							return Push(MakeDialog("開発出来る物がありません"));
						}
						
						int p = 0;
						if (button == MENU_DEV_RESEARCH)
						{
							// MENU_DEV_RESEARCH, MENU_DEV_WEAPON and MENU_DEV_ARMOR open pages 0 to 2; any other button keeps page
							// 0.
							p = 0;
						}
						else if (button == MENU_DEV_WEAPON)
						{
							p = 1;
						}
						else if (button == MENU_DEV_ARMOR)
						{
							p = 2;
						}
						
						dialog_ = new SubForm(TYPE_DEVELOP_LIST);
						// The list form receives this form's ary1_ array reference together with
						// the page chosen above.
						dialog_.ary1_ = ary1_;
						dialog_.page_ = p;
						Push(dialog_);
					}
				}
			}
			else if (type_ == TYPE_INFO_MENU) //戦力報告
			{
				// Same pattern as the resident menu: a child result of 0 pops this menu, dialog_
				// is cleared, and the frame returns false.
				if (dialog_ != null)
				{
					//開始
					if (dialog_.result_ == 0)
					{
						Pop();
					}
					dialog_ = null;
					return false;
				}
				
				int[] res = FrameMenu();
				if (res != null)
				{
					int button = res[0];
					int select = res[1];
					
					if (button == MENU_PLANET_INFO)
					{
						Push(new SubForm(TYPE_PLANET_INFO));
					}
					else if (button == MENU_REPORT)
					{
						Push(new SubForm(TYPE_REPORT));
					}
			
					return apdat_.RemoveAllMenuForms();
				}
			}
			else if (type_ == TYPE_SYSTEM_MENU) //戦力強化確認(最初の1回)
			{
				if (dialog_ != null)
				{
					//開始
					if (dialog_.result_ == 0)
					{
						// On a "yes" (result 0), dialogId_ 99 opens the site and falls through to
						// this frame's menu handling. dialogId_ 100 returns to the title form. Any
						// other id, including the exit dialog made below, removes all forms. Other
						// results only clear dialog_.
						if (dialog_.dialogId_ == 99)
						{
							dialog_ = null;
							Canvas.OpenBrowser(main.AppData.SITE_URL);
						}
						else if (dialog_.dialogId_ == 100)
						{
							dialog_ = null;
							return formMan_.ChangeCurrentForm(apdat_.frmTitle_, false);
						}
						else
						{
							return formMan_.RemoveAllForms();
						}
					}
					dialog_ = null;
				}
				
				int[] res = FrameMenu();
				if (res != null)
				{
					int button = res[0];
					int select = res[1];
					
					if (button == MENU_SAVE)
					{
						Push(new SubForm(TYPE_SAVE));
					}
					else if (button == MENU_CONFIG)
					{
						Push(new SubForm(TYPE_CONFIG));
					}
					else if (button == MENU_TUTORIAL)
					{
						Push(new SubForm(TYPE_MANUAL));
					}
					else if (button == MENU_RANKING)
					{
						if (Config.TRIAL_VERSION)
						{
							// Trial builds show a talk form instead of RankForm and return before
							// it is pushed.
							return Push(MakeTalkForm(0, "ハイスコアは<br>正式版でご利用頂けます!!", null));
						}
						//ランキング
						Push(new RankForm());
					}
					else if (button == MENU_EXIT)
					{
						// When GameDefines.B_NeedCallSDKQuit is set, quitting goes through the SDK
						// call and the frame returns false. Otherwise a yes/no dialog is kept in
						// dialog_, and its answer is handled by the check at the top of this
						// branch.
						if (GameDefines.B_NeedCallSDKQuit)
						{
							TalkingDataGA.DoSDKCallQuit();
							return false;
						}
						else
						{
						    dialog_ = MakeDialog("ゲームを終了します", "はい\tいいえ", 1);
						    return Push(dialog_);
						}
					}
			
					return apdat_.RemoveAllMenuForms();
				}
				else if (apdat_.IsPushSoftLabel(19))
				{
					Canvas.OpenBrowser(GameDefines.URL_SITE);
					return true;
				}
			}
			else if (type_ == TYPE_SORT_MENU)
			{
				int[] res = FrameMenu();
				if (res != null)
				{
					int button = res[0];
					int select = res[1];
					// Each button selects one sort key from 0 to 5. A button not listed keeps key
					// 0, which is level.
					int sortNo = 0;
					if (button == MENU_SORT_LEVEL)
					{
						sortNo = 0;
					}
					else if (button == MENU_SORT_LIFE)
					{
						sortNo = 1;
					}
					else if (button == MENU_SORT_FIGHTING)
					{
						sortNo = 2;
					}
					else if (button == MENU_SORT_WORKING)
					{
						sortNo = 3;
					}
					else if (button == MENU_SORT_EXPLORE)
					{
						sortNo = 4;
					}
					else if (button == MENU_SORT_SKILL)
					{
						sortNo = 5;
					}
					
					//bubble ソートを用いた
					for (int i = 0; i < list1_.Length - 1; i++)
					{
						for (int j = list1_.Length - 1; j > i; j--)
						{
							//after < before のとき入れ替える
							data.Character charaAfter = apdat_.characters_[list1_[j - 1]];
							data.Character charaBefore = apdat_.characters_[list1_[j]];
							
							int after = 0;
							int before = 0;
							
							if (sortNo == 0)
							{
								after = charaAfter.level_;
								before = charaBefore.level_;
							}
							else if (sortNo == 1)
							{
								after = charaAfter.GetHP();
								before = charaBefore.GetHP();
							}
							else if (sortNo == 2)
							{
								after = charaAfter.GetFightingPower();
								before = charaBefore.GetFightingPower();
							}
							else if (sortNo == 3)
							{
								after = charaAfter.GetWorkingPower();
								before = charaBefore.GetWorkingPower();
							}
							else if (sortNo == 4)
							{
								after = charaAfter.GetExplorePower();
								before = charaBefore.GetExplorePower();
							}
							else if (sortNo == 5)
							{
								after = charaAfter.GetSkill();
								before = charaBefore.GetSkill();
							}
							
							// && binds tighter than ||, so the test reads (direction 0 and earlier
							// < later) or (direction 1 and earlier > later). Direction 0 sorts
							// descending: levels [3, 7] swap to [7, 3]. Direction 1 sorts
							// ascending. Equal values never swap, so ties keep their order.
							if (list2_[sortNo] == 0 && 
								after < before ||
								list2_[sortNo] == 1 && 
								after > before)
							{
								int oldCharaIdx = list1_[j - 1];
								list1_[j - 1] = list1_[j];
								list1_[j] = oldCharaIdx;
								
								// selectList_, when present, is swapped in step so each selection
								// flag stays with its character.
								if (selectList_ != null)
								{
									bool oldSelect = selectList_[j - 1];
									selectList_[j - 1] = selectList_[j];
									selectList_[j] = oldSelect;
								}
							}
						}
					}
					
					// The direction for the key just used is flipped, and every other key resets
					// to 0. Pressing level twice sorts descending, then ascending. Switching to HP
					// starts descending again.
					for (int i = 0; i < list2_.Length; i++)
					{
						if (i == sortNo)
						{
							list2_[i] = (list2_[sortNo] + 1) % 2;
						}
						else
						{
							list2_[i] = 0;
						}
					}
					
					formMan_.DrawAllForms();
				}
			}
			else if (type_ == TYPE_SAVE_MENU)//セーブ・ロード
			{
				if (dialog_ != null)
				{
					// Result 0 from the confirm dialog pops this menu. result_ is still 1 for save
					// or 2 for load, and the parent reads it from there.
					if (dialog_.result_ == 0)
					{
						return Pop();
					}
					dialog_ = null;
				}
				
				int[] res = FrameMenu();
				if (res != null)
				{
					int button = res[0];
					int select = res[1];
					
					// Buttons 6, 7 and 8 are matched as literal ids and map to result_ 0, 1 and 2.
					if (button == 6)
					{
						result_ = 0;//戻る
						return Pop();
					}
					else if (button == 7)
					{
						result_ = 1;//セーブ
						dialog_ = MakeDialog("今のセーブデータに\n上書きされます", "はい\tいいえ", 1);
						return Push(dialog_);
					}
					else if (button == 8)
					{	
						result_ = 2;//ロード
						dialog_ = MakeDialog("今のセーブデータは\n消えてしまいます", "はい\tいいえ", 1);
						return Push(dialog_);
					}
				}
			}
			else if (type_ == TYPE_TALK)//会話ダイアログ
			{
				data.Character chara = apdat_.characters_[humanCharaIndex_];
			
				textLay_.Frame();
			
				apdat_.resCom_.seb[main.AppData.RESCOM_SEB_PUSH].Frame();
				// A character whose resourceId_ is -1 also advances the assist sprite, which keeps
				// the sprite's size reserved.
				if (chara.resourceId_ == -1)
				{
					//スプライトのサイズだけ確保するため
					apdat_.resCom_.seb[main.AppData.RESCOM_SEB_TALK_ASSIST].Frame();
				}
				
				if (canvas_.CheckKeyPulse(1048576) ||
					(Config.DEBUG_CMD && canvas_.CheckKeyState(64)))
				{
					// When the layout has finished showing the current page, a press moves to the
					// next string in textAry_. When the strings run out, a nextIndex_ of -1 ends
					// the talk. Any other value loads the talks_ record at that index.
					if (textLay_.IsEnd())
					{
						textIdx_++;
						if (textIdx_ < textAry_.Length)
						{
							textLay_.SetText(textAry_[textIdx_]);
						}
						else if (nextIndex_ == -1)
						{
							return Pop();
						}
						else
						{
							string text = main.AppData.talks_[nextIndex_];
							if (talkArg_ != null)
							{
								text = bririlin.unity.util.StringUtil.Replace(text, talkArg_);
							}
							
							// A talk record is tab-separated: field 0 is the character index,
							// field 1 is the next talk index, and the remaining fields are pages.
							// For example, "3\t-1\tA\tB" gives character 3, nextIndex_ -1 and
							// textAry_ {"A", "B"}.
							string[] ary = StringUtil.Split(text, "\t");
							int nextHumanCharaIdx = JInteger.ParseInt(ary[0]);
							
							// A character of -1 falls back to save_.ints[SAVEI_RIDE_TALK_CHARA], and to 0 if that is
							// also -1. The exploration and skill branches set save_.ints[SAVEI_RIDE_TALK_CHARA]
							// before their events.
							if (nextHumanCharaIdx == -1)
							{
								nextHumanCharaIdx = apdat_.save_.ints[main.AppData.SAVEI_RIDE_TALK_CHARA];
							}
							
							if (nextHumanCharaIdx == -1)
							{
								nextHumanCharaIdx = 0;
							}
							
							chara = apdat_.characters_[nextHumanCharaIdx];
							humanCharaIndex_ = nextHumanCharaIdx;
							
							// nextIndex_ is replaced here, so a chain of records continues until
							// one of them carries -1.
							nextIndex_ = JInteger.ParseInt(ary[1]);
							textAry_ = new string[ary.Length - 2];
							JSystem.Arraycopy(ary, 2, textAry_, 0, ary.Length - 2);
							
							textIdx_ = 0;
							textLay_.SetText(textAry_[textIdx_]);
						}
					}
					else//改行する
					{
						textLay_.Flush();
					}
				}
			}
			else if (type_ == TYPE_EVENT)//会話
			{	
				if (Config.DEBUG_CMD && canvas_.CheckKeyState(64))
				{
					frame_ = 16 + 1;
				}
			
				// Input is accepted only once frame_ reaches 17, and frame_ is not advanced in
				// this branch. Under DEBUG_CMD, key 64 jumps straight to 17 and also counts as the
				// advance press.
				if (frame_ >= 16 + 1)
				{
					apdat_.resCom_.seb[main.AppData.RESCOM_SEB_PUSH].Frame();
					if (canvas_.CheckKeyPulse(1048576) ||
						(Config.DEBUG_CMD && canvas_.CheckKeyState(64)))
					{
						page_++;
						// page_ indexes eventIds_. When SetEvent throws, the exception is logged
						// if PRINT is set and the form pops, ending the event early.
						if (page_ < eventIds_.Length)
						{
							try
							{
								SetEvent(page_);
							}
							catch (System.Exception ex)
							{
								if (Config.PRINT)
								{
									Log.Info(ex);
								}
								return Pop();
							}
						}
						else
						{
							return Pop();
						}
					}
				}
			}
			else if (type_ == TYPE_NEW_RESIDENT || 
				type_ == TYPE_NEW_BUILD || 
				type_ == TYPE_NEW_PLANET)//住民加入
			{	
				if (Config.DEBUG_CMD && canvas_.CheckKeyState(64))
				{
					frame_ = 16 + 1;
				}
			
				// New resident, new build and new planet notices use the same 17-frame gate, and
				// any press closes them.
				if (frame_ >= 16 + 1)
				{
					apdat_.resCom_.seb[main.AppData.RESCOM_SEB_PUSH].Frame();
					if (canvas_.CheckKeyPulse(1048576) ||
						(Config.DEBUG_CMD && canvas_.CheckKeyState(64)))
					{
						return Pop();
					}
				}
			}
			else if (type_ == TYPE_PAY)//課金
			{	
				if (Config.DEBUG_CMD && canvas_.CheckKeyState(64))
				{
					frame_ = 16 + 1;
				}
			
				// Same gate as the notice forms above: after frame_ reaches 17, a press closes the
				// form.
				if (frame_ >= 16 + 1)
				{
					apdat_.resCom_.seb[main.AppData.RESCOM_SEB_PUSH].Frame();
					if (canvas_.CheckKeyPulse(1048576) ||
						(Config.DEBUG_CMD && canvas_.CheckKeyState(64)))
					{
						return Pop();
					}
				}
			}
			else if (type_ == TYPE_CONFIG)//設定
			{
				// frame_ cycles through 0 to 19. The 131072 and 524288 repeats step select_
				// backward and forward through CONFIG_NAMES, wrapping at both ends.
				frame_ = (frame_ + 1) % 20;
				
				if (canvas_.CheckKeyRepeat(131072))
				{
					select_ = (select_ - 1 + CONFIG_NAMES.Length) % CONFIG_NAMES.Length;
				}
				
				if (canvas_.CheckKeyRepeat(524288))
				{
					select_ = (select_ + 1) % CONFIG_NAMES.Length;
				}
				
				// The stored value is converted to a display value before editing. Reversed
				// options are flipped between 0 and 1. For orientation, a stored -1 becomes 0, and
				// any other stored value becomes 1.
				int value = GetTouchValue(CONFIG_VALUES[select_], 0);
                
				if (CONFIG_VALUE_REVERSE[select_])
				{
					value = (value + 1) % 2;
				}
				
				if (select_ == CONFIG_ORIENTATION)
				{
					if (value == -1)
					{
						value = 0;
					}
					else
					{
						value = 1;
					}
				}

				// befValue records the display value before editing. The stored value is written
				// only if a key changed it.
				int befValue = value;

				//タッチモードのままは変えない
				if (select_ != CONFIG_SPEED || apdat_.sysSave_.ints[main.AppData.SYSSAVEI_OPEN_HIGHSPEED] != 0
					|| Config.DEBUG)
				{				
					if (canvas_.CheckKeyRepeat(65536))
					{
						// Adding CONFIG_VALUE_MAX - 1 steps back one while keeping the value
						// non-negative. With a max of 3, 0 becomes 2.
						value = (value + CONFIG_VALUE_MAX[select_] - 1) % CONFIG_VALUE_MAX[select_];
					}
					
					if (canvas_.CheckKeyRepeat(262144))
					{
						value = (value + 1) % CONFIG_VALUE_MAX[select_];
					}
				}
				
				if (befValue != value)
				{
					// The conversion is undone before storing. For a reversed option, display 1 is
					// stored as 0. For orientation, display 0 is stored as -1, and display 1
					// stores app_.GetOrientation().
					if (CONFIG_VALUE_REVERSE[select_])
					{
						value = (value + 1) % 2;
					}
					
					if (select_ == CONFIG_ORIENTATION)
					{
						if (value == 0)
						{
							value = -1;
						}
						else
						{
							value = app_.GetOrientation();
						}
					}
	
					SetTouchValue(CONFIG_VALUES[select_], value);
				}
				if (apdat_.IsPushSoftLabel(3))
				{
					try
					{
						// Soft label 3 saves the system data. If the save throws, the error is
						// logged when PRINT is set, and the form pops either way.
						apdat_.SaveSystem();
					}
					catch (System.Exception ex)
					{
						if (Config.PRINT)
						{
							Log.Info(ex);
						}
					}
					
					return Pop();
				}
			}
			else if (type_ == TYPE_MANUAL)//マニュアル
			{	
				frame_ = (frame_ + 1) % 20;
				// frame2_ wraps at int.MaxValue, the same way loopCounter_ does.
				frame2_ = (frame2_ + 1) % int.MaxValue;
				
				int beforePage = page_;
				
				// A pulse or a 262144 repeat moves to the next manual page, and a 65536 repeat
				// moves back. Both wrap over manualTexts_.
				if (canvas_.CheckKeyPulse(1048576) ||
					canvas_.CheckKeyRepeat(262144))
				{
					page_ = (page_ + 1) % apdat_.manualTexts_.Length;
				}
				
				if (canvas_.CheckKeyRepeat(65536))
				{
					page_ = (page_ - 1 + apdat_.manualTexts_.Length) % apdat_.manualTexts_.Length;
				}
				
				// The text is reset only when the page changes. Flush then shows the whole page at
				// once.
				if (beforePage != page_)
				{
					textLay_.SetText(apdat_.manualTexts_[page_]);
					textLay_.Flush();
				}
				
				if (apdat_.IsPushSoftLabel(3, 1048576))
				{
					return Pop();
				}
			}
			else if (type_ == TYPE_SAVE)//セーブ
			{
				// Save steps: state 0 only moves to state 1, so one frame passes before SaveGame
				// runs. State 1 saves and fills text_ with either the success text or the failure
				// text plus saveLine_ and the exception. State 2 waits for soft label 3 to close.
				if (saveState_ == 0)
				{
					saveState_ = 1;
				}
				else if (saveState_ == 1)
				{
					try
					{
						apdat_.SaveGame();
						text_ = "ゲームセーブ完了";
					}
					catch (System.Exception ex)
					{
						if (Config.PRINT)
						{
							Log.Info(ex);
						}
						text_ = MyFormBase.LT("セーブに失敗しました") + "【" + apdat_.saveLine_ + "】" + ex;
					}
					saveState_ = 2;
				}
				else if (saveState_ == 2)
				{
					if (apdat_.IsPushSoftLabel(3, 1048576))
					{
						return Pop();
					}
				}
			}
			else if (type_ == TYPE_NEWS)//インフォメーション
			{
				frame_ = (frame_ + 1) % 20;
				
				if (canvas_.CheckKeyRepeat(65536))
				{
					// Both keys wrap. With pagesNum_ 3, a 262144 repeat on page 2 gives (2 + 1 +
					// 3) % 3 = 0.
					page_ = (page_ - 1 + pagesNum_) % pagesNum_;
				}
				
				if (canvas_.CheckKeyRepeat(262144))
				{
					page_ = (page_ + 1 + pagesNum_) % pagesNum_;
				}
				
				if (canvas_.CheckKeyPulse(1048576) ||
					(Config.DEBUG_CMD && canvas_.CheckKeyState(64)))
				{
					// A pulse does not wrap. From the last page it goes past pagesNum_ and closes
					// the form.
					page_++;
					if (page_ >= pagesNum_)
					{
						return Pop();
					}
				}
				
				if (apdat_.IsPushSoftLabel(3))
				{
					return Pop();
				}
			}
			else if (type_ == TYPE_WAIT)//待ち
			{
				// Closes after value1_ frames. Starting at 3, the form pops on the third frame,
				// and a start of 0 or less pops on the first frame.
				value1_--;
				if (value1_ <= 0)
				{
					return Pop();
				}
			}
			else if (type_ == TYPE_CLEARPOINT)//エンディング
			{
				// select_ is the row being counted up, and POINT_PAGE[page_] is the row limit for
				// the current page. Each frame adds POINT_ADD to the shown value, clamped at
				// edPoints_. With a step of 50 and a target of 120, the values go 50, 100, 120,
				// and then the next row starts. A pulse jumps straight to the target.
				if (select_ < POINT_PAGE[page_])
				{
					edEffectPoints_[select_] = 
						main.AppData.ClampMax(edEffectPoints_[select_] + POINT_ADD[select_], edPoints_[select_]);
					if (edEffectPoints_[select_] >= edPoints_[select_] ||
						canvas_.CheckKeyPulse(1048576))
					{
						edEffectPoints_[select_] = edPoints_[select_];
						select_++;
					}
				}
				else if (canvas_.CheckKeyPulse(1048576))
				{
					// After every row on a page is done, a pulse turns the page. Leaving page 1
					// finishes the tally.
					page_ += 1;
					if (page_ >= 2)
					{
						// Every character for which CheckResident() is true gets a 1 in the
						// SYSSAVEB_TAKING_OVER bins.
						for (int i = 0; i < apdat_.characters_.Length; i++)
						{
							if (apdat_.characters_[i].CheckResident())
							{
								apdat_.sysSave_.bins[main.AppData.SYSSAVEB_TAKING_OVER][i] = 1;
							}
						}
						
						apdat_.SaveSystem();
						
						//おまけモード中はハイスコア更新なし
						if (apdat_.save_.ints[main.AppData.SAVEI_OMAKE_MODE] == 0)
						{
							int eventNo = 154;
							// The comparison is strict, so a score equal to the stored high score
							// gives event 154, not 153. edPoints_[11] is the figure reported in
							// both outcomes.
							if (apdat_.GetHighScore() < edPoints_[11])
							{
								apdat_.SetHighScore(edPoints_[11]);
								apdat_.sysSave_.strs[main.AppData.SYSSAVES_HIGHSCORE_NAME] = apdat_.save_.strs[main.AppData.SAVES_NAME]; //プレイヤー名をハイスコア名義に
								//ハイスコア更新
								eventNo = 153;
							}
							apdat_.ExecEvent(eventNo,
							apdat_.save_.strs[main.AppData.SAVES_NAME] + "\t" + main.AppData.CommaSeparate(edPoints_[11]));
						}
						else
						{
							// In omake mode, no event runs and the high score is not touched. Two
							// talk forms are pushed in order instead.
							string text = StringUtil.Replace(MyFormBase.LT("合計クリアポイントは\n<0>Pでした。"),
								"<0>", main.AppData.CommaSeparate(edPoints_[11]));
							Push(
								MakeTalkForm(0, 
								text, null));
							Push(
								MakeTalkForm(0, 
								"おまけモードですので、ハイスコアは更新されません。", null));
						}
						
						return Pop();
					}
				}
			}
			else if (type_ == TYPE_BUILD)//建築
			{
				// Every form is redrawn each frame, and input is read only once frame_ reaches 3.
				formMan_.DrawAllForms();
				
				int max = 3;
				if (frame_ >= max)
				{
					
					// The grid has two columns: an even select_ is the left cell, an odd one the
					// right cell, and select_ / 2 is the row. maxMenuPage is the last selectable
					// index, at least 7, and raised to odd so the last row is complete. A list of
					// length 11 gives 10, which then becomes 11.
					int maxMenuPage = 7;
					
					if (buildList_[buildCategory_].Length - 1 > maxMenuPage)
					{
						maxMenuPage = buildList_[buildCategory_].Length - 1;
					}
					
					if (maxMenuPage % 2 == 0)
					{
						maxMenuPage++;
					}
					
					int categoryStep = 0;
					
					// The 131072 and 524288 repeats move one row up or down (two indices) and stay
					// within 0 to maxMenuPage.
					if (select_ - 2 >= 0 && canvas_.CheckKeyRepeat(131072))
					{
						select_ -= 2;
					}
					
					if (select_ + 2 <= maxMenuPage && canvas_.CheckKeyRepeat(524288))
					{
						select_ += 2;
					}
									
					// Horizontal keys move between the two columns. Pressing past the outer column
					// switches category instead.
					if (canvas_.CheckKeyRepeat(65536))
					{
						if (select_ % 2 == 1)
						{	
							select_--;
						}
						else
						{
							categoryStep = -1;
						}
					}
		
					if (canvas_.CheckKeyRepeat(262144))
					{
						if (select_ % 2 == 0)
						{
							select_++;
						}
						else
						{
							categoryStep = 1;
						}
					}
					
					if (categoryStep != 0)
					{
						// Adding 3 before the modulo wraps the three categories: category 0
						// stepping back by one becomes 2. scrollMaximum_ is the last row index; a
						// list of 9 gives (9 + 1) / 2 - 1 = 4.
						buildCategory_ = (buildCategory_ + categoryStep + 3) % 3;
						scrollMaximum_ = (buildList_[buildCategory_].Length +  1) / 2 - 1;
						scrollValue_ = 0;
						select_ = 0;
						//偶数ページなら右を選択させた状態にする
						if (categoryStep == -1)
						{
							select_++;
						}
					}
					
					// Scrolling keeps the selected row within 4 visible rows. With scrollValue_ 0,
					// row 5 sets scrollValue_ to 5 - 3 = 2.
					int maxViewY = 4;
					int selectRow = select_ / 2;
					if (selectRow >= scrollValue_ + maxViewY)
					{
						scrollValue_ = selectRow - (maxViewY - 1);
					}
					
					if (selectRow < scrollValue_)
					{
						scrollValue_ = selectRow;
					}
					
					// Cells past the end of the list, including padding cells, ignore the press.
					if (canvas_.CheckKeyPulse(1048576) && select_ < buildList_[buildCategory_].Length)
					{
						int[] ary = buildList_[buildCategory_][select_];
						// An entry whose ary[0] is -1 is the demolish entry. Otherwise ary[1] is
						// the chip model index.
						if (ary[0] == -1)//撤去
						{
							if (apdat_.frmGame_.DestructMode())
							{
								return formMan_.ChangeCurrentForm(apdat_.frmGame_, false);
							}
						}
						else
						{
							data.ChipModel model = apdat_.chipModels_[ary[1]];
							int price = model.price_;
							
							// Models with flag 8 are refused once haveChipModels_ for their id is
							// not greater than the number of that model already on the map.
							if (model.Check(8) &&
							 apdat_.haveChipModels_[model.id_] <= apdat_.map_.modelTable_[model.id_].Size())
							{
								return Push(MakeDialog("これ以上建てられません\n既存の建物を撤去してください"));
							}
							
							//資金チェック
							if (price > 0 && price > apdat_.save_.lngs[main.AppData.SAVEL_MONEY])
							{
								return Push(MakeDialog("資金が足りません"));
							}
							else if (apdat_.frmGame_.BuildMode(ary[1]))
							{
								//作るチップ名表示中断
								apdat_.frmGame_.buildEffectWait_ = 0;
								formMan_.ChangeCurrentForm(apdat_.frmGame_, false);
								
								// Each hint is shown once, tracked by bits FLAG_EXPL_BUILD and FLAG_EXPL_BUILD_ROAD of
								// save_.ints[SAVEI_FLAG].
								if (apdat_.frmGame_.state_ == 1 && 
									!BitUtil.Check(apdat_.save_.ints[main.AppData.SAVEI_FLAG], main.AppData.FLAG_EXPL_BUILD))
								{							
									Push(MakeTalkForm(0,
									"画面をスクロールしながら建てる場所を選びます。建物をタッチしながら動かせば細かい調整もできます。", string.Empty));
									apdat_.save_.ints[main.AppData.SAVEI_FLAG] |= main.AppData.FLAG_EXPL_BUILD;
								}
								else if (apdat_.frmGame_.state_ == 4 && 
									!BitUtil.Check(apdat_.save_.ints[main.AppData.SAVEI_FLAG], main.AppData.FLAG_EXPL_BUILD_ROAD))
								{
									Push(MakeTalkForm(0,
									"これから歩道を敷きます!!<br>敷き始めたい場所をタッチで決めると、そのままドラッグで歩道を伸ばせます。", string.Empty));
									apdat_.save_.ints[main.AppData.SAVEI_FLAG] |= main.AppData.FLAG_EXPL_BUILD_ROAD;
								}
								
								return true;
							}
						}
					}
				}
				
				if (apdat_.IsPushSoftLabel(3))
				{
					return Pop();
				}				
			}
			else if (type_ == TYPE_BUILD_INFO)//マップチップ
			{
				if (dialog_ != null)
				{
					// Any result other than -1 from a child pops this form too. A -1 only clears
					// dialog_.
					if (dialog_.result_ != -1)
					{
						return Pop();
					}
					dialog_ = null;
				}
				
				frame_ = (frame_ + 1) % 20;
		
				if (canvas_.CheckKeyPulse(1048576))
				{
					// Only chips marked in findMapChips_ respond. Any press that opens nothing
					// reaches the Pop at the end of this block.
					if (apdat_.map_.findMapChips_[mapchip_.yi_][mapchip_.xi_])
					{
						// Mask 32768 opens info on the first human of the chip, mask 1048576
						// starts exploration, and mask 50593920 opens the plant change form.
						if (mapchip_.Check(32768))
						{
							if (mapchip_.humans_.Size() == 0)
							{
								return Push(MakeDialog("住民がいません"));
							}
							dialog_ = new SubForm(TYPE_RESIDENT_INFO);
							dialog_.human_ = (game.Human)mapchip_.humans_.FirstElement();
							return Push(dialog_);
						}
						else if (mapchip_.Check(1048576))
						{
							if (apdat_.dispatchTeam_.Size() > 0)
							{
								return Push(MakeDialog("探索隊は一隊だけ組織出来ます"));
							}
						
							if (!BitUtil.Check(
							apdat_.save_.ints[main.AppData.SAVEI_FLAG],
							main.AppData.FLAG_EXPLORE))
							{
								return Push(MakeDialog("まだ探索隊は組織出来ません"));
							}
							
							// Until event 129 has run, the first exploration sends one human, the
							// one with the highest HP. Ties go to the earliest, because the
							// comparison is strict. SAVEI_RIDE_TALK_CHARA is set to that human so
							// talk forms can fall back to them.
							if (!apdat_.CheckAlreadyEvent(129))
							{
								game.Human strongest = null;
								//もっともHPの高い住民
								for (int i = 0; i < apdat_.humans_.Size(); i++)
								{
									game.Human human = (game.Human)apdat_.humans_.ElementAt(i);
									if (strongest == null || 
									human.GetCharacter().GetHP() > strongest.GetCharacter().GetHP())
									{
										strongest = human;
									}
								}
								
								apdat_.save_.ints[main.AppData.SAVEI_RIDE_TALK_CHARA] = strongest.characterIndex_;
							
								apdat_.StartMapChipExplorer(mapchip_.xi_, mapchip_.yi_, new int[]{strongest.characterIndex_}, 0L);
								
								apdat_.ExecEvent(129, mapchip_.GetModel().name_);
								return Pop();
							}
							else
							{
								// After event 129 has run, the team is chosen in a group form
								// instead.
								dialog_ = new SubForm(TYPE_EXPLORE_GROUP);
								dialog_.mapchip_ = mapchip_;
								return Push(dialog_);							
							}
						}
						else if (mapchip_.Check(50593920))
						{
							SubForm dialog = new SubForm(TYPE_PLANT_CHANGE);
							dialog.mapchip_ = mapchip_;
							return Push(dialog);
						}
					}
					return Pop();
				}
				
				if (apdat_.IsPushSoftLabel(3))
				{
					return Pop();
				}
			}
			else if (type_ == TYPE_LAB)
			{
			}
			else if (type_ == TYPE_TECHNIQUE)//技術研究
			{
				if (dialog_ != null)
				{
					// On a "yes", list1_[select_] is read again to find the technique. Its
					// levelup_ entry for the current level is subtracted through SubCulture, the
					// level goes up by one, and event 114 gets the name and the new level.
					if (dialog_.result_ == 0)
					{
						int techIdx = list1_[select_];
						data.TechniqueData tech = apdat_.techniqueData_[techIdx];
						apdat_.SubCulture(tech.levelup_[apdat_.techniqueLevel_[techIdx]]);
						apdat_.techniqueLevel_[techIdx]++;
						apdat_.ExecEvent(114, tech.name_ + "\t" + apdat_.techniqueLevel_[techIdx]);
					}
					dialog_ = null;
				}
				
				frame_ = (frame_ + 1) % 20;
				apdat_.resCom_.seb[main.AppData.RESCOM_SEB_FINGER_R].Frame();
				// ScrollControl is given the list length and 5.
				ScrollControl(list1_.Length, 5);
				
				if (canvas_.CheckKeyPulse(1048576))
				{
					int techIdx = list1_[select_];
					data.TechniqueData tech = apdat_.techniqueData_[techIdx];
					// A technique whose level equals levelup_.Length ignores the press. With
					// levelup_ {10, 20}, level 1 costs 20, and level 2 does nothing.
					if (apdat_.techniqueLevel_[techIdx] < tech.levelup_.Length)
					{
						int point = tech.levelup_[apdat_.techniqueLevel_[techIdx]];
						if (apdat_.save_.ints[main.AppData.SAVEI_CULTURE_POINT] < point)
						{
							return Push(MakeDialog("研究ポイントが足りません"));
						}
						
						string text = MyFormBase.LT("研究ポイントを <0> 使い、\n<1>の技術をﾚﾍﾞﾙｱｯﾌﾟします");
						text = StringUtil.Replace(text, "<0>", JString.ValueOf(point));
						text = StringUtil.Replace(text, "<1>", tech.name_);
						dialog_ = MakeDialog(text, "はい\tいいえ");
						return Push(dialog_);
					}
				}
				else if (apdat_.IsPushSoftLabel(3))
				{
					return Pop();
				}
			}
			else if (type_ == TYPE_BATTLE_COMMAND)//スキル一覧
			{
				frame_ = (frame_ + 1) % 20;
				apdat_.resCom_.seb[main.AppData.RESCOM_SEB_FINGER_R].Frame();
				
				// page_ cycles over list1_ in both directions, and a pulse or soft label 3 closes
				// the form.
				if (canvas_.CheckKeyRepeat(65536))
				{
					page_ = (page_ - 1 + list1_.Length) % list1_.Length;
				}
				
				if (canvas_.CheckKeyRepeat(262144))
				{
					page_ = (page_ + 1) % list1_.Length;
				}
				
				if (canvas_.CheckKeyPulse(1048576))
				{
					data.SkillData skill = apdat_.skillData_[list1_[page_]];
					return Pop();
				}
				
				if (apdat_.IsPushSoftLabel(3))
				{
					return Pop();
				}
			}
			else if (type_ == TYPE_BLOCK_INFO)//探索隊派遣
			{
				if (dialog_ != null)
				{
					// A child result of 0 or 1 closes this form too. Any other result only clears
					// dialog_.
					if (dialog_.result_ == 1 || dialog_.result_ == 0)
					{
						return Pop();
					}
					dialog_ = null;
				}
				
				frame_ = (frame_ + 1) % 20;
		
				if (canvas_.CheckKeyPulse(1048576))
				{
					if (apdat_.dispatchTeam_.Size() > 0)
					{
						return Push(MakeDialog("探索隊は一隊だけ組織出来ます"));
					}
					
					// Map chips are grouped in blocks of 3 by 3, so chip (7, 4) belongs to block
					// (2, 1).
					int cx = mapchip_.xi_ / 3;
					int cy = mapchip_.yi_ / 3;
					
					dialog_ = new SubForm(TYPE_EXPLORE_GROUP);
					dialog_.block_ = new int[]{cx, cy};
					return Push(dialog_);
				}
				
				if (apdat_.IsPushSoftLabel(3))
				{
					return Pop();
				}
			}
			else if (type_ == TYPE_PLANET)//惑星開発情報
			{
				if (dialog_ != null)
				{
					if (dialog_.result_ == 0)
					{
						// Closing, either through a result-0 child or soft label 3, clears the new
						// flag for every planet whose list3_ entry is 1.
						for (int i = 0; i < list3_.Length; i++)
						{
							if (list3_[i] == 1)
							{
								apdat_.newPlanets_[i] = false;
							}
						}
						return Pop();
					}
					dialog_ = null;
				}
				
				frame_ = (frame_ + 1) % 20;
				
				if (canvas_.CheckKeyRepeat(65536))
				{
					page_ = (page_ - 1 + list1_.Length) % list1_.Length;
				}
				
				if (canvas_.CheckKeyRepeat(262144))
				{
					page_ = (page_ + 1 ) % list1_.Length;
				}
				
				// page_ cycles through the planets in list1_, and select_ toggles between two
				// options.
				int max = 2;
				if (canvas_.CheckKeyRepeat(131072))
				{
					select_ = (select_ - 1 + max) % max;
				}
				
				if (canvas_.CheckKeyRepeat(524288))
				{
					select_ = (select_ + 1 ) % max;
				}
		
				if (canvas_.CheckKeyPulse(1048576))
				{
					data.PlanetData planetData = apdat_.planetData_[list1_[page_]];
					
					// Option 0 on a planet with state_ 2 lists the characters from found
					// exploration children that have a character and an executeCount_ of 0.
					if (select_ == 0 && planetData.state_ == 2)
					{
						data.ExploreData explore = apdat_.SearchExploreData(0, planetData.id_);
					
						Vector charas = new Vector();
						for (int i = 0; i < explore.children_.Size(); i++)
						{
							data.ExploreData child = (data.ExploreData)explore.children_.ElementAt(i);
							if (child.chara_ != -1 && child.executeCount_ == 0 && child.find_)
							{  
								charas.AddElement(new JInteger(child.chara_));
							}
						}
						
						if (charas.Size() == 0)
						{
							return Push(MakeDialog("未勧誘の人はいません"));
						}
						
						SubForm dialog = new SubForm(TYPE_YET_CANVASS);
						dialog.planet_ = planetData;
						dialog.list1_ = apdat_.IntegerVectorToIntAry(charas);
						return Push(dialog);
					}
			
					// Option 1, or any planet with state_ 1 whatever the option, opens team
					// selection. This needs no team already out and at least one chip of model 12
					// on the map.
					if (select_ == 1 || planetData.state_ == 1)
					{
						if (apdat_.dispatchTeam_.Size() > 0)
						{
							return Push(MakeDialog("探索隊は一隊だけ組織出来ます"));
						}
					
						//その惑星が短距離ワープ施設があるか
						if (apdat_.map_.modelTable_[12].Size() == 0)
						{
							return Push(MakeDialog(StringUtil.Replace("<0>が必要です", "<0>", apdat_.chipModels_[12].name_)));
						}
					
						dialog_ = new SubForm(TYPE_EXPLORE_GROUP);
						dialog_.planet_ = planetData;
						return Push(dialog_);
					}
				}
				else if (apdat_.IsPushSoftLabel(3))
				{
					for (int i = 0; i < list3_.Length; i++)
					{
						if (list3_[i] == 1)
						{
							apdat_.newPlanets_[i] = false;
						}
					}
					return Pop();
				}				
			}
			else if (type_ == TYPE_SKILL)//キャラスキル情報
			{
				if (dialog_ != null)
				{
					if (dialog_.result_ == 0)
					{
						return Pop();
					}
					dialog_ = null;
				}
				
				frame_ = (frame_ + 1) % 20;
				apdat_.resCom_.seb[main.AppData.RESCOM_SEB_FINGER_R].Frame();

				// Paging is skipped for an empty list1_, which would otherwise take a modulo by
				// zero.
				if (list1_.Length > 0)
				{
					if (canvas_.CheckKeyRepeat(65536))
					{
						page_ = (page_ - 1 + list1_.Length) % list1_.Length;
					}
					
					if (canvas_.CheckKeyRepeat(262144))
					{
						page_ = (page_ + 1 ) % list1_.Length;
					}
				}
				
				if (canvas_.CheckKeyPulse(1048576))
				{
					if (chara_ != null)
					{
						bool hasBook = false;
						bool inStock = false;
						// hasBook is true if any found item of category 5 exists, and inStock is
						// true if any of those has stock above 0. With no found book the press
						// does nothing. With found books but no stock, a dialog says there are
						// none.
						for (int i = 0; i < apdat_.itemData_.Length; i++)
						{
							if (apdat_.itemData_[i].category_ != 5 ||
								!apdat_.findItems_[i])
							{
								continue;
							}
							
							//1つでも取得している
							hasBook = true;
							if (apdat_.stock_[i] > 0)
							{
								inStock = true;
							}
						}
						
						if (hasBook)
						{
							if (inStock)
							{
								dialog_ = new SubForm(TYPE_SKILL_CHANGE);
								dialog_.chara_ = chara_;
								return Push(dialog_);
							}
							else
							{
								return Push(MakeDialog("スキルの本がありません"));
							}
						}
					}
				}
				else if (apdat_.IsPushSoftLabel(3))
				{
					return Pop();
				}
			}
			else if (type_ == TYPE_SKILL_CHANGE)//スキル変更
			{
				if (dialog_ != null)
				{
					if (dialog_.result_ == 0)
					{
						//アイテムから使用
						data.ItemData item = apdat_.itemData_[list1_[page_]];
						
						// One book is used and the skill starts from the character's current
						// level. save_.ints[SAVEI_RIDE_TALK_CHARA] names the character for event 178.
						apdat_.stock_[item.id_]--;
						
						chara_.learningSkill_ = item.data_[0];
						chara_.skillLearningLevel_ = chara_.level_;
						
						apdat_.save_.ints[main.AppData.SAVEI_RIDE_TALK_CHARA] = chara_.id_;
						apdat_.ExecEvent(178, 
							apdat_.skillData_[item.data_[0]].name_);
						// result_ 0 also makes the TYPE_SKILL parent pop on its next frame,
						// through its dialog_ check.
						result_ = 0;
						return Pop();
					}
					dialog_ = null;
				}
				
				frame_ = (frame_ + 1) % 20;
				apdat_.resCom_.seb[main.AppData.RESCOM_SEB_FINGER_R].Frame();
			
				if (canvas_.CheckKeyRepeat(65536))
				{
					page_ = (page_ - 1 + list1_.Length) % list1_.Length;
				}
				
				if (canvas_.CheckKeyRepeat(262144))
				{
					page_ = (page_ + 1 ) % list1_.Length;
				}
				
				if (canvas_.CheckKeyPulse(1048576))
				{
					data.ItemData item = apdat_.itemData_[list1_[page_]];
					// The confirm text names the chosen book and the skill at its data_[0].
					string text = MyFormBase.LT("<0>を使い、\n<1>を習得します");
					text = StringUtil.Replace(text, "<0>", item.name_);
					text = StringUtil.Replace(text, "<1>", apdat_.skillData_[item.data_[0]].name_);
					
					dialog_ = MakeDialog(
						text, "はい\tいいえ");
					return Push(dialog_);
				}
				else if (apdat_.IsPushSoftLabel(3))
				{
					return Pop();
				}
			}
			
			// Reached by every branch that did not return earlier, including the empty TYPE_LAB
			// branch and any type not listed above.
			return Update2();
		}
	}
}
