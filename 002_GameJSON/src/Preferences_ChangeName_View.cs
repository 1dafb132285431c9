/*
 * Screen for entering a new player name with the device's on-screen keyboard. Tapping the text
 * field opens the keyboard. Each frame, Update copies its text, cleans it, shows it, and closes
 * the keyboard once it reports done. Confirm rejects an empty name with a dialog. Otherwise it
 * switches to an empty view and sends the name, then shows a success dialog whose OK returns to
 * the preferences menu. The static autoPopUpKeyboard flag decides whether the keyboard opens by
 * itself on entry.
 */
using TOS;
using UnityEngine;

public class Preferences_ChangeName_View : View
{
    /// <summary>
    /// Static, so it outlives instances. A successful change clears it, and OnExit sets it back to
    /// true.
    /// </summary>
    public static bool autoPopUpKeyboard = true;

    public const int MAXLENGTH = 8;

    private TouchScreenKeyboard keyboard;

    public TextMesh instruction_TM;

    public TextMesh name_TM;

    public Button textField;

    public Button wholeScreen;

    public Transform confirmButtonContainer_T;

    public ContainerObject container;

    /// <summary>
    /// Latest raw keyboard text, which updateTM rewrites into its cleaned form.
    /// </summary>
    public string str = string.Empty;

    public override void Setup(ViewData data = null)
    {
        base.Setup(data);
        _titleName = Locale.t("MENU_24");
        textField.onTap += delegate
        {
            AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
        };
        textField.onTap += _OpenKeyboard;
        name_TM.anchor = TextAnchor.MiddleCenter;
        SingleButton singleButton = SingleButton.Create(confirmButtonContainer_T);
        singleButton.SetUp(Locale.t(singleButton.title_TM.text));
        singleButton.onTap += Confirm;
        singleButton.onTap += delegate
        {
            AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
        };
        wholeScreen.gameObject.SetActive(false);
        // Moves the full-screen button to z -1500 while keeping its x and y. It starts hidden.
        wholeScreen.transform.localPosition = new Vector3(wholeScreen.transform.localPosition.x, wholeScreen.transform.localPosition.y, -1500f);
    }

    /// <summary>
    /// Does work only while a keyboard is open. Empty text clears the label directly, without
    /// running updateTM.
    /// </summary>
    private void Update()
    {
        if (keyboard != null)
        {
            str = keyboard.text;
            if (str.Length <= 0)
            {
                name_TM.text = string.Empty;
            }
            else
            {
                updateTM();
            }
            if (keyboard.done)
            {
                _CloseKeyboard();
            }
        }
    }

    /// <summary>
    /// Removes newlines, trims, strips emoji and HTML matches, then cuts to Core.Config.nameLength
    /// using the header name text's measuring. For example, " Bob\n" becomes "Bob" before the
    /// length cut.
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
        name_TM.text = MenuLayer.GetHeader().name_TM.GetComponent<TextContent>().GetStringWithinLength(str, Core.Config.nameLength);
    }

    private void _OpenKeyboard()
    {
        // Starts from the name already typed, or from the current user name when the label is
        // empty.
        keyboard = TouchScreenKeyboard.Open((!name_TM.text.Equals(string.Empty)) ? name_TM.text : Game.runtimeData.user.name);
    }

    private void _CloseKeyboard()
    {
        if (keyboard != null)
        {
            keyboard.active = false;
            keyboard = null;
        }
    }

    public void Confirm()
    {
        // Checks the displayed label, not str, so the cleaned and length-limited text is what gets
        // sent.
        if (name_TM.text.Length == 0)
        {
            new DialogBuilder(Locale.t("DIALOG_2")).Show();
        }
        else
        {
            // Copied into a local so the callback sends the name as it was when Confirm ran.
            string tmp = name_TM.text;
            ViewController.SwitchView(ViewIndex.EMPTY_VIEW, delegate
            {
                Game.ChangeName(tmp, delegate
                {
                    DialogBuilder dialogBuilder = new DialogBuilder();
                    dialogBuilder.SetTitle(Locale.t("DIALOG_33"), 0f, 0f);
                    dialogBuilder.AddButton(Locale.t("LABEL_OK"), delegate
                    {
                        ViewController.SwitchView(ViewIndex.PREFERENCES_MAINMENU);
                    }, false);
                    dialogBuilder.Show();
                    // Set after the view has already exited. The next entry therefore skips the
                    // automatic keyboard until OnExit sets the flag back.
                    autoPopUpKeyboard = false;
                });
            });
            _CloseKeyboard();
        }
    }

    public void ResetNameField()
    {
        str = string.Empty;
        name_TM.text = str;
    }

    public override void BackPressed()
    {
        AudioController.sfx.Play(SfxId.BACK_PRESS);
        ViewController.SwitchView(ViewIndex.PREFERENCES_MAINMENU);
        base.BackPressed();
    }

    public override void RightPressed()
    {
        base.RightPressed();
        Confirm();
    }

    /// <summary>
    /// Clears the field before each entry, so text from an earlier attempt is not shown.
    /// </summary>
    public override bool ShouldEnterScene()
    {
        ResetNameField();
        return base.ShouldEnterScene();
    }

    public override float OnEnter()
    {
        container.OnEnter(0f, 0f, 0f, 0f, null);
        return base.OnEnter();
    }

    public override void OnEnterDidFinish()
    {
        if (autoPopUpKeyboard)
        {
            _OpenKeyboard();
        }
        base.OnEnterDidFinish();
    }

    public override float OnExit()
    {
        container.OnExit(0f, 0f, 0f, 0f, null);
        autoPopUpKeyboard = true;
        return base.OnExit();
    }
}
