/*
 * Toggle whose isSelect setter swaps the sprite image and runs the matching on or off callback;
 * taps on the Button flip it.
 */
using System;
using UnityEngine;

public class ToggleButton : iMonoBehaviour
{
	public TextContent title_TC;
	public Button button;
	public tk2dSprite sprite;

	Action OnActon;
	Action OffAction;
	bool _isOn = false;

	public bool isSelect {
		get {
			return _isOn;
		}
		set {
			_isOn = value;
			if (_isOn) {
				sprite.SetSprite("dialog_short_btn_hover");
				OnActon();
			} else {
				sprite.SetSprite("dialog_short_btn");
				OffAction();
			}
		}
	}

	public void SetParent (Transform t)
	{
		transform.parent = t;
		transform.localPosition = new Vector3 (0, 0, 0);
	}


	/// <summary>
	/// Runs a callback at once via isSelect; each call adds another tap handler, so calling twice
	/// makes a tap flip back.
	/// </summary>
	public void SetUp (String title, Action OnActon, Action OffAction, Boolean isSelect = false)
	{
		title_TC.Text = title;
		this.OnActon = OnActon;
		this.OffAction = OffAction;
		this.isSelect = isSelect;
		button.onTap += () => {
			if (_isOn) {
				this.isSelect = false;
			} else {
				this.isSelect = true;
			}
		};
	}
}
