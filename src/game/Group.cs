/*
 * Holds a list of humans with offense, defense and damage numbers.
 */
namespace game
{
	// 戦闘の隊列編成用のグループ（AppData.Arrangeで使用）
	public class Group
	{
		public java.util.Vector humans_;
		public int offense_;
		public int defense_;
		public int damage_;

		public Group ()
		{
			// Starts empty, so callers can add humans without a null check.
			humans_ = new java.util.Vector();
		}
	}
}
