/*
 * Tests, from the title screen or a fresh game, the language switch and quitting. It also covers
 * the links that print "[browser]" and an address, the trial's end, the ranking screen, and the
 * debug form's money and bonus rows. Title boots the program and gives the title screen 30 frames,
 * and Game names a new game "Terra" and presses select until the game form is on top. Printed
 * captures what an action writes to the console. A false from Play.Frames is taken to mean the
 * program has ended.
 */
using System;
using System.IO;
using bririlin.common.cfg;
using bririlin.unity.ui;
using bririlin.unity.util;
using form;
using main;
using Xunit;

namespace Game.Tests
{
	[Collection("game")]
	public class LanguageRankDebugTests
	{
		/// <summary>
		/// Direction key bits passed to Play.Key; RIGHT is the same bit BattleTests uses to pick
		/// "no".
		/// </summary>
		private const int UP = 1 << 17, DOWN = 1 << 19, RIGHT = 1 << 18;

		private static void Title()
		{
			Play.Start();
			Assert.NotNull(Play.Until<TitleForm>());
			Play.Frames(30);
		}

		private static object Top()
		{
			return FormManager.GetInstance().GetTopForm();
		}

		// What the program printed (the browser is outside: it prints the address).
		private static string Printed(Action a)
		{
			TextWriter old = Console.Out;
			StringWriter w = new StringWriter();
			Console.SetOut(w);
			// Restoring in finally keeps a failing action from leaving Console.Out redirected for
			// later tests.
			try { a(); } finally { Console.SetOut(old); }
			return w.ToString();
		}

		private static void Keys(int bits, int n)
		{
			for (int i = 0; i < n; i++) Play.Key(bits);
		}

		// A new game from the title, through its opening messages to the game's main screen.
		private static AppData Game()
		{
			Play.NewGame("Terra");
			Play.Frames(3);
			// Up to 40 presses, 15 frames apart, get through the opening messages.
			for (int i = 0; i < 40 && !(Top() is GameForm); i++)
			{
				Play.Key(Canvas.SELECT);
				Play.Frames(15);
			}
			Assert.IsType<GameForm>(Top());
			return AppData.GetInstance();
		}

		[Fact]
		public void LanguageButtonRebootsTheTitleInTheOtherLanguageAndBack()
		{
			try
			{
				Title();
				// The tap at (200, 24) hits the language button, which goes through BootForm, so
				// the title is rebooted in the other language.
				Play.Tap(200, 24);
				Assert.IsType<BootForm>(Top());
				Assert.NotNull(Play.Until<TitleForm>());
				Play.Frames(30);
				Assert.False(MyFormBase.Jp());
				Play.Key(Canvas.SELECT);
				Play.Frames(10);
				Assert.Contains("Save slot", Play.Screen());
				Assert.DoesNotContain("セーブスロット", Play.Screen());
				Play.Key(Canvas.SOFT2);
				Play.Frames(10);
				Play.Tap(200, 24);
				Assert.NotNull(Play.Until<TitleForm>());
				Play.Frames(30);
				Assert.True(Language.Japanese());
				Play.Key(Canvas.SELECT);
				Play.Frames(10);
				Assert.Contains("セーブスロット", Play.Screen());
			}
			finally
			{
				// Japanese is put back even when an assertion fails, so later tests in the
				// collection read Japanese text.
				Language.SetJapanese(true);
			}
		}

		[Fact]
		public void QuitConfirmedEndsTheProgram()
		{
			Title();
			Play.Key(Canvas.SOFT2);
			Assert.IsType<SubForm>(Top());
			Play.Frames(30);
			Assert.Contains("ゲームを終了します", Play.Screen());
			Play.Key(Canvas.SELECT);
			// False from Frames shows the program has stopped.
			Assert.False(Play.Frames(3));
		}

		[Fact]
		public void SiteLabelPrintsTheSiteAddress()
		{
			Title();
			// SOFT1 on the title prints the site address with the "[browser]" prefix, and the
			// title stays on top.
			Assert.Contains("[browser] " + GameDefines.URL_SITE, Printed(() => Play.Key(Canvas.SOFT1)));
			Assert.IsType<TitleForm>(Top());
		}

		[Fact]
		public void TrialRankingEntrySendsToTheStoreInsteadOfRankForm()
		{
			Title();
			// In the trial, the ranking entry reads 正式版へ, and selecting it prints a store address
			// instead of opening RankForm.
			Play.Key(DOWN);
			Assert.Contains("正式版へ", Play.Screen());
			Assert.Contains("[browser] market://details?id=", Printed(() => Play.Key(Canvas.SELECT)));
			Play.Frames(2);
			Assert.IsType<TitleForm>(Top());
		}

		[Fact]
		public void TrialEndsAfterItsLastWeekWithTheStorePage()
		{
			AppData ap = Game();
			// The clock is set to a date the test takes as the trial's last week, 2400 seconds
			// before the day ends, and 60 frames then carry it past that point.
			ap.save_.ints[AppData.SAVE_INT.TIME_Y] = 1;
			ap.save_.ints[AppData.SAVE_INT.TIME_M] = 2;
			ap.save_.ints[AppData.SAVE_INT.TIME_D] = 3;
			ap.save_.ints[AppData.SAVE_INT.TIME_S] = 86400 - 2400;
			Play.Frames(60);
			Assert.Contains("Lite版は終了", Play.Screen());
			string printed = "";
			// Up to 20 selects, 10 frames each, until something is printed with "[browser]".
			for (int i = 0; i < 20 && !printed.Contains("[browser]"); i++)
			{
				printed += Printed(() => { Play.Key(Canvas.SELECT); Play.Frames(10); });
			}
			Assert.Contains("[browser] market://details?id=", printed);
			Assert.False(Play.Frames(3));
		}

		// The full build's high-score screen: the boot takes the deepest pit floor from the saves.
		[Fact]
		public void RankingShowsThePitRecordTheBootTookFromTheSaves()
		{
			AppData ap = Game();
			// The saved value 5 has to come back through a fresh BootForm into sysSave_.ints[15]
			// before RankForm shows it.
			ap.save_.ints[34] = 5;
			ap.SaveGame();
			FormManager.GetInstance().ChangeCurrentForm(new BootForm(), false);
			Assert.NotNull(Play.Until<TitleForm>());
			Assert.Equal(5, ap.sysSave_.ints[15]);
			FormManager.GetInstance().Push(new RankForm());
			Play.Frames(2);
			Assert.Contains("132 Terra", Play.Screen());
			Assert.Contains("148 5階", Play.Screen());
		}

		[Fact]
		public void DebugMoneyRowChangesTheMoneyShown()
		{
			AppData ap = Game();
			long money = ap.save_.lngs[0];
			// Key bit 1 opens DebugForm; RIGHT on its first row adds 100000 to lngs[0], the money.
			Play.Key(1);
			Assert.IsType<DebugForm>(Top());
			Play.Key(RIGHT);
			Assert.Equal(money + 100000, ap.save_.lngs[0]);
			Play.Key(Canvas.SOFT2);
			Play.Frames(2);
			Assert.IsType<GameForm>(Top());
			Assert.Contains(MyFormBase.YEN("万円", money + 100000), Play.Screen());
		}

		[Fact]
		public void DebugBonusRowMakesTheTitleOfferBonusStartWithCopySource()
		{
			AppData ap = Game();
			// Takeover candidates, as a clear leaves them: the new-game setup lists them.
			ap.sysSave_.bins[1][1] = 1;
			ap.sysSave_.bins[1][2] = 1;
			Play.Key(1);
			// Three UPs reach the bonus row; selecting it sets sysSave_.ints[17] to 1, and two
			// DOWNs and a select then reboot to the title.
			Keys(UP, 3);
			Play.Key(Canvas.SELECT);
			Assert.Equal(1, ap.sysSave_.ints[17]);
			Keys(DOWN, 2);
			Play.Key(Canvas.SELECT);
			Assert.NotNull(Play.Until<TitleForm>());
			Play.Frames(30);
			Play.Key(Canvas.SELECT);
			Play.Frames(5);
			Play.Key(Canvas.SELECT);
			Play.Frames(1);
			Assert.Contains("おまけﾓｰﾄﾞでｽﾀｰﾄする", Play.Screen());
			// The resource id of character 2 is the copy source the bonus start is expected to
			// give characters 1 and 4.
			int source = ap.characters_[2].resourceId_;
			Keys(DOWN, 2);
			Play.Key(Canvas.SELECT);
			Play.Key(RIGHT);
			Play.Key(Canvas.SELECT);
			Keys(DOWN, 2);
			Play.Key(Canvas.SELECT);
			Play.Frames(30);
			// The game form is at the bottom of the form stack, with the "登録出来ません" message shown
			// over it.
			Assert.Same(ap.frmGame_, FormManager.GetInstance().GetForm(0));
			Assert.Contains("登録出来ません", Play.Screen());
			Assert.Equal(1, ap.save_.ints[37]);
			Assert.Equal(source, ap.characters_[1].resourceId_);
			Assert.Equal(source, ap.characters_[4].resourceId_);
		}
	}
}
