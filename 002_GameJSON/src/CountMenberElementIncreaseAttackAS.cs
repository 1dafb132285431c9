/*
 * An active skill that adds a status whose multiplier grows with the number of different elements
 * among the party monsters, up to a cap. The multiplier is worked out once in Activate from the
 * party at that moment. On each player attack event, it is then applied to every monster whose
 * attack power is above 0.1. Both percentages are saved scaled by 10000 after tag 58 and read back
 * in the same order.
 */
using UnityEngine;

//有幾種屬性 增加多少倍攻擊(上限)
public class CountMenberElementIncreaseAttackAS : PlayerStatusActiveSkill {
    private float _perElemntPercent;
    private float _maxPercent;

    public CountMenberElementIncreaseAttackAS(float perElemntPercent, float maxPercent, int numOfTurn, int id) {
        _numOfTurn = numOfTurn;
        _id = id;
        _grouping = new int[] { 71 };
        _perElemntPercent = perElemntPercent;
        _maxPercent = maxPercent;
    }

    public override void Activate(PlayerMonsterInstance playerMonsterInstance) {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));
        SkillInstance.lab.AddStatus(new CountMenberElementIncreaseAttackStatus(playerMonsterInstance, _perElemntPercent, _maxPercent, _numOfTurn, _id));
    }
}

public class CountMenberElementIncreaseAttackStatus : PlayerStatus {
    /// <summary>
    /// Set only in Activate, so party changes during the status's life do not change it until
    /// Activate runs again.
    /// </summary>
    private float _totalPercent;
    private float _perElemntPercent;
    private float _maxPercent;
    private bool duringFirstDetect;

    public CountMenberElementIncreaseAttackStatus(PlayerMonsterInstance playerMonsterInstance, float perElemntPercent, float maxPercent, int numOfTurn, int id) {
        _playerMonsterInstance = playerMonsterInstance;
        turnLeft = numOfTurn;
        this.id = id;
        _perElemntPercent = perElemntPercent;
        _maxPercent = maxPercent;
    }

    /// <summary>
    /// Reads turns left and id, then the two scaled values divided by 10000. _totalPercent is not
    /// saved and is rebuilt by Activate.
    /// </summary>
    public CountMenberElementIncreaseAttackStatus(int[] saveArray, ref int saveArrayCounter) {
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        turnLeft = saveArray[saveArrayCounter++];
        id = saveArray[saveArrayCounter++];
        _perElemntPercent = saveArray[saveArrayCounter++] / 10000f;
        _maxPercent = saveArray[saveArrayCounter++] / 10000f;
    }

    public override void Activate() {
        iconIndex = IconIndex.ICON027;
        grouping = new int[] { 71 };

        // Seven slots cover element values 0 to 6; an element outside that range would throw
        // IndexOutOfRangeException.
        int[] elementCountList = new int[7];
        for(int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
            elementCountList[Labyrinth.LevelPlayerMonster[i].mData.mElement]++;
        }

        float countResult = 0;
        for(int i = 0; i < elementCountList.Length; i++) {
            if (elementCountList[i] > 0) {
                countResult++;
            }
        }

        // Example: three distinct elements with _perElemntPercent 0.2 give 3 × 0.2 + 1 = 1.6, and
        // a _maxPercent of 1.5 cuts that to 1.5. The cap is applied after the base 1 is added, so
        // _maxPercent is a whole multiplier.
        _totalPercent = (countResult * _perElemntPercent) + 1f;
        if(_totalPercent > _maxPercent) {
            _totalPercent = _maxPercent;
        }

        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
    }

    public override void DeActivate() {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter) {
        saveArray[saveArrayCounter++] = 58;
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = id;
        saveArray[saveArrayCounter++] = (int)(_perElemntPercent * 10000);
        saveArray[saveArrayCounter++] = (int)(_maxPercent * 10000);
    }

    private void PerformPlayerAttackFunc() {
        // A multiplier of 1 or less would not raise damage, so no monster is changed and no sound
        // plays.
        if (_totalPercent <= 1) {
            return;
        }
        bool havePlayerMonsterUpDamage = false;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
            if (Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f) {
                Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _totalPercent;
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
