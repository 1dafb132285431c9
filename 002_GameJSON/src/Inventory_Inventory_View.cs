/*
 * Shows the player's card inventory as a grid and handles every action started from it. The base
 * grid calls CreateDataCardList to build the icons and OnItemInit to decorate each one. A tap on a
 * card opens PopUpOverlay, which builds the options menu for upgrade, evolution, refine, soul
 * charge, bookmark, sticky flag and sharing; most options store the chosen card in
 * Game.runtimeData and then switch views. The sort type lives in shared runtime data, so it
 * survives leaving the screen. OnEnter registers for card-change notifications and OnExit
 * unregisters, with the extra right button sliding in and out between those two calls.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ResourcesManager;
using GameJSON;

public class Inventory_Inventory_View : Inventory_BaseGrid_View, OBDEZA.IMNotificationObserver
{

    /// <summary>
    /// Static, so every instance of this view shares it and the grid scroll position outlasts the
    /// view object being rebuilt.
    /// </summary>
    private static float _storedPosition = 0.0f;

	/// <summary>
	/// Sort types offered on this screen, in the same order as the menu built by
	/// _CreateSortingOptions. The first entry is the fallback used by the _sortType getter.
	/// </summary>
	private List<SortType> _availableSortType = new List<SortType>() {
		SortType.NEW_GET,
		SortType.FAVOUR,

		SortType.ATTRIBUTE,
		SortType.HP,
		SortType.ATTACK,
		SortType.RECOVER,
		SortType.RACE,
		SortType.CANREFINE,
		SortType.CANEVOLVE
	};

	private SortType _sortType
	{
		get
		{
			// The stored value is shared with other screens through runtimeData. If another screen
			// stored a type missing from this list, for example SIZE, the getter falls back to
			// NEW_GET.
			SortType sortType = (SortType)Game.runtimeData.currentSortingType.inventory;
			return _availableSortType.Contains (sortType) ? sortType : _availableSortType [0];
		}
		set
		{
			// Writes to shared runtime data rather than a field, so the choice is still in effect
			// the next time this screen opens.
			Game.runtimeData.currentSortingType.inventory = (int)value;
		}
	}

    public MenuButton_Prefab extraRightBtn;

	private List<DataCardIcon> dataCardIcon;

    /// <summary>
    /// Overrides the base grid's storage so the position is kept in the static field above.
    /// </summary>
    public override void SetStoredPosition(float i)
    {
        _storedPosition = i;
    }

    public override float GetStoredPosition()
    {
        return _storedPosition;
    }

    protected override bool _ShowFilter() {
        return true;      
    }

    /// <summary>
    /// Passed to the top switch bar in WillEnter as its tap handler. It opens the ingredient list
    /// tab with empty view data.
    /// </summary>
    public void TopButtonOnTapAction()
    {
        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
        View.ViewData viewData = new View.ViewData();
        ViewController.SwitchView(ViewIndex.INVENTORY_TAB_INGREDIENT_LIST, viewData);
    }

	public override void Setup (View.ViewData data = null)
	{
		// base.Setup runs first, then the title and button labels are assigned.
		base.Setup (data);

		_titleName = Locale.t ("MENU_230");

		_rightBtnName = Locale.t ("LABEL_494");
		_leftBtnName = Locale.t ("LABEL_703");

		// Clears evolve and supreme-evolve targets left over from an earlier visit, so the evolve
		// screen cannot start from a stale card.
		Game.runtimeData.monsterEvolveTarget = null;
        Game.runtimeData.monsterSupremeEvolveBase = null;

        _UpdateDataPanel ();
	}

    public TextContent soulTitle_TC;
	public TextContent soulCount_TC;

    private GameObject soul_go;                                   
    public GameObject soul_GO;
    public GameObject soulNone_GO;
    /// <summary>
    /// Shows either the soul panel or the "none" panel, never both. At exactly zero souls, only
    /// soulNone_GO is active.
    /// </summary>
    void _UpdateDataPanel()
    {
          
            soulTitle_TC.Text = Locale.t("LABEL_421");
            soulCount_TC.Text = Locale.t("LABEL_422", "@soul", Game.runtimeData.user.soul.ToString());
        soul_GO.SetActive(Game.runtimeData.user.soul > 0);
        soulNone_GO.SetActive(Game.runtimeData.user.soul <= 0);


    }

	public override void RightPressed()
	{
		ViewController.SwitchView (ViewIndex.INVENTORY_SELL);
	}

	public override void LeftPressed()
	{
		ViewController.SwitchView (ViewIndex.RUNES_TAB_LIST);
	}

	/// <summary>
	/// The icon list is built in three parts: one icon per card after sorting and filtering, then
	/// empty slots, then an optional ADD slot for buying capacity.
	/// </summary>
	public override List<DataCardIcon> CreateDataCardList ()
	{
		this.dataCardIcon = new List<DataCardIcon> ();
		// Refreshes the sort button label each time the list is rebuilt, so it matches the current
		// _sortType.
		titleBar.SetButtonTitle (Common.GetSortingTypeName (this._sortType));
        // Sorts the shared inventory in place before the filtered view is read on the next line.
        Game.SortInventory(_sortType, SortCardsFor.INVENTORY, false, -1);



        foreach (Card data in Game.GetFilteredInventory())        
        {
            // Marks each card so its icon draws the bookmark and sticky indicators.
            data.showBookmark = true;
			data.showSticky = true;
            dataCardIcon.Add(new DataCardIcon(data));
        }

		// Empty slots and the ADD slot appear only in the plain, unfiltered view. Evolve and
		// refine sorts and any active filter show real cards only.
		if (_sortType != SortType.CANEVOLVE 
			&& _sortType != SortType.CANUPGRADE 
			&& _sortType != SortType.CANREFINE
			&& !InventoryFilter.IsFiltering())
		{
			// Blanks, nested with add button if applicable
			int numberOfBlanks = Game.runtimeData.user.inventory.maxCapacity - Game.runtimeData.user.inventory.currentCapacity;
			for (int i = 0; i < numberOfBlanks; i++) {
				dataCardIcon.Add (new DataCardIcon (DataCardIcon.Type.NONE, 0, null));
			}

            //Extension Bottom
			if (Game.runtimeData.user.inventory.maxCapacity < Core.Config.MAX_INVENTORY_CAPACITY && !Game.tutorialMode)
				dataCardIcon.Add (new DataCardIcon (DataCardIcon.Type.ADD, 0, null));
		}

		return dataCardIcon;

	}

	/// <summary>
	/// Called once per grid cell. Only real inventory cards get decoration; NONE and ADD slots pass
	/// through untouched.
	/// </summary>
	public override void OnItemInit (DataCardIcon data, GridViewDataCardIcon prefab)
	{
		// bot text
		if (data.type == DataCardIcon.Type.INVENTORY_CARD)
		{
			prefab.addOn.BotText_TC.gameObject.SetActive(true);

			// The bottom label follows the sort: stat sorts show that stat, and the other sorts
			// show the card's level.
			switch (_sortType)
			{
				case SortType.NEW_GET:
				case SortType.ATTRIBUTE:
				case SortType.FAVOUR:
				case SortType.CANUPGRADE:
				case SortType.CANEVOLVE:
				case SortType.RACE:
				case SortType.CANREFINE:
					prefab.SetBotText (GridViewDataCardIcon.BotTextType.LEVEL);
					break;

				case SortType.HP:
					prefab.SetBotText (GridViewDataCardIcon.BotTextType.HP);
					break;

				case SortType.ATTACK:
					prefab.SetBotText (GridViewDataCardIcon.BotTextType.ATTACK);
					break;

				case SortType.RECOVER:
					prefab.SetBotText (GridViewDataCardIcon.BotTextType.RECOVER);
					break;

				case SortType.SIZE:
					prefab.SetBotText (GridViewDataCardIcon.BotTextType.SIZE);
					break;

				case SortType.RARITY:
					prefab.SetBotText (GridViewDataCardIcon.BotTextType.RARITY);
					break;
			}

			// Only one middle label is shown, with priority helper, then guild helper, then
			// in-deck. Otherwise the label is hidden so a recycled cell drops its old text.
			if (data.card.isHelper)
			{
				prefab.addOn.midText_TC.gameObject.SetActive(true);
				prefab.addOn.midText_TC.SetColorText (Locale.t ("LABEL_150"), new Color (1, 1, 0, 1));
			}
			else if (data.card.isGuildHelper)
			{
				prefab.addOn.midText_TC.gameObject.SetActive(true);
				prefab.addOn.midText_TC.SetColorText (Locale.t ("LABEL_840"), new Color (1, 1, 0, 1));
			}
			else if (data.card.inDeck)
			{
				prefab.addOn.midText_TC.gameObject.SetActive(true);
				prefab.addOn.midText_TC.SetColorText (Locale.t ("LABEL_83"), new Color (1, 1, 0, 1));
			}
			else
			{
				prefab.addOn.midText_TC.gameObject.SetActive(false);
			}

			// In the CANEVOLVE sort, cards not ready to evolve are dimmed. Outside this sort,
			// transparency is left unchanged here.
			if (_sortType == SortType.CANEVOLVE)
			{
				// check for readyForEvolution
				if (data.card.readyForEvolution == false)
				{
					prefab.Transparent (true);
				}
				else
				{
					prefab.Transparent (false);
				}
			}

			// Race is shown when sorting by race or when a race filter is active.
			if (_sortType == SortType.RACE || InventoryFilter.IsFilteringRace())
			{
				prefab.ShowRace (true);
			}
		}
	}

	/// <summary>
	/// Empty NONE slots have no case, so tapping them does nothing.
	/// </summary>
	public override void OnIconTapped (DataCardIcon data, GridViewDataCardIcon prefab)
	{
		switch (data.type)
		{
		case DataCardIcon.Type.INVENTORY_CARD:
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			PopUpOverlay (data.card, prefab); 
			break;
		case DataCardIcon.Type.ADD:
            _ExtendBox ();
			break;
		}
	}

    /// <summary>
    /// Opens the capacity purchase dialog, or a "maximum reached" dialog once the cap is hit. The
    /// capacity check repeats here because the ADD slot can still be tapped after capacity changes.
    /// </summary>
    private void _ExtendBox()
    {
        AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);

        if (Game.runtimeData.user.inventory.maxCapacity < Core.Config.MAX_INVENTORY_CAPACITY)
        {
            // The dialog's callback receives the amount chosen by the player. The purchase runs
            // inside SwitchView's action overload.
            PresetDialog.Create.Shop_Extend_Box_Confrim(MenuIcon.Create(MenuIcon.IconType.EXTEND_BOX).gameObject, (int number) =>
                {

                    ViewController.SwitchView(() =>
                    {


                        // On success, the expansion cutscene plays and then this view reloads.
                        // waiting is cleared right after the cutscene starts. On failure, the
                        // diamond-purchase prompt appears and this view reloads once it closes.
                        Game.ExtendBox(number, () =>
                        {
                            CutsceneAnimationController.Create.InventoryExpand(number, () =>
                            {
                                ViewController.SwitchView(viewIdentifier);
                            });
                            ViewController.waiting = false;
                        }, () =>
                        {
                            new DiamondRequire(() =>
                            {
                                ViewController.SwitchView(viewIdentifier);
                            });
                        });

                    });


                }).Show();
        }
        else
        {
            PresetDialog.Create.Shop_Extend_Maximum(() =>
            {

            }).Show();
        }


    }

	/// <summary>
	/// Starts the switch to the world map before base.BackPressed runs.
	/// </summary>
	public override void BackPressed()
	{
		AudioController.sfx.Play (TOS.SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
        base.BackPressed();
         
	}

	/// <summary>
	/// Flips title and icon between the add and remove states. It runs after the flag changes and
	/// once when the overlay is first built.
	/// </summary>
	private void UpdateBookmarkButton(LittleButton button, Card card)
	{
		button.title = card.bookmark ? Locale.t ("LABEL_102") : Locale.t ("LABEL_26");
		button.iconSprite.SetSprite (card.bookmark ? "eo_bookmarkRemove" : "eo_bookmarkAdd");
	}

	private void UpdateStickyButton(LittleButton button, Card card)
	{
		button.title = card.sticky ? Locale.t ("LABEL_857") : Locale.t ("LABEL_856");
		button.iconSprite.SetSprite (card.sticky ? "remove_sticky_flag" : "sticky_add_icon_flag");
	}

	/// <summary>
	/// The option list is built in display order: view, upgrade, one evolve kind, supreme evolve,
	/// config swap, awakening. Each option is added only if the card qualifies. The bookmark,
	/// sticky and share buttons and the soul charge and refine callbacks are then passed to
	/// CardOptions_View.Prompt.
	/// </summary>
	public void PopUpOverlay (Card card, GridViewDataCardIcon prefab)
	{
		// card options
		List<CardOptions_View.Option> _tmp = new List<CardOptions_View.Option> ();

		// view
		_tmp.Add (new CardOptions_View.Option (Locale.t ("MENU_40"), () =>
		{
			CardViewController.PopUp (card, CardOptions_View.cardIcon, () => {});
		}));

		// upgrade
		if (card.readyForUpgrade)
		{
			string upgradeBonus = string.Empty;
			// Adds an "EXP UP" tag to the upgrade option when the card's series has an active
			// upgrade bonus.
			if (Game.runtimeData.upgradeBonus.CheckUpgradeBonusByID(card.seriesId))
			{
				upgradeBonus = "EXP UP";
			}
			_tmp.Add (new CardOptions_View.Option (Locale.t ("MENU_19"), upgradeBonus, () =>
			{
				// Stores the card in shared runtime data and resets selected materials before
				// switching, because the upgrade screen reads both from there.
				Game.runtimeData.monsterUpgradeTarget = card;
				Game.ResetMonsterUpgradeChildren ();
				ViewController.SwitchView (ViewIndex.INVENTORY_UPGRADE);

			}, true));
		}

		// evolution
		if (card.availableForEvolve && card.isSupremeEvolvable == false)
		{
			if (card.AvailableForApexEvolve)
			{
				_tmp.Add(new CardOptions_View.Option(Locale.t("LABEL_1705"), () =>
				{
					Game.runtimeData.monsterEvolveTarget = card;
					Game.ResetMonsterUpgradeChildren();
					ViewController.SwitchView(ViewIndex.INVENTORY_EVOLVE);
				}, "red", true));
			}
			else
			{
				_tmp.Add(new CardOptions_View.Option(Locale.t(card.isUltimateEvolvable ? "MENU_123" : "MENU_15"), () =>

							{
								if (card.isUltimateEvolvable)
								{
									// Ultimate evolution is blocked while the rune or rune essence
									// inventory is full. InventoryRequire then returns to the
									// inventory tab, and the evolve target is never set.
									if (Game.runtimeData.user.runesInventory.isFull || Game.runtimeData.user.runesEssenceInventory.isFull)
									{
										new InventoryRequire(() =>
										{
											ViewController.SwitchView(ViewIndex.INVENTORY_TAB_LIST);
										});
										return;
									}
								}

								Game.runtimeData.monsterEvolveTarget = card;
								Game.ResetMonsterUpgradeChildren();
								ViewController.SwitchView(ViewIndex.INVENTORY_EVOLVE);
							},
								card.replacementID,
								card.isUltimateEvolvable && card.replacementID != 0 ? Game.runtimeData.user.ingredientsInventory.ingredients[card.replacementID].Quantity : 0, true));
			}




		}
		if (card.availableForSupremeEvolve && card.isSupremeEvolvable)
		{
			_tmp.Add (new CardOptions_View.Option (Locale.t ("MENU_173"), () =>
			{
				// Uses the same full-inventory guard as ultimate evolution. On success it sets
				// monsterSupremeEvolveBase, not monsterEvolveTarget, before opening the evolve
				// screen.
				if (Game.runtimeData.user.runesInventory.isFull || Game.runtimeData.user.runesEssenceInventory.isFull)
				{
					new InventoryRequire(() =>
					{
						ViewController.SwitchView (ViewIndex.INVENTORY_TAB_LIST);
					});
				}
				else
				{
					Game.runtimeData.monsterSupremeEvolveBase = card;
					Game.ResetMonsterUpgradeChildren ();
					ViewController.SwitchView (ViewIndex.INVENTORY_EVOLVE);
				}
			},
			card.replacementID,
			card.replacementID != 0 ? Game.runtimeData.user.ingredientsInventory.ingredients [card.replacementID].Quantity : 0,
			true));
		}

		if (card.availableForSwappingSupremeEvolveConfig)
		{
			_tmp.Add (new CardOptions_View.Option (Locale.t ("MENU_174"), () =>
			{
				DialogBuilder db = new DialogBuilder ();
				db.SetTitle (Locale.t ("MENU_174"));
				// The switching subview is set up with the card before it is added to the dialog.
				SupremeEvolveMonsterSwitchingDialogSubview setup = PrefabLoader.Load<SupremeEvolveMonsterSwitchingDialogSubview>(PrefabLoader.ID.SupremeEvolveMonsterSwitchingDialogSubview_Prefab);
				setup.Setup(card);
				db.AddSubView (setup.gameObject);
				db.AddButton(Locale.t("LABEL_OK"), () => 
				{
					PresetDialog.Create.Network_Loading(null).Show();
					// Swaps to the first entry of supremeEvolveSwitch. On success it closes any
					// titled popup, saves the card id under SUPREME_EVOLVE_SWAPPING_CARD_ID, and
					// reloads this view so OnEnterDidFinish can highlight that card.
					Game.SupremeEvolveSwitch(card.cardId, card.supremeEvolveSwitch[0], () =>
					{
						if (PopUpDialog.instance != null && PopUpDialog.instance.title != null)
						{
							PopUpDialog.instance.Hide();
						}
						fgf.setParamInt(SUPREME_EVOLVE_SWAPPING_CARD_ID, card.cardId);
						ViewController.SwitchView (viewIdentifier, null, fgf);
					}, () => {});
				});
				db.AddButton(Locale.t("LABEL_CANCEL"));
				db.Show ();
			},
			true));
		}

		if (card.isDualMaxAndRefineLv4() && card.hasAwakeningLevel)
		{
			_tmp.Add(new CardOptions_View.Option(Locale.t("LABEL_1332"), () =>
			{
				if (card.awakeningAvailable)
				{
					Floor f;
					// The awakening floor comes from the card's last soul skill. If the floor id
					// is not in the database, f stays null and the "not available" dialog is
					// shown.
					Game.database.floors.TryGetValue(card.GetSoulSkillPropertyByIndex(card.SoulSkillCount() - 1).AwakenFloorId(), out f);
					if (f != null && f.stage.zone.isAvailable)
					{
						if (f != null)
						{
							// Sets zone, stage and story before switching, so the floor view opens
							// on the awakening floor. The flag passed with it asks that view to
							// show its info dialog.
							Game.SetCurrentZone(f.stage.zone.zoneId);
							Game.SetCurrentStage(f.stage);
							Game.SetCurrentStory(f.stage.storyId);
							View.ViewData _data = new View.ViewData();
							_data.setParamInt("AwakeningShowInfoDialog", 1);
							ViewController.SwitchView(ViewIndex.WORLDMAP_FLOOR, _data);
						}
					}
					else
					{
						// not available
						DialogBuilder db = new DialogBuilder(Locale.t("LABEL_1343"));
						db.Show();
					}
				}
				else
				{
					// not available
					DialogBuilder db = new DialogBuilder();
					db.SetTitle(Locale.t("LABEL_1333"));
					db.AddButton(Locale.t("LABEL_OK"));
					db.Show();
				}
			}, "red", true));
		}

		// share
		SocialSharing shareFB = new SocialSharing (ChatManager.MessageType.SHARE_CARD, card);
		// Buttons are declared null first so their tap lambdas can refer to them. The guild chat
		// button stays null when that share is not available.
		LittleButton bookmark_Btn = null;
		LittleButton sticky_Btn = null;
		LittleButton shareFB_Btn = null;
		LittleButton shareGuildChatRoom_Btn = null;

		// bookmark

		bookmark_Btn = PrefabLoader.Load<LittleButton> (PrefabLoader.ID.LittleButton_Prefab);
		// Title starts empty and is filled by the UpdateBookmarkButton call just before Prompt.
		bookmark_Btn.Setup(string.Empty, "eo_bookmarkAdd", true);
		bookmark_Btn.onTap = () =>
		{
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			// Toggles the flag, then updates the overlay icon, this button and the grid together,
			// so all three show the new state.
			card.ChangeBookmarkFlag ();
			CardOptions_View.UpdateCardIcon (card);
			UpdateBookmarkButton (bookmark_Btn, card);
			this._RefreshList ();
		};

		// sticky

		sticky_Btn = PrefabLoader.Load<LittleButton> (PrefabLoader.ID.LittleButton_Prefab);
		sticky_Btn.Setup(Locale.t(card.sticky ? "LABEL_857" : "LABEL_856"), card.sticky ? "remove_sticky_flag" : "sticky_add_icon_flag", true);
		// make it wider for longer text
		sticky_Btn.SetButtonSize(new Vector2(130, 40), LittleButton.ShorttButtonTitleLocalPosX);
		sticky_Btn.onTap = () =>
		{
			AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
			card.ChangeStickyFlag();
			CardOptions_View.UpdateCardIcon(card);
			UpdateStickyButton(sticky_Btn, card);
			this._RefreshList();
		};

		// Share Facebook

		shareFB_Btn = PrefabLoader.Load<LittleButton> (PrefabLoader.ID.LittleButton_Prefab);
		shareFB_Btn.Setup(Locale.t ("LABEL_418"), "eo_shareFB", true);
		shareFB_Btn.SetButtonSize (new Vector2 (110, 40), 70);

		// The Facebook button is always shown. When sharing is unavailable it is darkened and its
		// collider disabled, so it does nothing on tap.
		if (shareFB.CanShareFacebook)
		{
			shareFB_Btn.onTap = () =>
			{
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				// The overlay is dismissed before sharing. The share callback reopens PopUpOverlay
				// for the same card when it finishes.
				CardOptions_View.Dismiss ();
				shareFB.Share (SocialSharing.Platform.FACEBOOK, () => PopUpOverlay(card, prefab));
			};                    
		}
		else
		{
			shareFB_Btn.SetDarken (true);
			shareFB_Btn.gameObject.GetComponent<Collider>().enabled = false;

		}

		// Share Guild_ChatRoom

		if (shareFB.CanShareGuildChatRoom)
		{
			shareGuildChatRoom_Btn = PrefabLoader.Load<LittleButton> (PrefabLoader.ID.LittleButton_Prefab);
			shareGuildChatRoom_Btn.Setup(Locale.t("LABEL_437"), "eo_shareIRC", true);
			shareGuildChatRoom_Btn.SetButtonSize (new Vector2 (110, 40), 70);
			shareGuildChatRoom_Btn.onTap = () =>
			{
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
				CardOptions_View.Dismiss ();

				DialogBuilder db = new DialogBuilder ();
				db.SetTitle (Locale.t ("LABEL_352"), 0.0f, 0.0f);
				db.SetMessage (Locale.t ("LABEL_379"), 0.0f, 0.0f);
				db.AddButton (Locale.t ("LABEL_OK"), () =>
					{
						shareFB.Share (SocialSharing.Platform.GUILD_CHAT_ROOM, () => PopUpOverlay (card, prefab));
					}, false, true);

				db.AddButton (Locale.t ("LABEL_CANCEL"), () =>
					{
						PopUpOverlay (card, prefab);
					}, false, true);
				db.Show ();
			};
		}

		UpdateBookmarkButton (bookmark_Btn, card);

		CardOptions_View.ExtraOption extraOption = new CardOptions_View.ExtraOption(bookmark_Btn, sticky_Btn, shareFB_Btn, shareGuildChatRoom_Btn);

		// The first callback handles soul charge and the second handles refine; both receive the
		// card chosen for this overlay.
		CardOptions_View.Prompt (null, card, _tmp, extraOption, 
			(info) => 
			{
				// After confirmation, waiting is set to true and stays true until the charge
				// result has been applied.
				PresetDialog.Show.Card_Charge_Soul(card, CardIcon.Create(card).gameObject, () =>
				{
					ViewController.waiting = true;

					Game.ChargeMonster(card, () =>
                    {
                        ViewController.waiting = true;
						
						this._RefreshList();
                        this._UpdateDataPanel();
                        this._UpdateTopRightColumnUIDisplay();

                        // Reads the card again from inventory by id after the charge, so the
                        // refine panel shows the new soul, capacity and charge values instead of
                        // the overlay's original copy.
                        Card updatedCard = Game.runtimeData.user.inventory.GetCard(card.cardId);
                        Overlay_CardOptions_Refine.SoulInformation updatedSoulInfo = new Overlay_CardOptions_Refine.SoulInformation()
                        {
                            soul = updatedCard.soul, 
                            soulCapacity = updatedCard.soulCapacity, 
                            soulGoingToCharge = updatedCard.soulGoingToCharge
                        };
						CardOptions_View.UpdateRefinePanel(info, updatedSoulInfo);

                        ViewController.waiting = false;
                    });
						
				}, () => 
				{
					//do nothing 
				});
			}, 
			() =>//Refine ******************************* 
			{
				// Confirm runs the refine request inside SwitchView. The result is passed to
				// _EnterRefineFloor, and the card is stored as nextRefineCard. Cancel reopens this
				// overlay.
				PresetDialog.Show.Card_Refine(card, CardIcon.Create(card).gameObject, () =>
				{
					ViewController.SwitchView(() =>
						{
					         Game.RefineMonster(card, (data) => {
					             Game.runtimeData.nextRefineCard = card;
					
					             this._EnterRefineFloor(data);
					         });
						});
				}, () => 
				{
					PopUpOverlay(card, prefab);
				});
			});
	}

	/// <summary>
	/// Shows each card as a disabled icon in a confirm dialog. OK sells all of them in one call.
	/// </summary>
	private void _SellCard(List<Card> cards)
	{
		DialogBuilder db = new DialogBuilder ();
		db.SetTitle (Locale.t ("DIALOG_9"));

		cards.ForEach ((card) => 
		{
			CardIcon cardIcon = CardIcon.Create(card);
			cardIcon.enable = false;

			db.AddSubView (cardIcon.gameObject);
		});

		db.AddButton (Locale.t ("LABEL_OK"), () =>
		{
			ViewController.SwitchView (() =>
			{
				// The draw token count is saved before the sale so the gain can be measured
				// afterwards. Example: 3 before and 5 after plays the token cutscene for 2, then
				// reloads this view. With no gain it reloads directly.
				int tokenBefore = Game.runtimeData.user.drawToken;
				Game.SellCards(cards.ToArray(), () =>
				{
					AudioController.sfx.Play(TOS.SfxId.SOLD);
					if (Game.runtimeData.user.drawToken - tokenBefore > 0)
					{
						CutsceneAnimationController.Create.GetLuckyDrawToken(Game.runtimeData.user.drawToken - tokenBefore, () =>
						{
							ViewController.SwitchView (viewIdentifier);
						});
					}
					else
					{
						ViewController.SwitchView (viewIdentifier);
					}
				});
			});
		}, false, true);
		db.AddButton (Locale.t ("LABEL_CANCEL"), null, false, true);
		db.Show ();
	}

	protected override List<SortingOptions.Option> _CreateSortingOptions ()
	{
        // One entry per sort type, in the same order as _availableSortType. RACE passes an extra
        // 30f to its option.
        List<SortingOptions.Option> tmpL = new List<SortingOptions.Option>() {

    	new SortingOptions.Option (Common.GetSortingTypeName(SortType.NEW_GET), delegate () 
		{
			this._ChangeSorting(SortType.NEW_GET);
		}),new SortingOptions.Option (Common.GetSortingTypeName(SortType.FAVOUR), delegate () 
		{
			this._ChangeSorting(SortType.FAVOUR);
		}),
		new SortingOptions.Option (Common.GetSortingTypeName(SortType.ATTRIBUTE), delegate () 
		{
			this._ChangeSorting(SortType.ATTRIBUTE);
		}),new SortingOptions.Option (Common.GetSortingTypeName(SortType.HP), delegate () 
		{
			this._ChangeSorting(SortType.HP);
		}),new SortingOptions.Option (Common.GetSortingTypeName(SortType.ATTACK), delegate () 
		{
			this._ChangeSorting(SortType.ATTACK);
		}),new SortingOptions.Option (Common.GetSortingTypeName(SortType.RECOVER), delegate () 
		{
			this._ChangeSorting(SortType.RECOVER);
		}),
        new SortingOptions.Option (Common.GetSortingTypeName(SortType.RACE), delegate () 
        {
            this._ChangeSorting(SortType.RACE);
        }, 30f),
        
		new SortingOptions.Option (Common.GetSortingTypeName(SortType.CANREFINE), () => 
		{
		    // CANREFINE and CANEVOLVE scroll the grid to the top before re-sorting, since these
		    // sorts drop the empty slots and change the list length.
		    this.gridPrefab.ForceTop();
			this._ChangeSorting(SortType.CANREFINE);
		}),new SortingOptions.Option (Common.GetSortingTypeName(SortType.CANEVOLVE), () => 
		{
			this.gridPrefab.ForceTop();
			this._ChangeSorting(SortType.CANEVOLVE);
		})
        };

        return tmpL;
	}

	private void _ChangeSorting(SortType sortType)
	{
        // Stores the choice in shared runtime data before the refresh, so the list is rebuilt with
        // the new sort.
        _sortType = sortType;
		_RefreshList ();
	}

	public override float OnEnter ()
	{
		titleBar.SetButtonTitle (Common.GetSortingTypeName (this._sortType));
		// Registers for CardListDidModify; OnExit unregisters it. HandleNotification runs only
		// while the view is entered.
		OBDEZA.MNotificationController.Instance ().RegisterObserver (this, OBDEZA.MNotificationIndex.CardListDidModify);
		if (!Game.tutorialMode)
		{
			// Slides the extra button from 0 to 1, which is x 645 to x 390. The button exists only
			// when WillEnter created it outside tutorial mode.
			_ExtraRightBtnAnimation(0f, 0f, 1f);
		}
        return base.OnEnter ();
	}

	public override void WillEnter() {
        if (!Game.tutorialMode)
        {
            // The extra button is created here, before OnEnter runs its slide-in animation.
            ExtraRightBtn();
        }
        _UpdateTopRightColumnUIDisplay();

		if (!Game.tutorialMode)
		{
			// The switch bar, its tap handler and a fresh non-multi-select selection state are set
			// up only outside the tutorial.
			multiButtonTopMenuBar = PrefabLoader.Load<Inventory_SwitchButton>(PrefabLoader.ID.Inventory_SwitchButton_Prefab, multiButtonTopMenuBarContainer_T);
			multiButtonTopMenuBar.Setup(TopButtonOnTapAction, new bool[] { true, false }, false);
			Game.runtimeData.selectionGridView = new SelectionGridView(false, 0, false, null, null);
		}
		base.WillEnter ();
        // Adds one row of padding and forces a grid refresh, after base.WillEnter has run.
        this.gridPrefab.paddingRow++;
        this.gridPrefab.Refresh(true);
	}

	public override void OnEnterDidFinish ()
	{
		if (Game.tutorialMode)
		{
			this.SetupTutorial ();
		}

		if (Game.runeTutorialMode)
		{
			this.SetupRuneTutorial ();
		}

		// rune tutorial start
		if (Game.Config.runeTutorialPlayed == false && Game.runtimeData.user.level >= 10)
		{
			Game.Config.runeTutorialPlayed = true;
			DialogBuilder db = new DialogBuilder ();
			db.SetMessage(Locale.t("DIALOG_394"));

			db.AddButton(Locale.t("LABEL_OK"), () =>
			{
				RuneTutorialController.StartTutorial();
				ViewController.SwitchView (ViewIndex.RUNES_TAB_LIST);
			}, false, true);
			db.AddButton(Locale.t("LABEL_CANCEL"), null, false, true);
			db.Show ();
		}

		// A nonzero id means this entry follows a supreme evolve config swap; 0 means there is
		// nothing to highlight.
		int tmp = fgf.paramInt (SUPREME_EVOLVE_SWAPPING_CARD_ID);
		if (tmp != 0)
		{
			ShowSupremeEvolveSwitchedCard (tmp);
		}
		
		base.OnEnterDidFinish ();
	}

	/// <summary>
	/// Plays the highlight effect on the first grid icon whose card id matches, then stops. Empty
	/// slots fail the null checks and are skipped.
	/// </summary>
	private void ShowSupremeEvolveSwitchedCard(int cardID)
	{
		List<GridOption> tmpGrid = gridPrefab.GetItems();
		foreach(GridOption cur in tmpGrid)
		{
			GridViewDataCardIcon cardPrefab = cur as GridViewDataCardIcon;
			if ( cardPrefab != null
				&& cardPrefab.cardIcon != null
				&& cardPrefab.cardIcon.card.cardId == cardID)
			{
				cardPrefab.cardIcon.PlayBackgroundGrow ();
				break;
			}
		}
	}

	/// <summary>
	/// Key for the view parameter that carries the swapped card id from the swap callback to
	/// OnEnterDidFinish.
	/// </summary>
	public static string SUPREME_EVOLVE_SWAPPING_CARD_ID = "Inventory_Inventory_View.SUPREME_EVOLVE_SWAPPING_CARD_ID";

	public override float OnExit ()
	{
		OBDEZA.MNotificationController.Instance ().UnregisterObserver (this);
		// Slides the extra button back from 1 to 0, returning it to x 645.
		_ExtraRightBtnAnimation(0f, 1f, 0f);
		return base.OnExit ();
	}

	/// <summary>
	/// Each tutorial step places a touch mask and an arrow at offsets chosen by Common.RATIO.
	/// Unlisted ratios use the default case.
	/// </summary>
	public override void SetupTutorial ()
	{
		switch (TutorialController.currentStep)
		{
		case TutorialController.Step.PHASE3_INVENTORY:
			
			// The owl and the title dialog appear first. The arrow is created only after OK, once
			// the owl is removed.
			Owl.Create (false);

			DialogBuilder db = new DialogBuilder ();
			db.SetTitle (Locale.t ("TUTORIAL_47", "@name", Game.runtimeData.user.helperCard.name));
			db.AddButton (Locale.t ("LABEL_OK"), () =>
			{
				Owl.instance.Kill ();
				switch (Common.RATIO)
				{
					case "19.5:9":
						Arrow.instance = Arrow.Create (MenuLayer.dialogLayer_T.position + new Vector3 (40, -280, -200), Arrow.direction.UP);
						break;
					case "19:9":
					case "18.5:9":
						Arrow.instance = Arrow.Create (MenuLayer.dialogLayer_T.position + new Vector3 (45, -295, -200), Arrow.direction.UP);
						break;
					case "2:1":
						Arrow.instance = Arrow.Create (MenuLayer.dialogLayer_T.position + new Vector3 (50f, -300, -200), Arrow.direction.UP);
						break;
					case "16:10":
						Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3 (55, -389, -200), Arrow.direction.UP);
						break;
					case "17:9":
						Arrow.instance = Arrow.Create (MenuLayer.dialogLayer_T.position + new Vector3 (50, -330, -200), Arrow.direction.UP);
						break;
					default:
						Arrow.instance = Arrow.Create (MenuLayer.dialogLayer_T.position + new Vector3 (75, -360, -200), Arrow.direction.UP);
						break;
				}
				
				Arrow.instance.PlayAnimation ();
			}, false, true);
			// The mask is created after the dialog is shown. Its rectangle depends on the screen
			// ratio, and it is removed by the onSwitchingView handler below.
			db.Show (true);
			switch (Common.RATIO)
			{
				case "19.5:9":
					Common.CreateGameMenuMask(new Rect(0f, 190f, 100f, 100f), true);
					break;
				case "19:9":
				case "18.5:9":
					Common.CreateGameMenuMask(new Rect(10f, 215f, 100f, 100f), true);
					break;
				case "4:3":
					Common.CreateGameMenuMask(new Rect(10f, 320f, 100f, 100f), true);
					break;
				case "2:1":
					Common.CreateGameMenuMask(new Rect(15f, 220f, 100f, 100f), true);
				break;
				case "16:9":
					Common.CreateGameMenuMask(new Rect(15f, 260f, 100f, 130f), true);
				break;
				case "17:9":
					Common.CreateGameMenuMask(new Rect(15f, 260f, 100f, 130f), true);
					break;
				default:
					Common.CreateGameMenuMask(new Rect(25f, 260f, 100f, 100f), true);
				break;
			}
			// Cleanup when the view changes: removes the mask, clears waiting, and destroys the
			// arrow if it exists.
			onSwitchingView += () =>
			{
				MenuLayer.KillTutorMask ();
				ViewController.waiting = false;
				if (Arrow.instance != null)
				{
					Arrow.instance.Kill ();
				}
			};

			TutorialController.Continue ();
			break;

		case TutorialController.Step.PHASE3_EVOLVE:
			// The evolve step uses one fixed mask rectangle. Only the arrow offset differs between
			// 16:9 and the default.
			Common.CreateGameMenuMask(new Rect(25f, 260f, 100f, 100f), true);
			switch (Common.RATIO)
			{
				case "16:9":
					Arrow.instance = Arrow.Create (MenuLayer.dialogLayer_T.position + new Vector3 (60, -360, -200), Arrow.direction.UP);
					break;
				
				default:
					Arrow.instance = Arrow.Create (MenuLayer.dialogLayer_T.position + new Vector3 (75, -360, -200), Arrow.direction.UP);
					break;
			}
			
			Arrow.instance.PlayAnimation ();
			break;
		}
	}

	public void SetupRuneTutorial()
	{

	}

	/// <summary>
	/// Prepares a refine battle from the server data: override floor and team, and set a pre-floor
	/// script. Then shows a floor confirmation dialog. Both outcomes of the dialog undo or use
	/// these overrides.
	/// </summary>
	private void _EnterRefineFloor(CardRefine.Data data)
	{
		Game.SetOverrideStageFloor (data.refineEvolveData.stageId, data.refineEvolveData.floorId);
		Game.SetOverrideTeam (new Team (data.team));

		Game.runtimeData.preEnterFloorScript = data.refineEvolveData.floorStartScript;

		ScrollMenuOptionFloor floorPrefab = PrefabLoader.Load<ScrollMenuOptionFloor>(ResourcesManager.PrefabLoader.ID.ScrollMenuOptionFloor_Prefab);
		floorPrefab.transform.position = Vector3.zero;
		// The floor prefab is built from currentFloor, which the override set on the first line is
		// meant to point at.
		floorPrefab.Init (Game.runtimeData.currentFloor);
		floorPrefab.status = ScrollMenuOptionFloor.Status.NONE;

        View.ViewData _viewData = new View.ViewData();
        _viewData.setParamInt("isRefine", 1);

		PresetDialog.Create.Scroll_Menu_Item (floorPrefab.gameObject, Locale.t ("LABEL_435"), Locale.t ("LABEL_436"),
			() =>
			{
				// If any inventory is full, the overrides are reset before InventoryRequire runs,
				// so the refine setup does not remain set when the floor is never entered.
				if (Game.runtimeData.user.inventory.isAnyOneFull)
				{
					Game.ResetFloorEnterData ();
					Game.ResetOverrideTeam ();
					new InventoryRequire(() =>
					{
						Game.NetworkCompleted ();
						ViewController.SwitchView (ViewIndex.INVENTORY_TAB_LIST);
					});
				}
				else
				{
                    // Marks this entry as a refine floor, not a mission floor, and passes
                    // isRefine=1 along with this view as the return target.
                    Game.runtimeData.isEnteringMissionFloor = false;
                    Game.runtimeData.isEnteringRefineFloor = true;
                    Flow.EnterFloor(Game.runtimeData.currentFloor, viewIdentifier, _viewData);
				}
			},
			() =>
			{
				// Cancel clears every override set above, including the script, then reloads this
				// view.
				Game.ResetFloorEnterData ();
				Game.ResetOverrideTeam ();
				Game.runtimeData.preEnterFloorScript = string.Empty;
				ViewController.SwitchView (viewIdentifier);
			});
	}

    /// <summary>
    /// The second argument is cast directly to int, so it must be a boxed int. Every grid icon
    /// showing that card reloads; the loop does not stop at the first match.
    /// </summary>
    public void HandleNotification(OBDEZA.MNotificationIndex notificationID, object cardId, object userInfo)
    {
        if (notificationID == OBDEZA.MNotificationIndex.CardListDidModify)
        {
            int targetCardId = (int)cardId;

            // Update bookmarks locally
            List<GridOption> tmpGrid = gridPrefab.GetItems();
            foreach (GridOption cur in tmpGrid)
            {
                GridViewDataCardIcon cardPrefab = cur as GridViewDataCardIcon;
                if (cardPrefab != null
                    && cardPrefab.cardIcon != null
                    && cardPrefab.cardIcon.card.cardId == targetCardId)
                {
                    cardPrefab.ReloadCardIcon(true);
                }
            }   
        }
    }

    void _UpdateTopRightColumnUIDisplay()
    {
        // The title bar and soul icon are created once and reused; later calls only refresh the
        // values.
        if (_titleSize2 == null)
        {
            _titleSize2 = PrefabLoader.Load<MenuTitleBarSize2Col>(PrefabLoader.ID.MenuTitleBarSize2Col_Prefab, this.titleBar.transform, new Vector3(-440f, -83f, -29f));
        }

        if (soul_go == null)
        {
            soul_go = Instantiate(Resources.Load("Prefabs/" + PrefabLoader.ID.SoulIcon_Prefab.ToString())) as GameObject;
        }

        // The capacity text is "current/max", for example "185/200".
        _titleSize2.Setup (Game.runtimeData.user.soul.ToString(),
			Game.runtimeData.user.inventory.currentCapacity + "/" + Game.runtimeData.user.inventory.maxCapacity ,
			soul_go, "box", false);
    }

    /// <summary>
    /// Clones the right menu button and places it 100 units above. The title's child objects are
    /// stripped so only its own text remains.
    /// </summary>
    public void ExtraRightBtn()
    {
        extraRightBtn = Instantiate(menuBtn_R);
        extraRightBtn.transform.SetParent(menuBtn_R.transform.parent);

        // GetComponentsInChildren includes the title's own transform at index 0, so the loop
        // destroys only entries from index 1 onward.
        Transform[] btn_T = extraRightBtn.title_TC.transform.GetComponentsInChildren<Transform>();
        extraRightBtn.title_TC.transform.DetachChildren();

        if (btn_T.Length>1)
        {
            for (int i = 1; i < btn_T.Length; i++)
            {
                Destroy(btn_T[i].gameObject);
            }

        }
        
        extraRightBtn.SetUp(Locale.t("LABEL_1711"), false, true);


        extraRightBtn.transform.localPosition = menuBtn_R.transform.localPosition + new Vector3(0, 100, 0);
        extraRightBtn.transform.localScale = Vector3.one;
        extraRightBtn.onTap = () =>
        {
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
            View.ViewData viewData = new View.ViewData();
            // The back index is set so the ingredient conversion screen returns here.
            viewData.backViewIndex = viewIdentifier;
            ViewController.SwitchView(ViewIndex.INVENTORY_CONVERT_INGREDIENT, viewData);
        };

        if (Game.tutorialMode)
        {
            extraRightBtn.IsBlocked = true;
        }

    }

    /// <summary>
    /// Tweens a value from 'from' to 'to' over 0.25 s after 'delay' and maps it to x = 645 - 255 *
    /// v. For example, v = 0.5 gives x 517.5. Returns early when the button was never created.
    /// </summary>
    void _ExtraRightBtnAnimation(float delay, float from, float to, System.Action onComplete = null)
    {
        if (extraRightBtn == null)
        {
            return;
        }
        float _v = 0f;
        iTween.ValueTo(extraRightBtn.gameObject, iTween.Hash(
    "delay", delay
    , "from", from
    , "to", to
    , "time", 0.25f
    , "easetype", iTween.EaseType.easeInSine
    , "oncomplete", new System.Action<object>((object newVal) =>
    {
        if (onComplete != null)
        {
            onComplete();
        }
    })
    , "onupdate", new System.Action<object>((object newVal) =>
    {
        _v = (float)newVal;
        extraRightBtn.transform.localPosition = new Vector3(645f - 255f * _v, extraRightBtn.transform.localPosition.y, extraRightBtn.transform.localPosition.z);
    })
));
    }

}
