/*
 * Party skills that react to puzzle-round events or act once when activated, changing team state:
 * they queue forced gem drops, apply ability multipliers, cut or reset skill cooldowns, raise
 * combo damage, or run generic condition/outcome pairs. Most numeric fields are stored inside
 * MIntParam/MFloatParam objects and are read and written through private properties. Event-driven
 * skills subscribe to SkillInstance events in _Activate. Their end-of-round handlers reset
 * per-round state only when Puzzle.protectedData.haveMoved or RestoreGameplay.reduceEnemyRound is
 * set. Skills with saved state write int arrays in _Save and read them back in the same order in
 * _Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OBDEZA;
using UnityEngine;

/// <summary>
/// Adds to the party's forced-drop counter for one element whenever a qualifying combo is eaten.
/// With an erase-element list, a combo qualifies when its element is in the list. Without a list,
/// it qualifies based on whether new gems have started falling yet. _type then decides how many
/// qualifying combos are needed per drop.
/// </summary>
public class MustDropGemTS : PartySkill
{
    /// <summary>
    /// Element filter for the first constructor; when null, the skill runs in first-detect mode
    /// instead.
    /// </summary>
    private MIntParam[] _eraseElement;
    /// <summary>
    /// Plain int copy of _eraseElement used for Contains; it is built lazily on the first combo and
    /// cleared at each qualifying round end, so it is rebuilt the next round.
    /// </summary>
    private int[] _eraseElement_tmp;
    private MIntParam _e_dropElement = new MIntParam();
    private int _dropElement { get { return _e_dropElement.Value; } set { _e_dropElement.Value = value; } }
    private MIntParam _e_type = new MIntParam(-1);
    private int _type { get { return _e_type.Value; } set { _e_type.Value = value; } }

    /// <summary>
    /// Counts type-1 drops and is never reset here, so the type-1 cap applies over the skill's
    /// whole life; _countChangesGame2 (type 4) is zeroed in EndWholeRoundFunc, so that cap applies
    /// per round.
    /// </summary>
    private int _countChangesGame;
    private int _countChangesGame2;
    private MIntParam _e_numEatCombo = new MIntParam();
    private int _numEatCombo{ get { return _e_numEatCombo.Value; } set { _e_numEatCombo.Value = value; } }
    private MIntParam _e_loopCount = new MIntParam();
    private int _loopCount{ get { return _e_loopCount.Value; } set { _e_loopCount.Value = value; } }
    private MFloatParam _e_rate = new MFloatParam();
    private float _rate{ get { return _e_rate.Value; } set { _e_rate.Value = value; } }
    private int _maxChangesGem;

    private readonly bool _dropLv2;
    private readonly bool _countFirstDetect;
    private readonly bool _countDropCombo;
    /// <summary>
    /// True until eventCalledBeforeNewGemMoveDown fires, so combos made before any new gem falls
    /// count as first-detect combos; it becomes true again at a qualifying round end.
    /// </summary>
    private bool _firstDetect = true;

    /// <summary>
    /// Erase-element mode: _type keeps its field initializer value of -1, so the default switch
    /// branch adds one drop for every combo of a listed element.
    /// </summary>
    public MustDropGemTS(int[] eraseElement, int dropElement, bool dropLv2 = false)
    {
        _eraseElement = ArrayLib.ToMHMIntParamArray(eraseElement);
        this._dropElement = dropElement;
        this._dropLv2 = dropLv2;
    }

    /// <summary>
    /// First-detect mode: _eraseElement stays null. With the defaults, only combos made before new
    /// gems fall count, and types 1 and 4 succeed with a 0.5 chance.
    /// </summary>
    public MustDropGemTS(int dropElement, bool dropLv2 = false, bool countFirstDetect = true, bool countDropCombo = false, int type = -1, float rate = 0.5f, int maxChangesGem = 9999)
    {
        this._dropElement = dropElement;
        this._dropLv2 = dropLv2;
        this._countFirstDetect = countFirstDetect;
        this._countDropCombo = countDropCombo;
        this._type = type;
        this._rate = rate;
        this._maxChangesGem = maxChangesGem;
    }

    protected override void _Activate()
    {
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        // The move-down hook is needed only in first-detect mode, because erase-element mode never
        // reads _firstDetect.
        if (_eraseElement == null)
        {
            SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
        }
    }

    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        // fg marks whether this combo qualifies; nothing further happens when it stays false.
        bool fg = false;
        if (_eraseElement == null)
        {
            if (_firstDetect)
            {
                if (_countFirstDetect) fg = true;
            }
            else
            {
                if (_countDropCombo) fg = true;
            }
        }
        else
        {
            // Built here rather than in the constructor, and rebuilt after EndWholeRoundFunc nulls
            // it.
            if (_eraseElement_tmp == null)
            {
                _eraseElement_tmp = ArrayLib.ToIntArray(_eraseElement);
            }
            if (_eraseElement_tmp.Contains(element))
            {
                fg = true;
            }
        }

        if (fg)
        {
            switch (_type)
            {
                // Counts qualifying combos and adds one drop on every second one, then restarts
                // the count, so 5 combos give 2 drops.
                case 0: //Erase 2 Combo Once Drop
                    _numEatCombo++;
                    if (_numEatCombo == 2)
                    {
                        AddMustDropNum();
                        _numEatCombo = 0;
                    }
                    break;
                case 1: //Erase Change Once Drop
                    // Each qualifying combo rolls a random value in 0..1 against _rate. On success
                    // it adds a drop and counts toward _maxChangesGem; on failure the attempt does
                    // not count.
                    if (_countChangesGame < _maxChangesGem)
                    {
                        if (RandLib.Range(0f, 1f, 2) <= _rate)
                        {
                            AddMustDropNum();
                            _countChangesGame++;
                        }
                    }
                    break;
                case 2: //Erase 3 Combo Once Drop
                    _numEatCombo++;
                    if (_numEatCombo == 3)
                    {
                        AddMustDropNum();
                        _numEatCombo = 0;
                    }
                    break;
                // Alternates thresholds of 3 and 2. Combos 1-3 give a drop and switch _loopCount
                // to 1; combos 4-5 give a drop and switch it back to 0. That makes 2 drops per 5
                // combos, and the phase restarts at 0 at each qualifying round end.
                case 3: //Erase 3 Combo + Erase 2 Combo Once Drop
                    _numEatCombo++;
                    bool fgg = false;
                    switch (_loopCount)
                    {
                        case 0: //First Loop
                            if (_numEatCombo == 3)
                            {
                                fgg = true;
                                _loopCount = 1;
                            }
                            break;
                        case 1: //Second Loop
                            if (_numEatCombo == 2)
                            {
                                fgg = true;
                                _loopCount = 0;
                            }
                            break;
                    }
                    if (fgg)
                    {
                        AddMustDropNum();
                        _numEatCombo = 0;
                    }
                    break;
                // Same roll as case 1, but the counter is reset every qualifying round, so at most
                // _maxChangesGem drops can happen in one round.
                case 4: //Erase Change Once Drop (with Change Limit)
                    if (_countChangesGame2 < _maxChangesGem)
                    {
                        if (RandLib.Range(0f, 1f, 2) <= _rate)
                        {
                            _countChangesGame2++;
                            AddMustDropNum();
                        }
                    }
                    break;
                // Covers -1 and any other unlisted type: each qualifying combo adds one drop.
                default:
                    AddMustDropNum();
                    break;
            }
        }
    }

    private void FirstGemMoveDownFunc()
    {
        _firstDetect = false;
    }

    /// <summary>
    /// Round state is reset only after a round in which the player moved, or when restoration
    /// reduces the enemy round. Otherwise combo counts, the loop phase and the type-4 counter carry
    /// over.
    /// </summary>
    private void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
        {
            _eraseElement_tmp = null;
            _firstDetect = true;
            _countChangesGame2 = 0;
            _numEatCombo = 0;
            _loopCount = 0;
        }
    }

    /// <summary>
    /// Increments the per-element counter at index _dropElement in the Lv1 or Lv2 must-drop table;
    /// _dropElement has to be a valid index into that table.
    /// </summary>
    private void AddMustDropNum()
    {
        if (_dropLv2)
        {
            Puzzle.protectedData.mustDropNumOfLv2[this._dropElement]++;
        }
        else
        {
            Puzzle.protectedData.mustDropNumOfLv1[this._dropElement]++;
        }
    }
}

/// <summary>
/// Applies an SO_IncreaseAbility outcome to the team's target monsters. It either uses fixed
/// multipliers from _at_num once, or rebuilds an extra-combo-scaled attack buff at the start of
/// every player round and removes it when a qualifying round ends.
/// </summary>
public class IncreaseAbilityTS : PartySkill
{
    private MFloatParam _e_attackMultiplier = new MFloatParam(1f);
    private float _attackMultiplier{ get { return _e_attackMultiplier.Value; } set { _e_attackMultiplier.Value = value; } }
    private MFloatParam _e_recoverMultiplier = new MFloatParam(1f);
    private float _recoverMultiplier { get { return _e_recoverMultiplier.Value; } set { _e_recoverMultiplier.Value = value; } }
    private MFloatParam _e_hpMultiplier = new MFloatParam(1f);
    private float _hpMultiplier { get { return _e_hpMultiplier.Value; } set { _e_hpMultiplier.Value = value; } }
    private MIntParam _e_type = new MIntParam();
    private int _type { get { return _e_type.Value; } set { _e_type.Value = value; } }

    private readonly bool _buffAttack;
    private readonly bool _buffRecover;
    private readonly bool _buffHP;
    private readonly GetPlayersObj _getPlayersObj;
    private SkillOutcome[] _skillOutcomes;
    private PlayerMonsterInstance[] _validPMI;

    /// <summary>
    /// Limited-time form: each flag selected here copies _at_num into its multiplier at activation,
    /// and the others stay at 1. _type is left at its field default.
    /// </summary>
    public IncreaseAbilityTS(bool buffAttack, bool buffRecover = false, bool buffHP = false, GetPlayersObj getPlayersObj = null)
    {
        this._limitedTimeSkill = true;
        this._buffAttack = buffAttack;
        this._buffRecover = buffRecover;
        this._buffHP = buffHP;
        this._getPlayersObj = getPlayersObj;
    }

    /// <summary>
    /// Typed form: _limitedTimeSkill is not set, so the multipliers stay at 1. Types 1 and 2 build
    /// their attack value from the combo count instead.
    /// </summary>
    public IncreaseAbilityTS(int type, GetPlayersObj getPlayersObj = null)
    {
        this._type = type;
        this._getPlayersObj = getPlayersObj;
    }

    protected override void _Activate()
    {
        // An explicit player provider takes priority; otherwise targets come from _cardIDs through
        // GetValidPlayerMonster without excluding leader or helper.
        if (_getPlayersObj != null)
        {
            _validPMI = _getPlayersObj.Value;
        }
        else
        {
            _validPMI = GetValidPlayerMonster(_cardIDs, false, false, null);
        }

        if (this._limitedTimeSkill)
        {
            if (_buffAttack) this._attackMultiplier = this._at_num;
            if (_buffRecover) this._recoverMultiplier = this._at_num;
            if (_buffHP) this._hpMultiplier = this._at_num;
        }

        // Type 0 applies its outcome once now. Types 1 and 2 wait for each player round, because
        // the buff depends on Puzzle.instance.extraCombo at that moment.
        switch (_type)
        {
            case 0:
                ActivateSkillOutcome();
                break;
            case 1:
            case 2:
                SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;
                SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
                break;
        }
    }

    /// <summary>
    /// Builds one prototype outcome for _type and gives each non-null target its own clone. Nothing
    /// is created for an unlisted type or when there are no targets.
    /// </summary>
    private void ActivateSkillOutcome()
    {
        SkillOutcome skillOutcome = null;
        switch (_type)
        {
            case 0:
                skillOutcome = new SO_IncreaseAbility(PlayerMonsterGetType.SELF, null, _attackMultiplier, _recoverMultiplier, _hpMultiplier);
                break;
            case 1:
                // Attack grows by 5% per extra combo (type 1) or 3% (type 2); for example, 4 extra
                // combos give 1.2 or 1.12.
                skillOutcome = new SO_IncreaseAbility(PlayerMonsterGetType.SELF, null, 1f + Puzzle.instance.extraCombo * 0.05f, 1f, 1f);
                break;
            case 2:
                skillOutcome = new SO_IncreaseAbility(PlayerMonsterGetType.SELF, null, 1f + Puzzle.instance.extraCombo * 0.03f, 1f, 1f);
                break;
        }

        if (skillOutcome != null && _validPMI != null)
        {
            // Clones from an earlier call are deactivated first, so calling this every player
            // round replaces the buff instead of stacking it.
            if (_skillOutcomes != null)
            {
                for (int i = 0; i < _skillOutcomes.Length; i++)
                {
                    if (_skillOutcomes[i] != null)
                    {
                        _skillOutcomes[i].DeActivate();
                    }
                }
            }
            // The array is indexed like _validPMI, so null target slots leave null entries, which
            // the teardown loops skip.
            _skillOutcomes = new SkillOutcome[_validPMI.Length];
            for (int i = 0; i < _validPMI.Length; i++)
            {
                if (_validPMI[i] != null)
                {
                    _skillOutcomes[i] = skillOutcome.Clone();
                    _skillOutcomes[i].Activate(null, _validPMI[i], false);
                }
            }
        }
    }

    private void StartProcessPlayerRoundFunc()
    {
        ActivateSkillOutcome();
    }

    /// <summary>
    /// Removes the round's clones and clears the array under the same moved/reduceEnemyRound
    /// condition that MustDropGemTS uses.
    /// </summary>
    private void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
        {
            if (_skillOutcomes != null)
            {
                for (int i = 0; i < _skillOutcomes.Length; i++)
                {
                    if (_skillOutcomes[i] != null)
                    {
                        _skillOutcomes[i].DeActivate();
                    }
                }
                _skillOutcomes = null;
            }
        }
    }
}

/// <summary>
/// Sets every override active-skill cooldown of the target monsters to 0 when activated. DeActivate
/// is overridden to do nothing, so the reduction is not undone.
/// </summary>
public class ReduceCDMax_TS : PartySkill
{
    private MIntParam _e_status = new MIntParam();
    private int _status { get { return _e_status.Value; } set { _e_status.Value = value; } }
    
    protected override void _Activate()
    {
        ReduceCD();
    }

    /// <summary>
    /// For each override active skill slot, the stored override cooldown is zeroed and then
    /// player.ReduceCD is called, so the monster's state reflects the new value. _status is cleared
    /// afterwards.
    /// </summary>
    private void ReduceCD()
    {
        PlayerMonsterInstance[] validPMI = GetValidPlayerMonster(_cardIDs, false, false, null);
        foreach (PlayerMonsterInstance player in validPMI)
        {
            for (int i = 0; i < player.overrideActiveSkills.Length; i++)
            {
                player.mData.overrideActiveSkillCD[i] = 0;
                player.ReduceCD(0, false, true, -1);
            }
        }
        _status = 0;
    }

    public override void DeActivate()
    {
        //No Reset
    }

    protected override int[] _Save()
    {
        return new int[]{ _status };
    }

    /// <summary>
    /// Reads _status from slot 0 and runs the reset again only when the saved value is 1; an empty
    /// or null array leaves _status unchanged.
    /// </summary>
    protected override void _Load(int[] saveArray)
    {
        if (saveArray != null && saveArray.Length > 0)
        {
            int i = 0;
            this._status = saveArray[i++];

            if (this._status == 1)
            {
                ReduceCD();
            }
        }
    }
}

/// <summary>
/// Same as ReduceCDMax_TS, except that activation does nothing while gameplay is being restored or
/// monsters are being merged or integrated; _Load can still replay the reset when the saved status
/// is 1.
/// </summary>
public class ReduceCDMax_TS_V2 : PartySkill
{
    private MIntParam _e_status = new MIntParam();
    private int _status { get { return _e_status.Value; } set { _e_status.Value = value; } }

    protected override void _Activate()
    {
        // During restore and merge flows, only a saved status of 1 passed through _Load triggers
        // the reset.
        if (RestoreGameplay.isRestoring || RestoreGameplay.isMergingMonster || RestoreGameplay.isIntegratingOrMergingMonster)
        {
            return;
        }
        ReduceCD();
    }

    private void ReduceCD()
    {
        PlayerMonsterInstance[] validPMI = GetValidPlayerMonster(_cardIDs, false, false, null);
        foreach (PlayerMonsterInstance player in validPMI)
        {
            for (int i = 0; i < player.overrideActiveSkills.Length; i++)
            {
                player.mData.overrideActiveSkillCD[i] = 0;
                player.ReduceCD(0, false, true, -1);
            }
        }
        _status = 0;
    }

    public override void DeActivate()
    {
        //No Reset
    }

    protected override int[] _Save()
    {
        return new int[] { _status };
    }

    protected override void _Load(int[] saveArray)
    {
        if (saveArray != null && saveArray.Length > 0)
        {
            int i = 0;
            this._status = saveArray[i++];

            if (this._status == 1)
            {
                ReduceCD();
            }
        }
    }
}

/// <summary>
/// Lowers the total cooldown of each target monster by _reduceValue when activated, optionally
/// leaving out the leader or helper when choosing targets.
/// </summary>
public class ReduceTotalCD : PartySkill
{
    private MIntParam _e_reduceValue = new MIntParam();
    private int _reduceValue{ get { return _e_reduceValue.Value; } set { _e_reduceValue.Value = value; } }
    private MIntParam _e_type = new MIntParam();
    private int _type{ get { return _e_type.Value; } set { _e_type.Value = value; } }
    private readonly bool _excludeLeader;
    private readonly bool _excludeHelper;

    public ReduceTotalCD(int reduceValue, bool excludeLeader = false, bool excludeHelper = false, int type = 0)
    {
        this._reduceValue = reduceValue;
        this._excludeLeader = excludeLeader;
        this._excludeHelper = excludeHelper;
        this._type = type;
    }

    protected override void _Activate()
    {
        PlayerMonsterInstance[] validPMI = GetValidPlayerMonster(_cardIDs, _excludeLeader, _excludeHelper, null);
        if (validPMI != null)
        {
            for (int i = 0; i < validPMI.Length; i++)
            {
                // Type 1 gives the first target an extra reduction of 1 before the shared amount;
                // with _reduceValue 2, the first target gets 1 then 2, and the others get 2.
                if (_type == 1 && i == 0)
                {
                    this.ReduceTotalCD(validPMI[i], 1);
                }

                this.ReduceTotalCD(validPMI[i], _reduceValue);
            }
        }
    }
}

/// <summary>
/// Cooldown reduction whose targets come either from a list of monster ids or from
/// SkillInstance.GetPlayerMonstersByType. It can be gated by a SkillCondition and can take its
/// amount from a FloatInterface at activation time.
/// </summary>
public class ReduceTotalCDSpecificId : PartySkill
{
    private List<int> _specificMonsterIds;
    private MIntParam _e_reduceValue = new MIntParam();
    private int _reduceValue { get { return _e_reduceValue.Value; } set { _e_reduceValue.Value = value; } }
    private MIntParam _e_type = new MIntParam();
    private int _type { get { return _e_type.Value; } set { _e_type.Value = value; } }
    private readonly bool _excludeLeader;
    private readonly bool _excludeHelper;
    private PlayerMonsterGetType _getType;
    private int[] _args;
    private SkillCondition _skillCondition;
    /// <summary>
    /// When set, it replaces _reduceValue on every activation; the two getType constructors also
    /// set _type to 2.
    /// </summary>
    private FloatInterface _overrideReduceValue;

    public ReduceTotalCDSpecificId(List<int> additionalMonsterIds, int reduceValue, bool excludeLeader = false, bool excludeHelper = false, int type = 0, SkillCondition skillcondition = null)
    {
        this._reduceValue = reduceValue;
        this._excludeLeader = excludeLeader;
        this._excludeHelper = excludeHelper;
        this._type = type;
        this._specificMonsterIds = additionalMonsterIds;
        this._getType = PlayerMonsterGetType.NONE;
        this._args = null;
        this._skillCondition = skillcondition;
        this._overrideReduceValue = null;
    }

    public ReduceTotalCDSpecificId(PlayerMonsterGetType getType, int[] args, int reduceValue = 1, SkillCondition skillcondition = null)
    {
        this._reduceValue = reduceValue;
        this._getType = getType;
        this._args = args;
        this._type = 2;
        this._skillCondition = skillcondition;
        this._overrideReduceValue = null;
    }

    public ReduceTotalCDSpecificId(PlayerMonsterGetType getType, int[] args, FloatInterface overrideReduceValue, SkillCondition skillcondition = null)
    {
        this._reduceValue = 0;
        this._overrideReduceValue = overrideReduceValue;
        this._getType = getType;
        this._args = args;
        this._type = 2;
        this._skillCondition = skillcondition;
    }

    protected override void _Activate()
    {
        // When the condition fails, nothing happens, including the override value refresh.
        if (_skillCondition != null && !_skillCondition.IsValid()) return;

        if (_overrideReduceValue != null)
        {
            // The cast truncates toward zero, so an override of 2.7 reduces by 2.
            _reduceValue = (int)_overrideReduceValue.Value;
        }

        PlayerMonsterInstance[] validPMI = null;
        // Passing null card ids together with the id list asks GetValidPlayerMonster to select by
        // _specificMonsterIds.
        if (_getType != PlayerMonsterGetType.NONE)
        {
            validPMI = SkillInstance.GetPlayerMonstersByType(_getType, _args);
        }
        else
        {
            validPMI = GetValidPlayerMonster(null, _excludeLeader, _excludeHelper, _specificMonsterIds);
        }

        if (validPMI != null)
        {
            // Each monster id is reduced only once. With team ids [5, 5, 7] and list [5, 7],
            // members 0 and 2 are reduced and member 1 is skipped.
            if (_type == 3)
            {//Set
                List<int> RecordIds = new List<int>();
                for (int i = 0; i < validPMI.Length; i++)
                {
                    for (int j = 0; j < _specificMonsterIds.Count; j++)
                    {
                        if (validPMI[i].mData.mData.monsterId == _specificMonsterIds[j] && !RecordIds.Contains(validPMI[i].mData.mData.monsterId))
                        {
                            RecordIds.Add(validPMI[i].mData.mData.monsterId);
                            this.ReduceTotalCD(validPMI[i], _reduceValue);
                        }
                    }
                }
            }
            else
            {
                // Other non-2 types reduce every team member whose id is in the list, including
                // duplicates; break stops after the first match, so a member is reduced only once
                // even if the list repeats its id.
                if (_type != 2)
                {
                    for (int i = 0; i < validPMI.Length; i++)
                    {
                        for (int j = 0; j < _specificMonsterIds.Count; j++)
                        {
                            if (validPMI[i].mData.mData.monsterId == _specificMonsterIds[j])
                            {
                                this.ReduceTotalCD(validPMI[i], _reduceValue);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Type 2 targets were already chosen by GetPlayerMonstersByType, so every
                    // returned monster is reduced without checking ids.
                    for (int i = 0; i < validPMI.Length; i++)
                    {
                        if (_type == 1 && i == 0)
                        {
                            ReduceTotalCD(validPMI[i], 1);
                        }

                        this.ReduceTotalCD(validPMI[i], _reduceValue);
                    }
                }
            }

        }
    }
}

/// <summary>
/// Reduces the total cooldown once per listed id among Labyrinth.LevelPlayerMonster; when several
/// monsters share an id, only the first one in list order is reduced.
/// </summary>
public class ReduceTotalCDSpecificIdOneTimeForEachId : PartySkill
{
    private List<int> _specificMonsterIds;
    private MIntParam _e_reduceValue = new MIntParam();
    private int _reduceValue { get { return _e_reduceValue.Value; } set { _e_reduceValue.Value = value; } }
    private MIntParam _e_type = new MIntParam();
    private int _type { get { return _e_type.Value; } set { _e_type.Value = value; } }
    private bool _oneTimeOnly;

    public ReduceTotalCDSpecificIdOneTimeForEachId(List<int> monsterIds, int reduceValue)
    {
        this._reduceValue = reduceValue;
        this._specificMonsterIds = monsterIds;
    }

    protected override void _Activate()
    {
        // Records the ids already handled so that later monsters with the same mData.id are
        // skipped.
        List<int> list = new List<int>();
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i] != null && _specificMonsterIds.Contains(Labyrinth.LevelPlayerMonster[i].mData.id) && !list.Contains(Labyrinth.LevelPlayerMonster[i].mData.id))
            {
                list.Add(Labyrinth.LevelPlayerMonster[i].mData.id);
                this.ReduceTotalCD(Labyrinth.LevelPlayerMonster[i], _reduceValue);
            }
        }
    }
}

public class AugmentComboEffectPS : PartySkill
{
    private MFloatParam _e_oneSkillIncreasePercent = new MFloatParam();
    private float _oneSkillIncreasePercent{ get { return _e_oneSkillIncreasePercent.Value; } set { _e_oneSkillIncreasePercent.Value = value; } }

    public AugmentComboEffectPS(float oneSkillIncreasePercent)
    {
        _oneSkillIncreasePercent = oneSkillIncreasePercent;
    }

    protected override void _Activate()
    {
        // Replaces the shared combo multiplier with a new MFloatParam holding the old value plus
        // the increase, so each activation adds again; for example, 1.0 with 0.1 becomes 1.1.
        Puzzle.protectedData.comboDamageMultiplier = new MFloatParam(Puzzle.protectedData.comboDamageMultiplier.Value + _oneSkillIncreasePercent);
    }
}

/// <summary>
/// Runs a set of SkillOutcomes, each optionally paired with a SkillCondition at the same index, and
/// saves and loads their state in index order.
/// </summary>
public class GenericPartySkill_V3 : PartySkill
{
    public SkillOutcome[] _skillOutcomes;
    /// <summary>
    /// Runs parallel to _skillOutcomes; the outcome-only constructors leave every entry null, so
    /// those outcomes are activated without a condition.
    /// </summary>
    public SkillCondition[] _skillCondition;
    /// <summary>
    /// Optional per-outcome switch. When it is given, only outcomes flagged true are activated, and
    /// its length must equal the number of outcomes.
    /// </summary>
    public readonly bool[] _isSkillOutcomesSuperimpose;
    public PassiveSkill2 _passiveSkill;

    public GenericPartySkill_V3(SkillOutcome skillOutcome)
    {
        _skillCondition = new SkillCondition[1];
        _skillOutcomes = new SkillOutcome[1];
        _skillOutcomes[0] = skillOutcome;
    }

    public GenericPartySkill_V3(SkillOutcome[] skillOutcomes)
    {
        _skillCondition = new SkillCondition[skillOutcomes.Length];
        _skillOutcomes = skillOutcomes;
    }

    public GenericPartySkill_V3(SkillCondition skillCondition, SkillOutcome skillOutcome, bool[] isSkillOutcomesSuperimpose = null)
    {
        _skillCondition = new SkillCondition[1];
        _skillCondition[0] = skillCondition;
        _skillOutcomes = new SkillOutcome[1];
        _skillOutcomes[0] = skillOutcome;
        _isSkillOutcomesSuperimpose = isSkillOutcomesSuperimpose;
    }

    public GenericPartySkill_V3(SkillCondition[] skillCondition, SkillOutcome[] skillOutcomes, bool[] isSkillOutcomesSuperimpose = null)
    {
        _skillCondition = skillCondition;
        _skillOutcomes = skillOutcomes;
        _isSkillOutcomesSuperimpose = isSkillOutcomesSuperimpose;
    }

    protected override int[] _Save()
    {
        // Scratch buffer: each condition (when present) and then its outcome append at index, and
        // only the first index entries are returned.
        int[] saveArray = new int[10000];
        int index = 0;
        if (_skillOutcomes != null)
        {
            for (int i = 0; i < _skillOutcomes.Length; i++)
            {
                if (_skillCondition[i] != null)
                {
                    _skillCondition[i].Save(saveArray, ref index);
                }
                _skillOutcomes[i].Save(saveArray, ref index);
            }
        }

        int[] returnArray = new int[index];
        Array.Copy(saveArray, returnArray, index);
        return returnArray;
    }

    /// <summary>
    /// Reads in exactly the order _Save wrote. The condition array must have the same null pattern
    /// as when saved, or later outcomes will read the wrong slots.
    /// </summary>
    protected override void _Load(int[] saveArray)
    {
        int index = 0;
        if (_skillOutcomes != null)
        {
            for (int i = 0; i < _skillOutcomes.Length; i++)
            {
                if (_skillCondition[i] != null)
                {
                    _skillCondition[i].Load(saveArray, ref index);
                }
                _skillOutcomes[i].Load(saveArray, ref index);
            }
        }
    }

    /// <summary>
    /// Outcomes are activated with no target monster, passing true for the third argument. Skipping
    /// the flag check when the array is null activates every outcome.
    /// </summary>
    protected override void _Activate()
    {
        for (int i = 0; i < _skillOutcomes.Length; i++)
        {
            if (_isSkillOutcomesSuperimpose == null)
            {
                _skillOutcomes[i].Activate(_skillCondition[i], null, true);
            }
            else
            {
                // On a length mismatch, the error is logged once per outcome and no outcome is
                // activated.
                if (_skillOutcomes.Length != _isSkillOutcomesSuperimpose.Length)
                {
                    Debug.LogError("mismatch between lengths of _skillOutcomes and _isSkillOutcomesSuperimpose");
                }
                else
                {
                    if (_isSkillOutcomesSuperimpose[i])
                    {
                        _skillOutcomes[i].Activate(_skillCondition[i], null, true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Deactivates every outcome, whether or not it was activated.
    /// </summary>
    public override void DeActivate()
    {
        if (_skillOutcomes != null)
        {
            for (int i = 0; i < _skillOutcomes.Length; i++)
            {
                _skillOutcomes[i].DeActivate();
            }
        }
    }

    /// <summary>
    /// Forwards ReInit only when a PassiveSkill2 has been assigned to the public _passiveSkill
    /// field; the constructors never set it.
    /// </summary>
    public override void ReInit()
    {
        if (_passiveSkill != null)
        {
            _passiveSkill.ReInit();
        }
    }
}
