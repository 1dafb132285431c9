/*
 * Lets the user pick a card from the sorted, filtered inventory as a personal or guild helper.
 * Setup reads the view data: a back view of the guild member list or guild main turns on guild
 * mode, an optional override card stands in for all three helper slots when cards are marked, and
 * HELPER_TYPE picks the slot. Cards already serving as a helper are labelled, dimmed and disabled.
 * A tap sends the card to the guild helper update, which then routes on by rune and back view, or
 * to the personal helper update, which passes through rune helper selection when the user owns
 * runes.
 */
using System;
using System.Collections.Generic;

public class Inventory_HelperSelection_View : Inventory_Selection_View
{
	private static float _storedPosition = 0;
	/// <summary>
	/// ViewData key for a card that replaces the user's helper cards in this view; this class also
	/// sets it when passing the guild helper card on to rune helper selection.
	/// </summary>
	public static string OVERRIDEHELDERCARD = "OVERRIDEHELDERCARD";
	private bool isGuildHelper = false;
	private Card overRideHelper;

	/// <summary>
	/// Sort types this view offers; the first entry is the fallback when the stored type is not in
	/// the list.
	/// </summary>
	private List<SortType> _availableSortType = new List<SortType>()
	{
		SortType.NEW_GET, 
		SortType.FAVOUR,
		SortType.ATTRIBUTE, 
		SortType.HP,
		SortType.ATTACK,
		SortType.RECOVER,
		SortType.RACE
	};

	/// <summary>
	/// Set from HELPER_TYPE in Setup and otherwise left at 1; _SingleSelected reads HELPER_TYPE
	/// itself, with a default of 0.
	/// </summary>
	public int currentHelperType = 1;

	public override void SetStoredPosition(float i)
	{
		_storedPosition = i;
	}
	
	public override float GetStoredPosition()
	{
		return _storedPosition;
	}

	#region override

	private SortType _sortType
	{
		get 
		{
			// The stored value is shared runtime data and the setter writes any type unchecked, so
			// the getter filters it: a stored type outside the list reads as NEW_GET.
			SortType target = (SortType)Game.runtimeData.currentSortingType.helper;
			return (_availableSortType.Contains(target)? target : _availableSortType[0]);
		}
		set 
		{
			Game.runtimeData.currentSortingType.helper = (int)value;
		}
	}

	protected override bool _ShowFilter() { return true; }

	protected override List<SortType> _GetAvailableSortType()	{ return _availableSortType; }
	protected override SortType _GetCurrentSortType()			{ return _sortType; }
	protected override void _SetAvailableSortType(SortType sortType)	{ _sortType = sortType; }

	// Helper card

	private Card _helperCardB{
		// When an override card is set, all three helper properties return it, so only that card
		// is marked as in use.
		get {
			if(overRideHelper != null)
				return overRideHelper;
			return Game.runtimeData.user.helperCardB;
		}
	}

	private Card _helperCardA{
		get {
			if(overRideHelper != null)
				return overRideHelper;
			return Game.runtimeData.user.helperCardA;
		}
	}

	private Card _helperCard{
		get {
			if(overRideHelper != null)
				return overRideHelper;
			return Game.runtimeData.user.helperCard;
		}
	}


	#endregion

	#region implemented abstract members of Inventory_Selection_View

	public override void Setup(View.ViewData data = null)
	{
		base.Setup(data);

		_titleName = Locale.t("MENU_45");

		// Replaces the shared selection state in runtime data before the grid is built.
		Game.runtimeData.selectionGridView = new SelectionGridView(false,0,false,null);
		_scrollAreaRect = new UnityEngine.Rect(15, 260f, 625f, 490f);
		selectionViewData = data;
		// Guild mode depends only on which view this one was opened from.
		isGuildHelper = selectionViewData.backViewIndex == ViewIndex.GUILD_MEMBER_LIST ||  selectionViewData.backViewIndex == ViewIndex.GUILD_MAIN;
		overRideHelper = selectionViewData.paramObject<Card>(OVERRIDEHELDERCARD);
		if(isGuildHelper)
			this.viewType = ViewType.GUILD;

		if(viewData.containsParamWithKey("HELPER_TYPE"))
			currentHelperType = viewData.paramInt("HELPER_TYPE");
	}

	public override void WillEnter ()
	{
		if (Game.tutorialMode)
		{
			SetupTutorial();
		}
		SetUpSubTitle();
		base.WillEnter();
	}

	public override bool ShouldExitScene()
	{
		return base.ShouldExitScene();
	}

	protected override List<DataCardIcon> _CreateDataCardList()
	{
		List<DataCardIcon> list = new List<DataCardIcon>();

		// Sorting runs before GetFilteredInventory so the list follows the sort type named on the
		// title bar button.
		titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));
		
		Game.SortInventory(_sortType, SortCardsFor.SET_HELPER);

		foreach (Card card in Game.GetFilteredInventory())
		{
			list.Add(new DataCardIcon(card));
		}

		return list;
	}

	public override void OnItemInit (DataCardIcon data, GridViewDataCardIcon prefab)
	{
		base.OnItemInit(data, prefab);
		// The three helper checks give the same mark. The else branch sets every flag explicitly,
		// so a card that is not a helper is shown enabled and undimmed whatever was set on the
		// icon before.
		if (_helperCard != null && data.card.cardId == _helperCard.cardId)
		{
			prefab.addOn.midText_TC.gameObject.SetActive(true);
			prefab.addOn.midText_TC.SetColorText(Locale.t("LABEL_83"), new UnityEngine.Color(1, 1, 0));
			prefab.Dim(true);
			prefab.enable = false;
		}
		else if (_helperCardA != null && data.card.cardId == _helperCardA.cardId)
		{
			prefab.addOn.midText_TC.gameObject.SetActive(true);
			prefab.addOn.midText_TC.SetColorText(Locale.t("LABEL_83"), new UnityEngine.Color(1, 1, 0));
			prefab.Dim(true);
			prefab.enable = false;
		}
		else if (_helperCardB != null && data.card.cardId == _helperCardB.cardId)
		{
			prefab.addOn.midText_TC.gameObject.SetActive(true);
			prefab.addOn.midText_TC.SetColorText(Locale.t("LABEL_83"), new UnityEngine.Color(1, 1, 0));
			prefab.Dim(true);
			prefab.enable = false;
		}
		else
		{
			prefab.addOn.midText_TC.gameObject.SetActive(false);
			prefab.Dim(false);
			prefab.enable = true;
		}
	}

	protected override void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab)
	{
	}

	protected override void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab)
	{
		int getHelperIndex = 0;
		if(viewData.containsParamWithKey("HELPER_TYPE"))
			getHelperIndex = viewData.paramInt("HELPER_TYPE");
		if(isGuildHelper)
		{
			// In guild mode the view switches back first, and the guild helper update runs in the
			// switch callback; the update's failure callback returns to the back view.
			ViewController.SwitchView (selectionViewData.backViewIndex,()=>{
				Game.UpdateGuildHelper(data.card.cardId,()=>{
							// helper rune is not very usable
							if(Game.runtimeData.user != null && Game.runtimeData.user.guild != null && Game.runtimeData.user.guild.helperRune != null && !Game.runtimeData.user.guild.helperRune.usable(data.card))
						 	{
								// With runes owned, the user goes on to pick a guild helper rune,
								// with the guild helper card and rune passed as overrides and
								// guild main as the way back; with none, guild main opens
								// directly.
								if(Game.runtimeData.user.runesInventory.runes.Count > 0)
								{
									// override helper card id, bring guild user helper card and rune back
									Card helperCard = Game.runtimeData.user.guild.helperCard;
									Rune  helperRune = Game.runtimeData.user.guild.helperRune;
									View.ViewData d = new View.ViewData();
									d.setParamInt(Guild_Main_View.SHOWHELPERKEY,1);
									d.setParamObject(OVERRIDEHELDERCARD,helperCard);
									d.setParamObject(Runes_HelperSelection_View.OVERRIDEHELDERRUNE,helperRune);
									d.backViewIndex = ViewIndex.GUILD_MAIN;
								
									ViewController.SwitchView(ViewIndex.RUNES_HELPERSELECTION,d);
								}
								else
								{
									ViewController.SwitchView(ViewIndex.GUILD_MAIN);
								}
							}
							else if(selectionViewData.backViewIndex == ViewIndex.GUILD_MEMBER_LIST)
							{
								// Coming from the member list, the list is fetched again before
								// returning to it; if that fails, NoListReturn runs and then guild
								// main opens.
								Game.GuildSystem.GetMemberList(
									()=>{
										ViewController.SwitchView(ViewIndex.GUILD_MEMBER_LIST);
									},
									()=>{
										Flow.NoListReturn(()=>{
											ViewController.SwitchView(ViewIndex.GUILD_MAIN);
										});
							});
							}					
							else
							{
								/* try to get into RuneHelper Selection]*/
								// override helper card id, bring guild user helper card and rune back
								Card helperCard = Game.runtimeData.user.guild.helperCard;
								Rune  helperRune = Game.runtimeData.user.guild.helperRune;
								View.ViewData d = new View.ViewData();
								d.setParamInt(Guild_Main_View.SHOWHELPERKEY,1);
								d.setParamObject(OVERRIDEHELDERCARD,helperCard);
								d.setParamObject(Runes_HelperSelection_View.OVERRIDEHELDERRUNE,helperRune);
								d.backViewIndex = ViewIndex.GUILD_MAIN;
								
								ViewController.SwitchView(ViewIndex.RUNES_HELPERSELECTION,d);
							}
						},
						()=>{
							ViewController.SwitchView(selectionViewData.backViewIndex);
						});
					
		});
		}
		else if (Game.runtimeData.user.runesInventory.runes.Count > 0)
		{
			// With runes owned, rune helper selection opens next and receives this view's data.
			// The helper card is set for slot getHelperIndex in the switch callback; waiting is
			// cleared only when that update reports back, while helperCraftId is reset without
			// waiting for it.
			ViewController.SwitchView(ViewIndex.RUNES_HELPERSELECTION, ()=>
	        {
					Game.SetHelperCard (data.card, getHelperIndex, () =>{
							ViewController.waiting = false;
                    });
      				Game.runtimeData.user.helperCraftId = 0;
			}, viewData);
		}
		else
		{
			// Without runes the rune step is skipped and the world map opens instead.
			ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP, ()=>
	         {
					Game.SetHelperCard (data.card,getHelperIndex, () =>{
							ViewController.waiting = false;
	                 });
	      			Game.runtimeData.user.helperCraftId = 0;
			});
		}
	}
	#endregion

	#region tutorial

	public override void SetupTutorial ()
	{
		TutorialController.Step curStep = TutorialController.currentStep;
		// Only the helper-selection step acts: a mask covers the grid area, switching away removes
		// it and clears waiting, and the tutorial advances at once.
		if (curStep == TutorialController.Step.PHASE6_SELECT_HELPER)
		{
			Common.CreateGameMenuMask(new UnityEngine.Rect (0f, 212f, 640f, 530f), false);

			onSwitchingView += delegate
			{
				MenuLayer.KillTutorMask();
				ViewController.waiting = false;
			};

			TutorialController.Continue();
		}
	}
	#endregion

	public override void BackPressed ()
	{
		AudioController.sfx.Play (TOS.SfxId.BACK_PRESS);
		if (isGuildHelper)
		{
			ViewController.SwitchView(selectionViewData.backViewIndex);
		}
		else
		{
			ViewController.SwitchView(selectionViewData.backViewIndex);
		}
	}
	public void SetUpSubTitle()
	{
		// Must run before UpdateSubTitle, which uses the badge loaded here; the badge is attached
		// to the title bar at a fixed offset.
		_titleSize = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>( ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab, titleBar.transform, new UnityEngine.Vector3( -250f, -85f, -30f) );
		UpdateSubTitle();
	}
	public void UpdateSubTitle()
	{
		// Shows capacity as current/max, for example 120/200.
		_titleSize.Setup(Game.runtimeData.user.inventory.currentCapacity.ToString() +"/"+ Game.runtimeData.user.inventory.maxCapacity.ToString(), "box", false);
	}
}
