/*
 * Snaps the effect onto the bank anchor's position and rotation; CameraAni plays the Animation on
 * the camera's parent.
 */
using UnityEngine;

public class Waterspout_AllAttack : GamePlayEffectBase
{
    public override void EffectInit()
    {
        transform.position = BriviriaParticleBank.instance.EffectPos_T.position;
        transform.eulerAngles = BriviriaParticleBank.instance.EffectPos_T.eulerAngles;
    }

    public void CameraAni()
    {
        LabyrinthCamera.parent.GetComponent<Animation>().Play();
    }
}
