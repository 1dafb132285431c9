/*
 * Throws a flip-flop at one enemy, or sweeps a pair of flip-flops across the screen for an attack
 * on all. For a single target, the object flies from beside the camera to the enemy's effect
 * position in 0.4 s while RotationUpdate1 spins the flip-flop. HitAfter then bounces it away in a
 * random arc and swaps the spin to RotationUpdate2. For all targets, the parent swings 180 degrees
 * in yaw over 0.3 s while shrinking and regrowing, and the camera animation plays 0.1 s in. Both
 * spin handlers hang on the shared UpdateControl.myEvent and must be removed from it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Owl_FlipFlops : GamePlayEffectBase
{
	public Transform flipFlops_T;

	public Transform flipFlopsParent_T;

	public bool isAllAttrack;

	/// <summary>
	/// Static, so it is shared by every instance and toggled after each all-target sweep. When
	/// false, the next sweep turns from -180 to 0 degrees; when true, from 0 to -180.
	/// </summary>
	private static bool isLeft = false;

	private Vector3 aimPos;

	public override void EffectInit()
	{
		if (!isAllAttrack)
		{
			base.transform.position = LabyrinthCamera.myT.position;
			// The offset runs along the object's own axes: (player x - 2) * 0.75 sideways and 0.5
			// down. For example, player x 3 gives 0.75.
			base.transform.Translate((-2f + _playerMonsterInstance.myT.position.x) * 0.75f, -0.5f, 0f);
			aimPos = _enemyInstance.effectPos;
			Vector3 position = base.transform.position;
			float flightTime = 0.4f;
			AniLib.Position_AniCurve(base.transform, new Keyframe[2]
			{
				new Keyframe(0f, position.x, 0f, 0f),
				new Keyframe(flightTime, aimPos.x, 0f, 0f)
			}, new Keyframe[2]
			{
				new Keyframe(0f, position.y),
				new Keyframe(flightTime, aimPos.y)
			}, new Keyframe[2]
			{
				new Keyframe(0f, position.z),
				new Keyframe(flightTime, aimPos.z)
			}).CreateEnd(flightTime, AniEndAction.DestroyKeepAni, HitAfter);
			base.transform.LookAt(_enemyInstance.effectPos);
			flipFlops_T.localEulerAngles = Vector3.zero;
			UpdateControl.myEvent += RotationUpdate1;
		}
		else
		{
			base.transform.position = new Vector3(2f, -1.3f, GUILib.getLayerZPos(GUIDepthLayer.monsterFace));
			StartCoroutine(DelayCameraAnimation());
			float sweepTime = 0.3f;
			if (!isLeft)
			{
				// Turns the flip-flops and the parent in advance so this sweep starts at -180 yaw
				// and ends at 0.
				flipFlops_T.Rotate(0f, 0f, 180f);
				flipFlopsParent_T.eulerAngles = new Vector3(0f, -180f, 0f);
			}
			flipFlopsParent_T.gameObject.SetActive(true);
			AniLib.Rotate_AniCurve(flipFlopsParent_T, new Keyframe[2]
			{
				new Keyframe(0f, 0f),
				new Keyframe(0f, 0f)
			}, new Keyframe[2]
			{
				new Keyframe(0f, -180f * (isLeft ? 0f : 1f)),
				new Keyframe(sweepTime, -180f * (isLeft ? 1f : 0f))
			}, new Keyframe[2]
			{
				new Keyframe(0f, 0f),
				new Keyframe(0f, 0f)
			}, WrapMode.Default).CreateEnd(sweepTime, AniEndAction.Destroy, null);
			// Scale dips from 2.25 to 1.5 at the halfway point (0.15 s) and is back at 2.25 when
			// the sweep ends.
			AniLib.Scale_AniCurve(flipFlopsParent_T, new Keyframe[3]
			{
				new Keyframe(0f, 2.25f),
				new Keyframe(sweepTime * 0.5f, 1.5f),
				new Keyframe(sweepTime, 2.25f)
			}, new Keyframe[3]
			{
				new Keyframe(0f, 2.25f),
				new Keyframe(sweepTime * 0.5f, 1.5f),
				new Keyframe(sweepTime, 2.25f)
			}, new Keyframe[3]
			{
				new Keyframe(0f, 2.25f),
				new Keyframe(sweepTime * 0.5f, 1.5f),
				new Keyframe(sweepTime, 2.25f)
			}).CreateEnd(sweepTime, AniEndAction.DestroyKeepAni, null);
			isLeft = !isLeft;
		}
	}

	private void HitAfter(Transform t)
	{
		// Over 1 s, x drifts up to 3 units either way, while y rises 1.5 to 2 units by the
		// midpoint and ends 3 below the hit point.
		AniLib.Position_AniCurve(flipFlops_T, new Keyframe[2]
		{
			new Keyframe(0f, aimPos.x, 0f, 0f),
			new Keyframe(1f, aimPos.x + Random.Range(-3f, 3f), 0f, 0f)
		}, new Keyframe[3]
		{
			new Keyframe(0f, aimPos.y, 0f, 0f),
			new Keyframe(0.5f, aimPos.y + Random.Range(1.5f, 2f), 0f, 0f),
			new Keyframe(1f, aimPos.y - 3f, 0f, 0f)
		}, new Keyframe[2]
		{
			new Keyframe(0f, aimPos.z),
			new Keyframe(1f, aimPos.z)
		}).CreateEnd(1f, AniEndAction.Destroy, null);
		flipFlops_T.localEulerAngles = new Vector3(0f, 90f, 270f);
		// This is the only place RotationUpdate1 is removed from the event.
		UpdateControl.myEvent -= RotationUpdate1;
		UpdateControl.myEvent += RotationUpdate2;
	}

	private void RotationUpdate1()
	{
		// Adds 720 * dt / 0.3 + 0.2 degrees per call. At dt = 1/60, that is 40.2 degrees.
		flipFlops_T.localEulerAngles += new Vector3(0f, 0f, 720f * Time.deltaTime / 0.3f + 0.2f);
	}

	private void RotationUpdate2()
	{
		// Unity's null check turns true once the flip-flop is destroyed, and the handler then
		// unsubscribes itself.
		if (flipFlops_T != null)
		{
			flipFlops_T.Rotate(0f, 50f, 0f);
		}
		else
		{
			UpdateControl.myEvent -= RotationUpdate2;
		}
	}

	private void OnDestroy()
	{
		// Removes the second spin handler if this object is destroyed while it is still
		// subscribed.
		UpdateControl.myEvent -= RotationUpdate2;
	}

	private IEnumerator DelayCameraAnimation()
	{
		yield return new WaitForSeconds(0.1f);
		LabyrinthCamera.parent.GetComponent<Animation>().Play();
	}
}
