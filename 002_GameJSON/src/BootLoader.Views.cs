using UnityEngine;

/// <summary>
/// BootLoader's part that sets the game and its views going: the Game singleton, the menu layer
/// and the view controller of the BootLoader scene (nothing else calls their Setup), and the first
/// view, the landing screen, and the step a tap on it takes (notes/start.md says where each step comes from).
/// </summary>
public partial class BootLoader
{
	/// <summary>
	/// The scene's view controller: it keeps the title bar and menu buttons, the stand-by and
	/// current view layers, and switches the views.
	/// </summary>
	public ViewController viewController;

	/// <summary>
	/// The scene's menu layer (header, footer, dialog and card layers). ViewController reads it as
	/// each view enters (footer, announcement button), so it is set up first.
	/// </summary>
	public MenuLayer menuLayer;

	/// <summary>
	/// The landing screen ("Landing/Start_VP"): the first of the view numbers, shown before the
	/// player has entered the game (no chat bubble on it).
	/// </summary>
	const ViewIndex FIRST_VIEW = ViewIndex.LANDING_START;

	partial void StartGame()
	{
		// The expansion data (the assets the resource managers read) is the bundled resources here,
		// in place from the start; until this is set the managers (AudioController, PrefabLoader,
		// TextureLoader, CSVManager ...) stay null.
		Core.expansionLoaded = true;

		// Once per process; BootLoader itself runs each time a scene loads it.
		ApplicationStart.Fire();

		// The singleton attaches its events (purchases, patch dialog, chat, notifications) as it is
		// made; runtimeData and database are made with the class.
		Game.getInstance();

		// MenuLayer's Start relies on Setup having run first.
		menuLayer.Setup();
		viewController.Setup();

		if (!ResumeGamePlay())
		{
			ViewController.SwitchView(FIRST_VIEW);
		}
	}

	/// <summary>
	/// A battle the app was closed in: when the cache may be restored (its resume flag, or a floor
	/// entered and ready) and holds the battle's save, the floor's state comes back
	/// (GameStateManager.Restore), the save is passed to the battle, and the gameplay scene loads.
	/// False when nothing is to resume or the cache refuses (no flag, a key whose hash fails). Once
	/// per process, as the app starts: BootLoader itself runs each time a scene loads it.
	/// </summary>
	static bool _resumeChecked;

	static bool ResumeGamePlay()
	{
		if (_resumeChecked)
		{
			return false;
		}
		_resumeChecked = true;
		if (!GameStateManager.Restore() || string.IsNullOrEmpty(Game.runtimeData.gamePlayData))
		{
			return false;
		}
		Game.runtimeData.restoreCount++;
		Game.runtimeData.restoreGamePlayData = Game.runtimeData.gamePlayData;
		Game.runtimeData.passGameplayRestoreData = true;
		Core.gamePlayDataReady = true;
		Core.GamePlayEnter();
		return true;
	}

	partial void UpdateGame()
	{
		if (!gameEntered && ViewController.currentView != null
			&& ViewController.switchFlowStep == ViewController.SwitchFlowStep.STAND_BY)
		{
			gameEntered = true;
			// The landing's button (touch start), taken once: the server's settings, then registration on a new
			// device, or the world map on a known one (entering it logs in: the daily update).
			Button touchStart = ViewController.currentView.GetComponentInChildren<Button>();
			touchStart.onTap = () => {
				touchStart.onTap = null;
				Game.RequestConfig(() => ViewController.SwitchView(Game.localUserExists ? ViewIndex.WORLDMAP_WORLD_MAP : ViewIndex.REGISTER_NAMEINPUT));
			};
		}
	}
}
