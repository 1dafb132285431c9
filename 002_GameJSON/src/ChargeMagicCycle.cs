/*
 * Runs a timed charge circle. Iint scales the particle sizes and speeds, then a coroutine plays
 * the circle and light, adds the two particle systems 0.5 s later, stops all four after another 1
 * s, and destroys the object 2 s after that so emitted particles can die out.
 */
using UnityEngine;
using System.Collections;

public class ChargeMagicCycle : MonoBehaviour 
{
    public ParticleSystem particle1_ps;
    public ParticleSystem particle2_ps;

    public ParticleSystem magicCycle_ps;

    public ParticleSystem light_ps;

    public void Iint(float size, float speed)
    {
        // The factor is size / 2: size 2 leaves values unchanged and size 4 doubles them. Values
        // are multiplied in place, so repeated calls compound.
        particle1_ps.startSize *= size / 2;
        particle2_ps.startSize *= size / 2;
        magicCycle_ps.startSize *= size / 2;
        light_ps.startSize *= size / 2;

        particle1_ps.startSpeed *= speed / 2;
        particle2_ps.startSpeed *= speed / 2;
       
        StartCoroutine(PlayEffect());
    }

    void Update()
    {
        // Spins 10° per frame without deltaTime, so the spin rate follows the frame rate.
        particle1_ps.transform.Rotate(0, 0, 10);
    }

    IEnumerator PlayEffect()
    {
        magicCycle_ps.Play();
        light_ps.Play();
        yield return new WaitForSeconds(0.5f);
        particle1_ps.Play();
        particle2_ps.Play();
        yield return new WaitForSeconds(1f);
       
        
        particle1_ps.Stop();
        particle2_ps.Stop();
        magicCycle_ps.Stop();
        light_ps.Stop();

        yield return new WaitForSeconds(2f);

        Destroy(gameObject);
    }
}
