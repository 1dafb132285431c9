/*
 * Pulls this object's particles toward a target point set by IntEffect, which also sets startLife
 * and speed and enables the component. Each frame, particles whose remaining lifetime is below
 * startLife are moved toward finalPos's x and y, keeping their own z. A particle that arrives is
 * removed by zeroing its lifetime. EnabledFalse turns the component off after a delay, which stops
 * this pulling.
 */
using UnityEngine;
using System.Collections;

public class MonsterLvUpEffect : iMonoBehaviour {

	private float startLife;
	public Vector3 movePos;
	public Vector3 finalPos;
	public ParticleSystem.Particle[] particles = new ParticleSystem.Particle[1000];		
	public float speed;
	
	// Update is called once per frame
	void Update () {
		int length = this.particleSystem.GetParticles(particles);
		for(int i = 0; i < length; i++)
		{
			// The pull gets stronger as a particle ages past startLife. For example, with speed 2,
			// startLife 1 and 0.5 s left, the factor is deltaTime × 2 × 0.5, which is about 1.7%
			// of the gap per frame at 60 fps.
			if(particles[i].remainingLifetime < startLife)
				particles[i].position = Vector3.Lerp(particles[i].position, 
				                                     new Vector3(finalPos.x, 
				            finalPos.y, particles[i].position.z), Time.deltaTime * speed * (startLife - particles[i].remainingLifetime));
			if(particles[i].position == new Vector3(finalPos.x,
				            finalPos.y, particles[i].position.z))
			{
				particles[i].remainingLifetime = 0f;
			}
		}
		this.particleSystem.SetParticles(particles, length);
	}
	
	/// <summary>
	/// Works the same way as GetHPEffect's coroutine of this name. It aims at the HP icon, not at
	/// finalPos.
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

	/// <summary>
	/// The time argument is not read here.
	/// </summary>
	public void IntEffect(Vector3 pos, float time, float startLife ,float speed)
	{
		finalPos = pos;
		enabled = true;
		this.startLife = startLife;
		this.speed = speed;
	}

	IEnumerator EnabledFalse(float time)
	{
		yield return new WaitForSeconds(time);
		enabled = false;
	}


}
