/*
 * Checks the map and human model directly on a new game's AppData, without the menus. It covers
 * routes over road cells, building and destructing chips, saving and reading humans with the map,
 * and damage in a fight. NewMap starts the program up to the title and calls AppData.NewGame.
 * Resident and Fighter then add humans by hand to ap.humans_, or to the soldier and enemy lists
 * and forces, which the model code reads from there.
 */
using System.Collections.Generic;
using form;
using game;
using java.io;
using main;
using Xunit;

namespace Game.Tests
{
	[Collection("game")]
	public class ModelTests
	{
		/// <summary>
		/// Model ids given to Map.Build and used as indexes into modelTable_; RESIDENCE is passed
		/// to GetMapChips.
		/// </summary>
		private const int HOUSE = 7, ROAD = 6, FARM = 9, GRASS = 1, RESIDENCE = 32768;

		// A new play: the map from the shipped blocks.txt, as NewGame builds it.
		private static AppData NewMap()
		{
			Play.Start();
			Assert.NotNull(Play.Until<TitleForm>());
			AppData ap = AppData.GetInstance();
			ap.NewGame(0, "Terra");
			return ap;
		}

		private static Human Resident(AppData ap, int xi, int yi)
		{
			// Built with the same constructor Fighter uses, here with 2 and 4, and placed on the
			// centre pixel of cell (xi, yi).
			Human h = new Human(2, 4);
			int[] c = ap.GetCellCenter(xi, yi);
			h.x_ = c[0];
			h.y_ = c[1];
			ap.humans_.AddElement(h);
			return h;
		}

		[Fact]
		public void ResidentWalksTheRoadAndNotWithoutOne()
		{
			AppData ap = NewMap();
			Map map = ap.map_;
			// A hidden corner of the shipped map (block 3,0): house, three road cells, farm.
			MapChip house = map.Build(HOUSE, 9, 0, true);
			// Road on (9,1), (10,1) and (11,1) joins the house at (9,0) to the farm at (11,2).
			for (int x = 9; x <= 11; x++)
			{
				map.Build(ROAD, x, 1, true);
			}
			map.Build(FARM, 11, 2, true);
			Human h = Resident(ap, 9, 0);
			h.home_ = house;
			int[] farm = ap.GetCellCenter(11, 2);
			h.AddCommandMoveRoute(farm, h.GetMoveSpeed(), 0);
			HashSet<(int, int)> cells = new HashSet<(int, int)>();
			// At most 500 updates, stopping once the human stands on the farm's centre; after each
			// update the cell under it is recorded.
			for (int i = 0; i < 500 && (h.x_ != farm[0] || h.y_ != farm[1]); i++)
			{
				h.Update(0);
				int[] c = ap.GetCellLocation((int)h.x_, (int)h.y_);
				cells.Add((c[0], c[1]));
			}
			Assert.Equal(farm[0], h.x_);
			Assert.Equal(farm[1], h.y_);
			// Every visited cell must be on the house, road and farm chain, and (10,1) must have
			// been crossed, so the walk kept to the road.
			Assert.Subset(new HashSet<(int, int)> { (9, 0), (9, 1), (10, 1), (11, 1), (11, 2) }, cells);
			Assert.Contains((10, 1), cells);

			// Without the middle road no route joins the farm to the house: the order is dropped.
			map.Destruct(map.mapchips_[1][10]);
			// With (10,1) gone, the farm's route map gives an int.MaxValue node cost at cell
			// (9,1), taken as unreachable; mapchips_ and the route map are indexed by y first.
			Assert.Equal(int.MaxValue, map.GetRouteMap(11, 2)[1][9][AppData.NODE_COST]);
			h.ReturnHome(false);
			for (int i = 0; i < 50; i++)
			{
				h.Update(0);
			}
			// ReturnHome finds no route, so after 50 updates the human is still on the farm.
			Assert.Equal(farm[0], h.x_);
			Assert.Equal(farm[1], h.y_);
			Assert.NotEqual(8, h.state_);
		}

		[Fact]
		public void BuiltChipIsListedUntilDestructed()
		{
			AppData ap = NewMap();
			Map map = ap.map_;
			MapChip chip = map.mapchips_[0][0];
			Assert.Equal(GRASS, chip.GetModelId());
			// As the build mode does: the land goes under the building.
			chip.underStack_.InsertElementAt(new short[] { (short)chip.GetModelId(), (short)chip.GetFrame() }, 0);
			// Building with false returns the same chip, now under construction, moved from the
			// GRASS table to HOUSE's and found among the RESIDENCE chips.
			Assert.Same(chip, map.Build(HOUSE, 0, 0, false));
			Assert.True(chip.IsConstructing());
			Assert.NotEqual(-1, map.modelTable_[HOUSE].IndexOf(chip));
			Assert.Contains(chip, map.GetMapChips(RESIDENCE));
			Assert.Equal(-1, map.modelTable_[GRASS].IndexOf(chip));
			Assert.True(map.findMapChips_[0][0]);

			map.Destruct(chip);
			Assert.Equal(GRASS, chip.GetModelId());
			Assert.Equal(0, chip.underStack_.Size());
			Assert.Equal(-1, map.modelTable_[HOUSE].IndexOf(chip));
			Assert.DoesNotContain(chip, map.GetMapChips(RESIDENCE));
			Assert.NotEqual(-1, map.modelTable_[GRASS].IndexOf(chip));
		}

		[Fact]
		public void MapWithHumansReadsBackEqual()
		{
			AppData ap = NewMap();
			Map map = ap.map_;
			MapChip house = map.Build(HOUSE, 2, 0, true);
			MapChip farm = map.mapchips_[5][0];
			// A second house is left under construction at (2,1), which is read back as
			// mapchips_[1][2].
			map.Build(HOUSE, 2, 1, false);
			farm.GetStocks()[0] = 3;
			Human h = Resident(ap, 1, 2);
			h.home_ = house;
			// Both links are set by hand, and the read-back must rebuild them as references to the
			// new map's chips.
			house.humans_.AddElement(h);
			h.workshop_ = farm;
			h.AddCommandWait(5);
			h.AddCommandMoveRoute(ap.GetCellCenter(0, 5), h.GetMoveSpeed(), 0);

			OutputStream os = new OutputStream();
			// Humans are written before the map and read back in that same order from one stream.
			ap.SerializeHumans(os, ap.humans_);
			map.Serialize(os);
			byte[] saved = os.ToByteArray();
			InputStream s = new InputStream(saved);
			ap.humans_ = ap.DeserializeHumans(s);
			Map read = new Map();
			read.Deserialize(s);

			Assert.Same(read, ap.map_);
			// Two humans: the one the new game placed and the one added here, at index 1.
			Assert.Equal(2, ap.humans_.Size());
			Human h2 = (Human)ap.humans_.ElementAt(1);
			Assert.Same(read.mapchips_[0][2], h2.home_);
			Assert.Same(h2, read.mapchips_[0][2].humans_.FirstElement());
			Assert.Same(read.mapchips_[5][0], h2.workshop_);
			Assert.Equal(3, read.mapchips_[5][0].GetStock(0));
			Assert.True(read.mapchips_[1][2].IsConstructing());
			Assert.Equal(map.GetBlockName(1), read.GetBlockName(1));
			os = new OutputStream();
			ap.SerializeHumans(os, ap.humans_);
			read.Serialize(os);
			// Writing the read state again must give identical bytes, so a round trip neither
			// loses nor changes anything.
			Assert.Equal(saved, os.ToByteArray());
		}

		[Fact]
		public void DamageLowersHpAndTheBeatenEscape()
		{
			AppData ap = NewMap();
			Human soldier = Fighter(ap, 0, 1), enemy = Fighter(ap, 1, 19);
			int hp = enemy.hp_;
			enemy.Damage(50, soldier);			// defence 20% takes its share
			// Fifty less a fifth is 40, the drop the check expects.
			Assert.Equal(hp - 40, enemy.hp_);
			soldier.Damage(0, enemy);			// at least 1
			Assert.Equal(soldier.GetCharacter().GetHP() - 1, soldier.hp_);
			Assert.False(soldier.escape_);

			Force force = enemy.force_;
			// Hp stops at 0. The beaten enemy escapes, leaves its force and both enemy lists, and
			// one kill is counted.
			enemy.Damage(1000, soldier);
			Assert.Equal(0, enemy.hp_);
			Assert.True(enemy.escape_);
			Assert.Null(enemy.force_);
			Assert.Equal(0, force.humans_.Size());
			Assert.Equal(0, ap.enemyForce_.Size());
			Assert.Equal(0, ap.enemies_.Size());
			Assert.Equal(1, ap.killCount_);
			float x = enemy.x_;
			// x_ is read before the update, so the step can be checked as +2.
			enemy.Update(0);
			Assert.Equal(x + 2, enemy.x_);			// runs back to its side
			Assert.Equal(1, ap.soldiers_.Size());
		}

		private static Human Fighter(AppData ap, int side, int chara)
		{
			Human h = new Human(side, chara);
			Force f = new Force();
			f.type_ = side;
			f.xi_ = 0;
			f.yi_ = 0;
			f.humans_.AddElement(h);
			// Positions are set after the human is in the force at cell (0,0).
			f.InitPosition();
			h.force_ = f;
			(side == 0 ? ap.soldierForce_ : ap.enemyForce_).AddElement(f);
			(side == 0 ? ap.soldiers_ : ap.enemies_).AddElement(h);
			return h;
		}
	}
}
