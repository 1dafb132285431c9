/*
 * Aims a sound wave from beside the camera at one enemy, or attaches it to the camera for an
 * attack on all, facing the shared effect point's yaw. Either way, it is destroyed after 1 s. The
 * all-target case also plays the camera animation 0.2 s in.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundWave : GamePlayEffectBase
{
	public bool isAllAttrack;

	private bool isAbsolutePos;

	private Vector3 absolutePos;

	public override void EffectInit()
	{
		if (!isAllAttrack)
		{
			base.transform.position = LabyrinthCamera.myT.position;
			// The rotation is set before Translate, so the offset runs along the effect point's
			// axes.
			base.transform.eulerAngles = BriviriaParticleBank.instance.EffectPos_T.eulerAngles;
			base.transform.Translate((-2f + _playerMonsterInstance.myT.position.x) * 0.75f, -0.5f, 0f);
			base.transform.LookAt(_enemyInstance.effectPos);
			Object.Destroy(base.gameObject, 1f);
		}
		else
		{
			// Stays a child of the camera, so it moves with the camera until it is destroyed.
			base.transform.parent = LabyrinthCamera.myT;
			base.transform.localPosition = Vector3.zero;
			base.transform.eulerAngles = new Vector3(0f, BriviriaParticleBank.instance.EffectPos_T.eulerAngles.y, 0f);
			StartCoroutine(DelayCameraAnimation());
			Object.Destroy(base.gameObject, 1f);
		}
	}

	private IEnumerator DelayCameraAnimation()
	{
		yield return new WaitForSeconds(0.2f);
		LabyrinthCamera.parent.GetComponent<Animation>().Play();
	}
}
