/*
 * Collects an email address and password through the device touch keyboard, checks them, and after
 * a confirmation dialog stores them in Game.runtimeData before moving to the name-input view while
 * a binding-key request runs. Setup wires the taps. Tapping a field sets isEMail and opens a
 * keyboard. Update then copies the keyboard text into whichever field usingTC selects, every
 * frame, until the keyboard reports done. Confirm reads the two TextContent fields rather than
 * str. OnEnter clears both fields on every entry.
 */
using UnityEngine;
using GameJSON;
using System;
using TOS;

public class Register_EMailLogin_View : View
{
	public const int MAXLENGTH = 8;
	// ============================================================================================================
	#region changing name part... ( type more than 2 word... )
	protected TouchScreenKeyboard keyboard;
	/// <summary>
	/// Latest keyboard text, copied in by Update and lowercased by updateTM; ResetNameField empties
	/// it.
	/// </summary>
	public string str = string.Empty;
	// ============================================================================================================
	public ContainerObject onlyTitleBar;
	public TextMesh onlyTitle_TM;
	public TextContent eMail_TC;
	public Button eMail_btn;
	public TextContent pwd_TC;
	public Button pwd_btn;
	public Button wholeScreen;
	/// <summary>
	/// Set by the two open-keyboard handlers; usingTC sends keyboard text to eMail_TC when true and
	/// to pwd_TC when false.
	/// </summary>
	public bool	isEMail = true;
	public TextContent usingTC { get { return isEMail ? eMail_TC : pwd_TC; } }
	#endregion
	// ============================================================================================================
	public ContainerObject container;
	public TextMesh dialogTitle_TM;
	public GameObject p_Button;
	public Transform confirmButtonContainer_T;
	public Transform backButtonContainer_T;
	public override void Setup (View.ViewData data=null)
	{
		base.Setup (data);
		// Added with += so one tap both opens the keyboard and plays the click sound.
		eMail_btn.onTap += _OpenKeyboard_EMail;
		eMail_btn.onTap += delegate
		{
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
		};
		pwd_btn.onTap += _OpenKeyboard_PWD;
		pwd_btn.onTap += delegate
		{
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
		};
		var _confirmBtn = SingleButton.Create (confirmButtonContainer_T);
		_confirmBtn.SetUp (Locale.t ("LABEL_OK"));
		_confirmBtn.onTap = delegate
		{
			AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
			Confirm();
		};
		var _backBtn = SingleButton.Create (backButtonContainer_T);
		_backBtn.SetUp (Locale.t ("LABEL_CANCEL"));
		_backBtn.onTap = delegate {
			BackPressed ();
		};
		wholeScreen.gameObject.SetActive(false);
		wholeScreen.transform.localPosition = new Vector3(wholeScreen.transform.localPosition.x,wholeScreen.transform.localPosition.y,-1500f); 
	}

	void Update()
	{
		// Polls only while a keyboard is open; _CloseKeyboard nulls it, so the field keeps its
		// last text.
		if (keyboard != null)
		{
			this.str = keyboard.text;
			if (str.Length <= 0)
			{
				this.usingTC.Text = string.Empty;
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
		// The lowercasing applies to whichever field is active, the password included: typing
		// "AbC" shows and stores "abc".
		str = str.ToLower();
		this.usingTC.Text = str;
		
	}

	protected void _OpenKeyboard_EMail()
	{
		this.isEMail = true;
		// Opens prefilled with the current field text, using the email layout with autocorrection
		// off.
		keyboard = TouchScreenKeyboard.Open(this.eMail_TC.Text.Equals(string.Empty) ? string.Empty : this.eMail_TC.Text, TouchScreenKeyboardType.EmailAddress,false);
	}
	protected void _OpenKeyboard_PWD()
	{
		this.isEMail = false;
		// The trailing arguments turn off autocorrection and multiline and turn on secure, masked
		// entry.
		keyboard = TouchScreenKeyboard.Open(this.pwd_TC.Text.Equals(string.Empty) ? string.Empty : this.pwd_TC.Text, TouchScreenKeyboardType.Default, false, false, true);
	}
	protected void _CloseKeyboard()
	{
		// The null check lets Confirm call this when no keyboard is open. Nulling the field stops
		// Update from polling.
		if (keyboard != null)
		{
			keyboard.active = false;
			keyboard = null;
		}
	}
	public virtual void Confirm()
	{
        if (String.IsNullOrEmpty(eMail_TC.Text)) {
            new DialogBuilder(Locale.t("DIALOG_289")).Show();
            return;
        }

        if (!Common.ValidateEmailAddress(eMail_TC.Text)) {
            new DialogBuilder(Locale.t("DIALOG_290")).Show();
            return;
        }

        if (pwd_TC.Text.Length == 0) {
            new DialogBuilder(Locale.t("DIALOG_291")).Show();
            return;
        }

        if (pwd_TC.Text.Length < Core.Config.MIN_EMAIL_PASSWORD_LENGTH) {
            new DialogBuilder(Locale.t("DIALOG_292", new object[] { "@num", Core.Config.MIN_EMAIL_PASSWORD_LENGTH })).Show();
            return;
        }


		var _dialog = new DialogBuilder();
		// The title receives the entered email through the "@email" placeholder.
		_dialog.SetTitle (Locale.t ("DIALOG_288" , new object[] { "@email", eMail_TC.Text }));
		_dialog.AddButton (Locale.t ("LABEL_OK"), delegate {
			Watchdog.Log("EMail: "+eMail_TC.Text);

            // These values are read later by SocialAuthSuccess and by Game.Register in
            // Register_PartnerConfirm_View.
            Game.runtimeData.registrationType = "email";
            Game.runtimeData.registrationSocialUID = eMail_TC.Text;
            Game.runtimeData.registrationSocialToken = pwd_TC.Text;

            SocialAuthSuccess();
        });

        _dialog.AddButton (Locale.t ("LABEL_CANCEL"), null);
		_dialog.Show ();
		// Runs as soon as the dialog is shown, before either button is chosen, so Update stops
		// overwriting the fields.
		_CloseKeyboard ();
	}

	public override float OnEnter ()
	{
		base.OnEnter ();
        ResetNameField();
		// Both containers are optional here and are skipped when unassigned.
		if(onlyTitleBar != null)
			onlyTitleBar.OnEnter ();
        
		if(container != null)
			container.OnEnter(0.025f, 0f, 0f, 0f, null);

		return 0.30f;
	}
	public override float OnExit ()
	{
		base.OnExit ();
		
		if(onlyTitleBar != null)
			onlyTitleBar.OnExit();

		if(container != null)
			container.OnExit(0.025f, 0f, 0f, 0f, null);

		return 0.30f;
	}
	public override void BackPressed ()
	{
		AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
		ViewController.SwitchView (ViewIndex.REGISTER_TYPESELECTION);
	}
	// ====================================================
	public void ResetNameField()
	{
        str = string.Empty;
        eMail_TC.Text = str;
        pwd_TC.Text = str;
	}
    // ====================================================
	private void SocialAuthSuccess() {
      		// The network work runs in the callback passed to SwitchView. It first calls
      		// Game.NetworkCompleted(null), then asks for a binding key using the stored type, UID,
      		// token and secret.
      		ViewController.SwitchView(ViewIndex.REGISTER_NAMEINPUT, () => {
                Game.NetworkCompleted(null); // stop all networking activity

                // RequestBindingKey
                Game.RequestBindingKey(Game.runtimeData.registrationType, (string uniqueKey) => {
                    Game.CheckExists(uniqueKey,
                        /* If Exists */
                        () => {
                            // When the account already exists, a preset dialog is shown, and it
                            // leads to the patcher view with showPatcher set to 1.
                            PresetDialog.Create.Social_Login_Account_Exists(() => {
                                ViewData data = new ViewData();
                                data.setParamInt("showPatcher", 1);
                                ViewController.SwitchView(ViewIndex.PATCHER, data);
                            });
                        },
                        (userInfo, previousUniqueKey) => {

                        },
                        /* If Connection Error */
                        () => {
                            // On a connection error the view only clears ViewController.waiting
                            // and switches nowhere.
                            ViewController.waiting = false;
                        },
                        /* If Request Fails */
                        () => {
                            PresetDialog.Create.EMail_Login_Failed(() => {
                                ViewController.SwitchView(ViewIndex.REGISTER_EMAIL);
                            }).Show();
                        });
                }, () => {
                    // The second and third RequestBindingKey callbacks both show a dialog whose
                    // button returns to REGISTER_EMAIL.
                    PresetDialog.Create.EMail_Login_Failed(() => {
                        ViewController.SwitchView(ViewIndex.REGISTER_EMAIL);
                    }).Show();
                }, () => {
                    var _errorDialog = new DialogBuilder();
                    _errorDialog.SetMessage(Locale.t("DIALOG_224"));
                    _errorDialog.AddButton(Locale.t("LABEL_OK"), () => {
                        ViewController.SwitchView(ViewIndex.REGISTER_EMAIL);
                    });
                    _errorDialog.Show();
                }, Game.runtimeData.registrationSocialUID,
                Game.runtimeData.registrationSocialToken,
                Game.runtimeData.registrationSocialSecret);
			});
	}
}
