/// <summary>
/// Turns eaten gems of the element returned by Element.GetBetterElement for the leader's element
/// into forced drops of the leader's element. EatComboFunc adds up the eaten counts, and before new
/// gems move down, each full batch of _mustEatNum adds _mustDropNum to the level-2 or level-1
/// must-drop count for that element.
/// </summary>
public class RemoveOppositeGemMustDropGem_TS : PartySkill
{
    readonly int _mustEatNum;
    readonly int _mustDropNum;
    readonly bool _willDropLv2;
    int mustEatThisElement;
    PlayerMonsterInstance _caster;

    int _numGemAte = 0;

    public RemoveOppositeGemMustDropGem_TS(int mustEatNum, int mustDropNum, bool willDropLv2 = true)
    {
        _mustEatNum = mustEatNum;
        _mustDropNum = mustDropNum;
        _willDropLv2 = willDropLv2;
    }

    protected override void _Activate()
    {
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown += _functionCalledWhenEndEachGemMoveDown;

        _caster = Labyrinth.LevelPlayerMonster[0];
        // Worked out once, at activation, while the drop target below reads the leader's mElement
        // each time.
        mustEatThisElement = Element.GetBetterElement(_caster.mData.mElement);
    }

    void EatComboFunc(int numEaten, int numEatenLv2, int element, UnityEngine.Vector3 pos, PuzzleGem[] eatenGem,
                              ref float percent, ref float additonalPercentToMagnitude)
    {
        if (element == mustEatThisElement)
        {
            _numGemAte += numEaten;
        }
    }

    void _functionCalledWhenEndEachGemMoveDown()
    {
        // Leftovers carry over, so with 4 to eat and 9 eaten, two batches are added and 1 remains;
        // _mustEatNum must be positive.
        while (_numGemAte >= _mustEatNum)
        {
            _numGemAte -= _mustEatNum;
            if (_willDropLv2)
            {
                Puzzle.protectedData.mustDropNumOfLv2[_caster.mData.mElement] += _mustDropNum;
            }
            else
            {
                Puzzle.protectedData.mustDropNumOfLv1[_caster.mData.mElement] += _mustDropNum;
            }
        }
    }
}
