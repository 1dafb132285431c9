/*
 * Monster card gallery grid. CreateDataCardList sorts the gallery, keeps cards with monsterId
 * under 50000, and marks each one seen or unseen from the user's appeared monster ids. OnItemInit
 * labels each icon with its monster name. For seen cards it also fades those not collected and
 * shows race when sorting or filtering by race. Choosing a sort option saves it in shared runtime
 * state and rebuilds the list. Tapping a card opens its pop-up and may switch to the card's own
 * music, which OnExit replaces with the main theme.
 */
using System.Collections.Generic;
using TOS;
using UnityEngine;

public class Preferences_Gallery_View : Inventory_BaseGrid_View
{
	private static float _storedPosition;

	/// <summary>
	/// Sort types offered in the prompt. A stored type outside this list reads as ID.
	/// </summary>
	private List<SortType> _availableSortType = new List<SortType>
	{
		SortType.ID,
		SortType.RARITY,
		SortType.ATTRIBUTE,
		SortType.RACE
	};

	/// <summary>
	/// Writes static storage, so the grid scroll position persists across visits.
	/// </summary>
	public override void SetStoredPosition(float i)
	{
		_storedPosition = i;
	}

	public override float GetStoredPosition()
	{
		return _storedPosition;
	}

	private SortType _sortType
	{
		get
		{
			SortType gallery = Game.runtimeData.currentSortingType.gallery;
			if (!_availableSortType.Contains(gallery))
			{
				return _availableSortType[0];
			}
			return gallery;
		}
		set
		{
			Game.runtimeData.currentSortingType.gallery = value;
		}
	}

	protected override bool _ShowFilter()
	{
		return true;
	}

	public override void LeftPressed()
	{
		ViewController.SwitchView(ViewIndex.RUNES_GALLERY);
	}

	public override void RightPressed()
	{
		ViewController.SwitchView(ViewIndex.PHOTO_GALLERY);
	}

	public override void Setup(ViewData data = null)
	{
		base.Setup(data);
		_titleName = Locale.t("MENU_23");
		_leftBtnName = Locale.t("MENU_159");
		_scrollAreaRect = new Rect(15f, 260f, 625f, 490f);
	}

	public override List<DataCardIcon> CreateDataCardList()
	{
		List<DataCardIcon> list = new List<DataCardIcon>();
		titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));
		Game.SortGallery(_sortType, false);
		foreach (Card filteredGallery in Game.GetFilteredGallery())
		{
			// Only cards below this id get an icon: 49999 is listed, 50000 is skipped.
			if (filteredGallery.monsterId < 50000)
			{
				DataCardIcon item;
				if (Game.runtimeData.user.appearedMonsterIds.Contains(filteredGallery.monsterId))
				{
					item = new DataCardIcon(DataCardIcon.Type.GALLERY, filteredGallery.monsterId);
				}
				else
				{
					item = new DataCardIcon(DataCardIcon.Type.UNSEEN, filteredGallery.monsterId);
				}
				list.Add(item);
			}
		}
		return list;
	}

	public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
	{
		prefab.addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = true;
		prefab.addOn.BotText_TC.gameObject.SetActive(true);
		Monster monster = new Monster(data.setupIndex);
		string botText = monster.monsterIdName;
		prefab.SetBotText(botText);
		// Every icon gets its name label, but only seen ones go on to the transparency and race
		// steps.
		if (data.type != DataCardIcon.Type.GALLERY)
		{
			return;
		}
		// A card that has been seen but not collected is drawn transparent.
		if (Game.runtimeData.user.collectedMonsterIds.Contains(data.setupIndex))
		{
			prefab.Transparent(false);
		}
		else
		{
			prefab.Transparent(true);
		}
		// Race is shown both when race is the sort key and when a race filter is active.
		if (_sortType == SortType.RACE || InventoryFilter.IsFilteringRace())
		{
			prefab.ShowRace(true);
		}
	}

	public override void OnIconTapped(DataCardIcon data, GridViewDataCardIcon prefab)
	{
		if (data != null && data.card != null)
		{
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			CardViewController.PopUp(data.card, prefab, delegate
			{
			});
			// Plays the card's track only when four conditions hold: the feature is not filtered,
			// the track is not already playing as gallery music, volume is above zero, and the
			// card has a nonzero bgmId.
			if (!FeaturesComm.isFeaturesFiltered(FeaturesComm.FeaturersEnum.CARD_VIEW_AUDIO) && AudioController.bgm.existingGalleryBgmId != data.card.bgmId && AudioController.bgm.volume > 0f && data.card.bgmId != 0)
			{
				AudioController.bgm.Play(data.card.bgmId);
			}
		}
	}

	public override void BackPressed() 
	{
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.PREFERENCES_MAINMENU);
		base.BackPressed();
	}

	/// <summary>
	/// Offers one option that opens the card pop-up from the options view's icon. The null is cast
	/// to BaseUser to select that Prompt overload.
	/// </summary>
	public void PopUpOverlay(Card card, GridViewDataCardIcon prefab)
	{
		List<CardOptions_View.Option> list = new List<CardOptions_View.Option>();
		list.Add(new CardOptions_View.Option(Locale.t("MENU_40"), delegate
		{
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			CardViewController.PopUp(card, CardOptions_View.cardIcon, delegate
			{
			});
		}));
		CardOptions_View.Prompt((BaseUser)null, card, list);
	}

	protected override List<SortingOptions.Option> _CreateSortingOptions()
	{
		List<SortingOptions.Option> list = new List<SortingOptions.Option>();
		foreach (SortType type in _availableSortType)
		{
			// Local copy captured by the delegate, so each option saves its own type before
			// rebuilding the list.
			SortType tempSortType = type;
			list.Add(new SortingOptions.Option(Common.GetSortingTypeName(tempSortType), delegate
			{
				_sortType = tempSortType;
				_RefreshList();
			}));
		}
		return list;
	}

    public override float OnExit()
    {
        // Restores the main theme, since tapping a card may have changed the music.
        AudioController.bgm.Play(TOS.Common.GetMainThemeBgmId(), true);
        return base.OnExit();
    }

	public override float OnEnter()
	{
		titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));
		return base.OnEnter();
	}

	public override void WillEnter()
	{
		// Adds a counter to the title bar before base entry runs. It shows the user's appeared
		// count over the database count, e.g. "120/800".
		_titleSize = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>(ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab, titleBar.transform, new Vector3(-250f, -85f, -30f));
		_titleSize.Setup(Game.runtimeData.user.CountAppearedMonstersLessDummy() + "/" + Game.database.CountMonstersLessDummy(), "unknownCard", false);
		base.WillEnter();
	}
}
