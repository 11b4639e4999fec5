using System;
using bririlin.unity.ui;
using bririlin.unity.util;
using java.lang;

namespace data
{
	// planets.txt columns: name, resource, distance, crew, vehicle, rescueX, rescueY,
	// touristInterval, touristMax, friendshipMax, rescueScript
	public class PlanetData : BaseData
	{
		public static readonly string[] FRIENDSHIP_NAME = { "無関心", "顔見知り", "友好", "親密", "盟友" };
		public static readonly int[] FRIENDSHIP_COLOR = {
			Graphics.GetColorOfRGB(128, 128, 128), Graphics.GetColorOfRGB(60, 100, 200),
			Graphics.GetColorOfRGB(0, 160, 60), Graphics.GetColorOfRGB(255, 128, 0),
			Graphics.GetColorOfRGB(220, 40, 40) };

		public string name_;
		public int resource_;
		public int distance_;
		public int crew_;
		public int vehicle_;
		public int rescueX_;
		public int rescueY_;
		public int touristInterval_;
		public int touristMax_;
		public int friendshipMax_;
		public int[][] rescueScript_;

		public int state_;
		public int friendship_;
		public int decimalFriendship_;
		public int touristWait_;

		public PlanetData(int no, string src)
		{
			id_ = no;
			Load(src);
			state_ = 0;
			friendship_ = 0;
			decimalFriendship_ = 0;
			touristWait_ = 0;
		}

		public void Load(string src)
		{
			// rescueX_ -1 means no stranded crew.
			int n = 0;
			string[] dat = StringUtil.Split(src, "\t");
			name_ = dat[n ++];
			resource_ = JInteger.ParseInt(dat[n ++]);
			distance_ = JInteger.ParseInt(dat[n ++]);
			crew_ = JInteger.ParseInt(dat[n ++]);
			vehicle_ = JInteger.ParseInt(dat[n ++]);
			rescueX_ = JInteger.ParseInt(dat[n ++]);
			rescueY_ = JInteger.ParseInt(dat[n ++]);
			touristInterval_ = JInteger.ParseInt(dat[n ++]);
			touristMax_ = JInteger.ParseInt(dat[n ++]);
			friendshipMax_ = JInteger.ParseInt(dat[n ++]);
			rescueScript_ = EventData.ReadScript(dat[n ++]);
		}

		public int GetFriendshipMax()
		{
			return friendshipMax_;
		}

		// Ranks split the gauge evenly; the last rank is reached only at the maximum. E.g. with
		// five ranks and a maximum of 100, 60 points is rank 2.
		public int GetFriendshipRank()
		{
			int last = FRIENDSHIP_NAME.Length - 1;
			return Math.Min(friendship_ * last / GetFriendshipMax(), last);
		}

		public int GetFriendRankRatio(int rank)
		{
			return rank * 100 / (FRIENDSHIP_NAME.Length - 1);
		}

		// Points of decimalFriendship_ (in hundredths) needed for the next friendship point;
		// each rank makes it one harder.
		public int GetFriendshipDecimalMax()
		{
			return 1 + GetFriendshipRank();
		}

		// Higher ranks send tourists more often and more of them: rank 2 halves the wait.
		public int GetTouristWait()
		{
			return touristInterval_ * 2 / (2 + GetFriendshipRank());
		}

		public int GetTouristMax()
		{
			return touristMax_ + GetFriendshipRank();
		}
	}
}
