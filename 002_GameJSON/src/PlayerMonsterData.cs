using System.Collections.Generic;

/// <summary>
/// One team member's numbers for a battle, built from its card (PlayerData builds one per slot):
/// element, race, HP / attack / recover with the managers skills add their changes to, the power it
/// gathered this round (mAimPower), its active skills with their cooldowns, its leader skill and MP.
/// </summary>
public class PlayerMonsterData
{
	/// <summary>
	/// The slot the monster sits in (0-4 team, 5 helper).
	/// </summary>
	public int index;

	/// <summary>
	/// The card the monster comes from.
	/// </summary>
	public Card mData;

	/// <summary>
	/// The monster id.
	/// </summary>
	public int id;

	public int mElement;

	public int race;

	/// <summary>
	/// How many columns the monster's picture takes (1 or more).
	/// </summary>
	public int widthPortion;

	/// <summary>
	/// The picture to show: the monster id, or the one the caller gave for this slot.
	/// </summary>
	public int overridePic;

	public float mOriHP;

	public float mHP;

	public float mOriAttack;

	public float mOriRecover;

	/// <summary>
	/// Attack: the original attack with the changes skills add (keyed by the skill).
	/// </summary>
	public ManagedFloat mAttackManager;

	public ManagedFloat mRecoverManager;

	public ManagedFloat mHPMultiplierManager;

	public float mRecoverMultiplier = 1f;

	/// <summary>
	/// The power the monster gathered this round (from the gems it ate), which its attack uses.
	/// </summary>
	public float mAimPower;

	public LeaderSkill mPassiveSkill;

	/// <summary>
	/// The passive skill an awakened card adds; null when the card brings none.
	/// </summary>
	public LeaderSkill mAwakeningPassiveSkill;

	public NormalSkill[] overrideNormalSkills;

	/// <summary>
	/// Rounds left before each active skill can be used (0 = ready).
	/// </summary>
	public int[] overrideActiveSkillCD;

	/// <summary>
	/// Each active skill's full cooldown.
	/// </summary>
	public int[] overrideActiveSkillTotalCD;

	public bool isMPSystem;

	public int mMP;

	public int mTotalMP;

	public int mMPChargeType;

	public int[] mMPChargeValues;

	public PlayerMonsterData(int index, Card card, int[] overridePic)
	{
		this.index = index;
		mData = card;
		id = card.monsterId;
		mElement = card.attribute;
		race = (int)card.type;
		widthPortion = card.size < 1 ? 1 : card.size;
		this.overridePic = (overridePic != null && index < overridePic.Length && overridePic[index] > 0) ? overridePic[index] : card.monsterId;
		mOriHP = card.HP;
		mHP = mOriHP;
		mOriAttack = card.attack;
		mOriRecover = card.recover;
		mAttackManager = new ManagedFloat(mOriAttack);
		mRecoverManager = new ManagedFloat(mOriRecover);
		mHPMultiplierManager = new ManagedFloat(1f);
		mPassiveSkill = card.leaderSkill;
		List<NormalSkill> skills = new List<NormalSkill>();
		int count = card.monster.GetNormalSkillCount();
		for (int i = 0; i < count; i++)
		{
			NormalSkill skill = card.normalSkillWithIndex(i);
			// A skill id 0 is no skill: the card's screens show it (its cooldown), the battle has none.
			if (skill != null && skill.skillId > 0)
			{
				skills.Add(skill);
			}
		}
		overrideNormalSkills = skills.ToArray();
		overrideActiveSkillTotalCD = new int[overrideNormalSkills.Length];
		overrideActiveSkillCD = new int[overrideNormalSkills.Length];
		for (int i = 0; i < overrideNormalSkills.Length; i++)
		{
			overrideActiveSkillTotalCD[i] = overrideNormalSkills[i].cooldown;
			overrideActiveSkillCD[i] = overrideActiveSkillTotalCD[i];
		}
		isMPSystem = card.isMPSystem;
		mTotalMP = (isMPSystem && overrideNormalSkills.Length > 0) ? overrideNormalSkills[0].mpCost : 0;
		mMPChargeType = card.monster.mpChargeType;
		mMPChargeValues = new int[0];
	}

	public float mAttack
	{
		get { return mAttackManager.Value; }
	}

	public float mRecover
	{
		get { return mRecoverManager.Value; }
	}

	public float mHPMultiplier
	{
		get { return mHPMultiplierManager.Value; }
	}

	/// <summary>
	/// The power the attack finally hits with.
	/// </summary>
	public float mFinalAimPower
	{
		get { return mAimPower; }
	}

	public bool IsRace(int race)
	{
		return this.race == race;
	}

	/// <summary>
	/// True when the monster's race is one of these (a null list holds none).
	/// </summary>
	public bool IsRace(int[] races)
	{
		return races != null && System.Array.IndexOf(races, race) != -1;
	}

	public bool IsElement(int element)
	{
		return mElement == element;
	}

	public bool IsElement(int[] elements)
	{
		return elements != null && System.Array.IndexOf(elements, mElement) != -1;
	}

	/// <summary>
	/// Called once the team is placed, before the active skills are made: every team member's skills start
	/// the battle with their full cooldown still to charge.
	/// </summary>
	public static void InitActiveSkill2Lv()
	{
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			PlayerMonsterData data = Labyrinth.LevelPlayerMonster[i].mData;
			for (int j = 0; j < data.overrideActiveSkillCD.Length; j++)
			{
				data.overrideActiveSkillCD[j] = data.overrideActiveSkillTotalCD[j];
			}
		}
	}
}
