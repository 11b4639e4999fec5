/*
 * Holds the state of one map cell: its current ChipModel and animation frame, a construction
 * countdown, residents, per-item stock, the models buried beneath it, the chosen plant item and
 * speech-bubble timers. Update runs once per tick. It counts construction down into BuildEnd, sets
 * stock-based frames, and pays money taken from the stock of adjacent cells. BuildEnd and
 * DestructEnd switch the model and choose a plant item. They then merge the neighbouring cells
 * through MergeAround and drop every cell's move-range cache, which CheckPass rebuilds on demand.
 * All cells share the static AppData reference set by the first coordinate constructor, and
 * Serialize and Deserialize must keep one field order.
 */
using System;
using bririlin.unity;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;
using data;
namespace game
{

	// クラスフィールド自体はデフォルト値で初期化されるのでエラー回避用に"= null"は外さない
	/*
	 *  MapChipクラスです。
	 *  マップの状態、主に建物の存在を保持しています。
	 *  
	 *  各プロパティについて
	 *  xi_ yi_ : 座標です
	 */
	public class MapChip
	{

		/// <summary>
		/// Ticks from the start of a production cycle to its payout; the frames then animate for 12
		/// more ticks before the cycle resets.
		/// </summary>
		public const int LIVING_WAIT = 40;

		/// <summary>
		/// Shared by every MapChip and set only by the coordinate constructor, so a chip made with
		/// the empty constructor depends on one built earlier.
		/// </summary>
		private static AppData apdat_ = null; //AppDataクラスの参照用
		private static ChipModel[] chipModels_ = null; //ChipModel定義への参照用

		private ChipModel model_ = null; //ここに現在のmodelの情報（ChipModelクラス)が入る
		private int frame_ = 0; //現在のmodelのフレーム
		public int buildWait_ = 0; //建築待ち（建築工事中のタイマーだと思ってください）
		public int buildMaxWait_ = 0; //建築待ち最大値
		public int xi_; //x座標
		public int yi_; //y座標
		/// <summary>
		/// Isometric screen position, computed once from xi_ and yi_ in the constructor and used to
		/// place effects and payout markers.
		/// </summary>
		public int drawX_;
		public int drawY_;

		public java.util.Vector humans_; //この建物に住んでいる人リスト
		public int worktime_ = 0; //生産できた時のアニメ用タイマー
		/// <summary>
		/// Indexed by item id; null stands for all zeros, and GetStocks allocates it on demand.
		/// </summary>
		private int[] stock_ = null; //生産品の数量リスト
		public bool draw_;
		/// <summary>
		/// Entries are short[]{modelId, frame}; DestructEnd restores the first entry, while
		/// BuildEnd reads the last one to choose a mining base.
		/// </summary>
		public java.util.Vector underStack_; //壊したときに下から出てくるデータ
		private int plantItem_; //生産品リストで畑に設定されている品物id
		public int cultureDecimal_ = 0;

		//吹き出し表示
		public int fukidashiTime_ = 0;
		/// <summary>
		/// FUKIDASHI.MAX means no bubble is shown.
		/// </summary>
		public AppData.FUKIDASHI fukidashiNo_;
		public int drawFukidashiTime_ = 0;
		public AppData.FUKIDASHI drawFukidashiNo_;

		//移動可能のキャッシュ
		public int moveRangeCacheX_, moveRangeCacheY_, moveRangeCacheW_, moveRangeCacheH_;
		/// <summary>
		/// One int per row of a window of at most 15x15 cells around the chip; bit 0x8000 &gt;&gt;
		/// column is set for each cell the route map reached. Null marks the cache as stale.
		/// </summary>
		public int[] moveRangeCache_ = null;

		public MapChip ()
		{
		}

		//座標を設定して初期化します
		public MapChip (int xi, int yi)
		{
			// Only the first chip built fetches the AppData singleton; later chips reuse the
			// static references.
			if (apdat_ == null) {
				apdat_ = AppData.GetInstance ();
				chipModels_ = apdat_.chipModels_;
			}
			xi_ = xi;
			yi_ = yi;
			drawX_ = apdat_.GetIsometricX (xi_, yi_);
			drawY_ = apdat_.GetIsometricY (xi_, yi_);
			humans_ = new java.util.Vector();
			stock_ = null;
			underStack_ = new java.util.Vector();
			plantItem_ = -1;
			moveRangeCache_ = null;
		}

		public void ClearCache() {
			moveRangeCache_ = null;
		}

		public void SetCache(int[][][] nodeMap) {
			moveRangeCacheX_ = AppData.ClampMin (xi_ - 7, 0);
			moveRangeCacheY_ = AppData.ClampMin (yi_ - 7, 0);
			// The window is clamped at the map's right edge, so near the border the width shrinks
			// below 15. Example: xi_ = 3 gives X = 0, and with a wide map W = 15.
			moveRangeCacheW_ = AppData.ClampMax (moveRangeCacheX_ + 7 * 2 + 1, apdat_.map_.GetWidthNum ()) - moveRangeCacheX_;
			moveRangeCacheH_ = AppData.ClampMax (moveRangeCacheY_ + 7 * 2 + 1, apdat_.map_.GetHeightNum ()) - moveRangeCacheY_;
			moveRangeCache_ = new int[moveRangeCacheH_];
			for (int y = 0; y < moveRangeCacheH_; ++y) {
				for (int x = 0; x < moveRangeCacheW_; ++x) {
					int x2 = moveRangeCacheX_ + x;
					int y2 = moveRangeCacheY_ + y;
					// A cell is marked when its first node value is below int.MaxValue. Example:
					// column 0 sets 0x8000 and column 14 sets 0x0002.
					if (nodeMap [y2] [x2] [0] < int.MaxValue) {
						moveRangeCache_ [y] |= 0x8000 >> (short)x;
					}
				}
			}
		}

		/// <summary>
		/// Builds the cache first if needed, from a route search of radius 7 around this chip; any
		/// cell outside the window returns false.
		/// </summary>
		public bool CheckPass(int x, int y) {
			if (moveRangeCache_ == null) {
				SetCache (apdat_.map_.GetRouteMapDFS (xi_, yi_, 7));
			}
			if (y < moveRangeCacheY_ || moveRangeCacheY_ + moveRangeCacheH_ <= y ||
				x < moveRangeCacheX_ || moveRangeCacheX_ + moveRangeCacheW_ <= x) {
				return false;
			}
			// Uses the same bit layout as SetCache: a column offset of 3 tests 0x8000 >> 3 =
			// 0x1000.
			return (moveRangeCache_ [y - moveRangeCacheY_] & (0x8000 >> x - moveRangeCacheX_)) != 0;
		}

		/// <summary>
		/// True if any DIRECT1 neighbour of (x, y) is passable; the cell itself is not tested.
		/// </summary>
		public bool CheckNeighborPass(int x, int y) {
			for (int i = 0; i < AppData.DIRECT1.Length; ++i) {
				if (CheckPass (x + AppData.DIRECT1 [i] [0], y + AppData.DIRECT1 [i] [1])) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns, in input order, only the chips that have a passable neighbour as seen from this
		/// chip; an empty input gives an empty array.
		/// </summary>
		public MapChip[] AdjustLinkedMapChip(MapChip[] mapchips) {
			// 現在地から見えないやつは除外
			java.util.Vector v = new java.util.Vector ();
			for (int i = 0; i < mapchips.Length; ++i) {
				if (CheckNeighborPass (mapchips [i].xi_, mapchips [i].yi_)) {
					v.AddElement (mapchips [i]);
				}
			}
			MapChip[] r = new MapChip[v.Size()];
			for (int i = 0; i < r.Length; ++i) {
				r [i] = (MapChip)v.ElementAt (i);
			}
			return r;

		}

		/// <summary>
		/// Maps construction progress to frames 0 to 2. Example: buildMaxWait_ = 100 and buildWait_
		/// = 50 give 50*100/100/34 = 1, and progress of 68% or more gives 2. buildMaxWait_ must not
		/// be zero.
		/// </summary>
		public int GetBuildFrame() {
			int frame = (buildMaxWait_ - buildWait_) * 100 / buildMaxWait_ / 34;
			if (frame > 2) {
				frame = 2;
			}
			return frame;
		}

		//主にモデルによって切り替わる動作はここに書きます
		public void Update ()
		{

			//建築中なら経過時間を加算してフレーム更新
			if (buildWait_ > 0) {
				// The frame is sampled before and after the decrement, so the offscreen buffer is
				// redrawn only when the construction frame changes.
				int beforeFrame = GetBuildFrame ();
				buildWait_--;
				if (buildWait_ == 0) {
					// BuildEnd runs on the tick the timer reaches zero, and a completion bubble
					// then shows for 20 ticks.
					BuildEnd ();
					fukidashiNo_ = AppData.FUKIDASHI.KANRYOU;
					fukidashiTime_ = 20;
				} else if (beforeFrame != GetBuildFrame ()) {
					apdat_.frmGame_.ResetOffscreen ();
				}
			}

			if (fukidashiNo_ != AppData.FUKIDASHI.MAX) {
				if ((fukidashiTime_ -= 1) <= 0) {
					fukidashiNo_ = AppData.FUKIDASHI.MAX;
				}
			}

			//倉庫の動作
			if( !IsConstructing() && Check( 128 ) ){
				// Frame 0 is used only when the stock is empty; otherwise the frame is 1 plus
				// stock*maxFrame/capacity, clamped to maxFrame-1. Example: 5 frames (maxFrame 4),
				// capacity 100 and stock 50 give 2+1 = 3; a full stock gives 4.
				int stock = GetStock( model_.data_[ 0 ] );
				int maxFrame = apdat_.resChip_.seb[ model_.seb_ ].GetMaxFrame() - 1;
				int frame = AppData.ClampMax( stock * maxFrame / model_.capacity_ , maxFrame - 1 );
				if( stock > 0 ){
					frame++;
				}
				if ( GetFrame () != frame) {
					SetFrame( frame );
				}
			}

			//生産の動作
			if (!IsConstructing () && Check (4096)) {
				
				// Idle phase: a cycle starts only when an in-range DIRECT1 neighbour with flag
				// 50593920 holds its plant item at half its capacity or more. Nothing is removed
				// at this point.
				if (worktime_ == 0) {
					int moneyBase = 0;
					//周囲の生産地に在庫があればworktime_を開始
					for (int i = 0; i < AppData.DIRECT1.Length; ++i) {
						int x = xi_ + AppData.DIRECT1 [i] [0];
						int y = yi_ + AppData.DIRECT1 [i] [1];
						if (!apdat_.map_.CheckRange (x, y)) {
							continue;
						}
						MapChip livingChip = apdat_.map_.mapchips_ [y] [x];
						if (!livingChip.Check (50593920)) {
							continue;
						}
						int item = livingChip.GetPlantItem ();
						if (item == -1) {
							continue;
						}
						int stock = livingChip.GetStock (item);
						if (stock < livingChip.GetModel ().capacity_ / 2) {
							continue;
						}
						moneyBase += apdat_.itemData_ [item].price_ * stock;
					}
					if (moneyBase > 0) {
						worktime_ = 1;
					}
				} else {
					worktime_++;


					//生産処理の開始
					if (worktime_ == LIVING_WAIT) {
						// Payout tick: neighbours are checked again by the same rules, so stock
						// that fell below half during the wait is skipped. Each neighbour that
						// qualifies loses all of its stock of that item.
						int moneyBase = 0;
						for (int i = 0; i < AppData.DIRECT1.Length; ++i) {
							int x = xi_ + AppData.DIRECT1 [i] [0];
							int y = yi_ + AppData.DIRECT1 [i] [1];
							if (!apdat_.map_.CheckRange (x, y)) {
								continue;
							}
							MapChip livingChip = apdat_.map_.mapchips_ [y] [x];
							if (!livingChip.Check (50593920)) {
								continue;
							}
							int item = livingChip.GetPlantItem ();
							if (item == -1) {
								continue;
							}
							int stock = livingChip.GetStock (item);
							if (stock < livingChip.GetModel ().capacity_ / 2) {
								continue;
							}
							livingChip.GetStocks ()[item] -= stock;
							moneyBase += apdat_.itemData_ [item].price_ * stock;
						}
						//在庫があれば儲けが出る
						if (moneyBase > 0) {
							Log.Info( "あ" );
							// Half of the stock's value is paid. Example: price 10 and stock 6
							// give 60, so 30 is added.
							moneyBase = moneyBase * 50 / 100;
							apdat_.AddMoney( moneyBase );
							apdat_.AddReport( AppData.REPORTTYPE_IN , AppData.REPORT_COMMODITY , moneyBase );

							apdat_.AddEffectSurplus( drawX_ + 20, drawY_ - 20, moneyBase );
							SetFrame( 2 );
							apdat_.containers_.AddElement( new int[]{drawX_ * 10000 , drawY_   * 10000 + 9999 ,0 ,300000 } );

							// Event 130 fires only once and receives the amount formatted with
							// commas.
							if( !apdat_.CheckAlreadyEvent( 130 ) ){
								apdat_.ExecEvent( 130 , AppData.CommaSeparate( moneyBase ) );
							}
						}
					}
					
					// Frames run from 2 at tick 41 to 7 at tick 51. At tick 52 the frame and
					// worktime_ both return to 0, so the next tick runs the idle check again. This
					// also happens when the payout found no stock.
					if (worktime_ > LIVING_WAIT) {
						int showFrame = 2 + AppData.ClampMin (worktime_ - LIVING_WAIT , 0) / 2;
						if (showFrame > 7) {
							SetFrame (0);
							worktime_ = 0;
						} else {
							SetFrame (showFrame);
						}
					}
				}

			}
		}

		//現在のmodelを得る
		public ChipModel GetModel ()
		{
			return model_;
		}

		public int GetModelId ()
		{
			if (model_ == null) {
				return -1;
			}
			return model_.id_;
		}

		/// <summary>
		/// Keeps the current frame.
		/// </summary>
		public void SetModelId (int id)
		{
			SetModelId (id, frame_);
		}



		//建築したらもしくはリフォームしたときに呼んでください
		public void SetModelId (int id, int frame)
		{
			ChipModel newModel;
			// An id of -1 empties the cell; any other id indexes apdat_.chipModels_.
			if (id == -1) {
				newModel = null;
			} else {
				newModel = apdat_.chipModels_ [id];
			}
			if ((newModel == model_) && (frame == frame_)) {
				// モデルが変わらないときは何もしない
				return;
			}
			// The model is assigned first, so the SetPlantItem calls below test the new model's
			// flags. SetPlantItem drops the stock whenever the item it reports changes.
			model_ = newModel;
			frame_ = frame;
			fukidashiNo_ = AppData.FUKIDASHI.MAX;
			drawFukidashiNo_ = AppData.FUKIDASHI.MAX;
			worktime_ = 0;
			SetPlantItem( -1 );
			if (Check (128)) {
				SetPlantItem( newModel.data_[0] );
			}
			// The redraw and the map's model-table refresh happen on every effective change.
			apdat_.frmGame_.ResetOffscreen ();
			apdat_.map_.UpdateModelTable ();
		}

		public int GetFrame ()
		{
			return frame_;
		}

		/// <summary>
		/// The offscreen buffer is reset only when the frame differs.
		/// </summary>
		public void SetFrame (int frame)
		{
			if (frame_ != frame) {
				apdat_.frmGame_.ResetOffscreen ();
			}
			frame_ = frame;
		}

		//建築完了時に呼んでください
		public void BuildEnd ()
		{
			BuildEnd( false );
		}

		//建築完了時に呼んでください
		public void BuildEnd ( bool skip )
		{
			// model keeps the model from entry. Later Check calls test whatever model the reform
			// step below has set, while the event checks use model.
			ChipModel model = GetModel ();

			buildWait_ = 0;
			//住居以外の時はhumansは常に通常チェック
			if (!Check (32768) || GetModel ().data_ [0] == 0) {
				// Residents are kept only for models with flag 32768 and a non-zero data_[0];
				// every other model starts with an empty humans_.
				humans_ = new java.util.Vector ();
			}
			apdat_.map_.UpdateFindMapChips ();
			apdat_.map_.UpdateFindBlock();
			//リフォーム
			if (Check (8192)) {
				// A merge frame of -1 means no merge. The chip then falls back to destructAfter_
				// with a random frame, or keeps its model when destructAfter_ is -1.
				int upgradeRotate = apdat_.map_.GetMergeFrame( xi_ , yi_ );
				if (upgradeRotate == -1) {
					if (model.destructAfter_ != -1) {
						SetModelId( model.destructAfter_ , AppData.Random( apdat_.resChip_.seb[apdat_.chipModels_[model.destructAfter_].seb_].GetMaxFrame() ) );
					}
				} else {
					//関連づけられた物体となる
					SetModelId (model.jointMapChip_, upgradeRotate);
				}
			}

			MergeAround ();

			// Sets plantItem_ directly to the first item whose category has flag 1. This bypasses
			// SetPlantItem, so the stock and bubble stay as they are, and the selection below
			// skips this chip.
			if (model.Check(262144) && !apdat_.CheckAlreadyEvent( AppData.EVENT_FIRST_PLANT_BUILD )) {
				apdat_.ExecEvent( AppData.EVENT_FIRST_PLANT_BUILD , null );
				for( int i = 0 ; i < apdat_.itemData_.Length ; ++i ){
					if( apdat_.itemData_[ i ].GetCategoryData().Check( 1 ) ){
						plantItem_ = i;
						break;
					}
				}
			}

			if (Check(50593792) && GetPlantItem() == -1) {
				if (Check(16777216)) {
					// The mining base is the top of underStack_, else destructAfter_, else model
					// 0. Among its found mining_ items the highest price wins, a tie keeps the
					// earlier item, and the result is -1 when none is found.
					int baseChipModelId = 0;
					if( underStack_.Size() > 0 ){
						baseChipModelId = ((short[])underStack_.LastElement())[ 0 ] ;
					} else if (GetModel().destructAfter_ != -1) {
						baseChipModelId = GetModel().destructAfter_;
					}

					int mining=-1;
					ChipModel chip = apdat_.chipModels_[ baseChipModelId ];
					for( int i = 0 ; i < chip.mining_.Length ; ++i ){
						int item = chip.mining_[ i ];
						if( ! apdat_.findItems_[ item ] ){
							continue;
						}
						if( mining == -1 || apdat_.itemData_[ item ].price_ > apdat_.itemData_[ mining ].price_ ){
							mining = item;
						}
					}

					SetPlantItem(mining);
				} else {
					// Other plant models look at linked chips with flag 50331776 and take the
					// first plant item found as the preferred material.
					int[][][] nodeMap = apdat_.map_.GetRouteMap(xi_, yi_);
					MapChip[]chips = apdat_.map_.GetMapChips(50331776);
					chips = apdat_.AdjustLinkedMapChip(chips, nodeMap, false);
					int item = -1; // 周囲で生産している作物を優先
					for (int i = 0; i < chips.Length; ++i) {
						if (chips [i].GetPlantItem () != -1) {
							item = chips [i].GetPlantItem ();
							break;
						}
					}
					int selectItem = -1;
					int secondItem = -1;
					// Flag 262144 is tested before 33554432, so a model with both flags uses this
					// branch. The first eligible item whose only material is the preferred one is
					// chosen; otherwise the first eligible item, or -1.
					if (Check(262144) ) {
						for (int i = 0; i < apdat_.itemData_.Length; ++i) {
							if (!apdat_.findItems_ [i] || !apdat_.itemData_ [i].GetCategoryData ().Check (1)) {
								continue; 
							}
							if (secondItem == -1) {
								secondItem = i;
							}
							ItemData data = apdat_.itemData_ [i];
							if (data.materials_.Length == 1 && data.materials_ [0] [0] == item) {
								selectItem = i;
								break;
							}
						}
					}
					else if (Check (33554432)) {
						// 畑
						for (int i = 0; i < apdat_.itemData_.Length; ++i) {
							// Here eligibility checks category_ == 1 directly and also requires at
							// least one material.
							if ( !apdat_.findItems_ [i] || (apdat_.itemData_ [i].category_ != 1 ) || (apdat_.itemData_[i].materials_.Length == 0) ) {
								continue; 
							}
							if (secondItem == -1) {
								secondItem = i;
							}
							ItemData data = apdat_.itemData_ [i];
							if (data.materials_.Length == 1 && data.materials_ [0] [0] == item) {
								selectItem = i;
								break;
							}
						}
					}
					if (selectItem == -1) {
						selectItem = secondItem;
					}
					SetPlantItem (selectItem);
				}
			}

			// Uses the entry model and passes the first resident's name to the event.
			if (Check (32768) && model.data_ [0] > 0 && ! apdat_.CheckAlreadyEvent (AppData.EVENT_FIRST_REBUILDING) && humans_.Size () > 0) {
				apdat_.ExecEvent (AppData.EVENT_FIRST_REBUILDING, ((Human)humans_.FirstElement ()).GetCharacter ().name_);
			}

			apdat_.frmGame_.ResetOffscreen ();
			apdat_.frmGame_.RecalcSelectNodeMap();
			// Every chip's cache was built from the map before this change; each one is rebuilt on
			// its next CheckPass.
			for (int y = 0; y < apdat_.map_.mapchips_.Length; ++y) {
				for (int x = 0; x < apdat_.map_.mapchips_[y].Length; ++x) {
					apdat_.map_.mapchips_[y][x].ClearCache();
				}
			}
		}

		//撤去完了時に呼んでください
		public void DestructEnd ()
		{
			ChipModel model = GetModel ();
			//社員がロックオン中だったら追い払う
			Human human = apdat_.GetWorkshopHuman (this);
			if (human != null) {
				human.workshop_ = null;
				human.ReturnHome (true);
			}
			//その建物に住んでいる人は帰宅開始
			if( Check( 32768 ) ){
				for (int i = 0; i < humans_.Size(); ++i) {
					human = (Human)humans_.ElementAt (i);
					// Residents in state 8 camp out, and every resident loses this home. humans_
					// itself is left for BuildEnd to reset.
					if (human.state_ == 8) {
						human.Campout ();
					}
					human.home_ = null;
				}
			}
			stock_ = null;
			apdat_.destructSmokes_.AddElement (new int[]{apdat_.GetIsometricX (xi_, yi_), apdat_.GetIsometricY (xi_, yi_), 0});
			// Buried models are restored from the front of underStack_, one per demolition. With
			// none left, a destructAfter_ of -1 gives model 0 at frame 0; otherwise destructAfter_
			// is used with its model's frame_, or a random frame when that is -1.
			if (underStack_.Size () > 0) {
				//壊したときに積まれている物体の定義から物体へ
				short[] stack = (short[])underStack_.FirstElement ();
				SetModelId (stack [0], stack [1]);
				underStack_.RemoveElementAt (0);
			} else if (model.destructAfter_ == -1) {
				SetModelId (0, 0);
			} else {
				int frame = apdat_.chipModels_[model.destructAfter_].frame_;
				if( frame == -1 ){
					frame = AppData.Random( apdat_.resChip_.seb[apdat_.chipModels_[model.destructAfter_].seb_].GetMaxFrame() );
				}
				SetModelId( model.destructAfter_, frame );
			}
			// 更地になったときのスクリプトを実行
			apdat_.ExecuteScript(GetModel().findScript_, false, null);
			// The found-script above belongs to the new model, because SetModelId has already run.
			// BuildEnd also calls MergeAround, so the next line is a second pass over the
			// neighbours as the first pass left them.
			BuildEnd ();
			MergeAround ();
		}

		/// <summary>
		/// Updates only the four orthogonal neighbours, one ring deep, because their SetModelId
		/// does not call MergeAround. A neighbour with no merge frame becomes destructAfter_ with a
		/// random frame, else parentMapChip_ at frame 0, else stays as it is.
		/// </summary>
		public void MergeAround ()
		{
			Map map = apdat_.map_;
			//周りの物体もjointMapChip_に変わる処理
			int[][] offsets = new int[][] {new int[] {0, -1}, new int[] {1, 0}, new int[] {0, 1}, new int[] {-1, 0}};
			for (int i = 0; i < offsets.Length; ++i) {
				int xi = xi_ + offsets [i] [0];
				int yi = yi_ + offsets [i] [1];
				if (!map.CheckRange (xi, yi)) {
					continue;
				}
				MapChip around = map.mapchips_ [yi] [xi];
				ChipModel model = around.GetModel ();
				
				if (around.Check (8192)) {
					int newFrame = map.GetMergeFrame (xi, yi);
					if (newFrame == -1) {
						if (model.destructAfter_ != -1) {
							around.SetModelId (model.destructAfter_, AppData.Random (apdat_.resChip_.seb[apdat_.chipModels_[model.destructAfter_].seb_].GetMaxFrame ()));
						} else if( model.parentMapChip_ != -1 ) {
							around.SetModelId(model.parentMapChip_, 0);
						}
					} else {
						around.SetModelId (model.jointMapChip_, newFrame);
					}
		
				}
		
			}
			
		}
		
		/// <summary>
		/// Requires a model; an empty chip throws NullReferenceException.
		/// </summary>
		public int GetUpkeep ()
		{
			return GetModel ().upkeep_;
		}
		
		public int GetDestructCost ()
		{
			return GetModel ().removal_;
		}
		
		//tileの地形属性を調べる
		public bool Check (int flag)
		{
			// An empty cell fails every flag test.
			ChipModel model = GetModel ();
			if (model == null) {
				return false;
			}
			return model.Check (flag);
		}

		//建築工事中か
		public bool IsConstructing ()
		{
			return buildWait_ > 0;
		}

		/// <summary>
		/// Layout: short model id (-1 for none), byte frame, int build wait and its maximum, and a
		/// byte resident count followed by a short index each. Then come ints worktime_, plantItem_
		/// and cultureDecimal_, the stock, and a byte count of short id and byte frame pairs.
		/// Counts and frames are cast to sbyte, so values above 127 do not round-trip.
		/// </summary>
		public void Serialize (java.io.OutputStream os)
		{
			short id = -1;
			if (model_ != null) {
				id = (short)model_.id_;
			}
			StreamUtil.WriteShort (os, id);
			StreamUtil.WriteByte (os, (sbyte)frame_);
			StreamUtil.WriteInt (os, buildWait_);
			StreamUtil.WriteInt (os, buildMaxWait_);
			StreamUtil.WriteByte (os, (sbyte)humans_.Size ());
			for (int i = 0; i < humans_.Size (); ++i) {
				// IndexOf gives -1 for a resident missing from the global list; Deserialize skips
				// -1.
				StreamUtil.WriteShort (os, (short)apdat_.humans_.IndexOf (humans_.ElementAt (i)));
			}
			StreamUtil.WriteInt (os, worktime_);
			StreamUtil.WriteInt (os, plantItem_);
			StreamUtil.WriteInt (os, cultureDecimal_);
			// An all-zero stock is freed first, so it is written as null.
			OptimizeStock ();
			apdat_.SerializeStock (os, stock_);
			StreamUtil.WriteByte (os, (sbyte)underStack_.Size ());
			for (int i = 0; i < underStack_.Size (); ++i) {
				short[] stack = (short[])underStack_.ElementAt (i);
				StreamUtil.WriteShort (os, stack [0]);
				StreamUtil.WriteByte (os, (sbyte)stack [1]);
			}
		}

		/// <summary>
		/// Reads in Serialize's order. apdat_.humans_ must already hold the humans in save order
		/// for the indices to resolve.
		/// </summary>
		public void Deserialize (java.io.InputStream stream)
		{
			int id = StreamUtil.ReadShort (stream);
			frame_ = StreamUtil.ReadByte (stream);
			// SetModelId resets worktime_, plantItem_ and stock_, so those fields are read only
			// after this call.
			SetModelId (id, frame_);
			buildWait_ = StreamUtil.ReadInt (stream);
            buildMaxWait_ = StreamUtil.ReadInt(stream);
			humans_ = new java.util.Vector ();
			int size = StreamUtil.ReadByte (stream);
			for (int i = 0; i < size; ++i) {
				int humanIndex = StreamUtil.ReadShort (stream);
				if (humanIndex != -1) {
					Human human = (Human)apdat_.humans_.ElementAt (humanIndex);
					humans_.AddElement (human);
				}
			}
			worktime_ = StreamUtil.ReadInt (stream);
			plantItem_ = StreamUtil.ReadInt (stream);
			cultureDecimal_ = StreamUtil.ReadInt (stream);
			stock_ = apdat_.DeserializeStock (stream);
			underStack_ = new java.util.Vector ();
			size = StreamUtil.ReadByte (stream);
			for (int i = 0; i < size; ++i) {
				short no = StreamUtil.ReadShort (stream);
				short frame = StreamUtil.ReadByte (stream);
				underStack_.AddElement (new short[]{no, frame});
			}
		}

		//tilesの取得
		public ResourceManager GetResource ()
		{
			// A seb_ of 100 or more selects the seasonal resource; a model is required.
			ChipModel model = GetModel ();
			ResourceManager resource = apdat_.resChip_;
			if (model.seb_ >= 100) {
				resource = apdat_.resChipSeason_;
			}
			return resource;
		}

		//倉庫でも生産地でも
		public int[] GetStocks ()
		{
			// Allocates one zeroed slot per item on first access; GetStock reads without
			// allocating and returns 0 while the stock is null.
			if (stock_ == null) {
				stock_ = new int[apdat_.itemData_.Length];
			}
			return stock_;
		}

		//倉庫でも生産地でも
		public int GetStock (int itemId)
		{
			if (stock_ != null) {
				return stock_ [itemId];
			}
			return 0;
		}

		//soldoutかの判断に使う stockの中身の数
		public int GetStockTotalNum ()
		{
			int sum = 0;
			if (stock_ == null) {
				return sum;
			}
			for (int i = 0; i < stock_.Length; ++i) {
				sum += stock_ [i];
			}
			return sum;
		}

		/// <summary>
		/// Frees an all-zero stock unless the model has flag 524288; returns true only when it
		/// freed it.
		/// </summary>
		public bool OptimizeStock ()
		{
			if (stock_ == null) {
				return false;
			}
			if (Check (524288)) {
				return false;
			}
			if (GetStockTotalNum () != 0) {
				return false;
			}
			stock_ = null;
			return true;
		}

		//セルの中心（モデルのオフセット込み）
		public int[] GetCenter ()
		{
			// Adds the model's center offset to the cell center; an empty cell gets the plain
			// center.
			int[] c = apdat_.GetCellCenter( xi_ , yi_ );
			if( model_ != null ){
				c[0] += model_.centerOffsetX_;
				c[1] += model_.centerOffsetY_;
			}
			return c;
		}

		//セルの中心（モデルのオフセット込み）
		public int[] GetCenter (int ofsX ,int ofsY )
		{
			int[] c = apdat_.GetCellCenter( xi_ , yi_ , ofsX , ofsY );
			if( model_ != null ){
				c[0] += model_.centerOffsetX_;
				c[1] += model_.centerOffsetY_;
			}
			return c;
		}

		/// <summary>
		/// The weight is f = (3 - d) * 50 for Manhattan distance d, so adjacent cells count 100%,
		/// cells at distance 2 count 50%, and the rest count nothing. Example: an own value of 2
		/// and four adjacent cells of 1 give (200 + 400) / 100 = 6. Every in-range chip needs a
		/// model.
		/// </summary>
		public int GetSightseeing(){
			// 自身の観光値
			int s = GetModel().sightseeing_ * 100;
			// 周囲x周の観光値
			int round = 3;
			for( int y = -round ; y <= round ; ++y ){
				for( int x = -round ; x <= round ; ++x ){
					if( x == 0 && y == 0 ){
						continue;
					}
					int xi = xi_ + x;
					int yi = yi_ + y;
					if (!apdat_.map_.CheckRange (xi, yi)) {
						continue;
					}
					int f = (round -1 - (java.lang.JMath.Abs( x ) + java.lang.JMath.Abs( y ) - 1)) * 100 / (round -1);
					if( f <= 0 ){
						continue;
					}
					MapChip mc = apdat_.map_.mapchips_[yi][xi];
					s += mc.GetModel().sightseeing_ * f;
				}
			}
			
			return s / 100;
		}
		
		//生産地にも使ってる
		public int GetPlantItem ()
		{
			// Models with flag 128 report data_[0] from the model and ignore plantItem_.
			if (Check (128)) {
				return model_.data_ [0];
			}
			return plantItem_;
		}
		
		//作物を変えたときに呼ばれる処理。
		public void SetPlantItem (int item)
		{
			// Any new item discards the whole stock.
			if (GetPlantItem () == item) {
				return;
			}
			plantItem_ = item;
			stock_ = null;
			if (Check (16777216) && item != -1) {
				SetFrame (apdat_.itemData_ [item].mapchipFrame_);
			}
			if (Check (50593792)) {
				// Choosing an item while the unset bubble shows sets its time to 0, so the next
				// Update clears it. Clearing the item shows that bubble for 80 ticks.
				if (fukidashiNo_ == AppData.FUKIDASHI.MISETTEI && item != -1) {
					fukidashiTime_ = 0;
				}
				if (item == -1) {
					fukidashiNo_ = AppData.FUKIDASHI.MISETTEI;
					fukidashiTime_ = 80;
				}
			}
		}
	}
}
