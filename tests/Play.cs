using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using bririlin.unity.ui;
using Xunit;

namespace Game.Tests
{
	// Tests that start the program share its singletons, so they run one at a time.
	[CollectionDefinition("game", DisableParallelization = true)]
	public class GameCollection { }

	// Drives the program as the player does: Main.Start, then frames with keys and taps.
	public static class Play
	{
		private static main.Main main_;

		// The game server's address for the next starts; by default a loopback port nothing listens on.
		public static string Server;

		public static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		// A fresh start: new save folder, new singletons, then Main.Start (the boot form).
		public static void Start()
		{
			Environment.SetEnvironmentVariable("GAME_DATA", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
			Environment.SetEnvironmentVariable("GAME_SERVER", Server ?? "http://127.0.0.1:" + FreePort() + "/");
			foreach (Type t in new[] { typeof(main.AppData), typeof(form.FormManager), typeof(Canvas), typeof(GameView) })
			{
				t.GetField("instance_", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			}
			// Model and data classes keep the AppData (and chip models) they first saw.
			foreach (Type t in typeof(main.Main).Assembly.GetTypes())
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
				{
					if ((f.FieldType == typeof(main.AppData) || f.FieldType == typeof(data.ChipModel[])) && !f.IsInitOnly && !t.IsGenericTypeDefinition) f.SetValue(null, null);
				}
			}
			((IList)typeof(bririlin.unity.graphics.Offscreen).GetField("live_", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
			main_ = new main.Main();
			main_.Start();
		}

		// A new game as a player starts one: start, the first slot and the planet's name; returns
		// once the game form is on the stack (its opening talks still open).
		public static main.AppData NewGame(string planet = "Terra")
		{
			Start();
			Assert.NotNull(Until<form.TitleForm>());
			Frames(30);
			Key(Canvas.SELECT);
			Frames(5);
			Key(Canvas.SELECT);
			UnityEngine.Player.PendingText(planet);
			Assert.NotNull(Until<form.GameForm>());
			return main.AppData.GetInstance();
		}

		// Runs n frames; false once the program has ended.
		public static bool Frames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				if (!main_.Update()) return false;
			}
			return true;
		}

		// Runs frames until the top form is of type T (at most n frames).
		public static T Until<T>(int n = 400) where T : class
		{
			for (int i = 0; i < n; i++)
			{
				if (form.FormManager.GetInstance().GetTopForm() is T f) return f;
				if (!main_.Update()) break;
			}
			return form.FormManager.GetInstance().GetTopForm() as T;
		}

		public static bool Key(int bits)
		{
			Canvas.GetInstance().Press(bits);
			return Frames(1);
		}

		public static bool Tap(int x, int y)
		{
			GameView.GetInstance().TouchDown(x, y);
			GameView.GetInstance().TouchUp(x, y);
			return Frames(1);
		}

		// The strings the last frame drew, one "x,y text" a line.
		public static string Screen()
		{
			object fm = typeof(bririlin.unity.form.FormManagerBase).GetField("active_", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
			Graphics g = (Graphics)fm.GetType().GetField("screen_", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(fm);
			return string.Join("\n", g.DrawnLines);
		}
	}
}
