namespace cfg
{
	/// <summary>
	/// Boot trace (shown in the load error text) and the server addresses.
	/// </summary>
	public class MyConfig
	{
		public static int traceLine_;
		public static int traceLoadLine_;
		public static int traceState_;
		public static string URL_GETSELFSITE = GameDefines.SERVER + "getselfsite?";
		public static string URL_SITECLICK = GameDefines.SERVER + "siteclick?";
	}
}
