/*
 * Active skill that grants extra attacks by adding an ExtraAttackStatus built from its settings.
 * Activate decides how many extra attacks to grant. With power type 1 it is one more than the
 * number of party monsters holding a ready override active skill. Otherwise it is a random value
 * between _frequency and _maxFrequency when a maximum is given, else _frequency. The outcome and
 * condition are public because ExtraAttackStatus copies them from this skill, rebuilt by id, when
 * loading.
 */
using OBDEZA;
using System;

public class ExtraAttackAS : PlayerStatusActiveSkill
{
	public ExtraAttackAS(IconIndex iconIndex, int numOfTurn, int frequency, int id, int[] elements = null, int[] races = null, bool myselfOnly = false, SkillOutcome skillOutcome = null, int maxFrequency = -1, bool isForceExtraFullAttack = false, int powerType = -1, int[] grouping = null, SkillCondition skillCondition = null)
	{
		this._elements = elements;
		this._races = races;
		this._frequency = frequency;
		this._id = id;
		this._numOfTurn = numOfTurn;
		this._iconIndex = iconIndex;
		this._myselfOnly = myselfOnly;
		this._skillOutcome = skillOutcome;
		this._maxFrequency = maxFrequency;
		this._isForceExtraFullAttack = isForceExtraFullAttack;
		this._powerType = powerType;
		// ExtraAttackStatus applies the same default, so a null or empty grouping becomes this
		// single-entry array in both places.
		if (grouping == null || grouping.Length == 0)
		{
			this._grouping = new int[]
			{
				88
			};
		}
		else
		{
			this._grouping = grouping;
		}
		this._skillCondition = skillCondition;
	}

	private int _maxFrequency
	{
		get
		{
			return this._e_maxFrequency.Value;
		}
		set
		{
			this._e_maxFrequency.Value = value;
		}
	}

	private int _powerType
	{
		get
		{
			return this._e_powerType.Value;
		}
		set
		{
			this._e_powerType.Value = value;
		}
	}

	public override string[] GetOverrideDescNum()
	{
		int powerType = this._powerType;
		if (powerType != 1)
		{
			return null;
		}
		// The description shows the ready count without the +1 that Activate adds. With 2 ready
		// monsters it shows 2, while Activate grants 3.
		return new string[]
		{
			"@num",
			this.GetNumActiveSkillReadyPlayer().ToString()
		};
	}

	public override void Activate(PlayerMonsterInstance playerMonster)
	{
		int frequency = this._frequency;
		if (this._powerType == 1)
		{
			frequency = this.GetNumActiveSkillReadyPlayer() + 1;
		}
		else if (this._maxFrequency != -1)
		{
			// The bound is _maxFrequency + 1 because Range excludes its upper bound, as the
			// Range(0, Count) list indexing in this code relies on. So _frequency 1 with
			// _maxFrequency 3 draws 1, 2 or 3.
			frequency = RandLib.Range(this._frequency, this._maxFrequency + 1);
		}
		AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill), true, false);
		SkillInstance.lab.AddStatus(new ExtraAttackStatus(playerMonster, this._iconIndex, this._numOfTurn, frequency, this._id, this._elements, this._races, this._myselfOnly, this._skillOutcome, this._isForceExtraFullAttack, this._powerType, this._grouping, this._skillCondition), true);
	}

	public readonly SkillOutcome _skillOutcome;

	public readonly bool _isForceExtraFullAttack;

	public readonly SkillCondition _skillCondition;

	private int GetNumActiveSkillReadyPlayer()
	{
		int readyMonsterCount = 0;
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			// Counts monsters, not skills: the break stops after the first ready slot, so a
			// monster with two skills at cooldown 0 adds only 1. The cooldown array is indexed by
			// override skill slot, so it needs at least as many entries as overrideActiveSkills.
			for (int j = 0; j < Labyrinth.LevelPlayerMonster[i].overrideActiveSkills.Length; j++)
			{
				if (Labyrinth.LevelPlayerMonster[i].mData.overrideActiveSkillCD[j] == 0)
				{
					readyMonsterCount++;
					break;
				}
			}
		}
		return readyMonsterCount;
	}

	private OBDEZA.MIntParam _e_maxFrequency = new OBDEZA.MIntParam();

	private int _frequency;

	private int[] _elements;

	private int[] _races;

	private IconIndex _iconIndex;

	private bool _myselfOnly;

	private OBDEZA.MIntParam _e_powerType = new OBDEZA.MIntParam();
}
