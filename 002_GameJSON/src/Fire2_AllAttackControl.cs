/*
 * Plays an attack-all fire effect in two stages. EffectInit places the trail at the attacking
 * monster's position with z forced to -5, animates it over 0.2 s to x 2, y 1 and z + 3, and then
 * shows it. When the curve ends, TrailEffectEnd moves the first burst object to the shared effect
 * anchor. BrustProcess then switches on the remaining burst objects one at a time, 0.05 s apart,
 * playing a sound after each.
 */
using UnityEngine;
using System.Collections;

public class Fire2_AllAttackControl : GamePlayEffectBase {
	public GameObject[] burstGroup;

	public Transform trailEffect_T;



	public override void EffectInit ()
	{
		Vector3 mPos = _playerMonsterInstance.myT.position;

		mPos.z = -5;
		trailEffect_T.position = mPos;

		float moveTime = 0.2f;

		AniLib.Position_AniCurve(trailEffect_T, new Keyframe[]{new Keyframe(0,mPos.x,0,0),
			new Keyframe(moveTime,2,0,0)}, 
		                         new Keyframe[]{new Keyframe(0,mPos.y),
			new Keyframe(moveTime,1)}, 
		                         new Keyframe[]{new Keyframe(0,mPos.z),
			new Keyframe(moveTime,mPos.z+3)}
		                         
		                         ).
			CreateEnd(moveTime, AniEndAction.localPosition,
		                 TrailEffectEnd);

		trailEffect_T.gameObject.SetActive(true);

	}
		
	void TrailEffectEnd(Transform t)
	{
		// Element 0 is only positioned and rotated here; it is not activated by this class.
		burstGroup[0].transform.position = BriviriaParticleBank.instance.EffectPos_T.position;
		burstGroup[0].transform.localRotation = BriviriaParticleBank.instance.EffectPos_T.localRotation;
		StartCoroutine(BrustProcess());
	}

	IEnumerator BrustProcess()
	{
		// Starts at 1, so with n burst objects this takes about (n - 1) × 0.05 s.
		for(int i = 1; i < burstGroup.Length; i++)
		{
			burstGroup[i].SetActive(true);
			yield return new WaitForSeconds(0.05f);

			AudioController.sfx.Play(Sound1.instance.middleAttackEffect[8], true, false);
		}
	}
}
