using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reward screen tab bar: slides in and out from y = 300 and shows "new" badges per reward list.
/// </summary>
public class Reward_MultiButtonTopMenuBar : iMonoBehaviour {
	public Button[] buttons;
	public tk2dSprite[] buttons_Sprite;
	public TextContent[] buttons_TC;
	public TextContent noRewardTC;
	public GameObject noRewardBg;
	public tk2dSprite LeftNewSprite;
	public tk2dSprite CenterNewSprite;
	public tk2dSprite RightNewSprite;

	private float startPositionY = 300;
	private float targetPositionY;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Stops any running tween and jumps to the start y first, so repeated calls do not stack
	/// moves. Returns the 0.3 s duration so callers can chain.
	/// </summary>
	public float OnEnter(float delay = 0f)
	{
		iTween.Stop(gameObject);
		this.transform.localPosition = new Vector3(transform.localPosition.x, startPositionY, transform.localPosition.z);
		iTween.MoveTo(gameObject, iTween.Hash("y", targetPositionY, "islocal",true, "time", 0.3f, "easetype", iTween.EaseType.easeOutCubic, "delay", delay));
		return 0.3f;
	}
	public void OnExit(float delay = 0f)
	{
		iTween.Stop(gameObject);
		this.transform.localPosition = new Vector3(transform.localPosition.x, targetPositionY, transform.localPosition.z);
		iTween.MoveTo(gameObject, iTween.Hash("y", startPositionY, "islocal",true, "time", 0.3f, "easetype", iTween.EaseType.easeInCubic, "delay", delay));
	}

	private void _SetupItem(Button button, int buttonIndex, Action<int> buttonOnTapAction = null) {
		// Clears earlier handlers so repeated Setup calls do not fire a tap more than once.
		button.CleanTap();
		button.onTap += () => { if (buttonOnTapAction != null) {buttonOnTapAction(buttonIndex);} };
	}

	/// <summary>
	/// Sets up the buttons with the given names and tap callback.
	/// </summary>
	/// <param name="buttonsName">List of names shown on buttons, please fill all the button's name. n is number of buttons</param>
	/// <param name="buttonOnTapAction">Tap callback</param>
	/// <param name="isLightButton">List length should be n same as buttons_TC's length. If n item is true, then the nth button will be set to _tk2dHoverSpriteId state. Other wise will be default state.</param>
	public void Setup(string[] buttonsName, Action<int> buttonOnTapAction, bool[] isLightButton) {
		// Stops at the shortest of the three arrays. isLightButton and buttons_Sprite must be at
		// least that long, or indexing throws.
		for (int i=0; i<buttons.Length&&i<buttons_TC.Length&&i<buttonsName.Length; i++) {
			buttons_TC [i].Text = buttonsName [i];
			_SetupItem (buttons[i], i, buttonOnTapAction);
			if (isLightButton [i]) {
				buttons_Sprite [i].SetSprite (buttons [i]._tk2dHoverSpriteId);
			}
				
		}

		// Left, center and right badges follow the mission, time-limited and normal reward counts;
		// each is hidden when its count is 0.
		if(LeftNewSprite!=null && Game.runtimeData.isNewList.newMissionReward > 0)
		{
			LeftNewSprite.gameObject.SetActive(true);
		} else if(LeftNewSprite!=null) {
			LeftNewSprite.gameObject.SetActive(false);
		}

		if(CenterNewSprite!=null && Game.runtimeData.isNewList.newTimelimitedReward > 0) {
			CenterNewSprite.gameObject.SetActive(true);
		} else if(CenterNewSprite!=null) {
			CenterNewSprite.gameObject.SetActive(false);
		}

		if(RightNewSprite!=null && Game.runtimeData.isNewList.newNormalReward > 0){
			RightNewSprite.gameObject.SetActive(true);
		} else if(RightNewSprite!=null) {
			RightNewSprite.gameObject.SetActive(false);
		}
	}
}
