/*
 * Lets the player type a guild name on the touch-screen keyboard, cleans it, and passes it on to
 * guild creation. While the keyboard is open, Update copies its text into str each frame, and
 * updateTM strips newlines, outer whitespace, emoji and HTML, then cuts the result to the
 * configured name length for display in name_TC. Confirm rejects an empty name with a dialog.
 * Otherwise it stores the name in Game.runtimeData.guildCreate_Name and asks for confirmation
 * before moving to the avatar upload view. On entry the field is refilled from that stored name,
 * and the keyboard opens by itself while autoPopUpKeyboard is set.
 */
using System;
using UnityEngine;
public class Guild_GuildName_View : View
{
    public string str = string.Empty;
    /// <summary>
    /// Non-null only while the keyboard is open: Update polls it, and _CloseKeyboard clears it.
    /// </summary>
    private TouchScreenKeyboard keyboard;
    public TextContent instruction_TC;
    public TextContent name_TC;
    public Button textField;
    public Button wholeScreen;
    public Transform confirmButtonContainer_T;
    public ContainerObject container;

    public Guild_GuildName_View()
    {
    }

    public override void Setup(View.ViewData data = null)
    {
        base.Setup(data);
        this._titleName = Locale.t("LABEL_247");
        this.textField.onTap += delegate ()
        {
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
        };
        this.textField.onTap += new System.Action(this._OpenKeyboard);
        this.name_TC.textmesh.anchor = TextAnchor.MiddleCenter;
        SingleButton singleButton = SingleButton.Create(this.confirmButtonContainer_T);
        singleButton.SetUp(Locale.t(singleButton.title_TM.text));
        singleButton.onTap += new System.Action(this.Confirm);
        singleButton.onTap += delegate ()
        {
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
        };
        this.wholeScreen.gameObject.SetActive(false);
        // Only z changes, to -1500; x and y are kept as they were.
        this.wholeScreen.transform.localPosition = new Vector3(this.wholeScreen.transform.localPosition.x, this.wholeScreen.transform.localPosition.y, -1500f);
        this.instruction_TC.Text = Locale.t("LABEL_219_1");
    }

    private void Update()
    {
        if (this.keyboard != null)
        {
            // The raw keyboard text is copied every frame, so any cleanup by updateTM is replaced
            // on the next frame by whatever the keyboard holds.
            this.str = this.keyboard.text;
            // Empty input clears the label directly and skips the cleanup path.
            if (this.str.Length <= 0)
            {
                this.name_TC.Text = string.Empty;
            }
            else
            {
                this.updateTM();
            }
            // Once the user submits, the keyboard is closed, which also stops this polling.
            if (this.keyboard.done)
            {
                this._CloseKeyboard();
            }
        }
    }

    public void updateTM()
    {
        // Newlines are removed so the name stays on one line, for example "My\nGuild" becomes
        // "MyGuild".
        if (this.str.Contains("\n"))
        {
            this.str = this.str.Replace("\n", string.Empty);
        }
        this.str = this.str.Trim();
        this.str = Common.RegexReplaceEmoji(this.str);
        this.str = Common.RegexReplaceHTML(this.str);
        // The length cut is done through the header's name TextContent using
        // Core.Config.nameLength. Confirm reads the resulting label text, not str.
        this.name_TC.Text = MenuLayer.GetHeader().name_TM.GetComponent<TextContent>().GetStringWithinLength(this.str, Core.Config.nameLength);
    }

    private void _OpenKeyboard()
    {
        // Opens with the current label text, so editing continues from the cleaned name.
        this.keyboard = TouchScreenKeyboard.Open(this.name_TC.Text);
    }

    private void _CloseKeyboard()
    {
        if (this.keyboard != null)
        {
            // Deactivating hides the keyboard, and nulling the field stops Update from reading it.
            this.keyboard.active = false;
            this.keyboard = null;
        }
    }

    public void Confirm()
    {
        // Checks the displayed, cleaned text rather than the raw keyboard text.
        if (this.name_TC.Text.Length == 0)
        {
            new DialogBuilder(Locale.t("LABEL_251")).Show(false, null, false, false, null);
        }
        else
        {
            Game.runtimeData.guildCreate_Name = this.name_TC.Text;
            // The view switch runs only if the player accepts the confirmation dialog.
            PresetDialog.Show.Guild_Create_Confirm_Name(Game.runtimeData.guildCreate_Name, new System.Action(() => ViewController.SwitchView(ViewIndex.GUILD_CREATE_UPLOADAVATAR, null, null)));
            this._CloseKeyboard();
        }
    }

    public void ResetNameField()
    {
        this.str = string.Empty;
        this.name_TC.Text = this.str;
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.GUILD_CREATE, null, null);
        base.BackPressed();
    }

    public override void RightPressed()
    {
        base.RightPressed();
        // The right button is a shortcut for Confirm.
        this.Confirm();
    }

    public override bool ShouldEnterScene()
    {
        // str is cleared first so no stale keyboard text stays behind. The label is then refilled
        // from runtime data, which keeps a name chosen earlier when the player comes back to this
        // view.
        this.ResetNameField();
        this.name_TC.Text = Game.runtimeData.guildCreate_Name;
        return base.ShouldEnterScene();
    }

    public override float OnEnter()
    {
        this.container.OnEnter(0f, 0f, 0f, 0f, null);
        return base.OnEnter();
    }

    public override void OnEnterDidFinish()
    {
        if (Guild_GuildName_View.autoPopUpKeyboard)
        {
            this._OpenKeyboard();
        }
        base.OnEnterDidFinish();
    }

    public override float OnExit()
    {
        this.container.OnExit(0f, 0f, 0f, 0f, null);
        Guild_GuildName_View.autoPopUpKeyboard = true;
        return base.OnExit();
    }

    /// <summary>
    /// Static, so one setting covers every instance. OnExit sets it back to true, so the next entry
    /// opens the keyboard unless it is turned off before then.
    /// </summary>
    public static bool autoPopUpKeyboard = true;
}
