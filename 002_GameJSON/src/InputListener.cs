using UnityEngine;

/// <summary>
/// Listens for the device's own input: the back key goes to the views (ViewController.Back) while enabledback is
/// on (screens turn it off while they must not be left), and the deep link the app was opened with (the SDK's app
/// link result, and its text) is kept for DeepLinkSystem, which clears the text once handled.
/// </summary>
public class InputListener : MonoBehaviour {

	public static bool enabledback = true;

	public static IAppLinkResult deepLinkResult;

	public static string fbDeeplinkOutput = string.Empty;

	void Update() {
		if (enabledback && Input.GetKeyDown(KeyCode.Escape)) {
			ViewController.Back();
		}
	}
}
