/*
 * Spins the object each frame at rotaAngle degrees per second per axis.
 */
using UnityEngine;

public class AutoRotation_M : MonoBehaviour
{
	public Vector3 rotaAngle;

	void Update()
	{
		transform.eulerAngles += new Vector3(rotaAngle.x * Time.deltaTime, rotaAngle.y * Time.deltaTime, rotaAngle.z * Time.deltaTime);
	}
}
