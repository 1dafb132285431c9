/*
 * Lets the player pick up to nine emoji for co-op chat from the emoji they have collected, using
 * the grid selection of its base view. Picks are stored in
 * Game.runtimeData.selectionGridView.selectedIds as emoji id plus one, so a value of zero or less
 * marks an empty slot. Setup loads them from selectedEmoji, and SaveSettings writes them back
 * after subtracting one. Each tap toggles an id through _SelectItem, then every visible cell is
 * redrawn and the OK button's blocked state is updated. With fewer than nine picked, confirming
 * offers to fill the rest at random.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using TOS;
using System;

public class CoopPlay_Emoji_Setting_View : Shop_Merchant_Selection_View 
{
	/// <summary>
	/// Number of emoji slots; also the size of the selection grid and the number of picks needed to
	/// skip the random-fill dialog.
	/// </summary>
	private const int maxItem = 9;

	public tk2dSpriteCollectionData collection;
	public ResourcesManager.TextureLoader.LiquidableAssets[] bundleAssets;
	public TextContent sellPrice_TC;
	
	/// <summary>
	/// Static, so the scroll position survives when the view is rebuilt.
	/// </summary>
	static float _storedPosition = 0;
	
	public override void SetStoredPosition(float i)
	{
		_storedPosition = i;
	}
	
	public override float GetStoredPosition()
	{
		return _storedPosition;
	} 
	
	protected override bool _ShowFilter()
	{
		return false;
	}
	
	public override void Setup (View.ViewData data = null)
	{
		base.Setup(data);
		_titleName = Locale.t("MENU_199");
		_rightBtnName = Locale.t("LABEL_OK");
		
		_scrollAreaRect = new Rect(15f,260f, 625f, 490f);
		
		// The plus-one offset keeps emoji id 0 apart from an empty slot: id 0 is stored as 1.
		// Inside the loop, OK is unblocked whenever at least one saved emoji exists.
		Game.runtimeData.selectionGridView = new SelectionGridView(true, maxItem);
		for (int i = 0; i < Game.runtimeData.selectedEmoji.Length; ++i)
		{
			Game.runtimeData.selectionGridView.selectedIds[i] = Game.runtimeData.selectedEmoji[i] + 1;
			menuBtn_R.IsBlocked = false;
		}
		_CheckAssets();
	}
	
	public override bool ShouldEnterScene()
	{
		// OnExit turns the co-op header off again unless the next view is in the co-op range.
		MenuLayer.GetHeader().SetCoorp(true);

		_UpdateInformation();

		// The callbacks check gridPrefab for null because the grid may not exist yet when a lock
		// or unlock is requested.
		ViewController.SetOnLockScroll(() => 
		{
			if (gridPrefab != null)
			{
				gridPrefab.SetScrollLock(true);
			}
		});
		
		ViewController.SetOnUnlockScroll(() =>
		{
			if (gridPrefab != null)
			{
				gridPrefab.SetScrollLock(false);
			}
		});
		
		return (base.ShouldEnterScene());
	}
	
	protected override List<DataCardIcon> _CreateDataCardList()
	{
		List<DataCardIcon> dataList = new List<DataCardIcon>();
		
		for (int i = 0; i < Game.runtimeData.collectedEmojiList.Count; i++)
		{
			dataList.Add( new DataCardIcon( DataCardIcon.Type.EMOJI, Game.runtimeData.collectedEmojiList[i].id, collection ) );
		}
		return dataList;
	}

	public override void OnItemInit(DataCardIcon data, GridViewDataCardIcon prefab)
	{
		base.OnItemInit(data, prefab);
		_InitItemState(data, prefab);
	}
	
	/// <summary>
	/// Three states. A picked emoji shows its 1-based slot number and is dimmed. When all slots are
	/// full, the others turn transparent and cannot be picked. Otherwise the cell looks normal.
	/// Example: emoji 4, stored as 5 in slot 2, shows "3".
	/// </summary>
	void _InitItemState(DataCardIcon data, GridViewDataCardIcon prefab)
	{
		prefab.enable = true;
		prefab.canSelect = true;
		
		if (Game.runtimeData.selectionGridView.selectedIds.Contains(data.emoji.id + 1))
		{
			prefab.addOn.midText_TC.gameObject.SetActive(false);
			prefab.addOn.selected_GO.SetActive(true);
			prefab.addOn.topText_TC.gameObject.SetActive(true);
			prefab.addOn.topText_TC.Text = Common.GetIndexOf(Game.runtimeData.selectionGridView.selectedIds, data.emoji.id + 1) + 1 + "";
			prefab.Dim(true);
			prefab.canSelect = true;
		}
		else if (Game.runtimeData.selectionGridView.isSelectedAll)
		{
			prefab.addOn.selected_GO.SetActive(false);
			prefab.addOn.topText_TC.gameObject.SetActive(false);
			prefab.Dim(false);
			prefab.Transparent(true);
			prefab.canSelect = false;
		}
		else
		{
			prefab.addOn.midText_TC.gameObject.SetActive(false);
			prefab.addOn.selected_GO.SetActive(false);
			prefab.addOn.topText_TC.gameObject.SetActive(false);
			prefab.Dim(false);
			prefab.Transparent(false);
			prefab.canSelect = true;
		}
	}
	
	protected override void _MultiSelected(DataCardIcon data, GridViewDataCardIcon prefab)
	{
		// Every visible cell is redrawn because one tap can shift slot numbers or change the
		// all-full state.
		var items = gridPrefab.GetAvailableItems();
		foreach (KeyValuePair<object, GridOption> item in items)
		{
			DataCardIcon itemData = (DataCardIcon) item.Key;
			GridViewDataCardIcon itemPrefab = (GridViewDataCardIcon) item.Value;
			
			_InitItemState(itemData, itemPrefab);
		}
		
		_UpdateInformation();
	}
	
	public override float OnEnter()
	{
		return base.OnEnter();
	}
	
	public override float OnExit()
	{
		// The coop header stays on only while moving to another view in the co-op index range.
		if (ViewController.nextViewIndex < ViewIndex.COOPPLAY_LOBBY || ViewController.nextViewIndex > ViewIndex.STAGESELLING_LOBBY_15_0)
		{
			MenuLayer.GetHeader().SetCoorp(false);
		}
		
		return base.OnExit();
	}
	
	/// <summary>
	/// Counts the filled slots; OK is blocked while there are none.
	/// </summary>
	void _UpdateInformation()
	{
		int count = 0;
		for (int i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; ++i)
		{
			if (Game.runtimeData.selectionGridView.selectedIds[i] > 0)
				count++;
		}
		if(count>0)
		{
			menuBtn_R.IsBlocked = false;
		}
		else
		{
			menuBtn_R.IsBlocked = true;
		}		
	}
	
	protected override void _SingleSelected(DataCardIcon data, GridViewDataCardIcon prefab)
	{
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.COOPPLAY_NORMALMENU);
		base.BackPressed();
	}

	public override void RightPressed()
	{
		// selectedItem keeps the plus-one form; only SaveSettings converts it back.
		List<int> selectedItem = Game.runtimeData.selectionGridView.selectedIds.Where(id => id > 0).ToList();
		List<int> notSelectedItem = new List<int>();
		if(selectedItem.Count < maxItem)
		{
			DialogBuilder builder = new DialogBuilder();
			builder.SetTitle(Locale.t("DIALOG_455", new object[]{"@num", maxItem}));
			builder.AddButton(Locale.t("LABEL_OK"), () => 
			{
				// The candidates are the collected emoji that are not already picked.
				for(int i = 0;i<Game.runtimeData.collectedEmojiList.Count;i++)
				{
					if(!selectedItem.Contains(Game.runtimeData.collectedEmojiList[i].id + 1))
					{
						notSelectedItem.Add(Game.runtimeData.collectedEmojiList[i].id + 1);
					}
				}
				// This assumes selected ids are packed at the front. Filling stops once no
				// unchosen collected emoji remain.
				for(int i = selectedItem.Count;i<maxItem && notSelectedItem.Count > 0;i++)
				{
					// Example: with 6 picked and 10 candidates, slots 6 to 8 each get a different
					// random candidate.
					int idx = UnityEngine.Random.Range(0, notSelectedItem.Count);
					Game.runtimeData.selectionGridView.selectedIds[i] = notSelectedItem[idx];
					notSelectedItem.RemoveAt(idx);
				}
				selectedItem = Game.runtimeData.selectionGridView.selectedIds.Where(id => id > 0).ToList();
				SaveSettings(selectedItem);
				ViewController.SwitchView(ViewIndex.COOPPLAY_NORMALMENU);
			});
			builder.AddButton(Locale.t("LABEL_CANCEL"), null);
			builder.Show();
		}
		else
		{
			SaveSettings(selectedItem);
			ViewController.SwitchView(ViewIndex.COOPPLAY_NORMALMENU);
		}
	}

	/// <summary>
	/// Removes the plus-one offset, then saves the ids both to player prefs as a string and to the
	/// runtime data.
	/// </summary>
	public void SaveSettings(List<int> selectedID)
	{
		int[] selectID = selectedID.ToArray();
		for(int i = 0;i< selectID.Length;i++)
		{
			selectID[i] = selectID[i]-1;
		}
		IMPlayerPrefManager.SetString("RUNTIME_EMOJI_SETTING", GameStateManager.IntArrayToString(selectID));
		Game.runtimeData.selectedEmoji = selectID;
	}
	
	public override void OnIconTapped(DataCardIcon data, GridViewDataCardIcon prefab)
	{
		// The click sound plays only when the selection changes, but the grid is refreshed either
		// way.
		if (prefab.canSelect && _SelectItem(data.emoji.id + 1))
		{
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
		}
		
		_MultiSelected(data, prefab);
	}
	
	/// <summary>
	/// Toggles index in the slots. If found, its slot is cleared, and with isShiftItems every later
	/// entry moves down one to close the gap. If not found, it goes into the first empty slot.
	/// Returns false when it is absent and no slot is free. Example with shifting: [5,8,3], tap 8,
	/// gives [5,3,-1].
	/// </summary>
	bool _SelectItem(int index)
	{
		int firstEmptyIndex = -1;
		int selectedIndex = -1;
		for (int i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; ++i)
		{
			int itemId = Game.runtimeData.selectionGridView.selectedIds[i];
			if (selectedIndex != -1)//Insert auto-matic shift cards
			{
				if (Game.runtimeData.selectionGridView.isShiftItems)
				{
					Game.runtimeData.selectionGridView.selectedIds[selectedIndex] = Game.runtimeData.selectionGridView.selectedIds[i];
					Game.runtimeData.selectionGridView.selectedIds[i] = -1;
					Game.runtimeData.selectionGridView.selectedIds = Game.runtimeData.selectionGridView.selectedIds;
					selectedIndex++;
				}
			}
			else
			{
				if (itemId <= 0 && firstEmptyIndex == -1)
				{
					firstEmptyIndex = i;
				}			
				
				if (itemId == index)
				{
					Game.runtimeData.selectionGridView.selectedIds[i] = -1;
					Game.runtimeData.selectionGridView.selectedIds = Game.runtimeData.selectionGridView.selectedIds;
					selectedIndex = i;
					if (!Game.runtimeData.selectionGridView.isShiftItems)
					{
						return true;
					}
				}
			}
		}
		
		if (selectedIndex != -1 && Game.runtimeData.selectionGridView.isShiftItems)
		{
			return true;
		}
		
		if (firstEmptyIndex >= 0)
		{
			Game.runtimeData.selectionGridView.selectedIds[firstEmptyIndex] = index;
			Game.runtimeData.selectionGridView.selectedIds = Game.runtimeData.selectionGridView.selectedIds;
			return true;
		}
		
		return false;
	}
	
	private void _CheckAssets()
	{
		ResourcesManager.TextureLoader.LoadUIMaterialsTextures(bundleAssets, false);
	}
}
