/*
 * Each frame, reads every particle of the emitter, eases its velocity toward zero by Lerp with
 * Time.deltaTime, and writes the array back so the particles slow down.
 */
using UnityEngine;

public class ComboEffectParticle : MonoBehaviour {
	public ParticleEmitter comboEffect_PE;

	public Particle[] particles;
	// Use this for initialization
	void Start () {
		particles = comboEffect_PE.particles;
	}
	
	// Update is called once per frame
	void Update () {
		particles = comboEffect_PE.particles;
		for(int i = 0; i < particles.Length; i++)
		{
			particles[i].velocity = Vector3.Lerp(particles[i].velocity, 
			                                     new Vector3(0,0,0), Time.deltaTime);
		}
		// The particles property hands out an array copy, so the changed velocities take effect
		// only after this assignment.
		comboEffect_PE.particles = particles;
	}
}
