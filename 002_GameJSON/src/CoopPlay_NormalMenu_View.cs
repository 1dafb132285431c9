/*
 * Builds the co-op main menu as a scrolling list of four icon options: create room, search room,
 * emoji setting and ranking. Setup fills a ListViewAdapter whose tap callbacks route through the
 * Goto helpers to other views. The list's scroll position is kept in a static field so it survives
 * the view being rebuilt. ShouldEnterScene turns on the co-op header and fills it with the user's
 * multiplay record, and OnExitDidFinish turns it off when the next view falls outside the
 * multiplay range. Entering also starts the main theme music and asks MPGameLogic to compensate
 * stamina once the entry transition ends.
 */
using ResourcesManager;
using TOS;

public class CoopPlay_NormalMenu_View : ListView 
{
	/// <summary>
	/// Static, so the scroll offset outlives any one instance of this view; each ListPrefab scroll
	/// callback overwrites it and Setup passes it back in to restore the position.
	/// </summary>
	private static float _storedPosition = 0;

	private UnityEngine.GameObject multiPlatStaminaBar;
	protected MenuTitleBarSize _titleSize;

	private ListViewAdapter adapter = new ListViewAdapter();

	public CoopPlay_NormalMenu_View(){}

	public override void Setup(View.ViewData data = null)
	{
		base.Setup(data);
		_titleName = Locale.t("LABEL_1049");
		
		ListViewAdapter adapter = new ListViewAdapter();

		// When any inventory is full the room flow is blocked: InventoryRequire gets a callback
		// that reloads this same view, and the return keeps GotoCreateRoom from running.
		adapter.Add(new ScrollMenuOptionWithIcon.Content(Locale.t("MENU_131"), MenuIcon.IconType.CREATE_ROOM), () =>
		{
			if (Game.runtimeData.user.inventory.isAnyOneFull)
			{
				new InventoryRequire(
					() =>
					{
						ViewController.SwitchView(viewIdentifier);
					}
				);
				return;
			}
			else
			{
				GotoCreateRoom();
			}
		});

		// Same inventory-full guard as the create option, so neither room flow starts while an
		// inventory is full.
		adapter.Add(new ScrollMenuOptionWithIcon.Content(Locale.t("MENU_146"), MenuIcon.IconType.SEARCH_ROOM), () =>
		{
			if (Game.runtimeData.user.inventory.isAnyOneFull)
			{
				new InventoryRequire(
					() =>
					{
						ViewController.SwitchView(viewIdentifier);
					}
				);
				return;
			}
			else
			{
				GotoSearchRoom();
			}
		});

		adapter.Add(new ScrollMenuOptionWithIcon.Content(Locale.t("MENU_199"), MenuIcon.IconType.EMOJI_SETTING), () => 
		{ 
			GotoEmojiSetting();
		});

		adapter.Add(new ScrollMenuOptionWithIcon.Content(Locale.t("MENU_65"), MenuIcon.IconType.RANKING), () => 
		{ 
			gotoRanking();
		});

		listPrefab = ListPrefab.Create(this.transform, (float position) =>
		{
			_storedPosition = position;
		});

		// Fixes the list's visible area; the other list views in this document do not set a rect.
		listPrefab.scrollAreaRect = new UnityEngine.Rect(0f, 260f, 640f, 490f);
		listPrefab.Setup(adapter, PrefabLoader.ID.ScrollMenuOptionWithIcon_Prefab, _storedPosition);
	}
	
	private void ShowRuleDialog()
	{
		var stageDialog = new DialogBuilder();
		stageDialog.SetTitle(Locale.t("LABEL_679"), 0F, 0F);

		if (string.IsNullOrEmpty (Game.runtimeData.multiplayData.casualModeDesc) == false)
			stageDialog.SetScrollText (Game.runtimeData.multiplayData.casualModeDesc);

		stageDialog.AddButton(Locale.t("LABEL_OK"));
		stageDialog.Show();
	}

	public override void WillEnter ()
	{
		AudioController.bgm.Play(TOS.Common.GetMainThemeBgmId(), true);
		MenuLayer.EnableMenuBackground();
		base.WillEnter ();
	}

	public override bool ShouldEnterScene()
	{
		SetHeader();
		return base.ShouldEnterScene ();
	}

	public void SetHeader ()
	{
		MenuLayer.GetHeader ().SetCoorp (true);
		// Passes a placeholder first label, the user's score, wins and current streak as strings,
		// then the multiplay group and subgroup.
		MenuLayerMultiPlayHeader.UpdateInfo("------", 
		                                    Game.runtimeData.user.multiplayRecordData.scores.ToString(),
		                                    Game.runtimeData.user.multiplayRecordData.wins.ToString(),
		                                    Game.runtimeData.user.multiplayRecordData.currentStreak.ToString(),
		                                    true, Game.runtimeData.user.multiplayGroup, Game.runtimeData.user.multiplaySubGroup);
		MenuLayerMultiPlayHeader.SetShareButton(false);
	}
	
	public override void BackPressed()
	{
		AudioController.sfx.Play (SfxId.BACK_PRESS);
		// Returns to the view recorded in the view data when one was given, otherwise to the
		// social menu.
		if(viewData.backViewIndex != ViewIndex.EMPTY_VIEW)
			ViewController.SwitchView(viewData.backViewIndex);
		else
			ViewController.SwitchView(ViewIndex.SOCIAL_MENU);

		base.BackPressed();
	}

	public override void OnItemTapped(object data, ScrollMenuOption listOption)
	{
		AudioController.sfx.Play (SfxId.MENUOPTION_CLICK);
	}

	public override void OnEnterDidFinish()
	{
		base.OnEnterDidFinish ();
		// Called after base.OnEnterDidFinish, so stamina compensation is requested only once the
		// view has fully entered.
		MPGameLogic.GetInstance ().CompensateStamina (true);
	}

	public override void OnExitDidFinish()
	{
		// Reparents the title size object under this view before the base exit handling runs, if
		// one was assigned.
		if (_titleSize != null)
			_titleSize.transform.parent = this.transform;
		
		base.OnExitDidFinish ();

		// The co-op header stays on only while the next view index lies inside the MULTIPLAY_LOBBY
		// to STAGESELLING_LOBBY_15_0 range; any view outside that range turns it off.
		if (ViewController.nextViewIndex < ViewIndex.MULTIPLAY_LOBBY || ViewController.nextViewIndex > ViewIndex.STAGESELLING_LOBBY_15_0)
			MenuLayer.GetHeader ().SetCoorp (false);
	}

	private void GotoRoomList()
	{
		View.ViewData nextViewData = new View.ViewData();
		// The current floor goes under the "floor" key for the floor group list view to read.
		nextViewData.setParamObject("floor", Game.runtimeData.currentFloor);
		ViewController.SwitchView(ViewIndex.MULTIPLAY_FLOORGROUPLIST, nextViewData);
	}

	private void GotoSearchRoom()
	{
		ViewController.SwitchView(ViewIndex.COOPPLAY_SEARCHROOM);
	}

	private void GotoCreateRoom()
	{
		MenuLayer.EnableMenuBackground();
		// Create room goes through MPLobbyLogic with the CreateRoom setting type rather than a
		// direct SwitchView.
		MPLobbyLogic.GetInstance().EnterCoopPlayRoomSettingView(MPLobbyLogic.SettingView.CreateRoom);
	}

	private void GotoEmojiSetting()
	{
		ViewController.SwitchView (ViewIndex.COOPPLAY_EMOJI_SETTING);
	}
	
	private void gotoRanking()
	{
		// With no co-op floors the ranking screen has nothing to list, so a dialog is shown and
		// OK reloads this menu.
		if (Game.runtimeData.multiplayFloorCoopList == null || Game.runtimeData.multiplayFloorCoopList.Count == 0) {
			var floorDialog = new DialogBuilder();
			floorDialog.SetTitle(Locale.t("DIALOG_344"), 0F, 0F);
			floorDialog.AddButton(Locale.t("LABEL_OK"), delegate {
				ViewController.SwitchView(viewIdentifier);
			});
			floorDialog.Show();
		} else {
			ViewController.SwitchView(ViewIndex.COOPPLAY_RANKINGGROUPEDSTAGE);
		}
	}
}
