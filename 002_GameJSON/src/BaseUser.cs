/*
 * Holds a player's client-side account state: identity and level, friend counts, guild membership
 * and rights, multiplayer stats, and inventories of cards, ingredients, items, runes and rune
 * essences. The SetInfo overloads copy fields from a parsed GameJSON.BaseUser or from a positional
 * string array. The card, item and rune setters clear their collection and then refill it from
 * server records. Several guild properties read Game.runtimeData.user.guild instead of this
 * instance's guild, so they need the current user's guild to be set. GuildPremission wraps a
 * BaseUser and turns these role checks into per-action permission flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using GameJSON;

[Serializable]
public class BaseUser {
	public int uid;
	public string name = string.Empty;
	public string locale = "zh_TW";
	public Inventory inventory = new Inventory(0);
	public IngredientsInventory ingredientsInventory = new IngredientsInventory();
	public RunesInventory runesInventory = new RunesInventory(0);
	public RunesEssenceInventory runesEssenceInventory = new RunesEssenceInventory (0);

	private int _level;
	public int level {
		// Both accessors clamp to Core.Config.MAX_USER_LEVEL, so a stored value above the cap
		// reads as the cap; values below it, including negatives, pass through unchanged.
		get { return Mathf.Min(_level, Core.Config.MAX_USER_LEVEL); }
		set { _level = Mathf.Min(value, Core.Config.MAX_USER_LEVEL); }
	}
	public int attribute;

	public int helperCardId;

	public int helperCardIdA;

	public int helperCraftIdA;

	public int helperCardIdB;

	public int helperCraftIdB;

	public int helperCraftId;

	/// <summary>
	/// Defaults to the local clock until SetInfo replaces it with the server's value.
	/// </summary>
	public DateTime lastlogin = DateTime.Now;

	private string _playerProfilePic = string.Empty;

	public int totalFriends;
	public int friendsCapacity;

	public bool isFriendsFull {
		get {
			// True when the count meets or exceeds capacity, so with both still at zero the friend
			// list counts as full.
			return this.totalFriends >= this.friendsCapacity;
		} 
	}

	public string displayUid {
		get {
			// For example, uid 123 gives "[123]".
			return "[" + this.uid.ToString() + "]";
		}
	}

	// 是不是剛創帳號
	public bool isNew {
		get {
			return false;
		}
	}

	// Guild 相關

	private int _guildId;

	public Guild guild;

	private int _guildPunishment;

	public int joinGuildTimeStamp {
		get {
			// Reads the current runtime user's guild, not this.guild, and throws if that user has
			// no guild.
			return Game.runtimeData.user.guild.joinTime;
		}
	}

	public bool canCreateMission {
		get {
			//是否有公會戰限制
			int limitTimeStamp = Core.Config.GuildSetting.guildWarLimitTime;
			// A limit of zero or less turns the restriction off. Otherwise the elapsed time since
			// joining must be strictly greater than the limit: with a limit of 100, a join 150
			// units ago gives true and a join exactly 100 units ago gives false.
			if (limitTimeStamp <= 0) {
				return true;
			} else {
				return (Common.getTimeStamp () - this.joinGuildTimeStamp > limitTimeStamp);
			}
		} 
	}

	public bool isGuildMember {
		get {
			return guild != null;
		}
	}

	public bool isGuildLeader {
		get {
			return this.isGuildMember && guild.leaderUid == this.uid;
		}
	}

	public bool isGuildCommittee {
		get {
			// The user counts as a committee member only when this instance's guild is present and
			// is the same guild. Membership is then checked against the runtime user's committee
			// list.
			if (this.guild == null || !this.guild.isSameGuild) {
				return false;
			}
            
			return this.isGuildMember && Game.runtimeData.user.guild.committeeUids.Contains(this.uid);
		}
	}

	public bool isPowerGuildCommittee {
		get {
			// A missing list means nobody is a power committee member.
			return Game.runtimeData.user.guild.powerCommitteeUids == null ? false : Game.runtimeData.user.guild.powerCommitteeUids.Contains(this.uid);
            
		}
	}

	public bool hasRightsToKickMember {
		get {
			// Only power committee membership counts here, while GuildPremission.kickMember also
			// admits the leader.
			bool committeeRight = this.isPowerGuildCommittee;
			return committeeRight;
		}
	}

	public bool isGuildFounder {
		get {
			return this.isGuildMember && guild.creatorUid == this.uid;
		}
	}

	public int guildId {
		get {
			// Without a Guild object, this falls back to the id kept from the last SetInfo
			// payload.
			return guild == null ? _guildId : guild.guildId;
		}
	}

	public bool isGuildPunishment {
		get {
			return this.guildPunishment > 0;
		}
	}

	public int guildPunishment {
		get {
			// The stored value is the timestamp at which the punishment ends, and zero means none.
			// The remaining time is end minus now: an end of 1000 at time 940 gives 60, and after
			// the end the result is negative, so isGuildPunishment turns false.
			if (_guildPunishment == 0){
				return 0;
			}
			return _guildPunishment - Common.getTimeStamp ();
		}
	}

	public bool banned;

	/// <summary>
	/// Guild position name.
	/// </summary>
	public string guildPositionName {
		get {
			if (guild == null) {
				return string.Empty;
			}
			// Leader is checked before committee, so a leader who also appears in the committee
			// list is shown as leader.
			if (isGuildLeader) {

				return Locale.t ("LABEL_211");// "會長";
			} else if (isGuildCommittee) {

				return Locale.t ("LABEL_212");// "幹事";
			} else {

				return Locale.t ("LABEL_213");//"會員";
			}
		}
	}

	private bool myEnableChat;

	public bool enableChat {
		get {
			return myEnableChat;
		}
		set {
			myEnableChat = value;
		}
	}

    private bool _checkupRecommendBadge;
    public bool checkupRecommendBadge
    {
        get
        {
                return _checkupRecommendBadge;
   
        }
        set
        {
            _checkupRecommendBadge = value;
        }
    }

    public GameJSON.GuaranteeDraw[] guaranteeDrawList;

    public GameJSON.GuaranteeDraw GetGuaranteeDrawData(int eventLuckyDrawMachineId)
    {
        // Never returns null: if the list is null, empty or has no match, a fresh default instance
        // is returned. Otherwise the first entry with a matching id is returned.
        GameJSON.GuaranteeDraw guaranteeDraw = new GameJSON.GuaranteeDraw();

        if (guaranteeDrawList != null && guaranteeDrawList.Count() > 0)
        {
            foreach (GameJSON.GuaranteeDraw temp in guaranteeDrawList)
            {
                if (temp.eventLuckyDrawId == eventLuckyDrawMachineId)
                {
                    guaranteeDraw = temp;
                    break;
                }
            }
        }

        return guaranteeDraw;
    }

	public void SetInfo(GameJSON.BaseUser user){
		this.uid = user.uid;
		this.name = user.name;
		this.locale = user.locale;
		// Goes through the level setter, so the server value is clamped to the cap.
		this.level = user.level;
		this.attribute = user.attribute;
		this.lastlogin = Common.getDateTime(user.lastLogin);

		this.totalFriends = user.totalFriends;
		this.friendsCapacity = user.friendsCapacity;
		// guildAllowedJoin is stored as the punishment end timestamp read by guildPunishment.
		this._guildPunishment =  user.guildAllowedJoin;
		this.enableChat = user.enableChat;
		// The payload encodes the ban as an integer, and only 1 means banned.
		this.banned = user.banned == 1;
		_guildId = user.guildId;

		// The guild is rebuilt from the payload and cleared when the payload has no guild.
		if(user.guild != null)
			this.guild = new Guild(user.guild);
		else
			this.guild = null;

        this.checkupRecommendBadge = user.checkupRecommendBadge;

        this.guaranteeDrawList = user.guaranteeDraw;
	}

    /// <summary>
    /// Positional record: indexes 0 to 5 and 7 are read, so the array needs at least eight entries.
    /// Each numeric field goes through int.Parse, which throws FormatException on non-numeric text.
    /// Guild, chat and inventory state are left unchanged.
    /// </summary>
    public void SetInfo(string[] user) {
		this.uid = int.Parse (user [0]);
		this.name = user [1];
		this.lastlogin = Common.getDateTime (int.Parse(user [2]));
		this.level = int.Parse (user [3]);
		this.totalFriends = int.Parse (user [4]);
		this.friendsCapacity = int.Parse (user [5]);
		this.helperCardId = int.Parse(user[7]);
	}

	public void SetCards(GameJSON.Card[] _cards)
	{
		// The collection is cleared even when the input is null, which leaves it empty. Id 0
		// entries are skipped, and a repeated cardId makes Dictionary.Add throw ArgumentException.
		this.inventory.cards.Clear();
		if(_cards != null)
            {
			foreach(GameJSON.Card each_card in _cards)
			{
			    if(each_card.cardId != 0) this.inventory.cards.Add(each_card.cardId, new Card(each_card));
			}
		}
    }

	public void SetCards(string[] _cards, int uid)
	{
		this.inventory.cards.Clear();
		if(_cards != null)
        {
			foreach (string eachCard in _cards) 
            {
			    // Each string is parsed into a card and stamped with the owning player's uid.
			    GameJSON.Card eachDataCard = GameJSON.ObjectParser.ParseCard (eachCard);
			    int eachCardId = eachDataCard.cardId;
			    Card c = new Card (eachDataCard);
				c.uid = uid;
				if(eachCardId != 0)
					this.inventory.cards.Add(eachCardId, c);
			}
		}
	}

	public void SetIngredients(string[] _ingredients)
    {
		// A separate copy of the runtime user's ingredients, taken before the Clear below. When
		// this instance is that user, the copy keeps the old quantities available for the increase
		// check.
		Dictionary<int, Ingredient> tempIngredients = new Dictionary<int, Ingredient>();
        
		if(Game.runtimeData.user != null && Game.runtimeData.user.ingredientsInventory != null
			&& Game.runtimeData.user.ingredientsInventory.ingredients != null)
        {
			tempIngredients = new Dictionary<int, Ingredient>(Game.runtimeData.user.ingredientsInventory.ingredients);
		}
		// After the Clear, every stackable monster gets a zero entry, and then server records
		// overwrite or add quantities.
		ingredientsInventory.ingredients.Clear ();
        
		//原素材堆疊怪後端沒有資料庫資料，先填0的假資料給他們
		foreach (var pair in Game.database.monsters) {
			if(pair.Value.stackableType != 0){
				Ingredient ingredientDummy = new Ingredient() {
					MonsterId = pair.Value.monsterId,
					Quantity = 0
				};
				ingredientsInventory.ingredients.Add(pair.Value.monsterId, ingredientDummy);
			}
		}
        
		if(_ingredients != null)
		{
			foreach(string each_ingredient in _ingredients)
			{
				// Records are '|'-separated, and a repeated monster id keeps the last quantity.
				var ingredient_data_item = GameJSON.ObjectParser.ParseIngredient(each_ingredient, '|');
                
				if(ingredientsInventory.ingredients.ContainsKey(ingredient_data_item.monsterId))
				{
					ingredientsInventory.ingredients[ingredient_data_item.monsterId].Quantity = ingredient_data_item.quantity;
				}
				else
				{
					var ingredient = new Ingredient()
					{
						MonsterId = ingredient_data_item.monsterId,
						Quantity = ingredient_data_item.quantity
					};
					ingredientsInventory.ingredients.Add(ingredient_data_item.monsterId, ingredient);
				}

				if(tempIngredients.ContainsKey(ingredient_data_item.monsterId))
				{
					int old = tempIngredients[ingredient_data_item.monsterId].Quantity;
					int update = ingredient_data_item.quantity;
					// Only growth counts as new: old 3 and update 5 record an isNewCount of 2.
					// Monsters missing from the snapshot are never flagged.
					if(update > old)
					{
						bool detectInList = Game.IsNewStackableMonsterInList(ingredient_data_item.monsterId);
						if(detectInList)
						{
							for(int i = 0; i < Game.runtimeData.newStackableMonsterList.Count; i++){
								if(Game.runtimeData.newStackableMonsterList[i].monsterId == ingredient_data_item.monsterId){
									Game.NewStackableMonster item = Game.runtimeData.newStackableMonsterList[i];
									// This replaces any earlier count with the increase from this
									// call instead of adding to it.
									item.isNewCount = update - old;
									Game.runtimeData.newStackableMonsterList[i] = item;
								}
							}
						}
						else
						{
							Game.NewStackableMonster newStackableMonster = new Game.NewStackableMonster();
							newStackableMonster.monsterId = ingredient_data_item.monsterId;
							newStackableMonster.isNewCount = update - old;
							Game.runtimeData.newStackableMonsterList.Add(newStackableMonster);
						}
					}
				}
			}
		}
	}

	public void SetItems(string[] _items)
    {
		// Items are keyed by the item id as a string with the amount as the value. A repeated id
		// throws on Add.
		inventory.items.Clear();
		if(_items != null)
		{
			foreach(string each_item in _items)
			{
				var each_data_item = GameJSON.ObjectParser.ParseItem(each_item, '|');
				inventory.items.Add(each_data_item.itemId.ToString(), each_data_item.amount);
			}
		}
	}

	private GuildPremission _guildPremession;

	public GuildPremission guildPremession {
		get {
			// Created lazily on first access and cached, so it stays bound to this instance.
			if(_guildPremession == null){
				_guildPremession = new GuildPremission(this);
			}
			return _guildPremession;
		}
	}

	public bool haveAchievement{
		get{
			return false;
		}
	}

	/// <summary>
	/// Maps roles to actions. Emblem and access level are leader-only. Announcement, join requests
	/// and guild upgrade are open to the leader or committee. Kicking is open to the leader or
	/// power committee, and recruitment is always allowed.
	/// </summary>
	public class GuildPremission{
		BaseUser user;
		public GuildPremission(BaseUser baseUser){
			user = baseUser;
		}

		public bool setEmblem{
			get{
				if(user.isGuildLeader){
					return true;
				}
				return false;
			}
		}
		public bool setAnnouncement{
			get{
				if(user.isGuildLeader || user.isGuildCommittee){
					return true;
				}
				return false;
			}
		}
		public bool acceptJoinRequest{
			get{
				if(user.isGuildLeader || user.isGuildCommittee){
					return true;
				}
				return false;
			}
		}
		public bool upgradeGuildLevel{
			get{
				if(user.isGuildLeader || user.isGuildCommittee){
					return true;
				}
				return false;
			}
		}
		public bool kickMember{
			get{
				if(user.isGuildLeader || user.isPowerGuildCommittee){
					return true;
				}
				return false;
			}
		}
		public bool setAccessLevel{
			get{
				if(user.isGuildLeader){
					return true;
				}
				return false;
			}
		}
		public bool setRecuitment{
			get{
				return true;
			}
		}
	}

	public BaseUser Clone(){
		// A shallow copy: the inventories, the guild and any already-created GuildPremission are
		// shared with the original, and that GuildPremission still evaluates the original user.
		return (BaseUser)MemberwiseClone();
	}

	private int _multiplayScore;
	public int multiplayScore{
		get{
			return _multiplayScore;
		}
		set{
			_multiplayScore = value;
		}
	}
	private int _multiplayWin;
	public int multiplayWin{
		get{
			return _multiplayWin;
		}
		set{
			_multiplayWin = value;
		}
	}
	private int _multiplayGroup;
	public int multiplayGroup{
		get{
			return _multiplayGroup;
		}
		set{
			_multiplayGroup = value;
		}
	}
	private int _multiplaySubGroup;
	public int multiplaySubGroup{
		get{
			return _multiplaySubGroup;
		}
		set{
			_multiplaySubGroup = value;
		}
	}
	public string playerProfilePic{
		get{
			return _playerProfilePic;
		}
		set{
			_playerProfilePic = value;
		}
	}

	public void SetRunes(GameJSON.RuneItem[] _runes)
	{
		// Logs every rune, skips runeId 0, and keys by runeId, so duplicates throw.
		this.runesInventory.runes.Clear();
		if(_runes != null)
		{
			foreach(GameJSON.RuneItem each_rune in _runes)
			{
				Debug.Log ("Rune Id : " + each_rune.runeId +
					"\n feverId : " + each_rune.feverId +
					" \n craftType : " + each_rune.craftType);
				if(each_rune.runeId != 0) this.runesInventory.runes.Add(each_rune.runeId, new Rune(each_rune.feverId,each_rune.runeId));
			}
		}
	}

	public void SetRunes(string[] _runes, int uid)
	{
		this.runesInventory.runes.Clear();
		if(_runes != null)
		{
			foreach (string eachRune in _runes) 
			{
				// Records are '#'-separated, and each rune is stamped with the owner's uid.
				GameJSON.RuneItem eachDataRune = GameJSON.ObjectParser.ParseRune (eachRune, '#');

				Rune r = new Rune (eachDataRune);
				r.uid = uid;

				if(r.runeId != 0)
					this.runesInventory.runes.Add(r.runeId, r);
			}
		}
	}

	public void SetRunesEssence(string[] _runesEssence, int uid)
	{
		// A null array leaves both the global genus table and this inventory untouched. Otherwise
		// both are rebuilt by parsing every record twice.
		if(_runesEssence != null)
		{
            Game.database.runeEssenceGenus.Clear();
            foreach (string eachRuneRssenceGenus in _runesEssence)
            {
                GameJSON.RuneEssenceGenusItem eachDataRuneRssenceGenus = GameJSON.ObjectParser.ParseRuneEssenceGenus (eachRuneRssenceGenus, '#');

                RuneEssence r = new RuneEssence(eachDataRuneRssenceGenus.genusId, eachDataRuneRssenceGenus.genusId);
                r.created = eachDataRuneRssenceGenus.created;
                r.craftId = eachDataRuneRssenceGenus.craftId;

                // The RuneEssence is built only to test its id. The genus table itself is keyed by
                // genusId.
                if (r.runeEssenceId != 0)
                    Game.database.runeEssenceGenus.Add(eachDataRuneRssenceGenus.genusId, new RuneEssenceGenus(eachDataRuneRssenceGenus));
            }
            
			this.runesEssenceInventory.inventory.Clear();
			foreach(string eachRuneRssenceGenus in _runesEssence)
			{
				GameJSON.RuneEssenceGenusItem eachDataRuneRssenceGenus = GameJSON.ObjectParser.ParseRuneEssenceGenus (eachRuneRssenceGenus, '#');
				RuneEssence r = new RuneEssence (eachDataRuneRssenceGenus.genusId, eachDataRuneRssenceGenus.genusId);
				r.created = eachDataRuneRssenceGenus.created;
                r.craftId = eachDataRuneRssenceGenus.craftId;

				// The inventory is keyed by runeEssenceId, and id 0 entries are skipped.
				if(r.runeEssenceId != 0)
					this.runesEssenceInventory.inventory.Add(r.runeEssenceId, r);
			}
		}
	}
}

public class IngredientsInventory {

	public Dictionary<int, Ingredient> ingredients {
		get { return _ingredients; }
	}
	/// <summary>
	/// Keyed by monster id.
	/// </summary>
	Dictionary<int, Ingredient> _ingredients = new Dictionary<int, Ingredient>();

	public IngredientsInventory()
	{
		_ingredients = new Dictionary<int, Ingredient>();
	}

	public List<Card> CreateFakeCards()
	{
		// Produces one fake card per ingredient, and an empty list when there are none.
		if(this.ingredients == null || this.ingredients.Count <= 0) return new List<Card>();
		List<Card> cards = new List<Card>();
		foreach (var pair in _ingredients)
		{
			cards.Add(pair.Value.CreateFakeCard());
		}
		return cards;
	}

	public Ingredient GetIngredient(int monsterId) {
		if(this.ingredients.ContainsKey(monsterId))
			return this.ingredients[monsterId];
		Debug.LogError ("Ingredient does not exist! (monster Id: " + monsterId + ")");
		// A missing id logs an error and returns a dummy instead of null, so callers do not need a
		// null check.
		return Ingredient.CreateDummy (0, 0);
	}
}
