/*
 * Builds a 5x5 bingo board of robot tiles from the exhibit data and marks the items the guild has
 * collected. If every tile is complete, it shows one of three robot show modes, which the three
 * colored buttons switch between. Otherwise it shows the dead robot scene and disables those
 * buttons. Mode switches go through ChangeExhibitMode, which hides the old mode, waits, shows the
 * new one and plays the screen-change frames, while isAnimating blocks taps. The remaining
 * overrides supply tile callbacks, sprite names, scale and alpha to the shared exhibit code.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Game;
using UI;

public class ExhibitExtra_Robot : ExhibitExtra_Prefab {

	public tk2dSpriteCollectionData SpriteCollectionData ;
	/// <summary>
	/// Holds tiles keyed by item id and is created in SetUp. Add throws on a repeated id, and
	/// SetOnTouchAction and SetComponentAlpha read this dictionary, so they need SetUp to have run
	/// first.
	/// </summary>
	public Dictionary <int, ExhibitExtra_Robot_Item> dictOfItem ;

	private Vector3 ItemInitialPos = new Vector3 ( -212f, -71f, 400f ) ;
	private Vector3 NextItemPos ;
	private const float ItemSize = 86f ;
	private Vector3 ItemScale = new Vector3( 0.22f, 0.22f, 0.22f ) ;

	private Vector3 IconScale = new Vector3( 0.22f, 0.22f, 0.22f ) ;

	private const int ROW = 5 ;
	private const int COL = 5 ;
	private const int Row = 5 ;

	/// <summary>
	/// Holds tiles by row and column in placement order. The completion check in SetUp reads all 25
	/// cells, so SetUp expects exactly 25 items.
	/// </summary>
	public ExhibitExtra_Robot_Item[,] bingoItems = new ExhibitExtra_Robot_Item[ROW, COL] ;

	public GameObject AllCollectedObject ;
	public GameObject UnCollectedObject ;

	public MeshRenderer redBtnGlow ;
	public MeshRenderer blueBtnGlow ;
	public MeshRenderer yellowBtnGlow ;

    public Button redBtn, blueBtn, yellowBtn ;

	public Animation redGlowAnim ;
	public Animation blueGlowAnim ;
	public Animation yellowGlowAnim ;

    private RobotExhibitMode exhibitMode = RobotExhibitMode.DEAD ;
	/// <summary>
	/// Set from the start of a mode change until EndAnimation runs 0.5 s after the new mode is
	/// shown, and the button handlers ignore taps while it is set.
	/// </summary>
	private bool isAnimating = false ;

	public ExhibitExtra_RobotBubbleTubMode  bubbleTubMode ;
    public ExhibitExtra_RobotFireworkMode fireWorkMode ;
    public ExhibitExtra_RobotLoveMode loveMode ;
    public ExhibitExtra_RobotIncomplete deadMode ;

	public tk2dSprite screenChange ;

	public string[] screenChangeNames ;

	public GameObject fullHeart ;

	public tk2dSprite[] sprNeedUpdate ;
	public GameObject[] particles ;
	private bool isUpdateColor ;

	public Button crossBtn ;

	public enum RobotExhibitMode {
		DEAD,
		BUBBLETUB,
        FIREWORK,
		LOVE
	}

	public override void SetUp(ExhibitBoard_Prefab_Data data, List <GuildShowRoomItem> itemsCollectedByGuild)
    {
		// Moves the exhibit to z -250, sets topLowBorder's z to 0 and pushes lowBorder 1000
		// further along z.
		gameObject.transform.localPosition = new Vector3 (0, 0, -250); 
        topLowBorder.transform.localPosition = new Vector3(topLowBorder.transform.localPosition.x, topLowBorder.transform.localPosition.y, 0f);
        lowBorder.transform.localPosition += new Vector3(0, 0, 1000);


        dictOfItem = new Dictionary<int, ExhibitExtra_Robot_Item>();
		NextItemPos = ItemInitialPos;

		int count = 1;
		int line = 0;

        for ( int i = 0; i < data.items_id.Length; i++ ) {
            ExhibitExtra_Robot_Item item_prefab = ResourcesManager.PrefabLoader.Load<ExhibitExtra_Robot_Item>
                (ResourcesManager.PrefabLoader.ID.ExhibitExtra_Robot_Item_Prefab, gameObject.transform );

			item_prefab.SetItem( data.items_id[ i ], data.bingoIcon_id[ i ], data.bingoCompleted[ i ], itemsCollectedByGuild ) ;
			item_prefab.gameObject.transform.localPosition = NextItemPos;
			item_prefab.SetScale(ItemScale);
			dictOfItem.Add(item_prefab.ItemId, item_prefab);
			bingoItems[line, count - 1] = item_prefab;


            if (count % 5 == 0)
            {
                NextItemPos.y -= ItemSize;
                NextItemPos.x = ItemInitialPos.x;
                count = 1;
				line++;
            }
            else
            {
                NextItemPos.x += ItemSize;
                count++;
            }
        }

        // Marks each guild-collected item on its tile. Every collected itemId must be on this
        // board, since the dictionary indexer throws on a missing key.
        for (int i = 0; i < itemsCollectedByGuild.Count; i++)
        {
            dictOfItem[itemsCollectedByGuild[i].itemId].SetItemClaimStatus();
        }

		// The board counts as complete only if all 25 tiles report BingoCompleted.
		bool isAllItemClaimed = true ;
		for ( int i = 0 ; i < 5 ; i++ ) {
			for ( int j = 0 ; j < 5 ; j++ ) {
				if( !bingoItems[i,j].BingoCompleted ) {
					isAllItemClaimed = false ;
					break ;
				}
			}
		}

		AllCollectedObject.SetActive( isAllItemClaimed ) ;

		UnCollectedObject.SetActive( !AllCollectedObject.activeSelf ) ;

		// On a complete board, the balloon group is parked under AllCollectedObject and bubble-tub
		// mode is shown first. Each button then switches to its own mode unless that mode is
		// already showing or a switch is running.
		if( isAllItemClaimed ) {
			loveMode.Setup( AllCollectedObject.transform ) ;
            ChangeExhibitMode ( RobotExhibitMode.BUBBLETUB, true ) ;
			redBtn.onTap = () => {
				if( exhibitMode != RobotExhibitMode.LOVE && !isAnimating ) {
					AudioController.sfx.Play( Sound1.instance.LoadSound1( Sound1.Sound1AudioClip.EASTER_2017_COIN ) ) ;
					ChangeExhibitMode ( RobotExhibitMode.LOVE ) ;
				}
			} ;
			
			blueBtn.onTap = () => {
				if( exhibitMode != RobotExhibitMode.FIREWORK && !isAnimating ) {
					AudioController.sfx.Play( Sound1.instance.LoadSound1( Sound1.Sound1AudioClip.EASTER_2017_COIN ) ) ;
					ChangeExhibitMode ( RobotExhibitMode.FIREWORK ) ;
				}
			} ;
			
			yellowBtn.onTap = () => {
				if( exhibitMode != RobotExhibitMode.BUBBLETUB && !isAnimating ) {
					AudioController.sfx.Play( Sound1.instance.LoadSound1( Sound1.Sound1AudioClip.EASTER_2017_COIN ) ) ;
					ChangeExhibitMode ( RobotExhibitMode.BUBBLETUB ) ;
				}
			} ;

			fullHeart.gameObject.SetActive( true ) ;
			isUpdateColor = true ;
			for(var i = 0; i < particles.Length; i ++){
				particles[i].SetActive(true) ;
			}
		}
		else {
            // On an incomplete board, only the dead scene is shown and the three mode buttons are
            // disabled.
            ChangeExhibitMode ( RobotExhibitMode.DEAD, true ) ;

			redBtn.enabled = false ;
			blueBtn.enabled = false ;
			yellowBtn.enabled = false ;

			fullHeart.gameObject.SetActive( false ) ;
			isUpdateColor = false ;
			for(var i = 0; i < particles.Length; i ++){
				particles[i].SetActive(false) ;
			}
		}

		var msg = new string[] {
			"LABEL_1733",
			"LABEL_1734",
			"LABEL_1735"
		};
		var option = new string[] {
			"LABEL_1736",
			"LABEL_1737",
			"LABEL_1738"
		};

        // Opens a confirm dialog whose OK button opens a second dialog. Random.Range(0, 3) returns
        // 0, 1 or 2 because the integer upper bound is exclusive, and that one index picks the
        // reply from msg and its button label from option. Cancel just closes the dialog.
        crossBtn.onTap = () => {
            var dialog = new DialogBuilder();
            dialog.SetMessage(Locale.t("LABEL_1732"), 0F);
            dialog.AddButton(Locale.t("LABEL_OK"), () => {
                var odds = Random.Range(0, 3);

                var secondDialog = new DialogBuilder();
                secondDialog.SetMessage(Locale.t(msg[odds]), 0F);
                secondDialog.AddButton(Locale.t(option[odds]), () => {
                    return;
                });
                secondDialog.Show();
                return;
            });

            dialog.AddButton(Locale.t("LABEL_CANCEL"), () => {
                return;
            });

            dialog.Show();
            return;
        };

		// Runs after SetScale, so every tile ends at 0.2 rather than ItemScale's 0.22.
		for ( int i = 0 ; i < data.items_id.Length ; i++ ) {
			dictOfItem[ data.items_id[ i ] ].gameObject.transform.localScale = new Vector3( 0.2f, 0.2f, 0.2f ) ;
		}
	}

	private void Update()
	{
		if( isUpdateColor ) {
			for( int i = 0 ; i < sprNeedUpdate.Length ; i++ ) {
				sprNeedUpdate[ i ].ForceUpdateColor() ;
			}
		}
	}

    /// <summary>
    /// Switches modes in two passes. A normal call turns off the glows, plays the target button's
    /// glow animation and hides the current mode, which plays the screen frames backward through
    /// ScreenEnd. ChangeModeCo then waits 0.5 s and calls back with isInitial true. That pass
    /// records the mode, shows it with ScreenStart and ScreenEnd as callbacks, and EndAnimation
    /// clears isAnimating 0.5 s later, so a switch blocks the buttons for about 1 s. DEAD has no
    /// glow and no hide step.
    /// </summary>
    private void ChangeExhibitMode ( RobotExhibitMode mode, bool isInitial = false ) 
    {
		isAnimating = true ;
        redBtnGlow.enabled = false;
        blueBtnGlow.enabled = false;
        yellowBtnGlow.enabled = false;

        switch (mode) {
			case RobotExhibitMode.BUBBLETUB:
				yellowGlowAnim.Play() ;
				break ;
			case RobotExhibitMode.FIREWORK:
				blueGlowAnim.Play() ;
				break ;
			case RobotExhibitMode.LOVE:
				redGlowAnim.Play() ;
				break ;
			}

        if ( isInitial ) {
            exhibitMode = mode;
			switch (exhibitMode) {
			case RobotExhibitMode.DEAD:
				deadMode.Show ( ScreenStart, ScreenEnd ) ;
				break ;
			case RobotExhibitMode.BUBBLETUB:
                bubbleTubMode.gameObject.SetActive(true);
                bubbleTubMode.Show(ScreenStart, ScreenEnd);
				break;
			case RobotExhibitMode.FIREWORK:
                fireWorkMode.gameObject.SetActive(true);
                fireWorkMode.Show(ScreenStart, ScreenEnd);
				break ;
			case RobotExhibitMode.LOVE:
				loveMode.gameObject.SetActive( true ) ;
				loveMode.Show( ScreenStart, ScreenEnd ) ;
				break ;
			}

            StartCoroutine(EndAnimation());
        }
		else {
            switch ( exhibitMode ) {
                case RobotExhibitMode.BUBBLETUB:
                    bubbleTubMode.Hide ( ) ;
                    break ;
                case RobotExhibitMode.FIREWORK:
                    fireWorkMode.Hide ( ) ;
				break ;
			case RobotExhibitMode.LOVE:
				loveMode.Hide ( ) ;
				break ;
			}
            StartCoroutine ( ChangeModeCo ( mode, true ) ) ;
		}
	}

    private IEnumerator EndAnimation()
    {
        yield return new WaitForSeconds(0.5F);
        isAnimating = false;
    }

    /// <summary>
    /// Deactivates all three show modes before re-entering ChangeExhibitMode, so only the newly
    /// shown one ends up active; deadMode is left as it is.
    /// </summary>
    private IEnumerator ChangeModeCo( RobotExhibitMode mode, bool isInitial = false ) 
    {
        yield return new WaitForSeconds(0.5F);
		bubbleTubMode.gameObject.SetActive(false);
		fireWorkMode.gameObject.SetActive(false);
		loveMode.gameObject.SetActive(false);
		ChangeExhibitMode( mode, isInitial ) ;
	}

    private void ScreenStart()
    {
		StartCoroutine( ScreenChangeCo( true ) );
	}

    private void ScreenEnd()
    {
        StartCoroutine( ScreenChangeCo( false ) );
    }

	/// <summary>
	/// Plays screenChangeNames as frames, 0.05 s each: forward when a mode is shown and backward
	/// when one is hidden. With 10 names a pass takes 0.5 s, after which the sprite is hidden.
	/// </summary>
	private IEnumerator ScreenChangeCo( bool isStart ) 
	{
		screenChange.gameObject.SetActive( true ) ;
		if( isStart ) {
            for (int i = 0; i < screenChangeNames.Length; i++)
            {
				screenChange.SetSprite( screenChangeNames[ i ] ) ;
				yield return new WaitForSeconds( 0.05f ) ;
				
			}
		}
		else {
			for( int i = screenChangeNames.Length - 1 ; i >= 0; i-- ) {
				screenChange.SetSprite( screenChangeNames[ i ] ) ;
				yield return new WaitForSeconds( 0.05f ) ;
			}
		}
		screenChange.gameObject.SetActive( false ) ;
	}

	#region Event Handler

	private void OnItemClicked(int itemIDClicked)
	{
		AudioController.sfx.Play ( TOS.SfxId.MENUOPTION_CLICK ) ;
	}

	#endregion

	#region Motion/Animation

	public override tk2dSpriteCollectionData GetSpriteCollecionData(int item_id)
	{
        return SpriteCollectionData ;
	}

	public override void ItemTouch (int item_id)
	{
		
	}

	#endregion

	// this override happens when a user taps the item
	public override void SetOnTouchAction( System.Action <List<GuildShowRoomItem>,int> onTap )
	{
        // Gives every tile the same tap callback; because SetUp creates dictOfItem, this must be
        // called after it.
        if ( dictOfItem.Count > 0 ) {
			foreach( KeyValuePair <int, ExhibitExtra_Robot_Item> _itemKVPair in dictOfItem ) {
				_itemKVPair.Value.SetOnTapAction( onTap ) ;
			}
		}
	}

	/// <summary>
	/// Builds the icon sprite name from the id, so for example 12 gives ICON_12_B.
	/// </summary>
	public override string GetSpriteName (int iconId)
	{
		return "ICON_" + iconId + "_B";
	}

	public override Vector2 GetSpriteOffset(int item_id)
	{
        return Vector2.zero ;
	}

	public override Vector2 GetSpriteScale(int item_id)
	{
		return IconScale ;
	}

	public override bool OverRideExhibitItem()
	{
		return true ;
	}

	/// <summary>
	/// Applies alpha to the tiles only, and isFadeOut is not read.
	/// </summary>
	public override void SetComponentAlpha( float alpha, bool isFadeOut )
	{
		foreach( KeyValuePair <int, ExhibitExtra_Robot_Item> _itemKVPair in dictOfItem ) {
			_itemKVPair.Value.SetAlpha( alpha ) ;
        }
	}

    public void FixedUpdate()
    {
        
    }

	public override void FadeComplete ()
	{
	}

    public override void SetFocus(bool isFocus)
    {
    }

    public override void OnEnter()
    {
    }

    public override void OnExit()
    {
    }
}
