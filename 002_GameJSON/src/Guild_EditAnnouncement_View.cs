/*
 * Lets the user edit one of two guild announcement texts with the touch-screen keyboard and submit
 * it. Setup reads the announcement type from the view data, and ShouldEnterScene loads the
 * matching stored text into str and the scroll message. Update polls the open keyboard each frame
 * and re-renders once input is done, and Confirm sends str to the guild system. The keyboard opens
 * on entry unless the static autoPopUpKeyboard flag was cleared, and OnExit sets that flag back.
 */
using UnityEngine;

public class Guild_EditAnnouncement_View : View
{
    public string str = string.Empty;
    public static bool autoPopUpKeyboard = true;
    private TouchScreenKeyboard keyboard;

    public TextContent instruction_TC;

    public ScrollMessage scrollMessage;

    public TextContent name_TC;

    public Button tagButton;

    public Button wholeScreen;

    public ContainerObject container;

    public int announcementType;

    public override void Setup(ViewData data = null)
    {
        container.TARGET_X = 320;

        base.Setup(data);

        _titleName = Locale.t("LABEL_193");

        tagButton.onTap += () =>
        {
            if(!scrollMessage.scroll.moving)
            {
                AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                _OpenKeyboard();
            }
        };

        _rightBtnName = Locale.t("LABEL_OK");

        wholeScreen.gameObject.SetActive(false);
        wholeScreen.transform.localPosition = new Vector3(wholeScreen.transform.localPosition.x, wholeScreen.transform.localPosition.y, -1500);

        instruction_TC.Text = Locale.t("LABEL_256");

        // 0 selects the regular announcement and 1 the fixed one; ShouldEnterScene, _OpenKeyboard
        // and updateTM all branch on this value.
        announcementType = data.paramInt(Guild_Main_View.GUILDANNOUNCEMENTKEY);
    }

    void Update()
    {
        if(keyboard != null)
        {
            // str mirrors the keyboard on every frame, so Confirm sends whatever was typed even if
            // the keyboard was never marked done.
            str = keyboard.text;

            if(str.Length <= 0 )
            {
                // An emptied keyboard clears the visible text right away instead of waiting for
                // done.
                scrollMessage.Setup(string.Empty, DialogBuilder.ScrollTextAlign.Left, false, true, true, -1f, 1f, 1f, false, true);
                scrollMessage.textColor = new Color(0.1176f, 0.1176f, 0.1176f, 1f);
            }

            if(keyboard.done == true)
            {
                _CloseKeyboard();
                updateTM();
            }
        }
    }

    public void updateTM()
    {
        // Only the fixed announcement is cut down, to the 1500 limit applied by
        // instruction_TC.GetStringWithinLength; the regular one is shown as typed.
        if(announcementType == 1)
        {
            str = instruction_TC.GetStringWithinLength(str, 1500);
        }

        scrollMessage.Setup(str, DialogBuilder.ScrollTextAlign.Left, false, true, true, -1f, 1f, 1f, false, false);
        scrollMessage.textColor = new Color(0.1176f, 0.1176f, 0.1176f, 1f);
    }

    private void _OpenKeyboard()
    {
        if(announcementType == 0)
        {
            // The keyboard starts with the text already displayed, falling back to the guild's
            // stored announcement when the display is empty.
            keyboard = TouchScreenKeyboard.Open(scrollMessage.text_TM.text == string.Empty ? Game.runtimeData.user.guild.announcement : scrollMessage.text_TM.text, TouchScreenKeyboardType.Default, true, true);
        }
        else
        {
            keyboard = TouchScreenKeyboard.Open(scrollMessage.text_TM.text == string.Empty ? Game.runtimeData.user.guild.fixAnnouncement : scrollMessage.text_TM.text, TouchScreenKeyboardType.Default, true, true);
        }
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
        // An empty or null str shows the instruction text as a dialog and stays on this view.
        if(string.IsNullOrEmpty(str))
        {
            DialogBuilder _dlg = new DialogBuilder(Locale.t("LABEL_256"));

            _dlg.Show();
        }
        else 
        {
            // The save runs inside the view-switch callback, and only its completion callback
            // returns to the guild main view.
            ViewController.SwitchView(() =>
                {
                    Game.GuildSystem.SetAnnouncement(str, () =>{ ViewController.SwitchView(ViewIndex.GUILD_MAIN); }, announcementType);
                });
            
            _CloseKeyboard();
        }
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.GUILD_MAIN);
        base.BackPressed();
    }

    public override void RightPressed()
    {
        base.RightPressed();
        Confirm();
    }

    public override bool ShouldEnterScene()
    {
        if(announcementType == 0)
        {
            str = Game.runtimeData.user.guild.announcement;
        }
        else if(announcementType == 1)
        {
            str = Game.runtimeData.user.guild.fixAnnouncement;
        }

        scrollMessage.Setup(str, DialogBuilder.ScrollTextAlign.Left, false, true, false, 7.5f, 1f, 1f, false, false);
        scrollMessage.textColor = new Color(0.1176f, 0.1176f, 0.1176f, 1f);
        return base.ShouldEnterScene();
    }

    public override float OnEnter()
    {
        container.OnEnter(0f, 0f, 0f, 0f);

        return base.OnEnter();
    }

    public override void OnEnterDidFinish()
    {
        if(autoPopUpKeyboard)
        {
            _OpenKeyboard();
        }

        base.OnEnterDidFinish();
    }

    public override float OnExit()
    {
        container.OnExit(0f, 0f, 0f, 0f);

        // Resetting here means clearing autoPopUpKeyboard suppresses the automatic keyboard for a
        // single entry only.
        autoPopUpKeyboard = true;

        return base.OnExit();
    }
}
