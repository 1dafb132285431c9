/*
 * A turn-limited status that damages its enemy once per enemy round, by the owner's attack times
 * damagePercent. Each round plays a sound, spawns the dark effect, and starts the Attack
 * coroutine, which hits after a short wait. Save and the int[] constructor store damagePercent
 * scaled by 100.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using OBDEZA;

public class PoisonStatus : EnemyStatus
{
    private float damagePercent;
    /// <summary>
    /// Loaded through Resources.Load when each instance is created, and spawned at the enemy's
    /// effectPos every round.
    /// </summary>
    private GameObject posisoneffect = Resources.Load("DarkEffect_2") as GameObject;
    public PoisonStatus(PlayerMonsterInstance playerMonsterInstance, float damagePercent, int numOfTurn, int id)
        : base()
    {
        this._playerMonsterInstance = playerMonsterInstance;
        this.turnLeft = numOfTurn;
        this.id = id;
        this.damagePercent = damagePercent;
    }

    /// <summary>
    /// Reads turnLeft, the owner index, id and damagePercent in Save's order after its skill id.
    /// For example, 30 becomes 0.3.
    /// </summary>
    public PoisonStatus(int[] saveArray, ref int saveArrayCounter)
        : base()
    {
        this.turnLeft = saveArray[saveArrayCounter++];
        this._playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        this.id = saveArray[saveArrayCounter++];
        this.damagePercent = saveArray[saveArrayCounter++] / 100f;
    }

    public override void Activate(EnemyInstance enemyInstance)
    {
        iconIndex = IconIndex.ICON005;
        grouping = new int[] { 8 };
    }

    public override void FunctionCalledEachEnemyRound(EnemyInstance enemyInstance, ref float delayTime)
    {
        // Raises the caller's delay to at least 0.5 seconds and leaves longer delays as they are.
        if (delayTime <= 0.5f)
        {
            delayTime = 0.5f;
        }
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.poisonEachRound));
        CoroutineControl.instance.StartCoroutine(Attack(enemyInstance));
        Object.Instantiate(posisoneffect, enemyInstance.effectPos, Quaternion.identity);
    }

    public override EnemyStatus New()
    {
        return new PoisonStatus(_playerMonsterInstance, this.damagePercent, turnLeft, id);
    }
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = (int)EnemyStatusSkillID.POISON;
        saveArray[saveArrayCounter++] = this.turnLeft;
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = this.id;
        // Truncated to whole percent, so 0.355 is saved as 35 and loads back as 0.35.
        saveArray[saveArrayCounter++] = (int)(damagePercent * 100);
    }

    IEnumerator Attack(EnemyInstance enemyInstance)
    {
        yield return new WaitForSeconds(0.4f);
        // Damage is the owner's mAttack × damagePercent, so 1000 × 0.3 = 300. It lands 0.4 s after
        // the round hook.
        Labyrinth.DoSingleAttackPredit(enemyInstance.Hurt((_playerMonsterInstance.mData.mAttack * damagePercent), 0, _playerMonsterInstance, false,
            null, true, false, false, false, int.MinValue, true), enemyInstance);
		// Starts the death coroutine if the hit left the enemy waiting to die.
		if (enemyInstance.waitingToDie)
        {
			CoroutineControl.instance.StartCoroutine(enemyInstance.Die(0.1f));
        }
    }
}
