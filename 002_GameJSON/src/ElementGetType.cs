/*
 * Turns a selection rule into an array of element numbers. The constructor fixes the rule (Type),
 * its integer arguments and a reverse flag. SetDefaultPlayerMonster and SetDefaultEnemy supply the
 * monster and the enemy that some rules read, so set them before reading Value for those rules.
 * Each read of Value rebuilds the result from current state (board gems, battle-zone enemies,
 * randomness), so two reads can differ. With reverse on, the result is replaced by those elements
 * 1 to 6 that it does not contain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// This script contains a list of method to get the element value.
/// </summary>
public class ElementGetType
{
    public enum Type //if need to add, add at the end only. existing value may not changed
    {
        NONE,//0
        SELF,//1
        RANDOM,
        ENEMY_ELEMENT, //3
        MOST_X_ELEMENT_ON_BOARD,
        SPECIFIC_ELEMENT,
        WORSE_ELEMENT_TO_SELF,
        ENEMY_ELEMENT_AMOUNT_AND_OTHER_AMOUNT,//7
    }

    private GetPlayersObj _getPlayersObj;
    /// <summary>
    /// Meaning depends on _type. For RANDOM it holds the choices, for SPECIFIC_ELEMENT the elements
    /// themselves, for MOST_X_ELEMENT_ON_BOARD {count, excluded elements...}, and for
    /// ENEMY_ELEMENT_AMOUNT_AND_OTHER_AMOUNT {amount for the enemy's element, amount for the rest}.
    /// </summary>
    private int[] _args;
    private Type _type;
    private bool _reverse;
    private PlayerMonsterInstance _defaultPlayerMonster;
    /// <summary>
    /// Set only through SetDefaultEnemy. While it is null, the enemy rules fall back to
    /// Labyrinth.BattleZoneEnemy.
    /// </summary>
    private EnemyInstance _defaultEnemyInstance;

    /// <summary>
    /// The default enemy is not a parameter here; call SetDefaultEnemy afterwards so the enemy
    /// rules target one enemy.
    /// </summary>
    public ElementGetType(Type type, int[] args = null, GetPlayersObj getPlayersObj = null, bool reverse = false, PlayerMonsterInstance playerMonster = null)
    {
        _type = type;
        _args = args;
        _getPlayersObj = getPlayersObj;
        _reverse = reverse;
        _defaultPlayerMonster = playerMonster;
    }

    public void SetDefaultPlayerMonster(PlayerMonsterInstance playerMonster)
    {
        _defaultPlayerMonster = playerMonster;
    }

    public void SetDefaultEnemy(EnemyInstance defaultEnemyInstance)
    {
        _defaultEnemyInstance = defaultEnemyInstance;
    }

    public int[] Value
    {
        get
        {
            List<int> elements = new List<int>();
            List<PlayerMonsterInstance> players;
            if (_getPlayersObj != null)
            {
                // The player source is given the default monster before its Value is copied, so it
                // must be set first.
                _getPlayersObj.SetPlayerMonsterInstance(_defaultPlayerMonster);
                players = new List<PlayerMonsterInstance>(_getPlayersObj.Value);
            }
            else
                players = new List<PlayerMonsterInstance>();
            

            switch (_type)
            {
                // Needs _defaultPlayerMonster; the result is its one element.
                case Type.SELF:
                    elements.Add(_defaultPlayerMonster.mData.mElement);
                    break;
                case Type.RANDOM:
                    // Random.Range with int bounds excludes the upper bound, so each index from 0
                    // to Length-1 is equally likely.
                    elements.Add(_args[UnityEngine.Random.Range(0, _args.Length)]);
                    break;
                case Type.ENEMY_ELEMENT:
                    if (_defaultEnemyInstance == null)
                    {
                        // Without a default enemy, one element is returned per battle-zone enemy,
                        // in list order, taken from a copy of that list.
                        elements = new List<EnemyInstance>(Labyrinth.BattleZoneEnemy).Select(m => m.GetElement()).ToList();
                    }
                    else
                    {
                        elements = new List<int> { _defaultEnemyInstance.GetElement() }.ToList();
                    }
                    break;
                case Type.MOST_X_ELEMENT_ON_BOARD:
                    //if the element is in _args[], it will becomes the less important.
                    Dictionary<int, int> elementCount = new Dictionary<int, int>();
                    List<int> checkedElementList = new List<int>();
                    // _args[0] is how many elements to return. _args[1] onward are excluded, so a
                    // gem of one of those elements never adds to any tally.
                    for (int j = 1; j < _args.Length; j++)
                    {
                        checkedElementList.Add(_args[j]);
                    }
                    for (int i = 0; i < Puzzle.protectedInstance.puzzleGems.Length; i++)
                    {
                        if (checkedElementList.Contains(Puzzle.protectedInstance.puzzleGems[i].element))
                            continue;//if the gem contain above element, the gem will be ignored when count the amount
                        if (elementCount.ContainsKey(Puzzle.protectedInstance.puzzleGems[i].element))
                            elementCount[Puzzle.protectedInstance.puzzleGems[i].element]++;
                        else
                            elementCount.Add(Puzzle.protectedInstance.puzzleGems[i].element, 1);
                    }
                    // Sorts the element tallies from most to fewest gems. Example: gems
                    // 1,1,1,1,2,2,2,2,3,3,3 with _args {2} give 1:4, 2:4, 3:3.
                    Dictionary<int, int> mostToFewElement = (Dictionary<int, int>)elementCount.OrderByDescending(m => m.Value).ToDictionary(p => p.Key, p => p.Value);
                    int count = 0;
                    List<int> elementHaveSameAmount = new List<int>();
                    foreach (KeyValuePair<int, int> item in mostToFewElement)
                    {
                        // Collects elements tied on the current tally. A lower tally flushes the
                        // tie group through RandLib.Shuffle, with the number still wanted
                        // (_args[0] - count) and a random value from 0 to 7, and the new element
                        // starts the next group. In the example, 3:3 flushes [1,2] and asks for 2.
                        if (elementHaveSameAmount.Count == 0 || mostToFewElement[elementHaveSameAmount[0]] == item.Value)
                        {
                            elementHaveSameAmount.Add(item.Key);
                        }
                        else
                        {
                            elements.AddRange(RandLib.Shuffle(elementHaveSameAmount, _args[0] - count, UnityEngine.Random.Range(0, 8)));
                            // count follows what was actually appended, so the loop stops once
                            // exactly _args[0] elements have been gathered.
                            count = elements.Count;
                            elementHaveSameAmount.Clear();
                            elementHaveSameAmount.Add(item.Key);
                        }
                        if (count == _args[0])
                            break;
                    }
                    // The last tie group is never flushed inside the loop, so it is passed here
                    // when too few elements came out. For example, a board holding only elements 1
                    // and 2, tied at 4, reaches this point with [1,2].
                    if (elements.Count < _args[0])
                        elements.AddRange(RandLib.Shuffle(elementHaveSameAmount, _args[0] - count, UnityEngine.Random.Range(0, 8)));
                    break;
                case Type.SPECIFIC_ELEMENT:
                    elements.AddRange(_args);
                    break;
                case Type.ENEMY_ELEMENT_AMOUNT_AND_OTHER_AMOUNT:
                    // Builds a table indexed by element. Slot 0 is always 0, and slots 1 to 6 hold
                    // _args[0] for the enemy's element and _args[1] for the rest. Example: enemy
                    // element 3 with _args {10, 2} gives {0,2,2,10,2,2,2}.
                    elements = new List<int>();
                    elements.Add(0);
                    for (int i = 1; i <= 6; i++)
                    {
                        if (_defaultEnemyInstance != null)
                        {
                            if (i == _defaultEnemyInstance.mData.mElement)
                                elements.Add(_args[0]);
                            else
                                elements.Add(_args[1]);
                        }
                        else if (i == Labyrinth.BattleZoneEnemy[0].mData.mElement)
                            elements.Add(_args[0]);
                        else
                            elements.Add(_args[1]);
                    }
                    break;
                case Type.WORSE_ELEMENT_TO_SELF:
                    // Needs _defaultPlayerMonster; returns one element, derived from its element
                    // by Element.GetWorseElement.
                    elements.Add(Element.GetWorseElement(_defaultPlayerMonster.mData.mElement));
                    break;

                case Type.NONE:
                default:
                    // 0 lies outside 1 to 6, so with reverse on, NONE yields all six elements.
                    elements.Add(0);
                    break;
            }

            // Returns the complement within 1 to 6, so {2,5} becomes {1,3,4,6}. Duplicates and
            // values outside 1 to 6 remove nothing extra.
            if (_reverse)
            {
                List<int> reversedList = new List<int> { 1, 2, 3, 4, 5, 6 };
                for (int i = 0; i < elements.Count; i++)
                {
                    reversedList.Remove(elements[i]);
                }
                return reversedList.ToArray();
            }
            return elements.ToArray();
        }
    }
}
