/*
 * Init tilts the impulse object randomly by up to 45 degrees either way on X; Update then grows it
 * uniformly by 3 per second, so Init must run first.
 */
using UnityEngine;

public class ImpulseGropSetting : MonoBehaviour
{
	public GameObject impulse_GO;

	private Transform impulse_T;

	public Renderer part1_R;

	public Renderer part2_R;

	private float scale;

	public void Init()
	{
		impulse_GO.transform.Rotate(Random.Range(-45f, 45f), 0f, 0f);
		impulse_T = impulse_GO.transform;
	}

	private void Update()
	{
		scale += Time.deltaTime * 3f;
		impulse_T.localScale = new Vector3(scale, scale, scale);
	}
}
