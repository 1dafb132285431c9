/*
 * Captures one frame from GamePlayCamera into a 640×960 texture and shows it as a picture through
 * GUILib, removing the picture after the given time. The camera first renders into a render
 * texture, which is read back at the end of the frame before the camera is pointed back at the
 * screen.
 */
using UnityEngine;
using System.Collections;

public class TakeScreenShortForCamera : MonoBehaviour {

	public Texture2D screenShot_Tex;

	public Texture2D takeScreenShot_Tex;
	public RenderTexture rt_RT;
	public Camera GamePlayCamera;


	private int res = 640;
	private int res_1 = 960;

	public static TakeScreenShortForCamera instance;

	void Awake()
	{
		instance = this;
	}

	public void SetSizeAndTakeScreenShort(float time)
	{
		rt_RT = new RenderTexture(res, res_1, 24);
		screenShot_Tex = new Texture2D(res, res_1);
		GamePlayCamera.targetTexture = rt_RT;

		CoroutineControl.instance.StartCoroutine(ScreenShort(time));
	}

	IEnumerator ScreenShort(float time)
	{
		// Waiting for the end of the frame lets the camera finish rendering into rt_RT before
		// ReadPixels reads it.
		yield return new WaitForEndOfFrame();
		RenderTexture.active = rt_RT;
		screenShot_Tex.ReadPixels(new Rect(0, 0, res, res_1), 0, 0);
		screenShot_Tex.Apply();

		takeScreenShot_Tex = screenShot_Tex;

		GUILib.addPic(0, 0, 1, 1, takeScreenShot_Tex);
		// Moves the newly added picture to Z = 15.
		GUILibObject.tmpT.position = new Vector3(GUILibObject.tmpT.position.x, GUILibObject.tmpT.position.y, 15);
		CreateRect.tmpR.material.shader = ShaderLib.inverseShader;

		GameObject tmpGO = GUILibObject.tmpGO;
		// The picture is destroyed after time seconds.
		Destroy(tmpGO, time);

		GamePlayCamera.targetTexture = null;
	}
}
