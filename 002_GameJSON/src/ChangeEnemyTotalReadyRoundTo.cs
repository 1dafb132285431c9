/*
 * Replaces an enemy's total ready-round value with a fixed number and remembers the original so
 * deactivation can put it back. An optional skill condition can block activation, and activation
 * is skipped during restore or merge, where Load re-applies it from saved state. Each attack by
 * this enemy counts a turn and saves the game. With a turn limit, the end-of-round handler reverts
 * the enemy once enough attacks have happened and the player has moved.
 */
using UnityEngine;

public class ChangeEnemyTotalReadyRoundTo : NewEnemyAttribute
{
    bool _activated;
    bool _attacked;
    int _num;
    int _oriNum;
    readonly bool _showPowerupEffect;
    bool _ignorePreEmptiveStrike;
    SkillCondition _skillCondition;
    GameObject powerUpEffect;
    Object powerUpEffectPrefab;

    int _limitedTurn;
    int _currentTurn;

    public ChangeEnemyTotalReadyRoundTo(int num, 
        bool showPowerupEffect = false, 
        int limitedTurn = -1, 
        bool ignorePreEmptiveStrike = false,
        SkillCondition skillCondition = null)
	{
        powerUpEffectPrefab = Resources.Load("CanSurviveWhenHPOverOneTimeAndAttackUpEA/RebornEffect");

        _num = num;
        _showPowerupEffect = showPowerupEffect;
        _limitedTurn = limitedTurn;
        _ignorePreEmptiveStrike = ignorePreEmptiveStrike;
        _skillCondition = skillCondition;
	}

	protected override void _Activate()
    {
        if (_skillCondition != null)
        {
            _skillCondition.Activate(_enemyInstance);
        }
        _activated = false;
        _attacked = false;
        _currentTurn = 0;
        if (_enemyInstance != null)
        {
            // During restore or merge the change is applied later by Load from saved state, unless
            // useNewEnemy is set.
            if ((!RestoreGameplay.isRestoring && !RestoreGameplay.isMergingMonster && !RestoreGameplay.isIntegratingOrMergingMonster) || RestoreGameplay.useNewEnemy)
            {
                ActualActive();
            }
        }
    }

    void ActualActive()
    {
        if (_skillCondition != null && !_skillCondition.IsValid()) return;
        // Only the first application records the original total and resets the current countdown;
        // a later one, such as from Load with the saved flag set, keeps the saved original.
        if (!_activated)
        {
            _oriNum = _enemyInstance.mData.mTotalReadyRound;
        }
        _enemyInstance.mData.mTotalReadyRound = _num;
        if (!_activated)
        {
            _enemyInstance.mData.mReadyRound = _num;
        }

        _enemyInstance.UpdateRoundDisplay();
        if (_limitedTurn != -1)
        {
            SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        }
        if (_showPowerupEffect)
        {
            powerUpEffect = Object.Instantiate(powerUpEffectPrefab, _enemyInstance.shadowGO.transform.position, Quaternion.Euler(_enemyInstance.monsterFaceT.localEulerAngles)) as GameObject;
        }
        SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
        _activated = true;
    }

    void SeparateEnemyAttackFunc(EnemyInstance enemyInstance, ref bool canAttack, ref float time, ref float overrideDamage, ref float additionalTimeBeforeAttack)
    {
        // A pre-emptive strike from this enemy is not counted when ignorePreEmptiveStrike is set.
        if (_ignorePreEmptiveStrike && Labyrinth.instance.preEmptiveStrikeEnemy.Contains(_enemyInstance))
        {
            return;
        }
        if (enemyInstance == _enemyInstance)
        {
            _attacked = true;
            _currentTurn++;
            RestoreGameplay.SaveGame(false);
        }
    }

    void EndWholeRoundFunc()
    {
        // The turn count comes from this enemy's attacks: with a limit of 2, the round that ends
        // after its second attack reverts it, provided the player has moved.
        if (Puzzle.protectedData.haveMoved && _currentTurn >= _limitedTurn)
        {
            _enemyInstance.mData.mReadyRound = _oriNum;
            DeActivate();
            return;
        }
    }

    protected override void _DeActivate()
    {
        if (_enemyInstance != null && _activated)
        {
            _enemyInstance.mData.mTotalReadyRound = _oriNum;
            _enemyInstance.UpdateRoundDisplay();
        }
        if (powerUpEffect != null)
        {
            ParticleSystem[] psArray = powerUpEffect.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem ps in psArray)
            {
                ps.Stop();
            }
            Object.Destroy(powerUpEffect, 1.0f);
        }
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = 4;
        saveArray[saveArrayCounter++] = _oriNum;
        saveArray[saveArrayCounter++] = _currentTurn;
        saveArray[saveArrayCounter++] = _activated ? 1 : 0;
        saveArray[saveArrayCounter++] = _attacked ? 1 : 0;
    }

    public override void Load(int[] saveArray)
    {
        _oriNum = saveArray[0];
        _currentTurn = saveArray[1];
        _activated = saveArray[2] == 1;
        _attacked = saveArray[3] == 1;
        // An attack already recorded in the save counts as one more turn: saved turn 1 with the
        // flag set becomes 2, and with a limit of 2 the change is not re-applied.
        if (_attacked)
        {
            _currentTurn++;
        }
        if (_currentTurn < _limitedTurn)
        {
            ActualActive();
        }
    }
}
