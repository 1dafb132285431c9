/*
 * For each combo whose element is in the erase list, adds one gem of _dropElement to the must-drop
 * quota, at level 2 when _dropLv2 is set and level 1 otherwise. EatComboFunc builds a plain int
 * copy of the erase list the first time it runs. EndWholeRoundFunc discards that copy after a
 * moved round or when RestoreGameplay.reduceEnemyRound is set, so the next combo rebuilds it.
 */
using UnityEngine;

public class MustDropGemV3 : PassiveSkill2
{
	public MustDropGemV3(int[] eraseElement, int dropElement, bool dropLv2 = false)
	{
        // 参数
       _eraseElement = ArrayLib.ToMHMIntParamArray(eraseElement);
        _dropElement = dropElement;
        _dropLv2 = dropLv2;
	}

    private OBDEZA.MIntParam[] _eraseElement;
    /// <summary>
    /// Cache of the erase elements as ints; null means it is rebuilt at the next combo.
    /// </summary>
    private int[] _eraseElement_tmp;

    private OBDEZA.MIntParam _e_dropElement= new OBDEZA.MIntParam();
    private int _dropElement
    {
        get { return _e_dropElement.Value; }
        set { _e_dropElement.Value = value; }
    }

    private readonly bool _dropLv2;

    public override void Activate(PlayerMonsterInstance caster)
	{
        // 事件监听
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }

    void EatComboFunc(
     int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem,
     ref float percent, ref float additonalPercentToMagnitude)
    {
        if (_eraseElement_tmp == null)
            _eraseElement_tmp = ArrayLib.ToIntArray(_eraseElement);
        // Counts per combo, not per gem: two matching combos add 2 to the quota.
        if (_eraseElement_tmp.Contains(element))
        {
            if (_dropLv2)
            {
                Puzzle.protectedData.mustDropNumOfLv2[_dropElement]++;
            }
            else
            {
                Puzzle.protectedData.mustDropNumOfLv1[_dropElement]++;
            }
        }
    }
    //翻面时清除缓存
    private void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved || RestoreGameplay.reduceEnemyRound)
        {
            _eraseElement_tmp = null;
        }
    }
}
