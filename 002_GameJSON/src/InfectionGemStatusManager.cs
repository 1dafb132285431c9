/*
 * Runs one enemy's infection effect during gameplay. init shows a purple effect on the HP bar,
 * stores the infection type on Labyrinth and subscribes the handlers for that type. For Drop_Gem,
 * combos eaten before the first gem drop of a moved round are counted, and that drop infects
 * countCombo times _args[0] gems. For Near_Gem and Random_Gem, a new infection is placed only when
 * no gem on the board carries one. Leaving gameplay unsubscribes every handler and clears
 * Instance. Save writes the status fields plus the enemy's monster index, and Load reads them back
 * and ends by calling init.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InfectionGemStatusManager
{
    public static InfectionGemStatusManager Instance;
    GameObject HpBarEffectPrefab;
    GameObject HpBarEffectInstance;

    public void init(InfectionGemStatus gemStatus, EnemyInstance enemyInstance)
    {
        HpBarEffectPrefab = Resources.Load("BossPoisonHPEffectPURPLE") as GameObject;
        HpBarEffectInstance = GameObject.Instantiate(HpBarEffectPrefab, new Vector3(Labyrinth.instance.HPRecoverEffect.transform.position.x, Labyrinth.instance.HPRecoverEffect.transform.position.y, Labyrinth.newHPBarT.position.z - 0.1f), Quaternion.identity) as GameObject;
        HpBarEffectInstance.transform.parent = Labyrinth.newHPBarT;

        Labyrinth.instance.GemStatus_InfectionGemStatus = (int)gemStatus._infectionType;

    _gemStatus = gemStatus;
        _enemyInstance = enemyInstance;
        SkillInstance.actualExitGameplayEvent += ActualExitGameplayFunc;
        switch (_gemStatus._infectionType) {
            case InfectionGemStatus.InfectionType.Drop_Gem:
                SkillInstance.endWholeRoundEvent += Drop_Gem_EndWholeRoundFunc;
                SkillInstance.startDropGemEvent += StartDropGemFunc;
                SkillInstance.eatComboEvent += EatComboFunc;
                break;
            case InfectionGemStatus.InfectionType.Near_Gem:
            case InfectionGemStatus.InfectionType.Random_Gem:
                SkillInstance.endWholeRoundEvent += Near_Random_Gem_EndWholeRoundFunc;
                break;
        }
        // The combo count restarts whenever init runs, including after a Load.
        countCombo = 0;
    }

    void ActualExitGameplayFunc()
    {
        // Handlers for both infection groups are removed; removing a delegate that was never added
        // leaves a C# event unchanged.
        SkillInstance.actualExitGameplayEvent -= ActualExitGameplayFunc;
        SkillInstance.endWholeRoundEvent -= Drop_Gem_EndWholeRoundFunc;
        SkillInstance.endWholeRoundEvent -= Near_Random_Gem_EndWholeRoundFunc;
        SkillInstance.startDropGemEvent -= StartDropGemFunc;
        SkillInstance.eatComboEvent -= EatComboFunc;
        Instance = null;
    }

    bool duringFirstDectect = true;
    void Drop_Gem_EndWholeRoundFunc()
    {
        // The counting window reopens only after a round in which the player moved.
        if (Puzzle.protectedData.haveMoved) {
            duringFirstDectect = true;
            countCombo = 0;
        }
    }
    void Near_Random_Gem_EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved) {
            for (int i = 0; i < Puzzle.instance.puzzleGems.Length; i++) {
                if (Puzzle.instance.puzzleGems[i].HaveStatus<InfectionGemStatus>()) {
                    return;
                }
            }
            // Random.Range with ints excludes its upper bound, so args {2, 4} infect 2 or 3 random
            // gems.
            new GemStatus_EA(_gemStatus.MyClone(), new GetPuzzleGemIndex(PuzzleGemIndexGetType.RANDOM, new int[] { UnityEngine.Random.Range(_gemStatus._args[0], _gemStatus._args[1]) })).Activate(_enemyInstance);
        }
    }

    void StartDropGemFunc()
    {
        duringFirstDectect = false;
        // For 3 combos and _args[0] = 2 the amount is 6. It goes first in the list, ahead of the
        // candidate gem indices.
        int amount = countCombo * _gemStatus._args[0];
        List<int> intList = new List<int>();
        intList.Add(amount);
        // With 5 vertical lines baseY is -2.8, and each extra line raises it by puzzleWorldWidth;
        // only gems above it are candidates.
        float baseY = -2.8f + (Puzzle.vertLineCount - 5) * Puzzle.puzzleWorldWidth;
        for (int i = 0; i < Puzzle.numOfPuzzleGem; i++) {
            PuzzleGem g = Puzzle.instance.puzzleGems[i];
            if (g.myT.position.y > baseY) {
                intList.Add(i);
            }
        }
        new GemStatus_EA(_gemStatus.MyClone(), new GetPuzzleGemIndex(PuzzleGemIndexGetType.RANDOM_FROM_INDEIES_WITH_AMOUNT, intList.ToArray())).Activate(_enemyInstance);
    }

    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        // Once a drop has started, combos from cascades are ignored until the next moved round
        // resets the flag.
        if (duringFirstDectect == false)
            return;
        countCombo++;
    }

    public void Save(int[] saveArray, ref int saveCounter)
    {
        saveArray[saveCounter++] = (int)_gemStatus._infectionType;

        saveArray[saveCounter++] = _gemStatus._args.Length;
        for (int i = 0; i < _gemStatus._args.Length; i++)
            saveArray[saveCounter++] = _gemStatus._args[i];

        saveArray[saveCounter++] = (int)(_gemStatus._reduceBlood * 100);

        saveArray[saveCounter++] = _enemyInstance.mData.monsterIndex;
    }

    public void Load(int[] saveArray, ref int saveCounter)
    {
        InfectionGemStatus.InfectionType infectionType = (InfectionGemStatus.InfectionType)saveArray[saveCounter++];
        int[] args = new int[saveArray[saveCounter++]];
        for (int i = 0; i < args.Length; i++)
            args[i] = saveArray[saveCounter++];
        float reduceBlood = saveArray[saveCounter++] / 100f;
        InfectionGemStatus gemStatus = new InfectionGemStatus(infectionType, args, reduceBlood);
        // The saved monster index is used directly as a position in Labyrinth.BattleZoneEnemy.
        _enemyInstance = Labyrinth.BattleZoneEnemy[saveArray[saveCounter++]];

        init(gemStatus, _enemyInstance);
    }


    InfectionGemStatus _gemStatus;
    EnemyInstance _enemyInstance;

    int countCombo;
}
