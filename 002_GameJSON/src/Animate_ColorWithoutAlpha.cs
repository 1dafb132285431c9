/*
 * Animates only the rgb of a colour, keeping its current alpha, on either a tk2dTextMesh on the
 * same object or this renderer's own material instance. curveMode picks the path: none jumps
 * between colours at each step, normal also slides each step toward the next colour and wraps, and
 * once starts every step at colors[0] and slides toward a different later colour. init builds
 * velocity, reInit only refills it and so needs init first, and pause and the end timer put back
 * the rgb of colors[0].
 */
using UnityEngine;
using System.Collections;



public class Animate_ColorWithoutAlpha : AnimateEffect {


    public CurveMode curveMode;

	public Color[] velocity;
    public Color[] colors;
    public float timePassed;
    public int counter;
	public int maxCounter;
    public float timeInBetween = 0.02f;
    public Material myMaterial;

	public bool istkText;
	public tk2dTextMesh tk2dTextMeshScript;

	void Awake () {
		myMaterial = GetComponent<Renderer>().material;
		enabled = false;
	}


	public Animate_ColorWithoutAlpha init (Color[] colors, float timeInBetween = 0.02f, CurveMode curveMode = CurveMode.none, float timeUntilDestroy = -1, AniEndAction AniEndAction = AniEndAction.setActiveFalse, VoidDelegateT functionCalledWhenFinish = null) {
		enabled = true;
		this.colors = colors;
		this.timeInBetween = timeInBetween;
		this.curveMode = curveMode;

		// Sets all four channels, alpha included, on the material; the text mesh check comes
		// later.
		myMaterial.color = colors[0];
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
			// Each once segment is measured from colors[0]: with colours A, B, C and timeInBetween
			// 1, velocity holds B-A and C-A per second.
			for (i=1;i<colors.Length;i++) {
				velocity[i-1] = (colors[i] - colors[0])/timeInBetween;
			}
			// Counter runs 0..Length-2. With 4 colours it takes 0, 1 and 2.
			maxCounter = colors.Length - 1;
			break;
		}


		if (timeUntilDestroy > 0) {
			aniEndAction = AniEndAction;
			StartCoroutine (end(timeUntilDestroy));
			this.functionCalledWhenFinish = functionCalledWhenFinish;
		}

		//if it is a tk2dText, access to tk2dTextMesh
		tk2dTextMeshScript = GetComponent<tk2dTextMesh> ();
		// When a text mesh is found, Update and pause write to it, followed by Commit, instead of
		// to the material.
		if (tk2dTextMeshScript != null) {
			istkText = true;
		}


		return this;
	}


	public Animate_ColorWithoutAlpha reInit (float timeInBetween = 0.02f, float timeUntilDestroy = -1, AniEndAction AniEndAction = AniEndAction.setActiveFalse, VoidDelegateT functionCalledWhenFinish = null) {
		enabled = true;
		StopAllCoroutines();
		this.timeInBetween = timeInBetween;
		// Refills the array init allocated; curveMode and colors stay as init set them.
		if (curveMode == CurveMode.normal) {
			for (i = 0; i < colors.Length - 1; i++) {
				velocity[i] = (colors[i+1] - colors[i])/timeInBetween;
			}
			velocity[colors.Length-1] = (colors[0] - colors[colors.Length-1])/timeInBetween;
		} else if (curveMode == CurveMode.once) {
			for (i=1;i<colors.Length;i++) {
				velocity[i-1] = (colors[i] - colors[0])/timeInBetween;
			}
		}
		if (timeUntilDestroy > 0) {
			aniEndAction = AniEndAction;
			StartCoroutine (end(timeUntilDestroy));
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

			// In once mode every step restarts from the rgb of colors[0]; the current alpha is
			// carried over unchanged.
			if (curveMode == CurveMode.once) {
				if (istkText) {
					tk2dTextMeshScript.color = new Color(colors[0].r, colors[0].g, colors[0].b, tk2dTextMeshScript.color.a);//only change rgb
					tk2dTextMeshScript.Commit();
				} else
					myMaterial.color = new Color(colors[0].r, colors[0].g, colors[0].b, myMaterial.color.a);//only change rgb

			} else {
				if (istkText) {
					tk2dTextMeshScript.color = new Color(colors[counter].r, colors[counter].g, colors[counter].b, tk2dTextMeshScript.color.a);//only change rgb
					tk2dTextMeshScript.Commit();
				} else
					myMaterial.color = new Color(colors[counter].r, colors[counter].g, colors[counter].b, myMaterial.color.a);//only change rgb
			}

			timePassed-=timePassed;
		}

		
		// The alpha of the velocity is zeroed so alpha never drifts; none has no case here and
		// adds nothing.
		switch (curveMode) {
		case CurveMode.normal:
		case CurveMode.once:
			if (istkText) {
				tk2dTextMeshScript.color += new Color(velocity[counter].r, velocity[counter].g, velocity[counter].b, 0f) * Time.deltaTime;
				tk2dTextMeshScript.Commit();
			} else
				myMaterial.color += new Color(velocity[counter].r, velocity[counter].g, velocity[counter].b, 0f) * Time.deltaTime;
			break;
		}
	}


	/// <summary>
	/// Restores the rgb of colors[0] on the active target, rewinds counter and stops Update;
	/// timePassed is kept.
	/// </summary>
	public override void pause () {
		if (istkText) {
			tk2dTextMeshScript.color = new Color(colors[0].r, colors[0].g, colors[0].b, tk2dTextMeshScript.color.a);
			tk2dTextMeshScript.Commit();
		}
		else
			myMaterial.color = new Color(colors[0].r, colors[0].g, colors[0].b, myMaterial.color.a);
		counter = 0;
		enabled = false;
	}


	public override void unPause () {
		enabled = true;
	}


	/// <summary>
	/// Timer started by init or reInit: after the wait it restores the rgb of colors[0] on the
	/// material, then applies aniEndAction.
	/// </summary>
	IEnumerator end (float timeUntilDestroy) {
		yield return new WaitForSeconds (timeUntilDestroy);

		myMaterial.color = new Color (colors[0].r, colors[0].g, colors[0].b, myMaterial.color.a);//only change rgb

		endBehaviour ();
	}




}
