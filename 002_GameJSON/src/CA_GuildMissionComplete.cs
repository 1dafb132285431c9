/*
 * Cutscene object that adds only a record-break sound effect to base setup.
 */
using UnityEngine;

public class CA_GuildMissionComplete : CutsceneAnimationObject
{
	public override void OnSetup (object data)
	{
		base.OnSetup (data);
		
		AudioController.sfx.Play (TOS.SfxId.BREAK_RECORD);
	}
}
