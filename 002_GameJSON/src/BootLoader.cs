using UnityEngine;

/// <summary>
/// The component of the BootLoader scene, which every scene loads as it starts (Scene). It sets
/// the program going: the root that keeps the managers (MainController) comes first, then the
/// game and its views (StartGame, in the piece that holds the view system's part).
/// </summary>
public partial class BootLoader : MonoBehaviour
{
	/// <summary>
	/// Set when the boot work is done; badges size themselves only after it.
	/// </summary>
	public static bool missionCompleted = false;

	/// <summary>
	/// True once the first view has been entered; the daily update waits for it.
	/// </summary>
	public static bool gameEntered = false;

	void Start()
	{
		MainController.GetInstance();
		StartGame();
		// The patch check, once: the stored bundles' hashes and the locale they hold first; the
		// tutorial's PATCHER step finds the patch running or done (WorldMap_GamePlayResult_Actions.cs:829-862)
		// and starts it only when idle or failed. A patch with files reloads the locale (PatchManager._Done);
		// once it is over, the content downloads start in the background (DLCManager).
		if (ResourcesManager.PatchManager.status == ResourcesManager.PatchManager.Status.IDLE)
		{
			ResourcesManager.BundleManager.Init();
			SimpleLocale.SetUpDicticonary();
			ResourcesManager.PatchManager.Start(() => ResourcesManager.DLCManager.CheckForUpdates());
		}
		missionCompleted = true;
	}

	void Update()
	{
		UpdateGame();
	}

	/// <summary>
	/// The game singleton and the view system, set going up to the first view.
	/// </summary>
	partial void StartGame();

	/// <summary>
	/// Each frame: notes when the first view has been entered (gameEntered).
	/// </summary>
	partial void UpdateGame();
}
