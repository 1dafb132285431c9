/*
 * Each static method here wraps one server endpoint: weapon crafting, essence slots,
 * questionnaires, repeat-challenge records, daily check-in, reward claims, unlimited loop floors,
 * stage purchases and arena floors. A method builds a string-keyed argument dictionary and sends
 * it with API.Request in NORMAL mode. It then hands the response to RespondChecker.Validate, typed
 * to the JSON model it expects. Inside that callback the numeric code is compared with the
 * endpoint's SUCCESS or COMPLETE value. On a match, the payload is applied to shared state
 * (SetUser, runtimeData, the ArenaManager singleton and the SetArena* helpers) before onSuccess
 * runs through RunAction, and any other code goes to onFail. The arena calls bracket their request
 * with NetworkWaiting and NetworkCompleted, and the reward methods read the user's currencies
 * before and after SetUser to report what was gained.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameJSON;
using Object = System.Object;

public partial class Game : TOSProfiler.IProfilingDelegate
{
    /// <summary>
    /// Merges the craft ids in sourceCraftIds into the card sourceCardId and reports the resulting
    /// craft id to onSuccess. The server call goes out only after the argument dictionary is built,
    /// so a null sourceCraftIds throws in Select before any request is sent.
    /// </summary>
    public static void MergeCraftWeapon(int sourceCardId, int[] sourceCraftIds, System.Action<int> onSuccess, System.Action onFail)
    {
        // sourceCraftIds is sent as one comma-joined string, not as an array. For example {3, 8,
        // 15} becomes "3,8,15", and an empty array sends an empty string.
        var arguments = new Dictionary<string, object>
        {
            { "sourceCardId", sourceCardId },
            { "sourceCraftIds", string.Join(",", sourceCraftIds.Select(x => x.ToString()).ToArray())}
        };
        API.Request("card/craftweapon_merge", arguments, (request) =>
        {
            // The model type given to Validate decides how the body is parsed, so json here is a
            // CraftWeaponMerge. Success is checked against the shared COMPLETE code rather than an
            // endpoint-specific enum.
            RespondChecker.Validate<CraftWeaponMerge>(request, (respondCode, json) =>
            {
                if (respondCode == (int)API.RespondCode.Source.COMPLETE)
                {
                    int feverId = 0;
                    if (json.data != null)
                    {
                        // Unlike the preview, the merge returns outputCraftId. 0 is what the
                        // caller gets when data is missing.
                        feverId = json.data.outputCraftId;

                    }
                    // SetUser runs before onSuccess, so the callback sees the updated inventory.
                    SetUser(json);
                    RunAction(onSuccess, feverId);
                }
                else
                {
                    // Any code other than COMPLETE skips SetUser, so the local inventory stays as
                    // it was before the merge.
                    RunAction(onFail);
                }
            });
        }, API.Mode.NORMAL);
    }

    /// <summary>
    /// Asks the server what merging the same inputs would produce. The arguments are built exactly
    /// as in MergeCraftWeapon, so a preview and a later merge with the same arrays describe the
    /// same request. No SetUser call is made, so a preview never changes local user data.
    /// </summary>
    public static void CraftWeaponPreview(int sourceCardId, int[] sourceCraftIds, System.Action<int> onSuccess, System.Action onFail)
    {
        var arguments = new Dictionary<string, object>
        {
            { "sourceCardId", sourceCardId },
            { "sourceCraftIds", string.Join(",", sourceCraftIds.Select(x => x.ToString()).ToArray())}
        };
        API.Request("card/craftweapon_preview", arguments, (request) =>
        {
            RespondChecker.Validate<CraftWeaponPreview>(request, (respondCode, json) =>
            {
                // Like the merge, a preview is judged only by the COMPLETE code. Any other value,
                // including a parse problem reported by Validate, goes to onFail.
                if (respondCode == (int)API.RespondCode.Source.COMPLETE)
                {
                    int feverId = 0;
                    if (json.data != null)
                    {
                        // 0 is passed to onSuccess when the response has no data.
                        feverId = json.data.outputFeverId;

                    }
                    RunAction(onSuccess, feverId);
                }
                else
                {
                    RunAction(onFail);
                }
            });
        }, API.Mode.NORMAL);
    }

    /// <summary>
    /// Puts essenceId into slot targetSlot of targetId. The MergeCompleteResult response is used
    /// only to refresh the user through SetUser, and onSuccess receives nothing, so callers read
    /// the updated slots from the user data afterwards.
    /// </summary>
    public static void EssenceInsert(int targetId, int targetSlot, int essenceId, System.Action onSuccess, System.Action onFail)
    {
        var arguments = new Dictionary<string, object>
        {
            { "targetId", targetId },
            { "targetSlot", targetSlot },
            { "essenceId", essenceId}
        };
        API.Request("card/essence_insert", arguments, (request) =>
        {
            RespondChecker.Validate<MergeCompleteResult>(request, (respondCode, json) =>
            {
                if (respondCode == (int)API.RespondCode.Source.COMPLETE)
                {
                    SetUser(json);
                    RunAction(onSuccess);
                }
                else
                {
                    RunAction(onFail);
                }
            });
        }, API.Mode.NORMAL);
    }

    /// <summary>
    /// Takes the same three arguments as EssenceInsert and handles the response the same way,
    /// against the remove endpoint.
    /// </summary>
    public static void EssenceRemove(int targetId, int targetSlot, int essenceId, System.Action onSuccess, System.Action onFail)
    {
        var arguments = new Dictionary<string, object>
        {
            { "targetId", targetId },
            { "targetSlot", targetSlot },
            { "essenceId", essenceId}
        };
        // The log line is written before the request is sent, so it appears even when the call
        // later fails.
        Watchdog.Log("Remove essence api call start");
        API.Request("card/essence_remove", arguments, (request) =>
        {
            RespondChecker.Validate<MergeCompleteResult>(request, (respondCode, json) =>
            {
                if (respondCode == (int)API.RespondCode.Source.COMPLETE)
                {
                    SetUser(json);
                    RunAction(onSuccess);
                }
                else
                {
                    RunAction(onFail);
                }
            });

        }, API.Mode.NORMAL);
    }

    /// <summary>
    /// Fetches the questionnaire with no arguments. The parsed Questionnaire is kept in
    /// runtimeData.questionnaire for other code to read after onSuccess.
    /// </summary>
    public static void GetQuestionnaire(Action onSuccess, Action onFail)
    {
        API.Request("user/questionnaire", request =>
        {
            RespondChecker.Validate<Questionnaire>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                case (int)API.RespondCode.QuestionnaireRespond.SUCCESS:
                    // The cached questionnaire is replaced only when the response parsed.
                    // onSuccess fires either way.
                    if (json != null)
                    {
                        runtimeData.questionnaire = json;
                    }

                    RunAction(onSuccess);
                    break;
                default:
                    RunAction(onFail);
                    break;
                }
            });
        }, API.Mode.NORMAL);
    }

    /// <summary>
    /// Sends a single answer as one questionId and optionId pair. The response is parsed as a
    /// Questionnaire but not stored, so runtimeData.questionnaire keeps the copy from the last
    /// GetQuestionnaire until it is fetched again.
    /// </summary>
    public static void QuestionnaireSubmit(int questionId, int optionId, Action onSuccess, Action onFail)
    {
        var arguments = new Dictionary<string, object>()
            {
                {"questionId",  questionId},
                {"optionId",  optionId},
            };
        API.Request("user/questionnaire/submit", arguments, request =>
        {
            RespondChecker.Validate<Questionnaire>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                case (int)API.RespondCode.QuestionnaireRespond.SUCCESS:
                    RunAction(onSuccess);
                    break;
                default:
                    RunAction(onFail);
                    break;
                }
            });
        }, API.Mode.NORMAL);
    }

    /// <summary>
    /// Loads the repeat-challenge records of floorId. The lambda captures floorId from the call, so
    /// the list is stored under the floor that was requested, whatever the response contains.
    /// </summary>
    public static void ReChallengeRecord(int floorId, System.Action onSuccess, System.Action onFail)
    {
        Dictionary<string, object> arguments = new Dictionary<string, object>
        {
            {"floorId", floorId},
        };

        API.Request("floor/rechallengeRecord", arguments, request =>
        {
            RespondChecker.Validate<RechallengeRecordList>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                case (int)API.RespondCode.RechallengeRecordRespond.SUCCESS:
                    // On success with null data, neither callback runs.
                    if (json.data != null)
                    {
                        // The record list is cached only when a stage is current. onSuccess still
                        // fires without it.
                        if (runtimeData.currentStage != null)
                        {
                            runtimeData.currentStage.SetRechallengeRecordList(floorId, json);
                        }

                        RunAction(onSuccess);
                    }

                    break;
                default:
                    RunAction(onFail);
                    break;
                }
            });
        }, API.Mode.NORMAL);
    }

    /// <summary>
    /// Resets the repeat-challenge records of floorId on the server. On success it then clears the
    /// user's repeat-challenge data and that floor's cached list on the current stage.
    /// </summary>
    public static void ResetReChallengeRecord(int floorId, System.Action onSuccess, System.Action onFail)
    {
        Dictionary<string, object> arguments = new Dictionary<string, object>
        {
            {"floorId", floorId},
        };

        API.Request("floor/rechallengeReset", arguments, request =>
        {
            // Only the response code is used here. The BaseJson body is parsed, but none of its
            // fields are read on either branch.
            RespondChecker.Validate<BaseJson>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                case (int)API.RespondCode.RechallengeRecordRespond.SUCCESS:
                    // onSuccess runs before the local repeat-challenge data and the stage record
                    // list are cleared. Callbacks that read them right away still see the old
                    // values.
                    RunAction(onSuccess);
                    // An empty array clears the user's repeat-challenge data on the client side.
                    SetUserRepeatChallengeData(new string[]{});
                    if (runtimeData.currentStage != null)
                    {
                        // Only the list for floorId is reset, so cached records of other floors on
                        // the same stage are kept.
                        runtimeData.currentStage.ResetRechallengeRecordList(floorId);
                    }

                    break;
                default:
                    RunAction(onFail);
                    break;
                }
            });
        }, API.Mode.NORMAL);
    }

    #region [Daily Checkin]
    /// <summary>
    /// Plain check-in. On success it only refreshes the user from the response, and the caller gets
    /// no details of what was granted. V13DailyCheckin is the variant that reports rewards and
    /// unlocks.
    /// </summary>
    public static void DailyCheckin(Action onSuccess, Action onFail)
    {
        API.Request("user/dailyCheckin", request =>
        {
            RespondChecker.Validate<BaseJson>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                case (int)API.RespondCode.DailyCheckinRespond.SUCCESS:
                    SetUser(json);

                    RunAction(onSuccess);
                    break;
                default:
                    RunAction(onFail);
                    break;
                }
            });
        }, API.Mode.NORMAL);
    }

    /// <summary>
    /// Check-in that reports what was granted. onSuccess receives the reward list, the unlocked
    /// card id as a zero- or one-element array, and the unlocked stackable monster ids. Each of the
    /// three is empty rather than null when the response has none.
    /// </summary>
    public static void V13DailyCheckin(Action<List<Reward>, int[], int[]> onSuccess, Action onFail)
    {
        // It must be paired with the NetworkCompleted call inside the validate callback, or the
        // waiting state is never cleared.
        NetworkWaiting();

        API.Request("user/dailyCheckinV13", request =>
        {
            // The raw response body is logged before Validate parses it, so it is recorded for
            // every response code, including failures.
            Watchdog.Log(request.getResponse());
            RespondChecker.Validate<DailyCheckinV13>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                case (int)API.RespondCode.DailyCheckinV13Respond.SUCCESS:
                {
                    // rewards starts as an empty list and is only replaced by ToList, so the
                    // callback always gets a non-null list.
                    List<Reward> rewards = new List<Reward>();
                    // The success branch reads json.data without a null check, so it relies on a
                    // successful check-in always carrying data.
                    SetUser(json);
                    // SetRewards gets the raw array before the null check below, so it is also
                    // called when rewards is null.
                    SetRewards(json.data.rewards);

                    if (json.data.rewards != null)
                    {
                        rewards = json.data.rewards.ToList();
                    }
                    int[] newCardUnlock = new int[] {};
                    if (json.data.card != null)
                    {
                        newCardUnlock = new int[]
                        {
                            json.data.card.cardId,
                        };

                        // Only a single unlocked card is reported. It is wrapped in a one-element
                        // array so the callback shape matches the monster unlocks.
                        UpdateIsNewCard(newCardUnlock);
                    }
                    int[] newMonsterUnlock = new int[] {};
                    if (json.data.stackableMonsterIds != null)
                    {
                        newMonsterUnlock = json.data.stackableMonsterIds.ToArray();
                        // The flags are updated from the same array that is later passed to
                        // onSuccess, so the callback sees exactly the monsters that were marked
                        // new.
                        UpdateIsNewStackableMonsters(newMonsterUnlock);
                    }

                    // Example: a check-in that grants two rewards and card 105, with no monsters,
                    // calls onSuccess with a two-element list, [105] and an empty array.
                    RunAction(onSuccess, rewards, newCardUnlock, newMonsterUnlock);
                    break;
                }
                default:
                    RunAction(onFail);
                    break;
                }
                // This runs after every branch, success or failure, to balance the NetworkWaiting
                // call made before the request.
                NetworkCompleted();
            });
        }, API.Mode.NORMAL);
    }

    /// <summary>
    /// Redeems check-in rewards and passes the received card ids and stackable monster ids to
    /// onSuccess. Both lists start empty, so a response without either field yields an empty list
    /// rather than null.
    /// </summary>
    public static void CheckinRedeem(Action<List<int>, List<int>> onSuccess, Action onFail)
    {
        API.Request("user/checkinRedeem", request =>
        {
            RespondChecker.Validate<CheckinRedeem>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                case (int)API.RespondCode.CheckinRedeemRespond.SUCCESS:
                    List<int> cardIds = new List<int>();
                    List<int> monsterIds = new List<int>();
                    if (json.data.stackableMonsterIds != null)
                    {
                        monsterIds = json.data.stackableMonsterIds.ToList();

                        // The new monster flags are updated before SetUser, while the card ids are
                        // only collected for the callback and not flagged here.
                        UpdateIsNewStackableMonsters(monsterIds);
                    }
                    SetUser(json);
                    // cardIds is read after SetUser has already applied the response. The ids go
                    // only to the callback, with no new-card flag update here.
                    if (json.data.cardIds != null)
                    {
                        cardIds = json.data.cardIds.ToList();
                    }

                    RunAction(onSuccess, cardIds, monsterIds);
                    break;
                default:
                    RunAction(onFail);
                    break;
                }
            });
        }, API.Mode.NORMAL);
    }
    #endregion

    #region [Unlimited Loop]
    /// <summary>
    /// Closes the unlimited loop on floorId. The floor id comes after the two callbacks in this
    /// signature, unlike most methods here.
    /// </summary>
    public static void CloseUnlimitedLoop(Action onSuccess, Action onFail, int floorId)
    {
        Dictionary<string, object> arguments = new Dictionary<string, object>
        {
            { "floorId", floorId },
        };

        API.Request("floor/unlimitedLoopClose", arguments, request =>
        {
            RespondChecker.Validate<BaseJson>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                case (int)API.RespondCode.FloorCloseUnlimitedLoopRespond.SUCCESS:
                    // The user is refreshed from the response before onSuccess, so the caller sees
                    // the state after the loop is closed.
                    SetUser(json);

                    RunAction(onSuccess);

                    break;
                default:
                    RunAction(onFail);
                    break;
                }
            });
        }, API.Mode.NORMAL);
    }
    #endregion

    #region [Event Stage Score]
    /// <summary>
    /// Fetches the score message for stageId and keeps it as a raw string in
    /// runtimeData.eventScoreHistory. The stageId parameter comes after the callbacks.
    /// </summary>
    public static void GetEventStageScore(Action onSuccess, Action onFail, int stageId)
    {
        Dictionary<string, object> arguments = new Dictionary<string, object>
        {
            {"stageId", stageId},
        };

        API.Request("floor/eventScoreGet", arguments, request =>
        {
            RespondChecker.Validate<EventScoreInfo>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                case (int)API.RespondCode.EventStageScoreGetRespond.SUCCESS:
                    // Success with missing data or an empty scoreMsg calls neither callback, and
                    // it leaves the previous history in place.
                    if (json != null && json.data != null)
                    {
                        // IsNullOrEmpty treats a null and an empty message alike. Neither replaces
                        // the stored history.
                        if (!string.IsNullOrEmpty(json.data.scoreMsg))
                        {
                            runtimeData.eventScoreHistory = json.data.scoreMsg;
                            RunAction(onSuccess);
                        }
                    }

                    break;
                default:
                    RunAction(onFail);
                    break;
                }
            });
        }, API.Mode.NORMAL);
    }
    #endregion

    #region [Reward]
    /// <summary>
    /// Claims the reward rewardId with an optional element and race choice. onSuccess gets the
    /// currencies gained as one '#'-joined string, the unlocked monster ids and a dungeon unlock
    /// list.
    /// </summary>
    public static void SelectElement(string rewardId, int? elementType, int? raceType, Action<string, List<int>, List<int>> onSuccess, Action onFail)
    {
        Dictionary<string, object> arguments = new Dictionary<string, object>
        {
            { "rewardId", rewardId },
        };
        // Null element or race types are still sent as keys with null values, not left out.
        arguments["elementType"] = elementType;
        arguments["raceType"] = raceType;

        // Success and failure are told apart by UserRewardSelectRespond.SUCCESS. Every other code
        // goes to onFail without touching the user or rewards.
        API.Request("user/reward/select", arguments, request =>
        {
            RespondChecker.Validate<UserRewardList>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                case (int)API.RespondCode.UserRewardSelectRespond.SUCCESS:

                    List<int> cardUnlock = new List<int>();
                    List<int> monsterUnlock = new List<int>();
                    List<int> dungeonUnlock = new List<int>();

                    // With null data, rewards and unlocks are skipped, but the currency deltas,
                    // the stored monster list and the callback still run.
                    if (json.data != null)
                    {
                        // set rewards
                        if (json.data != null && json.data.rewards != null)
                        {
                            SetRewards(json.data.rewards);
                        }

                        // Only one branch of this chain applies. When card ids or a single card
                        // are present, monsterIds in the same response are ignored.
                        if (json.data.cardIds != null)
                        {
                            cardUnlock= json.data.cardIds.ToList();
                        }
                        else if (json.data.card != null)
                        {
                            cardUnlock.Add(json.data.card.cardId);
                        }
                        else if (json.data.monsterIds != null)
                        {
                            monsterUnlock = json.data.monsterIds.ToList();
                        }
                    }

                    // coin is a long to match user.coin, while friend points, soul and diamonds
                    // are int. A delta therefore keeps the same width as the field it is taken
                    // from.
                    long prevCoin = 0;
                    int prevSp = 0;
                    int prevSoul = 0;
                    int prevDiamond = 0;
                    long coin = 0;
                    int sp = 0;
                    int soul = 0;
                    int diamond = 0;

                    if (runtimeData.user != null)
                    {
                        prevCoin = runtimeData.user.coin;
                        prevSp = runtimeData.user.friendPoint;
                        prevSoul = runtimeData.user.soul;
                        prevDiamond = runtimeData.user.diamond;
                        // The before/after snapshot must bracket SetUser, so each delta is exactly
                        // what this response added. Taking the snapshot after SetUser would yield
                        // all zeros.
                        SetUser(json);
                        // Each delta is the after value minus the before value, so a currency that
                        // dropped gives a negative field. For example, 300 diamonds before and 250
                        // after gives -50.
                        coin = runtimeData.user.coin - prevCoin;
                        sp = runtimeData.user.friendPoint - prevSp;
                        soul = runtimeData.user.soul - prevSoul;
                        diamond = runtimeData.user.diamond - prevDiamond;
                    }

                    // This runs outside the null check on runtimeData.user, so it depends on a
                    // user object being present whenever the select succeeds.
                    runtimeData.storedCollectedMonstersId = runtimeData.user.collectedMonsterIds.ToList();
                    // Order is coin#friendPoint#soul#diamond, and callers split on '#'. Example:
                    // +500 coin, 0 friend points, +2 soul, +10 diamond gives "500#0#2#10". When
                    // runtimeData.user was null, every field stays 0.
                    string reward = coin + "#" + sp + "#" + soul + "#" + diamond;
                    // dungeonUnlock is passed as created, an empty list. Callers get the card
                    // unlocks only through SetRewards and SetUser, not through this callback.
                    RunAction(onSuccess, reward, monsterUnlock, dungeonUnlock);
                    break;
                default:
                    RunAction(onFail);
                    break;
                }
            });
        }, API.Mode.NORMAL);
    }

    /// <summary>
    /// Claims every pending reward of rewardType, narrowed by rewardCategory, which defaults to 0
    /// and is always sent. onSuccess gets the currencies gained and any claimed monsters in one
    /// '#'-joined string.
    /// </summary>
    public static void ClaimAllReawrd(Action<string> onSuccess, Action onFail, int rewardType, int rewardCategory = 0)
    {
        var arguments = new Dictionary<string, object>()
        {
            { "rewardType", rewardType },
            { "rewardCategory", rewardCategory }
        };

        API.Request("user/reward/claimAll", arguments, request =>
        {
            RespondChecker.Validate<UserRewardList>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                case (int)API.RespondCode.UserRewardClaimAllRespond.SUCCESS:
                    long prevCoin = 0;
                    int prevSp = 0;
                    int prevSoul = 0;
                    int prevDiamond = 0;
                    long coin = 0;
                    int sp = 0;
                    int soul = 0;
                    int diamond = 0;

                    // Same before/after snapshot around SetUser as in SelectElement. When no user
                    // is loaded, SetUser is not called at all and all four deltas stay 0.
                    if (runtimeData.user != null)
                    {
                        prevCoin = runtimeData.user.coin;
                        prevSp = runtimeData.user.friendPoint;
                        prevSoul = runtimeData.user.soul;
                        prevDiamond = runtimeData.user.diamond;
                        SetUser(json);
                        coin = runtimeData.user.coin - prevCoin;
                        sp = runtimeData.user.friendPoint - prevSp;
                        soul = runtimeData.user.soul - prevSoul;
                        diamond = runtimeData.user.diamond - prevDiamond;
                    }

                    string claimRewardResult;
                    string claimMonster = string.Empty;
                    // The checks on data and claimedMonster let a response with no claimed
                    // monsters still produce the four currency fields.
                    if (json.data != null && json.data.claimedMonster != null)
                    {
                        // Example: claimedMonster [12, 34, 56] builds "12,34,56", and the comma is
                        // skipped after the last index.
                        for (int i = 0; i < json.data.claimedMonster.Count(); i ++)
                        {
                            // The claimed monsters are joined with commas and no trailing comma.
                            // With an empty array, claimMonster stays empty and the fifth field is
                            // left out.
                            claimMonster += json.data.claimedMonster[i];
                            if (i != json.data.claimedMonster.Count() - 1)
                            {
                                claimMonster += ",";
                            }
                        }
                    }

                    // The same coin#friendPoint#soul#diamond layout as SelectElement, with claimed
                    // monsters added as a fifth '#' field only when some were claimed. Example:
                    // "100#0#0#5#12,34".
                    claimRewardResult = coin + "#" + sp + "#" + soul + "#" + diamond;
                    if (!string.IsNullOrEmpty(claimMonster))
                    {
                        claimRewardResult = claimRewardResult + "#" + claimMonster;
                    }
                    RunAction(onSuccess, claimRewardResult);
                    break;
                // This response code triggers onFail, as does any other unlisted code.
                case (int)API.RespondCode.UserRewardClaimAllRespond.BUMBER_ADDED:
                    RunAction(onFail);
                    break;
                default:
                    RunAction(onFail);
                    break;
                }
            });
        }, API.Mode.NORMAL);
    }
    #endregion

    /// <summary>
    /// Tells the server which urgent floor group is selected. Nothing local is updated, and the
    /// ResponseCode model is parsed only so its code can be checked.
    /// </summary>
    public static void UpdateUrgentFloorGp(int groupId, Action onSuccess, Action onFail)
    {
        Dictionary<string, object> arguments = new Dictionary<string, object>
        {
            { "groupId", groupId },
        };

        API.Request("user/urgentFloorGroup", arguments, request =>
        {
            RespondChecker.Validate<ResponseCode>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                case (int)API.RespondCode.UpdateUrgentFloorGroup.SUCCESS:
                    RunAction(onSuccess);
                    break;
                default:
                    RunAction(onFail);
                    break;
                }
            });
        }, API.Mode.NORMAL);
    }

    /// <summary>
    /// Requests a shareable image link for the unlimited loop result on floorId and passes that
    /// link string to onSuccess.
    /// </summary>
    public static void RequestUnlimitedLoopShareUrl(int floorId, System.Action<string> onSuccess, System.Action onFail)
    {
        Dictionary<string, object> arguments = new Dictionary<string, object>
        {
            { "floorId", floorId },
        };

        API.Request("floor/unlimitedShare", arguments, request =>
        {
            RespondChecker.Validate<UnlimitedFloorShare>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                case (int)API.RespondCode.UnlimitedShareRespond.SUCCESS:
                    // An empty image link counts as failure even though the server reported
                    // success.
                    if (json.data == null || string.Equals(json.data.imageLink, string.Empty))
                    {
                        RunAction(onFail);
                    }
                    else
                    {
                        RunAction(onSuccess, json.data.imageLink);
                    }
                    break;
                default:
                    RunAction(onFail);
                    break;
                }
            });
        }, API.Mode.NORMAL);
    }

    #region Request Support Guild Stage
    /// <summary>
    /// Loads the guild's stage purchase list and stores it through SetStageForGuildPurchaseData
    /// before onSuccess, so the callback can read the new list.
    /// </summary>
    public static void GetGuildStagePurchaseList(System.Action onSuccess, System.Action onFail) {
        API.Request("guild/stagePurchase/list", request =>
        {
            RespondChecker.Validate<StagePurchaseList>(request, (respondCode, json) =>
            {
                // NetworkCompleted is called here, but this method makes no NetworkWaiting call of
                // its own, so any waiting state is whatever the caller set.
                NetworkCompleted();
                switch (respondCode)
                {
                case (int)API.RespondCode.GuildStagePurchaseListRespond.SUCCESS:
                    SetStageForGuildPurchaseData(json);
                    RunAction(onSuccess);
                    break;
                default:
                    RunAction(onFail);
                    break;
                }
            });
        }, API.Mode.NORMAL);
    }

    /// <summary>
    /// Buys guild stage item itemId. The user is refreshed from the response before onSuccess, so
    /// the new balance is already applied when the callback runs.
    /// </summary>
    public static void PurchaseGuildStage(int itemId, System.Action onSuccess, System.Action onFail)
    {
        var arguments = new Dictionary<string, object>()
            {
                {"itemId", itemId},
            };
        API.Request("guild/stagePurchase/purchase", arguments, request =>
        {
            RespondChecker.Validate<BaseJson>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                case (int)API.RespondCode.GuildStagePurchaseRespond.SUCCESS:
                    SetUser(json);
                    RunAction(onSuccess);
                    break;
                default:
                    RunAction(onFail);
                    break;
                }
            });
        }, API.Mode.NORMAL);
    }

    /// <summary>
    /// Sends an action on guild stage item itemId, with actionType under the key "action". Success
    /// uses the same GuildStagePurchaseRespond.SUCCESS code as a purchase, and no local state
    /// changes.
    /// </summary>
    public static void CommentGuildStage(int itemId, int actionType, System.Action onSuccess, System.Action onFail)
    {
        var arguments = new Dictionary<string, object> {
            { "itemId", itemId},
            { "action", actionType}
        };
        API.Request("guild/stagePurchase/comment", arguments, request =>
        {
            RespondChecker.Validate<BaseJson>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                case (int)API.RespondCode.GuildStagePurchaseRespond.SUCCESS:
                    RunAction(onSuccess);
                    break;
                default:
                    RunAction(onFail);
                    break;
                }
            });
        }, API.Mode.NORMAL);
    }

    /// <summary>
    /// Rents helper rentTargetId for rentHours. The id goes out under the key "rentTarget", not
    /// "rentTargetId".
    /// </summary>
    public static void PurchaseGuildHelper(int rentTargetId, int rentHours, System.Action onSuccess, System.Action onFail)
    {
        var arguments = new Dictionary<string, object> {
            { "rentTarget", rentTargetId},
            { "rentHours", rentHours}
        };
        API.Request("guild/rentHelper/purchase", arguments, request =>
        {
            RespondChecker.Validate<BaseJson>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                case (int)API.RespondCode.GuildRentHelperPurchaseRespond.SUCCESS:
                    // This flag tells the helper list to refetch, since renting changes which
                    // helpers are available.
                    runtimeData.rentHelperShouldUpdateHelperList = true;
                    // The refetch flag is set before SetUser and before onSuccess, so it is
                    // already true when the callback runs.
                    SetUser(json);
                    RunAction(onSuccess);
                    break;
                default:
                    RunAction(onFail);
                    break;
                }
            });
        }, API.Mode.NORMAL);
    }

    #endregion

    #region Request Support Stage
    /// <summary>
    /// Loads the user's own stage purchase list, the non-guild counterpart of
    /// GetGuildStagePurchaseList, and stores it through SetStageForPurchaseData. Unlike the guild
    /// version, it calls no NetworkCompleted.
    /// </summary>
    public static void GetPurchaseStageList(Action onSuccess, Action onFailed)
    {
        API.Request("user/stagePurchase/list", request =>
        {
            RespondChecker.Validate<StagePurchaseList>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                case (int)API.RespondCode.StagePurchaseListRespond.SUCCESS:
                    SetStageForPurchaseData(json);
                    Game.RunAction(onSuccess);
                    break;
                default:
                    Game.RunAction(onFailed);
                    break;
                }
            });
        }, API.Mode.NORMAL);
    }

    /// <summary>
    /// Buys amount units of item itemId, sent under the key "itemAmount", then refreshes the user
    /// before onSuccess.
    /// </summary>
    public static void PurchaseSelectedStage(int itemId, int amount, Action onSuccess, Action onFailed)
    {
        var arguments = new Dictionary<string, object>()
        {
            { "itemId", itemId },
            { "itemAmount", amount }
        };
        API.Request("user/stagePurchase/purchase", arguments, request =>
        {
            RespondChecker.Validate<BaseJson>(request, (respondCode, json) =>
            {
                switch (respondCode)
                {
                case (int)API.RespondCode.StagePurchaseRespond.SUCCESS:
                    SetUser(json);
                    Game.RunAction(onSuccess);
                    break;
                default:
                    Game.RunAction(onFailed);
                    break;
                }
            });
        }, API.Mode.NORMAL);
    }


    #endregion

    #region Request Support Elite Stage
    /// <summary>
    /// Logs into the arena. The general user and the arena user are both loaded from the same
    /// ArenaLogin response before onSuccess.
    /// </summary>
    public static void ArenaUserLogin(Action onSuccess, Action onFailed)
    {
        NetworkWaiting();
        API.Request("arena/login", request =>
        {
            RespondChecker.Validate<ArenaLogin>(request, (respondCode, json) =>
            {
                // NetworkCompleted runs before the switch, so the waiting state set above is
                // cleared for every response code, before either callback runs.
                NetworkCompleted();
                switch (respondCode)
                {
                case (int)API.RespondCode.ArenaLoginRespond.SUCCESS:
                    SetUser(json);
                    SetArenaUser(json);
                    // The rank fields are written after SetArenaUser, so they are not replaced by
                    // it. With null data, the previous ranks are kept.
                    if (json.data != null)
                    {
                        ArenaManager.GetInstance().arenaUser.playerDetailedRank = json.data.detailedRank;
                        ArenaManager.GetInstance().arenaUser.previousRank = json.data.previousRank;
                        ArenaManager.GetInstance().arenaUser.previousDetailedRank = json.data.previousDetailedRank;
                    }
                    Game.RunAction(onSuccess);
                    break;
                default:
                    Game.RunAction(onFailed);
                    break;
                }
            });
        }, API.Mode.NORMAL);
    }

    /// <summary>
    /// Loads the arena helper list from one of two endpoints and stores it through SetArenaHelper.
    /// NetworkWaiting is paired with the NetworkCompleted in the callback.
    /// </summary>
    public static void ArenaHelperList(Action onSuccess, Action onFailed)
    {
        NetworkWaiting();
        // The same response handling serves both endpoints. isDanUpgrade is read when the request
        // is built, not when the response arrives.
        string apiName = ArenaManager.GetInstance().isDanUpgrade ? "arena/upgrade/helpers" : "arena/helpers";
        API.Request(apiName, request =>
        {
            RespondChecker.Validate<AllUserList>(request, (respondCode, json) =>
            {
                NetworkCompleted();
                switch (respondCode)
                {
                case (int)API.RespondCode.ArenaHelpersRespond.SUCCESS:
                    SetArenaHelper(json);
                    RunAction(onSuccess);
                    break;
                default:
                    RunAction(onFailed);
                    break;
                }
            });
        }, API.Mode.NORMAL);
    }

    /// <summary>
    /// Loads the arena floor list. isManage adds the manage flag to the request.
    /// </summary>
    public static void ArenaGetFloors(Action onSuccess, Action onFailed, bool isManage = false)
    {
        var arguments = new Dictionary<string, object>();
        if (isManage)
        {
            // The manage flag is only sent when set. Leaving the key out is the non-manage
            // request.
            arguments.Add("manage", 1);
        }
        NetworkWaiting();
        API.Request("arena/floor/List", arguments, request =>
        {
            RespondChecker.Validate<ArenaFloorList>(request, (respondCode, json) =>
            {
                NetworkCompleted();
                switch (respondCode)
                {
                case (int)API.RespondCode.ArenaFloorListRespond.SUCCESS:
                    // The arena user is applied only when it is present, so a floor list without
                    // it keeps the earlier arena user.
                    if (json.arenaUser != null)
                    {
                        SetArenaUser(json.arenaUser);
                    }

                    // The floor list is applied after the optional arena user, so code that reacts
                    // to the floor list can already read the updated arena user.
                    SetArenaFloorList(json);
                    Game.RunAction(onSuccess);
                    break;
                default:
                    Game.RunAction(onFailed);
                    break;
                }
            });
        }, API.Mode.NORMAL);
    }

    /// <summary>
    /// Loads floor details for arenaId from the upgrade details endpoint, with the same argument
    /// and response handling as ArenaGetFloorDetails.
    /// </summary>
    public static void ArenaGetDanFloorDetails(int arenaId, Action onSuccess, Action onFailed, bool isManage = false, bool isAssignTeam = false)
    {
        var arguments = new Dictionary<string, object> {
            { "arenaId", arenaId}
        };
        if (isManage)
        {
            arguments.Add("manage", 1);
        }
        // The team is added only when isAssignTeam is set and a temporary defense team exists.
        // Otherwise the "team" key is left out of the request.
        if (isAssignTeam && ArenaManager.GetInstance().tempSelfDefenseTeam != null)
        {
            List<string> teams = new List<string>();
            foreach (Card card in ArenaManager.GetInstance().tempSelfDefenseTeam)
            {
                // An empty team slot is sent as "0", so the position of each card is kept.
                // Example: [card 12, null, card 7] gives "12,0,7".
                teams.Add(card != null ? card.cardId.ToString() : "0");
            }
            arguments.Add("team", string.Join(",", teams.ToArray()));
        }
        NetworkWaiting();
        API.Request("arena/upgrade/details", arguments, request =>
        {
            RespondChecker.Validate<ArenaFloorDetails>(request, (respondCode, json) =>
            {
                NetworkCompleted();
                switch (respondCode)
                {
                case (int)API.RespondCode.ArenaFloorDetailsRespond.SUCCESS:
                    // selectedArenaFloor is read right after SetArenaFloorDetail, so it is
                    // expected to be non-null once that call has run.
                    SetArenaFloorDetail(json);
                    // The arenaId is stored after SetArenaFloorDetail, so it overwrites whatever
                    // that call left in selectedArenaFloor.
                    ArenaManager.GetInstance().selectedArenaFloor.arenaId = arenaId;
                    Game.RunAction(onSuccess);
                    break;
                default:
                    Game.RunAction(onFailed);
                    break;
                }
            });
        }, API.Mode.NORMAL);
    }

    /// <summary>
    /// Loads floor details for arenaId from the regular details endpoint. The manage flag and team
    /// string are built as in ArenaGetDanFloorDetails, and the requested arenaId is stored on
    /// selectedArenaFloor after success.
    /// </summary>
    public static void ArenaGetFloorDetails(int arenaId, Action onSuccess, Action onFailed, bool isManage = false, bool isAssignTeam = false)
    {
        var arguments = new Dictionary<string, object> {
            { "arenaId", arenaId}
        };
        if (isManage)
        {
            arguments.Add("manage", 1);
        }
        if (isAssignTeam && ArenaManager.GetInstance().tempSelfDefenseTeam != null)
        {
            List<string> teams = new List<string>();
            foreach (Card card in ArenaManager.GetInstance().tempSelfDefenseTeam)
            {
                teams.Add(card != null ? card.cardId.ToString() : "0");
            }
            arguments.Add("team", string.Join(",", teams.ToArray()));
        }
        NetworkWaiting();
        API.Request("arena/floor/details", arguments, request =>
        {
            RespondChecker.Validate<ArenaFloorDetails>(request, (respondCode, json) =>
            {
                NetworkCompleted();
                switch (respondCode)
                {
                case (int)API.RespondCode.ArenaFloorDetailsRespond.SUCCESS:
                    SetArenaFloorDetail(json);
                    ArenaManager.GetInstance().selectedArenaFloor.arenaId = arenaId;
                    Game.RunAction(onSuccess);
                    break;
                default:
                    Game.RunAction(onFailed);
                    break;
                }
            });
        }, API.Mode.NORMAL);
    }

    public static void ArenaFloorEnter(Action onSuccess, Action onFail)
    {
    }
    public static void ArenaFloorComplete(Action onSuccess, Action onFail)
    {

    }

    /// <summary>
    /// Asks the server to regenerate the arena floor list. Unlike ArenaGetFloors, it also refreshes
    /// the user through SetUser. It then applies the arena user when present and stores the new
    /// floor list before onSuccess.
    /// </summary>
    public static void ArenaRegenFloor(Action onSuccess, Action onFail)
    {
        NetworkWaiting();
        API.Request("arena/floor/regen", request =>
        {
            RespondChecker.Validate<ArenaFloorList>(request, (respondCode, json) =>
            {
                // As in the other arena calls, the waiting state is cleared before the code is
                // checked, so a failed regen does not leave it set.
                NetworkCompleted();
                switch (respondCode)
                {
                case (int)API.RespondCode.ArenaFloorListRespond.SUCCESS:
                    SetUser(json);
                    if (json.arenaUser != null)
                    {
                        SetArenaUser(json.arenaUser);
                    }
                    SetArenaFloorList(json);
                    Game.RunAction(onSuccess);
                    break;
                default:
                    Game.RunAction(onFail);
                    break;
                }
            });
        }, API.Mode.NORMAL);
    }
    #endregion
}
