/*
 * Gives party monsters of the listed elements a multiplied attack for a number of turns, and makes
 * attacks hit all enemies while it lasts. Activate hooks the attack, death and round-end events,
 * and each player attack scales the matching monsters' mAimPower. In the round the status is
 * created, enemy deaths during a puzzle round are counted. Before that round ends, the count is
 * added to turnLeft once and the counting hooks are removed. Save and the array constructor write
 * and read the same field order, so the status survives a save.
 */
using System;
using UnityEngine;

public class AddSpecificElementDamageAllAtackStatus : PlayerStatus
{
    private float _damagePercent;

    private int[] _element;

    private int numEnemyDied;

    /// <summary>
    /// True only in the round the status is created, or as restored from a save.
    /// FunctionCalledEachEndRound clears it, which stops both death counting and the turn
    /// extension.
    /// </summary>
    private bool _thisRoundActive = true;

    public AddSpecificElementDamageAllAtackStatus(int[] grouping, int numOfTurn, int id, int[] element, float damagePercent, PlayerMonsterInstance playerMonster)
    {
        this.grouping = grouping;
        turnLeft = numOfTurn;
        _damagePercent = damagePercent;
        _element = element;
        _playerMonsterInstance = playerMonster;
        this.id = id;
    }

    public AddSpecificElementDamageAllAtackStatus(int[] saveArray, ref int saveArrayCounter)
    {
        // Reads fields in the order Save writes them, starting after Save's leading 72. Only the
        // first grouping entry is stored, so the array is rebuilt with one element.
        grouping = new int[1] { saveArray[saveArrayCounter++] };
        turnLeft = saveArray[saveArrayCounter++];
        id = saveArray[saveArrayCounter++];
        _element = new int[saveArray[saveArrayCounter++]];
        for (int i = 0; i < _element.Length; i++)
        {
            _element[i] = saveArray[saveArrayCounter++];
        }
        // The multiplier is stored times 100 and truncated, so 1.5 round-trips as 150, but 1.234
        // is saved as 123 and comes back as 1.23.
        _damagePercent = (float)saveArray[saveArrayCounter++] / 100f;
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        _thisRoundActive = ((saveArray[saveArrayCounter++] == 1) ? true : false);
    }

    public override void Activate()
    {
        SkillInstance.performPlayerAttackEvent += PerformPlayerAttackFunc;
        iconIndex = IconIndex.ICON027;
        // This is a counter, not a flag: overlapping holders each add one, and DeActivate's
        // decrement keeps all-enemy attacks on while any other holder remains.
        Labyrinth.protectedData.forceAttackAllEnemy++;
        SkillInstance.endWholeRoundEvent += EndWholeRoundEvent;
        SkillInstance.dieEvent += DieFunc_CountDie;
        SkillInstance.beforeEndWholeRoundEvent += BeforeEndWholeRoundFunc;
    }

    public override bool FunctionCalledEachEndRound()
    {
        // Applied before the decrement so kills this round extend the status first. With turnLeft
        // 1 and two deaths counted, turnLeft goes to 3, then 2, and the status stays.
        BeforeEndWholeRoundFunc();
        turnLeft--;
        _thisRoundActive = false;
        _InsideFuncCalledEachEndRound();
        if (turnLeft <= 0 || forceEndStatus)
        {
            DeActivate();
            return true;
        }
        return false;
    }

    public void DieFunc_CountDie(EnemyInstance enemyInstance)
    {
        // Deaths count only during a puzzle round in the status's first round. The count still
        // rises when no status icon is found; only the flying effect is skipped.
        if (!Puzzle.duringPuzzleRound || !_thisRoundActive)
        {
            return;
        }
        numEnemyDied++;
        Transform statusIconT = Labyrinth.GetStatusIconT(this);
        if (statusIconT == null)
        {
            return;
        }
        MagicBall magicBall = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("BossResources/RemoveAllPlayerSkillEABossEffect"))).AddComponent<MagicBall>();
        magicBall.FromEnemyToPlayerStatus(statusIconT.position, enemyInstance, 0.5f);
    }

    public void BeforeEndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved && _thisRoundActive)
        {
            // Needs both a move this round and the first-round flag. After adding the kills it
            // unhooks itself and the death counter, so a later direct call from
            // FunctionCalledEachEndRound adds the reset count of zero.
            turnLeft += numEnemyDied;
            numEnemyDied = 0;
            SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;
            SkillInstance.dieEvent -= DieFunc_CountDie;
        }
    }

    public override void DeActivate()
    {
        SkillInstance.performPlayerAttackEvent -= PerformPlayerAttackFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundEvent;
        Labyrinth.protectedData.forceAttackAllEnemy--;
        SkillInstance.beforeEndWholeRoundEvent -= BeforeEndWholeRoundFunc;
        SkillInstance.dieEvent -= DieFunc_CountDie;
    }

    private void PerformPlayerAttackFunc()
    {
        bool anyBoosted = false;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            // Only monsters whose element is listed and whose aim power exceeds 0.1 are scaled.
            // For example, 200 with a multiplier of 1.5 becomes 300.
            if (Array.IndexOf(_element, Labyrinth.LevelPlayerMonster[i].mData.mElement) != -1 && Labyrinth.LevelPlayerMonster[i].mData.mAimPower > 0.1f)
            {
                Labyrinth.LevelPlayerMonster[i].mData.mAimPower *= _damagePercent;
                Labyrinth.LevelPlayerMonster[i].JumpDigital();
                anyBoosted = true;
            }
        }
        // The sound, the attack delay and the owner's passive-skill call happen once per attack,
        // however many monsters were boosted.
        if (anyBoosted)
        {
            AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_multiplyDamage), true, false);
            Labyrinth.delayPlayerAttack = true;
            _playerMonsterInstance.UsePassiveSkill();
        }
    }

    public void EndWholeRoundEvent()
    {
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // 72 marks this status type in the save array. The fields after it must keep the order the
        // load constructor reads.
        saveArray[saveArrayCounter++] = 72;
        saveArray[saveArrayCounter++] = grouping[0];
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = id;
        saveArray[saveArrayCounter++] = _element.Length;
        foreach (int element in _element)
        {
            saveArray[saveArrayCounter++] = element;
        }
        saveArray[saveArrayCounter++] = (int)(_damagePercent * 100f);
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = (_thisRoundActive ? 1 : 0);
    }
}
