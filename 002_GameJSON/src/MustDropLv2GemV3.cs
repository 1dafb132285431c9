/*
 * Counts every gem eaten in any combo, regardless of its element, and for every _dropRate of them
 * queues one forced drop of _dropElement. EatComboFunc only accumulates. The handler on
 * eventCalledBeforeNewGemMoveDown spends the count, incrementing Puzzle's Lv2 or Lv1 must-drop
 * entry for _dropElement and calling UsePassiveSkill once per drop.
 */
using UnityEngine;

public class MustDropLv2GemV3 : PassiveSkill2
{
    [SerializeField]
    private OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
    [SerializeField]
    private OBDEZA.MIntParam _e_dropRate = new OBDEZA.MIntParam();

    private int _dropElement { get { return _e_element.Value; } set { _e_element.Value = value; } }
    private int _dropRate { get { return _e_dropRate.Value; } set { _e_dropRate.Value = value; } }

    public MustDropLv2GemV3(int dropRate, int dropElement, bool willDropLv2 = true)
    {
        _dropRate = dropRate;
        _dropElement = dropElement;
        _willDropLv2 = willDropLv2;
    }

    private readonly bool _willDropLv2;
    PlayerMonsterInstance _caster;
    [SerializeField]
    private OBDEZA.MIntParam __numGemAte = new OBDEZA.MIntParam(0);
    private int _numGemAte { get { return __numGemAte.Value; } set { __numGemAte.Value = value; } }

    public override void Activate(PlayerMonsterInstance caster)
    {
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown += _functionCalledWhenEndEachGemMoveDown;

        _caster = caster;
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.eventCalledBeforeNewGemMoveDown -= _functionCalledWhenEndEachGemMoveDown;
    }

    void EatComboFunc(int numEaten, int numEatenLv2, int element, Vector3 pos, PuzzleGem[] eatenGem, ref float percent, ref float additonalPercentToMagnitude)
    {
        // The element argument is not checked, so all elements count: 3 gems of one element and 4
        // of another reach a rate of 7 and give one drop.
        _numGemAte += numEaten;
    }

    void _functionCalledWhenEndEachGemMoveDown()
    {
        // Loops so that several thresholds crossed in one move each queue a drop: 15 gems at rate
        // 6 queue two and leave 3.
        while (_numGemAte >= _dropRate)
        {
            _numGemAte -= _dropRate;
            _caster.UsePassiveSkill();
            if (_willDropLv2)
            {
                Puzzle.protectedData.mustDropNumOfLv2[_dropElement]++;
            }
            else
            {
                Puzzle.protectedData.mustDropNumOfLv1[_dropElement]++;
            }
        }
    }
}
