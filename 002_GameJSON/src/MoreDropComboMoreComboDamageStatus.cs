/*
 * A status that counts eaten combos of its element and, at attack time, multiplies the attack
 * power of party monsters of that element. duringFirstDetect is set at activation and at each
 * whole-round end. The event fired before new gems move down clears it, so combos eaten before the
 * first new gems drop are ignored. The count is reset at each whole-round end. Save writes tag 56
 * and four values, which the array constructor reads in the same order.
 */
using UnityEngine;

//例如 有更多火 增加火傷害
public class MoreDropComboMoreComboDamageStatus : PlayerStatus {
    private int _achievedNum;
    private int _element;
    private bool duringFirstDetect;

    public MoreDropComboMoreComboDamageStatus(PlayerMonsterInstance playerMonsterInstanc, int element, int numOfTurn, int id) {
        _playerMonsterInstance = playerMonsterInstanc;
        turnLeft = numOfTurn;
        this.id = id;
        _element = element;
    }

    /// <summary>
    /// Restored order: monster index, element, turns left, id. _achievedNum and the flag are not
    /// saved; Activate resets them.
    /// </summary>
    public MoreDropComboMoreComboDamageStatus(int[] saveArray, ref int saveArrayCounter) {
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        _element = saveArray[saveArrayCounter++];
        turnLeft = saveArray[saveArrayCounter++];
        id = saveArray[saveArrayCounter++];
    }

    public override void Activate() {
        switch (_element) {
            //火
            case 1:
                iconIndex = IconIndex.ICON047;
                break;
            //水
            case 2:
                iconIndex = IconIndex.ICON046;
                break;
            //風
            case 3:
                iconIndex = IconIndex.ICON048;
                break;
            //電
            case 4:
                iconIndex = IconIndex.ICON049;
                break;
            //土
            case 5:
                iconIndex = IconIndex.ICON050;
                break;
            case 6:
                iconIndex = IconIndex.ICON145;
                break;
        }
        // The grouping depends on the element: element 1 gives 63, element 6 gives 68.
        grouping = new int[] { 62 + _element };
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown += FirstGemMoveDownFunc;
        // Starting at zero with the flag set means that, in the round of activation, only combos
        // after the first new gems drop are counted.
        _achievedNum = 0;
        duringFirstDetect = true;
    }

    public override void DeActivate() {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown -= FirstGemMoveDownFunc;
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter) {
        saveArray[saveArrayCounter++] = 56;
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = _element;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = id;
    }

    private void EndWholeRoundFunc() {
        _achievedNum = 0;
        duringFirstDetect = true;
    }

    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude) {
        // Only combos of exactly _element count, and each one adds one whatever its size.
        if (!duringFirstDetect && element == _element) {
            _achievedNum++;
        }
    }

    private void FirstGemMoveDownFunc() {
        duringFirstDetect = false;
    }

    private void PerformPlayerAttackFunc() {
        if (_achievedNum == 0) {
            return;
        }
        // Each counted combo adds 0.25, up to 2: one combo gives 1.25, three give 1.75, and four
        // or more give 2.
        float percent = 1f + (_achievedNum * 0.25f);
        if (percent > 2f) {
            percent = 2f;
        }
        bool havePlayerMonsterUpDamage = false;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
            // Only monsters of _element with attack power above 0.1 are boosted.
            if (Labyrinth.LevelPlayerMonster[i].mData.mElement == _element && Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f) {
                Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= percent;
                Labyrinth.LevelPlayerMonster[i].JumpDigital();
                havePlayerMonsterUpDamage = true;
            }
        }
        if (havePlayerMonsterUpDamage) {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage));
            Labyrinth.delayPlayerAttack = true;
        }
    }
}
