using System;
using System.Collections.Generic;

/// <summary>
/// One card (a monster the user owns, or a card built only to show or compare a monster), built
/// from the server's GameJSON.Card or from a monster id and its growth. What a card is (element,
/// race, star, version) comes from its monster; see Card.Monster.cs.
/// </summary>
public partial class Card {
	/// <summary>
	/// How far a card is maxed: DUAL is level and skill level at their maximum, ALL is that and
	/// the refine level at its maximum too.
	/// </summary>
	public enum Max {
		NONE,
		DUAL,
		ALL,
	}

	public int cardId;
	public int monsterId;
	public int exp;
	public int level = 1;
	public int skillLevel = 1;
	public int skillExp;
	public int refineLevel;
	// Soul charged towards the next refine level (the server's refineExp).
	public int soul;
	public int skinId;
	public int skinId2;
	public int created;
	public bool isIngredient;
	// Extra growth the card carries (sent back with a helper card).
	public int bonus;
	// The owner's uid, for a card that came with another user's data.
	public int uid;
	// Picked to be used up in an evolve or upgrade, so it is offered no more.
	public bool isUpgradeSacrifice;
	// An element a skill gave the card in place of its monster's (Card.Monster.cs: attribute).
	private int? _attribute;

	public Card(GameJSON.Card data) {
		this.cardId = data.cardId;
		this.monsterId = data.monsterId;
		this.exp = data.exp;
		this.level = data.level;
		this.skillLevel = data.skillLevel;
		this.skillExp = data.skillExp;
		this.refineLevel = data.refineLevel;
		this.soul = data.refineExp;
		this.skinId = data.skinId;
		this.skinId2 = data.skinId2;
		this.created = data.created;
	}

	/// <summary>
	/// A card of a suggested (given) team: the card and its growth, no skin.
	/// </summary>
	public Card(GameJSON.SuggestedTeamInfo data) {
		this.cardId = data.cardId;
		this.monsterId = data.monsterId;
		this.exp = data.exp;
		this.level = data.level;
		this.skillLevel = data.skillLevel;
		this.refineLevel = data.refineLevel;
	}

	/// <summary>
	/// A copy of another card, e.g. to change it without touching the original.
	/// </summary>
	public Card(Card other) {
		this.cardId = other.cardId;
		this.monsterId = other.monsterId;
		this.exp = other.exp;
		this.level = other.level;
		this.skillLevel = other.skillLevel;
		this.skillExp = other.skillExp;
		this.refineLevel = other.refineLevel;
		this.soul = other.soul;
		this.bonus = other.bonus;
		this.skinId = other.skinId;
		this.skinId2 = other.skinId2;
		this.created = other.created;
		this.isIngredient = other.isIngredient;
		this.isUpgradeSacrifice = other.isUpgradeSacrifice;
		this.uid = other.uid;
		this._attribute = other._attribute;
	}

	public Card getCopy() {
		return new Card(this);
	}

	/// <summary>
	/// A card of no user (cardId 0) from a monster id and its growth, in the order of GameJSON.Card:
	/// level, skill level, exp, refine level, skin, skill exp, then whether it is an ingredient and
	/// the second skin. ChangeTeamMemberFA names the eighth value isLocked; ScrollMenuChooseOneReward
	/// passes its reward's isIngredient there, and Card has no lock of its own, so it sets isIngredient.
	/// </summary>
	public Card(int monsterId, int level, int skillLevel, int exp = 0, int refineLevel = 0, int skinId = 0, int skillExp = 0, bool isLocked = false, int skinId2 = 0) {
		this.monsterId = monsterId;
		this.level = level;
		this.skillLevel = skillLevel;
		this.exp = exp;
		this.refineLevel = refineLevel;
		this.skinId = skinId;
		this.skillExp = skillExp;
		this.isIngredient = isLocked;
		this.skinId2 = skinId2;
	}

	/// <summary>
	/// The card's data for a co-op record: "monsterId|level|skillLevel|refineLevel|skinId".
	/// </summary>
	public string ToStringData() {
		return monsterId.ToString() + "|" + level.ToString() + "|" + skillLevel.ToString() + "|" + refineLevel.ToString() + "|" + skinId.ToString();
	}

	/// <summary>
	/// ToStringData's fields for a slot with no card.
	/// </summary>
	public static string DummyStringData() {
		return "-1" + "|" + "-1" + "|" + "-1" + "|" + "-1" + "|" + "-1";
	}

	/// <summary>
	/// The card's extra data for a co-op record: the second skin.
	/// </summary>
	public string ToExtraStringData() {
		return skinId2.ToString();
	}

	/// <summary>
	/// ToExtraStringData's field for a slot with no card.
	/// </summary>
	public static string ExrtraDummyStringData() {
		return "-1";
	}
}
