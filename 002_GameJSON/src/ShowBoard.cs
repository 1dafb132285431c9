using UnityEngine;

/// <summary>
/// The show board (the board prefab ShowBoard_Prefab opens over the screen); instance is the one
/// open now, null when none is, so other screens can wait while it is up.
/// </summary>
public class ShowBoard : MonoBehaviour
{
	public static ShowBoard instance;

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
}
