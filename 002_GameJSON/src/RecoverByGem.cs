/*
 * Heals the player at the start of each player round. The amount scales with missing HP, gems of
 * one element eaten, and the number of team members matching a race or element. Only the instance
 * for which AlreadyHaveThisGroupID(true) reports false counts the matching members and subscribes
 * its two handlers. That instance is kept in _subscribedCopy, so DeActivate removes its delegates.
 * Eaten counts add up across combos and are cleared after each heal.
 */
using UnityEngine;

public class RecoverByGem : PassiveSkill2
{
    // Float Variables
    OBDEZA.MFloatParam _e_percent = new OBDEZA.MFloatParam();

    // Int Variables
    OBDEZA.MIntParam _e_gemCount = new OBDEZA.MIntParam();

    OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
    OBDEZA.MIntParam _e_race = new OBDEZA.MIntParam();
    OBDEZA.MIntParam _e_countRaceAmount = new OBDEZA.MIntParam();

    // Other Variables
    PlayerMonsterInstance _caster;

    /// <summary>
    /// The instance whose handlers are subscribed to the events.
    /// </summary>
    static RecoverByGem _subscribedCopy;

    # region Battle Variables

    private float _percent
    {
        get { return _e_percent.Value; }
        set { _e_percent.Value = value; }
    }

    // gemCount is how many gems did the player ate
    private int _gemCount
    {
        get { return _e_gemCount.Value; }
        set { _e_gemCount.Value = value; }
    }

    private int _element
    {
        get { return _e_element.Value; }
        set { _e_element.Value = value; }
    }

    private int _race
    {
        get { return _e_race.Value; }
        set { _e_race.Value = value; }
    }

    private int _countRaceAmount
    {
        get { return _e_countRaceAmount.Value; }
        set { _e_countRaceAmount.Value = value; }
    }

    # endregion

    public RecoverByGem(float percent, int element, int race)
    {
        _percent = percent;
        _element = element;
        _race = race;
        groupId = GroupId.RecoverByGem;
    }  

    public override void Activate(PlayerMonsterInstance caster)
    {
        if(AlreadyHaveThisGroupID(true))
        {
            return;
        }
        //This part count the (String) race amount in the team
        for (int p = 0; p < Labyrinth.LevelPlayerMonster.Count; p++)
            if (Labyrinth.LevelPlayerMonster[p].mData.IsRace(_race) || Labyrinth.LevelPlayerMonster[p].mData.mElement == _element || (_element == 0 && _race == 0))
            {
                // Added to on each Activate that gets this far, not reset beforehand.
                ++_countRaceAmount;
            }

        SkillInstance.eatComboEvent += EatGemFunc;
        SkillInstance.startProcessPlayerRoundEvent += Heal;
        _subscribedCopy = this;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        if(AlreadyHaveThisGroupID(false))
        {
            return;
        }
        // Falls back to this instance when no subscribed copy is stored.
        RecoverByGem subscribedCopy = _subscribedCopy ?? this;
        SkillInstance.eatComboEvent -= subscribedCopy.EatGemFunc;
        SkillInstance.startProcessPlayerRoundEvent -= subscribedCopy.Heal;
        _subscribedCopy = null;
    }

    void EatGemFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        if (element == _element)
        {
            // Accumulates across every combo of the element until the next heal.
            _gemCount += numEaten ;
        }
    }
    
    void Heal()
    {
        // With 1000 missing HP, 2 matching members, percent 0.5 and 6 gems eaten, the heal is 1000
        // / 100 * 2 * 0.5 * 6 = 60 HP.
        HPRecover((PlayerData.mMaxHP - PlayerData.mCurrentHP) / 100f * _countRaceAmount * _percent * _gemCount);
        // Cleared so the next round's heal counts only gems eaten in that round.
        _gemCount = 0;
    }
    void HPRecover(float hpr)
    {
        SkillInstance.lab.HpERcoverEffectPlay();
        SkillInstance.lab.HealPlayer(hpr, false);
    }
}
