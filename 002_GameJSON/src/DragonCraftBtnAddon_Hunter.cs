/*
 * Shows the ready, clicked and active visuals by state and plays the particles under the matching
 * object: ready ones on Ready, clicked ones on Triggered, active ones on Actived. The clicked
 * object stays visible through Triggered and Actived, and 2.2 seconds after Actived the icon goes
 * back to Off through SetStatus.
 */
using UnityEngine;

public class DragonCraftBtnAddon_Hunter : DragonCraftAddonIconHandler {
	protected override void UpdateStatus(IconStatus input)
	{
		btnReadyAddon.SetActive (input == IconStatus.Ready);
		btnActiveAddon.SetActive (input == IconStatus.Actived);
		switch(input){
		case IconStatus.Off:
			btnClickedAddon.SetActive (false);
			break;
		case IconStatus.Ready:
			btnClickedAddon.SetActive (false);
			foreach (ParticleSystem part in btnReadyAddon.GetComponentsInChildren<ParticleSystem>()) {
				part.Play ();
			}
			break;
		case IconStatus.Triggered:
			btnClickedAddon.SetActive (true);
			foreach (ParticleSystem part in btnClickedAddon.GetComponentsInChildren<ParticleSystem>()) {
				part.Play ();
			}
			break;
		case IconStatus.Actived:
			btnClickedAddon.SetActive (true);
			foreach (ParticleSystem part in btnActiveAddon.GetComponentsInChildren<ParticleSystem>()) {
				part.Play ();
			}
			Invoke ("ActiveIconOff", 2.2f);
			break;
		}

		base.UpdateStatus (input);
	}

	void ActiveIconOff()
	{
		SetStatus (IconStatus.Off);
	}
}
