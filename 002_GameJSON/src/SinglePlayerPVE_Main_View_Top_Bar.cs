/*
 * Slides a top bar's two buttons horizontally between origin and final X positions and passes
 * their taps to caller-supplied actions. PostSetup snaps both buttons to origin, OnEnter tweens
 * them to final, and OnExit tweens them back, each returning the duration so callers can wait.
 */
using System;
using UnityEngine;

public class SinglePlayerPVE_Main_View_Top_Bar : MonoBehaviour
{
	#region Variables
	public Button leftButton;
	public TextContent leftButtonTitle_TC;
	public Button rightButton;
	public TextContent rightButtonTitle_TC;

	/// <summary>
	/// Origin X values are used by PostSetup and OnExit, and final X values by OnEnter.
	/// </summary>
	public float leftButtonOriginX = -300f;
	public float leftButtonFinalX;
	public float rightButtonOriginX = 960f;
	public float rightButtonFinalX = 640f;
	public float fadeInDelay;
	#endregion

	#region Public Functions
	public void setLeftButtonText(String title)
	{
		if(leftButtonTitle_TC != null)
		{
			leftButtonTitle_TC.Text = title;
		}
	}

	public void setRightButtonText(String title)
	{
		if(rightButtonTitle_TC != null)
		{
			rightButtonTitle_TC.Text = title;
		}
	}

	public void SetTopBarButtonOnClickListener(Action OnLeftButtonTap, Action OnRightButtonTap )
	{
		// Adds to the existing subscribers; passing the same delegates to
		// RemoveTopBarButtonOnClickListener detaches them.
		leftButton.onTap += OnLeftButtonTap;
		rightButton.onTap += OnRightButtonTap;
	}

	public void RemoveTopBarButtonOnClickListener(Action OnLeftButtonTap, Action OnRightButtonTap )
	{
		leftButton.onTap -= OnLeftButtonTap;
		rightButton.onTap -= OnRightButtonTap;
	}

	public void PostSetup()
	{
		// Only X changes, so Y and Z keep their current local values.
		leftButton.gameObject.transform.localPosition = new Vector3(leftButtonOriginX, leftButton.gameObject.transform.localPosition.y, leftButton.gameObject.transform.localPosition.z);
		rightButton.gameObject.transform.localPosition = new Vector3(rightButtonOriginX, rightButton.gameObject.transform.localPosition.y, rightButton.gameObject.transform.localPosition.z);

	}

	public float OnEnter()
	{
		float time = 0.5f;

		iTween.MoveTo(leftButton.gameObject, iTween.Hash("delay", fadeInDelay, "x", leftButtonFinalX, "islocal", true, "time", time));
		iTween.MoveTo(rightButton.gameObject, iTween.Hash("delay", fadeInDelay, "x", rightButtonFinalX, "islocal", true, "time", time));

		// Seconds until both buttons settle, for example a fadeInDelay of 0.25 gives 0.75.
		return time + fadeInDelay;
	}

	public float OnExit()
	{
		float time = 0.5f;

		iTween.MoveTo(leftButton.gameObject, iTween.Hash("delay", fadeInDelay, "x", leftButtonOriginX, "islocal", true, "time", time));
		iTween.MoveTo(rightButton.gameObject, iTween.Hash("delay", fadeInDelay, "x", rightButtonOriginX, "islocal", true, "time", time));

		return time + fadeInDelay;
	}
	#endregion
}
