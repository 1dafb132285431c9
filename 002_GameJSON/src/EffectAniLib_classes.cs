/*
 * One-off UI and scene effects, mostly built on AnimateEffect: an accelerating move that stops at
 * a target, an element-change pop, floating damage text, a vibration, and several per-letter text
 * animations made from GUILib text objects. Each is added to a GameObject and driven by its own
 * Update or by coroutines that Init starts. The letter types create one text object per character
 * and hide its renderer, then reveal each one after time·i/length. For example, five letters over
 * 1 s appear every 0.2 s. Several Init methods set GUILibObject.currentGUILayer to -1 before they
 * create text.
 */
using UnityEngine;
using System.Collections;


public class Animate_TransformTarget : AnimateEffect
{
	public Transform myT;
	private void Awake()
	{
		myT = transform;
		enabled = false;
	}
	
	public Vector3 acceleration;
	public Vector3 targetPos;
	public Vector3 oriPos;
	public Vector3 velocity;
	/// <summary>
	/// velocity is not reset, so motion starts from whatever velocity the component already holds.
	/// </summary>
	public Animate_TransformTarget Init(Vector3 acceleration, Vector3 targetPos, float timeUntilDestroy = -1, AniEndAction AniEndAction = AniEndAction.destroyScript, VoidDelegateT functionCalledWhenFinish = null)
	{
		if(myT == null)
			myT = transform;
		enabled = true;
		this.targetPos = targetPos;
		oriPos = myT.position;
		this.acceleration = acceleration;
		if(timeUntilDestroy > 0)
		{
			this.aniEndAction = AniEndAction;
			StartCoroutine(endBehavior(timeUntilDestroy));
			this.functionCalledWhenFinish = functionCalledWhenFinish;
		}
		return this;
	}
	void Update()
	{
		velocity += acceleration * Time.deltaTime;
		myT.position += velocity * Time.deltaTime;
		// Compares distance only, not direction: it stops on the first frame the object is farther
		// from its start than the target is. For example, with start (0,0,0) and target (3,0,0) it
		// stops once past 3 units, then snaps to targetPos.
		if(Vector3.Distance(myT.position, oriPos) > Vector3.Distance(oriPos, targetPos))
		{
			myT.position = targetPos;
			// Removes only this component, leaving the object resting at the target.
			Destroy(this);
		}
	}
}
public class Animate_ChangeElementAnimation : AnimateEffect {
	public Transform myT;
	private void Awake()
	{
		myT = transform;
		// This rate is fixed from the field default ENLARGE_TIME 0.1, before Init changes that
		// field, so it stays 8 per second per axis. Update applies a fifth of it while enlarging.
		_enlargeRate = new Vector3(0.8f, 0.8f, 0.8f) / ENLARGE_TIME;
	}
	float ENLARGE_TIME = 0.1f;
	float INIT_FAKE_TIME = 0.05f;
	
public int element;
	public int element2;
	bool fakeInited;
	float _timePassed;
	
	
	Vector3 _enlargeRate;
	bool _isEnlarging = true;
	float _stage;
	/// <summary>
	/// Sets up the new-element pop. It starts at 0.2 scale, and _timePassed at -0.4 makes enlarging
	/// last until 0.55 s. At 1.6 per second the scale reaches about 0.2 + 1.6·0.55 = 1.08 before it
	/// shrinks back to 1.
	/// </summary>
	public void Init(int element)
	{
		this.element = element;
		myT.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		ENLARGE_TIME = 0.15f;
		INIT_FAKE_TIME = 0.1f;
		_timePassed = -0.4f;
		oldElement = false;
	}
	
	bool oldElement;
	/// <summary>
	/// Selects the old-element path and keeps the field defaults (ENLARGE_TIME 0.1, INIT_FAKE_TIME
	/// 0.05, _timePassed 0) and the current scale.
	/// </summary>
	public void Init(int element, bool oldElement)
	{
		this.element2 = element;
		this.oldElement = oldElement;
	}
	
	void Update()
	{
		_timePassed += Time.deltaTime;
		
		
		
		
		if(oldElement)
		{
			if(_timePassed > ENLARGE_TIME)
			{
				_isEnlarging = false;
			}
			
			// fakeInited makes the two particle effects spawn once, 1 unit lower on z than the
			// object, removed after 1 s and 0.5 s.
			if(_timePassed > INIT_FAKE_TIME && !fakeInited)
			{
				fakeInited = true;
				Destroy(Instantiate(AssetBank.changeElementParticleGO, myT.position - new Vector3(0,0,1), Quaternion.identity), 1f);
				
				Destroy(Instantiate(BriviriaParticleBank.instance.ChangeEle_Prefab, myT.position - new Vector3(0,0,1), Quaternion.identity), 0.5f);
			
			}
			
			if(_isEnlarging)
			{
				myT.localScale += _enlargeRate * Time.deltaTime / 5;
			}
			else
			{
				// The old element shrinks at the full 8 per second, not a fifth of it, and the
				// whole GameObject is destroyed once scale x drops under 0.3.
				myT.localScale -= _enlargeRate * Time.deltaTime;
				if(myT.localScale.x < 0.3f)
				{
					Destroy(gameObject);
				}
			}
		}
		else
		{
			if(_timePassed > ENLARGE_TIME)
			{
				_isEnlarging = false;
			}
			
			if(_timePassed + 0.3f> INIT_FAKE_TIME && !fakeInited)
			{
				fakeInited = true;
			}
			
			if(_isEnlarging)
			{
				myT.localScale += _enlargeRate * Time.deltaTime / 5;
			}
			else
			{
				// When shrinking takes x below 1, it is clamped to exactly 1, and the equality
				// test below destroys the object in that same frame.
				if(myT.localScale.x < 1)
				{
					myT.localScale = new Vector3(1, 1, 1);
				}
				else
				{
					myT.localScale -= _enlargeRate * Time.deltaTime / 5;
				}
				
				if(myT.localScale.x == 1)
				{
					Destroy(gameObject);
				}
			}
		}
		
		
		
		
		
		
		
	}
}
public class Animate_EnemyDamageText : AnimateEffect
{
	public Vector3 enemyPos;
	public Vector3 attackerPos;
	public Transform myT;
	public float timeUntilEnd;
	private void Awake()
	{
		myT = transform;
		enabled = false;
	}
	Vector3 initPos;
	Vector3 endPos;
	Vector3 directionalVector3;
	float timePassed;
	/// <summary>
	/// Converts the enemy position from the labyrinth camera into GUI-camera space. It then starts
	/// a fifth of the way from the enemy toward the attacker and up to 0.2 lower, on the text
	/// layer's z. For example, enemy x 0 and attacker x 1 give start x 0.2. The direction points
	/// back at the enemy with a speed of 0.5 per second.
	/// </summary>
	public void init(Vector3 attackerPos, Vector3 enemyPosInAnotherCamera, float timeUntilEnd)
	{
		enabled = true;
		this.timeUntilEnd = timeUntilEnd;
		enemyPos = GUILib.cameraPosToGUICameraPos(LabyrinthCamera.thisCamera, enemyPosInAnotherCamera);
		this.attackerPos = attackerPos;
		initPos = new Vector3(enemyPos.x + (attackerPos.x - enemyPos.x)/5, enemyPos.y - Random.value * 0.2f, GUILib.getLayerZPos(GUIDepthLayer.textLayer));
		directionalVector3 = new Vector3(enemyPos.x, enemyPos.y, GUILib.getLayerZPos(GUIDepthLayer.textLayer)) - initPos;
		directionalVector3.Normalize();
		directionalVector3 *= 0.5f;
		myT.position = initPos;
	}
	
	void Update()
	{
		timePassed += Time.deltaTime;
		if(timePassed < timeUntilEnd)
		{
			myT.position += directionalVector3 * Time.deltaTime;
		}
		else
		{
			// Destroy(this) is deferred to the end of the frame, so the next line still runs and
			// hands over to a 0.4 s fade to zero alpha with the destroyObject end action.
			Destroy(this);
			gameObject.AddComponent<AnimateOnce_Alpha>().init(0, 0.4f, AniEndAction.destroyObject);
			
		}
	}
}
public class Animate_ShootIn : AnimateEffect {
	float timePassed = 0.5f;
	void Update()
	{
		timePassed -= Time.deltaTime;
	}
	
}
public class Animate_Vibrate : AnimateEffect
{
	public Transform myT;
	private void Awake()
	{
		enabled = false;
	}
	public float timePerPeriod;
	public Vector3 oriPos;
	public int numOfVibration;
	public Vector3 tmpVector3;
	float timePassed;
	
	Vector3[] velocityInPeriod;
	int velocityCounter;
	float timeUntilDestroy;
	public float timeScale = 1f;
	public float distanceScale = 1f;
	/// <summary>
	/// Each requested vibration becomes two periods: a random step out and the same step back, so
	/// the object is at oriPos after every pair. For example, 3 vibrations over 0.6 s give 6
	/// periods of 0.1 s; velocity 0.2 makes each step 0.2 units long, at 2 units per second.
	/// </summary>
	public Animate_Vibrate init(float velocity, int numOfVibration, float overHowMuchTime, float timeUntilDestroy = -1, AniEndAction AniEndAction = AniEndAction.destroyScript, VoidDelegateT functionCalledWhenFinish = null)
	{
		numOfVibration *= 2;
		this.timeUntilDestroy = timeUntilDestroy;
		this.numOfVibration = numOfVibration;
		timePerPeriod = overHowMuchTime / numOfVibration;
		myT = transform;
		oriPos = myT.position;
		velocityInPeriod = new Vector3[numOfVibration];
		GamePlay gamePlay = GamePlay.getInstance();
		for(int i = 0;i < numOfVibration / 2;i ++)
		{
			// x is never positive, so each outward step heads left or straight up or down.
			Vector2 v2 = new Vector2(-Random.value, Random.value * 2 - 1);
			v2 = v2.normalized * velocity;
			tmpVector3= oriPos + new Vector3(v2.x, v2.y, 0);
			velocityInPeriod[velocityCounter++] = (tmpVector3 - oriPos) / timePerPeriod;
			velocityInPeriod[velocityCounter] = -velocityInPeriod[velocityCounter-1];
			velocityCounter++;
		}
		velocityCounter = 0;
		if(timeUntilDestroy > 0)
		{
			this.aniEndAction = AniEndAction;
			StartCoroutine(endBehavior(timeUntilDestroy));
			// When timed, the finish callback is OriPos, which puts the object back at its start.
			this.functionCalledWhenFinish = OriPos;
		}
		return this;
	}
	
	void OriPos(Transform t)
	{
		velocityCounter = 0;
		myT.position = oriPos;
	}
	
	void Update()
	{
		timePassed += Time.deltaTime;
		myT.position += velocityInPeriod[velocityCounter] * Time.deltaTime;
		if(timePassed > timePerPeriod)
		{
			timePassed = 0;
			// After the last period the object is snapped to oriPos and disabled. reInit
			// re-enables it to replay the same random steps from the first period.
			if(velocityCounter == numOfVibration - 1)
			{
				velocityCounter = 0;
				myT.position = oriPos;
				enabled = false;
			}
			else
			{
				velocityCounter++;
			}
		}
		
		
	}
	public void reInit()
	{
		enabled = true;
	}
	
}
public class AnimateLetter_Jump : AnimateEffect
{
	/// <summary>
	/// This overload gives each letter fixed jump values derived from GUILibObject.height: twice it
	/// for the first value, six times it for the second, and 2 bounces. The nine-argument overload
	/// takes these values from the caller instead.
	/// </summary>
	public AnimateLetter_Jump Init(float x, float y, string text, float fontSize, float letterWidth, float time = 1f)
	{
		myT = transform;
		GUILibObject.currentGUILayer = -1;
		childT = new Transform[text.Length];
		for(int i = 0;i < text.Length;i ++)
		{
			childT[i] = GUILib.addTKText(x + i * letterWidth, y, 1, fontSize ,text[i]+"", -1, TextAnchor.UpperLeft);
			childT[i].parent = myT;
			childT[i].GetComponent<Renderer>().enabled = false;
			StartCoroutine(StartAnimateLetter(time * (i + 0) / text.Length, childT[i]));
		}
		return this;
	}
	Transform myT;
	public Transform[] childT;
	int _letterCount;
	public AnimateLetter_Jump Init(float x, float y, string text, float fontSize, float letterWidth, 
		float time, float initVelocity, float gravity, int numOfBounce)
	{
		myT = transform;
		childT = new Transform[text.Length];
		for(int i = 0;i < text.Length;i ++)
		{
			childT[i] = GUILib.addTKText(x + i * letterWidth, y, 1, fontSize ,text[i]+"", -1, TextAnchor.UpperLeft);
			childT[i].parent = myT;
			childT[i].GetComponent<Renderer>().enabled = false;
			StartCoroutine(StartAnimateLetter(time * (i + 0) / text.Length, childT[i], 
				initVelocity, gravity, numOfBounce));
		}
		return this;
	}
	private IEnumerator StartAnimateLetter(float time, Transform t)
	{
		yield return new WaitForSeconds(time);
		t.GetComponent<Renderer>().enabled = true;
		t.gameObject.AddComponent<PrivateAnimate_ObjectJump>().Init(GUILibObject.height * 2,  GUILibObject.height * 6, 2);
		
	}
	private IEnumerator StartAnimateLetter(float time, Transform t, float initVelocity, float gravity, int numOfBounce)
	{
		yield return new WaitForSeconds(time);
		t.GetComponent<Renderer>().enabled = true;
		t.gameObject.AddComponent<PrivateAnimate_ObjectJump>().Init(initVelocity, gravity, numOfBounce);
		
	}
	
}
public class AnimateLetter_Scale : AnimateEffect
{

    public Transform TextEffect;
    float size_count;
    float Time_count;
    float alpha_count = 1f;
    public float time = 1f;
    public bool Scale_b = false;

    /// <summary>
    /// Unlike the other letter types, builds one text object for the whole string, tinted and
    /// committed, and starting stretched to 2.5 on x.
    /// </summary>
    public AnimateLetter_Scale Init(float x, float y, string text, float fontSize, float letterWidth,Color color,float timecount)
    {
        GUILibObject.currentGUILayer = -1;
        TextEffect = GUILib.addTKText(x, y, 1, fontSize, text + "", -1, TextAnchor.UpperCenter);
        TextEffect.localScale = new Vector3(2.5f, 1f, 1f);
        size_count = TextEffect.localScale.x;
        tmpTKText = TextEffect.GetComponent<tk2dTextMesh>();
        tmpTKText.color = color;
        tmpTKText.Commit();
        time = timecount;
        return this;
    }

    void Update()
    {
        StartAnimateLetter(TextEffect.GetComponent<tk2dTextMesh>().color, size_count);
        Time_count += Time.deltaTime;
        if (Time_count > time)
        {
            DestroyAnimateLetter(TextEffect.GetComponent<tk2dTextMesh>().color);
        }
    }

	/// <summary>
	/// x is size_count, passed in from Update. Above 1, the x axis collapses at 15 per second, so
	/// from 2.5 it passes below 1 in about 0.1 s. Below 1, all axes grow by 0.05 per second until a
	/// value over 0.98 sets Scale_b and stops further changes.
	/// </summary>
	private void StartAnimateLetter(Color color, float x)
	{
        if(x < 0.8)
        {
            TextEffect.localScale = new Vector3(size_count, size_count, size_count);
        }
        if (x > 1f && Scale_b == false)
        {
            size_count -= 15f * Time.deltaTime;
            TextEffect.localScale = new Vector3(size_count, 1f, 1f);
        }
        if(x < 1f && Scale_b == false)
        {
            size_count += 0.05f * Time.deltaTime;
            TextEffect.localScale = new Vector3(size_count, size_count, size_count);
            if(x > 0.98)
            {
                Scale_b = true;
            }
        }
    }
    /// <summary>
    /// Once Time_count exceeds time, alpha falls by 10 per second, a fade of about 0.1 s. The
    /// colour is read from the mesh and committed each frame.
    /// </summary>
    private void DestroyAnimateLetter(Color color)
    {
        if (color.a <= 1f)
        {
           alpha_count -= 10f * Time.deltaTime;
            TextEffect.GetComponent<tk2dTextMesh>().color = new Color(color.r, color.g, color.b, alpha_count);
            TextEffect.GetComponent<tk2dTextMesh>().Commit();
        }
    }
}
/// <summary>
/// A plain MonoBehaviour version of the letter pattern: letters are parented to a new empty
/// GameObject rather than this object, and are only revealed, not animated.
/// </summary>
public class AnimateLetter_Template : MonoBehaviour
{
	public Transform parent;
	public Transform[] childT;
	int _letterCount;
	public AnimateLetter_Template Init(float x, float y, string text, float fontSize, float letterWidth, float time = 1f)
	{
		GUILibObject.currentGUILayer = -1;
		parent = new GameObject().transform;
		childT = new Transform[text.Length];
		for(int i = 0;i < text.Length;i ++)
		{
			childT[i] = GUILib.addTKText(x + i * letterWidth, y, 1, fontSize ,text[i]+"", -1, TextAnchor.UpperLeft);
			childT[i].parent = parent;
			childT[i].GetComponent<Renderer>().enabled = false;
			StartCoroutine(StartAnimateLetter(time * (i + 0) / text.Length, childT[i]));
		}
		return this;
	}
	private IEnumerator StartAnimateLetter(float time, Transform t)
	{
		yield return new WaitForSeconds(time);
		t.GetComponent<Renderer>().enabled = true;
	}
}
public class AnimateLetter_ThrowIn : AnimateEffect
{
	public Transform[] childT;
	int _letterCount;
	/// <summary>
	/// The colour overload tints and commits each letter before hiding it. Both overloads reveal
	/// letters on the same stagger, then add Animate_ThrowIn with the disableScript end action.
	/// </summary>
	public AnimateLetter_ThrowIn Init(float x, float y, string text, float fontSize, float letterWidth,Color color, float time = 1f)
	{
		GUILibObject.currentGUILayer = -1;
		childT = new Transform[text.Length];
		for(int i = 0;i < text.Length;i ++)
		{
			childT[i] = GUILib.addTKText(x + i * letterWidth, y, 1, fontSize ,text[i]+"", -1, TextAnchor.UpperLeft);
			tmpTKText = childT[i].GetComponent<tk2dTextMesh>();
			tmpTKText.color = color;
			tmpTKText.Commit();
			childT[i].GetComponent<Renderer>().enabled = false;
			StartCoroutine(StartAnimateLetter(time * (i + 0) / text.Length, childT[i]));
		}
		return this;
	}
	public AnimateLetter_ThrowIn Init(float x, float y, string text, float fontSize, float letterWidth, float time = 1f)
	{
		GUILibObject.currentGUILayer = -1;
		childT = new Transform[text.Length];
		for(int i = 0;i < text.Length;i ++)
		{
			childT[i] = GUILib.addTKText(x + i * letterWidth, y, 1, fontSize ,text[i]+"", -1, TextAnchor.UpperLeft);
			childT[i].GetComponent<Renderer>().enabled = false;
			StartCoroutine(StartAnimateLetter(time * (i + 0) / text.Length, childT[i]));
		}
		return this;
	}
	private IEnumerator StartAnimateLetter(float time, Transform t)
	{
		yield return new WaitForSeconds(time);
		t.GetComponent<Renderer>().enabled = true;
		t.gameObject.AddComponent<Animate_ThrowIn>().init(0.3f, 0.2f, -1, 5, AniEndAction.disableScript);
	}
	
}
