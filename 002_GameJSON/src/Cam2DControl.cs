using UnityEngine;

/// <summary>
/// The orthographic camera of a mini-game and the screen measures the mini-games lay out with, in
/// world units: the whole screen (wholeScreenLeft/Top/Height, and in pixels), the same as the play
/// area (left, right, top, bottom, width, height), the camera position, and the world size of one
/// screen pixel. Init reads them from the camera on the same object.
/// </summary>
public class Cam2DControl : MonoBehaviour
{
	public Camera cam;
	public ButtonDetection buttonDetection;

	public Vector3 camPos;
	public float pixelToWorldPos;

	public float wholeScreenLeft;
	public float wholeScreenTop;
	public float wholeScreenHeight;
	public float wholeScreenWidth;
	public float wholeScreenHeightInPixel;

	public float left;
	public float right;
	public float top;
	public float bottom;
	public float width;
	public float height;

	public void Init()
	{
		cam = GetComponent<Camera>();
		buttonDetection = GetComponent<ButtonDetection>();
		if (cam != null)
		{
			cam.orthographic = true;
		}
		UpdateMeasures();
	}

	/// <summary>Recomputes the measures from the camera and the screen size.</summary>
	public void UpdateMeasures()
	{
		camPos = transform.position;
		float screenHeightInPixel = Mathf.Max(1, Screen.height);
		float screenWidthInPixel = Mathf.Max(1, Screen.width);
		wholeScreenHeightInPixel = screenHeightInPixel;
		wholeScreenHeight = cam != null ? cam.orthographicSize * 2f : screenHeightInPixel;
		wholeScreenWidth = wholeScreenHeight * screenWidthInPixel / screenHeightInPixel;
		pixelToWorldPos = wholeScreenHeight / screenHeightInPixel;
		wholeScreenLeft = camPos.x - wholeScreenWidth / 2f;
		wholeScreenTop = camPos.y + wholeScreenHeight / 2f;

		left = wholeScreenLeft;
		right = wholeScreenLeft + wholeScreenWidth;
		top = wholeScreenTop;
		bottom = wholeScreenTop - wholeScreenHeight;
		width = wholeScreenWidth;
		height = wholeScreenHeight;
	}

	/// <summary>The world position of a screen pixel (origin at the bottom left), at depth z.</summary>
	public Vector3 PixelToWorldPos(float pixelX, float pixelY, float z)
	{
		return new Vector3(pixelX * pixelToWorldPos + wholeScreenLeft, pixelY * pixelToWorldPos + wholeScreenTop - wholeScreenHeight, z);
	}

	/// <summary>Removes the camera object.</summary>
	public void Destroy()
	{
		Object.Destroy(gameObject);
	}
}
