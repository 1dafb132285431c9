/*
 * Holds runes keyed by ID and item counts keyed by item ID text, with lookups by ID and by
 * feverId. Every query reads runes, which returns the stored _runes otherwise. While
 * Game.runeTutorialMode is on, it returns a fixed five-rune set built anew on each read. Capacity
 * counts every rune, and isFull needs that count to exceed maxCapacity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
 
public class RunesInventory
{
	public int maxCapacity;
	public Dictionary<string, int> items = new Dictionary<string, int>();

    public Dictionary<int, Rune> _runes = new Dictionary<int, Rune>();
    public Dictionary<int, Rune> runes {
        get
        {
            if (Game.runeTutorialMode)
            {
                Dictionary<int, Rune> runes = new Dictionary<int, Rune>();
                runes.Add(1, new Rune(1, 1));
                runes.Add(2, new Rune(2, 2));
                runes.Add(3, new Rune(3, 3));
                runes.Add(35, new Rune(35, 35));
                runes.Add(4, new Rune(1, 4));
                return runes;
            }
            return this._runes;
        }
    }

    public int currentCapacity {
        get {
            return this.runes.Count;
        }
    }
    
    public bool isFull {
        get {
            return this.currentCapacity > this.maxCapacity;
        }
    }

    public RunesInventory(int maxCapacity)
	{
		SetCapacity(maxCapacity);
	}


	public void SetCapacity(int _maxCapacity) {
		this.maxCapacity = _maxCapacity;
	}
	public Rune GetRune (int _runeId)
	{
		if (runes.ContainsKey (_runeId)) {
			return runes[_runeId];
		}

		return null;
	}

	public List<Rune> GetRunes(List<int> _runeIds)
	{
		// Unlike Inventory.GetCards, results keep dictionary enumeration order rather than the
		// order of _runeIds.
		var _runes = runes.Values.Where(item => _runeIds.Contains(item.runeId));
		if(_runes.Count() > 0)
		{
			return _runes.ToList();
		}
		else{
			return new List<Rune>();
		}

	}

	public Rune FindRune (int feverId)
	{
		var _runes = runes.Values.Where (item => item.feverId == feverId);
		if (_runes.Count () > 0) {
			// First match in enumeration order; null when no rune has this feverId.
			return _runes.ToList ()[0];
		}

		return null;
	}

	public List<Rune> FindRunes(int feverId)
	{
		var _runes = runes.Values.Where (item => item.feverId == feverId);
		if (_runes.Count () > 0) {
			return _runes.ToList ();
		}

		return new List<Rune>();
	}


	/// <summary>
	/// Returns the runes whose feverId equals ID, in enumeration order.
	/// </summary>
	public List<Rune> GetRunesByFeverID(int ID, bool ignoreBookmark = true)
	{
		if (ignoreBookmark)
		{
			var _runes = runes.Values.Where (item => item.feverId == ID);
			return _runes.ToList ();
		}

		var _sortedCards = runes.Values.Where (item => item.feverId == ID);

		return _sortedCards.ToList();
	}

	public int ItemCount (int itemId)
	{
		if (items.ContainsKey(itemId.ToString())) {
			// Unlike Inventory.ItemCount, no cap applies; a missing ID yields 0.
			return items[itemId.ToString()];
		} else {
			return 0;
		}
	}

}
