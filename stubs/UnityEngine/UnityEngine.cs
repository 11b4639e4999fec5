// Stand-in for the Unity engine (UnityEngine): only what the game calls; logs go to stderr.
using System;
using System.Collections.Generic;
using System.IO;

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

	// Kept between runs in the save folder (GAME_DATA, default save/), file prefs.txt, one
	// "key<TAB>value" a line; read on every call, as the record store is.
	public static class PlayerPrefs
	{
		private static string FileName()
		{
			string dir = Environment.GetEnvironmentVariable("GAME_DATA");
			return Path.Combine(string.IsNullOrEmpty(dir) ? "save" : dir, "prefs.txt");
		}

		private static Dictionary<string, int> Load()
		{
			Dictionary<string, int> ints = new Dictionary<string, int>();
			if (File.Exists(FileName()))
			{
				foreach (string line in File.ReadAllLines(FileName()))
				{
					string[] kv = line.Split('\t');
					ints[kv[0]] = int.Parse(kv[1]);
				}
			}
			return ints;
		}

		public static bool HasKey(string key)
		{
			return Load().ContainsKey(key);
		}

		public static void SetInt(string key, int value)
		{
			Dictionary<string, int> ints = Load();
			ints[key] = value;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> kv in ints)
			{
				lines.Add(kv.Key + "\t" + kv.Value);
			}
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FileName())));
			File.WriteAllLines(FileName(), lines);
		}
	}
}
