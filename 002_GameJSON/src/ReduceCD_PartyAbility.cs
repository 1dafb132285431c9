/*
 * Cuts the cooldown of party monsters by a number of rounds, skipping the call while the game is
 * restoring or merging monsters. ReduceCD_TS picks the amount from a fixed value, an override, or
 * the limited-time value, and its targets from the valid cards or a supplied player list.
 * ReduceCD_LeaderAndHelper_TS applies a fixed or limited-time amount to the leader and helper
 * only.
 */
using UnityEngine;
using OBDEZA;

public class ReduceCD_TS : PartySkill
{
    readonly protected GetPlayersObj _getPlayersObj;
    readonly protected bool _excludeLeader;
    readonly protected bool _excludeHelper;
    FloatInterface _overrideReduceRound = null;
    MIntParam _e_reduceRound = new MIntParam();
    MIntParam _e_maxCdEqualOrAbove = new MIntParam(); //-1

    public ReduceCD_TS(int reduceRound, bool limitedTimeSkill = false, GetPlayersObj getPlayersObj = null, bool excludeLeader = false, bool excludeHelper = false, int maxCdEqualOrAbove = -1)
    {
        _reduceRound = reduceRound;
        _limitedTimeSkill = limitedTimeSkill;
        _getPlayersObj = getPlayersObj;
        _excludeLeader = excludeLeader;
        _excludeHelper = excludeHelper;
        _maxCdEqualOrAbove = maxCdEqualOrAbove;
        _overrideReduceRound = null;
    }
    public ReduceCD_TS(FloatInterface overrideReduceRound, bool limitedTimeSkill = false, GetPlayersObj targetObj = null, bool excludeLeader = false, bool excludeHelper = false, int maxCdEqualOrAbove = -1)
    {
        _overrideReduceRound = overrideReduceRound;
        _limitedTimeSkill = limitedTimeSkill;
        _getPlayersObj = targetObj;
        _excludeLeader = excludeLeader;
        _excludeHelper = excludeHelper;
        _maxCdEqualOrAbove = maxCdEqualOrAbove;
    }
    protected int _reduceRound
    {
        get { return _e_reduceRound.Value; }
        set { _e_reduceRound.Value = value; }
    }
    protected int _maxCdEqualOrAbove
    {
        get { return _e_maxCdEqualOrAbove.Value; }
        set { _e_maxCdEqualOrAbove.Value = value; }
    }
    protected override void _Activate()
    {
        // Activation during restore or merge returns early so cooldowns are not reduced by a
        // replay of state.
        if (RestoreGameplay.isRestoring || RestoreGameplay.isIntegratingOrMergingMonster || RestoreGameplay.isMergingMonster)
        {
            return;
        }
        if (_overrideReduceRound != null)
            _reduceRound = (int)_overrideReduceRound.Value;

        if (_limitedTimeSkill)
            _reduceRound = (int)_at_num;
        PlayerMonsterInstance[] plmi = GetValidPlayerMonster(_cardIDs, _excludeLeader, _excludeHelper);
        if (_getPlayersObj != null)
            plmi = _getPlayersObj.Value;

        for (int i = 0; i < plmi.Length; i++)
        {
            // The last argument, -1 by default, is passed through unchanged to each monster's
            // ReduceCD.
            plmi[i].ReduceCD(_reduceRound, false, false, _maxCdEqualOrAbove);
        }
    }
}
 
public class ReduceCD_LeaderAndHelper_TS : PartySkill
{
    MIntParam _e_reduceRound = new MIntParam();
    MIntParam _e_maxCdEqualOrAbove = new MIntParam(); //-1

    public ReduceCD_LeaderAndHelper_TS(int reduceRound, int maxCdEqualOrAbove = -1)
    {
        _reduceRound = reduceRound;
        _maxCdEqualOrAbove = maxCdEqualOrAbove;
    }
    protected int _reduceRound
    {
        get { return _e_reduceRound.Value; }
        set { _e_reduceRound.Value = value; }
    }
    protected int _maxCdEqualOrAbove
    {
        get { return _e_maxCdEqualOrAbove.Value; }
        set { _e_maxCdEqualOrAbove.Value = value; }
    }
    protected override void _Activate()
    {
        if (RestoreGameplay.isRestoring || RestoreGameplay.isIntegratingOrMergingMonster || RestoreGameplay.isMergingMonster)
        {
            return;
        }
        if (_limitedTimeSkill)
            _reduceRound = (int)_at_num;

        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            if (Labyrinth.LevelPlayerMonster[i] != null)
            {
                // Null slots are skipped; only the leader and helper among level monsters get the
                // reduction.
                if (Labyrinth.LevelPlayerMonster[i] == Labyrinth.playerLeader || Labyrinth.LevelPlayerMonster[i] == Labyrinth.playerHelper)
                {
                    Labyrinth.LevelPlayerMonster[i].ReduceCD(_reduceRound, false, false, _maxCdEqualOrAbove);
                }
            }
        }
    }
}
