/*
 * Builds and sets up the game's sub-windows: talk boxes, dialogs, events, news pages, waits and
 * many menu kinds, each picked by a TYPE_ code held in type_. Static factories create a SubForm
 * through a constructor that passes AppData.FORMID_SUB to the base class, then set type_ and fill
 * in only the fields that type uses, so most fields keep their defaults on any one instance. Talk
 * text goes through ConvertTalkCurrency, then substitution with arg, then a tab split into pages,
 * and the first page is loaded into a TextLayout. News text is laid out in full and its height is
 * turned into a page count. The constant tables give each type, menu entry, config item and score
 * line its fixed data.
 */
using System;

using bririlin.unity.ui;
using bririlin.unity.util;

using java.lang;
using java.util;

using game;
using data;

using main;


namespace form
{
	/// <summary>
	/// サブフォームクラス。ゲームシーン上に表示されるサブウィンドウ
	/// </summary>
	public partial class SubForm : MyFormBase
	{
		/// <summary>
		/// TYPE_ codes run without gaps from 0 to 50. The parameterless constructor leaves type_ at
		/// 0, which is TYPE_TALK, so every factory sets type_ itself.
		/// </summary>
		public const int TYPE_TALK = 0;
		public const int TYPE_DIALOG = 1;
		public const int TYPE_MAIN_MENU = 2;
		public const int TYPE_RESIDENT_MENU = 3;
		public const int TYPE_DEVELOP_MENU = 4;
		public const int TYPE_INFO_MENU = 5;
		public const int TYPE_SYSTEM_MENU = 6;
		public const int TYPE_EVENT = 7;
		public const int TYPE_CONFIG = 8;
		public const int TYPE_MANUAL = 9;
		public const int TYPE_SAVE = 10;
		public const int TYPE_NEWS = 11;
		public const int TYPE_WAIT = 12;
		public const int TYPE_CLEARPOINT = 13;
		public const int TYPE_ENDING = 14;
		public const int TYPE_NO_MYMENU = 15;
		public const int TYPE_SAVE_MENU = 16;
		public const int TYPE_BUILD = 17;
		public const int TYPE_LAB = 18;
		public const int TYPE_BUILD_INFO = 19;
		public const int TYPE_INVENTORY = 20;
		public const int TYPE_RESIDENTS_LIST = 21;
		public const int TYPE_TECHNIQUE = 22;
		public const int TYPE_BATTLE_COMMAND = 23;
		public const int TYPE_BLOCK_INFO = 24;
		public const int TYPE_RESIDENT_INFO = 25;
		public const int TYPE_EQUIP = 26;
		public const int TYPE_TRAINING = 27;
		public const int TYPE_DEVELOP_LIST = 28;
		public const int TYPE_GET_ITEMS = 29;
		public const int TYPE_PLANET = 30;
		public const int TYPE_ALREADY_CANVASS = 31;
		public const int TYPE_YET_CANVASS = 32;
		public const int TYPE_EXPLORE_MEMBER = 33;
		public const int TYPE_EXPLORE_RESULT = 34;
		public const int TYPE_CANVASS_RESIDENT = 35;
		public const int TYPE_PLANT_CHANGE = 36;
		public const int TYPE_EXPLORE_GROUP = 37;
		public const int TYPE_EXPLORE_DESCENT = 38;
		public const int TYPE_SKILL = 39;
		public const int TYPE_NEW_RESIDENT = 40;
		public const int TYPE_NEW_BUILD = 41;
		public const int TYPE_NEW_PLANET = 42;
		public const int TYPE_SORT_MENU = 43;
		public const int TYPE_PLANET_INFO = 44;
		public const int TYPE_REPORT = 45;
		public const int TYPE_PAY = 46;
		public const int TYPE_SKILL_CHANGE = 47;
		public const int TYPE_UPKEEP = 48;
		public const int TYPE_RESIDENTS_LVUP = 49;
		public const int TYPE_RESIDENT_LVUP = 50;

		/// <summary>
		/// Menu entry codes 0 to 30, one for each label in MENU_STR, in the same order.
		/// </summary>
		private const int MENU_SYSTEM = 0;
		private const int MENU_SAVE = 1;
		private const int MENU_CONFIG = 2;
		private const int MENU_TUTORIAL = 3;
		private const int MENU_RANKING = 4;
		private const int MENU_EXIT = 5;
		private const int MENU_CONTINUE = 6;
		private const int MENU_NEWGAME = 7;
		private const int MENU_DELETE = 8;
		private const int MENU_BUILD = 9;
		private const int MENU_RESIDENT = 10;
		private const int MENU_COMMODITY = 11;
		private const int MENU_INFO = 12;
		private const int MENU_PLANET = 13;
		private const int MENU_INVENTORY = 14;
		private const int MENU_DEVELOP = 15;
		private const int MENU_DEV_RESEARCH = 16;
		private const int MENU_DEV_WEAPON = 17;
		private const int MENU_DEV_ARMOR = 18;
		private const int MENU_TECHNIQUE = 19;
		private const int MENU_STATUS = 20;
		private const int MENU_SKILL = 21;
		private const int MENU_SORT_SKILL = 22;
		private const int MENU_SORT_LEVEL = 23;
		private const int MENU_SORT_LIFE = 24;
		private const int MENU_SORT_FIGHTING = 25;
		private const int MENU_SORT_WORKING = 26;
		private const int MENU_SORT_EXPLORE = 27;
		private const int MENU_PLANET_INFO = 28;
		private const int MENU_REPORT = 29;
		private const int MENU_LEVELUP = 30;

		private const int MENUSTATE_DISABLE = 0;
		private const int MENUSTATE_ENABLE = 1;

		/// <summary>
		/// Holds 51 rows of three ints, as many rows as there are TYPE_ codes; two of the rows are
		/// all zeros.
		/// </summary>
		private static readonly int[][] configData_ = new int[][]
		{
			new int[]{ 0, 0, 13 },
			new int[]{ 0, 3, 13 },
			new int[]{ 7, 3, 3 },
			new int[]{ 0, 3, 3 },
			new int[]{ 0, 3, 3 },
			new int[]{ 0, 3, 3 },
			new int[]{ 19, 3, 3 },
			new int[]{ 0, 0, 13 },
			new int[]{ 0, 3, 12 },
			new int[]{ 0, 3, 13 },
			new int[]{ 0, 3, 13 },
			new int[]{ 0, 3, 13 },
			new int[]{ 0, 0, 13 },
			new int[3],
			new int[3],
			new int[]{ 0, 0, 13 },
			new int[]{ 0, 3, 0 },
			new int[]{ 0, 3, 0 },
			new int[]{ 0, 3, 13 },
			new int[]{ 0, 3, 13 },
			new int[]{ 0, 3, 13 },
			new int[]{ 41, 3, 13 },
			new int[]{ 0, 3, 13 },
			new int[]{ 0, 3, 13 },
			new int[]{ 0, 3, 13 },
			new int[]{ 0, 3, 13 },
			new int[]{ 0, 3, 13 },
			new int[]{ 0, 0, 13 },
			new int[]{ 0, 3, 13 },
			new int[]{ 0, 0, 13 },
			new int[]{ 0, 3, 13 },
			new int[]{ 41, 3, 13 },
			new int[]{ 41, 3, 13 },
			new int[]{ 41, 1, 13 },
			new int[]{ 0, 3, 13 },
			new int[]{ 0, 3, 13 },
			new int[]{ 0, 3, 13 },
			new int[]{ 43, 3, 13 },
			new int[]{ 0, 3, 13 },
			new int[]{ 0, 3, 13 },
			new int[]{ 0, 0, 13 },
			new int[]{ 0, 0, 13 },
			new int[]{ 0, 0, 13 },
			new int[]{ 3, 3, 0 },
			new int[]{ 0, 3, 13 },
			new int[]{ 0, 3, 13 },
			new int[]{ 0, 3, 13 },
			new int[]{ 0, 3, 13 },
			new int[]{ 0, 3, 13 },
			new int[]{ 41, 3, 13 },
			new int[]{ 0, 3, 13 }
		};

		/// <summary>
		/// Has 31 labels, so each code from MENU_SYSTEM (0) to MENU_LEVELUP (30) indexes exactly
		/// one. MENU_SKILL and MENU_SORT_SKILL show the same text.
		/// </summary>
		private static readonly string[] MENU_STR = new string[] { "ｼｽﾃﾑ", "セーブ", "設定変更", "遊び方", "ハイスコア", "ｹﾞｰﾑ終了", "続きから", "最初から", "削除する", "建築", "住民", "商品", "情報", "惑星", "ｱｲﾃﾑ", "開発", "特殊", "武器", "ｱｰﾏｰ", "技術", "ｽﾃｰﾀｽ", "ｽｷﾙ",
																 "ｽｷﾙ", "ﾚﾍﾞﾙ", "体力", "熟練", "労働", "探索", "惑星情報", "収支報告", "ﾚﾍﾞﾙｱｯﾌﾟ" };

		private const int SHOW_RESIDENTS_H = 6;
		private const int SHOW_EQUIP_ITEM_H = 5;
		private const int SHOW_INVENT_ITEM_H = 4;
		private const int SHOW_DEVELOP_ITEM_H = 5;
		private const int SHOW_STUDY_GROUP_RESULT_H = 7;
		private const int SHOW_PLANT_LIST_H = 5;
		private const int SHOW_SKILL_H = 5;
		private const int SHOW_EXPLORE_DESCENT_LIST_H = 7;
		private const int SHOW_UPKEEP_H = 7;

		/// <summary>
		/// Both start at -1 and keep that value until something assigns them.
		/// </summary>
		public int dialogId_ = -1;
		public int result_ = -1;
		private int errFunc_;
		private int errLine_;
		public int type_;
		private int scrollMaximum_;
		private int scrollValue_;
		public bool untilActiveHide_;
		private int select_;
		private int x_;
		private int y_;
		private int loopCounter_;
		private int frame_;
		private int frame2_;
		private string name_;
		private TextLayout textLay_;
		private AppData apdat_;

		private int[][] menus_;
		private string[] selectButtons_;
		public int value1_;
		public int value2_;
		private string text_;
		private string[] textAry_;
		private int textIdx_;
		private int pagesNum_;
		public int page_;
		public int humanCharaIndex_;

		private SubForm dialog_;

		/// <summary>
		/// Set by the talk factories to the arg returned by ConvertTalkCurrency, so any currency
		/// values in it are already formatted rather than raw numbers.
		/// </summary>
		private string talkArg_;
		/// <summary>
		/// Taken from the second tab field of a talk table entry. The free-text talk factory sets
		/// it to -1.
		/// </summary>
		private int nextIndex_;

		public int humanIndex_;
		public Human human_;
		public MapChip mapchip_;
		public data.ItemData item_;
		public data.PlanetData planet_;
		public data.Character chara_;
		public int[] block_;
		public data.BattleFieldData battleField_;
		public game.DispatchTeam team_;
		public data.ExploreData explore_;
		public data.SkillData skill_;
		public data.ChipModel chipModel_;
		public int buildFrame_;
		public int workerFrame_;
		public int[] list1_;
		public int[] list2_;
		public int[] list3_;
		public Vector ary1_;
		public Vector ary2_;
		public bool[] selectList_;

		/// <summary>
		/// eventIds_ and eventTexts_ are parallel arrays with one slot for each tab-separated entry
		/// given to MakeEvent. MakeEvent always creates eventAnim_ with four slots.
		/// </summary>
		private int[] eventIds_;
		private int[] eventAnim_;
		private string[] eventTexts_;
		private int jingle_;

		private ResourceManager[] resEvents_;

		public ResourceManager resTraining_;
		private int trainingMode_;
		private int[] trainingUpStatus_;

		private int saveState_;

		private string[] edItems_;
		private long[] edPoints_;
		private long[] edEffectPoints_;

		private int buildCategory_;
		private int[][][] buildList_;

		//ゲーム中の変化を入れる変数
		public int arg1_;
		public int arg2_;
		public int wait_;

		private bool inputMode_;
		private int inputFig_;

		private bool improveMode_;

		//開いた時間をチェックし、少し時間をあけないと操作できないタッチイベントの防止用
		public long touchInvalidTime_;

		/// <summary>
		/// Index into CONFIG_NAMES, CONFIG_VALUE_NAMES, CONFIG_VALUES and CONFIG_VALUE_MAX, which
		/// have five entries each.
		/// </summary>
		internal static readonly int CONFIG_QUALITY = 0;
		internal static readonly int CONFIG_SPEED = 1;
		internal static readonly int CONFIG_BGM = 2;
		internal static readonly int CONFIG_SE = 3;
		internal static readonly int CONFIG_ORIENTATION = 4;
		internal static readonly string[] CONFIG_NAMES = new string[] { "画面", "ｽﾋﾟｰﾄﾞ", "BGM", "効果音", "画面回転" };
		/// <summary>
		/// BGM and SE have no value names, and CONFIG_VALUE_MAX gives them 6 steps. Each two-option
		/// setting has a max of 2, matching its two names.
		/// </summary>
		internal static readonly string[][] CONFIG_VALUE_NAMES = new string[][] {
			new string[]{ "描画優先", "速度優先" },
			new string[]{ "高速", "普通" },
			new string[0],
			new string[0],
			new string[]{ "自動", "固定" },
		};
		internal static readonly int[] CONFIG_VALUES = new int[] { 393216, 458752, 524288, 589824, 720896 };
		internal static readonly bool[] CONFIG_VALUE_REVERSE = new bool[] { true, true, false, false, false, false };

		internal static readonly int[] CONFIG_VALUE_MAX = new int[] { 2, 2, 6, 6, 2 };

		private const int RESIDENTLIST_MAIN = 0;
		private const int RESIDENTLIST_CANVASS = 1;
		private const int RESIDENTLIST_FIGHT = 2;
		private const int RESIDENTLIST_WEAPON = 3;
		private const int RESIDENTLIST_ARMOR = 4;
		private const int RESIDENTLIST_EXPLORE = 5;
		private const int RESIDENTLIST_LEVELUP = 6;
		private const int RESIDENTLIST_END = 7;

		public const int EVENT_HAPPY = 0;
		public const int EVENT_UNHAPPY = 1;
		public const int EVENT_SUMMER = 2;
		public const int EVENT_WINTER = 3;
		public const int EVENT_HONOR = 4;
		public const int EVENT_RENEWAL = 5;
		public const int EVENT_QUEUE = 6;
		public const int EVENT_REMOVAL = 7;
		public const int EVENT_END = 8;

		private const int RESHAPPY_SEB_BG = 0;
		private const int RESHAPPY_SEB_CHARA = 1;

		public const int RESTRAINING_SEB_BG = 0;

		private const int TRAININGMODE_READY = 0;
		private const int TRAININGMODE_EXEC = 1;
		private const int TRAININGMODE_FINISH = 2;

		/// <summary>
		/// Lines per news page. MakeNews rounds its page count up to whole pages of it.
		/// </summary>
		private const int NEWS_LINES = 6;

		/// <summary>
		/// POINT_STR, POINT_ADD, POINT_MUL and POINT_LINES have 12 entries each, one for each
		/// POINT_ code from 0 to 11, so POINT_END equals that count.
		/// </summary>
		private static readonly	string[] POINT_STR = new string[]
		{
			"最終資金  <0>",
			"研究ﾎﾟｲﾝﾄ <0>",
			"交流惑星  <0>個",
			"開拓達成  <0>% ",
			"親交度    <0>",
			"小計 <0>P",
			"技術      <0>",
			"住民      <0>人",
			"商品      <0>種",
			"特殊開発  <0>回",
			"来客      <0>人",
			"合計 <0>P !!"
		};

		/// <summary>
		/// 6 and 12 are the indexes just past POINT_TOTAL1 and POINT_TOTAL2, so each of the two
		/// ranges ends on a total line.
		/// </summary>
		private static readonly int[] POINT_PAGE =
		{
			6,
			12
		};

		private const int POINT_MONEY = 0;
		private const int POINT_CULTURE = 1;
		private const int POINT_OPEN_PLANETS = 2;
		private const int POINT_MY_PLANET = 3;
		private const int POINT_FRIENDSHIP = 4;
		private const int POINT_TOTAL1 = 5;
		private const int POINT_TECHNOLOGY = 6;
		private const int POINT_RESIDENTS = 7;
		private const int POINT_COMMODITYS = 8;
		private const int POINT_RESEARCH = 9;
		private const int POINT_CUSTOMERS = 10;
		private const int POINT_TOTAL2 = 11;
		private const int POINT_END = 12;

		private static readonly int[] POINT_ADD = new int[]
		{
			100,
			100,
			500,
			500,
			100,
			1000000,
			400,
			500,
			200,
			200,
			200,
			1000000
		};

		private static readonly int[] POINT_MUL = new int[]
		{
			1,
			10,
			10000,
			800,
			50,
			1,
			5000,
			1000,
			1000,
			1000,
			10,
			1
		};

		/// <summary>
		/// Only POINT_MONEY and POINT_CUSTOMERS take 2 here; every other entry takes 1.
		/// </summary>
		private static readonly int[] POINT_LINES = new int[]
		{
			2,
			1,
			1,
			1,
			1,
			1,
			1,
			1,
			1,
			1,
			2,
			1
		};

		private const int BCATEGORY_ENVIRONMENT = 0;
		private const int BCATEGORY_WORKSHOP = 1;
		private const int BCATEGORY_SIGHTSEEING = 2;
		private const int BCATEGORY_END = 3;

		/// <summary>
		/// The values are powers of two, so they can be OR-ed together: 3 sets both arrows, and 7
		/// sets both arrows and the box.
		/// </summary>
		private const int WNDFLAG_LEFT_ARW = 1;
		private const int WNDFLAG_RIGHT_ARW = 2;
		private const int WNDFLAG_BOX = 4;

		/// <summary>
		/// The four BOX codes are the four plain side codes plus 4, and WNDRET_BOX_END (8) is one
		/// past the last of them.
		/// </summary>
		private const int WNDRET_TOP = 0;
		private const int WNDRET_RIGHT = 1;
		private const int WNDRET_BOTTOM = 2;
		private const int WNDRET_LEFT = 3;
		private const int WNDRET_BOX_TOP = 4;
		private const int WNDRET_BOX_RIGHT = 5;
		private const int WNDRET_BOX_BOTTOM = 6;
		private const int WNDRET_BOX_LEFT = 7;
		private const int WNDRET_BOX_END = 8;

		private int[] drawWindow_tmp;

		private Canvas canvas_;

		private FormManager formMan_;

		/// <summary>
		/// type_ and select_ stay at 0, and the factories fill in the rest. Every constructor sets
		/// untilActiveHide_ to true.
		/// </summary>
		public SubForm() : base(AppData.FORMID_SUB)
		{
			untilActiveHide_ = true;
		}

		/// <summary>
		/// Sets type_ only; x_ and y_ stay at 0.
		/// </summary>
		public SubForm(int type) : base(AppData.FORMID_SUB)
		{
			type_ = type;
			select_ = 0;
			untilActiveHide_ = true;
		}

		/// <summary>
		/// Also stores the position in x_ and y_, which the dialog and talk factories reset to 0.
		/// </summary>
		public SubForm(int type, int x, int y) : base(AppData.FORMID_SUB)
		{
			type_ = type;
			x_ = x;
			y_ = y;
			select_ = 0;
			untilActiveHide_ = true;
		}

		/// <summary>
		/// Reports type_, errFunc_ and errLine_ separated by commas. For example, a dialog with
		/// both error fields at zero prints "SubForm:1,0,0".
		/// </summary>
		public override string ToString()
		{
			return "SubForm:" + type_ + "," + errFunc_ + "," + errLine_;
		}

		/// <summary>
		/// Resets position and selection before storing the text, so calling it again turns the
		/// form into a fresh dialog. Buttons come as one tab-separated string, and an empty string
		/// is replaced by a single default label, so an empty argument still yields one button.
		/// </summary>
		public void InitDialog(string text, string buttons)
		{
			x_ = 0;
			y_ = 0;
			select_ = 0;
			text_ = text;
			if(StringEx.Length(buttons) == 0)
			{
				buttons = "了解";
			}
			selectButtons_ = StringUtil.Split(buttons, "\t");
		}

		/// <summary>
		/// Sets type_ before InitDialog, which never touches type_, so a caller can change the type
		/// afterwards, as MakeNoMymenu does.
		/// </summary>
		public static SubForm MakeDialog(string text, string buttons)
		{
			SubForm ret = new SubForm();
			ret.type_ = TYPE_DIALOG;
			ret.InitDialog(text, buttons);
			return ret;
		}

		public static SubForm MakeDialog(string text)
		{
			return MakeDialog(text, string.Empty);
		}

		/// <summary>
		/// select_ must be assigned after MakeDialog returns, because InitDialog resets it to 0.
		/// </summary>
		public static SubForm MakeDialog(string text, string buttons, int defaultSelect)
		{
			SubForm ret = MakeDialog(text, buttons);
			ret.select_ = defaultSelect;
			return ret;
		}

		/// <summary>
		/// Builds the two-button dialog first, then swaps TYPE_DIALOG for TYPE_NO_MYMENU, so the
		/// same text and buttons are used under the other type.
		/// </summary>
		public static SubForm MakeNoMymenu(string text)
		{
			SubForm ret = SubForm.MakeDialog(text, "はい\tいいえ");
			ret.type_ = TYPE_NO_MYMENU;
			return ret;
		}

		/// <summary>
		/// Besides type_, only wait_ is set.
		/// </summary>
		public static SubForm MakeWait(int wait)
		{
			SubForm ret = new SubForm(TYPE_WAIT);
			ret.wait_ = wait;
			return ret;
		}

		/// <summary>
		/// A talk table entry is tab-separated: field 0 is the character id, field 1 the next
		/// index, and each later field is one page of text. An entry therefore needs at least three
		/// fields for SetText to find page 0. For example, "3\t-1\tA\tB" gives character 3,
		/// nextIndex_ -1 and two pages.
		/// </summary>
		public static SubForm MakeTalkForm(int msgId, string arg)
		{
			AppData apdat = AppData.GetInstance();
			string text = AppData.talks_[msgId];

			// Runs before substitution, while the text still holds the <n> tags inside the
			// currency markers from which it reads arg indexes.
			string[] textCurrency = ConvertTalkCurrency(text, arg);
			text = textCurrency[0];
			arg = textCurrency[1];

			if(arg != null)
			{
				text = StringUtil.Replace(text, arg);
			}
			string[] ary = StringUtil.Split(text, "\t");
			int charaId = JInteger.ParseInt(ary[0]);
			// A character id of -1 falls back to the one stored in save_.ints[SAVEI_RIDE_TALK_CHARA].
			// If that is also -1, character 0 is used.
			if(charaId == -1)
			{
				charaId = apdat.save_.ints[AppData.SAVEI_RIDE_TALK_CHARA];
			}
			if(charaId == -1)
			{
				charaId = 0;
			}
			data.Character chara = apdat.characters_[charaId];
			SubForm ret = new SubForm();
			ret.talkArg_ = arg;
			ret.type_ = TYPE_TALK;
			ret.x_ = 0;
			ret.y_ = 0;
			ret.select_ = 0;
			ret.humanCharaIndex_ = charaId;
			ret.nextIndex_ = JInteger.ParseInt(ary[1]);
			// Drops the two header fields. textIdx_ starts at 0, and the later pages wait in
			// textAry_.
			ret.textAry_ = new string[ary.Length - 2];
			JSystem.Arraycopy(ary, 2, ret.textAry_, 0, ary.Length - 2);
			ret.textIdx_ = 0;
			ret.textLay_ = new TextLayout();
			ret.textLay_.SetSize(172f, 60f);
			ret.textLay_.SetSpeed(3000);
			ret.textLay_.SetColor(Graphics.GetColorOfRGB(37, 35, 54));
			ret.textLay_.SetLineSpace(4);
			ret.textLay_.SetText(ret.textAry_[ret.textIdx_]);
			return ret;
		}

		/// <summary>
		/// Rewrites amounts wrapped in &lt;MANYEN&gt;...&lt;/MANYEN&gt; with MyFormBase.YEN and the
		/// unit string it passes, then strips the markers, and returns the new text and arg as a
		/// two-element array. When arg is non-empty, each marker holds an &lt;n&gt; tag, and the
		/// nth tab field of arg is reformatted in place. When arg is null or empty, the marker
		/// holds a literal number, which is formatted directly inside the text.
		/// </summary>
		private static string[] ConvertTalkCurrency(string text, string arg)
		{
			// Text without an opening marker comes back unchanged, together with arg.
			if(text.IndexOf("<MANYEN>") != -1)
			{
				if(arg != null && StringEx.Length(arg) > 0)
				{
					string[] args = StringUtil.Split(arg, "\t", false, false, false);

					string[] texts = StringUtil.Split(text, "<MANYEN>", false, false, false);
					// Segment 0 is the text before the first marker, so scanning starts at segment
					// 1.
					for(int t = 1; t < texts.Length; t++)
					{
						int c = 0;
						for(; c < StringEx.Length(texts[t]); c++)
						{
							// A "<" followed by a non-digit, such as the start of "</MANYEN>", is
							// skipped. A "<" followed by a digit, or a "<" at the last position,
							// ends the search with c just past it. For the segment "<1></MANYEN>",
							// c stops at 1.
							if(StringEx.SubstringJ(texts[t], c, c + 1).CompareTo("<") == 0)
							{
								if(c + 1 < StringEx.Length(texts[t]) && !JCharacter.IsDigit(StringEx.CharAt(texts[t], c + 1)))
								{
									continue;
								}
								c++;
								break;
							}
						}
						string idxStr = string.Empty;
						// Collects characters up to the next ">" as the index text, so "<1>"
						// yields idxStr "1".
						for(; c < StringEx.Length(texts[t]); c++)
						{
							if(StringEx.SubstringJ(texts[t], c, c + 1).CompareTo(">") == 0)
							{
								c++;
								break;
							}
							idxStr += StringEx.SubstringJ(texts[t], c, c + 1);
						}

						if(StringEx.Length(idxStr) > 0)
						{
							int idx = JInteger.ParseInt(idxStr);
							// Commas are stripped so that "1,200" parses as 1200 before YEN
							// formats it. An index past the end of args throws
							// IndexOutOfRangeException.
							string numStr = StringUtil.Replace(args[idx], ",", string.Empty);
							args[idx] = MyFormBase.YEN("万円", JInteger.ParseInt(numStr));
						}
					}

					// Rejoins args with tabs, so the caller gets the same tab-separated shape back
					// with the converted values in place.
					arg = string.Empty;
					for(int i = 0; i < args.Length; i++)
					{
						arg += args[i];
						if(i != args.Length - 1)
						{
							arg += "\t";
						}
					}
				}
				else
				{
					// With no arg, the amount itself sits inside the marker: everything before the
					// first "<" of a segment is read as the number. For example,
					// "<MANYEN>300</MANYEN>" gives the segment "300</MANYEN>", idxStr "300", and
					// 300 goes to YEN.
					string[] texts = StringUtil.Split(text, "<MANYEN>", false, false, false);
					for(int t = 1; t < texts.Length; t++)
					{
						string idxStr = string.Empty;
						for(int i = 0; i < StringEx.Length(texts[t]); i++)
						{
							if(StringEx.SubstringJ(texts[t], i, i + 1).CompareTo("<") == 0)
							{
								i++;
								break;
							}
							idxStr += StringEx.SubstringJ(texts[t], i, i + 1);
						}
						if(StringEx.Length(idxStr) > 0)
						{
							int val = JInteger.ParseInt(idxStr);
							texts[t] = StringUtil.Replace(texts[t], idxStr, "<999>");
							texts[t] = StringUtil.Replace(texts[t], "<999>", MyFormBase.YEN("万円", val));
						}
					}

					// Joins the segments with nothing between them, so the opening markers used as
					// split points are gone from the rebuilt text.
					text = string.Empty;
					for(int t = 0; t < texts.Length; t++)
					{
						text += texts[t];
					}
				}
				// In the arg branch the text is never rebuilt, so these calls are what strip the
				// markers there. The <n> tags remain for the substitution done by the caller.
				text = StringUtil.Replace(text, "<MANYEN>", string.Empty);
				text = StringUtil.Replace(text, "</MANYEN>", string.Empty);
				return new string[]{ text, arg };
			}
			return new string[]{ text, arg };
		}

		/// <summary>
		/// Follows the same steps as the table-based factory, but the character index comes from
		/// the caller and is not checked for -1. Every tab field of text is a page, and nextIndex_
		/// is -1.
		/// </summary>
		public static SubForm MakeTalkForm(int characterIndex, string text, string arg)
		{
			string[] textCurrency = ConvertTalkCurrency(text, arg);
			text = textCurrency[0];
			arg = textCurrency[1];

			if(arg != null)
			{
				text = StringUtil.Replace(text, arg);
			}
			SubForm ret = new SubForm();
			ret.talkArg_ = arg;
			ret.type_ = TYPE_TALK;
			ret.x_ = 0;
			ret.y_ = 0;
			ret.select_ = 0;
			ret.humanCharaIndex_ = characterIndex;
			ret.nextIndex_ = -1;
			ret.textAry_ = StringUtil.Split(text, "\t");
			ret.textIdx_ = 0;
			ret.textLay_ = new TextLayout();
			ret.textLay_.SetSize(172f, 60f);
			ret.textLay_.SetSpeed(3000);
			ret.textLay_.SetColor(Graphics.GetColorOfRGB(37, 35, 54));
			ret.textLay_.SetLineSpace(4);
			ret.textLay_.SetText(ret.textAry_[ret.textIdx_]);
			return ret;
		}

		/// <summary>
		/// Unlike the talk factories, arg is passed through MyFormBase.LT before substitution.
		/// After the split, each tab-separated entry is read as "id&amp;text", with the part before
		/// "&amp;" parsed as the event id.
		/// </summary>
		public static SubForm MakeEvent(string events, string arg)
		{
			if(arg != null)
			{
				events = StringUtil.Replace(events, MyFormBase.LT(arg));
			}

			string[] keys = StringUtil.Split(events, "\t");
			SubForm ret = new SubForm();
			ret.eventIds_ = new int[keys.Length];
			ret.eventTexts_ = new string[keys.Length];
			for(int i = 0; i < keys.Length; i++)
			{
				string[] pairs = StringUtil.Split(keys[i], "&", false, false, false);
				ret.eventIds_[i] = JInteger.ParseInt(pairs[0]);
				ret.eventTexts_[i] = pairs[1];
			}
			ret.type_ = TYPE_EVENT;
			ret.x_ = 0;
			ret.y_ = 0;
			ret.select_ = 0;
			ret.eventAnim_ = new int[4];
			return ret;
		}

		/// <summary>
		/// The news text is substituted, laid out and flushed in one go; page_ starts at 0.
		/// </summary>
		public static SubForm MakeNews(int id, string arg)
		{
			AppData apdat = AppData.GetInstance();
			string text = StringUtil.Replace(apdat.newsTexts_[id], arg);
			SubForm ret = new SubForm();
			ret.type_ = TYPE_NEWS;
			ret.x_ = 0;
			ret.y_ = 0;
			ret.select_ = 0;
			ret.text_ = text;
			ret.textLay_ = new TextLayout(false, true);
			ret.textLay_.SetSize(146f, 106f);
			ret.textLay_.SetColor(Graphics.GetColorOfRGB(37, 35, 54));
			ret.textLay_.SetLineSpace(6);
			ret.textLay_.SetText(text);
			ret.textLay_.Flush();
			ret.page_ = 0;
			// Converts the layout height to lines of 18, then divides by NEWS_LINES after adding 5
			// so that a partial page counts. For example, a height of 102 gives 108 / 18 = 6 lines
			// and (6 + 5) / 6 = 1 page, while a height of 120 gives 7 lines and 12 / 6 = 2 pages.
			ret.pagesNum_ = ((ret.textLay_.GetHeight() + 6) / 18 + 5) / NEWS_LINES;
			return ret;
		}
	}
}
