using System;
using System.Collections.Generic;

/// <summary>
/// The rest of another player as a helper, friend or guild member: the rune they lend, their
/// profile figures, the mail conversation with them, how they were found (rented, guild rent,
/// game master), what choosing them earns, and the 4-byte form of their card for a multiplayer room.
/// </summary>
public partial class Helper {
	public Rune helperRune;
	// The signed-in user themself (e.g. in the guild's member list).
	public bool isSelf;
	// Shown in the helper lists (false: filtered out).
	public bool shouldShowHelper = true;
	// The sub title (TitleData) shown by the name; 0 for none.
	public int playerSubName;
	// The player lets others see their profile figures.
	public bool showPlayerInfo = true;
	public int totalLogin;
	public int galleryCount;
	public int allMaxCount;
	public int challengeDualMax;
	public int mainStorySeal;
	// The mail conversation with the player (one, made as it is first asked for).
	Conversation _conversation;
	public Conversation conversation {
		get { return _conversation ?? (_conversation = new Conversation(this)); }
		set { _conversation = value; }
	}
	public bool isGM;
	// Rented for the coins of the helper shop, or from the guild's rent options, until rentHelperEndTime.
	public bool isRentHelper;
	public bool isGuildRentHelper;
	public int rentHelperEndTime;
	// Friend points choosing the helper earns; times the helper was used today.
	public int earnFriendPoint;
	public int used;
	// 0 not suspended; other values as the server numbers the suspension.
	public int helperSuspend;

	/// <summary>
	/// A helper from BaseUser.SetInfo's string form and a card's fields
	/// ("index|monsterId|level|skillLevel|refineLevel", missing fields 1 / 0), as the offline mode builds it.
	/// </summary>
	public Helper(string[] user, string[] card) {
		SetInfo(user);
		SetHelperCard(card);
	}

	void SetHelperCard(string[] card) {
		int monsterId = card.Length > 1 ? MParser.ParseToInt(ref card[1], 0) : 0;
		int lv = card.Length > 2 ? MParser.ParseToInt(ref card[2], 1) : 1;
		int skill = card.Length > 3 ? MParser.ParseToInt(ref card[3], 1) : 1;
		int refine = card.Length > 4 ? MParser.ParseToInt(ref card[4], 0) : 0;
		this.helperCard = new Card(monsterId, lv, skill, 0, refine);
		this.helperCard.cardId = this.helperCardId;
		this.helperCard.uid = this.uid;
	}

	// The helper's card in a multiplayer room's 4-byte form (Card.ToByteArray); zeros for no card.
	public byte[] ToByteArray() {
		byte[] bytes = new byte[Card.BYTE_SIZE];
		if (helperCard != null) {
			helperCard.ToByteArray(ref bytes, 0);
		}
		return bytes;
	}
}
