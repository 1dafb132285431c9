/*
 * Lets the player survive a lethal hit with 1 HP when current HP is at least _overPercent of max
 * HP, and can optionally strike back at the attacker. Activate hooks the damage event and, when
 * reflection is on, an enemy-attack timing event. The damage hook rewrites the ref damage and
 * records the absorbed amount in StaticData.CanSurviveHandler. It then starts Attack, which deals
 * that amount back to the enemy. Around each reflected hit the code raises
 * Labyrinth.blockEndWholeRoundCounter during a puzzle round, or disables GUI buttons otherwise.
 */
using UnityEngine;
using System.Collections;

public class CanSurviveWhenHPOver : PassiveSkill2
{
    /// <summary>
    /// _overPercent and _element are held in these OBDEZA param objects and read back through the
    /// properties below.
    /// </summary>
    OBDEZA.MFloatParam _e_overPercent = new OBDEZA.MFloatParam();

    float _overPercent
    {
        get
        {
            return _e_overPercent.Value;
        }
        set
        {
            _e_overPercent.Value = value;
        }
    }

    OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();

    int _element
    {
        get
        {
            return _e_element.Value;
        }
        set
        {
            _e_element.Value = value;
        }
    }

    readonly bool _reflectDamage;
    readonly reflectElementType _reflectElement;
    PlayerMonsterInstance _caster;
    /// <summary>
    /// Picks the reflected hit's element: ATTACK_ELEMENT copies the incoming element,
    /// MONSTER_ELEMENT reads the caster's element when Attack runs, and TARGET_ELEMENT leaves the
    /// constructor's element unchanged.
    /// </summary>
    public enum reflectElementType
    {
        ATTACK_ELEMENT,
        MONSTER_ELEMENT,
        TARGET_ELEMENT
    }

    public CanSurviveWhenHPOver(float overPercent,
                                bool reflectDamage = false,
                                reflectElementType reflectElement = reflectElementType.MONSTER_ELEMENT,
                                int element = -1)
    {
        _overPercent = overPercent;
        _reflectDamage = reflectDamage;
        _reflectElement = reflectElement;
        _element = element;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;
        SkillInstance.alterToPlayerDamage3Event += _functionCalledWhenPlayerTakeDamage;
        if (_reflectDamage)
        {
            SkillInstance.separateEnemyAttackEvent += _separateEnemeyAttakTime;
        }
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.alterToPlayerDamage3Event -= _functionCalledWhenPlayerTakeDamage;
        // Removing a delegate that was never added is a no-op for C# events, so this runs whether
        // or not reflection was on.
        SkillInstance.separateEnemyAttackEvent -= _separateEnemeyAttakTime;
    }

    void _functionCalledWhenPlayerTakeDamage(ref float damage,
                                             EnemyInstance enemyInstance,
                                             int element,
                                             bool directAttack,
                                             int ignoreReduceDamage,
                                             bool ignoreIncreaseDamage,
                                             bool ignoreSideEffect,
                                             bool isTesting)
    {
        // Hits flagged to ignore side effects pass through without survival or reflection.
        if (ignoreSideEffect)
            return;

        // Damage is negative for a loss, so a hit is lethal when damage <= -currentHP. Example: HP
        // 500 and damage -700 qualify.
        if (isTesting == false && damage <= PlayerData.mCurrentHP * -1 && 
            (PlayerData.mCurrentHP / PlayerData.mMaxHP) >= _overPercent)
        {
            float amountAlter = damage;
            // Example: HP 500 and damage -700 give damage -499, leaving 1 HP, and amountAlter =
            // -499 - (-700) = 201, the amount absorbed.
            damage = -PlayerData.mCurrentHP + 1;
            amountAlter = damage - amountAlter;
            StaticData.CanSurviveHandler.SetDamage(amountAlter);
            if (isTesting == false)
            {
                if (_reflectDamage && enemyInstance != null && directAttack)
                {
                    if (Puzzle.duringPuzzleRound)
                    {
                        // Attack lowers this again after its 0.1 s wait and raises it again before
                        // striking.
                        Labyrinth.blockEndWholeRoundCounter++;
                    }
                    else
                    {
                        GUILibObject.DisableGUIButton();
                    }
                    if (_reflectElement == reflectElementType.ATTACK_ELEMENT)
                    {
                        // The incoming element is known only inside this hook, so it is captured
                        // before the coroutine starts.
                        _element = element;
                    }
                    CoroutineControl.instance.StartCoroutine(Attack(enemyInstance, StaticData.CanSurviveHandler.GetDamage()));
                }
                // UsePassiveSkill is called here for the survival and again inside Attack for the
                // reflection.
                _caster.UsePassiveSkill();
            }
        }
        else
        {
            if (isTesting == false)
            {
                // A reflection also starts on a non-lethal hit whenever the handler still holds a
                // positive amount from its last SetDamage call.
                if (_reflectDamage && enemyInstance != null && directAttack && StaticData.CanSurviveHandler.GetDamage() > 0)
                {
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
    }
    
    IEnumerator Attack(EnemyInstance enemyInstance, float damage)
    {
        // The wait yields before the strike; the counter or GUI lock raised by the caller stays in
        // place during it.
        yield return new WaitForSeconds(0.1f);

        if (Puzzle.duringPuzzleRound)
        {
            Labyrinth.blockEndWholeRoundCounter--;
        }
        else
        {
            GUILibObject.EnableGUIButton();
        }
        if (_reflectElement == reflectElementType.MONSTER_ELEMENT)
        {
            // The caster's element is read at strike time, not when the hit landed.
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
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_retribute), true);
        Labyrinth.instance.ForceLockedAttackTarget(enemyInstance, _caster, damage, _element);
        Labyrinth.PlayerMonsterAttack(enemyInstance, _caster, damage, true, ignorePlayerAttackEvents: true, element: _element);
        CoroutineControl.instance.StartCoroutine(enemyInstance.CheckDie(1));
        // GUI buttons are re-enabled through a checked coroutine after the strike has been issued.
        CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButtonWithCheck(1));
    }

    void _separateEnemeyAttakTime(EnemyInstance enemyInstance,
                                  ref bool canAttack,
                                  ref float time,
                                  ref float overrideDamage,
                                  ref float additionalTimeBeforeAttack)
    {
        // Enforces a minimum attack time of 0.3; longer times pass unchanged.
        if (time < 0.3f)
        {
            time = 0.3f;
        }
    }
}
