using bririlin.unity.ui;
using form;
using main;
using Xunit;

namespace Game.Tests
{
	// Building, demolishing, roads and the clock on the game screen of a new game. Cells of the
	// shipped map: (1,1) the base, (2,0) ground, (0,0) and (1,0) grass, (0,3) a house.
	[Collection("game")]
	public class BuildTests
	{
		private static AppData ap_;
		private static GameForm gf_;

		// A new game past its opening talks and events, on the map in state 0.
		private static void NewGame()
		{
			ap_ = Play.NewGame();
			gf_ = ap_.frmGame_;
			for (int i = 0, calm = 0; i < 60 && calm < 3; i++)
			{
				Play.Frames(20);
				calm = form.FormManager.GetInstance().GetTopForm() == gf_ && ap_.CheckAlreadyEvent(100) ? calm + 1 : 0;
				if (calm == 0) Play.Key(Canvas.SELECT);
			}
			Assert.Same(gf_, form.FormManager.GetInstance().GetTopForm());
		}

		private static void Cursor(int x, int y)
		{
			int[] c = ap_.GetCellCenter(x, y);
			gf_.SetCursor(c[0], c[1]);
		}

		private static int Model(int x, int y) { return ap_.map_.mapchips_[y][x].GetModelId(); }

		// Presses select on the map and returns what the next frames drew.
		private static string Select()
		{
			Play.Key(Canvas.SELECT);
			Play.Frames(2);
			return Play.Screen();
		}

		// The refusal is a dialog over the map; it closes on select.
		private static void CloseDialog()
		{
			Assert.IsType<SubForm>(form.FormManager.GetInstance().GetTopForm());
			Play.Frames(12);
			Play.Key(Canvas.SELECT);
			Play.Frames(2);
			Assert.Same(gf_, form.FormManager.GetInstance().GetTopForm());
		}

		[Fact]
		public void BuildPaysThePriceAndRefusesTakenCellsAndShortMoney()
		{
			NewGame();
			long money = ap_.save_.lngs[AppData.SAVEL_MONEY];
			Assert.True(gf_.BuildMode(7));
			Assert.Equal(GameForm.STATE_BUILD, gf_.state_);
			Cursor(2, 0);
			Select();
			Assert.Equal(money - 50, ap_.save_.lngs[AppData.SAVEL_MONEY]);
			Assert.Equal(50, ap_.recordReports_[AppData.REPORTTERM_WEEK][AppData.REPORTTYPE_OUT][AppData.REPORT_BUILDING]);
			Assert.Equal(7, Model(2, 0));
			Assert.True(ap_.map_.mapchips_[0][2].IsConstructing());
			Assert.Equal(GameForm.STATE_BUILD, gf_.state_);
			Assert.Contains("そこには建てられません", Select());
			CloseDialog();
			Cursor(1, 1);
			Assert.Contains("そこには建てられません", Select());
			CloseDialog();
			ap_.eventNum_[133] = ap_.eventNum_[134] = 1;	// no emergency funds this time
			ap_.save_.lngs[AppData.SAVEL_MONEY] = 10;
			Cursor(0, 0);
			Assert.Contains("資金が足りません", Select());
			CloseDialog();
			Assert.Equal(10, ap_.save_.lngs[AppData.SAVEL_MONEY]);
			Assert.Equal(1, Model(0, 0));
		}

		[Fact]
		public void DemolishRemovesAChipForItsCostButNotTheBase()
		{
			NewGame();
			long money = ap_.save_.lngs[AppData.SAVEL_MONEY];
			Assert.True(gf_.DestructMode());
			Assert.Equal(GameForm.STATE_DESTRUCT, gf_.state_);
			Cursor(1, 1);
			Select();
			Assert.Equal(AppData.CHIP_BASE, Model(1, 1));
			Cursor(0, 3);
			Select();
			Assert.Equal(0, Model(0, 3));
			Assert.Equal(money - 10, ap_.save_.lngs[AppData.SAVEL_MONEY]);
			Assert.Equal(10, ap_.recordReports_[AppData.REPORTTERM_MONTH][AppData.REPORTTYPE_OUT][AppData.REPORT_BUILDING]);
		}

		[Fact]
		public void RoadRunsAlongXThenYAndCostsItsFreeCells()
		{
			NewGame();
			long money = ap_.save_.lngs[AppData.SAVEL_MONEY];
			Assert.True(gf_.BuildMode(6));
			Assert.Equal(GameForm.STATE_BUILD_ROAD, gf_.state_);
			Assert.Equal(-1, gf_.GetBuildRoadPrice(6));
			Cursor(0, 0);
			Select();
			Cursor(2, 1);
			java.util.Vector road = gf_.GetBuildRoadList();
			int[][] cells = { new[] { 0, 0, 1 }, new[] { 1, 0, 1 }, new[] { 2, 0, 2 }, new[] { 2, 1, 2 } };
			Assert.Equal(cells.Length, road.Size());
			for (int i = 0; i < cells.Length; i++)
			{
				Assert.Equal(cells[i], (int[])road.ElementAt(i));
			}
			Assert.Equal(4, gf_.GetBuildRoadPrice(6));
			Cursor(1, 2);
			Assert.Equal(2, gf_.GetBuildRoadPrice(6));	// (1,1) is the base, (1,2) a road already
			Cursor(2, 1);
			Select();
			Assert.Equal(money - 4, ap_.save_.lngs[AppData.SAVEL_MONEY]);
			foreach (int[] c in cells)
			{
				Assert.Equal(6, Model(c[0], c[1]));
			}
			Assert.Equal(-1, gf_.GetBuildRoadPrice(6));
			// Removing it: a start and an end road cell, for each removed chip's cost.
			ap_.chipModels_[6].removal_ = 3;
			Assert.True(gf_.DestructMode());
			Cursor(0, 0);
			Select();
			Cursor(2, 1);
			Select();
			Assert.Equal(money - 4 - 12, ap_.save_.lngs[AppData.SAVEL_MONEY]);
			foreach (int[] c in cells)
			{
				Assert.NotEqual(6, Model(c[0], c[1]));
			}
		}

		[Fact]
		public void MonthEndPaysUpkeepAndFeesAndStartsTheNewTerms()
		{
			NewGame();
			ap_.map_.Build(18, 2, 0, true);	// 研究所: 1.5 research points and a fee of 2 a month
			int[] t = ap_.save_.ints;
			t[AppData.SAVEI_YEAR] = 0;
			t[AppData.SAVEI_MONTH] = 11;
			t[AppData.SAVEI_WEEK] = 3;
			t[AppData.SAVEI_TIME] = 86400 - 240;
			ap_.AddReport(AppData.REPORTTYPE_OUT, AppData.REPORT_BUILDING, 300);
			long money = ap_.save_.lngs[AppData.SAVEL_MONEY];
			int culture = t[AppData.SAVEI_CULTURE_POINT];
			int upkeep = ap_.GetTotalUpkeep();
			Assert.Equal(2 + 2 + 5, upkeep);	// the house, the farm and the lab
			gf_.ProgressTime(240, 0);
			Assert.Equal(new[] { 1, 0, 0, 0 }, new[] { t[0], t[1], t[2], t[3] });
			Assert.Equal(money - upkeep - 2, ap_.save_.lngs[AppData.SAVEL_MONEY]);
			Assert.Equal(culture + 1, t[AppData.SAVEI_CULTURE_POINT]);
			Assert.Equal(50, ap_.map_.mapchips_[0][2].cultureDecimal_);
			long[][] month = ap_.recordReports_[AppData.REPORTTERM_MONTH];
			Assert.Equal(upkeep, month[AppData.REPORTTYPE_OUT][AppData.REPORT_MAINTENANCE]);
			Assert.Equal(2, month[AppData.REPORTTYPE_OUT][AppData.REPORT_EXPENSES]);
			Assert.Equal(0, ap_.recordReports_[AppData.REPORTTERM_YEAR][AppData.REPORTTYPE_OUT][AppData.REPORT_BUILDING]);
			Assert.True(gf_.autoSave_);
			gf_.ProgressTime(240, 0);
			Assert.Equal(240, t[AppData.SAVEI_TIME]);
			Assert.Equal(upkeep, month[AppData.REPORTTYPE_OUT][AppData.REPORT_MAINTENANCE]);
		}

		// ミント星 opened for tourists: one lands at the space port, walks the road to the hotel and
		// checks in, which counts as a visitor in the report.
		[Fact]
		public void TouristCheckingInCountsInTheReport()
		{
			NewGame();
			game.MapChip hotel = ap_.map_.Build(16, 9, 0, true);
			for (int x = 9; x <= 11; x++)
			{
				ap_.map_.Build(6, x, 1, true);
			}
			ap_.map_.Build(15, 11, 2, true);
			ap_.ExecuteScript(new[] { new[] { 14, 1, 2 } }, false, null);
			for (int i = 0; i < 3000 && ap_.save_.ints[AppData.SAVEI_CUSTOMERS] == 0; i++)
			{
				if (!Play.Frames(1)) break;
				if (form.FormManager.GetInstance().GetTopForm() != gf_) Play.Key(Canvas.SELECT);
			}
			Assert.Equal(1, ap_.save_.ints[AppData.SAVEI_CUSTOMERS]);
			Assert.Equal(1, ap_.chipVisitorsTotal_[hotel.GetModelId()]);
			Assert.Equal(1, ap_.recordReports_[AppData.REPORTTERM_YEAR][AppData.REPORTTYPE_IN][AppData.REPORT_TOURIST]);
		}
	}
}
