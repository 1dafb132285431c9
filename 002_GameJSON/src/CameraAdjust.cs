/*
 * Runs once at start to fit a 640x960 layout into the safe-area height and screen width. It sets
 * the camera viewport, stores the scale in the static screenRatio, then removes this component.
 */
using UnityEngine;

public class CameraAdjust : iMonoBehaviour
{
	public static float screenRatio = 0;
	
	void Start ()
	{
		float tempRatio = 0;
		tempRatio = Common.SCREEN_SAFE_AREA_HEIGHT/ Screen.width;
		
		// WIDE SCREEN
		if (tempRatio < 1.5f)
		{
			screenRatio = Common.SCREEN_SAFE_AREA_HEIGHT / 960f;
			float width = 640f * screenRatio / Screen.width;
			// Pillarbox example: height 960 on width 1000 gives a ratio of 0.96 and screenRatio 1.
			// The width is then 0.64 and x is 0.18.
			camera.rect = new Rect((1f - width) / 2, 0f, width, 1f);
		}
		
		// TALL SCREEN
		else if (tempRatio > 1.5f)
		{
			screenRatio = Screen.width / 640f;
			float height = 960f * screenRatio / ((float)Common.SCREEN_SAFE_AREA_HEIGHT);
			camera.rect = new Rect(0f, (1f - height) / 2, 1f, height);
		}

		// NORMAL SCREEN
		else
		{
			screenRatio = ((float)Common.SCREEN_SAFE_AREA_HEIGHT) / 960f;
		}
		
		
		GameObject.Destroy(this);
	}
}
