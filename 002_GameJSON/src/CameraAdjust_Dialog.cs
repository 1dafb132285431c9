/*
 * Runs once at start. On screens not at a 1.5 height-to-width ratio, it narrows the camera
 * viewport's width or height, keeps the existing rect y, then removes this component.
 */
using UnityEngine;

public class CameraAdjust_Dialog : iMonoBehaviour
{
	public float width = 640f;
	public float height = 960f;
	
	void Start ()
	{
		float tempRatio = 0;
		tempRatio = (float)Screen.height / (float)Screen.width;
		
		// WIDE SCREEN
		if (tempRatio < 1.5f)
		{
			// The height field cancels out, leaving Screen.height / 960. For example, 960 high by
			// 800 wide gives w = 0.8 and x = 0.1.
			float ratio = height * Screen.height / 960f / height;
			float w = width * ratio / Screen.width;
			camera.rect = new Rect((1 - w) / 2, camera.rect.y, w, camera.rect.height);
		}
		
		// TALL SCREEN
		else if (tempRatio > 1.5f)
		{
			float ratio = width * Screen.width / 640f / width;
			float h = height * ratio / Screen.height;
			camera.rect = new Rect(0f, camera.rect.y, 1, h);
		}
		
		
		GameObject.Destroy(this);
	}
}
