using System;
using bririlin.unity.util;
using java.lang;
using main;

namespace data
{
	// charas.txt columns: name, type, resourceId, defaultBody, motionSet, level, hp,
	// fightingPower, workingPower, explorePower, baseOffence, baseDefense, attackSpeed,
	// attackRange, weapon, armor, skill, hometown, size, capture, inviteCulturePoint, flag
	public class Character : BaseData
	{
		public const int MAX_LEVEL = 100;

		// Indexed by state_: 0 unmet, 1 met, 2 to 4 living in the colony (4 out exploring).
		public static readonly bool[] RESIDENT = { false, false, true, true, true };

		public static AppData apdat_;

		public string name_;
		public int type_;
		public int resourceId_;
		public int defaultBody_;
		public int motionSet_;
		public int level_;
		public int hp_;
		public int fightingPower_;
		public int workingPower_;
		public int explorePower_;
		public int baseOffence_;
		public int baseDefense_;
		public int attackSpeed_;
		public int attackRange_;
		public int weapon_;
		public int armor_;
		public int skill_;
		public int hometown_;
		public int size_;
		public int capture_;
		public int inviteCulturePoint_;

		public int state_;
		public bool captured_;
		public int learningSkill_;
		public int skillLearningLevel_;

		public Character(int no, string src)
		{
			if (apdat_ == null) {
				apdat_ = AppData.GetInstance();
			}

			id_ = no;
			Load(src);
			state_ = 0;
			captured_ = false;
			learningSkill_ = -1;
			skillLearningLevel_ = 0;
		}

		public void Load(string src)
		{
			// weapon_, armor_, skill_ and capture_ are -1 for none; a resourceId_ of 100 to 199
			// is a vehicle.
			int n = 0;
			string[] dat = StringUtil.Split(src, "\t");
			name_ = dat[n ++];
			type_ = JInteger.ParseInt(dat[n ++]);
			resourceId_ = JInteger.ParseInt(dat[n ++]);
			defaultBody_ = JInteger.ParseInt(dat[n ++]);
			motionSet_ = JInteger.ParseInt(dat[n ++]);
			level_ = JInteger.ParseInt(dat[n ++]);
			hp_ = JInteger.ParseInt(dat[n ++]);
			fightingPower_ = JInteger.ParseInt(dat[n ++]);
			workingPower_ = JInteger.ParseInt(dat[n ++]);
			explorePower_ = JInteger.ParseInt(dat[n ++]);
			baseOffence_ = JInteger.ParseInt(dat[n ++]);
			baseDefense_ = JInteger.ParseInt(dat[n ++]);
			attackSpeed_ = JInteger.ParseInt(dat[n ++]);
			attackRange_ = JInteger.ParseInt(dat[n ++]);
			weapon_ = JInteger.ParseInt(dat[n ++]);
			armor_ = JInteger.ParseInt(dat[n ++]);
			skill_ = JInteger.ParseInt(dat[n ++]);
			hometown_ = JInteger.ParseInt(dat[n ++]);
			size_ = JInteger.ParseInt(dat[n ++]);
			capture_ = JInteger.ParseInt(dat[n ++]);
			inviteCulturePoint_ = JInteger.ParseInt(dat[n ++]);

			flag_ = JInteger.ParseInt(dat[n ++]);
		}

		// Takes over everything but the id and the place in the story (state_, captured_).
		public void CopyFrom(Character c)
		{
			name_ = c.name_;
			type_ = c.type_;
			resourceId_ = c.resourceId_;
			defaultBody_ = c.defaultBody_;
			motionSet_ = c.motionSet_;
			level_ = c.level_;
			hp_ = c.hp_;
			fightingPower_ = c.fightingPower_;
			workingPower_ = c.workingPower_;
			explorePower_ = c.explorePower_;
			baseOffence_ = c.baseOffence_;
			baseDefense_ = c.baseDefense_;
			attackSpeed_ = c.attackSpeed_;
			attackRange_ = c.attackRange_;
			weapon_ = c.weapon_;
			armor_ = c.armor_;
			skill_ = c.skill_;
			hometown_ = c.hometown_;
			size_ = c.size_;
			capture_ = c.capture_;
			inviteCulturePoint_ = c.inviteCulturePoint_;
			learningSkill_ = c.learningSkill_;
			skillLearningLevel_ = c.skillLearningLevel_;
			flag_ = c.flag_;
		}

		public void ChangeState(int state)
		{
			state_ = state;
		}

		public bool CheckResident()
		{
			return RESIDENT[state_];
		}

		public bool CheckMaxLevel()
		{
			return level_ >= MAX_LEVEL;
		}

		// -1 at the maximum level; e.g. level 3 to 4 costs 90,000.
		public int GetLevelUpCost()
		{
			if (CheckMaxLevel()) {
				return -1;
			}
			return level_ * level_ * 10000;
		}

		public int GetExploreCost()
		{
			return level_ * 1000;
		}

		// Each level above 1 adds a tenth of the base value; e.g. 50 at level 5 gives 70.
		private int Grow(int v)
		{
			return v + v * (level_ - 1) / 10;
		}

		public int GetHP()
		{
			return Grow(hp_);
		}

		public int GetFightingPower()
		{
			return Grow(fightingPower_);
		}

		public int GetWorkingPower()
		{
			return Grow(workingPower_);
		}

		public int GetExplorePower()
		{
			return Grow(explorePower_);
		}

		public int GetOffence()
		{
			return GetOffence(weapon_, armor_);
		}

		// A fixed baseOffence_ (enemies) stands in for the fighting power; the weapon adds its
		// data_[4].
		public int GetOffence(int weapon, int armor)
		{
			int offence = baseOffence_ > 0 ? baseOffence_ : GetFightingPower();
			if (weapon != -1) {
				offence += apdat_.itemData_[weapon].data_[4];
			}
			return offence;
		}

		public int GetDefense()
		{
			return GetDefense(weapon_, armor_);
		}

		// A percentage: the armour adds its data_[1]. Capped at 90, since callers divide by
		// 100 - defence.
		public int GetDefense(int weapon, int armor)
		{
			int defense = baseDefense_;
			if (armor != -1) {
				defense += apdat_.itemData_[armor].data_[1];
			}
			return Math.Min(defense, 90);
		}

		public int GetAttackSpeed()
		{
			return attackSpeed_;
		}

		// 1 is melee; 2 or more also reaches from the second line. A weapon decides it.
		public int GetAttackRange()
		{
			if (weapon_ != -1) {
				return apdat_.itemData_[weapon_].data_[5];
			}
			return attackRange_;
		}

		// A skill learned from a book replaces the character's own.
		public int GetSkill()
		{
			if (learningSkill_ != -1) {
				return learningSkill_;
			}
			return skill_;
		}

		// Motion numbers in use: 0 and 1 (1 walks), 2 front, 8, 9 head icon, 11 battle stance,
		// 12 battle walk, 13; the character's row in motionSet.txt gives the seb of each.
		public int GetDefaultMotionSeb(int motion)
		{
			return apdat_.motionSetData_[motionSet_].motions_[motion];
		}

		public int GetBattleMoveSeb()
		{
			return GetDefaultMotionSeb(12);
		}
	}
}
