/*
 * Collects the content of a pop-up dialog through chained setters and add methods, then `Show`
 * turns it into either a `ProgressDialog` or a `PopUpDialog` of type NORMAL, OWL or AVG, passing
 * the builder itself to `Create`. The builder holds text, button descriptions (at most three),
 * sub-view lists and flags, and the created dialog reads them from it. A normal message and scroll
 * text exclude each other: whichever is set first makes the other setter log and do nothing, and
 * only the `_Force` setters bypass this. The static helpers do not use a builder; they act on
 * whatever `PopUpDialog` or `ProgressDialog` instance is currently active.
 */
using System;
using System.Collections.Generic;
using TOS;
using UnityEngine;

public class DialogBuilder
{
    /// <summary>
    /// Every constructor assigns this, so it refers to the most recently constructed builder, which
    /// need not be the one being shown.
    /// </summary>
    public static DialogBuilder currentDialog;

    private string _title;
    private string _message;
    private string _subMessage;
    private string _scrollText;
    private string _scrollText_bot;
    private List<UserReturnRewardDateIcon> _userReturnRewardCheckinBoxes;
    private List<PackageUnclaimItemDateIcon> _userPackageLoginIcons;
    private bool _alignCenter;
    private bool _alignLeft;
    private bool _breakByWord;

    private AVG_Data _avg_Data;
    private AVG_Data _prev_avg_Data;

    public int messagePosIndex;

    /// <summary>
    /// Read only by AddSubView; zero means no override.
    /// </summary>
    public int overrideMaxSubView;
    public bool isSubviewScroll;

    public float subviewScroll_bottom_padding;
    private float _linearSubViewScrollTriggerHeight = 0f;

    /// <summary>
    /// Inherit means "keep the current alignment": SetScrollText leaves scrollTextAlign alone when
    /// given Inherit, and the AlignCenter/AlignLeft setters write Inherit when set to false.
    /// </summary>
    public enum ScrollTextAlign
    {
        Inherit = 0,
        Left,
        Center
    }

    /// <summary>
    /// Overwritten by both SetScrollText and SetScrollText_Bot with their lineBreak argument, so
    /// the last call decides for both texts.
    /// </summary>
    private bool _scrollMessageLinebreak = true;

    private List<GameObject> _topPrefabs = new List<GameObject>();
    private List<GameObject> _prefabs = new List<GameObject>();
    private List<LinearSubView> _linearPrefabs = new List<LinearSubView>();
    private HeaderSubView _headerPrefab;
    private List<DialogBuilderButton> _buttons = new List<DialogBuilderButton>();
    /// <summary>
    /// Static, so the same cap of 3 applies to every builder, and it is checked by AddButton,
    /// AddBlockedButton and AddOneShotButton alike.
    /// </summary>
    private static int _maxButtonCount = 3;
    public bool haveWholeScreenButton = false;
    public Action wholeScreenButtonAction = null;
    public bool hasBackButton = false;
    public Action backButtonAction = null;
    public bool canHide = true;
    public bool haveLoadingImage = false;
    public bool haveProgress = false;
    public bool shouldShowLoadingDialog = false;
    public bool shouldShowMaintanceDialog = false;
    public bool haveOverlay = false;
    private bool _haveInputBox = false;
    public InputBoxData inputBoxData;
    /// <summary>
    /// Static, so it is shared by all builders rather than stored per dialog.
    /// </summary>
    public static string inputString = string.Empty;

    /// <summary>
    /// These defaults stay in effect unless a Set method receives a nonzero scale or spacing.
    /// </summary>
    public float lineSpacing_title = 1.3f;
    public float lineSpacing_message = 1.5f;
    public float lineSpacing_subMessage = 1.5f;
    public float lineSpacing_scrollText = 1f;
    public float fontScale_title = 1f;
    public float fontScale_message = 1f;
    public float fontScale_subMessage = 1f;
    public float fontScale_scrollText = 1f;
    public ScrollTextAlign scrollTextAlign = ScrollTextAlign.Left;
    public string _overrideNormal_SpriteName = string.Empty;
    public string _overrideBlock_SpriteName = string.Empty;
    public string _overrideLight_SpriteName = string.Empty;

    public float forceEnlargeMessageWidth;
    public float forceEnlargeSubMessageWidth;

    /// <summary>
    /// The diff value distance to adjust: 
    /// </summary>
    public Vector3 DialogBaseOffset = Vector3.zero;

    public bool isTips = false;
    public bool isPatcher = false;

    public DialogBuilder()
    {
        currentDialog = this;
    }

    /// <summary>
    /// Adds an OK button with an empty action, which counts toward the three-button cap, so at most
    /// two more buttons can be added. It also sets _message, which makes a later SetScrollText call
    /// refuse unless message was null.
    /// </summary>
    public DialogBuilder(string message)
    {
        currentDialog = this;
        SetMessage(message);
        AddButton(Locale.t("LABEL_OK"), delegate
        {
        });


    }

    /// <summary>
    /// The chained this(message) runs first, so the message and OK button exist before the title is
    /// set.
    /// </summary>
    public DialogBuilder(string title, string message) : this(message)
    {
        currentDialog = this;
        SetTitle(title);
    }

    public string Title
    {
        get { return _title; }
        set
        {
            SetTitle(value);
        }
    }

    public string Message
    {
        get { return _message; }
        set
        {
            SetMessage(value);
        }
    }

    public string SubMessage
    {
        get { return _subMessage; }
        set
        {
            SetSubMessage(value);
        }
    }

    public string ScrollText
    {
        get { return _scrollText; }
        set
        {
            SetScrollText(value);
        }
    }

    public List<UserReturnRewardDateIcon> UserReturnRewardCheckinBoxes
    {
        get
        {
            return _userReturnRewardCheckinBoxes;
        }
        set
        {
            SetScrollUserReturnRewardCheckinBoxes(value);
        }
    }

    public List<PackageUnclaimItemDateIcon> UserPackageLoginIcons
    {
        get
        {
            return _userPackageLoginIcons;
        }
        set
        {
            SetScrollUserPackageLoginIcons(value);
        }
    }
    
    public string ScrollText_Bottom
    {
        get
        {
            return _scrollText_bot;
        }
        set
        {
            SetScrollText_Bot(value);
        }
    }

    public bool AlignCenter
    {
        get { return scrollTextAlign == ScrollTextAlign.Center; }

        set
        {
            // Setting false writes Inherit whatever the current value is, so AlignCenter = false
            // also clears a Left alignment.
            scrollTextAlign = value == true ? ScrollTextAlign.Center : ScrollTextAlign.Inherit;
        }
    }

    public bool AlignLeft
    {
        get { return scrollTextAlign == ScrollTextAlign.Left; }

        set
        {
            // As with AlignCenter, false resets to Inherit rather than leaving other alignments
            // alone.
            scrollTextAlign = value == true ? ScrollTextAlign.Left : ScrollTextAlign.Inherit;
        }
    }

    public bool BreakByWord
    {
        get { return _breakByWord; }

        set
        {
            _breakByWord = value;
        }
    }

    public bool ScrollMessageLinebreak
    {
        get { return _scrollMessageLinebreak; }

        set
        {
            _scrollMessageLinebreak = value;
        }
    }

    public List<DialogBuilderButton> Buttons
    {
        get { return _buttons; }
    }

    public List<GameObject> TopPrefabs
    {
        get { return _topPrefabs; }
    }

    public List<GameObject> Prefabs
    {
        get { return _prefabs; }
    }

    public List<LinearSubView> LinearPrefabs
    {
        get
        {
            return _linearPrefabs;
        }
    }

    public float linearSubViewScrollTriggerHeight
    {
        get
        {
            return this._linearSubViewScrollTriggerHeight;
        }
        set
        {
            this._linearSubViewScrollTriggerHeight = value;
        }
    }

    public HeaderSubView HeaderPrefabs
    {
        get { return _headerPrefab; }
    }

    public bool haveInputBox
    {
        get
        {
            return _haveInputBox;
        }
    }

    public AVG_Data avg_Data
    {
        get
        {
            return this._avg_Data;
        }
    }

    public AVG_Data prev_Avg_Data
    {
        get
        {
            return this._prev_avg_Data;
        }
    }

    /// <summary>
    /// A zero argument means "leave as is", so a font scale or line spacing of exactly 0 can never
    /// be applied through this method. Returns the builder for chaining.
    /// </summary>
    public DialogBuilder SetTitle(string title = null, float fontScale_title = 0f, float lineSpacing_title = 0f)
    {
        _title = title;

        if (fontScale_title != 0f)
        {
            this.fontScale_title = fontScale_title;
        }

        if (lineSpacing_title != 0f)
        {
            this.lineSpacing_title = lineSpacing_title;
        }
        return this;
    }

    public DialogBuilder SetMessage(string message, float fontScale_message = 0f, float lineSpacing_message = 0f)
    {
        // Refuses while scroll text is set; it logs and returns the builder unchanged, so a
        // chained call carries on with no message.
        if (_scrollText != null)
        {
            Watchdog.Log("You can't use normal message with scroll text");
            return this;
        }

        _message = message;

        if (fontScale_message != 0f)
        {
            this.fontScale_message = fontScale_message;
        }

        if (lineSpacing_message != 0f)
        {
            this.lineSpacing_message = lineSpacing_message;
        }
        return this;
    }

    /// <summary>
    /// Same scroll-text guard as SetMessage, but this returns void and cannot be chained.
    /// </summary>
    public void SetSubMessage(string subMessage, float fontScale_subMessage = 0f, float lineSpacing_subMessage = 0f)
    {
        if (_scrollText != null)
        {
            Watchdog.Log("You can't use normal message with scroll text");
            return;
        }

        _subMessage = subMessage;

        if (fontScale_subMessage != 0f)
        {
            this.fontScale_subMessage = fontScale_subMessage;
        }

        if (lineSpacing_subMessage != 0f)
        {
            this.lineSpacing_subMessage = lineSpacing_subMessage;
        }
    }

    /// <summary>
    /// Skips the scroll-text guard and leaves font scale and line spacing untouched.
    /// </summary>
    public void SetMessage_Force(string message)
    {
        _message = message;
    }

    public void SetSubMessage_Force(string subMessage)
    {
        _subMessage = subMessage;
    }

    public void SetScrollText(string text, bool lineBreak = true, float fontScale_scrollText = 0f, float lineSpacing_scrollText = 0f,
        ScrollTextAlign string_alignment = ScrollTextAlign.Inherit)
    {
        // The mirror of SetMessage's guard: any non-null message, including one set by the message
        // constructors, blocks scroll text.
        if (_message != null)
        {
            Watchdog.LogWarning("[DialogBuilder] You can't use scroll text with normal message");
            return;
        }
        // Only a non-Inherit argument changes alignment, so the default call keeps scrollTextAlign
        // as it is (Left unless changed).
        if (string_alignment != ScrollTextAlign.Inherit)
            this.scrollTextAlign = string_alignment;
        _scrollText = text;
        _scrollMessageLinebreak = lineBreak;

        if (fontScale_scrollText != 0f)
        {
            this.fontScale_scrollText = fontScale_scrollText;
        }

        if (lineSpacing_scrollText != 0f)
        {
            this.lineSpacing_scrollText = lineSpacing_scrollText;
        }
    }

    public void SetScrollUserReturnRewardCheckinBoxes(List<UserReturnRewardDateIcon> boxes)
    {
        _userReturnRewardCheckinBoxes = boxes;
    }

    public void SetScrollUserPackageLoginIcons(List<PackageUnclaimItemDateIcon> icons)
    {
        _userPackageLoginIcons = icons;
    }

    /// <summary>
    /// Unlike SetScrollText, this has no guard against a normal message. It shares
    /// fontScale_scrollText and lineSpacing_scrollText with the main scroll text.
    /// </summary>
    public void SetScrollText_Bot(string text, bool lineBreak = true, float fontScale_scrollText = 0f, float lineSpacing_scrollText = 0f,
        bool alignCenter = false, bool alignLeft = false)
    {
        // AlignCenter is assigned last. With both flags false the result is Inherit; with
        // alignCenter true the result is Center.
        AlignLeft = alignLeft;
        AlignCenter = alignCenter;

        _scrollText_bot = text;
        _scrollMessageLinebreak = lineBreak;

        if (fontScale_scrollText != 0f)
        {
            this.fontScale_scrollText = fontScale_scrollText;
        }

        if (lineSpacing_scrollText != 0f)
        {
            this.lineSpacing_scrollText = lineSpacing_scrollText;
        }
    }

    public void SetButtonOverrideSpriteName(string overrideNormal_SpriteName, string overrideBlock_SpriteName, string overrideLight_SpriteName)
    {
        _overrideNormal_SpriteName = overrideNormal_SpriteName;
        _overrideBlock_SpriteName = overrideBlock_SpriteName;
        _overrideLight_SpriteName = overrideLight_SpriteName;
    }

    public DialogBuilder AddButton(string in_label = null, Action in_action = null, bool in_isLighten = false, bool in_shouldHide = true,
        float in_CD = 500f, bool in_isCounting = false, int in_counter = 0, bool in_isBlock = false, bool in_isOneShot = false, string alterName = "",
        bool? close = null, bool forceDisable = false)
    {
        // close, when named, says whether a tap closes the dialog; forceDisable adds the button blocked.
        if (close.HasValue) in_shouldHide = close.Value;
        // These adjustments run before the cap check, and close overrides the in_shouldHide
        // argument whenever it has a value.
        if (forceDisable) in_isBlock = true;

        // Over the cap, the call logs and returns the builder, so chained calls continue without
        // the button.
        if (_buttons.Count >= _maxButtonCount)
        {
            Watchdog.Log("You can't add more than " + _maxButtonCount + " buttons");
            return this;
        }

        // A null label becomes the localized OK text, and a null action becomes an empty delegate,
        // so the stored action is never null.
        in_label = (in_label == null) ? Locale.t("LABEL_OK") : in_label;
        in_action = (in_action == null) ? delegate () { } : in_action;

        _buttons.Add(new DialogBuilderButton()
        {
            label = in_label,
            action = in_action,
            isLighten = in_isLighten,
            shouldHide = in_shouldHide,
            CD = in_CD,
            isCounting = in_isCounting,
            counter = in_counter,
            isBlocked = in_isBlock,
            isOneShot = in_isOneShot,
            alternativeButtonName = alterName
        });
        return this;
    }

    public void AddWholeScreenButton(System.Action onConfirm)
    {
        wholeScreenButtonAction = onConfirm;
        haveWholeScreenButton = true;
    }

    /// <summary>
    /// Adds a button that is always blocked, does not hide the dialog and has a 500 cooldown. It
    /// does not return the builder, so it cannot be chained.
    /// </summary>
    public void AddBlockedButton(string in_label = null, Action in_action = null)
    {
        if (_buttons.Count >= _maxButtonCount)
        {
            Watchdog.Log("You can't add more than " + _maxButtonCount + " buttons");
            return;
        }

        in_label = (in_label == null) ? Locale.t("LABEL_OK") : in_label;
        in_action = (in_action == null) ? delegate () { } : in_action;

        _buttons.Add(new DialogBuilderButton()
        {
            label = in_label,
            action = in_action,
            isLighten = false,
            shouldHide = false,
            CD = 500f,
            isCounting = false,
            counter = 0,
            isBlocked = true,
            isOneShot = false
        });
    }

    /// <summary>
    /// A one-shot button gets CD -1 and isOneShot true, and does not hide the dialog when tapped.
    /// </summary>
    public void AddOneShotButton(string in_label = null, Action in_action = null, string alterName = "")
    {
        if (_buttons.Count >= _maxButtonCount)
        {
            Watchdog.Log("You can't add more than " + _maxButtonCount + " buttons");
            return;
        }

        in_label = (in_label == null) ? Locale.t("LABEL_OK") : in_label;
        in_action = (in_action == null) ? delegate () { } : in_action;

        _buttons.Add(new DialogBuilderButton()
        {
            label = in_label,
            action = in_action,
            isLighten = false,
            shouldHide = false,
            CD = -1f,
            isCounting = false,
            counter = 0,
            isBlocked = false,
            isOneShot = true,
            alternativeButtonName = alterName
        });
    }

    /// <summary>
    /// hasBackButton is set even when onConfirm is null, so the back button can exist with no
    /// action.
    /// </summary>
    public void AddBackButton(System.Action onConfirm = null)
    {
        this.backButtonAction = onConfirm;
        this.hasBackButton = true;
    }

    public DialogBuilder AddSubView(GameObject go)
    {
        // Because of the `|| count < 20` clause, a nonzero override can only raise the limit. For
        // example, an override of 30 admits a 25th view, while an override of 5 still admits views
        // until the list holds 20.
        if ((overrideMaxSubView != 0 && _prefabs.Count < overrideMaxSubView) || _prefabs.Count < 20)
        {
            _prefabs.Add(go);
        }
        else
        {
            Watchdog.Log("Max 10 prefab is allowed");
        }
        return this;
    }

    /// <summary>
    /// Fixed cap of 20; overrideMaxSubView does not apply here.
    /// </summary>
    public void AddTopSubView(GameObject go)
    {
        if (_topPrefabs.Count < 20)
        {
            _topPrefabs.Add(go);
        }
        else
        {
            Watchdog.Log("Max 20 top prefab is allowed");
        }
    }

    public void AddHeaderSubView_V(GameObject in_go, Action in_action = null, bool in_isPreSelected = false, bool in_isCenter = false,
                                    bool in_isBlocked = false, Action in_blockAction = null)
    {
        // There is only one header, so each call replaces the previous one.
        _headerPrefab = new HeaderSubView
        {
            go = in_go,
            action = in_action,
            isPreSelected = in_isPreSelected,
            isCenter = in_isCenter,
            isBlocked = in_isBlocked,
            blockAction = in_blockAction
        };
    }

    public void AddLinearSubView_V(GameObject in_go, Action in_action = null, bool in_isPreSelected = false, bool in_isCenter = false,
                                    bool in_isBlocked = false, Action in_blockAction = null, bool viewIsAlignParentLeft = false)
    {
        // Appends with no count limit. viewIsAlignParentLeft is stored as isAlignParentLeft.
        _linearPrefabs.Add(new LinearSubView
        {
            go = in_go,
            action = in_action,
            isPreSelected = in_isPreSelected,
            isCenter = in_isCenter,
            isBlocked = in_isBlocked,
            blockAction = in_blockAction,
            isAlignParentLeft = viewIsAlignParentLeft
        });
    }
    /// <summary>
    /// Static: this forwards to PopUpDialog and changes the dialog on screen, not this builder's
    /// lists.
    /// </summary>
    public static void ReplaceSubView(int index, GameObject go)
    {
        PopUpDialog.ReplaceSubView(index, go);
    }

    public void AddCaptchaImage(string input)
    {
        GameObject CaptchaImage = GameObject.Instantiate(Boot_Prefab_Library.instance.p_CaptchaImage) as GameObject;
        // sharedMaterial is the material shared by every renderer that uses it, so the captcha
        // texture is set on that shared material rather than on a per-object copy.
        CaptchaImage.GetComponent<Renderer>().sharedMaterial.mainTexture = Common.ConvertStringToTexture(input);

        AddLinearSubView_V(CaptchaImage);
    }

    public void AddProgress()
    {
        haveProgress = true;
    }

    /// <summary>
    /// Does nothing when no ProgressDialog exists. The callee takes its arguments in the order
    /// caption, max, current.
    /// </summary>
    public static void SetProgress(int currentValue, int maxValue, string caption)
    {
        if (ProgressDialog.instance != null)
        {
            ProgressDialog.instance.SetProgress(caption, maxValue, currentValue);
        }
    }

    public void AddImage(LoadingDialogPrefab tips, string name, Texture2D tex, int total, int index)
    {
        // Sets up the image with an empty caption key.
        tips.SetUp(string.Empty, tex, total, index);
    }

    public void ChangeImage(LoadingDialogPrefab tips, Texture2D tex)
    {
        tips.ChangeTexture(tex);
    }

    public void AddImage(FloorTips tips, string name, Texture2D tex, int total, int index)
    {
        // The name picks a caption key and tap behaviour; any name not listed leaves tips
        // untouched.
        switch (name)
        {
            case "fbTips":
                tips.SetUp("DIALOG_1016", tex, total, index);
                if (tips.btn_tap != null)
                {
                    // The URL is read when the tap happens, not at setup, and nothing opens if it
                    // is empty at that moment.
                    tips.btn_tap.onTap = delegate
                    {
                        if (!string.IsNullOrEmpty(Game.runtimeData.fbCheckupGpUrl))
                        {
                            Application.OpenURL(Common.GetAppLink(Game.runtimeData.fbCheckupGpUrl));
                        }
                    };
                }
                break;
            case "floorTips":
                tips.SetUp("DIALOG_1015", tex, total, index);
                if (tips.btn_tap != null)
                {
                    tips.btn_tap.onTap = delegate
                    {
                        if (!string.IsNullOrEmpty(Game.runtimeData.floorTipsUrl))
                        {
                            Application.OpenURL(Common.GetAppLink(Game.runtimeData.floorTipsUrl));
                        }
                    };
                }
                break;
            case "slotMachineTips":
                tips.SetUp(string.Empty, tex, total, index);
                // Resets only the y scale to 1, keeping the image's current x and z scale.
                tips.ImageRescale(tips.image.transform.localScale.x, 1.0f, tips.image.transform.localScale.z);
                break;
            default:
                break;
        }
    }

    public void AddLoadingImage()
    {
        haveLoadingImage = true;
    }

    public void AddInputBox(string defaultText = "")
    {
        _haveInputBox = true;
        // Each call replaces inputBoxData with a fresh object holding the new default text.
        inputBoxData = new InputBoxData() { defaultString = defaultText };
    }

    public static void ReplaceLoadingImage(string str = "", System.Action action = null)
    {
        if (PopUpDialog.instance != null)
        {
            // Empty text is replaced by the localized OK label before the call is forwarded.
            // Nothing happens when no PopUpDialog is active.
            if (str.Equals(string.Empty))
            {
                str = Locale.t("LABEL_OK");
            }
            PopUpDialog.ReplaceLoadingImage(str, action);
        }
    }

    /// <summary>
    /// The dialog kind is chosen in this order: progress first, then character (AVG if avg data is
    /// given, else OWL), otherwise NORMAL. Returns the created instance, or null if Create returned
    /// null.
    /// </summary>
    public PopUpDialog
        Show(bool isCharacter = false, AVG_Data in_avg_Data = null, bool in_withOverlay = false, bool titleInCenter = false, AVG_Data prev_in_avg_Data = null)
    {
        // During gameplay, the menu camera is switched on and the menu background and overlay are
        // turned off before the dialog appears.
        if (Game.runtimeData.inGamePlay)
        {
            MenuLayer.SetCamera(true);
            MenuLayer.DisableMenuBackground();
            MenuLayer.Overlay(false);
        }

        RestoreGameplay.EnableMenu();

        // An active loading-image type forces the loading flags on, whatever the caller set on the
        // builder.
        if (LoadingDialogImageManager.GetInstance().currentType != LoadingDialogImageManager.Type.unset)
        {
            haveLoadingImage = true;
            shouldShowLoadingDialog = true;
        }

        PopUpDialog instance = null;

        // The progress branch ignores isCharacter, the avg data and titleInCenter's dialog choice;
        // only isPatcher and the overlay flag are passed on.
        if (haveProgress)
        {
            instance = ProgressDialog.Create(this);
            if (instance != null) instance.isPatcher = isPatcher;

            if (instance != null)
            {
                instance.Show(in_withOverlay);
            }
        }
        else
        {
            if (!isCharacter)
            {
                instance = PopUpDialog.Create(this, DialogType.NORMAL);
            }
            else
            {
                if (in_avg_Data == null)
                {
                    instance = PopUpDialog.Create(this, DialogType.OWL);
                }
                else
                {
                    // AVG dialogs take their title from the avg data's text, overwriting any title
                    // set earlier. The data is stored before Create so the dialog can read it
                    // through avg_Data and prev_Avg_Data.
                    _avg_Data = in_avg_Data;
                    _prev_avg_Data = prev_in_avg_Data;
                    _title = _avg_Data.text;
                    instance = PopUpDialog.Create(this, DialogType.AVG);
                }
            }
            // isPatcher is copied before Show so it is already in place while the dialog shows
            // itself.
            if (instance != null) instance.isPatcher = isPatcher;

            if (instance != null)
            {
                instance.Show(in_withOverlay);
            }
        }

        // Control Hide / Show Option of Current Dialog
        if (instance != null)
        {
            // canHide is copied after Show has been called on the instance.
            instance.canHide = canHide;
        }

        // Centers the title only when asked and the dialog has a title text mesh; otherwise
        // alignment is left as the dialog set it.
        if (instance != null && instance.title_TM != null && titleInCenter)
        {
            instance.title_TM.alignment = TextAlignment.Center;
        }
        return instance;
    }

    public void ShowWithOverlay()
    {
        // Shows a NORMAL dialog with an overlay and discards the returned instance.
        Show(false, null, true);
    }

    public void ShowAVG(AVG_Data in_avg_Data, bool in_withOverlay = false)
    {
        // Passes no previous avg data, so prev_Avg_Data ends up null for dialogs shown this way.
        Show(true, in_avg_Data, in_withOverlay);
    }

    /// <summary>
    /// Static: hides whichever PopUpDialog is active, regardless of which builder created it.
    /// </summary>
    public static void Hide()
    {
        if (PopUpDialog.instance != null)
        {
            PopUpDialog.instance.Hide();
        }
    }

    public static void HideProgressDialog()
    {
        if (ProgressDialog.instance != null)
        {
            ProgressDialog.instance.Hide();
        }
    }
}
