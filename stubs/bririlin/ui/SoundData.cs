// Stand-in for the maker's framework (bririlin.unity.ui): a sound of a pack, with no audio.
// State 0 ready, 2 playing, 3 stopped.
namespace bririlin.unity.ui
{
	public class SoundData
	{
		private readonly string name_;
		private int loop_;
		private int type_;
		private int state_;

		internal SoundData(string name) { name_ = name; }

		public void SetLoop(int loop) { loop_ = loop; }
		public void SetSoundType(int type) { type_ = type; }
		public int GetState() { return state_; }
		public void Stop() { state_ = 3; }

		internal string GetName() { return name_; }
		internal int GetSoundType() { return type_; }
		// With no audio a sound ends at once, unless it loops forever (-1).
		internal void Started() { state_ = loop_ == -1 ? 2 : 3; }
	}
}
