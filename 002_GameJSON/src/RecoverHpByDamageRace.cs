/*
 * A passive skill that heals the player by a fraction of the damage dealt by player monsters of
 * given races. Healing can be capped per round at a fraction of max HP. Overheal is turned into a
 * count handed to an optional SO_EndRoundChangeGemElement before the round ends. Recover runs on
 * each hurt-damage event and accumulates the static recoverCount and _extraHealCount, which all
 * instances share. BeforeEndRound passes on and clears the count, and ReSetRecoverCount clears the
 * round total.
 */
using System.Collections;
using UnityEngine;

public class RecoverHpByDamageRace : PassiveSkill2
{
    int[] _race;
    /// <summary>
    /// Each float is held in an OBDEZA.MFloatParam and read and written only through the property
    /// beside it.
    /// </summary>
    OBDEZA.MFloatParam _e_recoverPercent = new OBDEZA.MFloatParam();
    float _recoverPercent { get { return _e_recoverPercent.Value; } set { _e_recoverPercent.Value = value; } }
    OBDEZA.MFloatParam _e_maxRecoverPercent = new OBDEZA.MFloatParam();
    float _maxRecoverPercent { get { return _e_maxRecoverPercent.Value; } set { _e_maxRecoverPercent.Value = value; } }
    static OBDEZA.MFloatParam _erecoverCount = new OBDEZA.MFloatParam();
    static float recoverCount { get { return _erecoverCount.Value; } set { _erecoverCount.Value = value; } }
    OBDEZA.MFloatParam _e_extraPercentCount = new OBDEZA.MFloatParam();
    float _extraPercentCount { get { return _e_extraPercentCount.Value; } set { _e_extraPercentCount.Value = value; } }
    static OBDEZA.MFloatParam _e_extraHealCount = new OBDEZA.MFloatParam();
    static float _extraHealCount { get { return _e_extraHealCount.Value; } set { _e_extraHealCount.Value = value; } }

    SkillOutcome _skillOutcome;
    bool hadMax;


    bool _existingHp;
    bool canHeal;
    bool _canUp;
    PlayerMonsterInstance _caster;



    /// <summary>
    /// This is the most that BeforeEndRound passes to the skill outcome in one round.
    /// </summary>
    int _limitForSO;

    bool _camRepat;

    public RecoverHpByDamageRace(int race, float recoverPercent, float maxRecoverPercent = 0, bool existingHp = false, bool canUp = false, bool camRepat = true, float extraPercentCount = 0f, SkillOutcome skillOutcome = null)
    {
        // A race of -1 expands to races 0 through 10. A race of -2 gives an empty array, which
        // Recover treats as counting only the caster's own damage.
        if (race == -1)
        {
            _race = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };
        }
        else if (race == -2)
        {
            _race = new int[0];
        }
        else
        {
            _race = new int[] { race };
        }
        _canUp = canUp;
        _recoverPercent = recoverPercent;
        _maxRecoverPercent = maxRecoverPercent;
        _existingHp = existingHp;
        // A max percent of zero or less leaves hadMax false, so healing is uncapped.
        if (_maxRecoverPercent > 0)
        {
            hadMax = true;
        }
        _skillOutcome = skillOutcome;
        _extraPercentCount = extraPercentCount;
        _camRepat = camRepat;
        // The single-race constructor always uses a limit of 5.
        _limitForSO = 5;
    }

    public RecoverHpByDamageRace(int[] race, float recoverPercent, float maxRecoverPercent = 0, bool existingHp = false, bool canUp = false, bool camRepat = true, float extraPercentCount = 0f, SkillOutcome skillOutcome = null, int limitForSO = 5)
    {
        _race = race;
        _canUp = canUp;
        _recoverPercent = recoverPercent;
        _maxRecoverPercent = maxRecoverPercent;
        _existingHp = existingHp;
        if (_maxRecoverPercent > 0)
        {
            hadMax = true;
        }
        _skillOutcome = skillOutcome;
        _extraPercentCount = extraPercentCount;
        _camRepat = camRepat;
        _limitForSO = limitForSO;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {


        // If neither condition holds, canHeal keeps its default of false. Recover is still
        // subscribed but returns early.
        if (!AlreadyHaveThisGroupID(true) || _camRepat)
        {
            canHeal = true;
        }

        if (_skillOutcome != null)
        {
            _skillOutcome.Activate(null, null);
        }
        SkillInstance.beforeEndWholeRoundEvent += BeforeEndRound;

        SkillInstance.getHurtDamageEvent += Recover;
        SkillInstance.endWholeRoundEvent += ReSetRecoverCount;

        _caster = caster;



    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {

        AlreadyHaveThisGroupID(false);

        SkillInstance.beforeEndWholeRoundEvent -= BeforeEndRound;
        SkillInstance.getHurtDamageEvent -= Recover;
        SkillInstance.endWholeRoundEvent -= ReSetRecoverCount;
        // This clears the static round total for every instance.
        recoverCount = 0;
        if (_skillOutcome != null)
        {
            _skillOutcome.DeActivate();
        }
    }

    void ReSetRecoverCount()
    {
        recoverCount = 0;

        // A null or differently typed outcome fails this is test, so nothing is called.
        if (_skillOutcome is SO_EndRoundChangeGemElement)
        {
            ((SO_EndRoundChangeGemElement)_skillOutcome).SetAmount(0);
        }
    }

    void BeforeEndRound()
    {
        // A fraction above 0.99 is nudged up so that truncation rounds it to the next whole
        // number. For example, 2.995 becomes 3.095, which truncates to 3.
        if (_extraHealCount - (int)_extraHealCount > 0.99f)
        {
            _extraHealCount += 0.1f;
        }

        // The amount passed is the truncated count capped at _limitForSO. With a limit of 5, a
        // count of 7.4 gives 5 and a count of 3.6 gives 3.
        if (_skillOutcome is SO_EndRoundChangeGemElement)
        {
            ((SO_EndRoundChangeGemElement)_skillOutcome).AddAmount(_extraHealCount > _limitForSO ? _limitForSO : ((int)_extraHealCount));
        }
        // The count is cleared every round, even when there is no outcome.
        _extraHealCount = 0;
    }

    void Recover(PlayerMonsterInstance attacker, EnemyInstance enemyInstance, float damage, int element, int attackType)
    {


        // Damage is ignored unless it passes the AttackType.IsAttackType check for 4 or for 2.
        if (!AttackType.IsAttackType(4, attackType) && !AttackType.IsAttackType(2, attackType))
        {
            return;
        }
        if (!canHeal)
        {
            return;
        }

        // to cacluate the recover amount.
        if (enemyInstance.mData == null)
        {
            return;
        }
        // With an empty race array, only hits by the caster itself heal.
        if (attacker.mData.IsRace(_race) || (_race.Length == 0 && attacker == _caster))
        {
            float recoverAmount = 0;
            // Damage is capped at the enemy's remaining HP. For example, 500 damage against 120 HP
            // counts as 120.
            if (_existingHp && damage > enemyInstance.mData.mCurrentHP)
            {
                damage = enemyInstance.mData.mCurrentHP;
            }
            // A single enemy doubles the healing when _canUp is true, so 120 damage at 0.1 heals
            // 24.
            if (Labyrinth.BattleZoneEnemy.Count == 1 && _canUp)
            {
                recoverAmount = damage * _recoverPercent * 2;
            }
            else
            {
                recoverAmount = damage * _recoverPercent;
            }
            if (hadMax)
            {
                // With max HP 1000 and a max percent of 0.2, the cap is 200. If recoverCount is
                // already 190, a heal of 24 is cut to 10.
                if (recoverCount + recoverAmount >= (PlayerData.mMaxHP * _maxRecoverPercent))
                {
                    recoverAmount = (PlayerData.mMaxHP * _maxRecoverPercent) - recoverCount;
                }
            }

            // Overheal is measured in units of max HP times _extraPercentCount. With current HP
            // 950, max HP 1000, a heal of 100 and a value of 0.05, the 50 points of overflow
            // divided by 50 add 1.0.
            if ((int)recoverAmount > 0 && _extraPercentCount > 0.001f && recoverAmount + PlayerData.mCurrentHP > PlayerData.mMaxHP)
            {
                _extraHealCount += (recoverAmount + PlayerData.mCurrentHP - PlayerData.mMaxHP) / (PlayerData.mMaxHP * _extraPercentCount);
            }
            // recoverCount grows even when the amount truncates to zero and nothing is shown.
            recoverCount += recoverAmount;
			// pop up and recover HP. 
            if ((int)recoverAmount > 0)
            {
                // The heal is applied as a float, but amounts that truncate to zero skip both the
                // heal and the display.
                Labyrinth.playerHealingDisplayHandler.GetHeal(recoverAmount);
                SkillInstance.lab.HpERcoverEffectPlay();
                SkillInstance.lab.ApplyEffectToPlayer(recoverAmount);
                CoroutineControl.instance.StartCoroutine(CloseDisplay());
            }
        }
    }

    IEnumerator CloseDisplay()
    {
        // The healing popup is closed 0.4 seconds after each heal.
        yield return new WaitForSeconds(0.4f); Labyrinth.playerHealingDisplayHandler.EndDisplay();
    }


}
