namespace data
{
	// Common part of every table row: the id AdjustDataList indexes by, and the flag bits.
	public class BaseData
	{
		public int id_;
		public int flag_;

		// True when any of the given bits is set; callers pass unions of bits.
		public bool Check(int flag)
		{
			return (flag_ & flag) != 0;
		}
	}
}
