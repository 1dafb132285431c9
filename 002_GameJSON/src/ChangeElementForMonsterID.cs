/// <summary>
/// Gives monsters the element of the first card. During play, _Activate takes the monster id of the
/// last card in _cardIDs and sets every level monster with that id to the first card's element,
/// updating its text color and border to match. _GetNewTeamIfActivate applies the same rule to a
/// Card array by writing the element into attribute.
/// </summary>
public class ChangeElementForMonsterID : PartySkill
{
    public ChangeElementForMonsterID()
    {
    }

    protected override void _Activate()
    {
        // At least two ids are needed, since the first supplies the element and the last supplies
        // the monster id.
        if (_cardIDs.Count < 2)
        {
            return;
        }

        int rootElement = GetValidPlayerMonster(new System.Collections.Generic.List<int>{_cardIDs[0]})[0].mData.mElement;
        int mID = GetValidPlayerMonster(new System.Collections.Generic.List<int>{_cardIDs[_cardIDs.Count-1]})[0].mData.mData.monsterId;
        for (int i = 0; i < Labyrinth.LevelPlayerMonster.Count; ++i)
        {
            if (Labyrinth.LevelPlayerMonster[i].mData.mData.monsterId == mID
                && Labyrinth.LevelPlayerMonster[i].mData.mElement != rootElement)
            {
                Labyrinth.LevelPlayerMonster[i].mData.mElement = rootElement;
                Labyrinth.LevelPlayerMonster[i].mText.fixedColor = rootElement;
                Labyrinth.LevelPlayerMonster[i].SetBorder(rootElement);
            }
        }
    }

    protected override Card[] _GetNewTeamIfActivate(Card[] cards, int[] cardIDs)
    {
        int rootElement = -1;

        // A null first card leaves rootElement at -1, and no card with the last id leaves mID at
        // -1; either one skips the rewrite.
        if (cards[0] != null)
        {
            rootElement = (int)cards[0].element;
        }
        int mID = -1;
        if (cardIDs != null && cardIDs.Length > 1)
        {
            int cID = cardIDs[cardIDs.Length - 1];
            for (int i = 0; i < cards.Length; ++i)
            {
                if (cards[i] != null && cards[i].cardId == cID)
                {
                    mID = cards[i].monsterId;
                    break;
                }
            }
        }

        if (rootElement != -1 && mID != -1)
        {
            for (int j = 0; j < cards.Length; ++j)
            {
                if (cards[j] != null && cards[j].monsterId == mID)
                {
                    // Cards are changed in place, and the same array is returned.
                    cards[j].attribute = rootElement;
                }
            }
        }
        cardIDs = null;
        return cards;
    }
}
