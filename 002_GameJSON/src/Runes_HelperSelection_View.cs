/*
 * Lets the player choose a helper rune, either their own for one of three helper slots or their
 * guild's, from a grid of inventory runes that starts with a remove entry. Setup reads the back
 * view, which decides guild mode, an optional override card, and HELPER_TYPE, which picks the
 * helper card used to test each rune. The current and previous sort types are stored in separate
 * runtime slots for the guild main entry and for all other entries. Selecting an icon calls
 * Game.UpdateGuildCraft or Game.SetHelperRune, and then navigates back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ResourcesManager;
using TOS;
using UnityEngine;

public class Runes_HelperSelection_View : Runes_Selection_View
{
	/// <summary>
	/// Static, so the scroll position is shared across instances.
	/// </summary>
	private static float _storedPosition;
	private bool isGuildHelper;
	/// <summary>
	/// When set, it replaces all three helper cards returned by the properties below.
	/// </summary>
	private Card overRideHelper;

	public static string OVERRIDEHELDERRUNE = "OVERRIDEHELDERRUNE";
	
	/// <summary>
	/// 1 selects _helperCard, 2 selects _helperCardA and 3 selects _helperCardB in OnItemInit; any
	/// other value falls back to _helperCard.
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
	
	private List<SortType> _availableSortType = new List<SortType>
	{
		SortType.NEW_GET,
		SortType.FAVOUR,
		SortType.MODE,
		SortType.ATTRIBUTE,
		SortType.RACE,
		SortType.RARITY,
		SortType.SPECIAL_CRAFT_TYPE
	};

	private SortType _sortType
	{
		get
		{
			SortType sortType;
			// Only GUILD_MAIN uses the guild slot, so entries from GUILD_MEMBER_LIST use the
			// non-guild slot even though isGuildHelper is true for them.
			if( fgf.backViewIndex == ViewIndex.GUILD_MAIN)
			{
				sortType = (SortType)Game.runtimeData.currentSortingType.runeHelperGuild;
			}else
			{
				sortType = (SortType)Game.runtimeData.currentSortingType.runeHelper;	
			}
			return _availableSortType.Contains(sortType) ? sortType : _availableSortType[0];
		}
		set
		{
			if( fgf.backViewIndex == ViewIndex.GUILD_MAIN)
			{
				Game.runtimeData.currentSortingType.runeHelperGuild = (int)value;
			}else
			{
				Game.runtimeData.currentSortingType.runeHelper = (int)value;
			}
			
		}
	}
	
	private SortType _lastSortType
	{
		get
		{
			SortType sortType;
			if (fgf.backViewIndex == ViewIndex.GUILD_MAIN)
			{
				sortType = (SortType)Game.runtimeData.currentSortingType.lastRuneHelperGuild;
			}else
			{
				sortType = (SortType)Game.runtimeData.currentSortingType.lastRuneHelper;
			}
			return _availableSortType.Contains(sortType) ? sortType : _availableSortType[0];
		}
		set
		{
			// The else pairs with the inner if, so a SKILL value writes neither slot.
			if (value != SortType.SKILL)
				if( fgf.backViewIndex == ViewIndex.GUILD_MAIN)
			{
				Game.runtimeData.currentSortingType.lastRuneHelperGuild = (int)value;
			}else
			{
				Game.runtimeData.currentSortingType.lastRuneHelper = (int)value;
			}
		}
	}
	
	protected override bool _ShowFilter()
	{
		return true;
	}
	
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
		// The old type is saved as the previous one before it is replaced.
		_lastSortType = _sortType;
		_sortType = sortType;
	}
	
	private Card _helperCardB
	{
		get
		{
			if (overRideHelper != null)
				return overRideHelper;
			else
				return Game.runtimeData.user.helperCardB;
		}
	}
	
	private Card _helperCardA
	{
		get
		{
			if (overRideHelper != null)
				return overRideHelper;
			else
				return Game.runtimeData.user.helperCardA;
		}
	}

	private Card _helperCard
	{
		get
		{
			if (overRideHelper != null)
				return overRideHelper;
			else
				return Game.runtimeData.user.helperCard;
		}
	}

	public override void Setup(View.ViewData data = null)
	{
		
		base.Setup(data);
		_titleName = Locale.t("LABEL_753");
		
		Game.runtimeData.selectionGridView = new SelectionGridView(false, 0, false, null, null);
		
		_scrollAreaRect = new Rect(15f, 260f, 625f, 490f);
		// _sortType and _lastSortType both read fgf.backViewIndex, so they depend on this
		// assignment.
		fgf = data;
		isGuildHelper = fgf.backViewIndex == ViewIndex.GUILD_MEMBER_LIST || fgf.backViewIndex == ViewIndex.GUILD_MAIN;
		overRideHelper = fgf.paramObject<Card>(Inventory_HelperSelection_View.OVERRIDEHELDERCARD);
		
		if(isGuildHelper) viewType = View.ViewType.GUILD;

		// If HELPER_TYPE is absent, currentHelperType keeps its default of 1.
		if (viewData.containsParamWithKey("HELPER_TYPE"))
			currentHelperType = viewData.paramInt("HELPER_TYPE");
	}

	public override void WillEnter()
	{
		SetUpSubTitle();
		base.WillEnter();
	}
	
	public override float OnExit()
	{
		// Reset on exit so the next view starts without skill icons.
		RuneInventoryFilter.showSkillIcon = false;
		return base.OnExit();
	}

	public override bool ShouldExitScene()
	{
		return base.ShouldExitScene();
	}
	
	protected override List<DataCardIcon> _CreateDataCardList()
	{
		List<DataCardIcon> _results = new List<DataCardIcon>();
		titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));
		
		// The remove entry comes first, ahead of the sorted runes.
		_results.Add(new DataCardIcon(DataCardIcon.Type.INVENTORY_RUNES_REMOVE, 0, null));
		
		Game.SortRuneInventory(_sortType, _lastSortType, SortCardsFor.SET_HELPER, false);
		List<Rune> filteredInventory = Game.GetFilteredRuneInventory();

		foreach (var item in filteredInventory)
			_results.Add(new DataCardIcon(item));

		return _results;
	}

	public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
	{
		base.OnItemInit(data, prefab);
		prefab.enable = true;
		prefab.canSelect = true;
		Card helper = _helperCard;
		
		switch(currentHelperType)
		{
			case 2:
				helper = _helperCardA;
				break;
			case 3:
				helper = _helperCardB;
				break;
			case 1:
			default:
				helper = _helperCard;
				break;		
		}
		
		switch (data.type)
		{
			case DataCardIcon.Type.INVENTORY_RUNES:
				prefab.ShowSkillIcon(RuneInventoryFilter.showSkillIcon);

				// In own mode, the rune already set as the user's helper is labelled, dimmed and
				// disabled.
				if (Game.runtimeData.user.helperRune != null && data.rune.runeId == Game.runtimeData.user.helperRune.runeId && !isGuildHelper)
				{
					prefab.addOn.midText_TC.gameObject.SetActive(true);
					prefab.addOn.midText_TC.SetColorText(Locale.t("LABEL_83"), new Color(1, 1, 0, 1));
					prefab.Dim(true);
					prefab.enable = false;
				}
				else if(isGuildHelper)
				{
					// In guild mode the guild's current helper rune is marked instead, and
					// usability is tested against _helperCard whatever HELPER_TYPE is.
					if (Game.runtimeData.user.guild != null && Game.runtimeData.user.guild.helperRune != null &&
					    Game.runtimeData.user.guild.helperRune.runeId == data.rune.runeId)
					{
						prefab.addOn.midText_TC.gameObject.SetActive(true);
						prefab.addOn.midText_TC.SetColorText(Locale.t("LABEL_83"), new Color(1, 1, 0, 1));
						prefab.Dim(true);
						prefab.enable = false;
					}
					else if (!data.rune.usable(_helperCard))
					{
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
				else if (helper != null && !data.rune.usable(helper))
				{
					prefab.Dim(true);
					prefab.canSelect = false;
				}
				else
				{
					prefab.addOn.midText_TC.gameObject.SetActive(false);
					prefab.Dim(false);
					prefab.canSelect = true;
				}
				break;
		}
	}

	protected override void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab)
	{
	}

	protected override void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab)
	{
		// Read again from the view data and passed to Game.SetHelperRune; it defaults to 0 here,
		// unlike currentHelperType.
		var helperType = 0;
		
		if (viewData.containsParamWithKey("HELPER_TYPE"))
			helperType = viewData.paramInt("HELPER_TYPE");

		bool canSwitchView = true;
		
		// Nothing to remove when no helper rune is set.
		if (Game.runtimeData.user.helperRune == null &&
		    data.type == DataCardIcon.Type.INVENTORY_RUNES_REMOVE &&
		    !isGuildHelper)
		{
			// With canSwitchView false, no set call is made and the view just navigates back.
			canSwitchView = false;
		}
		else if (!prefab.canSelect)	
		{
			// An unselectable icon only shows the rune details, and the view stays open.
			CardViewController_Rune.PopUp(data.rune, prefab, () => { }, null, null, null);
			return;
		}
		
		if (isGuildHelper)
		{
			if (canSwitchView)
			{
				// The guild update runs after switching back. On success from the member list,
				// members are fetched again before that list is shown, and a failed fetch goes
				// through Flow.NoListReturn to guild main. Otherwise guild main opens with
				// SHOWHELPERKEY set to 1. The last callback returns to the back view.
				ViewController.SwitchView(fgf.backViewIndex,
					() =>
					{
						// The remove entry sends null, which clears the guild helper rune.
						Game.UpdateGuildCraft((data.type ==
						                       DataCardIcon.Type.INVENTORY_RUNES_REMOVE
							                      ? null
							                      : data.rune), () =>
						{
							if (fgf.backViewIndex == ViewIndex.GUILD_MEMBER_LIST)
							{
								Game.GuildSystem.GetMemberList(() =>
								{
									ViewController.SwitchView(ViewIndex.GUILD_MEMBER_LIST);
								}, () =>
								{
									Flow.NoListReturn(() =>
										ViewController.SwitchView(ViewIndex.GUILD_MAIN));
								});
							}
							else
							{
								ViewData t = new ViewData();
								t.setParamInt(Guild_Main_View.SHOWHELPERKEY, 1);
								ViewController.SwitchView(ViewIndex.GUILD_MAIN, t);
							}
						}, () => { ViewController.SwitchView(fgf.backViewIndex); });
					});
			}
			else
			{
				ViewController.SwitchView(fgf.backViewIndex);
			}
		}
		else if (canSwitchView)
		{
			// Null clears the helper rune. After the call completes, the view goes to the back
			// view, or to the world map when there is none, and ViewController.waiting is cleared
			// once the switch is done.
			Game.SetHelperRune(data.type == DataCardIcon.Type.INVENTORY_RUNES_REMOVE ? null : data.rune,helperType, () =>
			{
				ViewIndex next = ViewIndex.WORLDMAP_WORLD_MAP;
				if (fgf.backViewIndex != ViewIndex.NONE)
					next = fgf.backViewIndex;
				ViewController.SwitchView(next, () => { ViewController.waiting = false; });
			});
		}
		else
		{
			if (fgf.backViewIndex != ViewIndex.NONE)
				ViewController.SwitchView(fgf.backViewIndex);
			else
				ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
		}
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(SfxId.BACK_PRESS);

		// Guild mode always returns to the view it came from.
		if (isGuildHelper)
			ViewController.SwitchView(fgf.backViewIndex);

		else if (fgf.backViewIndex != ViewIndex.NONE)
			ViewController.SwitchView(fgf.backViewIndex);
		else
			ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
	}

	/// <summary>
	/// _titleSize is created here, so this must run before UpdateSubTitle.
	/// </summary>
	public void SetUpSubTitle()
	{
		_titleSize = PrefabLoader.Load<MenuTitleBarSize>(PrefabLoader.ID.MenuTitleBarSize_Prefab,titleBar.transform, new Vector3(-250f, -85f, -30f));
		UpdateSubTitle();
	}

	public void UpdateSubTitle()
	{
		// Shows the rune inventory's current capacity as the subtitle text.
		_titleSize.Setup(Game.runtimeData.user.runesInventory.currentCapacity.ToString(),"box",false);
	}
}
