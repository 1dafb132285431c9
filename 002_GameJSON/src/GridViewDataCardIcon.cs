/*
 * Displays one grid cell's worth of data (a card, stackable ingredient, rune, rune essence,
 * merchandise, stage purchase, menu placeholder or emoji) by taking a DataCardIcon in Init, hiding
 * every decoration, then switching on its type to show one child icon under container_GO and hide
 * the others it touches. Child icons are created lazily on first use and reused by later Init
 * calls, so a recycled cell keeps them. Decorations such as favourite badges, new markers, bonus
 * icons, bottom and middle text live in the serialized AddOn bundle. The _card, _rune and
 * _runeEssence fields record what was last set up, and the text, race and skill setters read them,
 * so those setters belong after Init. Ingredient cells also wire plus, minus and cover buttons
 * that edit a list of selected slot indices and refresh a count label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TOS;

/// <summary>
/// Members used here but not declared here, such as data, onTap, onLongTap, collider and enable,
/// come from the GridOption base or from Unity's Component.
/// </summary>
public class GridViewDataCardIcon : GridOption
{
    [System.Serializable]
    public class AddOn
    {
        /// <summary>
        /// A single sprite shows the bookmark, the sticky or the combined badge. The setups pick
        /// one of the three sprite names below from a 1/10/11 sum.
        /// </summary>
        public tk2dSprite myFav;
        public string BookmarkSpriteName;
        public string StickySpriteName;
        public string BookmarkStickyCombinedSpriteName;

        public GameObject selected_GO;
        public tk2dSprite selected_Sprite;
        public tk2dSprite selectedAura_Sprite;

        public TextContent topText_TC;
        public TextContent midText_TC;
        public TextContent BotText_TC;
        /// <summary>
        /// Optional multi-part version of the bottom text. Every use in this class is null-checked.
        /// </summary>
        public TextContent BotTextForMask_TC;

        public tk2dSprite textBackground_Sprite;
        public tk2dSprite race_Sprite;
        public tk2dSprite element_Sprite;
        /// <summary>
        /// Indexed in parallel with a rune's feverSkills array. Rune essences use only slot 0.
        /// </summary>
        public tk2dSprite[] feverskill_Sprite;

        // Card uniqueness background
        public GameObject cardBackground;
        /// <summary>
        /// Filled in Awake from cardBackground. Init disables it, and only whitelisted views turn
        /// it back on with a material.
        /// </summary>
        public Renderer cardBackground_Renderer;
        // Card uniqueness overlay
        public GameObject overlayShinning;
        public Renderer overlayShinning_Renderer;

        public GameObject extractableSoul_GO;
        public GameObject flashEffect;
        public tk2dSprite refineLevel_Sprite;
        public tk2dSprite storyBook_Sprite;

        public GameObject upgradeBonus_GO;
        public GameObject new_GO;

        public GameObject expUp_GO;
        public tk2dSprite expUp_Sprite;
        public GameObject soulUp_GO;
        public tk2dSprite soulUp_Sprite;

        /// <summary>
        /// Parent transform for the LessHpCanUse effect instance that SetSameSkillVisualEffect
        /// creates.
        /// </summary>
        public Transform cardIsSameSkillEffect_T = null;
        public tk2dSprite additionalIcon_Sprite;

        public GameObject buffBonus_GO;

        public TextContent ingredientCount_TC;
        public GameObject ingredientCountBackground;
        public Button ingredientPlus_Button;
        public Button ingredientMinus_Button;
        public Button ingredientCover_button;
        /// <summary>
        /// Positions in Game.runtimeData.selectionGridView.selectedIds that hold this cell's
        /// ingredient. Its Count is the quantity shown in the count label.
        /// </summary>
        public List<int> ingredientIndices;

		public tk2dSprite arenaBuff_Sprite;
		public TextContent arenaBuff_TC;

		public tk2dSprite chain;

        /// <summary>
        /// Null-safe count of selected slots: 0 when the list has never been created, otherwise its
        /// element count.
        /// </summary>
        public int IngredientSelectedQuantity
        {
            get
            {
                if (ingredientIndices == null)
                {
                    return 0;
                }
                else
                {
                    return ingredientIndices.Count;
                }
            }
        }


    }

    /// <summary>
    /// Chooses which card statistic SetBotText and SetBotTextForMask render. MONSTER_ID and
    /// STAGE_PURCHASE have no case in either switch, so with them the text part stays empty.
    /// </summary>
    public enum BotTextType
    {
        LEVEL,
        HP,
        ATTACK,
        RECOVER,
        SELL_COIN,
        MERGE_EXP,
        EXTRACTABLE_SOUL,
        MONSTER_ID,
        SIZE,
        RARITY,
        TOKEN_EXCHANGE,
        STAGE_PURCHASE,
        SKILL_LV
    }

    /// <summary>
    /// Chooses the middle label SetMidText writes: a skill cooldown, or one of two red requirement
    /// messages.
    /// </summary>
    public enum MidTextType
    {
        CD,
        REQUIREMENT_FAIL_LEVEL,
        REQUIREMENT_FAIL_SKILLLEVEL
    }

    #region Variables
    /// <summary>
    /// Created on the first SetSameSkillVisualEffect call, then only toggled active or inactive by
    /// later calls.
    /// </summary>
    private LessHpCanUseControl _lessHPCanUseEffect = null;

    public AddOn addOn;

    /// <summary>
    /// Set in Init by casting data. Its collectionData supplies the sprite collection for every
    /// SetSprite call in this class, so Init has to run before any setup or text method.
    /// </summary>
    private DataCardIcon _dci;
    /// <summary>
    /// Init assigns one of these two collections to the DataCardIcon, depending on
    /// Game.tutorialMode.
    /// </summary>
    public tk2dSpriteCollectionData tutorialCollectionData;
    public tk2dSpriteCollectionData normalCollectionData;

    /// <summary>
    /// Returns _countDisplay unchanged, so the result is null when no badge has been assigned.
    /// </summary>
    public Badge CountDisplay
    {
        get
        {
            if (_countDisplay == null)
            {
                return null;
            }
            else
            {
                return _countDisplay;
            }
        }
    }

    public CardIcon cardIcon
    {
        get
        {
            if (_cardIcon == null)
            {
                return null;
            }
            else
            {
                return _cardIcon;
            }
        }
    }

    public RuneIcon runeIcon
    {
        get
        {
            if (_runeIcon == null)
            {
                return null;
            }
            else
            {
                return _runeIcon;
            }
        }
    }

    public EssenceIcon essenceIcon
    {
        get
        {
            if (_essenceIcon == null)
            {
                return null;
            }
            else
            {
                return _essenceIcon;
            }
        }
    }

    public Button merchantIcon
    {
        get
        {
            if (_merchantIcon == null)
            {
                return null;
            }
            else
            {
                return _merchantIcon;
            }
        }
    }

    /// <summary>
    /// Child icons are instantiated under container_GO by the _Setup methods only when the field is
    /// still null. After that they are re-initialised in place, and the setups show one of them by
    /// toggling the others' GameObjects.
    /// </summary>
    public CardIcon _cardIcon;
    MenuIcon _menuIcon;
    IMIcon _imIcon;
    public RuneIcon _runeIcon;
    public EssenceIcon _essenceIcon;
    /// <summary>
    /// Typed as MenuIcon, but the merchantIcon property exposes it as a Button. Only the simple
    /// merchandise kinds in _SetupMerchantIcon create it.
    /// </summary>
    public MenuIcon _merchantIcon;

    public GameObject container_GO;
    public GameObject rareEffect_GO;

    /// <summary>
    /// Badge showing the new-item count for stackable ingredients. Card, rune, essence and menu
    /// setups hide it.
    /// </summary>
    public Badge _countDisplay;

    /// <summary>
    /// Records which kind of data the cell last showed. ShowRace, ShowSkillIcon, SetBotText and
    /// SetMidText branch on or dereference these. Init clears only _card and _rune.
    /// </summary>
    private Card _card;
    private Rune _rune;
    private RuneEssence _runeEssence;
    private Merchandise _merchandise;
    public Ingredient ingredient;
    #endregion Variables

    #region Ingredient
    /// <summary>
    /// Kept from SetUpIngredientSelectionButtons so OnIngredienSelected can run it later.
    /// </summary>
    System.Action _onIngredientSelected;
    /// <summary>
    /// Repeat flags for the long-tap coroutines. A long tap only starts a coroutine when both flags
    /// are false, so at most one repeat loop runs at a time. A finger-up on either button or a
    /// cover tap clears both flags.
    /// </summary>
    bool _ingredientPlusLongTapping = false;
    bool _ingredientMinusLongTapping = false;

    /// <summary>
    /// Tints the refine, story book, text background and bottom text white with the given alpha,
    /// e.g. 0.5 for half-faded. Of the child icons, only the card and menu icons get the alpha
    /// forwarded.
    /// </summary>
    public void SetAlphaToAllComponents(float alpha)
	{
		addOn.refineLevel_Sprite.color = new Color(1, 1, 1, alpha);
		addOn.storyBook_Sprite.color = new Color(1, 1, 1, alpha);
        addOn.textBackground_Sprite.color = new Color(1, 1, 1, alpha);
        addOn.BotText_TC.textmesh.color = new Color(1, 1, 1, alpha);

        if (addOn.BotTextForMask_TC != null)
        {
            addOn.BotTextForMask_TC.textmesh.color = new Color(1, 1, 1, alpha);
        }

        if (cardIcon != null)
        {
            cardIcon.SetAlphaToAllComponents(alpha);
        }

        if (_menuIcon != null)
        {
            _menuIcon.SetAlphaToAllComponents(alpha);
        }
    }

	/// <summary>
	/// Every callback parameter may be null, because each one is checked before it is invoked. The
	/// index list is created here when missing, so the callbacks and UpdateIngredientCount can
	/// count on it existing. CleanEvents runs on each button before its handlers are attached.
	/// </summary>
	public void SetUpIngredientSelectionButtons(System.Action OnSelected, System.Action OnCoverTap, System.Action OnPlusTap, System.Action OnMinusTap)
    {
        _onIngredientSelected = OnSelected;

        if (addOn.ingredientIndices == null)
        {
            addOn.ingredientIndices = new List<int>();
        }

        addOn.ingredientCover_button.CleanEvents();
        // The cover tap closes the selection. It stops any repeat first so a running coroutine
        // exits its loop, calls OnCoverTap, hides the buttons and then recomputes the label and
        // background from the final list.
        addOn.ingredientCover_button.onTap +=    ()=>
                                {
                                    _ingredientPlusLongTapping = false;
                                    _ingredientMinusLongTapping = false;
                                    if (OnCoverTap != null)
                                    {
                                        OnCoverTap();
                                    }
                                    HideIngredientButtons();
                                    UpdateIngredientCount();
                                };

        addOn.ingredientPlus_Button.CleanEvents();
        // One plus step: the caller's OnPlusTap edits the selection, then the label is refreshed
        // from ingredientIndices.
        addOn.ingredientPlus_Button.onTap +=     ()=>
                                {
                                    if (OnPlusTap != null)
                                    {
                                        OnPlusTap();
                                    }
                                    UpdateIngredientCount();
                                };
        // A long press starts a 0.1-second repeat of the plus action unless a plus or minus repeat
        // is already running.
        addOn.ingredientPlus_Button.onLongTap += ()=>
                                { 
                                    if(!_ingredientMinusLongTapping && !_ingredientPlusLongTapping)
                                    {
                                        _ingredientPlusLongTapping = true;
                                        StartCoroutine(LongTapPlus());
                                    }
                                };
        // Releasing the finger ends either repeat, because each coroutine loops only while its own
        // flag is true.
        addOn.ingredientPlus_Button.onFingerUp +=    (Vector2 v2) => {
                                    _ingredientPlusLongTapping = false;
                                    _ingredientMinusLongTapping = false;
                                };

        addOn.ingredientMinus_Button.CleanEvents();
        addOn.ingredientMinus_Button.onTap +=    ()=>
                                {
                                    if (OnMinusTap != null)
                                    {
                                        OnMinusTap();
                                    }
                                    UpdateIngredientCount();
                                };
        // Mirrors the plus long-tap. It is refused while any repeat is running, so plus and minus
        // cannot repeat together.
        addOn.ingredientMinus_Button.onLongTap +=()=> {
                                    if(!_ingredientMinusLongTapping && !_ingredientPlusLongTapping)
                                    {
                                        _ingredientMinusLongTapping = true;
                                        StartCoroutine(LongTapMinus());
                                    }
                                }; 
        addOn.ingredientMinus_Button.onFingerUp += (Vector2 v2) => {
                                    _ingredientPlusLongTapping = false;
                                    _ingredientMinusLongTapping = false;
                                };
    }

    /// <summary>
    /// Each pass waits 0.1 s, invokes the plus button's whole onTap delegate (OnPlusTap plus the
    /// refresh), and refreshes again. Holding for about 1 s gives about 10 extra steps. The flag is
    /// tested before each wait, so a release during a wait still lets that pass's step fire.
    /// </summary>
    IEnumerator LongTapPlus()
    {
        while(_ingredientPlusLongTapping)
        {
            yield return new WaitForSeconds(0.1f);
            if(addOn.ingredientPlus_Button.onTap != null)
            {
                addOn.ingredientPlus_Button.onTap();
            }
            UpdateIngredientCount();
        }
        
    }

    /// <summary>
    /// Same timing as LongTapPlus, but it fires the minus button's onTap delegate.
    /// </summary>
    IEnumerator LongTapMinus()
    {
        while(_ingredientMinusLongTapping)
        {
            yield return new WaitForSeconds(0.1f);
            if(addOn.ingredientMinus_Button.onTap != null)
            {
                addOn.ingredientMinus_Button.onTap();
            }
            UpdateIngredientCount();
        }
    }



    /// <summary>
    /// Runs the stored selection callback first, so the list it changes is what the count label
    /// shows once the buttons appear.
    /// </summary>
    public void OnIngredienSelected()
    {
        if (_onIngredientSelected != null)
        {
            _onIngredientSelected();
        }
        ShowIngredientButtons();
        UpdateIngredientCount();
    }

    /// <summary>
    /// Makes the cover, plus and minus buttons and the count background visible together.
    /// </summary>
    public void ShowIngredientButtons()
    {
        addOn.ingredientCover_button.gameObject.SetActive(true);
        addOn.ingredientPlus_Button.gameObject.SetActive(true);
        addOn.ingredientMinus_Button.gameObject.SetActive(true);
        addOn.ingredientCountBackground.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the three buttons and sets the count background from the quantity: active when it is
    /// 0, inactive when 1 or more. The cover-tap handler then calls UpdateIngredientCount, which
    /// decides the final background state from the cover's visibility and the count.
    /// </summary>
    public void HideIngredientButtons()
    {
        addOn.ingredientCover_button.gameObject.SetActive(false);
        addOn.ingredientPlus_Button.gameObject.SetActive(false);
        addOn.ingredientMinus_Button.gameObject.SetActive(false);

        if (addOn.IngredientSelectedQuantity <= 0)
        {
            addOn.ingredientCountBackground.gameObject.SetActive(true);
        }
        else
        {
            addOn.ingredientCountBackground.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Writes the count, or "0" when the list is null. The background stays visible while the cover
    /// is active or at least one slot is selected. For example, cover hidden and 2 selected gives
    /// label "2" with the background shown; cover hidden and 0 selected hides it.
    /// </summary>
    public void UpdateIngredientCount()
    {
        addOn.ingredientCount_TC.Text = addOn.ingredientIndices == null ? "0" : addOn.ingredientIndices.Count.ToString();
        addOn.ingredientCountBackground.gameObject.SetActive(addOn.ingredientCover_button.gameObject.activeSelf || (addOn.ingredientIndices != null && addOn.ingredientIndices.Count > 0)); // show background always if ingredient count is more than 0

        // Need to be above the Ingredient Cover Button
        if(addOn.ingredientCover_button.gameObject.activeSelf)
        {
            addOn.ingredientCountBackground.gameObject.transform.localPosition = new Vector3(addOn.ingredientCountBackground.gameObject.transform.localPosition.x,
                                                                                     addOn.ingredientCountBackground.gameObject.transform.localPosition.y,
                                                                                    -1400); // Pseudo random but large enough number to be above everything
        }
        else
        {
            // With the cover hidden, the count background returns to its normal depth of -30.
            addOn.ingredientCountBackground.gameObject.transform.localPosition = new Vector3(addOn.ingredientCountBackground.gameObject.transform.localPosition.x,
                                                                                     addOn.ingredientCountBackground.gameObject.transform.localPosition.y,
                                                                                     -30);
        }
    }
    #endregion

    /// <summary>
    /// Views where the new marker and the rarity background and overlay materials are shown. The
    /// setups check it against ViewController.currentViewIndex when they run, so a cell only
    /// reflects a view change after it is set up again.
    /// </summary>
    ViewIndex[] _viewsWhiteList =
    {
        ViewIndex.INVENTORY_TAB_LIST,
        ViewIndex.INVENTORY_SELL,
        ViewIndex.INVENTORY_UPGRADE_SELECTION_MULTI_VIEW,
        ViewIndex.INVENTORY_UPGRADE_SELECTION_SINGLE_VIEW,
        ViewIndex.TEAM_SELECTION_MULTI,
        ViewIndex.TEAM_SELECTION_SINGLE,
        ViewIndex.INVENTORY_HELPERSELECTION,
        ViewIndex.PREFERENCES_GALLERY,
        ViewIndex.RUNES_TAB_LIST,
        ViewIndex.RUNES_HELPERSELECTION,
        ViewIndex.RUNES_SELECTION_MULTI,
        ViewIndex.RUNES_SELECTION_SINGLE,
        ViewIndex.RUNES_SELL,
        ViewIndex.RUNES_ESSENCE_TAB_LIST,
        ViewIndex.RUNES_ESSENCE_UPGRADE_SELECTION_MULTI_VIEW,
        ViewIndex.RUNES_ESSENCE_SELL,
        ViewIndex.COOPPLAY_LOBBY,
        ViewIndex.COOPPLAY_TEAM_SELECTION_SINGLE,
        ViewIndex.COOPPLAY_TEAM_SELECTION_MULTI,

        ViewIndex.INVENTORY_TAB_INGREDIENT_LIST,
        ViewIndex.INVENTORY_UPGRADE_SELECTION_MULTI_INGREDIENT_VIEW,
        ViewIndex.INVENTORY_UPGRADE_SELECTION_SINGLE_INGREDIENT_VIEW,
        ViewIndex.INVENTORY_SELL_INGREDIENT,
        ViewIndex.INVENTORY_UPGRADE_INGREDIENT

    };

    /// <summary>
    /// Caches both renderers before any Init, which disables them and may later assign materials.
    /// </summary>
    private void Awake()
    {
        addOn.cardBackground_Renderer = addOn.cardBackground.GetComponent<Renderer>();
        addOn.overlayShinning_Renderer = addOn.overlayShinning.GetComponent<Renderer>();
    }

    /// <summary>
    /// Returns a recycled cell to defaults: tap handlers cleared, mid text restored to its default
    /// yellow label, bottom text white with no shared material, chain and buff effects off, every
    /// child icon hidden, selection enabled, and no transparency or dimming.
    /// </summary>
    public void Reset()
    {
        if (PresetAnimation.heartBeatText_M != null)
        {
            addOn.midText_TC.SetSharedMaterial(PresetAnimation.heartBeatText_M);
        }
        onTap = null;
        onLongTap = null;

        addOn.midText_TC.SetColorText(Locale.t("LABEL_83"), new Color(1.0f, 1.0f, 0.0f, 1.0f));

        // BotText
        addOn.BotText_TC.removeSharedMaterial();
        addOn.BotText_TC.color = Color.white;
        addOn.BotText_TC.textmesh.color = Color.white;
        addOn.BotText_TC.Commit();

        if (addOn.BotTextForMask_TC != null)
        {
            addOn.BotTextForMask_TC.removeSharedMaterial();
        }

        // Both optional effects are null-checked here, because Reset may run on a cell whose AddOn
        // lacks them.
        if (addOn.chain != null)
        {
            SetChainEffect(false);
        }
        if (addOn.buffBonus_GO != null)
        {
            addOn.buffBonus_GO.SetActive(false);
        }
        
        
        if (_runeIcon != null)
        {
            _runeIcon.gameObject.SetActive(false);
        }

        if (_essenceIcon != null)
        {
            _essenceIcon.gameObject.SetActive(false);
        }

        if (_imIcon != null)
        {
            _imIcon.gameObject.SetActive(false);
        }

        if (_cardIcon != null)
        {
            _cardIcon.gameObject.SetActive(false);
        }

        if (_menuIcon != null)
        {
            _menuIcon.gameObject.SetActive(false);
        }

        canSelect = true;
        // Transparent(false) and Dim(false) also reactivate rareEffect_GO when a card icon exists.
        Transparent(false);
        Dim(false);
        Show();
    }

    /// <summary>
    /// Gives the middle text the heartbeat material and removes any shared material from both
    /// bottom texts.
    /// </summary>
    public override void Setup()
    {
        addOn.midText_TC.SetSharedMaterial(PresetAnimation.heartBeatText_M);
        addOn.BotText_TC.removeSharedMaterial();

        if (addOn.BotTextForMask_TC != null)
        {
            addOn.BotTextForMask_TC.removeSharedMaterial();
        }
    }

    // Close the information in card.
    public void CloseInformation()
    {
        // Disables only the background's renderer, so its GameObject stays active and a later
        // renderer enable shows it again.
        addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = false;
        addOn.flashEffect.SetActive(false);
        addOn.BotText_TC.gameObject.SetActive(false);
        if (addOn.BotTextForMask_TC != null)
        {
            addOn.BotTextForMask_TC.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reset sets this back to true. Nothing else in this class reads or writes it.
    /// </summary>
    public bool canSelect = true;

    /// <summary>
    /// The order matters: data and collection are chosen first, then every overlay is hidden, then
    /// the per-type setup turns on only what applies, and last the caller's initAction can adjust
    /// the finished cell.
    /// </summary>
    public override void Init(object data)
    {
        // Clearing these lets the ShowRace and ShowSkillIcon calls below see no previous card or
        // rune until a setup assigns one.
        _card = null;
        _rune = null;

        this.data = data;
        Show();

        // An explicit cast, so data that is not a DataCardIcon throws InvalidCastException here.
        _dci = (DataCardIcon)data;

        // Must come before any SetSprite call, since every sprite lookup reads
        // _dci.collectionData.
        if (Game.tutorialMode)
        {
            _dci.collectionData = tutorialCollectionData;
        }
        else
        {
            _dci.collectionData = normalCollectionData;
        }

        // Turned on by default. Dim(true) and Transparent(true) turn it off again when a card icon
        // exists.
        rareEffect_GO.SetActive(true);

        addOn.ingredientCount_TC.Text = string.Empty;
        addOn.ingredientCountBackground.gameObject.SetActive(false);

        addOn.cardBackground_Renderer.enabled = false;
        addOn.overlayShinning_Renderer.enabled = false;

        addOn.myFav.gameObject.SetActive(false);
        addOn.selected_GO.SetActive(false);

        addOn.topText_TC.gameObject.SetActive(false);
        addOn.midText_TC.gameObject.SetActive(false);
        addOn.BotText_TC.gameObject.SetActive(false);

        if (addOn.BotTextForMask_TC != null)
        {
            addOn.BotTextForMask_TC.gameObject.SetActive(false);
        }

        addOn.upgradeBonus_GO.SetActive(false);
        addOn.extractableSoul_GO.SetActive(false);
        addOn.refineLevel_Sprite.gameObject.SetActive(false);
        addOn.storyBook_Sprite.gameObject.SetActive(false);

        PresetAnimation.TextToggle.Stop(addOn.BotText_TC);
        if (addOn.BotTextForMask_TC != null)
        {
            PresetAnimation.TextToggle.Stop(addOn.BotTextForMask_TC);
        }

        addOn.flashEffect.SetActive(false);

        addOn.additionalIcon_Sprite.gameObject.SetActive(false);
        // Both effects are cleared on every Init, so a recycled cell never keeps the previous
        // row's arena buff or chain.
        SetArenaBuffEffect(false, ArenaManager.ArenaBuffType.NONE);
		SetChainEffect(false);

		addOn.buffBonus_GO.SetActive(false);
        // With _card and _rune just cleared, these calls disable the race and fever-skill
        // renderers.
        ShowRace(false);
        ShowSkillIcon(false);


        // The GameObject is kept active, and each case below decides only whether its renderer
        // draws.
        addOn.textBackground_Sprite.gameObject.SetActive(true);
        switch (_dci.type)
        {
            case DataCardIcon.Type.INGREDIENT:
                _SetupIngredient(_dci.ingredient);
                addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = true;
                break;
            case DataCardIcon.Type.NONE:
                _SetupMenuIcon(MenuIcon.IconType.INVENTORY_NONE);
                addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = false;
                break;
            case DataCardIcon.Type.INVENTORY_CARD:
            case DataCardIcon.Type.MONSTER_CARD:
            case DataCardIcon.Type.GALLERY:
                _SetupCardIcon(_dci.card);
                addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = true;
                break;
            case DataCardIcon.Type.REMOVE:
                _SetupMenuIcon(MenuIcon.IconType.INVENTORY_REMOVE);
                addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = false;
                break;
            case DataCardIcon.Type.ADD:
                addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = false;
                _SetupMenuIcon(MenuIcon.IconType.INVENTORY_EXTEND);
                break;
            case DataCardIcon.Type.UNSEEN:
                addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = false;
                _SetupMenuIcon(MenuIcon.IconType.INVENTORY_UNKNOWN);
                break;
            // setupIndex is used as a monster id. _SetupCardIcon(int) builds a level-1 placeholder
            // card from it and does not set _card.
            case DataCardIcon.Type.FAKE_MONSTER_CARD:
                _SetupCardIcon(_dci.setupIndex);
                addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = false;
                break;
            case DataCardIcon.Type.FAKE_MONSTER_CARD_NOFRAME:
                _SetupCardIcon(_dci.setupIndex, true);
                addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = false;
                break;
            case DataCardIcon.Type.ROOM_LIST:
                _SetupCardIcon(_dci.card);
                addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = false;
                break;
            case DataCardIcon.Type.INVENTORY_RUNES:
                _SetupRuneIcon(_dci.rune, false);
                addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = false;
                SetBotText(string.Empty);

                break;
            case DataCardIcon.Type.INVENTORY_ESSENCE:
                _SetupRuneEssenceIcon(_dci.essence, false);
                addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = false;
                SetBotText(string.Empty);
                break;
            case DataCardIcon.Type.MERCHANT_ITEM:
                _SetupMerchantIcon(_dci.merchandise, false);
                addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = false;
                SetBotText(string.Empty);
                break;
            // Stage-purchase cell. merchandiseContent is cast to an int stage id to find the
            // player's purchase record. The displayed remaining count adds that record's
            // enterCount, so remaining 2 with enterCount 1 shows 3.
            case DataCardIcon.Type.MERCHANT_PURCHASESTAGE:
                _SetupMerchantPurchaseIcon(_dci.merchandise, _dci.card, _dci.isAllFloorCleared, false);
                addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = false;

                string phase = string.Empty;
                string stageStatus = string.Empty;

                GameJSON.PurchasedStageData purchasedData = Game.runtimeData.GetSpecificPurchasedStageData((int)_dci.merchandise.merchandiseContent);
                int currentRemainingCount = purchasedData == null ? _dci.merchandise.remaining : _dci.merchandise.remaining + purchasedData.enterCount;
                
                // A fully cleared stage adds a colored phase line that alternates with the status
                // below.
                if (_dci.isAllFloorCleared)
                {
                    phase = Common.ColorText(Locale.t("LABEL_1439"), new Color(1.0f, 0.8f, 0.0f, 1.0f));
                }

                // First matching branch wins. A finite item with nothing left is sold out and the
                // cell is dimmed. A finite item, or any item with a positive count, shows the
                // count. Only an infinite item with count 0 reaches the last branch. For example,
                // infinite with remaining 0 and no record gives count 0 and the third label.
                if (_dci.merchandise.remaining <= 0 && !_dci.merchandise.isInfiniteAmount)
                {
                    stageStatus = Common.ColorText(Locale.t("LABEL_1448"), new Color(0.8f, 0.0f, 0.0f));
                    Dim(true);
                }
                else if (!_dci.merchandise.isInfiniteAmount || currentRemainingCount > 0)
                {
                    stageStatus = Common.ColorText(Locale.t("LABEL_1467", "@num", currentRemainingCount), new Color(0.0f, 0.8f, 0.0f));
                } 
                else if (_dci.merchandise.isInfiniteAmount)
                {
                    stageStatus = Common.ColorText(Locale.t("LABEL_1471"), new Color(0.0f, 0.8f, 0.0f));
                }

                // When either string is non-empty, TextToggle alternates between phase and
                // stageStatus.
                if (stageStatus != string.Empty || phase != string.Empty)
                {
                    addOn.BotText_TC.GetComponent<Renderer>().enabled = true;
                    addOn.BotText_TC.SetActive(true);
                    addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = true;
                    PresetAnimation.TextToggle.Start(addOn.BotText_TC, phase, stageStatus);
                    // This reads _card.isAllMax(), which relies on _SetupMerchantPurchaseIcon
                    // having set _card through _SetupCardIcon.
                    SetBotText(BotTextType.STAGE_PURCHASE);
                }
                else if (phase != string.Empty)
                {
                    addOn.BotText_TC.GetComponent<Renderer>().enabled = true;
                    addOn.BotText_TC.SetActive(true);
                    addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = true;
                    SetBotText(phase);
                }

                // Overrides any flash turned on by the cleared flag or by an all-max card, so
                // stage-purchase cells end with the flash hidden.
                addOn.flashEffect.SetActive(false);
                break;
            case DataCardIcon.Type.INVENTORY_RUNES_NONE:
                _SetupMenuIcon(MenuIcon.IconType.RUNE_NONE);
                addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = false;
                break;
            case DataCardIcon.Type.INVENTORY_RUNES_ADD:
                _SetupMenuIcon(MenuIcon.IconType.RUNE_EXTEND);
                addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = false;
                break;
            case DataCardIcon.Type.INVENTORY_RUNES_REMOVE:
                _SetupMenuIcon(MenuIcon.IconType.RUNE_REMOVE);
                addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = false;
                break;
            // Unlike the inventory rune case, the text background renderer is left as the previous
            // code set it.
            case DataCardIcon.Type.GALLERY_RUNES:
                _SetupRuneIcon(_dci.rune, true);
                SetBotText(string.Empty);
                break;
            case DataCardIcon.Type.GALLERY_RUNES_UNSEEN:
                _SetupMenuIcon(MenuIcon.IconType.RUNE_UNKNOWN);
                SetBotText(string.Empty);
                break;

            // For AVG
            case DataCardIcon.Type.AVG_ANONYMOUS:
                _SetupMenuIcon(MenuIcon.IconType.AVG_ANONYMOUS);
                addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = false;
                SetBotText(string.Empty);
                break;
            // Emoji cells use a menu icon built straight from the collection and sprite name, and
            // then show its frame.
            case DataCardIcon.Type.EMOJI:
                _SetupMenuIcon(_dci.collectionData, _dci.emoji.spriteName);
                addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = false;
                SetBotText(string.Empty);
                if (_menuIcon != null)
                {
                    _menuIcon.frame_Sprite.gameObject.SetActive(true);
                }
                break;
            default:
                break;
        }

        // The caller's hook runs last, so whatever it changes is not overwritten by the defaults
        // above.
        if (_dci.initAction != null)
        {
            _dci.initAction(_dci, this);
        }
    }

    /// <summary>
    /// Re-runs the card setup with the child icon's current card, so badges, bonuses and materials
    /// are recomputed. isSkinChange is passed on to CardIcon.Init.
    /// </summary>
    public void ReloadCardIcon(bool isSkinChange = false)
    {
        if (_cardIcon != null && _cardIcon.card != null)
        {
            _SetupCardIcon(_cardIcon.card, isSkinChange);
        }
    }

    /// <summary>
    /// Builds a placeholder Card(monsterId, 1, 1) for display only. _card stays as Init left it, so
    /// card-based text setters and ShowRace treat the cell as having no card.
    /// </summary>
    void _SetupCardIcon(int monsterId, bool noFrame = false)
    {
        if (_cardIcon != null)
        {
            _cardIcon.gameObject.SetActive(true);
        }

        if (_menuIcon != null)
        {
            _menuIcon.gameObject.SetActive(false);
        }


        if (_runeIcon != null)
        {
            _runeIcon.gameObject.SetActive(false);
        }

        if (_essenceIcon != null)
        {
            _essenceIcon.gameObject.SetActive(false);
        }

        if (_merchantIcon != null)
        {
            _merchantIcon.gameObject.SetActive(false);
        }

        if (_countDisplay != null)
        {
            _countDisplay.gameObject.SetActive(false);
        }

        if (_cardIcon == null)
        {
            // noFrame reaches only Create. The reuse path calls Init without it.
            _cardIcon = CardIcon.Create(new Card(monsterId, 1, 1), container_GO.transform, noFrame);
            _cardIcon.transform.localScale = Vector3.one;
            _cardIcon.passThrough = true;
        }
        else
        {
            _cardIcon.Init(new Card(monsterId, 1, 1));
        }

        addOn.myFav.gameObject.SetActive(false);
        addOn.new_GO.SetActive(false);
        addOn.expUp_GO.SetActive(false);
        addOn.soulUp_GO.SetActive(false);
        

        // The selection sprites are re-pointed at the current collection, which differs in
        // tutorial mode.
        addOn.selected_Sprite.SetSprite(_dci.collectionData, "iconSelected");
        addOn.selectedAura_Sprite.SetSprite(_dci.collectionData, "iconSelectedAura");
    }

    /// <summary>
    /// Shows a stackable ingredient through a fake card. It marks newly obtained stacks with a
    /// badge, rebuilds this cell's selected-slot list from the shared selection, and shows the held
    /// quantity as bottom text.
    /// </summary>
    void _SetupIngredient(Ingredient ingredient)
    {
        if (_cardIcon != null)
        {
            _cardIcon.gameObject.SetActive(true);
        }

        if (_menuIcon != null)
        {
            _menuIcon.gameObject.SetActive(false);
        }


        if (_runeIcon != null)
        {
            _runeIcon.gameObject.SetActive(false);
        }

        if (_essenceIcon != null)
        {
            _essenceIcon.gameObject.SetActive(false);
        }

        if (_merchantIcon != null)
        {
            _merchantIcon.gameObject.SetActive(false);
        }

        this.ingredient = ingredient;
        // _card is set so ShowRace and the text setters can use it. The child icon below receives
        // its own separate CreateFakeCard result.
        _card = ingredient.CreateFakeCard();

        Monster m = null;

        // The database lookup guards against a missing key. An absent monster only logs an error
        // here, and m is read later for race, element and materials.
        if(Game.database.monsters.ContainsKey(ingredient.MonsterId))
        {
            m = Game.database.monsters[ingredient.MonsterId];
        }

        if (m == null)
        {
            Debug.LogError("the monster of the ingredient does not exist!");
        }

        if (_cardIcon == null)
        {
            _cardIcon = CardIcon.Create(ingredient.CreateFakeCard(), container_GO.transform);
            _cardIcon.transform.localScale = Vector3.one;
            _cardIcon.passThrough = true;
        }
        else
        {
            _cardIcon.Init(ingredient.CreateFakeCard());
        }

        // Clears the new marker and badge, then turns them on for the entry whose monsterId
        // matches and sets the badge to that entry's isNewCount.
        if (Game.runtimeData.newStackableMonsterList != null)
        {
            addOn.new_GO.SetActive(false);
            CountDisplay.SetActive(false);
            foreach (Game.NewStackableMonster newMonsterEntry in Game.runtimeData.newStackableMonsterList)
            {
                if (newMonsterEntry.monsterId == ingredient.MonsterId)
                {
                    addOn.new_GO.SetActive(true);
                    CountDisplay.SetActive(true);
                    CountDisplay.SetBadge(newMonsterEntry.isNewCount);
                }
            }
        }

        _cardIcon.gameObject.SetActive(true);

        addOn.flashEffect.SetActive(false);
        addOn.myFav.gameObject.SetActive(false);
        addOn.expUp_GO.SetActive(false);
        addOn.soulUp_GO.SetActive(false);
        addOn.extractableSoul_GO.SetActive(false);
        addOn.upgradeBonus_GO.SetActive(false);

        addOn.selected_Sprite.SetSprite(_dci.collectionData, "iconSelected");
        addOn.selectedAura_Sprite.SetSprite(_dci.collectionData, "iconSelectedAura");

        addOn.race_Sprite.SetSprite(_dci.collectionData, Common.Race2SpriteWithoutBg(m.type));
        addOn.element_Sprite.SetSprite(_dci.collectionData, Common.Element2SpriteColorOnly((Element.ID)m.element));

        // Rebuilds the list from scratch. Each slot whose id matches and whose ingredient entry is
        // non-null is recorded, and that entry is replaced with this ingredient object. For
        // example, selectedIds [5, 7, 5] with MonsterId 5 gives indices [0, 2] and a count of 2.
        if (Game.runtimeData.selectionGridView != null && Game.runtimeData.selectionGridView.selectedIds != null)
        {
            addOn.ingredientIndices = new List<int>();

            for (int i = 0; i < Game.runtimeData.selectionGridView.selectedIds.Length; i++)
            {
                if (Game.runtimeData.selectionGridView.selectedIds[i] == ingredient.MonsterId && Game.runtimeData.selectionGridView.selectedIngredients[i] != null)  // slot match and position presever
                {
                    addOn.ingredientIndices.Add(i);
                    Game.runtimeData.selectionGridView.selectedIngredients[i] = ingredient;
                }
            }
        }

        // A quantity of 0 or less darkens the card icon.
        if (this.ingredient.Quantity > 0)
        {
            _cardIcon.SetDarken(false);
        }
        else
        {
            _cardIcon.SetDarken(true);
        }

        addOn.BotText_TC.SetActive(true);
        

        // Quantities above 9999 are capped: 10000 shows "9999+" in red, while 9999 shows "9999" in
        // white. Commit follows each color change.
        if(this.ingredient.Quantity > 9999)
        {
            SetBotText("9999+");
            addOn.BotText_TC.color = Color.red;
            addOn.BotText_TC.textmesh.color = Color.red;
            addOn.BotText_TC.Commit();
        }
        else
        {
            SetBotText(this.ingredient.Quantity.ToString());
            addOn.BotText_TC.color = Color.white;
            addOn.BotText_TC.textmesh.color = Color.white;
            addOn.BotText_TC.Commit();
        }

        // The materials come from the monster's rare, star, attribute and supremeEvolveRate.
        // Outside whitelisted views the renderers stay disabled from Init.
        if (_viewsWhiteList.Contains(ViewController.currentViewIndex))
        {
            addOn.cardBackground_Renderer.enabled = true;
            addOn.cardBackground_Renderer.sharedMaterial = PresetAnimation.GetCardIconBackgroundMaterial(m.rare, m.star, (Element.ID)m.attribute, m.supremeEvolveRate);

            addOn.overlayShinning_Renderer.enabled = true;
            addOn.overlayShinning_Renderer.sharedMaterial = PresetAnimation.GetCardIconBackgroundMaterialOverlay(m.rare, m.star, (Element.ID)m.attribute, m.supremeEvolveRate);
        }

        // Refreshes the count label from the list rebuilt above.
        UpdateIngredientCount();
    }

    /// <summary>
    /// Full card setup. It records the card, shows the card icon, and sets favourites, the new
    /// marker and view-specific bonus markers, plus race, element and rarity materials.
    /// </summary>
    void _SetupCardIcon(Card card, bool isSkinChange = false)
    {
        _card = card;

        if (_cardIcon != null)
        {
            _cardIcon.gameObject.SetActive(true);
        }

        if (_menuIcon != null)
        {
            _menuIcon.gameObject.SetActive(false);
        }


        if (_runeIcon != null)
        {
            _runeIcon.gameObject.SetActive(false);
        }

        if (_essenceIcon != null)
        {
            _essenceIcon.gameObject.SetActive(false);
        }

        if (_merchantIcon != null)
        {
            _merchantIcon.gameObject.SetActive(false);
        }

        if (_countDisplay != null)
        {
            _countDisplay.gameObject.SetActive(false);
        }


        if (_cardIcon == null)
        {
            _cardIcon = CardIcon.Create(card, container_GO.transform);
            _cardIcon.transform.localScale = Vector3.one;
            _cardIcon.passThrough = true;
        }
        else
        {
            // On reuse, the scale is reset as well, with -1 and isSkinChange passed to Init.
            _cardIcon.Init(card, -1, isSkinChange);
            _cardIcon.transform.localScale = Vector3.one;
        }

        // Init already turned the flash off, so it appears only for all-max cards.
        if (_card.isAllMax()) { addOn.flashEffect.SetActive(true); }

        // Encodes the two flags as bookmark = 1 and sticky = 10. A bookmark alone gives 1, a
        // sticky alone 10, both give 11 for the combined sprite, and 0 hides the badge. Each flag
        // counts only when its show flag is also set.
        int favorite = 0;
        if (card.bookmark && card.showBookmark) { favorite += 1; }
        if (card.sticky && card.showSticky) { favorite += 10; }

        switch (favorite)
        {
            case 1:
                addOn.myFav.gameObject.SetActive(true);
                addOn.myFav.SetSprite(_dci.collectionData, addOn.BookmarkSpriteName);
                break;
            case 10:
                addOn.myFav.gameObject.SetActive(true);
                addOn.myFav.SetSprite(_dci.collectionData, addOn.StickySpriteName);
                break;
            case 11:
                addOn.myFav.gameObject.SetActive(true);
                addOn.myFav.SetSprite(_dci.collectionData, addOn.BookmarkStickyCombinedSpriteName);
                break;
            default:
                addOn.myFav.gameObject.SetActive(false);
                break;
        }

        if (card.isNew && _viewsWhiteList.Contains(ViewController.currentViewIndex))
        {
            addOn.new_GO.SetActive(true);
        }
        else
        {
            addOn.new_GO.SetActive(false);
        }

        // The exp-up marker appears only in the inventory tab list and the upgrade view, and it
        // hides the new marker.
        if (ViewController.currentViewIndex == ViewIndex.INVENTORY_TAB_LIST || ViewController.currentViewIndex == ViewIndex.INVENTORY_UPGRADE)
        {
            if (Game.runtimeData.upgradeBonus.CheckUpgradeBonusByID(_card.seriesId))
            {
                addOn.expUp_GO.SetActive(true);
                addOn.expUp_Sprite.color = Color.white;
                addOn.new_GO.SetActive(false);
            }
            else
            {
                addOn.expUp_GO.SetActive(false);
            }
        }
        else
        {
            addOn.expUp_GO.SetActive(false);
        }


        // The soul-up marker appears only in the inventory tab list and the sell view, and it also
        // hides the new marker.
        if (ViewController.currentViewIndex == ViewIndex.INVENTORY_TAB_LIST || ViewController.currentViewIndex == ViewIndex.INVENTORY_SELL)
        {
            if (Game.runtimeData.soulBonus.CheckSoulBonusByID(_card.seriesId))
            {
                addOn.soulUp_GO.SetActive(true);
                addOn.soulUp_Sprite.color = Color.white;
                addOn.new_GO.SetActive(false);
            }
            else
            {
                addOn.soulUp_GO.SetActive(false);
            }
        }
        else
        {
            addOn.soulUp_GO.SetActive(false);
        }

        // Both markers can be active only in INVENTORY_TAB_LIST, the one view common to both
        // checks. There they take turns through the animation.
        if (addOn.soulUp_GO.activeSelf && addOn.expUp_GO.activeSelf)
        {
            StartCoroutine(SoulUpAndExpUpAnimation());
        }

        addOn.selected_Sprite.SetSprite(_dci.collectionData, "iconSelected");
        addOn.selectedAura_Sprite.SetSprite(_dci.collectionData, "iconSelectedAura");

        addOn.race_Sprite.SetSprite(_dci.collectionData, Common.Race2SpriteWithoutBg(card.type));
        addOn.element_Sprite.SetSprite(_dci.collectionData, Common.Element2SpriteColorOnly((Element.ID)card.element));

        if (_viewsWhiteList.Contains(ViewController.currentViewIndex))
        {
            addOn.cardBackground_Renderer.enabled = true;
            addOn.cardBackground_Renderer.sharedMaterial = PresetAnimation.GetCardIconBackgroundMaterial(card.rare, card.star, (Element.ID)card.attribute, card.supremeEvolveRate);

            addOn.overlayShinning_Renderer.enabled = true;
            addOn.overlayShinning_Renderer.sharedMaterial = PresetAnimation.GetCardIconBackgroundMaterialOverlay(card.rare, card.star, (Element.ID)card.attribute, card.supremeEvolveRate);
        }

        // This only ever turns the marker on. Init hid it beforehand.
        if (ViewController.currentViewIndex == ViewIndex.INVENTORY_UPGRADE_SELECTION_MULTI_VIEW ||
            ViewController.currentViewIndex == ViewIndex.INVENTORY_UPGRADE_SELECTION_SINGLE_VIEW ||
            ViewController.currentViewIndex == ViewIndex.INVENTORY_UPGRADE)
        {
            if (card.isSameGroupBonus)
            {
                addOn.upgradeBonus_GO.SetActive(true);
            }
        }

        // Extractable-soul marker: sell view only, and only for a positive amount.
        if (ViewController.currentViewIndex == ViewIndex.INVENTORY_SELL && card.extractableSoul > 0)
        {
            addOn.extractableSoul_GO.SetActive(true);
        }

        
    }

    /// <summary>
    /// Cross-fades the soul-up and exp-up sprites. Alpha rises at 2 per second (about 0.5 s to
    /// full), holds about 1 s, falls for about 0.5 s, then hands over to the other sprite, starting
    /// with soul-up. The loop ends once either marker is deactivated. As a coroutine, it also stops
    /// when this GameObject is deactivated.
    /// </summary>
    IEnumerator SoulUpAndExpUpAnimation()
    {
        bool animatingExpUp = false;
        bool alphaGoingUp = true;
        float currentAlphaValue = 0.0f;

        addOn.soulUp_Sprite.color = new ColorInt(255,255,255,0).color;
        addOn.expUp_Sprite.color = new ColorInt(255,255,255,0).color;

        float alpha1StayingTime = 0.0f;

        while (addOn != null && addOn.soulUp_GO != null && addOn.expUp_GO != null && addOn.soulUp_GO.activeSelf && addOn.expUp_GO.activeSelf) 
        {
            // Waiting Time.deltaTime seconds yields roughly one frame per step.
            yield return new WaitForSeconds(Time.deltaTime);

            if(alphaGoingUp)
            {
                currentAlphaValue += Time.deltaTime * 2.0f;

                addOn.soulUp_Sprite.color = animatingExpUp ? new ColorInt(255,255,255,0).color : new ColorInt(255,255,255, (int)(currentAlphaValue * 255)).color;
                addOn.expUp_Sprite.color = animatingExpUp ? new ColorInt(255,255,255,(int)(currentAlphaValue * 255)).color : new ColorInt(255,255,255,0).color;
            
                if (currentAlphaValue >= 1.0f)
                {
                    currentAlphaValue = 1.0f;

                    addOn.soulUp_Sprite.color = animatingExpUp ? new ColorInt(255,255,255,0).color : new ColorInt(255,255,255,255).color;
                    addOn.expUp_Sprite.color = animatingExpUp ? new ColorInt(255,255,255,255).color : new ColorInt(255,255,255,0).color;

                    // alpha1StayingTime adds up the frames spent at full alpha. Once it reaches 1
                    // s it is reset and the fade-out starts.
                    if (alpha1StayingTime >= 1.0f)
                    {
                        alpha1StayingTime = 0.0f;
                        alphaGoingUp = !alphaGoingUp;
                    }
                    else
                    {
                        alpha1StayingTime += Time.deltaTime;
                    }

                }
            }
            else
            {
                currentAlphaValue -= Time.deltaTime * 2.0f;

                addOn.soulUp_Sprite.color = animatingExpUp ? new ColorInt(255,255,255,0).color : new ColorInt(255,255,255, (int)(currentAlphaValue * 255)).color;
                addOn.expUp_Sprite.color = animatingExpUp ? new ColorInt(255,255,255, (int)(currentAlphaValue * 255)).color : new ColorInt(255,255,255,0).color;     
                
                // At zero, alpha clamps, the direction flips to rising, and the sprite being
                // animated switches. Both are blanked first so the next sprite fades in from
                // transparent.
                if (currentAlphaValue <= 0.0f)
                {
                    currentAlphaValue = 0.0f;
                    
                    alphaGoingUp = !alphaGoingUp;
                    animatingExpUp = !animatingExpUp;

                    addOn.soulUp_Sprite.color = new ColorInt(255,255,255,0).color;
                    addOn.expUp_Sprite.color = new ColorInt(255,255,255,0).color;
                }

            }
            
        }


    }

    /// <summary>
    /// Shows a rune, with fever-skill sprites, favourite badge and new marker. Gallery mode moves
    /// the star row.
    /// </summary>
    void _SetupRuneIcon(Rune rune, bool isGallery)
    {
        _rune = rune;
        if (_cardIcon != null)
        {
            _cardIcon.gameObject.SetActive(false);
        }

        if (_menuIcon != null)
        {
            _menuIcon.gameObject.SetActive(false);
        }


        if (_runeIcon != null)
        {
            _runeIcon.gameObject.SetActive(true);
        }

        if (_essenceIcon != null)
        {
            _essenceIcon.gameObject.SetActive(false);
        }

        if (_merchantIcon != null)
        {
            _merchantIcon.gameObject.SetActive(false);
        }

        if (_countDisplay != null)
        {
            _countDisplay.gameObject.SetActive(false);
        }

        if (_runeIcon == null)
        {
            _runeIcon = RuneIcon.Create(rune, container_GO.transform);

            _runeIcon.transform.localScale = Vector3.one;
        }
        else
        {
            _runeIcon.Init(rune);
        }

        // Slot i is shown only when the rune has skill i with a positive skillType and a known
        // fever type. Sprite slots past the rune's skills are hidden: 3 sprites and 2 skills hides
        // slot 2.
        for (int i = 0; i < addOn.feverskill_Sprite.Length; i++)
        {
            if (i < rune.feverSkills.Length)
            {
                if (rune.feverSkills[i].skillType > 0 && rune.feverSkills[i].feverSkillType != FeverSkillObject.FeverSkillType.UNKNOWN)
                {
                    addOn.feverskill_Sprite[i].gameObject.SetActive(true);
                    addOn.feverskill_Sprite[i].SetSprite(_dci.collectionData, _GetSkillTypeSpriteName(rune.feverSkills[i].feverSkillType));
                }
                else
                {
                    addOn.feverskill_Sprite[i].gameObject.SetActive(false);
                }
            }
            else
            {
                addOn.feverskill_Sprite[i].gameObject.SetActive(false);
            }
        }

        _runeIcon.passThrough = true;


        addOn.expUp_GO.SetActive(false);
        addOn.soulUp_GO.SetActive(false);

        // Same 1/10/11 favourite encoding as cards, but without the show flags.
        int favorite = 0;
        if (rune.bookmark) { favorite += 1; }
        if (rune.sticky) { favorite += 10; }

        switch (favorite)
        {
            case 1:
                addOn.myFav.gameObject.SetActive(true);
                addOn.myFav.SetSprite(_dci.collectionData, addOn.BookmarkSpriteName);
                break;
            case 10:
                addOn.myFav.gameObject.SetActive(true);
                addOn.myFav.SetSprite(_dci.collectionData, addOn.StickySpriteName);
                break;
            case 11:
                addOn.myFav.gameObject.SetActive(true);
                addOn.myFav.SetSprite(_dci.collectionData, addOn.BookmarkStickyCombinedSpriteName);
                break;
            default:
                addOn.myFav.gameObject.SetActive(false);
                break;
        }

        if (rune.isNew && _viewsWhiteList.Contains(ViewController.currentViewIndex))
        {
            addOn.new_GO.SetActive(true);
        }
        else
        {
            addOn.new_GO.SetActive(false);
        }

        // In gallery layouts the star container moves by -17.
        if (isGallery)
        {
            _runeIcon.MoveStarContainer(-17f);
        }
    }


    /// <summary>
    /// Dispatches on merchandiseType. Cards, skins, runes and essences are shown by building a
    /// display object and reusing the matching setup, which hides _merchantIcon again. Items,
    /// packs, keys and coins use the merchant MenuIcon.
    /// </summary>
    void _SetupMerchantIcon(Merchandise merchandise, bool isGallery)
    {
        _merchandise = merchandise;
        if (_cardIcon != null)
        {
            _cardIcon.gameObject.SetActive(false);
        }

        if (_menuIcon != null)
        {
            _menuIcon.gameObject.SetActive(false);
        }

        if (_runeIcon != null)
        {
            _runeIcon.gameObject.SetActive(false);
        }

        if (_essenceIcon != null)
        {
            _essenceIcon.gameObject.SetActive(false);
        }

        if (_merchantIcon != null)
        {
            _merchantIcon.gameObject.SetActive(true);
        }

        if (_countDisplay != null)
        {
            _countDisplay.gameObject.SetActive(false);
        }

        switch (_merchandise.merchandiseType)
        {
            case RewardType.DRAGON_CRAFT:
                // merchandiseContent holds a Fever here. The rune is built from its feverId.
                Fever newFever = (Fever)_merchandise.merchandiseContent;
                Rune newRune = new Rune(newFever.feverId);
                _SetupRuneIcon(newRune, false);
                break;
            case RewardType.CARD:
                Card newCard = (Card)merchandise.merchandiseContent;
                _SetupCardIcon(newCard);
                break;
            case RewardType.MONSTER_SKIN:
                MonsterSkinInfo newMonsterSkin = (MonsterSkinInfo)merchandise.merchandiseContent;
                Monster monster = Game.database.monsters[newMonsterSkin.monsterId];
                // A fake card at the monster's maxLevel, with the maxLevel of its first normal
                // skill and the skin's uid, so the icon shows that skin.
                Card fakeCard = new Card(monster.monsterId, monster.maxLevel, monster.findNormalSkillBySkillID(monster.GetNormalSkillIDAtIndex(0)).maxLevel, 0, 0, newMonsterSkin.skinUid, 0, false, 0);
                _SetupCardIcon(fakeCard);
                
                break;
            case RewardType.STORY_ITEM:
            case RewardType.GIFT_PACK:
            case RewardType.GUILD_KEY:
            case RewardType.COIN:

                addOn.soulUp_GO.SetActive(false);
                addOn.expUp_GO.SetActive(false);
                addOn.myFav.gameObject.SetActive(false);
                addOn.new_GO.SetActive(false);
                // The merchant icon is created only here, for these simple kinds, and is
                // re-initialised with the merchandise on later calls.
                if (_merchantIcon == null)
                {
                    _merchantIcon = MenuIcon.Create(merchandise, container_GO.transform);
                }
                else
                {
                    _merchantIcon.Init(merchandise);
                }
                _merchantIcon.passThrough = true;
                break;
            case RewardType.RUNE_CUSTOM:
                // merchandiseValue is a '#'-separated rune description, parsed into a RuneItem and
                // then into a display-only Rune.
                GameJSON.RuneItem runeItem = GameJSON.ObjectParser.ParseRune(_merchandise.merchandiseValue, '#');
                Rune fakeRune = new Rune(runeItem);
                fakeRune.uid = Game.runtimeData.user.uid; // fake rune uid to avoid creating the badge icon
                _SetupRuneIcon(fakeRune, false);
                break;
            case RewardType.RUNE_ESSENCE:
                // Parsed the same way, with a '#' separator, into an essence shown through the
                // essence setup.
                GameJSON.RuneEssenceGenusItem runeEssenceItem = GameJSON.ObjectParser.ParseRuneEssenceGenus(_merchandise.merchandiseValue, '#');
                RuneEssence fakeEssence = new RuneEssence(runeEssenceItem);
                _SetupRuneEssenceIcon(fakeEssence, false);
                break;
            default:
                Watchdog.LogError("[MerchandiseOverlayDisplay] Unhandle merchandise type = " + merchandise.merchandiseType);
                break;
        }
    }

    /// <summary>
    /// Activates the merchant icon, flashes for a cleared stage, then delegates to _SetupCardIcon.
    /// That call hides the merchant icon again and shows the card, and it needs a non-null card.
    /// </summary>
    void _SetupMerchantPurchaseIcon(Merchandise merchandise, Card card, bool isCleared, bool isGallery)
    {
        _merchandise = merchandise;
        if (_cardIcon != null)
        {
            _cardIcon.gameObject.SetActive(false);
        }

        if (_menuIcon != null)
        {
            _menuIcon.gameObject.SetActive(false);
        }


        if (_runeIcon != null)
        {
            _runeIcon.gameObject.SetActive(false);
        }

        if (_essenceIcon != null)
        {
            _essenceIcon.gameObject.SetActive(false);
        }

        if (_merchantIcon != null)
        {
            _merchantIcon.gameObject.SetActive(true);
        }

        if (_countDisplay != null)
        {
            _countDisplay.gameObject.SetActive(false);
        }

        if (isCleared)
        {
            addOn.flashEffect.SetActive(true);
        }

        _SetupCardIcon(card);

    }

    /// <summary>
    /// Maps a fever skill type to its sprite name. UNKNOWN and other unlisted types give an empty
    /// string.
    /// </summary>
    string _GetSkillTypeSpriteName(FeverSkillObject.FeverSkillType feverSkillType)
    {
        string spriteName = string.Empty;

        switch (feverSkillType)
        {
            case FeverSkillObject.FeverSkillType.ATTACK:
                spriteName = "RUNE_ATTACK";
                break;
            case FeverSkillObject.FeverSkillType.CHANGE:
                spriteName = "RUNE_CHANGE";
                break;
            case FeverSkillObject.FeverSkillType.DEFEND:
                spriteName = "RUNE_DEFEND";
                break;
            case FeverSkillObject.FeverSkillType.SPECIAL:
                spriteName = "RUNE_SPECIAL";
                break;
            default:
                break;
        }

        return spriteName;
    }

    /// <summary>
    /// Shows a rune essence. Its single optional skill uses only fever-skill slot 0.
    /// </summary>
    void _SetupRuneEssenceIcon(RuneEssence runeEssence, bool isGallery)
    {
        _runeEssence = runeEssence;
        if (_cardIcon != null)
        {
            _cardIcon.gameObject.SetActive(false);
        }

        if (_menuIcon != null)
        {
            _menuIcon.gameObject.SetActive(false);
        }


        if (_runeIcon != null)
        {
            _runeIcon.gameObject.SetActive(false);
        }

        if (_essenceIcon != null)
        {
            _essenceIcon.gameObject.SetActive(true);
        }

        if (_merchantIcon != null)
        {
            _merchantIcon.gameObject.SetActive(false);
        }

        if (_countDisplay != null)
        {
            _countDisplay.gameObject.SetActive(false);
        }

        if (_essenceIcon == null)
        {
            _essenceIcon = EssenceIcon.Create(runeEssence, container_GO.transform);
            _essenceIcon.transform.localScale = Vector3.one;
        }
        else
        {
            _essenceIcon.Init(runeEssence);
        }
        // Every slot is hidden first, and slot 0 is re-shown only for a skill with a positive
        // skillType and a known fever type.
        for (int i = 0; i < addOn.feverskill_Sprite.Length; i++)
        {
            addOn.feverskill_Sprite[i].gameObject.SetActive(false);
            if (i == 0)
            {
                if (runeEssence.skill != null)
                {
                    if (runeEssence.skill.skillType > 0 && runeEssence.skill.feverSkillType != FeverSkillObject.FeverSkillType.UNKNOWN)
                    {
                        addOn.feverskill_Sprite[0].gameObject.SetActive(true);
                        addOn.feverskill_Sprite[0].SetSprite(_dci.collectionData, _GetSkillTypeSpriteName(runeEssence.skill.feverSkillType));
                    }
                }
            }
        }

        _essenceIcon.passThrough = true;


        addOn.expUp_GO.SetActive(false);
        addOn.soulUp_GO.SetActive(false);

        // Same 1/10/11 favourite encoding as runes.
        int favorite = 0;
        if (runeEssence.bookmark) { favorite += 1; }
        if (runeEssence.sticky) { favorite += 10; }

        switch (favorite)
        {
            case 1:
                addOn.myFav.gameObject.SetActive(true);
                addOn.myFav.SetSprite(_dci.collectionData, addOn.BookmarkSpriteName);
                break;
            case 10:
                addOn.myFav.gameObject.SetActive(true);
                addOn.myFav.SetSprite(_dci.collectionData, addOn.StickySpriteName);
                break;
            case 11:
                addOn.myFav.gameObject.SetActive(true);
                addOn.myFav.SetSprite(_dci.collectionData, addOn.BookmarkStickyCombinedSpriteName);
                break;
            default:
                addOn.myFav.gameObject.SetActive(false);
                break;
        }

        if (runeEssence.isNew && _viewsWhiteList.Contains(ViewController.currentViewIndex))
        {
            addOn.new_GO.SetActive(true);
        }
        else
        {
            addOn.new_GO.SetActive(false);
        }
    }

    /// <summary>
    /// Shows a menu icon from an explicit collection and sprite name, anchored upper-left. It also
    /// clears the new and bonus markers and the race icon.
    /// </summary>
    void _SetupMenuIcon(tk2dSpriteCollectionData collection, string textureSpriteName)
    {
        if (_menuIcon != null)
        {
            _menuIcon.gameObject.SetActive(true);
        }

        if (_cardIcon != null)
        {
            _cardIcon.gameObject.SetActive(false);
        }

        if (_runeIcon != null)
        {
            _runeIcon.gameObject.SetActive(false);
        }

        if (_essenceIcon != null)
        {
            _essenceIcon.gameObject.SetActive(false);
        }

        if (_menuIcon == null)
        {
            _menuIcon = MenuIcon.Create(collection, textureSpriteName, container_GO.transform, IconAnchor.UpperLeft);
        }
        else
        {
            _menuIcon.Init(collection, textureSpriteName, IconAnchor.UpperLeft);
        }

        if (_merchantIcon != null)
        {
            _merchantIcon.gameObject.SetActive(false);
        }

        if (_countDisplay != null)
        {
            _countDisplay.gameObject.SetActive(false);
        }

        addOn.new_GO.SetActive(false);
        addOn.expUp_GO.SetActive(false);
        addOn.soulUp_GO.SetActive(false);

        ShowRace(false);
    }

    /// <summary>
    /// Same as the overload above, but the sprite comes from a MenuIcon.IconType, such as the
    /// inventory add, remove or unknown placeholders.
    /// </summary>
    void _SetupMenuIcon(MenuIcon.IconType menuIconType)
    {
        if (_menuIcon != null)
        {
            _menuIcon.gameObject.SetActive(true);
        }

        if (_cardIcon != null)
        {
            _cardIcon.gameObject.SetActive(false);
        }

        if (_runeIcon != null)
        {
            _runeIcon.gameObject.SetActive(false);
        }

        if (_essenceIcon != null)
        {
            _essenceIcon.gameObject.SetActive(false);
        }

        if (_menuIcon == null)
        {
            _menuIcon = MenuIcon.Create(menuIconType, container_GO.transform);
        }
        else
        {
            _menuIcon.Init(menuIconType);
        }

        if (_merchantIcon != null)
        {
            _merchantIcon.gameObject.SetActive(false);
        }

        if (_countDisplay != null)
        {
            _countDisplay.gameObject.SetActive(false);
        }

        addOn.new_GO.SetActive(false);
        addOn.expUp_GO.SetActive(false);
        addOn.soulUp_GO.SetActive(false);

        ShowRace(false);
    }

    /// <summary>
    /// Shows an IM icon from a texture, hiding the menu, card, rune and essence icons. Init never
    /// calls it. Reset hides the icon and RemoveImIcon destroys it.
    /// </summary>
    public void SetupImIcon(Texture2D texture)
    {
        if (_menuIcon != null)
        {
            _menuIcon.gameObject.SetActive(false);
        }

        if (_cardIcon != null)
        {
            _cardIcon.gameObject.SetActive(false);
        }

        if (_runeIcon != null)
        {
            _runeIcon.gameObject.SetActive(false);
        }

        if (_essenceIcon != null)
        {
            _essenceIcon.gameObject.SetActive(false);
        }

        if (_imIcon != null)
        {
            _imIcon.gameObject.SetActive(true);
            _imIcon.init(texture);
        }
        else
        {
            _imIcon = IMIcon.Create(texture, container_GO.transform);
        }
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame. After that, Unity's overloaded null check makes
    /// _imIcon compare equal to null, so a later SetupImIcon creates a new icon.
    /// </summary>
    public void RemoveImIcon()
    {
        if (_imIcon != null)
        {
            Destroy(_imIcon.gameObject);
        }
    }

    /// <summary>
    /// Re-enables input and the content container. Init calls this on every reuse.
    /// </summary>
    public override void Show()
    {
        collider.enabled = true;
        enable = true;
        container_GO.SetActive(true);
    }

    /// <summary>
    /// Disables input and hides the content container, leaving the enable flag as it was.
    /// </summary>
    public override void Hide()
    {
        collider.enabled = false;
        container_GO.SetActive(false);
    }

    /// <summary>
    /// Applied to every existing child icon, not just the visible one. rareEffect_GO is toggled
    /// only when a card icon exists.
    /// </summary>
    public void Transparent(bool isTransparent = true)
    {
        if (_cardIcon != null)
        {
            _cardIcon.SetTransparent(isTransparent);
            rareEffect_GO.SetActive(!isTransparent);
        }

        if (_runeIcon != null)
        {
            _runeIcon.SetTransparent(isTransparent);
        }

        if (_essenceIcon != null)
        {
            _essenceIcon.SetTransparent(isTransparent);
        }

        if (_merchantIcon != null)
        {
            _merchantIcon.SetTransparent(isTransparent);
        }

        if (_menuIcon != null)
        {
            _menuIcon.SetTransparent(isTransparent);
        }
    }

    /// <summary>
    /// Like Transparent, this forwards darkening to every existing child icon and hides
    /// rareEffect_GO while a card icon is dimmed.
    /// </summary>
    public void Dim(bool isDim = true)
    {
        if (_cardIcon != null)
        {
            _cardIcon.SetDarken(isDim);
            rareEffect_GO.SetActive(!isDim);
        }

        if (_runeIcon != null)
        {
            _runeIcon.SetDarken(isDim);
        }

        if (_essenceIcon != null)
        {
            _essenceIcon.SetDarken(isDim);
        }

        if (_merchantIcon != null)
        {
            _merchantIcon.SetDarken(isDim);
        }

        if (_menuIcon != null)
        {
            _menuIcon.SetDarken(isDim);
        }
    }

    /// <summary>
    /// Only card-backed cells (where _card is set) can show the race sprite. Showing it hides the
    /// new marker, and with no card the renderer is forced off.
    /// </summary>
    public void ShowRace(bool show = true)
    {
        if (_card != null)
        {
            addOn.race_Sprite.GetComponent<Renderer>().enabled = show;
            if (show)
            {
                addOn.new_GO.SetActive(false);
            }
        }
        else
        {
            addOn.race_Sprite.GetComponent<Renderer>().enabled = false;
        }
    }

    /// <summary>
    /// For runes and essences, showing skill icons also deactivates the rarity stars. Passing false
    /// hides the skill renderers but leaves the stars as they are. Other cells never show skill
    /// sprites.
    /// </summary>
    public void ShowSkillIcon(bool show = true)
    {
        if (_rune != null)
        {
            if (_runeIcon != null && show)
            {
                foreach (tk2dSprite rareStar in _runeIcon.rareStars)
                {
                    rareStar.gameObject.SetActive(false);
                }
            }
            foreach (tk2dSprite feverskill in addOn.feverskill_Sprite)
            {
                feverskill.GetComponent<Renderer>().enabled = show;
            }
        }
        else if (_runeEssence != null)
        {
            if (_essenceIcon != null && show)
            {
                foreach (tk2dSprite roleStar in _essenceIcon.rareStars)
                {
                    roleStar.gameObject.SetActive(false);
                }
            }
            foreach (tk2dSprite feverskill in addOn.feverskill_Sprite)
            {
                feverskill.GetComponent<Renderer>().enabled = show;
            }
        }
        else
        {
            foreach (tk2dSprite feverskill in addOn.feverskill_Sprite)
            {
                feverskill.GetComponent<Renderer>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Plain bottom text. The font style is reset because SetBotText(BotTextType) may have left it
    /// bold-italic.
    /// </summary>
    public void SetBotText(string text)
    {
        addOn.BotText_TC.textmesh.fontStyle = FontStyle.Normal;
        addOn.BotText_TC.Text = text;
    }

    /// <summary>
    /// Needs _card. Builds a colored stat string plus an optional second line. A positive bonus
    /// alternates with the stat (HP 1200 with bonus 3 toggles between 1200 and +3) except for sell
    /// coins and merge exp. Otherwise a phase alternates with the text, or the text is set once.
    /// </summary>
    public void SetBotText(BotTextType type)
    {
        string text = string.Empty;

        bool isAllMax = _card.isAllMax();
        // Bold-italic marks a fully maxed card, but only when the level is being displayed.
        if (isAllMax && type == BotTextType.LEVEL)
        {
            addOn.BotText_TC.textmesh.fontStyle = FontStyle.BoldAndItalic;
        }
        else
        {
            addOn.BotText_TC.textmesh.fontStyle = FontStyle.Normal;
        }

        string phase = string.Empty;

        switch (type)
        {
            case BotTextType.LEVEL:
                text = _LevelString();
                break;
            case BotTextType.HP:
                text = Common.ColorText(_card.HP.ToString(), new Color(0.275f, 1.0f, 0.275f, 1.0f)); // Bright Green
                break;
            case BotTextType.ATTACK:
                text = Common.ColorText(_card.attack.ToString(), new Color(0.275f, 1.0f, 0.275f, 1.0f)); // Bright Green
                break;
            case BotTextType.RECOVER:
                text = Common.ColorText(_card.recover.ToString(), new Color(0.275f, 1.0f, 0.275f, 1.0f)); // Bright Green
                break;
            case BotTextType.SELL_COIN:
                text = Common.ColorText(_card.sellCoin.ToString(), new Color(1.0f, 1.0f, 0.321f, 1.0f)); // Yellow
                break;
            case BotTextType.MERGE_EXP:
                text = Common.ColorText(_card.mergeExp.ToString(), new Color(0.275f, 1.0f, 1.0f, 1.0f)); // Cyan
                break;
            case BotTextType.SKILL_LV:
                text = Common.ColorText(_card.skillLevel.ToString(), new Color(0.275f, 1.0f, 1.0f, 1.0f)); // Cyan
                break;
            case BotTextType.EXTRACTABLE_SOUL:
                text = Common.ColorText(_card.extractableSoul.ToString(), new Color(0.275f, 1.0f, 1.0f, 1.0f)); // Cyan
                break;
            case BotTextType.RARITY:
                text = Common.ColorText(_card.star.ToString(), new Color(0.275f, 1.0f, 0.275f, 1.0f)); // Bright Green
                // Rarity and size cells alternate with the level string as their phase.
                phase = _LevelString();
                break;
            case BotTextType.SIZE:
                text = Common.ColorText(_card.size.ToString(), new Color(0.275f, 1.0f, 0.275f, 1.0f)); // Bright Green
                phase = _LevelString();
                break;
            case BotTextType.TOKEN_EXCHANGE:
                text = _card.monsterIdName.ToString();

                // Remaining exchanges are the event limit minus this monster's exchanged count.
                // With limit 5 and 2 exchanged, 3 remain. A monster never exchanged shows the full
                // limit.
                int exchangeRemain = 0;
                if (Game.runtimeData.user.tokenExchangedInfo.ContainsKey(_card.monsterId))
                {
                    exchangeRemain = Game.runtimeData.tokenExchangeMonsterEventInfo.monsterLimit - Game.runtimeData.user.tokenExchangedInfo[_card.monsterId];
                }
                else
                {
                    exchangeRemain = Game.runtimeData.tokenExchangeMonsterEventInfo.monsterLimit;
                }
                Debug.Log("exchangeRemain = Game.runtimeData.tokenExchangeMonsterEventInfo.monsterLimit = " + exchangeRemain + " monster id " + _card.monsterId);

                phase = Locale.t("LABEL_1458", "@num1", exchangeRemain);
                break;
            default:
                break;
        }

        // The refine icon is refreshed on every call, since it depends on the same card.
        SetRefineIcon(_card);

        addOn.BotText_TC.gameObject.SetActive(true);
        // A card bonus takes priority over any phase, so rarity, size and token cells with a bonus
        // show the bonus instead of their phase.
        if (_card.bonus > 0 && type != BotTextType.SELL_COIN && type != BotTextType.MERGE_EXP)
        {
            PresetAnimation.TextToggle.Start(addOn.BotText_TC, text, Common.ColorText("+<i>" + _card.bonus + "</i>", 255, 255, 255, 255));
        }
        else
        {
            if (string.IsNullOrEmpty(phase))
            {
                addOn.BotText_TC.Text = text;
            }
            else
            {
                PresetAnimation.TextToggle.Start(addOn.BotText_TC, text, phase);
            }
        }
    }

    // Supports multicolor text. Usage same as SetBotText().
    public void SetBotTextForMask(string text)
    {
        if (addOn.BotTextForMask_TC != null)
        {
            addOn.BotTextForMask_TC.textmesh.fontStyle = FontStyle.Normal;
            addOn.BotTextForMask_TC.Text = text;
        }
    }

    // Supports multicolor text. Usage same as SetBotText().
    public void SetBotTextForMask(string[] texts, FontStyle fontStyle = FontStyle.Normal)
    {
        // An empty array is ignored and leaves the mask text and its visibility unchanged.
        if (addOn.BotTextForMask_TC != null && texts.Length > 0)
        {
            addOn.BotTextForMask_TC.gameObject.SetActive(true);
            addOn.BotTextForMask_TC.textmesh.fontStyle = fontStyle;
            Common.SetNormalText(addOn.BotTextForMask_TC, texts);
        }
    }

    // Supports multicolor text. Usage same as SetBotText().
    public void SetBotTextForMask(BotTextType type)
    {
        // Mask version of SetBotText. Instead of alternating, the stat, the level phase and the
        // bonus are collected as separate parts for Common.SetNormalText. SKILL_LV and
        // TOKEN_EXCHANGE add nothing here, so the text object is activated with no new text.
        if (addOn.BotTextForMask_TC != null)
        {
            string text = string.Empty;
            List<string> texts = new List<string>();

            bool isAllMax = _card.isAllMax();
            if (isAllMax && type == BotTextType.LEVEL)
            {
                addOn.BotTextForMask_TC.textmesh.fontStyle = FontStyle.BoldAndItalic;
            }
            else
            {
                addOn.BotTextForMask_TC.textmesh.fontStyle = FontStyle.Normal;
            }

            string phase = string.Empty;

            switch (type)
            {
                case BotTextType.LEVEL:
                    texts.Add(_LevelString());
                    break;
                case BotTextType.HP:
                    texts.Add(Common.ColorText(_card.HP.ToString(), new Color(0.275f, 1.0f, 0.275f, 1.0f))); // Bright Green
                    break;
                case BotTextType.ATTACK:
                    texts.Add(Common.ColorText(_card.attack.ToString(), new Color(0.275f, 1.0f, 0.275f, 1.0f))); // Bright Green
                    break;
                case BotTextType.RECOVER:
                    texts.Add(Common.ColorText(_card.recover.ToString(), new Color(0.275f, 1.0f, 0.275f, 1.0f))); // Bright Green
                    break;
                case BotTextType.SELL_COIN:
                    texts.Add(Common.ColorText(_card.sellCoin.ToString(), new Color(1.0f, 1.0f, 0.321f, 1.0f))); // Yellow
                    break;
                case BotTextType.MERGE_EXP:
                    texts.Add(Common.ColorText(_card.mergeExp.ToString(), new Color(0.275f, 1.0f, 1.0f, 1.0f))); // Cyan
                    break;
                case BotTextType.EXTRACTABLE_SOUL:
                    texts.Add(Common.ColorText(_card.extractableSoul.ToString(), new Color(0.275f, 1.0f, 1.0f, 1.0f))); // Cyan
                    break;
                case BotTextType.RARITY:
                    texts.Add(Common.ColorText(_card.star.ToString(), new Color(0.275f, 1.0f, 0.275f, 1.0f))); // Bright Green
                    texts.Add(_LevelString());
                    break;
                case BotTextType.SIZE:
                    texts.Add(Common.ColorText(_card.size.ToString(), new Color(0.275f, 1.0f, 0.275f, 1.0f))); // Bright Green
                    texts.Add(_LevelString());
                    break;
                default:
                    break;
            }

            if (_card.bonus > 0 && type != BotTextType.SELL_COIN && type != BotTextType.MERGE_EXP)
            {
                texts.Add(Common.ColorText("+<i>" + _card.bonus + "</i>", 255, 255, 255, 255));
            }
            SetRefineIcon(_card);

            addOn.BotTextForMask_TC.gameObject.SetActive(true);
            if (texts.Count > 0)
            {
                Common.SetNormalText(addOn.BotTextForMask_TC, texts.ToArray());
            }

        }
    }

    /// <summary>
    /// A maxed card gets a gold localized label. Otherwise it is "Lv." plus levelString, tinted
    /// yellow once level reaches maxLevel (e.g. 50 of 50) and white below. A leading space is added
    /// when a refine icon is shown.
    /// </summary>
    string _LevelString()
    {
        string text = string.Empty;

        bool isAllMax = _card.isAllMax();
        string spriteLabel = "Lv.";
        if (_card.isRefineAvailable && _card.refineLevel > 0)
        {
            spriteLabel = " " + spriteLabel;
        }

        if (isAllMax)
        {
            text = Common.ColorText(" " + Locale.t("LABEL_614"), new Color(1.0f, 0.8f, 0.0f, 1.0f));
        }
        else
        {
            text = Common.ColorText(spriteLabel + _card.levelString, new Color(1.0f, 1.0f, _card.level >= _card.maxLevel ? 0.321f : 1.0f, 1.0f));
        }
        
        return text;

    }

    /// <summary>
    /// Story-mode bottom text. It enables the background and, for card cells, updates the refine
    /// and story icons before the text is written.
    /// </summary>
    public void SetStoryBotText(string text)
    {
        addOn.BotText_TC.textmesh.fontStyle = FontStyle.Normal;
        addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = true;

        if (_card != null){
            SetRefineIcon(_card);
            SetStorySystemIcon(_card);
        }

        addOn.BotText_TC.gameObject.SetActive(true);
        addOn.BotText_TC.Text = text;
    }

    public void SetStoryBotTextForMask(string text)
    {
        if (addOn.BotTextForMask_TC != null)
        {
            addOn.BotTextForMask_TC.textmesh.fontStyle = FontStyle.Normal;
            addOn.textBackground_Sprite.GetComponent<Renderer>().enabled = true;

            if (_card != null){
                SetRefineIcon(_card);
                SetStorySystemIcon(_card);
            }   

            addOn.BotTextForMask_TC.gameObject.SetActive(true);
            addOn.BotTextForMask_TC.Text = text;
        }
    }

    /// <summary>
    /// For story-enabled cards, an unrefined card gets the story book icon. A refined one instead
    /// has its refine sprite moved to (90, -10, -30), which overrides the position SetRefineIcon
    /// sets when the story setters call it first.
    /// </summary>
    public void SetStorySystemIcon(Card card)
    {
        if (card.isStoryAvailable)
        {
            if (card.refineLevel < 1)
            {
                addOn.storyBook_Sprite.gameObject.SetActive(true);
            }
            else
            {
                addOn.refineLevel_Sprite.gameObject.transform.localPosition = new Vector3(90f, -10f, -30f);
            }
        }
    }

    /// <summary>
    /// Delegates the refine sprite to RefineSystem using the cell's collection. A refined card's
    /// sprite is then placed at (0, -96, -30).
    /// </summary>
    public void SetRefineIcon(Card card)
    {
        RefineSystem.levelIconController(card, _dci.collectionData, addOn.refineLevel_Sprite, true);
        if (card.isRefineAvailable && card.refineLevel > 0) 
        {
            addOn.refineLevel_Sprite.transform.localPosition = new Vector3(0f, -96f, -30f); 
        }
    }

    /// <summary>
    /// Needs _card for the cooldown case, which reads the first normal skill's cooldown. The middle
    /// label is activated whichever type is chosen.
    /// </summary>
    public void SetMidText(MidTextType type)
    {
        string text = string.Empty;

        switch (type)
        {
            case MidTextType.CD:
                text = Common.ColorText("CD: " + _card.normalSkillWithIndex(0).cooldown, new Color(1.0f, 1.0f, 0.0f, 1.0f)); // Yellow
                break;
            case MidTextType.REQUIREMENT_FAIL_LEVEL:
                text = Common.ColorText(Locale.t("LABEL_1707"), new Color(1.0f, 0.0f, 0.0f, 1.0f)); // Red
                break;
            case MidTextType.REQUIREMENT_FAIL_SKILLLEVEL:
                text = Common.ColorText(Locale.t("LABEL_1708"), new Color(1.0f, 0.0f, 0.0f, 1.0f)); // Red
                break;
            default:
                break;
        }

        addOn.midText_TC.gameObject.SetActive(true);
        addOn.midText_TC.Text = text;
    }

    /// <summary>
    /// Colors the card frame and the sprite view. It dereferences _cardIcon, so a card setup must
    /// have created it.
    /// </summary>
    public void SetColor(Color in_color)
    {
        _cardIcon.frame_Sprite.color = in_color;
        _cardIcon.cardIconSpriteView.BaseColor = in_color;
    }

    /// <summary>
    /// The LessHpCanUse prefab is loaded from Resources and instantiated once. Later calls
    /// reactivate that instance. Each call re-parents it under cardIsSameSkillEffect_T at local z
    /// -1 with unit scale.
    /// </summary>
    public void SetSameSkillVisualEffect()
    {
        if (_lessHPCanUseEffect == null)
        {
            _lessHPCanUseEffect = (Instantiate(Resources.Load("LessHpCanUse")) as GameObject).GetComponent<LessHpCanUseControl>();
        }
        else
        {
            _lessHPCanUseEffect.gameObject.SetActive(true);
        }

        if (_lessHPCanUseEffect != null)
        {
            // Assigning parent keeps the world position, so the local position and scale are reset
            // right after.
            _lessHPCanUseEffect.gameObject.transform.parent = addOn.cardIsSameSkillEffect_T;
            _lessHPCanUseEffect.gameObject.transform.localPosition = new Vector3(0, 0, -1);
            _lessHPCanUseEffect.gameObject.transform.localScale = Vector3.one;
        }
        else
        {
            Watchdog.LogError("GridViewDataCardIcon: Cannot load LessHpCanUse prefab.");
        }
    }

    /// <summary>
    /// Hides the effect but keeps the instance for the next SetSameSkillVisualEffect.
    /// </summary>
    public void RemoveSameSkillVisualEffect()
    {
        if (_lessHPCanUseEffect != null)
        {
            _lessHPCanUseEffect.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Stopping existing tweens first keeps repeated calls from stacking animations. With a bonus,
	/// the chain shows a static "chain_on" sprite. Without one, "chain_off" pulses its alpha from 0
	/// to 1 and back every 1.5 s with easeOutQuart.
	/// </summary>
	public void SetChainEffect(bool display = true, bool hasBonus = false)
	{
		if (display) {
			addOn.chain.gameObject.SetActive (display);

			iTween.Stop (addOn.chain.gameObject);

			if (hasBonus) {
				addOn.chain.spriteId = addOn.chain.GetSpriteIdByName("chain_on");
				return;
			}

			addOn.chain.spriteId = addOn.chain.GetSpriteIdByName("chain_off");

			iTween.ValueTo (addOn.chain.gameObject, iTween.Hash (
				"from", 0.0f,
				"to", 1.0f,
				"time", 1.5f,
				"loopType", "pingPong",
				"easeType", "easeOutQuart",
				"onupdate", (System.Action<object>)((v) => {
					addOn.chain.color = new Color (1.0f, 1.0f, 1.0f, (float)v);
				})
			));
		}
		else {
			addOn.chain.gameObject.SetActive (display);

			iTween.Stop (addOn.chain.gameObject);
		}
	}

	/// <summary>
	/// Needs a card and a buff record for this monster and type. Attack buffs show battlePointBuff
	/// as a percentage, e.g. 15 gives "15%". Defense buffs show only when rankGroup is above 5, so
	/// the default -1 never shows them. Sprite ids are looked up through the chain sprite's
	/// collection.
	/// </summary>
	public void SetArenaBuffEffect(bool active, ArenaManager.ArenaBuffType buffType, int rankGroup = -1)
	{
		if (active && _card != null && ArenaManager.GetInstance().GetArenaMonsterBuff(_card.monsterId, buffType) != null)
        {
			ArenaManager.ArenaMonsterBuff buff = ArenaManager.GetInstance().GetArenaMonsterBuff(_card.monsterId, buffType);
			if (buffType == ArenaManager.ArenaBuffType.ATTACK)
            {
				addOn.arenaBuff_Sprite.spriteId = addOn.chain.GetSpriteIdByName("ArenaBuff");
				addOn.arenaBuff_Sprite.gameObject.SetActive(true);
				addOn.arenaBuff_TC.Text = buff.battlePointBuff.ToString() + "%";
			}
			else if (rankGroup > 5)
            {
				addOn.arenaBuff_Sprite.spriteId = addOn.chain.GetSpriteIdByName("defenseBuff");
				addOn.arenaBuff_Sprite.gameObject.SetActive(true);
				addOn.arenaBuff_TC.Text = buff.defenseBuff.ToString()+"%";
			}

			addOn.arenaBuff_TC.Commit ();
			return;
		}

		// Inactive, missing-card and no-buff cases all hide the buff sprite. A buff that matches
		// neither branch leaves the sprite as it was.
		addOn.arenaBuff_Sprite.gameObject.SetActive (false);
	}
}
