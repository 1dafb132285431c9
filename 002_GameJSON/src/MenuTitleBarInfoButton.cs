/*
 * Slides an info button along local x between two fixed points with iTween and routes its tap to
 * ViewController.InfoPressed. OnEnter and OnExit snap to the start of their move, tween, and
 * return the 0.25-second duration so callers can sequence other animations.
 */
using UnityEngine;

public class MenuTitleBarInfoButton : Button {

    public tk2dSprite	button_Sprite;
	public Renderer		button_R;
	public Collider		button_C;

    /// <summary>
    /// Both points share y and z, so only x is animated, from -92 to 92.
    /// </summary>
    static Vector3 START_POSITION = new Vector3(-92f, -138f, -185f);
	static Vector3 TARGET_POSITION = new Vector3(92f, -138f, -185f);
	
	#region CustomCode
	
	public void Awake()
	{
		transform.localPosition = START_POSITION;
	}

    public void Init() {
        button_R.enabled = false;
    }
	
	public void Setup()
	{
		// Clearing first means repeated Setup calls leave a single InfoPressed handler.
		CleanTap();
		
		onTap += delegate {
			ViewController.InfoPressed();
		};
	}

	public override void Hover()
	{
		base.Hover();
	}
	
	public override void Leave()
	{
		base.Leave();
	}

	public float OnEnter(float delay)
	{
		// Stopping any running tween before snapping keeps an unfinished enter or exit from
		// fighting the new move.
		iTween.Stop(gameObject);
		
		transform.localPosition = START_POSITION;
		iTween.MoveTo(gameObject, iTween.Hash("x", TARGET_POSITION.x, "islocal", true, "time", 0.25f, "easetype", iTween.EaseType.easeOutCubic, "delay", delay));
	
		// The returned time does not include the delay argument.
		return 0.25f;
	}
	
	public float OnExit(float delay)
	{
		iTween.Stop(gameObject);
		
		transform.localPosition = TARGET_POSITION;
		// On arrival iTween calls a method named OnFinishMoving on this object.
		iTween.MoveTo(gameObject, iTween.Hash("x", START_POSITION.x, "islocal", true, "time", 0.25f, "easetype", iTween.EaseType.easeInCubic, "delay", delay, "oncomplete", "OnFinishMoving"));
		
        return 0.25f;
	}

	#endregion
	
}
