/*
 * Sends an ice effect from beside the camera into the enemy for a single target. For an all-target
 * attack it instead sets the effect on the shared anchor and starts the camera animation shortly
 * after.
 */
using UnityEngine;
using System.Collections;

public class IceAttack : GamePlayEffectBase {

    public bool isAllAttrack = false;

    public override void EffectInit()
    {
		if (!isAllAttrack) {

			transform.position = LabyrinthCamera.myT.position;
			transform.eulerAngles = BriviriaParticleBank.instance.EffectPos_T.eulerAngles;

			// The sideways shift follows the player monster's x, giving 0 at x 2 and 1.5 at x 4.
			// It moves along the object's own axes, which now match the anchor's rotation.
			transform.Translate((-2 + _playerMonsterInstance.myT.position.x)*0.75f, -0.5f, 0);

			Vector3 targetPos = _enemyInstance.effectPos;

			Vector3 startPos = transform.position;
			float animTimes = 0.3f;

			AniLib.Position_AniCurve(transform, new Keyframe[] { new Keyframe(0, startPos.x), new Keyframe(animTimes, targetPos.x) },
			new Keyframe[] { new Keyframe(0, startPos.y), new Keyframe(animTimes, targetPos.y) },
			new Keyframe[] { new Keyframe(0, startPos.z), new Keyframe(animTimes, targetPos.z - 0.15f) }).CreateEnd(animTimes, AniEndAction.None, ParentToEnemy);

			transform.LookAt(_enemyInstance.effectPos);
		}else{

			transform.parent = BriviriaParticleBank.instance.EffectPos_T;
			transform.localPosition = new Vector3 (0, 0, 0);
			transform.eulerAngles = BriviriaParticleBank.instance.EffectPos_T.eulerAngles;

			StartCoroutine (DelayCameraAnimation ());
		}
    }

	/// <summary>
	/// Runs when the 0.3 s flight ends. Parenting to the enemy face keeps the effect on the enemy
	/// until it is hidden 0.8 s later.
	/// </summary>
	public void ParentToEnemy(Transform t){

		transform.parent = _enemyInstance.monsterFaceT;


        StartCoroutine(DisableSmaillEffect());
	}

    IEnumerator DisableSmaillEffect()
    {
        yield return new WaitForSeconds(0.8f);
        gameObject.SetActive(false);
    }

	IEnumerator DelayCameraAnimation(){
		// The camera animation starts 0.67 s after the effect is set up.
		yield return new WaitForSeconds (0.67f);
		LabyrinthCamera.parent.GetComponent<Animation>().Play ();
	}

}
