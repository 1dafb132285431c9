/// <summary>
/// Active skill that passes one new comboEmblemASStatus, built from its stored settings and the
/// activating monster, to EnemyStatus.AddToAll.
/// </summary>
public class comboEmblemAS : EnemyStatusActiveSkill
{
    private int numOfTurnUntilMax;
    private float maxMultiplierMinusOne;
    private int belowThisCombo;
    public comboEmblemAS(int numOfTurnUntilMax, float maxMultiplier, int belowThisCombo, int id)
    {
        _grouping = new int[] { 21 };
        _id = id;
        this.numOfTurnUntilMax = numOfTurnUntilMax;
        // Kept as the multiplier minus one, so 1.5 is stored as 0.5.
        this.maxMultiplierMinusOne = maxMultiplier - 1f;
        this.belowThisCombo = belowThisCombo;
    }
    public override void Activate(PlayerMonsterInstance playerMonserInstance)
    {
        EnemyStatus.AddToAll(new comboEmblemASStatus(playerMonserInstance, numOfTurnUntilMax, maxMultiplierMinusOne, belowThisCombo, _id), null);
    }
}
