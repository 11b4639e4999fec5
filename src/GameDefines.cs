using System;

/// <summary>
/// Platform build settings of the Unity scripts. The server addresses come from the
/// environment variable GAME_SERVER, read on each use.
/// </summary>
public class GameDefines
{
	internal static string SERVER {
		get { return Environment.GetEnvironmentVariable("GAME_SERVER") ?? "http://127.0.0.1:8642/"; }
	}
	public static bool B_NeedCallSDKQuit = false;
	public static int IsForeign = 0;
	public static int GAME_ID = 1;
	// {id, shown ("1"), url}; the self-site button shows only once the server sends "1".
	public static string[] siteArr = new string[] { "0", "0", "" };
	public static string ButtonsURL_SelfSite = SERVER + "selfsite";
	public static string URL_SITE {
		get { return SERVER + "site"; }
	}
	public static bool isshowbutton = false;
	public static bool canclickbutton = false;
	public static int nowScreen = 0;
	public static bool NoLanguageForm = false;
}
