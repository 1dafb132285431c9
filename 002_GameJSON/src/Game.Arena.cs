/*
 * Each static method wraps one server endpoint. It builds an optional post dictionary, calls
 * API.Request with a path, and lets RespondChecker.Validate parse the reply into a GameJSON type.
 * It then copies the parsed data into shared static state (SetUser, SetArenaUser, the ArenaManager
 * singleton, runtimeData) before handing control back through RunAction. Most methods call
 * NetworkWaiting before the request and NetworkCompleted first thing inside the validated
 * callback. The arena ranking detail calls do not return their own list: they attach details to
 * entries that the matching list call already put into ArenaManager, so the list call has to come
 * first.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using GameJSON;

public partial class Game : TOSProfiler.IProfilingDelegate
{
	/// <summary>
	/// Posts an empty dictionary to the floor list endpoint. On success the arena user is updated
	/// only when the reply carries one, and that happens before the whole reply goes to
	/// SetArenaDanFloorList.
	/// </summary>
	public static void ArenaGetDanFloors( Action onSuccess, Action onFailed )
	{
		Dictionary<string, object> postData = new Dictionary<string, object>();
		NetworkWaiting();
		API.Request( "arena/upgrade/list", postData, delegate ( URLRequest request ) {
			RespondChecker.Validate < GameJSON.ArenaFloorList > ( request, delegate ( int respondCode, GameJSON.ArenaFloorList json ) {
				NetworkCompleted();

				// Any code other than SUCCESS calls onFailed and returns before any state is
				// touched.
				if( respondCode != RespondChecker.SUCCESS ) {
					RunAction( onFailed );
					return;
				}

				if (json.arenaUser != null) {
					SetArenaUser (json.arenaUser);
				}

				SetArenaDanFloorList(json);

				RunAction( onSuccess );
			});
		}, API.Mode.NORMAL);
	}

	/// <summary>
	/// The reply is an ArenaLogin that feeds both SetUser and SetArenaUser.
	/// </summary>
	public static void ArenaStaminaRefill( Action onSuccess, Action onFail )
	{
		NetworkWaiting();
		API.Request( "arena/stamina/refill", delegate ( URLRequest request ) {
			RespondChecker.Validate < GameJSON.ArenaLogin > ( request, delegate ( int respondCode, GameJSON.ArenaLogin json ) {
				NetworkCompleted();

				if( respondCode != RespondChecker.SUCCESS ) {
					RunAction( onFail );
					return;
				}
				SetUser(json);
				SetArenaUser (json);
				// The diamond count is also copied explicitly from json.user onto runtimeData.user
				// before UserInfoUpdated is called, so the reply must carry a user object.
				runtimeData.user.diamond = json.user.diamond;
				UserInfoUpdated();

				RunAction( onSuccess );
			});
		}, API.Mode.NORMAL);
	}

	/// <summary>
	/// Replaces ArenaManager.rankHistoryList with the past rankings from the reply.
	/// </summary>
	public static void GetArenaRankingHistory( Action onSuccess, Action onFail ) {
		NetworkWaiting();
		API.Request( "arena/past/list", delegate ( URLRequest request ) {
			RespondChecker.Validate < GameJSON.ArenaRankingList > ( request, delegate ( int respondCode, GameJSON.ArenaRankingList json ) {
				NetworkCompleted();
				if( respondCode != RespondChecker.SUCCESS ) {
					RunAction( onFail );
					return;
				}
				// Clearing comes before the data check, so a reply without rankings leaves the
				// list empty instead of keeping entries from an earlier call; any caller holding
				// the old list object also sees it emptied, because the assignment below swaps in
				// a new List.
				ArenaManager.GetInstance().rankHistoryList.Clear();
				if (json.data != null && json.data.rankings != null) {
					ArenaManager.GetInstance().rankHistoryList = json.data.rankings.ToList ();
				} else {
					RunAction( onFail );
				}
				RunAction (onSuccess);
			});
		}, API.Mode.NORMAL);
	}

	/// <summary>
	/// The details are not stored on their own. They are written onto every entry of
	/// rankHistoryList whose arenaId matches, so GetArenaRankingHistory must have filled that list
	/// first, or nothing is updated.
	/// </summary>
	public static void GetArenaRankingHistoryDetail( int arenaId, int generation, Action onSuccess, Action onFail ) {
		Dictionary<string, object> postData = new Dictionary<string, object>();
		postData.Add ("arenaId", arenaId);
		postData.Add ("generation", generation);

		NetworkWaiting();
		API.Request( "arena/past/details", postData, delegate ( URLRequest request ) {
			RespondChecker.Validate < GameJSON.ArenaRankingUserDetailList > ( request, delegate ( int respondCode, GameJSON.ArenaRankingUserDetailList json ) {
				NetworkCompleted();
				if( respondCode != RespondChecker.SUCCESS ) {
					RunAction( onFail );
					return;
				}
				// Matching uses arenaId only, and generation is sent to the server but not
				// compared here: if the list holds two entries with arenaId 5, both receive the
				// same rankingUserDetails array.
				if (json.data != null && json.data.rankingUserDetails != null) {
					foreach (var ranking in ArenaManager.GetInstance().rankHistoryList) {
						if (ranking.arenaId == arenaId) {
							ranking.rankingUserDetails = json.data.rankingUserDetails;
						}
					}			
				} else {
					RunAction( onFail );
				}
				RunAction (onSuccess);
			});
		}, API.Mode.NORMAL);
	}

	/// <summary>
	/// Works like GetArenaRankingHistory but for the current season, replacing
	/// ArenaManager.rankNowList.
	/// </summary>
	public static void GetArenaCurrentRankingList( Action onSuccess, Action onFail ) {
		NetworkWaiting();
		API.Request( "arena/now/list", delegate ( URLRequest request ) {
			RespondChecker.Validate < GameJSON.ArenaRankingList > ( request, delegate ( int respondCode, GameJSON.ArenaRankingList json ) {
				NetworkCompleted();
				if( respondCode != RespondChecker.SUCCESS ) {
					RunAction( onFail );
					return;
				}
				// Cleared first, so a reply without rankings leaves rankNowList empty rather than
				// stale.
				ArenaManager.GetInstance().rankNowList.Clear();
				if (json.data != null && json.data.rankings != null) {
					ArenaManager.GetInstance().rankNowList = json.data.rankings.ToList ();
				} else {
					RunAction( onFail );
				}

				RunAction (onSuccess);
			});
		}, API.Mode.NORMAL);
	}

	/// <summary>
	/// Counterpart of GetArenaRankingHistoryDetail for rankNowList; it depends on
	/// GetArenaCurrentRankingList having filled that list, and it also matches by arenaId alone.
	/// </summary>
	public static void GetArenaCurrentRankingDetail( int arenaId, int generation, Action onSuccess, Action onFail ) {
		NetworkWaiting();
		Dictionary<string, object> postData = new Dictionary<string, object>();
		postData.Add ("arenaId", arenaId);
		postData.Add ("generation", generation);
		API.Request( "arena/now/details", postData, delegate ( URLRequest request ) {
			RespondChecker.Validate < GameJSON.ArenaRankingUserDetailList > ( request, delegate ( int respondCode, GameJSON.ArenaRankingUserDetailList json ) {
				NetworkCompleted();
				if( respondCode != RespondChecker.SUCCESS ) {
					RunAction( onFail );
					return;
				}
				if (json.data != null && json.data.rankingUserDetails != null) {
					foreach (var ranking in ArenaManager.GetInstance().rankNowList) {
						if (ranking.arenaId == arenaId) {
							ranking.rankingUserDetails = json.data.rankingUserDetails;
						}
					}			
				} else {
					RunAction( onFail );
				}
				RunAction (onSuccess);
			});
		}, API.Mode.NORMAL);
	}

	/// <summary>
	/// Stores the whole reply object as ArenaManager.personalRanking, after updating the arena user
	/// when the reply includes one.
	/// </summary>
	public static void GetArenaPersonalRanking( Action onSuccess, Action onFail ) {
		NetworkWaiting();
		API.Request( "arena/rank/personal", delegate ( URLRequest request ) {
			RespondChecker.Validate < GameJSON.ArenaPlayerRankings > ( request, delegate ( int respondCode, GameJSON.ArenaPlayerRankings json ) {
				NetworkCompleted();
				if( respondCode != RespondChecker.SUCCESS ) {
					RunAction( onFail );
					return;
				}


				if (json.arenaUser != null) {
					SetArenaUser (json.arenaUser);
				}

				ArenaManager.GetInstance().personalRanking = json;

				RunAction (onSuccess);
			});
		}, API.Mode.NORMAL);
	}

	/// <summary>
	/// Hands the entire reply to ArenaManager's reward setter; no other state changes.
	/// </summary>
	public static void ArenaRewardList( Action onSuccess, Action onFail ) {
		NetworkWaiting();
		API.Request( "arena/seasons/list", delegate ( URLRequest request ) {
			RespondChecker.Validate < GameJSON.ArenaRewardList > ( request, delegate ( int respondCode, GameJSON.ArenaRewardList json ) {
				NetworkCompleted();
				if( respondCode != RespondChecker.SUCCESS ) {
					RunAction( onFail );
					return;
				}
				ArenaManager.GetInstance().SetArenaReawrd (json);
				RunAction (onSuccess);
			});
		}, API.Mode.NORMAL);
	}

	/// <summary>
	/// Applies the user and arena user from the reply. When data is present it records the claimed
	/// chest rewards and the claimed flag.
	/// </summary>
	public static void ClaimArenaReward( Action onSuccess, Action onFail ) {
		NetworkWaiting();
		API.Request( "arena/seasons/claim", delegate ( URLRequest request ) {
			RespondChecker.Validate < GameJSON.UserRewardList > ( request, delegate ( int respondCode, GameJSON.UserRewardList json ) {
				NetworkCompleted();
				if( respondCode != RespondChecker.SUCCESS ) {
					RunAction( onFail );
					return;
				}
				SetUser(json);
				SetArenaUser(json.arenaUser);
				if (json.data != null) {
					ArenaManager.GetInstance().claimedChestReward = json.data.rewards;
					// rewardHistory must already exist on ArenaManager, because only its claimed
					// field is assigned here.
					ArenaManager.GetInstance().rewardHistory.claimed = json.data.claimed;
				}

				RunAction (onSuccess);
			});
		}, API.Mode.NORMAL);
	}

	/// <summary>
	/// Loads the arena merchant's goods into ArenaManager from json.data.merchandises, so a
	/// successful reply must include data.
	/// </summary>
	public static void GetArenaMerchantList( Action onSuccess, Action onFail ) {
		NetworkWaiting();
		API.Request( "arena/merchant/list", delegate ( URLRequest request ) {
			RespondChecker.Validate < GameJSON.ArenaShop > ( request, delegate ( int respondCode, GameJSON.ArenaShop json ) {
				NetworkCompleted();
				if( respondCode != RespondChecker.SUCCESS ) {
					// A caller that passes no onFail gets a built-in handling instead: a
					// network-failed dialog whose callback switches the view to ARENA_MENU.
					if( onFail != null ) {
						RunAction( onFail );
					} else {
						PresetDialog.Create.Network_Failed( delegate () {
							ViewController.SwitchView( ViewIndex.ARENA_MENU );
						}).Show();
					}
					return;
				}
				ArenaManager.GetInstance ().SetArenaMerchantData (json.data.merchandises);
				RunAction (onSuccess);
			});
		}, API.Mode.NORMAL);
	}

	/// <summary>
	/// Buys an arena merchant item. The item id is always sent as itemId.
	/// </summary>
	public static void ClaimArenaMerchant( int merchantId, int quantity, Action onSuccess, Action onFail ) {
		Dictionary<string, object> postData = new Dictionary<string, object>()
		{
			{ "itemId", merchantId }
		};
		// itemAmount is added only for quantities above 1: quantity 3 posts {itemId, itemAmount:
		// 3}, while quantity 1 (or 0) posts itemId alone.
		if( quantity > 1 ) {
			postData.Add( "itemAmount", quantity );
		}

		NetworkWaiting();
		API.Request( "arena/merchant/claim", postData, delegate ( URLRequest request ) {
			RespondChecker.Validate < GameJSON.ArenaShop > ( request, delegate ( int respondCode, GameJSON.ArenaShop json ) {
				NetworkCompleted();
				if( respondCode != RespondChecker.SUCCESS ) {
					RunAction( onFail );
					return;
				}
				
				// Newly received stackable monsters are flagged through
				// UpdateIsNewStackableMonsters before SetUser applies the rest of the reply.
				if( json.data != null && json.data.stackableMonsterIds != null ) {
					UpdateIsNewStackableMonsters( json.data.stackableMonsterIds.ToList() );
				}
				SetUser(json);
				SetArenaUser(json.arenaUser);
				RunAction( onSuccess );
			});
		}, API.Mode.NORMAL);
	}

	/// <summary>
	/// Loads the arena settings page state in this order: the default team from the reply, then the
	/// arena user, then the player rank and detailed rank into ArenaManager when data is present.
	/// </summary>
	public static void ArenaSettingPage( Action onSuccess, Action onFail ) {
		NetworkWaiting();
		API.Request( "arena/setting", delegate ( URLRequest request ) {
			RespondChecker.Validate < GameJSON.ArenaSettings > ( request, delegate ( int respondCode, GameJSON.ArenaSettings json ) {
				NetworkCompleted();

				if( respondCode != RespondChecker.SUCCESS ) {
					RunAction( onSuccess );
					return;
				}
				SetArenaDefaultTeam( json );
				SetArenaUser (json.arenaUser);

				if (json.data != null) {
					ArenaManager.GetInstance ().SetArenaUserPlayerRanking (json.data.playerRank);
					ArenaManager.GetInstance ().SetArenaUserPlayerDetailedRanking (json.data.detailedRank);
				}

				RunAction( onSuccess );
			});
		}, API.Mode.NORMAL);
	}

	/// <summary>
	/// Saves the arena default team. Each slot becomes its cardId and an empty (null) slot becomes
	/// "0", so slot positions survive: cards 12, null, 7 post team "12,0,7".
	/// </summary>
	public static void ArenaSetDefaultTeam( Card[] defaultTeam, Action onSuccess, Action onFail ) {
		Dictionary<string, object> postData = new Dictionary<string, object>();

		// A null array sends no team key at all, which differs from an array of nulls (for example
		// "0,0,0").
		if( defaultTeam != null ) {
			List<string> team = new List<string>();
			foreach( Card card in defaultTeam ) {
				team.Add( card != null ? card.cardId.ToString() : "0" );
			}
			postData.Add( "team", string.Join( ",", team.ToArray() ) );
		}

		// There is no NetworkWaiting/NetworkCompleted pair around this request.
		API.Request( "arena/team/default", postData, delegate ( URLRequest request ) {
			RespondChecker.Validate < GameJSON.ArenaSettings > ( request, delegate ( int respondCode, GameJSON.ArenaSettings json ) {
				if( respondCode != RespondChecker.SUCCESS ) {
					RunAction( onFail );
					return;
				}
				SetArenaDefaultTeam( json );
				RunAction( onSuccess );
			});
		}, API.Mode.NORMAL);
	}

	/// <summary>
	/// Updates the arena user through ArenaManager.SetArenaUser with both extra flags set to true,
	/// then stores the best scores.
	/// </summary>
	public static void ArenaGetBestScoreList( Action onSuccess, Action onFail ) {
		NetworkWaiting();
		API.Request( "arena/bestscore", delegate ( URLRequest request ) {
			RespondChecker.Validate < GameJSON.ArenaBestScore > ( request, delegate ( int respondCode, GameJSON.ArenaBestScore json ) {
				NetworkCompleted();
				if (json.arenaUser != null) {
					ArenaManager.GetInstance().SetArenaUser (json.arenaUser, true, true);
				}

				if ( json.data != null && json.data.bestScoreList != null ) {
					ArenaManager.GetInstance().bestScoreList = json.data.bestScoreList.ToList ();
					// Scores are re-sorted highest first, so [300, 950, 500] becomes [950, 500,
					// 300].
					ArenaManager.GetInstance().bestScoreList = ArenaManager.GetInstance().bestScoreList.OrderByDescending (x => x).ToList ();
				}

				RunAction(onSuccess);
			});
		}, API.Mode.NORMAL);
	}

	/// <summary>
	/// Unlike the other calls, this one stores nothing and passes the parsed PurchasePackageList
	/// straight to onSuccess.
	/// </summary>
	public static void GetPurchasePackageList( Action<PurchasePackageList> onSuccess, Action onFail )
	{
		NetworkWaiting();
		API.Request( "user/package/list", delegate ( URLRequest request ) {
			RespondChecker.Validate < PurchasePackageList > ( request, delegate ( int respondCode, PurchasePackageList json ) {
				NetworkCompleted();
				RunAction( onSuccess, json );
			});
		}, API.Mode.NORMAL);
	}

	/// <summary>
	/// The purchased package list is written to runtimeData.PackageMgr before NetworkCompleted, so
	/// it is already in place when onSuccess runs.
	/// </summary>
	public static void GetCurrentPackageList( Action onSuccess, Action onFail ) {
		NetworkWaiting();
		API.Request( "user/package/purchasedList", delegate ( URLRequest request ) {
			RespondChecker.Validate < PurchasePackageBasicList > ( request, delegate ( int respondCode, PurchasePackageBasicList json ) {
				runtimeData.PackageMgr.PurchasePackageBasicList = json;
				NetworkCompleted();
				RunAction( onSuccess );
			});
		}, API.Mode.NORMAL);
	}

	/// <summary>
	/// Each call overwrites PackageMgr.SelectedPackageDetail, so only the most recently requested
	/// package detail is kept.
	/// </summary>
	public static void GetCurrentPackageDetail( int packageId, int itemSet, Action onSuccess, Action onFail ) {
		NetworkWaiting();
		Dictionary<string, object> postData = new Dictionary<string, object>()
		{
			{ "itemSet", itemSet },
			{ "packageId", packageId }
		};
		API.Request( "user/package/purchasedDetails", postData, delegate ( URLRequest request ) {
			RespondChecker.Validate < PurchasePackageDetails > ( request, delegate ( int respondCode, PurchasePackageDetails json ) {
				NetworkCompleted();
				runtimeData.PackageMgr.SelectedPackageDetail = json;
				RunAction( onSuccess );
			});
		}, API.Mode.NORMAL);
	}

	/// <summary>
	/// Claims one package item, or a whole category when claimAllType is positive. onSuccess
	/// receives the new card ids, the new stackable monster ids, the compensation value and a
	/// "count|amount" message.
	/// </summary>
	public static void ClaimCurrentPackageItem( int itemId, int itemSet, string itemKey, Action<List<int>, List<int>, int, string> onSuccess, Action onFail, int claimAllType = 0 ) {

		NetworkWaiting();
		Dictionary<string, object> postData = new Dictionary<string, object>()
		{
			{ "itemSet", itemSet },
		};

		// With claimAllType above 0, only itemSet and claimAllType are posted and itemId/itemKey
		// are left out; the default of 0 posts itemSet, itemId and itemKey.
		if( claimAllType > 0 ) {
			postData.Add( "claimAllType", claimAllType );
		} else {
			postData.Add( "itemId", itemId );
			postData.Add( "itemKey", itemKey );
		}

		API.Request( "user/package/claim", postData, delegate ( URLRequest request ) {
			RespondChecker.Validate < PurchasePackageClaim > ( request, delegate ( int respondCode, PurchasePackageClaim json ) {

				NetworkCompleted();

				switch( respondCode ) {
				case RespondChecker.SUCCESS:
					int cardCompensated = 0;

					List<int> newCardIds = new List<int>();
					List<int> newStackableMonsterIds = new List<int>();
					// Stackable monsters are flagged as new before SetUser runs, which matches the
					// order used in ClaimArenaMerchant.
					if( json.data != null && json.data.stackableMonsterIds != null ) {
						newStackableMonsterIds = json.data.stackableMonsterIds.ToList();
						UpdateIsNewStackableMonsters( newStackableMonsterIds );
					}

					SetUser( json );
					if( json.data != null && json.data.cardIds != null ) {
						newCardIds = json.data.cardIds.ToList();
					}

					if( json.data != null ) {
						cardCompensated = json.data.cardCompensated;
					}

					// These defaults reach onSuccess when the reply has no data: empty id lists, 0
					// compensation and an empty message.
					var claimedItemCount = 0;
					var claimedAmount = 0;
					var compensateMsg = string.Empty;
					if (json.data != null) {
						claimedItemCount = json.data.claimedItemCount;
						claimedAmount = json.data.claimedAmount;
						// The message joins the count and amount with a pipe: 4 items and 120 give
						// "4|120".
						compensateMsg = claimedItemCount + "|" + claimedAmount;
						// The reply's packageClaimAll string is kept on runtimeData for later use.
						runtimeData.packageClaimAllStr = json.data.packageClaimAll;
					}
					RunAction( onSuccess, newCardIds, newStackableMonsterIds, cardCompensated, compensateMsg );
				break;

				// Every code other than SUCCESS goes to onFail, and no state is changed.
				default:
					RunAction( onFail );
				break;
				}
			});
		}, API.Mode.NORMAL);
	}

	// Sets every existing monster card to stack.
	public static void ChangeMonsterCardToStack( Action onSuccess, Action onFail )
	{
		// The reply is used only to refresh the user through SetUser.
		NetworkWaiting();
		API.Request( "card/stack", delegate ( URLRequest request ) {
			RespondChecker.Validate < BaseJson > ( request, delegate ( int respondCode, BaseJson json ) {
				NetworkCompleted();
				SetUser(json);
				RunAction( onSuccess );
			});
		}, API.Mode.NORMAL);
	}
	
	/// <summary>
	/// Applies the user first and then stores the slot machine reward from the same reply through
	/// SetWorldMapSlotMachineReward.
	/// </summary>
	public static void GetWorldMapSlotMachineReward( Action onSuccess, Action onFail )
	{
		NetworkWaiting();
		API.Request( "user/worldmapslotmachinedraw", delegate ( URLRequest request ) {

			RespondChecker.Validate < WorldmapSlotMachine > ( request, delegate ( int respondCode, WorldmapSlotMachine json ) {
				NetworkCompleted();

				SetUser( json );
				SetWorldMapSlotMachineReward( json );
				RunAction( onSuccess );
			});
		}, API.Mode.NORMAL);
	}
	
	/// <summary>
	/// Posts the floor id and the zeroRetry flag. If the reply has no data, the image URL from an
	/// earlier call stays in runtimeData.floorCompleteShareImg.
	/// </summary>
	public static void RequestFloorCompleteShareImg( Action onSuccess, Action onFail, int floorId, bool zeroRetry = false ) {
		Dictionary<string, object> postData = new Dictionary<string, object>()
		{
			{ "floorId", floorId },
			{ "zeroRetry", zeroRetry }
		};

		API.Request( "floor/completeShare", postData, delegate ( URLRequest request ) {
			RespondChecker.Validate <FloorCompleteShare> ( request, delegate ( int respondCode, FloorCompleteShare json ) {
				if( json.data != null ) {
					runtimeData.floorCompleteShareImg = json.data.floorCompleteImgUrl;
				}
				RunAction( onSuccess );
			});
		}, API.Mode.SLIENT_WITHOUT_HANDLE);
	}

	/// <summary>
	/// Each id array is sent as a comma-joined string: sourceIds [3, 9] becomes "3,9", and an empty
	/// array becomes "". Both arrays must be non-null, because Select is called on them directly.
	/// </summary>
	public static void RequestCraftPreview( int targetType, int targetRare, int[] sourceType, int[] sourceIds, Action onSuccess, Action onFail ) {
		Dictionary<string, object> postData = new Dictionary<string, object>()
		{
			{ "sourceType", string.Join( ",", sourceType.Select( x => x.ToString() ).ToArray() ) },
			{ "sourceIds", string.Join( ",", sourceIds.Select( x => x.ToString() ).ToArray() ) }
		};

		API.Request( "card/craft_preview", postData, delegate ( URLRequest request ) {
			// The reply's data is wrapped in a Runes_Furnace_Craft_Report and kept on
			// runtimeData.craftReport, replacing any earlier report.
			RespondChecker.Validate <CraftPreview> ( request, delegate ( int respondCode, CraftPreview json ) {
				NetworkCompleted();
				
				// 把結果存起來
				runtimeData.craftReport = new Runes_Furnace_Craft_Report( json.data );
				
				RunAction( onSuccess );
			});
		}, API.Mode.NORMAL);
	}

	/// <summary>
	/// Same request shape as RequestCraftPreview, plus targetRare; the result goes to
	/// runtimeData.essenceReport.
	/// </summary>
	public static void RequestEssencePreview( int targetType, int targetRare, int[] sourceType, int[] sourceIds, Action onSuccess, Action onFail ) {
		Dictionary<string, object> postData = new Dictionary<string, object>()
		{
			{ "targetRare", targetRare },
			{ "sourceType", string.Join( ",", sourceType.Select( x => x.ToString() ).ToArray() ) },
			{ "sourceIds", string.Join( ",", sourceIds.Select( x => x.ToString() ).ToArray() ) }
		};

		API.Request( "card/essence_preview", postData, delegate ( URLRequest request ) {
			RespondChecker.Validate <EssencePreview> ( request, delegate ( int respondCode, EssencePreview json ) {
				NetworkCompleted();
				
				// 把結果存起來
				runtimeData.essenceReport = new Runes_Furnace_Essence_Report( json.data );
				
				RunAction( onSuccess );
			});
		}, API.Mode.NORMAL);
	}

	/// <summary>
	/// Passes json.data.rewards to SetRewardsHistory, so a successful reply must include data.
	/// </summary>
	public static void GetRewardHistory( Action onSuccess, Action onFail ) {
		API.Request( "user/reward/history", delegate ( URLRequest request ) {
			RespondChecker.Validate < GameJSON.UserRewardList > ( request, delegate ( int respondCode, GameJSON.UserRewardList json ) {
				if( respondCode != RespondChecker.SUCCESS ) {
					return;
				}
				SetRewardsHistory( json.data.rewards );
				RunAction( onSuccess );
			});
		}, API.Mode.NORMAL);
	}

    /// <summary>
    /// Exchanges tokens for the monster given by targetId. The new card ids come from
    /// json.data.cardIds, which must be non-null whenever data is present, and they reach
    /// onSuccess; without data the list is empty.
    /// </summary>
    public static void TokenExchangeMonster( int targetId, Action<List<int>> onSuccess, Action onFail ) {
        Dictionary<string, object> postData = new Dictionary<string, object>()
        {
            { "monsterId", targetId }
        };
        API.Request( "user/tokenExchange", postData, delegate ( URLRequest request ) {
            RespondChecker.Validate < TokenExchangeMonster > ( request, delegate ( int respondCode, TokenExchangeMonster json ) {
                NetworkCompleted();
                SetUser( json );
                List<int> newCardIds = new List<int>();
                if ( json.data != null ) {
                    newCardIds = json.data.cardIds.ToList();
                }
                RunAction( onSuccess, newCardIds );
            });
        }, API.Mode.NORMAL);
    }

    /// <summary>
    /// Posts the target user, the reward id and the count, then applies the user from the reply.
    /// </summary>
    public static void SendGuildRedReward( int targetUid, int rewardId, int count, Action onSuccess, Action onFail ) {
        Dictionary<string, object> postData = new Dictionary<string, object>()
        {
            { "targetUid", targetUid },
            { "rewardId", rewardId },
            { "count", count }

        };
        API.Request( "guild/sendRedReward", postData, delegate ( URLRequest request ) {
            RespondChecker.Validate < BaseJson > ( request, delegate ( int respondCode, BaseJson json ) {
                NetworkCompleted();
                SetUser( json );
                RunAction( onSuccess );
            });
        }, API.Mode.NORMAL);
    }

    public static void ClaimGuildRedReward( Action<int> onSuccess, Action onFail ) {
        API.Request( "guild/claimRedReward", delegate ( URLRequest request ) {
            RespondChecker.Validate < BaseJson > ( request, delegate ( int respondCode, BaseJson json ) {
                NetworkCompleted();
                // The coin change is read before SetUser, comparing the reply's coin with
                // runtimeData.user.coin as it stood: 1500 in the reply against 1200 stored gives
                // 300 to onSuccess.
                var coinDiff = json.user.coin - runtimeData.user.coin;
                SetUser( json );
                RunAction( onSuccess, coinDiff );
            });
        }, API.Mode.NORMAL);
    }

    /// <summary>
    /// Posts the new guild name under the key name and refreshes the user from the reply.
    /// </summary>
    public static void ChangeGuildName( string newName, Action onSuccess, Action onFail ) {
        Dictionary<string, object> postData = new Dictionary<string, object>()
        {
            { "name", newName }
        };
        API.Request( "guild/changeName", postData, delegate ( URLRequest request ) {
            RespondChecker.Validate < BaseJson > ( request, delegate ( int respondCode, BaseJson json ) {
                NetworkCompleted();
                SetUser( json );
                RunAction( onSuccess );
            });
        }, API.Mode.NORMAL);
    }

    /// <summary>
    /// Sends the token string as userToken; the reply is not copied into any state.
    /// </summary>
    public static void SyncFBUserFd( string tokenString, Action onSuccess, Action onFail ) {
        Dictionary<string, object> postData = new Dictionary<string, object>()
        {
            { "userToken", tokenString }
        };
        API.Request( "user/fbFriendSync", postData, delegate ( URLRequest request ) {
            RespondChecker.Validate < BaseJson > ( request, delegate ( int respondCode, BaseJson json ) {
                NetworkCompleted();
                RunAction( onSuccess );
            });
        }, API.Mode.NORMAL);
    }

    /// <summary>
    /// Applies party mode info, then passes partyGpList to UpdatePartyGpList only when the reply
    /// includes it.
    /// </summary>
    public static void GetPartyModeInfo( Action onSuccess, Action onFail ) {
        API.Request( "floor/party/info", delegate ( URLRequest request ) {
            RespondChecker.Validate < PartyModeInfo > ( request, delegate ( int respondCode, PartyModeInfo json ) {
                NetworkCompleted();
                SetPartyModeInfo( json );
                if ( json.data != null && json.data.partyGpList != null ) {
                    UpdatePartyGpList( json.data.partyGpList );
                }
                RunAction( onSuccess );
            });
        }, API.Mode.NORMAL);
    }

    /// <summary>
    /// The parameter partyModeId is posted under the key partyId together with floorId, and the
    /// reply goes to RefreshPartyModeInfo.
    /// </summary>
    public static void RefreshPartyMode( int partyModeId, int floorId, Action onSuccess, Action onFail ) {
        Dictionary<string, object> postData = new Dictionary<string, object>()
        {
            { "partyId", partyModeId },
            { "floorId", floorId }
        };
        API.Request( "floor/party/refresh", postData, delegate ( URLRequest request ) {
            RespondChecker.Validate < PartyModeInfo > ( request, delegate ( int respondCode, PartyModeInfo json ) {
                RefreshPartyModeInfo( json );
                RunAction( onSuccess );
            });
        }, API.Mode.SLIENT_WITHOUT_HANDLE);
    }

    /// <summary>
    /// Reports a finished wave with six fields; partyModeId is again sent as partyId. The returned
    /// info is applied through RefreshPartyModeInfo.
    /// </summary>
    public static void UpdatePartyModeWave( int partyModeId, int gpId, int floorId, int waveScore, int usedRound, int retriveCount, Action onSuccess, Action onFail ) {
        Dictionary<string, object> postData = new Dictionary<string, object>()
        {
            { "partyId", partyModeId },
            { "gpId", gpId },
            { "floorId", floorId },
            { "waveScore", waveScore },
            { "usedRound", usedRound },
            { "retriveCount", retriveCount }
        };
        API.Request( "floor/party/wave", postData, delegate ( URLRequest request ) {
            RespondChecker.Validate < PartyModeInfo > ( request, delegate ( int respondCode, PartyModeInfo json ) {
                NetworkCompleted();
                RefreshPartyModeInfo( json );
                RunAction( onSuccess );
            });
        }, API.Mode.SLIENT);
    }

    public static void GetBudoInfo( Action onSuccess, Action onFail ) {
        API.Request( "floor/budobattle", delegate ( URLRequest request ) {
            RespondChecker.Validate < BuDoBattleData > ( request, delegate ( int respondCode, BuDoBattleData json ) {
                NetworkCompleted();
                // When BudoBattleManager.GetInstance() returns null, the reply is dropped, yet
                // onSuccess still runs.
                if ( BudoBattleManager.GetInstance() != null ) {
                    BudoBattleManager.GetInstance().SetBudoBattleInfo( json );
                }
                RunAction( onSuccess );
            });
        }, API.Mode.NORMAL);
    }

}
