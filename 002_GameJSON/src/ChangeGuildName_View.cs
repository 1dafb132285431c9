/*
 * Lets the player type a new guild name on the device keyboard, shows a cleaned and length-capped
 * preview, and submits it after a diamond-cost confirmation. Setup wires the text field and
 * confirm button, Update polls the open keyboard each frame and pushes its text through updateTM
 * into name_TM, and Confirm submits whatever name_TM shows rather than str. The static
 * autoPopUpKeyboard flag is cleared after a change attempt and restored in OnExit, deciding
 * whether entering the view opens the keyboard by itself.
 */
using UnityEngine;

public class ChangeGuildName_View : View {
    public const int MAXLENGTH = 8;

    public string str = string.Empty;
    private TouchScreenKeyboard keyboard;
    /// <summary>
    /// Static, so it is shared by every instance of this view and survives between entries.
    /// </summary>
    public static bool autoPopUpKeyboard = true;
    public TextMesh instruction_TM;
    public TextMesh name_TM;
    public Button textField;
    public Button wholeScreen;
    public Transform confirmButtonContainer_T;
    public ContainerObject container;

    public ChangeGuildName_View() {
    }

    public override void Setup(ViewData data = null) {
        base.Setup(data);
        this._titleName = Locale.t("LABEL_846");
        this.instruction_TM.text = Locale.t("LABEL_848");
        this.textField.onTap += delegate {
            AudioController.sfx.Play( TOS.SfxId.MENUOPTION_CLICK );
        };
        this.textField.onTap += new System.Action(this._OpenKeyboard);
        this.name_TM.anchor = TextAnchor.MiddleCenter;

        SingleButton button = SingleButton.Create(this.confirmButtonContainer_T);
        button.SetUp(Locale.t(button.title_TM.text));
        button.onTap += new System.Action(this.Confirm);
        button.onTap += delegate{
            AudioController.sfx.Play( TOS.SfxId.MENUOPTION_CLICK );
        };
        // The full-screen button starts hidden; only its z is moved, to -1500, while x and y stay
        // as placed.
        this.wholeScreen.gameObject.SetActive(false);
        this.wholeScreen.transform.localPosition = new Vector3(this.wholeScreen.transform.localPosition.x, this.wholeScreen.transform.localPosition.y, -1500);
    }


    void Update() {
        // keyboard is null whenever no keyboard is open, so polling stops after _CloseKeyboard.
        if (keyboard != null) {
            str = keyboard.text;
            if (str.Length > 0) {
                updateTM();
            } else {
                // Empty text skips updateTM and clears the preview directly.
                name_TM.text = string.Empty;
            }
            if (keyboard.done) {
                _CloseKeyboard();
            }
        }
    }

    public void updateTM() {
            // Newlines go first so Trim then sees the outer spaces: " ab\n " becomes " ab " and
            // then "ab", before the emoji and HTML filters and the cut to Core.Config.nameLength.
            if (str.Contains("\n")) {
                str = str.Replace("\n", string.Empty);
            }
            str = str.Trim();
            str = Common.RegexReplaceEmoji(str);
            str = Common.RegexReplaceHTML(str);
            name_TM.text = MenuLayer.GetHeader().name_TM.GetComponent<global::TextContent>().GetStringWithinLength(str, Core.Config.nameLength);
    }

    private void _OpenKeyboard() {
        // With an empty preview the keyboard starts from the current guild name; otherwise it
        // reopens on the edited preview.
        keyboard = TouchScreenKeyboard.Open( name_TM.text.Equals(string.Empty) ? Game.runtimeData.user.guild.name : name_TM.text);
    }

    private void _CloseKeyboard() {
        if (keyboard != null) {
            keyboard.active = false;
            // Clearing the field ends the per-frame polling in Update.
            keyboard = null;
        }
    }

    public void Confirm() {
        // An empty name only repeats the instruction text and never reaches the cost dialog.
        if (name_TM.text.Length == 0) {
            new DialogBuilder( Locale.t("LABEL_848") ).Show();
        } else {
            // Captured now, so later keyboard edits cannot change the name sent from the OK
            // callback.
            string newGuildName = name_TM.text;
            new DialogBuilder()
                .AddButton(Locale.t("LABEL_OK"), delegate {

                    if (!Game.CheckUserOutOfDiamond(Game.runtimeData.consumeOption.guildNameChangeCost)) {
                        ViewController.SwitchView(ViewIndex.EMPTY_VIEW, delegate {
                            // The first delegate handles success and broadcasts the old and new
                            // names to chat; the second handles failure; both send the player back
                            // to the guild main view.
                            Game.ChangeGuildName(newGuildName, delegate {
                                autoPopUpKeyboard = false;
                                string oldName = Game.runtimeData.user.guild.name;
                                string newName = newGuildName;
                                string broadcastMessage = Locale.t("LABEL_1461", "@name1", oldName, "@name2", newName);
                                SocialSharing sc = new SocialSharing(ChatManager.MessageType.GUILD_NAME_CHANGE, broadcastMessage);
                                sc.Share();

                                new DialogBuilder()
                                .SetTitle(Locale.t("LABEL_849"))
                                .AddButton(Locale.t("LABEL_OK"), delegate { ViewController.SwitchView(ViewIndex.GUILD_MAIN); }, false, true
                            ).Show();
                            }, delegate {
                                autoPopUpKeyboard = false;
                                new DialogBuilder()
                                    .SetMessage(Locale.t("LABEL_847"))
                                    .AddButton(Locale.t("LABEL_OK"), delegate { ViewController.SwitchView(ViewIndex.GUILD_MAIN); }, false, true
                                    ).Show();
                            });
                        }, null);
                        // The keyboard is closed as soon as the view switch is requested, without
                        // waiting for the server reply.
                        _CloseKeyboard();
                    } else {
                        PresetDialog.Show.Guild_Upgrade_No_Diamonds(Game.runtimeData.consumeOption.guildNameChangeCost, delegate {});
                    }

                    }, true, false, 0f, true, 10)
                .AddButton(Locale.t("LABEL_CANCEL"), delegate {  })
                .SetMessage( Locale.t("LABEL_1460", "@num", Game.runtimeData.consumeOption.guildNameChangeCost) )
                .SetTitle( Locale.t("LABEL_1459") )
                .Show();

        }
    }

    public void ResetNameField() {
        str = string.Empty;
        name_TM.text = str;
    }

    public override void BackPressed() {
        AudioController.sfx.Play( TOS.SfxId.BACK_PRESS );
        ViewController.SwitchView(ViewIndex.GUILD_MAIN);
        base.BackPressed();
    }

    public override void RightPressed() {
        base.RightPressed();
        // The right-hand button acts as a second confirm.
        this.Confirm();
    }

    public override bool ShouldEnterScene() {
        // Clearing the field on every entry makes _OpenKeyboard start from the current guild name.
        this.ResetNameField();
        return base.ShouldEnterScene();
    }

    public override float OnEnter() {
        container.OnEnter();
        return base.OnEnter();
    }

    public override void OnEnterDidFinish() {
        if (autoPopUpKeyboard) {
            this._OpenKeyboard();
        }
        base.OnEnterDidFinish();
    }

    public override float OnExit() {
        container.OnExit();
        // Re-arms the automatic keyboard for the next entry after a change attempt turned it off.
        autoPopUpKeyboard = true;
        return base.OnExit();
    }

    public static bool CheckUserOutOfDiamond(int requiredAmount) {
        // True only when the balance is strictly below the cost: 50 diamonds against a cost of 50
        // returns false.
        return Game.runtimeData.user.diamond < requiredAmount;
    }

}
