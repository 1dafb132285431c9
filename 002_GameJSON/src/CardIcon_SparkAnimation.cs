/*
 * Play stores an optional callback and plays a sound; 0.6 seconds later End calls the callback, if
 * set, and destroys the object.
 */
using UnityEngine;

public class CardIcon_SparkAnimation : iMonoBehaviour {

    System.Action onComplete;
    public void Play(System.Action onComplete = null) {
        this.onComplete = onComplete;
        AudioController.sfx.Play(TOS.SfxId.STAGE_CLEAR);
        Invoke("End", 0.6f);
    }

    void End() {
        if(onComplete != null) onComplete();
        Destroy(gameObject);
    }
}
