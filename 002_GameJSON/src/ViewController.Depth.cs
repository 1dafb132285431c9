using UnityEngine;

public partial class ViewController {

	/// <summary>
	/// The depth (z) at which dialogs and messages are made, so they come out in front of the views: the dialog
	/// layer's, or 0 before the menu layer exists.
	/// </summary>
	public static float plusDepth {
		get {
			Transform t = MenuLayer.dialogLayer_T;
			return t != null ? t.position.z : 0f;
		}
	}
}
