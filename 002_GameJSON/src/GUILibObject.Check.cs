using System.Collections;

public partial class GUILibObject {

	/// <summary>EnableGUIButtonWithCheck without a wait: checks and re-enables on the next frame.</summary>
	public static IEnumerator EnableGUIButtonWithCheck() {
		return EnableGUIButtonWithCheck(0f);
	}
}
