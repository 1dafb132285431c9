/*
 * Turns pointer input into calls on GUI_Button components by raycasting from this object's camera
 * against layers 8 and 9. A press marks the hit button as both down and over. A release fires
 * globalMouseUpEvent, then ButtonUpEvent only when the release lands on the button that was
 * pressed. While the button is held, the code tracks which button is under the pointer.
 */
using UnityEngine;

public class ButtonDetection : PluginMonoBehaviour {
  private Camera myCamera;
	private Ray ray;
	private RaycastHit clickedPoint;
	private GUI_Button currentOverGUIButton;
	private GUI_Button currentDownGUIButton;
	private GUI_Button tmpMyGUIButton;

  public event VoidDelegate globalMouseUpEvent;

  private ManagedBool isEnabled = new ManagedBool(true);

  /// <summary>
  /// Disable and Enable pass a key to the shared ManagedBool, then copy its isTrue into enabled, so
  /// Unity stops or resumes calling Update to match.
  /// </summary>
  public void Disable(object key)
  {
    isEnabled.SetFalse(key);
    enabled = isEnabled.isTrue;
  }

  public void Enable(object key)
  {
    isEnabled.SetTrue(key);
    enabled = isEnabled.isTrue;
  }

	void Awake () {
		myCamera = camera;
	}
	
	void Update () {
		// Only one branch runs per frame: a press wins over a release, and a release wins over a
		// hold.
		if(InputHandler.GetMouseButtonDown()) {
      ray = myCamera.ScreenPointToRay(InputHandler.mousePosition);
      if(Physics.Raycast(ray, out clickedPoint, float.PositiveInfinity, (1<<8) + (1<<9))) {
        tmpMyGUIButton = clickedPoint.transform.GetComponent<GUI_Button>();
        tmpMyGUIButton.ButtonDownEvent(clickedPoint.transform);
        tmpMyGUIButton.ButtonDownWithFingerPosEvent(clickedPoint.point);
        currentDownGUIButton = currentOverGUIButton = tmpMyGUIButton;
      }
		} else if(InputHandler.GetMouseButtonUp()) {
      // Listeners are notified on every release, even when the ray hits no button.
      if(globalMouseUpEvent != null)
      {
        globalMouseUpEvent();
      }
      ray = myCamera.ScreenPointToRay(InputHandler.mousePosition);
      if(Physics.Raycast(ray, out clickedPoint, float.PositiveInfinity, (1<<8) + (1<<9))) {
        tmpMyGUIButton = clickedPoint.transform.GetComponent<GUI_Button>();
        // A release counts as a click only on the pressed button; releasing anywhere else just
        // clears currentDownGUIButton below.
        if(tmpMyGUIButton == currentDownGUIButton) {
          tmpMyGUIButton.ButtonUpEvent(clickedPoint.transform, -1);
        }
      }
      currentDownGUIButton = null;
		} else if(InputHandler.GetMouseButton()) {
      ray = myCamera.ScreenPointToRay(InputHandler.mousePosition);
      if(Physics.Raycast(ray, out clickedPoint, float.PositiveInfinity, (1<<8) + (1<<9))) {
        tmpMyGUIButton = clickedPoint.transform.GetComponent<GUI_Button>();
        // currentOverGUIButton moves to a new button only when its ButtonOverEvent returns true; a
        // ray that hits nothing clears it.
        if(tmpMyGUIButton != currentOverGUIButton && tmpMyGUIButton.ButtonOverEvent(clickedPoint.transform)) {
          currentOverGUIButton = tmpMyGUIButton;
        }
      } else {
				currentOverGUIButton = null;
			}
		}
	}
}
