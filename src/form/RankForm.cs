using bririlin.unity.ui;
using main;

namespace form
{
	/// <summary>
	/// High-score screen (form id 3). The title and the system menu push it in the full version.
	/// </summary>
	public class RankForm : MyFormBase
	{
		public RankForm() : base(AppData.FORMID_RANK)
		{
		}

		public override bool Init()
		{
			base.Init();
			SetSoftLabel(AppData.softLabels_[AppData.SOFT_NONE], AppData.softLabels_[AppData.SOFT_MODORU], null, null);
			return true;
		}

		public override bool Update()
		{
			base.Update();
			if (AppData.GetInstance().IsPushSoftLabel(AppData.SOFT_MODORU))
			{
				return Pop();
			}
			return true;
		}

		// The best score recorded at a clear, under the planet's name; below it the deepest floor
		// of the infinite pit that the boot took from the save slots, under its planet's name.
		public override void Draw(Graphics g)
		{
			base.Draw(g);
			AppData apdat = AppData.GetInstance();
			apdat.DrawWindow(g, 198, 112, 0, "ハイスコア");
			g.SetColor(Graphics.GetColorOfRGB(30, 30, 30));
			g.DrawString(apdat.sysSave_.strs[AppData.SYSSAVES_HIGHSCORE_NAME], 120f, 92f, 2);
			g.DrawString(AppData.CommaSeparate(apdat.GetHighScore()), 120f, 108f, 2);
			g.DrawString(apdat.sysSave_.strs[AppData.SYSSAVES_INFINITY_NAME], 120f, 132f, 2);
			g.DrawString(apdat.sysSave_.ints[AppData.SYSSAVEI_INFINITY_LEVEL] + "階", 120f, 148f, 2);
		}
	}
}
