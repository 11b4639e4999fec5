using System;
using System.Collections.Generic;
using bririlin.unity.ui;
using java.util;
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
	private static readonly IComparer<int[]> zOrder_ = Comparer<int[]>.Create((a, b) =>
		a[GOBJP_DEPTH] != b[GOBJP_DEPTH] ? a[GOBJP_DEPTH].CompareTo(b[GOBJP_DEPTH]) : a[GOBJP_LAYER].CompareTo(b[GOBJP_LAYER]));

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
		Array.Sort(gameObjects_[list], 0, gameObjectSize_[list], zOrder_);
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
				// A chip sheet index of 100 or more is on the season sheet; -1 is no sprite.
				if (seb < 0) {
					continue;
				}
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
				apdat_.resGame_.DrawSeb(g, x - 12, y + 2, 22);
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
		int[] c = apdat_.GetCellLocation(apdat_.save_.ints[14], apdat_.save_.ints[15]);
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
		catchStartCursorX_ = apdat_.save_.ints[14];
		catchStartCursorY_ = apdat_.save_.ints[15];
		catchFrame_ = 0;
		ChangeState(STATE_CATCH);
	}

	public override int GetTouchValue(int type, int index) {
		switch ((int)(type & 0xFFFF0000L)) {
		case 0x20000:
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
			ranksEnemyScroll_ = value;
			break;
		default:
			base.SetTouchValue(type, value);
			break;
		}
	}

	// Building, demolishing, roads and time: issue 8.
	public bool BuildMode(int buildNo) {
		throw new NotImplementedException();
	}

	public bool DestructMode() {
		throw new NotImplementedException();
	}

	public void BuildBefore() {
		throw new NotImplementedException();
	}

	public void BuildAfter() {
		throw new NotImplementedException();
	}

	public bool IsBuildPossible(int modelId, int x, int y) {
		throw new NotImplementedException();
	}

	public bool IsBuildPossible2(int buildNo, int x, int y) {
		throw new NotImplementedException();
	}

	public Vector GetBuildRoadList() {
		throw new NotImplementedException();
	}

	public int GetBuildRoadPrice(int buildNo) {
		throw new NotImplementedException();
	}

	public int GetDestructRoadPrice(int modelId) {
		throw new NotImplementedException();
	}

	public void ProgressTime(int seconds, int frameCount) {
		throw new NotImplementedException();
	}

	// Battle: issue 10.
	public void BattleMode(int battleField, int exploreEvent) {
		BattleMode(battleField, exploreEvent, false);
	}

	public void BattleMode(int battleField, int exploreEvent, bool retry) {
		throw new NotImplementedException();
	}

	public void BattleStart() {
		throw new NotImplementedException();
	}

	public void BattleEnd() {
		throw new NotImplementedException();
	}

	public Vector MakeAutoForcies(Vector humans, int type, int lines) {
		throw new NotImplementedException();
	}

	public Vector MakeAutoForcies(Vector enemies, Human[][] ranks) {
		throw new NotImplementedException();
	}
}

}
