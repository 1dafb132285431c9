/*
 * Holds the current user's party-mode state in one scene-persistent component and drives the
 * in-gameplay score display for the three groups. Server data comes in through SetPartyModeInfo
 * and through RefreshPartyMode or UpdatePartyModeGpList, which replace partyGpList; index
 * partyGpId - 1 of that list and of the display lists is read as the user's own group. During a
 * run, InitGameplayObject builds the display lists and starts a 30-second refresh timer. Round
 * ends and retrieves deduct from waveScore, and UpdateNextWaveGameplayScore reports the wave and
 * resets the counters. UpdatePartyModeRuntime writes the counters as a pipe-separated save string,
 * and SetPartyModeRunTime reads the same field order back, so the two must change together.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GameJSON;


public class PartyModeManager : MonoBehaviour
{
	public enum Team
	{
		/// <summary>
		/// Possesses a value of 1
		/// </summary>
		RED = 1,

		/// <summary>
		/// Possesses a value of 2
		/// </summary>
		BLUE,

		/// <summary>
		/// Possesses a value of 3
		/// </summary>
		GREEN

	}

	/// <summary>
	/// Floor picked for party mode; GetSelectedFloor looks it up in Game.database.floors, and it is
	/// the last field of the runtime save string.
	/// </summary>
	public int selectedPartyModeFloorId;

	public List<Helper> helpers = new List<Helper>();

	public string bannerMessage = string.Empty;

	/// <summary>
	/// Starting score of each wave before the group bonus is added; set by SetPartyModeInfo.
	/// </summary>
	public int waveBaseScore;
	/// <summary>
	/// Amount taken from waveScore by each UpdateEndPlayerRoundScore call.
	/// </summary>
	public int wavePenaltyScore;
	/// <summary>
	/// Amount taken from waveScore by each UpdateRetrieveRoundScore call.
	/// </summary>
	public int retriveScore;

	/// <summary>
	/// Read as a 1-based index: partyGpId - 1 selects the user's entry in partyGpList,
	/// gameplayDisplayTextList and partyGpScoreList, and myTeamColor maps it onto Team by value.
	/// </summary>
	public int partyGpId = -1; //current user's partyGpId; team 1~3
	public int partyId = -1;

	public string imgUrl = string.Empty;

	public int totalCount;

	public string activityRecordMsg = string.Empty;
	public string activityMsg = string.Empty;

	public int activityUpdateTime;
	public int activityHistoryUpdateTime;

	/// <summary>
	/// Rebuilt by SetPartyModeInfo from the server's pipe-separated strings; both lists are cleared
	/// even when the incoming array is null.
	/// </summary>
	public List<GameJSON.ActivityHistory> activityHistoryList = new List<GameJSON.ActivityHistory>();
	/// <summary>
	/// Replaced wholesale on each refresh; entry i is painted into display slot i, so the server
	/// order must match the red, blue, green order of the display lists.
	/// </summary>
	public List<GameJSON.PartyGroupList> partyGpList = new List<GameJSON.PartyGroupList>();
	public List<GameJSON.ActivityGpTopList> activityGpTopList = new List<GameJSON.ActivityGpTopList>();

	/// <summary>
	/// Score popup handlers, one per group in the same order as partyGpList; filled by
	/// InitGameplayObject.
	/// </summary>
	public List<PartyModeGetScoreDisplay> partyGpScoreList = new List<PartyModeGetScoreDisplay>();

	/// <summary>
	/// Score of the wave in progress: it starts at the base score plus the bonus, falls with
	/// penalties without going below zero, and is reported when the wave ends.
	/// </summary>
	public int waveScore;
	/// <summary>
	/// Player rounds and retrieves counted in the current wave; both go to the server with
	/// waveScore and are reset to zero after the report.
	/// </summary>
	public int usedRound;
	public int retriveCount;
	/// <summary>
	/// Sum of finished waves, fed only by UpdateTotalGameplayScore and kept in the save string.
	/// </summary>
	public int totalGameplayScore;

	/// <summary>
	/// Timestamp of the last TimerCountDown refresh, taken from Watchdog.GetTimeStamp.
	/// </summary>
	public int lastRefreshTime = 0;
	/// <summary>
	/// Score of the wave just finished, held until UpdatePopUpScore shows it and sets it back to
	/// zero.
	/// </summary>
	public int lastWaveScore = 0;
	/// <summary>
	/// Backing field of isInGameplay; go through the property so that changes are saved.
	/// </summary>
	public bool _isInGameplay = false;

	/// <summary>
	/// Score texts and group logos in red, blue, green order, matching the sprites set in
	/// InitGameplayObject.
	/// </summary>
	public List<JText> gameplayDisplayTextList = new List<JText>();
	public List<Transform> displayLogoList = new List<Transform>();

	public JText partyModeBonusText;

	public GameObject partyModeMyGp_GO;

	/// <summary>
	/// Filled by GetCurrentPartyUsedMonsterIds from the own group's completedMonsterIds.
	/// </summary>
	public List<int> usedMonsterIds = new List<int>();
	public List<Card> usedMonsterCards = new List<Card>();

	/// <summary>
	/// When false, UpdateNextWaveGameplayScore records lastWaveScore but neither reports nor resets
	/// the wave.
	/// </summary>
	public bool shouldUpdate = true;

	private static PartyModeManager _instance;

	private bool _isServerEnabled = true;
	private bool _isEnabled = true;

	/// <summary>
	/// Creates a GameObject on first call when no instance is assigned. Later calls return the same
	/// component; it is kept across scene loads, as the battle's scene reads the state the menus set.
	/// </summary>
	public static PartyModeManager GetInstance()
	{
		if (_instance == null)
		{
			GameObject go = new GameObject("[PartyModeManager]");
			DontDestroyOnLoad(go);
			_instance = go.AddComponent<PartyModeManager>();
		}
		return _instance;
	}

	public bool isServerEnabled
	{
		get
		{
			return _isServerEnabled;
		}
		set
		{
			_isServerEnabled = value;
		}
	}

	public bool isEnabled
	{
		get
		{
			return isServerEnabled;
		}
		set
		{
			_isEnabled = value;
		}
	}

	/// <summary>
	/// Enum.Parse on the decimal text of partyGpId, so 2 gives "2" and then BLUE; a numeric string
	/// outside 1 to 3 parses to an undefined Team value rather than throwing.
	/// </summary>
	public Team myTeamColor
	{
		get
		{
			return (Team) Enum.Parse(typeof(Team),partyGpId.ToString());
		}
	}

	/// <summary>
	/// A back view of None is replaced by the world map. The outer SwitchView is given a callback
	/// that runs the login; success opens the party-mode main view and failure returns to the back
	/// view.
	/// </summary>
	public void EnterPartyModeMainView(ViewIndex viewIdentifier = ViewIndex.None)
	{
		View.ViewData viewData = new View.ViewData();

		viewData.backViewIndex = viewIdentifier;

		if(viewData.backViewIndex == ViewIndex.None)
		{
			viewData.backViewIndex = ViewIndex.WORLDMAP_WORLD_MAP;
		}

		ViewController.SwitchView(delegate
		                                 {
			GetInstance().GetPartyModeLogin(delegate
			                  {
				ViewController.SwitchView(ViewIndex.PARTY_MODE_MAIN);
			},delegate
			                  {
				ViewController.SwitchView(viewData.backViewIndex);
			});
               
		});
	}

	/// <summary>
	/// A negative startTime stops here with a dialog whose OK button goes to the world map; in that
	/// case neither onSuccess nor onFail is called. Otherwise the call passes both callbacks on to
	/// Game.GetPartyModeInfo.
	/// </summary>
	public void GetPartyModeLogin(Action onSuccess, Action onFail)
	{
		if (Game.runtimeData.partyMode.startTime < 0)
		{
			DialogBuilder dialogBuilder = new DialogBuilder();
			dialogBuilder.SetMessage(Locale.t("LABEL_1521"));

			dialogBuilder.AddButton(Locale.t("LABEL_OK"), delegate
			                        {
				ViewController.SwitchView(ViewIndex.WORLDMAP_WORLD_MAP);
			});

			dialogBuilder.Show();
		}
		else
		{
			Game.GetPartyModeInfo(onSuccess, onFail);
		}
	}


	/// <summary>
	/// Collects the floors of every PARTY_MODE stage in the zone stored under key 33, keyed by
	/// floorId. Dictionary.Add throws ArgumentException if two stages share a floorId.
	/// </summary>
	public Dictionary<int, Floor> GetFloorList()
	{
		Zone zone = Game.database.zones[33];
		
		Dictionary<int, Floor> result = new Dictionary<int, Floor>();
		
		foreach (KeyValuePair<int, Stage> stage in zone.stages)
		{
			if (stage.Value.type == Stage.Type.PARTY_MODE)
			{
				foreach (KeyValuePair<int, Floor> floor in stage.Value.floors)
				{
					result.Add(floor.Value.floorId, floor.Value);
				}
			}
		}
		
		return result;
	}
	
	public void GetPartyModeHelper(Action<List<Helper>> onSuccess, Action onFail)
	{
		// The helper list is asked for the floor in selectedPartyModeFloorId, so set that field
		// first.
		Game.GetHelperList(selectedPartyModeFloorId, onSuccess, onFail);
	}

	/// <summary>
	/// Null data leaves every field as it was. Otherwise the group list is replaced, then the own
	/// score text and the full score and bonus display are repainted from it.
	/// </summary>
	public void RefreshPartyMode(GameJSON.PartyModeInfo json)
	{
		if (json.data != null)
		{
			partyGpList.Clear();
			foreach (GameJSON.PartyGroupList pg in json.data.partyGpList)
			{
				partyGpList.Add(pg);
			}

			//update party mode gameplay score
			UpdateGameplayScore();
			SetCurrentScoreValue();
		}
	}

	/// <summary>
	/// Returns null when the stages table is missing or the selected floor id is not in the floors
	/// table.
	/// </summary>
	public Stage GetSelectedStage()
	{
		if (Game.database.stages != null && GetSelectedFloor() != null)
		{
			return GetSelectedFloor().stage;
		}
		return null;
	}
	
	public Floor GetSelectedFloor()
	{
		return Game.database.floors.ContainsKey(selectedPartyModeFloorId) ? Game.database.floors[selectedPartyModeFloorId] : null;
	}

	/// <summary>
	/// A null array leaves the list as it was; an empty array clears it.
	/// </summary>
	public void UpdatePartyModeGpList(GameJSON.PartyGroupList[] json)
	{
		if (json != null)
		{
			partyGpList.Clear();
			foreach (GameJSON.PartyGroupList pg in json)
			{
				partyGpList.Add(pg);
			}
		}
	}

	/// <summary>
	/// Reports the current counters for the runtime's current floor without resetting them; a
	/// failure is only logged.
	/// </summary>
	public void UpdatePartyWave()
	{
		Game.UpdatePartyModeWave(partyId, partyGpId, Game.runtimeData.currentFloor.floorId,
		                         waveScore,
		                         usedRound,
		                         retriveCount,
		                         delegate
		{
			return;
		},
		                         delegate
		{
			Debug.Log("Update wave fail");
			return;
		});
	}

	public bool isInGameplay
	{
		get
		{
			return _isInGameplay;
		}
		// Each assignment saves the runtime string, including when SetPartyModeRunTime restores
		// it. Setting false also stops the TimerCountDown repeat started by InitGameplayObject.
		set
		{
			_isInGameplay = value;
			UpdatePartyModeRuntime();

			if(value != true)
			{
				CancelInvoke("TimerCountDown");
			}
		}
	}
	
	public bool isPartyModeGamePlay
	{
		// True only when the server flag is on, runtime data and a current stage exist, and the
		// current zone has the PARTY_MODE type.
		get
		{
			return isServerEnabled && Game.runtimeData != null && Game.runtimeData.currentStage != null && Game.runtimeData.currentZone.type == Zone.Type.PARTY_MODE;
		}
	}

	/// <summary>
	/// Null data changes nothing. Activity history strings are read as "floorId|score", so "12|340"
	/// gives floor 12 and score 340, with -1 passed to MParser as the fallback. Top-list strings
	/// are read as "partyGpId|userName|stageCompleteCount|score", with fallbacks of 0 or empty.
	/// </summary>
	public void SetPartyModeInfo(GameJSON.PartyModeInfo json)
	{
		if (json.data != null)
		{
			partyId = json.data.partyId;
			waveBaseScore = json.data.waveBaseScore;
			wavePenaltyScore = json.data.wavePenaltyScore;
			retriveScore = json.data.retrieveScore;

			imgUrl = json.data.imgUrl;

			// The ad image download starts only when the server sent a non-empty URL.
			if(!string.IsNullOrEmpty(imgUrl))
			{
				PartyModeAdsSlidePanel.DownloadImage();
			}

			totalCount = json.data.totalCount;
			activityMsg = json.data.activityMsg;
			activityRecordMsg = json.data.activityRecordMsg;

			activityUpdateTime = json.data.activityUpdateTime;
			activityHistoryUpdateTime = json.data.activityHistoryUpdateTime;

			activityHistoryList.Clear();
			activityGpTopList.Clear();
			if(json.data.activityHistory != null)
			{
				GameJSON.ActivityHistory newHistory;
				foreach (string activityHistory in json.data.activityHistory)
				{
					newHistory = new GameJSON.ActivityHistory();

					string[] splitted = activityHistory.Split(new char[]{'|'});

					int i = 0;

					newHistory.floorId = MParser.ArrayItemParseToInt(ref splitted, i ++, -1);
					newHistory.score = MParser.ArrayItemParseToInt(ref splitted, i ++, -1);

					activityHistoryList.Add(newHistory);
				}
			}
			if(json.data.activityGpTopList != null)
			{
				GameJSON.ActivityGpTopList newEntry;
				foreach (string activityGpTopList in json.data.activityGpTopList)
				{
					newEntry = new GameJSON.ActivityGpTopList();

					string[] splitted = activityGpTopList.Split(new char[]{'|'});

					int i = 0;

					newEntry.partyGpId = MParser.ArrayItemParseToInt(ref splitted, i ++, 0);
					newEntry.userName = MParser.ArrayItemParseToString(ref splitted, i ++, string.Empty);
					newEntry.stageCompleteCount = MParser.ArrayItemParseToInt(ref splitted, i ++, 0);
					newEntry.score = MParser.ArrayItemParseToInt(ref splitted, i ++, 0);

					this.activityGpTopList.Add(newEntry);
				}
			}
		
		}
	}
	
	public void Load(int[] saveArray, ref int saveArrayCounter)
	{
	}

	/// <summary>
	/// When party mode is enabled and in gameplay, rebuilds the display lists in group order, hides
	/// the usual labyrinth counters, and then calls SetupDisplayAndLogo, which reads those lists,
	/// so the lists must be filled first. Otherwise the party-mode display is hidden.
	/// </summary>
	public void InitGameplayObject(bool isRestore = false)
	{
		partyModeMyGp_GO = Labyrinth.partyModeMyGp_GO;

		if(GetInstance().isEnabled && isInGameplay)
		{
			gameplayDisplayTextList.Clear();
			displayLogoList.Clear();
			partyGpScoreList.Clear();

			Labyrinth.partyModeGp1IconT.GetComponentInChildren<tk2dSprite>().Collection = Labyrinth.instance.partyModeCollectionData;
			Labyrinth.partyModeGp2IconT.GetComponentInChildren<tk2dSprite>().Collection = Labyrinth.instance.partyModeCollectionData;
			Labyrinth.partyModeGp3IconT.GetComponentInChildren<tk2dSprite>().Collection = Labyrinth.instance.partyModeCollectionData;
			Labyrinth.partyModeMyGp_T.GetComponentInChildren<tk2dSprite>().Collection = Labyrinth.instance.partyModeCollectionData;

			Labyrinth.partyModeGp1IconT.GetComponentInChildren<tk2dSprite>().SetSprite("GameplayRedBar");
			Labyrinth.partyModeGp2IconT.GetComponentInChildren<tk2dSprite>().SetSprite("GameplayBlueBar");
			Labyrinth.partyModeGp3IconT.GetComponentInChildren<tk2dSprite>().SetSprite("GameplayGreenBar");
			Labyrinth.partyModeMyGp_T.GetComponentInChildren<tk2dSprite>().SetSprite("MyTeamBG");


			Labyrinth.moneyIconT.gameObject.SetActive(false);
			Labyrinth.money_JText.gameObject.SetActive(false);
			Labyrinth.monsterKillScoreIconT.gameObject.SetActive(false);
			Labyrinth.monsterKillScore_JText.gameObject.SetActive(false);
			Labyrinth.treasureIconT.gameObject.SetActive(false);
			Labyrinth.itemAmount_JText.myR.enabled = false;
			Labyrinth.GuildWarfareScoreAmount_JText.myR.enabled = false;
			
			gameplayDisplayTextList.Add(Labyrinth.partyModeScoreAmountGp1_JText);
			gameplayDisplayTextList.Add(Labyrinth.partyModeScoreAmountGp2_JText);
			gameplayDisplayTextList.Add(Labyrinth.partyModeScoreAmountGp3_JText);
			
			partyModeBonusText = Labyrinth.partyModeBonusAmount_JText;
			
			displayLogoList.Add(Labyrinth.partyModeGp1IconT);
			displayLogoList.Add(Labyrinth.partyModeGp2IconT);
			displayLogoList.Add(Labyrinth.partyModeGp3IconT);
			
			partyGpScoreList.Add(Labyrinth.partyModeGp1ScoreHandler);
			partyGpScoreList.Add(Labyrinth.partyModeGp2ScoreHandler);
			partyGpScoreList.Add(Labyrinth.partyModeGp3ScoreHandler);

			// A restore keeps the counters loaded by SetPartyModeRunTime. A new run starts at base
			// plus bonus percent with integer division: a base of 100 and a bonus of 25 give 125,
			// and a base of 30 and a bonus of 15 give 30 + 450 / 100 = 34.
			if(!isRestore)
			{
				waveScore = waveBaseScore + (waveBaseScore * GetCurrentPartyBonus() / 100);
				totalGameplayScore = 0;
				usedRound = 0;
				retriveCount = 0;
			}
			
			SetupDisplayAndLogo();

			// TimerCountDown first runs after 30 seconds and then every 30 seconds until
			// isInGameplay is set to false.
			InvokeRepeating("TimerCountDown", 30, 30);
		}
		else
		{
			DisableSetupDisplayAndLogo();
		}
	}
	
	public void SetCurrentScoreValue()
	{
		if(GetInstance().isEnabled && GetInstance().isInGameplay)
		{
			for(int i = 0; i < partyGpList.Count; i++)
			{
				if(gameplayDisplayTextList != null && gameplayDisplayTextList.Count > 0 && gameplayDisplayTextList[i] != null)
				{
					gameplayDisplayTextList[i].text = partyGpList[i].score.ToString();
				}
			}
			
			if(partyGpList != null && partyGpList.Count > 0 && partyGpList[partyGpId - 1] != null)
			{
				string bonusString = Locale.t("LABEL_1534", new object[] {"@num", partyGpList[partyGpId - 1].bonus});
				
				if(partyModeBonusText != null)
				{
					partyModeBonusText.text = bonusString;
				}
			}
		}
	}

	/// <summary>
	/// Ends a player round: with waveScore 125 and a penalty of 30 the score becomes 95, but with
	/// 20 left it becomes 0. The penalty applies only when the own group's text slot exists, while
	/// the round count and the save always happen.
	/// </summary>
	public void UpdateEndPlayerRoundScore()
	{
		if(GetInstance().isEnabled && GetInstance().isInGameplay)
		{
			if(gameplayDisplayTextList[partyGpId - 1] != null)
			{			
				//to prevent for displaying negative wave score after miss
				if((waveScore - wavePenaltyScore) <= 0)
				{
					waveScore = 0;
				}
				else
				{
					waveScore = (waveScore - wavePenaltyScore);
				}
			}
			
			usedRound ++;
		
			UpdatePartyModeRuntime();
		}
	}

	/// <summary>
	/// Works like the round-end penalty but uses retriveScore and does not check isInGameplay; for
	/// example, 95 with a retrieve score of 40 becomes 55.
	/// </summary>
	public void UpdateRetrieveRoundScore()
	{
		if(GetInstance().isEnabled)
		{
			//to prevent for displaying negative wave score after miss
			if((waveScore - retriveScore) <= 0)
			{
				waveScore = 0;
			}
			else
			{
				waveScore = (waveScore - retriveScore);
			}

			retriveCount ++;

			UpdatePartyModeRuntime();

		}
	}

	/// <summary>
	/// Adds the current wave to the total without resetting the wave or saving; call it before
	/// waveScore is reset for the next wave.
	/// </summary>
	public void UpdateTotalGameplayScore()
	{
		lastWaveScore = waveScore;

		totalGameplayScore += lastWaveScore;
	}

	/// <summary>
	/// Records lastWaveScore before the reset so that UpdatePopUpScore can show it. The ints are
	/// passed by value, so the report carries the old counters even though they are reset right
	/// after the call, without waiting for the reply. A successful reply repaints the own score and
	/// the bonus.
	/// </summary>
	public void UpdateNextWaveGameplayScore()
	{
		if(GetInstance().isEnabled)
		{
			lastWaveScore = waveScore;

			if(shouldUpdate && isInGameplay)
			{
				Game.UpdatePartyModeWave(partyId, partyGpId, Game.runtimeData.currentFloor.floorId,
				                         waveScore,
				                         usedRound,
				                         retriveCount,
				                         delegate
				                         {
					UpdateGameplayScore();
				},
				                         delegate
				                         {
					return;
				});

				usedRound = 0;
				waveScore = waveBaseScore + (waveBaseScore * GetCurrentPartyBonus() / 100);
				retriveCount = 0;
				
				UpdatePartyModeRuntime();
			}
		}
	}

	/// <summary>
	/// Shows the finished wave's score on the own group's popup, passes 1.5 to EndDisplay, and then
	/// clears lastWaveScore so the same score is not shown twice.
	/// </summary>
	public void UpdatePopUpScore()
	{
		if(partyGpScoreList[partyGpId - 1] != null)
		{

		partyGpScoreList[partyGpId - 1].GetScore(lastWaveScore, false, true, false);

		partyGpScoreList[partyGpId - 1].EndDisplay(1.5f);

		lastWaveScore = 0;
		}
	}

	/// <summary>
	/// Coroutine: after the delay, reports the wave for the selected floor and resets the counters
	/// in the same way as UpdateNextWaveGameplayScore, but does not save the runtime string.
	/// </summary>
	IEnumerator WaitSeconds (float sec)
	{	
		Debug.Log ("start waiting ");
		yield return new WaitForSeconds (sec);
		Debug.Log ("waiting complete");

		

		if(isInGameplay)
		{
			lastWaveScore = waveScore;
			
			Game.UpdatePartyModeWave(partyId, partyGpId, (GetSelectedFloor().floorId),
			                         lastWaveScore,
			                         usedRound,
			                         retriveCount,
			                         delegate
			{
				UpdateGameplayScore();
			},
			                         delegate
			{
			});

			usedRound = 0;
			waveScore = waveBaseScore + (waveBaseScore * GetCurrentPartyBonus() / 100);
			retriveCount = 0;
		}
	}

	/// <summary>
	/// Repaints only the own group's score text from partyGpList; the bonus text animation runs
	/// only for a positive bonus while TextAni1 exists.
	/// </summary>
	public void UpdateGameplayScore()
	{
		if(GetInstance().isEnabled)
		{
			if(gameplayDisplayTextList != null && gameplayDisplayTextList.Count > 0 && gameplayDisplayTextList[partyGpId - 1] != null)
			{
				gameplayDisplayTextList[partyGpId - 1].text = partyGpList[partyGpId - 1].score.ToString();
			}
			
			
			if(partyGpScoreList != null && partyGpScoreList.Count > 0 && partyGpScoreList[partyGpId - 1] != null)
			{
			}
			
			
			if(GetCurrentPartyBonus() > 0 && TextAni1.instanse != null)
			{
				TextAni1.instanse.UpdateBonusDisplayText(GetCurrentPartyBonus());
			}
		}
	}
	
	/// <summary>
	/// Called by name through InvokeRepeating and CancelInvoke, so renaming it breaks both string
	/// references. Asks the server for the group scores of the selected floor and repaints all
	/// slots on success.
	/// </summary>
	private void TimerCountDown()
	{
		Debug.Log("refresh party mode score list");

	  	if(GetSelectedFloor() != null && isInGameplay)
		{
			lastRefreshTime = Watchdog.GetTimeStamp();
			Game.RefreshPartyMode(partyId, GetSelectedFloor().floorId, delegate ()
			                      {
					SetCurrentScoreValue();
			},
			                      delegate ()
			                      {
			});
		}
	}

	/// <summary>
	/// Hides every party-mode label and logo first, then creates three score popups from
	/// jTextPrefab with the fixed colours 2, 1 and 3 at x 0.5, 1.6 and 2.7, and stores them on
	/// Labyrinth.
	/// </summary>
	public void SetupDisplayAndLogo()
	{
		Labyrinth.partyModeScoreAmountGp1_JText.myR.enabled = false;
		Labyrinth.partyModeScoreAmountGp2_JText.myR.enabled = false;
		Labyrinth.partyModeScoreAmountGp3_JText.myR.enabled = false;
		
		Labyrinth.partyModeBonusAmount_JText.enabled = false;
		
		Labyrinth.partyModeGp1IconT.gameObject.SetActive(false);
		Labyrinth.partyModeGp2IconT.gameObject.SetActive(false);
		Labyrinth.partyModeGp3IconT.gameObject.SetActive(false);
		
		Labyrinth.partyModeMyGp_T.gameObject.SetActive(false);
		
		JText tempJText = (JText) UnityEngine.Object.Instantiate(GUILibObject.jTextPrefab);
		tempJText = (JText) UnityEngine.Object.Instantiate(GUILibObject.jTextPrefab);
		tempJText.letterHalfHeight = 0.1f;
		tempJText.fixedColor = 2;
		
		Labyrinth.partyModeGp1ScoreHandler = tempJText.gameObject.AddComponent<PartyModeGetScoreDisplay>();
		Labyrinth.partyModeGp1ScoreHandler.myText.textAnchor = TextAnchor.MiddleCenter;
		Labyrinth.partyModeGp1ScoreHandler.name = "partyModeGp1ScoreDisplay";
		Labyrinth.partyModeGp1ScoreHandler.myT.position = new Vector3(0.5f, -0.3f, -1);
		
		tempJText = (JText) UnityEngine.Object.Instantiate(GUILibObject.jTextPrefab);
		tempJText = (JText) UnityEngine.Object.Instantiate(GUILibObject.jTextPrefab);
		tempJText.letterHalfHeight = 0.1f;
		tempJText.fixedColor = 1;
		
		Labyrinth.partyModeGp2ScoreHandler = tempJText.gameObject.AddComponent<PartyModeGetScoreDisplay>();
		Labyrinth.partyModeGp2ScoreHandler.myText.textAnchor = TextAnchor.MiddleCenter;
		Labyrinth.partyModeGp2ScoreHandler.name = "partyModeGp2ScoreDisplay";
		Labyrinth.partyModeGp2ScoreHandler.myT.position = new Vector3(1.6f, -0.3f, -1);
		
		tempJText = (JText) UnityEngine.Object.Instantiate(GUILibObject.jTextPrefab);
		tempJText = (JText) UnityEngine.Object.Instantiate(GUILibObject.jTextPrefab);
		tempJText.letterHalfHeight = 0.1f;
		tempJText.fixedColor = 3;
		
		Labyrinth.partyModeGp3ScoreHandler = tempJText.gameObject.AddComponent<PartyModeGetScoreDisplay>();
		Labyrinth.partyModeGp3ScoreHandler.myText.textAnchor = TextAnchor.MiddleCenter;
		Labyrinth.partyModeGp3ScoreHandler.name = "partyModeGp3ScoreDisplay";
		Labyrinth.partyModeGp3ScoreHandler.myT.position = new Vector3(2.7f, -0.3f, -1);
		
		// Only the slots up to partyGpList.Count are shown again, so with two groups from the
		// server the third logo and text stay hidden.
		for(int i = 0; i < partyGpList.Count; i++)
		{
			if(gameplayDisplayTextList != null && gameplayDisplayTextList.Count > 0 && gameplayDisplayTextList[i] != null)
			{
				gameplayDisplayTextList[i].gameObject.SetActive(true);
				gameplayDisplayTextList[i].myR.enabled = true;
			}
			
			if(displayLogoList != null && displayLogoList.Count > 0 && displayLogoList[i] != null)
			{
				displayLogoList[i].gameObject.SetActive(true);
			}
		}

		if(partyModeMyGp_GO != null)
		{
			partyModeMyGp_GO.SetActive(true);
		}

		if(Labyrinth.partyModeMyGp_T != null)
		{
			Labyrinth.partyModeMyGp_T.gameObject.SetActive(true);
		}
		
		if(GetCurrentPartyBonus() > 0)
		{
			TextAni1.instanse.UpdateBonusDisplayText(GetCurrentPartyBonus());
		}
		
		UpdatePartyModeRuntime();
	}

	/// <summary>
	/// Hides every slot that InitGameplayObject built, along with the bonus text and the own-group
	/// marker; this runs when party mode is not enabled or not in gameplay.
	/// </summary>
	public void DisableSetupDisplayAndLogo()
	{
		for(int i = 0; i < gameplayDisplayTextList.Count; i++)
		{
			if(gameplayDisplayTextList[i] != null)
			{
				gameplayDisplayTextList[i].gameObject.SetActive(false);
			}
			
			if(displayLogoList[i] != null)
			{
				displayLogoList[i].gameObject.SetActive(false);
			}
		}

		if(partyModeBonusText != null)
		{
			partyModeBonusText.gameObject.SetActive(false);
		}
		
		if(partyModeMyGp_GO != null)
		{
			partyModeMyGp_GO.SetActive(false);
		}
		
		if(Labyrinth.partyModeMyGp_T != null)
		{
			Labyrinth.partyModeMyGp_T.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Field order is waveScore|usedRound|retriveCount|totalGameplayScore|isInGameplay|floorId, so
	/// 95, 1, 0, 250, true and 12 give "95|1|0|250|True|12". Every call commits at FULL level.
	/// </summary>
	public void UpdatePartyModeRuntime()
	{
		string saveString = string.Empty;

		saveString += waveScore.ToString() + "|";
		saveString += usedRound.ToString() + "|";
		saveString += retriveCount.ToString() + "|";
		saveString += totalGameplayScore.ToString() + "|";
		saveString += isInGameplay.ToString() + "|";
		saveString += selectedPartyModeFloorId.ToString();

		GameStateManager.Write("PARTY_MODE_GAMEPLAY_RUNTIME", saveString);

		GameStateManager.Commit(GameStateManager.CommitLevel.FULL);
	}

	/// <summary>
	/// Reads the fields in the order UpdatePartyModeRuntime writes them, with 0 or false passed as
	/// fallbacks. Assigning isInGameplay through the property saves the runtime string immediately.
	/// </summary>
	public void SetPartyModeRunTime(string partyModeStr)
	{
		string[] splitted = partyModeStr.Split(new char[]{'|'});
		
		int i = 0;
		
		waveScore = MParser.ArrayItemParseToInt(ref splitted, i ++, 0);
		
		usedRound = MParser.ArrayItemParseToInt(ref splitted, i ++, 0);
		
		retriveCount = MParser.ArrayItemParseToInt(ref splitted, i ++, 0);
		
		totalGameplayScore = MParser.ArrayItemParseToInt(ref splitted, i ++, 0);

		isInGameplay = MParser.ArrayItemParseToBool(ref splitted, i ++, false);
	
		selectedPartyModeFloorId = MParser.ArrayItemParseToInt(ref splitted, i ++, 0);
	}
	
	/// <summary>
	/// Returns the own group's bonus percentage, or 0 when disabled or when partyGpId is outside 1
	/// to Count; with partyGpId 2 and three groups it reads index 1.
	/// </summary>
	public int GetCurrentPartyBonus()
	{
		int bonus = 0;
		
		if(GetInstance().isEnabled)
		{
			if(partyGpList != null && partyGpId >= 1 && partyGpId <= partyGpList.Count && partyGpList[partyGpId - 1] != null)
			{
				bonus = partyGpList[partyGpId - 1].bonus;
			}			
		}

		return bonus;
	}

	/// <summary>
	/// Splits the own group's comma-separated completedMonsterIds into one Card each, so "101,205"
	/// gives Cards for monsters 101 and 205. An entry passes 0 as the parse fallback. The returned
	/// list is the shared usedMonsterCards field, which the next call clears.
	/// </summary>
	public List<Card> GetCurrentPartyUsedMonsterIds()
	{
		if(usedMonsterCards != null)
		{
			usedMonsterCards.Clear();
		}

		if(GetInstance().isEnabled)
		{
			if(partyGpList != null && partyGpList[partyGpId - 1] != null)
			{
				string[] splitted = partyGpList[partyGpId -1].completedMonsterIds.Split(new char[]{','});
				
				for (int i = 0; i < splitted.Length; i++)
				{
					string idText = splitted[i];
					int monsterId = MParser.ParseToInt(ref idText, 0);
							
					usedMonsterIds.Add(monsterId);
							
					Card tempCardMono = new Card(monsterId, 99, 15, 0, 4, 0, 0, false, 0);
							
					usedMonsterCards.Add(tempCardMono);
				}
			}
		}

		return usedMonsterCards;
	}
}
