using UnityEngine;

/// <summary>
/// Base of the plugin scripts; keeps the old camera shortcut to this object's Camera.
/// </summary>
public class PluginMonoBehaviour : MonoBehaviour
{
	public Camera camera
	{
		get
		{
			return GetComponent<Camera>();
		}
	}
}
