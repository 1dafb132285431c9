/*
 * Lets the player choose how many units of the currently selected merchandise to buy, and pays for
 * them in one of four currencies chosen by ShopMode. Setup reads the mode and the return view,
 * then replaces the shared selection state in Game.runtimeData.selectionGridView. Each tap goes
 * through the base class's OnIconTapped, which toggles a slot and then calls _MultiSelected to
 * redraw every visible item and recompute the total. RightPressed checks the balance and the
 * inventory, asks for confirmation, sends the mode's purchase request and then plays one cutscene
 * per item before returning to the mode's list view, while BackPressed returns to the same views
 * without buying.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Shop_Merchant_Multi_Purchase_View : Shop_Merchant_Selection_View
{
	/// <summary>
	/// Read once when the class is initialised, so later changes to maxMerchandiseBuyLimit are not
	/// picked up; Setup passes it to the new selection state.
	/// </summary>
	public static readonly int itemBuyLimit = Game.runtimeData.maxMerchandiseBuyLimit;
	/// <summary>
	/// marketView and subCategory are filled only when the view was opened from
	/// SHOP_MERCHANT_MENU_14_1, and SHOP mode hands them back to the menu it returns to, so that
	/// menu gets back the values it sent.
	/// </summary>
	private int marketView;
	private int subCategory;
	private ViewIndex backViewIndex;

	// To remember the last position
	static float _storedPosition = 0.0f;

	// selection
	public ShopMode shopMode;
	public enum ShopMode
	{
		SHOP,
		ARENA,
		SINGLEPLAYER_PVE,
		BUDO_BATTLE
	}
	public tk2dSpriteCollectionData arenaSCD;
	public tk2dSpriteCollectionData singleplayer_pveSCD;

	// state
	public int totalCost = 0;

	public tk2dSprite icon;
	public TextContent sellPrice_TC;

	public override void SetStoredPosition(float i) {
		_storedPosition = i;
	}

	public override float GetStoredPosition() {
		return _storedPosition;
	}

	protected override bool _ShowFilter() {
		return false;
	}

	public override void Setup (View.ViewData data = null)
	{
		// The mode comes from the caller's "ShopMode" int parameter; of the four modes, only ARENA
		// changes the view type here.
		shopMode = (ShopMode)data.paramInt("ShopMode");
		switch (shopMode)
		{
		case ShopMode.ARENA:
			viewType = View.ViewType.ARENA;
			break;
		}

		if (data != null && data.backViewIndex == ViewIndex.SHOP_MERCHANT_MENU_14_1) {
			marketView = data.paramObject<int>("marketView");
			subCategory = data.paramObject<int>("subCategory");
		}

		// A back index of EMPTY_VIEW or the default 0 falls back to the world map, so the SHOP
		// return paths in BackPressed and after a purchase always have a target view.
		if (data.backViewIndex == ViewIndex.EMPTY_VIEW || (int)data.backViewIndex == 0) {
			backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;
		} else {
			backViewIndex = data.backViewIndex;
		}

		base.Setup (data);
		_titleName = Locale.t ("LABEL_1038");
		_rightBtnName = Locale.t ("LABEL_OK");
		_scrollAreaRect = new Rect(15, 260, 625, 490);

		// Reset so that a reused view does not show the previous visit's total before
		// _UpdateInformation runs.
		totalCost = 0;

		// SHOP keeps the icon's current sprite; the other modes swap in their currency sprite, and
		// only ARENA and BUDO_BATTLE also rescale it.
		switch (shopMode)
		{
		case ShopMode.ARENA:
			icon.Collection = arenaSCD;
			icon.SetSprite("pvp_coins");
			icon.scale = Vector3.one / 4;
			break;

		case ShopMode.SINGLEPLAYER_PVE:
			icon.Collection = singleplayer_pveSCD;
			icon.SetSprite("KILL_MONSTER_GAIN_SCORE");
			break;

		case ShopMode.BUDO_BATTLE:
			icon.Collection = singleplayer_pveSCD;
			icon.SetSprite("BUDO_REWARD_TICKET");
			icon.scale = Vector3.one * 0.5f;
			break;
		}

		// Replaces the shared selection state with a new SelectionGridView built from
		// itemBuyLimit, so selections from an earlier visit do not carry over.
		Game.runtimeData.selectionGridView = new SelectionGridView(true, Shop_Merchant_Multi_Purchase_View.itemBuyLimit);
	}

	public override bool ShouldEnterScene ()
	{
		// Sets the total and the right-button state before the base class enters the scene.
		_UpdateInformation ();

		// The callbacks are stored and may run when no grid is set, hence the null checks.
		ViewController.SetOnLockScroll(() => { if (gridPrefab != null) { gridPrefab.SetScrollLock(true); }});
		ViewController.SetOnUnlockScroll(() => { if (gridPrefab != null) { gridPrefab.SetScrollLock(false); }});

		// Only the two score-based modes get a balance display in the title bar; SHOP and ARENA
		// show none here.
		switch (shopMode)
		{
		case ShopMode.SINGLEPLAYER_PVE:
			_titleSize = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>(
				ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab
				, titleBar.transform, new Vector3(-250, -85, -30));
			_titleSize.Setup(
				SinglePlayerPVEController.getInstance().totalSinglePlayerPVEScore.ToString(),
				"KILL_MONSTER_GAIN_SCORE",
				false);
			break;

		case ShopMode.BUDO_BATTLE:
			_titleSize = ResourcesManager.PrefabLoader.Load<MenuTitleBarSize>(
				ResourcesManager.PrefabLoader.ID.MenuTitleBarSize_Prefab
				, titleBar.transform, new Vector3(-250, -85, -30));
			_titleSize.Setup(
				BudoBattleManager.GetInstance().totalBudoPVEScore.ToString(),
				"BUDO_REWARD_TICKET",
				false);
			_titleSize.sprite.scale = Vector3.one * 0.5f;
			break;
		}

		return base.ShouldEnterScene ();
	}

	/// <summary>
	/// Builds one icon per remaining unit, numbered from 1; for example, remaining 3 gives icons 1,
	/// 2 and 3. Numbering starts at 1 because selection slots holding 0 or less count as empty.
	/// </summary>
	protected override List<DataCardIcon> _CreateDataCardList ()
	{
		var dataCardIconList = new List<DataCardIcon> ();
		for (var i = 0; i < Game.runtimeData.selectedMerchandise.remaining; i++) {
			dataCardIconList.Add (new DataCardIcon (Game.runtimeData.selectedMerchandise, i + 1));
		}

		return dataCardIconList;
	}

	public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab) {
		base.OnItemInit (data, prefab);
		_InitItemState (data, prefab);
	}

	/// <summary>
	/// Puts an item into one of three states: selected (marker shown, dimmed, order number on top),
	/// unselected while every slot is full (transparent and not tappable), or plain and tappable.
	/// </summary>
	void _InitItemState(DataCardIcon data, GridViewDataCardIcon prefab) {
        prefab.enable = true;
        prefab.canSelect = true;

        if (Game.runtimeData.selectionGridView.selectedIds.Contains(data.merchandiseIndex)) {
			prefab.addOn.midText_TC.gameObject.SetActive(false);
			prefab.addOn.selected_GO.SetActive(true);
			prefab.addOn.topText_TC.gameObject.SetActive(true);
			// The number is the item's slot position plus one, so after selecting icon 5 and then
			// icon 2, icon 2 shows "2".
			prefab.addOn.topText_TC.Text = string.Format("{0}", Common.GetIndexOf (Game.runtimeData.selectionGridView.selectedIds, data.merchandiseIndex)+1);
			prefab.Dim(true);
			prefab.canSelect = true;
		} else if (Game.runtimeData.selectionGridView.isSelectedAll) {
			prefab.addOn.selected_GO.SetActive(false);
			prefab.addOn.topText_TC.gameObject.SetActive(false);
			prefab.Dim(false);
			prefab.Transparent(true);
			prefab.canSelect = false;
		} else {
			prefab.addOn.midText_TC.gameObject.SetActive(false);
			prefab.addOn.selected_GO.SetActive(false);
			prefab.addOn.topText_TC.gameObject.SetActive(false);
            prefab.Dim(false);
            prefab.Transparent(false);
            prefab.canSelect = true;
        }
	}

	/// <summary>
	/// Called after every tap. All visible items are redrawn, not just the tapped one, because one
	/// tap can fill the last slot and disable the rest, or shift the order numbers of other items.
	/// </summary>
	protected override void _MultiSelected (DataCardIcon data, GridViewDataCardIcon prefab)
	{
		var availableItems = gridPrefab.GetAvailableItems ();
		foreach (var kvp in availableItems) {
			var _data = (DataCardIcon)kvp.Key;
			var _prefab = (GridViewDataCardIcon)kvp.Value;
			_InitItemState (_data, _prefab);
		}

		_UpdateInformation ();
	}

	public override float OnEnter ()
	{
		// Starts blocked; _UpdateInformation unblocks the button once at least one slot is filled.
		menuBtn_R.IsBlocked = true;
		return base.OnEnter ();
	}

	/// <summary>
	/// Every filled slot (id greater than 0) adds one unit price: three filled slots at price 50
	/// give a totalCost of 150.
	/// </summary>
	private void _UpdateInformation()
	{
		var selectedQty = 0;
		var price = 0;
		for (var i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i++) {
			if (Game.runtimeData.selectionGridView.selectedIds [i] > 0) {
				selectedQty++;
				price += Game.runtimeData.selectedMerchandise.price;
			}
		}

		totalCost = price;
		sellPrice_TC.Text = Common.number(totalCost);


		if (selectedQty > 0)
		{
            menuBtn_R.IsBlocked = false;
        }
        else
        {
            menuBtn_R.IsBlocked = true;
        }
	}

	/// <summary>
	/// All taps are handled through _MultiSelected, so nothing is needed here.
	/// </summary>
	protected override void _SingleSelected (DataCardIcon data, GridViewDataCardIcon prefab)
	{

	}

	/// <summary>
	/// Each mode reloads its list from the server and switches view only in the success callback;
	/// on a network failure, a dialog leads to a fallback view instead.
	/// </summary>
	public override void BackPressed ()
	{
		AudioController.sfx.Play (TOS.SfxId.BACK_PRESS);

		switch (shopMode)
		{
		case ShopMode.SHOP:
			{
				ViewController.SwitchView (() => {
					Game.GetMerchandiseList(() => {
						// The stored tab values are written into this view's own viewData before
						// it is passed to backViewIndex.
						viewData.setParamObject("marketView", marketView);
						viewData.setParamObject("subCategory", subCategory);
						viewData.setParamObject("haveRightButton", false);
                        ViewController.SwitchView(backViewIndex, viewData);
					}, () => {
						PresetDialog.Create.Network_Failed(() => {
							var viewData = new View.ViewData();
							viewData.backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;
							ViewController.SwitchView(ViewIndex.SHOP_PURCHASEMERCHANT_MENU, viewData);
						}).Show();
					});
				});

				break;
			}

		case ShopMode.ARENA:
			{
				Game.GetArenaMerchantList(() => {
					var viewData = new View.ViewData();
					viewData.backViewIndex = ViewIndex.ARENA_MENU;
					ViewController.SwitchView(ViewIndex.ARENA_COMBAT_REWARD, viewData);
				}, () => {
					PresetDialog.Create.Network_Failed(() => {
						var viewData = new View.ViewData();
						viewData.backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;
						ViewController.SwitchView(ViewIndex.ARENA_MENU, viewData);
					}).Show();
				});

				break;
			}

		case ShopMode.SINGLEPLAYER_PVE:
			{
				Game.GetSinglePlayerPVERewardList(() => {
					var viewData = new View.ViewData();
					viewData.backViewIndex = ViewIndex.SINGLE_PLAYER_PVE_MAIN;
					ViewController.SwitchView(ViewIndex.SINGLE_PLAYER_PVE_REWARD_LIST, viewData);
				}, () => {
					// SINGLEPLAYER_PVE takes a third callback, which hides open dialogs and offers
					// a daily update through Core.DailyUpdate(true).
					DialogBuilder.Hide();

					var db = new DialogBuilder();
					db.SetMessage(Locale.t("DIALOG_490"));
					db.AddButton(Locale.t("DIALOG_491"), () => Core.DailyUpdate(true), false, true);
					db.Show();
				}, () => {
					PresetDialog.Create.Network_Failed(() => {
						var viewData = new View.ViewData();
						viewData.backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;
						ViewController.SwitchView(ViewIndex.SINGLE_PLAYER_PVE_MAIN, viewData);
					}).Show();
				});

				break;
			}

		case ShopMode.BUDO_BATTLE:
			{
				// BUDO_BATTLE edits and reuses this view's viewData rather than building a new
				// one.
				Game.GetBudoRewardList(() => { 
					viewData.backViewIndex = ViewIndex.BUDO_BATTLE_MAIN;
					ViewController.SwitchView(ViewIndex.BUDO_BATTLE_REWARD_LIST, viewData); 
				}, () => {
					PresetDialog.Create.Network_Failed(() => {
						viewData.backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;
						ViewController.SwitchView(ViewIndex.BUDO_BATTLE_MAIN, viewData);
					}).Show();
				});

				break;
			}
		}

		base.BackPressed ();
	}

	private void DisplayInsufficientCoinDialog() { 
		var db = new DialogBuilder();
		db.SetTitle(Locale.t("LABEL_349")); // Insufficient coins
		db.AddButton(Locale.t("LABEL_OK"), () => { }, false, true);
		db.Show();
	}

	private void DisplayInsufficientCombatPointDialog() { 
		var db = new DialogBuilder();
		db.SetTitle(Locale.t("DIALOG_375")); // Insufficient combat point.
		db.AddButton(Locale.t("LABEL_OK"), null, false, true);
		db.Show();
	}

	private void DisplayInsufficientSinglePlayerPVEPointDialog() { 
		var db = new DialogBuilder();
		db.SetTitle(Locale.t("DIALOG_493")); // Insufficient slay score.
		db.AddButton(Locale.t("LABEL_OK"), null, false, true);
		db.Show();
	}

	private void DisplayInsufficientBudoBattlePointDialog()
	{
		var db = new DialogBuilder();
		db.SetTitle(Locale.t("DIALOG_493")); // Insufficient slay score.
		db.AddButton(Locale.t("LABEL_OK"), null, false, true);
		db.Show();
	}

	/// <summary>
	/// Once the inventory prompt completes, this view is reopened with its current viewData.
	/// </summary>
	private void DisplayInsufficientInventorySpace() {

		new InventoryRequire(() => {
			ViewController.SwitchView(viewIdentifier, viewData);
		});

	}

	/// <summary>
	/// Checks run in order: the balance for the mode, then inventory space for cards, then
	/// confirmation. Any failed check shows its dialog and returns without buying.
	/// </summary>
	public override void RightPressed ()
	{
		switch (shopMode)
		{
		case ShopMode.SHOP:
		{
				if (Game.runtimeData.user.coin < totalCost) 
				{
					DisplayInsufficientCoinDialog();
					return;
				}

				break;
		}

		case ShopMode.ARENA:
		{
			if(ArenaManager.GetInstance().arenaUser.rewardPoint<totalCost)
			{
				DisplayInsufficientCombatPointDialog();
				return;
			}
				break;
		}

		case ShopMode.SINGLEPLAYER_PVE:
		{
			if (SinglePlayerPVEController.getInstance().totalSinglePlayerPVEScore < totalCost)
			{
				DisplayInsufficientSinglePlayerPVEPointDialog();
				return;
			}
				break;
		}

		case ShopMode.BUDO_BATTLE:
		{
			if (BudoBattleManager.GetInstance().budoInfo.data.score < totalCost)
			{
				DisplayInsufficientBudoBattlePointDialog();
				return;
			}
				break;
		}
		}

		// Only CARD merchandise needs free inventory space.
		if (Game.runtimeData.selectedMerchandise.merchandiseType == TOS.RewardType.CARD && Game.runtimeData.user.inventory.isFull) 
		{
			DisplayInsufficientInventorySpace ();
			return;
		}

		var db = new DialogBuilder ();
		// Counted again from the slots rather than derived from totalCost, and captured by the OK
		// callback below.
		var selectedCount = Game.runtimeData.selectionGridView.selectedIds.Where (id => id > 0).ToList ().Count;
		switch (Game.runtimeData.selectedMerchandise.merchandiseType)
		{
		case TOS.RewardType.CARD:
			// The title quantity is units per purchase times units chosen; for example, 3 selected
			// of a 2-card bundle reads 6.
			db.SetTitle (Locale.t ("DIALOG_1013", "@num", selectedCount * Game.runtimeData.selectedMerchandise.quantity));
			break;
		case TOS.RewardType.STORY_ITEM:
			db.SetTitle (Locale.t ("DIALOG_1014", "@num", selectedCount * Game.runtimeData.selectedMerchandise.quantity));
			break;
		default:
			db.SetTitle (Locale.t ("DIALOG_406"));
			break;
		}
		// The OK handler sends selectedCount with the mode's purchase call. On success it reloads
		// the list and starts the cutscene chain; on expiry it shows _OnExpired.
		db.AddButton (Locale.t ("LABEL_OK"), () => {
			switch (shopMode) {
			case ShopMode.SHOP: {
					Game.runtimeData.merchantEnterFromUserPurchase = true;
					Game.PurchaseMerchandise (Game.runtimeData.selectedMerchandise.merchandiseID, (cardCompensated, cardIds) => {
						ViewController.SwitchView(() => 
							Game.GetMerchandiseList (() => {
								ViewController.waiting = false;
								// Starts the cutscenes at item 0; DisplayPurchanseCutScene steps
								// through the rest.
								DisplayPurchanseCutScene (Game.runtimeData.selectedMerchandise, 0, selectedCount);
							},() => {
								PresetDialog.Create.Network_Failed(() => { 
									ViewController.SwitchView(ViewIndex.SHOP_PURCHASEMERCHANT_MENU, null, null);
								}).Show();
							} ));
					}, () => {
						_OnExpired ();
					}, null, selectedCount);
					break;
				}

			case ShopMode.ARENA: {
					Game.ClaimArenaMerchant (int.Parse (Game.runtimeData.selectedMerchandise.merchandiseID), selectedCount,
						() => {
							ViewController.SwitchView(() =>
								Game.GetMerchandiseList(() => {
									ViewController.waiting = false;
									DisplayPurchanseCutScene(Game.runtimeData.selectedMerchandise, 0, selectedCount);
								}, () =>
								{
									PresetDialog.Create.Network_Failed(() =>
									{
										ViewController.SwitchView(ViewIndex.ARENA_MENU, null, null);
									}).Show();
								})
							);
						}, () => {
							_OnExpired();
						});
					break;
				}

			case ShopMode.SINGLEPLAYER_PVE:
			{
				Game.runtimeData.singlePlayerPVEEnterFromUserPurchase = true;
				Game.PurchaseSinglePlayerPVEReward((SinglePlayerPVERewardItem)Game.runtimeData.selectedMerchandise,
					() =>
					{
						ViewController.SwitchView(() =>
							Game.GetSinglePlayerPVERewardList(() => {
								ViewController.waiting = false;
								DisplayPurchanseCutScene(Game.runtimeData.selectedMerchandise, 0, selectedCount);
							}, () => {
								DialogBuilder.Hide();

								var dialog = new DialogBuilder();
								dialog.SetMessage(Locale.t("DIALOG_490"));
								dialog.AddButton(Locale.t("DIALOG_491"), () => Core.DailyUpdate(true), false, true);
								dialog.Show();
							}, () =>
							{
								PresetDialog.Create.Network_Failed(() =>
								{
									ViewController.SwitchView(ViewIndex.SINGLE_PLAYER_PVE_MAIN, null, null);
								}).Show();
							})
						);
					}, () =>
					{
						DialogBuilder.Hide();

						var dialog = new DialogBuilder();
						dialog.SetMessage(Locale.t("DIALOG_490"));
						dialog.AddButton(Locale.t("DIALOG_491"), () => Core.DailyUpdate(true), false, true);
						dialog.Show();
					}, null, selectedCount);
				break;
			}

			case ShopMode.BUDO_BATTLE:
				{
					Game.ClaimBudoReward((BudoRewardItem)Game.runtimeData.selectedMerchandise, Game.runtimeData.selectedMerchandise.merchandiseID, 
						() => {
							ViewController.SwitchView(() => 
								Game.GetBudoRewardList(() => {
									ViewController.waiting = false;
									DisplayPurchanseCutScene(Game.runtimeData.selectedMerchandise, 0, selectedCount);
								}, () => {
									PresetDialog.Create.Network_Failed(() => {
										ViewController.SwitchView(ViewIndex.BUDO_BATTLE_MAIN, null, null);
									}).Show();
								}));
						}, 
						() => {
							_OnExpired();
						},
						selectedCount);
					break;
				}
			}
			// Runs after the switch for every mode, not only SHOP.
			Game.runtimeData.merchantEnterFromUserPurchase = true;

		}, false, true);
		db.AddButton (Locale.t ("LABEL_CANCEL"), null, false, true);
		db.Show ();

		// Tints the confirmation message with the red beat material when the popup has a message
		// text.
		if (PopUpDialog.instance.message_TM != null) {
			PopUpDialog.instance.message_TM.GetComponent<TextContent> ().SetSharedMaterial(PresetAnimation.redBeatText_M);
		}
	}

	/// <summary>
	/// Plays one cutscene per item in the merchandise, chaining through the completion callback:
	/// with two items it plays index 0, then index 1, then navigates. index must lie inside
	/// listOfItemInThisMerchandise on each call.
	/// </summary>
	private void DisplayPurchanseCutScene(Merchandise merchandise, int index, int selectedQuantity) {

		CutsceneAnimationController.Create.MultiPurchase(merchandise.listOfItemInThisMerchandise[index], 
			() => {
				index = index + 1;
				if (index < merchandise.listOfItemInThisMerchandise.Count) {
					DisplayPurchanseCutScene(merchandise, index, selectedQuantity);
				} else {
					// After the last cutscene, goes to the same views BackPressed uses for each
					// mode, except that a SHOP network failure reopens the purchase menu with no
					// view data.
					switch (shopMode)
					{
					case ShopMode.SHOP:
						{
							ViewController.SwitchView(() => {
								Game.GetMerchandiseList(() => {
									viewData.setParamObject("marketView", marketView);
									viewData.setParamObject("subCategory", subCategory);
									viewData.setParamObject("haveRightButton", false);
                                    ViewController.SwitchView(backViewIndex, viewData);
								}, () => {
									PresetDialog.Create.Network_Failed(() => {
										ViewController.SwitchView(ViewIndex.SHOP_PURCHASEMERCHANT_MENU, null, null);
									}).Show();
								});
							});
							break;
						}

					case ShopMode.ARENA:
						{
							Game.GetArenaMerchantList(() => {
								var viewData = new View.ViewData();
								viewData.backViewIndex = ViewIndex.ARENA_MENU;
								ViewController.SwitchView(ViewIndex.ARENA_COMBAT_REWARD, viewData);
							}, () => {
								PresetDialog.Create.Network_Failed(() => {
									var viewData = new View.ViewData();
									viewData.backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;
									ViewController.SwitchView(ViewIndex.ARENA_MENU, viewData);
								}).Show();
							});
							break;
						}

					case ShopMode.SINGLEPLAYER_PVE:
						{
							Game.GetSinglePlayerPVERewardList(() => {
								var viewData = new View.ViewData();
								viewData.backViewIndex = ViewIndex.SINGLE_PLAYER_PVE_MAIN;
								ViewController.SwitchView(ViewIndex.SINGLE_PLAYER_PVE_REWARD_LIST, viewData);
							}, () => {
								DialogBuilder.Hide();

								var db = new DialogBuilder();
								db.SetMessage(Locale.t("DIALOG_490"));
								db.AddButton(Locale.t("DIALOG_491"), () => Core.DailyUpdate(true), false, true);
								db.Show();
							}, () => {
								PresetDialog.Create.Network_Failed(() => {
									var viewData = new View.ViewData();
									viewData.backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;
									ViewController.SwitchView(ViewIndex.SINGLE_PLAYER_PVE_MAIN, viewData);
								}).Show();
							});

							break;
						}

					case ShopMode.BUDO_BATTLE: 
						{
							Game.GetBudoRewardList(() => { 
								viewData.backViewIndex = ViewIndex.BUDO_BATTLE_MAIN;
								ViewController.SwitchView(ViewIndex.BUDO_BATTLE_REWARD_LIST, viewData); 
							}, () => {
								PresetDialog.Create.Network_Failed(() => {
									viewData.backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;
									ViewController.SwitchView(ViewIndex.BUDO_BATTLE_MAIN, viewData);
								}).Show();
							});

							break;
						}

					}
				}
			}, selectedQuantity);
	}

	/// <summary>
	/// Reopens this view with no view data once the player confirms.
	/// </summary>
	private void _OnExpired() {
		var db = new DialogBuilder ();
		db.SetTitle (Locale.t ("DIALOG_416"));		// Offer Expired
		db.SetMessage (Locale.t ("DIALOG_417"));	// The offer has already been expired
		db.AddButton (Locale.t ("LABEL_OK"), () => {
			ViewController.SwitchView(viewIdentifier, null, null);
		}, false, true);
		db.Show ();
	}
}
