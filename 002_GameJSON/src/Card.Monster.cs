using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The part of Card that reads the game's database (its monster and skills) and the signed-in
/// user's state (teams, helper, bookmarks).
/// </summary>
public partial class Card {
	public Monster monster {
		get {
			return Game.database.monsters[monsterId];
		}
	}

	// A skill may change the card's element; until then it is its monster's.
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

	// The team cost of the card.
	public int size {
		get {
			return monster.size;
		}
	}

	public int seriesId {
		get {
			return monster.seriesId;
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
	/// Level and skill level at their maximum (DUAL or ALL) and refined to level 4 or above.
	/// </summary>
	public bool isDualMaxAndRefineLv4() {
		return max != Max.NONE && refineLevel >= 4;
	}

	/// <summary>
	/// Below its monster's highest refine level with its soul full (soul == soulCapacity, as
	/// Overlay_CardOptions_Refine.SoulInformation.canRefine), so the refine can be done now.
	/// </summary>
	public bool canRefine {
		get {
			return refineLevel < monster.maxRefineLevel && soulCapacity > 0 && soul >= soulCapacity;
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
