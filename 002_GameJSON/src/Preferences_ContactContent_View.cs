/*
 * Shows the contact topic chosen on the previous screen. Its title, message and right-button
 * action are read from runtime data set there. A large scroll message is created before entering,
 * placed under this view, and driven through enter and exit. The right button runs the stored
 * action if one is set.
 */
using TOS;
using UnityEngine;

public class Preferences_ContactContent_View : View
{
	private ScrollMessage _scrollMessage;

	public override void Setup(ViewData data = null)
	{
		base.Setup(data);
		_titleName = Game.runtimeData.contactContent_Title;
		_rightBtnName = Locale.t("MENU_72");
	}

	public override bool ShouldEnterScene()
	{
		// A new scroll message is made on every entry at (320, -480, 100) under this view. Its
		// content is reset to its origin x.
		_scrollMessage = ScrollMessage.CreateBig();
		_scrollMessage.Setup(Game.runtimeData.contactContent_Message, DialogBuilder.ScrollTextAlign.Left, false, true);
		_scrollMessage.transform.parent = base.transform;
		_scrollMessage.transform.localPosition = new Vector3(320f, -480f, 100f);
		_scrollMessage.container.transform.localPosition = new Vector3(_scrollMessage.container.ORIGIN_X, 0f, 0f);
		return base.ShouldEnterScene();
	}

	public override void RightPressed()
	{
		AudioController.sfx.Play(SfxId.BACK_PRESS);
		// The action is optional, so a null value just skips to the base handling.
		if (Game.runtimeData.contactContent_Action != null)
		{
			Game.runtimeData.contactContent_Action();
		}
		base.RightPressed();
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.PREFERENCES_CONTACT);
		base.BackPressed();
	}

	public override float OnEnter()
	{
		if (_scrollMessage != null)
		{
			_scrollMessage.OnEnter();
		}
		return base.OnEnter();
	}

	public override float OnExit()
	{
		if (_scrollMessage != null)
		{
			_scrollMessage.OnExit();
		}
		return base.OnExit();
	}
}
