/*
 * An active skill that gives its user, or every party monster, an extra attack of a chosen element
 * and damage percent, while freezing the user's cooldown countdown. Unlike the other skills in
 * these files, it adds the status to the monster directly and then saves the game. Flags are set
 * in Activate and cleared in DeActivate with this status as the key. Extra attack entries are
 * added and then removed by building an ExtraAttackData with the same values. If the user made no
 * attack in a round, the status ends itself at round end.
 */
using System.Collections.Generic;
using Debug = UnityEngine.Debug;

//快速出招斬
public class ExtendAttackAS : PlayerStatusActiveSkill {
    private float _damagePercent;
    private int _element;
    private bool _allEnemy;

    public ExtendAttackAS(int numOfTurn, int element, float damagePercent, int id, bool allEnemy = false) : base() {
        // A one-element zero array, the same grouping the status sets in its Activate.
        _grouping = new int[1];
        _element = element;
        _damagePercent = damagePercent;
        _id = id;
        _numOfTurn = numOfTurn;
        _allEnemy = allEnemy;
    }

    public override void Activate(PlayerMonsterInstance playerMonster) {
        playerMonster.AddStatus(new ExtendAttackStatus(_numOfTurn, _element, _damagePercent, _id, _allEnemy, playerMonster));
        RestoreGameplay.SaveGame(false);
    }
}

public class ExtendAttackStatus : PlayerStatus {
    private readonly int _comboCount;
    private readonly float _damagePercent;
    private readonly int _element;
    private readonly bool _allEnemy;

    public ExtendAttackStatus(int numOfTurn, int element, float damagePercent, int id, bool allEnemy, PlayerMonsterInstance playerMonster) {
        turnLeft = numOfTurn;
        _element = element;
        _damagePercent = damagePercent;
        _playerMonsterInstance = playerMonster;
        _allEnemy = allEnemy;
        this.id = id;
    }

    /// <summary>
    /// Matches Save after its tag 60: turns left, id, element, damage scaled by 100, monster index,
    /// all-party flag. Example: 1.25 is saved as 125 and read as 125 / 100f = 1.25, while 1.255
    /// would be cut to 125.
    /// </summary>
    public ExtendAttackStatus(int[] saveArray, ref int saveArrayCounter) {
        turnLeft = saveArray[saveArrayCounter++];
        id = saveArray[saveArrayCounter++];
        _element = saveArray[saveArrayCounter++];
        _damagePercent = saveArray[saveArrayCounter++] / 100f;
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        _allEnemy = saveArray[saveArrayCounter++] == 1;
    }

    public override void Activate() {
        // Elements 1 to 5 pick icons; 6 and any other value keep the current icon.
        switch (_element) {
            case 1: iconIndex = IconIndex.ICON072; break;
            case 2: iconIndex = IconIndex.ICON071; break;
            case 3: iconIndex = IconIndex.ICON073; break;
            case 4: iconIndex = IconIndex.ICON070; break;
            case 5: iconIndex = IconIndex.ICON074; break;
        }
        grouping = new int[1];
        // The cooldown freeze applies only to the user, even when the extra attack goes to the
        // whole party.
        _playerMonsterInstance.freezeCDCountDown.SetTrue(this);
        if (_allEnemy) {
            for(int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
                Labyrinth.LevelPlayerMonster[i].haveExtraAttack.SetTrue(this);
                Labyrinth.LevelPlayerMonster[i].extraAttackElement.Add(new ExtraAttackData(_element, _damagePercent, true));
            }
        } else {
            _playerMonsterInstance.haveExtraAttack.SetTrue(this);
            _playerMonsterInstance.extraAttackElement.Add(new ExtraAttackData(_element, _damagePercent, true));
        }
    }

    public override void DeActivate() {
        if (_allEnemy) {
            for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
                Labyrinth.LevelPlayerMonster[i].haveExtraAttack.SetFalse(this);
                // Removal passes a newly built ExtraAttackData with the same values. It removes
                // the entry added in Activate only if extraAttackElement matches entries by value.
                Labyrinth.LevelPlayerMonster[i].extraAttackElement.Remove(new ExtraAttackData(_element, _damagePercent, true));
            }
        } else {
            _playerMonsterInstance.haveExtraAttack.SetFalse(this);
            _playerMonsterInstance.extraAttackElement.Remove(new ExtraAttackData(_element, _damagePercent, true));
        }
        _playerMonsterInstance.freezeCDCountDown.SetFalse(this);
    }

    public override bool FunctionCalledEachEndRound() {
        // In a round without an attack from the user, the turns drop to 0, the effects are undone
        // here, and true is returned; otherwise it returns false and the status keeps running.
        if (!_playerMonsterInstance.HadAttack()) {
            turnLeft = 0;
            DeActivate();
            return true;
        }
        return false;
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter) {
        saveArray[saveArrayCounter++] = 60;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = id;
        saveArray[saveArrayCounter++] = _element;
        saveArray[saveArrayCounter++] = (int)(_damagePercent * 100);
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = _allEnemy ? 1 : 0;
    }
}
