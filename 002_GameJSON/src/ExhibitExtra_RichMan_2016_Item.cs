using UnityEngine;
using System.Collections.Generic;
using static Game;
using TO;

/// <summary>
/// Bingo grid cell with three icon looks: suffix _A unclaimed, _B claimed by another guild member,
/// _C claimed by this player.
/// </summary>
public class ExhibitExtra_RichMan_2016_Item : TO.Button {
	public List <GuildShowRoomItem> myShowRoomItemList ;
	public int itemID = 0 ; 
	public bool isGuildClaimed = false ;
	public bool isSelfClaimed = false ;

	public tk2dSprite mIconSprite ;
	public BoxCollider mCollider ;

	private System.Action <List<GuildShowRoomItem>, int> myOnTapAction ;


	public void SetItem(
		int id, 
		List <GuildShowRoomItem> itemsCollectedByGuild
		)
	{
		// SetItem only shows the _A icon with its collider off; SetItemClaimStatus must run
		// afterwards for the cell to become tappable.
		itemID = id ;
		if( mIconSprite != null ) {
			mIconSprite.SetSprite( "ITEM_" + itemID.ToString() + "_A" ) ;
			// The collider is resized to the sprite bounds so the tap area matches the icon
			// whatever its size.
			mCollider.center = mIconSprite.GetBounds().center ;
			mCollider.size = mIconSprite.GetBounds().size ;
			mCollider.enabled = false ;
		}

		myShowRoomItemList = itemsCollectedByGuild ;
	}

	public void SetScale( Vector3 scale )
	{
		gameObject.transform.localScale = scale ;
	}

	public void SetAlpha( float alpha )
	{
		// only set the alpha of full-color icons
		if( isSelfClaimed ) {
			if( mIconSprite != null ) {
				mIconSprite.color = new Color( alpha, alpha, alpha, alpha ) ;
			}
		}
		// set the alpha of alpha icons
		else {
			if( mIconSprite != null ) {
				mIconSprite.color = new Color( alpha* 0.5f, alpha* 0.5f, alpha* 0.5f, alpha ) ;
			}
		}
	}



	/* Build item */
	public void SetItemSprite()
	{
		if( isGuildClaimed ) {
			// if the BINGO ITEM is created by the guild member, then use the full color icon
			if( isSelfClaimed ) {
				mIconSprite.SetSprite( "ITEM_" + itemID.ToString() + "_C" ) ;
				mIconSprite.color = new Color( 1.0f, 1.0f, 1.0f ) ;
			}
			// if the BINGO ITEM is created by other members, then use the 50% color icon
			else {
				mIconSprite.SetSprite( "ITEM_" + itemID.ToString() + "_B" ) ;
				mIconSprite.color = new Color( 0.2509804f, 0.2509804f, 0.2509804f ) ;
			}

			mCollider.center = mIconSprite.GetBounds().center ;
			mCollider.size = mIconSprite.GetBounds().size ;
			mCollider.enabled = true ;

			mIconSprite.gameObject.SetActive( true ) ;
		}
		// if the BINGO ITEM is not created by the guild member, then use the 0% color icon
		else {
			// The unclaimed branch leaves the collider and colour as they were, so a cell claimed
			// earlier stays tappable.
			mIconSprite.SetSprite( "ITEM_" + itemID.ToString() + "_A" ) ;
		}
	}

	// this func should be called by exhibitExtra_RichMan_2016 when building the items
	public void SetItemClaimStatus( bool isGuildClaimed, bool isSelfClaimed )
	{
		this.isGuildClaimed = isGuildClaimed ;
		this.isSelfClaimed = isSelfClaimed ;
		if( mIconSprite != null ) {
			SetItemSprite() ;
		}
	}

	public void SetOnTapAction( System.Action <List<GuildShowRoomItem>, int> onTapAction )
	{
		myOnTapAction = onTapAction ;
		// Taps are ignored while the board has been dragged, so a scroll is not taken as a
		// selection.
		onTap = ( ) => {
			if( !ExhibitExtra_RichMan_2016.haveMoved ) {
				// FindIndex gives -1 when the item is absent from the guild list; the callback
				// receives that -1 as is.
				int idx = myShowRoomItemList.FindIndex ( (GuildShowRoomItem _item) => { return _item.itemId == itemID ;} ) ;
				myOnTapAction.Invoke( myShowRoomItemList , idx ) ;
			}
			
		} ;
	}
}
