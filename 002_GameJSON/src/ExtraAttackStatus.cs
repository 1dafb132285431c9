/*
 * Status that, while active, gives extra attack entries to its owner alone or to party monsters
 * whose element or race is listed. Activate marks each qualifying monster's haveExtraAttack with
 * this status, appends _frequency ExtraAttackData entries, then activates the optional outcome and
 * condition. DeActivate undoes the same steps. Save writes a flat int record and the second
 * constructor reads it back. The outcome and condition are not saved but copied from the skill
 * definition rebuilt by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExtraAttackStatus : PlayerStatus
{
	public ExtraAttackStatus(PlayerMonsterInstance playerMonsterInstance, IconIndex iconIndex, int numOfTurn, int frequency, int id, int[] elements = null, int[] races = null, bool myselfOnly = false, SkillOutcome skillOutcome = null, bool isForceExtraFullAttack = false, int powerType = -1, int[] grouping = null, SkillCondition skillCondition = null)
	{
		this._playerMonsterInstance = playerMonsterInstance;
		this.turnLeft = numOfTurn;
		this._elements = elements;
		this._races = races;
		this._iconIndex = iconIndex;
		this._frequency = frequency;
		this.id = id;
		this._iconIndex = iconIndex;
		// Null races or elements become empty arrays, so that Array.IndexOf in Activate and the
		// Length reads in Save work.
		if (races != null)
		{
			this._races = races;
		}
		else
		{
			this._races = new int[0];
		}
		if (elements != null)
		{
			this._elements = elements;
		}
		else
		{
			this._elements = new int[0];
		}
		this._myselfOnly = myselfOnly;
		this._skillOutcome = skillOutcome;
		this._isForceExtraFullAttack = isForceExtraFullAttack;
		this._powerType = powerType;
		if (grouping == null || grouping.Length == 0)
		{
			this.grouping = new int[]
			{
				88
			};
		}
		else
		{
			this.grouping = grouping;
		}
		this._skillCondition = skillCondition;
	}

	public ExtraAttackStatus(int[] saveArray, ref int saveArrayCounter)
	{
		// The owner is looked up by its saved arrayIndex, so LevelPlayerMonster must already be
		// filled. Reading starts at the owner index, so the caller must already have consumed the
		// leading 68 that Save writes.
		this._playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
		this.turnLeft = saveArray[saveArrayCounter++];
		this.id = saveArray[saveArrayCounter++];
		this._frequency = saveArray[saveArrayCounter++];
		// Lengths come before contents, so the arrays are sized here and filled below, races first
		// and then elements, mirroring Save.
		this._races = new int[saveArray[saveArrayCounter++]];
		this._elements = new int[saveArray[saveArrayCounter++]];
		this._iconIndex = (IconIndex)saveArray[saveArrayCounter++];
		this._myselfOnly = ((saveArray[saveArrayCounter++] == 1) ? true : false);
		if (this._races.Length > 0)
		{
			for (int i = 0; i < this._races.Length; i++)
			{
				this._races[i] = saveArray[saveArrayCounter++];
			}
		}
		if (this._elements.Length > 0)
		{
			for (int j = 0; j < this._elements.Length; j++)
			{
				this._elements[j] = saveArray[saveArrayCounter++];
			}
		}
		this._isForceExtraFullAttack = ((saveArray[saveArrayCounter++] == 1) ? true : false);
		this._powerType = saveArray[saveArrayCounter++];
		int groupingCount = saveArray[saveArrayCounter++];
		this.grouping = new int[groupingCount];
		for (int k = 0; k < groupingCount; k++)
		{
			this.grouping[k] = saveArray[saveArrayCounter++];
		}
		// The outcome and condition come from a fresh skill built by id. If that id does not yield
		// an ExtraAttackAS, both stay null.
		ActiveSkill skill = ActiveSkill.SkillInit(this.id);
		if (skill is ExtraAttackAS)
		{
			this._skillOutcome = ((ExtraAttackAS)skill)._skillOutcome;
			this._skillCondition = ((ExtraAttackAS)skill)._skillCondition;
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

	public override void Activate()
	{
		base.iconIndex = this._iconIndex;
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			// The races test is inside the myselfOnly branch, so when myselfOnly is set only the
			// owner receives extra attacks.
			if ((this._myselfOnly && this._playerMonsterInstance == Labyrinth.LevelPlayerMonster[i]) || (!this._myselfOnly && (Array.IndexOf<int>(this._elements, Labyrinth.LevelPlayerMonster[i].mData.mElement) != -1 || Array.IndexOf<int>(this._races, Labyrinth.LevelPlayerMonster[i].mData.race) != -1)))
			{
				Labyrinth.LevelPlayerMonster[i].haveExtraAttack.SetTrue(this);
				// Adds _frequency identical entries, so frequency 2 with two qualifying monsters
				// adds four entries in all.
				for (int j = 0; j < this._frequency; j++)
				{
					Labyrinth.LevelPlayerMonster[i].extraAttackElement.Add(new ExtraAttackData(Labyrinth.LevelPlayerMonster[i].mData.mElement, 1f, true, this._isForceExtraFullAttack, this._powerType));
				}
			}
		}
		if (this._skillOutcome != null)
		{
			this._skillOutcome.Activate(null, this._playerMonsterInstance, false);
		}
		SkillCondition skillCondition = this._skillCondition;
		if (skillCondition != null)
		{
			skillCondition.Activate(this._playerMonsterInstance);
		}
	}

	public override void DeActivate()
	{
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			// Entries are removed only from monsters for which SetFalse(this) returns true.
			if (Labyrinth.LevelPlayerMonster[i].haveExtraAttack.SetFalse(this))
			{
				for (int j = 0; j < this._frequency; j++)
				{
					// List.Remove matches by Equals, so these arguments must equal the ones
					// Activate used. Each call removes one entry.
					Labyrinth.LevelPlayerMonster[i].extraAttackElement.Remove(new ExtraAttackData(Labyrinth.LevelPlayerMonster[i].mData.mElement, 1f, true, this._isForceExtraFullAttack, this._powerType));
				}
			}
		}
		if (this._skillOutcome != null)
		{
			this._skillOutcome.DeActivate();
		}
		SkillCondition skillCondition = this._skillCondition;
		if (skillCondition != null)
		{
			skillCondition.DeActivate();
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// Record layout: 68, owner index, turnLeft, id, frequency, race count, element count,
		// icon, myselfOnly, races, elements, force flag, power type, grouping count, grouping.
		// With 2 races, 1 element and grouping {88} this is 16 ints, 15 of them read by the load
		// constructor.
		saveArray[saveArrayCounter++] = 68;
		saveArray[saveArrayCounter++] = this._playerMonsterInstance.arrayIndex;
		saveArray[saveArrayCounter++] = this.turnLeft;
		saveArray[saveArrayCounter++] = this.id;
		saveArray[saveArrayCounter++] = this._frequency;
		saveArray[saveArrayCounter++] = this._races.Length;
		saveArray[saveArrayCounter++] = this._elements.Length;
		saveArray[saveArrayCounter++] = (int)this._iconIndex;
		saveArray[saveArrayCounter++] = ((!this._myselfOnly) ? 0 : 1);
		if (this._races.Length > 0)
		{
			foreach (int race in this._races)
			{
				saveArray[saveArrayCounter++] = race;
			}
		}
		if (this._elements.Length > 0)
		{
			foreach (int element in this._elements)
			{
				saveArray[saveArrayCounter++] = element;
			}
		}
		saveArray[saveArrayCounter++] = ((!this._isForceExtraFullAttack) ? 0 : 1);
		saveArray[saveArrayCounter++] = this._powerType;
		saveArray[saveArrayCounter++] = this.grouping.Length;
		for (int k = 0; k < this.grouping.Length; k++)
		{
			saveArray[saveArrayCounter++] = this.grouping[k];
		}
	}

	private int _comboCount;

	private int _frequency;

	private int[] _elements;

	private int[] _races;

	private IconIndex _iconIndex;

	private bool _myselfOnly;

	private SkillOutcome _skillOutcome;

	private readonly bool _isForceExtraFullAttack;

	private SkillCondition _skillCondition;

	private OBDEZA.MIntParam _e_powerType = new OBDEZA.MIntParam();
}
