/*
 * Defines a timed status skill whose Activate registers an AddSpecificElementDamageStatus on
 * SkillInstance.lab, passing the turn count, id, element, extra attack percent, casting monster
 * and grouping. A null grouping becomes the single group 58.
 */
using OBDEZA;

public class AddSpecificElementDamage_AS : PlayerStatusActiveSkill
{
    protected MFloatParam _e_extraAttackPercent = new MFloatParam();
    protected MIntParam _e_element = new MIntParam();

    public AddSpecificElementDamage_AS(int numOfTurn, int id, int element, float extraAttackPercent, int[] grouping = null)
    {
        if (grouping == null)
        {
            _grouping = (protectedIntArray)new int[] { 58 };
        }
        else
        {
            _grouping = (protectedIntArray)grouping;
        }
        _id = id;
        _numOfTurn = numOfTurn;

        _element = element;
        _extraAttackPercent = extraAttackPercent;
    }

    /// <summary>
    /// Both private properties read and write through the _e_ parameter objects, so the
    /// constructor's assignments end up stored there.
    /// </summary>
    float _extraAttackPercent
    {
        get { return _e_extraAttackPercent.Value; }
        set {  _e_extraAttackPercent.Value = value; }
    }

    int _element
    {
        get { return _e_element.Value; }
        set { _e_element.Value = value; ; }
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        SkillInstance.lab.AddStatus(new AddSpecificElementDamageStatus(_numOfTurn, _id, _element, _extraAttackPercent, playerMonster, (int[])_grouping), true);
    }
}
