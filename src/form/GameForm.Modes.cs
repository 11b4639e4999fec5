using System;
using System.Collections.Generic;
using bririlin.unity.math;
using bririlin.unity.ui;
using java.util;
using java.lang;
using main;
using game;
using data;

namespace form {

public partial class GameForm : MyFormBase {
	/// <summary>
	/// SubForm types opened from the map: a human, a cleared cell, an unconquered block.
	/// </summary>
	public static class FORM_TYPES {
		public const int HUMAN = SubForm.TYPE_RESIDENT_INFO;
		public const int MAPCHIP = SubForm.TYPE_BUILD_INFO;
		public const int RESIDENCE = SubForm.TYPE_BLOCK_INFO;
	}

	// Depth first; objects of equal depth keep their insertion order (kept in GOBJP_LAYER).
	private static int CompareZOrder(int[] a, int[] b) {
		if (a[GOBJP_DEPTH] != b[GOBJP_DEPTH]) {
			return a[GOBJP_DEPTH].CompareTo(b[GOBJP_DEPTH]);
		}
		return a[GOBJP_LAYER].CompareTo(b[GOBJP_LAYER]);
	}

	public void ClearZSortObjects() {
		gameObjectSize_[ZLIST_NORMAL] = 0;
	}

	public void InsertGameObject(int type, int id, int depth, int seb, int frame, int x, int y) {
		int[][] list = gameObjects_[ZLIST_NORMAL];
		int n = gameObjectSize_[ZLIST_NORMAL];
		// A busy screen can queue more than the list holds, so it grows.
		if (n == list.Length) {
			int[][] grown = new int[n * 2][];
			Array.Copy(list, grown, n);
			for (int i = n; i < grown.Length; i++) {
				grown[i] = new int[GOBJP_END];
			}
			gameObjects_[ZLIST_NORMAL] = list = grown;
		}
		int[] o = list[n];
		o[GOBJP_TYPE] = type;
		o[GOBJP_ID] = id;
		o[GOBJP_DEPTH] = depth;
		o[GOBJP_SEB] = seb;
		o[GOBJP_FRAME] = frame;
		o[GOBJP_X] = x;
		o[GOBJP_Y] = y;
		o[GOBJP_LAYER] = n;
		gameObjectSize_[ZLIST_NORMAL] = n + 1;
	}

	public void Zsort(int list) {
		Array.Sort(gameObjects_[list], 0, gameObjectSize_[list], Comparer<int[]>.Create(CompareZOrder));
	}

	public void DrawZSortObjects(Graphics g) {
		int[][] list = gameObjects_[ZLIST_NORMAL];
		for (int i = 0; i < gameObjectSize_[ZLIST_NORMAL]; i++) {
			int[] o = list[i];
			int seb = o[GOBJP_SEB];
			int frame = o[GOBJP_FRAME];
			int x = o[GOBJP_X];
			int y = o[GOBJP_Y];
			ResourceManager res;
			switch (o[GOBJP_TYPE]) {
			case GOBJTYPE_FUKIDASHI:
			case GOBJTYPE_GAME:
				res = apdat_.resGame_;
				break;
			case GOBJTYPE_COM:
				res = apdat_.resCom_;
				break;
			case GOBJTYPE_AURA:
			case GOBJTYPE_BATTLE:
				res = apdat_.resBattle_;
				break;
			case GOBJTYPE_BULLET:
				res = apdat_.resBullet_;
				break;
			case GOBJTYPE_MAPCHIP:
			case GOBJTYPE_RAIL:
				// A chip sheet index of 100 or more is on the season sheet.
				res = seb >= 100 ? apdat_.resChipSeason_ : apdat_.resChip_;
				seb %= 100;
				break;
			case GOBJTYPE_HUMAN:
			case GOBJTYPE_HEAD:
				apdat_.DrawHuman(g, x, y, seb, frame, (Human)apdat_.humans_.ElementAt(o[GOBJP_ID]));
				continue;
			case GOBJTYPE_HUMAN_LAYER: {
				// The sheet is in the low 16 bits, the layer count at bit 16 and the first layer
				// at bit 24.
				Human h = (Human)apdat_.humans_.ElementAt(o[GOBJP_ID]);
				apdat_.DrawHuman(g, x, y, seb & 0xFFFF, frame, h.type_, h.GetCharacter(), (seb >> 24) & 0xFF, (seb >> 16) & 0xFF, false, 0);
				continue;
			}
			case GOBJTYPE_SHADOW: {
				Human h = (Human)apdat_.humans_.ElementAt(o[GOBJP_ID]);
				int w = apdat_.GetHumanWidth(h.GetCharacter());
				g.SetColor(Graphics.GetColorOfRGB(30, 60, 30));
				g.FillRect(x - w / 2, y, w, 1);
				continue;
			}
			case GOBJTYPE_HP: {
				// The bar is 20 pixels wide at full HP, on the gauge frame the map uses.
				Human h = (Human)apdat_.humans_.ElementAt(o[GOBJP_ID]);
				int max = h.GetCharacter().GetHP();
				apdat_.resGame_.DrawSeb(g, x - 12, y + 2, AppData.RESGAME_SEB_BAR);
				g.SetColor(Graphics.GetColorOfRGB(27, 255, 115));
				g.FillRect(x - 10, y + 4, max > 0 ? AppData.Clamp(h.hp_, 0, max) * 20 / max : 0, 2);
				continue;
			}
			case GOBJTYPE_CHARA:
				// A stranded crew member or its vehicle; DrawHuman picks the vehicle sheet itself.
				apdat_.DrawHuman(g, x, y, seb, frame, 0, apdat_.characters_[o[GOBJP_ID]]);
				continue;
			default:
				res = apdat_.resGame_;
				break;
			}
			res.seb[seb].DrawFrame(g, x, y, res.img, frame, -1);
		}
	}

	public int[] GetCurCellLocation() {
		int[] c = apdat_.GetCellLocation(apdat_.save_.ints[AppData.SAVEI_CURSOR_X], apdat_.save_.ints[AppData.SAVEI_CURSOR_Y]);
		getCurCellLocation_tmp[0] = c[0];
		getCurCellLocation_tmp[1] = c[1];
		return getCurCellLocation_tmp;
	}

	public void SetCameraPosition(int x, int y) {
		game.Map map = apdat_.map_;
		camX_ = AppData.Clamp(x, map.viewX_, map.viewX_ + map.viewW_ - GetGameWidth());
		camY_ = AppData.Clamp(y, map.viewY_, map.viewY_ + map.viewH_ - GetGameHeight());
	}

	/// <summary>
	/// Map area shown at the current scale (100 = one map pixel a screen pixel).
	/// </summary>
	public int GetGameWidth() {
		return view_.GetGameWidth() * 100 / scale_;
	}

	public int GetGameHeight() {
		return (view_.GetGameHeight() - VIEW_Y) * 100 / scale_;
	}

	/// <summary>
	/// The view keeps its centre; the static layer is drawn again for the new size.
	/// </summary>
	public void SetScale(int scale) {
		int cx = camX_ + GetGameWidth() / 2;
		int cy = camY_ + GetGameHeight() / 2;
		scale_ = scale;
		SetCameraPosition(cx - GetGameWidth() / 2, cy - GetGameHeight() / 2);
		ResetOffscreen();
	}

	// The offscreen is 100/60 of the game size (GameScreenLayout), so 60 is the smallest scale.
	public int GetScaleMin() {
		return 60;
	}

	public int GetScaleMax() {
		return 100;
	}

	public void ResetOffscreen() {
		resetOffscreen_ = true;
	}

	public void RecalcSelectNodeMap() {
		nodeCalcX_ = -1;
		nodeCalcY_ = -1;
	}

	public ResourceManager GetChipResource(ChipModel m) {
		return m.seb_ >= 100 ? apdat_.resChipSeason_ : apdat_.resChip_;
	}

	public Seb GetChipSeb(ChipModel m) {
		return GetChipResource(m).seb[m.seb_ % 100];
	}

	/// <summary>
	/// Eases the cursor to the chip over 6 frames (state 5), then back to state 0.
	/// </summary>
	public void StartCatch(MapChip target) {
		catchHuman_ = null;
		catchMapChip_ = target;
		catchStartCursorX_ = apdat_.save_.ints[AppData.SAVEI_CURSOR_X];
		catchStartCursorY_ = apdat_.save_.ints[AppData.SAVEI_CURSOR_Y];
		catchFrame_ = 0;
		ChangeState(STATE_CATCH);
	}

	/// <summary>
	/// The map (area 17) in states 0, 1, 2 and 4: a drag of more than 4 pixels moves the camera
	/// (in the build states the cursor) with flick momentum; a tap presses select at the point.
	/// </summary>
	public override bool OnTouchEvent(TouchEvent e) {
		if (e.component.id == 17 && (state_ == STATE_MAIN || state_ == STATE_BUILD || state_ == STATE_DESTRUCT || state_ == STATE_BUILD_ROAD)) {
			int x = view_.lastTouchX;
			int y = view_.lastTouchY;
			bool build = state_ != STATE_MAIN;
			touchSkip_ = true;
			if (e.type == TouchEvent.DOWN) {
				buildDownX_ = x;
				buildDownY_ = y;
				touchDragCamera_ = false;
				touchBuildDrag_ = build;
				touchBuildDragFrame_ = 0;
				touchCameraSpeed_.Set(0f, 0f, 0f);
			} else if (e.type == TouchEvent.MOVE) {
				if (touchDragCamera_ || JMath.Abs(x - buildDownX_) > 4 || JMath.Abs(y - buildDownY_) > 4) {
					touchDragCamera_ = true;
					int dx = (buildDownX_ - x) * 100 / scale_;
					int dy = (buildDownY_ - y) * 100 / scale_;
					buildDownX_ = x;
					buildDownY_ = y;
					if (build) {
						SetCursor(apdat_.save_.ints[AppData.SAVEI_CURSOR_X] - dx, apdat_.save_.ints[AppData.SAVEI_CURSOR_Y] - dy);
						touchCameraSpeed_.Set(-dx, 0f, -dy);
					} else {
						SetCameraPosition(camX_ + dx, camY_ + dy);
						touchCameraSpeed_.Set(dx, 0f, dy);
					}
				}
			} else if (e.type == TouchEvent.TAP && !touchDragCamera_) {
				SetCursor(camX_ + x * 100 / scale_, camY_ + (y - VIEW_Y) * 100 / scale_);
				focus_ = null;
				// A tap on an exploring resident selects it, as moving the cursor onto it does.
				int cx = apdat_.save_.ints[AppData.SAVEI_CURSOR_X];
				int cy = apdat_.save_.ints[AppData.SAVEI_CURSOR_Y];
				for (int i = 0; i < apdat_.humans_.Size() && focus_ == null; i++) {
					Human human = (Human)apdat_.humans_.ElementAt(i);
					if (human.Visible() && human.GetCharacter().state_ == AppData.EXPLORER_STATE.EXPLORING &&
						BririlinMath.CheckHitPointRect(cx, cy, (int)human.x_ - 12, (int)(human.y_ - 22 - human.h_), 24, 30)) {
						focus_ = human;
					}
				}
				trackingFocus_ = false;
				cursorHideWait_ = 40;
				canvas_.Press(KeyCode.EXEC);
			}
			return false;
		}
		// The formation grid (area 27, states 6 and 7): a tap selects a cell, a second tap presses
		// select; a drag from a fighter enters state 7 and letting go on a cell swaps the two.
		if (e.component.id == 27 && (state_ == STATE_RANKS_EDIT || state_ == STATE_RANKS_CHANGE)) {
			int cell = -1;
			for (int y = 0; y < ranksEdit_.Length; y++) {
				for (int x = 0; x < ranksEdit_[y].Length; x++) {
					// The box the enemy grid gives its cells: 50 by 24 over the cell's frame.
					int cx = 175 + ranksEdit_.Length * 10 - (y * 15 + x * 50);
					int cy = BATTLE_OFS_Y - y * 24 - 5;
					if (view_.lastTouchX >= cx - 25 && view_.lastTouchX < cx + 25 && view_.lastTouchY >= cy - 22 && view_.lastTouchY < cy + 2) {
						cell = (y << 8) | x;
					}
				}
			}
			if (e.type == TouchEvent.DOWN) {
				dragHuman_ = cell == -1 ? null : ranksEdit_[cell >> 8][cell & 255];
				dragX_ = cell & 255;
				dragY_ = cell >> 8;
			} else if (e.type == TouchEvent.MOVE && dragHuman_ != null && cell != -1 && cell != (dragY_ << 8 | dragX_)) {
				if (ranksEditDrag_ == null) {
					ranksEditDrag_ = new int[]{dragX_, dragY_};
					ChangeState(STATE_RANKS_CHANGE);
				}
				ranksEditX_ = cell & 255;
				ranksEditY_ = cell >> 8;
			} else if (e.type == TouchEvent.TAP) {
				if (dragHuman_ != null && ranksEditDrag_ != null && cell == -1) {
					ranksEditDrag_ = null;
					ChangeState(STATE_RANKS_EDIT);
				} else if (cell != -1 && cell == GetTouchValue(0x20000, 0)) {
					canvas_.Press(KeyCode.EXEC);
				} else if (cell != -1) {
					select_ = cell;
				}
				dragHuman_ = null;
			}
			return false;
		}
		return true;
	}

	public override int GetTouchValue(int type, int index) {
		switch ((int)(type & 0xFFFF0000L)) {
		case 0x20000:
			// The cell or command the formation has selected, the enemy in state 8.
			if (state_ == STATE_RANKS_EDIT || state_ == STATE_RANKS_CHANGE) {
				return ranksEditY_ << 8 | (ranksEditY_ < ranksEdit_.Length ? ranksEditX_ : ranksCmd_);
			}
			if (state_ == STATE_RANKS_ENEMY) {
				return ranksEnemyY_ << 8 | ranksEnemyX_;
			}
			return select_;
		case 0xC0000:
			return ranksEnemyScroll_;
		}
		return base.GetTouchValue(type, index);
	}

	public override void SetTouchValue(int type, int value) {
		switch ((int)(type & 0xFFFF0000L)) {
		case 0x20000:
			select_ = value;
			break;
		case 0xC0000:
			// State 8 scrolls to the enemy cursor each frame, so the strip moves the cursor.
			ranksEnemyScroll_ = ranksEnemyX_ = value;
			break;
		default:
			base.SetTouchValue(type, value);
			break;
		}
	}

	/// <summary>
	/// State 1 places buildNo at the cursor, state 4 lays it as a road (flag 16384; model 46,
	/// the bridge, goes cell by cell, as demolition treats it). buildPermissions_ marks every
	/// cell it may go on; the road start is cleared.
	/// </summary>
	public bool BuildMode(int buildNo) {
		ChipModel model = apdat_.chipModels_[buildNo];
		buildNo_ = buildNo;
		buildRoadStartX_ = -1;
		buildRoadStartY_ = -1;
		game.Map map = apdat_.map_;
		buildPermissions_ = new bool[map.GetHeightNum()][];
		for (int y = 0; y < buildPermissions_.Length; y++) {
			buildPermissions_[y] = new bool[map.GetWidthNum()];
			for (int x = 0; x < buildPermissions_[y].Length; x++) {
				buildPermissions_[y][x] = IsBuildPossible(model.id_, x, y);
			}
		}
		ChangeState(model.Check(16384) && model.id_ != 46 ? STATE_BUILD_ROAD : STATE_BUILD);
		RecalcSelectNodeMap();
		return true;
	}

	/// <summary>
	/// State 2: a chip may go when its model has flag 32 and its removal terms pass, on a
	/// cleared block and joined land; exploring targets (flag 1048576) never, forests (flag
	/// 8388608) only once 『森林の伐採』 (ITEM_FOREST_CUT) is known. The reasons are drawn in _draw.
	/// </summary>
	public bool DestructMode() {
		buildRoadStartX_ = -1;
		buildRoadStartY_ = -1;
		game.Map map = apdat_.map_;
		buildPermissions_ = new bool[map.GetHeightNum()][];
		for (int y = 0; y < buildPermissions_.Length; y++) {
			buildPermissions_[y] = new bool[map.GetWidthNum()];
			for (int x = 0; x < buildPermissions_[y].Length; x++) {
				MapChip chip = map.mapchips_[y][x];
				ChipModel model = chip.GetModel();
				buildPermissions_[y][x] = model != null && map.GetBlockInfo(x, y) == 2 && model.Check(32)
					&& (model.removalTermScript_.Length == 0 || apdat_.CheckTermScript(model.removalTermScript_))
					&& map.findMapChips_[y][x] && !chip.Check(1048576) && !(chip.Check(8388608) && !apdat_.findItems_[AppData.ITEM_FOREST_CUT]);
			}
		}
		ChangeState(STATE_DESTRUCT);
		RecalcSelectNodeMap();
		return true;
	}

	/// <summary>
	/// BuildBefore keeps each hotel's sightseeing; BuildAfter tells which of them changed.
	/// </summary>
	public void BuildBefore() {
		beforeHotels_ = apdat_.map_.GetMapChips(4194304);
		beforeSight_ = new int[beforeHotels_.Length];
		for (int i = 0; i < beforeHotels_.Length; i++) {
			beforeSight_[i] = beforeHotels_[i].GetSightseeing();
		}
	}

	public void BuildAfter() {
		for (int i = 0; i < beforeHotels_.Length; i++) {
			MapChip hotel = beforeHotels_[i];
			if (!hotel.Check(4194304) || hotel.GetSightseeing() == beforeSight_[i]) {
				continue;
			}
			string text = LT(hotel.GetSightseeing() > beforeSight_[i] ? "『<0>』の観光度が<1>に上がりました" : "『<0>』の観光度が<1>に下がりました");
			text = bririlin.unity.util.StringUtil.Replace(text, "<0>", hotel.GetModel().name_);
			apdat_.AddPopupMessage(0, bririlin.unity.util.StringUtil.Replace(text, "<1>", JString.ValueOf(hotel.GetSightseeing())));
		}
		ResetOffscreen();
		RecalcSelectNodeMap();
	}

	/// <summary>
	/// IsBuildPossible2 on joined land (findMapChips_).
	/// </summary>
	public bool IsBuildPossible(int modelId, int x, int y) {
		return IsBuildPossible2(modelId, x, y) && apdat_.map_.findMapChips_[y][x];
	}

	/// <summary>
	/// A cleared cell, not under construction and not of the same model. A model that leaves a
	/// terrain behind (destructAfter_: a mine its rocks, a bridge its sea) goes only on that
	/// terrain; any other on flat ground (flag 2) that the player did not build (no flag 64), or
	/// on a road.
	/// </summary>
	public bool IsBuildPossible2(int buildNo, int x, int y) {
		game.Map map = apdat_.map_;
		if (!map.CheckRange(x, y) || map.GetBlockInfo(x, y) != 2) {
			return false;
		}
		MapChip chip = map.mapchips_[y][x];
		ChipModel model = apdat_.chipModels_[buildNo];
		ChipModel under = chip.GetModel();
		if (under == null || under.id_ == model.id_ || chip.IsConstructing()) {
			return false;
		}
		if (model.destructAfter_ != -1) {
			return under.id_ == model.destructAfter_;
		}
		return under.Check(2) && (!under.Check(64) || under.Check(16384));
	}

	/// <summary>
	/// Cells {x, y, frame} from the road start to the cursor cell, first along x and then along
	/// y; frame is the DIRECT1 direction to the next cell (the last one keeps the one before).
	/// Without a start it is the cursor cell alone; cells off the map are left out.
	/// </summary>
	public Vector GetBuildRoadList() {
		Vector list = new Vector();
		int[] end = GetCurCellLocation();
		int x = buildRoadStartX_ == -1 ? end[0] : buildRoadStartX_;
		int y = buildRoadStartY_ == -1 ? end[1] : buildRoadStartY_;
		int dir = 0;
		while (true) {
			int next = x != end[0] ? (x < end[0] ? 1 : 3) : (y != end[1] ? (y < end[1] ? 2 : 0) : -1);
			if (next != -1) {
				dir = next;
			}
			if (apdat_.map_.CheckRange(x, y)) {
				list.AddElement(new int[]{x, y, dir});
			}
			if (next == -1) {
				return list;
			}
			x += AppData.DIRECT1[next][0];
			y += AppData.DIRECT1[next][1];
		}
	}

	/// <summary>
	/// The model's price for every cell of the path it can be laid on; -1 before a start is set.
	/// </summary>
	public int GetBuildRoadPrice(int buildNo) {
		if (buildRoadStartX_ == -1) {
			return -1;
		}
		ChipModel model = apdat_.chipModels_[buildNo];
		int price = 0;
		Vector road = GetBuildRoadList();
		for (int i = 0; i < road.Size(); i++) {
			int[] c = (int[])road.ElementAt(i);
			if (IsBuildPossible(model.id_, c[0], c[1])) {
				price += model.price_;
			}
		}
		return price;
	}

	/// <summary>
	/// The removal cost of every chip of modelId along the path.
	/// </summary>
	public int GetDestructRoadPrice(int modelId) {
		int price = 0;
		Vector road = GetBuildRoadList();
		for (int i = 0; i < road.Size(); i++) {
			int[] c = (int[])road.ElementAt(i);
			MapChip chip = apdat_.map_.mapchips_[c[1]][c[0]];
			if (chip.GetModelId() == modelId) {
				price += chip.GetDestructCost();
			}
		}
		return price;
	}

	/// <summary>
	/// The clock: save int 3 counts the seconds of a week (86400), then weeks 0-3, months 0-11
	/// and years. Hotel guests raise their planet's friendship; a new month pays the upkeep and
	/// the research facilities' fees (flag 2048: data_[0] points in hundredths, data_[1] money).
	/// </summary>
	public void ProgressTime(int seconds, int frameCount) {
		for (int i = 0; i < apdat_.humans_.Size(); i++) {
			Human h = (Human)apdat_.humans_.ElementAt(i);
			if (h.type_ != AppData.HUMAN_TYPE.TOURIST || h.state_ != 6 || h.hotel_ == null) {
				continue;
			}
			PlanetData planet = apdat_.planetData_[h.GetCharacter().hometown_];
			int rank = planet.GetFriendshipRank();
			planet.decimalFriendship_ += h.hotel_.GetSightseeing();
			if (planet.decimalFriendship_ >= planet.GetFriendshipDecimalMax() * 100) {
				planet.decimalFriendship_ -= planet.GetFriendshipDecimalMax() * 100;
				planet.friendship_ = AppData.ClampMax(planet.friendship_ + 1, planet.GetFriendshipMax());
				apdat_.AddEffectFriendship(h.hotel_.drawX_ + 20, h.hotel_.drawY_, 1, 0);
				if (planet.GetFriendshipRank() > rank) {
					string text = bririlin.unity.util.StringUtil.Replace(LT("『<0>』との親交が『<1>』になりました"), "<0>", planet.name_);
					apdat_.AddPopupMessage(0, bririlin.unity.util.StringUtil.Replace(text, "<1>", PlanetData.FRIENDSHIP_NAME[planet.GetFriendshipRank()]));
				}
			}
		}
		int[] t = apdat_.save_.ints;
		t[AppData.SAVEI_TIME] += seconds;
		UpdateDispatchTeams(seconds);
		if (t[AppData.SAVEI_TIME] < 86400) {
			return;
		}
		t[AppData.SAVEI_TIME] -= 86400;
		ClearReport(AppData.REPORTTERM_WEEK);
		if (++t[AppData.SAVEI_WEEK] < 4) {
			return;
		}
		t[AppData.SAVEI_WEEK] = 0;
		ClearReport(AppData.REPORTTERM_MONTH);
		if (++t[AppData.SAVEI_MONTH] >= 12) {
			t[AppData.SAVEI_MONTH] = 0;
			t[AppData.SAVEI_YEAR]++;
			ClearReport(AppData.REPORTTERM_YEAR);
		}
		int upkeep = apdat_.GetTotalUpkeep();
		if (upkeep > 0) {
			apdat_.SubMoney(upkeep);
			apdat_.AddReport(AppData.REPORTTYPE_OUT, AppData.REPORT_MAINTENANCE, upkeep);
			apdat_.AddPopupMessage(0, bririlin.unity.util.StringUtil.Replace(LT("維持費 <0>を支払いました"), "<0>", YEN("万円", upkeep)));
		}
		MapChip[] labs = apdat_.map_.GetMapChips(2048);
		int fee = 0;
		for (int i = 0; i < labs.Length; i++) {
			MapChip lab = labs[i];
			if (lab.IsConstructing() || !apdat_.map_.findMapChips_[lab.yi_][lab.xi_]) {
				continue;
			}
			lab.cultureDecimal_ += lab.GetModel().data_[0];
			int point = lab.cultureDecimal_ / 100;
			lab.cultureDecimal_ %= 100;
			if (point > 0) {
				apdat_.AddCulture(point);
				apdat_.AddEffectCulture(lab.drawX_ + 20, lab.drawY_, point, 0);
			}
			fee += lab.GetModel().data_[1];
		}
		if (fee > 0) {
			apdat_.SubMoney(fee);
			apdat_.AddReport(AppData.REPORTTYPE_OUT, AppData.REPORT_EXPENSES, fee);
		}
		autoSave_ = true;
	}

	private void ClearReport(int term) {
		for (int i = 0; i < apdat_.recordReports_[term].Length; i++) {
			Array.Clear(apdat_.recordReports_[term][i], 0, apdat_.recordReports_[term][i].Length);
		}
	}

	public void BattleMode(int battleField, int exploreEvent) {
		BattleMode(battleField, exploreEvent, false);
	}

	/// <summary>
	/// The team's members with hp left fight the field's enemies (a floor field adds one set
	/// a floor). The residents wait in backup_ while humans_ holds the fighters. A retry keeps
	/// the loaded battle pack.
	/// </summary>
	public void BattleMode(int battleField, int exploreEvent, bool retry) {
		battleField_ = apdat_.battleFieldData_[battleField];
		battleExplore_ = exploreEvent;
		battleTeam_ = (DispatchTeam)apdat_.dispatchTeam_.FirstElement();
		backup_ = apdat_.humans_;
		apdat_.humans_ = new Vector();
		apdat_.soldiers_.RemoveAllElements();
		apdat_.enemies_.RemoveAllElements();
		apdat_.bullets_.RemoveAllElements();
		apdat_.battleLog_.RemoveAllElements();
		for (int i = 0; i < battleTeam_.member_.Size(); i++) {
			int chara = ((JInteger)battleTeam_.member_.ElementAt(i)).IntValue();
			Human resident = apdat_.SearchHuman(chara, backup_);
			if (resident != null && resident.hp_ <= 0) {
				continue;
			}
			Human soldier = new Human(0, chara);
			if (resident != null) {
				soldier.hp_ = resident.hp_;
			}
			apdat_.soldiers_.AddElement(soldier);
			apdat_.humans_.AddElement(soldier);
		}
		int sets = battleField_.Check(1) ? apdat_.save_.ints[AppData.SAVEI_INFINITY_LEVEL] + 1 : 1;
		for (int n = 0; n < sets * battleField_.enemies_.Length; n++) {
			Human enemy = new Human(1, battleField_.enemies_[n % battleField_.enemies_.Length]);
			apdat_.enemies_.AddElement(enemy);
			apdat_.humans_.AddElement(enemy);
		}
		// Up to 4 fighters a row, at most 4 rows.
		ranksLines_ = AppData.Clamp((apdat_.soldiers_.Size() + 3) / 4, 1, 4);
		apdat_.soldierForce_ = MakeAutoForces(apdat_.soldiers_, 0, ranksLines_);
		apdat_.enemyForce_ = new Vector();
		ranksEdit_ = JTool.MakeArray<Human[][]>(new int[]{ranksLines_, 4});
		for (int k = 0; k < apdat_.soldierForce_.Size(); k++) {
			Force force = (Force)apdat_.soldierForce_.ElementAt(apdat_.soldierForce_.Size() - k - 1);
			for (int l = 0; l < force.humans_.Size(); l++) {
				ranksEdit_[k][l] = (Human)force.humans_.ElementAt(l);
			}
		}
		ranksEditX_ = ranksEditY_ = ranksCmd_ = 0;
		ranksEditDrag_ = null;
		dragHuman_ = null;
		select_ = -1;
		if (!retry) {
			apdat_.resBattle_ = new ResourceManager(null, null, null, null, null, null, null);
			apdat_.resBattle_.Load(bririlin.unity.io.RecordStore.ReadRecord(1, AppData.RSRES_BATTLE), 3);
		}
		apdat_.LoadBattleField(apdat_.exploreData_[exploreEvent].parent_.resource_);
		ChangeState(STATE_RANKS_EDIT);
		if (!apdat_.CheckAlreadyEvent(AppData.EVENT_FIRST_RANKS_EDIT)) {
			apdat_.ExecEvent(AppData.EVENT_FIRST_RANKS_EDIT, null);
		}
	}

	/// <summary>
	/// Each grid row with fighters becomes a force on that lane, column 0 in front; the enemies
	/// face the rows that hold fighters.
	/// </summary>
	public void BattleStart() {
		apdat_.soldierForce_ = new Vector();
		for (int y = 0; y < ranksEdit_.Length; y++) {
			Force force = null;
			for (int x = 0; x < ranksEdit_[y].Length; x++) {
				if (ranksEdit_[y][x] == null) {
					continue;
				}
				if (force == null) {
					force = AddForce(apdat_.soldierForce_, 0, y);
				}
				ranksEdit_[y][x].force_ = force;
				force.humans_.AddElement(ranksEdit_[y][x]);
			}
		}
		apdat_.enemyForce_ = MakeAutoForces(apdat_.enemies_, ranksEdit_);
		battleMaxHP_ = new int[2];
		Vector[] forces = {apdat_.soldierForce_, apdat_.enemyForce_};
		for (int t = 0; t < forces.Length; t++) {
			for (int k = 0; k < forces[t].Size(); k++) {
				Force force = (Force)forces[t].ElementAt(k);
				force.InitPosition();
				for (int j = 0; j < force.humans_.Size(); j++) {
					battleMaxHP_[t] += ((Human)force.humans_.ElementAt(j)).hp_;
				}
			}
		}
		battleResultFrame_ = 0;
		battleLogFrame_ = 0;
		battleLogSize_ = 0;
		escape_ = false;
		ChangeState(STATE_BATTLE);
	}

	/// <summary>
	/// The fighters' hp go back to the residents; a win with no hp lost is perfect. A win captures
	/// what the capture armour allows and runs the win script; a loss or an escape sends the team
	/// home. A won floor of the infinite pit asks for the next floor, any other win to explore on.
	/// </summary>
	public void BattleEnd() {
		bool win = !escape_ && apdat_.enemyForce_.Size() == 0;
		int hp = 0;
		ExploreData explore = apdat_.exploreData_[battleExplore_];
		for (int i = 0; i < apdat_.humans_.Size(); i++) {
			Human h = (Human)apdat_.humans_.ElementAt(i);
			if (h.type_ == 0) {
				Human resident = apdat_.SearchHuman(h.characterIndex_, backup_);
				if (resident != null) {
					resident.hp_ = h.hp_;
				}
				hp += h.hp_;
				continue;
			}
			int capture = h.GetCharacter().capture_;
			if (!win || h.hp_ > 0 || capture == -1 || apdat_.characters_[capture].CheckResident() || battleTeam_.captures_.IndexOf(new JInteger(capture)) != -1) {
				continue;
			}
			for (int j = 0; j < apdat_.humans_.Size(); j++) {
				Human s = (Human)apdat_.humans_.ElementAt(j);
				Character c = s.GetCharacter();
				// Capture armour 1 catches small enemies only, 2 any; once a wearer per exploration.
				int armour = c.armor_ == -1 ? 0 : apdat_.itemData_[c.armor_].data_[3];
				if (s.type_ == 0 && !c.captured_ && (armour == 2 || armour == 1 && h.GetCharacter().size_ == 0)) {
					c.captured_ = true;
					battleTeam_.captures_.AddElement(new JInteger(capture));
					break;
				}
			}
		}
		string arg = battleTeam_.GetExploreData().GetPlaceName() + "\t" + apdat_.characters_[battleTeam_.leader_].name_ + "\t" + apdat_.save_.strs[AppData.SAVES_NAME];
		apdat_.scriptArgExploreEvent_ = battleExplore_;
		apdat_.scriptArgIsExplore_ = 1;
		if (win) {
			explore.executeCount_++;
			battleTeam_.AddResultEvent(explore.id_, 1);
			battleField_.breedCount_ = 0;
			apdat_.ExecEvent(hp == battleMaxHP_[0] ? AppData.EVENT_BATTLE_PERFECT_WIN : AppData.EVENT_BATTLE_WIN, arg);
			apdat_.ExecuteScript(explore.battleWinScript_, true, arg, 0);
		} else {
			battleTeam_.AddResultEvent(explore.id_, 0);
			apdat_.ExecEvent(escape_ ? AppData.EVENT_ESCAPE : AppData.EVENT_BATTLE_LOSE, arg);
		}
		apdat_.scriptArgIsExplore_ = 0;
		if (win && explore.parent_.Check(ExploreData.FLAG_INFINITY)) {
			apdat_.save_.ints[AppData.SAVEI_INFINITY_LEVEL]++;
			dialog_ = SubForm.MakeDialog(bririlin.unity.util.StringUtil.Replace(LT("<0>階に進みますか？"), "<0>", JString.ValueOf(apdat_.save_.ints[AppData.SAVEI_INFINITY_LEVEL] + 1)), "はい\tいいえ");
			dialog_.dialogId_ = DLGID_INFINITY_CONTINUE;
			Push(dialog_);
			return;
		}
		apdat_.humans_ = backup_;
		apdat_.soldiers_.RemoveAllElements();
		apdat_.enemies_.RemoveAllElements();
		apdat_.bullets_.RemoveAllElements();
		apdat_.battleLog_.RemoveAllElements();
		apdat_.soldierForce_.RemoveAllElements();
		apdat_.enemyForce_.RemoveAllElements();
		apdat_.resBattle_.Dispose();
		apdat_.resBattle_ = null;
		ChangeState(STATE_MAIN);
		if (win) {
			AskExploreContinue(battleTeam_);
		} else {
			battleTeam_.ReturnHome();
		}
	}

	/// <summary>
	/// Forces of up to 4 humans on lanes 0 to lines - 1 as AppData.Arrange deals them; a human
	/// dealt to a full lane goes to the next lane with room.
	/// </summary>
	public Vector MakeAutoForces(Vector humans, int type, int lines) {
		Vector[] lanes = apdat_.Arrange(humans, lines);
		Force[] lane = new Force[lines];
		Vector forces = new Vector();
		for (int i = 0; i < lanes.Length; i++) {
			for (int j = 0; j < lanes[i].Size(); j++) {
				int k = i;
				for (int n = 1; n < lines && lane[k] != null && lane[k].humans_.Size() >= 4; n++) {
					k = (i + n) % lines;
				}
				if (lane[k] == null) {
					lane[k] = AddForce(forces, type, k);
				}
				Human h = (Human)lanes[i].ElementAt(j);
				h.force_ = lane[k];
				lane[k].humans_.AddElement(h);
			}
		}
		return forces;
	}

	/// <summary>
	/// The enemies dealt over the grid rows that hold fighters, one force a row, with no limit
	/// on a force's size.
	/// </summary>
	public Vector MakeAutoForces(Vector enemies, Human[][] ranks) {
		Vector rows = new Vector();
		for (int y = 0; y < ranks.Length; y++) {
			for (int x = 0; x < ranks[y].Length; x++) {
				if (ranks[y][x] != null) {
					rows.AddElement(new JInteger(y));
					break;
				}
			}
		}
		if (rows.Size() == 0) {
			rows.AddElement(new JInteger(0));
		}
		Vector[] lanes = apdat_.Arrange(enemies, rows.Size());
		Vector forces = new Vector();
		for (int i = 0; i < lanes.Length; i++) {
			if (lanes[i].Size() == 0) {
				continue;
			}
			Force force = AddForce(forces, 1, ((JInteger)rows.ElementAt(i)).IntValue());
			for (int j = 0; j < lanes[i].Size(); j++) {
				Human h = (Human)lanes[i].ElementAt(j);
				h.force_ = force;
				force.humans_.AddElement(h);
			}
		}
		return forces;
	}

	private Force AddForce(Vector forces, int type, int yi) {
		Force force = new Force();
		force.type_ = type;
		force.xi_ = 0;
		force.yi_ = yi;
		forces.AddElement(force);
		return force;
	}

	/// <summary>
	/// Moves the dispatched teams on by the seconds ProgressTime advanced: 1 the members gather
	/// (6 hours at most), 2 a planet team flies (6 hours), 3 the team explores until a research
	/// point or random mark (its event 40 steps later), 4 it comes home and the return script runs.
	/// </summary>
	public void UpdateDispatchTeams(int seconds) {
		for (int i = apdat_.dispatchTeam_.Size() - 1; i >= 0; i--) {
			DispatchTeam team = (DispatchTeam)apdat_.dispatchTeam_.ElementAt(i);
			ExploreData explore = team.GetExploreData();
			bool planet = team.type_ == DispatchTeam.TYPE_PLANET;
			team.time_ += seconds;
			team.totalTime_ += seconds;
			if (team.mode_ == DispatchTeam.MODE_READY) {
				bool ready = true;
				for (int j = 0; j < team.member_.Size(); j++) {
					Human h = apdat_.SearchHuman(((JInteger)team.member_.ElementAt(j)).IntValue());
					if (h != null && h.state_ != (planet ? 10 : 13)) {
						ready = false;
						if (team.time_ >= 21600) {
							h.ClearScript();
							h.ChangeState(planet ? 10 : 13);
						}
					}
				}
				if (ready || team.time_ >= 21600) {
					team.mode_ = planet ? DispatchTeam.MODE_GO : DispatchTeam.MODE_EXEC;
					team.time_ = 0;
					apdat_.save_.ints[AppData.SAVEI_ROCKET_MODE] = planet ? AppData.ROCKETMODE_EXEC : AppData.ROCKETMODE_NONE;
				}
			} else if (team.mode_ == DispatchTeam.MODE_GO) {
				if (team.time_ >= 21600) {
					team.mode_ = DispatchTeam.MODE_EXEC;
					team.time_ = 0;
					apdat_.save_.ints[AppData.SAVEI_ROCKET_MODE] = AppData.ROCKETMODE_NONE;
				}
			} else if (team.mode_ == DispatchTeam.MODE_EXEC) {
				if (team.exploreState_ == DispatchTeam.ESTATE_EVENT) {
					if (++team.wait_ >= 40) {
						team.exploreState_ = DispatchTeam.ESTATE_NORMAL;
						ExecuteExploreEvent(apdat_.exploreData_[team.exploreArg_[0]], team);
					}
					continue;
				}
				Human leader = apdat_.SearchHuman(team.leader_);
				team.exploreWalkFrame_ = (team.exploreWalkFrame_ + 1) % leader.GetResource().seb[leader.GetCharacter().GetDefaultMotionSeb(1)].GetMaxFrame();
				long max = explore.GetExploreMax();
				long at = team.exploreProgress_ + (long)seconds * team.GetExplorePower() * team.exploreSpeedRatio_ / 100;
				ExploreData due = null;
				Vector random = new Vector();
				for (int j = 0; j < explore.children_.Size(); j++) {
					ExploreData c = (ExploreData)explore.children_.ElementAt(j);
					if (team.occurredRandomEvent_.IndexOf(new JInteger(c.id_)) != -1 || !apdat_.CheckTermScript(c.occurTermScript_)) {
						continue;
					}
					if (c.research_ == -1) {
						if (c.limit_ <= 0 || c.executeCount_ < c.limit_) {
							random.AddElement(c);
						}
					} else if (c.executeCount_ == 0 && explore.GetExploreProgress(c.research_) <= at) {
						at = explore.GetExploreProgress(c.research_);
						due = c;
					}
				}
				if (team.exploreRandomEvent_.Size() > 0 && ((JLong)team.exploreRandomEvent_.FirstElement()).LongValue() <= at) {
					at = ((JLong)team.exploreRandomEvent_.FirstElement()).LongValue();
					team.exploreRandomEvent_.RemoveElementAt(0);
					due = random.Size() > 0 ? (ExploreData)random.ElementAt(AppData.Random(random.Size())) : null;
				}
				team.exploreProgress_ = Math.Max(team.exploreProgress_, Math.Min(at, max));
				explore.exploreProgress_ = Math.Max(explore.exploreProgress_, team.exploreProgress_);
				if (due != null) {
					team.occurredRandomEvent_.AddElement(new JInteger(due.id_));
					team.exploreArg_ = new int[]{due.id_};
					team.exploreState_ = DispatchTeam.ESTATE_EVENT;
					team.exploreWalkFrame_ = 0;
					team.wait_ = 0;
				} else if (team.exploreProgress_ >= max) {
					team.ReturnHome();
				} else if (team.time_ >= DispatchTeam.PR_STAY_TIME) {
					AskExploreContinue(team);
				}
			} else if (team.mode_ == DispatchTeam.MODE_RETURN) {
				if (planet) {
					apdat_.save_.ints[AppData.SAVEI_ROCKET_MODE] = AppData.ROCKETMODE_EXEC;
					if (team.time_ < 21600) {
						continue;
					}
					apdat_.save_.ints[AppData.SAVEI_ROCKET_MODE] = AppData.ROCKETMODE_NONE;
				}
				bool home = true;
				for (int j = 0; j < team.member_.Size(); j++) {
					int chara = ((JInteger)team.member_.ElementAt(j)).IntValue();
					Human h = apdat_.SearchHuman(chara);
					if (planet) {
						apdat_.characters_[chara].ChangeState(3);
						h.ClearScript();
						h.ReturnHome(false);
					}
					home &= h.state_ != 13;
				}
				if (!home) {
					continue;
				}
				apdat_.dispatchTeam_.RemoveElementAt(i);
				string place = explore.GetPlaceName();
				apdat_.scriptArgIsExplore_ = 1;
				apdat_.ExecuteScript(explore.returnScript_, true, place, 0);
				apdat_.scriptArgIsExplore_ = 0;
				apdat_.ExecEvent(AppData.EVENT_RESEARCH_RETURN1, place);
				for (int j = 0; j < team.captures_.Size(); j++) {
					apdat_.ExecuteScript(new int[][]{new int[]{15, ((JInteger)team.captures_.ElementAt(j)).IntValue()}}, true, place, 0);
				}
			}
		}
	}

	/// <summary>
	/// Asks whether the team explores on for its members' explore cost again (_update takes
	/// the answer); without the money the team comes home.
	/// </summary>
	private void AskExploreContinue(DispatchTeam team) {
		int cost = 0;
		for (int i = 0; i < team.member_.Size(); i++) {
			cost += apdat_.characters_[((JInteger)team.member_.ElementAt(i)).IntValue()].GetExploreCost();
		}
		string place = team.GetExploreData().GetPlaceName();
		if (apdat_.save_.lngs[AppData.SAVEL_MONEY] < cost) {
			apdat_.ExecEvent(AppData.EVENT_EXPLORE_CONTINUE_ASK_NG, place);
			team.ReturnHome();
			return;
		}
		apdat_.ExecEvent(AppData.EVENT_EXPLORE_CONTINUE_ASK, place);
		dialog_ = SubForm.MakeDialog(bririlin.unity.util.StringUtil.Replace(LT("探索を続けますか？\n費用 <0>"), "<0>", YEN("万円", cost)), "はい\tいいえ");
		dialog_.dialogId_ = DLGID_EXPLORE_CONTINUE;
		Push(dialog_);
	}
}

}
