/// <summary>
/// Active skill that passes one new heartEmblemASStatus, carrying its multiplier and id, to
/// EnemyStatus.AddToAll.
/// </summary>
public class heartEmblemAS : EnemyStatusActiveSkill
{
    private float _maxMultiplier;
    public heartEmblemAS(float maxMultiplier, int id)
    {
        _grouping = new int[] { 25 };
        _id = id;
        _maxMultiplier = maxMultiplier;
    }
    public override void Activate(PlayerMonsterInstance playerMonserInstance)
    {
        EnemyStatus.AddToAll(new heartEmblemASStatus(playerMonserInstance, _maxMultiplier,_id), null);
    }
}
