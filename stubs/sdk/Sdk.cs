// Stand-ins for the ad, analytics, channel and account SDKs: they only log (stderr).
using System;

public static class TalkingDataGA
{
	public static void DoSDKCallQuit()
	{
		Console.Error.WriteLine("[sdk] TalkingDataGA.DoSDKCallQuit");
	}

	public static void DoCallAD(string id)
	{
		Console.Error.WriteLine("[sdk] TalkingDataGA.DoCallAD " + id);
	}
}

public static class ThirdPartyPlatform
{
	public static string ChannelId = "0";
}

public class Singleton<T> where T : new()
{
	public static readonly T Instance = new T();
}

public class Globals
{
	public GameDataManager MGameDataManager = new GameDataManager();

	public class GameDataManager
	{
		public ActorData MActorData = new ActorData();
	}

	public class ActorData
	{
		public string PlayerID = "0";
	}
}
