/*
 * Makes this enemy strike back on its attack turn for damage it took during the round.
 * AlterToEnemyDamage sums non-test damage of attack type 4 aimed at this enemy while the optional
 * condition holds. PerformEnemyAttackFunction then runs a coroutine of one or more enemy attacks,
 * and EndWholeRoundFunction clears the total and the shared wait time.
 */
using System.Collections;
using UnityEngine;

public class RetributeEA_V4 : NewEnemyAttribute {
    private readonly float _damagePercent;

    private readonly int _numTimeAttack;

    private float accumulatedDamage;

    private SkillCondition _skillCondition;
    private bool _isBaseOnEnemyAttack;

    public RetributeEA_V4(float damagePercent, int numTimeAttack = 1, bool isBaseOnEnemyAttack = true, SkillCondition skillCondition = null) {
        _damagePercent = damagePercent;
        _numTimeAttack = numTimeAttack;
        _skillCondition = skillCondition;
        _isBaseOnEnemyAttack = isBaseOnEnemyAttack;
    }

    protected override void _Activate() {

        if (_skillCondition != null)
            _skillCondition.Activate(_enemyInstance);
    
        accumulatedDamage = 0; 

        SkillInstance.alterToEnemyDamage00Event += AlterToEnemyDamage; 
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunction; 
        SkillInstance.performEnemyAttackEvent += PerformEnemyAttackFunction; 
    }

    protected override void _DeActivate() { 
        if (_skillCondition != null)
            _skillCondition.DeActivate();

        SkillInstance.alterToEnemyDamage00Event -= AlterToEnemyDamage; 
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunction; 
        SkillInstance.performEnemyAttackEvent -= PerformEnemyAttackFunction; 
    }

    void AlterToEnemyDamage(PlayerMonsterInstance attacker, ref float damage, ref int elemet, EnemyInstance enemyInstance, ref bool ignoreElement, bool isTesting, int attackType) {
        
        if (_skillCondition != null && !_skillCondition.IsValid())
            return;

        if (!isTesting && enemyInstance == _enemyInstance && AttackType.IsAttackType(4, attackType))
            accumulatedDamage += damage; 
    }

    void PerformEnemyAttackFunction() {
        CoroutineControl.instance.StartCoroutine(PerformEnemyAttackFunction2());
    }
    
    IEnumerator PerformEnemyAttackFunction2() {

        // Some accumulated damage is required even when the hit size comes from the attack stat,
        // and the enemy must be alive and shown.
        if (accumulatedDamage > 0 && !_enemyInstance.isDead && !_enemyInstance.waitingToDie && !_enemyInstance.hided) {
            
            int tmpNumTimeAttack = _numTimeAttack;
            // A block on multiple attacks cuts this to one hit.
            if (EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.multipleAttack))
                tmpNumTimeAttack = 1;

            // The wait grows 0.2 per hit plus 0.2, e.g. three hits give 0.8; a value already at
            // 0.4 or more is kept.
            if (Labyrinth.waitToPerformEnemyAttackTime < 0.4f)
                Labyrinth.waitToPerformEnemyAttackTime = 0.2f * tmpNumTimeAttack + 0.2f;

            // For example, 500 accumulated at 0.5 gives 250; with _isBaseOnEnemyAttack the enemy's
            // attack stat replaces the total.
            float damage = accumulatedDamage * _damagePercent;

            if (_isBaseOnEnemyAttack)
                damage = _enemyInstance.mData.mAttack * _damagePercent;

            for (int index = 0; index < tmpNumTimeAttack ; index++) {
                Labyrinth.instance.EnemyStartAttack(_enemyInstance, damage);
                // Hits are spaced by the attack effect's hit delay plus 0.2 s, or by 0.2 s without
                // an effect.
                yield return new WaitForSeconds(_enemyInstance.GetEnemyAttackEffect() == null ? 0.2f : _enemyInstance.GetEnemyAttackEffect().GetHitDelayTime() + 0.2f);
            }
        }
    }

    void EndWholeRoundFunction() {

        // Resetting each round means only that round's damage counts; -1 lets the next below-0.4
        // check set the wait again.
        accumulatedDamage = 0;

        Labyrinth.waitToPerformEnemyAttackTime = -1;
    }
}
