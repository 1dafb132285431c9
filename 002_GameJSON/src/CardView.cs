using System;
using TOS;
using UnityEngine;

/// <summary>
/// The full view of one card (CardView_Prefab, made by CardViewController): its frame with the data, the
/// monster's picture, the room behind it and a speaker button. Setup builds it hidden; PopUp grows it out of
/// where the card's icon was, CardGet shows a new card (cards of four stars and up, or when forced, through the
/// get and changed animations), Evolution plays the evolution from one card to the other first,
/// AwakeningIconPopUp is the pop-up for the awakening button; after the show, a tap (or the back key) sends it
/// down again (PopDown), which destroys it. The flow tells the controller each step.
/// </summary>
public class CardView : iMonoBehaviour {

	/// <summary>Which data the frame lays out: the normal card data or the arena's.</summary>
	public enum CardViewType {
		NORMAL,
		ARENA
	}

	public CardViewType cardViewType = CardViewType.NORMAL;

	public CardView_CardFrame cardFrame;
	public CardView_CardMonster cardMonster;
	public tk2dSprite cardRoom;
	public Transform center;
	public Transform container;
	public Button tapDetection;
	public Button Speaker_Btn;
	public tk2dSprite foregroundBlock_Sprite;

	public CardViewController.Flow flow = new CardViewController.Flow(false);

	public const float POP_TIME = 0.6f;
	public const float POP_DELAY = 0.2f;
	public const float DOWN_TIME = 0.2f;
	public const int SHOW_ANIMATION_STAR = 4;

	Card _card;
	Vector3 _inventoryButtonCenter = new Vector3(170f, -900f, 0f);

	/// <summary>Shows the card (hidden until a pop-up). Nothing settles isAwakeningHint (every caller: false).</summary>
	public void Setup(Card card, bool isAwakeningHint) {
		_card = card;
		if (cardFrame != null) {
			cardFrame.Setup(card);
		}
		if (cardMonster != null) {
			cardMonster.Setup(card);
		}
		if (tapDetection != null) {
			tapDetection.gameObject.SetActive(false);
		}
		gameObject.SetActive(false);
	}

	Transform Center {
		get { return center != null ? center : transform; }
	}

	/// <summary>offset 0..1: the card grows from nothing at startCenter to full size at baseCenter.</summary>
	void _cardViewTransform(Vector3 startCenter, Vector3 baseCenter, float offset) {
		Transform c = Center;
		c.localScale = new Vector3(offset, offset, 1f);
		c.localPosition = new Vector3(startCenter.x + (baseCenter.x - startCenter.x) * offset,
		                              startCenter.y + (baseCenter.y - startCenter.y) * offset,
		                              c.localPosition.z);
	}

	void EnableTapDetection(Action onTap) {
		if (tapDetection == null) {
			ViewController.SetOverlayCardInfoBackPress(onTap);
			return;
		}
		tapDetection.onTap = delegate {
			ViewController.SetOverlayCardInfoBackPress(null);
			tapDetection.gameObject.SetActive(false);
			tapDetection.CleanEvents();
			AudioController.sfx.Play(SfxId.BACK_PRESS);
			onTap();
		};
		tapDetection.gameObject.SetActive(true);
		ViewController.SetOverlayCardInfoBackPress(tapDetection.onTap);
	}

	public void PopDown() {
		PopDown(Center.localPosition);
	}

	/// <summary>Shrinks back to startCenter, tells the flow, and destroys the view.</summary>
	public void PopDown(Vector3 startCenter) {
		CardViewController.FadeOutOverlay(0.6f);
		Vector3 baseCenter = Center.localPosition;
		flow.Dismiss();
		Common.iTweenTo(Center.gameObject, DOWN_TIME, delegate(float offset) {
			_cardViewTransform(startCenter, baseCenter, 1f - offset);
		}, delegate {
			flow.Dismissed();
			Destroy(gameObject);
		}, iTween.EaseType.easeOutBack);
	}

	public void PopUp(Vector3 startCenter, CardViewController.Flow flow, bool noDelay) {
		PopUp(startCenter, startCenter, flow, noDelay);
	}

	/// <summary>Grows out of startCenter; a tap afterwards sends it down to endCenter.</summary>
	public void PopUp(Vector3 startCenter, Vector3 endCenter, CardViewController.Flow flow, bool noDelay) {
		this.flow = flow;
		Vector3 baseCenter = Center.localPosition;
		Center.localScale = new Vector3(0f, 0f, 1f);
		Center.localPosition = new Vector3(startCenter.x, startCenter.y, Center.localPosition.z);
		gameObject.SetActive(true);
		flow.Prompt();
		CardViewController.FadeInOverlay(0.3f);
		if (foregroundBlock_Sprite != null) {
			foregroundBlock_Sprite.color = new Color(0f, 0f, 0f, 0.8f);
			foregroundBlock_Sprite.gameObject.SetActive(true);
		}
		Common.iTweenTo(Center.gameObject, noDelay ? 0f : POP_DELAY, POP_TIME, delegate(float offset) {
			if (foregroundBlock_Sprite != null) {
				foregroundBlock_Sprite.color = new Color(0f, 0f, 0f, (1f - offset) * 0.5f);
			}
			_cardViewTransform(startCenter, baseCenter, offset);
		}, delegate {
			if (foregroundBlock_Sprite != null) {
				foregroundBlock_Sprite.gameObject.SetActive(false);
			}
			flow.Prompted();
			EnableTapDetection(delegate {
				PopDown(endCenter);
			});
		}, iTween.EaseType.easeOutBack);
	}

	/// <summary>The pop-up for the awakening button: as PopUp.</summary>
	public void AwakeningIconPopUp(Vector3 startCenter, CardViewController.Flow flow, bool noDelay) {
		PopUp(startCenter, flow, noDelay);
	}

	public void CardGet(Vector3 startCenter, CardViewController.Flow flow, bool forceShowAnimation) {
		_inventoryButtonCenter = startCenter;
		CardGet(flow, forceShowAnimation);
	}

	/// <summary>
	/// A new card: plainly popped up (cards under SHOW_ANIMATION_STAR stars), or dropped in by the get animation
	/// and turned by the changed animation; a tap then sends it to the inventory button.
	/// </summary>
	public void CardGet(CardViewController.Flow flow, bool forceShowAnimation) {
		if (_card == null || (_card.star < SHOW_ANIMATION_STAR && !forceShowAnimation)) {
			flow.onPrompt += delegate {
				AudioController.sfx.Play(SfxId.LUCKYDRAW_MONSTER_NORMAL);
			};
			PopUp(Center.localPosition, _inventoryButtonCenter, flow, true);
			return;
		}
		this.flow = flow;
		gameObject.SetActive(true);
		flow.Prompt();
		Transform parent = container != null ? container : transform;
		CardView_CardGetAnimation getAnimation = ResourcesManager.PrefabLoader.Load<CardView_CardGetAnimation>(ResourcesManager.PrefabLoader.ID.CardGetAnimation_Prefab, parent);
		CardView_CardChangedAnimation changedAnimation = ResourcesManager.PrefabLoader.Load<CardView_CardChangedAnimation>(ResourcesManager.PrefabLoader.ID.CardChangedAnimation_Prefab, parent);
		changedAnimation.gameObject.SetActive(false);
		getAnimation.Play(_card, delegate {
			changedAnimation.gameObject.SetActive(true);
			Destroy(getAnimation.gameObject);
			changedAnimation.Play(_card, cardMonster, delegate {
				flow.Prompted();
				EnableTapDetection(delegate {
					PopDown(_inventoryButtonCenter);
				});
			});
		});
	}

	/// <summary>Plays the evolution of card into resultCard, then shows resultCard.</summary>
	public void Evolution(Card card, Card resultCard, CardViewController.Flow flow) {
		this.flow = flow;
		gameObject.SetActive(true);
		flow.Prompt();
		Transform parent = container != null ? container : transform;
		CardView_EvoAnimation evo = ResourcesManager.PrefabLoader.Load<CardView_EvoAnimation>(ResourcesManager.PrefabLoader.ID.EvolutionAnimation_Prefab, parent);
		Action show = delegate {
			Setup(resultCard, false);
			gameObject.SetActive(true);
			flow.Prompted();
			EnableTapDetection(delegate {
				PopDown(_inventoryButtonCenter);
			});
		};
		if (evo == null) {
			show();
			return;
		}
		evo.Play(card, delegate {
			Destroy(evo.gameObject);
			show();
		});
	}
}
