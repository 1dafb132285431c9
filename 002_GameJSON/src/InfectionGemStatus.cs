/*
 * A gem status that, while active on a puzzle gem, locks the gem against skill changes, shows an
 * icon in its centre, and, whenever the gem is eaten in a combo, passes a share of the player's
 * max HP to the damage display. The Near_Gem and Random_Gem types also spread new infection
 * statuses at the end of each round in which the player moved. _Activate subscribes the combo and
 * round handlers and _DeActivate removes them and the icon, so the two must stay paired. _Save
 * writes the type, the argument count, the arguments and the blood fraction scaled by 100, and
 * _Load reads them in the same order and then activates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InfectionGemStatus : GemStatus
{
    public enum InfectionType {
        NO_INFECTION_GEM = -1,
        Near_Gem = 1,
        Random_Gem = 2,
        Drop_Gem = 3,
    }

    public InfectionType _infectionType;
    /// <summary>
    /// _Save writes _args.Length and Near_Gem reads _args[0], so these paths need a non-null array.
    /// </summary>
    public int[] _args;
    public float _reduceBlood;
    
    public InfectionGemStatus(InfectionType infectionType = InfectionType.NO_INFECTION_GEM,
        int[] args = null, float reduceBlood = -0.2f)
    {
        // The same index is the icon slot passed to AppendIcon and DestroyAppendIcon.
        _index = 14;
        _reduceBlood = reduceBlood;
        _args = args;
        _infectionType = infectionType;
    }

    protected override void _Activate()
    {
        // 各種 Infection 都有不同的監聽
        switch (_infectionType) {
            case InfectionType.Near_Gem:
            case InfectionType.Random_Gem:
                SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
                break;
        }

        // This status is registered as an owner of the lock, and _DeActivate releases the same
        // owner.
        puzzleGem.cannotBeChangedBySkill.SetTrue(this);

        // 每個寶石中央要添加圖示
        Material mat = Resources.Load ("BossResources/bombGemMat") as Material;
        Vector3 pos = new Vector3 (0, 0, -1);
        Vector3 rot = new Vector3 (0, 0, 329.6303f);
        puzzleGem.AppendIcon (mat, _index, pos, rot, Vector3.one, false, true, false);

		SkillInstance.eatComboEvent += EatComboFunc;

    }

    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        // Only the first numEaten entries of eatenGem are checked, and the amount is applied once
        // for each entry that is this gem.
        for (int i = 0; i < numEaten; i++) {
            if (eatenGem [i] == puzzleGem) {
                // With a max HP of 1000 and the default -0.2, the amount is -200; the cast
                // truncates toward zero.
                int amount = (int)(PlayerData.mMaxHP * _reduceBlood);
                Labyrinth.playerDamageDisplayHandler.GainDamage(amount);
            }
        }
    }

    protected override void _DeActivate()
    {
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
		SkillInstance.eatComboEvent -= EatComboFunc;
        puzzleGem.cannotBeChangedBySkill.SetFalse(this);
        puzzleGem.DestroyAppendIcon(_index);
        puzzleGem.RemoveSingleAppendIcon<RaceGemStatus>();
        puzzleGem = null;
    }

    private void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved)
        {
            switch (_infectionType) {
                case InfectionType.Near_Gem:
                    List<int> nearGemIndex = new List<int>();
                    // Cells are numbered row-major on a 6-wide, 30-cell board. For row 2, col 0
                    // the index is 12: at i = -1, cell 11 lies in row 1 and is rejected, while
                    // cell 6 above is added; at i = 1, cells 13 and 18 are added.
                    int rowFormula = puzzleGem.colIndex + puzzleGem.rowIndex * 6;
                    for (int i = -1; i <= 1; i++) {
                        if (i == 0) {
                            continue;
                        }
                        if (rowFormula + i >= 0 && rowFormula + i < 30 &&
                            (rowFormula + i) / 6 == puzzleGem.rowIndex) {
                            nearGemIndex.Add(rowFormula + i);
                        }
                        if (rowFormula + i * 6 >= 0 && rowFormula + i * 6 < 30) {
                            nearGemIndex.Add(rowFormula + i * 6);
                        }
                        // The cap is checked only after both neighbours for an offset are added,
                        // so the list can end one longer than _args[0].
                        if (nearGemIndex.Count >= _args [0]) {
                            break;
                        }
                    }
                    if (nearGemIndex.Count > 0)
                    {
                        // The spread statuses copy _args but take the constructor's default
                        // reduceBlood, not this status's value.
                        new GemStatus_EA (new InfectionGemStatus(InfectionType.Near_Gem, _args), new GetPuzzleGemIndex (PuzzleGemIndexGetType.INDEX, nearGemIndex.ToArray ())).Activate (null);
                    }
                    break;
                case InfectionType.Random_Gem:
                    List<int> randomGemIndex = new List<int>();
                    // Every other gem that has no infection yet is a candidate.
                    for (int i = 0; i < Puzzle.instance.puzzleGems.Length; i++) {
                        if (Puzzle.instance.puzzleGems [i] != puzzleGem && !Puzzle.instance.puzzleGems [i].HaveStatus<InfectionGemStatus> ()) {
                            randomGemIndex.Add (i);
                        }
                    }
                    // All shuffled candidate indices are handed to GemStatus_EA as INDEX targets.
                    int[] shuffledIndex = RandLib.Shuffle (new OBDEZA.MIntArray(randomGemIndex.ToArray()), randomGemIndex.Count, 1, UnityEngine.Random.Range (0, 5)).ToIntArray();
                    new GemStatus_EA (new InfectionGemStatus(InfectionType.Random_Gem, _args), new GetPuzzleGemIndex (PuzzleGemIndexGetType.INDEX, shuffledIndex)).Activate (null);
                    break;
            }
        }
    }

    protected override void _Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = (int)_infectionType;

        saveArray[saveArrayCounter++] = _args.Length;
        for (int i = 0; i < _args.Length; i++)
            saveArray[saveArrayCounter++] = _args[i];

        // The fraction is kept to hundredths: -0.2 is saved as -20 and loaded back as -0.2, while
        // -0.255 is saved as -25.
        saveArray[saveArrayCounter++] = (int)(_reduceBlood * 100);
    }

    protected override void _Load(int[] saveArray, ref int saveArrayCounter)
    {
        _infectionType = (InfectionType)saveArray[saveArrayCounter++];
        _args = new int[saveArray[saveArrayCounter++]];
        for (int i = 0; i < _args.Length; i++)
            _args[i] = saveArray[saveArrayCounter++];

        _reduceBlood = saveArray[saveArrayCounter++] / 100f;

        // Loading activates at once, so the status must not be activated a second time after
        // _Load.
        _Activate();
    }
}
