// Stand-in for the maker's framework (bririlin.common.cfg): build switches of the Lite build;
// the debug switches are on only in the Debug configuration.
namespace bririlin.common.cfg
{
	public static class Config
	{
		public const bool TRIAL_VERSION = true;
#if DEBUG
		public const bool DEBUG = true;
		public const bool DEBUG_CMD = true;
		public const bool DEBUG_CMD_DEV = true;
		public const bool PRINT = true;
#else
		public const bool DEBUG = false;
		public const bool DEBUG_CMD = false;
		public const bool DEBUG_CMD_DEV = false;
		public const bool PRINT = false;
#endif
		public const bool PTW = false;
		public const bool SHOW_FPS = false;
		public const bool REGIST_ENABLE = true;
		public static bool SHOW_DEBUG = false;
	}
}
