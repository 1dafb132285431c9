/*
 * Loops this object's material colour through a list of colours, always blending between them.
 * Every step snaps to the next colour, and each frame adds that segment's per-second colour
 * change, the last segment leading back to the first colour. _index picks which colour is restored
 * on pause, on end() and when the timed end fires. reInit keeps the colours and rebuilds the
 * velocities for a new interval.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Animate_Color : AnimateEffect {

	public CurveMode curveMode;
	public float timeInBetween = 0.02f;

	public Color[] velocity;
	public Color[] colors;

	public float timePassed;

	public int counter;
	public int maxCounter;

	public Material myMaterial;
	public int _index;

	public bool istkText;

	/// <summary>
	/// Finishes at once: restores the chosen colour and runs the end behaviour without waiting.
	/// </summary>
	public override void end(){
		myMaterial.color = colors[_index];
		endBehaviour();
	}
	
	void Awake(){
		myMaterial = GetComponent<Renderer>().material;
		enabled = false;
	}
	
	public Animate_Color init(Color[] colors, float timeInBetween = 0.02f, CurveMode curveMode = CurveMode.linear, float timeUntilDestroy = -1 /*negative value means not activate destroy mode*/, AniEndAction aniEndAction = AniEndAction.destroy, VoidDelegateT functionCalledWhenFinish = null, int index = 0){
		
		enabled = true;
		
		this.colors = colors;
		this.timeInBetween = timeInBetween;
		this.curveMode = curveMode;
		_index = index;
		// Restarting at counter 0 matches the snap to colors[0] further down.
		counter = 0;
		
		maxCounter = colors.Length;
		
		velocity = new Color[colors.Length];
		// Velocities are computed per channel, alpha included. Example: red (1,0,0,1) to blue
		// (0,0,1,1) with interval 0.5 gives (-2,0,2,0) per second.
		for(i=0; i<colors.Length-1; i++) velocity[i] = (colors[i+1] - colors[i])/timeInBetween;
		velocity[colors.Length-1] = (colors[0] - colors[colors.Length-1])/timeInBetween;
		
		// The end action is stored even when no timed end is scheduled, so a later end() call uses
		// it.
		this.aniEndAction = aniEndAction;
		if(timeUntilDestroy > 0){
			StartCoroutine(end(timeUntilDestroy));	
			this.functionCalledWhenFinish = functionCalledWhenFinish;
		}
		// Playback starts at the first colour, whatever _index is.
		myMaterial.color = colors[0];
		
		return this;
	}
	
	/// <summary>
	/// Resets the counter, cancels any pending timed end and rewrites the existing velocity array
	/// in place for the new interval. The colour array must be the one given to init.
	/// </summary>
	public Animate_Color reInit(float timeInBetween = 0.02f, float timeUntilDestroy = -1 /*negative value means not activate destroy mode*/, AniEndAction AniEndAction = AniEndAction.destroy, VoidDelegateT functionCalledWhenFinish = null){
		counter = 0;
		enabled = true;
		StopAllCoroutines();

		this.timeInBetween = timeInBetween;
		
		{
			for(i=0; i<colors.Length-1; i++) velocity[i] = (colors[i+1] - colors[i])/timeInBetween;
			velocity[colors.Length-1] = (colors[0] - colors[colors.Length-1])/timeInBetween;
		}
		
		if(timeUntilDestroy > 0){
			this.aniEndAction = AniEndAction;
			StartCoroutine(end(timeUntilDestroy));
			this.functionCalledWhenFinish = functionCalledWhenFinish;
		}
		
		return this;
	}

	void Update () {
		timePassed += Time.deltaTime; //Update means run at once at beginning of the frame
		if(timePassed >= timeInBetween){
			// Wraps the counter after the last colour and snaps to the new key, which removes any
			// drift from the frame-by-frame adding.
			if(++counter >= maxCounter) counter = 0;
			myMaterial.color = colors[counter];
			timePassed -= timePassed;
		}
		// Colour addition works per channel with no clamping in this method.
		myMaterial.color += velocity[counter] * Time.deltaTime;
	}

	/// <summary>
	/// Restores the chosen colour, resets the counter and stops Update. timePassed is kept.
	/// </summary>
	public override void pause(){
		myMaterial.color = colors[_index];
		counter = 0;
		enabled = false;
	}

	public override void unPause(){
		enabled = true;
	}

	IEnumerator end(float timeUntilDestroy){
		yield return new WaitForSeconds(timeUntilDestroy);
		myMaterial.color = colors[_index]; //don't end up in an intermediate color, restore the end effect color
		endBehaviour();
	}
}
