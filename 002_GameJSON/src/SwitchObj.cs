/*
 * Holds only an inspector-set array of game objects and has no behaviour of its own.
 */
using UnityEngine;

public class SwitchObj : MonoBehaviour
{
    public GameObject[] go;
}
