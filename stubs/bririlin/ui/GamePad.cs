// Stand-in for the maker's framework (bririlin.unity.ui): the on-screen pad (mode 0: no side soft keys).
namespace bririlin.unity.ui
{
	public class GamePad
	{
		private static GamePad instance_ = new GamePad();

		public static GamePad GetInstance()
		{
			return instance_;
		}

		public int GetMode()
		{
			return 0;
		}
	}
}
