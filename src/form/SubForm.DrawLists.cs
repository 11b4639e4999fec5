/*
 * Draws one of several sub-screens of SubForm, and type_ picks which one: resident and member
 * lists, production change, expedition group setup, expedition start point, skill view and change,
 * new-resident, new-building, new-planet and reward notices, the income report, planet info and
 * upkeep detail. Most branches begin with DrawWindow, whose returned array is read as edges:
 * win[4] top, win[5] right, win[6] bottom and win[7] left. Selectable rows and commands register
 * touch areas through GameView.AddTouch, usually with code 0x00020000 ORed with a list index, so
 * input handling must read the same indices from list1_, select_, page_ and scrollValue_. The
 * notice branches advance frame_ and frame2_ on each call, so their animation speed follows the
 * draw rate.
 */
namespace form;
using System;
using java.lang;
using bririlin;
using bririlin.unity.form;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using data;
using game;

public partial class SubForm : MyFormBase
{
	/// <summary>
	/// 描画メソッド3.
	/// </summary>
	/// <param name="g">GL.</param>
	private void _draw3(Graphics g)
	{
		// These five list types share one window layout. DrawResidentList draws the rows, and an
		// expedition summary row is added only when explore_ is set.
		if(this.type_ ==TYPE_RESIDENTS_LIST || this.type_ ==TYPE_RESIDENTS_LVUP|| this.type_ ==TYPE_EXPLORE_MEMBER|| this.type_ ==TYPE_ALREADY_CANVASS|| this.type_ ==TYPE_YET_CANVASS)
		{
			// errLine_ is raised step by step through this branch and set to -1 once the branch
			// finishes, so its value shows the last step reached.
			this.errLine_ = 0;
			String str = String.Empty;
				// Both TYPE_RESIDENTS_LIST and TYPE_RESIDENTS_LVUP get the same title. A type with
				// no match keeps the empty string, but the outer condition already restricts type_
				// to these five.
				if (this.type_ == TYPE_RESIDENTS_LIST)
				{
					str = MyFormBase.LT("住民の一覧");
				}
				else if (this.type_ == TYPE_RESIDENTS_LVUP)
				{
					str = MyFormBase.LT("住民の一覧");
				}
				else if (this.type_ == TYPE_EXPLORE_MEMBER)
				{
					str = MyFormBase.LT("隊員の選択");
				}
				else if (this.type_ == TYPE_ALREADY_CANVASS)
				{
					str = MyFormBase.LT("勧誘済みの住民");
				}
				else if (this.type_ == TYPE_YET_CANVASS)
				{
					str = MyFormBase.LT("未勧誘の住民");
				}
			this.errLine_ = 1;
			// The base height is 168, and 16 pixels are added when explore_ is present to make
			// room for the summary row drawn below the list.
			int winH = 168;
			if(this.explore_!=null){
				winH+=16;
			}
			this.errLine_ = 2;
			int cKind=4;
			// list2_.Length is the page count here, as the title shows, so flags 1 and 2 are added
			// only when there is more than one page.
			if(this.list2_.Length>1){
				cKind |= 1|2;
			}
			// The title gets a page counter. For example, page_=1 with three entries in list2_
			// gives "住民の一覧 2/3".
			int[] win = this.DrawWindow(g, 218, winH, str+" "+(this.page_+1)+"/"+this.list2_.Length, 8, 24, 21, 80, cKind);
			this.errLine_ = 3;
			this.DrawResidentList(g, win);
			this.errLine_ = 4;
			if(this.explore_!=null){
				// The summary row sits 21 pixels above the window bottom, under a separator line
				// that spans the window from left+2 to right-3.
				int rowX=(win[7]+5);
				int rowY=(win[6]-21);
				g.SetColor(Graphics.GetColorOfRGB(128, 184, 255));
				g.DrawLine(win[7]+2, rowY, win[5]-3, rowY, 1);
				rowY+=4;
				int totalCost = 0;
				int memberNum = 0;
				// Only selected rows count. totalCost sums the explore cost of the selected characters
				// and memberNum counts them. selectList_ and list1_ are indexed together.
				for (int i = 0; i < this.selectList_.Length; i++) {
					if (!this.selectList_[i]) {
						continue;
					}
					totalCost+=this.apdat_.characters_[this.list1_[i]].GetExploreCost();
					memberNum++;
				}
				int rightX=(win[5]-10);
				// The power uses the same list1_ and selectList_ pair as the cost loop above, so
				// both figures describe the same selected members.
				int power = game.DispatchTeam.GetExplorePower(this.list1_, this.selectList_);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(LF("10,,+1"), "計", rowX, rowY);
				g.SetColor(Graphics.GetColorOfRGB(128, 184, 255));
				// The first separator sits 14 pixels right of the label when Jp() is true and 30
				// pixels otherwise, which leaves room for a wider label.
				if (Jp()) {
					g.DrawLine(rowX+14, rowY-4, rowX+14, 18+rowY-4, 1);
				} else {
					g.DrawLine(rowX+30, rowY-4, rowX+30, 18+rowY-4, 1);
				}
				// Long cost strings push the row left by 6 pixels per character beyond 7. For
				// example, "12,345,678" has 10 characters, so both rowX and rightX shift 18 pixels left.
				if (StringEx.Length(AppData.CommaSeparate(totalCost)) > 7) {
					int extra = (StringEx.Length(AppData.CommaSeparate(totalCost)) - 7);
					rowX -= extra * 6;
					rightX -= (extra * 6);
				}
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				// The count reads as selected members over the team size from
				// explore_.GetHumanNum(), for example "3/5人".
				String numStr = MyFormBase.LT("<0>/<1>人");
				numStr=StringUtil.Replace(numStr, "<0>", ""+memberNum);
				numStr=StringUtil.Replace(numStr, "<1>", ""+this.explore_.GetHumanNum());
				// When Jp() is false, this column and its separator move 20 pixels left. The power
				// column and its separator below get the same shift.
				g.DrawString(LF("10,,+1"), numStr, rowX+102-3+(Jp()?0:-20), rowY, 4);
				g.SetColor(Graphics.GetColorOfRGB(128, 184, 255));
				g.DrawLine(rowX+102+3+(Jp()?0:-20), rowY-4, rowX+102+3+(Jp()?0:-20), 18+rowY-4, 1);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(LF("10,,+1"), JString.ValueOf(power), rightX-55+(Jp()?0:-20), rowY, 4);
				g.SetColor(Graphics.GetColorOfRGB(128, 184, 255));
				g.DrawLine(rightX-55+3+1+(Jp()?0:-20), rowY-4, rightX-55+3+1+(Jp()?0:-20), 18+rowY-4, 1);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				// The cost turns red when it exceeds the money held in save_.lngs[SAVEL_MONEY]. This only
				// changes the colour and does not block selection.
				if (totalCost > this.apdat_.save_.lngs[AppData.SAVEL_MONEY]) {
					g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
				}
				// The total cost is drawn at win[5]-5, in red when the money check above applies.
				g.DrawString(LF("10,,+1"), MyFormBase.YEN("万", totalCost), win[5]-5, rowY, 4);
			}
			this.errLine_ = 5;
			int sx=win[7]+5;
			int sy=GetBoxFooterY(win[6]);
			// category holds the category of the current page and picks the footer hint. Categories not
			// listed here draw no hint.
			int category=this.list2_[this.page_];
			this.errLine_ = 6;
			sy=GetBoxFooterY(win[6]);
			this.errLine_ = 7;
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			// The type checks come before the category checks, so the explore-member and
			// not-yet-canvassed lists show their own hint whatever category the current page has.
			if(this.type_==TYPE_EXPLORE_MEMBER){
				g.DrawString("探索隊に参加する隊員を選択します", 120, sy, 2);
			}else if(this.type_==TYPE_YET_CANVASS){
				g.DrawString("まだ勧誘をしていない住民です", 120, sy, 2);
			}else if(category==0){
				g.DrawString("タッチで詳細を見ます", 120, sy, 2);
			}else if(category==6){
				g.DrawString("タッチで詳細を見ます", 120, sy, 2);
			}else if(category==2){
				g.DrawString("タッチで詳細を見ます", 120, sy, 2);
			}else if(category==3){
				g.DrawString("タッチで装備を変更します", 120, sy, 2);
			}else if(category==4){
				g.DrawString("タッチで装備を変更します", 120, sy, 2);
			}
			this.errLine_ = - 1;
		}
		else if(this.type_ ==TYPE_PLANT_CHANGE)
		{
			// The title comes from the first flag, in this order, that mapchip_.Check accepts. If
			// none match, the title stays empty.
			String text = String.Empty;
			if (this.mapchip_.Check(0x00040000)) {
				text = "製品の変更";
			} else if (this.mapchip_.Check(0x00000080)) {
				text = "生産品の詳細";
			} else if (this.mapchip_.Check(0x01000000)) {
				text = "生産品の変更";
			} else if (this.mapchip_.Check(0x02000000)) {
				text = "加工品の詳細";
			}
			int[] win = this.DrawWindow(g, 218, 186, text, 8, 24, 21, 80, 4);
			// The scroll area shows 5 rows of list1_ and uses the same 0x00020000 base as the row
			// touches below.
			this.DrawScroll(g, win, this.list1_.Length, 5, 0, 0x00020000);
			int sx = win[7] + 10;
			int sy = GetBoxHeaderY(win[4]);
			text = "価格";
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString(text, win[5] - 15, win[4] - 14, 4);
			sy = win[4] + 7;
			// The loop covers at most five rows starting at scrollValue_, and stops early at the
			// end of list1_.
			for (int i = this.scrollValue_; i < this.scrollValue_ + 5; i++) {
				if (i >= this.list1_.Length) {
					break;
				}
				ItemData itemData = null;
				// An entry of -1 in list1_ stands for the stop-production row. It leaves itemData
				// null, which switches both the row text and the footer hint.
				if (this.list1_[i] != -1) {
					itemData = this.apdat_.itemData_[this.list1_[i]];
				}
				// The highlight is filled before the row contents, so the icon and text are drawn
				// on top of it.
				if (this.select_ == i) {
					g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
					g.FillRect(sx - 1, sy - 1, (win[5] - sx) - 5, 14);
				}
				if (itemData == null) {
					text="[生産を停止する]";
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(text, sx, sy);
				} else {
					apdat_.DrawIcon(g, sx, sy - 3, itemData.icon_);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LF("10,,+1"), itemData.name_, sx + 20, sy);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LF("10,,+1"), MyFormBase.YEN("万", itemData.price_), win[5] - 15, sy, 4);
				}
				// The touch code carries i, the absolute index into list1_ rather than the visible
				// row number. This matches how select_ is compared with i.
				GameView.AddTouch(g, 3, 0, sy-5, win[5] - 15, 20, 0x00020000|i, TouchOption.Create(16));
				if (this.select_ == i) {
					this.apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Draw(g, win[5] - 5, sy + 8, this.apdat_.resCom_.img, -1);
				}
				// Rows are 16 pixels apart, which gives 80 pixels for the five visible rows.
				sy += 16;
			}
			// The materials area starts 37 pixels above the window bottom (21 plus one 16-pixel
			// row), below a separator line.
			sy=win[6]-21-16;
			g.SetColor(Graphics.GetColorOfRGB(128, 184, 255));
			g.DrawLine(win[7]+2, sy, win[5]-3, sy, 1);
			sy+=4;
			ItemData selected = null;
			// This indexes list1_ with select_ directly, so select_ has to be a valid index into
			// list1_ whenever this screen is drawn.
			if (this.list1_[this.select_] != -1) {
				selected = this.apdat_.itemData_[this.list1_[this.select_]];
			}
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString("材料", win[7]+10, sy);
			if (selected == null) {
				// Nothing to do
			} else {
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				// Each materials_ entry is a pair: [0] is an index into itemData_ and [1] is the
				// quantity. Each pair takes its own 16-pixel row, with the name right-aligned at
				// win[5]-20 and the count right-aligned at win[5]-10.
				for (int j = 0; j < selected.materials_.Length; j++) {
					g.DrawString(this.apdat_.itemData_[selected.materials_[j][0]].name_, win[5] - 20, sy + (j*16), 4);
					g.DrawString(StringUtil.Replace(MyFormBase.LT("<0>個"), "<0>", ""+selected.materials_[j][1]), win[5] - 10, sy + (j*16), 4);
				}
			}
			sx = win[7] + 5;
			sy = GetBoxFooterY(win[6]);
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			// The hint follows the selected row. The stop row says touching stops production, and
			// any item row says touching starts it.
			if (selected == null) {
				g.DrawString("タッチで生産を停止します", 120, sy, 2);
			} else {
				g.DrawString("タッチで生産を開始します", 120, sy, 2);
			}
		}
		else if(this.type_ ==TYPE_EXPLORE_GROUP)
		{
			int cKind = 4;
			if (this.list1_.Length > 1) {
				cKind |= 1|2;
			}
			
			// These three values are the touch indices of the commands, and they are compared with
			// select_ to decide which command is highlighted.
			int startSel=-1;
			int memberSel=0;
			int departSel=1;
			// A starting-point choice is offered only for planet expeditions that have already
			// made progress. In that case the start command takes touch index 0, and the member
			// and depart commands move from 0/1 to 1/2. startSel stays -1 otherwise, so no selection
			// matches it.
			bool hasStart = (this.explore_.type_ == ExploreData.TYPE_PLANET && this.explore_.exploreProgress_ > 0);
			if (hasStart) {
				startSel=0;
				memberSel=1;
				departSel=2;
			}
			
			// This window is drawn with 0 as its last argument, unlike the list screens.
			int[] win = this.DrawWindow(g, 218, 186, "探索隊の編成", 8, 10, 21, 80, 0);
			// The top-left box is a 60x60 preview square at the window's top-left corner. The info
			// box and the lower box are laid out from its edges.
			int left=win[7];int right=left+60;
			int top=win[4];int bottom=top+60;
			this.apdat_.DrawBox(g, left, top, right, bottom);
			// The clip is inset 4 pixels inside the preview box so the pictures stay within its
			// border. It is cleared after the preview is drawn.
			g.SetClip(left+4, top+4, right-left-8, bottom-top-8);
			// planet_, mapchip_ and block_ are each checked separately, so more than one picture
			// can be layered in the preview if several are set.
			if (this.planet_ != null) {
				this.apdat_.resPlanet_.DrawSeb(g, left+((right-left)/2)-30, top+((bottom-top)/2)-30, 0, this.planet_.resource_);
			}
			if (this.mapchip_ != null) {
				this.apdat_.resChip_.DrawSeb(g, left+((right-left)/2)-20, top+((bottom-top)/2)-9, this.mapchip_.GetModel().seb_, this.mapchip_.GetFrame());
			}
			if (this.block_ != null) {
				int baseX=left+((right-left)/2)-20;
				int baseY=(top+((bottom-top)/2)-9)-19-5;
				// block_[0] and block_[1] are passed to GetMapChipFromBlock, and that chip's yi_
				// and xi_ become the top-left corner of the 3x3 area.
				MapChip originChip = this.apdat_.map_.GetMapChipFromBlock(this.block_[0], this.block_[1]);
				// The render mode's middle argument is 128 while the 3x3 area is drawn, and it is
				// set back to 255 right after the loops.
				g.SetRenderMode(0, 128, 0);
				for (int row = 0; row < 3; row++) {
					for (int col=0; col<3;col++) {
						// Reads the chip at the block origin plus row and col, so the 3x3
						// area must lie inside mapchips_.
						MapChip chip = this.apdat_.map_.mapchips_[originChip.yi_ + row][originChip.xi_ + col];
						// Isometric placement: each column step moves +20 in x and +10 in y, and
						// each row step moves -20 in x and +10 in y. For example, (row=1, col=2)
						// lands at baseX+20, baseY+30.
						int px=baseX+((col-row)*20);
						int py=baseY+((col+row)*10);
						ResourceManager res = chip.GetResource();
						// Only seb_ % 100 is passed as the sprite index. For example, a seb_ of
						// 1203 draws index 3.
						res.DrawSeb(g, px, py, (chip.GetModel().seb_ % 100), chip.GetFrame());
						// The base frame is drawn only on cells in the last row or last column.
						// That is 5 of the 9 cells: (2,0), (2,1), (2,2), (0,2) and (1,2).
						if (row == 2 || col == 2) {
							this.apdat_.resGame_.seb[AppData.RESGAME_SEB_BASE00].DrawFrame(g, px, py, this.apdat_.resGame_.img, 0, -1);
						}
					}
				}
				g.SetRenderMode(0, 255, 0);
			}
			g.ClearClip();
			
			// The info box runs from the preview's right edge to the window's right edge, with the
			// same top and bottom as the preview.
			left=right;
			right=win[5];
			this.apdat_.DrawBox(g, left, top, right, bottom);
			int tx=left+10;int ty=top+7;
			int totalCost=0;
			// In this branch list2_ holds character indices for the team members, not page
			// categories as in the list branch.
			for (int i = 0; i < this.list2_.Length; i++) {
				totalCost += this.apdat_.characters_[this.list2_[i]].GetExploreCost();
			}
			// With more than 6 cost characters, the text column widens by 3 pixels per extra
			// character on each side. For example, 9 characters moves tx 9 pixels left and the right edge 9
			// pixels right.
			if (StringEx.Length(AppData.CommaSeparate(totalCost)) > 6) {
				int extra = (StringEx.Length(AppData.CommaSeparate(totalCost)) - 6);
				tx -= extra * 6 / 2;
				right += extra * 6 / 2;
			}
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			if (Jp()) {
				g.DrawString("行き先", tx+40, ty, 2);
			} else {
				g.DrawString("行き先", tx+40, ty-4, 2);
			}
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			if (Jp()) {
				g.DrawString(this.explore_.GetPlaceName(), right-20, ty, 4);
			} else {
				g.DrawString(this.explore_.GetPlaceName(), right-12, ty+8, 4);
			}
			ty+=16;
			// When a start point can be chosen, progress comes from the entry list1_[value1_]. An
			// entry of -1 starts from zero, -2 continues from exploreProgress_, and any other
			// value converts that exploreData_ entry's research_ through GetExploreProgress.
			long progress = 0;
			if (hasStart) {
				int entry = this.list1_[this.value1_];
				if (entry == -1) {
					progress = 0;
				} else if (entry == -2) {
					progress = this.explore_.exploreProgress_;
				} else {
					progress = this.explore_.GetExploreProgress(this.apdat_.exploreData_[entry].research_);
				}
			} else {
				progress = this.explore_.exploreProgress_;
			}
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			if (Jp()) {
				g.DrawString("予想期間", tx+40, ty, 2);
			} else {
				g.DrawString("予想期間", tx+40, ty+6, 2);
			}
			int power = game.DispatchTeam.GetExplorePower(this.list2_);
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			if (Jp()) {
				// The estimated days are (GetExploreMax() - progress) / ((power*24*60*60)/7) + 1,
				// using integer division. For example, power 7 gives a divisor of 86400, so 172800
				// remaining shows "3日". A power of 0 shows "--" and skips the division by zero.
				g.DrawString(power == 0 ? "--" : StringUtil.Replace(MyFormBase.LT("<0>日"), "<0>", JString.ValueOf((this.explore_.GetExploreMax() - progress) / ((power * 24 * 60 * 60) / 7) + 1)), right-20, ty, 4);
			} else {
				g.DrawString(power == 0 ? "--" : StringUtil.Replace(MyFormBase.LT("<0>日"), "<0>", JString.ValueOf((this.explore_.GetExploreMax() - progress) / ((power * 24 * 60 * 60) / 7) + 1)), right-12, ty+6, 4);
			}
			ty+=16;
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			if (Jp()) {
				g.DrawString("出発費用", tx+40, ty, 2);
			} else {
				g.DrawString("出発費用", tx+40, ty+6, 2);
			}
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			// Red marks a departure cost higher than the money in save_.lngs[SAVEL_MONEY].
			if (totalCost > this.apdat_.save_.lngs[AppData.SAVEL_MONEY]) {
				g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
			}
			// For each info row, Jp() picks the layout. Japanese text puts the value at right-20
			// on the label's line, and other text puts it at right-12 and a few pixels lower.
			if (Jp()) {
				g.DrawString(MyFormBase.YEN("万", totalCost), right-20, ty, 4);
			} else {
				g.DrawString(MyFormBase.YEN("万", totalCost), right-12, ty+6, 4);
			}
			// The lower box spans the full window width, from the preview's bottom edge down to
			// the window bottom.
			left=win[7];right=win[5];top=bottom;bottom=win[6];
			this.apdat_.DrawBox(g, left, top, right, bottom);
			tx=left+10;ty=top+8;
			if (hasStart) {
				int entry = this.list1_[this.value1_];
				int ratio;
				String label = String.Empty;
				if (entry == -1) {
					label="最初から探索を開始";
					ratio=0;
				} else if (entry == -2) {
					label="続きから探索を開始";
					ratio=this.explore_.GetExploreRatio(this.explore_.exploreProgress_);
				} else {
					label=StringUtil.Replace(MyFormBase.LT("<0>から探索を開始"), "<0>", this.apdat_.exploreData_[entry].name_);
					ratio=this.apdat_.exploreData_[entry].research_;
				}
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				// DrawCommand returns the drawn rectangle. The touch area adds 10 pixels above it
				// and 20 pixels to its height so a slightly off-target touch still hits.
				int[] startRect = this.apdat_.DrawCommand(g, label, 120, ty, 2, this.select_==startSel, 4, this.select_==startSel, this, this.loopCounter_, LF("10,,+1"));
				GameView.AddTouch(g, 3, startRect[0], startRect[1]-10, startRect[2], startRect[3]+20, 0x00020000|startSel);
			} else {
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				progress = this.explore_.exploreProgress_;
				// Without a start choice this line reports status only. Zero progress shows "初挑戦",
				// and otherwise the ratio is clamped to at least 1, so a small nonzero progress
				// whose ratio rounds to 0 still shows 1%.
				if (progress == 0) {
					g.DrawString("初挑戦", 120, ty, 2);
				} else {
					String text = MyFormBase.LT("<0>%まで探索が完了");
					text=StringUtil.Replace(text, "<0>", ""+AppData.ClampMin(this.explore_.GetExploreRatio(progress),1));
					g.DrawString(text, 120, ty, 2);
				}
			}
			ty+=20;
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString("隊員数", 100, ty, 4);
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			String numStr = MyFormBase.LT("<0>/<1>人");
			numStr=StringUtil.Replace(numStr, "<0>", ""+this.list2_.Length);
			numStr=StringUtil.Replace(numStr, "<1>", ""+this.explore_.GetHumanNum());
			int[] rect = this.DrawCommand(g, numStr, win[5]-120, ty, 4, this.select_==memberSel, 1, this.select_==memberSel);
			// The member-count touch area is much larger than the text: 25 pixels further left, 60
			// wider and 30 taller.
			GameView.AddTouch(g, 3, rect[0]-25, rect[1]-10, rect[2]+60, rect[3]+30, 0x00020000|memberSel);
			int memberX = left + 4 + 8;
			ty = bottom - 5;
			// One slot is drawn for each of the team's GetHumanNum places, 16 pixels apart. A
			// member from list2_ is drawn only in slots whose index is below list2_.Length, so
			// empty places show just the outline.
			for (int i = 0; i < this.explore_.GetHumanNum(); i++) {
				g.SetColor(Graphics.GetColorOfRGB(255, 169, 67));
				g.DrawRect(memberX-6, ty-3, 11, 4);
				g.SetColor(Graphics.GetColorOfRGB(220, 72, 181));
				g.DrawRect((memberX-6)+1, (ty-3)+1, 9, 2);
				if (i < this.list2_.Length) {
					data.Character chara = this.apdat_.characters_[this.list2_[i]];
					int seb = chara.GetDefaultMotionSeb(1);
					this.apdat_.DrawHuman(g, memberX, ty, seb, 0, 3, chara);
				}
				memberX += 16;
			}
			ty = GetBoxFooterY(win[6]);
			g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
			// The depart command uses departSel as its touch index. That index is 1 or 2 depending
			// on hasStart, so input handling must follow the same shift.
			rect = this.DrawCommand(g, "出発する", 120, ty, 2, this.select_==departSel, 10, this.select_==departSel);
			GameView.AddTouch(g, 3, rect[0]-30, rect[1]-10, rect[2]+60, rect[3]+25, 0x00020000|departSel);
		}
		else if(this.type_== TYPE_EXPLORE_DESCENT)
		{
			int cKind = 4;
			int[] win = this.DrawWindow(g, 218, 186, "探索開始地点の選択", 8, 24, 21, 80, cKind);
			int sx = win[7]+10;
			int sy = GetBoxHeaderY(win[4]);
			// This scroll list shows 7 rows of list1_, matching the loop bound below.
			this.DrawScroll(g, win, this.list1_.Length, 7, 0, 0x00020000);
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString("場所", win[7]+35+(Jp()?0:20), sy, 4);sy=win[4]+7;
			for (int i = this.scrollValue_; i < this.scrollValue_ + 7; i++) {
				if (i >= this.list1_.Length) {
					break;
				}
				String name;
				int ratio;
				// The entries use the same encoding as in the group screen. -1 is the fresh start
				// with ratio 0, -2 continues at the current ratio, and any other value indexes
				// exploreData_ for a name and a research_ percentage.
				if (this.list1_[i] == -1) {
					name="最初から ";
					ratio=0;
				} else if (this.list1_[i] == -2) {
					name="続きから";
					ratio=this.explore_.GetExploreRatio(this.explore_.exploreProgress_);
				} else {
					name=this.apdat_.exploreData_[this.list1_[i]].name_;
					ratio=this.apdat_.exploreData_[this.list1_[i]].research_;
				}
				if (this.select_ == i) {
					g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
					g.FillRect(sx-1, sy-1, (win[5]-10-sx)+1, 14);
				}
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				// The percentage is right-aligned ending at sx+35, and the name starts 12 pixels
				// after that point.
				g.DrawString(JString.ValueOf(ratio)+"%", (sx+35), sy, 4);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(name, sx+35+12, sy);
				// The touch width runs 5 pixels further right than the highlight so the arrow at
				// win[5]-5 is also touchable.
				GameView.AddTouch(g, 11, sx, sy, (win[5]-5-sx)+1, 14, 0x00020000|i, TouchOption.Create(16));
				if (this.select_ == i) {
					this.apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Draw(g, win[5]-5, sy+6, this.apdat_.resCom_.img, -1);
				}
				sy += 16;
			}
			sy = GetBoxFooterY(win[6]);
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString("探索の開始地点を選択してください", 120, sy, 2);
		}
		else if(this.type_==TYPE_SKILL||this.type_==TYPE_SKILL_CHANGE)
		{
			int cKind = 4;
			data.SkillData skill=null;
			String title;
			if(this.type_==TYPE_SKILL)
			{
				// With no character, the list pages through all skills in list1_. An empty list1_
				// leaves skill null and shows the "not learned" text. With a character, only its
				// skill is shown, and -1 means none.
				if(this.chara_==null)
				{
					title=LT("スキルの一覧");
					if(list1_.Length>1)
					{
						cKind|= 1|2;
						title+=" "+(this.page_+1)+"/"+this.list1_.Length;
					}
					if(list1_.Length>0){
						skill=apdat_.skillData_[list1_[page_]];
					}
				}
				else
				{
					title=LT("習得スキル");
					if(chara_.GetSkill()!=-1){
						skill=apdat_.skillData_[chara_.GetSkill()];
					}
				}
			}
			else
			{
				title=LT("スキルの変更");
				if(this.list1_.Length>1)
				{
					cKind|= 1|2;
					title+=" "+(this.page_+1)+"/"+this.list1_.Length;
				}
				// For TYPE_SKILL_CHANGE, list1_ holds item indices. The skill shown is skillData_
				// at the current page's item's data_[0].
				skill=apdat_.skillData_[apdat_.itemData_[list1_[page_]].data_[0]];
			}
			int[] win = this.DrawWindow(g, 218, 136, title, 8, 24, 21, 80, cKind);
			int sx=win[7]+10;
			int sy=GetBoxHeaderY(win[4]);
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			if(skill!=null){
				g.DrawString(skill.name_, 120, sy, 2);
			}
			sy=win[4]+7;
			if(skill==null){
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				// The "not learned" text is centred vertically: window top plus half the window
				// height, minus 6.
				g.DrawString("スキルを習得していません", 120, win[4]+(win[6]-win[4])/2-6, 2);
			}else{
				// The explanation wraps inside the window width minus 20 and a 48-pixel height.
				// The following sy+=48 puts the stats line just below that block.
				TextLayout.Draw(g, skill.explain_, win[7]+10, sy, win[5]-win[7]-20, 48, Graphics.GetColorOfRGB(30, 30, 30), 4, 0);
			}
			sy+=48;
			String valueStr="";
			if(skill!=null){
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(LF("10,,+1"), "使用回数", sx, sy);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				// A use_ of zero or less is shown as unlimited ("∞"), and its duration as "--".
				// Otherwise the duration is time_/20, so time_=100 shows "5 秒".
				if(skill.use_<=0){
					valueStr="∞";
				}else{
					valueStr=JString.ValueOf(skill.use_);
				}
				g.DrawString(StringUtil.Replace(MyFormBase.LT("<0> 回"), "<0>", valueStr), 115, sy, 4);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(LF("10,,+1"), "持続時間", 125, sy);
				if(skill.use_<=0){
					valueStr="--";
				}else{
					valueStr=JString.ValueOf(skill.time_/20);
				}
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(StringUtil.Replace(MyFormBase.LT("<0> 秒"), "<0>", valueStr), win[5]-10, sy, 4);
			}
			sy = GetBoxFooterY(win[6]);
			if(this.type_==TYPE_SKILL)
			{
				if(this.chara_!=null)
				{
					bool hasBook=false;
					bool inStock=false;
					// hasBook records that some category 5 item has been found, and inStock that one is also
					// in stock. The command appears only when hasBook is true, and it is drawn grey,
					// though still touchable, when nothing is in stock.
					for(int i=0;i<this.apdat_.itemData_.Length;i++)
					{
						if(apdat_.itemData_[i].category_!=5)
						{
							continue;
						}
						if(!apdat_.findItems_[i])
						{
							continue;
						}
						hasBook=true;
						if(apdat_.stock_[i]<=0)
						{
							continue;
						}
						inStock=true;
					}
					if(hasBook){
						if(inStock)
						{
							g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
						}
						else
						{
							g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
						}
						// The change command is always drawn in its highlighted form. Only the
						// colour set just before it separates the in-stock and no-stock cases.
						int[] rect = this.DrawCommand(g, "スキルの変更", 120, sy, 2, true, 5, true);
						GameView.AddTouch(g, 2, rect[0], rect[1], rect[2], rect[3]);
					}
				}
			}
			else
			{
				g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
				g.DrawString("本の数", win[7]+5, sy);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				// The stock count is the stock_ entry of the current page's item. For example,
				// three books give "1 / 3冊".
				g.DrawString(StringUtil.Replace(MyFormBase.LT("1 / <0>冊"), "<0>", JString.ValueOf(this.apdat_.stock_[this.list1_[this.page_]])), 115, sy, 4);
				g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
				// The learn command is centred between x=125 and the window's right edge.
				int[] rect = this.DrawCommand(g, "習得する", 125+(win[5]-125)/2, sy, 2, true, 5, true);
				GameView.AddTouch(g, 2, rect[0], rect[1], rect[2], rect[3]);
			}
		}
		else if(this.type_==TYPE_NEW_RESIDENT||this.type_==TYPE_NEW_BUILD||this.type_==TYPE_NEW_PLANET)
		{
			// When another form is on top, the method returns before any drawing and before frame_
			// and frame2_ advance, so the notice animation pauses while covered.
			if(!this.apdat_.IsTopForm(this))
			{
				return;
			}
			String title="";
			if(this.type_==TYPE_NEW_RESIDENT){
				title="新しい住民";
			}else if(this.type_==TYPE_NEW_BUILD){
				title="新しい施設";
			}else if(this.type_==TYPE_NEW_PLANET){
				title="新しい惑星";
			}
			this.apdat_.DrawWindow(g, 200, 170, 0, title);
			this.apdat_.DrawBox(g, 26, 54, 212, 199);
			// eventIds_[page_] picks the event resource whose first sprite loops behind the
			// notice.
			int eventId=this.eventIds_[this.page_];
			int yy=56;
			this.resEvents_[eventId].seb[0].DrawFrame(g, 29, yy+2, this.resEvents_[eventId].img, this.frame2_, -1);
			// frame2_ wraps at the sprite's frame count, so the event animation loops without
			// limit.
			this.frame2_=(this.frame2_+1)%this.resEvents_[eventId].seb[0].GetMaxFrame();
			// frame_ counts the draws of this notice. It drives the text reveal, the resident's
			// animation frame and the moment the push mark appears.
			this.frame_++;
			// The clip height grows 3 pixels per frame up to 49, revealing the
			// message from top to bottom.
			int h=this.frame_*3;
			if(h>=49){
				h=49;
			}
			if(this.type_==TYPE_NEW_RESIDENT)
			{
				int seb=this.chara_.GetDefaultMotionSeb(1);
				this.apdat_.DrawHuman(g, 120, yy+67, seb, this.frame_ % this.apdat_.resBBody_.seb[seb].GetMaxFrame(), 3, this.chara_);
				// The greeting bubble depends on id_ % 3. For example, id_ 7 gives 1, which shows
				// HAZIMEMASITE, and any multiple of 3 keeps YOROSIKU.
				int greeting=this.chara_.id_%3;
				AppData.FUKIDASHI fukidashi=AppData.FUKIDASHI.YOROSIKU;
				if(greeting==1){
					fukidashi=AppData.FUKIDASHI.HAZIMEMASITE;
				}else if(greeting==2){
					fukidashi=AppData.FUKIDASHI.GANBARUZO;
				}
				this.apdat_.DrawFukidashi(fukidashi, g, 120, yy+67-20, false);
			}
			else if(this.type_==TYPE_NEW_BUILD)
			{
				// ClampMin keeps the frame at least 0, so a negative frame_ on the chip model
				// draws frame 0.
				this.apdat_.resChip_.DrawSeb(g, 100, yy+95-20-19, this.chipModel_.seb_, AppData.ClampMin(this.chipModel_.frame_, 0));
			}
			else if(this.type_==TYPE_NEW_PLANET)
			{
				this.apdat_.resPlanet_.DrawSeb(g, 90, yy+74-60, 0, this.planet_.resource_);
			}
			g.SetClip(28, yy+94, 182, h);
			String text=null;
			if(this.type_==TYPE_NEW_RESIDENT){
				text=StringUtil.Replace(MyFormBase.LT("新たに<co=3c64c8><0></co>さんが\n住民に加わりました!!"), "<0>", this.chara_.name_);
			}else if(this.type_==TYPE_NEW_BUILD){
				// A count in haveChipModels_ of 1 or less uses the wording with "新たに". Higher
				// counts drop it.
				if(this.apdat_.haveChipModels_[this.chipModel_.id_]<=1){
					text=StringUtil.Replace(MyFormBase.LT("新たに<co=3c64c8><0></co>が\n建築出来るようになりました!!"), "<0>", this.chipModel_.name_);
				}else{
					text=StringUtil.Replace(MyFormBase.LT("<co=3c64c8><0></co>が\n建築出来るようになりました!!"), "<0>", this.chipModel_.name_);
				}
			}else if(this.type_==TYPE_NEW_PLANET){
				text=StringUtil.Replace(MyFormBase.LT("新たに<co=3c64c8><0></co>が\n探索出来るようになりました!!"), "<0>", this.planet_.name_);
			}
			TextLayout.Draw(g, text, 28, yy+94, 182, 49, Graphics.GetColorOfRGB(37, 35, 54), 4, 2);
			g.ClearClip();
			// The push mark appears from frame 17 on. That is the first frame where frame_*3
			// reaches the 49-pixel clip limit (16*3 is 48), so it shows exactly when the text is
			// fully revealed.
			if(this.frame_>=17){
				this.apdat_.resCom_.seb[AppData.RESCOM_SEB_PUSH].Draw(g, 203, yy+145, this.apdat_.resCom_.img, -1);
			}
			GameView.AddTouch(2);
		}
		else if(this.type_==TYPE_PAY)
		{
			if(!this.apdat_.IsTopForm(this))
			{
				return;
			}
			this.apdat_.DrawWindow(g, 200, 170, 0, "惑星レベルアップ報酬");
			this.apdat_.DrawBox(g, 26, 54, 212, 199);
			int eventId=this.eventIds_[this.page_];
			int yy=56;
			this.resEvents_[eventId].seb[0].DrawFrame(g, 29, yy+2, this.resEvents_[eventId].img, this.frame2_, -1);
			this.frame2_=(this.frame2_+1)%this.resEvents_[eventId].seb[0].GetMaxFrame();
			this.frame_++;
			int h=this.frame_*3;
			if(h>=49){
				h=49;
			}
			// item_ takes precedence over chipModel_ for both the picture and the text. If neither
			// is set, no picture is drawn and text stays null.
			if(this.item_!=null){
				this.apdat_.resCom_.DrawSeb(g, 112, yy+52, AppData.RESCOM_SEB_ICON, this.item_.icon_);
			}else if(this.chipModel_!=null){
				this.apdat_.resChip_.DrawSeb(g, 100, yy+95-20-19, this.chipModel_.seb_, AppData.ClampMin(this.chipModel_.frame_, 0));
			}
			g.SetClip(28, yy+94, 182, h);
			String text=null;
			if(this.item_!=null){
				text=StringUtil.Replace(MyFormBase.LT("<co=3c64c8><0></co>を\n報酬に貰いました!!"), "<0>", this.item_.name_);
			}else if(this.chipModel_!=null){
				text=StringUtil.Replace(MyFormBase.LT("<co=3c64c8><0></co>を\n報酬に貰いました!!"), "<0>", this.chipModel_.name_);
			}
			TextLayout.Draw(g, text, 28, yy+94, 182, 49, Graphics.GetColorOfRGB(37, 35, 54), 4, 2);
			g.ClearClip();
			if(this.frame_>=17){
				this.apdat_.resCom_.seb[AppData.RESCOM_SEB_PUSH].Draw(g, 203, yy+145, this.apdat_.resCom_.img, -1);
			}
			GameView.AddTouch(2);
		}
		else if(this.type_==TYPE_REPORT)
		{
			String[] periodNames={ "週間", "月間", "年間" };
			// page_ selects weekly, monthly or yearly, so it must be 0 to 2 to index periodNames and
			// recordReports_.
			int[] win = this.DrawWindow(g, 218, 202, LT("収支報告(") + MyFormBase.LT(periodNames[this.page_]) + ") " + (page_+1) + "/" + 3, 8, 24, 21, 80, 4|1|2);
			int sx=win[7];
			int sy=win[4];
			sy=GetBoxHeaderY(win[4]);
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString("収入", sx+54+24, sy);
			g.DrawString("支出", sx+132+24, sy);
			sy=win[4];
			long totalIncome = 0;
			long totalExpense = 0;
			// recordReports_[page_] is this period's table, read by the rows below and by the
			// footer.
			long[][] report=this.apdat_.recordReports_[this.page_];
			// Rows 0 to 6 are report categories, and row 7 is the total. The sums in totalIncome and totalExpense are
			// complete only because the total row is drawn last.
			for(int row=0;row<=7;row++)
			{
				// Rows start 9 pixels below the window top and are 16 pixels apart, so the total
				// row (row 7) sits 121 pixels down.
				int rowY=sy+9+(row*16);
				String label="";
				long income=0;
				long expense=0;
				if(row==7)
				{
					label="合計";
					income=totalIncome;
					expense=totalExpense;
				}
				else
				{
					label=AppData.REPORTTEXT[row];
					// report[0] holds income and report[1] holds expenses per category. Index 7 of report[0]
					// is the visitor count and index 8 is research, both shown in the footer.
					income=report[0][row];
					expense=report[1][row];
					totalIncome+=income;
					totalExpense+=expense;
				}
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(LF("10,-40,+1,"+1), label, sx+18+15, rowY, 4);
				// REPORTFLAGS[row] decides whether income (0x01) and expense (0x02) are drawn for
				// that row. The sums above include every category whether or not its value is
				// shown.
				if(BitUtil.Check(AppData.REPORTFLAGS[row], 0x01))
				{
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 230));
					g.DrawString(LF("10,+20,+1"), MyFormBase.YEN("万", income), sx+90+24, rowY, 4);
				}
				if(BitUtil.Check(AppData.REPORTFLAGS[row], 0x02))
				{
					g.SetColor(Graphics.GetColorOfRGB(230, 30, 30));
					g.DrawString(LF("10,,+1"), MyFormBase.YEN("万", expense), sx+173+24, rowY, 4);
				}
				g.SetColor(Graphics.GetColorOfRGB(240, 240, 255));
				g.DrawLine(sx+24, rowY+12,win[5]-6,rowY+12, 1);
			}
			sy=GetBoxFooterY(win[6]);
			// The research figure report[0][8] is shown only when BitUtil.Check accepts
			// save_.ints[SAVEI_FLAG] with 35.
			if(BitUtil.Check(this.apdat_.save_.ints[AppData.SAVEI_FLAG], 35))
			{
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(LF("10,-16,+1"), "研究", sx+19, sy);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 230));
				g.DrawString(LF("10,+14,+1"), JString.ValueOf(report[0][8]), sx+84, sy, 4);
			}
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(LF("10,+10,+1"), "来客", sx+109, sy);
			g.DrawString(LF("10,+10,+1"), "人", sx+184+3, sy);
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 230));
			g.DrawString(LF("10,+10,+1"), JString.ValueOf(report[0][7]), sx+184, sy, 4);
		}
		else if(this.type_==TYPE_PLANET_INFO)
		{
			int cKind = 4;
			String title = "惑星情報";
			int[] win = this.DrawWindow(g, 218, 154, title, 8, 24, 21, 80, cKind);
			int sx=win[7]+10-2;
			int sy=GetBoxHeaderY(win[4]);
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(this.apdat_.save_.strs[AppData.SAVES_NAME], 120, sy, 2);
			sy=win[4]+7;
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString(LF("10,,+1"), "惑星Lv", sx, sy);
			int x=win[5]-10-13;
			// Ten level marks are drawn right to left, each 13 pixels apart. A mark is filled when
			// its index is below the planet level in save_.ints[SAVEI_PLANET_LEVEL].
			for(int lv=9;lv>=0;lv--)
			{
				int frame=0;
				if(lv<this.apdat_.save_.ints[AppData.SAVEI_PLANET_LEVEL])
				{
					frame=1;
				}
				this.apdat_.resCom_.DrawSeb(g, x, sy-1, 28, frame);
				x-=13;
			}
			sy+=16;
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString(LF("10,,+1"), "開拓率", sx, sy);
			x=sx+54;
			int barW=96;
			g.SetColor(Graphics.GetColorOfRGB(255, 128, 0));
			// The fill width scales the cultivation ratio to the bar's inner 94 pixels. For
			// example, 50% gives 50*94/100 = 47 pixels.
			g.FillRect(x+1, sy+6-2, (this.apdat_.GetPlanetCultivationRatio()*(barW-2))/100, 5);
			g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
			g.FillRect(x, sy+6, barW, 1);
			g.FillRect(x, sy+6-2, 1, 5);
			g.FillRect(x+barW-1, sy+6-2, 1, 5);
			// The tick marks fall at 10% to 90%. Each is placed at tick*95/100, so the 50% tick
			// lands 47 pixels in.
			for(int i=1;i<10;i++)
			{
				int tick=i*10;
				g.FillRect(x+((tick*(barW-1))/100), sy+6-1, 1, 3);
			}
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(JString.ValueOf(this.apdat_.GetPlanetCultivationRatio())+"%", win[5]-10, sy, 4);
			sy+=16;
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString(LF("10,,+1"), "維持費", sx, sy);
			g.SetColor(Graphics.GetColorOfRGB(175, 175, 255));
			// The upkeep row gets a tinted background and a finger mark.
			g.FillRect(90, sy-1, 120+2, 14);
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(LF("10,,+1"), StringUtil.Replace(MyFormBase.LT("<0>/月"), "<0>", MyFormBase.YEN("万円", this.apdat_.GetTotalUpkeep())), 150, sy, 2);
			this.apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Draw(g, 220, sy+6, this.apdat_.resCom_.img, -1);
			sy+=16;
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString(LF("10,,+1"), "住民", sx, sy);
			int count=0;
			// The resident count includes only characters whose CheckResident returns true.
			for(int i=0;i<this.apdat_.characters_.Length;i++)
			{
				if(this.apdat_.characters_[i].CheckResident())
				{
					count++;
				}
			}
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(LF("10,,+1"), StringUtil.Replace(MyFormBase.LT("<0>人"), "<0>", ""+count), 95, sy, 4);
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString(LF("10,,+1"), "商品", 95+10, sy);
			count=0;
			// Goods are the found items whose GetCategoryData().Check(1) is true. Special
			// developments below are the found items with category_ 2.
			for(int i=0;i<this.apdat_.itemData_.Length;i++)
			{
				if(this.apdat_.findItems_[i] && this.apdat_.itemData_[i].GetCategoryData().Check(1))
				{
					count++;
				}
			}
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(LF("10,,+1"), StringUtil.Replace(MyFormBase.LT("<0>種類"), "<0>", ""+count), win[5]-10, sy, 4);
			sy+=16;
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString(LF("10,,+1"), "来客", sx, sy);
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(LF("10,,+1"), StringUtil.Replace(MyFormBase.LT("<0>人"), "<0>", ""+this.apdat_.save_.ints[AppData.SAVEI_CUSTOMERS]), 95, sy, 4);
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString(LF("10,,+1"), "特殊開発", 95+10, sy);
			count=0;
			for(int i=0;i<this.apdat_.itemData_.Length;i++)
			{
				if(this.apdat_.findItems_[i] && this.apdat_.itemData_[i].category_==2)
				{
					count++;
				}
			}
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(LF("10,,+1"), StringUtil.Replace(MyFormBase.LT("<0>種類"), "<0>", ""+count), win[5]-10, sy, 4);
			GameView.AddTouch(2);
		}
		else if(this.type_==TYPE_UPKEEP)
		{
			int cKind=4;
			int[] win = this.DrawWindow(g, 218, 186, "維持費の詳細", 8, 24, 21, 80, cKind);
			int sx=win[7]+10;
			int sy=GetBoxHeaderY(win[4]);
			// Each ary1_ element is an int[] holding a chipModels_ index, a count and a cost,
			// which are drawn in that order.
			this.DrawScroll(g, win, this.ary1_.Size(), 7, 0, 0x00020000);
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString("施設", win[7]+10, sy);
			g.DrawString("個数", win[5]-70, sy, 4);
			g.DrawString("費用", win[5]-10, sy, 4);
			sy=win[4]+7;
			// The loop always runs seven times, and rows past the end of ary1_ are skipped rather
			// than ending the loop.
			for(int i=0;i<7;i++)
			{
				int row=this.scrollValue_+i;
				if(row>=this.ary1_.Size())
				{
					continue;
				}
				int[] entry=(int[])this.ary1_.ElementAt(row);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(this.apdat_.chipModels_[entry[0]].name_, sx, sy);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(JString.ValueOf(entry[1]), win[5]-70, sy, 4);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(MyFormBase.YEN("万", entry[2]), win[5]-10, sy, 4);
				sy+=16;
			}
			sx=win[7]+5;
			sy=GetBoxFooterY(win[6]);
			g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
			g.DrawString("合計", win[7]+10, sy);
			// The totals come from value1_ and value2_. They are not summed here from ary1_.
			g.DrawString(JString.ValueOf(this.value1_), win[5]-70, sy, 4);
			g.DrawString(MyFormBase.YEN("万", this.value2_), win[5]-10, sy, 4);
		}
	}
}
