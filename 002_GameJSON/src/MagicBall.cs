/*
 * Moves one projectile along keyframed paths and applies its effect when it arrives. Each Init
 * method places the object, stores power and targets, sets aimFlyingTime and builds per-axis
 * curves through AniLib.Position_AniCurve. The CreateEnd call on those curves names the End
 * handler to run when the flight ends. The End handlers report a hit to Labyrinth.instance, heal,
 * charge a monster or run theFunction. They then return the object to the BriviriaParticleBank
 * trail pool picked by mElement, either at once or after a short coroutine delay.
 */
using System.Collections;
using UnityEngine;


public class MagicBall : MonoBehaviour
{
    #region Variables
    public EnemyInstance attackingEnemy;
    /// <summary>
    /// Index of the trail pool this object is released to. No Init method sets it, so it has to be
    /// set beforehand to match the pool the object came from.
    /// </summary>
    public int mElement = 1;
    public bool canZero;
    public bool considerDefence;
    public bool ignoreElement;
    /// <summary>
    /// Called with theValuePassedToEndFunction as its argument. It runs from
    /// EndDamage1ExceptRecoverBossAttack, and from EndAttackBy for boss skulls, and is skipped when
    /// null.
    /// </summary>
    public VoidDelegateObj theFunction;
    public object theValuePassedToEndFunction;
    public int _attackType;
    public EnemyInstance aimEnemy;
    public PlayerMonsterInstance aimMonster;
    public PlayerMonsterInstance fromMonster;

    /// <summary>
    /// Backing store for mPower; it holds -1 until an Init method sets the power.
    /// </summary>
    public OBDEZA.MFloatParam _mPower = new OBDEZA.MFloatParam(-1);
    protected Transform mT;
    /// <summary>
    /// Set by InitForUnDeadBoss. When true, EndAttackBy runs theFunction instead of reporting a
    /// player hit.
    /// </summary>
    private bool _bossSkull;
    public bool considerAIAfterHitEnemy;
    /// <summary>
    /// Flight length in seconds. Every Init method except InitGeneric overwrites it and builds its
    /// curves from it.
    /// </summary>
    public float aimFlyingTime = 1.6f;
    private GameObject effect;//the renderer.
    private Vector3 endPos;
    /// <summary>
    /// In InitAttackPlayer, 2 forces the right-hand arc. 1 only matters when startPos.x sits
    /// exactly at the screen centre.
    /// </summary>
    public int leftOrRight;
    /// <summary>
    /// Added to InitAttackPlayer's 0.3 s flight, so set it before that call.
    /// </summary>
    public float bonusTime = 0;

    public TrailRenderer trailRenderer;

    private bool laserEnd;
    private float laserwidth;

    #endregion

    #region Properties

    public float mPower
    {
        get
        {
            return _mPower.Value;
        }
        set
        {
            _mPower.Value = value;
        }
    }

    #endregion
    #region Methods
    /// <summary>
    /// Sends a ball from one enemy position to another in 0.6 s, bulging out toward the nearer
    /// screen edge, and calls EndEnemyAttackEnemy on arrival.
    /// </summary>
    public MagicBall InitEnemyAttackEnemy(Vector3 aimPos, Vector3 startPos, float power, int element, EnemyInstance aimEnemy, PlayerMonsterInstance fromMonster = null, bool considerDefence = true, bool canZero = false, bool ignoreElement = false, int attackType = 8)
    {
        _attackType = attackType;
        this.canZero = canZero;
        this.considerDefence = considerDefence;
        this.ignoreElement = ignoreElement;
        mT = transform;
        this.aimEnemy = aimEnemy;
        this.fromMonster = fromMonster;
        mPower = power;
        Vector3 posToUse = startPos;
        posToUse.z = -5;

        mT.position = posToUse;

        Vector3 offsetVector;

        // considerAIAfterHitEnemy is turned on only by this initializer.
        considerAIAfterHitEnemy = true;
        aimFlyingTime = 0.6f;

        // On the right half, the x path bulges right at mid-flight by a sixth of the gap to the
        // right edge. Start x 4 with the right edge at 10 gives x 5 at 0.3 s, then aimPos.x at 0.6
        // s.
        if (startPos.x > GUILibObject.width / 2)
        {
            offsetVector = new Vector3((GUILibObject.right - startPos.x) / 6, 0, 0);
            // The y path first swings away from the target by 30% of the vertical distance and
            // holds there. Start y 0 with aim y 5 gives -1.5 at 0.2 s and at 0.4 s, then 5 at 0.6
            // s. The z path ends only 0.0000001 below its start.
            AniLib.Position_AniCurve(//pos in 2d camera.
                                mT,
                                new Keyframe[]
                                {
                                    new Keyframe(0f, startPos.x, 0f, 0f),
                                    new Keyframe(aimFlyingTime / 2, startPos.x + offsetVector.x, 10, 10),
                                    new Keyframe(aimFlyingTime, aimPos.x)
                                },
                                new Keyframe[]
                                {
                                    new Keyframe(0f, startPos.y),
                                    new Keyframe(aimFlyingTime / 3f, startPos.y + ((aimPos.y - startPos.y) * -0.3f), 10, 10),
                                    new Keyframe(aimFlyingTime * 2 / 3f, startPos.y + ((aimPos.y - startPos.y) * -0.3f), -10, -10),
                                    new Keyframe(aimFlyingTime, aimPos.y)
                                },
                                new Keyframe[]
                                    { new Keyframe(0f, startPos.z), new Keyframe(aimFlyingTime, startPos.z-0.0000001f) })

                                .CreateEnd(aimFlyingTime, AniEndAction.DESTROY_GAMEOBJECT, EndEnemyAttackEnemy);
        }
        else
        {
            // Mirror of the right-half path: the bulge goes left, by a sixth of the distance to
            // the left edge.
            offsetVector = new Vector3((startPos.x - GUILibObject.left) / 6, 0, 0);
            AniLib.Position_AniCurve(//pos in 2d camera.
                                mT,
                                new Keyframe[]
                                {
                                    new Keyframe(0f, startPos.x, 0f, 0f),
                                    new Keyframe(aimFlyingTime / 2, startPos.x - offsetVector.x, -10, -10),
                                    new Keyframe(aimFlyingTime, aimPos.x)
                                },
                                new Keyframe[]
                                {
                                    new Keyframe(0f, startPos.y),
                                    new Keyframe(aimFlyingTime / 3f, startPos.y + ((aimPos.y - startPos.y) * -0.3f), 10, 10),
                                    new Keyframe(aimFlyingTime * 2 / 3f, startPos.y + ((aimPos.y - startPos.y) * -0.3f), -10, -10),
                                    new Keyframe(aimFlyingTime, aimPos.y)
                                },
                                new Keyframe[]
                                    { new Keyframe(0f, startPos.z), new Keyframe(aimFlyingTime, startPos.z-0.0000001f) })

                                .CreateEnd(aimFlyingTime, AniEndAction.DESTROY_GAMEOBJECT, EndEnemyAttackEnemy);
        }
        return null;
    }

    /// <summary>
    /// Sends a 0.25 s shot from a player monster to an enemy; EndPlayerAttackEnemy reports the hit
    /// on arrival.
    /// </summary>
    public MagicBall InitPlayerAttackEnemy(Vector3 aimPos, Vector3 startPos, float power, int element, EnemyInstance aimEnemy, PlayerMonsterInstance fromMonster, bool considerDefence = true, bool canZero = false, bool ignoreElement = false, int attackType = 8)
    {
        _attackType = attackType;
        this.canZero = canZero;
        this.considerDefence = considerDefence;
        this.ignoreElement = ignoreElement;
        mT = transform;
        this.aimEnemy = aimEnemy;
        this.fromMonster = fromMonster;
        mPower = power;

        Vector3 posToUse = startPos;
        posToUse.z = -5;

        mT.position = posToUse;

        aimFlyingTime = 0.25f;

        // y passes aimPos.y + 0.1875 at three quarters of the flight, so the ball comes down onto
        // the target from just above. z moves from -5 (set just above) to -10.
        AniLib.Position_AniCurve(//pos in 2d camera.
                    mT,
                    new Keyframe[]
                                {
                                    new Keyframe(0f, startPos.x,0,0),
                                    new Keyframe(aimFlyingTime, aimPos.x,0,0)
                                },
                                new Keyframe[]
                                {
                                    new Keyframe(0f, startPos.y),
                                    new Keyframe(aimFlyingTime * 0.75f, aimPos.y + (aimFlyingTime * 0.75f)),
                                    new Keyframe(aimFlyingTime, aimPos.y)
                                },
                                new Keyframe[]
                                    { new Keyframe(0f, transform.position.z), new Keyframe(aimFlyingTime, transform.position.z - 5) })

                     .CreateEnd(aimFlyingTime, AniEndAction.DESTROY_GAMEOBJECT, EndPlayerAttackEnemy);
        mT.LookAt(GUILibObject.cameraPos);
        return this;
    }


    /// <summary>
    /// Flies a heart toward aimPos in 0.4 s. On arrival, EndHealPlayer heals by mPower.
    /// </summary>
    public MagicBall InitEatHeart(Vector3 aimPos, Vector3 startPos, float healPower)
    {
        mT = transform;

        Vector3 posToUse = startPos;
        posToUse.z = -5;

        mT.position = posToUse;
        mPower = healPower;

        aimFlyingTime = 0.4f;

        // Same shape as InitPlayerAttackEnemy: y comes onto aimPos from 0.3 above at 0.3 s, and z
        // goes from -5 to -10.
        AniLib.Position_AniCurve(//pos in 2d camera.
                            mT,
                            new Keyframe[]
                                {
                                    new Keyframe(0f, startPos.x,0,0),
                                    new Keyframe(aimFlyingTime, aimPos.x,0,0)
                                },
                                new Keyframe[]
                                {
                                    new Keyframe(0f, startPos.y),
                                    new Keyframe(aimFlyingTime * 0.75f, aimPos.y + (aimFlyingTime * 0.75f)),
                                    new Keyframe(aimFlyingTime, aimPos.y)
                                },
                                new Keyframe[]
                                    { new Keyframe(0f, transform.position.z), new Keyframe(aimFlyingTime, transform.position.z - 5) })

                             .CreateEnd(aimFlyingTime, AniEndAction.DESTROY_GAMEOBJECT,EndHealPlayer);
        mT.LookAt(GUILibObject.cameraPos);
        return this;
    }

    /// <summary>
    /// Flies to a player monster in 0.4 s. On arrival, EndChargePlayerMonster adds mPower to
    /// aimMonster through GainPower.
    /// </summary>
    public MagicBall InitChargePlayer(Vector3 aimPos, Vector3 startPos, float power, PlayerMonsterInstance aimMonster)
    {
        mT = transform;
        this.aimMonster = aimMonster;

        Vector3 posToUse = startPos;
        posToUse.z = -5;

        mT.position = posToUse;
        mPower = power;

        aimFlyingTime = 0.4f;

        AniLib.Position_AniCurve(//pos in 2d camera.
                            mT,
                            new Keyframe[]
                                {
                                    new Keyframe(0f, startPos.x,0,0),
                                    new Keyframe(aimFlyingTime, aimPos.x,0,0)
                                },
                                new Keyframe[]
                                {
                                    new Keyframe(0f, startPos.y),
                                    new Keyframe(aimFlyingTime * 0.75f, aimPos.y + (aimFlyingTime * 0.75f)),
                                    new Keyframe(aimFlyingTime, aimPos.y)
                                },
                                new Keyframe[]
                                    { new Keyframe(0f, transform.position.z), new Keyframe(aimFlyingTime, transform.position.z - 5) })
                    .CreateEnd(aimFlyingTime, AniEndAction.DESTROY_GAMEOBJECT, EndChargePlayerMonster);

        mT.LookAt(GUILibObject.cameraPos);
        return this;
    }

    /// <summary>
    /// Enemy attack on the player, lasting 0.3 s plus bonusTime. It bulges toward the nearer edge
    /// at a third of the flight and dips once in y. The start depth is kept, and z ends 5 lower. A
    /// fake ball only plays the flight and is then released without a hit.
    /// </summary>
    public MagicBall InitAttackPlayer(Vector3 aimPos, Vector3 startPos, float power, int element, EnemyInstance enemyInstance, bool isFake = false)
    {
        mT = transform;
        attackingEnemy = enemyInstance;
        mPower = power;

        mT.position = startPos;

        aimFlyingTime = 0.3f + bonusTime;

        float offset;

        VoidDelegateT endFunc;

        if (isFake)
            endFunc = DestroyMagicBall;
        else
            endFunc = EndAttackBy;

        // Example: start x 8 with the right edge at 11 gives an offset of 0.5, so x is 8.5 at a
        // third of the flight.
        if (startPos.x > GUILibObject.width / 2 || leftOrRight == 2)
        {
            offset = (GUILibObject.right - startPos.x) / 6;
            AniLib.Position_AniCurve(//pos in 2d camera.
                        mT,
                        new Keyframe[]
                                {
                                    new Keyframe(0f, startPos.x, 0f, 0f),
                                    new Keyframe(aimFlyingTime / 3, startPos.x+offset, 10, 10),
                                    new Keyframe(aimFlyingTime, aimPos.x)
                                },
                                new Keyframe[]
                                {
                                    new Keyframe(0f, startPos.y),
                                    new Keyframe(aimFlyingTime / 3f, startPos.y + ((aimPos.y - startPos.y)* -0.3f)),
                                    new Keyframe(aimFlyingTime, aimPos.y)
                                },
                                new Keyframe[]
                                    { new Keyframe(0f, startPos.z), new Keyframe(aimFlyingTime, startPos.z-5) })
                     .CreateEnd(aimFlyingTime, AniEndAction.DESTROY_GAMEOBJECT, endFunc);
        }
        else if (startPos.x < GUILibObject.width / 2 || leftOrRight == 1)
        {
            offset = (startPos.x - GUILibObject.left) / 6;
            AniLib.Position_AniCurve(//pos in 2d camera.
                        mT,
                        new Keyframe[]
                                {
                                    new Keyframe(0f, startPos.x, 0f, 0f),
                                    new Keyframe(aimFlyingTime / 3, startPos.x-offset, -10, -10),
                                    new Keyframe(aimFlyingTime, aimPos.x)
                                },
                                new Keyframe[]
                                {
                                    new Keyframe(0f, startPos.y),
                                    new Keyframe(aimFlyingTime / 3f, startPos.y + ((aimPos.y - startPos.y)* -0.3f)),
                                    new Keyframe(aimFlyingTime, aimPos.y)
                                },
                                new Keyframe[]
                                    { new Keyframe(0f, startPos.z), new Keyframe(aimFlyingTime, startPos.z-5) })
                     .CreateEnd(aimFlyingTime, AniEndAction.DESTROY_GAMEOBJECT, endFunc);
        }
        return this;
    }

    /// <summary>
    /// Boss flight of the given length. The end handler fires 0.2 s after the ball reaches aimPos,
    /// so the ball rests there first. The attack flag is stored in _bossSkull for EndAttackBy.
    /// </summary>
    public MagicBall InitForUnDeadBoss(Vector3 aimPos, Vector3 startPos, float time, bool attack, int forUnDeathBoss)
    {
        mT = transform;
        transform.position = startPos;
        aimFlyingTime = time;
        _bossSkull = attack;

        AniLib.Position_AniCurve(//pos in 2d camera.
                            mT,
                            new Keyframe[]
                                {
                                    new Keyframe(0f, startPos.x,0,0),
                                    new Keyframe(aimFlyingTime, aimPos.x,0,0)
                                },
                                new Keyframe[]
                                {
                                    new Keyframe(0f, startPos.y),
                                    new Keyframe(aimFlyingTime * 0.75f, aimPos.y + (aimFlyingTime * 0.75f)),
                                    new Keyframe(aimFlyingTime, aimPos.y)
                                },
                                new Keyframe[]
                                    { new Keyframe(0f, transform.position.z), new Keyframe(aimFlyingTime, transform.position.z - 5) })

                             .CreateEnd(aimFlyingTime + 0.2f, AniEndAction.DESTROY_GAMEOBJECT, EndDamage1ExceptRecoverBossAttack);

        mT.LookAt(GUILibObject.cameraPos);
        return this;
    }

    /// <summary>
    /// Does not set the position directly; the curves start at startPos. The flight is fixed at 0.6
    /// s. Its end runs EndDamage1ExceptRecoverBossAttack, so theFunction decides the outcome rather
    /// than HealPlayer.
    /// </summary>
    public MagicBall InitEatHeart(Vector3 aimPos, Vector3 startPos, float healPower, float time)
    {
        mT = transform;

        mPower = healPower;

        aimFlyingTime = 0.6f;

        AniLib.Position_AniCurve(//pos in 2d camera.
                                mT,
                                new Keyframe[]
                                    {
                                    new Keyframe(0f, startPos.x,0,0),
                                    new Keyframe(aimFlyingTime, aimPos.x,0,0)
                                    },
                                new Keyframe[]
                                {
                                    new Keyframe(0f, startPos.y),
                                    new Keyframe(aimFlyingTime * 0.75f, aimPos.y + (aimFlyingTime * 0.75f)),
                                    new Keyframe(aimFlyingTime, aimPos.y)
                                },
                                new Keyframe[]
                                    { new Keyframe(0f, transform.position.z), new Keyframe(aimFlyingTime, transform.position.z - 5) })
                                 .CreateEnd(aimFlyingTime, AniEndAction.DESTROY_GAMEOBJECT, EndDamage1ExceptRecoverBossAttack);

        return this;
    }

    public MagicBall FromEnemyToPlayerStatus(Vector3 aimPos, EnemyInstance enemyInstance, float time)
    {
        // tweenMag 0.8 puts y 80% of the way there by mid-travel. Start y 0 with aim y 10 gives y
        // 8 at 0.2 + time/2.
        float tweenMag = 0.8f;
        Vector3 startPos = GUILib.cameraPosToGUICameraPos(enemyInstance.GetFace().position);

        mT = transform;
        mT.position = startPos;
        aimFlyingTime = time;
        float offset;
        // After a 0.2 s hold at the enemy's face, x kicks right by a sixth of the gap to the right
        // edge within time/12. The curves name no end handler.
        offset = (GUILibObject.right - startPos.x) / 6;

        AniLib.Position_AniCurve(//pos in 2d camera.
                                    mT,
                                    new Keyframe[]
                                        {
                                    new Keyframe(0f, startPos.x, 0, 0),
                                    new Keyframe(0.2f, startPos.x, 0, 0),
                                    new Keyframe(0.2f+aimFlyingTime / 12, startPos.x + offset),
                                    new Keyframe(0.2f + aimFlyingTime, aimPos.x)
                                        },
                                    new Keyframe[]
                                    {
                                    new Keyframe(0f, startPos.y,0,0),
                                    new Keyframe(0.2f, startPos.y,0,0),
                                    new Keyframe(0.2f + aimFlyingTime / 2, startPos.y + ((aimPos.y - startPos.y) * tweenMag)), // count as similar, tween to 75%
                                    new Keyframe(0.2f + aimFlyingTime, aimPos.y)
                                    },
                                    new Keyframe[]
                                        { new Keyframe(0f, startPos.z,0,0),
                                        new Keyframe(0.2f, startPos.z ,0, 0),
                                        new Keyframe(0.2f+aimFlyingTime, startPos.z-5) })
                             .CreateEnd(aimFlyingTime + 0.2f, AniEndAction.DESTROY_GAMEOBJECT);
        return this;
    }

    /// <summary>
    /// Generic flight from startPos to aimPos in time seconds, depth included. On arrival the ball
    /// is queued for release, then funcCallWhenHit runs.
    /// </summary>
    public MagicBall InitGeneric(Vector3 startPos, Vector3 aimPos, float time, VoidDelegate funcCallWhenHit)
    {
        mT = transform;
        mT.position = startPos;
        Debug.Log(startPos + " " + aimPos);

        AniLib.Position_AniCurve(//pos in 2d camera.
                                mT,
                                new Keyframe[]
                                    {
                                    new Keyframe(0f, startPos.x, 0, 5),
                                    new Keyframe(time, aimPos.x,-5,0)},
                                new Keyframe[]
                                {
                                    new Keyframe(0f, startPos.y,0,0),
                                    new Keyframe(time, aimPos.y)
                                    },
                                new Keyframe[]
                                    { new Keyframe(0f, startPos.z ,0, 0),
                                        new Keyframe(time,aimPos.z) })
                             .CreateEnd(time, AniEndAction.DESTROY_GAMEOBJECT,
                                                            newt =>
                                                            {
                                                                // DestroyMagicBall only starts a 0.3 s delayed
                                                                // release, so funcCallWhenHit runs while the ball is
                                                                // still in place.
                                                                DestroyMagicBall(newt);
                                                                funcCallWhenHit();
                                                            });
        return this;
    }

    /// <summary>
    /// Waits the given time, 0.3 to 0.5 s depending on the handler, then returns the object to the
    /// mElement trail pool.
    /// </summary>
    IEnumerator delayReleaseObject(float time)
    {
        yield return new WaitForSeconds(time);
        BriviriaParticleBank.instance.trailPoolArray[mElement].ReleaseObject(gameObject);
    }

    /// <summary>
    /// Returns the object to its pool at once, without the coroutine delay.
    /// </summary>
    void ReleaseObject()
    {
        BriviriaParticleBank.instance.trailPoolArray[mElement].ReleaseObject(gameObject);
    }

    //one type of boss skill, do 1 damage, recover mana for player
    void EndDamage1ExceptRecoverBossAttack(Transform t)
    {
        // theFunction is optional; with none set, the ball is only released.
        if (theFunction != null)
            theFunction(theValuePassedToEndFunction);
        ReleaseObject();
    }

    void EndChargePlayerMonster(Transform t)
    {
        // mPower and aimMonster both come from InitChargePlayer.
        aimMonster.GainPower(mPower);
        StartCoroutine(delayReleaseObject(0.3f));
    }

    void EndHealPlayer(Transform t)
    {
        // The heal is mPower truncated to an int, so 7.9 heals 7.
        Labyrinth.instance.HealPlayer((int)mPower, false);

        // The recover effect spawns at the ball's position and is destroyed after 0.45 s, just
        // before the ball's own release at 0.5 s.
        Destroy(Instantiate(BriviriaParticleBank.instance.HitEffectForRecover, transform.position, Quaternion.identity), 0.45f);

        StartCoroutine(delayReleaseObject(0.5f));
    }

    protected void EndAttackBy(Transform t)
    {
        if (!_bossSkull)//standard enemy attack player
            Labyrinth.instance.MagicBallHitOnPlayer(this);
        else //boss skull attack on player
        {
            if (theFunction != null)
                theFunction(theValuePassedToEndFunction);
        }

        // mT is set by each Init method, so the 0.4 s delayed release runs after any of them.
        if (mT != null)
            StartCoroutine(delayReleaseObject(0.4f));
    }

    //when Millea's ball attack enem
    protected void EndEnemyAttackEnemy(Transform t)
    {
        //destory and do damage
        Labyrinth.instance.MagicBallHitEnemyAttackEnemy(this);

        // The ball is released right after the hit is reported, with no delay.
        ReleaseObject();
    }

    //when monster's ball attack enem
    protected void EndPlayerAttackEnemy(Transform t)
    {
        //destory and do damage

        Labyrinth.instance.MagicBallHit(this);

        if (mT != null)
            ReleaseObject();

    }

    void DestroyMagicBall(Transform t)
    {
        // Used by fake attacks and by InitGeneric. It applies no effect, only a 0.3 s delayed
        // release.
        StartCoroutine(delayReleaseObject(0.3f));
    }
    #endregion

}
