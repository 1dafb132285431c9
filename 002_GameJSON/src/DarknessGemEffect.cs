/*
 * Holds a particle system reference for other code to drive.
 */
using UnityEngine;

public class DarknessGemEffect : MonoBehaviour
{
	public ParticleSystem ParticleSystem;
}
