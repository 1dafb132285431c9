/*
 * Binds the current account to an email and password, reusing the email login form this view
 * derives from. Confirm checks the inputs in order and shows the first failing message. Once all
 * checks pass, OK in the confirmation dialog stores the credentials in runtime data and starts
 * binding. Success returns to the preferences menu. Failure resets the registration type to device
 * and reopens this screen.
 */
using TOS;

public class Preferences_EMailBinding_View : Register_EMailLogin_View
{
	public override bool ShouldEnterScene()
	{
		_titleName = Locale.t("LABEL_172");
		return base.ShouldEnterScene();
	}

	/// <summary>
	/// Checks run in order: empty email, bad format, empty password, then a password shorter than
	/// MIN_EMAIL_PASSWORD_LENGTH. For example, with a minimum of 6, a 5-character password gets the
	/// fourth message.
	/// </summary>
	public override void Confirm()
	{
		if (string.IsNullOrEmpty(eMail_TC.Text))
		{
			new DialogBuilder(Locale.t("DIALOG_289")).Show();
		}
		else if (!Common.ValidateEmailAddress(eMail_TC.Text))
		{
			new DialogBuilder(Locale.t("DIALOG_290")).Show();
		}
		else if (pwd_TC.Text.Length == 0)
		{
			new DialogBuilder(Locale.t("DIALOG_291")).Show();
		}
		else if (pwd_TC.Text.Length < Core.Config.MIN_EMAIL_PASSWORD_LENGTH)
		{
			new DialogBuilder(Locale.t("DIALOG_292", "@num", Core.Config.MIN_EMAIL_PASSWORD_LENGTH)).Show();
		}
		else
		{
			DialogBuilder dialogBuilder = new DialogBuilder();
			dialogBuilder.SetTitle(Locale.t("DIALOG_288", "@email", eMail_TC.Text));
			dialogBuilder.AddButton(Locale.t("LABEL_OK"), delegate
			{
				// Credentials are copied into runtime data at OK time, so later edits to the
				// fields do not affect this binding.
				Watchdog.Log("EMail: " + eMail_TC.Text);
				Game.runtimeData.registrationType = "email";
				Game.runtimeData.registrationSocialUID = eMail_TC.Text;
				Game.runtimeData.registrationSocialToken = pwd_TC.Text;
				SocialAuthSuccess();
			});
			dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"));
			dialogBuilder.Show();
			_CloseKeyboard();
		}
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.PREFERENCES_SOCIAL_BINDING);
	}

	private void SocialAuthSuccess()
	{
		Watchdog.Log("Social Auth Success");
		ViewController.SwitchView(ViewIndex.EMPTY_VIEW, delegate
		{
			Game.NetworkCompleted();
			Game.BindLocalAccount(Game.runtimeData.registrationType, delegate
			{
				PresetDialog.Create.Social_Binding_Success(delegate
				{
					ViewController.SwitchView(ViewIndex.PREFERENCES_MAINMENU);
				}).Show();
			}, delegate
			{
				// Reverts the type so a failed binding does not leave it set to email.
				Game.runtimeData.registrationType = "device";
				PresetDialog.Create.EMail_Login_Failed(delegate
				{
					ViewController.SwitchView(ViewIndex.PREFERENCES_EMAIL_BINDING);
				}).Show();
			}, Game.runtimeData.registrationSocialUID, Game.runtimeData.registrationSocialToken, Game.runtimeData.registrationSocialSecret);
		});
	}
}
