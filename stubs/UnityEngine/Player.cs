// Stand-in for the Unity player: the program's entry point. It starts main.Main, then reads commands
// from standard input, one a line, and runs frames (see README).
using System;
using bririlin.unity.form;
using bririlin.unity.ui;

namespace UnityEngine
{
	public static class Player
	{
		// Set by the open text-input panel; the `text` command answers it.
		public static Action<string> PendingText;

		private static global::main.Main main_;

		public static void Main(string[] args)
		{
			main_ = new global::main.Main();
			main_.Start();
			Canvas canvas = Canvas.GetInstance();
			GameView view = GameView.GetInstance();
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (a.Length == 0) continue;
				bool running = true;
				// The device's input panel covers the game while it is open.
				if (PendingText != null && (a[0] == "tap" || a[0] == "drag" || a[0] == "key" || a[0] == "hold"))
				{
					Console.Error.WriteLine("input panel open, ignored: " + line);
					continue;
				}
				switch (a[0])
				{
				case "tap":
					view.TouchDown(int.Parse(a[1]), int.Parse(a[2]));
					view.TouchUp(int.Parse(a[1]), int.Parse(a[2]));
					running = Step(1);
					break;
				case "drag":
					view.TouchDown(int.Parse(a[1]), int.Parse(a[2]));
					view.TouchMove(int.Parse(a[3]), int.Parse(a[4]));
					view.TouchUp(int.Parse(a[3]), int.Parse(a[4]));
					running = Step(1);
					break;
				case "key":
					canvas.Press(Key(a[1]));
					running = Step(1);
					break;
				case "hold":
					canvas.Hold(Key(a[1]));
					running = Step(int.Parse(a[2]));
					canvas.Release(Key(a[1]));
					break;
				case "text":
					Action<string> answer = PendingText;
					PendingText = null;
					string words = line.Trim().Substring(4).Trim();
					// No words cancel the panel.
					if (answer != null) answer(words.Length == 0 ? null : words);
					running = Step(1);
					break;
				case "wait":
					running = Step(int.Parse(a[1]));
					break;
				case "screen":
					Screen();
					break;
				case "quit":
					running = false;
					break;
				default:
					Console.Error.WriteLine("unknown command: " + line);
					break;
				}
				if (!running) break;
			}
			Environment.Exit(0);
		}

		// Runs n frames; false once the form stack is empty.
		private static bool Step(int n)
		{
			for (int i = 0; i < n; i++)
			{
				if (!main_.Update()) return false;
			}
			return true;
		}

		private static int Key(string name)
		{
			switch (name)
			{
			case "LEFT": return 1 << 16;
			case "UP": return 1 << 17;
			case "RIGHT": return 1 << 18;
			case "DOWN": return 1 << 19;
			case "SELECT": return Canvas.SELECT;
			case "SOFT1": return Canvas.SOFT1;
			case "SOFT2": return Canvas.SOFT2;
			case "POUND": return 1 << 11;
			case "ASTERISK": return 1 << 10;
			default: return 1 << int.Parse(name);
			}
		}

		// The strings the last frame drew ("x,y text"), the soft labels and the touch areas of the top form.
		private static void Screen()
		{
			FormManagerBase fm = FormManagerBase.active_;
			if (fm != null && fm.screen_ != null)
			{
				foreach (string s in fm.screen_.DrawnLines) Console.WriteLine(s);
			}
			Canvas canvas = Canvas.GetInstance();
			Console.WriteLine("soft: [" + canvas.GetSoftLabel(0) + "] [" + canvas.GetSoftLabel(1) + "]");
			GameView view = GameView.GetInstance();
			foreach (TouchComponent c in view.components_)
			{
				if (!view.IsActive(c)) continue;
				Console.WriteLine("touch " + c.id + " " + c.paintX + "," + c.paintY + "," + c.w + "," + c.h + " value " + c.value + (c.value >= 0x10000 ? " (0x" + c.value.ToString("X") + ")" : ""));
			}
			Console.WriteLine("--");
		}
	}
}
