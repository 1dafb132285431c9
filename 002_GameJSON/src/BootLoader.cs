using UnityEngine;

/// <summary>
/// The component of the BootLoader scene, which every scene loads as it starts (Scene). It sets
/// the program going: the root that keeps the managers (MainController) comes first.
/// </summary>
public class BootLoader : MonoBehaviour
{
	/// <summary>
	/// Set when the boot work is done; badges size themselves only after it.
	/// </summary>
	public static bool missionCompleted = false;

	/// <summary>
	/// Set when the first view has been entered; the daily update waits for it.
	/// </summary>
	public static bool gameEntered = false;

	void Start()
	{
		MainController.GetInstance();
		missionCompleted = true;
	}
}
