/*
 * Checks a new game's state, saving and loading, money and reports, scripts, cell geometry, map
 * touch input and draw order. Most tests start through Play.NewGame and the AppData singleton.
 * Calm presses SELECT until frmGame_ itself is on top, so tests that tap the map or read the top
 * form start from a clear screen. Some tests call AppData methods directly and check the save
 * arrays and reports. Others tap GameView at screen points worked out from cell centres, the
 * camera and GameForm.VIEW_Y.
 */
using System.Reflection;
using bririlin.unity.io;
using bririlin.unity.ui;
using form;
using main;
using Xunit;

namespace Game.Tests
{
	[Collection("game")]
	public class NewGameTests
	{
		// Closes the opening talks and events until the map is the top form.
		private static void Calm(AppData ap)
		{
			Play.Frames(3);
			// At most 40 presses, 15 frames apart; the assert below fails the test if any talk is
			// still open.
			for (int i = 0; i < 40 && FormManager.GetInstance().GetTopForm() != ap.frmGame_; i++)
			{
				Play.Key(Canvas.SELECT);
				Play.Frames(15);
			}
			Assert.Same(ap.frmGame_, FormManager.GetInstance().GetTopForm());
		}

		[Fact]
		public void NewGameStartsOnTheBase()
		{
			AppData ap = Play.NewGame();
			// The screen must have drawn the date and money that are read below.
			Play.Frames(3);
			Assert.Equal("Terra", ap.save_.strs[AppData.SAVES_NAME]);
			Assert.Equal(-1, ap.save_.ints[AppData.SAVEI_DEVELOP_ITEM]);
			Assert.Equal(0, AppData.currentSaveSlot_);
			Assert.Equal(3, ap.characters_[1].state_);
			Assert.Equal(1, ap.humans_.Size());
			Assert.True(ap.CheckAlreadyEvent(AppData.EVENT_NEWGAME));
			Assert.Contains(" 1年1 月1週", Play.Screen());
			// The expected text is built with MyFormBase.YEN, so it matches the screen's format
			// for the money held.
			Assert.Contains(MyFormBase.YEN("万円", ap.save_.lngs[AppData.SAVEL_MONEY]), Play.Screen());
		}

		[Fact]
		public void CancelledPlanetNameKeepsTheSlotChoice()
		{
			Play.Start();
			Assert.NotNull(Play.Until<TitleForm>());
			Play.Frames(30);
			Play.Key(Canvas.SELECT);
			Play.Frames(5);
			Play.Key(Canvas.SELECT);
			// A null pending text answers the planet-name input as cancelled; five frames later
			// the title is back on top, still on slot 1/2.
			UnityEngine.Player.PendingText(null);
			Play.Frames(5);
			Assert.IsType<TitleForm>(FormManager.GetInstance().GetTopForm());
			Assert.Contains("セーブスロット 1/2", Play.Screen());
		}

		[Fact]
		public void SaveThenLoadGivesTheSameRecord()
		{
			AppData ap = Play.NewGame();
			ap.AddMoney(1234);
			ap.save_.ints[AppData.SAVEI_WEEK] = 2;
			ap.AddReport(AppData.REPORTTYPE_OUT, AppData.REPORT_BUILDING, 300);
			ap.SaveGame();
			// The bytes of the first save are kept, to compare with a second save made after
			// loading.
			byte[] saved = RecordStore.ReadRecord(AppData.RS_SYSTEM, AppData.RSSYS_SAVE1);
			long money = ap.save_.lngs[AppData.SAVEL_MONEY];
			// Money and humans are changed after saving, so the load has to restore both.
			ap.SubMoney(999);
			ap.humans_.RemoveAllElements();
			ap.LoadGame(0, false);
			Assert.Equal(money, ap.save_.lngs[AppData.SAVEL_MONEY]);
			Assert.Equal(1, ap.humans_.Size());
			Assert.Equal(300, ap.recordReports_[AppData.REPORTTERM_YEAR][AppData.REPORTTYPE_OUT][AppData.REPORT_BUILDING]);
			Assert.Equal(2, ap.sysSave_.ints[AppData.SYSSAVEI_SAVE1_DATE]);
			// The system save keeps slot 1's week and its money as a decimal string.
			Assert.Equal("" + money, ap.sysSave_.strs[AppData.SYSSAVES_SAVE1_MONEY]);
			ap.SaveGame();
			// Saving the loaded game must give the same bytes as before.
			Assert.Equal(saved, RecordStore.ReadRecord(AppData.RS_SYSTEM, AppData.RSSYS_SAVE1));
		}

		[Fact]
		public void MoneyMayGoNegativeAndReportsCountEveryTerm()
		{
			AppData ap = Play.NewGame();
			long money = ap.save_.lngs[AppData.SAVEL_MONEY];
			// Taking 100 more than is held leaves -100, so money is not held at zero.
			ap.SubMoney(money + 100);
			Assert.Equal(-100, ap.save_.lngs[AppData.SAVEL_MONEY]);
			// With scriptArgIsExplore_ set, command 0 with -50 pays 50, books it under
			// REPORT_EXPLORE in every report term, and takes money from -100 to -150.
			ap.scriptArgIsExplore_ = 1;
			ap.ExecuteScript(new[] { new[] { 0, -50 } }, false, null);
			for (int term = 0; term < AppData.REPORTTERM_END; term++)
			{
				Assert.Equal(50, ap.recordReports_[term][AppData.REPORTTYPE_OUT][AppData.REPORT_EXPLORE]);
			}
			Assert.Equal(-150, ap.save_.lngs[AppData.SAVEL_MONEY]);
		}

		[Fact]
		public void CellCentreMapsBackToItsCell()
		{
			AppData ap = AppData.GetInstance();
			for (int yi = 0; yi < 12; yi++)
			{
				for (int xi = 0; xi < 12; xi++)
				{
					int[] c = ap.GetCellCenter(xi, yi);
					// Points 18 pixels left or right, or 8 up or down, from each centre must still
					// map back to that cell, across all 144 cells of the 12 by 12 area.
					foreach (int[] d in new[] { new[] { 0, 0 }, new[] { -18, 0 }, new[] { 18, 0 }, new[] { 0, -8 }, new[] { 0, 8 } })
					{
						int[] cell = ap.GetCellLocation(c[0] + d[0], c[1] + d[1]);
						Assert.Equal(new[] { xi, yi }, cell);
					}
				}
			}
		}

		[Fact]
		public void ScriptPaysAndStartsAnEvent()
		{
			AppData ap = Play.NewGame();
			long money = ap.save_.lngs[AppData.SAVEL_MONEY];
			long[] etc = ap.recordReports_[AppData.REPORTTERM_WEEK][AppData.REPORTTYPE_IN];
			long income = etc[AppData.REPORT_ETC];
			Assert.False(ap.CheckAlreadyEvent(AppData.EVENT_LEAD_PLANT));
			// Command 0 with 500 pays 500 into the week's REPORT_ETC income, and command 1 marks
			// EVENT_LEAD_PLANT; etc is the live array, so the change shows without reading it
			// again.
			ap.ExecuteScript(new[] { new[] { 0, 500 }, new[] { 1, AppData.EVENT_LEAD_PLANT } }, true, null);
			Assert.Equal(money + 500, ap.save_.lngs[AppData.SAVEL_MONEY]);
			Assert.Equal(income + 500, etc[AppData.REPORT_ETC]);
			Assert.True(ap.CheckAlreadyEvent(AppData.EVENT_LEAD_PLANT));
		}

		[Fact]
		public void DevelopedRecipeAddsItsBuildingOnce()
		{
			AppData ap = Play.NewGame();
			Calm(ap);
			Assert.True(ap.researchItems_[23]);
			// Marking item 23 found must mark chip model 17 found with one held, clear the
			// research flag and open the new-building form.
			ap.SetFindItem(23, false);
			Play.Frames(2);
			Assert.True(ap.findChipModels_[17]);
			Assert.Equal(1, ap.haveChipModels_[17]);
			Assert.False(ap.researchItems_[23]);
			Assert.Equal(SubForm.TYPE_NEW_BUILD, ((SubForm)FormManager.GetInstance().GetTopForm()).type_);
		}

		[Fact]
		public void MapTapActsOnTheCellAndDragMovesTheCamera()
		{
			AppData ap = Play.NewGame();
			Calm(ap);
			GameForm gf = ap.frmGame_;
			int camY = gf.camY_;
			GameView.GetInstance().TouchDown(120, 132);
			GameView.GetInstance().TouchMove(120, 142);
			GameView.GetInstance().TouchUp(120, 142);
			// Dragging down 10 pixels lowers camY_ by the same 10.
			Assert.Equal(camY - 10, gf.camY_);
			Play.Frames(10);
			int[] c = ap.GetCellCenter(2, 0);
			// Screen point is the cell centre minus the camera, plus VIEW_Y on y; for example,
			// centre y 40 with camY_ 10 taps at 30 + VIEW_Y.
			Play.Tap(c[0] - gf.camX_, c[1] - gf.camY_ + GameForm.VIEW_Y);
			Assert.Equal(new[] { 2, 0 }, gf.GetCurCellLocation());
			SubForm info = (SubForm)FormManager.GetInstance().GetTopForm();
			Assert.Equal(SubForm.TYPE_BUILD_INFO, info.type_);
			Assert.Same(ap.map_.mapchips_[0][2], info.mapchip_);
		}

		[Fact]
		public void TapOnAnExploringResidentOpensItsInfo()
		{
			AppData ap = Play.NewGame();
			Calm(ap);
			GameForm gf = ap.frmGame_;
			// Character 1 goes exploring from map cell (7,1), and Calm then closes whatever talks
			// open.
			ap.StartMapChipExplorer(7, 1, new[] { 1 }, 0L);
			Calm(ap);
			game.Human h = ap.SearchHuman(1);
			// Up to 200 frames for the explorer to become visible.
			for (int i = 0; i < 200 && !h.Visible(); i++)
			{
				Play.Frames(1);
			}
			// The camera is placed so the human sits 120 pixels from the left, and the tap lands
			// 10 + h_ pixels above its y_.
			gf.SetCameraPosition((int)h.x_ - 120, (int)h.y_ - 100);
			Play.Tap((int)h.x_ - gf.camX_, (int)(h.y_ - 10 - h.h_) - gf.camY_ + GameForm.VIEW_Y);
			Play.Frames(1);
			SubForm info = (SubForm)FormManager.GetInstance().GetTopForm();
			Assert.Equal(SubForm.TYPE_RESIDENT_INFO, info.type_);
			Assert.Same(h, info.human_);
		}

		[Fact]
		public void ZSortDrawsByDepthThenInsertion()
		{
			Play.Start();
			GameForm gf = AppData.GetInstance().frmGame_;
			gf.ClearZSortObjects();
			// Ids 0 to 3 with depths 50, 10, 50, 30 must sort to 1, 3, 0, 2: lower depth first,
			// and the two at depth 50 keep their insert order.
			int[] depths = { 50, 10, 50, 30 };
			for (int i = 0; i < depths.Length; i++)
			{
				gf.InsertGameObject(3, i, depths[i], 0, 0, 0, 0);
			}
			gf.Zsort(0);
			// gameObjects_ is private, so it is read by reflection; list 0 is the one Zsort(0)
			// sorted.
			int[][] list = ((int[][][])typeof(GameForm).GetField("gameObjects_", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gf))[0];
			int[] ids = new int[depths.Length];
			for (int i = 0; i < ids.Length; i++)
			{
				ids[i] = list[i][1];	// GOBJP_ID
			}
			Assert.Equal(new[] { 1, 3, 0, 2 }, ids);
		}
	}
}
