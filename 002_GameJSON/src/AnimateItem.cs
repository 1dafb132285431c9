/*
 * Swaps one displayed object for another by scaling. Animate_SwapObject shrinks the original to
 * zero while a temporary object grows in its place, holds it, and then reverses. The new look
 * comes from writing UVs to the temporary object's mesh, and Init must run before Play.
 * Animate_ThisComboText springs a Transform's scale around 1 and unsubscribes itself after a set
 * number of crossings.
 */
using UnityEngine;


public class Animate_SwapObject
{
	public Transform oriT;
	public Transform tmpDisplayT;
	GameObject tmpDisplayGO;
	Mesh mesh;
	float oriTScale;
	float tmpDisplayTScale;
	public const float time = 2.8f;
	float timePassed;
	Ani ani1;
	Ani ani2;

	public Animate_SwapObject()
	{

	}

	public void Init(Transform oriT, Transform tmpDisplayT)
	{
		// sharedMesh is the shared asset, so writing uv in Play changes every MeshFilter that uses
		// this mesh.
		mesh = tmpDisplayT.GetComponent<MeshFilter>().sharedMesh;
		this.oriT = oriT;
		oriTScale = oriT.localScale.x;
		this.tmpDisplayT = tmpDisplayT;
		tmpDisplayT.parent = oriT.parent;
		tmpDisplayTScale = tmpDisplayT.localScale.x;
		tmpDisplayGO = tmpDisplayT.gameObject;
		tmpDisplayGO.SetActive(false);
	}

	public void Play(Vector2[] uv)
	{
		mesh.uv = uv;
		timePassed = 0f;
		// Offsets z by -0.03 so the two objects do not sit at the same depth.
		tmpDisplayT.position = oriT.position + new Vector3(0f, 0f, -.03f);
		// Ends any swap that is still running, so a new Play restarts both curves.
		if (ani1 != null) ani1.End();
		if (ani2 != null) ani2.End();
		tmpDisplayGO.SetActive(true);
		// oriT shrinks to 0 by 0.35 s, stays at 0 until 2.45 s, and grows back by time (2.8 s);
		// ani2 mirrors this on tmpDisplayT.
		ani1 = AniLib.ScaleXY_AniCurve(oriT, new Keyframe[]{
			new Keyframe(0, oriTScale),
			new Keyframe(.35f, 0), new Keyframe(2.45f, 0),
			new Keyframe(time, oriTScale),
		});
		ani1.CreateEnd(time, AniEndAction.doNothing, delegate { ani1 = null; });
		ani2 = AniLib.ScaleXY_AniCurve(tmpDisplayT, new Keyframe[]{
			new Keyframe(0, 0),
			new Keyframe(.35f, tmpDisplayTScale),
			new Keyframe(2.45f, tmpDisplayTScale),
			new Keyframe(time, 0),
		});
		// Clearing the field and hiding the object at the end means a later Play starts from a
		// hidden display.
		ani2.CreateEnd(time, AniEndAction.doNothing, delegate { ani2 = null; tmpDisplayGO.SetActive(false);});
	}
}

public class Animate_ThisComboText : AniOne
{
	public float springiness;
	public float decay;
	public float velocity = 10;
	public float targetValue;
	public float currentValue;
	public float numOfTimePassOrigin;
	public int numOfTimePassOriginBeforeEnd;
	public bool isLargerThanOrigin = true;

	public Animate_ThisComboText()
	{
	}

	public void UpdateScaleWithCheck()
	{
		myT.localScale = new Vector3(1 + currentValue, 1 + currentValue, 1 + currentValue);
		velocity += (targetValue - currentValue) * springiness - velocity * decay * Time.deltaTime;
		currentValue += velocity * Time.deltaTime;
		if ((isLargerThanOrigin && myT.localScale.x < 1) || (!isLargerThanOrigin && myT.localScale.x > 1)){
			isLargerThanOrigin = !isLargerThanOrigin;
			if (++numOfTimePassOrigin >= numOfTimePassOriginBeforeEnd){
				// Removing the method from myEvent stops further calls; no End() is used here.
				UpdateControl.myEvent -= UpdateScaleWithCheck;
			}
		}
	}
}
