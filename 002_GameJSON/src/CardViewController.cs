/*
 * Shows a card's detail view on a dedicated layer, through one lazily created controller object
 * that also owns a full-screen overlay sprite for fades. Each animated entry point builds a Flow,
 * whose constructor turns touch off and marks the card overlay as showing, and attaches the
 * caller's callbacks to it. It then creates a CardView from the card and starts a coroutine that,
 * one frame later, hands the view, the flow and a start position to the view's animation. The Flow
 * methods Prompt, Prompted, Dismiss and Dismissed are hooks for the view to call; they restore
 * touch, music, the camera's far clip distance and chat bubbles.
 */
using System;
using System.Collections;
using TOS;
using UnityEngine;

public class CardViewController : iMonoBehaviour
{
	/// <summary>
	/// Creates the controller object and loads its overlay on first access, so every static entry
	/// point works without prior setup. Because Unity overloads == null, a destroyed controller
	/// also compares equal to null here and is created again.
	/// </summary>
	private static CardViewController _instance
	{
		get
		{
			if (CardViewController.__instance == null)
			{
				CardViewController.__instance = TOS.Common.CreateObject<CardViewController>("[CardViewController]");
				CardViewController.__instance._Init();
			}
			return CardViewController.__instance;
		}
	}

	private void _Init()
	{
		// The overlay is parented to the card view layer and stays inactive and transparent until
		// the first fade activates it.
		this.overlay_Sprite = ResourcesManager.PrefabLoader.Load<tk2dSprite>(ResourcesManager.PrefabLoader.ID.CardViewBase_Prefab, MenuLayer.cardViewLayer_T);
		// Card views made by _Create sit at local z 0 on this same layer, while the overlay is
		// placed at z 600.
		this.overlay_Sprite.transform.localPosition = new Vector3(0f, 0f, 600f);
		this.overlay_Sprite.transform.localScale = new Vector3(320f, this.scaleY, 1f);
		this.overlay_Sprite.color = new Color(1f, 1f, 1f, 0f);
		this.overlay_Sprite.gameObject.SetActive(false);
	}

	public static void FadeInOverlay(float duration, Action onComplete = null)
	{
		if (CardViewController._instance != null)
		{
			CardViewController._instance.FadeOverlay(0f, 1f, duration, onComplete);
		}
	}

	public static void FadeOutOverlay(float duration, Action onComplete = null)
	{
		if (CardViewController._instance != null)
		{
			CardViewController._instance.FadeOverlay(1f, 0f, duration, onComplete);
		}
	}

	/// <summary>
	/// Activates the overlay and tweens its alpha from alphaFrom to alphaTo with easeOutQuart, so
	/// each fade starts from a fixed value and not from the current alpha. For example,
	/// FadeOutOverlay(0.5f) runs 1 to 0 over half a second, then hides the overlay and runs
	/// onComplete.
	/// </summary>
	private void FadeOverlay(float alphaFrom, float alphaTo, float duration, Action onComplete = null)
	{
		this.overlay_Sprite.gameObject.SetActive(true);
		iTween.ValueTo(this.overlay_Sprite.gameObject, iTween.Hash(new object[]
		{
			"from",
			alphaFrom,
			"to",
			alphaTo,
			"time",
			duration,
			"easetype",
			iTween.EaseType.easeOutQuart,
			"onupdate",
			new Action<object>(delegate(object newVal)
			{
				// iTween passes the tweened value boxed, so it is cast back to float before it
				// becomes the alpha.
				this.overlay_Sprite.color = new Color(1f, 1f, 1f, (float)newVal);
			}),
			"oncomplete",
			new Action<object>(delegate(object newVal)
			{
				// Only a fade that ends at exactly zero deactivates the overlay; a fade-in leaves
				// it active.
				if (alphaTo == 0f)
				{
					this.overlay_Sprite.gameObject.SetActive(false);
				}
				if (onComplete != null)
				{
					onComplete();
				}
			})
		}));
	}

	/// <summary>
	/// Loads a new CardView instance on every call, parents it to the card view layer and resets
	/// its local position and scale.
	/// </summary>
	private CardView _Create(Card card)
	{
		CardView cardView = ResourcesManager.PrefabLoader.Load<CardView>(ResourcesManager.PrefabLoader.ID.CardView_Prefab);
		cardView.transform.parent = MenuLayer.cardViewLayer_T;
		cardView.transform.localPosition = Vector3.zero;
		cardView.transform.localScale = Vector3.one;
		if (card.isIngredient == false)
		{
			cardView.Setup(card, false);
		}
		else
		{
			// An ingredient card is shown through a fresh Card that is built only from the monster
			// id and fixed constructor arguments, with isIngredient copied over. The other fields
			// of the passed card never reach Setup.
			Card card2 = new Card(card.monsterId, 1, 1, 0, 0, 0, 0, true, 0);
			card2.isIngredient = card.isIngredient;
			cardView.Setup(card2, false);
		}
		return cardView;
	}

	/// <summary>
	/// Returns a view with no Flow and no animation, so touch and isCardOverlayShowing are left
	/// unchanged.
	/// </summary>
	public static CardView Get(Card card)
	{
		CardView result = CardViewController._instance._Create(card);
		return result;
	}

	/// <summary>
	/// Only the most recent popped-up view is tracked in _cardView, and an earlier one gets PopDown
	/// before it is replaced. onLeave runs on Dismiss, and onLeaved, when given, runs on Dismissed.
	/// </summary>
	public static CardView PopUp(Card card, iMonoBehaviour card_GO, Action onLeave, Action onLeaved = null)
	{
		CardViewController.Flow flow = new CardViewController.Flow(true);
		flow.onDismiss += onLeave;
		if (onLeaved != null)
		{
			flow.onDismissed += onLeaved;
		}
		CardView cardView = CardViewController._instance._Create(card);
		if (CardViewController._cardView != null)
		{
			CardViewController._cardView.PopDown();
		}
		CardViewController._cardView = cardView;
		CardViewController._instance.StartCoroutine(CardViewController._instance._PopUp(cardView, card_GO, flow));
		return cardView;
	}

	public IEnumerator _PopUp(CardView cardView, iMonoBehaviour card_GO, CardViewController.Flow flow)
	{
		// The view's animation begins on the next frame, so the CardView returned to the caller
		// has not started animating yet.
		yield return null;
		Vector3 startCenter = card_GO.GetLocalPositionOf(MenuLayer.cardViewLayer_T);
		// The source object's position is taken in the card view layer's local space and then
		// shifted by +51 on x and -51 on y. For example, (100, 200, 0) becomes (151, 149, 0).
		startCenter = new Vector3(startCenter.x + 51f, startCenter.y - 51f, startCenter.z);
		cardView.PopUp(startCenter, flow, false);
		yield break;
	}

	/// <summary>
	/// Same as the overload above, but the caller supplies the start position, and no offset is
	/// added.
	/// </summary>
	public static CardView PopUp(Card card, Vector3 startCenter, Action onLeave, Action onLeaved = null)
	{
		CardViewController.Flow flow = new CardViewController.Flow(true);
		flow.onDismiss += onLeave;
		if (onLeaved != null)
		{
			flow.onDismissed += onLeaved;
		}
		CardView cardView = CardViewController._instance._Create(card);
		if (CardViewController._cardView != null)
		{
			CardViewController._cardView.PopDown();
		}
		CardViewController._cardView = cardView;
		CardViewController._instance.StartCoroutine(CardViewController._instance._PopUp(cardView, startCenter, flow));
		return cardView;
	}

	public IEnumerator _PopUp(CardView cardView, Vector3 startCenter, CardViewController.Flow flow)
	{
		yield return null;
		cardView.PopUp(startCenter, flow, false);
		yield break;
	}

	/// <summary>
	/// Unlike PopUp, this does not record the view in _cardView and does not pop down an earlier
	/// view. card_GO may be null.
	/// </summary>
	public static CardView CardGet(Card card, iMonoBehaviour card_GO, Action onLeave, bool forceShowAnimation = false)
	{
		CardViewController.Flow flow = new CardViewController.Flow(true);
		flow.onDismiss += onLeave;
		CardView cardView = CardViewController._instance._Create(card);
		CardViewController._instance.StartCoroutine(CardViewController._instance._CardGet(cardView, flow, card_GO, forceShowAnimation, false));
		return cardView;
	}

	/// <summary>
	/// The isIngredient argument is not passed on; the call goes to the overload above with a null
	/// card_GO.
	/// </summary>
	public static CardView CardGet(Card card, Action onLeave, bool forceShowAnimation = false, bool isIngredient = false)
	{
		return CardViewController.CardGet(card, null, onLeave, forceShowAnimation);
	}

	public IEnumerator _CardGet(CardView cardView, CardViewController.Flow flow, iMonoBehaviour card_GO, bool forceShowAnimation, bool isIngredient = false)
	{
		yield return null;
		// Without a source object, the view's CardGet is called without a start position.
		if (card_GO != null)
		{
			Vector3 startCenter = card_GO.GetLocalPositionOf(MenuLayer.cardViewLayer_T);
			startCenter = new Vector3(startCenter.x + 51f, startCenter.y - 51f, startCenter.z);
			cardView.CardGet(startCenter, flow, forceShowAnimation);
		}
		else
		{
			cardView.CardGet(flow, forceShowAnimation);
		}
		yield break;
	}

	/// <summary>
	/// card_GO must be non-null here, because the coroutine reads its position without a check.
	/// </summary>
	public static CardView AwakeningBtnAppearance(Card card, iMonoBehaviour card_GO, Action onLeave)
	{
		CardViewController.Flow flow = new CardViewController.Flow(true);
		flow.onDismiss += onLeave;
		CardView cardView = CardViewController._instance._Create(card);
		CardViewController._instance.StartCoroutine(CardViewController._instance._AwakeningBtnAppearance(cardView, flow, card_GO));
		return cardView;
	}

	public IEnumerator _AwakeningBtnAppearance(CardView cardView, CardViewController.Flow flow, iMonoBehaviour card_GO)
	{
		yield return null;
		Vector3 startCenter = card_GO.GetLocalPositionOf(MenuLayer.cardViewLayer_T);
		startCenter = new Vector3(startCenter.x + 51f, startCenter.y - 51f, startCenter.z);
		cardView.AwakeningIconPopUp(startCenter, flow, false);
		yield break;
	}

	/// <summary>
	/// The view is built from the inventory copy of the card found by cardId, which is passed on as
	/// the result card. A fresh Card made from the monster id is passed as the card to animate
	/// from.
	/// </summary>
	public static CardView Evolute(Card card, Action onLeave)
	{
		CardViewController.Flow flow = new CardViewController.Flow(true);
		flow.onDismiss += onLeave;
		Card card2 = Game.runtimeData.user.inventory.GetCard(card.cardId);
		Card card3 = new Card(card.monsterId, 1, 1, 0, 0, 0, 0, false, 0);
		CardView cardView = CardViewController._instance._Create(card2);
		CardViewController._instance.StartCoroutine(CardViewController._instance._Evolute(card3, card2, cardView, flow));
		return cardView;
	}

	public IEnumerator _Evolute(Card card, Card resultCard, CardView cardView, CardViewController.Flow flow)
	{
		yield return null;
		cardView.Evolution(card, resultCard, flow);
		yield break;
	}

	public tk2dSprite overlay_Sprite;

	private float scaleY = Common.CARD_VIEW_CONTROLLER_SCALE_Y;

	/// <summary>
	/// Last view opened through either PopUp overload.
	/// </summary>
	private static CardView _cardView;

	/// <summary>
	/// Every Flow constructor sets this, and only Flow.Dismissed clears it.
	/// </summary>
	public static bool isCardOverlayShowing = false;

	private static CardViewController __instance = null;

	public class Flow
	{
		/// <summary>
		/// Passing false leaves iTouch as it is but still marks the card overlay as showing.
		/// </summary>
		public Flow(bool disableTouch = true)
		{
			if (disableTouch)
			{
				iTouch.enable = false;
			}
			CardViewController.isCardOverlayShowing = true;
		}

		/// <summary>
		/// Runs the caller's onPrompt, then hides the chat bubbles.
		/// </summary>
		public void Prompt()
		{
			if (this.onPrompt != null)
			{
				this.onPrompt();
			}
			ChatBubbleController.Deactivate();
		}

		/// <summary>
		/// Re-enables touch and restarts the main theme if no music is playing. A non-null
		/// onComplete replaces the default music fade-in instead of running after it.
		/// </summary>
		public void Prompted(Action onComplete = null)
		{
			iTouch.enable = true;
			if (this.onPrompted != null)
			{
				this.onPrompted();
			}
			if (!AudioController.bgm.isPlaying)
			{
				AudioController.bgm.Play(TOS.Common.GetMainThemeBgmId(), true);
			}
			if (onComplete == null)
			{
				AudioController.bgm.FadeIn(null);
			}
			else
			{
				onComplete();
			}
			// The far clip plane is 2200 while the card is shown, and Dismiss sets it back to
			// 5001.
			MenuLayer.getCamera().farClipPlane = 2200f;
		}

		/// <summary>
		/// Touch stays off from here until Dismissed. onDismiss carries the onLeave passed to the
		/// static entry points.
		/// </summary>
		public void Dismiss()
		{
			iTouch.enable = false;
			if (this.onDismiss != null)
			{
				this.onDismiss();
			}
			MenuLayer.EnableMenuBackground();
			MenuLayer.getCamera().farClipPlane = 5001f;
			if (Game.tutorialMode)
			{
				this.SetupTutorial();
			}
		}

		/// <summary>
		/// Ends the flow: re-enables touch, clears isCardOverlayShowing and re-activates chat
		/// bubbles before it runs onDismissed.
		/// </summary>
		public void Dismissed()
		{
			iTouch.enable = true;
			CardViewController.isCardOverlayShowing = false;
			ChatBubbleController.Activate(false);
			if (this.onDismissed != null)
			{
				this.onDismissed();
			}
		}

		/// <summary>
		/// Only the two tutorial steps named here advance the tutorial and switch to the world map,
		/// with the same action in both branches. Any other step returns without a change.
		/// </summary>
		public void SetupTutorial()
		{
			TutorialController.Step currentStep = TutorialController.currentStep;
			if (currentStep != TutorialController.Step.PHASE3_INVENTORY_AFTER_ANIM)
			{
				if (currentStep != TutorialController.Step.PHASE5_LUCKYDRAW_MENU_AFTER_ANIM)
				{
					return;
				}
				TutorialController.Continue();
				ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP, null, null);
			}
			else
			{
				TutorialController.Continue();
				ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP, null, null);
			}
		}

		public Action onPrompt;

		public Action onPrompted;

		public Action onDismiss;

		public Action onDismissed;
	}
}
