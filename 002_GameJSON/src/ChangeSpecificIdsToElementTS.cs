/// <summary>
/// Switches party monsters whose id is in _monsterIds to _element, updating their data, text colour
/// and border together. It makes the same change to card attributes when a preview team is built.
/// </summary>
public class ChangeSpecificIdsToElementTS : PartySkill {
	int[] _monsterIds;
	int _element;
	
	public ChangeSpecificIdsToElementTS(int[] monsterIds, int element) {
		_element = element;
		_monsterIds = monsterIds;
	}
	
	protected override void _Activate() {
		for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; i++) {
			if (_monsterIds.Contains(Labyrinth.LevelPlayerMonster[i].mData.id) && 
				Labyrinth.LevelPlayerMonster[i].mData.mElement != _element) {
				Labyrinth.LevelPlayerMonster[i].mData.mElement = _element;
				Labyrinth.LevelPlayerMonster[i].mText.fixedColor = _element;
				Labyrinth.LevelPlayerMonster[i].SetBorder(_element);
			}
		}
	}
	
	public override void DeActivate() {
	}
	
	protected override Card[] _GetNewTeamIfActivate(Card[] cards, int[] cardIDs) {
		int newCardAttribute = _element;
		// Matching uses _monsterIds against monsterId; cardIDs only gates the loop, which is
		// skipped when cardIDs is null or empty or when _element is -1.
		if (newCardAttribute != -1 && cardIDs != null && cardIDs.Length > 0) {
			for (int i = 0; i < cards.Length; i++) {
				if (cards[i] != null && _monsterIds.Contains(cards[i].monsterId)) {
					cards[i].attribute = newCardAttribute;
				}
			}
		}
		cardIDs = null;
		return cards;
	}
}
