/*
 * Handles per-frame work for the game form: editing the battle arrangement (a grid of humans plus
 * a command row, and a read-only enemy scouting grid), a queue of int-array script commands, the
 * top-level Update, and cursor and camera placement. AddCommand methods append entries whose first
 * element is the command code, and Script consumes them from the front. Update works out a step
 * count and calls _update that many times, passing the step index. RanksEditUpdate acts on input
 * only when its frameCount is 0.
 */
using java.lang;
using java.util;
using bririlin.common.cfg;
using bririlin.unity.form;
using bririlin.unity.ui;
using main;

namespace form {
	public partial class GameForm : MyFormBase {
		/// <summary>
		/// With a positive frameCount only seb[1] advances; cursor and button handling run only
		/// when frameCount is 0.
		/// </summary>
		private void RanksEditUpdate(int frameCount)
		{
			apdat_.resCom_.seb[1].Frame();
			if (state_ == STATE_RANKS_EDIT || state_ == STATE_RANKS_CHANGE) {
				int rows = ranksEdit_.Length;
				if (state_ == STATE_RANKS_EDIT) {
					// In edit state one extra row sits below the grid, so a cursor row equal to
					// ranksEdit_.Length means the command row, where ranksCmd_ picks among three
					// commands.
					rows++;
				}
				if (frameCount == 0) {
					if (select_ > -1) {
						// select_ packs a touched cell as row in bits 8 to 15 and column in bits 0
						// to 7, with -1 meaning none; 0x0203 gives row 2, column 3. Touching the
						// command row while a swap is pending cancels the swap.
						ranksEditY_ = (select_ >> 8 & 255);
						if (ranksEditY_ < ranksEdit_.Length) {
							ranksEditX_ = (select_ & 255);
						}
						else if (state_ == STATE_RANKS_CHANGE) {
							ChangeState(STATE_RANKS_EDIT);
							ranksEditDrag_ = null;
							ranksCmd_ = (select_ & 255);
						}
						else {
							ranksCmd_ = (select_ & 255);
						}
						select_ = -1;
					}
					if (canvas_.CheckKeyRepeat(131072)) {
						// Adding rows before the modulo keeps the result non-negative, so the
						// cursor wraps. With rows = 4, stepping back from 0 gives 3.
						ranksEditY_ = (ranksEditY_ + 1 + rows) % rows;
					}
					if (canvas_.CheckKeyRepeat(524288)) {
						ranksEditY_ = (ranksEditY_ - 1 + rows) % rows;
					}
					if (ranksEditY_ < ranksEdit_.Length) {
						if (canvas_.CheckKeyRepeat(65536)) {
							// The column wraps within the current row's own length.
							ranksEditX_ = (ranksEditX_ + 1 + ranksEdit_[ranksEditY_].Length) % ranksEdit_[ranksEditY_].Length;
						}
						if (canvas_.CheckKeyRepeat(262144)) {
							ranksEditX_ = (ranksEditX_ - 1 + ranksEdit_[ranksEditY_].Length) % ranksEdit_[ranksEditY_].Length;
						}
					}
					else {
						if (canvas_.CheckKeyRepeat(65536)) {
							// Here 65536 steps the command index backward, the opposite of its
							// effect on grid columns, so from 0 it wraps to 2.
							ranksCmd_ = (ranksCmd_ - 1 + 3) % 3;
						}
						if (canvas_.CheckKeyRepeat(262144)) {
							ranksCmd_ = (ranksCmd_ + 1 + 3) % 3;
						}
					}
				}
			}
			else if (state_ == STATE_RANKS_ENEMY && frameCount == 0) {
				if (select_ > -1) {
					ranksEnemyY_ = (select_ >> 8 & 255);
					if (ranksEnemyY_ < ranksEnemy_.Length) {
						ranksEnemyX_ = (select_ & 255);
					}
					select_ = -1;
				}
				if (canvas_.CheckKeyRepeat(131072)) {
					ranksEnemyY_ = (ranksEnemyY_ + 1 + ranksEnemy_.Length) % ranksEnemy_.Length;
				}
				if (canvas_.CheckKeyRepeat(524288)) {
					ranksEnemyY_ = (ranksEnemyY_ - 1 + ranksEnemy_.Length) % ranksEnemy_.Length;
				}
				if (canvas_.CheckKeyRepeat(65536)) {
					ranksEnemyX_ = (ranksEnemyX_ - 1 + ranksEnemy_[ranksEnemyY_].Length) % ranksEnemy_[ranksEnemyY_].Length;
				}
				if (canvas_.CheckKeyRepeat(262144)) {
					ranksEnemyX_ = (ranksEnemyX_ + 1 + ranksEnemy_[ranksEnemyY_].Length) % ranksEnemy_[ranksEnemyY_].Length;
				}
				ranksEnemyScroll_ = ranksEnemyX_;
			}
			if (frameCount > 0) {
				return;
			}
			if (canvas_.CheckKeyPulse(KeyCode.EXEC)) {
				if (state_ == STATE_RANKS_EDIT) {
					if (ranksEditY_ < ranksEdit_.Length) {
						// The first EXEC stores the chosen cell as {column, row} and enters change
						// mode. The second EXEC swaps that cell with the cursor cell, so picking
						// the same cell twice changes nothing.
						ranksEditDrag_ = new int[]
						{
							ranksEditX_,
							ranksEditY_
						};
						ChangeState(STATE_RANKS_CHANGE);
					}
					else if (ranksCmd_ == 1) {
						SubForm subForm = new SubForm(SubForm.TYPE_RESIDENTS_LIST);
						java.util.Vector vector = new java.util.Vector();
						// Both subforms get a new vector of new JInteger objects holding the team
						// member values, not battleTeam_.member_ itself.
						for (int i = 0; i < battleTeam_.member_.Size(); i++) {
							int value = ((JInteger)battleTeam_.member_.ElementAt(i)).IntValue();
							vector.AddElement(new JInteger(value));
						}
						subForm.list1_ = apdat_.IntegerVectorToIntAry(vector);
						Push(subForm);
					}
					else if (ranksCmd_ == 0) {
						SubForm subForm = new SubForm(SubForm.TYPE_RESIDENT_LVUP);
						java.util.Vector vector = new java.util.Vector();
						for (int j = 0; j < battleTeam_.member_.Size(); j++) {
							int value = ((JInteger)battleTeam_.member_.ElementAt(j)).IntValue();
							vector.AddElement(new JInteger(value));
						}
						subForm.list1_ = apdat_.IntegerVectorToIntAry(vector);
						Push(subForm);
					}
					else {
						dialog_ = SubForm.MakeDialog("戦闘を開始します", "はい\tいいえ");
						// The dialog id lets the reply to this battle prompt be recognised.
						dialog_.dialogId_ = DLGID_RANKS_EDIT;
						Push(dialog_);
					}
				}
				else if (state_ == STATE_RANKS_CHANGE) {
					if (ranksEditDrag_ != null) {
						game.Human human = ranksEdit_[ranksEditY_][ranksEditX_];
						ranksEdit_[ranksEditY_][ranksEditX_] = ranksEdit_[ranksEditDrag_[1]][ranksEditDrag_[0]];
						ranksEdit_[ranksEditDrag_[1]][ranksEditDrag_[0]] = human;
						ranksEditDrag_ = null;
					}
					ChangeState(STATE_RANKS_EDIT);
				}
			}
			else if (apdat_.IsPushSoftLabel(AppData.SOFT_AUTO)) {
				// Auto rebuilds both sides' forces and refills a ranksLines_ by 4 grid.
				apdat_.soldierForce_ = MakeAutoForces(apdat_.soldiers_, 0, ranksLines_);
				apdat_.enemyForce_ = MakeAutoForces(apdat_.enemies_, 1, ranksLines_);
				ranksEdit_ = JTool.MakeArray<game.Human[][]>(new int[]
				{
					ranksLines_,
					4
				});
				for (int k = 0; k < apdat_.soldierForce_.Size(); k++) {
					// Soldier forces go in reverse order: with 3 forces, row 0 gets element 2 and
					// row 2 gets element 0.
					game.Force force = (game.Force)apdat_.soldierForce_.ElementAt(apdat_.soldierForce_.Size() - k - 1);
					for (int l = 0; l < force.humans_.Size(); l++) {
						game.Human human = (game.Human)force.humans_.ElementAt(l);
						ranksEdit_[k][l] = human;
					}
				}
			}
			else if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU)) {
				ranksEditDrag_ = null;
				ChangeState(STATE_RANKS_EDIT);
			}
			else if (apdat_.IsPushSoftLabel(AppData.SOFT_SCOUT)) {
				ranksEnemyScroll_ = 0;
				ranksEnemyX_ = (ranksEnemyY_ = 0);
				// Scouting rebuilds the enemy forces against the current arrangement. Each force
				// fills the row given by its yi_, and the grid is as wide as the largest force.
				apdat_.enemyForce_ = MakeAutoForces(apdat_.enemies_, ranksEdit_);
				int m = 0;
				for (int n = 0; n < apdat_.enemyForce_.Size(); n++) {
					game.Force force = (game.Force)apdat_.enemyForce_.ElementAt(n);
					if (m < force.humans_.Size()) {
						m = force.humans_.Size();
					}
				}
				ranksEnemy_ = JTool.MakeArray<game.Human[][]>(new int[]
				{
					ranksEdit_.Length,
					m
				});
				for (int i = 0; i < apdat_.enemyForce_.Size(); i++) {
					game.Force force = (game.Force)apdat_.enemyForce_.ElementAt(i);
					for (int j = 0; j < force.humans_.Size(); j++) {
						ranksEnemy_[force.yi_][j] = (game.Human)force.humans_.ElementAt(j);
					}
				}
				ChangeState(STATE_RANKS_ENEMY);
			}
		}

		public int[] GetFirstScript()
		{
			// An empty queue gives null; Script only calls this while the queue is non-empty.
			if (script_.Size() == 0) {
				return null;
			}
			return (int[])script_.FirstElement();
		}

		public void ClearScript()
		{
			script_.RemoveAllElements();
		}

		public void AddCommandWait(int wait)
		{
			// Each script entry is an int array holding the command code followed by its
			// arguments.
			script_.AddElement(new int[]
			{
				SCR_WAIT,
				wait
			});
		}

		public void AddCommandEvent(int evtId)
		{
			script_.AddElement(new int[]
			{
				SCR_EVENT,
				evtId
			});
		}

		public void AddCommandScene(int on)
		{
			script_.AddElement(new int[]
			{
				SCR_SCENE,
				on
			});
		}

		public void AddCommandCatchMapChip(int x, int y)
		{
			// Stored as x then y, but Script reads mapchips_[y][x].
			script_.AddElement(new int[]
			{
				SCR_CATCH_MAPCHIP,
				x,
				y
			});
		}

		public void AddCommandBattle(int battleField)
		{
			// The explore event is read from apdat_.scriptArgExploreEvent_ at queue time, not at
			// run time.
			script_.AddElement(new int[]
			{
				SCR_BATTLE,
				battleField,
				apdat_.scriptArgExploreEvent_
			});
		}

		public void AddCommandBattle(int battleField, int exploreEvent)
		{
			script_.AddElement(new int[]
			{
				SCR_BATTLE,
				battleField,
				exploreEvent
			});
		}

		public void AddCommandSpecial(int[] arg)
		{
			// A null argument is treated as empty, so the entry holds just the code.
			if (arg == null) {
				arg = new int[0];
			}
			int[] array = new int[arg.Length + 1];
			array[0] = SCR_SPECIAL;
			if (arg.Length > 0) {
				JSystem.Arraycopy(arg, 0, array, 1, arg.Length);
			}
			script_.AddElement(array);
		}

		public void Script()
		{
			// Scene toggles are consumed and the loop moves to the next entry. The final break
			// means at most one other command is removed per call, leaving later entries for later
			// calls.
			while (script_.Size() > 0) {
				int[] firstScript = GetFirstScript();
				int cmd = firstScript[0];
				if (cmd == SCR_WAIT) {
					Push(SubForm.MakeWait(firstScript[1]));
					script_.RemoveElementAt(0);
				}
				else if (cmd == SCR_EVENT) {
					apdat_.ExecEvent(firstScript[1], apdat_.save_.strs[AppData.SAVES_NAME]);
					script_.RemoveElementAt(0);
				}
				else {
					if (cmd == SCR_SCENE) {
						sceneMode_ = (firstScript[1] == 1);
						script_.RemoveElementAt(0);
						continue;
					}
					if (cmd == SCR_CATCH_MAPCHIP) {
						StartCatch(apdat_.map_.mapchips_[firstScript[2]][firstScript[1]]);
						script_.RemoveElementAt(0);
					}
					else if (cmd == SCR_BATTLE) {
						BattleMode(firstScript[1], firstScript[2]);
						script_.RemoveElementAt(0);
					}
					else if (cmd == SCR_SPECIAL) {
						// Special arguments are dropped without being used here.
						script_.RemoveElementAt(0);
					}
				}
				break;
			}
		}

		public override bool Update()
		{
			// Before stepping, Update can leave early for the test-limit dialog, the debug form,
			// the menu or the save form.
			base.Update();
			if (dialog_ != null && dialog_.dialogId_ == DLGID_TESTLIMIT) {
				formMan_.RemoveAllForms();
				string text = IApplication.GetCurrentApp().GetPackageName();
				// The last character of the package name is removed before the store link is
				// built.
				text = StringEx.SubstringJ(text, 0, StringEx.Length(text) - 1);
				Canvas.OpenBrowser("market://details?id=" + text);
				return true;
			}
			if (Config.DEBUG_CMD_DEV && !Config.PTW && canvas_.CheckKeyPulse(1)) {
				return formMan_.Push(new DebugForm());
			}
			if (canvas_.CheckKeyPulse(4) && apdat_.sysSave_.ints[AppData.SYSSAVEI_OPEN_HIGHSPEED] == 1) {
				// (v + 1) % 2 flips the speed setting between 0 and 1.
				apdat_.save_.ints[AppData.SAVEI_GAME_SPEED] = (apdat_.save_.ints[AppData.SAVEI_GAME_SPEED] + 1) % 2;
			}
			int speed = 1;
			if (apdat_.save_.ints[AppData.SAVEI_GAME_SPEED] == 1) {
				speed = 2;
			}
			// Double speed applies only in STATE_MAIN. In an infinity explore battle with high
			// speed unlocked, the stored battle speed is used as the step count.
			if (state_ != STATE_MAIN) {
				speed = 1;
			}
			if (state_ == STATE_BATTLE && apdat_.exploreData_[battleExplore_].parent_.Check(data.ExploreData.FLAG_INFINITY) && apdat_.save_.ints[AppData.SAVEI_BATTLE_HIGHSPEED_OPEN] == 1) {
				speed = apdat_.save_.ints[AppData.SAVEI_BATTLE_SPEED];
			}
			if (Config.DEBUG_CMD && canvas_.CheckKeyState(16)) {
				// Debug holds give 20 steps, or 400 with the second key also held.
				speed = 20;
				if (canvas_.CheckKeyState(32)) {
					speed *= 20;
				}
			}
			// errFunc_ returns to -1 only after every step finishes, so a step that throws leaves
			// it at 1.
			errFunc_ = 1;
			errLine_ = 0;
			bool skip = touchSkip_;
			touchSkip_ = false;
			if (skip) {
				speed = 1;
			}
			if (apdat_.IsPushSoftLabel(AppData.SOFT_MENU)) {
				return Push(menu_);
			}
			if (apdat_.IsPushSoftLabel(AppData.SOFT_SAVE)) {
				return Push(new SubForm(SubForm.TYPE_SAVE));
			}
			// Each step gets its index, so only the first one sees 0.
			for (int i = 0; i < speed; i++) {
				_update(i);
			}
			// Auto-save runs at most once per frame, after all steps, and then clears its flag.
			if (autoSave_) {
				apdat_.SaveGame(true);
				autoSave_ = false;
			}
			errFunc_ = -1;
			return true;
		}

		public void SetCursor(int x, int y)
		{
			game.Map map = apdat_.map_;
			int right = map.viewX_ + map.viewW_;
			int bottom = map.viewY_ + map.viewH_;
			// The cursor is kept at least 6 units inside the right and bottom edges of the view.
			// The camera is then centred on it and clamped to the view. With viewX_ 0, viewW_ 40,
			// game width 20 and x 50, the cursor becomes 34, and the camera is clamped from 24
			// down to 20.
			apdat_.save_.ints[AppData.SAVEI_CURSOR_X] = AppData.Clamp(x, map.viewX_, right - 6);
			apdat_.save_.ints[AppData.SAVEI_CURSOR_Y] = AppData.Clamp(y, map.viewY_, bottom - 6);
			camX_ = AppData.Clamp(apdat_.save_.ints[AppData.SAVEI_CURSOR_X] - GetGameWidth() / 2, map.viewX_, right - GetGameWidth());
			camY_ = AppData.Clamp(apdat_.save_.ints[AppData.SAVEI_CURSOR_Y] - GetGameHeight() / 2, map.viewY_, bottom - GetGameHeight());
		}
	}
}
