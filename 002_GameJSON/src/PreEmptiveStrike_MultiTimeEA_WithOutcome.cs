/*
 * A pre-emptive strike that attacks up to _attackTime times and can then fire a SkillOutcome once.
 * On the battle-zone trigger it registers the enemy, raises _attackTime to at least 1, clears the
 * outcome flag and starts EnemyAttack after 0.1 s. In the OnBattle state each round shows the
 * spinning effect, hits, and stops early once player HP reaches 0. The outcome then activates if
 * it has not already. Save and Load extend the base layout with the outcome flag and, once that
 * flag is set, the outcome's own data.
 */
using System.Collections;
using UnityEngine;

public class PreEmptiveStrike_MultiTimeEA_WithOutcome : PreEmptive_EA
{
    private Transform effectT;
    private Vector3 oriEffectPos;
    private readonly float _damage;
    private readonly float _settedDamage;
    private readonly bool _usePlayerHpPercentage;
    private int _attackTime;
    private SkillOutcome _skillOutcomeWhenHit;
    /// <summary>
    /// Set only after the outcome fires. It is saved, so a restored game does not fire the outcome
    /// again.
    /// </summary>
    private bool _skillOutcomeWhenHitActivated;
    GameObject effect_prefab = Resources.Load("BossResources/PreemptiveStrikePS") as GameObject;

    public PreEmptiveStrike_MultiTimeEA_WithOutcome(
        float damage = 1,
        int attackTime = 1,
        float settedDamage = 0,
        bool usePlayerHpPercentage = false,
        SkillOutcome skillOutcomeWhenHit = null)
    {
        _damage = damage;
        _settedDamage = settedDamage;
        _usePlayerHpPercentage = usePlayerHpPercentage;
        _attackTime = attackTime;
        _skillOutcomeWhenHit = skillOutcomeWhenHit;
    }

    protected override void SecondActivate(EnemyInstance enemyInstance)
    {
        enemyInstance.DisplayBossIcon(IconIndex.ICON084);
    }

    #region CoreFunction
    protected override void EnterBattleZoneFunction()
    {
        Labyrinth.instance.preEmptiveStrikeEnemy.Add(_enemyInstance);

        // Zero or negative counts become one attack.
        if (_attackTime <= 1)
            _attackTime = 1;

        // Cleared on each trigger, so the check after the loop lets this run fire the outcome.
        _skillOutcomeWhenHitActivated = false;
        CoroutineControl.instance.StartCoroutine(EnemyAttack(0.1f));
    }

    IEnumerator EnemyAttack(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        while (Labyrinth.instance.KillBossHPBarEffectPlaying)
        {
            yield return new WaitForSeconds(Time.deltaTime);
        }

        if (RestoreGameplay.gameState == GameData.GameStateAfterRestore.OnBattle)
        {
            for (int i = 0; i < _attackTime; i++)
            {
                
                // A fresh effect is made each round; effectT is overwritten and destroyed before
                // the next round.
                ParticleSystem effectPS = Object.Instantiate(effect_prefab).GetComponent<ParticleSystem>();
                effectPS.startColor = Element.ELEMENTCOLOR[_enemyInstance.mData.mElement];
                GUI3DLib.changeDepth(4.5f);
                effectT = GUI3DLib.addGO(_enemyInstance.centerX, _enemyInstance.centerY, effectPS.transform);
                oriEffectPos = effectT.position;
                UpdateControl.myEvent += UpdateRotation;
                yield return CoroutineControl.wait1;
                Object.Destroy(effectT.gameObject);
                UpdateControl.myEvent -= UpdateRotation;

                // Damage modes match the single strike: player-HP mode, then exactly 1 for the
                // default attack, otherwise mAttack × damage + settedDamage.
                if (_usePlayerHpPercentage)
                {
                    Labyrinth.instance.EnemyStartAttack(_enemyInstance, PlayerData.mCurrentHP * _damage + _settedDamage);
                }
                else if (_damage == 1)
                {
                    Labyrinth.instance.EnemyStartAttack(_enemyInstance);
                }
                else
                {
                    Labyrinth.instance.EnemyStartAttack(_enemyInstance, _enemyInstance.mData.mAttack * _damage + _settedDamage);
                }

                yield return new WaitForSeconds(0.05f);

                // HP is checked after the 0.05 s pause, so a lethal hit ends the loop before the
                // next round.
                if (PlayerData.mCurrentHP <= 0)
                {
                    break;
                }
            }

            yield return new WaitForSeconds(0.2f);
            Labyrinth.playerDamageDisplayHandler.EndAllDamage();

            if (Labyrinth.IsAllEnemyDead())
                GUILibObject.DisableGUIButton();

            // The outcome runs even when the loop ended early. It receives only the enemy
            // instance, with null for the other two arguments.
            if (_skillOutcomeWhenHit != null && !_skillOutcomeWhenHitActivated)
            {
                _skillOutcomeWhenHit.Activate(null, _enemyInstance, null);
                _skillOutcomeWhenHitActivated = true;
            }
        }
        ReturnControlToPlayer();
        // Saves again after ReturnControlToPlayer's own save.
        RestoreGameplay.SaveGame(false);
    }

    private void UpdateRotation()
    {
        effectT.RotateAround(oriEffectPos, Vector3.forward, 360 * Time.deltaTime);
    }
    #endregion

    #region Save/Load
    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Reserves a count slot and fills it last. Example: with no activated outcome it holds 2
        // (alreadyAttacked and the flag).
        int saveAttributeNumCount = saveArrayCounter++;
        int startCount = saveArrayCounter;
        saveArray[saveArrayCounter++] = alreadyAttacked;
        // The flag sits right after alreadyAttacked, which is the order Load reads back.
        saveArray[saveArrayCounter++] = _skillOutcomeWhenHitActivated ? 1 : 0;

        if (_skillOutcomeWhenHit != null && _skillOutcomeWhenHitActivated)
        {
            _skillOutcomeWhenHit.Save(saveArray, ref saveArrayCounter);
        }

        saveArray[saveAttributeNumCount] = saveArrayCounter - startCount; //saveAttributeNum
    }

    public override void Load(int[] saveArray)
    {
        base.Load(saveArray);

        // Index 0 is read by base.Load as alreadyAttacked; index 1 is the flag. A null array
        // leaves the flag false.
        _skillOutcomeWhenHitActivated = saveArray != null && saveArray[1] == 1;

        if (_skillOutcomeWhenHit != null && _skillOutcomeWhenHitActivated)
        {
            // The outcome's data starts right after the flag, as Save wrote it.
            int counter = 2;
            _skillOutcomeWhenHit.Load(saveArray, ref counter);
        }
    }

    /// <summary>
    /// Runs on deactivation from the base class and forces the outcome off if one was given.
    /// </summary>
    protected override void SecondDeActivate()
    {
        if (_skillOutcomeWhenHit != null)
        {
            _skillOutcomeWhenHit.ForceDeActivate();
        }
    }
    #endregion
}
