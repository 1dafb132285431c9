using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The part of Card that reads the game's database (its monster and skills) and the signed-in
/// user's state (teams, helper, bookmarks).
/// </summary>
public partial class Card {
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
		this.uid = other.uid;
		this._attribute = other._attribute;
	}

	public Monster monster {
		get {
			return Game.database.monsters[monsterId];
		}
	}

	// A skill may change the card's element; until then it is its monster's.
	private int? _attribute;
	public int attribute {
		get {
			return _attribute ?? monster.attribute;
		}
		set {
			_attribute = value;
		}
	}

	public Element.ID element {
		get {
			return (Element.ID)attribute;
		}
	}

	public Monster.RacialType type {
		get {
			return monster.racialType;
		}
	}

	public int star {
		get {
			return monster.star;
		}
	}

	public string versionRelease {
		get {
			return monster.versionRelease;
		}
	}

	/// <summary>
	/// Experience this card gives when merged into another.
	/// </summary>
	public int mergeExp {
		get {
			return monster.MergeExpAtLevel(level);
		}
	}

	public Max max {
		get {
			Monster m = monster;
			bool levelMax = level >= m.maxLevel;
			bool skillMax = Game.database.normalSkills.ContainsKey(m.normalSkillId)
				&& skillLevel >= Game.database.normalSkills[m.normalSkillId].maxLevel;
			if (!levelMax || !skillMax) {
				return Max.NONE;
			}
			return refineLevel >= m.maxRefineLevel ? Max.ALL : Max.DUAL;
		}
	}

	/// <summary>
	/// Below its monster's highest refine level, so soul can still be charged into it.
	/// </summary>
	public bool canRefine {
		get {
			return refineLevel < monster.maxRefineLevel;
		}
	}

	public bool inDeck {
		get {
			return Game.runtimeData.teamCardIds.Contains(cardId);
		}
	}

	public bool isHelper {
		get {
			return Game.runtimeData.user != null && cardId != 0 && cardId == Game.runtimeData.user.helperCardId;
		}
	}

	/// <summary>
	/// A card in a team or set as the helper counts as in use.
	/// </summary>
	public bool inUse {
		get {
			return inDeck || isHelper;
		}
	}

	public bool bookmark {
		get {
			return Game.runtimeData.userBookmarkCards.Contains(cardId);
		}
	}
}
