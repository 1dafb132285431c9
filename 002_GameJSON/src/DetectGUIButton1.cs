using UnityEngine;

/// <summary>
/// The second detector, for the buttons inside the opened battle menu (colliders on layer 9); GUILibObject
/// turns it on while the menu is open (EnableGUIButton2) and off when it closes.
/// </summary>
public class DetectGUIButton1 : DetectGUIButton {

	protected override int layerMask {
		get { return 1 << 9; }
	}
}
