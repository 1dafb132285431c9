/*
 * Makes listed team members take on the element of the leader in battle, or of the first card when
 * the team is built. _Activate copies the leader's element to each listed monster and updates its
 * text colour and border. _GetNewTeamIfActivate writes the first card's element into the attribute
 * of the listed cards.
 */
using System;
using System.Linq;
using OBDEZA;
using UnityEngine;

public class ChangeToLeaderElementTS_V2 : PartySkill
{
    GetPlayersObj _getPlayersObj;
    MIntParam _e_element = new MIntParam();

    public ChangeToLeaderElementTS_V2(GetPlayersObj getPlayersObj)
    {
        _getPlayersObj = getPlayersObj;
    }

    int _element { get { return _e_element.Value; } set { _e_element.Value = value; } }

    protected override void _Activate()
    {
        PlayerMonsterInstance[] instances = _getPlayersObj.Value;
        _element = Labyrinth.playerLeader.mData.mElement;

        // Only leader elements 1 to 5 are copied; any other value leaves the team unchanged.
        if (_element >= 1 && _element <= 5)
        {
            for (int i = 0; i < instances.Length; i++)
            {
                // _cardIDs is inherited from the base class and holds the card ids this skill
                // applies to.
                if (_cardIDs.Contains(instances[i].mData.mData.cardId))
                {
                    // Monsters that already have this element are not touched.
                    if (instances[i].mData.mElement != _element)
                    {
                        instances[i].mData.mElement = _element;
                        instances[i].mText.fixedColor = _element;
                        instances[i].SetBorder(_element);
                    }
                }
            }
        }
    }

    protected override Card[] _GetNewTeamIfActivate(Card[] cards, int[] cardIDs)
    {
        //change attribute
        int attribute = -1;
        // An empty first slot leaves attribute at -1, so no card is changed.
        if (cards[0] != null)
        {
            attribute = (int)cards[0].element;
        }

        if (attribute != -1 && cardIDs != null && cardIDs.Length > 0)
        {
            for (int i = 0; i < cards.Length; i++)
            {
                if (cards[i] != null && cardIDs.Contains(cards[i].cardId))
                {
                    cards[i].attribute = attribute;
                }
            }
        }

        cardIDs = null;
        return cards;
    }
}
