/// <summary>
/// Turns off considerEnemyDefence, with this skill as owner, only on the valid player monsters
/// chosen from _cardIDs, so those monsters ignore enemy defence.
/// </summary>
public class IgnoreAllEnemyDefece_TS : PartySkill
{
    public IgnoreAllEnemyDefece_TS()
    {
    }

    protected override void _Activate()
    {
        PlayerMonsterInstance[] playerMonster = GetValidPlayerMonster(_cardIDs);

        for (int i = 0; i < playerMonster.Length; ++i)
        {
            playerMonster[i].considerEnemyDefence.SetFalse(this);
        }
    }
}
