/*
 * Applies a fixed poison from an enemy to the player. Activation resolves the damage fraction,
 * either as given or read from a FloatInterface at that moment, shows the scaled poison effect on
 * the enemy and an HP bar effect, and registers a PoisonEAStatus or joins an existing POISON
 * status as its second enemy. The status takes the same fraction of max HP every enemy round until
 * both enemy slots are empty. An optional turn count deactivates the attribute after that many
 * whole rounds in which the player moved, and the status saves its values only when built with
 * useRestore.
 */
using System.Collections;
using UnityEngine;

public class PoisonEA : NewEnemyAttribute
{
    private float _damagePercentRelateToHP;
    private GameObject particleEffectGO;
    private GameObject hpEffectGO;
    private Transform[] particleArray;
    private bool highLv;
    private PoisonEAStatus poisonStatus;
    private readonly bool _boostEffectSpeedAtInit;
    /// <summary>
    /// Whole-round limit; the default -1, or any value of 0 or less, means no limit.
    /// </summary>
    private readonly int _numOfTurns;
    /// <summary>
    /// Backed by an OBDEZA.MIntParam and read and written only through this property.
    /// </summary>
    protected int _turnLeft { get { return _e_turnLeft.Value; } set { _e_turnLeft.Value = value; } }
    private OBDEZA.MIntParam _e_turnLeft = new OBDEZA.MIntParam();

    /// <summary>
    /// When set, replaces _damagePercentRelateToHP with its Value at each activation.
    /// </summary>
    private readonly FloatInterface _overrideDamagePercentRelateToHP;
    private readonly bool _useRestore;

    public PoisonEA(float damagePercentRelateToHP, bool highLv, bool boostEffectSpeedAtInit = false,int numOfTurns=-1)
    {
        _damagePercentRelateToHP = damagePercentRelateToHP;
        this.highLv = highLv;
        _boostEffectSpeedAtInit = boostEffectSpeedAtInit;
        _numOfTurns = numOfTurns;

        _overrideDamagePercentRelateToHP = null;
    }

    /// <summary>
    /// _damagePercentRelateToHP stays 0 until _Activate reads the FloatInterface.
    /// </summary>
    public PoisonEA(FloatInterface overrideDamagePercentRelateToHP, bool highLv, bool boostEffectSpeedAtInit = false,int numOfTurns=-1,bool useRestore=false)
    {
        this.highLv = highLv;
        _boostEffectSpeedAtInit = boostEffectSpeedAtInit;
        _numOfTurns = numOfTurns;

        _overrideDamagePercentRelateToHP = overrideDamagePercentRelateToHP;
        _useRestore = useRestore;
    }

    protected override void _Activate()
    {
        if(_overrideDamagePercentRelateToHP != null)
        {
            // Activated with null before Value is read, so the value is fixed for this activation.
            _overrideDamagePercentRelateToHP.Activate(null);
            _damagePercentRelateToHP = _overrideDamagePercentRelateToHP.Value;
        }

        // Only exactly zero exits here. A negative value still shows the icon and the enemy
        // effect, but then stops at the check below, so no HP effect, status or turn limit is
        // created.
        if (_damagePercentRelateToHP == 0) return;

        _enemyInstance.DisplayBossIcon(IconIndex.ICON005);

        // Takes x and z from the enemy's effect position, and the height and rotation from the
        // shared EffectPos_T.
        particleEffectGO = (GameObject)Instantiate(Resources.Load("BossPoisonEffect"), new Vector3(_enemyInstance.effectPos.x, BriviriaParticleBank.instance.EffectPos_T.position.y, _enemyInstance.effectPos.z), Quaternion.Euler(BriviriaParticleBank.instance.EffectPos_T.eulerAngles));

        particleEffectGO.transform.parent = RestoreGameplay.skillEffectDestoryWhenDeactivateT;
        particleEffectGO.transform.Translate(0, 0, -0.3f);

        // Factors are relative to 4: heightPortion 6 gives 1.5 for the y scale, the start size and
        // the start speed.
        float whPortion = _enemyInstance.mData.widthPortion / 4f;
        float hPortion = _enemyInstance.mData.heightPortion / 4f;
        particleEffectGO.transform.localScale = new Vector3(particleEffectGO.transform.localScale.x * whPortion, particleEffectGO.transform.localScale.y * hPortion, particleEffectGO.transform.localScale.z);
        particleArray = particleEffectGO.GetComponentsInChildren<Transform>();
        // The last transform is the line system, played only for high-level poison on enemies
        // wider than 3.5.
        ParticleSystem line = particleArray[particleArray.Length - 1].GetComponent<ParticleSystem>();

        foreach (Transform t in particleArray)
        {
            ParticleSystem ps = t.GetComponent<ParticleSystem>();

            if (ps != null)
            {
                if (ps != line)
                {
                    ps.startSize *= hPortion;
                    ps.startSpeed *= hPortion;
                }
                else if(highLv && _enemyInstance.mData.widthPortion > 3.5f)
                {
                    line.Play();
                }
            }
        }

        if (_damagePercentRelateToHP <= 0) return;
        hpEffectGO = (GameObject)Instantiate(Resources.Load("BossPoisonHPEffect"), new Vector3(Labyrinth.instance.HPRecoverEffect.transform.position.x, Labyrinth.instance.HPRecoverEffect.transform.position.y, Labyrinth.newHPBarT.position.z - 0.1f), Quaternion.identity);
        hpEffectGO.transform.parent = Labyrinth.newHPBarT;
        if (_boostEffectSpeedAtInit)
        {
            CoroutineControl.instance.StartCoroutine(BoostPoisonEffectSpeed());
        }


        if (!PlayerData.HaveBadStatus(ePlayerBadStatus.POISON))
        {
            // The status gets 999999 turns and requires an enemy, and it saves its values only if
            // _useRestore is set.
            Labyrinth.instance.AddStatusBad(new PoisonEAStatus(999999, ePlayerBadStatus.POISON, _enemyInstance, _damagePercentRelateToHP, hpEffectGO,true,_useRestore),false);
        }
        else
        {
            ((PoisonEAStatus)PlayerData.GetBadStatus(ePlayerBadStatus.POISON)).enemyInstance2 = _enemyInstance;
        }

        // The cast throws if the existing POISON status is not a PoisonEAStatus.
        poisonStatus = (PoisonEAStatus)PlayerData.GetBadStatus(ePlayerBadStatus.POISON);

        // The turn limit starts only after a status has been created or joined.
        InitEventsForTurnLeft();
    }

    protected override void _DeActivate()
    {
        // Removes the countdown handler when a turn limit was set.
        DeActivateEventsForTurnLeft();
        if (particleArray != null)
        {
            for (int i = 1; i < particleArray.Length; i++)
            {
                // Each child is checked for a missing transform or ParticleSystem before it is
                // stopped.
                if(particleArray[i] != null && particleArray[i].GetComponent<ParticleSystem>() != null)particleArray[i].GetComponent<ParticleSystem>().Stop();
            }
        }
        Destroy(particleEffectGO,3);

        // Non-positive damage never created or joined a status, so poisonStatus is left alone.
        if (_damagePercentRelateToHP <= 0) return;

        // Clears whichever slot holds this enemy, second slot first; when both are empty, all bad
        // statuses are deactivated.
        if (poisonStatus.enemyInstance2 == _enemyInstance)
        {
            poisonStatus.enemyInstance2 = null;
        }
        else if(poisonStatus._enemyInstance==_enemyInstance)
        {
            poisonStatus._enemyInstance = null;
        }

        if(poisonStatus.enemyInstance2 == null && poisonStatus._enemyInstance == null)
        {
            Labyrinth.DeActivateAllBadStatus();
        }
    }

    /// <summary>
    /// Runs the HP effect's first ParticleSystem at 20x speed for one CoroutineControl.wait1 yield,
    /// then at normal speed.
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

    protected void InitEventsForTurnLeft()
    {
        // Only positive counts start the countdown; it is reset on each activation.
        if(_numOfTurns > 0)
        {
            _turnLeft = _numOfTurns;
            SkillInstance.endWholeRoundEvent += EndWholeRoundFuncForTurnLeft;
        }
    }

    protected void DeActivateEventsForTurnLeft()
    {
        if (_numOfTurns > 0)
        {
            SkillInstance.endWholeRoundEvent -= EndWholeRoundFuncForTurnLeft;
        }
    }

    protected void EndWholeRoundFuncForTurnLeft()
    {
        // Only rounds in which the player moved count, so with 3 turns the attribute deactivates
        // at the end of the third such round.
        if (Puzzle.protectedData.haveMoved)
        {
            _turnLeft--;
            if (_turnLeft <= 0)
            {
                DeActivate();
            }
        }
    }

    public override void Save(int[] saveArray, ref int saveArrayCounter)
    {
        // A single 0 slot; the countdown is not stored.
        saveArray[saveArrayCounter++] =0;
    }

    public override void Load(int[] saveArray)
    {

    }
}

public class PoisonEAStatus : PlayerStatus
{
    /// <summary>
    /// _enemyInstance is the enemy that created the status, and enemyInstance2 a later PoisonEA
    /// that joined it; either one keeps it alive.
    /// </summary>
    public EnemyInstance _enemyInstance, enemyInstance2;

    float _damagePercent;
    /// <summary>
    /// Damage in truncated hundredths for saving: 0.075 becomes 7 and reloads as 0.07, while the
    /// live value stays 0.075.
    /// </summary>
    int _damgePercentSave;
    GameObject hpEffectGO;
    Transform[] hpEffectArray;

    private readonly bool _needEnemyInstance;

    private readonly bool _useRestore;

    public PoisonEAStatus(int numOfTurn, ePlayerBadStatus id, EnemyInstance enemyInstance, float damagePercentRelateToHP, GameObject hpEffectGO,bool needEnemyInstance=true,bool useRestore=false)
    {
        turnLeft = numOfTurn;
        this.id = id;
        _enemyInstance = enemyInstance;
        _damagePercent = damagePercentRelateToHP;
        _damgePercentSave = (int)(damagePercentRelateToHP * 100);
        this.hpEffectGO = hpEffectGO;
        hpEffectArray = hpEffectGO.GetComponentsInChildren<Transform>();
        for (int i = 1; i < hpEffectArray.Length; i++)
        {
            hpEffectArray[i].GetComponent<ParticleSystem>().Play();
        }
        _needEnemyInstance = needEnemyInstance;


        _useRestore = useRestore;
    }

    public PoisonEAStatus(int[] saveArray, ref int saveArrayCounter)
    {
        turnLeft = saveArray[saveArrayCounter++];
        // -100 marks a status saved without useRestore; it is rebuilt inert, with id NONE, zero
        // damage and a hidden effect.
        if (turnLeft != -100)
        {
            id = (ePlayerBadStatus)saveArray[saveArrayCounter++];
            _damgePercentSave = saveArray[saveArrayCounter++];
            _damagePercent = _damgePercentSave/100f;
            _needEnemyInstance = saveArray[saveArrayCounter++] == 1 ? true : false;
            _useRestore = saveArray[saveArrayCounter++] == 1 ? true : false;

            hpEffectGO = (GameObject)Instantiate(Resources.Load("BossPoisonHPEffect"), Labyrinth.instance.HPRecoverEffect.transform.position, Quaternion.identity);
            hpEffectArray = hpEffectGO.GetComponentsInChildren<Transform>();
            for (int i = 1; i < hpEffectArray.Length; i++)
            {
                hpEffectArray[i].GetComponent<ParticleSystem>().Play();
            }
        }
        else
        {
            id = ePlayerBadStatus.NONE;

            _damgePercentSave = 0;
            _damagePercent = 0;

            _needEnemyInstance = true;
            // With the enemy requirement on and both slots null, the first
            // FunctionCalledEachEndRound deactivates it and returns true.
            _enemyInstance = null;

            hpEffectGO = (GameObject)Instantiate(Resources.Load("BossPoisonHPEffect"), Labyrinth.instance.HPRecoverEffect.transform.position, Quaternion.identity);
            hpEffectArray = hpEffectGO.GetComponentsInChildren<Transform>();
            hpEffectGO.SetActive(false);
        }

    }

    public override void Activate()
    {
        // No event is subscribed; damage comes only from FunctionCalledEachEnemyRound.
        grouping = new int[] { -1 };
    }

    public override void DeActivate()
    {
        for (int i = 1; i < hpEffectArray.Length; i++)
        {
            hpEffectArray[i].GetComponent<ParticleSystem>().Stop();
        }
        Destroy(hpEffectGO, 2f);
    }

    public override void FunctionCalledEachEnemyRound(ref float delayTime)
    {
        if(!EnemyAttribute.HaveBlockedThisType(EnemyAttributeType.poison))
        {
            // Deals a fixed amount each enemy round: 0.05 with max HP 2000 passes -100, with no
            // clamp and no save here.
            Labyrinth.instance.MinusPlayerHP(PlayerData.mMaxHP * -_damagePercent,false,false);
        }
    }

    public override bool FunctionCalledEachEndRound()
    {
        // Without the enemy requirement the status never expires here, and its turns never
        // decrease.
        if(!_needEnemyInstance)return false;


        // Ends only when both enemy slots are empty, dead or dying.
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
        // Type tag 12, followed either by five fields that the load constructor reads back in
        // order, or by -100 alone.
        saveArray[saveArrayCounter++] =12;
        if (_useRestore)
        {
            saveArray[saveArrayCounter++] = turnLeft;
            saveArray[saveArrayCounter++] = id;
            saveArray[saveArrayCounter++] = _damgePercentSave;
            saveArray[saveArrayCounter++] = _needEnemyInstance ? 1 : 0;
            saveArray[saveArrayCounter++] = _useRestore ? 1 : 0;
        }
        else
        {
            saveArray[saveArrayCounter++] = -100;
        }
    }
}
