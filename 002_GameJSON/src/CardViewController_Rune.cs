/*
 * Shows a rune's card view and runs its entry and exit. The static entry points lazily create one
 * hidden controller object. That object owns a full-screen overlay sprite and spawns CardView_Rune
 * prefabs under MenuLayer.cardViewLayer_T. PopUp and CardGet wrap the caller's callbacks in a
 * Flow, create the view, then start a coroutine that waits one frame, works out a start point from
 * the source card and hands the view and Flow to CardView_Rune. Flow's Prompt, Prompted, Dismiss
 * and Dismissed hooks switch iTouch input off and back on around each transition, adjust the menu
 * camera and music, and drive the rune tutorial popups.
 */
using UnityEngine;
using System.Collections;
using TOS;
using System;

public class CardViewController_Rune : iMonoBehaviour
{
    #region Flow
    /// <summary>
    /// Input is switched off when the Flow is built (by default) and in Dismiss, and is switched
    /// back on only in Prompted and Dismissed, so touch stays blocked until the matching completion
    /// hook runs.
    /// </summary>
    public class Flow
    {
        public Action onPrompt;
        public Action onPrompted;
        public Action onDismiss;
        public Action onDismissed;

        /// <summary>
        /// With disableTouch false, input stays on until Dismiss turns it off.
        /// </summary>
        public Flow(bool disableTouch = true)
        {
            if (disableTouch)
            {
                iTouch.enable = false;
            }
        }

        public void Prompt()
        {
            if (onPrompt != null)
            {
                onPrompt();
            }
            // Prompt only removes the tutorial mask from the earlier step; the new dialogs are
            // built in Prompted.
            if (Game.runeTutorialMode)
            {
                SetupRuneTutorialPrompt();
            }
			ChatBubbleController.Deactivate();
        }
        public void Prompted()
        {
           
             iTouch.enable = true;

            if (onPrompted != null)
            {
                onPrompted();
            }
			

            if (Game.runeTutorialMode)
            {
                SetupRuneTutorialPrompted();
            }

			// The main theme is restarted only when the bgm channel is idle, while FadeIn runs in
			// both cases.
			if( !AudioController.bgm.isPlaying ) {
                AudioController.bgm.Play(Common.GetMainThemeBgmId(), true);
            }

            AudioController.bgm.FadeIn();

            // Dismiss sets this back to 5001, so the shown card view and the menu use different
            // far clip planes.
            MenuLayer.getCamera().farClipPlane = 2200;
        }

        public void Dismiss()
        {
            iTouch.enable = false;
			if (onDismiss != null) {
				onDismiss ();
			}
            
			MenuLayer.EnableMenuBackground();
            MenuLayer.getCamera().farClipPlane = 5001;

			if(Game.tutorialMode) {
                SetupTutorial();
            }
        }
        public void Dismissed()
        {
            iTouch.enable = true;
			TOS.ChatBubbleController.Activate(false);
			if (onDismissed != null) {
				onDismissed();
			}

        }

        /// <summary>
        /// Each step shows an OK dialog at a fixed position and masks the menu around a Rect. The
        /// first two steps call RuneTutorialController.Continue, and their OK re-enters this
        /// method, so whatever currentStep holds at that moment picks the next dialog.
        /// </summary>
        public void SetupRuneTutorialPrompted()
        {
            switch( RuneTutorialController.currentStep) {
            case RuneTutorialController.Step.PHASE1_PRECONDITION:
				if( Arrow.instance != null ) {
					Arrow.instance.Kill();	
				}
                Owl.instance.Kill();
				DialogBuilder builder8 = new DialogBuilder();
				builder8.SetTitle(Locale.t("TUT_RUNE_4_1"));
				builder8.AddButton(Locale.t("LABEL_OK"), () => {
					this.SetupRuneTutorialPrompted();
				});
				PopUpDialog popup8 = builder8.Show(true);
				// Dialog y and mask Rect y both include RUNE_TUTORIAL_CARDVIEW_OFFSET_Y
				// (subtracted here, added in the Rect), so both shift when that offset changes.
				float x8 = -9735;
				float y8 = -10120 - Common.RUNE_TUTORIAL_CARDVIEW_OFFSET_Y;
				popup8.transform.localPosition = new Vector3(x8, y8, popup8.transform.localPosition.z);

				// create game menu mask
				Common.CreateGameMenuMask( new Rect(5, 550 + Common.RUNE_TUTORIAL_CARDVIEW_OFFSET_Y, 630, 100 ) );
				RuneTutorialController.Continue();

				break;
            case RuneTutorialController.Step.PHASE1_CHARGE:
                Owl.instance.Kill();
				
				DialogBuilder builder7 = new DialogBuilder();
				builder7.SetTitle(Locale.t("TUT_RUNE_5"));
				builder7.AddButton(Locale.t("LABEL_OK"), () => {
					this.SetupRuneTutorialPrompted();
				});
				PopUpDialog popup7 = builder7.Show(true);
				float x7 = -9735;
				float y7 = -10120 - Common.RUNE_TUTORIAL_CARDVIEW_OFFSET_Y;
				popup7.transform.localPosition = new Vector3(x7, y7, popup7.transform.localPosition.z);

				// create animation
				float dx7 = -9735 - x7;
				float dy7 = -10250 - y7 - Common.RUNE_TUTORIAL_CARDVIEW_OFFSET_Y;
				iTween.ValueTo(popup7.gameObject, iTween.Hash(
					"from" , 0f ,
					"to" , 1f ,
					"time" , 0.15f ,
					"onupdate" , (System.Action<object>) (( newVal ) => {
						popup7.transform.localPosition = new Vector3( 
							x7 + dx7 * (float)newVal , 
							y7 + dy7 * (float)newVal , 
							popup7.transform.localPosition.z);
					})));

				// create game menu mask
				Common.CreateGameMenuMask( new Rect(5, 675 +  Common.RUNE_TUTORIAL_CARDVIEW_OFFSET_Y , 630, 120 ) );
				RuneTutorialController.Continue();
				break;
			case RuneTutorialController.Step.PHASE1_SKILL:
				
				DialogBuilder builder6 = new DialogBuilder();
				builder6.SetTitle(Locale.t("TUT_RUNE_6"));
				// OK here clears the mask and owl instead of re-entering this method, so the
				// prompted chain stops at this step.
				builder6.AddButton(Locale.t("LABEL_OK"), () => {
					MenuLayer.KillTutorMask();
					Owl.instance.Kill();
				});
				PopUpDialog popup6 = builder6.Show(true);
				float x6 = -9735;
				float y6 = -10250 - Common.RUNE_TUTORIAL_CARDVIEW_OFFSET_Y;
				popup6.transform.localPosition = new Vector3(x6, y6, popup6.transform.localPosition.z);

				// create animation
				float dx6 = -9735 - x6;
				// Same arithmetic as PHASE1_CHARGE: dy6 = -10380 - (-10250 - off) - off = -130, a
				// 130-unit slide downward.
				float dy6 = -10380 - y6 - Common.RUNE_TUTORIAL_CARDVIEW_OFFSET_Y;
				iTween.ValueTo(popup6.gameObject, iTween.Hash(
					"from" , 0f ,
					"to" , 1f ,
					"time" , 0.15f ,
					"onupdate" , (System.Action<object>) (( newVal ) => {
						popup6.transform.localPosition = new Vector3( 
							x6 + dx6 * (float)newVal , 
							y6 + dy6 * (float)newVal , 
							popup6.transform.localPosition.z);
					})));

				// create game menu mask
				Common.CreateGameMenuMask( new Rect(5, 820 +  Common.RUNE_TUTORIAL_CARDVIEW_OFFSET_Y , 630, 110 ) );
				break;
            }

        }
        public void SetupRuneTutorialPrompt()
        {
			MenuLayer.KillTutorMask();
        }

        public void SetupTutorial()
        {
        }
    }
    #endregion 
    // overlay
    public tk2dSprite overlay_Sprite;

    // scale
    float scaleY = Common.CARD_VIEW_CONTROLLER_SCALE_Y;

    /// <summary>
    /// The overlay starts fully transparent and inactive at z 600 under the card view layer, 320
    /// wide and scaleY tall, until FadeOverlay activates it.
    /// </summary>
    void _Init()
    {
        overlay_Sprite = ResourcesManager.PrefabLoader.Load<tk2dSprite>(ResourcesManager.PrefabLoader.ID.CardViewBase_Prefab, MenuLayer.cardViewLayer_T);
        overlay_Sprite.transform.localPosition = new Vector3(0, 0f, 600);
		
		overlay_Sprite.transform.localScale = new Vector3(320, scaleY, 1);
        overlay_Sprite.color = new Color(1, 1, 1, 0);
        overlay_Sprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reading _instance creates the controller and its overlay if none exists yet.
    /// </summary>
    public static void FadeInOverlay(float duration, System.Action onComplete = null)
    {
        if (_instance != null)
        {
            _instance.FadeOverlay(0f, 1f, duration, onComplete);
        }
    }

    public static void FadeOutOverlay(float duration, System.Action onComplete = null)
    {
        if (_instance != null)
        {
            _instance.FadeOverlay(1f, 0f, duration, onComplete);
        }
    }

    /// <summary>
    /// Alpha always starts at alphaFrom rather than the sprite's current color. For example,
    /// FadeOutOverlay goes 1→0 linearly, then deactivates the sprite before calling onComplete.
    /// Fades to any nonzero alpha leave the sprite active.
    /// </summary>
    void FadeOverlay(float alphaFrom, float alphaTo, float duration, System.Action onComplete = null)
    {
        overlay_Sprite.gameObject.SetActive(true);
        iTween.ValueTo(overlay_Sprite.gameObject, iTween.Hash(
            "from", alphaFrom,
            "to", alphaTo,
            "time", duration,
            "easetype", iTween.EaseType.linear,
            "onupdate", (System.Action<object>)((newVal) => {
                overlay_Sprite.color = new Color(1f, 1f, 1f, (float)newVal);
            }),
            "oncomplete", (System.Action<object>)((newVal) => {
                if (alphaTo == 0)
                {
                    overlay_Sprite.gameObject.SetActive(false);
                }
                if (onComplete != null)
                {
                    onComplete();
                }
            })
        ));
    }

    /// <summary>
    /// The view is parented to the card view layer at the origin with unit scale before Setup fills
    /// it from the rune.
    /// </summary>
    CardView_Rune _Create(Rune rune)
    {
        CardView_Rune cardView = ResourcesManager.PrefabLoader.Load<CardView_Rune>(ResourcesManager.PrefabLoader.ID.CardView_Rune_Prefab);
        cardView.transform.parent = MenuLayer.cardViewLayer_T;
        cardView.transform.localPosition = Vector3.zero;
        cardView.transform.localScale = Vector3.one;
        cardView.Setup(rune);

        return cardView;
    }
    
    /// <summary>
    /// Creates the view with no Flow and no animation, leaving showing and placement to the caller.
    /// </summary>
    public static CardView_Rune Get(Rune rune)
    {
        CardView_Rune cardView = _instance._Create(rune);
        return cardView;
    }

    public static CardView_Rune PopUp(Rune rune, iMonoBehaviour card_GO, Action onLeave, Action onLeaved = null, Action onPrompt = null, Action onPrompted = null)
    {
		// onLeave is always attached to onDismiss, while the optional callbacks are attached only
		// when given.
		Flow flow = new Flow();
        flow.onDismiss += onLeave;
        if (onLeaved != null)
        {
            flow.onDismissed += onLeaved;
        }
        if (onPrompt != null)
        {
            flow.onPrompt += onPrompt;
        }
        if (onPrompted != null)
        {
            flow.onPrompted += onPrompted;
        }
        CardView_Rune cardView = _instance._Create(rune);
        _instance.StartCoroutine(_instance._PopUp(cardView, card_GO, flow));

        return cardView;
    }

    public IEnumerator _PopUp(CardView_Rune cardView, iMonoBehaviour card_GO, Flow flow)
    {
        // Waits one frame, so the source card's position is read on the frame after PopUp returns.
        yield return null;

        Vector3 startCenter = card_GO.GetLocalPositionOf(MenuLayer.cardViewLayer_T);
        // Shifts the start point by +51 in x and -51 in y, e.g. a card at (100, 200, z) starts the
        // view at (151, 149, z).
        startCenter = new Vector3(startCenter.x + 51, startCenter.y - 51, startCenter.z);
        cardView.PopUp(startCenter, flow);
    }

    public static CardView_Rune CardGet(Rune rune, iMonoBehaviour card_GO, Action onLeave, bool forceShowAnimation = false)
    {
		Flow flow = new Flow();
		flow.onDismiss += onLeave;
		CardView_Rune cardView = _instance._Create(rune);
        _instance.StartCoroutine(_instance._CardGet(cardView, flow, card_GO, forceShowAnimation));
        return cardView;
    }

    public static CardView_Rune CardGet(Rune rune, Action onLeave, bool forceShowAnimation = false)
    {
        // Passing a null card makes _CardGet use the CardView_Rune.CardGet overload that takes no
        // start position.
        return CardGet(rune, null, onLeave, forceShowAnimation);
    }

    public IEnumerator _CardGet(CardView_Rune cardView, Flow flow, iMonoBehaviour card_GO, bool forceShowAnimation)
    {
		yield return null;

        if (card_GO != null)
        {
            Vector3 startCenter = card_GO.GetLocalPositionOf(MenuLayer.cardViewLayer_T);
            startCenter = new Vector3(startCenter.x + 51, startCenter.y - 51, startCenter.z); // sync to left button
            cardView.CardGet(startCenter, flow, forceShowAnimation);
        }
        else
        {
            cardView.CardGet(flow, forceShowAnimation);
        }
    }

    private static CardViewController_Rune __instance;
    /// <summary>
    /// The first read creates a named object through Common.CreateObject and runs _Init, so every
    /// static entry point shares one controller and one overlay.
    /// </summary>
    private static CardViewController_Rune _instance
    {
        get
        {
            if (__instance == null)
            {
                __instance = Common.CreateObject<CardViewController_Rune>("[CardViewController_Rune]");
                __instance._Init();
            }

            return __instance;
        }
    }
}
