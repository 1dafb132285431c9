/*
 * Shows a rune essence as a full-screen card that grows in, waits for a tap, then shrinks away.
 * Setup must run first: it adjusts the frame blocks and colliders for the header/footer gap, fills
 * the info frame and creates the hidden icon object. PopUp, or CardGet's longer animation for
 * rarities above 3 or when forced, shows the card, calls Prompt then Prompted on the caller's Flow
 * and arms tapDetection. A normal tap or back press hands the essence and a PopDown callback to
 * Flow.ShareNewCard_RuneEssence. PopDown calls Dismiss, tweens back, calls Dismissed and destroys
 * the GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using TOS;

public class CardView_RuneEssence : iMonoBehaviour {
    #region Variables

    public CardView_RuneEssence_CardFrame cardFrame;
    /// <summary>
    /// Pivot that every pop tween scales and moves. Its localPosition at the moment PopUp or
    /// PopDown starts is read as the resting point the tween moves toward or away from.
    /// </summary>
    public Transform center;
    public Transform container;
    public tk2dSprite foregroundBlock_Sprite;
    /// <summary>
    /// The _TintColor alpha is written straight into these Material objects, so every renderer
    /// using one of them changes too.
    /// </summary>
    public Material[] effectParticleMaterials;
    private Card _card;
    public Button tapDetection;
    private RuneEssence _runeEssence;
    private CardView_RuneEssenceObject runeEssenceObject;
    public Vector3 runeEssenceDisplayPosition;
    public Vector3 runeEssenceDisplayScale;
    public ResourcesManager.TextureLoader.LiquidableAssets[] bundleAssets;

    // Card View Stuff
    public GameObject textureBlockBottom_GO;
    public GameObject textureBlockTop_GO;
    public GameObject textureBlockLeft_GO;
    public GameObject textureBlockRight_GO;
    public BoxCollider dismissCollider;
    public CardViewController_RuneEssence.Flow flow = new CardViewController_RuneEssence.Flow(false);
    /// <summary>
    /// Where the card shrinks to after a CardGet; CardGet(startCenter, ...) overwrites this default
    /// before it is used.
    /// </summary>
    Vector3 invertoryButtonCenter = new Vector3(170, -900, 0);
    float textureBlockBottomTranslateY = Common.CARD_TEXTURE_BLOCK_BOT_TRANS_Y;
    float textureBlockTopTranslateY = Common.CARD_TEXTURE_BLOCK_TOP_TRANS_Y;
    float textureBlockLeftTranslateX = Common.CARD_TEXTURE_BLOCK_LEFT_TRANS_X;
    float textureBlockRightTranslateX = Common.CARD_TEXTURE_BLOCK_RIGHT_TRANS_X;
    float dismissColliderScaleY = Common.CARD_TEXTURE_BLOCK_DISMISS_COLLIDER_SCALE_Y;
    float bufferY = Common.CARD_RUNE_TAP_BUFFER_Y;

    #endregion

    #region Delegation
    /// <summary>
    /// Each step reads the current transform values and adds to them, so a second call lowers
    /// container by the gap again and raises tapDetection by bufferY again.
    /// </summary>
    public void Setup(RuneEssence runeEssence) {
        container.transform.localPosition = new Vector3(
            container.transform.localPosition.x,
            container.transform.localPosition.y - Common.GetHeaderFooterGapBufferHeight(),
            container.transform.localPosition.z
            );

        // Bottom and top blocks get new y values and left and right blocks new x values from
        // Common; the z of all four is taken from the bottom block.
        textureBlockBottom_GO.transform.localPosition = new Vector3(textureBlockBottom_GO.transform.localPosition.x, textureBlockBottomTranslateY, textureBlockBottom_GO.transform.localPosition.z);
        textureBlockTop_GO.transform.localPosition = new Vector3(textureBlockTop_GO.transform.localPosition.x, textureBlockTopTranslateY, textureBlockBottom_GO.transform.localPosition.z);
        textureBlockLeft_GO.transform.localPosition = new Vector3(textureBlockLeftTranslateX, textureBlockLeft_GO.transform.localPosition.y, textureBlockBottom_GO.transform.localPosition.z);
        textureBlockRight_GO.transform.localPosition = new Vector3(textureBlockRightTranslateX, textureBlockRight_GO.transform.localPosition.y, textureBlockBottom_GO.transform.localPosition.z);
        dismissCollider.size = new Vector3(dismissCollider.size.x, dismissColliderScaleY, dismissCollider.size.z);
        dismissCollider.gameObject.transform.localScale = Vector3.one * 2;

        tapDetection.gameObject.GetComponent<BoxCollider>().size = new Vector3(
            tapDetection.gameObject.GetComponent<BoxCollider>().size.x,
            dismissColliderScaleY,
            tapDetection.gameObject.GetComponent<BoxCollider>().size.z
            );

        tapDetection.gameObject.transform.localPosition = new Vector3(
            tapDetection.gameObject.transform.localPosition.x,
            tapDetection.gameObject.transform.localPosition.y + bufferY,
            tapDetection.gameObject.transform.localPosition.z				
            );

        _CheckAssets();
        cardFrame.Setup(runeEssence);
        gameObject.SetActive(false);

        // Parented to container at the inspector-set display position and scale, then kept hidden.
        // PopUp shows it, while CardGet's animated path leaves it hidden and passes it to the
        // card-changed animation.
        runeEssenceObject = ResourcesManager.PrefabLoader.Load<CardView_RuneEssenceObject>(ResourcesManager.PrefabLoader.ID.CardView_RuneEssenceObject_Prefab);
        runeEssenceObject.transform.parent = container;
        runeEssenceObject.transform.localPosition = runeEssenceDisplayPosition;
        runeEssenceObject.transform.localScale = runeEssenceDisplayScale;
        runeEssenceObject.SetActive(false);

        _runeEssence = runeEssence;
        runeEssenceObject.Setup(runeEssence);
    }

    public void ShowEffect(bool isShow)
    {
        StartCoroutine(_showEffect(isShow));
    }

    /// <summary>
    /// Showing waits half a second and then sets every tint alpha to 1, while hiding sets 0 with no
    /// wait. PopUp's tween also writes this alpha on every update, so the value left on screen is
    /// whichever write comes last.
    /// </summary>
    IEnumerator _showEffect(bool isShow)
    {
        yield return new WaitForSeconds(isShow ? 0.5f : 0f);

        effectParticleMaterials.ToList().ForEach(material => 
        {
            if (isShow)
            {
                var col = material.GetColor("_TintColor");
                material.SetColor("_TintColor", new Color(col.r, col.g, col.b, 1f));
            }
            else
            {
                var col = material.GetColor("_TintColor");
                material.SetColor("_TintColor", new Color(col.r, col.g, col.b, 0f));
            }
        });
    }

    #endregion

    #region PopUp Runes

    /// <summary>
    /// Replaces any earlier onTap handler. During the rune tutorial's card-click step a tap only
    /// plays a click, advances the tutorial and tells the flow, leaving the card and tap area in
    /// place.
    /// </summary>
    void EnableTapDetection(Action onTap)
    {
        tapDetection.onTap = () =>
        {
            if (Game.runeTutorialMode && RuneTutorialController.currentStep == RuneTutorialController.Step.PHASE1_CARD_CLICK)
            {
                AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
                RuneTutorialController.Continue();
                flow.SetupRuneTutorialPrompted();
            }
            else
            {
                // The back-press hook is cleared and the tap area disabled before handing off, so
                // the handler is not left hooked to a second tap or back press.
                ViewController.SetOverlayCardInfoBackPress(null);
                tapDetection.gameObject.SetActive(false);
                tapDetection.CleanEvents();
                AudioController.sfx.Play(SfxId.BACK_PRESS);

                Flow.ShareNewCard_RuneEssence(_runeEssence, onTap);
            }

        };

        tapDetection.gameObject.SetActive(true);
        ViewController.SetOverlayCardInfoBackPress(tapDetection.onTap);
    }

    /// <summary>
    /// Linear interpolation from startCenter (offset 0) to baseCenter (offset 1), with scale equal
    /// to offset and z kept. For example, start (0,0), base (100,200) and offset 0.5 give position
    /// (50,100) and scale 0.5.
    /// </summary>
    void _cardViewTransform(Vector3 startCenter, Vector3 baseCenter, float offset)
    {
        Vector2 realOffset = new Vector2(
            startCenter.x + (baseCenter.x - startCenter.x) * offset,
            startCenter.y + (baseCenter.y - startCenter.y) * offset
            );
        center.transform.localScale = new Vector3(offset, offset, 1f);
        center.transform.localPosition = new Vector3(
            realOffset.x,
            realOffset.y,
            center.transform.localPosition.z
            );
    }

    public void PopDown()
    {
        PopDown(center.gameObject.transform.localPosition);
    }

    /// <summary>
    /// Dismiss is called before the tween, and Dismissed only after it ends, just before the whole
    /// GameObject is destroyed. The tween takes a third of the sway time.
    /// </summary>
    public void PopDown(Vector3 startCenter)
    {
        ShowEffect(false);
        CardViewController_RuneEssence.FadeOutOverlay(Common.CARDINFO_DIALOG_SWAY_TIME);
        Vector3 baseCenter = center.gameObject.transform.localPosition;
        flow.Dismiss();
        Common.iTweenTo(center.gameObject, Common.CARDINFO_DIALOG_SWAY_TIME / 3, offset => {
            // Inverting the tween value runs the interpolation backward, from the current spot at
            // scale 1 toward startCenter at scale 0; e.g. a tween value of 0.25 gives offset 0.75.
            offset = 1 - offset;
            _cardViewTransform(startCenter, baseCenter, offset);
        }, () => {
            flow.Dismissed();
            Destroy(gameObject);
        });
    }

    public void PopUp(Vector3 startCenter, CardViewController_RuneEssence.Flow flow, bool noDelay = false)
    {
        PopUp(startCenter, startCenter, flow, noDelay);
    }

    public void PopUp(Vector3 startCenter, Vector3 endCenter, CardViewController_RuneEssence.Flow flow, bool noDelay = false)
    {
        this.flow = flow;

        Vector3 baseCenter = center.gameObject.transform.localPosition;
        center.transform.localScale = new Vector3(0, 0, 1f);
        center.transform.localPosition = new Vector3(
            startCenter.x,
            startCenter.y,
            center.transform.localPosition.z
            );

        runeEssenceObject.SetActive(true);
        gameObject.SetActive(true);
        ShowEffect(true);
        flow.Prompt();
        CardViewController_RuneEssence.FadeInOverlay(0.3f);

        // Starts at 0.8 black, but the first tween update sets it to (1 - offset) * 0.5. That
        // gives 0.5 at offset 0 and 0.3 at offset 0.4, and it reaches 0 at the end.
        foregroundBlock_Sprite.color = new Color(0, 0, 0, 0.8f); // set the dark retio be black not 100% transparent.
        foregroundBlock_Sprite.gameObject.SetActive(true);
        // noDelay replaces the one-third sway-time wait with zero; the growth itself lasts the
        // full sway time.
        Common.iTweenTo(center.gameObject, noDelay ? 0f : Common.CARDINFO_DIALOG_SWAY_TIME / 3, Common.CARDINFO_DIALOG_SWAY_TIME, offset =>
        {
            foregroundBlock_Sprite.color = new Color(0, 0, 0, (1 - offset) * 0.5f);
            _cardViewTransform(startCenter, baseCenter, offset);
            effectParticleMaterials.ToList().ForEach(material => {
                var col = material.GetColor("_TintColor");
                material.SetColor("_TintColor", new Color(col.r, col.g, col.b, offset * 0.5f));
            });
        }, () => {
            foregroundBlock_Sprite.gameObject.SetActive(false);
            flow.Prompted();
            EnableTapDetection(() => {
                PopDown(endCenter);
            });

        });

    }

    public void CardGet(Vector3 startCenter, CardViewController_RuneEssence.Flow flow, bool forceShowAnimation)
    {
        // The passed point becomes the shrink target, not a starting point: it is endCenter on the
        // quick path and PopDown's target on the animated path.
        invertoryButtonCenter = startCenter;
        CardGet(flow, forceShowAnimation);
    }

    public void CardGet(CardViewController_RuneEssence.Flow flow, bool forceShowAnimation)
    {
        // Rarity 3 or below takes the quick PopUp unless forced. For example, rare 3 pops up and
        // rare 4 plays the full get animation.
        if (_runeEssence.rare <= 3 && !forceShowAnimation)
        {
            // Added to the caller's flow before PopUp calls flow.Prompt; each call adds another
            // handler to that flow.
            flow.onPrompt += () => {
                AudioController.sfx.Play(SfxId.LUCKYDRAW_MONSTER_NORMAL);
            };
            // Start and base are both the current center, so the card only scales up in place with
            // no movement.
            PopUp(center.gameObject.transform.localPosition, invertoryButtonCenter, flow, true);
        }
        else
        {
            this.flow = flow;

            foregroundBlock_Sprite.gameObject.SetActive(true);
            runeEssenceObject.SetActive(false);
            gameObject.SetActive(true);
            ShowEffect(true);

            // The card starts enlarged at 1.30 with the frame at 28, and both are scaled to 1 once
            // the card-changed animation ends.
            center.transform.localScale = new Vector3(1.30f, 1.30f, 1f);
            cardFrame.transform.localScale = new Vector3(28f, 28f, 1f);
            flow.Prompt();
            Common.iTweenTo(center.gameObject, 0.3f, alpha => {
                alpha = 1 - alpha;
                foregroundBlock_Sprite.color = new Color(0, 0, 0, alpha);

            }, () => {
                foregroundBlock_Sprite.gameObject.SetActive(false);
                iTween.ScaleTo(center.gameObject, iTween.Hash("x", 1.10f, "y", 1.10f, "time", 20f));

                CardView_RuneEssenceGetAnimation runeEssenceGetAnimation = ResourcesManager.PrefabLoader.Load<CardView_RuneEssenceGetAnimation>(ResourcesManager.PrefabLoader.ID.RuneEssenceGetAnimation_Prefab);
                runeEssenceGetAnimation.transform.parent = container;
                runeEssenceGetAnimation.transform.localScale = Vector3.one;
                runeEssenceGetAnimation.transform.localPosition = Vector3.zero;

                CardView_CardChangedAnimation cardChangedAnimation = ResourcesManager.PrefabLoader.Load<CardView_CardChangedAnimation>(ResourcesManager.PrefabLoader.ID.CardChangedAnimation_Prefab);
                cardChangedAnimation.transform.parent = container;
                cardChangedAnimation.transform.localScale = Vector3.one;
                cardChangedAnimation.transform.localPosition = Vector3.zero;
                cardChangedAnimation.SetActive(false);

                // Completion chain: the get animation is destroyed and the card-changed animation
                // shown. When that ends, the flow is told Prompted, the slow zoom is stopped, and
                // frame and card scale to 1 over 1.2 seconds. Only the card's scale completion
                // arms tap detection.
                runeEssenceGetAnimation.Play(_runeEssence, () => {
                    cardChangedAnimation.SetActive(true);
                    Destroy(runeEssenceGetAnimation.gameObject);
                    cardChangedAnimation.Play(_runeEssence, runeEssenceObject, () => {
                        flow.Prompted();
                        iTween.Stop(center.gameObject, false);
                        cardFrame.gameObject.SetActive(true);
                        iTween.ScaleTo(cardFrame.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 1.2f,
                            "oncomplete", (Action<System.Object>)(newVal => {
                                AudioController.sfx.Play(SfxId.MONSTER_EVOLVE_05);

                            })
                            ));
                        iTween.ScaleTo(center.gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 1.2f,
                            "oncomplete", (Action<System.Object>)(newVal => {
                                EnableTapDetection(() => {
                                    PopDown(invertoryButtonCenter);
                                });
                            })
                            ));
                    });
                });
            });

        }
    }
    #endregion

    void _CheckAssets()
    {
        ResourcesManager.TextureLoader.LoadUIMaterialsTextures(bundleAssets, false);
    }
}
