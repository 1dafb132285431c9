/*
 * On Awake, moves light_T into GUI camera space at depth 24.1 and plays the camera parent's
 * animation.
 */
using UnityEngine;

public class Odin_HitEffect : MonoBehaviour {

    public Transform light_T;

    void Awake()
    {
        light_T.position = GUILib.cameraPosToGUICameraPos(light_T.position);
        light_T.position = new Vector3(light_T.position.x, light_T.position.y, 24.1f);
        LabyrinthCamera.parent.GetComponent<Animation>().Play();
    }
}
