/*
 * Stage-clear cutscene with a flag and two swords. During the animation, curve.x sets all three
 * overlay alphas, and curve.y and curve.z set the two sword positions through Common.GetNormal
 * from fixed offsets and 0. Once the stay phase begins, a looping tween pulses the overlays
 * together.
 */
using UnityEngine;

public class CA_StageClear : CutsceneAnimationObject
{
	public tk2dSprite flagOverlay_Sprite;
	public tk2dSprite sword01Overlay_Sprite;
	public tk2dSprite sword02Overlay_Sprite;
	
	public GameObject flag_GO;
	public GameObject sword01_GO;
	public GameObject sword02_GO;
	
	public override void OnStartAnimation (float offset, Vector3 curve)
	{
		gameObject.transform.localScale = Vector3.one;
		flagOverlay_Sprite.color = new Color(1, 1, 1, curve.x);
		sword01Overlay_Sprite.color = new Color(1, 1, 1, curve.x);
		sword02Overlay_Sprite.color = new Color(1, 1, 1, curve.x);
		
		
		// The swords use mirrored x values, -130 and 130, and the same y of 160. Each sword keeps
		// its current z.
		float x = Common.GetNormal(-130, 0, curve.y);
		float y = Common.GetNormal(160, 0, curve.y);
		float x1 = Common.GetNormal(130, 0, curve.z);
		float y1 = Common.GetNormal(160, 0, curve.z);
		
		sword01_GO.transform.localPosition = new Vector3(x, y, sword01_GO.transform.localPosition.z);
		sword02_GO.transform.localPosition = new Vector3(x1, y1, sword02_GO.transform.localPosition.z);
	}

	public override void OnSetup (object data)
	{

		base.OnSetup (data);
		
		AudioController.sfx.Play (TOS.SfxId.STAGE_CLEAR);
	}

	public override void OnStay ()
	{
		base.OnStay ();
		
		// Alpha loops between 0 and 0.35 each second. One value feeds all three overlays, so they
		// pulse in sync.
		iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 0.35f, "looptype", iTween.LoopType.pingPong, "time" , 1f,
		"onupdate" , (System.Action<object>) (newVal2 => {

			float val = (float)newVal2;
			flagOverlay_Sprite.color = new Color(1, 1, 1, val);
			sword01Overlay_Sprite.color = new Color(1, 1, 1, val);
			sword02Overlay_Sprite.color = new Color(1, 1, 1, val);
			
		})));
	}
}
