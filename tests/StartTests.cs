using bririlin.unity.io;
using bririlin.unity.ui;
using form;
using main;
using Xunit;

namespace Game.Tests
{
	[Collection("game")]
	public class StartTests
	{
		private const int DOWN = 1 << 19, MENU = 0x30000;

		// Boot on a fresh save folder, then the title menu once it takes keys.
		private static TitleForm Title()
		{
			Play.Start();
			TitleForm title = Play.Until<TitleForm>();
			Assert.NotNull(title);
			Play.Frames(30);
			return title;
		}

		[Fact]
		public void PushesShowInCallOrderAndChangeKeepsTheForm()
		{
			TitleForm title = Title();
			FormManager fm = FormManager.GetInstance();
			Play.Key(DOWN);
			SubForm first = SubForm.MakeDialog("一つ目"), second = SubForm.MakeDialog("二つ目");
			title.Push(first);
			title.Push(second);
			Assert.Equal(3, fm.GetFormsNum());
			Assert.Same(title, fm.GetForm(0));
			Assert.Same(first, fm.GetTopForm());
			Play.Frames(12);
			Assert.Contains("一つ目", Play.Screen());
			Assert.DoesNotContain("二つ目", Play.Screen());
			Play.Key(Canvas.SELECT);
			Assert.Same(second, fm.GetTopForm());
			Play.Frames(1);
			Assert.Contains("二つ目", Play.Screen());

			// The title is already at the bottom: the dialog ends, the title is not re-initialised.
			fm.ChangeCurrentForm(title, false);
			Assert.Equal(1, fm.GetFormsNum());
			Assert.Same(title, fm.GetTopForm());
			Assert.Equal(1, title.GetTouchValue(MENU, 0));
		}

		[Fact]
		public void TapsReachTheFormValue()
		{
			TitleForm title = Title();
			Play.Tap(120, 185);		// second row: chosen, nothing opens
			Assert.Equal(1, title.GetTouchValue(MENU, 0));
			Play.Tap(120, 160);		// first row
			Assert.Equal(0, title.GetTouchValue(MENU, 0));
			Play.Tap(120, 160);		// the chosen row again: SELECT opens the slot choice
			Play.Frames(3);
			Assert.Contains("セーブスロット 1/2", Play.Screen());
			Play.Tap(200, 52);		// right arrow (key code 18)
			Play.Frames(2);
			Assert.Contains("セーブスロット 2/2", Play.Screen());
			Play.Tap(5, 5);			// no area there
			Play.Frames(2);
			Assert.Contains("セーブスロット 2/2", Play.Screen());
		}

		[Fact]
		public void KeyPulsesOnceThenRepeatsAfterTheInterval()
		{
			TitleForm title = Title();
			Canvas c = Canvas.GetInstance();
			c.Hold(DOWN);
			Play.Frames(1);
			Assert.Equal(1, title.GetTouchValue(MENU, 0));
			Play.Frames(9);			// held up to the repeat interval the boot set (10)
			Assert.Equal(1, title.GetTouchValue(MENU, 0));
			Play.Frames(1);
			Assert.Equal(0, title.GetTouchValue(MENU, 0));
			Play.Frames(1);
			Assert.Equal(1, title.GetTouchValue(MENU, 0));
			c.Release(DOWN);
			Play.Frames(3);
			Assert.Equal(1, title.GetTouchValue(MENU, 0));
		}

		[Fact]
		public void TalkTurnsPagesThenCloses()
		{
			TitleForm title = Title();
			FormManager fm = FormManager.GetInstance();
			// Talk 0 greets the planet: a long name spills its first page over four lines.
			string name = new string('長', 60);
			SubForm talk = SubForm.MakeTalkForm(0, name);
			title.Push(talk);
			Play.Key(Canvas.SELECT);		// the typing is shown at once
			string page1 = Play.Screen();
			Assert.Contains("ようこそ" + new string('長', 10), page1);
			Assert.DoesNotContain("案内役", page1);
			Play.Key(Canvas.SELECT);		// next page, typed from its start
			Play.Key(Canvas.SELECT);
			string page2 = Play.Screen();
			Assert.Contains("案内役", page2);
			Assert.DoesNotContain("ようこそ", page2);
			Play.Key(Canvas.SELECT);		// the talk's next entry
			Play.Key(Canvas.SELECT);
			Assert.Contains("ここを開拓して", Play.Screen());
			Play.Key(Canvas.SELECT);
			Assert.Same(title, fm.GetTopForm());
		}

		[Fact]
		public void SystemSaveMadeOnFirstRunAndFoundOnReboot()
		{
			Title();
			AppData ap = AppData.GetInstance();
			RecordStore store = RecordStore.OpenRecordStore(AppData.RS_SYSTEM);
			Assert.Equal(5, store.GetNumRecords());
			Assert.Equal(70656, RecordStore.ReadRecord(AppData.RS_SYSTEM, 1).Length);
			int wait = ap.sysSave_.ints[AppData.SYSSAVEI_REGIST_WAIT];
			Assert.Equal(AppData.APPLI_VERSION, ap.sysSave_.ints[AppData.SYSSAVEI_VER]);
			ap.sysSave_.ints[AppData.SYSSAVEI_BGM_LEVEL] = 1;
			ap.SaveSystem();
			ap.InitSystemSaveData();

			// Back to the boot (as the language button does): it reads the save, makes no store.
			FormManager.GetInstance().ChangeCurrentForm(ap.frmBoot_, false);
			Assert.NotNull(Play.Until<TitleForm>());
			Assert.Equal(1, ap.sysSave_.ints[AppData.SYSSAVEI_BGM_LEVEL]);
			Assert.Equal(wait - 1, ap.sysSave_.ints[AppData.SYSSAVEI_REGIST_WAIT]);
			Assert.Equal(5, store.GetNumRecords());
		}
	}
}
