using System;
using System.Collections.Generic;

/// <summary>
/// A status on one puzzle gem (freeze, fossil, race, weaken ...). Activate puts it on a gem and
/// runs _Activate; DeActivate runs _DeActivate and takes it off. Conditions added with
/// AddDeActivateCondition are checked at the end of each whole round (or, with
/// AddDeActivateConditionStartDropGem, when gems start to drop) and end the status when one is met.
/// _index is the slot of the icon the status appends to its gem.
/// </summary>
public class GemStatus
{
	public PuzzleGem puzzleGem;
	/// <summary>The player monster whose skill added the status (null for enemies).</summary>
	public PlayerMonsterInstance cyf;
	/// <summary>The enemy whose attribute added the status (null for skills).</summary>
	public EnemyInstance cyg;

	protected int _index;
	protected bool _isActivated;
	public bool isDeactive;

	private List<Func<bool>> _deActivateConditions = new List<Func<bool>>();
	private List<Func<bool>> _deActivateConditionsStartDropGem = new List<Func<bool>>();
	private bool _subscribedEndWholeRound;
	private bool _subscribedStartDropGem;

	public int index
	{
		get { return _index; }
	}

	public PuzzleGem gem
	{
		get { return puzzleGem; }
	}

	/// <summary>A gem takes a status unless it is blocked from skill changes.</summary>
	public static bool CanAddStatus(PuzzleGem gem, GemStatus status)
	{
		if (gem == null || status == null)
		{
			return false;
		}
		return gem.cannotBeChangedBySkill == null || gem.cannotBeChangedBySkill.isFalse;
	}

	/// <summary>A copy with the same settings, not on any gem yet.</summary>
	public GemStatus MyClone()
	{
		GemStatus clone = (GemStatus)MemberwiseClone();
		clone.puzzleGem = null;
		clone._isActivated = false;
		clone.isDeactive = false;
		clone._subscribedEndWholeRound = false;
		clone._subscribedStartDropGem = false;
		// MemberwiseClone shares the lists; a clone starts with none of its own.
		clone._deActivateConditions = new List<Func<bool>>();
		clone._deActivateConditionsStartDropGem = new List<Func<bool>>();
		return clone;
	}

	public void Activate(PuzzleGem gem, PlayerMonsterInstance caster = null, EnemyInstance enemyInstance = null)
	{
		puzzleGem = gem;
		if (caster != null)
		{
			cyf = caster;
		}
		if (enemyInstance != null)
		{
			cyg = enemyInstance;
		}
		if (gem != null && !gem.gemStatus.Contains(this))
		{
			gem.gemStatus.Add(this);
		}
		isDeactive = false;
		_Activate();
	}

	public void DeActivate()
	{
		if (isDeactive)
		{
			return;
		}
		PuzzleGem gem = puzzleGem;
		_DeActivate();
		isDeactive = true;
		if (gem != null)
		{
			gem.OnStatusRemoved(this);
		}
	}

	/// <summary>Whether a remove of the given kind (a skill, the round end ...) may take it off.</summary>
	public virtual bool CanRemove(int type)
	{
		return true;
	}

	protected virtual void _Activate()
	{
		_isActivated = true;
	}

	protected virtual void _DeActivate()
	{
		_isActivated = false;
		_deActivateConditions.Clear();
		_deActivateConditionsStartDropGem.Clear();
		if (_subscribedEndWholeRound)
		{
			SkillInstance.endWholeRoundEvent -= CheckDeActivateConditions;
			_subscribedEndWholeRound = false;
		}
		if (_subscribedStartDropGem)
		{
			SkillInstance.startDropGemEvent -= CheckDeActivateConditionsStartDropGem;
			_subscribedStartDropGem = false;
		}
	}

	protected virtual void _Save(int[] saveArray, ref int saveArrayCounter)
	{
	}

	protected virtual void _Load(int[] saveArray, ref int saveArrayCounter)
	{
		_isActivated = true;
	}

	public void AddDeActivateCondition(Func<bool> condition)
	{
		_deActivateConditions.Add(condition);
		if (!_subscribedEndWholeRound)
		{
			SkillInstance.endWholeRoundEvent += CheckDeActivateConditions;
			_subscribedEndWholeRound = true;
		}
	}

	public void AddDeActivateConditionStartDropGem(Func<bool> condition)
	{
		_deActivateConditionsStartDropGem.Add(condition);
		if (!_subscribedStartDropGem)
		{
			SkillInstance.startDropGemEvent += CheckDeActivateConditionsStartDropGem;
			_subscribedStartDropGem = true;
		}
	}

	private void CheckDeActivateConditions()
	{
		if (AnyMet(_deActivateConditions))
		{
			DeActivate();
		}
	}

	private void CheckDeActivateConditionsStartDropGem()
	{
		if (AnyMet(_deActivateConditionsStartDropGem))
		{
			DeActivate();
		}
	}

	private static bool AnyMet(List<Func<bool>> conditions)
	{
		for (int i = 0; i < conditions.Count; i++)
		{
			if (conditions[i] != null && conditions[i]())
			{
				return true;
			}
		}
		return false;
	}
}
