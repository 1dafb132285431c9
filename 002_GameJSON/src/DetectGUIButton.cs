using System;
using UnityEngine;

/// <summary>
/// On the GUI camera: casts the finger's ray each frame and gives the GUI_Buttons it hits (colliders on layer 8)
/// their down, over and up events: up only to the button the finger went down on. globalMouseUpEvent fires at
/// every release, hit or not. GUILibObject switches it off and on (enabled) while the battle must not take
/// touches.
/// </summary>
public class DetectGUIButton : MonoBehaviour {

	public static DetectGUIButton instance;

	public static Action globalMouseUpEvent;

	protected Camera myCamera;
	protected GUI_Button currentOverGUIButton;
	protected GUI_Button currentDownGUIButton;

	/// <summary>The layers whose colliders this detector reads.</summary>
	protected virtual int layerMask {
		get { return 1 << 8; }
	}

	protected virtual void Awake() {
		myCamera = GetComponent<Camera>();
		if (GetType() == typeof(DetectGUIButton)) {
			instance = this;
		}
	}

	/// <summary>Makes button the one the finger is down on, so the release goes to it (a button that took over a touch).</summary>
	public static void OverriveCcurrentDownGUIButton(GUI_Button button) {
		if (instance != null) {
			instance.currentDownGUIButton = button;
			instance.currentOverGUIButton = button;
		}
	}

	bool Hit(out RaycastHit hit, out GUI_Button button) {
		button = null;
		Camera cam = myCamera != null ? myCamera : Camera.main;
		if (cam == null || !cam.enabled) {   // a camera switched off (the battle's, while a mini-game is played) sees no finger
			hit = new RaycastHit();
			return false;
		}
		Ray ray = cam.ScreenPointToRay(InputHandler.mousePosition);
		if (Physics.Raycast(ray, out hit, float.PositiveInfinity, layerMask)) {
			button = hit.transform.GetComponent<GUI_Button>();
			return button != null;
		}
		return false;
	}

	protected virtual void Update() {
		RaycastHit hit;
		GUI_Button button;
		if (InputHandler.GetMouseButtonDown()) {
			if (Hit(out hit, out button)) {
				button.ButtonDownEvent(hit.transform);
				button.ButtonDownWithFingerPosEvent(hit.point);
				currentDownGUIButton = currentOverGUIButton = button;
			}
		} else if (InputHandler.GetMouseButtonUp()) {
			if (globalMouseUpEvent != null) {
				globalMouseUpEvent();
			}
			if (Hit(out hit, out button) && button == currentDownGUIButton) {
				button.ButtonUpEvent(hit.transform, -1);
			}
			currentDownGUIButton = null;
			currentOverGUIButton = null;
		} else if (InputHandler.GetMouseButton()) {
			if (Hit(out hit, out button)) {
				if (button != currentOverGUIButton && button.ButtonOverEvent(hit.transform)) {
					currentOverGUIButton = button;
				}
			} else {
				if (currentOverGUIButton != null) {
					currentOverGUIButton.ButtonExitEvent(currentOverGUIButton.transform);
				}
				currentOverGUIButton = null;
			}
		}
	}
}
