/*
 * Holds the game screen's state codes, layout constants and per-session fields, and sets the
 * screen up. Init restores the cursor from the save, enters STATE_MAIN and sizes the map-chip grid
 * and node map from the view and map sizes. It then replaces any earlier shared offscreen with one
 * wired to RenderGameScreen, StaticRender and GameScreenLayout, and sets resetOffscreen_. The
 * offscreen asks GameScreenLayout for its buffer size and calls StaticRender for the backdrop and
 * map chips; StaticRender clears resetOffscreen_ again.
 */
using System;

using bririlin.unity.util;
using bririlin.unity.graphics;
using bririlin.unity.ui;
using bririlin.unity.m3d4.util3d;

using main;
using game;
using data;
using java.util;

namespace form {

public partial class GameForm : MyFormBase {
	/// <summary>
	/// Ten states numbered 0 to 9; Init always starts in STATE_MAIN.
	/// </summary>
	public const int STATE_MAIN = 0;
	public const int STATE_BUILD = 1;
	public const int STATE_DESTRUCT = 2;
	public const int STATE_BATTLE = 3;
	public const int STATE_BUILD_ROAD = 4;
	public const int STATE_CATCH = 5;
	public const int STATE_RANKS_EDIT = 6;
	public const int STATE_RANKS_CHANGE = 7;
	public const int STATE_RANKS_ENEMY = 8;
	public const int STATE_RANKS2BATTLE = 9;
	public const int VIEW_X = 0;
	public const int VIEW_Y = 24;
	private const int CURSOR_HIDE_WAIT = 40;
	private const int GOBJTYPE_FUKIDASHI = 0;
	private const int GOBJTYPE_HUMAN = 1;
	private const int GOBJTYPE_MAPCHIP = 2;
	private const int GOBJTYPE_GAME = 3;
	private const int GOBJTYPE_COM = 4;
	private const int GOBJTYPE_RAIL = 5;
	private const int GOBJTYPE_AURA = 6;
	private const int GOBJTYPE_BATTLE = 7;
	private const int GOBJTYPE_HEAD = 8;
	private const int GOBJTYPE_HP = 9;
	private const int GOBJTYPE_BULLET = 10;
	private const int GOBJTYPE_HUMAN_LAYER = 11;
	private const int GOBJTYPE_SHADOW = 12;
	private const int GOBJTYPE_BLOCKRESEARCH = 13;
	private const int GOBJTYPE_CHARA = 14;
	/// <summary>
	/// Slot indices into each record of gameObjects_; GOBJP_END, 8, is the record length and
	/// matches the last dimension of that array.
	/// </summary>
	private const int GOBJP_TYPE = 0;
	private const int GOBJP_ID = 1;
	private const int GOBJP_DEPTH = 2;
	private const int GOBJP_SEB = 3;
	private const int GOBJP_FRAME = 4;
	private const int GOBJP_X = 5;
	private const int GOBJP_Y = 6;
	private const int GOBJP_LAYER = 7;
	private const int GOBJP_END = 8;
	public const int ZSCALE = 100;
	public const int ZLIST_NORMAL = 0;
	public const int ZLIST_END = 1;
	public const int BATTLE_BASE_Y = 0;
	public const int BATTLE_OFS_X = 120;
	public const int BATTLE_OFS_Y = 143;
	public const int AROUNDWND_WIDTH = 240;
	public const int AROUNDWND_HEIGHT = 70;
	public const int SCR_EVENT = 0;
	public const int SCR_WAIT = 1;
	public const int SCR_SCENE = 2;
	public const int SCR_CATCH_MAPCHIP = 3;
	public const int SCR_BATTLE = 4;
	public const int SCR_SPECIAL = 5;
	public const int DLGID_CANVASS = 100;
	public const int DLGID_RANKS_EDIT = 101;
	public const int DLGID_EXPLORE_CONTINUE = 102;
	public const int DLGID_INFINITY_CONTINUE = 103;
	public const int DLGID_ESCAPE = 104;
	public const int DLGID_TESTLIMIT = 105;
	public const int PINCH_SCALE_PADDING = 40;

	private AppData apdat_;
	private Canvas canvas_;
	private FormManager formMan_;
	public int state_;
	private int buildNo_;
	private bool[][] buildPermissions_;
	private int constructBlinkWait_;
	public int buildEffectX_;
	public int buildEffectY_;
	public int buildEffectWait_;
	private SubForm dialog_;
	private SubForm menu_;
	private int frame_;
	public int camX_;
	public int camY_;
	private int qCamX_;
	private int qCamY_;
	private int seaWaveFrame_;
	private int cursorPressCnt_;
	private int cursorHideWait_;
	internal int appearCount_;
	internal int rotType_;
	internal int heal_;
	private int destructRoadModel_;
	private int buildRoadStartX_;
	private int buildRoadStartY_;
	private DispatchTeam battleTeam_;
	private BattleFieldData battleField_;
	private int battleResource_;
	private int battleExplore_;
	private int battleResultFrame_;
	private int battleLogFrame_;
	private int battleLogSize_;
	private int[] battleMaxHP_;
	public Vector backup_;
	private Human focus_;
	private bool trackingFocus_;
	private int focusWait_;
	private Human catchHuman_;
	private MapChip catchMapChip_;
	private int catchFrame_;
	private int catchStartCursorX_;
	private int catchStartCursorY_;
	private Image imgMapChip_;
	private Graphics graMapChip_;
	private int mapchipBW_;
	private int mapchipBH_;
	public Vector script_;
	public bool sceneMode_;
	public bool stop_;
	public int ranksLines_;
	public int ranksEnemyScroll_;
	public int ranksEnemyX_;
	public int ranksEnemyY_;
	public Human[][] ranksEnemy_;
	public int ranksEditX_;
	public int ranksEditY_;
	public Human[][] ranksEdit_;
	public int[] ranksEditDrag_;
	public int ranksCmd_;
	private int[][][] selectNodeMap_;
	private int nodeCalcX_;
	private int nodeCalcY_;
	private bool escape_;
	private int errFunc_;
	private int errLine_;
	public int offYear_;
	public int offMonth_;
	public int offHour_;
	public long offMoney_;
	public int offSeason_;
	public int scale_;
	public int pinchScaleValue_;
	private bool resetOffscreen_;
	public bool buildTrackX_;
	public bool buildTrackY_;
	public bool isBuildTrack_;
	public int buildDownX_;
	public int buildDownY_;
	public bool buildLock_;
	public int touchBuildDragFrame_;
	public bool touchSkip_;
	public int offX;
	public int offY;
	public bool autoSave_;
	private int drawMapChipNum_;
	private int oldGameWidth_;
	private int oldGameHeight_;
	private Image selectImage_;
	private Graphics selectGraphic_;
	private MapChip[] beforeHotels_;
	private int[] beforeSight_;
	public static int dragX_;
	public static int dragY_;
	private Human dragHuman_;
	private bool dragHumanStart_;
	internal bool touchDragCamera_;
	internal bool touchBuildDrag_;
	/// <summary>
	/// gameObjectSize_ has one entry and gameObjects_ has one outer list, the same count as
	/// ZLIST_END; each list holds up to 100 records of GOBJP_END ints.
	/// </summary>
	private int[] gameObjectSize_ = new int[1];
	private int[][][] gameObjects_ = JTool.MakeArray<int[][][]>(new int[]{1, 100, 8});
	internal Vector enemyList_ = new Vector();
	private int old_BBx = int.MinValue;
	private int old_BBy = int.MinValue;
	private int old_BBw = int.MinValue;
	private int old_BBh = int.MinValue;
	private bool offFlag = true;
	private MapChip[] drawMapChips_ = new MapChip[512];
	/// <summary>
	/// Two-int scratch buffer kept as a field rather than allocated per call.
	/// </summary>
	private int[] getCurCellLocation_tmp = new int[2];
	public int select_ = -1;
	internal Vector3D touchCameraSpeed_ = new Vector3D();
	internal Vector3D touchCameraDecimal_ = new Vector3D();
	internal FastVector touchCameraPoint_ = new FastVector();
	private int[] getScaleRange_tmp = new int[2];

	/// <summary>
	/// Ten label pairs, one row for each of the ten STATE_ values.
	/// </summary>
	private static readonly int[][] softLabels_ = new int[][]{
		new int[]{7, 8}, new int[]{40, 3}, new int[]{40, 3}, new int[]{0, 44}, new int[]{40, 3},
		new int[2], new int[]{39, 38}, new int[]{0, 3}, new int[]{0, 3}, new int[2]};
	/// <summary>
	/// Static and writable, unlike VIEW_X and VIEW_Y, so Init and StaticRender read whatever size
	/// is current when they run.
	/// </summary>
	public static int VIEW_W = 240;
	public static int VIEW_H = 216;
	
	/// <summary>
	/// Puts the state and the recorded error function and line into one string for diagnostics.
	/// </summary>
	public override String ToString() {
		return "GameForm:" + state_ + "," + errFunc_ + "," + errLine_;
	}
	public GameForm() : base(AppData.FORMID_GAME) {
		apdat_ = AppData.GetInstance();
		canvas_ = Canvas.GetInstance();
		formMan_ = FormManager.GetInstance();
		SubForm subForm1 = new SubForm();
		SubForm subForm2 = new SubForm();
		RankForm rankForm = new RankForm();
		Bullet bullet = new Bullet();
		DelayEvent delayEvent = new DelayEvent();
		Force force = new Force();
		Human human = new Human();
		game.Map map = new game.Map();
		MapChip mapChip = new MapChip();
		panel.MainPanel mainPanel = new panel.MainPanel();
	}
	/// <summary>
	/// Zoom starts at 100 and the pinch value at 120 on every Init, whatever they were before.
	/// </summary>
	public override bool Init() {
		base.Init();
		canvas_.DecideKeyState();
		scale_ = 100;
		pinchScaleValue_ = 120;
		menu_ = new SubForm(2, 5, 25);
		// The cursor position is restored from the save.
		SetCursor(apdat_.save_.ints[AppData.SAVEI_CURSOR_X], apdat_.save_.ints[AppData.SAVEI_CURSOR_Y]);
		ChangeState(STATE_MAIN);
		// One column and one row of chips beyond the view; with the 240x216 view this gives
		// (260/20) = 13 columns and (236/20) = 11 rows.
		mapchipBW_ = (VIEW_W + 20) / 20;
		mapchipBH_ = (VIEW_H + 20) / 20;
		script_ = new Vector();
		// Indexed [row][column][0..7], so its size follows the map loaded at Init time.
		selectNodeMap_ = JTool.MakeArray<int[][][]>(new int[]{apdat_.map_.GetHeightNum(), apdat_.map_.GetWidthNum(), 8});
		// -1 lies outside every grid index, so no cell counts as already computed.
		nodeCalcX_ = -1;
		nodeCalcY_ = -1;
		app_.SetOrientation(apdat_.sysSave_.ints[AppData.SYSSAVEI_SCREEN_ORIENTATION]);

		// The offscreen lives on the shared AppData, so the one left by an earlier Init is
		// disposed before being overwritten.
		if (apdat_.offGameScreen_ != null) apdat_.offGameScreen_.Dispose();
		apdat_.offGameScreen_ = Offscreen.CreateOffscreen(new Offscreen.RenderMethod(RenderGameScreen), new Offscreen.RenderMethod(StaticRender), new Offscreen.GetLayoutMethod(GameScreenLayout), 0);
		// Stays true until StaticRender has drawn once.
		resetOffscreen_ = true;

		return true;
	}
	/// <summary>
	/// The buffer is the game area scaled by 100/60 plus one pixel; a game width of 240 gives
	/// 24000/60 + 1 = 401.
	/// </summary>
	public void GameScreenLayout(out int width, out int height, out Image.Format format, out Image.Filter filterMode) {
		width = view_.GetGameWidth() * 100 / 60 + 1;
		height = view_.GetGameHeight() * 100 / 60 + 1;
		format = Image.Format.ARGB32;
		filterMode = Image.Filter.Point;
		float scrRatio = view_.GetScaleRatio() * scale_ / 100.0f;
		if ((int)scrRatio % 100 == 0) {
			filterMode = Image.Filter.Point;
		}
	}
	/// <summary>
	/// The mesh depth is set to -100000 before anything is drawn here.
	/// </summary>
	public bool StaticRender(Graphics g, Offscreen offscreen) {
		MeshManager mm = g.GetMeshManager();
		mm.SetDepth(-100000, false);
		// When SAVEI_QUALITY2 is 1, the backdrop fill and tiles are skipped and only map chips are
		// drawn.
		bool darkflag = apdat_.save_.ints[AppData.SAVEI_QUALITY2] == 1;
		if (!darkflag) {
			g.SetColor(Graphics.GetColorOfRGB(22, 22, 43));
			g.FillRect(0, 0, VIEW_W, VIEW_H);
			// Tile columns advance 240 pixels at a time while x stays below VIEW_W + 1200.
			int x = -620, y = -300;
			x = AppData.ClampMax(x, 0);
			y = AppData.ClampMax(y, 0);
			for (; x < VIEW_W + 1200; x += 240) {
				// Columns past VIEW_W * 5 are skipped; a column at exactly x = 1200 is still
				// drawn, because the test is strictly greater.
				if (x > 0 + VIEW_W * 5) {
					continue;
				}
				// A column is skipped only once even its right edge plus 480 more pixels, x + 720,
				// is left of zero.
				if (x + 720 < 0) {
					continue;
				}
				// Each 120x240 source region is drawn doubled to 240x480, and the second image
				// sits directly below the first at y + 480.
				g.DrawScaledImage(apdat_.resGame_.img[11], x, y, 240, 480, 0, 0, 120, 240);
				g.DrawScaledImage(apdat_.resGame_.img[12], x, y + 480, 240, 480, 0, 0, 120, 240);
			}
		}
		// Map chips are drawn in both quality modes, shifted by the negated offX and offY.
		DrawMapChip(g, -offX, -offY, VIEW_W, VIEW_H);
		// Clears the flag Init set, recording that a static render has happened.
		resetOffscreen_ = false;
		return true;
	}
}

}
