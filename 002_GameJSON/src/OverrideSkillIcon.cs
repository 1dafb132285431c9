/*
 * Swaps this object's renderer between an on and an off material, starting on off, and passes each
 * switch and its own destruction to OverrideSkillIconControl.
 */
using UnityEngine;

public class OverrideSkillIcon : iMonoBehaviour {

	#region MONOBEHAVIOUR METHODS

	[SerializeField] private Material onMat;
	[SerializeField] private Material offMat;

	private Renderer myR;
	
	void Awake()
	{
		myR = renderer;
		myR.material = offMat;
		enabled = false;
		transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		OverrideSkillIconControl.Init ( onMat );
	}
	
	#endregion

	public void On()
	{
		myR.material = onMat;
		OverrideSkillIconControl.AddOn ( this );
	}

	public void Off()
	{
		myR.material = offMat;
		OverrideSkillIconControl.AddOff ( this );
	}
	
	void OnDestroy()
	{
		// Destruction is reported the same way as Off, but the material is left unchanged.
		OverrideSkillIconControl.AddOff ( this );
	}

}
