/*
 * Holds one projectile's model, position, height, velocity, damage, origin and frame counter, and
 * saves or restores it through a binary stream. Serialize and Deserialize must keep the same field
 * order. Only nine fields travel in the stream; vh_, yi_ and hitWait stay unchanged on read.
 */
using java.io;
using bririlin.unity.util;

namespace game
{
	public class Bullet
	{
		public int model_;
		public float x_;
		public float y_;
		public float height_;
		public float vx_;
		public float vy_;
		public float vh_;// height velocity
		
		public int damage_;
		public int fromType_;
		public int yi_;
		public int frame_;
		public int hitWait;

		public Bullet ()
		{
		}
		
		public void Serialize ( OutputStream os )
		{
			// The cast to sbyte keeps only the low eight bits, so model_ survives a round trip
			// unchanged only within -128 to 127.
			StreamUtil.WriteByte( os, (sbyte) model_ );
			StreamUtil.WriteFloat( os, x_ );
			StreamUtil.WriteFloat( os, y_ );
			StreamUtil.WriteFloat( os, height_ );
			StreamUtil.WriteFloat( os, vx_ );
			StreamUtil.WriteFloat( os, vy_ );
			StreamUtil.WriteInt( os, damage_ );
			StreamUtil.WriteInt( os, fromType_ );
			StreamUtil.WriteInt( os, frame_ );
		}
		
		public void Deserialize ( InputStream stream )
		{
			model_ = StreamUtil.ReadByte( stream );
			x_ = StreamUtil.ReadFloat( stream );
			y_ = StreamUtil.ReadFloat( stream );
			height_ = StreamUtil.ReadFloat( stream );
			vx_ = StreamUtil.ReadFloat( stream );
			vy_ = StreamUtil.ReadFloat( stream );
			damage_ = StreamUtil.ReadInt( stream );
			fromType_ = StreamUtil.ReadInt( stream );
			frame_ = StreamUtil.ReadInt( stream );
		}
	}
}
