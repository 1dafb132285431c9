/*
 * Static client wrappers that send account actions to the game server. They cover kuji resets,
 * capacity extensions, name changes, the helper card, friends, helper lists, mail contacts,
 * rewards, achievements, chat, rankings and redeem codes. Each method builds a body dictionary
 * keyed by server parameter names and may first run a local check that can end the call before any
 * request. It then calls API.Request, whose callback passes the response through
 * RespondChecker.Validate into a typed GameJSON class. On the OK code it copies returned fields
 * into the shared static runtimeData, usually persists and notifies, then runs the caller's
 * callback. Many methods run no callback at all for non-OK codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public partial class Game : TOSProfiler.IProfilingDelegate {

	#region [ KUJI ]

	/// <summary>
	/// Two local guards run in order before any request. The diamond cost comes from
	/// runtimeData.consumeOption.kujiResetCost, and only if that passes is the user's reset count
	/// compared with info.allowResetCount. Because diamonds are checked first, a user who is both
	/// short of diamonds and at the reset cap gets onInsufficentAmount.
	/// </summary>
	public static void KujiReset(GameJSON.KujiDrawInfo info, GameJSON.KuJiDrawUser user, Action onSuccess, Action onInsufficentAmount, Action notAllowReset) {
		if (CheckUserOutOfDiamond(runtimeData.consumeOption.kujiResetCost)) {
			RunAction(onInsufficentAmount);
			return;
		}

		// A null user skips the cap check entirely. With allowResetCount 3 and kujiResetCount 3,
		// notAllowReset runs and nothing is sent.
		if (user != null && user.kujiResetCount >= info.allowResetCount) {
			RunAction(notAllowReset);
			return;
		}

		// Only the event id is sent.
		Dictionary<string, object> body = new Dictionary<string, object>{
			{ "eventId", info.id },
		};

		API.Request(
				"user/kuji/Reset",
				body,
				(URLRequest request) => {
					RespondChecker.Validate<GameJSON.BaseJson>(request, (int respondCode, GameJSON.BaseJson json) => {
						if (respondCode == ResponseCode.OK) {
							// consumeOption is replaced along with the kuji state, so the next
							// call's cost check uses whatever kujiResetCost the server now
							// returns. A non-OK code runs no callback.
							runtimeData.kujiDrawUser = json.user.kujiDraw;
							runtimeData.consumeOption = json.user.consumeOptions;

							RunAction(onSuccess);
						}
					});
				});
	}
	#endregion

	#region [ PLAYER ]


	/// <summary>
	/// number is turned into an extend count by integer division by 5, and the same quotient is
	/// both sent and used for the diamond check. For example, 10 gives extendAmount 2 and checks 2
	/// diamonds, 7 gives 1, and anything below 5 gives 0.
	/// </summary>
	public static void ExtendRuneBox(int number, Action onSuccess, Action onInsufficentDiamond) {

		Dictionary<string, object> body = new Dictionary<string, object>{
			{ "extendAmount", number/5 },
		};

		if (CheckUserOutOfDiamond(number / 5)) {
			RunAction(onInsufficentDiamond);
			return;
		}

		API.Request(
				"user/diamond/extend_rune_box",
				body,
				(URLRequest request) => {
					RespondChecker.Validate<GameJSON.BaseJson>(request, (int respondCode, GameJSON.BaseJson json) => {
						if (respondCode == ResponseCode.OK) {
							// Both the capacity fields and the inventory containers (through
							// SetCapacity) are updated from the response.
							runtimeData.user.diamond = json.user.diamond;
							runtimeData.user.runesInventoryCapacity = json.user.runesInventoryCapacity;
							runtimeData.user.runesEssenceInventoryCapacity = json.user.runesInventoryCapacity;
							runtimeData.user.runesInventory.SetCapacity(json.user.runesInventoryCapacity);
							runtimeData.user.runesEssenceInventory.SetCapacity(json.user.runesInventoryCapacity);

							// The data is stored and UserInfoUpdated is called before onSuccess,
							// so the callback and any listeners see the new diamond and capacity
							// values.
							StoreSimpleUserData();
							UserInfoUpdated();

							RunAction(onSuccess);
						}
					});
				});
	}

	/// <summary>
	/// Uses the same divide-by-5 rule as ExtendRuneBox for both the sent amount and the diamond
	/// check, but changes only inventoryCapacity.
	/// </summary>
	public static void ExtendBox(int number, Action onSuccess, Action onInsufficentDiamond) {
		Dictionary<string, object> body = new Dictionary<string, object>{
			{ "extendAmount", number/5 },
		};

		if (CheckUserOutOfDiamond(number / 5)) {
			RunAction(onInsufficentDiamond);
			return;
		}

		API.Request(
				"user/diamond/extend_box",
				body,
				(URLRequest request) => {
					RespondChecker.Validate<GameJSON.BaseJson>(request, (int respondCode, GameJSON.BaseJson json) => {
						if (respondCode == ResponseCode.OK) {
							runtimeData.user.diamond = json.user.diamond;
							runtimeData.user.inventoryCapacity = json.user.inventoryCapacity;

							StoreSimpleUserData();
							UserInfoUpdated();

							RunAction(onSuccess);
						}
					});
				});
	}


	/// <summary>
	/// The local check asks for a fixed 1 diamond, and the request carries no body. Unlike the
	/// other extend methods it reports non-OK codes through onFailed, and it does not call
	/// StoreSimpleUserData.
	/// </summary>
	public static void ExtendTeam(Action onSuccess, Action onFailed, Action onInsufficentDiamond) {

		if (CheckUserOutOfDiamond(1)) {
			RunAction(onInsufficentDiamond);
			return;
		}

		API.Request(
				"user/diamond/extend_team",
				(URLRequest request) => {
					RespondChecker.Validate<GameJSON.BaseJson>(request, (int respondCode, GameJSON.BaseJson json) => {
						if (respondCode == ResponseCode.OK) {
							runtimeData.user.diamond = json.user.diamond;
							runtimeData.user.teamRoom = json.user.teamRoom;

							UserInfoUpdated();

							RunAction(onSuccess);
						} else {
							RunAction(onFailed);
						}
					});
				});
	}

	/// <summary>
	/// Same fixed 1-diamond check as ExtendTeam, but a non-OK response runs no callback.
	/// </summary>
	public static void ExtendFriend(Action onSuccess, Action onInsufficentDiamond) {

		if (CheckUserOutOfDiamond(1)) {
			RunAction(onInsufficentDiamond);
			return;
		}

		API.Request(
				"user/diamond/extend_friend",
				(URLRequest request) => {
					RespondChecker.Validate<GameJSON.BaseJson>(request, (int respondCode, GameJSON.BaseJson json) => {
						if (respondCode == ResponseCode.OK) {
							runtimeData.user.diamond = json.user.diamond;
							runtimeData.user.friendsCapacity = json.user.friendsCapacity;

							StoreSimpleUserData();
							UserInfoUpdated();

							RunAction(onSuccess);
						}
					});
				});
	}

	/// <summary>
	/// The null guard covers only the subNameId assignment. SetUser, storing, notifying and
	/// onSuccess still run after it.
	/// </summary>
	public static void ChangeSubName(int subNameId, Action onSuccess) {

		string apiPath = "user/change_subname";
		Dictionary<string, object> body = new Dictionary<string, object>();

		body.Add("subNameId", subNameId);

		API.Request(
				apiPath,
				body,
				(URLRequest request) => {
					RespondChecker.Validate<GameJSON.BaseJson>(request, (int respondCode, GameJSON.BaseJson json) => {
						if (respondCode == ResponseCode.OK) {
							if (runtimeData != null && runtimeData.user != null) {
								runtimeData.subNameId = json.user.subNameId;
							}

							SetUser(json);

							StoreSimpleUserData();
							UserInfoUpdated();
							RunAction(onSuccess);
						}
					});
				});
	}

	/// <summary>
	/// Only the name is copied from the returned user, and other user fields stay as they were
	/// locally.
	/// </summary>
	public static void ChangeName(string newName, Action onSuccess) {

		string apiPath = "user/change_name";
		Dictionary<string, object> body = new Dictionary<string, object>();

		body.Add("name", newName);

		API.Request(
				apiPath,
				body,
				(URLRequest request) => {
					RespondChecker.Validate<GameJSON.BaseJson>(request, (int respondCode, GameJSON.BaseJson json) => {
						if (respondCode == ResponseCode.OK) {

							runtimeData.user.name = json.user.name;

							StoreSimpleUserData();
							UserInfoUpdated();
							RunAction(onSuccess);
						}
					});
				});
	}

	#endregion

	#region [ Team ]

	/// <summary>
	/// helperCard.cardId is read while building the body, so helperCard must not be null. After
	/// SetUser applies the returned user, helperCardId is assigned again explicitly.
	/// </summary>
	public static void SetHelperCard(Card helperCard, int helperIndex, Action onSuccess) {
		string apiPath = "user/set_helper";
		Dictionary<string, object> body = new Dictionary<string, object>();

		body.Add("cardId", helperCard.cardId);
		body.Add("helperIndex", helperIndex);

		API.Request(
				apiPath,
				body,
				(URLRequest request) => {
					RespondChecker.Validate<GameJSON.BaseJson>(request, (int respondCode, GameJSON.BaseJson json) => {
						if (respondCode == ResponseCode.OK) {
							SetUser(json);

							runtimeData.user.helperCardId = json.user.helperCardId;

							UserInfoUpdated();
							RunAction(onSuccess);
						}
					});
				});

	}

	#endregion

	#region [ Friend ]

	/// <summary>
	/// Failures reach onFailed with an int. A non-OK response passes its code, while an OK response
	/// with no user passes 7, the same value ClaimReward and StartConversation handle as a separate
	/// case.
	/// </summary>
	public static void SearchFriend(int uid, Action<Helper> onSuccess, Action<int> onFailed) {

		string apiPath = "user/search";
		Dictionary<string, object> body = new Dictionary<string, object>();

		body.Add("targetUid", uid);

		API.Request(
				apiPath,
				body,
				(URLRequest request) => {
					RespondChecker.Validate<GameJSON.UserSearch>(request, (int respondCode, GameJSON.UserSearch json) => {
						if (respondCode == ResponseCode.OK) {
							if (json.data.user == null) {
								RunAction<int>(onFailed, 7);
								return;
							}

							Helper helper = new Helper(json.data.user);
							RunAction<Helper>(onSuccess, helper);
						} else {
							RunAction<int>(onFailed, respondCode);
						}
					});
				});
	}

	/// <summary>
	/// On OK the stored friend request list is replaced through SetUserFriendRequest. There is no
	/// failure callback.
	/// </summary>
	public static void GetFriendRequests(Action onSuccess) {

		string apiPath = "user/request/list";

		API.Request(
				apiPath,
				(URLRequest request) => {
					RespondChecker.Validate<GameJSON.AllUserList>(request, (int respondCode, GameJSON.AllUserList json) => {
						if (respondCode == ResponseCode.OK) {
							SetUserFriendRequest(json.data.alluserList);
							RunAction(onSuccess);
						}
					});
				});

	}

	/// <summary>
	/// Instead of reloading the data, the local state is patched. Every pending request with this
	/// uid is removed and totalFriends goes up by one. runtimeData.friends is not touched here;
	/// GetFriends reloads it.
	/// </summary>
	public static void AcceptFriendRequest(int targetUid, Action onSuccess, Action<int> onFailed) {
		string apiPath = "user/request/accept";
		Dictionary<string, object> body = new Dictionary<string, object>();

		body.Add("targetUid", targetUid);

		API.Request(
				apiPath,
				body,
				(URLRequest request) => {
					RespondChecker.Validate<GameJSON.UserAcceptFriendRequest>(request, (int respondCode, GameJSON.UserAcceptFriendRequest json) => {
						if (respondCode == ResponseCode.OK) {

							runtimeData.friendRequests.RemoveAll((Helper user) => { return user.uid == targetUid; });
							runtimeData.user.totalFriends++;
							RunAction(onSuccess);
						} else {
							RunAction<int>(onFailed, respondCode);
						}
					});
				});
	}

	/// <summary>
	/// Removes every pending request with this uid but leaves the friend count unchanged. A non-OK
	/// code runs no callback.
	/// </summary>
	public static void RemoveFriendRequest(int targetUid, Action onSuccess) {
		string apiPath = "user/request/remove";
		Dictionary<string, object> body = new Dictionary<string, object>();

		body.Add("targetUid", targetUid);

		API.Request(
				apiPath,
				body,
				(URLRequest request) => {
					RespondChecker.Validate<GameJSON.UserRemoveFriendRequest>(request, (int respondCode, GameJSON.UserRemoveFriendRequest json) => {
						if (respondCode == ResponseCode.OK) {
							runtimeData.friendRequests.RemoveAll((Helper user) => { return user.uid == targetUid; });
							RunAction(onSuccess);
						}
					});
				});
	}

	/// <summary>
	/// Only the response code is used; the returned body is ignored.
	/// </summary>
	public static void SendFriendRequest(int targetUid, Action onSuccess, Action<int> onFailed) {
		string apiPath = "user/request/send";
		Dictionary<string, object> body = new Dictionary<string, object>();

		body.Add("targetUid", targetUid);

		API.Request(
				apiPath,
				body,
				(URLRequest request) => {
					RespondChecker.Validate<GameJSON.UserFriends>(request, (int respondCode, GameJSON.UserFriends json) => {
						if (respondCode == ResponseCode.OK) {
							RunAction(onSuccess);
						} else {
							RunAction<int>(onFailed, respondCode);
						}
					});
				});
	}

	/// <summary>
	/// Same endpoint and body as SendFriendRequest, but sent in API.Mode.SLIENT_WITHOUT_HANDLE with
	/// no response callback, so the caller learns nothing about the outcome.
	/// </summary>
	public static void SendFriendRequestInBackground(int targetUid) {
		string apiPath = "user/request/send";
		Dictionary<string, object> body = new Dictionary<string, object>();

		body.Add("targetUid", targetUid);

		API.Request(
				apiPath,
				body,
				API.Mode.SLIENT_WITHOUT_HANDLE);
	}

	/// <summary>
	/// On OK the returned user is applied first, then the subname and mission fields (only when
	/// data is present), and finally the request list is replaced with the returned alluserList.
	/// </summary>
	public static void AcceptAllFriendRequest(Action onSuccess, Action onFailed) {

		string apiPath = "user/request/accept_all";

		API.Request(
				apiPath,
				(URLRequest request) => {
					RespondChecker.Validate<GameJSON.AllUserList>(request, (int respondCode, GameJSON.AllUserList json) => {
						if (respondCode == ResponseCode.OK) {

							SetUser(json);
							if (runtimeData != null && json.data != null) { runtimeData.userSubNameAquired = json.data.userSubNameAquired; }
							if (runtimeData != null && json.data != null) { runtimeData.progressMissionCompleted = json.data.progressMissionComplete; }
							SetUserFriendRequest(json.data.alluserList);
							RunAction(onSuccess);
						}
					});
				});
	}

	/// <summary>
	/// On OK the local request list is cleared rather than refetched.
	/// </summary>
	public static void RemoveAllFriendRequest(Action onSuccess) {

		string apiPath = "user/request/delete_all";

		API.Request(
				apiPath,
				(URLRequest request) => {
					RespondChecker.Validate<GameJSON.UserRemoveAllFriendRequest>(request,
						(int respondCode, GameJSON.UserRemoveAllFriendRequest json) => {
							if (respondCode == ResponseCode.OK) {
								runtimeData.friendRequests.Clear();
								RunAction(onSuccess);
							}
						});
				});
	}

	/// <summary>
	/// Replaces the friend list, resets the newFriend badge counter to 0 and notifies. onSuccess
	/// receives runtimeData.friends itself rather than a separate list.
	/// </summary>
	public static void GetFriends(Action<List<Helper>> onSuccess, Action onFailed) {

		string apiPath = "user/friend/list";

		API.Request(
				apiPath,
				(URLRequest request) => {
					RespondChecker.Validate<GameJSON.AllUserList>(request, (int respondCode, GameJSON.AllUserList json) => {
						if (respondCode == ResponseCode.OK) {

							SetFriendList(json.data.alluserList);
							runtimeData.user.newFriend = 0;
							UserInfoUpdated();
							RunAction<List<Helper>>(onSuccess, runtimeData.friends);
						}
					});
				});
	}

	/// <summary>
	/// Updates three local records: the guild member's isFriend flag (only when that uid is in
	/// guildMembers), totalFriends (down by one), and every matching entry in friends. The callback
	/// receives the shared friends list.
	/// </summary>
	public static void RemoveFriend(int targetUid, Action<List<Helper>> onSuccess) {
		string apiPath = "user/friend/remove";
		Dictionary<string, object> body = new Dictionary<string, object>();

		body.Add("targetUid", targetUid);

		API.Request(
				apiPath,
				body,
				(URLRequest request) => {
					RespondChecker.Validate<GameJSON.BaseJson>(request, (int respondCode, GameJSON.BaseJson json) => {
						if (respondCode == ResponseCode.OK) {
							if (runtimeData.guildMembers != null && runtimeData.guildMembers.ContainsKey(targetUid)) {
								runtimeData.guildMembers[targetUid].isFriend = false;
							}

							runtimeData.user.totalFriends--;

							runtimeData.friends.RemoveAll((Helper user) => { return user.uid == targetUid; });
							RunAction<List<Helper>>(onSuccess, runtimeData.friends);
						}
					});
				});
	}

	/// <summary>
	/// Logs the response code. On OK it only runs onSuccess and changes no local state.
	/// </summary>
	public static void AddRealBuddy(int targetUid, Action onSuccess) {
		string apiPath = "user/friend/favourite_add";
		Dictionary<string, object> body = new Dictionary<string, object>();

		body.Add("targetUid", targetUid);

		API.Request(
			apiPath,
			body,
			(URLRequest request) => {
				RespondChecker.Validate<GameJSON.BaseJson>(request, (int respondCode, GameJSON.BaseJson json) => {
					Debug.Log("AddRealBuddy - respondCode: " + respondCode);
					if (respondCode == ResponseCode.OK) {
						RunAction(onSuccess);
					}
				});
			});
	}

	/// <summary>
	/// Mirror of AddRealBuddy on the removal endpoint, also with no local state change.
	/// </summary>
	public static void RemoveRealBuddy(int targetUid, Action onSuccess) {
		string apiPath = "user/friend/favourite_remove";
		Dictionary<string, object> body = new Dictionary<string, object>();

		body.Add("targetUid", targetUid);

		API.Request(
			apiPath,
			body,
			(URLRequest request) => {
				RespondChecker.Validate<GameJSON.BaseJson>(request, (int respondCode, GameJSON.BaseJson json) => {
					Debug.Log("RemoveRealBuddy - respondCode: " + respondCode);
					if (respondCode == ResponseCode.OK) {
						RunAction(onSuccess);
					}
				});
			});
	}

	/// <summary>
	/// refineMonsterId is added only when runtimeData.nextRefineCard is set.
	/// </summary>
	public static void GuildWarfareHelperList(int floorId, Action<List<Helper>> onSuccess, Action onFailed) {
		string apiPath = "guild/warfare/helpers";
		Dictionary<string, object> body = new Dictionary<string, object>{
					{ "floorId", floorId },
			};

		if (runtimeData.nextRefineCard != null) {
			body.Add("refineMonsterId", runtimeData.nextRefineCard.monsterId);
		}

		API.Request(
				apiPath,
				body,
				(URLRequest request) => {
					RespondChecker.Validate<GameJSON.AllUserList>(request, (int respondCode, GameJSON.AllUserList json) => {
						if (respondCode == ResponseCode.OK) {
							// A null or empty helper array counts as failure even on OK, and it
							// returns before rentHelperShouldUpdateHelperList is cleared, so the
							// flag stays as it was.
							if (json.data.alluserList == null || json.data.alluserList.Length == 0) {
								RunAction(onFailed);
								return;
							}

							// On refine or ultimate-evolve floors the helpers are built into a new
							// list and runtimeData.helpers is left alone. Otherwise SetHelperList
							// replaces the shared list, and that list is what the callback
							// receives.
							if (runtimeData.isEnteringRefineFloor || runtimeData.isEnteringUltimateEvolveFloor) {
								List<Helper> helpers = GetHelperList(json.data.alluserList);
								RunAction<List<Helper>>(onSuccess, helpers);
							} else {
								SetHelperList(json.data.alluserList);
								RunAction<List<Helper>>(onSuccess, runtimeData.helpers);
							}

							// A non-empty server message is cached under the Custom_Message key.
							// The cache is not cleared when the message is empty.
							if (!string.IsNullOrEmpty(json.message)) {
								runtimeData.SetLocalParameterCache("Custom_Message", json.message);
							}

							// The flag is cleared only after a non-empty OK response, and after
							// onSuccess has already run.
							runtimeData.rentHelperShouldUpdateHelperList = false;
						}
					});
				}
		);
	}

	/// <summary>
	/// Same flow as GuildWarfareHelperList against the floor/helpers endpoint. The array overload
	/// GetHelperList(alluserList) used inside is a different method that builds a list.
	/// </summary>
	public static void GetHelperList(int floorId, Action<List<Helper>> onSuccess, Action onFailed) {
		string apiPath = "floor/helpers";
		Dictionary<string, object> body = new Dictionary<string, object>{
					{ "floorId", floorId },
			};

		if (runtimeData.nextRefineCard != null) {
			body.Add("refineMonsterId", runtimeData.nextRefineCard.monsterId);
		}

		API.Request(
				apiPath,
				body,
				(URLRequest request) => {
					RespondChecker.Validate<GameJSON.AllUserList>(request, (int respondCode, GameJSON.AllUserList json) => {
						if (respondCode == ResponseCode.OK) {
							if (json.data.alluserList == null || json.data.alluserList.Length == 0) {
								RunAction(onFailed);
								return;
							}

							if (runtimeData.isEnteringRefineFloor || runtimeData.isEnteringUltimateEvolveFloor) {
								List<Helper> helpers = GetHelperList(json.data.alluserList);
								RunAction<List<Helper>>(onSuccess, helpers);
							} else {
								SetHelperList(json.data.alluserList);
								RunAction<List<Helper>>(onSuccess, runtimeData.helpers);
							}

							if (!string.IsNullOrEmpty(json.message)) {
								runtimeData.SetLocalParameterCache("Custom_Message", json.message);
							}

							runtimeData.rentHelperShouldUpdateHelperList = false;
						}
					});
				}
		);
	}

	#endregion

	#region [ Mail ]

	/// <summary>
	/// There are three outcomes. A returned list replaces mailContacts, clears newFriend and
	/// notifies. An OK response without a list succeeds with an empty list only for a world guild
	/// and fails otherwise. Any non-OK code fails. onFailed is invoked directly here, not through
	/// RunAction.
	/// </summary>
	public static void GetMailContactList(Action<List<Helper>> onSuccess, Action onFailed) {
		string apiPath = "mail/recipientsList";

		API.Request(
				apiPath,
				(URLRequest request) => {
					RespondChecker.Validate<GameJSON.AllUserList>(request, (int respondCode, GameJSON.AllUserList json) => {
						if (respondCode == ResponseCode.OK) {
							if (json.data != null && json.data.alluserList != null) {
								SetMailContacts(json.data.alluserList);
								runtimeData.user.newFriend = 0;
								UserInfoUpdated();
								RunAction<List<Helper>>(onSuccess, runtimeData.mailContacts);
							} else {
								if (runtimeData.user.guild.isWorldGuild) {
									RunAction<List<Helper>>(onSuccess, new List<Helper>());
								} else {
									onFailed();
								}
							}
						} else {
							onFailed();
						}
					});
				});
	}
	#endregion

	#region [ Rewards ]

	/// <summary>
	/// On OK the stored rewards are replaced through SetRewards.
	/// </summary>
	public static void GetRewardList(Action onSuccess) {

		string apiPath = "user/reward/list";

		API.Request(
				apiPath,
				(URLRequest request) => {
					RespondChecker.Validate<GameJSON.UserRewardList>(request, (int respondCode, GameJSON.UserRewardList json) => {
						if (respondCode == ResponseCode.OK) {
							SetRewards(json.data.rewards);
							RunAction(onSuccess);
						}
					});
				});
	}

	/// <summary>
	/// category is sent only when rewardPageType is above 0. extraParam is merged in last and
	/// overwrites matching keys. For example, rewardPageType 1 with extraParam {category: 2} sends
	/// category 2.
	/// </summary>
	public static void ClaimReward(string rewardId, Action<int/*compensate diamond*/, List<int>, int/*compensate cardId*/, List<int> /*newStackableMonster*/> onSuccess,
			Action onExpired, Dictionary<string, object> extraParam = null, int rewardPageType = 0) {

		string apiPath = "user/reward/claim";
		Dictionary<string, object> body = new Dictionary<string, object>();

		body.Add("rewardId", rewardId);
		if (rewardPageType > 0) {
			body.Add("category", rewardPageType);
		}

		if (extraParam != null) {
			foreach (KeyValuePair<string, object> kv in extraParam) {
				if (body.ContainsKey(kv.Key)) {
					body[kv.Key] = kv.Value;
				} else {
					body.Add(kv.Key, kv.Value);
				}
			}
		}
		API.Request(
				apiPath,
				body,
				(URLRequest request) => {
					RespondChecker.Validate<GameJSON.UserRewardList>(request, (int respondCode, GameJSON.UserRewardList json) => {
						// Only two codes are handled: OK and 7, which runs onExpired. Any other
						// code runs no callback.
						switch (respondCode) {
							case ResponseCode.OK: {
									int totalCompensateDiaond = 0, totalCompensateCardId = 0;
									List<int> cardIds = new List<int>();
									List<int> newStackableMonsterIds = new List<int>();

									// Newly stackable monster ids are flagged locally and also
									// passed to onSuccess. They stay an empty list when the
									// response has none.
									if (json.data != null && json.data.stackableMonsterIds != null) {
										newStackableMonsterIds = json.data.stackableMonsterIds.ToList();
										UpdateIsNewStackableMonsters(newStackableMonsterIds);
									}

									if (json.data != null) { runtimeData.drawMachineEffectType = json.data.machineEffectType; }

									SetUser(json);
									if (runtimeData != null && json.data != null) { runtimeData.userSubNameAquired = json.data.userSubNameAquired; }
									if (runtimeData != null && json.data != null) { runtimeData.progressMissionCompleted = json.data.progressMissionComplete; }
									// Stamina and diamonds are copied explicitly after SetUser has
									// applied the returned user.
									runtimeData.user.currentStamina = json.user.currentStamina;
									runtimeData.user.diamond = json.user.diamond;

									if (json.data != null) {
										if (json.data != null && json.data.rewards != null) {
											SetRewards(json.data.rewards);
										}

										// Card ids come from the cardIds array if it is present,
										// otherwise from the single card, otherwise the list stays
										// empty.
										if (json.data.cardIds != null) {
											cardIds = json.data.cardIds.ToList();
										} else if (json.data.card != null) {
											cardIds.Add(json.data.card.cardId);
										}

										// The compensation values stay 0 when json.data is null.
										totalCompensateDiaond = json.data.diamondCompensated;
										totalCompensateCardId = json.data.cardCompensated;
									}

									StoreSimpleUserData();
									FBAppEvent.RewardClaimed(rewardId);
									// The callback arguments come in this order: diamond
									// compensation, claimed card ids, compensated card id, new
									// stackable monster ids.
									RunAction<int, List<int>, int, List<int>>(onSuccess, totalCompensateDiaond, cardIds, totalCompensateCardId, newStackableMonsterIds);
								}
								break;
							case 7: {
									RunAction(onExpired);
								}
								break;

						}
					});
				});
	}

	/// <summary>
	/// Builds a fresh Reward list from the response for the callback only. Unlike GetRewardList, it
	/// does not call SetRewards, so the stored rewards are left unchanged.
	/// </summary>
	public static void RemoveReward(int rewardId, Action<List<Reward>> onSuccess) {
		string apiPath = "user/reward/remove";
		Dictionary<string, object> body = new Dictionary<string, object>();

		body.Add("rewardId", rewardId);

		API.Request(
				apiPath,
				body,
				(URLRequest request) => {
					RespondChecker.Validate<GameJSON.UserRewardList>(request, (int respondCode, GameJSON.UserRewardList json) => {
						if (respondCode == ResponseCode.OK) {
							List<Reward> rewards = new List<Reward>();
							foreach (GameJSON.Reward reward in json.data.rewards) {
								rewards.Add(new Reward(reward));
							}
							RunAction<List<Reward>>(onSuccess, rewards);
						}
					});
				});
	}
	#endregion

	#region [ Achievement]

	/// <summary>
	/// Queued ids are sent as one comma-joined string, for example 3 and 8 become "3,8". An empty
	/// queue sends nothing.
	/// </summary>
	public static void ReportAchievements() {
		Watchdog.Log("runtimeData.reportSuccessAchievements.Count = " + runtimeData.reportSuccessAchievements.Count);
		if (runtimeData.reportSuccessAchievements.Count > 0) {
			string apiPath = "user/achievement";
			Dictionary<string, object> body = new Dictionary<string, object>();

			body.Add("achievementIds", string.Join(",", runtimeData.reportSuccessAchievements.ToArray()));
			API.Request(
					apiPath,
					body,
					API.Mode.SLIENT);
			// The queue is cleared right after the request is issued, not in a response callback,
			// so these ids are not queued again whatever the server replies.
			runtimeData.reportSuccessAchievements.Clear();
		}
	}
	#endregion

	#region Chat

	/// <summary>
	/// deviceType is sent as "low" or "high" according to Native.SystemInformation.IsLowEndDevice.
	/// </summary>
	public static void StartConversation(int targetUid, Action<string> onSuccess, Action onFailed) {

		string apiPath = "chat";
		Dictionary<string, object> body = new Dictionary<string, object>();

		body.Add("targetUid", targetUid);
		body.Add("deviceType", Native.SystemInformation.IsLowEndDevice ? "low" : "high");

		API.Request(
			apiPath,
			body,
			(URLRequest request) => {
				RespondChecker.Validate<GameJSON.Chat>(request, (int respondCode, GameJSON.Chat json) => {
					// OK passes the returned url to onSuccess and code 7 runs onFailed. Any other
					// code runs no callback.
					switch (respondCode) {
						case ResponseCode.OK: {
							RunAction<string>(onSuccess, json.data.url);
						}
							break;

						case 7: {
							RunAction(onFailed);
						}
							break;
					}
				});
			},
			API.Mode.INSTANT);
	}
	#endregion

	#region [ Ranking ]

	/// <summary>
	/// Normal and coop rankings use separate caches. If the matching list already has entries,
	/// onSuccess runs at once and no request is sent. The coop path calls the same endpoint with
	/// isCoop=1 and fills the coop setters.
	/// </summary>
	public static void GetRankingList(Action onSuccess, bool isCoopMultiplay = false) {
		if (!isCoopMultiplay) {
			if (runtimeData.rankingList.Count > 0) {
				Watchdog.Log("Ranking list already on client side, cached");
				RunAction(onSuccess);
				return;
			}

			API.Request(
					"ranking/list",
					(URLRequest request) => {
						RespondChecker.Validate<GameJSON.RankingList>(request, (int respondCode, GameJSON.RankingList json) => {
							if (respondCode == ResponseCode.OK) {
								SetRankingFloors(json.data.rankingFloorList);
								SetRankingGroup(json.data.groupList);
								SetRankingStages(json.data.rankingStageList);
								RunAction(onSuccess);
							}
						});
					},
					API.Mode.INSTANT);
		} else {
			if (runtimeData.coopRankingList.Count > 0) {
				Watchdog.Log("Ranking list already on client side, cached");
				RunAction(onSuccess);
				return;
			}

			Dictionary<string, object> body = new Dictionary<string /*url parameters name */, object  /* url parameters value*/>{
				{"isCoop", 1},
			};
			API.Request(
					"ranking/list",
					body,
					(URLRequest request) => {
						RespondChecker.Validate<GameJSON.RankingList>(request, (int respondCode, GameJSON.RankingList json) => {
							if (respondCode == ResponseCode.OK) {
								SetCoopRankingFloors(json.data.rankingFloorList);
								SetCoopRankingGroup(json.data.groupList);
								SetCoopRankingStages(json.data.rankingStageList);
								RunAction(onSuccess);
							}
						});
					},
					API.Mode.INSTANT);
		}
	}
	#endregion

	#region [ Redeem ]

	public static void ClaimRewardWithRedeemCode(string campaignId, string redeemCode, string channelId, Action onSuccess, Action<int> onFailed) {
		string apiPath = "user/reward/redeem";
		Dictionary<string, object> body = new Dictionary<string, object>();

		body.Add("campaign", campaignId);
		body.Add("code", redeemCode);
		body.Add("channel", channelId);

		API.Request(
				apiPath,
				body,
				(URLRequest request) => {
					RespondChecker.Validate<GameJSON.BaseJson>(request, (int respondCode, GameJSON.BaseJson json) => {
						// Every non-OK code lands in the default branch. The failure callback
						// receives json.errorCode, not respondCode, and it is null-checked here
						// instead of going through RunAction.
						switch (respondCode) {
							case ResponseCode.OK: {
									// The redeem analytics event is logged only on success, before
									// onSuccess runs.
									FBAppEvent.RewardRedeem(campaignId, channelId, redeemCode);

									RunAction(onSuccess);
								}
								break;

							default: {
									if (onFailed != null) {
										onFailed(json.errorCode);
									}
								}
								break;

						}
					});
				},
				API.Mode.INSTANT);
	}
	#endregion
}
