/*
 * Counts a time down and hides its two renderers on init unless told not to. init takes the root
 * and first child from GetComponentsInChildren and stores the finish callback. start sets the time
 * and enables the component; it does not turn the renderers back on. Update counts down, then
 * calls the callback with the root transform and disables itself.
 */
using UnityEngine;

public class TimeBar : AnimateEffect {
	public Transform myT;
	public Transform myT2;
	public Renderer myR;
	public Renderer myR2;
	public OBDEZA.MFloatParam _timeLeft = new OBDEZA.MFloatParam();

	public float oriXScale;

	public float timeLeft{
		get{ return _timeLeft.Value; }
		set{ _timeLeft.Value = value; }
	}

	public TimeBar init(VoidDelegateT functionCalledWhenFinish = null, bool disable = true){
		JO.tmpTArray = this.GetComponentsInChildren<Transform>();
		myT = JO.tmpTArray[0];
		myT2 = JO.tmpTArray[1];

		myR = myT.GetComponent<Renderer>();
		myR2 = myT2.GetComponent<Renderer>();
		this.functionCalledWhenFinish = functionCalledWhenFinish;
		if(disable){
			myR.enabled = false;
			myR2.enabled = false;
			this.enabled = false;
		}
		return this;
	}

	public void start(float overHowMuchTime){
		timeLeft = overHowMuchTime;
		this.enabled = true;
	}

	void Update(){
		// Using >= makes the finish land one frame after the time drops below zero. start(0)
		// subtracts once on the first frame and calls back on the next.
		if(timeLeft >= 0){
			timeLeft -= Time.deltaTime;
		}else{
			if(functionCalledWhenFinish != null){
				functionCalledWhenFinish(myT);
			}
			this.enabled = false;
		}
	}

	/// <summary>
	/// Stops the countdown without calling the callback.
	/// </summary>
	public override void end(){
		this.enabled = false;
	}
}
