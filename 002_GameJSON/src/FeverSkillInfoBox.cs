/*
 * Shows a pop-up panel about the fever skill while a touch is held, in one of two layouts: a
 * not-ready panel with use time, charge points and the six team slots' charging types, or a ready
 * panel with launch, usage and up to three skill descriptions. Start builds both panels and keeps
 * their text meshes and materials in static fields, which the static entry points reuse. Display
 * and Display_CarftActivateSkill hook the global mouse-up event and start ActualDisplay. After a
 * delay, ActualDisplay fills the text, lays out the chosen panel through SubDialogObject and fades
 * it in with per-frame UpdateControl handlers. UnDisplay fades the panel out on release, and the
 * craft variant also opens a confirmation dialog on a quick tap.
 */
using System.Collections;
using UnityEngine;

public class FeverSkillInfoBox:MonoBehaviour
{
    public static bool	isDisplaying = false;
    /// <summary>
    /// Set by the Display methods and cleared by UnDisplay. ActualDisplay checks it after its
    /// delay, so a release before the delay ends keeps the panel hidden. While it is already true,
    /// a new Display call shows the panel with no delay.
    /// </summary>
    public static bool	canDisplay = false;
    private static float	fontSize = 0;
    
    /// <summary>
    /// Index 0 serves the not-ready panel and index 1 the ready panel. All labels of one colour in
    /// a panel share one material instance, so changing its alpha fades them together.
    /// </summary>
    private static Material[]			whiteTextMat;
    private static Material[]			greenTextMat;
    /// <summary>
    /// Shared by both panels' fades; UpdateColorChange pulses its green and blue channels once a
    /// fade-in completes.
    /// </summary>
    private static Material				redTextMat;	
    private const float					fadeInTime = 0.15f;
	
	/// <summary>
	/// Direction of the red pulse: true while moving toward pure red, false while moving back
	/// toward white.
	/// </summary>
	private static bool					isGoingRed = false;
	private const float					colorFadeTime = 0.5f;
	
	private static tk2dSlicedSprite		tkSlicedSprite1;
	private static tk2dSlicedSprite		tkSlicedSprite2;
	private static Transform			tkSlicedSpriteT1;
	
	/// <summary>
	/// Chooses which panel ActualDisplay builds and which material index the fade handlers use;
	/// each Display call sets it.
	/// </summary>
	private static bool					isReady = false;

	/// <summary>
	/// Panel 1 holds the not-ready layout and panel 2 the ready layout. The array sizes set in
	/// Start (15 and 12) equal the element counts CreateDialogElements adds, so a new element needs
	/// a larger array.
	/// </summary>
	private static DialogBoxItem		dialogBoxItem1;
	private static DialogBoxItem		dialogBoxItem2;
	
    private static Material normalMat;
	private static Material lineMat;
    private static TextMesh _runeNameLabelT = null;
    private static Transform _line = null;
    private static TextMesh _useTimeLabel = null;
    private static TextMesh _useTimeText = null;
    private static TextMesh _cantUseLabel = null;
    private static TextMesh _chargeBarLabelT = null;
    private static TextMesh _chargeBarTKText = null;
    private static Renderer _chargeBarTKText_Renderer = null;
    /// <summary>
    /// Width of the charge text's bounds while it still reads "0/100", the reference for shifting
    /// later values.
    /// </summary>
    private static float _basicSize = 0;
    private static TextMesh _chargeRequirementLabelT = null;
    private static TextMesh[] _chargeRequirementTKText = null;
    /// <summary>
    /// Near-zero-size empty text, added to the ready layout before each titled section.
    /// </summary>
    private static TextMesh _dummy= null;
    private static TextMesh _launchLabelT = null;
    private static TextMesh _launchText = null;
    private static TextContent _launchTC = null;
    private static TextMesh _usageLabelT = null;
    private static TextMesh _usageText = null;
    private static TextContent _usageTC = null;
    private static TextMesh[] _skillLabelT = null;
    private static TextMesh[] _skillText = null;
    private static TextContent[] _skillTC = null;
    /// <summary>
    /// Every static entry point reads fields filled here, so this must run before any Display call.
    /// Both panels are created and finished inside the one group opened by beginGroup.
    /// </summary>
    private void Start()
    {
        fontSize = 0.048f;

        //Init
        dialogBoxItem1 = new DialogBoxItem();
        // Fifteen slots: background, title, line, five labels and values, and six requirement
        // lines.
        dialogBoxItem1.myT = new Transform[15];

        dialogBoxItem2 = new DialogBoxItem();
        dialogBoxItem2.myT = new Transform[12];

        //Add material
        whiteTextMat = new Material[2];
        greenTextMat = new Material[2];

        GUILibObject.currentGUILayer = 27;

        GUILib.beginGroup(0.19f, 0.4f, 0.62f, 0.22f);
		CreateDialogElements();
		dialogBoxItem1.finishCreation(true);
		dialogBoxItem2.finishCreation(true);
        GUILib.endGroup();
    }

    /// <summary>
    /// After each GUILib.addGO or addText call, the code reads the new element through
    /// GUILibObject.tmpT, tmpR and tmpTextMesh before the next add call.
    /// </summary>
    private void CreateDialogElements()
    {
        dialogBoxItem1.myT[dialogBoxItem1.myTCounter++] = GUILib.addGO(0, 0, 1, 1, (Transform)GameObject.Instantiate(AssetBank.skillInfoBoxT));
        tkSlicedSprite1 = GUILibObject.tmpT.GetComponent<tk2dSlicedSprite>();
        tkSlicedSpriteT1 = GUILibObject.tmpT;

        // The background gets its own material copy so its alpha can be faded without changing the
        // prefab's shared material.
        normalMat = new Material(GUILibObject.tmpR.sharedMaterial);
		normalMat.shader = ShaderLib.normalShader;
		GUILibObject.tmpR.sharedMaterial = normalMat;

        dialogBoxItem1.myT[dialogBoxItem1.myTCounter++] = GUILib.addText(0.1f, 0 - 0.05f, 0.8f, 1, "FEVER_1", fontSize + 0.01f, TextAnchor.UpperCenter, null);
        _runeNameLabelT = GUILibObject.tmpTextMesh;

        // Copied from the title's material; the later white labels of this panel are switched to
        // this same instance.
        whiteTextMat[0] = new Material(GUILibObject.tmpR.sharedMaterial);
        GUILibObject.tmpR.sharedMaterial = whiteTextMat[0];

        dialogBoxItem1.myT[dialogBoxItem1.myTCounter++] = GUILib.addGO(0, 0, 1, (Transform)GameObject.Instantiate(AssetBank.feverSkillInfoBoxLine));
        _line = GUILibObject.tmpT;
        _line.localPosition = Vector3.zero;
        _line.localScale = Vector3.one;
        // A copy of the line's material; the fade handlers adjust its alpha only for the not-ready
        // panel.
        lineMat = new Material(GUILibObject.tmpR.sharedMaterial);
        lineMat.shader = ShaderLib.normalShader;

        dialogBoxItem1.myT[dialogBoxItem1.myTCounter++] = GUILib.addText(0.1f, fadeInTime, 1, 1, "LABEL_OK", fontSize, TextAnchor.UpperLeft, null);
        GUILibObject.tmpR.sharedMaterial = whiteTextMat[0];
        _chargeBarLabelT = GUILibObject.tmpTextMesh;

        dialogBoxItem1.myT[dialogBoxItem1.myTCounter++] = GUILib.addText(0.1f, fadeInTime, 1, 1, "LABEL_OK", fontSize, TextAnchor.UpperLeft, null);
        GUILibObject.tmpR.sharedMaterial = whiteTextMat[0];
        _chargeRequirementLabelT = GUILibObject.tmpTextMesh;

        dialogBoxItem1.myT[dialogBoxItem1.myTCounter++] = GUILib.addText(0.1f, fadeInTime, 1, 1, "Use Time", fontSize, TextAnchor.UpperLeft, null);
        GUILibObject.tmpR.sharedMaterial = whiteTextMat[0];
        _useTimeLabel = GUILibObject.tmpTextMesh;

        // Copied from the use-time label's material, which at this point is whiteTextMat[0], then
        // tinted red for the cannot-use message.
        redTextMat = new Material(GUILibObject.tmpR.sharedMaterial);
        redTextMat.color = Color.red;
        dialogBoxItem1.myT[dialogBoxItem1.myTCounter++] = GUILib.addText(0.1f, fadeInTime, 1, 1, "Use Time", fontSize, TextAnchor.UpperLeft, null);
        GUILibObject.tmpR.sharedMaterial = redTextMat;
        _cantUseLabel = GUILibObject.tmpTextMesh;

        // Copied from the red material just assigned, then tinted green; values are drawn in this
        // colour and titles in white.
        greenTextMat[0] = new Material(GUILibObject.tmpR.sharedMaterial);
        greenTextMat[0].color = Color.green;
        dialogBoxItem1.myT[dialogBoxItem1.myTCounter++] = GUILib.addText(0.34f, 0.75f, 10, 10, "2", fontSize, TextAnchor.UpperRight, null);
        GUILibObject.tmpR.sharedMaterial = greenTextMat[0];
        _useTimeText = GUILibObject.tmpTextMesh;

        dialogBoxItem1.myT[dialogBoxItem1.myTCounter++] = GUILib.addText(0.34f, 0.75f, 10, 10, "0/100", fontSize, TextAnchor.UpperRight, null);
        GUILibObject.tmpR.sharedMaterial = greenTextMat[0];
        _chargeBarTKText = GUILibObject.tmpTextMesh;
        _chargeBarTKText_Renderer = _chargeBarTKText.GetComponent<Renderer>();
        // Measured while the text still reads "0/100". FormatNotReadyDialog subtracts this width
        // from the current width to move the value left.
        _basicSize = _chargeBarTKText_Renderer.bounds.size.x;

        // One line per team slot; UpdateNotReadyDialogText fills all six from runeTeam, so
        // runeTeam needs at least six entries.
        _chargeRequirementTKText = new TextMesh[6];
        for (int i = 0; i < 6; i++)
        {
            dialogBoxItem1.myT[dialogBoxItem1.myTCounter++] = GUILib.addText(0.34f, 0.75f, 10, 10, "text", fontSize, TextAnchor.UpperLeft, null);
            GUILibObject.tmpR.sharedMaterial = greenTextMat[0];
            _chargeRequirementTKText[i] = GUILibObject.tmpTextMesh;
        }

        dialogBoxItem2.myT[dialogBoxItem2.myTCounter++] = GUILib.addGO(0, 0, 1, 1, (Transform)GameObject.Instantiate(AssetBank.skillInfoBoxT));
        tkSlicedSprite2 = GUILibObject.tmpT.GetComponent<tk2dSlicedSprite>();

        // normalMat is overwritten here, so after Start it refers to the second background's
        // material, which is the one the fade handlers change.
        normalMat = new Material(GUILibObject.tmpR.sharedMaterial);
		normalMat.shader = ShaderLib.normalShader;
		GUILibObject.tmpR.sharedMaterial = normalMat;

        dialogBoxItem2.myT[dialogBoxItem2.myTCounter++] = GUILib.addText(2.1f, fadeInTime, 1, 1, "launch title", fontSize, TextAnchor.UpperLeft, null);
        whiteTextMat[1] = new Material(GUILibObject.tmpR.sharedMaterial);
        GUILibObject.tmpR.sharedMaterial = whiteTextMat[1];
        _launchLabelT = GUILibObject.tmpTextMesh;

        dialogBoxItem2.myT[dialogBoxItem2.myTCounter++] = GUILib.addText(0.1f, fadeInTime, 1, 1, "usage title", fontSize, TextAnchor.UpperLeft, null);
        GUILibObject.tmpR.sharedMaterial = whiteTextMat[1];
        _usageLabelT = GUILibObject.tmpTextMesh;

        dialogBoxItem2.myT[dialogBoxItem2.myTCounter++] = GUILib.addText(2.1f, fadeInTime, 1, 1, string.Empty, 0.0001f, TextAnchor.UpperLeft, null);
        GUILibObject.tmpR.sharedMaterial = whiteTextMat[1];
        _dummy = GUILibObject.tmpTextMesh;

        _skillLabelT = new TextMesh[3];
        for (int i = 0; i < 3; i++)
        {
            dialogBoxItem2.myT[dialogBoxItem2.myTCounter++] = GUILib.addText(0.34f, 0.75f, 10, 10, "skill n", fontSize, TextAnchor.UpperLeft, null);
            GUILibObject.tmpR.sharedMaterial = whiteTextMat[1];
            _skillLabelT[i] = GUILibObject.tmpTextMesh;
        }

        greenTextMat[1] = new Material(GUILibObject.tmpR.sharedMaterial);
        greenTextMat[1].color = Color.green;
        dialogBoxItem2.myT[dialogBoxItem2.myTCounter++] = GUILib.addText(0.1f, fadeInTime, 1, 1, "launch text", fontSize, TextAnchor.UpperLeft, null);
        GUILibObject.tmpR.sharedMaterial = greenTextMat[1];
        _launchText = GUILibObject.tmpTextMesh;
        _launchTC = _launchText.GetComponent<TextContent>();
        // Each multi-line text gets lineLength 2.8 on its TextContent, and its text is later set
        // through TextContent.Text instead of TextMesh.text.
        _launchTC.lineLength = 2.8f;

        dialogBoxItem2.myT[dialogBoxItem2.myTCounter++] = GUILib.addText(0.1f, fadeInTime, 1, 1, "usage text", fontSize, TextAnchor.UpperLeft, null);
        GUILibObject.tmpR.sharedMaterial = greenTextMat[1];
        _usageText = GUILibObject.tmpTextMesh;
        _usageTC = _usageText.GetComponent<TextContent>();
        _usageTC.lineLength = 2.8f;

        _skillText = new TextMesh[3];
        _skillTC = new TextContent[3];
        for (int i = 0; i < 3; i++)
        {
            dialogBoxItem2.myT[dialogBoxItem2.myTCounter++] = GUILib.addText(0.1f, fadeInTime, 1, 1, "skill n text", fontSize, TextAnchor.UpperLeft, null);
            GUILibObject.tmpR.sharedMaterial = greenTextMat[1];
            _skillText[i] = GUILibObject.tmpTextMesh;
            _skillTC[i] = _skillText[i].GetComponent<TextContent>();
            _skillTC[i].lineLength = 2.8f;
        }
    }

    /// <summary>
    /// Stacks panel 1 top to bottom: title, line and the use-time row, then either the charge row,
    /// requirement title and six slot lines, or the red cannot-use label. Elements left out of the
    /// layout are moved to x = -110000 to keep them off screen, because nothing disables them. The
    /// background is sized from the measured height, and the final Clear receives the parent
    /// position moved 0.1 in -z.
    /// </summary>
    private static void FormatNotReadyDialog(Vector3 parentPos, bool canUse = true)
    {
        SubDialogObject.Clear();
        SubDialogObject.AddGO(_runeNameLabelT.transform);
        SubDialogObject.AddYSpace(0.09f);
        SubDialogObject.AddGO(_line);
        SubDialogObject.AddYSpace(0.09f);
        // Label and value share one row at horizontal offsets -0.73 and 0.55.
        SubDialogObject.AddGO(new Transform[] { _useTimeLabel.transform, _useTimeText.transform }, new float[] { -0.73f, 0.55f });
        SubDialogObject.AddYSpace(0.07f);
        if (canUse)
        {
            // Wider text moves further left by its extra width. If the value is 0.08 wider than
            // "0/100" was, its offset becomes 0.25 - 0.08 = 0.17.
            float widthDiff = _chargeBarTKText_Renderer.bounds.size.x - _basicSize;
            SubDialogObject.AddGO(new Transform[] { _chargeBarLabelT.transform, _chargeBarTKText.transform }, new float[] { -0.73f, 0.25f - widthDiff });
            SubDialogObject.AddYSpace(0.07f);
            SubDialogObject.AddGO(_chargeRequirementLabelT.transform);
            SubDialogObject.AddYSpace(0.04f);
            for (int j = 0; j < _chargeRequirementTKText.Length; j++)
            {
                SubDialogObject.AddGO(_chargeRequirementTKText[j].transform);
                SubDialogObject.AddYSpace(0.025f);
            }
            
            _cantUseLabel.transform.position = new Vector3(-110000, 0, 0);
        }
        else
        {
            SubDialogObject.AddGO(_cantUseLabel.transform);
            
            _chargeRequirementLabelT.transform.position = new Vector3(-110000, 0, 0);
            _chargeBarLabelT.transform.position = new Vector3(-110000, 0, 0);
            _chargeBarTKText.transform.position = new Vector3(-110000, 0, 0);
            for (int i = 0; i < _chargeRequirementTKText.Length; i++)
            {
                _chargeRequirementTKText[i].transform.position = new Vector3(-110000, 0, 0);
            }
        }
            
        // Width is fixed at 540 and height is (layout height + 1) * 160; a layout height of 1.5
        // gives 400.
        tkSlicedSprite1.dimensions = new Vector2(540, (SubDialogObject.GetHeight() + 1) * 160);
        tkSlicedSprite1.transform.localPosition = new Vector3(0, 0, 0);
          
        SubDialogObject.Clear(parentPos + new Vector3(0, 0, -0.1f));
    }

    /// <summary>
    /// Fills panel 1's texts and returns whether use time remains (canUseTimeLeft &gt; 0); the
    /// result picks the layout in FormatNotReadyDialog. runeTeam[0] must be filled, because its
    /// name titles the panel.
    /// </summary>
    private static bool UpdateNotReadyDialogText()
    {
        bool canUse = MiniGame_FloorAttribute.instance.canUseTimeLeft > 0;
        _runeNameLabelT.text = Labyrinth.runeTeam[0].name;
        _useTimeLabel.text = Locale.t("LABEL_770");
        _useTimeText.text = MiniGame_FloorAttribute.instance.canUseTimeLeft + string.Empty;
        _chargeBarLabelT.text = Locale.t("LABEL_762");
        if (canUse)
        {
            // Both values are cast to int, which truncates: 37.8 of 100 points shows "37/100".
            string tmpString = (int)MiniGame_FloorAttribute.instance.currectPoint + "/";
            tmpString += (int)MiniGame_FloorAttribute.instance.requiredPointToReady;
            _chargeBarTKText.text = tmpString;
            _chargeRequirementLabelT.text = Locale.t("LABEL_763");
            for (int i = 0; i < 6; i++)
            {
                // An empty team slot gets a localized placeholder line instead of a charging type.
                if (Labyrinth.runeTeam[i] == null)
                {
                    _chargeRequirementTKText[i].text = Locale.t("LABEL_772");
                }
                else
                {
                    _chargeRequirementTKText[i].text = Labyrinth.runeTeam[i].chargingTypeShortName;
                }
            }
        }
        else
        {
            _cantUseLabel.text = Locale.t("LABEL_769");
        }

        return canUse;
    }

    /// <summary>
    /// Stacks panel 2 as sections, each made of the dummy or a title, its text and spacing. The
    /// count is capped at 3 because only three skill rows exist, and rows beyond numOfSkill are
    /// parked off screen.
    /// </summary>
    private static void FormatReadyDialog(Vector3 parentPos, int numOfSkill)
    {
        if (numOfSkill > 3) { numOfSkill = 3; }

        SubDialogObject.Clear();
        SubDialogObject.AddGO(_dummy.transform);
        SubDialogObject.AddGO(_launchLabelT.transform);
        SubDialogObject.AddYSpace(0.02f);
        SubDialogObject.AddGO(_launchText.transform);
        SubDialogObject.AddYSpace(0.09f);
        SubDialogObject.AddGO(_dummy.transform);
        SubDialogObject.AddGO(_usageLabelT.transform);
        SubDialogObject.AddYSpace(0.02f);
        SubDialogObject.AddGO(_usageText.transform);
        SubDialogObject.AddYSpace(0.09f);
        for(int i = 0; i < 3; i++)
        {
            if (i < numOfSkill)
            {
                SubDialogObject.AddGO(_skillLabelT[i].transform);
                SubDialogObject.AddYSpace(0.02f);
                SubDialogObject.AddGO(_skillText[i].transform);
                SubDialogObject.AddYSpace(0.09f);
            }
            else
            {
                _skillLabelT[i].transform.position = new Vector3(-110000, 0, 0);
                _skillText[i].transform.position = new Vector3(-110000, 0, 0);
            }
        }
        // Width is 660 and the height adds a fixed 1.22 to the layout height; a layout height of
        // 2.0 gives (2.0 + 1.22) * 160 = 515.2.
        tkSlicedSprite2.dimensions = new Vector2(660, (SubDialogObject.GetHeight() + 0.62f + 0.60f) * 160);
        tkSlicedSprite2.transform.localPosition = new Vector3(0, 0, 0);
          
        SubDialogObject.Clear(parentPos + new Vector3(0, 0, -0.1f));
    }

    /// <summary>
    /// Fills panel 2 from runeTeam[0] and returns how many skill rows hold text; FormatReadyDialog
    /// shows that many rows.
    /// </summary>
    private static int UpdateReadyDialogText()
    {
        _launchLabelT.text = Locale.t("LABEL_764");
        _launchTC.Text = Locale.t("LABEL_756");
        _usageLabelT.text = Locale.t("LABEL_765", "@runeMode", Labyrinth.runeTeam[0].RuneTypeName());
        _usageTC.Text = Labyrinth.runeTeam[0].modeDescriptionShort;

        // The level names cover three levels, matching the cap of three rows.
        // requiredScoresToActivateSkills and skillDescList need at least as many entries as there
        // are rows filled.
        string[] levelName = new string[] { "I", "II", "III" };
        int[] levelRequire = MiniGame_FloorAttribute.instance.requiredScoresToActivateSkills;
        Fever.RuneType type = Labyrinth.runeTeam[0].runeType;
        System.Collections.Generic.List<int> skillList = Labyrinth.runeTeam[0].GetSkillTypeList();
        System.Collections.Generic.List<string> skillDescList = Labyrinth.runeTeam[0].GetSkillDescList();
        int sameRuneCounter = 0;

        for (int x = 0; x < Labyrinth.runeTeam.Length; x++)
        {
            if (Labyrinth.runeTeam[x] != null && Labyrinth.runeTeam[x].runeType == type)
            {
                sameRuneCounter++;
            }
        }

        int numOfSkill = FeverSkill.GetNumFeverSkill();
        if (numOfSkill > 3) 
        { 
            numOfSkill = 3; 
        }

        for(int i = 0; i < numOfSkill; i++)
        {
            // Filling stops at the first empty description. If GetNumFeverSkill gives 5, the cap
            // makes it 3; an empty entry at index 1 then returns 1, so only the first row is
            // shown. Rows past the returned count keep their old text, but FormatReadyDialog parks
            // them off screen.
            if (skillDescList[i] == string.Empty)
                return i;

            _skillLabelT[i].text = Locale.t("LABEL_767", "@lv", levelName[i], "@score", levelRequire[i]);
            _skillTC[i].Text = skillDescList[i];
        }

        return numOfSkill;
    }

    /// <summary>
    /// On the first call the panel appears after the 0.15 s fade time; if canDisplay is already
    /// true, it appears at once. Hooking UnDisplay to the global mouse-up means releasing the touch
    /// hides it.
    /// </summary>
    public static void Display(bool isReady)
    {
		FeverSkillInfoBox.isReady = isReady;
		isDisplaying = true;
		if (!canDisplay)
		{
			canDisplay = true;
			
			CoroutineControl.instance.StartCoroutine(ActualDisplay(fadeInTime));
		}
		else
		{
			CoroutineControl.instance.StartCoroutine(ActualDisplay(0f));
		}
		
		DetectGUIButton.globalMouseUpEvent += UnDisplay;
    }

    private static DialogBuilder db_CarftActivateSkill = null;
    private static System.Action _justClickCallBack = null;
    private static BoolDelegate _skillCanUseDelegate = null;
    /// <summary>
    /// Both UnDisplay and ShowDialog_CarftActivateSkill run on mouse-up. On a first call, a release
    /// within 0.35 s clears canDisplay, so the panel stays hidden and the confirmation opens
    /// instead. A longer hold lets the delayed callback unhook ShowDialog and drop the builder, so
    /// the release only hides the panel. When canDisplay is already true, no such callback is
    /// registered.
    /// </summary>
    public static void Display_CarftActivateSkill(bool isReady, int teamSkillID, BoolDelegate skillCanUseDelegate, System.Action justClickCallBack, System.Action activateCallBack, System.Action cancelCallBack)
    {
        db_CarftActivateSkill = new DialogBuilder();

        _justClickCallBack = justClickCallBack;
        _skillCanUseDelegate = skillCanUseDelegate;
        FeverSkillInfoBox.isReady = isReady;
        isDisplaying = true;
        if (!canDisplay)
        {
            canDisplay = true;

            CoroutineControl.instance.StartCoroutine(ActualDisplay(0.35f, delegate() {
                DetectGUIButton.globalMouseUpEvent -= ShowDialog_CarftActivateSkill;
                db_CarftActivateSkill = null;
                justClickCallBack = null;
            }));
        }
        else
        {
            CoroutineControl.instance.StartCoroutine(ActualDisplay(0f));
        }

        // The message key is built from the skill id; an id of 42 looks up "LABEL_42".
        db_CarftActivateSkill.SetMessage(Locale.t("LABEL_" + teamSkillID), 0f, 0f);
        db_CarftActivateSkill.AddButton(Locale.t("LABEL_OK"), delegate()
        {
            // OK starts the skill-effect coroutine. After its 2 s wait, the callback notifies the
            // caller, unhooks the tap handler, clears the builder and calls AfterPressCraftEvent.
            CoroutineControl.instance.StartCoroutine(ActualActivateSkill(delegate() {
                if (activateCallBack != null)
                {
                    activateCallBack();
                }
                DetectGUIButton.globalMouseUpEvent -= ShowDialog_CarftActivateSkill;
                db_CarftActivateSkill = null;

                SkillInstance.AfterPressCraftEvent();
            }));
        }, false, true, 500f, false, 0, false, false, string.Empty);
        db_CarftActivateSkill.AddButton(Locale.t("LABEL_CANCEL"), delegate()
        {
            if (cancelCallBack != null)
            {
                cancelCallBack();
            }
            DetectGUIButton.globalMouseUpEvent -= ShowDialog_CarftActivateSkill;
            db_CarftActivateSkill = null;
        }, false, true, 500f, false, 0, false, false, string.Empty);

         DetectGUIButton.globalMouseUpEvent += UnDisplay;
         DetectGUIButton.globalMouseUpEvent += ShowDialog_CarftActivateSkill;
    }

    /// <summary>
    /// Runs on mouse-up only while still hooked. _skillCanUseDelegate must be set; when it returns
    /// false, a one-button notice is shown in place of the confirmation and the builder is dropped.
    /// </summary>
    private static void ShowDialog_CarftActivateSkill()
    {
        if (_skillCanUseDelegate())
        {
            if (_justClickCallBack != null)
            {
                _justClickCallBack();
            }
            db_CarftActivateSkill.Show();
        }
        else
        {
            db_CarftActivateSkill = null;
            DialogBuilder db_noTime = new DialogBuilder();
            db_noTime.SetMessage(Locale.t("LABEL_449"), 0f, 0f);
            db_noTime.AddButton(Locale.t("LABEL_OK"), null,false,true,500f,false,0,false,false,string.Empty);
            db_noTime.Show();
        }
    }

    /// <summary>
    /// Blocks GUI buttons during the effect and its 2 s wait, then runs callback and re-enables
    /// them. callback is invoked without a null check, so a caller must supply one.
    /// </summary>
    public static IEnumerator ActualActivateSkill(System.Action callback = null)
    {
        GUILibObject.DisableGUIButton();
        MiniGame_FloorAttribute.instance.HunterSkillEffect();
        yield return new WaitForSeconds(2.0f);
        callback();
        GUILibObject.EnableGUIButton();
    }

    /// <summary>
    /// After the wait, the panel is built and faded in only if canDisplay is still true and a touch
    /// is still down, so a release during the wait shows nothing. The background sprite's current
    /// world position is passed as the layout origin.
    /// </summary>
    public static IEnumerator ActualDisplay(float time, System.Action callback = null)
    {
        yield return new WaitForSeconds(time);
        if(callback != null)
        {
            callback();
        }

        if (canDisplay && UnityEngine.Input.touchCount != 0)
        {
            if (isReady)
            {
                int numOfSkill = UpdateReadyDialogText();
                FormatReadyDialog(tkSlicedSprite2.transform.position, numOfSkill);
            }
            else
            {
                bool canUse = UpdateNotReadyDialogText();
                FormatNotReadyDialog(tkSlicedSpriteT1.position, canUse);
            }
            FadeIn();
        }
    }

    /// <summary>
    /// Clearing canDisplay also stops any ActualDisplay still waiting from showing the panel; the
    /// fade-out disables the panel once its alpha reaches 0.
    /// </summary>
    public static void UnDisplay()
    {
		canDisplay = false;
		FadeOut();
		isDisplaying = false;
		DetectGUIButton.globalMouseUpEvent -= UnDisplay;
    }

	/// <summary>
	/// Removing both fade handlers before adding the fade-in stops any running fade-out and keeps
	/// one subscription, so repeated calls never stack handlers.
	/// </summary>
	private static void FadeIn()
	{
		if (isReady)
		{
			dialogBoxItem2.Enable();
		}
		else
		{
			dialogBoxItem1.Enable();
		}
		UpdateControl.myEvent -= UpdateFadeIn;
		UpdateControl.myEvent -= UpdateFadeOut;
		UpdateControl.myEvent += UpdateFadeIn;
	}
	
	private static void FadeOut()
	{
        UpdateControl.myEvent -= UpdateFadeIn;
        UpdateControl.myEvent -= UpdateFadeOut;
		UpdateControl.myEvent += UpdateFadeOut;
	}
	
	/// <summary>
	/// Moves green and blue together at 2 per second (1 / 0.5), scaled by frame time. At 60 fps
	/// each frame moves about 0.033, so each direction takes about half a second. Passing either
	/// bound clamps the channels and reverses the direction.
	/// </summary>
	private static void UpdateColorChange()
	{
		Color col = redTextMat.color;
		if (isGoingRed)
		{
			col.g -= (1f / colorFadeTime) * Time.deltaTime;
			col.b -= (1f / colorFadeTime) * Time.deltaTime;
			if (col.g < 0f)
			{
				isGoingRed = false;
				col.g = 0f;
				col.b = 0;
			}
		}
		else
		{
			col.g += (1f / colorFadeTime) * Time.deltaTime;
			col.b += (1f / colorFadeTime) * Time.deltaTime;
			if (col.g > 1f)
			{
				isGoingRed = true;
				col.g = 1f;
				col.b = 1f;
			}
		}
		redTextMat.color = col;
	}
	
	/// <summary>
	/// The current panel's green material alpha tracks the fade's progress. Once it is 1 or more,
	/// the fade ends, the red pulse starts and the background alpha is set to its fixed final
	/// value.
	/// </summary>
	private static void UpdateFadeIn()
	{
		Color col;
        int index = isReady ? 1 : 0;
		col = greenTextMat[index].color;
		if (col.a >= 1f)
		{
			UpdateControl.myEvent -= UpdateFadeIn;
			UpdateControl.myEvent += UpdateColorChange;

			col = normalMat.color;
			col.a = 0.9019608f;
			normalMat.color = col;
			
			return;
		}
		// The step is 1 / 0.15, about 6.67 per call, with no Time.deltaTime scaling, so one call
		// takes alpha from 0 past 1 and the next call ends the fade. The background uses 0.9019608
		// / 0.15 to keep the same ratio.
		col.a += (1f / fadeInTime);
		greenTextMat[index].color = col;
		
		col = whiteTextMat[index].color;
		col.a += (1f / fadeInTime);
		whiteTextMat[index].color = col;

		col = redTextMat.color;
		col.a += (1f / fadeInTime);
		redTextMat.color = col;

        // Only panel 1 has a line, so only it adjusts the line material.
        if (index == 0)
        {
            col = lineMat.color;
            col.a += (1f / fadeInTime);
            lineMat.color = col;
        }
		
		col = normalMat.color;
		col.a += (0.9019608f / fadeInTime);
		normalMat.color = col;
	}
	
	/// <summary>
	/// Reverses UpdateFadeIn with the same step sizes. When the green alpha reaches 0 or less, both
	/// the fade-out and the red pulse are unhooked, and the panel matching the current isReady is
	/// disabled.
	/// </summary>
	private static void UpdateFadeOut()
	{
        Color col;
        int index = isReady ? 1 : 0;
		col = greenTextMat[index].color;
		if (col.a <= 0f)
		{
			UpdateControl.myEvent -= UpdateFadeOut;
			UpdateControl.myEvent -= UpdateColorChange;
            if (isReady)
            {
                dialogBoxItem2.Disable();
            }
            else
            {
                dialogBoxItem1.Disable();
            }
			return;
		}
        col.a -= (1f / fadeInTime);
		greenTextMat[index].color = col;
		
		col = whiteTextMat[index].color;
		col.a -= (1f / fadeInTime);
		whiteTextMat[index].color = col;

		col = redTextMat.color;
		col.a -= (1f / fadeInTime);
		redTextMat.color = col;

        if (index == 0)
        {
            col = lineMat.color;
            col.a -= (1f / fadeInTime);
            lineMat.color = col;
        }
		
		col = normalMat.color;
		col.a -= (0.9019608f / fadeInTime);
		normalMat.color = col;
	}
}
