/*
 * Kills the player by subtracting more than max HP, either on activation or, when set, on
 * deactivation. For that single call it subscribes an alter-player-HP handler that sets the
 * magnitude back to the full amount, then unsubscribes it.
 */
using UnityEngine;

public class SO_PlayerImmediateDie : SkillOutcome
{
    float _minusPlayerHP;
    bool _isDieAtDeActivate;

    public SO_PlayerImmediateDie(bool isDieAtDeActivate = false)
    {
        this._isDieAtDeActivate = isDieAtDeActivate;
    }
    protected override void _Activate()
    {
        if (!_isDieAtDeActivate)
        {
            this.PlayerImmediateDie();
        }
    }

    protected override void _DeActivate()
    {
        if (_isDieAtDeActivate)
        {
            this.PlayerImmediateDie();
        }
    }

    protected void PlayerImmediateDie()
    {
        // Max HP plus 1, so HP drops below zero even from full. Example: a max of 500 gives -501.
        _minusPlayerHP = -(PlayerData.mMaxHP + 1);
        
        SkillInstance.alterPlayerHPEvent += this.alterPlayerHPFunc;
        Labyrinth.instance.MinusPlayerHP(_minusPlayerHP, useAlterPlayerHPFuncIfRestoring: true, forceDie: false);
        SkillInstance.alterPlayerHPEvent -= this.alterPlayerHPFunc;
    }
    private void alterPlayerHPFunc(ref float magnitude, bool forceHeal = false)
    {
        magnitude = _minusPlayerHP;
    }

    /// <summary>
    /// Decides whether death happens at deactivation, so set it before the outcome ends.
    /// </summary>
    public void SetIsDieAtDeActivate(bool value)
    {
        this._isDieAtDeActivate = value;
    }
}
