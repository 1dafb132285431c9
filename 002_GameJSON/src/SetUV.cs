/*
 * Only stores UV start and end points and a texture size, set in the inspector.
 */
using UnityEngine;

public class SetUV : MonoBehaviour {
    public float startUVPosX;
    public float startUVPosY;
    public float endUVPosX;
    public float endUVPosY;

    public float textrueWidth;
    public float textrueHeight;
}
