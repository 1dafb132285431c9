/// <summary>
/// Skill that, on activation, gives every enemy a ChangeEnemyElementStatus built from the
/// activating monster and the stored turn count, element and id, using EnemyStatus.AddToAll.
/// </summary>
public class ChangeEnemyElement : EnemyStatusActiveSkill
{
    private OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
    private OBDEZA.MIntParam _e_numofTurn = new OBDEZA.MIntParam();

    public ChangeEnemyElement(int id, int element, int numofTurn)
    {
        _grouping = new int[] { 2 };
        _id = id;
        _element = element;
        _numofTurn = numofTurn;
    }

    /// <summary>
    /// Element and turn count are kept only inside the MIntParam fields; these properties read and
    /// write their Value.
    /// </summary>
    private int _element
    {
        get { return _e_element.Value; }
        set { _e_element.Value = value; }
    }

    private int _numofTurn
    {
        get { return _e_numofTurn.Value; }
        set { _e_numofTurn.Value = value; }
    }

    public override void Activate(PlayerMonsterInstance playerMonsterInstance)
    {
        EnemyStatus.AddToAll(new ChangeEnemyElementStatus(playerMonsterInstance, _numofTurn, _element, _id));
    }
}
