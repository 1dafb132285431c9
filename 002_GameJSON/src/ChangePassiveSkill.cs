/*
 * Swaps the leader or helper passive skill for another skill id when a valid party monster matches
 * a configured id. Both classes hold parallel arrays, so a match found at index i in the match
 * list uses the replacement id at index i. A passive skill is only replaced where Labyrinth
 * already holds one.
 */
using UnityEngine;
using OBDEZA;

public class ChangePassiveSkill_TS : PartySkill
{
    MIntParam[] _fromID;
    MIntParam[] _toID;

    protected override void _Activate()
    {
        PlayerMonsterInstance[] inst = GetValidPlayerMonster(_cardIDs, false, false);
        int[] fromIDArr = new int[_fromID.Length];
        for (int i = 0; i < fromIDArr.Length; i++)
        {
            fromIDArr[i] = _fromID[i].Value;
        }
        for (int i = 0; i < inst.Length; i++)
        {
            // Matching is on the monster's own leader skill id; the index found selects the entry
            // at the same position in _toID.
            int idxFind = System.Array.IndexOf(fromIDArr, inst[i].mData.mData.leaderSkill.skillId);
            if (idxFind != -1)
            {
                // Only the party leader or helper can change, and only the slot belonging to the
                // matched monster.
                if (inst[i] == Labyrinth.playerLeader)
                {
                    if (Labyrinth.leaderPassiveSkill != null)
                    {
                        Labyrinth.leaderPassiveSkill = PassiveSkill2.SkillInit(_toID[idxFind].Value);
                        // The id is set again on the new instance after SkillInit builds it.
                        Labyrinth.leaderPassiveSkill.skillId = _toID[idxFind].Value;
                    }
                }
                else if (inst[i] == Labyrinth.playerHelper)
                {
                    if (Labyrinth.helperPassiveSkill != null)
                    {
                        Labyrinth.helperPassiveSkill = PassiveSkill2.SkillInit(_toID[idxFind].Value);
                        Labyrinth.helperPassiveSkill.skillId = _toID[idxFind].Value;
                    }
                }
            }
        }
    }

    /// <summary>
    /// fromID and toID are read as pairs; the constructor copies each into wrappers independently,
    /// so the lengths are not checked here.
    /// </summary>
    public ChangePassiveSkill_TS(int[] fromID, int[] toID)
    {
        _fromID = new MIntParam[fromID.Length];
        _toID = new MIntParam[toID.Length];
        for (int i = 0; i < _fromID.Length; i++)
        {
            _fromID[i] = new MIntParam();
            _fromID[i].Value = fromID[i];
        }
        for (int i = 0; i < _toID.Length; i++)
        {
            _toID[i] = new MIntParam();
            _toID[i].Value = toID[i];
        }
    }
}

public class ChangePassiveSkillByMonsterID_TS : PartySkill
{
    MIntParam[] _toID;
    MIntParam[] _monsterID;

    protected override void _Activate()
    {
        PlayerMonsterInstance[] inst = GetValidPlayerMonster(_cardIDs, false, false);
        int[] monsterIDArr = new int[_monsterID.Length];
        for (int i = 0; i < monsterIDArr.Length; i++)
        {
            monsterIDArr[i] = _monsterID[i].Value;
        }
        for (int i = 0; i < inst.Length; i++)
        {
            int idxFind = System.Array.IndexOf(monsterIDArr, inst[i].mData.mData.monsterId);
            if (idxFind != -1)
            {
                // Unlike the class above, a match on any valid monster replaces both the leader
                // and helper passive skills, whichever monster matched; if several match, the last
                // one's replacement wins.
                if (Labyrinth.leaderPassiveSkill != null)
                {
                    Labyrinth.leaderPassiveSkill = PassiveSkill2.SkillInit(_toID[idxFind].Value);
                    Labyrinth.leaderPassiveSkill.skillId = _toID[idxFind].Value;
                }
                if (Labyrinth.helperPassiveSkill != null)
                {
                    Labyrinth.helperPassiveSkill = PassiveSkill2.SkillInit(_toID[idxFind].Value);
                    Labyrinth.helperPassiveSkill.skillId = _toID[idxFind].Value;
                }
            }
        }
    }

    public ChangePassiveSkillByMonsterID_TS(int[] monsterID, int[] toID)
    {
        _toID = new MIntParam[toID.Length];
        _monsterID = new MIntParam[monsterID.Length];
        for (int i = 0; i < _toID.Length; i++)
        {
            _toID[i] = new MIntParam();
            _toID[i].Value = toID[i];
        }
        for (int i = 0; i < _monsterID.Length; i++)
        {
            _monsterID[i] = new MIntParam();
            _monsterID[i].Value = monsterID[i];
        }
    }
}
