/*
 * On Start, applies aimColor to a tk2dTextMesh and rebuilds it, or else to the renderer's
 * material, then removes this component.
 */
using UnityEngine;
public class InitColor : iMonoBehaviour
{
    public Color aimColor;

    void Start()
    {
        if (GetComponent<tk2dTextMesh>())
        {
            GetComponent<tk2dTextMesh>().color = aimColor;
            GetComponent<tk2dTextMesh>().ForceBuild();
        }
        else renderer.material.color = aimColor;//any normal 3d object.

        Destroy(this);
    }
}
