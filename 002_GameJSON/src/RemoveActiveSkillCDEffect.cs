/*
 * EffectActivate starts both particle systems together.
 */
using UnityEngine;

public class RemoveActiveSkillCDEffect : MonoBehaviour
{
	public ParticleSystem part1;
	public ParticleSystem part2;

	public void EffectActivate()
	{
        part1.Play();
		part2.Play();
	}
}
