/*
 * Puts a copy of a gem status on up to a set number of randomly chosen puzzle gems. It first
 * gathers the gems that can take the status, then picks from them without repeats.
 */
using System.Collections.Generic;
using UnityEngine;

public class SO_AddGemStatus : SkillOutcome
{
    private GemStatus _gemStatus;
    private int _gemNumber;

    public SO_AddGemStatus(GemStatus gemStatus, int gemNumber)
    {
        _gemStatus = gemStatus;
        _gemNumber = gemNumber;
    }

    protected override void _Activate ()
    {
        List<int> availIndex = new List<int>();

        for (int i = 0; i < Puzzle.protectedInstance.puzzleGems.Length; i++) 
        {
            if (GemStatus.CanAddStatus(Puzzle.protectedInstance.puzzleGems[i], _gemStatus.MyClone()))
                availIndex.Add(i);
        }

        int count = _gemNumber;

        // With no eligible gem nothing happens; asking for 5 when 3 qualify gives 3.
        if (availIndex.Count == 0)
            return;
        else if (count > availIndex.Count)
            count = availIndex.Count;

        for (; count > 0; count--) 
        {
            int randedIndex = RandLib.Shuffle(availIndex.ToArray(), availIndex.Count, 1, Random.Range(1, 6))[0];
            // A fresh clone per gem, so no two gems share one status object.
            GemStatus newGemStatus = _gemStatus.MyClone();
            Puzzle.protectedInstance.puzzleGems[randedIndex].AddStatus(newGemStatus);

            if (newGemStatus is BrokenScreenGemStatus)
                ((BrokenScreenGemStatus)newGemStatus).AssignEnemyInstance(_enemyInstance);

            newGemStatus.Activate(Puzzle.protectedInstance.puzzleGems[randedIndex]);
            // Dropping the used index keeps a gem from being picked twice.
            availIndex.Remove(randedIndex);
        }
    }

    protected override void _DeActivate ()
    {
    }
}
