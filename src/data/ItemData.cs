/*
 * Holds one row of the item table and answers questions that need other tables. The first item
 * built caches the shared AppData, which GetCategoryData, CheckCategory and GetDevelopName read
 * later. Load parses the tab-separated columns in order, turning list cells into int arrays or
 * scripts.
 */
using bririlin.unity.util;
using java.lang;
using main;

namespace data
{
	// items.txt columns: name, category, icon, price, plantTime, mapchipFrame, developCost,
	// developTime, data, materials, execsScript, explain, flag
	public class ItemData : BaseData
	{
		/// <summary>
		/// Shared by every item and set by the first constructor, so these lookups work only after
		/// an item has been built.
		/// </summary>
		public static AppData apdat_;

		public string name_;
		public int category_;
		public int icon_;
		public int price_;
		public int plantTime_;
		public int mapchipFrame_;
		public int developCost_;
		public int developTime_;
		public int[] data_;
		public int[][] materials_;
		public int[][] execsScript_;
		public string explain_;

		public ItemData(int no, string src)
		{
			if (apdat_ == null) {
				apdat_ = AppData.GetInstance();
			}

			id_ = no;
			Load(src);
		}

		public void Load(string src)
		{
			// materials_ is written like a script: "item,count;item,count".
			int n = 0;
			string[] dat = StringUtil.Split(src, "\t");
			name_ = dat[n ++];
			category_ = JInteger.ParseInt(dat[n ++]);
			icon_ = JInteger.ParseInt(dat[n ++]);
			price_ = JInteger.ParseInt(dat[n ++]);
			plantTime_ = JInteger.ParseInt(dat[n ++]);
			mapchipFrame_ = JInteger.ParseInt(dat[n ++]);
			developCost_ = JInteger.ParseInt(dat[n ++]);
			developTime_ = JInteger.ParseInt(dat[n ++]);
			data_ = AppData.GetIntArray(dat[n ++]);
			materials_ = EventData.ReadScript(dat[n ++]);
			execsScript_ = EventData.ReadScript(dat[n ++]);
			explain_ = dat[n ++];

			flag_ = JInteger.ParseInt(dat[n ++]);
		}

		public CategoryData GetCategoryData()
		{
			return apdat_.categoryData_[category_];
		}

		public bool CheckCategory(int flag)
		{
			// Tests the category's flag bits, not the item's own flag_.
			return GetCategoryData().Check(flag);
		}

		public int GetDevelopCost()
		{
			return developCost_;
		}

		public int GetDevelopTime()
		{
			return developTime_;
		}

		public string GetDevelopName()
		{
			// A recipe is listed under the name of the chip model it unlocks.
			if (category_ == 2 && execsScript_[0][0] == 17) {
				// The first argument of command 17 is taken as the chip model id, so the name
				// shown is that model's.
				return apdat_.chipModels_[execsScript_[0][1]].name_;
			}
			return name_;
		}
	}
}
