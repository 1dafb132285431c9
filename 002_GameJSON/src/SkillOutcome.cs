using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the SO_* outcomes: the effect a skill, status or enemy attribute switches on. Activate
/// stores who switched it on (caster monster, enemy, enemy attribute) and the condition that must
/// hold for the effect to work, then runs the subclass's _Activate once; DeActivate runs
/// _DeActivate once. _isValidDelegate tells the subclass's handlers whether the condition holds.
/// </summary>
public abstract class SkillOutcome
{
	/// <summary>Events raised by outcomes and heard by other skills (AddEvent/CallEvent).</summary>
	public enum EventID
	{
		SO_ChanceToResetCDImmediately = 0,
	}

	static readonly Dictionary<EventID, Action<object>> events = new Dictionary<EventID, Action<object>>();

	public static void AddEvent(Action<object> handler, EventID id)
	{
		Action<object> existing;
		events.TryGetValue(id, out existing);
		events[id] = existing + handler;
	}

	protected bool isActivated;
	/// <summary>The monster whose skill switched the outcome on (null for enemy-side outcomes).</summary>
	public PlayerMonsterInstance _caster;
	/// <summary>The enemy whose attribute switched the outcome on (null for player-side outcomes).</summary>
	public EnemyInstance _enemyInstance;
	/// <summary>The enemy attribute that switched the outcome on, if any.</summary>
	protected EnemyAttribute _skillStateEA;
	/// <summary>The condition given to Activate; the outcome works only while it holds.</summary>
	protected SkillCondition _skillStateSO;
	/// <summary>True when a passive (leader) skill switched the outcome on.</summary>
	protected bool _isPassiveSkill;
	/// <summary>Whether Activate shows the face hint on the caster.</summary>
	protected bool _isDisplayPlayerFaceHint;
	/// <summary>The status that holds the outcome for a number of turns, when one does.</summary>
	public object turnStatus;
	/// <summary>
	/// True while the condition given to Activate holds (always, with no condition).
	/// </summary>
	protected BoolDelegate _isValidDelegate = AlwaysValid;

	static bool AlwaysValid()
	{
		return true;
	}

	/// <summary>Same as _skillStateSO.</summary>
	protected SkillCondition dqy { get { return _skillStateSO; } }
	/// <summary>Same as _skillStateSO.</summary>
	protected SkillCondition _condition { get { return _skillStateSO; } }
	/// <summary>Same as _skillStateEA.</summary>
	protected EnemyAttribute dqx { get { return _skillStateEA; } }

	protected SkillOutcome()
	{
	}

	public bool GetIsActivated()
	{
		return isActivated;
	}

	public void SetIsDisplayPlayerFaceHint(bool display)
	{
		_isDisplayPlayerFaceHint = display;
	}

	public void Activate()
	{
		_Start(null, null, null, null, false);
	}

	public void Activate(EnemyInstance enemyInstance)
	{
		_Start(null, null, enemyInstance, null, false);
	}

	public void Activate(SkillCondition skillCondition, PlayerMonsterInstance caster = null)
	{
		_Start(skillCondition, caster, null, null, false);
	}

	public void Activate(SkillCondition skillCondition, PlayerMonsterInstance caster, bool isPassiveSkill)
	{
		_Start(skillCondition, caster, null, null, isPassiveSkill);
	}

	public void Activate(SkillCondition skillCondition, EnemyInstance enemyInstance, EnemyAttribute enemyAttribute = null)
	{
		_Start(skillCondition, null, enemyInstance, enemyAttribute, false);
	}

	public void Activate(SkillCondition skillCondition, PlayerMonsterInstance caster, EnemyInstance enemyInstance, EnemyAttribute enemyAttribute)
	{
		_Start(skillCondition, caster, enemyInstance, enemyAttribute, false);
	}

	void _Start(SkillCondition skillCondition, PlayerMonsterInstance caster, EnemyInstance enemyInstance, EnemyAttribute enemyAttribute, bool isPassiveSkill)
	{
		// A repeated Activate while active changes nothing: the outcome keeps its first owner.
		if (isActivated)
		{
			return;
		}
		_caster = caster;
		if (enemyInstance != null)
		{
			_enemyInstance = enemyInstance;
		}
		_skillStateEA = enemyAttribute;
		_isPassiveSkill = isPassiveSkill;
		_skillStateSO = skillCondition;
		if (skillCondition != null)
		{
			if (caster != null && enemyInstance != null)
			{
				skillCondition.Activate(caster, enemyInstance);
			}
			else if (caster != null)
			{
				skillCondition.Activate(caster);
			}
			else if (enemyInstance != null)
			{
				skillCondition.Activate(enemyInstance);
			}
			else
			{
				skillCondition.Activate(0);
			}
			_isValidDelegate = skillCondition.IsValid;
		}
		else
		{
			_isValidDelegate = AlwaysValid;
		}
		isActivated = true;
		_Activate();
		if (_isDisplayPlayerFaceHint)
		{
			DisplayPlayerFaceHint();
		}
	}

	public void DeActivate()
	{
		if (!isActivated)
		{
			return;
		}
		isActivated = false;
		_DeActivate();
		if (_isDisplayPlayerFaceHint)
		{
			UnDisplayPlayerFaceHint();
		}
		if (_skillStateSO != null)
		{
			_skillStateSO.DeActivate();
		}
	}

	/// <summary>
	/// Runs _DeActivate even when the outcome is not marked active (the owner is going away and
	/// every hook must be gone).
	/// </summary>
	public void ForceDeActivate()
	{
		if (isActivated)
		{
			DeActivate();
			return;
		}
		_DeActivate();
	}

	protected virtual void _Activate()
	{
	}

	protected virtual void _DeActivate()
	{
	}

	public virtual bool CheckCanUse()
	{
		return true;
	}

	/// <summary>
	/// A fresh, not yet activated copy with the same settings.
	/// </summary>
	public virtual SkillOutcome Clone()
	{
		SkillOutcome copy = (SkillOutcome)MemberwiseClone();
		copy.isActivated = false;
		copy._caster = null;
		copy._enemyInstance = null;
		copy._skillStateEA = null;
		copy._skillStateSO = null;
		copy._isValidDelegate = AlwaysValid;
		return copy;
	}

	/// <summary>
	/// Default writes nothing; an override advances saveArrayCounter by exactly what it writes and
	/// Load reads the same slots back.
	/// </summary>
	public virtual void Save(int[] saveArray, ref int saveArrayCounter)
	{
	}

	public virtual void Load(int[] saveArray, ref int saveArrayCounter)
	{
	}

	protected void DisplayPlayerFaceHint()
	{
		SkillInstance.DisplayPlayerFaceHint(_caster, this);
	}

	protected void UnDisplayPlayerFaceHint()
	{
		SkillInstance.UnDisplayPlayerFaceHint(_caster, this);
	}

	#region engine object helpers (the outcomes create and remove effect objects)
	protected static UnityEngine.Object Instantiate(UnityEngine.Object original)
	{
		return UnityEngine.Object.Instantiate(original);
	}

	protected static UnityEngine.Object Instantiate(UnityEngine.Object original, Vector3 position, Quaternion rotation)
	{
		return UnityEngine.Object.Instantiate(original, position, rotation);
	}

	protected static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : UnityEngine.Object
	{
		return UnityEngine.Object.Instantiate<T>(original, position, rotation);
	}

	protected static void Destroy(UnityEngine.Object obj, float t)
	{
		UnityEngine.Object.Destroy(obj, t);
	}
	#endregion
}
