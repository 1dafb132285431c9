/// <summary>
/// Multiplies outgoing player damage when the attack's element is in one configured list and the
/// target enemy's type is in another. Activate stores the caster and subscribes
/// AlterToEnemyDamageFunc to the shared SkillInstance.alterToEnemyDamageEvent, and DeActivate
/// removes it again; subscribing twice would add the handler twice and apply the multiplier twice.
/// The handler changes damage through its ref parameter. A listed element against a listed enemy
/// type is scaled by the main multiplier, so 100 damage at 1.5 becomes 150. A listed element
/// against any other type is scaled by the other-race multiplier only when that flag was set in the
/// constructor. A null attacker or an unlisted element leaves damage unchanged.
/// </summary>
public class AugmentElementToRaceDamage : PassiveSkill2
{
    private OBDEZA.MIntArray _increaseThisElement;
    private OBDEZA.MIntArray _increaseWhenAttackingThisRace;
    private PlayerMonsterInstance _caster;

    private OBDEZA.MFloatParam _e_multiplierForOtherElement = new OBDEZA.MFloatParam();
    private OBDEZA.MFloatParam _e_multiplier = new OBDEZA.MFloatParam();
    private OBDEZA.MBoolParam _e_changeMultiplierForOtherRace = new OBDEZA.MBoolParam(false);

    private float _multiplierForOtherRace
    {
        get { return _e_multiplierForOtherElement.Value; }
        set { _e_multiplierForOtherElement.Value = value; }
    }

    private float _multiplier
    {
        get { return _e_multiplier.Value; }
        set { _e_multiplier.Value = value; }
    }

    private bool _changeMultiplierForOtherRace
    {
        get { return _e_changeMultiplierForOtherRace.Value;}
        set { _e_changeMultiplierForOtherRace.Value = value;}
    }

    public AugmentElementToRaceDamage(
        int[] increaseThisElement,
        int[] increaseWhenAttackingThisRace,
        float multiplier,
        bool changeMultiplierForOtherRace = false,
        float multiplierForOtherRace = 1f)
    {
        _increaseThisElement           = new OBDEZA.MIntArray(increaseThisElement);
        _increaseWhenAttackingThisRace = new OBDEZA.MIntArray(increaseWhenAttackingThisRace);
        _multiplier                    = multiplier;
        _changeMultiplierForOtherRace  = changeMultiplierForOtherRace;
        _multiplierForOtherRace        = multiplierForOtherRace;
    }
    public override void Activate (PlayerMonsterInstance caster)
    {
        _caster = caster;
        SkillInstance.alterToEnemyDamageEvent += AlterToEnemyDamageFunc;
    }

    public override void DeActivate (PlayerMonsterInstance caster)
    {
        SkillInstance.alterToEnemyDamageEvent -= AlterToEnemyDamageFunc;
    }

    private void AlterToEnemyDamageFunc(
        PlayerMonsterInstance attacker,
        ref float damage,
        ref int element,
        EnemyInstance enemyInstance,
        ref bool ignoreElement,
        bool isTesting,
        int attackType = -1)
    {
        if (attacker != null &&
            _increaseThisElement.IndexOf(element) != -1)
        {
            if(_increaseWhenAttackingThisRace.IndexOf(enemyInstance.mData.mData.type) != -1)
            {
                damage *= _multiplier;
            }
            else if(_changeMultiplierForOtherRace)
            {
                damage *= _multiplierForOtherRace;
            }
        }
    }
}
