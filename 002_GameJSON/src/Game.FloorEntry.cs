/*
 * Builds server requests for selling cards, saving teams, entering a floor (online, offline or
 * arena) and retrying a floor, then applies the validated responses to the static game state. Each
 * public method fills a string-keyed dictionary from Game.runtimeData and manager singletons and
 * passes it to API.Request with a callback. Inside that callback, RespondChecker.Validate runs
 * first, and on a non-OK code the callback returns without the success steps, calling onFail or
 * onInsufficentDiamond where one is given. On success, state is updated through SetUser or
 * SetFloorEnterData, onSuccess is handed to RunAction, and the floor-entry paths also queue
 * monster and music bundle unzipping and persist state through GameStateManager.Commit.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using System.IO;
using JsonFx.Json;
using System.Text;

public partial class Game : TOSProfiler.IProfilingDelegate
{
    /// <summary>
    /// Sends every card in one request, in two forms. Non-ingredient cards go as a comma list of
    /// card ids. Ingredient cards go as per-monster counts. Example: non-ingredient ids 11 and 12
    /// plus three ingredient cards of monster 5 give targetCardIds "11,12" and stackableMonsters
    /// "5|3". Local sticky cleanup happens before the request is sent, so it does not depend on the
    /// server's answer.
    /// </summary>
    public static void SellCards(Card[] cards, Action onSuccess)
    {
        List<string> toLevelCards = new List<string>();
        toLevelCards = cards.Where(c => !c.isIngredient)
            .Select(c => c.cardId.ToString()).ToList();
        // Groups ingredient cards by monsterId into "monsterId|count" entries. With ingredients of
        // monsters 5, 5 and 8, this yields "5|2" and "8|1", joined below as "5|2,8|1".
        var ingredientCounts = cards.Where(c => c.isIngredient).GroupBy(c => c.monsterId).Select(group => group.Key.ToString() + "|" + group.ToList().Count).ToList();
        var stackMonsters = string.Join(",", ingredientCounts.ToArray());

        // Each sold non-ingredient card found in userStickyCards is removed, SetSticky is called
        // once per removed card, and isMyStickyChanged is raised so the change is noticed
        // elsewhere.
        foreach (Card c in cards)
        {
            if (!c.isIngredient && Game.runtimeData.userStickyCards.Contains(c.cardId))
            {
                Game.runtimeData.userStickyCards.Remove(c.cardId);
                Game.SetSticky();
                Config.isMyStickyChanged = true;
            }
        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        // An empty list joins to an empty string, so a sale of only ingredient cards still sends
        // the targetCardIds key.
        data.Add("targetCardIds", string.Join(",", toLevelCards.ToArray()));
        data.Add("stackableMonsters", stackMonsters);

        API.Request("card/sell", data, delegate (URLRequest request)
        {
            RespondChecker.Validate<GameJSON.CardSell>(request, delegate (int respondCode, GameJSON.CardSell json)
            {
                // A non-OK code ends here without running onSuccess; this method takes no failure
                // callback.
                if (respondCode != ApiResult.OK)
                {
                    return;
                }

                // SetUser applies the returned user data first. The two null-guarded copies then
                // take userSubNameAquired and progressMissionComplete from the response; both are
                // skipped when runtimeData or json.data is null.
                SetUser(json);

                if (Game.runtimeData != null && json.data != null)
                {
                    Game.runtimeData.userSubNameAquired = json.data.userSubNameAquired;
                }

                if (Game.runtimeData != null && json.data != null)
                {
                    Game.runtimeData.progressMissionCompleted = json.data.progressMissionComplete;
                }

                RunAction(onSuccess);
            });
        }, API.Mode.INSTANT);
    }

    /// <summary>
    /// Packs the teams into exactly teamRoom slots and compacts them: teams without cards are
    /// skipped, so later teams move down. Example: teamRoom 3 and teams [A with cards, B empty, C
    /// with cards] give team0 = A and team1 = C, and team2 is padded with zeros. Teams at indices
    /// at or beyond teamRoom are never sent.
    /// </summary>
    public static void SaveTeams(List<Team> teams, Action onSuccess)
    {
        Dictionary<string, object> data = new Dictionary<string, object>();

        int saveCount = 0;
        for (int i = 0; i < Game.runtimeData.user.teamRoom; i++)
        {
            // The i < teams.Count guard lets teamRoom exceed the list length; the missing slots
            // are covered by the padding loop below.
            if (i < teams.Count && teams[i].haveCards)
            {
                List<string> stringCards = new List<string>();
                foreach (Card card in teams[i].cards.Values)
                {
                    // A null slot is written as "0", so each position in the comma list still
                    // matches a position in the team's dictionary enumeration.
                    stringCards.Add((card != null) ? card.cardId.ToString() : "0");
                }
                // Keys use saveCount rather than i, so the saved teams get contiguous keys team0,
                // team1, and so on, plus a matching "crafts" key for each.
                data.Add("team" + saveCount.ToString(), string.Join(",", stringCards.ToArray()));

                List<string> stringCrafts = new List<string>();
                foreach (Rune rune in teams[i].runes.Values)
                {
                    stringCrafts.Add((rune != null) ? rune.runeId.ToString() : "0");
                }
                data.Add("team" + saveCount.ToString() + "crafts", string.Join(",", stringCrafts.ToArray()));

                saveCount += 1;
            }
        }

        // Padding starts at saveCount, so its keys never clash with those already added, which
        // Dictionary.Add would reject. Each empty slot is sent as five zeros for both cards and
        // crafts.
        for (int i = saveCount; i < Game.runtimeData.user.teamRoom; i++)
        {
            data.Add("team" + i.ToString(), "0,0,0,0,0");
            data.Add("team" + i.ToString() + "crafts", "0,0,0,0,0");
        }

        API.Request("user/team/save", data, delegate (URLRequest request)
        {
            RespondChecker.Validate<GameJSON.UserTeam>(request, delegate (int respondCode, GameJSON.UserTeam json)
            {
                if (respondCode != ApiResult.OK)
                {
                    return;
                }

                Game.SetUser(json);
                if (Game.runtimeData != null && json.data != null)
                {
                    Game.runtimeData.userSubNameAquired = json.data.userSubNameAquired;
                }

                if (Game.runtimeData != null && json.data != null)
                {
                    Game.runtimeData.progressMissionCompleted = json.data.progressMissionComplete;
                }
                RunAction(onSuccess);
            });
        });
    }

    /// <summary>
    /// Enters the current floor by one of two paths. In offline mode, it loads a cached floor-enter
    /// JSON, applies it at once and runs onSuccess within the call. Otherwise, it chooses an
    /// endpoint, builds the payload and sends it; the response is handled in request.onDone.
    /// evolveIndex defaults to -1 and is left out of the payload only when a caller passes null.
    /// </summary>
    public static void EnterCurrentFloor(Action<GameJSON.FloorEnter.Data> onSuccess, bool isMissionStage = false,
        bool isMultiplay = false,
        bool isEvolveMode = false,
        bool isGuildWar = false,
        MPGame.MultiplayBaseOption multiplayOption = null,
        string guildWarBattleId = "",
        int guildWarCreatorUid = 0,
        bool isFirstTime = false,
        Action<object, string> onFail = null,
        bool isGuildWarfare = false,
        int? evolveIndex = -1
        )
    {
        // Offline path: no request is made, and everything below runs within this call.
        if (OfflineModeManager.GetInstance().isOfflineMode)
        {
            //Load data from Internal Storage
            LoadingDialogImageManager.GetInstance().currentType = LoadingDialogImageManager.LoadingImageType.LOADING_NONE;
            floorDataReady = false;
            restoreOnResume = false;

            runtimeData.ResetGamePlayStatistics();

            List<int> floorEnterPreloadCardIds = new List<int>();
            // This list starts with the team's monster ids and later gains every enemy monster id
            // from the loaded waves before it is passed to PreUnzipMonsterBundles.
            List<int> floorEnterPreloadMonsterIds = new List<int>();
            foreach (Card card in runtimeData.currentTeam.cards.Values)
            {
                if (card != null)
                {
                    floorEnterPreloadCardIds.Add(card.cardId);
                    floorEnterPreloadMonsterIds.Add(card.monsterId);
                }
            }

            GameJSON.FloorEnter floorEnter = null;
            // The cache name "floorEnter" + floorId is the same name the online path below gives
            // to the response text it writes to disk.
            string tempStr = OfflineModeManager.LoadTextFromFile("floorEnter" + Game.runtimeData.currentFloor.floorId);
            if (tempStr == null)
            {
                tempStr = "floorEnter" + Game.runtimeData.currentFloor.floorId;
                UnityEngine.Debug.Log("tmp" + tempStr);
                floorEnter = JsonReader.Deserialize<GameJSON.FloorEnter>(OfflineModeManager.LoadTextFromFile(tempStr));
            }
            else
            {
                floorEnter = JsonReader.Deserialize<GameJSON.FloorEnter>(tempStr);
            }

            // The restore count and current waves are reset before the loaded data is applied. The
            // setters then run in this order: enter data, waves, hash, and an empty override.
            runtimeData.restoreCount = 0;

            Game.ResetCurrentFloorWaves();

            Game.SetFloorEnterData(floorEnter.data);
            Game.SetCurrentFloorWaves(floorEnter.data.waves);
            Game.SetFloorHash(floorEnter.data.floorHash);
            Game.SetGamePlayOverrideData(string.Empty);

            // This RUNTIME-level commit saves the newly applied floor data. The FULL commit at the
            // end follows clearing RUNTIME_DATA_CURRENT_FLOOR_ENTER_DATA.
            GameStateManager.Commit(GameStateManager.CommitLevel.RUNTIME);

            runtimeData.lastFloorHash = string.Empty;

            // The scene is reset both on the runtime stage and on the database stage entry for
            // this floor's stageId.
            runtimeData.currentStage.scene = Stage.Scene.NONE;
            Game.database.stages[runtimeData.currentFloor.stageId].scene = Stage.Scene.NONE;

            foreach (GameJSON.Wave wave in floorEnter.data.waves)
            {
                foreach (GameJSON.Enemy enemy in wave.enemies)
                {
                    floorEnterPreloadMonsterIds.Add(enemy.monsterId);
                }
            }

            if (runtimeData.currentStage.scene == Stage.Scene.TOWERTOP)
            {
                floorEnterPreloadMonsterIds.Add(450);
            }

            // Bundles are unzipped ahead of play for every collected monster and for the floor's
            // battle and boss music.
            PreUnzipMonsterBundles(floorEnterPreloadMonsterIds);
            PreUnzipBgmBundles(new List<TOS.BgmId> { runtimeData.currentFloor.battleMusic, runtimeData.currentFloor.bossMusic });

            // onSuccess runs before the stored floor-enter entry is blanked and the full commit is
            // made.
            Game.RunAction(onSuccess, floorEnter.data);
            GameStateManager.Write("RUNTIME_DATA_CURRENT_FLOOR_ENTER_DATA", string.Empty);
            GameStateManager.Commit(GameStateManager.CommitLevel.FULL);
        }
        else
        {
            // Online path: restore reporting, restore data and both wave indices (set to -1) are
            // cleared, so this entry starts without earlier gameplay restore state.
            Core.Config.enableRestoreReport = false;
            floorDataReady = false;
            restoreOnResume = false;

            // The multiplay flag is always overwritten. A solo entry also clears any leftover
            // multiplay game data.
            MPGameLogic.GetInstance().isMultiplay = isMultiplay;
            if (!isMultiplay)
            {
                MPGameLogic.GetInstance().CleanUpGameData();
            }

            // Coop mode is turned off unless this is a multiplay entry with options; in that case
            // it is left as it was.
            if (multiplayOption == null || !isMultiplay)
            {
                runtimeData.isMultiplayCoopMode = false;
            }

            runtimeData.passGameplayRestoreData = false;
            runtimeData.restoreGamePlayData = string.Empty;
            runtimeData.restoreGameplayCurrentWaveIndex = -1;
            runtimeData.runtimeCurrentWaveIndex = -1;


            // Later checks overwrite earlier ones, so precedence is budo, then guild warfare, then
            // arena (upgrade or floor), then guild war mission, then multiplay, then plain floor.
            // Example: isGuildWar true while the arena is enabled still sends to an arena
            // endpoint.
            string api = "floor/enter";
            if (isMultiplay)
            {
                api = "multiplay/enter";
            }
            else
            {
                api = "floor/enter";
            }

            if (isGuildWar)
            {
                api = "guild/warMission/enter";
            }

            if (ArenaManager.GetInstance().isEnabled)
            {
                if (ArenaManager.GetInstance().isArenaDanGamePlay)
                {
                    api = "arena/upgrade/enter";
                }
                else
                {
                    api = "arena/floor/enter";
                }
            }

            if (GuildWarfareManager.GetInstance().isGuildWarfareGamePlay)
            {
                api = "guild/warfare/enter";
            }
            if (BudoBattleManager.GetInstance().isBudoGamePlay)
            {
                api = "floor/budoenter";
            }


            runtimeData.ResetGamePlayStatistics();

            List<int> floorEnterPreloadMonsterIds = new List<int>();
            // Of the two lists, only preloadEnemyMonsterIds reaches PreUnzipMonsterBundles. It
            // starts with the team's monster ids here and gains more in the response handler.
            List<int> preloadEnemyMonsterIds = new List<int>();
            foreach (Card card in runtimeData.currentTeam.cards.Values)
            {
                if (card != null)
                {

                    floorEnterPreloadMonsterIds.Add(card.cardId);
                    preloadEnemyMonsterIds.Add(card.monsterId);
                }
            }

            Dictionary<string, object> data = new Dictionary<string, object>();
            data.Add("floorId", runtimeData.currentFloor.floorId);
            // The server expects a zero-based team index: currentTeamIndex 1 is sent as 0.
            data.Add("team", runtimeData.currentTeamIndex - 1);

            // Arena identifiers are added only when the arena is enabled and a floor is selected;
            // otherwise the keys are absent.
            if (ArenaManager.GetInstance().isEnabled && ArenaManager.GetInstance().selectedArenaFloor != null)
            {

                data.Add("arenaId", ArenaManager.GetInstance().selectedArenaFloor.arenaId);
                data.Add("generation", ArenaManager.GetInstance().selectedArenaFloor.generation);
                data.Add("arenaHash", ArenaManager.GetInstance().selectedArenaFloor.arenaHash);
            }

            if (PartyModeManager.GetInstance().isEnabled && PartyModeManager.GetInstance().isPartyModeGamePlay)
            {
                data.Add("partyId", PartyModeManager.GetInstance().partyId);
            }

            if (isMultiplay && multiplayOption != null)
            {
                // InsertMultiPlayDataIntoDic returns the dictionary that is used from here on.
                data = InsertMultiPlayDataIntoDic(data, multiplayOption);
            }

            if (isGuildWar)
            {
                data.Add("creatorUid", guildWarCreatorUid);
                data.Add("battleId", guildWarBattleId);
                data.Add("isFirstTime", isFirstTime);
            }


            // For each stored data blob, the payload carries a short fingerprint. The text is
            // lowercased, hashed with MD5 and cut to its first 8 characters, then sent under the
            // mapped key name, or under the raw key when the mapping is empty. Example: a hash
            // beginning "3f2a9c01" followed by more characters is sent as "3f2a9c01".
            List<string> CONFIG_KEYS = new List<string> {
                "API_DATA_SKILL_JSON",
                "API_DATA_REFINESKILL_JSON",
                "API_DATA_MONSTER_JSON",
                "API_DATA_COMBINE_SKILL_JSON",
                "API_DATA_TEAM_SKILL_JSON",
                "API_DATA_STORY_JSON",
                "API_DATA_STAGE_JSON",
                "API_DATA_FLOOR_JSON",
                "API_DATA_MULTIPLAYRANKFLOOR_JSON",
                "API_DATA_MONSTER_SKINS_JSON",
                "API_DATA_DRAGON_LIST_JSON",
                "API_DATA_RUNE_ESSENCE_GENUS_LIST_JSON",
                "API_DATA_GUILD_LEVELS_JSON"
            };

            foreach (string key in CONFIG_KEYS)
            {
                // Any exception for one key, such as a null from Read making ToLower throw or a
                // duplicate key in Add, skips only that key; the loop goes on with the rest.
                try
                {
                    string remoteString = GameStateManager.Read(key).ToLower();
                    string localString = Crypto.MD5(remoteString);
                    string mappedKey = GetMappedString(key);

                    if (string.IsNullOrEmpty(mappedKey))
                    {
                        mappedKey = key;
                    }

                    if (localString.Length > 8)
                    {
                        localString = localString.Substring(0, 8);
                    }

                    data.Add(mappedKey, localString);
                }
                catch
                {
                }
            }

            if (isMissionStage)
            {
                data.Add("isMission", "true");
                // Mission entry needs user.selectedGuildMission to be set, because its missionId
                // is read directly.
                data.Add("missionId", Game.runtimeData.user.selectedGuildMission.missionId);
            }

            if (isEvolveMode)
            {
                if (runtimeData.monsterEvolveSacrificesList.Count > 0)
                {
                    data.Add("evolveMonsterIds", string.Join(",", runtimeData.monsterEvolveSacrificesList.ToArray()));
                }

                if (runtimeData.monsterSupremeEvolveSacrificesList.Count > 0)
                {
                    data.Add("evolveMonsterIds", string.Join(",", runtimeData.monsterSupremeEvolveSacrificesList.ToArray()));
                }

                // Only sacrifices whose skin has a summon are listed. When both lists are
                // non-empty, the supreme list's result replaces the standard one. The key is added
                // only if the final string is non-empty.
                string includeMonstersSkinCount = string.Empty;

                if (runtimeData.monsterEvolveSacrificesList.Count > 0)
                {
                    List<string> skinSummonSacrifices = runtimeData.monsterEvolveSacrificesList.Where(x => MonsterSkinManager.IsMonsterSkinHaveSummon(x)).ToList();
                    includeMonstersSkinCount = string.Join(",", skinSummonSacrifices.ToArray());
                }
                if (runtimeData.monsterSupremeEvolveSacrificesList.Count > 0)
                {
                    List<string> skinSummonSacrifices = runtimeData.monsterSupremeEvolveSacrificesList.Where(x => MonsterSkinManager.IsMonsterSkinHaveSummon(x)).ToList();
                    includeMonstersSkinCount = string.Join(",", skinSummonSacrifices.ToArray());
                }

                if (!string.IsNullOrEmpty(includeMonstersSkinCount))
                {
                    data.Add("stackableMonsters", includeMonstersSkinCount);
                }

                if (evolveIndex != null)
                {
                    data.Add("evolveIndex", evolveIndex);
                }
            }

            // The guard keeps Add from throwing if an earlier step already placed deviceType in
            // the payload.
            if (!data.ContainsKey("deviceType"))
            {
                data.Add("deviceType", Native.SystemInformation.IsLowEndDevice ? "low" : "high");
            }

            if (runtimeData.currentSelectedHelper != null)
            {
                data.Add("helperUid", runtimeData.currentSelectedHelper.uid);
                // The helper card is sent as one pipe-delimited string in a fixed field order:
                // cardId|monsterId|exp|level|skillLevel|created|bonus|helperType.
                data.Add("clientHelperCard", runtimeData.currentSelectedHelper.helperCard.cardId + "|" + runtimeData.currentSelectedHelper.helperCard.monsterId + "|" + runtimeData.currentSelectedHelper.helperCard.exp + "|" + runtimeData.currentSelectedHelper.helperCard.level + "|" + runtimeData.currentSelectedHelper.helperCard.skillLevel + "|" + runtimeData.currentSelectedHelper.helperCard.created + "|" + runtimeData.currentSelectedHelper.helperCard.bonus + "|" + runtimeData.currentSelectedHelper.helperType);
            }

            // When helper binding is configured and a team is selected, the current team's leader
            // card id is sent as helperCardId.
            if (Game.Config.isHelperBindLeader && runtimeData.currentTeamIndex > 0)
            {
                data.Add("helperCardId", runtimeData.user.currentTeam.leaderCard.cardId);
            }

            data.Add("aa", runtimeData.currentTeamData);

            runtimeData.floorCompleteShareImg = string.Empty;

            // API.Request returns a result at once, and its hash is stored in lastFloorHash right
            // after the call, before any response arrives.
            API.Result result = API.Request(api, data, delegate (URLRequest request)
            {
                // Response handling is attached to request.onDone instead of running directly in
                // the request callback.
                request.onDone = () =>
                {
                    RespondChecker.Validate<GameJSON.FloorEnter>(request, delegate (int respondCode, GameJSON.FloorEnter json)
                    {
                        var asyncList = new List<Action>();

                        // On failure, onFail receives both the parsed json and the raw response
                        // text inside RunAction. floorDataReady stays false because it was cleared
                        // before sending.
                        if (respondCode != ApiResult.OK)
                        {
                            RunAction(()=>
                            {
                                if (onFail != null)
                                {
                                    onFail(json, request.text);
                                }
                            });
                            return;
                        }
                        Core.Config.isForceTurnRemote = isF5ForceTurn;
                        // The three setters run together in one queued action, in the same order
                        // as the offline path: enter data, waves, hash.
                        RunAction(()=>
                        {
                            Game.SetFloorEnterData(json.data);
                            Game.SetCurrentFloorWaves(json.data.waves);
                            Game.SetFloorHash(json.data.floorHash);
                        });
                        floorDataReady = true;

                        // The raw response text is queued for writing to temporaryCachePath under
                        // "floorEnter" + floorId. This is the name the offline path loads, and the
                        // write runs only after the preload calls below.
                        asyncList.Add(() => {
                            Debug.Log("File.WriteAllText - Application.temporaryCachePath => " + "floorEnter" + Game.runtimeData.currentFloor.floorId + " Client Time: " + System.DateTime.UtcNow.Ticks);
                            File.WriteAllText(Application.temporaryCachePath + "/" + "floorEnter" + Game.runtimeData.currentFloor.floorId, request.text);
                            });


                        // The list already holds the team monster ids added before the request;
                        // card ids and monster ids are appended again here, followed by every
                        // enemy monster id from the response waves.
                        foreach (Card card in Game.runtimeData.currentTeam.cards.Values)
                        {
                            if (card != null)
                            {
                                preloadEnemyMonsterIds.Add(card.cardId);
                                preloadEnemyMonsterIds.Add(card.monsterId);
                            }
                        }

                        foreach (GameJSON.Wave wave in json.data.waves)
                        {
                            foreach (GameJSON.Enemy enemy in wave.enemies)
                            {
                                preloadEnemyMonsterIds.Add(enemy.monsterId);
                            }
                        }
                    
                        // The TOWERTOP scene adds a fixed monster id to the preload list.
                        if (Game.runtimeData.currentStage.scene == Stage.Scene.TOWERTOP)
                        {
                            preloadEnemyMonsterIds.Add(450);
                        }

                        PreUnzipMonsterBundles(preloadEnemyMonsterIds);

                        if (json.data.teamPassiveCards != null)
                        {
                            foreach (int monsterId in json.data.teamPassiveCards)
                            {
                                preloadEnemyMonsterIds.Add(monsterId);
                            }
                        }


                        PreUnzipBgmBundles(new List<TOS.BgmId> { runtimeData.currentFloor.battleMusic, runtimeData.currentFloor.bossMusic });

                        // Each queued task, currently the cache write, is handed to RunAction
                        // separately.
                        foreach(var task in asyncList)
                        {
                            RunAction(task);
                        }

                        // onSuccess and the RUNTIME commit share one RunAction, with onSuccess
                        // running first.
                        RunAction(()=>
                        {
                            RunAction(onSuccess, json.data);
                            GameStateManager.Commit(GameStateManager.CommitLevel.RUNTIME);
                        });
                    });
                };
            });

            runtimeData.lastFloorHash = result.hash;
            Google.Analytics.Commit();
        }
    }

    /// <summary>
    /// Enters an arena floor. The method forces ArenaManager.isEnabled on, so the endpoint always
    /// ends as arena/upgrade/enter or arena/floor/enter. The response is handled directly in the
    /// request callback, without onDone or bundle preloading. On success, it stores banned
    /// monsters, the guardian bonus flag, the shop id and the minimum battle points, then saves the
    /// serialized enter data with a FULL commit before onSuccess.
    /// </summary>
    public static void EnterCurrentArenaFloor(Action<GameJSON.FloorEnter.Data> onSuccess, bool isMissionStage = false,
        bool isMultiplay = false,
        bool isEvolveMode = false,
        bool isGuildWar = false,
        MPGame.MultiplayBaseOption multiplayOption = null,
        string guildWarBattleId = "",
        int guildWarCreatorUid = 0,
        bool isFirstTime = false,
        Action<object, string> onFail = null
        )
    {
        // Because isEnabled is set here, the arena branch below always replaces the multiplay or
        // guild-war endpoint chosen before it.
        ArenaManager.GetInstance().isEnabled = true;
        Core.Config.enableRestoreReport = false;
        floorDataReady = false;
        restoreOnResume = false;

        MPGameLogic.GetInstance().isMultiplay = isMultiplay;
        if (!isMultiplay)
        {
            MPGameLogic.GetInstance().CleanUpGameData();
        }



        if (multiplayOption == null || !isMultiplay)
        {
            runtimeData.isMultiplayCoopMode = false;
        }

        string api = "floor/enter";
        if (isMultiplay)
        {
            api = "multiplay/enter";
        }
        else
        {
            api = "floor/enter";
        }

        if (isGuildWar)
        {
            api = "guild/warMission/enter";
        }

        if (ArenaManager.GetInstance().isEnabled)
        {
            if (ArenaManager.GetInstance().isArenaDanGamePlay)
            {
                api = "arena/upgrade/enter";
            }
            else
            {
                api = "arena/floor/enter";
            }
        }


        runtimeData.ResetGamePlayStatistics();

        List<int> floorEnterPreloadMonsterIds = new List<int>();
        List<int> preloadEnemyMonsterIds = new List<int>();
        foreach (Card card in runtimeData.currentTeam.cards.Values)
        {
            if (card != null)
            {

                floorEnterPreloadMonsterIds.Add(card.cardId);
                preloadEnemyMonsterIds.Add(card.monsterId);
            }
        }

        Dictionary<string, object> data = new Dictionary<string, object>();
        // Unlike EnterCurrentFloor, floorId comes from the arena manager's selectedArenaId, not
        // from currentFloor.
        data.Add("floorId", ArenaManager.GetInstance().selectedArenaId);
        data.Add("team", runtimeData.currentTeamIndex - 1);

        if (ArenaManager.GetInstance().isEnabled && ArenaManager.GetInstance().selectedArenaFloor != null)
        {

            data.Add("arenaId", ArenaManager.GetInstance().selectedArenaFloor.arenaId);
            data.Add("generation", ArenaManager.GetInstance().selectedArenaFloor.generation);
            data.Add("arenaHash", ArenaManager.GetInstance().selectedArenaFloor.arenaHash);
        }

        if (isMultiplay && multiplayOption != null)
        {
            data = InsertMultiPlayDataIntoDic(data, multiplayOption);
        }

        if (isGuildWar)
        {
            data.Add("creatorUid", guildWarCreatorUid);
            data.Add("battleId", guildWarBattleId);
            data.Add("isFirstTime", isFirstTime);
        }


        List<string> CONFIG_KEYS = new List<string> {
                "API_DATA_SKILL_JSON",
                "API_DATA_REFINESKILL_JSON",
                "API_DATA_MONSTER_JSON",
                "API_DATA_COMBINE_SKILL_JSON",
                "API_DATA_TEAM_SKILL_JSON",
                "API_DATA_STORY_JSON",
                "API_DATA_STAGE_JSON",
                "API_DATA_FLOOR_JSON",
                "API_DATA_MULTIPLAYRANKFLOOR_JSON",
                "API_DATA_MONSTER_SKINS_JSON",
                "API_DATA_DRAGON_LIST_JSON",
                "API_DATA_RUNE_ESSENCE_GENUS_LIST_JSON",
                "API_DATA_GUILD_LEVELS_JSON"
            };

        foreach (string key in CONFIG_KEYS)
        {
            try
            {
                string remoteString = GameStateManager.Read(key).ToLower();
                string localString = Crypto.MD5(remoteString);
                string mappedKey = GetMappedString(key);

                if (string.IsNullOrEmpty(mappedKey))
                {
                    mappedKey = key;
                }

                if (localString.Length > 8)
                {
                    localString = localString.Substring(0, 8);
                }

                data.Add(mappedKey, localString);
            }
            catch
            {
            }
        }

        if (isMissionStage)
        {
            data.Add("isMission", "true");
            data.Add("missionId", Game.runtimeData.user.selectedGuildMission.missionId);
        }

        // Evolve mode here sends only the sacrifice ids; there is no stackableMonsters or
        // evolveIndex entry.
        if (isEvolveMode)
        {
            if (runtimeData.monsterEvolveSacrificesList.Count > 0)
            {
                data.Add("evolveMonsterIds", string.Join(",", runtimeData.monsterEvolveSacrificesList.ToArray()));
            }

            if (runtimeData.monsterSupremeEvolveSacrificesList.Count > 0)
            {
                data.Add("evolveMonsterIds", string.Join(",", runtimeData.monsterSupremeEvolveSacrificesList.ToArray()));
            }
        }

        if (!data.ContainsKey("deviceType"))
        {
            data.Add("deviceType", Native.SystemInformation.IsLowEndDevice ? "low" : "high");
        }

        if (runtimeData.currentSelectedHelper != null)
        {
            data.Add("helperUid", runtimeData.currentSelectedHelper.uid);
            data.Add("clientHelperCard", runtimeData.currentSelectedHelper.helperCard.cardId + "|" + runtimeData.currentSelectedHelper.helperCard.monsterId + "|" + runtimeData.currentSelectedHelper.helperCard.exp + "|" + runtimeData.currentSelectedHelper.helperCard.level + "|" + runtimeData.currentSelectedHelper.helperCard.skillLevel + "|" + runtimeData.currentSelectedHelper.helperCard.created + "|" + runtimeData.currentSelectedHelper.helperCard.bonus + "|" + runtimeData.currentSelectedHelper.helperType);
        }

        if (Game.Config.isHelperBindLeader && runtimeData.currentTeamIndex > 0)
        {
            data.Add("helperCardId", runtimeData.user.currentTeam.leaderCard.cardId);
        }

        data.Add("aa", runtimeData.currentTeamData);

        runtimeData.floorAnimation = false;

        API.Result result = API.Request(api, data, delegate (URLRequest request)
        {
            RespondChecker.Validate<GameJSON.FloorEnter>(request, delegate (int respondCode, GameJSON.FloorEnter json)
            {
                if (respondCode != ApiResult.OK)
                {
                    RunAction(() =>
                    {
                        if (onFail != null)
                        {
                            onFail(json, request.text);
                        }
                    });
                    return;
                }
                Core.Config.isForceTurnRemote = isF5ForceTurn;
                Debug.Log("Core.Config.isForceTurnRemote = " + Core.Config.isForceTurnRemote);
                // Banned monster ids are copied only when data is present, but SetFloorEnterData
                // below is called either way.
                if (json.data != null)
                {
                    ArenaManager.GetInstance().currentBannedMonsterIds = json.data.bannedMonsterIds;
                }

                Debug.Log("Game.SetFloorEnterData!");
                Game.SetFloorEnterData(json.data);
                floorDataReady = true;
                // isCombatValueBonusAvailable is true exactly when the stored enter data has an
                // enemyGuardian. The shop id falls back to 0 when the response carries none.
                if (Game.runtimeData.currentFloorEnterData != null)
                {
                    if (Game.runtimeData.currentFloorEnterData.enemyGuardian != null)
                    {
                        ArenaManager.GetInstance().isCombatValueBonusAvailable = true;

                    }
                    else
                    {
                        ArenaManager.GetInstance().isCombatValueBonusAvailable = false;
                    }

                    if (json != null && json.data != null && json.data.arenaShopId != null)
                    {
                        ArenaManager.GetInstance().selectedArenaShopId = json.data.arenaShopId;
                    }
                    else
                    {
                        ArenaManager.GetInstance().selectedArenaShopId = 0;
                    }


                }

                // A positive floorBpMin overrides the battle points of the leader user and of the
                // user's current team in floorEnterDetail. Example: floorBpMin 5000 sets both to
                // 5000, while 0 leaves them unchanged.
                if (Game.runtimeData.currentFloor.floorBpMin > 0)
                {
                    if (ArenaManager.GetInstance().floorEnterDetail != null && ArenaManager.GetInstance().floorEnterDetail.GetLeaderUser() != null)
                    {
                        ArenaManager.GetInstance().floorEnterDetail.GetLeaderUser().battlePoint = Game.runtimeData.currentFloor.floorBpMin;
                    }
                    // As above, floorEnterDetail is null-checked before its user is read.
                    if (ArenaManager.GetInstance().floorEnterDetail != null && ArenaManager.GetInstance().floorEnterDetail.user != null)
                    {
                        if (ArenaManager.GetInstance().floorEnterDetail.user.currentTeam != null)
                        {
                            ArenaManager.GetInstance().floorEnterDetail.user.currentTeam.battlePoint = Game.runtimeData.currentFloor.floorBpMin;
                        }
                    }
                }

                // Unlike the offline path, which writes an empty string, this stores the
                // serialized enter data and commits FULL before onSuccess runs.
                GameStateManager.Write("RUNTIME_DATA_CURRENT_FLOOR_ENTER_DATA", MiniJSON.Json.Serialize(Game.runtimeData.currentFloorEnterData));
                GameStateManager.Commit(GameStateManager.CommitLevel.FULL);
                RunAction(onSuccess, json.data);
            });
        });

        runtimeData.lastFloorHash = result.hash;
        Google.Analytics.Commit();

    }

    /// <summary>
    /// Retries the current floor. Endpoint precedence is arena upgrade, then arena floor, then
    /// multiplay, then plain floor. Outside both arena modes, a user who fails
    /// CheckUserOutOfDiamond(1) gets onInsufficentDiamond and no request is sent. A server code of
    /// 7 also leads to onInsufficentDiamond; other non-OK codes run no callback.
    /// </summary>
    public static void RetryCurrentFloor(Action onSuccess, Action onInsufficentDiamond, MPGame.MultiplayBaseOption multiplayOption = null)
    {
        string api = "floor/retry";
        if (runtimeData.isMultiPlay)
        {
            api = "multiplay/retry";
        }
        else
        {
            api = "floor/retry";
        }

        if (ArenaManager.GetInstance().isArenaGamePlay)
        {
            api = "arena/floor/retry";
        }

        if (ArenaManager.GetInstance().isArenaDanGamePlay)
        {
            api = "arena/upgrade/retry";
        }

        if (!ArenaManager.GetInstance().isArenaGamePlay && !ArenaManager.GetInstance().isArenaDanGamePlay && CheckUserOutOfDiamond(1))
        {
            RunAction(onInsufficentDiamond);
            return;
        }

        // AnalyticsManager
        if (AnalyticsManager.GetInstance() != null)
        {
            // A FLOOR_RETRY analytics event with the floor id and the retry count is sent before
            // the request, so it is recorded even if the request then fails.
            Dictionary<string, string> eventAttribute = new Dictionary<string, string>();
            eventAttribute.Add("FLOOR_ID", runtimeData.currentFloor.floorId.ToString());
            eventAttribute.Add("USER_RETRY", RestoreGameplay.retryTime.ToString());
            AnalyticsManager.GetInstance().TrackEvent("FLOOR_RETRY", eventAttribute);
        }

        // The floor hash and retryCount come from the state set by the last entry and by
        // RestoreGameplay. As with entry, the team index is sent zero-based.
        Dictionary<string, object> data = new Dictionary<string, object>
        {
            { "floorId", runtimeData.currentFloor.floorId },
            { "team", runtimeData.currentTeamIndex - 1 },
            { "floorHash", runtimeData.currentFloorHash },
            {"retryCount",RestoreGameplay.retryTime }

        };

        // Arena retries read their identifiers from floorEnterDetail rather than
        // selectedArenaFloor, so floorEnterDetail must be set, and battlePoint carries the current
        // combatValue.
        if (ArenaManager.GetInstance().isArenaGamePlay || ArenaManager.GetInstance().isArenaDanGamePlay)
        {
            data.Add("battlePoint", ArenaManager.GetInstance().combatValue);
            data.Add("arenaId", ArenaManager.GetInstance().floorEnterDetail.selectedArenaId);
            data.Add("generation", ArenaManager.GetInstance().floorEnterDetail.arenaGeneration);
            data.Add("arenaHash", ArenaManager.GetInstance().floorEnterDetail.arenaHash);
        }

        if (runtimeData.isMultiPlay && multiplayOption != null)
        {
            data = InsertMultiPlayDataIntoDic(data, multiplayOption);
        }

        if (runtimeData.currentSelectedHelper != null)
        {
            // The helper is sent under the key helper_uid here, not helperUid as on entry.
            data.Add("helper_uid", runtimeData.currentSelectedHelper.uid);
        }

        // acsh is the checksum of the exact acs string added on the line above, so both must come
        // from this single GetACSJson call.
        string acsString = GetACSJson();
        data.Add("acs", acsString);
        data.Add("acsh", ZentaTix.Checksum.GetHash(acsString, string.Empty));


        Dictionary<string, object> acsdata = GetACSdata();
        // Every entry from GetACSdata is merged into the payload; Add throws if any of its keys is
        // already present.
        foreach (KeyValuePair<string, object> obj in acsdata)
        {
            data.Add(obj.Key, obj.Value);
        }

        API.Request(api, data, delegate (URLRequest request)
        {
            RespondChecker.Validate<GameJSON.FloorRetry>(request, delegate (int respondCode, GameJSON.FloorRetry json)
            {
                switch (respondCode)
                {
                    case ApiResult.OK:
                        SetUser(json);

                        // The arena user is applied only when the response includes one.
                        if (json.arenaUser != null)
                        {
                            ArenaManager.GetInstance().SetArenaUser(json.arenaUser, false, true);
                        }
                        RunAction(onSuccess);

                        break;

                    case 7:
                        RunAction(onInsufficentDiamond);
                        break;
                }
            });
        });
    }
}
