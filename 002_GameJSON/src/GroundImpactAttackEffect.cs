/*
 * Places an impact effect near the current enemy, or across a fixed span for an all-target attack.
 * It moves there with iTween over one second and is destroyed after timeToDestroy seconds.
 */
using UnityEngine;

public class GroundImpactAttackEffect : GamePlayEffectBase
{
	public bool direction;
	public bool isAllAttrack;
	public float width_2d = 0f;
	public float left_2d = 0;
	public float left_3d = 0;
	public float right_2d = 0;
	public float right_3d = 0;
	public float width_3d = 0;
	public float start_3d_x = 0;
	public float floatingZ = 0;
	public float all_z = 0;
	public Camera gameplay2dCamera;
	public Vector3 start_v3 = new Vector3(0, 0, 0);
	public Vector3 end_v3 = new Vector3(0, 0, 0);
	public Vector3 startPosition = new Vector3(0, 0, 0);
	public Vector3 targetPosition = new Vector3(0, 0, 0);
	public float timeToDestroy = 1.0f;
	public float effect_z = 4;
	public float effect_y = 0.4f;
	public float effect_y_all = 0.4f;
	public float effect_z_all = -3;


	public override void EffectInit()
	{
		// Offset added to every position below, 0.85 down and 0.5 deeper, so the effect sits under
		// and behind its reference point.
		Vector3 vec_temp = new Vector3 (0, -0.85f, 0.5f);

		Vector3 targetPos = _enemyInstance.monsterFaceT.GetComponentInChildren <EnemyInstanceReference>().transform.position+ vec_temp;
		// The last two assignments decide the result: the effect starts at x 4 and moves to x 0.
		// Both points are at y -1 and at GUILib's depth for layer -14, plus the offset.
		if (isAllAttrack) {
			targetPos = new Vector3 (4, -1, GUILib.getLayerZPos (-14))+vec_temp;
			gameObject.transform.position = new Vector3 (0, -1, GUILib.getLayerZPos (-14))+vec_temp;
			targetPos = new Vector3 (0, -1, GUILib.getLayerZPos (-14))+vec_temp;
			gameObject.transform.position = new Vector3 (4, -1, GUILib.getLayerZPos (-14))+vec_temp;
		}


		iTween.MoveTo (gameObject, targetPos, 1.0f);
		Destroy (gameObject, timeToDestroy);
	}

}
