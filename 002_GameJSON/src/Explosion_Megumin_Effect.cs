/*
 * Plays an explosion: a sound, all child particle systems and a camera sequence, then calls the
 * caller's action. The sequence is a coroutine hosted on CoroutineControl.instance, so it keeps
 * running if this object is disabled. It turns on motion blur, shakes the camera after 1.8
 * seconds, then turns both off and invokes the stored callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class Explosion_Megumin_Effect : MonoBehaviour
{
    System.Action _skillCallBack;

    public void initExplosion(System.Action skillCallBack)
    {
        this._skillCallBack = skillCallBack;
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.konosuba_megumin_explosion),true);
        foreach (ParticleSystem part in this.gameObject.GetComponentsInChildren<ParticleSystem>())
        {
            part.Play();
                
        }
        CoroutineControl.instance.StartCoroutine(shackCamera());
    }

    /// <summary>
    /// Stops only the particles; a running camera sequence and its callback still go on.
    /// </summary>
    public void StopAll()
    {
        foreach (ParticleSystem part in this.gameObject.GetComponentsInChildren<ParticleSystem>())
        {
            part.Stop();

        }
    }

    IEnumerator shackCamera()
    {
        // Blur is skipped on low-end devices and in desert stages.
        if(Native.SystemInformation.IsLowEndDevice == false && DontBlurScene() == false)
            LabyrinthCamera.thisCamera.GetComponent<MotionBlur>().enabled = true;
        yield return new WaitForSeconds(1.8f);
        Animate_Vibrate animate_Vibrate = LabyrinthCamera.thisCamera.gameObject.AddComponent<Animate_Vibrate>();
        animate_Vibrate.init(0.001f, 15, 0.0075f, 2f, AniEndAction.DO_NOTHING, null);
        animate_Vibrate.timeScale = 1f;
        animate_Vibrate.distanceScale = 0.75f;
        animate_Vibrate.enabled = true;
        
        yield return CoroutineControl.wait1;
        // Disabled whether or not it was enabled above.
        LabyrinthCamera.thisCamera.GetComponent<MotionBlur>() .enabled = false;
        animate_Vibrate.enabled = false;
        // The vibrate component is disabled now and removed from the camera after 10 seconds.
        Destroy(animate_Vibrate, 10f);
        // Runs last, so the skill continues only after the shake ends.
        _skillCallBack();
    }

    bool DontBlurScene()
    {
        // Each link is null-checked, so a missing floor or stage allows blur.
        if (Game.runtimeData.currentFloor != null && Game.runtimeData.currentFloor.stage != null && Game.runtimeData.currentFloor.stage.scene == Stage.Scene.DESERT)
            return true;

        return false;
    }
}
