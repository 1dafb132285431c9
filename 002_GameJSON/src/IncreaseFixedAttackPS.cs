/*
 * A passive skill that adds a fixed attack value to a set of monsters picked by a GetPlayersObj.
 * Activate hands the caster to that selector, reads its Value, and adds _increaseValue to each
 * non-null monster's mAttackManager with this skill as owner; DeActivate removes that entry from
 * the same stored array.
 */
using UnityEngine;

public class IncreaseFixedAttackPS : PassiveSkill2
{
    private GetPlayersObj _gamePlayerObj;
    private int _increaseValue;
    private PlayerMonsterInstance[] _playerMonsterInstance;

    public IncreaseFixedAttackPS(int increaseValue, GetPlayersObj gamePlayerObj)
    {
        _increaseValue = increaseValue;
        _gamePlayerObj = gamePlayerObj;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        _gamePlayerObj.SetPlayerMonsterInstance(caster);
        // Stored so that DeActivate removes from exactly the monsters chosen here; a null array
        // skips both loops.
        _playerMonsterInstance = _gamePlayerObj.Value;
        if (_playerMonsterInstance != null)
        {
            for (int i = 0; i < _playerMonsterInstance.Length; i++)
            {
                if (_playerMonsterInstance[i] != null)
                {
                    _playerMonsterInstance[i].mData.mAttackManager.Add(_increaseValue, this);
                }
            }
        }
    }

    public override void DeActivate(PlayerMonsterInstance caster)
    {
        if (_playerMonsterInstance != null)
        {
            for (int i = 0; i < _playerMonsterInstance.Length; i++)
            {
                if (_playerMonsterInstance[i] != null)
                {
                    _playerMonsterInstance[i].mData.mAttackManager.Remove(this);
                }
            }
        }
    }
}
