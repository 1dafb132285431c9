/*
 * Base for skill conditions that skill code checks through IsValid, plus two concrete conditions.
 * Each Activate overload stores the owner, then runs _PreActivate and _Activate only on the first
 * call; DeActivate undoes this through _PreDeActivate and _DeActivate. The face-hint helpers
 * subscribe to static SkillInstance events. They show the owner's face hint whenever the condition
 * holds and hide it at the end of a whole round.
 */
using UnityEngine;
using OBDEZA;
public abstract class SkillCondition
{
	public int type;
	public bool haveConditionUpdatedEvent;
	/// <summary>
	/// The hint type is held in an MIntParam, and every read or write of _hintType goes through its
	/// Value.
	/// </summary>
	MIntParam _e_hintType = new MIntParam();
	protected int _hintType
	{
		get
		{
			return _e_hintType.Value;
		}
		set
		{
			_e_hintType.Value = value;
		}
	}
	public PlayerMonsterInstance playerMonsterInstance;
	public EnemyInstance enemyInstance;
	public bool _displayPlayerFaceHint;
	public bool _isCountForCoopMode;
	
	/// <summary>
	/// Both accessors forward to virtual hooks that do nothing here, so subscribing has no effect
	/// unless a subclass overrides them.
	/// </summary>
	public event VoidDelegate conditionUpdatedEvent
	{
		add
		{
			AddToConditionUpdateEvent(value);
		}
		
		remove
		{
			RemoveToConditionUpdateEvent(value);
		}
	}

	/// <summary>
	/// This guard only blocks re-running the activation hooks. Each Activate call still overwrites
	/// the owner fields, even when the condition is already active.
	/// </summary>
	bool isActivated = false;

	public void Activate(PlayerMonsterInstance pMI)
	{
		playerMonsterInstance = pMI;
		if (isActivated == false)
		{
			_PreActivate();
			_Activate();
			isActivated = true;
		}
	}

	public void Activate(EnemyInstance ei)
	{
		enemyInstance = ei;		
		if (isActivated == false)
		{
			_PreActivate();
			_Activate();
			isActivated = true;
		}
	}

	public void Activate(PlayerMonsterInstance pMI, EnemyInstance ei)
	{
		playerMonsterInstance = pMI;		
		enemyInstance = ei;		
		if (isActivated == false)
		{
			_PreActivate();
			_Activate();
			isActivated = true;
		}
	}

	/// <summary>
	/// The argument is ignored. This overload clears the player owner and leaves enemyInstance as
	/// it was.
	/// </summary>
	public void Activate(int dummy)
	{		
		playerMonsterInstance = null;
		if (isActivated == false)
		{
			_PreActivate();
			_Activate();
			isActivated = true;
		}
	}

	/// <summary>
	/// Does nothing when the condition is not active.
	/// </summary>
	public void DeActivate()
	{
		if (isActivated == true)
		{
			_PreDeActivate();
			_DeActivate();
			isActivated = false;
		}
	}

	protected virtual void _PreActivate(){}
	protected virtual void _PreDeActivate(){}

	protected virtual void AddToConditionUpdateEvent(VoidDelegate del)
	{
	}

	protected virtual void RemoveToConditionUpdateEvent(VoidDelegate del)
	{
	}

	protected abstract void _Activate();
	protected abstract void _DeActivate();

	public abstract bool IsValid();

	public virtual int GetInt()
	{
		return 0;
	}

	public virtual void Save(int[] saveArray, ref int saveArrayCounter)
	{

	}
	public virtual void Load(int[] saveArray, ref int saveArrayCounter)
	{

	}

	/// <summary>
	/// MemberwiseClone makes a shallow copy. Reference fields such as the hint MIntParam are shared
	/// with the original, and isActivated is copied, so a clone of an active condition starts out
	/// active.
	/// </summary>
	public SkillCondition Clone()
	{
		return (SkillCondition)this.MemberwiseClone();
	}


	/// <summary>
	/// The signature has to match eatComboEvent, but all the arguments are ignored; only IsValid
	/// decides.
	/// </summary>
	void EatComboFuncForFaceHint(int numEaten,
							   int numEatenLv2,
							   int element,
							   Vector3 pos,
							   PuzzleGem[] eatenGem,
							   ref float percent,
							   ref float additonalPercentToMagnitude)
	{
		if (IsValid())
		{
			DisplayPlayerFaceHint();
		}
	}

	void FirstGemMoveDownFunc()
	{
		if (IsValid())
		{
			DisplayPlayerFaceHint();
		}
	}

	/// <summary>
	/// Hides the hint whether or not the condition still holds.
	/// </summary>
	void EndWholeRoundFuncForFaceHint()
	{
		UnDisplayPlayerFaceHint();
	}

	protected void DisplayPlayerFaceHint()
	{
		if (playerMonsterInstance != null)
		{
			SkillInstance.DisplayPlayerFaceHint(playerMonsterInstance, null);
		}
	}

	protected void UnDisplayPlayerFaceHint()
	{
		if (playerMonsterInstance != null)
		{
			SkillInstance.UnDisplayPlayerFaceHint(playerMonsterInstance, null);
		}
	}

	/// <summary>
	/// A hint type of 1 shows the hint before new gems move down; any other value shows it when a
	/// combo is eaten.
	/// </summary>
	protected void InitFaceHintEvent()
	{
		SkillInstance.endWholeRoundEvent += EndWholeRoundFuncForFaceHint;
		switch (_hintType)
		{		
			default:
			    SkillInstance.eatComboEvent += EatComboFuncForFaceHint;
				break;		
     		case 1:
				SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
				break;
		}
	}

	/// <summary>
	/// Removes all three handlers whatever the hint type, since removing a handler that was never
	/// added leaves a C# event unchanged.
	/// </summary>
	protected void RemoveFaceHintEvent()
	{
		UnDisplayPlayerFaceHint();
		SkillInstance.eatComboEvent -= EatComboFuncForFaceHint;

		SkillInstance.endWholeRoundEvent -= EndWholeRoundFuncForFaceHint;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
	}
}

public class SC_IsFeverFullyCharged: SkillCondition
{
	bool _reverse;

	public SC_IsFeverFullyCharged(bool reverse = false)
	{
		_reverse = reverse;
	}

	protected override void _Activate()
	{
	}
	
	protected override void _DeActivate()
	{
	}

	public override bool IsValid()
	{
		// With reverse set, the whole test is negated, so a missing MiniGame_FloorAttribute
		// instance yields true.
		return _reverse ? !(MiniGame_FloorAttribute.instance != null &&
			MiniGame_FloorAttribute.instance.currentButtonState == MiniGame_FloorAttribute.ButtonState.ReadyButCannotClick) :
			MiniGame_FloorAttribute.instance != null &&
				MiniGame_FloorAttribute.instance.currentButtonState == MiniGame_FloorAttribute.ButtonState.ReadyButCannotClick;
	}
}

public class SC_AnyEnemeyHasStatusOfId: SkillCondition
{
	int[]_ids;
	bool _battleZoneEnded;

	public SC_AnyEnemeyHasStatusOfId(int[] ids)
	{
		_ids = ids;
	}
	
	protected override void _Activate()
	{
		// While restoring, the flag is not reset, so it keeps its existing value.
		if (RestoreGameplay.isRestoring == false)
		{
			_battleZoneEnded = false;
		}

		SkillInstance.endBattleZoneEvent += EndBattleZoneFunc;
	}
	
	protected override void _DeActivate()
	{
		SkillInstance.endBattleZoneEvent -= EndBattleZoneFunc;
	}

	/// <summary>
	/// skipEnd is left unchanged. The flag stays true until a later Activate that is not part of a
	/// restore, because DeActivate does not clear it.
	/// </summary>
	void EndBattleZoneFunc(ref bool skipEnd)
	{
		_battleZoneEnded = true;
	}
	
	/// <summary>
	/// Returns true at the first live enemy holding a status with turnLeft above 0 whose id is in
	/// _ids. For example, with ids {3,7}, a status of id 7 with turnLeft 1 counts, but the same
	/// status with turnLeft 0 does not.
	/// </summary>
	public override bool IsValid()
	{
		if (_battleZoneEnded)
		{
			return false;
		}
		for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
		{
			if (Labyrinth.BattleZoneEnemy[i] != null &&
				Labyrinth.BattleZoneEnemy[i].waitingToDie == false &&
				Labyrinth.BattleZoneEnemy[i].isDead == false &&
				Labyrinth.BattleZoneEnemy[i].myStatus != null)
			{
				for (int j = 0; j < Labyrinth.BattleZoneEnemy[i].myStatus.Length; j++)
				{
					if (Labyrinth.BattleZoneEnemy[i].isDead == false &&
						Labyrinth.BattleZoneEnemy[i].myStatus[j] != null &&
						Labyrinth.BattleZoneEnemy[i].myStatus[j].turnLeft > 0 &&
						Extensions.Contains(_ids, Labyrinth.BattleZoneEnemy[i].myStatus[j].id))
					{
						return true;
					}
				}
			}
		}
		return false;
	}
}
