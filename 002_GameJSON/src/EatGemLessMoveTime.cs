/*
 * Shortens the player's puzzle move time by an amount earned from gems of one element eaten in the
 * previous round. Combo events count eaten gems of _element by level. Each player round's start
 * turns the counts into _minusTime and resets them, and a puzzle-time hook subtracts _minusTime
 * from the countdown. The hook is registered at activation only under RestoreGameplay.useNewEnemy;
 * otherwise Load registers it.
 */
using UnityEngine;

public class EatGemLessMoveTime : NewEnemyAttribute
{
    private readonly int _element;
    private int _lv1Count;
    private int _lv2Count;
    private float _minusTimeForLv1Gem;
    private float _minusTimeForLv2Gem;
    private float _minusTime;

    public EatGemLessMoveTime(int element, float minusTimeForLv1Gem, float minusTimeForLv2Gem)
    {
        _element = element;
        _minusTimeForLv1Gem = minusTimeForLv1Gem;
        _minusTimeForLv2Gem = minusTimeForLv2Gem;
    }

    protected override void _Activate()
    {
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.startProcessPlayerRoundEvent += StartProcessPlayerRoundFunc;
        if (RestoreGameplay.useNewEnemy)
        {
            ActualActivate();
        }
    }

    protected override void _DeActivate()
    {
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.startProcessPlayerRoundEvent -= StartProcessPlayerRoundFunc;
        Puzzle.RemoveChangePuzzleTimeFunc(ChangeTimeDunc);
    }

    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        for (int i = 0; i < numEaten; i++)
        {
            // Only the first numEaten entries are read, so eatenGem must hold at least that many;
            // any gemLv other than 1 counts as level 2.
            if (eatenGem[i].element == _element)
            {
                if (eatenGem[i].gemLv == 1)
                {
                    _lv1Count++;
                }
                else
                {
                    _lv2Count++;
                }
            }
        }
    }

    void StartProcessPlayerRoundFunc()
    {
        // Example: 3 level-1 gems at 0.5 and 1 level-2 gem at 1.0 give 2.5 seconds.
        _minusTime = _lv1Count * _minusTimeForLv1Gem + _lv2Count * _minusTimeForLv2Gem;
        _lv1Count = 0;
        _lv2Count = 0;
    }

    void ChangeTimeDunc()
    {
        Puzzle.protectedData.timeBarCountDownTime -= _minusTime;
        // The countdown has a floor of 1; for example, 5 minus 4.5 becomes 1.
        if (Puzzle.protectedData.timeBarCountDownTime < 1)
        {
            Puzzle.protectedData.timeBarCountDownTime = 1;
        }
    }

    void ActualActivate()
    {
        Puzzle.AddChangePuzzleTimeFunc(ChangeTimeDunc, 3);
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Reserves a length slot and writes _minusTime in thousandths (2.5 becomes 2500, with any
        // fraction truncated). It then fills the slot with the count of values written, here 1.
        int theSaveArrayCounter = saveArrayCounter++;
        saveArray[saveArrayCounter++] = (int)(_minusTime * 1000);
        saveArray[theSaveArrayCounter] = saveArrayCounter - theSaveArrayCounter - 1;
    }

    public override void Load(int[] saveArray)
    {
        if (saveArray != null)
        {
            int saveArrayCounter = 0;
            _minusTime = saveArray[saveArrayCounter++] / 1000.0f;
        }
        // This runs even with a null array, so a loaded attribute still gets the hook.
        ActualActivate();
    }
}
