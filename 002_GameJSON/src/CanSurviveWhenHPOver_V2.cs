/*
 * Lets the player survive a hit that would drop HP to zero or below, as long as current HP is at
 * least a set fraction of max HP, by capping the damage so one HP remains. The handler on
 * alterToPlayerDamage3Event does the capping and records the absorbed amount in
 * StaticData.CanSurviveHandler. It also counts uses against an optional per-round limit, which
 * EndWholeRoundFunc resets. With reflection enabled, a direct enemy hit starts the Attack
 * coroutine, which strikes that enemy back for the stored amount after a short delay. While the
 * strike is pending, the round end or the GUI buttons are held.
 */
using UnityEngine;
using System.Collections;

public class CanSurviveWhenHPOver_V2 : PassiveSkill2
{
    private readonly ReflectElementType _reflectElement;
    private PlayerMonsterInstance _caster;

    private OBDEZA.MBoolParam _e_reflectDamage = new OBDEZA.MBoolParam(false);
    private OBDEZA.MFloatParam _e_overPercent = new OBDEZA.MFloatParam();
    private OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
    private OBDEZA.MIntParam _e_surviveTime = new OBDEZA.MIntParam();
    /// <summary>
    /// Survivals used this round; compared against _surviveTime and reset to 0 by
    /// EndWholeRoundFunc.
    /// </summary>
    private OBDEZA.MIntParam _e_currentSurviveTime = new OBDEZA.MIntParam();

    private bool _reflectDamage
    {
        get { return _e_reflectDamage.Value; }
        set { _e_reflectDamage.Value = value;}
    }

    private float _overPercent
    {
        get { return _e_overPercent.Value; }
        set { _e_overPercent.Value = value; }
    }

    private int _element
    {
        get { return _e_element.Value; }
        set { _e_element.Value = value; }
    }

    private int _surviveTime
    {
        get { return _e_surviveTime.Value; }
        set { _e_surviveTime.Value = value; }
    }

    private int _currentSurviveTime
    {
        get { return _e_currentSurviveTime.Value; }
        set { _e_currentSurviveTime.Value = value; }
    }

    /// <summary>
    /// surviveTime is stored in _surviveTime; -1
    /// means unlimited survivals per round.
    /// </summary>
    public CanSurviveWhenHPOver_V2(float overPercent, bool reflectDamage = false, ReflectElementType reflectElement = ReflectElementType.MONSTER_ELEMENT, int element = -1, int surviveTime = -1)
    {
        _overPercent     = overPercent;
        _reflectDamage   = reflectDamage;
        _reflectElement  = reflectElement;
        _element         = element;
        _surviveTime     = surviveTime;
        _currentSurviveTime = 0;
    }
    #region ReflectElementType
    /// <summary>
    /// ATTACK_ELEMENT copies the incoming hit's element into _element, MONSTER_ELEMENT copies the
    /// caster's element inside Attack, and TARGET_ELEMENT keeps the element given to the
    /// constructor.
    /// </summary>
    public enum ReflectElementType
    {
        ATTACK_ELEMENT,
        MONSTER_ELEMENT,
        TARGET_ELEMENT
    }
    #endregion
    #region implemented abstract members of Skill
    public override void Activate (PlayerMonsterInstance caster)
    {
        _caster = caster;
        SkillInstance.alterToPlayerDamage3Event += _functionCalledWhenPlayerTakeDamage;
        SkillInstance.endWholeRoundEvent        += EndWholeRoundFunc;
        if(_reflectDamage)
        {
            SkillInstance.separateEnemyAttackEvent += _separateEnemeyAttakTime;
        }
    }

    public override void DeActivate (PlayerMonsterInstance caster)
    {
        SkillInstance.alterToPlayerDamage3Event -= _functionCalledWhenPlayerTakeDamage;
        SkillInstance.separateEnemyAttackEvent  -= _separateEnemeyAttakTime;
        SkillInstance.endWholeRoundEvent        -= EndWholeRoundFunc;
    }
    #endregion

    private void _functionCalledWhenPlayerTakeDamage(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
    {
        // Hits that skip side effects never trigger survival or reflection and use up no survival.
        if (ignoreSideEffect)
        {
            return;
        }
        if (_surviveTime == -1 || _currentSurviveTime < _surviveTime)
        {
            if (damage <= PlayerData.mCurrentHP * -1f &&
                PlayerData.mCurrentHP/PlayerData.mMaxHP >= _overPercent)
            {
                float prevDamage = damage;
                // Damage arrives negative; at 800 HP a -900 hit becomes -799, and SetDamage
                // receives -799 - (-900) = 101, the amount absorbed.
                damage = ( - PlayerData.mCurrentHP + 1f);
                // Test evaluations only change the returned damage; they record nothing and use no
                // survival.
                if (!isTesting)
                {
                    StaticData.CanSurviveHandler.SetDamage(damage - prevDamage);
                    _currentSurviveTime++;
                }
                if (!isTesting && _reflectDamage && enemyInstance != null && directAttack)
                {
                    if (Puzzle.duringPuzzleRound)
                    {
                        Labyrinth.blockEndWholeRoundCounter++;
                    }
                    else
                    {
                        GUILibObject.DisableGUIButton();
                    }
                    if (_reflectElement == ReflectElementType.ATTACK_ELEMENT)
                    {
                        _element = element;
                    }
                    // The enemy receives the stored absorbed amount, not the capped damage.
                    CoroutineControl.instance.StartCoroutine(Attack(enemyInstance, StaticData.CanSurviveHandler.GetDamage()));
                }
                if (!isTesting)
                {
                    _caster.UsePassiveSkill();
                }
            }
            else if(!isTesting && _reflectDamage && enemyInstance != null && directAttack && StaticData.CanSurviveHandler.GetDamage() > 0f)
            {
                // A non-lethal direct hit reflects again whatever absorbed amount is still stored
                // above zero.
                if (Puzzle.duringPuzzleRound)
                {
                    Labyrinth.blockEndWholeRoundCounter++;
                }
                else
                {
                    GUILibObject.DisableGUIButton();
                }
                CoroutineControl.instance.StartCoroutine(Attack(enemyInstance, StaticData.CanSurviveHandler.GetDamage()));
            }
        }
    }
    IEnumerator Attack(EnemyInstance enemyInstance, float damage)
    {
        yield return new WaitForSeconds(.1f);
        // Releases the hold taken by the damage handler, then takes a fresh one around the
        // counterstrike.
        if (Puzzle.duringPuzzleRound)
        {
            Labyrinth.blockEndWholeRoundCounter--;
        }
        else
        {
            GUILibObject.EnableGUIButton();
        }
        if (_reflectElement == ReflectElementType.MONSTER_ELEMENT)
        {
            _element = _caster.mData.mElement;
        }
        _caster.UsePassiveSkill();
        if (Puzzle.duringPuzzleRound)
        {
            Labyrinth.blockEndWholeRoundCounter++;
        }
        else
        {
            GUILibObject.DisableGUIButton();
        }
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_retribute), true, false);
        Labyrinth.instance.ForceLockedAttackTarget(enemyInstance, _caster, damage, _element, true, false, false, 8);
        Labyrinth.PlayerMonsterAttack(enemyInstance, _caster, damage, true, true, false, _element, 8);
        CoroutineControl.instance.StartCoroutine(enemyInstance.CheckDie(1f));
        // The hold (outside the puzzle round, the GUI) is released after the 1 second also given
        // to the death check.
        CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButtonWithCheck(1f));
    }
    private void _separateEnemeyAttakTime(EnemyInstance enemyInstance, ref bool canAttack, ref float time, ref float overrideDamage, ref float additionalTimeBeforeAttack)
    {
        // Only raises the delay; a time already at or above 0.3 seconds is kept. DeActivate
        // removes this handler even when it was never added, which has no effect.
        if (time < .3f)
        {
            time = .3f;
        }
    }
    private void EndWholeRoundFunc()
    {
        // A round without a move keeps the survival count.
        if (Puzzle.protectedData.haveMoved)
        {
            _currentSurviveTime = 0;
        }
    }
}
