/*
 * On low-end devices only, a positive maxAMount caps the attached particle system's particle
 * count.
 */
using UnityEngine;

public class LowEndParticle : iMonoBehaviour
{
    public int maxAMount;

	void Awake ()
    {
        if ( !Native.SystemInformation.IsLowEndDevice )
        {
            return;
        }

        if ( maxAMount > 0 )
        {
            particleSystem.maxParticles = maxAMount;
        }
	}
}
