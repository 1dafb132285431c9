/*
 * Applies an accumulating poison from an enemy to the player. On activation the attribute places a
 * scaled poison particle effect on the enemy and an effect on the HP bar, then either registers a
 * new PoisonAccumEAStatus or, if the player already has a POISON status, records its enemy as that
 * status's second enemy. The status raises its damage fraction each time its primary enemy
 * attacks, up to a cap, and takes that fraction of max HP every enemy round. On deactivation each
 * attribute clears its own enemy slot, and once both slots are empty all bad statuses are
 * deactivated.
 */
using System.Collections;
using UnityEngine;

public class PoisonAccumEA : NewEnemyAttribute
{
    /// <summary>
    /// Fraction of the player's max HP added per step; zero or negative skips the HP effect and the
    /// status entirely.
    /// </summary>
    private float _damagePercentRelateToHP;
    private GameObject particleEffectGO;
    private GameObject hpEffectGO;
    private Transform[] particleArray;
    private bool highLv;
    private PoisonAccumEAStatus poisonStatus;
    private readonly bool _boostEffectSpeedAtInit;

    /// <summary>
    /// Upper bound handed to the status for its accumulated fraction.
    /// </summary>
    private float _maxAccumValue;

    private float _saveCurrentAccumValue;
    
    public PoisonAccumEA(float damagePercentRelateToHP,float maxAccumValue,bool highLv,bool boostEffectSpeedAtInit=false)
    {
        _maxAccumValue = maxAccumValue;
        _damagePercentRelateToHP = damagePercentRelateToHP;
        this.highLv = highLv;
        _boostEffectSpeedAtInit = boostEffectSpeedAtInit;

        _saveCurrentAccumValue = _damagePercentRelateToHP;
    }

    protected override void _Activate()
    {
        _enemyInstance.DisplayBossIcon(IconIndex.ICON005);

        // Takes x and z from the enemy's effect position but the height and rotation from the
        // shared EffectPos_T.
        particleEffectGO = (GameObject)Instantiate(Resources.Load("BossPoisonEffect"), new Vector3(_enemyInstance.effectPos.x, BriviriaParticleBank.instance.EffectPos_T.position.y, _enemyInstance.effectPos.z), Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles));

        particleEffectGO.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
        particleEffectGO.transform.Translate(0, 0, -0.3f);

        // Size factors are relative to 4: widthPortion 8 gives 2 and doubles the x scale,
        // heightPortion 2 gives 0.5 and halves y, and z is left unchanged.
        float whPortion = _enemyInstance.mData.widthPortion/4f;
        float hPortion = _enemyInstance.mData.heightPortion/4f;
        particleEffectGO.transform.localScale = new Vector3(particleEffectGO.transform.localScale.x*whPortion,particleEffectGO.transform.localScale.y*hPortion,particleEffectGO.transform.localScale.z);
        // The array starts with the root transform; its last element is treated separately as the
        // line system.
        particleArray = particleEffectGO.GetComponentsInChildren<Transform>();
        ParticleSystem line = particleArray[particleArray.Length-1].GetComponent<ParticleSystem>();

        foreach (Transform t in particleArray)
        {
            ParticleSystem ps = t.GetComponent<ParticleSystem>();

            if (ps != null)
            {
                // Every system except the line has its start size and speed scaled by the height
                // factor only.
                if (ps != line)
                {
                    ps.startSize *= hPortion;
                    ps.startSpeed *= hPortion;
                }
                else if (highLv && _enemyInstance.mData.widthPortion > 3.5f)
                {
                    // The line plays only for high-level poison on enemies wider than 3.5, for
                    // example widthPortion 4 with highLv set.
                    line.Play();
                }
            }
        }

        // _DeActivate uses the same guard, so it reads poisonStatus only when this method has set
        // it.
        if (_damagePercentRelateToHP <= 0) return;
        // Placed at the recover effect's x and y and 0.1 in front of the HP bar on z, then
        // parented to the bar.
        hpEffectGO = (GameObject)Instantiate(Resources.Load("BossPoisonHPEffect"), new Vector3(Labyrinth.instance.HPRecoverEffect.transform.position.x, Labyrinth.instance.HPRecoverEffect.transform.position.y, Labyrinth.newHPBarT.position.z - 0.1f), Quaternion.identity);
        hpEffectGO.transform.parent = Labyrinth.newHPBarT;
        if (_boostEffectSpeedAtInit)
        {
            CoroutineControl.instance.StartCoroutine(BoostPoisonEffectSpeed());
        }

        if (!PlayerData.HaveBadStatus(ePlayerBadStatus.POISON))
        {
            // The 999999 turn count leaves expiry to the enemy checks in
            // FunctionCalledEachEndRound.
            Labyrinth.instance.AddStatusBad(new PoisonAccumEAStatus(999999, ePlayerBadStatus.POISON, _enemyInstance, _damagePercentRelateToHP, _maxAccumValue, hpEffectGO), false);
        }
        else
        {
            ((PoisonAccumEAStatus)PlayerData.GetBadStatus(ePlayerBadStatus.POISON)).enemyInstance2 = _enemyInstance;
        }

        // Read back after either branch so this attribute holds the shared status; the cast throws
        // if the existing POISON status is of another class.
        poisonStatus = (PoisonAccumEAStatus)PlayerData.GetBadStatus(ePlayerBadStatus.POISON);
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Writes a single 0 slot; the accumulated value lives in the status, which saves itself.
        saveArray[saveArrayCounter++] = 0;
    }

    public override void Load(int[] saveArray)
    {

    }

    protected override void _DeActivate()
    {
        // particleArray is still null if _Activate never ran.
        if (particleArray != null)
        {
            // Starts at 1 to skip the root; each child must carry a ParticleSystem here, or Stop
            // is called on null.
            for (int i = 1; i < particleArray.Length; i++)
            {
                particleArray[i].GetComponent<ParticleSystem>().Stop();
            }
        }
        // Destroyed after 3 seconds so the stopped particles can finish.
        Destroy(particleEffectGO, 3);

        if (_damagePercentRelateToHP <= 0) return;

        // Clears whichever slot holds this enemy, checking the second slot first.
        if (poisonStatus.enemyInstance2 == _enemyInstance)
        {
            poisonStatus.enemyInstance2 = null;
        }
        else if (poisonStatus._enemyInstance == _enemyInstance)
        {
            poisonStatus._enemyInstance = null;
        }

        if (poisonStatus.enemyInstance2 == null && poisonStatus._enemyInstance == null)
        {
            // Once neither slot holds an enemy, the shared poison ends through
            // Labyrinth.DeActivateAllBadStatus.
            Labyrinth.DeActivateAllBadStatus();
        }
    }

    /// <summary>
    /// Started on CoroutineControl.instance; runs the first ParticleSystem under the HP effect at
    /// 20x speed for one CoroutineControl.wait1 yield, then at normal speed, and does nothing if
    /// there is no effect or system.
    /// </summary>
    IEnumerator BoostPoisonEffectSpeed()
    {
        ParticleSystem _ps = null;
        if (hpEffectGO != null)
        {
            _ps = hpEffectGO.GetComponentInChildren<ParticleSystem>();
        }

        if (_ps != null)
        {
            _ps.playbackSpeed = 20f;
            yield return CoroutineControl.wait1;
            _ps.playbackSpeed = 1f;
        }
    }
}

public class PoisonAccumEAStatus : PlayerStatus
{
    /// <summary>
    /// _enemyInstance is the only enemy whose attacks raise the value; enemyInstance2 only keeps
    /// the status from ending.
    /// </summary>
    public EnemyInstance _enemyInstance, enemyInstance2;

    float _damagePercent;
    GameObject hpEffectGO;
    Transform[] hpEffectArray;

    private readonly bool _needEnemyInstance;

    private float _maxAccumValue;

    /// <summary>
    /// Starts at one step, so the first enemy round already deals that step.
    /// </summary>
    private float _currentAccumedValue;

    public PoisonAccumEAStatus(int numOfTurn, ePlayerBadStatus id, EnemyInstance enemyInstance, float damagePercentRelateToHP,float maxAccumValue, GameObject hpEffectGO,bool needEnemyInstance=true)
    {
        _currentAccumedValue = damagePercentRelateToHP;

        _maxAccumValue = maxAccumValue;
        turnLeft = numOfTurn;
        this.id = id;
        _enemyInstance = enemyInstance;
        _damagePercent = damagePercentRelateToHP;
        this.hpEffectGO = hpEffectGO;
        hpEffectArray = hpEffectGO.GetComponentsInChildren<Transform>();
        // Index 0 is the root, so only the children are played.
        for (int i = 1; i < hpEffectArray.Length; i++)
        {
            hpEffectArray[i].GetComponent<ParticleSystem>().Play();
        }
        _needEnemyInstance = needEnemyInstance;
    }

    /// <summary>
    /// Reads fields in the order Save writes them after its leading 124; fractions come back from
    /// hundredths, so 0.125, saved as 12, loads as 0.12.
    /// </summary>
    public PoisonAccumEAStatus(int[] saveArray,ref int saveArrayCounter)
    {
        turnLeft = saveArray[saveArrayCounter++];
        id = (ePlayerBadStatus)saveArray[saveArrayCounter++];
        _currentAccumedValue = saveArray[saveArrayCounter++]/100f;
        _needEnemyInstance = saveArray[saveArrayCounter++] == 1 ? true : false;
        _maxAccumValue = saveArray[saveArrayCounter++] / 100f;


        _damagePercent = saveArray[saveArrayCounter++]/100f;
        // -1 leaves the primary enemy null; enemyInstance2 is not part of the saved data.
        int index = saveArray[saveArrayCounter++];
        if (index != -1)
        {
            _enemyInstance = Labyrinth.BattleZoneEnemy[index];
        }
        
        // The restored HP effect sits at the recover effect's position and is not parented to the
        // HP bar.
        hpEffectGO = (GameObject)Instantiate(Resources.Load("BossPoisonHPEffect"), Labyrinth.instance.HPRecoverEffect.transform.position, Quaternion.identity);
        hpEffectArray = hpEffectGO.GetComponentsInChildren<Transform>();
        for (int i = 1; i < hpEffectArray.Length; i++)
        {
            hpEffectArray[i].GetComponent<ParticleSystem>().Play();
        }
        // The load path activates itself, which subscribes to enemy attacks.
        Activate();
    }

    /// <summary>
    /// Handler for SkillInstance.separateEnemyAttackEvent; the ref parameters are left untouched.
    /// </summary>
    void SeparateEnemyAttackFunc(EnemyInstance enemyInstance, ref bool enemyStillPerformAttack, ref float additionalSeparateTimeAfterAttack, ref float overrideDamage, ref float additionalSeparateTimeBeforeAttack)
    {
        if (enemyInstance == _enemyInstance)
        {
            // With a step of 0.05 and a cap of 0.2 the value goes 0.05, 0.10, 0.15, 0.20 and then
            // stays at 0.20.
            _currentAccumedValue += _damagePercent;
            _currentAccumedValue = Mathf.Clamp(_currentAccumedValue, 0f, _maxAccumValue);

            // Saved right away so the grown value survives a reload.
            RestoreGameplay.SaveGame(false);
        }
    }

    public override void Activate()
    {
        grouping = new int[] { -1 };
        SkillInstance.separateEnemyAttackEvent += SeparateEnemyAttackFunc;
    }

    public override void DeActivate()
    {
        for (int i = 1; i < hpEffectArray.Length; i++)
        {
            hpEffectArray[i].GetComponent<ParticleSystem>().Stop();
        }
        Destroy(hpEffectGO, 2f);
        // Removing the handler stops further growth; Activate and DeActivate must pair, or the
        // handler is added more than once.
        SkillInstance.separateEnemyAttackEvent -= SeparateEnemyAttackFunc;
    }

    public override void FunctionCalledEachEnemyRound(ref float delayTime)
    {
        if(!EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.poison))
        {
            // The amount is negative: max HP 1000 with 0.15 accumulated passes -150. The hit is
            // skipped while poison attributes are blocked, but the game is still saved.
            Labyrinth.instance.MinusPlayerHP(PlayerData.mMaxHP * -_currentAccumedValue,false,false);
        }

        RestoreGameplay.SaveGame(false);
    }

    public override bool FunctionCalledEachEndRound()
    {
        // Without the enemy requirement the status never expires here, and its turns never
        // decrease.
        if(!_needEnemyInstance)return false;


        // Ends only when both enemy slots are empty, dead or dying; one live source keeps it
        // going.
        if (_enemyInstance == null || _enemyInstance.isDead || _enemyInstance.waitingToDie)
        {
            if (enemyInstance2 == null || enemyInstance2.isDead || enemyInstance2.waitingToDie)
            {
                DeActivate();
                return true;
            }
        }

        turnLeft--;
        if (turnLeft <= 0)
        {
            DeActivate();
            return true;
        }
        return false;
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // Type tag 124 leads the record, and the load constructor reads the fields that follow it.
        saveArray[saveArrayCounter++] = 124;
        saveArray[saveArrayCounter++] = turnLeft;
        saveArray[saveArrayCounter++] = id;
        // Stored in hundredths and truncated by the int cast.
        saveArray[saveArrayCounter++] = (int)(_currentAccumedValue * 100);
        saveArray[saveArrayCounter++] = _needEnemyInstance ? 1 : 0;
        saveArray[saveArrayCounter++] = (int)(_maxAccumValue * 100);

        saveArray[saveArrayCounter++] = (int)(_damagePercent * 100);
        if (_enemyInstance != null)
        {
            // monsterIndex is used on load as an index into Labyrinth.BattleZoneEnemy.
            saveArray[saveArrayCounter++] = _enemyInstance.mData.monsterIndex;
        }else
        {
            saveArray[saveArrayCounter++] = -1;
        }
    }
}
