/*
 * Wave-skill poison that needs no status object. After each whole round in which the player moved,
 * it takes the current fraction of max HP and then raises that fraction by one step, capped at the
 * maximum. An effect on the HP bar shows while it is active, and the current fraction is written
 * on save and read back by Load.
 */
using UnityEngine;

public class PoisonAccumWaveSkillEA : NewEnemyAttribute
{
    private float _damagePercentRelateToHP;
    private bool highLv;

    private readonly bool _boostEffectSpeedAtInit;

    float _currentDamagePercent;

    float _maxDamagePercentRelateToHP;

    public GameObject HpBarEffectPrefab;
    public GameObject HpBarEffectInstance;

    public PoisonAccumWaveSkillEA(float damagePercentRelateToHP, float maxDamagePercentRelateToHP, bool highLv, bool boostEffectSpeedAtInit = false)
    {
        WaveSkillIconId = 1040;
        _currentDamagePercent = damagePercentRelateToHP;
        _damagePercentRelateToHP = damagePercentRelateToHP;
        this.highLv = highLv;
        _boostEffectSpeedAtInit = boostEffectSpeedAtInit;

        _maxDamagePercentRelateToHP = maxDamagePercentRelateToHP;

        // The prefab is loaded once at construction and instantiated on activation.
        HpBarEffectPrefab = Resources.Load("BossPoisonHPEffectBLACK") as GameObject;
    }

    protected override void _Activate()
    {
        // Zero or negative damage creates no HP bar effect and no round handler, so the attribute
        // does nothing.
        if (_damagePercentRelateToHP <= 0) return;
        HpBarEffectInstance = GameObject.Instantiate<GameObject>(HpBarEffectPrefab, new Vector3(Labyrinth.instance.HPRecoverEffect.transform.position.x, Labyrinth.instance.HPRecoverEffect.transform.position.y, Labyrinth.newHPBarT.position.z - 0.1f), Quaternion.identity);
        HpBarEffectInstance.transform.parent = Labyrinth.newHPBarT;
        SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Writes 1, then the fraction in thousandths, so 0.045 is stored as 45; Load reads that
        // value from the start of the array it receives.
        saveArray[saveArrayCounter++] = 1;
        saveArray[saveArrayCounter++] = (int)(_currentDamagePercent * 1000);
    }

    public override void Load(int[] saveArray)
    {
        _currentDamagePercent = saveArray[0] / 1000f;
    }

    void EndWholeRoundFunc()
    {
        if (Puzzle.protectedData.haveMoved)
        {
            // The clamp runs before the hit and the step after it, so with step 0.02 and cap 0.05
            // the rounds deal 0.02, 0.04, 0.05 (0.06 clamped), 0.05 and so on.
            _currentDamagePercent = Mathf.Clamp(_currentDamagePercent, 0f, _maxDamagePercentRelateToHP);
            // Passes a negative amount; nothing happens on rounds where the player did not move.
            Labyrinth.instance.MinusPlayerHP(PlayerData.mMaxHP * -_currentDamagePercent, false, false);
            _currentDamagePercent += _damagePercentRelateToHP;
            RestoreGameplay.SaveGame(false);
        }
    }

    public override void DeActivate(ref bool skipEnd)
    {
        // Runs this class's cleanup before the base deactivation.
        _DeActivate();
        base.DeActivate(ref skipEnd);
    }

    protected override void _DeActivate()
    {
        // Null when activation returned early on non-positive damage.
        if(HpBarEffectInstance != null)
        {
            Destroy(HpBarEffectInstance, 2f);
        }
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;

        if (_damagePercentRelateToHP <= 0) return;
    }
}
