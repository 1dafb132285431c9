/*
 * Moves the effect over 1 s with iTween, to the enemy's EnemyInstanceReference child for one
 * target or to a fixed screen point for all. In both cases it is destroyed after timeToDestroy
 * seconds.
 */
using UnityEngine;

public class Reigan : GamePlayEffectBase
{
	public bool isAllAttrack;

	public float timeToDestroy = 1f;

	public override void EffectInit()
	{
		if (!isAllAttrack)
		{
			iTween.MoveTo(base.gameObject, _enemyInstance.monsterFaceT.GetComponentInChildren<EnemyInstanceReference>().transform.position, 1f);
		}
		else
		{
			Vector3 position = new Vector3(2f, -1f, GUILib.getLayerZPos(-14));
			iTween.MoveTo(base.gameObject, position, 1f);
		}
		Object.Destroy(base.gameObject, timeToDestroy);
	}
}
