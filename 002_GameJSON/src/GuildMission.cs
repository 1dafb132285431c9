/*
 * Builds mission objects from parsed guild-mission records and reads each mission's comma-split
 * typeValue entries by kind: monster ids for card submission, a coin amount for donation, item ids
 * for item payment, or a floor id for floor missions. The base constructor copies the record's
 * fields; each subclass then sets or overrides its title and description. Slots, availability,
 * coin checks and target floors are recomputed on every read from Game.runtimeData and
 * Game.database, so each read sees the current inventory and coin balance. Nothing is cached
 * between reads.
 */
using System.Linq;
using System.Collections.Generic;

[System.Serializable]
public class GuildMission
{
	/// <summary>
	/// The constructor casts the record's integer type to this enum, so each member's position
	/// decides which number maps to it.
	/// </summary>
	public enum Type{
		NONE,
		SUBMIT_CARD,
		SUBMIT_CARD_EXP,
		DONATE_COIN,
		COMPLETE_FLOOR_COUNT,
		COMPLETE_FLOOR_TURNS,
		PAY_ITEMS,
		GUILD_FLOOR_LIMITATIONS
	}

	public int   missionId;
	public Type  type;
	/// <summary>
	/// This is null when the record has no typeValue. The subclass getters read it without a null
	/// check, so they expect it to be set.
	/// </summary>
	public string[] typeValue { get;private set; }
	public virtual string title { get;protected set; }
	/// <summary>
	/// The base _GetDescription returns an empty string. The subclasses here override description
	/// directly rather than _GetDescription.
	/// </summary>
	public virtual string description{ get{ return _GetDescription();} }
	public int   currentProgress;
	public int   totalProgress = 1;
	public bool  achieved;
	public int   achieveCoin;
	public int   achieveKey;
	public bool  isHidden;

	/// <summary>
	/// This is false when the user has no current mission. Otherwise it is true when the mission
	/// ids match.
	/// </summary>
	public bool  isCurrentMission{ get{ return Game.runtimeData.user.currentGuildMission == null?false:missionId == Game.runtimeData.user.currentGuildMission.missionId; } }
	public bool  isShow{ get{ return true; } }

	public GameJSON.GuildMission json;

	public GuildMission(){}

	public GuildMission( GameJSON.GuildMission data )
	{
		json = data;

		missionId     = data.missionId;
		type          = (GuildMission.Type)data.type;
		// For example, "101,102,103" becomes ["101","102","103"]. Entries are not trimmed or
		// parsed here.
		typeValue     = data.typeValue != null ? data.typeValue.Split(',') : null;
		title         = data.title;
		currentProgress = data.currentProgress;
		totalProgress = data.totalProgress;
		achieved      = data.achieved;
		achieveCoin   = data.coin;
		achieveKey    = data.guildKey;
		isHidden      = data.isHidden;
	}

	protected virtual string _GetDescription()
	{
		return string.Empty;
	}
}

public class GuildMission_SubmitCard : GuildMission
{
	public GuildMission_SubmitCard( GameJSON.GuildMission json ):base(json)
	{
		// This runs after the base constructor, so it replaces the title copied from the record.
		this.title    = Locale.t("LABEL_321");
	}
	public override string description{ get{ return Locale.t("LABEL_327"); } }

	// 素材モンスターのID
	private List<int> monsterIds
	{
		get
		{
			List<int> temp = new List<int>();
			// Entries that do not parse as integers are skipped, so "5,x,7" gives [5,7].
			// Duplicates are kept, so one monster can need several slots.
			typeValue.ToList().ForEach(delegate(string _monsterId) {
				int monsterId = 0;
				if( int.TryParse(_monsterId,out monsterId) ){
					temp.Add( monsterId );
				}
			});
			return temp;
		}
	}

	// ギルドミッションとして使用するカードスロットのINFO
	public List<GuildMissionCardSlot> slots
	{
		get
		{
			List<GuildMissionCardSlot> temp = new List<GuildMissionCardSlot>();
			List<int> selectedCardIds = new List<int>();

			// This builds one slot per monster id, in order. selectedCardIds is shared across
			// iterations, so a card fills at most one slot, and a repeated id takes a different
			// card each time.
			monsterIds.ForEach(delegate(int monsterId) {
				GuildMissionCardSlot slot = new GuildMissionCardSlot();
				bool _done = false;
				List<Card> cards = null;
				// Ingredient fake cards of this monsterId are tried before owned cards, so an
				// unused matching ingredient card fills the slot first and is marked
				// AVAILABLE.
				cards = Game.runtimeData.user.ingredientsInventory.CreateFakeCards();
				cards.ForEach(delegate(Card card) {
					if( !_done && card.monsterId == monsterId && !selectedCardIds.Contains(card.cardId) ){
						selectedCardIds.Add( card.cardId );
						slot.availableType = GuildMissionCardSlot.AvailableType.AVAILABLE;
						slot.card = card;
						_done = true;
					}
				});
				// Owned cards are tried only if no ingredient card matched. The first unselected
				// card is taken whatever its state, and INUSE wins over BOOKMARKED when both flags
				// are set.
				cards = Game.runtimeData.user.inventory.GetCardsByMonsterID(monsterId,true,false);
				cards.ForEach(delegate(Card card) {
					if( !_done && !selectedCardIds.Contains(card.cardId) ){
						selectedCardIds.Add( card.cardId );
						if( !card.inUse && !card.bookmark ){
							slot.availableType = GuildMissionCardSlot.AvailableType.AVAILABLE;
						}else if( card.inUse ){
							slot.availableType = GuildMissionCardSlot.AvailableType.INUSE;
						}else if( card.bookmark ){
							slot.availableType = GuildMissionCardSlot.AvailableType.BOOKMARKED;
						}
						slot.card = card;
						_done = true;
					}
				});
				if( slot.card == null ){
					slot.availableType = GuildMissionCardSlot.AvailableType.MISSING;
					// A placeholder card for the monster is built so the MISSING slot still has a
					// card to show.
					slot.card = new Card( monsterId,1,1,0,0,0,0,false );
				}
				// The count comes from the inventory for the monster id and does not depend on
				// which card filled the slot.
				slot.cardCount = Game.runtimeData.user.inventory.GetEvoAvailableCount(monsterId);
				temp.Add( slot );
			});
			return temp;
		}
	}

	// 実際にギルドに提出できるカードたち
	public List<Card> availableCards
	{
		get
		{
			List<Card> cards = new List<Card>();
			// Each read rebuilds slots, so this makes a full inventory pass.
			slots.ForEach(delegate(GuildMissionCardSlot slot) {
				if( slot.availableType == GuildMissionCardSlot.AvailableType.AVAILABLE ){
					Card c = slot.card;
					cards.Add( c );
				}
			});
			return cards;
		}
	}

	public string availableCardsString
	{
		get
		{
			// availableCards is rebuilt on each access. For an ingredient of monster 300 and an
			// owned card with id 9001, the result is "300|1,9001".
			if( availableCards.Count == 0 ) return string.Empty;

			string[] temp = new string[availableCards.Count];
			int i = 0;	
			availableCards.ForEach(delegate(Card card) {
				if( card.isIngredient ){
					temp[i] = card.monsterId.ToString() + "|1";
				}else{
					temp[i] = card.cardId.ToString();
				}
				i++;
			});
			return string.Join(",",temp);
		}
	}

	/// <summary>
	/// Slots are one per monster id, so this holds when every slot was filled as AVAILABLE.
	/// </summary>
	public bool isComplete{ get{ return availableCards.Count == monsterIds.Count; } }

	public class GuildMissionCardSlot
	{
		public int cardCount;
		public AvailableType availableType;
		public enum AvailableType{
			MISSING,AVAILABLE,BOOKMARKED,INUSE
		}
		public Card card;
	}
}

public class GuildMission_DonateCoin : GuildMission
{
	public GuildMission_DonateCoin( GameJSON.GuildMission json ):base(json)
	{
		this.title    = Locale.t("LABEL_323");
	}
	public override string description{ get{ return Locale.t("LABEL_329",new object[]{ "@gold",Common.number(donateGold),"@coin",Common.number(requireCoins),"@currentCoin",Common.number(Game.runtimeData.user.coin) } ); } }

	public long requireCoins
	{
		get
		{
			long temp = 0;
			// Only the first entry is used. A non-numeric value gives 0.
			long.TryParse(typeValue[0],out temp);
			return temp;
		}
	}

	public bool enoughCoins
	{
		get{ return Game.runtimeData.user.coin >= requireCoins;}
	}

	public int donateGold
	{
		get
		{
			if( requireCoins <= 0 )return 0;
			// This divides the coins by 1000 and rounds up: 2500 gives 3, 1000 gives 1, and 1
			// gives 1.
			return UnityEngine.Mathf.CeilToInt((float)requireCoins/1000f);
		}
	}

	public long coinsLeftAfterDonation
	{
		// This goes negative when the user holds fewer coins than required.
		get{ return Game.runtimeData.user.coin - requireCoins; }
	}
}


public class GuildMission_PayItems : GuildMission
{
	public enum ItemType
	{
		NONE,ASTROLOGY,FUUSINN
	}
	public GuildMission_PayItems( GameJSON.GuildMission json ):base(json)
	{
	}
	/// <summary>
	/// Unlike the other subclasses, the title is computed on each read from the first item id
	/// rather than set in the constructor.
	/// </summary>
	public override string title
	{
		get
		{
			switch( itemType )
			{
				case ItemType.ASTROLOGY:return Locale.t("LABEL_326");
				case ItemType.FUUSINN:return Locale.t("LABEL_489");
			}
			return Locale.t("LABEL_491");
		}
	}
	public override string description
	{
		get
		{
			switch( itemType )
			{
			case ItemType.ASTROLOGY:return Locale.t("LABEL_333");
			case ItemType.FUUSINN:return Locale.t("LABEL_490");
			}
			return Locale.t("LABEL_492");
		}
	}
	private ItemType itemType
	{
		get
		{
			// This classifies by the first required item only: 1 to 12 is ASTROLOGY, 21 to 25 is
			// FUUSINN, and anything else is NONE. It needs at least one numeric typeValue entry.
			if( requireItems[0] >= 1 && requireItems[0] <= 12 ) return ItemType.ASTROLOGY;
			if( requireItems[0] >= 21 && requireItems[0] <= 25 ) return ItemType.FUUSINN;
			return ItemType.NONE;	
		}
	}

	public class GuildMissionItemSlot
	{
		public int itemCount;
		public AvailableType availableType;
		public enum AvailableType{
			MISSING,AVAILABLE
		}

		public int itemId;
	}

	private List<int> requireItems
	{
		get
		{
			List<int> temp = new List<int>();
			// This uses the same parsing rule as the card mission: non-numeric entries are dropped
			// and duplicates are kept.
			typeValue.ToList().ForEach(delegate(string _itemId) {
				int itemId = 0;
				if( int.TryParse(_itemId,out itemId) ){
					temp.Add( itemId );
				}
			});
			return temp;
		}
	}

	public List<GuildMissionItemSlot> slots
	{
		get
		{
			List<GuildMissionItemSlot> temp = new List<GuildMissionItemSlot>();
			List<int> selectedItemIds = new List<int>();

			requireItems.ForEach(delegate(int itemId) {
				GuildMissionItemSlot slot = new GuildMissionItemSlot();

				int baseCount = Game.runtimeData.user.inventory.ItemCount( itemId );
				// itemCount records the raw inventory count, before the deduction for earlier
				// slots.
				slot.itemCount = baseCount;
				slot.itemId = itemId;
				// A repeated item id is charged against the inventory once per earlier slot. With
				// ids [3,3] and one item held, the first slot has baseCount 1 and is AVAILABLE.
				// The second has 1-1=0 and is MISSING.
				selectedItemIds.ForEach(delegate(int _itemId) {
					if( itemId == _itemId ) baseCount--;
				});
				selectedItemIds.Add( itemId );

				if( baseCount > 0 ){
					slot.availableType = GuildMissionItemSlot.AvailableType.AVAILABLE;
					
				}else{
					slot.availableType = GuildMissionItemSlot.AvailableType.MISSING;
				}
				temp.Add( slot );
			});
			return temp;
		}
	}

	public bool isComplete
	{
		get
		{
			bool temp = true;
			// This is true when no slot is MISSING, which includes an empty slot list.
			slots.ForEach(delegate(GuildMissionItemSlot slot) {
				if( slot.availableType == GuildMissionItemSlot.AvailableType.MISSING ){
					temp = false;
				}
			});
			return temp;
		}
	}	
}

public class GuildMission_CompleteFloorCount : GuildMission
{
	public GuildMission_CompleteFloorCount( GameJSON.GuildMission json ):base(json)
	{
		this.title = Locale.t("LABEL_324");
	}

	public override string description
	{
		get
		{
			return Locale.t("LABEL_330", new object[]{ "@target",targetTimes,"@current",currentTimes } );
		}
	}

	public Floor targetFloor
	{
		get
		{
			int floorId = 0;
			if( int.TryParse( typeValue[0] , out floorId ) && Game.database.floors.ContainsKey( floorId ) ){
				// Each read makes a new Floor by reparsing the database entry's string form. If a
				// limitation is registered under this missionId, it is applied to that Floor. The
				// result is null if the first entry does not parse or the floor id is unknown.
				Floor floor = new Floor(GameJSON.ObjectParser.ParseFloor(Game.database.floors[floorId].ToString()));
				if( Game.runtimeData.guildFloorLimitationList.ContainsKey( missionId ) ){
					floor.limitation = Game.runtimeData.guildFloorLimitationList[ missionId ];
					floor.UpdateLimitations();
				}
				return floor;
			}
			return null;
		}
	}
	public int targetTimes{ get{ return totalProgress; } }
	public int currentTimes{ get{ return currentProgress; } }
	/// <summary>
	/// Completion needs the current count to equal the target exactly.
	/// </summary>
	public bool isCompleted{ get{ return currentTimes == targetTimes; } }
}

public class GuildMission_CompleteFloorTurns : GuildMission
{
	public GuildMission_CompleteFloorTurns( GameJSON.GuildMission json ):base(json)
	{
		this.title = Locale.t("LABEL_325");
	}

	public override string description
	{
		get
		{
			return Locale.t("LABEL_331", new object[]{ "@num",targetTurns } );
		}
	}

	public Floor targetFloor
	{
		get
		{
			int floorId = 0;
			if( int.TryParse( typeValue[0] , out floorId ) && Game.database.floors.ContainsKey( floorId ) ){
				// This follows the same pattern as the floor-count mission: a fresh Floor from the
				// database string, with this mission's limitation applied when one is registered.
				Floor floor = new Floor(GameJSON.ObjectParser.ParseFloor(Game.database.floors[floorId].ToString()));
				if( Game.runtimeData.guildFloorLimitationList.ContainsKey( missionId ) ){
					floor.limitation = Game.runtimeData.guildFloorLimitationList[ missionId ];
					floor.UpdateLimitations();
				}
				return floor;
			}
			return null;
		}
	}
	/// <summary>
	/// The turn count reuses totalProgress, and completion here needs progress to reach it or go
	/// beyond it.
	/// </summary>
	public int targetTurns{ get{ return totalProgress; } }
	public bool isCompleted{ get{ return currentProgress >= totalProgress; } }
}
