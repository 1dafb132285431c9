/*
 * Holds monster cards keyed by cardId and item counts keyed by item ID text, with queries that
 * filter and order the card set. Every query reads cards, which returns the stored _cards
 * dictionary. While Game.runeTutorialMode is on, it instead returns a fixed five-card set built
 * anew on each read, so changes made to that set are not kept. isAnyOneFull combines this
 * inventory's fullness with that of the user's rune and rune-essence inventories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Inventory
{
    public int maxCapacity;
	public Dictionary<int, Card> _cards = new Dictionary<int, Card>();
	public Dictionary<int, Card> cards {
		get {
            if (Game.runeTutorialMode)
            {
                Dictionary<int, Card> cards = new Dictionary<int, Card>();
                Card card = new Card (1, 5, 10);
                card.cardId = 1;
                cards.Add (card.cardId, card);
                card = new Card (5, 5, 10);
                card.cardId = 5;
                cards.Add (card.cardId, card);
                card = new Card (9, 5, 10);
                card.cardId = 9;
                cards.Add (card.cardId, card);
                card = new Card (13, 5, 10);
                card.cardId = 13;
                cards.Add (card.cardId, card);
                card = new Card(17, 5, 10);
                card.cardId = 17;
                cards.Add(card.cardId, card);
                return cards;
            }
            return this._cards; 
		}
	}
    public int currentCapacity {
		get {
			return this.cards.Count;
		}
	}

	public bool isAnyOneFull {
		get {
			return isFull || Game.runtimeData.user.runesInventory.isFull || Game.runtimeData.user.runesEssenceInventory.isFull;
		}
	}

    public bool isFull {
        get {
            // Strictly greater, so a count equal to maxCapacity still reports not full.
            return this.currentCapacity > this.maxCapacity;
        }
    }

	public Dictionary<string, int> items = new Dictionary<string, int>();

	public Inventory(int maxCapacity)
	{
		SetCapacity(maxCapacity);
	}


    public void SetCapacity(int _maxCapacity) {
        this.maxCapacity = _maxCapacity;
    }
    public Card GetCard (int _cardId)
	{
		if (cards.ContainsKey (_cardId)) {
			return cards[_cardId];
		}

		return null;
	}

	public List<Card> GetCards(List<int> _cardIds)
	{
		// Filters the current set, then reorders by each card's first position in _cardIds, so the
		// result follows the caller's order. IDs with no matching card are simply absent.
		var _cards = cards.Values.Where(item => _cardIds.Contains(item.cardId));
		if(_cards.Count() > 0)
		{
			List<Card> _toReturn = _cards.ToList();
			_toReturn = _toReturn.OrderBy(id => _cardIds.IndexOf(id.cardId)).ToList();

			return _toReturn;
		}
		else{
			return new List<Card>();
		}

	}

	public Card FindCard (int monsterId)
	{
		var _cards = cards.Values.Where (item => item.monsterId == monsterId);
		if (_cards.Count () > 0) {
			return _cards.ToList ()[0];
		}

		return null;
	}

	public List<Card> FindCards(int monsterId)
	{
		var _cards = cards.Values.Where (item => item.monsterId == monsterId);
		if (_cards.Count () > 0) {
			return _cards.ToList ();
		}

		return new List<Card>();
	}

	public int GetEvoAvailableCount(int _monsterId)
	{
		var _cards = cards.Values.Where (item => item.monsterId == _monsterId);
		return _cards.Count ();
	}

	public List<Card> GetCardsByMonsterID(int ID, bool ignoreBookmark = true, bool importTeam=false)
	{
		// Set to the card chosen as evolve target, or failing that the supreme-evolve base, so the
		// ignoreBookmark result can leave it out. It stays 0 when neither is set.
		int _targetEvolveCardID = 0;
		if (Game.runtimeData.monsterEvolveTarget != null) 
		{
			_targetEvolveCardID = Game.runtimeData.monsterEvolveTarget.cardId;
		}
		else if(Game.runtimeData.monsterSupremeEvolveBase != null)
		{
			_targetEvolveCardID = Game.runtimeData.monsterSupremeEvolveBase.cardId;
		}

		if (ignoreBookmark)
		{
			// OrderBy is stable and each call re-sorts the whole sequence, so the last key
			// dominates. Cards end up ordered by soul, with ties broken by refineLevel, then
			// skillLevel, bookmark, inDeck and exp. Upgrade sacrifices are excluded.
			var _cards = cards.Values.Where (item => item.monsterId == ID).Where(item => item.cardId != _targetEvolveCardID).Where(item => !item.isUpgradeSacrifice).OrderBy(item=> item.exp).OrderBy(item => item.inDeck).OrderBy(item => item.bookmark).OrderBy(item => item.skillLevel).OrderBy(item => item.refineLevel).OrderBy(item => item.soul);
			return _cards.ToList ();
		}

		var _sortedCards = cards.Values.Where (item => item.monsterId == ID).Where(item => !item.isUpgradeSacrifice);
		IOrderedEnumerable<Card> _cards2 = null;

		// Without importTeam, bookmarked cards are dropped and the order is inDeck first, with
		// ties broken by exp. With importTeam, all cards stay and are ordered by exp, then
		// skillLevel, then refineLevel.
		if (!importTeam) {
			_cards2 = _sortedCards.Where (item => !item.bookmark).OrderBy (item =>
				item.exp).OrderBy (item => item.inDeck);
		} else {	
			_cards2 = _sortedCards.OrderBy (item=> item.refineLevel).OrderBy (item=> item.skillLevel).OrderBy (item =>
				item.exp);
		}
			

		return _cards2.ToList();
	}

	public int ItemCount (int itemId)
	{
		if (items.ContainsKey(itemId.ToString())) {
			// Counts for IDs below 1000 are capped at 999. For example, item 5 holding 1200
			// returns 999, while item 2000 holding 1200 returns 1200.
			if(itemId<1000 && items[itemId.ToString()] > 999){
				return 999;
			}else{
				return items[itemId.ToString()];
			}
			
		} else {
			return 0;
		}
	}

}
