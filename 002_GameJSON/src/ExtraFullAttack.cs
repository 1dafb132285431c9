/*
 * When activated, adds an ExtraFullAttackStatus for the activating monster to the labyrinth,
 * carrying the turn count, skill id and extra attack percentage; the grouping is fixed to
 * SAY_WELL.
 */
using UnityEngine;

public class ExtraFullAttack : PlayerStatusActiveSkill {

    private readonly float _extraAttackPercent;

    public ExtraFullAttack(int numOfTurn, int id, float extraAttackPercent)
    {
        _grouping = new int[] { (int)Group.SAY_WELL };
        _id = id;
        _numOfTurn = numOfTurn;
        _extraAttackPercent = extraAttackPercent;
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        SkillInstance.lab.AddStatus(new ExtraFullAttackStatus(_numOfTurn, _id, _extraAttackPercent, playerMonster), true);
    }
}
