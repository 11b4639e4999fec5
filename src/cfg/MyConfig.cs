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
		public static string URL_GETSELFSITE {
			get { return GameDefines.SERVER + "getselfsite?"; }
		}
		public static string URL_SITECLICK {
			get { return GameDefines.SERVER + "siteclick?"; }
		}
		// AppData.Cgi* (mode=AppData.CGI_*), PhpDlFile, SendSaveData
		public static string URL_CGI {
			get { return GameDefines.SERVER + "cgi?"; }
		}
		public static string URL_DLFILE {
			get { return GameDefines.SERVER + "dlfile?"; }
		}
		public static string URL_SENDSAVE {
			get { return GameDefines.SERVER + "sendsave"; }
		}
	}
}
