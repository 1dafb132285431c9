using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// RuntimeData members the views, the battle and the request handlers read but no piece declares:
/// most are properties over the backing fields Game.RuntimeData.Fields/Game.RuntimeData.GameData already hold; the rest are the
/// run's flags and counters, the local parameter cache, the new-card list and the values derived
/// from the current floor, team and inventory.
/// </summary>
public partial class Game
{
	public partial class RuntimeData
	{
		#region Team and wave

		/// <summary>
		/// The team page the team views show.
		/// </summary>
		public int uiTeamIndex
		{
			get { return _uiTeamIndex; }
			set { _uiTeamIndex = value; }
		}

		/// <summary>
		/// uiTeamIndex kept aside while another selection view changes it.
		/// </summary>
		public int storedUiTeamIndex;

		/// <summary>
		/// The wave being played on the current floor; null before a floor is entered or past its
		/// last wave.
		/// </summary>
		public Wave currentWave
		{
			get
			{
				if (currentFloor == null || currentFloor.waves == null) return null;
				int index = currentWaveIndex;
				if (index < 0 || index >= currentFloor.waves.Count) return null;
				return currentFloor.waves[index];
			}
		}

		/// <summary>
		/// The team going into the floor: the override team when one is set with cards, else the
		/// user's picked team.
		/// </summary>
		public Team currentTeam
		{
			get
			{
				if (overrideTeam != null && overrideTeam.cards != null && overrideTeam.haveCards) return overrideTeam;
				return user == null ? null : user.currentTeam;
			}
		}

		/// <summary>
		/// The current team as sent with the floor requests ("aa"): the team string
		/// ObjectParser.ParseTeam reads.
		/// </summary>
		public string currentTeamData
		{
			get { return Game.TeamToString(currentTeam); }
		}

		/// <summary>
		/// The team skills the current team's cards (and the selected helper's card) bring.
		/// </summary>
		public List<TeamSkill> currentTeamSkills
		{
			get
			{
				Team team = currentTeam;
				if (team == null) return new List<TeamSkill>();
				Card helperCard = currentSelectedHelper == null ? null : currentSelectedHelper.helperCard;
				return Team.GetAvailableTeamSkills(team, helperCard, currentStage);
			}
		}

		/// <summary>
		/// The team skills the given cards bring (the first card leads, the rest follow).
		/// </summary>
		public List<TeamSkill> GetTeamSkills(Card[] cards)
		{
			Team team = new Team(0);
			if (cards != null)
			{
				for (int i = 0; i < cards.Length; i++)
				{
					team.cards[i] = cards[i];
				}
			}
			return Team.GetAvailableTeamSkills(team, null, currentStage);
		}

		#endregion

		#region Gameplay statistics

		public int maxCombo
		{
			get { return _maxCombo; }
			set { _maxCombo = value; }
		}

		public float maxAttack
		{
			get { return _maxAttack; }
			set { _maxAttack = value; }
		}

		/// <summary>
		/// Clears the figures of the last run before a floor starts.
		/// </summary>
		public void ResetGamePlayStatistics()
		{
			_maxCombo = 0;
			_maxAttack = 0f;
			_maxLevel = 0;
			_appearedMonsterCount = 0;
			_maxCoin = 0;
			_maxInfinitveLoopWave = 0;
			_totalDamage = 0;
			_minHP = 0;
			_maxHP = 0;
			dieTime = 0;
			monsterAttackTime = 0;
			maxDamageTaken = 0;
			minDamageTaken = 0;
			totalDamageTaken = 0;
			averageCombo = 0f;
			totalDamageToEnemy = 0f;
			totalDamageCountToEnemy = 0;
			minDamageToEnemy = 0f;
			maxDamageToEnemy = 0f;
			feverUsedTime = 0;
			SkillUsedTime = string.Empty;
			mergeMonsterIndex = string.Empty;
		}

		public DataBeforeGamePlay dataBeforeGamePlay
		{
			get { return _dataBeforeGamePlay; }
			set { _dataBeforeGamePlay = value; }
		}

		#endregion

		#region Cards, runes, inventory

		public Card monsterUpgradeTarget
		{
			get { return _monsterUpgradeTarget; }
			set { _monsterUpgradeTarget = value; }
		}

		/// <summary>
		/// Whether a card was gained that the player has not looked at yet.
		/// </summary>
		public bool isNewCard
		{
			get { return _isNewCard; }
			set { _isNewCard = value; }
		}

		public void AddNewCardList(int id)
		{
			if (!_newCardsList.Contains(id)) _newCardsList.Add(id);
		}

		public void RemoveNewCardList(int id)
		{
			_newCardsList.Remove(id);
		}

		public bool HaveNewCardList(int id)
		{
			return _newCardsList.Contains(id);
		}

		/// <summary>
		/// The runes (or essences) picked as furnace materials, by id.
		/// </summary>
		public List<int> idForRuneFurnaceMaterials
		{
			get { return _idForRuneFurnaceMaterials; }
			set { _idForRuneFurnaceMaterials = value ?? new List<int>(); }
		}

		public int numberOfRuneFurnaceMaterials
		{
			get { return _idForRuneFurnaceMaterials.Count; }
		}

		/// <summary>
		/// All ingredients the user holds, counted together.
		/// </summary>
		public int TotalIngredientQuantity
		{
			get
			{
				if (user == null || user.ingredientsInventory == null || user.ingredientsInventory.ingredients == null) return 0;
				return user.ingredientsInventory.ingredients.Values.Sum(i => i.Quantity);
			}
		}

		/// <summary>
		/// Every fever as a rune, for the rune gallery.
		/// </summary>
		public List<Rune> galleryFevers
		{
			get
			{
				if (database.fevers == null) return new List<Rune>();
				return database.fevers.Keys.OrderBy(id => id).Select(id => new Rune(id)).ToList();
			}
		}

		/// <summary>
		/// Card icon objects the grid views reuse instead of creating new ones.
		/// </summary>
		public List<GameObject> inventoryCardsPool = new List<GameObject>();

		/// <summary>
		/// count icons from the pool (the pool grows to hold them).
		/// </summary>
		public IEnumerable<GameObject> GetinventoryCardsPool(int count)
		{
			while (inventoryCardsPool.Count < count)
			{
				inventoryCardsPool.Add(new GameObject("CardIcon"));
			}
			return inventoryCardsPool.Take(count);
		}

		#endregion

		#region Local parameter cache

		public bool IsLocalParameterCacheExist(string key)
		{
			return _localParameterCache.ContainsKey(key);
		}

		public object GetLocalParameterCache(string key)
		{
			object value;
			_localParameterCache.TryGetValue(key, out value);
			return value;
		}

		public void SetLocalParameterCache(string key, object value)
		{
			_localParameterCache[key] = value;
		}

		#endregion

		#region Guild

		public bool isGuildWarStarted
		{
			get { return _isGuildWarStarted; }
			set { _isGuildWarStarted = value; }
		}

		public bool isGuildWarMissionEnable
		{
			get { return _isGuildWarMissionEnable; }
			set { _isGuildWarMissionEnable = value; }
		}

		public bool isNewGuildMissionAvailable;

		#endregion

		#region World map and stories

		public int worldMap_currentMapIndex
		{
			get { return _worldMap_currentMapIndex; }
			set { _worldMap_currentMapIndex = value; }
		}

		public bool worldMap_Dragged
		{
			get { return _mapDragged; }
			set { _mapDragged = value; }
		}

		/// <summary>
		/// How many of the world map's clouds have cleared; kept on the device, since each cloud
		/// clears once.
		/// </summary>
		public int cloudDisappearedCount
		{
			get { return IMPlayerPrefManager.GetInt("WORLDMAP_CLOUD_DISAPPEARED_COUNT", 0); }
			set { IMPlayerPrefManager.SetInt("WORLDMAP_CLOUD_DISAPPEARED_COUNT", value); }
		}

		/// <summary>
		/// How far the eighth seal zone's opening has been shown; kept on the device.
		/// </summary>
		public int seal8ZoneOpenedCount
		{
			get { return IMPlayerPrefManager.GetInt("WORLDMAP_SEAL8_ZONE_OPENED_COUNT", 0); }
			set { IMPlayerPrefManager.SetInt("WORLDMAP_SEAL8_ZONE_OPENED_COUNT", value); }
		}

		public bool shouldShowBduckInWorldMap;
		public bool shouldShowFerryInWorldMap;
		public bool enableGameGuide = true;

		public bool isSeenNewItemFlow01;
		public bool isSeenNewItemFlow02;
		public bool isSeenNewItemFlow03;

		public bool showStorySpeech;
		public int lastEnterStoryID = -1;

		/// <summary>
		/// The stories the data download holds, in id order.
		/// </summary>
		public List<Story> availableStory
		{
			get
			{
				if (database.stories == null) return new List<Story>();
				return database.stories.OrderBy(p => p.Key).Select(p => p.Value).ToList();
			}
		}

		/// <summary>
		/// Challenge floors the player has seen appear (Game.AddAppearedChallengeFloor).
		/// </summary>
		public List<int> appearedChallengeFloorIds = new List<int>();

		/// <summary>
		/// The multiplay ranking floors open now (server time).
		/// </summary>
		public List<int> GetMultiplayRankFloor()
		{
			int now = Watchdog.GetTimeStamp() + serverTimeOffset;
			return multiplayRankFloorList
				.Where(f => (f.startTime == 0 || f.startTime <= now) && (f.endTime == 0 || now < f.endTime))
				.Select(f => f.floorId)
				.ToList();
		}

		#endregion

		#region Shop and events

		public bool shouldShowMerchant
		{
			get { return merchandises != null && merchandises.Count > 0; }
		}

		public bool shouldShowStagePurchase
		{
			get { return purchaseStages != null && purchaseStages.Count > 0; }
		}

		public bool inviteOldUserAvailable;

		public string luckyDrawMessage
		{
			get { return _luckyDrawMessage ?? string.Empty; }
			set { _luckyDrawMessage = value; }
		}

		/// <summary>
		/// The stage purchases the user has made, by stage.
		/// </summary>
		public List<GameJSON.PurchasedStageData> purchasedStageData = new List<GameJSON.PurchasedStageData>();

		public GameJSON.PurchasedStageData GetSpecificPurchasedStageData(int stageId)
		{
			return purchasedStageData.FirstOrDefault(p => p.stageId == stageId);
		}

		#endregion

		#region Registration and profile

		/// <summary>
		/// How the account was registered ("device", "facebook", "email", ...), and the social
		/// sign-in's id, token, secret and name.
		/// </summary>
		public string registrationType = string.Empty;
		public string registrationSocialUID = string.Empty;
		public string registrationSocialToken = string.Empty;
		public string registrationSocialSecret = string.Empty;
		public string registrationSocialName = string.Empty;

		public int profileBackgroundId;
		public int lastProfileBackgroundId;

		#endregion
	}

	/// <summary>
	/// Records a challenge floor as seen.
	/// </summary>
	public static void AddAppearedChallengeFloor(int floorId)
	{
		if (!runtimeData.appearedChallengeFloorIds.Contains(floorId))
		{
			runtimeData.appearedChallengeFloorIds.Add(floorId);
		}
	}
}
