using System;
using System.Collections.Generic;

/// <summary>
/// A monster's fixed data as the game keeps it (database.monsters), built from the server's
/// GameJSON.Monster. Cards (Card) read their element, race, star and growth from it. The lookup
/// by id is in Monster.Lookup.cs.
/// </summary>
public partial class Monster {
	// Race ids as the server sends them in racialType, in the order of their label ids
	// (LABEL_92 HUMAN … LABEL_98 UPGRADE, then DEVIL, BONUS, MECH added later).
	public enum RacialType {
		NONE = 0,
		HUMAN = 1,
		MONSTER = 2,
		FAIRY = 3,
		DRAGON = 4,
		GOD = 5,
		EVOLVE = 6,
		UPGRADE = 7,
		DEVIL = 8,
		BONUS = 9,
		MECH = 10,
	}

	// Ingredient kinds as the server sends them in ingredientType; NONE for a monster that is no
	// ingredient.
	public enum IngredientType {
		NONE = 0,
		UPGRADE = 1,
		EVOLVE = 2,
		SUPREMEEVOLVE = 3,
		SKILL = 4,
		SPECIAL = 5,
		MUSIC = 6,
	}

	/// <summary>
	/// The id under which no real monster is kept (server ids are positive).
	/// </summary>
	public const int DUMMYID = -1;

	public int monsterId;
	public int seriesId;
	// element id (Element.ID)
	public int attribute;
	public RacialType racialType;
	public IngredientType ingredientType;
	public int star;
	// The team cost of a card of this monster.
	public int size;
	// Non-zero for a monster kept as a stack of ingredients rather than as cards.
	public int stackableType;
	public int maxLevel;
	public int maxRefineLevel;
	public int normalSkillId;
	public int baseMergeExp;
	public int incMergeExp;
	// null when the server sends no release version.
	public string versionRelease;

	public Monster(GameJSON.Monster data) {
		SetInfo(data);
	}

	/// <summary>
	/// A stand-in monster for an id the database does not hold: DUMMYID, nothing else set.
	/// </summary>
	public static Monster CreateDummy() {
		return new Monster(new GameJSON.Monster() { monsterId = DUMMYID });
	}

	public void SetInfo(GameJSON.Monster data) {
		this.monsterId = data.monsterId;
		this.seriesId = data.seriesId;
		this.attribute = data.attribute;
		this.racialType = (RacialType)data.racialType;
		this.ingredientType = (IngredientType)data.ingredientType;
		this.star = data.star;
		this.size = data.size;
		this.stackableType = data.stackableType;
		this.maxLevel = data.maxLevel;
		this.maxRefineLevel = data.maxRefineLevel;
		this.normalSkillId = data.normalSkillId;
		this.baseMergeExp = data.baseMergeExp;
		this.incMergeExp = data.incMergeExp;
		this.versionRelease = data.versionRelease;
		SetInfoMore(data);
	}

	/// <summary>
	/// Experience a card of this monster gives when merged at the given level: the base amount
	/// plus the per-level increase for every level above 1.
	/// </summary>
	public int MergeExpAtLevel(int level) {
		return baseMergeExp + incMergeExp * (level - 1);
	}
}
