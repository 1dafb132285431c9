/*
 * Builds and runs one modal dialog from a DialogBuilder description, in one of three prefab
 * styles: normal, owl or AVG. Create makes the component; Show then calls Setup, _BuildDialog and
 * _RescaleDialogBox(_Relocation()) in that order, creating the content, stacking it down a
 * negative y cursor and sizing the background to the result. The static instance, readyDialog,
 * boxCollider, lastDialogAlive and isHiding fields let a newly created dialog replace the one
 * already on screen. Content taller than a builder threshold is moved into a masked container that
 * iScroll drives from finger callbacks and Update. Hide and Dismiss unhook handlers, scale the
 * dialog to zero and destroy it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TOS;

public class PopUpDialog : MonoBehaviour
{
    /// <summary>
    /// The dialog currently on screen. Show, Hide, Dismiss and every static helper act on it, and
    /// Dismiss clears it once the closing animation finishes, so it is null between dialogs.
    /// </summary>
    public static PopUpDialog instance;
    /// <summary>
    /// A dialog created while another is still alive. It waits here until Show or Hide promotes it
    /// to instance. Create destroys any earlier waiting dialog first, so at most one waits at a
    /// time.
    /// </summary>
    public static PopUpDialog readyDialog;
    /// <summary>
    /// The full-screen blocking collider taken from the shown dialog's children in Show. Its Button
    /// carries the tap handler for owl and AVG dialogs, and the skip button and back press fire
    /// that handler.
    /// </summary>
    public static BoxCollider boxCollider;

    public static readonly float TEXHEIGHT = 540f;
    /// <summary>
    /// Layout constants in the base's local units. _Relocation subtracts heights, paddings and
    /// LINESPACE from its y cursor, and it picks the button x positions below by button count.
    /// </summary>
    public static readonly float BUTTONHEIGHT = 70f;
    public static readonly float PADDING_TOP = 75f;
    public static readonly float PADDING_BOTTOM = 45f;
    public static readonly float PADDING_AVG = 45f;
    public static readonly float LINESPACE = 30f;
    public static readonly float BUTTONSCALEX = 1.2f;
    /// <summary>
    /// ONEBUTTONPOS and THREEBUTTONPOS2 have no initializer, so they are 0 and centre the single
    /// button or the middle one of three.
    /// </summary>
    public static readonly float ONEBUTTONPOS;
    public static readonly float TWOBUTTONPOS1 = -120f;
    public static readonly float TWOBUTTONPOS2 = 120f;
    public static readonly float THREEBUTTONPOS1 = -170f;
    public static readonly float THREEBUTTONPOS2;
    public static readonly float THREEBUTTONPOS3 = 170f;
    /// <summary>
    /// Cells per row in the grid layout of topObjs and objs in _Relocation. For example, 7 objects
    /// are laid out as one row of 5 and then one row of 2.
    /// </summary>
    public static readonly int MAX_ICON_IN_ROW = 5;

    /// <summary>
    /// Gap between grid cells, both across and between rows. It is also multiplied by 5 in the z
    /// position of owl dialog buttons.
    /// </summary>
    public static readonly float PREFAB_SPACING = 15f;

    /// <summary>
    /// Set true by Create when a dialog already exists. Show then replaces the old dialog instead
    /// of building at once, and DelayShowButtons only stores its delay while this is true.
    /// </summary>
    protected static bool lastDialogAlive = false;
    /// <summary>
    /// True from the start of Hide(Action) until Dismiss finishes. isShowing reports false during
    /// that time, and Show stops the old dialog's tween if it is still set.
    /// </summary>
    protected static bool isHiding = false;
    /// <summary>
    /// A z offset added to the dialog layer position in Setup. Setup then resets it to 0, so a
    /// value set beforehand affects only the next dialog set up.
    /// </summary>
    public static float depth = 0f;

    public DialogBuilder db;
    public delegate void OnDialogInputBoxFinishTyping(string inputString);
    protected DialogBuilder.ScrollTextAlign textAlign;

    protected DialogType dialog_Type;
    protected bool noAnimation;
    protected float _textureHeight;

    protected Transform _transform;

    public GameObject base_GO;
    protected Transform _base_T;
    protected Renderer _base_Renderer;
    protected tk2dSlicedSprite sprite;

    public Transform FullScreenDialogRoot;
    public tk2dSprite LeftCharacterSprite;
    public GameObject LeftCharacterBorder;
    public tk2dSprite RightCharacterSprite;
    public GameObject RightCharacterBorder;
    /// <summary>
    /// Sprites that fade together with the full-screen AVG background. Element 2 is switched on or
    /// off depending on whether the speaker name is empty, so that path needs at least three
    /// entries.
    /// </summary>
    public tk2dBaseSprite[] needFadeSprite;
    /// <summary>
    /// Textured quads for the left and right speakers. _BuildDialog creates each one once,
    /// positioned on LeftCharacterSprite or RightCharacterSprite, and SetChar loads the textures
    /// into them.
    /// </summary>
    GameObject leftCharGO;
    GameObject rightCharGO;

    public TextMesh title_TM;
    public TextMesh message_TM;
    public TextMesh subMessage_TM;
    public TextMesh indicator_TM;
    
    public UserReturnRewardCheckinDetailPanel userReturnRewardCheckinDatailPanel;
    public Button DetailButton;
    public ResourcesManager.TextureLoader.LiquidableAssets[] userReturnRewardCheckinBoxesLiquidableAssets;
    public ResourcesManager.TextureLoader.LiquidableAssets[] userPackageLoginIconLiquidableAssets;

    public TextContent title_TC;
    public TextContent message_TC;
    public TextContent subMessage_TC;

    public string title;
    public string message;
    public string subMessage;
    /// <summary>
    /// Set to db.Buttons.Count inside the build loop, so it keeps its previous value when the
    /// builder has no buttons.
    /// </summary>
    public int btnNumber;

    protected HeaderSubView headerPrefab;
    /// <summary>
    /// Static, so a subview marked pre-selected stays recorded across dialogs until another one
    /// replaces it. _BuildDialog draws the selection arrows on it.
    /// </summary>
    static LinearSubView selectedLinearSubview, selectedLinearSubviewIndex;

    public ScrollMessage scrollMessage;
    protected ScrollMessage scrollMessage_bot;
    protected GameObject loadingImage;
    public SingleButton replacedButton;
    protected ProgressPart progressPart;

    protected AVG_Data prevAvgData;
    protected AVG_Data avgData;

    protected CardIcon cardIcon;
    protected MenuIcon menuIcon;
    protected GameObject cardIconInGame;

    /// <summary>
    /// State of the single countdown button. _BuildDialog fills it from the builder, and Show
    /// animates the count down to zero.
    /// </summary>
    protected int counter;
    protected SingleButton btn_counter;
    protected string btn_counter_label;
    protected string btn_after_counter_label;

    protected GameObject loadingDialogImagePrefab;

    /// <summary>
    /// Static callback run with the typed text when the dialog's input box finishes. It is shared
    /// by all dialogs.
    /// </summary>
    public static OnDialogInputBoxFinishTyping OnDialogInputBoxFinishTypingListener;
    protected InputBox inputBox;
    protected OverlayObject overlay;
    public tk2dUIMask UpperUIMask;
	public tk2dUIMask LowerUIMask;
    public Material ScrollTextMaterial;
    public GameObject DragDetectionLayer;
    public GameObject CanvasArea;
    public GameObject ScrollArea;
    public GameObject ItemContainer;
    public tk2dSlicedSprite scrollAreaBackground;
    private iScroll _iScroll;
    /// <summary>
    /// Window indices over linearPrefabs. _Relocation sets them to 0, 2 and 0 when scrolling
    /// starts, and _AdjustIndex wraps them into range.
    /// </summary>
    private int _firstItemIndex, _lastItemIndex, _currentCursor;
    private bool _isIndexChanged;                  // Used to identify if the _firstItemIndex has been changed, in order to stop scroll animation
    private int _itemShowCount;
    /// <summary>
    /// Full height of the content moved into the scroll container. It is passed to iScroll and
    /// ScrollBar as the scrollable length.
    /// </summary>
    private float _heightOfLinearSubviewInScrollContent;
    /// <summary>
    /// Copied from the builder in _Relocation. The value 1 places the message texts right after the
    /// top objects; the value 0 places them after the linear subviews.
    /// </summary>
    public int messagePosIndex;
    public bool isSubviewScroll;
    /// <summary>
    /// Extra space added below grid content when the grid scrolls, so the last row can scroll fully
    /// into view.
    /// </summary>
    public float subviewScroll_bottom_padding;

    public SingleButton backButton;
    public bool isTips;
    public bool isPatcher = false;

    /// <summary>
    /// Per-dialog content lists. _BuildDialog fills them, and Setup clears buttons, objs and
    /// topObjs before each build.
    /// </summary>
    protected List<SingleButton> buttons = new List<SingleButton>();
    protected List<GameObject> topObjs = new List<GameObject>();
    protected List<GameObject> objs = new List<GameObject>();
    protected List<LinearSubView> linearPrefabs = new List<LinearSubView>();

    /// <summary>
    /// Dialog scale read from Common.DIALOG_MULTIPLIER by both Create and Setup. It multiplies the
    /// base and prefab scales, and it also divides the arrow offsets when arrows are reused.
    /// </summary>
    public static float multiplier;
    public static float bufferX = 0f;
    public static float bufferSubViewX = 0f;

    ScrollBar scrollBarInstance;

    /// <summary>
    /// When false, both Hide overloads return at once, so the dialog stays on screen and instance
    /// is unchanged.
    /// </summary>
    public bool canHide = true;
    private float dummyItemYDimension = 30f;
    /// <summary>
    /// Set by any finger move and cleared in Update once iScroll stops moving.
    /// </summary>
    private bool _moved;
    /// <summary>
    /// While true, finger moves are not passed to iScroll. isSliderMoving sets it.
    /// </summary>
    private bool _LockVerticalScroll;
    /// <summary>
    /// Delay in seconds before the buttons appear. Show uses it only on an animated show, and
    /// DelayShowButtons resets it to 0 once it is scheduled.
    /// </summary>
    public float WaitToDelayShowButtons = 0f;

    /// <summary>
    /// Sprite name overrides copied from the builder. Every SingleButton.SetUp call in this class
    /// passes them on.
    /// </summary>
    public string _overrideNormal_SpriteName = string.Empty;
    public string _overrideBlock_SpriteName = string.Empty;
    public string _overrideLight_SpriteName = string.Empty;

    /// <summary>
    /// The vertical gap placed between consecutive sections. It is always LINESPACE, that is 30
    /// units.
    /// </summary>
    protected float newLine
    {
        get
        {
            return LINESPACE;
        }
    }

    public PopUpDialog()
    {
    }

    /// <summary>
    /// Instantiates the prefab for d_Type far off-screen at z -10000 and attaches the builder to
    /// it. It builds nothing: Show does the layout. If no dialog exists, the new one becomes
    /// instance directly; otherwise it becomes readyDialog and lastDialogAlive is set.
    /// </summary>
    public static PopUpDialog Create(DialogBuilder in_db, DialogType d_Type = DialogType.NORMAL)
    {
        if (Game.restoreOnResume == false)
        {
            multiplier = Common.DIALOG_MULTIPLIER;
            bufferX = 0;
        }
        else
        {
            multiplier = Common.DIALOG_MULTIPLIER;
            bufferX = 0;
        }
        bufferSubViewX  = Common.DIALOG_SUBVIEW_BUFFER_X;

        // Returns null when the normal or owl prefab is not loaded, so callers must handle a null
        // dialog.
        if (Boot_Prefab_Library.instance.Dialog == null || Boot_Prefab_Library.instance.Dialog_Owl == null)
        {
            return null;
        }

        if (instance == null)
        {
            lastDialogAlive = false;
            switch (d_Type)
            {
                case DialogType.NORMAL:
                    instance = ((GameObject)Instantiate(Boot_Prefab_Library.instance.Dialog, new Vector3(0, 0, -10000), Quaternion.identity)).GetComponent<PopUpDialog>();
                    break;
                case DialogType.OWL:
                    instance = ((GameObject)Instantiate(Boot_Prefab_Library.instance.Dialog_Owl, new Vector3(0, 0, -10000), Quaternion.identity)).GetComponent<PopUpDialog>();
                    break;
                case DialogType.AVG: 
                    instance = ((GameObject)Instantiate(Boot_Prefab_Library.instance.Dialog_AVG, new Vector3(0, 0, -10000), Quaternion.identity)).GetComponent<PopUpDialog>();                    
                    break;
            }

            instance.dialog_Type = d_Type;
            instance.db = in_db;
            // Multiplies the prefab's own scale. With a base scale of 1 and multiplier 1.2, the
            // base ends at 1.2.
            instance.base_GO.transform.localScale *= multiplier;

            Debug.Log("instance.transform.localScale.x: " + instance.transform.localScale.x);
            return instance;
        }
        else
        {
            // A dialog is already alive, so the new one waits as readyDialog. Show later decides
            // how to swap it in.
            lastDialogAlive = true;

            if (readyDialog != null)
            {
                // Destroys the older waiting dialog, so that only the most recent request is shown
                // next.
                Destroy(readyDialog.gameObject);
            }

            switch (d_Type)
            {
                case DialogType.NORMAL:
                    readyDialog = ((GameObject)Instantiate(Boot_Prefab_Library.instance.Dialog, new Vector3(0, 0, -10000), Quaternion.identity)).GetComponent<PopUpDialog>();
                    break;
                case DialogType.OWL:
                    readyDialog = ((GameObject)Instantiate(Boot_Prefab_Library.instance.Dialog_Owl, new Vector3(0, 0, -10000), Quaternion.identity)).GetComponent<PopUpDialog>();
                    break;
                case DialogType.AVG:
                    readyDialog = ((GameObject)Instantiate(Boot_Prefab_Library.instance.Dialog_AVG, new Vector3(0, 0, -10000), Quaternion.identity)).GetComponent<PopUpDialog>();
                    break;
            }
            readyDialog.base_GO.transform.localScale *= multiplier;
            readyDialog.dialog_Type = d_Type;
            readyDialog.db = in_db;

            return readyDialog;
        }
    }

    /// <summary>
    /// Prepares the instance for a build. It clears the content lists, places the root on the
    /// dialog layer and hides the scroll masks. It reads instance.transform, so it must run while
    /// instance refers to the dialog being shown, as Show ensures.
    /// </summary>
    public virtual void Setup()
    {
        if (Game.restoreOnResume == false)
        {
            multiplier = Common.DIALOG_MULTIPLIER;
            bufferX = 0;
        }
        else
        {
            multiplier = Common.DIALOG_MULTIPLIER;
            bufferX = 0;
        }
        bufferSubViewX = Common.DIALOG_SUBVIEW_BUFFER_X;

        buttons.Clear();
        objs.Clear();
        topObjs.Clear();
        _transform = instance.transform;

        if (isPatcher == false)
        {
            if (MenuLayer.dialogLayer_T != null)
            {
                // Centred on the safe area, 480 units below the dialog layer's origin, with z
                // moved forward by depth.
                _transform.position = new Vector3(Common.SCREEN_SAFE_AREA_CENTER_X, MenuLayer.dialogLayer_T.position.y + -480f, MenuLayer.dialogLayer_T.position.z + depth);
                _transform.localScale = Vector3.one;
            }
            else
            {
                // With no dialog layer, the dialog is parked far off-screen.
                _transform.position = new Vector3(-50000, 50000, +50100);
            }
        }
        else
        {
            // Patcher dialogs sit 810 units below the layer instead of 480.
            _transform.position = new Vector3(Common.SCREEN_SAFE_AREA_CENTER_X, MenuLayer.dialogLayer_T.position.y + -810f, MenuLayer.dialogLayer_T.position.z + depth);
            _transform.localScale = Vector3.one;
        }

        // Caches the base's transform, renderer and sliced sprite. _Relocation, _RescaleDialogBox,
        // Prompt and MoveToCenter all rely on these references.
        _base_T = instance.base_GO.GetComponent<Transform>();
        _base_Renderer = instance.base_GO.GetComponent<Renderer>();
        sprite = instance.base_GO.GetComponent<tk2dSlicedSprite>();

        // Resets the selected subview index and the depth offset, so neither carries over to the
        // next dialog.
        Game.runtimeData.dialogLinearSubViewIndex = 0;
        depth = 0f;

        // Both masks start hidden. _Relocation shows them only when content is tall enough to
        // scroll.
        if (UpperUIMask != null)
        {
            UpperUIMask.gameObject.SetActive(false);
        }
        if (LowerUIMask != null)
        {
            LowerUIMask.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Creates every content object the builder asks for and sets up its text, handlers and scale.
    /// Positions are left to _Relocation, which runs next, so anything created here without a list
    /// or field reference is never laid out.
    /// </summary>
    protected virtual void _BuildDialog()
    {
        _overrideNormal_SpriteName = db._overrideNormal_SpriteName;
        _overrideBlock_SpriteName = db._overrideBlock_SpriteName;
        _overrideLight_SpriteName = db._overrideLight_SpriteName;

        textAlign = db.scrollTextAlign;

        // Title size: an explicit fontScale_title is applied when there is no message and the
        // dialog is not owl, or whenever a message or scroll text exists. With a message or scroll
        // text and no scale, 1.2 is used. A title-only owl dialog keeps the prefab's size. For
        // example, scale 0 plus a message gives 1.2x, and scale 1.5 with no message on a normal
        // dialog gives 1.5x.
        if (db.Title != null)
        {
            title_TM = ((GameObject)Instantiate(Boot_Prefab_Library.instance.DialogTextMesh, new Vector3(0, 0, -10000), Quaternion.identity)).GetComponent<TextMesh>(); 
            if (db.fontScale_title > 0.0f && db.Message == null && dialog_Type != DialogType.OWL)
            {
                title_TM.characterSize *= db.fontScale_title;
            }
            else if (db.Message != null || db.ScrollText != null)
            {
                if (db.fontScale_title > 0.0f)
                {
                    title_TM.characterSize *= db.fontScale_title;
                }
                else
                {
                    title_TM.characterSize *= 1.2f;
                }
            }

            title_TC = title_TM.GetComponent<TextContent>();
            // Sets the wrap width by dialog style; a normal dialog keeps the prefab's line length.
            switch (dialog_Type)
            {
                case DialogType.OWL:
                    title_TC.lineLength = 380f * multiplier;
                    break;
                case DialogType.AVG:

                    if (Game.runtimeData.currentFloor != null && Game.runtimeData.currentFloor.useFullScreenAVG)
                    {
                        // Full-screen AVG uses a fixed size of 9.7 and a width of 580. Commit
                        // makes TextContent apply them before the text is set.
                        title_TC.isAVG = true;
                        title_TC.lineLength = 580.0f;
                        title_TC.textmesh.characterSize = 9.7f;
                        title_TC.Commit();
                    }
                    else
                    {
                        title_TC.lineLength = 400f;
                    }
                    break;
            }
            // The flag is copied only when true; when it is false, the prefab's breakByWords
            // setting stays.
            if (db.BreakByWord != false)
                title_TC.breakByWords = db.BreakByWord;

            title_TM.lineSpacing = db.lineSpacing_title;
            title_TC.Text = db.Title;

            title = db.Title;
        }

        // Full-screen AVG mode hides the dialog box mesh and renders a scene: a background quad,
        // two character quads, the text and the name. Each is cross-faded from prev_Avg_Data, the
        // line shown before, to avg_Data, the line shown now.
        if (Game.runtimeData.currentFloor != null && Game.runtimeData.currentFloor.useFullScreenAVG && dialog_Type == DialogType.AVG)
        {
            base_GO.GetComponent<MeshRenderer>().enabled = false;

            if (FullScreenDialogRoot != null)
            {
                // Picks the wave number to show from displayCurrentWaveIndex, or displayTotalWave
                // if the current index is not mapped. When it equals displayTotalWave, LoadAVGBG
                // is called with true; otherwise with false.
                int showTotalWave = 0;
                if (Labyrinth.instance.displayCurrentWaveIndex.ContainsKey(Game.runtimeData.currentWaveIndex))
                {
                    showTotalWave = Labyrinth.instance.displayCurrentWaveIndex[Game.runtimeData.currentWaveIndex];
                }
                else
                {
                    showTotalWave = Labyrinth.instance.displayTotalWave;
                }

                Texture2D tex = null;

                // The background quad is created with no texture. Its local pose is set under this
                // object and it is then reparented; Unity keeps the world position when parent is
                // assigned, so the quad stays where it was placed.
                GameObject bg = CreateRect.Create(320f, 568f + 80 + 44, tex, null, 64);
                bg.AddComponent<DestroyMeshOnDisable>();
                bg.transform.parent = transform;
                bg.transform.localScale = Vector3.one;
                bg.transform.localPosition = new Vector3(0, 10, 0) + new Vector3(0, 0, 300);

                bg.transform.parent = FullScreenDialogRoot;

                // Shows the previous line's background first. bgID -1 means the stage background;
                // any other id is loaded directly and falls back to the stage background when the
                // loader returns null.
                if (db.prev_Avg_Data != null)
                {
                    if (db.prev_Avg_Data.bgID == -1)
                    {
                        if (showTotalWave == Labyrinth.instance.displayTotalWave)
                        {
                            tex = ResourcesManager.StageTextureLoader.LoadAVGBG(Game.runtimeData.currentStage, true);
                        }
                        else
                        {
                            tex = ResourcesManager.StageTextureLoader.LoadAVGBG(Game.runtimeData.currentStage, false);
                        }
                    }
                    else
                    {
                        tex = ResourcesManager.StageTextureLoader.LoadAVGBG(db.prev_Avg_Data.bgID, false);
                        if (tex == null)
                        {
                            if (showTotalWave == Labyrinth.instance.displayTotalWave)
                            {
                                tex = ResourcesManager.StageTextureLoader.LoadAVGBG(Game.runtimeData.currentStage, true);
                            }
                            else
                            {
                                tex = ResourcesManager.StageTextureLoader.LoadAVGBG(Game.runtimeData.currentStage, false);
                            }
                        }
                    }
                    // When the scene ends (no current data), the old background fades out over 0.5
                    // s. When the background changes, it darkens to black over 0.25 s before the
                    // new one arrives.
                    if (tex != null)
                    {
                        bg.SetActive(true);
                        bg.GetComponent<MeshRenderer>().material.mainTexture = tex;
                        if (db.avg_Data == null)
                        {
                            FadeOut(bg, 0.5f);
                        }
                        else if (db.prev_Avg_Data.bgID != db.avg_Data.bgID)
                        {
                            FadeToBlack(bg, 0.25f);
                        }
                    }
                    else
                    {
                        bg.SetActive(false);
                    }
                }

                // Resolves the current line's background with the same -1 and fallback rules as
                // above.
                if (db.avg_Data != null)
                {
                    if (db.avg_Data.bgID == -1)
                    {
                        if (showTotalWave == Labyrinth.instance.displayTotalWave)
                        {
                            tex = ResourcesManager.StageTextureLoader.LoadAVGBG(Game.runtimeData.currentStage, true);
                        }
                        else
                        {
                            tex = ResourcesManager.StageTextureLoader.LoadAVGBG(Game.runtimeData.currentStage, false);
                        }
                    }
                    else
                    {
                        tex = ResourcesManager.StageTextureLoader.LoadAVGBG(db.avg_Data.bgID, false);
                        if (tex == null)
                        {
                            if (showTotalWave == Labyrinth.instance.displayTotalWave)
                            {
                                tex = ResourcesManager.StageTextureLoader.LoadAVGBG(Game.runtimeData.currentStage, true);
                            }
                            else
                            {
                                tex = ResourcesManager.StageTextureLoader.LoadAVGBG(Game.runtimeData.currentStage, false);
                            }
                        }
                    }
                    if (tex != null)
                    {
                        // On the first line of a scene, the texture is applied and faded in at
                        // once. On a changed bgID, DelaySetBG swaps the texture after 0.25 s, when
                        // FadeToBlack has finished, and then fades from black. With an unchanged
                        // bgID the quad already holds the texture, so nothing is done.
                        if (db.prev_Avg_Data == null)
                        {
                            bg.SetActive(true);
                            bg.GetComponent<MeshRenderer>().material.mainTexture = tex;
                            FadeIn(bg, 0.5f);
                        }
                        else if (db.prev_Avg_Data.bgID != db.avg_Data.bgID)
                        {
                            DelaySetBG(bg.GetComponent<MeshRenderer>(), tex, 0.25f, 0.25f);
                        }
                    }
                    else
                    {
                        if (db.prev_Avg_Data == null)
                        {
                            bg.SetActive(false);
                        }
                    }
                }

                // The first line also fades the background and the frame sprites in over 0.5 s;
                // the last line fades the frame sprites out.
                if (db.prev_Avg_Data == null)
                {
                    FadeIn(bg, .50f);
                }
                if (db.prev_Avg_Data == null)
                {
                    for (int i = 0; i < needFadeSprite.Length; i++)
                    {
                        FadeIn(needFadeSprite[i], 0.5f);
                    }
                }
                else if (db.avg_Data == null)
                {
                    for (int i = 0; i < needFadeSprite.Length; i++)
                    {
                        FadeOut(needFadeSprite[i], 0.5f);
                    }
                }

                FullScreenDialogRoot.gameObject.SetActive(true);

                // Scaled to 0.85 divided by SCALE_TO_169_RATIO and offset from the safe-area
                // centre. A "4:3" ratio replaces the scale with 1.01 and shifts the root by (40,
                // -70).
                FullScreenDialogRoot.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f) / Common.SCALE_TO_169_RATIO;
                FullScreenDialogRoot.transform.localPosition = new Vector3(-Common.SCREEN_SAFE_AREA_TO_CENTER_X, Common.DIALOG_AVG_BUFFER_Y, 0);
                if (Common.RATIO == "4:3")
                {
                    FullScreenDialogRoot.transform.localScale = new Vector3(1.01f, 1.01f, 1.01f);
                    FullScreenDialogRoot.transform.localPosition += new Vector3(40, -70, 0);
                }
            }

            // The old text is shown and faded out over 0.25 s. The new text is assigned in the
            // onStart of a fade-in delayed by 0.25 s, so the text changes only once the old text
            // is invisible.
            if (db.prev_Avg_Data != null)
            {
                title_TC.Text = db.prev_Avg_Data.text;
                FadeOut(title_TC.gameObject, 0.25f);
            }

            if (db.avg_Data != null)
            {
                if (db.prev_Avg_Data != null)
                {
                    FadeIn(title_TC.gameObject, 0.25f, false, .25f,
                        () =>
                        {
                            title_TC.Text = db.avg_Data.text;
                        }
                        );
                }
                else
                {
                    title_TC.Text = db.avg_Data.text;
                    FadeIn(title_TC.gameObject, 0.25f);
                }
            }

            Texture2D null_Texture = null;           

            // The two character quads are created once per dialog, sized 160 by 400, and start
            // hidden until SetChar fills them.
            if (leftCharGO == null)
            {
                leftCharGO = CreateRect.Create(160, 400, null_Texture, null, 64);
                leftCharGO.AddComponent<DestroyMeshOnDisable>();

                leftCharGO.transform.parent = FullScreenDialogRoot;
                leftCharGO.transform.localScale = Vector3.one;
                leftCharGO.transform.localPosition = LeftCharacterSprite.transform.localPosition;
                leftCharGO.name = "LeftCharGO";
                leftCharGO.SetActive(false);
            }

            if (rightCharGO == null)
            {
                rightCharGO = CreateRect.Create(160, 400, null_Texture, null, 64);
                rightCharGO.AddComponent<DestroyMeshOnDisable>();

                rightCharGO.transform.parent = FullScreenDialogRoot;
                rightCharGO.transform.localScale = Vector3.one;
                rightCharGO.transform.localPosition = RightCharacterSprite.transform.localPosition;
                rightCharGO.name = "RightCharGO";
                rightCharGO.SetActive(false);
            }

            // Redraws the previous speakers. A slot is darkened when it is not the active one
            // (activeIconIndex 0 is left, 1 is right). It fades out only if the previous line has
            // FADE_OUT and its character leaves or the scene ends.
            if (db.prev_Avg_Data != null)
            {
                if (db.prev_Avg_Data.iconID != 0)
                {
                    SetChar(0, db.prev_Avg_Data.iconID, db.prev_Avg_Data.activeIconIndex != 0 ? true : false);
                    if (db.prev_Avg_Data.HasEffect(AVG_Data.AVGEffect.FADE_OUT))
                    {
                        if (db.avg_Data == null || db.prev_Avg_Data.iconID != db.avg_Data.iconID)
                        {
                            FadeOut(LeftCharacterSprite, 0.25f);
                            FadeOut(leftCharGO, 0.25f);
                        }                        
                    }
                }                
                if (db.prev_Avg_Data.iconID2 != 0)
                {
                    SetChar(1, db.prev_Avg_Data.iconID2, db.prev_Avg_Data.activeIconIndex != 1 ? true : false);
                    if (db.prev_Avg_Data.HasEffect(AVG_Data.AVGEffect.FADE_OUT))
                    {
                        if (db.avg_Data == null || db.prev_Avg_Data.iconID2 != db.avg_Data.iconID2)
                        {
                            FadeOut(RightCharacterSprite, 0.25f);
                            FadeOut(rightCharGO, 0.25f);
                        }
                    }
                }
            }

            // Applies the current speakers after a 0.25 s delay. A slot fades in only with the
            // FADE_IN effect and a new or first character; an id of 0 hides that slot.
            if (db.avg_Data != null)
            {
                if (db.avg_Data.iconID != 0)
                {
                    if (db.avg_Data.HasEffect(AVG_Data.AVGEffect.FADE_IN) && (db.prev_Avg_Data == null || db.prev_Avg_Data.iconID != db.avg_Data.iconID))
                    {
                        DelaySetChar(db.avg_Data.iconID, true, 0.25f, true, 0.25f);
                    }
                    else
                    {
                        DelaySetChar(db.avg_Data.iconID, true, 0.25f, false, 0.25f);
                    }
                }
                else
                {
                    DelaySetChar(0, true, 0.25f, false, 0.25f);
                }

                if (db.avg_Data.iconID2 != 0)
                {
                    if (db.avg_Data.HasEffect(AVG_Data.AVGEffect.FADE_IN) && (db.prev_Avg_Data == null || db.prev_Avg_Data.iconID2 != db.avg_Data.iconID2))
                    {
                        DelaySetChar(db.avg_Data.iconID2, false, .25f, true, 0.25f);
                    }
                    else
                    {
                        DelaySetChar(db.avg_Data.iconID2, false, .25f, false, 0.25f);
                    }
                }
                else
                {
                    DelaySetChar(0, false, .25f, false, 0.25f);
                }
            }
        }
        else
        {
            // Outside full-screen AVG, the box mesh is drawn and the full-screen root stays
            // inactive.
            base_GO.GetComponent<MeshRenderer>().enabled = true;
            if (FullScreenDialogRoot != null)
            {
                FullScreenDialogRoot.gameObject.SetActive(false);
            }
        }

        // Top prefabs are scaled to 0.85 times multiplier here, and _Relocation multiplies their
        // scale by multiplier again. With multiplier 1.2 they end at 0.85 × 1.44 ≈ 1.22.
        foreach (GameObject topPrefab in db.TopPrefabs)
        {
            topPrefab.transform.localScale = new Vector3(0.85f, 0.85f, 1f) * PopUpDialog.multiplier;
            topObjs.Add(topPrefab);
        }

        if (db.Message != null)
        {
            message_TM = ((GameObject)Instantiate(Boot_Prefab_Library.instance.DialogTextMesh, new Vector3(0, 0, -10000), Quaternion.identity)).GetComponent<TextMesh>();
            message_TC = message_TM.GetComponent<TextContent>();
            switch (dialog_Type)
            {
                case DialogType.OWL:
                    message_TC.lineLength = 380f * multiplier;
                    break;
                case DialogType.AVG:
                    if (Game.runtimeData.currentFloor != null && Game.runtimeData.currentFloor.useFullScreenAVG)
                    {
                        message_TC.lineLength = 520f * multiplier;
                        message_TC.Commit();
                    }
                    else
                    {
                        message_TC.lineLength = 400f * multiplier;
                    }

                    break;
            }            
            // The message size uses only fontScale_message, while the sub-message below is also
            // multiplied by multiplier.
            message_TM.characterSize *= db.fontScale_message;
            message_TM.lineSpacing = db.lineSpacing_message;
            if (db.BreakByWord != false)
                message_TC.breakByWords = db.BreakByWord;
            message_TC.Text = db.Message;
            message = db.Message;

            // Unity fits the added BoxCollider to the text's mesh bounds. The center is then moved
            // to (width/2, -height/2), so center.x holds half the text width, which
            // _RelocateMessage uses to centre multi-line text.
            message_TM.gameObject.AddComponent<BoxCollider>();
            message_TM.gameObject.GetComponent<BoxCollider>().center = new Vector3(message_TM.gameObject.GetComponent<BoxCollider>().size.x / 2,
                -message_TM.gameObject.GetComponent<BoxCollider>().size.y / 2,
                message_TM.gameObject.GetComponent<BoxCollider>().size.z / 2);
        }

        if (db.SubMessage != null)
        {
            subMessage_TM = ((GameObject)Instantiate(Boot_Prefab_Library.instance.DialogTextMesh, new Vector3(0, 0, -10000), Quaternion.identity)).GetComponent<TextMesh>();
            subMessage_TC = subMessage_TM.GetComponent<TextContent>();
            switch (dialog_Type)
            {
                case DialogType.OWL:
                    subMessage_TC.lineLength = 380f * multiplier;
                    break;
                case DialogType.AVG:
                    if (Game.runtimeData.currentFloor != null && Game.runtimeData.currentFloor.useFullScreenAVG)
                    {
                        subMessage_TC.lineLength = 520f * multiplier;
                        subMessage_TC.Commit();
                    }
                    else
                    {
                        subMessage_TC.lineLength = 400f * multiplier;
                    }
                    break;
            }
            subMessage_TM.characterSize *= db.fontScale_subMessage * multiplier;
            subMessage_TM.lineSpacing = db.lineSpacing_subMessage;
            if (db.BreakByWord != false)
                subMessage_TC.breakByWords = db.BreakByWord;
            subMessage_TC.Text = db.SubMessage;
            subMessage = db.SubMessage;

            subMessage_TM.gameObject.AddComponent<BoxCollider>();
            subMessage_TM.gameObject.GetComponent<BoxCollider>().center = new Vector3(subMessage_TM.gameObject.GetComponent<BoxCollider>().size.x / 2,
                -subMessage_TM.gameObject.GetComponent<BoxCollider>().size.y / 2,
                subMessage_TM.gameObject.GetComponent<BoxCollider>().size.z / 2);
        }

        // A tap on the back button plays the back sound, runs the builder's backButtonAction if
        // there is one, then hides whichever dialog is instance at that moment.
        if (db.hasBackButton)
        {
            backButton.gameObject.SetActive(db.hasBackButton);
            backButton.onTap += 
                () =>
                {
                    AudioController.sfx.Play(SfxId.BACK_PRESS);
                    if (db.backButtonAction != null)
                        db.backButtonAction();
                    PopUpDialog.instance.Hide();
                };
        }

        // Index of the current builder button. On normal dialogs it is also the index into
        // buttons, since each builder button adds exactly one SingleButton.
        int count = 0;

        foreach (DialogBuilderButton btn in db.Buttons)
        {
            btnNumber = db.Buttons.Count;

            // Normal dialogs get one SingleButton per builder button. Tap handlers run in the
            // order they are added: the click sound first, then hide or cooldown, then btn.action,
            // then the one-shot handler.
            if (dialog_Type == DialogType.NORMAL)
            {
                buttons.Add(SingleButton.Create(null));
                buttons[count].onTap += 
                    () =>
                    {
                        AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                    };

                if (btn.shouldHide == true)
                {
                    buttons[count].onTap += buttons[count].CleanTap;
                    buttons[count].onTap += Hide;
                }
                else if (btn.CD != -1f)
                {
                    SingleButton tmp = buttons[count];
                    tmp.onTap +=
                        () =>
                        {
                            tmp.enable = false;
                            Timer a = Timer.Create(btn.CD, (timeOut)=>
                            {
                                if (timeOut) tmp.enable = true;
                            });
                            a.Run(false);
                        };
                }

                string label = btn.label;
                // A counting button shows the remaining count in brackets; "OK" with counter 5
                // reads "OK (5)". Show then runs the countdown.
                if (btn.isCounting == true)
                {
                    btn_counter = buttons[count];
                    counter = btn.counter;
                    btn_counter_label = btn.label;
                    btn_after_counter_label = btn.alternativeButtonName;
                    label = label + " (" + counter + ")";
                }

                if (btn.action != null)
                    buttons[count].onTap += btn.action;
                
                buttons[count].SetUp(label, _overrideNormal_SpriteName, _overrideBlock_SpriteName, _overrideLight_SpriteName);
                if (btn.isLighten == true)
                {
                    buttons[count].isLighten = true;
                }
                else
                {
                    buttons[count].isLighten = false;
                }
                // Once a counting button exists, it is blocked here on every later pass; Show's
                // countdown unblocks it when it completes.
                if (btn_counter != null)
                {
                    btn_counter.IsBlocked = true;
                }
                if (btn.isBlocked == true)
                {
                    buttons[count].IsBlocked = true;
                }
                // A one-shot button blocks itself after its first tap and, if an alternative name
                // is given, switches its label to that name.
                if (btn.isOneShot == true)
                {
                    SingleButton tmp = buttons[count];
                    string alterName = string.Empty;
                    if (btn.alternativeButtonName != string.Empty && btn.alternativeButtonName != string.Empty && btn.alternativeButtonName != null)
                    {
                        alterName = btn.alternativeButtonName;
                    }
                    tmp.onTap +=
                        () =>
                        {
                            if (alterName != string.Empty)
                            {
                                tmp.SetUp(alterName, _overrideNormal_SpriteName, _overrideBlock_SpriteName, _overrideLight_SpriteName);
                            }
                            tmp.IsBlocked = true;
                        };
                }

                //Extend single button when single button is used
                buttons[count].gameObject.GetComponent<tk2dSprite>().scale = new Vector3(BUTTONSCALEX, 1, 1);

                count++;
            }
            else
            {
                if (count == 0)
                {
                    Button b = boxCollider.gameObject.GetComponent<Button>();
                    b.onTap += 
                        () =>
                        {
                            AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                        };
                    b.onTap += b.CleanTap;
                    b.onTap += Hide; 
                    if (btn.action != null)
                        b.onTap += btn.action;                    
                }
                else if (db.Buttons.Count >= 2 && dialog_Type == DialogType.OWL)
                {
                    if (count == 1)
                    {
                        buttons.Add(SingleButton.Create(null));
                        buttons[0].onTap += 
                            () =>
                            {
                                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                            };
                        if (btn.shouldHide == true)
                        {
                            buttons[0].onTap += buttons[0].CleanTap;
                            buttons[0].onTap += Hide;
                        }

                        if (btn.action != null)
                            buttons[0].onTap += btn.action;
                        buttons[0].SetUp(btn.label, _overrideNormal_SpriteName, _overrideBlock_SpriteName, _overrideLight_SpriteName);
                        //Extend single button when single button is used
                        buttons[0].gameObject.GetComponent<tk2dSprite>().scale = new Vector3(BUTTONSCALEX, 1, 1);
                    }

                    if (count == 2)
                    {
                        buttons.Add(SingleButton.Create(null));
                        buttons[1].onTap +=
                            () =>
                            {
                                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);

                            };
                        if (btn.shouldHide == true)
                        {
                            buttons[1].onTap += buttons[1].CleanTap;
                            buttons[1].onTap += Hide;
                        }

                        if (btn.action != null)
                            buttons[1].onTap += btn.action;
                        buttons[1].SetUp(btn.label, _overrideNormal_SpriteName, _overrideBlock_SpriteName, _overrideLight_SpriteName);
                        //Extend single button when single button is used
                        buttons[1].gameObject.GetComponent<tk2dSprite>().scale = new Vector3(BUTTONSCALEX, 1, 1);
                    }
                }

                count++;
            }
        }
        
        // Body prefabs are set to 0.85; _Relocation multiplies this by multiplier when placing
        // them.
        foreach (GameObject prefab in db.Prefabs)
        {
            prefab.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
            objs.Add(prefab);
        }

        // Each subview's handler captures its position in linearPrefabs, which becomes the runtime
        // subview index when it is tapped.
        foreach (LinearSubView subView in db.LinearPrefabs)
        {
            int i = linearPrefabs.Count;
            linearPrefabs.Add(subView);
            SetUpLinearSubViewTapAction(subView, i);
        }

        headerPrefab = db.HeaderPrefabs;

        // Places the arrows on the pre-selected subview and stores its position. FindIndex returns
        // -1 when the stored selection is not in this dialog's list.
        if (selectedLinearSubview.go != null)
        {
            CreateArrow(selectedLinearSubview, selectedLinearSubview.go.GetComponent<BoxCollider>());

            //update subview index
            Game.runtimeData.dialogLinearSubViewIndex = linearPrefabs.FindIndex((in_SubView) =>
                {
                    return in_SubView.Equals(selectedLinearSubview) ? true : false;
                }
            );
        }

        // Creates the top scroll text box with a background at half opacity. The check-in and
        // package sections below place their icons inside this box.
        if (db.ScrollText != null)
        {
            scrollMessage = ScrollMessage.Create();
            scrollMessage.Setup(db.ScrollText, textAlign, db.BreakByWord, db.ScrollMessageLinebreak, true, -1f, db.lineSpacing_scrollText, db.fontScale_scrollText);
            scrollMessage.setBackgroundSpriteVisibility(true, 0.5f);
        }

        #region USER RETURN REWARD CHECKIN DIALOG BOXES
        // The check-in icons use containers inside scrollMessage, so the builder must also supply
        // ScrollText. When it does, the text box's background renderer is turned off.
        if (db.UserReturnRewardCheckinBoxes != null)
        {
            if (db.ScrollText != null)
            {
                scrollMessage.sprite.GetComponent<Renderer>().enabled = false;
            }
            _CheckUserReturnRewardCheckinBoxesAssets();
            int forCount = 0;
            int gridCount = 0;
            // Lays the icons out in a grid of 7 per row, with 60-unit cells, starting 65 units
            // below the text. Trace: i=0 gives x=-180+60-6=-126 on row 0; i=6 gives x=234 and then
            // starts row 1; i=7 gives x=-126 at y=-60.
            int gridLineCount = 7;
            float scale = 60f;
            float buffer = 65f;

            if (DetailButton != null)
            {
                DetailButton.SetActive(true);
                DetailButton.gameObject.transform.parent.localPosition = new Vector3(Common.DIALOG_DETAIL_X, Common.DIALOG_DETAIL_Y, DetailButton.gameObject.transform.parent.localPosition.z);
                DetailButton.gameObject.transform.localScale = Vector3.one * multiplier;

                // onTap is assigned rather than added, so repeated builds do not stack handlers.
                // Each tap destroys any open detail panel before loading a new one under the base.
                DetailButton.onTap = () =>
                {
                    AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);

                    if (userReturnRewardCheckinDatailPanel != null)
                        DestroyObject(userReturnRewardCheckinDatailPanel.gameObject);
                    userReturnRewardCheckinDatailPanel = ResourcesManager.PrefabLoader.Load<UserReturnRewardCheckinDetailPanel>(ResourcesManager.PrefabLoader.ID.UserReturnRewardCheckinDetailTemplate_Prefab);

                    userReturnRewardCheckinDatailPanel.gameObject.transform.localScale = Vector3.one;

                    userReturnRewardCheckinDatailPanel.Show(Game.runtimeData.userReturnRewardMgr.rewardTitles, this.base_GO.transform);
                };
            }
            Transform container = scrollMessage.UserReturnRewardCheckinBoxContainer;
            container.transform.localPosition = new Vector3(container.transform.localPosition.x - scale, -Common.GetAccurateBoundHeight(scrollMessage.text_TM) - buffer, container.transform.localPosition.z);

            for (int i = 0; i < db.UserReturnRewardCheckinBoxes.Count; i++)
            {
                gridCount++;
                UserReturnRewardDateIcon icon = db.UserReturnRewardCheckinBoxes[i];
                icon.transform.parent = container.transform;
                icon.transform.localPosition = new Vector3( - (scale * 3) + scale * gridCount - 6, -forCount * scale, 0);

                if ((i + 1) % gridLineCount == 0)
                {
                    forCount++;
                    gridCount = 0;
                }
            }
        }
        #endregion

        #region USER PACKAGE LOGIN DIALOG BOXES
        // Package icons are stacked downward in the text's container, 85 units apart, starting at
        // y 65. An icon with a package title first drops 30 more. For example, a titled first icon
        // sits at 35 and the next untitled one at -50.
        if (db.UserPackageLoginIcons != null)
        {
            if (db.ScrollText != null)
            {
                scrollMessage.sprite.GetComponent<Renderer>().enabled = false;
            }

            scrollMessage.UserPackageLoginIconsContainer.transform.parent = scrollMessage.text_TM.transform;
            scrollMessage.text_TM.transform.localPosition = new Vector3(-120, scrollMessage.text_TM.transform.localPosition.y, scrollMessage.text_TM.transform.localPosition.z);
            scrollMessage.text_TM.alignment = TextAlignment.Center;

            _CheckUserPackageLoginAssets();
            float forCount = 65;
            Transform container = scrollMessage.UserPackageLoginIconsContainer;
            container.transform.localPosition = new Vector3(container.transform.localPosition.x - 85, -115, container.transform.localPosition.z);

            for (int i = 0; i < db.UserPackageLoginIcons.Count; i++)
            {
                if (db.UserPackageLoginIcons[i].HasPackageTitle == true)
                {
                    forCount -= 30;
                }
                PackageUnclaimItemDateIcon icon = db.UserPackageLoginIcons[i];
                icon.transform.parent = container.transform;
                icon.transform.localPosition = new Vector3(-230, forCount, -10);
                forCount -= 85;
            }
        }
        #endregion

        // The bottom scroll text is placed under the buttons by _Relocation.
        if (db.ScrollText_Bottom != null)
        {
            scrollMessage_bot = ScrollMessage.CreateBot();
            scrollMessage_bot.Setup(db.ScrollText_Bottom, textAlign, db.BreakByWord, db.ScrollMessageLinebreak, true, -1f, db.lineSpacing_scrollText, db.fontScale_scrollText);
            scrollMessage_bot.setBackgroundSpriteVisibility(true, 0.5f);
        }

        if (db.haveLoadingImage)
        {
            loadingImage = Boot_Prefab_Library.loadingImage;
        }

        // Shows the first loading image for the current floor (floor 0 when there is none) and the
        // manager's current type. db.LinearPrefabs was already copied above, so the new subview is
        // not laid out by that loop; _Relocation places it through loadingDialogImagePrefab.
        if (db.shouldShowLoadingDialog)
        {
            // Add Loading Dialog Image
            int floorId = 0;
            if (Game.runtimeData.currentFloor != null)
            {
                floorId = Game.runtimeData.currentFloor.floorId;
            }
            Texture2D imgTex = null;
            LoadingDialogImageManager.LoadingDialogImageInfo tmpImageObject = new LoadingDialogImageManager.LoadingDialogImageInfo();
            List<LoadingDialogImageManager.LoadingDialogImageInfo> tmpList = LoadingDialogImageManager.GetInstance().GetDialogImages(floorId, LoadingDialogImageManager.GetInstance().currentType);
            if (tmpList.Count > 0)
            {
                imgTex = tmpList[0].imgTexture;
                tmpImageObject = tmpList[0];
            }
            if (imgTex != null)
            {
                LoadingDialogPrefab loadingTips = ResourcesManager.PrefabLoader.Load<LoadingDialogPrefab>(ResourcesManager.PrefabLoader.ID.LoadingDialogImage_Prefab);
                this.loadingDialogImagePrefab = loadingTips.gameObject;
                loadingTips.transform.parent = this.transform;
                this.db.AddImage(loadingTips, string.Empty, imgTex, 1, 0);
                this.db.AddLinearSubView_V(loadingTips.gameObject, null, false, false, false, null, false);

                // Only an image with a non-empty url opens that url when tapped.
                if (tmpImageObject != null && tmpImageObject.LoadingDialogImage != null && !string.IsNullOrEmpty(tmpImageObject.LoadingDialogImage.url))
                {
                    loadingTips.btn_tap.onTap = () =>
                    {
                        Application.OpenURL(tmpImageObject.LoadingDialogImage.url);
                    };
                }

                // Maintenance images with more than one entry get arrow buttons that cycle through
                // tmpList. The handlers capture and update tmpImageObject, so each tap starts from
                // the image last shown.
                if (tmpImageObject.imageType == LoadingDialogImageManager.LoadingImageType.LOADING_MAINTANCE)
                {
                    if (loadingTips != null && tmpList.Count > 1)
                    {
                        if (loadingTips.leftBtn != null)
                        {
                            loadingTips.leftBtn.SetActive(true);
                            loadingTips.leftBtn.onTap = () =>
                            {
                                // Left moves forward and wraps to the start: with 3 images, index
                                // 2 goes to 0.
                                int index = tmpImageObject.index;
                                if (index >= (tmpList.Count - 1))
                                {
                                    index = 0;
                                }
                                else
                                {
                                    index++;
                                }
                                imgTex = tmpList[index].imgTexture;
                                tmpImageObject = tmpList[index];
                                this.db.ChangeImage(loadingTips, imgTex);
                            };
                        }

                        if (loadingTips.rightBtn != null)
                        {
                            loadingTips.rightBtn.SetActive(true);
                            loadingTips.rightBtn.onTap = () =>
                            {
                                // Right moves backward and wraps to the end: with 3 images, index
                                // 0 goes to 2.
                                int index = tmpImageObject.index;
                                if (index <= 0)
                                {
                                    index = (tmpList.Count - 1);
                                }
                                else
                                {
                                    index--;
                                }
                                imgTex = tmpList[index].imgTexture;
                                tmpImageObject = tmpList[index];
                                this.db.ChangeImage(loadingTips, imgTex);
                            };
                        }

                        if (loadingTips.leftArrow != null)
                        {
                            loadingTips.leftArrow.SetActive(true);
                        }
                        if (loadingTips.rightArrow != null)
                        {
                            loadingTips.rightArrow.SetActive(true);
                        }
                    }
                }
                else
                {
                    if (loadingTips.leftArrow != null)
                    {
                        loadingTips.leftArrow.SetActive(false);
                    }
                    if (loadingTips.rightArrow != null)
                    {
                        loadingTips.rightArrow.SetActive(false);
                    }
                }
            }
        }

        if (db.haveProgress == true)
        {
            progressPart = Boot_Prefab_Library.progressPart.GetComponent<ProgressPart>();
        }

        // The speaker icon for non-full-screen layouts. A positive iconID is a card id, drawn
        // through a render texture during gameplay and as a CardIcon otherwise. Other ids map the
        // listed negative values to menu icon types, and any id not listed gets IconType.NONE.
        if (db.avg_Data != null)
        {
            avgData = db.avg_Data;
            if (avgData.iconID > 0)
            {
                if (Game.runtimeData.inGamePlay == true)
                {
                    cardIconInGame = new GameObject();
                    Card c = new Card(avgData.iconID, 1, 1, 0, 0, 0, 0, false, 0);
                    string monsterKey = c.monsterId.ToString() + c.element.ToString() + c.skinId.ToString();
                    RenderTextureController.instance.SetIconRender(cardIconInGame.AddComponent<MeshRenderer>(), monsterKey, RenderTextureController.instance.icon_mat);
                }
                else
                {
                    cardIcon = CardIcon.Create(new Card(avgData.iconID, 1, 1, 0, 0, 0, 0, false, 0), null);
                }
            }
            else
            {
                MenuIcon.IconType type = MenuIcon.IconType.NONE;
                if (avgData.iconID == -1002)
                {
                    type = MenuIcon.IconType.AVG_ANONYMOUS;
                }
                else if (avgData.iconID == -1003)
                {
                    type = MenuIcon.IconType.INVENTORY_UNKNOWN;
                }
                else if (avgData.iconID == -1005)
                {
                    type = MenuIcon.IconType.OT_APP_ICON;
                }
                else if (avgData.iconID == -1009)
                {
                    type = MenuIcon.IconType.SCRIPT_PLAYER;
                }
                else if (avgData.iconID == -1011)
                {
                    type = MenuIcon.IconType.UNKNOWN_DARK;
                }
                else if (avgData.iconID == -1012)
                {
                    type = MenuIcon.IconType.UNKNOWN_WHITE;
                }
                else if (avgData.iconID == -1200)
                {
                    type = MenuIcon.IconType.CO_FT_MIRA;
                }
                menuIcon = MenuIcon.Create(type, null);
                menuIcon.CleanTap();
            }
        }

        // When typing starts, the base slides to local y 480 over 0.25 s. When it finishes, the
        // listener receives the text and MoveToCenter slides the base back.
        if (db.haveInputBox)
        {
            inputBox = ((GameObject)Instantiate(Boot_Prefab_Library.instance.p_InputBox)).GetComponent<InputBox>();
            inputBox.Setup(db.inputBoxData.defaultString,
                () =>
                {
                    iTween.Stop(base_GO);
                    iTween.MoveTo(base_GO, iTween.Hash("y", 480f, "time", 0.25f, "islocal", true));
                },
                (dialogInputString) =>
                {
                    if (OnDialogInputBoxFinishTypingListener != null)
                    {
                        OnDialogInputBoxFinishTypingListener(dialogInputString);
                    }
                    MoveToCenter(true);
                });
        }

        if (db.haveOverlay)
        {
            // The overlay is placed at the root position offset by (-320, 480, 50) and faded in by
            // Prompt.
            overlay = OverlayObject.Create();
            overlay.Setup(base.gameObject.transform.position + new Vector3(-320f, 480f, 50f));
        }

        isTips = db.isTips;
        isPatcher = db.isPatcher;

        if (_base_T != null)
        {
            // Applies the builder's offset. A normal dialog then replaces its x with bufferX, so
            // only the offset's y and z remain for it. Owl and windowed AVG dialogs shift by
            // DIALOG_AVG_SMALLBUFFER_X, and full-screen AVG keeps the offset's x.
            _base_T.localPosition += db.DialogBaseOffset;
            if (dialog_Type == DialogType.NORMAL)
            {
                _base_T.localPosition = new Vector3(bufferX, _base_T.localPosition.y, _base_T.localPosition.z);
            }
            else if (dialog_Type == DialogType.OWL)
            {
                _base_T.localPosition = new Vector3( _base_T.localPosition.x + Common.DIALOG_AVG_SMALLBUFFER_X, _base_T.localPosition.y, _base_T.localPosition.z);
            }
            else
            {
                if (Game.runtimeData.currentFloor != null && Game.runtimeData.currentFloor.useFullScreenAVG)
                {
                    _base_T.transform.localPosition = new Vector3(_base_T.localPosition.x, _base_T.transform.localPosition.y, _base_T.transform.localPosition.z);
                }
                else
                {
                    _base_T.transform.localPosition = new Vector3(_base_T.localPosition.x + Common.DIALOG_AVG_SMALLBUFFER_X, _base_T.transform.localPosition.y, _base_T.transform.localPosition.z);
                }
            }

        }
    }

    /// <summary>
    /// Places the top scroll text, the message and the sub-message, in that order, below the
    /// cursor. Each gets a newLine gap only when something is placed above it, and each moves the
    /// cursor down by its own height. For example, starting at -105 with a 200-high scroll box, the
    /// box sits at -135 and the cursor ends at -335.
    /// </summary>
    protected virtual void _RelocateMessage(ref float cursorX, ref float cursorY)
    {
        if (scrollMessage != null)
        {
            if (title_TM != null || objs.Count > 0 || topObjs.Count > 0)
                cursorY += -newLine;

            scrollMessage.transform.parent = _base_T;
            scrollMessage.transform.localScale = Vector3.one;
            scrollMessage.transform.localPosition = Vector3.zero + new Vector3(0f, cursorY, -50f);
            cursorY += -scrollMessage.sprite.dimensions.y;
        }

        if (message_TM != null)
        {
            if (title_TM != null || scrollMessage != null || objs.Count > 0 || topObjs.Count > 0)
                cursorY += -newLine;

            message_TM.gameObject.transform.parent = _base_T;
            message_TM.gameObject.transform.localScale = Vector3.one;
            // Only Center is handled: the text is centred and the collider center.x set to 0. The
            // line-count check below then runs for every alignment.
            switch (textAlign)
            {
                case DialogBuilder.ScrollTextAlign.Center:
                    {
                        message_TM.gameObject.transform.localPosition = Vector3.zero + new Vector3(0f, cursorY, -20f);
                        message_TM.gameObject.GetComponent<BoxCollider>().center = new Vector3(
                            0f,
                         message_TM.gameObject.GetComponent<BoxCollider>().center.y,
                         message_TM.gameObject.GetComponent<BoxCollider>().center.z);
                        message_TM.alignment = TextAlignment.Center;
                        message_TM.anchor = TextAnchor.UpperCenter;
                        break;
                    }
            }

            // Single-line text sits at x 0. Multi-line text switches to upper-left anchoring and
            // moves left by forceEnlargeMessageWidth/2, or by the collider's center.x when that
            // width is 0.
            if (message_TC.lineNum <= 1)
            {
                message_TM.gameObject.transform.localPosition = Vector3.zero + new Vector3(0f, cursorY, -20f);
            }
            else
            {
                if (db.forceEnlargeMessageWidth != 0)
                {
                    message_TM.gameObject.transform.localPosition = Vector3.zero + new Vector3(
                        -db.forceEnlargeMessageWidth / 2,
                        cursorY,
                        -20f);
                }
                else
                {
                    message_TM.gameObject.transform.localPosition = new Vector3(-message_TM.gameObject.GetComponent<BoxCollider>().center.x, cursorY, -20f);
                }
                message_TM.alignment = TextAlignment.Left;
                message_TM.anchor = TextAnchor.UpperLeft;
            }

            // The cursor moves down by the measured text height from
            // Common.GetAccurateBoundHeight, not by a line count.
            cursorY += -Common.GetAccurateBoundHeight(message_TM);
        }

        if (subMessage_TM != null)
        {
            if (title_TM != null || scrollMessage != null || message != null || objs.Count > 0 || topObjs.Count > 0)
                cursorY += -newLine;

            subMessage_TM.gameObject.transform.parent = _base_T;
            subMessage_TM.gameObject.transform.localScale = Vector3.one;

            // Center alignment fixes the sub-message at x 0. Other alignments use the same
            // single-line or multi-line rule as the message.
            switch (textAlign)
            {
                case DialogBuilder.ScrollTextAlign.Center:
                    {
                        subMessage_TM.gameObject.transform.localPosition = Vector3.zero + new Vector3(0f, cursorY, -20f);
                        subMessage_TM.alignment = TextAlignment.Center;
                        subMessage_TM.anchor = TextAnchor.UpperCenter;
                        subMessage_TM.gameObject.GetComponent<BoxCollider>().center = new Vector3(
                            0f, 
                            subMessage_TM.gameObject.GetComponent<BoxCollider>().center.y,
                            subMessage_TM.gameObject.GetComponent<BoxCollider>().center.z);

                        break;
                    }
                default:
                    {
                        if (subMessage_TC.lineNum <= 1)
                        {
                            subMessage_TM.gameObject.transform.localPosition = Vector3.zero + new Vector3(0f, cursorY, -20f);
                        }
                        else
                        {
                            if (db.forceEnlargeSubMessageWidth != 0)
                            {
                                subMessage_TM.gameObject.transform.localPosition = Vector3.zero + new Vector3(
                                    -db.forceEnlargeSubMessageWidth / 2,
                                    cursorY,
                                    -20f);
                            }
                            else
                            {
                                subMessage_TM.gameObject.transform.localPosition = new Vector3(-subMessage_TM.gameObject.GetComponent<BoxCollider>().center.x, cursorY, -20f);
                            }
                            subMessage_TM.alignment = TextAlignment.Left;
                            subMessage_TM.anchor = TextAnchor.UpperLeft;
                        }
                        break;
                    }
            }

            cursorY += -Common.GetAccurateBoundHeight(subMessage_TM);
        }
    }

    /// <summary>
    /// Positions every content object on the base, top to bottom, and returns the final cursor as a
    /// negative height for _RescaleDialogBox. The order is: header, title, top grid, message (when
    /// messagePosIndex is 1), body grid, linear subviews, message (when it is 0), loading pictures,
    /// progress, input box, buttons, bottom text, indicator, then bottom padding. Grids and
    /// subviews may switch into scrolling mode.
    /// </summary>
    protected virtual float _Relocation()
    {
        float _x = 0f;
        float _y = 0f;
        messagePosIndex = db.messagePosIndex;

        // An invisible 640 by 960 collider over the whole dialog. A tap on it runs
        // wholeScreenButtonAction, then hides the current instance.
        if (db.haveWholeScreenButton)
        {
            GameObject wholeScreenButton = new GameObject("wholeScreenButton");
            wholeScreenButton.transform.parent = base.transform;
            wholeScreenButton.transform.localPosition = new Vector3(0f, 0f, -20f);
            wholeScreenButton.AddComponent<BoxCollider>();
            BoxCollider localCollider = wholeScreenButton.GetComponent<BoxCollider>();
            localCollider.size = new Vector3(640f, 960f, 1f);
            wholeScreenButton.AddComponent<Button>();
            Button wholeScreenBtn = wholeScreenButton.GetComponent<Button>();
            wholeScreenBtn.onTap = () =>
            {
                if (db.wholeScreenButtonAction != null)
                    db.wholeScreenButtonAction();
                PopUpDialog.instance.Hide();
            };
        }
        
        // Starting padding: 75 for normal and owl dialogs, 45 for AVG.
        switch (dialog_Type)
        {
            case DialogType.NORMAL:
            case DialogType.OWL:
                _y -= PADDING_TOP;
                break;
            case DialogType.AVG:
                _y -= PADDING_AVG;
                break;
        }
        // The header sits at a fixed y of 50, above the cursor, and does not move it. When it is
        // not centred, it moves 270 units to the left.
        if (headerPrefab.go != null)
        {
            headerPrefab.go.transform.parent = _base_T;
            headerPrefab.go.transform.localPosition = Vector3.zero + new Vector3(0f, 50f, -20f);
            if (!headerPrefab.isCenter)
            {
                headerPrefab.go.transform.localPosition += new Vector3(-270f, 0f, 0f);
            }            
        }

        if (title_TM != null)
        {
            // The full-screen AVG title goes into the scene root at (30, -270), but the cursor
            // still drops by its height.
            if (Game.runtimeData.currentFloor != null && Game.runtimeData.currentFloor.useFullScreenAVG && dialog_Type == DialogType.AVG)
            {
                title_TM.gameObject.transform.parent = FullScreenDialogRoot;
                title_TM.anchor = TextAnchor.UpperLeft;
                title_TM.alignment = TextAlignment.Left;
                title_TM.gameObject.transform.localPosition = Vector3.zero + new Vector3(30f, -270f, -20f);
                title_TM.gameObject.transform.localScale = Vector3.one;

                _y += -Common.GetAccurateBoundHeight(title_TM);
            }
            else
            {

                title_TM.gameObject.transform.parent = _base_T;
                title_TM.gameObject.transform.localScale = Vector3.one;
                title_TM.gameObject.transform.localPosition = Vector3.zero + new Vector3(0f, _y, -20f);

                _y += -Common.GetAccurateBoundHeight(title_TM);
            }
        }

        // Grid layout: every cell is given the first object's collider size, or its renderer size.
        // The first row is centred: 3 items 100 wide span 3×100+2×15=330, so x starts at -165 and
        // steps by 115. Each later row restarts at the first item's x and moves down by one cell
        // height plus 15.
        if (topObjs.Count > 0)
        {
            if (title_TM != null || this.message_TM != null || this.subMessage_TM != null)
                _y += -newLine;

            Vector3 b = Vector3.zero;
            if (topObjs[0].GetComponent<Collider>() != null)
            {
                b = topObjs[0].GetComponent<Collider>().bounds.size;
            }
            else
            {
                b = topObjs[0].GetComponent<Renderer>().bounds.size;
            }

            int n = PopUpDialog.MAX_ICON_IN_ROW;
            int count2 = topObjs.Count >= n ? n : topObjs.Count;
            float _x3 = -((count2 * b.x + (count2 - 1) * PopUpDialog.PREFAB_SPACING) / 2);
            for (int i = 0; i < topObjs.Count; i++)
            {
                if ((i % n) == 0 && i != 0)
                {
                    count2 = (topObjs.Count - i - 1) >= n ? n : (topObjs.Count - i - 1);
                    _y += -b.y - PopUpDialog.PREFAB_SPACING;
                    _x3 = topObjs[0].transform.localPosition.x;
                }

                topObjs[i].transform.parent = _base_T;
                // Multiplies the scale already set in _BuildDialog.
                topObjs[i].transform.localScale = topObjs[i].transform.localScale * multiplier;
                topObjs[i].transform.localPosition = Vector3.zero + new Vector3(_x3, _y, -20f);
                _x3 += b.x + PopUpDialog.PREFAB_SPACING;
            }

            // Moves the cursor past the last row.
            _y += -b.y;
        }

        if (messagePosIndex == 1)
            _RelocateMessage(ref _x, ref _y);

        if (objs.Count > 0)
        {
            if (title_TM != null || this.message_TM != null || this.subMessage_TM != null)
                _y += -newLine;

            Vector3 c = Vector3.zero;
            // Remembers the grid's top so the scroll window can start there.
            float y2 = _y;                              //Store this y for subviewScroll
            if (objs[0].GetComponent<Collider>() != null)
            {
                c = objs[0].GetComponent<Collider>().bounds.size;
            }
            else
            {
                c = objs[0].GetComponent<Renderer>().bounds.size;
            }

            int n = PopUpDialog.MAX_ICON_IN_ROW;
            int count2 = objs.Count >= n ? n : objs.Count;
            float _x3 = -((count2 * c.x + (count2 - 1) * PopUpDialog.PREFAB_SPACING) / 2);
            for (int i = 0; i < objs.Count; i++)
            {
                if ((i % n) == 0 && i != 0)
                {
                    count2 = (objs.Count - i - 1) >= n ? n : (objs.Count - i - 1);
                    _y += -c.y - PopUpDialog.PREFAB_SPACING;
                    _x3 = objs[0].transform.localPosition.x;
                }

                objs[i].transform.parent = _base_T;
                objs[i].transform.localScale = objs[i].transform.localScale * multiplier;
                objs[i].transform.localPosition = Vector3.zero + new Vector3(_x3, _y, -50f);
                _x3 += c.x + PopUpDialog.PREFAB_SPACING;
            }

            _y += -c.y;

            isSubviewScroll = db.isSubviewScroll;

            // Scrolls when the grid is at least linearSubViewScrollTriggerHeight tall and that
            // trigger is positive. For example, a grid from -200 to -800 with a trigger of 400
            // gets a content height of 600 plus the padding, and the cursor is set to -600, so the
            // dialog reserves only the 400-unit window.
            if(isSubviewScroll == true && (y2 - _y) >= db.linearSubViewScrollTriggerHeight && db.linearSubViewScrollTriggerHeight > 0)
            {
                subviewScroll_bottom_padding = db.subviewScroll_bottom_padding;
                _heightOfLinearSubviewInScrollContent = y2 - _y + subviewScroll_bottom_padding;
                _y = y2 - db.linearSubViewScrollTriggerHeight;

                if (UpperUIMask != null)
                {
                    // The upper mask grows by |y2| and moves to the grid's top; the lower mask
                    // sits at the window's bottom.
                    UpperUIMask.size = UpperUIMask.size + new Vector2(0f, Mathf.Abs(y2));
                    UpperUIMask.transform.localPosition = new Vector3(UpperUIMask.transform.localPosition.x, y2, UpperUIMask.transform.localPosition.z);
                    UpperUIMask.gameObject.SetActive(true);
                }
                if (LowerUIMask != null)
                {
                    LowerUIMask.gameObject.SetActive(true);
                    LowerUIMask.gameObject.transform.localPosition = new Vector3(0f, _y, LowerUIMask.gameObject.transform.localPosition.z);
                }
                
                // Items move into ItemContainer with y measured from the upper mask, so the
                // container scrolls them as one block. Text meshes switch to ScrollTextMaterial,
                // keeping their font texture.
                foreach(GameObject item in objs)
                {
                    item.transform.parent = ItemContainer.transform;
                    item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y - UpperUIMask.gameObject.transform.localPosition.y, item.transform.localPosition.z);
                    if(item.GetComponent<TextMesh>() != null)
                    {
                        item.GetComponent<TextMesh>().GetComponent<Renderer>().material = ScrollTextMaterial;
                        item.GetComponent<TextMesh>().GetComponent<Renderer>().material.mainTexture = item.GetComponent<TextMesh>().font.material.mainTexture;
                    }
                }

                // Handlers are added with += and removed with -= in Hide(Action), so every build
                // needs a matching Hide.
                if (DragDetectionLayer != null)
                {
                    DragDetectionLayer.GetComponent<Button>().onFingerDown += _OnFingerDown;
                    DragDetectionLayer.GetComponent<Button>().onFingerMove += _OnFingerMove;
                    iTouch.onGlobalFingerUp += _OnFingerUp;
                }
                _itemShowCount = 2;
                _firstItemIndex = 0;
                _lastItemIndex = _firstItemIndex + _itemShowCount;
                _currentCursor = 0;

                if(isSubviewScroll == true)
                {
                    // The drag layer and canvas are 560 wide and the scroll area 520, each the
                    // window's height with its top-left at the upper mask.
                    _SetObjectColliderPosition(DragDetectionLayer,
                        new Rect(DragDetectionLayer.transform.localPosition.x,
                        UpperUIMask.transform.localPosition.y,
                        560f,
                        UpperUIMask.transform.localPosition.y - LowerUIMask.transform.localPosition.y),
                        -55f);
                }
                else
                {
                    _SetObjectColliderPosition(DragDetectionLayer,
                        new Rect(DragDetectionLayer.transform.localPosition.x,
                        UpperUIMask.transform.localPosition.y,
                        560f,
                        UpperUIMask.transform.localPosition.y - LowerUIMask.transform.localPosition.y),
                        -50f);
                }

                _SetObjectColliderPosition(CanvasArea,
                    new Rect(CanvasArea.transform.localPosition.x, 
                    UpperUIMask.transform.localPosition.y,
                    560f,
                    UpperUIMask.transform.localPosition.y - LowerUIMask.transform.localPosition.y),
                    -50f);
                
                _SetObjectColliderPosition(ScrollArea,
                    new Rect(ScrollArea.transform.localPosition.x, 
                    UpperUIMask.gameObject.transform.localPosition.y,
                    520f,
                    UpperUIMask.transform.localPosition.y - LowerUIMask.transform.localPosition.y),
                    -50f);
                
                if (scrollAreaBackground != null)
                {
                    scrollAreaBackground.color = new Color(1, 1, 1, 0.5f);
                    scrollAreaBackground.dimensions = new Vector2(520f, UpperUIMask.transform.localPosition.y - LowerUIMask.transform.localPosition.y);
                }

                // Starts the scroll at the top (container y 0).
                float restoredPosition = 0;
                _CheckScrolling(restoredPosition);
            }
            else
            {
                if (scrollAreaBackground != null)
                {
                    scrollAreaBackground.color = new Color(1, 1, 1, 0);
                }
            }
        }

        // Adds a gap only when a non-empty title or message exists; scroll text or top objects
        // alone do not add one.
        if(linearPrefabs.Count > 0)
        {
            if ((db.Title != null && string.Equals(db.Title, string.Empty) == false) || (db.Message != null && string.Equals(db.Message, string.Empty) == false))
                _y += -newLine;
            


            float itemContainerYStart = _y;

            foreach (LinearSubView subView in linearPrefabs)
            {
                GameObject go = subView.go;
                Vector3 vec = Vector3.zero;

                if (go.GetComponent<Collider>() != null)
                {
                    vec = go.GetComponent<Collider>().bounds.size;
                }
                else
                {
                    vec = go.GetComponent<Renderer>().bounds.size;
                }

                // A left-aligned subview's x is half the difference from a width of 460 to the
                // left: a 300-wide view sits at -80.
                if (subView.isAlignParentLeft)
                {
                    float _differenceToParentWidth = 460.0f - vec.x;
                    _x = -1 * _differenceToParentWidth / 2;
                }
                else
                {
                    _x = 0f;
                }

                // A centred subview moves the cursor half its height before and after placing, so
                // its pivot lands at its middle; other subviews have their pivot at their top.
                if (subView.isCenter) _y += -vec.y / 2;
                go.transform.parent = _base_T;
                go.transform.localPosition = Vector3.zero + new Vector3(_x, _y, -50f);
                go.transform.localScale = Vector3.one;
                if (subView.isCenter) _y += -vec.y / 2;
                else _y += -vec.y;
            }

            // Same scroll switch as the grid, with no bottom padding and a 480-wide background.
            // The upper mask keeps its size and only moves to where the list starts.
            if ((itemContainerYStart - _y) >= db.linearSubViewScrollTriggerHeight && db.linearSubViewScrollTriggerHeight > 0)
            {
                _heightOfLinearSubviewInScrollContent = itemContainerYStart - _y;
                _y = itemContainerYStart - db.linearSubViewScrollTriggerHeight;

                if (UpperUIMask != null)
                {
                    UpperUIMask.gameObject.SetActive(true);
                    UpperUIMask.gameObject.transform.localPosition = new Vector3(0f, itemContainerYStart, UpperUIMask.gameObject.transform.localPosition.z);
                }
                if (LowerUIMask != null)
                {
                    LowerUIMask.gameObject.SetActive(true);
                    LowerUIMask.gameObject.transform.localPosition = new Vector3(0f, _y, LowerUIMask.gameObject.transform.localPosition.z);
                }
                foreach (LinearSubView subView in linearPrefabs)
                {
                    GameObject go = subView.go;
                    go.transform.parent = ItemContainer.transform;
                    go.transform.localPosition = new Vector3(go.transform.localPosition.x, go.transform.localPosition.y - UpperUIMask.gameObject.transform.localPosition.y, go.transform.localPosition.z);
                    if (go.GetComponent<TextMesh>() != null)
                    {
                        go.GetComponent<TextMesh>().GetComponent<Renderer>().material = ScrollTextMaterial;
                        go.GetComponent<TextMesh>().GetComponent<Renderer>().material.mainTexture = go.GetComponent<TextMesh>().font.material.mainTexture;
                    }
                }

                if (DragDetectionLayer != null)
                {
                    DragDetectionLayer.GetComponent<Button>().onFingerDown += _OnFingerDown;
                    DragDetectionLayer.GetComponent<Button>().onFingerMove += _OnFingerMove;
                    iTouch.onGlobalFingerUp += _OnFingerUp;
                }
                _itemShowCount = 2;
                _firstItemIndex = 0;
                _lastItemIndex = _firstItemIndex + _itemShowCount;
                _currentCursor = 0;

                _SetObjectColliderPosition(DragDetectionLayer,
                    new Rect(DragDetectionLayer.transform.localPosition.x,
                    UpperUIMask.transform.localPosition.y,
                    560f,
                    UpperUIMask.transform.localPosition.y - LowerUIMask.transform.localPosition.y),
                    -50f);

                _SetObjectColliderPosition(CanvasArea,
                    new Rect(CanvasArea.transform.localPosition.x,
                    UpperUIMask.transform.localPosition.y,
                    560f,
                    UpperUIMask.transform.localPosition.y - LowerUIMask.transform.localPosition.y),
                    -50f);

                _SetObjectColliderPosition(ScrollArea,
                    new Rect(ScrollArea.transform.localPosition.x,
                    UpperUIMask.gameObject.transform.localPosition.y,
                    520,
                    UpperUIMask.transform.localPosition.y - LowerUIMask.transform.localPosition.y),
                    -50f);

                if (scrollAreaBackground != null)
                {
                    scrollAreaBackground.color = new Color(1, 1, 1, 0.5f);
                    scrollAreaBackground.dimensions = new Vector2(480f, UpperUIMask.transform.localPosition.y - LowerUIMask.transform.localPosition.y);
                }

                float restoredPosition = 0;
                _CheckScrolling(restoredPosition);
            }
            else
            {
                if (scrollAreaBackground != null)
                {
                    scrollAreaBackground.color = new Color(1, 1, 1, 0);

                }
            }

        }


        if (messagePosIndex == 0)
            _RelocateMessage(ref _x, ref _y);

        // for patcher
        isPatcher = db.isPatcher;

        // Each of the following optional parts adds a gap, sits at x 0 and moves the cursor by its
        // collider or renderer height.
        if (loadingDialogImagePrefab != null)
        {
            _y += -newLine;
            this.loadingDialogImagePrefab.gameObject.transform.parent = _base_T;
            this.loadingDialogImagePrefab.gameObject.transform.localScale = Vector3.one;
            this.loadingDialogImagePrefab.gameObject.transform.localPosition = Vector3.zero + new Vector3(0f, _y, -50f);
            _y += -loadingDialogImagePrefab.GetComponent<Collider>().bounds.size.y;
        }

        if (loadingImage != null)
        {
            _y += -newLine;
            loadingImage.gameObject.transform.parent = _base_T;
            loadingImage.gameObject.transform.localScale = Vector3.one;
            loadingImage.gameObject.transform.localPosition = Vector3.zero + new Vector3(0f, _y, -50f);
            _y += -loadingImage.GetComponent<Renderer>().bounds.size.y;
        }

        if (progressPart != null)
        {
            _y += -newLine;
            progressPart.gameObject.transform.parent = _base_T;
            progressPart.gameObject.transform.localScale = Vector3.one;
            progressPart.gameObject.transform.localPosition = Vector3.zero + new Vector3(0f, _y, -50f);
            _y += -progressPart.gameObject.GetComponent<Collider>().bounds.size.y;
        }

        if (inputBox != null)
        {
            _y += -newLine;
            inputBox.gameObject.transform.parent = _base_T;
            inputBox.gameObject.transform.localScale = Vector3.one;
            inputBox.gameObject.transform.localPosition = Vector3.zero + new Vector3(0f, _y, -50f);
            _y += -inputBox.gameObject.GetComponent<Collider>().bounds.size.y;
        }

        if (buttons.Count > 0)
            _y += -newLine;

        // Buttons get z -100 when subview scrolling was set for the body grid, and -20 otherwise.
        float _z = -20f;
        if (isSubviewScroll == true)
        {
            _z = -100f;
        }
        // Button layout by count. The buttons are centred half a button height below the cursor:
        // at cursor -400 a button's centre is at -435, and after the switch the cursor is -470.
        switch (buttons.Count)
        {
            case 0:
                // An owl dialog with no visible buttons, during gameplay on a cleared floor, gets
                // a skip button. Its tap sets SkippedDialog on owl floor attributes and on both
                // tutorials, then fires the full-screen collider's tap, which hides the dialog and
                // runs the first builder action.
                if (dialog_Type == DialogType.OWL && Game.runtimeData.inGamePlay && Game.runtimeData.currentFloor != null)
                {
                    if (Game.runtimeData.currentFloor.isCleared == true || Game.runtimeData.currentFloor.isStarsCleared == true)
                    {
                        SingleButton btn = SingleButton.Create(null);
                        btn.SetUp(Locale.t("MENU_76"), _overrideNormal_SpriteName, _overrideBlock_SpriteName, _overrideLight_SpriteName);
                        btn.onTap += 
                            () =>
                            {
                                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                            };
                        btn.onTap +=
                            () =>
                            {
                                if (FloorAttribute.currentFloorAttribute != null)
                                {
                                    foreach (FloorAttribute eachFloorAttribute in FloorAttribute.currentFloorAttribute)
                                    {
                                        if (eachFloorAttribute.GetType() == typeof(FloorAttribute_OwlDialog))
                                        {
                                            FloorAttribute_OwlDialog owlDialog = (FloorAttribute_OwlDialog)eachFloorAttribute;
                                            if (owlDialog != null)
                                                owlDialog.SkippedDialog = true;
                                        }
                                    }
                                }
                                if (Tutorial.instance != null)
                                {
                                    Tutorial.instance.SkippedDialog = true;
                                }
                                if (Tutorial.instance2 != null)
                                {
                                    Tutorial.instance2.SkippedDialog = true;
                                }
                                if (PopUpDialog.boxCollider != null)
                                {
                                    Button b = PopUpDialog.boxCollider.gameObject.GetComponent<Button>();
                                    b.onTap();
                                }

                                btn.CleanTap();
                            };

                        //Extend single button when single button is used
                        btn.gameObject.GetComponent<tk2dSprite>().scale = new Vector3(BUTTONSCALEX, 1, 1);

                        btn.gameObject.transform.parent = _base_T;
                        btn.gameObject.transform.localPosition = Vector3.zero + new Vector3(400, -45, -320);
                        // The position is computed under the base and the button is then
                        // reparented to the root; Unity keeps the world position. The button is
                        // therefore not part of base_GO, which Dismiss scales for owl dialogs, but
                        // it is destroyed with the root.
                        btn.gameObject.transform.parent = this.gameObject.transform;
                        btn.gameObject.transform.localScale = Vector3.one * 0.7f;
                    }
                }

                // The same skip button for AVG dialogs, shown only when avgData is set.
                if (this.avgData != null && dialog_Type == DialogType.AVG && Game.runtimeData.inGamePlay && Game.runtimeData.currentFloor != null)
                {
                    if (Game.runtimeData.currentFloor.isCleared == true || Game.runtimeData.currentFloor.isStarsCleared == true)
                    {
                        SingleButton btn = SingleButton.Create(null);
                        btn.SetUp(Locale.t("MENU_76"), _overrideNormal_SpriteName, _overrideBlock_SpriteName, _overrideLight_SpriteName);
                        btn.onTap += 
                            () =>
                            {
                                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                            };
                        btn.onTap +=
                            () =>
                            {
                                if (FloorAttribute.currentFloorAttribute != null)
                                {
                                    foreach (FloorAttribute eachFloorAttribute in FloorAttribute.currentFloorAttribute)
                                    {
                                        if (eachFloorAttribute.GetType() == typeof(FloorAttribute_OwlDialog))
                                        {
                                            FloorAttribute_OwlDialog owlDialog = (FloorAttribute_OwlDialog)eachFloorAttribute;
                                            if (owlDialog != null)
                                                owlDialog.SkippedDialog = true;
                                        }
                                    }
                                }
                                if (Tutorial.instance != null)
                                {
                                    Tutorial.instance.SkippedDialog = true;
                                }
                                if (Tutorial.instance2 != null)
                                {
                                    Tutorial.instance2.SkippedDialog = true;
                                }
                                if (PopUpDialog.boxCollider != null)
                                {
                                    Button b = PopUpDialog.boxCollider.gameObject.GetComponent<Button>();
                                    b.onTap();
                                }

                                btn.CleanTap();
                            };

                        //Extend single button when single button is used
                        btn.gameObject.GetComponent<tk2dSprite>().scale = new Vector3(BUTTONSCALEX, 1, 1);

                        btn.gameObject.transform.parent = _base_T;
                        // In full-screen AVG the button is placed in the root's own space at a
                        // fixed point near the top; otherwise it is placed beside the box under
                        // the base and then moved to the root.
                        if (Game.runtimeData.currentFloor.useFullScreenAVG)
                        {
                            btn.gameObject.transform.parent = this.gameObject.transform;
                            btn.gameObject.transform.localPosition = new Vector3(170f + Common.DIALOG_AVG_SKIP_BUFFER_X, 415f, -120f);
                        }
                        else
                        {
                            btn.gameObject.transform.localPosition = Vector3.zero + new Vector3(435f, -45, -320f);
                        }
                        btn.gameObject.transform.parent = this.gameObject.transform;
                        btn.gameObject.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f) / Common.SCALE_TO_169_RATIO;
                    }
                }
                break;
            case 1:
                buttons[0].gameObject.transform.parent = _base_T;
                buttons[0].gameObject.transform.localScale = Vector3.one;
                if (dialog_Type != DialogType.OWL)
                {                    
                    buttons[0].gameObject.transform.localPosition = Vector3.zero + new Vector3(ONEBUTTONPOS, (_y - BUTTONHEIGHT / 2f), _z);
                }
                else
                {
                    // Owl buttons use fixed spots at y 80, scaled to 0.8, instead of following the
                    // cursor.
                    buttons[0].transform.localPosition = Vector3.zero + new Vector3(240f, 80f, -160 - PopUpDialog.PREFAB_SPACING * 5f);
                    buttons[0].transform.localScale = new Vector3(0.8f, 0.8f, 1f);
                }

                break;
            case 2:
                buttons[0].gameObject.transform.parent = _base_T;
                buttons[1].gameObject.transform.parent = _base_T;
                buttons[0].gameObject.transform.localScale = Vector3.one;
                buttons[1].gameObject.transform.localScale = Vector3.one;
                if (dialog_Type != DialogType.OWL)
                {
                    buttons[0].gameObject.transform.localPosition = Vector3.zero + new Vector3(TWOBUTTONPOS1, (_y - BUTTONHEIGHT / 2f), _z);
                    buttons[1].gameObject.transform.localPosition = Vector3.zero + new Vector3(TWOBUTTONPOS2, (_y - BUTTONHEIGHT / 2f), _z);
                }
                else
                {
                    buttons[0].gameObject.transform.localPosition = Vector3.zero + new Vector3(150f, 80f, -160 - PopUpDialog.PREFAB_SPACING * 5f);
                    buttons[1].gameObject.transform.localPosition = Vector3.zero + new Vector3(330f, 80f, -160 - PopUpDialog.PREFAB_SPACING * 5f);
                    buttons[0].transform.localScale = new Vector3(0.8f, 0.8f, 1f);
                    buttons[1].transform.localScale = new Vector3(0.8f, 0.8f, 1f);
                }
                break;
            case 3:
                buttons[0].gameObject.transform.parent = _base_T;
                buttons[1].gameObject.transform.parent = _base_T;
                buttons[2].gameObject.transform.parent = _base_T;
                buttons[0].gameObject.transform.localScale = Vector3.one;
                buttons[1].gameObject.transform.localScale = Vector3.one;
                buttons[2].gameObject.transform.localScale = Vector3.one;
                buttons[0].gameObject.transform.localPosition = Vector3.zero + new Vector3(THREEBUTTONPOS1, (_y - BUTTONHEIGHT / 2f), _z);
                buttons[1].gameObject.transform.localPosition = Vector3.zero + new Vector3(THREEBUTTONPOS2, (_y - BUTTONHEIGHT / 2f), _z);
                buttons[2].gameObject.transform.localPosition = Vector3.zero + new Vector3(THREEBUTTONPOS3, (_y - BUTTONHEIGHT / 2f), _z);
                // Three buttons use an x scale of 0.9 instead of the BUTTONSCALEX of 1.2 applied
                // in _BuildDialog.
                buttons[0].spriteTexture.scale = new Vector3(0.9f, 1, 1);
                buttons[1].spriteTexture.scale = new Vector3(0.9f, 1, 1);
                buttons[2].spriteTexture.scale = new Vector3(0.9f, 1, 1);
                break;
        }

        if (buttons.Count > 0)
            _y += -BUTTONHEIGHT;

        if (scrollMessage_bot != null)
        {
            _y += -newLine;
            scrollMessage_bot.transform.parent = _base_T;
            scrollMessage_bot.transform.localPosition = Vector3.zero + new Vector3(0f, _y, -50f);
            scrollMessage_bot.transform.localScale = Vector3.one;
            _y += -scrollMessage_bot.sprite.dimensions.y;
        }


        // Owl and AVG dialogs with at most one button show a "..." indicator whose alpha pings
        // between full and 0 every 0.3 s.
        if (dialog_Type != DialogType.NORMAL && buttons.Count <= 1)
        {
            indicator_TM = ((GameObject)Instantiate(Boot_Prefab_Library.instance.DialogTextMesh, new Vector3(0, 0, -10000), Quaternion.identity)).GetComponent<TextMesh>();
            TextContent indicator_TC = indicator_TM.gameObject.GetComponent<TextContent>();

            indicator_TC.transform.parent = _base_T;
            indicator_TC.gameObject.transform.localPosition = Vector3.zero + new Vector3(165f, _y - 5f, -20f);
            indicator_TM.anchor = TextAnchor.MiddleCenter;
            indicator_TM.characterSize = 15f;
            indicator_TC.Text = "...";
            Hashtable hash = new Hashtable();
            hash.Add("a", 0);
            hash.Add("time", 0.3f);
            hash.Add("looptype", iTween.LoopType.pingPong);
            iTween.FadeTo(indicator_TC.gameObject, hash);
        }
        
        // Bottom padding: owl dialogs use PADDING_TOP here, so their top and bottom padding are
        // equal.
        switch (dialog_Type)
        {
            case DialogType.NORMAL:
                _y -= PADDING_BOTTOM;
                break;
            case DialogType.OWL:
                _y -= PADDING_TOP;
                break;
            case DialogType.AVG:
                _y -= PADDING_AVG;
                break;
        }

        // For example, a normal dialog with a 40-high title and one button returns -75-40-30-70-45
        // = -260.
        return _y;
    }

    /// <summary>
    /// Resizes the sliced background to |height|, then positions it and its text by dialog style. A
    /// height below 170 also shrinks the top and bottom borders to height×0.5/180; for example,
    /// -120 gives a border of about 0.333.
    /// </summary>
    protected void _RescaleDialogBox(float height)
    {
        if (Mathf.Abs(height) < (180f - 10f))
        {
            float border = height * 0.5f / 180f;
            sprite.borderTop = Mathf.Abs(border);
            sprite.borderBottom = Mathf.Abs(border);
        }
        sprite.dimensions = new Vector2(sprite.dimensions.x, Mathf.Abs(height));

        switch (dialog_Type)
        {
            case DialogType.NORMAL:
                // A normal dialog's base is raised by half its rendered height, using the size
                // just applied, with x set to bufferX.
                _base_T.localPosition = Vector3.zero + new Vector3(bufferX, _base_Renderer.bounds.size.y / 2, 0.0f);
                break;
            case DialogType.OWL:
                
                // Owl texts were placed relative to the base's origin, so each one is shifted by
                // half the box width and the full box height.
                float _dialogLength = sprite.dimensions.x;
                float _dialogHeight = sprite.dimensions.y;
                if (title_TM != null)
                    title_TM.transform.localPosition = title_TM.transform.localPosition + new Vector3(_dialogLength / 2, _dialogHeight, 0);
                if (message_TM != null)
                    message_TM.transform.localPosition = message_TM.transform.localPosition + new Vector3(_dialogLength / 2, _dialogHeight, 0);
                if (subMessage_TM != null)
                    subMessage_TM.transform.localPosition = subMessage_TM.transform.localPosition + new Vector3(_dialogLength / 2, _dialogHeight, 0);
                if (indicator_TM != null)
                    indicator_TM.transform.localPosition = indicator_TM.transform.localPosition + new Vector3(_dialogLength / 2, _dialogHeight, 0);
                
                break;
            case DialogType.AVG:
                _dialogLength = sprite.dimensions.x;
                _dialogHeight = sprite.dimensions.y;
                if (title_TM != null)
                {
                    // The full-screen AVG title lives in the scene root, so it is not shifted.
                    if (Game.runtimeData.currentFloor == null || !Game.runtimeData.currentFloor.useFullScreenAVG)
                    {
                        title_TM.transform.localPosition = title_TM.transform.localPosition + new Vector3(_dialogLength / 2, _dialogHeight, 0);
                    }
                }
                if (message_TM != null)
                    message_TM.transform.localPosition = message_TM.transform.localPosition + new Vector3(_dialogLength / 2, _dialogHeight, 0);
                if (subMessage_TM != null)
                    subMessage_TM.transform.localPosition = subMessage_TM.transform.localPosition + new Vector3(_dialogLength / 2, _dialogHeight, 0);
                if (indicator_TM != null)
                {
                    indicator_TM.transform.localPosition = indicator_TM.transform.localPosition + new Vector3(_dialogLength / 2, _dialogHeight, 0);

                    if (Game.runtimeData.currentFloor.useFullScreenAVG)
                    {
                        indicator_TM.transform.localPosition += new Vector3(0f, -80f, 0f);
                    }
                }
                
                // Places the speaker icon above the box at (-50, height+50), checking the card
                // icon, then the menu icon, then the render-texture quad. A name plate is then
                // created with avgData's name.
                if (cardIcon != null || menuIcon != null || cardIconInGame != null)
                {
                    if (cardIcon != null)
                    {
                        cardIcon.gameObject.transform.parent = _base_T;
                        cardIcon.gameObject.transform.localScale = Vector3.one;
                        cardIcon.gameObject.transform.localPosition = Vector3.zero + new Vector3(-50f, _dialogHeight + 50f, -50f);
                    }
                    else if (menuIcon != null)
                    {
                        menuIcon.gameObject.transform.parent = _base_T;
                        menuIcon.gameObject.transform.localScale = Vector3.one;
                        menuIcon.gameObject.transform.localPosition = Vector3.zero + new Vector3(-50f, _dialogHeight + 50f, -50f);
                    }
                    else
                    {
                        cardIconInGame.transform.parent = _base_T;
                        cardIconInGame.gameObject.transform.localScale = Vector3.one;
                        cardIconInGame.transform.localPosition = Vector3.zero + new Vector3(1, _dialogHeight , -50f);
                    }
                    Name_AVG nameAVG = ((GameObject)Instantiate(Boot_Prefab_Library.instance.Name_AVG)).GetComponent<Name_AVG>();
                    nameAVG.SetName(avgData.name);

                    // The name frame sprite (element 2) shows only when the current line has a
                    // name.
                    if(this.db.avg_Data.name == null || this.db.avg_Data.name == string.Empty)
                    {
                        needFadeSprite[2].gameObject.SetActive(false);
                    }
                    else
                    {
                        needFadeSprite[2].gameObject.SetActive(true);
                    }
                    
                    // In full-screen AVG, the plate moves into the scene root with centred text
                    // and its own mesh hidden. Its name cross-fades from the previous line to the
                    // current one like the main text, and the frame is toggled for whichever name
                    // is shown.
                    if (Game.runtimeData.currentFloor != null && dialog_Type == DialogType.AVG && Game.runtimeData.currentFloor.useFullScreenAVG)
                    {
                        nameAVG.gameObject.transform.parent = this.FullScreenDialogRoot;
                        nameAVG.name_TC.textmesh.anchor = TextAnchor.MiddleCenter;
                        nameAVG.name_TC.textmesh.alignment = TextAlignment.Center;
                        nameAVG.name_TC.scaleInside = 225f;
                        nameAVG.gameObject.transform.localPosition = Vector3.zero + new Vector3(137f, -199f, -20f);
                        nameAVG.gameObject.GetComponent<MeshRenderer>().enabled = false;
                        nameAVG.gameObject.transform.localScale = Vector3.one;

                        if (this.cardIconInGame != null)
                        {
                            this.cardIconInGame.gameObject.SetActive(false);
                        }

                        if (db.prev_Avg_Data != null)
                        {
                            nameAVG.name_TC.Text = db.prev_Avg_Data.name;
                            if (db.prev_Avg_Data.name == null || db.prev_Avg_Data.name == string.Empty)
                            {
                                needFadeSprite[2].gameObject.SetActive(false);
                            }
                            else
                            {
                                needFadeSprite[2].gameObject.SetActive(true);
                            }
                            FadeOut(nameAVG.name_TC.gameObject, 0.25f);
                        }

                        if (db.avg_Data != null)
                        {
                            if (db.prev_Avg_Data != null)
                            {
                                FadeIn(nameAVG.name_TC.gameObject, 0.25f, false, .25f,
                                    () =>
                                    {
                                        nameAVG.name_TC.Text = db.avg_Data.name;
                                        if (db.avg_Data.name == null || db.avg_Data.name == string.Empty)
                                        {
                                            needFadeSprite[2].gameObject.SetActive(false);
                                        }
                                        else
                                        {
                                            needFadeSprite[2].gameObject.SetActive(true);
                                        }
                                    }
                                    );
                            }
                            else
                            {
                                nameAVG.name_TC.Text = db.avg_Data.name;
                                if (db.avg_Data.name == null || db.avg_Data.name == string.Empty)
                                {
                                    needFadeSprite[2].gameObject.SetActive(false);
                                }
                                else
                                {
                                    needFadeSprite[2].gameObject.SetActive(true);
                                }
                                FadeIn(nameAVG.name_TC.gameObject, 0.25f);
                            }
                        }
                    }
                    else
                    {
                        // Otherwise the plate sits above the box, its own mesh hidden, and the
                        // in-game icon stays visible.
                        nameAVG.gameObject.transform.parent = _base_T;
                        nameAVG.gameObject.transform.localScale = Vector3.one;
                        nameAVG.gameObject.transform.localPosition = Vector3.zero + new Vector3(50f, _dialogHeight + nameAVG.sprite.dimensions.y - 10f, -50f);
                        nameAVG.gameObject.GetComponent<MeshRenderer>().enabled = false;
                        if (this.cardIconInGame != null)
                        {
                            this.cardIconInGame.gameObject.SetActive(true);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Moves go so its origin is the rect's top-left corner and fits its collider to extend right
    /// and down. For example, (0, -200, 560, 400) puts go at (0, -200) with a 560×400 collider
    /// centred at (280, -200) in local space.
    /// </summary>
    private void _SetObjectColliderPosition(GameObject go, Rect rect, float z)
    {
        go.transform.localPosition = new Vector3(rect.x, rect.y, z);
        BoxCollider bc = go.GetComponent<BoxCollider>();
        bc.size = new Vector3(rect.width, rect.height, 0f);
        bc.center = new Vector3(rect.width / 2, rect.height / -2, 0f);
    }

    /// <summary>
    /// Creates iScroll over ItemContainer with the content height and the visible height of the
    /// ScrollArea collider. If there is content, it places the container at restoredPosition and
    /// creates or reuses a scroll bar 10 units past the area's right edge.
    /// </summary>
    private void _CheckScrolling(float restoredPosition)
    {
        _PositionChange(true, true);
        _iScroll = new iScroll(ItemContainer,
            _heightOfLinearSubviewInScrollContent, ScrollArea.GetComponent<Collider>().bounds.size.y,
            new System.Action(() =>
                {
                    _PositionChange(true, true);
                }),
            null);

        if (objs.Count > 0 || linearPrefabs.Count > 0)
        {
            ItemContainer.transform.localPosition = new Vector3(ItemContainer.transform.localPosition.x, restoredPosition, ItemContainer.transform.localPosition.z);
            _PositionChange(true, true);
            Collider collider = ScrollArea.GetComponent<Collider>();
            float _x = -ScrollArea.transform.localPosition.x + collider.bounds.size.x + 10;
            float _boundHeight = collider.bounds.size.y;
            if (scrollBarInstance == null)
            {
                scrollBarInstance = ScrollBar.Create(ScrollArea.transform, _x, _boundHeight, _heightOfLinearSubviewInScrollContent, ScrollAlign.LEFT, 35f);
            }
            else
            {
                scrollBarInstance.Setup(ScrollArea.transform, _x, _boundHeight, _heightOfLinearSubviewInScrollContent, ScrollAlign.LEFT, 35f);
            }
            _iScroll.SetScrollBar(scrollBarInstance);
            _iScroll.OnUpdate(true, true);
        }
        else
        {
            // Without objs or subviews, iScroll is dropped, so Update and the finger handlers do
            // nothing.
            Debug.Log("PopupDialog _CheckScrolling: The item in LinearPrefab = 0. No scroll will trigger.");
            _iScroll = null;
        }
    }

    protected void _PositionChange(bool checkMoveDown = true, bool checkMoveUp = true)
    {
    }

    /// <summary>
    /// Wraps the indices around the subview list: with 5 items, -1 becomes 4 and 5 becomes 0.
    /// </summary>
    protected void _AdjustIndex()
    {
        if (_firstItemIndex < 0)
        {
            _firstItemIndex = linearPrefabs.Count - 1;
        }
        if (_firstItemIndex >= linearPrefabs.Count)
        {
            _firstItemIndex = 0;
        }
        if (_lastItemIndex < 0)
        {
            _lastItemIndex = linearPrefabs.Count - 1;
        }
        if (_lastItemIndex >= linearPrefabs.Count)
        {
            _lastItemIndex = 0;
        }

    }

    /// <summary>
    /// Advances the scroll every frame and clears _moved once the scroll stops.
    /// </summary>
    void Update()
    {
        if (_iScroll != null)
        {
            _iScroll.OnUpdate();
            if (_moved)
            {
                if (!this.IsMoving())
                {
                    _moved = false;
                }
            }
        }
    }

    public bool IsMoving()
    {
        if (_iScroll != null)
        {
            return this._iScroll.moving;
        }

        return false;
    }

    protected void _OnFingerDown(Vector2 fingerPos)
    {
        if (_iScroll != null)
        {
            // Finger positions are converted with SF.getRelativeVector before reaching iScroll.
            _iScroll.OnFingerDown(SF.getRelativeVector(fingerPos, null));
        }

    }

    protected void _OnFingerMove(Vector2 fingerPos)
    {
        _moved = true;
        if (_iScroll != null && _LockVerticalScroll == false)
            _iScroll.OnFingerMove(SF.getRelativeVector(fingerPos, null), false);
    }

    protected void _OnFingerUp()
    {
        if (_iScroll != null)
        {
            _iScroll.OnFingerUp();
        }
    }

    private bool CheckShouldPassTouchEventToChild()
    {
        // Returns false while the list is moving, and true otherwise or when there is no scroll.
        if (_iScroll != null && _iScroll.moving == true)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    // The delegate function for linear scroll. Checking if user move the linear scroll bar
    private void isSliderMoving(bool isMoving)
    {
        _LockVerticalScroll = isMoving;
    }

    /// <summary>
    /// Puts the base back at the height _RescaleDialogBox uses for normal dialogs. The animated
    /// form tweens only y over 0.25 s and leaves x where it is.
    /// </summary>
    private void MoveToCenter(bool withAnim = false)
    {
        if (withAnim == false)
        {
            _base_T.localPosition = Vector3.zero + new Vector3(bufferX, _base_Renderer.bounds.size.y / 2, 0.0f);
        }
        else
        {
            iTween.Stop(base_GO);
            iTween.MoveTo(base_GO, iTween.Hash("y", _base_Renderer.bounds.size.y / 2, "time", 0.25f, "islocal", true));
        }
    }

    /// <summary>
    /// Returns false, meaning the new dialog matches the current one, when titles, messages and
    /// sub-messages are equal and the button counts match. A null builder text counts as empty, and
    /// a null stored text on the current dialog counts as equal. It also returns false when no
    /// dialog is shown.
    /// </summary>
    protected static bool ShouldShow(PopUpDialog in_Dialog)
    {
        bool sameTitle = true;
        bool sameMessage = true;
        bool sameSubMessage = true;
        bool sameButtons = false;

        string inTitle = string.Empty, inMessage = string.Empty, inSubMessage = string.Empty;
        if (in_Dialog.db.Title != null)         inTitle = in_Dialog.db.Title;
        if (in_Dialog.db.Message != null)       inMessage = in_Dialog.db.Message;
        if (in_Dialog.db.SubMessage != null)    inSubMessage = in_Dialog.db.SubMessage;

        if (instance == null) return false;
        if (instance.title != null)     sameTitle = inTitle.Equals(instance.title) ? true : false;
        if (instance.message != null)   sameMessage = inMessage.Equals(instance.message) ? true : false;
        if (instance.subMessage != null)    sameSubMessage = inSubMessage.Equals(instance.subMessage) ? true : false;
        if (in_Dialog.buttons.Count == instance.buttons.Count) sameButtons = true;

        if (sameTitle && sameMessage && sameSubMessage && sameButtons)  return false;
        else return true;
    }

    /// <summary>
    /// Has two paths. If a dialog was alive at Create, this call only swaps dialogs and then calls
    /// Show again. Otherwise it builds, lays out and animates this dialog, and sets the back-press
    /// action.
    /// </summary>
    public virtual void Show(bool in_withOverlay = false)
    {
        // Unity's overloaded == makes a destroyed component equal null, so a destroyed dialog
        // returns here.
        if (this == null)
        {
            return;
        }

        if (lastDialogAlive == true)
        {
            if (isHiding == true)
            {
                iTween.Stop(instance.gameObject);	// make sure iTween stop
                isHiding = false;
            }

            // When both the old and new dialogs are owl or AVG, or the content matches, the old
            // one is destroyed at once. The new one then appears without the scale-in animation.
            if ((instance.dialog_Type != DialogType.NORMAL && dialog_Type != DialogType.NORMAL) || !ShouldShow(this))
            {
                if (boxCollider != null)
                {
                    // The blocking collider moves under the old dialog so it is destroyed with it;
                    // the build path below finds the new dialog's own collider.
                    boxCollider.gameObject.transform.parent = instance._transform;
                    boxCollider.gameObject.transform.localScale = Vector3.one * PopUpDialog.multiplier;
                }

                ViewController.dialogBlock = false;
                Destroy(instance.gameObject);
                noAnimation = true;
                instance = this;
                readyDialog = null;
                isHiding = false;
                lastDialogAlive = false;
                Show(false);
            }
            else
            {
                // Otherwise the old dialog plays its hide animation, and the new one becomes
                // instance and is shown in the completion callback.
                instance.Hide(() =>
                {
                    instance = this;
                    readyDialog = null;
                    lastDialogAlive = false;
                    Show(false);
                });
            }
        }
        else
        {
            // Build path. Setup, _BuildDialog, _Relocation and _RescaleDialogBox must run in this
            // order: each step needs the objects or height from the one before.
            instance.Setup();
            ViewController.dialogBlock = true;
            boxCollider = instance.GetComponentInChildren<BoxCollider>();
            boxCollider.name = "Full Screen Block Collider";
            boxCollider.gameObject.transform.parent = _transform;
            // Patcher dialogs disable the blocking collider so taps reach what is behind them.
            if (isPatcher)
            {
                boxCollider.enabled = false;
            }
            else
            {
                boxCollider.enabled = true;
            }

            _BuildDialog();
            _RescaleDialogBox(_Relocation());

            if (noAnimation == false)
            {
                // The base is pushed 20000 units back in z while it is rebuilt, and Prompt brings
                // it forward as it scales in. With noAnimation neither step runs.
                _base_T.transform.localPosition -= new Vector3(0, 0, 20000);

                if (btn_counter != null)
                {
                    // Counts from counter down to 0 over counter seconds. The label shows the
                    // integer part of the remaining value plus 1: with counter 5, a value of 3.4
                    // reads "(4)". On completion the label switches to the alternative name or the
                    // original label, and the button unblocks.
                    iTween.ValueTo(btn_counter.gameObject, iTween.Hash(
                        "from", counter,
                        "to", 0,
                        "time", counter,
                        "onupdate", (System.Action<object>)((newVal) =>
                        {
                            float labelSeconds = (float)newVal + 1;
                            if (labelSeconds != counter)
                            {
                                counter = (int)labelSeconds;
                                btn_counter.SetUp(btn_counter_label + " (" + counter + ")", _overrideNormal_SpriteName, _overrideBlock_SpriteName, _overrideLight_SpriteName);
                                btn_counter.IsBlocked = true;
                            }
                        }),
                        "oncomplete", (System.Action<object>)((newVal) =>
                        {
                            if (btn_after_counter_label != null && btn_after_counter_label != string.Empty && btn_after_counter_label != string.Empty)
                            {
                                btn_counter.SetUp(btn_after_counter_label, _overrideNormal_SpriteName, _overrideBlock_SpriteName, _overrideLight_SpriteName);
                            }
                            else
                            {
                                btn_counter.SetUp(btn_counter_label, _overrideNormal_SpriteName, _overrideBlock_SpriteName, _overrideLight_SpriteName);
                            }

                            btn_counter.IsBlocked = false;
                        })
                        ));
                }
                Prompt();

                if (WaitToDelayShowButtons != 0)
                {
                    DelayShowButtons(WaitToDelayShowButtons);
                }
            }
            // Owl and AVG back press fires the full-screen tap once, then clears itself.
            if (dialog_Type == DialogType.OWL || dialog_Type == DialogType.AVG)
            {
                Button b = boxCollider.gameObject.GetComponent<Button>();
                ViewController.SetDialogBackPress(
                    () =>
                    {
                        b.onTap();
                        ViewController.SetDialogBackPress(null);
                    }
                    );
            }
            else if (buttons.Count > 0)
            {
                // Normal back press taps the first button whose label matches the localized Cancel
                // or Back text, then clears all button handlers; with no such button it does
                // nothing.
                ViewController.SetDialogBackPress(
                    () =>
                    {
                        if (buttons.Count >= 1)
                        {
                            foreach (SingleButton s in buttons)
                            {
                                if (s.title_TM.text.Equals(Locale.t("LABEL_CANCEL")) || s.title_TM.text.Equals(Locale.t("LABEL_BACK")))
                                {
                                    s.onTap();
                                    foreach (SingleButton sb in buttons)
                                    {
                                        sb.CleanTap();
                                    }
                                    ViewController.SetDialogBackPress(null);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            Watchdog.Log("No back action is allowed");
                        }
                    }
                    );
            }

            // Set last, so the back button overrides either back-press action set above.
            if (this.db.hasBackButton)
            {
                ViewController.SetDialogBackPress(
                    () =>
                    {
                        backButton.onTap();
                        ViewController.SetDialogBackPress(null);
                    }
                    );
            }
        }
    }

    /// <summary>
    /// Clears the builder's current dialog and unloads the loading image textures first. If a hide
    /// is already running while a dialog waits, the hide restarts, and its completion promotes the
    /// waiting dialog, shows it and immediately hides it.
    /// </summary>
    public virtual void Hide()
    {
        if (canHide == false)
        {
            return;
        }
        DialogBuilder.currentDialog = null;
        LoadingDialogImageManager.GetInstance().CleanAllTexture();

        if (isHiding == true && readyDialog != null)
        {
            isHiding = false;
            iTween.Stop(instance.gameObject);
            Hide(() =>
            {
                instance = readyDialog;
                readyDialog = null;
                lastDialogAlive = false;
                instance.Show();
                instance.Hide();
            });
        }
        else
        {
            Hide(null);
        }
    }

    /// <summary>
    /// Starts closing: marks isHiding, clears the back press and button events, and removes the
    /// scroll handlers added in _Relocation. Dismiss then runs the animation and calls
    /// completeAction when it ends.
    /// </summary>
    public virtual void Hide(System.Action completeAction)
    {
        if (canHide == false)
        {
            return;
        }
        if (instance == null)
        {
            return;
        }
        isHiding = true;
        Watchdog.Log("[Dialog] Start Hide(Action completeAction = " + (completeAction == null ? "Null" : "Something") + ")");
        ViewController.SetDialogBackPress(null);

        foreach (SingleButton btn in buttons)
        {
            btn.CleanEvents();
        }

        if (DragDetectionLayer != null)
        {
            DragDetectionLayer.GetComponent<Button>().onFingerDown -= _OnFingerDown;
            DragDetectionLayer.GetComponent<Button>().onFingerMove -= _OnFingerMove;
            iTouch.onGlobalFingerUp -= _OnFingerUp;
        }

        Dismiss(completeAction);
    }

    /// <summary>
    /// Wires a subview's Button. A subview marked pre-selected is stored as the static selection.
    /// An unblocked subview has onTap replaced by a handler that records index i, moves the arrows
    /// and plays the click, followed by its own action. A blocked subview gets the block sound and
    /// blockAction added instead. A Button without a BoxCollider logs an error and gets no
    /// handlers.
    /// </summary>
    static void SetUpLinearSubViewTapAction(LinearSubView subView, int i)
    {
        Button button = subView.go.GetComponent<Button>();
        if (subView.isPreSelected)
        {
            selectedLinearSubview = subView;
        }

        BoxCollider localCollider = subView.go.GetComponent<BoxCollider>();
        if (button != null && localCollider == null)
        {
            Watchdog.LogError("Collider is not attached!");
        }

        if (button != null && localCollider != null)
        {
            if (subView.isBlocked == false)
            {
                button.onTap = () =>
                {
                    Game.runtimeData.dialogLinearSubViewIndex = i;
                    CreateArrow(subView, subView.go.GetComponent<BoxCollider>());
                    AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                };
                if (subView.action != null)
                    button.onTap += subView.action;
            }
            else
            {
                button.onTap += () =>
                {
                    AudioController.sfx.Play(SfxId.MENUITEM_BLOCK);
                };

                if (subView.blockAction != null)
                    subView.go.GetComponent<Button>().onTap += subView.blockAction;
            }
        }
    }

    /// <summary>
    /// Puts the two flashing arrows at the left and right edges of the subview's collider: at its
    /// middle for a centred subview, half its height down otherwise. The arrows are parented to the
    /// subview so they move with it.
    /// </summary>
    static void CreateArrow(LinearSubView subView, BoxCollider myCollider)
    {
        Vector3 arrowPos = Vector3.zero;
        arrowPos.x = -myCollider.bounds.size.x / 2;
        arrowPos.y = subView.isCenter ? 0f : -myCollider.bounds.size.y / 2;
        arrowPos.z = -10;

        if (Arrow.instance == null)
        {
            Arrow.instance = Arrow.Create(arrowPos, Arrow.direction.RIGHT, 1);
            Arrow.instance.transform.localScale = Arrow.instance.transform.localScale * 0.5f;
            Arrow.instance.Flash();
        }
        else
        {
            // A reused arrow divides the offsets by multiplier: a 480-wide collider with
            // multiplier 1.2 gives x = -240/1.2 = -200 instead of -240.
            arrowPos.x = (-(myCollider.bounds.size.x / 2)) / PopUpDialog.multiplier;
            arrowPos.y = (subView.isCenter ? 0f : -myCollider.bounds.size.y / 2) / PopUpDialog.multiplier;
            arrowPos.z = -10;
        }
        Arrow.instance.transform.parent = subView.go.transform;
        Arrow.instance.transform.localPosition = Vector3.zero + arrowPos;

        if (Arrow.instance2 == null)
        {
            arrowPos = Vector3.zero;
            arrowPos.x = myCollider.bounds.size.x / 2;
            arrowPos.y = subView.isCenter ? 0f : -myCollider.bounds.size.y / 2;
            arrowPos.z = -10;

            Arrow.instance2 = Arrow.Create(arrowPos, Arrow.direction.LEFT, 1);
            Arrow.instance2.transform.localScale = Arrow.instance2.transform.localScale * 0.5f;
            Arrow.instance2.Flash();
        }
        else
        {
            arrowPos = Vector3.zero;
            arrowPos.x = (myCollider.bounds.size.x / 2) / PopUpDialog.multiplier;
            arrowPos.y = (subView.isCenter ? 0f : -myCollider.bounds.size.y / 2) / PopUpDialog.multiplier;
            arrowPos.z = -10;
        }
        Arrow.instance2.transform.parent = subView.go.transform;
        Arrow.instance2.transform.localPosition = Vector3.zero + arrowPos;
    }

    /// <summary>
    /// Reparents the arrow to the subview and copies arrowT's local position.
    /// </summary>
    static void UpdateArrow(LinearSubView subView, Arrow instance, Transform arrowT)
    {
        instance.transform.parent = subView.go.transform;
        instance.transform.localPosition = Vector3.zero + arrowT.localPosition;
    }

    /// <summary>
    /// Replaces the subview at index with go, copying every setting and the old object's world
    /// position, and parents the new object to the base. Taps are rewired only when both the old
    /// and new objects have a Button. An index past the end logs an error and changes nothing.
    /// </summary>
    public static void ReplaceSubView(int index, GameObject go)
    {
        if (index > (instance.linearPrefabs.Count - 1))
        {
            Watchdog.LogError("Subview index out of range!");
            return;
        }
        LinearSubView newSubView = new LinearSubView()
        {
            go = instance.linearPrefabs[index].go,
            action = instance.linearPrefabs[index].action,
            isPreSelected = instance.linearPrefabs[index].isPreSelected,
            isCenter = instance.linearPrefabs[index].isCenter,
            isBlocked = instance.linearPrefabs[index].isBlocked,
            blockAction = instance.linearPrefabs[index].blockAction,
            isAlignParentLeft = instance.linearPrefabs[index].isAlignParentLeft,
        };

        newSubView.go = go;
        newSubView.go.transform.position = instance.linearPrefabs[index].go.transform.position;
        newSubView.go.transform.parent = instance._base_T;
        newSubView.go.transform.localScale = Vector3.one;
        if (newSubView.go.GetComponent<Button>() != null)
        {
            if (instance.linearPrefabs[index].go.GetComponent<Button>() != null)
            {
                SetUpLinearSubViewTapAction(newSubView, index);
            }
        }

        // The arrows move to the base first so they are not destroyed with the old subview.
        if (Arrow.instance != null)
        {
            Arrow.instance.transform.parent = instance._base_T;
        }
        if (Arrow.instance2 != null)
        {
            Arrow.instance2.transform.parent = instance._base_T;
        }

        Destroy(instance.linearPrefabs[index].go);
        instance.linearPrefabs[index] = newSubView;
    }

    public static void ReplaceLoadingImage(string btn_title, System.Action action = null)
    {
        // Find origin loading image position
        Vector3 origPosition = instance.loadingImage.gameObject.transform.localPosition;

        if (instance.loadingImage != null)
        {
            // Destroy old Loading Image
            iTween.Stop(instance.loadingImage, true);
            Destroy(instance.loadingImage);
        }

        // Create new single button and place it where the Loading Image was.
        SingleButton btn = SingleButton.Create(instance._base_T);
        // Unity's Destroy takes effect at the end of the frame, so the old image's renderer can
        // still be read here to drop the button by half the image's height.
        btn.gameObject.transform.localPosition = new Vector3(origPosition.x, origPosition.y - instance.loadingImage.GetComponent<Renderer>().bounds.size.y / 2f, origPosition.z);
        btn.onTap += () =>
        {
            AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
            instance.Hide();
            btn.CleanTap();
            if (action != null)
            {
                action();
            }
        };
        btn.SetUp(btn_title);
        btn.gameObject.transform.localScale = Vector3.one;
        btn.gameObject.GetComponent<tk2dSprite>().scale = new Vector3(BUTTONSCALEX, 1, 1);
        btn.gameObject.transform.localScale = Vector3.one;

        // Put new button's instance into the PopUpDialog's instance.
        instance.replacedButton = btn;
    }

    /// <summary>
    /// Blocks or unblocks a button by index. An index past the end is ignored.
    /// isEnable is the blocked state, as all callers pass it: false once a choice is picked (ChangeTeamMemberFA too).
    /// </summary>
    public static void ModifyButton(int index, bool isEnable)
    {
        if (instance != null)
        {
            if (index >= instance.buttons.Count)
            {
                return;
            }
            instance.buttons[index].IsBlocked = isEnable;
        }
    }

    /// <summary>
    /// Undoes Show's 20000-unit z shift, resetting x to bufferX for normal dialogs. It scales from
    /// zero over 0.25 s: the whole root for normal dialogs, only base_GO for owl and AVG. The
    /// overlay fades to 0.7.
    /// </summary>
    public virtual void Prompt()
    {
        Watchdog.Log("[Dialog] Prompt");
        if (dialog_Type == DialogType.AVG)
        {
            _base_T.transform.localPosition = new Vector3(_base_T.localPosition.x, _base_T.transform.localPosition.y, _base_T.transform.localPosition.z + 20000);
        }
        else if (dialog_Type == DialogType.OWL)
        {
            _base_T.transform.localPosition = new Vector3(_base_T.localPosition.x, _base_T.transform.localPosition.y, _base_T.transform.localPosition.z + 20000);
        }
        else
        {
            _base_T.transform.localPosition = new Vector3(bufferX, _base_T.transform.localPosition.y, _base_T.transform.localPosition.z + 20000);
        }

        GameObject promptedGO = null;
        switch (dialog_Type)
        {
            case DialogType.NORMAL:
                promptedGO = base.gameObject;
                break;
            case DialogType.OWL:
            case DialogType.AVG:
                promptedGO = base_GO;
                break;
        }
        iTween.ScaleFrom(promptedGO, new Vector3(0, 0, 0), 0.25f);

        if (overlay != null)
        {
            overlay.FadeTo(0.7f, 0.25f);
        }

    }

    /// <summary>
    /// Scales the dialog to zero over 0.25 s, then unblocks the view, unloads the icon textures,
    /// destroys the dialog, clears instance and isHiding, and finally calls in_completeAction. The
    /// overlay fades out and is destroyed in parallel.
    /// </summary>
    public virtual void Dismiss(System.Action in_completeAction)
    {
        Watchdog.Log("[Dialog] Dismiss");
        if (loadingImage != null)
        {
            DialogDragonHead dd = loadingImage.GetComponent<DialogDragonHead>();
            if (dd != null)
                dd.Dismiss();
        }

        GameObject dismissGO = null;
        switch (dialog_Type)
        {
            case DialogType.NORMAL:
                dismissGO = base.gameObject;
                break;
            case DialogType.OWL:
            case DialogType.AVG:
                dismissGO = base_GO;
                break;
        }
        // The blocking collider is detached so it keeps blocking taps while the dialog shrinks. It
        // is reattached before Destroy, so it goes with the dialog.
        if (boxCollider != null)
        {
            boxCollider.gameObject.transform.parent = null;
        }

        iTween.ScaleTo(dismissGO, iTween.Hash(
            "scale", new Vector3(0, 0, 1),
            "time", 0.25f,
            "oncomplete", (System.Action<object>)
            (newVal =>
            {
                ViewController.dialogBlock = false;

                if (boxCollider != null)
                {
                    boxCollider.gameObject.transform.parent = _transform;
                    boxCollider.gameObject.transform.localScale = Vector3.one * PopUpDialog.multiplier;
                }

                if (db.UserReturnRewardCheckinBoxes != null)
                {
                    if (this.DetailButton != null)
                    {
                        this.DetailButton.CleanEvents();
                    }
                    _UnloadserReturnRewardCheckinBoxesAssets();
                }
                if (db.UserPackageLoginIcons != null)
                {
                    _UnloadUserPackageLoginAssets();
                }

                Destroy(gameObject);
                instance = null;
                isHiding = false;
                Watchdog.Log("[Dialog] Dismissed");

                if (in_completeAction != null)
                {
                    in_completeAction();
                }
            })));

        if (overlay != null)
        {
            overlay.FadeTo(0, 0.25f, 0, () =>
            {
                Destroy(overlay.gameObject);
            });
        }
    }

    /// <summary>
    /// Hides the current dialog if one exists; with none, OnComplete is never called.
    /// </summary>
    public static void Kill()
    {
        if (instance != null)
        {
            instance.Hide();
        }
    }

    public static void Kill(System.Action OnComplete)
    {
        if (instance != null)
        {
            instance.Hide(OnComplete);
        }
    }

    /// <summary>
    /// Sets the root's world z, keeping x and y.
    /// </summary>
    public static void MoveZ(float z)
    {
        if (instance != null)
        {
            instance.gameObject.transform.position = new Vector3(instance.gameObject.transform.position.x, instance.gameObject.transform.position.y, z);
        }
    }

    /// <summary>
    /// True only while a dialog exists and is not closing.
    /// </summary>
    public static bool isShowing()
    {
        if (instance != null && isHiding == false)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// With no swap pending, hides the buttons and calls ShowButtons after time seconds. Invoke
    /// finds it by name, so renaming ShowButtons breaks this. While a swap is pending, the delay is
    /// only stored in WaitToDelayShowButtons.
    /// </summary>
    public void DelayShowButtons(float time)
    {
        if (lastDialogAlive == false)
        {
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].gameObject.SetActive(false);
            }
            Invoke("ShowButtons", time);
            WaitToDelayShowButtons = 0;
        }
        else
        {
            WaitToDelayShowButtons = time;
        }
    }

    void ShowButtons()
    {
        for (int i = 0; i < buttons.Count; i++)
        {
            buttons[i].gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Tweens the sprite's alpha from 0 to 1 after delay. onStart runs the caller's action, then
    /// sets the starting colour: grey 0.6 for an inactive speaker, white otherwise.
    /// </summary>
    void FadeIn(tk2dBaseSprite spr, float time, bool isDarken = false, float delay = 0, System.Action onStart = null)
    {
        iTween.ValueTo(spr.gameObject, iTween.Hash(
                        "from", 0f,
                        "to", 1f,
                        "time", time,
                        "delay", delay,
                        "onstart", (System.Action<object>)((newVal) =>
                        {
                            if (onStart != null)
                            {
                                onStart();
                            }
                            if (isDarken == true)
                            {
                                spr.color = new Color(0.6f, 0.6f, 0.6f, 0f);
                            }
                            else
                            {
                                spr.color = new Color(1, 1, 1, 0f);
                            }
                        }),
                        "onupdate", (System.Action<object>)((newVal) =>
                        {
                            if (isDarken == true)
                            {
                                spr.color = new Color(0.6f, 0.6f, 0.6f, (float)newVal);
                            }
                            else
                            {
                                spr.color = new Color(1, 1, 1, (float)newVal);
                            }
                        })
                        ));
    }

    /// <summary>
    /// The same fade for objects with a MeshRenderer. iTween fades alpha to 1, and onStart first
    /// resets the material colour to alpha 0.
    /// </summary>
    void FadeIn(GameObject text, float time, bool isDarken = false, float delay = 0, System.Action onStart = null)
    {
        iTween.FadeTo(text, iTween.Hash(
            "a", 1,
            "time", time,
            "delay", delay,
            "onstart", (System.Action<object>)((newVal) =>
            {
                if (onStart != null)
                {
                    onStart();
                }
                if (isDarken == true)
                {
                    text.GetComponent<MeshRenderer>().material.color = new Color(0.6f, 0.6f, 0.6f, 0f);
                }
                else
                {
                    text.GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, 0f);
                }
            })
            ));
    }

    void FadeOut(tk2dBaseSprite spr, float time)
    {
        // Starts fully opaque and tweens only alpha, keeping the sprite's tint.
        spr.color = new Color(spr.color.r, spr.color.g, spr.color.b, 1f);
        iTween.ValueTo(spr.gameObject, iTween.Hash(
                        "from", 1f,
                        "to", 0f,
                        "time", time,
                        "onupdate", (System.Action<object>)((newVal) =>
                        {
                            spr.color = new Color(spr.color.r, spr.color.g, spr.color.b, (float)newVal);
                        })
                        ));
    }

    void FadeOut(GameObject text, float time)
    {
        // Resets the material to opaque white before fading, so any grey speaker tint is dropped.
        text.GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, 1);
        iTween.FadeTo(text.gameObject, iTween.Hash(
            "a", 0,
            "time", time));
    }

    /// <summary>
    /// Darkens from white to black over time; FadeFromBlack is the reverse, run after the texture
    /// swap.
    /// </summary>
    void FadeToBlack(GameObject obj, float time)
    {
        obj.GetComponent<MeshRenderer>().material.color = Color.white;
        iTween.ColorTo(obj, iTween.Hash(
            "color", Color.black,
            "time", time));
    }

    void FadeFromBlack(GameObject obj, float time)
    {
        obj.GetComponent<MeshRenderer>().material.color = Color.black;
        iTween.ColorTo(obj, iTween.Hash(
            "color", Color.white,
            "time", time));
    }

    /// <summary>
    /// Loads character id into the left (index 0) or right quad and colours it grey 0.6 when
    /// darkened, white otherwise. isTransparent starts it at alpha 0 for a later fade-in. A null
    /// texture hides the quad, and the quads must already exist.
    /// </summary>
    void SetChar(int index, int id, bool isDarken, bool isTransparent = false)
    {
        GameObject _go;
        if (index == 0)
        {
            _go = leftCharGO;
        }
        else
        {
            _go = rightCharGO;
        }
        _go.SetActive(true);

        Renderer r = _go.GetComponent<MeshRenderer>();
        Texture2D tex = ResourcesManager.StageTextureLoader.LoadAVGChar(id);
        r.material.mainTexture = tex;
        if (isDarken == false)
        {
            if (isTransparent == true)
            {
                r.material.color = new Color(1, 1, 1, 0);
            }
            else
            {
                r.material.color = new Color(1, 1, 1, 1);
            }
        }
        else
        {
            if (isTransparent == true)
            {
                r.material.color = new Color(0.6f, 0.6f, 0.6f, 0);
            }
            else
            {
                r.material.color = new Color(0.6f, 0.6f, 0.6f, 1f);
            }
        }
        if (tex == null)
        {
            _go.SetActive(false);
        }

    }

    /// <summary>
    /// Coroutines need an active GameObject, so this must run while the dialog is active.
    /// </summary>
    void DelaySetChar(int id, bool isLeft, float delay = 0.25f, bool needFade = false, float time = 0.25f)
    {
        StartCoroutine(DelayHelperFunc(id, isLeft, delay, needFade, time));
    }

    /// <summary>
    /// After delay, an id of 0 hides that side's sprite and quad. Any other id is drawn with
    /// SetChar, darkened unless it is the active speaker in db.avg_Data, and faded in when needFade
    /// is set.
    /// </summary>
    IEnumerator DelayHelperFunc(int id, bool isLeft, float delay = 0.25f, bool needFade = false, float time = 0.25f)
    {
        yield return new WaitForSeconds(delay);
        if (isLeft == true)
        {
            if (id == 0)
            {
                LeftCharacterSprite.gameObject.SetActive(false);
                if (leftCharGO != null)
                {
                    leftCharGO.gameObject.SetActive(false);
                }
            }
            else
            {
                SetChar(0, id, db.avg_Data.activeIconIndex != 0 ? true : false, needFade);
                if (needFade == true)
                {
                    FadeIn(LeftCharacterSprite, time, db.avg_Data.activeIconIndex != 0 ? true : false);
                    FadeIn(leftCharGO, time, db.avg_Data.activeIconIndex != 0 ? true : false);
                }

            }
        }
        else
        {
            if (id == 0)
            {
                RightCharacterSprite.gameObject.SetActive(false);
                if (rightCharGO != null)
                {
                    rightCharGO.gameObject.SetActive(false);
                }
            }
            else
            {
                SetChar(1, id, db.avg_Data.activeIconIndex != 1 ? true : false, needFade);
                if (needFade == true)
                {
                    FadeIn(RightCharacterSprite, time, db.avg_Data.activeIconIndex != 1 ? true : false);
                    FadeIn(rightCharGO, time, db.avg_Data.activeIconIndex != 1 ? true : false);
                }
            }
        }
    }

    void DelaySetBG(MeshRenderer renderer, Texture2D tex, float delay = 0.25f, float time = 0.25f)
    {
        StartCoroutine(DelayHelperFunc2(renderer, tex, delay, time));
    }

    /// <summary>
    /// After delay, shows the texture and fades it up from black; a null texture hides the
    /// background instead.
    /// </summary>
    IEnumerator DelayHelperFunc2(MeshRenderer renderer, Texture2D tex, float delay = 0.25f, float time = 0.25f)
    {
        yield return new WaitForSeconds(delay);
        if (tex != null)
        {
            renderer.gameObject.SetActive(true);
            renderer.material.mainTexture = tex;
            FadeFromBlack(renderer.gameObject, 0.25f);
        }
        else
        {
            renderer.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Loaded by _BuildDialog when check-in boxes exist and unloaded by Dismiss under the same
    /// condition; the package icons below follow the same pairing.
    /// </summary>
    void _CheckUserReturnRewardCheckinBoxesAssets()
    {
        ResourcesManager.TextureLoader.LoadUIMaterialsTextures(userReturnRewardCheckinBoxesLiquidableAssets, false);
    }

    void _UnloadserReturnRewardCheckinBoxesAssets()
    {
        ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(userReturnRewardCheckinBoxesLiquidableAssets, true);
    }

    void _CheckUserPackageLoginAssets()
    {
        ResourcesManager.TextureLoader.LoadUIMaterialsTextures(this.userPackageLoginIconLiquidableAssets, false);
    }

    void _UnloadUserPackageLoginAssets()
    {
        ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(this.userPackageLoginIconLiquidableAssets, true);
    }


}
