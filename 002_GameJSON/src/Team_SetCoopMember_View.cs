/*
 * Lets the player pick the card for one slot of a co-op team from the filtered, sorted inventory.
 * The team and helper are read and written through the MultiPlay_Lobby_View_Data singleton, so
 * choices outlive this view. Setup takes the target slot, the last-of-team flag and the return
 * view from the view data. _CreateDataCardList builds a Remove entry followed by the inventory
 * cards. OnItemInit blocks cards already in the team, and cards that would push this player past
 * their share of the team size. _SingleSelected writes the choice into the team or the helper,
 * then switches back with the slot and helper as params. The chosen sort order is stored in
 * Game.runtimeData.currentSortingType.team.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Team_SetCoopMember_View : Inventory_Selection_View
{
	public const string KEY_SELECTED_HELPER = "KEY_SELECTED_HELPER";

	private TeamSlot _teamSlot;

	private ViewIndex _backViewIndex;

	/// <summary>
	/// Nullable. Only a true value stops the Remove entry from emptying the slot.
	/// </summary>
	private bool? _lastOfTeam;

	/// <summary>
	/// Static, so the scroll position is kept between instances of this view.
	/// </summary>
	private static float _storedPosition = 0;

	private List<SortType> _availableSortType = new List<SortType>
	{
		SortType.NEW_GET,
		SortType.FAVOUR,
		SortType.ATTRIBUTE,
		SortType.HP,
		SortType.ATTACK,
		SortType.RECOVER,
		SortType.RACE,
		SortType.SIZE,
		SortType.RARITY
	};

	private MPRoomPlayer self;

	private WorldMap_PlayConfirm_View.MyViewObject viewObject;

	public Team_SetCoopMember_View()
	{
	}

	public override void SetStoredPosition(float i)
	{
		Team_SetCoopMember_View._storedPosition = i;
	}

	public override float GetStoredPosition()
	{
		return Team_SetCoopMember_View._storedPosition;
	}

	private SortType _sortType
	{
		get
		{
			SortType sortType = (SortType)Game.runtimeData.currentSortingType.team;
			// A stored sort value not in the list falls back to the first entry, NEW_GET.
			return (!this._availableSortType.Contains(sortType)) ? this._availableSortType[0] : sortType;
		}
		set
		{
			Game.runtimeData.currentSortingType.team = (int)value;
		}
	}

	protected override bool _ShowFilter()
	{
		return true;
	}

	protected override List<SortType> _GetAvailableSortType()
	{
		return this._availableSortType;
	}

	protected override SortType _GetCurrentSortType()
	{
		return this._sortType;
	}

	protected override void _SetAvailableSortType(SortType sortType)
	{
		this._sortType = sortType;
	}

	public MPWaitingRoom GetCurrentRoom()
	{
		if (MPLobbyLogic.GetInstance() != null)
		{
			return MPLobbyLogic.GetInstance().GetCurrentRoom();
		}
		return null;
	}

	public MPRoomPlayer GetSelf()
	{
		// Looked up by the user's uid in the current room and cached once found. It stays null
		// while there is no room.
		if (this.self == null && MPLobbyLogic.GetInstance().GetCurrentRoom() != null)
		{
			this.self = MPLobbyLogic.GetInstance().GetCurrentRoom().GetPlayerByUid(Game.runtimeData.user.uid);
		}
		return this.self;
	}

	private Team _currentTeam
	{
		get
		{
			return MultiPlay_Lobby_View_Data.GetInstance().coopTeam;
		}
		set
		{
			MultiPlay_Lobby_View_Data.GetInstance().coopTeam = value;
		}
	}

	private Helper _helper
	{
		get
		{
			return MultiPlay_Lobby_View_Data.GetInstance().coopHelper;
		}
		set
		{
			MultiPlay_Lobby_View_Data.GetInstance().coopHelper = value;
		}
	}

	public override void Setup(View.ViewData data = null)
	{
		base.Setup(data);
		this._teamSlot = data.paramObject<TeamSlot>("KEY_TARGET_SLOT");
		this._lastOfTeam = data.paramObject<bool?>("KEY_LAST_OF_TEAM");
		this._backViewIndex = data.backViewIndex;
		this._titleName = Locale.t("MENU_32");
		this._scrollAreaRect = new Rect(15f, 260f, 625f, 690f);
		Game.runtimeData.selectionGridView = new SelectionGridView(false, 0, false, null, null);
		// Returning to a multiplayer lobby marks the view MULTIPLAY. Returning to the world-map
		// play confirm with its view object marks it GUILD.
		if (this.fgf.backViewIndex == ViewIndex.MULTIPLAY_LOBBY || this.fgf.backViewIndex == ViewIndex.MULTIPLAY_RANKLOBBY)
		{
			this.viewType = View.ViewType.MULTIPLAY;
		}
		if (this.fgf.backViewIndex == ViewIndex.WORLDMAP_PLAY_CONFIRM)
		{
			this.viewObject = this.fgf.paramObject<WorldMap_PlayConfirm_View.MyViewObject>(WorldMap_PlayConfirm_View.PVEDATAKEY);
			if (this.viewObject != null)
			{
				this.viewType = View.ViewType.GUILD;
			}
		}
		base.noFooter = true;
	}

	public override bool ShouldEnterScene()
	{
		this.SetHeader();
		return base.ShouldEnterScene();
	}

	public override void WillEnter()
	{
		bool fromLobby = this.fgf.backViewIndex == ViewIndex.MULTIPLAY_LOBBY || this.fgf.backViewIndex == ViewIndex.MULTIPLAY_RANKLOBBY;
		this._titleSize = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>(ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab, this.titleBar.transform, new Vector3(-250f, (!fromLobby) ? -85f : -80f, -30f));
		// Shows team cost over this player's share, using integer division: teamSize 50 with 3
		// players gives "cost/16".
		this._titleSize.Setup(this._currentTeam.totalCost + "/" + Game.runtimeData.user.teamSize / this.GetCurrentRoom().maxPlayers, "teamIcon", false);
		if (Game.tutorialMode)
		{
			this.SetupTutorial();
		}
		base.WillEnter();
	}

	public void SetHeader()
	{
		MenuLayerMultiPlayHeader.SetShareButton(false);
	}

	protected override List<DataCardIcon> _CreateDataCardList()
	{
		List<DataCardIcon> cardIcons = new List<DataCardIcon>();
		this.titleBar.SetButtonTitle(Common.GetSortingTypeName(this._sortType));
		// The Remove entry is first in the grid, ahead of the cards.
		cardIcons.Add(new DataCardIcon(DataCardIcon.Type.REMOVE, 0, null));
		// Sorting runs before the filtered inventory is read, so the grid follows the chosen
		// order.
		Game.SortInventory(this._sortType, SortCardsFor.SET_TEAM, false, -1);
		IEnumerator enumerator = Game.GetFilteredInventory().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Card card = (Card)enumerator.Current;
				cardIcons.Add(new DataCardIcon(card));
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
		return cardIcons;
	}

	public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
	{
		base.OnItemInit(data, prefab);
		prefab.enable = true;
		prefab.canSelect = true;
		// Size of the card already in the target slot. Replacing it returns this amount to the
		// budget.
		int slotCardSize = (this._teamSlot.card != null) ? this._teamSlot.card.size : 0;
		int ownedSize = 0;
		int[] slotOwners;
		// slotOwners maps team positions to actor ids. With 2 players, positions 0–2 belong to
		// actor 1 and 3–5 to actor 2; with 3 players, each actor owns a pair. Any other count uses
		// the 2-player layout.
		switch (this.GetCurrentRoom().maxPlayers)
		{
		case 2:
		default:
			slotOwners = new int[]
			{
				1,
				1,
				1,
				2,
				2,
				2
			};
			break;
		case 3:
			slotOwners = new int[]
			{
				1,
				1,
				2,
				2,
				3,
				3
			};
			break;
		}
		// Adds up the sizes of the team cards in the positions this player's actor owns.
		for (int i = 0; i < this._currentTeam.cards.Count; i++)
		{
			if (this.GetSelf().actorId == slotOwners[i] && this._currentTeam.cards[i] != null)
			{
				ownedSize += this._currentTeam.cards[i].size;
			}
		}
		// Position 5 is the helper, so its size counts for whoever owns slotOwners[5].
		if (this.GetSelf().actorId == slotOwners[5] && this._helper != null && this._helper.helperCard != null)
		{
			ownedSize += this._helper.helperCard.size;
		}
		if (data.type == DataCardIcon.Type.INVENTORY_CARD)
		{
			// A card already in the deck or used as helper is dimmed, labelled and made
			// unselectable.
			if (this._currentTeam.IsInDeck(data.card.cardId) || (this._helper != null && this._helper.helperCard.cardId == data.card.cardId))
			{
				prefab.addOn.midText_TC.gameObject.SetActive(true);
				prefab.addOn.midText_TC.SetColorText(Locale.t("LABEL_83"), new Color(1f, 1f, 0f, 1f));
				prefab.Dim(true);
				prefab.canSelect = false;
			}
			else if (MPLobbyLogic.GetInstance() != null && (Game.runtimeData.user.teamSize / MPLobbyLogic.GetInstance().GetCurrentRoom().maxPlayers - ownedSize - data.card.size + slotCardSize) < 0)
			{
				prefab.addOn.midText_TC.gameObject.SetActive(true);
				prefab.addOn.midText_TC.SetColorText(Locale.t("LABEL_141"), new Color(1f, 0.2f, 0.2f, 1f));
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
	}

	protected override void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab)
	{
	}

	protected override void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab)
	{
		// Removing the team's last card shows a dialog and leaves the slot and view unchanged.
		if (this._lastOfTeam.HasValue && this._lastOfTeam.Value && data.type == DataCardIcon.Type.REMOVE)
		{
			DialogBuilder dialogBuilder = new DialogBuilder();
			dialogBuilder.SetMessage(Locale.t("DIALOG_20"), 0f, 0f);
			dialogBuilder.AddButton(Locale.t("LABEL_OK"), null, false, true, 500f, false, 0, false, false, string.Empty);
			dialogBuilder.Show(false, null, false, false, null);
			return;
		}
		switch (data.type)
		{
		case DataCardIcon.Type.INVENTORY_CARD:
			// Tapping a blocked card opens its detail pop-up and changes nothing.
			if (!prefab.canSelect)
			{
				CardViewController.PopUp(data.card, prefab, delegate()
				{
				}, null);
				return;
			}
			this._teamSlot.card = data.card;
			// Slots 0–4 are team cards. A higher index replaces the helper with a new Helper
			// holding the card.
			if (this._teamSlot.index < 5)
			{
				this._currentTeam.cards[this._teamSlot.index] = data.card;
			}
			else
			{
				this._helper = new Helper();
				this._helper.helperCard = data.card;
			}
			break;
		case DataCardIcon.Type.REMOVE:
			this._teamSlot.card = null;
			if (this._teamSlot.index < 5)
			{
				this._currentTeam.cards[this._teamSlot.index] = null;
			}
			else
			{
				this._helper = null;
			}
			break;
		}
		// When the view came from the play confirm, the incoming view data is reused so its params
		// go back with the result.
		View.ViewData viewData = new View.ViewData();
		if (this.viewObject != null)
		{
			viewData = this.fgf;
		}
		viewData.setParamObject("KEY_TARGET_SLOT", this._teamSlot);
		// The helper is set globally and also passed in the view data under KEY_SELECTED_HELPER.
		Game.SetCurrentSelectedHelper(this._helper, false);
		viewData.setParamObject(KEY_SELECTED_HELPER, this._helper);
		// If no return view was given, it falls back to COOPPLAY_TEAM_SELECTION_SINGLE.
		ViewController.SwitchView((this._backViewIndex != ViewIndex.NONE) ? this._backViewIndex : ViewIndex.COOPPLAY_TEAM_SELECTION_SINGLE, null, viewData);
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS, string.Empty);
		View.ViewData viewData = new View.ViewData();
		if (this.viewObject != null)
		{
			viewData = this.fgf;
		}
		// Going back passes the current team as KEY_TEMPORARY_TEAM and leaves the slot unchanged.
		viewData.setParamObject("KEY_TEMPORARY_TEAM", this._currentTeam);
		ViewController.SwitchView((this._backViewIndex != ViewIndex.NONE) ? this._backViewIndex : ViewIndex.COOPPLAY_TEAM_SELECTION_SINGLE, null, viewData);
	}

	public override void SetupTutorial()
	{
		TutorialController.Step currentStep = TutorialController.currentStep;
		// Tutorial setup runs only at the PHASE2_SELECT_MEMBER step.
		if (currentStep != TutorialController.Step.PHASE2_SELECT_MEMBER)
		{
			return;
		}
		Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(195f, -360f, -200f), Arrow.direction.UP, 0);
		Arrow.instance.PlayAnimation();
		// Adds an arrow pointing up and a tutorial mask over a 100×100 area at (145, 260).
		Common.CreateGameMenuMask(new Rect(145f, 260f, 100f, 100f), true);
		// On leaving the view, this removes the mask, clears ViewController.waiting and kills the
		// arrow.
		base.onSwitchingView += new Action(delegate()
		{
			MenuLayer.KillTutorMask();
			ViewController.waiting = false;
			if (Arrow.instance != null)
			{
				Arrow.instance.Kill();
			}
		});
		TutorialController.Continue();
	}
}
