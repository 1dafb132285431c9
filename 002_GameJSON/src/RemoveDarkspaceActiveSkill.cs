/*
 * An active skill that adds a RemoveDarkspaceStatus to every enemy, carrying its id, turn count,
 * time extension and damage percent.
 */
using UnityEngine;
using OBDEZA;

public class RemoveDarkspaceActiveSkill : EnemyStatusActiveSkill
{
    private float damagePercent;
    private float extendTime;
    public RemoveDarkspaceActiveSkill(int id, int totalRound, float extendTime = 0, float damagePercent = 1)
        : base()
    {
        _id = id;
        // Group 294 matches the grouping that RemoveDarkspaceStatus sets in Activate.
        _grouping = new int[] { 294 };
        _numOfTurn = totalRound;
        this.extendTime = extendTime;
        this.damagePercent = damagePercent;
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));

        GameObject effect = null;
        // Runs AddToAll as a coroutine with a 0 delay and no effect prefab.
        ActiveSkillControl.instance.StartCoroutine(EnemyStatus.AddToAll(0f, new RemoveDarkspaceStatus(playerMonster, _id, _numOfTurn, extendTime, damagePercent), effect));
    }
}
