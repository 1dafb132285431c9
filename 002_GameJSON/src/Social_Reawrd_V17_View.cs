/*
 * Shows the player's claimable rewards as a scrolling list split into three pages (mission,
 * time-limited and normal), filtered by a sort type kept in Game.runtimeData, and runs claiming
 * them one at a time or all at once. Setup picks the page and builds the top menus, and
 * ShouldEnterScene then fills the adapter through _RenewAdapter and creates the list. A tap goes
 * through OnItemTapped's capacity checks to ClaimReward, whose popup hands off to an _OnClaim
 * helper; that helper calls the server, plays an animation, then refetches the current page and
 * switches back. keyRewardPage routes every refetch, and KEY_REWARD_PAGE and KEY_SAME_REWARD_PAGE
 * carry the page and scroll choice across those switches.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TOS;

/// <summary>
/// Inherited members used below (listPrefab, titleBar, _titleName, haveRightButton, _rightBtnName,
/// liquidableAssets, viewIdentifier) come from the base view chain and are not declared here.
/// </summary>
public class Social_Reawrd_V17_View : ListView 
{
	/// <summary>
	/// Parent transform handed to ListPrefab.Create in ShouldEnterScene; the scroll list is built
	/// under it on every entry.
	/// </summary>
	public Transform ListContainer; 	
	/// <summary>
	/// Parent for the reward-history switch button prefab that Setup loads outside tutorial mode.
	/// </summary>
	public Transform multiButtonTopMenuBarContainer_T;
    /// <summary>
    /// Setup only replaces this with a freshly loaded prefab when it is already non-null, so a
    /// scene without the field assigned gets no history button.
    /// </summary>
    public Inventory_SwitchButton multiButtonTopMenuBar;
	
	/// <summary>
	/// Read from KEY_SAME_REWARD_PAGE; 0 makes ShouldEnterScene reset the scroll offset to the top,
	/// while _ClaimedReward passes 1 so the list reopens where the player left it. It is only
	/// updated when KEY_REWARD_PAGE is also present in the view data.
	/// </summary>
	public int samePage;
	
	#region MultiMenu
	/// <summary>
	/// Parent for the three-button page selector loaded in Setup.
	/// </summary>
	public Transform threeButtonForReawrdListType_T;
	/// <summary>
	/// Page selector; it also owns noRewardTC and noRewardBg, the empty-page text and background
	/// that _RenewAdapter toggles, so it must be loaded before the adapter is built.
	/// </summary>
	public Reward_MultiButtonTopMenuBar reward_MultiButtonTopMenuBar;
	
	/// <summary>
	/// View-data key holding a RewardPageCategory as an int; every switch back to this view sets it
	/// so the same page reopens.
	/// </summary>
	public const string KEY_REWARD_PAGE = "KEY_REWARD_PAGE"; 
	/// <summary>
	/// View-data key whose nonzero value keeps the stored scroll position on re-entry.
	/// </summary>
	public const string KEY_SAME_REWARD_PAGE = "KEY_SAME_REWARD_PAGE"; 
	
	/// <summary>
	/// Stored as plain ints in keyRewardPage, runtimeData.rewardLastPageCatagery and view data, so
	/// casts to and from int appear throughout.
	/// </summary>
	public enum RewardPageCategory
	{ 
		REWARD_PAGE_NONE 			= 0, 
		REWARD_PAGE_NORMAL 			= 1,
		REWARD_PAGE_MISSION 		= 2,
		REWARD_PAGE_TIMELIMITED 	= 3,
	}
	#endregion  
	
	
	/// <summary>
	/// Monster ids of the tapped reward; ClaimReward assigns them to chooseOneMonster when a
	/// SELECT_ELEMENT_DRAW_CHARACTER reward already has its choices.
	/// </summary>
	List<int> outputMonsterList = new List<int>();		//	SELECT_ELEMENT_DRAW_CHARACTER 
	/// <summary>
	/// Adapter index used by OnEnterDidFinish to reopen a popup; -1 until _RenewAdapter meets a
	/// reward whose id equals _selectedRewardId.
	/// </summary>
	private int _itemToPopUp = -1;
	/// <summary>
	/// Chooses the return view given to every Luckydraw built here: SOCIAL_MENU when true,
	/// otherwise this view.
	/// </summary>
	private bool _lastReward = false;
	/// <summary>
	/// True when the view was reopened with "isSelectedReward" or when the tapped reward carries
	/// monsterIds; it switches the select-element popup from the element/race picker to a
	/// choose-one list.
	/// </summary>
	private bool _isSelectedReward = false;
	/// <summary>
	/// Reward id to reopen after re-entry; matched against each available reward in _RenewAdapter.
	/// </summary>
	private string _selectedRewardId = string.Empty;
	private Reward _selectedReward = null;
	private bool haveTopButton = true;
	/// <summary>
	/// Pass-token text captured when the OK button is pressed, emoji stripped, then sent as the
	/// "passToken" claim parameter.
	/// </summary>
	private string rewardPassword = string.Empty;
	/// <summary>
	/// Page shown when no view data or pending page says otherwise; 3 is the time-limited page.
	/// </summary>
	public int keyRewardPage = (int)RewardPageCategory.REWARD_PAGE_TIMELIMITED;
	
	/// <summary>
	/// Replaced with a new instance by every _RenewAdapter, so listPrefab must be given the current
	/// one afterwards (Setup in ShouldEnterScene, Refresh in _RefreshList).
	/// </summary>
	private ListViewAdapter adapter = new ListViewAdapter();
	/// <summary>
	/// Static so the scroll offset outlives the view instance that is rebuilt on each switch; the
	/// ListPrefab scroll callback keeps it current.
	/// </summary>
	private static float _storedPosition = 0;
	/// <summary>
	/// Order matters: the first entry is the fallback in the _sortType getter, and the list order
	/// is the order of the sort menu options.
	/// </summary>
	private List<SortType> _availableSortType = new List<SortType>()
	{ 
		SortType.NEW_GET,
		SortType.REWARD_COIN,
		SortType.REWARD_SOUL,
		SortType.REWARD_FRIEND_POINT,
		SortType.REWARD_DIAMOND,
		SortType.REWARD_KEY,
		SortType.REWARD_MULTI_MED,
		SortType.REWARD_STAM_MED,
		SortType.REWARD_INGREDIENT_SORT
	};

    /// <summary>
    /// Chooses the page in three steps, in this order: view data, then clearing that page's
    /// new-reward counter, then any pending rewardLastPageCatagery override. Example: data with
    /// KEY_REWARD_PAGE = 2 sets keyRewardPage and rewardLastPageCatagery to 2, clears
    /// newMissionReward, and the override check then re-applies 2 and resets the pending value to
    /// -1. With no data but a pending 1 left by a draw flow, the counter for the old page is
    /// cleared and the page becomes 1.
    /// </summary>
    public override void Setup(View.ViewData data = null)
	{
		// Requires a bar already wired in the scene; the check uses the field before it is
		// replaced by the loaded prefab.
		if(multiButtonTopMenuBar != null && haveTopButton)
		{
            multiButtonTopMenuBar.gameObject.SetActive(haveTopButton);

            // In tutorial mode the scene's bar stays as it is and no history prefab is loaded.
            if(!Game.tutorialMode)
            {
                multiButtonTopMenuBar = ResourcesManager.PrefabLoader.Load<Inventory_SwitchButton>(ResourcesManager.PrefabLoader.ID.RewardHistory_SwitchButton_Prefab, multiButtonTopMenuBarContainer_T);
				multiButtonTopMenuBar.Setup(TopButtonOnTapAction, new bool[] { true, false }, false);

				// Only the first switch button is visible; the second is created but hidden.
				multiButtonTopMenuBar.buttons[0].SetActive(true);
				multiButtonTopMenuBar.buttons[1].SetActive(false);
            }
		}
		
		if(data != null)
		{
			// Both keys are read together, so view data carrying only KEY_SAME_REWARD_PAGE leaves
			// samePage unchanged.
			if(data.containsParamWithKey(KEY_REWARD_PAGE))
			{	
				// The chained assignment also sets the pending page, which the check below
				// immediately consumes and resets to -1.
				keyRewardPage = Game.runtimeData.rewardLastPageCatagery = data.paramInt(KEY_REWARD_PAGE); 
				samePage = data.paramInt(KEY_SAME_REWARD_PAGE);
			} 
		}
		
		// Clears the new-reward counter for the page being opened; values outside the three pages
		// clear nothing.
		switch ((RewardPageCategory)keyRewardPage)
		{
			case RewardPageCategory.REWARD_PAGE_MISSION:
				Game.runtimeData.isNewList.newMissionReward = 0;
				break;
			
			case RewardPageCategory.REWARD_PAGE_TIMELIMITED:
				Game.runtimeData.isNewList.newTimelimitedReward = 0;
				break;
			
			case RewardPageCategory.REWARD_PAGE_NORMAL:
				Game.runtimeData.isNewList.newNormalReward = 0;
				break;
		}
		
		// -1 means no pending page; a value set by the draw flows in _OnClaimReward wins over the
		// page chosen above and is consumed once.
		if (Game.runtimeData.rewardLastPageCatagery != -1)
		{
			keyRewardPage = Game.runtimeData.rewardLastPageCatagery;
			Game.runtimeData.rewardLastPageCatagery = -1;
		}
		
		reward_MultiButtonTopMenuBar = ResourcesManager.PrefabLoader.Load<Reward_MultiButtonTopMenuBar>(ResourcesManager.PrefabLoader.ID.Reawrd_ThreeButtonMenu_Prefab, threeButtonForReawrdListType_T);
		// Label order is mission, time-limited, normal, matching button indexes 0, 1 and 2 in
		// TopButtonOnTapAction(int); the bool array marks the button of the current page as
		// selected.
		reward_MultiButtonTopMenuBar.Setup(new string[] { 	Locale.t("LABEL_1704"),
																	Locale.t("LABEL_1703"),
																	Locale.t("LABEL_1702")},
													 (buttonIndex) => TopButtonOnTapAction(buttonIndex), new bool[] { keyRewardPage == (int)RewardPageCategory.REWARD_PAGE_MISSION,
																					keyRewardPage == (int)RewardPageCategory.REWARD_PAGE_TIMELIMITED,
																					keyRewardPage == (int)RewardPageCategory.REWARD_PAGE_NORMAL});
		reward_MultiButtonTopMenuBar.transform.localScale = new Vector3(0.9f, 1f, 1f);
		
		// Must run before base.Setup so the right menu button already has its label and visibility
		// for the current sort type.
		SetupClaimAllButton();
		MenuLayer.GetInstance().ReloadUserInfo();
		
		base.Setup(data);

		_titleName = Locale.t("MENU_43");
		
		// Restores the popup request made by _OnClaimSelectedElemRace; a missing
		// "selectedRewardId" is stored as an empty string rather than null.
		if (data != null)
		{
			_isSelectedReward = data.paramObject<bool>("isSelectedReward");
			_selectedRewardId = data.paramObject<string>("selectedRewardId") != null ? data.paramObject<string>("selectedRewardId") : string.Empty;
		}
	}
	
	/// <summary>
	/// Plays the click sound, shows the network wait, fetches the reward history and opens the
	/// history view once it arrives; the error callback does nothing.
	/// </summary>
	public void TopButtonOnTapAction()
	{
		Game.NetworkWaiting();

		AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
		Game.GetRewardHistory(()=>
		{
			ViewController.SwitchView(ViewIndex.SOCIAL_REWARD_HISTORY);
		},
		()=>
		{ 
		});
	}
	
	/// <summary>
	/// Maps a page-selector index to a page and opens this list view on it; indexes other than 0, 1
	/// and 2 fall back to the normal page. A cached non-empty list switches at once, otherwise the
	/// list is fetched first. Example: index 1 gives page 3; with four time-limited rewards cached
	/// the view switches immediately, with none it waits for GetTimeLimitedRewardList.
	/// </summary>
	private void TopButtonOnTapAction(int buttonIndex)
	{
		AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
		
		int targetRewardCategory = (int)RewardPageCategory.REWARD_PAGE_NORMAL;
		switch(buttonIndex)
		{
			case 0:
				targetRewardCategory = (int)RewardPageCategory.REWARD_PAGE_MISSION;
				break;
			
			case 1:
				targetRewardCategory = (int)RewardPageCategory.REWARD_PAGE_TIMELIMITED;
				break;
			
			case 2:
				targetRewardCategory = (int)RewardPageCategory.REWARD_PAGE_NORMAL;
				break;
		}  
	
		// Only the page is passed; KEY_SAME_REWARD_PAGE is not set here.
		View.ViewData viewData = new View.ViewData(); 
		viewData.setParamInt(KEY_REWARD_PAGE, targetRewardCategory); 
		
		switch((RewardPageCategory)targetRewardCategory)
		{
			case RewardPageCategory.REWARD_PAGE_NORMAL:
				if(Game.runtimeData.normalRewards != null && Game.runtimeData.normalRewards.Count > 0)
				{
					ViewController.SwitchView(ViewIndex.SOCIAL_REWARD_V17_LIST, viewData);
				}
				else
				{
					Game.GetNormalRewardList(()=>
					{ 
						ViewController.SwitchView(ViewIndex.SOCIAL_REWARD_V17_LIST, viewData);
					});
				}
				break;

			case RewardPageCategory.REWARD_PAGE_TIMELIMITED:
				if(Game.runtimeData.timeLimitedRewards != null && Game.runtimeData.timeLimitedRewards.Count > 0)
				{
					ViewController.SwitchView(ViewIndex.SOCIAL_REWARD_V17_LIST, viewData);
				}
				else
				{
					Game.GetTimeLimitedRewardList(()=>
					{ 
						ViewController.SwitchView(ViewIndex.SOCIAL_REWARD_V17_LIST, viewData);
					});
				}
				break;

			case RewardPageCategory.REWARD_PAGE_MISSION:
				if(Game.runtimeData.missionRewards != null && Game.runtimeData.missionRewards.Count > 0)
				{
					ViewController.SwitchView(ViewIndex.SOCIAL_REWARD_V17_LIST, viewData);
				}
				else
				{
					Game.GetMissionRewardList(()=>
					{ 
						ViewController.SwitchView(ViewIndex.SOCIAL_REWARD_V17_LIST, viewData);
					});
				}
				break;
		} 
	}
	
	/// <summary>
	/// Shows the shared right menu button ("claim all") only for sort types ClaimAllReward can
	/// claim in bulk: it is hidden for NEW_GET, REWARD_KEY, REWARD_MULTI_MED and REWARD_STAM_MED
	/// and shown for coin, soul, friend point, diamond and ingredient.
	/// </summary>
	public void SetupClaimAllButton()
	{
		haveRightButton = true;
		if(_sortType == SortType.NEW_GET || _sortType == SortType.REWARD_KEY || _sortType == SortType.REWARD_MULTI_MED || _sortType == SortType.REWARD_STAM_MED)
		{
			if (ViewController.menuBtn_Right != null) ViewController.menuBtn_Right.gameObject.SetActive(false);
		}
		else
		{
			if (ViewController.menuBtn_Right != null) ViewController.menuBtn_Right.gameObject.SetActive(true);			
		} 
		
		// The default label is set for every sort; only the ingredient sort gets its own label and
		// is forced visible.
		_rightBtnName = Locale.t("LABEL_1134");
		if(_sortType == SortType.REWARD_INGREDIENT_SORT)
		{
			_rightBtnName = Locale.t("LABEL_1739"); 
			if (ViewController.menuBtn_Right != null) ViewController.menuBtn_Right.gameObject.SetActive(true);
		}
		if (ViewController.menuBtn_Right != null) ViewController.menuBtn_Right.SetTextAlignment(TextAlignment.Center);	
	}
	
	/// <summary>
	/// Loads the UI textures listed in the inherited liquidableAssets before the list prefabs are
	/// created.
	/// </summary>
	private void _CheckAssets()
	{
		ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets, false);
	}
	
	/// <summary>
	/// Order matters: assets first, then the right button, then the sort, then the adapter, because
	/// listPrefab.Setup below receives the adapter built here.
	/// </summary>
	public override bool ShouldEnterScene()
	{ 
		_CheckAssets();
		SetupClaimAllButton();
		// refreshRewardList is set only after the sort prompt is confirmed; without it entry falls
		// back to the unfiltered NEW_GET sort.
		if (!Game.runtimeData.refreshRewardList)
		{
			_sortType = SortType.NEW_GET;
		}
		_RenewAdapter();

		// The callback stores every scroll change in the static _storedPosition so a later entry
		// can restore it.
		listPrefab = ListPrefab.Create(ListContainer, (value) => _storedPosition = value);
		// The scroll and drag areas share one height and the canvas is 140 units shorter; all
		// three grow by the same buffer.
		listPrefab.scrollAreaRect = new Rect(0, 0, 640f, 460.0f + Common.ARENA_CURRENT_SEASON_BUFFER_Y);
		listPrefab.canvasAreaRect = new Rect(0, 0, 640f, 320.0f + Common.ARENA_CURRENT_SEASON_BUFFER_Y);
		listPrefab.dragDetectionLayerRect = new Rect(0, 0, 640f, 460.0f + Common.ARENA_CURRENT_SEASON_BUFFER_Y); 
		Vector3 tmpDragDetectionLayerLocalPosition = listPrefab.dragDetectionLayer.transform.localPosition;
		
		// A samePage of 0 starts the list at the top; any other value restores the last offset.
		if (samePage == 0) _storedPosition = 0;
		listPrefab.Setup(adapter,  ResourcesManager.PrefabLoader.ID.ScrollMenuOptionReward_Prefab, _storedPosition, false, alignment: ScrollAlign.LEFT, spacing: 35f);
		
		reward_MultiButtonTopMenuBar.OnEnter();
		
		return base.ShouldEnterScene();
	}
	
	/// <summary>
	/// When the view was reopened with "isSelectedReward", re-runs the tap flow on the adapter
	/// entry at _itemToPopUp so the claim popup for that reward shows again after the enter
	/// transition.
	/// </summary>
	public override void OnEnterDidFinish()
	{
		if(_isSelectedReward)
		{
			ScrollMenuChooseOneReward prefab = null;
			prefab = ResourcesManager.PrefabLoader.Load<ScrollMenuChooseOneReward>(ResourcesManager.PrefabLoader.ID.ScrollMenuChooseOneReward_Prefab);
			OnItemTapped(adapter.GetData(_itemToPopUp), prefab);
		}
		
		base.OnEnterDidFinish();
	}
	
	/// <summary>
	/// Rebuilds the adapter from the current page's cached list, keeping available rewards that
	/// pass the sort filter. Example: with REWARD_STAM_MED and rewards [RECOVERY available, COIN
	/// available, STAMINA_WITH_CERTAIN_AMOUNT unavailable], only the RECOVERY reward is added. It
	/// also refreshes the title button text and the empty-page indicator.
	/// </summary>
	private void _RenewAdapter()
	{
		titleBar.SetButtonTitle(Common.GetSortingTypeName(_sortType));
		
		adapter = new ListViewAdapter();
		
		List<Reward> tmpRewardQueue = new List<Reward>();
		// Unknown page values fall through to the normal list via the default label.
		switch((RewardPageCategory)keyRewardPage)
		{
			case RewardPageCategory.REWARD_PAGE_MISSION:
				tmpRewardQueue = Game.runtimeData.missionRewards;
				break;
			
			case RewardPageCategory.REWARD_PAGE_TIMELIMITED:
				tmpRewardQueue = Game.runtimeData.timeLimitedRewards;
				break;
			
			case RewardPageCategory.REWARD_PAGE_NORMAL:
			default:
				tmpRewardQueue = Game.runtimeData.normalRewards;
				break;
		} 
		
		if(reward_MultiButtonTopMenuBar != null && reward_MultiButtonTopMenuBar.noRewardTC != null)
		{
			reward_MultiButtonTopMenuBar.noRewardTC.textmesh.text = Locale.t("LABEL_1219");
		}

		// The indicator depends on the unfiltered page list, not on how many rewards the sort
		// filter leaves in the adapter.
		if(tmpRewardQueue.Count > 0)
		{
			reward_MultiButtonTopMenuBar.noRewardTC.gameObject.SetActive(false);
			reward_MultiButtonTopMenuBar.noRewardBg.SetActive(false);
		}
		else
		{
			reward_MultiButtonTopMenuBar.noRewardTC.gameObject.SetActive(true);
			reward_MultiButtonTopMenuBar.noRewardBg.SetActive(true);
		}
		
		foreach(Reward tmpReward in tmpRewardQueue)
		{
			Reward eachReward = tmpReward;
			// Unavailable rewards are skipped before filtering and can never become the reopened
			// selection.
			if(eachReward.isAvailable)
			{
				switch (_sortType)
				{
					case SortType.REWARD_COIN:
						if (tmpReward.rewardType == RewardType.COIN)
						{
							adapter.Add(eachReward);
						}
						break;
					
					case SortType.REWARD_DIAMOND:
						if (tmpReward.rewardType == RewardType.DIAMOND)
						{
							adapter.Add(eachReward);
						}
						break;
					
					case SortType.REWARD_FRIEND_POINT:
						if (tmpReward.rewardType == RewardType.FRIENDPOINT)
						{
							adapter.Add(eachReward);
						}
						break;
					
					case SortType.REWARD_SOUL:
						if (tmpReward.rewardType == RewardType.SOUL)
						{
							adapter.Add(eachReward);
						}
						break;

					case SortType.REWARD_KEY:
						if (tmpReward.rewardType == RewardType.GUILD_KEY)
						{
							adapter.Add(eachReward);
						}
						break;

					case SortType.REWARD_MULTI_MED:
						if (tmpReward.rewardType == RewardType.MULTIPLAY_STAMINA)
						{
							adapter.Add(eachReward);
						}
						break;
					
					case SortType.REWARD_STAM_MED:
						if (tmpReward.rewardType == RewardType.RECOVERY || tmpReward.rewardType == RewardType.STAMINA_WITH_CERTAIN_AMOUNT)
						{
							adapter.Add(eachReward);
						}
						break;
					
					case SortType.REWARD_INGREDIENT_SORT:
						// The ingredient sort groups the CARD type with the TOTAL_2 to TOTAL_10
						// types.
						if (tmpReward.rewardType == RewardType.CARD
						  || tmpReward.rewardType == RewardType.TOTAL_2
						  || tmpReward.rewardType == RewardType.TOTAL_3
						  || tmpReward.rewardType == RewardType.TOTAL_4
						  || tmpReward.rewardType == RewardType.TOTAL_5
						  || tmpReward.rewardType == RewardType.TOTAL_10)
						{
							adapter.Add(eachReward);
						}
						break;
						
					default:
						// NEW_GET lands here and keeps every available reward; the third argument
						// is 0 for PASS_TOKEN rewards and -1 for all others.
						adapter.Add(eachReward, string.Empty, (tmpReward.rewardType == RewardType.PASS_TOKEN ? 0 : -1));
						break;
				}
				
				// Runs for each available reward whatever the filter decided; _itemToPopUp becomes
				// adapter.Count - 1, the index of the entry most recently added.
				if(eachReward.rewardId == _selectedRewardId)
				{
					_selectedReward = eachReward;
					_itemToPopUp = adapter.Count - 1;
				}
			}
		}
	}
	
	/// <summary>
	/// Stored as an int in runtimeData.currentSortingType.rewardList so it persists across view
	/// switches; the getter returns the first available sort (NEW_GET) when the stored value is not
	/// in _availableSortType, and the setter stores any value unchecked.
	/// </summary>
	private SortType _sortType
	{
		get
		{
			SortType sortType = (SortType)Game.runtimeData.currentSortingType.rewardList;
			if (!_availableSortType.Contains(sortType))
			{
				return _availableSortType[0];
			}

			return sortType;
		}
		set
		{
			Game.runtimeData.currentSortingType.rewardList = (int)value;
		}
	}

	/// <summary>
	/// Order: the right button is updated for the new sort, the scroll is forced to the top, the
	/// adapter is rebuilt, then the list is refreshed with that new adapter instance.
	/// </summary>
	protected void _RefreshList()
	{
		SetupClaimAllButton();
		listPrefab.ForceTop();
		_RenewAdapter();
		listPrefab.Refresh(adapter);
	}

	/// <summary>
	/// Builds one menu option per available sort type, in list order; choosing one stores the sort
	/// and refreshes the list immediately.
	/// </summary>
	private List<SortingOptions.Option> _CreateSortingOptions()
	{
		List<SortingOptions.Option> result = new List<SortingOptions.Option>();

		foreach(SortType eachSortType in _availableSortType)
		{
			SortType tempSortType = eachSortType; //To local var to avoid closure bug
			result.Add(new SortingOptions.Option(Common.GetSortingTypeName(tempSortType), ()=>{ _sortType = tempSortType; _RefreshList(); }));
		}

		return result;
	}

	/// <summary>
	/// The prompt's confirm callback refreshes again and sets refreshRewardList, so
	/// ShouldEnterScene keeps the chosen sort instead of resetting it to NEW_GET.
	/// </summary>
	public override void SetupTitleBar() 
	{
		base.SetupTitleBar();

		titleBar.haveButton = true;
		titleBar.EnableButton();
		
		SortingOptions.Setup(_CreateSortingOptions());
		titleBar.EnableButton(Common.GetSortingTypeName(_sortType), MenuTitleBar.ButtonType.LIST, ()=>{ SortingOptions.Prompt(false, ()=>{ _RefreshList(); Game.runtimeData.refreshRewardList = true;}, ()=>{}, FilterObject.Type.CARD); });
	}
	
	/// <summary>
	/// Claims every reward of the current sort when the filtered list has entries; otherwise shows
	/// a dialog whose back button resets the sort to NEW_GET and refreshes.
	/// </summary>
	public override void RightPressed()
	{
		base.RightPressed();
		if (adapter.Count > 0)
		{
			ClaimAllReward(_sortType);
		}
		else
		{
			DialogBuilder temp = new DialogBuilder();
			temp.SetMessage(Locale.t("DIALOG_57"));
			temp.AddButton(Locale.t("LABEL_BACK"), () => {
				_sortType = SortType.NEW_GET;
				_RefreshList();
			});
			temp.Show();
		}
	}
	
	/// <summary>
	/// Leaves for the social menu and plays the back sound before the base handling.
	/// </summary>
	public override void BackPressed()
	{
		ViewController.SwitchView(ViewIndex.SOCIAL_MENU);
		AudioController.sfx.Play(SfxId.BACK_PRESS);
		base.BackPressed();
	}

	/// <summary>
	/// Stores NEW_GET as the sort on every exit, so the next entry starts unfiltered whatever
	/// refreshRewardList holds.
	/// </summary>
	public override float OnExit()
	{
		if (multiButtonTopMenuBar != null)
			multiButtonTopMenuBar.gameObject.SetActive(false);
		
		_sortType = SortType.NEW_GET;
		
		reward_MultiButtonTopMenuBar.OnExit();
		
		return base.OnExit();
	}

	/// <summary>
	/// The right menu button is shared and may have been hidden for some sorts; it is re-shown and
	/// parked in the stand-by area before the base exit completes.
	/// </summary>
	public override void OnExitDidFinish()
	{ 
		if (ViewController.menuBtn_Right != null)
		{
			ViewController.menuBtn_Right.gameObject.SetActive(true);
			ViewController.MoveViewToStandByViewsArea(ViewController.menuBtn_Right.gameObject);
		}
		base.OnExitDidFinish();
	}

	/// <summary>
	/// Runs capacity checks before opening the claim popup. Card-type rewards need card inventory
	/// space, DRAGON_CRAFT needs rune inventory space, RUNE_ESSENCE needs essence inventory space,
	/// and RECOVERY and STAMINA_WITH_CERTAIN_AMOUNT are refused when stamina is at or above its
	/// maximum. Example: stamina 80 of 80 shows DIALOG_31 and nothing is claimed.
	/// </summary>
	public override void OnItemTapped(object data, ScrollMenuOption listOption)
	{
		AudioController.sfx.Play(SfxId.MENUOPTION_CLICK); 
		Reward currReward = (Reward)data; 
		// Resets per-tap state so a reward without monsterIds never inherits the previous reward's
		// choices.
		outputMonsterList = new List<int>();		//	SELECT_ELEMENT_DRAW_CHARACTER  
		_isSelectedReward = false;

		if (currReward.monsterIds != null && currReward.monsterIds.Count > 0)
		{
			outputMonsterList = currReward.monsterIds;
			_isSelectedReward = true;
		}

		switch(currReward.rewardType)
		{
			case RewardType.CARD:
			case RewardType.LUCKYDRAW:
			case RewardType.NEWBIE_CARD:
			case RewardType.CARD_UNCOLLECTED:
			case RewardType.ACCUMULATE_LUCKYDRAW:
			case RewardType.CHOOSE_ONE_LUCKYDRAW:
			case RewardType.SELECT_ELEMENT_DRAW_CHARACTER:
                if (Game.runtimeData.user.inventory.isAnyOneFull)
				{
					// The inventory prompt's callback switches back to this view.
					new InventoryRequire(()=>
					{
						ViewController.SwitchView(viewIdentifier);
					}); 
				}
				else
					ClaimReward(currReward, listOption); 
				break;
			
			case RewardType.DRAGON_CRAFT:
                if (Game.runtimeData.user.runesInventory.isFull)
				{
					new InventoryRequire(()=>
					{
						ViewController.SwitchView(viewIdentifier);
					}); 
				}
				else
					ClaimReward(currReward, listOption); 
				break;
			
			case RewardType.RUNE_ESSENCE:
                if (Game.runtimeData.user.runesEssenceInventory.isFull)
				{
					new InventoryRequire(()=>
					{
						ViewController.SwitchView(viewIdentifier);
					}); 
				}
				else
					ClaimReward(currReward, listOption); 
				break;
			
			case RewardType.RECOVERY:
				if(Game.runtimeData.user.currentStamina >= Game.runtimeData.user.maxStamina)
				{
					DialogBuilder temp = new DialogBuilder();
					temp.SetMessage(Locale.t("DIALOG_31"));
					temp.AddButton(Locale.t("LABEL_OK"));
					temp.Show();
				}
				else
					ClaimReward(currReward, listOption); 
				break;
			
			case RewardType.MULTIPLAY_STAMINA:
				// Multiplay stamina is refused only when exactly full, unlike the at-or-above
				// check used for regular stamina.
				if(Game.runtimeData.user.currentMultiplayStamina == Game.runtimeData.user.maxMultiplayStamina)
				{
					DialogBuilder temp = new DialogBuilder();
					temp.SetMessage(Locale.t("DIALOG_368"));
					temp.AddButton(Locale.t("LABEL_OK"));
					temp.Show();
				}
				else
					ClaimReward(currReward, listOption); 
				break;
				
			case RewardType.STAMINA_WITH_CERTAIN_AMOUNT:
				if(Game.runtimeData.user.currentStamina >= Game.runtimeData.user.maxStamina)
				{
					DialogBuilder temp = new DialogBuilder();
					temp.SetMessage(Locale.t("DIALOG_31"));
					temp.AddButton(Locale.t("LABEL_OK"));
					temp.Show();
				}
				else
					ClaimReward(currReward, listOption); 
				break;
			
			default:
				ClaimReward(currReward, listOption); 
				break; 
		}
	}
	
	#region ClaimReward
    /// <summary>
    /// Builds and shows the confirmation popup for one reward. When claimEnable is true, OK
    /// dispatches by reward type to a claim helper, with Cancel beside it; otherwise OK only closes
    /// the popup. A second switch adds the type-specific body, and after Show the first button is
    /// set to its initial state for the types that need a choice or input first.
    /// </summary>
    public  void ClaimReward(Reward _reward, ScrollMenuOption listOption)
	{
		// Declared before the OK delegate that reads it but assigned later in the body switch; the
		// delegate captures the variable, so at OK time it sees the picker loaded below.
		SelectElementRacePreReward selectPreReward = null;
		
		if (_reward.monsterIds != null && _reward.monsterIds.Count > 0)		
		{
			outputMonsterList = _reward.monsterIds;
			_isSelectedReward = true;
		}
		
		// The ITEM_SCROLL and pre-chosen select-element claims go ahead only if this flag is true
		// when OK is pressed; it is reset here and set outside this view.
		Game.runtimeData.selectedRewardMonsterTapped = false;
		DialogBuilder popup = new DialogBuilder();
		// Clears the shared static input text and sets the 12-character limit before the body
		// switch may add an input box.
		DialogBuilder.inputString = string.Empty;
		InputBox.MAXLENGTH = 12;
		
		if (_reward.claimEnable)
		{
			popup.SetTitle(Locale.t("DIALOG_136"));
			popup.AddButton(Locale.t("LABEL_OK"), delegate() 
			{
				
				switch(_reward.rewardType)
				{
					case RewardType.FRIEND_GIFT:
						_OnClaimFriendGift(_reward);
						break;
					
					case RewardType.SELECT_ELEMENT_DRAW_CHARACTER:
						// With no monster choices the element/race picker is shown, and OK claims
						// only if an element or a race was picked; otherwise OK does nothing.
						if (!_isSelectedReward)
						{
							if (selectPreReward.selectedElement != null || selectPreReward.selectedRace != null)
								_OnClaimSelectedElemRace(_reward, selectPreReward.selectedElement, selectPreReward.selectedRace);
						}
						else
						{
							if (Game.runtimeData.selectedRewardMonsterTapped)
								_OnClaimReward(_reward);
						}
						break;
					
					case RewardType.ITEM_SCROLL:
						if (Game.runtimeData.selectedRewardMonsterTapped)
							_OnClaimReward(_reward);
						break;
					
					case RewardType.PASS_TOKEN:
						// The input is copied, emoji-stripped and cleared, the length listener
						// added after Show is removed and the keypad restored before the claim is
						// sent.
						rewardPassword = string.Copy(DialogBuilder.inputString);
						rewardPassword = Common.RegexReplaceEmoji(rewardPassword);
						DialogBuilder.inputString = string.Empty;
						PopUpDialog.OnDialogInputBoxFinishTypingListener -= CheckPasswordLength;
						InputBox.isNumberPad = false;
						_OnClaimReward(_reward);
						break;
						
					default:
						_OnClaimReward(_reward);
						break;
				}
			});
			popup.AddButton(Locale.t("LABEL_CANCEL"));
		}
		else
		{
			popup.SetTitle(Locale.t("LABEL_1731"));
			popup.AddButton(Locale.t("LABEL_OK"));
		}
		
		// Picks the popup body by reward type; the default shows the reward's own message with a
		// standard reward row.
		switch(_reward.rewardType) 
		{
			case RewardType.CHOOSE_ONE_LUCKYDRAW:
				ScrollMenuChooseOneLuckyDrawReward chooseOneLuckyDrawPrefab = null;
				chooseOneLuckyDrawPrefab = ResourcesManager.PrefabLoader.Load<ScrollMenuChooseOneLuckyDrawReward>(ResourcesManager.PrefabLoader.ID.ScrollMenuChooseOneLuckyDrawReward_Prefab);
				chooseOneLuckyDrawPrefab.Init(_reward);
				popup.SetMessage(Locale.t("LABEL_1217"));
				popup.AddSubView( chooseOneLuckyDrawPrefab.gameObject);
				break;		

			case RewardType.ITEM_SCROLL:
				ScrollMenuChooseOneReward itemCompensationPrefab = null;
				itemCompensationPrefab = ResourcesManager.PrefabLoader.Load<ScrollMenuChooseOneReward>(ResourcesManager.PrefabLoader.ID.ScrollMenuChooseOneReward_Prefab);
				itemCompensationPrefab.Init(_reward, true);
				popup.SetMessage(Locale.t("LABEL_1331"));
				popup.AddLinearSubView_V(itemCompensationPrefab.gameObject );
				// Long choice lists scroll once the linear sub-view is taller than this height.
				popup.linearSubViewScrollTriggerHeight = 450f;
				break;		
			case RewardType.SELECT_ELEMENT_DRAW_CHARACTER:  
				if (!_isSelectedReward)
				{
					selectPreReward = ResourcesManager.PrefabLoader.Load<SelectElementRacePreReward>(ResourcesManager.PrefabLoader.ID.SelectElementRacePreReward_Prefab);
					selectPreReward.Init();
					popup.AddSubView( selectPreReward.gameObject);
				}
				else
				{
					ScrollMenuChooseOneReward selectChooseOneReward = null;
					selectChooseOneReward  = ResourcesManager.PrefabLoader.Load<ScrollMenuChooseOneReward>(ResourcesManager.PrefabLoader.ID.ScrollMenuChooseOneReward_Prefab);
					// Feeds the tapped reward's monster ids to the choose-one list.
					_reward.chooseOneMonster = outputMonsterList;
					selectChooseOneReward.Init(_reward, true);
					popup.SetMessage(Locale.t("LABEL_1331"));
					popup.AddLinearSubView_V(selectChooseOneReward.gameObject );
					popup.linearSubViewScrollTriggerHeight = 450f;
				}
				break;
				
			case RewardType.PASS_TOKEN: 
				// The number pad flag must be set before AddInputBox creates the box.
				InputBox.isNumberPad = true; 
				popup.AddInputBox( string.Empty);
				popup.SetTitle(Locale.t("DIALOG_1084"));
				popup.SetMessage(Locale.t("LABEL_1690"));
				break;
			
			default:
				ScrollMenuOptionReward commonPrefab = null;
				commonPrefab = ResourcesManager.PrefabLoader.Load<ScrollMenuOptionReward>(ResourcesManager.PrefabLoader.ID.ScrollMenuOptionReward_Prefab);
				commonPrefab.Init(_reward);
				popup.SetMessage(_reward.message);
				popup.AddSubView( commonPrefab.gameObject);
				break;
		}
		
		popup.Show();
		
		switch (_reward.rewardType)
		{
			case RewardType.SELECT_ELEMENT_DRAW_CHARACTER:
			case RewardType.CHOOSE_ONE_LUCKYDRAW:
				// Same call CheckPasswordLength makes for empty input, so the OK button starts in
				// its empty-choice state until a choice or text is entered.
				PopUpDialog.ModifyButton(0, true);
				break;
			
			case RewardType.PASS_TOKEN:
				PopUpDialog.ModifyButton(0, true);
				// Paired with the removal in the OK path, so repeated popups do not stack
				// listeners.
				PopUpDialog.OnDialogInputBoxFinishTypingListener += CheckPasswordLength;
				break;
		}
	}
	#endregion ClaimReward
	
	#region ClaimReward Subfuncs
	/// <summary>
	/// Opens the friend selector. Picking a helper claims the gift with that helper's uid, plays
	/// the friend-gift cutscene, refetches the current page (clearing its new counter) and returns
	/// here on that page. Cancelling returns here directly, and a failed claim shows the expired
	/// dialog.
	/// </summary>
	private void _OnClaimFriendGift(Reward _reward)
	{
		Social_FriendSelector_View.SelectorContent content = new Social_FriendSelector_View.SelectorContent(Locale.t("LABEL_455"),  
															 	 (helper)=>{
																ViewController.SwitchView(()=>{
																	
																string rewardId = _reward.rewardId;
																System.Action<int, List<int>, int, List<int>> onCbSuccess = delegate(int diamondCompensated, List<int> cardIds,  int cardCompensated, List<int> stackableMonsters)
																{
																	// The waiting state is cleared before the cutscene
																	// starts.
																	ViewController.waiting = false;
																	CutsceneAnimationController.Create.FriendGift(helper, ()=>{
																																View.ViewData tmpViewData = new View.ViewData();
																																tmpViewData.setParamInt(KEY_REWARD_PAGE, keyRewardPage); 
																																switch ((RewardPageCategory)keyRewardPage)
																																{
																																	case RewardPageCategory.REWARD_PAGE_MISSION:
																																		Game.GetMissionRewardList(()=>{ 
																																			Game.runtimeData.isNewList.newMissionReward = 0;
																																			ViewController.SwitchView(viewIdentifier, tmpViewData); 
																																		});
																																		break;		
																																	
																																	case RewardPageCategory.REWARD_PAGE_NORMAL:
																																		Game.GetNormalRewardList(()=>{ 
																																			Game.runtimeData.isNewList.newNormalReward = 0;
																																			ViewController.SwitchView(viewIdentifier, tmpViewData);
																																		});
																																		break;		
																																	
																																	case RewardPageCategory.REWARD_PAGE_TIMELIMITED:
																																		Game.GetTimeLimitedRewardList(()=>{ 
																																			Game.runtimeData.isNewList.newTimelimitedReward = 0;
																																			ViewController.SwitchView(viewIdentifier, tmpViewData);
																																		});
																																		break;		
																																	
																																	// Any page value other than the three real pages
																																	// refetches the time-limited list and resets the
																																	// stored scroll to the top.
																																	case RewardPageCategory.REWARD_PAGE_NONE:
																																	default:
																																		Game.GetTimeLimitedRewardList(()=>{
																																			_storedPosition = 0;
		                                                                                                                        	                  Game.runtimeData.isNewList.newTimelimitedReward = 0;
		                                                                                                                        	                  ViewController.SwitchView(viewIdentifier, tmpViewData);
		                                                                                                                        	                 });
		                                                                                                                        	                 break;		
		                                                                                                                        	        } 
		                                                                                                                        	      });
		                                                                                                                        	   };
		                                                                                                                        	   
		                                                                                                                        	   System.Action onCbError = delegate() 
		                                                                                                                        	   {  
		                                                                                                                        	   		_OnExpried();
		                                                                                                                        	   }; 
		                                                                              
                                                                              var param = new Dictionary<string, object>() {{ "targetUid", helper.uid}};
	                                                                              // The final argument is 0 here, whereas
	                                                                              // _OnClaimReward passes keyRewardPage.
	                                                                              Game.ClaimReward(rewardId, onCbSuccess, onCbError, param, 0);
                                                                                  });                                                                                
																 }, 
																() => ViewController.SwitchView(viewIdentifier)
																);
		
		View.ViewData viewData = new View.ViewData();
		viewData.setParamObject("KEY_SELECTOR_CONTENT", content);
		ViewController.SwitchView(ViewIndex.SOCIAL_FRIENDSELECTOR, viewData);
	}
	
	/// <summary>
	/// Sends the picked element and race (either may be null) to Game.SelectElement. A result with
	/// cards refetches the current page and reopens this list view; an empty result or an error
	/// shows the expired dialog. Only the three page values trigger a refetch and switch.
	/// </summary>
	private void _OnClaimSelectedElemRace(Reward _reward, int? selectedElement, int? selectedRace)
	{
		ViewController.SwitchView(()=>{
			Game.SelectElement(_reward.rewardId, selectedElement, selectedRace,
			delegate(string rewardResult, List<int> dummyCardIds, List<int> stackableMonsters)
			{
				if (dummyCardIds.Count != 0)
				{
					// With card animations on, view data carries a Luckydraw of the result and the
					// first card is checked against storedCollectedMonstersId to set the new-card
					// flag.
					if (Game.Config.cardRewardAnimationOn)
					{
						Luckydraw luckydraw_data = new Luckydraw(DrawMachineType.DIAMOND, dummyCardIds, stackableMonsters, 0, 0, (_lastReward == true ? ViewIndex.SOCIAL_MENU : viewIdentifier), false, Game.runtimeData.drawMachineEffectType, true);
						Game.runtimeData.isNewCard = !Game.runtimeData.storedCollectedMonstersId.Contains(luckydraw_data.cards[0].monsterId);
						Game.runtimeData.AddNewCardList(luckydraw_data.cards[0].monsterId);
						luckydraw_data.drawMachineType = DrawMachineType.DIAMOND;
						View.ViewData viewData = new View.ViewData();
						viewData.setParamObject("KEY_LUCKYDRAW_OBJECT", luckydraw_data);
						viewData.setParamObject("isSelectElemRaceReward", true);
						viewData.setParamObject("selectedRewardId", _reward.rewardId);
						viewData.setParamInt(KEY_REWARD_PAGE, keyRewardPage); 
						switch ((RewardPageCategory)keyRewardPage)
						{
							case RewardPageCategory.REWARD_PAGE_NORMAL:
								Game.GetNormalRewardList(()=>{
									ViewController.SwitchView(ViewIndex.SOCIAL_REWARD_V17_LIST, viewData);
								}); 
								break;		
							
							case RewardPageCategory.REWARD_PAGE_TIMELIMITED:
								Game.GetTimeLimitedRewardList(()=>{
									ViewController.SwitchView(ViewIndex.SOCIAL_REWARD_V17_LIST, viewData);
								});
								break;		
							
							case RewardPageCategory.REWARD_PAGE_MISSION:
								Game.GetMissionRewardList(()=>{
									ViewController.SwitchView(ViewIndex.SOCIAL_REWARD_V17_LIST, viewData);
								});
								break;		
						} 
					}
					else
					{
						// With animations off, "isSelectedReward" and the reward id make the
						// reopened view run OnEnterDidFinish's tap flow again for this reward.
						View.ViewData viewData = new View.ViewData();
						viewData.setParamInt(KEY_REWARD_PAGE, keyRewardPage);
						viewData.setParamObject("isSelectedReward", true);
						viewData.setParamObject("selectedRewardId", _reward.rewardId);
						switch ((RewardPageCategory)keyRewardPage)
						{
							case RewardPageCategory.REWARD_PAGE_NORMAL:
								Game.GetNormalRewardList(()=>{
									ViewController.SwitchView(ViewIndex.SOCIAL_REWARD_V17_LIST, viewData);
								});
								break;		
							
							case RewardPageCategory.REWARD_PAGE_TIMELIMITED:
								Game.GetTimeLimitedRewardList(()=>{
									ViewController.SwitchView(ViewIndex.SOCIAL_REWARD_V17_LIST, viewData);
								});
								break;		
							
							case RewardPageCategory.REWARD_PAGE_MISSION:
								Game.GetMissionRewardList(()=>{
									ViewController.SwitchView(ViewIndex.SOCIAL_REWARD_V17_LIST, viewData);
								});
								break;		
						} 
					}
				}
				else
					_OnExpried();
			},
			delegate() //OnCbError
			{  
				_OnExpried();
			});
		});
	}
	
	/// <summary>
	/// Claims one reward on the server and plays the matching result. Success is handled in
	/// priority order: diamond compensation, card compensation, stackable monsters, then a per-type
	/// animation. Example: diamondCompensated 0 and cardCompensated 2 play
	/// CardCompensation(cardIds) and return to the list. Errors show the expired dialog.
	/// </summary>
	private void _OnClaimReward(Reward _reward)
	{
		// Kept so the ITEM_SCROLL path, which turns card animations off, can restore the player's
		// setting.
		bool currCardRewardAnimation = Game.Config.cardRewardAnimationOn;
		Game.runtimeData.selectedRewardMonsterTapped = false;
		ViewController.SwitchView(()=> {
														
			// Snapshot of collected monsters taken before the claim, so the new-card check
			// afterwards can tell whether a drawn monster was already owned.
			Game.runtimeData.storedCollectedMonstersId = Game.runtimeData.user.collectedMonsterIds.ToList();
			Dictionary<string, object> tmpParam = new Dictionary<string, object>();
			switch (_reward.rewardType)
			{
				case RewardType.CHOOSE_ONE_LUCKYDRAW:
					// A rarity-1 card built from rewardValue as a monster id supplies the element
					// sent as "selectedAttribute".
					Card tempCard = new Card(monsterId: _reward.rewardValue, rarity: 1);
					tmpParam.Add("selectedAttribute", (int)tempCard.element);
					break;
				
				case RewardType.SELECT_ELEMENT_DRAW_CHARACTER:
				case RewardType.ITEM_SCROLL:
					tmpParam.Add("rewardTarget", _reward.rewardValue);
					break;
									
				case RewardType.PASS_TOKEN:
					tmpParam.Add("passToken", rewardPassword);
					break;
				
				default:
					break;
			}

			Game.ClaimReward(_reward.rewardId, 
				delegate(int diamondCompensated, List<int> cardIds, int cardCompensated, List<int> stackableMonsters)
				{
					if (diamondCompensated > 0)
					{
						CutsceneAnimationController.Create.DiamondCompensation(diamondCompensated);
						_ClaimedReward();
					}
					else if (cardCompensated > 0)
					{ 
						CutsceneAnimationController.Create.CardCompensation(cardIds);
						_ClaimedReward();
					} 
					else if (stackableMonsters.Count > 0)
					{ 
						Luckydraw luckydraw_data = new Luckydraw(DrawMachineType.DIAMOND, cardIds, stackableMonsters, 0, 0, (_lastReward == true ? ViewIndex.SOCIAL_MENU : viewIdentifier), false, Game.runtimeData.drawMachineEffectType, false);
						luckydraw_data.drawMachineType = DrawMachineType.NORMAL;
						// ITEM_SCROLL always takes the text summary below, where the saved setting
						// is restored.
						if (_reward.rewardType == RewardType.ITEM_SCROLL)
							Game.Config.cardRewardAnimationOn = false;
						if (Game.Config.cardRewardAnimationOn == true)
						{
							View.ViewData viewData = new View.ViewData();
							viewData.setParamObject("KEY_LUCKYDRAW_OBJECT", luckydraw_data);
							viewData.setParamInt(KEY_REWARD_PAGE, keyRewardPage);
							// Stored as the pending page so Setup returns to this page after the
							// draw view; this path does not call _ClaimedReward because the draw
							// view handles the return.
							Game.runtimeData.rewardLastPageCatagery = keyRewardPage; 
							switch ((RewardPageCategory)keyRewardPage)
							{
								case RewardPageCategory.REWARD_PAGE_NORMAL:
									Game.GetNormalRewardList(()=>{
										ViewController.SwitchView(ViewIndex.DRAWCARD_FRIEND_DRAW, viewData);
									}); 
									break;		
								
								case RewardPageCategory.REWARD_PAGE_TIMELIMITED:
									Game.GetTimeLimitedRewardList(()=>{
										ViewController.SwitchView(ViewIndex.DRAWCARD_FRIEND_DRAW, viewData);
									});
									break;		
								
								case RewardPageCategory.REWARD_PAGE_MISSION:
									Game.GetMissionRewardList(()=>{
										ViewController.SwitchView(ViewIndex.DRAWCARD_FRIEND_DRAW, viewData);
									});
									break;		
								
							}
						}
						else
						{
							if (_reward.rewardType == RewardType.ITEM_SCROLL)
								Game.Config.cardRewardAnimationOn = currCardRewardAnimation;
								
							string revenueString = string.Empty;
							Dictionary<string, int> revenue_Dictionary = new Dictionary<string, int>();
							// Counts stackable monsters by name. Example: ids [7, 7, 9] give two
							// entries, the first with count 2, joined with a comma and wrapped in
							// the LABEL_1118 text; distinct ids sharing a name merge into one
							// count.
							foreach(int monsterId in stackableMonsters)
							{
								string monsterName = Game.database.monsters[monsterId].name;
								if(revenue_Dictionary.ContainsKey(monsterName))
									revenue_Dictionary[monsterName] += 1;
								else
									revenue_Dictionary.Add(monsterName, 1);
							}
							
							foreach(string key in revenue_Dictionary.Keys.ToArray())
							{
								revenueString += Locale.t("LABEL_1119", "@monster_name", key, "@num", revenue_Dictionary[key]);
								if (key != revenue_Dictionary.Keys.ToArray().Last())
									revenueString += ",";
							}
							revenueString = Locale.t("LABEL_1118", "@content", revenueString); 
							CutsceneAnimationController.Create.CardsCompensation(revenueString);
							_ClaimedReward();
						}
					}
					else
					{
						switch (_reward.rewardType)
						{
							case RewardType.DIAMOND:
								CutsceneAnimationController.Create.DiamondReward(_reward.rewardValue);
								break;
							
							case RewardType.NEWBIE_CARD: 
							case RewardType.CHOOSE_ONE_LUCKYDRAW:
							case RewardType.CARD_UNCOLLECTED:
							case RewardType.CARD:
							case RewardType.LUCKYDRAW:
							case RewardType.ACCUMULATE_LUCKYDRAW:
								Luckydraw luckydraw_data = new Luckydraw(DrawMachineType.DIAMOND, cardIds, stackableMonsters, 0, 0, (_lastReward == true ? ViewIndex.SOCIAL_MENU : viewIdentifier), false, Game.runtimeData.drawMachineEffectType, false);
								// With animations on, the first card's rarity picks the draw
								// machine; each themed rarity maps to the machine type of the same
								// name, the basic rarities use NORMAL and any other rarity uses
								// DIAMOND.
								if (Game.Config.cardRewardAnimationOn == true)
								{ 
									Game.runtimeData.isNewCard = !Game.runtimeData.storedCollectedMonstersId.Contains(luckydraw_data.cards[0].monsterId);
									Game.runtimeData.AddNewCardList(luckydraw_data.cards[0].monsterId);
									switch (luckydraw_data.cards[0].rare)
									{
										case Monster.RareType.MUSICNOTEA:
										case Monster.RareType.MUSICNOTEB:
										case Monster.RareType.MUSICNOTEC:
										case Monster.RareType.MUSICNOTED:
										case Monster.RareType.NORMAL:
										case Monster.RareType.BRONZE:
											luckydraw_data.drawMachineType = DrawMachineType.NORMAL;
											break;
										
										case Monster.RareType.DISNEY:
											luckydraw_data.drawMachineType = DrawMachineType.DISNEY;
											break;
										
										case Monster.RareType.XYSWORD:
											luckydraw_data.drawMachineType = DrawMachineType.XYSWORD;
											break;
										
										case Monster.RareType.PALADIN:
											luckydraw_data.drawMachineType = DrawMachineType.PALADIN;
											break;
										
										case Monster.RareType.PINBALL:
											luckydraw_data.drawMachineType = DrawMachineType.PINBALL;
											break;
										
										case Monster.RareType.MONOPOLY:
											luckydraw_data.drawMachineType = DrawMachineType.MONOPOLY;
											break;
										
										case Monster.RareType.FALLEN:
											luckydraw_data.drawMachineType = DrawMachineType.FALLEN;
											break;
										
										case Monster.RareType.THREEKINGDOM:
											luckydraw_data.drawMachineType = DrawMachineType.THREEKINGDOM;
											break;
										
										case Monster.RareType.DAIWA:
											luckydraw_data.drawMachineType = DrawMachineType.DAIWA;
											break;
										
										case Monster.RareType.ROUNDTABLEKNIGHT:
											luckydraw_data.drawMachineType = DrawMachineType.ROUNDTABLEKNIGHT;
											break;
											
										case Monster.RareType.SENGOKU:
											luckydraw_data.drawMachineType = DrawMachineType.SENGOKU;
											break;
										
										case Monster.RareType.PILI:
											luckydraw_data.drawMachineType = DrawMachineType.PILI;
											break;
											
										case Monster.RareType.ZODIAC_2017:
											luckydraw_data.drawMachineType = DrawMachineType.ZODIAC_2017;
											break;
											
										case Monster.RareType.KOF:
											luckydraw_data.drawMachineType = DrawMachineType.KOF;
											break;
											
										case Monster.RareType.FLOWERSPIRIT:
											luckydraw_data.drawMachineType = DrawMachineType.FLOWERSPIRIT;
											break;
											
										case Monster.RareType.CTHULHU:
											luckydraw_data.drawMachineType = DrawMachineType.CTHULHU;
											break;
											
										case Monster.RareType.THREEKINGDOMVOL2:
											luckydraw_data.drawMachineType = DrawMachineType.THREEKINGDOMVOL2;
											break;
											
										case Monster.RareType.EIGHTIMMORTALS:
											luckydraw_data.drawMachineType = DrawMachineType.EIGHTIMMORTALS;
											break;
											
										case Monster.RareType.CRASHFEVER:
											luckydraw_data.drawMachineType = DrawMachineType.CRASHFEVER;
											break;
											
										case Monster.RareType.HxH:
											luckydraw_data.drawMachineType = DrawMachineType.HxH;
											break;
											
										case Monster.RareType.YUYUHAKUSHO:
											luckydraw_data.drawMachineType = DrawMachineType.YUYUHAKUSHO;
											break;
										
										case Monster.RareType.YUYUHAKUSHO_V2:
											luckydraw_data.drawMachineType = DrawMachineType.YUYUHAKUSHO_V2;
											break;
										
										case Monster.RareType.INDIA:
											luckydraw_data.drawMachineType = DrawMachineType.INDIA;
											break;
										case Monster.RareType.KONOSUBA:
											luckydraw_data.drawMachineType = DrawMachineType.KONOSUBA;
											break;
										
										case Monster.RareType.THERIANTHROPY:
											luckydraw_data.drawMachineType = DrawMachineType.THERIANTHROPY;
											break;
										case Monster.RareType.FAIRYTAIL:
											luckydraw_data.drawMachineType = DrawMachineType.FAIRYTAIL;
											break;
										case Monster.RareType.FAIRYTAIL_NONDIAMOND:
											luckydraw_data.drawMachineType = DrawMachineType.FAIRYTAIL_NONDIAMOND;
											break;
										
										default:
											luckydraw_data.drawMachineType = DrawMachineType.DIAMOND;
											break;
									}
									Debug.Log(luckydraw_data.drawMachineType + "!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
									View.ViewData viewData = new View.ViewData();
									viewData.setParamObject("KEY_LUCKYDRAW_OBJECT", luckydraw_data);
									viewData.setParamInt(KEY_REWARD_PAGE, keyRewardPage);
									// Same pending-page handoff as the stackable path; the return
									// below skips _ClaimedReward so the draw view decides where to
									// go next.
									Game.runtimeData.rewardLastPageCatagery = keyRewardPage; 
									switch ((RewardPageCategory)keyRewardPage)
									{
										case RewardPageCategory.REWARD_PAGE_NORMAL:
											Game.GetNormalRewardList(()=>{
												ViewController.SwitchView(ViewIndex.DRAWCARD_FRIEND_DRAW, viewData);
											}); 
											break;		
										
										case RewardPageCategory.REWARD_PAGE_TIMELIMITED:
											Game.GetTimeLimitedRewardList(()=>{
												ViewController.SwitchView(ViewIndex.DRAWCARD_FRIEND_DRAW, viewData);
											});
											break;		
										
										case RewardPageCategory.REWARD_PAGE_MISSION:
											Game.GetMissionRewardList(()=>{
												ViewController.SwitchView(ViewIndex.DRAWCARD_FRIEND_DRAW, viewData);
											});
											break;		
										
									}
									return;
								}
								else
								{
									// With animations off, card names are tallied and shown in the
									// same comma-joined summary format as the stackable path.
									string revenueString = string.Empty;
									Dictionary<string, int> revenue_Dictionary = new Dictionary<string, int>();
									foreach(Card tmpCard in luckydraw_data.cards)
									{
										if(revenue_Dictionary.ContainsKey(tmpCard.name))
											revenue_Dictionary[tmpCard.name] += 1;
										else
											revenue_Dictionary.Add(tmpCard.name, 1);
									}
									foreach(string key in revenue_Dictionary.Keys.ToArray())
									{
										revenueString += Locale.t("LABEL_1119", "@monster_name", key, "@num", revenue_Dictionary[key]);
										if (key != revenue_Dictionary.Keys.ToArray().Last())
											revenueString += ",";
									}
									revenueString = Locale.t("LABEL_1118", "@content", revenueString);
									CutsceneAnimationController.Create.CardsCompensation(revenueString);
								}
								break;
							
							case RewardType.COIN:
								CutsceneAnimationController.Create.GoldGain(_reward.rewardValue);
								break;
							
							case RewardType.RECOVERY:
								CutsceneAnimationController.Create.StaminaRecovery(true);
								break;
							
							case RewardType.FRIENDPOINT:
								CutsceneAnimationController.Create.FriendPointGain(_reward.rewardValue);
								break;
							
							case RewardType.FRIEND_SLOT: 
								CutsceneAnimationController.Create.FriendSlotExpand();
								break;
							
							case RewardType.INVENTORY:
								CutsceneAnimationController.Create.InventoryExpand(5);
								break;
							
							case RewardType.RUNE_INVENTORY:
								CutsceneAnimationController.Create.RunesInventoryExpand(5);
								break;
							
							case RewardType.SOUL:
								CutsceneAnimationController.Create.SoulReward(_reward.rewardValue);
								break;
							
							case RewardType.MULTIPLAY_STAMINA:
								CutsceneAnimationController.Create.MultiPlayStaminaRecovery(true);
								break;
							
							case RewardType.MONSTER_SKIN: 
								CutsceneAnimationController.Create.MonsterSkinReward(_reward.rewardValue);
								break;
							
							case RewardType.DRAGON_CRAFT:
								CutsceneAnimationController.Create.RuneReward(_reward.rewardValue);
								break;
							
							case RewardType.GUILD_KEY:
								CutsceneAnimationController.Create.GuildKeyReward(_reward.rewardValue);
								break;
							
							case RewardType.RUNE_CUSTOM:
								CutsceneAnimationController.Create.CustomRuneReward(0);
								break;
							
							case RewardType.RUNE_ESSENCE:
								CutsceneAnimationController.Create.EssenceReward(_reward.rewardValue);
								break;
							
							case RewardType.WALLPAPER:
								CutsceneAnimationController.Create.WallpaperReward(_reward.rewardValue);
								break;
							
							case RewardType.EMOJI: 
								CutsceneAnimationController.Create.EmojiReward(_reward.rewardValue);
								break;

							case RewardType.LUCKY_DRAW_TOKEN:
								CutsceneAnimationController.Create.GetLuckyDrawToken(_reward.rewardValue); 
								break;

							case RewardType.ARENA_POINT:
								CutsceneAnimationController.Create.GetCombatReward(_reward.rewardValue); 
								break;
							
							case RewardType.ARENA_STAMINA:
								CutsceneAnimationController.Create.ArenaStaminaRecovery();
								break;
							
							case RewardType.STAMINA_WITH_CERTAIN_AMOUNT:
								CutsceneAnimationController.Create.StaminaRecoveryWithCertainAmount(true);
								break;

							case RewardType.EXP_BONUS_TIME:
								CutsceneAnimationController.Create.ExpBoostReward(true);
								break;

							case RewardType.GOLD_BONUS_TIME:
								CutsceneAnimationController.Create.GoldBoostReward(true);
								break;
							
							case RewardType.ITEM_SCROLL:
								CutsceneAnimationController.Create.CardCompensation(stackableMonsters);
								break;
							
							case RewardType.ARENA_RETRY_TICKET:
								CutsceneAnimationController.Create.ArenaRetryTicketReward();
								break;
							
							// Select-element results are always shown as a text summary, never as
							// a draw animation.
							case RewardType.SELECT_ELEMENT_DRAW_CHARACTER:
								Luckydraw luckydraw_dataSelectElem = new Luckydraw(DrawMachineType.DIAMOND, cardIds, stackableMonsters, 0, 0, (_lastReward == true ? ViewIndex.SOCIAL_MENU : viewIdentifier), false, Game.runtimeData.drawMachineEffectType, false);
								string revenueStringSelectElem = string.Empty;
								Dictionary<string, int> revenue_DictionarySelectElem = new Dictionary<string, int>();
								foreach(Card tmpCard in luckydraw_dataSelectElem.cards)
								{
									if(revenue_DictionarySelectElem.ContainsKey(tmpCard.name))
										revenue_DictionarySelectElem[tmpCard.name] += 1;
									else
										revenue_DictionarySelectElem.Add(tmpCard.name, 1);
								}
								foreach(string key in revenue_DictionarySelectElem.Keys.ToArray())
								{
									revenueStringSelectElem += Locale.t("LABEL_1119", "@monster_name", key, "@num", revenue_DictionarySelectElem[key]);
									if (key != revenue_DictionarySelectElem.Keys.ToArray().Last())
										revenueStringSelectElem += ",";
								}
								revenueStringSelectElem = Locale.t("LABEL_1118", "@content", revenueStringSelectElem);
								CutsceneAnimationController.Create.CardsCompensation(revenueStringSelectElem);
								break;
							
							case RewardType.PASS_TOKEN:
								CutsceneAnimationController.Create.PassTokenReward();
								break;
							
							default:
								Debug.Log("NO rewardType");
								break;

						}  
						// Reached after every per-type case except the animated card path, which
						// returned earlier.
						_ClaimedReward();
					}
				},
				delegate() //OnCbError
				{  
					_OnExpried();
				},
				tmpParam, 
				keyRewardPage);
		});
	}
	#endregion
		
	# region REWARD EXPRIED VIEW    
	/// <summary>
	/// Shows the expired notice; OK refetches the current page, zeroes the user's new-reward count,
	/// publishes the user update and switches back to this view. Only the three page values
	/// refetch.
	/// </summary>
	private void _OnExpried()
	{
		DialogBuilder popup = new DialogBuilder();
		popup.SetTitle(Locale.t("LABEL_1723"));
		popup.SetMessage(Locale.t("LABEL_1724"));
		popup.AddButton(Locale.t("LABEL_OK"), delegate() 
		{
			View.ViewData tmpViewData = new View.ViewData();
			tmpViewData.setParamInt(KEY_REWARD_PAGE, keyRewardPage);
			switch ((RewardPageCategory)keyRewardPage)
			{
				case RewardPageCategory.REWARD_PAGE_NORMAL:
					Game.GetNormalRewardList(()=>{ Game.runtimeData.user.newReward = 0; Game.UserInfoUpdated(); ViewController.SwitchView(viewIdentifier); });
					break;		
				
				case RewardPageCategory.REWARD_PAGE_TIMELIMITED:
					Game.GetTimeLimitedRewardList(()=>{ Game.runtimeData.user.newReward = 0; Game.UserInfoUpdated(); ViewController.SwitchView(viewIdentifier); });
					break;		
				
				case RewardPageCategory.REWARD_PAGE_MISSION:
					Game.GetMissionRewardList(()=>{ Game.runtimeData.user.newReward = 0; Game.UserInfoUpdated(); ViewController.SwitchView(viewIdentifier);});
					break;		
			} 
		});
		popup.Show();
	}
	
	/// <summary>
	/// Refetches the current page and reopens this list on it with KEY_SAME_REWARD_PAGE = 1, so the
	/// scroll position is kept after a claim.
	/// </summary>
	private void _ClaimedReward()
	{ 
		View.ViewData viewData = new View.ViewData();
		viewData.setParamInt(KEY_REWARD_PAGE, keyRewardPage);
		viewData.setParamInt(KEY_SAME_REWARD_PAGE, 1);
		switch ((RewardPageCategory)keyRewardPage)
		{
			case RewardPageCategory.REWARD_PAGE_NORMAL:
				Game.GetNormalRewardList(()=>{
					ViewController.SwitchView(ViewIndex.SOCIAL_REWARD_V17_LIST, viewData);
				});
				break;		
			
			case RewardPageCategory.REWARD_PAGE_TIMELIMITED:
				Game.GetTimeLimitedRewardList(()=>{
					ViewController.SwitchView(ViewIndex.SOCIAL_REWARD_V17_LIST, viewData);
				});
				break;		
			
			case RewardPageCategory.REWARD_PAGE_MISSION:
				Game.GetMissionRewardList(()=>{
					ViewController.SwitchView(ViewIndex.SOCIAL_REWARD_V17_LIST, viewData);
				});
				break;		
		}
	}
	#endregion
	
	#region claim all button
	/// <summary>
	/// Claims every reward of one sort type in a single server call and shows a summary for that
	/// type before returning via _ClaimedReward; errors show the expired dialog.
	/// </summary>
	public void ClaimAllReward(SortType type)
	{
		ViewController.SwitchView(()=> 
		{  	
			System.Action<string> _onSuccessGetAll = delegate(string rewardValue) 
			{  
				// The result is '#'-separated: coin, friend point, soul, diamond, then an item
				// list, with 0 or an empty string passed as each field's fallback.
				string[] rewardValue_array = rewardValue.Split('#');
				
				int routineCoin = MParser.ArrayItemParseToInt(ref rewardValue_array, 0, 0);
				int routineFriendPoint = MParser.ArrayItemParseToInt(ref rewardValue_array, 1, 0);
				int routineSoul = MParser.ArrayItemParseToInt(ref rewardValue_array, 2, 0);
				int routineDiamond = MParser.ArrayItemParseToInt(ref rewardValue_array, 3, 0);
				string routineItem = MParser.ArrayItemParseToString(ref rewardValue_array, 4, string.Empty);
				
				switch (type)
				{
					case SortType.REWARD_COIN:
						CutsceneAnimationController.Create.GoldGain(routineCoin);
						break;
					
					case SortType.REWARD_DIAMOND:
						CutsceneAnimationController.Create.DiamondReward(routineDiamond);
						break;
					 
					case SortType.REWARD_FRIEND_POINT:
						CutsceneAnimationController.Create.FriendPointGain(routineFriendPoint);
						break; 
					
					case SortType.REWARD_SOUL:
						CutsceneAnimationController.Create.SoulReward(routineSoul);
						break; 
					
					case SortType.REWARD_INGREDIENT_SORT:
						// Items are comma-separated "id|count" pairs. Example: "12|3,15|1" shows
						// the name of monster 12 with " x 3" and the name of monster 15 with " x
						// 1" on separate lines.
						string[] routineItem_array = routineItem.Split(',');
						string revenueString = string.Empty;
						for (int i = 0 ; i < routineItem_array.Count() ; ++i)
						{
							string[] monsterInfo = routineItem_array[i].Split('|');
							int tmpMonsterId = MParser.ArrayItemParseToInt(ref monsterInfo, 0, 0);
							int tmpMonsterCount = MParser.ArrayItemParseToInt(ref monsterInfo, 1, 0);
							string monsterName = Game.database.monsters[tmpMonsterId].name;
							revenueString += monsterName + " x " + tmpMonsterCount;
							if (i != routineItem_array.Count() - 1)
								revenueString += "\n";
						}
						CutsceneAnimationController.Create.RewardAcquiredScroll(revenueString, ()=>{}, false, true);
						break;
				}
				
				_ClaimedReward();
			};
			
			System.Action _onErrorGetAll = delegate() 
			{  
				_OnExpried();
			}; 
			
			// Each bulk-claimable sort maps to the type code sent to the server; sorts not listed
			// keep 0, and SetupClaimAllButton hides the button for those.
			int claimType = 0;
			switch (type)
			{
				case SortType.REWARD_DIAMOND:		claimType = 1;		break;
				case SortType.REWARD_COIN:			claimType = 2;			break;
				case SortType.REWARD_SOUL:			claimType = 30;			break;
				case SortType.REWARD_FRIEND_POINT:	claimType = 4;	break;
				case SortType.REWARD_INGREDIENT_SORT:	claimType = 67;	break;
			}
			Game.ClaimAllReawrd(_onSuccessGetAll, _onErrorGetAll, claimType, keyRewardPage); 
		});
	}
	#endregion
	/// <summary>
	/// Listener on the pass-token input box: empty or single-space input sets the first button to
	/// the same state ClaimReward gives it after Show, and any other text flips it; it is attached
	/// for PASS_TOKEN popups and removed when OK is pressed.
	/// </summary>
	private void CheckPasswordLength(string inputString)
	{
		if(inputString == string.Empty || inputString == " ")
		{
			PopUpDialog.ModifyButton(0, true);
		}
		else
		{
			PopUpDialog.ModifyButton(0, false);
		}
	}
}
