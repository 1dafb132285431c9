/*
 * Lists the current arena rankings held in ArenaManager.GetInstance().rankNowList. Tapping an
 * entry fetches its ranking detail and opens the detail view. The top bar fetches the ranking
 * history (index 0) or the personal ranking (index 2) before switching views; index 1 does
 * nothing. When ViewData carries an "Expand" key, ShouldEnterScene adds a standalone
 * facility-owner option and moves the list into the detail container. Tapping that option reopens
 * the view without the key, which collapses it again.
 */
using System.IO;
using UnityEngine;
 
using UnityEngine.UI; //Required when Using UI elements.

using TOS;
using GameJSON;
 

public class Arena_CurrentRecord_View : Arena_ListPrefab_View {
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

	public ScrollMenuOptionArenaFacilityOwner arenaFacilityOwner;
	public Arena_MultiButtonTopMenuBar multiButtonTopMenuBar;

	ListViewAdapter adapter = new ListViewAdapter();

	#region implemented abstract members of ViewController
	public override void InfoPressed() 
	{
		PresetDialog.Show.Arena_ArenaDescription(()=>
			{
				
			},"DIALOG_519");
	}

	public override void Setup (View.ViewData data = null)
	{
		base.Setup (data);

		_titleName = Locale.t("LABEL_1218");

		// data must not be null here, since containsParamWithKey is called on it. Only the
		// presence of the "Expand" key is checked, not its value.
		ListExpanded = data.containsParamWithKey("Expand");

		multiButtonTopMenuBar = ResourcesManager.PrefabLoader.Load<Arena_MultiButtonTopMenuBar>(ResourcesManager.PrefabLoader.ID.Arena_ThreeButtonTopMenuBar_Prefab, multiButtonTopMenuBarContainer_T);

		multiButtonTopMenuBar.Setup(new string[]{Locale.t("LABEL_1197"), Locale.t("LABEL_1198"), Locale.t("LABEL_1199")}, TopButtonOnTapAction,new bool[]{false,true,false});
	}

	void TopButtonOnTapAction(int buttonIndex)
	{
		switch(buttonIndex)
		{
		case(0):
			{
				AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
				// The failure callback is empty, so the view stays as it is if the request fails.
				Game.GetArenaRankingHistory(()=>{
					View.ViewData viewData = new View.ViewData();
					ViewController.SwitchView(ViewIndex.ARENA_PAST_RECORD, viewData);
				},()=>{
					
				});
			}
			break;
		case(1):
			break;
		case(2):
			{
				AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
				Game.GetArenaPersonalRanking(()=>{
					View.ViewData viewData = new View.ViewData();
					ViewController.SwitchView(ViewIndex.ARENA_USER_RECORD, viewData);
				},()=>{
					
				});
			}
			break;
		}
	}

	/// <summary>
	/// Static and shared across instances, but reset to 0 before Setup reads it, so the list opens
	/// at the top.
	/// </summary>
	private static float _storedPosition = 0;
	public override bool ShouldEnterScene ()
	{
		_RenewAdapter();

		listPrefab = ListPrefab.Create(ListContainer, (position)=>{
			_storedPosition = position;
		});
		_storedPosition = 0;
		listPrefab.scrollAreaRect = new Rect(0,360,640,580+Common.ARENA_CURR_RECORD_BUFFER_Y);
		listPrefab.canvasAreaRect = new Rect(0,360,640,580+Common.ARENA_CURR_RECORD_BUFFER_Y);
		listPrefab.dragDetectionLayerRect = new Rect(0,360,640,580+Common.ARENA_CURR_RECORD_BUFFER_Y);
		Vector3 originalDragDetectLayerPos = listPrefab.dragDetectionLayer.transform.localPosition;
		listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionArenaFacilityOwner_Prefab, _storedPosition, false, ScrollAlign.RIGHT, vHardMode:true);
		listPrefab.RefreshScrollArea();
		listPrefab.transform.localPosition = new Vector3(listPrefab.transform.localPosition.x,listPrefab.transform.localPosition.y,500);

		if(ListExpanded)
		{
			// A prefab instance serves as a template: it is cloned with Instantiate and then
			// destroyed, and only the clone is kept.
			GameObject template = ResourcesManager.PrefabLoader.Load<MonoBehaviour>(ResourcesManager.PrefabLoader.ID.ScrollMenuOptionArenaFacilityOwner_Prefab).gameObject;

			arenaFacilityOwner = GameObject.Instantiate(template).GetComponent<ScrollMenuOptionArenaFacilityOwner>();
			arenaFacilityOwner.transform.parent = FullListContainer;
			arenaFacilityOwner.transform.localPosition = new Vector3(0,-320,0 );
			
			arenaFacilityOwner.onTap = () =>
			{
				View.ViewData viewData = new View.ViewData();
				viewData.backViewIndex = this.viewData.backViewIndex;

				// The new ViewData has no "Expand" key, so reopening this view shows the collapsed
				// layout while keeping the same back view.
				ViewController.SwitchView(viewIdentifier,viewData);
			};

			GameObject.Destroy(template);

			// Reparents the list into the detail container and then refreshes it, which scrolls it
			// to the top and rebuilds the adapter.
			ListContainer.parent = DetailListContainer;
			ListContainer.localPosition = Vector3.zero;

			_RefreshList();

			ListExpanded = true;
		}

		return base.ShouldEnterScene ();
	}


	#endregion


	#region implemented abstract members of ListPrefab_View
	public override void OnItemTapped (object data, ScrollMenuOption listOption)
	{
		// Anything that is not a Content, or a Content with no arenaRanking, is ignored.
		ScrollMenuOptionArenaFacilityOwner.Content content = data as ScrollMenuOptionArenaFacilityOwner.Content;

		if(content !=null && content.arenaRanking != null)
		{
			//request ranking that matches the arenaID and generation
			Game.GetArenaCurrentRankingDetail(content.arenaRanking.arenaId, content.arenaRanking.generation,
				()=>{

					View.ViewData viewData = new View.ViewData();
					// Makes this view the back target of the detail view. The ranking itself
					// travels under ArenaManager.KEY_ARENA_RANKING.
					viewData.backViewIndex = viewIdentifier;
					viewData.setParamObject(ArenaManager.KEY_ARENA_RANKING, content.arenaRanking);

					ViewController.SwitchView(ViewIndex.ARENA_CURRENT_RECORD_DETAIL, viewData );
				},
				()=>{
					//Display connection failed
					PresetDialog.Create.Network_Failed(()=>
						{

						}).Show();
				});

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
		listPrefab.ForceTop();
		_RenewAdapter();
		listPrefab.Refresh(adapter);
	}

	void _RenewAdapter ()
	{
		adapter = new global::ListViewAdapter();
		foreach (var d  in ArenaManager.GetInstance().rankNowList)
		{
			// Wraps each ranking in a Content built with SortType.LAST_ONLINE and true.
			adapter.Add(new ScrollMenuOptionArenaFacilityOwner.Content(d, SortType.LAST_ONLINE, true));
		}
	}
}
