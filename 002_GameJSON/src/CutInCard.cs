/*
 * Drives a card cut-in flash. AddUpdateEvent starts the child particle systems and hooks
 * FlashEffectScale into the shared UpdateControl.myEvent tick. Each tick grows the particles'
 * start sizes until more than 1.2 seconds have passed. It then hides the card renderers, stops the
 * particles, unhooks itself and spawns the CutIn/Brust prefab, which is destroyed after 2 seconds.
 */
using UnityEngine;

public class CutInCard : MonoBehaviour
{
	public GameObject cardObject;

	public ParticleSystem[] flashEffect;

	public Renderer[] cardRendererArray;

	private float time;

	private bool InitBrust;

	private void Awake()
	{
		flashEffect = cardObject.GetComponentsInChildren<ParticleSystem>();
	}

	public void CardAnimationPLay()
	{
		cardObject.GetComponent<Animation>().Play();
	}

	public void PlayFlashEffect()
	{
		foreach (ParticleSystem particleSystem in flashEffect)
		{
			// The first particle system found under cardObject is skipped here, but
			// StopFlashEffect still stops it.
			if (particleSystem != flashEffect[0])
			{
				particleSystem.Play();
			}
		}
	}

	public void StopFlashEffect()
	{
		foreach (Renderer renderer in cardRendererArray)
		{
			renderer.enabled = false;
		}
		foreach (ParticleSystem particleSystem in flashEffect)
		{
			particleSystem.Stop();
		}
	}

	public void FlashEffectScale()
	{
		time += Time.deltaTime;
		foreach (ParticleSystem particleSystem in flashEffect)
		{
			if (particleSystem == flashEffect[1])
			{
				particleSystem.startSize += 4f * Time.deltaTime;
			}
			else
			{
				particleSystem.startSize += particleSystem.startSize * 0.2f * Time.deltaTime;
			}
		}
		if (time > 1.2f)
		{
			StopFlashEffect();
			UpdateControl.myEvent -= FlashEffectScale;
			Object.Destroy(Object.Instantiate(Resources.Load("CutIn/Brust"), base.transform.position, Quaternion.identity) as GameObject, 2f);
		}
	}

	public void AddUpdateEvent()
	{
		PlayFlashEffect();
		UpdateControl.myEvent += FlashEffectScale;
	}
}
