/*
 * Pins the bar at local x -268 and layers its parts by local z: hp 0.3, loss 0.2, spin 0.1, border
 * 0.
 */
using UnityEngine;

public class TGS_ProgressBar_Adjust : iMonoBehaviour
{
	public Transform border;
	public Transform hp;
	public Transform loss;
	public Transform spin;

	public void DoAdjust()
	{
		transform.localPosition = new Vector3(-268f, 0, 0f);

		adjustZ(border, 0);
		adjustZ(hp, 0.3f);
		adjustZ(loss, 0.2f);
		adjustZ(spin, 0.1f);
	}

	void adjustZ(Transform go, float z)
	{
		Vector3 oldPos = go.localPosition;
		go.localPosition = new Vector3(oldPos.x, oldPos.y, z);
	}
}
