/*
 * Tests battles by driving the game through Play, with frames, keys, taps and touches. Each test
 * starts a new game and clears its opening talks. It then sends アキラ (character 1) and any extra
 * residents to the ruins and opens the formation screen through a queued battle command. Most
 * tests then fight and check the form state, recorded events, HP, captures and character states.
 * Close and Answer are the dialog helpers the other steps rely on: Close answers forms until a
 * stopping point, and Answer confirms or declines one dialog and then calls Close.
 */
using System;
using bririlin.unity.ui;
using form;
using game;
using main;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// xUnit runs classes of one collection one after another, never in parallel, which these tests
	/// need because they share the AppData and FormManager singletons.
	/// </summary>
	[Collection("game")]
	public class BattleTests
	{
		// A new game, its opening talks read.
		private static AppData StartGame()
		{
			Play.NewGame();
			Close();
			return AppData.GetInstance();
		}

		// Answers the talks (declines a canvass) until the game form or one of its dialogs is on top.
		private static void Close()
		{
			// The 300-round cap keeps a stuck form from hanging the run; Close then returns
			// without failing, and the caller's next assertion reports the problem.
			for (int i = 0; i < 300; i++)
			{
				object top = FormManager.GetInstance().GetTopForm();
				// A SubForm whose dialogId_ is above DLGID_CANVASS is a stopping point the test
				// answers itself; any other form is answered here.
				if (top is GameForm || top is SubForm d && d.dialogId_ > GameForm.DLGID_CANVASS) return;
				// Only the resident canvass gets SOFT2, which declines it; every other talk is
				// advanced with SELECT.
				Play.Key(top is SubForm s && s.type_ == SubForm.TYPE_CANVASS_RESIDENT ? Canvas.SOFT2 : Canvas.SELECT);
				Play.Frames(2);
			}
		}

		private static void Answer(bool yes)
		{
			// The dialog gets 12 frames before any key is sent.
			Play.Frames(12);
			// 1 << 18 is the RIGHT bit (LanguageRankDebugTests names it so); here it moves the
			// choice from yes to no before SELECT confirms.
			if (!yes) Play.Key(1 << 18);
			Play.Key(Canvas.SELECT);
			Play.Frames(1);
			Close();
		}

		// アキラ and the given characters (made residents) go to the ruins; the ruins' battle event
		// queues script command 4 as its opcode 20 does, which opens the formation.
		private static GameForm Formation(AppData ap, int field, params int[] more)
		{
			// Example: Formation(ap, 0, 3) builds team {1, 3}, with アキラ always first.
			int[] team = new int[more.Length + 1];
			team[0] = 1;
			more.CopyTo(team, 1);
			foreach (int c in more) ap.ExecuteScript(new[] { new[] { 15, c } }, false, null);
			ap.StartMapChipExplorer(7, 1, team, 0L);
			Close();
			// 74 is the exploreData_ entry whose executeCount_ the win and loss tests check
			// afterwards.
			ap.frmGame_.AddCommandBattle(field, 74);
			Play.Frames(2);
			Close();
			Assert.Equal(GameForm.STATE_RANKS_EDIT, ap.frmGame_.state_);
			Assert.Contains("戦闘開始", Play.Screen());
			return ap.frmGame_;
		}

		// "戦闘開始" selected and pressed, yes, then the fade.
		private static void Fight(GameForm gf)
		{
			Play.Tap(200, 165);
			Play.Tap(200, 165);
			Answer(true);
			// 25 frames cover the fade before STATE_BATTLE is checked.
			Play.Frames(25);
			Assert.Equal(GameForm.STATE_BATTLE, gf.state_);
		}

		[Fact]
		public void WonBattleAppliesTheResultAndAsksToExploreOn()
		{
			AppData ap = StartGame();
			GameForm gf = Formation(ap, 0);
			Fight(gf);
			string log = "";
			// The loop gathers every frame's screen so a message drawn in any single frame still
			// counts; 3000 frames caps a battle that never ends.
			for (int i = 0; i < 3000 && gf.state_ == GameForm.STATE_BATTLE; i++)
			{
				Play.Frames(1);
				log += Play.Screen();
			}
			Assert.Contains("アキラの攻撃強化!", log);
			Assert.Contains("は倒れた", log);
			Assert.Equal(GameForm.STATE_MAIN, gf.state_);
			// After the battle, humans_ is the very object held in backup_.
			Assert.Same(gf.backup_, ap.humans_);
			// The range means アキラ took damage but survived: between 1 and one below the
			// character's full HP.
			Assert.InRange(ap.SearchHuman(1).hp_, 1, ap.characters_[1].GetHP() - 1);
			Assert.Equal(1, ap.exploreData_[74].executeCount_);
			Assert.Equal(30, ap.save_.ints[AppData.SAVEI_CULTURE_POINT]);
			Assert.True(ap.CheckAlreadyEvent(AppData.EVENT_BATTLE_WIN));
			Close();
			Assert.Equal(GameForm.DLGID_EXPLORE_CONTINUE, ((SubForm)FormManager.GetInstance().GetTopForm()).dialogId_);
			Answer(false);
			Assert.True(ap.CheckAlreadyEvent(AppData.EVENT_EXPLORE_BREAK));
			// LostBattleSendsTheTeamHome and EscapeLeavesTheBattle expect the same character state
			// 3 at their end.
			Assert.Equal(3, ap.characters_[1].state_);
		}

		// 捕獲スーツ (capture 1, developable from the start) on アキラ against the wild field's small enemies.
		[Fact]
		public void CaptureArmourCatchesOneSmallEnemyThatJoinsOnReturn()
		{
			AppData ap = StartGame();
			ap.characters_[1].armor_ = 42;
			GameForm gf = Formation(ap, 6);
			// Checks that armour 42 is already among the developed equipment in a new game.
			Assert.True(ap.makeEquips_[42]);
			Fight(gf);
			for (int i = 0; i < 3000 && gf.state_ == GameForm.STATE_BATTLE; i++) Play.Frames(1);
			DispatchTeam team = ap.SearchDispatchTeamMember(1);
			Assert.Equal(1, team.captures_.Size());
			// captures_ holds the caught character ids boxed as JInteger.
			int caught = ((java.lang.JInteger)team.captures_.ElementAt(0)).IntValue();
			Close();
			Answer(false);
			// An empty dispatchTeam_ means the team is back, which is when the capture becomes a
			// resident.
			for (int i = 0; i < 3000 && ap.dispatchTeam_.Size() > 0; i++) Play.Frames(1);
			Assert.True(ap.characters_[caught].CheckResident());
			Assert.NotNull(ap.SearchHuman(caught));
		}

		[Fact]
		public void SmallOnlyCaptureArmourLeavesBigEnemies()
		{
			AppData ap = StartGame();
			ap.characters_[1].armor_ = 42;
			// The test relies on size_ 1 making these two enemies big, so the small-only armour
			// wins the battle yet catches nothing.
			ap.characters_[18].size_ = 1;
			ap.characters_[21].size_ = 1;
			GameForm gf = Formation(ap, 6);
			Fight(gf);
			for (int i = 0; i < 3000 && gf.state_ == GameForm.STATE_BATTLE; i++) Play.Frames(1);
			Assert.True(ap.CheckAlreadyEvent(AppData.EVENT_BATTLE_WIN));
			Assert.Equal(0, ap.SearchDispatchTeamMember(1).captures_.Size());
		}

		[Fact]
		public void LostBattleSendsTheTeamHome()
		{
			AppData ap = StartGame();
			GameForm gf = Formation(ap, 2);
			Fight(gf);
			for (int i = 0; i < 3000 && gf.state_ == GameForm.STATE_BATTLE; i++) Play.Frames(1);
			Assert.Equal(GameForm.STATE_MAIN, gf.state_);
			Assert.Equal(0, ap.SearchHuman(1).hp_);
			// A lost battle leaves the explore entry's count at 0, where the won battle raised it
			// to 1.
			Assert.Equal(0, ap.exploreData_[74].executeCount_);
			Assert.True(ap.CheckAlreadyEvent(AppData.EVENT_BATTLE_LOSE));
			Assert.Equal(3, ap.characters_[1].state_);
		}

		[Fact]
		public void EscapeLeavesTheBattle()
		{
			AppData ap = StartGame();
			GameForm gf = Formation(ap, 0);
			Fight(gf);
			// SOFT2 during the fight asks to retreat, and the confirm dialog is given 12 frames to
			// show its text.
			Play.Key(Canvas.SOFT2);
			Play.Frames(12);
			Assert.Contains("戦闘から退却します", Play.Screen());
			Answer(true);
			for (int i = 0; i < 100 && gf.state_ == GameForm.STATE_BATTLE; i++) Play.Frames(1);
			Assert.Equal(GameForm.STATE_MAIN, gf.state_);
			Assert.True(ap.CheckAlreadyEvent(AppData.EVENT_ESCAPE));
			Assert.Null(ap.resBattle_);
			Assert.Equal(3, ap.characters_[1].state_);
		}

		[Fact]
		public void TapSelectsACellAndDragSwapsTwoFighters()
		{
			AppData ap = StartGame();
			GameForm gf = Formation(ap, 0, 3);
			Human front = gf.ranksEdit_[0][0], second = gf.ranksEdit_[0][1];
			Assert.NotNull(second);
			// The point is on row 0's front cell, and a tap 50 px left selects column 1. Example:
			// with 2 rows, x is 195 and the tap lands at 145.
			int x = 175 + gf.ranksEdit_.Length * 10, y = GameForm.BATTLE_OFS_Y - 15;
			Play.Tap(x - 50, y);
			Assert.Equal(1, gf.ranksEditX_);
			GameView v = GameView.GetInstance();
			v.TouchDown(x, y);
			// Moving the touch while it is down turns a tap into a drag and enters
			// STATE_RANKS_CHANGE; releasing it and one frame carry out the swap.
			v.TouchMove(x - 50, y);
			Assert.Equal(GameForm.STATE_RANKS_CHANGE, gf.state_);
			v.TouchUp(x - 50, y);
			Play.Frames(1);
			Assert.Equal(GameForm.STATE_RANKS_EDIT, gf.state_);
			Assert.Same(second, gf.ranksEdit_[0][0]);
			Assert.Same(front, gf.ranksEdit_[0][1]);
		}

		[Fact]
		public void AutoFormationRestoresTheGridAndEnemiesFaceTheRows()
		{
			AppData ap = StartGame();
			GameForm gf = Formation(ap, 1, 3, 4, 5, 6);
			// ConvertAll with Clone copies the outer array and each row, so later edits to
			// ranksEdit_ leave this snapshot alone.
			Human[][] auto = Array.ConvertAll(gf.ranksEdit_, r => (Human[])r.Clone());
			Assert.Equal(2, auto.Length);
			// Five fighters are アキラ and residents 3 to 6, laid out over the two rows.
			Assert.Equal(5, Array.FindAll(auto[0], h => h != null).Length + Array.FindAll(auto[1], h => h != null).Length);
			int x = 175 + auto.Length * 10, y = GameForm.BATTLE_OFS_Y - 15;
			GameView v = GameView.GetInstance();
			v.TouchDown(x, y);
			v.TouchMove(x - 150, y);
			v.TouchUp(x - 150, y);
			Play.Frames(1);
			// A 150 px drag moves the front fighter away and leaves its cell empty.
			Assert.Null(gf.ranksEdit_[0][0]);
			Play.Key(Canvas.SOFT1);
			// SOFT1 puts back the automatic layout, compared element by element with the snapshot.
			Assert.Equal(auto, gf.ranksEdit_);
			Play.Key(Canvas.SOFT2);
			Assert.Equal(GameForm.STATE_RANKS_ENEMY, gf.state_);
			Assert.Equal(3, ap.enemies_.Size());
			Assert.Equal(2, gf.ranksEnemy_.Length);
			Assert.Equal(3, Array.FindAll(gf.ranksEnemy_[0], h => h != null).Length + Array.FindAll(gf.ranksEnemy_[1], h => h != null).Length);
		}

		[Fact]
		public void ExplorationTeamGoesOutAndComesBack()
		{
			AppData ap = StartGame();
			// Block (3,0) must not already show 2, so the final assertion proves the exploration
			// changed it.
			Assert.NotEqual(2, ap.map_.GetBlockInfo(3, 0));
			ap.StartBlockExplorer(1, 0, new[] { 1 }, 0L);
			for (int i = 0; i < 1000 && ap.dispatchTeam_.Size() > 0; i++)
			{
				// Close answers the return talks that arrive while the team is out.
				Close();
				Play.Frames(1);
			}
			Assert.Equal(0, ap.dispatchTeam_.Size());
			Assert.Equal(2, ap.map_.GetBlockInfo(3, 0));
			Assert.True(ap.CheckAlreadyEvent(AppData.EVENT_RESEARCH_RETURN1));
			Assert.Equal(3, ap.characters_[1].state_);
			Assert.NotEqual(13, ap.SearchHuman(1).state_);
		}
	}
}
