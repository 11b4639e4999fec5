using System;
using bririlin.unity.ui;
using bririlin.unity.util;
using data;
using main;

namespace game
{
	/*
	 *  Humanクラスです。
	 *  マップ上の住民・観光客（ビークル）と、戦闘中の兵士・敵を表します。
	 *
	 *  type_  : 0 兵士 1 敵 2,3 住民 5 観光客
	 *  state_ : 1 通常 3 工房で作業中 4 屋外で作業中 6 ホテルに宿泊中 8 自宅 10 ロケット搭乗 13 探索中
	 */
	public class Human
	{
		private const int STAMINA_MAX = 10000;
		// 戦闘の接触距離と歩く速さ
		private const int CONTACT = 20;
		private const int BATTLE_SPEED = 1;
		// 観光客の滞在時間（フレーム）
		private const int STAY_TIME = 200;

		// コマンドキューの命令
		private const int CMD_WAIT = 0;      // {0, frames}
		private const int CMD_MOVE = 1;      // {1, x, y, speed, mode} mode 0 道沿い 1 直線（飛行）
		private const int CMD_STATE = 2;     // {2, state}
		private const int CMD_REMOVE = 3;    // {3}
		private const int CMD_ASCEND = 4;    // {4, amount, speed, 目標の高さ（開始前は-1）}
		private const int CMD_LANDED = 5;    // {5} 宇宙港に着陸した

		private static AppData apdat_ = null;

		public int type_;
		public int state_;
		public int characterIndex_;
		public int id_;
		public float x_;
		public float y_;
		public float h_;
		public int dir_;
		public int frame_;
		public bool draw_;
		public int hideCount_;
		public int homeStayFrame_;
		public int stamina_;
		public int hp_;
		public int[] stock_;
		public MapChip home_;
		public MapChip workshop_;
		public MapChip hotel_;
		public Force force_;
		public bool escape_;
		public AppData.FUKIDASHI fukidashiNo_;
		public int useSkill_;
		public int useSkillTime_;

		//施設の待ち行列（SetQueue）、queueKind_ -1 で並んでいない
		public int queueX_, queueY_;
		private int queueKind_, queueOrder_;

		private java.util.Vector commands_;
		private java.util.Vector route_;
		private int drawX_, drawY_;
		private bool moving_;
		private bool attack_;
		private int attackWait_;
		private bool skillUsed_;
		private int enchantOffence_, enchantDefence_;
		private int fukidashiTime_;
		// 読み込んだ自宅・職場・ホテルのセル座標、Linkで解決する
		private int[] link_;

		// Touches no AppData table: warm-up instances are made before any data exists.
		public Human ()
		{
			commands_ = new java.util.Vector ();
			fukidashiNo_ = AppData.FUKIDASHI.MAX;
			useSkill_ = -1;
			ClearQueue ();
			stamina_ = STAMINA_MAX;
			dir_ = 2;
		}

		public Human (int type, int characterIndex) : this ()
		{
			if (apdat_ == null) {
				apdat_ = AppData.GetInstance ();
			}
			type_ = type;
			characterIndex_ = characterIndex;
			state_ = 1;
			// save int 13 (SAVEI_HUMAN_COUNT) numbers the humans of a play.
			id_ = apdat_.save_.ints [AppData.SAVEI_HUMAN_COUNT]++;
			hp_ = GetCharacter ().GetHP ();
		}

		public Character GetCharacter ()
		{
			return apdat_.characters_ [characterIndex_];
		}

		public void ChangeState (int state)
		{
			state_ = state;
			if (state == 8) {
				homeStayFrame_ = 0;
			}
			// A tourist checking in counts as a visitor of the hotel and in the report.
			if (type_ == 5 && state == 6 && hotel_ != null) {
				apdat_.chipVisitorsTotal_ [hotel_.GetModelId ()]++;
				apdat_.save_.ints [AppData.SAVEI_CUSTOMERS]++;
				apdat_.AddReport (AppData.REPORTTYPE_IN, AppData.REPORT_TOURIST, 1);
			}
		}

		//----------------------------------------
		// コマンドキュー
		//----------------------------------------
		public void AddCommandWait (int frames)
		{
			commands_.AddElement (new int[]{CMD_WAIT, frames});
		}

		// The route is searched when the walk starts; with no route the rest of the order is
		// dropped and the human stays where it is.
		public void AddCommandMoveRoute (int[] dest, int speed, int mode)
		{
			commands_.AddElement (new int[]{CMD_MOVE, dest [0], dest [1], speed, mode});
		}

		public void AddCommandState (int state)
		{
			commands_.AddElement (new int[]{CMD_STATE, state});
		}

		public void AddCommandRemove ()
		{
			commands_.AddElement (new int[]{CMD_REMOVE});
		}

		// Moves amount up from the ground, or amount down while airborne: (100, 3) takes off,
		// (50, 3) from 100 comes down to 50.
		public void AddCommandAscendDescent (int amount, int speed)
		{
			commands_.AddElement (new int[]{CMD_ASCEND, amount, speed, -1});
		}

		public void SetQueue (int kind, int xi, int yi, int order)
		{
			queueKind_ = kind;
			queueX_ = xi;
			queueY_ = yi;
			queueOrder_ = order;
		}

		public void ClearQueue ()
		{
			queueKind_ = -1;
			queueX_ = -1;
			queueY_ = -1;
		}

		public void ClearScript ()
		{
			commands_.RemoveAllElements ();
			route_ = null;
		}

		//----------------------------------------
		// 行動
		//----------------------------------------
		public void WorkEnd ()
		{
			if (state_ == 3 || state_ == 4) {
				ChangeState (1);
			}
			workshop_ = null;
		}

		// now: leave at once (evicted from a demolished workshop); otherwise after the queued
		// commands. Without a home the human only comes out.
		public void ReturnHome (bool now)
		{
			if (now) {
				ChangeState (1);
			} else {
				AddCommandState (1);
			}
			if (home_ != null) {
				AddCommandMoveRoute (GetCenter (home_.xi_, home_.yi_), GetMoveSpeed (), 0);
				AddCommandState (8);
			}
		}

		//家を出て野宿（空き家を探す）
		public void Campout ()
		{
			ChangeState (1);
			homeStayFrame_ = 0;
		}

		public int GetMoveSpeed ()
		{
			return type_ == 5 ? 4 : 2;
		}

		public void Control (int queueIndex)
		{
			if (type_ == 0 || type_ == 1) {
				ControlBattle (queueIndex);
			} else if (commands_.Size () == 0) {
				if (type_ == 5) {
					ControlTourist ();
				} else {
					ControlResident ();
				}
			}
		}

		public void Update (int queueIndex)
		{
			frame_++;
			if (fukidashiNo_ != AppData.FUKIDASHI.MAX && ++fukidashiTime_ > 60) {
				fukidashiNo_ = AppData.FUKIDASHI.MAX;
				fukidashiTime_ = 0;
			}
			if (type_ == 0 || type_ == 1) {
				UpdateBattle (queueIndex);
				return;
			}
			moving_ = false;
			RunCommand ();
			if (state_ == 3 || state_ == 4) {
				Work ();
			} else if (state_ == 8) {
				homeStayFrame_++;
				stamina_ += AppData.FATIGUE_HEAL_SLEEP;
				if (stamina_ >= STAMINA_MAX) {
					stamina_ = STAMINA_MAX;
					ChangeState (1);
				}
			}
		}

		/// <summary>
		/// An idle resident first takes a free house, rests when worn out (at home, or where it
		/// stands without one), and otherwise walks to the nearest reachable production chip
		/// that has an item and no worker. Members of a team wait for the team's orders.
		/// </summary>
		private void ControlResident ()
		{
			if (state_ != 1 || GetCharacter ().state_ == 4) {
				return;
			}
			if (home_ == null) {
				home_ = FindNear (apdat_.map_.GetMapChips (32768), true);
				if (home_ != null) {
					home_.humans_.AddElement (this);
				}
			}
			if (stamina_ <= 0) {
				if (home_ != null && PlanRoute (GetCenter (home_.xi_, home_.yi_)) != null) {
					ReturnHome (true);
				} else {
					stamina_ += AppData.FATIGUE_HEAL_SLEEP * 20;
					AddCommandWait (20);
				}
				return;
			}
			workshop_ = FindNear (apdat_.map_.GetMapChips (50593792), false);
			if (workshop_ != null) {
				AddCommandMoveRoute (GetCenter (workshop_.xi_, workshop_.yi_), GetMoveSpeed (), 0);
				AddCommandState (workshop_.Check (33554432) ? 4 : 3);
				return;
			}
			AddCommandWait (20);
		}

		// Production at the workshop: worktime_ runs up to plantTime_ * 100, then one item is
		// made (a plant, flag 262144, also takes the materials from its neighbours' stock).
		private void Work ()
		{
			MapChip w = workshop_;
			stamina_ -= AppData.FATIGUE_WORK;
			if (w == null || !w.Check (50593792) || w.IsConstructing ()) {
				WorkEnd ();
				return;
			}
			int item = w.GetPlantItem ();
			if (item != -1 && w.GetStock (item) < w.GetModel ().capacity_) {
				int max = apdat_.itemData_ [item].plantTime_ * 100;
				w.worktime_ = Math.Min (w.worktime_ + 1 + GetCharacter ().GetWorkingPower () / 20, max);
				if (w.worktime_ >= max && TakeMaterials (w, apdat_.itemData_ [item])) {
					w.GetStocks () [item]++;
					w.worktime_ = 0;
				}
			}
			if (stamina_ <= 0) {
				WorkEnd ();
			}
		}

		private bool TakeMaterials (MapChip w, ItemData item)
		{
			if (!w.Check (262144)) {
				return true;
			}
			for (int take = 0; take < 2; ++take) {
				for (int i = 0; i < item.materials_.Length; ++i) {
					int need = item.materials_ [i] [1];
					for (int d = 0; d < AppData.DIRECT1.Length && need > 0; ++d) {
						int x = w.xi_ + AppData.DIRECT1 [d] [0];
						int y = w.yi_ + AppData.DIRECT1 [d] [1];
						if (!apdat_.map_.CheckRange (x, y)) {
							continue;
						}
						MapChip c = apdat_.map_.mapchips_ [y] [x];
						int n = Math.Min (need, c.GetStock (item.materials_ [i] [0]));
						if (take == 1 && n > 0) {
							c.GetStocks () [item.materials_ [i] [0]] -= n;
						}
						need -= n;
					}
					if (need > 0) {
						return false;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// A tourist waits (hovering) in the port's queue; the lowest order, then the earliest in
		/// AppData.humans_, lands. After landing it stays at its hotel when one can be reached,
		/// then takes off from the port and is removed.
		/// </summary>
		private void ControlTourist ()
		{
			if (queueKind_ == -1) {
				return;
			}
			Human top = null;
			for (int i = 0; i < apdat_.humans_.Size (); ++i) {
				Human h = (Human)apdat_.humans_.ElementAt (i);
				if (h.queueKind_ == queueKind_ && h.queueX_ == queueX_ && h.queueY_ == queueY_ && (top == null || h.queueOrder_ < top.queueOrder_)) {
					top = h;
				}
			}
			if (top != this) {
				return;
			}
			AddCommandMoveRoute (GetCenter (queueX_, queueY_), GetMoveSpeed (), 1);
			AddCommandAscendDescent ((int)h_, AppData.ASCEND_DESCENT_SPEED);
			commands_.AddElement (new int[]{CMD_LANDED});
		}

		private void PlanVisit ()
		{
			int[] port = GetCenter (queueX_, queueY_);
			if (hotel_ != null && PlanRoute (GetCenter (hotel_.xi_, hotel_.yi_)) != null) {
				AddCommandMoveRoute (GetCenter (hotel_.xi_, hotel_.yi_), GetMoveSpeed (), 0);
				AddCommandState (6);
				AddCommandWait (STAY_TIME);
				AddCommandState (1);
				AddCommandMoveRoute (port, GetMoveSpeed (), 0);
			} else {
				AddCommandWait (STAY_TIME / 4);
			}
			AddCommandAscendDescent (AppData.SPACE_HEIGHT, AppData.ASCEND_DESCENT_SPEED);
			AddCommandRemove ();
		}

		private void RunCommand ()
		{
			if (commands_.Size () == 0) {
				return;
			}
			int[] cmd = (int[])commands_.FirstElement ();
			switch (cmd [0]) {
			case CMD_WAIT:
				if (--cmd [1] <= 0) {
					commands_.RemoveElementAt (0);
				}
				break;
			case CMD_MOVE:
				if (route_ == null) {
					route_ = cmd [4] == 1 ? new java.util.Vector () : PlanRoute (new int[]{cmd [1], cmd [2]});
					if (route_ == null) {
						ClearScript ();
						break;
					}
					if (cmd [4] == 1) {
						route_.AddElement (new int[]{cmd [1], cmd [2]});
					}
				}
				if (Walk (cmd [3] * 0.5f)) {
					commands_.RemoveElementAt (0);
					route_ = null;
				}
				break;
			case CMD_STATE:
				commands_.RemoveElementAt (0);
				ChangeState (cmd [1]);
				break;
			case CMD_REMOVE:
				ClearScript ();
				apdat_.humans_.RemoveElement (this);
				break;
			case CMD_ASCEND:
				if (cmd [3] == -1) {
					cmd [3] = Math.Max (h_ > 0 ? (int)h_ - cmd [1] : (int)h_ + cmd [1], 0);
				}
				if (Math.Abs (cmd [3] - h_) <= cmd [2]) {
					h_ = cmd [3];
					commands_.RemoveElementAt (0);
				} else {
					h_ += h_ < cmd [3] ? cmd [2] : -cmd [2];
				}
				break;
			case CMD_LANDED:
				commands_.RemoveElementAt (0);
				PlanVisit ();
				ClearQueue ();
				break;
			}
		}

		// One step toward the next point of route_; true once the last point is reached.
		private bool Walk (float speed)
		{
			if (route_.Size () == 0) {
				return true;
			}
			int[] p = (int[])route_.FirstElement ();
			float dx = p [0] - x_, dy = p [1] - y_;
			float d = (float)Math.Sqrt (dx * dx + dy * dy);
			if (d <= speed) {
				x_ = p [0];
				y_ = p [1];
				route_.RemoveElementAt (0);
			} else {
				x_ += dx * speed / d;
				y_ += dy * speed / d;
			}
			// 0 up (right-up on screen), 1 right, 2 down, 3 left
			if (dx > 0) {
				dir_ = dy < 0 ? 0 : 1;
			} else if (dx < 0 || dy != 0) {
				dir_ = dy > 0 ? 2 : 3;
			}
			moving_ = true;
			return route_.Size () == 0;
		}

		/// <summary>
		/// Points to walk from here to dest (pixels): the road cells found by a search from the
		/// human's own cell, then dest. Null when no road joins them; a neighbouring cell needs
		/// no road.
		/// </summary>
		private java.util.Vector PlanRoute (int[] dest)
		{
			int[] c = apdat_.GetCellLocation ((int)x_, (int)y_);
			int sx = c [0], sy = c [1];
			c = apdat_.GetCellLocation (dest [0], dest [1]);
			int tx = c [0], ty = c [1];
			java.util.Vector path = new java.util.Vector ();
			if (sx != tx || sy != ty) {
				int[][][] node = apdat_.map_.GetRouteMap (sx, sy);
				int[] last = NearNeighbor (node, tx, ty);
				if (last == null) {
					return null;
				}
				for (int x = last [0], y = last [1]; x != sx || y != sy;) {
					path.InsertElementAt (GetCenter (x, y), 0);
					int[] n = node [y] [x];
					x = n [AppData.NODE_FROM_X];
					y = n [AppData.NODE_FROM_Y];
				}
			}
			path.AddElement (new int[]{dest [0], dest [1]});
			return path;
		}

		// The reached neighbour of (x, y) with the lowest cost, or null.
		private int[] NearNeighbor (int[][][] node, int x, int y)
		{
			int[] best = null;
			int cost = int.MaxValue;
			for (int i = 0; i < AppData.DIRECT1.Length; ++i) {
				int x2 = x + AppData.DIRECT1 [i] [0];
				int y2 = y + AppData.DIRECT1 [i] [1];
				if (apdat_.map_.CheckRange (x2, y2) && node [y2] [x2] [AppData.NODE_COST] < cost) {
					cost = node [y2] [x2] [AppData.NODE_COST];
					best = new int[]{x2, y2, cost};
				}
			}
			return best;
		}

		// The nearest reachable finished chip: a free house (home), or a workshop with an item
		// and no worker.
		private MapChip FindNear (MapChip[] chips, bool home)
		{
			int[] c = apdat_.GetCellLocation ((int)x_, (int)y_);
			int sx = c [0], sy = c [1];
			int[][][] node = apdat_.map_.GetRouteMap (sx, sy);
			MapChip near = null;
			int cost = int.MaxValue;
			for (int i = 0; i < chips.Length; ++i) {
				MapChip m = chips [i];
				if (m.IsConstructing () || (home ? m.humans_.Size () > 0 : (m.GetPlantItem () == -1 || apdat_.GetWorkshopHuman (m) != null))) {
					continue;
				}
				int[] n = (m.xi_ == sx && m.yi_ == sy) ? new int[]{sx, sy, 0} : NearNeighbor (node, m.xi_, m.yi_);
				if (n != null && n [2] < cost) {
					cost = n [2];
					near = m;
				}
			}
			return near;
		}

		private int[] GetCenter (int xi, int yi)
		{
			int[] c = apdat_.GetCellCenter (xi, yi);
			return new int[]{c [0], c [1]};
		}

		//----------------------------------------
		// 戦闘
		//----------------------------------------
		// The front human closes in on the enemy front of its lane; the others keep QUEUE_SPACE
		// behind the one ahead. Anyone within CONTACT plus QUEUE_SPACE per extra range attacks.
		private void ControlBattle (int index)
		{
			moving_ = false;
			attack_ = false;
			Human front = GetEnemyFront ();
			if (escape_ || front == null) {
				return;
			}
			int fdir = type_ == 0 ? 1 : -1;
			float gap = (front.x_ - x_) * fdir;
			if (index <= 0) {
				moving_ = gap > CONTACT;
			} else {
				Human ahead = (Human)force_.humans_.ElementAt (index - 1);
				moving_ = (ahead.x_ - x_) * fdir > Force.QUEUE_SPACE;
			}
			attack_ = gap <= CONTACT + (GetCharacter ().GetAttackRange () - 1) * Force.QUEUE_SPACE;
		}

		private Human GetEnemyFront ()
		{
			if (force_ == null) {
				return null;
			}
			Force enemy = apdat_.SearchForce (type_ == 0 ? 1 : 0, 0, force_.yi_);
			if (enemy == null || enemy.humans_.Size () == 0) {
				return null;
			}
			return (Human)enemy.humans_.FirstElement ();
		}

		private void UpdateBattle (int index)
		{
			int fdir = type_ == 0 ? 1 : -1;
			if (escape_) {
				// 退却：自陣の方へ画面外まで走る
				if (Math.Abs (x_) < 400) {
					x_ -= fdir * BATTLE_SPEED * 2;
				}
				moving_ = true;
				return;
			}
			if (enchantOffence_ > 0) {
				enchantOffence_--;
			}
			if (enchantDefence_ > 0) {
				enchantDefence_--;
			}
			if (moving_) {
				x_ += fdir * BATTLE_SPEED;
			}
			if (attackWait_ > 0) {
				attackWait_--;
			}
			if (attack_ && attackWait_ <= 0) {
				Attack (fdir);
			}
		}

		// Every hit goes through a bullet (model 0) aimed at the enemy lane. The first attack
		// also uses the character's skill (logged): an even skill type strengthens attack, an odd
		// one defence, for the skill's time_.
		private void Attack (int fdir)
		{
			Character c = GetCharacter ();
			attackWait_ = Math.Max (c.GetAttackSpeed (), 1);
			if (!skillUsed_ && c.GetSkill () != -1) {
				SkillData skill = apdat_.skillData_ [c.GetSkill ()];
				skillUsed_ = true;
				useSkill_ = c.GetSkill ();
				useSkillTime_ = 0;
				apdat_.battleLog_.AddElement (c.name_ + "の" + skill.name_ + "!");
				if (skill.type_ % 2 == 0) {
					enchantOffence_ = skill.time_;
				} else {
					enchantDefence_ = skill.time_;
				}
			}
			Bullet b = new Bullet ();
			b.model_ = 0;
			b.x_ = x_;
			b.y_ = y_;
			b.height_ = 10;
			b.vx_ = fdir * 8;
			b.damage_ = c.GetOffence () * (100 + GetEnchantOffenceRatio ()) / 100;
			b.fromType_ = type_;
			b.yi_ = force_.yi_;
			apdat_.bullets_.AddElement (b);
		}

		// The fronts of facing forces do not overlap: each gives way half the overlap.
		public void Collision ()
		{
			Human front = GetEnemyFront ();
			if (front == null) {
				return;
			}
			int fdir = type_ == 0 ? 1 : -1;
			float gap = (front.x_ - x_) * fdir;
			if (gap < CONTACT) {
				x_ -= fdir * (CONTACT - gap) / 2;
			}
		}

		// Defence (with its enchantment, at most 90%) takes its share; at least 1 is lost. A
		// fighter at 0 hp is logged, leaves its side's list and escapes.
		public void Damage (int damage, Human attacker)
		{
			int def = Math.Min (GetCharacter ().GetDefense () + GetEnchantDefenceRatio (), 90);
			int d = Math.Max (damage * (100 - def) / 100, 1);
			hp_ -= d;
			apdat_.AddEffectDamage ((int)x_, (int)y_ - 20, d);
			if (hp_ <= 0 && !escape_) {
				hp_ = 0;
				apdat_.battleLog_.AddElement (GetCharacter ().name_ + "は倒れた");
				if (type_ == 1) {
					apdat_.enemies_.RemoveElement (this);
					apdat_.killCount_++;
				} else {
					apdat_.soldiers_.RemoveElement (this);
				}
				Escape ();
			}
		}

		// Leaves its force (an emptied force leaves its side's list) and runs back.
		public void Escape ()
		{
			escape_ = true;
			if (force_ != null) {
				force_.humans_.RemoveElement (this);
				if (force_.humans_.Size () == 0) {
					apdat_.soldierForce_.RemoveElement (force_);
					apdat_.enemyForce_.RemoveElement (force_);
				}
				force_ = null;
			}
		}

		public int GetEnchantOffenceRatio ()
		{
			return enchantOffence_ > 0 ? 50 : 0;
		}

		public int GetEnchantDefenceRatio ()
		{
			return enchantDefence_ > 0 ? 30 : 0;
		}

		//----------------------------------------
		// 描画用
		//----------------------------------------
		public void RecordPosition ()
		{
			drawX_ = (int)x_;
			drawY_ = (int)y_;
		}

		public int GetDrawX ()
		{
			return drawX_;
		}

		public int GetDrawY ()
		{
			return drawY_;
		}

		//建物の中（作業中・宿泊中・自宅）や探索中は見えない
		public bool Visible ()
		{
			if (type_ == 0 || type_ == 1) {
				return true;
			}
			return state_ != 3 && state_ != 6 && state_ != 8 && state_ != 10 && state_ != 13;
		}

		private bool IsVehicle ()
		{
			int r = GetCharacter ().resourceId_;
			return 100 <= r && r < 200;
		}

		// The same sheet DrawHuman picks.
		public ResourceManager GetResource ()
		{
			if (IsVehicle ()) {
				return apdat_.resVehicle_;
			}
			if (type_ == 0 || type_ == 1 || GetCharacter ().Check (4)) {
				return apdat_.resBBody_;
			}
			return apdat_.resNBody_;
		}

		// Vehicle: motion of dir_ while moving, else 4 (or 1); battle: walk, or the (armed)
		// stance; town: 1 walking, 2 standing.
		public int GetSeb ()
		{
			Character c = GetCharacter ();
			if (IsVehicle ()) {
				int[] anim = apdat_.vehicleData_ [c.resourceId_ % 100].animMove_;
				if (moving_ && anim [dir_] != -1) {
					return anim [dir_];
				}
				return anim [4] != -1 ? anim [4] : anim [1];
			}
			if (type_ == 0 || type_ == 1) {
				if (moving_ || escape_) {
					return c.GetBattleMoveSeb ();
				}
				return c.weapon_ != -1 ? apdat_.itemData_ [c.weapon_].data_ [1] : c.GetDefaultMotionSeb (11);
			}
			return c.GetDefaultMotionSeb (moving_ ? 1 : 2);
		}

		//----------------------------------------
		// セーブ
		//----------------------------------------
		/// <summary>
		/// Home, workshop and hotel are written as cell positions (-1 for none) and found again
		/// by Link once the map is read. Battle state is not saved.
		/// </summary>
		public void Serialize (java.io.OutputStream os)
		{
			StreamUtil.WriteInt (os, type_);
			StreamUtil.WriteInt (os, state_);
			StreamUtil.WriteInt (os, characterIndex_);
			StreamUtil.WriteInt (os, id_);
			StreamUtil.WriteFloat (os, x_);
			StreamUtil.WriteFloat (os, y_);
			StreamUtil.WriteFloat (os, h_);
			StreamUtil.WriteInt (os, dir_);
			StreamUtil.WriteInt (os, stamina_);
			StreamUtil.WriteInt (os, hp_);
			StreamUtil.WriteInt (os, homeStayFrame_);
			StreamUtil.WriteInt (os, (int)fukidashiNo_);
			apdat_.SerializeStock (os, stock_);
			MapChip[] chips = {home_, workshop_, hotel_};
			for (int i = 0; i < chips.Length; ++i) {
				StreamUtil.WriteShort (os, (short)(chips [i] == null ? -1 : chips [i].xi_));
				StreamUtil.WriteShort (os, (short)(chips [i] == null ? -1 : chips [i].yi_));
			}
			StreamUtil.WriteInt (os, queueKind_);
			StreamUtil.WriteInt (os, queueX_);
			StreamUtil.WriteInt (os, queueY_);
			StreamUtil.WriteInt (os, queueOrder_);
			apdat_.SerializeScripts (os, commands_);
		}

		public void Deserialize (java.io.InputStream stream)
		{
			if (apdat_ == null) {
				apdat_ = AppData.GetInstance ();
			}
			type_ = StreamUtil.ReadInt (stream);
			state_ = StreamUtil.ReadInt (stream);
			characterIndex_ = StreamUtil.ReadInt (stream);
			id_ = StreamUtil.ReadInt (stream);
			x_ = StreamUtil.ReadFloat (stream);
			y_ = StreamUtil.ReadFloat (stream);
			h_ = StreamUtil.ReadFloat (stream);
			dir_ = StreamUtil.ReadInt (stream);
			stamina_ = StreamUtil.ReadInt (stream);
			hp_ = StreamUtil.ReadInt (stream);
			homeStayFrame_ = StreamUtil.ReadInt (stream);
			fukidashiNo_ = (AppData.FUKIDASHI)StreamUtil.ReadInt (stream);
			stock_ = apdat_.DeserializeStock (stream);
			link_ = new int[6];
			for (int i = 0; i < link_.Length; ++i) {
				link_ [i] = StreamUtil.ReadShort (stream);
			}
			queueKind_ = StreamUtil.ReadInt (stream);
			queueX_ = StreamUtil.ReadInt (stream);
			queueY_ = StreamUtil.ReadInt (stream);
			queueOrder_ = StreamUtil.ReadInt (stream);
			commands_ = apdat_.DeserializeScripts (stream);
		}

		//読み込んだ座標から自宅・職場・ホテルを結び付けます（Map.Deserializeから）
		public void Link (Map map)
		{
			MapChip[] chips = new MapChip[3];
			for (int i = 0; i < chips.Length; ++i) {
				if (link_ [i * 2] != -1) {
					chips [i] = map.mapchips_ [link_ [i * 2 + 1]] [link_ [i * 2]];
				}
			}
			home_ = chips [0];
			workshop_ = chips [1];
			hotel_ = chips [2];
			link_ = null;
		}
	}
}
