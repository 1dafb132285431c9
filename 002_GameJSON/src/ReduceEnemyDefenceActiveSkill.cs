/*
 * An active skill that gives every enemy a ReduceEnemyDefenceStatus built from its turn count,
 * reduce percent and id.
 */
using UnityEngine;
using OBDEZA;

public class ReduceEnemyDefenceActiveSkill : EnemyStatusActiveSkill
{

    private float _reducePercent;

    public ReduceEnemyDefenceActiveSkill(int numOfTurn, float reducePercent, int id)
        : base()
    {
        extraSkillIcon = (int)IconIndex.ICON116;
        _numOfTurn = numOfTurn;
        _reducePercent = reducePercent;
        _id = id;
        // Group 10 matches the grouping that ReduceEnemyDefenceStatus sets in Activate.
        _grouping = new int[] { 10 };
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.useBasicActiveSkill));
        EnemyStatus.AddToAll(new ReduceEnemyDefenceStatus(playerMonster, _numOfTurn, _reducePercent, _id));
    }
}
