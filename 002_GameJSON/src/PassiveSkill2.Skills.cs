/*
 * Passive skills built on PassiveSkill2 that change shared battle state in Labyrinth, Element and
 * the party's monster data. The event-driven skills subscribe a handler to a static SkillInstance
 * event in Activate and remove it in DeActivate: they multiply attack power for matching members,
 * let an element also count as hearts, heal after the damage step, or queue extra attacks on
 * enemies. The extra-attack skills raise Labyrinth.blockEndWholeRoundCounter before starting a
 * delayed coroutine and lower it when the coroutine wakes, and they push the ref delayTime out so
 * the caller waits for them. ReduceTotalCD_PS and ReduceCD_PS act once, at activation; ReduceCD_PS
 * also saves whether it fired so a restored game can apply it later. Numeric settings live in
 * MIntParam or MFloatParam objects and are read and written through private properties.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using OBDEZA;

/// <summary>
/// Multiplies mAimPower for each party member whose race is _race or _race2, and whose element is
/// _element unless _element is -1, whenever the player attacks; a separate multiplier can replace
/// the normal one when the whole party matches.
/// </summary>
public class IncreaseSpecificRaceDamage : PassiveSkill2
{
    private PlayerMonsterInstance _caster;

    /// <summary>
    /// When set, its Value is read on every Activate and overwrites _damagePercent, so the
    /// multiplier can change between activations.
    /// </summary>
    private FloatInterface _floatInterface;

    /// <summary>
    /// Every setting of this skill is kept in these param objects; the private properties below are
    /// the only access path the class uses.
    /// </summary>
    MIntParam _e_race = new MIntParam();
    MIntParam _e_race2 = new MIntParam();
    MIntParam _e_element = new MIntParam();
    MFloatParam _e_damagePercent = new MFloatParam();
    MFloatParam _e_damagePercentIfOnlySameRace = new MFloatParam();
    MFloatParam _e_acutalDamagePercent = new MFloatParam();

    /// <summary>
    /// The default damagePercentIfOnlySameRace of -1 turns the all-party bonus off, because
    /// Activate only uses it when it is above 0; an _element of -1 disables the element filter.
    /// </summary>
    public IncreaseSpecificRaceDamage(int race, float damagePercent, float damagePercentIfOnlySameRace = -1)
    {
        _race = race;
        _race2 = -1;
        _damagePercent = damagePercent;
        _damagePercentIfOnlySameRace = damagePercentIfOnlySameRace;
        _element = -1;
    }

    /// <summary>
    /// Same as the one-race constructor, but the normal multiplier comes from floatInterface when
    /// Activate runs.
    /// </summary>
    public IncreaseSpecificRaceDamage(int race, FloatInterface floatInterface, float damagePercentIfOnlySameRace = -1)
    {
        _race = race;
        _race2 = -1;
        _floatInterface = floatInterface;
        _damagePercentIfOnlySameRace = damagePercentIfOnlySameRace;
        _element = -1;
    }


    /// <summary>
    /// The two-race constructors never assign _damagePercentIfOnlySameRace, so the all-party bonus
    /// depends on whatever the param object holds.
    /// </summary>
    public IncreaseSpecificRaceDamage(int race, int race2, float damagePercent)
    {
        _race = race;
        _race2 = race2;
        _damagePercent = damagePercent;
        _element = -1;
    }

    public IncreaseSpecificRaceDamage(int race, int race2, FloatInterface floatInterface)
    {
        _race = race;
        _race2 = race2;
        _floatInterface = floatInterface;
        _element = -1;
    }

    /// <summary>
    /// Adds an element filter: a member must match one of the races and also this element.
    /// </summary>
    public IncreaseSpecificRaceDamage(int race, int race2, float damagePercent, int element)
    {
        _race = race;
        _race2 = race2;
        _damagePercent = damagePercent;
        _element = element;
    }

    public IncreaseSpecificRaceDamage(int race, int race2, FloatInterface floatInterface, int element)
    {
        _race = race;
        _race2 = race2;
        _floatInterface = floatInterface;
        _element = element;
    }


    int _race
    {
        get { return _e_race.Value; }
        set { _e_race.Value = value; }
    }

    int _race2
    {
        get { return _e_race2.Value; }
        set { _e_race2.Value = value; }
    }

    int _element
    {
        get { return _e_element.Value; }
        set { _e_element.Value = value; }
    }

    float _damagePercent
    {
        get { return _e_damagePercent.Value; }
        set { _e_damagePercent.Value = value; }
    }

    float _damagePercentIfOnlySameRace
    {
        get { return _e_damagePercentIfOnlySameRace.Value; }
        set { _e_damagePercentIfOnlySameRace.Value = value; }
    }

    /// <summary>
    /// The multiplier actually applied in theFunction, chosen once per Activate.
    /// </summary>
    float _acutalDamagePercent
    {
        get { return _e_acutalDamagePercent.Value; }
        set { _e_acutalDamagePercent.Value = value; }
    }

    /// <summary>
    /// The multiplier is chosen here and not per attack, so party changes after activation are not
    /// re-checked until the next Activate.
    /// </summary>
    public override void Activate(PlayerMonsterInstance caster)
    {
        // The interface is read first so the copy into _acutalDamagePercent below uses the current
        // value.
        if (_floatInterface != null)
        {
            _damagePercent = _floatInterface.Value;
        }

        _acutalDamagePercent = _damagePercent;

        // Counts members that match race and element filter; for example, with damagePercent 1.5,
        // the bonus 2.0 and a party of 5, all 5 matching gives 2.0 while 4 matching keeps 1.5.
        if (_damagePercentIfOnlySameRace > 0)
        {
            int matchingMemberCount = 0;
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {
                if (Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race) || Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race2))
                {
                    if (_element == -1 || Labyrinth.LevelPlayerMonster[i].mData.IsElement(_element))
                    {
                        matchingMemberCount++;
                    }
                }
            }

            // An empty party also satisfies this, since 0 equals 0.
            if (matchingMemberCount == Labyrinth.LevelPlayerMonster.Count)
            {
                _acutalDamagePercent = _damagePercentIfOnlySameRace;
            }
        }

        _caster = caster;
        // Handler runs on every player attack until DeActivate removes it.
        SkillInstance.performPlayerAttackEvent += theFunction;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.performPlayerAttackEvent -= theFunction;
    }

    /// <summary>
    /// Scales the aim power of matching members in place, for example 1000 * 1.5 = 1500, and plays
    /// each one's JumpDigital animation.
    /// </summary>
    void theFunction()
    {
        bool needPassiveEffect = false;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            // Members with aim power at or below 0.1 are neither boosted nor animated.
            if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
            {
                if ((Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race) ||
                        Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race2)) &&
                        (_element == -1 || Labyrinth.LevelPlayerMonster[i].mData.IsElement(_element)))
                {
                    Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower *
                                                                      _acutalDamagePercent;

                    Labyrinth.LevelPlayerMonster[i].JumpDigital();
                    needPassiveEffect = true;
                }
            }
        }

        // Sound, attack delay and the caster's skill display fire once per attack, only if at
        // least one member was boosted.
        if(needPassiveEffect)
        {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage));
            Labyrinth.delayPlayerAttack = true;
            _caster.UsePassiveSkill();
        }
    }
}

/// <summary>
/// Lets up to two elements also count as hearts through Element.elementAlsoActAsHeart and
/// elementAlsoActAsHeart2; the slot arrays are static, so every instance of this class shares them.
/// </summary>
public class ElementAlsoActAsHeart : PassiveSkill2
{
    MIntParam _e_element = new MIntParam();
    /// <summary>
    /// Element held by each slot; -1 marks an empty slot. Slot 0 is filled first.
    /// </summary>
    static int[] activatedElement = new int[]{
        -1,
        -1
    };
    /// <summary>
    /// Caster per slot, same index as activatedElement, used by _jump to show which monster's skill
    /// fired.
    /// </summary>
    static PlayerMonsterInstance[] _caster = new PlayerMonsterInstance[2];

    public ElementAlsoActAsHeart(int element)
    {
        _element = element;
    }

    private int _element
    {
        get { return _e_element.Value; }
        set { _e_element.Value = value; }
    }

    /// <summary>
    /// The first activation takes slot 0; any later one, while slot 0 is taken, writes slot 1.
    /// </summary>
    public override void Activate(PlayerMonsterInstance caster)
    {
        if (activatedElement[0] == -1) 
        {
            activatedElement[0] = _element;
            Element.elementAlsoActAsHeart = _element;
            _caster[0] = caster;
        }
        else 
        {
            activatedElement[1] = _element;
            Element.elementAlsoActAsHeart2 = _element;
            _caster[1] = caster;
        }

        SkillInstance.startProcessPlayerRoundEvent += effectanimation;
        SkillInstance.eatComboEvent += _jump;

        // The heart bonus grows by 0.5 when only slot 0 is filled, or when both slots hold the
        // same element. Example: one skill gives 0.5; a second of a different element leaves 0.5;
        // a second of the same element makes 1.0.
        if (activatedElement[1] == -1) 
        {
            Labyrinth.alsoActAsHeartIncreasePercent += 0.5f;
        }
        else if (activatedElement[0] == activatedElement[1]) 
        {
            Labyrinth.alsoActAsHeartIncreasePercent += 0.5f;
        }
    }

    /// <summary>
    /// Mirrors Activate: it subtracts 0.5 when the slots are equal or one is empty, then clears
    /// this element's slot, checking slot 0 before slot 1.
    /// </summary>
    public override void DeActivate(PlayerMonsterInstance caster)
    {
        if (activatedElement[0] == activatedElement[1])
        {
            Labyrinth.alsoActAsHeartIncreasePercent -= 0.5f;
        }
        else if (activatedElement[0] == -1 || activatedElement[1] == -1) 
        {
            Labyrinth.alsoActAsHeartIncreasePercent -= 0.5f;
        }

        if (activatedElement[0] == _element) 
        {
            Element.elementAlsoActAsHeart = ((int)Element.elementEnum.Null);
            activatedElement[0] = -1;
        }
        else 
        {
            Element.elementAlsoActAsHeart2 = ((int)Element.elementEnum.Null);
            activatedElement[1] = -1;
        }
		
        SkillInstance.startProcessPlayerRoundEvent -= effectanimation;
        SkillInstance.eatComboEvent -= _jump;
    }

    /// <summary>
    /// At the start of round processing, plays the HP recovery effect if gems of this element were
    /// erased this round, using the element as the index.
    /// </summary>
    void effectanimation()
    {
        if (Puzzle.haveErasedEachRound[_element])
        {
            Labyrinth.instance.HpERcoverEffectPlay();
        }
    }

    /// <summary>
    /// Called on each eaten combo; shows the skill on the caster of every slot whose element
    /// matches the eaten one, so both casters show it when the slots share an element.
    /// </summary>
    void _jump(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent,
        ref float additonalPercentToMagnitude)
    {
        if (element == activatedElement[0])
        {
            _caster[0].UsePassiveSkill();
        }

        if (element == activatedElement[1])
        {
            _caster[1].UsePassiveSkill();
        }
    }

    /// <summary>
    /// Resets the shared slots, both Element globals and the bonus to 0 with a new array; the
    /// _caster array is left as it is.
    /// </summary>
    public override void ReInit()
    {
        activatedElement = new []{-1, -1};
        Element.elementAlsoActAsHeart = ((int)Element.elementEnum.Null);
        Element.elementAlsoActAsHeart2 = ((int)Element.elementEnum.Null);
        Labyrinth.alsoActAsHeartIncreasePercent = 0f;
    }
}



/// <summary>
/// After each enemy damage step in which gems were eaten, heals the player by the caster's mRecover
/// times _recoverPercent.
/// </summary>
public class HealEveryTurn : PassiveSkill2
{
    PlayerMonsterInstance _caster;

    MFloatParam _e_recoverPercent = new MFloatParam();

    public HealEveryTurn(float recoverPercent)
    {
        _recoverPercent = recoverPercent;
    }

    private float _recoverPercent
    {
        get { return _e_recoverPercent.Value; }
        set { _e_recoverPercent.Value = value; }
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;
        SkillInstance.finishDamageEnemyEvent += _functionCalledEachTurn;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.finishDamageEnemyEvent -= _functionCalledEachTurn;
    }

    /// <summary>
    /// Solo mode checks Puzzle.haveEatenGem; coop mode asks whether the caster's own team ate a
    /// gem. Example: mRecover 200 and _recoverPercent 1.5 give 300.
    /// </summary>
    void _functionCalledEachTurn(ref float delayTime)
    {
        if (!Game.runtimeData.isCoopMode && Puzzle.haveEatenGem
            || Game.runtimeData.isCoopMode && CoopModeController.instance.TargetPlayerHadAteGem(_caster._team))
        {
            _caster.UsePassiveSkill();

            // With Bleed the display call passes three false flags; otherwise its defaults are
            // used. The amount is the same in both cases.
            if (PlayerData.HaveStatus(MonsterEffectProperty.Bleed))
            {
                Labyrinth.playerHealingDisplayHandler.GetHeal(_caster.mData.mRecover * _recoverPercent, false, false,
                    false);
            }
            else 
            {
                Labyrinth.playerHealingDisplayHandler.GetHeal(_caster.mData.mRecover * _recoverPercent);    
            }

            // Applies the same amount that was just displayed, then plays the effect and closes
            // the display.
            SkillInstance.lab.ApplyEffectToPlayer(_caster.mData.mRecover * _recoverPercent);
            Labyrinth.instance.HpERcoverEffectPlay();
            Labyrinth.playerHealingDisplayHandler.EndDisplay();
        }
    }
}

/// <summary>
/// Heals a percentage of the caster's mHP after every enemy damage step, doubled when
/// IsSameLeaderHelper returns true; unlike HealEveryTurn it has no gem-eaten check.
/// </summary>
public class HealEveryTurnSameLeaderDouble : PassiveSkill2
{
    PlayerMonsterInstance _caster;

    MFloatParam _e_recoverPercent = new MFloatParam();

    public HealEveryTurnSameLeaderDouble(float recoverPercent)
    {
        _recoverPercent = recoverPercent;
    }

    private float _recoverPercent
    {
        get { return _e_recoverPercent.Value; }
        set { _e_recoverPercent.Value = value; }
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;
        SkillInstance.finishDamageEnemyEvent += _functionCalledEachTurn;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.finishDamageEnemyEvent -= _functionCalledEachTurn;
    }

    /// <summary>
    /// _recoverPercent is a percent here: mHP 5000 with 2 gives 5000 / 100 * 2 = 100, or 200 with
    /// the same leader.
    /// </summary>
    void _functionCalledEachTurn(ref float delayTime)
    {
        _caster.UsePassiveSkill();
        if(SkillInstance.IsSameLeaderHelper())
            Labyrinth.playerHealingDisplayHandler.GetHeal(_caster.mData.mHP / 100f * (_recoverPercent * 2), false, false, false);
        else 
            Labyrinth.playerHealingDisplayHandler.GetHeal(_caster.mData.mHP / 100f * (_recoverPercent), false, false, false);

        // The heal applied is the HP-based amount shown just above it.
        SkillInstance.lab.ApplyEffectToPlayer(_caster.mData.mHP / 100f * (SkillInstance.IsSameLeaderHelper() ? _recoverPercent * 2 : _recoverPercent));
        Labyrinth.instance.HpERcoverEffectPlay();
        Labyrinth.playerHealingDisplayHandler.EndDisplay();
    }
}


/// <summary>
/// Lowers the total cooldown of the selected members once, when activated; it has no DeActivate of
/// its own, so nothing here undoes the change.
/// </summary>
public class ReduceTotalCD_PS : PassiveSkill2
{
    readonly PlayerMonsterGetType _type;
    /// <summary>
    /// Passed through unchanged to GetPlayerMonstersByType and may be null.
    /// </summary>
    readonly int[] _args;

    MIntParam _e_reduceValue = new MIntParam();

    public ReduceTotalCD_PS(int reduceValue, PlayerMonsterGetType type, int[] args = null)
    {   
        _reduceValue = reduceValue;
        _args = args;
        _type = type;
    }

    private int _reduceValue
    {
        get { return _e_reduceValue.Value; }
        set { _e_reduceValue.Value = value; }
    }

    /// <summary>
    /// Null members and a round of 0 or less are skipped. After lowering the total, ReduceCD is
    /// called with 0; in the SecondEnterNotRestore guild war state the current cooldown is also
    /// lowered by round.
    /// </summary>
    protected void ReduceTotalCD(PlayerMonsterInstance playerMonsterInstance, int round)
    {
        if (playerMonsterInstance != null)
        {
            if (round > 0)
            {
                playerMonsterInstance.ReduceTotalCD(round);
                playerMonsterInstance.ReduceCD(0, false, false);
                if (RestoreGameplay.guildWarState == RestoreGameplay.GUILDWarState.SecondEnterNotRestore)
                {
                    playerMonsterInstance.ReduceCD(round, false, false);

                }

            }
        }
    }

    /// <summary>
    /// Each monster returned for the type and args gets the same _reduceValue.
    /// </summary>
    public override void Activate(PlayerMonsterInstance caster)
    {
        PlayerMonsterInstance[] availablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, caster);

        for (int numOfPlayer = 0; numOfPlayer < availablePlayerMonsterInstance.Length; numOfPlayer++)
            ReduceTotalCD(availablePlayerMonsterInstance[numOfPlayer], _reduceValue);

    }
}

public partial class ReduceCD_PS : PassiveSkill2
{
    /// <summary>
    /// Caster stored by Activate; ActualActivate and the particle start position read it, so Load
    /// needs an earlier Activate.
    /// </summary>
    PlayerMonsterInstance _playerMonsterInstance;
    readonly PlayerMonsterGetType _type;
    readonly int[] _args;
    /// <summary>
    /// When given, supplies the target list in place of GetPlayerMonstersByType.
    /// </summary>
    GetPlayersObj _getPlayersObj;
    protected PlayerMonsterInstance[] availablePlayerMonsterInstance;
    /// <summary>
    /// Candidate list kept next to availablePlayerMonsterInstance; it is filled with the same array
    /// when _getPlayersObj is used.
    /// </summary>
    protected PlayerMonsterInstance[] oriAvailablePlayerMonsterInstance;
    /// <summary>
    /// True once the reduction has been applied; Save writes it and Load uses it to decide whether
    /// to apply it again.
    /// </summary>
    private bool _activated;
    private SkillCondition _skillCondition;

    /// <summary>
    /// Loaded by the field initializer, once per skill instance.
    /// </summary>
    UnityEngine.Object effectPrefab = Resources.Load("MiniGame/chargePlayerPS_Whilte");

    MIntParam _e_minCDReduced = new MIntParam();
    MIntParam _e_maxCDReduced = new MIntParam();
    MIntParam _e_minNumOfPlayer = new MIntParam();
    MIntParam _e_maxNumOfPlayer = new MIntParam();
    /// <summary>
    /// Holds the bool as 1 or 0.
    /// </summary>
    MIntParam _e_isSlotMachineSkill = new MIntParam(); 

    /// <summary>
    /// groupId is set to ReduceCd so isHaveSameGroupId can compare this skill with others on the
    /// caster.
    /// </summary>
    public ReduceCD_PS(PlayerMonsterGetType type, int[] args, int minCDReduced, int maxCDReduced,
                       int minNumOfPlayer, int maxNumOFPlayer, GetPlayersObj getPlayersObj = null, 
                       bool isSlotMachineSkill = false, SkillCondition skillCondition = null)
    {
        _type = type;
        _args = args;
        _minCDReduced = minCDReduced;
        _maxCDReduced = maxCDReduced;

        _minNumOfPlayer = minNumOfPlayer;
        _maxNumOfPlayer = maxNumOFPlayer;

        _getPlayersObj = getPlayersObj;
        _isSlotMachineSkill = isSlotMachineSkill;
        groupId = GroupId.ReduceCd;
        _skillCondition = skillCondition;
        _activated = false;
    }

    private int _minCDReduced
    {
        get { return _e_minCDReduced.Value; }
        set { _e_minCDReduced.Value = value; }
    }

    private int _maxCDReduced
    {
        get { return _e_maxCDReduced.Value; }
        set { _e_maxCDReduced.Value = value; }
    }

    private int _minNumOfPlayer
    {
        get { return _e_minNumOfPlayer.Value; }
        set { _e_minNumOfPlayer.Value = value; }
    }

    private int _maxNumOfPlayer
    {
        get { return _e_maxNumOfPlayer.Value; }
        set { _e_maxNumOfPlayer.Value = value; }
    }

    private bool _isSlotMachineSkill
    {
        get { return _e_isSlotMachineSkill.Value != 0; }
        set { _e_isSlotMachineSkill.Value = value ? 1 : 0; }
    }

    protected void Set(PlayerMonsterInstance playerMonsterInstance)
    {
        availablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, playerMonsterInstance);
    }

    protected void SetOri(PlayerMonsterInstance playerMonsterInstance) 
    {
        oriAvailablePlayerMonsterInstance = SkillInstance.GetPlayerMonstersByType(_type, _args, playerMonsterInstance);
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        _playerMonsterInstance = playerMonster;
        ActualActivate(playerMonster);
        
    }

    /// <summary>
    /// Runs the condition's Activate before any gate. Then it applies the reduction only when not
    /// restoring (or forced by Load), not merging, the condition is absent or valid, and the caster
    /// is the leader or isHaveSameGroupId returns false.
    /// </summary>
    void ActualActivate(PlayerMonsterInstance playerMonster, bool forceActivate = false) 
    {   
        if(_skillCondition != null)
            _skillCondition.Activate(playerMonster);

        if (RestoreGameplay.isRestoring == false || forceActivate == true)
        {
            if (RestoreGameplay.isMergingMonster == false)
            {
                if (_skillCondition == null || (_skillCondition != null && _skillCondition.IsValid()))
                {    
                    if (Labyrinth.playerLeader == playerMonster || isHaveSameGroupId(_playerMonsterInstance, this) == false)
                    {
                        _playerMonsterInstance.UsePassiveSkill();
                        if (_getPlayersObj == null)
                        {
                            Set(_playerMonsterInstance);
                            SetOri(_playerMonsterInstance);
                        }
                        else
                        {
                            _getPlayersObj.SetPlayerMonsterInstance(_playerMonsterInstance);
                            availablePlayerMonsterInstance = _getPlayersObj.Value;
                            oriAvailablePlayerMonsterInstance = availablePlayerMonsterInstance;
                        }

                        // Drawn once, so every chosen member gets the same reduction.
                        int reduceCDAmount = RandLib.Range(_minCDReduced, _maxCDReduced + 1);
                        PlayerMonsterInstance[] playerMonsterApplyToMembers = availablePlayerMonsterInstance;

                        // With more candidates than _minNumOfPlayer, a random count is drawn and
                        // that many random members are picked; for example, 5 candidates with min
                        // 2 and max 3 draw the count from Range(2, 4). Otherwise every candidate
                        // is used.
                        if (availablePlayerMonsterInstance.Length > _minNumOfPlayer)
                        {
                            int numberOfPlayerWillReduceCD = RandLib.Range(_minNumOfPlayer, _maxNumOfPlayer + 1);
                            playerMonsterApplyToMembers = RandLib.RandArray(availablePlayerMonsterInstance,
                                numberOfPlayerWillReduceCD);
                        }

                        for (int i = 0; i < playerMonsterApplyToMembers.Length; i++)
                        {
                            // Each target's cooldown is cut immediately; the particle only shows
                            // it, flying from the caster to the target.
                            playerMonsterApplyToMembers[i].ReduceCD(reduceCDAmount, false, true);
                            CoroutineControl.instance.StartCoroutine(CreateNewLineParticle(playerMonsterApplyToMembers[i].myT.position,
                                                                     reduceCDAmount, playerMonsterApplyToMembers[i]));
                        }

                        // Stays false if any gate above blocked the reduction, which lets Load run
                        // it later.
                        _activated = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Spawns the effect 10 units lower in z than the caster and moves x and y to the target over
    /// 0.6 s while z stays fixed. At the end it stops the particles, shows the target's skill and
    /// destroys the object 0.5 s later.
    /// </summary>
    IEnumerator CreateNewLineParticle(Vector3 finalPos, int reduceCDAmount, PlayerMonsterInstance pm = null)
    {
        Vector3 startPos = new Vector3(_playerMonsterInstance.myT.position.x, _playerMonsterInstance.myT.position.y, 
                                  _playerMonsterInstance.myT.position.z - 10);
        GameObject go = (GameObject)GameObject.Instantiate(effectPrefab, startPos, Quaternion.identity);
        Transform t = go.transform;

        AniLib.Self_AniCurve((Vector3 v, ref bool isEnd) => { t.position = v; }, 
                             new Keyframe[] { new Keyframe(0, startPos.x), new Keyframe(0.6f, finalPos.x, 5, 0) }, 
                             new Keyframe[] { new Keyframe(0, startPos.y), new Keyframe(0.6f, finalPos.y, -5, 0) }, 
                             new Keyframe[] { new Keyframe(0, startPos.z), new Keyframe(0.6f, startPos.z) })
                   .CreateEnd(AniEndAction.DoNothing, (Transform tt) => { 
                       go.GetComponent<ParticleSystem>().Stop();
                       if (pm != null) { pm.UsePassiveSkill(); }
                       GameObject.Destroy(go, 0.5f);
                   });

        yield return new WaitForSeconds(0.6f); 
    }

    /// <summary>
    /// Writes exactly one slot; Load must read the same slot in the same order.
    /// </summary>
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = _activated ? 1 : 0;
    }

    /// <summary>
    /// If the saved state says the reduction never happened, it is applied now with forceActivate,
    /// which gets past the isRestoring gate.
    /// </summary>
    public override void Load(int[] saveArray, ref int saveArrayCounter)
    {
        _activated = saveArray[saveArrayCounter++] == 1 ? true : false;
        if (_activated == false)
        {
            ActualActivate(_playerMonsterInstance, true);
        }
    }
    
}

/// <summary>
/// After each damage step in which gems were eaten, queues an extra attack of mAttack *
/// _damagePercent on every enemy that is not dead, dying or hidden.
/// </summary>
public class AddExtraFullAttack : PassiveSkill2
{
    PlayerMonsterInstance _caster;
    MFloatParam _e_damagePercent = new MFloatParam();
    /// <summary>
    /// This skill's position among the extra attacks queued in the current turn; it sets both the
    /// wait and the delay.
    /// </summary>
    MIntParam _eextraAttackQueue = new MIntParam();

    /// <summary>
    /// False makes the attack ignore defence.
    /// </summary>
    bool _considerDefence;
    /// <summary>
    /// True attacks as MagicBall with element 0 instead of the caster's element.
    /// </summary>
    bool _ignoreElement;

    public AddExtraFullAttack(float damagePercent, bool considerDefence = true, bool ignoreElement = true)
    {
        _damagePercent = damagePercent;
        _considerDefence = considerDefence;
        _ignoreElement = ignoreElement;

    }

    private float _damagePercent
    {
        get { return _e_damagePercent.Value; }
        set { _e_damagePercent.Value = value; }
    }

    private int extraAttackQueue
    {
        get { return _eextraAttackQueue.Value; }
        set { _eextraAttackQueue.Value = value; }
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;
        SkillInstance.finishDamageEnemyEvent += _functionCalledAfterPlayerAttack;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.finishDamageEnemyEvent -= _functionCalledAfterPlayerAttack;
    }

    /// <summary>
    /// Uses the same gem-eaten check as HealEveryTurn, solo or coop.
    /// </summary>
    void _functionCalledAfterPlayerAttack(ref float delayTime)
    {
        if (!Game.runtimeData.isCoopMode && Puzzle.haveEatenGem
            || Game.runtimeData.isCoopMode && CoopModeController.instance.TargetPlayerHadAteGem(_caster._team))
        {
            // Takes the current count and then increments it, so the first skill is 0, the second
            // 1, and so on.
            extraAttackQueue = Labyrinth.extraAttackNum++;

            // Raises the caller's delay to at least 0.6 + 0.2 per queue slot: slot 0 gives 0.6 s,
            // slot 2 gives 1.0 s.
            if (delayTime < 0.6f + extraAttackQueue * 0.2f)
            {
                delayTime = 0.6f + extraAttackQueue * 0.2f;
            }

            // Held until the coroutine wakes, so the round cannot end before the attack is queued.
            Labyrinth.blockEndWholeRoundCounter++;
            CoroutineControl.instance.StartCoroutine(_abc());
        }
    }

    /// <summary>
    /// Waits 0.1 s plus 0.1 s per queue slot (slot 2 waits 0.3 s) to stagger the attacks, then
    /// releases the round-end block before attacking.
    /// </summary>
    IEnumerator _abc() 
    {
        yield return new WaitForSeconds(0.1f + extraAttackQueue * 0.1f);

        Labyrinth.blockEndWholeRoundCounter--;
        bool useSkill = false;

        for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
        {
            if (!Labyrinth.BattleZoneEnemy[i].waitingToDie && !Labyrinth.BattleZoneEnemy[i].isDead &&
                    !Labyrinth.BattleZoneEnemy[i].hided)
            {
                // The caster's attack effect type is saved here and restored after the attack, so
                // the MagicBall swap only lasts for this hit.
                MonsterAttackEffectType type = _caster.GetMonsterEffectProperty().GetAttackEffectType();

                if (_ignoreElement)
                {
                    _caster.GetMonsterEffectProperty().SetAttackEffectType(MonsterAttackEffectType.MagicBall);
                }

                // Both calls use the same damage; element 0 is passed when the element is ignored.
                Labyrinth.instance.ForceLockedAttackTarget(Labyrinth.BattleZoneEnemy[i], _caster, _caster.mData.mAttack * _damagePercent, _caster.mData.mElement, true, !_considerDefence, _ignoreElement);    
                Labyrinth.PlayerMonsterAttack(Labyrinth.BattleZoneEnemy[i], _caster, _caster.mData.mAttack * _damagePercent, _considerDefence, true, _ignoreElement, _ignoreElement ? 0 : _caster.mData.mElement);

                useSkill = true;

                if(_ignoreElement)
                    _caster.GetMonsterEffectProperty().SetAttackEffectType(type);

                // One delayed sound for each enemy hit.
                CoroutineControl.instance.StartCoroutine(PlayAudio());
                
                
            }
        }

        // The skill display fires once, however many enemies were hit.
        if (useSkill)
            _caster.UsePassiveSkill();

    }

    IEnumerator PlayAudio() 
    {
        yield return new WaitForSeconds(0.3f);
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.smallAttackEffect));		
    }
}

/// <summary>
/// After each enemy damage step, attacks only enemies whose current HP is at or below
/// _hpPercentForExtraAttack of their max HP, ignoring defence and element.
/// </summary>
public class ExtraFullAttackBasedOnEnemyHP : PassiveSkill2
{
    PlayerMonsterInstance _caster;
    MFloatParam _e_damagePercent = new MFloatParam();
    MFloatParam _e_hpPercentForExtraAttack = new MFloatParam();
    /// <summary>
    /// A plain int, unlike the other settings; assigned on every damage step.
    /// </summary>
    int extraAttackQueue = 0;

    public ExtraFullAttackBasedOnEnemyHP(float damagePercent, float hpPercentForExtraAttack)
    {
        _damagePercent = damagePercent;
        _hpPercentForExtraAttack = hpPercentForExtraAttack;
    }

    private float _damagePercent
    {
        get { return _e_damagePercent.Value; }
        set { _e_damagePercent.Value = value; }
    }

    private float _hpPercentForExtraAttack
    {
        get { return _e_hpPercentForExtraAttack.Value; }
        set { _e_hpPercentForExtraAttack.Value = value; }
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _caster = caster;
        SkillInstance.finishDamageEnemyEvent += _functionCalledAfterPlayerAttack;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.finishDamageEnemyEvent -= _functionCalledAfterPlayerAttack;
    }

    /// <summary>
    /// The queue slot is claimed before the threshold check, so Labyrinth.extraAttackNum advances
    /// even when no attack follows.
    /// </summary>
    void _functionCalledAfterPlayerAttack(ref float delayTime)
    {    
        extraAttackQueue = Labyrinth.extraAttackNum++;

        bool hasEnemyUnderHpThreshold = false;
        for (int loc = 0; loc < Labyrinth.BattleZoneEnemy.Count; loc++)
        {
            // Example: mMaxHP 10000 with 0.3 gives a threshold of 3000, and an enemy at exactly
            // 3000 counts. Hidden enemies are not excluded here.
            if (Labyrinth.BattleZoneEnemy[loc].mData.mCurrentHP <=
                    Labyrinth.BattleZoneEnemy[loc].mData.mMaxHP * _hpPercentForExtraAttack &&
                    !Labyrinth.BattleZoneEnemy[loc].waitingToDie && !Labyrinth.BattleZoneEnemy[loc].isDead)
            {
                hasEnemyUnderHpThreshold = true;
                break;
            }
        }

        if (!hasEnemyUnderHpThreshold)
        {
            return;
        }

        Labyrinth.blockEndWholeRoundCounter++;   
        CoroutineControl.instance.StartCoroutine(_abc());
        // The coroutine yields before doing anything, so raising the delay after starting it has
        // the same effect.
        if (delayTime < 0.6f + extraAttackQueue * 0.2f)
        {
            delayTime = 0.6f + extraAttackQueue * 0.2f;
        }
    }

    /// <summary>
    /// Re-checks the threshold for each enemy after the staggered wait, this time also leaving out
    /// hidden ones.
    /// </summary>
    IEnumerator _abc()
    {
        yield return new WaitForSeconds(0.1f + extraAttackQueue * 0.1f);
        
        Labyrinth.blockEndWholeRoundCounter--;
        bool useSkill = false;
        for (int i = 0; i < Labyrinth.BattleZoneEnemy.Count; i++)
        {
            if (Labyrinth.BattleZoneEnemy[i].mData.mCurrentHP <=
                    Labyrinth.BattleZoneEnemy[i].mData.mMaxHP * _hpPercentForExtraAttack &&
                    !Labyrinth.BattleZoneEnemy[i].waitingToDie && !Labyrinth.BattleZoneEnemy[i].isDead && !Labyrinth.BattleZoneEnemy[i].hided)
            {
                // Going by the argument positions AddExtraFullAttack uses, defence is not
                // considered and the element is ignored, with -1 as the element.
                Labyrinth.instance.ForceLockedAttackTarget(Labyrinth.BattleZoneEnemy[i], _caster, _caster.mData.mAttack * _damagePercent, _caster.mData.mElement, false, true, true);
                Labyrinth.PlayerMonsterAttack(Labyrinth.BattleZoneEnemy[i], _caster, _caster.mData.mAttack * _damagePercent, false, false, true, -1);
                
                useSkill = true;
                CoroutineControl.instance.StartCoroutine(PlayAudio(Labyrinth.BattleZoneEnemy[i]));
            }
        }

        if (useSkill)
        {
            _caster.UsePassiveSkill();
            // After a hit, the round-end counter is raised again and Labyrinth's
            // checkIfHaveEnemyDie starts with 1f.
            Labyrinth.blockEndWholeRoundCounter++;
            CoroutineControl.instance.StartCoroutine(Labyrinth.instance.checkIfHaveEnemyDie(1f));
        }

    }

    /// <summary>
    /// After 0.3 s, plays the hit sound and spawns a small effect below the enemy's effect point,
    /// scaled by the enemy height and GUILibObject.height and converted to GUI camera space.
    /// </summary>
    IEnumerator PlayAudio(EnemyInstance enmyInstance) 
    {
        yield return new WaitForSeconds(0.3f);
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.smallAttackEffect));

        Vector3 hitEffectPos = enmyInstance.effectPos;
        hitEffectPos.y = enmyInstance.effectPos.y - 0.25f * enmyInstance.height / 4.66666f * 0.1171875f * GUILibObject.height;
        GameObject.Instantiate(Labyrinth.instance.GetSmallEffect(0, true, false), GUILib.cameraPosToGUICameraPos(hitEffectPos), Quaternion.identity);

    }
}
