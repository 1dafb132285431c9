/// <summary>
/// Converts recovery into attack once, on activation. Each team member that has the race or the
/// element, or every member when both are 0, gains attack equal to its recovery times the percent.
/// That member also has its full recovery subtracted, and both changes are registered with this
/// skill as their source. The constructor sets activatePSPriority to 2, and DeActivate has an empty
/// body.
/// </summary>
public class RecoverChangeToAttack : PassiveSkill2
{
    OBDEZA.MFloatParam _e_percent = new OBDEZA.MFloatParam();

    // Int Variables
    OBDEZA.MIntParam _e_element = new OBDEZA.MIntParam();
    OBDEZA.MIntParam _e_race = new OBDEZA.MIntParam();

    # region Battle Variables

    private float _percent
    {
        get { return _e_percent.Value; }
        set { _e_percent.Value = value; }
    }

    private int _element
    {
        get { return _e_element.Value; }
        set { _e_element.Value = value; }
    }

    private int _race
    {
        get { return _e_race.Value; }
        set { _e_race.Value = value; }
    }

    # endregion

    public RecoverChangeToAttack(float percent, int element, int race)
    {
        _percent = percent;
        _element = element;
        _race = race;
        activatePSPriority = 2;
    }

    public override void Activate(PlayerMonsterInstance caster)
    {
        for (int p = 0; p < Labyrinth.LevelPlayerMonster.Count; p++)
            if (Labyrinth.LevelPlayerMonster[p].mData.IsRace(_race) || Labyrinth.LevelPlayerMonster[p].mData.mElement == _element || (_element == 0 && _race == 0))
            {
                Labyrinth.LevelPlayerMonster[p].mData.mAttackManager.Add(Labyrinth.LevelPlayerMonster[p].mData.mRecover * _percent, this);
                Labyrinth.LevelPlayerMonster[p].mData.mRecoverManager.Add(-Labyrinth.LevelPlayerMonster[p].mData.mRecover, this);
            }
    }
    public override void DeActivate(PlayerMonsterInstance caster)
    {        
    }
}
