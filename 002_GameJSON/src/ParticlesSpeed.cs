/*
 * Pushes each live particle by a constant velocity (x, y, z) per second on top of the system's own
 * motion, reading and writing up to 1000 particles per frame.
 */
using UnityEngine;

public class ParticlesSpeed : iMonoBehaviour
{
	private void Awake()
	{
		this.oX = this.x;
		this.oY = this.y;
		this.oZ = this.z;
		this.Speed = new Vector3(this.x, this.y, this.z);
	}

	private void Update()
	{
		int count = base.particleSystem.GetParticles(this.particles);
		// Rebuilt each frame so edits to x, y and z apply at once; oX, oY and oZ keep the values
		// from Awake.
		this.Speed = new Vector3(this.x, this.y, this.z);
		for (int i = 0; i < count; i++)
		{
			this.particles[i].position += new Vector3(this.Speed.x * Time.deltaTime, this.Speed.y * Time.deltaTime, this.Speed.z * Time.deltaTime);
		}
		base.particleSystem.SetParticles(this.particles, count);
	}

	public Vector3 Speed;

	public float x;

	public float y;

	public float z;

	public float oX;

	public float oY;

	public float oZ;

	public ParticleSystem.Particle[] particles = new ParticleSystem.Particle[1000];
}
