/*
 * Cutscene that shows a card icon under a shield overlay. Setup builds the icon from the passed
 * data, each animation frame sets the overlay alpha from curve.x, and the stay phase starts an
 * endless alpha pulse.
 */
using UnityEngine;

public class CA_CardShield : CutsceneAnimationObject
{
	public tk2dSprite shieldOverlay_Sprite;
	
	public Transform cardIconContainer_T;
	
	public override void OnStartAnimation (float offset, Vector3 curve)
	{
		gameObject.transform.localScale = Vector3.one;
		shieldOverlay_Sprite.color = new Color(1, 1, 1, curve.x);
	}
	
	public override void OnSetup (object data)
	{
		if(data != null)
		{
			// When data is non-null it must be a Card, or this cast throws.
			Card c = (Card)data;
			CardIcon cardIcon = CardIcon.Create(c, cardIconContainer_T);
			cardIcon.transform.localScale = Vector3.one;
			cardIcon.transform.localPosition = Vector3.zero;
			cardIcon.GetComponent<Collider>().enabled = false;
			cardIcon.PlayAnimationShinningFast();
		}
		
		base.OnSetup (data);
		AudioController.sfx.Play (TOS.SfxId.MONSTER_LEVEL_UP);
	}
	
	public override void OnStay ()
	{
		base.OnStay ();
		
		// The overlay alpha loops between 0 and 0.45, taking one second each way.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 0.45f, "looptype", iTween.LoopType.pingPong, "time" , 1.0f,
		"onupdate" , (System.Action<object>) (newVal2 => {
			
			shieldOverlay_Sprite.color = new Color(1, 1, 1, (float) newVal2);
			
		})));
	}
}
