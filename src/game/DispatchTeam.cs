/*
 * Describes one dispatched team: its target kind and id, travel mode and timers, member and
 * capture lists, event results and exploration progress. Serialize and Deserialize must stay in
 * the same order, with each list written as a count followed by its items. The power methods add
 * up per-character values from AppData.characters_ and scale them with a shared team formula.
 * ReturnHome changes the team's mode and, except for planet targets, sends each member home.
 */
using System;
using java.io;
using data;
using java.lang;
using java.util;
using main;
using bririlin.unity.util;

namespace game
{
	public class DispatchTeam
	{
		public const int ESTATE_NORMAL = 0; // 待機中
		public const int ESTATE_START = 1; // 探索開始
		public const int ESTATE_EVENT = 2; // イベント発生
		
		/// <summary>
		/// Values for type_; GetExploreData maps each one to the matching ExploreData type.
		/// </summary>
		public const int TYPE_BLOCK = 0;
		public const int TYPE_PLANET = 1;
		public const int TYPE_MAPCHIP = 2;
		
		/// <summary>
		/// Values for mode_; ReturnHome sets MODE_RETURN.
		/// </summary>
		public const int MODE_NONE = 0;
		public const int MODE_READY = 1;
		public const int MODE_GO = 2;
		public const int MODE_EXEC = 3;
		public const int MODE_RETURN = 4;

		// PR_RESULT内部の用途番号
		public const int PRRESULT_COLONY = 0;
		public const int PRRESULT_EVENT = 1;
		public const int PRRESULT_RESULT = 2;
		public const int PRRESULT_END = 3;

		/// <summary>
		/// Equals 172800 (2 × 3600 × 24).
		/// </summary>
		public const int PR_STAY_TIME = 2 * 3600 * 24;
		
		public int type_;
		public int mode_;
		public int toX_;
		public int toY_;
		public int toId_;
		public int time_;
		public int totalTime_;

		public int leader_;
		/// <summary>
		/// Holds JInteger indices into AppData.characters_; the power methods and ReturnHome index
		/// that array with them.
		/// </summary>
		public Vector member_;
		/// <summary>
		/// Each entry is an int[3] of event id, result and day number; Serialize writes exactly
		/// three values per entry.
		/// </summary>
		public Vector result_;
		public Vector captures_;
		public int wait_;

		public int exploreWalkFrame_;
		public int exploreState_;
		public int[] exploreArg_;
		public long exploreProgress_;
		public int exploreSpeedRatio_;
		/// <summary>
		/// Holds JLong values; occurredRandomEvent_ holds JInteger values, and the casts in
		/// Serialize depend on those element types.
		/// </summary>
		public Vector exploreRandomEvent_;
		public Vector occurredRandomEvent_;
		public DispatchTeam ()
		{
			member_ = new Vector();
			result_ = new Vector();
			captures_ = new Vector();
			// Every collection starts empty and non-null so that a new team can be serialized at
			// once; the speed ratio starts at 100.
			exploreSpeedRatio_ = 100;
			exploreArg_ = new int[0];
			occurredRandomEvent_ = new java.util.Vector();
			exploreRandomEvent_ = new java.util.Vector();
		}

		public void Serialize( OutputStream os )
		{
			StreamUtil.WriteInt( os, type_ );
			StreamUtil.WriteInt( os, mode_ );
			StreamUtil.WriteInt( os, toX_ );
			StreamUtil.WriteInt( os, toY_ );
			StreamUtil.WriteInt( os, toId_ );
			StreamUtil.WriteInt( os, time_ );
			StreamUtil.WriteInt( os, totalTime_ );
			StreamUtil.WriteInt( os, leader_ );
			StreamUtil.WriteInt( os, member_.Size() );
			for( int i=0;i<member_.Size();i++ )
			{
				StreamUtil.WriteInt( os, ((JInteger)member_.ElementAt(i)).IntValue() );
			}
			StreamUtil.WriteInt( os, captures_.Size() );
			for( int i=0;i<captures_.Size();i++ )
			{
				StreamUtil.WriteInt( os, ((JInteger)captures_.ElementAt(i)).IntValue() );
			}
			StreamUtil.WriteInt( os, result_.Size() );
			for( int i=0;i<result_.Size();i++ )
			{
				int[] ary = (int[])result_.ElementAt(i);
				StreamUtil.WriteInt( os, ary[0] );
				StreamUtil.WriteInt( os, ary[1] );
				StreamUtil.WriteInt( os, ary[2] );
			}
			StreamUtil.WriteInt( os, wait_ );
			StreamUtil.WriteInt( os, exploreWalkFrame_ );
			StreamUtil.WriteInt(os, exploreState_);

			StreamUtil.WriteInt(os, exploreSpeedRatio_);
			StreamUtil.WriteInt(os, exploreArg_.Length);
			for (int i = 0; i < exploreArg_.Length; i++)
			{
				StreamUtil.WriteInt(os, exploreArg_[i]);
			}
			StreamUtil.WriteInt(os, occurredRandomEvent_.Size());
			for (int i = 0; i < occurredRandomEvent_.Size(); i++)
			{
				StreamUtil.WriteInt(os, ((JInteger)occurredRandomEvent_.ElementAt(i)).IntValue());
			}
			// exploreProgress_ sits between the two random-event lists, and Deserialize reads it
			// at the same point.
			StreamUtil.WriteLong(os, exploreProgress_);
			StreamUtil.WriteInt(os, exploreRandomEvent_.Size());
			for (int i = 0; i < exploreRandomEvent_.Size(); i++)
			{
				StreamUtil.WriteLong(os, ((JLong)exploreRandomEvent_.ElementAt(i)).LongValue());
			}
		}
		
		public void Deserialize( InputStream stream )
		{
			type_ = StreamUtil.ReadInt( stream );
			mode_ = StreamUtil.ReadInt( stream );
			toX_ = StreamUtil.ReadInt( stream );
			toY_ = StreamUtil.ReadInt( stream );
			toId_ = StreamUtil.ReadInt( stream );
			time_ = StreamUtil.ReadInt( stream );
			totalTime_ = StreamUtil.ReadInt( stream );
			leader_ = StreamUtil.ReadInt( stream );
			// Each list is replaced with a new Vector instead of being added to, so reading twice
			// does not duplicate members.
			member_ = new Vector();
			int size = StreamUtil.ReadInt( stream );
			for( int i=0;i<size;i++ )
			{
				int val = StreamUtil.ReadInt( stream );
				member_.AddElement( new JInteger(val) );
			}
			captures_ = new Vector();
			size = StreamUtil.ReadInt(stream);
			for( int i=0;i<size;i++ )
			{
				int val = StreamUtil.ReadInt(stream);
				captures_.AddElement(new JInteger(val));
			}
			result_ = new Vector();
			size = StreamUtil.ReadInt( stream );
			for( int i=0;i<size;i++ )
			{
				// Array initializer elements are evaluated left to right, so the three values keep
				// their written order.
				int[] ary = new int[]{
					StreamUtil.ReadInt( stream ),
					StreamUtil.ReadInt( stream ),
					StreamUtil.ReadInt( stream ),
				};
				result_.AddElement( ary );
			}
			wait_ = StreamUtil.ReadInt( stream );
			exploreWalkFrame_ = StreamUtil.ReadInt( stream );
			exploreState_ = StreamUtil.ReadInt(stream);
			exploreSpeedRatio_ = StreamUtil.ReadInt(stream);
			// The length comes first and sizes the array; a stored length of zero gives an empty
			// array.
			exploreArg_ = new int[StreamUtil.ReadInt(stream)];
			for (int i = 0; i < exploreArg_.Length; i++)
			{
				exploreArg_[i] = StreamUtil.ReadInt(stream);
			}
			occurredRandomEvent_ = new Vector();
			size = StreamUtil.ReadInt(stream);
			for( int i=0;i<size;i++ )
			{
				int val = StreamUtil.ReadInt( stream );
				occurredRandomEvent_.AddElement(new JInteger(val));
			}
			exploreProgress_ = StreamUtil.ReadLong(stream);
			exploreRandomEvent_ = new Vector();
			size = StreamUtil.ReadInt(stream);
			for( int i=0;i<size;i++ )
			{
				long val = StreamUtil.ReadLong(stream);
				exploreRandomEvent_.AddElement(new JLong(val));
			}
		}
		
		public ExploreData GetExploreData()
		{
			int searchType = -1;
			int searchId = -1;
			if( type_ == DispatchTeam.TYPE_BLOCK )
			{
				searchType = ExploreData.TYPE_BLOCK;
				searchId = toId_;
			}
			else if( type_ == DispatchTeam.TYPE_PLANET )
			{
				searchType = ExploreData.TYPE_PLANET;
				searchId = toId_;
			}
			else if( type_ == DispatchTeam.TYPE_MAPCHIP )
			{
				searchType = ExploreData.TYPE_MAPCHIP;
				searchId = toId_;
			}
			// If type_ matches none of the three constants, SearchExploreData receives -1 for both
			// type and id.
			return AppData.GetInstance().SearchExploreData( searchType, searchId );
		}
		
		public int GetExplorePower()
		{
			AppData appData = AppData.GetInstance();
			int total = 0;
			for( int i=0;i<member_.Size();i++ )
			{
				int index = ((JInteger)member_.ElementAt(i)).IntValue();
				total += appData.characters_[index].GetExplorePower();
			}
			// The summed character values are passed with the member count to the shared scaling
			// formula.
			return GetExplorePower( total, member_.Size() );
		}
		
		public static int GetExplorePower( int[] list )
		{
			AppData appData = AppData.GetInstance();
			int total = 0;
			for( int i=0;i<list.Length;i++ )
			{
				int index = list[i];
				total += appData.characters_[index].GetExplorePower();
			}
			return GetExplorePower( total, list.Length );
		}

		public static int GetExplorePower( int[] list, bool[] select )
		{
			AppData appData = AppData.GetInstance();
			// An empty list returns 0 at once; otherwise select must be at least as long as list,
			// and only entries marked true are summed and counted.
			if( list.Length == 0 ) return 0;
			int count = 0;
			int total = 0;
			for( int i=0;i<list.Length;i++ )
			{
				if( !select[i] ) continue;
				int index = list[i];
				total += appData.characters_[index].GetExplorePower();
				count += 1;
			}
			return GetExplorePower( total, count );
		}
		
		private static int GetExplorePower( int total, int num )
		{
			// A team of zero returns 0, which also avoids dividing by zero. Otherwise the total is
			// scaled by (100 + 25 × (n − 1)) / (100 × n), and 1 is added. Example: three members
			// totalling 90 give 90 × 150 = 13500, then 13500 / 300 = 45, so the result is 46. One
			// member with 40 gives 41.
			if( num == 0 ) return 0;
			total *= 100 + 25 * (num - 1);
			total /= num * 100;
			return total + 1;
		}
		
		public int GetFightingPower()
		{
			AppData appData = AppData.GetInstance();
			int total = 0;
			for( int i=0;i<member_.Size();i++ )
			{
				int index = ((JInteger)member_.ElementAt(i)).IntValue();
				total += appData.characters_[index].GetFightingPower();
			}
			return GetFightingPower( total, member_.Size() );
		}
		
		public static int GetFightingPower( int[] list )
		{
			AppData appData = AppData.GetInstance();
			int total = 0;
			for( int i=0;i<list.Length;i++ )
			{
				int index = list[i];
				total += appData.characters_[index].GetFightingPower();
			}
			return GetFightingPower( total, list.Length );
		}

		public static int GetFightingPower( int[] list, bool[] select )
		{
			AppData appData = AppData.GetInstance();
			if( list.Length == 0 ) return 0;
			int count = 0;
			int total = 0;
			for( int i=0;i<list.Length;i++ )
			{
				if( !select[i] ) continue;
				int index = list[i];
				total += appData.characters_[index].GetFightingPower();
				count += 1;
			}
			return GetFightingPower( total, count );
		}
		
		private static int GetFightingPower( int total, int num )
		{
			// Uses the same formula as the explore version: 2 members totalling 60 give 60 × 125 /
			// 200 = 37, plus 1 is 38.
			if( num == 0 ) return 0;
			total *= 100 + 25 * (num - 1);
			total /= num * 100;
			return total + 1;
		}

		public void ReturnHome()
		{
			mode_ = DispatchTeam.MODE_RETURN;
			// Both timers are reset before branching, so they read 0 even for planet teams.
			time_ = 0;
			totalTime_ = 0;
			AppData data = AppData.GetInstance();
			if( type_ == DispatchTeam.TYPE_PLANET )
			{
				// A planet team only posts a message here; its members are left untouched.
				data.AddPopupMessage( 0, "探索隊が帰還準備に入りました" );
				return;
			}
			
			for( int i=0;i<member_.Size();i++ )
			{
				Character character = data.characters_[((JInteger)member_.ElementAt(i)).IntValue()];
				Human human = data.SearchHuman(character.id_);
				character.ChangeState( 3 );
				// A positive stamina is clamped to 0, and a negative one is kept.
				if( human.stamina_ > 0 ) human.stamina_ = 0;
				human.ClearScript();
				// A wait of i × 3 staggers the departures: the first member waits 0, the second 3,
				// the third 6.
				human.AddCommandWait( i * 3 );
				human.ReturnHome( false );
				// Event 131 runs only if it has not already run and the character fails Check(1),
				// so at most the first qualifying member triggers it.
				if( !data.CheckAlreadyEvent( 131 ) && !character.Check( 1 ) )
				{
					data.ExecEvent( 131, null );
				}
			}
		}
		
		public static int GetRandomEventWait()
		{
			// Returns 43200 (12 × 3600) plus AppData.Random(57600).
			return 12 * 3600 + AppData.Random( 16 * 3600 );
		}
		
		public void AddResultEvent( int eventId, int result )
		{
			// The third value is totalTime_ × 7 / 86400 + 1 in integer math. For example,
			// totalTime_ 86400 gives 8, and 0 gives 1.
			result_.AddElement( new int[]{ eventId, result, (totalTime_ * 7 / 86400 + 1) } );
		}

		public void AddResultEvent( int[] ary )
		{
			// The array is stored as given; Serialize later reads indices 0 to 2, so it needs at
			// least three elements.
			result_.AddElement( ary );
		}
	}
}
