/*
 * Draws one of several info sub-windows, picked by type_: a map block with a 3x3 isometric tile
 * preview, a planet page, a resident's stats (info, level-up or canvass), an equipment picker, a
 * training result, an inventory list, a development list and a loot popup; any other type goes to
 * _draw3. Each branch gets an int array from DrawWindow and positions against it: win[7] as a left
 * x, win[5] as a right x for right-aligned text, win[4] as the content top and win[6] as the
 * footer base. Besides drawing, branches register touch areas through GameView.AddTouch and write
 * shared state: list3_ marks entries as seen and eventAnim_ advances. page_, select_ and
 * scrollValue_ index into list1_, ary1_ or ary2_, so callers must keep them in range before
 * drawing.
 */
using bririlin.unity.ui;
using bririlin.unity.graph;
using game;
using data;
using main;
using java.lang;

/**
 * ＳＵＢＦＯＲＭ
 */

namespace form{

	public partial class SubForm : MyFormBase {
		/**
		 * 画面の描画を行います。
		 */
		private void _draw2(Graphics g){
			// Block coordinates are tile coordinates divided by 3, so tile (7,4) gives block
			// (2,1); these index blockInfo_, blockName_ and the explore lookup.
			if( type_ == TYPE_BLOCK_INFO ){
				// 地域情報
				int xi = mapchip_.xi_/3, yi = mapchip_.yi_/3;
				// A value of 1 dims the tile preview through the render mode set below.
				int inHost = apdat_.map_.blockInfo_[yi][xi];
				DispatchTeam team = apdat_.SearchDispatchTeamPos( xi, yi );
				int[] win = DrawWindow( g, 218, 174, "地域情報", 8, 24, 21, 0, 4 );
				int y = GetBoxHeaderY( win[4] );
				string blockName = apdat_.map_.blockName_[yi][xi];
				g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
				// Alignment flag 2 at x 120, half the 240-wide clip used elsewhere, centers the
				// text; flag 4 is paired with right edges such as win[5]-10.
				g.DrawString( blockName, 120, y, 2 );

				int sx = win[7]+10, sy = win[4]+7;
				// The clip keeps the tile preview inside a 122x87 box starting 6 px left of sx, so
				// tiles that reach past it are cut off.
				g.SetClip( sx-6, sy, 122, 87 );
				// The dimmed render mode stays active for every tile drawn until it is reset after
				// the loop; if the reset is skipped, all later drawing stays dimmed.
				if( inHost == 1 ) g.SetRenderMode( 0, 128, 0 );

				for( int j = 0; j < 3; j++ ){
					for( int i = 0; i < 3; i++ ){
						// Tiles are read from mapchip_'s own tile position plus (i,j), so
						// mapchip_.xi_+2 and yi_+2 must lie inside mapchips_.
						game.MapChip mapchip = apdat_.map_.mapchips_[mapchip_.yi_+j][mapchip_.xi_+i];
						// Isometric projection: each step in i moves right and down, each step in
						// j moves left and down. For example, i=2,j=0 gives (sx+75, sy+30),
						// i=0,j=2 gives (sx-5, sy+30) and i=j=2 gives (sx+35, sy+50).
						int dx = sx+(i-j)*20+35, dy = sy+(i+j)*10+10;
						bririlin.unity.ui.ResourceManager r = mapchip.GetResource();
						// Only the last two digits of the model's seb_ select the sprite, using
						// the chip's current animation frame.
						r.DrawSeb( g, dx, dy, mapchip.GetModel().seb_%100, mapchip.GetFrame() );

						// The base frame is overlaid only on the front-edge tiles, where i or j is
						// 2, which is 5 of the 9 tiles.
						if( j == 2 || i == 2 ){
							apdat_.resGame_.seb[AppData.RESGAME_SEB_BASE00].DrawFrame( g, dx, dy, apdat_.resGame_.img, 0, -1 );
						}
					}
				}

				if( inHost == 1 ) g.SetRenderMode( 0, 255, 0 );

				// The clip must be cleared before the labels. They start at sx+120, past the
				// clip's right edge at sx+116, so they would otherwise be invisible.
				g.ClearClip();

				// The block-level explore record is dereferenced without a null check, so one must
				// exist for every block this window can show.
				ExploreData exploreData = apdat_.SearchExploreData( 1, xi, yi );
				g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
				g.DrawString( LF("10,-38,+1"), "探索率", sx+120, sy );
				g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
				g.DrawString( LF("10,+4,+1"), exploreData.GetAchievementRatio()+"%", win[5]-10, sy, 4 );
				sy += 16;
				g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
				g.DrawString( LF("10,,+1"), "探索難度", sx+120, sy );
				sy += 16;
					// Stars are drawn right to left, one for each i up to difficulty_, and the
					// loop stops at the first i above it. For example, difficulty 2 draws 3 stars
					// at win[5]-22, -35 and -48; 4 or more draws all 5; a negative value draws
					// none.
					for( int i = 0; i < 5; i++ ){
						int pos = 0;
						if( i <= exploreData.difficulty_ ) pos = 1;
						else{
							break;
						}
						apdat_.resCom_.DrawSeb( g, win[5]-10-12-i*13, sy-1, AppData.RESCOM_SEB_STAR, pos );
					}
				sy += 16;

				BattleFieldData bfData = exploreData.GetLastBattleField();
				// The breed_ check guards the division below. Without a recorded battle, the
				// danger row is left out and the following rows do not shift.
				if( bfData!=null && bfData.breed_!=0 ){
					g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
					g.DrawString( LF("10,,+1"), "危険度", sx+120, sy );
					g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
					// Danger is 10 plus breedCount_*90/breed_, with the second term capped at 100,
					// so it ranges from 10% to 110%. For example, breedCount_ 3 of breed_ 6 gives
					// 45, shown as 55%.
					g.DrawString( LF("10,+4,+1"), ""+(10+AppData.ClampMax(bfData.breedCount_*90/bfData.breed_,100))+"%", win[5]-10, sy, 4 );
					sy += 16;
				}

				// The dispatch command is anchored to the footer base, not to the rows above, so
				// optional rows such as danger do not move it.
				sy = win[6]+4;
				g.SetColor( Graphics.GetColorOfRGB( 0, 0, 0 ) );
				// The label turns grey while any dispatch team exists; the command is still drawn
				// with the same flags and touch area.
				if( apdat_.dispatchTeam_.Size() > 0 ) g.SetColor( Graphics.GetColorOfRGB( 128, 128, 128 ) );
				int[] rect = DrawCommand( g, "探索隊を向かわせる", 120, sy, 2, true, 5, true );
				// rect is used as x, y, width, height. The touch area starts 10 px above it and is
				// 40 px taller, which makes the button easier to hit.
				GameView.AddTouch( g, 2, rect[0], rect[1]-10, rect[2], rect[3]+40 );
			}
			else if( type_ == TYPE_PLANET ){
				int cKind = 4;
				// Bits 0x1 and 0x2 are added to the window kind only when there is more than one
				// page, the same pattern the resident, inventory and develop windows use.
				if( list1_.Length > 1 ) cKind |= 0x2|0x1;
				// The page number is shown 1-based; non-Japanese text gets an extra space before
				// it.
				int[] win = DrawWindow( g, 218, 137, 
					LT("惑星情報 ")+(Jp()?"":" ")+(page_+1)+"/"+list1_.Length, 
					8, 24, 21, 80, cKind );
				int y = GetBoxHeaderY( win[4] );
				PlanetData planetData = apdat_.planetData_[list1_[page_]];
				g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
				g.DrawString( planetData.name_, 120, y, 2 );

				int sx = win[7]+10, sy = win[4]+7;

				apdat_.resPlanet_.DrawSeb( g, sx, sy, 0, planetData.resource_ );
				if( apdat_.newPlanets_[planetData.id_] ) apdat_.resCom_.DrawSeb( g, sx+2, sy+2, AppData.RESCOM_SEB_NEW );
				sy += 2;

				// Drawing marks the shown planet in list3_. Only planets that have actually been
				// paged to get marked.
				list3_[planetData.id_] = 1;

				// State 1 replaces the friendship and explore rows with a fixed message. The
				// dispatch command below is then always drawn active.
				if( planetData.state_ == 1 ){
					g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
					g.DrawString2( LF("10,-16,+1"), "海賊達がいるため\n交流がありません\n\n探索隊で倒せれば\n観光客が来れます", 
						sx+80, sy );
				}
				else{
					int rank = planetData.GetFriendshipRank();
					g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
					g.DrawString( LF("10,-12,+1"), "親交", sx+80, sy );
					g.SetColor( PlanetData.FRIENDSHIP_COLOR[rank] );
					g.DrawString( PlanetData.FRIENDSHIP_NAME[rank], win[5]-10, sy, 4 );
					sy += 16;
					g.SetColor( Graphics.GetColorOfRGB( 255, 128, 0 ) );
					// The bar width is friendship_*58 divided by the maximum. For example, 30 of
					// 60 gives 29 px, and a full bar is 58 px, inside the 60-px axis drawn next,
					// which has end ticks at sx+80 and sx+139.
					g.FillRect( sx+80+1, sy+6-2, planetData.friendship_*58/planetData.GetFriendshipMax(), 5 );
					g.SetColor( Graphics.GetColorOfRGB( 0, 0, 0 ) );
					g.FillRect( sx+80, sy+6, 60, 1 );
					g.FillRect( sx+80, sy+6-2, 1, 5 );
					g.FillRect( sx+80+59, sy+6-2, 1, 5 );
					// Inner ticks mark the rank thresholds, skipping the first and last rank
					// names. A threshold ratio of 50 puts its tick at sx+80+29.
					for( int i = 1; i < PlanetData.FRIENDSHIP_NAME.Length-1; i++ ){
						int ratio = planetData.GetFriendRankRatio(i);
						int left = sx+80+ratio*59/100;
						g.FillRect( left, sy+6-1, 1, 3 );
					}
					g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
					g.DrawString( ""+planetData.friendship_, win[5]-10, sy, 4 );
					sy += 16;

					// The planet-level explore record (kind 0) holds child records; the count
					// below scans them.
					ExploreData parentExploreData = apdat_.SearchExploreData( 0, planetData.id_ );
					int n = 0;
					g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
					g.DrawString( LF("10,-12,+1"), "探索率", sx+80, sy );
					g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
					g.DrawString( ""+parentExploreData.GetExploreRatio( 
						parentExploreData.exploreProgress_
					)+"% ", win[5]-10, sy, 4 );
					sy += 16;

					n = 0;
					// A child is counted only if it has a character (chara_ not -1), has not been
					// executed yet (executeCount_ 0) and has been found.
					for( int i = 0; i < parentExploreData.children_.Size(); i++ ){
						ExploreData exploreData = (ExploreData)parentExploreData.children_.ElementAt(i);
						if( exploreData.chara_ != -1
							&& exploreData.executeCount_ == 0 && exploreData.find_ )
								n++;
					}
					g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
					g.DrawString( LF("10,-12,+1"), "未勧誘", sx+80, sy );
					// The highlight box shows which of the two rows select_ points at: 0 is this
					// count row and 1 is the dispatch command.
					if( select_ == 0 ) {
						g.SetColor( Graphics.GetColorOfRGB( 175, 175, 255 ) );
						g.FillRect( win[5]-10-40-1, sy-1, 42, 14 );
					}
					g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
					int[] countRect = DrawCommand( g, LT("<0>人").Replace("<0>",""+n), win[5]-10, sy, 4, false, select_==0 );
					// This row registers touch value 131072 and the dispatch button registers
					// 131073, so the handler can tell the two apart.
					GameView.AddTouch( g, 3, sx+80, sy-10, 120, countRect[3]+20, 131072 );
				}

				sy = win[6]+4;
				g.SetColor( Graphics.GetColorOfRGB( 0, 0, 0 ) );
				if( apdat_.dispatchTeam_.Size() > 0 ) g.SetColor( Graphics.GetColorOfRGB( 128, 128, 128 ) );
				// The dispatch command is active when the planet has state 1 or when select_ is on
				// the command row.
				bool isActive = planetData.state_==1 || select_==1;
				int[] rect = DrawCommand( g, "探索隊を向かわせる", 
					120, sy, 2, isActive, 5, isActive );
				GameView.AddTouch( g, 3, rect[0]-20, rect[1]-10, rect[2]+40, rect[3]+50, 131073 );
			}
			else if( type_ == TYPE_RESIDENT_INFO || type_ == TYPE_RESIDENT_LVUP || type_==TYPE_CANVASS_RESIDENT ){
				// These constants map select_ onto the weapon, armor and skill rows shown in the
				// info view.
				const int CHOICE_WEAPON = 0, CHOICE_DEFENSE = 1, CHOICE_SKILL = 2;
				Character character = apdat_.characters_[list1_[page_]];
				Human human = apdat_.SearchHuman( character.id_ );
				string ttl;
				if( type_==TYPE_CANVASS_RESIDENT ){
					ttl = LT("住民を勧誘");
				}
				else if( type_==TYPE_RESIDENT_LVUP ){
					ttl = LT("住民のレベルアップ");
				}
				else{
					ttl = LT("住民の情報");
				}

				int cKind = 4;
				// Only the info and level-up views page through list1_; the canvass view always
				// shows a single character without a page counter.
				if( type_ == TYPE_RESIDENT_INFO || type_ == TYPE_RESIDENT_LVUP ){
					if( list1_.Length > 1 ){
						cKind |= 0x2|0x1;
						if( list1_.Length > 1 )
							ttl = ttl+" "+(page_+1)+"/"+list1_.Length;
					}
				}
				// The info view is 200 px tall. Level-up and canvass drop the three equipment rows
				// and use 168 px.
				int h = 200;
				if( type_==TYPE_RESIDENT_LVUP || type_==TYPE_CANVASS_RESIDENT )
					h -= 32;
				int[] win = DrawWindow( g, 218, h, ttl, 8, 10, 21, 80, cKind );
				int sx = win[7]+10, sy = GetBoxHeaderY( win[4] );

				sy = win[4]+7;
				int pw = 120, px = win[7]+28, py = win[4]+35;
				if( type_==TYPE_RESIDENT_INFO || type_==TYPE_RESIDENT_LVUP ){
					// The info and level-up views show the resident's home chip. A resident
					// without a home gets a red status label in its place.
					if( human.home_ != null ){
						ChipModel chipModel = human.home_.GetModel();
						apdat_.resChip_.DrawSeb( g, px-20, py-19, chipModel.seb_ );
					}
					else{
						ChipModel chipModel = apdat_.chipModels_[7];
						g.SetColor( Graphics.GetColorOfRGB( 200, 60, 60 ) );
						g.DrawString( LF("10,-3,+1"), "野宿中", px, py-18, 2 ); 
					}
				}

				int seb = character.GetBattleMoveSeb();
				// The battle-move animation loops by taking frame_ modulo the sprite's frame
				// count.
				apdat_.DrawHuman( g, px+30, py-5, seb, frame_%apdat_.resBBody_.seb[seb].GetMaxFrame(), 0, character );

				g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
				g.DrawString( LF("10,+2,+1"), character.name_, pw+10, sy+12, 2 );

				apdat_.resCom_.DrawSeb( g, win[5]-50, sy+12-1, AppData.RESCOM_SEB_LEVEL );
				// Levels of 100 or more are drawn 7 px further right so the wider number still
				// fits beside the level icon.
				if( character.level_ >= 100 ){
					apdat_.DrawNumImage( g, 24, ""+character.level_, win[5]-3, sy+12-1, 1, 4 );
				}
				else{
					apdat_.DrawNumImage( g, 24, ""+character.level_, win[5]-10, sy+12-1, 1, 4 );
				}

				// The light-blue block is 190x52. The two white panels inside it, rows 40 to 72
				// and 73 to 90, leave 1-px borders, and the seam between them separates the stat
				// rows from the attack and defense row.
				g.SetColor( Graphics.GetColorOfRGB( 193, 230, 245 ) );
				g.FillRect( win[7]+6, win[4]+39, 190, 52 );
				g.SetColor( Graphics.GetColorOfRGB( 252, 253, 254 ) );
				g.FillRect( win[7]+7, win[4]+40, 188, 32 );
				g.FillRect( win[7]+7, win[4]+73, 188, 17 );

				sx = win[7]+7;
				sy = win[4]+40+2;
				g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
				g.DrawString( LF("10,-10,+1"), "体力", sx+25, sy );
				g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
				g.DrawString( ""+character.hp_, sx+25+60, sy, 4 );
				g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
				g.DrawString( LF("10,-10,+1"), "熟練", sx+108, sy );
				g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
				// The right column moves 10 px right for non-Japanese text, which keeps it clear
				// of the longer labels; the same offset is used for the exploration and defense
				// values.
				g.DrawString( ""+character.fightingPower_, sx+108+60+(Jp()?0:10), sy, 4 );
				sy += 16;

				g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
				g.DrawString( LF("10,-10,+1"), "労働", sx+25, sy );
				g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
				g.DrawString( ""+character.workingPower_, sx+25+60, sy, 4 );
				g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
				g.DrawString( LF("10,-10,+1"), "探索", sx+108, sy );
				g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
				g.DrawString( ""+character.explorePower_, sx+108+60+(Jp()?0:10), sy, 4 );

				sy = win[4]+73+3;
				g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
				g.DrawString( LF("10,-10,+1"), "攻撃", sx+25, sy );
				apdat_.DrawNumImage( g, 24, ""+character.GetOffence(), sx+25+60, sy-1, 1, 4 );
				g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
				g.DrawString( LF("10,-10,+1"), "防御", sx+108, sy );
				apdat_.DrawNumImage( g, 24, ""+character.GetDefense(), sx+108+60+(Jp()?0:10), sy-1, 1, 4 );
				sy += 24;

				if( type_ == TYPE_RESIDENT_INFO ){
					sx = win[7]+45;
					g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
					g.DrawString( LF(",-20"), "武器", sx, sy );
					// When Check(8) fails, a grey placeholder command is shown instead of the
					// weapon name. It is still highlighted by select_ and keeps its touch area.
					if( !character.Check(8) ){
						g.SetColor( Graphics.GetColorOfRGB( 128, 128, 128 ) );
						apdat_.DrawCommand( g, "不可", sx+90, sy, 70, 2
							, select_==CHOICE_WEAPON, select_==CHOICE_WEAPON, this, loopCounter_ );
					}
					else{
						g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
						apdat_.DrawCommand( g, character.weapon_==-1?"----------":apdat_.itemData_[character.weapon_].name_
							, sx+90, sy, 70+(Jp()?0:32), 2
							, select_==CHOICE_WEAPON, select_==CHOICE_WEAPON, this, loopCounter_ );
					}

					// Touch x and width grow by the same 32 px as the non-Japanese command width.
					// For example, in Japanese tx is sx+45 and tw is 90, giving a touch area from
					// sx+35 that is 110 px wide.
					int tx = sx+45+(Jp()?0:-16), tw = 90+(Jp()?0:32);
					// The three rows register touch values 131072, 131073 and 131074 in select_
					// order: weapon, armor, skill.
					GameView.AddTouch( g, 3, tx-10, sy-1-5, tw+20, 24, 131072 );
					sy += 16;
					g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
					g.DrawString( LF(",-20"), "ｱｰﾏｰ", sx, sy );
					if( !character.Check(8) ){
						g.SetColor( Graphics.GetColorOfRGB( 128, 128, 128 ) );
						apdat_.DrawCommand( g, "不可", sx+90, sy, 70, 2
							, select_==CHOICE_DEFENSE, select_==CHOICE_DEFENSE, this, loopCounter_ );
					}
					else{
						g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
						apdat_.DrawCommand( g, character.armor_==-1?"----------":apdat_.itemData_[character.armor_].name_
							, sx+90, sy, 70+(Jp()?0:32), 2
							, select_==CHOICE_DEFENSE, select_==CHOICE_DEFENSE, this, loopCounter_ );
					}
					GameView.AddTouch( g, 3, tx-10, sy-1-5, tw+20, 24, 131073 );

					sy += 16;
					g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
					g.DrawString( LF(",-20"), "ｽｷﾙ", sx, sy );
					g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
					apdat_.DrawCommand( g, character.GetSkill()==-1?"----------":apdat_.skillData_[character.GetSkill()].name_
						, sx+90, sy, 70+(Jp()?0:32), 2
						, select_==CHOICE_SKILL, select_==CHOICE_SKILL, this, loopCounter_ );

					GameView.AddTouch( g, 3, tx-10, sy-1, tw+20, 24, 131074 );
				}
				else if( type_ == TYPE_RESIDENT_LVUP ){
					// A cost of -1 means no further level exists, and only a message is shown.
					int cost = character.GetLevelUpCost();
					if( cost == -1 ){
						g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
						g.DrawString( "最大レベルに達しています", 120, sy, 2 );
					}
					else{
						g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
						g.DrawString( "費用", win[7]+50, sy );
						// The cost turns red when the saved money is below it; the level-up
						// command below is still offered.
						if( apdat_.save_.lngs[AppData.SAVEL_MONEY] < cost )
							g.SetColor( Graphics.GetColorOfRGB( 200, 0, 0 ) );
						g.DrawString( YEN("万円",cost), win[5]-50, sy, 4 );
					}
				}
				else if( type_ == TYPE_CANVASS_RESIDENT ){
					sx = win[7]+90;
					string str = ""+character.inviteCulturePoint_;
					// The icon is placed left of the right-aligned number by estimating 10 px per
					// character plus 20. For example, "25" puts the icon at sx-45.
					apdat_.resCom_.DrawSeb( g, sx-5-StringEx.Length(str)*10-20, sy-3, AppData.RESCOM_SEB_ICON, 6 );
					apdat_.DrawNumImage( g, 85, str, sx-5, sy, 0, 4 );
					g.DrawString( "消費して勧誘", sx, sy );
				}

				sy = GetBoxFooterY( win[6] );
				g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
				if( type_ == TYPE_RESIDENT_INFO ){
					sx = win[7]+5;
					string str1 = "";
					if( select_==CHOICE_WEAPON ) str1 = "タッチで武器を変更します";
					else if( select_==CHOICE_DEFENSE ) str1 = "タッチでｱｰﾏｰを変更します";
					else if( select_==CHOICE_SKILL ) str1 = "タッチでｽｷﾙを確認します";
					g.DrawString( str1, 120, sy, 2 );
				}
				else if( type_ == TYPE_RESIDENT_LVUP ){
					// The level-up button and its touch area are only added while the character is
					// below the maximum level.
					if( !character.CheckMaxLevel() ){
						int[] ret = DrawCommand( g, "レベルアップする", 120, sy, 2, true, 10, true );
						GameView.AddTouch( g, 2, ret[0], ret[1]-10, ret[2], ret[3]+20 );
					}
				}
				else if( type_ == TYPE_CANVASS_RESIDENT ){
					int[] ret = DrawCommand( g, "勧誘する", 120, sy, 2, true, 10, true );
					GameView.AddTouch( g, 2, ret[0]-20, ret[1]-10, ret[2]+40, ret[3]+30 );
				}
			}
			else if( type_ == TYPE_EQUIP ){
				// arg1_ 3 compares against and labels the weapon, and 4 the armor. Any other value
				// leaves currEquip at -1 and shows no stat column.
				const int cKind = 4;
				int[] win = DrawWindow( g, 218, 186, "装備変更", 8, 24, 21, 80, cKind );
				int sx = win[7]+10, sy = GetBoxHeaderY( win[4] );
				int currEquip = -1;
				Character character = human_.GetCharacter();
				if( arg1_ == 3 ){
					currEquip = character.weapon_;
				}
				else if( arg1_ == 4 ){
					currEquip = character.armor_;
				}
				// The list shows 5 rows at a time starting at scrollValue_.
				DrawScroll( g, win, list1_.Length, 5, 0, 131072 );
				g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
				g.DrawString( "数量", win[5]-10, sy, 4 );
				if( arg1_ == 3 ){
					g.DrawString( "攻撃力", win[5]-46, sy, 4 );
				}
				else if( arg1_ == 4 ){
					g.DrawString( "防御力", win[5]-46, sy, 4 );
				}

				sy = win[4]+7;
				// Rows run from scrollValue_ to scrollValue_+4 and stop early at the end of
				// list1_.
				for( int i = scrollValue_; i < scrollValue_+5; i++ ){
					if( i >= list1_.Length ) break;
					int itemId = list1_[i];
					ItemData itemData = apdat_.itemData_[itemId];
					if( select_ == i ){
						g.SetColor( Graphics.GetColorOfRGB( 200, 200, 255 ) );
						g.FillRect( sx-1, sy-1, win[5]-10-sx+1, 14 );
					}
					// The row index is ORed into the touch value, so each visible row registers
					// its own value for the handler.
					GameView.AddTouch( g, 11, sx-1, sy-1, win[5]-10-sx+1, 14, 131072
						|i, TouchOption.Create(16) );

					// An "E" marks the item that is equipped now.
					if( currEquip == itemId ){
						g.SetColor( Graphics.GetColorOfRGB( 0, 0, 255 ) );
						g.DrawString( "E", sx, sy );
					}
					int num = apdat_.stock_[itemId];
					apdat_.DrawIcon( g, sx+10, sy-2, itemData.icon_ );
					g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
					// Items with zero stock are greyed but still listed and touchable.
					if( num == 0 ) g.SetColor( Graphics.GetColorOfRGB( 128, 128, 128 ) );
					g.DrawString( itemData.name_, sx+10+20, sy );
					if( arg1_ == 3 ){
						g.DrawString( ""+itemData.data_[4], win[5]-46, sy, 4 );
					}
					else if( arg1_ == 4 ){
						g.DrawString( ""+itemData.data_[1], win[5]-46, sy, 4 );
					}
					g.DrawString( LT("<0>個").Replace("<0>",""+num), win[5]-10, sy, 4 );
					if( select_ == i ){
						apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_R].Draw( g, sx-10, sy+6, apdat_.resCom_.img, -1 );
					}

					sy += 16;
				}

				sy = win[6]-37;
				g.SetColor( Graphics.GetColorOfRGB( 128, 184, 255 ) );
				g.DrawLine( win[7]+2, sy, win[5]-3, sy, 1 );
				sy += 4;

				// The detail panel reads list1_[select_], so select_ must be a valid index
				// whenever the list is non-empty.
				if( list1_.Length > 0 ){
					ItemData itemData = apdat_.itemData_[list1_[select_]];
					int[] data = itemData.data_;
					// Category 3 is shown as a weapon. The attack preview combines this candidate
					// weapon with the current armor.
					if( itemData.category_ == 3 ){
						g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
						g.DrawString( "射程", sx, sy );
						g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
						g.DrawString( data[5]==1?"近接":"遠距離", 115, sy, 4 );

						g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
						g.DrawString( "攻撃", 125, sy );
						{
							int offence = character.GetOffence(itemData.id_,character.armor_);
							g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
							g.DrawString( ""+offence, win[5]-10, sy, 4 );
						}
						sy += 16;
						// A range value above 1 adds the icon and the note that the character can
						// attack from the second row.
						if( data[5] > 1 ){
							apdat_.DrawIcon( g, win[7]+45-20, sy-3, 12 );
							g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
							g.DrawString( LF("10,,+1"), "2列目からでも攻撃可能", win[7]+45, sy );
						}
					}
					else{
						g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
						g.DrawString( "防御", sx, sy+(Jp()?0:-3) );
						// The defense preview combines the current weapon with this candidate
						// armor.
						int defence = character.GetDefense( character.weapon_, itemData.id_ );
						g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
						g.DrawString( ""+defence, 110, sy+(Jp()?0:-3), 4 );
						sy += 16;

						// data[3] values 1 and 2 each add a capture note. Japanese is drawn as one
						// centered line; other languages are wrapped by TextLayout across the
						// window width.
						if( data[3] > 0 ){
							g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
							if( data[3] == 1 ){
								if( Jp() ){
									g.DrawString( "小敵を1回の探索で1体近接で捕獲", 120, sy, 2 );
								}
								else{
									TextLayout.Draw( LF("10,,+1"), g, 
										"小敵を1回の探索で1体近接で捕獲", win[7]+2, sy-8, win[5]-win[7]-4, 24
										, Graphics.GetColorOfRGB( 60, 100, 200 ), 1, 2 );
								}
							}
							if( data[3] == 2 ){
								if( Jp() ){
									g.DrawString( "全敵を1回の探索で1体近接で捕獲", 120, sy, 2 );
								}
								else{
									TextLayout.Draw( LF("10,,+1"), g, "全敵を1回の探索で1体近接で捕獲", win[7]+2, sy-8, win[5]-win[7]-4, 24
										, Graphics.GetColorOfRGB( 60, 100, 200 ), 1, 2 );
								}
							}
						}
					}
				}
				sx = win[7]+5;
				sy = GetBoxFooterY( win[6] );
				g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
				// The footer hint changes to unequip when the selected item is the one equipped
				// now.
				if( list1_.Length > 0 && currEquip == list1_[select_] ){
					g.DrawString( "タッチで装備を外します", 120, sy, 2 );
				}
				else{
					g.DrawString( "タッチで装備します", 120, sy, 2 );
				}
			}
			else if( type_ == TYPE_TRAINING ){
				Character character = human_.GetCharacter();
				const int cKind = 4;
				int[] win = DrawWindow( g, 218, 168, "ﾚﾍﾞﾙｱｯﾌﾟ", 8, 24, 21, 80, cKind );
				int sx = win[7]+10, sy = GetBoxHeaderY( win[4] );
				g.SetColor( Graphics.GetColorOfRGB( 0, 0, 0 ) );
				g.DrawString( LF("10,,+1"), character.name_, 120, sy, 2 );
				sy = win[4]+7;
				resTraining_.DrawSeb( g, 70, sy, 0 );

				// trainingMode_ 0 shows a still pose, 1 plays the motion animation, and 2 shows
				// the still pose with a speech balloon.
				if( trainingMode_ == 0 ){
					apdat_.DrawHuman( g, 65, sy+60, character.GetDefaultMotionSeb(11), 0, 0, character );
				}else
				if( trainingMode_ == 1 ){
					apdat_.DrawHuman( g, 65, sy+60, character.GetDefaultMotionSeb(13), frame_%apdat_.resBBody_.seb[character.GetDefaultMotionSeb(13)].GetMaxFrame(), 0, character );
				}else
				if( trainingMode_ == 2 ){
					apdat_.DrawHuman( g, 65, sy+60, character.GetDefaultMotionSeb(11), 0, 0, character );
					apdat_.DrawFukidashi( AppData.FUKIDASHI.YATTA, g, 65, sy+60-20, false );
				}

				g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
				g.DrawString( LF("10,-6,+1"), "レベル", 120, sy );
				apdat_.DrawNumImage( g, 24, ""+character.level_, win[5]-34, sy, 0, 4 );
				sy += 16;
				string[] strs = new string[]{ "体力", "熟練", "労働", "探索" };
				string[] layouts = new string[]{ "10,-6,+1", "10,-6,+1", "10,-6,+1", "10,-6,+1" };
				int[] vals = new int[]{ character.GetHP(), character.GetFightingPower(), character.GetWorkingPower(), character.GetExplorePower() };
				for( int i = 0; i < strs.Length; i++ ){
					g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
					g.DrawString( LF(layouts[i]), strs[i], 120, sy );
					int baseVal = vals[i];
					// In mode 1 the gain numbers follow frame_. Mode 2 pins the start value at
					// 100, so every row is drawn in its settled position.
					if( trainingMode_ == 1 || trainingMode_ == 2 ){
						int startNum = frame_;
						if( trainingMode_ == 2 ){
							startNum = 100;
						}
						// A clip one row tall hides the gain text while it slides in from 14 px
						// above its row.
						g.SetClip( 0, sy, 240, 14 );
						g.SetColor( Graphics.GetColorOfRGB(30,30,30) );
						if( trainingUpStatus_[i]>0 ) g.SetColor( Graphics.GetColorOfRGB(0,0,0xc8) );
						string str = ""+trainingUpStatus_[i];
						// Zero and positive gains get a "+" prefix; only gains above zero are
						// drawn in blue.
						if( trainingUpStatus_[i]>=0 ) str = "+"+str;
						g.DrawString( LF(",+10"), str
							, win[5]-40+5, Graph.Easing(sy-14, sy, 8, startNum-i*9-1, -50 ) );
						g.ClearClip();
					}
					g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
					g.DrawString( LF(",+10"), ""+baseVal, win[5]-40, sy, 4 );
					
					sy += 16;
				}

				string skillStr = "";
				if( trainingMode_ == 1 || trainingMode_ == 2 ){
					int startNum = frame_;
					if( trainingMode_ == 2 ){
						startNum = 100;
					}

					// value1_ and value2_ differ when a skill was learned, and value2_ then
					// indexes the learned skill's name; otherwise a generic stat-increase message
					// is shown.
					if( value1_ != value2_ ){
						skillStr = LT("<0> <co=000000>を習得しました!!</co>")
								.Replace("<po=m>","")
								.Replace("<0>",apdat_.skillData_[value2_].name_);
					}
					else{
						skillStr = "能力値が上昇しました!!";
					}

					g.SetClip( 0, sy, 240, 14 );
					g.SetColor( Graphics.GetColorOfRGB(60,100,200) );
					g.DrawString2( skillStr, 120, Graph.Easing(sy-14, sy, 8, startNum-36-1, -50), 2 );
					g.ClearClip();
				}
				sy += 4;

				sx = win[7]+5;
				sy = GetBoxFooterY( win[6] );
				// The OK command appears only in mode 2, from frame 5 on.
				if( trainingMode_ == 2 && frame_ >= 5 ){
					DrawCommand( g, "了解", 120, sy, 2, true, 12, true );
				}

				// Touch value 2 is registered without a rectangle.
				GameView.AddTouch( 2 );
			}
			else if( type_ == TYPE_INVENTORY ){
				int cKind = 4;
				// ary1_ holds one int array of item ids per page; page_ also indexes the two-entry
				// header list, so here it can only be 0 or 1.
				if( ary1_.Size() > 1 ) cKind |= 0x2|0x1;
				int[] win = DrawWindow( g, 218, 184, LT("所持品 ")+(page_+1)+"/"+ary1_.Size(), 8, 24, 21, 80, cKind );

				int iconPos = 70;
				int sx = win[7]+10, sy = GetBoxHeaderY( win[4] );
				int iw = win[5]-(win[7]+iconPos)-10;
				int[] data = (int[])ary1_.ElementAt(page_);
				DrawScroll( g, win, data.Length, 4, 0, 131072 );
				string[] strs = new string[]{ "武器", "アーマー" };
				g.SetColor( Graphics.GetColorOfRGB(60,100,200) );
				g.DrawString( strs[page_], win[7]+5, sy );
				g.DrawString( "数量", win[5]-5, sy, 4 );
				sy = win[4]+7;
				// Four rows are shown from scrollValue_, stopping at the end of the current page's
				// array.
				for( int i = scrollValue_; i < scrollValue_+4; i++ ){
					if( i >= data.Length ) break;
					int itemId = data[i];
					ItemData itemData = apdat_.itemData_[itemId];
					if( select_ == i ){
						g.SetColor( Graphics.GetColorOfRGB( 200, 200, 255 ) );
						g.FillRect( sx-1, sy-1, win[5]-10-sx+1, 14 );
					}
					g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
					g.DrawString( itemData.name_, sx, sy );
					g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
					g.DrawString( LT("<0>個").Replace("<0>",""+apdat_.stock_[itemId]), win[5]-10, sy, 4 );

					if( select_ == i ){
						apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_R].Draw( g, sx-10, sy+6, apdat_.resCom_.img, -1 );
					}

					sy += 16;
				}

				sy = win[6]-52;
				g.SetColor( Graphics.GetColorOfRGB( 128, 184, 255 ) );
				g.DrawLine( win[7]+2, sy, win[5]-3, sy, 1 );
				sy += 4;

				sx = win[7]+5;
				sy = GetBoxFooterY( win[6] );
				g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
				GameView.AddTouch( 2 );
			}
			else if( type_ == TYPE_DEVELOP_LIST ){
				// The develop list works like the inventory but has three pages, each with its own
				// header icon, label and stat column.
				int cKind = 4;
				if( ary1_.Size() > 1 ) cKind |= 0x2|0x1;
				int[] win = DrawWindow( g, 218, 184, LT("開発 ")+(Jp()?"":" ")+(page_+1)+"/"+ary1_.Size(), 8, 24, 21, 80, cKind );

				int sx = win[7]+10, sy = GetBoxHeaderY( win[4] );
				int[] data = (int[])ary1_.ElementAt(page_);
				DrawScroll( g, win, data.Length, 5, 0, 131072 );
				string[] strs = new string[]{ "特殊", "武器", "アーマー" };
				int[] iconNums = new int[]{10,11,13};
				g.SetColor( Graphics.GetColorOfRGB(60,100,200) );
				apdat_.resCom_.DrawSeb( g, win[7]+10, sy-2, AppData.RESCOM_SEB_ICON, iconNums[page_] );
				
				g.DrawString( strs[page_], win[7]+30, sy );
				g.DrawString( "費用", win[5]-10, sy, 4 );
				if( page_ == 1 )
					g.DrawString( "攻撃", win[5]-64, sy, 4 );
				if( page_ == 2 )
					g.DrawString( "防御", win[5]-64, sy, 4 );
				
				sy = win[4]+7;
				for( int i = scrollValue_; i < scrollValue_+5; i++ ){
					if( i >= data.Length ) break;
					int itemId = data[i];
					ItemData itemData = apdat_.itemData_[itemId];
					if( select_ == i ){
						g.SetColor( Graphics.GetColorOfRGB( 200, 200, 255 ) );
						g.FillRect( sx-1, sy-1, win[5]-10-sx+1+5, 14 );
					}
					g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
					g.DrawString( LF("10,-7,+1,"), itemData.GetDevelopName(), sx+10, sy );
					GameView.AddTouch( g, 11, sx-1, sy-1, win[5]-10-sx+1, 14, 131072
						|i, TouchOption.Create(16) );

					if( apdat_.newDevelops_[itemData.id_] ){
						apdat_.resCom_.DrawSeb( g, sx-14+(Jp()?0:-3), sy+2, AppData.RESCOM_SEB_NEW );
					}
					// Only developments in rows actually drawn are marked as seen in list3_.
					list3_[itemData.id_] = 1;

					g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
					// The cost turns red when the saved money is below it; the row remains
					// selectable.
					if( apdat_.save_.lngs[AppData.SAVEL_MONEY] < itemData.GetDevelopCost() )
						g.SetColor( Graphics.GetColorOfRGB( 200, 0, 0 ) );
					g.DrawString( LF("10,+3,+1,"), YEN("万",itemData.GetDevelopCost()), win[5]-10, sy, 4 );

					g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
					if( page_ == 0 )
						apdat_.DrawIcon( g, win[5]-90+(Jp()?0:14), sy-3, itemData.icon_ );
					if( page_ == 1 ){
						if( itemData.data_[5] > 1 )
							apdat_.DrawIcon( g, win[5]-110+(Jp()?0:10), sy-3, 12 );
						g.DrawString( LF("10,-1,+1,"), ""+itemData.data_[4], win[5]-64, sy, 4 );
					}
					if( page_ == 2 )
						g.DrawString( LF("10,-1,+1,"), ""+itemData.data_[1], win[5]-64, sy, 4 );

					if( select_ == i ){
						apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_R].Draw( g, sx-10, sy+6, apdat_.resCom_.img, -1 );
					}

					sy += 16;
				}
				// With an empty page, a centered message replaces the rows.
				if( data.Length == 0 ){
					g.SetColor( Graphics.GetColorOfRGB(30,30,30) );
					g.DrawString( "開発出来る物はありません", 120, sy+32, 34 ); 
				}

				sy = win[6]-21-16;
				g.SetColor( Graphics.GetColorOfRGB( 128, 184, 255 ) );
				g.DrawLine( win[7]+2, sy, win[5]-3, sy, 1 );
				sy += 4;

				ItemData itemData0 = null;
				CategoryData category = null;
				// When select_ is outside the page, itemData0 stays null and the whole detail
				// panel is skipped; category is only read when itemData0 is set.
				if( select_ < data.Length ){
					itemData0 = apdat_.itemData_[data[select_]];
					category = itemData0.GetCategoryData();
				}
				if( itemData0 != null ){
					// Materials are laid out right to left from win[5]-10, stepping 84 px in
					// Japanese and 64 px otherwise. For example, two Japanese materials sit at
					// win[5]-10 and win[5]-94; in other languages the first of several shifts a
					// further 8 px left.
					if( category.Check(1) ){
						g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
						g.DrawString( LF("10,-6,+1,"), "材料", sx, sy );
						int matX = win[5]-10;
						g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
						for( int i = itemData0.materials_.Length-1; i >= 0; i-- ){
							g.DrawString( LF("10,+8,+1,"), apdat_.itemData_[itemData0.materials_[i][0]].name_, matX-24-((!Jp()&&i==0&&itemData0.materials_.Length>1)?8:0), sy, 4 );
							g.DrawString( LF("10,,+1,"), LT("<0>個").Replace("<0>",""+itemData0.materials_[i][1]), matX-((!Jp()&&i==0&&itemData0.materials_.Length>1)?8:0), sy, 4 );
							if( Jp() ) matX -= 84;
							else       matX -= 64;
						}

						sy += 16;
						g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
						g.DrawString( LF("10,-6,+1,"), "価格", sx, sy );
						g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
						g.DrawString( LF("10,,+1,"), YEN("万円",itemData0.price_), win[5]-10, sy, 4 );
					}
					else if( category.id_ == 3 ){
						int[] data0 = itemData0.data_;
						g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
						g.DrawString( "攻撃", sx, sy );
						g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
						g.DrawString( ""+data0[4], 115, sy, 4 );

						g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
						g.DrawString( "所有", 125, sy );
						g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
						g.DrawString( LT("<0>個").Replace("<0>",""+apdat_.stock_[itemData0.id_]), win[5]-10, sy, 4 );
						sy += 16;
						if( data0[5] > 1 ){
							apdat_.DrawIcon( g, win[7]+45-20-(Jp()?0:20), sy-3, 12 );
							g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
							g.DrawString( "2列目からでも攻撃可能", win[7]+45-(Jp()?0:20), sy );
						}
					}
					else if( category.id_ == 4 ){
						int[] data0 = itemData0.data_;
						g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
						g.DrawString( "防御", sx, sy );
						g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
						g.DrawString( ""+data0[1], 115, sy, 4 );

						g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
						g.DrawString( "所有", 125, sy );
						g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
						g.DrawString( LT("<0>個").Replace("<0>",""+apdat_.stock_[itemData0.id_]), win[5]-10, sy, 4 );
					}
					else{
						TextLayout.Draw( LF("8,,+4,"), g, 
							itemData0.explain_, win[7]+10, sy, win[5]-win[7]-20, 32
							, Graphics.GetColorOfRGB( 30, 30, 30 ), 4, 0 );
					}
				}
				sx = win[7]+5;
				sy = GetBoxFooterY( win[6] );
				g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
				g.DrawString( "タッチで開発を開始します", 120, sy, 2 );
			}
			else if( type_ == TYPE_GET_ITEMS ){
				const int cKind = 4;
				int[] win = DrawWindow( g, 190, 116, "戦利品", 8, 24, 21, 80, cKind );

				int sx = win[7]+10, sy = GetBoxHeaderY( win[4] );
				g.SetColor( Graphics.GetColorOfRGB( 60, 100, 200 ) );
				g.DrawString( explore_.GetPlaceName(), 120, sy, 2 );

				// The loot animation advances one frame per draw call, wrapping at the sprite's
				// frame count, so its speed follows the draw rate rather than frame_.
				resEvents_[0].DrawSeb( g, 30, sy+15-65, 0, eventAnim_[0] );
				eventAnim_[0] = (eventAnim_[0]+1)%resEvents_[0].seb[0].GetMaxFrame();

				sy = win[4]+7+6;
				
				if( page_ == 0 ){
					for( int i = 0; i < ary1_.Size(); i++ ){
						int[] data = (int[])ary1_.ElementAt(i);
						int itemId = data[0];
						string str0 = "", str1 = "";
						// Item id -1 is money and -2 is research points; any other id indexes
						// itemData_.
						if( itemId == -1 ){ str0 = "お金"; str1 = YEN("万円",data[1]); }
						else if( itemId == -2 ){ str0 = "研究ﾎﾟｲﾝﾄ"; str1 = LT("<0>P").Replace("<0>",""+data[1]); }
						else{
							ItemData itemData = apdat_.itemData_[itemId];
							str0 = itemData.name_;
							str1 = LT("<0>個").Replace("<0>",""+data[1]);
						}
						g.SetClip( 0, sy-1, 240, 14 );
						g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
						// Each row starts 16 px below its place and rises one px per frame,
						// settling once frame_ reaches 16+16*i. For example, row 1 at frame 10 is
						// still 22 px low and hidden by the row clip.
						g.DrawString( str0, sx, sy+AppData.ClampMin(16+i*16-frame_,0) );
						g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
						g.DrawString( str1, win[5]-10, sy+AppData.ClampMin(16+i*16-frame_,0), 4 );
						g.ClearClip();
						sy += 16;
					}
				}
				else{
					int[] data = (int[])ary2_.ElementAt(page_-1);
					ItemData itemData = apdat_.itemData_[data[0]];
					// ﾚｼﾋﾟ
					if( itemData.category_ == 2 && itemData.execsScript_[0][0] == 17 ){
						ChipModel chipModel = apdat_.chipModels_[itemData.execsScript_[0][1]];
						g.SetClip( 0, 0, 240, sy+32-5+2 );

						apdat_.resChip_.DrawSeb( g, sx-20+30+(Jp()?0:-8), sy-19+32-8+AppData.ClampMin(28-frame_*2,0), chipModel.seb_,
							AppData.ClampMin(chipModel.frame_,0) );
						g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
						g.DrawString( LF("10,-16,-4"), chipModel.name_, sx+68, sy+AppData.ClampMin(60-frame_*2,0) );
						g.DrawString( LF("10,-16,-4"), LT("が開発出来ます"), sx+68, sy+16+AppData.ClampMin(60-frame_*2,0) );
						g.ClearClip();
					}
					else{
						g.SetClip( 0, sy-1, 240, 14 );
						g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
						g.DrawString( itemData.name_, sx, sy+AppData.ClampMin(16-frame_,0) );
						g.SetColor( Graphics.GetColorOfRGB( 30, 30, 30 ) );
						g.DrawString( LT("<0>個").Replace("<0>",""+data[1]), win[5]-10, sy+AppData.ClampMin(16-frame_,0), 4 );
						g.ClearClip();
					}
				}
				sx = win[7]+5;
				sy = GetBoxFooterY( win[6] );
				// The OK button waits until the slide-ins finish: 16 frames per loot row on page
				// 0, 30 for a recipe and 16 for another item, plus 6. For example, 3 loot rows
				// give 54.
				int doneFrame = 0;
				if( page_ == 0 ){
					doneFrame = 16*ary1_.Size();
				}
				else{
					int[] data = (int[])ary2_.ElementAt(page_-1);
					ItemData itemData = apdat_.itemData_[data[0]];
					// ﾚｼﾋﾟ
					if( itemData.category_ == 2 && itemData.execsScript_[0][0] == 17 ){
						doneFrame = 30;
					}
					else{
						doneFrame = 16;
					}
				}
				doneFrame += 6;

				if( doneFrame <= frame_ ){
					g.SetColor( Graphics.GetColorOfRGB( 0, 0, 0 ) );
					int[] ret = DrawCommand( g, "了解", 120, sy, 2, true, 20, true );
				}

				GameView.AddTouch( 2 );
			}
			else{
				// Any type not handled above is drawn by _draw3.
				_draw3( g );
			}
		}
	}
}
