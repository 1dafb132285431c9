/*
 * A whole-team toggle. While on, it adds up the damage from non-zero-element hits reported by the
 * hurt-damage event, capped at a maximum. When turned off, it deals that total times the attack
 * rate to every enemy. At round end it counts rounds in which the player moved, shows a red face
 * hint one round before the limit and forces the skill off at the limit. Only the running total
 * and the round count are saved and loaded.
 */
using UnityEngine;
using OBDEZA;
using System;

public class AccumulateDamageThenAttack_OnOffAS : OnOffActiveSkill
{
    MIntParam _damageAccumulated;
    MFloatParam _attackRate;
    MIntParam _turnToClear;
    MIntParam _maxValue;
    /// <summary>
    /// ActivateToOff zeroes _attackRate after attacking, so ActivateToOn copies this value back to
    /// start each on period at the configured rate.
    /// </summary>
    float _baseAttackRate;
    MIntParam _turnPassed;
    bool _offAnyTimeToAttack;
    bool _willNotAttackWhenTurnEnds;
    public AccumulateDamageThenAttack_OnOffAS(float attackRate, int turnToClear, int maxValue, bool offAnyTimeToAttack, bool willNotAttackWhenTurnEnds) 
        : base(PlayerMonsterGetType.WHOLE_TEAM,null)
    {
		activeSkillType = 1;
        _damageAccumulated = new MIntParam(0);
        _turnPassed = new MIntParam(0);
        canOffAnyTime = offAnyTimeToAttack;
        _attackRate = new MFloatParam(attackRate);
        _baseAttackRate = attackRate;
        _turnToClear = new MIntParam(turnToClear);
		_offAnyTimeToAttack = offAnyTimeToAttack;
		_willNotAttackWhenTurnEnds = willNotAttackWhenTurnEnds;
        _maxValue = new MIntParam(maxValue);
        onOffASGroup = OnOffASGroup.AccumulateDamageThenAttack;
        onIconIndex = IconIndex.ICON390;
    }

    protected override void ActivateToOn(PlayerMonsterInstance playerMonster)
    {
        _attackRate.Value = _baseAttackRate;
        _turnPassed.Value = 0;
        _damageAccumulated.Value = 0;
        SkillInstance.getHurtDamageEvent += AlterToEnemyDamage;
        SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
    }

    protected override void ActivateToOff()
    {
        SkillInstance.getHurtDamageEvent -= AlterToEnemyDamage;
        SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;
        SkillInstance.UnDisplayPlayerFaceHint(_defaultPlayerMonsterInstance);
        if (_damageAccumulated.Value <= 0 )
            return;
        // Expiry with _willNotAttackWhenTurnEnds set throws the total away instead of attacking.
        // ActivateToOn clears it on the next use.
        if (_willNotAttackWhenTurnEnds && _turnPassed.Value>=_turnToClear.Value)
        {
            return;
        }
        // Example: 1200 accumulated at rate 1.5 deals 1800 to all enemies.
        SkillInstance.lab.DamageAllEnemy(_damageAccumulated.Value * _attackRate.Value, 0, _defaultPlayerMonsterInstance, true);
        _damageAccumulated.Value = 0;
		_attackRate.Value = 0;
    }

    void AlterToEnemyDamage(PlayerMonsterInstance attacker, EnemyInstance enemyInstance, float damage, int element, int attackType)
    {
        if (element != 0)
        {
            try
            {
                // The damage is truncated and the sum capped. 900 stored plus 350.7 with a cap of
                // 1000 gives min(1250, 1000) = 1000.
                _damageAccumulated.Value = Math.Min((int)(damage) + _damageAccumulated.Value, _maxValue.Value);
            }
            catch (Exception)
            {
                // Any exception while summing leaves the total at the cap.
                _damageAccumulated.Value = _maxValue.Value;
            }
        }
    }

    void BeforeEndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved)
        {
            _turnPassed.Value++;
            // With a limit of 3, the hint turns red after the second counted round (2 + 1 >= 3).
            if (_willNotAttackWhenTurnEnds && _turnPassed.Value + 1 >= _turnToClear.Value)
            {
                SkillInstance.DisplayPlayerFaceHint(_defaultPlayerMonsterInstance);
                SkillInstance.SetPlayerFaceHintColor(_defaultPlayerMonsterInstance, new Color(1, 0, 0));
            }
            if (_turnPassed.Value >= _turnToClear.Value)
            {
                for (int i = 0; i < activatedGroup.Count; i++)
                {
                    // Removes the first entry for this group and the entry at the same index in
                    // activatedSkillPlayerIndex, so the two lists stay aligned.
                    if (activatedGroup[i] == onOffASGroup)
                    {
                        activatedGroup.RemoveAt(i);
                        activatedSkillPlayerIndex.RemoveAt(i);
                        break;
                    }
                }
                DisplayOffIcon();
                ForceActivateToOff();
            }
        }
    }

    public override void _Save(int[] _intArray,ref int _intArrayCounter)
    {
        _intArray[_intArrayCounter++] = _damageAccumulated.Value;
        _intArray[_intArrayCounter++] = _turnPassed.Value;
    }

    public override void _Load(int[] _intArray, ref int _intArrayCounter)
    {
        _damageAccumulated = new MIntParam(_intArray[_intArrayCounter++]);
        _turnPassed = new MIntParam(_intArray[_intArrayCounter++]);
    }


}
