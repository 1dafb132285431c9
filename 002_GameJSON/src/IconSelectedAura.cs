/*
 * Copies one shared preset rotation onto this object every frame.
 */
using UnityEngine;

public class IconSelectedAura : iMonoBehaviour
{
    private void Update()
    {
        transform.localEulerAngles = PresetAnimation.selectedAura_V3;
    }
}
