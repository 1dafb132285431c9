/*
 * Places one exhibit sprite under a given parent at a set local position and scale, wires its
 * button's tap callback and records the item id. SetTransparent dims the sprite to 60% alpha or
 * restores it to full alpha.
 */
using UnityEngine;

public class ExhibitBigItem_Prefab : MonoBehaviour {

	public tk2dSprite icon_Sprite;
	public Button icon_btn;
	public bool shouldTransparent = false;
	public int item_id = 0;
	public BoxCollider icon_collider;
	
	public void SetUp( tk2dSpriteCollectionData exhibitItem_collection , string exhibitItem_Name , Vector2 position , Vector2 popupScale , int item_id , Transform parent , System.Action ontap = null)
	{			
		icon_Sprite.SetSprite( exhibitItem_collection , exhibitItem_Name);
		// The callback is always replaced, so a call without ontap clears any earlier handler.
		icon_btn.onTap = ontap;
		this.item_id = item_id;
		
		transform.parent = parent;
		icon_Sprite.transform.localPosition = new Vector3( position.x , position.y , 0);
		icon_Sprite.GetComponent<Renderer>().enabled = true;
		
		icon_Sprite.transform.localScale = new Vector3(popupScale.x , popupScale.y , 1);	

	}
	
	public void SetTransparent( bool isTransparent )
	{
		// Without a sprite, the shouldTransparent flag is also left unchanged.
		if( icon_Sprite != null)
		{
			shouldTransparent = isTransparent;
			
			if( isTransparent )
			{
				icon_Sprite.color = new Color( 1f , 1f , 1f , 0.6f);
			}
			else
			{
				icon_Sprite.color = new Color( 1f , 1f , 1f , 1f);
			}
		}
	}
}
