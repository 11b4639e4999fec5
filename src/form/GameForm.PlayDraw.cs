/*
 * Draws the play screen each frame and handles a few helpers around it. _draw sends the battle and
 * ranks states to BattleDraw and returns. For the other states it registers touch areas, draws an
 * optional tiled backdrop, the top bar and the scaled offscreen map, then drag hints and the
 * bottom info bar for the build, destruct and road states. After that it draws the expedition
 * strip for the first dispatched team and finally the popup messages. ChangeState and
 * SetStateSoftLabel keep state_, frame_, dialog_ and the soft-key labels in step, GetPlantItem
 * gathers an item's material tree, and ExecuteExploreEvent runs the scripts for an explore point a
 * team has reached, possibly pushing a dialog.
 */
using System;
using bririlin;
using bririlin.unity;
using bririlin.unity.graph;
using bririlin.unity.ui;
using bririlin.unity.util;
using java.lang;
using java.util;
using main;
using game;
using data;
using bririlin.unity.form;

namespace form
{
	public partial class GameForm : MyFormBase
	{
		public override bool Resume() { return base.Resume(); }
		/// <summary>
		/// Calls the base Finish but reports true whatever the base returns.
		/// </summary>
		public override bool Finish() { base.Finish(); return true; }
		/// <summary>
		/// Order matters: map layers are drawn first, then overlays under the view clip, then HUD
		/// bars after the clip is cleared, and the popup last so it sits on top; every pushed
		/// matrix and clip is undone before the method ends.
		/// </summary>
		public void _draw(Graphics g)
		{
			int[] pos = GetCurCellLocation();
			// True when the cursor cell lies outside the map grid; later code tests it before
			// indexing buildPermissions_ or mapchips_ with pos, whose rows are y (pos[1]) and
			// columns x (pos[0]).
			bool posOver = !(0 <= pos[0] && pos[0] < apdat_.map_.GetWidthNum() && 0 <= pos[1] && pos[1] < apdat_.map_.GetHeightNum());
			// In scene mode the popup messages at the end are suppressed.
			bool showPopup = !sceneMode_;
			if (state_ == STATE_BATTLE || state_ == STATE_RANKS_EDIT || state_ == STATE_RANKS_CHANGE || state_ == STATE_RANKS_ENEMY || state_ == STATE_RANKS2BATTLE)
			{
				BattleDraw(g);
				return;
			}
			if (state_ == STATE_MAIN || state_ == STATE_BATTLE || state_ == STATE_BUILD || state_ == STATE_DESTRUCT || state_ == STATE_BUILD_ROAD || state_ == STATE_CATCH)
			{
				// Touch slot 17 is the map drag area; while CheckFirstTouch(17) holds it spans a
				// 2000-pixel square from (-1000,-1000), far beyond the view, otherwise only the
				// view rectangle.
				if (view_.CheckFirstTouch(17))
				{
					GameView.AddTouch(g, 17, -1000, -1000, 2000, 2000, 0, TouchOption.Drag(1, 1).Flag(40));
				}
				else
				{
					GameView.AddTouch(g, 17, 0, VIEW_Y, VIEW_W, VIEW_H, 0, TouchOption.Drag(1, 1));
				}
				if (state_ == STATE_MAIN)
				{
					// In the main state slot 4 covers a 234-pixel strip from y=-200 to y=34 across
					// the view width.
					GameView.AddTouch(g, 4, 0, -200, VIEW_W, 234, 22, TouchOption.Create(32));
				}
				// Linear filtering is turned off while the backdrop tiles are drawn and restored
				// in finally, so a throw during drawing still leaves the canvas setting as it was.
				if (apdat_.save_.ints[AppData.SAVEI_QUALITY2] == 1)
				{
					bool back = canvas_.IsLinearFilterEnable();
					canvas_.SetLinearFilterEnable(false);
					try
					{
						// The backdrop scrolls at a fraction of the map offset, one sixth
						// horizontally and one third vertically; for example offX 570 gives
						// (570-510)/6 = 10 before clamping.
						int ox = (offX - 510) / 6;
						int oy = (offY - 40) / 3;
						ox = AppData.ClampMax(ox, 0);
						oy = AppData.ClampMax(oy, 0);
						// At most six columns 120 pixels apart, starting ox%240 to the right of
						// VIEW_X; each draws image 11 and image 12 240 pixels below it, and the
						// loop stops once a column would start at or past the view's right edge.
						for (int n = 0; n < 6; n++)
						{
							int x = VIEW_X + ox % 240 + 120 * n;
							int y = VIEW_Y + oy;
							if (x >= VIEW_X + VIEW_W)
							{
								break;
							}
							g.DrawImage(apdat_.resGame_.img[11], x, y);
							g.DrawImage(apdat_.resGame_.img[12], x, y + 240);
						}
					}
					finally
					{
						canvas_.SetLinearFilterEnable(back);
					}
				}
				// errLine_ is a progress marker; the last value written before a throw tells which
				// section of the draw was reached.
				errLine_ = 4;
				UpdateOffscreenTopBar(g);
				errLine_ = 5;
				if (apdat_.offGameScreen_ != null)
				{
					// The source rectangle (0,VIEW_Y, game width, game height) of the offscreen
					// image is scaled into the view rectangle; the render mode reset and view clip
					// that follow keep later overlays inside the map area.
					g.DrawScaledImage(apdat_.offGameScreen_.Image, 0, VIEW_Y, VIEW_W, VIEW_H, 0, VIEW_Y, GetGameWidth(), GetGameHeight());
				}
				g.SetRenderMode(0, 255, 0);
				g.SetClip(0, VIEW_Y, VIEW_W, VIEW_H);
			}
			errLine_ = 35;
			if (state_ == STATE_BUILD || state_ == STATE_BUILD_ROAD || state_ == STATE_DESTRUCT)
			{
				if (view_.CheckFirstTouch(17))
				{
					if (!isBuildTrack_)
					{
						if (touchBuildDrag_)
						{
							// The drag-hint arrows stay fully opaque for 20 frames, then ease from
							// 255 to 0 over the next 20 frames; once alpha reaches 0 nothing is
							// drawn.
							touchBuildDragFrame_++;
							int alpha = 255;
							if (touchBuildDragFrame_ > 20)
							{
								alpha = Graph.Easing(255, 0, 20, touchBuildDragFrame_ - 20, 0);
							}
							if (alpha > 0)
							{
								g.SetRenderMode(1, alpha);
								int[] loc = GetCurCellLocation();
								// The cursor cell's isometric point, shifted by (20,10), minus the
								// camera, scaled by scale_ percent; for example 200 pixels from
								// the camera at scale_ 50 lands 100 pixels right of VIEW_X. Four
								// arrows with frames 0 to 3 are placed 60 pixels left or right and
								// 30 up or down from it.
								int[] ic = apdat_.GetIsometric(loc[0], loc[1]);
								int isx = VIEW_X + ((ic[0] + 20) - camX_) * scale_ / 100;
								int isy = VIEW_Y + ((ic[1] + 10) - camY_) * scale_ / 100;
								apdat_.resGame_.DrawSeb(g, isx + 60, isy - 30, AppData.RESGAME_SEB_TOUCH_ARROW, 0);
								apdat_.resGame_.DrawSeb(g, isx + 60, isy + 30, AppData.RESGAME_SEB_TOUCH_ARROW, 1);
								apdat_.resGame_.DrawSeb(g, isx - 60, isy + 30, AppData.RESGAME_SEB_TOUCH_ARROW, 2);
								apdat_.resGame_.DrawSeb(g, isx - 60 - 2, isy - 30 - 7, AppData.RESGAME_SEB_TOUCH_ARROW, 3);
								g.SetRenderMode();
							}
						}
					}
				}
			}
			// Draws edge scroll bars while a build drag is in progress; bw is the view width and
			// bh the view height minus the 22-pixel bottom strip.
			if (state_ == STATE_BUILD || state_ == STATE_BUILD_ROAD || state_ == STATE_DESTRUCT)
			{
				if (view_.CheckFirstTouch(17))
				{
					if (!isBuildTrack_)
					{
						if (touchBuildDrag_)
						{
							int bdx = view_.lastTouchX;
							int bdy = view_.lastTouchY;
							int bw = VIEW_W - 0;
							int bh = (VIEW_H - 0) - 22;

							// Each edge arrow appears only while the drag point is within 24 pixels
							// of that edge of the view, hinting that the map will scroll in that
							// direction; the bottom band excludes the 22-pixel info strip.
							if (bdy < 48)
							{
								apdat_.DrawSebScale(g, 0, VIEW_Y, apdat_.resGame_.seb[AppData.RESGAME_SEB_TOUCH_SCR_BAR], 0, bw, -1);
								apdat_.resGame_.DrawSeb(g, VIEW_X + bw / 2, VIEW_Y, AppData.RESGAME_SEB_TOUCH_SCR_ARW, 0);
							}
							if (bdx > VIEW_X + bw - 24)
							{
								apdat_.DrawSebScale(g, VIEW_X + bw, VIEW_Y, apdat_.resGame_.seb[AppData.RESGAME_SEB_TOUCH_SCR_BAR], 1, -1, bh);
								apdat_.resGame_.DrawSeb(g, VIEW_X + bw, VIEW_Y + bh / 2, AppData.RESGAME_SEB_TOUCH_SCR_ARW, 1);
							}
							if (bdy > VIEW_Y + bh - 24)
							{
								apdat_.DrawSebScale(g, 0, VIEW_Y + bh, apdat_.resGame_.seb[AppData.RESGAME_SEB_TOUCH_SCR_BAR], 2, bw, -1);
								apdat_.resGame_.DrawSeb(g, VIEW_X + bw / 2, VIEW_Y + bh, AppData.RESGAME_SEB_TOUCH_SCR_ARW, 2);
							}
							if (bdx < 24)
							{
								apdat_.DrawSebScale(g, 0, VIEW_Y, apdat_.resGame_.seb[AppData.RESGAME_SEB_TOUCH_SCR_BAR], 3, -1, bh);
								apdat_.resGame_.DrawSeb(g, VIEW_X, VIEW_Y + bh / 2, AppData.RESGAME_SEB_TOUCH_SCR_ARW, 3);
							}
						}
					}
				}
			}
			// The clip is cleared so the HUD items below can be drawn outside the map view.
			g.ClearClip();
			// Bit 32 of SAVEI_FLAG shows the culture point icon and count 60 pixels from the right
			// edge.
			if (BitUtil.Check(apdat_.save_.ints[AppData.SAVEI_FLAG], 32))
			{
				int x = view_.GetGameWidth() - 60;
				apdat_.resCom_.DrawSeb(g, x, 26, AppData.RESCOM_SEB_ICON, 6);
				apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM15, JString.ValueOf(apdat_.save_.ints[AppData.SAVEI_CULTURE_POINT]), x + 18, 31, 0);
			}
			// The info area starts one side soft width in from each edge; when it is narrower than
			// AROUNDWND_WIDTH a scale of infWidth/240 is pushed with local coordinates and
			// infWidth is treated as AROUNDWND_WIDTH, and seohbUndo records that this must be
			// popped later.
			int width = AppData.ClampMin(view_.GetGameWidth(), AROUNDWND_WIDTH + view_.GetSideSoftWidth() * 2);
			int infLeft = view_.GetSideSoftWidth();
			int infWidth = width - infLeft * 2;
			int infTop = infLeft;
			int infBottom = VIEW_Y + VIEW_H;
			float seohbScale = AppData.ClampMin(infWidth, AROUNDWND_WIDTH) / 240F;
			bool seohbUndo = false;
			if (infWidth < AROUNDWND_WIDTH)
			{
				g.PushMatrix(Matrix.ScaleTemporary(infWidth / 240F, infWidth / 240F, 0, 0));
				g.BeginLocalCoordination(ref infLeft, ref infBottom);
				infWidth = AROUNDWND_WIDTH;
				seohbUndo = true;
			}
			int infRight = infLeft + infWidth;
			// Bottom bar priority: a build in progress shows only the progress text; otherwise a
			// permitted cell shows its address and, unless price is -1, the cost in red when it
			// exceeds the saved money and blue when it does not; any other cell shows that nothing
			// can be built there.
			if (state_ == STATE_BUILD)
			{
				string name = apdat_.chipModels_[buildNo_].name_;
				int price = apdat_.chipModels_[buildNo_].price_;
				int infTopY = view_.GetGameHeight();
				apdat_.DrawSebScale(g, infLeft, infTopY - 22, apdat_.resCom_.seb[AppData.RESCOM_SEB_BTMBAR], 0, width - view_.GetSideSoftWidth() * 2, -1);
				if (buildEffectWait_ > 0)
				{
					string text = StringUtil.Replace(LT("<0>を建築中です"), "<0>", name);
					g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
					g.DrawString(text, (infLeft + 8), (infTopY - 17) + 1);
				}
				else
				{
					// posOver is tested first so buildPermissions_ is indexed only inside the map.
					if (!posOver && buildPermissions_[pos[1]][pos[0]])
					{
						g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
						string text = LT("住所(<0>,<1>)");
						text = StringUtil.Replace(text, "<0>", JString.ValueOf(pos[0]));
						text = StringUtil.Replace(text, "<1>", JString.ValueOf(pos[1]));
						g.DrawString(text, (infLeft + 8), (infTopY - 17) + 1);
						if (price != -1)
						{
							string costText = LT("費用 <0>");
							costText = StringUtil.Replace(costText, "<0>", YEN("万", price));
							if (price > apdat_.save_.lngs[AppData.SAVEL_MONEY])
							{
								g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
							}
							else
							{
								g.SetColor(Graphics.GetColorOfRGB(0, 0, 200));
							}
							g.DrawString(costText, infLeft + 232, (infTopY - 17) + 1, TextAlign.Right);
						}
					}
					else
					{
						string text = "そこには建てられません";
						g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
						g.DrawString(text, (infLeft + 8), (infTopY - 17) + 1);
					}
				}
			}
			if (state_ == STATE_DESTRUCT)
			{
				int price = -1;
				int infTopY = view_.GetGameHeight();
				// BeginTempRender and EndTempRender wrap the bar drawing and return the Graphics
				// to use, so g must be reassigned or the text below would go to the wrong target.
				g = apdat_.BeginTempRender(g);
				apdat_.DrawSebScale(g, infLeft, infTopY - 22, apdat_.resCom_.seb[AppData.RESCOM_SEB_BTMBAR], 0, width - view_.GetSideSoftWidth() * 2, -1);
				g = apdat_.EndTempRender(g, 22);
				// buildRoadStartX_ == -1 means no start point has been chosen yet, so the single
				// cell is described; otherwise range mode prompts for the end point and shows the
				// total from GetDestructRoadPrice.
				if (buildRoadStartX_ == -1)
				{
					string name = null;
					MapChip chip = null;
					if (!posOver)
					{
						chip = apdat_.map_.mapchips_[pos[1]][pos[0]];
					}
					// A name and removal cost are taken only for a permitted cell with a chip
					// model; otherwise price stays -1.
					if (chip != null && chip.GetModel() != null && buildPermissions_[pos[1]][pos[0]])
					{
						name = chip.GetModel().name_;
						price = chip.GetDestructCost();
					}
					if (name != null)
					{
						g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
						string text = LT("『<0>』を撤去");
						text = StringUtil.Replace(text, "<0>", name);
						g.DrawString(text, (infLeft + 8), (infTopY - 17) + 1);
					}
					// When removal is not permitted, one reason is shown, checked in order: chip
					// flag 8388608 without found item 92, chip flag 1048576, or a model with flag
					// bit 32 at block info 2 whose removal term passes (an empty script counts as
					// passing) and whose cell is not in findMapChips_; any other case shows no
					// reason.
					if (chip != null && !buildPermissions_[pos[1]][pos[0]])
					{
						if (chip.Check(8388608) && !apdat_.findItems_[92])
						{
							g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
							g.DrawString("『森林の伐採』を覚えていません", (infLeft + 8), (infTopY - 17) + 1);
						}
						else
						{
							if (chip.Check(1048576))
							{
								g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
								g.DrawString(LF("9,,+1"), "探索が完了すると撤去されます", (infLeft + 8), (infTopY - 17) + 1);
							}
							else
							{
								if (BitUtil.Check(chip.GetModel().flag_, 32))
								{
									ChipModel model = chip.GetModel();
									if (apdat_.map_.GetBlockInfo(chip.xi_, chip.yi_) == 2)
									{
										if (model.removalTermScript_.Length == 0 || apdat_.CheckTermScript(model.removalTermScript_))
										{
											if (!apdat_.map_.findMapChips_[chip.yi_][chip.xi_])
											{
												g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
												g.DrawString("陸地がつながっていません", (infLeft + 8), (infTopY - 17) + 1);
											}
										}
									}
								}
							}
						}
					}
				}
				else
				{
					g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
					g.DrawString("どこまで撤去しますか？", (infLeft + 8), (infTopY - 17) + 1);
					price = GetDestructRoadPrice(destructRoadModel_);
				}
				// The cost is shown only when positive, so a price of -1 or 0 hides it.
				if (price > 0)
				{
					string costText = LT("費用 <0>");
					costText = StringUtil.Replace(costText, "<0>", YEN("万", price));
					if (price > apdat_.save_.lngs[AppData.SAVEL_MONEY])
					{
						g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
					}
					else
					{
						g.SetColor(Graphics.GetColorOfRGB(0, 0, 200));
					}
					g.DrawString(costText, infLeft + 232, (infTopY - 17) + 1, TextAlign.Right);
				}
			}
			if (state_ == STATE_BUILD_ROAD)
			{
				string name = apdat_.chipModels_[buildNo_].name_;
				// Same bar for road building: before a start point is chosen it asks where to
				// begin, afterwards where to end, with the GetBuildRoadPrice cost unless it is -1.
				int price = GetBuildRoadPrice(buildNo_);
				int infTopY = view_.GetGameHeight();
				g = apdat_.BeginTempRender(g);
				apdat_.DrawSebScale(g, infLeft, infTopY - 22, apdat_.resCom_.seb[AppData.RESCOM_SEB_BTMBAR], 0, width - view_.GetSideSoftWidth() * 2, -1);
				g = apdat_.EndTempRender(g, 22);
				if (buildRoadStartX_ == -1)
				{
					g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
					string text = LT("どこから<0>を敷きますか？");
					text = StringUtil.Replace(text, "<0>", name);
					g.DrawString(text, (infLeft + 8), (infTopY - 17) + 1);
				}
				else
				{
					g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
					g.DrawString("どこまで敷きますか？", (infLeft + 8), (infTopY - 17) + 1);
					if (price != -1)
					{
						string costText = LT("費用 <0>");
						costText = StringUtil.Replace(costText, "<0>", YEN("万", price));
						if (price > apdat_.save_.lngs[AppData.SAVEL_MONEY])
						{
							g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
						}
						else
						{
							g.SetColor(Graphics.GetColorOfRGB(0, 0, 200));
						}
						g.DrawString(costText, infLeft + 232, (infTopY - 17) + 1, TextAlign.Right);
					}
				}
			}
			// tagh is the lower limit for the popup area; it starts at the view bottom and is
			// raised to the top of the expedition strip when that strip is drawn.
			int tagh = VIEW_Y + VIEW_H;
			errLine_ = 34;
			// Only the first dispatched team is shown, and only in the main state: evt 0 is a
			// planet team going out and 1 one returning, both only while SAVEI_ROCKET_MODE is
			// ROCKETMODE_EXEC; 2 is a non-planet team in MODE_EXEC; otherwise evt stays -1 and
			// nothing is drawn.
			if (apdat_.dispatchTeam_.Size() > 0)
			{
				if (state_ == STATE_MAIN)
				{
					int evt = -1;
					DispatchTeam team = (DispatchTeam)apdat_.dispatchTeam_.FirstElement();
					if (team.type_ == DispatchTeam.TYPE_PLANET && team.mode_ == DispatchTeam.MODE_GO)
					{
						if (apdat_.save_.ints[AppData.SAVEI_ROCKET_MODE] == AppData.ROCKETMODE_EXEC)
						{
							evt = 0;
						}
					}
					else
					{
						if (team.type_ == DispatchTeam.TYPE_PLANET && team.mode_ == DispatchTeam.MODE_RETURN)
						{
							if (apdat_.save_.ints[AppData.SAVEI_ROCKET_MODE] == AppData.ROCKETMODE_EXEC)
							{
								evt = 1;
							}
						}
						else
						{
							if (team.mode_ == DispatchTeam.MODE_EXEC)
							{
								evt = 2;
							}
						}
					}
					if (evt != -1)
					{
						int bh = 24;
						ExploreData explore = null;
						// Resource 7 is the backdrop unless the team's explore data gives its own
						// resource; LoadBattleField loads that backdrop before it is tiled.
						int resource = 7;
						if (evt == 2)
						{
							explore = team.GetExploreData();
							if (explore != null)
							{
								resource = explore.resource_;
							}
						}
						int bottom = view_.GetGameHeight();
						int top = bottom - bh;
						apdat_.LoadBattleField(resource);
						int right = width - view_.GetSideSoftWidth();
						double ratio = (width - view_.GetSideSoftWidth() * 2) / (double)AROUNDWND_WIDTH;
						// The strip is clipped and filled black, then the backdrop is tiled
						// leftward from infLeft until it leaves the screen and rightward until it
						// passes right.
						g.SetClip(infLeft, top - 1, right - view_.GetSideSoftWidth(), bottom - ((top - 2)));
						g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
						g.FillRect(infLeft, (bottom - 24) - 2, right - infLeft, 24 + 2);
						int bx = infLeft;
						for (int wo = bx; wo + AROUNDWND_WIDTH > 0; wo -= AROUNDWND_WIDTH)
						{
							apdat_.resBattleField_.DrawSeb(g, wo, top, 1);
						}
						for (int wo = bx; wo < right; wo += AROUNDWND_WIDTH)
						{
							apdat_.resBattleField_.DrawSeb(g, wo, top, 1);
						}
						bx = infLeft;
						if (evt == 0 || evt == 1)
						{
							if (evt == 0)
							{
								// The rocket offset is 287*time_/21600, e.g. 143 for time_ 10800;
								// outbound it is subtracted from the strip's right end, on return
								// added to its left end.
								apdat_.resGame_.DrawSeb(g, bx + AROUNDWND_WIDTH - 287 * team.time_ / 21600, top + bh / 2, AppData.RESGAME_SEB_ROCKET, 0);
							}
							if (evt == 1)
							{
								apdat_.resGame_.DrawSeb(g, bx + 287 * team.time_ / 21600, top + bh / 2, AppData.RESGAME_SEB_ROCKET, 1);
							}
						}
						else if (explore != null)
						{
							// Markers sit at 15 plus 2.1 pixels per percent. The
							// image is 1 for points already passed and 2 for points within two
							// percent ahead. Events already executed, or with no research point,
							// are skipped. A team with no explore data shows only the backdrop.
							int prg = explore.GetExploreRatio(team.exploreProgress_);
							for (int n = 0; n < explore.children_.Size(); n++)
							{
								ExploreData ex = (ExploreData)explore.children_.ElementAt(n);
								if (ex.research_ == -1 || ex.executeCount_ > 0)
								{
									continue;
								}
								// Markers span 15 to 225 pixels; for research_ 50 the marker is at
								// 120, drawn with frame 2 when prg is 49 (48 < 49) and frame 1
								// when prg is 51.
								int markX = 15 + ex.research_ * 210 / 100;
								int frame = 0;
								if (ex.research_ < prg)
								{
									frame = 1;
								}
								else
								{
									if (ex.research_ - 2 < prg)
									{
										frame = 2;
									}
								}
								apdat_.resGame_.DrawSeb(g, bx + markX, (bottom - 3) - 2, AppData.RESGAME_SEB_EVENT, frame);
							}
							for (int n = 0; n < team.exploreRandomEvent_.Size(); n++)
							{
								long randomEvent = ((JLong)team.exploreRandomEvent_.ElementAt(n)).LongValue();
								// Random event positions are stored in progress units and
								// converted to percent of GetExploreMax(); for example, 300 of
								// 1200 gives 25, so the marker is drawn at 15+52.
								int rt = (int)(randomEvent * 100 / explore.GetExploreMax());
								int markX = 15 + rt * 210 / 100;
								int frame = 0;
								if (rt < prg)
								{
									frame = 1;
								}
								else
								{
									if (rt - 2 < prg)
									{
										frame = 2;
									}
								}
								apdat_.resGame_.DrawSeb(g, bx + markX, (bottom - 3) - 2, AppData.RESGAME_SEB_EVENT, frame);
							}
							// The leader stands at the same 15 to 225 scale from progress over
							// GetExploreMax(); the long multiply keeps 210*progress from
							// overflowing int. The leader uses direction 1 while walking and 0
							// during an event.
							int walkX = 15 + ((int)(210L * team.exploreProgress_ / explore.GetExploreMax()));
							Character chara = apdat_.characters_[team.leader_];
							int dr = 1;
							if (team.exploreState_ == DispatchTeam.ESTATE_EVENT)
							{
								dr = 0;
							}
							apdat_.DrawHuman(g, bx + walkX, bottom - 3, chara.GetDefaultMotionSeb(dr), team.exploreWalkFrame_, 3, chara);
							if (team.exploreState_ == DispatchTeam.ESTATE_EVENT)
							{
								// During an event the marker blinks in the last 20 wait frames,
								// hidden when wait_%8 is 4 to 7; for example wait_ 13 gives 5, so
								// it is hidden.
								bool blinkOff = false;
								if ((team.wait_ < 20))
								{
									if ((team.wait_ % 8) >= 4)
									{
										blinkOff = true;
									}
								}
								if (!blinkOff)
								{
									apdat_.resGame_.DrawSeb(g, bx + walkX + 7, bottom - 10, AppData.RESGAME_SEB_EXPLORE_EVENT);
								}
							}
							if (apdat_.save_.ints[AppData.SAVEI_QUALITY] == 1 && apdat_.save_.ints[AppData.SAVEI_QUALITY2] == 1)
							{
								// Other members trail the leader, each 10 pixels further
								// left; the leader is skipped because it is already drawn.
								walkX -= 10;
								for (int j = 0; j < team.member_.Size(); j++)
								{
									int cid = ((JInteger)team.member_.ElementAt(j)).IntValue();
									if (cid == team.leader_)
									{
										continue;
									}
									Character cr = apdat_.characters_[cid];
									apdat_.DrawHuman(g, bx + walkX, bottom - 3, cr.GetDefaultMotionSeb(dr), team.exploreWalkFrame_, 3, cr);
									walkX -= 10;
								}
							}
							// Speed frame 0 above 100 percent, 1 below, and -1 at exactly 100 is
							// passed to DrawSeb as is.
							int speedFrame = -1;
							if (team.exploreSpeedRatio_ > 100)
							{
								speedFrame = 0;
							}
							else
							{
								if (team.exploreSpeedRatio_ < 100)
								{
									speedFrame = 1;
								}
							}
							apdat_.resGame_.DrawSeb(g, bx + 1, (bottom - 14), AppData.RESGAME_SEB_EXPLORE_SPEED, speedFrame);
						}
						g.ClearClip();
						tagh = bottom - bh;
					}
				}
			}
			// The info-area scale is popped before the popup so the popup is drawn in unscaled
			// coordinates.
			if (seohbUndo)
			{
				g.EndLocalCoordination();
				g.PopMatrix();
			}
			if (apdat_.IsTopForm(this) && showPopup)
			{
				// In the build states the popup ends above the 22-pixel bottom bar; it is clipped
				// from y 25 down to tagh.
				if (state_ == STATE_BUILD || state_ == STATE_BUILD_ROAD || state_ == STATE_DESTRUCT)
				{
					tagh = view_.GetGameHeight() - 22;
				}
				g.SetClip(0, 25, VIEW_W, tagh - VIEW_Y);
				apdat_.DrawPopupMessage(g, tagh);
				g.ClearClip();
			}
			errLine_ = 36;
		}
		/// <summary>
		/// Labels are set from the new state before state_ changes; frame_ restarts at 0 and any
		/// open dialog_ reference is dropped.
		/// </summary>
		public void ChangeState(int state)
		{
			SetStateSoftLabel(state);
			frame_ = 0;
			dialog_ = null;
			state_ = state;
		}
		public void SetStateSoftLabel(int state)
		{
			// softLabels_ is indexed by state and a null entry leaves the labels unchanged. In
			// battle on an infinity explore with high speed unlocked, the left label shows
			// SOFT_HIGHSPEED when SAVEI_BATTLE_SPEED is 1 and SOFT_NORMALSPEED otherwise.
			int[] lb = softLabels_[state];
			if (lb != null)
			{
				int leftIndex = lb[0];
				int rightIndex = lb[1];
				if (state == STATE_BATTLE)
				{
					if (apdat_.exploreData_[this.battleExplore_].parent_.Check(ExploreData.FLAG_INFINITY) && apdat_.save_.ints[AppData.SAVEI_BATTLE_HIGHSPEED_OPEN] == 1)
					{
						if (apdat_.save_.ints[AppData.SAVEI_BATTLE_SPEED] == 1)
						{
							leftIndex = AppData.SOFT_HIGHSPEED;
						}
						else
						{
							leftIndex = AppData.SOFT_NORMALSPEED;
						}
					}
				}
				SetSoftLabel(AppData.softLabels_[leftIndex], AppData.softLabels_[rightIndex], null, null);
			}
		}
		public void DrawPlainInfo(Graphics g)
		{
			int infH = 14;
			int left = 0;
			int top = 0;
			g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
			// Fills a white 14-pixel strip ending at y = AROUNDWND_WIDTH.
			g.FillRect(0, AROUNDWND_WIDTH - infH, AROUNDWND_WIDTH, infH);
			FormBase frm = formMan_.GetTopForm();
		}
		/// <summary>
		/// Depth-first walk of the material tree: the item is added only if not already listed,
		/// then each material's id from materials_[i][0] is followed recursively, so the list holds
		/// the item followed by its materials without duplicates.
		/// </summary>
		public void GetPlantItem(ItemData item, Vector list)
		{
			if (list.IndexOf(item) == -1)
			{
				list.AddElement(item);
			}
			for (int i = 0; i < item.materials_.Length; i++)
			{
				ItemData matItem = apdat_.itemData_[item.materials_[i][0]];
				GetPlantItem(matItem, list);
			}
		}
		/// <summary>
		/// Marks the point found and sets the script arguments for the duration of the call; arg is
		/// the place, leader name and save name joined by tabs, and report event 112 runs unless
		/// FLAG_NOREPORT is set.
		/// </summary>
		public bool ExecuteExploreEvent(ExploreData explore, DispatchTeam team)
		{
			string place = team.GetExploreData().GetPlaceName();
			string arg = place + "\t" + apdat_.characters_[team.leader_].name_ + "\t" + apdat_.save_.strs[AppData.SAVES_NAME];
			explore.find_ = true;
			apdat_.scriptArgExploreEvent_ = explore.id_;
			apdat_.scriptArgIsExplore_ = 1;
			if (!explore.Check(ExploreData.FLAG_NOREPORT))
			{
				apdat_.ExecEvent(112, arg);
			}
			if (explore.startScript_.Length > 0)
			{
				apdat_.ExecuteScript(explore.startScript_, false, arg, 0);
			}
			bool success = true;
			bool isdialog = false;
			// An empty failTermScript_ means success; otherwise the event fails when that term
			// holds.
			if (explore.failTermScript_.Length > 0)
			{
				success = !apdat_.CheckTermScript(explore.failTermScript_);
			}
			// On failure the fail script runs and, unless flag 2 is set, result 0 is recorded.
			if (!success)
			{
				apdat_.ExecuteScript(explore.failExecScript_, false, arg, 0);
				if (!explore.Check(2))
				{
					team.AddResultEvent(explore.id_, 0);
				}
			}
			else
			{
				// With no character attached, the success script runs and, unless flag 2 is set,
				// executeCount_ rises and result 1 is recorded.
				if (explore.chara_ == -1)
				{
					apdat_.ExecuteScript(explore.successScript_, false, arg, 0);
					if (!explore.Check(2))
					{
						explore.executeCount_++;
						team.AddResultEvent(explore.id_, 1);
					}
				}
				else
				{
					Character chara = apdat_.characters_[explore.chara_];
					// A character in state 0 is moved to state 1, then the success script and
					// event 107 receive place and character name, and a canvass dialog carrying
					// the team and point is pushed.
					if (chara.state_ == 0)
					{
						chara.ChangeState(1);
					}
					string charaArg = place + "\t" + chara.name_;
					apdat_.ExecuteScript(explore.successScript_, false, charaArg, 0);
					apdat_.ExecEvent(107, charaArg);
					dialog_ = new SubForm(SubForm.TYPE_CANVASS_RESIDENT);
					dialog_.dialogId_ = DLGID_CANVASS;
					dialog_.chara_ = chara;
					dialog_.arg1_ = explore.id_;
					dialog_.team_ = team;
					dialog_.explore_ = explore;
					Push(dialog_);
				}
				isdialog = true;
			}
			// Returns true for every success, with or without a dialog, and false on failure;
			// scriptArgIsExplore_ is reset to 0 on either path.
			apdat_.scriptArgIsExplore_ = 0;
			return isdialog;
		}
	}
}
