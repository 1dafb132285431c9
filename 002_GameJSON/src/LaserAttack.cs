/*
 * Stretches a trail from the player monster to the enemy in 0.15 seconds. Update widens it until
 * delayReleaseLaserObject sets laserEnd, then narrows it until the component disables itself.
 */
using UnityEngine;
using System.Collections;

public class LaserAttack : GamePlayEffectBase {

	TrailRenderer trailRenderer;
	float laserwidth;
	bool laserEnd = false ;

	public override void EffectInit(){


		Transform startT = transform;
		Vector3 start = _playerMonsterInstance.myT.position;

		Vector3 enemyPos = GUILib.cameraPosToGUICameraPos (_enemyInstance.effectPos);
		enemyPos = _enemyInstance.monsterFaceT.GetComponentInChildren<EnemyInstanceReference>().transform.position;

		float animTime = 0.15f;

		// A TrailRenderer is required on this same object.
		trailRenderer = transform.GetComponent<TrailRenderer>();
		trailRenderer.startWidth = 0.1f;
		trailRenderer.endWidth = 0.1f;
		laserwidth = 0.1f;

		startT.position = start;


		AniLib.Position_AniCurve (startT, new Keyframe[] { new Keyframe (0, start.x), new Keyframe (animTime, enemyPos.x)},
			new Keyframe[] { new Keyframe (0, start.y), new Keyframe (animTime, enemyPos.y)},
			new Keyframe[] { new Keyframe (0, transform.position.z), new Keyframe (animTime, enemyPos.z)}).CreateEnd (animTime, AniEndAction.None, null);

		StartCoroutine (delayReleaseLaserObject ());
	}

	/// <summary>
	/// The trail widens for 0.2 s and narrows for 0.15 s, then Update stops running. Starting from
	/// 0.1, that gives about 0.46 and then 0.19. Resetting laserEnd means a re-enabled component
	/// widens again.
	/// </summary>
	IEnumerator delayReleaseLaserObject(){

		yield return new WaitForSeconds (0.2f);
		laserEnd = true;

		yield return new WaitForSeconds (0.15f);
		this.enabled = false;
		laserEnd = false;

	}

	void Update(){
		if(!laserEnd)laserwidth += Time.deltaTime*1.80f;
		else laserwidth -= Time.deltaTime*1.80f;

		trailRenderer.startWidth = trailRenderer.endWidth = laserwidth ;
	}

}
