/*
 * Holds one exploration entry. A tab-separated row is parsed into its fields and event scripts,
 * and saved progress is written and read back separately. Entries form a tree through parent_ and
 * children_, which the achievement and battle-field queries walk. Progress is measured against a
 * duration picked by difficulty_ and converted to and from a 0 to 100 percentage. All instances
 * share one AppData reference, fetched by the first constructor call.
 */
using java.lang;
using bririlin.unity.util;
using main;
using System;
using UnityEngine;
using java.io;
using data;
using java.util;

namespace data
{
	public class ExploreData : BaseData
	{
		public const int TYPE_PLANET = 0;
		public const int TYPE_BLOCK = 1;
		public const int TYPE_MAPCHIP = 2;

		public const int FLAG_STOP     = 1;
		public const int FLAG_BATTLE   = 2;
		public const int FLAG_NOREPORT = 4;
		public const int FLAG_INFINITY = 8;
		
		public static AppData apdat_;

		public int place_;
		public int type_;
		public int resource_;
		public int difficulty_;
		public int humanNum_;
		public int research_;
		
		public string name_;
		public int chara_;
		public int worth_;
		public int limit_;
		public int[] timing_;
		public int[][] occurTermScript_;
		public int[][] startScript_;
		public int[][] failTermScript_;
		public int[][] failExecScript_;
		public int[][] successScript_;
		public int[][] returnScript_;
		public int[][] battleWinScript_;
		
		public bool find_;
		public int executeCount_;
		public long exploreProgress_;

		public ExploreData parent_;
		public Vector children_;
		
		public ExploreData(int no, string src)
		{
			if (apdat_ == null) {
				apdat_ = AppData.GetInstance();
			}
			
			id_ = no;
			// Fields are parsed before children_ is allocated, so Load must not touch children_.
			Load(src);
			children_ = new Vector();
		}
		
		public void Load(string src)
		{
			int n = 0;
			// Columns are read strictly in this order, with flag_ last, so the source rows must
			// keep the same column layout.
			string[] dat = StringUtil.Split(src, "\t");
			place_ = JInteger.ParseInt(dat[n ++]);
			type_ = JInteger.ParseInt(dat[n ++]);
			resource_ = JInteger.ParseInt(dat[n ++]);
			difficulty_ = JInteger.ParseInt(dat[n ++]);
			humanNum_ = JInteger.ParseInt(dat[n ++]);
			research_ = JInteger.ParseInt(dat[n ++]);
			
			name_ = dat[n ++];
			chara_ = JInteger.ParseInt(dat[n ++]);
			worth_ = JInteger.ParseInt(dat[n ++]);
			limit_ = JInteger.ParseInt(dat[n ++]);
			timing_ = AppData.GetIntArray(dat[n ++]);
			occurTermScript_ = EventData.ReadScript(dat[n ++]);
			startScript_ = EventData.ReadScript(dat[n ++]);
			failTermScript_ = EventData.ReadScript(dat[n ++]);
			failExecScript_ = EventData.ReadScript(dat[n ++]);
			successScript_ = EventData.ReadScript(dat[n ++]);
			returnScript_ = EventData.ReadScript(dat[n ++]);
			battleWinScript_ = EventData.ReadScript(dat[n ++]);
			
			flag_ = JInteger.ParseInt(dat[n ++]);
		}

		public void Serialize(OutputStream os)
		{
			// Deserialize must take the same branch on type_, or the int and long widths will
			// misalign the stream.
			if (type_ == -1) {
				StreamUtil.WriteInt(os, executeCount_);
			}
			else {
				StreamUtil.WriteLong(os, exploreProgress_);
			}
			StreamUtil.WriteByte(os, (sbyte)(find_ ? 1 : 0));
		}
		
		public void Deserialize(InputStream stream)
		{
			if (type_ == -1) {
				executeCount_ = StreamUtil.ReadInt(stream);
			}
			else {
				exploreProgress_ = StreamUtil.ReadLong(stream);
			}
			find_ = (StreamUtil.ReadByte(stream) == 1);
		}
		
		public long GetExploreMax()
		{
			int[] v = { 1, 20, 60, 120, 200 };
			// difficulty_ must be 0 to 4. The 3600L keeps the product in long, so difficulty 1
			// gives 20 * 3600 * 24 * 4 = 6,912,000.
			return v[difficulty_] * 3600L * 24 * 4;
		}
		
		public int GetExploreRatio(long progress)
		{
			// At difficulty 1, progress 3,456,000 gives 50; progress beyond the maximum clamps to
			// 100.
			return AppData.Clamp((int)(progress * 100 / GetExploreMax()), 0, 100);
		}
		
		public long GetExploreProgress(int ratio)
		{
			return AppData.Clamp(ratio * GetExploreMax() / 100, 0L, GetExploreMax());
		}
		
		public string GetPlaceName()
		{
			if (type_ == TYPE_MAPCHIP) {
				return apdat_.chipModels_[place_].name_;
			}
			if (type_ == TYPE_PLANET) {
				return apdat_.planetData_[place_].name_;
			}
			if (type_ == TYPE_BLOCK) {
				return apdat_.map_.GetBlockName(place_);
			}
			// Any unrecognised type_ yields an empty name rather than an error.
			return string.Empty;
		}
		
		public int GetHumanNum()
		{
			if (humanNum_ == 0) {
				// A zero count falls back to the rocket's capacity.
				return apdat_.save_.ints[AppData.SAVEI_ROCKET_CAPACITY];
			}
		
			return humanNum_;
		}
		
		public int GetAchievementRatio()
		{
			int sum = 0;
			int achieve = 0;
			for (int i = 0; i < children_.Size(); i ++) {
				ExploreData data = (ExploreData)children_.ElementAt(i);
				// Children with research_ of -1 count toward neither the total nor the achieved
				// count.
				if (data.research_ == -1) {
					continue;
				}
				sum ++;
				if (data.executeCount_ > 0) {
					achieve ++;
				}
			}
			
			int ratio = GetExploreRatio(exploreProgress_);
			if (sum > 0) {
				// Own ratio 50 with 3 of 4 children executed gives (50 + 75) / 2 = 62; with no
				// counted children, only the own ratio is returned.
				ratio = (ratio + (achieve * 100 / sum)) / 2;
			}
			return ratio;
		}
		
		public BattleFieldData GetLastBattleField()
		{
			if (children_ == null || children_.Size() == 0) {
				return null;
			}
			
			// Children are scanned from last to first, so the latest qualifying battle child wins.
			for (int i = children_.Size() - 1; i >= 0; i --) {
				ExploreData data = (ExploreData)children_.ElementAt(i);
				if (data.research_ == -1) {
					continue;
				}
				if (!data.Check(ExploreData.FLAG_BATTLE)) {
					continue;
				}
				for (int n = 0; n < data.successScript_.Length; n ++) {
					// The first success-script entry whose first element is 20 supplies, in its
					// second element, the index into battleFieldData_.
					if (data.successScript_[n][0] == 20) {
						return apdat_.battleFieldData_[data.successScript_[n][1]];
					}
				}
			}
			
			return null;
		}
	}
}
