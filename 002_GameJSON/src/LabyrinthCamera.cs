/*
 * Sets up the labyrinth's 3D camera and shares it through static fields, so the static methods
 * work only after Awake has run. Awake places the parent at a fixed point, tilts the camera 10
 * degrees, fits its viewport into the GUI camera's rect and attaches a vibration animation to the
 * parent.
 */
using UnityEngine;

public class LabyrinthCamera : iMonoBehaviour
{
	public int currentStep;

	public static Transform myT;
	public static Transform parent;
	public static Camera thisCamera;

	public static int cameraDirection = 1;
	public Animate_Vibrate  animateVibrate;

	/// <summary>
	/// A yaw within 10 degrees of 0, 90, 180 or 270 maps to direction 1, 2, 3 or 4. Any other yaw
	/// keeps the previous value.
	/// </summary>
	public static void _UpdateCameraDirection()
	{
		if( myT.eulerAngles.y < 10 || myT.eulerAngles.y > 350 )
		{
			cameraDirection = 1;
		}
		else
			if( myT.eulerAngles.y < 100 && myT.eulerAngles.y > 80 )
		{
			cameraDirection = 2;
		}
		else
			if( myT.eulerAngles.y < 190 && myT.eulerAngles.y > 170 )
		{
			cameraDirection = 3;
		}
		else
			if( myT.eulerAngles.y < 280 && myT.eulerAngles.y > 260 )
		{
			cameraDirection = 4;
		}
	}

	void Awake()
	{
		thisCamera = camera;
		myT = transform;
		parent = myT.parent;
		parent.position = new Vector3(-10,10,3.2845f);
		parent.rotation = Quaternion.identity;
		
		myT.localPosition = Vector3.zero;
		myT.localEulerAngles = new Vector3(10,0,0);


		Rect tempRect = GUILibObject.guiCamera.rect;
		// Takes the top 0.44444 of the GUI rect. For a full-screen rect, y becomes 0.55556 and
		// height 0.44444.
		tempRect.y += 0.55556f * tempRect.height;
		tempRect.height *= 0.44444f;
		thisCamera.rect = tempRect;

		GUI3DLib.setCamera( thisCamera, 5f );



		parent.gameObject.AddComponent<Animate_Vibrate>().init (0.2f, 10, 0.4f, -1f, AniEndAction.FadeAndDes);
	}

	public static void ResetPos()
	{
		parent.position = new Vector3(-10,10,3.2845f);
		parent.rotation = Quaternion.identity;
		
		myT.localPosition = Vector3.zero;
		myT.localEulerAngles = new Vector3(10,0,0);
		GUI3DLib.ResetCamera();
	}

	public void ProcessMove()
	{
		currentStep = 0;
	}

	void EndMove()
	{
		myT.position = new Vector3( myT.position.x , 0 , myT.position.z );
		currentStep = 0;
	}

}
