/*
 * Shows a confirmation popup for buying one shop merchandise entry with souls. Setup fills the
 * labels, builds an icon that matches the reward type, and wires the plus, minus, close and
 * confirm buttons. The plus and minus buttons, including their long-tap repeaters, go through
 * UpdateIngredientCount. That method keeps currItemCount between 1 and maxPurchase and within the
 * user's soul balance, and refreshes the count, remaining and cost labels. Confirm sends the
 * request through Game.PurchaseMerchandise; on success it refreshes the merchandise list and plays
 * the reward through DisplayPurchaseCutScene. A refused purchase or an unhandled type opens the
 * _OnExpired dialog, and the button handlers all rely on Setup having stored _merchandise first.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using TOS;
public class SoulPurchasePopUpDialog : Button
{
	# region Variables
	public Button closeBtn;
	public TextContent name_TC;
	public Transform iconPosition;
	public TextContent currAmount_TC;
	public Button plusBtn;
	public Button minusBtn;
	public TextContent remaining_TC;
	public TextContent cost_TC;
	public TextContent confirm_Lbl;
	public TextContent cancel_Lbl;
	public TextContent timeleft_Lbl;
	public Button confirmBtn;
	public tk2dSpriteCollectionData menuIconCollection;

	private Merchandise _merchandise;

	private bool _plusLongTapping = false;
	private bool _minusLongTapping = false;

	/// <summary>
	/// Upper bound for the selectable quantity, which Setup sets to the item's remaining stock
	/// clamped into 1..20.
	/// </summary>
	private int maxPurchase = 0;
	/// <summary>
	/// Quantity currently chosen; it mirrors currAmount_TC, and UpdateIngredientCount parses it
	/// back from that label each time.
	/// </summary>
	private int currItemCount = 0;

	// Icon
	private RalteZa.SpriteView cardIconSpriteView;
	private Card _card;
	private Rune _rune;
	private RuneIcon tempRuneIcon;
	private MenuIcon tempMenuIcon;
	private CardIcon tempCardIcon;
	private int monsterId;
	# endregion

	# region Public Methods
	public void Update ()
	{
	}

	public void Setup (Merchandise data)
	{
		if (data != null) {
			_merchandise = data;

			// Clamp the selectable maximum: remaining 0 gives 1, remaining 35 gives 20, and
			// remaining 7 gives 7.
			if (_merchandise.remaining < 1) {
				maxPurchase = 1;
			} else if (_merchandise.remaining > 20) {
				maxPurchase = 20;
			} else {
				maxPurchase = _merchandise.remaining;
			}
		}

		name_TC.Text = _merchandise.merchandiseTitle;
		name_TC.Commit();

		// The popup starts at a quantity of one, so the stock shown already subtracts it:
		// remaining 5 shows 4.
		remaining_TC.Text = "" + (_merchandise.remaining - 1);
		remaining_TC.Commit();
		
		cost_TC.Text = _merchandise.requireValue.ToString ();
		cost_TC.Commit();

		currAmount_TC.Text = "1";
		currAmount_TC.Commit();

		currItemCount = int.Parse (currAmount_TC.Text);

		// Pick the icon by reward type. Cards and inventory entries parse merchandiseValue as card
		// data, and monster skins treat it as a skin id and show the monster that owns that skin.
		// Dragon crafts treat it as a rune id, and all other types get a generic reward menu icon.
		switch (_merchandise.merchandiseType) {
		case RewardType.CARD: 
			_card = new Card (GameJSON.ObjectParser.ParseCard (_merchandise.merchandiseValue));
			tempCardIcon = CardIcon.Create (_card, iconPosition);
			tempCardIcon.transform.localScale = new Vector3 (1.26f, 1.26f, 1f);
			break;
		case RewardType.MONSTER_SKIN: 
			monsterId = MonsterSkinManager.GetInstance ().GetMonsterIdWithSkinId (int.Parse (_merchandise.merchandiseValue));
			tempCardIcon = CardIcon.Create (new Card (monsterId, 1, 1, 0, 0, int.Parse (_merchandise.merchandiseValue), 0, false, 0), iconPosition);
			tempCardIcon.transform.localScale = new Vector3 (1.26f, 1.26f, 1f);
			break;
		case RewardType.INVENTORY:
			_card = new Card (GameJSON.ObjectParser.ParseCard (_merchandise.merchandiseValue));
			tempCardIcon = CardIcon.Create (_card, iconPosition);
			tempCardIcon.transform.localScale = new Vector3 (1.26f, 1.26f, 1f);
			break;

		case RewardType.RECOVERY: 
			tempMenuIcon = MenuIcon.Create (MenuIcon.IconType.REWARD_STAMINA, iconPosition);
			tempMenuIcon.transform.localScale = new Vector3 (1.26f, 1.26f, 1f);
			break;
		case RewardType.MULTIPLAY_STAMINA: 
			tempMenuIcon = MenuIcon.Create (MenuIcon.IconType.REWARD_ENERGY, iconPosition);
			tempMenuIcon.transform.localScale = new Vector3 (1.26f, 1.26f, 1f);
			break;
		case RewardType.ARENA_STAMINA: 
			tempMenuIcon = MenuIcon.Create (MenuIcon.IconType.REWARD_ARENA_STAMINA, iconPosition);
			tempMenuIcon.transform.localScale = new Vector3 (1.26f, 1.26f, 1f);
			break;

		case RewardType.DRAGON_CRAFT:
			_rune = new Rune (int.Parse (_merchandise.merchandiseValue), 1);
			tempRuneIcon = RuneIcon.Create (_rune, iconPosition);
			tempRuneIcon.transform.localScale = new Vector3 (1.26f, 1.26f, 1f);
			break;
		default: 
			tempMenuIcon = MenuIcon.Create (MenuIcon.IconType.REWARD, iconPosition);
			tempMenuIcon.transform.localScale = new Vector3 (1.26f, 1.26f, 1f);
			break;
		}
			
		//預設位置還原
		this.transform.position = new Vector3 (-9465f, -10445f, -6900f);

		//Binding Event
		if (_merchandise.canMultiplePurchase) {
			// Quantity controls are wired only when the item allows multiple purchases; otherwise
			// both buttons are hidden and the quantity stays at 1.
			plusBtn.onTap += () => {
				UpdateIngredientCount (1);
			};

			// A long tap sets the flag and starts LongTapPlus, which repeats the tap handler;
			// lifting, moving or leaving the finger clears the flag so that loop ends after its
			// current wait.
			plusBtn.onLongTap += () => {
				_plusLongTapping = true;
				StartCoroutine (LongTapPlus ());
			};

			plusBtn.onFingerUp += delegate {
				_plusLongTapping = false;
				StopCoroutine (LongTapPlus ());
			};

			plusBtn.onFingerMove += delegate {
				_plusLongTapping = false;
				StopCoroutine (LongTapPlus ());
			};

			plusBtn.onLeave += delegate {
				_plusLongTapping = false;
				StopCoroutine (LongTapPlus ());
			};

			minusBtn.onTap += () => {
				UpdateIngredientCount (-1);
			};

			minusBtn.onLongTap += () => {
				_minusLongTapping = true;
				StartCoroutine (LongTapMinus ());
			};

			minusBtn.onFingerUp += delegate {
				_minusLongTapping = false;
				StopCoroutine (LongTapMinus ());
			};

			minusBtn.onFingerMove += delegate {
				_minusLongTapping = false;
				StopCoroutine (LongTapMinus ());
			};
				
			minusBtn.onLeave += delegate {
				_minusLongTapping = false;
				StopCoroutine (LongTapMinus ());
			};
		} else {
			minusBtn.gameObject.SetActive (false);
			plusBtn.gameObject.SetActive (false);
		}

		closeBtn.onTap += delegate {
			Destroy (this.gameObject);
		};

		// An endTime of 0 hides the countdown; otherwise the label shows the span between the
		// converted end time and the current UTC time.
		if (data.endTime == 0) {
			timeleft_Lbl.SetActive (false);
		} else {
			TimeSpan timeDifference = Common.timeDifference (Watchdog.GetDateTime (data.endTime), Common.UtcNow);
			timeleft_Lbl.SetActive (true);
			timeleft_Lbl.Text = Common.GetTimeLeftString (timeDifference);
		}

		cancel_Lbl.Text = Locale.t ("LABEL_CANCEL");
		confirm_Lbl.Text = Locale.t ("LABEL_OK");

		confirm_Lbl.Commit ();

		// The request depends on the type. Card-like rewards send the chosen currItemCount, while
		// the three stamina types send a quantity of 1. Recovery is refused with a dialog when
		// current stamina is at or above the maximum, and multiplay stamina only when exactly
		// equal.
		confirmBtn.onTap += delegate {
			switch (_merchandise.merchandiseType) {
			case TOS.RewardType.MONSTER_SKIN:
			case TOS.RewardType.DRAGON_CRAFT:
			case TOS.RewardType.CARD:
			case TOS.RewardType.INVENTORY:
				// On success, play the click sound, switch views, re-fetch the merchandise list
				// and then show the cutscene; a failed list fetch shows a network-failure dialog
				// that returns to the merchant menu. The second callback handles a refused
				// purchase.
				Game.PurchaseMerchandise (_merchandise.merchandiseID, (cardCompensated, cardIds) => {
					AudioController.sfx.Play (SfxId.MENUOPTION_CLICK);
					ViewController.SwitchView (() => {
						Game.GetMerchandiseList (delegate {
							ViewController.waiting = false;
							DisplayPurchaseCutScene (_merchandise, 0, currItemCount, cardCompensated, cardIds);
						}, delegate {
							PresetDialog.Create.Network_Failed (delegate {
								// 離開目前畫面
								ViewController.SwitchView (ViewIndex.SHOP_PURCHASEMERCHANT_MENU);
							}).Show();
						});
					});
				}, () => {
					_OnExpired ();
				}, null, currItemCount);
				break;
			case TOS.RewardType.RECOVERY: 
				if (Game.runtimeData.user.currentStamina >= Game.runtimeData.user.maxStamina) {
					PresetDialog.Create.Shop_Stamina_Full (delegate {
						//Do nothing
					}).Show ();
				} else {
					Game.PurchaseMerchandise (_merchandise.merchandiseID, (cardCompensated, cardIds) => {
						AudioController.sfx.Play (SfxId.MENUOPTION_CLICK);
						ViewController.SwitchView (() => {
							Game.GetMerchandiseList (delegate {
								ViewController.waiting = false;
								DisplayPurchaseCutScene (_merchandise, 0, currItemCount,cardCompensated, cardIds);
							}, delegate {
								PresetDialog.Create.Network_Failed (delegate {
									// 離開目前畫面
									ViewController.SwitchView (ViewIndex.SHOP_PURCHASEMERCHANT_MENU);
								}).Show();
							});
						});
					}, () => {
						_OnExpired ();
					}, null, 1);
				}
				break;
			case TOS.RewardType.MULTIPLAY_STAMINA: 
				if (Game.runtimeData.user.currentMultiplayStamina == Game.runtimeData.user.maxMultiplayStamina) {
					PresetDialog.Create.Shop_MultiPlay_Stamina_Full (delegate {
						//Do nothing
					}).Show ();
				} else {
					Game.PurchaseMerchandise (_merchandise.merchandiseID, (cardCompensated, cardIds) => {
						AudioController.sfx.Play (SfxId.MENUOPTION_CLICK);
						ViewController.SwitchView (() => {
							Game.GetMerchandiseList (delegate {
								ViewController.waiting = false;
								DisplayPurchaseCutScene (_merchandise, 0, currItemCount, cardCompensated, cardIds);
							}, delegate {
								PresetDialog.Create.Network_Failed (delegate {
									// 離開目前畫面
									ViewController.SwitchView (ViewIndex.SHOP_PURCHASEMERCHANT_MENU);
								}).Show();
							});
						});
					}, () => {
						_OnExpired ();
					}, null, 1);
				}
				break;
			case RewardType.ARENA_STAMINA: 
				Game.PurchaseMerchandise (_merchandise.merchandiseID, (cardCompensated, cardIds) => {
					AudioController.sfx.Play (SfxId.MENUOPTION_CLICK);
					ViewController.SwitchView (() => {
						Game.GetMerchandiseList (delegate {
							ViewController.waiting = false;
							DisplayPurchaseCutScene (_merchandise, 0, currItemCount, cardCompensated, cardIds);
						}, delegate {
							PresetDialog.Create.Network_Failed (delegate {
								// 離開目前畫面
								ViewController.SwitchView (ViewIndex.SHOP_PURCHASEMERCHANT_MENU);
							}).Show();
						});
					});
				}, () => {
					_OnExpired ();
				}, null, 1);
				break;
			// Any other reward type cannot be bought here and goes straight to the unavailable
			// dialog.
			default:
				_OnExpired ();
				break;
			}

			// The popup is destroyed right after the request is sent, without waiting for any of
			// the callbacks above.
			Destroy (this.gameObject);
		};
	}
	# endregion

	# region Private Methods
	/// <summary>
	/// Repeats the plus tap every 0.1 s while _plusLongTapping is set; the flag is checked only
	/// before each wait, so one more tap can fire after the finger is released.
	/// </summary>
	IEnumerator LongTapPlus ()
	{
		while (_plusLongTapping) {
			yield return new WaitForSeconds (0.1f);

			if (plusBtn.onTap != null) {
				plusBtn.onTap ();
			}
		}
	}

	/// <summary>
	/// Mirror of LongTapPlus for the minus button.
	/// </summary>
	IEnumerator LongTapMinus ()
	{
		while (_minusLongTapping) {
			yield return new WaitForSeconds (0.1f);

			if (minusBtn.onTap != null) {
				minusBtn.onTap ();
			}
		}
	}

	/// <summary>
	/// Reads the quantity back from the label, applies the step and clamps the result to
	/// 1..maxPurchase. It undoes the step if the soul balance cannot cover price times quantity.
	/// Example: price 10, balance 25, quantity 2 and step +1 give 3, and 30 exceeds 25, so the
	/// quantity stays 2. The labels then show remaining stock minus quantity and the total cost.
	/// </summary>
	public void UpdateIngredientCount (int val)
	{
		currItemCount = int.Parse (currAmount_TC.Text);
		currItemCount = currItemCount + val;

		if (currItemCount < 1) {
			currItemCount = 1;
		} else if (currItemCount > maxPurchase) {
			currItemCount = maxPurchase;
		}

		if (Game.runtimeData.user.soul < (int.Parse (_merchandise.requireValue) * currItemCount)) {
			currItemCount = currItemCount - val;
		}

		currAmount_TC.Text = "" + currItemCount;
		currAmount_TC.Commit();

		remaining_TC.Text = "" + (_merchandise.remaining - currItemCount);
		remaining_TC.Commit();
			
		cost_TC.Text = "" + (int.Parse (_merchandise.requireValue) * currItemCount);
		cost_TC.Commit();
	}

	/// <summary>
	/// Plays the reward cutscene and finally returns to the soul shop view. Card compensation takes
	/// precedence over the type-specific animation, and types without their own case, including
	/// cards and dragon crafts, go through the item sequence.
	/// </summary>
	void DisplayPurchaseCutScene (Merchandise merchandise, int index, int selectedQuantity = 1, int cardCompensated = 0, List<int> cardIds = null)
	{
		// 如果有獲得額外獎勵
		if (cardCompensated > 0 && cardIds != null) {
			CutsceneAnimationController.Create.PurchaseCardCompensation (cardIds, () => {
				ViewController.SwitchView (ViewIndex.SHOP_SOUL_MENU);
			}, false);
		} else {
			switch (merchandise.merchandiseType) {
			case TOS.RewardType.MONSTER_SKIN:
				CutsceneAnimationController.Create.MonsterSkinReward (int.Parse (merchandise.merchandiseValue), false, () => {
					ViewController.SwitchView (ViewIndex.SHOP_SOUL_MENU);
				});
				break;
			case TOS.RewardType.RECOVERY: 
				CutsceneAnimationController.Create.StaminaRecovery (false, () => {
					ViewController.SwitchView (ViewIndex.SHOP_SOUL_MENU);
				});
				break;
			case TOS.RewardType.MULTIPLAY_STAMINA: 
				CutsceneAnimationController.Create.MultiPlayStaminaRecovery (true, () => {
					ViewController.SwitchView (ViewIndex.SHOP_SOUL_MENU);
				});
				break;
			case RewardType.ARENA_STAMINA: 
				CutsceneAnimationController.Create.ArenaStaminaRecovery (() => {
					ViewController.SwitchView (ViewIndex.SHOP_SOUL_MENU);
				});
				break;
			default:// Item
				// Shows one item per call and recurses from the completion callback: with three
				// items, indexes 0, 1 and 2 play in turn before the view switches. The recursive
				// call passes no compensation arguments, so the compensation branch is not entered
				// again.
				CutsceneAnimationController.Create.MultiPurchase (merchandise.listOfItemInThisMerchandise [index], () => {
					index++;
					if (index < merchandise.listOfItemInThisMerchandise.Count) {
						DisplayPurchaseCutScene (merchandise, index, selectedQuantity);
					} else {
						ViewController.SwitchView (ViewIndex.SHOP_SOUL_MENU);
					}	
				}, selectedQuantity);
				break;
			}
		}
	}

	/// <summary>
	/// Tells the user the item cannot be bought now; its OK button returns to the merchant shop
	/// menu, not the soul shop.
	/// </summary>
	void _OnExpired ()
	{
		DialogBuilder dialog = new DialogBuilder ();
		dialog.SetTitle (Locale.t ("DIALOG_416"), 0f, 0f); //[Popup Title] Can't Purchase Item
		dialog.SetMessage (Locale.t ("DIALOG_417"), 0f, 0f); //[Popup Content] Item purchase is currently unavailable. \nPlease purchase item at a later time, or next cycle
		dialog.AddButton (Locale.t ("LABEL_OK"), //Confirm
			delegate() {
				AudioController.sfx.Play (SfxId.MENUOPTION_CLICK);
				ViewController.SwitchView (ViewIndex.SHOP_PURCHASEMERCHANT_MENU);
			}, false, true, 500f, false, 0, false, false, string.Empty);
		dialog.Show ();
	}
	# endregion
}
