/*
 * Arena floor list screen. Setup binds each basic floor from ArenaManager to the matching slot in
 * the facilities array, giving it an Arena_Facility card, a press highlight and a tap that loads
 * the floor's details before opening the detail view. It also builds a refresh button that pays
 * coins to regenerate the floors and then reloads this view. It sets up an empty scroll list and
 * fills the win-streak labels from the user's streak count, bonus and end time. Most other
 * overrides only defer to the base class.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameJSON;

public class Arena_FacilityList_View : Arena_ListPrefab_View
{
    public GameObject container_GO;

	public tk2dSprite bgSpr;

    private View.ViewData _viewData = new View.ViewData();

    private float bufferY = Common.ARENA_FACILITY_LIST_BUFFER_Y;

    public override void InfoPressed()
    {
        PresetDialog.Show.Arena_ArenaDescription( ()=>{} , "DIALOG_513" );
    }

    /// <summary>
    /// Serializable so the slots can be filled in the Unity inspector; Hover is the sprite id shown
    /// while pressed, and facility is filled by Setup at runtime.
    /// </summary>
    [System.Serializable]
    public struct ArenaSet
    {
		public tk2dSprite ArenaSprite;
		public int Hover;
		public int Disable;
        public Arena_Facility facility;
        public Transform facilityContainer;
        public Button facilityBtn;
    }

    public ArenaSet[] facilities;

    public Transform refreshBtnContainer;
    public SingleButton refreshBtn;

    public override void Setup( View.ViewData data = null )
    {
        // Moves the container up by bufferY from its current position before the base setup runs.
        container_GO.transform.localPosition = new Vector3( container_GO.transform.localPosition.x , container_GO.transform.localPosition.y + bufferY , container_GO.transform.localPosition.z );


        base.Setup( data );

        this._titleName = Locale.t( "LABEL_1184" );

        this._viewData = data;

        ListViewAdapter adapter = new ListViewAdapter( );

        if( ArenaManager.GetInstance().basicFloorList != null )
        {
            List<GameJSON.ArenaFloorBasic> basicFloorList = ArenaManager.GetInstance().basicFloorList;

            // Floor i goes to facilities[i], so facilities needs at least as many slots as the
            // floor list, or the indexing throws.
            for( int i = 0; i < basicFloorList.Count; i++ )
            {
                ArenaFloorBasic arenaFloorBasic = basicFloorList[ i ];

                //For Nth facility.

                ArenaSet arenaUnderSet = facilities[ i ];

                arenaUnderSet.facility = ResourcesManager.PrefabLoader.Load<Arena_Facility>( ResourcesManager.PrefabLoader.ID.Arena_Facility_Prefab , facilities[ i ].facilityContainer );
                arenaUnderSet.facility.Setup( arenaFloorBasic );
		// The highlight starts hidden; it is shown with the Hover sprite on finger down and hidden
		// on finger up.
		arenaUnderSet.ArenaSprite.gameObject.SetActive(false);
				
		arenaUnderSet.facilityBtn.onFingerDown = (Vector2 position) =>
		{
						arenaUnderSet.ArenaSprite.gameObject.SetActive(true);
						arenaUnderSet.ArenaSprite.SetSprite( arenaUnderSet.Hover );
		};

		arenaUnderSet.facilityBtn.onFingerUp = (Vector2 position) =>
		{
			arenaUnderSet.ArenaSprite.gameObject.SetActive(false);							
		};
		
		arenaUnderSet.facilityBtn.onFingerMove = (Vector2 position) =>
		{
						BoxCollider boxCollier = arenaUnderSet.facilityBtn.GetComponent<BoxCollider>(); 
						Bounds bounds = boxCollier.bounds;
						// While the finger is dragged, the highlight stays on only inside the
						// button collider's bounds, tested at the button's own z so that only x
						// and y decide.
						if( bounds.Contains( new Vector3( position.x , position.y , arenaUnderSet.facilityBtn.transform.position.z ) ) == false )
						{
							arenaUnderSet.ArenaSprite.gameObject.SetActive(false);
						}
						else
						{
							arenaUnderSet.ArenaSprite.gameObject.SetActive(true);
						}
		};
		
                arenaUnderSet.facilityBtn.onTap = () => { 
                    AudioController.sfx.Play( TOS.SfxId.MENUOPTION_CLICK );
                    View.ViewData viewData = new View.ViewData();
                    viewData.backViewIndex = viewIdentifier;

                    // The floor id and the fixed ARENA type are set inside the switch callback,
                    // then the details are fetched. Success opens the detail view with Back
                    // returning here; failure switches to backViewIndex, which is also this view.
                    ViewController.SwitchView( ()=> {
						ArenaManager.GetInstance().selectedArenaId = arenaUnderSet.facility.floor.arenaId;
							
							ArenaManager.GetInstance().selectedArenaType = Stage.Type.ARENA;/*for list fixed arena only.*/
							ArenaManager.GetInstance().GetFloorDetails( ArenaManager.GetInstance().selectedArenaId, ()=>
							{
								ViewController.SwitchView( ViewIndex.ARENA_FACILITY_DETAIL , viewData );
							},
							()=>
							{
								ViewController.SwitchView( viewData.backViewIndex );
							});
                    });
                };
            }
        }

        listPrefab = ListPrefab.Create( transform, (float position) => { _storedPosition = position; } );

        //set up button
        refreshBtn = SingleButton.Create( refreshBtnContainer );
        refreshBtn.SetUp( Locale.t( "MENU_256" , new object[] { "@num" , ArenaManager.GetInstance().arenaUser.refreshRemain} ) , "dialog_green_btn" , "" , "dialog_green_btn_hover" );
        refreshBtn.onTap = ()=>{ 
            AudioController.sfx.Play( TOS.SfxId.MENUOPTION_CLICK );
            // A refresh limit of 0 allows refreshing whatever refreshRemain says; otherwise at
            // least one refresh must remain.
            if(ArenaManager.GetInstance().arenaUser.refreshRemain > 0 || ArenaManager.GetInstance().limitations.refreshLimit == 0)
            {
                {
                    // Current coins must cover the regen cost before the confirmation dialog
                    // appears; it shows both amounts.
                    if( Game.runtimeData.user.coin >= ArenaManager.GetInstance().limitations.arenaFloorRegenCoin )
                    {
                        PresetDialog.Basic.MessageOKCancel( 
                            Locale.t( "DIALOG_1006" , new object[] { "@money1" , Common.number( ArenaManager.GetInstance().limitations.arenaFloorRegenCoin ) , "@money2" , Common.number( Game.runtimeData.user.coin ) } ) ,
                            ()=>{
                                Game.ArenaRegenFloor(
                                    ()=>{ 
                                        View.ViewData viewData = new View.ViewData();
                                        // After a successful regeneration the view reloads itself,
                                        // keeping the back target from the data Setup received.
                                        viewData.backViewIndex = data.backViewIndex;
                                        ViewController.SwitchView( viewIdentifier , viewData ); 
                                    },
                                    ()=>{ 
                                        Debug.Log( "Connection Error" );
                                        PresetDialog.Create.Network_Failed( ()=>{} , null ).Show();  
                                    }
                                );
                            } 
                        ).Show();
                    }
                    else
                    {
                        PresetDialog.Show.DisplayInsufficientCoinDialog( ()=>{ } );
                    }
                }
            }
            else
            {
                DialogBuilder dialogBuilder = new DialogBuilder();
                dialogBuilder.SetTitle( Locale.t( "LABEL_1477" ) );
                dialogBuilder.AddButton( Locale.t( "LABEL_OK" ) );
                dialogBuilder.Show();
            }
        };

        _storedPosition = 0;
        // The list gets the adapter created earlier in Setup, to which nothing is added, so it
        // starts empty at position 0.
        listPrefab.Setup(adapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionWithIcon_Prefab, _storedPosition, false, ScrollAlign.LEFT, 35f, false);

        // Remaining streak time in seconds, negative once the end time has passed.
        int expiredTimeStamp = ArenaManager.GetInstance().arenaUser.streak.endTime - Common.getTimeStamp();    // second of remaining
        TimeSpan timeSpan = new TimeSpan( 0, 0, expiredTimeStamp ); // days, hour, min, sec
        double totalSeconds = timeSpan.TotalSeconds;
        // Three cases. No streak and expired hides the bonus block; no streak but still running
        // shows a count of 0 moved 169.6 to the right with the bonus and end labels hidden; a
        // streak shows its count, bonus and time left.
        if ( ArenaManager.GetInstance().arenaUser.streak.count == 0 && totalSeconds < 0 )
        {
            bonusContainer.SetActive( false );
        }
        else if ( ArenaManager.GetInstance().arenaUser.streak.count == 0 )
        {
            countLbl.Text = Locale.t( "LABEL_1256" , new object[] { "@num" , "0" } );
            countLbl.gameObject.transform.Translate( new Vector3( 169.6f, 0, 0 ) );
            bonusLbl.gameObject.SetActive( false );
            endTimeLbl.gameObject.SetActive( false );
        }
        else
        {
            countLbl.Text = Locale.t( "LABEL_1256" , new object[] { "@num" , Common.number( ArenaManager.GetInstance().arenaUser.streak.count ) } );
            bonusLbl.Text = Locale.t( "LABEL_1257" , new object[] { "@num" , Common.number( ArenaManager.GetInstance().arenaUser.streak.bonus ) } );

            string endStr = Common.GetTimeLeftString( timeSpan );
            endTimeLbl.Text = endStr;
        }
    }

    public override void SetupTitleBar()
    {
        base.SetupTitleBar();
    }


    public override bool ShouldEnterScene()
    {
        return base.ShouldEnterScene();
    }

    public override float OnEnter() 
    {
        return base.OnEnter();
    }

    public override void OnEnterDidFinish()
    {
        base.OnEnterDidFinish();
        // Turns the arena header's Mode off only after entry has finished.
        MenuLayer.GetArenaHeader().Mode = false;
    }

    //-----------------------------------------      
    //  Overridable EventHandler
    //-----------------------------------------  

    public override void BackPressed()
    {
        AudioController.sfx.Play( TOS.SfxId.BACK_PRESS );
        ViewController.SwitchView( ViewIndex.ARENA_MENU );

        base.BackPressed();
    }

    public override void OnItemTapped( object data, ScrollMenuOption listOption )
    {
        AudioController.sfx.Play( TOS.SfxId.MENUOPTION_CLICK );
    }

    public override float OnExit()
    {
        return base.OnExit();
    }

    //-----------------------------------------      
    //  Score relates.
    //-----------------------------------------      

	public GameObject bonusContainer;
	public TextContent countLbl;
	public TextContent bonusLbl;
	public TextContent endTimeLbl;

    /// <summary>
    /// Static and separate from the detail view's field; the list's scroll callback writes it and
    /// Setup resets it to 0.
    /// </summary>
    private static float _storedPosition = 0;
}
