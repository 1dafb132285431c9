/*
 * Cycles a material's colour through colors: at each step of timeInBetween seconds it jumps to the
 * next colour, and in between it adds a per-second velocity so the colour slides toward the
 * following entry. It edits the renderer's shared material, so every object using that material
 * changes too. pause, end and the timer all restore colors[0], and reInit reuses the arrays built
 * by init, so init must run first.
 */
using UnityEngine;
using System.Collections;


public class Animate_ColorMat : AnimateEffect {


    public CurveMode curveMode;

    public Color[] velocity;
    public Color[] colors;
    public float timePassed;
    public int counter;
    public int maxCounter;
    public float timeInBetween = 0.02f;
    public Material myMaterial;

	public bool istkText;


	void Awake () {
		myMaterial = GetComponent<Renderer>().sharedMaterial;
		enabled = false;
	}


	public Animate_ColorMat init (Color[] colors, float timeInBetween = 0.02f, CurveMode curveMode = CurveMode.none, float timeUntilDestroy = -1, AniEndAction aniEndAction = AniEndAction.setActiveFalse, VoidDelegateT functionCalledWhenFinish = null) {
		enabled = true;
		this.colors = colors;
		this.timeInBetween = timeInBetween;
		this.curveMode = curveMode;
		counter = 0;
		maxCounter = colors.Length;
		velocity = new Color[colors.Length];
		// velocity[i] is the rate that takes colors[i] to colors[i+1] in one interval; red to blue
		// with timeInBetween 0.5 gives (-2, 0, 2, 0) per second.
		for (i = 0; i < colors.Length - 1; i++) {
			velocity[i] = (colors[i+1] - colors[i])/timeInBetween;
		}

		// The last entry wraps back to colors[0]; an empty colors array throws here.
		velocity[colors.Length-1] = (colors[0] - colors[colors.Length-1])/timeInBetween;
		this.aniEndAction = aniEndAction;
		if (timeUntilDestroy > 0) {
			StartCoroutine (end(timeUntilDestroy));
			this.functionCalledWhenFinish = functionCalledWhenFinish;
		}
		myMaterial.color = colors[0];

		return this;
	}


    public Animate_ColorMat reInit (float timeInBetween = 0.02f, float timeUntilDestroy = -1, AniEndAction AniEndAction = AniEndAction.setActiveFalse, VoidDelegateT functionCalledWhenFinish = null) {
        counter = 0;

        enabled = true;
        // Cancels a pending end timer from an earlier init or reInit before a new one may start.
        StopAllCoroutines();
        this.timeInBetween = timeInBetween;

        {
            for (i = 0; i < colors.Length - 1; i++) {
                velocity[i] = (colors[i + 1] - colors[i]) / timeInBetween;
            }
            velocity[colors.Length - 1] = (colors[0] - colors[colors.Length - 1]) / timeInBetween;
        }

        if (timeUntilDestroy > 0) {
            aniEndAction = AniEndAction;
            StartCoroutine(end(timeUntilDestroy));
            this.functionCalledWhenFinish = functionCalledWhenFinish;
        }


        return this;
    }

	void Update () {
		timePassed += Time.deltaTime;
		if (timePassed >= timeInBetween) {
			counter++;
			if (counter >= maxCounter) {
				counter = 0;
			}
			myMaterial.color = colors[counter];
			timePassed-=timePassed;
		}
		// Drift runs every frame whatever curveMode is, using the segment just selected above.
		myMaterial.color += velocity[counter] * Time.deltaTime;
	}


	public override void pause () {
		myMaterial.color = colors[0];
		counter = 0;
		enabled = false;
	}


	public override void unPause () {
		enabled = true;
	}



	IEnumerator end (float timeUntilDestroy) {
		yield return new WaitForSeconds (timeUntilDestroy);
        myMaterial.color = colors [0];
		endBehaviour ();
	}


	public override void end (){
		myMaterial.color = colors[0];
		endBehaviour ();
	}


}
