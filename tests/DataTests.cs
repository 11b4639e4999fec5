/*
 * Checks three things: that tab-separated table lines fill their data objects, that AdjustDataList
 * places entries by id, and that a boot with the shipped tables reaches the title screen. In each
 * line, cells split on tabs; inside a cell, ';' separates commands and ',' separates numbers.
 */
using data;
using form;
using main;
using Xunit;

namespace Game.Tests
{
	[Collection("game")]
	public class DataTests
	{
		[Fact]
		public void TableLinesFillTheirObjects()
		{
			// Columns with negative ints, int lists, a script, empty list and script cells.
			ChipModel chip = new ChipModel(7, "研究所\t2\t5\t18\t-1\t3\t0\t-4\t300\t10\t30\t80\t0\t2\t-1\t-1\t-1\t150,2\t\t0,100;1,120\t\t調べる\t2148");
			Assert.Equal(new object[] { 7, "研究所", 2, -1, -4, 300, 80, -1, "調べる", 2148 },
				new object[] { chip.id_, chip.name_, chip.category_, chip.frame_, chip.centerOffsetY_, chip.price_, chip.buildTime_, chip.parentMapChip_, chip.explain_, chip.flag_ });
			Assert.Equal(new[] { 150, 2 }, chip.data_);
			// An empty cell gives an empty array rather than null, since xUnit's Assert.Empty
			// rejects null.
			Assert.Empty(chip.mining_);
			// "0,100;1,120" becomes two commands of two numbers each.
			Assert.Equal(new[] { new[] { 0, 100 }, new[] { 1, 120 } }, chip.findScript_);
			Assert.Empty(chip.removalTermScript_);
			// 2148 is 2048 + 100, so bit 2048 is set in flag_.
			Assert.True(chip.Check(2048));

			// A list of pairs written as a script; an empty explanation stays an empty string.
			ItemData item = new ItemData(3, "鉄\t1\t4\t30\t5\t0\t500\t20\t2,8\t0,2;1,1\t\t\t0");
			// Pairs in a script-shaped cell parse as a list of int lists.
			Assert.Equal(new[] { new[] { 0, 2 }, new[] { 1, 1 } }, item.materials_);
			Assert.Equal(new[] { 2, 8 }, item.data_);
			Assert.Empty(item.execsScript_);
			Assert.Equal("", item.explain_);

			// Lines that carry their own id.
			EventData ev = new EventData("130\t0,500;1,131");
			// The id comes from the first cell, since these constructors take no id argument.
			Assert.Equal(130, ev.id_);
			Assert.Equal(new[] { new[] { 0, 500 }, new[] { 1, 131 } }, ev.execsScript_);
			SkillData skill = new SkillData("2\t猛攻\t2\t400\t1\t長く上がる");
			Assert.Equal(new object[] { 2, "猛攻", 400, "長く上がる" }, new object[] { skill.id_, skill.name_, skill.time_, skill.explain_ });

			// An empty last cell and an empty first cell.
			PlanetData planet = new PlanetData(1, "ミント星\t1\t1\t-1\t25\t-1\t-1\t400\t2\t100\t");
			// The trailing tab makes an empty last cell, which leaves rescueScript_ empty.
			Assert.Equal(new object[] { "ミント星", -1, 25, 400, 100 }, new object[] { planet.name_, planet.crew_, planet.vehicle_, planet.touristInterval_, planet.friendshipMax_ });
			Assert.Empty(planet.rescueScript_);
			BattleFieldData field = new BattleFieldData(0, "\t草原\t300\t1\t18,21");
			// The leading tab leaves the first cell empty, and name_ keeps it as "".
			Assert.Equal("", field.name_);
			Assert.Equal(new[] { 18, 21 }, field.enemies_);
			Assert.Equal(1, field.flag_);

			Character chara = new Character(2, "ハルカ\t0\t2\t1\t0\t3\t90\t12\t10\t14\t0\t5\t20\t1\t-1\t-1\t1\t-1\t0\t-1\t0\t9");
			Assert.Equal(new object[] { "ハルカ", 3, 90, 14, 5, -1, 1, 9 },
				new object[] { chara.name_, chara.level_, chara.hp_, chara.explorePower_, chara.baseDefense_, chara.weapon_, chara.skill_, chara.flag_ });
			Assert.Equal(-1, chara.learningSkill_);

			ExploreData ex = new ExploreData(4, "3\t-1\t0\t1\t0\t100\t親交\t-1\t0\t0\t1,2\t\t\t\t\t18,20;1,103\t\t\t6");
			// type_ -1 makes this entry one that hangs under the entry before it, as the boot test
			// checks on the shipped data.
			Assert.Equal(new object[] { -1, 100, "親交" }, new object[] { ex.type_, ex.research_, ex.name_ });
			Assert.Equal(new[] { 1, 2 }, ex.timing_);
			Assert.Empty(ex.startScript_);
			Assert.Equal(new[] { new[] { 18, 20 }, new[] { 1, 103 } }, ex.successScript_);
			Assert.Empty(ex.battleWinScript_);
			Assert.True(ex.Check(ExploreData.FLAG_BATTLE));
		}

		[Fact]
		public void AdjustDataListIndexesById()
		{
			AppData ap = AppData.GetInstance();
			EventData a = new EventData("102\t0,1"), b = new EventData("100\t0,2"), c = new EventData("102\t0,3");
			// The result has length 103, one past the highest id 102. Ids without an entry stay
			// null, the element type stays EventData[], and the second id 102 replaces the first.
			BaseData[] list = ap.AdjustDataList(new EventData[] { a, b, c }, 4);
			Assert.IsType<EventData[]>(list);
			Assert.Equal(103, list.Length);
			Assert.Same(b, list[100]);
			Assert.Null(list[101]);
			Assert.Same(c, list[102]);	// a later duplicate wins
		}

		[Fact]
		public void BootLoadsTheShippedDataAndReachesTheTitle()
		{
			Play.Start();
			// Until waits for a TitleForm to come up; null would mean it never did.
			Assert.NotNull(Play.Until<TitleForm>());
			Play.Frames(2);
			string screen = Play.Screen();
			Assert.Contains("スタート", screen);
			Assert.Contains("Lite版", screen);
			AppData ap = AppData.GetInstance();
			for (int id = 100; id <= 186; id++)
			{
				// Events 100 to 186 each sit at the index of their own id.
				Assert.Equal(id, ap.eventData_[id].id_);
			}
			for (int i = 0; i < ap.chipModels_.Length; i++)
			{
				Assert.Equal(i, ap.chipModels_[i].id_);
			}
			Assert.NotEmpty(AppData.talks_);
			Assert.NotNull(ap.resCom_.seb[0]);
			// Explore lines of type -1 hang under the entry before them.
			Assert.All(ap.exploreTree_, e => Assert.NotEqual(-1, e.type_));
			Assert.Same(ap.exploreData_[0], ap.exploreData_[1].parent_);
			Assert.Equal(0, ap.exploreData_[0].children_.IndexOf(ap.exploreData_[1]));
		}
	}
}
