/*
 * Lines up a group of humans on a battlefield grid by their row, column and queue position.
 */
namespace game
{
	public class Force
	{
		public const int LINE_Y_SPACE = 10;
		public const int LINE_X_SPACE = 5;
		public const int QUEUE_SPACE = 50;

		public int type_;
		public int xi_ = -1;
		public int yi_ = -1;
		public java.util.Vector humans_ = new java.util.Vector();

		public Force ()
		{
		}

		public void InitPosition()
		{
			int dir = 1;
			// Type 0 mirrors positions to negative x. Example: yi_ 1, xi_ 0, third human (i = 2)
			// gives y −10 and x 140 + 5 + 0 + 100 = 245, times dir.
			if( type_ == 0 ) dir = -1;
			for( int i=0;i<humans_.Size();i++ )
			{
				Human human = (Human)humans_.ElementAt(i);
				human.y_ = -yi_ * LINE_Y_SPACE;
				human.x_ = (140 + yi_ * LINE_X_SPACE + xi_ * 60 + i * QUEUE_SPACE) * dir;
			}
		}
	}
}
