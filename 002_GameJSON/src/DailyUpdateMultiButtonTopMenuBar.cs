/*
 * Sets up a bar of three buttons when the component starts. Each label gets localized text, the
 * contact and social buttons open their external URLs in a web view through NativePlugins, and the
 * announcement button's handler does nothing.
 */
using UnityEngine;
using System;

public class DailyUpdateMultiButtonTopMenuBar : iMonoBehaviour
{
    public Button[] buttons;
    public tk2dSprite[] buttons_Sprite;
    public TextContent[] buttons_TC;

    public Button btn_contact;
    public Button btn_announcement;
    public Button btn_social;

    public TextContent tc_contact;
    public TextContent tc_announcement;
    public TextContent tc_social;

    // Use this for initialization
    void Start()
    {
        Setup();
    }

    // Update is called once per frame
    void Update()
    {
    }
    private void _SetupItem(Button button, int buttonIndex, Action<int> buttonOnTapAction = null)
    {
    }
    public void Setup()
    {
        tc_contact.Text = Locale.t("MENU_72");
        tc_announcement.Text = Locale.t("DIALOG_24");
        tc_social.Text = Locale.t("LABEL_1362");

        // Passed to OpenUrl after the configured close-button delay; both web-view buttons use the
        // same value of 3.
        int closeDelay = 3;

        // onTap is assigned rather than added to, so running Setup again replaces the handlers.
        btn_contact.onTap = delegate
        {
            NativePlugins.OpenUrl(Game.runtimeData.externalContactUrl, delegate
            {
            }, Core.Config.WEBVIEW_CLOSE_BUTTON_DELAY, closeDelay);
        };
        btn_announcement.onTap = delegate
        {

        };
        btn_social.onTap = delegate
        {
            NativePlugins.OpenUrl(Game.runtimeData.externalSocialUrl, delegate
           {
           }, Core.Config.WEBVIEW_CLOSE_BUTTON_DELAY, closeDelay);
        };
    }
}
