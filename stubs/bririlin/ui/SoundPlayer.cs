// Stand-in for the maker's framework (bririlin.unity.ui): the sound device. It prints what it
// plays; channel 0 is BGM, 1 SE, and a muted or silent channel prints nothing.
using System;

namespace bririlin.unity.ui
{
	public class SoundPlayer
	{
		private static readonly SoundPlayer instance_ = new SoundPlayer();

		private readonly int[] volume_ = { 255, 255 };
		private readonly bool[] mute_ = new bool[2];

		public static SoundPlayer GetInstance() { return instance_; }

		public void Play(SoundData sound)
		{
			int ch = sound.GetSoundType();
			if (!mute_[ch] && volume_[ch] > 0) {
				Console.WriteLine("[sound] play " + sound.GetName());
			}
			sound.Started();
		}

		public void SetVolume(int channel, int volume) { volume_[channel] = volume; }
		public void SetMute(int channel, bool mute) { mute_[channel] = mute; }
	}
}
