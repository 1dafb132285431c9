/*
 * Cycles the colour, alpha included, of a set of tk2d sprites through colors every timeInBetween
 * seconds. Each step sets every sprite to colors[counter]; with normal or once, each frame then
 * adds velocity[counter] so the colours slide between steps, while none only jumps. The sprites
 * come from this object and its children or from the caller, depending on the init overload, and
 * reInit, pause and the end timer work on whichever set init stored.
 */
using UnityEngine;
using System.Collections;


public class Animate_TKSpriteColor : AnimateEffect {


    public CurveMode curveMode;

	public Color[] velocity;
    public Color[] colors;
    public float timePassed;
    public int counter;
    public int maxCounter;
    public float timeInBetween = 0.02f;

	private tk2dBaseSprite[] tkSprite;

	void Awake () {
		enabled = false;
	}


	public Animate_TKSpriteColor init (Color[] colors, float timeInBetween = 0.02f, CurveMode curveMode = CurveMode.none, float timeUntilDestroy = -1, AniEndAction aniEndAction = AniEndAction.setActiveFalse, VoidDelegateT functionCalledWhenFinish = null) {
		enabled = true;
		this.colors = colors;
		this.timeInBetween = timeInBetween;
		this.curveMode = curveMode;
		counter = 0;
		// Number of steps before counter wraps; once lowers it below.
		maxCounter = colors.Length;

		switch (curveMode) {
		case CurveMode.normal:
			velocity = new Color[colors.Length];
			// Per-second rate from colors[i] to colors[i+1]; the last entry wraps to colors[0], so
			// an empty colors array throws.
			for (i = 0; i < colors.Length - 1; i++) {
				velocity[i] = (colors[i+1] - colors[i])/timeInBetween;
			}
			velocity[colors.Length-1] = (colors[0] - colors[colors.Length-1])/timeInBetween;
			break;
		case CurveMode.once:
			velocity = new Color[colors.Length-1];
			// Each once rate is measured from colors[0], not from the previous colour.
			for (i=1;i<colors.Length;i++) {
				velocity[i-1] = (colors[i] - colors[0])/timeInBetween;
			}
			// Counter runs 0..Length-2. With 4 colours it takes 0, 1 and 2.
			maxCounter = colors.Length - 1;
			break;
		}


		this.aniEndAction = aniEndAction;
		if (timeUntilDestroy > 0) {
			StartCoroutine (end(timeUntilDestroy));
			this.functionCalledWhenFinish = functionCalledWhenFinish;
		}


		// Collected after the setup above; GetComponentsInChildren includes this object's own
		// sprite and by default skips inactive children.
		tkSprite = gameObject.GetComponentsInChildren<tk2dBaseSprite>();

		return this;
	}


	/// <summary>
	/// Same setup as the first overload, but uses the caller's sprite array instead of searching
	/// children.
	/// </summary>
	public Animate_TKSpriteColor init (tk2dBaseSprite[] tkSprite, Color[] colors, float timeInBetween = 0.02f, CurveMode curveMode = CurveMode.none, float timeUntilDestroy = -1, AniEndAction aniEndAction = AniEndAction.setActiveFalse, VoidDelegateT functionCalledWhenFinish = null) {
		enabled = true;
		this.colors = colors;
		this.timeInBetween = timeInBetween;
		this.curveMode = curveMode;
		counter = 0;
		maxCounter = colors.Length;

		switch (curveMode) {
		case CurveMode.normal:
			velocity = new Color[colors.Length];
			for (i = 0; i < colors.Length - 1; i++) {
				velocity[i] = (colors[i+1] - colors[i])/timeInBetween;
			}
			velocity[colors.Length-1] = (colors[0] - colors[colors.Length-1])/timeInBetween;
			break;
		case CurveMode.once:
			velocity = new Color[colors.Length-1];
			for (i=1;i<colors.Length;i++) {
				velocity[i-1] = (colors[i] - colors[0])/timeInBetween;
			}
			maxCounter = colors.Length - 1;
			break;
		}


		this.aniEndAction = aniEndAction;
		if (timeUntilDestroy > 0) {
			StartCoroutine (end(timeUntilDestroy));
			this.functionCalledWhenFinish = functionCalledWhenFinish;
		}
		this.tkSprite = tkSprite;

		return this;
	}

    /// <summary>
    /// Needs a prior init: it refills velocity in place for the stored curveMode and colors,
    /// rewinds counter and cancels any pending end timer.
    /// </summary>
    public Animate_TKSpriteColor reInit(float timeInBetween = 0.02f, float timeUntilDestroy = -1, AniEndAction AniEndAction = AniEndAction.setActiveFalse, VoidDelegateT functionCalledWhenFinish = null) {
        counter = 0;

        enabled = true;
        StopAllCoroutines();
        this.timeInBetween = timeInBetween;

        if (curveMode == CurveMode.normal) {
            for (i = 0; i < colors.Length - 1; i++) {
                velocity[i] = (colors[i + 1] - colors[i]) / timeInBetween;
            }
            velocity[colors.Length - 1] = (colors[0] - colors[colors.Length - 1]) / timeInBetween;
        } else if (curveMode == CurveMode.once) {
            for (i = 1; i < colors.Length; i++) {
                velocity[i - 1] = (colors[i] - colors[0]) / timeInBetween;
            }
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
			// Sprites take the new step's colour outright, so drift from the last segment is not
			// carried across steps.
			for (int i=0;i<tkSprite.Length;i++) {
				tkSprite[i].color = colors[counter];
			}
			timePassed-=timePassed;
		}
		for (int i=0;i<tkSprite.Length;i++) {
			// Null sprites are skipped here, and none adds no drift.
			if (tkSprite[i] != null && (curveMode == CurveMode.normal || curveMode == CurveMode.once)) {
				tkSprite[i].color += velocity[counter] * Time.deltaTime;
			}
		}
	}


	/// <summary>
	/// Puts every sprite back to colors[0], rewinds counter and stops Update; timePassed is kept.
	/// </summary>
	public override void pause () {
		for (int i=0;i<tkSprite.Length;i++) {
			tkSprite[i].color = colors[0];
		}
		counter = 0;
		enabled = false;
	}


	public override void unPause () {
		enabled = true;
	}



	/// <summary>
	/// Public, so it can also be started as a coroutine from outside; it resets the sprites to
	/// colors[0] before endBehaviour.
	/// </summary>
	public IEnumerator end (float timeUntilDestroy) {
		yield return new WaitForSeconds (timeUntilDestroy);
		for (int i=0;i<tkSprite.Length;i++) {
			tkSprite[i].color = colors[0];
		}


		endBehaviour ();
	}




}
