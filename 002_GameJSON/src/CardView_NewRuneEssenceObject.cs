/*
 * Holds the rune-essence object's particle systems so the get animation can start or stop each
 * effect by name.
 */
using UnityEngine;

public class CardView_NewRuneEssenceObject : iMonoBehaviour {
    public ParticleSystem drop_PS;
    public ParticleSystem sparking_PS;
    public ParticleSystem shinning_PS;
    public ParticleSystem sunShine_PS;
    public ParticleSystem hightSpark_PS;
    public ParticleSystem hightSpark2_PS;
    public ParticleSystem rainbow_PS;

    public void PlayDropParticles()
    {
        drop_PS.Play();
    }

    public void StopDropParticles()
    {
        drop_PS.Stop();
    }

    public void PlayShinningParticles()
    {
        shinning_PS.Play();
    }

    public void StopShinningParticles()
    {
        shinning_PS.Stop();
    }

    public void PlaySparkingParticles()
    {
        sparking_PS.Play();
    }

    public void PlayExplosionParticles()
    {
        // The explosion starts three systems together: sunShine and both hightSpark systems.
        sunShine_PS.Play();
        hightSpark_PS.Play();
        hightSpark2_PS.Play();
    }

    public void PlayRainbowParticles()
    {
        rainbow_PS.Play();
    }

    /// <summary>
    /// Empty body, so calls leave the object unchanged.
    /// </summary>
    public void Rotate(float times, float duration) 
    {
    }
}
