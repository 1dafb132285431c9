/*
 * A toggle that, while on, raises the combo heart multiplier and cancels healing whenever its
 * condition is not valid. At attack time it zeroes aim power and the displayed heal, then holds a
 * block-heal count until round end. During the puzzle round it zeroes positive HP changes.
 * ActivateToOff subtracts the same amount and removes the three handlers that ActivateToOn added.
 */
using UnityEngine;

public class AugmentComboHealingEffectAS : OnOffActiveSkill 
{
    float _comboHealingMultiplierAdd;
    SkillCondition _noActionWithSCFalse;
    bool addedBlockHealThisRound;

    public AugmentComboHealingEffectAS (float comboHealingMultiplierAdd, SkillCondition noActionWithSCFalse, bool canOffAnyTime = false, 
        int cdReduceAmount =0, IconIndex iconIndex = IconIndex.NONE)
        :base(PlayerMonsterGetType.WHOLE_TEAM,null)
	{
        // IconIndex.NONE selects the default on-icon; any other value is used as given.
        if (iconIndex == IconIndex.NONE)
        {
            this.onIconIndex = IconIndex.ICON393;
        }
        else
        {
            this.onIconIndex = iconIndex;
        }
        activeSkillType = 1;
		this.onOffASGroup = OnOffASGroup.AugmentComboEffectAS;
        this._comboHealingMultiplierAdd = comboHealingMultiplierAdd;
        this._noActionWithSCFalse = noActionWithSCFalse;
		this.canOffAnyTime = canOffAnyTime;
		this._cdReduceAmount = cdReduceAmount;
	}

	protected override void ActivateToOn (PlayerMonsterInstance playerMonster)
	{
        // The amount is added here and subtracted in ActivateToOff, so every on must be paired
        // with an off to keep the shared multiplier balanced.
        Puzzle.protectedData.comboHeartMultiplier += _comboHealingMultiplierAdd;
        if (_noActionWithSCFalse != null)
        {
            _noActionWithSCFalse.Activate(_defaultPlayerMonsterInstance);
        }
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
        SkillInstance.alterPlayerHPEvent += AlterPlayerHPFunc;
	}

	protected override void ActivateToOff ()
	{
        Puzzle.protectedData.comboHeartMultiplier -= _comboHealingMultiplierAdd;
        if (_noActionWithSCFalse != null)
        {
            _noActionWithSCFalse.DeActivate();
        }
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;
        SkillInstance.alterPlayerHPEvent -= AlterPlayerHPFunc;
	}

    void PerformPlayerAttackFunc()
    {
        if (!_noActionWithSCFalse.IsValid())
        {
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
            {

                if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
                {
                    Labyrinth.LevelPlayerMonster[i].mData.mAimPower = 0;
                    Labyrinth.LevelPlayerMonster[i].JumpDigital();
                }
            }
            if (Labyrinth.playerHealingDisplayHandler.aimDisplay > 0.1f)
            {
                // Lowers the displayed heal to 0.1. With aimDisplay at 5.3, the call passes -5.2.
                Labyrinth.playerHealingDisplayHandler.GetHeal(-Labyrinth.playerHealingDisplayHandler.aimDisplay + 0.1f, false, false, false);
            }
            Labyrinth.delayPlayerAttack = true;
            Labyrinth.blockHealCounter++;
            // Records that this skill raised the counter, so BeforeEndWholeRoundFunc lowers it
            // only in that case.
            addedBlockHealThisRound = true;
        }
    }

    void BeforeEndWholeRoundFunc()
    {
        if (addedBlockHealThisRound)
        {
            Labyrinth.blockHealCounter--;
        }
        // Cleared every round so the next round starts with no pending decrement.
        addedBlockHealThisRound = false;
    }

    void AlterPlayerHPFunc(ref float magnitude, bool forceHeal)
    {
        if (forceHeal)// not for yourself to force heal, set it heal 100%
        {
            return;
        }
        // Only gains are blocked, and only inside the puzzle round; damage, and heals outside that
        // round, pass through.
        if (Puzzle.duringPuzzleRound && !_noActionWithSCFalse.IsValid() && magnitude>0)
        {
            magnitude = 0;
        }
    }
}
