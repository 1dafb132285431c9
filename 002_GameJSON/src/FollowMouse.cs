/*
 * Shows a translucent copy of a picked-up gem that follows the pointer. Awake caches the
 * components, gives the material a normal shader with 0.65 alpha, and turns off both the renderer
 * and Update. MyStart copies the gem's UVs and the puzzle texture, hides the real gem, scales the
 * copy to 1.06 and starts following. End hides the copy and shows every gem hidden since the last
 * End.
 */
#undef CHECK

using UnityEngine;
using System.Collections.Generic;

public class FollowMouse : iMonoBehaviour
{
	public Transform	myT;

	public Renderer		myR;
	
	public Mesh			mesh;

	private Cam2DControl _camControl;

	private List<Gem> disableGem = new List<Gem>();
	
	void Awake() {
		myT = transform;
		
		myR = renderer;

		mesh = GetComponent<MeshFilter>().mesh;

		myR.enabled = false;

		myR.material.shader = ShaderLib.normalShader;
		
		myR.material.color = new Color(1f, 1f, 1f, 0.65f);

		enabled = false;
	}
	
	public void MyStart(Gem puzzleGem, Cam2DControl camControl = null) {
		if (Input.touchCount != 0)
			myT.position = GUILib.screenToGUIWorldPos(Input.touches[0].position.x, Input.touches[0].position.y + GUILibObject.wholeScreenHeightInPixel * 0.03f, myT.position.z);

		_camControl = camControl;

		enabled = true;
		myR.enabled = true;

		myR.material.SetTexture("_MainTex", MaterialLib.instance.puzzleMat_.GetTexture("_MainTex"));
		
		puzzleGem.myR.enabled = false;

		mesh.uv = puzzleGem.mesh.uv;

		myT.localScale = new Vector3(1.06f, 1.06f, 1.06f);

		disableGem.Add(puzzleGem);
	}

	public void End(Gem puzzleGem) {
		enabled = false;
		myR.enabled = false;

		puzzleGem.myR.enabled = true;

		disableGem.Remove(puzzleGem);

		// Gems hidden by earlier MyStart calls that had no matching End are shown again here as
		// well.
		for (int i = 0; i < disableGem.Count; i++) {
			Gem gem = disableGem[i];
			gem.myR.enabled = true;
		}

		disableGem = new List<Gem>();
	}
	
	void Update() {
		// With a camera control, the position comes from InputHandler.mousePosition mapped through
		// that camera. Without one, only an active touch moves the copy, through the GUI world
		// mapping.
		if(_camControl != null)
			myT.position = _camControl.PixelToWorldPos(InputHandler.mousePosition.x, InputHandler.mousePosition.y + _camControl.wholeScreenHeightInPixel * 0.03f, myT.position.z);
		else if (Input.touchCount != 0)
			myT.position = GUILib.screenToGUIWorldPos(Input.touches[0].position.x, Input.touches[0].position.y + GUILibObject.wholeScreenHeightInPixel * 0.03f, myT.position.z);
	}
}
