/*
 * A two-button switch bar whose buttons share one tap action, with two title text slots that
 * cross-fade whenever the title changes. Setup wires the buttons; SetTitleText alternates between
 * title slots 0 and 1.
 */
using UnityEngine;
using System;

public class Inventory_SwitchButton : iMonoBehaviour {  
	public Button[] buttons;
	public tk2dSprite[] buttons_Sprite;
	public TextContent[] title_TC;
	public GameObject titleFrame;
	private int _currentTitleIndex;

	void Start(){
		title_TC[0].Text = "";
		title_TC[1].Text = "";
		_currentTitleIndex = 0;
	}

	public void SetTitleText(string title){
		// Setting the title that is already shown does nothing, so no fade restarts.
		if(title == title_TC[_currentTitleIndex].Text)
			return;

		// The outgoing title is hidden at once (alpha 0). The other slot then takes the new text
		// and fades in from 0 to 1 over 0.3 seconds.
		title_TC[_currentTitleIndex].color = new Color(title_TC[_currentTitleIndex].color.r, title_TC[_currentTitleIndex].color.g, title_TC[_currentTitleIndex].color.b, 0);
		title_TC[_currentTitleIndex].textmesh.color = new Color(title_TC[_currentTitleIndex].textmesh.color.r, title_TC[_currentTitleIndex].textmesh.color.g, title_TC[_currentTitleIndex].textmesh.color.b, 0);
		_currentTitleIndex = (_currentTitleIndex == 0) ? 1 : 0;
		title_TC[_currentTitleIndex].Text = title;
		iTween.ValueTo (gameObject, iTween.Hash (
			"from", 0f, 
			"to", 1f, 
			"time", 0.3f, 
			"onupdate", (Action<object>)((newVal) => {
				title_TC[_currentTitleIndex].color = new Color(title_TC[_currentTitleIndex].color.r, title_TC[_currentTitleIndex].color.g, title_TC[_currentTitleIndex].color.b, (float)newVal);
				title_TC[_currentTitleIndex].textmesh.color = new Color(title_TC[_currentTitleIndex].textmesh.color.r, title_TC[_currentTitleIndex].textmesh.color.g, title_TC[_currentTitleIndex].textmesh.color.b, (float)newVal);
			})
		));
	}

	private void _SetupItem(Button button, System.Action buttonOnTapAction = null){
		// Clearing earlier tap handlers first means calling Setup again replaces the action
		// instead of adding a second one.
		button.CleanTap();
		button.onTap += () =>
		{
			if(buttonOnTapAction != null){
				buttonOnTapAction();
			}
		};
	}

    /// <summary>
    /// isLightButton and buttons_Sprite are indexed with the buttons array's positions, so both
    /// need at least as many entries as buttons.
    /// </summary>
    public void Setup(System.Action buttonOnTapAction, bool[] isLightButton, bool showTitle = false)
    {
		for (int i = 0; i < buttons.Length; i++) {
			_SetupItem (buttons [i], buttonOnTapAction);
			buttons_Sprite [i].gameObject.SetActive (isLightButton [i]);
		}
        titleFrame.gameObject.SetActive(showTitle);
	}
}
