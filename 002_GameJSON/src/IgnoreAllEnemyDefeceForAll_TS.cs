/// <summary>
/// Turns off considerEnemyDefence, with this skill as the owner, on every monster in
/// Labyrinth.LevelPlayerMonster, so all of them ignore enemy defence.
/// </summary>
public class IgnoreAllEnemyDefeceForAll_TS : PartySkill
{
    public IgnoreAllEnemyDefeceForAll_TS()
    {
    }

    protected override void _Activate()
    {
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; ++i)
        {
            Labyrinth.LevelPlayerMonster[i].considerEnemyDefence.SetFalse(this);
        }
    }
}
