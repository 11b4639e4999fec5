using System;
using System.Collections.Generic;
using System.IO;
using bririlin.unity.form;
using bririlin.unity.ui;
using bririlin.unity.util;
using main;

namespace form
{
	/// <summary>
	/// Base of the game's forms: text helpers, the form stack calls, the soft labels and the
	/// config values that the config screen reads and writes through the touch values.
	/// </summary>
	public class MyFormBase : FormBase
	{
		protected GameView view_;
		protected GamePad pad_;
		protected IApplication app_;

		private string softLabelL_ = string.Empty;
		private string softLabelR_ = string.Empty;

		public MyFormBase(int id) : base(id)
		{
			view_ = GameView.GetInstance();
			pad_ = GamePad.GetInstance();
			app_ = IApplication.GetCurrentApp();
		}

		// The second language's texts (res/lang.txt, "key \t text" a line), read at first use.
		private static Dictionary<string, string> texts_;

		/// <summary>
		/// Text of the language in force: in Japanese the key itself, else the table's text (the key
		/// where the table has none).
		/// </summary>
		public static string LT(string key)
		{
			if (Jp())
			{
				return key;
			}
			if (texts_ == null)
			{
				texts_ = new Dictionary<string, string>();
				foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "res", "lang.txt")))
				{
					string[] a = line.Split('\t');
					texts_[a[0]] = a[1];
				}
			}
			string text;
			return texts_.TryGetValue(key, out text) ? text : key;
		}

		/// <summary>
		/// Text of the language in force with &lt;0&gt;, &lt;1&gt;... replaced by the tab-separated arguments.
		/// </summary>
		public static string LT(string fmt, string tabArgs)
		{
			return StringUtil.Replace(LT(fmt), tabArgs);
		}

		public static bool Jp()
		{
			return Language.Japanese();
		}

		/// <summary>
		/// Money text: the amount with commas, then its unit; YEN("万円", 1200) gives "1,200万円".
		/// </summary>
		public static string YEN(string unit, long value)
		{
			return AppData.CommaSeparate(value) + LT(unit);
		}

		/// <summary>
		/// Text placement for the other languages ("size,dx,dy"); in Japanese it changes nothing.
		/// </summary>
		public TextFormat LF(string s)
		{
			return new TextFormat(Jp() ? string.Empty : s);
		}

		/// <summary>
		/// Packs a touch value: the group in the high 16 bits, the value in the low 16.
		/// </summary>
		public int Tv(int type, int value)
		{
			return (int)(type & 0xFFFF0000L) | (value & 0xFFFF);
		}

		/// <summary>
		/// Puts f directly above this form, so forms pushed one after another show in call order.
		/// </summary>
		public bool Push(FormBase f)
		{
			return FormManager.GetInstance().Push(this, f);
		}

		/// <summary>
		/// Shows a message the way the other messages are shown, as a dialog.
		/// </summary>
		public bool Push(string text)
		{
			return Push(SubForm.MakeDialog(text));
		}

		/// <summary>
		/// Removes this form, wherever it is in the stack.
		/// </summary>
		public bool Pop()
		{
			return FormManager.GetInstance().Remove(this);
		}

		public bool Active()
		{
			return FormManager.GetInstance().GetTopForm() == this;
		}

		/// <summary>
		/// The labels belong to the form: shown while it is on top, and again when it comes back
		/// on top.
		/// </summary>
		public void SetSoftLabel(string l, string r, object lObj, object rObj)
		{
			softLabelL_ = l;
			softLabelR_ = r;
			if (Active())
			{
				Canvas.GetInstance().SetSoftLabel(l, r, lObj, rObj);
			}
		}

		public override bool Resume()
		{
			Canvas.GetInstance().SetSoftLabel(softLabelL_, softLabelR_, null, null);
			return base.Resume();
		}

		/// <summary>
		/// Config values (groups 0x60000 to 0xB0000): quality and speed are in the game save, BGM,
		/// SE and orientation in the system save.
		/// </summary>
		public override int GetTouchValue(int type, int index)
		{
			AppData apdat = AppData.GetInstance();
			switch ((int)(type & 0xFFFF0000L))
			{
			case 0x60000:
				return apdat.save_.ints[AppData.SAVEI_QUALITY];
			case 0x70000:
				return apdat.save_.ints[AppData.SAVEI_GAME_SPEED];
			case 0x80000:
				return apdat.sysSave_.ints[AppData.SYSSAVEI_BGM_LEVEL];
			case 0x90000:
				return apdat.sysSave_.ints[AppData.SYSSAVEI_SE_LEVEL];
			case 0xB0000:
				return apdat.sysSave_.ints[AppData.SYSSAVEI_SCREEN_ORIENTATION];
			}
			return base.GetTouchValue(type, index);
		}

		public override void SetTouchValue(int type, int value)
		{
			AppData apdat = AppData.GetInstance();
			SoundPlayer sp = SoundPlayer.GetInstance();
			switch ((int)(type & 0xFFFF0000L))
			{
			case 0x60000:
				apdat.save_.ints[AppData.SAVEI_QUALITY] = value;
				break;
			case 0x70000:
				apdat.save_.ints[AppData.SAVEI_GAME_SPEED] = value;
				break;
			case 0x80000:
				// Levels 0 to 5, scaled by 51 as the title does; 0 also mutes.
				apdat.sysSave_.ints[AppData.SYSSAVEI_BGM_LEVEL] = value;
				sp.SetVolume(0, value * 51);
				sp.SetMute(0, value == 0);
				break;
			case 0x90000:
				apdat.sysSave_.ints[AppData.SYSSAVEI_SE_LEVEL] = value;
				sp.SetVolume(1, value * 51);
				sp.SetMute(1, value == 0);
				break;
			case 0xB0000:
				// -1 (auto) comes from a touch as 0xFFFF in the low 16 bits.
				value = (short)value;
				apdat.sysSave_.ints[AppData.SYSSAVEI_SCREEN_ORIENTATION] = value;
				app_.SetOrientation(value);
				break;
			default:
				base.SetTouchValue(type, value);
				break;
			}
		}
	}
}
