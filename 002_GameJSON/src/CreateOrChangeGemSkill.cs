/*
 * Runs four kinds of battle skill effects: a heal whose overflow above max HP becomes damage to
 * all enemies, a gem conversion that turns a chosen number of puzzle gems to a target element, a
 * timed status that keeps a damage-taken outcome active, and an active skill that adds a status
 * multiplying attack power by element and race. The classes read and change shared static game
 * state in PlayerData, Labyrinth, Puzzle and SkillInstance. Some effects subscribe handlers to
 * SkillInstance events and must remove them when they end. Persistent state is written to and read
 * from an int array through a shared counter, so each Save and its loading code must use the same
 * field order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OBDEZA;

/// <summary>
/// Heals by max HP times _healPercent; any part of that heal that would push HP past max is dealt
/// as elemental damage to every enemy.
/// </summary>
public class HealAndAreaDamageSkill : ActiveSkill
{
    /// <summary>
    /// The values live in these param wrappers and are read and written only through the private
    /// properties below; _e_considerDefence holds 1 for true and 0 for false.
    /// </summary>
    MFloatParam _e_healPercent = new MFloatParam();
    MIntParam _e_considerDefence = new MIntParam(0);
    MIntParam _e_element = new MIntParam();
    MFloatParam _e_attackPercent = new MFloatParam();

    /// <summary>
    /// attackPercent scales only the overflow damage, and element is passed both to the large
    /// effect and to the damage call.
    /// </summary>
    public HealAndAreaDamageSkill(float healPercent, bool considerDefence = true, int element = 0, float attackPercent = 1f)
    {
        _healPercent = healPercent;
        _considerDefence = considerDefence;
        isAttackSkill = true;
        _element = element;
        _attackPercent = attackPercent;
    }

    float _healPercent { get { return _e_healPercent.Value; } set { _e_healPercent.Value = value; } }
    bool _considerDefence { get { return _e_considerDefence.Value == 1; } set { _e_considerDefence.Value = value ? 1 : 0; }}
    int _element { get { return _e_element.Value; } set { _e_element.Value = value; }}
    float _attackPercent { get { return _e_attackPercent.Value; } set { _e_attackPercent.Value = value; }}

    /// <summary>
    /// Usable only while HP is below max, so at full HP the skill cannot be used even though its
    /// whole heal would become overflow damage.
    /// </summary>
    public override bool CheckCanUse()
    {
        if (PlayerData.mCurrentHP < PlayerData.mMaxHP)
        {
            return true;
        }
        return false;
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        // Buttons stay disabled until HPRecover re-enables them, about 0.8 seconds later.
        GUILibObject.DisableGUIButton();
        // Overflow example: max 1000, percent 0.5, current 800 gives 500 + 800 − 1000 = 300
        // damage, before _attackPercent is applied.
        if (PlayerData.mMaxHP * _healPercent + PlayerData.mCurrentHP > PlayerData.mMaxHP)
        {
            float additionalDamage = PlayerData.mMaxHP * _healPercent + PlayerData.mCurrentHP - PlayerData.mMaxHP;
            // The coroutines run side by side on CoroutineControl.instance, and their delays (0.6
            // s heal, 0.7 s bar flash, 0.8 s attack) set the order in which the effects appear.
            CoroutineControl.instance.StartCoroutine(Attack(additionalDamage, playerMonster));
            CoroutineControl.instance.StartCoroutine(FullHPRecover());
        }
        {
            // This block always runs, with or without overflow, and heals max×percent; the HP
            // stops at max. For example, 1000×0.5 on 800 fills the HP.
            CoroutineControl.instance.StartCoroutine(HPRecover(PlayerData.mMaxHP * _healPercent));
            // The number shown is the full max×percent, not the smaller amount actually restored
            // when HP hits max.
            Labyrinth.playerHealingDisplayHandler.GetHeal(PlayerData.mMaxHP * _healPercent, forceDisplay: false, underDistortion: false, useShortenWord: false);
        }
        // Saves at once and again at the end of HPRecover, after the heal has been applied.
        RestoreGameplay.SaveGame(false);
    }

    /// <summary>
    /// Waits for the heal effects, then deals the overflow times _attackPercent; for example 300 ×
    /// 1.5 = 450.
    /// </summary>
    IEnumerator Attack(float damage, PlayerMonsterInstance playerMonsterInstance)
    {
        yield return new WaitForSeconds(0.8f);
        SkillInstance.skillEffect.largeEffect(_element, _element);
        Labyrinth.instance.DamageAllEnemy(damage * _attackPercent, _element, playerMonsterInstance, _considerDefence, false, false, true, 8);
    }

    /// <summary>
    /// Flashes the HP bar alpha from 1 to 0.5 and back over 0.5 with a linear curve; a new
    /// color-animation component is added on each overflow.
    /// </summary>
    IEnumerator FullHPRecover()
    {
        yield return new WaitForSeconds(0.7f);

        Color[] hpBarFlashColors = new Color[3]
        {
            new Color(1f, 1f, 1f, 1f),
            new Color(1f, 1f, 1f, 0.5f),
            new Color(1f, 1f, 1f, 1f)
        };
        Labyrinth.newHPBarT.gameObject.AddComponent<Animate_TKSpriteColor>().init(hpBarFlashColors, 0.5f, CurveMode.Linear,  1f);
    }

    /// <summary>
    /// Plays the heal effect, applies the heal, closes the heal display, then re-enables the
    /// buttons that Activate disabled and saves.
    /// </summary>
    IEnumerator HPRecover(float hpr)
    {
        yield return new WaitForSeconds(0.6f);
        SkillInstance.lab.HpERcoverEffectPlay();
        SkillInstance.lab.ApplyEffectToPlayer(hpr);
        yield return new WaitForSeconds(0.1f);
        Labyrinth.playerHealingDisplayHandler.EndDisplay(null, null);
        yield return new WaitForSeconds(0.1f);
        GUILibObject.EnableGUIButton();
        RestoreGameplay.SaveGame(false);
    }
}

/// <summary>
/// Turns up to _amount gems whose element is in _element into _toElement, picking from priority
/// buckets; it can also start a skill outcome whose end is tied either to the end of this skill's
/// use or to the end of a whole round with a move.
/// </summary>
public class ChangeElementGemMayReActive : ChangeGemElementActiveSkillParent
{
    MIntParam _e_toElement = new MIntParam();
    MIntParam _e_toRace = new MIntParam();
    MIntParam _e_amount = new MIntParam();

    MFloatParam _e_reActivePercent = new MFloatParam(0f);
    MBoolParam _e_changeLv2 = new MBoolParam(false);
    MBoolParam _e_canReActive = new MBoolParam(false);
    MIntParam _e_maxAmount = new MIntParam();
    MIntParam _e_minAmount = new MIntParam();

    /// <summary>
    /// _element and _order are parallel: _order[i] is the bucket for gems of _element[i], and
    /// higher buckets are picked first; the values must lie in 0..5 because Activate builds six
    /// buckets.
    /// </summary>
    MIntArray _element;
    MIntArray _order;
    /// <summary>
    /// When a rolled amount is found in this list, the caster's cooldown is reduced by one.
    /// </summary>
    MIntArray _reduceAmount;

    SkillOutcome _skillOutcome;

    SkillCondition _skillCondition;

    /// <summary>
    /// 1 ends the outcome at the end of a whole round in which the player has moved; any other
    /// value ends it when this skill's use ends.
    /// </summary>
    int _deactivateTime;

    SkillCondition _skillConditionToOverrideAmountChance;

    /// <summary>
    /// _overrideChance and _overrideAmount are parallel: each chance is a slice of [0, 1] laid end
    /// to end, and the amount at the same index is used when the roll falls in that slice.
    /// </summary>
    float[] _overrideChance;
    int[] _overrideAmount;

    /// <summary>
    /// Both flags are written by Save and read by Load, so a round-end outcome survives a reload.
    /// </summary>
    bool isActivated;
    bool activateSOWhenLoaded;

    MBoolParam _canGemBeLv2 = new MBoolParam(false);
    MBoolParam _lv2becomeLV2 = new MBoolParam(false);
    MBoolParam _toRaceBecomeToRace = new MBoolParam(false);

    /// <summary>
    /// Only 1 changes anything: bucket orders are then lowered for elements present in the team.
    /// </summary>
    int _reOrderType;

    FloatInterface _overrideFloatAmount;

    /// <summary>
    /// Constructor for a random amount in minAmount..maxAmount with optional override rules;
    /// _reOrderType stays 0 here.
    /// </summary>
    public ChangeElementGemMayReActive(
        int[] element,
        int[] order,
        int toElement,
        int minAmount,
        int maxAmount,
        int[] reduceAmount,
        bool changeLv2 = false, 
        SkillOutcome skillOutCome = null,
        bool canGemBeLv2 = true,
        bool lv2becomeLV2 = false,
        SkillCondition skillConditionToOverrideAmountChance = null,
        float[] overrideChance = null,
        int[] overrideAmount = null,
        int toRace = -1,
        SkillCondition skillCondition = null,
        int deactivateTime = -1,
        bool toRaceBecomeToRace = true,
        FloatInterface overrideFloatAmount = null
        )
    {
        _skillConditionToOverrideAmountChance = skillConditionToOverrideAmountChance;
        _overrideChance = overrideChance;
        _overrideAmount = overrideAmount;
        _element = new MIntArray(element);
        _order = new MIntArray(order);
        _toElement = toElement;
        _toRace = toRace;
        _minAmount = minAmount;
        _maxAmount = maxAmount;
        _reduceAmount = MIntArray.ConvertFromIntArray(reduceAmount);
        _changeLv2 = changeLv2;
        _skillOutcome = skillOutCome;
        _skillCondition = skillCondition;
        _deactivateTime = deactivateTime;

        _canGemBeLv2 = new MBoolParam(canGemBeLv2);
        _lv2becomeLV2 = new MBoolParam(lv2becomeLV2);
        _overrideFloatAmount = overrideFloatAmount;
        _toRaceBecomeToRace = new MBoolParam(toRaceBecomeToRace);
    }

    /// <summary>
    /// Constructor for a fixed amount; _skillCondition stays null, _deactivateTime 0 and
    /// _overrideFloatAmount null.
    /// </summary>
    public ChangeElementGemMayReActive(
        int[] element,
        int[] order,
        int toElement,
        int amount,
        bool changeLv2 = false,
        SkillOutcome skillOutCome = null,
        bool canGemBeLv2 = true,
        bool lv2becomeLV2 = false,
        int reOrderType = 0)
    {
        _element = MIntArray.ConvertFromIntArray(element);
        _order = MIntArray.ConvertFromIntArray(order);
        _toElement = toElement;
        _amount = amount;
        _changeLv2 = changeLv2;
        _skillOutcome = skillOutCome;
        _canGemBeLv2 = new MBoolParam(canGemBeLv2);
        _lv2becomeLV2 = new MBoolParam(lv2becomeLV2);
        _reOrderType = reOrderType;
    }

    int _toElement { get { return _e_toElement.Value; } set { _e_toElement.Value = value; } }
    int _toRace { get { return _e_toRace.Value; } set { _e_toRace.Value = value; } }
    int _amount { get { return _e_amount.Value; } set { _e_amount.Value = value; } }

    float _reActivePercent { get { return _e_reActivePercent.Value; } set { _e_reActivePercent.Value = value; } }
    bool _changeLv2 { get { return _e_changeLv2.Value; } set { _e_changeLv2.Value = value; } }
    bool _canReActive { get { return _e_canReActive.Value; } set { _e_canReActive.Value = value; } }
    int _maxAmount { get { return _e_maxAmount.Value; } set { _e_maxAmount.Value = value; } }
    int _minAmount { get { return _e_minAmount.Value; } set { _e_minAmount.Value = value; } }


    /// <summary>
    /// Refuses when no gem of any listed element is found, then asks the base check with a per-gem
    /// predicate: a gem counts if it can be changed by skills and its element is listed, unless
    /// changing it would leave it unchanged.
    /// </summary>
    public override bool CheckCanUse()
    {
        if (_element != null && _element.Length > 0)
        {
            int amount = 0;
            for (int i = 0; i < _element.Length; i++)
            {
                amount += SkillInstance.GetGemIndexOfElement(_element[i], true).Length;
            }
            if (amount <= 0)
                return false;
        }


        return _CheckCanUse(delegate(PuzzleGem g) {
            if (g.cannotBeChangedBySkill.isTrue)
            {
                return false;
            }
            
            if (Array.IndexOf(_element.ToIntArray(), g.element) != -1)
            {
                // A gem that is already level 2 of the target element is not counted when level 2
                // gems cannot level again.
                if (_changeLv2 && g.gemLv == 2 && !_lv2becomeLV2.Value && g.element == _toElement)
                {
                    return false;
                }
                // A gem already carrying the target race is not counted when _toRaceBecomeToRace
                // is off; _toRace 0 or below skips this check.
                if ( _toRace > 0 && g.HaveStatus<RaceGemStatus>() && !_toRaceBecomeToRace.Value && g.GetStatus<RaceGemStatus>().GetRace() == _toRace )
                {
                    return false;
                }
                return true;
            }
            return false;
        });
    }


    /// <summary>
    /// Called at the end of any skill's use; it ignores other skills and removes itself, so the
    /// outcome is deactivated only once.
    /// </summary>
    void EndUseSkillFunc(ActiveSkill activeSkill, PlayerMonsterInstance caster)
    {
        if (activeSkill != this)
            return;
        SkillInstance.endUseSkillEvent -= EndUseSkillFunc;
        if (_skillOutcome != null)
        {
            _skillOutcome.DeActivate();
        }
    }

    /// <summary>
    /// Layout: one flag, then isActivated only when the flag is set; Load reads the same layout.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = activateSOWhenLoaded? 1: 0;
        if (activateSOWhenLoaded)
        {
            saveArray[saveArrayCounter++] = isActivated? 1: 0;
        }
    }
    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        activateSOWhenLoaded = saveArray[saveArrayCounter++] == 1 ? true: false;
        if (activateSOWhenLoaded)
        {
            isActivated = saveArray[saveArrayCounter++] == 1 ? true: false;
            if (isActivated)
            {
                // The caster is not saved, so the outcome is reactivated with
                // _defaultPlayerMonsterInstance and the round-end handler is subscribed again.
                _skillOutcome.Activate(_skillCondition, _defaultPlayerMonsterInstance);
                SkillInstance.endWholeRoundEvent += EndUseSkillWholeRoundFunc;
            }
        }
    }

    /// <summary>
    /// A whole round that ends without a player move leaves the outcome active; the first one with
    /// a move ends it, clears both saved flags and unsubscribes.
    /// </summary>
    void EndUseSkillWholeRoundFunc()
    {
        if (isActivated && Puzzle.protectedData.haveMoved)
        {
            _skillOutcome.DeActivate();
            isActivated = false;
            activateSOWhenLoaded = false;
            SkillInstance.endWholeRoundEvent -= EndUseSkillWholeRoundFunc;
        }
    }
    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        // Without a reorder type the buckets come straight from _order.
        int[] reOrderArray = this._order.ToIntArray();
        switch(_reOrderType)
        {
            // For type 1, each team monster whose element is in _element lowers that element's
            // order by one, but never below 1. For example, two monsters of an element with order
            // 3 bring it down to 1. A monster whose element is not in _element changes nothing.
            case 1:
                int[] tempOrderArray = _order.ToIntArray();
                for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
                {
                    int index = MIntArray.IndexOf(_element, Labyrinth.LevelPlayerMonster[i].mData.mElement);
                    if (index != -1)
                        tempOrderArray[index] = tempOrderArray[index] <= 1 ? tempOrderArray[index] : tempOrderArray[index] - 1;
                }
                reOrderArray = tempOrderArray;
                break;
        }

        if (_skillOutcome != null)
        {
            if (_skillCondition != null)
            {

                switch (_deactivateTime)
                {
                    // Setting both flags makes Save record the outcome so Load can restore it.
                    case 1:
                        isActivated = true;
                        activateSOWhenLoaded = true;
                        _skillOutcome.Activate(_skillCondition, playerMonster);
                        SkillInstance.endWholeRoundEvent += EndUseSkillWholeRoundFunc;
                        break;
                    case -1:
                    default:
                        _skillOutcome.Activate(_skillCondition, playerMonster);
                        SkillInstance.endUseSkillEvent += EndUseSkillFunc;
                        break;
                }
            }
            else
            {
                _skillOutcome.Activate(null, playerMonster);
                SkillInstance.endUseSkillEvent += EndUseSkillFunc;
            }
        }

        // The float amount source is bound to the caster and activated here, before its value
        // replaces _amount further down.
        if (_overrideFloatAmount != null)
        {
            _overrideFloatAmount.SetPlayerMonsterInstance(playerMonster);
            _overrideFloatAmount.Activate();
        }

        // special _toElement = -1, _toRace = -1;
        if (_toElement == -1)
        {
            // This writes the stored field, so the caster's element is kept for later activations
            // and -1 is not seen again; the same holds for _toRace becoming 0.
            _toElement = playerMonster.mData.mElement;
        }
        if (_toRace == -1)
        {
            _toRace = 0;
        }

        // The amount is rolled only when both limits are positive; otherwise the stored _amount is
        // used.
        if (_minAmount > 0 && _maxAmount > 0)
        {
            if (_overrideAmount != null && _overrideChance != null && _skillConditionToOverrideAmountChance != null)
            {
                _skillConditionToOverrideAmountChance.Activate(playerMonster);
                if (_skillConditionToOverrideAmountChance.IsValid())
                {
                    // Example: chances {0.5, 0.3, 0.2}, amounts {3, 4, 5}, rand 0.6: the first
                    // slice 0–0.5 fails and tempFloat becomes 0.5, then 0.5–0.8 holds, so _amount
                    // is 4. If the chances sum below 1 and rand falls past them, _amount is left
                    // as it was.
                    float rand = RandLib.Range(0f, 1f, RandType.SkillAI);
                    float tempFloat = 0f;
                    for (int i = 0; i < _overrideChance.Length; i++)
                    {
                        if (rand >= tempFloat && rand <= (tempFloat + _overrideChance[i]))
                        {
                            _amount = _overrideAmount[i];
                            break;
                        }
                        tempFloat += _overrideChance[i];
                    }
                }
                else
                {
                    // The cooldown reduction is checked only on this plain roll, never when an
                    // override amount was picked.
                    _amount = RandLib.Range(_minAmount, _maxAmount + 1, RandType.SkillAI);

                    if (MIntArray.IndexOf(_reduceAmount, _amount) != -1)
                    {
                        playerMonster.ReduceCD(1);
                    }
                }

                // The override condition is deactivated whether or not it was valid.
                _skillConditionToOverrideAmountChance.DeActivate();
            }
            else
            {
                _amount = RandLib.Range(_minAmount, _maxAmount + 1, RandType.SkillAI);

                if (MIntArray.IndexOf(_reduceAmount, _amount) != -1)
                {
                    playerMonster.ReduceCD(1);
                }
            }
        }

        if (_overrideFloatAmount != null)
        {
            // The float source overrides any rolled amount, and the cast drops the fraction: 3.9
            // becomes 3.
            _amount = (int) _overrideFloatAmount.Value;
        }

        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement), true);

        MIntArray isFounds = GetPuzzleGemIndex();

        // Bucket 0 also collects target-element gems that cannot level further, so they are picked
        // last.
        List<MIntParam>[] finalWantToChangeIndex = new List<MIntParam>[6];
        for (int i = 0; i < 6; i++)
        {
            finalWantToChangeIndex[i] = new List<MIntParam>();
        }

        List<MIntParam> finalFoundArray = new List<MIntParam>();

        // amountTemp starts as a copy of the stored amount, so counting into it leaves _amount at 0
        // until the pass is over.
        MIntParam amountTemp = new MIntParam(_amount);

        for (int i = 0; i < isFounds.Length; i++)
        {
            int index = MIntArray.IndexOf(_element, Puzzle.instance.puzzleGems[isFounds[i]].element);
            if (index != -1)
            {
                // A gem already of the target element goes to its own bucket only if it can level
                // up: level 1 always, level 2 too when _lv2becomeLV2 is set; when _canGemBeLv2 is
                // off such gems are handled like any other listed gem.
                if (_canGemBeLv2.Value && Puzzle.instance.puzzleGems[isFounds[i]].element == _toElement)
                {
                    if (_lv2becomeLV2.Value)
                    {
                        if (Puzzle.instance.puzzleGems[isFounds[i]].gemLv == 1 || Puzzle.instance.puzzleGems[isFounds[i]].gemLv == 2)
                        {
                            if (_toRace != 0 && !_toRaceBecomeToRace.Value && Puzzle.instance.puzzleGems[isFounds[i]].HaveStatus<RaceGemStatus>() && Puzzle.instance.puzzleGems[isFounds[i]].GetStatus<RaceGemStatus>().GetRace() == _toRace)
                            {
                                // Skips a gem that already has the target race when the race may
                                // not be applied again.
                                continue;
                            }
                            finalWantToChangeIndex[reOrderArray[index]].Add(isFounds.getMIntParam(i));
                        }
                        else
                        {
                            finalWantToChangeIndex[0].Add(isFounds.getMIntParam(i));
                        }
                    }
                    else
                    {
                        if (Puzzle.instance.puzzleGems[isFounds[i]].gemLv == 1)
                        {
                            finalWantToChangeIndex[reOrderArray[index]].Add(isFounds.getMIntParam(i));
                        }
                        else
                        {
                            finalWantToChangeIndex[0].Add(isFounds.getMIntParam(i));
                        }
                    }
                }
                else
                {
                    finalWantToChangeIndex[reOrderArray[index]].Add(isFounds.getMIntParam(i));
                }

            }


            // With _amount 0, every found gem of the target element is counted, even those whose
            // element is not in _element.
            if (_amount == 0)
            {
                if (Puzzle.instance.puzzleGems[isFounds[i]].element == _toElement)
                {
                    amountTemp.Value++;
                }
            }

        }
        // Example: _amount 0 and four gems of the target element make _amount 4; amountTemp is
        // then set to 0 so that _amount is put back to 0 below, keeping 0 as the
        // count-at-activation mode for the next use.
        if (_amount == 0)
        {
            _amount = amountTemp.Value;
            amountTemp.Value = 0;
        }

        // Walks the buckets from 5 down to 0, shuffling each and taking what Shuffle returns for
        // the remaining count; for example amount 5 with 2 gems in bucket 3 and 6 in bucket 1
        // takes both from bucket 3, then 3 at random from bucket 1.
        for (int i = 5; i >= 0; i--)
        {
            if (finalFoundArray.Count == _amount)
            {
                break;
            }
            if (finalWantToChangeIndex[i].Count != 0)
            {
                int tempAmount = _amount - finalFoundArray.Count;
                MIntParam[] pickedIndices = RandLib.Shuffle(finalWantToChangeIndex[i], tempAmount, RandType.SkillAI);
                for (int j = 0; j < pickedIndices.Length; j++)
                {
                    finalFoundArray.Add(pickedIndices[j]);
                }
            }
        }

        if (amountTemp.Value == 0)
        {
            _amount = 0;
        }

        // The param fields themselves are passed, with the count actually picked, which is below
        // _amount when too few gems were found.
        Puzzle.SkillChangeElement(new MIntArray(finalFoundArray.ToArray()), _e_toElement, _e_changeLv2, finalFoundArray.Count, RandType.SkillAI, raceChangeOnly: _toRace);

        RestoreGameplay.SaveGame(false);
    }
}

/// <summary>
/// Keeps a damage-taken outcome active for a number of turns, or until an optional condition
/// becomes valid, and saves enough of its settings to rebuild it.
/// </summary>
public class HurtPlayerStatus : PlayerStatus
{
    float _theValue;
    readonly bool _isAbsoluteValue;
    readonly bool _isContinuous;
    readonly bool _isCanSurvive;
    SkillOutcome _skillOutcome;
    SkillCondition _skillConditionToDeactivate;

    /// <summary>
    /// The outcome is not built here; Activate creates it from these values.
    /// </summary>
    public HurtPlayerStatus(int numOfTurn, int id, PlayerMonsterInstance playerMonster, float theValue, bool isAbsoluteValue = true, bool isContinuous = false, bool isCanSurvive = false, SkillCondition skillConditionToDeactivate = null)
    {
        turnLeft = numOfTurn;
        this.id = id;
        _playerMonsterInstance = playerMonster;
        _theValue = theValue;
        _isAbsoluteValue = isAbsoluteValue;
        _isContinuous = isContinuous;
        _isCanSurvive = isCanSurvive;
        _skillConditionToDeactivate = skillConditionToDeactivate;
    }

    /// <summary>
    /// Settings are copied from the outcome only when it is a damage-taken outcome; any other
    /// outcome is dropped, and Activate then builds one from the defaults set below.
    /// </summary>
    public HurtPlayerStatus(int numOfTurn, int id, PlayerMonsterInstance playerMonster, SkillOutcome skillOutcome, SkillCondition skillConditionToDeactivate = null)
    {
        turnLeft = numOfTurn;
        this.id = id;
        _playerMonsterInstance = playerMonster;
        grouping = new int[1];
        if (skillOutcome is SO_PlayerDamageTakenBeforeEndWholeRound)
        {
            _skillOutcome = skillOutcome;
            SO_PlayerDamageTakenBeforeEndWholeRound damageTakenOutcome = (SO_PlayerDamageTakenBeforeEndWholeRound)_skillOutcome;
            _theValue = damageTakenOutcome.GetTheValue();
            _isAbsoluteValue = damageTakenOutcome.GetIsAbsoluteValue();
            _isContinuous = damageTakenOutcome.GetIsContinuous();
            _isCanSurvive = damageTakenOutcome.GetIsCanSurvive();
        }
        else
        {
            _theValue = 1f;
            _isAbsoluteValue = false;
            _isContinuous = false;
            _isCanSurvive = false;
        }
        _skillConditionToDeactivate = skillConditionToDeactivate;
    }

    /// <summary>
    /// Reads fields in the order Save writes them after its leading constant; the condition to
    /// deactivate is not saved and is recovered from the skill with this id.
    /// </summary>
    public HurtPlayerStatus(int[] saveArray, ref int saveArrayCounter)
    {
        turnLeft = saveArray[saveArrayCounter++];
        id = saveArray[saveArrayCounter++];
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        // The value was saved times 10000, so 2500 reads back as 0.25.
        _theValue = saveArray[saveArrayCounter++] / 10000f;
        _isAbsoluteValue = saveArray[saveArrayCounter++] == 1;
        _isContinuous = saveArray[saveArrayCounter++] == 1;
        _isCanSurvive = saveArray[saveArrayCounter++] == 1;
        int groupingLength = saveArray[saveArrayCounter++];
        grouping = new int[groupingLength];
        for (int i = 0; i < groupingLength; i++)
        {
            grouping[i] = saveArray[saveArrayCounter++];
        }

        ActiveSkill activeSkill = ActiveSkill.SkillInit(id);
        if (activeSkill is FreezeEnemyAndChangeElement)
        {
            _skillConditionToDeactivate = ((FreezeEnemyAndChangeElement)activeSkill)._skillConditionToDeactivate;
        }
        else if (activeSkill is MultiActiveSkill && ((MultiActiveSkill)activeSkill)._activeSkillArray != null)
        {
            // The loop keeps the condition of the last matching skill in the array.
            ActiveSkill[] activeSkillArray = ((MultiActiveSkill)activeSkill)._activeSkillArray;
            for (int i = 0; i < activeSkillArray.Length; i++)
            {
                if (activeSkillArray[i] != null && activeSkillArray[i] is FreezeEnemyAndChangeElement)
                {
                    _skillConditionToDeactivate = ((FreezeEnemyAndChangeElement)activeSkillArray[i])._skillConditionToDeactivate;
                }
            }
        }
    }

    /// <summary>
    /// Builds the outcome on first use, activates it and sets the status icon.
    /// </summary>
    public override void Activate()
    {
        if (_skillOutcome == null)
        {
            _skillOutcome = new SO_PlayerDamageTakenBeforeEndWholeRound(_theValue, _isAbsoluteValue, _isContinuous, _isCanSurvive, null);
        }
        _skillOutcome.Activate(null, null);
        iconIndex = IconIndex.ICON212;
    }

    public override void DeActivate()
    {
        _skillOutcome.DeActivate();
    }

    /// <summary>
    /// Counts down one turn per end of round; a valid condition ends the status at once. Example:
    /// turnLeft 2 returns false, then true on the next call after deactivating the outcome.
    /// </summary>
    public override bool FunctionCalledEachEndRound()
    {
        turnLeft--;
        if (_skillConditionToDeactivate != null)
        {
            _skillConditionToDeactivate.Activate(_playerMonsterInstance);
            if (_skillConditionToDeactivate.IsValid())
            {
                turnLeft = 0;
            }
        }
        if (turnLeft <= 0)
        {
            DeActivate();
            return true;
        }
        return false;
    }

    /// <summary>
    /// The constant written first is not read back by the loading constructor, which starts at
    /// turnLeft; the other fields must stay in the order that constructor reads them.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = 75;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = id;
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        // Four decimal places are kept: 0.35 is stored as 3500, and any finer digits are cut by
        // the cast.
        saveArray[saveArrayCounter++] = (int)(_theValue * 10000f);
        saveArray[saveArrayCounter++] = _isAbsoluteValue ? 1 : 0;
        saveArray[saveArrayCounter++] = _isContinuous ? 1 : 0;
        saveArray[saveArrayCounter++] = _isCanSurvive ? 1 : 0;
        saveArray[saveArrayCounter++] = grouping.Length;
        for (int i = 0; i < grouping.Length; i++)
        {
            saveArray[saveArrayCounter++] = grouping[i];
        }
    }
}

/// <summary>
/// Active skill that adds a status multiplying the attack power of team members of chosen elements,
/// more when their race also matches.
/// </summary>
public class AddSpecificElementDamageByStatus_AS : PlayerStatusActiveSkill
{
    int[] _element;
    int[] _race;
    float _matchOnePercent;
    float _matchTwoPercent;

    public AddSpecificElementDamageByStatus_AS(int numOfTurn, int id, int[] element, int[] race, float matchOnePercent, float matchTwoPercent)
    {
        // Uses the same grouping value 150 that the status sets for itself in Activate.
        _grouping = (protectedIntArray)new int[] { 150 };
        _id = id;
        _numOfTurn = numOfTurn;
        _element = element;
        _race = race;
        _matchOnePercent = matchOnePercent;
        _matchTwoPercent = matchTwoPercent;
    }

    /// <summary>
    /// Usable only when the base check allows it and at least one status is present.
    /// </summary>
    public override bool CheckCanUse()
    {
        if (!base.CheckCanUse())
        {
            return base.CheckCanUse();
        }
        int numberOfStatus = SkillInstance.GetNumberOfStatus();
        if (numberOfStatus > 0)
        {
            return true;
        }
        return false;
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        SkillInstance.lab.AddStatus(new AddSpecificElementDamageByStatus_Status(_numOfTurn, _id, _element, _race, _matchOnePercent, _matchTwoPercent, playerMonster), true);
    }
}

/// <summary>
/// While active, multiplies at each player attack the aim power of team members whose element is
/// listed, using the second percent when their race is also listed.
/// </summary>
public class AddSpecificElementDamageByStatus_Status : PlayerStatus
{
    int[] _element;
    int[] _race;
    float _matchOnePercent;
    float _matchTwoPercent;

    public AddSpecificElementDamageByStatus_Status(int numOfTurn, int id, int[] element, int[] race, float matchOnePercent, float matchTwoPercent, PlayerMonsterInstance playerMonster)
    {
        turnLeft = numOfTurn;
        _element = element;
        _race = race;
        _matchOnePercent = matchOnePercent;
        _matchTwoPercent = matchTwoPercent;
        _playerMonsterInstance = playerMonster;
        this.id = id;
    }

    /// <summary>
    /// Reads the layout Save writes after its leading constant: turns, id, element count and
    /// values, race count and values, both percents, then the caster's index.
    /// </summary>
    public AddSpecificElementDamageByStatus_Status(int[] saveArray, ref int saveArrayCounter)
    {
        turnLeft = saveArray[saveArrayCounter++];
        id = saveArray[saveArrayCounter++];
        _element = new int[saveArray[saveArrayCounter++]];
        for (int i = 0; i < _element.Length; i++)
        {
            _element[i] = saveArray[saveArrayCounter++];
        }
        _race = new int[saveArray[saveArrayCounter++]];
        for (int i = 0; i < _race.Length; i++)
        {
            _race[i] = saveArray[saveArrayCounter++];
        }
        // Percents are stored times 100, so 150 reads back as 1.5; a value like 1.255 was cut to
        // 125 on save and returns as 1.25.
        _matchOnePercent = saveArray[saveArrayCounter++] / 100f;
        _matchTwoPercent = saveArray[saveArrayCounter++] / 100f;
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
    }

    /// <summary>
    /// Subscribes to the attack event and picks an icon for a single listed element; several
    /// elements or any element value not handled below give ICON027.
    /// </summary>
    public override void Activate()
    {
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        if (_element != null && _element.Length == 1)
        {
            switch (_element[0])
            {
                case 1:
                    iconIndex = IconIndex.ICON183;
                    break;
                case 2:
                    iconIndex = IconIndex.ICON181;
                    break;
                case 3:
                    iconIndex = IconIndex.ICON184;
                    break;
                case 4:
                    iconIndex = IconIndex.ICON182;
                    break;
                case 5:
                    iconIndex = IconIndex.ICON180;
                    break;
                default:
                    iconIndex = IconIndex.ICON027;
                    break;
            }
        }
        else
        {
            iconIndex = IconIndex.ICON027;
        }
        grouping = new int[] { 150 };
    }

    /// <summary>
    /// Must run to remove the handler; without it the multiplier would keep applying on every
    /// attack.
    /// </summary>
    public override void DeActivate()
    {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
    }

    /// <summary>
    /// Example: aim power 2.0 and percent 1.5 give 3.0. Monsters with aim power of 0.1 or less are
    /// skipped; if any monster was changed, the sound plays once, the player attack is delayed and
    /// the caster shows its passive skill.
    /// </summary>
    void PerformPlayerAttackFunc()
    {
        bool haveMultiplied = false;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Array.IndexOf(_element, Labyrinth.LevelPlayerMonster[i].mData.mElement) != -1 && Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
            {
                float percent = _matchOnePercent;
                if (Array.IndexOf(_race, Labyrinth.LevelPlayerMonster[i].mData.race) != -1)
                {
                    percent = _matchTwoPercent;
                }
                Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower * percent;
                Labyrinth.LevelPlayerMonster[i].JumpDigital();
                haveMultiplied = true;
            }
        }
        if (haveMultiplied)
        {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), true);
            Labyrinth.delayPlayerAttack = true;
            _playerMonsterInstance.UsePassiveSkill();
        }
    }

    /// <summary>
    /// The constant written first is not read by the loading constructor; the rest follows that
    /// constructor's order field for field.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = 71;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = id;
        saveArray[saveArrayCounter++] = _element.Length;
        foreach (int element in _element)
        {
            saveArray[saveArrayCounter++] = element;
        }
        saveArray[saveArrayCounter++] = _race.Length;
        foreach (int race in _race)
        {
            saveArray[saveArrayCounter++] = race;
        }
        // Truncated to whole hundredths, matching the division by 100 on load.
        saveArray[saveArrayCounter++] = (int)(_matchOnePercent * 100f);
        saveArray[saveArrayCounter++] = (int)(_matchTwoPercent * 100f);
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
    }
}
