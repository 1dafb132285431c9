/*
 * An enemy status that, each enemy round, plays a sound, spawns an effect and after 0.4 seconds
 * hurts the enemy for the linked player monster's attack times damagePercent. Save writes the tag
 * 122 followed by four ints. The array constructor begins reading at turnLeft, so the caller must
 * already have consumed the tag. New makes a copy with the current turn count.
 */
using System.Collections;
using UnityEngine;

// the poison status
public class PoisonStatusV2: EnemyStatus
{
    private float damagePercent;
    /// <summary>
    /// The prefab is loaded by this field initializer on every construction, including New and
    /// loading from a save.
    /// </summary>
    GameObject posisoneffect = Resources.Load("DarkEffect_3") as GameObject;
    //constructer
    public PoisonStatusV2(PlayerMonsterInstance playerMonsterInstance, float damagePercent, int numOfTurn, int id)
    {
        _playerMonsterInstance = playerMonsterInstance;
        turnLeft = numOfTurn;
        this.id = id;
        this.damagePercent = damagePercent;
    }

    public PoisonStatusV2(int[] saveArray, ref int saveArrayCounter)
    {
        turnLeft = saveArray[saveArrayCounter++];
        // This value is an index into Labyrinth.LevelPlayerMonster, matching the arrayIndex
        // written by Save.
        _playerMonsterInstance = Labyrinth.LevelPlayerMonster[saveArray[saveArrayCounter++]];
        id = saveArray[saveArrayCounter++];
        // The percent is stored multiplied by 100 as an int. A value of 0.35 round-trips as 35,
        // while 0.355 is truncated to 35.
        damagePercent = saveArray[saveArrayCounter++] / 100f;
    }
		

    //define the status icon displayed on the enemy.  define the grouping because two status cannot have same grouping, like fire and diee bleeding are belongs to same group
    public override void Activate(EnemyInstance enemyInstance)
    {
        iconIndex = IconIndex.ICON005;
        grouping = new int[] { 319 };
    }

    //Things to do each enemy round.
    public override void FunctionCalledEachEnemyRound(EnemyInstance enemyInstance, ref float delayTime)
    {
        // delayTime is raised to at least 0.5 seconds, which is longer than the 0.4-second wait in
        // Attack.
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
        return new PoisonStatusV2(_playerMonsterInstance, damagePercent, turnLeft, id);
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // The field order after the 122 tag must match the order the array constructor reads.
        saveArray[saveArrayCounter++] = 122;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = _playerMonsterInstance.arrayIndex;
        saveArray[saveArrayCounter++] = id;
			saveArray[saveArrayCounter++] = (int)(damagePercent * 100f);
    }

    IEnumerator Attack(EnemyInstance enemyInstance)
    {
        yield return new WaitForSeconds(0.4f);
        // For example, an attack of 200 with damagePercent 0.35 passes 70 to Hurt.
        Labyrinth.DoSingleAttackPredit(enemyInstance.Hurt(_playerMonsterInstance.mData.mAttack * damagePercent, 0, _playerMonsterInstance), enemyInstance);
        // The death coroutine starts only if this hit left the enemy flagged as waiting to die.
        if (enemyInstance.waitingToDie)
        {
            CoroutineControl.instance.StartCoroutine(enemyInstance.Die(0.1f));
        }
    }





}
