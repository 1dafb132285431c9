/*
 * Wraps several active skills and chooses among them by the player's current HP fraction. Each
 * _hpRange entry pairs by index with _activeSkillArray, and both bounds are inclusive.
 */
using UnityEngine;

public class UseActiveSkillByHp : MultiActiveSkillParent
{
    private Vector2[] _hpRange;

    public UseActiveSkillByHp(ActiveSkill[] activeSkillArray, Vector2[] hpRange)
    {
        _activeSkillArray = activeSkillArray;
        _hpRange = hpRange;
    }

    public override bool CheckCanUse()
    {
        float playerHp = PlayerData.mCurrentHP/PlayerData.mMaxHP;
        for (int i = 0; i < _hpRange.Length; i++)
        {
            if (playerHp >= _hpRange[i].x && playerHp <= _hpRange[i].y)
            {
                // CheckCanUse succeeds at the first range that contains the HP and whose skill can
                // be used.
                if (_activeSkillArray[i].CheckCanUse())
                    return true;
            }
        }

        return false;
    }

    public override void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
        float playerHp = PlayerData.mCurrentHP / PlayerData.mMaxHP;
        for (int i = 0; i < _hpRange.Length; i++)
        {
            if (playerHp >= _hpRange[i].x && playerHp <= _hpRange[i].y)
            {
                // Activate fires every matching usable skill, so with ranges (0, 0.5) and (0.5, 1)
                // an HP fraction of exactly 0.5 activates both.
                if (_activeSkillArray[i].CheckCanUse())
                {
                    _activeSkillArray[i].Activate(playerMonsterInstance);
                }
            }
        }
    }
}
