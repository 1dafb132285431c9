/*
 * Shows the floors of the guild warfare group selected in GuildWarfareManager as a scrolling list,
 * and opens a floor when one is tapped. Setup copies the selected group into groupId, which
 * SetupTitleBar uses to pick the title. Setup also sets the mode sprite to "defend" when that
 * group is the user's own group and to "attack" otherwise. The left button appears only when the
 * user has limited attack monsters, and it opens a dialog of their card icons. The list's scroll
 * position is kept in a static field, so a later instance of this view reopens at the same place.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildWarfare_Floor_View : ListView {
	public tk2dSprite modeSpr;
	
	private static float _storedPosition = 0;
	
	private int groupId;

	public GuildWarfare_Floor_View() {}

	public override void SetupTitleBar() {
		base.SetupTitleBar();
		this._leftBtnName = Locale.t ("LABEL_1449");
		// groupId keeps its default of 0 until Setup assigns it, and any value other than 0 to 3
		// leaves the title unset here.
		switch (groupId) {
			case 1:
				titleBar.SetTitle (Locale.t ("LABEL_1428") + Locale.t ("LABEL_1450"));
				break;
			case 2:
				titleBar.SetTitle (Locale.t ("LABEL_1427") + Locale.t ("LABEL_1450"));
				break;
			case 3:
				titleBar.SetTitle (Locale.t ("LABEL_1426") + Locale.t ("LABEL_1450"));
				break;
			case 0:
				titleBar.SetTitle (Locale.t ("LABEL_1429") + Locale.t ("LABEL_1450"));
				break;
		}
		
		// The reset button switches to this same view index, which rebuilds the floor list.
		titleBar.EnableButton(Locale.t("MENU_220"), MenuTitleBar.ButtonType.RESET, ()=>{
			ViewController.SwitchView(ViewIndex.GUILD_WARFARE_FLOOR);
		});
	}
	
	public override void LeftPressed() {
		// Does nothing while another dialog is blocking input.
		if (ViewController.dialogBlock) {
			return;
		}
		
		DialogBuilder db = new DialogBuilder();
		db.messagePosIndex = 1;
		db.overrideMaxSubView = 9999;
		db.linearSubViewScrollTriggerHeight = 250;
		db.subviewScroll_bottom_padding = 15;
		db.isSubviewScroll = true;
		int[] limitedMonsters = GuildWarfareManager.GetInstance().warfareUser.limitedAttackMonsters; 
		for (int i = 0; i < limitedMonsters.Length; i++){
			// Only the monster id varies; every other constructor argument is fixed, so the icons
			// differ only by monster.
			Card card = new Card(limitedMonsters[i], 1, 1, 0, 0, 0, 0, false, 0);
			
			GameObject temp = _GetCardIconForDialog(card);
			db.AddSubView(temp);
		}
		db.SetMessage (Locale.t ("LABEL_1451"), 0, 0);
		db.AddButton (Locale.t ("LABEL_OK"), null);
		db.Show ();
		
		// Back press closes the dialog and then clears this handler, so it runs only once.
		ViewController.SetDialogBackPress (()=>{
			DialogBuilder.Hide();
			ViewController.SetDialogBackPress(null);
		});
		
		base.LeftPressed();
	}

	public override bool ShouldEnterScene() {
		return base.ShouldEnterScene ();
	}

	public override void Setup (View.ViewData data) {
		this._titleName = string.Empty;
		
		ListViewAdapter adapter = new ListViewAdapter ();
		groupId = GuildWarfareManager.GetInstance().selectedGuildWarfareGroup;

		List<GuildWarfare_Floor> floors = GuildWarfareManager.GetInstance().GetFloorWithSelectedArea(groupId);
		for (int i = 0; i < floors.Count; ++i) {
			// Items get an empty tap action; selection is handled in OnItemTapped.
			adapter.Add (new GuildWarfare_Floor_Option.Content(floors[i]), () => {}, string.Empty);
		}
		
		listPrefab = ListPrefab.Create (this.transform, (float position) => {
			_storedPosition = position;
		});
		listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.GuildWarfare_Floor_Prefab, _storedPosition, false, ScrollAlign.LEFT, 35, false);

		if (GuildWarfareManager.GetInstance().warfareUser.userGroup == groupId) {
			modeSpr.SetSprite ("defend");
		} else {
			modeSpr.SetSprite ("attack");
		}
		
		// The left button is enabled only for a non-empty limited monster list, which matches the
		// dialog that LeftPressed builds.
		if (GuildWarfareManager.GetInstance().warfareUser.limitedAttackMonsters.Length > 0) {
			haveLeftButton = true;
		} else {
			haveLeftButton = false;
		}
		
		base.Setup (data);
	}
	
	public override void BackPressed(){
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.GUILD_WARFARE_MAP);
	}

	public override void OnItemTapped (object data, ScrollMenuOption listOption) {
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		// The cast assumes every option in this list is a GuildWarfare_Floor_Option;
		// GetSelectedFloor reads the stored id on the next line.
		GuildWarfareManager.GetInstance().selectedGuildWarfareFloorId = ((GuildWarfare_Floor_Option)listOption).id;
		
		Flow.EnterGuildWarfareFloor(GuildWarfareManager.GetInstance().GetSelectedFloor(), viewIdentifier);
	}

	public override float OnEnter() {
		float time = 0.5f;
		// The sprite starts at y -30 and slides to -129 (-137 + 8) in 0.5 seconds; OnExit slides
		// it back to -30.
		modeSpr.transform.localPosition = new Vector3 (modeSpr.transform.localPosition.x, -30F, modeSpr.transform.localPosition.z);
		iTween.MoveTo (modeSpr.gameObject, iTween.Hash ("y", -137+8F, "islocal", true, "time", time) );
		return base.OnEnter();
	}

	public override float OnExit() {
		float time = 0.5f;
		iTween.MoveTo (modeSpr.gameObject, iTween.Hash ("y", -30F, "islocal", true, "time", time) );
		return base.OnExit();
	}
		
	private GameObject _GetCardIconForDialog (Card card) {
		GridViewDataCardIcon gvdci = ResourcesManager.PrefabLoader.Load<GridViewDataCardIcon>(ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab);
		gvdci.transform.localScale = Vector3.one;
		gvdci.Setup();
					
		DataCardIcon temp = new DataCardIcon(card);
		temp.SetInitAction((DataCardIcon data, GridViewDataCardIcon prefab) => {
			List<string> textureNames = new List<string>();
			// The bottom text is the localized label with the card's monster id filled in for
			// @num.
			textureNames.Add(Locale.t("LABEL_47", new object[] {"@num", data.card.monsterId}));
				prefab.SetBotTextForMask(textureNames.ToArray());
		});
		
		gvdci.Init(temp);
		gvdci.cardIcon.CleanLongTap();
		
		// While the card popup is open, an existing PopUpDialog is moved to z -7800, and it is put
		// back at z -9500 when the popup closes. The popup's tap detection is shifted a further
		// 1000 units along negative z.
		gvdci.onLongTap = () => {				
			if (PopUpDialog.instance != null) {
				PopUpDialog.instance.transform.localPosition = new Vector3(PopUpDialog.instance.transform.localPosition.x, PopUpDialog.instance.transform.localPosition.y, -7800f);
			}
				
			CardView cv = CardViewController.PopUp(card, gvdci, ()=>{},
				()=> {
					if (PopUpDialog.instance != null) {
						PopUpDialog.instance.transform.localPosition = new Vector3(PopUpDialog.instance.transform.localPosition.x, PopUpDialog.instance.transform.localPosition.y, -9500f);
					}
				});
			
			cv.tapDetection.transform.localPosition -= new Vector3(0, 0, 1000);
		};
		return gvdci.gameObject;
	}

	public override void WillEnter () {
		_CheckAssets();
		
		base.WillEnter();
	}

	void OnDestroy () {
		_UnloadAssets();
	}

	void _CheckAssets () {
		ResourcesManager.TextureLoader.LoadUIMaterialsTextures(this.liquidableAssets);
	}

	void _UnloadAssets () {
		// Nothing is released here; instead, ViewController is given the assets to unload on the
		// WORLDMAP_WORLD_MAP view.
		ViewController.SetLiquidableAssetsToUnloadOnView(ViewIndex.WORLDMAP_WORLD_MAP, this.liquidableAssets);
	}
}
