/*
 * Rune-inventory cutscene that plays a sound after base setup and, while animating, scales its
 * single sprite uniformly by curve.x.
 */
using UnityEngine;

public class CA_RunesInventory : CutsceneAnimationObject
{
    public tk2dSprite sprite;

	public override void OnSetup (object data)
	{
		base.OnSetup (data);

        AudioController.sfx.Play (TOS.SfxId.CUTSCENE_FX01);
	}

	public override void OnStartAnimation (float offset, Vector3 curve)
	{
		transform.localScale = Vector3.one;
		sprite.transform.localScale = new Vector3(curve.x, curve.x, curve.x);
	}
}
