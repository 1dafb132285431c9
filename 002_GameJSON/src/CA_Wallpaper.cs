/*
 * Plays a cutscene sound on setup and scales the wallpaper sprite evenly on all axes by the
 * curve's x value on each animation step.
 */
using UnityEngine;

public class CA_Wallpaper : CutsceneAnimationObject
{
	public tk2dSprite wallpaperCutSceneSprite;

	public override void OnStartAnimation(float offset, Vector3 curve)
	{
		transform.localScale = Vector3.one;
		wallpaperCutSceneSprite.scale = new Vector3(curve.x, curve.x, curve.x);
	}

	public override void OnSetup(object data)
	{
		base.OnSetup(data);
		AudioController.sfx.Play(TOS.SfxId.CUTSCENE_FX01);
	}
}
