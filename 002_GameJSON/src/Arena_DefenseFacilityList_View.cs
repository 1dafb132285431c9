/*
 * Shows the arena floors as a fixed set of facility slots, filling slot i from floor i of
 * ArenaManager's basic floor list, so facilities needs at least as many entries as there are
 * floors. Each slot shows a highlight while pressed and, on tap, loads that floor's details before
 * opening the self-defense team view. When no floors exist, a notice shown after entry sends the
 * player to the arena menu. Back returns to the view named in the incoming view data, or to the
 * arena menu.
 */
using System.Collections.Generic;

using UnityEngine;

public class Arena_DefenseFacilityList_View : Arena_ListPrefab_View {

	[System.Serializable]
	public struct ArenaSet {
		public tk2dSprite ArenaSprite;
		public int Hover;
		public int Disable;
		public Arena_Facility facility;
		public Transform facilityContainer;
		public Button facilityBtn;
		
	}

	public GameObject container_GO;
	public tk2dSprite bgSpr;
	
	public ArenaSet[] facilities;
	/// <summary>
	/// Static, so every instance shares it; the list callback writes the scroll position here, but
	/// Setup resets it to 0 just before passing it on, so the list opens at position 0.
	/// </summary>
	private static float _storedPosition = 0;
	private float bufferY = Common.ARENA_FACILITY_LIST_BUFFER_Y;
    private View.ViewData _viewData = new View.ViewData();

	
	public override void InfoPressed ()
	{
		PresetDialog.Show.Arena_ArenaDescription(() => { return; }, "DIALOG_514"); // for dialog id change.
	}

	public override void Setup (View.ViewData data = null) {

		// Adds bufferY to the current local y, so each call to Setup moves the container by that
		// amount again.
		container_GO.transform.localPosition = new Vector3(container_GO.transform.localPosition.x, container_GO.transform.localPosition.y + bufferY, container_GO.transform.localPosition.z);

		base.Setup(data);

		_titleName = Locale.t ("LABEL_1185"); //新土地争夺标题
        _viewData = data;
		ListViewAdapter viewDataList = new ListViewAdapter();

		if(ArenaManager.GetInstance().basicFloorList != null) {
			List<GameJSON.ArenaFloorBasic> arenaFloorList = ArenaManager.GetInstance().basicFloorList;
			for (int i = 0;i < arenaFloorList.Count;i++) {
				GameJSON.ArenaFloorBasic arenaFloor = arenaFloorList[i];
				// ArenaSet is a struct, so arenaSet is a copy declared inside the loop; the loaded
				// facility is stored in that copy, and each handler below captures its own slot's
				// copy.
				ArenaSet arenaSet = facilities[i];
				arenaSet.facility = ResourcesManager.PrefabLoader.Load<Arena_Facility>(ResourcesManager.PrefabLoader.ID.Arena_Facility_Prefab,facilities[i].facilityContainer);
				arenaSet.facility.Setup(arenaFloor,true); 
				arenaSet.ArenaSprite.gameObject.SetActive(false);
				arenaSet.facilityBtn.onFingerDown = fingerPosition => {
					arenaSet.ArenaSprite.gameObject.SetActive(true);
					arenaSet.ArenaSprite.SetSprite (arenaSet.Hover);
				};
				arenaSet.facilityBtn.onFingerUp = fingerPosition => {
					arenaSet.ArenaSprite.gameObject.SetActive(false);
				};
				// Keeps the highlight only while the finger stays inside the button's collider;
				// the point takes the button's own z so depth never puts it outside the bounds.
				arenaSet.facilityBtn.onFingerMove = fingerPosition => {
					BoxCollider bc = arenaSet.facilityBtn.GetComponent<BoxCollider>();
					Bounds _bounds = bc.bounds;
					if (!_bounds.Contains(new Vector3(fingerPosition.x,fingerPosition.y, arenaSet.facilityBtn.transform.position.z)))
					{
						arenaSet.ArenaSprite.gameObject.SetActive(false);
					}else{
						arenaSet.ArenaSprite.gameObject.SetActive(true);
					}
				};
				arenaSet.facilityBtn.onTap = () => {
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                    View.ViewData viewData = new View.ViewData();
                    viewData.backViewIndex = viewIdentifier;
					// The floor id is set inside the switch callback, and the detail view opens
					// only after GetFloorDetails succeeds; on failure viewData.backViewIndex, set
					// above to this view, brings the player back here.
					ViewController.SwitchView (()=>{
						ArenaManager.GetInstance().selectedArenaId = arenaSet.facility.floor.arenaId;
						ArenaManager.GetInstance().GetFloorDetails(ArenaManager.GetInstance ().selectedArenaId,()=>{
							ArenaManager.GetInstance().GetSelectedSelfDefenseTeam();
							ViewController.SwitchView(ViewIndex.ARENA_SELF_DEFENSE_TEAM_DETAIL, viewData);
						},()=>{
							ViewController.SwitchView(viewData.backViewIndex, null, null);
						} ,true);
					});
				};
			}
		}

		listPrefab = ListPrefab.Create (transform,delegate(float position) {
			_storedPosition = position;
		});
		_storedPosition = 0;
		listPrefab.Setup(viewDataList, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionWithIcon_Prefab, _storedPosition);
	}

	public override void SetupTitleBar ()
	{
		base.SetupTitleBar ();
	}

	public override bool ShouldEnterScene ()
	{
		return base.ShouldEnterScene ();
	}

	public override void OnEnterDidFinish ()
	{
		base.OnEnterDidFinish();

		// Reads basicFloorList without a null check; with zero floors the OK button opens the
		// arena menu with the world map as its back target.
		if(ArenaManager.GetInstance().basicFloorList.Count==0)
		{
			PresetDialog.Basic.MessageOK(Locale.t("LABEL_1220"),()=>{
				AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                View.ViewData viewData = new View.ViewData();
                viewData.backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;
                ViewController.SwitchView(ViewIndex.ARENA_MENU, viewData);
			}).Show();
		}
	}

	public override float OnEnter ()
	{
		return base.OnEnter ();
	}
	
	public override void BackPressed ()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        // NONE means no back target came in with the view data, so the arena menu is used.
        ViewController.SwitchView(_viewData.backViewIndex != ViewIndex.NONE ? _viewData.backViewIndex : ViewIndex.ARENA_MENU, null, null);
		base.BackPressed ();
	}
	
	public override void OnItemTapped (object data, ScrollMenuOption listOption)
	{
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
	}

	public override float OnExit ()
	{
		return base.OnExit ();
	}
}
