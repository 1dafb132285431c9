/*
 * Tints a charge-up particle effect by element code and starts two of its three systems.
 * DestroyEffect stops those two, fires the third as a burst halfway through the particle lifetime,
 * and removes the object after 1 s. DelayDestroy does the same after 0.4 s, but only when a caller
 * runs it through StartCoroutine.
 */
using UnityEngine;
using System.Collections;

public class ChargeEffectControl : MonoBehaviour 
{
    public ParticleSystem particleLight_ps;
    public ParticleSystem particleLight2_ps;
    public ParticleSystem light_ps;

    public void Init(int element)
    {
        // Element codes 1 to 5 pick tints with 0.8 alpha; any other value keeps opaque white.
        Color color = new Color(1,1,1,1);

        switch (element)
        {
            case 1: color = new Color(180f / 255f, 1f, 1f, 0.8f); break;
            case 2: color = new Color(1f, 170f / 255f, 0f, 0.8f); break;
            case 3: color = new Color(86f / 255f, 1f, 156f / 255f, 0.8f); break;
            case 4: color = new Color(1f, 1f, 160f / 255f, 0.8f); break;
            case 5: color = new Color(226f / 255f, 122f / 255f, 1f, 0.8f); break;
        }
        
        particleLight_ps.startColor = color;
        light_ps.startColor = color;
        // The burst system is tinted here but not played; BurstLight starts it.
        particleLight2_ps.startColor = color;

        particleLight_ps.Play();
        light_ps.Play();
    }

    

    public void DestroyEffect()
    {
        particleLight_ps.Stop();
        light_ps.Stop();

        StartCoroutine(BurstLight());

        // The burst appears only if half of particleLight_ps.startLifetime is under 1 s, since the
        // object is gone at 1 s.
        Destroy(gameObject, 1f);
    }

    /// <summary>
    /// Because this is a public IEnumerator, calling it directly runs nothing; it must be passed to
    /// StartCoroutine.
    /// </summary>
    public IEnumerator DelayDestroy()
    {
        yield return new WaitForSeconds(0.4f);

        DestroyEffect();
    }

    IEnumerator BurstLight()
    {
        yield return new WaitForSeconds(particleLight_ps.startLifetime / 2f);
        particleLight2_ps.Play();
    }
}
