/*
 * Lets gems of one element count as another element by writing factors into the shared
 * Element1AlsoActAsElementTotal singleton, which is created on first use. Each class calls
 * SetValue for every pair of a source and a target element. The first scales its percent by how
 * many distinct monster ids are among the valid cards; the second uses a fixed percent, can expand
 * a placeholder into the elements present, and can be gated by a SkillCondition.
 */
using UnityEngine;
using OBDEZA;
using System.Collections.Generic;
using System.Linq;

public class Element1AlsoActAsElement2BaseOnNum_TS : PartySkill
{
    MIntParam[] _element;
    MIntParam[] _element2;
    MFloatParam _e_extraElementPercent = new MFloatParam();
    MFloatParam _e_maxExtraElementPercent = new MFloatParam();
    public Element1AlsoActAsElement2BaseOnNum_TS(int[] element, int[] element2, float extraElementPercent = 0.1f, float maxExtraElementPercent = 0.5f)
    {
        _element = element.ToMHMIntParamArray();
        _element2 = element2.ToMHMIntParamArray();
        _extraElementPercent = extraElementPercent;
        _maxExtraElementPercent = maxExtraElementPercent;
    }
    float _extraElementPercent
    {
        get { return _e_extraElementPercent.Value; }
        set { _e_extraElementPercent.Value = value; }
    }
    float _maxExtraElementPercent
    {
        get { return _e_maxExtraElementPercent.Value; }
        set { _e_maxExtraElementPercent.Value = value; }
    }

    protected override void _Activate()
    {
        PlayerMonsterInstance[] plmi = GetValidPlayerMonster(_cardIDs);
        int[] cardID = new int[plmi.Length];

        for (int i = 0; i < plmi.Length; i++)
        {
            cardID[i] = plmi[i].mData.mData.monsterId;
        }
        // Counting distinct monster ids means duplicate copies of the same monster add nothing.
        cardID = cardID.RemoveDuplicate();

        // Example: 3 distinct ids at 0.1 each gives 0.3; 6 distinct ids would give 0.6, capped at
        // the default 0.5.
        float p = Mathf.Min(cardID.Length * _extraElementPercent, _maxExtraElementPercent);

        if (Element1AlsoActAsElementTotal.instance == null)
        {
            // The singleton is created lazily, so whichever skill activates first sets it up.
            new Element1AlsoActAsElementTotal().Init();
        }
        for (int i = 0; i < _element.Length; i++)
        {
            for (int j = 0; j < _element2.Length; j++)
            {
                Element1AlsoActAsElementTotal.instance.SetValue(_element[i].Value, _element2[j].Value, p);
            }
        }
    }
}

public class Element1AlsoActAsElement2_TS : PartySkill
{
    int[] _element;
    int[] _element2;
    MFloatParam _e_extraElementPercent = new MFloatParam();
    SkillCondition _skillCondition;

    public Element1AlsoActAsElement2_TS(int[] element, int[] element2, float extraElementPercent = 1f, SkillCondition skillCondition = null)
    {
        _element = element;
        _element2 = element2;
        _extraElementPercent = extraElementPercent;
        _skillCondition = skillCondition;
    }
    float _extraElementPercent
    {
        get { return _e_extraElementPercent.Value; }
        set { _e_extraElementPercent.Value = value; }
    }

    protected override void _Activate()
    {
        if (_skillCondition != null)
        {
            // The condition is activated before any check so that IsValid can be asked below in
            // the same call.
            _skillCondition.Activate(0);
        }

        HashSet<int> elements = new HashSet<int> ();
        // The set keeps each element of the level monsters once, whatever the team size.
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            elements.Add(Labyrinth.LevelPlayerMonster[i].mData.mElement);
        }

        // If element is equal -2, which is just a placeholder of the skill (R3c-A), then use all elements we detect on Labyrinth
        if (_element[0] == -2)
        {
            _element = null;
            _element = elements.ToArray();
        }
        if (_element2[0] == -2)
        {
            _element2 = null;
            _element2 = elements.ToArray();
        }

        if (_skillCondition == null || _skillCondition.IsValid())
        {
            if (Element1AlsoActAsElementTotal.instance == null)
            {
                new Element1AlsoActAsElementTotal().Init();
            }

            for (int i = 0; i < _element.Length; i++)
            {
                for (int j = 0; j < _element2.Length; j++)
                {
                    Element1AlsoActAsElementTotal.instance.SetValue(_element[i], _element2[j], _extraElementPercent);
                }
            }
        }
    }

    public override void DeActivate()
    {
        if (_skillCondition != null)
        {
            // The condition is released before the base teardown, reversing the order of
            // _Activate.
            _skillCondition.DeActivate();
        }
        base.DeActivate();
    }
}
