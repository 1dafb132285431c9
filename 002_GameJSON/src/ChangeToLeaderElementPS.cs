/// <summary>
/// Holds four party skills. ChangeToLeaderElementPS copies the leader's or helper's element to the
/// members matching _cardIDs. The two Odin skills copy an element found on some monster IDs to
/// other monster IDs, skipping the helper. DuckResetCDPS reduces the first monster's cooldown when
/// a skill outcome event fires. The element skills also apply their change to a Card array in
/// _GetNewTeamIfActivate.
/// </summary>
public class ChangeToLeaderElementPS : PartySkill {
	readonly bool _changeToHelper;
	
	public ChangeToLeaderElementPS(bool changeToHelper = false) {
		_changeToHelper = changeToHelper;
	}
	
	protected override void _Activate() {
		PlayerMonsterInstance targetMonster;
		if (_changeToHelper) {
			targetMonster = Labyrinth.playerHelper;
		}
		else {
			targetMonster = Labyrinth.playerLeader;
		}
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
			for (int j = 0; j < _cardIDs.Count; j++) {
				if (_cardIDs[j] == Labyrinth.LevelPlayerMonster[i].mData.mData.cardId) {
					// The target itself is skipped, and the break below handles each monster once
					// even if its card ID appears more than once.
					if ((_changeToHelper && Labyrinth.LevelPlayerMonster[i] != Labyrinth.playerHelper) || 
					    !_changeToHelper && Labyrinth.LevelPlayerMonster[i] != Labyrinth.playerLeader) {
						// Element, text colour and border are rewritten only when the element
						// differs.
						if (Labyrinth.LevelPlayerMonster[i].mData.mElement != targetMonster.mData.mElement) {
							Labyrinth.LevelPlayerMonster[i].mData.mElement = targetMonster.mData.mElement;
							Labyrinth.LevelPlayerMonster[i].mText.fixedColor = targetMonster.mData.mElement;
							Labyrinth.LevelPlayerMonster[i].SetBorder(targetMonster.mData.mElement);
						}
					}
					break;
				}
			}
		}
	}

	public override void DeActivate() {
	}
	
	protected override Card[] _GetNewTeamIfActivate(Card[] cards, int[] cardIDs) {
		int newCardAttribute = -1;
		// Slot 5 is read as the helper card and slot 0 as the leader; an empty slot leaves
		// newCardAttribute at -1, so no card changes.
		if (_changeToHelper) {
			if (cards[5] != null) {
				newCardAttribute = (int)cards[5].element;
			}
		}
		else {
			if (cards[0] != null) {
				newCardAttribute = (int)cards[0].element;
			}
		}
		if (newCardAttribute != -1 && cardIDs != null && cardIDs.Length > 0) {
			for (int i = 0; i < cards.Length; i++) {
				// Reads element from the source card but writes attribute on the matching cards,
				// including the source card if its cardId is listed.
				if (cards[i] != null && cardIDs.Contains(cards[i].cardId)) {
					cards[i].attribute = newCardAttribute;
				}
			}
		}
		cardIDs = null;
		return cards;
	}
}
/// <summary>
/// Copies the element of the first monster whose monsterId is 506 to 510 onto every non-helper
/// monster with monsterId 287 or 739.
/// </summary>
public class ChangeOdinElement2PS : PartySkill {

	public ChangeOdinElement2PS() {
	}

	protected override void _Activate() {
		int newElement = -1;
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) { //find Wynd Odin
			if (Labyrinth.LevelPlayerMonster[i].mData.mData.monsterId >= 506 && Labyrinth.LevelPlayerMonster[i].mData.mData.monsterId <= 510) {
				newElement = Labyrinth.LevelPlayerMonster[i].mData.mElement;
				break;
			}
		}
		// When no source monster is found, no element changes.
		if (newElement == -1) {
			return;
		}
		for (int j = 0; j < Labyrinth.LevelPlayerMonster.Count; j++) { //find the Odin
			if (Labyrinth.LevelPlayerMonster[j].mData.mData.monsterId == 287 || Labyrinth.LevelPlayerMonster[j].mData.mData.monsterId == 739) {
				if (Labyrinth.LevelPlayerMonster[j] != Labyrinth.playerHelper) {
					Labyrinth.LevelPlayerMonster[j].mData.mElement = newElement;
					Labyrinth.LevelPlayerMonster[j].mText.fixedColor = newElement;
					Labyrinth.LevelPlayerMonster[j].SetBorder(newElement);
				}
			}
		}
	}

	public override void DeActivate() {
	}
}

public class ChangeOdinElement3PS : PartySkill {
	OBDEZA.MIntParam[] _monsterIDs;
	
	/// <summary>
	/// The source IDs are stored as OBDEZA.MIntParam values and converted back to a plain int array
	/// on each use.
	/// </summary>
	public ChangeOdinElement3PS() {
		ArrayLib.ToMHMIntParamArray(new int[] { 506, 507, 508, 509, 510, 1021, 1023, 1025, 1027, 1029 }, ref _monsterIDs);
	}
	
	protected override void _Activate() {
		int newElement = -1;
		int[] intMonsterIDs = null;
		ArrayLib.ToIntArray(_monsterIDs, ref intMonsterIDs);
		// The leader at index 0 wins; the last entry is checked only when the leader does not
		// match.
		if (intMonsterIDs.Contains(Labyrinth.LevelPlayerMonster[0].mData.mData.monsterId)) { //find leader id
			newElement = Labyrinth.LevelPlayerMonster[0].mData.mElement;
		}
		else if (intMonsterIDs.Contains(Labyrinth.LevelPlayerMonster[Labyrinth.LevelPlayerMonster.Count - 1].mData.mData.monsterId)) { //find helper id
			newElement = Labyrinth.LevelPlayerMonster[Labyrinth.LevelPlayerMonster.Count - 1].mData.mElement;
		}
		if (newElement == -1) {
			return;
		}
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) { //find the Odins
			if (Labyrinth.LevelPlayerMonster[i].mData.mData.monsterId == 287 || Labyrinth.LevelPlayerMonster[i].mData.mData.monsterId == 739 || 
				Labyrinth.LevelPlayerMonster[i].mData.mData.monsterId == 1309 || Labyrinth.LevelPlayerMonster[i].mData.mData.monsterId == 1310) {
				if (Labyrinth.LevelPlayerMonster[i] != Labyrinth.playerHelper) {
					if (Labyrinth.LevelPlayerMonster[i].mData.mElement != newElement) {
						Labyrinth.LevelPlayerMonster[i].mData.mElement = newElement;
						Labyrinth.LevelPlayerMonster[i].mText.fixedColor = newElement;
						Labyrinth.LevelPlayerMonster[i].SetBorder(newElement);
					}
				}
			}
		}
	}
	
	public override void DeActivate() {
	}
	
	/// <summary>
	/// Mirrors _Activate on cards: slot 0, then slot 5, supplies the element, and every card with
	/// one of the four target IDs takes it as its attribute.
	/// </summary>
	protected override Card[] _GetNewTeamIfActivate(Card[] cards, int[] cardIDs) {
		int newElement = -1;
		int[] intMonsterIDs = null;
		ArrayLib.ToIntArray(_monsterIDs, ref intMonsterIDs);
		if (cards[0] != null && intMonsterIDs.Contains(cards[0].monsterId)) { //find leader id
			newElement = (int)cards[0].element;
		}
		else if (cards[5] != null && intMonsterIDs.Contains(cards[5].monsterId)) { //find helper id
			newElement = (int)cards[5].element;
		}
		if (newElement != -1) {
			intMonsterIDs = new int[] { 287, 739, 1309, 1310 };
			for (int j = 0; j < cards.Length; j++) { //find the Odins
				if (cards[j] != null && intMonsterIDs.Contains(cards[j].monsterId)) {
					cards[j].attribute = newElement;
				}
			}
		}
		return cards;
	}
}
public class DuckResetCDPS : PartySkill {

	public DuckResetCDPS() {
	}

	protected override void _Activate() {
		// Each time this event fires, the monster at index 0 loses 1 from its cooldown; the event
		// argument is ignored.
		SkillOutcome.AddEvent(ReduceLeaderCD, SkillOutcome.EventID.SO_ChanceToResetCDImmediately);
	}
	
	public override void DeActivate() {
	}

	void ReduceLeaderCD(object obj) {
		Labyrinth.LevelPlayerMonster[0].ReduceCD(1, false);
	}
}
