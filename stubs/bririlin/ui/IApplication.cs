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

		// The Lite build's package: the full version's (game.colony) plus one letter, which the
		// store link drops to name the full version.
		public string GetPackageName()
		{
			return "game.colonyl";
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
