/*
 * Runs a popup for choosing a card's skin, and a second popup variant that shows a card's
 * reference text. ShowSkin or ShowRef starts a coroutine that lays out the panel while its base is
 * scaled to zero, waits one frame, then fades in a dark foreground block and scales the base up.
 * Tap handlers on the close colliders are attached only after that scale-up. Tapping a skin option
 * only records _selectedSkin; the confirm button writes it to the card and rewrites matching
 * entries in the user's card list. With more than two skin options, a scroll is driven by global
 * finger events that are attached during setup and detached in _Dismiss.
 */
using static DialogBuilder;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TOS;
using UnityEngine;

public class CharacterSkinPanel : iMonoBehaviour
{
    protected Transform      _transform;
    public GameObject base_GO;
    Transform _base_T;
    public Transform Top_T;
    public Transform Bottom_T;

    Renderer _base_Renderer;
    public BoxCollider boxCollider;
    public BoxCollider[] boxCollider_WholeScreen;
    tk2dSlicedSprite sprite;

    public TextContent name_TC;

    public GameObject texture_GO;

    public Transform confirm_root_T;
    public Transform cancel_root_T;
    public Transform icons_root_T;

    public TextContent dec_TC;

    public tk2dSprite foregroundBlock_Sprite;

    string name = string.Empty;

    float DIALOG_X_LIMIT = 250.0f;
    float CARDICON_X_SIZE = 100.0f;
    float FOREGROUND_FADE_LASTING = 0.3f;
    float FADE_LASTING = 1.5f;
    float MONSTER_FADE_LASTING = 1.2f;

    /// <summary>
    /// One CardSkinOption per skin, with the default skin at index 0. FadeInForeground's completion
    /// sets every entry to full scale.
    /// </summary>
    private List<CardSkinOption> options = new List<CardSkinOption>();
    /// <summary>
    /// Skin id applied on confirm. Setup sets it from the option matching the card's current skin,
    /// and each option tap updates it.
    /// </summary>
    private int _selectedSkin = 0;
    /// <summary>
    /// The card's skin id when the panel opened. It is compared with _selectedSkin to decide
    /// whether onSuccess runs.
    /// </summary>
    private int _defItem = 0;
    private float bufferY = Common.CARD_MONSTER_SKIN_WINDOW_BUFFER_Y;

    public GameObject maskTop;
    public GameObject maskBottom;
    private iScroll scroll;
    private BoxCollider collider;
    private ScrollBarDialog scrollBar;

    /// <summary>
    /// Builds the skin panel with everything hidden: the base and every option start at zero scale
    /// so that _Prompt and FadeInForeground can reveal them later.
    /// </summary>
    void SetupSkin(Card card, string in_Name, Transform parentTo, Action onSuccess = null, tk2dSprite foreground = null)
    {
        // On ratios other than 4:3 the border object is hidden here, and _Dismiss shows it again
        // under the same test, so the two checks must stay paired.
        if (Common.RATIO != "4:3")
        {
            MenuLayer.GetInstance().androidBorder_GO.gameObject.SetActive(false);
        }

        _transform = transform;
        _transform.parent = parentTo;
        _transform.localPosition = new Vector3(0.0f, bufferY, -200.0f);
        _transform.localScale = Vector3.one;

        _base_T        = base_GO.GetComponent<Transform>();
        _base_Renderer = base_GO.GetComponent<Renderer>();
        sprite = base_GO.GetComponent<tk2dSlicedSprite>();

        name = in_Name;
        if (foreground != null)
        {
            foregroundBlock_Sprite = foreground;
        }

        name_TC.Text = name;

        // Update active skin
        _defItem = card.skinId;

        // Confirm button
        SingleButton confirmButton = SingleButton.Create(confirm_root_T);
        confirmButton.SetUp(Locale.t("LABEL_OK"));
        // Kill only starts the fade-out and the shrink tween, and the object is destroyed in that
        // tween's completion, so the rest of this delegate still runs to the end.
        confirmButton.onTap = delegate
        {
            this.Kill();

            // Captured before skinId changes so that list entries stored under the old string can
            // be found and replaced with the new one.
            string oldRefId = card.ToString();

            card.skinId = _selectedSkin; // apply the new skin

            #region transform card
            // For a card in any of these three transfiguration states, the pre-transfiguration
            // card gets the chosen skin in skinId2, and its stored entry is rewritten the same
            // way.
            if (card.transfigurationStatus == Monster.TransfigurationStatus.HasBeenTransfiguration ||
                card.transfigurationStatus == Monster.TransfigurationStatus.FirstDoubleTransfiguration ||
                card.transfigurationStatus == Monster.TransfigurationStatus.SecondDoubleTransfiguration
                )
            {
                string cardBeforeTransfigurationOldRefId = card.cardBeforeTransfiguration.ToString();

                card.cardBeforeTransfiguration.skinId2 = _selectedSkin;
              
                // to correct the card's skin for card before transfiguration
                if (Game.runtimeData.userJson != null && Game.runtimeData.userJson.cards.Contains(cardBeforeTransfigurationOldRefId))
                {
                    // Replaces every matching entry, not just the first, so duplicate strings are
                    // all updated; the Contains test skips the loop when nothing matches.
                    for (int i = 0; i < Game.runtimeData.userJson.cards.Count(); i++)
                    {
                        if (Game.runtimeData.userJson.cards[i] == cardBeforeTransfigurationOldRefId)
                        {
                            Game.runtimeData.userJson.cards[i] = card.cardBeforeTransfiguration.ToString();
                        }
                    }
                }
            }
            #endregion

            // to correct the card's skin
            if (Game.runtimeData.userJson != null && Game.runtimeData.userJson.cards.Contains(oldRefId))
            {
                for (int i = 0; i < Game.runtimeData.userJson.cards.Count(); i++)
                {
                    if (Game.runtimeData.userJson.cards[i] == oldRefId)
                    {
                        Game.runtimeData.userJson.cards[i] = card.ToString();
                    }
                }
            }


            AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);


            // Runs only when the skin actually changed. For example, opening with skin 3 and
            // confirming 3 closes the panel without calling onSuccess.
            if (onSuccess != null && _defItem != _selectedSkin)
            {
                onSuccess();
            }
        };

        // Cancel button
        SingleButton cancelButton = SingleButton.Create(cancel_root_T);
        cancelButton.SetUp(Locale.t("LABEL_CANCEL"));
        // Cancel closes the panel without touching the card.
        cancelButton.onTap = delegate
        {
            this.Kill();
            AudioController.sfx.Play(SfxId.BACK_PRESS);
        };


        // If there is no skin list, no options are built, y_buffer stays 0, and the frame keeps
        // its base size.
        int[] skinList = MonsterSkinManager.GetInstance().GetSkinIdsOfMonsterId(card.monsterId);

        float y_buffer = 0.0f;

        if (skinList != null)
        {
            // Card skins
            int[] skinIds = new int[skinList.Length + 1];

            // Default skin
            skinIds[0] = 0;
            for (int i = 0; i < skinList.Length; i++)
            {
                skinIds[i + 1] = skinList[i];
            }

            // Half the total height of all options, used to center the list when there are two
            // options or fewer.
            y_buffer = skinIds.Length * CardSkinOption.GetHeight() / 2.0f;

            options = new List<CardSkinOption>();
            for (int i = 0; i < skinIds.Length; i++)
            {
                CardSkinOption option = ResourcesManager.PrefabLoader.Load<CardSkinOption>(ResourcesManager.PrefabLoader.ID.CardSkinOption_Prefab);

                // Get monster ID
                int monsterId = card.monsterId;
                // A non-default skin may have its own monster id, used here only for the localized
                // name; the default skin uses the card's own id.
                if (skinIds[i] > 0)
                {
                    monsterId = MonsterSkinManager.GetInstance().GetSkinMonsterIdWithSkinId(skinIds[i]);
                }
                string name2 = Locale.t("MONSTER_" + monsterId);

                // The preview card keeps the base monster id but carries this option's skin id.
                // Selecting clears every option's flag and then sets this one, so exactly one
                // stays selected.
                option.Init(new Card(card.monsterId, 1, 1, 0, 0, skinIds[i], 0, false, 0), name2, delegate
                {
                    AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);

                    _selectedSkin = option.GetCardSkinID();

                    options.ForEach((thisOption) =>
                    {
                        thisOption.selected = false;
                    });
                    option.selected = true;
                });

                option.onTap = delegate
                {
                    option.onSelectedAction();
                };

                options.Add(option);

                // Set parent
                option.transform.parent = icons_root_T;

                // With more than two options, the first option sits 1.25 option heights above
                // center and the rest stack downward. Otherwise the list is centered: two options
                // of height h give y_buffer h, so the options sit at h and 0.
                if (skinIds.Length > 2)
                {
                    option.transform.localPosition = new Vector3(0.0f, 2.5f * CardSkinOption.GetHeight() / 2.0f - CardSkinOption.GetHeight() * i, -120.0f);
                }
                else
                {
                    option.transform.localPosition = new Vector3(0.0f, y_buffer - CardSkinOption.GetHeight() * i, -120.0f);
                }

                option.transform.localScale = Vector3.zero;

                // Preselects the option for the current skin. If none matches, _selectedSkin keeps
                // its earlier value, which is 0 on a new panel.
                if (skinIds[i] == _defItem)
                {
                    option.selected = true;
                    _selectedSkin = option.GetCardSkinID();
                }
            }

            if (skinIds.Length > 2)
            {
                // In the scrolling case the frame grows only by a 2.5-option window. For example,
                // five options of height h give content height 5h, a visible height of 2.5h, and
                // y_buffer 1.25h.
                y_buffer = 2.5f * CardSkinOption.GetHeight() / 2.0f;

                // Removes any earlier subscriptions before adding new ones, so the handlers are
                // not attached twice.
                if (scroll != null)
                {
                    iTouch.onGlobalFingerDown -= _OnFingerDown;
                    iTouch.onGlobalFingerMove -= _OnFingerMove;
                    iTouch.onGlobalFingerUp -= _OnFingerUp;
                }

                // The collider is sized to the scroll window; _OnFingerMove forwards moves only
                // while a Collider is found on this object.
                collider = base.gameObject.AddComponent<BoxCollider>();
                collider.size = new Vector3(400, 2.5f * CardSkinOption.GetHeight(), 0.0f);

                // Init the scroll
                scroll = new iScroll(icons_root_T.gameObject, skinIds.Length * CardSkinOption.GetHeight(), 2.5f * CardSkinOption.GetHeight(), null, null);

                iTouch.onGlobalFingerDown += _OnFingerDown;
                iTouch.onGlobalFingerMove += _OnFingerMove;
                iTouch.onGlobalFingerUp += _OnFingerUp;
            }

        }

        // Top and Bottom each move outward by y_buffer and the sprite grows by twice that, so the
        // frame encloses the added content.
        Top_T.localPosition += new Vector3(0.0f, y_buffer, 0.0f);
        Bottom_T.localPosition -= new Vector3(0.0f, y_buffer, 0.0f);

        sprite.dimensions = new Vector2(sprite.dimensions.x, sprite.dimensions.y + y_buffer * 2.0f);
        sprite.transform.localPosition = Vector3.zero + new Vector3(0.0f, 0.0f, 0.0f);

        base_GO.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);

        // Stops any tween still running on the shared foreground before FadeInForeground restarts
        // it.
        iTween.Stop(foregroundBlock_Sprite.gameObject);
    }

    public void ShowSkin(Card card, Transform parentTo, Action onSuccess = null, tk2dSprite foreground = null)
    {
        StartCoroutine(_ShowSkin(card, parentTo, onSuccess, foreground));
    }

    IEnumerator _ShowSkin(Card card, Transform parentTo, Action onSuccess = null, tk2dSprite foreground = null)
    {
        Watchdog.Log("---=== Start Setup ===---");
        SetupSkin(card, card.name, parentTo, onSuccess, foreground);
        Watchdog.Log("---=== End Setup ===---");

        // Layout and reveal happen on different frames: setup runs first, and the fade and
        // scale-up start one frame later.
        yield return null;

        FadeInForeground();
        _Prompt();
    }

    #region
    /// <summary>
    /// Same frame layout as SetupSkin, but the body is card.reference under a localized label, and
    /// the panel is sized by the rendered text height.
    /// </summary>
    void SetupRef(Card card, string in_Name, Transform parentTo, Action onSuccess = null, tk2dSprite foreground = null)
    {
        _transform = transform;
        _transform.parent = parentTo;
        _transform.localPosition = new Vector3(0.0f, 0.0f, -200.0f);

        _base_T = base_GO.GetComponent<Transform>();
        _base_Renderer = base_GO.GetComponent<Renderer>();
        sprite = base_GO.GetComponent<tk2dSlicedSprite>();

        name = in_Name;
        if (foreground != null)
        {
            foregroundBlock_Sprite = foreground;
        }
        name_TC.Text = Locale.t("DIALOG_378");

        dec_TC.Text = Locale.t("LABEL_757") + "\n" + card.reference;
        // yBuffer is half the text height minus 50. Text 180 units tall gives 40, so the frame
        // grows by 80; text shorter than 100 units gives a negative value and shrinks the frame.
        float yBuffer = -50.0f;
        yBuffer += dec_TC.textmesh_Renderer.bounds.size.y / 2.0f;
        dec_TC.transform.localPosition += new Vector3(0.0f, yBuffer, 0.0f);

        Top_T.localPosition += new Vector3(0.0f, yBuffer, 0.0f);
        Bottom_T.localPosition -= new Vector3(0.0f, yBuffer, 0.0f);

        sprite.dimensions = new Vector2(sprite.dimensions.x, sprite.dimensions.y + yBuffer * 2.0f);
        sprite.transform.localPosition = Vector3.zero + new Vector3(0.0f, 0.0f, 0.0f);

        base_GO.transform.localScale = new Vector3(0.0f, 0.0f, 0.0f);

        iTween.Stop(foregroundBlock_Sprite.gameObject);
    }

    public void ShowRef(Card card, Transform parentTo, Action onSuccess = null, tk2dSprite foreground = null)
    {
        StartCoroutine(_ShowRef(card, parentTo, onSuccess, foreground));
    }

    IEnumerator _ShowRef(Card card, Transform parentTo, Action onSuccess = null, tk2dSprite foreground = null)
    {
        Watchdog.Log("---=== Start Setup ===---");
        SetupRef(card, card.name, parentTo, onSuccess, foreground);
        Watchdog.Log("---=== End Setup ===---");

        yield return null;

        FadeInForeground();
        _Prompt();
    }
    #endregion

    /// <summary>
    /// Resets the block, then ramps its alpha from 0 to 0.8 over 0.25 s. The skin options are
    /// scaled to full size only when this ramp completes.
    /// </summary>
    public void FadeInForeground()
    {
        ResetForeground();
        foregroundBlock_Sprite.gameObject.SetActive(true);

        iTween.ValueTo(foregroundBlock_Sprite.gameObject, iTween.Hash(
            "from", 0f,
            "to", 0.8f,
            "time", 0.25f,
            "easetype", iTween.EaseType.linear,
            "onupdate", (object newVal) =>
            {
                foregroundBlock_Sprite.color = new Color(0, 0, 0, (float)newVal);
            },
            "oncomplete", (object newVal) =>
            {
                options.ForEach((thisOption) =>
                {
                    thisOption.transform.localScale = Vector3.one;
                });
            }
        ));
    }

    /// <summary>
    /// Ramps alpha from 0.8 down to 0 over FOREGROUND_FADE_LASTING, then ResetForeground hides the
    /// block.
    /// </summary>
    public void FadeOutForeground()
    {
        iTween.Stop(foregroundBlock_Sprite.gameObject);

        iTween.ValueTo(foregroundBlock_Sprite.gameObject, iTween.Hash(
            "from", 0.8f,
            "to", 0f,
            "time", FOREGROUND_FADE_LASTING,
            "easetype", iTween.EaseType.linear,
            "onupdate", (object newVal) =>
            {
                foregroundBlock_Sprite.color = new Color(0, 0, 0, (float)newVal);
            },
            "oncomplete", (object newVal) =>
            {
                ResetForeground();
            }
        ));
    }

    public void ResetForeground()
    {
        iTween.Stop(foregroundBlock_Sprite.gameObject);
        foregroundBlock_Sprite.color = new Color(0, 0, 0, 0);
        foregroundBlock_Sprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Fade-out and dismissal run at the same time, both on 0.25–0.3 s tweens.
    /// </summary>
    public void Kill()
    {
        FadeOutForeground();
        _Dismiss();
    }

    /// <summary>
    /// Close handlers are attached only after the scale-up completes, so taps during the opening
    /// animation do nothing. The far clip plane is set to 1900 here and restored to 2200 in
    /// _Dismiss.
    /// </summary>
    void _Prompt()
    {
        iTween.ScaleTo(base_GO, iTween.Hash(
            "scale", new Vector3(1.0f, 1.0f, 1.0f),
            "time", 0.25f,
            "oncomplete", (object newVal) =>
            {
                // Added with +=, while _Dismiss clears them by assigning null.
                boxCollider.GetComponent<Button>().onTap += () =>
                {
                    Kill();

                    AudioController.sfx.Play(SfxId.BACK_PRESS);
                };

                for (int i = 0; i < boxCollider_WholeScreen.Length; i++)
                {
                    boxCollider_WholeScreen[i].GetComponent<Button>().onTap += () =>
                    {
                        Kill();

                        AudioController.sfx.Play(SfxId.BACK_PRESS);
                    };
                }

                Watchdog.Log("Prompt finish");

                MenuLayer.getCamera().farClipPlane = 1900.0f;
            }
        ));
    }

    /// <summary>
    /// Detaches finger input and tap handlers first, so nothing reacts while the panel shrinks.
    /// Destroy is deferred to the end of the frame by Unity, so in_completeAction still runs after
    /// it in the same callback.
    /// </summary>
    void _Dismiss(System.Action in_completeAction = null)
    {
        iTouch.onGlobalFingerDown -= _OnFingerDown;
        iTouch.onGlobalFingerMove -= _OnFingerMove;
        iTouch.onGlobalFingerUp -= _OnFingerUp;

        boxCollider.GetComponent<Button>().onTap = null;

        for (int i = 0; i < boxCollider_WholeScreen.Length; i++)
        {
            boxCollider_WholeScreen[i].GetComponent<Button>().onTap = null;
        }

        MenuLayer.getCamera().farClipPlane = 2200.0f;

        if (Common.RATIO != "4:3")
        {
            MenuLayer.GetInstance().androidBorder_GO.gameObject.SetActive(true);
        }

        iTween.ScaleTo(base_GO, iTween.Hash(
            "scale", new Vector3(0.0f, 0.0f, 1.0f),
            "time", 0.25f,
            "oncomplete", (object newVal) =>
            {
                Destroy(gameObject);

                if (in_completeAction != null)
                {
                    in_completeAction();
                }
            }
        ));
    }

    /// <summary>
    /// Advances the scroll each frame once SetupSkin has created one.
    /// </summary>
    void Update()
    {
        if (scroll != null)
        {
            scroll.OnUpdate();
        }
    }

    /// <summary>
    /// The position goes through SF.getRelativeVector before it reaches the scroll.
    /// </summary>
    void _OnFingerDown(Vector2 fingerPos)
    {
        this.scroll.OnFingerDown(SF.getRelativeVector(fingerPos, null, false));
    }

    void _OnFingerMove(Vector2 fingerPos)
    {
        // Moves are forwarded only while this object still has a Collider, which SetupSkin adds
        // only in the scrolling case.
        if (this.gameObject != null && this.gameObject.GetComponent<Collider>() != null)
        {
            this.scroll.OnFingerMove(SF.getRelativeVector(fingerPos, null, false), false);
        }
    }

    void _OnFingerUp()
    {
        this.scroll.OnFingerUp();
    }
}
