/*
 * Inventory cutscene. Setup loops the card overlay alpha between 0 and 0.7 and plays a sound. Each
 * animation frame scales the inventory sprite by curve.x and the card sprite by curve.y.
 */
using UnityEngine;

public class CA_Inventory : CutsceneAnimationObject
{
	public tk2dSprite Inventory_Sprite;
	public tk2dSprite InventoryCard_Sprite;
	public tk2dSprite InventoryCardOverlay_Sprite;
	
	
	public override void OnSetup (object data)
	{
		base.OnSetup (data);
		
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 0.7f, "time", .8f, "looptype", iTween.LoopType.pingPong,
		"onupdate" , (System.Action<object>) (i => {
		
			InventoryCardOverlay_Sprite.color = new Color(1, 1, 1, (float)i);
			
		})));
		
		AudioController.sfx.Play (TOS.SfxId.CUTSCENE_FX01);
	}

	public override void OnStartAnimation (float offset, Vector3 curve)
	{
		// The root is reset to unit scale so that only the child sprites follow the curve.
		transform.localScale = Vector3.one;
		Inventory_Sprite.transform.localScale = new Vector3(curve.x, curve.x, curve.x);
		InventoryCard_Sprite.transform.localScale = new Vector3(curve.y, curve.y, curve.y);
	}
}
