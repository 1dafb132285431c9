/*
 * Shows the ready visuals in Ready and Triggered, the ring only in Triggered and the active
 * visuals in Actived, then returns to Off 2.2 seconds after Actived. FixedUpdate spins every
 * rtObj.
 */
using UnityEngine;

public class DragonCraftBtnAddon_Apex : DragonCraftAddonIconHandler {
	[SerializeField]private GameObject ring;
	[SerializeField]private Vector3 vec;

	[SerializeField] private Transform[] rtObj = new Transform[0];
	private float amp = 1f;
	protected override void UpdateStatus(IconStatus input)
	{
		btnReadyAddon.SetActive (input == IconStatus.Ready || input == IconStatus.Triggered);
		btnActiveAddon.SetActive (input == IconStatus.Actived);
		ring.SetActive (input == IconStatus.Triggered);
		switch(input){
		case IconStatus.Off:
			break;
		case IconStatus.Ready:
			break;
		case IconStatus.Triggered:
			break;
		case IconStatus.Actived:
			Invoke ("ActiveIconOff", 2.2f);
			break;
		}

		base.UpdateStatus (input);
	}

	void ActiveIconOff()
	{
		SetStatus (IconStatus.Off);
	}

	void FixedUpdate()
	{
		for (int i = 0; i<rtObj.Length; i++) 
		{ 
			// Rotates by vec degrees per second about the object's own axes, scaled by amp.
			rtObj [i].Rotate (vec * Time.fixedDeltaTime * amp);
		}
	}
}
