/*
 * Base active skill that adds an IncreaseAbilityStatus carrying attack and recover multipliers for
 * a set number of turns; subclasses compute their own rates and pass them through AddPlayerStatus.
 */
using UnityEngine;

public class IncreaseAbilityAS : PlayerStatusActiveSkill
{
    IconIndex _iconIndex;
    GetPlayersObj _getPlayersObj;
    bool _canUseButCannotSuperimpose;
    float _attackRate;
    float _recoverRate;

    BoolDelegate _checkCanUseDelegate;

    bool _showHint;

    public IncreaseAbilityAS (int id, int numOfTurn, int[] grouping, IconIndex iconIndex, GetPlayersObj getPlayersObj, bool canUseButCannotSuperimpose = false, float attackRate = 1f, float recoverRate = 1f, BoolDelegate checkCanUseDelegate = null, bool showHint = false)
    {
        _id = id;
        _numOfTurn = numOfTurn;
        _grouping = grouping;
        _iconIndex = iconIndex;
        _getPlayersObj = getPlayersObj;
        _canUseButCannotSuperimpose = canUseButCannotSuperimpose;
        _attackRate = attackRate;
        _recoverRate = recoverRate;
        _checkCanUseDelegate = checkCanUseDelegate;
        _showHint = showHint;
    }

    /// <summary>
    /// With _canUseButCannotSuperimpose set, the skill always reports usable and the real stacking
    /// check moves into AddPlayerStatus; otherwise an optional delegate can veto before the base
    /// check.
    /// </summary>
    public override bool CheckCanUse ()
    {
        if (_canUseButCannotSuperimpose)
            return true;

        if (_checkCanUseDelegate != null && !_checkCanUseDelegate())
            return false;

        return base.CheckCanUse ();
    }


    public override void Activate (PlayerMonsterInstance playerMonster)
    {
        AddPlayerStatus (_attackRate, _recoverRate);

    }

    protected void AddPlayerStatus (float attackRate, float recoverRate, float addMoveGemTime = 0f)
    {
        // If the base check fails here the method returns with no sound and no status, so the
        // skill can be used yet add nothing.
        if (_canUseButCannotSuperimpose)
        {
            if (!base.CheckCanUse())
                return;
        }
        
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill),true,false);
        // The status targets _defaultPlayerMonsterInstance, not the monster passed to Activate.
        SkillInstance.lab.AddStatus (new IncreaseAbilityStatus (_defaultPlayerMonsterInstance, _numOfTurn, _id, (int[])_grouping, _iconIndex, attackRate, recoverRate, addMoveGemTime), true);
    }
    /// <summary>
    /// IncreaseAbilityStatus calls this to recover the player selector after rebuilding the skill
    /// from its id.
    /// </summary>
    public GetPlayersObj GetGetPlayersObj ()
    {
        return _getPlayersObj;
    }
}
