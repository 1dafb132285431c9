/*
 * An empty Unity component with no fields or methods of its own.
 */
using UnityEngine;
using OBDEZA;

public class NativePluginsController : MonoBehaviour {

}
