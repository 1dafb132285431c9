/*
 * Shows every rune in the gallery as a grid. Runes whose feverId is in the appeared list get a
 * full icon, and the rest get an unseen placeholder that shows only the name. The current and
 * previous sort types live in Game.runtimeData and are read back through properties that fall back
 * to the first allowed type. Picking a sort option stores the old type as the previous one, stores
 * the new type, and refreshes the list, which re-sorts in CreateDataCardList. The left and right
 * buttons switch between gallery views, and back returns to the preferences main menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ResourcesManager;
using TOS;
using UnityEngine;

public class Runes_Gallery_View : Runes_BaseGrid_View
{
	public override void SetStoredPosition(float i)
	{
		_storedPosition = i;
	}
	
	public override float GetStoredPosition()
	{
		return _storedPosition;
	}
	
	/// <summary>
	/// Static, so the scroll position is shared by every instance and kept when the view is
	/// rebuilt.
	/// </summary>
	private static float _storedPosition = 0;
	
	/// <summary>
	/// The first entry, ID, is the fallback whenever a stored sort type is not in this list.
	/// </summary>
	private List<SortType> _availableSortType = new List<SortType>
	{
		SortType.ID,
		SortType.MODE,
		SortType.ATTRIBUTE,
		SortType.RACE,
		SortType.RARITY,
		SortType.SKILL,
		SortType.SPECIAL_CRAFT_TYPE
	};
	
	private SortType _sortType
	{
		get
		{
			// A stored value outside the list, such as NEW_GET, is read back as ID.
			SortType sortType = (SortType)Game.runtimeData.currentSortingType.RuneGallery;
			return _availableSortType.Contains(sortType) ? sortType : _availableSortType[0];
		}
		set
		{
			Game.runtimeData.currentSortingType.RuneGallery = (int)value;
		}
	}
	
	private SortType _lastSortType
	{
		get
		{
			SortType sortType = (SortType)Game.runtimeData.currentSortingType.lastRuneGallery;
			return _availableSortType.Contains(sortType) ? sortType : _availableSortType[0];
		}
		set
		{
			// A SKILL value is dropped, so the stored previous type keeps its earlier non-SKILL
			// value.
			if (value != SortType.SKILL)
				Game.runtimeData.currentSortingType.lastRuneGallery = (int)value;
		}
	}
	
	protected override bool _ShowFilter()
	{
		return true;
	}
	
	public override void Setup(View.ViewData data = null)
	{
		base.Setup(data);
		_titleName = Locale.t("MENU_159");
		_leftBtnName = Locale.t("MENU_23");
		_scrollAreaRect = new Rect(15f, 260f, 625f, 490f);
	}

	public override void LeftPressed()
	{
		ViewController.SwitchView(ViewIndex.PREFERENCES_GALLERY);
	}

	public override void RightPressed()
	{
		ViewController.SwitchView(ViewIndex.PHOTO_GALLERY);
	}

	public override List<DataCardIcon> CreateDataCardList()
	{
		List<DataCardIcon> _results = new List<DataCardIcon>();
		List<Card> _tempCards = new List<Card>();
		titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));
		
		// Sorting runs before the filtered list is fetched, and the icons are built in the order
		// that list returns.
		Game.SortRunesGallery(_sortType, _lastSortType, false);
		List<Rune> filteredInventory = Game.GetFilteredRunesGallery();

		foreach (var rune in filteredInventory)
		{
			DataCardIcon temp;
			// Unseen runes are built from the id alone, and OnItemInit rebuilds a Rune from
			// setupIndex to show the name.
			if (Game.runtimeData.appearedRuneIds.Contains(rune.feverId))
				temp = new DataCardIcon(rune, DataCardIcon.Type.GALLERY_RUNES);
			else
				temp = new DataCardIcon(DataCardIcon.Type.GALLERY_RUNES_UNSEEN, rune.feverId, null);
				
			_results.Add(temp);
		}
		
		return _results;
	}

	public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
	{
		prefab.addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = true;
		prefab.addOn.BotText_TC.gameObject.SetActive(true);
		
		if (data.type == DataCardIcon.Type.GALLERY_RUNES)
		{
			prefab.Transparent(false);
			// Under the SKILL sort the skill icon replaces the name, and the text background is
			// hidden.
			switch (_sortType)
			{
				case SortType.SKILL:
					prefab.ShowSkillIcon(true);
					prefab.addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = false;
					break;
				default:
					prefab.SetBotText(data.rune.feverIdName);
					break;
			}
		}
		else if (data.type == DataCardIcon.Type.GALLERY_RUNES_UNSEEN)
		{
			Rune r = new Rune(data.setupIndex);
			prefab.SetBotText(r.feverIdName);
		}
	}

	public override void OnIconTapped(DataCardIcon data, GridViewDataCardIcon prefab)
	{
		// Only icons that carry a card open the popup; any other tap does nothing.
		if (data != null && data.card != null)
		{
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			CardViewController.PopUp(data.card, prefab, () => { }, null);
		}
	}
	
	public override void BackPressed()
	{
		AudioController.sfx.Play(SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.PREFERENCES_MAINMENU);
		base.BackPressed();
	}
	
	/// <summary>
	/// Opens the card options prompt with a single option, which plays the click sound and opens
	/// the card popup.
	/// </summary>
	public void PopUpOverlay(Card card, GridViewDataCardIcon prefab)
	{
		List<CardOptions_View.Option> temp = new List<CardOptions_View.Option>();
		temp.Add(new CardOptions_View.Option(Locale.t("MENU_40"), () =>
		{
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			CardViewController.PopUp(card, CardOptions_View.cardIcon, () => { }, null);
		}, false, null));
		
		CardOptions_View.Prompt(null, card, temp);
	}

	protected override List<SortingOptions.Option> _CreateSortingOptions()
	{
		List<SortingOptions.Option> _results = new List<SortingOptions.Option>();

		foreach (SortType sortType in _availableSortType)
		{
			// Copied into a local so each option's lambda keeps its own sort type.
			SortType tempSortType = sortType;
			_results.Add(new SortingOptions.Option(Common.GetSortingTypeName(tempSortType), () =>
			{
				// The previous type must be saved before the current one is overwritten.
				_lastSortType = _sortType;
				_sortType = tempSortType;
				_RefreshList();
			}, 0f));
		}
		
		return _results;
	}

	public override float OnEnter()
	{
		titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));
		return base.OnEnter();
	}

	public override void WillEnter()
	{
		_titleSize = PrefabLoader.Load<MenuTitleBarSize>(PrefabLoader.ID.MenuTitleBarSize_Prefab,titleBar.transform, new Vector3(-250f, -85f, -30f));
		// The subtitle shows appeared runes over the total number of fevers, for example 12/300.
		_titleSize.Setup(Game.runtimeData.user.appearedRuneIds.Count + "/" + Game.database.fevers.Count, "unknownCard",false);
		base.WillEnter();
	}
}
