/*
 * Draws one frame of the map-based game screen into the given graphics each time it is called. It
 * first sizes the view, clamps the zoom scale and skips drawing when the offscreen has content and
 * this form is not on top. For the six map states it then marks the map chips near the camera, and
 * queues chips, containers, humans, rescue planets, build previews, rocket parts and the focus
 * cursor as z-sortable objects. Those objects are sorted and drawn before the overlays that go
 * straight to the graphics: unexplored markers, counters, gauges, road previews, effects and the
 * cursor. The draw_ flags, the drawMapChips_ list and the old_BB* window persist between frames.
 * VIEW_W and VIEW_H are swapped for the game-area size and put back in finally blocks.
 */
using bririlin.unity;
using bririlin.unity.ui;
using UnityEngine;
using data;
using java.util;
using game;
using main;

namespace form
{
	public partial class GameForm : MyFormBase
	{
		/// <summary>
		/// Returns false only when the offscreen already has content and this form is not the top
		/// form. In every other case it returns true, including states where no map is drawn.
		/// </summary>
		public bool RenderGameScreen (bririlin.unity.ui.Graphics g, bririlin.unity.graphics.Offscreen offscreen)
		{
			// errLine_ is set to marker values as rendering advances, so after an exception its
			// last value shows which stage was reached. The values are markers, not a strict
			// sequence.
			errLine_ = 1;
			// Clears the game-screen offscreen with all four components set to zero before
			// anything is drawn this frame.
			apdat_.offGameScreen_.Clear (0, 0, 0, 0);
			
			VIEW_W = view_.GetGameWidth ();
			// The view height leaves out the VIEW_Y band at the top, where the game area begins.
			VIEW_H = view_.GetGameHeight () - VIEW_Y;
			
			// The upper bound is GetScaleMax() + 40, so the scale may run up to 40 past the
			// nominal maximum. SetScale is called only when clamping actually changed the value.
			int curScale = main.AppData.Clamp (scale_, GetScaleMin (), GetScaleMax () + 40);
			if (curScale != scale_) {
				SetScale (curScale);
			}
	
			if (!offscreen.IsEmpty && !apdat_.IsTopForm (this)) {
				return false;
			}

			errLine_ = 3;

			// Saves the outer view size. All culling below runs against the game-area size from
			// GetGameWidth and GetGameHeight, and both finally blocks restore these saved values.
			int saveViewW = VIEW_W;
			int saveViewH = VIEW_H;
			VIEW_W = GetGameWidth ();
			VIEW_H = GetGameHeight ();

			// offX and offY turn map coordinates into screen coordinates. For example, camX_ = 100
			// and a chip at drawX_ = 140 gives screen x = 40, and y is pushed down by VIEW_Y.
			offX = 0 - camX_;
			offY = VIEW_Y - camY_;

			errLine_ = 2;
			ClearZSortObjects ();

			int[] cel = GetCurCellLocation ();
			// isOut is true when the cursor cell lies outside the map grid, for example when
			// cel[0] is -1. It guards the mapchips_ lookup below and the buildPermissions_ lookup
			// near the cursor code.
			bool isOut = !(0 <= cel [0] && cel [0] < apdat_.map_.GetWidthNum () && 0 <= cel [1] && cel [1] < apdat_.map_.GetHeightNum ());

			bool normalMode = !sceneMode_;

			errLine_ = 3;

			try {
			
				// Only these six states draw the map. Any other state skips straight to the final
				// clip and returns true.
				if (state_ == STATE_MAIN ||
				    state_ == STATE_BATTLE || 
				    state_ == STATE_BUILD ||
				    state_ == STATE_DESTRUCT ||
				    state_ == STATE_BUILD_ROAD ||
				    state_ == STATE_CATCH) {

					//ステージ描画　背景レイヤー
					offscreen.SetStaticsTransform (offX, offY, 0, 1f, 1f);
					// This inner try also restores the view size, so the culling size cannot leak
					// out if any drawing step throws.
					try {
					
						// The static layer is re-rendered only when resetOffscreen_ or offFlag is
						// set. offFlag is cleared here, but resetOffscreen_ is left for other code
						// to reset.
						if (resetOffscreen_ || offFlag) {
							offscreen.RenderStatics ();
							offFlag = false;
						}
				
						bririlin.unity.graphics.MeshManager ms = g.GetMeshManager ();
						ms.SetDepth (5000, false);
						
						int clipH = VIEW_H;
						
						errLine_ = 6;
						// Graphics and Seb are both clipped to the game area below VIEW_Y, and
						// both clips are cleared again at the end of the normal path.
						g.SetClip (0, VIEW_Y, VIEW_W, clipH);
						Seb.SetClip (0, VIEW_Y, VIEW_W, clipH);
						
						//MapChipの描画情報設定
						//カメラ位置の一定範囲だけ描画対象に設定しそれ以外は対象外とする
						int BBx = (apdat_.map_.bbViewOffsetX_ + camX_) / 20;
						// The camera window is mapped onto 20-pixel bounding-box buckets, with the
						// width and height counted inclusively. For example, an offset of 0, camX_
						// = 45 and VIEW_W = 100 give BBx = 2 and a last bucket of 145 / 20 = 7, so
						// BBw = 6.
						int BBy = (apdat_.map_.bbViewOffsetY_ + camY_) / 20;
						int BBw = ((apdat_.map_.bbViewOffsetX_ + camX_ + VIEW_W) / 20) - BBx + 1;
						int BBh = ((apdat_.map_.bbViewOffsetY_ + camY_ + VIEW_H) / 20) - BBy + 1;
						
						MapChip cur = null;
						ChipModel curModel = null;
						if (!isOut) {
							cur = apdat_.map_.mapchips_ [cel [1]] [cel [0]];
							curModel = cur.GetModel ();
						}
						
						if (cur != null && apdat_.map_.GetBlockInfo (cur.xi_, cur.yi_) == 0) {
							cur = null;
						}
						
						MapChip[][] chips = apdat_.map_.mapchips_;
						java.util.Vector[][] bbViewList = apdat_.map_.bbViewList_;
						
						errLine_ = 7;
					
						// When the bucket window moves, draw_ is set on every chip listed in the
						// buckets inside the new window, and buckets outside bbViewList_ are
						// skipped. When the window has not moved, the chips collected last frame
						// are marked again, because all draw_ flags are cleared at the end of each
						// frame.
						if (BBx != old_BBx || BBy != old_BBy || BBw != old_BBw || BBh != old_BBh) {
							old_BBx = BBx;
							old_BBy = BBy;
							old_BBw = BBw;
							old_BBh = BBh;
							
							for (int yy = 0; yy < BBh; yy++) {
								for (int xx = 0; xx < BBw; xx++) {
									int xi = BBx + xx;
									int yi = BBy + yy;
									if (0 <= yi && bbViewList.Length > yi && 0 <= xi && bbViewList [yi].Length > xi) {
										java.util.Vector list = bbViewList [yi] [xi];
										for (int i = 0; i < list.Size (); i++) {
											MapChip m = (MapChip)list.ElementAt (i);
											m.draw_ = true;
										}
									}
								}
							}
						} else {
							for (int i = 0; i < drawMapChipNum_; i++) {
								drawMapChips_ [i].draw_ = true;
							}
						}
						
						errLine_ = 8;
						// A full row-major scan gathers the marked chips into drawMapChips_.
						// Because the scan walks the grid rather than the buckets, a chip listed
						// in several buckets is still collected once, and drawMapChips_ must be
						// able to hold every marked chip.
						drawMapChipNum_ = 0;
						for (int yi = 0; yi < chips.Length; yi++) {
							for (int xi = 0; xi < chips [yi].Length; xi++) {
								if (chips [yi] [xi].draw_) {
									drawMapChips_ [drawMapChipNum_] = chips [yi] [xi];
									drawMapChipNum_++;
								}
							}
						}
						
						if (cur != null) {
							
							// The route search from the cursor chip, with depth 7 written into
							// selectNodeMap_, runs only when the cursor cell differs from the last
							// computed one. nodeCalcX_ and nodeCalcY_ are updated only after a
							// search runs, so a model that fails the check is tested again on the
							// next frame.
							if (nodeCalcX_ != cur.xi_ || nodeCalcY_ != cur.yi_) {
								ChipModel tmpModel = null;
								if (state_ == STATE_MAIN || state_ == STATE_CATCH || state_ == STATE_DESTRUCT) {
									tmpModel = cur.GetModel ();
								}
								
								if (state_ == STATE_BUILD || state_ == STATE_BUILD_ROAD) {
									tmpModel = apdat_.chipModels_ [buildNo_];
								}
								
								if (tmpModel != null && tmpModel.Check (54823040)) {
									apdat_.map_.GetRouteMapDFS (cur.xi_, cur.yi_, 7, selectNodeMap_);

									nodeCalcX_ = cur.xi_;
									nodeCalcY_ = cur.yi_;
								}
							}
						}
						
						errLine_ = 9;
						for (int i = 0; i < drawMapChipNum_; i++) {
							MapChip c = drawMapChips_ [i];
							ChipModel model = c.GetModel ();
							int xi = c.xi_;
							int yi = c.yi_;
							int x = c.drawX_ + offX;
							int y = c.drawY_ + offY;
							// Block info 0 hides a chip completely, so no sprite, balloon or
							// overlay is queued for it.
							int binfo = apdat_.map_.GetBlockInfo (xi, yi);
							
							if (binfo == 0) {
								continue;
							}
							
							// A chip under construction is drawn with chip model 5 at its build
							// frame instead of its own model. It is culled with that sprite's
							// rectangle.
							if (c.IsConstructing ()) {
								model = apdat_.chipModels_ [5];
								int no = c.GetBuildFrame ();
								
								int[] r = apdat_.GetBRectSeb (apdat_.resChip_.seb [model.seb_], x, y, no);
								if (bririlin.unity.math.BririlinMath.CheckHitRect (0, VIEW_Y, VIEW_W, VIEW_H, r [0], r [1], r [2], r [3])) {
									// The arguments are object type, an id of yi * 100 + xi, a
									// depth key, the seb, the frame, and the screen x and y. The
									// depth key grows with the chip's screen y, and the id is
									// unique per cell while rows stay under 100 cells wide.
									InsertGameObject (GOBJTYPE_MAPCHIP, yi * 100 + xi, y + 10, model.seb_, no, x, y);
								}
							} else if (model != null) {
								Seb cs = GetChipSeb (model);
								
								int[] rr = apdat_.GetBRectSeb (cs, x, y, c.GetFrame ());
								if (bririlin.unity.math.BririlinMath.CheckHitRect (0, VIEW_Y, VIEW_W, VIEW_H, rr [0], rr [1], rr [2], rr [3])) {
									
									// dim is set for chips on block 1 or chips not yet found. It applies
									// only while SAVEI_QUALITY and SAVEI_QUALITY2 are both nonzero,
									// and the render mode must go back to 255 after the chip is drawn.
									bool dim = binfo == 1 || !apdat_.map_.findMapChips_ [yi] [xi];
									if (apdat_.save_.ints [AppData.SAVEI_QUALITY] == 0 || apdat_.save_.ints [AppData.SAVEI_QUALITY2] == 0) {
										dim = false;
									}
									
									if (dim) {
										g.SetRenderMode (0, 128, 0);
									}
									
									// When flag bit 2 is set on the model, nothing is queued for
									// the chip, but the dim render mode is still switched on and
									// then back off.
									if (bririlin.unity.util.BitUtil.Check (model.flag_, 2)) {
									} else {
										// While worktime_ is between 1 and 39, an extra type-5
										// object with frame 0 is queued with a key 3 lower than
										// the chip's base key.
										if (0 < c.worktime_ && c.worktime_ < 40) {
											InsertGameObject (5, yi * 100 + xi, y + 10 - model.depth_ - 3, model.seb_, 0, x, y);
										}
										// Chips with flag 4096 and a frame above 0 are built from
										// layers: frame 1 at key -2, frame 2 at key 0, and the
										// current frame at key -1 once it reaches 3. These small
										// offsets fix the order of the layers against each other.
										if (c.Check (4096) && c.GetFrame () > 0) {
											InsertGameObject (GOBJTYPE_MAPCHIP, yi * 100 + xi, y + 10 - model.depth_ - 2, model.seb_, 1, x, y);
											InsertGameObject (GOBJTYPE_MAPCHIP, yi * 100 + xi, y + 10 - model.depth_, model.seb_, 2, x, y);
											if (c.GetFrame () >= 3) {
												InsertGameObject (GOBJTYPE_MAPCHIP, yi * 100 + xi, y + 10 - model.depth_ - 1, model.seb_, c.GetFrame (), x, y);
											}
										} else {
											InsertGameObject (GOBJTYPE_MAPCHIP, yi * 100 + xi, y + 10 - model.depth_, model.seb_, c.GetFrame (), x, y);
										}
									}
									
									if (dim) {
										g.SetRenderMode (0, 255, 0);
									}
								}
							}
							
							if (normalMode) {
								//ふきだし
								if (c.drawFukidashiNo_ != main.AppData.FUKIDASHI.MAX) {
									// The balloon sits 30 pixels higher, or 15 when the chip
									// passes Check(2). Its depth key of y + 60 places it well
									// after the chip itself.
									int lift = -30;
									if (c.Check (2)) {
										lift = -15;
									}
									
									int[] r = apdat_.GetBRectSeb (apdat_.resGame_.seb [AppData.RESGAME_SEB_FUKIDASHI], x + 20, y + 19 + lift, ( int )c.drawFukidashiNo_);
									if (bririlin.unity.math.BririlinMath.CheckHitRect (0, VIEW_Y, VIEW_W, VIEW_H, r [0], r [1], r [2], r [3])) {
										InsertGameObject (GOBJTYPE_FUKIDASHI, yi * 100 + xi, y + 60, AppData.RESGAME_SEB_FUKIDASHI, ( int )c.drawFukidashiNo_, x + 20, y + 19 + lift);
									}
									
									c.drawFukidashiTime_--;
									if (c.drawFukidashiTime_ <= 0) {
										c.drawFukidashiNo_ = main.AppData.FUKIDASHI.MAX;
									}
								} else if (state_ == STATE_MAIN && c.fukidashiNo_ != main.AppData.FUKIDASHI.MAX) {
									int lift = -30;
									if (c.Check (2)) {
										lift = -15;
									}

									int[] r = apdat_.GetBRectSeb (apdat_.resGame_.seb [AppData.RESGAME_SEB_FUKIDASHI], x + 20, y + 19 + lift, ( int )c.fukidashiNo_);
									if (bririlin.unity.math.BririlinMath.CheckHitRect (0, VIEW_Y, VIEW_W, VIEW_H, r [0], r [1], r [2], r [3])) {
										InsertGameObject (GOBJTYPE_FUKIDASHI, yi * 100 + xi, y + 60, AppData.RESGAME_SEB_FUKIDASHI, ( int )c.fukidashiNo_, x + 20, y + 19 + lift);
									}
								}
							}
						
							errLine_ = 10;
							
							//地面アイコンの情報
							if (cur != null && !sceneMode_) {
								
								ChipModel focus = null;
								if (cursorHideWait_ > 0 && state_ == STATE_MAIN || state_ == STATE_DESTRUCT) {
									focus = cur.GetModel ();
								}		
								if (state_ == STATE_BUILD) {
									focus = apdat_.chipModels_ [buildNo_];
								}
								
								if (focus != null) {
									// The two branches use paired flag tests: a focus with one
									// flag group checks c against the other group. A move-range
									// tile is queued where cur.CheckPass allows it, and a
									// neighbour tile (seb 1) where CheckNeighborPass allows it.
									// Both keys are y + 11, just above the chip's base key.
									if (focus.Check (4227072)) {
										if (cur != c && cur.CheckPass (c.xi_, c.yi_)) {
											InsertGameObject (GOBJTYPE_GAME, yi * 100 + xi, y + 10 + 1, AppData.RESGAME_SEB_MOVE_RANGE, 0, x, y);
										}
										bool neighbor = focus.Check (32768) && c.Check (131072);
										if (!neighbor) {
											neighbor = focus.Check (4194304) && c.Check (50595968);
										}
										if (neighbor && cur.CheckNeighborPass (c.xi_, c.yi_)) {
											InsertGameObject (GOBJTYPE_GAME, yi * 100 + xi, y + 10 + 1, 1, 0, x, y);
										}
									} else if (focus.Check (50595968)) {
										if (cur != c && cur.CheckPass (c.xi_, c.yi_)) {
											InsertGameObject (GOBJTYPE_GAME, yi * 100 + xi, y + 10 + 1, AppData.RESGAME_SEB_MOVE_RANGE, 0, x, y);
										}
										bool neighbor = focus.Check (2048) && c.Check (4194304);
										if (!neighbor) {
											neighbor = focus.Check (50593920) && c.Check (4227072);
										}
										if (neighbor && cur.CheckNeighborPass (c.xi_, c.yi_)) {
											InsertGameObject (GOBJTYPE_GAME, yi * 100 + xi, y + 10 + 1, 1, 0, x, y);
										}
									}
								}
							}
							
							errLine_ = 11;
						}
					
						errLine_ = 12;
						
						for (int i = 0; i < apdat_.containers_.Size (); i++) {
							// Each container is an int array of fixed-point values scaled by
							// 10000: index 0 is x, 1 is ground y and 2 is height. For example,
							// {1500000, 800000, 200000} gives x = 150, y = 60 and a depth key of
							// 80 + 10, before offsets. It is drawn with chip model 149's seb at
							// frame 3.
							int[] c = ( int[] )apdat_.containers_.ElementAt (i);
							int x = c [0] / 10000 + offX;
							int y = (c [1] - c [2]) / 10000 + offY;
							int z = c [1] / 10000 + offY + 10;
							int sek = apdat_.chipModels_ [149].seb_;
							int[] r = apdat_.GetBRectSeb (apdat_.resChip_.seb [sek], x, y, 3);
							if (bririlin.unity.math.BririlinMath.CheckHitRect (0, VIEW_Y, VIEW_W, VIEW_H, r [0], r [1], r [2], r [3])) {
								InsertGameObject (GOBJTYPE_MAPCHIP, 0, z - 1, sek, 3, x, y);
							}
						}
					
						errLine_ = 13;
						
						//人間
						for (int i = 0; i < apdat_.humans_.Size (); i++) {
							Human h = ( Human )apdat_.humans_.ElementAt (i);
							// RecordPosition runs every frame for every human, whether it is
							// visible or not.
							h.RecordPosition ();
							int x = h.GetDrawX ();
							int y = h.GetDrawY ();
							
							// draw_ is true only when the human's sprite was queued this frame,
							// and the second pass depends on that. hideCount_ drops to 0 unless
							// the hidden branch below increments the saved count.
							h.draw_ = false;
							int oldHideCount = h.hideCount_;
							h.hideCount_ = 0;
							
							int sek;
							if (h.Visible ()) {
								ResourceManager res = h.GetResource ();
								sek = h.GetSeb ();
								int[] r = apdat_.GetBRectSeb (res.seb [sek], x + offX, y + offY - ( int )h.h_, 0);
								if (bririlin.unity.math.BririlinMath.CheckHitRect (0, VIEW_Y, VIEW_W, VIEW_H, r [0], r [1], r [2], r [3])) {
									// Taking the frame modulo GetMaxFrame keeps the index inside
									// the seb. The depth key comes from the ground y, while the
									// sprite is raised by h_.
									InsertGameObject (GOBJTYPE_HUMAN, i, y + offY + 3, sek, h.frame_ % res.seb [sek].GetMaxFrame (), x + offX, y + offY - ( int )h.h_);
									h.draw_ = true;
								}
								
								// A shadow is queued at ground level when the human is raised. It
								// is culled with the rectangle moved down by h_.
								if (h.h_ > 0 && bririlin.unity.math.BririlinMath.CheckHitRect (0, VIEW_Y, VIEW_W, VIEW_H, r [0], r [1] + ( int )h.h_, r [2], r [3])) {
									InsertGameObject (GOBJTYPE_SHADOW, i, y + offY + 2, sek, h.frame_ % res.seb [sek].GetMaxFrame (), x + offX, y + offY);
								}
							} else {
								int[] cellXy = apdat_.GetCellLocation (( int )h.x_, ( int )h.y_);
								cellXy = apdat_.GetCellCenter (cellXy [0], cellXy [1]);
								
								if (h.type_ != 5 && h.state_ != 10
									    && h.state_ != 13 && normalMode) {
									// After more than 2 consecutive hidden frames, from the third
									// one onward, a head icon is placed at the centre of the
									// human's cell.
									h.hideCount_ = oldHideCount + 1;
									
									if (h.hideCount_ > 2 && bririlin.unity.math.BririlinMath.CheckHitRect (0, VIEW_Y, VIEW_W, VIEW_H, cellXy [0] + offX, cellXy [1] + offY - 7, 12, 12)) {
										Character cha = h.GetCharacter ();
										InsertGameObject (GOBJTYPE_HEAD, i, cellXy [1] + offY + 20 + 10,
											cha.GetDefaultMotionSeb (9), 0,
											cellXy [0] + offX, cellXy [1] + offY - 7);
									}
								}
								
								if (h.state_ == 8 && h.stamina_ < 10000) {
									int drawCapturedGageX = cellXy [0] + offX;
									// homeStayFrame_ / 8 % 2 switches between 0 and 1 every 8
									// frames, so the gauge bobs by one pixel.
									int drawCapturedGageY = cellXy [1] + offY - 12 - h.homeStayFrame_ / 8 % 2 * 1;
									int[] r = apdat_.GetBRectSeb (apdat_.resGame_.seb [21], drawCapturedGageX, drawCapturedGageY, 0);
									
									if (bririlin.unity.math.BririlinMath.CheckHitRect (0, VIEW_Y, VIEW_W, VIEW_H, r [0], r [1], r [2], r [3])) {
										InsertGameObject (GOBJTYPE_GAME, i, cellXy [1] + offY + 22, 21, 0, drawCapturedGageX, drawCapturedGageY);
									}
								}
							}
							
							if (h.fukidashiNo_ != main.AppData.FUKIDASHI.MAX && state_ == STATE_MAIN && normalMode) {
								int balloonX = x + offX;
								int balloonY = y + offY - 16;
								int[] r = apdat_.GetBRectSeb (apdat_.resGame_.seb [AppData.RESGAME_SEB_FUKIDASHI], balloonX, balloonY, ( int )h.fukidashiNo_);
								if (bririlin.unity.math.BririlinMath.CheckHitRect (0, VIEW_Y, VIEW_W, VIEW_H, r [0], r [1], r [2], r [3])) {
									InsertGameObject (GOBJTYPE_FUKIDASHI, i, y + offY + 60, AppData.RESGAME_SEB_FUKIDASHI, ( int )h.fukidashiNo_, balloonX, balloonY);
								}
							}
						}
						
						errLine_ = 14;
						
						//未帰還惑星
						for (int i = 0; i < apdat_.planetData_.Length; i++) {
							PlanetData pd = apdat_.planetData_ [i];
							// Only planets with state_ 0 and a set rescue cell are drawn, and only
							// when that cell's block info is nonzero.
							if (pd.state_ != 0 || (pd.rescueX_ == -1)) {
								continue;
							}
							
							int binfo = apdat_.map_.GetBlockInfo (pd.rescueX_, pd.rescueY_);
							if (binfo == 0) {
								continue;
							}
							
							MapChip core = apdat_.map_.mapchips_ [pd.rescueY_] [pd.rescueX_];
							
							int x = core.drawX_ + 20 + offX;
							int y = core.drawY_ + 10 + offY;
							
							Character chara = apdat_.characters_ [pd.crew_];
							Character vehicle = apdat_.characters_ [pd.vehicle_];
							
							int sub = 4;
							//ビークル描画
							VehicleData vehicleData = apdat_.vehicleData_ [vehicle.resourceId_ % 100];
							// The vehicle uses animMove_[4], or animMove_[1] when [4] is -1.
							// vehicleData is looked up by resourceId_ % 100.
							int sek = vehicleData.animMove_ [4] != -1 ? vehicleData.animMove_ [4] : vehicleData.animMove_ [1];
							int[] r = apdat_.GetBRectSeb (apdat_.resVehicle_.seb [sek], x, y, 0);
							if (bririlin.unity.math.BririlinMath.CheckHitRect (0, VIEW_Y, VIEW_W, VIEW_H, r [0], r [1], r [2], r [3])) {
								InsertGameObject (GOBJTYPE_CHARA, vehicle.id_, y + 3, vehicleData.animMove_ [4] != -1 ? vehicleData.animMove_ [4] : vehicleData.animMove_ [1], 0, x, y);
							}
							//キャラ描画
							if (frame_ % 80 < 20) {
								sek = chara.GetDefaultMotionSeb (0);
							} else {
								sek = chara.GetDefaultMotionSeb (1);
							}

							r = apdat_.GetBRectSeb (apdat_.resBBody_.seb [sek], x + sub * 2, y + sub * 1 + 2, 0);
							if (bririlin.unity.math.BririlinMath.CheckHitRect (0, VIEW_Y, VIEW_W, VIEW_H, r [0], r [1], r [2], r [3])) {
								InsertGameObject (GOBJTYPE_CHARA, chara.id_, y + sub * 1 + 2 + 3, sek, 0, x + sub * 2, y + sub * 1 + 2);
							}
						}
						
						errLine_ = 15;
					
						//フォーカスチップ
						bool showFocus = cur != null;
						if (showFocus) {
							if (state_ == STATE_MAIN) {
								// In STATE_MAIN the focus is hidden over block-info-2 cells whose
								// model lacks flag bit 4.
								if (apdat_.map_.GetBlockInfo (cel [0], cel [1]) == 2 && curModel != null && !bririlin.unity.util.BitUtil.Check (curModel.flag_, 4)) {
									showFocus = false;
								}
							} else if (state_ == STATE_BUILD) {
								// The build preview blinks on a 20-frame cycle. The ghost sprite
								// shows for the low part of the cycle and the focus cursor drawn below
								// for the rest, so the two never show together.
								constructBlinkWait_ = (constructBlinkWait_ + 1) % 20;
								
								if (constructBlinkWait_ < 10) {
									// This is the isometric projection, x = (cx - cy) * 20 and y =
									// (cx + cy) * 10. For example, cell (3, 1) maps to (40, 40)
									// before offsets.
									int bdispx = cel [0] * 20 - cel [1] * 20;
									int bdispy = cel [1] * 10 + cel [0] * 10;
									int bx = bdispx + offX;
									int by = bdispy + offY;
									
									ChipModel model = apdat_.chipModels_ [buildNo_];
									
									InsertGameObject (GOBJTYPE_MAPCHIP, cel [1] * 100 + cel [0],
										by + 10, model.seb_, model.frame_, bx, by);
								}
							}
						}
						
						errLine_ = 16;
					
						//道路ガイド
						if (apdat_.save_ .ints [AppData.SAVEI_BUILD_HINT] == 1) {
							if (state_ == STATE_BUILD || 
							    (state_ == STATE_BUILD_ROAD && buildRoadStartX_ == -1) ||
							    (state_ == STATE_DESTRUCT && buildRoadStartX_ == -1)) {
								// The same projection is applied step by step: each row starts at
								// (-yi * 20, yi * 10), and each column adds (20, 10).
								// buildPermissions_ must have the same shape as the chip grid.
								for (int yi = 0; yi < chips.Length; yi++) {
									int bdispx = 0 - yi * 20;
									int bdispy = 0 + yi * 10;
									
									for (int xi = 0; xi < chips [yi].Length; xi++) {
										
										if (buildPermissions_ [yi] [xi]) {
											int[] r = apdat_.GetBRectSeb (apdat_.resGame_.seb [AppData.RESGAME_SEB_BUILD_ENABLE], bdispx + offX, bdispy + offY, 0);
											if (bririlin.unity.math.BririlinMath.CheckHitRect (0, VIEW_Y, VIEW_W, VIEW_H, r [0], r [1], r [2], r [3])) {
												InsertGameObject (GOBJTYPE_GAME, yi * 100 + xi, bdispy + offY + 10, AppData.RESGAME_SEB_BUILD_ENABLE, 0, bdispx + offX, bdispy + offY);
											}
										}
										
										bdispx += 20;
										bdispy += 10;
									}
								}
							}
						}
						
						errLine_ = 17;
						//特殊モードチップ
						int[] saves = apdat_.save_.ints;
						// The rocket is drawn only in modes 1 and 3, at the first chip registered
						// under CHIP_BASE.
						if (saves [AppData.SAVEI_ROCKET_MODE] == 1 || saves [AppData.SAVEI_ROCKET_MODE] == 3) {
							
							MapChip mc = ( MapChip )apdat_.map_.modelTable_ [AppData.CHIP_BASE].FirstElement ();
							
							// Saved positions are stored as fixed point scaled by 10000.
							// SAVEI_ROCKET_HEIGHT is a height taken off the y value; for example
							// 250000 gives 25 pixels.
							int x = saves [AppData.SAVEI_ROCKET_X] / 10000 + offX;
							int y = (saves [AppData.SAVEI_ROCKET_Y] - saves [AppData.SAVEI_ROCKET_HEIGHT]) / 10000 + offY;
							int z = saves [AppData.SAVEI_ROCKET_Y] / 10000 + offY + 10;
							
							int seb = -1;
							// The scan keeps the seb of the last chip model whose id is CHIP_BASE,
							// and leaves -1 if there is none.
							for (int i = 0; i < apdat_.chipModels_.Length; i++) {
								if (apdat_.chipModels_ [i] == null) {
									continue;
								}
								
								if (apdat_.chipModels_ [i].id_ == AppData.CHIP_BASE) {
									seb = apdat_.chipModels_ [i].seb_;
								}
							}
							InsertGameObject (GOBJTYPE_MAPCHIP, mc.xi_ + mc.yi_ * 100, z + 10,
								seb, 2, x, y);
							
							// Above 200000 height the fire cycles through all of its frames; above
							// 20000 it uses only frames 0 and 1; at or below 20000 no fire is
							// drawn.
							if (saves [AppData.SAVEI_ROCKET_HEIGHT] > 200000) {
								int fireFrame = frame_ % apdat_.resGame_.seb [AppData.RESGAME_SEB_FIRE].GetMaxFrame ();
								InsertGameObject (GOBJTYPE_GAME, 0, z + 1,
									AppData.RESGAME_SEB_FIRE, fireFrame, x + 18, y + 8);
							} else if (saves [AppData.SAVEI_ROCKET_HEIGHT] > 20000) {
								int fireFrame = frame_ % 2;
								InsertGameObject (GOBJTYPE_GAME, 0, z + 1,
									AppData.RESGAME_SEB_FIRE, fireFrame, x + 18, y + 8);
							}
							
							// The three smoke windows cover frames 6 to 15, 7 to 16 and 11 to 20.
							// For example, at frame 10 the first smoke uses d = 2, the second d =
							// 1, and the third is not drawn. The third smoke falls by d * d * 4,
							// which is 36 pixels at d = 3.
							int startFrame = 6;
							if (startFrame <= saves [AppData.SAVEI_ROCKET_FRAME] && saves [AppData.SAVEI_ROCKET_FRAME] < startFrame + 10) {
								// Each range effect runs through its own window of SAVEI_ROCKET_FRAME
								// values. d steps once for every 2 values.
								int d = (saves [AppData.SAVEI_ROCKET_FRAME] - startFrame) / 2;
								InsertGameObject (GOBJTYPE_GAME, 0, z + 11, 
									AppData.RESGAME_SEB_ROCKET_SMOKE, d, mc.drawX_ + 20 + offX - 6 - d * 2, mc.drawY_ + 8 + d * 1 + offY);
								InsertGameObject (GOBJTYPE_GAME, 0, z + 11, 
									AppData.RESGAME_SEB_ROCKET_SMOKE, d, mc.drawX_ + 20 + offX + 6 + d * 2, mc.drawY_ + 9 + d * 1 + offY);
							}
							
							startFrame = 7;
							if (startFrame <= saves [AppData.SAVEI_ROCKET_FRAME] && saves [AppData.SAVEI_ROCKET_FRAME] < startFrame + 10) {
								int d = (saves [AppData.SAVEI_ROCKET_FRAME] - startFrame) / 2;
								InsertGameObject (GOBJTYPE_GAME, 0, z + 11, 
									AppData.RESGAME_SEB_ROCKET_SMOKE, d, x + 18, y + 12 + d * 2);
							}
							
							startFrame = 11;
							if (startFrame <= saves [AppData.SAVEI_ROCKET_FRAME] && saves [AppData.SAVEI_ROCKET_FRAME] < startFrame + 10) {
								int d = (saves [AppData.SAVEI_ROCKET_FRAME] - startFrame) / 2;
								InsertGameObject (GOBJTYPE_GAME, 0, z + 11, 
									AppData.RESGAME_SEB_ROCKET_SMOKE, d, x + 18, y + 14 + d * d * 4);
							}
						}
					
						errLine_ = 18;
						
						//フォーカスチップ
						if (showFocus) {
							// Outside the build states, the cursor tile is queued only while the
							// cursor is shown, quality is 0 and scene mode is off.
							if ((cursorHideWait_ > 0 && apdat_.save_ .ints [AppData.SAVEI_QUALITY] == 0 && normalMode) ||
							    state_ == STATE_DESTRUCT || state_ == STATE_BUILD || state_ == STATE_BUILD_ROAD) {

								int cx = cel [0];
								int cy = cel [1];
	
								if (apdat_.map_.CheckRange (cx, cy)) {
									if (state_ != STATE_BUILD || constructBlinkWait_ >= 10) {
										int seb = AppData.RESGAME_SEB_SELECT;
										if (state_ == STATE_DESTRUCT) {
											seb = AppData.RESGAME_SEB_DESTRUCT;
										}
										
										InsertGameObject (GOBJTYPE_GAME, cy * 100 + cx,
											apdat_.GetIsometricY (cx, cy) + offY + 10 + 10,
											seb, 0,
											apdat_.GetIsometricX (cx, cy) + offX, apdat_.GetIsometricY (cx, cy) + offY);
									}
								}
							}
						}
					
						// Everything queued so far is sorted by depth key and then drawn in one
						// pass. Anything drawn after this line lies on top of all sorted objects.
						Zsort (0);
					
						errLine_ = 19;
						DrawZSortObjects (g);
					
						errLine_ = 20;
						
						errLine_ = 21;
						// When both quality settings are 1, the humans drawn in the first pass are
						// queued and drawn again over the scene with render mode (1, 96, 159). The
						// mode is then set back to 255.
						if (apdat_.save_ .ints [AppData.SAVEI_QUALITY] == 1 && apdat_.save_ .ints [AppData.SAVEI_QUALITY2] == 1) {
							ClearZSortObjects ();
							
							//人間
							for (int i = 0; i < apdat_.humans_.Size (); i++) {
								Human h = ( Human )apdat_.humans_.ElementAt (i);
								
								if (!h.Visible ()) {
									continue;
								}
								
								if (!h.draw_) {
									continue;
								}
								ResourceManager res = h.GetResource ();
								int sek = h.GetSeb ();
								int x = h.GetDrawX ();
								int y = h.GetDrawY ();
								InsertGameObject (GOBJTYPE_HUMAN, i, y + offY - 2, sek, h.frame_ % res.seb [sek].GetMaxFrame (), x + offX, y + offY - ( int )h.h_);
							}
							
							Zsort (0);
							g.SetRenderMode (1, 96, 159);
							DrawZSortObjects (g);
							g.SetRenderMode (0, 255, 0);
						}
						
						errLine_ = 22;
						//閲覧モードでなければ表示
						if (apdat_.save_ .ints [AppData.SAVEI_QUALITY] == 0 || apdat_.save_ .ints [AppData.SAVEI_QUALITY2] == 0) {
							for (int y = 0; y < apdat_.map_.blockInfo_.Length; y++) {
								for (int x = 0; x < apdat_.map_.blockInfo_ [y].Length; x++) {
									int binfo = apdat_.map_.blockInfo_ [y] [x];
									
									if (binfo != 1) {
										continue;
									}
									
									MapChip mc = apdat_.map_.GetMapChipFromBlock (x, y);
									int ox = mc.drawX_ + offX + 20;
									int oy = mc.drawY_ + offY + 30;
									
									int[] rr = apdat_.GetBRectSeb (apdat_.resGame_.seb [AppData.RESGAME_SEB_NOT_EXPLORE], ox, oy, 0);
									if (bririlin.unity.math.BririlinMath.CheckHitRect (0, VIEW_Y, VIEW_W, VIEW_H, rr [0], rr [1], rr [2], rr [3])) {
										apdat_.resGame_.DrawSeb (g, ox, oy, AppData.RESGAME_SEB_NOT_EXPLORE);
									}	
								}
							}
						}
						
						errLine_ = 23;
						if (state_ == STATE_BUILD) {
							int bdispx = cel [0] * 20 - cel [1] * 20;
							int bdispy = cel [1] * 10 + cel [0] * 10;
							int bx = bdispx + offX;
							int by = bdispy + offY;
							
							ChipModel model = apdat_.chipModels_ [buildNo_];
							
							// The remaining count is the number owned minus the number already
							// placed on the map. It is drawn with a "<" prefix next to the build
							// preview.
							int left = apdat_.haveChipModels_ [model.id_] - apdat_.map_.modelTable_ [model.id_].Size ();
							
							if (model.Check (8)) {
								apdat_.DrawNumImage (g, AppData.RESCOM_SEB_NUM18, "<" + left, bx + 40 + 11, by - 14, 2, 4);
							}
						}
					
						errLine_ = 24;
						// showFocus implies that cur is set, so cel is in range here. The select
						// frame is drawn directly only over revealed chips that are not under
						// construction.
						if (showFocus && cursorHideWait_ > 0 && focus_ == null && normalMode) {
							
							int cx = cel [0];
							int cy = cel [1];
							
							MapChip cm = apdat_.map_.mapchips_ [cy] [cx];
							curModel = cm.GetModel ();
							int binfo = apdat_.map_.GetBlockInfo (cx, cy);
							if (binfo == 0 || binfo == 1) {
							} else if (cur.IsConstructing ()) {
							} else if (curModel != null) {
								apdat_.resGame_.DrawSeb (g, apdat_.GetIsometricX (cx, cy) + offX, apdat_.GetIsometricY (cx, cy) + offY, AppData.RESGAME_SEB_SELECT, 0);
							}
						}
					
						errLine_ = 26;
						// Iterating backwards lets RemoveElementAt drop a finished smoke without
						// skipping the next one. Each entry holds {x, y, frame}, and the frame
						// advances once per render.
						for (int i = apdat_.destructSmokes_.Size () - 1; i >= 0; i--) {
							int[] dest = ( int[] )apdat_.destructSmokes_.ElementAt (i);
							apdat_.resGame_.seb [AppData.RESGAME_SEB_DESTRUCT_RUN].DrawFrame (g, dest [0] + offX, dest [1] + offY, apdat_.resGame_.img, dest [2], -1);
							dest [2]++;
							if (dest [2] >= apdat_.resGame_.seb [AppData.RESGAME_SEB_DESTRUCT_RUN].GetMaxFrame ()) {
								apdat_.destructSmokes_.RemoveElementAt (i);
							}
						}
					
						errLine_ = 27;
						if (normalMode) {
							for (int i = 0; i < drawMapChipNum_; i++) {
								MapChip c = drawMapChips_ [i];
								ChipModel model = c.GetModel ();
								int x = c.drawX_ + offX + 20;
								int y = c.drawY_ + offY - 4;
								
								if (model == null) {
									continue;
								}
								
								int plt = c.GetPlantItem ();
								// The bar width is worktime_ * 20 / (plantTime_ * 100) pixels,
								// reaching 20 when worktime_ = plantTime_ * 100. For example,
								// plantTime_ = 3 and worktime_ = 150 give 10 pixels. The bar is
								// shown only when the workshop human is in state 3 or 4 and a
								// plant item exists.
								if (c.Check (50593792) && c.worktime_ > 0) {
									Human hum = apdat_.GetWorkshopHuman (c);
									if (hum == null || ((hum.state_ != 4 && hum.state_ != 3) || plt == -1)) {
										continue;
									}
									
									int gx = x - 12;
									int gy = y - 2;
									if (bririlin.unity.math.BririlinMath.CheckHitRect (0, VIEW_Y, VIEW_W, VIEW_H, gx, gy, 24, 6)) {
										apdat_.resGame_.DrawSeb (g, gx, gy, AppData.RESGAME_SEB_BAR);
										g.SetColor (bririlin.unity.ui.Graphics.GetColorOfRGB (27, 255, 115));
										g.FillRect (gx + 2, gy + 2, c.worktime_ * 20 / (apdat_.itemData_ [plt].plantTime_ * 100), 2);
									}
								} else {
									if (c.Check (2048)) {
										continue;
									} else if (c.Check (4194304)) {
										//ゲージ
										Human hum = apdat_.GetHuman (c.xi_, c.yi_, 4, 6);
										if (hum != null) {
											PlanetData planet = apdat_.planetData_ [hum.GetCharacter ().hometown_];
											int gx = x - 12;
											int gy = y - 2;
											if (bririlin.unity.math.BririlinMath.CheckHitRect (0, VIEW_Y, VIEW_W, VIEW_H, gx, gy, 24, 6)) {
												apdat_.resGame_.DrawSeb (g, gx, gy, AppData.RESGAME_SEB_BAR);
												g.SetColor (bririlin.unity.ui.Graphics.GetColorOfRGB (27, 255, 115));
												// The friendship bar uses the same scale: a 20-pixel
												// width for the full decimal maximum.
												g.FillRect (gx + 2, gy + 2, planet.decimalFriendship_ * 20 / (planet.GetFriendshipDecimalMax () * 100), 2);
											}
										}
									} else {
										continue;
									}
								}
							}
						}
						
						errLine_ = 28;
						
						errLine_ = 29;
						//道路構築
						if (state_ == STATE_BUILD_ROAD || (state_ == STATE_DESTRUCT && buildRoadStartX_ != -1)) {
							Vector roads = GetBuildRoadList ();
							for (int i = 0; i < roads.Size (); i++) {
								int[] road = ( int[] )roads.ElementAt (i);
								
								MapChip m = apdat_.map_.mapchips_ [road [1]] [road [0]];
								int bsx = m.drawX_ + offX;
								int bsy = m.drawY_ + offY;
								
								int[] rr = apdat_.GetBRectSeb (apdat_.resGame_.seb [AppData.RESGAME_SEB_ROAD], bsx, bsy, 0);
								if (bririlin.unity.math.BririlinMath.CheckHitRect (0, VIEW_Y, VIEW_W, VIEW_H, rr [0], rr [1], rr [2], rr [3])) {
									apdat_.resGame_.seb [AppData.RESGAME_SEB_ROAD].DrawFrame (g, bsx, bsy, apdat_.resGame_.img, road [2], -1);
								}
							}
						}
					
						errLine_ = 30;
						//描画済みフラグをリセット
						for (int i = 0; i < drawMapChipNum_; i++) {
							drawMapChips_ [i].draw_ = false;
						}
					
						//エフェクト
						if (normalMode) {
							apdat_.DrawEffect (g, -offX, -offY);
						}
					
						errLine_ = 31;
						if ((apdat_.IsTopForm (this)) && cursorHideWait_ > 0 && !trackingFocus_ && normalMode) {
							if (focus_ != null) {
								apdat_.resCom_.DrawSeb (g, ( int )focus_.x_ + offX, ( int )(focus_.y_ - 16 - focus_.h_ + offY), AppData.RESCOM_SEB_FINGER_D);
							}
							
							int cx = cel [0];
							int cy = cel [1];
							
							int sek = 0;
							if (state_ == STATE_BUILD || state_ == STATE_DESTRUCT || state_ == STATE_BUILD_ROAD || state_ == STATE_DESTRUCT) {
								// isOut is tested first, so the buildPermissions_ lookup never
								// runs for cells outside the map.
								if (isOut || !buildPermissions_ [cy] [cx]) {
									sek = 1;
								}
							}
							
							if (state_ == STATE_MAIN) {
								bool hanto = false;
								if (!isOut) {
									if (apdat_.map_.GetBlockInfo (cx, cy) == 1) {
										hanto = true;
									}
									if (apdat_.map_.GetBlockInfo (cx, cy) == 2 && apdat_.map_.mapchips_ [cy] [cx].Check (1048576) && bririlin.unity.util.BitUtil.Check (apdat_.save_ .ints [AppData.SAVEI_FLAG], AppData.FLAG_EXPLORE)) {
										hanto = true;
									}
								}
								
								if (hanto) {
									sek = 2;
								}
							}
							
							// While buildEffectWait_ is positive in STATE_BUILD, the cursor is
							// forced back to variant 0.
							if (state_ == STATE_BUILD && buildEffectWait_ > 0) {
								sek = 0;
							}
							
							// The cursor position is read from the save data in map coordinates,
							// and variant sek selects 0 (normal), 1 (blocked) or 2.
							apdat_.resCom_.DrawSeb (g, apdat_.save_ .ints [AppData.SAVEI_CURSOR_X] + offX, apdat_.save_ .ints [AppData.SAVEI_CURSOR_Y] + offY, AppData.RESCOM_SEB_CURSOR, sek);
						}
					
						errLine_ = 32;
						Seb.ClearClip ();
						g.ClearClip ();
					} finally {
						// Restores the outer view size even if drawing throws. The outer finally
						// restores it once more.
						VIEW_W = saveViewW;
						VIEW_H = saveViewH;
					}
				
				}
			
				// For map states the inner finally has already restored the saved size. For other
				// states VIEW_W and VIEW_H still hold the game-area values here.
				g.SetClip (0f, 24f, VIEW_W, VIEW_H);
			
				errLine_ = 33;
			} finally {
				VIEW_W = saveViewW;
				VIEW_H = saveViewH;
			}
			// Every path that reaches this line reports the frame as drawn.
			return true;
		}
	}
}
