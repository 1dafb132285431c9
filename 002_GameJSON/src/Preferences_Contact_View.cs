/*
 * Contact menu listing six help topics. The first two store a title, message and send action in
 * runtime data, then open the contact content screen. The other four open a help link at once.
 * Links come from GetURL: a helpdesk template with its placeholders filled in when one is
 * configured, otherwise a mailto address built by Email for that type.
 */
using TOS;
using UnityEngine;

public class Preferences_Contact_View : ListView
{
	/// <summary>
	/// Static, so the list scroll position is kept between visits. It is updated by the list's
	/// scroll callback.
	/// </summary>
	private static float _storedPosition = 0;

	public override void Setup(ViewData data = null)
	{
		base.Setup(data);
		_titleName = Locale.t("MENU_72");
		ListViewAdapter listViewAdapter = new ListViewAdapter();
		listViewAdapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("LABEL_154")), delegate
		{
			Game.runtimeData.contactContent_Title = Locale.t("LABEL_154");
			Game.runtimeData.contactContent_Message = Locale.t("DIALOG_185");
			// Deferred: the content screen runs this only when its right button is pressed.
			Game.runtimeData.contactContent_Action = delegate
			{
				OpenURL(Email.Type.IN_APP_PURCHASE);
			};
			ViewController.SwitchView(ViewIndex.PREFERENCES_CONTACT_CONTENT);
		});
		listViewAdapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("LABEL_155")), delegate
		{
			Game.runtimeData.contactContent_Title = Locale.t("LABEL_155");
			Game.runtimeData.contactContent_Message = Locale.t("DIALOG_184");
			Game.runtimeData.contactContent_Action = delegate
			{
				OpenURL(Email.Type.ACCOUNT_BINDING);
			};
			ViewController.SwitchView(ViewIndex.PREFERENCES_CONTACT_CONTENT);
		});
		listViewAdapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("LABEL_156")), delegate
		{
			OpenURL(Email.Type.ACCOUNT_BLOCKED);
		});
		listViewAdapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("LABEL_157")), delegate
		{
			OpenURL(Email.Type.BUG_REPORT);
		});
		listViewAdapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("LABEL_168")), delegate
		{
			OpenURL(Email.Type.DIAMOND_REWARD);
		});
		listViewAdapter.Add(new ScrollMenuOptionBasic.Content(Locale.t("LABEL_158")), delegate
		{
			OpenURL(Email.Type.OTHER);
		});
		listPrefab = ListPrefab.Create(base.transform, delegate(float position)
		{
			_storedPosition = position;
		});
		listPrefab.Setup(listViewAdapter, ResourcesManager.PrefabLoader.ID.ScrollMenuOptionBasic_Prefab, _storedPosition, false, ScrollAlign.LEFT, 35f, false);
	}

	public override void BackPressed()
	{
		AudioController.sfx.Play(SfxId.BACK_PRESS);
		ViewController.SwitchView(ViewIndex.PREFERENCES_MAINMENU);
		base.BackPressed();
	}

	public override void OnItemTapped(object data, ScrollMenuOption listOption)
	{
		AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
	}

	private static string GetURL(Email.Type type)
	{
		// Diagnostic block of user id, version with revision and default locale, OS and device,
		// joined by newlines. It is URL-escaped later into @extras.
		string str = ">UID:" + Game.runtimeData.user.uid + "\n>Version:" + Core.Config.VERSION + "." + Core.Config.REVISION + "(" + Core.Config.defaultLocale + ")\n>OS:" + Native.SystemInformation.Platform + "(" + Native.SystemInformation.PlatformVersion + ")\n>Device:" + Native.SystemInformation.DeviceModel;
		string text = string.Empty;
		// An empty helpdesk URL sends control to the mailto fallback at the end.
		if (Core.Config.helpdeskUrl != string.Empty)
		{
			// Placeholders are replaced in sequence. @uid and @type go in unescaped, while the
			// info strings are escaped. For example, with uid 12, the template "x?u=@uid&t=@type"
			// becomes "x?u=12&t=BUG_REPORT".
			text = Core.Config.helpdeskUrl.Replace("@uid", Game.runtimeData.user.uid.ToString()).Replace("@extras", WWW.EscapeURL(str)).Replace("@type", type.ToString())
				.Replace("@sysInfo", WWW.EscapeURL(Native.SystemInformation.Summary))
				.Replace("@external", "false");
			// If building the JSON summary throws, @systemInfo becomes the literal "error" and the
			// URL is still returned.
			try
			{
				text = text.Replace("@systemInfo", WWW.EscapeURL(Native.SystemInformation.SummaryJSON));
				return text;
			}
			catch
			{
				text = text.Replace("@systemInfo", "error");
				return text;
			}
		}
		return new Email(type).GetMailtoURL(Core.Config.helpdeskMail);
	}

	private static void OpenURL(Email.Type type)
	{
		Application.OpenURL(GetURL(type));
	}
}
