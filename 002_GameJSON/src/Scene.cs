/*
 * A MonoBehaviour whose Start loads the level named BootLoader.
 */
using UnityEngine;

public class Scene : MonoBehaviour
{
    public Scene() { }

    private void Start()
    {
        Application.LoadLevel("BootLoader");
    }
}
