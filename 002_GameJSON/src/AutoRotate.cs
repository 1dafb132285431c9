/*
 * Each frame, rotates each transform in t by the velocity entry at the same index, scaled by frame
 * time.
 */
using UnityEngine;

public class AutoRotate : MonoBehaviour
{
    public Transform[] t;
    public Vector3[] velocity;

    void Update()
    {
        for (int i = 0; i < t.Length; i++)
        {
            t[i].Rotate(velocity[i] * Time.deltaTime);
        }
    }
}
