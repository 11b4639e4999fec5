/*
 * Renders the battle screen for each of its states: the live battle, the two rank editors, and the
 * step from ranks to battle. BattleDraw temporarily replaces the static VIEW_W and VIEW_H with the
 * view's game size. It then lays down a shared background, window frame and field banner, and
 * draws the field, tiling extra copies sideways when the view is wider than the 240-pixel base
 * layout. Humans, bullets, effects and editor units are queued with InsertGameObject after
 * ClearZSortObjects, ordered by Zsort and drawn by DrawZSortObjects. Anything drawn directly on g
 * before that call therefore lies beneath them, and anything drawn after sits on top. The proc
 * counter marks how far drawing got and is folded into the rethrown exception message.
 */
using System;
using java;
using bririlin.unity;
using bririlin.unity.graphics;
using bririlin.unity.graph;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using game;
using data;
using JString = java.lang.JString;
using StringEx = java.lang.StringEx;

namespace form
{
	/** ゲーム画面のForm */
	public partial class GameForm : MyFormBase
	{
		/// <summary>
		/// Draws whatever state_ holds. Fades and cursor bobbing come from frame_, and the result
		/// banner from battleResultFrame_. The skill-icon timer is advanced by this method itself,
		/// so drawing also moves that timer.
		/// </summary>
		private void BattleDraw(Graphics g)
		{
			MeshManager mm = g.GetMeshManager();
			mm.SetDepth(0, false);
			
			// VIEW_W and VIEW_H are static and are overwritten below with the view's game size.
			// The saved values are restored in the finally block, so callers see them unchanged
			// even when drawing throws.
			int saveViewW = VIEW_W;
			int saveViewH = VIEW_H;
			
			// proc is raised as drawing advances so the rethrown exception names the stage that
			// failed. The values are markers only and are not all in sequence: 1034 and 1035 sit
			// between 33 and 34.
			int proc = 0;
			try
			{
				form.GameForm.VIEW_W = view_.GetGameWidth();
				form.GameForm.VIEW_H = view_.GetGameHeight();

				proc = 1;
				// Dark fill over the whole view, then a lighter fill over its top half.
				g.SetColor(Graphics.GetColorOfRGB(7, 23, 34));
				g.FillRect(0, 0, VIEW_W, VIEW_H); 
				
				g.SetColor(Graphics.GetColorOfRGB(34, 94, 141));
				g.FillRect(0, 0, VIEW_W, VIEW_H / 2);
				
				// ox and oy center the 240x240 base layout in the view; for a 400x240 view, ox is
				// 80 and oy is 0. Everything after SetOrigin(ox, oy) is drawn in those base
				// coordinates.
				int ox = (view_.GetGameWidth() - 240) / 2;
				int oy = (view_.GetGameHeight() - 240) / 2;
				
				g.SetOrigin(0, oy);
				double vw = VIEW_W / 240F;
				// With the origin shifted only vertically, this window image is stretched across
				// the full view width.
				apdat_.DrawSebScale(g, 0, 0, VIEW_W, -1, apdat_.resBattle_.seb[AppData.RESBATTLE_SEB_WND], 0, -1, -1, -1, -1);

				// The window at y 146 is drawn at the left edge. On wider views a second copy is
				// pinned to the right edge, and a strip inset 12 pixels on each side is stretched
				// between them.
				apdat_.resBattle_.DrawSeb(g, (float)0, (float)146, AppData.RESBATTLE_SEB_WND, 1);
				if (VIEW_W > 240)
				{
					apdat_.resBattle_.DrawSeb(g, (float)(VIEW_W - 240), (float)146, AppData.RESBATTLE_SEB_WND, 1);
					apdat_.DrawSebScale(g, 12, 146, VIEW_W - 24, -1, apdat_.resBattle_.seb[AppData.RESBATTLE_SEB_WND], 1, 12, -1, 108, -1);
				}
				g.SetOrigin(ox, oy);
				proc = 2;
				
				//戦場名の描画
				String name = battleField_.name_;
				// An unnamed field falls back to its parent exploration place's name, and stays
				// empty when there is no parent. If the field passes Check(1), a floor suffix is
				// appended showing the saved infinity level plus one, so level 0 reads as floor 1.
				if (StringEx.Length(name) == 0 && apdat_.exploreData_[battleExplore_].parent_ != null)
				{
					name = apdat_.exploreData_[battleExplore_].parent_.GetPlaceName();
				}
				if (battleField_.Check(1))
				{
					name += " " + StringUtil.Replace(LT("<0>階"), "<0>", JString.ValueOf(apdat_.save_.ints[AppData.SAVEI_INFINITY_LEVEL] + 1));
				}
				g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
				// Centered at x 120, the middle of the base layout.
				g.DrawString("- " + name + " -", 240 / 2, 12, Graphics.HCENTER);

				proc = 3;
				if (state_ == STATE_BATTLE)
				{
				proc = 4;
					// Live battle header: side icons first, then the soldier and enemy counts
					// right-aligned at x 35 and 215. The extra label images are drawn only when
					// Jp() is true.
					apdat_.resBattle_.DrawSeb(g, (float)7, (float)163, AppData.RESBATTLE_SEB_CHARA, 0);
					apdat_.resBattle_.DrawSeb(g, (float)233, (float)163, AppData.RESBATTLE_SEB_CHARA, 1);
				proc = 5;
					if (Jp())
					{
						apdat_.resBattle_.DrawSeb(g, (float)37, (float)155, AppData.RESBATTLE_SEB_NIN, 0);
						apdat_.resBattle_.DrawSeb(g, (float)217, (float)155, AppData.RESBATTLE_SEB_NIN, 0);
					}
				proc = 6;
					apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM15, JString.ValueOf(apdat_.soldiers_.Size()), 35, 151, 0,
							Graphics.RIGHT);
					apdat_.DrawNumImage(g, AppData.RESCOM_SEB_NUM15, JString.ValueOf(apdat_.enemies_.Size()), 215, 151, 0,
							Graphics.RIGHT);
 					
					//最近の4行を表示する。
				proc = 7;					
					// s is the index of the first of the last four log lines. For 7 entries s is
					// 3, so entries 3 to 6 show; with 4 or fewer s stays 0 and the t check skips
					// the empty rows.
					int s = 0;
					if (apdat_.battleLog_.Size() > 4)
					{
						s = apdat_.battleLog_.Size() - 4;
					}
					if (s < 0) { s = 0; }

					proc = 8;
					for (int i = 0; i < 4; ++i)
					{
						int t = i + s;
						if (t >= apdat_.battleLog_.Size()) continue;

						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
						// Each log line sits 14 pixels below the previous one, starting at y 176.
						g.DrawString2(LF("10,,+1"), (String)apdat_.battleLog_.ElementAt(t), 240 / 2, 176 + i * 14, Graphics.HCENTER);
					}
				proc = 9;
				}

				proc = 10;

				//戦場

				proc = 11;
				/* 戦場拡張パターンの描画 */

 				if (state_ == STATE_RANKS_EDIT || state_ == STATE_RANKS_CHANGE || state_ == STATE_RANKS_ENEMY)
				{
					// The rank states stretch the field image to 480x100 and shift it left by
					// BATTLE_OFS_X. The live battle instead draws it unscaled, 240 wide, from x 0.
					apdat_.DrawSebScale(g, -BATTLE_OFS_X, 46, 480, 100, apdat_.resBattleField_.seb[0], 0, 0, 50, -1, 50);
				}
				else if (state_ == STATE_RANKS2BATTLE)
				{
					apdat_.DrawSebScale(g, -BATTLE_OFS_X, 46, 480, 100, apdat_.resBattleField_.seb[0], 0, 0, 50, -1, 50);

					// The transition darkens the field: fade is frame_ * 12 capped at 255. At
					// frame 10 the overlay strength is 120, and from frame 22 on it is fully
					// opaque.
					int fade = frame_ * 12; if (fade > 255) { fade = 255; }
					g.SetColor(Graphics.GetColorOfRGB(4, 23, 60));
					g.SetRenderMode(Graphics.MODE_FADE, fade, 255 - fade);
					g.FillRect(-BATTLE_OFS_X, 46 - 1, 480, 100 + 2);
					// Restoring the default mode keeps all later drawing unblended.
					g.SetRenderMode(Graphics.MODE_DEFAULT, 255, 0);
				}
				else if (state_ == STATE_BATTLE)
				{
					apdat_.resBattleField_.DrawSeb(g, (float)0, (float)46, 0);

					// The live battle fades the other way: 255 at frame 0 and 135 at frame 10.
					// From frame 22 the value is negative, so no overlay is drawn.
					int fade = 255 - frame_ * 12;
					if (fade > 0)
					{
						g.SetColor(Graphics.GetColorOfRGB(4, 23, 60));
						g.SetRenderMode(Graphics.MODE_FADE, fade, 255 - fade);
						g.FillRect(0, 46 - 1, 240, 100 + 2);
						g.SetRenderMode(Graphics.MODE_DEFAULT, 255, 0);
					}
				}
				
				
				
				// On views wider than 240, field copies are tiled outward until each side margin
				// hw is covered. Tile width size is 240 in battle and 480 otherwise; a 400-wide
				// battle view gives hw 80, so one tile is drawn per side. Each tile repeats the
				// main field's per-state drawing and fade.
				if (VIEW_W > 240)
				{
					int size = 240;
					if (state_ != STATE_BATTLE) { size = 480; }
					int hw = (VIEW_W - size) / 2;
					
					int i = 0; //左から
					// The battle state tiles 240-wide copies from x 0. The other
					// states use the 480-wide field shifted by BATTLE_OFS_X, so their tiles start
					// from that edge.
					int bx = -size;
					if (state_ != STATE_BATTLE) { bx = -BATTLE_OFS_X - 480; }
					while (i < hw)
					{
						if (state_ == STATE_RANKS_EDIT || state_ == STATE_RANKS_CHANGE || state_ == STATE_RANKS_ENEMY)
						{
							apdat_.DrawSebScale(g, bx, 46, 480, 100, apdat_.resBattleField_.seb[0], 0, 0, 50, -1, 50);
						}
						else if (state_ == STATE_RANKS2BATTLE)
						{
							apdat_.DrawSebScale(g, bx, 46, 480, 100, apdat_.resBattleField_.seb[0], 0, 0, 50, -1, 50);

							int fade = frame_ * 12; if (fade > 255) { fade = 255; }
							g.SetColor(Graphics.GetColorOfRGB(4, 23, 60));
							g.SetRenderMode(Graphics.MODE_FADE, fade, 255 - fade);
							g.FillRect(bx, 46, 480, 100);
							g.SetRenderMode(Graphics.MODE_DEFAULT, 255, 0);
						}
						else if (state_ == STATE_BATTLE)
						{
							apdat_.resBattleField_.DrawSeb(g, (float)bx, (float)46, 0);
							
							int fade = 255 - frame_ * 12;
							if (fade > 0)
							{
								g.SetColor(Graphics.GetColorOfRGB(4, 23, 60));
								g.SetRenderMode(Graphics.MODE_FADE, fade, 255 - fade);
								g.FillRect(bx, 46, 240, 100);
								g.SetRenderMode(Graphics.MODE_DEFAULT, 255, 0);
							}
						}
						
						i += size;
						bx -= size;
					}
					
					i = 0; //右から
					// Right-hand tiles start at x 240 in battle and at 600 in the other states,
					// then advance by size.
					int rx = state_ != STATE_BATTLE ? 600 : 240;
					while (i < hw)
					{
						if (state_ == STATE_RANKS_EDIT || state_ == STATE_RANKS_CHANGE || state_ == STATE_RANKS_ENEMY)
						{
							apdat_.DrawSebScale(g, rx, 46, 480, 100, apdat_.resBattleField_.seb[0], 0, 0, 50, -1, 50);
						}
						else if (state_ == STATE_RANKS2BATTLE)
						{
							apdat_.DrawSebScale(g, rx, 46, 480, 100, apdat_.resBattleField_.seb[0], 0, 0, 50, -1, 50);

							int fade = frame_ * 12; if (fade > 255) { fade = 255; }
							g.SetColor(Graphics.GetColorOfRGB(4, 23, 60));
							g.SetRenderMode(Graphics.MODE_FADE, fade, 255 - fade);
							g.FillRect(rx, 46, 480, 100);
							g.SetRenderMode(Graphics.MODE_DEFAULT, 255, 0);
						}
						else if (state_ == STATE_BATTLE)
						{
							apdat_.resBattleField_.DrawSeb(g, (float)rx, (float)46, 0);
							
							int fade = 255 - frame_ * 12;
							if (fade > 0)
							{
								g.SetColor(Graphics.GetColorOfRGB(4, 23, 60));
								g.SetRenderMode(Graphics.MODE_FADE, fade, 255 - fade);
								g.FillRect(rx, 46, 240, 100);
								g.SetRenderMode(Graphics.MODE_DEFAULT, 255, 0);
							}
						}
						
						i += size;
						rx += size;
					}
				}

				proc = 12;
				/* 戦闘中オブジェクトの配置 */

				Seb.ClearClip();
				// Clips are cleared for both Seb and the graphics before objects are queued and
				// drawn.
				g.ClearClip();

				proc = 13;
				// The sorted object list is rebuilt every frame. Each InsertGameObject call below
				// passes its sort depth as the third argument, mostly the object's ground y plus a
				// small offset.
				ClearZSortObjects();
				proc = 14;
				if (state_ == STATE_BATTLE)
				{
					int ofsx = BATTLE_OFS_X;
					int ofsy = BATTLE_OFS_Y;
					proc = 15;
					for (int i = 0; i < apdat_.humans_.Size(); ++i)
					{
						Human human = (Human)apdat_.humans_.ElementAt(i);
					proc = 16;
						// RecordPosition runs for every human before the visibility test, so it
						// also runs for humans that are off screen.
						human.RecordPosition();
					proc = 17;
						int x = human.GetDrawX();
						int y = human.GetDrawY();
						ResourceManager res = human.GetResource();
						int sek = human.GetSeb();
					proc = 18;
						int type = 0;
						// type 1 selects the sprite layering rule below. Together with escape_, it
						// also sets hdir, the facing: +1 or -1, flipped while escaping. hdir puts
						// the shield 5 pixels to the front.
						if (human.type_ == 1) { type = 1; }
						
						bool enchantOffence = false;
						bool enchantDefence = false;
						if (human.GetEnchantDefenceRatio() > 0)
						{
							enchantDefence = true;
						}
						if (human.GetEnchantOffenceRatio() > 0)
						{
							enchantOffence = true;
						}
					proc = 19;
						Seb seb = res.seb[sek];
						// The human's own frame_ wraps around its sequence length, while the
						// shield and fire effects use the form's frame_.
						int frame = human.frame_ % res.seb[sek]
								.GetMaxFrame();
						int[][] sp = seb.GetSprites(frame);
					proc = 20;
						
						int hdir = 1;
						if (human.type_ == 1) { hdir = -1; }
						if (human.escape_)    { hdir = -hdir; }
						
						if (enchantDefence)
						{
							InsertGameObject(GOBJTYPE_BATTLE, i,
									y + ofsy + 2, 
									AppData.RESBATTLE_SEB_SHIELD, frame_ % apdat_.resBattle_.seb[AppData.RESBATTLE_SEB_SHIELD].GetMaxFrame(),
									x + ofsx + 5 * hdir, y + ofsy - 5);
						}
						
						if (enchantOffence)
						{
							InsertGameObject(GOBJTYPE_BATTLE, i,
									y + ofsy + -2, 
									AppData.RESBATTLE_SEB_FIRE, frame_ % apdat_.resBattle_.seb[AppData.RESBATTLE_SEB_FIRE].GetMaxFrame(),
									x + ofsx,
									y + ofsy);
						}
					proc = 21;
						// fo becomes one past the last sprite whose second value matches the
						// side's rule. A value of 0 always matches; for type 0, values of 3 or
						// more match, and for other types only 1 does. With values [0,3,1,1] and
						// type 0, the scan stops at index 1, so fo is 2. If the last sprite
						// matches, or none does, fo stays sp.Length and one unsplit object is
						// queued.
						int fo = sp.Length;
						for (int d = sp.Length - 1; d >= 0; --d)
						{
							int col = sp[d][1];
							bool match = false;
							if (col == 0)
							{
								match = true;
							}
							else if (type == 0)
							{
								if (col >= 3)
								{
									match = true;
								}
							}
							else if (col == 1)
							{
								match = true;
							}
							if (match)
							{
								fo = d + 1;
								break;
							}
						}
					proc = 22;
						// Only humans whose bounding rect (left, top, width, height in bs)
						// overlaps the visible area are queued. Horizontally the screen spans -ox
						// to -ox + VIEW_W under the shifted origin, and vertically 0 to 240.
						int[] bs = apdat_.GetBRectSeb(seb, x + ofsx, y + ofsy,
								frame);
						if (0 - ox <= bs[0] + bs[2]
								&& 0 <= bs[1] + bs[3]
								&& 0 - ox + VIEW_W >= bs[0]
								&& 240 >= bs[1])
						{
							if (fo == sp.Length)
							{
						proc = 23;
								InsertGameObject(GOBJTYPE_HUMAN, i, y + ofsy + -2, sek,
										frame, x + ofsx, y + ofsy);
						proc = 24;
							}
							else {
						proc = 25;
								// The lower layer draws the first fo sprites at depth -2, and the
								// upper layer draws the rest at +3, so other objects can sort
								// between them. In the param, sek is in the low bits, the lower
								// layer's count is at bit 16 and the upper layer's start is at bit
								// 24. For sp.Length 5 and fo 3 the params are (3<<16)|sek and
								// (3<<24)|(2<<16)|sek.
								InsertGameObject(GOBJTYPE_HUMAN_LAYER, i,
										y + ofsy + -2, 0 | (fo << 16) | sek,
										frame, x + ofsx, y + ofsy);
								InsertGameObject(GOBJTYPE_HUMAN_LAYER, i,
										y + ofsy + 3,
										(fo << 24) | (sp.Length - fo << 16) | sek,
										frame, x + ofsx, y + ofsy);
						proc = 26;
							}
						proc = 27;
							// A speech balloon is queued only when fukidashiNo_ is not MAX, and is
							// raised above the head by h_.
							if (human.fukidashiNo_ != AppData.FUKIDASHI.MAX)
							{
								InsertGameObject(GOBJTYPE_FUKIDASHI, i, y + ofsy + 60, AppData.RESGAME_SEB_FUKIDASHI,
									(int)human.fukidashiNo_, x + ofsx, y + ofsy - 16 - (int)human.h_);
							}
						proc = 28;
							// Escaping humans get no HP gauge.
							if (!human.escape_)
							{
								InsertGameObject(GOBJTYPE_HP, i, y + ofsy + -1, 0, 0, x + ofsx, y + ofsy);
							}
						proc = 29;
							if (human.useSkill_ != -1)
							{
								// The skill icon passes useSkillTime_ where other objects pass an
								// index, and each draw increments it. Once it exceeds 16,
								// useSkill_ resets to -1 and the icon stops, so its lifetime is
								// counted in calls to this method.
								InsertGameObject(GOBJTYPE_BATTLE, human.useSkillTime_, y + ofsy + 5, AppData.RESBATTLE_SEB_SKILL,
									apdat_.skillData_[human.useSkill_].type_, x + ofsx, y + ofsy - 25 - (int)human.h_); 
								human.useSkillTime_++;
								if (human.useSkillTime_ > 16) { human.useSkill_ = -1; }
							}
						}
					}
						
					proc = 30;
					for (int i = 0; i < apdat_.bullets_.Size(); ++i)
					{
						Bullet bullet = (Bullet)apdat_.bullets_.ElementAt(i);
						proc = 31;
						BulletData bulletData = apdat_.bulletData_[bullet.model_];
					proc = 32;
						// Bullets sort by their ground y but are drawn raised by height_.
						int x = ((int)bullet.x_) + ofsx;
						int y = ((int)bullet.y_) + ofsy;
						int[] bs = apdat_.resBullet_.seb[bulletData.resource_]
								.GetSprite(
										bullet.frame_,
										0);
						InsertGameObject(GOBJTYPE_BULLET, i,
								y,
								bulletData.resource_, bullet.frame_, x, y - (int)bullet.height_);
						// The shadow is filled straight onto g, before the sorted draw, so sorted
						// objects cover it. It is a one-pixel line at ground y, using sprite
						// values 6 and 4 as its x offset and width.
						if (bulletData.shadow_)
						{
							g.SetColor(Graphics.GetColorOfRGB(30, 60, 30));
							g.FillRect(x + bs[6], y, bs[4], 1);
						}
						
					}
					proc = 33;
					for (int i = 0; i < apdat_.effect_.Size(); ++i)
					{
						int[] item = (int[])apdat_.effect_.ElementAt(i);
						// Effect entries are int arrays, and only EFF_BATTLE_ANIMATION entries are
						// queued. A value other than -1 at index 5 is a human id, and that human's
						// position is added to the offset at indexes 1 and 2. If no human has that
						// id, the entry is skipped this frame. Index 6 is added to y for the sort
						// depth.
						if (item[0] == AppData.EFF_BATTLE_ANIMATION)
						{
							int x = item[1] + ofsx;
							int y = item[2] + ofsy;
							if (item[5] != -1) //相手基準
							{
								bool ok = false;
								for (int k = 0; k < apdat_.humans_.Size(); ++k)
								{
									Human human = (Human)apdat_.humans_.ElementAt(k);
									if (human.id_ != item[5]) { continue; }
									
									x += (int)human.x_;
									y += (int)human.y_;
									ok = true;
									break;
								}
								if (!ok) { continue; }
							}
							InsertGameObject(GOBJTYPE_BATTLE, i,
									item[6] + y,
									item[3], item[4], x, y);
						}
					}
					proc = 1034;
					Zsort(0);
					proc = 1035;
					// Queued objects are drawn in sorted order. DrawEffect then draws over them
					// with the battle offsets undone.
					DrawZSortObjects(g);
					
					proc = 34;
					apdat_.DrawEffect(g, -ofsx, -ofsy);
				
					proc = 35;
					// The win/lose banner appears once either force is empty. Image 1 is used when
					// only the soldier force is empty; an empty enemy force, including when both
					// are empty, gives image 0.
					if (apdat_.soldierForce_.Size() == 0 || apdat_.enemyForce_.Size() == 0)
					{
						int me = 0;
						if (apdat_.soldierForce_.Size() == 0)
						{
							me = 1;
						}
						if (apdat_.enemyForce_.Size() == 0)
						{
							me = 0;
						}
						
						// The banner starts just above the screen top, at -24 minus the current
						// origin y, and eases toward y 100 as battleResultFrame_ advances.
						int yy = Graph.Easing(-24 - g.GetOriginY(), 100, 20, battleResultFrame_, 100);
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
						// From frame 20 to 39 the banner blinks: it shows while battleResultFrame_
						// % 10 is below 5, so frame 23 shows and frame 27 hides. Before 20 and
						// from 40 on it stays visible.
						if (battleResultFrame_ < 20 || battleResultFrame_ >= 40 || battleResultFrame_ % 10 < 5)
						{
							apdat_.resGame_.DrawSeb(g, 240 / 2, (float)yy, AppData.RESGAME_SEB_WIN_LOSE, me);
						}
					}

					proc = 36;
					// The side window panels are drawn last in each state, so they cover field
					// tiles and objects beyond the base layout's edges.
					if (VIEW_W > 240)
					{
						apdat_.resBattle_
								.DrawSeb(g, (float)-160, (float)(-46), AppData.RESBATTLE_SEB_WND_SIDE, 0);
						apdat_.resBattle_
								.DrawSeb(g, (float)240, (float)(-46), AppData.RESBATTLE_SEB_WND_SIDE, 1);
					}
					
				}
				else if (state_ == STATE_RANKS_EDIT || state_ == STATE_RANKS_CHANGE)
				{
					int rowStep = 15;
					// baseX grows by 10 per row; with four rows it is 215.
					int baseX = 175 + ranksEdit_.Length * 10;
					
					/* 戦士配置エディタ */
					
					proc = 37;
					for (int y = 0; y < ranksEdit_.Length; ++y)
					{
						for (int x = 0; x < ranksEdit_[y].Length; ++x)
						{
							// Rows step left by rowStep and columns by 50, so the grid slants. With
							// baseX 215 (four rows), the cell at y=1, x=2 is at x 215-(15+100) =
							// 100.
							int cx = baseX - (y * rowStep + x * 50);
							int cy = BATTLE_OFS_Y - y * 10;
							cy = BATTLE_OFS_Y - y * 24 - 5;
							int[] linec;
							// The cell under the cursor is outlined in blue, the rest in orange.
							if (ranksEditX_ == x && ranksEditY_ == y)
							{
								linec = new int[]
								{ Graphics.GetColorOfRGB(0, 93, 231),
										Graphics.GetColorOfRGB(68, 177, 255) };
							}
							else {
								linec = new int[]
								{ Graphics.GetColorOfRGB(231, 93, 0), Graphics.GetColorOfRGB(255, 177, 68) };
							}
							
							
							g.SetColor(linec[0]);
							g.DrawRect(cx - 15, cy - 4, 29, 4);
							g.SetColor(linec[1]);
							g.DrawRect(cx - 15 + 1, cy - 4 + 1, 27, 2);
							
							// Empty cells get only their outline.
							if (ranksEdit_[y][x] == null) continue;
							
							Human human = ranksEdit_[y][x];
							// Placed humans are queued at depth cy with frame 0 and carry their
							// index in humans_.
							InsertGameObject(GOBJTYPE_HUMAN, apdat_.humans_.IndexOf(human),
									cy, human.GetSeb(), 0, cx, cy);
						}
					}
					
					proc = 38;
					
					// A drag region covering the whole view is registered before the command touch
					// areas below.
					GameView.AddTouch(g, 27,
							0, 0, VIEW_W, VIEW_H, 0,
							TouchOption.Drag(1, 1));
					
					Zsort(0);
					DrawZSortObjects(g);
					if (VIEW_W > 240)
					{
						apdat_.resBattle_
								.DrawSeb(g, (float)-160, (float)(-46), AppData.RESBATTLE_SEB_WND_SIDE, 0);
						apdat_.resBattle_
								.DrawSeb(g, (float)240, (float)(-46), AppData.RESBATTLE_SEB_WND_SIDE, 1);
					}

					proc = 39;
					if (ranksEditDrag_ != null)
					{
						int cx = baseX - (ranksEditDrag_[1] * rowStep + ranksEditDrag_[0] * 50);
						int cy = BATTLE_OFS_Y - ranksEditDrag_[1] * 24 - 20 + 10;
						
						apdat_.resCom_.DrawSeb(g, (float)cx, (float)cy, AppData.RESCOM_SEB_FINGER_D);
					}

					proc = 40;
					// ranksEditY_ equal to the row count puts the cursor on the command row, so
					// this bobbing finger is drawn only over grid cells. frame_ / 2 % 8 moves it 0
					// to 7 pixels, one step every two frames.
					if (ranksEditY_ < ranksEdit_.Length)
					{
						int cx = baseX - (ranksEditY_ * rowStep + ranksEditX_ * 50);
						int cy = BATTLE_OFS_Y - ranksEditY_ * 24 - 20 + frame_ / 2 % 8;
						
						apdat_.resCom_.DrawSeb(g, (float)cx, (float)cy, AppData.RESCOM_SEB_FINGER_D);
					}
					
					/* コマンド */
					int infoTop = 178;
					int infoX = 30;
					int infoY = infoTop + 5;
					int infoX2 = infoX + 130;
					
					proc = 41;
					g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
					// A command is highlighted when the cursor is on the command row and ranksCmd_
					// selects it. Its touch code follows the grid scheme 0x20000 | row << 8 |
					// column, with row one past the last grid row and column the command index. No
					// command touches are registered while a drag is active.
					apdat_.DrawCommand(g, 
							"ﾚﾍﾞﾙｱｯﾌﾟ",
							40, 150, Graphics.HCENTER,
							ranksEditY_ == ranksEdit_.Length && ranksCmd_ == 0, 2
							, ranksEditY_ == ranksEdit_.Length && ranksCmd_ == 0, this, frame_, LF("10,,+1"));
					if (ranksEditDrag_ == null)
					{
						GameView.AddTouch(g, 2,
								0, 155 + 0, 80, 30,
								0x20000 | (ranksEdit_.Length << 8) | 0);
					}

					apdat_.DrawCommand(g, 
							"装備変更 ",
							120, 150, Graphics.HCENTER,
							ranksEditY_ == ranksEdit_.Length && ranksCmd_ == 1, 2,
							ranksEditY_ == ranksEdit_.Length && ranksCmd_ == 1, this, frame_, LF("10,,+1"));
					if (ranksEditDrag_ == null)
					{
						GameView.AddTouch(g, 2,
								80, 155 + 0, 80, 30,
								0x20000 | (ranksEdit_.Length << 8) | 1);
					}

					apdat_.DrawCommand(g, 
							"戦闘開始",
							200, 150, Graphics.HCENTER,
							ranksEditY_ == ranksEdit_.Length && ranksCmd_ == 2, 2, ranksEditY_ == ranksEdit_.Length && ranksCmd_ == 2
							, this, frame_, LF("10,,+1"));
					if (ranksEditDrag_ == null)
					{
						GameView.AddTouch(g, 2,
								160, 155 + 0, 80, 30,
								0x20000 | (ranksEdit_.Length << 8) | 2);
					}

					/* 能力 */
					
					if (ranksEditY_ < ranksEdit_.Length
							&& ranksEdit_[ranksEditY_][ranksEditX_] != null)
					{
						// Stats appear only for an occupied grid cell; on the command row or an
						// empty cell the panel stays blank.
						Human hm = ranksEdit_[ranksEditY_][ranksEditX_];
						Character ch = hm.GetCharacter();
						

						g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
						g.DrawString(LF("10,-16,+1"), "名前", infoX, infoY);
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
						g.DrawString(LF("10,-10,+1"), ch.name_, infoX + 24 + 6, infoY);

						g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
						g.DrawString(LF("10,-8,+1"), "体力", infoX2, infoY);
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
						g.DrawString(LF("10,+16,+1"), JString.ValueOf(ch.hp_), infoX2 + 48, infoY, Graphics.RIGHT);

						infoY += 16;
						
						g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
						g.DrawString(LF("10,-16,+1"), "ｽｷﾙ", infoX + 3, infoY);
						String str = "-------";
						// A character with no skill (-1) shows a dash placeholder instead.
						if (ch.GetSkill() != -1)
						{
							str = apdat_.skillData_[ch.GetSkill()].name_;
						}
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
						g.DrawString(LF("10,-10,+1"), str, infoX + 24 + 6, infoY);

						g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
						g.DrawString(LF("10,-8,+1"), "攻撃", infoX2, infoY);
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
						g.DrawString(LF("10,+16,+1"), JString.ValueOf(ch.GetOffence()), infoX2 + 48, infoY, Graphics.RIGHT);

						infoY += 16;
						
						// The capture line appears only when the worn armor's item data value 3 is
						// positive, and it shows whether captured_ is set.
						if (ch.armor_ != -1 && apdat_.itemData_[ch.armor_].data_[3] > 0)
						{
							g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
							g.DrawString(LF("10,-16,+1"), "捕獲", infoX + 3, infoY);
							g.SetColor(Graphics.GetColorOfRGB(60, 200, 100));
							g.DrawString(LF("10,,+1"), ch.captured_ ? "使用済み" : "未使用", infoX + 24 + 6, infoY);
						}
						
						g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
						g.DrawString(LF("10,-8,+1"), "防御", infoX2, infoY);
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
						g.DrawString(LF("10,+16,+1"), JString.ValueOf(ch.GetDefense()), infoX2 + 48, infoY, Graphics.RIGHT);
					}
					else {
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
					}

					// While a human is being dragged, a prompt with its character's name is drawn
					// at y 24.
					if (dragHuman_ != null && ranksEditDrag_ != null)
					{
						String message = LT("<0>さんをどこに移動しますか");
						message = StringUtil.Replace(message, "<0>", apdat_.characters_[dragHuman_.characterIndex_].name_);

						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
						g.DrawString(message, 240 / 2, 24, Graphics.HCENTER);
					}
					proc = 42;
				}
				else if (state_ == STATE_RANKS_ENEMY)
				{
					proc = 43;
					int rowStep = 15;
					// The enemy grid mirrors the player's: cells step right from baseX by row and
					// column. Each step of ranksEnemyScroll_ shifts the whole grid 50 pixels left.
					int baseX = 100 - ranksEnemyScroll_ * 50;
					
					/* 戦士配置エディタ */

					for (int y = 0; y < ranksEnemy_.Length; ++y)
					{
						for (int x = 0; x < ranksEnemy_[y].Length; ++x)
						{
							int cx = baseX + (y * rowStep + x * 50);
							int cy = BATTLE_OFS_Y - y * 10;
							cy = BATTLE_OFS_Y - y * 24 - 5;

							// Every cell gets a 50x24 touch area just above its outline, with code
							// 0x20000 | y << 8 | x.
							GameView.AddTouch(g, 6,
								(cx) - 25,
								(cy) - 22,
								50, 24, 0x20000 | (y << 8) | x);
						
							int[] linec;
							if (ranksEnemyX_ == x && ranksEnemyY_ == y)
							{
								linec = new int[]
								{ Graphics.GetColorOfRGB(0, 93, 231),
										Graphics.GetColorOfRGB(68, 177, 255) };
							}
							else {
								linec = new int[]
								{ Graphics.GetColorOfRGB(231, 93, 0), Graphics.GetColorOfRGB(255, 177, 68) };
							}
							
							g.SetColor(linec[0]);
							g.DrawRect(cx - 15, cy - 4, 29, 4);
							g.SetColor(linec[1]);
							g.DrawRect(cx - 15 + 1, cy - 4 + 1, 27, 2);

							if (ranksEnemy_[y][x] == null) continue;

							Human human = ranksEnemy_[y][x];
							InsertGameObject(GOBJTYPE_HUMAN, apdat_.humans_.IndexOf(human),
									cy, human.GetSeb(), 0, cx, cy);
						}
					}

					proc = 44;
					Zsort(0);
					DrawZSortObjects(g);
					
					proc = 45;
					if (VIEW_W > 240)
					{
						apdat_.resBattle_
								.DrawSeb(g, (float)-160, (float)(-46), AppData.RESBATTLE_SEB_WND_SIDE, 0);
						apdat_.resBattle_
								.DrawSeb(g, (float)240, (float)(-46), AppData.RESBATTLE_SEB_WND_SIDE, 1);
					}
					
					// The cursor is always drawn on a grid cell. The panel below reads ranksEnemy_
					// at the cursor directly, so both cursor values must lie inside the grid.
					int cursorX = baseX + (ranksEnemyY_ * rowStep + ranksEnemyX_ * 50);
					int cursorY = BATTLE_OFS_Y - ranksEnemyY_ * 24 - 20 + frame_ / 2 % 8 - 5;
					
					apdat_.resCom_.DrawSeb(g, (float)cursorX, (float)cursorY, AppData.RESCOM_SEB_FINGER_D);
					
					int infoTop = 178;
					int infoX = 30;
					int infoY = infoTop + 5;
					int infoX2 = infoX + 130;
					
					proc = 46;
					if (ranksEnemy_[ranksEnemyY_][ranksEnemyX_] != null)
					{
						Human hm = ranksEnemy_[ranksEnemyY_][ranksEnemyX_];
						Character ch = hm.GetCharacter();
						

						g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
						g.DrawString(LF("10,-16,+1"), "名前", infoX, infoY);
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
						g.DrawString(LF("10,-10,+1"), ch.name_, infoX + 24 + 6, infoY);

						g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
						g.DrawString(LF("10,-8,+1"), "体力", infoX2, infoY);
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
						g.DrawString(LF("10,+16,+1"), JString.ValueOf(ch.hp_), infoX2 + 48, infoY, Graphics.RIGHT);
						
						infoY += 16;
						
						g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
						g.DrawString(LF("10,-16,+1"), "ｽｷﾙ", infoX + 3, infoY);
						String str = "-------";
						if (ch.GetSkill() != -1)
						{
							str = apdat_.skillData_[ch.GetSkill()].name_;
						}
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
						g.DrawString(LF("10,-10,+1"), str, infoX + 24 + 6, infoY);

						g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
						g.DrawString(LF("10,-8,+1"), "攻撃", infoX2, infoY);
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
						g.DrawString(LF("10,+16,+1"), JString.ValueOf(ch.GetOffence()), infoX2 + 48, infoY, Graphics.RIGHT);
						
						infoY += 16;
						
						// If the character's capture target is resident, a captured label takes
						// the size line's place. Otherwise size_ indexes a two-entry table, so it
						// must be 0 or 1.
						if (ch.capture_ != -1
								&& apdat_.characters_[ch.capture_].CheckResident())
						{
							g.SetColor(Graphics.GetColorOfRGB(60, 200, 100));
							g.DrawString(LF("10,-16,+1"), "捕獲済み", infoX + 3, infoY);
						}
						else
						{
							g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
							g.DrawString(LF("10,-16,+1"), "ｻｲｽﾞ", infoX + 3, infoY);
							
							String[] sizes = new String[]
							{ "小型", "大型" };
							
							g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
							g.DrawString(LF("10,-10,+1"), sizes[ch.size_], infoX + 24 + 6, infoY);
						}

						g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
						g.DrawString(LF("10,-8,+1"), "防御", infoX2, infoY);
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
						g.DrawString(LF("10,+16,+1"), JString.ValueOf(ch.GetDefense()), infoX2 + 48, infoY, Graphics.RIGHT);
					}
					
					/* タッチ範囲の戦場パネル */
					proc = 47;
					// The origin is zeroed and the saved origin is added back to the rectangle, so
					// the strip lands 174 below the layout top at the same screen place. Its
					// option carries the column count of the enemy grid's first row.
					int gox = g.GetOriginX();
					int goy = g.GetOriginY();
					g.SetOrigin(0, 0);
					GameView.AddTouch(g, 28,
							gox + 5, goy + 174, 230, 3, 0xC0000,
							TouchOption.Create(new int[] { ranksEnemy_[0].Length, 1, 0xC0000 }));
					g.SetOrigin(gox, goy);
				}
				else if (state_ == STATE_RANKS2BATTLE)
				{
					if (VIEW_W > 240)
					{
						// The transition state queues no objects and adds only the side panels.
						apdat_.resBattle_.DrawSeb(g, -160, -46, AppData.RESBATTLE_SEB_WND_SIDE, 0);
						apdat_.resBattle_.DrawSeb(g, 240, -46, AppData.RESBATTLE_SEB_WND_SIDE, 1);
					}
				}
				proc = 48;
			}
			catch (System.Exception ex)
			{
				// The caught exception is flattened to text with proc appended, so the failing
				// stage is kept but the exception type is not.
				throw new System.Exception("(DRAW EXCEPTION=" + ex.ToString() + ",err=" + proc + ")");
			}
			finally
			{
				form.GameForm.VIEW_W = saveViewW;
				form.GameForm.VIEW_H = saveViewH;
			}
		}
	}
}
