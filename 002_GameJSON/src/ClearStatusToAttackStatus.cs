/*
 * Implements a timed player status that, while active, multiplies the attack power of same-element
 * monsters on every player attack by a capped value derived from a stored status count. Activate
 * and DeActivate subscribe and unsubscribe PerformPlayerAttackFunc on
 * SkillInstance.performPlayerAttackEvent. Save and the array constructor round-trip only the turn,
 * id, icon, owner index and count. The damage settings are rebuilt from the skill definition
 * looked up by id.
 */
using UnityEngine;

public class ClearStatusToAttackStatus : PlayerStatus
{
    // ●直到下回合戰鬥結束為止，若使用玩家特定類型進行戰鬥則會敵人造成（Y倍ATK +每個狀態欄/AT倍ATK）的傷害。

    private OBDEZA.MFloatParam _e_baseDamage = new OBDEZA.MFloatParam();
    private OBDEZA.MFloatParam _e_addDamage = new OBDEZA.MFloatParam();
    private OBDEZA.MFloatParam _e_maxDamage = new OBDEZA.MFloatParam();
    private OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
    private OBDEZA.MIntParam _e_count = new OBDEZA.MIntParam();
    private OBDEZA.MFloatParam _e_findalAttackRate = new OBDEZA.MFloatParam();
    private OBDEZA.MBoolParam _e_isConsiderDefence = new OBDEZA.MBoolParam(false);

    private float _baseDamage
    {
        get { return _e_baseDamage.Value; }
        set { _e_baseDamage.Value = value; }
    }

    private float _addDamage
    {
        get { return _e_addDamage.Value; }
        set { _e_addDamage.Value = value; }
    }

    private float _maxDamage
    {
        get { return _e_maxDamage.Value; }
        set { _e_maxDamage.Value = value; }
    }

    private int _element
    {
        get { return _e_element.Value; }
        set { _e_element.Value = value; }
    }

    private int _count
    {
        get { return _e_count.Value; }
        set { _e_count.Value = value; }
    }

    private float _findalAttackRate
    {
        get { return _e_findalAttackRate.Value; }
        set { _e_findalAttackRate.Value = value; }
    }

    private bool _isConsiderDefence
    {
        get { return _e_isConsiderDefence.Value; }
        set { _e_isConsiderDefence.Value = value; }
    }

    /// <summary>
    /// Builds a fresh status. Unlike the clearing skill, count is supplied by the caller rather
    /// than computed here.
    /// </summary>
    public ClearStatusToAttackStatus(PlayerMonsterInstance playerMonsterInstance, int[] groupingIn, IconIndex iconIndexIn, int numOfTurn, int id, float baseDamage, float addDamage, float maxDamage, int element, int count, bool isConsiderDefence = true)
    {
        _playerMonsterInstance = playerMonsterInstance;
        grouping = groupingIn;
        iconIndex = iconIndexIn;
        turnLeft = numOfTurn;
        this.id = id;

        _baseDamage = baseDamage;
        _addDamage = addDamage;
        _maxDamage = maxDamage;
        _element = element;
        _count = count;
        _isConsiderDefence = isConsiderDefence;
    }
    /// <summary>
    /// Reads fields in the same order Save writes them after its leading 99. Reading starts at
    /// turnLeft, so that tag must already have been consumed before this constructor is called.
    /// </summary>
    public ClearStatusToAttackStatus(int[] saveArray, ref int saveArrayCounter)
    {
        turnLeft = saveArray[saveArrayCounter++];
        id = saveArray[saveArrayCounter++];
        iconIndex = (IconIndex)saveArray[saveArrayCounter++];
        // The saved value is an index into Labyrinth.LevelPlayerMonster, so that list must be
        // rebuilt in the same order before restoring.
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];

        _count = saveArray[saveArrayCounter++];

        // Damage parameters are not saved, so they are recovered from the skill definition for
        // this id; a changed definition changes a restored status.
        ActiveSkill gettedSkill = ActiveSkill.SkillInit(id);
        ClearStatusToAttackStatusAS gettedSkillWithT = SkillInstance.GetActiveSkillFromMultiActiveSkill<ClearStatusToAttackStatusAS>(gettedSkill);
        if (gettedSkillWithT != null)
        {
            grouping = (int[])gettedSkillWithT._grouping;
            _baseDamage = gettedSkillWithT._baseDamage;
            _addDamage = gettedSkillWithT._addDamage;
            _maxDamage = gettedSkillWithT._maxDamage;
            _element = gettedSkillWithT._element;
            _isConsiderDefence = gettedSkillWithT._isConsiderDefence;
        }
        else Debug.LogError("[ClearStatusToAttackStatus] restore error, skill not found");
    }

    /// <summary>
    /// Unlike the active-skill version, this handler stays subscribed and boosts every attack until
    /// DeActivate. Example: base 1, add 0.2 and count 4 give 1.8, below a max of 3, so 500 power
    /// becomes 900.
    /// </summary>
    public void PerformPlayerAttackFunc()
    {
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.mElement == _element && Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
            {
                _findalAttackRate = _baseDamage + (_addDamage * _count);

                if (_findalAttackRate > _maxDamage)
                {
                    _findalAttackRate = _maxDamage;
                }

                Labyrinth.LevelPlayerMonster[i].mData.mAimPower = Labyrinth.LevelPlayerMonster[i].mData.mAimPower * _findalAttackRate;
                Labyrinth.LevelPlayerMonster[i].JumpDigital();
                Labyrinth.delayPlayerAttack = true;
            }
        }
    }

    /// <summary>
    /// Must be balanced by DeActivate; activating twice without it would subscribe the handler
    /// twice and apply the multiplier twice per attack.
    /// </summary>
    public override void Activate()
    {
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
    }

    public override void DeActivate()
    {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
    }


    //========================

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Type tag written first, presumably so the reader can pick the right constructor; the
        // array constructor does not read it itself.
        saveArray[saveArrayCounter++] = 99;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = id;
        saveArray[saveArrayCounter++] = (int)iconIndex;
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;

        // Only the count is stored among the damage inputs; base, add, max and element come back
        // from the skill lookup on restore.
        saveArray[saveArrayCounter++] = _count;

    }
}
