/*
 * Shows one selected arena floor: its owner row, the player's data panel and, outside dan-upgrade
 * mode, a scrolling list of ranking users. ShouldEnterScene builds these parts and three dialogs.
 * Tapping the owner row or the panel opens the defense team dialog, whose enter action runs
 * EnterArenaFloor and whose monster slots open the enemy attribute description; tapping a list row
 * opens the record dialog. OnEnter then positions the panel and the defense dialog, so it relies
 * on ShouldEnterScene having created them. ArenaManager's isDanUpgrade flag picks the dan or
 * regular variant throughout.
 */
using System;
using UnityEngine;

public class Arena_FacilityDetail_View : Arena_ListPrefab_View
{ 
	/// <summary>
	/// Static, so the scroll position written by the list callback outlives this instance;
	/// ShouldEnterScene resets it to 0 before the list is set up.
	/// </summary>
	private static float _storedPosition = 0;
	
	private float footerBufferY = Common.ARENA_FOOTER_DETAIL_BUFFER_Y;
	

	public GameObject	container_GO;

	public tk2dUIMask		listViewTopMask;
	public tk2dUIMask		listViewBottomMask;
	
	public Transform arenaFacilityOwnerContainer_T;
	public Transform playerDataPanelContainer_T;
	public Transform recordDetailDialogContainer_T;
	public Transform enemyAttributeDescriptionDialogContainer_T;
	public Transform defenseTeamDetailDialogContainer_T;

	public ScrollMenuOptionArenaFacilityOwner	arenaFacilityOwner;
	public ScrollMenuOptionArenaDanFacilityOwner arenaDanFacilityOwner;
	public Arena_PlayerDataPanel				playerDataPanel;
	public Arena_RecordDetailDialog				recordDetailDialog;
	public Arena_EnemyAttributeDescriptionDialog	enemyAttributeDescriptionDialog;
	public Arena_DefenseTeamDetailDialog			defenseTeamDetailDialog;
	
	private View.ViewData _viewData = new View.ViewData();

	private ListViewAdapter adapter = new ListViewAdapter( );

	public override void InfoPressed()
	{
		PresetDialog.Show.Arena_ArenaDescription( ()=>{} , "DIALOG_513" );
	}


	public override void Setup( View.ViewData data = null )
	{
		base.Setup( data );

		// Dan-upgrade mode and the regular mode use different title keys.
		if( ArenaManager.GetInstance().isDanUpgrade )
		{
			this._titleName = Locale.t( "LABEL_1320" );
		}
		else
		{
			this._titleName = Locale.t( "MENU_217" );
		}

		this._viewData = data;
	}

	public override void SetupTitleBar()
	{
		base.SetupTitleBar();
	}
	
	
	public override bool ShouldEnterScene()
	{
		// The adapter is rebuilt before either branch from ArenaManager's current ranking user
		// list.
		_RenewAdapter();
		if ( ArenaManager.GetInstance().isDanUpgrade )
		{
			GameObject playerPrefab;
			playerPrefab = ResourcesManager.PrefabLoader.Load<MonoBehaviour>( ResourcesManager.PrefabLoader.ID.ScrollMenuOptionArenaDanFacilityOwner_Prefab ).gameObject;
			// Only the instantiated clone is kept and wired up; the loaded object it was copied
			// from is destroyed below.
			arenaDanFacilityOwner	= GameObject.Instantiate( playerPrefab ).GetComponent<ScrollMenuOptionArenaDanFacilityOwner>();
			arenaDanFacilityOwner.Init( new ScrollMenuOptionArenaDanFacilityOwner.Content( ArenaManager.GetInstance().selectedArenaFloor ,SortType.NONE ) , false);
			arenaDanFacilityOwner.transform.parent					= arenaFacilityOwnerContainer_T;
			arenaDanFacilityOwner.transform.localPosition			= new Vector3( 0f , 0f , 0f );
			arenaDanFacilityOwner.CleanTap();
			arenaDanFacilityOwner.onTap = () =>
			{
				PlayerDataPanelSingleButtonOnTapAction();
			};
			Destroy( playerPrefab );

			// The panel is created only when the field is still null and is reused after that; the
			// dan branch passes mode 2 and the regular branch passes 1.
			if ( playerDataPanel == null )
			{
				playerDataPanel = ResourcesManager.PrefabLoader.Load<Arena_PlayerDataPanel>( ResourcesManager.PrefabLoader.ID.Arena_PlayerDataPanel_Prefab, playerDataPanelContainer_T );
				playerDataPanel.Setup( ArenaManager.GetInstance().arenaUser , 2/**list mode**/, ()=>{ 
					PlayerDataPanelSingleButtonOnTapAction();
				});
			}
		}
		else
		{
		
			listPrefab = ListPrefab.Create( transform, ( float position ) => { _storedPosition = position; } );
			
			// Resetting the stored position before Setup makes the list open at the top every
			// time.
			_storedPosition = 0;
			// Scroll, canvas and drag areas share one rect, lengthened by the facility-detail
			// buffer.
			listPrefab.scrollAreaRect		= new Rect( 0f, 340f, 640f, 580f + Common.ARENA_FACILITY_DETAIL_BUFFER_Y);
			listPrefab.canvasAreaRect		= new Rect( 0f, 340f, 640f, 580f + Common.ARENA_FACILITY_DETAIL_BUFFER_Y);
			listPrefab.dragDetectionLayerRect= new Rect( 0f, 340f, 640f, 580f + Common.ARENA_FACILITY_DETAIL_BUFFER_Y);
			listPrefab.Setup( adapter , ResourcesManager.PrefabLoader.ID.ScrollMenuOptionArenaPlayer_Prefab , _storedPosition , true , ScrollAlign.LEFT , 35f ,  true );
			
			listPrefab.RefreshScrollArea();
			// Only z changes, moving the list to depth 500 while keeping its x and y.
			listPrefab.transform.localPosition 		= new Vector3(
				listPrefab.transform.localPosition.x,  
				listPrefab.transform.localPosition.y,   
				500);

			{
				// List view owner.
				GameObject playerPrefab;
				playerPrefab = ResourcesManager.PrefabLoader.Load<MonoBehaviour>( ResourcesManager.PrefabLoader.ID.ScrollMenuOptionArenaFacilityOwner_Prefab ).gameObject;
				arenaFacilityOwner	= GameObject.Instantiate( playerPrefab ).GetComponent<ScrollMenuOptionArenaFacilityOwner>();
				arenaFacilityOwner.Init( new ScrollMenuOptionArenaFacilityOwner.Content( ArenaManager.GetInstance().selectedArenaFloor ,SortType.NONE ) , false);
				arenaFacilityOwner.transform.parent					= arenaFacilityOwnerContainer_T;
				arenaFacilityOwner.transform.localPosition			= new Vector3( 0f , 0f , 0f );
				arenaFacilityOwner.CleanTap();
				arenaFacilityOwner.onTap = () =>
				{
					PlayerDataPanelSingleButtonOnTapAction();
				};
				Destroy( playerPrefab );
			}
			
			if ( playerDataPanel == null )
			{
				playerDataPanel = ResourcesManager.PrefabLoader.Load<Arena_PlayerDataPanel>( ResourcesManager.PrefabLoader.ID.Arena_PlayerDataPanel_Prefab, playerDataPanelContainer_T );
				playerDataPanel.Setup( ArenaManager.GetInstance().arenaUser , 1/**list mode**/, ()=>{ 
					PlayerDataPanelSingleButtonOnTapAction();
				});
			}
		}

		// These dialogs are built in both modes after the mode-specific parts; the tap handlers
		// above reach them only later, when tapped.
		enemyAttributeDescriptionDialog = ResourcesManager.PrefabLoader.Load<Arena_EnemyAttributeDescriptionDialog>( ResourcesManager.PrefabLoader.ID.Arena_EnemyAttributeDescriptionDialog_Prefab , enemyAttributeDescriptionDialogContainer_T );
		
		recordDetailDialog = ResourcesManager.PrefabLoader.Load<Arena_RecordDetailDialog>( ResourcesManager.PrefabLoader.ID.Arena_RecordDetailDialog_Prefab, recordDetailDialogContainer_T );
		recordDetailDialog.Init();

		// Both dialogs start hidden; OnItemTapped shows the record dialog and
		// PlayerDataPanelSingleButtonOnTapAction shows the defense team dialog.
		recordDetailDialog.Hide();


		defenseTeamDetailDialog = ResourcesManager.PrefabLoader.Load<Arena_DefenseTeamDetailDialog>( ResourcesManager.PrefabLoader.ID.Arena_DefenseTeamDetailDialog_Prefab, defenseTeamDetailDialogContainer_T );
		
		// The same description method fills both monster callback slots, so either one opens the
		// enemy attribute dialog for the tapped card.
		defenseTeamDetailDialog.Setup(
			()=>{ EnterArenaFloor(); },
			ArenaManager.GetInstance().selectedArenaFloor, 
			EnemyAttributeDescriptionDialogDisplay,
			EnemyAttributeDescriptionDialogDisplay,
			null,
			null
		);
	
		
		defenseTeamDetailDialog.Hide();



		return base.ShouldEnterScene();
	}

	public override void OnEnterDidFinish()
	{
		base.OnEnterDidFinish();
	}

	public void EnemyAttributeDescriptionDialogDisplay( int slotIndex , Card card )
	{
		// The text key is "BOSS_DESC_" plus the attribute id that ArenaManager derives from the
		// card's monster id and the selected floor's master rank.
		string enemyDescription = Locale.t( "BOSS_DESC_" + ArenaManager.GetInstance().GetEnemyAttributeIDByMonsterID( (card).monsterId, ArenaManager.GetInstance().selectedArenaFloor.masterRank ) );
		enemyAttributeDescriptionDialog.Setup( card,  1 , enemyDescription );
		enemyAttributeDescriptionDialog.Display();
	}

	public void PlayerDataPanelSingleButtonOnTapAction( )
	{
		AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
		defenseTeamDetailDialog.Show();
	}

	public override float OnEnter() 
	{
		if( ArenaManager.GetInstance().isDanUpgrade )
		{
			// Places the panel above the safe-area bottom by a background sprite's top edge plus
			// its half height; dan mode measures both from the type2 background.
			playerDataPanelContainer_T.position = new Vector3( playerDataPanelContainer_T.position.x , Common.SCREEN_SAFE_AREA_BOTTOM + ( ((tk2dBaseSprite)playerDataPanel.type2_background_Sprite).GetBounds().max.y + ((tk2dBaseSprite)playerDataPanel.type2_background_Sprite).GetBounds().extents.y) , playerDataPanelContainer_T.position.z );
		}
		else
		{
			// The regular mode takes the top edge from the type1 background and the half height
			// from the type2 background.
			playerDataPanelContainer_T.position = new Vector3( playerDataPanelContainer_T.position.x , Common.SCREEN_SAFE_AREA_BOTTOM + ( ((tk2dBaseSprite)playerDataPanel.type1_background_Sprite).GetBounds().max.y + ((tk2dBaseSprite)playerDataPanel.type2_background_Sprite).GetBounds().extents.y) , playerDataPanelContainer_T.position.z );
		}

		// Centres the defense team dialog vertically in the safe area, keeping its x and z.
		defenseTeamDetailDialog.gameObject.transform.position = new Vector3
									( 
										defenseTeamDetailDialog.gameObject.transform.position.x ,
										Common.SCREEN_SAFE_AREA_CENTER_Y,
										defenseTeamDetailDialog.gameObject.transform.position.z
									);


		return base.OnEnter();
	}

	//-----------------------------------------      
	//  Button Callback Action
	//-----------------------------------------    

	public void EnterArenaFloor()
	{
		AudioController.sfx.Play( TOS.SfxId.MENUOPTION_CLICK );

		// Having no daily battles left blocks entry, except in dan arenas, which skip this check.
		if ( ArenaManager.GetInstance().arenaUser.dailyBattleRemain <= 0 && ArenaManager.GetInstance().selectedArenaType != Stage.Type.ARENA_DAN )
		{
			DialogBuilder d = new DialogBuilder();
			d.SetMessage( Locale.t("DIALOG_507") );
			d.AddButton( Locale.t( "LABEL_OK" ), ()=>{ 
				// With no diamonds the DiamondRequire flow runs and then returns to this view;
				// otherwise ArenaManager refills arena stamina with an empty success callback.
				if( Game.runtimeData.user.diamond <= 0 )
				{
					new DiamondRequire(()=>{ViewController.SwitchView( viewIdentifier );}, false );
				}
				else
				{
					ArenaManager.GetInstance().ArenaStaminaRefill( ()=>{ }, null );
				}
			} );
			d.AddButton( Locale.t( "LABEL_CANCEL" ), null);
			d.Show();
		}
		else
		{
			// Clears the mission-floor flag before Flow.EnterAnrenaFloor, which also receives this
			// view's identifier.
			Game.runtimeData.isEnteringMissionFloor = false;
			Flow.EnterAnrenaFloor( ArenaManager.GetInstance().selectedArenaId , viewIdentifier );
		}
	}

	//-----------------------------------------      
	//  Overridable EventHandler
	//-----------------------------------------  

	public override void BackPressed()
	{
		AudioController.sfx.Play( TOS.SfxId.BACK_PRESS );
		if( ArenaManager.GetInstance().isDanUpgrade )
		{
				// Dan mode refetches the dan floors first. On success it opens the dan facility
				// list with Back leading to the arena menu; on failure a network dialog sends the
				// player to the arena menu with Back leading to the world map.
				Game.ArenaGetDanFloors(
					()=>
					{
						AudioController.sfx.Play( TOS.SfxId.MENUOPTION_CLICK );
						View.ViewData viewData = new View.ViewData();
						viewData.backViewIndex =  ViewIndex.ARENA_MENU;
						ViewController.SwitchView( ViewIndex.ARENA_DAN_FACILITY_LIST , viewData );
					} , 
					()=>
					{
						DialogBuilder dialogBuilder = PresetDialog.Create.Network_Failed( ()=>{ View.ViewData viewData = new View.ViewData(); viewData.backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;  ViewController.SwitchView( ViewIndex.ARENA_MENU , viewData ); } , null );
						dialogBuilder.SetButtonOverrideSpriteName( "dialog_green_btn" , "" , "dialog_green_btn_hover" );
						dialogBuilder.Show();
					}
				);
		}
		else
		{
			// The regular mode refreshes the basic floor list and switches to the facility list
			// only on success; the failure callback does nothing.
			ArenaManager.GetInstance().GetFloorBasicList( ()=>
				{
					ViewController.SwitchView( ViewIndex.ARENA_FACILITY_LIST , viewData );

				} , () => { } , false );
		}
		
		// Called in both modes once the request call has returned.
		base.BackPressed();
	}
	
	public override void OnItemTapped( object data, ScrollMenuOption listOption )
	{
		AudioController.sfx.Play( TOS.SfxId.MENUOPTION_CLICK );
		// The cast expects the ScrollMenuOptionArenaPlayer content that _RenewAdapter builds; data
		// of any other type becomes null here.
		ScrollMenuOptionArenaPlayer.Content selectedItem = data as ScrollMenuOptionArenaPlayer.Content;
		recordDetailDialog.Setup( selectedItem.arenaRankingUser );
		recordDetailDialog.Show();
	}
	
	//-----------------------------------------      
	//  Misc. Function
	//-----------------------------------------  

   protected void _RefreshList( )
   {
      // Scrolls to the top before handing the list a freshly built adapter.
      listPrefab.ForceTop();
      _RenewAdapter();
      listPrefab.Refresh( adapter , true );
   }



   private void _RenewAdapter( )
   {
      // A new adapter replaces the old one. Each ranking user becomes one row with LAST_ONLINE
      // sorting, added in list order.
      adapter = new ListViewAdapter( );

      	foreach(ArenaRankingUser rankingUser in ArenaManager.GetInstance().rankingUserList ) 
      	{
      		adapter.Add( new ScrollMenuOptionArenaPlayer.Content( rankingUser , SortType.LAST_ONLINE ) , string.Empty , - 1 );
		}
   }
}
