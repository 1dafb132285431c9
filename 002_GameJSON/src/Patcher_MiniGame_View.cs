using UnityEngine;

/// <summary>
/// The view that offers a mini-game while the patch downloads. Its statics say whether the
/// remaining time is shown on the progress part, whether the patcher dialog is overridden by the
/// mini-game, and which mini-game object and banner are on screen.
/// </summary>
public class Patcher_MiniGame_View : View
{
	/// <summary>
	/// Whether ProgressPart shows the estimated remaining time beside the progress.
	/// </summary>
	public static bool showTimeRemaining = true;

	/// <summary>
	/// True while the mini-game replaces the patcher dialog.
	/// </summary>
	public static bool overRideShowPatcher = false;

	/// <summary>
	/// The mini-game being shown (the view itself), null when none is open.
	/// </summary>
	public static Patcher_MiniGame_View miniGameObj;

	public static Transform banner;

	/// <summary>
	/// Set by PrepareStart: the mini-game is ready to start once the patch begins.
	/// </summary>
	public bool started { get; private set; }

	/// <summary>
	/// The patcher step: the patch starts here when it is idle or failed; once it has finished the
	/// player goes on to the world map, as WorldMap_GamePlayResult_Actions does when it is done.
	/// </summary>
	public override void WillEnter()
	{
		base.WillEnter();
		miniGameObj = this;
		System.Action onDone = () => ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
		if (ResourcesManager.PatchManager.status == ResourcesManager.PatchManager.Status.IDLE
			|| ResourcesManager.PatchManager.status == ResourcesManager.PatchManager.Status.FAILED)
		{
			ResourcesManager.PatchManager.Start(onDone);
		}
		else if (ResourcesManager.PatchManager.status == ResourcesManager.PatchManager.Status.DONE)
		{
			onDone();
		}
		else
		{
			ResourcesManager.PatchManager.onFinish = onDone;
		}
	}

	public override void WillExit()
	{
		base.WillExit();
		if (miniGameObj == this)
		{
			miniGameObj = null;
		}
	}

	public void PrepareStart()
	{
		started = true;
	}
}
