using UnityEngine;

public class HideAllGemWhenStartMoveGem : NewEnemyAttribute
{
    private bool _exceptOneElement;

    private bool _useMonsterElementNotHeart;

    /// <summary>
    /// Set from the enemy's element on finger-down when monster-element mode is on, and reset to -1
    /// at each round end.
    /// </summary>
    private int _targetElement = -1;

    public HideAllGemWhenStartMoveGem(bool exceptOneElement = false, bool useMonsterElementNotHeart = false)
    {
        _exceptOneElement = exceptOneElement;
        _useMonsterElementNotHeart = useMonsterElementNotHeart;
    }

    protected override void _Activate()
    {
        _enemyInstance.DisplayBossIcon(IconIndex.ICON090);
        SkillInstance.startMoveGemEvent += StartMoveGemFunc;
        SkillInstance.fingerDownEvent += FingerDownFunc;
        SkillInstance.fingerUpEvent += FingerUpFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
    }

    protected override void _DeActivate()
    {
        SkillInstance.startMoveGemEvent -= StartMoveGemFunc;
        SkillInstance.fingerDownEvent -= FingerDownFunc;
        SkillInstance.fingerUpEvent -= FingerUpFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }

    private void EndWholeRoundFunc()
    {
        _targetElement = -1;
    }

    private void StartMoveGemFunc()
    {
        // Stays -1 when no element is spared, so the comparison below swaps every gem whose
        // element is not -1.
        int element = -1;
        if (_exceptOneElement)
        {
            if (_useMonsterElementNotHeart)
            {
                if (element == -1)
                {
                    element = _enemyInstance.mData.mElement;
                }
            }
            else
            {
                element = 6;
            }
        }
        Vector2[] currentUV = MaterialLib.lv1GemUV[7];
        for (int i = 0; i < Puzzle.numOfPuzzleGem; i++)
        {
            if (Puzzle.protectedInstance.puzzleGems[i].element != element)
            {
                Puzzle.protectedInstance.puzzleGems[i].ChangeMesh(currentUV);
            }
        }
        Puzzle.gemAnimationFake1.mesh.uv = currentUV;
    }

    private void FingerDownFunc(int touchedGemX, int touchedGemY)
    {
        // Uses the same six-per-row index as the gem grid; for example, x 5 and y 2 give 17.
        int index = touchedGemY * 6 + touchedGemX;
        Vector2[] currentUV = MaterialLib.lv1GemUV[7];
        if (!_useMonsterElementNotHeart)
        {
            if (!_exceptOneElement || Puzzle.protectedInstance.puzzleGems[index].element != 6)
            {
                Puzzle.fakeCurrentGem.mesh.uv = currentUV;
            }
        }
        else
        {
            _targetElement = _enemyInstance.mData.mElement;
            if (!_exceptOneElement || Puzzle.protectedInstance.puzzleGems[index].element != _targetElement)
            {
                Puzzle.fakeCurrentGem.mesh.uv = currentUV;
            }
        }
    }

    private void FingerUpFunc()
    {
        for (int i = 0; i < Puzzle.numOfPuzzleGem; i++)
        {
            Puzzle.protectedInstance.puzzleGems[i].UpdateAppearance();
        }
    }
}
