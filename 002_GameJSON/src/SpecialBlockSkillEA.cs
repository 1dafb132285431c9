/*
 * Chains every player monster at battle start so none can use active skills. Each lock counts down
 * one round for every round in which the player reaches _unLockCombo combos before new gems fall.
 * Until this enemy's first attack, damage to enemies is zeroed while any monster is locked, and
 * locked monsters lose their mAimPower. On that first attack, all chains break and a poison is
 * applied whose strength is chosen from _posionPercent by the chain rounds left. Activate sizes
 * the per-monster arrays and subscribes the handlers; DeActivate and ForceDeActivate unsubscribe
 * them, and Save/Load keep the per-monster state keyed by uniqueID.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class SpecialBlockSkillEA : EnemyAttribute
{
    /// <summary>
    /// Loaded each time an instance is constructed; DelayEffect clones these prefabs.
    /// </summary>
    private GameObject chainEffect_GO = Resources.Load("ChainBigGroup") as GameObject;
	private GameObject chainObject_GO = Resources.Load("Chain") as GameObject;

	private EnemyInstance _enemyInstance;
	private ChainEffect2[] chainEffect;
	/// <summary>
	/// Rounds left before each monster's lock breaks, indexed like Labyrinth.LevelPlayerMonster; 0
	/// means the monster is not counting down.
	/// </summary>
	private int[] blockedSkillRoundCounter;
	private int _restChianCount;
	private bool lockSkill;
	private bool isNotFirstTime;

	private int round;
	private int _unLockCombo;
	private int _comboCount;
	/// <summary>
	/// Shared by all instances, so two enemies in the same battle never lock the same monster;
	/// thisEnemyLock marks which locks this instance owns.
	/// </summary>
	private static bool[] hadLock;
	private static Labyrinth hadLockBattle;
	private bool[] thisEnemyLock;
	private float[] _posionPercent;
	private bool _enemyFirstAttacked;
	/// <summary>
	/// True from the end of a round until the first new-gem drop; combos are counted only in that
	/// window.
	/// </summary>
	private bool duringFirstDetect;

	private GameObject hpEffectGO;
	private PoisonEAStatus poisonStatus;

	//round = 第幾回合解除
	public SpecialBlockSkillEA(int round, float[] posionPercent, int unLockCombo)
	{
		this.round = round;
		_unLockCombo = unLockCombo;
		_posionPercent = posionPercent;
		enemyAttributeType = EnemyAttributeType.blockPlayerActiveSKill;
	}

	public bool HaveChainActive()
	{
		for (var i = 0; i < chainEffect.Length; i++)
		{
			if (chainEffect[i] != null)
			{
				return true;
			}
		}
		return false;
	}

	public override void Activate(EnemyInstance enemyInstance)
	{
		lockSkill = true;
		_enemyInstance = enemyInstance;
		isNotFirstTime = false;


		duringFirstDetect = true;

		_enemyInstance.DisplayBossIcon(IconIndex.ICON161); 
		
		_enemyInstance.dieEvent += DeActivate;
		SkillInstance.exitGameplayEvent += DeActivate;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent += CheckDie;

		chainEffect = new ChainEffect2[Labyrinth.LevelPlayerMonster.Count];
		blockedSkillRoundCounter = new int[Labyrinth.LevelPlayerMonster.Count];
		// Rebuilt only for a new battle or a changed monster count; otherwise locks set by another
		// instance stay visible.
		if (hadLock == null || hadLock.Length != Labyrinth.LevelPlayerMonster.Count || hadLockBattle != Labyrinth.instance)
			hadLock = new bool[Labyrinth.LevelPlayerMonster.Count];
		hadLockBattle = Labyrinth.instance;
		thisEnemyLock = new bool[Labyrinth.LevelPlayerMonster.Count];
		SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
		SkillInstance.separateEnemyAttackEvent += EnemyAttackFunc;
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRound;
        SkillInstance.alterToEnemyDamageAfterDefenceEvent += AlterToEnemyDamageAfterDefenceFunc;

		// The else pairs with the inner if, so when useNewEnemy is false neither branch runs and
		// Load decides. With lockActiveSkill blocked, nothing is locked, and _enemyFirstAttacked
		// is set so the first-attack poison and the damage zeroing never trigger.
		if(RestoreGameplay.useNewEnemy)
            if (!HaveBlockedThisType(EnemyAttributeType.lockActiveSkill))
            {
                EnterBattleZoneFunc();
                isNotFirstTime = true;
            }
			else
			{
				_enemyFirstAttacked = true;
				isNotFirstTime = true;
            }
    }

	private void CheckDie(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool isTesting = false, int attackType = -1)
    {
	    // Once a hit would kill this enemy, lockSkill turns off so Block adds no new locks;
	    // isTesting hits are ignored.
	    if (_enemyInstance == enemyInstance && damage >= _enemyInstance.mData.mCurrentHP && !isTesting)
	    {
		    lockSkill = false;
	    }
    }

	private void EnterBattleZoneFunc()
    {
	    for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
	    {
		    Block(i);
	    }
	    SkillInstance.enterBattleZoneEvent -= EnterBattleZoneFunc;
    }

	public void DeActivate(EnemyInstance enemyInstance = null)
	{
		// An enemy that has an evolution keeps its lock and all its subscriptions through this
		// death.
		if (_enemyInstance.mData.haveEvolution)
		{
			lockSkill = true;
			return;
		}

		SkillInstance.separateEnemyAttackEvent -= EnemyAttackFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRound;
        SkillInstance.eatComboEvent -= EatComboFunc;
		SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= CheckDie;
		SkillInstance.exitGameplayEvent -= DeActivate;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;

		// While monsters merge, the chains are only hidden after 0.5 s, and skill use is not
		// restored here.
		if (!RestoreGameplay.isMergingMonster)
			for (var i = 0; i < chainEffect.Length; i++)
			{
				UnBlock(i);
			}
		else
			for (var i = 0; i < chainEffect.Length; i++)
			{
				CoroutineControl.instance.StartCoroutine(SetChainActive(chainEffect[i]));
			}

		// Poison exists only if chains were left when the enemy first attacked.
		if(_restChianCount > 0)
			PosionDeActive();
	}

	private IEnumerator SetChainActive(ChainEffect2 chain)
	{
	    yield return new WaitForSeconds(0.5f);
	    // Checked after the wait because the chain may have been destroyed in the meantime.
	    if (chain != null)
	        chain.gameObject.SetActive(false);
	}

	public void AllUnblock(PlayerMonsterInstance[] specificMonsters = null)
    {
	    for (var i = 0; i < chainEffect.Length; i++)
	    {
		    if (chainEffect[i] != null)
		    {
			    if (specificMonsters == null || specificMonsters.Contains(chainEffect[i].PlayermonsterInstance))
			    {
				    // Zeroed so that FirstGemMoveDownFunc no longer counts this monster down.
				    blockedSkillRoundCounter[i] = 0;
				    UnBlock(i);
			    }
		    }
	    }
    }

	public override void ForceDeActivate()
	{
		SkillInstance.separateEnemyAttackEvent -= EnemyAttackFunc;
		SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
		SkillInstance.endWholeRoundEvent -= EndWholeRound;
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= CheckDie;
		SkillInstance.exitGameplayEvent -= DeActivate;
		SkillInstance.alterToEnemyDamageAfterDefenceEvent -= AlterToEnemyDamageAfterDefenceFunc;
		_enemyInstance.dieEvent -= DeActivate;

		for (int i = 0; i < chainEffect.Length; i++)
		{
			UnBlock(i);
		}

		// Save writes this flag, so a later Load runs ForceDeActivate again.
		isDeActivated = true;
		_enemyInstance.UnDisplayBossIcon(IconIndex.NONE);

		if (_restChianCount > 0)
			PosionDeActive();
    }

	private void EnemyAttackFunc(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTimeAfterAttack, ref float overrideDamage, ref float additionalSeparateTimeBeforeAttack)
	{
		if (!_enemyFirstAttacked && enemyInstance == _enemyInstance)
		{
			_enemyFirstAttacked = true;
			// Only monster 0's counter is read. For example, round 3 after one counted round gives
			// 2; a monster this enemy never locked gives 0, which skips the poison.
			_restChianCount = blockedSkillRoundCounter[0];
			// All chains are broken before poisoning, so the poison takes the lock's place.
			AllUnblock();
			PosionActive();
		}
    }

	private void PosionActive()
	{
		if (_restChianCount > 0)
		{
			// The effect sits at the HP recover effect's x/y and 0.1 in front of the HP bar in z,
			// and is then parented to the bar.
			hpEffectGO = (GameObject)Object.Instantiate(Resources.Load("BossPoisonHPEffect"), 
				new Vector3(
					Labyrinth.instance.HPRecoverEffect.transform.position.x,
					Labyrinth.instance.HPRecoverEffect.transform.position.y,
					Labyrinth.newHPBarT.position.z - 0.1f)
				, Quaternion.identity);
			hpEffectGO.transform.parent = Labyrinth.newHPBarT;
			// With no UnKnown-slot bad status yet, a new poison uses
			// _posionPercent[_restChianCount - 1]; for example, 2 chains left picks index 1.
			// Otherwise this enemy is attached to the existing status as enemyInstance2.
			if (!PlayerData.HaveBadStatus(PlayerMonsterInstance.Attribute.UnKnown))
			{
				Labyrinth.instance.AddStatusBad(new PoisonEAStatus(999999, PlayerMonsterInstance.Attribute.UnKnown, _enemyInstance,
					_posionPercent[_restChianCount - 1], hpEffectGO, true, false));
			}
			else
			{
				((PoisonEAStatus)PlayerData.GetBadStatus(PlayerMonsterInstance.Attribute.UnKnown)).enemyInstance2 = _enemyInstance;
			}
			poisonStatus = (PoisonEAStatus)PlayerData.GetBadStatus(PlayerMonsterInstance.Attribute.UnKnown);
		}
	}

	private void PosionDeActive()
	{
		if (poisonStatus == null)
			return;
		// Detaches this enemy from whichever slot holds it. All bad statuses are cleared only when
		// neither slot still holds an enemy.
		if (poisonStatus.enemyInstance2 == _enemyInstance)
		{
			poisonStatus.enemyInstance2 = null;
		}
		else if (poisonStatus._enemyInstance == _enemyInstance)
		{
			poisonStatus._enemyInstance = null;
		}
		if (poisonStatus.enemyInstance2 == null && poisonStatus._enemyInstance == null)
			Labyrinth.DeActivateAllBadStatus();
	}

    private void EndWholeRound()
    {
        // Reset each whole round, so the combo threshold must be met within a single round.
        _comboCount = 0;
		duringFirstDetect = true;
    }

    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem,
        ref float percent, ref float additonalPercentToMagnitude)
    {
	    if (duringFirstDetect)
	    {
		    _comboCount++;
	    }
    }

    private void FirstGemMoveDownFunc()
	{
		// Each qualifying round lowers every positive counter once: a remaining count removes the
		// matching chain link, and reaching 0 unblocks. For example, with round 3 and unLockCombo
		// 5, a 5-combo round goes from 3 to 2 and calls UnLockChain(2).
		if (duringFirstDetect && _comboCount >= _unLockCombo)
		{
			for (int i = 0; i < blockedSkillRoundCounter.Length; i++)
			{
				if (blockedSkillRoundCounter[i] > 0)
				{
					blockedSkillRoundCounter[i]--;
					if (blockedSkillRoundCounter[i] != 0)
					{
						chainEffect[i].UnLockChain(blockedSkillRoundCounter[i]);
					}
					if (blockedSkillRoundCounter[i] <= 0)
					{
						UnBlock(i);
					}
				}
			}
		}
		// Closing the window at the first drop means combos from later falling gems in the same
		// round are not counted.
		duringFirstDetect = false;
	}

	private void PerformPlayerAttackFunc()
	{
		if (_enemyFirstAttacked)
			return;

		for (var i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			// Before the enemy's first attack, any locked monster with mAimPower above 0.1 is
			// reset to 0.
			if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f && Labyrinth.LevelPlayerMonster[i].playerCanUseSkill.isFalse)
			{
				Labyrinth.LevelPlayerMonster[i].mData.mAimPower = 0;
				Labyrinth.LevelPlayerMonster[i].JumpDigital();
			}
		}
	}
	
    private void AlterToEnemyDamageAfterDefenceFunc(PlayerMonsterInstance attacker, ref float damage, ref float oldDamage, int element, EnemyInstance enemyInstance, bool ifYesDoNotDisplayEffect, int attackType)
    {
	    // Zeroes damage to any enemy, not only this one, while some monster's skill is still
	    // locked.
	    if (!_enemyFirstAttacked)
	    {
		    for (var i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		    {
			    if (Labyrinth.LevelPlayerMonster[i].playerCanUseSkill.isFalse)
			    {
				    damage = 0;
				    break;
			    }
		    }
	    }
    }

	private void Block(int index)
	{
		// hadLock stops a second instance from locking a monster that is already locked, and
		// lockSkill is false once this enemy is about to die.
		if (!hadLock[index] && lockSkill)
		{
			blockedSkillRoundCounter[index] = round;

			DelayEffect(index, blockedSkillRoundCounter[index]);

			hadLock[index] = true;

			thisEnemyLock[index] = true;

			Labyrinth.LevelPlayerMonster[index].playerCanUseSkill.SetFalse(this);
		}
	}

	private void BlockFromLoad(int index, bool noAni = false)
	{
		// Skips the hadLock and lockSkill checks because Load has already restored those flags.
		DelayEffect(index, blockedSkillRoundCounter[index], noAni);

		Labyrinth.LevelPlayerMonster[index].playerCanUseSkill.SetFalse(this);
	}

	private void UnBlock(int index)
	{
		if (chainEffect[index] != null)
		{
			chainEffect[index].UnLockEffect();
		}
		// Only the owning instance releases the shared flag and skill use, so another enemy's lock
		// stays in place.
		if (thisEnemyLock[index])
		{
			hadLock[index] = false;
			thisEnemyLock[index] = false;
			Labyrinth.LevelPlayerMonster[index].playerCanUseSkill.SetTrue(this);
		}
	}

	private void DelayEffect(int i, int round, bool noAni = false)
	{
		// Built once per index; later calls reuse the existing chain.
		if (chainEffect[i] == null)
		{
			var chain = Object.Instantiate(chainEffect_GO, Labyrinth.LevelPlayerMonster[i].myT.position, Quaternion.Euler(0, 180, 0));
			chainEffect[i] = chain.GetComponent<ChainEffect2>();
			// One link per remaining round, each placed 0.1 further toward negative world z.
			for (int j = 0; j < round; j++)
			{
				GameObject chainObject = (GameObject)Object.Instantiate(chainObject_GO, Labyrinth.LevelPlayerMonster[i].myT.position - new Vector3(0, 0, 0.1f * j), Quaternion.Euler(0, 180, 0));
				chainObject.transform.parent = chain.transform;
				chain.GetComponent<ChainEffect2>().SetEffectGroup(chainObject.transform, Labyrinth.LevelPlayerMonster[i].mData.widthPortion != 1, Labyrinth.LevelPlayerMonster[i]);
			}
			chainEffect[i].LockEffect();
			// Translate works in local space by default; with the 180-degree Y rotation, +8 local
			// z moves the group 8 toward negative world z, the same offset BlockPlayerSkill uses.
			chain.transform.Translate(0, 0, 8);
			chain.transform.parent = Labyrinth.LevelPlayerMonster[i].myT;

			if (noAni)
			{
				chainEffect[i].DelayEnabledRenderer();
			}
		}
	}

	public override void Save(int[] saveArray, ref int saveArrayCounter)
	{
		// The length word counts 4 values per monster plus round, count and the 4 tail flags; for
		// example, 5 monsters give 26.
		saveArray[saveArrayCounter++] = Labyrinth.LevelPlayerMonster.Count * 4 + 4 + 2;
		saveArray[saveArrayCounter++] = round;

		saveArray[saveArrayCounter++] = Labyrinth.LevelPlayerMonster.Count;

		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
		{
			saveArray[saveArrayCounter++] = Labyrinth.LevelPlayerMonster[i].uniqueID;
			saveArray[saveArrayCounter++] = blockedSkillRoundCounter[i];
			saveArray[saveArrayCounter++] = hadLock[i] ? 1 : 0;
			saveArray[saveArrayCounter++] = thisEnemyLock[i] ? 1 : 0;
		}

		saveArray[saveArrayCounter++] = _restChianCount;
		saveArray[saveArrayCounter++] = isNotFirstTime ? 1 : 0;
		saveArray[saveArrayCounter++] = _enemyFirstAttacked ? 1 : 0;
		saveArray[saveArrayCounter++] = isDeActivated ? 1 : 0;
	}

	public override void Load(int[] saveArray)
	{
		if (saveArray != null)
		{
			// Reading starts at round, so the array passed here omits Save's length word. Activate
			// must have run first, because the arrays are sized there.
			int counter = 0;
			round = saveArray[counter++];
			var loop = saveArray[counter++];
			for (int i = 0; i < loop; i++)
			{
				var play = SkillInstance.GetPlayerWithUniqueID(saveArray[counter++]);
				if (play != null)
				{
					var index = Labyrinth.LevelPlayerMonster.IndexOf(play);
					blockedSkillRoundCounter[index] = saveArray[counter++];
					hadLock[index] = saveArray[counter++] == 1 ? true : false;
					thisEnemyLock[index] = saveArray[counter++] == 1 ? true : false;
				}
				else
				{
					// Skips that monster's three values when its uniqueID is no longer present.
					counter += 3;
				}
			}
			for (int i = 0; i < blockedSkillRoundCounter.Length; i++)
			{
				if (blockedSkillRoundCounter[i] > 0)
				{
					BlockFromLoad(i, RestoreGameplay.isMergingMonster);
				}
			}
			// The tail values are read from the end of the array, so their positions do not depend
			// on how many monsters were saved.
			_restChianCount = saveArray[saveArray.Length - 4];
			isNotFirstTime = saveArray[saveArray.Length - 3] == 1 ? true : false;
			_enemyFirstAttacked = saveArray[saveArray.Length - 2 ] == 1 ? true : false;
			isDeActivated = saveArray[saveArray.Length - 1] == 1 ? true : false;
			// A save taken before the initial lock still gets that lock applied now.
			if (!isNotFirstTime)
			{
				EnterBattleZoneFunc();
				isNotFirstTime = true;
			}
			// A deactivated save is torn down again; otherwise, chains left at the first attack
			// bring the poison back.
			if (saveArray[saveArray.Length - 1] == 1)
				ForceDeActivate();

			else if (_restChianCount > 0)
				PosionActive();
		}
	}
}
