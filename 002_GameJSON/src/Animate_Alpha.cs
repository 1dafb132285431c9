/*
 * Cycles the alpha of this object's material, or of a tk2dTextMesh when the object has one,
 * through a list of key values. init stores the keys, works out per-segment velocities for the
 * curve modes and snaps to the first key. After that, Update advances a counter every
 * timeInBetween seconds and snaps to a key; in the curve modes it also ramps alpha by that
 * segment's velocity every frame. reInit only recomputes velocities for a new interval on the keys
 * already stored, so init must run first. An optional coroutine restores the first key after a
 * delay and then runs the end behaviour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Animate_Alpha : AnimateEffect {	
	/// <summary>
	/// Puts alpha back to the first key, resets the counter and disables the component so Update
	/// stops. timePassed is not cleared, so after unPause the first step can come early.
	/// </summary>
	public override void pause(){
		if(istkText){
			tk2dTextMeshScript.color = new Color(tk2dTextMeshScript.color.r, tk2dTextMeshScript.color.g, tk2dTextMeshScript.color.b, alpha[0]);
			tk2dTextMeshScript.Commit();
		}else{
			myMaterial.color = new Color(myMaterial.color.r, myMaterial.color.g, myMaterial.color.b, alpha[0]);
		}
		counter = 0;
		enabled = false;
	}

	/// <summary>
	/// Resumes without snapping, so alpha carries on from the value pause set, at counter 0.
	/// </summary>
	public override void unPause(){
		enabled = true;
	}

	public CurveMode curveMode;
	
	public float timeInBetween = 0.02f;
	public float[] velocity;
	public float[] alpha;
	
	public float timePassed;
	
	public int counter;
	public int maxCounter;
	

	public Material myMaterial;
	
	/// <summary>
	/// Renderer.material gives this object its own material instance, so fading it leaves other
	/// objects that share the asset alone. The component stays off until init enables it.
	/// </summary>
	void Awake(){
		myMaterial = GetComponent<Renderer>().material;
		enabled = false;
	}
	
	/// <summary>
	/// A timeUntilDestroy of zero or less starts no end coroutine, so the loop runs until paused.
	/// In that case the end action and callback passed in are not stored either.
	/// </summary>
	public Animate_Alpha init(float[] alpha, float timeInBetween = 0.02f, CurveMode curveMode = CurveMode.linear, float timeUntilDestroy = -1 /*negative value means not activate destroy mode*/, AniEndAction AniEndAction = AniEndAction.destroy, VoidDelegateT functionCalledWhenFinish = null){
		
		enabled = true;
		
		this.alpha = alpha;
		this.timeInBetween = timeInBetween;
		this.curveMode = curveMode;
		maxCounter = alpha.Length;
		
		switch(curveMode){
		case CurveMode.curve1:
			velocity = new float[alpha.Length];
			// Example: keys {0, 1} with an interval of 0.5 give velocity[0] = (1-0)/0.5 = 2 and
			// velocity[1] = -2, so alpha climbs 2 per second and then falls back.
			for(i=0; i<alpha.Length-1; i++) velocity[i] = (alpha[i+1] - alpha[i])/timeInBetween;
			// The last segment leads back to the first key, so the loop closes without a jump.
			velocity[alpha.Length-1] = (alpha[0] - alpha[alpha.Length-1])/timeInBetween;
			break;
		case CurveMode.curve4:
			velocity = new float[alpha.Length-1];
			// curve4 velocities all lead from alpha[0]; maxCounter is length-1 so the counter
			// cycles over every velocity.
			for(i=1; i<alpha.Length; i++) velocity[i-1] = (alpha[i] - alpha[0])/timeInBetween;
			maxCounter = alpha.Length-1;
			break;
		}
		
		if(timeUntilDestroy > 0){
			this.aniEndAction = AniEndAction;
			StartCoroutine(end(timeUntilDestroy));	
			this.functionCalledWhenFinish = functionCalledWhenFinish; 
		}
		// istkText is only ever set to true here; once true, every later write goes to the text
		// mesh instead of the material.
		tk2dTextMeshScript = GetComponent<tk2dTextMesh>();
		if(tk2dTextMeshScript != null){
			istkText = true;
		}
		if(istkText){
			tk2dTextMeshScript.color = new Color(tk2dTextMeshScript.color.r, tk2dTextMeshScript.color.g, tk2dTextMeshScript.color.b, alpha[0]);
		}else{
			myMaterial.color = new Color(myMaterial.color.r, myMaterial.color.g, myMaterial.color.b, alpha[0]);
		}
		
		return this;
	}
	
	/// <summary>
	/// StopAllCoroutines cancels a pending timed end before a new one may start. Keys, counter and
	/// curve mode are kept. The velocity array from init is rewritten in place, so the keys must
	/// not have changed length. Linear mode has nothing to recompute.
	/// </summary>
	public Animate_Alpha reInit(float timeInBetween = 0.02f, float timeUntilDestroy = -1 /*negative value means not activate destroy mode*/, AniEndAction AniEndAction = AniEndAction.destroy, VoidDelegateT functionCalledWhenFinish = null){
		
		enabled = true;
		StopAllCoroutines();
		
		this.timeInBetween = timeInBetween;
		
		if(curveMode == CurveMode.curve1){
			for(i=0; i<alpha.Length-1; i++) velocity[i] = (alpha[i+1] - alpha[i])/timeInBetween;
			velocity[alpha.Length-1] = (alpha[0] - alpha[alpha.Length-1])/timeInBetween;
		}else if(curveMode == CurveMode.curve4){
			for(i=1; i<alpha.Length; i++) velocity[i-1] = (alpha[i] - alpha[0])/timeInBetween;
		}
		
		if(timeUntilDestroy > 0){
			this.aniEndAction = AniEndAction;
			StartCoroutine(end(timeUntilDestroy));	
			this.functionCalledWhenFinish = functionCalledWhenFinish;
		}
		
		return this;
	}
	
	#region tk2d
	public bool istkText;
	public tk2dTextMesh tk2dTextMeshScript;
	#endregion
	
	void Update () {
		timePassed += Time.deltaTime;
		// A step happens once the time gathered since the last step reaches the interval.
		if(timePassed >= timeInBetween){
			// The counter wraps to 0 at maxCounter. In curve4, maxCounter is one less than the key
			// count, so the counter only indexes velocity.
			if(++counter >= maxCounter) counter = 0;
			// In curve4 every segment restarts at alpha[0] and ramps toward alpha[counter+1].
			// Example: keys {0.2, 1, 0.5} with interval 0.1 give velocities {8, 3}, so each step
			// snaps to 0.2 and climbs toward 1 or toward 0.5 in turn.
			if(curveMode == CurveMode.curve4){
				if(istkText){
					tk2dTextMeshScript.color = new Color(tk2dTextMeshScript.color.r, tk2dTextMeshScript.color.g, tk2dTextMeshScript.color.b, alpha[0]);
					tk2dTextMeshScript.Commit();
				}else{
					myMaterial.color = new Color(myMaterial.color.r, myMaterial.color.g, myMaterial.color.b, alpha[0]);
				}
			}else{
				if(istkText){
					tk2dTextMeshScript.color = new Color(tk2dTextMeshScript.color.r, tk2dTextMeshScript.color.g, tk2dTextMeshScript.color.b, alpha[counter]);
					tk2dTextMeshScript.Commit();
				}else{
					myMaterial.color = new Color(myMaterial.color.r, myMaterial.color.g, myMaterial.color.b, alpha[counter]);
				}
			}
			// Sets timePassed to zero and drops any overshoot, so each step can land up to a frame
			// late.
			timePassed -= timePassed;
		}
		// The curve modes add velocity times frame time every frame, including the frame that
		// snapped. Linear mode holds the snapped key until the next step.
		switch(curveMode){
		case CurveMode.curve1:
		case CurveMode.curve4:
			if(istkText){
				tk2dTextMeshScript.color = new Color(tk2dTextMeshScript.color.r, tk2dTextMeshScript.color.g, tk2dTextMeshScript.color.b, tk2dTextMeshScript.color.a + velocity[counter] * Time.deltaTime);
				tk2dTextMeshScript.Commit();
			}else{
				myMaterial.color = new Color(myMaterial.color.r, myMaterial.color.g, myMaterial.color.b, myMaterial.color.a + velocity[counter] * Time.deltaTime);
			}
			break;
		}
	}
	
	/// <summary>
	/// Runs only when a positive timeUntilDestroy was given. It writes alpha[0] to the material
	/// before calling endBehaviour.
	/// </summary>
	IEnumerator end(float timeUntilDestroy){
		yield return new WaitForSeconds(timeUntilDestroy);
		myMaterial.color = new Color(myMaterial.color.r, myMaterial.color.g, myMaterial.color.b, alpha[0]);
		endBehaviour();
	}
}
