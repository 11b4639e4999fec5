using System;
using main;

namespace form
{
	/// <summary>
	/// High-score screen (form id 3). The title and the system menu push it in the full version.
	/// </summary>
	public class RankForm : MyFormBase
	{
		public RankForm() : base(3)
		{
		}

		public override bool Init()
		{
			base.Init();
			SetSoftLabel(AppData.softLabels_[0], AppData.softLabels_[3], null, null);
			return true;
		}

		public override bool Update()
		{
			base.Update();
			if (AppData.GetInstance().IsPushSoftLabel(3))
			{
				return Pop();
			}
			return true;
		}
	}
}
