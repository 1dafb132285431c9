using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The sorted lists the card, helper, guild-member, gallery and ranking views show. Each sort
/// rebuilds its runtimeData list from the source and orders it by the chosen SortType; the
/// sorts that remember their last order skip the work when nothing changed (forceSort redoes
/// it).
/// </summary>
public partial class Game
{
	/// <summary>
	/// The filters last chosen for the helper lists and the team-member lists.
	/// </summary>
	public static InventoryFilter.FilterType helperFilterType;
	public static InventoryFilter.FilterType invFilterType;

	public static void SetHelperFilterType(InventoryFilter.FilterType filterType)
	{
		helperFilterType = filterType;
	}

	public static void SetInvFilterType(InventoryFilter.FilterType filterType)
	{
		invFilterType = filterType;
	}

	/// <summary>
	/// Card order for a sort type; ties fall to monster id, then card id, so the order is stable.
	/// </summary>
	static int _CompareCards(SortType type, Card x, Card y)
	{
		if (x == null || y == null) return (x == null).CompareTo(y == null);
		int result = 0;
		switch (type)
		{
			case SortType.Lv:
			case SortType.LEVEL:
				result = y.level.CompareTo(x.level);
				break;
			case SortType.NEW_GET:
				result = y.created.CompareTo(x.created);
				break;
			case SortType.ATTRIBUTE:
				result = x.attribute.CompareTo(y.attribute);
				break;
			case SortType.RARITY:
				result = y.star.CompareTo(x.star);
				break;
			case SortType.Skill:
			case SortType.SKILL:
				result = y.skillLevel.CompareTo(x.skillLevel);
				break;
			case SortType.MERGE_EXP:
				result = y.mergeExp.CompareTo(x.mergeExp);
				break;
			case SortType.FAVOUR:
				result = y.bookmark.CompareTo(x.bookmark);
				break;
			case SortType.Norm:
				result = y.inDeck.CompareTo(x.inDeck);
				if (result == 0) result = y.star.CompareTo(x.star);
				break;
			case SortType.HP:
				result = y.HP.CompareTo(x.HP);
				break;
			case SortType.ATTACK:
				result = y.attack.CompareTo(x.attack);
				break;
			case SortType.RECOVER:
				result = y.recover.CompareTo(x.recover);
				break;
			case SortType.RACE:
				result = x.type.CompareTo(y.type);
				break;
			case SortType.SIZE:
				result = y.size.CompareTo(x.size);
				break;
			case SortType.ID:
				result = x.monsterId.CompareTo(y.monsterId);
				break;
			case SortType.CANREFINE:
				result = y.canRefine.CompareTo(x.canRefine);
				break;
			case SortType.CANEVOLVE:
				result = y.availableForEvolve.CompareTo(x.availableForEvolve);
				break;
			case SortType.CANUPGRADE:
				result = y.readyForUpgrade.CompareTo(x.readyForUpgrade);
				break;
			case SortType.SELL_COIN:
				result = y.sellCoin.CompareTo(x.sellCoin);
				break;
			case SortType.EXTRACTABLE_SOUL:
				result = y.extractableSoul.CompareTo(x.extractableSoul);
				break;
			case SortType.ARENA_DEFENSE_CARD_BOSS_SKILL:
				result = y.arenaBossSkillType.CompareTo(x.arenaBossSkillType);
				break;
			// RECOMMAND_MERGE: no member of Card names it; it falls to the ties.
		}
		if (result == 0) result = x.monsterId.CompareTo(y.monsterId);
		if (result == 0) result = x.cardId.CompareTo(y.cardId);
		return result;
	}

	/// <summary>
	/// The user's cards in runtimeData.sortedInventory. For SELL, cards in a team, the helper and
	/// locked cards are left out; monsterId (not -1) keeps only that monster's cards.
	/// </summary>
	public static void SortInventory(SortType type, SortCardsFor purpose, bool forceSort = false, int monsterId = -1)
	{
		if (_sortInventoryType == type && _sortInventoryPurpose == purpose && !forceSort && monsterId < 0)
		{
			return;
		}
		_sortInventoryType = type;
		_sortInventoryPurpose = purpose;

		IEnumerable<Card> cards = runtimeData.user == null ? Enumerable.Empty<Card>() : runtimeData.user.inventory.cards.Values;
		if (purpose == SortCardsFor.SELL)
		{
			cards = cards.Where(c => !c.inUse && !c.isHelper && !runtimeData.userStickyCards.Contains(c.cardId));
		}
		if (monsterId >= 0)
		{
			cards = cards.Where(c => c.monsterId == monsterId);
		}
		List<Card> sorted = cards.ToList();
		sorted.Sort((x, y) => _CompareCards(type, x, y));
		runtimeData.sortedInventory = sorted;
	}

	static int _CompareHelpers(SortType type, Helper x, Helper y)
	{
		int result = 0;
		switch (type)
		{
			case SortType.LEVEL:
			case SortType.Lv:
				result = y.level.CompareTo(x.level);
				break;
			case SortType.LAST_ONLINE:
				result = y.lastlogin.CompareTo(x.lastlogin);
				break;
			case SortType.USED_TIME:
				result = y.used.CompareTo(x.used);
				break;
			// The member's shared guild-event score (Guild_MemberList_View._kickMember reads it so).
			case SortType.GUILD_EVENT_POINT:
				result = (y.guild == null ? 0 : y.guild.nonRootScore).CompareTo(x.guild == null ? 0 : x.guild.nonRootScore);
				break;
			// DONATE_COIN, GUILD_WAR_COMPLETED: no member of Helper names them; they fall to the card's order.
			default:
				result = _CompareCards(type, x.helperCard, y.helperCard);
				break;
		}
		if (result == 0) result = x.uid.CompareTo(y.uid);
		return result;
	}

	/// <summary>
	/// helpers ordered by type (the list itself is sorted and returned).
	/// </summary>
	public static List<Helper> SortHelpers(List<Helper> helpers, SortType type)
	{
		if (helpers == null) return new List<Helper>();
		_sortHelpersType = type;
		helpers.Sort((x, y) => _CompareHelpers(type, x, y));
		return helpers;
	}

	public static List<Helper> SortFriends(List<Helper> friends, SortType type)
	{
		if (friends == null) return new List<Helper>();
		_sortFriendsType = type;
		friends.Sort((x, y) => _CompareHelpers(type, x, y));
		return friends;
	}

	/// <summary>
	/// The guild's members in runtimeData.sortedGuildMemebers.
	/// </summary>
	public static void SortGuildMembers(SortType type)
	{
		_sortGuildMembersType = type;
		List<Helper> members = runtimeData.guildMembers.Values.ToList();
		members.Sort((x, y) => _CompareHelpers(type, x, y));
		runtimeData.sortedGuildMemebers = members;
	}

	/// <summary>
	/// Ranking records by the sort type's figure, then rank (best first); for the unlimited floors, first by how far they got.
	/// </summary>
	public static List<RankingRecord> SortRankingList(List<RankingRecord> records, SortType type, bool isUnlimited, bool isUnlimitedLoop)
	{
		if (records == null) return new List<RankingRecord>();
		List<RankingRecord> sorted = records.ToList();
		sorted.Sort((x, y) => {
			int result = 0;
			if (isUnlimited || isUnlimitedLoop)
			{
				int xWave = x.extras == null ? 0 : x.extras.endWave;
				int yWave = y.extras == null ? 0 : y.extras.endWave;
				result = yWave.CompareTo(xWave);
			}
			if (result == 0) result = _CompareRecords(type, x, y);
			if (result == 0) result = x.rank.CompareTo(y.rank);
			return result;
		});
		return sorted;
	}

	/// <summary>
	/// Record order for a sort type, the higher figure first, as SortRuneInventory's figures.
	/// </summary>
	static int _CompareRecords(SortType type, RankingRecord x, RankingRecord y)
	{
		RankingRecord.Extras a = x.extras ?? new RankingRecord.Extras(), b = y.extras ?? new RankingRecord.Extras();
		switch (type)
		{
			case SortType.RankPoint: return y.score.CompareTo(x.score);
			case SortType.RANK_CLEAR_INDEX: return x.rank.CompareTo(y.rank);
			case SortType.RANK_TURNS: return b.rounds.CompareTo(a.rounds);
			case SortType.RANK_DAMAGE: return b.maxAttack.CompareTo(a.maxAttack);
			case SortType.RANK_TIME: return b.gamePlayTime.CompareTo(a.gamePlayTime);
			case SortType.RANK_COMBO: return b.maxCombo.CompareTo(a.maxCombo);
			case SortType.RANK_STAR: return b.floorStarsCount.CompareTo(a.floorStarsCount);
			default: return 0;
		}
	}

	/// <summary>
	/// The cards offered on the LINE gold store, in runtimeData.sortedLineCards.
	/// </summary>
	public static void SortLineCards(SortType type)
	{
		List<Card> cards = runtimeData.sortedLineCards.ToList();
		cards.Sort((x, y) => _CompareCards(type, x, y));
		runtimeData.sortedLineCards = cards;
	}

	/// <summary>
	/// Every monster of the database as a card, for the gallery (runtimeData.sortedGallery).
	/// </summary>
	public static void SortGallery(SortType type, bool forceSort)
	{
		if (_sortGalleryType == type && !forceSort && runtimeData.sortedGallery.Count > 0) return;
		_sortGalleryType = type;
		runtimeData.sortedGallery = _GalleryCards(type);
	}

	/// <summary>
	/// The monsters a token can be exchanged for (runtimeData.sortedTokenSelectGallery).
	/// </summary>
	public static void SortTokenExchange(SortType type, bool forceSort)
	{
		if (!forceSort && runtimeData.sortedTokenSelectGallery.Count > 0 && runtimeData.currentSortingType.tokenSelectMonster == type) return;
		runtimeData.currentSortingType.tokenSelectMonster = type;
		runtimeData.sortedTokenSelectGallery = _GalleryCards(type);
	}

	static List<Card> _GalleryCards(SortType type)
	{
		List<Card> cards = new List<Card>();
		if (database.monsters == null) return cards;
		foreach (int monsterId in database.monsters.Keys)
		{
			if (monsterId <= 0 || monsterId == Monster.DUMMYID) continue;
			cards.Add(new Card(monsterId, 1, 1));
		}
		cards.Sort((x, y) => _CompareCards(type, x, y));
		return cards;
	}

	/// <summary>
	/// The user's essences in runtimeData.sortedRuneEssenceInventory, by type then type2 (for
	/// EMBED, the ones not embedded yet).
	/// </summary>
	public static void SortRuneEssenceInventory(SortType _sortType, SortType _sortType2, SortCardsFor _sortCardFor, bool isSort)
	{
		IEnumerable<RuneEssence> essences = runtimeData.user == null ? Enumerable.Empty<RuneEssence>() : runtimeData.user.runesEssenceInventory.inventory.Values;
		if (_sortCardFor == SortCardsFor.SELL)
		{
			essences = essences.Where(e => !e.sticky);
		}
		List<RuneEssence> sorted = essences.ToList();
		// SKILL sorts by the type chosen before it, as SortRuneInventory does with _lastType.
		SortType key = _sortType == SortType.SKILL ? _sortType2 : _sortType;
		Comparison<RuneEssence> byType = (x, y) => {
			switch (key)
			{
				case SortType.NEW_GET: return y.created.CompareTo(x.created);
				case SortType.SELL_COIN: return y.sellCoin.CompareTo(x.sellCoin);
				case SortType.FAVOUR: return y.bookmark.CompareTo(x.bookmark);
				case SortType.RARITY: return y.rare.CompareTo(x.rare);
				// RECOMMAND_MERGE: no member of RuneEssence names it; it falls to the ties.
				default: return 0;
			}
		};
		sorted.Sort((x, y) => {
			int result = byType(x, y);
			if (result == 0 && _sortType2 == SortType.NEW_GET) result = y.created.CompareTo(x.created);
			if (result == 0) result = x.runeEssenceId.CompareTo(y.runeEssenceId);
			return result;
		});
		runtimeData.sortedRuneEssenceInventory = sorted;
	}
}
