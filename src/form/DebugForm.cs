/*
 * A debug menu form that edits save values, previews head and character sprites, changes
 * battle-field breed periods and pushes talk, news, event and dialog sub forms for checking. Init
 * builds the list of battle fields and a talk list with duplicates removed. Update runs a small
 * state machine: state_ 0 is a 15-row menu, and states 1 to 3 are sub screens that return to 0 on
 * the back soft label. Draw renders whichever state is current. The confirm_ indices are static,
 * so they persist across instances of the form.
 */
using System;
using java.lang;
using bririlin.unity.form;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using data;

namespace form
{
	public class DebugForm : MyFormBase
	{
		private AppData apdat_;

		private Canvas canvas_;

		private FormManager formMan_;

		/// <summary>
		/// Menu row in state 0, kept in 0..14 by wrap-around.
		/// </summary>
		private int select_;

		/// <summary>
		/// Head index shown in state 1, kept in 0..46.
		/// </summary>
		private int resource_;

		private int state_;

		/// <summary>
		/// Animation counter for state 2, advanced once per Draw.
		/// </summary>
		private int frame_;

		/// <summary>
		/// Character offset kept in 0..38; the character drawn is characters_[6 + chara_].
		/// </summary>
		private int chara_;

		private int bfd_;

		/// <summary>
		/// Indices into apdat_.battleFieldData_ of the fields whose breed_ was positive when Init
		/// ran; bfd_ indexes this array.
		/// </summary>
		private int[] battleFieldList_;

		/// <summary>
		/// Slots: 0 is the talk index, 1 the news index, 2 the event message index, and 3 the
		/// balloon style in 0..26.
		/// </summary>
		private static int[] confirm_ = new int[4];

		public java.util.Vector talks_ = new java.util.Vector();

		public DebugForm() : base(AppData.FORMID_DEBUG)
		{
		}

		public override bool Init()
		{
			base.Init();
			apdat_ = AppData.GetInstance();
			canvas_ = Canvas.GetInstance();
			formMan_ = FormManager.GetInstance();
			canvas_.DecideKeyState();
			SetSoftLabel(AppData.softLabels_[AppData.SOFT_NONE], AppData.softLabels_[AppData.SOFT_MODORU], null, null);
			state_ = 0;
			java.util.Vector fields = new java.util.Vector();
			// The filter runs only here, so a field whose breed_ is lowered to 0 in state 3 stays
			// listed until the next Init.
			for (int i = 0; i < apdat_.battleFieldData_.Length; i++)
			{
				if (apdat_.battleFieldData_[i].breed_ > 0)
				{
					fields.AddElement(new JInteger(i));
				}
			}
			battleFieldList_ = apdat_.IntegerVectorToIntAry(fields);
			talks_ = new java.util.Vector();
			for (int j = 0; j < AppData.talks_.Length; j++)
			{
				TalkObject talkObject = new TalkObject();
				talkObject.chara_ = -1;
				talkObject.text_ = AppData.talks_[j];
				talkObject.arg_ = string.Empty;
				talks_.Add(talkObject);
			}
			// key_ is the tab-separated columns from index 2 onward joined without separators, so
			// "a\tb\tc\td" gives "cd"; text with fewer than three columns gets an empty key.
			for (int k = 0; k < talks_.Size(); k++)
			{
				TalkObject talk = (TalkObject)talks_.ElementAt(k);
				string[] parts = StringUtil.Split(talk.text_, "\t");
				talk.key_ = string.Empty;
				for (int l = 2; l < parts.Length; l++)
				{
					talk.key_ += parts[l];
				}
			}
			// For each entry, later entries with the same key are removed, scanning from the end
			// so a removal never shifts an index still to be visited; the first occurrence is
			// kept, and all empty-key entries collapse into one.
			for (int m = 0; m < talks_.Size(); m++)
			{
				TalkObject kept = (TalkObject)talks_.ElementAt(m);
				for (int n = talks_.Size() - 1; n >= m + 1; n--)
				{
					TalkObject other = (TalkObject)talks_.ElementAt(n);
					if (kept.key_.Equals(other.key_))
					{
						talks_.RemoveElementAt(n);
					}
				}
			}
			return true;
		}

		public override bool Update()
		{
			base.Update();
			if (state_ == 0)
			{
				// Must match the number of rows built in Draw.
				int rows = 15;
				if (canvas_.CheckKeyRepeat(131072))
				{
					// Adding rows before the modulo keeps the result non-negative, so moving up
					// from row 0 wraps to 14.
					select_ = (select_ - 1 + rows) % rows;
				}
				if (canvas_.CheckKeyRepeat(524288))
				{
					select_ = (select_ + 1 + rows) % rows;
				}
				// Rows 0 to 3 edit save values directly; decrements clamp at 0, and money moves in
				// steps of 100000.
				if (select_ == 0)
				{
					if (canvas_.CheckKeyRepeat(65536))
					{
						apdat_.save_.lngs[AppData.SAVEL_MONEY] = AppData.ClampMin(apdat_.save_.lngs[AppData.SAVEL_MONEY] - 100000, 0L);
					}
					if (canvas_.CheckKeyRepeat(262144))
					{
						apdat_.save_.lngs[AppData.SAVEL_MONEY] = apdat_.save_.lngs[AppData.SAVEL_MONEY] + 100000;
					}
				}
				// Culture points move in steps of 1000; the decrement clamps into 0..9999.
				if (select_ == 1)
				{
					if (canvas_.CheckKeyRepeat(65536))
					{
						apdat_.save_.ints[AppData.SAVEI_CULTURE_POINT] = AppData.Clamp(apdat_.save_.ints[AppData.SAVEI_CULTURE_POINT] - 1000, 0, 9999);
					}
					if (canvas_.CheckKeyRepeat(262144))
					{
						apdat_.save_.ints[AppData.SAVEI_CULTURE_POINT] = apdat_.save_.ints[AppData.SAVEI_CULTURE_POINT] + 1000;
					}
				}
				if (select_ == 2)
				{
					if (canvas_.CheckKeyRepeat(65536))
					{
						apdat_.save_.ints[AppData.SAVEI_YEAR] = AppData.ClampMin(apdat_.save_.ints[AppData.SAVEI_YEAR] - 1, 0);
					}
					if (canvas_.CheckKeyRepeat(262144))
					{
						apdat_.save_.ints[AppData.SAVEI_YEAR] = apdat_.save_.ints[AppData.SAVEI_YEAR] + 1;
					}
				}
				// Month is stored 0-based in 0..11, and Draw adds 1 for display.
				if (select_ == 3)
				{
					if (canvas_.CheckKeyRepeat(65536))
					{
						apdat_.save_.ints[AppData.SAVEI_MONTH] = AppData.ClampMin(apdat_.save_.ints[AppData.SAVEI_MONTH] - 1, 0);
					}
					if (canvas_.CheckKeyRepeat(262144))
					{
						apdat_.save_.ints[AppData.SAVEI_MONTH] = AppData.ClampMax(apdat_.save_.ints[AppData.SAVEI_MONTH] + 1, 11);
					}
				}
				// Rows 4 to 6 switch to sub screens 1 to 3 on a pulse of key 1048576.
				if (select_ == 4 && canvas_.CheckKeyPulse(1048576))
				{
					state_ = 1;
				}
				if (select_ == 5 && canvas_.CheckKeyPulse(1048576))
				{
					state_ = 2;
				}
				if (select_ == 6 && canvas_.CheckKeyPulse(1048576))
				{
					state_ = 3;
				}
				// Rows 7 to 9 cycle an index with wrap-around, for example with 5 talks, stepping
				// back from 0 gives (0 - 1 + 5) % 5 = 4; a pulse pushes the sub form and returns
				// at once, skipping the remaining row checks this frame.
				if (select_ == 7)
				{
					if (canvas_.CheckKeyRepeat(65536))
					{
						confirm_[0] = (confirm_[0] - 1 + talks_.Size()) % talks_.Size();
					}
					if (canvas_.CheckKeyRepeat(262144))
					{
						confirm_[0] = (confirm_[0] + 1 + talks_.Size()) % talks_.Size();
					}
					if (canvas_.CheckKeyPulse(1048576))
					{
						TalkObject talkObject = (TalkObject)talks_.ElementAt(confirm_[0]);
						return Push(SubForm.MakeTalkForm(confirm_[0], null));
					}
				}
				if (select_ == 8)
				{
					if (canvas_.CheckKeyRepeat(65536))
					{
						confirm_[1] = (confirm_[1] - 1 + apdat_.newsTitles_.Length) % apdat_.newsTitles_.Length;
					}
					if (canvas_.CheckKeyRepeat(262144))
					{
						confirm_[1] = (confirm_[1] + 1 + apdat_.newsTitles_.Length) % apdat_.newsTitles_.Length;
					}
					if (canvas_.CheckKeyPulse(1048576))
					{
						return Push(SubForm.MakeNews(confirm_[1], null));
					}
				}
				if (select_ == 9)
				{
					if (canvas_.CheckKeyRepeat(65536))
					{
						confirm_[2] = (confirm_[2] - 1 + apdat_.eventMsgs_.Length) % apdat_.eventMsgs_.Length;
					}
					if (canvas_.CheckKeyRepeat(262144))
					{
						confirm_[2] = (confirm_[2] + 1 + apdat_.eventMsgs_.Length) % apdat_.eventMsgs_.Length;
					}
					if (canvas_.CheckKeyPulse(1048576))
					{
						// The event form receives the message text itself rather than its index.
						return Push(SubForm.MakeEvent(apdat_.eventMsgs_[confirm_[2]], null));
					}
				}
				// Rows 10 and 11 push their talk, wait and dialog sub forms in this order and end
				// the frame; row 12 is the one that writes SYSSAVEI_OMAKE_ON.
				if (select_ == 10 && canvas_.CheckKeyPulse(1048576))
				{
					Push(SubForm.MakeTalkForm(1, "あ、今倒した敵がヘンテコな箱を落としていきました!!", null));
					Push(SubForm.MakeTalkForm(1, "箱の上にﾎﾞﾀﾝが付いてますね。\n早速押してみましょう。", null));
					Push(SubForm.MakeWait(10));
					Push(SubForm.MakeDialog("おまけモードが追加されました"));
					Push(SubForm.MakeWait(10));
					Push(SubForm.MakeTalkForm(1, "何かが起きたみたいですが…。\nあ!!よく見ると、箱に説明が書いてありました。", null));
					Push(SubForm.MakeTalkForm(1, "「このﾎﾞﾀﾝを押すと、新しく\nｹﾞｰﾑを始める時に、おまけﾓｰﾄﾞが選べるようになります。", null));
					Push(SubForm.MakeTalkForm(1, "おまけﾓｰﾄﾞでは、ｹﾞｰﾑを進めて仲間になる住民のほとんどが、最初の住民の姿になります。", null));
					Push(SubForm.MakeTalkForm(1, "なお、おまけﾓｰﾄﾞではﾊｲｽｺｱに登録が出来ませんので注意してください。」\nとの事でした。", null));
					Push(SubForm.MakeWait(5));
					Push(SubForm.MakeTalkForm(1, "それにしても、この縦穴は本当に底が無いようです。\nこれからどうしましょうか。", null));
					return true;
				}
				if (select_ == 11 && canvas_.CheckKeyPulse(1048576))
				{
					Push(SubForm.MakeTalkForm(1, "あ、今倒した敵がヘンテコな箱を落としていきました!!", null));
					Push(SubForm.MakeTalkForm(1, "箱の上にﾎﾞﾀﾝが付いてますね。\n早速押してみましょう。", null));
					Push(SubForm.MakeWait(10));
					Push(SubForm.MakeDialog("高速戦闘が有効になりました"));
					Push(SubForm.MakeWait(10));
					Push(SubForm.MakeTalkForm(1, "何かが起きたみたいですが…。\nあ!!よく見ると、箱に説明が書いてありました。", null));
					Push(SubForm.MakeTalkForm(1, "「このﾎﾞﾀﾝを押すと、無限縦穴の戦闘時に左ｿﾌﾄｷｰが高速ﾎﾞﾀﾝになります。", null));
					Push(SubForm.MakeTalkForm(1, "無限縦穴以外の戦闘では使用出来ませんのでご注意ください」\nとの事でした。", null));
					Push(SubForm.MakeWait(5));
					return true;
				}
				if (select_ == 12 && canvas_.CheckKeyPulse(1048576))
				{
					// The system save is written immediately, so the flag persists without a
					// normal save.
					apdat_.sysSave_.ints[AppData.SYSSAVEI_OMAKE_ON] = 1;
					apdat_.SaveSystem();
				}
				if (select_ == 13)
				{
					if (canvas_.CheckKeyRepeat(65536))
					{
						// 27 must match the count shown in Draw and the range of AppData.FUKIDASHI
						// values cast from confirm_[3].
						confirm_[3] = (confirm_[3] - 1 + 27) % 27;
					}
					if (canvas_.CheckKeyRepeat(262144))
					{
						confirm_[3] = (confirm_[3] + 1) % 27;
					}
				}
				if (select_ == 14 && canvas_.CheckKeyPulse(1048576))
				{
					// Replaces the current form with the title form instead of popping back.
					return formMan_.ChangeCurrentForm(apdat_.frmTitle_, false);
				}
				// In state 0 the back label pops this form; in states 1 to 3 it only returns to
				// state 0.
				if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
				{
					return formMan_.Pop();
				}
			}
			else if (state_ == 1)
			{
				int heads = 47;
				if (canvas_.CheckKeyRepeat(65536))
				{
					resource_ = (resource_ - 1 + heads) % heads;
				}
				if (canvas_.CheckKeyRepeat(262144))
				{
					resource_ = (resource_ + 1 + heads) % heads;
				}
				if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
				{
					state_ = 0;
				}
			}
			else if (state_ == 2)
			{
				// With 39 characters offset by 6, characters_ must hold at least 45 entries.
				int charas = 39;
				if (canvas_.CheckKeyRepeat(65536))
				{
					chara_ = (chara_ - 1 + charas) % charas;
				}
				if (canvas_.CheckKeyRepeat(262144))
				{
					chara_ = (chara_ + 1 + charas) % charas;
				}
				if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
				{
					state_ = 0;
				}
			}
			else if (state_ == 3)
			{
				// The else-if lets only one selection step happen per frame, though a breed change
				// below can happen in the same frame.
				if (canvas_.CheckKeyRepeat(131072))
				{
					bfd_ = (bfd_ - 1 + battleFieldList_.Length) % battleFieldList_.Length;
				}
				else if (canvas_.CheckKeyRepeat(524288))
				{
					bfd_ = (bfd_ + 1 + battleFieldList_.Length) % battleFieldList_.Length;
				}
				// Edits the shared BattleFieldData object in apdat_ directly, so changes affect
				// game data and not a copy.
				BattleFieldData battleFieldData = apdat_.battleFieldData_[battleFieldList_[bfd_]];
				if (canvas_.CheckKeyRepeat(65536))
				{
					// Breed moves in steps of 100, and Draw shows breed_ / 100.
					battleFieldData.breed_ = AppData.ClampMin(battleFieldData.breed_ - 100, 0);
				}
				else if (canvas_.CheckKeyRepeat(262144))
				{
					battleFieldData.breed_ = AppData.ClampMin(battleFieldData.breed_ + 100, 0);
				}
				if (apdat_.IsPushSoftLabel(AppData.SOFT_MODORU))
				{
					state_ = 0;
				}
			}
			return true;
		}

		public override void Draw(Graphics g)
		{
			base.Draw(g);
			g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
			// Clears the full 240 by 240 area before each state draws.
			g.FillRect(0, 0, 240, 240);
			if (state_ == 0)
			{
				// Row order must match the select_ values handled in Update.
				string[][] rows = new string[][]
				{
					new string[]
					{
						"資金",
						AppData.CommaSeparate(apdat_.save_.lngs[AppData.SAVEL_MONEY]) + " 円"
					},
					new string[]
					{
						"文化",
						AppData.CommaSeparate(apdat_.save_.ints[AppData.SAVEI_CULTURE_POINT]) + " P"
					},
					new string[]
					{
						"年",
						apdat_.save_.ints[AppData.SAVEI_YEAR] + 1 + " 年"
					},
					new string[]
					{
						"月",
						apdat_.save_.ints[AppData.SAVEI_MONTH] + 1 + " 月"
					},
					new string[]
					{
						"ボディ",
						string.Empty
					},
					new string[]
					{
						"ｷｬﾗｸﾀ確認",
						string.Empty
					},
					new string[]
					{
						"増殖期間の変更",
						string.Empty
					},
					new string[]
					{
						"会話 確認",
						confirm_[0] + 1 + "/" + talks_.Size()
					},
					new string[]
					{
						"記事 確認",
						confirm_[1] + 1 + "/" + apdat_.newsTitles_.Length
					},
					new string[]
					{
						"ｲﾍﾞﾝﾄﾒｯｾｰｼﾞ 確認",
						confirm_[2] + 1 + "/" + apdat_.eventMsgs_.Length
					},
					new string[]
					{
						"おまけモード①会話",
						string.Empty
					},
					new string[]
					{
						"おまけモード②会話",
						string.Empty
					},
					new string[]
					{
						"おまけモードON",
						"決定キーを押下"
					},
					new string[]
					{
						"吹き出し表示",
						confirm_[3] + 1 + "/" + 27
					},
					new string[]
					{
						"タイトル画面へ戻る",
						string.Empty
					}
				};
				g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
				for (int i = 0; i < rows.Length; i++)
				{
					// Rows are 14 pixels apart from y = 10, so row 14 lands at y = 206; labels sit
					// at x = 20, values at x = 120, and the marker at x = 5.
					g.DrawString(rows[i][0], 20, 10 + i * 14);
					g.DrawString(rows[i][1], 120, 10 + i * 14);
					if (select_ == i)
					{
						g.DrawString("○", 5, 10 + i * 14);
					}
				}
				// The selected balloon style is drawn twice, with the last argument false at y =
				// 210 and true at y = 228.
				apdat_.DrawFukidashi((AppData.FUKIDASHI)confirm_[3], g, 200, 210, false);
				apdat_.DrawFukidashi((AppData.FUKIDASHI)confirm_[3], g, 200, 228, true);
			}
			else if (state_ == 1)
			{
				g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
				g.FillRect(0, 0, 240, 240);
				g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
				g.DrawString(string.Concat(new string[]
				{
					"頭  << ",
					StringUtil.FormatString(JString.ValueOf(resource_), 2),
					" >>"
				}), 20, 10);
				// 18 bodies in two rows of 9: x = 30 + (j % 9) * 22, y = 60 + (j / 9) * 40, so j =
				// 10 sits at (52, 100).
				for (int j = 0; j < 18; j++)
				{
					int bodyX = 30 + j % 9 * 22;
					int bodyY = 60 + j / 9 * 40;
					DrawHuman(g, bodyX, bodyY, 2, 0, j, resource_);
					g.SetColor(Graphics.GetColorOfRGB(64, 64, 255));
					// Labels are blue by default, red for 9..15, and white for 3, 8, 16 and 17.
					if (9 <= j && j <= 15)
					{
						g.SetColor(Graphics.GetColorOfRGB(255, 64, 64));
					}
					if (j == 3 || j == 8 || j == 16 || j == 17)
					{
						g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
					}
					g.DrawString(string.Empty + j, bodyX, bodyY + 2, 2);
				}
			}
			else if (state_ == 2)
			{
				// Wraps just below int.MaxValue; the modulo by the motion's max frame below turns
				// it into a looping animation frame.
				frame_ = (frame_ + 1) % 2147483647;
				g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
				g.FillRect(0, 0, 240, 240);
				g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
				g.DrawString(string.Concat(new string[]
				{
					"キャラ  << ",
					StringUtil.FormatString(JString.ValueOf(chara_), 2),
					" >>"
				}), 20, 10);
				Character character = apdat_.characters_[6 + chara_];
				int defaultMotionSeb = character.GetDefaultMotionSeb(1);
				g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
				g.DrawString(character.name_, 20, 24);
				apdat_.DrawHuman(g, 30, 55, defaultMotionSeb, frame_ % apdat_.resBBody_.seb[defaultMotionSeb].GetMaxFrame(), 3, character);
			}
			else if (state_ == 3)
			{
				g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
				g.FillRect(0, 0, 240, 240);
				g.SetColor(Graphics.GetColorOfRGB(255, 255, 255));
				for (int k = 0; k < battleFieldList_.Length; k++)
				{
					BattleFieldData battleFieldData = apdat_.battleFieldData_[battleFieldList_[k]];
					g.DrawString(battleFieldData.tag_, 20, 24 + k * 12);
					g.DrawString("増殖帰還[" + battleFieldData.breed_ / 100 + "]", 120, 24 + k * 12);
					// Integer percentage guarded against a zero breed_, for example breedCount_
					// 150 and breed_ 600 give 25%.
					g.DrawString((battleFieldData.breed_ > 0 ? battleFieldData.breedCount_ * 100 / battleFieldData.breed_ : 0) + "%", 230, 24 + k * 12, 4);
					if (bfd_ == k)
					{
						g.DrawString("○", 5, 24 + k * 12);
					}
				}
			}
		}

		/// <summary>
		/// Composes a figure from the sprites of one frame of a resNBody_ motion. Each sprite array
		/// holds the image id at [1], the size at [2] and [3], values at [4] and [5] passed to
		/// DrawImage, and the offset from (x, y) at [6] and [7]. Negative ids are skipped, id 0
		/// draws image head from resHead_, and any other id draws resNBody_ image 1 + body, so body
		/// 17 needs at least 19 body images.
		/// </summary>
		public void DrawHuman(Graphics g, int x, int y, int sebId, int frame, int body, int head)
		{
			ResourceManager resourceManager = apdat_.resNBody_;
			int[][] sprites = resourceManager.seb[sebId].GetSprites(frame);
			for (int i = 0; i < sprites.Length; i++)
			{
				int[] sprite = sprites[i];
				Image[] imgs = resourceManager.img;
				int workW = sprite[2];
				int workH = sprite[3];
				int imgId = sprite[1];
				if (imgId >= 0)
				{
					if (imgId == 0)
					{
						imgId = head;
						imgs = apdat_.resHead_.img;
					}
					else if (imgId >= 1)
					{
						imgId = 1 + body;
					}
					g.DrawImage(imgs[imgId], x + sprite[6], y + sprite[7], workW, workH, sprite[4], sprite[5]);
				}
			}
		}

		public override bool Resume()
		{
			return base.Resume();
		}

		public override bool Finish()
		{
			return base.Finish();
		}

		/// <summary>
		/// One talk line: key_ is the deduplication key built in Init, and chara_ and arg_ are set
		/// to fixed values there.
		/// </summary>
		private class TalkObject
		{
			public int chara_ = -1;

			public string text_;

			public string arg_;

			public string key_;
		}
	}
}
