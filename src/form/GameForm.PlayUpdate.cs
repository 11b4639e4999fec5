/*
 * Runs one update tick of the game form and returns a flag to the caller; several early exits
 * return false, and others return the result of pushing a form. It first refreshes the view size
 * and script arguments and chooses the music. It then handles a pending dialog result on the
 * frameCount 0 pass, clearing dialog_ in a finally block. Next it fires conditional events and
 * advances shared counters, and hands the tick to the battle or ranks-edit update when in those
 * states. Otherwise each state handles its own work, such as simulation and cursor focus in
 * STATE_MAIN or placement input in the build, destruct and road states. Soft-label shortcuts and
 * popup messages come last.
 */
using System;
using bririlin.common.cfg;
using bririlin.unity.form;
using bririlin.unity.graph;
using bririlin.unity.math;
using bririlin.unity.ui;
using bririlin.unity.util;
using data;
using game;
using java.lang;
using java.util;
using main;

namespace form 
{
	public partial class GameForm : MyFormBase
	{
		/// <summary>
		/// Input is read only when frameCount is 0; passes with a larger frameCount advance the
		/// simulation but skip keys and dialogs. It returns false when event 100 has not yet run,
		/// when a delayed event fires, or when another form is on top during an extra pass.
		/// errLine_ is reassigned at each stage, so its value shows the last stage the tick
		/// reached.
		/// </summary>
		private bool _update(int frameCount)
		{
			VIEW_W = view_.GetGameWidth();
			// The playable height excludes the VIEW_Y band at the top.
			VIEW_H = view_.GetGameHeight() - VIEW_Y;
			errLine_ = 1;
			// These script arguments are reset before any event in this tick can start.
			apdat_.scriptArgCharacter_ = -1;
			apdat_.scriptArgExploreEvent_ = -1;
			apdat_.scriptArgIsExplore_ = 0;
			if (state_ == STATE_BATTLE) {
				apdat_.PlayBgm(AppData.RESSOUND_SND_BATTLE);
			} else {
				apdat_.PlayBgm(apdat_.GetMainBGM());
			}
			errLine_ = 2;
			if (dialog_ != null) {
				// Extra passes leave the dialog alone, so its result is handled on the next
				// frameCount 0 pass.
				if (frameCount > 0) {
					return true;
				}
				// The finally clears dialog_ on every path, including the early returns, so each
				// dialog result is acted on only once.
				try {
					int dialogId = dialog_.dialogId_;
					if (dialogId == DLGID_CANVASS && dialog_.result_ == 0) {
						dialog_.team_.ReturnHome();
						return true;
					} else if (dialogId == DLGID_RANKS_EDIT && dialog_.result_ == 0) {
						ChangeState(STATE_RANKS2BATTLE);
						return true;
					} else if (dialogId == DLGID_EXPLORE_CONTINUE) {
						// The continue-exploring dialog applies to the first team in
						// dispatchTeam_.
						DispatchTeam team = (DispatchTeam)apdat_.dispatchTeam_.FirstElement();
						if (dialog_.result_ == 0) {
							/* 探索続行時 */
							int cost = 0;
							// Continuing costs the sum of each member's explore cost; for example,
							// members costing 10, 20 and 30 charge 60.
							for (int i = 0; i < team.member_.Size(); i++) {
								Character c = apdat_.characters_[((JInteger)team.member_.ElementAt(i)).IntValue()];
								cost += c.GetExploreCost();
							}
							apdat_.SubMoney(cost);
							apdat_.AddReport(1, 1, cost);
							apdat_.ExecEvent(165, null);
							// Time and the speed ratio restart for the new leg, and progress is
							// kept.
							team.time_ = 0;
							team.exploreSpeedRatio_ = 100;
							ExploreData explore = team.GetExploreData();
							// Only explorations without FLAG_INFINITY get random event points,
							// with up to four stored in total.
							if (explore.Check(ExploreData.FLAG_INFINITY) == false) {
								/* ランダムイベント追加 */
								long prev = team.exploreProgress_;
								if (team.exploreRandomEvent_.Size() > 0) {
									prev = ((JLong)team.exploreRandomEvent_.LastElement()).LongValue();
								}
								for (int i = team.exploreRandomEvent_.Size(); i < 4; i++) {
									// Each candidate moves forward by power times a random wait;
									// for example, prev 1000 with power 5 and wait 40 gives 1200.
									// Candidates at or past the maximum end the loop.
									prev += team.GetExplorePower() * DispatchTeam.GetRandomEventWait();
									if (prev >= explore.GetExploreMax()) {
										break;
									}
									// The candidate is reduced to a whole percentage of the
									// maximum; 1200 of 5000 gives 24. It clashes if an existing
									// point or a child's research_ has the same percentage.
									long rml = prev * 100 / explore.GetExploreMax();
									bool free = true;
									for (int j = 0; j < team.exploreRandomEvent_.Size(); j++) {
										long rmlSub = ((JLong)team.exploreRandomEvent_.ElementAt(j)).LongValue();
										if (rmlSub * 100 / explore.GetExploreMax() == rml) {
											free = false;
										}
									}
									for (int j = 0; j < explore.children_.Size(); j++) {
										ExploreData child = (ExploreData)explore.children_.ElementAt(j);
										if (child.research_ == rml) {
											free = false;
										}
									}
									// A percentage already taken is skipped.
									if (free) {
										// A skipped candidate still uses up its loop slot, and
										// prev keeps its advanced value, so the next candidate
										// lands further along.
										team.exploreRandomEvent_.AddElement(new JLong(prev));
									}
								}
							}
							// The record of events that already occurred is cleared, so the new
							// points can fire during the new leg.
							team.occurredRandomEvent_.RemoveAllElements();
						} else {
							/* 探索中止時 */
							apdat_.ExecEvent(166, null);
							team.ReturnHome();
						}
						return true;
					} else if (dialogId == DLGID_INFINITY_CONTINUE) {
						// Battle lists are emptied and humans_ is restored from backup_ before the
						// choice, so both branches start from the map's population. This branch
						// does not return, and the rest of the tick continues.
						apdat_.humans_.RemoveAllElements();
						apdat_.soldiers_.RemoveAllElements();
						apdat_.enemies_.RemoveAllElements();
						apdat_.battleLog_.RemoveAllElements();
						apdat_.soldierForce_.RemoveAllElements();
						apdat_.enemyForce_.RemoveAllElements();
						apdat_.humans_ = backup_;
						if (dialog_.result_ == 0) {
							// Result 0 starts another battle on the same field and exploration;
							// any other result ends the battle, frees its resources and sends the
							// battle team home.
							BattleMode(battleField_.id_, battleExplore_, true);
						} else {
							ChangeState(STATE_MAIN);
							if (apdat_.resBattle_ != null) apdat_.resBattle_.Dispose();
							apdat_.resBattle_ = null;
							battleTeam_.ReturnHome();
						}
					} else if (dialogId == DLGID_ESCAPE && dialog_.result_ == 0) {
						// On escape, every soldier is turned to direction 3 and told to escape
						// before the soldier lists are emptied. escape_ and blank soft labels then
						// mark the retreat.
						for (int i = 0; i < apdat_.soldiers_.Size(); i++) {
							Human soldier = (Human)apdat_.soldiers_.ElementAt(i);
							soldier.dir_ = 3;
							soldier.Escape();
						}
						apdat_.soldierForce_.RemoveAllElements();
						apdat_.soldiers_.RemoveAllElements();
						escape_ = true;
						SetSoftLabel(AppData.softLabels_[AppData.SOFT_NONE], AppData.softLabels_[AppData.SOFT_NONE], null, null);
					}
				} finally {
					dialog_ = null;
				}
			}
			////////////////////////////////////////////////////////////////////
			errLine_ = 3;
			// While save flag bit 2 is set, the first chip of model 147 gets this balloon again
			// each tick, with a short 2-tick time.
			if (BitUtil.Check(apdat_.save_.ints[AppData.SAVEI_FLAG], 2)) {
				MapChip building = (MapChip)apdat_.map_.modelTable_[147].FirstElement();
				building.fukidashiNo_ = AppData.FUKIDASHI.KYUUZYOYOUSEI;
				building.fukidashiTime_ = 2;
			}
			/* チュートリアル */
			if (apdat_.save_.lngs[AppData.SAVEL_MONEY] < 500) {
				if (apdat_.CheckAlreadyEvent(133) == false) {
					apdat_.ExecEvent(133, null);
				} else if (apdat_.CheckAlreadyEvent(134) == false) {
					apdat_.ExecEvent(134, null);
				}
			}
			/* 豆知識 */
			if (apdat_.CheckAlreadyEvent(135) == false && apdat_.dispatchTeam_.Size() == 0 && apdat_.GetResidentTotal() >= 5) {
				apdat_.ExecEvent(135, null);
			}
			// When cultivation ratio / 10 passes the saved planet level, the prize for the next
			// level fires. For example, ratio 23 gives 2; with level 1, prize type 2 runs event
			// 169 with the argument "20\t2".
			if (apdat_.GetPlanetCultivationRatio() / 10 > apdat_.save_.ints[AppData.SAVEI_PLANET_LEVEL]) {
				int cultPrizeType = apdat_.save_.ints[AppData.SAVEI_PLANET_LEVEL] + 1;
				apdat_.ExecEvent(168 + cultPrizeType - 1, JString.ValueOf(cultPrizeType * 10) + "\t" + cultPrizeType);
			}
			/* ==================== */
			frame_ = (frame_ + 1) % int.MaxValue;
			errLine_ = 4;
			apdat_.UpdatePassiveScript();
			errLine_ = 5;
			// During extra passes, nothing below runs while another form is on top.
			if (frameCount > 0 && formMan_.GetTopForm() != this) {
				return false;
			}
			// Event 100 must run before any of the game update below; its first tick ends here.
			if (!apdat_.CheckAlreadyEvent(100))
			{
				apdat_.ExecEvent(100, null);
				return false;
			}
			if (Config.DEBUG_CMD && canvas_.CheckKeyPulse(KeyCode.B)) {
			}
			int waveSpeed = 1;
			// The wave animation frame cycles through 0 to 39.
			seaWaveFrame_ = (seaWaveFrame_ + waveSpeed) % 40;
			apdat_.UpdateEffect();
			/* ==================== */
			errLine_ = 6;
			// Battle and ranks-edit states own their whole tick and skip the map simulation.
			if (state_ == STATE_BATTLE) {
				BattleUpdate(frameCount);
				return true;
			}
			errLine_ = 7;
			if (state_ == STATE_RANKS_EDIT || state_ == STATE_RANKS_CHANGE || state_ == STATE_RANKS_ENEMY) {
				RanksEditUpdate(frameCount);
				return true;
			}
			// The move from ranks to battle waits until frame_ reaches 20.
			if (state_ == STATE_RANKS2BATTLE && frame_ >= 20) {
				BattleStart();
			}
			if (canvas_.CheckKeyPulse(KeyCode.L)) {
				// The L key toggles the select-info setting between 0 and 1.
				apdat_.save_.ints[AppData.SAVEI_SELECT_INFO] = (apdat_.save_.ints[AppData.SAVEI_SELECT_INFO] + 1) % 2;
			}
			/*==================== */
			errLine_ = 8;
			// While catching or tracking a build, the cursor eases toward its target over the
			// steps counted by catchFrame_. The target is 10 px above a caught human, or the
			// chip's draw position offset by (20, 10). At the sixth step, a catch returns to
			// STATE_MAIN, and build tracking just ends.
			if (state_ == STATE_CATCH || isBuildTrack_) {
				int x, y;
				if (catchHuman_ != null) {
					x = (int)catchHuman_.x_;
					y = (int)catchHuman_.y_ - 10;
				} else {
					x = catchMapChip_.drawX_ + 20;
					y = catchMapChip_.drawY_ + 10;
				}
				x = Graph.Easing(catchStartCursorX_, x, 5, catchFrame_, 0);
				y = Graph.Easing(catchStartCursorY_, y, 5, catchFrame_, 0);
				SetCursor(x, y);
				// The hide wait is refreshed so the moving cursor stays visible.
				cursorHideWait_ = CURSOR_HIDE_WAIT;
				if ((++catchFrame_) >= 6) {
					if (state_ == STATE_CATCH) {
						ChangeState(STATE_MAIN);
					} else {
						isBuildTrack_ = false;
					}
				}
			}
			if (isBuildTrack_) {
				return true;
			}
			/* ==================== */
			errLine_ = 9;
			if (state_ == STATE_MAIN) {
				errLine_ = 10;
				Script();
				errLine_ = 11;
				// Running scripts or a state change made by a script stops the main simulation for
				// this tick.
				if (script_.Size() > 0 || state_ != STATE_MAIN) {
					return true;
				}
				errLine_ = 12;
				// A delayed event with hour_ set waits until the in-game hour (SAVEI_TIME / 3600;
				// 7300 gives 2) matches. hour_ then becomes -1, and only wait_ counts down from
				// then on.
				for (int i = 0; i < apdat_.delayEvents_.Size(); i++) {
					DelayEvent delay = (DelayEvent)apdat_.delayEvents_.ElementAt(i);
					if (delay.hour_ != -1) {
						int hour = apdat_.save_.ints[AppData.SAVEI_TIME] / 3600;
						if (hour != delay.hour_) {
							continue;
						} else {
							delay.hour_ = -1;
						}
					}
					delay.wait_--;
					if (delay.wait_ <= 0) {
						// The event is removed before its script runs, and the tick ends, so at
						// most one delayed event fires per tick.
						apdat_.delayEvents_.RemoveElementAt(i);
						i--;
						apdat_.ExecuteScript(apdat_.GetDelayScript(delay.delayId_), true, delay.arg_, delay.line_);
						return false;
					}
				}
				errLine_ = 13;
				if (frameCount == 0) {
					apdat_.resCom_.seb[0].Frame();
					apdat_.resCom_.seb[1].Frame();
				}
				int tm = 240;
				// Each main tick advances the clock by tm. The limit checks below add tm to
				// TIME_S, so they trigger on the tick that reaches 86400.
				ProgressTime(tm, frameCount);
				errLine_ = 14;
				// Each date field is compared separately with its threshold. When the limit is
				// hit, three talk forms are queued, and the last form is stored in dialog_ with
				// DLGID_TESTLIMIT.
				if (Config.TRIAL_VERSION &&
					apdat_.save_.ints[AppData.SAVE_INT.TIME_Y] >= 1 &&
					apdat_.save_.ints[AppData.SAVE_INT.TIME_M] >= 2 &&
					apdat_.save_.ints[AppData.SAVE_INT.TIME_D] >= 3 &&
					apdat_.save_.ints[AppData.SAVE_INT.TIME_S] + tm >= 86400)
				{
					Push(SubForm.MakeTalkForm(0, "おつかれさまでした。\nここでLite版は終了となります", null));
					Push(SubForm.MakeTalkForm(0, "なお製品版では年数制限なく心ゆくまでゲームが遊べ、惑星のすみずみまで開拓できます。", null));
					Push(SubForm.MakeTalkForm(0, "このあと正式版のサイトにアクセスすることが出来ます。", null));
					dialog_ = SubForm.MakeTalkForm(0, "それではまた会いましょう。", null);
					dialog_.dialogId_ = DLGID_TESTLIMIT;
					return Push(dialog_);
				}
				// The ending runs once: SAVEI_ENDING becomes 1, and a system flag is saved before
				// event 152 and the clear-point form.
				if (apdat_.save_.ints[AppData.SAVEI_ENDING] == 0
					&& apdat_.save_.ints[AppData.SAVE_INT.TIME_Y] >= 15
					&& apdat_.save_.ints[AppData.SAVE_INT.TIME_M] >= 2
					&& apdat_.save_.ints[AppData.SAVE_INT.TIME_D] >= 3
					&& apdat_.save_.ints[AppData.SAVE_INT.TIME_S] + tm >= 86400)
				{
					apdat_.save_.ints[AppData.SAVEI_ENDING] = 1;
					apdat_.sysSave_.ints[AppData.SYSSAVEI_OPEN_HIGHSPEED] = 1;
					apdat_.SaveSystem();
					apdat_.ExecEvent(152, apdat_.save_.strs[AppData.SAVES_NAME] + "\t" + 15);
					return Push(new SubForm(SubForm.TYPE_CLEARPOINT));
				}
				/* ==================== */
				errLine_ = 15;
				// The item search runs only after the wait expires and no popup is showing;
				// meanwhile the counter keeps falling below zero. A search that finds something
				// waits 60 ticks, and otherwise 20.
				apdat_.save_.ints[AppData.SAVEI_UPDATEITEM_WAIT]--;
				if (apdat_.save_.ints[AppData.SAVEI_UPDATEITEM_WAIT] <= 0 && apdat_.popupMessages_.Size() == 0) {
					bool findOther = apdat_.UpdateFindItems(true, true);
					if (findOther)
						apdat_.save_.ints[AppData.SAVEI_UPDATEITEM_WAIT] = 60;
					else
						apdat_.save_.ints[AppData.SAVEI_UPDATEITEM_WAIT] = 20;
				}
				/* ==================== */
				errLine_++;
				// A value of -1 means nothing is in development; development time grows by one per
				// tick.
				if (apdat_.save_.ints[AppData.SAVEI_DEVELOP_ITEM] != -1) {
					ItemData item = apdat_.itemData_[apdat_.save_.ints[AppData.SAVEI_DEVELOP_ITEM]];
					apdat_.save_.ints[AppData.SAVEI_DEVELOP_TIME]++;
					if (apdat_.save_.ints[AppData.SAVEI_DEVELOP_TIME] >= item.GetDevelopTime()) {
						// Items in category 1 or 2 are unlocked as found; any other item adds one
						// to stock. Both paths then reset the development slots.
						if (item.CheckCategory(1) || item.category_ == 2) {
							string title = LT("『<co=000080><0></co>』の開発が完了");
							title = StringUtil.Replace(title, "<0>", item.name_);
							apdat_.AddPopupMessage(0, title);
							apdat_.SetFindItem(item.id_, false);
						} else {
							string title = LT("『<co=000080><0></co>』が完成しました");
							title = StringUtil.Replace(title, "<0>", item.name_);
							apdat_.AddPopupMessage(0, title);
							apdat_.stock_[item.id_]++;
						}
						apdat_.save_.ints[AppData.SAVEI_DEVELOP_ITEM] = -1;
						apdat_.save_.ints[AppData.SAVEI_DEVELOP_TIME] = 0;
					}
				}
				/* ==================== */
				errLine_ = 17;
				// Only planets in state 2 send tourists, each on its own countdown, and only while
				// fewer type-5 humans from that planet are present than its maximum.
				for (int i = 0; i < apdat_.planetData_.Length; i++) {
					PlanetData planet = apdat_.planetData_[i];
					if (planet.state_ != 2) {
						continue;
					}
					planet.touristWait_--;
					if (planet.touristWait_ > 0) {
						continue;
					}
					planet.touristWait_ = planet.GetTouristWait();
					int cnt = 0;
					for (int j = 0; j < apdat_.humans_.Size(); j++) {
						Human ope = (Human)apdat_.humans_.ElementAt(j);
						if (ope.type_ != 5) {
							continue;
						}
						Character c = ope.GetCharacter();
						if (c.hometown_ == planet.id_) {
							cnt++;
						}
					}
					if (cnt < planet.GetTouristMax()) {
						MapChip fromHotel = null;
						MapChip fromSpacePort = null;
						MapChip[] hotels = apdat_.GetHotels();
						// The first hotel with a space port is used, as both the tourist's hotel
						// and departure port.
						for (int j = 0; j < hotels.Length; j++) {
							MapChip sport = apdat_.GetSpacePort(hotels[j].xi_, hotels[j].yi_);
							if (sport == null) {
								continue;
							}
							fromHotel = hotels[j];
							fromSpacePort = sport;
							break;
						}
						MapChip toHotel = fromHotel;
						if (toHotel == null) {
							// With no such hotel, a random chip from GetMapChips(2097152) becomes
							// the port, and the destination is a diagonal neighbour. Random(2)*2-1
							// gives -1 or 1, clamped to the map; a port at x 0 with -1 stays at 0.
							// hotel_ then stays null.
							MapChip[] spacePorts = apdat_.map_.GetMapChips(2097152);
							if (spacePorts.Length > 0) {
								fromSpacePort = spacePorts[AppData.Random(spacePorts.Length)];
								int tx = AppData.Clamp(fromSpacePort.xi_ + AppData.Random(2) * 2 - 1, 0, apdat_.map_.GetWidthNum() - 1);
								int ty = AppData.Clamp(fromSpacePort.yi_ + AppData.Random(2) * 2 - 1, 0, apdat_.map_.GetHeightNum() - 1);
								toHotel = apdat_.map_.mapchips_[ty][tx];
							}
						}
						if (toHotel != null) {
							// The tourist appears at the destination cell's centre at height 100,
							// runs an ascend/descend command, then queues a trip to the port.
							Human ope = new Human(AppData.HUMAN_TYPE.TOURIST, planet.vehicle_);
							int[] cenv = apdat_.GetCellCenter(toHotel.xi_, toHotel.yi_);
							ope.ChangeState(1);
							ope.x_ = cenv[0];
							ope.y_ = cenv[1];
							ope.h_ = 100;
							ope.hotel_ = fromHotel;
							ope.AddCommandAscendDescent(50, 3);
							ope.SetQueue(3, fromSpacePort.xi_, fromSpacePort.yi_, 0);
							apdat_.humans_.AddElement(ope);
						} else {
							// Event 155 fires once when no tourist could be placed.
							if (!apdat_.CheckAlreadyEvent(155)) {
								apdat_.ExecEvent(155, null);
							}
						}
					}
				}
				errLine_ = 18;
				// Every human's Control runs before any human's Update in the same tick.
				for (int i = 0; i < apdat_.humans_.Size(); i++) {
					Human ope = (Human)apdat_.humans_.ElementAt(i);
					ope.Control(-1);
				}
				errLine_ = 19;
				for (int i = 0; i < apdat_.humans_.Size(); i++) {
					Human ope = (Human)apdat_.humans_.ElementAt(i);
					ope.Update(-1);
				}
				errLine_ = 20;
				MapChip[][] block = apdat_.map_.mapchips_;
				for (int i = 0; i < block.Length; i++) {
					for (int j = 0; j < block[i].Length; j++) {
						MapChip mapc = block[i][j];
						mapc.Update();
					}
				}
				errLine_ = 21;
				// The loop runs backwards so removing an element does not skip the next one. A
				// container's value grows by container[3] each tick and is removed at 1,000,000; a
				// step of 5000 takes 200 ticks.
				for (int i = apdat_.containers_.Size() - 1; i >= 0; i--) {
					int[] container = (int[])apdat_.containers_.ElementAt(i);
					container[2] += container[3];
					if (container[2] / 10000 >= 100) {
						apdat_.containers_.RemoveElementAt(i);
					}
				}
				errLine_ = 22;
				/* ==================== */
				if (frameCount == 0 && state_ == STATE_MAIN) {
					focusWait_--;
					// Moving the cursor drops the focus and starts a new hit test. The hit box is
					// 24×30 from (x-12, y-22-h); a human at (100, 200) with h 0 covers x 88 to 112
					// and y 178 to 208. Only visible humans whose character is exploring count.
					bool moved = MoveCursor();
					if (moved) {
						focus_ = null;
						trackingFocus_ = false;
						int cx = apdat_.save_.ints[AppData.SAVE_INT.CURSOR_X];
						int cy = apdat_.save_.ints[AppData.SAVE_INT.CURSOR_Y];
						for (int i = 0; i < apdat_.humans_.Size(); i++) {
							Human human = (Human)apdat_.humans_.ElementAt(i);
							Character chara = human.GetCharacter();
							if (false == human.Visible() ||
								chara.state_ != AppData.EXPLORER_STATE.EXPLORING ||
								false == BririlinMath.CheckHitPointRect(cx, cy, (int)human.x_-12, (int)(human.y_ - 22 - human.h_), 24, 30))
							{
								continue;
							}
							focus_ = human;
							break;
						}
						if (focus_ != null) {
							focusWait_ = 6;
						}
					} else if (trackingFocus_ == false && cursorHideWait_ > 0) {
						Human focus = null;
						int cx = apdat_.save_.ints[AppData.SAVE_INT.CURSOR_X];
						int cy = apdat_.save_.ints[AppData.SAVE_INT.CURSOR_Y];
						for (int i = 0; i < apdat_.humans_.Size(); i++) {
							Human human = (Human)apdat_.humans_.ElementAt(i);
							Character chara = human.GetCharacter();
							if (false == human.Visible() ||
								chara.state_ != AppData.EXPLORER_STATE.EXPLORING ||
								false == BririlinMath.CheckHitPointRect(cx, cy, (int)human.x_-12, (int)(human.y_ - 22 - human.h_), 24, 30))
							{
								continue;
							}
							focus = human;
							break;
						}
						// A hit found in this search takes the focus.
						if (focus != null) {
							focus_ = focus;
							focusWait_ = 6;
						}
					}
					// Tracking keeps the cursor 10 px above the focused human, raised by its
					// height, and stops when the focus is gone.
					if (trackingFocus_) {
						if (focus_ == null) {
							trackingFocus_ = false;
						}
						else {
							SetCursor((int)focus_.x_, (int)(focus_.y_ - 10 - focus_.h_));
						}
					}
					// EXEC opens the focused human if there is one; otherwise block info 2 opens
					// the chip and info 1 opens the residence. For info 1, the block is the cell
					// divided by 3, so cell (7, 4) gives block (2, 1).
					if (canvas_.CheckKeyPulse(KeyCode.EXEC)) {
						if (focus_ != null) {
							SubForm subForm = new SubForm(FORM_TYPES.HUMAN);
							subForm.human_ = focus_;
							return Push(subForm);
						} else {
							int[] cenv = GetCurCellLocation();
							if (apdat_.map_.CheckRange(cenv[0], cenv[1])) {
								int info = apdat_.map_.GetBlockInfo(cenv[0], cenv[1]);
								if (info == 2) {
									SubForm subForm = new SubForm(FORM_TYPES.MAPCHIP);
									subForm.mapchip_ = apdat_.map_.mapchips_[cenv[1]][cenv[0]];
									return Push(subForm);
								} else if (info == 1) {
									SubForm subForm = new SubForm(FORM_TYPES.RESIDENCE);
									subForm.mapchip_ = apdat_.map_.GetMapChipFromBlock(cenv[0] / 3, cenv[1] / 3);
									return Push(subForm);
								}
							}
						}
					}
				}
			}
			else if (state_ == STATE_BUILD) {
				// The build effect counts down, and moving to another cell cancels it at once.
				if (buildEffectWait_ > 0) {
					buildEffectWait_--;
				}
				if (frameCount == 0) {
					MoveCursor();
					int[] cenv = GetCurCellLocation();
					if (buildEffectWait_ > 0) {
						if (cenv[0] != buildEffectX_ || cenv[1] != buildEffectY_) {
							buildEffectWait_ = 0;
						}
					}
					if (canvas_.CheckKeyPulse(KeyCode.EXEC)) {
						ChipModel model = apdat_.chipModels_[buildNo_];
						// A cell outside buildPermissions_, or with block info 0, is ignored
						// silently. The dialogs below handle cells that are unconquered, not
						// connected, unaffordable or not permitted.
						bool ng = (cenv[1] < 0 || buildPermissions_.Length <= cenv[1] || cenv[0] < 0 || buildPermissions_[0].Length <= cenv[0]);
						if (ng == false && apdat_.map_.GetBlockInfo(cenv[0], cenv[1]) == 0) {
							ng = true;
						}
						if (ng == false) {
							if (apdat_.map_.GetBlockInfo(cenv[0], cenv[1]) != 2) {
								return Push(SubForm.MakeDialog("未制圧の区画です"));
							}
							if ((apdat_.map_.findMapChips_[cenv[1]][cenv[0]] == false) && IsBuildPossible2(buildNo_, cenv[0], cenv[1])) {
								return Push(SubForm.MakeDialog("陸地がつながっていないため\nそこには建てられません"));
							}
							if (buildPermissions_[cenv[1]][cenv[0]]) {
								if (model.price_ > apdat_.save_.lngs[AppData.SAVEL_MONEY]) {
									return Push(SubForm.MakeDialog("資金が足りません"));
								}
								apdat_.SubMoney(model.price_);
								apdat_.AddReport(AppData.RECORD_TYPE.BUILD, AppData.BUILD_RECORD_TYPE.MAIN, model.price_);
								BuildBefore();
								MapChip under = apdat_.map_.mapchips_[cenv[1]][cenv[0]];
								// A chip without flag 16384 is saved at the front of underStack_
								// as its model id and frame before being built over.
								if (under.GetModelId() != -1 && under.Check(16384) == false) {
									under.underStack_.InsertElementAt(new short[]{(short)under.GetModelId(), (short)under.GetFrame()}, 0);
								}
								apdat_.map_.Build(buildNo_, cenv[0], cenv[1], false);
								// Flag-8 models leave build mode once the number placed reaches
								// the number owned; otherwise build mode is entered again for the
								// same model.
								if (apdat_.chipModels_[buildNo_].Check(8) && apdat_.haveChipModels_[buildNo_] <= apdat_.map_.modelTable_[buildNo_].Size()) {
									ChangeState(STATE_MAIN);
								} else {
									BuildMode(buildNo_);
								}
								buildEffectX_ = cenv[0];
								buildEffectY_ = cenv[1];
								// The build effect shows at this cell for 40 ticks.
								buildEffectWait_ = 40;
								BuildAfter();
							} else {
								return Push(SubForm.MakeDialog("そこには建てられません"));
							}
						}
					} else if (apdat_.IsPushSoftLabel(AppData.SOFT_LABEL.CANCEL)) {
						ChangeState(STATE_MAIN);
					}
				}
			} else if (state_ == STATE_DESTRUCT) {
				if (frameCount == 0) {
					MoveCursor();
					if (canvas_.CheckKeyPulse(KeyCode.EXEC)) {
						bool noMoney = false;
						int[] cenv = GetCurCellLocation();
						// A second press after choosing a road start removes every chip along the
						// path that matches the chosen road model, for the path's cost.
						if (buildRoadStartX_ != -1) {
							// A price of zero or less is never refused for lack of money.
							int price = GetDestructRoadPrice(destructRoadModel_);
							if (price > 0 && price > apdat_.save_.lngs[AppData.SAVEL_MONEY]) {
								noMoney = true;
							} else {
								BuildBefore();
								apdat_.SubMoney(price);
								apdat_.AddReport(AppData.RECORD_TYPE.BUILD, AppData.BUILD_RECORD_TYPE.MAIN, price);
								Vector road = GetBuildRoadList();
								for (int i = 0; i < road.Size(); i++) {
									int[] cell = (int[])road.ElementAt(i);
									MapChip mapc = apdat_.map_.mapchips_[cell[1]][cell[0]];
									ChipModel model = mapc.GetModel();
									// Only cells still holding the chosen road model are removed;
									// other chips on the path stay.
									if (model.id_ == destructRoadModel_) {
										apdat_.map_.Destruct(mapc);
									}
								}
								DestructMode();
								BuildAfter();
							}
						} else {
							bool ng = (cenv[1] < 0 || buildPermissions_.Length <= cenv[1] || cenv[0] < 0 || buildPermissions_[0].Length <= cenv[0]);
							if (ng == false && apdat_.map_.GetBlockInfo(cenv[0], cenv[1]) == 0) {
								ng = true;
							}
							if (ng == false && buildPermissions_[cenv[1]][cenv[0]]) {
								MapChip mapc = apdat_.map_.mapchips_[cenv[1]][cenv[0]];
								ChipModel model = mapc.GetModel();
								// Flag-16384 chips, except model 46, start a path selection
								// instead of being removed at once.
								if (BitUtil.Check(model.flag_, 16384) && model.id_ != 46) {
									destructRoadModel_ = model.id_;
									buildRoadStartX_ = cenv[0];
									buildRoadStartY_ = cenv[1];
								} else {
									// Any other chip is removed alone, for its own destruct cost.
									int price = mapc.GetDestructCost();
									if (price > 0 && price > apdat_.save_.lngs[AppData.SAVEL_MONEY]) {
										noMoney = true;
									} else {
										BuildBefore();
										apdat_.SubMoney(price);
										apdat_.AddReport(AppData.RECORD_TYPE.BUILD, AppData.BUILD_RECORD_TYPE.MAIN, price);
										apdat_.map_.Destruct(mapc);
										DestructMode();
										BuildAfter();
									}
								}
							}
						}
						// Both removal paths share this single money-shortage dialog.
						if (noMoney) {
							return Push(SubForm.MakeDialog("資金が足りません"));
						}
					} else if (apdat_.IsPushSoftLabel(AppData.SOFT_LABEL.CANCEL)) {
						ChangeState(STATE_MAIN);
					}
				}
			} else if (state_ == STATE_BUILD_ROAD) {
				if (frameCount == 0) {
					MoveCursor();
					int[] cenv = GetCurCellLocation();
					if (canvas_.CheckKeyPulse(KeyCode.EXEC)) {
						bool ng = (cenv[1] < 0 || buildPermissions_.Length <= cenv[1] || cenv[0] < 0 || buildPermissions_[0].Length <= cenv[0]);
						if (ng == false && apdat_.map_.GetBlockInfo(cenv[0], cenv[1]) == 0) {
							ng = true;
						}
						// The first press records the road start on an explored cell and switches
						// the soft labels. The second press charges the path price, then builds on
						// each path cell that allows it and restarts build mode.
						if (buildRoadStartX_ == -1) {
							if (ng == false) {
								if (apdat_.map_.GetBlockInfo(cenv[0], cenv[1]) != 2) {
									return Push(SubForm.MakeDialog("探索が終わっていません"));
								}
								buildRoadStartX_ = cenv[0];
								buildRoadStartY_ = cenv[1];
								SetSoftLabel(AppData.softLabels_[AppData.SOFT_NONE], AppData.softLabels_[AppData.SOFT_CANCEL], null, null);
							}
						} else {
							int price = GetBuildRoadPrice(buildNo_);
							if (price > apdat_.save_.lngs[AppData.SAVEL_MONEY]) {
								return Push(SubForm.MakeDialog("資金が足りません"));
							}
							apdat_.SubMoney(price);
							apdat_.AddReport(AppData.RECORD_TYPE.BUILD, AppData.BUILD_RECORD_TYPE.MAIN, price);
							BuildBefore();
							Vector road = GetBuildRoadList();
							for (int i = 0; i < road.Size(); i++) {
								int[] cell = (int[])road.ElementAt(i);
								MapChip mapc = apdat_.map_.mapchips_[cell[1]][cell[0]];
								// Cells that do not allow the road are passed over, but the whole
								// path price has already been charged.
								if (IsBuildPossible(apdat_.chipModels_[buildNo_].id_, mapc.xi_, mapc.yi_)) {
									if (mapc.GetModelId() != -1 && mapc.Check(16384) == false) {
										mapc.underStack_.InsertElementAt(new short[]{(short)mapc.GetModelId(), (short)mapc.GetFrame()}, 0);
									}
									mapc = apdat_.map_.Build(buildNo_, cell[0], cell[1], false);
								}
							}
							BuildMode(buildNo_);
							BuildAfter();
						}
					} else if (apdat_.IsPushSoftLabel(AppData.SOFT_LABEL.CANCEL)) {
						ChangeState(STATE_MAIN);
					} else if (apdat_.IsPushSoftLabel(AppData.SOFT_LABEL.RESET)) {
						apdat_.RemovePopupMessages(100);
						buildRoadStartX_ = -1;
						buildRoadStartY_ = -1;
						SetSoftLabel(AppData.softLabels_[AppData.SOFT_NONE], AppData.softLabels_[AppData.SOFT_MODORU], null, null);
					}
				}
			}
			if (frameCount == 0) {
				if (apdat_.IsPushSoftLabel(AppData.SOFT_LABEL.MENU)) {
					return formMan_.Push(menu_);
				} else if (apdat_.IsPushSoftLabel(AppData.SOFT_LABEL.INFO)) {
					return Push(new SubForm(SubForm.TYPE_SAVE));
				} else if (apdat_.IsPushSoftLabel(AppData.SOFT_LABEL.DRAW_RANGE)) {
					ResetOffscreen();
				} else if (apdat_.IsPushSoftLabel(AppData.SOFT_LABEL.AVOID_DRAW_AROUND)) {
					// The hint toggles between 0 and 1. Turning it on shows text chosen by the
					// current state, with the value 100 that RemovePopupMessages is given when it
					// is turned off.
					apdat_.save_.ints[AppData.SAVEI_BUILD_HINT] = (apdat_.save_.ints[AppData.SAVEI_BUILD_HINT] + 1) % 2;
					if (apdat_.save_.ints[AppData.SAVEI_BUILD_HINT] == 1) {
						if (state_ == STATE_BUILD || state_ == STATE_BUILD_ROAD) {
							apdat_.AddPopupMessage(0, "建築出来る場所に黄枠を表示します", 100, 10, 44, 0);
						} else {
							apdat_.AddPopupMessage(0, "撤去出来る場所に黄枠を表示します", 100, 10, 44, 0);
						}
					} else {
						apdat_.RemovePopupMessages(100);
					}
				}
			}
			errLine_ = 23;
			// Popup messages advance once per tick that reaches this point, in every state that
			// falls through.
			apdat_.UpdatePopupMessage();
			errLine_++;
			return true;
		}

		////////////////////////////////////////////////////////////////////////
		#region number
		#endregion
	}
}
