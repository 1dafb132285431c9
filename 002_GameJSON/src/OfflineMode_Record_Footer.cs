/*
 * Empty component: Start and Update do nothing.
 */
using UnityEngine;

public class OfflineMode_Record_Footer : MonoBehaviour {
    void Start () {
    }
    void Update () {
    }
}
