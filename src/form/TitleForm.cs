/*
 * Runs the title screen as a four-state machine held in state_: menu, save-slot choice, new-game
 * setup, and a picker for the character copied into the first resident. Init must run before
 * Update or Draw, because it loads the title resources, rebuilds apdat_.characters_ and fills
 * takeoverList_, and both later methods read all three. Each Update advances the background
 * animation, spawns rockets, tourists and enemies as int arrays in objects_, then handles input
 * for the current state. Draw renders the same objects and the panel for the same state.
 * GetTouchValue and SetTouchValue map touch regions onto the selection fields, and Finish disposes
 * the title resources.
 */
using data;
using form;
using java.lang;
using java.util;
using bririlin.common.cfg;
using bririlin.unity.form;
using bririlin.unity.graph;
using bririlin.unity.io;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using panel;
using system.form;

namespace form
{
	/// <summary>
	/// Update and Draw both branch on state_, which only ChangeState writes, so input handling and
	/// the drawn panel stay in the same state; pending dialogs are kept in dialog_ and read back on
	/// a later Update.
	/// </summary>
	public class TitleForm : MyFormBase
	{
		/// <summary>
		/// Indices into resTitle_.seb; ROCKET00 and ROCKET01 are adjacent, so a rocket chooses
		/// between them by adding AppData.Random(2) to ROCKET00.
		/// </summary>
		private const int RESTITLE_SEB_BG = 0;

		private const int RESTITLE_SEB_TITLE = 1;

		private const int RESTITLE_SEB_MENU = 2;

		private const int RESTITLE_SEB_ROCKET00 = 3;

		private const int RESTITLE_SEB_ROCKET01 = 4;

		/// <summary>
		/// ChangeState uses the state value as a row index into softLabels_, so each state constant
		/// must stay within that table's four rows.
		/// </summary>
		private const int STATE_MENU = 0;

		private const int STATE_NEWGAME = 1;

		private const int STATE_SAVESLOT = 2;

		private const int STATE_CHARA = 3;

		/// <summary>
		/// selMenu_ holds one of these values; Update wraps it modulo 2 and Draw builds two labels.
		/// </summary>
		private const int MENU_START = 0;

		private const int MENU_RANKING = 1;

		private const int MENU_END = 2;

		/// <summary>
		/// Stored in slot OBJ_TYPE of each objects_ entry and used by Update and Draw to pick how
		/// an entry moves and is drawn.
		/// </summary>
		public const int OBJTYPE_ROCKET = 0;

		public const int OBJTYPE_TOURIST = 1;

		public const int OBJTYPE_ENEMY = 2;

		/// <summary>
		/// Slot layout of every int[] in objects_: slots 0 to 7 are shared by all three kinds; for
		/// rockets OBJ_CHARA holds a resTitle_ sprite index rather than a character id.
		/// </summary>
		public const int OBJ_TYPE = 0;

		public const int OBJ_CHARA = 1;

		public const int OBJ_SEB = 2;

		public const int OBJ_X = 3;

		public const int OBJ_Y = 4;

		public const int OBJ_SX = 5;

		public const int OBJ_SY = 6;

		public const int OBJ_FRAME = 7;

		/// <summary>
		/// Rockets carry two crew character ids after the shared slots; Draw reads them as
		/// OBJROCKET_CREW1 + j for j of 0 and 1.
		/// </summary>
		public const int OBJROCKET_CREW1 = 8;

		public const int OBJROCKET_CREW2 = 9;

		public const int OBJTOURIST_CREW = 8;

		/// <summary>
		/// Array lengths per kind: 8 shared slots plus 2 crew slots for a rocket, plus 1 for a
		/// tourist, none for an enemy.
		/// </summary>
		public const int OBJECT_ROCKET_NUM = 10;

		public const int OBJECT_TOURIST_NUM = 9;

		public const int OBJECT_ENEMY_NUM = 8;

		private AppData apdat_;

		private Canvas canvas_;

		private FormManager formMan_;

		private ResourceManager resTitle_;

		/// <summary>
		/// Current state, written only through ChangeState so the soft labels match it.
		/// </summary>
		private int state_;

		private int selMenu_;

		/// <summary>
		/// Dialog pushed by this form; the next Update in the same state reads its result_ and
		/// value1_, then clears it so each result is handled once.
		/// </summary>
		private SubForm dialog_;

		/// <summary>
		/// Both drift by one per Update while in the menu state.
		/// </summary>
		private int cameraX_;

		private int playerX_;

		private int playerFrame_;

		/// <summary>
		/// Title and sun positions eased toward fixed targets in Update.
		/// </summary>
		private int titleY_;

		private int titleFrame_;

		private int sunY_;

		private bool playLoopBgm_;

		/// <summary>
		/// 0 selects the auto-save row (the SYSSAVEI_AUTO1_DATE entries) and 1 the manual row
		/// (SYSSAVEI_SAVE1_DATE); Update moves it back to 1 when the auto row of the chosen slot is
		/// empty.
		/// </summary>
		private int selectSaveType_;

		/// <summary>
		/// Wraps before overflow; the character picker uses it to wobble its arrows.
		/// </summary>
		private int loopCounter_;

		/// <summary>
		/// Save slot 0 or 1, added to the AUTO1 or SAVE1 base index to address per-slot entries.
		/// </summary>
		private int selectSave_;

		private int currentSave_;

		/// <summary>
		/// Position inside takeoverList_, not a character id; takeoverList_[firstResidentChara_]
		/// gives the id.
		/// </summary>
		private int firstResidentChara_;

		private string firstResidentName_;

		/// <summary>
		/// Character ids whose SYSSAVEB_TAKING_OVER byte is 1, in ascending id order.
		/// </summary>
		private int[] takeoverList_;

		/// <summary>
		/// Position in takeoverList_ shown by the picker; it only replaces firstResidentChara_ on
		/// confirm.
		/// </summary>
		private int copyCharaSelect_;

		public string newGameName_;

		public int newGameSelect_;

		/// <summary>
		/// newGameFrame1_ cycles 0 to 19; newGameFrame2_ drives the portrait animation modulo its
		/// sprite's frame count.
		/// </summary>
		public int newGameFrame1_;

		public int newGameFrame2_;

		/// <summary>
		/// Countdowns in Updates; when one drops below zero an object of that kind may spawn and
		/// the wait is redrawn.
		/// </summary>
		public int rocketObjectWait_;

		public int touristObjectWait_;

		public int enemyObjectWait_;

		internal Vector objects_;

		public bool firstRocket_;

		internal int frame_;

		/// <summary>
		/// An empty takeoverList_ here gives NewGame's length check a defined value before
		/// MakeTakeOverList replaces it.
		/// </summary>
		public TitleForm()
			: base(AppData.FORMID_TITLE)
		{
			takeoverList_ = new int[0];
			objects_ = new Vector();
		}

		/// <summary>
		/// One row per state constant; each pair indexes AppData.softLabels_ for the two soft
		/// labels, and states 1 to 3 share the same pair.
		/// </summary>
		private static readonly int[][] softLabels_ = new int[4][]
		{
			new int[2] { 19, 2 },
			new int[2] { 0, 3 },
			new int[2] { 0, 3 },
			new int[2] { 0, 3 }
		};

		public override string ToString()
		{
			return "TitleForm:" + state_;
		}

		public override bool Init()
		{
			// Singletons are fetched before anything else because every later step reads apdat_ or
			// canvas_.
			base.Init();
			apdat_ = AppData.GetInstance();
			canvas_ = Canvas.GetInstance();
			formMan_ = FormManager.GetInstance();
			canvas_.DecideKeyState();
			resTitle_ = new ResourceManager(null, null, null, null, null, null, null);
			// The title resource is read from the record store; the sprites it holds are what the
			// RESTITLE_SEB constants index.
			resTitle_.Load(RecordStore.ReadRecord(AppData.RS_RESOURCE, AppData.RSRES_TITLE), 3);
			newGameName_ = LT("アストロ星") + "\b";
			ChangeState(STATE_MENU);
			playerX_ = 0;
			cameraX_ = playerX_ - 140;
			titleY_ = -120;
			sunY_ = 220;
			selMenu_ = 0;
			// Both fields start at the slot last recorded in the system save, so the save-slot
			// screen opens on it.
			selectSave_ = apdat_.sysSave_.ints[AppData.SYSSAVEI_CURRENT_SAVE];
			currentSave_ = apdat_.sysSave_.ints[AppData.SYSSAVEI_CURRENT_SAVE];
			selectSaveType_ = 1;
			SoundPlayer sp = SoundPlayer.GetInstance();
			// Stored levels are scaled by 51, so level 5 gives 255 and level 0 also mutes the
			// channel.
			sp.SetVolume(0, apdat_.sysSave_.ints[AppData.SYSSAVEI_BGM_LEVEL] * 51);
			sp.SetMute(0, apdat_.sysSave_.ints[AppData.SYSSAVEI_BGM_LEVEL] == 0);
			sp.SetVolume(1, apdat_.sysSave_.ints[AppData.SYSSAVEI_SE_LEVEL] * 51);
			sp.SetMute(1, apdat_.sysSave_.ints[AppData.SYSSAVEI_SE_LEVEL] == 0);
			apdat_.PlayBgm(0);
			titleFrame_ = 0;
			// Shorter initial waits than the later redraws; the rocket's 28 is the smallest, so a
			// rocket comes first and firstRocket_ marks it.
			rocketObjectWait_ = 28;
			touristObjectWait_ = 70;
			enemyObjectWait_ = 50;
			firstRocket_ = true;
			objects_ = new Vector();
			// Characters are rebuilt from characterSource_ before MakeTakeOverList, which sizes
			// its scan by characters_.Length and reads their names.
			apdat_.characters_ = new Character[apdat_.characterSource_.Length];
			for (int i = 0; i < apdat_.characterSource_.Length; i++)
			{
				apdat_.characters_[i] = new Character(i, apdat_.characterSource_[i]);
			}
			apdat_.characters_ = (Character[])apdat_.AdjustDataList(apdat_.characters_, 2);
			MakeTakeOverList();
			JSystem.Gc();
			// Linear filtering turns on up to 409920 pixels: 854 by 480 is exactly 409920 and
			// enables it, while 960 by 540 is 518400 and disables it.
			canvas_.SetLinearFilterEnable(app_.GetWidth() * app_.GetHeight() <= 409920);
			return true;
		}

		/// <summary>
		/// Builds takeoverList_ and chooses the default first resident; with no candidates it
		/// returns early and leaves firstResidentChara_ and firstResidentName_ untouched, which
		/// makes NewGame skip the setup screen. Example: bytes set for ids 4, 7 and 9 with
		/// SYSSAVEI_FIRST_CHARA of 7 give a list of {4, 7, 9} and firstResidentChara_ of 1.
		/// </summary>
		private void MakeTakeOverList()
		{
			Vector candidates = new Vector();
			for (int i = 0; i < apdat_.characters_.Length; i++)
			{
				if (apdat_.sysSave_.bins[AppData.SYSSAVEB_TAKING_OVER][i] == 1)
				{
					candidates.AddElement(new JInteger(i));
				}
			}
			takeoverList_ = apdat_.IntegerVectorToIntAry(candidates);
			if (takeoverList_.Length <= 0)
			{
				return;
			}
			// If the saved first character is not in the list, firstResidentChara_ keeps its
			// earlier value.
			for (int j = 0; j < takeoverList_.Length; j++)
			{
				if (takeoverList_[j] == apdat_.sysSave_.ints[AppData.SYSSAVEI_FIRST_CHARA])
				{
					firstResidentChara_ = j;
					break;
				}
			}
			firstResidentName_ = LT(apdat_.sysSave_.strs[AppData.SYSSAVES_FIRST_CHARA]);
			// An empty saved name falls back to the chosen character's own name.
			if (StringEx.Length(firstResidentName_) == 0)
			{
				firstResidentName_ = LT(apdat_.characters_[apdat_.sysSave_.ints[AppData.SYSSAVEI_FIRST_CHARA]].name_);
			}
		}

		/// <summary>
		/// Work order on each call: counters and easing, the three spawn timers, moving and culling
		/// objects_, then input for the current state; some branches return early after pushing a
		/// form or dialog.
		/// </summary>
		public override bool Update()
		{
			base.Update();
			loopCounter_ = (loopCounter_ + 1) % 2147483647;
			titleFrame_ = AppData.ClampMax(titleFrame_ + 1, 2147483646);
			// Moves a fifth of the remaining distance with integer division: from -120 the gap is
			// 195, so the first step adds 39 to reach -81; once the gap is under 5 the step is 0,
			// so the title stops within 4 of 75.
			if (titleY_ < 75)
			{
				titleY_ += (75 - titleY_) / 5;
			}
			// The sun waits until titleFrame_ passes 22 and then closes a third of its gap: from
			// 220 the gap is 187, the step is 62, giving 158; it settles within 2 of 33.
			if (titleFrame_ > 22 && sunY_ > 33)
			{
				sunY_ += (33 - sunY_) / 3;
			}
			titleFrame_++;
			rocketObjectWait_--;
			if (rocketObjectWait_ < 0)
			{
				Vector crew = new Vector();
				// Rocket crew comes from characters marked in SYSSAVEB_TITLE_CHARAS with type_ 0.
				for (int i = 0; i < apdat_.characters_.Length; i++)
				{
					if (apdat_.sysSave_.bins[AppData.SYSSAVEB_TITLE_CHARAS][i] == 1 && apdat_.characters_[i].type_ == 0)
					{
						crew.AddElement(new JInteger(i));
					}
				}
				// With no candidates no rocket spawns, but the wait is still reset below.
				if (crew.Size() > 0)
				{
					int[] rocket = new int[OBJECT_ROCKET_NUM];
					rocket[OBJ_TYPE] = OBJTYPE_ROCKET;
					rocket[OBJ_CHARA] = RESTITLE_SEB_ROCKET00 + AppData.Random(2);
					rocket[OBJ_SEB] = rocket[OBJ_CHARA];
					rocket[OBJ_X] = 260;
					// y steps by 10 from 120.
					rocket[OBJ_Y] = 120 + AppData.Random(8) * 10;
					rocket[OBJ_SX] = -3 - AppData.Random(3);
					// The first rocket gets a fixed height and a speed of -12, several times the
					// -3 to -5 range of later ones.
					if (firstRocket_)
					{
						rocket[OBJ_CHARA] = RESTITLE_SEB_ROCKET00;
						rocket[OBJ_Y] = 140;
						rocket[OBJ_SX] = -12;
					}
					rocket[OBJ_SY] = 0;
					rocket[OBJ_FRAME] = 0;
					rocket[OBJROCKET_CREW1] = ((JInteger)crew.ElementAt(AppData.Random(crew.Size()))).IntValue();
					do
					{
						// The second crew member is redrawn until it differs from the first, when
						// there is more than one to draw from.
						rocket[OBJROCKET_CREW2] = ((JInteger)crew.ElementAt(AppData.Random(crew.Size()))).IntValue();
					}
					while (rocket[OBJROCKET_CREW1] == rocket[OBJROCKET_CREW2] && crew.Size() > 1);
					objects_.AddElement(rocket);
				}
				// The new wait is a multiple of 3; a Random result of 5 gives (20 + 5) * 3 = 75
				// Updates.
				rocketObjectWait_ = (20 + AppData.Random(20)) * 3;
				firstRocket_ = false;
			}
			touristObjectWait_--;
			if (touristObjectWait_ < 0)
			{
				// The direction is drawn first because it also picks which move animation of the
				// vehicle is used.
				int direction = AppData.Random(4);
				Vector tourists = new Vector();
				for (int j = 0; j < apdat_.characters_.Length; j++)
				{
					if (apdat_.sysSave_.bins[AppData.SYSSAVEB_TITLE_CHARAS][j] == 1 && apdat_.characters_[j].type_ == 2)
					{
						tourists.AddElement(new JInteger(j));
					}
				}
				if (tourists.Size() > 0)
				{
					int[] tourist = new int[OBJECT_TOURIST_NUM];
					tourist[OBJ_TYPE] = OBJTYPE_TOURIST;
					tourist[OBJ_CHARA] = ((JInteger)tourists.ElementAt(AppData.Random(tourists.Size()))).IntValue();
					// A tourist's sprite comes from its vehicle's move animation for the
					// direction, found by the character's resourceId_ modulo 100.
					tourist[OBJ_SEB] = apdat_.vehicleData_[apdat_.characters_[tourist[OBJ_CHARA]].resourceId_ % 100].animMove_[direction];
					// Directions 0 and 1 enter from x -40 moving right, 2 and 3 from x 280 moving
					// left; upward movers (0 and 3) start at 180 minus a random offset, downward
					// movers (1 and 2) at 60 plus one.
					if (direction == 0)
					{
						tourist[OBJ_X] = -40;
						tourist[OBJ_Y] = 180 - AppData.Random(60);
						tourist[OBJ_SX] = 2;
						tourist[OBJ_SY] = -1;
					}
					else if (direction == 1)
					{
						tourist[OBJ_X] = -40;
						tourist[OBJ_Y] = 60 + AppData.Random(60);
						tourist[OBJ_SX] = 2;
						tourist[OBJ_SY] = 1;
					}
					else if (direction == 2)
					{
						tourist[OBJ_X] = 280;
						tourist[OBJ_Y] = 60 + AppData.Random(60);
						tourist[OBJ_SX] = -2;
						tourist[OBJ_SY] = 1;
					}
					else if (direction == 3)
					{
						tourist[OBJ_X] = 280;
						tourist[OBJ_Y] = 180 - AppData.Random(60);
						tourist[OBJ_SX] = -2;
						tourist[OBJ_SY] = -1;
					}
					// Doubling turns the base speeds of 2 and 1 into 4 pixels across and 2 pixels
					// down or up per Update.
					int speedScale = 2;
					tourist[OBJ_SX] *= speedScale;
					tourist[OBJ_SY] *= speedScale;
					tourist[OBJ_FRAME] = 0;
					objects_.AddElement(tourist);
				}
				touristObjectWait_ = (60 + AppData.Random(60)) * 3;
			}
			enemyObjectWait_--;
			if (enemyObjectWait_ < 0)
			{
				Vector enemies = new Vector();
				for (int k = 0; k < apdat_.characters_.Length; k++)
				{
					if (apdat_.sysSave_.bins[AppData.SYSSAVEB_TITLE_CHARAS][k] == 1 && apdat_.characters_[k].type_ == 1)
					{
						enemies.AddElement(new JInteger(k));
					}
				}
				if (enemies.Size() > 0)
				{
					Character chara = apdat_.characters_[((JInteger)enemies.ElementAt(AppData.Random(enemies.Size()))).IntValue()];
					int[] enemy = new int[OBJECT_ENEMY_NUM];
					enemy[OBJ_TYPE] = OBJTYPE_ENEMY;
					enemy[OBJ_CHARA] = chara.id_;
					// Enemies use their default motion sprite 11, replaced by slot 1 of their
					// weapon's item data when weapon_ is not -1.
					enemy[OBJ_SEB] = chara.GetDefaultMotionSeb(11);
					if (chara.weapon_ != -1)
					{
						enemy[OBJ_SEB] = apdat_.itemData_[chara.weapon_].data_[1];
					}
					enemy[OBJ_X] = 280;
					enemy[OBJ_Y] = 210 + AppData.Random(20);
					enemy[OBJ_SX] = -1 - AppData.Random(2);
					enemy[OBJ_SY] = 0;
					enemy[OBJ_FRAME] = 0;
					// Enemies form a prefix of objects_ sorted by ascending y, and rockets and
					// tourists are appended after them, so Draw paints lower enemies over higher
					// ones and the rest over all enemies. Example: enemies at y 212 and 225
					// followed by a rocket; a new enemy at 220 stops at index 1 and is inserted
					// there.
					int insertAt = objects_.Size();
					for (int l = 0; l < objects_.Size(); l++)
					{
						int[] other = (int[])objects_.ElementAt(l);
						if (other[OBJ_TYPE] != OBJTYPE_ENEMY || enemy[OBJ_Y] < other[OBJ_Y])
						{
							insertAt = l;
							break;
						}
					}
					objects_.InsertElementAt(enemy, insertAt);
				}
				enemyObjectWait_ = (10 + AppData.Random(20)) * 3;
			}
			// Walks backwards so RemoveElementAt does not shift an entry that is still to be
			// visited.
			for (int index = objects_.Size() - 1; index >= 0; index--)
			{
				int[] item = (int[])objects_.ElementAt(index);
				item[OBJ_X] += item[OBJ_SX];
				item[OBJ_Y] += item[OBJ_SY];
				if (item[OBJ_TYPE] == OBJTYPE_ENEMY)
				{
					// Only enemies advance their frame, wrapping at the frame count of their body
					// sprite.
					item[OBJ_FRAME] = (item[OBJ_FRAME] + 1) % apdat_.resBBody_.seb[item[OBJ_SEB]].GetMaxFrame();
				}
				// An object is removed once it passes -40 or 280 on an axis it moves along in that
				// direction; an axis with zero speed never triggers removal.
				if (item[OBJ_SX] < 0 && item[OBJ_X] < -40 || (item[OBJ_SX] > 0 && item[OBJ_X] > 280) || (item[OBJ_SY] < 0 && item[OBJ_Y] < -40) || (item[OBJ_SY] > 0 && item[OBJ_Y] > 280))
				{
					objects_.RemoveElementAt(index);
				}
			}
			if (state_ == STATE_MENU)
			{
				playerX_--;
				cameraX_--;
				apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Frame();
				if (canvas_.CheckKeyRepeat(131072))
				{
					// Two menu entries, so both keys toggle between 0 and 1.
					selMenu_ = (selMenu_ - 1 + 2) % 2;
				}
				if (canvas_.CheckKeyRepeat(524288))
				{
					selMenu_ = (selMenu_ + 1 + 2) % 2;
				}
				if (dialog_ != null)
				{
					// value1_ 0 marks the exit dialog; result 0 removes every form, and value1_ 1
					// with result 0 opens a browser page; any other result only clears dialog_.
					if (dialog_.value1_ == 0 && dialog_.result_ == 0)
					{
						dialog_ = null;
						return formMan_.RemoveAllForms();
					}
					if (dialog_.value1_ == 1 && dialog_.result_ == 0)
					{
						dialog_ = null;
						Canvas.OpenBrowser(AppData.SITE_URL);
					}
					dialog_ = null;
				}
				if (apdat_.IsPushSoftLabel(AppData.SOFT_SYURYOU))
				{
					// When the quit-call flag is set, the quit hook runs and Update returns false
					// instead of pushing the confirmation dialog.
					if (GameDefines.B_NeedCallSDKQuit)
					{
						TalkingDataGA.DoSDKCallQuit();
						return false;
					}
					dialog_ = SubForm.MakeDialog("ゲームを終了します", "はい\tいいえ");
					dialog_.value1_ = 0;
					return formMan_.Push(dialog_);
				}
				if (apdat_.IsPushSoftLabel(AppData.SOFT_SITE))
				{
					Canvas.OpenBrowser(GameDefines.URL_SITE);
					return true;
				}
				if (canvas_.CheckKeyPulse(1048576))
				{
					if (selMenu_ == MENU_START)
					{
						ChangeState(STATE_SAVESLOT);
					}
					else if (selMenu_ == MENU_RANKING)
					{
						// In the trial build the second entry opens a store link built from the
						// package name with its last character dropped; otherwise it pushes the
						// ranking form.
						if (Config.TRIAL_VERSION)
						{
							string packageName = IApplication.GetCurrentApp().GetPackageName();
							packageName = StringEx.SubstringJ(packageName, 0, StringEx.Length(packageName) - 1);
							Canvas.OpenBrowser("market://details?id=" + packageName);
						}
						else
						{
							return Push(new RankForm());
						}
					}
				}
			}
			else if (state_ == STATE_SAVESLOT)
			{
				apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Frame();
				int slotCount = 2;
				if (canvas_.CheckKeyRepeat(65536))
				{
					// One key pair changes the slot and the other the save type, each wrapping
					// over two values.
					selectSave_ = (selectSave_ - 1 + slotCount) % slotCount;
				}
				if (canvas_.CheckKeyRepeat(262144))
				{
					selectSave_ = (selectSave_ + 1 + slotCount) % slotCount;
				}
				if (canvas_.CheckKeyRepeat(131072))
				{
					selectSaveType_ = (selectSaveType_ - 1 + 2) % 2;
				}
				if (canvas_.CheckKeyRepeat(524288))
				{
					selectSaveType_ = (selectSaveType_ + 1 + 2) % 2;
				}
				// The cursor cannot rest on an empty auto row: a -1 auto date for the slot moves
				// it to the manual row.
				if (selectSaveType_ == 0 && apdat_.sysSave_.ints[AppData.SYSSAVEI_AUTO1_DATE + selectSave_] == -1)
				{
					selectSaveType_ = 1;
				}
				if (dialog_ != null)
				{
					// Results of the slot dialog: 0 continues, 1 starts a new game, 2 marks the
					// chosen entry empty by writing -1 and saves the system data, ignoring any
					// exception from that save.
					if (dialog_.result_ == 0)
					{
						ContinueGame();
					}
					else if (dialog_.result_ == 1)
					{
						NewGame();
					}
					else if (dialog_.result_ == 2)
					{
						// The index is the base for the row plus the slot, so slot 1 of the manual
						// row is SYSSAVEI_SAVE1_DATE + 1.
						apdat_.sysSave_.ints[((selectSaveType_ == 0) ? AppData.SYSSAVEI_AUTO1_DATE : AppData.SYSSAVEI_SAVE1_DATE) + selectSave_] = -1;
						try
						{
							apdat_.SaveSystem();
						}
						catch (System.Exception)
						{
						}
					}
					dialog_ = null;
					return false;
				}
				if (canvas_.CheckKeyPulse(1048576))
				{
					// Filled auto rows load at once; filled manual rows open a SubForm carrying
					// the slot in value1_; an empty entry starts a new game.
					if (apdat_.sysSave_.ints[((selectSaveType_ == 0) ? AppData.SYSSAVEI_AUTO1_DATE : AppData.SYSSAVEI_SAVE1_DATE) + selectSave_] != -1)
					{
						if (selectSaveType_ == 0)
						{
							ContinueGame();
							return true;
						}
						dialog_ = new SubForm(16, 136, 97 + selectSaveType_ * 47);
						dialog_.value1_ = selectSave_;
						return Push(dialog_);
					}
					NewGame();
					return false;
				}
				if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
				{
					ChangeState(STATE_MENU);
				}
			}
			else if (state_ == STATE_NEWGAME)
			{
				newGameFrame1_ = (newGameFrame1_ + 1) % 20;
				newGameFrame2_ = (newGameFrame2_ + 1) % 2147483647;
				apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Frame();
				int itemPlanetName = 0;
				int itemResidentName = 1;
				int itemCopySource = 2;
				int itemStart = 3;
				// -1 never equals newGameSelect_, so the bonus start only exists when
				// SYSSAVEI_OMAKE_ON is 1 and there are five items.
				int itemBonusStart = -1;
				int itemCount = 4;
				if (apdat_.sysSave_.ints[AppData.SYSSAVEI_OMAKE_ON] == 1)
				{
					itemBonusStart = 4;
					itemCount = 5;
				}
				if (canvas_.CheckKeyRepeat(131072))
				{
					newGameSelect_ = (newGameSelect_ - 1 + itemCount) % itemCount;
				}
				if (canvas_.CheckKeyRepeat(524288))
				{
					// The forward step needs no added itemCount because the value is never
					// negative here.
					newGameSelect_ = (newGameSelect_ + 1) % itemCount;
				}
				// Without a confirm press, the back soft label returns to the save-slot state;
				// choices already made in the new-game panel are kept.
				if (!canvas_.CheckKeyPulse(1048576))
				{
					if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
					{
						ChangeState(STATE_SAVESLOT);
					}
				}
				else if (newGameSelect_ == itemPlanetName)
				{
					MainPanel mainPanel = new MainPanel("惑星の名前", newGameName_);
					// The callback keeps the old name when it receives null.
					mainPanel.Show(canvas_, delegate(string name)
					{
						if (name != null)
						{
							newGameName_ = name;
						}
					});
				}
				else if (newGameSelect_ == itemResidentName)
				{
					MainPanel residentPanel = new MainPanel("住人の名前", firstResidentName_, 12);
					residentPanel.Show(canvas_, delegate(string name)
					{
						if (name != null)
						{
							firstResidentName_ = name;
						}
					});
				}
				else if (newGameSelect_ == itemCopySource)
				{
					// The picker opens on the current resident so backing out changes nothing.
					copyCharaSelect_ = firstResidentChara_;
					ChangeState(STATE_CHARA);
				}
				else if (newGameSelect_ == itemStart || newGameSelect_ == itemBonusStart)
				{
					try
					{
						// The chosen resident id and name are written to the system save before
						// the characters are rebuilt.
						apdat_.sysSave_.ints[AppData.SYSSAVEI_FIRST_CHARA] = takeoverList_[firstResidentChara_];
						apdat_.sysSave_.strs[AppData.SYSSAVES_FIRST_CHARA] = firstResidentName_;
						apdat_.SaveSystem();
						canvas_.SetSoftLabel(string.Empty, string.Empty, null, null);
						canvas_.UpdateSoftLabel();
						// Characters are rebuilt from source so no earlier session's changes carry
						// over; the copy source is then read from the fresh array.
						apdat_.characters_ = new Character[apdat_.characterSource_.Length];
						for (int i = 0; i < apdat_.characterSource_.Length; i++)
						{
							apdat_.characters_[i] = new Character(i, apdat_.characterSource_[i]);
						}
						apdat_.characters_ = (Character[])apdat_.AdjustDataList(apdat_.characters_, 2);
						Character resident = apdat_.characters_[1];
						Character source = apdat_.characters_[takeoverList_[firstResidentChara_]];
						resident.CopyFrom(source);
						resident.name_ = firstResidentName_;
						// Character 1 becomes a copy of the chosen source with the entered name
						// and the lowest flag bit set.
						resident.flag_ |= 1;
						apdat_.NewGame(selectSave_, newGameName_);
						if (newGameSelect_ == itemBonusStart)
						{
							apdat_.save_.ints[AppData.SAVEI_OMAKE_MODE] = 1;
							// In bonus mode every type_ 0 character from index 2 on, except index
							// 3, copies character 1 and has its flag_ passed through BitUtil.Off
							// with 1.
							for (int j = 2; j < apdat_.characters_.Length; j++)
							{
								if (j != 3 && apdat_.characters_[j].type_ == 0)
								{
									apdat_.characters_[j].CopyFrom(apdat_.characters_[1]);
									apdat_.characters_[j].flag_ = BitUtil.Off(apdat_.characters_[j].flag_, 1);
								}
							}
						}
					}
					catch (System.Exception e)
					{
						// On failure the save data is cleared and a failure dialog is pushed
						// instead of switching to the game form.
						apdat_.save_ = null;
						if (Config.PRINT)
						{
							Log.Info(e);
						}
						apdat_.save_ = null;
						return Push(SubForm.MakeDialog("ゲーム開始に失敗しました"));
					}
					AppData.versionVisible_ = false;
					formMan_.ChangeCurrentForm(apdat_.frmGame_, false);
					// The bonus-mode notice is pushed onto the game form after it becomes current.
					if (newGameSelect_ == itemBonusStart)
					{
						apdat_.frmGame_.Push(SubForm.MakeDialog("このﾓｰﾄﾞはﾊｲｽｺｱに\n登録出来ません"));
					}
				}
			}
			else if (state_ == STATE_CHARA)
			{
				newGameFrame1_ = (newGameFrame1_ + 1) % 20;
				newGameFrame2_ = (newGameFrame2_ + 1) % 2147483647;
				apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Frame();
				if (canvas_.CheckKeyRepeat(65536))
				{
					// Modulo takeoverList_.Length needs a non-empty list; this state is reached
					// only from STATE_NEWGAME, which NewGame enters only when the list is not
					// empty.
					copyCharaSelect_ = (copyCharaSelect_ - 1 + takeoverList_.Length) % takeoverList_.Length;
				}
				if (canvas_.CheckKeyRepeat(262144))
				{
					copyCharaSelect_ = (copyCharaSelect_ + 1) % takeoverList_.Length;
				}
				// Confirm commits the picked character to firstResidentChara_; the back label
				// returns without changing it.
				if (canvas_.CheckKeyPulse(1048576))
				{
					firstResidentChara_ = copyCharaSelect_;
					ChangeState(STATE_NEWGAME);
				}
				else if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
				{
					ChangeState(STATE_NEWGAME);
				}
			}
			return true;
		}

		/// <summary>
		/// Loads the entry chosen by selectSave_ and selectSaveType_, passing true for the auto
		/// row; a -1 date pushes a no-data dialog, and a load exception clears save_, logs when
		/// PRINT is set and pushes a load-failed dialog.
		/// </summary>
		private void ContinueGame()
		{
			if (apdat_.sysSave_.ints[((selectSaveType_ == 0) ? AppData.SYSSAVEI_AUTO1_DATE : AppData.SYSSAVEI_SAVE1_DATE) + selectSave_] != -1)
			{
				try
				{
					canvas_.SetSoftLabel(string.Empty, string.Empty, null, null);
					canvas_.UpdateSoftLabel();
					apdat_.LoadGame(selectSave_, selectSaveType_ == 0);
					AppData.versionVisible_ = false;
					formMan_.ChangeCurrentForm(apdat_.frmGame_, false);
					return;
				}
				catch (System.Exception e)
				{
					apdat_.save_ = null;
					if (Config.PRINT)
					{
						Log.Info(e);
					}
					formMan_.Push(SubForm.MakeDialog("ロードに失敗しました"));
					return;
				}
			}
			formMan_.Push(SubForm.MakeDialog("セーブデータがありません"));
		}

		/// <summary>
		/// With no takeover candidates the setup screen is skipped: only the planet name is asked
		/// for, and the callback either pushes a message when the name contains a banned word or
		/// rebuilds the characters and starts the game; otherwise the form enters STATE_NEWGAME.
		/// </summary>
		private void NewGame()
		{
			if (takeoverList_.Length == 0)
			{
				try
				{
					MainPanel mainPanel = new MainPanel("惑星の名前", newGameName_);
					mainPanel.Show(canvas_, delegate(string name)
					{
						if (name != null)
						{
							StreamingData streamingData = StreamingData.GetInstance();
							if (streamingData.CheckIfHaveBanWord(name))
							{
								Push("不可使用禁用词，请重试");
							}
							else
							{
								newGameName_ = name;
								canvas_.SetSoftLabel(string.Empty, string.Empty, null, null);
								canvas_.UpdateSoftLabel();
								apdat_.characters_ = new Character[apdat_.characterSource_.Length];
								for (int j = 0; j < apdat_.characterSource_.Length; j++)
								{
									apdat_.characters_[j] = new Character(j, apdat_.characterSource_[j]);
								}
								apdat_.characters_ = (Character[])apdat_.AdjustDataList(apdat_.characters_, 2);
								apdat_.NewGame(selectSave_, newGameName_);
								AppData.versionVisible_ = false;
								formMan_.ChangeCurrentForm(apdat_.frmGame_, false);
							}
						}
					});
					return;
				}
				catch (System.Exception e)
				{
					apdat_.save_ = null;
					if (Config.PRINT)
					{
						Log.Info(e);
					}
					apdat_.save_ = null;
					Push(SubForm.MakeDialog("ゲーム開始に失敗しました"));
					return;
				}
			}
			ChangeState(STATE_NEWGAME);
		}

		/// <summary>
		/// Tiles one sprite across the 240-pixel width: x is reduced modulo w and moved to zero or
		/// below so the first tile covers the left edge. Example: x -130 with w 100 gives -30,
		/// drawing at -30, 70 and 170; x 50 becomes -50, drawing at -50, 50 and 150.
		/// </summary>
		private void DrawRepeat(Graphics g, int seb, int x, int y, int w, int frame)
		{
			x %= w;
			if (x > 0)
			{
				x -= w;
			}
			while (x < 240)
			{
				resTitle_.seb[seb].DrawFrame(g, x, y, resTitle_.img, frame);
				x += w;
			}
		}

		/// <summary>
		/// Clears the whole game area to black and centres the 240-wide layout, so a width of 320
		/// puts the origin at x 40.
		/// </summary>
		public void SmartBeginPaint(Graphics g)
		{
			g.SetColor(0, 0, 0);
			g.FillRect(0f, 0f, view_.GetGameWidth(), view_.GetGameHeight());
			g.SetOrigin((view_.GetGameWidth() - 240) / 2, 0);
		}

		public override void Draw(Graphics g)
		{
			base.Draw(g);
			SmartBeginPaint(g);
			// The background is placed at game height minus element 3 of its bounding rect.
			int[] boundingRect = resTitle_.seb[RESTITLE_SEB_BG].GetBoundingRect();
			int bgY = view_.GetGameHeight() - boundingRect[3];
			resTitle_.DrawSeb(g, 0f, bgY, RESTITLE_SEB_BG);
			if (view_.GetGameHeight() > 240)
			{
				g.SetOrigin(0, view_.GetGameHeight() - 240);
			}
			// Entries are drawn in list order, so the enemy prefix set up in Update lies under
			// rockets and tourists.
			for (int i = 0; i < objects_.Size(); i++)
			{
				int[] entry = (int[])objects_.ElementAt(i);
				if (entry[OBJ_TYPE] == OBJTYPE_ROCKET)
				{
					resTitle_.DrawSeb(g, entry[OBJ_X], entry[OBJ_Y], entry[OBJ_SEB]);
					// Two crew members sit 12 pixels apart, 2 pixels below the rocket's y; a sword
					// shows only when Check(4) holds and a weapon is set.
					for (int j = 0; j < 2; j++)
					{
						Character character = apdat_.characters_[entry[OBJROCKET_CREW1 + j]];
						bool handCanShowSword = false;
						if (character.Check(4) && character.weapon_ != -1)
						{
							handCanShowSword = true;
						}
						apdat_.DrawHuman(g, entry[OBJ_X] + j * 12, entry[OBJ_Y] + 2, character.GetDefaultMotionSeb(2), 0, 3, character, 0, -1, false, 0, handCanShowSword);
					}
				}
				else if (entry[OBJ_TYPE] == OBJTYPE_TOURIST)
				{
					Character tourist = apdat_.characters_[entry[OBJ_CHARA]];
					apdat_.DrawHuman(g, entry[OBJ_X], entry[OBJ_Y], entry[OBJ_SEB], entry[OBJ_FRAME], 5, tourist);
				}
				else if (entry[OBJ_TYPE] == OBJTYPE_ENEMY)
				{
					Character enemy = apdat_.characters_[entry[OBJ_CHARA]];
					apdat_.DrawHuman(g, entry[OBJ_X], entry[OBJ_Y], entry[OBJ_SEB], entry[OBJ_FRAME], 1, enemy);
				}
			}
			int offsetY = 0;
			if (view_.GetGameHeight() > 240)
			{
				// On tall screens the clamp shifts the title block: height 250 gives 60, clamped
				// to 40, so the origin y is 40 - 40 + 30 = 30; height 300 gives an origin of 60,
				// and 310 or more gives 70.
				offsetY = -AppData.Clamp(310 - view_.GetGameHeight(), 0, 40);
			}
			if (view_.GetGameHeight() > 240)
			{
				g.SetOrigin(0, 40 + offsetY + 30);
			}
			resTitle_.DrawSeb(g, 120f, (float)Graph.Easing(190, 3, 60, titleFrame_, 100), RESTITLE_SEB_TITLE);
			Graphics.SetAutoTextLayout(autoLayout: true);
			// The language button is drawn with auto text layout on, which is turned off again
			// right after; its callback switches to the boot form.
			if (!GameDefines.NoLanguageForm)
			{
				LanguageForm.DrawButton(g, delegate()
				{
					formMan_.ChangeCurrentForm(apdat_.frmBoot_, false);
				}, 20);
			}
			Graphics.SetAutoTextLayout(autoLayout: false);
			if (state_ == STATE_MENU)
			{
				// The second label follows TRIAL_VERSION, matching the branch Update takes for
				// MENU_RANKING.
				string[] menuLabels = new string[2]
				{
					"スタート",
					Config.TRIAL_VERSION ? "正式版へ" : "ハイスコア"
				};
				if (state_ == STATE_MENU)
				{
					// Rows are 25 pixels apart from y 151; the selected row uses frame 0 of the
					// menu sprite and gets the finger, and each row registers a touch region
					// tagged with its index.
					int menuY = 151;
					int menuH = 25;
					for (int k = 0; k < menuLabels.Length; k++)
					{
						int menuX = 74;
						if (k == selMenu_)
						{
							resTitle_.seb[RESTITLE_SEB_MENU].DrawFrame(g, menuX, menuY + menuH * k, resTitle_.img, 0);
							g.SetColor(Graphics.GetColorOfRGB(192, 240, 254));
						}
						else
						{
							resTitle_.seb[RESTITLE_SEB_MENU].DrawFrame(g, menuX, menuY + menuH * k, resTitle_.img, 1);
							g.SetColor(Graphics.GetColorOfRGB(192, 240, 254));
						}
						g.DrawString(menuLabels[k], 120f, menuY + menuH * k + 5, 2);
						if (state_ == STATE_MENU && k == selMenu_)
						{
							apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Draw(g, menuX + 98, menuY + menuH * k + 12, apdat_.resCom_.img);
						}
						GameView.AddTouch(g, 0, 70, menuY + menuH * k, 100, menuH, k);
					}
				}
				if (Config.DEBUG_CMD_DEV && Config.SHOW_DEBUG)
				{
					g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
				}
				if (Config.DEBUG && Config.SHOW_DEBUG)
				{
					g.SetColor(Graphics.GetColorOfRGB(255, 0, 0));
				}
			}
			if (state_ == STATE_NEWGAME)
			{
				int bonusOffset = 0;
				// With the bonus item the window grows by 16 and the box moves up by 8 to make
				// room for the extra line.
				if (apdat_.sysSave_.ints[AppData.SYSSAVEI_OMAKE_ON] == 1)
				{
					bonusOffset = 16;
				}
				int windowY = 0;
				int windowX = 0;
				apdat_.DrawWindow(g, 210, 128 + bonusOffset, windowY, "ﾆｭｰｹﾞｰﾑ");
				int boxX = windowX + 23;
				int boxY = windowY + 80 - bonusOffset / 2;
				int boxW = 194;
				int boxH = 85;
				apdat_.DrawBox(g, boxX, boxY, boxX + boxW, boxY + boxH);
				int y = boxY + 12;
				int offsetX = (Jp() ? 0 : 10);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(LF("10,+10,+1"), "惑星の名前", boxX + 10, y);
				if (newGameSelect_ == 0)
				{
					// The highlight spans the name's text width plus 2, centred on boxX + 130
					// where the name is drawn.
					int width = g.GetFont().StringWidth(newGameName_) + 2;
					g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
					g.FillRect(boxX + 130 - width / 2 + offsetX, y - 1, width, 14f);
					apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Draw(g, boxX + 130 + width / 2 + 10 + offsetX, y + 6, apdat_.resCom_.img);
				}
				// Touch values 131072 to 131076 carry the item index in their low bits;
				// GetTouchValue and SetTouchValue mask those bits off and map the rest to
				// newGameSelect_ in this state.
				GameView.AddTouch(g, 3, 100, y - 10, 120, 30, 131072);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(LF("10,+10,+1"), newGameName_, boxX + 130, y, 2);
				y += 18;
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(LF("10,+10,+1"), "最初の住人", boxX + 10, y);
				y += 16;
				int labelX = boxX + 10 + 30 + 6;
				// Reads takeoverList_, which is non-empty whenever this state is active.
				Character chara = apdat_.characters_[takeoverList_[firstResidentChara_]];
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(LF("10,,+1"), "  名前", labelX, y);
				if (newGameSelect_ == 1)
				{
					int width = 74;
					g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
					g.FillRect(boxX + 130 - width / 2 + offsetX, y - 1, width, 14f);
					apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Draw(g, boxX + 130 + width / 2 + 10 + offsetX, y + 6, apdat_.resCom_.img);
				}
				GameView.AddTouch(g, 3, 100, y - 10, 120, 30, 131073);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(LF("10,+10,+1"), firstResidentName_, boxX + 130, y, 2);
				y += 16;
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(LF("10,,+1"), "ｺﾋﾟｰ元", labelX, y);
				if (newGameSelect_ == 2)
				{
					int width = 74;
					g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
					g.FillRect(boxX + 130 - width / 2 + offsetX, y - 1, width, 14f);
					apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Draw(g, boxX + 130 + width / 2 + 10 + offsetX, y + 6, apdat_.resCom_.img);
				}
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(LF("10,+10,+1"), chara.name_, boxX + 130, y, 2);
				GameView.AddTouch(g, 3, 100, y - 10, 120, 30, 131074);
				int defaultMotionSeb = chara.GetDefaultMotionSeb(11);
				apdat_.DrawHuman(g, boxX + 10 + 15, y + 12, defaultMotionSeb, newGameFrame2_ % apdat_.resBBody_.seb[defaultMotionSeb].GetMaxFrame(), 0, chara);
				y = boxY + boxH + 3;
				if (newGameSelect_ == 3)
				{
					g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
					g.FillRect(77f, y - 1, 86f, 14f);
					apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Draw(g, 173f, y + 6, apdat_.resCom_.img);
				}
				g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
				g.DrawString("ｹﾞｰﾑをｽﾀｰﾄする", 120f, y, 2);
				GameView.AddTouch(g, 3, 60, y - 10, 120, 30, 131075);
				if (apdat_.sysSave_.ints[AppData.SYSSAVEI_OMAKE_ON] == 1)
				{
					y += 16;
					if (newGameSelect_ == 4)
					{
						g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
						g.FillRect(59f, y - 1, 122f, 14f);
						apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Draw(g, 191f, y + 6, apdat_.resCom_.img);
					}
					g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
					g.DrawString("おまけﾓｰﾄﾞでｽﾀｰﾄする", 120f, y, 2);
					GameView.AddTouch(g, 3, 60, y - 10, 120, 30, 131076);
				}
			}
			else if (state_ == STATE_SAVESLOT)
			{
				int windowY = 0;
				apdat_.DrawWindow(g, 198, 146, windowY, LT("セーブスロット ") + (Jp() ? string.Empty : " ") + (selectSave_ + 1) + "/2");
				if (Active())
				{
					// Both arrows wobble by frame_ % 20 / 5, an offset of 0 to 3 pixels.
					GameView.AddTouch(g, 1, 34 - frame_ % 20 / 5, 54, apdat_.resCom_.seb[9], 3, 16);
					GameView.AddTouch(g, 1, 203 + frame_ % 20 / 5, 54, apdat_.resCom_.seb[9], 1, 18);
				}
				int y = windowY + 74 + 6;
				g.SetColor(60, 100, 200);
				if (selectSaveType_ == 0)
				{
					g.DrawString("中断データから再開", 120f, y - 11, 2);
				}
				else
				{
					g.DrawString("セーブデータを読込", 120f, y - 11, 2);
				}
				int boxX = 29;
				int boxW = 181;
				int boxH = 41;
				y += 4;
				// Row 0 shows the auto entry and row 1 the manual entry of the selected slot, 47
				// pixels apart.
				for (int l = 0; l < 2; l++)
				{
					apdat_.DrawBox(g, boxX, y, boxX + boxW, y + boxH);
					int date = apdat_.sysSave_.ints[((l == 0) ? AppData.SYSSAVEI_AUTO1_DATE : AppData.SYSSAVEI_SAVE1_DATE) + selectSave_];
					// An empty auto row is covered with a black fill under render mode 1, 128 and
					// registers no touch region, so it cannot be tapped.
					if (date == -1 && l == 0)
					{
						apdat_.resCom_.DrawSeb(g, boxX + 10, y + 15, AppData.RESCOM_SEB_SAVELOAD, 1);
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString("中断データなし", 7 + boxX + boxW / 2, y + 15, 2);
						g.SetRenderMode(1, 128);
						g.SetColor(0, 0, 0);
						g.FillRect(boxX, y, boxW, boxH);
						g.SetRenderMode();
						if (selectSaveType_ == l && apdat_.IsTopForm(this))
						{
							apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Draw(g, 7 + boxX + boxW - 40, y + 21, apdat_.resCom_.img);
						}
					}
					else if (date == -1 && l == 1)
					{
						if (selectSaveType_ == l)
						{
							g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
							g.FillRect(7 + boxX + boxW / 2 - 36 - 5, y + 15 - 1, 82f, 14f);
						}
						// The low bit of the touch value is the row, read back as selectSaveType_
						// through the 131072 case of SetTouchValue.
						GameView.AddTouch(g, 3, 0, y - 5, 240, boxH + 10, 131072 | l);
						apdat_.resCom_.DrawSeb(g, boxX + 10, y + 15, AppData.RESCOM_SEB_SAVELOAD, 0);
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString("空きスロット", 7 + boxX + boxW / 2, y + 15, 2);
						if (selectSaveType_ == l && apdat_.IsTopForm(this))
						{
							apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Draw(g, 7 + boxX + boxW - 40, y + 21, apdat_.resCom_.img);
						}
					}
					else
					{
						if (selectSaveType_ == l)
						{
							g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
							g.FillRect(7 + boxX + 90 - 42 - 5, y + 7 - 1, 94f, 14f);
						}
						GameView.AddTouch(g, 3, 0, y - 5, 240, boxH + 10, 131072 | l);
						apdat_.resCom_.DrawSeb(g, boxX + 10, y + 6, AppData.RESCOM_SEB_SAVELOAD, (l == 0) ? 1 : 0);
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString(apdat_.sysSave_.strs[((l == 0) ? AppData.SYSSAVES_AUTO1_NAME : AppData.SYSSAVES_SAVE1_NAME) + selectSave_], 7 + boxX + 90, y + 7, 2);
						// The stored date packs three fields shown plus one: 20304 gives year 2,
						// month 3 and week 4, displayed as 3, 4 and 5.
						int year = date / 10000;
						int month = date % 10000 / 100;
						int week = date % 100;
						g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
						g.DrawString(LF("10,,+2"), LT("<0>年<1>月<2>週", StringUtil.FormatString(JString.ValueOf(year + 1), 2, ' ') + "\t" + StringUtil.FormatString(JString.ValueOf(month + 1), 2, ' ', prefixSpace: false) + "\t" + JString.ValueOf(week + 1)), 7 + boxX + 70 - 72, y + 24);
						g.DrawString(YEN("万", JLong.ParseLong(apdat_.sysSave_.strs[((l == 0) ? AppData.SYSSAVES_AUTO1_MONEY : AppData.SYSSAVES_SAVE1_MONEY) + selectSave_])), boxX + 172, y + 24, 4);
						if (selectSaveType_ == l && apdat_.IsTopForm(this))
						{
							apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Draw(g, 7 + boxX + 145, y + 12, apdat_.resCom_.img);
						}
					}
					y += 47;
				}
				y -= 2;
				g.SetColor(Graphics.GetColorOfRGB(125, 158, 116));
				g.DrawString("データを選択してください", 120f, y, 2);
			}
			else if (state_ == STATE_CHARA)
			{
				int windowY = 0;
				int windowX = 0;
				apdat_.DrawWindow(g, 210, 128, windowY, LT("ｺﾋﾟｰするｷｬﾗｸﾀ ") + (Jp() ? string.Empty : " ") + (copyCharaSelect_ + 1) + "/" + takeoverList_.Length);
				// These arrows wobble with loopCounter_ rather than frame_.
				GameView.AddTouch(g, 1, 44 - loopCounter_ % 20 / 5, 63, apdat_.resCom_.seb[9], 3, 16);
				GameView.AddTouch(g, 1, 193 + loopCounter_ % 20 / 5, 63, apdat_.resCom_.seb[9], 1, 18);
				int boxX = windowX + 23;
				int boxY = windowY + 80;
				int boxW = 194;
				int boxH = 85;
				apdat_.DrawBox(g, boxX, boxY, boxX + boxW, boxY + boxH);
				int y = boxY + 12;
				Character chara = apdat_.characters_[takeoverList_[copyCharaSelect_]];
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				if (Jp())
				{
					g.DrawString(chara.name_, boxX + 10 + 36, y + 16 + 2, 2);
				}
				else
				{
					g.DrawString(LF("10"), chara.name_, boxX + 10, y + 2 + 2, 1);
				}
				apdat_.resCom_.DrawSeb(g, boxX + boxW - 10 - 38, y, AppData.RESCOM_SEB_LEVEL);
				apdat_.DrawNumImage(g, 24, JString.ValueOf(chara.level_), boxX + boxW - 10, y - 1, 0, 4);
				y += 16;
				y += 2;
				string[] statLabels = new string[4] { "体力", "労働", "熟練", "探索" };
				string[] labelFormats = new string[4] { "9,-16,+1", "9,-15,+1", "9,-16,+1", "9,-15,+1" };
				string[] valueFormats = new string[4] { "9,-12,+1", "9,+6,+1", "9,-12,+1", "9,+6,+1" };
				int[] statValues = new int[4]
				{
					chara.GetHP(),
					chara.GetWorkingPower(),
					chara.GetFightingPower(),
					chara.GetExplorePower()
				};
				// A positive baseOffence_ replaces the third label and value.
				if (chara.baseOffence_ > 0)
				{
					statLabels[2] = "攻撃";
					statValues[2] = chara.baseOffence_;
				}
				int gap = 6;
				int statX = boxX + 10 + 70 + 10;
				// Two columns: statX is 23 + 90 = 113 and statW is (23 + 194 - 10 - 113 - 6) / 2 =
				// 44; entry m goes in column m % 2 and row m / 2, 16 pixels apart.
				int statW = (boxX + boxW - 10 - statX - gap * 1) / 2;
				for (int m = 0; m < statLabels.Length; m++)
				{
					g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
					g.DrawString(LF(labelFormats[m]), statLabels[m], statX + m % 2 * (statW + gap), y + m / 2 * 16);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LF(valueFormats[m]), JString.ValueOf(statValues[m]), statX + m % 2 * (statW + gap) + statW, y + m / 2 * 16, 4);
				}
				y += 16;
				y += 16;
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(LF("9,-16,+1"), "ｽｷﾙ", statX, y);
				string text = "----------";
				// A skill of -1 shows the dash placeholder instead of a name.
				if (chara.GetSkill() != -1)
				{
					text = apdat_.skillData_[chara.GetSkill()].name_;
				}
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(LF("9,-12,+1"), text, statX + 24 + (boxX + boxW - 10 - (statX + 24)) / 2, y, 2);
				int motionSeb = chara.GetDefaultMotionSeb(11);
				apdat_.DrawHuman(g, boxX + 10 + 15 + 20 + (Jp() ? 0 : (-5)), y + 12, motionSeb, newGameFrame2_ % apdat_.resBBody_.seb[motionSeb].GetMaxFrame(), 0, chara);
				y = boxY + boxH + 3;
				g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
				g.FillRect(77f, y - 1, 86f, 14f);
				apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Draw(g, 173f, y + 6, apdat_.resCom_.img);
				g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
				g.DrawString("決定", 120f, y, 2);
				GameView.AddTouch(g, 2, 60, y - 20, 120, 50, 131073);
			}
			// Drawn in every state, after the state panels.
			if (Config.TRIAL_VERSION)
			{
				g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
				g.DrawStringBold("Lite版", 235f, 5f, Graphics.GetColorOfRGB(0, 0, 0), 4);
			}
		}

		public override bool Resume()
		{
			return base.Resume();
		}

		/// <summary>
		/// The null check and reset let Finish run again without disposing resTitle_ twice.
		/// </summary>
		public override bool Finish()
		{
			base.Finish();
			if (resTitle_ != null)
			{
				resTitle_.Dispose();
			}
			resTitle_ = null;
			return true;
		}

		private void ChangeState(int state)
		{
			// Soft labels are set before state_ changes, from the row for the new state.
			int[] labels = softLabels_[state];
			if (labels != null)
			{
				SetSoftLabel(AppData.softLabels_[labels[0]], AppData.softLabels_[labels[1]], null, null);
			}
			state_ = state;
		}

		public override int GetTouchValue(int type, int index)
		{
			// Only the upper 16 bits choose the case; 196608 maps to selMenu_, and 131072 maps to
			// selectSaveType_ in the save-slot state and to newGameSelect_ in the new-game state,
			// with other states and types going to the base form.
			type &= unchecked((int)0xFFFF0000);
			return type switch
			{
				196608 => selMenu_, 
				131072 => (state_ != STATE_SAVESLOT) ? ((state_ != STATE_NEWGAME) ? base.GetTouchValue(type, index) : newGameSelect_) : selectSaveType_, 
				_ => base.GetTouchValue(type, index), 
			};
		}

		public override void SetTouchValue(int type, int value)
		{
			type &= unchecked((int)0xFFFF0000);
			// Mirrors GetTouchValue; a 131072 value arriving in the menu or character state is
			// ignored.
			switch (type)
			{
			case 196608:
				selMenu_ = value;
				break;
			case 131072:
				if (state_ == STATE_SAVESLOT)
				{
					selectSaveType_ = value;
				}
				else if (state_ == STATE_NEWGAME)
				{
					newGameSelect_ = value;
				}
				break;
			default:
				base.SetTouchValue(type, value);
				break;
			}
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Touches go only to the language button handler, and its result is returned unchanged;
		/// the base form's handler is not called.
		/// </summary>
		public override bool OnTouchEvent(TouchEvent e)
		{
			if (!LanguageForm.OnTouchEvent(e))
			{
				return false;
			}
			return true;
		}
	}
}
