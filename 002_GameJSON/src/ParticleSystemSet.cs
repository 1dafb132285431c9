using UnityEngine;

/// <summary>
/// A group of particle effects shown and hidden together (the soul core states of the refine
/// panel): Init gathers the group's particle systems, SetActive shows it playing or hides it
/// stopped.
/// </summary>
public class ParticleSystemSet : MonoBehaviour
{
	public ParticleSystem[] particleSystems = new ParticleSystem[0];

	public void Init()
	{
		if (particleSystems == null || particleSystems.Length == 0)
		{
			particleSystems = GetComponentsInChildren<ParticleSystem>(true);
		}
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
		foreach (ParticleSystem particle in particleSystems)
		{
			if (particle == null)
			{
				continue;
			}
			if (active)
			{
				particle.Play();
			}
			else
			{
				particle.Stop();
			}
		}
	}
}
