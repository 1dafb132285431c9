/*
 * Shows the in-battle settings as an option dialog prefab under a title container. Awake creates a
 * holder object, Setup loads the prefab into it, and OnEnter places the holder at the safe-area
 * centre before both parts animate in. OK and back both return to the gameplay main menu overlay.
 */
using UnityEngine;

public class Overlay_GamePlay_Setting_View : View
{
	private GameObject _optionDialog_GO;
	private OptionDialog_Prefab _optionDialog;

	public ContainerObject titleDialog_CO;

	public void Awake ()
	{
		_optionDialog_GO = new GameObject ("optionDialog_GO");
		_optionDialog_GO.transform.parent = gameObject.transform;
	}

	public override void Setup (View.ViewData data = null)
	{
		base.Setup (data);
		
		this._rightBtnName = Locale.t ("LABEL_OK");
		
		_optionDialog = ResourcesManager.PrefabLoader.Load<OptionDialog_Prefab>(ResourcesManager.PrefabLoader.ID.OptionDialog_Prefab);
		
		_optionDialog.transform.parent = _optionDialog_GO.transform;
		_optionDialog.transform.localPosition = new Vector3 (0, 0, 50);
		_optionDialog.Setup ();
	}
	
	public override void RightPressed ()
	{
		BackPressed ();
		base.RightPressed ();
	}
	
	public override void BackPressed ()
	{
		AudioController.sfx.Play (TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView (ViewIndex.OVERLAY_GAMEPLAY_MAINMENU);
		base.BackPressed ();
	}
	
	public override float OnEnter ()
	{
		base.OnEnter ();
		
		_optionDialog_GO.transform.position = new Vector3 (Common.SCREEN_SAFE_AREA_CENTER_X, Common.SCREEN_SAFE_AREA_CENTER_Y, -6500f);
		// Lowers the holder by half of the dialog's tallest background. The value returned is the
		// option dialog's own, not base.OnEnter's.
		_optionDialog_GO.transform.localPosition = new Vector3 (_optionDialog_GO.transform.localPosition.x, -(_optionDialog.MaxDialogBackgroundHeight / 2), _optionDialog_GO.transform.localPosition.z);
		titleDialog_CO.OnEnter(null);
		return _optionDialog.OnEnter ();
	}
	
	public override float OnExit ()
	{
		base.OnExit ();
		titleDialog_CO.OnExit(null);
		
		return _optionDialog.OnExit ();
	}
	
	public override void OnExitDidFinish ()
	{
		base.OnExitDidFinish ();
	}
}
