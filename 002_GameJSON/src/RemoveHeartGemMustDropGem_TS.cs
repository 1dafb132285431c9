/// <summary>
/// Turns eaten gems of element 6 into forced drops of the leader's element. EatComboFunc adds up
/// how many such gems are eaten, and before new gems move down, each full batch of _mustEatNum adds
/// _mustDropNum to the must-drop count for level-2 or level-1 gems of the first level monster's
/// element.
/// </summary>
public class RemoveHeartGemMustDropGem_TS : PartySkill
{
    readonly int _mustEatNum;
    readonly int _mustDropNum;
    readonly bool _willDropLv2;
    readonly int mustEatThisElement = 6;
    PlayerMonsterInstance _caster;

    int _numGemAte = 0;

    public RemoveHeartGemMustDropGem_TS(int mustEatNum, int mustDropNum, bool willDropLv2 = true)
    {
        _mustEatNum = mustEatNum;
        _mustDropNum = mustDropNum;
        _willDropLv2 = willDropLv2;
    }

    protected override void _Activate()
    {
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown += _functionCalledWhenEndEachGemMoveDown;

        // The first monster in LevelPlayerMonster is taken as the leader, once, at activation.
        _caster = Labyrinth.LevelPlayerMonster[0];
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
        // Handles several batches at once and carries the remainder, so with 5 to eat and 12
        // eaten, two batches are added and 2 are kept; _mustEatNum must be above zero for the loop
        // to end.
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
