/*
 * Holds left and right particle systems and stops both in StopEffect.
 */
using UnityEngine;

public class UseHpAttack_1 : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void StopEffect()
	{
		this.psLeft.Stop();
		this.psRight.Stop();
	}

	public ParticleSystem psLeft;

	public ParticleSystem psRight;

	private float speed;
}
