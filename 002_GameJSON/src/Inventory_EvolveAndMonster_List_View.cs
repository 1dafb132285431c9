/*
 * Shows the ingredient inventory as a grid split into titled sections, one per run of equal
 * ingredient type, with top buttons to the sell-ingredient view and the rune list and a back
 * action to the world map. Setup clears the evolve caches in runtime data. OnEnter registers this
 * view for the ingredient update notification and OnExit unregisters it; while registered,
 * HandleNotification reloads the grid icons whose card id matches the posted id. The scroll
 * position lives in a static field, so every instance of this view reads and writes the same
 * value.
 */
using System;
using System.Collections.Generic;

public class Inventory_EvolveAndMonster_List_View : Inventory_Ingredient_BaseGrid_View, OBDEZA.IMNotificationObserver
{
	#region implemented abstract members of Inventory_Ingredient_BaseGrid_View

	protected override bool TopButtonBarLeftStatus
	{
		get	{ return false; }
	}

	protected override bool TopButtonBarRightStatus
	{
		get { return true; }
	}

	/// <summary>
	/// Writes the static field, so the position outlives this instance and a newly created view of
	/// this type starts where the last one stopped.
	/// </summary>
	public override void SetStoredPosition(float i)
	{
		_storedPosition = i;
	}
	public override float GetStoredPosition()
	{
		return _storedPosition;
	}


	protected override bool _ShowFilter(){ return false; }
	protected override void TopButtonOnTapAction()
	{
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		View.ViewData d = new View.ViewData();
		ViewController.SwitchView(ViewIndex.INVENTORY_TAB_LIST, d);
	}

	public override void Setup (View.ViewData data = null)
	{
		base.Setup(data);

		_titleName = Locale.t ("MENU_231");

		_rightBtnName = Locale.t ("LABEL_494");
		_leftBtnName = Locale.t ("LABEL_703");

		// clear cache
		Game.runtimeData.monsterEvolveTarget = null;
		Game.runtimeData.monsterSupremeEvolveBase = null;
	}

	public override void RightPressed ()
	{
		ViewController.SwitchView(ViewIndex.INVENTORY_SELL_INGREDIENT);
	}

	public override void LeftPressed ()
	{
		ViewController.SwitchView(ViewIndex.RUNES_TAB_LIST);
	}

	/// <summary>
	/// The inventory is sorted before it is filtered so that equal types sit next to each other,
	/// and a new title section starts whenever the type changes. For types A, A, B in that order
	/// the result is two sections, A with two icons and B with one; an order of A, B, A would give
	/// A two separate sections. Each new section is also added to the adapter.
	/// </summary>
	public override List<GridPrefabWithTitle_Title> CreateGridPrefabWithTitleList ()
	{
		List<GridPrefabWithTitle_Title> list = new List<GridPrefabWithTitle_Title>();

		Game.SortIngreditentInventory();
		Monster.IngredientType lastType = Monster.IngredientType.NONE;
		GridPrefabWithTitle_Title curGridViewTitle = null;
		List<Ingredient> filteredIngrditenlist = Game.GetFilteredIngredientInventory();
		foreach (Ingredient ingredient in filteredIngrditenlist)
		{
			// The null check makes the first ingredient open a section even when its type equals
			// the NONE starting value.
			if (lastType != ingredient.IngredientType
			    || curGridViewTitle == null)
			{
				curGridViewTitle = ResourcesManager.PrefabLoader.Load<GridPrefabWithTitle_Title>(ResourcesManager.PrefabLoader.ID.GridPrefabWithTitle_Title);
				curGridViewTitle.DataCardIcons = new List<DataCardIcon>();

				lastType = ingredient.IngredientType;
				curGridViewTitle.Title = Common.IngredientType2Name(lastType);

				list.Add(curGridViewTitle as GridPrefabWithTitle_Title);
				adapter.Add(curGridViewTitle as GridOption, string.Empty, -1);
			}
			curGridViewTitle.DataCardIcons.Add(new DataCardIcon(ingredient));
		}
		return list;
	}

	public override void OnItemInit (DataCardIcon data, GridViewDataCardIcon prefab)
	{
	}

	/// <summary>
	/// Only ingredient icons react, by running the icon's long-tap action if it has one; other icon
	/// types are ignored.
	/// </summary>
	public override void OnIconTapped (DataCardIcon data, GridViewDataCardIcon prefab)
	{
		switch(data.type)
		{
		case DataCardIcon.Type.INGREDIENT:
				if(prefab.cardIcon != null && prefab.cardIcon.onLongTap != null)
				{	
					prefab.cardIcon.onLongTap();
				}
			break;
		}
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
		base.BackPressed ();
	}

	#endregion

	#region buttons

	void UpdateBookmarkButton(LittleButton button, Card card)
	{
		button.title = (card.bookmark ? Locale.t("LABEL_102") : Locale.t("LABEL_26"));									
		button.iconSprite.SetSprite(card.bookmark ? "eo_bookmarkRemove" : "eo_bookmarkAdd");
	}
		
	void UpdateStickyButton(LittleButton button, Card card)
	{
		button.title = (card.sticky ? Locale.t("LABEL_857") : Locale.t("LABEL_856"));									
		button.iconSprite.SetSprite(card.sticky ? "remove_sticky_flag" : "sticky_add_icon_flag");
	}

	/// <summary>
	/// Shows a confirmation dialog with one disabled icon per card. OK switches view and sells the
	/// cards. If the user's draw tokens went up, a cutscene for the gained amount plays before this
	/// view returns; otherwise it returns at once. Cancel is added with no action of its own.
	/// </summary>
	void _SellCard(List<Card> cards)
	{

		DialogBuilder db = new DialogBuilder();
		db.SetTitle(Locale.t("DIALOG_9"), 0, 0);

		cards.ForEach(card =>
			{
				CardIcon icon = CardIcon.Create(card, null);
				icon.enable = false;
				db.AddSubView(icon.gameObject);

			});
		db.AddButton(Locale.t("LABEL_OK"), () =>
				{
					ViewController.SwitchView(() =>
							{

					// Read before the sale so the difference afterwards is the token gain: 3
					// before and 5 after plays the cutscene for 2.
					int tokenBefore = Game.runtimeData.user.drawToken;
					Game.SellCards(cards.ToArray(), () =>
						{
							AudioController.sfx.Play (TOS.SfxId.SOLD);
							if(Game.runtimeData.user.drawToken - tokenBefore > 0)
							{
								CutsceneAnimationController.Create.GetLuckyDrawToken(Game.runtimeData.user.drawToken - tokenBefore, ()=>{
									ViewController.SwitchView(viewIdentifier);
												}, false);
							}
							else
							{
								ViewController.SwitchView(viewIdentifier);
							}
						
						});
							});
				});

		db.AddButton(Locale.t("LABEL_CANCEL"));
		db.Show();
	}

	#endregion

	#region observer

	public override float OnEnter()
	{
		titleBar.button.SetActive(false);
		OBDEZA.MNotificationController.Instance().RegisterObserver(this, OBDEZA.MNotificationIndex.UPDATE_INGREDIENTS_DESPOSIBLE);
		return base.OnEnter();
	}

	public override void OnEnterDidFinish ()
	{
		base.OnEnterDidFinish ();
	}

	public override void WillEnter()
	{
				base.WillEnter();
	}

	public override float OnExit()
	{
		OBDEZA.MNotificationController.Instance().UnregisterObserver(this);
		return base.OnExit();
	}
	#endregion

	#region tutorial

	public override void SetupTutorial ()
	{
	}

	public void SetupRuneTutorial ()
	{
	}
	#endregion

	/// <summary>
	/// The id arrives as object and is cast to int, so a payload that is not a boxed int throws
	/// InvalidCastException. Every grid item is scanned; items that are not card icons or have no
	/// card icon are skipped, and each match is reloaded.
	/// </summary>
	public void HandleNotification (OBDEZA.MNotificationIndex notificationID, object cardId, object userInfo)
	{
		if(notificationID == OBDEZA.MNotificationIndex.UPDATE_INGREDIENTS_DESPOSIBLE)
		{
			int objectID = (int)cardId;
			List<GridOption> items = gridPrefab.GetItems();
			foreach(var gridOption in items)
			{
				GridViewDataCardIcon g = gridOption as GridViewDataCardIcon;
				if(g != null && g.cardIcon != null && g.cardIcon.card.cardId == objectID)
				{
					g.ReloadCardIcon(false);
				}

			}
		}	
	}

	private static float _storedPosition = 0;
}
