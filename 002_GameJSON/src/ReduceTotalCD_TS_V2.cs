/*
 * Cuts monsters' total cooldown once on activation, splitting _cardIDs by position. IDs before
 * _reduceOnceOnlyStartFromThisIndex, or all of them when it is -1, form the first group, and each
 * valid monster there is reduced by _reduceValue. From the later IDs, only the first valid monster
 * is reduced. With _type 1, the first monster of the first group also gets an extra reduction of
 * 1.
 */
using UnityEngine;
using System.Collections.Generic;
using OBDEZA;

/// <summary>
/// Reduce value:
///        0                1
/// Normal Player   Normal & Leader Player
/// </summary>
public class ReduceTotalCD_TS_V2 : PartySkill
{
    private MIntParam _e_reduceValue = new MIntParam();
    private MIntParam _e_type = new MIntParam();
    private readonly bool _excludeLeader;
    private readonly bool _excludeHelper;
    private MIntParam _e_reduceOnceOnlyStartFromThisIndex = new MIntParam();

    public ReduceTotalCD_TS_V2(int reduceValue, bool excludeLeader = false, bool excludeHelper = false,
        int type = 0, int reduceOnceOnlyStartFromThisIndex = -1
        )
    {
        _reduceValue = reduceValue;
        _excludeLeader = excludeLeader;
        _excludeHelper = excludeHelper;
        _type = type;
        _reduceOnceOnlyStartFromThisIndex = reduceOnceOnlyStartFromThisIndex;
    }

    private int _reduceValue
    {
        get { return _e_reduceValue.Value; }
        set { _e_reduceValue.Value = value; }
    }

    private int _type
    {
        get { return _e_type.Value; }
        set { _e_type.Value = value; }
    }

    private int _reduceOnceOnlyStartFromThisIndex
    {
        get { return _e_reduceOnceOnlyStartFromThisIndex.Value; }
        set { _e_reduceOnceOnlyStartFromThisIndex.Value = value; }
    }

    protected override void _Activate()
    {
        List<int> ids = new List<int>();
        List<int> ids2 = new List<int>();
        for (int i = 0;i < _cardIDs.Count;i ++)
        {
            // Example: index 2 with card IDs a, b, c, d puts a and b in the first group and c and
            // d in the second.
            if (_reduceOnceOnlyStartFromThisIndex == -1 || i < _reduceOnceOnlyStartFromThisIndex)
                ids.Add(_cardIDs[i]);
            else
                ids2.Add(_cardIDs[i]);
        }
        // Both lookups use the same leader and helper exclusions.
        PlayerMonsterInstance[] monster = GetValidPlayerMonster(ids, _excludeLeader, _excludeHelper);
        PlayerMonsterInstance[] monster2 = GetValidPlayerMonster(ids2, _excludeLeader, _excludeHelper);
        if (monster != null)
        {
            for (int i = 0; i < monster.Length; i ++)
            {
                if (_type == 1 && i == 0)
                    ReduceTotalCD(monster[i], 1);
                ReduceTotalCD(monster[i], _reduceValue);
            }
        }
        if (monster2 != null)
        {
            for (int i = 0; i < monster2.Length; i ++)
            {
                ReduceTotalCD(monster2[i], _reduceValue);
                // The break means only the first monster of the second group receives the
                // reduction.
                break;
            }
        }
    }
}
