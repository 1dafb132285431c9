/*
 * Pre-emptive enemy attribute used with the mini-game floor. On entering battle, it sends two
 * particle lines from the enemy to the floor's button, plays an explosion, and fully charges the
 * bar. Without that floor, it simply returns control.
 */
using System.Collections;
using UnityEngine;

public class PreEmptive_ChargeFeverEA : PreEmptive_EA {
	Object linePrefab;
	Object explodePrefab;

	public PreEmptive_ChargeFeverEA() {

	}
	
	protected override void SecondActivate(EnemyInstance enemyInstance) {
		linePrefab = Resources.Load("MiniGame/chargePlayerPS_Pink");
		explodePrefab = Resources.Load("MiniGame/chargeBarSkillPS");
		_enemyInstance.DisplayBossIcon(IconIndex.ICON223);
	}
	
	protected override void SecondDeActivate() {
		linePrefab = null;
		explodePrefab = null;
	}
	
	protected override void EnterBattleZoneFunction() {
		if (MiniGame_FloorAttribute.instance != null) {
			// Two lines are launched: one at once and one 0.2 seconds later.
			CoroutineControl.instance.StartCoroutine(StartAnimation(-1f));
			CoroutineControl.instance.StartCoroutine(StartAnimation(0.2f));
		}
		else {
			ReturnControlToPlayer();
		}
	}
	
	IEnumerator StartAnimation(float waitTime=-1f) {
		Vector3 fromPos = GUILib.cameraPosToGUICameraPos(_enemyInstance.effectPos);
		Vector3 toPos = MiniGame_FloorAttribute.instance.buttonT.position;
		// The line travels just in front of the button's depth, and its start point is set to that
		// same depth so the z curve stays flat.
		toPos.z--;
		fromPos.z = toPos.z;

		if (waitTime >= 0f) {
			yield return new WaitForSeconds(waitTime);
		}
		
		var t = ((GameObject)Instantiate(linePrefab, fromPos, Quaternion.identity)).transform;
		// Moves the line along per-axis curves over 0.6 seconds. The null check covers a line
		// already destroyed while the curve is still running.
		AniLib.Self_AniCurve(delegate(Vector3 v, ref bool isEnd) {
			if (t != null) {
				t.position = v;
			}
		}, new Keyframe[] { new Keyframe(0f, fromPos.x, 0f, -6f), new Keyframe(0.6f, toPos.x, 0f, 0f) },
		new Keyframe[] { new Keyframe(0f, fromPos.y, 0f, -5f), new Keyframe(0.6f, toPos.y, 1f, 0f) },
		new Keyframe[] { new Keyframe(0f, fromPos.z), new Keyframe(0.6f, fromPos.z) });
		CoroutineControl.instance.StartCoroutine(WaitAnimation(t));
	}
	/// <summary>
	/// The explosion appears 0.2 seconds after the line starts, and the line is destroyed at about
	/// 0.6 seconds, when its curve ends. The bar is then fully charged and control is returned,
	/// once for each line.
	/// </summary>
	IEnumerator WaitAnimation(Transform t) {
		yield return new WaitForSeconds(0.2f);
		Destroy(Instantiate(explodePrefab, MiniGame_FloorAttribute.instance.buttonT.position + new Vector3(0, 0, -1f), Quaternion.identity), 2.5f);
		yield return new WaitForSeconds(0.4f);
		if (t != null) {
			Destroy(t.gameObject, 0.05f);
		}
		MiniGame_FloorAttribute.instance.FullyChargeBar();
		ReturnControlToPlayer();
	}
}
