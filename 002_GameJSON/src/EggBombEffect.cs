/*
 * Flies the effect from its screen position over 0.75 seconds: x goes to 2.0, y rises 0.2 by 0.3
 * seconds and then falls to -2.3, and z stays on layer 8. The flight ends with FALLINTOHUB, and
 * the object is destroyed after 1.5 seconds.
 */
using UnityEngine;

public class EggBombEffect : GamePlayEffectBase {
	
	public override void EffectInit()
	{
		Vector3 gUIPositionFromWorldPosition = GUILib.cameraPosToGUICameraPos(transform.position);

		AniLib.Position_AniCurve( transform, new Keyframe[] {
			new Keyframe(0.00f, gUIPositionFromWorldPosition.x), 
			new Keyframe(0.75f, 2.0f) 
		},  new Keyframe[] { 
			new Keyframe(0.00f, gUIPositionFromWorldPosition.y), 
			new Keyframe(0.30f, gUIPositionFromWorldPosition.y + 0.2f, -10.0f, -10.0f), 
			new Keyframe(0.75f, -2.3f, 10.0f, 0.0f)
		}, new Keyframe[] { 
			new Keyframe(0.00f, GUILib.getLayerZPos(8)),
			new Keyframe(0.75f, GUILib.getLayerZPos(8))
		} ).CreateEnd(0.75f, AniEndAction.FALLINTOHUB, null);
		
		Destroy(this.gameObject, 1.5f);
	}
}
