/*
 * Runs the boot sequence. Init prepares the loading screen, then starts a worker thread whose Run
 * method moves state_ from boot to registration or loading, and then to finish or error. Load
 * fills the shared AppData instance with parsed text tables and resource managers. The UI thread
 * reads state_, loadCnt_ and loadMax_ in Update and Draw, which show progress, report errors or
 * switch to the title form. MyConfig trace fields are updated throughout as breadcrumbs, and a
 * load failure message includes them. When Run reaches finish, a second thread fetches a site list
 * from the network.
 */
namespace form {
	using System;
	using System.Text;
	using System.Linq;
	using bririlin.unity.io;
	using bririlin.unity.ui;
	using bririlin.unity.util;
	using bririlin.unity.form;
	using bririlin.common.cfg;
	using java.lang;
	using java.io;
	using java.util;
	using cfg;
	using main;
	using data;
	using game;
	using panel;

	public class BootForm : MyFormBase, JRunnable {
		// ============================================================
		private const int WAIT = 4;
		private const int RESLOAD_SEB_LOAD = 0;
		/// <summary>
		/// State codes for state_. The worker thread writes the state through ChangeState, and
		/// Update and Draw on the UI thread branch on it each frame.
		/// </summary>
		private const int STATE_BOOT = 0;
		private const int STATE_DOWNLOAD = 1;
		private const int STATE_LOAD = 2;
		private const int STATE_REGIST = 3;
		private const int STATE_ERROR = 4;
		private const int STATE_FINISH = 5;
		private const int STATE_VERSIONUP = 6;
		private AppData apdat_;
		private Canvas canvas_;
		private FormManager formMan_;
		/// <summary>
		/// Animation counter for the trailing dots. Update cycles it from 0 to 15, and ChangeState
		/// resets it to 0.
		/// </summary>
		private int frame_;
		/// <summary>
		/// Progress total and current count for the loading bar. Run, Load and Download set them on
		/// the worker thread, and Draw reads them through LoadBox.
		/// </summary>
		private int loadMax_;
		private int loadCnt_;
		/// <summary>
		/// Registration response kept from CgiRegist. When it is null, no registration happened
		/// during this boot.
		/// </summary>
		private byte[] regist_;
		private SubForm dialog_;
		private string error_;
		private JThread th_;
		/// <summary>
		/// Exception kept from the last failed step. Update can send it with the save data.
		/// </summary>
		private Exception e_;
		private ResourceManager resLoad_;
		private int state_;

		// ============================================================
		public BootForm()
			: base(AppData.FORMID_BOOT) {
		}
		/// <summary>
		/// One label pair per state code, seven entries for the seven states, indexed by state_ in
		/// ChangeState. Each pair holds indices into AppData.softLabels_, and every entry here
		/// selects index 0 for both labels.
		/// </summary>
		private static readonly int[][] softLabels_ = new int[][] { new int[] { 0, 0 }, new int[] { 0, 0 }, new int[] { 0, 0 }, new int[] { 0, 0 }, new int[] { 0, 0 }, new int[] { 0, 0 }, new int[] { 0, 0 } };

		public override String ToString() {
			// Includes the numeric state so that a logged form identifies the boot stage.
			return "BootForm:" + this.state_;
		}
		private bool isSend = false;
		public override bool Init() {
			base.Init();

			// Records the state and a step marker as breadcrumbs. The numbers are markers only,
			// and later steps overwrite them.
			MyConfig.traceState_ = this.state_;
			MyConfig.traceLine_ = 0;
			MyConfig.traceLine_ = 1;

			this.apdat_ = AppData.GetInstance();
			this.canvas_ = Canvas.GetInstance();
			this.formMan_ = FormManager.GetInstance();
			this.canvas_.DecideKeyState();

			MyConfig.traceLine_ = 2;
			// When no system save can be loaded, InitApp creates the record store and a fresh
			// system save before anything else reads it.
			if (!this.apdat_.LoadSystem()) {
				this.InitApp();
			}

			MyConfig.traceLine_ = 3;
			this.canvas_.SetKeyRepeatInterval(10);
			this.canvas_.SetKeyDoubleInterval(4);

			MyConfig.traceLine_ = 4;
			// 画像読み込みデータを内部保持
			this.resLoad_ = new ResourceManager(null, null, null, null, null, null, null);
			// Reads the loading-screen resource from storage. It must be in place before Update
			// and Draw run, because both use its first sprite through resLoad_.
			this.resLoad_.Load(Storage.Read(3, false, "load.dat"), 3);

			Graphics.SetAutoTextLayout(true);

			MyConfig.traceLine_ = 5;
			// The state is set before the thread starts, because Run reads state_ on entry and
			// does the boot work only in STATE_BOOT.
			this.ChangeState(STATE_BOOT);

			MyConfig.traceLine_ = 6;
			// The error text and registration response are cleared before the thread starts, since
			// the worker may set either of them.
			this.error_ = null;
			this.regist_ = null;
			// Starting the worker is the last step, so every field it uses is already initialized.
			this.th_ = new JThread(this);
			this.th_.Start();

			MyConfig.traceLine_ = 7;
			return (true);
		}

		// ------------------------------------------------------------
		public override bool Update() {
			base.Update();

			MyConfig.traceLine_ = 1000;
			if (this.resLoad_ != null) {
				// Advances the loading sprite's animation once per update. LoadBox draws that same
				// sprite.
				this.resLoad_.seb[0].Frame();
			}

			MyConfig.traceLine_ = 1002;
			// A pulse of key 2 toggles the global debug display flag.
			if (this.canvas_.CheckKeyPulse(2)) {
				Config.SHOW_DEBUG = !Config.SHOW_DEBUG;
			}

			MyConfig.traceLine_ = 1003;
			// Wraps the counter into 0 to 15. With WAIT at 4, Draw shows 0 dots for frames 0 to 4,
			// 1 dot for 5 to 8, 2 dots for 9 to 12 and 3 dots for 13 to 15.
			this.frame_ = (this.frame_ + 1) % (4 * 4);

			MyConfig.traceLine_ = 1004;
			if (this.state_ == STATE_ERROR) {
				// On the first error frame with common resources loaded, a dialog is built and
				// pushed, and that return ends the frame. On a later update, dialog_ is set, so
				// all forms are removed. The exception is first sent with the save data if key bit
				// 2048 is held.
				if (this.dialog_ != null) {
					if ((this.canvas_.GetKeypadState() & 2048) != 0) {
						this.apdat_.SendSaveData("ERR[" + this.e_ + "]", true);
					}
					return (this.formMan_.RemoveAllForms());
				} else if (this.apdat_.resCom_ != null) {
					this.dialog_ = SubForm.MakeDialog(this.error_);
					return (this.formMan_.Push(this.dialog_));
				} else if (Http.GetErrorCode() == -1) {
					Dialog form = new Dialog(0, "ｴﾗｰ");
					form.SetText(this.error_);
					form.Show();
				} else {
					Dialog form = new Dialog(0, "ｴﾗｰ");
					form.SetText(this.error_);
					form.Show();
				}
				return (this.formMan_.RemoveAllForms());
			} else if (this.state_ == STATE_VERSIONUP) {
				MyConfig.traceLine_ = 1005;
				// In the version-up state, the canvas is asked to run its version-up handling, and
				// all forms are removed.
				Canvas.VersionUp(null);
				return (this.formMan_.RemoveAllForms());
			} else if (this.state_ == STATE_FINISH) {
				MyConfig.traceLine_ = 1006;
				// In both branches, control goes to the title form held in AppData. The
				// registration response is split into lines only when one exists.
				if (this.regist_ == null) {
					MyConfig.traceLine_ = 1007;
					this.formMan_.ChangeCurrentForm(this.apdat_.frmTitle_, false);
					MyConfig.traceLine_ = 1008;
				} else {
					MyConfig.traceLine_ = 1009;
					String[] head = StringUtil.Split(JString.New(this.regist_), "\n");

					this.formMan_.ChangeCurrentForm(this.apdat_.frmTitle_, false);
					MyConfig.traceLine_ = 1010;
				}
			}

			MyConfig.traceLine_ = 1011;
			// Every update that gets this far pauses for 50 milliseconds. The error and version-up
			// branches return earlier and skip this pause.
			JThread.Sleep(50);

			// This call runs at most once per form instance: isSend is set right after it, and
			// only when GameDefines.IsForeign is 1.
			if (GameDefines.IsForeign == 1 && !isSend) {
				TalkingDataGA.DoCallAD("");
				isSend = true;
			}
			return (true);
		}

		// ------------------------------------------------------------
		public override void Draw(Graphics g) {
			base.Draw(g);

			MyConfig.traceLine_ = 2000;
			// クリア
			g.SetColor(Graphics.GetColorOfRGB(7, 34, 66));
			// Clears the whole view to a dark blue before any state-specific drawing.
			g.FillRect(0, 0, this.view_.GetGameWidth(), this.view_.GetHeight());

			// Centers a 240 by 240 area. For example, a 480 by 800 game area gives an origin of
			// (120, 280), so LoadBox works in fixed local coordinates.
			g.SetOrigin((this.view_.GetGameWidth() - 240) / 2, (this.view_.GetGameHeight() - 240) / 2);

			MyConfig.traceLine_ = 2001;
			// Boot shows only the cleared background. The download, load and registration states
			// show a labeled box with animated dots, and only download and load pass real progress
			// values.
			if (this.state_ == STATE_BOOT) {
			} else if (this.state_ == STATE_DOWNLOAD) {
				MyConfig.traceLine_ = 2002;
				String str = "初回起動中";
				for (int i = WAIT; i < this.frame_; i += WAIT) str += ".";
				this.LoadBox(g, str, this.loadCnt_, this.loadMax_);
				MyConfig.traceLine_ = 2003;
			} else if (this.state_ == STATE_LOAD) {
				MyConfig.traceLine_ = 2004;
				String str = LT("ｱﾌﾟﾘ起動中");
				for (int i = WAIT; i < this.frame_; i += WAIT) str += ".";
				this.LoadBox(g, str, this.loadCnt_, this.loadMax_);
				MyConfig.traceLine_ = 2005;
			} else if (this.state_ == STATE_REGIST) {
				MyConfig.traceLine_ = 2006;
				String str = LT("認証中");
				for (int i = WAIT; i < this.frame_; i += WAIT) str += ".";
				this.LoadBox(g, str, 0, 0);
				MyConfig.traceLine_ = 2007;
			}
		}

		// ------------------------------------------------------------
		public override bool Resume() {
			bool result = base.Resume();

			MyConfig.traceLine_ = 3000;
			return (result);
		}

		public override bool Finish() {
			base.Finish();

			MyConfig.traceLine_ = 4000;
			if (this.resLoad_ != null) this.resLoad_.Dispose();
			this.resLoad_ = null;

			MyConfig.traceLine_ = 4001;
			return (true);
		}

		// ------------------------------------------------------------
		public void LoadBox(Graphics g, String str, int cnt, int max) {
			MyConfig.traceLine_ = 5000;
			// Draws the first sprite of the loading resource at the local origin. This needs
			// resLoad_, which Finish sets to null.
			Canvas canvas = Canvas.GetInstance();

			this.resLoad_.seb[0].Draw(g, 0, 0, this.resLoad_.img, -1);

			MyConfig.traceLine_ = 5001;
			// The guard avoids a division by zero; STATE_REGIST passes 0,0 and shows no bar. The
			// width is cnt*72/max, for example 15 of 31 gives 34 pixels. A dark 4-pixel base is
			// drawn first, then four 1-pixel lines from row 129 to 132 on top.
			if (max > 0) {
				g.SetColor(Graphics.GetColorOfRGB(64, 40, 50));
				g.FillRect(58, 130, (cnt * 72) / max, 4);
				g.SetColor(Graphics.GetColorOfRGB(234, 63, 60));
				g.FillRect(58, 129, (cnt * 72) / max, 1);
				g.SetColor(Graphics.GetColorOfRGB(235, 82, 80));
				g.FillRect(58, 130, (cnt * 72) / max, 1);
				g.SetColor(Graphics.GetColorOfRGB(235, 110, 107));
				g.FillRect(58, 131, (cnt * 72) / max, 1);
				g.SetColor(Graphics.GetColorOfRGB(237, 139, 138));
				g.FillRect(58, 132, (cnt * 72) / max, 1);
			}

			MyConfig.traceLine_ = 5002;
			// The text is drawn twice: first in dark blue one pixel lower as a shadow, then in
			// near-white one pixel higher.
			g.SetColor(Graphics.GetColorOfRGB(20, 60, 120));
			g.DrawString(str, 58, 110);
			g.SetColor(Graphics.GetColorOfRGB(240, 240, 240));
			g.DrawString(str, 58, 109);

			MyConfig.traceLine_ = 5003;
		}

		// ------------------------------------------------------------
		private void ChangeState(int state) {
			MyConfig.traceLine_ = 6000;
			// Each state selects its soft-key label pair. Resetting frame_ restarts the dot
			// animation for the new state, and the state is copied into the trace field used by
			// the load error message.
			int[] labels = softLabels_[state];
			this.SetSoftLabel(AppData.softLabels_[labels[0]], AppData.softLabels_[labels[1]], null, null);
			this.state_ = state;
			this.frame_ = 0;
			MyConfig.traceState_ = this.state_;
			MyConfig.traceLine_ = 6001;
		}

		// ------------------------------------------------------------
		private void InitApp() {
			MyConfig.traceLine_ = 7000;
			// Creates the record store for a first run. The try/finally closes the system store
			// even if adding a record throws.
			RecordStore.CreateRecordStore();
			Assets.Scripts.data.MonkeyForBanhao.IsCreateRecordStoreOK = true;
			MyConfig.traceLine_ = 7001;
			RecordStore store = null;
			try {
				store = RecordStore.OpenRecordStore(AppData.RS_SYSTEM);
				// Five records are appended in order: one of 2 * 1024 bytes, then four of 70656
				// bytes. Later code reads records by index, such as RSSYS_SAVE1 + i, so this order
				// matters.
				store.AddRecord(2 * 1024);
				store.AddRecord(70656);
				store.AddRecord(70656);
				store.AddRecord(70656);
				store.AddRecord(70656);
			} finally {
				if (store != null) store.CloseRecordStore();
				store = null;
			}

			MyConfig.traceLine_ = 7002;
			// Only after the records exist is the default system save created, given its currency
			// and written.
			this.apdat_.InitSystemSaveData();

			MyConfig.traceLine_ = 7003;
			// The currency is 0 for Japanese and 1 otherwise.
			this.apdat_.sysSave_.ints[AppData.SYSSAVEI_CURRENCY] = MyFormBase.Jp() ? 0 : 1;
			this.apdat_.SaveSystem();

			MyConfig.traceLine_ = 7004;

			MyConfig.traceLine_ = 7005;
		}

		// ------------------------------------------------------------
		public void Run() {
			// Runs on the worker thread. Each state block checks state_ after the one before it,
			// so a single call can pass from boot through registration and loading to finish. An
			// error sets STATE_ERROR and returns at once.
			MyConfig.traceLoadLine_ = 8000;
			this.loadMax_ = 0;
			this.loadCnt_ = 0;
			MyConfig.traceLoadLine_ = 8001;
			try {
				if (this.state_ == STATE_BOOT) {
					MyConfig.traceLoadLine_ = 8002;
					// These objects are created and then dropped before the garbage collection
					// call below.
					SubForm frmSub = new SubForm();
					SubForm frmDlgChosenLargePiece = new SubForm();
					RankForm frmRank = new RankForm();
					Bullet bullet = new Bullet();
					DelayEvent delayEvent = new DelayEvent();
					Force force = new Force();
					Human human = new Human();
					Map map = new Map();
					MapChip mapChip = new MapChip();
					MainPanel mainPanel = new MainPanel();
					TextLayout textLayout=new TextLayout();
					DelayEvent delayEvent2= new DelayEvent();
					DispatchTeam dispatchTeam = new DispatchTeam();
					Force force2 = new Force();

					MyConfig.traceLoadLine_ = 8003;
					JSystem.Gc();
					try {
						MyConfig.traceLoadLine_ = 8004;
						// An older stored version number is raised to the current one and saved
						// right away.
						if (this.apdat_.sysSave_.ints[AppData.SYSSAVEI_VER] < AppData.APPLI_VERSION) {
							MyConfig.traceLoadLine_ = 8005;
							this.apdat_.sysSave_.ints[AppData.SYSSAVEI_VER] = AppData.APPLI_VERSION;
							this.apdat_.SaveSystem();
							MyConfig.traceLoadLine_ = 8006;
						}

						MyConfig.traceLoadLine_ = 8007;
						// The registration countdown drops by one on each boot and is saved at
						// once. After a registration sets it to 30, the 30th boot after that
						// brings it to 0, and registration is then attempted if
						// Config.REGIST_ENABLE is set.
						--this.apdat_.sysSave_.ints[AppData.SYSSAVEI_REGIST_WAIT];
						this.apdat_.SaveSystem();

						MyConfig.traceLoadLine_ = 8008;
						if (this.apdat_.sysSave_.ints[AppData.SYSSAVEI_REGIST_WAIT] <= 0 && Config.REGIST_ENABLE) {
							MyConfig.traceLoadLine_ = 8009;
							this.ChangeState(STATE_REGIST);
							MyConfig.traceLoadLine_ = 8010;
						} else {
							MyConfig.traceLoadLine_ = 8011;
							this.ChangeState(STATE_LOAD);
							MyConfig.traceLoadLine_ = 8012;
						}
					} catch (Exception e) {
						if (Config.PRINT) Log.Info(e);

						this.e_ = e;
						this.error_ = "読み込みに失敗しました。";
						this.ChangeState(STATE_ERROR);
						return;
					}

					MyConfig.traceLoadLine_ = 8013;
				}

				MyConfig.traceLoadLine_ = 8014;
				if (this.state_ == STATE_REGIST) {
					MyConfig.traceLoadLine_ = 8015;
					try {
						// A successful registration stores the response, resets the countdown to
						// 30, saves it and moves on to loading. A network failure shows the HTTP
						// error text from AppData.
						this.regist_ = this.apdat_.CgiRegist("-1", "0");
						this.apdat_.sysSave_.ints[AppData.SYSSAVEI_REGIST_WAIT] = 30;
						this.apdat_.SaveSystem();
						this.ChangeState(STATE_LOAD);
					} catch (Exception e) {
						if (Config.PRINT) Log.Info(e);

						this.e_ = e;
						this.error_ = this.apdat_.GetHttpErrorText();
						this.ChangeState(STATE_ERROR);
						return;
					}

					MyConfig.traceLoadLine_ = 8016;
				}

				MyConfig.traceLoadLine_ = 8017;
				if (this.state_ == STATE_LOAD) {
					MyConfig.traceLoadLine_ = 8018;
					try {
						// Load fills the progress counters itself. The error text appends the
						// trace state and load step, so a failure report shows how far loading
						// got.
						this.Load();
						MyConfig.traceLoadLine_ = 8019;
						if (this.apdat_.sysSave_.ints[AppData.SYSSAVEI_REGIST_WAIT] <= 0) {
							this.ChangeState(STATE_REGIST);
						}
						MyConfig.traceLoadLine_ = 8020;
					} catch (Exception e) {
						if (Config.PRINT) Log.Info(e);

						this.e_ = e;
						this.error_ = LT("読み込みに失敗しました。") + "\n" + MyConfig.traceState_ + "," + MyConfig.traceLoadLine_;
						try {
						} catch (Exception e2) {
							if (Config.PRINT) Log.Info(e2);
						}
						this.ChangeState(STATE_ERROR);
						return;
					}

					MyConfig.traceLoadLine_ = 8021;
				}

				MyConfig.traceLoadLine_ = 8022;
				// The finish state is reached only when no block returned early. Update then
				// switches to the title form.
				this.ChangeState(STATE_FINISH);
				MyConfig.traceLoadLine_ = 8023;
			} finally {
				// The thread reference is cleared however Run ends, including the early error
				// returns. Those returns also skip the site fetch below, so the fetch starts only
				// after a successful boot.
				this.th_ = null;
			}

			// Fetches the site list on its own thread, so the network call does not hold up the
			// boot.
			JThread thread = new JThread(new System.Threading.ThreadStart(getSelfSite));
			thread.Start();
		}

		/// <summary>
		/// Requests the site list for this game and channel. A null response is ignored. The body
		/// is decoded as UTF-8 and split on '@' into entries, or used as one entry if it has only
		/// '~'. A body with neither character is ignored. Any exception, including one from
		/// getInfo, is logged as a warning and stops the remaining entries.
		/// </summary>
		public void getSelfSite() {
			int gameId = GameDefines.GAME_ID;
			try {
				string channelParam = "&channel=" + ThirdPartyPlatform.ChannelId;
				byte[] ret = bririlin.unity.io.Http.Connect(MyConfig.URL_GETSELFSITE + "pid=" + gameId + channelParam, null, false);

				if (ret == null)
				{
					return;
				}
				string info = Encoding.UTF8.GetString(ret);
				if (info.Contains('@'))
				{
					string[] infoArr = info.Split('@');
					foreach (string p in infoArr)
					{
						getInfo(p);
					}
				}

				else if (info.Contains('~'))
				{
					getInfo(info);
				}
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogWarning(e);
			}
		}

		void getInfo(string info) {
			// GameDefines.siteArr is overwritten for each entry, so after a loop it holds the last
			// entry. Field 0 must parse as an integer, or the exception stops getSelfSite. If
			// field 1 is "1", field 2 becomes the site button address. For example, with
			// "5~1~X@6~0~Y", the address is X and siteArr ends as 6, 0, Y.
			GameDefines.siteArr = info.Split('~');
			int id = Convert.ToInt32(GameDefines.siteArr[0]);
			if (GameDefines.siteArr[1] == "1") {
				GameDefines.ButtonsURL_SelfSite = GameDefines.siteArr[2];
			}
		}

		// ------------------------------------------------------------
		public void Download() {
			MyConfig.traceLine_ = 9000;
			String[] databs = AppData.strDatFileName_;

			RecordStore store = RecordStore.OpenRecordStore(AppData.RS_RESOURCE);
			// ints[2] is the number of files already fully stored, and dataFileHead_ gives the
			// record count at that point. Records beyond it are leftovers of an interrupted file
			// and are dropped before resuming. If the store holds fewer records, the loop does not
			// run.
			int dataFileHeadFilePos = AppData.dataFileHead_[this.apdat_.sysSave_.ints[AppData.SYSSAVEI_DLCNT]];

			//指定位置以降をレコードストアから削除しする
			for (int i = 0, l = store.GetNumRecords() - dataFileHeadFilePos; i < l; ++i) store.RemoveLastRecord();

			// Each file counts two steps plus one per record, and 17 extra steps are added to the
			// total. For example, 3 files give a maximum of 23. Resuming after 1 finished file
			// whose records fill 4 slots starts the count at 1 * 2 + 4 = 6.
			this.loadMax_ = databs.Length * 2 + 17;
			this.loadCnt_ = this.apdat_.sysSave_.ints[AppData.SYSSAVEI_DLCNT] * 2 + store.GetNumRecords();
			for (int i = this.apdat_.sysSave_.ints[AppData.SYSSAVEI_DLCNT]; i < databs.Length; ++i) {
				// The file counter is saved after each whole file, so an interruption resumes at
				// the next file. Records of a partly stored file are trimmed by the loop above.
				byte[][] dat = this.apdat_.PhpDlFile(null, databs[i]);

				++this.loadCnt_;
				for (int j = 0; j < dat.Length; ++j) {
					store.AddRecord(dat[j]);
					++this.loadCnt_;
				}
				++this.loadCnt_;
				++this.apdat_.sysSave_.ints[AppData.SYSSAVEI_DLCNT];
				this.apdat_.SaveSystem();
			}
			store.CloseRecordStore();

			// The downloaded flag is set only after every file has been stored.
			this.apdat_.sysSave_.ints[AppData.SYSSAVEI_FLAG] = BitUtil.On(this.apdat_.sysSave_.ints[AppData.SYSSAVEI_FLAG], AppData.SYSSAVE_FLAG_RES_DOWNLOADED);
			this.apdat_.SaveSystem();
			JThread.Sleep(100);
			if (Config.PRINT) Log.Info("ダウンロード=" + this.loadCnt_ + "/" + this.loadMax_);
			MyConfig.traceLine_ = 9001;
		}

		// ------------------------------------------------------------
		public void Load() {
			MyConfig.traceLoadLine_ = 10000;
			// A full run adds 30 steps against this maximum of 31, so the bar ends at 30 * 72 / 31
			// = 69 pixels.
			this.loadMax_ = 31;
			this.loadCnt_ = 0;

			MyConfig.traceLoadLine_ = 10001;
			// The common resources are disposed first, so an error dialog during loading falls
			// back to the platform Dialog in Update until the new ones are loaded.
			if (this.apdat_.resCom_ != null) this.apdat_.resCom_.Dispose();

			MyConfig.traceLoadLine_ = 10002;
			RecordStore store = RecordStore.OpenRecordStore(AppData.RS_RESOURCE);
			// Record 0 holds the archive of text tables read below. The store is closed before
			// parsing begins.
			byte[] manualJar = store.ReadRecord(1);
			byte[] textJar = store.ReadRecord(0);
			store.CloseRecordStore();

			MyConfig.traceLoadLine_ = 10003;



			++this.loadCnt_;

			String[] gameLabels;
			JarInflater inf = null;
			MyConfig.traceLoadLine_ = 10004;
			try {
				MyConfig.traceLoadLine_ = 10005;
				// One archive reader serves every text table in this try. The finally at the end
				// closes it on success and on failure. Each stream is closed in its own finally
				// before the next one opens.
				inf = new JarInflater(textJar);
				InputStream input = null;
				//マニュアルテキストを読み込む
				try {
					input = inf.GetInputStream("manual.txt");
					byte[] input_bytes = StreamUtil.Read(input);
					// Each text table is split on '|' into entries.
					this.apdat_.manualTexts_ = StringUtil.Split(JString.New(input_bytes), "|");
				} finally {
					if (input != null) input.Close();
					input = null;
				}

				MyConfig.traceLoadLine_ = 10006;
				//口頭ファイルを読み込む
				++this.loadCnt_;
				try {
					input = inf.GetInputStream("talk.txt");
					byte[] input_bytes = StreamUtil.Read(input);
					AppData.talks_ = StringUtil.Split(JString.New(input_bytes), "|");
				} finally {
					if (input != null) input.Close();
					input = null;
				}

				MyConfig.traceLoadLine_ = 10007;
				//ニューステキストを読み込む
				++this.loadCnt_;
				try {
					input = inf.GetInputStream("news.txt");
					byte[] input_bytes = StreamUtil.Read(input);

					String[] news = StringUtil.Split(JString.New(input_bytes), "|");
					this.apdat_.newsTypes_ = new int[news.Length];
					this.apdat_.newsTitles_ = new String[news.Length];
					this.apdat_.newsTexts_ = new String[news.Length];
					for (int i = 0; i < news.Length; ++i) {
						// Each news entry needs three tab-separated fields: an integer type, a
						// title and a body, as in "1\tTitle\tBody". A missing field or a
						// non-numeric type throws, and the whole load then fails.
						String[] datas = StringUtil.Split(news[i], "\t");
						this.apdat_.newsTypes_[i] = JInteger.ParseInt(datas[0]);
						this.apdat_.newsTitles_[i] = datas[1];
						this.apdat_.newsTexts_[i] = datas[2];
					}
				} finally {
					if (input != null) input.Close();
					input = null;
				}

				MyConfig.traceLoadLine_ = 10008;
				//イベントデータを読み込む
				++this.loadCnt_;
				gameLabels = StringUtil.LoadStringArray(inf, "events.txt");
				this.apdat_.eventData_ = new EventData[gameLabels.Length];
				for (int i = 0; i < gameLabels.Length; ++i) this.apdat_.eventData_[i] = new EventData(gameLabels[i]);
				// Each parsed table goes through AdjustDataList with its own number, and the
				// result is cast back to the array type. The motion-set, vehicle and explore
				// tables are stored without this step.
				this.apdat_.eventData_ = (EventData[])this.apdat_.AdjustDataList(this.apdat_.eventData_, 4);



				MyConfig.traceLoadLine_ = 10009;
				//イベントメッセージを読み込む
				++this.loadCnt_;
				try {
					input = inf.GetInputStream("evtmsgs.txt");
					byte[] input_bytes = StreamUtil.Read(input);

					this.apdat_.eventMsgs_ = StringUtil.Split(JString.New(input_bytes), "|");
				} finally {
					if (input != null) input.Close();
					input = null;
				}

				MyConfig.traceLoadLine_ = 10010;
				//キャラクターデータを読み込む
				++this.loadCnt_;
				this.apdat_.characterSource_ = StringUtil.LoadStringArray(inf, "charas.txt");
				this.apdat_.characters_ = new Character[this.apdat_.characterSource_.Length];
				for (int i = 0; i < this.apdat_.characterSource_.Length; ++i) this.apdat_.characters_[i] = new Character(i, this.apdat_.characterSource_[i]);
				this.apdat_.characters_ = (Character[])this.apdat_.AdjustDataList(this.apdat_.characters_, 2);


				MyConfig.traceLoadLine_ = 10011;
				//チップデータを読み込む
				++this.loadCnt_;
				gameLabels = StringUtil.LoadStringArray(inf, "chips.txt");
				this.apdat_.chipModels_ = new ChipModel[gameLabels.Length];
				for (int i = 0; i < this.apdat_.chipModels_.Length; ++i) this.apdat_.chipModels_[i] = new ChipModel(i, gameLabels[i]);
				this.apdat_.chipModels_ = (ChipModel[])this.apdat_.AdjustDataList(this.apdat_.chipModels_, 3);

				MyConfig.traceLoadLine_ = 10012;
				//アイテムデータを読み込む
				++this.loadCnt_;
				gameLabels = StringUtil.LoadStringArray(inf, "items.txt");
				this.apdat_.itemData_ = new ItemData[gameLabels.Length];
				for (int i = 0; i < gameLabels.Length; ++i) this.apdat_.itemData_[i] = new ItemData(i, gameLabels[i]);
				this.apdat_.itemData_ = (ItemData[])this.apdat_.AdjustDataList(this.apdat_.itemData_, 5);

				MyConfig.traceLoadLine_ = 10013;
				//カテゴリデータを読み込む
				++this.loadCnt_;
				gameLabels = StringUtil.LoadStringArray(inf, "category.txt");
				this.apdat_.categoryData_ = new CategoryData[gameLabels.Length];
				for (int i = 0; i < gameLabels.Length; ++i) this.apdat_.categoryData_[i] = new CategoryData(i, gameLabels[i]);
				this.apdat_.categoryData_ = (CategoryData[])this.apdat_.AdjustDataList(this.apdat_.categoryData_, 1);

				MyConfig.traceLoadLine_ = 10014;
				//モーションセットデータを読み込む
				++this.loadCnt_;
				gameLabels = StringUtil.LoadStringArray(inf, "motionSet.txt");
				this.apdat_.motionSetData_ = new MotionSetData[gameLabels.Length];
				for (int i = 0; i < gameLabels.Length; ++i) this.apdat_.motionSetData_[i] = new MotionSetData(i, gameLabels[i]);

				MyConfig.traceLoadLine_ = 10015;
				//アビリティデータを読み込む
				++this.loadCnt_;
				gameLabels = StringUtil.LoadStringArray(inf, "technique.txt");
				this.apdat_.techniqueData_ = new TechniqueData[gameLabels.Length];
				for (int i = 0; i < gameLabels.Length; ++i) this.apdat_.techniqueData_[i] = new TechniqueData(i, gameLabels[i]);
				this.apdat_.techniqueData_ = (TechniqueData[])this.apdat_.AdjustDataList(this.apdat_.techniqueData_, 7);

				MyConfig.traceLoadLine_ = 10016;
				//星データを読み込む
				++this.loadCnt_;
				gameLabels = StringUtil.LoadStringArray(inf, "planets.txt");
				this.apdat_.planetData_ = new PlanetData[gameLabels.Length];
				for (int i = 0; i < gameLabels.Length; ++i) this.apdat_.planetData_[i] = new PlanetData(i, gameLabels[i]);
				this.apdat_.planetData_ = (PlanetData[])this.apdat_.AdjustDataList(this.apdat_.planetData_, 8);

				MyConfig.traceLoadLine_ = 10017;
				//スキルデータを読み込む
				++this.loadCnt_;
				gameLabels = StringUtil.LoadStringArray(inf, "skills.txt");
				this.apdat_.skillData_ = new SkillData[gameLabels.Length];
				for (int i = 0; i < gameLabels.Length; ++i) this.apdat_.skillData_[i] = new SkillData(gameLabels[i]);
				this.apdat_.skillData_ = (SkillData[])this.apdat_.AdjustDataList(this.apdat_.skillData_, 10);

				MyConfig.traceLoadLine_ = 10018;
				//バトルフィールドデータを読み込む
				++this.loadCnt_;
				gameLabels = StringUtil.LoadStringArray(inf, "btlflds.txt");
				this.apdat_.battleFieldData_ = new BattleFieldData[gameLabels.Length];
				for (int i = 0; i < gameLabels.Length; ++i) this.apdat_.battleFieldData_[i] = new BattleFieldData(i, gameLabels[i]);
				this.apdat_.battleFieldData_ = (BattleFieldData[])this.apdat_.AdjustDataList(this.apdat_.battleFieldData_, 11);

				MyConfig.traceLoadLine_ = 10019;
				//ブロックデータを読み込む
				++this.loadCnt_;
				this.apdat_.mapBlockSource_ = StringUtil.LoadStringArray(inf, "blocks.txt");

				MyConfig.traceLoadLine_ = 10020;
				//バレットデータを読み込む
				++this.loadCnt_;
				gameLabels = StringUtil.LoadStringArray(inf, "bullets.txt");
				this.apdat_.bulletData_ = new BulletData[gameLabels.Length];
				for (int i = 0; i < gameLabels.Length; ++i) this.apdat_.bulletData_[i] = new BulletData(i, gameLabels[i]);
				this.apdat_.bulletData_ = (BulletData[])this.apdat_.AdjustDataList(this.apdat_.bulletData_, 13);

				MyConfig.traceLoadLine_ = 10021;
				//mechデータを読み込む
				++this.loadCnt_;
				gameLabels = StringUtil.LoadStringArray(inf, "vehicles.txt");
				this.apdat_.vehicleData_ = new VehicleData[gameLabels.Length];
				for (int i = 0; i < gameLabels.Length; ++i) this.apdat_.vehicleData_[i] = new VehicleData(i, gameLabels[i]);

				MyConfig.traceLoadLine_ = 10022;
				//exploreデータを読み込む
				++this.loadCnt_;
				gameLabels = StringUtil.LoadStringArray(inf, "explore.txt");
				this.apdat_.exploreData_ = new ExploreData[gameLabels.Length];
				for (int i = 0; i < gameLabels.Length; ++i) this.apdat_.exploreData_[i] = new ExploreData(i, gameLabels[i]);

				// ツリー構造にする
				MyConfig.traceLoadLine_ = 10023;
				Vector v = new Vector();
				ExploreData top=null;
				// Builds a two-level tree. An entry with type_ -1 becomes a child of the nearest
				// earlier entry with any other type, and those entries are the roots. For example,
				// types 0, -1, -1, 2, -1 give roots at 0 and 3, with children 1 and 2 under the
				// first and 4 under the second.
				for (int i = 0; i < this.apdat_.exploreData_.Length; ++i) {
					ExploreData ch = this.apdat_.exploreData_[i];
					if (ch.type_ == -1) {
						ch.parent_ = top;
						top.children_.AddElement(ch);
					} else {
						v.AddElement(ch);
						top = ch;
					}
				}
				MyConfig.traceLoadLine_ = 10024;
				this.apdat_.exploreTree_ = new ExploreData[v.Size()];
				for (int i = 0; i < this.apdat_.exploreTree_.Length; ++i) {
					this.apdat_.exploreTree_[i] = (ExploreData)v.ElementAt(i);
				}



				MyConfig.traceLoadLine_ = 10025;
				++this.loadCnt_;
			} catch (Exception e) {
				// Logs how many steps finished, then rethrows so that Run reports the failure. The
				// finally below still closes the reader.
				if (Config.PRINT) Log.Info("読み込み=" + this.loadCnt_);
				throw e;
			} finally {
				if (inf != null) inf.Close();
				inf = null;
			}

			{
				MyConfig.traceLoadLine_ = 10026;
				if (this.apdat_.resCom_ != null) this.apdat_.resCom_.Dispose();
				// Each resource block disposes the previous manager held in AppData before loading
				// its own record, so a repeated Load replaces the managers rather than adding to
				// them.
				this.apdat_.resCom_ = new ResourceManager(null, null, null, null, null, null, null);
				this.apdat_.resCom_.Load(RecordStore.ReadRecord(AppData.RS_RESOURCE, AppData.RSRES_COM), 3);

				MyConfig.traceLoadLine_ = 10027;
				++this.loadCnt_;
			}

			{
				if (this.apdat_.resGame_ != null) this.apdat_.resGame_.Dispose();
				this.apdat_.resGame_ = new ResourceManager(null, null, null, null, null, null, null);
				this.apdat_.resGame_.Load(RecordStore.ReadRecord(AppData.RS_RESOURCE, AppData.RSRES_GAME), 3);

				MyConfig.traceLoadLine_ = 10028;
				++this.loadCnt_;
			}

			{
				if (this.apdat_.resChip_ != null) this.apdat_.resChip_.Dispose();
				this.apdat_.resChip_ = new ResourceManager(null, null, null, null, null, null, null);
				this.apdat_.resChip_.Load(RecordStore.ReadRecord(AppData.RS_RESOURCE, AppData.RSRES_CHIP), 3);

				MyConfig.traceLoadLine_ = 10029;
				++this.loadCnt_;
			}

			{
				if (this.apdat_.resNBody_ != null) this.apdat_.resNBody_.Dispose();
				this.apdat_.resNBody_ = new ResourceManager(null, null, null, null, null, null, null);
				this.apdat_.resNBody_.Load(RecordStore.ReadRecord(AppData.RS_RESOURCE, AppData.RSRES_NORMAL_BODY), 3);

				MyConfig.traceLoadLine_ = 10030;
				++this.loadCnt_;
			}

			{
				if (this.apdat_.resBBody_ != null) this.apdat_.resBBody_.Dispose();
				this.apdat_.resBBody_ = new ResourceManager(null, null, null, null, null, null, null);
				this.apdat_.resBBody_.Load(RecordStore.ReadRecord(AppData.RS_RESOURCE, AppData.RSRES_BATTLE_BODY), 3);

				MyConfig.traceLoadLine_ = 10031;
				++this.loadCnt_;
			}

			{
				if (this.apdat_.resHead_ != null) this.apdat_.resHead_.Dispose();
				this.apdat_.resHead_ = new ResourceManager(null, null, null, null, null, null, null);
				this.apdat_.resHead_.Load(RecordStore.ReadRecord(AppData.RS_RESOURCE, AppData.RSRES_HEAD), 3);

				MyConfig.traceLoadLine_ = 10032;
				++this.loadCnt_;
			}

			{
				if (this.apdat_.resWeapon_ != null) this.apdat_.resWeapon_.Dispose();
				if (this.apdat_.resBullet_ != null) this.apdat_.resBullet_.Dispose();
				inf = null;
				try {
					// One archive record feeds two managers. Weapons use the default names, and
					// bullets use "seb_b.inf" in the second name slot. The reader is closed only
					// after both loads.
					inf = new JarInflater(RecordStore.ReadRecord(AppData.RS_RESOURCE, AppData.RSRES_WEAPON));
					this.apdat_.resWeapon_ = new ResourceManager(null, null, null, null, null, null, null);
					this.apdat_.resWeapon_.Load(inf, 3);
					this.apdat_.resBullet_ = new ResourceManager("", "seb_b.inf", "", "", "", "", "");
					this.apdat_.resBullet_.Load(inf, 3);
				} finally {
					if (inf != null) inf.Close();
					inf = null;
				}

				MyConfig.traceLoadLine_ = 10033;
				++this.loadCnt_;
			}

			{
				if (this.apdat_.resPlanet_ != null) this.apdat_.resPlanet_.Dispose();
				this.apdat_.resPlanet_ = new ResourceManager(null, null, null, null, null, null, null);
				this.apdat_.resPlanet_.Load(RecordStore.ReadRecord(AppData.RS_RESOURCE, AppData.RSRES_PLANET), 3);

				MyConfig.traceLoadLine_ = 10034;
				++this.loadCnt_;
			}

			{
				if (this.apdat_.resVehicle_ != null) this.apdat_.resVehicle_.Dispose();
				this.apdat_.resVehicle_ = new ResourceManager(null, null, null, null, null, null, null);
				this.apdat_.resVehicle_.Load(RecordStore.ReadRecord(AppData.RS_RESOURCE, AppData.RSRES_VEHICLE), 3);

				MyConfig.traceLoadLine_ = 10035;
				++this.loadCnt_;
			}

			{
				MyConfig.traceLoadLine_ = 10036;
				++this.loadCnt_;
			}

			{
				if (this.apdat_.resSound_ != null) this.apdat_.resSound_.Dispose();
				this.apdat_.resSound_ = null;

				this.apdat_.resSound_ = new ResourceManager(null, null, null, null, null, null, null);

				// Sound is loaded by file name rather than from a resource record. Every BGM entry
				// is set to loop with type 0, and every SE entry gets type 1, so the sound table
				// must hold each index listed there.
				this.apdat_.resSound_.Load(AppData.RSFILENAMESS[1][4], 3);

				for (int i = 0; i < AppData.BGM.Length; ++i) {
					this.apdat_.resSound_.sound[AppData.BGM[i]].SetLoop(-1);
					this.apdat_.resSound_.sound[AppData.BGM[i]].SetSoundType(0);
				}
				for (int i = 0; i < AppData.SE.Length; ++i) {
					this.apdat_.resSound_.sound[AppData.SE[i]].SetSoundType(1);
				}

				MyConfig.traceLoadLine_ = 10037;
				++this.loadCnt_;
			}


			{
				// アンロック設定
				bool changed = false;
				// Marks on the title any character whose Check(1) holds and is not yet marked. The
				// save is written once, and only if a mark changed.
				for (int i = 0; i < this.apdat_.characters_.Length; ++i) {
					Character chara = this.apdat_.characters_[i];
					if (chara.Check(1) && this.apdat_.sysSave_.bins[AppData.SYSSAVEB_TITLE_CHARAS][i] == 0) {
						this.apdat_.sysSave_.bins[AppData.SYSSAVEB_TITLE_CHARAS][i] = 1;
						changed = true;
					}
				}
				if (changed) this.apdat_.SaveSystem();

				MyConfig.traceLoadLine_ = 10038;
				//過去データが存在したらスコアを更新する
				try {
					// Checks both save slots, skipping any whose date is -1. A regular-mode save
					// with a higher infinity level replaces the system record's level and name.
					// Any exception here is swallowed, so a bad save slot does not fail the load.
					for (int i = 0; i < 2; ++i) {
						if (this.apdat_.sysSave_.ints[AppData.SYSSAVEI_SAVE1_DATE + i] == -1) continue;
						store = RecordStore.OpenRecordStore(AppData.RS_SYSTEM);
						byte[] saveBytes = RecordStore.ReadRecord(AppData.RS_SYSTEM, AppData.RSSYS_SAVE1 + i);
						store.CloseRecordStore();
						bririlin.unity.util.Property data = new bririlin.unity.util.Property(AppData.defSaveP_,AppData.defSaveI_,AppData.defSaveL_,AppData.defSaveS_,AppData.defSaveB_);
						data.Load(saveBytes);
						if (data.ints[AppData.SAVEI_OMAKE_MODE] == 0) {
							if (this.apdat_.sysSave_.ints[AppData.SYSSAVEI_INFINITY_LEVEL] < data.ints[AppData.SAVEI_INFINITY_LEVEL]) {
								this.apdat_.sysSave_.ints[AppData.SYSSAVEI_INFINITY_LEVEL] = data.ints[AppData.SAVEI_INFINITY_LEVEL];
								this.apdat_.sysSave_.strs[AppData.SYSSAVES_INFINITY_NAME] = data.strs[AppData.SAVES_NAME];
							}
						}
					}
					this.apdat_.SaveSystem();
				} catch (Exception e) {
				}

				MyConfig.traceLoadLine_ = 10039;
				++this.loadCnt_;
			}

			JThread.Sleep(100);
			if (Config.PRINT) Log.Info("読み込み=" + this.loadCnt_ + "/" + this.loadMax_);
			MyConfig.traceLoadLine_ = 10040;
		}

		// ------------------------------------------------------------
		public void UpdateScoreFromNetwork() {
			// Reads the second line of the score response as comma-separated values. Empty fields
			// are turned into zeros first: for example, ",1200," becomes "0,1200,0".
			byte[] body = this.apdat_.CgiGetScore("0,1,2");
			String buf = StringUtil.Split(JString.New(body), "\n")[1];
			if (buf.StartsWith(",")) buf = "0" + buf;
			if (buf.EndsWith(",")) buf += '0';
			if (buf.IndexOf(",,") != -1) {
				buf = StringUtil.Replace(buf, ",,", ",0,");
			}
			String[] scores = StringUtil.Split(buf, ",");
			// Field 0 sets both high scores, field 1 both money high scores, and every later field
			// both infinity levels, cast to int. A zero or empty field clears the pair. A non-zero
			// field sets the pair and the placeholder name.
			for (int i = 0; i < scores.Length; ++i) {
				if (StringEx.Length(scores[i]) == 0 || JLong.ParseLong(scores[i]) == 0) {
					if (i == 0) {
						this.apdat_.sysSave_.lngs[AppData.SYSSAVEL_HIGHSCORE] = 0;
						this.apdat_.sysSave_.lngs[AppData.SYSSAVEL_NET_HIGHSCORE] = 0;
					} else if (i == 1) {
						this.apdat_.sysSave_.lngs[AppData.SYSSAVEL_MONEY_HIGHSCORE] = 0;
						this.apdat_.sysSave_.lngs[AppData.SYSSAVEL_MONEY_NET_HIGHSCORE] = 0;
					} else {
						this.apdat_.sysSave_.ints[AppData.SYSSAVEI_INFINITY_LEVEL] = 0;
						this.apdat_.sysSave_.ints[AppData.SYSSAVEI_NET_INFINITY_LEVEL] = 0;
					}
				} else {
					long value = JLong.ParseLong(scores[i]);
					if (i == 0) {
						this.apdat_.sysSave_.lngs[AppData.SYSSAVEL_HIGHSCORE] = value;
						this.apdat_.sysSave_.lngs[AppData.SYSSAVEL_NET_HIGHSCORE] = value;
						this.apdat_.sysSave_.strs[AppData.SYSSAVES_HIGHSCORE_NAME] = "[以前のスコア]";
					} else if (i == 1) {
						this.apdat_.sysSave_.lngs[AppData.SYSSAVEL_MONEY_HIGHSCORE] = value;
						this.apdat_.sysSave_.lngs[AppData.SYSSAVEL_MONEY_NET_HIGHSCORE] = value;
						this.apdat_.sysSave_.strs[AppData.SYSSAVES_MONEY_HIGHSCORE_NAME] = "[以前のスコア]";
					} else {
						this.apdat_.sysSave_.ints[AppData.SYSSAVEI_INFINITY_LEVEL] = (int)value;
						this.apdat_.sysSave_.ints[AppData.SYSSAVEI_NET_INFINITY_LEVEL] = (int)value;
						this.apdat_.sysSave_.strs[AppData.SYSSAVES_INFINITY_NAME] = "[以前のスコア]";
					}
				}
			}
			// Everything is written in one save after all fields are applied.
			this.apdat_.SaveSystem();
		}

		public override int GetHashCode() {
			return (base.GetHashCode());
		}
	}
}
