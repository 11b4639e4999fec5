/*
 * Records a deferred event as an id, a line, a wait, an hour and a text argument, and writes or
 * reads those five values in a fixed order.
 */
using java.io;
using bririlin.unity.util;

namespace game
{
	public class DelayEvent
	{
		//--------------
		//	member
		//--------------
		public int delayId_;
		public int line_;
		public int wait_;
		public int hour_;
		public string arg_;

		public DelayEvent()
		{
			// A new default event has delayId_ and hour_ at -1, zero line and wait, and an empty
			// argument.
			delayId_ = -1;
			line_ = 0;
			wait_ = 0;
			hour_ = -1;
			arg_ = string.Empty;
		}
		
		public DelayEvent( int delayId, int line, int wait, int hour, string arg )
		{
			delayId_ = delayId;
			line_ = line;
			wait_ = wait;
			hour_ = hour;

			arg_ = arg;
		}
		
		public void Serialize ( OutputStream os )
		{
			StreamUtil.WriteInt( os, delayId_ );
			StreamUtil.WriteInt( os, line_ );
			StreamUtil.WriteInt( os, wait_ );
			StreamUtil.WriteInt( os, hour_ );
			// A null arg_ is written as an empty string, so after a read arg_ is never null.
			StreamUtil.WriteString( os, arg_ == null ? string.Empty : arg_ );
		}

		public void Deserialize ( InputStream stream )
		{
			delayId_ = StreamUtil.ReadInt( stream );
			line_ = StreamUtil.ReadInt( stream );
			wait_ = StreamUtil.ReadInt( stream );
			hour_ = StreamUtil.ReadInt( stream );
			arg_ = StreamUtil.ReadString( stream );
		}
	}
}
