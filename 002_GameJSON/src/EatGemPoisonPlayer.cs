/*
 * Builds a lasting poison on the player from round to round. Each round that had a move and ends
 * with the player at 1 HP or more adds the inherited level counts times their percents to a
 * running total, capped at the maximum. It then rebuilds the PoisonEA on the enemy with that
 * total. Game over resets the total to zero, and Save and Load carry it as an integer in
 * thousandths.
 */
using UnityEngine;


public class EatGemPoisonPlayer : EatGemHurtPlayer
{
    new OBDEZA.MFloatParam _e_currentPoisonPercent = new OBDEZA.MFloatParam();

    public EatGemPoisonPlayer(int element, float lv1DamagePercent, float lv2DamagePercent,
                              float maxPercent)
        : base(element, lv1DamagePercent, lv2DamagePercent, maxPercent, false, false, 0)
    {
    }

    float _currentPoisonPercent
    {
        get { return _e_currentPoisonPercent.Value; }
        set { _e_currentPoisonPercent.Value = value; }
    }

    protected override void _Activate()
    {
        SkillInstance.endWholeRoundEvent += EndRound;
        SkillInstance.eatComboEvent += EatComboFunc;
        SkillInstance.gameOverEvent += GameOverFunc;

        if (RestoreGameplay.useNewEnemy)
            ActivatePoisonEA(false);
    }

    protected override void _DeActivate()
    {
        SkillInstance.endWholeRoundEvent -= EndRound;
        SkillInstance.eatComboEvent -= EatComboFunc;
        SkillInstance.gameOverEvent -= GameOverFunc;

        DestroyPoisonEA();
    }

    protected override void EndRound()
    {
        if (Puzzle.protectedData.haveMoved &&
            PlayerData.mCurrentHP >= 1)
        {
            // Example: 2 level-1 counts at 0.05 and 1 level-2 count at 0.1 give 0.2; from 0.3 with
            // a 0.4 cap the total becomes 0.4 and the boost flag is true.
            float percent = _lv1Count * _lv1DamagePercent +
                            _lv2Count * _lv2DamagePercent;

            float temp = Mathf.Min(_maxPercent, _currentPoisonPercent + percent);

            bool boostEffectSpeedAtInit =
                temp > _currentPoisonPercent;

            _currentPoisonPercent = temp;

            // ActivatePoisonEA builds a new PoisonEA only when the field is null, so destroying it
            // first is what applies the new percent.
            DestroyPoisonEA();
            ActivatePoisonEA(boostEffectSpeedAtInit);
        }

        // Counts reset every round, including rounds that add nothing.
        _lv1Count = 0;
        _lv2Count = 0;
    }

    void GameOverFunc()
    {
        _currentPoisonPercent = 0;
        
        DestroyPoisonEA();
        ActivatePoisonEA(false);
    }

    void ActivatePoisonEA(bool boostEffectSpeedAtInit = false)
    {
        if (_poisonEA == null)
        {
            _poisonEA = new PoisonEA(_currentPoisonPercent, true, boostEffectSpeedAtInit, -1);
        }

        _poisonEA.Activate(_enemyInstance);
    }

    void DestroyPoisonEA()
    {
        if (_poisonEA != null)
        {
            _poisonEA.DeActivate();
            _poisonEA = null;
        }
    }

    new PoisonEA _poisonEA = null;

    public override void Save(int[] saveArray, ref int saveArrayCounter) {
        int save_i = saveArrayCounter++;

        // Rounded up to thousandths: 0.1234 is stored as 124 and loads back as 0.124.
        saveArray[saveArrayCounter++] = (int)Mathf.Ceil(_currentPoisonPercent * 1000f);

        saveArray[save_i] = saveArrayCounter - save_i - 1;
    }

    
    public override void Load(int[] saveArray) {
        if (saveArray != null) {
            int counter = 0;
            // Reads from index 0, so the array given here holds only the payload, without the
            // length slot Save wrote first.
            _currentPoisonPercent = saveArray[counter++] / 1000f;
            ActivatePoisonEA(false);
        }
    }
}
