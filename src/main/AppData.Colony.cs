/*
 * Colony-side helpers on the shared AppData partial class. They read and change state held on the
 * class, mainly the save_.ints slots, the humans_, soldierForce_, enemyForce_ and dispatchTeam_
 * vectors, the map_ chip tables and several reusable scratch buffers (outline images,
 * drawCommand_tmp, getAllStock_tmp). The helpers cover upkeep and research sums, outlines, meters,
 * command text, rocket launch and return state, lookups by cell, type, member or position, and the
 * arranging and merging of fighting groups. An explore dispatch runs in a set order: a
 * StartXxxExplorer method builds the DispatchTeam and queues each member's walk, then
 * StartExploreGroupAfter charges the cost, plans random events, registers the team and rewrites
 * the per-type member flag array. Several methods return shared arrays that the next call
 * overwrites.
 */
using bririlin.unity.ui;

namespace main {

using bririlin.unity.util;
using bririlin.unity.io;
using data;
using game;
using java.util;
using java.lang;

public partial class AppData {

	/// <summary>
	/// マップチップの基準座標から x, y 座標へ移動するのに適している隣接マップチップの方向を調べます。
	/// </summary>
	/// <returns>0:上 1:右 2:下 3:左</returns>
	public int GetPreferenceDirection(int x, int y) {
		// Works in the top-view space: it finds the cell holding (x, y), takes that cell's center,
		// and compares the transformed offsets, so the axis with the larger offset decides the
		// side.
		int[] cell = GetCellLocation(x, y);
		int xi = cell[0];
		int yi = cell[1];

		// Stays -1 when |dx| equals |dy|, which includes a point exactly on the cell center.
		// Example: dx 5, dy -2 gives 1 (right); dx -1, dy 4 gives 2 (down).
		int dir = -1;

		cell = GetCellCenter(xi, yi);
		int dx = TransformTopViewX(x, y) - TransformTopViewX(cell[0], cell[1]);
		int dy = TransformTopViewY(x, y) - TransformTopViewY(cell[0], cell[1]);
		int adx = JMath.Abs(dx);
		int ady = JMath.Abs(dy);
		if( adx > ady ) {
			if( dx > 0 ) {
				dir = 1;
			} else {
				dir = 3;
			}
		} else if( adx < ady ) {
			if( dy > 0 ) {
				dir = 2;
			} else {
				dir = 0;
			}
		}
		return dir;
	}
	
	/// <summary>
	/// 月々掛る必要経費の合計を求めます。
	/// </summary>
	public int GetTotalUpkeep() {
		int sum = 0;
		for( int i = 0; i < chipModels_.Length; i++ ) {
			if( chipModels_[i] == null || chipModels_[i].upkeep_ <= 0 ) {
				continue;
			}
			// The number of chips placed for this model, taken from modelTable_ by the model id,
			// is multiplied by the per-chip upkeep. Example: 3 chips at upkeep 20 add 60. Models
			// with zero or negative upkeep are skipped above.
			sum += map_.modelTable_[chipModels_[i].id_].Size() * chipModels_[i].upkeep_;
		}
		return sum;
	}

	/// <summary>
	/// 現在進行中の研究の完成度を求めます。
	/// </summary>
	public int GetResearchRatio() {
		// -1 in the develop-item slot means no research is running. Otherwise the result is an
		// integer percentage of elapsed over total develop time, e.g. 30 of 120 gives 25.
		if( save_.ints[SAVEI_DEVELOP_ITEM] == -1 ) {
			return 0;
		}
		return save_.ints[SAVEI_DEVELOP_TIME] * 100 / itemData_[ save_.ints[SAVEI_DEVELOP_ITEM] ].GetDevelopTime();
	}
	
	/// <summary>
	/// Stamps the sprite at the eight outer positions of a 3x3 grid spaced lineWidth apart into a
	/// white buffer. A second buffer is filled with color, the first is composited onto it with
	/// render mode 2, and the sprite is drawn once more at the middle offset. Black is then made
	/// transparent and the result is copied to g so the sprite origin lands on (x, y).
	/// </summary>
	public void DrawOutline(Graphics g, int x, int y, Seb seb, Image[] images, int frame, int lineWidth, int color) {
		int[] bound = seb.GetBoundingRect();
		// The buffer needs lineWidth spare on each side of the bounding rect {x, y, w, h}. Bounds
		// (-10, -20, 20, 20) with lineWidth 2 give 24 by 24.
		int w = bound[2] + lineWidth * 2;
		int h = bound[3] + lineWidth * 2;
		// Both buffers are kept between calls and replaced only when too small, so they can be
		// larger than w by h. The fills below cover the whole image, but only the w by h corner is
		// used.
		if( imgOutline1_ != null ) {
			if( imgOutline1_.GetWidth() < w || imgOutline1_.GetHeight() < h ) {
				// The two buffers always share a size, so both graphics and images are released
				// and recreated together.
				graOutline1_.Dispose( false );
				graOutline1_ = null;
				imgOutline1_.Dispose();
				imgOutline1_ = null;
				graOutline2_.Dispose( false );
				graOutline2_ = null;
				imgOutline2_.Dispose();
				imgOutline2_ = null;
			}
		}
		if( imgOutline1_ == null ) {
			imgOutline1_ = Image.CreateImage(w, h, Image.Format.RGB24 );
			graOutline1_ = imgOutline1_.GetGraphics();
			imgOutline2_ = Image.CreateImage(w, h, Image.Format.RGB24 );
			graOutline2_ = imgOutline2_.GetGraphics();
		}
		
		graOutline1_.SetColor( Graphics.GetColorOfRGB(255, 255, 255) );
		graOutline1_.FillRect( 0, 0, imgOutline1_.GetWidth(), imgOutline1_.GetHeight() );
		graOutline1_.SetRenderMode(0, 0, 0);
		for( int j = 0; j < 3; j++ ) {
			for( int i = 0; i < 3; i++ ) {
				if( j == 1 && i == 1 ) {
					continue;
				}
				// Subtracting bound[0] and bound[1] moves the sprite so its bounding rect starts
				// at (i * lineWidth, j * lineWidth). With bounds (-10, -20, 20, 20) and lineWidth
				// 2, i = 0 draws at x 10 and covers 0 to 20, and i = 2 draws at x 14 and covers 4
				// to 24.
				seb.DrawFrame( graOutline1_, i * lineWidth - bound[0], j * lineWidth - bound[1], images, frame );
			}
		}
		graOutline1_.SetRenderMode(0, 255, 0);

		graOutline2_.SetColor( color );
		graOutline2_.FillRect(0, 0, imgOutline2_.GetWidth(), imgOutline2_.GetHeight());
		graOutline2_.SetRenderMode( 2, 255, 255 );
		graOutline2_.DrawImage( imgOutline1_, 0, 0, 0, 0, w, h );
		graOutline2_.SetRenderMode(0, 0, 0);
		// The unshifted copy sits at offset lineWidth on both axes, the same spot as the skipped
		// middle cell of the grid.
		seb.DrawFrame( graOutline2_, lineWidth - bound[0], lineWidth - bound[1], images, frame );
		graOutline2_.SetRenderMode(0, 255, 0);
		// Pixels left black in the final buffer are skipped when it is drawn onto g.
		imgOutline2_.SetTransparentColor( Graphics.GetColorOfRGB(0, 0, 0) );
		imgOutline2_.SetTransparentEnabled( true );
		// This undoes the buffer shift. With x 100, bound[0] -10 and lineWidth 2, the buffer goes
		// to 88, and the sprite drawn at 12 inside it lands at 100.
		g.DrawImage( imgOutline2_, x + bound[0] - lineWidth, y + bound[1] - lineWidth, 0, 0, w, h );
	}
	
	/// <summary>
	/// Follows the same stamp, composite and redraw steps for the (u, v, w, h) part of an image.
	/// The two buffers are created per call, sized to the part plus lineWidth on each side, and
	/// disposed at the end, so nothing is cached.
	/// </summary>
	public void DrawOutline(Graphics g, int x, int y, Image img, int u, int v, int w, int h, int lineWidth, int color) {
		Image temp = Image.CreateImage(w + lineWidth * 2, h + lineWidth * 2, Image.Format.RGB24 );
		Graphics g1 = temp.GetGraphics();
		Image img1 = Image.CreateImage(temp.GetWidth(), temp.GetHeight(), Image.Format.RGB24 );
		Graphics g2 = img1.GetGraphics();

		g1.SetColor( Graphics.GetColorOfRGB(255, 255, 255) );
		g1.FillRect( 0, 0, temp.GetWidth(), temp.GetHeight() );
		g1.SetRenderMode(0, 0, 0);
		for( int j = 0; j < 3; j++ ) {
			for( int i = 0; i < 3; i++ ) {
				if( j == 1 && i == 1 ) {
					continue;
				}
				g1.DrawImage(img, i * lineWidth, j * lineWidth, u, v, w, h);
			}
		}
		g1.SetRenderMode(0, 255, 0);

		g2.SetColor( color );
		g2.FillRect(0, 0, img1.GetWidth(), img1.GetHeight());
		g2.SetRenderMode( 2, 255, 255 );
		g2.DrawImage( temp, 0, 0 );
		g2.SetRenderMode(0, 0, 0);
		g2.DrawImage(img, lineWidth, lineWidth, u, v, w, h);
		g2.SetRenderMode(0, 255, 0);
		img1.SetTransparentColor( Graphics.GetColorOfRGB(0, 0, 0) );
		img1.SetTransparentEnabled( true );
		// The buffer is drawn lineWidth up and to the left, so the part's top-left corner lands on
		// (x, y).
		g.DrawImage( img1, x - lineWidth, y - lineWidth );

		g1.Dispose(false);
		temp.Dispose();
		g2.Dispose(false);
		img1.Dispose();
	}
	
	public void StartRocket() {
		MapChip rocket = (MapChip)map_.modelTable_[CHIP_BASE].FirstElement();
		rocket.SetFrame(1);
		// Assumes CHIP_BASE has at least one chip. The draw position is stored scaled by
		// 10000.
		save_.ints[SAVEI_ROCKET_X] = rocket.drawX_ * 10000;
		save_.ints[SAVEI_ROCKET_Y] = rocket.drawY_ * 10000;
		// A launch starts from height 0 with zero vertical speed, in mode 1 on frame 0.
		save_.ints[SAVEI_ROCKET_HEIGHT] = 0;
		save_.ints[SAVEI_ROCKET_VH] = 0;
		save_.ints[SAVEI_ROCKET_MODE] = 1;
		save_.ints[SAVEI_ROCKET_FRAME] = 0;
	}
	
	/// <summary>
	/// Puts the rocket back over the first CHIP_BASE chip, using the same scaled position as
	/// StartRocket. It starts at height 5000000 with vertical speed -100000, a wait of 20 and mode
	/// 3. Unlike StartRocket, it leaves the frame slot unchanged.
	/// </summary>
	public void ReturnRocket() {
		MapChip rocket = (MapChip)map_.modelTable_[CHIP_BASE].FirstElement();
		rocket.SetFrame(1);
		save_.ints[SAVEI_ROCKET_X] = rocket.drawX_ * 10000;
		save_.ints[SAVEI_ROCKET_Y] = rocket.drawY_ * 10000;
		save_.ints[SAVEI_ROCKET_HEIGHT] = 5000000;
		save_.ints[SAVEI_ROCKET_VH] = -100000;
		save_.ints[SAVEI_ROCKET_WAIT] = 20;
		save_.ints[SAVEI_ROCKET_MODE] = 3;
	}
	
	/// <summary>
	/// Returns an array indexed by each element's id_, with length one more than the largest id and
	/// null in the gaps. Ids {0, 3, 5} give length 6 with slots 1, 2 and 4 null. An empty list
	/// gives a length-1 array holding null.
	/// </summary>
	public BaseData[] AdjustDataList(BaseData[] list, int id) {
		// list の最大idを取得する
		int maxId = 0;
		// A negative id_ would leave maxId unaffected and then fail as an index in the copy loop.
		for( int i = 0; i < list.Length; i++ ) {
			if( maxId < list[i].id_ ) {
				maxId = list[i].id_;
			}
		}
		maxId++;

		// 新しいデータ配列を作る
		BaseData[] dataList = null;
		// id must be one of the DATA_ constants below; any other value leaves dataList null, and
		// the copy loop then throws on a non-empty list.
		if( id == DATA_CATEGORY ) {
			dataList = new CategoryData[maxId];
		}
		if( id == DATA_CHARA ) {
			dataList = new Character[maxId];
		}
		if( id == DATA_CHIP ) {
			dataList = new ChipModel[maxId];
		}
		if( id == DATA_EVENT ) {
			dataList = new EventData[maxId];
		}
		if( id == DATA_ITEM ) {
			dataList = new ItemData[maxId];
		}
		if( id == DATA_TECHNIQUE ) {
			dataList = new TechniqueData[maxId];
		}
		if( id == DATA_COLONY ) {
			dataList = new PlanetData[maxId];
		}
		if( id == DATA_BTLCMD ) {
			dataList = new SkillData[maxId];
		}
		if( id == DATA_BTLFLD ) {
			dataList = new BattleFieldData[maxId];
		}
		if( id == DATA_BULLET ) {
			dataList = new BulletData[maxId];
		}
		
		// list を dataList へコピーする
		for( int i = 0; i < list.Length; i++ ) {
			// When two elements share an id, the later one wins. Each element must be the
			// category's concrete type, or the typed array throws ArrayTypeMismatchException.
			dataList[ list[i].id_ ] = list[i];
		}

		return dataList;
	}
	
	/// <summary>
	/// The window is half-open, [start, end). When start &gt; end it wraps past the end of the
	/// cycle: start 22, end 5 accepts 23 and 3 and rejects 10. start == end takes the first branch
	/// and is always false.
	/// </summary>
	public static bool CheckTimeZone(int time, int start, int end) {
		if( start <= end ) {
			return (start <= time && time < end);
		}
		return (start <= time || time < end);
	}
	
	public void ResourceReDownload() {
	}
	
	public Human GetHuman(int xi, int yi, int type, int state) {
		for( int i = 0; i < humans_.Size(); i++ ) {
			Human human = (Human)humans_.ElementAt(i);
			// -1 for type or state means any value. The first match in humans_ order wins.
			if( (type != -1 && human.type_ != type) || (state != -1 && human.state_ != state) ) {
				continue;
			}
			// The float position is truncated to int before it is mapped to a cell.
			int[] cell = GetCellLocation( (int)human.x_, (int)human.y_ );	
			if( cell[0] == xi && cell[1] == yi ) {
				return human;
			}
		}
		
		return null;
	}
	
	public Human GetWorkshopHuman(MapChip workshop) {
		for( int i = 0; i < humans_.Size(); i++ ) {
			Human human = (Human)humans_.ElementAt(i);
			// Compares references, so a null workshop matches the first human with no workshop
			// set.
			if( human.workshop_ == workshop ) {
				return human;
			}
		}
		return null;
	}
	
	public Force SearchForce(int type, int xi, int yi) {
		Vector list = null;
		// Only types 0 (soldierForce_) and 1 (enemyForce_) are handled; any other type leaves list
		// null and throws on the first Size call.
		if( type == 0 ) {
			list = soldierForce_;
		}
		if( type == 1 ) {
			list = enemyForce_;
		}
		for( int i = 0; i < list.Size(); i++ ) {
			Force force = (Force)list.ElementAt(i);
			if( force.xi_ == xi && force.yi_ == yi ) {
				return force;
			}
		}
		return null;
	}
	
	public void DrawMeter(Graphics g, int x, int y, int value, int max, int scaleNum, bool reverse, int anchor) {
		// The default height is 12.
		DrawMeter(g, x, y, value, max, scaleNum, reverse, anchor, 12);
	}
	public void DrawMeter(Graphics g, int x, int y, int value, int max, int scaleNum, bool reverse, int anchor, int height) {
		// The bar is scaleNum * 2 + 3 pixels wide. Anchor bit 4 right-aligns it at x, and bit 2
		// centers it on x. max must be at least scaleNum so that part below is not zero.
		y -= 2;
		if( (anchor & 4) != 0 ) {
			x -= (scaleNum * 2 + 3);
		} else if( (anchor & 2) != 0 ) {
			x -= (scaleNum * 2 + 3) / 2;
		}
		g.SetColor( Graphics.GetColorOfRGB(0, 0, 0) );
		g.FillRect(x, y + 2, scaleNum * 2 + 3, height - 4);
		if( height > 8 ) {
			g.SetColor( Graphics.GetColorOfRGB(64, 64, 64) );
			g.FillRect(x + 1, y + 3, scaleNum * 2 + 1, height - 6);
		} else {
			// For heights of 8 or less, the inner gray frame is skipped and the segment area is
			// widened. Height 8 becomes 10, giving 2-pixel segments.
			y--;
			height += 2;
		}

		int start = 0,  end = scaleNum, inc = 1;
		if( reverse ) {
			start = scaleNum - 1;
			end = -1;
			inc = -1;
		}
		// Each 1-pixel column, placed every 2 pixels, stands for max / scaleNum of the value. num
		// shrinks by that amount per column, so columns fill in order, from the right when reverse
		// is set.
		int part = max / scaleNum;
		int num = value;
		
		for( int i = start; i != end; i+=inc ) {
			int meterHeight = height - 8;
			g.SetColor( Graphics.GetColorOfRGB(32, 32, 32) );
			g.FillRect(x + 2 + i * 2, y + 4, 1, meterHeight);
			// Example: max 100, scaleNum 10, value 35, height 12 gives meterHeight 4 and part 10.
			// Columns 0 to 2 are full, column 3 gets 5 * 4 / 10 = 2, and the rest stay empty
			// because num goes negative.
			int meterValue = ClampMax( num * meterHeight / part, meterHeight );
			if( meterValue > 0 ) {
				g.SetColor( Graphics.GetColorOfRGB(64, 255, 128) );
				g.FillRect(x + 2 + i * 2, y + 4 + (meterHeight - meterValue), 1, meterValue);
			}
			num -= part;
		}
	}
	
	public Vector[] Arrange(Vector humans, int lines) {
		Vector groups = new Vector();
		
		for( int i = 0; i < humans.Size(); i++ ) {
			Group group = new Group();
			Human human = (Human)humans.ElementAt(i);
			Character recruit = human.GetCharacter();
			group.humans_.AddElement( human );
			// Each human starts as a one-person group. Offense is attack scaled by attack speed,
			// and defense is HP scaled by 100 / (100 - defense). Attack speed must be non-zero and
			// defense below 100.
			group.offense_ = recruit.GetOffence() * 100 / recruit.GetAttackSpeed();
			group.defense_ = recruit.GetHP() * 100 / (100 - recruit.GetDefense());
			group.damage_ = group.offense_ * group.defense_;
			groups.AddElement( group );
		}

		while(true) {
			int largestDefenseIndex = -1,  largestDefense = -1;
			int largestOffenseIndex = -1,  largestOffense = -1;
			// Only one-person groups are looked at. Range 1 competes on defense and range 2 or
			// more on offense. Scanning runs from the end with a strict >, so on a tie the higher
			// index is kept.
			for( int i = groups.Size() - 1; i >= 0; i-- ) {
				Group group = (Group)groups.ElementAt(i);
				if( group.humans_.Size() != 1 ) {
					continue;
				}
				Human human = (Human)group.humans_.FirstElement();
				Character recruit = human.GetCharacter();
				int attackRange = recruit.GetAttackRange();
				if( attackRange == 1 ) {
					if( group.defense_ > largestDefense ) {
						largestDefenseIndex = i;
						largestDefense = group.defense_;
					}
				} else if( attackRange >= 2 ) {
					if( group.offense_ > largestOffense ) {
						largestOffenseIndex = i;
						largestOffense = group.offense_;
					}
				}
			}
			// Pairing stops once no single melee or no single ranged group is left. Each pass
			// moves the best melee human into the best ranged group, and that group, now of two,
			// is not picked again.
			if( largestDefenseIndex == -1 || largestOffenseIndex == -1 ) {
				break;
			}
			Group defenseGroup = (Group)groups.ElementAt(largestDefenseIndex);
			Group baseGroup = (Group)groups.ElementAt(largestOffenseIndex);
			baseGroup.humans_.AddElement( defenseGroup.humans_.FirstElement() );
			baseGroup.defense_ += defenseGroup.defense_;
			baseGroup.offense_ += defenseGroup.offense_;
			baseGroup.damage_ = baseGroup.defense_ * baseGroup.offense_;
			groups.RemoveElement(defenseGroup);
		}
		
		// A bubble sort puts the largest damage_ first.
		for( int i = 0; i < groups.Size() - 1; i++ ) {
			for( int j = groups.Size() - 1; j > i; j-- ) {
				Group l1 = (Group)groups.ElementAt(j);
				Group l2 = (Group)groups.ElementAt(j-1);
				if( l1.damage_ > l2.damage_ ) {
					groups.SetElementAt(l2, j);
					groups.SetElementAt(l1, j-1);
				}
			}
		}
		
		// lines must be at least 1 when humans is non-empty, or the dealing loop below never
		// empties groups.
		Vector[] arranged = new Vector[ lines ];
		for( int i = 0; i < arranged.Length; i++ ) {
			arranged[i] = new Vector();
		}
		int index = 0;
		while( groups.Size() > 0 ) {
			for( int i = 0; i < arranged.Length; i++ ) {
				if( arranged[i].Size() != index ) {
					continue;
				}
				Group group = (Group)groups.FirstElement();
				for( int j = 0; j < group.humans_.Size(); j++ ) {
					arranged[i].AddElement( group.humans_.ElementAt(j) );
				}
				groups.RemoveElementAt( 0 );
				if( groups.Size() == 0 ) {
					break;
				}
			}
			index++;
		}
		
		return arranged;
	}
	
	/// <summary>
	/// force must be in the list for its type_, since IndexOf below is used as an index. Any type_
	/// other than 1 uses soldierForce_.
	/// </summary>
	public bool HelpForce(Force force) {
		Vector forceList = soldierForce_;
		if( force.type_ == 1 ) {
			forceList = enemyForce_;
		}
		
		int[] num = new int[ forceList.Size() ];
		for( int i = 0; i < forceList.Size(); i++ ) {
			Force f = (Force)forceList.ElementAt(i);
			for( int j = 0; j < f.humans_.Size(); j++ ) {
				Human human = (Human)f.humans_.ElementAt(j);
				Character recruit = human.GetCharacter();
				// For each force, this counts its humans that are ranged, are last in the force,
				// or are followed by a melee human. A melee human followed by a ranged one is not
				// counted.
				if( recruit.GetAttackRange() >= 2 || j + 1 >= f.humans_.Size() || ((Human)f.humans_.ElementAt(j+1)).GetCharacter().GetAttackRange() == 1 ) {
					num[i]++;
				}
			}
		}

		int strong = 0,  finalValue = 0,  targetIndex = -1;
		for( int i = 0; i < num.Length; i++ ) {
			Force f = (Force)forceList.ElementAt(i);
			// Example: num 3, 4 humans and rows 2 apart score 3 * 1000 + 40 + 8. Only
			// scores above 0 can be chosen.
			int value = num[i] * 1000 + f.humans_.Size() * 10 + (10 - JMath.Abs(f.yi_ - force.yi_));
			// Strict > keeps the first force on ties.
			if( strong < value ) {
				strong = value;
				finalValue = num[i];
				targetIndex = i;
			}
		}
		if( targetIndex == -1 ) {
			return false;
		}

		int start = forceList.IndexOf(force);
		if( targetIndex == start ) {
			return false;
		}
		// Half the count gap between the chosen force and this one. A gap of 1 or less returns
		// false. Example: counts 7 and 2 give mergeNum 2 and step max(5 / 2, 1) = 2.
		int mergeNum = (finalValue - num[start]) / 2;
		if( mergeNum <= 0 ) {
			return false;
		}
		// The chosen force is passed as src, so its humans join this force and it is dropped from
		// the lists.
		MergeForce( (Force)forceList.ElementAt(targetIndex), force, mergeNum, ClampMin((num[targetIndex] - num[start]) / mergeNum, 1) );
		return true;
	}
	
	/// <summary>
	/// Reassigns every human of src to dest and appends it there, then removes src from both side
	/// lists. The removal from the list src is not in has no effect.
	/// </summary>
	public void MergeForce(Force src, Force dest, int num, int step) {
		for( int i = 0; i < src.humans_.Size(); i++ ) {
			Human human = (Human)src.humans_.ElementAt(i);
			human.force_ = dest;
			dest.humans_.AddElement(human);
		}
		soldierForce_.RemoveElement(src);
		enemyForce_.RemoveElement(src);
	}
	
	public int GetAllStock(int itemId) {
		int sum = 0;
		// Stock is summed over the chips GetMapChips returns for this flag value.
		MapChip[] mapChip = map_.GetMapChips( 524288 );
		for( int i = 0; i < mapChip.Length; i++ ) {
			sum += mapChip[i].GetStock(itemId);
		}
		return sum;
	}
	
	public int[] GetAllStock() {
		// The buffer is allocated once at itemData_.Length and returned on every call, so callers
		// share it and the next call overwrites it. Each chip's stock array must be no longer than
		// itemData_.
		if( getAllStock_tmp == null ) {
			getAllStock_tmp = new int[ itemData_.Length ];
		}
		for( int i = 0; i < getAllStock_tmp.Length; i++ ) {
			getAllStock_tmp[i] = 0;
		}
		MapChip[] mapChip = map_.GetMapChips( 524288 );
		for( int i = 0; i < mapChip.Length; i++ ) {
			int[] stock = mapChip[i].GetStocks();
			for( int j = 0; j < stock.Length; j++ ) {
				getAllStock_tmp[j] += stock[j];
			}
		}
		
		return getAllStock_tmp;
	}
	
	public int GetStockTotal(int[] stock) {
		// null counts as an empty stock.
		if( stock == null ) {
			return 0;
		}
		int sum = 0;
		for( int i = 0; i < stock.Length; i++ ) {
			sum += stock[i];
		}
		return sum;
	}
	
	public static int SearchInteger(int[] array, int key) {
		if( array == null ) {
			// Returns the first index holding key, or -1 when it is absent or the array is null.
			return -1;
		}
		for( int i = 0; i < array.Length; i++ ) {
			if( array[i] == key ) {
				return i;
			}
		}
		return -1;
	}
	
	public Human SearchHuman(int chara) {
		return SearchHuman(chara, humans_);
	}
	public Human SearchHuman(int chara, Vector humans) {
		// Matches on characterIndex_. The one-argument overloads search humans_.
		int index = SearchHumanIndex(chara, humans);
		if( index == -1 ) {
			return null;
		}
		return (Human)humans.ElementAt(index);
	}
	public int SearchHumanIndex(int chara) {
		return SearchHumanIndex(chara, humans_);
	}
	public int SearchHumanIndex(int chara, Vector humans) {
		for( int i = 0; i < humans.Size(); i++ ) {
			Human human = (Human)humans.ElementAt(i);
			if( human.characterIndex_ == chara ) {
				return i;
			}
		}
		return -1;
	}
	
	public DispatchTeam SearchDispatchTeam(int type) {
		for( int i = 0; i < dispatchTeam_.Size(); i++ ) {
			DispatchTeam team = (DispatchTeam)dispatchTeam_.ElementAt(i);
			if( team.type_ == type ) {
				return team;
			}
		}
		return null;
	}
	public DispatchTeam SearchDispatchTeamBits(int typeBits) {
		for( int i = 0; i < dispatchTeam_.Size(); i++ ) {
			DispatchTeam team = (DispatchTeam)dispatchTeam_.ElementAt(i);
			// Each team type maps to the bit 1 << type_, so type 2 is tested as value 4. The first
			// team in dispatchTeam_ order that passes the check is returned.
			if( BitUtil.Check(typeBits, 1 << team.type_) ) {
				return team;
			}
		}
		return null;
	}
	public DispatchTeam SearchDispatchTeamPos(int x, int y) {
		for( int i = 0; i < dispatchTeam_.Size(); i++ ) {
			DispatchTeam team = (DispatchTeam)dispatchTeam_.ElementAt(i);
			if( team.toX_ == x && team.toY_ == y ) {
				return team;
			}
		}
		return null;
	}
	public DispatchTeam SearchDispatchTeamMember(int chara) {
		for( int i = 0; i < dispatchTeam_.Size(); i++ ) {
			DispatchTeam team = (DispatchTeam)dispatchTeam_.ElementAt(i);
			for( int j = 0; j < team.member_.Size(); j++ ) {
				// Members are stored as boxed character indices.
				if( ((JInteger)team.member_.ElementAt(j)).IntValue() == chara ) {
					return team;
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Shared tail of the three StartXxxExplorer methods. The team must already hold its type,
	/// target and members, and every member needs a Human, because hp_ and stock_ are set without a
	/// null check.
	/// </summary>
	void StartExploreGroupAfter(DispatchTeam team, long startPoint) {
		team.mode_ = DispatchTeam.MODE_READY;
		{
			int max = 0;
			int cost = 0;
			for( int i = 0; i < team.member_.Size(); i++ ) {
				int chara = ((JInteger)team.member_.ElementAt(i)).IntValue();
				Character character = characters_[chara];
				cost += character.GetExploreCost();
				character.captured_ = false;
				int power = character.GetExplorePower();
				if( max < power ) {
					max = power;
					// The leader is the member with the highest explore power; a strict > keeps
					// the first on ties. If every power is 0 or less, leader_ is left as it was.
					team.leader_ = chara;
				}
				Human human = SearchHuman( character.id_ );
				human.hp_ = character.GetHP();
				if( human.stock_ != null ) {
					for( int j = 0; j < human.stock_.Length; j++ ) {
						human.stock_[j] = 0;
					}
				}
			}
			team.exploreProgress_ = startPoint;
			
			ExploreData exploreData = team.GetExploreData();
			
			// 探索の途中に起こるイベントを設定する。
			team.exploreRandomEvent_ = new Vector();
			if( !exploreData.Check(ExploreData.FLAG_INFINITY) ) {
				long tempProgress = team.exploreProgress_;
				// Up to four checkpoints, each one explore power times the event wait past the
				// last, stopping at the explore maximum. A rejected checkpoint still advances
				// tempProgress, so its slot is not retried. Example: max 1000 and a step of 150
				// from 0 give 150, 300, 450 and 600.
				for( int i = 0; i < 4; i++ ) {
					tempProgress += team.GetExplorePower() * DispatchTeam.GetRandomEventWait();
					if( tempProgress >= exploreData.GetExploreMax() ) {
						break;
					}
					long ratio = tempProgress * 100 / exploreData.GetExploreMax();
					bool canRegist = true;
					for( int j = 0; j < team.exploreRandomEvent_.Size(); j++ ) {
						long r = ((JLong)team.exploreRandomEvent_.ElementAt(j)).LongValue();
						// A checkpoint is rejected when its integer percentage matches an earlier
						// event's or a child's research_ value.
						if( r * 100 / exploreData.GetExploreMax() == ratio ) {
							canRegist = false;
						}
					}
					for( int j = 0; j < exploreData.children_.Size(); j++ ) {
						data.ExploreData child = (data.ExploreData)exploreData.children_.ElementAt(j);
						if( child.research_ == ratio ) {
							canRegist = false;
						}
					}
					if( canRegist ) {
						team.exploreRandomEvent_.AddElement( new JLong(tempProgress) );
					}
				}
			}

			// The summed explore cost is charged once for the whole team, then reported.
			SubMoney(cost);
			AddReport(REPORTTYPE_OUT, REPORT_EXPLORE, cost);
		}

		save_.ints[SAVEI_RIDE_TALK_CHARA] = team.leader_;
		
		if( CheckAlreadyEvent(EVENT_EXPLORE_START_ONLY) ) {
			ExecEvent(EVENT_START_STUDY_GROUP, team.GetExploreData().GetPlaceName() );
		}
		
		dispatchTeam_.AddElement(team);

		int[] member = null;
		// The explore data type must be block, map chip or planet, or member stays null and the
		// loop throws. The chosen flag array is cleared and then set to 1 at each member's
		// character index.
		if( team.GetExploreData().type_ == ExploreData.TYPE_BLOCK ) {
			member = exploreBlockMember_;
		}
		if( team.GetExploreData().type_ == ExploreData.TYPE_MAPCHIP ) {
			member = exploreMapChipMember_;
		}
		if( team.GetExploreData().type_ == ExploreData.TYPE_PLANET ) {
			member = explorePlanetMember_;
		}
		for( int i = 0; i < member.Length; i++ ) {
			member[i] = 0;
		}
		for( int i = 0; i < team.member_.Size(); i++ ) {
			int chara = ((JInteger)team.member_.ElementAt(i)).IntValue();
			member[chara] = 1;
		}
	}
	
	/// <summary>
	/// 指定の惑星に探索を派遣します。
	/// </summary>
	public void StartPlanetExplorer(PlanetData colony, int[] list, long startPoint) {
		DispatchTeam team = new DispatchTeam();
		team.type_ = DispatchTeam.TYPE_PLANET;
		team.toId_ = colony.id_;
		// The planet is no longer flagged as new once a team is sent.
		newPlanets_[colony.id_] = false;
		
		MapChip mapChip = (MapChip)map_.modelTable_[CHIP_BASE].FirstElement();
		for( int i = 0; i < list.Length; i++ ) {
			Character character = characters_[ list[i] ];
			character.ChangeState( 4 );
			team.member_.AddElement( new JInteger(character.id_) );
			Human human = SearchHuman( character.id_ );
			if( human != null ) {
				human.ClearQueue();
				human.ClearScript();
				human.WorkEnd();
				// Walking speed is at least 4.
				int speed = 4;
				if( speed < human.GetMoveSpeed() ) {
					speed = human.GetMoveSpeed();
				}
				// For a planet team, the state change to 1 is queued before the walk to the first
				// CHIP_BASE chip's cell center, and state 10 follows. The block and map-chip
				// versions call ChangeState(1) at once and queue state 13.
				human.AddCommandState( 1 );
				human.AddCommandMoveRoute(GetCellCenter(mapChip.xi_, mapChip.yi_), speed, 0);
				human.AddCommandState( 10 );
			}
		}
		
		StartExploreGroupAfter(team, startPoint);
	}

	/// <summary>
	/// 指定のブロックに探索を派遣します。
	/// </summary>
	public void StartBlockExplorer(int xi, int yi, int[] list, long startPoint) {
		DispatchTeam team = new DispatchTeam();
		team.type_ = DispatchTeam.TYPE_BLOCK;
		// Packs the block into one id with xi in the high bits and yi in the low 8 bits: xi 3, yi
		// 5 gives 773. A yi above 255 would spill into xi's bits.
		team.toId_ = (xi << 8) | yi;
		team.toX_ = xi;
		team.toY_ = yi;
		
		for( int i = 0; i < list.Length; i++ ) {
			Character character = characters_[ list[i] ];
			character.ChangeState( 4 );
			team.member_.AddElement( new JInteger(character.id_) );
			Human human = SearchHuman( character.id_ );
			if( human != null ) {
				human.ClearQueue();
				human.ClearScript();
				human.WorkEnd();
				int speed = 4;
				if( speed < human.GetMoveSpeed() ) {
					speed = human.GetMoveSpeed();
				}
				human.ChangeState( 1 );
				MapChip mapChip = map_.GetMapChipFromBlock(team.toX_, team.toY_);
				// Members walk to the center of the cell one down and one right of the block's map
				// chip.
				human.AddCommandMoveRoute(GetCellCenter(mapChip.xi_ + 1, mapChip.yi_ + 1), speed, 0);
				human.AddCommandState( 13 );
			}
		}

		StartExploreGroupAfter(team, startPoint);
	}

	/// <summary>
	/// 指定のマップチップに探索を派遣します。
	/// </summary>
	public void StartMapChipExplorer(int xi, int yi, int[] list, long startPoint) {
		DispatchTeam team = new DispatchTeam();
		team.type_ = DispatchTeam.TYPE_MAPCHIP;
		// mapchips_ is indexed row first, so [yi][xi].
		team.toId_ = map_.mapchips_[yi][xi].GetModelId();
		team.toX_ = xi;
		team.toY_ = yi;
		
		for( int i = 0; i < list.Length; i++ ) {
			Character character = characters_[ list[i] ];
			character.ChangeState( 4 );
			team.member_.AddElement( new JInteger(character.id_) );
			Human human = SearchHuman( character.id_ );
			if( human != null ) {
				human.ClearQueue();
				human.ClearScript();
				human.WorkEnd();
				int speed = 4;
				if( speed < human.GetMoveSpeed() ) {
					speed = human.GetMoveSpeed();
				}
				human.ChangeState( 1 );
				human.AddCommandMoveRoute(GetCellCenter(xi, yi), speed, 0);
				human.AddCommandState( 13 );
			}
		}
		
		StartExploreGroupAfter(team, startPoint);
	}
	
	public MapChip[] GetHotels() {
		MapChip[] hotels = map_.GetMapChips( 4194304 );
		
		int[] num = new int[ hotels.Length ];
		for( int i = 0; i < humans_.Size(); i++ ) {
			Human human = (Human)humans_.ElementAt(i);
			if( human.type_ != 5 ) {
				continue;
			}
			for( int j = 0; j < hotels.Length; j++ ) {
				// Guests are counted by hotel reference, counting only humans of type 5.
				if( human.hotel_ == hotels[j] ) {
					num[j]++;
				}
			}
		}
		
		// 宿泊中の観光客数と観光度から優先度を求める
		for( int i = 0; i < num.Length; i++ ) {
			// Priority is five per guest minus the hotel's sightseeing value. Example: 3 guests
			// and sightseeing 8 give 7.
			num[i] = num[i] * 5 - hotels[i].GetSightseeing();
		}
		return AdjustMapChip(hotels, num);
	}
	
	/// <summary>
	/// 目的地から近く、発着待ちが少ない宇宙港を返します。
	/// </summary>
	public MapChip GetSpacePort(int xi, int yi) {
		int[][][] routeMap = map_.GetRouteMap( xi, yi );
		MapChip[] ports = map_.GetMapChips( 2097152 );
		// The route map is built from the destination, and only ports linked to it are kept.
		ports = AdjustLinkedMapChip(ports, routeMap, false);
		int[] num = new int[ ports.Length ];
		for( int i = 0; i < ports.Length; i++ ) {
			num[i] = int.MaxValue;
			MapChip s = ports[i];
			int queueNum = GetQueueNum(s.xi_, s.yi_, 5);
			int[] xyMin = GetNearNeighborNode( routeMap, s.xi_, s.yi_ );
			num[i] = 0;
			// Score is the first value from GetNearNeighborNode divided by 10, plus 10 per queued
			// entry. Example: 120 and 2 queued give 12 + 20 = 32.
			num[i] += xyMin[0] / 10;
			num[i] += queueNum * 10;
		}
		
		MapChip port = null;
		int minNum = int.MaxValue;
		for( int i = 0; i < num.Length; i++ ) {
			// The lowest score wins, the first on ties. The result is null when no linked port
			// exists.
			if( num[i] < minNum ) {
				minNum = num[i];
				port = ports[i];
			}
		}
		
		return port;
	}
	
	/// <summary>
	/// コマンドテキストを描画します。
	/// </summary>
	/// <returns>
	/// 描画した長方形（0:左、1:上、2:幅、3:高さ）。
	/// </returns>
	public int[] DrawCommand(Graphics g, string str, float x, float y, int anchor, bool active, int margin, bool cursor, bririlin.unity.form.FormBase form, int frame) {
		Font font = g.GetFont();
		float fontWidth = font.StringWidthF( str );
		int fontHeight = font.GetHeight();
		// The highlight spans the anchored text plus margin on each side and 1 pixel above and
		// below. The caller's color is put back before the text is drawn.
		float[] pos = Graphics.GetAnchorPositionF(x, y, fontWidth, fontHeight, anchor);
		int color = g.GetColor();
		if( active ) {
			g.SetColor( Graphics.GetColorOfRGB(175, 175, 255) );
			g.FillRect(pos[0] - margin, pos[1] - 1, fontWidth + margin * 2, fontHeight + 2);
		}
		g.SetColor( color );
		
		g.DrawString( str, pos[0], pos[1] );

		if( cursor && IsTopForm(form) ) {
			// The finger sprite sits right of the highlight and loops through its frames by frame
			// modulo its frame count. It is drawn only when form is the top form.
			resCom_.DrawSeb(g, pos[0] + fontWidth + margin + 7, pos[1] + 6, RESCOM_SEB_FINGER_L, frame % resCom_.seb[RESCOM_SEB_FINGER_L].GetMaxFrame() );
		}
		
		// drawCommand_tmp is shared by all overloads and overwritten on the next call, so callers
		// must copy it if they keep it.
		drawCommand_tmp[0] = (int)(pos[0] - margin);
		drawCommand_tmp[1] = (int)(pos[1] - 1);
		drawCommand_tmp[2] = ((int)fontWidth) + margin * 2;
		drawCommand_tmp[3] = fontHeight + 2;
		return drawCommand_tmp;
	}
	public int[] DrawCommand(Graphics g, string str, float x, float y, int anchor, bool active, int margin, bool cursor, bririlin.unity.form.FormBase form, int frame, bririlin.unity.ui.TextFormat lf) {
		Font font = g.GetFont();
		int fontRestore = -1;
		float fontExtraX = 0,  fontExtraY = 0;
		// In non-Japanese mode with a format, the width is measured at the format's font size,
		// which is then restored, so the height uses the original size. lf.GetX and lf.GetY give
		// offsets from (x, y).
		if( !Language.Japanese() && lf != null ) {
			if( lf.GetFont() != -1 && lf.GetFont() != font.GetSize() ) {
				fontRestore = font.GetSize();
				font.SetSize(lf.GetFont());
			}
			fontExtraX = lf.GetX(x);
			fontExtraY = lf.GetY(y);
			fontExtraX -= x;
			fontExtraY -= y;
		}
		float fontWidth = font.StringWidthF( str );
		if( fontRestore != -1 ) {
			font.SetSize(fontRestore);
		}
		int fontHeight = font.GetHeight();
		float[] pos = Graphics.GetAnchorPositionF(x, y, fontWidth, fontHeight, anchor);
		int color = g.GetColor();
		if( active ) {
			g.SetColor( Graphics.GetColorOfRGB(175, 175, 255) );
			// The highlight and cursor are moved by the format offsets, but the returned rect
			// below is not.
			g.FillRect(pos[0] - margin + (int)fontExtraX, pos[1] - 1 + (int)fontExtraY, fontWidth + margin * 2, fontHeight + 2);
		}
		g.SetColor( color );
		
		g.DrawString( lf, str, pos[0], pos[1] );

		if( cursor && IsTopForm(form) ) {
			resCom_.DrawSeb(g, pos[0] + fontWidth + margin + 7 + (int)fontExtraX, pos[1] + 6 + (int)fontExtraY, RESCOM_SEB_FINGER_L, frame % resCom_.seb[RESCOM_SEB_FINGER_L].GetMaxFrame() );
		}

		drawCommand_tmp[0] = (int)(pos[0] - margin);
		drawCommand_tmp[1] = (int)(pos[1] - 1);
		drawCommand_tmp[2] = ((int)fontWidth) + margin * 2;
		drawCommand_tmp[3] = fontHeight + 2;
		return drawCommand_tmp;
	}
	
	public int[] DrawCommand(Graphics g, string str, float x, float y, float w, int anchor, bool active, bool cursor, bririlin.unity.form.FormBase form, int frame) {
		Font font = g.GetFont();
		int fontHeight = font.GetHeight();
		float fontWidth = font.StringWidthF( str );
		float[] pos = Graphics.GetAnchorPositionF(x, y, fontWidth, fontHeight, anchor);
		int color = g.GetColor();
		if( active ) {
			g.SetColor( Graphics.GetColorOfRGB(175, 175, 255) );
			// This overload uses a fixed-width highlight of w centered on x, and the rect and
			// cursor follow it while the text stays anchored.
			g.FillRect(x - w / 2, pos[1] - 1, w, fontHeight + 2);
		}
		g.SetColor( color );
		
		g.DrawString( str, pos[0], pos[1] );

		if( cursor && IsTopForm(form) ) {
			resCom_.DrawSeb(g, x + w / 2 + 7, pos[1] + 6, RESCOM_SEB_FINGER_L, frame % resCom_.seb[RESCOM_SEB_FINGER_L].GetMaxFrame() );
		}

		drawCommand_tmp[0] = (int)(x - w / 2);
		drawCommand_tmp[1] = (int)(pos[1] - 1);
		drawCommand_tmp[2] = (int)w;
		drawCommand_tmp[3] = fontHeight + 2;
		return drawCommand_tmp;
	}
	
	/// <summary>
	/// 指定の戦場のイメージ画像などをリソースにロードします。
	/// </summary>
	/// <param name="index"> 戦場IDを指定してください。
	/// 指定のIDで既にロードされている場合は何もしません。
	/// また、既にロードされている情報は解放されます。
	/// </param>
	public void LoadBattleField(int index) {
		// A null resource forces a reload even when the index matches. The old resource is
		// disposed and the cache marked -1 before loading. If loading throws, the cache stays -1
		// and the next call tries again.
		if( resBattleField_ == null ) {
			loadedBattleField_ = -1;
		}
		if( loadedBattleField_ == index ) {
			return;
		}
		if( resBattleField_ != null ) {
			resBattleField_.Dispose();
		}
		resBattleField_ = null;
		loadedBattleField_ = -1;
		
		// The image list name is built from the index, so index 4 reads "img4.inf".
		resBattleField_ = new ResourceManager("img"+index+".inf", "seb.inf", null, null, null, null, null);
		resBattleField_.Load( RecordStore.ReadRecord(1, 11), 3 );
		loadedBattleField_ = index;
	}
}


}
