/*
 * Light variant of the punch effect with the same two modes. Alone, it flies about 0.2 s from
 * beside the camera to the enemy's effect position, its x path randomly bowed or straight. Against
 * all targets, it starts at the shared effect point, and AllAttackProcess fires punches in array
 * order every 0.2 s, replaying the camera animation after each one. PunchProcess moves each punch
 * to its paired target and then shows the paired hit effect. The arrays must line up by index.
 */
using System.Collections;
using UnityEngine;

public class PunchLightAttack : GamePlayEffectBase
{
	public bool isAllAttack;

	public Transform[] punchArray;

	public Transform[] punchTargetArray;

	public GameObject[] hieEffectArray_GO;

	public override void EffectInit()
	{
		if (!isAllAttack)
		{
			base.transform.position = LabyrinthCamera.myT.position;
			base.transform.Translate((-2f + _playerMonsterInstance.myT.position.x) * 0.75f, -0.5f, 0f);
			Vector3 targetPos = _enemyInstance.effectPos;
			Vector3 startPos = base.transform.position;
			float duration = 0.20000002f;
			// -1, 0 or 1 from the int overload. A value of 0 zeroes the tangents, so the x path is
			// straight.
			int bowSide = Random.Range(-1, 2);
			AniLib.Position_AniCurve(base.transform, new Keyframe[2]
			{
				new Keyframe(0f, startPos.x, 0f, 30 * bowSide),
				new Keyframe(duration, targetPos.x, -30 * bowSide, 0f)
			}, new Keyframe[2]
			{
				new Keyframe(0f, startPos.y),
				new Keyframe(duration, targetPos.y)
			}, new Keyframe[2]
			{
				new Keyframe(0f, startPos.z),
				new Keyframe(duration, targetPos.z)
			}).CreateEnd(duration, AniEndAction.Destroy, null);
		}
		else
		{
			// Uses the parent only to land on the effect point. After unparenting, the world
			// position is kept and no longer follows that point.
			base.transform.parent = BriviriaParticleBank.instance.EffectPos_T;
			base.transform.localPosition = new Vector3(0f, 0f, 0f);
			base.transform.parent = null;
			base.transform.eulerAngles = BriviriaParticleBank.instance.EffectPos_T.eulerAngles;
			StartCoroutine(AllAttackProcess());
		}
	}

	private IEnumerator AllAttackProcess()
	{
		Animation animate = LabyrinthCamera.parent.GetComponent<Animation>();
		// Stopped up front so each later Play restarts the animation as a fresh shake per punch.
		animate.Stop();
		float aimFlyingTime = 0.20000002f;
		for (int i = 0; i < punchArray.Length; i++)
		{
			StartCoroutine(PunchProcess(i, aimFlyingTime));
			yield return new WaitForSeconds(aimFlyingTime);
			animate.Play();
		}
	}

	/// <summary>
	/// The start position is each punch's current world position.
	/// </summary>
	private IEnumerator PunchProcess(int i, float aimFlyingTime)
	{
		punchArray[i].gameObject.SetActive(true);
		AniLib.Position_AniCurve(punchArray[i], new Keyframe[2]
		{
			new Keyframe(0f, punchArray[i].position.x, 0f, 0f),
			new Keyframe(aimFlyingTime, punchTargetArray[i].position.x, 0f, 0f)
		}, new Keyframe[2]
		{
			new Keyframe(0f, punchArray[i].position.y),
			new Keyframe(aimFlyingTime, punchTargetArray[i].position.y)
		}, new Keyframe[2]
		{
			new Keyframe(0f, punchArray[i].position.z),
			new Keyframe(aimFlyingTime, punchTargetArray[i].position.z)
		}).CreateEnd(aimFlyingTime, AniEndAction.DestroyKeepAni, null);
		// After the flight, the punch is hidden and its hit effect at the same index is shown.
		yield return new WaitForSeconds(aimFlyingTime);
		punchArray[i].gameObject.SetActive(false);
		hieEffectArray_GO[i].SetActive(true);
	}
}
