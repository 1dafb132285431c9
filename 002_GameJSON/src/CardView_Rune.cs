/*
 * Shows a rune as a popup card: Setup lays out the frame blocks, loads textures and builds one
 * orbiting essence object per filled slot, and then either PopUp or CardGet animates the card in.
 * PopUp grows the card from a start point while fading a dark block out and the particle tint in;
 * CardGet does that for runes of three stars or fewer unless forced, and otherwise runs a longer
 * get-and-change animation chain. Both paths end in EnableTapDetection, whose tap or back press
 * calls PopDown, which shrinks the card toward a point and destroys the object. Setup must run
 * first, because it stores the `_rune` that CardGet and the tap handler read.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using TOS;

public class CardView_Rune : iMonoBehaviour {
	public CardView_Rune_CardFrame cardFrame;
	public Transform center;
	public Transform container;
	public CardView_RuneObject runeObject;
	public GameObject runeEssenceContainer;
	/// <summary>
	/// Kept index-aligned with `essenceSlotTypes`: empty slots and slots with no essence hold null,
	/// so index i always refers to slot i.
	/// </summary>
	List<CardView_RuneEssenceObject> listOfRuneEssenceObject;

	/// <summary>
	/// Replaced by the flow passed to PopUp or CardGet; its Prompt, Prompted, Dismiss and Dismissed
	/// calls mark the stages of the view.
	/// </summary>
	public CardViewController_Rune.Flow flow = new CardViewController_Rune.Flow (false);

	/// <summary>
	/// Starting orbit angle per slot index; a slot past the end of this list starts at angle 0.
	/// </summary>
	public List<int> runeEssenceInitialLocalAngularPosition;
	public int runeEssenceOrbitRadius = 5;
	public int runeEssenceOrbitRevolution = 30; 
	public float runeEssenceScaleForIllusion = 0.2f;

	public tk2dSprite foregroundBlock_Sprite;
	public Material[] effectParticleMaterials;

	Card _card = null; 
	public Button tapDetection;
	/// <summary>
	/// Point the card shrinks to when it is dismissed after CardGet; the three-argument CardGet
	/// overwrites it.
	/// </summary>
	Vector3 invertoryButtonCenter = new Vector3 (170, -900f, 0f);
	Rune _rune = null;

	public ResourcesManager.TextureLoader.LiquidableAssets[] bundleAssets;

	int currSkillIndex;
	public GameObject textureBlockBottom_GO;
	public GameObject textureBlockTop_GO;
	public GameObject textureBlockLeft_GO;
	public GameObject textureBlockRight_GO;
	public BoxCollider dismissCollider;

	float textureBlockBottomTranslateY = Common.CARD_TEXTURE_BLOCK_BOT_TRANS_Y;
	float textureBlockTopTranslateY = Common.CARD_TEXTURE_BLOCK_TOP_TRANS_Y;
	float textureBlockLeftTranslateX = Common.CARD_TEXTURE_BLOCK_LEFT_TRANS_X;
	float textureBlockRightTranslateX = Common.CARD_TEXTURE_BLOCK_RIGHT_TRANS_X;
	float dismissColliderScaleY = Common.CARD_TEXTURE_BLOCK_DISMISS_COLLIDER_SCALE_Y;

	static Action eka;

	/// <summary>
	/// Must run before PopUp or CardGet. It leaves the view inactive, so nothing shows until one of
	/// them activates it.
	/// </summary>
	public void Setup( Rune rune ) {

		// Moves the container down by the header/footer gap so the card clears that gap.
		container.transform.localPosition = new Vector3 (container.transform.localPosition.x, container.transform.localPosition.y - Common.GetHeaderFooterGapBufferHeight (), container.transform.localPosition.z); 

		// The bottom block drops by twice the gap plus the golden frame buffer, so it lies below
		// the content that was moved down.
		textureBlockBottom_GO.transform.localPosition = new Vector3 (textureBlockBottom_GO.transform.localPosition.x,  textureBlockBottomTranslateY - Common.GetHeaderFooterGapBufferHeight()*2 - Common.GOLDEN_FRAME_BUFFER_HEIGHT,  textureBlockBottom_GO.transform.localPosition.z);
		textureBlockTop_GO.transform.localPosition = new Vector3 (textureBlockTop_GO.transform.localPosition.x, textureBlockTopTranslateY, textureBlockBottom_GO.transform.localPosition.z);
		textureBlockLeft_GO.transform.localPosition = new Vector3 (textureBlockLeftTranslateX, textureBlockLeft_GO.transform.localPosition.y, textureBlockBottom_GO.transform.localPosition.z);
		textureBlockRight_GO.transform.localPosition = new Vector3 (textureBlockRightTranslateX, textureBlockRight_GO.transform.localPosition.y, textureBlockBottom_GO.transform.localPosition.z);
		dismissCollider.size = new Vector3 (dismissCollider.size.x, dismissColliderScaleY, dismissCollider.size.z);
		dismissCollider.gameObject.transform.localScale = Vector3.one * 2;
		// Gives the tap collider the same height as the dismiss collider, so taps anywhere in that
		// area count.
		tapDetection.gameObject.GetComponent<BoxCollider> ().size = new Vector3 (tapDetection.gameObject.GetComponent<BoxCollider> ().size.x, dismissColliderScaleY, tapDetection.gameObject.GetComponent<BoxCollider> ().size.z);

		_CheckAssets ();
		cardFrame.Setup (rune);

		gameObject.SetActive (false);
		runeObject.SetActive (false);

		_rune = rune;
		runeObject.Setup (rune);

		// Starts the particle materials at zero alpha; PopUp and CardGet raise the alpha again.
		ShowEffect (false);
	
		listOfRuneEssenceObject = new List<CardView_RuneEssenceObject> ();
		// Only embed runes with slot types get essence objects; for other runes the list stays
		// empty.
		if ( rune.essenceSlotTypes != null && rune.isEmbedRune) {
			// Each slot index must also be valid in the essence list. If there are fewer essences
			// than slots, an error is logged and no essence objects are built.
			if (rune.listOfRuneEssence != null && rune.essenceSlotTypes.Count <= rune.listOfRuneEssence.Count) {
				for (int i = 0; i < rune.essenceSlotTypes.Count; i++) {
					// Slot type 0 adds a null placeholder to keep indices aligned.
					if ((int)rune.essenceSlotTypes [i] == 0) {
						listOfRuneEssenceObject.Add (null);
					} else { 
						if (rune.listOfRuneEssence [i] != null) {
							// Exactly one entry is added on each pass, so the new object lands at
							// index i and can be read back as `[i]` on the next line.
							listOfRuneEssenceObject.Add (ResourcesManager.PrefabLoader.Load<CardView_RuneEssenceObject> (ResourcesManager.PrefabLoader.ID.CardView_RuneEssenceObject_Prefab));
							listOfRuneEssenceObject [i].transform.parent = runeEssenceContainer.transform;
							if(i < runeEssenceInitialLocalAngularPosition.Count){
								RuneEssence essence = rune.listOfRuneEssence [i];
								// An essence with rare 0 is drawn as a new essence of the same
								// genus, with the slot's type as its rarity and id -1. The stored
								// essence itself is not changed.
								if (essence.rare == 0) {
									essence = new RuneEssence (rune.listOfRuneEssence [i].genusId);
									essence.rare = (int)rune.essenceSlotTypes [i];
									essence.runeEssenceId = -1;
								}
								listOfRuneEssenceObject [i].Setup (essence, runeEssenceOrbitRadius, runeEssenceInitialLocalAngularPosition[i], runeEssenceOrbitRevolution, runeEssenceScaleForIllusion );
							}else{
								// Slots past the angle list start at angle 0 and use the stored
								// essence without the rarity substitution.
								listOfRuneEssenceObject [i].Setup (rune.listOfRuneEssence [i], runeEssenceOrbitRadius, 0, runeEssenceOrbitRevolution, runeEssenceScaleForIllusion );
							}
						} else {
							listOfRuneEssenceObject.Add (null);
						}
					}
				}
			} else {
				Watchdog.LogError ("[CardView_Rune] Rune Slot Type Length > Rune Essence list");
			}
		}
	}

	/// <summary>
	/// Sets the alpha of each particle material's `_TintColor` to 1 or 0 and keeps its RGB.
	/// </summary>
	public void ShowEffect( bool isShow ){
		effectParticleMaterials.ToList ().
		ForEach (
			delegate(Material material) {
				if ( isShow ) {
					Color transparent = material.GetColor("_TintColor");
					material.SetColor("_TintColor" , new Color (transparent.r, transparent.g, transparent.b, 1) );
				}else{
					Color transparent = material.GetColor("_TintColor");
					material.SetColor("_TintColor" , new Color (transparent.r, transparent.g, transparent.b, 0) );
				}
			}
		);
	}

	/// <summary>
	/// Shows the tap button and also registers its handler as the back-press action, so back works
	/// like a tap. In the rune tutorial's card-click step, a tap only advances the tutorial and the
	/// card stays. Otherwise the tap clears the back press, hides the button, drops its events and
	/// passes `onTap` to ShareNewCard_Rune as the continuation.
	/// </summary>
	void EnableTapDetection (Action onTap) {
		tapDetection.onTap = delegate {
			if (Game.runeTutorialMode && RuneTutorialController.currentStep == RuneTutorialController.Step.PHASE1_CARD_CLICK){
				AudioController.sfx.Play(SfxId.MENUOPTION_CLICK);
				RuneTutorialController.Continue();
				flow.SetupRuneTutorialPrompted();
			}else {
				ViewController.SetOverlayCardInfoBackPress(null);

				((GameObject)tapDetection.gameObject).SetActive(false);
				tapDetection.CleanEvents ();
				AudioController.sfx.Play(SfxId.BACK_PRESS);
				Flow.ShareNewCard_Rune (_rune , onTap );
			}
		};
		((GameObject)tapDetection.gameObject).SetActive(true);
		ViewController.SetOverlayCardInfoBackPress( tapDetection.onTap );
	}

	#region Transform

	/// <summary>
	/// The offset is used both as the scale and as the fraction from the start point to the base
	/// point. Example: start (0,0), base (100,-200) and offset 0.5 give position (50,-100) at scale
	/// 0.5.
	/// </summary>
	void _cardViewTransform( Vector3 startCenter, Vector3 baseCenter, float offset ) {
		Vector2 offsetPosition = new Vector2 (startCenter.x + ((baseCenter.x - startCenter.x) * offset), 
			startCenter.y + ((baseCenter.y - startCenter.y) * offset));
		center.transform.localScale = new Vector3(offset, offset, 1);
		center.transform.localPosition = new Vector3 (offsetPosition.x, offsetPosition.y, center.transform.localPosition.z);
	}

	#endregion


	#region Actions
	/*
	 * Pop Down the view
	 */
	public void PopDown() {
		// The current position is both the start and the base, so the card shrinks in place.
		PopDown (center.gameObject.transform.localPosition);
	}

	/// <summary>
	/// The reversed offset goes from 1 to 0, so the card moves from its current base position to
	/// `startCenter` while it shrinks to scale 0. Dismiss is called before the tween; Dismissed is
	/// called, and the object destroyed, only when the tween completes.
	/// </summary>
	public void PopDown( Vector3 startCenter ) {
		CardViewController_Rune.FadeOutOverlay (0.6f);
		ShowEffect(false);
		Vector3 baseCenter = center.gameObject.transform.localPosition;
		flow.Dismiss();
		Common.iTweenTo( center.gameObject, 0.2f, delegate(float offset) {
			offset = 1 - offset; // Reversed
			_cardViewTransform( startCenter, baseCenter, offset);
		}, delegate {
			flow.Dismissed();
			Destroy(gameObject);
		}, iTween.EaseType.easeOutBack);
		DialogBuilder.Hide ();
	}

	/*
	 * Pop View up 
	 */ 
	public void PopUp (Vector3 startCenter, CardViewController_Rune.Flow flow, bool noDelay = false) {
		PopUp (startCenter, startCenter, flow, noDelay);
	}

	/// <summary>
	/// `baseCenter` is read before the card moves, so it is the resting position the tween ends at.
	/// `endCenter` is used only as the PopDown target after the tap.
	/// </summary>
	public void PopUp (Vector3 startCenter, Vector3 endCenter, CardViewController_Rune.Flow flow, bool noDelay = false) {
		this.flow = flow;

		Vector3 baseCenter = center.gameObject.transform.localPosition;

		center.transform.localScale = new Vector3(0f, 0f, 1);
		center.transform.localPosition = new Vector3(startCenter.x, startCenter.y, center.transform.localPosition.z);
		runeObject.SetActive(true);

		gameObject.SetActive (true);

		flow.Prompt();

		CardViewController_Rune.FadeInOverlay (0.3f);

		foregroundBlock_Sprite.color = new Color (0, 0, 0, 0.8f);
		foregroundBlock_Sprite.gameObject.SetActive( true );

		// Starts after 0.2s, or at once when `noDelay` is set, and runs for 0.6s. The block set to
		// 0.8 alpha above jumps to 0.5 and fades to 0, and the particle tint rises only to 0.5.
		Common.iTweenTo(center.gameObject, noDelay ? 0 : 0.2f, 0.6f, delegate(float offset) {
			foregroundBlock_Sprite.color = new Color(0, 0, 0, (1- offset)*0.5f);
			_cardViewTransform( startCenter, baseCenter, offset);
			effectParticleMaterials.ToList ().
				ForEach (
					delegate(Material material) {
						Color transparent = material.GetColor("_TintColor");
						material.SetColor("_TintColor" , new Color (transparent.r, transparent.g, transparent.b, offset*0.5f) );
					}
				);
		}, delegate {	
			foregroundBlock_Sprite.gameObject.SetActive( false );
			flow.Prompted();

			// Tapping is enabled only after the grow animation ends, so the card cannot be
			// dismissed mid-animation.
			EnableTapDetection(delegate {
				PopDown(endCenter);
			});
		}, iTween.EaseType.easeOutBack);
	}
	/*
	 * Pop View up when user get new rune 
	 */ 
	public void CardGet(Vector3 startCenter, CardViewController_Rune.Flow flow, bool forceShowAnimation) {
		invertoryButtonCenter = startCenter;
		CardGet(flow,forceShowAnimation);
	}

	public void CardGet(CardViewController_Rune.Flow flow, bool forceShowAnimation) {
		// Example: a 3-star rune without `forceShowAnimation` gets the short PopUp; a 4-star rune,
		// or any forced call, gets the full animation.
		if ( _rune.star <= 3 && ! forceShowAnimation) {
			flow.onPrompt += delegate{
				AudioController.sfx.Play(SfxId.LUCKYDRAW_MONSTER_NORMAL);
			};
			// The current position is both the start and the base, so the card grows in place with
			// no delay and shrinks to `invertoryButtonCenter` on tap.
			PopUp(center.gameObject.transform.localPosition,invertoryButtonCenter, flow, true );
		}
		// The flow is not passed to other function. The flow is stop here
		else {
			this.flow = flow;

			foregroundBlock_Sprite.gameObject.SetActive(true);

			runeObject.SetActive (false);
			gameObject.SetActive(true);

			ShowEffect(true);

			// The card starts enlarged and the frame at 28x, so the scale-downs to 1 later draw
			// them into place.
			center.transform.localScale = new Vector3(1.3f, 1.3f, 1f);
			cardFrame.transform.localScale = new Vector3(28f, 28f, 1f);

			flow.Prompt();

			// Fade in the grey overlay 	
			Common.iTweenTo(center.gameObject, 0.3f, delegate(float alpha) {
				// Reverses the tween value so the black block fades from opaque to clear over
				// 0.3s.
				alpha = 1- alpha;
				foregroundBlock_Sprite.color = new Color(0, 0, 0, alpha);
			}, delegate {	
				foregroundBlock_Sprite.gameObject.SetActive( false );

				// A slow 20s drift to 1.1 scale while the animations play; `iTween.Stop` cancels
				// it before the final scale to 1.
				iTween.ScaleTo( center.gameObject, iTween.Hash("x", 1.1f, "y" , 1.1f, "time" , 20f));

				CardView_RuneGetAnimation runeGetAnimation = ResourcesManager.PrefabLoader.Load<CardView_RuneGetAnimation> (ResourcesManager.PrefabLoader.ID.RuneGetAnimation_Prefab);
				runeGetAnimation.transform.parent = container;
				runeGetAnimation.transform.localScale = Vector3.one;
				runeGetAnimation.transform.localPosition = Vector3.zero;
				CardView_CardChangedAnimation cardChangedAnimation = ResourcesManager.PrefabLoader.Load<CardView_CardChangedAnimation> (ResourcesManager.PrefabLoader.ID.CardChangedAnimation_Prefab);
				cardChangedAnimation.transform.parent = container;
				cardChangedAnimation.transform.localScale = Vector3.one;
				cardChangedAnimation.transform.localPosition = Vector3.zero;
				// The change animation stays hidden until the get animation finishes and is
				// destroyed.
				cardChangedAnimation.SetActive( false );

				runeGetAnimation.Play(_rune, delegate {
					cardChangedAnimation.SetActive( true );
					Destroy(runeGetAnimation.gameObject);
					cardChangedAnimation.Play(_rune, runeObject, delegate {
						// Animation finished
						flow.Prompted();

						// Card show -> Draw to normal;
						iTween.Stop(center.gameObject, false);
						cardFrame.gameObject.SetActive(true);
						iTween.ScaleTo(cardFrame.gameObject, iTween.Hash( "x" , 1f , "y" , 1f, "time", 1.2f, "oncomplete", delegate(object newVal) {
							AudioController.sfx.Play( SfxId.MONSTER_EVOLVE_05 );
						}));
						iTween.ScaleTo( center.gameObject, iTween.Hash( "x" , 1f , "y" , 1f, "time" , 1.2f, "oncomplete", delegate(object newVal) {
							// Tapping is enabled only when the center scale ends, which is the
							// last step of the chain.
							EnableTapDetection(delegate {
								PopDown(invertoryButtonCenter);
							});
						}));
					});
				});
			}, iTween.EaseType.easeOutBack);
		}
	}

	#endregion
	#region Skill Switching 
	/// <summary>
	/// Moves `go` in local space in a straight line over 0.25s, then calls `onComplete` if it is
	/// not null.
	/// </summary>
	void _SwitchSkillAnimation( GameObject go, Vector3 targetPos, Action onComplete) {
		iTween.MoveTo( go, iTween.Hash( "position", targetPos, "time" , 0.25f, "islocal" , true, "easetype" , iTween.EaseType.linear, "oncomplete", delegate(object newVal) {
			if (onComplete != null) {
				onComplete();
			}
		}));
	}

	void _SetupMergeSkill () {
	}
	#endregion
	#region Assets Checking
	void _CheckAssets ()
	{
		// Setup calls this before `cardFrame.Setup` so the frame textures are loaded first.
		ResourcesManager.TextureLoader.LoadUIMaterialsTextures (bundleAssets);
	}
	#endregion
}
