/*
 * Runs a screen where the player picks a target monster and two rune materials, previews the
 * equipment the two runes would craft, and confirms the merge. Setup resets the stage, builds the
 * slot icons, and fills them from the material ids kept in Game.runtimeData. Each material also
 * gets an orbiting 3D object on the stage. On entry the stage fades in and the selection panel
 * slides on screen. A confirmed merge goes to the server, then plays a chain of iTween steps
 * (speed up the orbit, raise the materials, shrink them, grow a light beam, flash an overlay)
 * before showing the result rune. The runtime material list and type are shared with the selection
 * views this screen opens, which hand the list back through the "currRuneChoice" parameter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// Almost all state lives in Game.runtimeData.idForRuneFurnaceMaterials and
/// runeFuranceMaterialType, plus two dictionaries that map a slot index to its orbiting stage
/// object.
/// </summary>
public class RunesEquipment_Furnace_View : View {
    #region
    /// <summary>
    /// Inspector-tunable timings and sizes. MaterialAcceleration tweens the revolution value from
    /// materialOrbitRevolution to materialOrbitAcceleratedRevolution, and MaterialTextureSlotRise
    /// shrinks the orbit radius from materialOrbitRadius to materialOrbitRadiusAfterRise over
    /// materialRiseDuration.
    /// </summary>
    [Header("Animation Variable")] public int materialOrbitRadius = 150;
    public int materialOrbitRadiusAfterRise = 30;
    public int materialOrbitRevolution = 30;
    public int materialOrbitAcceleratedRevolution = 2;
    public float materialScaleForIllusion = 0.2f;
    public float fadeInDuration = 1f;
    public float fadeOutDuration = 0.4f;
    public float materialRiseDuration = 2f;
    public float splitAnimationDuration = 2f;
    public float splitDelayTime = 2.5f;
    public float scaleDuration = 0.3f;
    public iTween.EaseType easeType = iTween.EaseType.easeInBounce;

    [Header("Stage")] public GameObject stage;
    public tk2dSprite stageSprite;
    public iMonoBehaviour popUpCard_GO;
    public GameObject materialTextureSlotContainer;
    public Vector3 materialTextureSlotContainerRuneNormalPosition;
    public Vector3 materialTextureSlotContainerRuneEssenceNormalPosition;
    public GameObject[] materialTextureSlotGOArray;
    /// <summary>
    /// Keyed by material slot index (0, 1). UpdateMaterialAcceleration and UpdateOrbitialRadius
    /// index these with 0..Count-1, so the keys are expected to stay contiguous from zero.
    /// </summary>
    public Dictionary<int, CardView_RuneObject> dictOfMaterialRuneCardViewObject;
    public Dictionary<int, CardView_RuneEssenceObject> dictOfMaterialRuneEssenceCardViewObject;
    public Vector3 materialTextureSlotContainerFusionPosition;
    public Renderer lightOverlay_R;
    public GameObject lightBeam_GO;
    public Renderer bottomLight_R;
    public Renderer bottomLightBack_R;
    public ParticleSystem lightGlowEffect_PS;
    /// <summary>
    /// Starting orbit angle for each material slot, read as
    /// twoMaterialInitialLocalAngularPosition[j]. It needs at least as many entries as there are
    /// materials placed.
    /// </summary>
    public List<int> twoMaterialInitialLocalAngularPosition;

    [Header("Material Selection Panel")]
    public GameObject materialSelectionPanel;
    public GameObject materialSelectionMainDialog;
    public tk2dSlicedSprite panelBound;
    public float panelInitialHeight;
    public float panelExpandedHeight;
    public Transform blackBG;
    public float panelMaskInitialYScale;
    public float panelMaskExpandedYScale;
    public Vector3 materialSelectionPanelInitialPosition;
    public Vector3 materialSelectionPanelOnStagePosition;
    public Vector3 materialSelectionPanelExpandedPosition;
    public TextContent materialSelectionPanelTitle_TC;
    public TextContent materialSelectionPanelInstruction_TC;
    public Transform materialMonsterSlot_Icon_Container;
    public Transform[] materialSlot_Icon_Containers;
    /// <summary>
    /// The target monster slot icon. Its cardIcon.cardId is the target id sent to both the preview
    /// and the merge request.
    /// </summary>
    GridViewDataCardIcon materialMonsterSlot_Icon;
    GridViewDataCardIcon[] materialSlots_Icon;
    GridViewDataCardIcon resultEquipment_Icon;
    Card monsterCard;
    public tk2dSprite runeSoul;
    public tk2dSprite colorArrow;
    public SingleButton buttonBack;
    public SingleButton buttonConfirm;
    public SingleButton buttonReport;
    bool isReportShown = false;
    public GameObject runeReport;
    public Transform resultEquipmentContainer;

    #endregion

    #region
    /// <summary>
    /// Chooses which dictionary UpdateOrbitialRadius drives: RUNE_BASE drives the rune objects, and
    /// the three RUNE_ESSENCE_RARE values drive the essence objects.
    /// </summary>
    RunesFurnaceViewTargetProduct targetProduct;
    /// <summary>
    /// Guards ShowReport against a second preview request while one is pending. It is cleared in
    /// FadeInReport or in the failure callback.
    /// </summary>
    private bool _isShowingReport = false;
    /// <summary>
    /// Number of material slots whose stored id matched a rune in sortedRuneInventory during
    /// _SetIconsAndTextures. preFusionValidation requires exactly 2.
    /// </summary>
    private int _setMaterialCount = 0;
    /// <summary>
    /// The rune id returned by a successful merge, later looked up in the user's rune inventory by
    /// OnLightOverlayComplete.
    /// </summary>
    private int _targetId = -1;
    private int _targetType = -1;
    public bool byPassOnExitAnimation = false;
    public GameObject toNewRuneEffect_GO;
    public AnimationCurve curveScale;
    private int _orbitialRadius;
    #endregion

    #region Override
    /// <summary>
    /// The order matters here. ResetStage must replace the dictionaries before
    /// ResetMaterialSelection fills them. CreateUIIcon must run before anything that touches
    /// materialSlots_Icon. SetupMaterialSelectionPanel runs last because its button binding depends
    /// on _setMaterialCount, which _SetIconsAndTextures computes.
    /// </summary>
    public override void Setup(View.ViewData data = null) {
        base.Setup(data);
        targetProduct = Game.runtimeData.targetRuneFuranceRare;
        // The target monster comes from the TeamSlot that the team-selection view passes back
        // under "KEY_TARGET_SLOT". Without that key the monster slot starts empty.
        monsterCard = data.paramObject("KEY_TARGET_SLOT") != null ? data.paramObject<TeamSlot>("KEY_TARGET_SLOT").card : null;
        // A returning selection view hands back the material id list as "currRuneChoice". When
        // that parameter is absent, the list already in runtime data is kept, so the choices
        // survive navigating away and back.
        Game.runtimeData.idForRuneFurnaceMaterials = (data.paramObject<List<int>>("currRuneChoice") != null) ? data.paramObject<List<int>>("currRuneChoice") : Game.runtimeData.idForRuneFurnaceMaterials;
        ResetStage();
        ResetAllPanelPosition();
        ResetAnimation();
        CreateUIIcon();
        ResetMaterialSelection();
        SetupMaterialSelectionPanel();
    }

    /// <summary>
    /// Every stage renderer starts fully transparent so that FadeInStage can bring it up from alpha
    /// 0.
    /// </summary>
    void ResetStage() {
        stageSprite.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0f);
        // sharedMaterial alters the material asset that every renderer using it shares, not a
        // per-object copy. The glow is therefore reset for all of those renderers at once.
        bottomLight_R.sharedMaterial.color = new Color(1f, 1f, 1f, 0f);
        bottomLightBack_R.sharedMaterial.color = new Color(1f, 1f, 1f, 0f);
        materialTextureSlotContainer.transform.localPosition = materialTextureSlotContainerRuneNormalPosition;
        // Orbit objects from a previous setup are destroyed before fresh dictionaries replace
        // the references to them.
        if (dictOfMaterialRuneCardViewObject != null) {
            foreach (CardView_RuneObject o in dictOfMaterialRuneCardViewObject.Values) {
                if (o != null) UnityEngine.Object.Destroy(o.gameObject);
            }
        }
        if (dictOfMaterialRuneEssenceCardViewObject != null) {
            foreach (CardView_RuneEssenceObject o in dictOfMaterialRuneEssenceCardViewObject.Values) {
                if (o != null) UnityEngine.Object.Destroy(o.gameObject);
            }
        }
        dictOfMaterialRuneCardViewObject = new Dictionary<int, CardView_RuneObject>();
        dictOfMaterialRuneEssenceCardViewObject = new Dictionary<int, CardView_RuneEssenceObject>();
    }

    /// <summary>
    /// Only the outer panel is reset here. The inner dialog position and the panel height are reset
    /// in SetupMaterialSelectionPanel.
    /// </summary>
    void ResetAllPanelPosition() {
        materialSelectionPanel.transform.localPosition = materialSelectionPanelInitialPosition;
    }

    void ResetAnimation() {
        lightOverlay_R.material.color = new Color(1f, 1f, 1f, 0f);
        lightBeam_GO.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Loads one icon prefab for the monster slot and one for each entry in
    /// materialSlot_Icon_Containers, parenting each icon at local x = -50 inside its container.
    /// </summary>
    void CreateUIIcon() {
        materialMonsterSlot_Icon = new GridViewDataCardIcon();
        materialMonsterSlot_Icon = ResourcesManager.PrefabLoader.Load<GridViewDataCardIcon>(ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab);
        materialMonsterSlot_Icon.transform.parent = materialMonsterSlot_Icon_Container;
        materialMonsterSlot_Icon.transform.localPosition = new Vector3(-50, 0, 0);
        materialSlots_Icon = new GridViewDataCardIcon[materialSlot_Icon_Containers.Length];
        for (int i = 0; i < materialSlots_Icon.Length; i++) {
            materialSlots_Icon[i] = ResourcesManager.PrefabLoader.Load<GridViewDataCardIcon>(ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab);
            materialSlots_Icon[i].transform.parent = materialSlot_Icon_Containers[i];
            materialSlots_Icon[i].transform.localPosition = new Vector3(-50, 0, 0);
        }
    }

    /// <summary>
    /// Rebinds the buttons to match the current selection. With a valid selection (two materials
    /// and a target), Confirm opens the merge dialog and Report requests a preview. Otherwise
    /// Confirm only plays the blocked sound and Report shows an info dialog.
    /// FadeInMaterialSelectionPanel calls this again, so the binding is refreshed every time the
    /// panel appears.
    /// </summary>
    void SetupMaterialSelectionPanel() {
        materialSelectionPanelInstruction_TC.Text = Locale.t("LABEL_1406");
        SetMaterialSlotIconsForMaterialSelection();
        materialSelectionMainDialog.transform.localPosition = Vector3.zero;
        panelBound.dimensions = new Vector2(panelBound.dimensions.x, panelInitialHeight);
        blackBG.localScale = new Vector3(blackBG.localScale.x, panelMaskInitialYScale, 1f);
        runeReport.gameObject.SetActive(false);
        runeSoul.SetSprite("equipmentArrow");
        colorArrow.gameObject.SetActive(false);
        buttonReport.gameObject.SetActive(true);
        buttonBack.onTap = delegate {
            AudioController.sfx.Play(TOS.SfxId.BACK_PRESS);
            BlockPanel_MaterialSelection();
            BackPressed();
        };

        // The check runs once, at binding time. A selection that changes later needs another call
        // to this method, or the ResetMaterial path, to rebind the buttons.
        if (preFusionValidation()) {
            buttonConfirm.IsBlocked = false;
            buttonConfirm.onTap = delegate {
                AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                OnPlayerConfirmFusion();
            };
            buttonReport.onTap = delegate {
                AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                if (!_isShowingReport) {
                    ShowReport();
                }
            };
        } else {
            buttonConfirm.IsBlocked = true;
            buttonConfirm.onTap = delegate {
                AudioController.sfx.Play(TOS.SfxId.MENUITEM_BLOCK);
            };
            buttonReport.onTap = delegate {
                AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                DialogBuilder dialogBuilder = new DialogBuilder();
                dialogBuilder.SetTitle(Locale.t("LABEL_1347"), 0, 0);
                dialogBuilder.AddButton(Locale.t("LABEL_OK"), null, false, true, 500, false);
                dialogBuilder.Show();
            };
        }
        materialSelectionPanelTitle_TC.Text = Locale.t("LABEL_1411");
    }

    /// <summary>
    /// Tap handlers that leave this screen to pick materials. Tapping the monster slot opens single
    /// team selection with this view as its back target. Both material slots open the multi rune
    /// selection. Each handler forwards the current material id list so it can come back through
    /// Setup.
    /// </summary>
    void SetMaterialSlotIconsForMaterialSelection() {
        materialMonsterSlot_Icon.onTap = delegate {
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
            View.ViewData viewData = new View.ViewData();
            viewData.setParamObject("isForRuneEquipment", true);
            viewData.setParamObject("KEY_TARGET_SLOT", new TeamSlot(0, monsterCard));
            viewData.setParamObject("KEY_TEMPORARY_TEAMS", new List<Team>() { new Team() });
            viewData.setParamObject("currRuneChoice", Game.runtimeData.idForRuneFurnaceMaterials);
            viewData.backViewIndex = viewIdentifier;
            ViewController.SwitchView(ViewIndex.TEAM_SELECTION_SINGLE, viewData);
        };

        // Slots 0 and 1 are addressed directly, so at least two material slot containers must
        // exist. These handlers write into this view's own incoming viewData and forward that same
        // object, so its other parameters, including backViewIndex, go along.
        materialSlots_Icon[0].onTap = delegate {
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
            viewData.setParamObject("KEY_TARGET_SLOT", new TeamSlot(0, monsterCard));
            viewData.setParamObject("currRuneChoice", Game.runtimeData.idForRuneFurnaceMaterials);
            ViewController.SwitchView(ViewIndex.RUNES_EQUIPMENT_UPGRADE_SELECTION_MULTI_VIEW, viewData);
        };
        materialSlots_Icon[1].onTap = delegate {
            AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
            viewData.setParamObject("KEY_TARGET_SLOT", new TeamSlot(0, monsterCard));
            viewData.setParamObject("currRuneChoice", Game.runtimeData.idForRuneFurnaceMaterials);
            ViewController.SwitchView(ViewIndex.RUNES_EQUIPMENT_UPGRADE_SELECTION_MULTI_VIEW, viewData);
        };
    }

    /// <summary>
    /// UI textures are loaded before the base class runs its enter logic. _UnloadAssets releases
    /// them in OnDestroy.
    /// </summary>
    public override void WillEnter() {
        _CheckAssets();
        base.WillEnter();
    }
    /// <summary>
    /// Touch stays off until OnEnterDidFinish. The stage and panel animations start only once
    /// MenuLayer.WalkOutUI calls back. The returned duration is at least 1.3 seconds.
    /// </summary>
    public override float OnEnter() {
        iTouch.enable = false;
        MenuLayer.WalkOutUI(delegate {
            FadeInStage();
            FadeInMaterialSelectionPanel();
        });
        return Mathf.Max(1.3f, base.OnEnter());
    }

    /// <summary>
    /// The iTween onupdate target for the stage fades. Besides the stage sprite, it sets the same
    /// alpha on every orbiting material object that exists for a slot index, so the materials fade
    /// with the stage.
    /// </summary>
    void UpdateStageAlpha(float value) {
        stageSprite.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, value);
        for(int i = 0; i < materialSlots_Icon.Length; i++) {
            if (dictOfMaterialRuneCardViewObject.ContainsKey(i) && dictOfMaterialRuneCardViewObject[i] != null)
                dictOfMaterialRuneCardViewObject[i].ChangeAlpha(value);
            if (dictOfMaterialRuneEssenceCardViewObject.ContainsKey(i) && dictOfMaterialRuneEssenceCardViewObject[i] != null)
                dictOfMaterialRuneEssenceCardViewObject[i].ChangeAlpha(value);
        }
    }

    public override void OnEnterDidFinish() {
        iTouch.enable = true;
        base.OnEnterDidFinish();
    }
    /// <summary>
    /// Starts both fade-outs and reports at least 0.4 seconds, which matches the default
    /// fadeOutDuration.
    /// </summary>
    public override float OnExit() {
        FadeOutStage();
        FadeOutMaterialSelectionPanel();
        return Mathf.Max(0.4f, base.OnExit());
    }
    public override void OnExitDidFinish() {
        base.OnExitDidFinish();
    }

    /// <summary>
    /// Returns to the view that opened this one when a back index was given, and otherwise to the
    /// furnace menu.
    /// </summary>
    public override void BackPressed() {
        if (viewData.backViewIndex != ViewIndex.UNSET) {
            ViewController.SwitchView(viewData.backViewIndex, null, null);
        } else {
            ViewController.SwitchView(ViewIndex.RUNES_FURNACE_MENU);
        }
    }

    void OnDestroy() {
        _UnloadAssets();
    }
    #endregion

    #region
    /// <summary>
    /// The tween runs on the stage object, so "onupdatetarget" is needed to send each
    /// UpdateStageAlpha call to this view's GameObject instead of the stage.
    /// </summary>
    void FadeInStage() {
        iTween.ValueTo(stage, iTween.Hash(new object[]
        {
            "from",
             0f,
            "to",
            1f,
            "time",
            fadeInDuration,
            "onupdatetarget",
            this.gameObject,
            "onupdate",
            "UpdateStageAlpha"
        }));
    }

    void FadeOutStage() {
        iTween.ValueTo(stage, iTween.Hash(new object[]
        {
            "from",
            1f,
            "to",
            0f,
            "time",
            fadeOutDuration,
            "onupdatetarget",
            this.gameObject,
            "onupdate",
            "UpdateStageAlpha"
        }));
    }

    /// <summary>
    /// Builds the orbiting stage object for one rune material. It starts at alpha 0 so the stage
    /// fade reveals it. It is parented at the container's origin with half scale and gets the
    /// melt-down and update components. It then replaces or adds the dictionary entry for its slot.
    /// </summary>
    void SetupRuneAsMaterialTexture(int slotId, Rune rune, int startingAngularPosition) {
        CardView_RuneObject cardView_RuneObject = ResourcesManager.PrefabLoader.Load<CardView_RuneObject>(ResourcesManager.PrefabLoader.ID.CardView_RuneObject_Prefab);
        cardView_RuneObject.Setup(rune, materialOrbitRadius, startingAngularPosition, materialOrbitRevolution, materialScaleForIllusion);
        cardView_RuneObject.ChangeAlpha(0f);
        cardView_RuneObject.HideShadow();
        GameObject gameObject = null;
        gameObject = cardView_RuneObject.gameObject;
        gameObject.transform.parent = materialTextureSlotContainer.transform;
        gameObject.transform.localPosition = Vector3.zero;
        cardView_RuneObject.SetupLocalScale(new Vector3(0.5f, 0.5f, 1f));
        gameObject.SetActive(true);
        gameObject.AddComponent<Runes_Furnace_MeltDowner>();
        // A CoroutineControl is added only when no shared instance exists yet, so at most the
        // first material object created without one carries it.
        if (CoroutineControl.instance == null) {
            gameObject.AddComponent<CoroutineControl>();
        }
        gameObject.AddComponent<UpdateControl>();
        if (dictOfMaterialRuneCardViewObject.ContainsKey(slotId)) {
            dictOfMaterialRuneCardViewObject[slotId] = cardView_RuneObject;
        } else {
            dictOfMaterialRuneCardViewObject.Add(slotId, cardView_RuneObject);
        }
    }

    #endregion

    #region Material Section / Selection
    /// <summary>
    /// Used on Setup. Setup has just emptied the dictionaries, so every stored material gets a
    /// fresh orbit object.
    /// </summary>
    void ResetMaterialSelection() {
        _SetIconsAndTextures();
    }
    /// <summary>
    /// Clears the shared material selection, redraws empty slots, and forces Confirm into its
    /// blocked state. The button is rebound directly here because SetupMaterialSelectionPanel is
    /// not called on this path.
    /// </summary>
    void ResetMaterial() {
        Game.runtimeData.runeFuranceMaterialType = RunesFurnaceViewMaterialType.UNDEFINED;
        Game.runtimeData.idForRuneFurnaceMaterials.Clear();
        _SetIconsAndTextures();
        buttonConfirm.IsBlocked = true;
        buttonConfirm.onTap = delegate {
            AudioController.sfx.Play(TOS.SfxId.MENUITEM_BLOCK);
        };
        buttonReport.onTap = delegate {
            DialogBuilder dialogBuilder = new DialogBuilder();
            dialogBuilder.SetTitle(Locale.t("LABEL_1347"), 0, 0);
            dialogBuilder.AddButton(Locale.t("LABEL_OK"), null, false, true, 500, false);
            dialogBuilder.Show();
           
        };
    }

    /// <summary>
    /// Rebuilds every slot icon from runtime data. Slots first reset to the empty "add" icon, and
    /// their orbit objects are destroyed when allowDestroyTextureObject is true; the merge-failure
    /// path passes false to keep them. Material ids are then walked in slot order, stopping when
    /// the list runs out. For example, a list of one id fills slot 0 only and leaves
    /// _setMaterialCount at 1.
    /// </summary>
    void _SetIconsAndTextures(bool allowDestroyTextureObject = true) {
        DataCardIcon dataCardIcon = new DataCardIcon(DataCardIcon.Type.INVENTORY_RUNES_ADD);
        if (monsterCard == null) {
            materialMonsterSlot_Icon.Init(dataCardIcon);
        } else {
            dataCardIcon = new DataCardIcon(monsterCard, DataCardIcon.Type.ROOM_LIST);
            materialMonsterSlot_Icon.Init(dataCardIcon);
            materialMonsterSlot_Icon.addOn.flashEffect.SetActive(false);
        }
        for (int i = 0; i < materialSlots_Icon.Length; i++) {
            dataCardIcon = new DataCardIcon(DataCardIcon.Type.INVENTORY_RUNES_ADD);
            materialSlots_Icon[i].Init(dataCardIcon);
            // Destroy removes the GameObject but leaves the dictionary key in place, so the
            // ContainsKey check further down still treats this slot as having an object.
            if (dictOfMaterialRuneCardViewObject.ContainsKey(i)) {
                if (allowDestroyTextureObject && dictOfMaterialRuneCardViewObject[i] != null) {
                    UnityEngine.Object.Destroy(dictOfMaterialRuneCardViewObject[i].gameObject);
                }
            }
            if (dictOfMaterialRuneEssenceCardViewObject.ContainsKey(i)) {
                if (allowDestroyTextureObject && dictOfMaterialRuneEssenceCardViewObject[i] != null) {
                    UnityEngine.Object.Destroy(dictOfMaterialRuneEssenceCardViewObject[i].gameObject);
                }
            }
        }
        _setMaterialCount = 0;
        for (int j = 0; j < materialSlots_Icon.Length; j++) {
            if (Game.runtimeData.idForRuneFurnaceMaterials.Count <= j)
            {
                break;
            }
            int materialRuneId = Game.runtimeData.idForRuneFurnaceMaterials[j];
            // Only the RUNE material type is rendered. With any other type no slot is filled and
            // _setMaterialCount stays 0, which keeps Confirm blocked.
            if (Game.runtimeData.runeFuranceMaterialType == RunesFurnaceViewMaterialType.RUNE) {
                materialTextureSlotContainer.transform.localPosition = materialTextureSlotContainerRuneNormalPosition;
                // The inventory is scanned in full for each id. Every rune whose runeId equals the
                // stored id increments _setMaterialCount and re-initialises the slot icon.
                foreach (Rune a in Game.runtimeData.sortedRuneInventory) {
                    if (materialRuneId == a.runeId) {
                        _setMaterialCount++;
                        dataCardIcon = new DataCardIcon(a);
                        // Hides the upgrade bonus, favourite and new badges on material icons once
                        // the icon prefab is initialised.
                        dataCardIcon.SetInitAction(delegate (DataCardIcon data, GridViewDataCardIcon prefab) {
                            prefab.addOn.upgradeBonus_GO.SetActive(false);
                            prefab.addOn.myFav.gameObject.SetActive(false);
                            prefab.addOn.new_GO.SetActive(false);
                        });
                        materialSlots_Icon[j].Init(dataCardIcon);
                        // The stage object is created only when the slot has no dictionary entry,
                        // so an existing orbit object is not duplicated.
                        if (!dictOfMaterialRuneCardViewObject.ContainsKey(j)) {
                            SetupRuneAsMaterialTexture(j, a, twoMaterialInitialLocalAngularPosition[j]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebinds the panel and unblocks it, then moves it in world space to a y measured down from
    /// the safe-area centre. For example, a centre y of 0 and an on-stage y of 100 give a target y
    /// of -100.
    /// </summary>
    void FadeInMaterialSelectionPanel() {
        SetupMaterialSelectionPanel();
        BlockPanel_MaterialSelection(false);
        iTween.MoveTo(materialSelectionPanel, iTween.Hash(new object[]
         {
            "position", new Vector3(materialSelectionPanel.transform.position.x, Common.SCREEN_SAFE_AREA_CENTER_Y - materialSelectionPanelOnStagePosition.y, materialSelectionPanel.transform.position.z),
            "easetype", "easeInCubic",
            "time", fadeInDuration
         }));
    }

    /// <summary>
    /// Slides the panel back to its local start position. When a method name is given, iTween sends
    /// it to this view's GameObject once the move completes.
    /// </summary>
    void FadeOutMaterialSelectionPanel(string onCompleteFunctionName = "") {
        Hashtable args = new Hashtable();
        args.Add("position", materialSelectionPanelInitialPosition);
        args.Add("easetype", "easeInCubic");
        args.Add("islocal", true);
        args.Add("time", fadeOutDuration);
        if (onCompleteFunctionName != string.Empty) {
            args.Add("oncompletetarget", this.gameObject);
            args.Add("oncomplete", onCompleteFunctionName);
        }
        iTween.MoveTo(materialSelectionPanel, args);
    }
    #endregion

    #region Panel
    /// <summary>
    /// Requests a server preview of the equipment crafted from the two selected runes and the
    /// target monster. Success opens the report with the returned id. Failure clears the pending
    /// flag and shows an error dialog.
    /// </summary>
    void ShowReport() {
        if (!preFusionValidation()) {
            return;
        }
        _isShowingReport = true;
        Game.NetworkWaiting();
        // Only the first two material ids are sent. preFusionValidation has already required
        // exactly two matched materials.
        int[] runeArray = new int[] { 
            Game.runtimeData.idForRuneFurnaceMaterials[0],
            Game.runtimeData.idForRuneFurnaceMaterials[1]
        };
        int targetId = materialMonsterSlot_Icon.cardIcon.cardId;
        Game.CraftWeaponPreview(targetId, runeArray, delegate(int outputFeverId) {
            FadeInReport(outputFeverId);
        }, delegate {
            _isShowingReport = false;
            DialogBuilder d = new DialogBuilder();
            d.SetTitle(Locale.t("LABEL_1352"), 0, 0);
            d.AddButton(Locale.t("LABEL_OK"), null);
            d.Show();
        });
    }
    /// <summary>
    /// Expands the panel to show the preview. Three tweens share fadeInDuration: the inner dialog
    /// moves to the expanded position, the black mask stretches, and the panel height grows. The
    /// result icon is built only when the height tween completes, so it appears once the panel is
    /// open.
    /// </summary>
    void FadeInReport(int equipmentId) {
        isReportShown = true;
        _isShowingReport = false;
        runeSoul.SetSprite("greenArrow");
        colorArrow.gameObject.SetActive(true);
        buttonReport.gameObject.SetActive(false);
        iTween.MoveTo(materialSelectionMainDialog, iTween.Hash(new object[]
         {
            "position", materialSelectionPanelExpandedPosition,
            "easetype", "easeInOutCubic",
            "islocal", true,
            "time", fadeInDuration
         }));
        iTween.ScaleTo(blackBG.gameObject, iTween.Hash(new object[]
        {
            "scale", new Vector3(blackBG.localScale.x, panelMaskExpandedYScale, 1f),
            "easetype", "easeInOutCubic",
            "time", fadeInDuration
        }));
        // The height tween starts from the current height rather than panelInitialHeight, so an
        // expansion that interrupts a collapse does not jump.
        float startPanelHeight = panelBound.dimensions.y;
        iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
         {
             "from", startPanelHeight,
             "to", panelExpandedHeight,
             "time", fadeInDuration,
             "easetype", "easeInOutCubic",
             "onupdate", (Action<object>)(newVal =>
             {
                 panelBound.dimensions = new Vector2(panelBound.dimensions.x, (float)newVal);
             }),
             "oncomplete", (Action<object>)(newVal =>
             {
                 SetupRuneEquipmentReport(equipmentId);
             })
         }));
    }
    void FadeOutReport() {
        isReportShown = false;
        runeReport.gameObject.SetActive(false);
        iTween.MoveTo(materialSelectionMainDialog, iTween.Hash(new object[]
         {
            "position", Vector3.zero,
            "easetype", "easeInOutCubic",
            "islocal", true,
            "time", fadeInDuration
         }));
        iTween.ScaleTo(blackBG.gameObject, iTween.Hash(new object[]
        {
            "scale", new Vector3(blackBG.localScale.x, panelMaskInitialYScale, 1f),
            "easetype", "easeInOutCubic",
            "time", fadeInDuration
        }));
        float initialPanelHeight = panelBound.dimensions.y;
        iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
         {
             "from", initialPanelHeight,
             "to", panelInitialHeight,
             "time", fadeInDuration,
             "easetype", "easeInOutCubic",
             "onupdate", (Action<object>)(newVal =>
             {
                 panelBound.dimensions = new Vector2(panelBound.dimensions.x, (float)newVal);
             }),
             "oncomplete", (Action<object>)(newVal =>
             {
                 runeSoul.SetSprite("equipmentArrow");
                 colorArrow.gameObject.SetActive(false);
                 buttonReport.gameObject.SetActive(true);
             })
         }));
    }
    /// <summary>
    /// A new icon prefab is loaded under resultEquipmentContainer each time this runs, and
    /// container and icon scales are reset to one. The preview id is wrapped in a new Rune for
    /// display.
    /// </summary>
    void SetupRuneEquipmentReport(int equipmentId) {
        runeReport.gameObject.SetActive(true);
        resultEquipment_Icon = new GridViewDataCardIcon();
        resultEquipment_Icon = ResourcesManager.PrefabLoader.Load<GridViewDataCardIcon>(ResourcesManager.PrefabLoader.ID.GridViewDataCardIcon_Prefab);
        resultEquipment_Icon.transform.parent = resultEquipmentContainer;
        resultEquipmentContainer.localScale = Vector3.one;
        DataCardIcon dataCardIcon = new DataCardIcon(new Rune(equipmentId), DataCardIcon.Type.INVENTORY_RUNES);
        resultEquipment_Icon.Init(dataCardIcon);
        resultEquipment_Icon.transform.localPosition = Vector3.zero;
        resultEquipment_Icon.transform.localScale = Vector3.one;
    }
    #endregion

    #region
    /// <summary>
    /// Public entry from the Confirm button. The dialog opens only for a valid selection.
    /// </summary>
    public void OnPlayerConfirmFusion() {
        if (!preFusionValidation()) { return; }
        DisplayConfirmProceedFusionDialog();
    }

    /// <summary>
    /// Valid means exactly two material slots matched inventory runes and the monster icon holds a
    /// card.
    /// </summary>
    bool preFusionValidation() {
        return _setMaterialCount == 2 && materialMonsterSlot_Icon.cardIcon != null;
    }

    /// <summary>
    /// OK hides and blocks the panel, then asks the server to merge. On success, the shared
    /// selection is cleared and either the fusion animation runs or the result popup opens
    /// directly, depending on config. On failure, the panel is restored with its orbit objects
    /// kept, because the material ids are cleared only on success.
    /// </summary>
    void DisplayConfirmProceedFusionDialog() {
        DialogBuilder dialogBuilder = new DialogBuilder();
        dialogBuilder.SetTitle(Locale.t("DIALOG_438"), 0, 0);
        dialogBuilder.AddButton(Locale.t("LABEL_OK"), delegate {
            FadeOutMaterialSelectionPanel();
            BlockPanel_MaterialSelection();
            int[] runeArray = new int[] {
                Game.runtimeData.idForRuneFurnaceMaterials[0],
                Game.runtimeData.idForRuneFurnaceMaterials[1]
            };
            int targetId = materialMonsterSlot_Icon.cardIcon.cardId;
            Game.MergeCraftWeapon(targetId, runeArray, delegate (int outputCraftId) {
                _targetId = outputCraftId;
                DialogBuilder.Hide();
                Game.runtimeData.runeFuranceMaterialType = RunesFurnaceViewMaterialType.UNDEFINED;
                Game.runtimeData.idForRuneFurnaceMaterials.Clear();
                if (Game.Config.shouldShowRuneCombineAnimation) {
                    StartRuneFusionAnimation();
                } else {
                    OnLightOverlayComplete();
                }
            }, delegate {
                BlockPanel_MaterialSelection(false);
                SetMaterialSlotIconsForMaterialSelection();
                _SetIconsAndTextures(false);
                FadeInMaterialSelectionPanel();
                Watchdog.Log("Merge Failed");
            });
        }, false, true, 500, false);
        dialogBuilder.AddButton(Locale.t("LABEL_CANCEL"), delegate {
            DialogBuilder.Hide();
        }, false, true, 500, false);
        dialogBuilder.ShowWithOverlay();
    }

    /// <summary>
    /// Blocking always blocks Confirm and strips tap events from each material slot icon, including
    /// its rune and essence sub-icons. Unblocking leaves Confirm blocked unless the selection is
    /// valid, and reattaches every slot's tap handlers.
    /// </summary>
    void BlockPanel_MaterialSelection(bool isBlock = true) {
        Debug.Log("MaterialPanel isBlock: " + isBlock);
        buttonConfirm.IsBlocked = isBlock || !preFusionValidation();
        if (isBlock) {
            for (int i = 0; i < materialSlots_Icon.Length; i++) {
                if (materialSlots_Icon[i] != null) {
                    materialSlots_Icon[i].CleanEvents();
                    if (materialSlots_Icon[i].runeIcon != null) {
                        materialSlots_Icon[i].runeIcon.CleanEvents();
                    }
                    if (materialSlots_Icon[i].essenceIcon != null) {
                        materialSlots_Icon[i].essenceIcon.CleanEvents();
                    }
                }
            }
        } else {
            SetMaterialSlotIconsForMaterialSelection();
        }
    }

    /// <summary>
    /// First step of the fusion chain: MaterialAcceleration then MaterialTextureSlotRise, then
    /// MaterialTextureSlotRiseComplete with the beam and WaitSplitAnimation, then AfterSplitRune
    /// and finally OnLightOverlayComplete.
    /// </summary>
    void StartRuneFusionAnimation() {
        MaterialAcceleration();
        AudioController.sfx.Play(TOS.SfxId.MONSTER_EVOLVE_05);
    }

    /// <summary>
    /// Tweens the orbit revolution value over materialRiseDuration and hands off to
    /// MaterialTextureSlotRise on completion. String callbacks resolve on this GameObject because
    /// the tween runs on it.
    /// </summary>
    void MaterialAcceleration() {
        iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
        {
            "from",
            materialOrbitRevolution,
            "to",
            materialOrbitAcceleratedRevolution,
            "time",
            materialRiseDuration,
            "onupdate",
            "UpdateMaterialAcceleration",
            "oncomplete",
            "MaterialTextureSlotRise"
        }));
    }

    /// <summary>
    /// Applies the tweened revolution to the rune objects only when the shared material type is
    /// RUNE.
    /// </summary>
    private void UpdateMaterialAcceleration(int revolution) {
        switch (Game.runtimeData.runeFuranceMaterialType) {
            case RunesFurnaceViewMaterialType.RUNE:
                for (int i = 0; i < dictOfMaterialRuneCardViewObject.Count; i++) {
                    dictOfMaterialRuneCardViewObject[i].SetRevolution(revolution);
                }
                break;
        }
    }

    /// <summary>
    /// Starts four parallel tweens. The container moves to the fusion position over
    /// materialRiseDuration, the orbit radius shrinks over the same time, and the bottom glow alpha
    /// rises from 0 to 0.22. The fourth tween's completion starts the merge shrink after two thirds
    /// of the rise, about 1.33 seconds with the default of 2.
    /// </summary>
    void MaterialTextureSlotRise() {
        iTween.MoveTo(materialTextureSlotContainer, iTween.Hash(new object[]
        {
            "position", materialTextureSlotContainerFusionPosition,
            "islocal", true,
            "easetype", "linear",
            "time", materialRiseDuration,
            "oncompletetarget", this.gameObject,
            "oncomplete", "MaterialTextureSlotRiseComplete"
        }));
        iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
        {
            "from",
            materialOrbitRadius,
            "to",
            materialOrbitRadiusAfterRise,
            "time",
            materialRiseDuration,
            "onupdate",
            "UpdateOrbitialRadius"
        }));
        iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
        {
            "from",
            0,
            "to",
            0.22f,
            "time",
            materialRiseDuration,
            "onupdate",
            "UpdateBottomGlow"
        }));
        iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
        {
            "from",
            1f,
            "to",
            0f,
            "time",
            materialRiseDuration * (2f / 3f),
            "onupdate",
            (Action<object>)(newVal => {
            }),
            "oncomplete",
            (Action<object>)(newVal => {
                // MergeRune is called for every material slot, so each slot index needs a rune
                // object in the dictionary when the type is RUNE.
                for (int i = 0; i < materialSlots_Icon.Length; i++) {
                    toNewRuneEffect_GO.SetActive(true);
                    MergeRune(i);
                }
            })
        }));
    }

    /// <summary>
    /// Which dictionary receives the radius depends on targetProduct, not on the material type.
    /// </summary>
    void UpdateOrbitialRadius(int value) {
        _orbitialRadius = value;
        switch (targetProduct) {
            case RunesFurnaceViewTargetProduct.RUNE_BASE:
                for (int i = 0; i < dictOfMaterialRuneCardViewObject.Count; i++) {
                    dictOfMaterialRuneCardViewObject[i].SetOrbitalRadius(value);
                }
                break;
            case RunesFurnaceViewTargetProduct.RUNE_ESSENCE_RARE_1:
            case RunesFurnaceViewTargetProduct.RUNE_ESSENCE_RARE_2:
            case RunesFurnaceViewTargetProduct.RUNE_ESSENCE_RARE_3:
                for (int i = 0; i < dictOfMaterialRuneEssenceCardViewObject.Count; i++) {
                    dictOfMaterialRuneEssenceCardViewObject[i].SetOrbitalRadius(value);
                }
                break;
        }
    }

    /// <summary>
    /// Writes the alpha to the shared materials, so the ResetStage reset of the same materials is
    /// needed before the next run.
    /// </summary>
    void UpdateBottomGlow(float v) {
        bottomLight_R.sharedMaterial.color = new Color(1f, 1f, 1f, v);
        bottomLightBack_R.sharedMaterial.color = new Color(1f, 1f, 1f, v);
    }

    /// <summary>
    /// Grows the light beam over splitAnimationDuration. The light overlay is scheduled halfway
    /// through, 1 second with the default of 2.
    /// </summary>
    void MaterialTextureSlotRiseComplete() {
        iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
        {
            "from",
            0,
            "to",
            1,
            "time",
            splitAnimationDuration,
            "onupdate",
            "UpdateLightBeam"
        }));
        StartCoroutine(WaitSplitAnimation(splitAnimationDuration / 2f));
    }

    /// <summary>
    /// Shrinks one slot's rune object from its current furnace scale toward 0.3, only for the RUNE
    /// material type.
    /// </summary>
    void MergeRune(int slot) {
        RunesFurnaceViewMaterialType materialType = Game.runtimeData.runeFuranceMaterialType;
        switch (materialType) {
            case RunesFurnaceViewMaterialType.RUNE:
                _ScaleAnimationForRune(dictOfMaterialRuneCardViewObject[slot], dictOfMaterialRuneCardViewObject[slot].furnaceAnimationScale, 0.3f, scaleDuration);
                break;
        }
    }

    /// <summary>
    /// Each tweened value goes through curveScale before it is applied, so the curve shapes the
    /// visible scale. The object is deactivated when the tween ends.
    /// </summary>
    void _ScaleAnimationForRune(CardView_RuneObject runeObj, float from, float to, float duration) {
        iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
        {
            "from", from,
            "to", to,
            "time", duration,
            "easetype", easeType,
            "onupdate", (Action<object>)(newVal => {
                runeObj.furnaceAnimationScale = curveScale.Evaluate((float)newVal);
            }),
            "oncomplete", (Action<object>)(newVal => {
                runeObj.gameObject.SetActive(false);
            })
        }));
    }

    void SplitRune(int slot) {
        RunesFurnaceViewMaterialType materialType = Game.runtimeData.runeFuranceMaterialType;
        Runes_Furnace_MeltDowner runes_Furnace_MeltDowner;
        switch (materialType) {
            case RunesFurnaceViewMaterialType.RUNE:
                runes_Furnace_MeltDowner = dictOfMaterialRuneCardViewObject[slot].gameObject.GetComponent<Runes_Furnace_MeltDowner>();
                runes_Furnace_MeltDowner.meshToMeltDowner_GO = dictOfMaterialRuneCardViewObject[slot].texture_GO;
                break;
            default:
                return;
        }
        runes_Furnace_MeltDowner.initSplitEffect();
        runes_Furnace_MeltDowner.Split(splitAnimationDuration);
    }

    IEnumerator WaitSplitAnimation(float animationDuration) {
        yield return new WaitForSeconds(animationDuration);
        AfterSplitRune();
        yield return null;
    }

    /// <summary>
    /// Scales the beam from nothing to 15 by 1920 as c runs from 0 to 1. For example, c = 0.5 gives
    /// 7.5 by 960.
    /// </summary>
    void UpdateLightBeam(float c) {
        lightBeam_GO.transform.localScale = new Vector3(c * 15f, c * 1920f, 1f);
    }

    /// <summary>
    /// Brightens the overlay from black to white over 0.4 seconds, then shows the result.
    /// </summary>
    void AfterSplitRune() {
        iTween.ValueTo(base.gameObject, iTween.Hash(new object[]
        {
            "from",
            0,
            "to",
            1,
            "time",
            0.4f,
            "onupdate",
            "UpdateLightOverlayColor",
            "oncomplete",
            "OnLightOverlayComplete"
        }));
    }

    void UpdateLightOverlayColor(float c) {
        lightOverlay_R.material.color = new Color(c, c, c, 1f);
    }

    /// <summary>
    /// Looks up the merged rune by the id the server returned and pops up its card. The third
    /// callback clears the selection and reloads this furnace view.
    /// </summary>
    void OnLightOverlayComplete() {
        Rune commonRune = Game.runtimeData.user.runesInventory.GetRune(_targetId);
        CardViewController_Rune.PopUp(commonRune, popUpCard_GO, () => { }, () => { }, () => {
            ResetMaterial();
            ViewController.SwitchView(ViewIndex.RUNES_EQUIPMENT_FURNACE);
        }, null);
    }

    #endregion

    #region Texture/Assets Management
    /// <summary>
    /// liquidableAssets is inherited state. The same set passed here is unloaded in _UnloadAssets,
    /// with true as the second argument.
    /// </summary>
    void _CheckAssets() {
        ResourcesManager.TextureLoader.LoadUIMaterialsTextures(liquidableAssets);
    }
    void _UnloadAssets() {
        ResourcesManager.TextureLoader.UnloadUIMaterialsTextures(liquidableAssets, true);
    }
    #endregion
}
