/*
 * Lets a guild member edit the guild description with the touch-screen keyboard and pass it to
 * Game.SetGuildDescription. Everything is gated by guildPremession.setEmblem: without it the title
 * differs, Update ignores the keyboard, the keyboard never opens and Confirm just returns to the
 * guild main view. ShouldEnterScene fills str from the stored description, Update copies keyboard
 * input and cleans it when done, and Confirm submits it. The static autoPopUpKeyboard flag
 * controls the keyboard on entry and is reset on exit.
 */
using System;
using UnityEngine;

public class Guild_EditDescription_View : View
{
    public string str = string.Empty;
    public static bool autoPopUpKeyboard = true;
    private TouchScreenKeyboard keyboard;

    public TextContent instruction_TC;

    public ScrollMessage scrollMessage;

    public Button tagButton;

    public Button wholeScreen;

    public ContainerObject container;

    public override void Setup(ViewData data = null)
    {
        base.Setup(data);

        // The same permission flag picks the title here and gates every editing path below.
        if(Game.runtimeData.user.guildPremession.setEmblem)
        {
            _titleName = Locale.t("LABEL_910");
        }
        else
        {
            _titleName = Locale.t("LABEL_909");
        }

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

        if(Game.runtimeData.user.guildPremession.setEmblem)
        {
            instruction_TC.Text = Locale.t("LABEL_911");
        }
    }

    void Update()
    {
        if(Game.runtimeData.user.guildPremession.setEmblem)
        {
            if(keyboard != null)
            {
                // str follows the keyboard each frame, so it holds raw text until updateTM cleans
                // it on done.
                str = keyboard.text;

                if(str.Length <= 0 )
                {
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
    }

    public void updateTM()
    {
        // Emoji and HTML are stripped first and the length cap applied after, so the 120 limit
        // counts the cleaned text; for example 150 characters left after stripping become the
        // first 120.
        str = Common.RegexReplaceEmoji(str);

        str = Common.RegexReplaceHTML(str);

        if(str.Length>120)
        {
            str = str.Substring(0, 120);
        }

        scrollMessage.Setup(str, DialogBuilder.ScrollTextAlign.Left, false, true, true, -1f, 1f, 1f, false, false);
        scrollMessage.textColor = new Color(0.1176f, 0.1176f, 0.1176f, 1f);
    }

    private void _OpenKeyboard()
    {
        if(Game.runtimeData.user.guildPremession.setEmblem)
        {
            // The placeholder label is used only when the guild has no description yet; text
            // already displayed, when present, takes precedence over both.
            string ph_txt = Locale.t("LABEL_912");

            if(!string.IsNullOrEmpty(Game.runtimeData.user.guild.description))
            {
                ph_txt = Game.runtimeData.user.guild.description;
            }

            keyboard = TouchScreenKeyboard.Open(scrollMessage.text_TM.text.Equals(string.Empty) ? ph_txt : scrollMessage.text_TM.text);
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
        if(Game.runtimeData.user.guildPremession.setEmblem)
        {
            if(string.IsNullOrEmpty(str))
            {
                DialogBuilder _dlg = new DialogBuilder(Locale.t("LABEL_911"));

                _dlg.Show();
            }
            else 
            {
                // SetGuildDescription runs inside the view-switch callback with the guild id from
                // runtime data; on success it returns to the guild main view.
                ViewController.SwitchView(() =>
                    {
                        Game.SetGuildDescription(Game.runtimeData.user.guild.guildId, str, () =>{ ViewController.SwitchView(ViewIndex.GUILD_MAIN); },
                            () =>
                            {
                                // On failure an error dialog is shown and this edit view is
                                // switched to again.
                                new DialogBuilder(Locale.t("DIALOG_19")).Show();
                                ViewController.SwitchView(ViewIndex.GUILD_EDIT_DESCRIPTION);
                            });
                    });

                _CloseKeyboard();
            }
        }
        else
        {
            ViewController.SwitchView(ViewIndex.GUILD_MAIN);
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
        // When the guild has no description, str takes the placeholder label text so the box is
        // not empty.
        str = Game.runtimeData.user.guild.description;

        if(string.IsNullOrEmpty(str))
        {
            str = Locale.t("LABEL_912");
        }

        scrollMessage.Setup(str, DialogBuilder.ScrollTextAlign.Left, false, true, false, 7.5f, 1f, 1f, false, false);
        scrollMessage.textColor = new Color(0.1176f, 0.1176f, 0.1176f, 1f);
        return base.ShouldEnterScene();
    }

    public override float OnEnter()
    {
        // Before the enter animation the container's parent is centred vertically on the screen's
        // safe area and the container itself is moved back to x 0.
        this.container.gameObject.transform.parent.position = new Vector3(container.gameObject.transform.parent.position.x, Common.SCREEN_SAFE_AREA_CENTER_Y, container.gameObject.transform.parent.position.z);
        this.container.gameObject.transform.localPosition = new Vector3(0, container.gameObject.transform.localPosition.y, container.gameObject.transform.localPosition.z);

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

        // Clearing autoPopUpKeyboard before entering skips the automatic keyboard once; this reset
        // restores it for the next entry.
        autoPopUpKeyboard = true;

        return base.OnExit();
    }
}
