/*
 * Sets an enemy's current ready-round counter to a fixed number when activated, and can spawn a
 * power-up effect at the enemy. If a turn limit is given, it counts whole rounds through the
 * end-of-round event and deactivates itself once the limit is reached. Deactivation refreshes the
 * round display, fades out the effect and drops the subscription. Save and Load carry the round
 * count across a restore.
 */
using UnityEngine;

public class ChangeEnemyCurrentReadyRoundTo : NewEnemyAttribute
{
    int _num;
    readonly bool _showPowerupEffect;
    GameObject powerUpEffect;
    Object powerUpEffectPrefab;

    int _limitedTurn;
    int _currentTurn;
    public ChangeEnemyCurrentReadyRoundTo(int num, bool showPowerupEffect = false, int limitedTurn = -1)
    {
        powerUpEffectPrefab = Resources.Load("CanSurviveWhenHPOverOneTimeAndAttackUpEA/RebornEffect");

        _num = num;
        _showPowerupEffect = showPowerupEffect;
        _limitedTurn = limitedTurn;
	}

	protected override void _Activate()
    {
        if (_enemyInstance != null)
        {
            _currentTurn = 0;
            // During a restore the saved ready round is kept, so only the display is refreshed.
            if (!RestoreGameplay.isRestoring)
            {
                _enemyInstance.mData.mReadyRound = _num;
            }
            _enemyInstance.UpdateRoundDisplay();
            if (_limitedTurn != -1)
            {
                SkillInstance.endWholeRoundEvent += EndWholeRoundFunc;
            }
            if (_showPowerupEffect)
            {
                powerUpEffect = Object.Instantiate(powerUpEffectPrefab, _enemyInstance.shadowGO.transform.position, Quaternion.Euler(_enemyInstance.monsterFaceT.localEulerAngles)) as GameObject;
            }
        }
    }

    void EndWholeRoundFunc()
    {
        // With a limit of 2, the second whole round ends with the count at 2 and the attribute
        // deactivates.
        _currentTurn++;
        if (_currentTurn >= _limitedTurn)
        {
            DeActivate();
            return;
        }
    }

    protected override void _DeActivate()
    {
        if (_enemyInstance != null)
        {
            _enemyInstance.UpdateRoundDisplay();
        }
        if (powerUpEffect != null)
        {
            ParticleSystem[] psArray = powerUpEffect.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem ps in psArray)
            {
                ps.Stop();
            }
            Object.Destroy(powerUpEffect, 1.0f);
        }
        SkillInstance.endWholeRoundEvent -= EndWholeRoundFunc;
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        saveArray[saveArrayCounter++] = 1;
        saveArray[saveArrayCounter++] = _currentTurn;
    }

    public override void Load(int[] saveArray)
    {
        _currentTurn = saveArray[1];
    }
}
