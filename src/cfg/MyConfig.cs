namespace cfg
{
	/// <summary>
	/// Boot trace (shown in the load error text) and the server addresses, built from
	/// GameDefines.SERVER on each use.
	/// </summary>
	public class MyConfig
	{
		public static int traceLine_;
		public static int traceLoadLine_;
		public static int traceState_;
		public static string URL_GETSELFSITE => GameDefines.SERVER + "getselfsite?";
		public static string URL_SITECLICK => GameDefines.SERVER + "siteclick?";
		// AppData.Cgi* (mode=AppData.CGI_*), PhpDlFile, SendSaveData
		public static string URL_CGI => GameDefines.SERVER + "cgi?";
		public static string URL_DLFILE => GameDefines.SERVER + "dlfile?";
		public static string URL_SENDSAVE => GameDefines.SERVER + "sendsave";
	}
}
