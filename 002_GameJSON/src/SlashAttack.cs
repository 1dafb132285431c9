/*
 * Shows a slash in one of three modes, checked in order: enemy attack, single target, all targets.
 * Enemy and all-target slashes show the big group, tilted near vertical, and last 1.5 s. A
 * single-target slash shows the small group at the enemy's effect position mapped into GUI camera
 * space, at any angle, and lasts 1 s.
 */
using System.Collections;
using UnityEngine;

public class SlashAttack : GamePlayEffectBase
{
	public GameObject smallGroup;

	public GameObject bigGroup;

	public bool isAllAttrack;

	public bool isEnemyAttack;

	private bool isAbsolutePos;

	private Vector3 absolutePos;

	public override void EffectInit()
	{
		if (isEnemyAttack)
		{
			// Set through SetIsAbsolutePos and SetAbsolutePos. Both must be called before
			// EffectInit to have any effect.
			if (isAbsolutePos)
			{
				base.transform.position = absolutePos;
			}
			else
			{
				base.transform.position = new Vector3(2f, -2.5f, GUILib.getLayerZPos(8));
			}
			// Random.Range(0, 2) is 0 or 1, so the angle is 90 or 270 degrees, plus or minus up to
			// 25.
			base.transform.eulerAngles = new Vector3(0f, 0f, Random.Range(0, 2) * 180 + 90f + Random.Range(-25f, 25f));
			bigGroup.SetActive(true);
			Object.Destroy(base.gameObject, 1.5f);
		}
		else if (!isAllAttrack)
		{
			base.transform.eulerAngles = new Vector3(0f, 0f, Random.Range(0f, 360f));
			base.transform.position = GUILib.cameraPosToGUICameraPos(_enemyInstance.effectPos);
			// Keeps the mapped x and y but forces the depth to the GUI layer.
			base.transform.position = new Vector3(base.transform.position.x, base.transform.position.y, GUILib.getLayerZPos(-14));
			smallGroup.SetActive(true);
			Object.Destroy(base.gameObject, 1f);
		}
		else
		{
			base.transform.position = new Vector3(2f, -1f, GUILib.getLayerZPos(-14));
			base.transform.eulerAngles = new Vector3(0f, 0f, Random.Range(0, 2) * 180 + 90f + Random.Range(-25f, 25f));
			bigGroup.SetActive(true);
			StartCoroutine(DelayCameraAnimation());
			Object.Destroy(base.gameObject, 1.5f);
		}
	}

	private IEnumerator DelayCameraAnimation()
	{
		yield return new WaitForSeconds(0.05f);
		LabyrinthCamera.parent.GetComponent<Animation>().Play();
	}

	public void SetAbsolutePos(Vector3 value)
	{
		absolutePos = value;
	}

	public void SetIsAbsolutePos(bool value)
	{
		isAbsolutePos = value;
	}
}
