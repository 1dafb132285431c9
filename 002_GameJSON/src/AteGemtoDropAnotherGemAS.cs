/*
 * An active skill that, when used, plays a sound and adds a timed status to the labyrinth. While
 * that status is active, it watches each eaten combo. When a combo of another element, not 6, is
 * at least the set size, it adds that amount to the first-priority drop count for the status's own
 * element. The skill cannot be used while any party skill is a MustDropGemTS; otherwise the base
 * check decides. Save writes tag 57 and then five values, which the array constructor reads back
 * in the same order, so the two must change together.
 */
using UnityEngine;

public class AteGemtoDropAnotherGemAS : PlayerStatusActiveSkill {
    private int _element;
    private int _amount;

    public AteGemtoDropAnotherGemAS(int element, int amount, int numOfTurn, int id) {
        _numOfTurn = numOfTurn;
        _id = id;
        // The status sets the same grouping 69 in its own Activate, so the two values stay paired.
        _grouping = new int[] { 69 };
        _element = element;
        _amount = amount;
    }

    public override void Activate(PlayerMonsterInstance playerMonsterInstance) {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));
        SkillInstance.lab.AddStatus(new AteGemtoDropAnotherGemStatus(playerMonsterInstance, _element, _amount, _numOfTurn, _id));
    }

    //判斷是否能使用
    public override bool CheckCanUse() {
        // A null partySkills array or a null slot is skipped, so only an actual MustDropGemTS
        // entry blocks use.
        if (PlayerData.partySkills != null) {
            for (int i = 0; i < PlayerData.partySkills.Length; i++) {
                if (PlayerData.partySkills[i] != null) {
                    if (PlayerData.partySkills[i] is MustDropGemTS) {
                        return false;
                    }
                }
            }
        }
        return base.CheckCanUse();
    }
}

public class AteGemtoDropAnotherGemStatus : PlayerStatus {
    private bool _willDropGem;
    private int _element;
    private int _amount;
    private bool duringFirstDetect;

    public AteGemtoDropAnotherGemStatus(PlayerMonsterInstance playerMonsterInstance, int element, int amount, int numOfTurn, int id) {
        _playerMonsterInstance = playerMonsterInstance;
        turnLeft = numOfTurn;
        this.id = id;
        _element = element;
        _amount = amount;
    }

    /// <summary>
    /// Reads the values that follow Save's tag, in this order: monster index, element, turns left,
    /// amount, id. The monster is looked up by index in Labyrinth.LevelPlayerMonster, so that list
    /// must already hold the party.
    /// </summary>
    public AteGemtoDropAnotherGemStatus(int[] saveArray, ref int saveArrayCounter) {
        this._playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        this._element = saveArray[saveArrayCounter++];
        this.turnLeft = saveArray[saveArrayCounter++];
        this._amount = saveArray[saveArrayCounter++];
        this.id = saveArray[saveArrayCounter++];
    }

    public override void Activate() {
        // Element values 1 to 6 each pick an icon; any other value leaves iconIndex as it was.
        switch (_element) {
            case 1:
                iconIndex = IconIndex.ICON047;
                break;
            case 2:
                iconIndex = IconIndex.ICON046;
                break;
            case 3:
                iconIndex = IconIndex.ICON048;
                break;
            case 4:
                iconIndex = IconIndex.ICON049;
                break;
            case 5:
                iconIndex = IconIndex.ICON050;
                break;
            case 6:
                iconIndex = IconIndex.ICON145;
                break;
        }
        grouping = new int[] { 69 };

        // This handler is removed in DeActivate; a second Activate without a DeActivate between
        // them would subscribe it twice, and each combo would then add the amount twice.
        SkillInstance.eatComboEvent += EatComboFunc;
    }

    public override void DeActivate() {
        SkillInstance.eatComboEvent -= EatComboFunc;
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter) {
        saveArray[saveArrayCounter++] = 57;
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = _element;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = _amount;
        saveArray[saveArrayCounter++] = id;
    }

    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude) {
        // Example: with _element 1 and _amount 3, eating 4 gems of element 2 adds 3 to the
        // first-priority drop count for element 1. A combo of element 1 or 6, or one of only 2
        // gems, adds nothing. The level-2 count, position, gem list and ref percentages are not
        // used.
        if (element != _element && element != 6 && numEaten >= _amount) {
            Puzzle.protectedData.mustDropNum1stPriority[_element] += _amount;
        }
    }
}
