/// <summary>
/// Active skill that adds an AddSpecificElementDamageAllAtackStatus built from its stored grouping,
/// turns, id, elements and multiplier, plus the monster using it. CheckCanUse passes only when the
/// base check passes and CanUseThisPlayerStatus accepts both code 33 and code 9 under
/// _canCombineNum.
/// </summary>
public class AddSpecificElementDamageAllAtack_AS : PlayerStatusActiveSkill
{
    private float _extraAttackPercent;

    private int[] _element;

    public AddSpecificElementDamageAllAtack_AS(int grouping, int numOfTurn, int id, int[] element, float extraAttackPercent)
    {
        _grouping = new int[1] { grouping };
        _id = id;
        _numOfTurn = numOfTurn;
        _element = element;
        _extraAttackPercent = extraAttackPercent;
    }

    public override bool CheckCanUse()
    {
        if (!base.CheckCanUse())
        {
            return false;
        }
        return Status.CanUseThisPlayerStatus(new int[1] { 33 }, _canCombineNum) && Status.CanUseThisPlayerStatus(new int[1] { 9 }, _canCombineNum);
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        SkillInstance.lab.AddStatus(new AddSpecificElementDamageAllAtackStatus(_grouping, _numOfTurn, _id, _element, _extraAttackPercent, playerMonster), true);
    }
}
