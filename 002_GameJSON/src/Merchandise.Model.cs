using System;
using System.Collections.Generic;
using TOS;

/// <summary>
/// The rest of a merchant's item: what it is (merchandiseType, the raw merchandiseValue, and the
/// thing itself as merchandiseContent: a Card, a Fever for a rune craft, a MonsterSkinInfo, a stage
/// id, else the value's number), price and amounts, what buying it requires (requireType /
/// requireValue / requireAny, and the cards or counts of the requirement), the texts shown, and the
/// items a purchase hands out one by one (listOfItemInThisMerchandise: the merchandise itself, or the
/// items of a gift pack).
/// </summary>
public partial class Merchandise {
	public string merchandiseTitle = string.Empty;
	public RewardType merchandiseType;
	public string merchandiseValue = string.Empty;
	public int price;
	public int quantity = 1;
	// Items of this kind the merchant has in all (-1: no limit).
	public int total;
	public int requireType;
	public string requireValue = string.Empty;
	// Free places needed in the inventory for it.
	public int requireAny;
	public bool canMultiplePurchase;
	public int itemAmount;
	public int likeCount;
	public bool userLiked;
	public int category;
	public int subCategory;
	// The stage group a stage purchase is listed under (the reply's category), and the icon it shows in place of its own
	// (no reply gives one).
	public int stageCategory { get { return category; } }
	public string overrideIconValue = string.Empty;
	// The cards (or things) the requirement asks for, and how many of each.
	public List<object> requireValueContent = new List<object>();
	public List<int> requireValueContentCount = new List<int>();
	// The items of a gift pack (empty for a single item).
	public List<Merchandise> giftPackItems = new List<Merchandise>();
	// The line the purchase cut scene shows (empty: the cut scene's own).
	public string merchandiseCutScenePurchaseMessage = string.Empty;
	// The kind is worth naming in the item's lines (not for cards, which show their own name).
	public bool shouldShowMerchandiseTypeName = true;

	// Reads the fields ParseFromJSON does not.
	void ParseMore(GameJSON.Merchandise json) {
		this.merchandiseTitle = json.title ?? string.Empty;
		this.merchandiseType = (RewardType)json.type;
		this.merchandiseValue = json.value ?? string.Empty;
		this.price = json.price;
		this.quantity = json.quantity;
		this.total = json.total;
		this.requireType = json.requireType;
		this.requireValue = json.requireValue ?? string.Empty;
		this.requireAny = json.requireAny;
		this.canMultiplePurchase = json.canMultiplePurchase;
		this.itemAmount = json.itemAmount;
		this.likeCount = json.likeCount;
		this.userLiked = json.userLiked;
		this.category = json.category;
		this.subCategory = json.subCategory;
		this.shouldShowMerchandiseTypeName = merchandiseType != RewardType.CARD;
		ParseRequirement();
	}

	// requireValue "monsterId#count,monsterId#count": the cards asked for and how many.
	void ParseRequirement() {
		requireValueContent.Clear();
		requireValueContentCount.Clear();
		if (string.IsNullOrEmpty(requireValue) || requireType == 0) {
			return;
		}
		foreach (string part in requireValue.Split(',')) {
			string[] f = part.Split('#');
			int monsterId;
			if (!int.TryParse(f[0], out monsterId) || monsterId <= 0) {
				continue;
			}
			int count = 1;
			if (f.Length > 1) {
				int.TryParse(f[1], out count);
			}
			requireValueContent.Add(new Card(monsterId));
			requireValueContentCount.Add(count);
		}
	}

	// No limit on how many times it can be bought.
	public bool isInfiniteAmount {
		get {
			return total == -1;
		}
	}

	// In its selling time and not sold out.
	public bool canBePurchased {
		get {
			long now = Common.getTimeStamp();
			bool inTime = (startTime == 0 || now >= startTime) && (endTime == 0 || now < endTime);
			return inTime && (isInfiniteAmount || remaining > 0);
		}
	}

	int valueNumber {
		get {
			string v = merchandiseValue ?? string.Empty;
			int cut = v.IndexOfAny(new char[] { '#', '|', ',' });
			if (cut >= 0) {
				v = v.Substring(0, cut);
			}
			int n;
			return int.TryParse(v, out n) ? n : 0;
		}
	}

	// The thing sold, by its kind.
	public object merchandiseContent {
		get {
			switch (merchandiseType) {
			case RewardType.CARD:
			case RewardType.SPECIFIC_MONSTER:
			case RewardType.NEWBIE_CARD: {
				string[] f = (merchandiseValue ?? string.Empty).Split('#');
				int lv = 1, skill = 1;
				if (f.Length > 1) int.TryParse(f[1], out lv);
				if (f.Length > 2) int.TryParse(f[2], out skill);
				return new Card(valueNumber, Math.Max(1, lv), Math.Max(1, skill));
			}
			case RewardType.DRAGON_CRAFT: {
				Fever fever;
				return Game.database.fevers != null && Game.database.fevers.TryGetValue(valueNumber, out fever) ? fever : null;
			}
			case RewardType.MONSTER_SKIN:
				return MonsterSkinManager.GetInstance().GetSkinInfoWithSkinId(valueNumber);
			default:
				return valueNumber;
			}
		}
	}

	public string merchandiseTypeName {
		get {
			return Locale.t("REWARD_TYPE_" + (int)merchandiseType);
		}
	}

	// The confirm dialog's line: what is bought, how many, for how much.
	public string merchandiseDialogMessage {
		get {
			string what = string.IsNullOrEmpty(merchandiseTitle) ? merchandiseTypeName : merchandiseTitle;
			return what + (quantity > 1 ? " x" + quantity : string.Empty) + "\n" + Locale.t("MENU_212", "@num", Common.number(price));
		}
	}

	// What a purchase hands out, one cut scene each.
	public List<Merchandise> listOfItemInThisMerchandise {
		get {
			if (giftPackItems.Count > 0) {
				return giftPackItems;
			}
			return new List<Merchandise>() { this };
		}
	}
}
