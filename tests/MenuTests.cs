/*
 * Drives the main menu and the screens it opens through the Play harness, pressing keys frame by
 * frame and checking the top form's type and the game state. StartGame begins a new game and
 * presses SELECT until the map has control. Open presses SOFT2 to show the menu, and Pick moves
 * each menu down to the wanted row and selects it. Read then closes talk, event and new-resident
 * forms, so the caller gets the screen that really opened. All helpers work through the shared
 * FormManager, Canvas and AppData singletons.
 */
using bririlin.unity.ui;
using data;
using form;
using game;
using main;
using Xunit;

namespace Game.Tests
{
	// The main menu and the list screens it opens, driven with keys as the player drives them.
	[Collection("game")]
	public class MenuTests
	{
		/// <summary>
		/// Key bits pressed through Canvas like SELECT and SOFT2: Pick sends DOWN to move a menu
		/// cursor, UP moves it the other way, and RIGHT turns the report pages.
		/// </summary>
		private const int UP = 1 << 17, DOWN = 1 << 19, RIGHT = 1 << 18;

		/// <summary>
		/// Null when the top form is not a SubForm, which StartGame and Run take as the map itself
		/// being in control.
		/// </summary>
		private static SubForm Top()
		{
			return FormManager.GetInstance().GetTopForm() as SubForm;
		}

		// A new game, on the map once the opening talks are read.
		private static AppData StartGame()
		{
			Play.NewGame();
			Play.Frames(20);
			// At most 60 SELECT presses. It stops once no SubForm is on top and soft label 1 reads
			// メニュー, so each test starts on the map and not with a talk still open.
			for (int i = 0; i < 60 && !(Top() == null && Canvas.GetInstance().GetSoftLabel(1) == "メニュー"); i++)
			{
				Play.Key(Canvas.SELECT);
				Play.Frames(15);
			}
			return AppData.GetInstance();
		}

		// Runs the map n frames, reading whatever talk or message opens on it.
		private static void Run(int n)
		{
			for (int i = 0; i < n; i++)
			{
				// Play.Key also runs one frame, so each step advances the game by exactly one
				// frame whether or not a form is open.
				if (Top() != null) Play.Key(Canvas.SELECT); else Play.Frames(1);
			}
		}

		// Reads the talks and events on top.
		private static SubForm Read()
		{
			// Only talk, event and new-resident forms are dismissed; any other SubForm, or null
			// for the map, ends the loop and is returned.
			while (Top() != null && (Top().type_ == SubForm.TYPE_TALK || Top().type_ == SubForm.TYPE_EVENT || Top().type_ == SubForm.TYPE_NEW_RESIDENT))
			{
				Play.Key(Canvas.SELECT);
				Play.Frames(17);
			}
			return Top();
		}

		// Opens the main menu and picks the rows given, one a menu.
		private static SubForm Open(params int[] rows)
		{
			// SOFT2 shows the main menu from the map, then each number picks a row in the menu
			// then on top; for example, Open(2, 0) picks 住民 and then ｽﾃｰﾀｽ.
			Play.Key(Canvas.SOFT2);
			foreach (int r in rows)
			{
				Pick(r);
			}
			// A screen that opens with a talk on top has the talk cleared first, so the screen's
			// own form is returned.
			return Read();
		}

		// Picks row r of the menu on top.
		private static void Pick(int r)
		{
			while (Top().GetTouchValue(0x20000, 0) != r) Play.Key(DOWN);
			// The loop above only presses DOWN until the touch value under 0x20000 equals r, so it
			// relies on DOWN reaching r; SELECT then opens that row.
			Play.Key(Canvas.SELECT);
		}

		// A form shows from its second frame.
		private static void Shows(string text)
		{
			// Play.Screen holds only the strings the last frame drew, so this frame must be the
			// one that draws the text.
			Play.Frames(1);
			Assert.Contains(text, Play.Screen());
		}

		// Closes the dialog on top with its current button; the form below reads it a frame later.
		private static void Answer()
		{
			// Eleven frames pass before SELECT so that the dialog takes it; the last frame lets
			// the form below act on the answer.
			Play.Frames(11);
			Play.Key(Canvas.SELECT);
			Play.Frames(1);
		}

		[Fact]
		public void MainMenuEntriesOpenTheirScreensAndBackReturnsToTheMap()
		{
			StartGame();
			// 建築, 惑星, 住民 (ｽﾃｰﾀｽ, ﾚﾍﾞﾙｱｯﾌﾟ, ｽｷﾙ), 開発 (武器), 情報 (惑星情報, 収支報告), ｼｽﾃﾑ (設定変更)
			int[][] paths = { new[] { 0 }, new[] { 1 }, new[] { 2, 0 }, new[] { 2, 1 }, new[] { 2, 2 }, new[] { 3, 1 }, new[] { 4, 0 }, new[] { 4, 1 }, new[] { 5, 1 } };
			// types[i] is the SubForm type_ expected for paths[i], so the two arrays must keep the
			// same length and order.
			int[] types = { 17, 30, 21, 49, 39, 28, 44, 45, 8 };
			for (int i = 0; i < paths.Length; i++)
			{
				Assert.Equal(types[i], Open(paths[i]).type_);
				// SOFT2 goes back from the screen; after two frames Read must find null, meaning
				// the map is on top again before the next path opens the menu afresh.
				Play.Key(Canvas.SOFT2);
				Play.Frames(2);
				Assert.Null(Read());
			}
		}

		[Fact]
		public void ResidentDetailsWearAndTakeOffAWeapon()
		{
			AppData ap = StartGame();
			// The loop below searches from index 0 for the first item whose category_ is 3 and
			// whose findItems_ flag is set; one is put in stock so the equip screen can offer it.
			int knife = 0;
			while (ap.itemData_[knife].category_ != 3 || !ap.findItems_[knife]) knife++;
			ap.stock_[knife] = 1;
			// list1_[0] is the character index of the list's first row; c is that live character,
			// so later checks see what the equip screen changed.
			Character c = ap.characters_[Open(2, 0).list1_[0]];
			Play.Key(Canvas.SELECT);
			Assert.Equal(SubForm.TYPE_RESIDENT_INFO, Top().type_);
			Play.Key(Canvas.SELECT);
			Assert.Equal(SubForm.TYPE_EQUIP, Top().type_);
			Play.Key(Canvas.SELECT);
			Assert.Equal(SubForm.TYPE_RESIDENT_INFO, Top().type_);
			Assert.Equal(knife, c.weapon_);
			// Wearing the weapon moves the single stocked item onto the character, leaving 0 in
			// stock.
			Assert.Equal(0, ap.stock_[knife]);
			// Touching the worn weapon takes it off.
			Play.Key(Canvas.SELECT);
			// As at the first wearing, one SELECT goes from resident info into equip and the next
			// acts on the row under the cursor.
			Play.Key(Canvas.SELECT);
			Assert.Equal(-1, c.weapon_);
			Assert.Equal(1, ap.stock_[knife]);
		}

		// 南の森's 種の発見 gives a 攻撃の書; the resident's skill page changes the skill with it.
		[Fact]
		public void SkillBookFoundExploringTeachesItsSkill()
		{
			AppData ap = StartGame();
			// The success script runs directly without any exploring, and it must leave exactly
			// one of item 50 in stock.
			ap.ExecuteScript(ap.exploreData_[22].successScript_, false, null);
			Assert.Equal(1, ap.stock_[50]);
			Character c = ap.characters_[Open(2, 0).list1_[0]];
			Play.Key(Canvas.SELECT);
			// Two DOWN presses move the resident info cursor to the skill entry, which SELECT
			// opens.
			Play.Key(DOWN);
			Play.Key(DOWN);
			Play.Key(Canvas.SELECT);
			Assert.Equal(SubForm.TYPE_SKILL, Top().type_);
			Play.Key(Canvas.SELECT);
			Assert.Equal(SubForm.TYPE_SKILL_CHANGE, Top().type_);
			Play.Key(Canvas.SELECT);
			// Answer confirms the dialog the change raises; the book is used up, and
			// learningSkill_ becomes the value in the item's data_[0].
			Answer();
			Assert.Equal(0, ap.stock_[50]);
			Assert.Equal(ap.itemData_[50].data_[0], c.learningSkill_);
		}

		[Fact]
		public void LevelUpChargesItsCostAndShowsTheTraining()
		{
			AppData ap = StartGame();
			Character c = ap.characters_[Open(2, 1).list1_[0]];
			Play.Key(Canvas.SELECT);
			Assert.Equal(SubForm.TYPE_RESIDENT_LVUP, Top().type_);
			int level = c.level_, cost = c.GetLevelUpCost();
			// Money is set to cost - 1, then to exactly the cost, which tests both sides of the
			// check; for a cost of 500, 499 is refused and 500 goes through, leaving 0.
			ap.save_.lngs[0] = cost - 1;
			Play.Key(Canvas.SELECT);
			Shows("資金が足りません");
			Answer();
			ap.save_.lngs[0] = cost;
			Play.Key(Canvas.SELECT);
			Answer();
			Assert.Equal(SubForm.TYPE_TRAINING, Top().type_);
			Assert.Equal(level + 1, c.level_);
			Assert.Equal(0, ap.save_.lngs[0]);
			// Eighty frames let the training run before SELECT returns to the level-up screen.
			Play.Frames(80);
			Play.Key(Canvas.SELECT);
			Assert.Equal(SubForm.TYPE_RESIDENT_LVUP, Top().type_);
		}

		[Fact]
		public void DevelopmentStartsAndFinishesWithTheItemInStock()
		{
			AppData ap = StartGame();
			SubForm list = Open(3, 1);
			Assert.Equal(SubForm.TYPE_DEVELOP_LIST, list.type_);
			// Element 1 of ary1_ holds an int[] whose first value the test takes as the id of the
			// item that SELECT will develop.
			ItemData item = ap.itemData_[((int[])list.ary1_.ElementAt(1))[0]];
			long money = ap.save_.lngs[0];
			Play.Key(Canvas.SELECT);
			Answer();
			Play.Frames(2);
			// Two frames after the confirm, the development screens are gone and the map is on
			// top.
			Assert.IsType<GameForm>(FormManager.GetInstance().GetTopForm());
			Assert.Equal(item.id_, ap.save_.ints[AppData.SAVEI_DEVELOP_ITEM]);
			Assert.Equal(money - item.GetDevelopCost(), ap.save_.lngs[0]);
			// Run answers any message that opens, so the clock keeps moving; twenty steps beyond
			// GetDevelopTime give slack for the finish.
			Run(item.GetDevelopTime() + 20);
			// -1 means nothing is under development, the value a new game starts with.
			Assert.Equal(-1, ap.save_.ints[AppData.SAVEI_DEVELOP_ITEM]);
			Assert.Equal(1, ap.stock_[item.id_]);
		}

		[Fact]
		public void ExploreTeamLeavesFromTheChosenStartPoint()
		{
			AppData ap = StartGame();
			// list1_[0] is the planet index of the first row in the planet list.
			PlanetData planet = ap.planetData_[Open(1).list1_[0]];
			ExploreData ex = ap.SearchExploreData(0, planet.id_);
			// Progress is set halfway so that there is a start point other than the beginning; the
			// test still picks 最初から and expects 0.
			ex.exploreProgress_ = ex.GetExploreMax() / 2;
			Play.Key(DOWN);
			Play.Key(Canvas.SELECT);
			SubForm group = Top();
			Assert.Equal(SubForm.TYPE_EXPLORE_GROUP, group.type_);
			// Departure, members, start point.
			Play.Key(UP);
			// With no members chosen, the departure row answers with a message instead of leaving.
			Play.Key(Canvas.SELECT);
			Shows("隊員を選択してください");
			Answer();
			Play.Key(UP);
			Play.Key(Canvas.SELECT);
			Assert.Equal(SubForm.TYPE_EXPLORE_MEMBER, Top().type_);
			// The first resident in the member list is picked, and SOFT2 closes the list; the
			// group form keeps that index in list2_.
			int member = Top().list1_[0];
			Play.Key(Canvas.SELECT);
			Play.Key(Canvas.SOFT2);
			Play.Frames(1);
			Assert.Equal(new[] { member }, group.list2_);
			Play.Key(UP);
			Play.Key(Canvas.SELECT);
			Assert.Equal(SubForm.TYPE_EXPLORE_DESCENT, Top().type_);
			Play.Key(DOWN);
			Play.Key(Canvas.SELECT);
			Play.Frames(1);
			Shows("最初から探索を開始");
			// Money is read just before departure, so the charge can be checked as exactly the one
			// member's GetExploreCost.
			long money = ap.save_.lngs[0];
			Play.Key(UP);
			Play.Key(Canvas.SELECT);
			Play.Frames(2);
			Assert.IsType<GameForm>(FormManager.GetInstance().GetTopForm());
			DispatchTeam team = (DispatchTeam)ap.dispatchTeam_.FirstElement();
			// Starting from the beginning zeroes the team's progress, even though the explore
			// record stood at half.
			Assert.Equal(0, team.exploreProgress_);
			Assert.Equal(AppData.EXPLORER_STATE.EXPLORING, ap.characters_[member].state_);
			Assert.Equal(money - ap.characters_[member].GetExploreCost(), ap.save_.lngs[0]);
		}

		[Fact]
		public void RecruitedResidentJoinsTheTeamAndComesHome()
		{
			AppData ap = StartGame();
			PlanetData planet = ap.planetData_[0];
			ExploreData ex = ap.SearchExploreData(0, planet.id_), child = null;
			// Steps through children_ from index 0 until one has a resident (chara_ not -1); that
			// child's event is the recruiting one.
			for (int i = 0; child == null || child.chara_ == -1; i++) child = (ExploreData)ex.children_.ElementAt(i);
			// A team of character 1 leaves from point 0, so ExecuteExploreEvent has a team to add
			// the recruit to.
			ap.StartPlanetExplorer(planet, new[] { 1 }, 0);
			DispatchTeam team = (DispatchTeam)ap.dispatchTeam_.FirstElement();
			Character c = ap.characters_[child.chara_];
			// Culture points are set to exactly the invite cost, so recruiting must spend them
			// down to 0.
			ap.save_.ints[AppData.SAVEI_CULTURE_POINT] = c.inviteCulturePoint_;
			ap.frmGame_.ExecuteExploreEvent(child, team);
			Assert.Equal(SubForm.TYPE_CANVASS_RESIDENT, Read().type_);
			Play.Key(Canvas.SELECT);
			Answer();
			Assert.Equal(0, ap.save_.ints[AppData.SAVEI_CULTURE_POINT]);
			Assert.Equal(1, child.executeCount_);
			Assert.Equal(2, team.member_.Size());
			// Run answers messages while the team moves; after 40 steps the team must be returning
			// and the recruit counted as a resident.
			Run(40);
			Assert.Equal(DispatchTeam.MODE_RETURN, team.mode_);
			Assert.True(c.CheckResident());
		}

		[Fact]
		public void PlantChangeSetsTheChosenItem()
		{
			AppData ap = StartGame();
			// The first chip in model table 9 is shown in a build-info form pushed by hand instead
			// of through a map tap.
			MapChip farm = (MapChip)ap.map_.modelTable_[9].FirstElement();
			SubForm info = new SubForm(SubForm.TYPE_BUILD_INFO);
			info.mapchip_ = farm;
			ap.frmGame_.Push(info);
			Play.Key(Canvas.SELECT);
			SubForm plants = Top();
			Assert.Equal(SubForm.TYPE_PLANT_CHANGE, plants.type_);
			Play.Key(UP);
			// After UP, the touch value under 0x20000 is the cursor row, and list1_ maps it to the
			// item id the farm must then plant.
			int item = plants.list1_[plants.GetTouchValue(0x20000, 0)];
			Play.Key(Canvas.SELECT);
			// Choosing closes the list and returns to the same info form.
			Assert.Same(info, Top());
			Assert.Equal(item, farm.GetPlantItem());
		}

		[Fact]
		public void SortMenuOrdersTheResidentList()
		{
			AppData ap = StartGame();
			// Character 2 gets 50 more hp_ than character 1, so the hp sort has a strict order to
			// check.
			ap.characters_[2].hp_ = ap.characters_[1].hp_ + 50;
			ap.ExecuteScript(new[] { new[] { 15, 2 } }, false, null);
			// Clears whatever talk the script leaves on top before the menu opens.
			Read();
			SubForm list = Open(2, 0);
			// SOFT1 on the resident list opens the sort menu.
			Play.Key(Canvas.SOFT1);
			Assert.Equal(SubForm.TYPE_SORT_MENU, Top().type_);
			// 体力: the most first, and again the least first.
			Pick(1);
			// Both orders are read straight from list.list1_; SELECT on the same row again
			// reverses the sort.
			Assert.True(ap.characters_[list.list1_[0]].GetHP() > ap.characters_[list.list1_[1]].GetHP());
			Play.Key(Canvas.SELECT);
			Assert.True(ap.characters_[list.list1_[0]].GetHP() < ap.characters_[list.list1_[1]].GetHP());
			// SOFT2 closes the sort menu and leaves the same list form on top.
			Play.Key(Canvas.SOFT2);
			Assert.Same(list, Top());
		}

		[Fact]
		public void ReportsTurnPagesAndPlanetInfoShowsTheUpkeep()
		{
			StartGame();
			Open(4, 1);
			// RIGHT turns the report to its second of three pages.
			Play.Key(RIGHT);
			Shows("収支報告(月間) 2/3");
			Play.Key(Canvas.SOFT2);
			SubForm info = Open(4, 0);
			// SELECT on planet info opens the upkeep details, and SOFT2 returns to the same info
			// form.
			Play.Key(Canvas.SELECT);
			Assert.Equal(SubForm.TYPE_UPKEEP, Top().type_);
			Shows("維持費の詳細");
			Play.Key(Canvas.SOFT2);
			Assert.Same(info, Top());
		}

		[Fact]
		public void TalkAmountInManyenKeepsTheTextAround()
		{
			AppData ap = StartGame();
			// The tag around 1200 must turn into 1,200万円 with the words before and after it kept;
			// the frame and SELECT bring the whole text up at once.
			ap.frmGame_.Push(SubForm.MakeTalkForm(0, "寄付は<MANYEN>1200</MANYEN>です", null));
			Play.Frames(1);
			Play.Key(Canvas.SELECT);
			Shows("寄付は1,200万円です");
		}
	}
}
