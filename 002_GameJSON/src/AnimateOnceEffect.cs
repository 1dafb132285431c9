/*
 * Per-frame tweens that each drive one property of their own object: material alpha, Euler
 * rotation, local scale or world position, using values fixed by an Init or init call. The alpha,
 * target-rotation and both scale types disable themselves in Awake, so nothing moves until that
 * call enables them; the accelerating rotation and position types run from the start. The
 * target-based types split the remaining difference evenly over the given time and snap to the
 * target on the frame the countdown passes zero. aniEndAction and functionCalledWhenFinish are
 * stored here for the base class's endBehaviour call or endBehavior coroutine.
 */
using UnityEngine;


public class AnimateOnce_Alpha : AnimateEffect
{
	public float endAlpha;
	float alphaChangePerSecond;
	public float overHowMuchTime = 999999f;
	Material myMaterial;
	/// <summary>
	/// renderer.material gives this object its own material instance, so the fade leaves other
	/// objects that share the material untouched. The script is held off until init supplies a
	/// target.
	/// </summary>
	void Awake()
	{
		myMaterial = renderer.material;
		enabled = false;
		
	}
	
	public override AnimateEffect init(float endAlpha, float overHowMuchTime, AniEndAction AniEndAction = AniEndAction.destroyScript, VoidDelegateT functionCalledWhenFinish = null)
	{
		enabled = true;
		this.overHowMuchTime = overHowMuchTime;
		aniEndAction = AniEndAction;
		this.functionCalledWhenFinish = functionCalledWhenFinish;
		this.endAlpha = endAlpha;
		// The rate is linear from the current alpha: fading from 1 to 0 over 0.4 s gives -2.5 per
		// second.
		alphaChangePerSecond = (endAlpha - myMaterial.color.a) / overHowMuchTime;
		return this;
	}
	
	void Update()
	{
		// The countdown runs before the test, so the frame that crosses zero skips the step and
		// sets endAlpha exactly, and summed rounding in deltaTime cannot overshoot.
		overHowMuchTime -= Time.deltaTime;
		if(overHowMuchTime > 0)
		{
			myMaterial.color = new Color(myMaterial.color.r, myMaterial.color.g, myMaterial.color.b, 
				myMaterial.color.a + alphaChangePerSecond * Time.deltaTime);
		}
		else
		{
			myMaterial.color = new Color(myMaterial.color.r, myMaterial.color.g, myMaterial.color.b, 
				endAlpha);
			endBehaviour();
		}
		
	}
	
	
	
	
	/// <summary>
	/// Finishes early: jumps straight to endAlpha and runs the same end behaviour as a natural
	/// finish.
	/// </summary>
	public override void end()
	{
		myMaterial.color = new Color(myMaterial.color.r, myMaterial.color.g, myMaterial.color.b, 
			endAlpha);
		endBehaviour();
	}
}
public class AnimateOnce_Rotation : AnimateEffect
{
	public Transform myT;
	private void Awake()
	{
		myT = transform;
	}
	
	public Vector3 acceleration;
	public Vector3 velocity;

	/// <summary>
	/// Spins with no target. Velocity starts at whatever it already holds and grows by acceleration
	/// each second. A timeUntilDestroy of zero or less leaves it spinning until something else
	/// disables it.
	/// </summary>
	public AnimateOnce_Rotation Init(Vector3 acceleration, float timeUntilDestroy = -1, AniEndAction aniEndAction = AniEndAction.destroyScript, VoidDelegateT functionCalledWhenFinish = null)
	{
		this.acceleration = acceleration;
		this.aniEndAction = aniEndAction;
		this.functionCalledWhenFinish = functionCalledWhenFinish;
		if(timeUntilDestroy > 0)
		{
			// The timed end only switches the script off; OnDisable then runs the end behaviour once.
			Invoke("pause", timeUntilDestroy);
		}
		return this;
	}
	void Update()
	{
		// Velocity is updated before it is used, so even the first frame includes one step of
		// acceleration.
		velocity += acceleration * Time.deltaTime;
		myT.eulerAngles += velocity * Time.deltaTime;
	}
	/// <summary>
	/// A disable from outside also reaches endBehaviour through this hook, not only the timed
	/// pause.
	/// </summary>
	void OnDisable()
	{
		endBehaviour();
	}
	
}
public class AnimateOnce_Rotation_Target : AnimateEffect
{
	public Transform myT;
	private void Awake()
	{
		myT = transform;
		enabled = false;
	}
	public Vector3 velocity;
	public float timePassed;

	public Vector3 targetRotation;

	/// <summary>
	/// Splits the Euler difference evenly: from (0,0,0) to (0,90,0) over 0.5 s gives (0,180,0) per
	/// second. The end action and callback are stored only when timeUntilDestroy is positive;
	/// otherwise finishing just disables the script.
	/// </summary>
	public AnimateOnce_Rotation_Target Init(Vector3 targetRotation, float time, float timeUntilDestroy = -1, AniEndAction AniEndAction = AniEndAction.destroyScript, VoidDelegateT functionCalledWhenFinish = null)
	{
		this.enabled = true;
		this.targetRotation = targetRotation;
		velocity = (targetRotation - myT.eulerAngles) / time;
		timePassed = time;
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
		timePassed -= Time.deltaTime;
		if(timePassed > 0)
		{
			myT.eulerAngles += velocity * Time.deltaTime;
		}
		else
		{
			// Sets the target exactly so the summed frame steps never leave it short or past.
			myT.eulerAngles = targetRotation;
			enabled = false;
		}
	}
	
	
}
public class AnimateOnce_Scale : AnimateEffect
{

	public float timeLeft;
	public Transform myT;
	public Vector3 enlargeRate;
	public Vector3 finalScale;
	public void Awake()
	{
		enabled = false;
		myT = transform;
	}
	
	/// <summary>
	/// The rate is taken per axis from the current local scale: going from 1 to 3 over 0.5 s gives
	/// 4 per second on each axis.
	/// </summary>
	public AnimateOnce_Scale Init(Vector3 finalScale, float timeLeft, float timeUntilDestroy = -1f, AniEndAction AniEndAction = AniEndAction.destroyScript, VoidDelegateT functionCalledWhenFinish = null)
	{
		this.enabled = true;
		this.timeLeft = timeLeft;
		this.finalScale = finalScale;
		enlargeRate = (finalScale - myT.localScale) / timeLeft;
		if(timeUntilDestroy > 0)
		{
			this.aniEndAction = AniEndAction;
			StartCoroutine(endBehavior(timeUntilDestroy));
			this.functionCalledWhenFinish = functionCalledWhenFinish;
		}
		return this;
	}
	
	
	/// <summary>
	/// The float overload spreads the single value to all three axes and otherwise matches the
	/// Vector3 version.
	/// </summary>
	public AnimateOnce_Scale Init(float finalScale, float timeLeft, float timeUntilDestroy = -1f, AniEndAction AniEndAction = AniEndAction.destroyScript, VoidDelegateT functionCalledWhenFinish = null)
	{
		this.enabled = true;
		this.timeLeft = timeLeft;
		this.finalScale = new Vector3(finalScale, finalScale, finalScale);
		enlargeRate = (this.finalScale - myT.localScale) / timeLeft;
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
		timeLeft -= Time.deltaTime;
		if(timeLeft > 0)
		{
			myT.localScale += enlargeRate * Time.deltaTime;
		}
		else
		{
			myT.localScale = finalScale;
			enabled = false;
		}
	}
}

public class AnimateOnce_Transform : AnimateEffect
{
	public Transform myT;
	private void Awake()
	{
		myT = transform;
	}
	
	public Vector3 acceleration;
	public Vector3 velocity;

	/// <summary>
	/// Moves with constant acceleration and no target; it runs until disabled, by the timed pause
	/// or from outside.
	/// </summary>
	public AnimateOnce_Transform Init(Vector3 acceleration, float timeUntilDestroy = -1, AniEndAction aniEndAction = AniEndAction.destroyScript, VoidDelegateT functionCalledWhenFinish = null)
	{
		this.acceleration = acceleration;
		this.aniEndAction = aniEndAction;
		this.functionCalledWhenFinish = functionCalledWhenFinish;
		if(timeUntilDestroy > 0)
		{
			// The timed end only switches the script off; OnDisable then runs the end behaviour once.
			Invoke("pause", timeUntilDestroy);
		}
		return this;
	}
	void Update()
	{
		velocity += acceleration * Time.deltaTime;
		// Writes world position, so the path ignores any parent's rotation or scale.
		myT.position += velocity * Time.deltaTime;
	}
	void OnDisable()
	{
		endBehaviour();
	}
	
}
public class AnimateOnceSimple_Scale : AnimateEffect
{
	public float timeLeft;
	public Transform myT;

	public void Awake()
	{
		enabled = false;
		myT = transform;
	}

    
	public float enlargeRate;
	
	/// <summary>
	/// Grows by a relative rate with no end size. Each frame multiplies the scale by (1 + rate·dt),
	/// so 0.5 per second compounds to roughly ×1.65 after one second.
	/// </summary>
	public AnimateOnceSimple_Scale init(float enlargeRatePerSecond, float timeLeft, float timeUntilDestroy = -1f, AniEndAction AniEndAction = AniEndAction.destroyScript, VoidDelegateT functionCalledWhenFinish = null)
	{
		enabled = true;
		this.timeLeft = timeLeft;
		enlargeRate = enlargeRatePerSecond;
		if(timeUntilDestroy > 0)
		{
			this.aniEndAction = AniEndAction;
			StartCoroutine (endBehavior(timeUntilDestroy));
			this.functionCalledWhenFinish = functionCalledWhenFinish;
		}
		return this;
	}
	void Update()
	{
		if(timeLeft > 0)
		{
			myT.localScale *= (1 + enlargeRate * Time.deltaTime);
		}
		else
		{
			enabled = false;
		}
		// The countdown is decremented after the test, so the frame that takes timeLeft to zero or
		// below still scales, and the script turns off on the next frame.
		timeLeft -= Time.deltaTime;
	}
}
