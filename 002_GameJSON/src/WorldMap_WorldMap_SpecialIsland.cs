/*
 * Bobs the object vertically in a triangle wave between y -5 and 5 over a two-second cycle,
 * stepping about every 0.033 seconds by the time accumulated since the last step.
 */
using UnityEngine;

public class WorldMap_WorldMap_SpecialIsland : iMonoBehaviour
{
	private float dt;
	private float nextTime;
	private float time;
	private float val;

	private void Update ()
	{
		dt += Time.deltaTime;
		if (Time.time >= nextTime)
		{
			nextTime = Time.time + 0.033f;
			time -= dt;
			if (time <= 0f)
			{
				time = 2f;
			}
			if (time >= 1f)
			{
				val = (1f - (time - 1f)) / 1f;
				val = (val * 10f) - 5f;
			}
			else
			{
				val = time / 1f;
				val = (val * 10f) - 5f;
			}
			transform.localPosition = new Vector3(0f, val, transform.localPosition.z);
			dt = 0f;
		}
	}
}
