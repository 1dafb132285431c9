/*
 * Draws the outline returned by GetLine as sprites and plays a short pop-in on it. Init sets up
 * the base grid plus one material and UV sets for corner squares and edge bars. Draw replaces any
 * previous outline with a new object tree, one child per loop, and starts an animation through
 * EffectDoingCC. That animation moves from scale 1.3 and alpha 0.2 towards scale 1 and alpha 1.
 * Destroy removes the current outline.
 */
using System.Collections.Generic;
using UnityEngine;

public class TOSPuzzleBorder : PuzzleBorder {

	Vector2[] effectSquareUV;
	Vector2[] effectRectUV;
	Vector2[] effectRectRotatedUV;
	Material effectSquareMat;

	Transform effectParentT;

	public TOSPuzzleBorder() {
	}

	public void Init(int width, int height, Vector3 bottomLeftCorner, 
					  float eachGemWidth, float eachGemHeight, bool redDot=true) {
		base.Init(width, height, bottomLeftCorner, eachGemWidth, eachGemHeight);

		effectSquareMat = new Material(ShaderLib.normalShader);
		effectSquareMat.mainTexture = ResourcesManager.TextureLoader.LoadMiscTexture("combo_blog_T128_RGBA4");
		if(redDot) {
			effectSquareUV = MaterialLib.GetUV(20.5f, 64, 33, 33, 128);
		}
		else {
			effectSquareUV = MaterialLib.GetUV(20.5f, 20, 33, 33, 128);
		}
		effectRectUV = MaterialLib.GetUV(110.5f, 64.5f, 40, 129, 128);
		// The same UV corners shifted by one place, used for horizontal bars so the bar texture is
		// applied in rotated order.
		effectRectRotatedUV = new Vector2[]{effectRectUV[1], effectRectUV[2], effectRectUV[3], effectRectUV[0]};
	}

	/// <summary>
	/// posIndex goes straight to GetLine as cell indices. The loop roots are grouped under one
	/// parent placed at their mean position, so the 1.3 scale and the animation act around the
	/// outline's centre.
	/// </summary>
	public void Draw(int[] posIndex) {
		if(effectParentT != null) {
			Object.Destroy(effectParentT.gameObject);
		}

		Vector3[][] lines = GetLine(posIndex);

		effectSquareMat.color = new Color(1,1,1,0);
		Transform effectHelpParentT = new GameObject().transform;
		Transform[] parentT = new Transform[lines.Length];
		Vector3 averagePos = Vector3.zero;
		for(int i=0; i<lines.Length; i++) {
			parentT[i] = Draw(lines[i]);
			averagePos += parentT[i].position;
		}
		averagePos/=lines.Length;
		effectHelpParentT.position = averagePos;
		for(int i=0; i<lines.Length; i++) {
			parentT[i].parent=effectHelpParentT;
		}
		effectParentT = effectHelpParentT;
		effectParentT.localScale = new Vector3(1.3f, 1.3f, 1.3f);

		AniLib.Self_AniCurve(EffectDoingCC, 
							 new Keyframe[]{new Keyframe(0,0), new Keyframe(0.1f, 1.0f)});
	}
	public void Destroy() {
		if(effectParentT != null) {
			Object.Destroy(effectParentT.gameObject);
		}
	}
	/// <summary>
	/// Each segment of the closed polyline gets a square at its start point and a bar at its
	/// midpoint; the repeated last point gets no square of its own because it is the first point
	/// again.
	/// </summary>
	Transform Draw(Vector3 [] pos) {
		Transform effectT = new GameObject().transform;

		Transform helpT;
		GameObject helpObj;
		float averageX=0;
		float averageY=0;
		List<Transform> childT = new List<Transform>();
		for(int i=0; i<pos.Length-1; i++) {
			helpObj = CreateRect.Create(0.08f, effectSquareMat, effectSquareUV);
			helpT = helpObj.transform;
			helpT.position = pos[i];
			childT.Add(helpT);
			averageX+=helpT.position.x;
			averageY+=helpT.position.y;
			// Equal x means a vertical segment. The length argument is half the segment length
			// minus 0.08*5/6, so a segment of length 1 gives about 0.4333.
			if(Mathf.Approximately(pos[i].x, pos[i+1].x)) {
				helpObj = CreateRect.Create(0.08f, Mathf.Abs(pos[i].y-pos[i+1].y)/2-0.08f*5/6, effectSquareMat, 
											effectRectUV, 128/2);
			}
			else {
 				helpObj = CreateRect.Create(Mathf.Abs(pos[i].x-pos[i+1].x)/2-0.08f*5/6, 0.08f, effectSquareMat, 
											effectRectRotatedUV, 128/2);
			}
			helpT = helpObj.transform;
			helpT.position = (pos[i]+pos[i+1])/2;
			childT.Add(helpT);
			averageX+=helpT.position.x;
			averageY+=helpT.position.y;
		}
		// The root is moved to the children's mean x,y before they are attached; setting a
		// Transform's parent in Unity keeps world positions, so the children stay where they are.
		effectT.position+=new Vector3(averageX/childT.Count, averageY/childT.Count, childT[0].position.z);

		for(int i=0; i<childT.Count; i++) {
			childT[i].parent = effectT;
		}

		// Moving the root to z 0 after attaching shifts every child by the same z offset.
		effectT.position = new Vector3(effectT.position.x, effectT.position.y, 0);
		return effectT;
	}
	void EffectDoingCC(float v, ref bool isEnd) {
		// Ends the animation once the outline has been destroyed.
		if(effectParentT == null) {
			isEnd = true;
			return;
		}
		// v 0 gives scale 1.3 and alpha 0.2; v 1 gives scale 1 and alpha 1.
		effectParentT.localScale = new Vector3(1.3f, 1.3f, 1.3f)-new Vector3(0.3f*v, 0.3f*v, 0.3f*v);
		effectSquareMat.color = new Color(1,1,1,0.2f+0.8f*v);
	}
}
