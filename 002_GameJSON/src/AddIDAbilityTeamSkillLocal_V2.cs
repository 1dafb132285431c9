/*
 * Gives a chosen set of party monsters a one-off boost to recovery, attack and current HP when the
 * skill activates. Targets come from GetValidPlayerMonster over _cardIDs, unless a GetPlayersObj
 * is supplied, in which case its Value replaces them. Each multiplier is read from its
 * FloatInterface after activating it, and is applied only to level monsters found in the target
 * array. DeActivate is empty, so nothing added here is removed by this class.
 */
using System;
using OBDEZA;

public class AddIDAbilityTeamSkillLocal_V2 : PartySkill
{
    /// <summary>
    /// A default of 1 means a missing FloatInterface leaves that stat untouched, because each bonus
    /// is scaled by the multiplier minus 1.
    /// </summary>
    private MFloatParam _e_attackPercent = new MFloatParam(1);
    private MFloatParam _e_recoverPercent = new MFloatParam(1);
    private MFloatParam _e_hpPercent = new MFloatParam(1);

    private FloatInterface _attackPercentFI;
    private FloatInterface _recoverPercentFI;
    private FloatInterface _hpPercentFI;

    private readonly GetPlayersObj _getPlayersObj;

    public AddIDAbilityTeamSkillLocal_V2(FloatInterface attackPercentFI, FloatInterface recoverPercentFI,
        FloatInterface hpPercentFI, GetPlayersObj getPlayersObj = null)
    {
        _limitedTimeSkill = true;
        _attackPercentFI = attackPercentFI;
        _recoverPercentFI = recoverPercentFI;
        _hpPercentFI = hpPercentFI;
        _getPlayersObj = getPlayersObj;
    }

    private float _attackPercent
    {
        get { return _e_attackPercent.Value; }
        set { _e_attackPercent.Value = value; }
    }
    private float _recoverPercent
    {
        get { return _e_recoverPercent.Value; }
        set { _e_recoverPercent.Value = value; }
    }
    private float _hpPercent
    {
        get { return _e_hpPercent.Value; }
        set { _e_hpPercent.Value = value; }
    }

    protected override void _Activate()
    {
        var monster = GetValidPlayerMonster(_cardIDs);
        // A supplied player source overrides the card-ID lookup entirely.
        if (_getPlayersObj != null)
            monster = _getPlayersObj.Value;

        if (_attackPercentFI != null)
        {
            _attackPercentFI.Activate(null);
            _attackPercent = _attackPercentFI.Value;
        }
        if (_recoverPercentFI != null)
        {
            _recoverPercentFI.Activate(null);
            _recoverPercent = _recoverPercentFI.Value;
        }
        if (_hpPercentFI != null)
        {
            _hpPercentFI.Activate(null);
            _hpPercent = _hpPercentFI.Value;
        }

        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Array.IndexOf(monster, Labyrinth.LevelPlayerMonster[i]) != -1)
            {
                // The bonus is the original stat times the multiplier minus 1, registered with
                // this skill as owner. For example, mOriRecover 200 with _recoverPercent 1.5 adds
                // 100.
                Labyrinth.LevelPlayerMonster[i].mData.mRecoverManager.Add(Labyrinth.LevelPlayerMonster[i].mData.mOriRecover * (_recoverPercent - 1), this);
                Labyrinth.LevelPlayerMonster[i].mData.mAttackManager.Add(Labyrinth.LevelPlayerMonster[i].mData.mOriAttack * (_attackPercent - 1), this);
                // HP is raised directly rather than through a manager, so it is a plain increase
                // to the current value: mOriHP 3000 with _hpPercent 1.2 adds 600.
                Labyrinth.LevelPlayerMonster[i].mData.mHP += Labyrinth.LevelPlayerMonster[i].mData.mOriHP * (_hpPercent - 1);
            }
        }
    }

    public override void DeActivate()
    {
    }
}
