/*
 * Lists the sessions of one offline event day as reward entries. For a completed session it shows
 * a short redeem code and a button that opens the redeem page. Each time the view is about to
 * enter, it builds a new list prefab, fills the adapter from the offline mode manager, and
 * restores the last scroll position kept in a static field. Entries for sessions not yet completed
 * are shown locked and only show a notice when tapped. Tapping a floor item stores it as the
 * selected floor and sends the user to password input or to helper selection.
 */
using System.Collections.Generic;
using UnityEngine;


public class OfflineMode_Redeem_View : ListView
{
	public int selectedFloorGpId = 0;
    public Vector2 scrollRectAnchor;
    public Vector2 scrollRectSize;
    /// <summary>
    /// Static, so the scroll position outlives this instance. The list prefab's callback writes it
    /// and Setup reads it back.
    /// </summary>
    public static float _storedPosition = 0;
    private ListViewAdapter adapter = new ListViewAdapter();
    Dictionary<int, Floor> offlineModeFloorList = new Dictionary<int, Floor>();
    public OfflineModeManager.FloorInfo floorInfoList = new OfflineModeManager.FloorInfo();

    public tk2dUIMask floorListLowerMask;
	public override void Setup(ViewData data)
	{
		_titleName = Locale.t("LABEL_1689");
		base.Setup(data);
	}

	public override bool ShouldEnterScene()
	{
		// The list prefab is recreated on every entry. The drag, canvas and scroll areas all use
		// the same anchor and size, with y negated.
		listPrefab = ListPrefab.Create(transform, (float position) => {
			_storedPosition = position;
		});
		_RefreshList();
		listPrefab.dragDetectionLayerRect = new Rect(scrollRectAnchor.x, -scrollRectAnchor.y, scrollRectSize.x, scrollRectSize.y);
		listPrefab.canvasAreaRect = new Rect(scrollRectAnchor.x, -scrollRectAnchor.y, scrollRectSize.x, scrollRectSize.y);
		listPrefab.scrollAreaRect = new Rect(scrollRectAnchor.x, -scrollRectAnchor.y, scrollRectSize.x, scrollRectSize.y);
		listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionWithIcon_Prefab, _storedPosition, false, ScrollAlign.LEFT, 35.0f);
		return base.ShouldEnterScene();
	}

	public override void OnExitDidFinish()
	{
		base.OnExitDidFinish();
	}

	private void OnDestroy()
	{
		_UnloadAssets();
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        // Without view data this falls back to the offline main view. Any other back index is
        // passed straight to SwitchView.
        switch (viewData != null ? viewData.backViewIndex : ViewIndex.OFFLINE_MODE_MAIN)
        {
            case ViewIndex.OFFLINE_MODE_MAIN:
                ViewController.SwitchView(ViewIndex.OFFLINE_MODE_MAIN);
                break;
            default:
                ViewController.SwitchView(viewData.backViewIndex, null, null);
                break;
        }

		base.BackPressed();
	}

	private void _CheckAssets()
	{
		ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets);
	}

	private void _UnloadAssets()
	{
		ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(liquidableAssets);
	}

    protected void _RefreshList()
    {
        // Jumps to the top before swapping in the fresh adapter.
        listPrefab.ForceTop();
        _RenewAdapter();
        listPrefab.Refresh(adapter);
    }

	#region list adapter

	private void _RenewAdapter()
	{
		// A new adapter is built each time, so old entries never linger. Sessions run from 1 to
		// eachDaySessions, and a count of zero gives an empty list.
		adapter = new ListViewAdapter();
        for (int i = 1; i <= OfflineModeManager.GetInstance().eachDaySessions; i++)
        {
            // Copies the loop counter so each tap callback keeps its own session number instead of
            // the loop variable's final value.
            int sessionRef = i;
            // The lock state is read once when the list is built, while the callback checks
            // completion again at tap time.
            adapter.Add(new ScrollMenuOptionWithIcon.Content(Locale.t("LABEL_OFFLINE_SESSION_" + i), MenuIcon.IconType.REWARD, false, isLocked: !OfflineModeManager.GetInstance().IsSessionCompleted(sessionRef)), () =>
            {
                if (OfflineModeManager.GetInstance().IsSessionCompleted(sessionRef))
                {
                    DialogBuilder dg = new DialogBuilder();
                    dg.shouldShowLoadingDialog = false;

                    dg.SetMessage(Locale.t("LABEL_1680"));
                    // Sessions 1, 2 and 3 map to AM, NN and PM; any other number falls back to AM.
                    string combination = "AM";
                    switch(sessionRef)
                    {
                        case 1:
                            combination = "AM";
                            break;
                        case 2:
                            combination = "NN";
                            break;
                        case 3:
                            combination = "PM";
                            break;
                        default:
                            combination = "AM";
                            break;

                    }
                    // The code shown to the user is the first eight characters of an MD5 of the
                    // user id, fixed text and the session label, so it depends only on user and
                    // session.
                    string tempString2 = Crypto.MD5(Game.runtimeData.user.uid.ToString() + "2019TGS" + combination + "FLOORCLEAR");
                    string outputStr =  tempString2.Substring(0,8);
                    dg.SetMessage(Locale.t("LABEL_1680"));
                    dg.SetSubMessage(Common.ColorText(outputStr, Color.yellow));

                    dg.AddButton(Locale.t("LABEL_1682"), () =>
                    {
                        // The link appends the user id, auth code and shown code to the configured
                        // redeem URL.
                        Application.OpenURL(Game.runtimeData.offlineRedeemUrl + Game.runtimeData.user.uid.ToString()  + "&auth=" + Game.runtimeData.user.authCode + "&code=" + outputStr);

                    });
                    dg.AddButton(Locale.t("LABEL_CANCEL"), null);
                    dg.Show();
                }
                else
                {
                    DialogBuilder dg = new DialogBuilder();
                    dg.SetMessage(Locale.t("LABEL_1683"));
                    dg.AddButton(Locale.t("LABEL_OK"), null);
                    dg.shouldShowLoadingDialog = false;
                    dg.haveLoadingImage = false;
                    dg.Show();
                }

            }, "");
        }
	}
	#endregion
	public override void OnItemTapped(object data, ScrollMenuOption listOption)
	{
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);

        // Data that is not a Floor is ignored after the click sound.
        Floor tapped = data as Floor;
        if (tapped == null)
        {
            return;
        }

        OfflineModeManager.GetInstance().selectedPartyModeFloorId = tapped.floorId;
        OfflineModeManager.GetInstance().selectedOfflineModeFloor = tapped;
        // Finds the floor's session. If it is not completed, the password view comes first.
        // Otherwise the code sets zone 7, the floor and its stage, then opens helper selection.
        if (!OfflineModeManager.GetInstance().IsSessionCompleted(OfflineModeManager.GetInstance().GetSessionFromFloorId(tapped.floorId)))
        {

            ViewController.SwitchView(ViewIndex.OFFLINE_MODE_PW_INPUT);
        }
        else
        {
            Game.SetCurrentZone(7);
            Game.SetCurrentFloor(OfflineModeManager.GetInstance().selectedOfflineModeFloor);
            Game.SetCurrentStage(OfflineModeManager.GetInstance().selectedOfflineModeFloor.stage);

            // Sets the floor list as the return target before passing viewData on.
            viewData.backViewIndex = ViewIndex.OFFLINE_MODE_FLOOR_LIST;
            ViewController.SwitchView(ViewIndex.WORLDMAP_HELPER_SELECTION, viewData);
        }



    }

    void ShowNoResultDialog ()
    {
        DialogBuilder dialogBuilder = new DialogBuilder();
        dialogBuilder.SetTitle(Locale.t("LABEL_783"));
        // OK leads to the world map.
        dialogBuilder.AddButton(Locale.t("LABEL_OK"), () =>
        {
            ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);

        });
        dialogBuilder.Show();
    }
}
