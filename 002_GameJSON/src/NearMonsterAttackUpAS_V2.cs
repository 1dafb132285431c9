/*
 * Implements an active skill that stores the settings for a "near monster attack up" effect and,
 * on activation, turns them into a new NearMonsterAttackUpStatus_V2 registered through
 * SkillInstance.lab.AddStatus. Numeric and flag settings live in OBDEZA param wrappers behind
 * private properties. The race and element filters, along with the icon, are plain fields passed
 * through unchanged.
 */
using UnityEngine;

public class NearMonsterAttackUpAS_V2 : PlayerStatusActiveSkill
{
    private OBDEZA.MBoolParam _e_isLeftRight = new OBDEZA.MBoolParam(false);
    private OBDEZA.MBoolParam _e_isLeft = new OBDEZA.MBoolParam(false);
    private OBDEZA.MIntParam _e_eachAmount = new OBDEZA.MIntParam();
    private OBDEZA.MFloatParam _e_percent = new OBDEZA.MFloatParam();
    private OBDEZA.MIntParam _e_additionalTurnLeft = new OBDEZA.MIntParam();
    private OBDEZA.MIntParam _e_specialType = new OBDEZA.MIntParam();
    int[] _races;
    int[] _elements;
    IconIndex _iconIndex;

    private bool _isLeftRight
    {
        get { return _e_isLeftRight.Value; }
        set { _e_isLeftRight.Value = value; }
    }
    private bool _isLeft
    {
        get { return _e_isLeft.Value; }
        set { _e_isLeft.Value = value; }
    }
    private int _eachAmount
    {
        get { return _e_eachAmount.Value; }
        set { _e_eachAmount.Value = value; }
    }
    private float _percent
    {
        get { return _e_percent.Value; }
        set { _e_percent.Value = value; }
    }
    private int _additionalTurnLeft
    {
        get { return _e_additionalTurnLeft.Value; }
        set { _e_additionalTurnLeft.Value = value; }
    }
    private int _specialType
    {
        get { return _e_specialType.Value; }
        set { _e_specialType.Value = value; }
    }

    /// <summary>
    /// Only the first five arguments are required; the rest default to one per step, no race or
    /// element filter, the right-hand direction flag off, special type -1, and no extra turns.
    /// </summary>
    public NearMonsterAttackUpAS_V2(int grouping, IconIndex iconIndex, bool isLeftRight, float percent, int numOfTurn, int id, int eachAmount = 1, int[] races = null, int[] elements = null, bool isLeft = false, int specialType = -1, int additionalTurnLeft = 0)
    {
        // The single grouping value is wrapped in a one-element array because the status expects
        // an int array.
        this._grouping = new int[] { grouping };
        this._isLeftRight = isLeftRight;
        this._isLeft = isLeft;
        this._eachAmount = eachAmount;
        this._percent = percent;
        this._id = id;
        this._numOfTurn = numOfTurn;
        _races = races;
        _elements = elements;
        _iconIndex = iconIndex;
        _specialType = specialType;
        _additionalTurnLeft = additionalTurnLeft;
    }

    /// <summary>
    /// Each activation creates a new status aimed at the given monster. The argument order differs
    /// from this constructor's, placing isLeft before eachAmount.
    /// </summary>
    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        SkillInstance.lab.AddStatus(new NearMonsterAttackUpStatus_V2((int[])this._grouping, _iconIndex, playerMonster, _isLeftRight, _percent, _numOfTurn, _id, _races, _elements, _isLeft, _eachAmount, _specialType, _additionalTurnLeft), true);
    }
}
