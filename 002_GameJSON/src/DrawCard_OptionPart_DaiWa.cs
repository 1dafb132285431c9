/*
 * Shows a drum whose z angle is set straight from the drag value, so val 90 displays it at 90
 * degrees. InitAnimation activates the object, then enables and later disables the component
 * across two waits. FirstTouch only clears a flag, and EndAnimation ends immediately.
 */
using System.Collections;
using UnityEngine;

public class DrawCard_OptionPart_DaiWa : DrawCard_OptionPart
{
	public Transform drum;

	private bool isFirstTouch = true;

	private bool isPlaying;

	public override IEnumerator InitAnimation()
	{
		Debug.Log("[DaiWa] InitAnimation");
		((Component)this).gameObject.SetActive(value: true);
		yield return new WaitForSeconds(1.3333334f);
		((Behaviour)this).enabled = true;
		Debug.Log("[DaiWa] GameObject enabled");
		yield return new WaitForSeconds(2.3333333f);
		((Behaviour)this).enabled = false;
		Debug.Log("[DaiWa] GameObject disabled");
	}

	public override void UpdateAnimation(float val)
	{
		drum.eulerAngles = new Vector3(0f, 0f, val);
	}

	public override void FirstTouch()
	{
		if (isFirstTouch)
		{
			isFirstTouch = false;
		}
	}

	public override IEnumerator EndAnimation()
	{
		yield break;
	}
}
