/*
 * Shows a guild search-setting screen where three tap buttons pick one of three modes, each
 * mirrored by a radio button and a scroll message for that mode. Setup fills two parallel lists so
 * tap i selects radio i and loads message i. Entry needs a guild, and the middle panel slides in
 * on enter and out on exit.
 */
using System.Collections.Generic;

public class Guild_SearchSetting_View : View
{
	public UnityEngine.GameObject mid_info;
	public ButtonGroup buttonGroup;
	public RadioButtonGroup radioButtonGroup;
	public SingleButton confirmButton;
	public ScrollMessage scrollMessage;

	/// <summary>
	/// Kept in the same order as myButtons, so index i in one list matches index i in the other.
	/// </summary>
	private List<RadioButton> myRadioButtons = new List<RadioButton>();
	private List<Button> myButtons = new List<Button>();
	private int mySelectedMode = 0;

	[System.Serializable]
	public class ButtonGroup
	{
		public Button _free_button;
		public Button _room_button;
		public Button _recommand_button;
	}

	[System.Serializable]
	public class RadioButtonGroup
	{
		public RadioButton _free_buttonr;
		public RadioButton _room_buttonr;
		public RadioButton _recommand_buttonr;
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.GUILD_MAIN);
		base.BackPressed();
	}

	public override void Setup(ViewData data)
	{
		base.Setup(data);
		_titleName = Locale.t("LABEL_309");

		myRadioButtons.Add(radioButtonGroup._free_buttonr);
		myRadioButtons.Add(radioButtonGroup._room_buttonr);
		myRadioButtons.Add(radioButtonGroup._recommand_buttonr);

		myButtons.Add(buttonGroup._free_button);
		myButtons.Add(buttonGroup._room_button);
		myButtons.Add(buttonGroup._recommand_button);

		// Each tap passes its own list index, so the Add order above decides which radio button
		// and message a button drives.
		myButtons[0].onTap += () => {_ClearAllCheckedButton(0);};
		myButtons[1].onTap += () => {_ClearAllCheckedButton(1);};
		myButtons[2].onTap += () => {_ClearAllCheckedButton(2);};
		mySelectedMode = 0;
		// Selecting mode 0 here also plays the option sound once during setup.
		_ClearAllCheckedButton(mySelectedMode);
	}

	private void _ClearAllCheckedButton(int clicked)
	{
		AudioController.sfx.Play(TOS.SfxId.OPTION_ON);

		mySelectedMode = clicked;
		// Only the clicked index stays selected; an index past the list, such as 3, leaves every
		// radio button cleared.
		for (int i = 0; i < myRadioButtons.Count; i++)
		{
			if (i == clicked)
			{
				myRadioButtons[i].selected = true;
			}
			else
			{
				myRadioButtons[i].selected = false;
			}
		}
		_ReloadTextView (clicked);
	}

	void _ReloadTextView(int index)
	{
		int v = 0;
		// An index with no case, such as 5, leaves the current message unchanged.
		switch (index) {
		case 0:
			scrollMessage.Setup (Locale.t ("LABEL_558", "@num", v));
			break;
		case 1:
			scrollMessage.Setup (Locale.t ("LABEL_559", "@num", v));
			break;
		case 2:
			scrollMessage.Setup (Locale.t ("LABEL_560", "@num", v));
			break;
		case 3:
			scrollMessage.Setup (Locale.t ("LABEL_561", "@num", v));
			break;
		case 4:
			scrollMessage.Setup (Locale.t ("LABEL_558_1"));
			break;
		}
	}

	public override bool ShouldEnterScene()
	{
		// Without a guild the view redirects to the world map and refuses entry.
		if (Game.runtimeData.user.guild == null)
		{
			ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
			return false;
		}

		return base.ShouldEnterScene();
	}

	public override float OnEnter()
	{
		mid_info.transform.localPosition = new UnityEngine.Vector3(-650, mid_info.transform.localPosition.y, mid_info.transform.localPosition.z);
		iTween.MoveTo(mid_info.gameObject, iTween.Hash("x", 0f, "islocal", true, "time", 0.5f));

		return base.OnEnter();
	}

	public override float OnExit()
	{
		// Stopping the running tween first keeps a half-finished entry slide from competing with
		// the exit slide.
		iTween.Stop(mid_info.gameObject);
		iTween.MoveTo(mid_info.gameObject, iTween.Hash("x", -650f, "islocal", true, "time", 0.25f));

		return base.OnExit();
	}
}
