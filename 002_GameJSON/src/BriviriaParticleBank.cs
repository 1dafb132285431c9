/*
 * Holds the scene's shared effect prefabs and one trail pool per element, reachable through the
 * static instance that Awake sets. Start builds seven pools and lines them up in trailPoolArray in
 * the same order as demoBallEffect, so one element number indexes both arrays. GetMagicBall draws
 * balls from these pools, so it needs Start to have run first.
 */
using UnityEngine;
using OBDEZA;

public class BriviriaParticleBank : MonoBehaviour
{

	public GameObject missTextEffextGO;
	public GameObject physicEffect_go;
	public GameObject Money_PS;
	public GameObject Money_PS2;

	public GameObject EleBAll_GO;
	public GameObject ApperBossEffect_Prefab;
	public GameObject ApperBossEffect2_Prefab;
	public GameObject Treasure_Prefab;
	public GameObject ChangeEle_Prefab;
	public GameObject ComboEffect_PS2;
	public static BriviriaParticleBank instance;
	public Transform EffectPos_T;
	public GameObject comboRing_GO;
	public GameObject HitEffectForPlayer;
	public GameObject HitEffectForRecover;
	public GameObject DropItem;
	public GameObject killerFlash;
	public ParticleSystem fireStatic_PS;

	public GameObject[] demoBallEffect;

	public GameObject[] smallEffects;
	public GameObject[] effects2;
	public GameObject[] middleEffects;
	public GameObject[] concentrateEffect;

	public OBDEZA.MGameObjectPool waterTrailPool,fireTrailPool,gressTrailPool,lightTrailPool,darkTrailPool,heartTrailPool,noneTrailPool;
    public bool[] InitInGroundSmallEffect;
    public bool[] InitInGroundMiddleEffect;
    public MGameObjectPool[] trailPoolArray ;

	void Awake()
	{
		instance = this;
	}
	
	void Start ()
	{
        // This reads Labyrinth.instance, so that object must already be set up when this Start
        // runs.
        EffectPos_T = Labyrinth.instance.effect_T;

        SetTrailPool( ref waterTrailPool , demoBallEffect[1] );
        SetTrailPool( ref fireTrailPool , demoBallEffect[2] );
        SetTrailPool( ref gressTrailPool , demoBallEffect[3] );
        SetTrailPool( ref lightTrailPool , demoBallEffect[4] );
        SetTrailPool( ref darkTrailPool , demoBallEffect[5] );
        SetTrailPool( ref heartTrailPool , demoBallEffect[6] );
        SetTrailPool( ref noneTrailPool , demoBallEffect[0] );
        // Element 0 maps to the none pool and 6 to the heart pool, so demoBallEffect needs at
        // least seven entries; for example, element 2 uses fireTrailPool, built from
        // demoBallEffect[2].
        trailPoolArray = new OBDEZA.MGameObjectPool[] { noneTrailPool, waterTrailPool, fireTrailPool, gressTrailPool, lightTrailPool, darkTrailPool, heartTrailPool };

    }

	public void SetTrailPool( ref MGameObjectPool pool , GameObject prefab )
	{
		// The ref parameter lets Start assign each new pool straight into its own field.
		pool = new OBDEZA.MGameObjectPool( 18 , prefab , this.transform );
		pool.autoResize       = true;
		pool.autoResizeFactor = 1.5f;
	}

	public MagicBall GetMagicBall( int element )
	{
		GameObject go = trailPoolArray[element].AcquireObject();
		// Clearing the parent puts the ball at the scene root, so it moves independently of this
		// object.
		go.transform.parent = null;
		go.SetActive( true );
		MagicBall ball = go.GetComponent<MagicBall>();
		// The TrailRenderer is looked up only the first time and then stays cached on the ball.
		if( ball.trailRenderer == null )
			ball.trailRenderer = go.GetComponent<TrailRenderer>();
		ball.mElement       = element;
		return ball;
	}

    private void OnDestroy()
    {
        // trailPoolArray is set only in Start, so it is null if this object is destroyed before
        // Start runs.
        if( trailPoolArray == null )
        {
            return;
        }
        for (int i = 1; i < trailPoolArray.Length; i++)
        {
            trailPoolArray[i].CleanUp();
        }
    }
}
