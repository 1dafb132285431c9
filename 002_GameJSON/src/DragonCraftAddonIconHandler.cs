/*
 * Base for an icon that sits on a parent transform and switches among four states. Subclasses
 * override UpdateStatus to show each state.
 */
using UnityEngine;

public class DragonCraftAddonIconHandler : MonoBehaviour {
	public enum IconStatus{
		Off,Ready,Triggered,Actived
	}

	[SerializeField]protected GameObject btnReadyAddon;
	[SerializeField]protected GameObject btnClickedAddon;
	[SerializeField]protected GameObject btnActiveAddon;

	protected Transform parentTarget;

	public IconStatus status{get;protected set;}

	public void SetParentTarget(Transform input){
		parentTarget = input;
		this.transform.parent = parentTarget;
		this.transform.localPosition = Vector3.zero;
	}

	public void SetStatus(IconStatus input){
		// Repeating the current state does nothing, and UpdateStatus runs before status changes.
		if (this.status == input)
			return;
		UpdateStatus (input);
		this.status = input;
	}

	protected virtual void UpdateStatus(IconStatus input){}

	public virtual void Init()
	{
		// Resets only the visuals; status keeps its value, Off by default.
		UpdateStatus (IconStatus.Off);
	}
}
