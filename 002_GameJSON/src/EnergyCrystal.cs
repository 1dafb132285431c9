/*
 * Shows a crystal as an always-visible "off" sprite plus an "on" sprite that is either shown and
 * animated through PresetAnimation.EnergyCrystal or stopped and hidden. The Set methods pick red
 * or gray, normal or big sprite names, then call StartAnim or StopAnim.
 */
using UnityEngine;

public class EnergyCrystal : MonoBehaviour
{
    public tk2dSprite crystal_on;
    public tk2dSprite crystal_off;
    public Material EnergyCrytalMat;
    public ParticleSystem sparkAnim1;
    public ParticleSystem sparkAnim2;
    public ParticleSystem sparkAnim3;

    /// <summary>
    /// With the default true, EnergyCrytalMat is applied; either way the on-sprite is activated and
    /// animated.
    /// </summary>
    public void Setup(bool useEnergyCrytalMat = true)
    {
        if (useEnergyCrytalMat)
        {
            crystal_on.GetComponent<Renderer>().material = EnergyCrytalMat;
        }
        StartAnim();
    }

    public void SetRedCrystal()
    {
        crystal_on.SetSprite("Red_Crystal_Grow");
        crystal_off.SetSprite("Red_Crystal_Off");
        crystal_on.GetComponent<Renderer>().material = EnergyCrytalMat;
        // Each channel divided by 255 gives roughly (1, 0.59, 0.59), a pale red, applied to all
        // three spark systems.
        sparkAnim1.startColor = new Color(255f / 255f, 150f / 255f, 150f / 255f);
        sparkAnim2.startColor = new Color(255f / 255f, 150f / 255f, 150f / 255f);
        sparkAnim3.startColor = new Color(255f / 255f, 150f / 255f, 150f / 255f);
        PlayAnim();
        StartAnim();
    }

    public void PlayAnim()
    {
        // Only the first spark system is played here.
        if (sparkAnim1 != null)
        {
            sparkAnim1.Play();
        }
    }

    public void SetGrayCrystal()
    {
        crystal_off.SetSprite("Gray_Crystal_Off");
        StopAnim();
    }

    public void SetRedBigCrystal()
    {
        crystal_on.SetSprite("Red_Crystal_Grow");
        crystal_off.SetSprite("Red_Crystal_Big_Off");
        crystal_on.GetComponent<Renderer>().material = EnergyCrytalMat;
        StartAnim();
    }

    public void SetGrayBigCrystal()
    {
        crystal_off.SetSprite("Gray_Crystal_Big_Off");
        crystal_on.GetComponent<Renderer>().material = EnergyCrytalMat;
        StopAnim();
    }

    public void StartAnim()
    {
        crystal_on.gameObject.SetActive(true);
        // Stopping first means every StartAnim call begins the preset animation from a stopped
        // state.
        PresetAnimation.EnergyCrystal.Stop(crystal_on);
        PresetAnimation.EnergyCrystal.Start(crystal_on);
    }

    public void StopAnim()
    {
        PresetAnimation.EnergyCrystal.Stop(crystal_on);
        crystal_on.gameObject.SetActive(false);
    }

    private void Update()
    {

    }
}
