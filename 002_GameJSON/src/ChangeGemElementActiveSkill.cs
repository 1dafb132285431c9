/*
 * An active skill that adds a timed status. The status counts how many gem kinds were actually
 * erased this round and, once that count reaches a threshold, multiplies the attack power of every
 * party monster of one race. During combos it shows a face hint on its owner once the threshold is
 * met, and the hint is cleared at each round end and on deactivation. The boost runs on the player
 * attack event and sets Labyrinth.delayPlayerAttack when any monster was boosted. The float
 * multiplier is saved as an int scaled by 10000, so digits past the fourth decimal are lost on
 * reload.
 */
using UnityEngine;

public class CountAteElementIncreaseAttackAS : PlayerStatusActiveSkill {
    private int _amount;
    private float _increasePercent;
    private bool _countHeart;
    private int _race;

    public CountAteElementIncreaseAttackAS(int race, int amount, float increasePercent, bool countHeart, int numOfTurn, int id) {
        _numOfTurn = numOfTurn;
        _id = id;
        _grouping = new int[] { 72 };
        _amount = amount;
        _countHeart = countHeart;
        _increasePercent = increasePercent;
        _race = race;
    }

    public override void Activate(PlayerMonsterInstance playerMonsterInstance) {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));
        SkillInstance.lab.AddStatus(new CountAteElementIncreaseAttackStatus(playerMonsterInstance, _race, _amount, _increasePercent, _countHeart, _numOfTurn, _id));
    }
}

public class CountAteElementIncreaseAttackStatus : PlayerStatus {
    private int _amount;
    private float _increasePercent;
    private bool _countHeart;
    private int _race;

    public CountAteElementIncreaseAttackStatus(PlayerMonsterInstance playerMonsterInstance, int race, int amount, float increasePercent, bool countHeart, int numOfTurn, int id) {
        _playerMonsterInstance = playerMonsterInstance;
        turnLeft = numOfTurn;
        this.id = id;
        _amount = amount;
        _countHeart = countHeart;
        _increasePercent = increasePercent;
        _race = race;
    }

    /// <summary>
    /// Must match Save after its tag 59: monster index, turns left, id, scaled multiplier, race,
    /// amount, heart flag. Example: 1.5 is stored as 15000 and read back as 15000 / 10000f = 1.5.
    /// </summary>
    public CountAteElementIncreaseAttackStatus(int[] saveArray, ref int saveArrayCounter) {
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        turnLeft = saveArray[saveArrayCounter++];
        id = saveArray[saveArrayCounter++];
        _increasePercent = saveArray[saveArrayCounter++] / 10000f;
        _race = saveArray[saveArrayCounter++];
        _amount = saveArray[saveArrayCounter++];
        _countHeart = saveArray[saveArrayCounter++] == 1;
    }

    public override void Activate() {
        // Races 1 to 5 and 8 each pick an icon; any other race keeps the current icon.
        switch (_race) {
            case 4:
                iconIndex = IconIndex.ICON055;
                break;
            case 8:
                iconIndex = IconIndex.ICON053;
                break;
            case 3:
                iconIndex = IconIndex.ICON054;
                break;
            case 5:
                iconIndex = IconIndex.ICON057;
                break;
            case 1:
                iconIndex = IconIndex.ICON056;
                break;
            case 2:
                iconIndex = IconIndex.ICON052;
                break;
        }
        grouping = new int[] { 72 };

        // Both handlers are removed in DeActivate, which also clears the face hint.
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        SkillInstance.eatComboEvent += EatComboFunc;
    }

    public override void DeActivate() {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.UnDisplayPlayerFaceHint(_playerMonsterInstance);
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter) {
        saveArray[saveArrayCounter++] = 59;
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = id;
        saveArray[saveArrayCounter++] = (int)(_increasePercent * 10000);
        saveArray[saveArrayCounter++] = _race;
        saveArray[saveArrayCounter++] = _amount;
        saveArray[saveArrayCounter++] = _countHeart ? 1 : 0;
    }

    private void PerformPlayerAttackFunc() {
        // The check reads the per-round erase flags at attack time, so it counts every kind erased
        // in the round up to that point.
        if (GetNumHaveActualErased() < _amount) {
            return;
        }

        bool havePlayerMonsterUpDamage = false;
        for(int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
            // A monster with attack power of 0.1 or less is skipped, so it is not boosted, does
            // not jump, and does not cause the sound to play.
            if(Labyrinth.LevelPlayerMonster[i].mData.IsRace(_race) && Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f) {
                // _increasePercent is used as a plain multiplier: 1.5 turns a power of 1000 into
                // 1500.
                Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _increasePercent;
                Labyrinth.LevelPlayerMonster[i].JumpDigital();
                havePlayerMonsterUpDamage = true;
            }
        }
        if (havePlayerMonsterUpDamage) {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage));
            Labyrinth.delayPlayerAttack = true;
        }
    }

    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude) {
        if(GetNumHaveActualErased() >= _amount) {
            // The hint is only shown here; it is removed at round end or on deactivation.
            SkillInstance.DisplayPlayerFaceHint(_playerMonsterInstance, null);
        }
    }

    protected override void _InsideFuncCalledEachEndRound() {
        SkillInstance.UnDisplayPlayerFaceHint(_playerMonsterInstance);
    }

    private int GetNumHaveActualErased() {
        int result = 0;
        // Counts distinct kinds, not gems: each true index in haveActualErasedEachRound adds one,
        // and index 6 counts only when _countHeart is set. Example: flags true at 1, 3 and 6 give
        // 2 without heart counting and 3 with it.
        for(int i = 0; i < Puzzle.haveActualErasedEachRound.Length; i++) {
            if (!_countHeart && i == 6) {
                continue;
            }
            if (Puzzle.haveActualErasedEachRound[i]) {
                result++;
            }
        }
        return result;
    }
}
