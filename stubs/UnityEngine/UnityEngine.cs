// Stand-in for the Unity engine (UnityEngine): only what the game calls; logs go to stderr.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour
	{
	}

	public static class Debug
	{
		public static void LogWarning(object message)
		{
			Console.Error.WriteLine("[warning] " + (message is object[] a ? string.Join(" ", a) : message));
		}
	}

	public static class Application
	{
		// The browser is outside the program: the address is printed.
		public static void OpenURL(string url)
		{
			Console.WriteLine("[browser] " + url);
		}
	}

	// Kept in memory for the run.
	public static class PlayerPrefs
	{
		private static Dictionary<string, int> ints_ = new Dictionary<string, int>();

		public static bool HasKey(string key)
		{
			return ints_.ContainsKey(key);
		}

		public static void SetInt(string key, int value)
		{
			ints_[key] = value;
		}
	}
}
