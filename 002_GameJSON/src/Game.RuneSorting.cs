/*
 * Sorts the client's cached lists of runes, gallery runes, shop merchandise, mail contacts and
 * mission progress, and connects patch-download events to the patcher dialog. Each sort method
 * first compares the requested sort type, and for the rune inventory also the purpose, with a
 * static field saved by the previous call, and returns without sorting when they match unless
 * forceSort is true. Otherwise it saves the new key and sorts. Rune and merchandise lists are read
 * from and written back to the shared static runtimeData, while mail contacts are sorted inside
 * the list the caller passes in. Most comparators add up CompareTo results scaled by powers of
 * two, so that a single integer encodes an ordering over several keys.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using ResourcesManager;

public partial class Game : TOSProfiler.IProfilingDelegate
{
  /// <summary>
  /// Static accessor that only forwards to getInstance(), so every caller goes through the same
  /// lookup.
  /// </summary>
  public static Game instance
  {
    get
    {
      return getInstance();
    }
  }

  /// <summary>
  /// Replaces the singleton, runtimeData and database with new objects, so anything still holding
  /// the old references keeps seeing the old data. The _sort*Type fields are not reset here, so a
  /// later sort call with the same type as before still returns early unless forceSort is set.
  /// </summary>
  public static void Destory()
  {
    _instance = new Game();
    runtimeData = new RuntimeData();
    database = new Database();
  }

  /// <summary>
  /// Rebuilds runtimeData.sortedRuneInventory from the user's runes and orders it by the chosen key
  /// for the screen named by purpose. SELL and LEVEL_UP views, and any SELL_COIN sort, also drop
  /// runes that are in use or bookmarked. A purpose that has no case under the chosen type leaves
  /// the list unfiltered and in the order Values produced it.
  /// </summary>
  public static void SortRuneInventory(SortType type, SortType _lastType, SortCardsFor purpose, bool forceSort = false)
  {
    // The cache key is the pair (type, purpose) exactly as passed in. A SKILL request is
    // remembered as SKILL and not as the _lastType it is later swapped for, so a caller that
    // changes _lastType while passing SKILL must set forceSort to get a new ordering.
    if (_sortInventoryType == type && _sortInventoryPurpose == purpose && forceSort == false)
    {
      return;
    }
    else
    {
      // The key is stored before any sorting, so a second call with the same arguments returns
      // early even if this call changed nothing.
      _sortInventoryType = type;
      _sortInventoryPurpose = purpose;
    }

    // A new list is built on every call, so the sorts and filters below never reorder or shrink
    // the user's rune collection itself.
    runtimeData.sortedRuneInventory = runtimeData.user.runesInventory.runes.Values.ToList<Rune>();

    // SKILL has no comparator of its own. It is replaced by _lastType, and if _lastType is also
    // SKILL or any other type without a case below, the list stays unsorted.
    if (type == SortType.SKILL)
    {
      type = _lastType; //마지막으로 선택했던 정렬 순서로 정렬한다.
    }
    // Comparators in this switch compare x to y for ascending keys and y to x for descending ones.
    // For bools, false sorts before true, so y.flag.CompareTo(x.flag) puts runes with the flag set
    // first.
    switch (type)
    {
      // Plain ascending order by feverId for every purpose, with no filtering, even for SELL or
      // LEVEL_UP.
      case SortType.ID:
        {
          runtimeData.sortedRuneInventory.Sort(
              delegate (Rune x, Rune y)
              {
                return x.feverId.CompareTo(y.feverId);
              });
        }
        break;
      // Sorts by newest first. Only INVENTORY keeps helper, guild-helper and in-deck runes at the
      // top, and the purposes differ only in which leading flags are included.
      case SortType.NEW_GET:
        {
          switch (purpose)
          {
            case SortCardsFor.INVENTORY:
              {
                runtimeData.sortedRuneInventory.Sort(
                   delegate (Rune x, Rune y)
                   {
                     // Each key's weight is larger than the sum of all the weights below it (512 >
                     // 256+128+...+1 = 511), so the first key that differs decides the order,
                     // provided each CompareTo returns -1, 0 or 1. Example: x is a helper and y is
                     // not, giving 512 * false.CompareTo(true) = -512. Even if all nine later
                     // terms gave +1, the total is -512 + 511 = -1, so x still comes first.
                     // feverId carries weight 1 as the final tie-breaker.
                     var result = 512 * y.isHelper.CompareTo(x.isHelper) +
                                 256 * y.isGuildHelper.CompareTo(x.isGuildHelper) +
                                 128 * y.inDeck.CompareTo(x.inDeck) +
                                 64 * y.created.CompareTo(x.created) +
                                 32 * x.runeType.CompareTo(y.runeType) +
                                 16 * y.star.CompareTo(x.star) +
                                 8 * x.elementId.CompareTo(y.elementId) +
                                 4 * x.raceType.CompareTo(y.raceType) +
                                 2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                                 x.feverId.CompareTo(y.feverId);
                     return result;
                   });
              }
              break;
            case SortCardsFor.SET_TEAM:
              {
                runtimeData.sortedRuneInventory.Sort(
                    delegate (Rune x, Rune y)
                    {
                      // For team setup the helper and deck flags play no part. Order is created
                      // descending, then runeType ascending, star descending, elementId, raceType,
                      // RuneTypeSortIndex and feverId.
                      var result = 64 * y.created.CompareTo(x.created) +
                                  32 * x.runeType.CompareTo(y.runeType) +
                                  16 * y.star.CompareTo(x.star) +
                                  8 * x.elementId.CompareTo(y.elementId) +
                                  4 * x.raceType.CompareTo(y.raceType) +
                                  2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                                  x.feverId.CompareTo(y.feverId);
                      return result;
                    });
              }
              break;
            case SortCardsFor.SET_HELPER:
              {
                runtimeData.sortedRuneInventory.Sort(
                    delegate (Rune x, Rune y)
                    {
                      // Same as the inventory order without the in-deck flag, so the weights start
                      // at 256 instead of 512.
                      var result = 256 * y.isHelper.CompareTo(x.isHelper) +
                                  128 * y.isGuildHelper.CompareTo(x.isGuildHelper) +
                                  64 * y.created.CompareTo(x.created) +
                                  32 * x.runeType.CompareTo(y.runeType) +
                                  16 * y.star.CompareTo(x.star) +
                                  8 * x.elementId.CompareTo(y.elementId) +
                                  4 * x.raceType.CompareTo(y.raceType) +
                                  2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                                  x.feverId.CompareTo(y.feverId);
                      return result;
                    });
              }
              break;
            // SELL and LEVEL_UP share one body, so both screens show the same filtered list in the
            // same order.
            case SortCardsFor.SELL:
            case SortCardsFor.LEVEL_UP:
              {
                // Keeps only runes that are neither inUse nor bookmarked. This replaces the list
                // with a new one before sorting, so the earlier copy is not sorted.
                runtimeData.sortedRuneInventory = runtimeData.sortedRuneInventory.Where((rune) => rune.inUse == false && rune.bookmark == false).ToList<Rune>();
                runtimeData.sortedRuneInventory.Sort(
                    delegate (Rune x, Rune y)
                    {
                      var result = 64 * y.created.CompareTo(x.created) +
                                  32 * x.runeType.CompareTo(y.runeType) +
                                  16 * y.star.CompareTo(x.star) +
                                  8 * x.elementId.CompareTo(y.elementId) +
                                  4 * x.raceType.CompareTo(y.raceType) +
                                  2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                                  x.feverId.CompareTo(y.feverId);
                      return result;
                    });
              }
              break;

          }
        }
        break;
      // FAVOUR has cases only for INVENTORY, SET_TEAM and SET_HELPER. With SELL or LEVEL_UP
      // nothing matches, so the list is neither filtered nor sorted.
      case SortType.FAVOUR:
        {
          switch (purpose)
          {
            case SortCardsFor.INVENTORY:
              {
                runtimeData.sortedRuneInventory.Sort(
                   delegate (Rune x, Rune y)
                   {
                     // Same layout as the newest-first inventory order, but bookmarked runes take
                     // the 64 slot that created holds there, so favourites come right after the
                     // helper and deck groups.
                     var result = 512 * y.isHelper.CompareTo(x.isHelper) +
                                 256 * y.isGuildHelper.CompareTo(x.isGuildHelper) +
                                 128 * y.inDeck.CompareTo(x.inDeck) +
                                 64 * y.bookmark.CompareTo(x.bookmark) +
                                 32 * x.runeType.CompareTo(y.runeType) +
                                 16 * y.star.CompareTo(x.star) +
                                 8 * x.elementId.CompareTo(y.elementId) +
                                 4 * x.raceType.CompareTo(y.raceType) +
                                 2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                                 x.feverId.CompareTo(y.feverId);
                     return result;
                   });
              }
              break;
            case SortCardsFor.SET_TEAM:
              {
                runtimeData.sortedRuneInventory.Sort(
                    delegate (Rune x, Rune y)
                    {
                      // Bookmarked runes first, then runeType, star descending, elementId,
                      // raceType, RuneTypeSortIndex and feverId. No helper or deck flags.
                      var result = 64 * y.bookmark.CompareTo(x.bookmark) +
                                  32 * x.runeType.CompareTo(y.runeType) +
                                  16 * y.star.CompareTo(x.star) +
                                  8 * x.elementId.CompareTo(y.elementId) +
                                  4 * x.raceType.CompareTo(y.raceType) +
                                  2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                                  x.feverId.CompareTo(y.feverId);
                      return result;
                    });
              }
              break;
            case SortCardsFor.SET_HELPER:
              {
                runtimeData.sortedRuneInventory.Sort(
                    delegate (Rune x, Rune y)
                    {
                      var result = 256 * y.isHelper.CompareTo(x.isHelper) +
                                  128 * y.isGuildHelper.CompareTo(x.isGuildHelper) +
                                  64 * y.bookmark.CompareTo(x.bookmark) +
                                  32 * x.runeType.CompareTo(y.runeType) +
                                  16 * y.star.CompareTo(x.star) +
                                  8 * x.elementId.CompareTo(y.elementId) +
                                  4 * x.raceType.CompareTo(y.raceType) +
                                  2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                                  x.feverId.CompareTo(y.feverId);
                      return result;
                    });
              }
              break;
          }
        }
        break;
      // By rarity, star runs descending and comes before runeType, which is the reverse of the
      // newest-first and favourite orders.
      case SortType.RARITY:
        {
          switch (purpose)
          {
            case SortCardsFor.INVENTORY:
              {
                runtimeData.sortedRuneInventory.Sort(
                   delegate (Rune x, Rune y)
                   {
                     // Nine keys weighted 256 down to 1. After the helper, guild-helper and
                     // in-deck groups, higher star comes first, for example a 6-star rune before a
                     // 5-star rune with the same flags.
                     var result = 256 * y.isHelper.CompareTo(x.isHelper) +
                                  128 * y.isGuildHelper.CompareTo(x.isGuildHelper) +
                                  64 * y.inDeck.CompareTo(x.inDeck) +
                                  32 * y.star.CompareTo(x.star) +
                                  16 * x.runeType.CompareTo(y.runeType) +
                                  8 * x.elementId.CompareTo(y.elementId) +
                                  4 * x.raceType.CompareTo(y.raceType) +
                                  2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                                  x.feverId.CompareTo(y.feverId);
                     return result;
                   });
              }
              break;
            case SortCardsFor.SET_TEAM:
              {
                runtimeData.sortedRuneInventory.Sort(
                    delegate (Rune x, Rune y)
                    {
                      // Team setup uses the same keys as the inventory view here, including the
                      // helper and deck flags.
                      var result = 256 * y.isHelper.CompareTo(x.isHelper) +
                                  128 * y.isGuildHelper.CompareTo(x.isGuildHelper) +
                                  64 * y.inDeck.CompareTo(x.inDeck) +
                                  32 * y.star.CompareTo(x.star) +
                                  16 * x.runeType.CompareTo(y.runeType) +
                                  8 * x.elementId.CompareTo(y.elementId) +
                                  4 * x.raceType.CompareTo(y.raceType) +
                                  2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                                  x.feverId.CompareTo(y.feverId);
                      return result;
                    });
              }
              break;
            case SortCardsFor.SET_HELPER:
              {
                runtimeData.sortedRuneInventory.Sort(
                    delegate (Rune x, Rune y)
                    {
                      // Helper-selection ordering by rarity has no helper flags at all. It starts
                      // straight from star descending.
                      var result = 32 * y.star.CompareTo(x.star) +
                                  16 * x.runeType.CompareTo(y.runeType) +
                                  8 * x.elementId.CompareTo(y.elementId) +
                                  4 * x.raceType.CompareTo(y.raceType) +
                                  2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                                  x.feverId.CompareTo(y.feverId);
                      return result;
                    });
              }
              break;
            case SortCardsFor.SELL:
            case SortCardsFor.LEVEL_UP:
              {
                // Same in-use and bookmark filter as the other SELL and LEVEL_UP branches.
                runtimeData.sortedRuneInventory = runtimeData.sortedRuneInventory.Where((rune) => rune.inUse == false && rune.bookmark == false).ToList<Rune>();
                runtimeData.sortedRuneInventory.Sort(
                    delegate (Rune x, Rune y)
                    {
                      // Six keys weighted 32 down to 1, with star first.
                      var result = 32 * y.star.CompareTo(x.star) +
                                      16 * x.runeType.CompareTo(y.runeType) +
                                      8 * x.elementId.CompareTo(y.elementId) +
                                      4 * x.raceType.CompareTo(y.raceType) +
                                      2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                                      x.feverId.CompareTo(y.feverId);
                      return result;
                    });
              }
              break;

          }
        }
        break;
      // Groups runes by runeType ascending, then star descending within each type.
      case SortType.MODE:
        {
          switch (purpose)
          {
            case SortCardsFor.INVENTORY:
              {
                runtimeData.sortedRuneInventory.Sort(
                   delegate (Rune x, Rune y)
                   {
                     // After the helper, guild-helper and deck flags, runeType decides, then star
                     // descending, then elementId, raceType, RuneTypeSortIndex and feverId.
                     var result = 256 * y.isHelper.CompareTo(x.isHelper) +
                                 128 * y.isGuildHelper.CompareTo(x.isGuildHelper) +
                                 64 * y.inDeck.CompareTo(x.inDeck) +
                                 32 * x.runeType.CompareTo(y.runeType) +
                                 16 * y.star.CompareTo(x.star) +
                                 8 * x.elementId.CompareTo(y.elementId) +
                                 4 * x.raceType.CompareTo(y.raceType) +
                                 2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                                 x.feverId.CompareTo(y.feverId);
                     return result;
                   });
              }
              break;
            case SortCardsFor.SET_TEAM:
              {
                runtimeData.sortedRuneInventory.Sort(
                    delegate (Rune x, Rune y)
                    {
                      // Team setup by mode ignores all the flags, so runeType leads from the top
                      // weight.
                      var result = 32 * x.runeType.CompareTo(y.runeType) +
                                  16 * y.star.CompareTo(x.star) +
                                  8 * x.elementId.CompareTo(y.elementId) +
                                  4 * x.raceType.CompareTo(y.raceType) +
                                  2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                                  x.feverId.CompareTo(y.feverId);
                      return result;
                    });
              }
              break;
            case SortCardsFor.SET_HELPER:
              {
                runtimeData.sortedRuneInventory.Sort(
                    delegate (Rune x, Rune y)
                    {
                      // Keeps the helper and guild-helper flags but not in-deck, so the weights
                      // start at 128.
                      var result = 128 * y.isHelper.CompareTo(x.isHelper) +
                                  64 * y.isGuildHelper.CompareTo(x.isGuildHelper) +
                                  32 * x.runeType.CompareTo(y.runeType) +
                                  16 * y.star.CompareTo(x.star) +
                                  8 * x.elementId.CompareTo(y.elementId) +
                                  4 * x.raceType.CompareTo(y.raceType) +
                                  2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                                  x.feverId.CompareTo(y.feverId);
                      return result;
                    });
              }
              break;
            case SortCardsFor.SELL:
            case SortCardsFor.LEVEL_UP:
              {
                // Same in-use and bookmark filter before sorting.
                runtimeData.sortedRuneInventory = runtimeData.sortedRuneInventory.Where((rune) => rune.inUse == false && rune.bookmark == false).ToList<Rune>();
                runtimeData.sortedRuneInventory.Sort(
                    delegate (Rune x, Rune y)
                    {
                      var result = 32 * x.runeType.CompareTo(y.runeType) +
                                  16 * y.star.CompareTo(x.star) +
                                  8 * x.elementId.CompareTo(y.elementId) +
                                  4 * x.raceType.CompareTo(y.raceType) +
                                  2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                                  x.feverId.CompareTo(y.feverId);
                      return result;
                    });
              }
              break;
          }
        }
        break;
      // INVENTORY, SET_TEAM and SET_HELPER share the default body, so any purpose other than SELL
      // or LEVEL_UP also gets the helper and deck-first order.
      case SortType.SPECIAL_CRAFT_TYPE:
        {
          switch (purpose)
          {
            case SortCardsFor.INVENTORY:
            case SortCardsFor.SET_TEAM:
            case SortCardsFor.SET_HELPER:
            default:
              {
                runtimeData.sortedRuneInventory.Sort(
                    delegate (Rune x, Rune y)
                    {
                      // specialCraftType sorts descending, right after the helper, guild-helper
                      // and deck flags, then star descending and runeType ascending.
                      var result = 512 * y.isHelper.CompareTo(x.isHelper) +
                                  256 * y.isGuildHelper.CompareTo(x.isGuildHelper) +
                                  128 * y.inDeck.CompareTo(x.inDeck) +
                                  64 * y.specialCraftType.CompareTo(x.specialCraftType) +
                                  32 * y.star.CompareTo(x.star) +
                                  16 * x.runeType.CompareTo(y.runeType) +
                                  8 * x.elementId.CompareTo(y.elementId) +
                                  4 * x.raceType.CompareTo(y.raceType) +
                                  2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                                  x.feverId.CompareTo(y.feverId);
                      return result;
                    });
              }
              break;
            case SortCardsFor.SELL:
            case SortCardsFor.LEVEL_UP:
              {
                // Same in-use and bookmark filter. The sell and level-up order drops the flags and
                // starts from specialCraftType.
                runtimeData.sortedRuneInventory = runtimeData.sortedRuneInventory.Where((rune) => rune.inUse == false && rune.bookmark == false).ToList<Rune>();
                runtimeData.sortedRuneInventory.Sort(
                    delegate (Rune x, Rune y)
                    {
                      var result = 64 * y.specialCraftType.CompareTo(x.specialCraftType) +
                                      32 * y.star.CompareTo(x.star) +
                                      16 * x.runeType.CompareTo(y.runeType) +
                                      8 * x.elementId.CompareTo(y.elementId) +
                                      4 * x.raceType.CompareTo(y.raceType) +
                                      2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                                      x.feverId.CompareTo(y.feverId);
                      return result;
                    });
              }
              break;
          }
        }
        break;
      // Groups by elementId ascending, with runeType and then star descending inside each element.
      case SortType.ATTRIBUTE:
        {
          switch (purpose)
          {
            case SortCardsFor.INVENTORY:
              {
                runtimeData.sortedRuneInventory.Sort(
                   delegate (Rune x, Rune y)
                   {
                     // Nine keys from 256 down to 1. In this branch star drops to weight 8 because
                     // elementId and runeType come before it.
                     var result = 256 * y.isHelper.CompareTo(x.isHelper) +
                                 128 * y.isGuildHelper.CompareTo(x.isGuildHelper) +
                                 64 * y.inDeck.CompareTo(x.inDeck) +
                                 32 * x.elementId.CompareTo(y.elementId) +
                                 16 * x.runeType.CompareTo(y.runeType) +
                                 8 * y.star.CompareTo(x.star) +
                                 4 * x.raceType.CompareTo(y.raceType) +
                                 2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                                 x.feverId.CompareTo(y.feverId);
                     return result;
                   });
              }
              break;
            case SortCardsFor.SET_TEAM:
              {
                runtimeData.sortedRuneInventory.Sort(
                    delegate (Rune x, Rune y)
                    {
                      // Team setup by element has no flags. elementId leads at weight 32.
                      var result = 32 * x.elementId.CompareTo(y.elementId) +
                                  16 * x.runeType.CompareTo(y.runeType) +
                                  8 * y.star.CompareTo(x.star) +
                                  4 * x.raceType.CompareTo(y.raceType) +
                                  2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                                  x.feverId.CompareTo(y.feverId);
                      return result;
                    });
              }
              break;
            case SortCardsFor.SET_HELPER:
              {
                runtimeData.sortedRuneInventory.Sort(
                    delegate (Rune x, Rune y)
                    {
                      // Helper and guild-helper flags first, without in-deck, then the element
                      // order.
                      var result = 128 * y.isHelper.CompareTo(x.isHelper) +
                                  64 * y.isGuildHelper.CompareTo(x.isGuildHelper) +
                                  32 * x.elementId.CompareTo(y.elementId) +
                                  16 * x.runeType.CompareTo(y.runeType) +
                                  8 * y.star.CompareTo(x.star) +
                                  4 * x.raceType.CompareTo(y.raceType) +
                                  2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                                  x.feverId.CompareTo(y.feverId);
                      return result;
                    });
              }
              break;
            case SortCardsFor.SELL:
            case SortCardsFor.LEVEL_UP:
              {
                // Same in-use and bookmark filter before the element order.
                runtimeData.sortedRuneInventory = runtimeData.sortedRuneInventory.Where((rune) => rune.inUse == false && rune.bookmark == false).ToList<Rune>();
                runtimeData.sortedRuneInventory.Sort(
                    delegate (Rune x, Rune y)
                    {
                      var result = 32 * x.elementId.CompareTo(y.elementId) +
                                  16 * x.runeType.CompareTo(y.runeType) +
                                  8 * y.star.CompareTo(x.star) +
                                  4 * x.raceType.CompareTo(y.raceType) +
                                  2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                                  x.feverId.CompareTo(y.feverId);
                      return result;
                    });
              }
              break;
          }
        }
        break;
      // SELL_COIN ignores purpose and always filters out runes that are in use or bookmarked, so
      // even an INVENTORY request gets the reduced list.
      case SortType.SELL_COIN:
        {
          runtimeData.sortedRuneInventory = runtimeData.sortedRuneInventory.Where((rune) => rune.inUse == false && rune.bookmark == false).ToList<Rune>();
          runtimeData.sortedRuneInventory.Sort(
              delegate (Rune x, Rune y)
              {
                // Higher sellCoin first. Ties fall through to runeType, star descending,
                // elementId, raceType, RuneTypeSortIndex and feverId.
                var result = 64 * y.sellCoin.CompareTo(x.sellCoin) +
                            32 * x.runeType.CompareTo(y.runeType) +
                            16 * y.star.CompareTo(x.star) +
                            8 * x.elementId.CompareTo(y.elementId) +
                            4 * x.raceType.CompareTo(y.raceType) +
                            2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                            x.feverId.CompareTo(y.feverId);
                return result;
              });
        }
        break;
      // Groups by raceType ascending, with runeType, star descending and elementId inside each
      // race.
      case SortType.RACE:
        {
          switch (purpose)
          {
            case SortCardsFor.INVENTORY:
              {
                runtimeData.sortedRuneInventory.Sort(
                   delegate (Rune x, Rune y)
                   {
                     // Helper, guild-helper and deck flags first, then raceType at weight 32.
                     var result = 256 * y.isHelper.CompareTo(x.isHelper) +
                                 128 * y.isGuildHelper.CompareTo(x.isGuildHelper) +
                                 64 * y.inDeck.CompareTo(x.inDeck) +
                                 32 * x.raceType.CompareTo(y.raceType) +
                                 16 * x.runeType.CompareTo(y.runeType) +
                                 8 * y.star.CompareTo(x.star) +
                                 4 * x.elementId.CompareTo(y.elementId) +
                                 2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                                 x.feverId.CompareTo(y.feverId);
                     return result;
                   });
              }
              break;
            case SortCardsFor.SET_TEAM:
              {
                runtimeData.sortedRuneInventory.Sort(
                    delegate (Rune x, Rune y)
                    {
                      // Team setup by race uses no flags. raceType leads.
                      var result = 32 * x.raceType.CompareTo(y.raceType) +
                                  16 * x.runeType.CompareTo(y.runeType) +
                                  8 * y.star.CompareTo(x.star) +
                                  4 * x.elementId.CompareTo(y.elementId) +
                                  2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                                  x.feverId.CompareTo(y.feverId);
                      return result;
                    });
              }
              break;
            case SortCardsFor.SET_HELPER:
              {
                runtimeData.sortedRuneInventory.Sort(
                    delegate (Rune x, Rune y)
                    {
                      // Helper and guild-helper flags only, then the race order.
                      var result = 128 * y.isHelper.CompareTo(x.isHelper) +
                                  64 * y.isGuildHelper.CompareTo(x.isGuildHelper) +
                                  32 * x.raceType.CompareTo(y.raceType) +
                                  16 * x.runeType.CompareTo(y.runeType) +
                                  8 * y.star.CompareTo(x.star) +
                                  4 * x.elementId.CompareTo(y.elementId) +
                                  2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                                  x.feverId.CompareTo(y.feverId);
                      return result;
                    });
              }
              break;
            case SortCardsFor.SELL:
            case SortCardsFor.LEVEL_UP:
              {
                // Same in-use and bookmark filter. The list is then ordered by race with no flags.
                runtimeData.sortedRuneInventory = runtimeData.sortedRuneInventory.Where((rune) => rune.inUse == false && rune.bookmark == false).ToList<Rune>();
                runtimeData.sortedRuneInventory.Sort(
                    delegate (Rune x, Rune y)
                    {
                      var result = 32 * x.raceType.CompareTo(y.raceType) +
                      16 * x.runeType.CompareTo(y.runeType) +
                      8 * y.star.CompareTo(x.star) +
                      4 * x.elementId.CompareTo(y.elementId) +
                      2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                      x.feverId.CompareTo(y.feverId);
                      return result;
                    });
              }
              break;
          }
        }
        break;
    }
  }

  /// <summary>
  /// Orders runtimeData.sortedRuneGallery in place after pointing it at runtimeData.galleryFevers.
  /// Unlike the inventory sort it takes no purpose and does no filtering, and a type without a
  /// case, such as NEW_GET or FAVOUR, leaves the list in galleryFevers order.
  /// </summary>
  public static void SortRunesGallery(SortType type, SortType _lastType, bool forceSort = false)
  {
    // Only the type is cached here. As with the inventory sort, SKILL is remembered as SKILL, so a
    // changed _lastType needs forceSort.
    if (_sortGalleryType == type && forceSort == false)
    {
      return;
    }
    else
    {
      _sortGalleryType = type;
    }
    // Both timer labels are built from _sortGalleryType, which does not change in between, so the
    // SetTimer and ReadTimer strings match.
    Watchdog.SetTimer("SortRuneGallery Start - " + _sortGalleryType);
    runtimeData.sortedRuneGallery = runtimeData.galleryFevers;

    // SKILL is swapped for the last chosen sort, as in the inventory sort.
    if (type == SortType.SKILL)
    {
      type = _lastType; //마지막으로 선택했던 정렬 순서로 정렬한다.
    }
    switch (type)
    {
      case SortType.SPECIAL_CRAFT_TYPE:
        {
          runtimeData.sortedRuneGallery.Sort(
              delegate (Rune x, Rune y)
              {
                // Here specialCraftType outranks the helper, guild-helper and deck flags (512
                // against 256, 128 and 64). This is the opposite of the inventory's special-craft
                // order.
                var result = 512 * y.specialCraftType.CompareTo(x.specialCraftType) +
                            256 * y.isHelper.CompareTo(x.isHelper) +
                            128 * y.isGuildHelper.CompareTo(x.isGuildHelper) +
                            64 * y.inDeck.CompareTo(x.inDeck) +
                            32 * y.star.CompareTo(x.star) +
                            16 * x.runeType.CompareTo(y.runeType) +
                            8 * x.elementId.CompareTo(y.elementId) +
                            4 * x.raceType.CompareTo(y.raceType) +
                            2 * x.RuneTypeSortIndex.CompareTo(y.RuneTypeSortIndex) +
                            x.feverId.CompareTo(y.feverId);
                return result;
              });
        }
        break;
      case SortType.ID:
        {
          runtimeData.sortedRuneGallery.Sort(
              delegate (Rune x, Rune y)
              {
                // Plain ascending feverId.
                return x.feverId.CompareTo(y.feverId);
              });
        }
        break;
      case SortType.RARITY:
        {
          runtimeData.sortedRuneGallery.Sort(
              delegate (Rune x, Rune y)
              {
                // Gallery orders use only five keys, weighted 16 down to 1, and no
                // RuneTypeSortIndex. Example: equal star and element with x.runeType < y.runeType
                // gives 4 * -1 = -4, and at most +3 can follow, so x comes first.
                return 16 * y.star.CompareTo(x.star) +
                        8 * x.elementId.CompareTo(y.elementId) +
                        4 * x.runeType.CompareTo(y.runeType) +
                        2 * x.raceType.CompareTo(y.raceType) +
                        x.feverId.CompareTo(y.feverId);
              });
        }
        break;
      case SortType.MODE:
        {
          runtimeData.sortedRuneGallery.Sort(
              delegate (Rune x, Rune y)
              {
                // runeType ascending, then star descending, elementId, raceType and feverId.
                return 16 * x.runeType.CompareTo(y.runeType) +
                       8 * y.star.CompareTo(x.star) +
                       4 * x.elementId.CompareTo(y.elementId) +
                       2 * x.raceType.CompareTo(y.raceType) +
                       x.feverId.CompareTo(y.feverId);
              });
        }
        break;
      case SortType.ATTRIBUTE:
        {
          runtimeData.sortedRuneGallery.Sort(
              delegate (Rune x, Rune y)
              {
                // elementId ascending, then runeType, star descending, raceType and feverId.
                return 16 * x.elementId.CompareTo(y.elementId) +
                        8 * x.runeType.CompareTo(y.runeType) +
                        4 * y.star.CompareTo(x.star) +
                        2 * x.raceType.CompareTo(y.raceType) +
                        x.feverId.CompareTo(y.feverId);
              });
        }
        break;
      case SortType.RACE:
        {
          runtimeData.sortedRuneGallery.Sort(
              delegate (Rune x, Rune y)
              {
                // raceType ascending, then star descending, elementId, runeType and feverId.
                return 16 * x.raceType.CompareTo(y.raceType) +
                        8 * y.star.CompareTo(x.star) +
                        4 * x.elementId.CompareTo(y.elementId) +
                        2 * x.runeType.CompareTo(y.runeType) +
                        x.feverId.CompareTo(y.feverId);
              });
        }
        break;
    }
    // Closes the timing started before the switch, using the same label string.
    Watchdog.ReadTimer("SortRuneGallery Start - " + _sortGalleryType);
  }

  /// <summary>
  /// Orders runtimeData.merchandises in place by one of two shop layouts. Any other type still
  /// updates _sortMerchandiseType and runs the timer, but leaves the order unchanged.
  /// </summary>
  public static void SortMerchandise(SortType type, bool forceSort = false)
  {
    // A repeat of the same type returns early, even if the merchandise list has been replaced
    // since, unless forceSort is true.
    if(_sortMerchandiseType == type && forceSort == false)
    {
      return;
    }
    else
    {
      _sortMerchandiseType = type;
    }
    Watchdog.SetTimer("Sort Merchandise Start - " + _sortMerchandiseType);
    switch(type)
    {
      case SortType.MERCHANDISE_WEEKLY_SPECIAL_FIRST:
        {
          runtimeData.merchandises.Sort(
              delegate (Merchandise x, Merchandise y)
              {
                // Weekly specials come first (weight 2), then higher merchandiseID. Example: both
                // are specials with ids 5 and 9, so 0 + 9.CompareTo(5) = 1, which puts id 9 before
                // id 5.
                int isWeeklySpecialMerchandiseResult = 2 * y.isWeeklySpecialMerchandise.CompareTo(x.isWeeklySpecialMerchandise);
                int merchandiseID = y.merchandiseID.CompareTo(x.merchandiseID);
                return isWeeklySpecialMerchandiseResult + merchandiseID;
              });
        }
        break;

      // Four keys at weights 16, 8, 4 and 2 with no weight-1 term. Each weight is still larger
      // than the sum of all lower ones (16 > 14), so the first differing key decides.
      case SortType.MERCHANT_SOUL_SHOP_SORT:
        {
          runtimeData.merchandises.Sort(
              delegate (Merchandise x, Merchandise y)
              {
                // remaining == 0 marks an item as sold out. Because false sorts before true, items
                // still in stock come before sold-out ones.
                int isSoldOut = 16 * (x.remaining == 0).CompareTo(y.remaining == 0);
                int WeeklySpecial = 8 * y.isWeeklySpecialMerchandise.CompareTo(x.isWeeklySpecialMerchandise);
                // Within the same stock and weekly-special group, the later startTime comes first,
                // then the higher merchandiseID.
                int startTime = 4 * y.startTime.CompareTo(x.startTime);
                int merchandiseID = 2 * y.merchandiseID.CompareTo(x.merchandiseID);
                return isSoldOut + WeeklySpecial + startTime + merchandiseID;
              });
        }
        break;
    }
    Watchdog.ReadTimer("Sort Merchandise Start - " + _sortMerchandiseType);
  }

  /// <summary>
  /// Sorts mailContacts in place and returns that same list. On an early return the list comes back
  /// in whatever order it already had.
  /// </summary>
  public static List<Helper> SortMailContacts(List<Helper> mailContacts, SortType type, bool forceSort)
  {
    // Only the type is cached and not the list, so sorting a different list with the same type
    // returns it unsorted unless forceSort is true.
    if (_sortMailContactType == type && forceSort == false)
    {
      return mailContacts;
    }
    else
    {
      _sortMailContactType = type;
    }
    switch(type)
    {
      case SortType.ATTRIBUTE:
        {
          // By attribute: helperCard.attribute ascending, then monsterId, then real buddies,
          // friends and same-guild contacts first, with uid as the last tie-breaker.
          mailContacts.Sort(
              delegate (Helper x, Helper y)
              {
                var result = 32 * x.helperCard.attribute.CompareTo(y.helperCard.attribute) +
                              16 * x.helperCard.monsterId.CompareTo(y.helperCard.monsterId) +
                              8 * y.isRealBuddy.CompareTo(x.isRealBuddy) +
                              4 * y.isFriend.CompareTo(x.isFriend) +
                              2 * y.isSameGuild.CompareTo(x.isSameGuild) +
                              x.uid.CompareTo(y.uid);
                return result;
              });
        }
        break;
      // These stat and activity types, and any type without a case here, are left to SortFriends,
      // which receives the same list and type.
      case SortType.ATTACK:
      case SortType.HP:
      case SortType.RECOVER:
      case SortType.LEVEL:
      case SortType.LAST_ONLINE:
        SortFriends(mailContacts, type);
        break;
      case SortType.MAILBOX_FRIENDS_FIRST:
        {
          mailContacts.Sort(
              delegate (Helper x, Helper y)
              {
                // Real buddies first, then friends, then same-guild contacts, then attribute,
                // monsterId and uid. Example: x is a friend but not a real buddy, y is neither,
                // giving 0 + 16 * -1 = -16, and at most +15 can follow, so x comes first.
                var result = 32 * y.isRealBuddy.CompareTo(x.isRealBuddy) +
                            16 * y.isFriend.CompareTo(x.isFriend) +
                            8 * y.isSameGuild.CompareTo(x.isSameGuild) +
                            4 * x.helperCard.attribute.CompareTo(y.helperCard.attribute) +
                            2 * x.helperCard.monsterId.CompareTo(y.helperCard.monsterId) +
                            x.uid.CompareTo(y.uid);
                return result;
              });
        }
        break;
      case SortType.MAILBOX_GUILD_MEMBERS_FIRST:
        {
          mailContacts.Sort(
              delegate (Helper x, Helper y)
              {
                // Same keys as friends-first, but isSameGuild moves to the top weight so guild
                // members lead.
                var result = 32 * y.isSameGuild.CompareTo(x.isSameGuild) +
                            16 * y.isRealBuddy.CompareTo(x.isRealBuddy) +
                            8 * y.isFriend.CompareTo(x.isFriend) +
                            4 * x.helperCard.attribute.CompareTo(y.helperCard.attribute) +
                            2 * x.helperCard.monsterId.CompareTo(y.helperCard.monsterId) +
                            x.uid.CompareTo(y.uid);
                return result;
              });
        }
        break;
      default:
        SortFriends(mailContacts, type);
        break;
    }
    // This timer label is built from _sortMailContactType, which was set above.
    Watchdog.ReadTimer("Sort  Mail Contacts Start - " + _sortMailContactType);
    return mailContacts;
  }

  /// <summary>
  /// Takes the list from runtimeData.playerMissionProgress and sorts it with
  /// PlayerMissionProgressComparer before returning it. There is no caching, so every call sorts
  /// again.
  /// </summary>
  public static List<PlayerMissionProgressController.MissionProgressWithPayload> SortPlayerMissionProgress(PlayerMissionProgressController playerMissionProgressController)
  {
    List<PlayerMissionProgressController.MissionProgressWithPayload> progressList = runtimeData.playerMissionProgress.getPlayerMissionProgressList();
    progressList.Sort(new PlayerMissionProgressController.PlayerMissionProgressComparer());
    return progressList;
  }

  /// <summary>
  /// Adds handlers to the static PatchManager events. Each call adds another set of handlers, so
  /// calling it twice makes every UI action run twice per event.
  /// </summary>
  public static void AttachUIEvents()
  {
    // When a patch starts, NORMAL mode shows the progress dialog and SLIENT hides it. Any other
    // mode leaves the dialog as it is.
    PatchManager.onBegin += ()=>
    {
      if (PatchManager.mode == PatchManager.Mode.NORMAL)
      {
        UI.Dialog.Patcher.ShowProgress();
      }
      else if (PatchManager.mode == PatchManager.Mode.SLIENT)
      {
        UI.Dialog.Patcher.HideProgress();
      }
    };

    // The dialog stays visible only while the mode is NORMAL and the status is PROGRESSING. Any
    // other combination hides it.
    PatchManager.onStateChanged += (PatchManager.Mode mode, PatchManager.Status status) =>
    {
      if (mode != PatchManager.Mode.NORMAL || status != PatchManager.Status.PROGRESSING)
      {
        UI.Dialog.Patcher.HideProgress();
      }
    };

    // In NORMAL mode the dialog is shown again before each update, so progress appears even if a
    // state change hid it. In other modes each update hides it.
    PatchManager.onProgressUpdate += (int downloaded, int total, string name) =>
    {
      if (PatchManager.mode == PatchManager.Mode.NORMAL)
      {
        UI.Dialog.Patcher.ShowProgress();
        UI.Dialog.Patcher.SetProgress(downloaded, total, name);
      }
      else
      {
        UI.Dialog.Patcher.HideProgress();
      }
    };

    // Outside NORMAL mode completion does nothing. In NORMAL mode, PatcherComplete takes the place
    // of hiding when showPatchMiniGame is set.
    PatchManager.onComplete += () =>
    {
      if (PatchManager.mode == PatchManager.Mode.NORMAL)
      {
        if (PatchManager.showPatchMiniGame)
        {
          UI.Dialog.Patcher.PatcherComplete();
        }
        else
        {
          UI.Dialog.Patcher.HideProgress();
        }
      }
    };

    // Download errors reach the dialog only in NORMAL mode, with the error and request passed on
    // unchanged.
    PatchManager.onError += (BundleManager.BundleDownloader.Error error, URLRequest request) =>
    {
      if (PatchManager.mode == PatchManager.Mode.NORMAL)
      {
        UI.Dialog.Patcher.ShowError(error, request);
      }
    };

    // Shown in every mode. onConfirm is passed straight to the dialog, so PatchManager's follow-up
    // runs only through the dialog.
    PatchManager.onInsufficientDiskSpace += (Action onConfirm) =>
    {
      UI.Dialog.Patcher.ShowDiskFull(onConfirm);
    };
  }

  /// <summary>
  /// True when a user is loaded in memory or a nonzero GAME_LOCAL_USER value has been saved.
  /// </summary>
  public static bool localUserExists
  {
    get
    {
      // The || stops at a loaded user, so the saved value is read only when runtimeData.user is
      // null. A missing key returns the default 0, which counts as no local user.
      return runtimeData.user != null || IMPlayerPrefManager.GetInt("GAME_LOCAL_USER", 0) != 0;
    }
  }
}
