/*
 * Each frame, once the particle system has stopped playing, destroys its own object, or its
 * parent's object when killParent is set.
 */
using UnityEngine;

public class ParticleKill : iMonoBehaviour {
	public bool killParent;
	
	void Update () {
		if( !this.particleSystem.isPlaying )
		{
			if (!killParent)
			{
				Destroy(this.gameObject);
			}
			else
			{
				Destroy(this.transform.parent.gameObject);
			}
		}
	}
}
