/*
 * RemoveGO sets the flag and plays the close animation; Update then destroys the object once that
 * animation stops playing.
 */
using System;

public class Remove_GameOver : iMonoBehaviour
{
	public bool DestroyTrue;

	void Update ()
	{
		if(DestroyTrue)
		{
			if(!animation.isPlaying)
			{
				UnityEngine.Object.Destroy(base.gameObject);
			}
		}
	}

	public void RemoveGO ()
	{
		DestroyTrue = true;
		animation.Play("CloseLostEffect");
	}
}
