/*
 * Defines the fixed numbers the game uses as IDs, slot indexes and tuning values, and declares the
 * shared state that the rest of the program reads and writes through public fields. The constants
 * come in groups that each number one kind of thing. Many groups end with an _END value one past
 * their last index, so an array of that length has one slot per entry. The fields cover resource
 * managers, the system save and per-play save properties, loaded data tables, live game lists,
 * records and scratch buffers. Apart from sendState_, every field here starts at the C# default:
 * null for arrays and objects, zero for numbers and false for bools.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using data;

namespace main
{
public partial class AppData
{
	// 登録待ち時間
	public const int REGIST_WAIT = 30;

	// フォームID
	public const int FORMID_BOOT = 0;
	/// <summary>
	/// Form IDs run from 0 to 5 with no gaps. Only the boot, title and game forms have matching
	/// form fields further down.
	/// </summary>
	public const int FORMID_TITLE = 1;
	public const int FORMID_GAME = 2;
	public const int FORMID_RANK = 3;
	public const int FORMID_SUB = 4;
	public const int FORMID_DEBUG = 5;

	// リソースID
	public const int RES_XLS = 0; // 設定ファイル
	/// <summary>
	/// Resource IDs run from 0 to 16 with no gaps. This lets a loop from 0 up to RES_END visit
	/// every resource kind once.
	/// </summary>
	public const int RES_COM = 1; // グラフィック(共通)
	public const int RES_TITLE = 2; // グラフィック(タイトル)
	public const int RES_EVENT = 3; // グラフィック(イベント)
	public const int RES_SOUND = 4; // サウンド
	public const int RES_CHIP = 5; // チップのグラフィック
	public const int RES_GAME = 6; // グラフィック(ゲーム)
	public const int RES_MAP = 7; // マップ
	public const int RES_BATTLE = 8; // グラフィック(戦闘)
	public const int RES_PLANET = 9; //（探索で）訪れた惑星
	public const int RES_TRAINING = 10; //（スキル試しの）訓練場
	public const int RES_BATTLEFIELD = 11; // 戦場のグラフィック
	public const int RES_NORMAL_BODY = 12; // 身体パーツ(normal_bodyシート)
	public const int RES_BATTLE_BODY = 13; // 身体パーツ(battle_bodyシート)
	public const int RES_HEAD = 14; // 頭パーツ
	public const int RES_WEAPON = 15; // 武器パーツ
	public const int RES_VEHICLE = 16; // 乗物パーツ
	/// <summary>
	/// RES_END is one past the last ID, so it is the count of resource kinds (17). A new resource
	/// kind would take 17 and move RES_END to 18.
	/// </summary>
	public const int RES_END = 17;

	// リソースセーブデータキー
	public const int RS_SYSTEM = 0;
	/// <summary>
	/// The RS_ values are top-level keys. The RSSYS_ and RSRES_ lists below each restart at 0, so a
	/// sub-key only means something together with its top-level key.
	/// </summary>
	public const int RS_RESOURCE = 1;
	/// <summary>
	/// Under the system key there are five sub-keys: the system save itself, two manual save slots
	/// and two auto save slots, numbered 0 to 4.
	/// </summary>
	public const int RSSYS_SYSSAVE = 0;
	public const int RSSYS_SAVE1 = 1;
	public const int RSSYS_SAVE2 = 2;
	public const int RSSYS_AUTO1 = 3;
	public const int RSSYS_AUTO2 = 4;
	/// <summary>
	/// Every RSRES_ value equals the RES_ value of the same name, from 0 to 16, so converting
	/// between them needs no table. That only holds while both lists are edited together.
	/// </summary>
	public const int RSRES_XLS = 0;
	public const int RSRES_COM = 1;
	public const int RSRES_TITLE = 2;
	public const int RSRES_EVENT = 3;
	public const int RSRES_SOUND = 4;
	public const int RSRES_CHIP = 5;
	public const int RSRES_GAME = 6;
	public const int RSRES_MAP = 7;
	public const int RSRES_BATTLE = 8;
	public const int RSRES_PLANET = 9;
	public const int RSRES_TRAINING = 10;
	public const int RSRES_BATTLEFIELD = 11;
	public const int RSRES_NORMAL_BODY = 12;
	public const int RSRES_BATTLE_BODY = 13;
	public const int RSRES_HEAD = 14;
	public const int RSRES_WEAPON = 15;
	public const int RSRES_VEHICLE = 16;

	// CGIフォーム
	public const int CGI_REGIST = 0;
	/// <summary>
	/// Four CGI form kinds, numbered 0 to 3.
	/// </summary>
	public const int CGI_RANKING = 1;
	public const int CGI_REGIST_SCORE = 2;
	public const int CGI_GET_SCORE = 3;

	// 共通画像
	public const int RESCOM_SEB_FINGER_L = 0;
	/// <summary>
	/// These are indexes into the common image resource, and they are not in name order. NUM1 is
	/// 11, NUM2 is 12, NUM5 is 13 and NUM3 is 21, so the index for NUMn cannot be worked out from
	/// n.
	/// </summary>
	public const int RESCOM_SEB_FINGER_R = 1;
	public const int RESCOM_SEB_WNDBAR = 2;
	public const int RESCOM_SEB_WNDCORNER = 3;
	public const int RESCOM_SEB_GRBAR = 4;
	public const int RESCOM_SEB_WBAR = 5;
	public const int RESCOM_SEB_TALK_ASSIST = 6;
	public const int RESCOM_SEB_FUKITAIL = 7;
	public const int RESCOM_SEB_PUSH = 8;
	public const int RESCOM_SEB_BARW = 9;
	public const int RESCOM_SEB_TITLEBAR = 10;
	public const int RESCOM_SEB_NUM1 = 11;
	public const int RESCOM_SEB_NUM2 = 12;
	public const int RESCOM_SEB_NUM5 = 13;
	public const int RESCOM_SEB_RANK_ARW = 14;
	public const int RESCOM_SEB_ICON = 15;
	public const int RESCOM_SEB_NUM6 = 16;
	public const int RESCOM_SEB_NEWS = 17;
	public const int RESCOM_SEB_NUM7 = 18;
	public const int RESCOM_SEB_NUM8 = 19;
	public const int RESCOM_SEB_NOTICE = 20;
	public const int RESCOM_SEB_NUM3 = 21;
	public const int RESCOM_SEB_MINI_ARW = 22;
	public const int RESCOM_SEB_NUM4 = 23;
	public const int RESCOM_SEB_NUM9 = 24;
	public const int RESCOM_SEB_CALENDER = 25;
	public const int RESCOM_SEB_DAMAGE = 26;
	public const int RESCOM_SEB_MENU = 27;
	public const int RESCOM_SEB_AMPM = 28;
	public const int RESCOM_SEB_WEEK = 29;
	public const int RESCOM_SEB_NUM10 = 30;
	public const int RESCOM_SEB_MENUPRGBAR = 31;
	public const int RESCOM_SEB_SMILE = 32;
	public const int RESCOM_SEB_BOTTOM_BAR = 33;
	public const int RESCOM_SEB_NUM11 = 34;
	public const int RESCOM_SEB_SHORTCUT = 35;
	public const int RESCOM_SEB_STAR = 36;
	public const int RESCOM_SEB_CLOWN = 37;
	public const int RESCOM_SEB_GRADE = 38;
	public const int RESCOM_SEB_NUM12 = 39;
	public const int RESCOM_SEB_STAFF_BG = 40;
	public const int RESCOM_SEB_STAFF_PLACE = 41;
	public const int RESCOM_SEB_EXP_BAR_BG = 42;
	public const int RESCOM_SEB_EXP_BAR = 43;
	public const int RESCOM_SEB_BAR_BG = 44;
	public const int RESCOM_SEB_BAR = 45;
	public const int RESCOM_SEB_CATEGORY_BAR = 46;
	public const int RESCOM_SEB_LOW_HIGH = 47;
	public const int RESCOM_SEB_ASSISTANT_HAPPY = 48;
	public const int RESCOM_SEB_LEVELUP = 49;
	public const int RESCOM_SEB_MAP_VIEW_STR = 50;
	public const int RESCOM_SEB_MAP_VIEW_BAR = 51;
	public const int RESCOM_SEB_MAP_ICON = 52;
	public const int RESCOM_SEB_MINI_BAR = 53;
	public const int RESCOM_SEB_NUM13 = 54;
	public const int RESCOM_SEB_NUM13_OPT = 55;
	public const int RESCOM_SEB_TITLE_ICON = 56;
	public const int RESCOM_SEB_TITLE_CHARA = 57;
	public const int RESCOM_SEB_SINFO_BG = 58;
	public const int RESCOM_SEB_SINFO_STR = 59;
	public const int RESCOM_SEB_SINFO_STAR = 60;
	public const int RESCOM_SEB_POPU_BLOCK = 61;
	public const int RESCOM_SEB_POPU_NUM = 62;
	public const int RESCOM_SEB_POPU_FUKI = 63;
	public const int RESCOM_SEB_VISITOR = 64;
	public const int RESCOM_SEB_GARBAGE = 65;
	public const int RESCOM_SEB_STAFF_STR = 66;
	public const int RESCOM_SEB_EXTENSION = 67;
	public const int RESCOM_SEB_BUSTUP = 68;
	public const int RESCOM_SEB_BG = 69;
	public const int RESCOM_SEB_CURSOR = 70;
	public const int RESCOM_SEB_CANNON = 71;
	public const int RESCOM_SEB_HIT = 72;
	public const int RESCOM_SEB_EXPLOSION_S = 73;
	public const int RESCOM_SEB_EXPLOSION_L = 74;
	public const int RESCOM_SEB_FINGER_D = 75;
	public const int RESCOM_SEB_SEASON = 76;
	public const int RESCOM_SEB_NUM14 = 77;
	public const int RESCOM_SEB_SMOKE = 78;
	public const int RESCOM_SEB_MINAKO_FACE = 79;
	public const int RESCOM_SEB_STAMINA_UP = 80;
	public const int RESCOM_SEB_STAMINA_DOWN = 81;
	public const int RESCOM_SEB_SPIRIT_UP = 82;
	public const int RESCOM_SEB_TIMECOUNT = 83;
	public const int RESCOM_SEB_BTMBAR = 84;
	public const int RESCOM_SEB_NUM15 = 85;
	public const int RESCOM_SEB_EMOTION = 86;
	public const int RESCOM_SEB_LIVING_ICON = 87;
	public const int RESCOM_SEB_NUM16 = 88;
	public const int RESCOM_SEB_BLOCK_RESEARCH = 89;
	public const int RESCOM_SEB_NUM17 = 90;
	public const int RESCOM_SEB_BUILD_SELECT = 92;
	public const int RESCOM_SEB_NUM18 = 93;
	public const int RESCOM_SEB_FRIENDSHIP_UP = 94;
	public const int RESCOM_SEB_JOIN = 95;
	public const int RESCOM_SEB_STATUS_STR = 96;
	public const int RESCOM_SEB_LEVEL = 97;
	public const int RESCOM_SEB_TEC = 98;
	public const int RESCOM_SEB_NEW = 99;
	public const int RESCOM_SEB_SAVELOAD = 100;

	// カーソルセルの種類
	public const int CURSOR_NORMAL = 0;
	/// <summary>
	/// Three cursor cell kinds, numbered 0 to 2.
	/// </summary>
	public const int CURSOR_NO = 1;
	public const int CURSOR_EXPLORE = 2;

	// アイコンの種類
	public const int ICON_BUILD = 0;
	/// <summary>
	/// Icon kinds are plain indexes. Code that needs a given icon must use its constant, because
	/// the values are not one unbroken run.
	/// </summary>
	public const int ICON_PLANET = 1;
	public const int ICON_RESIDENT = 2;
	public const int ICON_TECHNIQUE = 3;
	public const int ICON_DEVELOP = 4;
	public const int ICON_SYSTEM = 5;
	public const int ICON_CULTURE = 6;
	public const int ICON_COMMODITY = 7;
	public const int ICON_MATERIAL = 8;
	public const int ICON_LAB = 10;
	public const int ICON_SWEAPON = 11;
	public const int ICON_RWEAPON = 12;
	public const int ICON_ARMOR = 13;
	public const int ICON_TEC_BOOK = 14;
	public const int ICON_PROCESS = 15;
	public const int ICON_MINING = 16;
	public const int ICON_ROCKET = 17;
	public const int ICON_DESTRUCT = 18;
	public const int ICON_INFO = 19;

	// ゲーム画像
	public const int RESGAME_SEB_SELECT = 0;
	/// <summary>
	/// Game-layer image indexes run from 0 to 27 with no gaps.
	/// </summary>
	public const int RESGAME_SEB_BUILD_ENABLE = 1;
	public const int RESGAME_SEB_DESTRUCT = 2;
	public const int RESGAME_SEB_BG = 3;
	public const int RESGAME_SEB_BASE00 = 4;
	public const int RESGAME_SEB_HIDE = 5;
	public const int RESGAME_SEB_FIND = 6;
	public const int RESGAME_SEB_ROAD = 7;
	public const int RESGAME_SEB_FUKIDASHI = 8;
	public const int RESGAME_SEB_CARRY_CONTAINER = 9;
	public const int RESGAME_SEB_DESTRUCT_RUN = 10;
	public const int RESGAME_SEB_FIRE = 11;
	public const int RESGAME_SEB_EMPTY_HOUSE = 12;
	public const int RESGAME_SEB_ROCKET_SMOKE = 13;
	public const int RESGAME_SEB_MOVE_RANGE = 14;
	public const int RESGAME_SEB_WIN_LOSE = 15;
	public const int RESGAME_SEB_ROCKET = 16;
	public const int RESGAME_SEB_EXPLORE_EVENT = 17;
	public const int RESGAME_SEB_EVENT = 18;
	public const int RESGAME_SEB_NOT_EXPLORE = 19;
	public const int RESGAME_SEB_EXPLORE_SPEED = 20;
	public const int RESGAME_SEB_ZZZ = 21;
	public const int RESGAME_SEB_BAR = 22;
	public const int RESGAME_SEB_TOUCH_SCR_BAR = 23;
	public const int RESGAME_SEB_TOUCH_SCR_ARW = 24;
	public const int RESGAME_SEB_TOUCH_ARROW = 25;
	public const int RESGAME_SEB_RALE = 26;
	public const int RESGAME_SEB_FUKIDASHI_UP_DOWN = 27;

	// 戦闘画像
	public const int RESBATTLE_SEB_FIRE = 0;
	/// <summary>
	/// Battle-layer image indexes run from 0 to 12 with no gaps.
	/// </summary>
	public const int RESBATTLE_SEB_SHIELD = 1;
	public const int RESBATTLE_SEB_WND = 2;
	public const int RESBATTLE_SEB_INFLUENCE = 3;
	public const int RESBATTLE_SEB_SPIRIT = 4;
	public const int RESBATTLE_SEB_KEY = 5;
	public const int RESBATTLE_SEB_CHARA = 6;
	public const int RESBATTLE_SEB_NIN = 7;
	public const int RESBATTLE_SEB_BOMB = 8;
	public const int RESBATTLE_SEB_HEAL = 9;
	public const int RESBATTLE_SEB_DUST = 10;
	public const int RESBATTLE_SEB_SKILL = 11;
	public const int RESBATTLE_SEB_WND_SIDE = 12;

	// 戦場画像
	public const int RESBFIELD_SEB_BG = 0;
	/// <summary>
	/// These two indexes pick images inside the battlefield resource.
	/// </summary>
	public const int RESBFIELD_SEB_EXPLORE = 1;

	/// <summary>
	/// These name battlefield entries, not image indexes. Only these two values are fixed here.
	/// </summary>
	public const int BATTLEFIELD_DESERT = 1;
	public const int BATTLEFIELD_SNOWFIELD = 6;

	// 惑星
	public const int RESPLANET_SEB_PLANET = 0;

	// サウンド
	public const int RESSOUND_SND_TITLE = 0;
	/// <summary>
	/// Sound indexes run from 0 to 15 in order.
	/// </summary>
	public const int RESSOUND_SND_MAIN1 = 1;
	public const int RESSOUND_SND_MAIN2 = 2;
	public const int RESSOUND_SND_MAIN3 = 3;
	public const int RESSOUND_SND_HAPPY = 4;
	public const int RESSOUND_SND_SAD = 5;
	public const int RESSOUND_SND_NYUUKIN = 6;
	public const int RESSOUND_SND_SHUKKIN = 7;
	public const int RESSOUND_SND_SMILE = 8;
	public const int RESSOUND_SND_SETUP = 9;
	public const int RESSOUND_SND_REMOVE = 10;
	public const int RESSOUND_SND_DAMAGE = 11;
	public const int RESSOUND_SND_BATTLE = 12;
	public const int RESSOUND_SND_WIN = 13;
	public const int RESSOUND_SND_LOSE = 14;
	public const int RESSOUND_SND_DEATH = 15;
	public const int RESSOUND_SND_SE01 = 7;

	// ソフトキー
	public const int SOFT_NONE = 0;
	/// <summary>
	/// Soft key IDs run from 0 to 47 with no gaps, which makes 48 values including SOFT_NONE.
	/// </summary>
	public const int SOFT_KETTEI = 1;
	public const int SOFT_SYURYOU = 2;
	public const int SOFT_MODORU = 3;
	public const int SOFT_HAI = 4;
	public const int SOFT_IIE = 5;
	public const int SOFT_KAKUNIN = 6;
	public const int SOFT_SAVE = 7;
	public const int SOFT_MENU = 8;
	public const int SOFT_MAP = 9;
	public const int SOFT_PORT = 10;
	public const int SOFT_CULTIVATION = 11;
	public const int SOFT_NORMAL = 12;
	public const int SOFT_DEPARTURE = 13;
	public const int SOFT_ALL = 14;
	public const int SOFT_KANRYOU = 15;
	public const int SOFT_HELP = 16;
	public const int SOFT_MY = 17;
	public const int SOFT_HIGH_RANK = 18;
	public const int SOFT_SITE = 19;
	public const int SOFT_KAKAKU_ZYUN = 20;
	public const int SOFT_NINKI_ZYUN = 21;
	public const int SOFT_ZAIRYOU_ZYUN = 22;
	public const int SOFT_SEISAN = 23;
	public const int SOFT_KAISHI = 24;
	public const int SOFT_HENSYU = 25;
	public const int SOFT_AISYOU = 26;
	public const int SOFT_KAITEN = 27;
	public const int SOFT_URIBA = 28;
	public const int SOFT_MARKET = 29;
	public const int SOFT_TITLE = 30;
	public const int SOFT_TSUGIE = 31;
	public const int SOFT_KEIEI = 32;
	public const int SOFT_LEFT = 33;
	public const int SOFT_RIGHT = 34;
	public const int SOFT_EXPORT = 35;
	public const int SOFT_AROUND = 36;
	public const int SOFT_DISPATCH = 37;
	public const int SOFT_SCOUT = 38;
	public const int SOFT_AUTO = 39;
	public const int SOFT_HINT = 40;
	public const int SOFT_SORT = 41;
	public const int SOFT_HOSOKU = 42;
	public const int SOFT_INIT = 43;
	public const int SOFT_ESCAPE = 44;
	public const int SOFT_HIGHSPEED = 45;
	public const int SOFT_NORMALSPEED = 46;
	public const int SOFT_CANCEL = 47;

	// システムセーブデータ（保存先プロパティの種類）
	public const int SYSSAVEP_END = 0;
	/**
	 * システムセーブデータ（保存先インデックスの種類）
	 * 
	 * SYSSAVEI_VERを#番目に保存しているとき、
	 * セーブ先のプロパティのインデックス#番目にVERをセットすることを意味する。
	 * そのため、SYSSAVEI_VERの値を変更すると過去に保存していたデータが正しく
	 * 読み込めなくなるので注意。
	 * 
	 * またリリース版と開発中が異なる値だと同様の問題が発生する。
	 * */
	public const int SYSSAVEI_VER = 0;
	public const int SYSSAVEI_FLAG = 1;
	public const int SYSSAVEI_DLCNT = 2;
	public const int SYSSAVEI_BGM_LEVEL = 3;
	public const int SYSSAVEI_SE_LEVEL = 4;
	public const int SYSSAVEI_REGIST_WAIT = 5;
	public const int SYSSAVEI_SAVE1_DATE = 6;
	public const int SYSSAVEI_SAVE2_DATE = 7;
	public const int SYSSAVEI_AUTO1_DATE = 8;
	public const int SYSSAVEI_AUTO2_DATE = 9;
	public const int SYSSAVEI_CURRENT_SAVE = 10;
	public const int SYSSAVEI_FIRST_CHARA = 11;
	public const int SYSSAVEI_TAKING_BRIRILIN = 12;
	public const int SYSSAVEI_TAKING_CHIMPAN = 13;
	public const int SYSSAVEI_OPEN_HIGHSPEED = 14;
	public const int SYSSAVEI_INFINITY_LEVEL = 15;
	public const int SYSSAVEI_NET_INFINITY_LEVEL = 16;
	public const int SYSSAVEI_OMAKE_ON = 17;
	public const int SYSSAVEI_SCREEN_ORIENTATION = 18;
	public const int SYSSAVEI_CURRENCY = 19;
	public const int SYSSAVEI_PADMODE = 20;
	public const int SYSSAVEI_RESTORATION_DATA = 21;
	/// <summary>
	/// SYSSAVEI_END is one past the last index (21), so it sizes the array of these slots. A new
	/// slot must take 22 and move this value to 23. Changing any existing value would move data
	/// that is already saved.
	/// </summary>
	public const int SYSSAVEI_END = 22;

	/// <summary>
	/// Four entries, numbered 0 to 3, with SYSSAVEL_END (4) as the count.
	/// </summary>
	public const int SYSSAVEL_HIGHSCORE = 0;
	public const int SYSSAVEL_NET_HIGHSCORE = 1;
	public const int SYSSAVEL_MONEY_HIGHSCORE = 2;
	public const int SYSSAVEL_MONEY_NET_HIGHSCORE = 3;
	public const int SYSSAVEL_END = 4;

	/// <summary>
	/// This is a single bit in a flag word. It is tested with (flags &amp;
	/// SYSSAVE_FLAG_RES_DOWNLOADED) != 0 and set with |=, so it can be combined with other bits.
	/// </summary>
	public const int SYSSAVE_FLAG_RES_DOWNLOADED = 0x00000001;

	/// <summary>
	/// Entries for the two manual and two auto slots come in pairs, with slot 2 one above slot 1.
	/// For example, SAVE1_NAME is 2 and SAVE2_NAME is 3, and AUTO1_MONEY is 10 and AUTO2_MONEY is
	/// 11.
	/// </summary>
	public const int SYSSAVES_HIGHSCORE_NAME = 0;
	public const int SYSSAVES_MONEY_HIGHSCORE_NAME = 1;
	public const int SYSSAVES_SAVE1_NAME = 2;
	public const int SYSSAVES_SAVE2_NAME = 3;
	public const int SYSSAVES_SAVE1_MONEY = 4;
	public const int SYSSAVES_SAVE2_MONEY = 5;
	public const int SYSSAVES_SAVE1_RANKS = 6;
	public const int SYSSAVES_SAVE2_RANKS = 7;
	public const int SYSSAVES_AUTO1_NAME = 8;
	public const int SYSSAVES_AUTO2_NAME = 9;
	public const int SYSSAVES_AUTO1_MONEY = 10;
	public const int SYSSAVES_AUTO2_MONEY = 11;
	public const int SYSSAVES_AUTO1_RANKS = 12;
	public const int SYSSAVES_AUTO2_RANKS = 13;
	public const int SYSSAVES_FIRST_CHARA = 14;
	public const int SYSSAVES_ERROR = 15;
	public const int SYSSAVES_INFINITY_NAME = 16;
	/// <summary>
	/// This is one past SYSSAVES_INFINITY_NAME (16), so it gives 17 slots.
	/// </summary>
	public const int SYSSAVES_END = 17;

	/// <summary>
	/// Two entries, numbered 0 and 1, with SYSSAVEB_END (2) as the count.
	/// </summary>
	public const int SYSSAVEB_TITLE_CHARAS = 0;
	public const int SYSSAVEB_TAKING_OVER = 1;
	public const int SYSSAVEB_END = 2;

	// データファイルの種類（保存先プロパティの種類）
	public const int DATA_AREA = 0;
	/// <summary>
	/// Data file kinds run from 0 to 13. No _END value follows this group, so there are fourteen
	/// kinds, and any array holding one slot per kind needs length 14.
	/// </summary>
	public const int DATA_CATEGORY = 1;
	public const int DATA_CHARA = 2;
	public const int DATA_CHIP = 3;
	public const int DATA_EVENT = 4;
	public const int DATA_ITEM = 5;
	public const int DATA_JOB = 6;
	public const int DATA_TECHNIQUE = 7;
	public const int DATA_COLONY = 8;
	public const int DATA_ORDER = 9;
	public const int DATA_BTLCMD = 10;
	public const int DATA_BTLFLD = 11;
	public const int DATA_CULTURE = 12;
	public const int DATA_BULLET = 13;

	// セーブファイルの種類
	public const int SAVEP_EVENT_NUM = 0;
	/// <summary>
	/// This group has a single entry, SAVEP_EVENT_NUM, so SAVEP_END is 1.
	/// </summary>
	public const int SAVEP_END = 1;

	/// <summary>
	/// Per-play save slots run from 0 to 41 with no gaps. Like the system save indexes, each value
	/// is a position in stored data, so renumbering an existing slot would shift what older saves
	/// hold.
	/// </summary>
	public const int SAVEI_YEAR = 0;
	public const int SAVEI_MONTH = 1;
	public const int SAVEI_WEEK = 2;
	public const int SAVEI_TIME = 3;
	public const int SAVEI_ROCKET_X = 4;
	public const int SAVEI_ROCKET_Y = 5;
	public const int SAVEI_ROCKET_HEIGHT = 6;
	public const int SAVEI_ROCKET_VH = 7;
	public const int SAVEI_ROCKET_WAIT = 8;
	public const int SAVEI_ROCKET_FRAME = 9;
	public const int SAVEI_ROCKET_MODE = 10;
	public const int SAVEI_ROCKET_RANGE = 11;
	public const int SAVEI_ROCKET_CAPACITY = 12;
	public const int SAVEI_HUMAN_COUNT = 13;
	public const int SAVEI_CURSOR_X = 14;
	public const int SAVEI_CURSOR_Y = 15;
	public const int SAVEI_SELECT_INFO = 16;
	public const int SAVEI_CIVILIZATION_LEVEL = 17;
	public const int SAVEI_FLAG = 18;
	public const int SAVEI_CULTURE_POINT = 19;
	public const int SAVEI_DEVELOP_ITEM = 20;
	public const int SAVEI_DEVELOP_TIME = 21;
	public const int SAVEI_UPDATEITEM_WAIT = 22;
	public const int SAVEI_SPIRIT_MAX = 23;
	public const int SAVEI_EXPLORE_RANDOM_EVENT_WAIT = 24;
	public const int SAVEI_EXPLORE_RANDOM_EVENT_POST = 25;
	public const int SAVEI_EXPLORE_RANDOM_EVENT_WORTH = 26;
	public const int SAVEI_RIDE_TALK_CHARA = 27;
	public const int SAVEI_MAIN_BGM_GRADE = 28;
	public const int SAVEI_CUSTOMERS = 29;
	public const int SAVEI_PLANET_LEVEL = 30;
	public const int SAVEI_QUALITY = 31;
	public const int SAVEI_GAME_SPEED = 32;
	public const int SAVEI_BUILD_HINT = 33;
	public const int SAVEI_INFINITY_LEVEL = 34;
	public const int SAVEI_ENDING = 35;
	public const int SAVEI_BATTLE_SPEED = 36;
	public const int SAVEI_OMAKE_MODE = 37;
	public const int SAVEI_BATTLE_HIGHSPEED_OPEN = 38;
	public const int SAVEI_SAVEDATA_VERSION = 39;
	public const int SAVEI_QUALITY2 = 40;
	public const int SAVEI_RESTORE_OLD_LOAD = 41;
	/// <summary>
	/// This is one past SAVEI_RESTORE_OLD_LOAD (41), which gives 42 slots.
	/// </summary>
	public const int SAVEI_END = 42;

	/// <summary>
	/// Each FLAG_ value is a distinct bit, so flags can be combined in one int. For example,
	/// FLAG_EXPLORE | FLAG_CULTURE_POINT gives 0x30, and that word is tested with a bitwise AND
	/// against each flag.
	/// </summary>
	public const int FLAG_BLOCK_EXPLORE = 0x00000001;
	public const int FLAG_RESCUE = 0x00000002;
	public const int FLAG_TECHNIQUE = 0x00000008;
	public const int FLAG_EXPLORE = 0x00000010;
	public const int FLAG_CULTURE_POINT = 0x00000020;
	/// <summary>
	/// The EXPL_ flags sit in a higher bit range (0x100 to 0x800), so they do not overlap the lower
	/// flags above and can be kept in the same word.
	/// </summary>
	public const int FLAG_EXPL_BUILD = 0x00000100;
	public const int FLAG_EXPL_BUILD_ROAD = 0x00000200;
	public const int FLAG_EXPL_CUSTOMER_FOLLOW = 0x00000400;
	public const int FLAG_EXPL_VSCROLL = 0x00000800;

	/// <summary>
	/// One entry, money at index 0, with SAVEL_END as the count of 1.
	/// </summary>
	public const int SAVEL_MONEY = 0;
	public const int SAVEL_END = 1;

	/// <summary>
	/// One entry, the name at index 0, with SAVES_END as the count of 1.
	/// </summary>
	public const int SAVES_NAME = 0;
	public const int SAVES_END = 1;

	/// <summary>
	/// Per-play save slots run from 0 to 25 with no gaps.
	/// </summary>
	public const int SAVEB_HUMANS = 0;
	public const int SAVEB_DELAY_EVENTS = 1;
	public const int SAVEB_FIND_CHIPS = 2;
	public const int SAVEB_HAVE_CHIPS = 3;
	public const int SAVEB_MAP = 4;
	public const int SAVEB_BULLETS = 5;
	public const int SAVEB_CHARAS = 6;
	public const int SAVEB_STOCK = 7;
	public const int SAVEB_FIND_ITEMS = 8;
	public const int SAVEB_RESEARCH_ITEMS = 9;
	public const int SAVEB_MAKE_EQUIPS = 10;
	public const int SAVEB_TECHNIQUE_LEVEL = 11;
	public const int SAVEB_COLONIES = 12;
	public const int SAVEB_DISPATCH_TEAMS = 13;
	public const int SAVEB_CHIP_VISITORS = 14;
	public const int SAVEB_EXPLORE_EVENT = 15;
	public const int SAVEB_CONTAINERS = 16;
	public const int SAVEB_BATTLE_FIELD = 17;
	public const int SAVEB_ROCK = 18;
	public const int SAVEB_RECORD = 19;
	public const int SAVEB_NEW_CHIP_MODELS = 20;
	public const int SAVEB_NEW_DEVELOPS = 21;
	public const int SAVEB_NEW_PLANETS = 22;
	public const int SAVEB_PLANET_EXPLORE_MEMBER = 23;
	public const int SAVEB_MAPCHIP_EXPLORE_MEMBER = 24;
	public const int SAVEB_BLOCK_EXPLORE_MEMBER = 25;
	/// <summary>
	/// This is one past SAVEB_BLOCK_EXPLORE_MEMBER (25), which gives 26 slots.
	/// </summary>
	public const int SAVEB_END = 26;

	// その他定数
	public const int DAY_SECOND = 18;
	public const int FRAME_TIME = 240;
	public const int POPUP_ASSIST = 0;
	/// <summary>
	/// Chip IDs are listed out of numeric order; CHIP_BRIDGE00 (46) comes after CHIP_MARSHLAND_EDGE
	/// (87). Compare by value, not by where a constant sits in this list.
	/// </summary>
	public const int CHIP_GROUND = 0;
	public const int CHIP_GRASS = 1;
	public const int CHIP_KOUZI = 5;
	public const int CHIP_HOUSE = 7;
	public const int CHIP_BASE = 12;
	public const int CHIP_MEADOW_EDGE = 86;
	public const int CHIP_MARSHLAND_EDGE = 87;
	public const int CHIP_BRIDGE00 = 46;
	public const int CHIP_VICTIM_HOLE = 147;
	public const int CHIP_MASS_DRIVER = 149;
	public const int CHIP_JIZOU = 138;
	public const int CHIP_YATAI = 143;
	/// <summary>
	/// Effect kinds run from 0 to 8 with no gaps.
	/// </summary>
	public const int EFF_SURPLUS = 0;
	public const int EFF_DEFICIT = 1;
	public const int EFF_DAMAGE = 2;
	public const int EFF_ANIMATION = 3;
	public const int EFF_CHARA_POP = 4;
	public const int EFF_BATTLE_ANIMATION = 5;
	public const int EFF_FRIENDSHIP_UP = 6;
	public const int EFF_CULTURE = 7;
	public const int EFF_POP_BATTLE_SEB = 8;

	/// <summary>
	/// Counts of material and commodity kinds, 4 and 3.
	/// </summary>
	public const int MATERIAL_MAX = 4;
	public const int COMMODITY_MAX = 3;
	/// <summary>
	/// These are fixed item IDs.
	/// </summary>
	public const int ITEM_CHIMPAN_SUIT = 65;
	public const int ITEM_BRIRILIN_SUIT = 66;
	public const int ITEM_FOREST_CUT = 92;

	/// <summary>
	/// Event IDs start at 100 and rise, but not every number in the range has a name here. Code
	/// should use these constants rather than loop over the range.
	/// </summary>
	public const int EVENT_NEWGAME = 100;
	public const int EVENT_EXPL_BUILD = 101;
	public const int EVENT_NEW_SETTLER = 102;
	public const int EVENT_FRIEND_UP = 103;
	public const int EVENT_DEVELOPED_COMMODITY = 104;
	public const int EVENT_DEVELOPED_BUILD = 105;
	public const int EVENT_START_STUDY_GROUP = 106;
	public const int EVENT_NEGO_OK = 107;
	public const int EVENT_RESEARCH_BREAK = 109;
	public const int EVENT_RESEARCH_RETURN1 = 110;
	public const int EVENT_RESEARCH_RETURN2 = 111;
	public const int EVENT_REPORT_STUDY_GROUP = 112;
	public const int EVENT_TEC_GET = 113;
	public const int EVENT_TEC_LEVELUP = 114;
	public const int EVENT_DEVELOPING = 115;
	public const int EVENT_BATTLE_LOSE = 116;
	public const int EVENT_BATTLE_WIN = 117;
	public const int EVENT_BATTLE_PERFECT_WIN = 118;
	public const int EVENT_RESCUE = 119;
	public const int EVENT_EXPL_EXPLORER1 = 120;
	public const int EVENT_LEAD_BASE = 122;//未使用。旧敵陣地制圧イベント
	public const int EVENT_BASE_RECAPTURE = 124;//未使用。旧ショッピングモール再制圧イベント
	public const int EVENT_BLOCK_SCURE = 125;
	public const int EVENT_SALE_OK = 126;
	public const int EVENT_SALE_NG = 127;
	public const int EVENT_EXPLORE_START_ONLY = 129;//未使用。旧任務開始直後の一言コメント
	public const int EVENT_FIRST_EXPORT = 130;//未使用。旧最初の交易を開始したとき。
	public const int EVENT_FIRST_SETTLE = 131;
	public const int EVENT_SECRET_MONEY1 = 133;
	public const int EVENT_SECRET_MONEY2 = 134;
	public const int EVENT_LEAD_PLANT = 135;
	public const int EVENT_FIRST_PLANT_BUILD = 138;
	public const int EVENT_COMPLETE_EXPLORE_CAVE = 139;
	public const int EVENT_START_SIGHTSEEING = 140;
	public const int EVENT_FIND_SPACE_CENTER = 141;
	public const int EVENT_ROCKET_RANGE_UP = 142;
	public const int EVENT_ROCKET_CAPACITY_UP = 143;
	public const int EVENT_LIFE_UP = 144;
	public const int EVENT_FIGHTING_UP = 145;
	public const int EVENT_WORKING_UP = 146;
	public const int EVENT_EXPLORE_UP = 147;
	public const int EVENT_EXPLORE_SPEED_UP = 148;
	public const int EVENT_EXPLORE_SPEED_DOWN = 149;
	public const int EVENT_GIVE_MINING_TEC = 150;
	public const int EVENT_GIVE_PROCESS_TEC = 151;
	public const int EVENT_ED_START = 152;
	public const int EVENT_ED_HIGHSCORE = 153;
	public const int EVENT_ED_LOWSCORE = 154;
	public const int EVENT_NONE_SPACEPORT = 155;
	public const int EVENT_NONE_HOTEL = 156; //未使用
	public const int EVENT_NONE_SOUVENIR = 157;//未使用。旧お土産屋に客が少ないイベント
	public const int EVENT_JAM_SPACEPORT = 158;
	public const int EVENT_JAM_HOTEL = 159;
	public const int EVENT_FIRST_TECHNIQUE = 160;
	public const int EVENT_RACK_MATERIAL = 161;
	public const int EVENT_FIRST_REBUILDING = 162;
	public const int EVENT_EXPLORE_CONTINUE_ASK = 163;
	public const int EVENT_EXPLORE_CONTINUE_ASK_NG = 164;
	public const int EVENT_EXPLORE_CONTINUE = 165;
	public const int EVENT_EXPLORE_BREAK = 166;
	public const int EVENT_PLANET_LEVELUP = 167;
	/// <summary>
	/// The numbered level-up events follow EVENT_PLANET_LEVELUP (167) in order, so LEVELUPn is 167
	/// + n. For example, LEVELUP3 is 170 and LEVELUP10 is 177.
	/// </summary>
	public const int EVENT_PLANET_LEVELUP1 = 168;
	public const int EVENT_PLANET_LEVELUP2 = 169;
	public const int EVENT_PLANET_LEVELUP3 = 170;
	public const int EVENT_PLANET_LEVELUP4 = 171;
	public const int EVENT_PLANET_LEVELUP5 = 172;
	public const int EVENT_PLANET_LEVELUP6 = 173;
	public const int EVENT_PLANET_LEVELUP7 = 174;
	public const int EVENT_PLANET_LEVELUP8 = 175;
	public const int EVENT_PLANET_LEVELUP9 = 176;
	public const int EVENT_PLANET_LEVELUP10 = 177;
	public const int EVENT_LEARNING_SKILL = 178;
	/// <summary>
	/// Three consecutive events, numbered 179 to 181.
	/// </summary>
	public const int EVENT_INFINITY_WIN1 = 179;
	public const int EVENT_INFINITY_WIN2 = 180;
	public const int EVENT_INFINITY_WIN3 = 181;
	public const int EVENT_INFINITY_GET_BRIRILIN = 182;
	public const int EVENT_FIRST_JIZOU = 183;
	public const int EVENT_FIRST_YATAI = 184;
	public const int EVENT_ESCAPE = 185;
	public const int EVENT_FIRST_RANKS_EDIT = 186;

	/// <summary>
	/// These are fixed character IDs.
	/// </summary>
	public const int CHARA_MINAKO = 0;
	public const int CHARA_FUZIOKA = 3;

	/// <summary>
	/// These are field positions within one node record. NODE_END (8) is the number of fields from
	/// NODE_COST to NODE_QUEUE.
	/// </summary>
	public const int NODE_COST = 0;
	public const int NODE_HCOST = 1;
	public const int NODE_X = 2;
	public const int NODE_Y = 3;
	public const int NODE_FROM_X = 4;
	public const int NODE_FROM_Y = 5;
	public const int NODE_FIX = 6;
	public const int NODE_QUEUE = 7;
	public const int NODE_END = 8;

	// シャトル状態
	public const int ROCKETMODE_NONE = 0;
	/// <summary>
	/// Rocket modes are numbered 0 to 4.
	/// </summary>
	public const int ROCKETMODE_START = 1;
	public const int ROCKETMODE_EXEC = 2;
	public const int ROCKETMODE_RETURN = 3;
	public const int ROCKETMODE_WAIT = 4;

	// ウインドウサイズ
	public const int WINDOW1_WIDTH = 218;
	/// <summary>
	/// Each window has a width and a height constant.
	/// </summary>
	public const int WINDOW1_HEIGHT = 186;
	public const int WINDOW2_WIDTH = 218;
	public const int WINDOW2_HEIGHT = 174;
	public const int WINDOW3_WIDTH = 218;
	public const int WINDOW3_HEIGHT = 80;
	public const int WINDOW4_WIDTH = 218;
	public const int WINDOW4_HEIGHT = 120;
	public const int WINDOW5_WIDTH = 218;
	public const int WINDOW5_HEIGHT = 174;
	public const int WINDOW6_WIDTH = 218;
	public const int WINDOW6_HEIGHT = 137;
	public const int WINDOW7_WIDTH = 218;
	public const int WINDOW7_HEIGHT = 186;
	public const int WINDOW8_WIDTH = 218;
	public const int WINDOW8_HEIGHT = 160;
	public const int WINDOW9_WIDTH = 218;
	public const int WINDOW9_HEIGHT = 186;
	public const int WINDOW10_WIDTH = 218;
	public const int WINDOW10_HEIGHT = 200;
	public const int WINDOW11_WIDTH = 218;
	public const int WINDOW11_HEIGHT = 168;
	public const int WINDOW12_WIDTH = 218;
	public const int WINDOW12_HEIGHT = 184;
	public const int WINDOW13_WIDTH = 218;
	public const int WINDOW13_HEIGHT = 184;
	/// <summary>
	/// WINDOW14 is the only window here that is not 218 wide; it is 190 by 116.
	/// </summary>
	public const int WINDOW14_WIDTH = 190;
	public const int WINDOW14_HEIGHT = 116;
	public const int WINDOW15_WIDTH = 218;
	public const int WINDOW15_HEIGHT = 184;
	public const int WINDOW16_WIDTH = 218;
	public const int WINDOW16_HEIGHT = 168;
	public const int WINDOW17_WIDTH = 218;
	public const int WINDOW17_HEIGHT = 168;
	public const int WINDOW18_WIDTH = 218;
	public const int WINDOW18_HEIGHT = 168;
	public const int WINDOW19_WIDTH = 218;
	public const int WINDOW19_HEIGHT = 186;
	public const int WINDOW20_WIDTH = 218;
	public const int WINDOW20_HEIGHT = 152;
	public const int WINDOW21_WIDTH = 218;
	public const int WINDOW21_HEIGHT = 168;
	public const int WINDOW22_WIDTH = 218;
	public const int WINDOW22_HEIGHT = 186;
	public const int WINDOW23_WIDTH = 218;
	public const int WINDOW23_HEIGHT = 186;
	public const int WINDOW24_WIDTH = 218;
	public const int WINDOW24_HEIGHT = 136;
	public const int WINDOW25_WIDTH = 218;
	public const int WINDOW25_HEIGHT = 202;
	public const int WINDOW26_WIDTH = 218;
	public const int WINDOW26_HEIGHT = 154;
	public const int WINDOW27_WIDTH = 218;
	public const int WINDOW27_HEIGHT = 186;

	// 疲労値等
	public const int FATIGUE_FRAME = 20;
	/// <summary>
	/// These are fixed per-action amounts; FATIGUE_HEAL_SLEEP is 50 and FATIGUE_WORK is 30.
	/// </summary>
	public const int FATIGUE_WORK = 30;
	public const int FATIGUE_HEAL_SLEEP = 50;
	/// <summary>
	/// These two are written with an explicit + sign, matching the positive RELAX_MAX below.
	/// </summary>
	public const int FATIGUE_RELAX = (+1000);
	public const int FATIGUE_STRESS = (+2000);
	/// <summary>
	/// RELAX_MAX and STRESS_MAX mirror each other at +2000 and -2000, which gives a range 4000
	/// wide.
	/// </summary>
	public const int RELAX_MAX = (+2000);
	public const int STRESS_MAX = (-2000);
	public const int HUNGRY_FRAME = 0;

	// 戦闘力
	public const int BATTLE_SPIRIT_MAX = 10000;//先頭員はHPx3、二番目はHPx2　三番目は1
	public const int BATTLE_SPIRIT_SUB = 10;//1フレームの消費量

	// シャドウ影ブロック数
	public const int SPACE_HEIGHT = 100;
	/// <summary>
	/// SKY_HEIGHT (50) is half of SPACE_HEIGHT (100).
	/// </summary>
	public const int SKY_HEIGHT = 50;

	// シャトル速度
	public const int ASCEND_DESCENT_SPEED = 3;
	/// <summary>
	/// UFO_SPEED (6) is twice ASCEND_DESCENT_SPEED (3).
	/// </summary>
	public const int UFO_SPEED = 6;

	// その他文字列
	public const String STR_EXPLORE_EXIST = "探索隊は一隊だけ組織出来ます";

	// 初期基地設定
	public const int FIRST_HUMAN_X = 1;
	/// <summary>
	/// The starting human stands at (1, 4), and the base block is (0, 0).
	/// </summary>
	public const int FIRST_HUMAN_Y = 4;
	public const int BASE_BLOCK_X = 0;
	public const int BASE_BLOCK_Y = 0;

	/// <summary>
	/// These hold the boot, title and game forms. Each is null until assigned.
	/// </summary>
	public form.BootForm frmBoot_;
	public form.TitleForm frmTitle_;
	public form.GameForm frmGame_;

	// =============================================================
	// ======              共通リソース管理コンポーネント   ======
	// =============================================================
	// 設定値共通など
	public int[] addrSC_;

	// 画像共通層
	public bririlin.unity.ui.ResourceManager resCom_;

	// 画像キャラ体層
	public bririlin.unity.ui.ResourceManager resNBody_;
	/// <summary>
	/// This is the manager for the battle_body sheet layer. resNBody_ above is the one for the
	/// normal_body sheet.
	/// </summary>
	public bririlin.unity.ui.ResourceManager resBBody_;
	/// <summary>
	/// An int array stored next to the body-layer managers.
	/// </summary>
	public int[] damageRatio_;

	// 画像キャラ頭層
	public bririlin.unity.ui.ResourceManager resHead_;

	// 画像キャラ武装層
	public bririlin.unity.ui.ResourceManager resWeapon_;

	/// <summary>
	/// This resource manager has no comment of its own. It sits with the weapon layer.
	/// </summary>
	public bririlin.unity.ui.ResourceManager resBullet_;

	// 画像ゲーム層
	public bririlin.unity.ui.ResourceManager resGame_;
	/// <summary>
	/// Unlike the public fields around it, this field is private, so only AppData members can reach
	/// it.
	/// </summary>
	Dictionary<FUKIDASHI, FukidashiData> FukidashiText;

	// 画像バトル層
	public bririlin.unity.ui.ResourceManager resBattle_;

	// 画像戦場層
	public bririlin.unity.ui.ResourceManager resBattleField_;
	/// <summary>
	/// An int stored next to the battlefield resource manager.
	/// </summary>
	public int loadedBattleField_;

	// 画像惑星層
	public bririlin.unity.ui.ResourceManager resPlanet_;

	// 画像サウンド
	public bririlin.unity.ui.ResourceManager resSound_;

	// システムセーブデータ管理コンポーネント
	public bririlin.unity.util.Property sysSave_;

	// =============================================================
	// ======				１プレイごとのリソース管理		   ======
	// =============================================================
	public bririlin.unity.util.Property save_;

	// =============================================================
	// ======	　　　　　　			ゲームデータ				======
	// =============================================================
	// ポップアップメッセージ
	public java.util.Vector popupMessages_;

	// トーク
	static public string[] talks_;

	// ニュース
	public int[] newsTypes_;
	/// <summary>
	/// The news types, titles and texts are kept in three separate arrays.
	/// </summary>
	public string[] newsTitles_;
	public string[] newsTexts_;

	// チップモデル
	public data.ChipModel[] chipModels_;

	// 都市マップ
	public game.Map map_;

	// 発見されていないチップモデル
	public bool[] findChipModels_;

	// 所有しているチップモデル
	public int[] haveChipModels_;

	/// <summary>
	/// An int array stored next to the chip-model arrays.
	/// </summary>
	public int[] chipVisitorsTotal_;

	// チップのリソースマネージャ
	public bririlin.unity.ui.ResourceManager resChip_;
	/// <summary>
	/// This is a second chip resource manager. The int after it is stored alongside it.
	/// </summary>
	public bririlin.unity.ui.ResourceManager resChipSeason_;
	public int loadedChipResourceSeason_;

	// エフェクト
	public java.util.Vector effect_;

	// 破壊された煙
	public java.util.Vector destructSmokes_;

	// マニュアル
	public string[] manualTexts_;

	// カテゴリデータ
	public data.CategoryData[] categoryData_;

	// アイテムデータ
	public data.ItemData[] itemData_;
	/// <summary>
	/// Item data, stock, found items, researched items and made equipment are kept in separate
	/// arrays, all declared under the item data heading.
	/// </summary>
	public int[] stock_;
	public bool[] findItems_;
	public bool[] researchItems_;
	public bool[] makeEquips_;

	/// <summary>
	/// An int array of plant item counts.
	/// </summary>
	public int[] plantItemCount_;

	public data.MotionSetData[] motionSetData_;//モーションセット（キャラシートデータのシートの設定用データ）

	// 中継拠点データ
	public data.VehicleData[] vehicleData_;
	/// <summary>
	/// This is the resource manager for the vehicle parts that the RES_VEHICLE ID refers to.
	/// </summary>
	public bririlin.unity.ui.ResourceManager resVehicle_;

	// 技術データ
	public data.TechniqueData[] techniqueData_;
	/// <summary>
	/// An int array kept next to techniqueData_.
	/// </summary>
	public int[] techniqueLevel_;

	// 新規チップモデル
	public bool[] newChipModels_;

	// 新規開発
	public bool[] newDevelops_;

	// 新規惑星
	public bool[] newPlanets_;

	// ゲーム画面の代わりに表示するオフラインスクリーン
	public bririlin.unity.graphics.Offscreen offGameScreen_;
	/// <summary>
	/// DAY_SECOND is 18, so three offline days are stored here as 54.
	/// </summary>
	public int offDate_;// オフライン中の経過日数 * DAY_SECOND
	public int offDateLength_;// offDateの表記上の日数（1日を24時間としてoffDateを表記したもの）
	/// <summary>
	/// This is a long rather than an int, so the offline sales total is not held to the int range.
	/// </summary>
	public long offMoney_;// オフライン中の売上合計

	/// <summary>
	/// This array is private, so only AppData members can use it.
	/// </summary>
	int[] tmpInt4_;

	// イベントデータ
	public data.EventData[] eventData_;
	/// <summary>
	/// An int array kept next to eventData_. The per-play save has a separate slot,
	/// SAVEP_EVENT_NUM.
	/// </summary>
	public int[] eventNum_;
	public java.util.Vector delayEvents_;
	public string[] eventMsgs_;

	// =============================================================
	// ======				プレイヤー・キャラ情報			   ======
	// =============================================================
	// キャラクターデータ
	public data.Character[] characters_;

	// 建築場にいる人間リスト（探索中は含まず、宇宙ポートにいるとき含む）
	public java.util.Vector humans_;

	// 戦闘部隊リスト
	public java.util.Vector soldierForce_;
	/// <summary>
	/// This list sits next to soldierForce_ for the opposing side.
	/// </summary>
	public java.util.Vector enemyForce_;

	/// <summary>
	/// These two fields are static, so a single value is shared by all AppData instances and can be
	/// read without an instance.
	/// </summary>
	public static int currentSaveSlot_;
	public static int currentSaveType_;

	/// <summary>
	/// A list kept apart from the bulletData_ table further down.
	/// </summary>
	public java.util.Vector bullets_;

	public int killCount_;

	// キャラ体体勢
	public int frontRot_;
	/// <summary>
	/// backRot_ pairs with frontRot_ above it.
	/// </summary>
	public int backRot_;

	// 立絵のリソースタイプ、どの層から読み込むかに使う
	// "NB"=normal_body, "BB"=battle_body
	public string[] characterSource_;

	// 戦闘部隊リスト
	public java.util.Vector soldiers_;
	/// <summary>
	/// These are separate lists from soldierForce_ and enemyForce_ above.
	/// </summary>
	public java.util.Vector enemies_;

	// =============================================================
	// ======				惑星情報						   ======
	// =============================================================
	public data.PlanetData[] planetData_;

	// 探索場所データ
	public data.ExploreData[] exploreData_;
	/// <summary>
	/// This second ExploreData array is declared next to exploreData_.
	/// </summary>
	public data.ExploreData[] exploreTree_;

	// 対象惑星に参加する人がIDで入ってる
	public int[] explorePlanetMember_;
	// 対象ブロックに参加する人がIDで入ってる
	public int[] exploreBlockMember_;
	// 対象マップチップに参加する人がIDで入ってる
	public int[] exploreMapChipMember_;

	// プラットフォーム
	public string platform_;

	/// <summary>
	/// A bool whose name says it stands as a flag.
	/// </summary>
	public bool alphaRectPossible_;

	// 戦闘思考ログ
	public java.util.Vector battleLog_;

	// 戦闘力値
	public int[] battleSpirit_;

	// 戦闘スキルデータ
	public data.SkillData[] skillData_;

	// 戦場データ
	public data.BattleFieldData[] battleFieldData_;

	// 戦場テーブル（해당 블록 X, Y에 해당하는 배열)
	public string[] mapBlockSource_;

	// バレットデータ
	public data.BulletData[] bulletData_;

	// 探索隊データ
	public java.util.Vector dispatchTeam_;
	/// <summary>
	/// These three ints sit under the explore team heading, next to dispatchTeam_.
	/// </summary>
	public int scriptArgCharacter_;
	public int scriptArgExploreEvent_;
	public int scriptArgIsExplore_;

	// コンテナデータ
	public java.util.Vector containers_;

	// =============================================================
	// ====== 記録									  ======
	// =============================================================
	public long[] recordPackingCount_;
	/// <summary>
	/// Most record fields are long, or arrays of long, so that totals counted up over a long game
	/// are not held to the int range.
	/// </summary>
	public long[] recordTotalComeShopJobCount_;
	public long[] recordTotalComeRackCount_;
	public long recordTotalItemProfit_;
	public long[] recordYearlyComeRackCount_;
	public long[] recordMonthlyItemProfit_;
	public long recordMonthlyMoney_;
	public long recordMonthlySmile_;
	public long recordMonthlyComeJob_;
	public long recordMonthlyPackingCount_;
	public long recordMonthlyFirstMoney_;
	/// <summary>
	/// This is a jagged array with three levels, and each level must be allocated before it is
	/// used.
	/// </summary>
	public long[][][] recordReports_;

	//========================
	//  スクリプト
	//=========================
	public int saveLine_;

	//セーブデータに関わらない一時定点変数
	public int settleX_;
	/// <summary>
	/// settleY_ pairs with settleX_. By the heading above, neither is part of save data.
	/// </summary>
	public int settleY_;

	/// <summary>
	/// The space port queue holds at most 3.
	/// </summary>
	public const int SPACE_PORT_MAX_QUEUE = 3;

	// コンテナデータ
	public const int CONTAINER_X = 0;
	/// <summary>
	/// Field positions within one container record. CONTAINER_END (4) is the field count.
	/// </summary>
	public const int CONTAINER_Y = 1;
	public const int CONTAINER_H = 2;
	public const int CONTAINER_VH = 3;
	public const int CONTAINER_END = 4;

	// 報告書の単位
	public const int REPORTTERM_WEEK = 0;
	/// <summary>
	/// Three report terms, numbered 0 to 2, with REPORTTERM_END as the count.
	/// </summary>
	public const int REPORTTERM_MONTH = 1;
	public const int REPORTTERM_YEAR = 2;
	public const int REPORTTERM_END = 3;

	// 報告書の収支の分類
	public const int REPORTTYPE_IN = 0;
	/// <summary>
	/// Two report types, in and out, with REPORTTYPE_END (2) as the count.
	/// </summary>
	public const int REPORTTYPE_OUT = 1;
	public const int REPORTTYPE_END = 2;

	// 項目の種類
	public const int REPORT_COMMODITY = 0;
	/// <summary>
	/// Nine report items, numbered 0 to 8, with REPORT_END (9) as the count.
	/// </summary>
	public const int REPORT_EXPLORE = 1;
	public const int REPORT_BUILDING = 2;
	public const int REPORT_MAINTENANCE = 3;
	public const int REPORT_EXPENSES = 4;
	public const int REPORT_DEVELOP = 5;
	public const int REPORT_ETC = 6;
	public const int REPORT_TOURIST = 7;
	public const int REPORT_CULTURE = 8;
	public const int REPORT_END = 9;

	// 項目別収支の分類
	public const int REPORTFLAG_IN = (1 << REPORTTYPE_IN);//1
	/// <summary>
	/// Each flag is 1 shifted left by its REPORTTYPE_ value. Together the two give a mask of 3, and
	/// adding a third type would give 4.
	/// </summary>
	public const int REPORTFLAG_OUT = (1 << REPORTTYPE_OUT);//2


	//==============================
	// ゲーム中でだけ使う変数
	//==============================

	// 再利用のためにnewしない変数
	int[] getIsometricView_tmp;
	/// <summary>
	/// These buffers have no initializer, so each one is null until code assigns it.
	/// </summary>
	int[]getCellCenter_tmp;                                           // 各セルの活中心
	int[] getCellLocation_tmp;            //座標セットの引数なのでnewしない
	int[] transformTopView_tmp;
	int[] transformIsometricView_tmp;
	/// <summary>
	/// The field can start at SENDSTATE_WAIT even though that const is declared below it, because
	/// C# resolves const values no matter where they are declared.
	/// </summary>
	int sendState_ = SENDSTATE_WAIT;

	// 送信状態
	const int SENDSTATE_WAIT = 0;
	/// <summary>
	/// Two send states, numbered 0 and 1.
	/// </summary>
	const int SENDSTATE_CONNECTING = 1;

	/// <summary>
	/// crossPoint2Tmp_ is jagged, so each inner array must be set up on its own before use.
	/// </summary>
	int[] crossPointTmp_;
	int[][] crossPoint2Tmp_;

	int[] rotatePoint_tmp;

	/// <summary>
	/// Margins of 4 in width and 1 in height.
	/// </summary>
	public const int FILL_MARGIN_W = 4;
	public const int FILL_MARGIN_H = 1;

	// メモリ再利用のためint配列にまとめる
	int[] getOrderPosition_tmp;
	/// <summary>
	/// These two reused buffers are declared without initializers, like the other _tmp fields.
	/// </summary>
	int[] getOrderPosition2_tmp;

	/// <summary>
	/// Two outline Image and Graphics pairs, private and null until assigned.
	/// </summary>
	bririlin.unity.ui.Image imgOutline1_;
	bririlin.unity.ui.Graphics graOutline1_;
	bririlin.unity.ui.Image imgOutline2_;
	bririlin.unity.ui.Graphics graOutline2_;
	int[] getAllStock_tmp;

	// メモリ再利用用
	int[] drawCommand_tmp;

	/// <summary>
	/// A private reused buffer with no initializer.
	/// </summary>
	int[] getEvenlyDivisionArea_tmp_;

	// 帰る矢印の横にwindow1を作るときに利用するImage(imgTemporary_)とGraphics(graTemporary_)
	bririlin.unity.ui.Image imgTemporary_;
	/// <summary>
	/// bakTemporary_ is a third Graphics field kept with the temporary pair.
	/// </summary>
	bririlin.unity.ui.Graphics graTemporary_;
	bririlin.unity.ui.Graphics bakTemporary_;

	public const int MD_PROFIT_RATIO = 50; // 解説書上の(万倍した)銀河物流事業化ボーナスの代わりになる数値
	/// <summary>
	/// The first open block is (0, 1). The base block above is (0, 0).
	/// </summary>
	public const int INIT_OPEN_BLOCK_X = 0;
	public const int INIT_OPEN_BLOCK_Y = 1;
	/// <summary>
	/// The ending year is 15.
	/// </summary>
	public const int ENDING_YEAR = 15;
}// end class
} // end namespace
