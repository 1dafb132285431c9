/*
 * Wraps server calls for helper runes, rune and essence selling, multiplayer season history, guild
 * war missions and rewards, guild warfare, and several user actions, all as static methods on the
 * partial Game class. Each method builds an action path and an optional parameter dictionary and
 * passes them to API.Request with a response callback. Inside that callback,
 * RespondChecker.Validate parses the response into a typed JSON class and supplies a response
 * code. On a handled code the method copies the response data into shared static state
 * (runtimeData, the user through SetUser, or the GuildWarController singleton) and then calls the
 * caller's callback through RunAction. Results reach the caller only through these callbacks, so
 * updated state should be read inside onSuccess.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using GameJSON;
using TOSProfiler;
using System.Linq;


//==============================================
//!@file Game.cs @brief 遊戲系統
//==============================================
/// @brief Rock Galaxy 遊戲
public partial class Game : IProfilingDelegate
{

	/// <summary>
	/// Registers a rune as the helper for slot helperIndex. Only the success code is handled, so
	/// any other response calls nothing back.
	/// </summary>
	public static void SetHelperRune(Rune helperRune, int helperIndex, System.Action onSuccess)
	{

		// Both ids stay zero when helperRune is null, so a null rune sends craftId 0 and dragonId
		// 0.
		var feverId = 0;
		var runeId = 0;
		if (helperRune != null)
		{
			runeId = helperRune.runeId;
			feverId = helperRune.feverId;
		}

		var action = "user/set_helper_craft";

		var @params = new Dictionary<string, object> {
			{ "helperIndex", helperIndex },
			{ "craftId", runeId },
			{ "dragonId", feverId },
		}; 

		API.Request(
			action, @params,
			request => {
				RespondChecker.Validate<BaseJson> (
				request, (respondCode, json) => {
					switch (respondCode) {
					case RespondChecker.RESULT_SUCCESS:
						SetUser (json);

						// After SetUser, helperCraftId is copied from the response user.
						// UserInfoUpdated then runs before onSuccess, so listeners already see the
						// new helper when the caller continues.
						runtimeData.user.helperCraftId = json.user.helperCraftId;

						UserInfoUpdated ();
                        RunAction(onSuccess);
						break;
					}
				}
			);
		});	
	}

	/// <summary>
	/// Sells several runes in one request by sending their ids as a single comma-separated string.
	/// </summary>
	public static void SellRunes(Rune[] runes, System.Action onSuccess)
	{
		var runeIds = new List<string>();
		
		foreach (var rune in runes)
		{
			// Ids are turned into strings for joining. For example, runes 3 and 8 give "3,8", and
			// an empty array gives an empty string.
			runeIds.Add(rune.runeId.ToString());
		}
		
		var action = "card/rune_sell";
		
		var @params = new Dictionary<string, object>
		{
			{ "targetIds", string.Join(",", runeIds.ToArray()) },
		}; 
		
		// Uses API.Mode.INSTANT where several calls here use the default overload. Only success is
		// handled, so onSuccess is the only callback this method can reach.
		API.Request(
			action, @params,
			request => {
				RespondChecker.Validate<RuneSell> (
					request, (respondCode, json) => {
					switch (respondCode) {
					case RespondChecker.RESULT_SUCCESS:
						SetUser (json);
						
						// Both runtimeData and json.data are checked before each copy, because the
						// data block can be missing from a successful response. The same two-field
						// copy appears in several methods below.
						if (runtimeData != null && json.data != null)
						{
							runtimeData.userSubNameAquired = json.data.userSubNameAquired;
						}
						if (runtimeData != null && json.data != null)
						{
							runtimeData.progressMissionCompleted = json.data.progressMissionComplete;
						}

						RunAction(onSuccess);
						break;
					}
				}
			);
		}, API.Mode.INSTANT);
	}

	/// <summary>
	/// Follows the same path as SellRunes but sends essence ids to the essence endpoint and parses
	/// an EssenceSell response.
	/// </summary>
	public static void SellEssences(RuneEssence[] essences, System.Action onSuccess)
	{
		var essenceIds = new List<string>();

		foreach (var essence in essences)
		{
			// Essence ids are joined in the same way, so essences 4 and 11 give "4,11".
			essenceIds.Add(essence.runeEssenceId.ToString());
		}

		var action = "card/essence_sell";

		var @params = new Dictionary<string, object>
		{
			{ "targetIds", string.Join(",", essenceIds.ToArray()) },
		};

		API.Request(
			action, @params,
			request => {
				RespondChecker.Validate<EssenceSell> (
					request, (respondCode, json) => {
					switch (respondCode) {
					case RespondChecker.RESULT_SUCCESS:
						SetUser (json);

						if (runtimeData != null && json.data != null)
						{
							runtimeData.userSubNameAquired = json.data.userSubNameAquired;
						}
						if (runtimeData != null && json.data != null)
						{
							runtimeData.progressMissionCompleted = json.data.progressMissionComplete;
						}

						RunAction(onSuccess);
						break;
					}
				}
			);
		}, API.Mode.INSTANT);
	}

	/// <summary>
	/// Requests merit data without parameters. The parsed MeritData is not stored here, and only
	/// success triggers onSuccess.
	/// </summary>
	public static void GetPlayerMeritData(System.Action onSuccess, System.Action onFail)
	{
		var action = "user/merit";
		
		API.Request(
			action,
			request => {
				RespondChecker.Validate<MeritData> (
					request, (respondCode, json) => {
					switch (respondCode) {
					case RespondChecker.RESULT_SUCCESS:
						RunAction(onSuccess);
						break;
					}
				}
				);
			});
	}

	/// <summary>
	/// Loads the player's multiplayer season history into runtimeData.multiplayData.seasonsData.
	/// </summary>
	public static void GetMultiplayRecordSeasons(System.Action onSuccess, System.Action onFail)
	{
		var action = "multiplay/history/seasons";

		var @params = new Dictionary<string, object>();

		API.Request(
			action, @params,
			request => {
			RespondChecker.Validate<MultiplaySeasons> (
				request, (respondCode, json) => {
				switch (respondCode) {
				case RespondChecker.RESULT_SUCCESS:
					// A success response with no data block calls neither callback, while any
					// non-success code calls onFail.
					if(json.data != null)
					{
						// The old list is cleared and then replaced by a new list built from the
						// response array.
						runtimeData.multiplayData.seasonsData.Clear();
						runtimeData.multiplayData.seasonsData = json.data.seasonsData.ToList();
						RunAction(onSuccess);
					}
					break;
				default:
					RunAction(onFail);
					break;
				}
			}
			);
		});

	}

	/// <summary>
	/// Builds five seasons with random statistics and logs each one. Nothing is sent to or read
	/// from the server.
	/// </summary>
	private static List<MultiplaySeasonData> _CreatTestData()
	{
		List<MultiplaySeasonData> dataList = new List<MultiplaySeasonData>();
		for (int i = 0; i < 5; i++)
		{
			MultiplaySeasonData season = new MultiplaySeasonData();
			season.season = i;
			// Each season i spans 2592000 units back from the current timestamp. Season 0 ends now
			// and starts 2592000 earlier, and season 1 ends where season 0 starts, so the seasons
			// are back-to-back.
			season.seasonStartTime = Common.getTimeStamp() - (2592000 * (i + 1));
			season.seasonEndTime = Common.getTimeStamp() - (2592000 * i);
			Debug.Log("(Create) Season Record: " + season.season + "|" + season.seasonStartTime + "|" + season.seasonEndTime);

			UserMultiplayData data = new UserMultiplayData();
			data.averageCombo = UnityEngine.Random.Range(5, 10);
			data.currentStreak = UnityEngine.Random.Range(5, 10);
			data.group = 2;
			data.subGroup = 3;
			data.maxAttack = UnityEngine.Random.Range(50000, 1000000);
			data.maxStreak = data.currentStreak + UnityEngine.Random.Range(0, 5);
			data.rewardScores = UnityEngine.Random.Range(1, 10);
			data.scores = UnityEngine.Random.Range(4000, 10000);
			data.totalCombo = UnityEngine.Random.Range(1000, 1500);
			data.totalPlayed = 100;
			// Unity's integer Random.Range excludes its maximum, so totalCompleted lies between 0
			// and 99.
			data.totalCompleted = UnityEngine.Random.Range(0, data.totalPlayed);
			data.totalRounds = data.totalPlayed * 5;
			// wins is drawn below totalCompleted. When totalCompleted is 0, Range(0, 0) returns 0.
			data.wins = UnityEngine.Random.Range(0, data.totalCompleted); ;
			// The win rate is divided by totalPlayed, which is 100, so 37 wins gives 0.37.
			data.winRate = (float)data.wins / (float)data.totalPlayed;
			season.multiplayRecord = data;
			dataList.Add(season);
			Debug.Log("dataList Added: " + i);
		}


		return dataList;
	}

	/// <summary>
	/// Fetches the player's guild war state and stores it through SetGuildWarData before onSuccess.
	/// Any other code calls onFail.
	/// </summary>
	public static void EnterGuildWarPanel(System.Action onSuccess, System.Action onFail)
	{
		var action = "guild/warMission/info";
		
		API.Request(
			action,
			request => {
			RespondChecker.Validate<GuildWarUserData> (
				request, (respondCode, json) => {
				switch (respondCode) {
				case RespondChecker.RESULT_SUCCESS:
					SetGuildWarData(json);
					RunAction(onSuccess);
					break;
				default:
					RunAction(onFail);
					break;
				}
			}
			);
		});
	}

	/// <summary>
	/// Looks up the current guild war mission and applies its settings through
	/// UpdateGuildWarMissionSettings.
	/// </summary>
	public static void GetGuildWarMission(System.Action onSuccess, System.Action onFail)
	{
		var action = "guild/warMission/search";

		API.Request(
			action,
			request => {
			RespondChecker.Validate<GuildWarMission> (
				request, (respondCode, json) => {
				switch (respondCode) {
				case RespondChecker.RESULT_SUCCESS:
					UpdateGuildWarMissionSettings(json);
					RunAction(onSuccess);
					break;
				// When no mission exists, the controller's battle list is cleared and onSuccess
				// still runs, so callers see this as a valid empty state.
				case RespondChecker.ERROR_GUILD_WAR_MISSION_NOT_FOUND:
					GuildWarController.GetInstance().ClearBattleList();
					RunAction(onSuccess);
					break;
				}
			}
			);
		});
	}

	/// <summary>
	/// Enters the current mission. Only success triggers a callback, and every other code falls
	/// into the empty default.
	/// </summary>
	public static void EnterGuildWarMission(System.Action onSuccess, System.Action onFail)
	{
		var action = "guild/warMission/enter";
		
		API.Request(
			action,
			request => {
			RespondChecker.Validate<GuildWarMission> (
				request, (respondCode, json) => {
				switch (respondCode) {
				case RespondChecker.RESULT_SUCCESS:
					RunAction(onSuccess);
					break;
				default:
					break;
				}
			}
			);
		});
	}

	/// <summary>
	/// Reports the mission as completed. Only success calls onSuccess, and other codes do nothing.
	/// </summary>
	public static void CompleteGuildWarMission(System.Action onSuccess, System.Action onFail)
	{
		var action = "guild/warMission/complete";
		
		API.Request(
			action,
			request => {
			RespondChecker.Validate<GuildWarMission> (
				request, (respondCode, json) => {
				switch (respondCode) {
				case RespondChecker.RESULT_SUCCESS:
					RunAction(onSuccess);
					break;
				default:
					break;
				}
			}
			);
		});
	}

	/// <summary>
	/// Reports the mission as failed. As with entering and completing, only success calls
	/// onSuccess.
	/// </summary>
	public static void FailGuildWarMission(System.Action onSuccess, System.Action onFail)
	{
		var action = "guild/warMission/fail";

		API.Request(
			action,
			request => {
			RespondChecker.Validate<GuildWarMission> (
				request, (respondCode, json) => {
				switch (respondCode) {
				case RespondChecker.RESULT_SUCCESS:
					RunAction(onSuccess);
					break;
				default:
					break;
				}
			}
			);
		});
	}

	/// <summary>
	/// Sends a release request for a floor. battleId is always included and takes its default when
	/// the caller leaves it out.
	/// </summary>
	public static void ReleaseGuildWarFloor(System.Action onSuccess, System.Action onFail, string battleId = "")
	{
		var action = "guild/warMission/release";

		var @params = new Dictionary<string, object>
		{
			{ "battleId", battleId},
		};

		API.Request(
			action, @params,
			request => {
		}
		);
	}

	/// <summary>
	/// Fetches the claimable guild war rewards and passes json.data.rewards to the
	/// GuildWarController singleton.
	/// </summary>
	public static void GetGuildWarRewardList(System.Action onSuccess, System.Action onFail)
	{
		var action = "guild/warMission/reward_list";
		
		API.Request(
			action,
			request => {
			RespondChecker.Validate<UserRewardList> (
				request, (respondCode, json) => {
				switch (respondCode) {
				case RespondChecker.RESULT_SUCCESS:
					GuildWarController.GetInstance().UpdateRewardList(json.data.rewards);
					RunAction(onSuccess);
					break;
				// A missing mission is reported through onFail. Other unhandled codes call
				// nothing.
				case RespondChecker.ERROR_GUILD_WAR_MISSION_NOT_FOUND:
					RunAction(onFail);
					break;
				}
			}
			);
		});
	}


	/// <summary>
	/// Claims one reward, or every mission reward when isAllClaim is set. onSuccess receives the
	/// diamond amount, new card ids, new stackable ids and the soul amount, in that order.
	/// </summary>
	public static void ClaimGuildWarReward(string rewardId, bool isAllClaim,
		System.Action<int, List<int>, List<int>, int> onSuccess, System.Action onFail)
	{
		var action = "guild/warMission/reward_claim";
		var @params = new Dictionary<string, object>
		{
			{"rewardId", rewardId},
		};
		// claimMission is added only when it is true, so single claims send rewardId alone.
		if (isAllClaim) @params.Add("claimMission", isAllClaim);
		
		API.Request(
			action, @params,
			request => {
			RespondChecker.Validate<UserRewardList> (
				request, (respondCode, json) => {
				switch (respondCode) {
				case RespondChecker.RESULT_SUCCESS:
					// These defaults of zero and empty lists let onSuccess receive valid arguments
					// even when the response has no data block.
					var diamond = 0;
					var newMonsterId = new List<int>();
					var newStackableMonsterId = new List<int>();
					var soulAmount = 0;
					
					// Stackable monster ids are marked as new before SetUser applies the response
					// user.
					if (json.data != null && json.data.stackableMonsterIds != null)
					{
						newStackableMonsterId = json.data.stackableMonsterIds.ToList();
						UpdateIsNewStackableMonsters(newStackableMonsterId);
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
					
					if (json.data != null) {
						SetRewards(json.data.rewards);
						// A full cardIds array takes priority over a single card. For example,
						// cardIds [5, 9] gives [5, 9], while only card 5 gives [5].
						if (json.data.cardIds != null)
						{
							newMonsterId = (json.data.cardIds).ToList();
						}
						else if (json.data.card != null)
						{
							newMonsterId.Add(json.data.card.cardId);
						}
						
						diamond = json.data.diamondCompensated;
					}
					
					if (json.data != null) soulAmount = json.data.claimedSoul;
					
					// Simple user data is stored after every runtime update, so what is saved
					// matches what onSuccess reports.
					StoreSimpleUserData();
					RunAction(onSuccess, diamond, newMonsterId, newStackableMonsterId, soulAmount);
					break;
				case RespondChecker.ERROR_GUILD_WAR_MISSION_NOT_FOUND:
					RunAction(onFail);
					break;
				}
			}
			);
		});
	}

	/// <summary>
	/// Posts a comment on a guild war mission. Both the comment text and battleId are always sent.
	/// </summary>
	public static void CommentGuildWarMission(System.Action onSuccess, System.Action onFail, string commentMsg, string battleId = "")
	{
		var @params = new Dictionary<string, object>();
		@params.Add("comment", commentMsg);
		@params.Add("battleId", battleId);

		var action = "guild/warMission/comment";

		API.Request(
			action, @params,
			request => {
				RespondChecker.Validate<BaseJson>(
					request, (respondCode, json) => {
						switch (respondCode) {
							case RespondChecker.RESULT_SUCCESS:
							// A mission that has not started yet is handled the same as success,
							// so onSuccess runs for both codes.
							case RespondChecker.ERROR_WARMISSION_NOT_STARTED:
								RunAction(onSuccess);
								break;
						}
					}
				);
			}
		);
	}

	/// <summary>
	/// Loads the helpers available in the guild war. The not-started code is treated like success
	/// here as well.
	/// </summary>
	public static void GetHelperListInGuildWar(System.Action onSuccess, System.Action onFail)
	{
		var action = "guild/warMission/helpers";
		
		API.Request(
			action,
			request => {
			RespondChecker.Validate<AllUserList> (
				request, (respondCode, json) => {
				switch (respondCode) {
				case RespondChecker.RESULT_SUCCESS:
				case RespondChecker.ERROR_WARMISSION_NOT_STARTED:
					// A non-empty server message is cached under CUSTOM_MESSAGE before the helper
					// list is applied, so the UI can read it once onSuccess runs.
					if (!string.IsNullOrEmpty(json.message))
					{
						runtimeData.SetLocalParameterCache(LocalParameterKey.CUSTOM_MESSAGE, json.message);
					}
					SetGuildWarHelperList(json);
					RunAction(onSuccess);
					break;
				}
			}
			);
		});
	}

	/// <summary>
	/// Fetches the missions that can be created and hands the whole response to
	/// GuildWarController.SetupAvailableMissionList. Any other code calls onFail.
	/// </summary>
	public static void GetGuildWarMissionList(System.Action onSuccess, System.Action onFail)
	{
		var action = "guild/warMission/create_list";

		API.Request(
			action,
			request => {
				RespondChecker.Validate<GuildWarMissionList> (
					request, (respondCode, json) => {
						switch (respondCode) {
						case RespondChecker.RESULT_SUCCESS:
							GuildWarController.GetInstance().SetupAvailableMissionList(json);
							RunAction(onSuccess);
							break;
						default:
							RunAction(onFail);
							break;
						}
					}
			);
		});
	}

	/// <summary>
	/// Sets the card this user lends as a guild helper, sent under helperCardId. On success it
	/// refreshes the user and the two runtime fields in the same way as the sell methods.
	/// </summary>
	public static void UpdateGuildHelper(int helperId, System.Action onSuccess, System.Action onFail)
	{
		var action = "guild/helper_update";
		
		var @params = new Dictionary<string, object>
		{
			{ "helperCardId", helperId }
		}; 
		
		API.Request(
			action, @params,
			request => {
				RespondChecker.Validate<AllUserList> (
					request, (respondCode, json) => {
					switch (respondCode) {
					case RespondChecker.RESULT_SUCCESS:
						SetUser (json);
						
						if (runtimeData != null && json.data != null)
						{
							runtimeData.userSubNameAquired = json.data.userSubNameAquired;
						}
						if (runtimeData != null && json.data != null)
						{
							runtimeData.progressMissionCompleted = json.data.progressMissionComplete;
						}
						
						RunAction(onSuccess);
						break;
					}
				}
			);
		});
	}
	
	/// <summary>
	/// Sets the guild craft in the same way as SetHelperRune but without a slot index. A null rune
	/// again sends zeros for both ids.
	/// </summary>
	public static void UpdateGuildCraft(Rune helperRune, System.Action onSuccess, System.Action onFail)
	{
		var action = "guild/craft_update";
		
		var feverId = 0;
		var runeId = 0;
		if (helperRune != null)
		{
			runeId = helperRune.runeId;
			feverId = helperRune.feverId;
		}
		
		var @params = new Dictionary<string, object> {
			{ "craftId", runeId },
			{ "dragonId", feverId },
		}; 
		
		API.Request(
			action, @params,
			request => {
				RespondChecker.Validate<AllUserList> (
					request, (respondCode, json) => {
					switch (respondCode) {
					case RespondChecker.RESULT_SUCCESS:
						SetUser (json);
						
						if (runtimeData != null && json.data != null)
						{
							runtimeData.userSubNameAquired = json.data.userSubNameAquired;
						}
						if (runtimeData != null && json.data != null)
						{
							runtimeData.progressMissionCompleted = json.data.progressMissionComplete;
						}
						
						RunAction(onSuccess);
						break;
					}
				}
				);
			});
	}

	/// <summary>
	/// Logs into guild warfare, showing the network wait state while the request is pending.
	/// </summary>
	public static void GuildWarfareLogin(System.Action onSuccess, System.Action onFail)
	{
		NetworkWaiting(null);
		
		var action = "guild/warfare/login";
		
		API.Request(
			action,
			request => {
			RespondChecker.Validate<GuildWarfareLogin> (
				request, (respondCode, json) => {
				// NetworkCompleted runs before the switch, so the wait state ends for every
				// response code, including failures.
				NetworkCompleted (null);
				switch (respondCode) {
				case RespondChecker.RESULT_SUCCESS:
					// SetUser runs first, then the warfare user and warfare detail are taken from
					// the same response.
					SetUser(json);
					SetGuildWarfareUser(json.user.guild.warfareUser);
					SetGuildWarfareDetail(json.data.warfareDetail);
					RunAction(onSuccess);
					break;
				default:
					RunAction(onFail);
					break;
				}
			}
			);
		});
	}

	/// <summary>
	/// Picks a stamina mode by count. The wait state always ends, but only success calls back.
	/// </summary>
	public static void GuildWarfareSelectStaminaMode(int staminaCount, System.Action onSuccess, System.Action onFail )
	{
		NetworkWaiting (null);
		
		var action = "guild/warfare/selectMode";
		
		var @params = new Dictionary<string, object> {
			{ "staminaCount", staminaCount}
		};

		API.Request( action, @params,
			request=>{
				RespondChecker.Validate<BaseJson> (
					request, (respondCode, json) => {	
						NetworkCompleted (null);
						switch (respondCode) {
						case RespondChecker.RESULT_SUCCESS:
							SetUser(json);
							RunAction(onSuccess);
							break;
						}
					}
				);
		});
	}

	/// <summary>
	/// Loads guild warfare info for runtimeData.user.guildId, so the user must already be loaded
	/// before this call.
	/// </summary>
	public static void GuildWarfareGetInfo(System.Action onSuccess, System.Action onFail)
	{
		NetworkWaiting (null);

		var action = "guild/warfare/info";
		
		var @params = new Dictionary<string, object> {
			{ "guildId", runtimeData.user.guildId}
		};
		
		API.Request( action, @params,
		            request=>{
			RespondChecker.Validate<GuildWarfareInfo> (
				request, (respondCode, json) => {
				NetworkCompleted (null);
				switch (respondCode) {
				case RespondChecker.RESULT_SUCCESS:
					// A success response with no guild members is reported as a failure, and the
					// return skips every later step.
					if(json.data.alluserList == null || json.data.alluserList.Length == 0 )
					{
						RunAction(onFail);
						return;
					}

					// Members are set first, then the warfare info and this user's warfare record,
					// all before onSuccess.
					SetUserGuildMembers(json.data.alluserList);
					SetGuildWarfareInfo(json);
					SetGuildWarfareUser(json.user.guild.warfareUser);
					RunAction(onSuccess);
					break;
				default:
					RunAction(onFail);
					break;
				}
			}
			);
		});
	}

	/// <summary>
	/// Loads one floor's details, sending groupId under the key gpId.
	/// </summary>
	public static void GuildWarfareFloorInfo(int groupId, System.Action onSuccess, System.Action onFail)
	{
		NetworkWaiting (null);
		
		var action = "guild/warfare/floorInfo";
		
		var @params = new Dictionary<string, object> {
			{ "gpId", groupId}
		};
		
		API.Request( action, @params,
		            request=>{
			RespondChecker.Validate<GuildWarfareFloorDetails> (
				request, (respondCode, json) => {
				NetworkCompleted (null);
				switch (respondCode) {
				case RespondChecker.RESULT_SUCCESS:
					SetGuildWarfareFloorInfo(json);
					RunAction(onSuccess);
					break;
				default:
					RunAction(onFail);
					break;
				}
			}
			);
		});
	}

	/// <summary>
	/// Switches a card to another supreme evolve form, then refreshes the user from the response
	/// before onSuccess.
	/// </summary>
	public static void SupremeEvolveSwitch(int sourceCardId, int targetEvolveMonsterId, 
		System.Action onSuccess, System.Action onFail)
	{
		var action = "card/supreme_evovle_switch";
		
		var @params = new Dictionary<string, object> {
			{ "sourceCardId", sourceCardId},
			{ "targetEvolveId", targetEvolveMonsterId},
		};
		
		API.Request(
			action, @params,
			request => {
			RespondChecker.Validate<BaseJson> (
				request, (respondCode, json) => {
				switch (respondCode) {
				case RespondChecker.RESULT_SUCCESS:
					SetUser(json);
					RunAction(onSuccess);
					break;
				default:
					RunAction(onFail);
					break;
				}
			}
			);
		});
	}

	/// <summary>
	/// Sets a guild's description and refreshes the user on success. Any other code calls onFail.
	/// </summary>
	public static void SetGuildDescription(int guildId, string description, System.Action onSuccess, System.Action onFail)
	{
		var action = "guild/description/set";
		
		var @params = new Dictionary<string, object> {
			{ "guildId", guildId},
			{ "description", description}
		};
		
		API.Request(
			action, @params,
			request => {
			RespondChecker.Validate<BaseJson> (
				request, (respondCode, json) => {
				switch (respondCode) {
				case RespondChecker.RESULT_SUCCESS:
					SetUser(json);
					RunAction(onSuccess);
					break;
				default:
					RunAction(onFail);
					break;
				}
			}
			);
		});
	}

	/// <summary>
	/// Rents a helper and logs the call before sending it.
	/// </summary>
	public static void HelperRent(int rentTargetId, System.Action onSuccess, System.Action onFail)
	{
		Debug.Log("1. Call API: Helper Rent.");
		
		var action = "user/helper_rent";
		
		var @params = new Dictionary<string, object> {
			{ "rentTarget", rentTargetId},
		};
		
		API.Request(
			action, @params,
			request => {
			RespondChecker.Validate<BaseJson> (
				request, (respondCode, json) => {
				switch (respondCode) {
				case RespondChecker.RESULT_SUCCESS:
					// This flag is set before SetUser and onSuccess so that later code knows to
					// refresh the helper list.
					runtimeData.rentHelperShouldUpdateHelperList = true;
					
					SetUser(json);
					RunAction(onSuccess);
					break;
				default:
					RunAction(onFail);
					break;
				}
			}
			);
		});
	}
	
	/// <summary>
	/// Buys the merchant item with the given id, sent under the key id, and refreshes the user on
	/// success.
	/// </summary>
	public static void PurchaseMerchantItem(int itemId, System.Action onSuccess, System.Action onFail)
	{
		var action = "user/merchant_purchase";
		
		var @params = new Dictionary<string, object> {
			{ "id", itemId}
		};
		
		API.Request(
			action, @params,
			request => {
			RespondChecker.Validate<BaseJson> (
				request, (respondCode, json) => {
				switch (respondCode) {
				case RespondChecker.RESULT_SUCCESS:
					SetUser(json);
					RunAction(onSuccess);
					break;
				default:
					RunAction(onFail);
					break;
				}
			}
			);
		});
	}
	
	/// <summary>
	/// Sends a favourite request in SLIENT mode with no response handler, so neither callback is
	/// invoked.
	/// </summary>
	public static void FavouriteFriend(int targetId, System.Action onSuccess, System.Action onFail)
	{
		var action = "user/friend/favourite";
		var @params = new Dictionary<string, object>{{"targetId", targetId}};
		
		API.Request(action, @params, API.Mode.SLIENT);
	}
	
	/// <summary>
	/// Deletes a mail item, sending targetId under the key targetUid. Success calls onSuccess and
	/// any other code calls onFail.
	/// </summary>
	public static void DeleteMail(int targetId, System.Action onSuccess, System.Action onFail)
	{
		var action = "mail/delete";
		var @params = new Dictionary<string, object>{{"targetUid", targetId}};
		
		API.Request(
			action, @params,
			request => {
				RespondChecker.Validate<BaseJson> (
					request, (respondCode, json) => {
					switch (respondCode) {
					case RespondChecker.RESULT_SUCCESS:
						RunAction (onSuccess);
						break;

					default:
						RunAction (onFail);
						break;
					}
				}
				);
		});
	}

	/// <summary>
	/// Requests the mail recipient list. The parsed AllUserList is not stored here, so the result
	/// only signals success or failure.
	/// </summary>
	public static void GetRecipients(System.Action onSuccess, System.Action onFail)
	{
		var action = "mail/recipientslist";
		
		API.Request(
			action,
			request => {
				RespondChecker.Validate<AllUserList> (
					request, (respondCode, json) => {
					switch (respondCode) {
					case RespondChecker.RESULT_SUCCESS:
						RunAction(onSuccess);
						break;

					default:
						RunAction(onFail);
						break;
					}
				});
		});
	}

	/// <summary>
	/// Fetches the score history for a stage and stores json.data.scoreMsg in
	/// runtimeData.TGSScoreHistory before onSuccess.
	/// </summary>
	public static void GetFloorScore(int stageId, System.Action onSuccess, System.Action onFail)
	{
		var action = "floor/scoreGet";

		var @params = new Dictionary<string, object> {
			{ "stageId", stageId }
		};

		API.Request(
			action, @params,
			request => {
			RespondChecker.Validate<TGSScore>(
				request, (respondCode, json) => {
				switch (respondCode) {
				case RespondChecker.RESULT_SUCCESS:
					runtimeData.TGSScoreHistory = json.data.scoreMsg;
                    RunAction(onSuccess);
                    break;
				default:
					RunAction(onFail);
					break;
				}
			});
		}, API.Mode.INSTANT);
	}
	
	//!@brief 提交Minigames的分數
	//!@param score 分數
	public static void SubmitMinigameScore (int score, System.Action onSuccess) 
	{
		// The score is sent as completeLevel. The "#.#0" format gives at least two decimals, so a
		// version of 3.5 is sent as "3.50".
		var action = "user/miniGame";
		var @params = new Dictionary<string, object>
		{
			{"completeLevel", score},
			{"miniGameVersion", VersionConfig.VERSION.ToString ("#.#0")}
		};
		
		// Sent in SLIENT_WITHOUT_HANDLE mode. Only success refreshes the user and calls back.
		API.Request (
			action, @params, 
			request => {
				RespondChecker.Validate<BaseJson> (request, (respondCode, json) => {
					switch (respondCode) {
						case RespondChecker.RESULT_SUCCESS:
							SetUser (json);
							RunAction (onSuccess);
							break;
					}
				});
		}, API.Mode.SLIENT_WITHOUT_HANDLE);
	}

	/// <summary>
	///    Fuse the craft.
	/// </summary>
	/// <param name="targetType">Target type.</param>
	/// <param name="targetRare">Target rare.</param>
	/// <param name="sourceType">Source type.</param>
	/// <param name="sourceIds">Source identifiers.</param>
	public static void MergeCraft(int targetType, int targetRare, int[] sourceType, int[] sourceIds,
	                              Action<int, int> onSuccess, System.Action onFail)
	{
		// The two arrays are sent as comma-separated strings, so sourceType [1, 2] becomes "1,2".
		var action = "card/craft_merge";
		
		var @params = new Dictionary<string, object> {
			{ "targetType", targetType },
			{ "targetRare", targetRare },
			{ "sourceType", string.Join (",", sourceType.Select (x => x.ToString ()).ToArray ()) },
			{ "sourceIds", string.Join (",", sourceIds.Select (x => x.ToString ()).ToArray ()) },
		};
		
		API.Request(
			action, @params,
			request => {
		    RespondChecker.Validate<MergeCompleteResult> (
				request, (respondCode, json) => {
				switch (respondCode) {
				case RespondChecker.RESULT_SUCCESS:
					// Both values stay zero when the response has no data block. onSuccess
					// receives the target id first and the result type second, after SetUser.
					var targetId	= 0;
					var resultType	= 0;

					if( json.data != null )
					{
						targetId		= json.data.targetId;
						resultType		= json.data.targetType;
					}

					SetUser (json);
					RunAction (onSuccess, targetId, resultType);
					break;
				default:
					RunAction(onFail);
					break;
				}
			}
			);
		}, API.Mode.NORMAL);
	}
}
