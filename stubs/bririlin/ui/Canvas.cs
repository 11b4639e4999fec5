// Stand-in for the maker's framework (bririlin.unity.ui): key state and soft labels. Keys are bit
// masks (1 << code): digits 0-9, ASTERISK 10, POUND 11, LEFT 16, UP 17, RIGHT 18, DOWN 19, SELECT 20, SOFT1 21, SOFT2 22.
using System;

namespace bririlin.unity.ui
{
	public class Canvas
	{
		public const int SELECT = 1 << 20, SOFT1 = 1 << 21, SOFT2 = 1 << 22;

		// left, right
		public static readonly int[] SOFT_KEYS = { SOFT1, SOFT2 };

		private static Canvas instance_;

		// held_: down now; fresh_: pressed since the last frame; latch_: held over DecideKeyState;
		// once_: released when the frame ends.
		private int held_, fresh_, latch_, once_, pulse_, repeat_;

		private int[] heldFrames_ = new int[32];

		private int repeatInterval_ = 10;

		// set by the forms; shown from the end of the frame (or UpdateSoftLabel) on
		private string[] softLabels_ = { string.Empty, string.Empty }, shown_ = { string.Empty, string.Empty };

		private bool linearFilter_;

		public static Canvas GetInstance()
		{
			if (instance_ == null) instance_ = new Canvas();
			return instance_;
		}

		// Input side (player, touches): a key down for the next frame only.
		public void Press(int bits)
		{
			Hold(bits);
			once_ |= bits;
		}

		// A key down until Release.
		public void Hold(int bits)
		{
			held_ |= bits;
			fresh_ |= bits;
		}

		public void Release(int bits)
		{
			held_ &= ~bits;
			latch_ &= ~bits;
		}

		// Start of a frame: pulse = pressed since the last frame; repeat = pulse, then every
		// frame once a key is held longer than the repeat interval.
		public void BeginFrame()
		{
			latch_ &= held_;
			pulse_ = fresh_ & ~latch_;
			fresh_ = 0;
			repeat_ = pulse_;
			for (int i = 0; i < 32; i++)
			{
				if (((held_ & ~latch_) & (1 << i)) == 0)
				{
					heldFrames_[i] = 0;
				}
				else if (++heldFrames_[i] > repeatInterval_)
				{
					repeat_ |= 1 << i;
				}
			}
		}

		public void EndFrame()
		{
			Release(once_);
			once_ = 0;
			UpdateSoftLabel();
		}

		public bool CheckKeyPulse(int mask)
		{
			return (pulse_ & mask) != 0;
		}

		public bool CheckKeyRepeat(int mask)
		{
			return (repeat_ & mask) != 0;
		}

		public bool CheckKeyState(int mask)
		{
			return (held_ & ~latch_ & mask) != 0;
		}

		public int GetKeypadState()
		{
			return held_;
		}

		// Keys held now do not count again until released (a new form starts clean).
		public void DecideKeyState()
		{
			latch_ = held_;
			pulse_ = repeat_ = 0;
		}

		public void ClearKeyBuffer()
		{
			pulse_ = repeat_ = fresh_ = 0;
		}

		public void SetKeyRepeatInterval(int frames)
		{
			repeatInterval_ = frames;
		}

		public void SetKeyDoubleInterval(int frames)
		{
		}

		public void SetSoftLabel(string left, string right, object o1, object o2)
		{
			softLabels_[0] = left;
			softLabels_[1] = right;
		}

		public void UpdateSoftLabel()
		{
			shown_ = (string[])softLabels_.Clone();
		}

		// The label shown, 0 left, 1 right: a soft key pressed this frame was pressed under it.
		public string GetSoftLabel(int i)
		{
			return shown_[i];
		}

		public void SetLinearFilterEnable(bool enable)
		{
			linearFilter_ = enable;
		}

		public bool IsLinearFilterEnable()
		{
			return linearFilter_;
		}

		// The browser is outside the program: the address is printed.
		public static void OpenBrowser(string url)
		{
			Console.WriteLine("[browser] " + url);
		}

		public static void VersionUp(string url)
		{
			Console.WriteLine("[version up] " + url);
		}
	}
}
