/*
 * An active skill that adds a PoisonStatus with its turn count and damage percent to every enemy.
 * It runs EnemyStatus.AddToAll as a coroutine on ActiveSkillControl, with a dark effect prefab.
 */
using UnityEngine;
using OBDEZA;

public class PoisonActiveSkill : EnemyStatusActiveSkill
{

    public PoisonActiveSkill(int totalRound, float damagePercent, int id): base()
    {
        _numOfTurn = totalRound;
        _id = id;
        // Group 8 matches the grouping that PoisonStatus sets in Activate.
        _grouping = new int[] { 8 };
        this.damagePercent = damagePercent;
    }

    private float damagePercent;

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));
        GameObject effect = Resources.Load("DarkEffect_2") as GameObject;
        ActiveSkillControl.instance.StartCoroutine(EnemyStatus.
            AddToAll(0.5f, new PoisonStatus(playerMonster, damagePercent, _numOfTurn, _id), effect));
    }
}
