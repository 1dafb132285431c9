/*
 * Lists inventory cards so the player can place one into a team slot, or clear it. Setup reads the
 * temporary teams, target slot and flags from the incoming view data, and WillEnter adds the cost
 * readout. The base class then builds the grid from _CreateDataCardList and styles each cell
 * through OnItemInit, which enforces deck membership and cost capacity. A selection writes into
 * the shared TeamSlot and switches back to the previous view, passing the teams and slot along.
 * The sort choice lives in Game.runtimeData, so it persists between views.
 */
using UnityEngine;
using System.Collections.Generic;

public class Team_SetMember_View : Inventory_Selection_View
{
	public override void SetStoredPosition(float i) { _storedPosition = i;}

	public override float GetStoredPosition() { return _storedPosition;}
	List<Team> _temporaryTeams;
	TeamSlot _teamSlot;
	ViewIndex _backViewIndex;
	/// <summary>
	/// Nullable: only an explicit true blocks removing the member, while null or false allow it.
	/// </summary>
	bool? _lastOfTeam;
	bool _isForRuneEquipment;
	/// <summary>
	/// Static, so every instance of this view shares one remembered scroll position.
	/// </summary>
	private static float _storedPosition = 0;

	private WorldMap_PlayConfirm_View.MyViewObject viewObject;

	List<SortType> _availableSortType = new List<SortType>()
	{
		SortType.NEW_GET,
		SortType.FAVOUR,
		SortType.ATTRIBUTE,
		SortType.HP,
		SortType.ATTACK,
		SortType.RECOVER,
		SortType.RACE,
		SortType.SIZE,
		SortType.RARITY,
	};
	/// <summary>
	/// Falls back to the first entry when the stored sort isn't offered here; for example, a stored
	/// sort outside this list returns NEW_GET.
	/// </summary>
	SortType _sortType
	{
		get
		{
			var currentSortType = (SortType)Game.runtimeData.currentSortingType.team;
			// 저장된 값이 현재 View에서 사용가능한 값이 아닐 경우 해당 정렬이 표시되는 첫번째 정렬 반환.
			return _availableSortType.Contains(currentSortType) ? currentSortType : _availableSortType[0];
		}
		set
		{
			Game.runtimeData.currentSortingType.team = (int)value;
		}
	}

	protected override bool _ShowFilter() { return true; }

	protected override List<SortType> _GetAvailableSortType()
	{
		return _availableSortType;
	}

	protected override SortType _GetCurrentSortType()
	{
		return _sortType;
	}

	protected override void _SetAvailableSortType(SortType sortType)
	{
		_sortType = sortType;
	}

	public override void Setup(View.ViewData data = null)
	{
		base.Setup(data);
		_temporaryTeams = data.paramObject<List<Team>>("KEY_TEMPORARY_TEAMS");
		_teamSlot = data.paramObject<TeamSlot>("KEY_TARGET_SLOT");
		_lastOfTeam = data.paramObject<bool?>("KEY_LAST_OF_TEAM");
		_isForRuneEquipment = data.paramObject<bool>("isForRuneEquipment");
		_backViewIndex = data.backViewIndex;
		_titleName = _isForRuneEquipment ? Locale.t("MENU_254") : Locale.t("MENU_32");
		_scrollAreaRect = new Rect(15f, 260f, 625f, 690f);
		// Replaces whatever grid selection state a previous view left in runtime data.
		Game.runtimeData.selectionGridView = new SelectionGridView(false, 0, false, null, null);


		if (this.data.backViewIndex == ViewIndex.MULTIPLAY_LOBBY || this.data.backViewIndex == ViewIndex.MULTIPLAY_RANKLOBBY)
		{
			viewType = ViewType.MULTIPLAY;
		}

		// A PvE view object arriving from the play-confirm screen marks the guild flow; later, its
		// presence makes the return trips reuse this.data.
		if (this.data.backViewIndex == ViewIndex.WORLDMAP_PLAY_CONFIRM)
		{
			viewObject = this.data.paramObject<WorldMap_PlayConfirm_View.MyViewObject>(WorldMap_PlayConfirm_View.PVEDATAKEY);
			if (viewObject != null)
			{
				viewType = ViewType.GUILD;
			}
		}

		noFooter = true;
	}

	public override void WillEnter()
	{
		if (!_isForRuneEquipment)
		{
			// The title badge sits at y -80 for the multiplayer lobbies and at -85 otherwise.
			_titleSize = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>(ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab , titleBar.transform, new Vector3(-250f, this.data.backViewIndex == ViewIndex.MULTIPLAY_LOBBY || this.data.backViewIndex == ViewIndex.MULTIPLAY_RANKLOBBY ? -80f : -85f, -30f));
			// Shows used cost over capacity, such as "38/50", for the team being edited.
			_titleSize.Setup(_temporaryTeams[Game.runtimeData.uiTeamIndex].totalCost + "/" + Game.runtimeData.user.teamSize, "teamIcon", false);
		}

		if (Game.tutorialMode)
			SetupTutorial();

		base.WillEnter();
	}

	protected override List<DataCardIcon> _CreateDataCardList()
	{
		List<DataCardIcon> dataList = new List<DataCardIcon>();
		titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));
		// The remove entry is added before the cards, so it is always the first cell; the
		// inventory is sorted before the filtered list is read.
		dataList.Add(new DataCardIcon(DataCardIcon.Type.REMOVE));
		Game.SortInventory(_sortType, SortCardsFor.SET_TEAM);

		foreach (var card in Game.GetFilteredInventory())
		{
			if (_isForRuneEquipment)
			{
				// 강화 조합 시트에 정의된 몬스터만
				if (Game.runtimeData.craftWeaponMonsterList.Contains(card.monsterId) && !card.bookmark && !card.isHelper && !card.inDeck && !card.isGuildHelper)
				{
					dataList.Add(new DataCardIcon(card));
				}
			}
			else
			{
				dataList.Add(new DataCardIcon(card));
			}
		}

		return dataList;
	}

	public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
	{
		base.OnItemInit(data, prefab);
		prefab.enable = true;
		prefab.canSelect = true;

		// Cost of the card now in the slot, or 0 if the slot is empty; replacing that card frees
		// its cost, so it is added back below.
		var size = _teamSlot.card == null ? 0 : _teamSlot.card.size;

		if (data.type == DataCardIcon.Type.INVENTORY_CARD)
		{
			// If the team index is out of range, every card stays selectable.
			if (Game.runtimeData.uiTeamIndex < _temporaryTeams.Count)
			{
				if (_temporaryTeams[Game.runtimeData.uiTeamIndex].IsInDeck(data.card.cardId))
				{
					prefab.addOn.midText_TC.gameObject.SetActive(true);
					prefab.addOn.midText_TC.SetColorText(Locale.t("LABEL_83"), new Color(1.0f, 1.0f, 0.0f, 1.0f));
					prefab.Dim(true);
					prefab.canSelect = false;
				}
				else if (Game.runtimeData.user.teamSize - _temporaryTeams[Game.runtimeData.uiTeamIndex].totalCost - data.card.size + size < 0)
				{
					prefab.addOn.midText_TC.gameObject.SetActive(true);
					prefab.addOn.midText_TC.SetColorText(Locale.t("LABEL_141"), new Color(1.0f, 0.2f, 0.2f, 1.0f));
					prefab.Transparent(true); 
					prefab.canSelect = false;
				}
				else
				{
					prefab.addOn.midText_TC.gameObject.SetActive(false);
					prefab.Dim(false);
					prefab.canSelect = true;
				}
			}
			else
			{
				prefab.addOn.midText_TC.gameObject.SetActive(false);
				prefab.Dim(false);
				prefab.canSelect = true;
			}
		}
	}

	protected override void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab) { }

	protected override void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab)
	{
		// Clearing the team's last member is refused with a dialog, and the view stays open.
		if (_lastOfTeam == true && data.type == DataCardIcon.Type.REMOVE)
		{
			DialogBuilder m = new DialogBuilder();
			m.SetMessage(Locale.t("DIALOG_20"));
			m.AddButton(Locale.t("LABEL_OK"));
			m.Show();
			return;
		}

		switch (data.type)
		{
			case DataCardIcon.Type.INVENTORY_CARD:
				// Blocked cards open a detail popup instead of being placed.
				if (!prefab.canSelect)
				{
					CardViewController.PopUp(data.card, prefab, () => { });
					return;
				}
				// Changes the TeamSlot object received in Setup, which is also passed back below.
				_teamSlot.card = data.card;
				break;
			case DataCardIcon.Type.REMOVE:
				_teamSlot.card = null;
				break;
		}

		ViewData view = new ViewData();

		// In the guild flow the incoming data is reused, so its other parameters return with the
		// teams and slot.
		if (viewObject != null)
		{
			view = this.data;
		}

		view.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);
		view.setParamObject("KEY_TARGET_SLOT", _teamSlot);
		// A back index of NONE falls back to the team tab.
		ViewController.SwitchView(_backViewIndex == ViewIndex.NONE ? ViewIndex.TEAM_TAB_TEAM : _backViewIndex, view);
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		ViewData view = new ViewData();

		if (viewObject != null)
		{
			view = this.data;
		}

		// Backing out passes the teams but not the slot.
		view.setParamObject("KEY_TEMPORARY_TEAMS", _temporaryTeams);
		ViewController.SwitchView(_backViewIndex == ViewIndex.NONE ? ViewIndex.TEAM_TAB_TEAM : _backViewIndex, view);
	}

	public override void SetupTutorial()
	{
		switch (TutorialController.currentStep)
		{
			case TutorialController.Step.PHASE2_SELECT_MEMBER:
				// The mask rectangle and arrow offset are tuned per screen aspect ratio, and any
				// unlisted ratio uses the default layout.
				switch (Common.RATIO)
				{
					default:
					case "default":
						Common.CreateGameMenuMask(new Rect(145f, 260f, 100f, 100f), true);
						Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(195f, -360f, -200f), Arrow.direction.UP);
						break;
					case "16:9":
						Common.CreateGameMenuMask(new Rect(140f, 270f, 100f, 100f), true);
						Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(160f, -350f, -200f), Arrow.direction.UP);
						break;
					case "2:1":
						Common.CreateGameMenuMask(new Rect(120f, 230f, 100f, 100f), true);
						Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(140f, -300f, -200f), Arrow.direction.UP);
						break;
					case "18.5:9":
					case "19:9":
						Common.CreateGameMenuMask(new Rect(115f, 220f, 100f, 100f), true);
						Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(145f, -290f, -200f), Arrow.direction.UP);
						break;
					case "19.5:9":
						Common.CreateGameMenuMask(new Rect(105f, 200f, 100f, 100f), true);
						Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(155f, -260f, -200f), Arrow.direction.UP);
						break;
					case "4:3":
						Common.CreateGameMenuMask(new Rect(130f, 350f, 100f, 150f), true);
						Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(175f, -400f, -200f), Arrow.direction.UP);
						break;
					case "16:10":
						Common.CreateGameMenuMask(new Rect(135f, 270f, 100f, 100f), true);
						Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(185f, -360f, -200f), Arrow.direction.UP);
						break;
					case "17:9":
						Common.CreateGameMenuMask(new Rect(125f, 260f, 100f, 100f), true);
						Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(150f, -320f, -200f), Arrow.direction.UP);
						break;
				}

				Arrow.instance.PlayAnimation();

				// Removes the tutorial mask and arrow and clears the waiting flag when this view
				// is left.
				onSwitchingView += () =>
				{
					MenuLayer.KillTutorMask();
					ViewController.waiting = false;

					if (Arrow.instance != null)
					{
						Arrow.instance.Kill();
					}
				};

				TutorialController.Continue();
				break;
		}
	}
}
