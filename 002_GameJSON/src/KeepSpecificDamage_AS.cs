/// <summary>
/// Active skill that, on Activate, adds a KeepSpecificDamageStatus for the monster using it,
/// carrying the skill's stored turns, id, element and race lists, multiplier and freeze flag. Its
/// grouping is fixed at 106, the same value the status sets.
/// </summary>
public class KeepSpecificDamage_AS : PlayerStatusActiveSkill
{
    private int[] _element;

    private int[] _race;

    private float _damagePercent;

    private bool _freezeCDCountDown;

    public KeepSpecificDamage_AS(int numOfTurn, int id, int[] element, int[] race, float damagePercent, bool freezeCDCountDown = true)
    {
        _grouping = new int[1] { 106 };
        _id = id;
        _numOfTurn = numOfTurn;
        _element = element;
        _race = race;
        _damagePercent = damagePercent;
        _freezeCDCountDown = freezeCDCountDown;
    }

    public override void Activate(PlayerMonsterInstance playerMonster)
    {
        SkillInstance.lab.AddStatus(new KeepSpecificDamageStatus(_numOfTurn, _id, _element, _race, _damagePercent, playerMonster, _freezeCDCountDown), true);
    }
}
