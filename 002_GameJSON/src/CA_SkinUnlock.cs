/*
 * Skin-unlock cutscene driven by static IDs that callers set before setup. Setup builds a card
 * icon for that monster and skin, hands its sprite view and frame to AddSprite, and plays a sound.
 * Animation frames scale the icon container by curve.x.
 */
using UnityEngine;

public class CA_SkinUnlock : CutsceneAnimationObject
{
	public static int monsterId = -1;
	public static int skinId = -1;

	public Transform container_T;
	
	public override void OnSetup (object data)
	{
		base.OnSetup (data);
		
		// Both IDs must be positive. Only monsterId is reset to -1, so each assignment of
		// monsterId yields one icon while skinId keeps its last value.
		if( monsterId > 0 && skinId > 0 )
		{
			CardIcon cardIcon = CardIcon.Create(new Card(monsterId, 1, 1, 0, 0, skinId), container_T);
			cardIcon.PlayBackgroundGrow();
			cardIcon.transform.localPosition = new Vector3( -50, 50, 0 );
			cardIcon.transform.localScale = Vector3.one;
			cardIcon.enableLongTap = false;

			AddSprite(cardIcon.cardIconSpriteView);
			AddSprite(cardIcon.frame_Sprite);

			monsterId = -1;
		}

		iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0.5f, "time", .8f, "looptype", iTween.LoopType.pingPong,
		"onupdate" , (System.Action<object>) (i => {

		})));
		
		AudioController.sfx.Play(TOS.SfxId.CUTSCENE_FX01);
	}

	public override void OnStartAnimation (float offset, Vector3 curve)
	{
		transform.localScale = Vector3.one;
		container_T.localScale = new Vector3(curve.x, curve.x, curve.x);
	}
}
