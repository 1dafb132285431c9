/*
 * After 2.5 seconds, stops the legacy particle emitter and zeroes particle lifetimes.
 */
using UnityEngine;

public class SnowTime : iMonoBehaviour
{
	public float TimeCount;

	private void Start()
	{
	}

	private void Update()
	{
		TimeCount += Time.deltaTime;
		if (TimeCount >= 2.5f)
		{
			particleEmitter.emit = false;
			particleEmitter.minEnergy = 0f;
			particleEmitter.maxEnergy = 0f;
		}
	}
}
