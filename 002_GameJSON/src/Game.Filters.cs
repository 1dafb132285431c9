/*
 * Filters the game's lists of helpers, cards, ingredients, story entries, runes and titles by the
 * bit-flag choices that the filter classes return, and holds the constructor's event wiring and
 * the static network and chat handlers. Each public GetFiltered method reads the current flags and
 * hands them to the _GetFilteredResults overload that matches the list's element type. That
 * overload asks the _GetFilter helpers to turn the flags into lists of allowed values, one list
 * per category, and applies each non-empty list in turn. Values inside one category are
 * alternatives, and all categories must match together. The network handlers show and hide the
 * shared dialogs according to the flags on the URLRequest.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

using GameJSON;
using Enum = System.Enum;

public partial class Game : TOSProfiler.IProfilingDelegate
{
	#region "Static Elements"
	/// <summary>
	/// Runs InitEvents, so every Game built this way has its events wired before any caller can use
	/// it.
	/// </summary>
	public Game()
	{
		InitEvents();
	}
	#endregion

	#region "Events"
	
	public event Action onListenerInitialized;
	public event Action onUserInfoUpdated;

	public event Action onIAPItemPurchased;
	public event Action<int> onIAPItemPurchaseFailed;
	public event Action onIAPItemPurchaseCanceled;

	/// <summary>
	/// Sets onUserInfoUpdated by assignment rather than with +=, so any handler attached to it
	/// earlier is replaced by the logging one. The Attach calls then run in the order shown.
	/// </summary>
	void InitEvents ()
	{
		onUserInfoUpdated = () => {
			Watchdog.Log("Game.onUserInfoUpdated");
		};

		AttachIAPEvents();
		AttachUIEvents();
		AttachChatEvents();
		AttachNotificationEvents();

        // Only when something is already subscribed does this fire onListenerInitialized once. It
        // then replaces every subscriber with a logging handler, so a second call to InitEvents
        // would not run the earlier subscribers again.
        if(onListenerInitialized != null)
        {
            onListenerInitialized();
            onListenerInitialized = () => {
    			Watchdog.Log("Game.onListenerInitialized");
            };
        }
	}
	#endregion

	#region "Network Handlers"
	/// <summary>
	/// The optional code is passed to the loading dialog, so callers can tag what they are waiting
	/// for.
	/// </summary>
	public static void NetworkWaiting (string code = null)
	{
		Watchdog.Log("** Network Waiting **");
		PresetDialog.Create.
		Network_Loading (code).Show ();
	}


	/// <summary>
	/// Returns at once while runtimeData.enterGameplayLoadingFlag is set, leaving any dialog on
	/// screen during gameplay loading.
	/// </summary>
	public static void NetworkCompleted (URLRequest request = null)
	{
		Watchdog.Log("** Network Completed **");

		if (Game.runtimeData.enterGameplayLoadingFlag)
			return;

		// A null request counts as not Slient, so calling NetworkCompleted() with no argument
		// still hides the popup. The popup is hidden only when one exists and its title is not
		// null.
		if (
			request == null ||
			!request.Slient
		)
		{
			if (
				PopUpDialog.instance != null &&
				PopUpDialog.instance.title != null
			)
				PopUpDialog.instance.Hide ();
		}
	}


	/// <summary>
	/// request must not be null, because AllowRetry is read on it before anything else. When
	/// AllowRetry is false, this method only logs.
	/// </summary>
	public static void NetworkFailed (URLRequest request, string code = null)
	{
		Watchdog.Log("** Network Failed **");

		if (request.AllowRetry)
		{
			if (request.RetryShowLoading)
				NetworkWaiting ();

			// 2000 * 5 gives 10000, which Timer.Create receives as the delay before the failure
			// dialog appears.
			float delay = 2000 * 5;

			Timer.Create (delay, () => {
				PresetDialog.Create.
				Network_Failed (() => {
					// Both branches resend the same request. RetryShowTips only decides whether
					// the hints dialog is shown before the resend.
					if (request.RetryShowTips)
					{
						Game.ShowHints ();
						request.Send ();
					}
					else
						request.Send ();
				}, code).Show ();
			}).Run ();
		}
	}


	public static void NetworkNotavailable (URLRequest request)
	{
		Watchdog.Log("** Network Not Available **");

		// The dialog's button checks reachability again. If the device is still NotReachable, this
		// method calls itself and shows the dialog anew, so the user stays in this loop until a
		// connection exists. Otherwise the request is sent again.
		PresetDialog.Create.
		Network_Unavailable (() => {
			if (Application.internetReachability == NetworkReachability.NotReachable)
				Game.NetworkNotavailable (request);
			else
				request.Send ();
		}).Show ();
	}


	public static void ShowHints ()
	{
		PresetDialog.Create.
		Game_Hints().Show ();
	}

	/// <summary>
	/// Runs onButtonPressed straight away when there is no popup, or when the popup is not a tips
	/// popup, which is hidden first. For a tips popup, the callback is handed to
	/// DialogBuilder.ReplaceLoadingImage instead.
	/// </summary>
	public static void SetHintsButton (Action onButtonPressed)
	{
		Watchdog.Log("SetHintsButton");

		if (PopUpDialog.instance == null)
		{
            onButtonPressed();
			return;
		}
		if (PopUpDialog.instance.isTips == false)
        {
			PopUpDialog.instance.Hide();
			onButtonPressed();
		}
        else
        {
            DialogBuilder.ReplaceLoadingImage(Locale.t("LABEL_151"), onButtonPressed);

        	// When the replacement left no replacedButton, nothing would call onButtonPressed, so
        	// the popup is hidden and the callback runs here.
        	if (PopUpDialog.instance.replacedButton == null)
			{
				PopUpDialog.instance.Hide();
            	onButtonPressed();
			}
        }

	}

	#endregion

	#region "User"
	/// <summary>
	/// Goes through Game.instance, so that instance must exist before this is called.
	/// </summary>
	public static void UserInfoUpdated ()
	{
		if(Game.instance.onUserInfoUpdated != null)
			Game.instance.onUserInfoUpdated ();
	}
	#endregion


	#region "Chat"
	/// <summary>
	/// Static, yet InitEvents calls it from each constructor. ChatManager.ResetEvents runs before
	/// any handler is added.
	/// </summary>
	static void AttachChatEvents ()
	{
		ChatManager.ResetEvents ();
		ChatManager.onConnected += ChatConnected;
		ChatManager.onChatNotAvailable += ChatNotAvailable;
		ChatManager.onDisconnected += ChatDisconnected;
		ChatManager.onMessage += ChatMessageArrived;

		ChatManager.onMessage += ChatUIController.AddMessage;
		// PushChat.Show is added on each connect after removing any earlier copy, so it stays
		// subscribed only once across reconnects.
		ChatManager.onConnected += () => {
			ChatManager.onMessage -= PushChat.Show;
			ChatManager.onMessage += PushChat.Show;
		};
	}

	static void ChatConnected ()
	{
		Watchdog.LogWarning("Chat Connected");
	}

	static void ChatDisconnected ()
	{
		Watchdog.Log("Chat disconnected");
	}

	/// <summary>
	/// Logs, then reuses the disconnect handler, so both cases end the same way.
	/// </summary>
	static void ChatNotAvailable ()
	{
		Watchdog.Log("Chat not available");
		ChatDisconnected ();
	}

	static void ChatMessageArrived (ChatManager.IncomingMessage message)
	{
		
	}
	#endregion

	#region "Sorting"
	/// <summary>
	/// Like the other public filters, this one hands the list and the flags from
	/// InventoryFilter.GetFilters() to _GetFilteredResults. The list's element type chooses the
	/// overload, and none of the overload bodies use T.
	/// </summary>
	public static List <Helper> GetFilteredHelper (List <Helper> helpers)
	{
		return _GetFilteredResults <Helper>(helpers, InventoryFilter.GetFilters());
	}

	public static List <Helper> GetFilteredFriend (List <Helper> friends)
	{
		return _GetFilteredResults <Helper>(friends, InventoryFilter.GetFilters());
	}
	public static List <Helper> GetFilteredGuildMember ()
	{
		return _GetFilteredResults <Helper>(runtimeData.sortedGuildMemebers, InventoryFilter.GetFilters());
	}
	public static List <Card> GetFilteredInventory ()
	{
		return _GetFilteredResults <Card>(runtimeData.sortedInventory, InventoryFilter.GetFilters());
	}
	public static List <Ingredient> GetFilteredIngredientInventory ()
	{
		return _GetFilteredResults <Ingredient>(runtimeData.sortedIngredientInventory, InventoryFilter.GetFilters());
	}

	public static List <Card> GetFilteredTokenExchange ()
	{
		return _GetFilteredResults <Card>(runtimeData.sortedTokenSelectGallery, InventoryFilter.GetFilters());
	}

	public static List <Card> GetFilteredGallery ()
	{
		return _GetFilteredResults <Card>(runtimeData.sortedGallery, InventoryFilter.GetFilters());
	}
	public static List <Card> GetFilteredLineCards ()
	{
		return _GetFilteredResults <Card>(runtimeData.sortedLineCards, InventoryFilter.GetFilters());
	}
	/// <summary>
	/// Story entries are filtered with the same inventory flags as cards. The overload at 246 is
	/// chosen because of the List&lt;MonsterStoryInfo&gt; parameter.
	/// </summary>
	public static List<StoryTimeLine.MonsterStoryInfo> GetFilteredGallery(List<StoryTimeLine.MonsterStoryInfo> storyInfoList)
	{
		return _GetFilteredResults<Card>(storyInfoList, InventoryFilter.GetFilters());
	}
	/// <summary>
	/// With no flags, the input list itself is returned. Otherwise each stage builds a new list.
	/// Example: Water|Fire|Dragon keeps entries whose element is WATER or FIRE and whose type is
	/// DRAGON.
	/// </summary>
	static List <StoryTimeLine.MonsterStoryInfo> _GetFilteredResults <T>(List <StoryTimeLine.MonsterStoryInfo> input, InventoryFilter.FilterType filterType)
	{
		if (filterType == InventoryFilter.FilterType.None)
			return input;

		var filtersElement = _GetFilterElements(filterType);
		var filterRaces = _GetFilterRaces(filterType);
		var filterStars = _GetFilterStars(filterType);

		var filterVer = _GetFilterVer(filterType);

		var result = input;

		if(filtersElement.Count > 0)
		{
			// For every check, a temporary Card is built from monsterId and the refineLevel of the
			// first monsterRefineData entry, in order to read its element, type and star. An entry
			// with an empty monsterRefineData makes First() throw InvalidOperationException.
			result = result.Where(
				item => filtersElement.Contains(new Card(item.monsterId, 1, 1, 0, item.monsterRefineData.First().refineLevel).element)
			).ToList();
		}

		if(filterRaces.Count > 0)
		{
			result = result.Where(
				item => filterRaces.Contains(new Card(item.monsterId, 1, 1, 0, item.monsterRefineData.First().refineLevel).type)
			).ToList();
		}

		if(filterStars.Count > 0)
		{
			result = result.Where(
				item => filterStars.Contains(new Card(item.monsterId, 1, 1, 0, item.monsterRefineData.First().refineLevel).star)
			).ToList();
		}

		// _GetFilterVer returns string.Empty when NEW_VER is not set, so this stage runs only for
		// that flag.
		if(filterVer != string.Empty)
		{
            // Removals go to a copy, because removing from result while the foreach walks it would
            // throw InvalidOperationException.
            var newResult = result.ToList();

            foreach (var item in result)
            {
                Monster monster = new Monster(item.monsterId);

                if (null != monster)
                {
                    if(monster.versionRelease != null)
                    {
                        if(monster.versionRelease.Contains(filterVer) == false)
                        {
                            newResult.Remove(item);
                        }
                    }
                    else
                    {
                        // An entry whose versionRelease is null is dropped, so a version filter
                        // keeps only entries that have a release version.
                        newResult.Remove(item);
                    }
                }
            }

            result = newResult;
		}

		return result;
	}
	/// <summary>
	/// Works like the card overload but reads every value through item.helperCard. It also has the
	/// extra max, version and arena-bonus stages.
	/// </summary>
	static List <Helper> _GetFilteredResults <T>(List <Helper> input, InventoryFilter.FilterType filterType) where T : BaseUser
	{
		if (filterType == InventoryFilter.FilterType.None)
			return input;

		var filtersElement = _GetFilterElements(filterType);
		var filterRaces = _GetFilterRaces(filterType);
		var filterStars = _GetFilterStars(filterType);
		var filterMax = _GetFilterMax(filterType);

		var filterVer = _GetFilterVer(filterType);

		var filterArenaBonus = _GetFilterArenaBonus(filterType);

		var result = input;

		if(filtersElement.Count > 0)
		{
			result = result.Where(
				item => filtersElement.Contains(item.helperCard.element)
			).ToList();
		}

		if(filterRaces.Count > 0)
		{
			result = result.Where(
				item => filterRaces.Contains(item.helperCard.type)
			).ToList();
		}

		if(filterStars.Count > 0)
		{
			result = result.Where(
				item => filterStars.Contains(item.helperCard.star)
			).ToList();
		}

		if (filterMax.Count > 0)
		{
			result = result.Where(
				item => filterMax.Contains(item.helperCard.max)
			).ToList();
		}

		if(filterVer != string.Empty)
		{
            var newResult = result.ToList();

            foreach (var item in result)
            {
                // Null items, and items with a null helperCard, are skipped here, so this stage
                // keeps them.
                if (null != item && null != item.helperCard)
                {
                    if (item.helperCard.versionRelease != null)
                    {
                        if (item.helperCard.versionRelease.Contains(filterVer) == false)
                        {
                            newResult.Remove(item);
                        }
                    }
                    else
                    {
                        newResult.Remove(item);
                    }
                }
            }

            result = newResult;
		}

		// The arena stage depends on the flag and not on whether the list is empty. With
		// Arena_Bonus set and no buffed monsters, filterArenaBonus is empty and every helper is
		// removed.
		if (Game.ContainsFlag(filterType, InventoryFilter.FilterType.Arena_Bonus))
		{
			result = result.Where(
				item => filterArenaBonus.Contains(item.helperCard.monsterId)
			).ToList();
		}

		return result;
	}

	/// <summary>
	/// Ingredients have only one category, so only the Ingredient flags affect this overload.
	/// </summary>
	static List <Ingredient> _GetFilteredResults <T>(List <Ingredient> input, InventoryFilter.FilterType filterType) where T : Ingredient
	{
		if (filterType == InventoryFilter.FilterType.None)
			return input;

		var filterIngredients = _GetFilterIngredients(filterType);

		var result = input;

		if(filterIngredients.Count > 0)
		{
			result = result.Where(
				item => filterIngredients.Contains(item.IngredientType)
			).ToList();
		}

		return result;
	}

	/// <summary>
	/// Filters cards directly by their element, type, star, max, versionRelease and monsterId. Each
	/// stage narrows the result of the stage before it.
	/// </summary>
	static List <Card> _GetFilteredResults <T>(List <Card> input, InventoryFilter.FilterType filterType) where T : Monster
	{
		if (filterType == InventoryFilter.FilterType.None)
			return input;

		var filtersElement = _GetFilterElements(filterType);
		var filterRaces = _GetFilterRaces(filterType);
		var filterStars = _GetFilterStars(filterType);
		var filterMax = _GetFilterMax(filterType);

		var filterVer = _GetFilterVer(filterType);

		var result = input;

		var filterArenaBonus = _GetFilterArenaBonus(filterType);

		if(filtersElement.Count > 0)
		{
			result = result.Where(
				item => filtersElement.Contains(item.element)
			).ToList();
		}

		if(filterRaces.Count > 0)
		{
			result = result.Where(
				item => filterRaces.Contains(item.type)
			).ToList();
		}

		if(filterStars.Count > 0)
		{
			result = result.Where(
				item => filterStars.Contains(item.star)
			).ToList();
		}

		if (filterMax.Count > 0)
		{
			result = result.Where(
				item => filterMax.Contains(item.max)
			).ToList();
		}

		if(filterVer != string.Empty)
		{
            var newResult = result.ToList();

            foreach (var item in result)
            {
                if (null != item)
                {
                    if (item.versionRelease != null)
                    {
                        if (item.versionRelease.Contains(filterVer) == false)
                        {
                            newResult.Remove(item);
                        }
                    }
                    else
                    {
                        newResult.Remove(item);
                    }
                }
            }

            result = newResult;
		}

		if (ContainsFlag(filterType, InventoryFilter.FilterType.Arena_Bonus))
		{
			result = result.Where(
				item => filterArenaBonus.Contains(item.monsterId)
			).ToList();
		}

		return result;
	}



	/// <summary>
	/// Public wrapper so that other code can test InventoryFilter flags the same way the filters
	/// do.
	/// </summary>
	public static bool ContainsFlag (InventoryFilter.FilterType source, InventoryFilter.FilterType keyword)
	{
		return _ContainsFlag(source, keyword);
	}

	static bool _ContainsFlag (InventoryFilter.FilterType source, InventoryFilter.FilterType keyword)
	{
		// True only when every bit of keyword is set in source. For example, source Water|Fire
		// with keyword Fire gives true, while a keyword of Water|Dark gives false. A keyword with
		// no bits is always contained.
		return (source & keyword) == keyword;
    }

	static bool _ContainsFlag_Title(TitleFilter.FilterType source, TitleFilter.FilterType keyword)
	{
		return (source & keyword) == keyword;
	}

	/// <summary>
	/// Maps element flags to Element.ID values, and the names differ: Earth becomes GRASS and Holy
	/// becomes LIGHT. An empty list means no element restriction.
	/// </summary>
	static List <Element.ID> _GetFilterElements (InventoryFilter.FilterType filterType)
	{
		var res = new List<Element.ID>();

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Water))
			res.Add(Element.ID.WATER);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Fire))
			res.Add(Element.ID.FIRE);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Earth))
			res.Add(Element.ID.GRASS);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Holy))
			res.Add(Element.ID.LIGHT);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Dark))
			res.Add(Element.ID.DARK);

		return res;
	}
	/// <summary>
	/// The Beast flag maps to RacialType.MONSTER. Each other flag maps to the racial type of the
	/// same or a similar name, and any mix of flags may be set.
	/// </summary>
	static List <Monster.RacialType> _GetFilterRaces (InventoryFilter.FilterType filterType)
	{
		var res = new List<Monster.RacialType>();

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.God))
			res.Add(Monster.RacialType.GOD);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Devil))
			res.Add(Monster.RacialType.DEVIL);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Human))
			res.Add(Monster.RacialType.HUMAN);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Beast))
			res.Add(Monster.RacialType.MONSTER);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Dragon))
			res.Add(Monster.RacialType.DRAGON);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Fariy))
			res.Add(Monster.RacialType.FAIRY);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Upgrade))
			res.Add(Monster.RacialType.UPGRADE);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Evolve))
			res.Add(Monster.RacialType.EVOLVE);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Bonus))
			res.Add(Monster.RacialType.BONUS);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.MECH))
			res.Add(Monster.RacialType.MECH);

		return res;
	}
	/// <summary>
	/// Each star flag covers two star values. Star_3_4 together with Star_7_8 gives [3, 4, 7, 8].
	/// </summary>
	static List <int> _GetFilterStars (InventoryFilter.FilterType filterType)
	{
		var res = new List<int>();

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Star_1_2))
		{
			res.Add(1);
			res.Add(2);
		}

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Star_3_4))
		{
			res.Add(3);
			res.Add(4);
		}

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Star_5_6))
		{
			res.Add(5);
			res.Add(6);
		}

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Star_7_8))
		{
			res.Add(7);
			res.Add(8);
		}

		return res;
	}
	static List <Monster.IngredientType> _GetFilterIngredients (InventoryFilter.FilterType filterType)
	{
		var res = new List<Monster.IngredientType>();

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Ingredient_Upgrade))
			res.Add(Monster.IngredientType.UPGRADE);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Ingredient_Evolve))
			res.Add(Monster.IngredientType.EVOLVE);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Ingredient_SupremeEvolve))
			res.Add(Monster.IngredientType.SUPREMEEVOLVE);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Ingredient_Skill))
			res.Add(Monster.IngredientType.SKILL);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Ingredient_Special))
			res.Add(Monster.IngredientType.SPECIAL);

		if(_ContainsFlag(filterType, InventoryFilter.FilterType.Ingredient_Music))
			res.Add(Monster.IngredientType.MUSIC);

		return res;
	}

	/// <summary>
	/// DUAL_MAX also allows ALL, so it keeps cards that are at DUAL or ALL max. When both flags are
	/// set, ALL appears twice, which does not change the Contains checks.
	/// </summary>
	static List <Card.Max> _GetFilterMax (InventoryFilter.FilterType filterType)
	{
		var res = new List<Card.Max>();

		if (_ContainsFlag(filterType, InventoryFilter.FilterType.ALL_MAX))
		{
			res.Add(Card.Max.ALL);
		}

		if (_ContainsFlag(filterType, InventoryFilter.FilterType.DUAL_MAX))
		{
			res.Add(Card.Max.DUAL);
			res.Add(Card.Max.ALL);
		}

		return res;
	}

	/// <summary>
	/// Shortens VERSION to one digit after the first dot. For example, "12.3.1" has its dot at
	/// index 2, so Substring(0, 4) gives "12.3". A version with no dot is used whole.
	/// </summary>
	static string _GetFilterVer(InventoryFilter.FilterType filterType)
	{
		string res = string.Empty;

		if (_ContainsFlag(filterType, InventoryFilter.FilterType.NEW_VER))
        {
            res = VersionConfig.VERSION.ToString();
            res = (res.IndexOf(".") != -1) ? res.Substring(0, res.IndexOf(".") + 2) : res;
        }

		return res;
	}

	/// <summary>
	/// Gathers the buffed monster IDs that apply to the current view. The two defense-teammate
	/// select views take entries of type 2, and every other view takes entries of type 1. The list
	/// stays empty when the flag is not set or when there are no buffed monsters.
	/// </summary>
	static List<int> _GetFilterArenaBonus(InventoryFilter.FilterType filterType)
	{
		List<int> res = new List<int>();

		if (_ContainsFlag(filterType, InventoryFilter.FilterType.Arena_Bonus))
		{
			if(ArenaManager.GetInstance().buffedMonster != null && ArenaManager.GetInstance().buffedMonster.Count > 0)
            {
                foreach (ArenaBuffedMonster type in ArenaManager.GetInstance().buffedMonster)
                {
                    foreach (int monsterID in type.monsters)
                    {
                        if(ViewController.currentViewIndex == ViewIndex.ARENA_SELECT_MULTI_DEFENSE_TEAMMATE 
                        || ViewController.currentViewIndex == ViewIndex.ARENA_SELECT_SINGLE_DEFENSE_TEAMMATE)
                        {
                            if(type.type == 2)
                            {
                                res.Add(monsterID);
                            }
                        }
                        else
                        {
                            if (type.type == 1)
                            {
                                Debug.Log("Attack " + type.type);
                                res.Add(monsterID);
                            }
                        }
                    }
                }
            }
		}

		return res;
	}

	#endregion

	#region "Rune"
	public static List <RuneEssence> GetFilteredRuneEssenceInventory ()
	{
		return _GetFilteredResults <RuneEssence>(runtimeData.sortedRuneEssenceInventory, RuneInventoryFilter.GetFilters());
	}

	/// <summary>
	/// NONE, and Skill_On_Off on its own, return the input unchanged. Any other value keeps
	/// essences whose skill's feverSkillType shares at least one bit with the flags. For example,
	/// flags 0b0101 with a type of 0b0100 give 4, so the essence is kept.
	/// </summary>
	static List <RuneEssence> _GetFilteredResults <T>(List <RuneEssence>  input, RuneInventoryFilter.FilterType filterType) where T : RuneEssenceGenus
	{
		if (filterType == RuneInventoryFilter.FilterType.NONE || filterType == RuneInventoryFilter.FilterType.Skill_On_Off )
			return input;

		return input.Where(
			item => (((int)filterType & (int)item.skill.feverSkillType) > 0)
		).ToList();
	}

	public static List <RuneEssence> GetFilteredRunesEssenceGallery ()
	{
		return _GetFilteredResults <RuneEssence> (runtimeData.sortedRuneEssenceGallery, RuneInventoryFilter.GetFilters());
	}

	public static List <Rune> GetFilteredRuneInventory ()
	{
		return _GetFilteredResults <Rune>(runtimeData.sortedRuneInventory, RuneInventoryFilter.GetFilters());
	}

	/// <summary>
	/// Uses the same bit test as the essence overload, but on each rune's feverTotalSkillType, so a
	/// rune matches when any of its combined skill bits is selected.
	/// </summary>
	static List <Rune> _GetFilteredResults <T>(List <Rune> input, RuneInventoryFilter.FilterType filterType) where T : Fever
	{
		if (filterType == RuneInventoryFilter.FilterType.NONE || filterType == RuneInventoryFilter.FilterType.Skill_On_Off)
			return input;

		return input.Where(
			item => (((int)filterType & (int)item.feverTotalSkillType) > 0)
		).ToList();
	}

	public static List <Rune> GetFilteredRunesGallery ()
	{
		return _GetFilteredResults <Rune>(runtimeData.sortedRuneGallery, RuneInventoryFilter.GetFilters());
	}

	#endregion

	#region "Mail"

	/// <summary>
	/// Mail contacts are filtered with the same inventory flags and the same Helper overload as
	/// friends.
	/// </summary>
	public static List <Helper> GetFilteredMailContacts (List <Helper> friends)
	{
		return _GetFilteredResults <Helper>(friends, InventoryFilter.GetFilters());
	}

	#endregion

	#region "Title"
	public static List<TitleData> GetFilteredTitles(List<TitleData> titleDataList)
	{
		return _GetFilteredTitles(titleDataList, TitleFilter.GetFilters());
	}

	/// <summary>
	/// Returns the input list itself when no title flag is set. Otherwise it narrows the list by
	/// tier level and then by completion. Either stage is skipped when its list is empty.
	/// </summary>
	static List<TitleData> _GetFilteredTitles(List<TitleData> input, TitleFilter.FilterType filterType)
	{
		if (filterType == TitleFilter.FilterType.NONE)
			return input;

		var filterSubName = _GetFilterSubNameLevel(filterType);
		var filterCompletion = _GetFilterCompletion(filterType);

		var result = input;

		if (filterSubName.Count > 0)
		{
			result = result.Where(
				item => filterSubName.Contains(item.subNameLevel)
			).ToList();
		}

		if (filterCompletion.Count > 0)
		{
			result = result.Where(
				item => filterCompletion.Contains(item.isCompleted)
			).ToList();
		}

		return result;
	}

	/// <summary>
	/// Tier flags map to subNameLevel values: Copper to 0, Silver to 1, Gold to 2.
	/// </summary>
	static List<int> _GetFilterSubNameLevel(TitleFilter.FilterType filterType)
	{
		var res = new List<int>();

		if (_ContainsFlag_Title(filterType, TitleFilter.FilterType.Copper))
			res.Add(0);

		if (_ContainsFlag_Title(filterType, TitleFilter.FilterType.Silver))
			res.Add(1);

		if (_ContainsFlag_Title(filterType, TitleFilter.FilterType.Gold))
			res.Add(2);

		return res;
	}

	/// <summary>
	/// With both No and Yes set, both false and true are allowed, so completion no longer removes
	/// any title.
	/// </summary>
	static List<bool> _GetFilterCompletion(TitleFilter.FilterType filterType)
	{
		var res = new List<bool>();

		if (_ContainsFlag_Title(filterType, TitleFilter.FilterType.No))
			res.Add(false);

		if (_ContainsFlag_Title(filterType, TitleFilter.FilterType.Yes))
			res.Add(true);

		return res;
	}
	#endregion
}
