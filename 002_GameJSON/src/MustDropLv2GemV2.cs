/*
 * A passive skill that counts eaten gems of one element and, for every _dropRate of them, queues
 * one forced drop of that element. EatComboFunc adds to the counter on each combo of the matching
 * element. The handler on eventCalledBeforeNewGemMoveDown spends the counter in steps of
 * _dropRate, incrementing Puzzle's Lv2 or Lv1 must-drop entry for the element and calling
 * UsePassiveSkill once per step.
 */
using UnityEngine;

public class MustDropLv2GemV2 : PassiveSkill2
{

    [SerializeField]
    private OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
    [SerializeField]
    private OBDEZA.MIntParam _e_dropRate = new OBDEZA.MIntParam();

    private int _element { get { return _e_element.Value; } set { _e_element.Value = value; } }
    private int _dropRate { get { return _e_dropRate.Value; } set { _e_dropRate.Value = value; } }

    public MustDropLv2GemV2(int dropRate, int element, bool willDropLv2 = true)
    {
        _dropRate = dropRate;
        _element = element;
        _willDropLv2 = willDropLv2;
    }

    private readonly bool _willDropLv2;
    PlayerMonsterInstance _caster;

    /// <summary>
    /// Running total of matching gems eaten, carried across moves; after each spend only the
    /// remainder below _dropRate is kept.
    /// </summary>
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
        if (element == _element)
        {
            _numGemAte += numEaten;
        }
    }

    void _functionCalledWhenEndEachGemMoveDown()
    {
        // For example, with _dropRate 5 and 12 eaten, two drops are queued and 2 carry over to
        // later moves.
        while (_numGemAte >= _dropRate)
        {
            _numGemAte -= _dropRate;
            _caster.UsePassiveSkill();
            // _willDropLv2 picks which array is incremented; both are indexed by _element, which
            // must therefore be a valid index.
            if (_willDropLv2)
            {
                Puzzle.protectedData.mustDropNumOfLv2[_element]++;
            }
            else
            {
                Puzzle.protectedData.mustDropNumOfLv1[_element]++;
            }
        }
    }
}
