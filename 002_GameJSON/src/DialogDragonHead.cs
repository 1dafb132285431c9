/*
 * Hides both eye particle effects of a dialog dragon head by deactivating their game objects.
 */
using UnityEngine;

public class DialogDragonHead : MonoBehaviour {
        
    public ParticleSystem leftEye_PS;
    public ParticleSystem rightEye_PS;

    public void Dismiss()
    {
        leftEye_PS.gameObject.SetActive(false);
        rightEye_PS.gameObject.SetActive(false);
    }
}
