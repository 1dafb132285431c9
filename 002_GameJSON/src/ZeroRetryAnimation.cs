/*
 * Play starts the particle effect, resets the object's local scale to one and plays a cutscene
 * sound effect.
 */
using UnityEngine;

public class ZeroRetryAnimation : MonoBehaviour
{
	public ParticleSystem ps1;
	public Transform inner_container;

	public void Play()
	{
		ps1.Play();
		transform.localScale = Vector3.one;
		AudioController.sfx.Play(TOS.SfxId.CUTSCENE_FX01);
	}
}
