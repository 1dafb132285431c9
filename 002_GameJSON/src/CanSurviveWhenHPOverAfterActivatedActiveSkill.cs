/*
 * Gives the same 1 HP survival and optional strike-back, but only after the caster has started its
 * own active skill. Survival is used up after one round. Three static flags are shared by all
 * instances. _activeSkillActivated is set the first time the caster begins its skill. _survived is
 * set on the first survival. _survivingThisTurn lets further lethal hits in that same round be
 * survived until EndWholeRound clears it. An icon made in CreateIcon is shown when the skill is
 * armed and hidden once it fires. Save and Load keep the armed and survived state.
 */
using UnityEngine;
using System.Collections;

public class CanSurviveWhenHPOverAfterActivatedActiveSkill : PassiveSkill2
{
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
    /// <summary>
    /// These are static and the constructor resets them, so building another instance clears state
    /// shared with any existing one.
    /// </summary>
    public static bool _activeSkillActivated;
    public static bool _survived;
    public static bool _survivingThisTurn;
    /// <summary>
    /// Set together with _activeSkillActivated; Load shows the icon only when both are set and
    /// survival is unused.
    /// </summary>
    public bool _haveIcon;
    readonly reflectElementType _reflectElement;
    PlayerMonsterInstance _caster;
    public enum reflectElementType
    {
        ATTACK_ELEMENT,
        MONSTER_ELEMENT,
        TARGET_ELEMENT
    }

    public CanSurviveWhenHPOverAfterActivatedActiveSkill(float overPercent,
                                                         bool reflectDamage = false,
                                                         reflectElementType reflectElement = reflectElementType.MONSTER_ELEMENT,
                                                         int element = -1)
    {
        _overPercent = overPercent;
        _reflectDamage = reflectDamage;
        _reflectElement = reflectElement;
        _element = element;
        _activeSkillActivated = false;
        _survived = false;
        _survivingThisTurn = false;
        _haveIcon = false;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;
        // CreateIcon must run before DisplayOnIcon or DisplayOffIcon, as both read
        // _caster.onOffActiveSkillT.
        CreateIcon();
        SkillInstance.endWholeRoundEvent += EndWholeRound;
        SkillInstance.beforeUseActiveSkillEvent += BeforeUseActiveSkillFunc;
        SkillInstance.alterToPlayerDamage3Event += _functionCalledWhenPlayerTakeDamage;
        SkillInstance.afterSkillCancelEvent += AfterSkillCancelEvent;
        if (_reflectDamage)
        {
            SkillInstance.separateEnemyAttackEvent += _separateEnemeyAttakTime;
        }
    }

    public void EndWholeRound()
    {
        if (Puzzle.protectedData.haveMoved)
        {
            // Clearing this at the end of a moved round ends the repeat-survival window, so later
            // rounds fall back to the _survived check.
            _survivingThisTurn = false;
            RestoreGameplay.SaveGame();
        }
    }

    public void CreateIcon()
    {
        _caster.onOffActiveSkillT = Icon.Create(_caster.myT, IconIndex.ICON300, IconAnchor.MiddleCenter).transform;
        // The z offset places the icon at the text layer's depth relative to the caster's own z.
        _caster.onOffActiveSkillT.localPosition = new Vector3(0.2f, 0.18f, GUILib.getLayerZPos(GUIDepthLayer.textLayer) - _caster.myT.position.z);
        // Starts hidden until BeforeUseActiveSkillFunc arms the skill.
        _caster.onOffActiveSkillT.GetComponent<Icon>().SetVisibility(false);
    }

    protected void DisplayOnIcon()
    {
        _caster.onOffActiveSkillT.GetComponent<Icon>().SetVisibility(true);
    }

    protected void DisplayOffIcon()
    {
        _caster.onOffActiveSkillT.GetComponent<Icon>().SetVisibility(false);
    }

    void BeforeUseActiveSkillFunc(PlayerMonsterInstance activator)
    {
        // Only the caster's own skill arms it, and never again once survival has been used.
        if (_survived == false
            && _caster != null
            && activator == _caster
            && _activeSkillActivated == false)        // only 1 time
        {
            DisplayOnIcon();
            _activeSkillActivated = true;
            _haveIcon = true;
        }
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.endWholeRoundEvent -= EndWholeRound;
        SkillInstance.beforeUseActiveSkillEvent -= BeforeUseActiveSkillFunc;
        SkillInstance.alterToPlayerDamage3Event -= _functionCalledWhenPlayerTakeDamage;
        SkillInstance.separateEnemyAttackEvent -= _separateEnemeyAttakTime;
        SkillInstance.afterSkillCancelEvent -= AfterSkillCancelEvent;
    }

    void AfterSkillCancelEvent()
    {
        // Adds the arming hook back after a skill cancel.
        SkillInstance.beforeUseActiveSkillEvent += BeforeUseActiveSkillFunc;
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
        if (ignoreSideEffect)
            return;

        // Hides the icon on any lethal hit above the threshold, even when the skill is not armed
        // or survival is spent.
        if (isTesting == false && damage <= PlayerData.mCurrentHP * -1 && (PlayerData.mCurrentHP / PlayerData.mMaxHP) >= _overPercent)
        {
            DisplayOffIcon();
        }

        // Example: after surviving once in a round, a second lethal hit that round still passes
        // through _survivingThisTurn. After EndWholeRound clears that flag, _survived blocks
        // further survival.
        if (_haveIcon && isTesting == false && _activeSkillActivated &&
            ((_survived == false) || _survivingThisTurn)
            && damage <= PlayerData.mCurrentHP * -1 
            && (PlayerData.mCurrentHP / PlayerData.mMaxHP) >= _overPercent)
        {
            DisplayOffIcon();
            _survivingThisTurn = true;
            _survived = true;
            float amountAlter = damage;
            // Same arithmetic as the plain survive skill: HP 500 and damage -700 give -499 and an
            // absorbed 201.
            damage = -PlayerData.mCurrentHP + 1;
            amountAlter = damage - amountAlter;
            StaticData.CanSurviveHandler.SetDamage(amountAlter);
            if (isTesting == false)
            {
                if (_reflectDamage && enemyInstance != null && directAttack)
                {
                    if (Puzzle.duringPuzzleRound)
                    {
                        Labyrinth.blockEndWholeRoundCounter++;
                    }
                    else
                    {
                        GUILibObject.DisableGUIButton();
                    }
                    if (_reflectElement == reflectElementType.ATTACK_ELEMENT)
                    {
                        _element = element;
                    }
                    CoroutineControl.instance.StartCoroutine(Attack(enemyInstance, StaticData.CanSurviveHandler.GetDamage()));
                }
                _caster.UsePassiveSkill();
            }
        }
        else
        {
            if (isTesting == false)
            {
                // A reflection also starts here whenever the handler holds a positive absorbed
                // amount, even without a survival this hit.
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
            // MONSTER_ELEMENT takes the caster's element at strike time.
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
        CoroutineControl.instance.StartCoroutine(GUILibObject.EnableGUIButtonWithCheck(1));
    }

    void _separateEnemeyAttakTime(EnemyInstance enemyInstance,
                                  ref bool canAttack,
                                  ref float time,
                                  ref float overrideDamage,
                                  ref float additionalTimeBeforeAttack)
    {
        // Keeps enemy attack time at least 0.3; longer values are left as they are.
        if (time < 0.3f)
        {
            time = 0.3f;
        }
    }

    /// <summary>
    /// Writes three ints in the order _survived, _activeSkillActivated, _haveIcon;
    /// _survivingThisTurn is not stored.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // boolean element = 1 int
        saveArray[saveArrayCounter++] = (_survived) ? 1 : 0;
        saveArray[saveArrayCounter++] = (_activeSkillActivated) ? 1 : 0;
        saveArray[saveArrayCounter++] = (_haveIcon) ? 1 : 0;
    }

    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        _survived = (saveArray[saveArrayCounter++] == 1) ? true : false;
        _activeSkillActivated = (saveArray[saveArrayCounter++] == 1) ? true : false;
        _haveIcon = (saveArray[saveArrayCounter++] == 1) ? true : false;
        // DisplayOnIcon reads onOffActiveSkillT, which is set by CreateIcon in Activate.
        if (_survived == false && _activeSkillActivated && _haveIcon)
        {
            DisplayOnIcon();
        }
    }
}
