/*
 * Models a five-slot team of cards, each slot paired by position with an optional rune. A team can
 * be built from a GameJSON.Team, suggested-team data, text or a 20-byte array. Every constructor
 * first fills keys 0 to 4 with null in both dictionaries, and indexers, loops and the byte layout
 * rely on those keys. Stat totals sum card values and, outside arena play, raise each card's value
 * by the percentage on the rune in the same slot. Static helpers match team skills against the
 * slots plus a helper card and apply them to copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class Team
{
	public bool availableToSetup;
	public int index;
	public Dictionary<int, Card> cards;
	public Dictionary<int, Rune> runes;
    public GameJSON.Card helper = null;

    public Team ()
	{
		this.cards = new Dictionary<int, Card> {
			{ 0, null },
			{ 1, null },
			{ 2, null },
			{ 3, null },
			{ 4, null }
		};
		this.runes = new Dictionary<int, Rune> {
			{ 0, null },
			{ 1, null },
			{ 2, null },
			{ 3, null },
			{ 4, null }
		};
	}

	public Team (GameJSON.Team team)
	{
		this.cards = new Dictionary<int, Card> {
			{ 0, null },
			{ 1, null },
			{ 2, null },
			{ 3, null },
			{ 4, null }
		};
		this.runes = new Dictionary<int, Rune> {
			{ 0, null },
			{ 1, null },
			{ 2, null },
			{ 3, null },
			{ 4, null }
		};
		this.SetInfo (team);
	}

	public Team (List<GameJSON.SuggestedTeamInfo> team)
	{
		this.cards = new Dictionary<int, Card> {
			{ 0, null },
			{ 1, null },
			{ 2, null },
			{ 3, null },
			{ 4, null }
		};
		this.runes = new Dictionary<int, Rune> {
			{ 0, null },
			{ 1, null },
			{ 2, null },
			{ 3, null },
			{ 4, null }
		};
		this.SetInfo (team);
	}


	public Team (int index)
	{
		this.cards = new Dictionary<int, Card> {
			{ 0, null },
			{ 1, null },
			{ 2, null },
			{ 3, null },
			{ 4, null }
		};
		this.runes = new Dictionary<int, Rune> {
			{ 0, null },
			{ 1, null },
			{ 2, null },
			{ 3, null },
			{ 4, null }
		};
		this.index = index;
	}

	public Team (string input)
	{
		this.cards = new Dictionary<int, Card> {
			{ 0, null },
			{ 1, null },
			{ 2, null },
			{ 3, null },
			{ 4, null }
		};
		this.runes = new Dictionary<int, Rune> {
			{ 0, null },
			{ 1, null },
			{ 2, null },
			{ 3, null },
			{ 4, null }
		};
		// ParseTeam turns the text into a GameJSON.Team, which SetInfo then copies in; runes stay
		// empty.
		this.SetInfo (GameJSON.ObjectParser.ParseTeam (input));
	}

	public Team (byte[] fromByteArray)
	{
		this.cards = new Dictionary<int, Card> {
			{ 0, null },
			{ 1, null },
			{ 2, null },
			{ 3, null },
			{ 4, null }
		};
		this.runes = new Dictionary<int, Rune> {
			{ 0, null },
			{ 1, null },
			{ 2, null },
			{ 3, null },
			{ 4, null }
		};
		int _currentIndex = 0;
		// Reads five 4-byte records at offsets 0, 4, 8, 12 and 16 into slots 0 to 4, the layout
		// that ToByteArray writes. index is left at 0 and runes stay empty.
		for (int i = 0; i < 20; i += 4) {
			Card item = Card.ParseCard (fromByteArray, i);
			cards [_currentIndex] = item;
			_currentIndex++;
		}
	}

    public int count {
        get {
            int _count = 0;
            this.cards.Values.ToList ().ForEach (_card => {
                if (_card != null)
                    _count++;
            });
            return _count;
        }
    }

    public bool haveCards {
        get {
            return (this.count > 0);
        }
    }

	public int countRunes {
		get {
			int _count = 0;
			this.runes.Values.ToList ().ForEach (_rune => {
				if (_rune != null)
					_count++;
			});
			return _count;
		}
	}

	public bool haveRunes {
		get {
			return (this.countRunes > 0);
		}
	}


    public int totalCost {
        get {
            int cost = 0;

            foreach (Card card in this.cards.Values) {
                if (card != null)
                    cost += card.size;
            }

            return cost;
        }
    }

    public int totalHP {
        get {
            int hp = 0;
            // Position i in the card list is paired with position i in the rune list, so a rune
            // boosts only the card in its own slot.
            var cards = this.cards.Values.ToList ();
            for (int i = 0; i < cards.Count; i++) {
                if (cards [i] != null) {
                    var _hp = cards [i].HP;

					// Rune bonuses apply only when neither arena mode is active. The bonus is a
					// percentage: HP 1000 with a rune value of 50 gives (int)(1000 * 1.5) = 1500,
					// and the cast truncates any fraction.
					if((!ArenaManager.GetInstance().isArenaDanGamePlay && !ArenaManager.GetInstance().isArenaGamePlay) &&

					    (this.runes!=null) &&runes.Values.ToList()[i]!=null && runes.Values.ToList()[i].extraHpUpOnEquippedMonster > 0){
					_hp = (int)(_hp * (1f + runes.Values.ToList()[i].extraHpUpOnEquippedMonster/100f));
					}

					hp += _hp;
                }
            }
            return hp;
        }
    }

	public int attackWater{
		get{
			return this._GetAttributeAttack (Element.ID.WATER);
		}
	}


	public int attackFire{
		get{
			return this._GetAttributeAttack (Element.ID.FIRE);
		}
	}
	public int attackGrass{
		get{
			return this._GetAttributeAttack (Element.ID.GRASS);
		}
	}
	public int attackLight{
		get{
			return this._GetAttributeAttack (Element.ID.LIGHT);
		}
	}
	public int attackDark{
		get{
			return this._GetAttributeAttack (Element.ID.DARK);
		}
	}

	public int recover{
		get{
			return this._GetRecover ();
		}
	}


	public Card leaderCard{
		get{
			return this.cards [0];
		}
	}


	public Rune leaderRune{
		get{
			return this.runes [0];
		}
	}



	private void SetInfo (GameJSON.Team team)
	{
		this.index = team.index;
		// Copies the index and wraps each non-null card; null entries leave their slot empty.
		// Runes are not set here.
		for (int i = 0; i < team.cards.Length; i++) {
			if (team.cards [i] != null) {
				cards [i] = new Card (team.cards [i]);
			}
		}
	}

	private void SetInfo(List<GameJSON.SuggestedTeamInfo> teamInfo)
	{
        // Reads teamInfo[0] to [4], so the list needs at least five entries. A slot's rune is
        // created only for a positive dragonId and is cleared otherwise. A null entry leaves both
        // slots unchanged.
        for (int i = 0; i < this.cards.Count; i++)
        {
            if (teamInfo[i] != null) {
                this.cards[i] = new Card(teamInfo[i]);
                if (teamInfo[i].dragonId>0)
                {
                    Rune _rune = new Rune(teamInfo[i].dragonId);
                    this.runes[i] = _rune;
                }
                else
                {
                    this.runes[i] = null;
                }
            }
        }
	}

	private int _GetAttributeAttack(Element.ID _attribute)
	{
		int _attack = 0;

		// Matches cards whose attribute, cast to Element.ID, equals the requested element. The
		// rune is then found through the card's position among the slot values.
		var _matchCards = cards.Values.Where(item => (item != null) && ((Element.ID)item.attribute == _attribute));
		if (_matchCards.Count() > 0) {
			var _cards = _matchCards.ToList ();
			foreach (var card in _cards) {
				var _att = card.attack;

				var _i = cards.Values.ToList().IndexOf(card);
				// Same arena gate and percentage rule as totalHP, using the rune's attack bonus;
				// an _i of -1 skips the bonus.
				if((!ArenaManager.GetInstance().isArenaDanGamePlay && !ArenaManager.GetInstance().isArenaGamePlay) && 
					(this.runes!=null) && _i!=-1 && runes.Values.ToList()[_i]!=null && runes.Values.ToList()[_i].extraAttackUpOnEquippedMonster>0){
                    _att = (int)(_att * (1f + runes.Values.ToList()[_i].extraAttackUpOnEquippedMonster / 100f));
				}

				_attack += _att;
			}

		}

		return _attack;
	}

	private int _GetRecover()
	{

		int recover = 0;
		var cards = this.cards.Values.ToList ();
		for (int i = 0; i < cards.Count; i++) {
			if (cards [i] != null) {
				var _recover = cards [i].recover;

				// Mirrors totalHP with the rune's recover bonus: recover 300 with a value of 20
				// gives 360.
				if((!ArenaManager.GetInstance().isArenaDanGamePlay && !ArenaManager.GetInstance().isArenaGamePlay) && (runes!=null) && runes.Values.ToList()[i]!=null && runes.Values.ToList()[i].extraRecoverUpOnEquippedMonster>0){
                    _recover = (int)(_recover * (1f + runes.Values.ToList()[i].extraRecoverUpOnEquippedMonster / 100f));
				}

				recover += _recover;
			}
		}

		return recover;
	}

	public bool IsInDeck (int cardId) {
		for (int i = 0; i < this.cards.Count; i++) {
			if (this.cards [i] != null && this.cards [i].cardId == cardId) {
				return true;
			}
		}
		return false;
	}

	public bool IsRuneInDeck (int runeId) {
		for (int i = 0; i < this.runes.Count; i++) {
			if (this.runes [i] != null && this.runes [i].runeId == runeId) {
				return true;
			}
		}
		return false;
	}

	public static List<TeamSkill> GetAvailableTeamSkills(Team team, Card helperCard = null,Stage currentStage = null)
	{
		List<TeamSkill> _toReturn = new List<TeamSkill> ();

		// No leader or no helper means no skills at all.
		if (team.leaderCard == null) {
			return _toReturn;
		}

		if (helperCard == null) {
			return _toReturn;
		}

		// The helper is appended as a sixth entry, after all five slot values including nulls.
		var _cards = team.cards.Values.ToList ();
		if (helperCard != null) {
			_cards.Add (helperCard);
		}

		int _count = 0;
		int _countCards = 0;
		//if this team is random team, set teamSkill type of monster id.
		for (int i = 0; i < _cards.Count; i++) {
			if (_cards [i] != null) {
				_countCards++;
			}

			if (_cards [i] != null && _cards [i].cardId == 0) {
				_count++;
			}
		}
			
		// When every non-null entry has cardId 0, each gets its position + 15001, so slot 0
		// becomes 15001 and the helper becomes 15006. The list holds the team's own Card objects
		// and the helper, so these IDs are written onto them.
		if (_count == _countCards) {
			for (int i = 0; i < _cards.Count; i++) {
				if (_cards [i] != null) {
					_cards [i].cardId = i+15001;
				}
			}
		}


		//get all teamSkill match with team.
		foreach (var _teamSkill in Game.database.teamSkills.Values)
		{

			// Ordinary skills need only a card match. Special-event skills also need the stage in
			// Game.runtimeData to equal the skill's stage ID.
			if((!_teamSkill.isSpecialEventSkill) && _teamSkill.isAvailable (_cards.ToArray ()))
			{
				_toReturn.Add (_teamSkill);
			}
			else if((_teamSkill.isSpecialEventSkill) && _teamSkill.isAvailable (_cards.ToArray ())
				&& (Game.runtimeData.currentStage != null && Game.runtimeData.currentStage.stageId == _teamSkill.specialEventSkillStageId) )
			{
				_toReturn.Add (_teamSkill);
			}
		}

		return _toReturn;
	}

	public static string GetTeamSkillDescriptionById(int teamSkillId)
	{
		foreach (var _teamSkill in Game.database.teamSkills.Values)
		{
			// Matches on skillType rather than the dictionary key and returns the first hit; empty
			// text when none match.
			if (_teamSkill.skillType == teamSkillId)
				return _teamSkill.description;
		}
		return string.Empty;
	}

	public static Card[] GetTeamSkilledTeam(Team team, Card helperCard = null)
	{
		// Indexes 0 to 4 hold copies of the slots and index 5 a copy of the helper, so skills
		// change the copies, not the team.
		Card[] _toReturn = new Card[6];

		for (int i = 0; i < _toReturn.Length-1; i++) {

			if (team != null && team.cards [i] != null) {
				_toReturn [i] = team.cards [i].getCopy ();
			}
		}

		if (helperCard != null)
			_toReturn [_toReturn.Length - 1] = helperCard.getCopy ();





		// Matching runs on the original team and helper, so any cardId rewrite lands on those
		// objects and not on these copies.
		var _matchTeamSkill = Team.GetAvailableTeamSkills (team, helperCard);

		foreach (var _teamSkill in _matchTeamSkill) {
			// Each matching skill receives the previous skill's output, so skills stack in
			// Game.database.teamSkills enumeration order.
			_toReturn = _teamSkill.GetNewTeamIfActivate (_toReturn);
		}

		return _toReturn;
	}

	public static Card[] GetCardArray(Team team, Card helperCard = null)
	{
		Card[] _toReturn = new Card[6];

		for (int i = 0; i < _toReturn.Length-1; i++) {

			if (team != null && team.cards [i] != null) {
				_toReturn [i] = team.cards [i].getCopy ();
			}
		}

		if (helperCard != null)
			_toReturn [_toReturn.Length - 1] = helperCard.getCopy ();

		return _toReturn;
				
	}

	public bool HaveSpecificCard(int cardId)
	{
		foreach (var _card in cards)
		{
			if (_card.Value == null)
				continue;
			var _cardId = _card.Value.cardId;
			if (_cardId == cardId)
				return true;
		}
		return false;
	}


	public override string ToString() {
    	List<string> toReturn = new List<string>();
        foreach (Card card in this.cards.Values) {
        	if (card == null)
        		toReturn.Add(string.Empty);
        	else
	            toReturn.Add(card.ToString());
        }
        // Index first, then one entry per slot with empty text for empty slots; index 2 with only
        // a leader gives "2,<leader>,,,,".
        return this.index + "," + string.Join(",", toReturn.ToArray());
	}

    public byte[] ToByteArray()
    {
        byte[] byteArray = new byte[20];
        int index = 0;
        // Slots are written in the cards dictionary's enumeration order at 4 bytes each, filling
        // 20 bytes in total; an empty slot becomes four zero bytes.
        foreach (var card in this.cards)
        {
            if (card.Value == null)
            {
                byteArray[index] = (byte)0;
                byteArray[index + 1] = (byte)0;
                byteArray[index + 2] = (byte)0;
                byteArray[index + 3] = (byte)0;
            }
            else
            {
                Card _item = card.Value;
                _item.ToByteArray(ref byteArray, index);
            }

            index += 4;
        }
        return byteArray;
    }

    public TeamType GetTeamType
    {
        get
        {
            TeamType type = TeamType.NONE;
            Element.ID currentElement = Element.ID.NONE;
            Monster.RacialType currenttype = Monster.RacialType.NONE;

            bool pureElement = true;

            bool pureType = true;

            // Keeps the last element and race seen, and any change after the first card clears the
            // matching pure flag; Fire, Fire, Water clears pureElement. Empty slots are skipped,
            // so a team with no cards reports PURE_ELEMENT_PURE_RACE.
            foreach (Card card in this.cards.Values.ToList())
            {
                if (card != null)
                {
                    if (currentElement != card.element) {
                        if (currentElement != Element.ID.NONE)
                            pureElement = false;

                        currentElement = card.element;
                    }

                    if (currenttype != card.type) {
                        if (currenttype != Monster.RacialType.NONE)
                            pureType = false;

                        currenttype = card.type;
                    }
                }
            }

            if (pureElement)
            {
                if (pureType)
                {
                    type = TeamType.PURE_ELEMENT_PURE_RACE;
                }
                else
                {
                    type = TeamType.PURE_ELEMENT_MULTI_RACE;
                }
            }
            else
            {
                if (pureType)
                {
                    type = TeamType.MULTI_ELEMENT_PURE_RACE;
                }
                else
                {
                    type = TeamType.MULTI_ELEMENT_MULTI_RACE;
                }
            }

            return type;
        }
    }

    public enum TeamType
    {
        NONE, 
        PURE_ELEMENT_PURE_RACE, 
        PURE_ELEMENT_MULTI_RACE,
        MULTI_ELEMENT_PURE_RACE,
        MULTI_ELEMENT_MULTI_RACE
    }
}
