/// <summary>
/// On activation, sets considerEnemyDefence false on each current team monster, passing this skill
/// as the source of the change.
/// </summary>
public class IgnoreAllEnemyDefece_PS : PassiveSkill2
{
    public IgnoreAllEnemyDefece_PS() { }

    public override void Activate(PlayerMonsterInstance caster)
    {
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++)
        {
            Labyrinth.LevelPlayerMonster[i].considerEnemyDefence.SetFalse(this);
        }
    }
}
