using System;
using System.Collections.Generic;

/// <summary>
/// The rest of a team skill: the condition a team must meet (type, with the monster ids or races in
/// typeValue), the cards that meet it (cardIds, validCount, found by isAvailable), and its texts.
/// Conditions by type:
/// ALL_ID: every monster id of typeValue is in the team;
/// ANY_ID: at least one of them is in the team;
/// ANY_ID_IF_SAME_LEADER: the leader (slot 0) and the helper (slot 5) are the same monster, and it
/// is one of them;
/// ANY_ID_AND_IS_NON_LEADER_HELPER_AND_LEADER_IS_RACE: one of the ids is a member other than the
/// leader or the helper, and the leader is of the race given last in typeValue.
/// </summary>
public partial class TeamSkill {
	public enum Type {
		ALL_ID = 0,
		ANY_ID = 1,
		ANY_ID_IF_SAME_LEADER = 2,
		ANY_ID_AND_IS_NON_LEADER_HELPER_AND_LEADER_IS_RACE = 3,
	}

	public Type type = Type.ALL_ID;
	public string[] typeValue = new string[0];
	public int[] intTypeValue = new int[0];
	// The monster ids of the team that met the condition at the last isAvailable, and how many.
	public List<int> cardIds = new List<int>();
	public int validCount;

	public void SetTypeValue(string[] values) {
		this.typeValue = values ?? new string[0];
		this.intTypeValue = new int[typeValue.Length];
		for (int i = 0; i < typeValue.Length; i++) {
			int.TryParse(typeValue[i], out intTypeValue[i]);
		}
	}

	public string description {
		get {
			return Locale.t("TEAM_SKILL_DESC_" + skillType);
		}
	}

	public string conditionDescription {
		get {
			return Locale.t("TEAM_SKILL_CONDITION_" + skillId);
		}
	}

	// How many members the skill counts with: all the ids for ALL_ID, one otherwise.
	public int GetAtNum() {
		return type == Type.ALL_ID ? intTypeValue.Length : 1;
	}

	/// <summary>
	/// Whether the team (slots 0-4, helper at 5; null for empty) meets the condition; records the
	/// members that meet it in cardIds and validCount.
	/// </summary>
	public bool isAvailable(Card[] cards) {
		cardIds = new List<int>();
		validCount = 0;
		if (cards == null || cards.Length == 0) {
			return false;
		}
		List<int> ids = new List<int>(intTypeValue);
		Card leader = cards[0];
		Card helper = cards.Length > 5 ? cards[5] : null;
		switch (type) {
		case Type.ALL_ID:
			foreach (int id in ids) {
				if (Array.Exists(cards, c => c != null && c.monsterId == id)) {
					cardIds.Add(id);
				}
			}
			validCount = cardIds.Count;
			return ids.Count > 0 && validCount == ids.Count;
		case Type.ANY_ID:
			foreach (Card c in cards) {
				if (c != null && ids.Contains(c.monsterId) && !cardIds.Contains(c.monsterId)) {
					cardIds.Add(c.monsterId);
				}
			}
			validCount = cardIds.Count;
			return validCount > 0;
		case Type.ANY_ID_IF_SAME_LEADER:
			if (leader != null && helper != null && leader.monsterId == helper.monsterId && ids.Contains(leader.monsterId)) {
				cardIds.Add(leader.monsterId);
				validCount = 2;
				return true;
			}
			return false;
		case Type.ANY_ID_AND_IS_NON_LEADER_HELPER_AND_LEADER_IS_RACE:
			if (leader == null || ids.Count < 2 || (int)leader.type != ids[ids.Count - 1]) {
				return false;
			}
			List<int> memberIds = ids.GetRange(0, ids.Count - 1);
			for (int i = 1; i < Math.Min(5, cards.Length); i++) {
				if (cards[i] != null && memberIds.Contains(cards[i].monsterId)) {
					if (!cardIds.Contains(cards[i].monsterId)) {
						cardIds.Add(cards[i].monsterId);
					}
					validCount++;
				}
			}
			return validCount > 0;
		}
		return false;
	}

	/// <summary>
	/// The team as it fights with the skill on: the skill's effects are worked in battle by its
	/// PartySkill (Labyrinth), so the cards shown stay as they are; the copies are returned.
	/// </summary>
	public Card[] GetNewTeamIfActivate(Card[] cards) {
		Card[] result = new Card[cards.Length];
		for (int i = 0; i < cards.Length; i++) {
			result[i] = cards[i] != null ? cards[i].getCopy() : null;
		}
		return result;
	}
}
