/*
 * Runs the arena reward shop screen: it lists the arena merchandise held by ArenaManager and sells
 * it for arena reward points. ShouldEnterScene rebuilds the list adapter from
 * ArenaManager.GetInstance().arenaMerchant and hands it to a new ListPrefab. OnItemTapped ignores
 * items that are out of stock. For the rest it opens either the ordinary purchase dialog or the
 * card-requirement dialog. A single purchase claims the item on the server, fetches the merchant
 * list again, plays one purchase cutscene per contained item and then reopens this view.
 * Multi-purchase and card-requirement claims hand the merchandise to other views through
 * Game.runtimeData.selectedMerchandise.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Linq;

using UnityEngine.UI; //Required when Using UI elements.

using TOS;


public class Arena_CombatReward_View : Arena_ListPrefab_View
{
	public Button left_btn;
	public Button center_btn;
	public Button right_btn;
	public TextContent left_lbl;
	public TextContent center_lbl;
	public TextContent right_lbl;

	public Transform ListContainer;
	public Transform DetailListContainer;
	public Transform FullListContainer;

	public Transform multiButtonTopMenuBarContainer_T;

	public bool ListExpanded = false;

	public ScrollMenuOptionMerchandise arenaFacilityOwner;
	public Arena_MultiButtonTopMenuBar multiButtonTopMenuBar;

	/// <summary>
	/// Replaced by a fresh adapter in _RenewAdapter, which ShouldEnterScene calls before the list
	/// is built, so this initial instance is never shown.
	/// </summary>
	ListViewAdapter adapter = new ListViewAdapter();

	#region implemented abstract members of ViewController
	public override void InfoPressed() 
	{
		PresetDialog.Show.Arena_ArenaDescription(()=>
			{

			},"DIALOG_516");
	}

	public override void Setup (View.ViewData data = null)
	{
		base.Setup (data);

		_titleName = Locale.t("MENU_43");

		multiButtonTopMenuBar = ResourcesManager.PrefabLoader.Load<Arena_MultiButtonTopMenuBar>(ResourcesManager.PrefabLoader.ID.Arena_ThreeButtonTopMenuBar_Prefab, multiButtonTopMenuBarContainer_T);

		// The three labels map to button indexes 0, 1 and 2 that TopButtonOnTapAction receives.
		multiButtonTopMenuBar.Setup(new string[]{Locale.t("LABEL_1201"),Locale.t("LABEL_1202"),Locale.t("LABEL_1203")}, TopButtonOnTapAction,new bool[]{false,false,true});
	}

	/// <summary>
	/// Index 0 opens the last season view and index 1 opens the current season view. Both forward
	/// this view's backViewIndex, so backing out of them returns where this view would have. Index
	/// 2 does nothing.
	/// </summary>
	void TopButtonOnTapAction(int buttonIndex)
	{
		switch(buttonIndex)
		{
		case(0):
			{
				AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
				View.ViewData viewData = new View.ViewData();
				viewData.backViewIndex = this.viewData.backViewIndex;
				ViewController.SwitchView(ViewIndex.ARENA_LAST_SEASON,viewData);
			}
			break;
		case(1):
			{
				AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
				View.ViewData viewData = new View.ViewData();
				viewData.backViewIndex = this.viewData.backViewIndex;
				ViewController.SwitchView(ViewIndex.ARENA_CURRENT_SEASON,viewData);
			}
			break;
		case(2):
			break;
		}
	}

	/// <summary>
	/// Static, so it is shared by every instance of this view. The scroll callback keeps it
	/// updated, but ShouldEnterScene resets it to 0 before Setup reads it, so the list always opens
	/// at the top.
	/// </summary>
	private static float _storedPosition = 0;
	public override bool ShouldEnterScene ()
	{
		Game.Config.arenaAwardViewIndex = 2;
		// Must run before listPrefab.Setup, which takes the adapter field as it stands at that
		// moment.
		_RenewAdapter();

		listPrefab = ListPrefab.Create(ListContainer, (position)=>{
			_storedPosition = position;
		});
		_storedPosition = 0;
		// Scroll area, canvas and drag layer use the same rectangle: y 360, width 640, height 580
		// plus the combat reward buffer.
		listPrefab.scrollAreaRect = new Rect(0,360,640,580+Common.ARENA_COMBAT_REWARD_BUFFER_Y);
		listPrefab.canvasAreaRect = new Rect(0,360,640,580+Common.ARENA_COMBAT_REWARD_BUFFER_Y);
		listPrefab.dragDetectionLayerRect = new Rect(0,360,640,580+Common.ARENA_COMBAT_REWARD_BUFFER_Y);
		Vector3 originalDragDetectLayerPos = listPrefab.dragDetectionLayer.transform.localPosition;
		listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionMerchandise_Prefab, _storedPosition, true , ScrollAlign.LEFT , vHardMode:true);
		listPrefab.RefreshScrollArea();
		// Keeps x and y and only sets z to 500.
		listPrefab.transform.localPosition = new Vector3(listPrefab.transform.localPosition.x,listPrefab.transform.localPosition.y,500);

		return base.ShouldEnterScene ();
	}

	public override void OnEnterDidFinish ()
	{
		base.OnEnterDidFinish ();

		MenuLayer.GetArenaHeader().Mode = true;
	}

	#endregion



	/// <summary>
	/// Builds a dialog with a preview of the item, a buy button, an optional multi-purchase button
	/// and a cancel button. The preview is a fresh merchandise option with icon touch turned off.
	/// The buy and multi-purchase buttons take !canBePurchased as their final argument.
	/// </summary>
	public void DisplayBuyItemDialog(Merchandise _selectedMerchandise)
	{
		ScrollMenuOptionMerchandise smo = ResourcesManager.PrefabLoader.Load<ScrollMenuOptionMerchandise>(ResourcesManager.PrefabLoader.ID.ScrollMenuOptionMerchandise_Prefab);
		smo.Init(_selectedMerchandise,false);
		smo.SetEnableIconTouch(false);

		DialogBuilder dialogBuilder = new DialogBuilder();

		dialogBuilder.SetButtonOverrideSpriteName("dialog_green_btn", "", "dialog_green_btn_hover");
		dialogBuilder.SetTitle(Locale.t("DIALOG_406"),0,0);


		dialogBuilder.AddSubView(smo.gameObject);


		dialogBuilder.SetMessage(_selectedMerchandise.merchandiseDialogMessage,0,0);
		// Checks run in order: points first, then the inventory that matches the reward type.
		// Example: price 300 with 250 reward points shows the insufficient coin dialog even if the
		// card inventory is also full. UserPurchaseMerchandise is reached only when every check
		// passes.
		dialogBuilder.AddButton(Locale.t("LABEL_1037"), () =>
			{
				//Hide the menu first
				smo.OnExitDidFinish();

				Debug.Log("Combat points: " + ArenaManager.GetInstance().arenaUser.rewardPoint);

				//Check if user can afford this merchandise
				if( ArenaManager.GetInstance().arenaUser.rewardPoint < _selectedMerchandise.price )
				{
					DisplayInsufficientCoinDialog();
				}

				else if( _selectedMerchandise.merchandiseType == RewardType.CARD
					&& Game.runtimeData.user.inventory.isFull )
				{
					DisplayInsufficientInventorySpace();
				}

				else if( (_selectedMerchandise.merchandiseType == RewardType.RUNE_CUSTOM 
						|| _selectedMerchandise.merchandiseType == RewardType.RUNE_INVENTORY ) 
					&& Game.runtimeData.user.runesInventory.isFull )
				{
					DisplayInsufficientInventorySpace();
				}

				else if( _selectedMerchandise.merchandiseType == RewardType.RUNE_ESSENCE 
					&& Game.runtimeData.user.runesEssenceInventory.isFull )
				{
					DisplayInsufficientInventorySpace();
				}

				else
				{
					UserPurchaseMerchandise(_selectedMerchandise);
				}
			}, false, true, 500, false, 0, !_selectedMerchandise.canBePurchased);

		//If this merchandise can be multi-purchased
		if(_selectedMerchandise.canMultiplePurchase)
		{
			//If this merchandise has any remaining stock
			if( _selectedMerchandise.remaining > 1  || _selectedMerchandise.total == -1)
			{
				//Show multi-purchase button, unless this is a luckydraw
				if(_selectedMerchandise.merchandiseType != RewardType.MIXED_LUCKYDRAW)
				{				
					//Create a copy of the selectedMerchandise so the lambda can use it
					Merchandise selectedMultiMerchandise = _selectedMerchandise;

					if(selectedMultiMerchandise.total == -1)
					{
						// For unlimited stock, remaining is set to the global buy limit before the
						// merchandise is passed to the multi-purchase view.
						selectedMultiMerchandise.remaining = Game.runtimeData.maxMerchandiseBuyLimit;
					}

					dialogBuilder.AddButton(Locale.t("LABEL_1038"), () =>
						{
							// Only the card inventory is checked here before switching to the
							// multi-purchase view. ShopMode is set to 1, and the back index is the
							// arena menu.
							if( selectedMultiMerchandise.merchandiseType == RewardType.CARD 
								&& Game.runtimeData.user.inventory.isFull )
							{
								DisplayInsufficientInventorySpace();
							}
							else
							{
								Game.runtimeData.selectedMerchandise = selectedMultiMerchandise;
								View.ViewData viewData = new View.ViewData();
								viewData.backViewIndex = ViewIndex.ARENA_MENU;
								viewData.setParamInt("ShopMode", 1);
								ViewController.SwitchView(ViewIndex.SHOP_MERCHANT_MULTI_PURCHASE, viewData);
							}
						}, false, true, 500, false, 0, !selectedMultiMerchandise.canBePurchased);
				}
			}
		}

		dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"), () =>
			{
				//Hide the menu first
				smo.OnExitDidFinish();
			}, false);

		dialogBuilder.Show();
	}

	public void DisplayBuyItemWithMonstersDialog(Merchandise _selectedMerchandise)
	{
		ScrollMenuOptionMerchandise smo = ResourcesManager.PrefabLoader.Load<ScrollMenuOptionMerchandise>(ResourcesManager.PrefabLoader.ID.ScrollMenuOptionMerchandise_Prefab);
		smo.Init(_selectedMerchandise,false);
		smo.SetEnableIconTouch(false);

		DialogBuilder dialogBuilder = new DialogBuilder();

		dialogBuilder.messagePosIndex = 1;
		dialogBuilder.overrideMaxSubView = 9999;
		dialogBuilder.linearSubViewScrollTriggerHeight  = 250;
		dialogBuilder.subviewScroll_bottom_padding = 15f;
		dialogBuilder.isSubviewScroll = true;

		dialogBuilder.SetButtonOverrideSpriteName("dialog_green_btn", "", "dialog_green_btn_hover");
		dialogBuilder.SetTitle(Locale.t("DIALOG_406"),0,0);

		dialogBuilder.AddTopSubView(smo.gameObject);

		for(int i =0 ; i < _selectedMerchandise.requireValueContent.Count;i++)
		{
			// Every entry of requireValueContent must be a Card, or this cast throws
			// InvalidCastException.
			Card selectedCard = (Card)_selectedMerchandise.requireValueContent[i]; 

			GameObject cardIcon = _GetCardIconForDialog(selectedCard);

			dialogBuilder.AddSubView(cardIcon);
		}

		dialogBuilder.SetMessage(_selectedMerchandise.merchandiseDialogMessage,0,0);
		dialogBuilder.SetSubMessage(Locale.t("DIALOG_444",new object[]{"@num",_selectedMerchandise.requireAny}),0,0);

		dialogBuilder.AddButton(Locale.t("LABEL_32"), () =>
			{

				//Check if claim cards will bring the inventory to full
				if(_selectedMerchandise.merchandiseType == RewardType.CARD
					&& Game.runtimeData.user.inventory.isFull)
				{
					DisplayInsufficientInventorySpace();
				}
				else if((_selectedMerchandise.merchandiseType == RewardType.RUNE_CUSTOM 
						|| _selectedMerchandise.merchandiseType ==RewardType.RUNE_INVENTORY)
					&& Game.runtimeData.user.runesInventory.isFull)
				{
					DisplayInsufficientInventorySpace();
				}
				else if(_selectedMerchandise.merchandiseType == RewardType.RUNE_ESSENCE 
						&& Game.runtimeData.user.runesEssenceInventory.isFull)
				{
					DisplayInsufficientInventorySpace();
				}
				else
				{
					Game.runtimeData.selectedMerchandise = _selectedMerchandise;

					View.ViewData viewData = new View.ViewData();
					viewData.backViewIndex = ViewIndex.ARENA_MENU;

					ViewController.SwitchView(ViewIndex.ARENA_COMBAT_REWARD, viewData);
				}
			}, false, true, 500, false, 0, !_selectedMerchandise.canBePurchased);

		dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"), () =>
			{
				//Hide the menu first
				smo.OnExitDidFinish();
			}, false);

		dialogBuilder.Show();
	}

	/// <summary>
	/// Returns a card icon whose bottom text shows the card's level and skill level. A long tap
	/// opens the card popup. While the popup is open, PopUpDialog is moved to z -7800, and the
	/// second callback given to PopUp puts it back at z -9500.
	/// </summary>
	GameObject _GetCardIconForDialog(Card card)
	{
		
		GridViewDataCardIcon gvdci =  ResourcesManager.PrefabLoader.Load<GridViewDataCardIcon>(ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab);
		gvdci.transform.localScale = Vector3.one;
		gvdci.Setup();


		DataCardIcon dataCardIcon = new DataCardIcon(card);

		dataCardIcon.SetInitAction((data,prefab)=>{
			List<string> bottomText = new List<string>();

			bottomText.Add(Locale.t("LABEL_1069",new object[]{"@num",data.card.level}));
			bottomText.Add(Locale.t("LABEL_1070",new object[]{"@num",data.card.skillLevel}));

			prefab.SetBotTextForMask(bottomText.ToArray());
		});

		gvdci.Init(dataCardIcon);


		// Clears the icon's own long tap handling before gvdci.onLongTap is assigned below.
		gvdci.cardIcon.CleanLongTap();
		gvdci.onLongTap = () =>
		{
			if (PopUpDialog.instance != null)
			{    
				// Only runs when a PopUpDialog instance exists; otherwise the card popup opens
				// without moving anything.
				PopUpDialog.instance.transform.localPosition = new Vector3(PopUpDialog.instance.transform.localPosition.x, PopUpDialog.instance.transform.localPosition.y, -7800f);
			}

			CardView cardView = CardViewController.PopUp(card, gvdci
				, () =>
				{
				}
			, () =>
				{
					if (PopUpDialog.instance != null)
					{
						PopUpDialog.instance.transform.localPosition = new Vector3( PopUpDialog.instance.transform.localPosition.x, PopUpDialog.instance.transform.localPosition.y, -9500f);
					}
				});
		};

		return gvdci.gameObject;

	}

	void DisplayInsufficientCoinDialog()
	{
		DialogBuilder dialogBuilder = new DialogBuilder();
		dialogBuilder.SetButtonOverrideSpriteName("dialog_green_btn", "", "dialog_green_btn_hover");
		dialogBuilder.SetTitle(Locale.t("DIALOG_375"),0,0);

		dialogBuilder.AddButton(Locale.t("LABEL_OK"), null);

		dialogBuilder.Show();
	}

	/// <summary>
	/// Passes InventoryRequire a callback that fetches the merchandise list and then reopens the
	/// combat reward view, with the arena menu as its back index. If the fetch fails, a network
	/// error dialog returns to this view's identifier.
	/// </summary>
	void DisplayInsufficientInventorySpace()
	{
		new InventoryRequire(
			()=>
			{
				ViewController.SwitchView(()=>{
					Game.GetMerchandiseList(()=>{

						View.ViewData viewData = new View.ViewData();
						viewData.backViewIndex = ViewIndex.ARENA_MENU;

						ViewController.SwitchView(ViewIndex.ARENA_COMBAT_REWARD, viewData);
					},()=>
						{
							//Display server connection error
							PresetDialog.Create.Network_Failed(()=>{
								//Move back to view that is before the shop entered
								ViewController.SwitchView(viewIdentifier);
							}).Show();
						});
				});
			});
	}

	void DisplayMerchandiseEmptyDialog()
	{
		DialogBuilder dialogBuilder = new DialogBuilder();

		dialogBuilder.SetButtonOverrideSpriteName("dialog_green_btn", "", "dialog_green_btn_hover");
		dialogBuilder.SetMessage(Locale.t("DIALOG_425"),0,0);

		dialogBuilder.AddButton(Locale.t("LABEL_BACK"), () =>
			{
				// Reopens this view itself.
				ViewController.SwitchView(viewIdentifier);
			}, false);

		dialogBuilder.Show();
	}


	/// <summary>
	/// Claims one unit of the item. merchandiseID is a string parsed with int.Parse, which throws
	/// FormatException if it is not numeric. On success, the arena merchant list is fetched again
	/// before the cutscenes start, so the view reopened afterwards shows updated stock. _OnExpired
	/// is the claim's failure path.
	/// </summary>
	void UserPurchaseMerchandise(Merchandise selectedMerchandise)
	{	
		Game.runtimeData.merchantEnterFromUserPurchase = true;

		Game.ClaimArenaMerchant(int.Parse(selectedMerchandise.merchandiseID), 1,
			()=>
			{
				ViewController.SwitchView(()=>
					{	
						//Get the new list of merchandise
						Game.GetArenaMerchantList(()=>
							{
								// Cleared before the first cutscene of the chain starts.
								ViewController.waiting = false;
								//Display purchased cut scene
								DisplayPurchanseCutScene(selectedMerchandise,0);
							},()=>
							{
								//Display server connection error
								PresetDialog.Create.Network_Failed(()=>{
									// Reopened without ViewData when the refreshed list cannot be
									// fetched.
									ViewController.SwitchView(ViewIndex.ARENA_COMBAT_REWARD);
								}).Show();
							});
					});
			},_OnExpired);
	}

	/// <summary>
	/// Shows an expiry title and message; OK reopens this view, which rebuilds the list from the
	/// current merchant data.
	/// </summary>
	void _OnExpired()
	{
		DialogBuilder dialogBuilder = new DialogBuilder();

		dialogBuilder.SetButtonOverrideSpriteName("dialog_green_btn", "", "dialog_green_btn_hover");
		dialogBuilder.SetTitle(Locale.t("DIALOG_416"),0,0);
		dialogBuilder.SetMessage(Locale.t("DIALOG_417"),0,0);

		dialogBuilder.AddButton(Locale.t("LABEL_OK"), () =>
			{
				ViewController.SwitchView(viewIdentifier);
			}, false);

		dialogBuilder.Show();
	}

	/// <summary>
	/// Plays one purchase cutscene per item, chaining through the completion callback. Example with
	/// three items: index 0 plays, then 1, then 2. When index reaches 3, the view reopens with the
	/// arena menu as its back index. Index 0 is read before any count check, so the list must hold
	/// at least one item.
	/// </summary>
	void DisplayPurchanseCutScene(Merchandise merchandise , int index)
	{
		CutsceneAnimationController.Create.Purchase(merchandise.listOfItemInThisMerchandise[index],
			()=>{
				
				//play next popup
				index ++;

				if(index < merchandise.listOfItemInThisMerchandise.Count)
				{
					DisplayPurchanseCutScene(merchandise,index);
				}
				else
				{
					View.ViewData viewData = new View.ViewData();
					viewData.backViewIndex = ViewIndex.ARENA_MENU;

					ViewController.SwitchView(viewIdentifier, viewData);
				}
			},false);

	}
	#region implemented abstract members of ListPrefab_View
	/// <summary>
	/// Taps are ignored when remaining is 0 or less, unless the item is infinite. Example:
	/// remaining 0 with isInfiniteAmount true still opens a dialog.
	/// </summary>
	public override void OnItemTapped (object data, ScrollMenuOption listOption)
	{
		Merchandise selectedMerchandise = (Merchandise)data;
		//Check if selected merchandise is out of stock
		if( selectedMerchandise.remaining <= 0 && !selectedMerchandise.isInfiniteAmount)
		{
			return;
		}

		//Check for merchandise type
		if (((Merchandise)data).requireType == 3) {

			DisplayBuyItemWithMonstersDialog (data as Merchandise);
		} else {
			DisplayBuyItemDialog (data as Merchandise);
		}
	}
	#endregion

	#region implemented abstract members of ViewController
	public override void BackPressed ()
	{
		AudioController.sfx.Play(SfxId.BACK_PRESS);

		// Falls back to the arena menu when no back view was given.
		ViewController.SwitchView(viewData.backViewIndex != ViewIndex.NONE? viewData.backViewIndex:ViewIndex.ARENA_MENU);

		base.BackPressed ();
	}
	#endregion

	protected void _RefreshList ()
	{
		// Scrolls to the top before the adapter is replaced, then refreshes the list with the new
		// data.
		listPrefab.ForceTop();
		_RenewAdapter();
		listPrefab.Refresh(adapter);
	}

	/// <summary>
	/// Builds a new adapter each time. Every merchandise entry gets its merchantType set to ARENA
	/// before it is added.
	/// </summary>
	void _RenewAdapter ()
	{
		adapter = new global::ListViewAdapter();
		foreach (var d in ArenaManager.GetInstance().arenaMerchant)
		{
			d.merchantType = Merchandise.MerchantType.ARENA;
			adapter.Add(d);	
		}
	}
}
