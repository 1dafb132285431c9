/*
 * An empty component class that inherits everything from iMonoBehaviour and adds nothing.
 */
using UnityEngine;

public class BouncingObject : iMonoBehaviour
{
}
