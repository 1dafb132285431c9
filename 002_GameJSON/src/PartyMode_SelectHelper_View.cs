/*
 * Lists helpers for a party-mode battle, sorted and filtered, and lets the player pick one. The
 * list comes from the view data, else from PartyModeManager's cache, else from an asynchronous
 * fetch whose success callback reopens this view with the fetched list as a parameter.
 * ShouldEnterScene refuses entry while the list is null, while the inventory is full or when the
 * list is empty, and otherwise builds the ListViewAdapter and restores the helper filter. Choosing
 * a helper records it with Game.SetCurrentSelectedHelper and sets keepOverrideTeam so that
 * ShouldExitScene skips Game.ResetOverrideTeam.
 */
using UnityEngine;
using TOS;
using System;
using System.Collections.Generic;

public class PartyMode_SelectHelper_View : PartyMode_ListView
{
	public const string KEY_HELPERLIST = "KEY_HELPERLIST";
	public const string KEY_SELECTED_HELPER = "KEY_SELECTED_HELPER";

	private View.ViewData _viewData = new View.ViewData ();

	private List<Helper> _helpers = new List<Helper>();

	private bool keepOverrideTeam;

	private List<SortType> _availableSortType = new List<SortType>()
	{
		SortType.ATTRIBUTE,
		SortType.HP,
		SortType.ATTACK,
		SortType.RECOVER,
		SortType.SIZE,
		SortType.RARITY
		,SortType.USED_TIME
	};

	private ListViewAdapter adapter = new ListViewAdapter ();

	/// <summary>
	/// Static, so the scroll offset reported by ListPrefab's callback outlives this instance and is
	/// passed back when the list is next built.
	/// </summary>
	public static float _storedPosition = 0;

	/// <summary>
	/// A stored ally sort type that is not in _availableSortType falls back to ATTRIBUTE; the
	/// setter writes to runtime data so the choice persists.
	/// </summary>
	private SortType _sortType
	{
		get
		{
			SortType loadedSortType = (SortType)Game.runtimeData.currentSortingType.ally;
			return _availableSortType.Contains (loadedSortType) ? loadedSortType : _availableSortType [0];
		}
		set
		{
			Game.runtimeData.currentSortingType.ally = (int)value;
		}
	}

	private ViewIndex _backViewIndex;
	public override void Setup (View.ViewData data = null)
	{
		_backViewIndex = data.backViewIndex;
		_rightBtnName = Locale.t("LABEL_869"); //Purchase
		if (Game.runtimeData.userJson.user.rentHelperSpecialOfferAmount == 0) {
			_rightBtnName = Locale.t ("LABEL_869_1"); //GP30;
		}
		haveRightButton = true;
		base.Setup (data);

		_titleName = Locale.t ("MENU_47");

		_viewData = data;

		_helpers = data.paramObject<List<Helper>> (KEY_HELPERLIST);

		if (_helpers == null)
		{
			_helpers = PartyModeManager.GetInstance ().helpers;

			if(_helpers == null)
			{
				// Success reopens this view with the fetched list in KEY_HELPERLIST; failure
				// leaves an empty list, which ShouldEnterScene treats as having no helpers.
				PartyModeManager.GetInstance().GetPartyModeHelper((helpers) => {
					
							View.ViewData viewData = new View.ViewData();
							viewData.setParamObject(PartyMode_SelectHelper_View.KEY_HELPERLIST, helpers);
					
					ViewController.SwitchView (ViewIndex.PARTY_MODE_SELECT_HELPER, viewData);
				}
					, ()=>
					{
						_helpers = new List<Helper>();
					}
				);
			}
		}
	}

	public override void SetupTitleBar ()
	{
		base.SetupTitleBar ();

		SortingOptions.Setup (this._CreateSortingOptions ());

		titleBar.EnableButton (
			Common.GetSortingTypeName(_sortType),
			MenuTitleBar.ButtonType.LIST,
			()=>{
				SortingOptions.Prompt (
					true,
					()=>{
						this._RefreshList ();
					}, ()=>{},FilterObject.Type.CARD
				);
			}
		);
	}

	public override bool ShouldEnterScene()
	{
		Game.runtimeData.isEnteringRefineFloor = false;
		Game.runtimeData.isEnteringUltimateEvolveFloor = false;		
		Game.runtimeData.isEnteringMissionFloor = false;

		// A full inventory defers entry, and InventoryRequire's callback switches back to this
		// view with the same view data.
		if (Game.runtimeData.user.inventory.isAnyOneFull)
		{
			new InventoryRequire (
				() => {
					
					ViewController.SwitchView (viewIdentifier, _viewData);
				}
			);
			return false;
		}

		// Null means the fetch started in Setup is still pending, so entry waits for its callback
		// to reopen the view.
		if (_helpers == null)
		{
			return false;
		}

		if (_helpers.Count < 1)
		{
			DialogBuilder builder = new DialogBuilder ();
			builder.SetTitle (Locale.t ("DIALOG_384"));

			builder.AddButton (Locale.t ("LABEL_OK"),
				() => {
					ViewController.SwitchView (_viewData.backViewIndex, _viewData);
				}
			);

			builder.Show ();

			return false;
		}

		// Built with saveFilter false so that the stored helper filter is not overwritten before
		// it is restored below.
		this._RenewAdapter (false);

		listPrefab = ListPrefab.Create (transform, delegate(float position){
			_storedPosition = position;
		});


		listPrefab.Setup (
			adapter,
			ResourcesManager.PrefabLoader.ID.ScrollMenuOptionHelper_Prefab,
			_storedPosition,
			false,
			ScrollAlign.LEFT,
			35f
		);

		
		// The helper filter is reused only when it is locked; otherwise the monster filter resets
		// to None.
		if (Game.runtimeData.lock_HelperFilter) {
			Game.runtimeData.monsterfilterType = Game.runtimeData.helperFilterType;
		} else {
			Game.runtimeData.monsterfilterType = InventoryFilter.FilterType.None;
		}

		// The filter is loaded and the list rebuilt with saving only when there is more than one
		// helper.
		if (_helpers.Count > 1) {
			InventoryFilter.LoadFilterType (Game.runtimeData.monsterfilterType);
			FilterObject._instance.SetLockType (FilterObject.LockType.HELPER);
			FilterObject._instance.SettingRestore (Game.runtimeData.monsterfilterType);
			_RefreshList ();
		}
		return base.ShouldEnterScene ();
	}

	public override float OnEnter ()
	{
		if (Game.runtimeData.lock_HelperFilter) {
			FilterObject._instance.ShowResultOnly (Game.runtimeData.monsterfilterType);
		}
		return base.OnEnter ();
	}
	public override void BackPressed()
	{
		AudioController.sfx.Play (SfxId.BACK_PRESS);
		ViewController.SwitchView (_backViewIndex == ViewIndex.None ? ViewIndex.PARTY_MODE_FLOOR_SELECT : _backViewIndex);

		base.BackPressed ();
	}

	public override void OnItemTapped(object data, ScrollMenuOption listOption)
	{
		AudioController.sfx.Play (SfxId.MENUOPTION_CLICK);
		Helper helper = (data as ScrollMenuOptionHelper.Content).helper;
		
		List<CardOptions_View.Option> options = new List<CardOptions_View.Option>();

		options.Add(
			new CardOptions_View.Option
			(
				Locale.t("MENU_39"), // Select
				() => {
					Game.SetCurrentSelectedHelper(helper);
					{
						// Stops ShouldExitScene from resetting the override team after a helper
						// has been chosen.
						keepOverrideTeam = true;
						ViewController.SwitchView(_backViewIndex == ViewIndex.None ? ViewIndex.PARTY_MODE_FLOOR_SELECT : _backViewIndex);
					}
				}
				, true					// Is default option, press A
				, null
			)
		);
		options.Add(
			new CardOptions_View.Option
			(
				Locale.t("MENU_40"),	// Detail 
				() => {
					CardViewController.PopUp(
						helper.helperCard, 
						CardOptions_View.cardIcon
						,delegate(){ }
						,null
					);

				}
			)
		);

		CardOptions_View.Prompt(
			helper as BaseUser,
			helper.helperCard, 
			helper.helperRune,
			options
		);

	}

	protected void _RefreshList ()
	{
		listPrefab.ForceTop ();
		_RenewAdapter (true);
		listPrefab.Refresh (adapter, true);
	}

	/// <summary>
	/// Drops helpers whose shouldShowHelper is false, sorts the rest by _sortType, applies
	/// Game.GetFilteredHelper and rebuilds the adapter from scratch.
	/// </summary>
	private void _RenewAdapter (bool saveFilter = true)
	{
		titleBar.SetButtonTitle (Common.GetSortingTypeName(_sortType));

		List<Helper> sorted = new List<Helper> ();
		for (int i = 0; i < _helpers.Count; i++) {
			if (_helpers [i].shouldShowHelper) {
				sorted.Add (_helpers [i]);
			}
		}
		sorted = Game.SortHelpers (sorted, _sortType);

		adapter = new ListViewAdapter ();

		foreach (Helper helper in Game.GetFilteredHelper(sorted))
		{
			adapter.Add (
				new ScrollMenuOptionHelper.Content (
					helper,
					_sortType,
					View.ViewType.NORMAL
				),
				string.Empty,
				-1
			);
		}

		// With saveFilter true, the current filters are stored in runtime data and in PlayerPrefs.
		if (!saveFilter) {
			return;
		}

		Game.SetHelperFilterType (InventoryFilter.GetFilters());
		PlayerPrefs.SetInt("RUNTIME_DATA_HELPER_FILTER_TYPE", (int)Game.runtimeData.helperFilterType);
		PlayerPrefs.Save ();
	}

	private List<SortingOptions.Option> _CreateSortingOptions ()
	{
		List<SortingOptions.Option> list = new List<SortingOptions.Option> ();

		foreach (SortType sortType in _availableSortType)
		{
			// Each option's lambda captures its own copy of the loop value, so every option sets
			// its own sort type.
			SortType tempSortType = sortType;
			list.Add (new SortingOptions.Option (
				Common.GetSortingTypeName(sortType),
				() =>
				{
					_sortType = tempSortType;

					listPrefab.ForceTop ();
					_RefreshList ();
				}
			)
			);
		}

		return list;
	}

	public override float OnExit ()
	{
		// Clears the HELPER filter lock that ShouldEnterScene set.
		FilterObject._instance.SetLockType (FilterObject.LockType.NOTINIT);
		return base.OnExit ();
	}

	public override bool ShouldExitScene()
	{
		if (Arrow.instance != null)
		{
			Arrow.instance.Kill ();
		}

		// The override team is reset unless a helper was chosen or a refine or ultimate-evolve
		// floor is being entered.
		if (!keepOverrideTeam && !Game.runtimeData.isEnteringRefineFloor && !Game.runtimeData.isEnteringUltimateEvolveFloor )
		{
			Game.ResetOverrideTeam ();
		}
		return base.ShouldExitScene ();
	}

	public override void RightPressed ()
	{
		// party mode temporary no exchange button
		_viewData.backViewIndex = ViewIndex.PARTY_MODE_FLOOR_SELECT ;
		ViewController.SwitchView (ViewIndex.WORLDMAP_SOCIAL_TEAMMATE_INVITE, _viewData);

		base.RightPressed ();
	}
}
