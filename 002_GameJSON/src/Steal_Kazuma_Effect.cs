/*
 * Plays a steal effect: a sound, plus all child particles restarted from the beginning with Stop
 * then Play. After 1.8 seconds StopEffect stops them, calls the stored callback, moves the object
 * under RestoreGameplay.gameObjectDestoryEachGameT and deactivates it.
 */
using UnityEngine;

public class Steal_Kazuma_Effect : MonoBehaviour
{
    System.Action _skillCallBack;

    public void initSteal(System.Action skillCallBack)
    {
        this._skillCallBack = skillCallBack;
        AudioController.sfx.Play(Sound1.instance.LoadSound1(Sound1.Sound1AudioClip.konosuba_kazuma_steal_sound), true);
        foreach (ParticleSystem part in this.gameObject.GetComponentsInChildren<ParticleSystem>())
        {
            part.Stop();
            part.Play();

        }
        
        Invoke("StopEffect",1.8f);
    }

    void StopEffect()
    {
        foreach (ParticleSystem part in this.gameObject.GetComponentsInChildren<ParticleSystem>())
        {
            part.Stop();

        }
        _skillCallBack();
        this.gameObject.transform.SetParent(RestoreGameplay.gameObjectDestoryEachGameT);
        this.gameObject.SetActive(false);
    }
}
