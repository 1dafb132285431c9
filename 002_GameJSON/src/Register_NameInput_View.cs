/*
 * Lets the player type a display name with the device keyboard, cleans it, and after confirmation
 * stores it in Game.runtimeData.registerName before moving on to partner selection. WillEnter
 * prefills the name from runtimeData.registrationSocialName through updateTM, and the keyboard
 * opens by itself once the enter transition finishes. Update passes keyboard text through str and
 * updateTM into name_TM. Confirm reads name_TM, so the cleaned, length-limited text is what gets
 * stored.
 */
using UnityEngine;
using GameJSON;
using System;
using TOS;

public class Register_NameInput_View : View
{
	public const int MAXLENGTH = 8;
	// ============================================================================================================
	private TouchScreenKeyboard keyboard;
	public	string str = string.Empty;
	public TextMesh name_TM;
	public Button textField;
	// ============================================================================================================
	public Button wholeScreen;
	public ContainerObject onlyTitleBar;
	public TextMesh onlyTitle_TM;
	public ContainerObject container;
	public TextMesh dialogTitle_TM;
	public Transform confirmButtonContainer_T;
	public Transform backButtonContainer_T;


	public override void Setup (View.ViewData data=null)
	{
		base.Setup (data);
		var _backBtn = SingleButton.Create (backButtonContainer_T);
		_backBtn.SetUp (Locale.t ("LABEL_CANCEL"));
		_backBtn.onTap = delegate {
			BackPressed ();
		};
		var _confirmBtn = SingleButton.Create (confirmButtonContainer_T);
        _confirmBtn.SetUp (Locale.t ("LABEL_OK"));
		_confirmBtn.onTap = delegate {
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			Confirm ();
		};
		textField.onTap += _OpenKeyboard;
		textField.onTap += delegate
		{
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
		};
		wholeScreen.gameObject.SetActive(false);
		wholeScreen.transform.localPosition = new Vector3(wholeScreen.transform.localPosition.x,wholeScreen.transform.localPosition.y,-1500f); 
	}

	void Update()
	{
		if (keyboard != null)
		{
			// Copies the keyboard text each frame, and stops polling once the keyboard reports
			// done.
			this.str = keyboard.text;
			if (str.Length <= 0)
			{
				this.name_TM.text = string.Empty;
			}
			else
			{
				this.updateTM();
			}
			if (keyboard.done)
			{
				_CloseKeyboard();
			}
		}

	}

	/// <summary>
	/// 針對手機要打的地方，做Reset的地方
	/// </summary>
	public void updateTM()
	{
		// Removes newlines, trims, and strips emoji and HTML using the Common regex helpers. For
		// example, "  Bob\n" becomes "Bob". str keeps the cleaned but untruncated text, and only
		// name_TM receives the version cut to Core.Config.nameLength.
		if (str.Contains("\n"))
		{
			str = str.Replace("\n", string.Empty);
		}
		str = str.Trim ();
		str = Common.RegexReplaceEmoji(str);
		str = Common.RegexReplaceHTML(str);
		name_TM.text = MenuLayer.GetHeader ().name_TM.GetComponent<TextContent> ().GetStringWithinLength (str, Core.Config.nameLength);
	}

	private void _OpenKeyboard()
	{
		// Prefilled with the displayed name so that editing continues from it.
		keyboard = TouchScreenKeyboard.Open(name_TM.text);
	}
	private void _CloseKeyboard()
	{
		if(keyboard != null)
		{
			keyboard.active = false;
			keyboard = null;
		}
	}
	public void Confirm()
	{
		if(name_TM.text.Length == 0) {
			new DialogBuilder(Locale.t("DIALOG_2")).Show();
			return;
		} else {
			var _dialog = new DialogBuilder();
			_dialog.SetTitle (Locale.t ("DIALOG_53"));
			_dialog.AddButton (Locale.t ("LABEL_OK"), delegate {
				// The name is read when OK is tapped, not when the dialog opens.
				Game.runtimeData.registerName = name_TM.text;
				ViewController.SwitchView (ViewIndex.REGISTER_PARTNERSELECTION);
			});
			_dialog.AddButton (Locale.t ("LABEL_CANCEL"), null);
			_dialog.Show ();
			_CloseKeyboard ();
		}
	}

	// ====================================================
	public override void WillEnter ()
	{
        // The order matters: clear, then load the social name, then clean it so the prefill passes
        // through the same rules as typed text.
        ResetNameField();
        str = Game.runtimeData.registrationSocialName;
        updateTM();
		base.WillEnter();
    }

	public override float OnEnter ()
	{
		base.OnEnter ();
		// Unlike the email view, there are no null checks here, so onlyTitleBar and container must
		// be assigned.
		onlyTitleBar.OnEnter ();
		container.OnEnter(0.025f, 0f, 0f, 0f, null);

		return 0.30f;
	}
	public override void OnEnterDidFinish ()
	{
		_OpenKeyboard ();
		base.OnEnterDidFinish ();
	}
	public override float OnExit ()
	{
		base.OnExit ();

		onlyTitleBar.OnExit();
		container.OnExit(0.025f, 0f, 0f, 0f, null);

		return 0.30f;
	}
	public override void BackPressed ()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		// Back skips the email view and returns straight to type selection.
		ViewController.SwitchView (ViewIndex.REGISTER_TYPESELECTION);
	}
	// ====================================================
	public void ResetNameField()
	{
        str = String.Empty;
        name_TM.text = str;
	}
}
