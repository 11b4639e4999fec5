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
		if(this.type_ ==TYPE_RESIDENTS_LIST || this.type_ ==TYPE_RESIDENTS_LVUP|| this.type_ ==TYPE_EXPLORE_MEMBER|| this.type_ ==TYPE_ALREADY_CANVASS|| this.type_ ==TYPE_YET_CANVAS)
		{
			// errLine_ marks how far this branch got, and it is reset to -1 once the branch
			// completes. Keep the markers in order if steps are added.
			this.errLine_ = 0;
			String str = String.Empty;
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
				else if (this.type_ == TYPE_YET_CANVAS)
				{
					str = MyFormBase.LT("未勧誘の住民");
				}
			this.errLine_ = 1;
			int ez = 168;
			// When an expedition is being staffed, the window is 16 pixels taller to hold the
			// cost/headcount row drawn below the list.
			if(this.explore_!=null){
				ez+=16;
			}
			this.errLine_ = 2;
			int eA=4;
			if(this.list2_.Length>1){
				eA |= 1|2;
			}
			// The title carries the page counter, for example "住民の一覧 2/3" when page_ is 1 and
			// list2_ has three entries. Flag 4 is always passed, and 1|2 is added only when there
			// is more than one page.
			int[] eB = this.DrawWindow(g, 218, ez, str+" "+(this.page_+1)+"/"+this.list2_.Length, 8, 24, 21, 80, eA);
			this.errLine_ = 3;
			this.DrawResidentList(g, eB);
			this.errLine_ = 4;
			if(this.explore_!=null){
				int eC=(eB[7]+5);
				int eD=(eB[6]-21);
				g.SetColor(Graphics.GetColorOfRGB(128, 184, 255));
				g.DrawLine(eB[7]+2, eD, eB[5]-3, eD, 1);
				eD+=4;
				int eE = 0;
				int eF = 0;
				// Only selected rows count. eE sums the explore cost of the selected characters
				// and eF counts them. selectList_ and list1_ are indexed together.
				for (int eG = 0; eG < this.selectList_.Length; eG++) {
					if (!this.selectList_[eG]) {
						continue;
					}
					eE+=this.apdat_.characters_[this.list1_[eG]].GetExploreCost();
					eF++;
				}
				int eH=(eB[5]-10);
				int eI = game.DispatchTeam.GetExplorePower(this.list1_, this.selectList_);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(LF("10,,+1"), "計", eC, eD);
				g.SetColor(Graphics.GetColorOfRGB(128, 184, 255));
				if (Jp()) {
					g.DrawLine(eC+14, eD-4, eC+14, 18+eD-4, 1);
				} else {
					g.DrawLine(eC+30, eD-4, eC+30, 18+eD-4, 1);
				}
				// Long cost strings push the row left by 6 pixels per character beyond 7. For
				// example, "12,345,678" has 10 characters, so both eC and eH shift 18 pixels left.
				if (StringEx.Length(AppData.CommaSeparate(eE)) > 7) {
					int eJ = (StringEx.Length(AppData.CommaSeparate(eE)) - 7);
					eC -= eJ * 6;
					eH -= (eJ * 6);
				}
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				String eK = MyFormBase.LT("<0>/<1>人");
				eK=StringUtil.Replace(eK, "<0>", ""+eF);
				eK=StringUtil.Replace(eK, "<1>", ""+this.explore_.GetHumanNum());
				// In non-Japanese layouts the headcount and power columns move 20 pixels left to
				// fit the longer labels.
				g.DrawString(LF("10,,+1"), eK, eC+102-3+(Jp()?0:-20), eD, 4);
				g.SetColor(Graphics.GetColorOfRGB(128, 184, 255));
				g.DrawLine(eC+102+3+(Jp()?0:-20), eD-4, eC+102+3+(Jp()?0:-20), 18+eD-4, 1);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(LF("10,,+1"), JString.ValueOf(eI), eH-55+(Jp()?0:-20), eD, 4);
				g.SetColor(Graphics.GetColorOfRGB(128, 184, 255));
				g.DrawLine(eH-55+3+1+(Jp()?0:-20), eD-4, eH-55+3+1+(Jp()?0:-20), 18+eD-4, 1);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				// The cost turns red when it exceeds the money held in save_.lngs[SAVEL_MONEY]. This only
				// changes the colour and does not block selection.
				if (eE > this.apdat_.save_.lngs[AppData.SAVEL_MONEY]) {
					g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
				}
				g.DrawString(LF("10,,+1"), MyFormBase.YEN("万", eE), eB[5]-5, eD, 4);
			}
			this.errLine_ = 5;
			int eL=eB[7]+5;
			int eM=GetBoxFooterY(eB[6]);
			// eN is the category of the current page and picks the footer hint. Categories not
			// listed here draw no hint.
			int eN=this.list2_[this.page_];
			this.errLine_ = 6;
			eM=GetBoxFooterY(eB[6]);
			this.errLine_ = 7;
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			if(this.type_==TYPE_EXPLORE_MEMBER){
				g.DrawString("探索隊に参加する隊員を選択します", 120, eM, 2);
			}else if(this.type_==TYPE_YET_CANVAS){
				g.DrawString("まだ勧誘をしていない住民です", 120, eM, 2);
			}else if(eN==0){
				g.DrawString("タッチで詳細を見ます", 120, eM, 2);
			}else if(eN==6){
				g.DrawString("タッチで詳細を見ます", 120, eM, 2);
			}else if(eN==2){
				g.DrawString("タッチで詳細を見ます", 120, eM, 2);
			}else if(eN==3){
				g.DrawString("タッチで装備を変更します", 120, eM, 2);
			}else if(eN==4){
				g.DrawString("タッチで装備を変更します", 120, eM, 2);
			}
			this.errLine_ = - 1;
		}
		else if(this.type_ ==TYPE_PLANT_CHANGE)
		{
			String eP = String.Empty;
			// The title depends on which mapchip flag matches first, so the order of these checks
			// decides the title when several flags are set.
			if (this.mapchip_.Check(0x00040000)) {
				eP = "製品の変更";
			} else if (this.mapchip_.Check(0x00000080)) {
				eP = "生産品の詳細";
			} else if (this.mapchip_.Check(0x01000000)) {
				eP = "生産品の変更";
			} else if (this.mapchip_.Check(0x02000000)) {
				eP = "加工品の詳細";
			}
			int[] eQ = this.DrawWindow(g, 218, 186, eP, 8, 24, 21, 80, 4);
			this.DrawScroll(g, eQ, this.list1_.Length, 5, 0, 0x00020000);
			int eR = eQ[7] + 10;
			int eS = GetBoxHeaderY(eQ[4]);
			eP = "価格";
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString(eP, eQ[5] - 15, eQ[4] - 14, 4);
			eS = eQ[4] + 7;
			// Shows a 5-row window starting at scrollValue_ and stops early at the end of list1_.
			for (int eT = this.scrollValue_; eT < this.scrollValue_ + 5; eT++) {
				if (eT >= this.list1_.Length) {
					break;
				}
				ItemData eU = null;
				// A list1_ entry of -1 means "stop production" and has no ItemData.
				if (this.list1_[eT] != -1) {
					eU = this.apdat_.itemData_[this.list1_[eT]];
				}
				if (this.select_ == eT) {
					g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
					g.FillRect(eR - 1, eS - 1, (eQ[5] - eR) - 5, 14);
				}
				if (eU == null) {
					eP="[生産を停止する]";
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(eP, eR, eS);
				} else {
					apdat_.DrawIcon(g, eR, eS - 3, eU.icon_);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LF("10,,+1"), eU.name_, eR + 20, eS);
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
					g.DrawString(LF("10,,+1"), MyFormBase.YEN("万", eU.price_), eQ[5] - 15, eS, 4);
				}
				// The touch id is 0x00020000 ORed with the row index, so the handler can recover
				// the row from the low bits.
				GameView.AddTouch(g, 3, 0, eS-5, eQ[5] - 15, 20, 0x00020000|eT, TouchOption.Create(16));
				if (this.select_ == eT) {
					this.apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Draw(g, eQ[5] - 5, eS + 8, this.apdat_.resCom_.img, -1);
				}
				eS += 16;
			}
			eS=eQ[6]-21-16;
			g.SetColor(Graphics.GetColorOfRGB(128, 184, 255));
			g.DrawLine(eQ[7]+2, eS, eQ[5]-3, eS, 1);
			eS+=4;
			ItemData eV = null;
			// select_ must be a valid index into list1_ here, even when the list is scrolled.
			if (this.list1_[this.select_] != -1) {
				eV = this.apdat_.itemData_[this.list1_[this.select_]];
			}
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString("材料", eQ[7]+10, eS);
			if (eV == null) {
				// Nothing to do
			} else {
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				// Each materials_ entry is an [item index, quantity] pair, drawn one per 16-pixel
				// line.
				for (int eW = 0; eW < eV.materials_.Length; eW++) {
					g.DrawString(this.apdat_.itemData_[eV.materials_[eW][0]].name_, eQ[5] - 20, eS + (eW*16), 4);
					g.DrawString(StringUtil.Replace(MyFormBase.LT("<0>個"), "<0>", ""+eV.materials_[eW][1]), eQ[5] - 10, eS + (eW*16), 4);
				}
			}
			eR = eQ[7] + 5;
			eS = GetBoxFooterY(eQ[6]);
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			if (eV == null) {
				g.DrawString("タッチで生産を停止します", 120, eS, 2);
			} else {
				g.DrawString("タッチで生産を開始します", 120, eS, 2);
			}
		}
		else if(this.type_ ==TYPE_EXPLORE_GROUP)
		{
			int pb = 4;
			if (this.list1_.Length > 1) {
				pb |= 1|2;
			}
			
			int pf=-1;
			int pg=0;
			int ph=1;
			// A starting-point choice is offered only for type 0 expeditions that have already
			// made progress. In that case the start command takes touch index 0, and the member
			// and depart commands move from 0/1 to 1/2. pf stays -1 otherwise, so no selection
			// matches it.
			bool pi = (this.explore_.type_ == 0 && this.explore_.exploreProgress_ > 0);
			if (pi) {
				pf=0;
				pg=1;
				ph=2;
			}
			
			int[] pj = this.DrawWindow(g, 218, 186, "探索隊の編成", 8, 10, 21, 80, 0);
			int pk=pj[7];int pl=pk+60;
			int pm=pj[4];int pn=pm+60;
			this.apdat_.DrawBox(g, pk, pm, pl, pn);
			// Clips to the inside of the 60x60 thumbnail box so the planet, chip or block preview
			// cannot spill over the border.
			g.SetClip(pk+4, pm+4, pl-pk-8, pn-pm-8);
			if (this.planet_ != null) {
				this.apdat_.resPlanet_.DrawSeb(g, pk+((pl-pk)/2)-30, pm+((pn-pm)/2)-30, 0, this.planet_.resource_);
			}
			if (this.mapchip_ != null) {
				this.apdat_.resChip_.DrawSeb(g, pk+((pl-pk)/2)-20, pm+((pn-pm)/2)-9, this.mapchip_.GetModel().seb_, this.mapchip_.GetFrame());
			}
			if (this.block_ != null) {
				int pr=pk+((pl-pk)/2)-20;
				int ps=(pm+((pn-pm)/2)-9)-19-5;
				MapChip pt = this.apdat_.map_.GetMapChipFromBlock(this.block_[0], this.block_[1]);
				// The 3x3 block is drawn at alpha 128 and the mode is restored to 255 afterwards.
				// Anything drawn between these calls would also be translucent.
				g.SetRenderMode(0, 128, 0);
				for (int pu = 0; pu < 3; pu++) {
					for (int pv=0; pv<3;pv++) {
						// Reads the chip at the block origin plus row pu and column pv, so the 3x3
						// area must lie inside mapchips_.
						MapChip pw = this.apdat_.map_.mapchips_[pt.yi_ + pu][pt.xi_ + pv];
						// Isometric placement: each column step moves +20 in x and +10 in y, and
						// each row step moves -20 in x and +10 in y. For example, (pu=1, pv=2)
						// lands at pr+20, ps+30.
						int px=pr+((pv-pu)*20);
						int py=ps+((pv+pu)*10);
						ResourceManager pz = pw.GetResource();
						pz.DrawSeb(g, px, py, (pw.GetModel().seb_ % 100), pw.GetFrame());
						// The frame overlay is drawn only on the last row and last column, which
						// form the front edges of the block.
						if (pu == 2 || pv == 2) {
							this.apdat_.resGame_.seb[AppData.RESGAME_SEB_BASE00].DrawFrame(g, px, py, this.apdat_.resGame_.img, 0, -1);
						}
					}
				}
				g.SetRenderMode(0, 255, 0);
			}
			g.ClearClip();
			
			pk=pl;
			pl=pj[5];
			this.apdat_.DrawBox(g, pk, pm, pl, pn);
			int qa=pk+10;int qb=pm+7;
			int qc=0;
			for (int qd = 0; qd < this.list2_.Length; qd++) {
				qc += this.apdat_.characters_[this.list2_[qd]].GetExploreCost();
			}
			// With more than 6 cost characters, the text column widens by 3 pixels per extra
			// character on each side. For example, 9 characters moves qa 9 pixels left and pl 9
			// pixels right.
			if (StringEx.Length(AppData.CommaSeparate(qc)) > 6) {
				int qe = (StringEx.Length(AppData.CommaSeparate(qc)) - 6);
				qa -= qe * 6 / 2;
				pl += qe * 6 / 2;
			}
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			if (Jp()) {
				g.DrawString("行き先", qa+40, qb, 2);
			} else {
				g.DrawString("行き先", qa+40, qb-4, 2);
			}
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			if (Jp()) {
				g.DrawString(this.explore_.GetPlaceName(), pl-20, qb, 4);
			} else {
				g.DrawString(this.explore_.GetPlaceName(), pl-12, qb+8, 4);
			}
			qb+=16;
			long qf = 0;
			if (pi) {
				// list1_[value1_] is -1 for "from the start", -2 for "continue", and otherwise an
				// index into exploreData_ whose research_ value sets the starting progress.
				int qg = (int)this.list1_[this.value1_];
				if (qg == -1) {
					qf = 0;
				} else if (qg == -2) {
					qf = this.explore_.exploreProgress_;
				} else {
					qf = this.explore_.GetExploreProgress(this.apdat_.exploreData_[qg].research_);
				}
			} else {
				qf = this.explore_.exploreProgress_;
			}
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			if (Jp()) {
				g.DrawString("予想期間", qa+40, qb, 2);
			} else {
				g.DrawString("予想期間", qa+40, qb+6, 2);
			}
			int qh = game.DispatchTeam.GetExplorePower(this.list2_);
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			if (Jp()) {
				// Days left = (GetExploreMax - progress) / (power*86400/7) + 1, using integer
				// division. For example, power 7 gives 86400 per day, and 200000 remaining shows 3
				// days. A power of 0 shows "--", which avoids dividing by zero.
				g.DrawString(qh == 0 ? "--" : StringUtil.Replace(MyFormBase.LT("<0>日"), "<0>", JString.ValueOf((this.explore_.GetExploreMax() - qf) / ((qh * 24 * 60 * 60) / 7) + 1)), pl-20, qb, 4);
			} else {
				g.DrawString(qh == 0 ? "--" : StringUtil.Replace(MyFormBase.LT("<0>日"), "<0>", JString.ValueOf((this.explore_.GetExploreMax() - qf) / ((qh * 24 * 60 * 60) / 7) + 1)), pl-12, qb+6, 4);
			}
			qb+=16;
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			if (Jp()) {
				g.DrawString("出発費用", qa+40, qb, 2);
			} else {
				g.DrawString("出発費用", qa+40, qb+6, 2);
			}
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			// Red marks a departure cost higher than the money in save_.lngs[SAVEL_MONEY].
			if (qc > this.apdat_.save_.lngs[AppData.SAVEL_MONEY]) {
				g.SetColor(Graphics.GetColorOfRGB(200, 0, 0));
			}
			if (Jp()) {
				g.DrawString(MyFormBase.YEN("万", qc), pl-20, qb, 4);
			} else {
				g.DrawString(MyFormBase.YEN("万", qc), pl-12, qb+6, 4);
			}
			// Reuses the box variables for the lower panel, which runs from the bottom of the top
			// boxes to the window bottom.
			pk=pj[7];pl=pj[5];pm=pn;pn=pj[6];
			this.apdat_.DrawBox(g, pk, pm, pl, pn);
			qa=pk+10;qb=pm+8;
			if (pi) {
				int qi = (int)this.list1_[this.value1_];
				int qj;
				String qk = String.Empty;
				if (qi == -1) {
					qk="最初から探索を開始";
					qj=0;
				} else if (qi == -2) {
					qk="続きから探索を開始";
					qj=this.explore_.GetExploreRatio(this.explore_.exploreProgress_);
				} else {
					qk=StringUtil.Replace(MyFormBase.LT("<0>から探索を開始"), "<0>", this.apdat_.exploreData_[qi].name_);
					qj=this.apdat_.exploreData_[qi].research_;
				}
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				int[] ql = this.apdat_.DrawCommand(g, qk, 120, qb, 2, this.select_==pf, 4, this.select_==pf, this, this.loopCounter_, LF("10,,+1"));
				GameView.AddTouch(g, 3, ql[0], ql[1]-10, ql[2], ql[3]+20, 0x00020000|pf);
			} else {
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				qf = this.explore_.exploreProgress_;
				if (qf == 0) {
					g.DrawString("初挑戦", 120, qb, 2);
				} else {
					String qm = MyFormBase.LT("<0>%まで探索が完了");
					// A started expedition always shows at least 1%, so a tiny ratio is not
					// confused with "初挑戦".
					qm=StringUtil.Replace(qm, "<0>", ""+AppData.ClampMin(this.explore_.GetExploreRatio(qf),1));
					g.DrawString(qm, 120, qb, 2);
				}
			}
			qb+=20;
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString("隊員数", 100, qb, 4);
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			String qn = MyFormBase.LT("<0>/<1>人");
			qn=StringUtil.Replace(qn, "<0>", ""+this.list2_.Length);
			qn=StringUtil.Replace(qn, "<1>", ""+this.explore_.GetHumanNum());
			int[] qo = this.DrawCommand(g, qn, pj[5]-120, qb, 4, this.select_==pg, 1, this.select_==pg);
			GameView.AddTouch(g, 3, qo[0]-25, qo[1]-10, qo[2]+60, qo[3]+30, 0x00020000|pg);
			int qp = pk + 4 + 8;
			qb = pn - 5;
			// A pad is drawn for every slot allowed by GetHumanNum. A member figure appears only
			// in the slots that list2_ fills.
			for (int qq = 0; qq < this.explore_.GetHumanNum(); qq++) {
				g.SetColor(Graphics.GetColorOfRGB(255, 169, 67));
				g.DrawRect(qp-6, qb-3, 11, 4);
				g.SetColor(Graphics.GetColorOfRGB(220, 72, 181));
				g.DrawRect((qp-6)+1, (qb-3)+1, 9, 2);
				if (qq < this.list2_.Length) {
					data.Character qr = this.apdat_.characters_[this.list2_[qq]];
					int qs = qr.GetDefaultMotionSeb(1);
					this.apdat_.DrawHuman(g, qp, qb, qs, 0, 3, qr);
				}
				qp += 16;
			}
			qb = GetBoxFooterY(pj[6]);
			g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
			qo = this.DrawCommand(g, "出発する", 120, qb, 2, this.select_==ph, 10, this.select_==ph);
			GameView.AddTouch(g, 3, qo[0]-30, qo[1]-10, qo[2]+60, qo[3]+25, 0x00020000|ph);
		}
		else if(this.type_== TYPE_EXPLORE_DESCENT)
		{
			int qw = 4;
			int[] qx = this.DrawWindow(g, 218, 186, "探索開始地点の選択", 8, 24, 21, 80, qw);
			int qy = qx[7]+10;
			int qz = GetBoxHeaderY(qx[4]);
			this.DrawScroll(g, qx, this.list1_.Length, 7, 0, 0x00020000);
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString("場所", qx[7]+35+(Jp()?0:20), qz, 4);qz=qx[4]+7;
			// Shows a 7-row window. The -1 and -2 entries have the same meaning as in the
			// expedition setup.
			for (int ra = this.scrollValue_; ra < this.scrollValue_ + 7; ra++) {
				if (ra >= this.list1_.Length) {
					break;
				}
				String rb;
				int rc;
				if (this.list1_[ra] == -1) {
					rb="最初から ";
					rc=0;
				} else if (this.list1_[ra] == -2) {
					rb="続きから";
					rc=this.explore_.GetExploreRatio(this.explore_.exploreProgress_);
				} else {
					rb=this.apdat_.exploreData_[this.list1_[ra]].name_;
					rc=this.apdat_.exploreData_[this.list1_[ra]].research_;
				}
				if (this.select_ == ra) {
					g.SetColor(Graphics.GetColorOfRGB(200, 200, 255));
					g.FillRect(qy-1, qz-1, (qx[5]-10-qy)+1, 14);
				}
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(JString.ValueOf(rc)+"%", (qy+35), qz, 4);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(rb, qy+35+12, qz);
				// The touch width runs 5 pixels further right than the highlight so the arrow at
				// qx[5]-5 is also touchable.
				GameView.AddTouch(g, 11, qy, qz, (qx[5]-5-qy)+1, 14, 0x00020000|ra, TouchOption.Create(16));
				if (this.select_ == ra) {
					this.apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Draw(g, qx[5]-5, qz+6, this.apdat_.resCom_.img, -1);
				}
				qz += 16;
			}
			qz = GetBoxFooterY(qx[6]);
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString("探索の開始地点を選択してください", 120, qz, 2);
		}
		else if(this.type_==TYPE_SKILL||this.type_==TYPE_SKILL_CHANGE)
		{
			int rd = 4;
			data.SkillData re=null;
			String rf;
			if(this.type_==TYPE_SKILL)
			{
				// With no character, the list pages through all skills in list1_. An empty list1_
				// leaves re null and shows the "not learned" text. With a character, only its
				// skill is shown, and -1 means none.
				if(this.chara_==null)
				{
					rf=LT("スキルの一覧");
					if(list1_.Length>1)
					{
						rd|= 1|2;
						rf+=" "+(this.page_+1)+"/"+this.list1_.Length;
					}
					if(list1_.Length>0){
						re=apdat_.skillData_[list1_[page_]];
					}
				}
				else
				{
					rf=LT("習得スキル");
					if(chara_.GetSkill()!=-1){
						re=apdat_.skillData_[chara_.GetSkill()];
					}
				}
			}
			else
			{
				rf=LT("スキルの変更");
				if(this.list1_.Length>1)
				{
					rd|= 1|2;
					rf+=" "+(this.page_+1)+"/"+this.list1_.Length;
				}
				// In change mode, list1_ holds item indices, and each item's data_[0] is the skill
				// index.
				re=apdat_.skillData_[apdat_.itemData_[list1_[page_]].data_[0]];
			}
			int[] rg = this.DrawWindow(g, 218, 136, rf, 8, 24, 21, 80, rd);
			int rh=rg[7]+10;
			int ri=GetBoxHeaderY(rg[4]);
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			if(re!=null){
				g.DrawString(re.name_, 120, ri, 2);
			}
			ri=rg[4]+7;
			if(re==null){
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString("スキルを習得していません", 120, rg[4]+(rg[6]-rg[4])/2-6, 2);
			}else{
				TextLayout.Draw(g, re.explain_, rg[7]+10, ri, rg[5]-rg[7]-20, 48, Graphics.GetColorOfRGB(30, 30, 30), 4, 0);
			}
			ri+=48;
			String rj="";
			if(re!=null){
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(LF("10,,+1"), "使用回数", rh, ri);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				// A use_ of zero or less is shown as unlimited uses with no duration.
				if(re.use_<=0){
					rj="∞";
				}else{
					rj=JString.ValueOf(re.use_);
				}
				g.DrawString(StringUtil.Replace(MyFormBase.LT("<0> 回"), "<0>", rj), 115, ri, 4);
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(LF("10,,+1"), "持続時間", 125, ri);
				if(re.use_<=0){
					rj="--";
				}else{
					// time_ is divided by 20 for the value shown under the seconds label.
					rj=JString.ValueOf(re.time_/20);
				}
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(StringUtil.Replace(MyFormBase.LT("<0> 秒"), "<0>", rj), rg[5]-10, ri, 4);
			}
			ri = GetBoxFooterY(rg[6]);
			if(this.type_==TYPE_SKILL)
			{
				if(this.chara_!=null)
				{
					bool rk=false;
					bool rl=false;
					// rk records that some category 5 item has been found, and rl that one is also
					// in stock. The command appears only when rk is true, and it is drawn grey,
					// though still touchable, when nothing is in stock.
					for(int ro=0;ro<this.apdat_.itemData_.Length;ro++)
					{
						if(apdat_.itemData_[ro].category_!=5)
						{
							continue;
						}
						if(!apdat_.findItems_[ro])
						{
							continue;
						}
						rk=true;
						if(apdat_.stock_[ro]<=0)
						{
							continue;
						}
						rl=true;
					}
					if(rk){
						if(rl)
						{
							g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
						}
						else
						{
							g.SetColor(Graphics.GetColorOfRGB(128, 128, 128));
						}
						int[] rp = this.DrawCommand(g, "スキルの変更", 120, ri, 2, true, 5, true);
						GameView.AddTouch(g, 2, rp[0], rp[1], rp[2], rp[3]);
					}
				}
			}
			else
			{
				g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
				g.DrawString("本の数", rg[7]+5, ri);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(StringUtil.Replace(MyFormBase.LT("1 / <0>冊"), "<0>", JString.ValueOf(this.apdat_.stock_[this.list1_[this.page_]])), 115, ri, 4);
				g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
				int[] rq = this.DrawCommand(g, "習得する", 125+(rg[5]-125)/2, ri, 2, true, 5, true);
				GameView.AddTouch(g, 2, rq[0], rq[1], rq[2], rq[3]);
			}
		}
		else if(this.type_==TYPE_NEW_RESIDENT||this.type_==TYPE_NEW_BUILD||this.type_==TYPE_NEW_PLANET)
		{
			// These announcements draw only while this form is on top, so stacked announcements do
			// not animate behind one another.
			if(!this.apdat_.IsTopForm(this))
			{
				return;
			}
			String rr="";
			if(this.type_==TYPE_NEW_RESIDENT){
				rr="新しい住民";
			}else if(this.type_==TYPE_NEW_BUILD){
				rr="新しい施設";
			}else if(this.type_==TYPE_NEW_PLANET){
				rr="新しい惑星";
			}
			this.apdat_.DrawWindow(g, 200, 170, 0, rr);
			this.apdat_.DrawBox(g, 26, 54, 212, 199);
			int rs=this.eventIds_[this.page_];
			int rt=56;
			this.resEvents_[rs].seb[0].DrawFrame(g, 29, rt+2, this.resEvents_[rs].img, this.frame2_, -1);
			// frame2_ loops the event animation. frame_ only grows and drives the text reveal.
			this.frame2_=(this.frame2_+1)%this.resEvents_[rs].seb[0].GetMaxFrame();
			this.frame_++;
			// The clip height grows 3 pixels per frame up to 49, revealing the
			// message from top to bottom.
			int ru=this.frame_*3;
			if(ru>=49){
				ru=49;
			}
			if(this.type_==TYPE_NEW_RESIDENT)
			{
				int rv=this.chara_.GetDefaultMotionSeb(1);
				this.apdat_.DrawHuman(g, 120, rt+67, rv, this.frame_ % this.apdat_.resBBody_.seb[rv].GetMaxFrame(), 3, this.chara_);
				// The greeting bubble is picked from id_ modulo 3, so a given resident always gets
				// the same greeting.
				int rw=(int)this.chara_.id_%3;
				AppData.FUKIDASHI rx=AppData.FUKIDASHI.YOROSIKU;
				if(rw==1){
					rx=AppData.FUKIDASHI.HAZIMEMASITE;
				}else if(rw==2){
					rx=AppData.FUKIDASHI.GANBARUZO;
				}
				this.apdat_.DrawFukidashi(rx, g, 120, rt+67-20, false);
			}
			else if(this.type_==TYPE_NEW_BUILD)
			{
				this.apdat_.resChip_.DrawSeb(g, 100, rt+95-20-19, this.chipModel_.seb_, AppData.ClampMin(this.chipModel_.frame_, 0));
			}
			else if(this.type_==TYPE_NEW_PLANET)
			{
				this.apdat_.resPlanet_.DrawSeb(g, 90, rt+74-60, 0, this.planet_.resource_);
			}
			g.SetClip(28, rt+94, 182, ru);
			String ry=null;
			if(this.type_==TYPE_NEW_RESIDENT){
				ry=StringUtil.Replace(MyFormBase.LT("新たに<co=3c64c8><0></co>さんが\n住民に加わりました!!"), "<0>", this.chara_.name_);
			}else if(this.type_==TYPE_NEW_BUILD){
				// The "新たに" wording is used only while at most one of this chip model is held.
				if(this.apdat_.haveChipModels_[this.chipModel_.id_]<=1){
					ry=StringUtil.Replace(MyFormBase.LT("新たに<co=3c64c8><0></co>が\n建築出来るようになりました!!"), "<0>", this.chipModel_.name_);
				}else{
					ry=StringUtil.Replace(MyFormBase.LT("<co=3c64c8><0></co>が\n建築出来るようになりました!!"), "<0>", this.chipModel_.name_);
				}
			}else if(this.type_==TYPE_NEW_PLANET){
				ry=StringUtil.Replace(MyFormBase.LT("新たに<co=3c64c8><0></co>が\n探索出来るようになりました!!"), "<0>", this.planet_.name_);
			}
			TextLayout.Draw(g, ry, 28, rt+94, 182, 49, Graphics.GetColorOfRGB(37, 35, 54), 4, 2);
			g.ClearClip();
			// The continue marker appears only after 17 frames, once the reveal has had time to
			// run.
			if(this.frame_>=17){
				this.apdat_.resCom_.seb[AppData.RESCOM_SEB_PUSH].Draw(g, 203, rt+145, this.apdat_.resCom_.img, -1);
			}
			GameView.AddTouch(2);
		}
		else if(this.type_==TYPE_PAY)
		{
			if(!this.apdat_.IsTopForm(this))
			{
				return;
			}
			String rz="惑星レベルアップ報酬";
			this.apdat_.DrawWindow(g, 200, 170, 0, rz);
			this.apdat_.DrawBox(g, 26, 54, 212, 199);
			int sa=this.eventIds_[this.page_];
			int sb=56;
			this.resEvents_[sa].seb[0].DrawFrame(g, 29, sb+2, this.resEvents_[sa].img, this.frame2_, -1);
			// Same looping animation and reveal timing as the announcement branch.
			this.frame2_=(this.frame2_+1)%this.resEvents_[sa].seb[0].GetMaxFrame();
			this.frame_++;
			int sc=this.frame_*3;
			if(sc>=49){
				sc=49;
			}
			// The item reward takes precedence when both item_ and chipModel_ are set.
			if(this.item_!=null){
				this.apdat_.resCom_.DrawSeb(g, 112, sb+52, AppData.RESCOM_SEB_ICON, this.item_.icon_);
			}else if(this.chipModel_!=null){
				this.apdat_.resChip_.DrawSeb(g, 100, sb+95-20-19, this.chipModel_.seb_, AppData.ClampMin(this.chipModel_.frame_, 0));
			}
			g.SetClip(28, sb+94, 182, sc);
			String sd=null;
			if(this.item_!=null){
				sd=StringUtil.Replace(MyFormBase.LT("<co=3c64c8><0></co>を\n報酬に貰いました!!"), "<0>", this.item_.name_);
			}else if(this.chipModel_!=null){
				sd=StringUtil.Replace(MyFormBase.LT("<co=3c64c8><0></co>を\n報酬に貰いました!!"), "<0>", this.chipModel_.name_);
			}
			TextLayout.Draw(g, sd, 28, sb+94, 182, 49, Graphics.GetColorOfRGB(37, 35, 54), 4, 2);
			g.ClearClip();
			if(this.frame_>=17){
				this.apdat_.resCom_.seb[AppData.RESCOM_SEB_PUSH].Draw(g, 203, sb+145, this.apdat_.resCom_.img, -1);
			}
			GameView.AddTouch(2);
		}
		else if(this.type_==TYPE_REPORT)
		{
			String[] se={ "週間", "月間", "年間" };
			// page_ selects weekly, monthly or yearly, so it must be 0 to 2 to index se and
			// recordReports_.
			int[] sf = this.DrawWindow(g, 218, 202, LT("収支報告(") + MyFormBase.LT(se[this.page_]) + ") " + (page_+1) + "/" + 3, 8, 24, 21, 80, 4|1|2);
			int sg=sf[7];
			int sh=sf[4];
			sh=GetBoxHeaderY(sf[4]);
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString("収入", sg+54+24, sh);
			g.DrawString("支出", sg+132+24, sh);
			sh=sf[4];
			long si = 0;
			long sj = 0;
			long[][] sk=this.apdat_.recordReports_[this.page_];
			// Rows 0 to 6 are report categories, and row 7 is the total. The sums in si and sj are
			// complete only because the total row is drawn last.
			for(int sl=0;sl<=7;sl++)
			{
				int sm=sh+9+(sl*16);
				String sn="";
				long so=0;
				long sp=0;
				if(sl==7)
				{
					sn="合計";
					so=si;
					sp=sj;
				}
				else
				{
					sn=AppData.REPORTTEXT[sl];
					// sk[0] holds income and sk[1] holds expenses per category. Index 7 of sk[0]
					// is the visitor count and index 8 is research, both shown in the footer.
					so=sk[0][sl];
					sp=sk[1][sl];
					si+=so;
					sj+=sp;
				}
				g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
				g.DrawString(LF("10,-40,+1,"+1), sn, sg+18+15, sm, 4);
				// REPORTFLAGS bit 0x01 shows the income column for this row and bit 0x02 shows the
				// expense column, so rows can show either, both or neither.
				if(BitUtil.Check(AppData.REPORTFLAGS[sl], 0x01))
				{
					g.SetColor(Graphics.GetColorOfRGB(30, 30, 230));
					g.DrawString(LF("10,+20,+1"), MyFormBase.YEN("万", so), sg+90+24, sm, 4);
				}
				if(BitUtil.Check(AppData.REPORTFLAGS[sl], 0x02))
				{
					g.SetColor(Graphics.GetColorOfRGB(230, 30, 30));
					g.DrawString(LF("10,,+1"), MyFormBase.YEN("万", sp), sg+173+24, sm, 4);
				}
				g.SetColor(Graphics.GetColorOfRGB(240, 240, 255));
				g.DrawLine(sg+24, sm+12,sf[5]-6,sm+12, 1);
			}
			sh=GetBoxFooterY(sf[6]);
			// The research figure is shown only when that save flag is set.
			if(BitUtil.Check(this.apdat_.save_.ints[AppData.SAVEI_FLAG], 35))
			{
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(LF("10,-16,+1"), "研究", sg+19, sh);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 230));
				g.DrawString(LF("10,+14,+1"), JString.ValueOf(sk[0][8]), sg+84, sh, 4);
			}
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(LF("10,+10,+1"), "来客", sg+109, sh);
			g.DrawString(LF("10,+10,+1"), "人", sg+184+3, sh);
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 230));
			g.DrawString(LF("10,+10,+1"), JString.ValueOf(sk[0][7]), sg+184, sh, 4);
		}
		else if(this.type_==TYPE_PLANET_INFO)
		{
			int sq = 4;
			String sr = "惑星情報";
			int[] ss = this.DrawWindow(g, 218, 154, sr, 8, 24, 21, 80, sq);
			int st=ss[7]+10-2;
			int su=GetBoxHeaderY(ss[4]);
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(this.apdat_.save_.strs[AppData.SAVES_NAME], 120, su, 2);
			su=ss[4]+7;
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString(LF("10,,+1"), "惑星Lv", st, su);
			int sv=ss[5]-10-13;
			// Ten level marks are drawn right to left, each 13 pixels apart. A mark is filled when
			// its index is below the planet level in save_.ints[SAVEI_PLANET_LEVEL].
			for(int sw=9;sw>=0;sw--)
			{
				int sx=0;
				if(sw<this.apdat_.save_.ints[AppData.SAVEI_PLANET_LEVEL])
				{
					sx=1;
				}
				this.apdat_.resCom_.DrawSeb(g, sv, su-1, 28, sx);
				sv-=13;
			}
			su+=16;
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString(LF("10,,+1"), "開拓率", st, su);
			sv=st+54;
			int sy=96;
			g.SetColor(Graphics.GetColorOfRGB(255, 128, 0));
			// The fill width is ratio*(96-2)/100 pixels. For example, 50% gives 47 pixels inside
			// the 96-pixel bar.
			g.FillRect(sv+1, su+6-2, (this.apdat_.GetPlanetCultivationRatio()*(sy-2))/100, 5);
			g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
			g.FillRect(sv, su+6, sy, 1);
			g.FillRect(sv, su+6-2, 1, 5);
			g.FillRect(sv+sy-1, su+6-2, 1, 5);
			// Tick marks are drawn every 10%, at 10% through 90%.
			for(int sz=1;sz<10;sz++)
			{
				int ta=sz*10;
				g.FillRect(sv+((ta*(sy-1))/100), su+6-1, 1, 3);
			}
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(JString.ValueOf(this.apdat_.GetPlanetCultivationRatio())+"%", ss[5]-10, su, 4);
			su+=16;
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString(LF("10,,+1"), "維持費", st, su);
			g.SetColor(Graphics.GetColorOfRGB(175, 175, 255));
			g.FillRect(90, su-1, 120+2, 14);
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(LF("10,,+1"), StringUtil.Replace(MyFormBase.LT("<0>/月"), "<0>", MyFormBase.YEN("万円", (long)this.apdat_.GetTotalUpkeep())), 150, su, 2);
			this.apdat_.resCom_.seb[AppData.RESCOM_SEB_FINGER_L].Draw(g, 220, su+6, this.apdat_.resCom_.img, -1);
			su+=16;
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString(LF("10,,+1"), "住民", st, su);
			int tb=0;
			for(int tc=0;tc<this.apdat_.characters_.Length;tc++)
			{
				if(this.apdat_.characters_[tc].CheckResident())
				{
					tb++;
				}
			}
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(LF("10,,+1"), StringUtil.Replace(MyFormBase.LT("<0>人"), "<0>", ""+tb), 95, su, 4);
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString(LF("10,,+1"), "商品", 95+10, su);
			tb=0;
			for(int td=0;td<this.apdat_.itemData_.Length;td++)
			{
				// Counts only found items whose category data has flag 1 set.
				if(this.apdat_.findItems_[td] && this.apdat_.itemData_[td].GetCategoryData().Check(1))
				{
					tb++;
				}
			}
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(LF("10,,+1"), StringUtil.Replace(MyFormBase.LT("<0>種類"), "<0>", ""+tb), ss[5]-10, su, 4);
			su+=16;
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString(LF("10,,+1"), "来客", st, su);
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(LF("10,,+1"), StringUtil.Replace(MyFormBase.LT("<0>人"), "<0>", ""+this.apdat_.save_.ints[AppData.SAVEI_CUSTOMERS]), 95, su, 4);
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString(LF("10,,+1"), "特殊開発", 95+10, su);
			tb=0;
			for(int te=0;te<this.apdat_.itemData_.Length;te++)
			{
				// Counts only found items of category 2.
				if(this.apdat_.findItems_[te] && this.apdat_.itemData_[te].category_==2)
				{
					tb++;
				}
			}
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(LF("10,,+1"), StringUtil.Replace(MyFormBase.LT("<0>種類"), "<0>", ""+tb), ss[5]-10, su, 4);
			GameView.AddTouch(2);
		}
		else if(this.type_==TYPE_UPKEEP)
		{
			int tf=4;
			int[] tg = this.DrawWindow(g, 218, 186, "維持費の詳細", 8, 24, 21, 80, tf);
			int th=tg[7]+10;
			int ti=GetBoxHeaderY(tg[4]);
			this.DrawScroll(g, tg, this.ary1_.Size(), 7, 0, 0x00020000);
			g.SetColor(Graphics.GetColorOfRGB(60, 100, 200));
			g.DrawString("施設", tg[7]+10, ti);
			g.DrawString("個数", tg[5]-70, ti, 4);
			g.DrawString("費用", tg[5]-10, ti, 4);
			ti=tg[4]+7;
			// The visible rows are scrollValue_ to scrollValue_+6, and rows past the end of ary1_
			// are skipped. Each ary1_ element is [chip model index, count, cost].
			for(int tj=0;tj<7;tj++)
			{
				int tk=this.scrollValue_+tj;
				if(tk>=this.ary1_.Size())
				{
					continue;
				}
				int[] tl=(int[])this.ary1_.ElementAt(tk);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(this.apdat_.chipModels_[tl[0]].name_, th, ti);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(JString.ValueOf(tl[1]), tg[5]-70, ti, 4);
				g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
				g.DrawString(MyFormBase.YEN("万", tl[2]), tg[5]-10, ti, 4);
				ti+=16;
			}
			th=tg[7]+5;
			ti=GetBoxFooterY(tg[6]);
			g.SetColor(Graphics.GetColorOfRGB(0, 0, 0));
			g.DrawString("合計", tg[7]+10, ti);
			// The totals come from value1_ and value2_ as set by the caller, not from the visible
			// rows.
			g.DrawString(JString.ValueOf(this.value1_), tg[5]-70, ti, 4);
			g.DrawString(MyFormBase.YEN("万", this.value2_), tg[5]-10, ti, 4);
		}
	}
}
