/*
 * Makes gems of the listed elements match as the target element by registering a mapping with
 * Puzzle on activation. Optionally, eaten combos of the target element are split, so that gems of
 * other elements are counted under another element.
 */
using UnityEngine; 

public class SO_GemMatchToAnotherGem : SkillOutcome
{
    private readonly int _matchToElement;
    private readonly int[] _matchFromElement;
    private readonly bool _isCounttoAnotherElement;

    public SO_GemMatchToAnotherGem(int matchToElement, int[] matchFromElement, bool isCounttoAnotherElement= false)
    {
        _matchToElement = matchToElement;
        _matchFromElement = matchFromElement;
        _isCounttoAnotherElement = isCounttoAnotherElement;
    }

    protected override void _Activate()
    {
        Puzzle.AddElementMapping(_matchToElement, _matchFromElement);

        if (_isCounttoAnotherElement)
        {
            SkillInstance.eatComboEvent += EatComboFunc;
        }
    }

    private void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        int numTarget = 0;
        int numTargetLv2 = 0;
        int newElement = -1;
        // Counts the gems in the combo whose element differs from the target, along with how many
        // of them are level 2. newElement ends up as the element of the last such gem, so several
        // source elements are all credited to that one element.
        for (int i = 0; i < numEaten; i++)
        {
            if (eatenGem[i].element != _matchToElement)
            {
                numTarget++;
                newElement = eatenGem[i].element;
                if (eatenGem[i].gemLv == 2)
                    numTargetLv2++;
            }
        }
        // There is nothing to split when the combo has no other-element gems, when percent is
        // zero, or when the combo is not of the target element.
        if (numTarget == 0 || percent == 0 || element != _matchToElement)
            return;

        // NumOfRaceGems is cleared before GetNumOfRaceGemEaten and set to its result afterwards,
        // and the same counts are passed to both EatGem calls.
        Puzzle.NumOfRaceGems = null;
        var tempNumOfRaceGems = Puzzle.GetNumOfRaceGemEaten(eatenGem, numEaten);
        Puzzle.NumOfRaceGems = tempNumOfRaceGems;
        // Target-element gems are counted as actually erased and the rest, under newElement, are
        // not. For example, 5 gems including 2 fire gives calls for 3 and 2, and both calls get
        // full charge because numEaten exceeds 4.
        Labyrinth.instance.EatGem(numEaten - numTarget, numEatenLv2 - numTargetLv2, element, pos, numEaten > 4 ? true : false, percent, additonalPercentToMagnitude, countAsActualErased: true
        , numOfRaceGems: tempNumOfRaceGems);
        Labyrinth.instance.EatGem(numTarget, numTargetLv2, newElement, pos, numEaten > 4 ? true : false, percent, additonalPercentToMagnitude, countAsActualErased: false
        , numOfRaceGems: tempNumOfRaceGems);


        percent = 0f;
        additonalPercentToMagnitude = 0;
    }

    protected override void _DeActivate()
    {
        Debug.Log("not yet supported");
    }
}
