/*
 * Recolours randomly chosen board corners when the skill is activated. Activate plays a sound and
 * picks _cornerAmonut of the four corner groups in random order. It gives each chosen corner its
 * own element drawn from _toElement, then saves the game state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using OBDEZA;

public class ChangeCornerPuzzleElementActiveSkillV2 : ChangeGemElementActiveSkillParent
{

    /// <summary>
    /// Four corner groups of three gem indices each; the shuffle at activation picks among them by
    /// position 0 to 3.
    /// </summary>
    int[][] cornerIndex = new int[][] { new int[] { 0, 1, 6 }, new int[] { 4, 5, 11 }, new int[] { 18, 24, 25 }, new int[] { 23, 28, 29 } };

    bool _changeToLv2;
    int _cornerAmonut;
    int[] _toElement;

    public ChangeCornerPuzzleElementActiveSkillV2(int cornerAmonut, int[] toElement, bool changeToLv2 = false)
    {
        _cornerAmonut = cornerAmonut;
        _toElement = toElement;
        _changeToLv2 = changeToLv2;
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.skill_changeElement), true, false);

        var allGemsIndex = GetPuzzleGemIndex();

        var rIndex = RandLib.Shuffle(new int[] { 0, 1, 2, 3 }, 4, _cornerAmonut, 4);

        List<int> toList = _toElement.ToList();


        foreach (var item in rIndex)
        {
            int r = RandLib.Range(0, toList.Count, 4);
            int to = toList[r];
            // Removing the drawn element keeps two corners from getting the same target element.
            toList.Remove(to);

            List<int> index = new List<int>();
            foreach (var index2 in cornerIndex[item])
            {
                // Gems flagged as not erasable keep their element, and a corner with no other gems
                // is skipped.
                if (Puzzle.instance.puzzleGems[index2].cannotBeErased.isFalse)
                    index.Add(index2);
            }

            if (index.Count > 0)
                Puzzle.SkillChangeElement(index.ToArray(), to, _changeToLv2, index.Count, 4);
        }

        RestoreGameplay.SaveGame(false);
    }
}
