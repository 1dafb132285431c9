/*
 * Breaks a field into shards, one per transform under group_T. Init records each shard's start
 * position and an outward force, and gives every child renderer one shared copy of a material so a
 * single tint controls them all. FadeIn and FadeOut animate that tint's alpha through
 * UpdateControl.myEvent. Break adds per-frame motion in which each shard drifts by its force while
 * force.y keeps falling, and that motion stops when the fade-out reaches zero. Reset restores the
 * shards and forces recorded by Init, which must run before any other call.
 */
using UnityEngine;
using System;

public class IceFlowerField : MonoBehaviour {

	public Transform group_T;
	public Transform[] fieldFragments_T;
	public Vector3[] fieldFragments_V3;
	public Vector3[] force;
	public Vector3[] oriForce;

	public Renderer[] fieldFragments_R;
	public Material field_Mat;

	public float alpha = 0;
	public float timeForBreak = 0;
	public void Init ()
	{
		fieldFragments_T = group_T.GetComponentsInChildren<Transform>();
		fieldFragments_V3 = new Vector3[fieldFragments_T.Length];

		force = new Vector3[fieldFragments_T.Length];
		oriForce = new Vector3[fieldFragments_T.Length];

		for (int i=0; i<fieldFragments_T.Length ; i++) {		
			fieldFragments_V3[i] = fieldFragments_T[i].position;

			// Index 0 is group_T itself, because GetComponentsInChildren includes the root, so it
			// keeps zero force.
			if(i > 0) {				
				float randomZ, randomY;
				// Both branches of the conditional yield localPosition.z. Z is scaled by 1 to 2,
				// e.g. 0.4 becomes 0.4 to 0.8, and the force uses a fifth of the result.
				randomZ = ((fieldFragments_T[i].localPosition.z > 0) ? fieldFragments_T[i].localPosition.z: fieldFragments_T[i].localPosition.z) * UnityEngine.Random.Range(1.0f, 2.0f);
				randomY = fieldFragments_T[i].localPosition.y + UnityEngine.Random.Range (0.0f, 1.0f);

				force[i] = new Vector3(0, randomY/5 , randomZ/5);
				oriForce[i] = force[i];
			}


		}

		fieldFragments_R = group_T.GetComponentsInChildren<Renderer>();

		// The copy of the first renderer's material is shared by all the renderers, so the fades
		// never edit the original material.
		field_Mat = new Material(fieldFragments_R[0].material);

		foreach(Renderer renderer in fieldFragments_R)
		{
			renderer.material = field_Mat;
		}
	}

	public void FadeIn()
	{
		alpha = 0;
		UpdateControl.myEvent -= FadeInUpdate;
		UpdateControl.myEvent -= FadeOutUpdate;
		UpdateControl.myEvent += FadeInUpdate;
	}

	public void FadeInUpdate()
	{
		// Fades in at 4 per second (about 0.25 s) and, in FadeOutUpdate, out at 2 per second
		// (about 0.5 s from full).
		alpha += Time.deltaTime*4;
		if(alpha>1.0f)
		{
			UpdateControl.myEvent -= FadeInUpdate;
			alpha = 1f;
		}
		field_Mat.SetColor("_TintColor", new Color(1, 1, 1, alpha));

	}

	public void FadeOut()
	{
		UpdateControl.myEvent -= FadeInUpdate;
		UpdateControl.myEvent -= FadeOutUpdate;
		UpdateControl.myEvent += FadeOutUpdate;
	}

	public void FadeOutUpdate()
	{
		alpha -= Time.deltaTime*2;
		if(alpha < 0)
		{
			UpdateControl.myEvent -= FadeOutUpdate;
			// Break's motion ends together with the fade-out, and the shards stay where they
			// stopped until Reset.
			UpdateControl.myEvent -= BreakAnimationUpdate;
			alpha = 0;
		}

		field_Mat.SetColor("_TintColor", new Color(1, 1, 1, alpha));
	}

	public void Break()
	{
		UpdateControl.myEvent -= BreakAnimationUpdate;
		UpdateControl.myEvent += BreakAnimationUpdate;
		FadeOut();
	}

	public void BreakAnimationUpdate()
	{
		for (int i = 0; i<fieldFragments_T.Length; i++) {
            force[i] -= new Vector3(0, Time.deltaTime, 0);
            // Moves each shard in local space by force times 30 per second. For example, force.y
            // 0.2 moves 6 units per second upward at first, and that speed shrinks as force.y
            // loses 1 per second.
            fieldFragments_T[i].Translate(force[i].x*Time.deltaTime*30, force[i].y*Time.deltaTime*30, force[i].z*Time.deltaTime*30);
		}
	}

	public void Reset()
	{
		for (int i=0; i<fieldFragments_T.Length ; i++) {		
			fieldFragments_T[i].position = fieldFragments_V3[i];
			force[i] = oriForce[i];
		}
	}

	public void Destory()
	{

	}
}
