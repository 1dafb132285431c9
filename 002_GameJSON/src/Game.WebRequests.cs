/*
 * Static server requests on the partial Game class, each built the same way: the request is
 * wrapped by CreateMultiTasks and the returned action is run at once. The reply goes through
 * NetworkManager.RespondChecker.Validate, which hands back a result code and the parsed json. On
 * success the handlers write the reply into the shared static runtimeData, refresh the user with
 * SetUser and finish through RunAction. Floor entry prepares a battle and preloads its assets, the
 * check-in request turns server rewards into Reward objects, the pre-enter request reschedules
 * urgent stage notifications, and the slot machine request stores its draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameJSON;

public partial class Game : TOSProfiler.IProfilingDelegate
{
    public enum FB_APP_INVITE_FILTER_TYPE
    {
        NONE,
		PLAYED_USER_ONLY,
		NOT_PLAY_USER
    }

    public enum LoginType
    {
        Device      = 0,
        Facebook    = 1,
        Twitter     = 2,
        Weibo       = 3,
        Egame       = 4,
        Mobage      = 5,
        Email       = 6,
        Tencent_QQ	= 7,
        Tencent_WeChat	= 8,
        Tencent_QQ_Hall = 9,
    }

	/// <summary>
	/// dict is the request body and, when isMultiplay is true, must hold a "gameMode" key because
	/// it is read by indexer. Enemy ids are appended to the caller's preloadEnemyMonsterIds list,
	/// and onFail receives kick uids, or null, and an error message.
	/// </summary>
	public static void RequestUserFloorEnter(Dictionary<string, object> dict, bool isMultiplay, bool isGuildWar, List<int> preloadEnemyMonsterIds, Action<FloorEnter.Data> onSuccess, Action<object, string> onFail)
	{
		Action processHandler = CreateMultiTasks(new Action (() => {
			
			Game.WebRequest(NetworkManager.GetRequest<FloorEnter>(NetworkManager.URL + "FloorLogin/enter", dict), (request) =>
				{
					NetworkManager.RespondChecker.Validate<FloorEnter>(request,
					(respondCode, json) => 
						{							
							switch (respondCode)	
							{
							case ApiResult.OK:

								runtimeData.restoreCount = 0;

								if (json.data != null && !string.IsNullOrEmpty(json.data.additionalTips))
								{
									runtimeData.additionalTips = json.data.additionalTips;
								}
								else
								{
									runtimeData.additionalTips = string.Empty;
								}

								if (json.data != null)
								{
									runtimeData.floorAnimation = json.data.floorAnimaition;
								}

								if (json.data != null && !string.IsNullOrEmpty (json.data.additionalTipsTopic))
								{
									runtimeData.additionalTipsTopic = json.data.additionalTipsTopic;
								}
								else
								{
									runtimeData.additionalTipsTopic = string.Empty;
								}

                                // Packs the retry settings as "max|min|increment" for
                                // SetMultiplayRetryTimeInfo further down.
                                string multiplayRetryTimeInfo = json.data.multiplayRetryMaxSec + "|" + json.data.multiplayRetryMinSec + "|" + json.data.multiplayRetryIncrement;

                                if (isMultiplay && dict["gameMode"].Equals("Ranking"))
						{
							FBAppEvent.EnterMultiplayRank(runtimeData.currentFloor.floorId);
						}

						if (isGuildWar)
						{
							// A resume skill of zero or less is stored as -1; the field is written
							// only for guild war entries, so other modes keep its old value.
							if (json.data.guildWarResumeSkill > 0)
							{
								runtimeData.guildWarResumeSkill = json.data.guildWarResumeSkill;
							}
							else
							{
								runtimeData.guildWarResumeSkill = -1;
							}
						}

						// Snapshots star progress before SetUser replaces the user json. Each
						// entry is split on '|' and read in order as floor id, three star flags
						// and the achievement flag.
						if (runtimeData.userJson != null && runtimeData.userJson.user != null && runtimeData.userJson.user.userStars != null)
						{
							runtimeData.prevUserStars.Clear();
							foreach(var userStar in  runtimeData.userJson.user.userStars)
							{
								string[] spplitted = userStar.Split('|');
								int i = 0;
								UserStars item = new UserStars();

								item.floorId				 = MParser.ArrayItemParseToInt(ref spplitted, i++);
								item.haveStar1				 = MParser.ArrayItemParseToBool(ref spplitted, i++);
								item.haveStar2 				 = MParser.ArrayItemParseToBool(ref spplitted, i++);
								item.haveStar3 				 = MParser.ArrayItemParseToBool(ref spplitted, i++);
								item.achievementUnlock		 = MParser.ArrayItemParseToBool(ref spplitted, i++);

								runtimeData.prevUserStars.Add (item);
							}
						} // END if (runtimeData.userJson != null && runtimeData.userJson.user != null && runtimeData.userJson.user.userStars != null)

						// Must run after the star snapshot above, since it overwrites the user
						// data that snapshot reads.
						SetUser (json);

						if (runtimeData != null && json.data != null)
						{
							runtimeData.userSubNameAquired = json.data.userSubNameAquired;
						}

						if (runtimeData != null && json.data != null)
						{
							runtimeData.progressMissionCompleted = json.data.progressMissionComplete;
						}

						// Old waves are cleared before the new floor data and waves are set.
						ResetCurrentFloorWaves ();
						SetFloorEnterData (json.data);

						if (ArenaManager.GetInstance().isServerEnabled)
						{
							// update arena data
							SetArenaFloorEnterData(new ArenaManager.ArenaFloorEnterObjet()
							{
								selectedArenaId 	= ArenaManager.GetInstance().selectedArenaFloor.arenaId,
								arenaGeneration 	= ArenaManager.GetInstance().selectedArenaFloor.generation,
								arenaHash 			= ArenaManager.GetInstance().selectedArenaFloor.arenaHash,
							gameplayCdCount 		= string.Empty
							});

						}
						SetCurrentFloorWaves(json.data.waves);
						SetFloorHash(json.data.floorHash);
						SetGamePlayOverrideData(string.Empty);

						SetMultiplayRetryTimeInfo(multiplayRetryTimeInfo);
						
						SetSkillLuckyDrawInfo(json.data.multiplaySkillDraw);
						SetSkillLuckyDrawRate(json.data.multiplaySkillGpRate);

						// Commits only after every runtime setter above, so the saved state holds
						// the new floor.
						GameStateManager.Commit(GameStateManager.CommitLevel.RUNTIME);

						floorDataReady = true;
						runtimeData.lastFloorHash = string.Empty;

						// Every enemy's monsterId is collected, including repeats across waves.
						foreach (var wave in json.data.waves)
						{
							foreach(var enemy in wave.enemies)
							{							
								preloadEnemyMonsterIds.Add(enemy.monsterId);
							}
						}

						if (runtimeData.currentStage != null && runtimeData.currentStage.scene == Stage.Scene.TOWERTOP)
						{
							// TOWERTOP stages also preload monster id 450.
							preloadEnemyMonsterIds.Add(450);
						}

						GameStateManager.ClonePreBattleInformation();

						Game.PreUnzipMonsterBundles (preloadEnemyMonsterIds);

						Game.PreUnzipBgmBundles(new List<TOS.BgmId>
												{
													runtimeData.currentFloor.battleMusic,
													runtimeData.currentFloor.bossMusic
												});


						if (runtimeData.isEnteringRefineFloor || runtimeData.isEnteringUltimateEvolveFloor)
						{
							runtimeData.helpers.Clear ();
						}

						// When a pre-enter script exists, onSuccess waits until the scroll text
						// dialog calls back.
						if (!string.IsNullOrEmpty (runtimeData.preEnterFloorScript))
						{
							UI.Dialog.General.ScrollText(runtimeData.preEnterFloorScript, () => 
							{
								RunAction (onSuccess, json.data);
							});
						}
						else
						{
							RunAction (onSuccess, json.data);
						}

					break;
				
				// Code 7 reports failure only for guild war entries; other modes, and any result
				// code not listed here, get no callback.
				case 7:
					if (isGuildWar)
					{
						if (onFail != null)
						{
							RunAction (onFail, null, json.errorMessage);
						}
					}

					break;
				case 18:
					// Code 18 passes the kick uids to onFail only for multiplay, or nulls if the
					// reply has no data.
					if (isMultiplay)
					{
						if (onFail != null)
						{
							if (json.data != null)
								RunAction (onFail, json.data.kickUids, json.errorMessage);
							else
								RunAction (onFail, null, null);
						}
					}

					break;
				};
			});
			});

		}));
		processHandler();
	}

	#region GENERAL REQUEST AND LOGIN

	/// <summary>
	/// onSuccess receives the converted rewards, the card ids and the stackable monster ids; any
	/// code other than OK calls onFail with no detail.
	/// </summary>
	public static void RequestCheckinReward(Action<List<Reward>, int[], int[]> onSuccess, Action onFail)
	{
		Action processHandler = CreateMultiTasks(new Action (() => {
			
			Game.WebRequest(NetworkManager.GetRequest<V13DailyCheckinRewardInfo>(NetworkManager.URL + "login/checkinReward"), (request) =>
				{
					NetworkManager.RespondChecker.Validate<V13DailyCheckinRewardInfo>(request,
						(respondCode, json) =>
							{
							switch (respondCode)
							{
								case ApiResult.OK:
									NetworkCompleted(null);
									if (json.data != null && json.data.stackableMonsterIds != null)
									{
										Game.UpdateIsNewStackableMonsters(json.data.stackableMonsterIds.ToList());
									}
									Game.SetUser (json);

									List<Reward> rewards = new List<Reward>();
									// Rewards get their list position as id, so the third reward
									// is "2"; type and value are parsed from strings.
									int idCounter = 0;
									if (json.data != null && json.data.rewards != null)
									{
										foreach (V13CheckinRewardData reward in json.data.rewards)
										{
											Reward r = new Reward();
											r.rewardId = idCounter.ToString();
											r.rewardType = (TOS.RewardType)MParser.ParseToInt(ref reward.type);
											r.rewardValue = MParser.ParseToInt(ref reward.value);
											rewards.Add(r);

											idCounter++;
										}
									}

									RunAction (onSuccess, rewards, json.data.cardIds, json.data.stackableMonsterIds);
									break;

								default:
									RunAction (onFail);
									break;
							}
						});
				});
		}));
		processHandler();
	}



public static void RequestPreEnterFloor (Action onSuccess, Action onFail)
	{

		Action processHandler = CreateMultiTasks(new Action (() => {
			
			Game.WebRequest(NetworkManager.GetRequest<V14UrgentFloorUpdate>(NetworkManager.URL + "login/getPreEnterFloorInfo"), (request) =>
				{
					NetworkManager.RespondChecker.Validate<UrgentFloorUpdate>(request,
						(respondCode, json) =>
							{
							switch (respondCode)
							{
								case ApiResult.OK:
									// Clears all local and remote notifications and reapplies the
									// general ones before handling the server's urgent stage list.
									Native.Notification.CancelAllLocalNotifications();
									Native.Notification.ClearAllRemoteNotifications();

									NativePlugins.NotificationCancelAll();

									Game.SetGeneralNotifications(Game.runtimeData.generalNotification);

									Game.SetUser (json);

									if (json.data != null && json.data.notification != null && json.data.notification.Count() > 0)
									{
										foreach (string each in json.data.notification)
										{
											// Each entry is "stageId|start|end", with missing
											// fields read as 0; entries with stage id 0 are
											// skipped.
											string[] splitted = each.Split('|');
											int arrIndex = 0;

											int stageId 		= MParser.ArrayItemParseToInt (ref splitted, arrIndex++, 0);
											int startTimestamp 	= MParser.ArrayItemParseToInt (ref splitted, arrIndex++, 0);
											int endTimestamp 	= MParser.ArrayItemParseToInt (ref splitted, arrIndex++, 0);
											if (stageId != 0)
											{
												DateTime newStartTime 		= Watchdog.GetDateTime (startTimestamp);
												DateTime newEndTime 		= Watchdog.GetDateTime (endTimestamp);



												Stage stage = Game.database.stages [stageId];

												// Rebuilds the old alert text from the stage's
												// previous times, shifted by the device time zone
												// hours, so CancelLocalNotification can match it;
												// with a time zone of 8, a 01:00 UTC start shows as
												// 09:00.
												DateTime oldStart 			= stage.startTime.AddHours((double)Native.SystemInformation.TimeZone);
												DateTime oldEnd 			= stage.endTime.AddHours((double)Native.SystemInformation.TimeZone);

												string alertBody =  Locale.t("NOTI_1", new Dictionary<string, string>{	
														{"@name",  stage.name},
														{"@start", oldStart.ToShortTimeString()},
														{"@end", oldEnd.ToShortTimeString()},});

												Native.Notification.CancelLocalNotification (alertBody);
												// Schedules the old alert text at the current UTC
												// time and commits it before the stage gets its new
												// times.
												DateTime date = DateTime.UtcNow;

												Native.Notification.ScheduleLocalNotification(alertBody, date, true);
												NativePlugins.NotificationCommit();

												stage.UpdateStartEndTime(startTimestamp, endTimestamp); // for the possibility that the formal master notification coming later...
												string newAlertBody =  Locale.t("NOTI_1", new Dictionary<string, string>{	
													{"@name",  stage.name},
													{"@start", stage.startTime.AddHours((double)Native.SystemInformation.TimeZone).ToShortTimeString()},
													{"@end", stage.endTime.AddHours((double)Native.SystemInformation.TimeZone).ToShortTimeString()},});
												UnityEngine.Debug.Log("will schedule from " + alertBody + " to new notification "+ newAlertBody);

												// Writes the stage back after UpdateStartEndTime.
												Game.database.stages[stageId] = stage; // update新的開始及結束時間..

												UnityEngine.Debug.Log ("update start time is " + stage.startTime);


												// A new alert is scheduled only for urgent stages
												// with a nonzero start timestamp while notifications
												// are on, and only when the time difference between
												// the new start and now is not negative.
												if(stage.type == Stage.Type.URGENT && stage.startTimestamp != 0 && Game.Config.notificationOn){
													if(Common.timeDifference(newStartTime, Common.UtcNow).TotalSeconds >= 0){ // within a few second =0, if before, error will apear
														// Fire time is startTime minus serverTimeOffset plus
														// notificationOffset seconds: a start of 12:00:00
														// with offsets 30 and -300 fires at 11:54:30.
														Native.Notification.ScheduleLocalNotification(newAlertBody, stage.startTime.AddSeconds(Game.runtimeData.serverTimeOffset * -1).AddSeconds(Game.runtimeData.notificationOffset), false); // startTime is UTC
													}
												}
											} // END if (stageId != 0)
										} // END foreach (string each in json.data.notification)

										// One more commit after the loop covers the alerts
										// scheduled inside it.
										NativePlugins.NotificationCommit();
									} // END if (json.data != null && json.data.notification != null)

									RunAction (onSuccess);

									break;
								default:
									RunAction (onFail);
									break;
								
							}

						});
				});

		}));
		processHandler();

	}

	#endregion // END GENERAL REQUEST AND LOGIN

	#region WORLD MAP SLOT MACHINE

	/// <summary>
	/// The result code is ignored: whenever Validate calls back, the user and the draw are stored
	/// and onSucess runs.
	/// </summary>
	public static void RequestWorldMapSlotMachine(Action onSucess)
	{
		Action processHandler = CreateMultiTasks(new Action (() => {
			
			Game.WebRequest(NetworkManager.GetRequest<WorldmapSlotMachine>(NetworkManager.URL + "slotMachine/raffle"), (request) =>
				{
					NetworkManager.RespondChecker.Validate<WorldmapSlotMachine>(request,
						(respondCode, json) =>
							{
							NetworkCompleted(null);
							if (json.data != null && json.data.stackableMonsterIds != null)
							{
								Game.UpdateIsNewStackableMonsters(json.data.stackableMonsterIds.ToList());
							}
							Game.SetUser (json);

							SetWorldMapSlotMachineReward(json);
							RunAction (onSucess);
					});
				});
		}));
		
		processHandler();
	}

	/// <summary>
	/// The slot machine's draw in its reply: the icons it stops at and the rewards, as the machine shows them.
	/// </summary>
	static void SetWorldMapSlotMachineReward(WorldmapSlotMachine json)
	{
		if (json.data != null)
		{
			runtimeData.slotmachineReward.resultPattern = json.data.displayPattern;

			// Rewards are keyed by type and value so that a repeat of the same reward is folded
			// into the first one, not listed twice.
			Dictionary<Eppy.Tuple<int, int>, Reward> rewardTable = new Dictionary<Eppy.Tuple<int, int>, Reward>();
			if (json.data.rewards != null)
			{
				foreach (SlotMachineReward each in json.data.rewards)
				{
					Reward reward = new Reward();
					reward.rewardType = (TOS.RewardType) each.type;
					int cardStackQty = 0;
					// For card types a non-integer value is read by MParser as a stack quantity
					// and the value becomes -1; an integer card value keeps rewardQuantity at its
					// default.
					if (reward.rewardType == TOS.RewardType.CARD || reward.rewardType == TOS.RewardType.CARD_UNCOLLECTED)
					{
						if (!int.TryParse(each.value, out reward.rewardValue))
						{
							cardStackQty = MParser.ParseToInt(ref each.value);
							reward.rewardValue = -1;
							reward.rewardQuantity = cardStackQty;
						}		
					}
					else
					{
						// Other types get -1 when the value is not an integer and always take the
						// server's qty.
						if (!int.TryParse(each.value, out reward.rewardValue))
						{
							reward.rewardValue = -1;
						}	
						reward.rewardQuantity = each.qty;
					}
					

					// The match is found by a linear scan comparing type and value, not by a key
					// lookup.
					KeyValuePair<Eppy.Tuple<int, int>, Reward> match = rewardTable.Where(p => p.Key.Item1 == (int)reward.rewardType && p.Key.Item2 == reward.rewardValue).FirstOrDefault();
				
					// An empty table or no match yields the default pair, which becomes null here.
					Reward existingReward = (match.Equals(default(KeyValuePair<Eppy.Tuple<int, int>, Reward>)) ? null : match.Value);

					if (existingReward != null)
					{
						match.Value.rewardQuantity ++;
					}
					else
					{
						rewardTable.Add(new Eppy.Tuple<int, int>((int)reward.rewardType, reward.rewardValue), reward);
					}
				} // END foreach (SlotMachineReward each in json.data.rewards)
			}


			// The stored list is read from the table's values, one entry per distinct type and
			// value.
			runtimeData.slotmachineReward.rewards = rewardTable.Values.ToList();
		}
	}

	#endregion // END WORLD MAP SLOT MACHINE
}
