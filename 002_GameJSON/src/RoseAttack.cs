/*
 * Places the effect just in front of one enemy's face, or 2 units along the shared effect point's
 * local y axis for an attack on all. It then detaches the effect so it stays where it was placed.
 * In the all-target case, the camera animation also plays 0.1 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoseAttack : GamePlayEffectBase
{
	public bool isAllAttack;

	public override void EffectInit()
	{
		if (!isAllAttack)
		{
			base.transform.parent = _enemyInstance.monsterFaceT;
			base.transform.localPosition = new Vector3(0f, 0f, -0.1f);
			base.transform.parent = null;
		}
		else
		{
			base.transform.parent = BriviriaParticleBank.instance.EffectPos_T;
			// Local (0, 2, 0) is measured in the effect point's own axes and scale.
			base.transform.localPosition = new Vector3(0f, 2f, 0f);
			base.transform.parent = null;
			base.transform.eulerAngles = BriviriaParticleBank.instance.EffectPos_T.eulerAngles;
			StartCoroutine(DelayCameraAnimation());
		}
	}

	private IEnumerator DelayCameraAnimation()
	{
		yield return new WaitForSeconds(0.1f);
		LabyrinthCamera.parent.GetComponent<Animation>().Play();
	}
}
