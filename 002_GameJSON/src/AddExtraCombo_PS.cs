/*
 * Adds extra combos to the puzzle. Each eaten combo may raise Puzzle.instance.extraCombo by one,
 * up to a limit per whole round, when a RandLib roll falls below the chance. The running count
 * resets at the end of a whole round in which the player moved. If isHaveSameGroupId finds a
 * matching skill on the caster at activation, the chance is doubled.
 */
using UnityEngine;
using OBDEZA;

public class AddExtraCombo_PS : PassiveSkill2 {
    private MIntParam _e_additionalComboLimit =  new MIntParam();
    private MIntParam _e_chance = new MIntParam();
    private MIntParam _e_chanceForOverLimit = new MIntParam();
    private MIntParam _e_currentAdditionalCombo = new MIntParam();

    private readonly bool _fixededComboDamageMultiplier;

    /// <summary>
    /// chance is compared with RandLib.Range(0, 100, 4), so it works as a percentage. With
    /// fixededComboDamageMultiplier set, activation locks the puzzle's combo damage multiplier.
    /// </summary>
    public AddExtraCombo_PS(int additionalComboLimit, int chance = 100, bool fixededComboDamageMultiplier = false) {
        this._chance = chance;
        this._additionalComboLimit = additionalComboLimit;
        this._fixededComboDamageMultiplier = fixededComboDamageMultiplier;
        this.groupId = GroupId.AddExtraCombo_PS;
    }

    private int _additionalComboLimit {
        get => _e_additionalComboLimit.Value;
        set => _e_additionalComboLimit.Value = value;
    }

    private int _chance {
        get => _e_chance.Value;
        set => _e_chance.Value = value;
    }

    private int _chanceForOverLimit {
        get => _e_chanceForOverLimit.Value;
        set => _e_chanceForOverLimit.Value = value;
    }

    private int _currentAdditionalCombo {
        get => _e_currentAdditionalCombo.Value;
        set => _e_currentAdditionalCombo.Value = value;
    }

    public override void Activate(PlayerMonsterInstance caster) {
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.endWholeRoundEvent += this.EndWholeRoundFunc;
        if (_fixededComboDamageMultiplier) {
            Puzzle.instance.lockComboDamageMultiplier.SetTrue(this);
        }
        // Doubling happens once per activation. Example: a chance of 40 becomes 80.
        if (isHaveSameGroupId(caster, this)) {
            _chance *= 2;
        }
    }

    public override void DeActivate(PlayerMonsterInstance playerMonster) {
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.endWholeRoundEvent -= this.EndWholeRoundFunc;
    }

    private void EndWholeRoundFunc() {
        // Only rounds with a move reset the count, so a limit that is used up stays used up
        // through rounds without a move.
        if (Puzzle.protectedData.haveMoved) {
            _currentAdditionalCombo = 0;
        }
    }

    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem,
        ref float percent, ref float additonalPercentToMagnitude) {
        // The limit is checked before the roll. Example: with a limit of 2, the third and later
        // combos of a round add nothing, whatever the roll.
        if (_currentAdditionalCombo < _additionalComboLimit && RandLib.Range(0, 100, 4) < _chance) {
            Puzzle.instance.extraCombo++;
            _currentAdditionalCombo++;
        }
    }
}
