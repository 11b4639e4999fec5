/*
 * Handles per-frame cursor and camera movement and draws the top status bar and map chips for the
 * game form. MoveCursor turns held keys, or touches near the view edges in the build,
 * road-building and destruct states, into a step. The step grows with how long the press has
 * lasted. When nothing is pressed, leftover touch camera speed keeps coasting and decays on each
 * call, moving either the saved cursor or the camera. UpdateOffscreenTopBar stretches one bar
 * sprite across the view width and draws the date, season, time marker and money on it.
 * DrawMapChip marks chips in the visible billboard cells, then renders the chips with translucency
 * and border edges. Draw refreshes the view size and clamps the scale before handing off to _draw.
 */
using java.lang;
using java.util;
using data;
using main;
using bririlin.unity.m3d4.util3d;
using bririlin.unity.util;
using bririlin.unity.ui;
using bririlin.common.cfg;
using bririlin.unity.form;

namespace form {

public partial class GameForm : MyFormBase
{
    /// <summary>
    /// Returns true while coasting camera speed remains. Otherwise it returns whether the saved
    /// cursor position changed. It also keeps cursorHideWait_ in step with that result.
    /// </summary>
    public bool MoveCursor()
	{
	    int dx = 0;
	    int dy = 0;
	    
	    // The step size grows with cursorPressCnt_. Up to 3 calls it is 3 (diagonal 4), up to 20
	    // it is 6 (8), and beyond that 12 (10).
	    int speed;
	    int speed_s;
		if (cursorPressCnt_ <= 3) {
			speed = 3;
			speed_s = 4;
		} else if (cursorPressCnt_ <= 20) {
			speed = 6;
			speed_s = 8;
		} else {
			speed = 12;
			speed_s = 10;
		}
		bool uptouch = canvas_.CheckKeyState(131072);
		bool lowtouch = canvas_.CheckKeyState(524288);
		bool lefttouch = canvas_.CheckKeyState(65536);
		bool righttouch = canvas_.CheckKeyState(262144);
		bool fromtouch = false;
		// Edge touches count only when no direction key is held, in the build-type states, during
		// a touch drag that is not building track. The top uses a fixed y below 48, and the other
		// edges use 24-pixel margins, with the bottom margin measured from the view height minus
		// 22.
		if (!lefttouch && !lowtouch && !righttouch && !uptouch) {
			if (state_ == STATE_BUILD || state_ == STATE_BUILD_ROAD || state_ == STATE_DESTRUCT) {
				if (view_.CheckFirstTouch(17) && !this.isBuildTrack_ && this.touchBuildDrag_) {
					int x = view_.lastTouchX;
					int y = view_.lastTouchY;
					int w = VIEW_W;
					int h = VIEW_H - 22;
					if (y < 48) {
						uptouch = true;
					}
					if (x > VIEW_X + w - 24) {
						righttouch = true;
					}
					if (y > VIEW_Y + h - 24) {
						lowtouch = true;
					}
					if (x < VIEW_X + 24) {
						lefttouch = true;
					}
					fromtouch = (uptouch || righttouch || lowtouch || lefttouch);
				}
			}
		}
		// Diagonals are checked first so two flags combine. A diagonal moves speed_s in x and half
		// of it in y: speed_s 8 gives dx 8 and dy 4. If opposite flags are both set, up wins over
		// low and right wins over left.
		if (righttouch && uptouch) {
			dx = speed_s / 1;
			dy = -speed_s / 2;
		} else if (righttouch && lowtouch) {
			dx = speed_s / 1;
			dy = speed_s / 2;
		} else if (lefttouch && uptouch) {
			dx = -speed_s / 1;
			dy = -speed_s / 2;
		} else if (lefttouch && lowtouch) {
			dx = -speed_s / 1;
			dy = speed_s / 2;
		} else if (uptouch) {
			dy = -speed;
		} else if (lowtouch) {
			dy = speed;
		} else if (righttouch) {
			dx = speed;
		} else if (lefttouch) {
			dx = -speed;
		}
		int oldX = apdat_.save_.ints[AppData.SAVEI_CURSOR_X];
		int oldY = apdat_.save_.ints[AppData.SAVEI_CURSOR_Y];
		// With no input, the press count resets. Speed is added to the touchCameraDecimal_
		// accumulator, then divided by 1.75, and x or z below 0.5 snap to zero. Only the integer
		// part of the accumulator is applied and subtracted, so fractions carry over. Example:
		// speed x 3.5 gives dx 3, keeps 0.5, and the speed becomes 2.0.
		if (dx == 0 && dy == 0) {
			this.cursorPressCnt_ = 0;
			if (this.touchCameraSpeed_.GetX() != 0f || this.touchCameraSpeed_.GetZ() != 0f) {
				this.touchCameraDecimal_.Add(this.touchCameraSpeed_);
				this.touchCameraSpeed_.Set(this.touchCameraSpeed_.GetX() / 1.75f, this.touchCameraSpeed_.GetY() / 1.75f, this.touchCameraSpeed_.GetZ() / 1.75f);
				if (JMath.Abs(this.touchCameraSpeed_.GetX()) < 0.5f) {
					this.touchCameraSpeed_.SetX(0f);
				}
				if (JMath.Abs(this.touchCameraSpeed_.GetZ()) < 0.5f) {
					this.touchCameraSpeed_.SetZ(0f);
				}
				dx = (int)this.touchCameraDecimal_.GetX();
				dy = (int)this.touchCameraDecimal_.GetZ();
				this.touchCameraDecimal_.Add(-dx, 0f, -dy);
				if (this.state_ == STATE_BUILD || this.state_ == STATE_BUILD_ROAD || this.state_ == STATE_DESTRUCT) {
					this.SetCursor(this.apdat_.save_.ints[AppData.SAVEI_CURSOR_X] + dx, this.apdat_.save_.ints[AppData.SAVEI_CURSOR_Y] + dy);
				} else {
					this.SetCameraPosition(this.camX_ + dx, this.camY_ + dy);
				}
				// Once coasting stops, the hide wait restarts. While it continues in the main or
				// catch states, the wait is zeroed. This branch returns before the moved check
				// below.
				if (this.touchCameraSpeed_.GetX() == 0f && this.touchCameraSpeed_.GetZ() == 0f) {
					this.cursorHideWait_ = CURSOR_HIDE_WAIT;
				} else if (this.state_ == STATE_MAIN || this.state_ == STATE_CATCH) {
					this.cursorHideWait_ = 0;
				}
				return true;
			}
		} else {
			this.cursorPressCnt_++;
			// An edge-touch scroll moves the cursor and the camera together by the same step. The
			// cursor is clamped to the map view rectangle less 6, and the camera so the game area
			// stays inside it. Key input goes through SetCursor instead.
			if (fromtouch)
			{
			    game.Map map = this.apdat_.map_;
				int right = map.viewX_ + map.viewW_;
				int bottom = map.viewY_ + map.viewH_;
				this.apdat_.save_.ints[AppData.SAVEI_CURSOR_X] = AppData.Clamp(this.apdat_.save_.ints[AppData.SAVEI_CURSOR_X] + dx, map.viewX_, right - 6);
				this.apdat_.save_.ints[AppData.SAVEI_CURSOR_Y] = AppData.Clamp(this.apdat_.save_.ints[AppData.SAVEI_CURSOR_Y] + dy, map.viewY_, bottom - 6);
				this.camX_ = AppData.Clamp(this.camX_ + dx, map.viewX_, right - this.GetGameWidth());
				this.camY_ = AppData.ClampMin(this.camY_ + dy, map.viewY_);
				this.camY_ = AppData.ClampMax(this.camY_, bottom - this.GetGameHeight());
			} else {
				SetCursor(apdat_.save_.ints[AppData.SAVEI_CURSOR_X] + dx, apdat_.save_.ints[AppData.SAVEI_CURSOR_Y] + dy);
			}
			// Any direct input cancels coasting.
			this.touchCameraSpeed_.Set(0f, 0f, 0f);
		}
		bool moved = oldX != this.apdat_.save_.ints[AppData.SAVEI_CURSOR_X] || oldY != this.apdat_.save_.ints[AppData.SAVEI_CURSOR_Y];
		if (moved) {
			this.cursorHideWait_ = CURSOR_HIDE_WAIT;
		} else {
			// The hide wait counts down by one per still call and stops at 0.
			this.cursorHideWait_ = AppData.ClampMin(this.cursorHideWait_ - 1, 0);
		}
		return moved;
	}

    private void Control()
    {
    }

    /// <summary>
    /// The bar background comes from frame 0 of seb[5]. The first 122 pixels are copied as-is. The
    /// slice from 122 to width minus 7 is tiled until the game width is filled, and the last 7
    /// pixels cap the right end.
    /// </summary>
    public void UpdateOffscreenTopBar(Graphics g) {
		int[] sprite = this.apdat_.resCom_.seb[5].GetSprite(0, 0);
		bririlin.unity.ui.Image image = this.apdat_.resCom_.img[sprite[1]];
		g.DrawImage(image, 0f, 0f, 0, 0, 122, sprite[5]);
		int x = 122;
		while (x < this.view_.GetGameWidth()) {
			// Each tile is at least 1 pixel wide, so the loop always ends. Example: sprite width
			// 200 gives 71-pixel tiles, and the last tile is cut to the remaining width.
			int width = AppData.Clamp(sprite[4] - 7 - 122, 1, this.view_.GetGameWidth() - x);
			g.DrawImage(image, x, 0f, 122, 0, width, sprite[5]);
			x += width;
		}
		g.DrawImage(image, this.view_.GetGameWidth() - 7, 0f, sprite[4] - 7, 0, 7, sprite[5]);
		bririlin.unity.ui.Font font = g.GetFont(null);
		// Outside Japanese mode, this runs when the shown year (stored year plus 1) reaches 100
		// while offYear_ plus 1 is still below 100. The cached off values are set to -1, and the
		// background is redrawn with a 26-pixel left part and a 2-pixel right cap.
		if (!MyFormBase.Jp() && this.offYear_ != this.apdat_.save_.ints[AppData.SAVEI_YEAR] && this.offYear_ + 1 < 100 && 100 <= this.apdat_.save_.ints[AppData.SAVEI_YEAR] + 1) {
			this.offYear_ = -1;
			this.offMonth_ = -1;
			this.offHour_ = -1;
			this.offMoney_ = -1L;
			this.offSeason_ = -1;
			g.DrawImage(image, 0f, 0f, 0, 0, 26, sprite[5]);
			int x2 = 26;
			while (x2 < this.view_.GetGameWidth()) {
				int width2 = AppData.Clamp(sprite[4] - 2 - 26, 1, this.view_.GetGameWidth() - x2);
				g.DrawImage(image, x2, 0f, 26, 0, width2, sprite[5]);
				x2 += width2;
			}
			g.DrawImage(image, this.view_.GetGameWidth() - 2, 0f, sprite[4] - 2, 0, 2, sprite[5]);
		}
		int moneyShift = 0;
		// Three-digit years outside Japanese mode narrow the money background by 10 pixels.
		if (!MyFormBase.Jp() && 100 <= this.apdat_.save_.ints[AppData.SAVEI_YEAR] + 1) {
			moneyShift = 10;
		}
		g.DrawImage(image, 4f, 4f, 4, 4, 122, 16);
		this.apdat_.resCom_.seb[AppData.RESCOM_SEB_SEASON].DrawFrame(g, 3f, 3f, this.apdat_.resCom_.img, this.apdat_.GetSeason(this.apdat_.save_.ints[AppData.SAVEI_MONTH]), -1);
		g.SetColor(Graphics.GetColorOfRGB(30, 8, 146));
		// Year, month and week are stored zero-based and shown plus 1. Year and month are padded
		// to two characters, and the values are joined by tabs to fill the localized pattern.
		string text = MyFormBase.LT("<0>年<1>月<2>週", StringUtil.FormatString(JString.ValueOf(this.apdat_.save_.ints[AppData.SAVEI_YEAR] + 1), 2, ' ') + "\t" + StringUtil.FormatString(JString.ValueOf(this.apdat_.save_.ints[AppData.SAVEI_MONTH] + 1), 2, ' ', false) + "\t" + JString.ValueOf(this.apdat_.save_.ints[AppData.SAVEI_WEEK] + 1));
		g.DrawString(text, 104f, 6f, 4);
		// The integer math runs left to right: time 43200 gives 7*43200/86400 = 3, then 3*2 = 6,
		// so y is 5+6-1 = 10.
		this.apdat_.resCom_.DrawSeb(g, 109f, 5 + 7 * this.apdat_.save_.ints[AppData.SAVEI_TIME] / 86400 * 2 - 1, AppData.RESCOM_SEB_TIMECOUNT);
		g.DrawImage(image, this.view_.GetGameWidth() - 7 - 100 + moneyShift, 4f, 122, 4, 100 - moneyShift, 16);
		// Negative money is drawn in red.
		if (this.apdat_.save_.lngs[AppData.SAVEL_MONEY] >= 0L) {
			g.SetColor(Graphics.GetColorOfRGB(30, 8, 146));
		} else {
			g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
		}
		string moneyText = MyFormBase.YEN("万円", this.apdat_.save_.lngs[AppData.SAVEL_MONEY]);
		// The money text is right-aligned 8 pixels from the edge, using the measured string width.
		g.DrawString(moneyText, this.view_.GetGameWidth() - 8 - font.StringWidthF(moneyText), 6f);
	}

	public void UpdateOffscreenBottomBar() {
	}

    /// <summary>
    /// Cells are 20 pixels, offset by bbViewOffset. The first pass flags draw_ on every chip listed
    /// in the cells the rectangle covers, and skips indices outside bbViewList. The second pass
    /// visits every chip, clears draw_, and draws chips whose block info is not 0.
    /// </summary>
    public void DrawMapChip(Graphics g,int cx,int cy,int cw,int ch) {
		bool showBorder = this.apdat_.save_.ints[AppData.SAVEI_QUALITY2] == 1;
		game.MapChip[][] mapchips = this.apdat_.map_.mapchips_;
		// Example: offset 30, cx 0 and cw 100 give startX 1 and countX 130/20 - 1 + 1 = 6.
		int startX = (this.apdat_.map_.bbViewOffsetX_ + cx) / 20;
		int startY = (this.apdat_.map_.bbViewOffsetY_ + cy - VIEW_Y) / 20;
		int countX = (this.apdat_.map_.bbViewOffsetX_ + cw) / 20 - startX + 1;
		int countY = (this.apdat_.map_.bbViewOffsetY_ + ch - VIEW_Y) / 20 - startY + 1;
		Vector[][] bbViewList = this.apdat_.map_.bbViewList_;
		for (int i = 0; i < countY; i++) {
			for (int j = 0; j < countX; j++) {
				int bx = startX + j;
				int by = startY + i;
				if (by >= 0) {
					if (bbViewList.Length > by) {
						if (bx >= 0) {
							if (bbViewList[by].Length > bx) {
								Vector vector = bbViewList[by][bx];
								for (int k = 0; k < vector.Size(); k++) {
									game.MapChip mapChip = (game.MapChip)vector.ElementAt(k);
									mapChip.draw_ = true;
								}
							}
						}
					}
				}
			}
		}
		for (int row = 0; row < mapchips.Length; row++) {
			for (int col = 0; col < mapchips[row].Length; col++) {
				mapchips[row][col].draw_ = false;
				game.MapChip chip = mapchips[row][col];
				ChipModel model = chip.GetModel();
				int drawX = chip.drawX_;
				int drawY = chip.drawY_;
				int blockInfo = this.apdat_.map_.GetBlockInfo(col, row);
				if (blockInfo != 0) {
					if (!chip.IsConstructing()) {
						if (model != null) {
							bririlin.unity.ui.ResourceManager chipResource = this.GetChipResource(model);
							bririlin.unity.ui.Seb chipSeb = this.GetChipSeb(model);
							int[] rect = this.apdat_.GetBRectSeb(chipSeb, drawX, drawY, chip.GetFrame());
							// A chip is translucent when its block info is 1 or it is not in
							// findMapChips_. Either quality setting at 0 turns this off. Alpha 128
							// is restored to 255 after the chip draws, and only models with flag
							// bit 2 are drawn.
							bool translucent = blockInfo == 1 || !this.apdat_.map_.findMapChips_[row][col];
							if (this.apdat_.save_.ints[AppData.SAVEI_QUALITY] == 0 || this.apdat_.save_.ints[AppData.SAVEI_QUALITY2] == 0) {
								translucent = false;
							}
							if (translucent) {
								g.SetRenderMode(0, 128, 0);
							}
							if (BitUtil.Check(model.flag_, 2)) {
								chipSeb.DrawFrame(g, drawX, drawY, chipResource.img, chip.GetFrame(), -1);
							}
							if (translucent) {
								g.SetRenderMode(0, 255, 0);
							}
						}
					}
					// With QUALITY2 at 1, a border frame is drawn on chips in the last row or
					// column, or whose lower or right neighbour has model id -1 or block info 0.
					// The border is half-alpha unless block info is 2.
					if (showBorder) {
						bool edge = row == mapchips.Length - 1 || col == mapchips[row].Length - 1;
						if (row + 1 < mapchips.Length) {
							if (mapchips[row + 1][col].GetModelId() == -1 || this.apdat_.map_.GetBlockInfo(col, row + 1) == 0) {
								edge = true;
							}
						}
						if (col + 1 < mapchips[row].Length) {
							if (mapchips[row][col + 1].GetModelId() == -1 || this.apdat_.map_.GetBlockInfo(col + 1, row) == 0) {
								edge = true;
							}
						}
						if (edge) {
							int[] edgeRect = this.apdat_.GetBRectSeb(this.apdat_.resGame_.seb[4], drawX, drawY, 0);
							if (blockInfo != 2) {
								g.SetRenderMode(0, 128, 0);
							}
							this.apdat_.resGame_.seb[4].DrawFrame(g, drawX, drawY, this.apdat_.resGame_.img, 0, -1);
							if (blockInfo != 2) {
								g.SetRenderMode(0, 255, 0);
							}
						}
					}
				}
			}
		}
	}

    // 描画
    public override void Draw(Graphics g)
    {
		VIEW_W = view_.GetGameWidth();
		VIEW_H = view_.GetGameHeight() - VIEW_Y;
		errFunc_ = 2;
	    errLine_ = 0;
		// The scale may exceed the maximum by PINCH_SCALE_PADDING. SetScale is called only when
		// clamping changed it.
		int scale = AppData.Clamp(scale_, GetScaleMin(), GetScaleMax() + PINCH_SCALE_PADDING);
		if (scale != scale_) {
			SetScale(scale);
		}
		this._draw(g);
	    // In debug builds this only sets a red drawing colour.
	    if (Config.DEBUG && Config.SHOW_FPS && Config.SHOW_DEBUG && !formMan_.IsPause()) {
	    	g.SetColor(Graphics.GetColorOfRGB(0xff, 0, 0));
	    }
	    // errFunc_ and errLine_ mark the draw phase as 2 and 0 while _draw runs, then reset to -1
	    // afterwards.
	    errFunc_ = -1;
    }
    
    public void ResetOffscreenImage() {
    	ResetOffscreen();
    }
}
}
