/*
 * A lazily created singleton shows rune essence card views on the card view layer and fades a
 * full-width overlay sprite in and out. Each static entry point creates the card view at once and
 * returns it. Any animation starts one frame later from a coroutine, which places the view and
 * hands it a Flow. A Flow holds the callbacks for the prompt and dismiss steps and switches global
 * touch: the constructor turns it off, Prompted turns it on, Dismiss turns it off and Dismissed
 * turns it on again. In rune tutorial mode, Prompt and Prompted also show tutorial dialogs and
 * masks chosen by the current tutorial step.
 */
using UnityEngine;
using System.Collections;
using TOS;
using System;
using System.Collections.Generic;

public class CardViewController_RuneEssence : iMonoBehaviour {
    /// <summary>
    /// Backing field for _instance; stays null until the first read of _instance.
    /// </summary>
    private static CardViewController_RuneEssence __instance;
    /// <summary>
    /// The first read creates a GameObject named "[CardViewController_RuneEssence]" that carries
    /// this component, and runs _Init once. Unity objects compare equal to null once destroyed, so
    /// a destroyed instance is rebuilt on the next read.
    /// </summary>
    private static CardViewController_RuneEssence _instance
    {
        get
        {
            if(__instance == null)
            {
                __instance = Common.CreateObject<CardViewController_RuneEssence>("[CardViewController_RuneEssence]");
                __instance._Init();
            }

            return __instance;
        }
    }

    public tk2dSprite overlay_Sprite;
    /// <summary>
    /// Copied from the shared constant when the component is created; _Init uses it for the
    /// overlay's height.
    /// </summary>
    float scaleY = Common.CARD_VIEW_CONTROLLER_SCALE_Y;

    /// <summary>
    /// Loads the overlay under the card view layer at z 600 and scales it to 320 by scaleY. Alpha 0
    /// and an inactive object keep it hidden until a fade runs.
    /// </summary>
    void _Init()
    {
        overlay_Sprite = ResourcesManager.PrefabLoader.Load<tk2dSprite>(ResourcesManager.PrefabLoader.ID.CardViewBase_Prefab, MenuLayer.cardViewLayer_T);
        overlay_Sprite.transform.localPosition = new Vector3(0, 0, 600f);
        overlay_Sprite.transform.localScale = new Vector3(320f, scaleY, 1f);
        overlay_Sprite.color = new Color(1, 1, 1, 0);
        overlay_Sprite.gameObject.SetActive(false);
    }

    public static void FadeInOverlay(float duration, Action onComplete = null)
    {
        if(_instance != null)
            _instance.FadeOverlay(0, 1, duration, onComplete);
    }

    public static void FadeOutOverlay(float duration, Action onComplete = null)
    {
        if(_instance != null)
            _instance.FadeOverlay(1, 0, duration, onComplete);
    }

    /// <summary>
    /// The overlay is activated before the tween so its alpha changes can be seen. iTween.ValueTo
    /// drives alpha linearly from alphaFrom to alphaTo and rewrites a white colour on each update.
    /// The start snaps to alphaFrom whatever the current alpha is.
    /// </summary>
    private void FadeOverlay(float alphaFrom, float alphaTo, float duration, Action onComplete = null)
    {
        overlay_Sprite.gameObject.SetActive(true);
        iTween.ValueTo(overlay_Sprite.gameObject,iTween.Hash(
            "from",alphaFrom,
            "to",alphaTo,
            "time",duration,
            "easetype",iTween.EaseType.linear,
            "onupdate",(Action<object>)(newVal =>
            {
                overlay_Sprite.color = new Color(1,1,1,(float)newVal);
            }),
            "oncomplete",(Action<object>)(newVal =>
            {
                // Only a fade that ends at exactly 0 deactivates the object, so after a fade-in
                // the overlay stays active and opaque.
                if(alphaTo == 0)
                    overlay_Sprite.gameObject.SetActive(false);

                if(onComplete != null)
                    onComplete();
            })
        ));
    }

    /// <summary>
    /// Loads a new card view, reparents it to the card view layer and resets local position and
    /// scale, so it starts at the layer's origin at unit size before Setup fills it from the
    /// essence.
    /// </summary>
    CardView_RuneEssence _Create(RuneEssence runeEssence)
    {
        CardView_RuneEssence cardView = ResourcesManager.PrefabLoader.Load<CardView_RuneEssence>(ResourcesManager.PrefabLoader.ID.CardView_RuneEssence_Prefab);

        cardView.transform.parent = MenuLayer.cardViewLayer_T;
        cardView.transform.localPosition = Vector3.zero;
        cardView.transform.localScale    = Vector3.one;

        cardView.Setup(runeEssence);

        return cardView;
    }

    /// <summary>
    /// Returns a bare view with no Flow and no animation, and touch is left as it was.
    /// </summary>
    public static CardView_RuneEssence Get(RuneEssence runeEssence)
    {
        var cardView    = _instance._Create(runeEssence);

        return cardView;
    }

    /// <summary>
    /// Making the Flow turns touch off at once. onLeave is always added to onDismiss, and the other
    /// callbacks are added only when they are given.
    /// </summary>
    public static CardView_RuneEssence PopUp(RuneEssence runeEssence, iMonoBehaviour card_GO, Action onLeave, Action onLeaved = null, Action onPrompt = null, Action onPrompted = null)
    {
        var flow        = new Flow(true);

        flow.onDismiss  += onLeave;
        if(onLeaved     != null) flow.onDismissed += onLeaved;
        if(onPrompt     != null) flow.onPrompt += onPrompt;
        if(onPrompted   != null) flow.onPrompted += onPrompted;

        var cardView    = _instance._Create(runeEssence);

        // The view is returned right away, but its pop-up only starts on the next frame inside
        // _PopUp.
        _instance.StartCoroutine(_instance._PopUp(cardView, card_GO, flow));

        return cardView;
    }

    /// <summary>
    /// After one frame, the position of card_GO is converted into card view layer space and shifted
    /// by +51 x and -51 y. For example, (100, 200, z) becomes (151, 149, z). Unlike _CardGet,
    /// card_GO is used without a null check.
    /// </summary>
    public IEnumerator _PopUp(CardView_RuneEssence cardView, iMonoBehaviour card_GO, Flow flow)
    {
        yield return null;

        var startCenter  = card_GO.GetLocalPositionOf(MenuLayer.cardViewLayer_T);
        startCenter      = new Vector3(startCenter.x + 51.0f, startCenter.y - 51.0f, startCenter.z);

        cardView.PopUp(startCenter, flow, false);
    }

    /// <summary>
    /// Works like PopUp but wires only onLeave into the Flow; card_GO may be null.
    /// </summary>
    public static CardView_RuneEssence CardGet(RuneEssence runeEssence, iMonoBehaviour card_GO, Action onLeave, bool forceShowAnimation=false)
    {
        var flow        = new Flow(true);

        flow.onDismiss  += onLeave;

        var cardView     = _instance._Create(runeEssence);

        _instance.StartCoroutine(_instance._CardGet(cardView, flow, card_GO, forceShowAnimation));

        return cardView;
    }

    /// <summary>
    /// Passing null for card_GO makes _CardGet use the CardGet overload of the view that takes no
    /// position.
    /// </summary>
    public static CardView_RuneEssence CardGet(RuneEssence runeEssence, Action onLeave, bool forceShowAnimation=false)
    {
        return CardGet(runeEssence, null, onLeave, forceShowAnimation);
    }

    /// <summary>
    /// When card_GO is given, its position gets the same +51/-51 shift as in _PopUp.
    /// </summary>
    public IEnumerator _CardGet(CardView_RuneEssence cardView, Flow flow, iMonoBehaviour card_GO, bool forceShowAnimation)
    {
        yield return null;

        if(card_GO != null)
        {
            var position     = card_GO.GetLocalPositionOf(MenuLayer.cardViewLayer_T);
            position         = new Vector3(position.x + 51.0f, position.y - 51.0f, position.z);

            cardView.CardGet(position, flow, forceShowAnimation);
        }else{
            cardView.CardGet(flow, forceShowAnimation);
        }
    }

    public class Flow
    {
        /**
         * When the card is prompted
         */
        public Action onPrompt;

        /**
         * When what the card prompt animation is done
         */
        public Action onPrompted;

        /**
         * When the card is dimissed
         */
        public Action onDismiss;

        /**
         * When what the card dismiss animation is done
         */
        public Action onDismissed;


        /// <summary>
        /// Passing false leaves touch as it is. Otherwise touch stays off until Prompted or
        /// Dismissed runs.
        /// </summary>
        public Flow(bool disableTouch = true) 
        {
            if(disableTouch) iTouch.enable = false;
        }


        /// <summary>
        /// The caller's onPrompt runs first. Then, in rune tutorial mode, the tutor mask is
        /// cleared, and chat bubbles are always hidden.
        /// </summary>
        public void Prompt()
        {
            if(onPrompt != null)
                onPrompt();

            if(Game.runeTutorialMode)
                SetupRuneTutorialPrompt();

            ChatBubbleController.Deactivate();
        }

        /// <summary>
        /// Touch is turned on again before onPrompted runs. If background music is stopped, the
        /// main theme starts looping, and it then fades in. The camera far clip plane is set to
        /// 2200.
        /// </summary>
        public void Prompted()
        {
            iTouch.enable = true;

            if(onPrompted != null)
                onPrompted();

            if(Game.runeTutorialMode)
                SetupRuneTutorialPrompted();

            if(!AudioController.bgm.isPlaying)
                AudioController.bgm.Play(Common.GetMainThemeBgmId(),true);

            AudioController.bgm.FadeIn(null);

            MenuLayer.getCamera().farClipPlane = 2200f;
        }

        /// <summary>
        /// Touch is turned off again while the dismiss plays. The menu background comes back and
        /// the far clip plane goes to 5001. The tutorial hook it calls has an empty body.
        /// </summary>
        public void Dismiss()
        {
            iTouch.enable = false ;

            if(onDismiss != null)
                onDismiss();

            MenuLayer.EnableMenuBackground();
            MenuLayer.getCamera().farClipPlane = 5001f;

            if(Game.tutorialMode)
                SetupTutorial();

        }

        /// <summary>
        /// Touch and chat bubbles come back before the caller's onDismissed runs.
        /// </summary>
        public void Dismissed()
        {
            iTouch.enable = true;

            ChatBubbleController.Activate(false);

            if(onDismissed != null)
                onDismissed();
        }


        /// <summary>
        /// Each handled step shows a dialog at fixed coordinates and puts a menu mask over a band
        /// of the screen. For the first two steps, RuneTutorialController.Continue is called. Their
        /// OK buttons call this method again, so the next dialog depends on the step the controller
        /// holds at that time. Steps not listed do nothing.
        /// </summary>
        public void SetupRuneTutorialPrompted()
        {
            switch (RuneTutorialController.currentStep)
            {
                case RuneTutorialController.Step.PHASE1_PRECONDITION:
                    // Arrow.instance is null-checked, but Owl.instance is used directly.
                    if (Arrow.instance != null)
                    {
                        Arrow.instance.Kill();
                    }
                    Owl.instance.Kill();
                    var promt_phase1_precondition = new DialogBuilder();
                    promt_phase1_precondition.SetTitle(Locale.t("TUT_RUNE_4_1"));
                    promt_phase1_precondition.AddButton(Locale.t("LABEL_OK"), () =>
                    {
                        SetupRuneTutorialPrompted();
                    });
                    var popup = promt_phase1_precondition.Show(true, null, false, false, null);
                    const float x = -9735.0f;
                    // Only y is shifted by the tutorial offset; x is fixed.
                    float y = -10120.0f + Common.RUNE_TUTORIAL_CARDVIEW_OFFSET_Y;
                    popup.transform.localPosition = new Vector3(x, y , popup.transform.localPosition.z);

                    Common.CreateGameMenuMask(new Rect(5, 550.0f + Common.RUNE_TUTORIAL_CARDVIEW_OFFSET_Y, 630, 100 ), false);

                    RuneTutorialController.Continue();
                    break;
                case RuneTutorialController.Step.PHASE1_CHARGE:
                    Owl.instance.Kill();

                    var promt_phase1_charge = new DialogBuilder();
                    promt_phase1_charge.SetTitle(Locale.t("TUT_RUNE_5"));
                    promt_phase1_charge.AddButton(Locale.t("LABEL_OK"), () =>
                    {
                        SetupRuneTutorialPrompted();
                    });
                    popup = promt_phase1_charge.Show(true, null, false, false, null);

                    const float fromX = -9735.0f;
                    const float fromY = -10120.0f;
                    const float toX = -9735.0f;
                    const float toY = -10250.0f;

                    popup.transform.localPosition = new Vector3(fromX, fromY, popup.transform.localPosition.z);

                    // dx is 0 and dy is -130. The tween moves the popup from y -10120 to -10250
                    // over 0.15 s. At a tween value of 0.5, y is -10185.
                    var dx = toX - fromX;
                    var dy = toY - fromY;
                    iTween.ValueTo(popup.gameObject, iTween.Hash(
                        "from", 0.0f,
                        "to", 1.0f,
                        "time", 0.15f,
                        "onupdate", (Action<object>)(newVal =>
                        {
                            popup.transform.localPosition = new Vector3(fromX + dx * (float)newVal, fromY + dy * (float)newVal, popup.transform.localPosition.z);
                        })
                        ));

                    Common.CreateGameMenuMask(new Rect(5, 675.0f + Common.RUNE_TUTORIAL_CARDVIEW_OFFSET_Y, 630, 120), false);

                    RuneTutorialController.Continue();
                    break;
                case RuneTutorialController.Step.PHASE1_SKILL:
                    var promt_phase1_skill = new DialogBuilder();
                    promt_phase1_skill.SetTitle(Locale.t("TUT_RUNE_6"));
                    promt_phase1_skill.AddButton(Locale.t("LABEL_OK"), () =>
                    {
                        // This OK button ends the chain: it clears the mask and the owl instead of
                        // calling this method again.
                        MenuLayer.KillTutorMask();
                        Owl.instance.Kill();
                    });
                    popup = promt_phase1_skill.Show(true, null, false, false, null);

                    const float fromX2 = -9735.0f;
                    const float fromY2 = -10250.0f;
                    const float toX2 = -9735.0f;
                    const float toY2 = -10380.0f;

                    popup.transform.localPosition = new Vector3(fromX2, fromY2, popup.transform.localPosition.z);

                    // Same 130-unit drop, from -10250 to -10380. No Continue is called for this
                    // step.
                    var dx2 = toX2 - fromX2;
                    var dy2 = toY2 - fromY2;
                    iTween.ValueTo(popup.gameObject, iTween.Hash(
                        "from", 0.0f,
                        "to", 1.0f,
                        "time", 0.15f,
                        "onupdate", (Action<object>)(newVal =>
                        {
                            popup.transform.localPosition = new Vector3(fromX2 + dx2 * (float)newVal, fromY2 + dy2 * (float)newVal, popup.transform.localPosition.z);
                        })
                        ));

                    Common.CreateGameMenuMask(new Rect(5, 820.0f + Common.RUNE_TUTORIAL_CARDVIEW_OFFSET_Y, 630, 110), false);
                    break;
            }
        }

        /// <summary>
        /// Every step reaches the default case, so prompting in rune tutorial mode always clears
        /// the tutor mask.
        /// </summary>
        public void SetupRuneTutorialPrompt()
        {
            switch (RuneTutorialController.currentStep)
            {
                default:
                    MenuLayer.KillTutorMask();
                    break;
            }
        }

        public void SetupTutorial()
        {
        }
    }
}
