/*
 * Each frame, particles with less than 0.65 s of life left are pulled toward the HP icon's x and y
 * while keeping their own z. A particle that reaches that point is removed by setting its lifetime
 * to zero.
 */
using UnityEngine;
using System.Collections;

public class GetHPEffect : iMonoBehaviour {

	public Vector3 finalPos;
	/// <summary>
	/// GetParticles fills at most the array's length, so no more than 1000 particles are handled
	/// per frame.
	/// </summary>
	public ParticleSystem.Particle[] particles = new ParticleSystem.Particle[1000];		
	
	// Update is called once per frame
	void Update () {
		int length = this.particleSystem.GetParticles(particles);
		for(int i = 0; i < length; i++)
		{
			// A Lerp factor of deltaTime × 4 closes about 6.7% of the remaining gap per frame at
			// 60 fps, so particles ease in rather than move at a fixed speed.
			if(particles[i].remainingLifetime < 0.65f)
			particles[i].position = Vector3.Lerp(particles[i].position, 
			                                       new Vector3(Labyrinth.instance.HpIconPos().x, 
			                                                   Labyrinth.instance.HpIconPos().y, particles[i].position.z), Time.deltaTime * 4f);
			// Unity's == on Vector3 allows a tiny difference, so "arrived" means within roughly
			// 1e-5 units.
			if(particles[i].position == new Vector3(Labyrinth.instance.HpIconPos().x,
			                                        Labyrinth.instance.HpIconPos().y, particles[i].position.z))
			{
				particles[i].remainingLifetime = 0f;
			}
		}
		this.particleSystem.SetParticles(particles, length);
	}

	/// <summary>
	/// Grows each particle's size slightly. Particles with at least 1 s of life left wait 0.01 s
	/// each and then jump most of the way toward a point 0.15 below the HP icon. It works on the
	/// shared particles array.
	/// </summary>
	IEnumerator ParticlesAnimation()
	{
		int length = this.particleSystem.GetParticles(particles);
		for(int i = 0; i < length; i++)
		{
			particles[i].size += 0.001f;
			if(particles[i].remainingLifetime >= 1)
			{
				yield return new WaitForSeconds(0.01f);
				particles[i].position = Vector3.Lerp(particles[i].position, 
				                                     new Vector3(Labyrinth.instance.HpIconPos().x, 
				            Labyrinth.instance.HpIconPos().y - 0.15f, particles[i].position.z), Time.deltaTime * 100f);
			}
			MenuLayer.DisableMenuBackground();
		}
	}
}
