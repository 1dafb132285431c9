/*
 * Tilts 10 to 14 degrees on Z, then spins 25 degrees per frame about Y.
 */
using UnityEngine;

public class StunEffectControl : MonoBehaviour
{
	private float speed;

	private void Start()
	{
		base.transform.eulerAngles = new Vector3(0f, 0f, Random.Range(10, 15));
	}

	private void Update()
	{
		base.transform.Rotate(0f, 25f, 0f);
	}
}
