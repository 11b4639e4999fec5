// Stand-in for the maker's framework (bririlin.unity.ui): the application and its platform.
namespace bririlin.unity.ui
{
	public class IApplication
	{
		private static IApplication instance_ = new IApplication();

		// -1 turns with the device, 0 default
		private int orientation_;

		public static IApplication GetCurrentApp()
		{
			return instance_;
		}

		public static string GetProperty(string key)
		{
			return "Unity";
		}

		public bool IsSide()
		{
			return false;
		}

		public string GetPackageName()
		{
			return "game.colony.lite";
		}

		public int GetOrientation()
		{
			return orientation_;
		}

		public void SetOrientation(int orientation)
		{
			orientation_ = orientation;
		}

		public int GetWidth()
		{
			return 240;
		}

		public int GetHeight()
		{
			return 240;
		}
	}
}
