/*
 * While active, this player status turns gems of the listed source elements into one target
 * element each time the player takes real (non-test) damage. Activate subscribes its handlers to
 * the combo and damage events and DeActivate unsubscribes them, so the two calls must stay paired.
 * The number of gems changed per round is capped through _changeCount, which the end-of-round hook
 * resets. The status also ends at round end unless a gem of the target element was eaten that
 * round, or, in coop mode, unless the controller's gem check passes.
 */
using System.Collections.Generic;
using UnityEngine;
using OBDEZA;
using System;


public class ChangePuzzleElementByAttackStatus : PlayerStatus
{
    int[] _fromElement;
    int _toElement;
    int _perChangeAmount;
    int _maxAmount;
    /// <summary>
    /// Gems changed so far this round; compared against _maxAmount and cleared at each round end.
    /// </summary>
    int _changeCount = 0;

    bool _changeLv2 = false;

    /// <summary>
    /// Starts each round as true; only an eaten target-element gem, or in coop mode the controller
    /// check, clears it before the round ends.
    /// </summary>
    bool _needDeactive = true;

    public ChangePuzzleElementByAttackStatus(PlayerMonsterInstance playerMonsterInstance, int numOfTurn, int id, int[] fromElement, int toElement, int perChangeAmount, int maxAmount, bool changeLv2)
    {
        _playerMonsterInstance = playerMonsterInstance;
        turnLeft = numOfTurn;
        this.id = id;
        _fromElement = fromElement;
        _toElement = toElement;
        _perChangeAmount = perChangeAmount;
        _maxAmount = maxAmount;
        _maxAmount = maxAmount;
        _changeLv2 = changeLv2;
    }

    /// <summary>
    /// Reads the fields in the order Save writes them, starting after the type tag that Save writes
    /// first; the source list comes as its length followed by its entries.
    /// </summary>
    public ChangePuzzleElementByAttackStatus(int[] saveArray, ref int saveArrayCounter)
    {
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        turnLeft = saveArray[saveArrayCounter++];
        id = saveArray[saveArrayCounter++];

        _fromElement = new int[saveArray[saveArrayCounter++]];
        for (int i = 0; i < _fromElement.Length; i++)
            _fromElement[i] = saveArray[saveArrayCounter++];
        _toElement = saveArray[saveArrayCounter++];
        _perChangeAmount = saveArray[saveArrayCounter++];
        _maxAmount = saveArray[saveArrayCounter++];
    }

    public override void Activate()
    {
        iconIndex = IconIndex.ICON116;
        grouping = new int[] { (int)PlayerStatusIndex.ITEM_C };

        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.alterToPlayerDamageEvent += AlterToPlayerDamageFunc;

    }

    public override void DeActivate()
    {
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.alterToPlayerDamageEvent -= AlterToPlayerDamageFunc;
    }

    protected override void _InsideFuncCalledEachEndRound()
    {
        if (Game.runtimeData.isCoopMode)
            _needDeactive = !CoopModeController.instance.OnePlayerGemAmountMatch(_toElement, 1, false, false, true, false);

        if (_needDeactive)
            turnLeft = 0;

        _needDeactive = true;
        _changeCount = 0;
    }



    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        foreach (var item in eatenGem)
        {
            if (item != null && item.element == _toElement)
            {
                _needDeactive = false;
                break;
            }
        }
    }





    void AlterToPlayerDamageFunc(ref float damage, EnemyInstance enemyInstance, int element, bool directAttack, int ignoreReduceDamage, bool ignoreIncreaseDamage, bool ignoreSideEffect, bool isTesting)
    {
        if (!isTesting)
        {
            List<int> gemIndex = new List<int>();

            // Only the last 30 gems of the array are scanned for source-element gems that skills
            // may change.
            for (int i = Puzzle.instance.puzzleGems.Length - 30; i < Puzzle.instance.puzzleGems.Length; i++)
            {
                if (Array.IndexOf(_fromElement, Puzzle.instance.puzzleGems[i].element) != -1 && Puzzle.instance.puzzleGems[i].cannotBeChangedBySkill.isFalse)
                    gemIndex.Add(i);
            }

            if (gemIndex.Count == 0)
                return;


            // Picks at most _perChangeAmount of the matching gems at random.
            var changeIndex = RandLib.Shuffle(gemIndex, gemIndex.Count > _perChangeAmount ? _perChangeAmount : gemIndex.Count, 4);

            int amount = changeIndex.Length;
            // Example: with _maxAmount 5, _changeCount 3 and four gems picked, 4 + 3 >= 5, so
            // amount becomes 2 and _changeCount becomes 5; any later hit this round gets amount 0.
            if (amount + _changeCount >= _maxAmount)
            {
                amount = _maxAmount - _changeCount;
                _changeCount = _maxAmount;
            }
            else
            {
                _changeCount += amount;
            }

            Puzzle.SkillChangeElement(changeIndex, _toElement, _changeLv2, amount, 4);
        }
    }



    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = (int)PlayerStatusIndex.CHANGE_PUZZLE_ELEMENT_BY_ATTACK;

        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = id;

        saveArray[saveArrayCounter++] = _fromElement.Length;
        foreach (var item in _fromElement)
            saveArray[saveArrayCounter++] = item;
        saveArray[saveArrayCounter++] = _toElement;
        saveArray[saveArrayCounter++] = _perChangeAmount;
        saveArray[saveArrayCounter++] = _maxAmount;
    }
}
