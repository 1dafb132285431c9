/*
 * Base for gameplay effects. GetTarget stores the player monster and the enemy in protected
 * fields, then calls the subclass's EffectInit, which can read them.
 */
using UnityEngine;

public abstract class GamePlayEffectBase : MonoBehaviour
{
    protected PlayerMonsterInstance _playerMonsterInstance;
    protected EnemyInstance _enemyInstance;

    public void GetTarget(PlayerMonsterInstance playerMonsterInstance, EnemyInstance enemyInstance)
    {
        _playerMonsterInstance = playerMonsterInstance;
        _enemyInstance = enemyInstance;
        EffectInit();
    }

    public abstract void EffectInit();
}
