/*
 * Shows a footer with five card icon slots (a leader and four members) built from a list of card
 * ids. Reload resolves the ids to cards from the user's inventory, padding missing slots with
 * null. For each slot it first sets the icon's tap handler through _SetupItem and then assigns the
 * card to a write-only property, whose setter fills the icon with that card or with an empty
 * placeholder. Each icon is created lazily the first time its slot is used.
 */
using System.Linq;
using UnityEngine;
using ResourcesManager;

public class Runes_MultiSelection_FooterPanel : FooterInfoPanel {
	#region Tranform
	public Transform leaderIconContainer_T;
	public Transform member01IconContainer_T;
	public Transform member02IconContainer_T;
	public Transform member03IconContainer_T;
	public Transform member04IconContainer_T;
	#endregion

	#region Reference var
	private Card _cardLeader;
	private Card _cardMember01;
	private Card _cardMember02;
	private Card _cardMember03;
	private Card _cardMember04;

	private GridViewDataCardIcon _cardIconLeader;
	private GridViewDataCardIcon _cardIconMember01;
	private GridViewDataCardIcon _cardIconMember02;
	private GridViewDataCardIcon _cardIconMember03;
	private GridViewDataCardIcon _cardIconMember04;
	#endregion

	#region Property
	/// <summary>
	/// Null shows a NONE-type placeholder icon. A card gets an init action that hides the favourite
	/// marker and text background and turns off long tap.
	/// </summary>
	public Card cardLeader {
		set {
			_cardLeader = value;
			if (value == null) {
				cardIconLeader.Init(new DataCardIcon(DataCardIcon.Type.NONE));
			} else {
				DataCardIcon data = new DataCardIcon(value);
				data.SetInitAction((data_, prefab) => {
					prefab.addOn.myFav.gameObject.SetActive(false);
					prefab.addOn.textBackground_Sprite.gameObject.SetActive(false);
					prefab.enableLongTap = false;
				});
				cardIconLeader.Init(data);
			}
		}
	}

	public Card cardMember01 {
		set {
			_cardMember01 = value;
			if (value == null) {
				cardIconMember01.Init(new DataCardIcon(DataCardIcon.Type.NONE));
			} else {
				DataCardIcon data = new DataCardIcon(value);
				data.SetInitAction((data_, prefab) => {
					prefab.addOn.myFav.gameObject.SetActive(false);
					prefab.addOn.textBackground_Sprite.gameObject.SetActive(false);
					prefab.enableLongTap = false;
				});
				cardIconMember01.Init(data);
			}
		}
	}

	public Card cardMember02 {
		set {
			_cardMember02 = value;
			if (value == null) {
				cardIconMember02.Init(new DataCardIcon(DataCardIcon.Type.NONE));
			} else {
				DataCardIcon data = new DataCardIcon(value);
				data.SetInitAction((data_, prefab) => {
					prefab.addOn.myFav.gameObject.SetActive(false);
					prefab.addOn.textBackground_Sprite.gameObject.SetActive(false);
					prefab.enableLongTap = false;
				});
				cardIconMember02.Init(data);
			}
		}
	}

	public Card cardMember03 {
		set {
			_cardMember03 = value;
			if (value == null) {
				cardIconMember03.Init(new DataCardIcon(DataCardIcon.Type.NONE));
			} else {
				DataCardIcon data = new DataCardIcon(value);
				data.SetInitAction((data_, prefab) => {
					prefab.addOn.myFav.gameObject.SetActive(false);
					prefab.addOn.textBackground_Sprite.gameObject.SetActive(false);
					prefab.enableLongTap = false;
				});
				cardIconMember03.Init(data);
			}
		}
	}

	/// <summary>
	/// Unlike the other four setters, this init action hides only the favourite marker and text
	/// background and leaves enableLongTap unchanged.
	/// </summary>
	public Card cardMember04 {
		set {
			_cardMember04 = value;
			if (value == null) {
				cardIconMember04.Init(new DataCardIcon(DataCardIcon.Type.NONE));
			} else {
				DataCardIcon data = new DataCardIcon(value);
				data.SetInitAction((data_, prefab) => {
					prefab.addOn.myFav.gameObject.SetActive(false);
					prefab.addOn.textBackground_Sprite.gameObject.SetActive(false);
				});
				cardIconMember04.Init(data);
			}
		}
	}

	/// <summary>
	/// The first access loads the icon prefab under the slot's container and calls Setup once.
	/// Later accesses return that same instance, so each container holds at most one icon created
	/// here.
	/// </summary>
	private GridViewDataCardIcon cardIconLeader {
		get {
			if (_cardIconLeader == null) {
				_cardIconLeader = PrefabLoader.Load<GridViewDataCardIcon>(PrefabLoader.ID.GridViewDataCardIcon_Prefab, leaderIconContainer_T);
				_cardIconLeader.Setup();
			}
			return _cardIconLeader;
		}
	}
	private GridViewDataCardIcon cardIconMember01 {
		get {
			if (_cardIconMember01 == null) {
				_cardIconMember01 = PrefabLoader.Load<GridViewDataCardIcon>(PrefabLoader.ID.GridViewDataCardIcon_Prefab, member01IconContainer_T);
				_cardIconMember01.Setup();
			}
			return _cardIconMember01;
		}
	}
	private GridViewDataCardIcon cardIconMember02 {
		get {
			if (_cardIconMember02 == null) {
				_cardIconMember02 = PrefabLoader.Load<GridViewDataCardIcon>(PrefabLoader.ID.GridViewDataCardIcon_Prefab, member02IconContainer_T);
				_cardIconMember02.Setup();
			}
			return _cardIconMember02;
		}
	}
	private GridViewDataCardIcon cardIconMember03 {
		get {
			if (_cardIconMember03 == null) {
				_cardIconMember03 = PrefabLoader.Load<GridViewDataCardIcon>(PrefabLoader.ID.GridViewDataCardIcon_Prefab, member03IconContainer_T);
				_cardIconMember03.Setup();
			}
			return _cardIconMember03;
		}
	}
	private GridViewDataCardIcon cardIconMember04 {
		get {
			if (_cardIconMember04 == null) {
				_cardIconMember04 = PrefabLoader.Load<GridViewDataCardIcon>(PrefabLoader.ID.GridViewDataCardIcon_Prefab, member04IconContainer_T);
				_cardIconMember04.Setup();
			}
			return _cardIconMember04;
		}
	}

	#endregion

	/// <summary>
	/// Expects up to five ids in slot order, with index 0 as the leader. Each cardIconX getter is
	/// read as an argument, so the icon exists before _SetupItem sets its tap handler and before
	/// the setter initialises it.
	/// </summary>
	public void Reload(int[] cardIds, System.Action<int> onItemTap) {
		var cards = _GetCards(cardIds);
		cardLeader = _SetupItem(0, cards[0], cardIconLeader, onItemTap);
		cardMember01 = _SetupItem(1, cards[1], cardIconMember01, onItemTap);
		cardMember02 = _SetupItem(2, cards[2], cardIconMember02, onItemTap);
		cardMember03 = _SetupItem(3, cards[3], cardIconMember03, onItemTap);
		cardMember04 = _SetupItem(4, cards[4], cardIconMember04, onItemTap);
	}

	/// <summary>
	/// The result always has five entries, and ids past the fifth are ignored. For example, ids {7,
	/// 9} give the cards for 7 and 9 in slots 0 and 1 and null in slots 2 to 4.
	/// </summary>
	private Card[] _GetCards(int[] cardIds) {
		var result = new Card[5];
		for (int index = 0; index < result.Count(); index++) {
			// True when cardIds has an element at this index.
			if (cardIds.Count() >= index + 1) {
				result[index] = Game.runtimeData.user.inventory.GetCard(cardIds[index]);
			} else {
				result[index] = null;
			}
		}
		return result;
	}

	/// <summary>
	/// The index parameter is not used, and the card is returned unchanged so the caller can pass
	/// it straight to the matching setter.
	/// </summary>
	private Card _SetupItem(int index, Card card, GridViewDataCardIcon cardIcon, System.Action<int> onItemTap) {
		if (card != null) {
			// The closure captures this card, so a tap reports its cardId. onItemTap is checked
			// for null when the tap happens, not here.
			cardIcon.onTap = () => {
				if (onItemTap != null) {
					onItemTap(card.cardId);
				}
			};
		} else {
			// An empty slot has its handler cleared, so a handler left from an earlier Reload
			// cannot fire for a card that is no longer shown.
			cardIcon.onTap = null;
		}
		return card;
	}
}
