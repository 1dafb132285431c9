/*
 * Turns this object every frame to face the camera passed to Init.
 */
using UnityEngine;

public class LookAtTarget : MonoBehaviour
{
	private Transform target_T;

	private Transform myT;

	private void Awake()
	{
		myT = base.gameObject.transform;
	}

	public void Init(Camera camera)
	{
		target_T = camera.transform;
	}

	private void Update()
	{
		myT.LookAt(target_T);
	}
}
