/*
 * Keeps a sky object at the camera's position with fog on, and rotates it each frame through the
 * drift it inherits from RotaTerrain.
 */
using UnityEngine;

public class SkyTerrain : RotaTerrain {
    public GameObject CloudPrefab;
    // === Install === 
    public override void Create () {
        // The rotation is applied to this object itself.
        transform.position = LabyrinthCamera.myT.position;
        terrain_T = this.gameObject.transform;
        LabyrinthCamera.thisCamera.farClipPlane = 1000F;
        RenderSettings.fog = true;
        RenderSettings.fogColor = new Color (90f / 255f, 101f / 255f, 101f / 255f, 255f / 255f);

    }

    private void CloudUpdate () {}
    // === Function === 
    void Update () {
        UpdateRota ();
    }
}
