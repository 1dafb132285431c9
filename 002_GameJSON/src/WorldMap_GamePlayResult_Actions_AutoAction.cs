/*
 * Implements the timed steps of the result screen as coroutines, each of which ends by passing the
 * next step to AddAction. The order of steps is therefore the chain of those calls rather than a
 * list. The walk-in step branches by game mode. Guild warfare, party mode, arena and arena dan
 * runs get their own result steps; regular floors go through score, gold, exp (looping once per
 * level-up), fever bonus, ranking score and a series of cutscene checks read from the floor-clear
 * response. A multiplay run first animates a ranking list built from resultList_MP and then
 * restarts the walk-in in normal mode. Counters are animated with Common.iTweenTo over an offset
 * from 0 to 1, while _ValueChange plays tick sounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;

using GameJSON;

public partial class WorldMap_GamePlayResult_Actions : iMonoBehaviour, TOSProfiler.IProfilingDelegate
{
    /// <summary>
    /// Parent for the ranking rows and the confirmation option; rows are placed in its local space.
    /// </summary>
    public GameObject rankPanel;

    /// <summary>
    /// Set from outside through SetMultiPlayResultData. Each entry is cast to
    /// ScrollMenuOptionMPRanking.Content when results are read, and the entry count sets the number
    /// of ranking rows.
    /// </summary>
    private List<object> resultList_MP;

    /// <summary>
    /// Exp already shown in earlier passes of the exp step. Each pass displays this total plus its
    /// own animated part, so the label keeps counting across level-ups.
    /// </summary>
    private int totalExpGain;

    private float totalProgressGainAccumulator;

    /// <summary>
    /// Waits half a second, then waits as many seconds as the loot panel's OnEnter returns, and
    /// queues the card reveal.
    /// </summary>
    private IEnumerator _AutoAction_CardPanel_WalkIn()
    {
        yield return new WaitForSeconds(0.5f);

        yield return new WaitForSeconds(
            lootPanel_CO.OnEnter(0, 0, 0, 0)
        );
        
        // Press-to-start, so the card reveal waits for the player's tap.
        AddAction(new StepAction(true, _AutoStep_CardPanel_CardsChange));
    }

    private IEnumerator _AutoStep_CardPanel_CardsChange()
    {
        yield return null;

        // Reveals the masked cards. When the reveal finishes, guild warfare runs go to their
        // bonus-time step and all other runs show the retry button.
        lootPanel_CO.ShowMaskedCard(() =>
            {

                if (GuildWarfareManager.GetInstance().isGuildWarfareGamePlay)
                {
                    AddAction(new StepAction(false, AutoAction_GuildWarfareExtraBonusTimeGet));
                }
                else
                {
                    AddAction(new StepAction(false, _ShowRetryBtn));
                }
                
            },
		    	_newMonstersId,
		    	Game.runtimeData.appearedRuneIds
        );
        
    }

    /// <summary>
    /// Index of the next row to walk in, and during walk-out the next row to leave. It ends at -1
    /// once every row has left.
    /// </summary>
    private int rankItemIndex;
    private IEnumerator _AutoAction_RankingObject_WalkIn()
    {
        yield return null;
        
        // Walks the rows in one at a time, 0.05 s apart. After the last row, the index is moved
        // back to that row and the score count starts half a second later.
        if(rankItemIndex < this.resultList_MP.Count)
        {
            yield return new WaitForSeconds(0.05f);
            RankingPrefabWalkIn();
        }
        else
        {
            // Example: 3 rows leave the index at 3 after walk-in; it becomes 2, so walk-out starts
            // with the last row.
            rankItemIndex--;
            yield return new WaitForSeconds(0.5f);
            CountScoreAniamtion();
        }
    }

    /// <summary>
    /// Must be called before the walk-in reaches RankObjectInit, which builds one row per entry.
    /// </summary>
    public void SetMultiPlayResultData(List<object> resultList_MP)
    {
        this.resultList_MP = resultList_MP;
    }

    /// <summary>
    /// Calls the row's OnEnter, moves the index on, and queues the next walk-in check. Each row
    /// therefore adds one more step to this short loop.
    /// </summary>
    private void RankingPrefabWalkIn()
    {
        scrollMenuOptions[rankItemIndex].OnEnter(0f, 0.3f);
        rankItemIndex++;
        AddAction(new StepAction(false, _AutoAction_RankingObject_WalkIn));
    }

    private void RankingPrefabWalkOut()
    {
        // Mirror of walk-in: the row at the index exits, and the index moves back before the next
        // check is queued.
        scrollMenuOptions[rankItemIndex].OnExit(0f, 0.3f);
        rankItemIndex--;
        AddAction(new StepAction(false, _AutoAction_RankingObject_WalkOut));
    }

    /// <summary>
    /// Starts every row's score animation. Only the first row receives totalAction, which raises
    /// the confirmation option; every later row receives an empty action.
    /// </summary>
    private void CountScoreAniamtion()
    {
        string messageString = Locale.t("LABEL_151");
        if (Game.runtimeData.isMultiPlay) { if (!string.IsNullOrEmpty(Game.runtimeData.multiplayTipsMessage)) { messageString = Game.runtimeData.multiplayTipsMessage; } }
        bool firstObjectFlg = false;
        // Builds the confirmation option, slides it up from y -700 to -500, and turns the touch
        // handler off so that taps only reach the option.
        Action totalAction = () => 
        {
            ScrollMenuOptionCardOption smoco = new ScrollMenuOptionCardOption();
            smoco = ScrollMenuOptionCardOption.Create(Locale.t("LABEL_151"),
                                                      () =>
                                                      {
                                                          // With a tips message, the tips dialog is shown
                                                          // first and the exit runs from its OK. Otherwise the
                                                          // exit runs at once. Both branches perform the same
                                                          // exit.
                                                          if (!string.IsNullOrEmpty(Game.runtimeData.multiplayTipsMessage))
                                                          {
                                                              DialogBuilder labelConfirm = new DialogBuilder();
                                                              labelConfirm.SetMessage(Game.runtimeData.multiplayTipsMessage);
                                                              labelConfirm.AddButton(Locale.t("LABEL_OK"),
                                                                                     () =>
                                                                                     {
                                                                                         AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                                                                                         // The exit disables the option's collider, slides it
                                                                                         // back down, turns the touch handler back on, starts
                                                                                         // the row walk-out directly, and fades out the
                                                                                         // unfinished-players text if it is showing.
                                                                                         Action resuleExitAction = () =>
                                                                                         {
                                                                                             smoco.GetComponent<BoxCollider>().enabled = false;
                                                                                             iTween.Stop(smoco.gameObject);
                                                                                             iTween.MoveTo(smoco.gameObject, iTween.Hash("y", -700, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInCubic, "delay", 0));
                                                                                             touchHandler.SetActive(true);
                                                                                             StartCoroutine(_AutoAction_RankingObject_WalkOut());
                                                                                             if (noFinished_TC.gameObject.activeInHierarchy == true)
                                                                                             {
                     
                                                                                                 // Fades alpha from 1 to 0 over 0.4 s on the text and
                                                                                                 // both separators, then hides the text.
                                                                                                 iTween.ValueTo(noFinished_TC.gameObject, iTween.Hash("from", 1, "to", 0, "time", 0.4f,
                                                                                                                                             "onupdate", new Action<System.Object>((newVal) =>
	                                                                                                 {
		                                                                                                 Color c = new Color(1f, 1f, 1f, (float)newVal);
		
		                                                                                                 noFinished_TC.textmesh.color = c;
		                                                                                                 noFinished_SeparatorTop.color = c;
		                                                                                                 noFinished_SeparatorBot.color = c;
	                                                                                                 }),
                                                                                                                                             "oncomplete", new Action<System.Object>((newVal) =>
	                                                                                                 {
	                                                                                                     noFinished_TC.SetActive(false);
	                                                                                                 })));
                                                                                             }
                                                                                         };
                                                                                         // check stays true only if no player in
                                                                                         // resultList_MP is still playing. In a ranking room
                                                                                         // with a player still in play, a confirmation dialog
                                                                                         // runs before the exit.
                                                                                         bool check = true;
                                                                                         for (int i = 0; i < this.scrollMenuOptions.Count; ++i)
                                                                                         {
                                                                                             MultiPlay_PlayerResult temp2 = ((this.resultList_MP[this.scrollMenuOptions.IndexOf(this.scrollMenuOptions[i])] as ScrollMenuOptionMPRanking.Content).result_MP);
                                                                                             if (temp2.isPlaying)
                                                                                             {
                                                                                                 check = false;
                                                                                             }
                                                                                         }
                                                                                         if (Game.runtimeData.isMultiPlay
                                                                                         && MPLobbyLogic.GetInstance().GetCurrentRoom() != null
                                                                                         && MPLobbyLogic.GetInstance().GetCurrentRoom().gameMode == MPGame.GameMode.Ranking
                                                                                         && !check)
                                                                                         {
                                                                                             DialogBuilder dialogBuilder = new DialogBuilder();
                                                                                             dialogBuilder.SetMessage(Locale.t("DIALOG_357"));
                                                                                             dialogBuilder.AddButton(Locale.t("LABEL_OK"), resuleExitAction);
                                                                                             dialogBuilder.Show();
                                                                                         }
                                                                                         else
                                                                                         {
                                                                                             resuleExitAction();
                                                                                         }
                                                                                     });
                                                                  labelConfirm.Show();
                                                              }
                                                              else
                                                              {
                                                                  // Same exit as in the tips branch above, without the
                                                                  // tips dialog.
                                                                  AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
                                                                  Action resuleExitAction = () =>
                                                                  {
                                                                      smoco.GetComponent<BoxCollider>().enabled = false;
                                                                      iTween.Stop(smoco.gameObject);
                                                                      iTween.MoveTo(smoco.gameObject, iTween.Hash("y", -700, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeInCubic, "delay", 0));
                                                                      touchHandler.SetActive(true);
                                                                      StartCoroutine(_AutoAction_RankingObject_WalkOut());
                                                                      if (noFinished_TC.gameObject.activeInHierarchy == true)
                                                                      {
                   
                                                                          iTween.ValueTo(noFinished_TC.gameObject, iTween.Hash("from", 1, "to", 0, "time", 0.4f,
                                                                                                                        "onupdate", new Action<System.Object>((newVal) =>
	                                                                          {
		                                                                          Color c = new Color(1f, 1f, 1f, (float)newVal);
		
		                                                                          noFinished_TC.textmesh.color = c;
		                                                                          noFinished_SeparatorTop.color = c;
		                                                                          noFinished_SeparatorBot.color = c;
	                                                                          }),
                                                                                                                        "oncomplete", new Action<System.Object>((newVal) =>
	                                                                          {
	                                                                              noFinished_TC.SetActive(false);
	                                                                          })));
                                                                      }
                                                                  };
                                                                  bool check = true;
                                                                  for (int i = 0; i < this.scrollMenuOptions.Count; ++i)
                                                                  {
                                                                      MultiPlay_PlayerResult temp2 = ((this.resultList_MP[this.scrollMenuOptions.IndexOf(this.scrollMenuOptions[i])] as ScrollMenuOptionMPRanking.Content).result_MP);
                                                                      if (temp2.isPlaying)
                                                                      {
                                                                          check = false;
                                                                      }
                                                                  }
                                                                  if (Game.runtimeData.isMultiPlay
                                                                  && MPLobbyLogic.GetInstance().GetCurrentRoom() != null
                                                                  && MPLobbyLogic.GetInstance().GetCurrentRoom().gameMode == MPGame.GameMode.Ranking
                                                                  && !check)
                                                                  {
                                                                      DialogBuilder dialogBuilder = new DialogBuilder();
                                                                      dialogBuilder.SetMessage(Locale.t("DIALOG_357"));
                                                                      dialogBuilder.AddButton(Locale.t("LABEL_OK"), resuleExitAction);
                                                                      dialogBuilder.Show();
                                                                  }
                                                                  else
                                                                  {
                                                                      resuleExitAction();
                                                                  }
                                                              }
                                                          },
		    			null
		    );
            smoco.transform.parent = rankPanel.transform;
            // Starts below the panel at y -700 and slides up to -500 after a 0.2 s delay.
            smoco.transform.localPosition = new Vector3(320f, -700f, -700f);
            iTween.Stop(smoco.gameObject);
            iTween.MoveTo(smoco.gameObject, iTween.Hash("y", -500, "islocal", true, "time", 0.5f, "easetype", iTween.EaseType.easeOutCubic, "delay", 0.2f));
            // The touch handler stays off until the option is tapped and the exit turns it back
            // on.
            touchHandler.SetActive(false);
        };
        foreach (ScrollMenuOption item in this.scrollMenuOptions)
        {
            MultiPlay_PlayerResult temp = ((MultiPlay_PlayerResult)(this.resultList_MP[this.scrollMenuOptions.IndexOf(item)] as ScrollMenuOptionMPRanking.Content).result_MP);
            (item as ScrollMenuOptionMPRanking).ScoreUpdateAnimation(totalAction);
            // ScoreUpdateAnimation receives the delegate value at the moment of the call.
            // Replacing totalAction after the first row leaves that row with the real action and
            // every later row with the empty one.
            if (!firstObjectFlg)
            {
                totalAction = () =>
                {  
                };
                firstObjectFlg = true;
            }
        }
    }

    private List<GameObject> rankItems;

    private List<ScrollMenuOption> scrollMenuOptions;

    /// <summary>
    /// Instantiates one ranking row per result entry under rankPanel, stacked downward, then starts
    /// the walk-in loop from the current rankItemIndex.
    /// </summary>
    private void RankObjectInit()
    {
        rankItems = new List<GameObject>();
        scrollMenuOptions = new List<ScrollMenuOption>();
        GameObject itemObject = ResourcesManager.PrefabLoader.Load<MonoBehaviour>(ResourcesManager.PrefabLoader.ID.ScrollMenuOptionMPRanking_Prefab).gameObject;
        float startY = 0;
        // Row spacing is the y size of the prefab's collider.
        float itemSpacing = itemObject.GetComponent<BoxCollider>().size.y;
        for(int i =0; i < this.resultList_MP.Count; i++)
        {
            rankItems.Add(Instantiate<GameObject>(itemObject));
            scrollMenuOptions.Add(rankItems[i].GetComponent<ScrollMenuOption>());
            rankItems[i].transform.parent = rankPanel.transform;
            _SetupItem(i);
            // Example: with a collider height of 100, rows sit at local y 0, -100 and -200.
            rankItems[i].transform.localPosition = new Vector3(-610f, startY - itemSpacing * i, -750f);
            _SetupItem(i);
        }
        AddAction(new StepAction(false, _AutoAction_RankingObject_WalkIn));
    }

    protected void _SetupItem(int index)
    {
        ScrollMenuOption item = scrollMenuOptions[index];

        if (index < 0)
        {
            item.CleanTap();
            item.data = null;
            item.gameObject.SetActive(false);
            return;
        }
        // The row is activated, given its result entry, initialised with it, and its tap handlers
        // are cleaned. A null entry leaves the row active but not initialised.
        if (item != null)
        {
            item.gameObject.SetActive(true);

            object data = resultList_MP[index];
            if(data == null)
            {
                return;
            }
            item.data = data;
            item.Init(data);
            item.CleanTap();
        }
        else
        {
            item.data = null;
        }
    }

    /// <summary>
    /// Walks the rows out from the last to the first, 0.05 s apart. Once the index drops below 0,
    /// it waits 0.1 s and routes on.
    /// </summary>
    private IEnumerator _AutoAction_RankingObject_WalkOut()
    {
        yield return null;
        if(rankItemIndex >= 0)
        {
            yield return new WaitForSeconds(0.05f);
            RankingPrefabWalkOut();
        }
        else
        {
            yield return new WaitForSeconds(0.1f);
            // isShowDefault 0 replays the result panel for the normal steps. Any other value ends
            // at the retry button.
            if (Game.runtimeData.isShowDefault == 0)
            {
                AddAction(new StepAction(false, _AutoAction_ResultPanel_WalkOut));
            }
            else
            {
                AddAction(new StepAction(false, _ShowRetryBtn));
            }
        }
    }

    /// <summary>
    /// The header walks in first, then the result panel, then a mode-specific step. The checks run
    /// in order, so a guild warfare run never reaches the arena or regular checks.
    /// </summary>
    private IEnumerator _AutoAction_ResultPanel_WalkIn()
	{		
		yield return null;

        // Arena runs set the current view and the menu layer to the arena view type before the
        // header walks in.
        if (ArenaManager.GetInstance().isArenaGamePlay || ArenaManager.GetInstance().isArenaDanGamePlay)
        {
            ViewController.currentView.viewType = View.ViewType.ARENA;
            MenuLayer.currentViewType = View.ViewType.ARENA;
        }

        MenuLayer.WalkInHeader(() =>
        {
            resultPanel_CO.OnEnter(() =>
            {
                if (GuildWarfareManager.GetInstance().isGuildWarfareGamePlay)
                {
                    // With loot, guild warfare runs move this object to local y 80 before their
                    // result step.
                    if (_lootItems.Count > 0)
                    {
                        transform.localPosition = new Vector3(0, 80, 0);
                    }

                    AddAction(new StepAction(false, AutoAction_ResultPanel_GuildWarfareStageResult));
                }
                else if (PartyModeManager.GetInstance().isPartyModeGamePlay)
                {
                    AddAction(new StepAction(false, AutoAction_ResultPanel_PartyModeResult));
                }
                else if (ArenaManager.GetInstance().isArenaGamePlay && ArenaManager.GetInstance().selectedArenaId > 0)
                {
                    // Both arena branches need a selected arena id above 0. Without one, they fall
                    // through to the regular checks.
                    AddAction(new StepAction(false, AutoAction_ResultPanel_ArenaStageResult));
                }
                else if (ArenaManager.GetInstance().isArenaDanGamePlay && ArenaManager.GetInstance().selectedArenaId > 0)
                {
                    // Arena dan runs replace the floor label with a fixed locale text.
                    resultPanel_CO.SetFloor(Locale.t("LABEL_1318"));
                    AddAction(new StepAction(false, AutoAction_ResultPanel_ArenaDanStageResult));
                }
                else
                {
                    // Guild war skips the score displays and starts at gold. An UNLIMITED stage
                    // goes straight to the stage-clear cutscene check.
                    if (GuildWarController.GetInstance().isGuildWar)
                    {
	                    AddAction(new StepAction(false, _AutoAction_ResultPanel_GoldGain, _SkipAction_ResultPanel_GoldGain));
                    }
                    else if (_storedStatus.stage.type == Stage.Type.UNLIMITED)
                    {
                        AddAction(new StepAction(false, _AutoAction_StageClear));
                    }
                    else if (TutorialController.currentStep == TutorialController.Step.PHASE1_PLAY_RESULT)
                    {
                        // In the first tutorial result, the blocking owl dialog waits for OK,
                        // which removes the owl and starts the gold step.
                        Owl.Create(false);
				
                        DialogBuilder dialogBuilder = new DialogBuilder();

                        dialogBuilder.SetTitle(Locale.t("TUTORIAL_30"));
                        dialogBuilder.AddButton(Locale.t("LABEL_OK"), () =>
                            {
                                Owl.instance.Kill();
					
                                AddAction(new StepAction(false, _AutoAction_ResultPanel_GoldGain, _SkipAction_ResultPanel_GoldGain));
                            }
                        );
                        dialogBuilder.Show(isBlocking: true);
                    }
                    else
                    {
                        // The multiplay ranking list is shown unless isShowDefault is 1. After the
                        // list walks out, isMPDisPlay is false, so this branch then takes the
                        // score display.
                        if (isMPDisPlay && Game.runtimeData.isShowDefault != 1)
                        {
                            RankObjectInit();
                        }
                        else
                        {
                            // Regular runs start with the monster-kill score step, which passes
                            // straight through for other stage types.
                            AddAction(new StepAction(false, AutoAction_ResultPanel_MonsterKillScoreDisplay, SkipAction_ResultPanel_MonsterKillScoreDisplay));
                        }
                    }
                }
            });
        },
		false
		);

	}

	/// <summary>
	/// Hides the result panel, returns it to its normal look, clears the multiplay display flag and
	/// runs the walk-in again.
	/// </summary>
	private IEnumerator _AutoAction_ResultPanel_WalkOut()
	{
		yield return null;
		resultPanel_CO.OnExit(() =>
		{
			resultPanel_CO.isNormal();
            isMPDisPlay = false;
			AddAction(new StepAction(false, _AutoAction_ResultPanel_WalkIn));
		}
		);
	}

	/// <summary>
	/// Party result text is the total score, a blank line, then one line per group score in list
	/// order. Example: a total of 900 with groups 300 and 600 gives "900\n\n300 \n600 \n".
	/// </summary>
	private IEnumerator AutoAction_ResultPanel_PartyModeResult()
	{
		yield return null;

		Dictionary<int, int> groupScores = new Dictionary<int, int>();
		string scores = string.Empty;

		scores += PartyModeManager.GetInstance().totalGameplayScore + "\n\n";
		
		for(int i = 0; i < PartyModeManager.GetInstance().partyGpList.Count; i++)
		{
			int score = PartyModeManager.GetInstance().partyGpList[i].score;
			int gpId = PartyModeManager.GetInstance().partyGpList[i].gpId;
			groupScores.Add(gpId, score);

			scores += score + " \n";
		}

		resultPanel_CO.SetPartyModeResult(scores);

		// After gold, party mode waits for a tap and then goes to _Leave.
		AddAction(new StepAction(false, _AutoAction_ResultPanel_GoldGain, _SkipAction_ResultPanel_GoldGain));
	}

	/// <summary>
	/// Group scores arrive as "id|score" strings. Groups 1, 2 and 3 must all be present, because
	/// they are read with the dictionary indexer.
	/// </summary>
	private IEnumerator AutoAction_ResultPanel_GuildWarfareStageResult()
	{
		yield return null;

		Dictionary<int, int> groupScores = new Dictionary<int, int>();

		for (int i = 0; i < GuildWarfareManager.GetInstance().floorCompleteGroupScore.Length; i++)
		{
			string[] temp = GuildWarfareManager.GetInstance().floorCompleteGroupScore[i].Split('|');
			groupScores.Add(int.Parse(temp[0]), int.Parse(temp[1]));
		}

		List<int> maxIndices = new List<int>();
		int maxScore = int.MinValue;
		// Finds the top score among groups 1 to 3 and keeps every group tied with it. Example:
		// scores 50, 80 and 80 give [2, 3].
		for(int i = 1; i <4; ++i)
		{
            if(groupScores[i] > maxScore)
            {
                maxScore = groupScores[i];
                maxIndices = new List<int>();
                maxIndices.Add(i);
            }
            else if( groupScores[i] == maxScore)
            {
                maxIndices.Add(i);
            }
		}
		// Text is the battle score, a blank line, then groups 1 to 3 in order.
		string scores = GuildWarfareManager.GetInstance().floorCompleteBattleScore + "\n\n" + groupScores[1] + "\n" + groupScores[2] + "\n" + groupScores[3];

        resultPanel_CO.SetGuildWarfareResult(scores, maxIndices.ToArray());

		AddAction(new StepAction(false, _AutoAction_ResultPanel_GoldGain, _SkipAction_ResultPanel_GoldGain));
	}

	/// <summary>
	/// Plays the bonus-time cutscene only when the response flag is set, then moves to the soul
	/// reward.
	/// </summary>
	private IEnumerator AutoAction_GuildWarfareExtraBonusTimeGet()
	{
		yield return null ;

        if (GuildWarfareManager.GetInstance().floorCompleteHasBonusTime)
        {
            CutsceneAnimationController.Create.GetGuildWarfareBonusTime
                (
                    () =>
                    {
                        AddAction(new StepAction(false, AutoAction_GuildWarfareSoulGet));
                    }
                );
        }
        else
        {
            AddAction(new StepAction(false, AutoAction_GuildWarfareSoulGet));
        }
	}

	private IEnumerator AutoAction_GuildWarfareSoulGet()
	{
		yield return null;
		
		// The soul cutscene plays only for a positive amount. Both paths end at the retry button.
		if (GuildWarfareManager.GetInstance().floorCompleteSoulAmount > 0)
		{
		    CutsceneAnimationController.Create.SoulReward
		        (
                    GuildWarfareManager.GetInstance().floorCompleteSoulAmount, false, () =>
		            {
                        AddAction(new StepAction(false, _ShowRetryBtn));
		            }
		        );
		}
		else
		{
		    AddAction(new StepAction(false, _ShowRetryBtn));
		}
	}

	/// <summary>
	/// Builds the arena stats text, clears the stored final score, sets the exp and gym bars at
	/// their pre-battle values, and then moves to reward points.
	/// </summary>
	private IEnumerator AutoAction_ResultPanel_ArenaStageResult()
	{
		yield return null;
        int gameplayTime = ArenaManager.GetInstance().selectedFloorCompleteTime;
        int timeSpan = gameplayTime;
        // Formats as hh:mm:ss, with a leading zero below 10. Example: 3725 s gives 1 h, 2 min and
        // 5 s, shown as "01:02:05".
        int hour = timeSpan / 3600;
        int minute = (timeSpan % 3600) / 60;
        int second = (timeSpan % 3600) % 60;
        string timeStr = (hour > 9 ? hour.ToString() : "0" + hour) + ":" + (minute > 9 ? minute.ToString() : "0" + minute) + ":" + (second > 9 ? second.ToString() : "0" + second);

		// Lines are combat value, total moves, time, max boss-wave attack, max combo, a blank
		// line, then the final score.
		string scores = ArenaManager.GetInstance().combatValue + "\n" + Game.runtimeData.sumMoveGemRoundPerWave.Sum().ToString() + "\n" + timeStr  + "\n" + Game.runtimeData.maxAttackPerRoundDuringBossWave  + "\n" + Game.runtimeData.maxCombo + "\n\n" + ArenaManager.GetInstance().selectedArenaFinalScore;

		resultPanel_CO.SetArenaResult(scores);

        // The final score is cleared once it is in the text.
        ArenaManager.GetInstance().selectedArenaFinalScore = 0;

        int expGain = 0;
        int originalExp = 0;
        int level = ArenaManager.GetInstance().arenaUser.level;
        int arenaCurrentExp = 0;
        if(_floorClearData != null && _floorClearData.data != null)
        {
            arenaCurrentExp = _floorClearData.arenaUser.exp;
            expGain = _floorClearData.data.expGain;
            // Pre-battle exp is the new total minus the gain. Without a response, the arena user's
            // current exp is used with no gain.
            originalExp = _floorClearData.arenaUser.exp - expGain;
            level = _floorClearData.arenaUser.level;
        }
        else
        {
            arenaCurrentExp = ArenaManager.GetInstance().arenaUser.exp;
            originalExp = ArenaManager.GetInstance().arenaUser.exp;
            level = ArenaManager.GetInstance().arenaUser.level;
        }
        // Steps the level down until the pre-battle exp reaches that level's threshold, so a level
        // gained in this battle is not shown yet. Example: thresholds 1000 for Lv 5 and 1500 for
        // Lv 6, level 6, new exp 1600 and gain 300: 1300 < 1500 gives Lv 5.
        while (originalExp < Game.database.userArenaLevelSettings[level].exp)
        {
            level--;
        }
        float currentLevelMaxExp = Game.database.userArenaLevelSettings[level].exp;
        // Percent within the level. In the example: (1300 - 1000) / (1500 - 1000) * 100 = 60.
        float currentExpPercent = (originalExp - currentLevelMaxExp) / (Game.database.userArenaLevelSettings[level + 1].exp - currentLevelMaxExp) * 100f;
        resultPanel_CO.ArenaExp.ChangeTo(currentExpPercent, false, 0.4f);
        // For that example the labels read "300/500 Exp" and "Lv. 5 (60%)".
        resultPanel_CO.ArenaExp_Lbl.Text = String.Concat((int)(originalExp - currentLevelMaxExp), "/", (int)(Game.database.userArenaLevelSettings[level + 1].exp - currentLevelMaxExp), " Exp");
        resultPanel_CO.ArenaLv_Lbl.Text = String.Concat("Lv. ", level, " (", (int)currentExpPercent, "%)");

        // The gym bar starts at the floor's hp before this battle, as a percent of max. The gym hp
        // step animates the damage.
        float gymHp = 100f * ArenaManager.GetInstance().selectedArenaFloor.hp / ArenaManager.GetInstance().selectedArenaFloor.maxHp;
        int damaged = ArenaManager.GetInstance().selectedArenaFloor.hp - ArenaManager.GetInstance().selectedArenaHpRemain;
        resultPanel_CO.GymHp.ChangeTo(gymHp, false, 0.4f);
        
		AddAction(new StepAction(false, AutoAction_ArenaRewardPointGet));
	}

    /// <summary>
    /// Same stats as the arena result, without the final score line. The bar uses sub-level exp,
    /// and the dan level is lowered by one when the response reports a sub-level-up.
    /// </summary>
    private IEnumerator AutoAction_ResultPanel_ArenaDanStageResult()
    {
        yield return null;
        int gameplayTime = ArenaManager.GetInstance().selectedFloorCompleteTime;
        int timeSpan = gameplayTime;
        int hour = timeSpan / 3600;
        int minute = (timeSpan % 3600) / 60;
        int second = (timeSpan % 3600) % 60;
        string timeStr = (hour > 9 ? hour.ToString() : "0" + hour) + ":" + (minute > 9 ? minute.ToString() : "0" + minute) + ":" + (second > 9 ? second.ToString() : "0" + second);

        string scores = ArenaManager.GetInstance().combatValue + "\n" + Game.runtimeData.sumMoveGemRoundPerWave.Sum().ToString() + "\n" + timeStr + "\n" + Game.runtimeData.maxAttackPerRoundDuringBossWave + "\n" + Game.runtimeData.maxCombo;

        resultPanel_CO.SetArenaDanResult(scores);
        
        ArenaManager.GetInstance().selectedArenaFinalScore = 0;

        int expGain = 0;
        int originalExp = 0;
        // Both branches below start the dan level from the arena user's current dan level.
        int level = ArenaManager.GetInstance().arenaUser.danLevel;
        // Sub-level-up flag from the floor-clear response, or 0 when there is no response.
        int isLeveledUp = (_floorClearData != null && _floorClearData.data != null) ? this._floorClearData.data.subLevelUp : 0;

        int arenaCurrentExp = 0;
        if (_floorClearData != null && _floorClearData.data != null)
        {
            arenaCurrentExp = _floorClearData.arenaUser.subLevel.exp;
            expGain = _floorClearData.data.subLevelExpGain;
            // Pre-battle sub-level exp is the new total minus this battle's sub-level gain.
            originalExp = _floorClearData.arenaUser.subLevel.exp - expGain;
            level = ArenaManager.GetInstance().arenaUser.danLevel;
        }
        else
        {
            arenaCurrentExp = ArenaManager.GetInstance().arenaUser.subLevel.exp;
            originalExp = ArenaManager.GetInstance().arenaUser.subLevel.exp;
            level = ArenaManager.GetInstance().arenaUser.danLevel;
        }
        // A sub-level-up flag of 1 lowers the dan level by one, so the label starts from before
        // the battle.
        if(isLeveledUp == 1)
        {
            level--;
        }

        float currentLevelMaxExp = ArenaManager.GetInstance().arenaUser.subLevel.arenaDanRequiredEXP;
        // Percent is the pre-battle exp modulo the required exp. Example: required 200 and 450 exp
        // give 50 / 200 = 25%.
        float currentExpPercent = (originalExp % ArenaManager.GetInstance().arenaUser.subLevel.arenaDanRequiredEXP) / (float)ArenaManager.GetInstance().arenaUser.subLevel.arenaDanRequiredEXP * 100f;
        resultPanel_CO.ArenaExp.ChangeTo(currentExpPercent, false, 0.4f);
        // The exp text label is hidden for dan results; only the dan name and percent show.
        resultPanel_CO.ArenaExp_Lbl.gameObject.SetActive(false);
        resultPanel_CO.ArenaLv_Lbl.Text = ArenaManager.GetInstance().GetDanLevelTranslation(level) + " (" + (int)currentExpPercent + "%)";
        
        AddAction(new StepAction(false, AutoAction_ArenaRewardPointGet));
    }

	/// <summary>
	/// Reward points come from the response, or 0 without one. A positive amount plays the combat
	/// reward cutscene first. Dan runs continue to dan exp; other arena runs continue to the gym hp
	/// step.
	/// </summary>
	private IEnumerator AutoAction_ArenaRewardPointGet()
	{
		yield return null;
        int rewardPointGain = 0;

        if (_floorClearData != null && _floorClearData.data != null)
        {
            rewardPointGain = _floorClearData.data.rewardPointGain;
        }

        if (ArenaManager.GetInstance().isArenaDanGamePlay)
        {
            if (rewardPointGain > 0)
            {
                CutsceneAnimationController.Create.GetCombatReward(rewardPointGain, () =>
                {
                    AddAction(new StepAction(false, AutoAction_ArenaDanExpGain));
                });
            }
            else
            {
                AddAction(new StepAction(false, AutoAction_ArenaDanExpGain));
            }
        }
        else
        {
            if (rewardPointGain > 0)
            {
                CutsceneAnimationController.Create.GetCombatReward(rewardPointGain, () =>
                {
                    AddAction(new StepAction(false, AutoAction_ArenaGymHp));
				});
			}
			else
			{
				AddAction(new StepAction(false, AutoAction_ArenaGymHp));
			}
		}
	}

	private IEnumerator AutoAction_ArenaGymHp()
	{
        yield return null;
        // The bar is set to the pre-battle hp before the damage animation starts.
        float gymHp = 100f * ArenaManager.GetInstance().selectedArenaFloor.hp / ArenaManager.GetInstance().selectedArenaFloor.maxHp;
        int damaged = ArenaManager.GetInstance().selectedArenaFloor.hp - ArenaManager.GetInstance().selectedArenaHpRemain;
        resultPanel_CO.GymHp.ChangeTo(gymHp, false, 0.4f);
        _ValueChange(100, 0, true, null, null, TOS.SfxId.DATA_CHANGE);

        Common.iTweenTo(gameObject, 0.4f, offset =>
        {
            // As the offset runs from 0 to 1, the bar falls from the pre-battle hp to the
            // remaining hp. Example: max 1000, hp 800 and 500 remaining give 300 damage; offset 0
            // shows 80, 0.5 shows 65 and 1 shows 50.
            float hpPercent = 100 * (ArenaManager.GetInstance().selectedArenaHpRemain + damaged * (1 - offset)) / ArenaManager.GetInstance().selectedArenaFloor.maxHp;
            resultPanel_CO.GymHp.ChangeTo(hpPercent, false, 0.4f);
        },
            () =>
            {
                // Remaining hp of 0 or less plays the conquer cutscene before the exp step.
                if(ArenaManager.GetInstance().selectedArenaHpRemain <= 0)
                {
                    CutsceneAnimationController.Create.ArenaConquer(() =>
                    {
                        AddAction(new StepAction(false, AutoAction_ArenaExpGain));
                    });
                }
                else
                {
                    AddAction(new StepAction(false, AutoAction_ArenaExpGain));
                }
            }, iTween.EaseType.easeOutExpo);
    }

    /// <summary>
    /// An empty 0.4 s tween serves as a pause. Then the grade-up cutscene plays if the manager
    /// flags it and the flag is cleared; the retry button follows either way.
    /// </summary>
    private IEnumerator AutoAction_ArenaGradeLvUp()
    {
        yield return null;
        _ValueChange(100, 0, true, null, null, TOS.SfxId.DATA_CHANGE);

        Common.iTweenTo(gameObject, 0.4f, offset =>
        {   
        },
            () =>
            {
                if (ArenaManager.GetInstance().shouldShowGradeLvUp)
                {
                    CutsceneAnimationController.Create.ArenaGradeLvUp(ArenaManager.GetInstance().arenaUser.rank, () =>
                    {
                        ArenaManager.GetInstance().shouldShowGradeLvUp = false;
                        AddAction(new StepAction(false, _ShowRetryBtn));
                    });
                }
                else
                {
                    AddAction(new StepAction(false, _ShowRetryBtn));
                }
            }, iTween.EaseType.easeOutExpo);
    }

    /// <summary>
    /// Recomputes the pre-battle level as in the arena result, then animates exp from the
    /// pre-battle total to the new one, with a level-up cutscene each time a threshold is crossed.
    /// </summary>
    private IEnumerator AutoAction_ArenaExpGain()
    {
        yield return null;
        int expGain = 0;
        int originalExp = 0;
        int level = ArenaManager.GetInstance().arenaUser.level;
        int arenaCurrentExp = 0;
        if (_floorClearData != null && _floorClearData.data != null)
        {
            arenaCurrentExp = _floorClearData.arenaUser.exp;
            expGain = _floorClearData.data.expGain;
            originalExp = _floorClearData.arenaUser.exp - expGain;
            level = _floorClearData.arenaUser.level;
        }
        else
        {
            arenaCurrentExp = ArenaManager.GetInstance().arenaUser.exp;
            originalExp = ArenaManager.GetInstance().arenaUser.exp;
            level = ArenaManager.GetInstance().arenaUser.level;
        }
        while (originalExp < Game.database.userArenaLevelSettings[level].exp)
        {
            level--;
        }
        float currentLevelMaxExp = Game.database.userArenaLevelSettings[level].exp;
        float currentExpPercent = (originalExp - currentLevelMaxExp) / (Game.database.userArenaLevelSettings[level + 1].exp - currentLevelMaxExp) * 100f;
        _ValueChange(0, 100, true, null, null, TOS.SfxId.DATA_CHANGE);

        Common.iTweenTo(gameObject, 0.4f, offset =>
        {
            // Example with thresholds 1000, 1500 and 2000, level 5, pre-battle exp 1300 and gain
            // 300: at offset 0.7 exp is 1510, which crosses 1500, so the level becomes 6 and the
            // percent is measured from 1500 to 2000 (2%).
            float exp = originalExp + expGain * offset;
            float expPercent = (exp - currentLevelMaxExp) / (Game.database.userArenaLevelSettings[level + 1].exp - currentLevelMaxExp) * 100f;
            // Only one threshold is checked per update, and the raised level carries into later
            // updates, so the cutscene plays once for each level crossed.
            if (exp >= Game.database.userArenaLevelSettings[level + 1].exp)
            {
                CutsceneAnimationController.Create.ArenaLevelUp(++level);
                currentLevelMaxExp = Game.database.userArenaLevelSettings[level].exp;
                expPercent = (exp - currentLevelMaxExp) / (Game.database.userArenaLevelSettings[level + 1].exp - currentLevelMaxExp) * 100f;
            }
            resultPanel_CO.ArenaExp.ChangeTo(expPercent, false, 0.4f);
            int valueInt = Mathf.RoundToInt(expPercent);
            string value = valueInt.ToString();
            resultPanel_CO.ArenaLv_Lbl.Text = "Lv." + level + " (" + value + "%)";
            // Shows the exp into the current level over the level's span, both taken from the
            // level table.
            resultPanel_CO.ArenaExp_Lbl.Text = String.Concat(Mathf.RoundToInt(exp) - Game.database.userArenaLevelSettings[level].exp, "/", 
                                                             Game.database.userArenaLevelSettings[level + 1].exp - Game.database.userArenaLevelSettings[level].exp, "Exp");
            // The arena header is updated with the same values on every update.
            MenuLayerArenaHeader.instance.UpdateExp(level, Mathf.RoundToInt(exp), Game.database.userArenaLevelSettings[level].exp, Game.database.userArenaLevelSettings[level + 1].exp);
        },
            () =>
            {
                AddAction(new StepAction(false, AutoAction_ArenaGradeLvUp));
            }, iTween.EaseType.easeOutExpo);
    }

    /// <summary>
    /// The pre-battle exp is reduced modulo the required exp so that it starts inside the current
    /// sub-level.
    /// </summary>
    private IEnumerator AutoAction_ArenaDanExpGain()
    {
        yield return null;
        int expGain = 0;
        int originalExp = 0;
        int level = ArenaManager.GetInstance().arenaUser.danLevel;
        int arenaCurrentExp = 0;
        if (_floorClearData != null && _floorClearData.data != null)
        {
            arenaCurrentExp = _floorClearData.arenaUser.subLevel.exp;
            expGain = _floorClearData.data.subLevelExpGain;
            originalExp = (_floorClearData.arenaUser.subLevel.exp - expGain) % ArenaManager.GetInstance().arenaUser.subLevel.arenaDanRequiredEXP;
            level = ArenaManager.GetInstance().arenaUser.danLevel;
        }
        else
        {
            arenaCurrentExp = ArenaManager.GetInstance().arenaUser.subLevel.exp;
            originalExp = ArenaManager.GetInstance().arenaUser.subLevel.exp;
            level = ArenaManager.GetInstance().arenaUser.danLevel;
        }
        // Same rule as in the dan result: the dan level already includes this battle, so one is
        // taken off.
        if (_floorClearData != null && _floorClearData.data != null && this._floorClearData.data.subLevelUp == 1)
        {
            level--;
        }

        // First threshold to cross. It rises by one required amount after each crossing.
        float requiredDanEXP = ArenaManager.GetInstance().arenaUser.subLevel.arenaDanRequiredEXP;
        _ValueChange(0, 100, true, null, null, TOS.SfxId.DATA_CHANGE);

        Common.iTweenTo(gameObject, 0.4f, offset =>
        {
            float exp = originalExp + expGain * offset;
            float expPercent = (float)((int)exp % ArenaManager.GetInstance().arenaUser.subLevel.arenaDanRequiredEXP) / (float)ArenaManager.GetInstance().arenaUser.subLevel.arenaDanRequiredEXP * 100f;
            // Example: required 200, a start of 150 and a gain of 100. Exp reaches 200 at offset
            // 0.5, the dan level goes up and the next threshold becomes 400. At offset 1, exp 250
            // shows 25%.
            if (exp >= requiredDanEXP)
            {
                requiredDanEXP += ArenaManager.GetInstance().arenaUser.subLevel.arenaDanRequiredEXP;
                CutsceneAnimationController.Create.ArenaDanLevelUp(++level);
                expPercent = (float)((int)exp % ArenaManager.GetInstance().arenaUser.subLevel.arenaDanRequiredEXP) / (float)ArenaManager.GetInstance().arenaUser.subLevel.arenaDanRequiredEXP * 100f;
            }
            resultPanel_CO.ArenaExp.ChangeTo(expPercent, false, 0.4f);
            int valueInt = Mathf.RoundToInt(expPercent);
            string value = valueInt.ToString();
            resultPanel_CO.ArenaLv_Lbl.Text = ArenaManager.GetInstance().GetDanLevelTranslation(level) + " (" + value + "%)";
            resultPanel_CO.ArenaExp_Lbl.gameObject.SetActive(false);
        },
            () =>
            {
                AddAction(new StepAction(false, _ShowRetryBtn));
            }, iTween.EaseType.easeOutExpo);
    }

    /// <summary>
    /// Monster-kill score stages wait half a second and count the score up over 0.4 s. Other stages
    /// pass straight to the end-wave step.
    /// </summary>
    private IEnumerator AutoAction_ResultPanel_MonsterKillScoreDisplay()
    {
        if (Game.runtimeData.currentStage.type == Stage.Type.GAIN_SCORE_BY_MONSTER_KILL)
        {
            yield return new WaitForSeconds(0.5f);

            _ValueChange(0, Game.runtimeData.gainScoreByMonsterKillStageResultScore, true, null, null, TOS.SfxId.DATA_CHANGE);

            Common.iTweenTo(gameObject, 0.4f, offset =>
                {
                    // Ceiling shows at least 1 as soon as the offset is positive. Example: a score
                    // of 1000 at offset 0.0005 shows 1.
                    int count = Mathf.CeilToInt(Game.runtimeData.gainScoreByMonsterKillStageResultScore * offset);

                    resultPanel_CO.SetupMonsterKillScoreDisplay(true, resultPanel_CO.monsterKillScoreTitle_TC.gameObject.transform.localPosition.y, count);
                },
            () =>
            {
                resultPanel_CO.SetupMonsterKillScoreDisplay(true, resultPanel_CO.monsterKillScoreTitle_TC.gameObject.transform.localPosition.y, Game.runtimeData.gainScoreByMonsterKillStageResultScore);
                AddAction(new StepAction(false, AutoAction_ResultPanel_EndWaveDisplay, SkipAction_ResultPanel_EndWaveDisplay));
            }, iTween.EaseType.easeOutExpo
            );
            
            yield return null;
        }
        else
		{
			// Stages of any other type go straight to the end-wave step.
			AddAction(new StepAction(false, AutoAction_ResultPanel_EndWaveDisplay, SkipAction_ResultPanel_EndWaveDisplay));
			yield return null;
		}
    }

    /// <summary>
    /// Stops the tweens on this object, shows the final score at once, waits 0.2 s and moves on to
    /// the same next step.
    /// </summary>
    private IEnumerator SkipAction_ResultPanel_MonsterKillScoreDisplay()
    {
        iTween.Stop(gameObject);
        if (Game.runtimeData.currentStage.type == Stage.Type.GAIN_SCORE_BY_MONSTER_KILL)
        {
            resultPanel_CO.SetupMonsterKillScoreDisplay(true, resultPanel_CO.monsterKillScoreTitle_TC.gameObject.transform.localPosition.y, Game.runtimeData.gainScoreByMonsterKillStageResultScore);
            yield return new WaitForSeconds(0.2f);
            AddAction(new StepAction(false, AutoAction_ResultPanel_EndWaveDisplay, SkipAction_ResultPanel_EndWaveDisplay));
        }
        else
        {
            AddAction(new StepAction(false, AutoAction_ResultPanel_EndWaveDisplay, SkipAction_ResultPanel_EndWaveDisplay));
            yield return null;
        }
    }

    /// <summary>
    /// Unlimited-loop stages show the last completed floor's end-wave index, then go to gold. Other
    /// stages go to gold directly.
    /// </summary>
    private IEnumerator AutoAction_ResultPanel_EndWaveDisplay()
	{
        if (Game.runtimeData.currentStage.type == Stage.Type.UNLIMITED_LOOP)
        {
			yield return new WaitForSeconds(0.5f);
			
            Common.iTweenTo(gameObject, 0.4f, offset =>
            {
                // The value shown does not depend on the offset; each update writes the same
                // index.
                resultPanel_CO.SetupEndWaveDisplay(true, resultPanel_CO.endWaveTitle_TC.gameObject.transform.localPosition.y, CalculateLastFloorEndWaveForUnlimitedLoop());
            },
            () =>
            {
                AddAction(new StepAction(false, _AutoAction_ResultPanel_GoldGain, _SkipAction_ResultPanel_GoldGain));
            }, iTween.EaseType.easeOutExpo
            );
            
            yield return null;
        }
		else
		{
			AddAction(new StepAction(false, _AutoAction_ResultPanel_GoldGain, _SkipAction_ResultPanel_GoldGain));
			yield return null;
		}
    }

    private IEnumerator SkipAction_ResultPanel_EndWaveDisplay()
    {
        iTween.Stop(gameObject);
        if (Game.runtimeData.currentStage.type == Stage.Type.UNLIMITED_LOOP)
        {
            resultPanel_CO.SetupEndWaveDisplay(true, resultPanel_CO.endWaveTitle_TC.gameObject.transform.localPosition.y, CalculateLastFloorEndWaveForUnlimitedLoop());
            yield return new WaitForSeconds(0.2f);
            AddAction(new StepAction(false, _AutoAction_ResultPanel_GoldGain, _SkipAction_ResultPanel_GoldGain));
        }
        else
        {
            AddAction(new StepAction(false, _AutoAction_ResultPanel_GoldGain, _SkipAction_ResultPanel_GoldGain));
            yield return null;
        }
    }

    /// <summary>
    /// Returns the stored index from runtime data as it is.
    /// </summary>
    private int CalculateLastFloorEndWaveForUnlimitedLoop()
    {
        return Game.runtimeData.lastCompletedFloorEndWaveIndex;
    }


    /// <summary>
    /// Skipped for monster-kill score stages. Otherwise the coin gain and guild bonus count up
    /// together, and the header gold is set to the stored coin plus the count shown.
    /// </summary>
    private IEnumerator _AutoAction_ResultPanel_GoldGain()
	{
		if(Game.runtimeData.currentStage.type != Stage.Type.GAIN_SCORE_BY_MONSTER_KILL)
		{
			yield return new WaitForSeconds(0.5f);

            int coinGain = 0;
            int guildCoinBonus = 0;
            // Requires _floorClearData to be set. Only its data may be null, which gives zero
            // coin.
            if (_floorClearData.data != null)
            {
                coinGain = _floorClearData.data.coinGain;
                guildCoinBonus = _floorClearData.data.guildCoinBonus;
            }

            _ValueChange(0, coinGain, true, null, null, TOS.SfxId.COINS_CHANGE);

			Common.iTweenTo(gameObject, 0.4f, offset =>
				{
					int count = Mathf.CeilToInt(coinGain * offset);
                    int gCoinBonus = Mathf.CeilToInt(guildCoinBonus * offset);

                    resultPanel_CO.SetGoldGain(true, count, Game.runtimeData.user.isGuildMember, gCoinBonus, resultPanel_CO.goldGainTitle_TC.transform.localPosition.y);
					
					// Example: 500 coin before and 120 gained shows 530 in the header when 30 of
					// the gain has counted.
					MenuLayer.GetHeader().SetGold (_storedStatus.user.coin + count, false);
				},
				() =>
				{
					// After gold, guild war goes to progress, party mode waits for a tap and
					// leaves, and other runs go to exp.
					if (GuildWarController.GetInstance().isGuildWar)
					{
						AddAction(new StepAction (false, _AutoAction_ResultPanel_ProgressGain, _SkipAction_ResultPanel_ProgressGain));	
					}
					else if (PartyModeManager.GetInstance().isPartyModeGamePlay)
					{
						AddAction(new StepAction (true, _Leave));	
					}
					else
					{
						AddAction(new StepAction (false, _AutoAction_ResultPanel_ExpGain, _SkipAction_ResultPanel_ExpGain));	
					}
				}, iTween.EaseType.easeOutExpo);
		}
        else if (GuildWarController.GetInstance().isGuildWar)
		{
			AddAction(new StepAction (false, _AutoAction_ResultPanel_ProgressGain, _SkipAction_ResultPanel_ProgressGain));	
		}
		else if (PartyModeManager.GetInstance().isPartyModeGamePlay)
		{
			AddAction(new StepAction (true, _Leave));	
		}
		else
		{
			AddAction(new StepAction (false, _AutoAction_ResultPanel_ExpGain, _SkipAction_ResultPanel_ExpGain));	
		}

        yield return null;
	}

	/// <summary>
	/// Stops the tweens, plays one coin tick, writes the final gold values, then after 0.2 s
	/// follows the same routing as the gold step.
	/// </summary>
	private IEnumerator _SkipAction_ResultPanel_GoldGain()
	{
		iTween.Stop(gameObject);

		if(Game.runtimeData.currentStage.type != Stage.Type.GAIN_SCORE_BY_MONSTER_KILL)
		{
			_PlayDataChangeAduio(TOS.SfxId.COINS_CHANGE);

            int coinGain = 0;
            int guildCoinBonus = 0;
            if (_floorClearData.data != null)
            {
                coinGain = _floorClearData.data.coinGain;
                guildCoinBonus = _floorClearData.data.guildCoinBonus;
            }

            resultPanel_CO.SetGoldGain(true, coinGain, Game.runtimeData.user.isGuildMember, guildCoinBonus, resultPanel_CO.goldGainTitle_TC.transform.localPosition.y);
			MenuLayer.GetHeader().SetGold (_storedStatus.user.coin + coinGain, false);
			yield return new WaitForSeconds(0.2f);

            if (GuildWarController.GetInstance().isGuildWar)
            {
				AddAction(new StepAction(false, _AutoAction_ResultPanel_ProgressGain, _SkipAction_ResultPanel_ProgressGain));
            }
			else if (PartyModeManager.GetInstance().isPartyModeGamePlay)
			{
				AddAction(new StepAction(true, _Leave));
			}
            else
            {
                AddAction(new StepAction(false, _AutoAction_ResultPanel_ExpGain, _SkipAction_ResultPanel_ExpGain));
            }
		}
        else if (GuildWarController.GetInstance().isGuildWar)
		{
			AddAction(new StepAction (false, _AutoAction_ResultPanel_ProgressGain, _SkipAction_ResultPanel_ProgressGain));
		}
		else if (PartyModeManager.GetInstance().isPartyModeGamePlay)
		{
			AddAction(new StepAction (true, _Leave));	
		}
		else
		{
            AddAction(new StepAction (false, _AutoAction_ResultPanel_ExpGain, _SkipAction_ResultPanel_ExpGain));
		}
	}

	/// <summary>
	/// Shows at most what fills the current level. If the gain would pass the top of the bar, this
	/// pass shows only the part up to the top, takes that part off the response's exp gain, and the
	/// step runs again after the level-up steps for the rest.
	/// </summary>
	private IEnumerator _AutoAction_ResultPanel_ExpGain()
	{
		yield return new WaitForSeconds(0.5f);

	    bool levelUp = false;
        int expGain = _floorClearData.data.expGain;
		int expTo = _storedStatus.user.currentLevelExp + expGain;
			
		// Example: 80 of 100 with a gain of 50 gives 130 ≥ 100, so this pass shows 20 and leaves
		// 30 in the response for the next pass.
		if(expTo >= _storedStatus.user.currentLevelMaxExp)
		{
			levelUp = true;
			expGain = _storedStatus.user.currentLevelMaxExp - _storedStatus.user.currentLevelExp;

            // The response's expGain is changed in place, so the next pass reads only the
            // remainder.
            _floorClearData.data.expGain -= expGain;
        }

		_ValueChange(0, expGain, true, null, null, TOS.SfxId.DATA_CHANGE);
		
		Common.iTweenTo(gameObject, 0.4f, offset =>
        {
            int e = Mathf.CeilToInt(expGain * offset);

            // don't show guild exp through resultpanel unless the floor is finished
            int guildExp = 0;

            // The guild exp bonus counts up only on a pass that does not level up.
            if (!levelUp)
            {
                guildExp = Mathf.CeilToInt(_floorClearData.data.guildExpBonus * offset);
            }

			// The gain label shows the earlier passes' total plus this pass. Example: the second
			// pass of the case above counts from 20 up to 50.
			resultPanel_CO.SetExpGain(totalExpGain + e, Game.runtimeData.user.isGuildMember, guildExp, resultPanel_CO.expGainTitle_TC.gameObject.transform.localPosition.y);
			// The bar moves from the stored exp by the animated gain, against the stored max.
			resultPanel_CO.SetExp(_storedStatus.user.currentLevelExp + e, _storedStatus.user.currentLevelMaxExp);
		},
		() =>
        {
			// Kept so the next pass's label starts from what has already been shown.
			totalExpGain += expGain;
			
			if (levelUp)
			{
				// On a level-up, the stored level and accumulated exp rise and the panel's expGain
				// is set to 0. The tutorial check and the level-up step then run before the next
				// exp pass.
				_storedStatus.user.level++;

                _storedStatus.user.accumulativeLevelExp += expGain;
                resultPanel_CO.expGain = 0;
                FBAppEvent.AchievedLevel(_storedStatus.user.level);
                AddAction(new StepAction(false, _AutoAction_CheckTutorialLevelUp));
			}
			else
			{
                // Without a level-up on this pass, guild warfare skips to the panel move and other
                // runs show the fever bonus.
                Debug.Log("ResultPanel finished\nLoot next");
                if (GuildWarfareManager.GetInstance().isGuildWarfareGamePlay)
				{
					AddAction(new StepAction(false, _AutoAction_ResultPanel_MoveUp));
				}
                else
				{
					AddAction(new StepAction(false, _AutoAction_ResultPanel_ExtraGain));
				}
			}
		},
		iTween.EaseType.easeOutExpo);
	
		yield return null;
	}

		
	/// <summary>
	/// Yields once and does nothing else.
	/// </summary>
	private IEnumerator _SkipAction_ResultPanel_ExpGain()
	{
		yield return null;
	}

    /// <summary>
    /// The message is split on '|' and its second part is parsed as the bonus, with -1 meaning
    /// none. Example: "text|15" counts up to 15.
    /// </summary>
    private IEnumerator _AutoAction_ResultPanel_ExtraGain()
    {
        string[] strArray = Game.runtimeData.feverBonusMessage.Split('|');

        int extraValue = -1;

        // An empty message, or one with no second part, keeps -1 and skips the count.
        if (!Game.runtimeData.feverBonusMessage.Equals(string.Empty))
        {
            if (strArray.Length > 1)
            {
                extraValue = MParser.ParseToInt(ref strArray[1], -1);
            }
        }

        // After the bonus, the ranking score shows when floor score info exists and any of its six
        // fields is non-zero. Otherwise the flow goes straight to stage clear.
        System.Action skipActionFever = () =>
            {
                Debug.Log("Floor index = " + Game.runtimeData.currentFloor.floorIndex);
                Debug.Log("check!!!!!!!!!!!!!!!@@@@@@@@@@@@@@ floorScoreInfo[" + Game.runtimeData.floorScoreInfo + "]");
                    if(Game.runtimeData.floorScoreInfo == null)
                    {
                        AddAction( new StepAction(false, _AutoAction_StageClear));
                    }
                    else
                    {
                        bool isScoreZero = Game.runtimeData.floorScoreInfo.roundScore == 0
                            && Game.runtimeData.floorScoreInfo.timeScore == 0
                            && Game.runtimeData.floorScoreInfo.damageScore == 0
                            && Game.runtimeData.floorScoreInfo.comboScore == 0
                            && Game.runtimeData.floorScoreInfo.totalScore == 0
                            && Game.runtimeData.floorScoreInfo.scoreGrade == 0;
                        if(!isScoreZero )
                        {
                            AddAction(new StepAction(false, _AutoAction_ResultPanel_RankingScore));
                        }
                        else
                        {
                            AddAction(new StepAction(false, _AutoAction_StageClear));
                        }
                        
                    }
            };

        if (extraValue < 0)
        {
            skipActionFever();
        }
        else
        {
            yield return new WaitForSeconds(0.5f);

            // Counts the bonus up over 0.4 s after half a second. Its completion runs the same
            // follow-up as the no-bonus case.
            _ValueChange(0, extraValue, true, null, null, TOS.SfxId.DATA_CHANGE);

            Common.iTweenTo(gameObject, 0.4f, offset =>
            {
                int e = Mathf.CeilToInt(extraValue * offset);
                resultPanel_CO.SetExtraGain(e);
            },
            skipActionFever, iTween.EaseType.easeOutExpo);
        }
    }
	
	/// <summary>
	/// During the first result tutorial, shows the owl, an arrow and a blocking dialog, and
	/// TutorialController.Continue runs right after the dialog is shown. OK removes the owl and
	/// arrow and starts the level-up step.
	/// </summary>
	public IEnumerator _AutoAction_CheckTutorialLevelUp()
	{
		yield return null;
		TutorialController.Step step = TutorialController.currentStep;
		
		if(step == TutorialController.Step.PHASE1_PLAY_RESULT)
		{
			Owl.Create(false);
			
			Arrow.instance = Arrow.Create(MenuLayer.dialogLayer_T.position + new Vector3(47f, -105f, -200f), Arrow.direction.UP);
			Arrow.instance.PlayAnimation();

			DialogBuilder dialogBuilder = new DialogBuilder();

			dialogBuilder.SetTitle(Locale.t("TUTORIAL_31"));
			dialogBuilder.AddButton(Locale.t("LABEL_OK"), () => 
			{
				Owl.instance.Kill();
				
				if(Arrow.instance != null)
					Arrow.instance.Kill();
				
				AddAction(new StepAction(false, _AutoAction_LevelUp));
			});
			dialogBuilder.Show(isBlocking: true);

			// yield break ends this step; the dialog's OK starts the next one.
			TutorialController.Continue();
			yield break;
		}
		AddAction(new StepAction(false, _AutoAction_LevelUp));
    }
    
    /// <summary>
    /// The gain is the current progress minus the previous progress, which Init may have reset to
    /// 0. Example: 40 before and 65 now animate the bar from 40 to 65, and stage clear follows.
    /// </summary>
    public IEnumerator _AutoAction_ResultPanel_ProgressGain()
    {
        // The half-second wait applies only outside guild war.
        if (!GuildWarController.GetInstance().isGuildWar)
        {
            yield return new WaitForSeconds(0.5f);
        }

        float originalProgress = 0f;
        float totalProgress = 0f;
        
        if(_currentGuildWarBattleInfo != null)
        {
            originalProgress = _currentGuildWarBattleInfo.GetPrevProgress();
    
            totalProgress = _currentGuildWarBattleInfo.GetProgress();
    
            UnityEngine.Debug.Log("WorldMap_GamePlayResult_Action : _AutoAction_ResultPanel_ProgressGain() : originalProgress = " + originalProgress.ToString() + " / totalProgress from GuildWarController = " + totalProgress.ToString());
    
            float progressGain = totalProgress - originalProgress;
            
            _ValueChange(0, progressGain, true, null, null, TOS.SfxId.DATA_CHANGE);
            
            Common.iTweenTo(gameObject, 0.4f, offset =>
            {
                int count = Mathf.CeilToInt(progressGain * offset);
                resultPanel_CO.SetProgressBarProgressGain(Mathf.RoundToInt(originalProgress + count));
                resultPanel_CO.SetProgressBarProgress(originalProgress + count, 100f);
                
            },
            () =>
            {
                // The gain is added to the accumulator before stage clear is queued.
                totalProgressGainAccumulator += progressGain;
                AddAction(new StepAction(false, _AutoAction_StageClear));
                
            }, iTween.EaseType.easeOutExpo);
        }
        else
        {
            UnityEngine.Debug.LogError("WorldMap_GamePlayResult_Action : _AutoAction_ResultPanel_ProgressGain() : GuildWarBattleInfo is null. Unable to retrieve current guild war progress.");
            AddAction(new StepAction(false, _AutoAction_StageClear));
        }
        
        yield return null;
    }

    private IEnumerator _SkipAction_ResultPanel_ProgressGain()
    {
        yield return null;
    }

	/// <summary>
	/// Shows the new level and the stored exp, then tells Flow.UserLevelUp whether stamina, team
	/// size and team room grew compared with the snapshot. Its callback runs the exp step again for
	/// the rest of the gain.
	/// </summary>
	private IEnumerator _AutoAction_LevelUp()
    {
		yield return null;
		
		int level = _storedStatus.user.level;
		int teamCost = Game.runtimeData.user.teamSize;
		// Example: a team size of 40 now and 38 before gives 2, so the team-size flag is true.
		int teamCostAdded = Game.runtimeData.user.teamSize - _storedStatus.user.teamSize;
		int stamina  = Game.runtimeData.user.maxStamina;
		int staminaAdded  = Game.runtimeData.user.maxStamina - _storedStatus.user.maxStamina;
		string title = Locale.t("LABEL_110", new object[] { "@num", level });

		string message = string.Empty;
		resultPanel_CO.SetLevel(_storedStatus.user.level);
		resultPanel_CO.SetExp(_storedStatus.user.currentLevelExp, _storedStatus.user.currentLevelMaxExp);
		
		Flow.UserLevelUp(_storedStatus.user.level, 
		                 staminaAdded > 0, teamCostAdded > 0, Game.runtimeData.user.teamRoom > _storedStatus.user.teamRoom, 
						     () =>
		                 {
							AddAction(new StepAction(false, _AutoAction_ResultPanel_ExpGain, _SkipAction_ResultPanel_ExpGain));	
		                 }
						 );
	}
	

	
	/// <summary>
	/// Builds the display values and score lines, waits for the panel's ranking animation coroutine
	/// to finish, then waits for a tap before showing the grade.
	/// </summary>
	private IEnumerator _AutoAction_ResultPanel_RankingScore()
	{
		yield return null;

        Debug.Log(Game.runtimeData.sumMoveGemRoundPerWave.Sum().ToString() + "\n" + Game.runtimeData.gameplayTime + "\n" + Game.runtimeData.maxDamageToEnemy + "\n" + Game.runtimeData.maxCombo);
        // Same time format as the arena result. Example: 61.9 s truncates to 61 and shows
        // "00:01:01".
        int timeSpan = (int)Game.runtimeData.gameplayTime;
        int hour = timeSpan / 3600;
        int minute = (timeSpan % 3600) / 60;
        int second = (timeSpan % 3600) % 60;
        string timeStr = (hour > 9 ? hour.ToString() : "0" + hour) + ":" + (minute > 9 ? minute.ToString() : "0" + minute) + ":" + (second > 9 ? second.ToString() : "0" + second);

        string[] value = new string[0];

        // Budo runs leave the last two value labels empty and use round, time, their sum, bonus
        // and total as scores. Other runs use round, time, damage, combo and total.
        if (BudoBattleManager.GetInstance().isBudoGamePlay)
        {
            value = new string[]{Game.runtimeData.sumMoveGemRoundPerWave.Sum().ToString(), 
                                timeStr,
                                string.Empty,
                                string.Empty};
        }
        else
        {
            value = new string[]{Game.runtimeData.sumMoveGemRoundPerWave.Sum().ToString(), 
                                timeStr,
                                Game.runtimeData.maxAttackPerRoundDuringBossWave,
                                Game.runtimeData.maxCombo.ToString()} ;
        }

        int[] score = new int[0];

        if (BudoBattleManager.GetInstance().isBudoGamePlay)
        {
            score = new int[]{
                Game.runtimeData.floorScoreInfo.roundScore,                                           
                Game.runtimeData.floorScoreInfo.timeScore,
                Game.runtimeData.floorScoreInfo.roundScore + Game.runtimeData.floorScoreInfo.timeScore,
		        Game.runtimeData.floorScoreInfo.bonusScore,                                          
                Game.runtimeData.floorScoreInfo.totalScore  
		    };
        }
        else
        {
		    score = new int[]{Game.runtimeData.floorScoreInfo.roundScore,                                           
                Game.runtimeData.floorScoreInfo.timeScore,                                                     
                Game.runtimeData.floorScoreInfo.damageScore,                                                 
                Game.runtimeData.floorScoreInfo.comboScore,                                                       
                Game.runtimeData.floorScoreInfo.totalScore  
		    };
        }

        // yield return StartCoroutine waits until the panel finishes before the tap step is
        // queued.
        yield return StartCoroutine(resultPanel_CO.SetRankingScore
		    (
				value
			    , score
                    
            )
		);
		
		AddAction(new StepAction(true, _AutoAction_ResultPanel_RankingLevel));
	}

	/// <summary>
	/// scoreGrade 1 to 7 maps to e, d, c, b, a, s and ss; any other value gives an empty string.
	/// Budo shows the round plus time score beside the grade, and other runs show the total.
	/// </summary>
	private IEnumerator _AutoAction_ResultPanel_RankingLevel()
	{	
		yield return null;
		
		string grade = string.Empty;
		switch(Game.runtimeData.floorScoreInfo.scoreGrade)
		{
		case 1:
			grade = "e";
			break;
		case 2:
			grade = "d";
			break;
		case 3:
			grade = "c";
			break;
		case 4:
			grade = "b";
			break;
		case 5:
			grade = "a";
			break;
		case 6:
			grade = "s";
			break;
        case 7:
            grade = "ss";
            break;
        }

        if (BudoBattleManager.GetInstance().isBudoGamePlay)
        {
            resultPanel_CO.SetRankingLevel(grade,
		                                   Game.runtimeData.floorScoreInfo.roundScore + Game.runtimeData.floorScoreInfo.timeScore);
        }
        else
        {
            resultPanel_CO.SetRankingLevel(grade,
                                           Game.runtimeData.floorScoreInfo.totalScore);    
        }

		// Another tap is needed before the rank-reached check.
		AddAction(new StepAction(true, _AutoAction_RankScoreAcquired));
	}

	/// <summary>
	/// Plays the rank-reached cutscene only for a message that is neither null nor empty. Both
	/// paths go to stage clear.
	/// </summary>
	private IEnumerator _AutoAction_RankScoreAcquired()
	{
        Debug.Log("_AutoAction_RankScoreAcquired");
		yield return null;
		// Null and empty both count as no message.
		if(Game.runtimeData.floorScoreReachMessage != string.Empty && Game.runtimeData.floorScoreReachMessage != null)
		{
            Debug.Log("floorScoreReachMessage != \"\"");
			CutsceneAnimationController.Create.RankScoreAcquired
			(
				Game.runtimeData.floorScoreReachMessage
				, () =>
				{
					AddAction(new StepAction(false, _AutoAction_StageClear));
				}
			);
		}
		else
		{
            Debug.Log("floorScoreReachMessage == \"\"");
			AddAction(new StepAction(false, _AutoAction_StageClear));	
		}
	}

    /// <summary>
    /// When the response's stageClear flag is set, the cutscene plays with its diamonds and the
    /// header diamonds are then refreshed from the user. Both paths go to the accumulated-clear
    /// step.
    /// </summary>
    private IEnumerator _AutoAction_StageClear()
    {
        yield return null;
		if(_floorClearData.data.stageClear)
		{
			CutsceneAnimationController.Create.StageClear(_storedStatus.stage, _floorClearData.data.diamonds, () =>
			{
				MenuLayer.GetHeader().SetDiamond(Game.runtimeData.user.diamond, true);
				AddAction(new StepAction(false, _AutoAction_StageAccumulateClear));
			});
		}
		else
		{
			AddAction(new StepAction(false, _AutoAction_StageAccumulateClear));
		}
    }
    
    // Check if user cleared all floor, it will popup mouth aninmation. Otherwise, leave the function.
	public IEnumerator _AutoAction_StageAccumulateClear()
	{
		yield return null;
		
		int index = _storedStatus.stage.floorAccumulateClearIndex;
		
		// Without a complete bonus, the flow goes straight to break record.
		if(_floorClearData.data.completeBonus != null)
		{
			int count = _floorClearData.data.completeBonus.count;
			string name = _floorClearData.data.completeBonus.values;
            string valueStr = string.Empty;

            // Values list monster entries separated by '|', each written as id@amount, and their
            // names and amounts build valueStr. The switch below replaces valueStr for rune, rune
            // essence, gold, soul, skin and guild ticket bonuses.
            string[] monsterAndNum = name.Split('|');

            Reward rw = new Reward();
            if (monsterAndNum.Count() > 0 && !string.IsNullOrEmpty(name))
            {
                foreach (string item in monsterAndNum)
                {
                    string[] monsterAndNumSplit = item.Split('@');
                    int senkaMonsterId = MParser.ArrayItemParseToInt(ref monsterAndNumSplit, 0);
                    int mamount = MParser.ArrayItemParseToInt(ref monsterAndNumSplit, 1, 1);

                    string valueStrtmp = new Monster(senkaMonsterId).name;
                    valueStrtmp = valueStrtmp + " x " + mamount;
                    // Entries are concatenated with no separator between them.
                    valueStr = valueStr + valueStrtmp;
                }
            }
            else
            {
                // An empty bonus value with no positive count schedules the break-record step here.
                // A positive count schedules it after the cutscene below.
                if (count <= 0)
                {
                    AddAction(new StepAction(false, _AutoAction_BreakRecord));
                }
            }

            ResourcesManager.PrefabLoader.ID lootPrefabID;
            // The bonus type picks the cutscene prefab. Any type not listed uses the card prefab
            // and keeps the monster text.
            switch ((Loot.Type)_floorClearData.data.completeBonus.type)
            {
                case Loot.Type.RUNE:
                    lootPrefabID = ResourcesManager.PrefabLoader.ID.CA_Rune_Prefab;
                    // The rune bonus value holds a rune id. valueStr becomes the rune label plus
                    // the rune's name, or the label alone when the name stays empty.
                    Rune r = new Rune(MParser.ParseToInt(ref _floorClearData.data.completeBonus.values));
                    string runeName = string.Empty;
                    if(r != null)
                    {
                        runeName = r.name;
                    }
                    valueStr = Locale.t("LABEL_941") + " " + runeName  ;
		            break;
                case Loot.Type.RUNE_ESSENCE_GENUS:
                    lootPrefabID = ResourcesManager.PrefabLoader.ID.CA_Rune_Prefab;
                    // Rune essence values are parsed with '#' as the separator. Without a parsed
                    // object, the name stays empty.
                    RuneEssenceGenusItem runeEssenceObject = ObjectParser.ParseRuneEssenceGenus(_floorClearData.data.completeBonus.values, '#');
                    string runeEssenceName = string.Empty;
                    if(runeEssenceObject != null)
                    {
                        RuneEssence runeEssence = new RuneEssence(runeEssenceObject);
                        runeEssenceName = runeEssence.name;
                    }
                    
                    valueStr = Locale.t("LABEL_1007") + " " + runeEssenceName  ;
                    break;
                case Loot.Type.GOLD:
                    lootPrefabID = ResourcesManager.PrefabLoader.ID.CA_Gold_Prefab;
                    // Gold puts the raw value after its label; soul and ticket bonuses fill the
                    // @soul and @key placeholders.
                    valueStr = _floorClearData.data.completeBonus.values;
                    valueStr = Locale.t("LABEL_112") + " " + _floorClearData.data.completeBonus.values;
		            break;
                case Loot.Type.SOUL:
                    lootPrefabID = ResourcesManager.PrefabLoader.ID.CA_SoulGet_Prefab;
                    valueStr = Locale.t("LABEL_444", new object[]{"@soul", _floorClearData.data.completeBonus.values});
                    break;
                case Loot.Type.NORMAL_MONSTER_SKIN:
                    // The skin bonus value holds a skin id. Its monster id and the skin id go into
                    // CA_SkinUnlock's static fields before the cutscene is created.
                    CA_SkinUnlock.monsterId = MonsterSkinManager.GetInstance().GetMonsterIdWithSkinId( MParser.ParseToInt(ref name));
                    CA_SkinUnlock.skinId = MParser.ParseToInt(ref name);
                    valueStr = Locale.t("MONSTER_" + CA_SkinUnlock.monsterId) + " " +  Locale.t("LABEL_657");
                    lootPrefabID = ResourcesManager.PrefabLoader.ID.CA_SkinUnlock_Prefab;
                    break;
                case Loot.Type.GUILD_PVE_BATTLE_TICKET:
                    lootPrefabID = ResourcesManager.PrefabLoader.ID.CA_GuildKey_Prefab;
                    valueStr = Locale.t("LABEL_375", new object[]{"@key", _floorClearData.data.completeBonus.values});
                    break;
                default:
                    lootPrefabID = ResourcesManager.PrefabLoader.ID.CA_Card_Prefab;
                    break;
            }

            // With a count of zero, the accumulated-clear cutscene is not shown and the
            // break-record step is scheduled directly.
            if (count > 0)
            {
                // The cutscene shows the floor name, the count and valueStr, and then queues break
                // record.
                CutsceneAnimationController.Create.DynamicAccumulateClear
                (
                    lootPrefabID
                    , _storedStatus.floor.name
                    , count
                    , valueStr
                    , () =>
                        {
                            AddAction
                                (
                                    new StepAction
                                        (
                                            false
                                            , _AutoAction_BreakRecord
                                        )
                                )
                                ;
                        }
                );
            }
            else if (!string.IsNullOrEmpty(name))
            {
                // Non-empty values with no positive count skip the cutscene. Together with the
                // empty-values check above, break record is queued exactly once on each path.
                AddAction(new StepAction(false, _AutoAction_BreakRecord));
            }
		}
		else
		{
			AddAction(new StepAction(false, _AutoAction_BreakRecord));	
		}
	}
	

	
	/// <summary>
	/// Shows the first card in levelUpCards, shares it, removes the first entry from both the card
	/// list and the skill index list, and repeats until no cards remain. The two lists are read and
	/// trimmed in step, so they must have the same length.
	/// </summary>
	private IEnumerator _AutoAction_SkillLvUp()
	{	
		yield return null;	
		
		if(Game.runtimeData.levelUpCards.Count > 0)
		{
			CutsceneAnimationController.Create.CardSkillUp
			(
				Game.runtimeData.levelUpCards[0], () =>
				{	
					SocialSharing socialSharing;
					socialSharing = new SocialSharing(ChatManager.MessageType.CARD_LV_CD_MAX, Game.runtimeData.levelUpCards[0]);
							
					socialSharing.Share(() =>
						{
							Game.runtimeData.levelUpCards.RemoveAt(0);
							Game.runtimeData.levelUpNormalSkillsIndex.RemoveAt(0);
	
							AddAction(new StepAction(false, _AutoAction_SkillLvUp));
						});
				}, Game.runtimeData.levelUpNormalSkillsIndex[0]
			);
		}
		else
		{
			AddAction(new StepAction(false, _AutoAction_ExtraClear));
		}
	}
	
	private IEnumerator _AutoAction_ExtraClear()
	{	
		yield return null;	
		// The extra-clear cutscene needs both the first-extra-clear flag and a monster id above 0.
		if(_floorClearData.data.firstExtraClear && _floorClearData.data.firstExtraClearMonsterId > 0)
		{
			CutsceneAnimationController.Create.ExtraClear(_floorClearData.data.firstExtraClearMonsterId, () =>
			{
				AddAction(new StepAction(false, _AutoAction_Seal10RewardGet));	
			});
		}
		else
		{
			AddAction(new StepAction(false, _AutoAction_Seal10RewardGet));
		}
	}
	
	private IEnumerator _AutoAction_Seal10RewardGet()
	{
		yield return null;
		
		// The seal reward cutscene plays only when the response unlocks it; both paths go to the
		// soul step.
		if(_floorClearData.data.seal10RewardUnlock)
		{
			CutsceneAnimationController.Create.Seal10RewardGet(() =>
			{
				AddAction(new StepAction(false, _AutoAction_SoulGet));	
			});
		}
		else
		{
			AddAction(new StepAction(false, _AutoAction_SoulGet));
		}
	}
	
	private IEnumerator _AutoAction_SoulGet()
	{	
		yield return null;	
		// Uses the soul amount computed in Init.
		if(_soulGetCount > 0)
		{
			CutsceneAnimationController.Create.SoulGet(_soulGetCount,
				_storedStatus.floor, () =>
				{
                    AddAction(new StepAction(false, _AutoAction_RefineLevelUp));
				});
		}
		else
		{
			AddAction(new StepAction(false, _AutoAction_RefineLevelUp));
		}
	}
	
	/// <summary>
	/// A refined card at refine level 4 or below plays the refine cutscene and skips the awaken
	/// step. Otherwise the awaken step checks for a level above 4.
	/// </summary>
	private IEnumerator _AutoAction_RefineLevelUp()
	{	

		yield return null;
		if(_floorClearData.data.refinedCardId > 0 && Game.runtimeData.user.inventory.GetCard(_floorClearData.data.refinedCardId).refineLevel <= 4)
		{
			CutsceneAnimationController.Create.RefineLevelUp(Game.runtimeData.user.inventory.GetCard(_floorClearData.data.refinedCardId), () =>
			{
                    AddAction
                        (
                            new StepAction(false, _AutoAction_FloorStarAcquired)
                        );
				});
		}
		else
		{
				AddAction(new StepAction(false, _AutoAction_AwakenLevelUp));
		}
	}

    /// <summary>
    /// For a refined card above refine level 4, shows the awakening button appearance, passing this
    /// object, and continues from its callback.
    /// </summary>
    private IEnumerator _AutoAction_AwakenLevelUp()
    {

        yield return null;
        if (_floorClearData.data.refinedCardId > 0 && Game.runtimeData.user.inventory.GetCard(_floorClearData.data.refinedCardId).refineLevel > 4)
        {
            CardViewController.AwakeningBtnAppearance(Game.runtimeData.user.inventory.GetCard(_floorClearData.data.refinedCardId), this, () =>
             {
                 AddAction
                     (
                         new StepAction(false, _AutoAction_FloorStarAcquired)
                     );
             });
        }
        else
        {
            AddAction(new StepAction(false, _AutoAction_FloorStarAcquired));
        }
    }

    /// <summary>
    /// Plays the break-record cutscene when the response's breakRecord flag is set. Both paths go
    /// to the skill level-up step.
    /// </summary>
    private IEnumerator _AutoAction_BreakRecord()
	{	
		yield return null;

        if (_floorClearData.data.breakRecord)
		{
			yield return null;
			
			CutsceneAnimationController.Create.BreakRecord
			(
				_storedStatus.floor, () =>
				{
					AddAction(new StepAction(false, _AutoAction_SkillLvUp));
				}
			);
		}
		else
		{
			AddAction(new StepAction(false, _AutoAction_SkillLvUp));
		}
	}
	
	/// <summary>
	/// The star message takes priority over the diamond message, so at most one of the two
	/// cutscenes plays.
	/// </summary>
	private IEnumerator _AutoAction_FloorStarAcquired()
	{
		yield return null;
		
        if (Game.runtimeData.floorStarAcquired)
        {
            CutsceneAnimationController.Create.FloorStarAcquired(Game.runtimeData.floorStarMessage, () =>
            {
                AddAction(new StepAction(false, _AutoAction_ZeroRetryAcquired));
            });
        }
        else if (Game.runtimeData.floorDiamondAcquired)
        {
            CutsceneAnimationController.Create.FloorDiamondAcquired(Game.runtimeData.floorDiamondMessage, () =>
            {
                AddAction(new StepAction(false, _AutoAction_ZeroRetryAcquired));
            });
        }
        else
        {
			AddAction(new StepAction(false, _AutoAction_ZeroRetryAcquired));
		}
	}
	
	private IEnumerator _AutoAction_ZeroRetryAcquired()
	{
		
		yield return new WaitForSeconds(0.5f);

		// A zero-retry clear in a non-loop stage whose total score is missing or not positive plays the
		// zero-retry animation. Facebook sharing is offered only when the sharing object allows
		// it; otherwise the button is darkened and its collider turned off.
		if(_floorClearData.data.isClearWithNoRetry && Game.runtimeData.currentFloor.stage.type != Stage.Type.UNLIMITED_LOOP && (Game.runtimeData.floorScoreInfo == null || Game.runtimeData.floorScoreInfo.totalScore <= 0))
		{
			// This first sharing object only decides whether the Facebook button is live.
			SocialSharing socialSharing = new SocialSharing(ChatManager.MessageType.ZERO_RETRY, _storedStatus.floor);
			LittleButton littleButtonFb = ResourcesManager.PrefabLoader.Load<LittleButton>(ResourcesManager.PrefabLoader.ID.LittleButton_Prefab);
			littleButtonFb.Setup(Locale.t("LABEL_418"), "eo_shareFB");
			if(socialSharing.CanShareFacebook)
			{
				littleButtonFb.onTap = () =>
				{
					// Each tap makes a new sharing object and shares to the Facebook platform with
					// the floor id.
					socialSharing = new SocialSharing(ChatManager.MessageType.ZERO_RETRY, _storedStatus.floor);
					AudioController.sfx.Play(TOS.SfxId.MENUOPTION_CLICK);
					socialSharing.Share(SocialSharing.Platform.FACEBOOK, () => { }, null, _storedStatus.floor.floorId);
				};
			}
			else
			{
				littleButtonFb.SetDarken(true);
				littleButtonFb.GetComponent<Collider>().enabled = false;
			}

			// The zero-retry animation is loaded and placed in its container only once, then
			// reused on later runs of this step.
			if(resultPanel_CO.ZeroRetry_Prefab == null)
			{
				resultPanel_CO.ZeroRetry_Prefab = ResourcesManager.PrefabLoader.Load<ZeroRetryAnimation>(ResourcesManager.PrefabLoader.ID.ZeroRetryAnim_Prefab);
				resultPanel_CO.ZeroRetry_Prefab.transform.parent = resultPanel_CO.ZeroRetryContainer.transform;
				resultPanel_CO.ZeroRetry_Prefab.transform.localPosition = Vector3.zero;
			}


			// The button goes inside the animation's inner container, so it slides with it.
			littleButtonFb.transform.parent = resultPanel_CO.ZeroRetry_Prefab.inner_container.transform;
			littleButtonFb.transform.localPosition = new Vector3(-70f, -70f, -1200f);

            resultPanel_CO.ZeroRetryContainer.SetActive(true);

            // Slides the zero-retry content, the gold/exp container and the exp bar to local x
            // -640 over 0.3 s. When done, the animation plays, the gold/exp container and exp bar
            // are hidden, and the panel move step follows.
            iTween.ValueTo(resultPanel_CO.gameObject, iTween.Hash("from", 0f, "to", -640f, "time", 0.3f,
                                               "onupdate", new Action<System.Object>((newVal) => {
				resultPanel_CO.ZeroRetry_Prefab.inner_container.transform.localPosition = new Vector3((float)newVal, resultPanel_CO.ZeroRetry_Prefab.inner_container.transform.localPosition.y, resultPanel_CO.ZeroRetry_Prefab.inner_container.transform.localPosition.z);
                    resultPanel_CO.GoldExpContainer.transform.localPosition = new Vector3((float)newVal, resultPanel_CO.GoldExpContainer.transform.localPosition.y, resultPanel_CO.GoldExpContainer.transform.localPosition.z);
                    resultPanel_CO.expBarNextLevel_T.transform.localPosition = new Vector3((float)newVal, resultPanel_CO.expBarNextLevel_T.transform.localPosition.y, resultPanel_CO.expBarNextLevel_T.transform.localPosition.z);
                }),
                                            
                                               "oncomplete", new Action<System.Object>((newVal) =>
            {
				resultPanel_CO.ZeroRetry_Prefab.Play();
                resultPanel_CO.GoldExpContainer.SetActive(false);
                resultPanel_CO.expBarNextLevel_T.gameObject.SetActive(false);
                Debug.Log("[Result Panel] ExpBarNextLevel active = " + resultPanel_CO.expBarNextLevel_T.gameObject.activeSelf);

                AddAction(new StepAction(false, _AutoAction_ResultPanel_MoveUp));

            })));
			
		}
		else
		{
			AddAction(new StepAction(false, _AutoAction_ResultPanel_MoveUp));
		}
	}
	
	/// <summary>
	/// With loot, the result panel shrinks to its scale-down factor and the card panel walks in.
	/// Guild warfare moves the loot panel down 210 and goes on at once; other runs move the result
	/// panel to y -140 (-170 in multiplay) and go on after the move. Without loot, guild warfare
	/// goes to bonus time, budo waits for a tap and leaves, and other runs show the retry button.
	/// </summary>
	private IEnumerator _AutoAction_ResultPanel_MoveUp()
	{
        yield return null;

		if (_lootItems.Count > 0)
		{
			iTween.ScaleTo(resultPanel_CO.gameObject, iTween.Hash("x", resultPanel_CO.ScaleDownFactor, "y", resultPanel_CO.ScaleDownFactor, "islocal", true, "time", 0.3f));

			if (GuildWarfareManager.GetInstance().isGuildWarfareGamePlay)
			{
				lootPanel_CO.transform.localPosition = new Vector3(lootPanel_CO.transform.localPosition.x, lootPanel_CO.transform.localPosition.y - 210f, lootPanel_CO.transform.localPosition.z);
                AddAction(new StepAction(false, _AutoAction_CardPanel_WalkIn));
			}
			else 
			{
                iTween.MoveTo(resultPanel_CO.gameObject, iTween.Hash("y", -140f + (Game.runtimeData.isMultiPlay ? -30f : 0), "islocal", true, "time", 0.3f, "oncomplete", new Action<System.Object>((newVal) =>
				{
                    AddAction(new StepAction(false, _AutoAction_CardPanel_WalkIn));
				}))
                );
			}
        }
        else if (GuildWarfareManager.GetInstance().isGuildWarfareGamePlay)
        {
            AddAction(new StepAction(false, AutoAction_GuildWarfareExtraBonusTimeGet));
        }
        else if (BudoBattleManager.GetInstance().isBudoGamePlay)
        {
            AddAction(new StepAction(true, _Leave));
        }
        else
		{
			AddAction(new StepAction(false, _ShowRetryBtn));
		}
	}
}
