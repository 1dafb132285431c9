/*
 * Static server calls on the partial Game class for rankings, the merchant shop, player missions,
 * multiplayer matches, daily multiplayer rewards, the profile picture link, the story timeline and
 * the guild showroom. Each one builds a parameter dictionary, sends it with API.Request, checks
 * the reply with RespondChecker.Validate and, on ApiResult.OK, copies the reply into the shared
 * runtimeData cache or user state before calling the caller's callback through RunAction. Several
 * methods call no callback at all for non-OK results, so callers cannot rely on always hearing
 * back. InsertMultiPlayDataIntoDic builds no request itself: it encodes a match's options into the
 * flat keys and pipe-delimited player strings that multiplayer requests carry.
 */
using System;
using JsonFx.Json;
using System.Collections.Generic;
using System.Linq;
using GameJSON;
using UnityEngine;

public partial class Game : TOSProfiler.IProfilingDelegate
{
    #region Ranking

    /// <summary>
    /// Fetches the ranking for one floor and passes the records, plus the server's sortingType, to
    /// onSuccess. The isCoop flag is sent only when isMultiCoop is true, so a plain request carries
    /// just floorId. For any result other than OK, onSuccess is not called and nothing else is
    /// signalled.
    /// </summary>
    public static void GetRankingRecords(int floorId, Action<List<RankingRecord>, int> onSuccess, bool isMultiCoop = false)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("floorId", floorId);

        if (isMultiCoop)
        {
            parameters.Add("isCoop", 1);
        }

        API.Request("ranking/records", parameters, (URLRequest request) =>
        {
            RespondChecker.Validate<GameJSON.Ranking>(request, (respondCode, json) =>
            {
                if (respondCode == ApiResult.OK)
                {
                    List<RankingRecord> rankingRecords = new List<RankingRecord>();
                    int sortingType = 0;

                    // Read before the null check on rankingUsers, so an OK reply is expected to
                    // carry a data object. An empty or missing user list still reaches onSuccess
                    // as an empty list along with this sorting value.
                    sortingType = json.data.sortingType;
                    if (json.data.rankingUsers != null)
                    {
                        foreach (var rankingUser in json.data.rankingUsers)
                        {
                            rankingRecords.Add(new RankingRecord(rankingUser));
                        }
                    }
                    RunAction(onSuccess, rankingRecords, sortingType);
                }
            });
        }, API.Mode.INSTANT);
    }

    /// <summary>
    /// Reuses the Ranking reply shape, but wraps each ranking user in a BlacklistRecord instead of
    /// a RankingRecord. A missing user list yields an empty list, and a non-OK result gets no
    /// callback.
    /// </summary>
    public static void GetRankingBlacklist(Action<List<BlacklistRecord>> onSuccess)
    {
        API.Request("ranking/blacklist", (URLRequest request) =>
        {
            RespondChecker.Validate<GameJSON.Ranking>(request, (respondCode, json) =>
            {
                if (respondCode == ApiResult.OK)
                {
                    List<BlacklistRecord> blacklist = new List<BlacklistRecord>();
                    if (json.data.rankingUsers != null)
                    {
                        foreach (var rankingUser in json.data.rankingUsers)
                        {
                            blacklist.Add(new BlacklistRecord(rankingUser));
                        }
                    }
                    RunAction(onSuccess, blacklist);
                }
            });
        }, API.Mode.INSTANT);
    }

    /// <summary>
    /// Sends a report against one ranked user. Only an OK result runs onSuccess; every other result
    /// is dropped without a callback.
    /// </summary>
    public static void ReportRankingUser(int targetUid, Action onSuccess)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("targetUid", targetUid);

        API.Request("ranking/report", parameters, (URLRequest request) =>
        {
            RespondChecker.Validate<GameJSON.BaseJson>(request, (respondCode, json) =>
            {
                if (respondCode == ApiResult.OK)
                {
                    RunAction(onSuccess);
                }
            });
        }, API.Mode.INSTANT);
    }

    /// <summary>
    /// Unlike ReportRankingUser, this one always answers: OK runs onSuccess, and every other code,
    /// an expired session included, runs onFailed.
    /// </summary>
    public static void UndoReportRankingUser(int targetUid, Action onSuccess, Action onFailed)
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("targetUid", targetUid);

        API.Request("ranking/report_undo", parameters, (URLRequest request) =>
        {
            RespondChecker.Validate<GameJSON.BaseJson>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                    case ApiResult.OK:
                        RunAction(onSuccess);
                        break;
                    case ApiResult.ExpiredSession:
                    default:
                        RunAction(onFailed);
                        break;
                }
            });
        }, API.Mode.INSTANT);
    }

    #endregion

    #region Gacha

    /// <summary>
    /// Loads the shop list into the merchandise store and keeps the purchase info on runtimeData.
    /// Both are set before onSuccess runs, so the callback can read them. Any non-OK result runs
    /// onFailed.
    /// </summary>
    public static void GetMerchandiseList(Action onSuccess, Action onFailed)
    {
        API.Request("user/merchant/list", (URLRequest request) =>
        {
            RespondChecker.Validate<GameJSON.MerchandiseList>(request, (respondCode, json) =>
            {
                if (respondCode == ApiResult.OK)
                {
                    SetMerchandiseData(json.data.merchandises);
                    runtimeData.purchaseInfo = json.data.purchaseInfo;
                    RunAction(onSuccess);
                }
                else
                {
                    RunAction(onFailed);
                }
            });
        });
    }

    /// <summary>
    /// Buys one merchandise item. Optional arguments are added to the request only when they carry
    /// meaning. On OK, onSuccess receives the diamonds the server gave back as compensation and the
    /// ids of the cards obtained. Every other result runs onExpired.
    /// </summary>
    public static void PurchaseMerchandise(string merchandiseID, Action<int,List<int>> onSuccess, Action onExpired,
        Dictionary<string, object> extraParam = null, int itemAmount = 1, int[] targetIds = null, string[] targetIngredients = null)
    {
        var parameters = new Dictionary<string, object>()
        {
            { "itemId", merchandiseID }
        };

        // An amount of 1 or less is not sent at all.
        if (itemAmount > 1)
        {
            parameters.Add("itemAmount", itemAmount);
        }
        
        if (targetIds != null)
        {
            // Ids go out as one comma-joined string, e.g. {12, 34} becomes "12,34". An empty array
            // still adds the key, with an empty string.
            parameters.Add("targetIds", string.Join(",", targetIds.Select(x => x.ToString()).ToArray()));
        }
        
        // Unlike targetIds, an empty ingredient array adds no key.
        if (targetIngredients != null && targetIngredients.Length > 0)
        {
            parameters.Add("stackableMonsters", string.Join(",", targetIngredients));
        }
        
        API.Request("user/merchant/purchase", parameters, (URLRequest request) =>
        {
            RespondChecker.Validate<GameJSON.MurchantPurchase>(request, (respondCode, json) =>
            {
                if (respondCode == ApiResult.OK)
                {
                    int getCompensatedDiamond = 0;
                    List<int> cardIds = new List<int>();
                    // Stackable monsters from the reply are marked as new before the user is
                    // refreshed.
                    if (json.data != null && json.data.stackableMonsterIds != null)
                    {
                        UpdateIsNewStackableMonsters(json.data.stackableMonsterIds.ToList());
                    }

                    // A full card id list takes priority. Only when it is absent does the single
                    // card field give one id, so cardIds holds zero, one or many ids.
                    if (json.data != null && json.data.cardIds != null)
                    {
                        cardIds = json.data.cardIds.ToList();
                    }
                    else if (json.data != null && json.data.card != null)
                    {
                        cardIds.Add(json.data.card.cardId);
                    }
                    // Compensation falls back to 0 when the reply has no data object.
                    getCompensatedDiamond = json.data != null ? json.data.cardCompensated : 0;
                    // User state is replaced before onSuccess runs, so the callback sees the
                    // updated balances.
                    SetUser(json);
                    RunAction(onSuccess, getCompensatedDiamond, cardIds);
                }
                else
                {
                    RunAction(onExpired);
                }
            });
        }, API.Mode.INSTANT);
    }
    #endregion

    #region Player Mission

    /// <summary>
    /// Asks the server for mission progress and stores it through SetPlayerMissionProgressUpdate
    /// before onSuccess runs. Any non-OK result runs onFailed.
    /// </summary>
    public static void GetPlayerMissionProgress(Action onSuccess, Action onFailed)
    {
        API.Request("user/missionList", (URLRequest request) =>
        {
            RespondChecker.Validate<PlayerMissionProgressResultJSON>(request, (respondCode, jsonData) =>
            {
                if (respondCode == ApiResult.OK)
                {
                    SetPlayerMissionProgressUpdate(jsonData.data.missionProgress);
                    RunAction(onSuccess);
                }
                else
                {
                    RunAction(onFailed);
                }
            });
        });
    }
    #endregion

    #region MultiPlay

    /// <summary>
    /// Makes sure runtimeData holds a suggested multiplayer team and a helper list, and asks the
    /// server only for the parts that are missing. When both are already cached, onSuccess runs at
    /// once and no request is made.
    /// </summary>
    public static void GetMultiPlaySuggestTeam(Action onSuccess, Action onFail, bool requireHelperList, bool requireSuggestTeam)
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        // Both flags are recomputed from the cache below, so what the request asks for depends
        // only on what runtimeData lacks. For example, a cached team with an empty helper list
        // sends helperlist=true and suggestteam=false.
        requireSuggestTeam = false;
        requireHelperList = false;
        if (runtimeData.suggestedTeam == null)
        {
            requireSuggestTeam = true;
        }
        if (runtimeData.multiplayHelper == null || runtimeData.multiplayHelper.Count == 0)
        {
            requireHelperList = true;
        }
        if (requireSuggestTeam || requireHelperList)
        {
            dict.Add("helperlist",requireHelperList);
            dict.Add("suggestteam", requireSuggestTeam);
            API.Request("multiplay/helpers", dict, delegate(URLRequest request)
            {
                RespondChecker.Validate<MultiplayTeam>(request,
                    (respondCode, json) =>
                    {
                        if (respondCode == ApiResult.OK)
                        {
                            Watchdog.Log("Suggest Team API Return Code " + respondCode);
                            // An OK reply that has neither a team nor a user list counts as
                            // failure, because there is nothing to cache.
                            if (json.data == null || (json.data.team == null && json.data.alluserList == null))
                            {
                                RunAction(onFail);
                            }
                            else
                            {
                                if (json.data != null && json.data.team != null)
                                {
                                    Team suggestTeam = new Team();
                                    // The first five cards fill the team slots 0 to 4, so a
                                    // returned team must hold at least five cards.
                                    for (int i = 0, count = 5; i < count; i++)
                                    {
                                        GameJSON.Card card = json.data.team.cards[i];
                                        Card changeCard = new Card(card);
                                        suggestTeam.cards[i] = changeCard;
                                        
                                    }
                                    // A sixth card, when present, is kept apart as the suggested
                                    // helper and never placed in the team.
                                    if (json.data.team.cards.Count() > 5)
                                    {
                                                    
                                        GameJSON.Card card = json.data.team.cards[5];
                                        Card changeCard = new Card(card);
                                        runtimeData.suggestedHelper = changeCard;
                                    }
                                    runtimeData.suggestedTeam = suggestTeam;
                                    Watchdog.Log("sugget team added ");
                                }

                                // The cached helper list is replaced only by a non-empty list, so
                                // an empty reply leaves the existing cache as it was.
                                if (json.data != null && json.data.alluserList != null && json.data.alluserList.Count()>0)
                                {
                                    List<Helper> rawList = GetHelperList(json.data.alluserList);
                                    Watchdog.Log("CUrrent temp Helper size is" + rawList.Count());
                                    runtimeData.multiplayHelper = rawList;
                                }
                                if (!string.IsNullOrEmpty(json.message))
                                {
                                    // A server message is kept in the local parameter cache under
                                    // "Custom_Message" for later display.
                                    runtimeData.SetLocalParameterCache("Custom_Message", json.message);
                                }
                                
                                RunAction(onSuccess);
                            }
                        }
                        else
                        {
                            RunAction(onFail);
                        }
                    });
            }, API.Mode.NORMAL);
        }
        else
        {
            RunAction(onSuccess);
        }
    }
    
    /// <summary>
    /// Adds multiplayer match fields to currentDict, or to a new dictionary when it is null, and
    /// returns it. When baseOption is given, completeOption is ignored. When neither is given, a
    /// warning is logged and the shared keys still go in, with empty strings and zeros. Every key
    /// is added with Dictionary.Add, which throws on a key that already exists, so the incoming
    /// dictionary must not already hold any of them.
    /// </summary>
    public static Dictionary<string, object> InsertMultiPlayDataIntoDic(Dictionary<string, object> currentDict,
        MPGame.MultiplayBaseOption baseOption = null, MPGame.MultiplayCompleteOption completeOption = null)
    {

        string gameMode = string.Empty, staminaMode = string.Empty, teamMode = string.Empty;
        int maxPlayers = 0, numPlayers = 0;
        string roomName = string.Empty;
        int roomOwnerUid = 0;
        int gameId = 0;
        string playerInfo = string.Empty;

        // These two stay 0 throughout the method, so each player string sends 0 for damage and
        // combo.
        int playerTotalDamage = 0;
        int playerMaxCombo = 0;

        
        if (currentDict == null)
        {
            currentDict = new Dictionary<string, object>();
        }

        if (baseOption != null)
        {
            gameMode = baseOption.gameMode.ToString();
            staminaMode = baseOption.staminaOption.ToString();
            teamMode = baseOption.teamMode.ToString();
            maxPlayers = baseOption.maxPlayers;
            numPlayers = baseOption.numPlayers;
            roomName = baseOption.roomName;
            roomOwnerUid = baseOption.roomOwnerUids;
            gameId = baseOption.gameId;

            List<string> playersData = new List<string>();

            // Only the first numPlayers entries are encoded. A player with a uid of 0 or less, or
            // an empty token, is left out of playersInformation.
            if (numPlayers > 0)
            {
                for (int i = 0; i < numPlayers; i++)
                {
                    if (baseOption.playerUids[i] > 0 && !string.IsNullOrEmpty(baseOption.playerTokens[i]))
                    {
                        string data = string.Empty;
                        var team = string.Empty;
                        var cards = baseOption.playerTeams[i];

                        if (cards != null)
                        {
                            int index = 0;
                            // Each card becomes "monsterId#level#skillLevel#refineLevel#skinId",
                            // with commas between cards. An empty slot appends ",0#0#0#0#0" and
                            // does not advance index. For example, slots [A, null, B] give
                            // "A,0#0#0#0#0,B".
                            foreach (Card card in cards.cards.Values)
                            {
                                if (card !=null)
                                {
                                    if (index != 0)
                                        team += ",";
                                    team += card.monsterId + "#" + card.level + "#" + card.skillLevel + "#" +
                                            card.refineLevel + "#" + card.skinId;
                                    index++;
                                }
                                else
                                {
                                    team += "," + 0 + "#" + 0 + "#" + 0 + "#" + 0 + "#" + 0;
                                }
                            }
                            
                            Debug.Log("Current user Helper list size is " + baseOption.playerHelpers.Count());
                            // The helper is matched to the player by list position i. It is
                            // appended only when the list is long enough and the helper has a
                            // card.
                            if (baseOption.playerHelpers.Count() > i)
                            {
                                Helper currentHelper = baseOption.playerHelpers[i];
                                if (currentHelper != null && currentHelper.helperCard != null)
                                {
                                    Debug.Log("get helper monster id " + currentHelper.helperCard.monsterId);
                                    team += "," + currentHelper.helperCard.monsterId + "#" +
                                            currentHelper.helperCard.level + "#" + currentHelper.helperCard.skillLevel + "#" +
                                            currentHelper.helperCard.refineLevel + "#" + currentHelper.helperCard.skinId;
                                }
                            }
                            
                        }

                        // The result is "uid|token|0|0|team|0#0#0#0|0#0#0". The last two segments
                        // are fixed zero placeholders for a match that has not ended.
                        data += baseOption.playerUids[i] + "|" +
                                baseOption.playerTokens[i] + "|" +
                                playerTotalDamage + "|" +
                                playerMaxCombo + "|" + team +
                                "|0#0#0#0|0#0#0";

                        playersData.Add(data);
                    }
                }
            }

            // The list of player strings is serialized to a JSON array of strings and sent as one
            // value.
            playerInfo = JsonWriter.Serialize(playersData);

            // An actorIdN key is added for every uid in playerUids, numbered from 1. This includes
            // players that were left out of playersInformation above.
            for (int i = 0; i < baseOption.playerUids.Count; i++)
            {
                currentDict.Add("actorId" + (i + 1), baseOption.playerUids[i]);
            }
        }
        else if (completeOption != null)
        {
            gameMode = completeOption.gameMode.ToString();
            staminaMode = completeOption.staminaOption.ToString();
            Debug.Log("Current stanima option is " + completeOption.staminaOption.ToString());
            Debug.Log("Current stanima option is " + completeOption.staminaOption);
            teamMode = completeOption.teamMode.ToString();
            maxPlayers = completeOption.maxPlayers;
            numPlayers = completeOption.numPlayers;
            roomName = completeOption.roomName;
            roomOwnerUid = completeOption.roomOwnerUids;
            gameId = completeOption.gameId;
            
            for (int i = 0; i < completeOption.playerUids.Count; i++)
            {
                currentDict.Add("actorId" + (i + 1), completeOption.playerUids[i]);
            }

            List<string> playersData = new List<string>();

            if (numPlayers > 0)
            {
                for (int i = 0; i < numPlayers; i++)
                {
                    // Here a player is kept whenever both lists exist, with no per-player uid or
                    // token check as in the base path. playerTeams and the per-player result
                    // arrays must therefore have an entry for every index below numPlayers.
                    if (completeOption.playerUids != null && completeOption.playerTokens != null)
                    {
                        string data = string.Empty;
                        var team = string.Empty;
                        var cards = completeOption.playerTeams[i];
                        if (cards != null)
                        {
                            int index = 0;
                            if (cards.cards != null && cards.cards.Count() > 0)
                            {
                                foreach (Card card in cards.cards.Values)
                                {
                                    if (card != null)
                                    {
                                        if (index != 0)
                                            team += ",";
                                        team += card.monsterId + "#" + card.level + "#" + card.skillLevel + "#" +
                                                card.refineLevel + "#" + card.skinId;
                                        index++;
                                    }
                                    else
                                    {
                                        team += "," + 0 + "#" + 0 + "#" + 0 + "#" + 0 + "#" + 0;
                                    }
                                }
                            }

                            // Every player in this path gets the first helper in the list
                            // appended, not a helper matched by index.
                            if (completeOption.playerHelpers.Count() > 0)
                            {
                                //remove multiple helpers logic
                                Helper currentHelper = completeOption.playerHelpers[0];
                                if (currentHelper != null && currentHelper.helperCard != null)
                                {
                                    team += "," + currentHelper.helperCard.monsterId + "#" +
                                            currentHelper.helperCard.level + "#" +
                                            currentHelper.helperCard.skillLevel + "#" +
                                            currentHelper.helperCard.refineLevel + "#" + currentHelper.helperCard.skinId;
                                }
                            }
                        }
                        else
                        {
                            Watchdog.Log("insert multiplay into dic floor complete team data problem");
                        }

                        // The fifth segment is
                        // "progress#realTime#completeTime#max(realTime,completeTime)#timeFlag#maxDamage#moveGemRounds#avgCombo#giveUp".
                        // Progress and complete time use two decimals, so a progress of 0.5 is
                        // written "0.50", and giveUp is "1" or "0".
                        data += completeOption.playerUids[i] + "|" +
                                completeOption.playerTokens[i] + "|" +
                                playerTotalDamage + "|" +
                                playerMaxCombo + "|" + team + "|" +
                                completeOption.playerProgresses[i].ToString("0.00") + "#" +
                                completeOption.playerRealTimeInSeconds[i].ToString() + "#" +
                                completeOption.playerCompleteTimeInSeconds[i].ToString("0.00") + "#" +
                                Math.Max(completeOption.playerRealTimeInSeconds[i],
                                    completeOption.playerCompleteTimeInSeconds[i]).ToString() + "#" +
                                completeOption.playerTimeFlags[i].ToString() + "#" +
                                completeOption.playerMaxDamage[i] + "#" +
                                completeOption.playerMoveGemRounds[i] + "#" +
                                completeOption.playerAverageCombo[i] + "#" + (completeOption.isGiveUp ? "1" : "0").ToString() +
                                "|0#0#0#0";

                        playersData.Add(data);
                    }
                }
            }

            playerInfo = JsonWriter.Serialize(playersData);

            // Every entry in playerCompleteTimeInSeconds is also sent as a comma-joined list under
            // playersCompleteTime, separate from the per-player strings.
            string multiplayFloorCompleteTimeListStr = string.Empty;
            List<string> completeTimeTexts = new List<string>();
            foreach (float completeTimeInSeconds in completeOption.playerCompleteTimeInSeconds)
            {
                completeTimeTexts.Add(completeTimeInSeconds.ToString());
            }

            multiplayFloorCompleteTimeListStr = String.Join(",", completeTimeTexts.ToArray());

            currentDict.Add("playersCompleteTime", multiplayFloorCompleteTimeListStr);
            currentDict.Add("playerOfflineMode", completeOption.offlineMode);
        }
        else
        {
            Watchdog.LogWarning("baseOption or completeOption is null, please check api log for more details");
        }
        
        // These keys are added on every path, including the warning path, so the request always
        // carries the same basic shape.
        currentDict.Add("gameMode", gameMode);
        currentDict.Add("staminaMode", staminaMode);
        currentDict.Add("teamMode", teamMode);
        currentDict.Add("maxPlayers", maxPlayers);
        currentDict.Add("numPlayers", numPlayers);
        currentDict.Add("roomName", roomName);
        currentDict.Add("roomOwnerUid", roomOwnerUid);
        currentDict.Add("gameId", gameId);
        currentDict.Add("playersInformation", playerInfo);

        return currentDict;
    }
    
    /// <summary>
    /// Asks the server to compensate a multiplayer match. The gameName argument is sent under the
    /// "gameId" key. withLoadingScreen picks LITE mode over the silent mode. Only an OK result
    /// reaches onSuccess.
    /// </summary>
    public static void CompensateMultiplayItem(Action<string> onSuccess, string roomName, string gameName, bool withLoadingScreen = false)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("roomName", roomName);
        param.Add("gameId", gameName);
        API.Request("multiplay/compensate", param, (URLRequest request) =>
        {
            RespondChecker.Validate<MultiplayCompsenate>(request, (respondCode, json) =>
            {
                if (respondCode == ApiResult.OK)
                {
                    // The user is replaced only when the reply carries one.
                    if (json != null && json.user != null)
                    {
                        SetUser(json);
                    }

                    if (runtimeData != null && json.data != null)
                    {
					    runtimeData.userSubNameAquired = json.data.userSubNameAquired;
                    }

                    if (runtimeData != null && json.data != null)
					{
						runtimeData.progressMissionCompleted = json.data.progressMissionComplete;
					}

                    // The server message is passed on only when the reply carries both a user and
                    // a data object. Otherwise onSuccess receives null.
                    string message = null;
                    if (json != null && json.user != null && json.data != null && json.data.message != null)
                    {
                        message = json.data.message;
                    }

                    RunAction(onSuccess, message);
                }
            });
        }, withLoadingScreen ? API.Mode.LITE : API.Mode.SLIENT_WITHOUT_HANDLE);
    }
    
    /// <summary>
    /// Rebuilds runtimeData.multiPLayRecords from the server's multiplayer history. Each history
    /// entry becomes one MultiPlay_Record holding a result per player, the start time formatted for
    /// display, the floor name and the monster id. onSuccess runs only when the reply has a history
    /// list. A reply without data, without a list or with a non-OK code runs onFail.
    /// </summary>
    public static void GetMultiplayRecord(Action onSuccess, Action onFail)
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        API.Request("multiplay/history", dict, (URLRequest request) =>
        {
            RespondChecker.Validate<GameJSON.MultiplayRecord>(request, (respondCode, json) =>
            {
                // Records are cleared before the result code is checked, so a failed request
                // leaves the list empty instead of stale.
                runtimeData.multiPLayRecords.Clear();
                if (respondCode == ApiResult.OK)
                {
                    if (json.data != null)
                    {
                       
                        if (json.data.historyList != null)
                        {
                            foreach (var historyEntry in json.data.historyList)
                            {
                                List<MultiPlay_PlayerResult> playerResultList = new List<MultiPlay_PlayerResult>();
                                int startTime = historyEntry.startTime;
                                int monsterId = historyEntry.monsterId;
                                string floorName = historyEntry.floorName;
                                string roomName = historyEntry.roomName;
                                int gameId = historyEntry.gameId;
                                DateTime dateTime = Common.getLocalDateTimeForDisPlay(startTime);
                                // Start time is converted by Common.getLocalDateTimeForDisPlay and
                                // shown as "yyyy-MM-dd HH:mm", e.g. "2024-03-05 21:07" for a local
                                // time of 9:07 PM.
                                string date = dateTime.ToString("yyyy-MM-dd HH:mm");
                                if (historyEntry != null)
                                {
                                    startTime = historyEntry.startTime;
                                    Game.RuntimeData.MultiplayUserInfo multiplayInfo = new Game.RuntimeData.MultiplayUserInfo();
                                    // runtimeData.multiplayerResults is reused as scratch space
                                    // and refilled for each history entry, so afterwards it holds
                                    // only the last entry's results.
                                    runtimeData.multiplayerResults.Clear();
                                    foreach (var multiResult in historyEntry.multiplayerResults)
                                    {
                                        multiplayInfo = SetMultiplayerInfo(multiResult);
                                        runtimeData.multiplayerResults.Add(multiplayInfo);
                                    }
                                    runtimeData.multiplayerUserList.Clear();
                                    
                                    // The user map is rebuilt for each entry from the reply's
                                    // shared user list, keyed by uid. Each uid must appear only
                                    // once, because Dictionary.Add throws on a duplicate key.
                                    List<Helper> helpers = GetHelperList(json.data.alluserList);

                                    foreach (var h in helpers)
                                    {
                                        runtimeData.multiplayerUserList.Add(h.uid, h);
                                    }
                                    
                                    foreach (var result in runtimeData.multiplayerResults)
                                    {
                                        if (result != null)
                                        {
                                            Helper helper = new Helper();
                                            Helper selectedHelper = new Helper();
                                            // A uid that is not in the map leaves helper null, and
                                            // the player is then shown with an empty Helper. A
                                            // match replaces the helper's card with a copy that
                                            // keeps only monster id, level, skill level and refine
                                            // level, and zeroes the other fields.
                                            runtimeData.multiplayerUserList.TryGetValue(result.uid, out helper);
                                            if (helper != null)
                                            {
                                                selectedHelper = helper;
                                                selectedHelper.helperCard = new Card(
                                                    helper.helperCard.monsterId,
                                                    helper.helperCard.level,
                                                    helper.helperCard.skillLevel,
                                                    0,
                                                    helper.helperCard.refineLevel,
                                                    0,
                                                    0,
                                                    false
                                                );
                                            }

                                            Team team = new Team();
                                            // Only the five team slots are read. A slot whose
                                            // monsterId is 0 stays empty in the Team.
                                            for (int slot = 0; slot < 5; slot++)
                                            {
                                                if (result.teamData[slot].monsterId != 0)
                                                {
                                                    Card card = new Card(
                                                        result.teamData[slot].monsterId, result.teamData[slot].monsterLv,
                                                        result.teamData[slot].monsterSkillLv,
                                                        0,
                                                        result.teamData[slot].monsterRefineLv,
                                                        0,
                                                        0,
                                                        false
                                                    );
                                                    team.cards[slot] = card;
                                                }
                                            }

                                            // Displayed time is the larger of client time and
                                            // complete time. The give-up style flag is true when
                                            // rank is 0 or below. The player count comes from the
                                            // entry's own result array.
                                            MultiPlay_PlayerResult multiPlayerResult = new MultiPlay_PlayerResult(
                                                selectedHelper,
                                                result.battleResult.scoreOffset,
                                                Math.Max(result.battleData.clientTime, result.battleData.completeTime),
                                                result.battleData.maxDamage,
                                                result.battleResult.rank,
                                                result.battleResult.rank > 0 ? false : true,
                                                team,
                                                result.selectedhelper.helperCard,
                                                result.battleResult.rank,
                                                gameId,
                                                roomName,
                                                historyEntry.multiplayerResults.Length,
                                                result.battleData.avgCombo,
                                                result.battleResult.extraScore
                                            );
                                            playerResultList.Add(multiPlayerResult);
                                        }
                                    }
                                    runtimeData.multiPLayRecords.Add(new MultiPlay_Record(playerResultList, date,
                                        floorName, monsterId));
                                }
                            }
                            RunAction(onSuccess);
                        }
                        else
                        {
                            RunAction(onFail);
                        }
                    }
                    else
                    {
                        RunAction(onFail);
                    }
                }
                else
                {
                    RunAction(onFail);
                }
            });
        });
    }


    /// <summary>
    /// Reports a user's profile picture to the server and ignores the reply, sending in silent mode
    /// without handling.
    /// </summary>
    public static void ReportInvalidIMPic(int uid,int gameId = 0, string roomName= "")
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("targetUid", uid);
        if (!string.IsNullOrEmpty(gameId.ToString()) && !string.IsNullOrEmpty(roomName))
        {
            dict.Add("gameId", gameId);
            dict.Add("roomName", roomName);
        }
        
        API.Request("multiplay/report", dict, (URLRequest request) =>
        {
            RespondChecker.Validate<Verify>(request, (respondCode, json) =>
            {
                //call and forgot;
            });
        }, API.Mode.SLIENT_WITHOUT_HANDLE);
    }
    
    /// <summary>
    /// Reports a player for cheating in a given room and game, and ignores the reply.
    /// </summary>
    public static void ReportUserCheating(int uid, int gameId, string roomName)
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("targetUid", uid);
        dict.Add("gameId", gameId);
        dict.Add("roomName", roomName);
       
        API.Request("multiplay/report/cheating", dict, (URLRequest request) =>
        {
            RespondChecker.Validate<Verify>(request, (respondCode, json) =>
            {
                //call and forgot;
            });
        }, API.Mode.SLIENT_WITHOUT_HANDLE);
    }
    
    /// <summary>
    /// Overload for a string uid. It parses the text to an int and sends nothing when the result is
    /// 0.
    /// </summary>
    public static void ReportUserCheating(string uid, int gameId, string roomName)
    {
        int numericUid = MParser.ParseToInt(ref uid);
        if (numericUid != 0)
        {
            ReportUserCheating(
                numericUid,
                gameId,
                roomName);
        }
    }
    
    /// <summary>
    /// Uses diamonds to refill multiplayer stamina. It checks the local balance first and runs
    /// onInsufficentDiamond without contacting the server when the user has run out.
    /// </summary>
    public static void RestoreMultiplayStamina(Action onSuccess, Action onInsufficentDiamond)
    {
        if (CheckUserOutOfDiamond())
        {
            RunAction(onInsufficentDiamond);
            return;
        }
        API.Request("user/diamond/restore_multiplay_stamina", (URLRequest request) =>
        {
            RespondChecker.Validate<DiamondRestoreStamina>(request, (respondCode, json) =>
            {
                if (respondCode == ApiResult.OK)
                {
                    // Only stamina and diamond are copied from the reply. They are then stored
                    // locally and listeners are told before onSuccess runs. A non-OK result gets
                    // no callback.
                    runtimeData.user.currentMultiplayStamina = json.user.currentMultiplayStamina;
                    runtimeData.user.diamond = json.user.diamond;
                    StoreSimpleUserData();
                    UserInfoUpdated();
                    RunAction(onSuccess);
                }
            });
        });
    }
    #endregion
    
    #region Daily Multi Play Mission

    /// <summary>
    /// Refreshes the user and the daily multiplayer reward list. Only an OK result runs onSuccess.
    /// </summary>
    public static void MulitplayRewardList(Action onSuccess)
    {
        API.Request("multiplay/reward/list", (URLRequest request) =>
        {
            RespondChecker.Validate<UserRewardList>(request, (respondCode, json) =>
            {
                if (respondCode == ApiResult.OK)
                {
                    SetUser(json);
                    SetRewards(json.data.rewards);
                    RunAction(onSuccess);
                }
            });
        }); 
    }

    /// <summary>
    /// Claims one daily multiplayer reward. On OK, onSuccess receives the compensated diamonds, the
    /// card ids obtained and the stackable monster ids. An expired session runs onExpired, and any
    /// other code gets no callback.
    /// </summary>
    public static void MulitplayClaimReward(string rewardId, Action<int,List<int>, List<int>> onSuccess, Action onExpired,
        Dictionary<string, object> extraParam = null)
    {
        var parameters = new Dictionary<string, object>()
        {
            {"rewardId", rewardId}
       };
        
        // Extra parameters are merged in and overwrite any key that already exists, rewardId
        // included.
        if (extraParam != null)
        {
            foreach (KeyValuePair<string, object> item in extraParam)
            {
                if (parameters.ContainsKey(item.Key))
                {
                    parameters[item.Key] = item.Value;
                }
                else
                {
                    parameters.Add(item.Key, item.Value);
                }
            }
            
        }
        API.Request("multiplay/reward/claim", parameters, (URLRequest request) =>
        {
            RespondChecker.Validate<UserRewardList>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                    case ApiResult.OK:
                        int getCompensatedDiamond = 0;
                        List<int> cardIds = new List<int>();
                        List<int> stackableMonsterIds = new List<int>();
                        // Stackable monsters are marked as new and also passed to the callback.
                        // Without them the callback gets an empty list.
                        if (json.data != null && json.data.stackableMonsterIds != null)
                        {
                            stackableMonsterIds = json.data.stackableMonsterIds.ToList();

                            UpdateIsNewStackableMonsters(stackableMonsterIds);
                        }
                        
                        SetUser(json);
                        if (runtimeData != null && json.data != null)
                        {
                             runtimeData.userSubNameAquired = json.data.userSubNameAquired;
                        }
                        
                        if (runtimeData != null && json.data != null)
                        {
                            runtimeData.progressMissionCompleted = json.data.progressMissionComplete;
                        }
                        if (json.data != null)
                        {
                            SetRewards(json.data.rewards);
                            
                            // As in PurchaseMerchandise, a card id list wins over the single card
                            // field.
                            if (json.data.cardIds != null)
                            {
                                cardIds = json.data.cardIds.ToList();
                            }
                            else if (json.data.card != null)
                            {
                                cardIds.Add(json.data.card.cardId);
                            }

                            // This reads diamondCompensated, while the shop purchase reads
                            // cardCompensated.
                            getCompensatedDiamond = json.data.diamondCompensated;
                        
                        }
                        
                        // User data is stored only after every field above has been applied, so
                        // the saved copy includes the reward changes.
                        StoreSimpleUserData();
                        
                        RunAction(onSuccess, getCompensatedDiamond, cardIds, stackableMonsterIds);
                        break;
                    case ApiResult.ExpiredSession:
                        RunAction(onExpired);
                        break;
                }
            });
        });
    }

    #endregion
    
    #region native application
    /// <summary>
    /// Asks the server for a profile-change link built with the configured picture scheme, and
    /// opens it through Application.OpenURL when one comes back. An empty link or a non-OK reply
    /// does nothing.
    /// </summary>
    public static void RequestImPicURL()
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("scheme", Core.Config.IM_PicScheme);
        API.Request("change_profile", param, (URLRequest request) =>
        {
            RespondChecker.Validate<Url>(request, (respondCode, json) =>
            {
                if (respondCode == ApiResult.OK) {
                    if (!string.IsNullOrEmpty(json.data.url)) {
                        Application.OpenURL(json.data.url);
                    }
                }
            });
        });
    }
    #endregion

    #region story time line
    
    /// <summary>
    /// Loads the story timeline into game data through SetStoryLineData. An OK reply with a null
    /// body gets no callback. Any other code runs onFail.
    /// </summary>
    public static void RequestStoryTimeLine(Action onSuccess,Action onFail)
    {
        
        string serverStoryUpdateDate = IMPlayerPrefManager.GetString("RUNTIME_USER_STORY_HASH", string.Empty);
        Dictionary<string, object> param = new Dictionary<string, object>();
        API.Request("story", param, (URLRequest request) =>
        {
            RespondChecker.Validate<StoryTimeLine>(request, (respondCode, json) =>
            {
                if (respondCode == ApiResult.OK)
                {
                    if (json != null)
                    {
                        SetStoryLineData(json);
                        RunAction(onSuccess);
                    }
                }
                else
                {
                    RunAction(onFail);
                }

            });
        },API.Mode.NORMAL);
    }
    #endregion

    #region guild
    /// <summary>
    /// Loads the guild showroom through SetGuildShowRoom. onSuccess runs only when the reply has
    /// both a body and data. Any non-OK code runs onFail.
    /// </summary>
    public static void RequestGuildShowRoomInfo(Action onSuccess,Action onFail)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        API.Request("guild/showroom", param, (URLRequest request) =>
        {
            RespondChecker.Validate<GuildShowRoom>(request, (respondCode, json) =>
            {
                if (respondCode == ApiResult.OK)
                {
                    if (json != null && json.data != null)
                    {
                        SetGuildShowRoom(json);
                        RunAction(onSuccess);
                    }
                }
                else
                {
                    RunAction(onFail);
                }

            });
        });
    }    
    #endregion
    
}
