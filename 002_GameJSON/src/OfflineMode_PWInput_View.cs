/*
 * Collects two passwords for the selected offline session, each typed on its own native
 * touch-screen keyboard, and checks both with the offline mode manager before unlocking a floor
 * group. Tapping either text field opens that field's keyboard. Update polls whichever keyboard is
 * open, cleans its text into the matching label, and closes it when the user finishes. Confirm
 * reads the labels, not the keyboards, so the cleaned text on screen is what gets checked.
 * Entering the view clears the upper field and may open the upper keyboard on its own.
 */
using UnityEngine;

public class OfflineMode_PWInput_View : View
{
    /// <summary>
    /// Static, so all instances share it. OnEnterDidFinish opens the upper keyboard only while this
    /// is true, and OnExit sets it back to true every time the view leaves.
    /// </summary>
    public static bool autoPopUpKeyboard = true;
    /// <summary>
    /// Keyboard for the upper field. It is non-null only while open, and that is how Update knows
    /// to poll it.
    /// </summary>
    TouchScreenKeyboard keyboard = null;
    /// <summary>
    /// Plays the same role for the lower field, whose text goes to name_V2_TC.
    /// </summary>
    TouchScreenKeyboard lowerKeyboard = null;
	public TextContent instruction_TC;
	public TextContent name_TC;
	public Button textField;
	public TextContent instruction_V2_TC;
	public TextContent name_V2_TC;
	public Button textField_V2;
    public Transform cancelButtonContainer_T;
    public TextContent instruction_2_TC;
    public TextContent instruction_V2_2_TC;
	public Button wholeScreen;
    public Transform confirmButtonContainer_T;
	public ContainerObject container;
	/// <summary>
	/// Read from the view data in Setup. Confirm does nothing unless this is positive.
	/// </summary>
	public int selectedSessionId = 0;
    /// <summary>
    /// Buffer shared by both keyboards' update paths. The keyboard Update reads last in a frame
    /// leaves its cleaned text here.
    /// </summary>
    public string str = string.Empty;

    public override void Setup(ViewData data=null)
    {
        base.Setup(data);
        // data must be non-null here even though the parameter defaults to null.
        selectedSessionId = data.paramInt("Selected_Session_Id");

        _titleName = Locale.t("LABEL_1667");

		// Each field gets two tap handlers: the click sound and the keyboard opener for its own
		// field.
		textField.onTap += () =>  { AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK); };
		textField.onTap += _OpenKeyboard;

        textField_V2.onTap += () =>  { AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK); };
        textField_V2.onTap += _OpenKeyboardDown;


        name_TC.textmesh.anchor = TextAnchor.MiddleCenter;
        name_V2_TC.textmesh.anchor = TextAnchor.MiddleCenter;



		var buttonConfirm = SingleButton.Create(confirmButtonContainer_T);
		// The confirm button's label is the localized form of whatever text its prefab already
		// carries.
		buttonConfirm.SetUp(Locale.t(buttonConfirm.title_TM.text));
		buttonConfirm.onTap += Confirm;
		buttonConfirm.onTap += () => { AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK); };

		var buttonCancel = SingleButton.Create(cancelButtonContainer_T);
		buttonCancel.SetUp(Locale.t("LABEL_CANCEL"));
        buttonCancel.onTap += Cancel;

        wholeScreen.gameObject.SetActive(false);
        wholeScreen.transform.localPosition = new Vector3(wholeScreen.transform.localPosition.x, wholeScreen.transform.localPosition.y, -1500);

        instruction_TC.Text = Locale.t("LABEL_1668");
        instruction_V2_TC.Text = Locale.t("LABEL_1669");
        instruction_2_TC.Text = Locale.t("LABEL_1694");
        instruction_V2_2_TC.Text = Locale.t("LABEL_1695");
    }

    void Update()
    {
        // Runs every frame. The label is rebuilt from the keyboard text, and empty text clears the
        // label directly without going through the cleaner.
        if (keyboard != null)
        {
            str = keyboard.text;
            if (str.Length <= 0)
            {
                name_TC.Text = string.Empty;
            }
            else
            {
                updateTM();
            }
            // Done closes both keyboards, not just this one.
            if (keyboard.done)
                _CloseKeyboard();
        }

        if (lowerKeyboard != null)
        {
            str = lowerKeyboard.text;
            if (str.Length <= 0)
            {
                name_V2_TC.Text = string.Empty;
            }
            else
            {
                UpdateLowerTM();
            }
            if (lowerKeyboard.done)
                _CloseKeyboard();
        }
    }

    /// <summary>
    /// Cleans the buffer for the lower label. Newlines are removed before trimming so a trailing
    /// Enter does not survive, then emoji and HTML are stripped. The result is cut to the
    /// configured name length using the header's name TextContent. For example, "ab\n " becomes
    /// "ab".
    /// </summary>
    public void UpdateLowerTM()
    {
        if (str.Contains("\n"))
        {
            str = str.Replace("\n", string.Empty);
        }
        str = str.Trim();
        str = Common.RegexReplaceEmoji(str);
        str = Common.RegexReplaceHTML(str);
        name_V2_TC.Text = MenuLayer.GetHeader().name_TM.GetComponent<TextContent>().GetStringWithinLength(str, Core.Config.nameLength);
    }

    /// <summary>
    /// Does the same cleaning as UpdateLowerTM but writes the upper label. Both methods also
    /// overwrite str with the cleaned text.
    /// </summary>
    public void updateTM()
    {
        if (str.Contains("\n"))
        {
            str = str.Replace("\n", string.Empty);
        }
        str = str.Trim();
        str = Common.RegexReplaceEmoji(str);
        str = Common.RegexReplaceHTML(str);
        name_TC.Text = MenuLayer.GetHeader().name_TM.GetComponent<TextContent>().GetStringWithinLength(str, Core.Config.nameLength);
    }


    void _OpenKeyboard()
    {
        // Starts from the label's current text, so reopening continues from the cleaned value
        // rather than the raw input.
        keyboard = TouchScreenKeyboard.Open(name_TC.Text, TouchScreenKeyboardType.Default);
    }
    void _OpenKeyboardDown()
    {
        lowerKeyboard = TouchScreenKeyboard.Open(name_V2_TC.Text, TouchScreenKeyboardType.Default);
    }
    /// <summary>
    /// Deactivates and drops every open keyboard. Nulling the fields stops Update from polling
    /// them.
    /// </summary>
    void _CloseKeyboard()
    {
        if (keyboard != null)
        {
            keyboard.active = false;
            keyboard = null;
        }
        if (lowerKeyboard != null)
        {
            lowerKeyboard.active = false;
            lowerKeyboard = null;
        }
    }

    public void Cancel()
    {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.OFFLINE_MODE_FLOOR_LIST);
    }

	public void Confirm()
	{
		// A session id of zero or below makes confirming do nothing.
		if (selectedSessionId > 0)
		{
			if (!(name_TC.Text.Length > 0 && name_V2_TC.Text.Length > 0))
            {
                DialogBuilder dialogBuilder = new DialogBuilder();
                dialogBuilder.SetMessage(Locale.t("LABEL_1672"));
                dialogBuilder.AddButton(Locale.t("LABEL_OK"), null);
                dialogBuilder.Show();
            }

            // Both passwords must match for the selected floor: the upper label as the session
            // password and the lower label as the lucky-draw password.
            if (OfflineModeManager.GetInstance().CheckSessionPWCorrect(OfflineModeManager.GetInstance().selectedPartyModeFloorId, name_TC.Text) && OfflineModeManager.GetInstance().CheckLuckyDrawPWCorrect(OfflineModeManager.GetInstance().selectedPartyModeFloorId, name_V2_TC.Text))
            {
                OfflineModeManager.GetInstance().passwordEntered = true;
                OfflineModeManager.GetInstance().isOfflineMode = true;

                // Turns the floor's position in floorIds into a group number from 1 to 3 that
                // repeats every three floors. Index 0 gives 1, index 2 gives 3, and index 4 gives
                // 2. A floor missing from the list gives -1, which becomes 0 and then 3.
                int getIndex = System.Array.IndexOf(OfflineModeManager.GetInstance().floorIds, OfflineModeManager.GetInstance().selectedPartyModeFloorId);


                Debug.Log("getIndex of floor list " + (getIndex + 1) % OfflineModeManager.GetInstance().totalEventDays);
                getIndex++;
                if (getIndex % 3 == 0)
                {
                    getIndex = 3;
                }
                else
                {
                    getIndex = getIndex % 3;
                }


                OfflineModeManager.GetInstance().EnableFloorGpEnterCondition(getIndex);
                ViewController.SwitchView(ViewIndex.OFFLINE_MODE_FLOOR_LIST);
            }
            else
            {
                DialogBuilder dialogBuilder = new DialogBuilder();
                dialogBuilder.SetMessage(Locale.t("LABEL_1672"));
                dialogBuilder.AddButton(Locale.t("LABEL_OK"), null);
                dialogBuilder.Show();
            }

        }
	}

	/// <summary>
	/// Clears only the upper field and the buffer; the lower label keeps its text.
	/// </summary>
	public void ResetNameField()
	{
        str = string.Empty;
		name_TC.Text = str;
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.OFFLINE_MODE_FLOOR_LIST);
		base.BackPressed();
	}

	public override void RightPressed()
	{
		base.RightPressed();
		// The right button acts as confirm, after the base handling runs.
		Confirm();
	}
		

	public override bool ShouldEnterScene()
	{
		// Runs before every entry, so the upper field always starts empty.
		ResetNameField();
		return base.ShouldEnterScene();
	}

	public override float OnEnter()
	{
		container.OnEnter(0, 0, 0, 0);
		return base.OnEnter();
	}

	public override void OnEnterDidFinish()
	{
        if (autoPopUpKeyboard)
		    _OpenKeyboard();
        base.OnEnterDidFinish();
	}

	public override float OnExit()
	{
		container.OnExit(0, 0, 0, 0);
        autoPopUpKeyboard = true;
		return base.OnExit();
	}
}
